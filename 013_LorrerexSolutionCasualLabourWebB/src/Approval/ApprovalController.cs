/*
 * Serves the casual labour approval setup page. It fills the page's drop-down lists, shows the
 * flow type row, and passes validation, saving and initialization requests to a new ApprovalView
 * on each call. Results reach the page through two ApprovalContext.Current entries:
 * "SaveSuccessMsg" on success, and "ErrorMsg" holding the view's ErrMsg on failure. The Boolean
 * result tells the caller whether to go on. Save, PreSaveGroup and SaveGroup do no work and return
 * true when the data view is null or has no rows.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Web.Misc;
using System.Data;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Approval
{
    public class ApprovalController : ApprovalControllerBasePage
    {
        public void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

        public void dropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            string id = ((DropDownList)sender).ID;
            if (id.Equals("ddlDept", StringComparison.CurrentCultureIgnoreCase))
            {
               
            }
        }

        /// <summary>
        /// A null page leaves everything unchanged. Page.FindControl searches only the page's own
        /// naming container, so a "trFlowType" row nested inside another naming container is not
        /// found and keeps its visibility.
        /// </summary>
        public void InitialControl(CredentialToken credential, Page currentPage)
        {
            if (currentPage != null)
            {
                var trFlowType = (HtmlContainerControl)currentPage.FindControl("trFlowType");
                if (trFlowType != null)
                    trFlowType.Visible = true;
            }
        }

        /// <summary>
        /// Runs only the group validation in ApprovalView.ValidateGroup and saves nothing. On
        /// success it already sets "SaveSuccessMsg". On failure it copies the view's ErrMsg into
        /// "ErrorMsg" and returns false so the caller can stop. A null or empty view counts as
        /// valid.
        /// </summary>
        public bool PreSaveGroup(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                ApprovalView oApprovalView = new ApprovalView();

                if (oApprovalView.ValidateGroup(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                {
                    ApprovalContext.Current["ErrorMsg"] = oApprovalView.ErrMsg;
                    return false;
                }
            }
            return true;
        }

        public bool PreSave(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
            }
            return true;
        }

        /// <summary>
        /// Both codes are checked before any work. The from code is tested first, so when both are
        /// blank only the from message appears. Codes are compared after trimming, so " A1" and "A1
        /// " are rejected as the same code. Both arguments must be non-null, because Trim on null
        /// throws NullReferenceException before any message is set.
        /// </summary>
        public bool InitializeSup(CredentialToken credential, string fromMapCode, string toMapCode, bool newEmpOnly)
        {
            ApprovalView oApprovalView = new ApprovalView();

            if (string.IsNullOrEmpty(fromMapCode.Trim()) || string.IsNullOrEmpty(toMapCode.Trim()))
            {
                if (string.IsNullOrEmpty(fromMapCode.Trim())) {
                    ApprovalContext.Current["ErrorMsg"] = "From code can't be empty.";
                    return false;
                }
                if (string.IsNullOrEmpty(toMapCode.Trim()))
                {
                    ApprovalContext.Current["ErrorMsg"] = "To code can't be empty.";
                    return false;
                }
            }

            if(toMapCode.Trim() == fromMapCode.Trim()){
                ApprovalContext.Current["ErrorMsg"] = "From code and To code are not allowed to be same.";
                return false;
            }


            // The view runs the initialization only after the checks pass. If it reports failure,
            // its ErrMsg becomes "ErrorMsg".
            if (oApprovalView.InitializeSup(credential, fromMapCode, toMapCode, newEmpOnly))
                ApprovalContext.Current["SaveSuccessMsg"] = "Successfully initialized.";
            else
            {
                ApprovalContext.Current["ErrorMsg"] = oApprovalView.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty or null view returns true; a failed SaveData puts its message in "ErrorMsg"
        /// and returns false.
        /// </summary>
        public bool Save(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                ApprovalView oApprovalView = new ApprovalView();

                if (oApprovalView.SaveData(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                {
                    ApprovalContext.Current["ErrorMsg"] = oApprovalView.ErrMsg;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// It returns true whatever the outcome; failure shows only as "ErrorMsg".
        /// </summary>
        public bool SaveGroup(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                ApprovalView oApprovalView = new ApprovalView();

                // SaveGroup itself runs no validation; the group checks are made in PreSaveGroup
                // through ValidateGroup.
                if (oApprovalView.SaveGroupData(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                    ApprovalContext.Current["ErrorMsg"] = oApprovalView.ErrMsg;
            }
            return true;
        }

        /// <summary>
        /// Fills the list with the same two fixed flow types as FillDdlFlowType; includeOriFlow
        /// does not change the items.
        /// </summary>
        public bool FillDdlFromFlowType(CredentialToken credential, System.Web.UI.WebControls.DropDownList ddl, bool includeOriFlow)
        {
            FillDdlFlowType(credential, ddl);
            return true;
        }

        /// <summary>
        /// Clearing first keeps the list from growing on repeated fills. Afterwards it holds
        /// exactly two items: text "Event" with value "event", and text "Casual Labour" with value
        /// "casualLabour". A selection carries these values.
        /// </summary>
        public bool FillDdlFlowType(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            ddl.Items.Add(new ListItem("Event", "event"));
            ddl.Items.Add(new ListItem("Casual Labour", "casualLabour"));

            return true;
        }

       
        public bool FillDdlCategory(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            ddl.Items.Add(new ListItem("", ""));
            
            return true;
        }

        public bool FillDdlCode1(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            return true;
        }

        public bool FillDdlCode2(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            return true;
        }

        public bool FillDdlApprovalLevel(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            return true;
        }

        /// <summary>
        /// Reads the department codes (category "DEP", in ascending code order from
        /// GetDropDownData) and adds one item per row, with text "DESC [CODE]" and value CODE, each
        /// passed through ToTrim. For example, a row with DESC "Finance" and CODE "FIN" gives text
        /// "Finance [FIN]" and value "FIN". A null view leaves the cleared list empty.
        /// </summary>
        public bool FillDdlDepartment(CredentialToken credential, DropDownList ddl)
        {
            ApprovalView oApprovalView = new ApprovalView();
            ddl.Items.Clear();

            string strcategory = "DEP";
            DataView dv = oApprovalView.GetDropDownData(credential, strcategory);

            if (dv != null)
            {
                // ToTable copies the rows in the view's order, which is the order in which the
                // code query returned them.
                foreach (DataRow row in dv.ToTable().Rows)
                {
                    ddl.Items.Add(new ListItem(string.Format("{0} [{1}]", row["DESC"].ToTrim(), row["CODE"].ToTrim()),row["CODE"].ToTrim()));
                }
            }
            return true;
        }

        public bool FillDdlSection(CredentialToken credential, DropDownList ddl)
        {

            return true;
        }
    }
}
