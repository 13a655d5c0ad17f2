namespace Lorrerex.eSolution {
    
    
    public partial class Main {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
