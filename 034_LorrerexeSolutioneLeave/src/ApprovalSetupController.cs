/*
 * Shows the leave-code row and the order-by label and list on the page, fills the leave-code list
 * from ApprovalSetupView, and passes the grid's data to ApprovalSetupView.SaveData on save. The
 * save result reaches the page through the ApprovalSetupContext.Current keys "SaveSuccessMsg" and
 * "ErrorMsg", not through a return value.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public class ApprovalSetupController : ApprovalSetupControllerBasePage
    {
        /// <summary>
        /// Each control is found by its ID and skipped if FindControl returns null. A control that
        /// exists but has another type makes the cast throw InvalidCastException.
        /// </summary>
        public void InitialControl(System.Web.UI.Page currentPage)
        {
            if (currentPage != null)
            {
                System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode = (System.Web.UI.HtmlControls.HtmlTableRow)currentPage.FindControl("trLeaveCode");
                if (trLeaveCode != null)
                {
                    trLeaveCode.Visible = true;
                }
                
                System.Web.UI.WebControls.Label lblOrderBy = (System.Web.UI.WebControls.Label)currentPage.FindControl("lblOrderBy");
                if (lblOrderBy != null)
                {
                    lblOrderBy.Visible = true;
                }
                DropDownList ddlOrderBy = (DropDownList)currentPage.FindControl("ddlOrderBy");
                if (ddlOrderBy != null )
                {
                    ddlOrderBy.Visible = true;
                }
            }
        }

        public void ProcessTemplate(ITemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                
            }
        }

        public bool PreSave(System.Data.DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
            }

            return true;
        }

        /// <summary>
        /// A null or empty view does nothing. Every path returns true, so callers must read the
        /// outcome from ApprovalSetupContext.Current: "SaveSuccessMsg" on success, or "ErrorMsg"
        /// holding the view's ErrMsg on failure.
        /// </summary>
        public bool Save(System.Data.DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                ApprovalSetupView objSch = new ApprovalSetupView();
                if (objSch.SaveData(dvData))
                    ApprovalSetupContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                    ApprovalSetupContext.Current["ErrorMsg"] = objSch.ErrMsg;
            }
            return true;
        }
        public void gvData_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e) { }
        public bool FillDDLLeaveScheme(DropDownList ddl, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            ApprovalSetupView clsdata = new ApprovalSetupView();
            ddl.Items.Clear();
            return true;
        }
        public bool FillDDLDept(DropDownList ddl, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            ApprovalSetupView clsdata = new ApprovalSetupView();
            ddl.Items.Clear();
            return false;
        }

        /// <summary>
        /// The rows come from GetLeaveCodeDataTable, which falls back from the specific to the
        /// generic scheme and company filters. CODE becomes each item's value and DESC its text.
        /// The method returns true whatever the lookup returned.
        /// </summary>
        public bool FillDDLLeaveCode(DropDownList ddl, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            ApprovalSetupView clsdata = new ApprovalSetupView();
            DataTable dt = clsdata.GetLeaveCodeDataTable(ref DbConn);
            ControlUtil.FillDropDownList(ddl, dt, "CODE", "DESC", true);
            return true;
        }
        public bool FillDDLApprovalLvl(DropDownList ddl, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            return true;
        }

        public void dropDownList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string ddlID = ((DropDownList)sender).ID;
            if (ddlID.Equals("ddlDept", StringComparison.CurrentCultureIgnoreCase))
            {
            }
        }
    }
}
