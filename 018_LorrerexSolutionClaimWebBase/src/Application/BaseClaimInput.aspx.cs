/*
 * Drives the claim entry and edit page: it checks the role, builds an Actor from the decoded
 * request keys, shows or hides buttons, then loads the claim card and fills the BaseClaimDataGrid
 * through BaseClaimDataGridHelper. In edit mode the page also resolves the claim code and the
 * approvers for the transaction and keeps the approvers in ViewState for later postbacks. Confirm
 * redirects to Submit.aspx with an AES-encrypted query string, while approve and reject first
 * resubmit any unsubmitted rows through Resubmit and then call ClaimProvider with record ids from
 * TransManager. The static web methods rebuild a CredentialToken from the session's SignInToken
 * and return "clientId@value" strings to client script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;

using Lorrerex.DbUtil;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;

using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public class BaseClaimInput : Lorrerex.Solution.Claim.Web.Base.Core.BasePage
    {
        #region Controls
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader;
        protected HiddenField hidClaimCode;
        protected HiddenField hidReason;
        /// <summary>
        /// Holds an extra query-string fragment that btnConfirm_Click appends to the Submit.aspx
        /// query; a "canceledit" marker in it makes the click drop the grid's edit index first.
        /// </summary>
        protected HiddenField hidValue;
        /// <summary>
        /// Cleared before every new grid row is added, from both Page_Load and btnAddRow_Click.
        /// </summary>
        protected HiddenField hidSubClaim;
        protected HiddenField hidSubCategoryCode;
        protected HiddenField hidParentChildCode;
        protected HiddenField hidDropDownCode;
        /// <summary>
        /// Read by btnConfirmReject_Click as the reject reason; an empty value stops the reject and
        /// reopens the reason prompt.
        /// </summary>
        protected HiddenField hidRejectReason;

        protected BaseEntryNavigation ucEntryNavigation;
        protected BaseEntitlementBar ucEntitlementBar;

        protected Panel pnlHeaderUserControl;

        protected Label lblTransNo;
        protected HtmlTableRow trEmp;
        protected Label lblEmp;
        protected Label lblClaimCode;

        protected HtmlGenericControl divMainContent;
        protected BaseClaimDataGrid DataGrid;

        protected HtmlGenericControl divMainFooter;
        protected Label lblMessage;
        protected Button btnAddRow;
        protected Button btnConfirm;
        protected Button btnResubmit;
        protected Button btnApprove;
        protected Button btnReject;
        protected Button btnBack;

        protected Lorrerex.Solution.Claim.Web.Base.Controls.BaseIconLegend legend;
        protected Lorrerex.Solution.Claim.Web.Base.Controls.WebUserControl1 ucInfoLegend;

        protected Panel pnlFooterUserControl;

        protected Panel pnlUserControl;
        protected Lorrerex.Web.Controls.UiDialog udReason;
        protected TextBox txtReason;
        protected Button btnSave;

        protected Lorrerex.Web.Controls.UiDialog udRejectReason;
        protected TextBox txtRejectReason;
        protected Button btnConfirmReject;

        protected Lorrerex.Web.Controls.UiDialog udSmartSearch;
        #endregion

        #region Property
        /// <summary>
        /// Rebuilt on every request by InitControls from role, action, status and approved, and
        /// read by Page_Load and the grid helper to choose edit, approve and resubmit behaviour.
        /// </summary>
        public Actor Actor;

        /// <summary>
        /// Each request-key property returns an empty string rather than null when the key is
        /// absent.
        /// </summary>
        private string EmpNo {
            get { return RequestKeys["empno"] ?? string.Empty; }
        }

        private string TransNo {
            get { return RequestKeys["transno"] ?? string.Empty; }
        }

        private string ClaimCode {
            get { return RequestKeys["claimcode"] ?? string.Empty; }
        }

        /// <summary>
        /// Filled in InitControls from the "empname" and "claimdesc" request keys, decrypted when
        /// they look encrypted.
        /// </summary>
        private string EmpName;
        private string ClaimDesc;

        private string Action {
            get { return RequestKeys["action"] ?? string.Empty; }
        }

        private string Status {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        private bool? Approved {
            get
            {
                // Null when the "approved" key is missing or empty; otherwise the key's text
                // converted with ToBooleanNull.
                return !string.IsNullOrEmpty(RequestKeys["approved"]) ? RequestKeys["approved"].ToBooleanNull() : (bool?)null;
            }
        }

        private bool IsNew {
            // True only when the "new" key is present and converts to true.
            get { return !string.IsNullOrEmpty(RequestKeys["new"]) && RequestKeys["new"].ToBoolean(); }
        }

        /// <summary>
        /// Returns 1 on the first access and stores 1 in ViewState; any later access, in the same
        /// request or a later postback, finds the stored 1 and returns 2. So "PageLoadCount &lt; 2"
        /// holds only on the first access of the first load.
        /// </summary>
        public int PageLoadCount {
            get
            {
                if (ViewState["FirstLoad"] != null)
                    return (int)ViewState["FirstLoad"] + 1;
                else
                {
                    ViewState.Add("FirstLoad", 1);
                    return 1;
                }
            }
        }

        /// <summary>
        /// Kept in ViewState so the approvers loaded on the first edit request are still there for
        /// Resubmit on later postbacks.
        /// </summary>
        public List<Approver> SelectedApprovers {
            get { return (List<Approver>)ViewState["SelectedApprovers"]; }
            set { ViewState["SelectedApprovers"] = value; }
        }
        #endregion

        protected void Page_init(object sender, EventArgs e)
        {
            // Stores a 14-digit timestamp of the current local time under the session key "unikey"
            // on every init, replacing any earlier value.
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the role check so the Actor and the request-driven fields exist;
            // InitControls hides the page itself when the role is empty.
            InitControls();

            //先处理权限部分
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                    break;
                case "entry":
                    break;
                case "sup":
                    break;
                case "emp":
                    break;
                default:
                    // Any role outside the listed ones hides the whole page and returns before the
                    // database is opened.
                    Page.Visible = false;
                    return;
            }


            //初始化部分
            OpenDb();

            // Filled by helper.GetStatus and possibly changed by ManageReSubmitEvent, then passed
            // to InitialDataGrid.
            string statusVal = string.Empty;
            BaseClaimDataGridHelper helper = new BaseClaimDataGridHelper();
            
            if (Actor.DoEdit)
            {
                
                // The status given to GetStatus is the request status when "approved" is absent,
                // "A" when it is true and "R" when it is false.
                string rejStatus = (Approved == null) ? Status : (Approved.ToBoolean() ? "A" : "R");
                helper.GetStatus(ref statusVal, rejStatus);
                TransManager tmgr = new TransManager(Credential, ClaimToken);
                // The claim code for edit mode comes from the stored transaction, not from the
                // "claimcode" request key; when none is found, the label and hidden field stay
                // unchanged.
                string claimCode = tmgr.GetClaimCode(TransNo);
                if (!string.IsNullOrEmpty(claimCode))
                {
                    CodeManager codeMgr = new CodeManager(Credential);
                    string claimDesc = codeMgr.GetCodeDesc(claimCode);
                    hidClaimCode.Value = claimCode;
                    lblClaimCode.Text = WebUtil.GetDdlText(claimCode, claimDesc, SignInToken.DdlCodeLayout);
                }

                // A supervisor who is not resubmitting goes through the helper's resubmit
                // handling, which may change statusVal by reference.
                if (!Actor.DoResubmit && Actor.IsSup)
                {
                    string userID = SignInToken.UserId;
                    helper.ManageReSubmitEvent(Actor.IsAdmin, EmpNo, TransNo, userID, ref statusVal);
                }

                MedicalParam param = new MedicalParam
                {
                    Field = MedicalParam.Fields.General,
                    Query = { TransNo = TransNo },
                    OrderBy = MedicalParam.OrderBys.RecordId
                };

                // First() throws InvalidOperationException when the transaction has no medical
                // record, so edit mode expects at least one record for TransNo.
                MedicalEntity entity = new MedicalHandler(Credential).GetEntities(param).First();

                ClaimCardItem cardItem = new ClaimCardItem()
                {
                    Id = entity.Id,
                    EmpNo = EmpNo,
                    ClaimCode = claimCode
                };

                // Approvers are fetched only when ViewState holds none, so later postbacks reuse
                // the list from the first load.
                if (SelectedApprovers == null)
                    SelectedApprovers = tmgr.GetApprovers(Actor.Role, cardItem, false);
            }
            else
            {
                // Outside edit mode the claim code and description come straight from the request
                // keys.
                hidClaimCode.Value = ClaimCode;
                lblClaimCode.Text = WebUtil.GetDdlText(ClaimCode, ClaimDesc, SignInToken.DdlCodeLayout);
            }

            lblEmp.Text = WebUtil.GetDdlText(EmpNo, EmpName, SignInToken.DdlCodeLayout);

            //Setting Claim module other table value - initialize variable in dataset
            ClaimProvider prov = new ClaimProvider(Credential) { Actor = Actor };
            // Must run before InitialDataGrid and before prov.ClaimCard is read for the template
            // key, since both use the card loaded here.
            prov.SetClaimCard(EmpNo, ClaimCode, TransNo, SignInToken.UserId);

            // The drop-down manager and both delegates are set before InitialDataGrid so the grid
            // set-up can call them.
            helper.DropDownListManager = new DropDownListManager(Credential, ClaimToken);
            helper.DelegateControlStatus = helper.SetControlStatus;
            helper.DelegateCheckRequiredField = helper.CheckRequiredField;

            //Initialize Datagrid Header and Record
            bool initSucceed = helper.InitialDataGrid(DbToken, prov, DataGrid, Actor, ClaimCode, EmpNo, statusVal, false
                , false, Actor.DoResubmit);

            //Setting Empty row for Claim
            if (PageLoadCount < 2 && IsNew && ClaimToken.ShowClaimRow)
            {
                hidSubClaim.Value = string.Empty;
                // An empty row is added only on the first load of a new claim when the claim token
                // allows a claim row; the PageLoadCount check keeps postbacks from adding more
                // rows.
                DataGrid.DataGrid_NewRow();
            }

            //Check and Setting User Control - Link to individual page
            string uniqueKey = prov.ClaimCard.ClaimCodeDetail.TemplateUniqueKey;
            // Both calls return at once when the claim template has no unique key.
            CheckUserControl(uniqueKey);

            //Setting footer user control content - Individual control
            SetFooterUserControlValue(uniqueKey);

            // Closes the connection opened before the helper work, so the prompt below runs with
            // the database closed.
            CloseDb();

            // For admin or supervisor edits of a claim that is neither draft nor rejected, Add Row
            // shows only while the first grid row's STATUS is 0 or 1; for example STATUS 2 hides
            // it.
            if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
            {
                if (DataGrid.TableSource != null && DataGrid.TableSource.Rows.Count > 0)
                {
                    btnAddRow.Visible = DataGrid.TableSource.Rows[0]["STATUS"].ToInt() <= 1;
                }
            }

            // A failed grid set-up still renders the page but shows the shared error message.
            if (!initSucceed)
                MsgBox.Prompt(this, Variable.ErrorMessage);
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // A row still in edit mode is saved and the user is prompted instead of getting a
            // second open row.
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                MsgBox.Prompt(Page, "Please save your record before add new record.");
            }
            else
            {
                hidSubClaim.Value = string.Empty;
                DataGrid.DataGrid_NewRow();
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // The "canceledit" marker in hidValue discards the open edit so the checks below treat
            // the grid as not editing.
            if (hidValue.Value.Contains("canceledit"))
            {
                DataGrid.EditItemIndex = -1;
            }

            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Builds the plain query for Submit.aspx from the current request keys; a null
                // Approved turns into an empty value.
                StringBuilder sb = new StringBuilder();
                sb.Append("role=" + Credential.Role);
                sb.Append("&empno=" + EmpNo);
                sb.Append("&empname=" + EmpName);
                sb.Append("&transno=" + TransNo);
                sb.Append("&claimcode=" + ClaimCode);
                sb.Append("&claimdesc=" + ClaimDesc);
                sb.Append("&action=" + Action);
                sb.Append("&status=" + Status);
                sb.Append("&approved=" + Approved.ToString());
                // Removes the "&canceledit" marker so it is not passed on; for example
                // "&a=1&canceledit" becomes "&a=1".
                sb.Append(hidValue.Value.Replace("&canceledit", ""));
                // The grid is disposed before Response.Redirect, which by default ends the
                // response here.
                DataGrid.SetDispose();

                Response.Redirect("Submit.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
            }
        }

        protected void btnResubmit_Click(object sender, EventArgs e)
        {
            // Resubmit shows its own error prompt on failure, so this handler just returns.
            if (!Resubmit())
                return;

            MsgBox.Prompt(Page, "Record has been re-submitted.");
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // Approve needs a saved grid with at least one row; an open edit is saved and the user
            // must click again.
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Rows not yet submitted are submitted first so they can be part of the approval.
                if (!Resubmit())
                    return;

                // A separate Actor with action "Approve" is used for the provider instead of the
                // page's Actor.
                Actor actor = new Actor(Credential.Role, "Approve");

                ClaimProvider provider = new ClaimProvider(Credential) { Actor = actor };

                TransManager tmgr = new TransManager(Credential, ClaimToken);
                TransQueryItem item = new TransQueryItem
                {
                    EmpNo = EmpNo,
                    SupNo = SignInToken.UserId,
                    TransNo = TransNo,
                    IsEnableStandIn = ClaimToken.EnableStandIn
                };

                // An admin query has no level set; other roles filter record ids by the current
                // approver level of the transaction.
                int level = tmgr.GetCurrentApproverLevel("", TransNo);
                List<string> recIds;
                if (actor.IsAdmin)
                {
                    recIds = tmgr.GetClaimRecordId(item);
                }
                else
                {
                    item.Level = level.ToString();
                    recIds = tmgr.GetClaimRecordId(item);
                }

                // When the first query finds nothing, it is repeated with the current approver
                // level set, which also adds a level for an admin query.
                if (recIds.Count < 1)
                {
                    level = tmgr.GetCurrentApproverLevel("", TransNo);
                    item.Level = level.ToString();
                    recIds = tmgr.GetClaimRecordId(item);
                }

                if (recIds.Count > 0)
                {
                    provider.ClaimCardProcessor = null;
                    // On failure the shared error message is shown when it has text, otherwise a
                    // generic message, and the approval stops here.
                    if (!provider.ProcessAndApproveClaimCard(TransNo, recIds.ToArray(), SignInToken.UserId))
                    {
                        MsgBox.Prompt(Page, !string.IsNullOrEmpty(Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage)
                            ? Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage
                            : "An unexpected error was caught when approving claim record.");
                        return;
                    }
                }
                else
                {
                    MsgBox.Prompt(Page, "No records found.");
                    return;
                }

                // The approval list URL carries only the role, AES-encrypted, under the solution's
                // root path.
                string redirect = "/" + PathUtil.GetSolutionName() + "/Claim/Application/ClaimApprove.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);

                // The success prompt redirects to the approval list once the user confirms it.
                MsgBox.Prompt(Page, "Record has been approved.", PromptTypes.OK, redirect, PromptActions.Redirect);
            }
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Unsubmitted rows are submitted before the reject reason prompt, so the records
                // exist when the reject is confirmed.
                if (!Resubmit())
                    return;
                
                // Clears any earlier reason, then registers startup script that calls the client
                // function PromptRejectReason after the page renders.
                txtRejectReason.Text = "";
                
                ClientScript.RegisterStartupScript(typeof(BaseClaimApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
                
                return;
            }
        }

        protected void btnConfirmReject_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                // Mirrors btnApprove_Click: a "Reject" Actor, with record ids filtered by approver
                // level unless the actor is an admin.
                Actor actor = new Actor(Credential.Role, "Reject");

                ClaimProvider provider = new ClaimProvider(Credential) { Actor = actor };

                TransManager tmgr = new TransManager(Credential, ClaimToken);
                TransQueryItem item = new TransQueryItem
                {
                    EmpNo = EmpNo,
                    SupNo = SignInToken.UserId,
                    TransNo = TransNo,
                    IsEnableStandIn = ClaimToken.EnableStandIn
                };

                int level = tmgr.GetCurrentApproverLevel("", TransNo);
                List<string> recIds;
                if (actor.IsAdmin) recIds = tmgr.GetClaimRecordId(item);
                else
                {
                    item.Level = level.ToString();
                    recIds = tmgr.GetClaimRecordId(item);
                }

                // Unlike approve, the reject call runs even when no record ids are found, and its
                // failure message comes from the provider's ClaimCardProcessor.
                if (!provider.RejectClaimCard(TransNo, recIds.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                {
                    MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                }
                else
                {
                    // The stored reason is cleared only after a successful reject, so a failed
                    // attempt keeps it for retry.
                    hidRejectReason.Value = "";

                    string redirect = "/" + PathUtil.GetSolutionName() + "/Claim/Application/ClaimApprove.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);

                    MsgBox.Prompt(Page, "Record has been rejected.", PromptTypes.OK, redirect, PromptActions.Redirect);
                }
            }
            else
            {
                MsgBox.Prompt(Page, "Please input reason for reject claim.");
                // An empty reason shows a prompt and opens the reason prompt again through startup
                // script.
                ClientScript.RegisterStartupScript(typeof(BaseClaimInput), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("role=" + Credential.Role);
            // Returns to claim selection with only the role in the encrypted query; grid edits not
            // yet saved are not kept.
            Response.Redirect("ClaimSelect.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
        }

        /// <summary>
        /// General control to show/hide controls
        /// </summary>
        private void InitControls()
        {
            // Turns off caching for this page before any role check.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            SignInToken.Location = "Submit Claim";
            // The credential takes its log time from the sign-in token, converted from its stored
            // form.
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // Built from the request keys before any button logic below, which reads its flags.
            Actor = new Actor(Credential.Role, Action, Status, Approved);

            lblTransNo.Text = TransNo;

            // Edits of a claim that is neither draft nor rejected hide Confirm and the entry
            // navigation and show Resubmit and the message label instead.
            if (Actor.DoEdit && !Actor.IsDraft && !Actor.IsRejected)
            {
                btnConfirm.Visible = false;
                ucEntryNavigation.Visible = false;
            }
            if (Actor.DoEdit && !Actor.IsDraft && !Actor.IsRejected)
            {
                btnResubmit.Visible = true;
                lblMessage.Visible = true;
            }
            // Approve and Reject show only for admin or supervisor edits of a claim that is
            // neither draft nor rejected.
            if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
            {
                btnApprove.Visible = true;
                btnReject.Visible = true;
            }
            ucInfoLegend.Visible = ClaimToken.ShowInfoLegend;
            ucEntitlementBar.Visible = ClaimToken.ShowEntitlementRow;

            // "%3d" is the percent-encoded "=", taken here as the sign of an encrypted value that
            // must be AES-decrypted; other values are used as they are.
            if (!string.IsNullOrEmpty(RequestKeys["empname"]) && RequestKeys["empname"].Contains("%3d"))
                EmpName = EncryptUtil.AesDecrypt(RequestKeys["empname"]);
            else EmpName = RequestKeys["empname"];
            if (!string.IsNullOrEmpty(RequestKeys["claimdesc"]) && RequestKeys["claimdesc"].Contains("%3d"))
                ClaimDesc = EncryptUtil.AesDecrypt(RequestKeys["claimdesc"]);
            else ClaimDesc = RequestKeys["claimdesc"];
        }

        /// <summary>
        /// Control all oth user control include in footer
        /// </summary>
        /// <param name="uniqueKey"></param>
        private void CheckUserControl(string uniqueKey)
        {
            if (string.IsNullOrEmpty(uniqueKey))
                return;
        }

        /// <summary>
        /// Setting other user control values
        /// </summary>
        /// <param name="uniqueKey"></param>
        private void SetFooterUserControlValue(string uniqueKey)
        {
            if (string.IsNullOrEmpty(uniqueKey))
                return;
        }

        /// <summary>
        /// Claim Resubmit
        /// </summary>
        private bool Resubmit()
        {
            // Collects the REC_ID of every grid row with a blank SUBMITTED_BY or a blank
            // SUBMITTED_DATETIME, after trimming.
            string[] recIds = DataGrid.TableSource.Rows.Cast<DataRow>()
                .Where(dr => string.IsNullOrEmpty(dr["SUBMITTED_BY"].ToTrim()) || string.IsNullOrEmpty(dr["SUBMITTED_DATETIME"].ToTrim()))
                .Select(dr => dr["REC_ID"].ToTrim()).ToArray();
            
            // With nothing left to submit, the method succeeds without a provider call.
            if (!recIds.Any())
            {
                return true;
            }
            
            Actor actor = new Actor(Credential.Role, "SubmitEdit");
            
            ClaimProvider provider = new ClaimProvider(Credential) { Actor = actor };
            
            // Submits the rows with the approvers held in ViewState; a false result prompts and
            // returns false so callers stop.
            if (!provider.SubmitClaimEdit(TransNo, recIds, SelectedApprovers))
            {
                MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                return false;
            }

            return true;
        }

        /*Ajax Method*/
        #region ajax useage
        [WebMethod(EnableSession = true)]
        public static string CheckSubClaim(string subClaim, string claimCode, string clientId)
        {
            // Each web method rebuilds a CredentialToken from the session's SignInToken, because
            // static methods have no page Credential.
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;
            GroupFieldManager codeManager = new GroupFieldManager(credential);
            // The group field manager builds the whole reply string for the sub-claim status from
            // the sub-claim, claim code and client id.
            string retValue = codeManager.SetSubClaimStatus(subClaim, claimCode, clientId);
            return retValue;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckDayOfWeek(string date, string clientId)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            // Picks the "STRING10" layout when the session company equals one fixed code and
            // "DAYOFWEEK" otherwise, and returns clientId, layout, "@" and the date unchanged.
            string layout = signInToken.Company.Equals("COH") ? "STRING10" : "DAYOFWEEK";
            return clientId + layout + "@" + date;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string currencyCode, string clientId, string receiptDate)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;

            CurrencyManager currencyManager = new CurrencyManager(credential);
            string rate = currencyManager.GetCurrencyRate(currencyCode, receiptDate);
            // An empty rate is sent as "0.00", so the client always gets "clientId@rate".
            return !string.IsNullOrEmpty(rate) ? clientId + "@" + rate : clientId + "@0.00";
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubClaimDefaultValue(string subClaim, string claimCode, string clientId)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;
            CodeManager codeManager = new CodeManager(credential);
            string retValue = codeManager.GetSubClaimDefaultValue(subClaim, claimCode);
            // The reply is "clientId@value", so the client script can match the default value to
            // the control that asked for it.
            return clientId + "@" + retValue;
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubCodeDefaultValue(string subCode, string claimCode, string clientId)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;
            CodeManager codeManager = new CodeManager(credential);
            // Only the sub code is used for the lookup; null is passed in place of the claim code.
            string retValue = codeManager.GetSubCodeDefaultValue(subCode, null);
            return clientId + "@" + retValue;
        }

        [WebMethod(EnableSession = true)]
        public static string GetGlAccountCode(string subClaim, string claimCode, string empNo, string clientId)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;
            // The company for the GL lookup is the employee's COMPANY_CODE, not the company of the
            // signed-in session.
            string company = new EmployeeHandler(credential).GetField(empNo, "COMPANY_CODE");
            string retVal = new GlManager(credential).Get(company, claimCode, subClaim);
            return clientId + "@" + retVal;
        }
        #endregion
    }
}
