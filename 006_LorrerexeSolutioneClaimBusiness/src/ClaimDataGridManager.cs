/*
 * Prepares claim grid screens. It builds SQL condition fragments for the resubmit and approval
 * views, looks up the claim code for a trans number, and configures a TSDataGrid. The grid gets
 * this manager's settings plus handlers from a ClaimProvider. The properties must be set before
 * InitialDataGrid, which copies them onto the grid and calls DdlManager.GetDropdownList.
 * InitialDataGrid appends its sAppend text after its own TRANS_NO condition, the shape the
 * fragment builders produce.
 */
using System;
using System.Globalization;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Controls;
using TSDataGrid = Lorrerex.eSolution.eClaim.Core.TSDataGrid;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class ClaimDataGridManager
    {
        /// <summary>
        /// These settings are copied onto the grid in InitialDataGrid, and DdlManager supplies its
        /// drop-down data.
        /// </summary>
        public DropDownListDataManager DdlManager { get; set; }
        public TSDataGrid.CheckRequiredFieldDelegate DelegateCheckRequiredField { get; set; }
        public TSDataGrid.SetControlStatusDelegate DelegateControlStatus { get; set; }
        public string GstFormula { get; set; }
        public int ExgRateDecimalPoint { get; set; }
        public string ApplicationName { get; set; }
        public bool DisabledFutureDateEntry { get; set; }
        public string ServerMapPath { get; set; }

        /// <summary>
        /// Appends a STATUS filter for the current approver level. A level below 1 matches a null
        /// or empty status; otherwise STATUS must equal the level, so level 2 adds " AND STATUS =
        /// '2' ".
        /// </summary>
        public void ManageReSubmitEvent(ref DbConnect dbConn, bool bIsAdmin, string sEmpNo, string sTransNo, string sSupervisorCode,
            ref string sAppend)
        {
            ClaimCardAdapter objCa = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter parameter = new ClaimCardAdapter.Parameter();

            parameter.Query.EmpNo = sEmpNo;
            parameter.Query.SupervisorCode = sSupervisorCode;
            parameter.Query.TransNo = sTransNo;
            parameter.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
            parameter.Query.IsTravelRequest = false;
            parameter.Query.IsAdmin = true;

            int nLevel = objCa.GetCurrentApproverLevel(ref dbConn, parameter);

            sAppend += nLevel < 1 ? " AND (STATUS IS NULL OR STATUS ='')"
                                   : " AND STATUS = '" + nLevel + "' ";

        }


        /// <summary>
        /// Replaces append rather than adding to it. A whole-number value is written unquoted in
        /// invariant culture: " 3 " gives " AND CLAIM_APPROVED = 3". Any other value is quoted with
        /// single quotes doubled: "A'B" gives "= 'A''B'". Null or empty gives IS NULL.
        /// </summary>
        public void ManageClaimApprovedStatus(ref string append, string sStatus, string sClaimApproved)
        {
            if (!string.IsNullOrEmpty(sClaimApproved))
            {
                long nClaimApproved;
                append = long.TryParse(sClaimApproved.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nClaimApproved)
                    ? " AND CLAIM_APPROVED = " + nClaimApproved.ToString(CultureInfo.InvariantCulture)
                    : " AND CLAIM_APPROVED = '" + sClaimApproved.Replace("'", "''") + "'";
            }
            else
            {
                append = " AND CLAIM_APPROVED IS NULL ";
            }

            // Only whether sStatus is non-empty matters; its value is not written into the filter.
            if (!string.IsNullOrEmpty(sStatus))
            {
                append += " AND (STATUS = '' OR STATUS IS NULL) ";
            }
        }

        public string GetMedicalCode(ref DbConnect dbConn, string sTransNo)
        {
            string sClaimCode;
            ClmMiscHelperAdapter adapter;

            adapter = new ClmMiscHelperAdapter();
            // A thin wrapper that returns whatever the adapter's lookup gives for the trans
            // number.
            sClaimCode = adapter.GetClaimCode(ref dbConn, sTransNo);

            return sClaimCode;
        }

        /// <summary>
        /// Returns the draft-submit result, which is true when no reload is requested or the batch
        /// has no cards.
        /// </summary>
        public bool InitialDataGrid(ref DbConnect dbConn, TSDataGrid tsDataGrid, DbToken tokenDb,
          string sClaimCode, string sLoginUser, string sEmpNo, string sAppend,
          ClaimProvider provider, ClmEventFlag itmFlag, bool isTravelReqDetail, bool bReloadReSubmit = false)
        {
            string sTransNo = provider.ClaimCard.Trans_No;
            bool bSubmitStatus = true;
            // The non-short-circuit & evaluates both sides; with bool operands the result equals
            // &&.
            if ((itmFlag.IsResubmit || itmFlag.IsEditRecordEvent) & bReloadReSubmit)
            {
                ClaimDataProvider db = new ClaimDataProvider();
                ClaimCardBatchItem db_itm = db.GetClaimCardBatch(ref dbConn, sTransNo);
                string sRecIds = string.Empty;
                ClaimCardItem tmpitem = null;
                foreach (var cc in db_itm.ClaimCards)
                {
                    // Builds a quoted, comma-separated id list such as 'R1','R2',. The trailing
                    // comma is trimmed below, and an empty batch leaves the list empty.
                    sRecIds = sRecIds + "'" + cc.Rec_ID + "',";
                    tmpitem = cc;
                    tmpitem.Amended_By = provider.ClaimCard.Amended_By; // We need this True Amended_By when submit DRAFT otherwsie, the data saved after Save Button is wrong.!.
                }
                if (sRecIds.Length > 0)
                    sRecIds = sRecIds.Substring(0, sRecIds.Length - 1);

                // Automatically Resubmit for Rejected & Draft
                if (tmpitem != null)
                {
                    // tmpitem is the last card in the batch. Its claim code info alone decides
                    // between the transport and ordinary submit paths for all the ids.
                    if (tmpitem.ClaimCodeInfo.Is_Transport_Claim)
                        bSubmitStatus = provider.ProcessSubmitDraftTransportClaim(ref dbConn, tmpitem, sRecIds);
                    else
                        bSubmitStatus = provider.ProcessSubmitDraftClaim(ref dbConn, tmpitem, sRecIds);
                }
            }

            tsDataGrid.LoginUser = sLoginUser;
            tsDataGrid.ServerMapPath = ServerMapPath;
            tsDataGrid.GstFormula = GstFormula;
            tsDataGrid.ApplicationName = ApplicationName;
            tsDataGrid.ExgRateDecimalPoint = ExgRateDecimalPoint;
            tsDataGrid.DisableReceiptFutureDate = DisabledFutureDateEntry;
            tsDataGrid.IsApprover = itmFlag.IsApprover;
            tsDataGrid.IsTravelRequest = itmFlag.IsTravelRequest;
            tsDataGrid.ToSetControlStatusDelegate = DelegateControlStatus;
            tsDataGrid.ToCheckRequiredFieldDelegate = DelegateCheckRequiredField;
            tsDataGrid.ResubmitDelegate = provider.UpdateResubmitRecord;
            tsDataGrid.IsResubmitRejected = itmFlag.IsResubmitRejected;
            tsDataGrid.ClaimCode = sClaimCode;
            tsDataGrid.EmpNo = sEmpNo;
            // The trans number has its quotes doubled and null treated as empty; sAppend is added
            // after it unchanged.
            tsDataGrid.Condition = "TRANS_NO = '" + (sTransNo ?? string.Empty).Replace("'", "''") + "' " + sAppend;
            tsDataGrid.TableName = isTravelReqDetail ? "CLM_TRAVEL_REQ_DETAIL" : "MEDICAL";
            tsDataGrid.Template = PathHelper.AssembleTemplatePath(provider.ClaimCard.ClaimCodeInfo.Template_FileName);
            tsDataGrid.TokenDb = tokenDb;
            // Initialize runs last, after every property and delegate has been assigned.
            tsDataGrid.Initialize(DdlManager.GetDropdownList, provider.DataGrid_BeforeUpdate, provider.OnSubCodeIndexChanged,
                                      provider.OnParentIndexChanged, provider.OnDropDownIndexChanged);

            return bSubmitStatus;
        }


    }
}
