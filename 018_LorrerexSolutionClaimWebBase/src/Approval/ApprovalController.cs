/*
 * Page-side controller for the approval setup screen. It shows or relabels header controls, fills
 * the header drop-downs, and turns the results of ApprovalView calls into messages. Each validate
 * or save method creates its own ApprovalView. On success it stores a message under
 * "SaveSuccessMsg" in ApprovalContext.Current, and on failure it copies the view's ErrMsg under
 * "ErrorMsg". Callers learn the outcome through the return value for PreSave and InitializeSup,
 * but only through those context entries for Save and SaveGroup.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;

using Lorrerex.Solution.Claim.Core.Params;

using Lorrerex.Solution.Claim.Business.Handlers;

using Lorrerex.Misc;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Claim.Core.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.Approval
{
    public class ApprovalController : ApprovalControllerBasePage
    {
        
        /// <summary>
        /// Returns null when the session holds no "ClaimToken". InitControls reads RangeApproval2
        /// through this property, so it needs the token present.
        /// </summary>
        public ClaimToken ClaimToken
        {
            get
            {
                if (HttpContext.Current.Session["ClaimToken"] != null)
                {
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                }
                return null;
            }
        }

        /// <summary>
        /// Each control is looked up inside the master page's "body" placeholder and skipped if not
        /// found. The placeholder itself is assumed to exist. The method reveals the flow-type row,
        /// the category row, the to-category label and picker, and the range row.
        /// </summary>
        public void InitControls(CredentialToken credential, System.Web.UI.Page currentPage)
        {
            HtmlContainerControl trCtrl;

            if (currentPage != null)
            {
                if (currentPage.Master != null)
                {
                    ContentPlaceHolder cphBody = (ContentPlaceHolder)currentPage.Master.FindControl("body");

                    trCtrl = (HtmlContainerControl)cphBody.FindControl("trFlowType");
                    if (trCtrl != null)
                    {
                        trCtrl.Visible = true;
                    }

                    trCtrl = (HtmlContainerControl)cphBody.FindControl("trCategory");
                    if (trCtrl != null)
                    {
                        trCtrl.Visible = true;
                        Label lbl = (Label)cphBody.FindControl("lblCategory");
                        // The category label is only renamed when its row exists here, unlike
                        // InitGroupControls.
                        if (lbl != null) lbl.Text = "Claim Code:";
                    }

                    Label lblToCategory = (Label)cphBody.FindControl("lblToCategory");
                    if (lblToCategory != null)
                    {
                        lblToCategory.Visible = true;
                    }

                    Control ddlToCategory = (Control)cphBody.FindControl("uiToCategories");
                    if (ddlToCategory != null) ddlToCategory.Visible = true;

                    
                    // The range row appears only under RangeApproval2. This matches ApprovalView,
                    // which passes Range to the manager only under the same flag.
                    if (ClaimToken.RangeApproval2)
                    { 
                        trCtrl = (HtmlContainerControl)cphBody.FindControl("trRange");
                        if (trCtrl != null)
                        {
                            trCtrl.Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group variant of InitControls: it shows only the flow-type and category rows and skips
        /// the to-category and range controls. The label is renamed whether or not the category row
        /// was found.
        /// </summary>
        public void InitGroupControls(CredentialToken credential, System.Web.UI.Page currentPage)
        {
            if (currentPage != null)
            {
                if (currentPage.Master != null)
                {
                    ContentPlaceHolder cphBody = (ContentPlaceHolder)currentPage.Master.FindControl("body");

                    HtmlContainerControl trCtrl;

                    trCtrl = (HtmlContainerControl)cphBody.FindControl("trFlowType");
                    if (trCtrl != null)
                        trCtrl.Visible = true;

                    trCtrl = (HtmlContainerControl)cphBody.FindControl("trCategory");
                    if (trCtrl != null)
                        trCtrl.Visible = true;

                    Label lbl = (Label)cphBody.FindControl("lblCategory");
                    if (lbl != null) lbl.Text = "Claim Code:";
                }
            }
        }

        public void ProcessTemplate(TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                
            }
        }

        /// <summary>
        /// Null or empty data returns true without validation. Otherwise the result of
        /// ApprovalView.Validate decides the return value, and on success the saved message is
        /// already placed in the context.
        /// </summary>
        public bool PreSave(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                var _ao = new ApprovalView();
                if (_ao.Validate(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                {
                    ApprovalContext.Current["ErrorMsg"] = _ao.ErrMsg;
                    return false;
                }
            }

            return true;
        }

        public bool PreSaveGroup(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
            }

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: empty from code, then empty to code, then equal codes. The
        /// codes are trimmed only for these checks; the untrimmed values go to the view. For
        /// example, " A " and "A" are rejected as the same code. A null code throws at Trim.
        /// </summary>
        public bool InitializeSup(CredentialToken credential, string fromMapCode, string toMapCode, bool newEmpOnly)
        {
            ApprovalView _ao = new ApprovalView();

            // Both codes present means no message; otherwise the else branch reports the first
            // empty one, checking from before to.
            if (!string.IsNullOrEmpty(fromMapCode.Trim()) && !string.IsNullOrEmpty(toMapCode.Trim()))
            {
                //pass
            }
            else
            {
                if (string.IsNullOrEmpty(fromMapCode.Trim()))
                {
                    ApprovalContext.Current["ErrorMsg"] = "From code can't be empty.";
                    return false;
                }

                if (string.IsNullOrEmpty(toMapCode.Trim()))
                {
                    ApprovalContext.Current["ErrorMsg"] = "To code can't be empty.";
                    return false;
                }
            }

            if (toMapCode.Trim() == fromMapCode.Trim())
            {
                ApprovalContext.Current["ErrorMsg"] = "From code and To code are not allowed to be same.";
                return false;
            }


            if (_ao.InitializeSup(credential, fromMapCode, toMapCode, newEmpOnly))
                ApprovalContext.Current["SaveSuccessMsg"] = "Successfully initialized.";
            else
            {
                ApprovalContext.Current["ErrorMsg"] = _ao.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true even when SaveData fails, so a failure is only visible through "ErrorMsg"
        /// in the context. Null or empty data sets neither message.
        /// </summary>
        public bool Save(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                var _ao = new ApprovalView();

                if (_ao.SaveData(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                    ApprovalContext.Current["ErrorMsg"] = _ao.ErrMsg;
            }

            return true;
        }

        /// <summary>
        /// Mirrors Save for group rows, using SaveGroupData and the same message keys.
        /// </summary>
        public bool SaveGroup(CredentialToken credential, DataView dvData)
        {
            if (dvData != null && dvData.Count > 0)
            {
                var _ao = new ApprovalView();

                if (_ao.SaveGroupData(credential, dvData))
                    ApprovalContext.Current["SaveSuccessMsg"] = "The setting has been saved.";
                else
                    ApprovalContext.Current["ErrorMsg"] = _ao.ErrMsg;
            }

            return true;
        }

        public void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {


        }
        
        

        /// <summary>
        /// Codes of category "MED" are loaded first. The "- Default -" entry with an empty value is
        /// then inserted at index 0, so it stays at the top.
        /// </summary>
        public bool FillDdlCategory(CredentialToken credential, DropDownList ddl)
        {
            FillDdlFromCode(credential, ddl, "MED", "");
            ddl.Items.Insert(0, new ListItem("- Default -", ""));
            return true;
        }

        /// <summary>
        /// The list is cleared first, so rebinding does not duplicate items. "claim" is always
        /// offered; "travelrequest" is added only when EnableTravelRequest is set on the claim
        /// token from BaseHandler.
        /// </summary>
        public bool FillDdlFlowType(CredentialToken credential, DropDownList ddl)
        {
            ddl.Items.Clear();

            ddl.Items.Add(new ListItem("Claim", "claim"));

            var _bh = new BaseHandler(credential);
            var _sys = _bh.ClaimToken;
            if (_sys.EnableTravelRequest) ddl.Items.Add(new ListItem("Travel Request", "travelrequest"));
            
            return true;
        }

        /// <summary>
        /// Same pattern as FillDdlCategory, using category "RAG" with a leading empty-valued
        /// default.
        /// </summary>
        public bool FillDdlRange(CredentialToken credential, DropDownList ddl)
        {
            FillDdlFromCode(credential, ddl, "RAG", "");
            ddl.Items.Insert(0, new ListItem("- Default -", ""));
            return true;
        }



        /// <summary>
        /// The company list gets no default entry, so the first code is selected initially.
        /// </summary>
        public bool FillDdlCompany(CredentialToken credential,  DropDownList ddl)
        {
            FillDdlFromCode(credential, ddl, "COM", "COMPANY_CODE");
            return true;
        }

        
        /// <summary>
        /// The list is cleared and then gets one item per returned row. The value is the trimmed
        /// CODE, and the text is built by GetDdlText from CODE and DESC. A null view leaves the
        /// list empty.
        /// </summary>
        private void FillDdlFromCode(CredentialToken credential, DropDownList ddl, string category, string field)
        {
            var _ao = new ApprovalView();

            ddl.Items.Clear();

            var _dataTable = _ao.GetDropDownData(credential, category, field);

            if (_dataTable != null)
            {
                foreach (DataRow oRow in _dataTable.ToTable().Rows)
                    ddl.Items.Add(new ListItem(GetDdlText(oRow["CODE"].ToTrim(), oRow["DESC"].ToTrim()), oRow["CODE"].ToTrim()));
            }
        }



        public void dropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the sender named "ddlDept" is matched, compared case-insensitively under the
            // current culture.
            string id = ((DropDownList)sender).ID;
            if (id.Equals("ddlDept", StringComparison.CurrentCultureIgnoreCase))
            {
               
            }
        }
    }
}
