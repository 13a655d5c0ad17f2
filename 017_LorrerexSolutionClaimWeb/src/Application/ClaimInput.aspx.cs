/*
 * Drives the claim entry page, where a claim's rows are added, edited, resubmitted, approved or
 * rejected in a data grid. Request keys name the employee, transaction, claim code and action.
 * InitControls turns them into an Actor and sets which buttons show, then Page_Load opens the
 * database, loads status, approvers and the claim card, binds the grid through ClaimDataGridHelper
 * and closes the database. Approvers and the submitted-once flag are kept in ViewState so they
 * survive postbacks. The approve and reject handlers first resubmit any unsubmitted rows and stop
 * if that fails, and confirm passes everything on to Submit.aspx in an encrypted query string.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimInput : BasePage
    {
        /// <summary>
        /// Built by InitControls from the role, action, status and approved keys, so it is null
        /// until InitControls has run; Page_Load and the visibility rules all branch on it.
        /// </summary>
        public Actor Actor;

        /// <summary>
        /// Set in InitControls from the empname key, decrypted first when the value looks
        /// encrypted; later used for the employee label and copied into the Submit.aspx query
        /// string.
        /// </summary>
        private string EmpName;
        private string ClaimDesc;

        /// <summary>
        /// Runs on every request, including postbacks, and overwrites the session value with the
        /// current time at one-second resolution, so two requests within the same second store the
        /// same key.
        /// </summary>
        protected void Page_init(object sender, EventArgs e)
        {
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Each key accessor below returns an empty string rather than null when the key is absent,
        /// so callers can compare or concatenate without null checks.
        /// </summary>
        private string EmpNo
        {
            get { return RequestKeys["empno"] ?? string.Empty; }
        }

        private string TransNo
        {
            get { return RequestKeys["transno"] ?? string.Empty; }
        }

        private string ClaimCode
        {
            get { return RequestKeys["claimcode"] ?? string.Empty; }
        }

        private string Action
        {
            get { return RequestKeys["action"] ?? string.Empty; }
        }

        private string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        /// <summary>
        /// Three-state value: null when the key is missing or empty, otherwise whatever
        /// ToBooleanNull makes of the text. Page_Load maps true to job status "A" and false to "R",
        /// and null falls back to the status key.
        /// </summary>
        private bool? Approved
        {
            get { return !string.IsNullOrEmpty(RequestKeys["approved"]) ? RequestKeys["approved"].ToBooleanNull() : null; }
        }

        private bool IsNew
        {
            // False when the key is missing or empty; otherwise the key's text is converted with
            // ToBoolean.
            get { return !string.IsNullOrEmpty(RequestKeys["new"]) && RequestKeys["new"].ToBoolean(); }
        }

        /// <summary>
        /// ViewState stores 1 on the first read and is never incremented, so this returns 1 only on
        /// that first read and 2 on every later read, including after postbacks. The value
        /// therefore tells the initial render apart from the rest, not how many loads have
        /// happened.
        /// </summary>
        public int PageLoadCount
        {
            get
            {

                if (ViewState["FirstLoad"] != null)
                {
                    return (int) ViewState["FirstLoad"] + 1;
                }
                else
                {
                    ViewState.Add("FirstLoad", 1);
                    return 1;
                }
            }
        }

        /// <summary>
        /// Stays null until Page_Load fills it in edit mode; because it lives in ViewState the
        /// approver list is fetched once and then reused by Resubmit on later postbacks.
        /// </summary>
        public List<Approver> SelectedApprovers
        {
            get { return (List<Approver>) ViewState["SelectedApprovers"]; }
            set { ViewState["SelectedApprovers"] = value; }
        }

        private bool SubmittedOnce
        {
            // Defaults to false until CheckTransInfo has found the transaction and stored whether
            // it has a submitter.
            get
            {
                if (ViewState["SubmittedOnce"] == null)
                    return false;
                else
                    return (bool)ViewState["SubmittedOnce"];
            }

            set { ViewState["SubmittedOnce"] = value; }
        }

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run first: it builds Actor and the name fields that everything below reads, and
            // it hides the page when the role is empty.
            InitControls();

            // Only the five listed roles leave the page visible; any other role hides it, while
            // the rest of the method still runs.
            switch (Credential.Role)
            {
                case "admin":
                    break;
                case "hr":
                    break;
                case "entry":
                    break;
                case "sup":
                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            // Every database step in this method falls between OpenDb and the CloseDb further
            // down, so new data calls belong inside that range.
            OpenDb();

            var status = string.Empty;
            var dataGridHelper = new ClaimDataGridHelper();
            var transManager = new TransManager(Credential, ClaimToken);
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            var claimProvider = new ClaimProvider(Credential) { Actor = Actor };

            if (Actor.DoEdit)
            {
                // Example: approved=true gives "A", approved=false gives "R", and with no approved
                // key the status key is passed on. GetStatus then fills status by reference.
                var jobStatus = Approved.HasValue ? (Approved.ToBoolean() ? "A" : "R") : Status;
                dataGridHelper.GetStatus(ref status, jobStatus);
                // In edit mode the claim code is read from the stored transaction rather than from
                // the request, and the label shows the code and its description only when a code
                // is found.
                var claimCode = transManager.GetClaimCode(TransNo);
                if (!string.IsNullOrEmpty(claimCode))
                {
                    var codeManager = new CodeManager(Credential);
                    var codeDesc = codeManager.GetCodeDesc(claimCode);
                    hidClaimCode.Value = claimCode;
                    lblClaimCode.Text = WebUtil.GetDdlText(claimCode, codeDesc, SignInToken.DdlCodeLayout);
                }

                // If sup edit queue, when load pass paginate first will resubmit the claim records
                if (!Actor.DoResubmit && Actor.IsSup)
                {
                    // The signed-in user is recorded as the editor. ManageReSubmitEvent may change
                    // status by reference before the grid is built.
                    var editor = SignInToken.UserId;
                    dataGridHelper.ManageReSubmitEvent(Actor.IsAdmin, EmpNo, TransNo, editor, ref status);
                }

                // Reload requested claim card in edit mode
                var medicalParamForClaimCard = new MedicalParam
                {
                    Field = MedicalParam.Fields.ClaimCodeDetail,
                    Query = { TransNo = TransNo },
                    OrderBy = MedicalParam.OrderBys.CreatedDatetimeDesc
                };
                // First() throws when the transaction has no claim code detail row, so edit mode
                // assumes the transaction exists; the newest row wins because of the descending
                // created-time order.
                var claimCardEntity = new MedicalHandler(Credential).GetEntities(medicalParamForClaimCard).First();
                var claimCardItem = new ClaimCardItem
                {
                    Id = claimCardEntity.Id,
                    EmpNo = EmpNo,
                    ClaimCode = claimCode
                };
                // The null check keeps approvers from being reloaded on postbacks, so a list
                // already in ViewState is never refreshed for the same page instance.
                if (SelectedApprovers == null)
                    SelectedApprovers = transManager.GetApprovers(Actor.Role, claimCardItem);

            }
            else
            {
                // Outside edit mode the claim code and description come straight from the request
                // keys, and the label text is HTML-encoded before display.
                hidClaimCode.Value = ClaimCode;
                lblClaimCode.Text = HttpUtility.HtmlEncode(WebUtil.GetDdlText(ClaimCode, ClaimDesc, SignInToken.DdlCodeLayout));
            }
            // Sets SubmittedOnce from the transaction record; it does nothing when no transaction
            // number was passed.
            CheckTransInfo();
            lblEmp.Text = HttpUtility.HtmlEncode(WebUtil.GetDdlText(EmpNo, EmpName, SignInToken.DdlCodeLayout));

            // Set claim card to user credential
            claimProvider.SetClaimCard(EmpNo, ClaimCode, TransNo, SignInToken.UserId);

            // The helper is given its drop-down manager and its own control-status and
            // required-field callbacks before InitialDataGrid, which relies on them.
            dataGridHelper.DropDownListManager = dropDownListManager;
            dataGridHelper.DelegateControlStatus = dataGridHelper.SetControlStatus;
            dataGridHelper.DelegateCheckRequiredField = dataGridHelper.CheckRequiredField;

            //status in edit mode: compare to new when disable or not
            var isSuccessful = dataGridHelper.InitialDataGrid(DbToken, claimProvider, DataGrid, Actor, ClaimCode, EmpNo, status, false,
                false, Actor.DoResubmit, hidSubClaim.Value);

            // The condition limits the automatic new row to the first render of a page opened with
            // new=true; on postbacks PageLoadCount is 2, so no extra row is added.
            if (PageLoadCount < 2 && IsNew && ClaimToken.ShowClaimRow)
            {
                // Back from upload and add row directly, set the hidSubClaim to string.empty
                hidSubClaim.Value = string.Empty;
                DataGrid.DataGrid_NewRow();
            }

            // The template key comes from the claim card that SetClaimCard loaded above, so this
            // read depends on that earlier call.
            var uniqueKey = claimProvider.ClaimCard.ClaimCodeDetail.TemplateUniqueKey;
            CheckUserControl(uniqueKey);
            SetFooterUserControlValue(uniqueKey);

            CloseDb();

            // ADD ROW LOGIC ON EDIT
            if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
            {
                // Because this runs after InitControls, it can hide the resubmit button that
                // InitControls showed. Both buttons stay visible only while the first grid row has
                // STATUS 0 or 1; for example, STATUS 2 hides both.
                if (DataGrid.TableSource != null && DataGrid.TableSource.Rows.Count > 0)
                {
                    btnAddRow.Visible = DataGrid.TableSource.Rows[0]["STATUS"].ToInt() <= 1;
                    btnResubmit.Visible = DataGrid.TableSource.Rows[0]["STATUS"].ToInt() <= 1;
                }
                // Any of these three approval settings hides both buttons, whatever the row
                // status.
                if (ClaimToken.RangeApproval || ClaimToken.RangeApproval2 || ClaimToken.SelfSelectApprover)
                {
                    btnAddRow.Visible = false;
                    btnResubmit.Visible = false;
                }
            }

            // The message is shown after the whole load has finished, so the page still renders
            // even when grid setup fails.
            if (!isSuccessful)
            {
                MsgBox.Prompt(this, Variable.ErrorMessage);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // A row still in edit mode is saved first and the user is asked to add again, so only
            // one row is in edit mode at a time.
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Please save your record before add new record.");

            }
            else
            {
                // Clearing the sub-claim value keeps the new row from inheriting the sub-claim of
                // the previous row.
                hidSubClaim.Value = string.Empty;
                DataGrid.DataGrid_NewRow();
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // handle if pressed back button when edit field, use EdititemIndex doesn't work since after post back it will back to default index which is -1
            if (hidValue.Value.Contains("canceledit"))
            {
                DataGrid.EditItemIndex = -1;
            }

            // The three outcomes are checked in this order: an open edit row is saved first, an
            // empty grid is refused, and only then is the user sent on.
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Example: role emp, empno E1 and transno T1 give
                // "role=emp&empno=E1&empname=...&transno=T1..." followed by the hidden field's
                // extra pairs with the cancel marker removed. A null Approved prints as an empty
                // value.
                var qs = new StringBuilder();
                qs.Append($"role={Credential.Role}");
                qs.Append($"&empno={EmpNo}");
                qs.Append($"&empname={EmpName}");
                qs.Append($"&transno={TransNo}");
                qs.Append($"&claimcode={ClaimCode}");
                qs.Append($"&claimdesc={ClaimDesc}");
                qs.Append($"&action={Action}");
                qs.Append($"&status={Status}");
                qs.Append($"&approved={Approved.ToString()}");
                qs.Append($"{hidValue.Value.Replace("&canceledit", "")}");

                // Response.Redirect ends the current response by default, so nothing after it in
                // this handler runs.
                DataGrid.SetDispose();
                Response.Redirect(
                    $"Submit.aspx?{EncryptUtil.AesEncrypt(qs.ToString())}");
            }
        }

        protected void btnResubmit_Click(object sender, EventArgs e)
        {
            // Resubmit already shows its own error, so on failure this handler only returns.
            if (!Resubmit())
                return;

            Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Record has been re-submitted.");
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Any unsubmitted rows are resubmitted before approval; if that fails, approval
                // does not start.
                if (!Resubmit())
                    return;

                var actor = new Actor(Credential.Role, "Approve");
                var claimProvider = new ClaimProvider(Credential) {Actor = actor};
                var manager = new TransManager(Credential, ClaimToken);
                var currentQuery = new TransQueryItem
                {
                    EmpNo = EmpNo, SupNo = SignInToken.UserId, TransNo = TransNo, IsEnableStandIn = ClaimToken.EnableStandIn
                };
                // Admins look up record ids without a level filter, while other roles are limited
                // to the transaction's current approver level.
                var currentLevel = manager.GetCurrentApproverLevel("", TransNo);
                List<string> recordIds;
                if (actor.IsAdmin)
                {
                    recordIds = manager.GetClaimRecordId(currentQuery);
                }
                else
                {
                    currentQuery.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                    recordIds = manager.GetClaimRecordId(currentQuery);
                }

                // The retry reads the level again and always applies the level filter, so an admin
                // with no unfiltered matches is retried with a level restriction.
                if (recordIds.Count < 1)
                {
                    currentLevel = manager.GetCurrentApproverLevel("", TransNo);
                    currentQuery.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                    recordIds = manager.GetClaimRecordId(currentQuery);
                }


                if (recordIds.Count > 0)
                {
                    claimProvider.ClaimCardProcessor = null;        // forcely create new instance for processor
                    // Approval works on every record id found. On failure the shared error message
                    // is shown when set, otherwise a generic one, and the page does not redirect.
                    if (!claimProvider.ProcessAndApproveClaimCard(TransNo, recordIds.ToArray(), SignInToken.UserId))
                    {
                        MsgBox.Prompt(Page, !string.IsNullOrEmpty(Variable.ErrorMessage) ? Variable.ErrorMessage : "An unexpected error was caught when approving claim record.");
                        return;
                    }
                }
                else
                {
                    MsgBox.Prompt(Page, "No records found.");
                    return;
                }

                var redirectUrl =
                    $"/{PathUtil.GetSolutionName()}/Claim/Application/ClaimApprove.aspx?{EncryptUtil.AesEncrypt($"role={Credential.Role}")}";
                // The prompt sends the user on to the approval list, passing only the encrypted
                // role.
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Record has been approved.", default(PromptTypes), redirectUrl, PromptActions.Redirect);
            }
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            if (DataGrid.EditItemIndex > -1)
            {
                DataGrid.DataGrid_Save(DataGrid, DataGrid.Items[DataGrid.EditItemIndex]);
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Please save your record before proceed to next step.");
            }
            else if (DataGrid.TableSource.Rows.Count < 1)
            {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "No records to submit.");
            }
            else
            {
                // Unsubmitted rows are resubmitted before asking for a reason. The startup script
                // then opens the client-side reason prompt, and the reason comes back through
                // hidRejectReason to btnConfirmReject.
                if (!Resubmit())
                    return;

                txtRejectReason.Text = "";
                ClientScript.RegisterStartupScript(typeof(ClaimApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnConfirmReject_Click(object sender, EventArgs e)
        {
            // An empty reason does not reject anything; the else branch shows a message and
            // reopens the prompt instead.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject");
                var claimProvider = new ClaimProvider(Credential) {Actor = actor};
                var manager = new TransManager(Credential, ClaimToken);

                var currentQuery = new TransQueryItem
                {
                    EmpNo = EmpNo, SupNo = SignInToken.UserId, TransNo = TransNo, IsEnableStandIn = ClaimToken.EnableStandIn
                };
                // Record ids are chosen by the same admin or current-level rule as approval, but
                // without a retry. The id array is passed on even when it is empty.
                var currentLevel = manager.GetCurrentApproverLevel("", TransNo);
                List<string> recordIds;
                if (actor.IsAdmin)
                    recordIds = manager.GetClaimRecordId(currentQuery);
                else
                {
                    currentQuery.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                    recordIds = manager.GetClaimRecordId(currentQuery);
                }

                var isRejected = claimProvider.RejectClaimCard(TransNo, recordIds.ToArray(), SignInToken.UserId, hidRejectReason.Value);
                if (!isRejected)
                {
                    // The error text is read from the provider's processor, so RejectClaimCard is
                    // expected to have created it.
                    Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, claimProvider.ClaimCardProcessor.ErrorMessage);
                }
                else
                {
                    // The hidden reason is cleared only on success, so after a failure it is still
                    // available for another try.
                    hidRejectReason.Value = "";
                    var redirectUrl = $"/{PathUtil.GetSolutionName()}/Claim/Application/ClaimApprove.aspx?{EncryptUtil.AesEncrypt($"role={Credential.Role}")}";
                    Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Record has been rejected.", default(PromptTypes), redirectUrl, PromptActions.Redirect);
                }
            }
            else
            {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "Please input reason for reject claim.");
                ClientScript.RegisterStartupScript(typeof(ClaimInput), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Only the role goes back to the selection page; the employee and claim keys are
            // dropped.
            var qs = new StringBuilder();
            qs.Append($"role={Credential.Role}");

            Response.Redirect($"ClaimSelect.aspx?{EncryptUtil.AesEncrypt(qs.ToString())}");
        }

        #endregion

        #region Methods

        private void CheckTransInfo()
        {
            // Without a transaction number there is no record to check, and SubmittedOnce keeps
            // its current ViewState value.
            if (string.IsNullOrEmpty(TransNo))
                return;

            var param = new MedicalParam() { Field = MedicalParam.Fields.SystemDefault, Query = { TransNo = TransNo }, OrderBy = MedicalParam.OrderBys.CreatedDatetimeDesc };
            var dt = new MedicalHandler(Credential).Get(param);
            if (dt != null && dt.Rows.Count > 0)
            {
                var ent = dt.ToCollection<MedicalEntity>().FirstOrDefault();

                // A submitter made up only of whitespace counts as not submitted.
                SubmittedOnce = ent.SubmittedBy != null && !string.IsNullOrEmpty(ent.SubmittedBy.Trim());
            }
        }

        private void InitControls()
        {
            // Caching is turned off before any other check, so even a page hidden for a missing
            // role is not cached.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                // Returning here leaves Actor unset, and Page_Load reads it next.
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Submit Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            // Actor combines the role with the action, status and approved request keys; all
            // button visibility below is derived from it.
            Actor = new Actor(Credential.Role, Action, Status, Approved);
            lblTransNo.Text = TransNo;
            // A claim opened for editing that is neither a draft nor rejected is already in the
            // workflow, so the confirm button and the entry navigation are hidden and resubmit
            // plus its message are shown.
            if (Actor.DoEdit)
            {
                if (!Actor.IsDraft && !Actor.IsRejected)
                {
                    btnConfirm.Visible = false;
                    ucEntryNavigation.Visible = false;
                }
            }

            if (Actor.DoEdit)
            {
                if (!Actor.IsDraft && !Actor.IsRejected)
                {
                    btnResubmit.Visible = true;
                    lblMessage.Visible = true;
                }
            }

            // Approve and reject are offered only to admin or supervisor edits of claims that are
            // neither drafts nor rejected.
            if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
            {
                btnApprove.Visible = true;
                btnReject.Visible = true;
            }

            ucInfoLegend.Visible = ClaimToken.ShowInfoLegend;
            ucEntitlementBar.Visible = ClaimToken.ShowEntitlementRow;

            // "%3d" is the URL-encoded form of "=", and a value containing it is treated as
            // encrypted and decrypted with AesDecrypt; any other value is used as given, including
            // null.
            if (!string.IsNullOrEmpty(RequestKeys["empname"]) && RequestKeys["empname"].Contains("%3d"))
                EmpName = EncryptUtil.AesDecrypt(RequestKeys["empname"]);
            else
                EmpName = RequestKeys["empname"];

            if (!string.IsNullOrEmpty(RequestKeys["claimdesc"]) && RequestKeys["claimdesc"].Contains("%3d"))
                ClaimDesc = EncryptUtil.AesDecrypt(RequestKeys["claimdesc"]);
            else
                ClaimDesc = RequestKeys["claimdesc"];
        }

        private void CheckUserControl(string uniqueKey)
        {

            if (!string.IsNullOrEmpty(uniqueKey))
            {
            }
        }

        private void SetFooterUserControlValue(string uniqueKey)
        {
            if (!string.IsNullOrEmpty(uniqueKey))
            {
            }
        }

        private bool Resubmit()
        {
            // Picks every grid row whose submitter or submitted time is blank after trimming and
            // collects its REC_ID. Example: in three rows, one has an empty SUBMITTED_BY, so one
            // id is resubmitted.
            var recordIds = DataGrid.TableSource.Rows.Cast<DataRow>().Where(dr => string.IsNullOrEmpty(dr["SUBMITTED_BY"].ToTrim())
                                                                            || string.IsNullOrEmpty(dr["SUBMITTED_DATETIME"].ToTrim()))
                                                                            .Select(dr => dr["REC_ID"].ToTrim()).ToArray();

            // With nothing left to resubmit this reports success, so callers go on straight to
            // approval or rejection.
            if (!recordIds.Any())
            {
                return true;
            }
            var actor = new Actor(Credential.Role, "SubmitEdit");
            var claimProvider = new ClaimProvider(Credential) { Actor = actor };

            // The approvers in ViewState go with the submission; they are null unless Page_Load
            // loaded them in edit mode.
            if (!claimProvider.SubmitClaimEdit(TransNo, recordIds, SelectedApprovers))
            {
                Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                return false;
            }

            return true;
        }

        #endregion

        #region EMDB SPECIFIC

        #region WebMethod

        /// <summary>
        /// Page methods are static and have no page instance, so each one rebuilds a credential
        /// from the SignInToken in the session, which EnableSession makes readable. Results are
        /// returned as plain strings the client script takes apart.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckSubClaim(string subClaim, string claimCode, string clientId)
        {
            // If no SignInToken is in the session, the cast yields null and reading its fields
            // throws.
            var session = (SignInToken)HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
            {
                Company = session.Company,
                LoginId = session.LoginId,
                EmpNo = session.EmpNo,
                EmpName = session.EmpName,
                Role = session.Role,
                Period = session.Period,
                Module = session.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = session.DbType;
            credential.Ip = session.Ip;
            credential.Location = session.Location;
            var gfManager = new GroupFieldManager(credential);
            // Whatever the manager returns is passed straight back to the caller.
            var results = gfManager.SetSubClaimStatus(subClaim, claimCode, clientId);
            return results;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckDayOfWeek(string date, string clientId)
        {
            var session = (SignInToken)HttpContext.Current.Session["SignInToken"];
            // No lookup is done: the parameter code depends only on whether the session company
            // equals the tested code. Example: clientId "ctl05" with the default code returns
            // "ctl05DAYOFWEEK@" followed by the date as given.
            var paramCode = session.Company.Equals("COH") ? "STRING10" : "DAYOFWEEK";
            var prefixKey = clientId + paramCode + "@";
            return prefixKey + date;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string currencyCode, string clientId, string receiptDate)
        {
            var session = (SignInToken)HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
            {
                Company = session.Company,
                LoginId = session.LoginId,
                EmpNo = session.EmpNo,
                EmpName = session.EmpName,
                Role = session.Role,
                Period = session.Period,
                Module = session.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = session.DbType;
            credential.Ip = session.Ip;
            credential.Location = session.Location;
            var currencyManager = new CurrencyManager(credential);
            string results = currencyManager.GetCurrencyRate(currencyCode, receiptDate);
            return !string.IsNullOrEmpty(results) ? clientId + "@" + results : clientId + "@0.00";
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubClaimDefaultValue(string subClaim, string claimCode, string clientId)
        {
            var session = (SignInToken) HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
            {
                Company = session.Company,
                LoginId = session.LoginId,
                EmpNo = session.EmpNo,
                EmpName = session.EmpName,
                Role = session.Role,
                Period = session.Period,
                Module = session.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = session.DbType;
            credential.Ip = session.Ip;
            credential.Location = session.Location;

            var codeManager = new CodeManager(credential);
            string results = codeManager.GetSubClaimDefaultValue(subClaim, claimCode);
            // Unlike the currency lookup, an empty default still comes back as "clientId@" with
            // nothing after it.
            return clientId + "@" + results;
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubCodeDefaultValue(string subCode, string claimCode, string clientId)
        {
            var session = (SignInToken) HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
            {
                Company = session.Company,
                LoginId = session.LoginId,
                EmpNo = session.EmpNo,
                EmpName = session.EmpName,
                Role = session.Role,
                Period = session.Period,
                Module = session.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = session.DbType;
            credential.Ip = session.Ip;
            credential.Location = session.Location;
            var codeManager = new CodeManager(credential);
            // Only the sub-code is used for the lookup; claimCode is accepted but not passed on.
            string results = codeManager.GetSubCodeDefaultValue(subCode);
            return clientId + "@" + results;
        }

        [WebMethod(EnableSession = true)]
        public static string GetGlAccountCode(string subClaim, string claimCode, string empNo, string clientId)
        {
            var session = (SignInToken) HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
            {
                Company = session.Company,
                LoginId = session.LoginId,
                EmpNo = session.EmpNo,
                EmpName = session.EmpName,
                Role = session.Role,
                Period = session.Period,
                Module = session.Module
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = session.DbType;
            credential.Ip = session.Ip;
            credential.Location = session.Location;
            // The company comes from the employee named by the empNo argument, not from the
            // session, so the GL code follows that employee's company.
            var company = new EmployeeHandler(credential).GetField(empNo, "COMPANY_CODE");
            // The GL code is found by company, claim code and sub-claim, and is returned after the
            // "@" as it is, even when empty.
            var glCode = new GlManager(credential).Get(company, claimCode, subClaim);
            return clientId + "@" + glCode;
        }

        #endregion

        #endregion
    }
}
