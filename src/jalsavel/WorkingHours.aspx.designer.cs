namespace NORDEVIK.jalsavel {
    
    
    public partial class WorkingHours {
        
        /// <summary>
        /// TableContent control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Literal TableContent;
    }
}
