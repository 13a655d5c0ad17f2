/*
 * A popup page that lists travel expense codes and hands the chosen one back to the parent page.
 * On first load it fills the list from settings that StoreTravelExpSettingsIntoViewState puts in
 * ViewState under VsTravelExpSetting, using "REQ". When Add is clicked, a startup script closes
 * the parent's fancybox dialog, passes the chosen code to parent.setValue and calls
 * parent.SubmitForm.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class AddTravelExpensesItem : FrontEndBasePage
    {
        #region Declaration

        /// <summary>
        /// The ViewState key under which the settings table is stored and then read back in
        /// Initialization.
        /// </summary>
        private const string VsTravelExpSetting = "VsTravelExpSetting";

        #endregion

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Initialization();
            }
        }
        #endregion

        #region Initialization

        protected void Initialization()
        {
            // Customized DropDownListTravellingExpenses
            OpenDB();

            // Needs the connection opened just above. The table is read back from ViewState
            // immediately after it is stored.
            StoreTravelExpSettingsIntoViewState(VsTravelExpSetting, "REQ");
            var dtTravelExpInfo = (DataTable)ViewState[VsTravelExpSetting];

            // Items show the NAME column and post back the EXPENSES_CODE column.
            ddlExpensesCode.DataTextField = "NAME";
            ddlExpensesCode.DataValueField = "EXPENSES_CODE";
            ddlExpensesCode.DataSource = dtTravelExpInfo;
            ddlExpensesCode.DataBind();

            CloseDB();
        }

        #endregion

        #region Button-Add

        protected void btnAdd_OnClick(object sender, EventArgs e)
        {
           // The script closes the dialog first, then sets the value, then submits the parent
           // form.
           string script = @"parent.$.fancybox.close();
                                  parent.setValue('" + ddlExpensesCode.SelectedValue.Trim() + @"');
                                  parent.SubmitForm(); ";

           ScriptManager.RegisterStartupScript(Page, typeof(Page), "CloseFancy", script, true);
        }

        #endregion
    }
}
