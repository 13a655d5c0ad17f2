namespace Lorrerex.eSolution
{
  public partial class LeftNew
  {
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.DropDownList ddlApplication;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMenu;
    protected global::System.Web.UI.WebControls.PlaceHolder controlHolder;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdArrowLeft;
  }
}
