/*
 * Code-behind for the travel request list, where the user filters, lists, opens, prints, adds,
 * edits, submits, deletes and rejects travel request transactions. Most actions read the ticked
 * rows of gvRequest and the values in their DataKeys, then either run the change through a
 * ClaimProvider or redirect to TravelRequestInput.aspx. The parameters for that redirect are
 * passed as one AES-encrypted query string. Role flags (IsAdmin, IsEntry), set from
 * Credential.Role, decide which buttons show and which branches run. The employee list is cached
 * in ViewState between postbacks. The static page method GetPopupClaimCardDetail serves the row
 * detail popup, rebuilding its credential from session because it has no page instance.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Validate;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Alert = Lorrerex.Shared.Resource.Messages.Alert;
using Lorrerex.Solution.Claim.Core.Items;
using System.Web.UI.WebControls;

#endregion

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequesView : BasePage
    {
        #region Properties
        
        /// <summary>
        /// Employees the current role may raise travel requests for, built once and then kept in
        /// ViewState under "VsEmployee". The first access runs the role's query code for
        /// "travelrequest" as of SignInToken.ActiveDate. Later postbacks read the cached table
        /// instead of querying again, so the list stays as it was when the page first loaded it.
        /// </summary>
        private DataTable EmployeeTable
        {
            get
            {
                if (ViewState["VsEmployee"] == null)
                {
                    string employeeSetSQL = ((BaseToken)ClaimToken).Role.GetRoleQueryCode(Credential.Role, "travelrequest");
                    DropDownListManager ddlMgr = new DropDownListManager(Credential, ClaimToken);
                    DataTable table = ddlMgr.GetEmployee(employeeSetSQL, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);
                    ViewState.Add("VsEmployee", table);

                    return table;
                }
                return (DataTable)ViewState["VsEmployee"];
            }
        }     
            
        /// <summary>
        /// The comparison is ordinal and case-sensitive: only the exact role strings "admin" or
        /// "hr" count, so "Admin" would not.
        /// </summary>
        private bool IsAdmin
        {
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        private bool IsEntry
        {
            get { return Credential.Role.Equals("entry"); }
        }

        #endregion

        #region Event

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region Gridview

        protected void gvRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {                       
            // CommandArgument holds the plain query built for btnPrint in gvRequest_RowDataBound.
            // It is encrypted only here, just before the receipt window is opened by a startup
            // script on the next render.
            if (e.CommandName == "PRINT")
            {
                StringBuilder script = new StringBuilder();
                script.Append("<script type='text/javascript'>");
                script.Append("window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,");
                script.Append("status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');");
                script.Append("</script>");
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", script.ToString(), false);
            }
        }

        protected void gvRequest_RowDataBound(object sender, GridViewRowEventArgs e)
        {            
            #region Header

            // The header checkbox calls the client CheckAll function with the grid's ClientID, so
            // it can tick every row's checkbox.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvRequest.ClientID + "', this)");
                }
            }
            #endregion

            #region Data Row

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                Label lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                // Each label is filled only when its column has a non-blank trimmed value;
                // otherwise the label keeps whatever text the template gave it.
                if ((lblTransNo != null) && (!string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim())))
                {
                    lblTransNo.Text = drv["TRANS_NO"].ToTrim();
                }

                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if ((lblEmpNo != null) && (!string.IsNullOrEmpty(drv["EMPCODE"].ToTrim())))
                {
                    lblEmpNo.Text = drv["EMPCODE"].ToTrim();
                }

                Label lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if ((lblEmpName != null) && (!string.IsNullOrEmpty(drv["EMP_NAME"].ToTrim())))
                {
                    lblEmpName.Text = drv["EMP_NAME"].ToTrim();
                }

                Label lblStartDate = (Label)e.Row.FindControl("lblStartDate");
                if ((lblStartDate != null) && (!string.IsNullOrEmpty(drv["START_DATE"].ToTrim())))
                {
                    // Dates are shown as day/month/year, for example a START_DATE parsed by
                    // ToDateTime as the 5th of March in year Y is displayed as "05/03/Y".
                    lblStartDate.Text = drv["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                Label lblEndDate = (Label)e.Row.FindControl("lblEndDate");
                if ((lblEndDate != null) && (!string.IsNullOrEmpty(drv["END_DATE"].ToTrim())))
                {
                    lblEndDate.Text = drv["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                Label lblDeparture = (Label)e.Row.FindControl("lblDeparture");
                if ((lblDeparture != null) && (!string.IsNullOrEmpty(drv["DEPARTURE"].ToTrim())))
                {
                    // Departure and destination hold codes; they are shown as descriptions by
                    // looking them up in the code tables kept in ViewState under "VsFrom" and
                    // "VsTo".
                    lblDeparture.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsFrom"], drv["DEPARTURE"].ToTrim());
                }

                Label lblDestination = (Label)e.Row.FindControl("lblDestination");
                if ((lblDestination != null) && (!string.IsNullOrEmpty(drv["DESTINATION"].ToTrim())))
                {
                    string destination = drv["DESTINATION"].ToTrim();
                    if (!string.IsNullOrEmpty(destination))
                    {
                        lblDestination.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsTo"], destination);
                    }
                }

                HyperLink hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The order of these five values is the contract with GetPopupClaimCardDetail,
                    // which decrypts this string, splits it on ';' and reads the parts by
                    // position.
                    List<string> parameters = new List<string>
                    {
                        drv["TRANS_NO"].ToTrim(),
                        drv["EMPCODE"].ToTrim(),
                        drv["CLAIM_APPROVED"].ToTrim(),
                        drv["STATUS"].ToTrim(),
                        Credential.Role,
                    };
                    string enParameter = EncryptUtil.AesEncrypt(string.Join(";", parameters));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + enParameter + "\");");
                }

                ImageButton btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    #region set url param
                    // Built as a plain key=value query and handed to gvRequest_RowCommand through
                    // CommandArgument. The "PRINT" command name is what that handler checks before
                    // encrypting it and opening Receipt.aspx.
                    StringBuilder url = new StringBuilder();
                    url.Append("role=" + Credential.Role);
                    url.Append("&transno=" + drv["TRANS_NO"].ToTrim());
                    url.Append("&claimcode=" + drv["MEDICAL_CODE"].ToTrim());
                    url.Append("&claimdesc=" + drv["CLAIM_TYPE"].ToTrim());
                    url.Append("&status=" + drv["STATUS"].ToTrim());
                    url.Append("&approved=" + drv["CLAIM_APPROVED"].ToTrim());
                    url.Append("&istravelrequest=true");
                    url.Append("&noprompt=1");
                    #endregion
                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = url.ToString();                    
                }
            }

            #endregion
        }

        protected void gvRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {            
        }

        protected void gvRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {            
        }

        protected void gvRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {            
        }

        protected void gvRequest_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {            
        }

        #endregion

        #region Button

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            WebUtil.ClearSession("SessionToAdd");

            // Admin and entry users get a client-side onclick from InitControls that opens the
            // employee picker and returns false, so their choice continues in btnProceed_Click
            // rather than here.
            if (IsAdmin || IsEntry)
            {
            }
            else
            {
                //Check user has already INPUT / SIGNINED and EMPSETUP the Entitlement  before SUBMIT
                string empNo = SignInToken.UserId;
                string claimTypeCode = GetTravelCode();
                // A non-empty message means the signed-in user's setup for the travel claim type
                // is incomplete; the message is shown and no new transaction is created.
                string messages = new Verification(Credential).IsCompleteSetup(Credential.Role, claimTypeCode, empNo, true);
                if (!string.IsNullOrEmpty(messages))
                {
                    MsgBox.Prompt(Page, messages);
                }
                else
                    Redirect();
            }
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            WebUtil.ClearSession("SessionToAdd");

            // Exactly one ticked row is required; zero and several selections get different
            // prompts.
            List<string> chkValues = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);
            #region validate selection
            if (chkValues.Count < 1)
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Requst"));
            else if (chkValues.Count > 1)
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "one record only"));
            #endregion
            else
            {
                // DataKeys values are read by position: 0 approved flag, 1 status, 2 employee
                // number, 3 claim code, 4 employee name, 5 claim description, 6 start date, 7 end
                // date.
                int selectedIndex = WebUtil.GetSelectedRow(gvRequest, "chkRow");
                DataKey dataKey = gvRequest.DataKeys[selectedIndex];
                if (dataKey != null)
                {
                    string approved = dataKey.Values[0].ToTrim();
                    // user did not have permission to re-edit the rejected transactions
                    if (approved != null && approved.EqualsIngoreCase("FALSE") &&
                        ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }
                    // if u are admin but did not have permission to edit  the approved transactions
                    if (approved != null && approved.EqualsIngoreCase("TRUE") && !ClaimToken.EnableEditDeleteClaim &&
                        IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }
                    string status = dataKey.Values[1].ToTrimUp();
                    string empNo = dataKey.Values[2].ToTrimUp();
                    string claimCode = dataKey.Values[3].ToTrimUp();
                    string empName = dataKey.Values[4].ToTrimUp();
                    string claimDesc = dataKey.Values[5].ToTrimUp();
                    string startDate = dataKey.Values[6].ToTrim();
                    string endDate = dataKey.Values[7].ToTrim();

                    StringBuilder urlPara = new StringBuilder();
                    urlPara.Append("role=" + Credential.Role);
                    urlPara.Append("&empno=" + empNo);
                    urlPara.Append("&empname=" + empName);
                    urlPara.Append("&transno=" + chkValues[0].Trim());
                    urlPara.Append("&claimcode=" + claimCode);
                    urlPara.Append("&claimdesc=" + claimDesc);
                    urlPara.Append("&status=" + status);
                    urlPara.Append("&approved=" + approved);
                    urlPara.Append("&startdate=" + startDate.ToDateTime().ToString("dd/MM/yyyy"));
                    urlPara.Append("&enddate=" + endDate.ToDateTime().ToString("dd/MM/yyyy"));

                    // Any non-empty approved value that ToBoolean reads as false, such as "FALSE",
                    // opens the input page in Resubmit mode. An empty value skips this branch and
                    // goes to the edit checks.
                    if (!string.IsNullOrEmpty(approved) && !approved.ToBoolean())
                    {
                        urlPara.Append("&action=Resubmit");
                        Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(urlPara.ToString()));
                    }
                    else
                    {
                        //If not yet submit nor rejected, submit record will be opened in edit mode
                        if (status.Equals("0") || IsAdmin)
                        {
                            urlPara.Append("&action=Edit");
                            Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(urlPara.ToString()));
                        }

                        else if (ClaimToken.EnableEmployeeEditClaim)
                        {
                            // For non-draft records seen by a non-admin, editing also needs
                            // EnableEmployeeEditClaim and the handler's edit status for this
                            // transaction.
                            if (new Lorrerex.Solution.Claim.Business.Handlers.MedicalHandler(Credential).GetClaimEditStatus(chkValues[0].Trim(),true))
                            {
                                urlPara.Append("&action=Edit");
                                Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(urlPara.ToString()));
                            }
                        }
                    }
                }
                // Response.Redirect(url) ends the response, so this prompt is reached only when no
                // branch above redirected, including when the row has no DataKey.
                MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Actor actor = new Actor(Credential.Role, "Delete");
            ClaimProvider provider = new ClaimProvider(Credential,ClaimToken) { Actor = actor,IsTravelRequest=true};

            List<string> chkValues = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);

            #region validate selection

            if (chkValues.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Request"));
                return;
            }

            #endregion

            // All stops at the first transaction RemoveClaim fails on. Records before it stay
            // removed, later ones are not tried, and the grid is not rebound on failure.
            bool valid = chkValues.All(transNo => provider.RemoveClaim(transNo));

            if (!valid)
            {
                MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
            }
            else
            {
                // rebind gridview
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        
        protected void btnWithdraw_OnClick(object sender, EventArgs e)
        {
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {            
            WebUtil.ClearSession("SessionToAdd");

            List<string> chkValues = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);
            List<int> ids = WebUtil.GetSelectedIndex(gvRequest, "chkRow");

            #region validate selection
            if (chkValues.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Request"));
                return;
            }
            #endregion

            #region validation
            // index pairs each DataKey with the transaction number at the same position in
            // chkValues. This relies on both lists giving the ticked rows in the same order.
            int index = 0;
            foreach (DataKey key in ids.Select(id => gvRequest.DataKeys[id]))
            {
                if (key != null)
                {
                    int status = key.Values[1].ToInt();
                    // only draft transactions (status=0) can be submitted
                    if (status > 0)
                    {
                        // For example, a ticked row with status 1 stops the whole submit before
                        // any record is sent, naming that row as not a draft travel request.
                        MsgBox.Prompt(Page, string.Format("{0} is not {1}.", chkValues[index].Trim(), "draft travel request"));
                        return;
                    }
                }
                index++;
            }
            #endregion

            Actor actor = new Actor(Credential.Role, "Submit", "0");
            ClaimProvider provider = new ClaimProvider(Credential,ClaimToken){ Actor = actor,IsTravelRequest=true };
            // Submission runs with the "Submit" actor. As with delete, All stops at the first
            // failure, leaving earlier records submitted.
            bool valid = chkValues.All(transNo => provider.SubmitClaim(transNo, null));

            if (!valid)
            {
                MsgBox.Prompt(Page, "Error Caught when " + "Submit Travel Request" + " : " + ((Lorrerex.Shared.Handlers.BaseHandler)provider).ErrMsg);
            }
            else
            {
                BindData();
                WebUtil.ClearSession("SessionToAdd"); // to fixed bug of add after submit travel request                
                MsgBox.Prompt(Page, "Record has been submitted.");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            #region Validation

            List<string> chkValues = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);

            if (chkValues.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Request"));
                return;
            }
            #endregion
            // Only opens the reason dialog on the client; the rejection itself happens in
            // btnConfirm_Click, which reads the reason from hidRejectReason.
            txtRejectReason.Text = "";
            ClientScript.RegisterStartupScript(typeof(TravelRequesView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // An empty reason rejects nothing and reopens the reason dialog.
            if(!string.IsNullOrEmpty(hidRejectReason.Value))
            {
            Actor actor = new Actor(Credential.Role, "Reject");
            ClaimProvider provider = new ClaimProvider(Credential,ClaimToken){Actor = actor,IsTravelRequest=true};
            TransManager tMgr = new TransManager(Credential, ClaimToken);

            List<string> chkValues = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);
            // empNos[i] is taken to belong to the same row as chkValues[i], so both lists must
            // come from the same ticked rows in the same order.
            List<string> empNos = WebUtil.GetSelectedValue(gvRequest, "chkRow", "lblEmpNo",Column.EmpNo);

            for (int i = 0; i < chkValues.Count; i++)
            {
                TransQueryItem queryItem=new TransQueryItem()
                {
                    IsEnableStandIn = ClaimToken.EnableStandIn,
                    TransNo = chkValues[i].Trim(),
                    EmpNo = empNos[i],
                    SupNo = SignInToken.UserId,
                    IsTravelRequest=true,
                };
                    List<string> ids = tMgr.GetClaimRecordId(queryItem);
                
                // The loop stops at the first failed rejection; earlier transactions stay rejected
                // and the reason field is kept for another try.
                if (!provider.RejectClaim(chkValues[i].Trim(), ids.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                {
                    MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                    return;
                }
            }
            hidRejectReason.Value = "";
            BindData(); // rebind gridview
            MsgBox.Prompt(Page, "Record has been rejected.");
            }else
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "RejectReason"));
                ClientScript.RegisterStartupScript(typeof(TravelRequesView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnProceed_Click(object sender, EventArgs e)
        {
            // Admins and entry users act on the employee chosen in the picker dialog through
            // hidEmpNo, while everyone else always acts on themselves.
            string empNo = (IsAdmin || IsEntry) ? hidEmpNo.Value : SignInToken.UserId;
            string empName = DataUtil.GetEmpName(EmployeeTable, empNo);

            //Check user has already INPUT / SIGNINED and EMPSETUP the Entitlement  before SUBMIT
            string claimTypeCode = GetTravelCode();
            string messages = new Verification(Credential).IsCompleteSetup(Credential.Role, claimTypeCode, empNo, true);
            if (!string.IsNullOrEmpty(messages))
            {
                MsgBox.Prompt(Page, messages);
            }
            else
                Redirect(empNo, empName);
        }

        #endregion
       
        #region Dropdownlist

        /// <summary>
        /// Every filter change on these lists rebinds the grid straight away.
        /// </summary>
        protected void ddlDeparture_SelectChanged(object sender, Lorrerex.Web.Controls.SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlDestination_SelectChanged(object sender, Lorrerex.Web.Controls.SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #endregion
        
        #region UI

        /// <summary>
        /// Cell positions passed to WebUtil.GetSelectedValue to read the transaction and employee
        /// numbers from ticked rows; they must match the grid's column order.
        /// </summary>
        private struct Column
        {
            public const int TransNo = 2;
            public const int EmpNo = 3;
        }

        private void FillDdlEmployee()
        {
            // The true argument is passed to BindDdl along with the EMP_NO value field and
            // EMP_NAME text field.
            BindDdl(ddlEmp, EmployeeTable, true, "EMP_NO", "EMP_NAME");
        }

        private void FillDdlCountry()
        {
            DropDownListManager ddlMgr = new DropDownListManager(Credential, ClaimToken);
            // One country category table feeds both the departure and destination lists, so both
            // offer the same codes.
            DataTable table = ddlMgr.GetCategory("CTY", null, null, false);
            BindDdl(ddlDeparture, table, false, "CODE", "DESC");
            BindDdl(ddlDestination, table, false, "CODE", "DESC");
        }

        private void FillDdlPeriodYear()
        {
            // Lists the last PeriodYearCount years, oldest first, ending at the sign-in year,
            // which is then selected. For example, a count of 3 with year Y gives Y-2, Y-1, Y.
            int currentYear = SignInToken.Year.ToInt();
            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((currentYear - i).ToString(CultureInfo.InvariantCulture));
            }
            ddlPeriodYear.SelectedValue = currentYear.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Resource.GetClaimStatus, false);
            // The "- ALL -" entry with an empty value is inserted after binding so it always sits
            // first.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // With no role in the credential the whole page is hidden instead of rendering any
            // controls.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "View Travel Request";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

                // Admins cannot submit on behalf of others here. Reject shows only for admins, and
                // only when EnableRejectApprovedClaim is on.
                btnSubmit.Visible = !IsAdmin;
                btnReject.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;

                // set gridview popup                        
                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

                // Returning false stops the postback, so these roles pick an employee on the
                // client before btnProceed_Click runs.
                if (IsAdmin || IsEntry)
                    btnAdd.Attributes.Add("onclick", "PromptEmployeeSelection(); return false;");
            }
        }

       /// <summary>
       /// Starts a new travel request. An empty or missing employee number or name falls back to
       /// the signed-in user's own. The claim type comes from the first row of the travel expense
       /// setting. A fresh transaction number is created on every call before redirecting with
       /// action Submit and new=true.
       /// </summary>
       private void Redirect(string empNo=null,string empName=null)
        {
           empNo = string.IsNullOrEmpty(empNo) ? SignInToken.UserId : empNo;
           empName = string.IsNullOrEmpty(empName) ? SignInToken.EmpName : empName;
            CodeManager cm = new CodeManager(Credential);
            ClaimManager claimMgr = new ClaimManager(Credential, ClaimToken);
            DataTable dtTravelExpenseSetting = cm.GetTravelExpenseSetting();
            if(dtTravelExpenseSetting!=null && dtTravelExpenseSetting.Rows.Count>0)
            {
                var claimTypeCode = Lorrerex.Misc.Extensions.ToTrim(dtTravelExpenseSetting.Rows[0]["CODE"]);
                var claimTypeDesc = Lorrerex.Misc.Extensions.ToTrim(dtTravelExpenseSetting.Rows[0]["DESC"]);
                var transNo = claimMgr.CreateTransNo();

                StringBuilder urlPara = new StringBuilder();
                urlPara.Append("role=" + Credential.Role);
                urlPara.Append("&empno=" + empNo);
                urlPara.Append("&empname=" + empName);
                urlPara.Append("&transno=" + transNo);
                urlPara.Append("&claimcode=" + claimTypeCode);
                urlPara.Append("&claimdesc=" + claimTypeDesc);
                urlPara.Append("&action=Submit");
                urlPara.Append("&new=true");
                Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(urlPara.ToString()));
            }
            else
            {
                // Without any travel expense setting row, no transaction number is created and the
                // user stays on the list.
                MsgBox.Prompt(Page, "Travel Request setting is not found. Please contact Administrator for further assistance.");
            }
        }
       #endregion

        #region Page Method

        #region GetPopupClaimCardDetail()

        /// <summary>
        /// Static page method called by the popup panel, named in InitControls as
        /// PageMethods.GetPopupClaimCardDetail. With no page instance, it rebuilds a
        /// CredentialToken from the "SignInToken" and "ClaimToken" session entries. The result is
        /// the claim card markup followed by the travel expense detail markup for the same
        /// transaction.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // qs is the encrypted ';'-joined string built in gvRequest_RowDataBound, and only its
            // first four parts are read, by position.
            string[] values = EncryptUtil.AesDecrypt(qs).Split(';');
            string transNo = values[0];
            string empNo = values[1];
            string status = values[2];
            string claimCode = values[3];

            SignInToken signInToke = (SignInToken)HttpContext.Current.Session["SignInToken"];
            ClaimToken claimToken = (ClaimToken)HttpContext.Current.Session["ClaimToken"];
            string role = signInToke.Role;
            CredentialToken credential = new CredentialToken()
            {
                Company = signInToke.Company,
                LoginId = signInToke.LoginId,
                EmpNo = signInToke.EmpNo,
                EmpName = signInToke.EmpName,
                Role = signInToke.Role,
                Period = signInToke.Period,
                Module = signInToke.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToke.DbType;
            credential.Ip = signInToke.Ip;
            credential.Location = signInToke.Location;

            /* display the actor button (saved, reject) on approval dialog */
            PopupManager processor = new PopupManager(credential,claimToken) { IsTravelRequest = true, IsTravelRequestDetail = false };
            // The request part is built with travel-request flags set and detail off, and the
            // expense part with the reverse flags. Both are given the same transaction, employee,
            // claim code and role.
            string claimCardResult = processor.GetPopupClaimCardDetail(empNo, transNo, claimCode, status, role, signInToke.Domain, signInToke.Domain2, false, true, false);

            TravelExpenseProvider travelresult = new TravelExpenseProvider(credential, claimToken) { IsTravelRequest = false ,IsTravelRequestDetail=true};
            string expenseResult = travelresult.GetPopupClaimCardDetail(empNo,transNo, transNo, claimCode,status, role, signInToke.Domain, signInToke.Domain2, false, false, false, null);

            return claimCardResult + expenseResult;
        }

        #endregion

        #endregion
    }
}
