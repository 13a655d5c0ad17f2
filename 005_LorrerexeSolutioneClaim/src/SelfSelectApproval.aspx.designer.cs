namespace Lorrerex.eSolution.eClaim
{
    public partial class SelfSelectApproval
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::System.Web.UI.WebControls.RadioButton rbSystemFlow;

        protected global::System.Web.UI.WebControls.RadioButton rbSelfSelect;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSelfSelect;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel2;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel3;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel4;

        protected global::System.Web.UI.WebControls.DropDownList ddlLevel5;

        protected global::System.Web.UI.WebControls.DropDownList ddlStandinLvl1;

        protected global::System.Web.UI.WebControls.DropDownList ddlStandinLvl2;

        protected global::System.Web.UI.WebControls.DropDownList ddlStandinLvl3;

        protected global::System.Web.UI.WebControls.DropDownList ddlStandinLvl4;

        protected global::System.Web.UI.WebControls.DropDownList ddlStandinLvl5;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
