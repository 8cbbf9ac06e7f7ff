namespace NORDEVIK.jalsavel {
    
    
    public partial class MinForDeliv {
        
        /// <summary>
        /// MinSumm control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlInputText MinSumm;
    }
}
