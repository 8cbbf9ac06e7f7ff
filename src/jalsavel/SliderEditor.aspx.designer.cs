namespace NORDEVIK.jalsavel {
    
    
    public partial class SliderEditor {
    }
}
