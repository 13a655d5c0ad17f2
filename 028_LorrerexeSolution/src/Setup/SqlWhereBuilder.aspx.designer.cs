namespace Lorrerex.eSolution.Setup
{
    public partial class SqlWhereBuilder
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.Controls.SiteMapBar SiteMapBar1;

        protected global::System.Web.UI.WebControls.TextBox txtQueryCode;

        protected global::System.Web.UI.WebControls.Literal litFieldList;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidQueryCode;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResult;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidArrValue;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAction;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Literal litFieldType;
    }
}
