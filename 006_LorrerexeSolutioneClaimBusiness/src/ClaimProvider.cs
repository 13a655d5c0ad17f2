/*
 * Acts as a facade over a claim-card processor. It holds request flags, picks an IClaimCardProcess
 * implementation from the claim code's Process_Method, copies the flags onto it, and forwards
 * submit, remove, reject, approve, draft and import calls to it. When no processor has been set,
 * each action loads the transaction's card batch and uses its first card to pick one. It also
 * rebinds cascading category drop-downs, from the database or from SAP, keeping each bound source
 * in session under "ddlt" keys. DataGrid_BeforeUpdate runs the processor's PreSave before a grid
 * row is saved. Flags must be set before SetClaimCard, because they are copied only when the
 * processor is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Controls;
using TSDataGrid = Lorrerex.eSolution.eClaim.Core.TSDataGrid;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class ClaimProvider : BasePage
    {
        /// <summary>
        /// Shared by every method here for claim code, card batch and resubmit lookups; it holds no
        /// per-claim state of its own.
        /// </summary>
        private readonly ClaimDataProvider _clmDataProvider = new ClaimDataProvider();

        //Provider
        public IClaimCardProcess ClmCardProcessor { get; set; }

        public IApprovalFlow FlowProcessor { get; set; }

        //Data
        public string ReturnInfo { get; set; }

        public string LoginUser { get; set; }

        //Params
        public bool IsTravelRequest { get; set; }

        public bool IsTravelExpenses { get; set; }

        public bool IsTravelRequestDetail { get; set; }

        public bool IsApproveByAdmin { get; set; }

        public bool IsApprovingClaim { get; set; }

        public bool IsEntryByAdmin { get; set; }

        public bool IsResubmitEvent { get; set; }

        public bool IsApproverEdit { get; set; }
        
        public bool IsEditRecordEvent { get; set; }

        public bool IsSubmitDraftClaim { get; set; }

        public bool CancelSubmitEventNotification { get; set; }
        
        public string ClaimApproved { get; set; }

        public string RgsMainTransNo { get; set; }

        public DataTable SelfSelectApproverList { get; set; }

        //ClaimCard
        public ClaimCardItem ClaimCard { get; set; }

        /// <summary>
        /// Replaces both the current card and the processor. The card's ClaimCodeInfo must already
        /// be loaded, because its Process_Method chooses the processor; flag properties changed
        /// after this call do not reach that processor.
        /// </summary>
        public void SetClaimCard(ClaimCardItem card)
        {
            ClaimCard = card;
            InitializeClaimCardProcessor(card);
        }

        /// <summary>
        ///     ClaimCard Constructor
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sClaimCode"></param>
        /// <param name="sTransNo"></param>
        public void SetClaimCard(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sTransNo, string sAmendedBy)
        {
            // Builds a new card with a freshly created Rec_ID. ClaimCodeInfo is read from the
            // database before SetClaimCard runs, since processor selection depends on it.
            var clmCardDataProv = new ClaimCardDataManager();


            ClaimCard = new ClaimCardItem
            {
                Emp_No = sEmpNo,
                Claim_Code = sClaimCode,
                Trans_No = sTransNo,
                Rec_ID = clmCardDataProv.CreateNewRecId(),
                ClaimCodeInfo = _clmDataProvider.GetClaimCodeInfo(ref dbConn, sClaimCode),
                Amended_By = sAmendedBy
            };
            SetClaimCard(ClaimCard);
        }

        /// <summary>
        /// Refreshes ClaimCodeInfo on the given card in place. The current processor is not
        /// replaced, even if Process_Method has changed.
        /// </summary>
        public void SetClaimCodeInfo(ref DbConnect dbConn, ClaimCardItem card)
        {
            card.ClaimCodeInfo = _clmDataProvider.GetClaimCodeInfo(ref dbConn, card.Claim_Code);
        }

        /// <summary>
        /// The processor is resolved from the namespace of this object's runtime type plus the
        /// claim code's Process_Method. A subclass declared in another namespace would therefore
        /// change the lookup.
        /// </summary>
        private void InitializeClaimCardProcessor(ClaimCardItem cardInfo)
        {
            ClmCardProcessor = Provider<IClaimCardProcess>.Provide(GetType().Namespace,
                cardInfo.ClaimCodeInfo.Process_Method);

            // Snapshot copy of the request flags. Each action below relies on these values as they
            // stood at initialization.
            ClmCardProcessor.IsTravelRequest = IsTravelRequest;
            ClmCardProcessor.IsTravelRequestDetail = IsTravelRequestDetail;
            ClmCardProcessor.IsTravelExpenses = IsTravelExpenses;
            ClmCardProcessor.IsApproveByAdmin = IsApproveByAdmin;
            
            ClmCardProcessor.IsEntryByAdmin = IsEntryByAdmin;
            ClmCardProcessor.ClaimApproved = ClaimApproved;
            ClmCardProcessor.IsReSubmitEvent = IsResubmitEvent;
            ClmCardProcessor.IsApprovingClaim = IsApprovingClaim;
            ClmCardProcessor.IsApproverEdit = IsApproverEdit;
            ClmCardProcessor.IsEditRecordEvent = IsEditRecordEvent;
            
            ClmCardProcessor.IsSubmitDraftRecord = IsSubmitDraftClaim;
            ClmCardProcessor.SelfSelectApproverList = SelfSelectApproverList;
            ClmCardProcessor.CancelSubmitEventNotification = CancelSubmitEventNotification;
            
            ClmCardProcessor.RgsMainTransNo = RgsMainTransNo;

            ClmCardProcessor.LoginUser = LoginUser;
        }

        /// <summary>
        /// First() throws InvalidOperationException when the transaction has no cards. All cards in
        /// a batch are assumed to share one processing method, so only the first one is used.
        /// </summary>
        private void InitializeClaimCardProcessor(ref DbConnect dbConn, string sTransNo)
        {
            // Use only the First Item
            ClaimCardItem card =
                _clmDataProvider.GetClaimCardBatch(ref dbConn, sTransNo, "", IsTravelRequest, IsTravelRequestDetail)
                    .ClaimCards.First();

            InitializeClaimCardProcessor(card);
        }

        /// <summary>
        /// Lazy pattern shared by the action methods: build a processor from the stored transaction
        /// only if none was set through SetClaimCard. The null check also covers a provider that
        /// returns nothing, in which case the result is false rather than an exception.
        /// </summary>
        public bool SubmitClaim(ref DbConnect dbConn, string sTransNo)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null && ClmCardProcessor.Submit(ref dbConn, sTransNo);
        }
        /// <summary>
        /// The processor is chosen from the incoming sTransNo before Submit runs. Submit may then
        /// assign a different transaction number back through the ref parameter.
        /// </summary>
        public bool SubmitClaim(ref DbConnect dbConn, string[] sRecId, ref string sTransNo)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null && ClmCardProcessor.Submit(ref dbConn, sRecId, ref sTransNo);
        }



        public bool RemoveClaim(ref DbConnect dbConn, string sTransNo)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null && ClmCardProcessor.Remove(ref dbConn, sTransNo);
        }

        /// <summary>
        /// sRecId is accepted but not forwarded, so this rejects the whole transaction.
        /// RejectClaimCard below passes the record ids through.
        /// </summary>
        public bool RejectClaim(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null && ClmCardProcessor.Reject(ref dbConn, sTransNo, sSupCode, sReason);
        }

        public bool RejectClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode,
            string sReason)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null &&
                   ClmCardProcessor.RejectClaimCard(ref dbConn, sTransNo, sRecId, sSupCode, sReason);
        }


        /// <summary>
        /// Returns false when no processor can be obtained; otherwise the processor's own result is
        /// returned.
        /// </summary>
        public bool ProcessAndApproveClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, sTransNo);
            }
            return ClmCardProcessor != null &&
                   ClmCardProcessor.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }


        /// <summary>
        /// Lazy initialization reloads the card from the database by claimCard.Trans_No rather than
        /// using the claimCard instance passed in.
        /// </summary>
        public bool ProcessSubmitDraftClaim(ref DbConnect dbConn, ClaimCardItem claimCard, string sRecId)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, claimCard.Trans_No);
            }
            return ClmCardProcessor != null && ClmCardProcessor.ProcessSubmitDraftClaim(ref dbConn, claimCard, sRecId);
        }

        /// <summary>
        /// Same lazy initialization as ProcessSubmitDraftClaim, forwarding to the processor's
        /// transport-specific draft handling.
        /// </summary>
        public bool ProcessSubmitDraftTransportClaim(ref DbConnect dbConn, ClaimCardItem claimCard, string sRecId)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(ref dbConn, claimCard.Trans_No);
            }
            return ClmCardProcessor != null && ClmCardProcessor.ProcessSubmitDraftTransportClaim(ref dbConn, claimCard, sRecId);
        }

        /// <summary>
        /// Unlike the other actions, initialization here uses the first card of the in-memory batch
        /// and reads nothing from the database. An empty batch throws.
        /// </summary>
        public bool ProcessImportClaim(ref DbConnect dbConn, ClaimCardBatchItem cardBatch, DataView dv, int index)
        {
            if (ClmCardProcessor == null)
            {
                InitializeClaimCardProcessor(cardBatch.ClaimCards.First());
            }
            return ClmCardProcessor != null && ClmCardProcessor.ProcessImportClaim(ref dbConn, cardBatch, dv, index);
        }

        /// <summary>
        /// Goes straight to the data provider without any processor, so none of the flags or the
        /// claim code's Process_Method affect it.
        /// </summary>
        public bool UpdateResubmitRecord(ref DbConnect dbConn, bool bIsTravelRequest, string sRecId, string sClaimApproved, string sStatus, DateTime dtApplyDate)
        {
            return _clmDataProvider.UpdateResubmitRecord(ref dbConn, bIsTravelRequest, sRecId, sClaimApproved, sStatus, dtApplyDate);
        }
        //--------------------------------------------------------------------------
        // Sub Level Category index changed event
        //--------------------------------------------------------------------------
        public void OnSubCodeIndexChanged(object sender, EventArgs e, ref DbConnect dbConn, ref DropDownList ddl,
            string[] prm, string sClaimCode, string sCategoryCode, string sSelected)
        {
            // Does nothing unless the session has a SubCategory setting and a category code is
            // given; in that case ddl keeps its current items.
            if (string.IsNullOrEmpty(EClaimSession.SubCategory) || string.IsNullOrEmpty(sCategoryCode))
            {
                return;
            }
            var dropdwonList = new DropDownListDataManager();

            DataView dv = dropdwonList.GetDropdownList(ref dbConn, sCategoryCode, prm, sClaimCode);

            // Adds a row with empty ID and NAME so the list offers a blank choice. Sorting by NAME
            // places the empty name ahead of named entries.
            DataRowView dr = dv.AddNew();
            dr["ID"] = "";
            dr["NAME"] = "";
            dr.EndEdit();
            dv.Sort = "NAME";

            ddl.DataSource = dv;
            ddl.DataTextField = "NAME";
            ddl.DataValueField = "ID";
            ddl.DataBind();

            // sSelected must be an empty string or an ID present in the bound list; ASP.NET
            // rejects any other value.
            ddl.SelectedValue = sSelected;

            // Keeps the bound DataView in session so the list's source can be read back on later
            // requests.
            HttpContext.Current.Session["ddlt"] = ddl.DataSource;
        }

        //--------------------------------------------------------------------------
        // Parent-Child Category index changed event
        //--------------------------------------------------------------------------
        public void OnParentIndexChanged(object sender, EventArgs e, ref DbConnect dbConn, string[] prm,
            string sClaimCode, List<string> sCategoryCode, List<string> selected, int iParent, int iChild,
            ref List<DropDownList> ddl, List<TextBox> txt = null)
        {
            // iChild indexes sCategoryCode, selected and ddl in parallel, so all three lists must
            // be at least iChild + 1 long.
            if (string.IsNullOrEmpty(EClaimSession.ParentChildCode) || string.IsNullOrEmpty(sCategoryCode[iChild]))
            {
                return;
            }
            // In SAP mode the lists come from SAP BAPI calls, and dbConn, prm and sClaimCode are
            // not used.
            if (EClaimSession.SapConn)
            {
                OnSapDdlChanged(sender, e, sCategoryCode, selected, iParent, iChild, ref ddl, txt);
                return;
            }
            var dropdwonList = new DropDownListDataManager();
            DataView dv = dropdwonList.GetDropdownList(ref dbConn, sCategoryCode[iChild], prm, sClaimCode);

            DataRowView dr = dv.AddNew();
            dr["ID"] = "";
            dr["NAME"] = "";
            dr.EndEdit();
            dv.Sort = "NAME";

            ddl[iChild].DataSource = dv;
            ddl[iChild].DataTextField = "NAME";
            ddl[iChild].DataValueField = "ID";
            ddl[iChild].DataBind();

            ddl[iChild].SelectedValue = selected[iChild];
            // One session entry per child level; for example, iChild 2 is stored under "ddlt2".
            HttpContext.Current.Session["ddlt" + iChild] = ddl[iChild].DataSource;
        }

        //--------------------------------------------------------------------------
        // Category dropdownlist index changed event
        //--------------------------------------------------------------------------
        public void OnDropDownIndexChanged(object sender, EventArgs e, ref DbConnect dbConn, TextBox txt,
            string selected, string[] prm, string sClaimCode, string sCategoryCode)
        {
            // Copies the selected item's name into the textbox only when the session's
            // DropDownChangeText flag is on and something is selected. In SAP mode the textbox is
            // left unchanged.
            if ((!EClaimSession.DropDownChangeText) || (String.IsNullOrEmpty(selected)))
            {
                return;
            }
            if (EClaimSession.SapConn)
                return;

            var dropdwonList = new DropDownListDataManager();
            DataTable dtable = dropdwonList.GetDropdownList(ref dbConn, sCategoryCode, prm, sClaimCode).ToTable();
            // Sets the NAME of the row whose ID equals the selected value, or null when no row
            // matches.
            txt.Text =
                dtable.AsEnumerable().Where(dt => dt.Field<string>("ID").Equals(selected)).Select(
                    dt => dt.Field<string>("NAME")).FirstOrDefault();
        }

        /// <summary>
        /// Fills the child SAP list from the parent selections and writes descriptions into the
        /// parent-level textboxes. txt must therefore have at least iParent + 1 entries.
        /// </summary>
        public void OnSapDdlChanged(object sender, EventArgs e, List<string> sCategoryCode, List<string> selected, int iParent, int iChild,
            ref List<DropDownList> ddl, List<TextBox> txt)
        {
            var dt = new DataTable();
            var sap = new Customization.SapBapiProvider();
            var desc = "";
            var value = "";

            //Get derived data
            switch (sCategoryCode[iChild])
            {
                // Project ids are looked up from the parent's selected value.
                case "PJC":
                    dt = sap.GetProjectId(selected[iParent]);
                    desc = "PROJECT_DESCRIPTION";
                    value = "PROJECT_ID";
                    break;
                case "WBS":
                    // WBS needs two ancestor selections, selected[iParent - 1] and
                    // selected[iParent], so iParent must be at least 1 here.
                    dt = sap.GetWbsId(selected[iParent - 1], selected[iParent]);
                    desc = "WBS_DESCRIPTION";
                    value = "WBS";
                    break;
            }

            //Set Textbox
            txt[iParent].Text = " ";
            // A MESSAGE column marks a result without usable rows. The child list is then bound to
            // a single "N/A" entry instead of data.
            if (dt.Columns.Contains("MESSAGE"))
            {
                //bind drop-down with default list
                ddl[iChild].DataSource = new Dictionary<string, string> { { "N/A", "N/A" } };
                ddl[iChild].DataTextField = "KEY";
                ddl[iChild].DataValueField = "VALUE";
                ddl[iChild].DataBind();

                //set ""
                txt[iParent].Text = " ";
            }
            else
            {
                // Sorts by the value column and then inserts an empty row at position 0, so the
                // blank choice comes first.
                var dv = dt.DefaultView;
                dv.Sort = value + " asc";
                dt = dv.ToTable();
                dt.Rows.InsertAt(dt.NewRow(), 0); //Blank row for non-selection

                ddl[iChild].DataSource = dt;
                ddl[iChild].DataTextField = value;
                ddl[iChild].DataValueField = value;
                ddl[iChild].DataBind();
                ddl[iChild].SelectedValue = selected[iChild];

                // An unrendered DropDownList serves as a value-to-description lookup. It is bound
                // to the same table with the description as text, given the child's selected
                // value, and its text is copied into txt[iParent]. If the child selected project
                // "P1", txt[iParent] shows P1's PROJECT_DESCRIPTION.
                var text = new DropDownList();
                text.DataSource = dt;
                text.DataTextField = desc;
                text.DataValueField = value;
                text.DataBind();

                text.SelectedValue = ddl[iChild].SelectedValue;
                txt[iParent].Text = string.IsNullOrEmpty(text.SelectedValue) ? " " : text.SelectedItem.Text;

                // Below the top level, the project list for selected[iParent - 1] is reloaded so
                // that txt[iParent - 1] shows the description of ddl[iParent]'s current value.
                if (iParent != 0)
                {
                    dt = sap.GetProjectId(selected[iParent - 1]);
                    text = new DropDownList();
                    text.DataSource = dt;
                    text.DataTextField = "PROJECT_DESCRIPTION";
                    text.DataValueField = "PROJECT_ID";
                    text.DataBind();
                    text.SelectedValue = ddl[iParent].SelectedValue;
                    txt[iParent - 1].Text = string.IsNullOrEmpty(text.SelectedValue)
                        ? " "
                        : text.SelectedItem.Text;
                }
            }
            // Stores either the "N/A" dictionary or the sorted DataTable, whichever was bound.
            HttpContext.Current.Session["ddlt" + iChild] = ddl[iChild].DataSource;
        }

        /// <summary>
        /// Returns false to cancel the grid save. ClmCardProcessor must already be set, because it
        /// is not lazily created here, and the page must contain a "txtReason" TextBox.
        /// </summary>
        public bool DataGrid_BeforeUpdate(ref DbConnect dbConn, System.Web.UI.Page currentPage, DataView dv, int dsIndex, ref string sInfo, IAdapter dataAdapter)
        {
            // The reason is written into row dsIndex before PreSave, so the processor sees it when
            // it validates the row.
            var txtReason = (TextBox)currentPage.FindControl("txtReason");
            if (!string.IsNullOrEmpty(txtReason.Text))
                dv[dsIndex].Row["REASON_AMENDMENT"] = txtReason.Text.Trim();

            _clmDataProvider.ValueBind(ClmCardProcessor);

            // When PreSave fails and the processor has set RgsPromptBeforeSubmit, the adapter's
            // data is still written, the prompt URL is put into the request context, and a client
            // script opens it. The method still returns false. Any other failure shows
            // ErrorMessage instead.
            if (!ClmCardProcessor.PreSave(ref dbConn, dv, dsIndex, ClaimCard))
            {
                if(ClmCardProcessor.RgsPromptBeforeSubmit != null)
                {
                    dataAdapter.Update(dataAdapter.DS);
                    eClaimContext.Current["PromptBeforeSubmitUrl"] = ClmCardProcessor.RgsPromptBeforeSubmitUrl;
                    currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "ShowFancyBox", "ShowFancyBox();", true);
                    return false;
                }
                MsgBox.MsgPrompt(currentPage, ClmCardProcessor.ErrorMessage);
                return false;
            }

            // A popup message is informational only; the save continues.
            if (!string.IsNullOrEmpty(ClmCardProcessor.PopupMessage))
                MsgBox.MsgPrompt(currentPage, ClmCardProcessor.PopupMessage);

            sInfo = ClmCardProcessor.ReturnInfo;

            // ErrorMsg is written to the context even when PreSave succeeded.
            eClaimContext.Current["ErrorMsg"] = ClmCardProcessor.ErrorMessage;

            // An approver edit needs a reason. When the reason is blank, a script prompts for it
            // at grid item dsIndex and the save is cancelled. This assumes the grid item index
            // matches the DataView index. Once a reason is accepted, the textbox is cleared for
            // the next edit.
            if (ClmCardProcessor.IsApproverEdit)
            {
                if (string.IsNullOrEmpty(txtReason.Text.Trim()))
                {
                    var dgClaimApplyList = (TSDataGrid)currentPage.FindControl("TSDataGrid1");

                    //set control focus
                    var scpJs = "<script>PromptReasonForRecAmendment('#" + ((DataGrid)dgClaimApplyList).Items[dsIndex].ClientID +
                                "')</script>";
                    currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "On_Load", scpJs);
                    return false;
                }
                txtReason.Text = "";
            }
            return true;
        }
    }
}
