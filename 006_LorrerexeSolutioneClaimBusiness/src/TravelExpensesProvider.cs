/*
 * Prepares claim-card processing for travel requests and expenses, and builds the HTML detail
 * popup. SetClaimCard stores a card and picks an IClaimCardProcess implementation by the claim
 * code's Process_Method. It copies the event flags onto that processor and binds two delegates by
 * reflection. BeforeUpdate and BeforeUpdateTravelRequest then run the processor's PreSave on each
 * row, so SetClaimCard must run first. GetPopupClaimCardDetail loads a transaction's cards, shapes
 * the template column list, queries the rows, and turns status and attachment cells into HTML. It
 * also adds a notice when other expense claims cite the same travel request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Controls = Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Core = Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Data = Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business.Customization;
using System.Reflection;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class TravelExpensesProvider : BaseAdapter
    {
        /// <summary>
        /// Shared source for claim code info, ValueBind, claim batches and approval flow data.
        /// </summary>
        ClaimDataProvider clmDataProvider = new ClaimDataProvider();

        /// <summary>
        /// Set during InitializeClaimCardProcessor; it stays null when no TravelRequestCustomUi
        /// method carries an attribute whose name matches the template key.
        /// </summary>
        public TravelRequestUiHandler TravelRequestCustomUiDelegate;
        /// <summary>
        /// Set on every InitializeClaimCardProcessor call to GetExpressionTable, bound to a new
        /// ClmMiscHelperAdapter.
        /// </summary>
        public DelegateGetExpression GetExpressionDelegate;

        #region "Property"
        /// <summary>
        /// Null until SetClaimCard runs, so calling BeforeUpdate earlier throws.
        /// </summary>
        private IClaimCardProcess ClmCardProcessor
        {
            get;
            set;
        }
        public ClaimCardItem ClaimCard
        {
            get;
            set;
        }

        public bool IsTravelRequest
        {
            get;
            set;
        }
        public bool IsTravelRequestDetail
        {
            get;
            set;
        }
        /// <summary>
        /// This flag, IsReSubmitEvent and IsEditRecordEvent are copied onto the processor only when
        /// SetClaimCard runs. They must be set first; later changes do not reach the existing
        /// processor.
        /// </summary>
        public bool IsApproverEdit
        {
            get;
            set;
        }
        public bool IsReSubmitEvent
        {
            get;
            set;
        }
        public bool IsEditRecordEvent
        {
            get;
            set;
        }
        #endregion
        #region "Delegate"
        /// <summary>
        /// TravelRequestCustomUi methods must match this signature exactly, or CreateDelegate
        /// throws and the search moves on.
        /// </summary>
        public delegate void TravelRequestUiHandler(ref DbConnect dbConn, DataRow dr, Lorrerex.eSolution.eClaim.Core.ControlProperties ctrlPty, System.Web.UI.WebControls.WebControl wc, string sCountryCode = "");
        public delegate DataTable DelegateGetExpression(ref Lorrerex.DbUtil.DbConnect dbConn, string sTable, string sFieldName, string sEmpNo);
        #endregion

        #region "Method"
        /// <summary>
        /// To Set Claim Card 
        /// </summary>
        /// <param name="card"></param>
        public void SetClaimCard(ClaimCardItem card)
        {
            // The card's ClaimCodeInfo must be non-null, because InitializeClaimCardProcessor
            // reads Process_Method from it.
            ClaimCard = card;
            InitializeClaimCardProcessor(card);
        }
        /// <summary>
        /// To Set Claim Card 
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="medicalCode"></param>
        /// <param name="transNo"></param>
        public void SetClaimCard(ref DbConnect dbConn, string empNo, string medicalCode, string transNo, String sAmendedBy)
        {
            // Builds a new card with a fresh record id and the claim code info looked up by
            // medicalCode.
            ClaimCard = new ClaimCardItem()
            {
                Emp_No = empNo,
                Claim_Code = medicalCode,
                Trans_No = transNo,
                Rec_ID = Helper.CreateNewRecId(),
                ClaimCodeInfo = clmDataProvider.GetClaimCodeInfo(ref dbConn, medicalCode),
                Amended_By = sAmendedBy
            };

            // From here the path is the same as when the caller supplies a card.
            SetClaimCard(ClaimCard);
        }
        /// <summary>
        /// Before update
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool BeforeUpdate(ref DbConnect dbConn, DataTable dt)
        {
            // Walks the DefaultView, so any filter or sort on it applies, and stops at the first
            // row whose PreSave fails.
            DataView dv = dt.DefaultView;

            clmDataProvider.ValueBind(ClmCardProcessor);
            for (int i = 0; i < dv.Count; i++)
            {
                if (!ClmCardProcessor.PreSave(ref dbConn, dv, i, ClaimCard))
                {
                    // The message goes into the request-wide eClaimContext;
                    // BeforeUpdateTravelRequest returns it through sErrorMsg instead.
                    eClaimContext.Current["ErrorMsg"] = ClmCardProcessor.ErrorMessage;
                    return false;
                }
            }

            return true;
        }

        public bool BeforeUpdateTravelRequest(ref DbConnect dbConn, ref string sErrorMsg, DataTable dt)
        {
            DataView dv = dt.DefaultView;

            clmDataProvider.ValueBind(ClmCardProcessor);
            for (int i = 0; i < dv.Count; i++)
            {
                if (!ClmCardProcessor.PreSave(ref dbConn, dv, i, ClaimCard))
                {
                    sErrorMsg = ClmCardProcessor.ErrorMessage;
                    return false;
                }
            }

            return true;
        }

        private void InitializeClaimCardProcessor(ClaimCardItem cardInfo)
        {
            // The implementation is resolved from this class's namespace plus the claim code's
            // Process_Method.
            ClmCardProcessor = Provider<IClaimCardProcess>.Provide(this.GetType().Namespace, cardInfo.ClaimCodeInfo.Process_Method);

            ClmCardProcessor.IsReSubmitEvent = IsReSubmitEvent;
            ClmCardProcessor.IsEditRecordEvent = IsEditRecordEvent;
            ClmCardProcessor.IsApproverEdit = IsApproverEdit;

            //Create delegate for Travel Request - Start
            TravelRequestCustomUi obj = new TravelRequestCustomUi();
            // The first public instance method whose attribute name equals Template_UniqueKey,
            // ignoring case, becomes the delegate.
            foreach (var m in typeof(TravelRequestCustomUi).GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                try
                {
                    TravelRequestCustomUiAttribute aa = (TravelRequestCustomUiAttribute)Attribute.GetCustomAttribute(m, typeof(TravelRequestCustomUiAttribute), false);

                    if (aa != null && aa.name.EqualsIgnoreCase(cardInfo.ClaimCodeInfo.Template_UniqueKey))
                    {
                        // Exceptions from reading attributes or binding are swallowed, and the
                        // loop tries the next method.
                        TravelRequestCustomUiDelegate = (TravelRequestUiHandler)Delegate.CreateDelegate(typeof(TravelRequestUiHandler), obj, m);
                        break;
                    }
                }
                catch (Exception)
                { }
            }
            //Create delegate for Travel Request - End

            //Delegate for expression - Start
            ClmMiscHelperAdapter miscHelperAdapter = new ClmMiscHelperAdapter();
            MethodInfo mi = typeof(ClmMiscHelperAdapter).GetMethod("GetExpressionTable", BindingFlags.Public | BindingFlags.Instance);
            GetExpressionDelegate = (DelegateGetExpression)Delegate.CreateDelegate(typeof(DelegateGetExpression), miscHelperAdapter, mi);
            //Delegate for expression - End
        }

        public string GetPopupClaimCardDetail(ref DbConnect dbConn, PopupClaimCardItem itmPopup)
        {
            // Needs at least one card: claimItems[0] throws on an empty batch.
            ClaimCardItem[] claimItems = clmDataProvider.GetClaimCardBatch(ref dbConn, itmPopup.TransNo, "",
                                                                                       itmPopup.IsTravelRequest,
                                                                                       itmPopup.IsTravelRequestDetail).ClaimCards.ToArray();
            ClaimCardItem cardItem = claimItems[0];

            // Detail popups use the travel expense template; the others use the first card's
            // template.
            string sTemplateName = (itmPopup.IsTravelRequestDetail) ? itmPopup.TravelExpTemplateFileName : claimItems[0].ClaimCodeInfo.Template_FileName;
            TemplateHelper tplHelper = new TemplateHelper();
            TemplateInfo templateInfo = tplHelper.GetTemplate(PathHelper.AssembleTemplatePath(sTemplateName));

            // Prepends Claim Code to Header, Alignment and Columns together so index 0 lines up in
            // all three.
            if (!templateInfo.Columns.Contains("MEDICAL_CODE"))
            {
                templateInfo.Header.Insert(0, "Claim Code");
                templateInfo.Alignment.Insert(0, "Left");
                templateInfo.Columns.Insert(0, "MEDICAL_CODE"); //Claim Code
            }

            if (itmPopup.IsTravelRequestDetail)
            {
                // Clearing both filters makes the query below fall through to the employee filter
                // or an empty status.
                itmPopup.ClaimApproved = string.Empty;
                itmPopup.Status = string.Empty;
            }

            if (CheckReasonAmendment(claimItems))
            {
                // Added to Columns and Header only; Alignment is not extended.
                templateInfo.Columns.Add("REASON_AMENDMENT");
                templateInfo.Header.Add("Reason For Amendment");
            }

            if (!itmPopup.IsTravelRequestDetail)
            {
                templateInfo.Header.Add("Status");
                templateInfo.Alignment.Add("Center");
                // A string literal of 200 spaces aliased STATUS; each row's cell is overwritten
                // with approval icon HTML further down.
                templateInfo.Columns.Add("'" + " ".PadRight(200, ' ') + "' as STATUS "); //Status
                // CLAIM_APPROVED goes into the query with no header; it is removed
                // again before rendering.

                //Claim Approved
                templateInfo.Columns.Add("CLAIM_APPROVED");
            }

            // This must run after all column inserts that have a header, because it swaps the
            // running-number label into position 0 of the column list.
            DataView dvTemplate = tplHelper.GetTemplateXml(PathHelper.AssembleTemplatePath(sTemplateName));
            ProcessTemplateWithRunningNo(ref templateInfo, dvTemplate);

            if (!itmPopup.IsTravelRequestDetail)
            {
                // REC_ID goes into the query with no header, so it is inserted after the swap;
                // it is removed again before rendering.
                templateInfo.Columns.Insert(0, "REC_ID");
            }

            ClaimCardAdapter ccAdp = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter ccPara = new ClaimCardAdapter.Parameter();

            ccPara.Query.TransNo = itmPopup.TransNo;
            ccPara.Query.ColumnName = templateInfo.Columns.ToArray();
            ccPara.Query.IsTravelRequest = itmPopup.IsTravelRequest;
            ccPara.Query.IsTravelRequestDetail = itmPopup.IsTravelRequestDetail;
            ccPara.Query.IsTravelExpenses = itmPopup.IsTravelExpenses;

            // Filter priority: ClaimApproved, then Status, then a non-Admin EmpNo, else an empty
            // status. In the EmpNo branch, Status is already blank.
            if (!string.IsNullOrEmpty(itmPopup.ClaimApproved.Trim()))
            {
                ccPara.Query.ClaimApproved = itmPopup.ClaimApproved;
            }
            else if (!string.IsNullOrEmpty(itmPopup.Status.Trim()))
            {
                ccPara.Query.Status = itmPopup.Status;
            }
            else if (!string.IsNullOrEmpty(itmPopup.EmpNo.Trim()) && !itmPopup.EmpNo.EqualsIgnoreCase("Admin"))
            {
                ccPara.Query.Status = itmPopup.Status;
                ccPara.Query.EmpNo = itmPopup.EmpNo;
            }
            else
            {
                ccPara.Query.Status = string.Empty;
            }

            DataTable dt = ccAdp.GetClaimCard(ref dbConn, ccPara);

            // A failed query makes the whole popup null.
            if (dt == null)
            {
                return null;
            }

            if (!itmPopup.IsTravelRequestDetail)
            {
                // The cache keyed by rec id means the flow lookup and HTML conversion run once per
                // card, even when a card has several rows. A row with no matching card passes null
                // approval.
                Dictionary<string, string> iconCache = new Dictionary<string, string>();
                foreach (DataRow _tmpRow in dt.Rows)
                {
                    // Each row gets the icon map of its own claim card, built once per rec id.
                    string sRowRecId = _tmpRow["REC_ID"].ToString().Trim();
                    ClaimCardItem rowCard = claimItems.FirstOrDefault(c => c.Rec_ID != null && c.Rec_ID.Trim() == sRowRecId);
                    bool? bRowApproved = (rowCard != null) ? rowCard.IsApproved : null;
                    string sIconHtml;
                    if (!iconCache.TryGetValue(sRowRecId, out sIconHtml))
                    {
                        sIconHtml = Helper.ConvertToHtmlFile(GetClaimFlowIconMap(ref dbConn, sRowRecId, bRowApproved), false, false);
                        iconCache[sRowRecId] = sIconHtml;
                    }
                    _tmpRow["STATUS"] = sIconHtml;
                }
            }

            // Attachment columns named by the template are turned into links only when the query
            // returned that column and the cell is not blank.
            List<string> oFileUploadColumn = Helper.GetFileUploadColumn(dvTemplate);
            if (oFileUploadColumn != null && oFileUploadColumn.Any())
            {
                for (int icol = 0; icol < oFileUploadColumn.Count(); icol++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dt.Columns.Contains(oFileUploadColumn[icol]))
                        {
                            string fileName = dr[oFileUploadColumn[icol]].ToString().Trim();

                            if (!string.IsNullOrEmpty(dr[oFileUploadColumn[icol]].ToString().Trim()))
                            {
                                // Any name containing .ZIP, ignoring case, gets a link whose query
                                // string is AES-encrypted. Other files link straight to the
                                // attachment path, with apostrophes written as %27.
                                if (@fileName.ToUpper().Contains(".ZIP"))
                                {
                                    string sModule = "eClaim.New";
                                    string sPassword = Lorrerex.WebUtil.FileAttachUtil.Password;
                                    string encryptGet = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sModule + "&p=" + sPassword + "&file=" + fileName.Trim());

                                    dr[oFileUploadColumn[icol]] = "<a href='" + System.Web.HttpUtility.HtmlAttributeEncode(PathHelper.eClaimZipAttachedFilePath + encryptGet) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(fileName.Trim()) + "</a> ";
                                }
                                else
                                {
                                    dr[oFileUploadColumn[icol]] = "<a href='" + System.Web.HttpUtility.HtmlAttributeEncode(PathHelper.eClaimAttachedFilePath + fileName.Trim().Replace("'", "%27")) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(fileName.Trim()) + "</a> ";
                                }
                            }
                        }
                    }
                }
            }

            if (!itmPopup.IsTravelRequestDetail)
            {
                dt.Columns.Remove("REC_ID");
                dt.Columns.Remove("CLAIM_APPROVED");
            }

            // The Reason header is added only when the query actually returned a REASON column.
            if (dt.Columns.Contains("REASON"))
            {
                templateInfo.Header.Add("Reason");
                templateInfo.Alignment.Add("Left");
            }

            string text = (itmPopup.IsTravelRequestDetail) ? "<br/><b>Travel Request Details</b>" : "<br/><b>Travel Expense Details</b>";
            string header = GenerateTableHeader(text);
            // Non-empty only for expense popups whose travel request already has other expense
            // claims.
            string _multipleTravelRequestNo = GenerateMultipleTravelRequestNo(ref dbConn, itmPopup);

            string tempStr = itmPopup.TravelExpCode;

            return "<div style='background-color:white'>" +
                   header +
                   _multipleTravelRequestNo +
                   Helper.ConvertToHtmlFile(ref dbConn, false, itmPopup.TransNo, tempStr, sTemplateName, itmPopup.TravelExpTemplateFileName,
                                                        itmPopup.ExgRateDecimalPoint,
                                                        dt, templateInfo.Header.ToArray(), templateInfo.Alignment.ToArray(), false, itmPopup.EmpNo, false, false) +
                   "</div>";
        }

        /// <summary>
        /// True when any card has a non-empty Reason_Amendment; a null or empty sequence gives
        /// false.
        /// </summary>
        private Boolean CheckReasonAmendment(IEnumerable<ClaimCardItem> cci)
        {
            if (cci != null)
            {
                foreach (ClaimCardItem _item in cci)
                {
                    if (!String.IsNullOrEmpty(_item.Reason_Amendment))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one row with columns L1..Ln, one per flow level. With three levels, only the
        /// first approved and sStatus null, the cells are tick, arrow plus blank, and arrow plus
        /// blank. sStatus false marks every level with the cross style.
        /// </summary>
        private DataTable GetClaimFlowIconMap(ref DbConnect dbConn, String sRecId, bool? sStatus)
        {
            DataTable dt = new DataTable();
            IEnumerable<ClaimFlowItem> flowInfo = clmDataProvider.GetClaimFlowInfo(ref dbConn, sRecId);

            for (int i = 0; i < flowInfo.Count(); i++)
            {
                DataColumn dc = new DataColumn("L" + (i + 1).ToString(), typeof(String));
                dt.Columns.Add(dc);
            }

            DataRow dr = dt.NewRow();
            ClmEmployeeAdapter empAdp = new ClmEmployeeAdapter();

            for (int j = 0; j < flowInfo.Count(); j++)
            {
                ClaimFlowItem item = flowInfo.ElementAt(j);
                String szVal = "";

                // An arrow div goes before every level except the first.
                if (j != 0)
                {
                    szVal += "<div class='img_right'></div>";
                }

                if (sStatus == false)
                {
                    szVal += "<div class='img_flowx'";
                }
                else if (item.IsApproved)
                {
                    szVal += "<div class='img_flowtick'";
                }
                else
                {
                    szVal += "<div class='img_flowblnk'";
                }

                String szEmpName = empAdp.GetEmpName(ref dbConn, item.Supervisor_Code);

                // Falls back to the setup table when the employee lookup gives a blank name.
                if (String.IsNullOrEmpty(szEmpName.Trim()))
                {
                    szEmpName = empAdp.GetEmpNameFromSetup(ref dbConn, item.Supervisor_Code);
                }

                // The tooltip reads name [supervisor code], attribute-encoded.
                szVal += " title='" + System.Web.HttpUtility.HtmlAttributeEncode(szEmpName.Trim() + " [" + item.Supervisor_Code + "]") + "'></div>";
                dr[j] = szVal;
            }

            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// If the template has an AutoRunningNumber field in column 0, its field name and header
        /// text are swapped to index 0. Columns [MEDICAL_CODE, A, RUNNO] become [RUNNO, A,
        /// MEDICAL_CODE]. Alignment is left as it is.
        /// </summary>
        private void ProcessTemplateWithRunningNo(ref TemplateInfo ti, DataView dvTemplate)
        {
            var controlProperties = dvTemplate.Table.ToCollection<Core.ControlProperties>().ToArray().Where(
                                                                          m => m.FieldType == ControlTypeEnum.AutoRunningNumber && m.ColNum == 0);
            if (controlProperties.Any())
            {
                int iIndex = ti.Columns.IndexOf(controlProperties.First().FieldName);
                ti.Columns.Swap(0, iIndex);

                int iHIndex = ti.Header.IndexOf(controlProperties.First().HeaderText);
                ti.Header.Swap(0, iHIndex);
            }
        }

        /// <summary>
        /// Wraps the text in a one-cell popup table used as a banner.
        /// </summary>
        private String GenerateTableHeader(String sText)
        {
            System.Text.StringBuilder html = new System.Text.StringBuilder();
            html.Append("<table id='popup_table' class='popup_table' border=1 cellspacing=0>");
            html.Append("<tr height='15px' align='center' class='popup_table_header'>");
            html.Append("<td>" + sText + "</td>");
            html.Append("</tr></table>");
            return html.ToString();
        }

        String GenerateMultipleTravelRequestNo(ref DbConnect dbConn, PopupClaimCardItem itmPopup)
        {
            //to prevent multiple claim submission on same travel request
            if (!itmPopup.IsTravelRequestDetail)
            {
                String sTranNo = GetExpensesOfSameTravelRequest(ref dbConn, itmPopup.TransNo, itmPopup.ReqFormTransNo);
                if (!string.IsNullOrEmpty(sTranNo))
                {
                    return GenerateTableHeader("Travel Expenses Claim of the same Travel Request has been submitted before.<br/>Previous Expenses Transaction No. Submitted : " + sTranNo);
                }
            }
            return string.Empty;
        }

        // to determine claim submitted previously or not
        public string GetExpensesOfSameTravelRequest(ref DbConnect dbConn, String sTransNo, String sTravelReqTransNo)
        {
            ClmTravelExpensesAdapter travAdpt = new ClmTravelExpensesAdapter();
            string sMultipleReqForm = string.Empty;
            // The adapter fills the data set table named in the call, and the rows are read back
            // from dbConn.
            if (travAdpt.GetMultipleTravelReqNo(ref dbConn, "dtMultipleTrvReq", sTransNo, sTravelReqTransNo))
            {
                DataTable dt = dbConn.dbDataSet.Tables["dtMultipleTrvReq"];

                if (dt != null && dt.Rows.Count > 0)
                {

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Values T1 and T2 give "T1 , T2 , "; cutting the last three characters
                        // leaves "T1 , T2".
                        sMultipleReqForm += dt.Rows[i]["TRANS_NO"].ToString().Trim() + " , ";
                    }

                    if (sMultipleReqForm.Length > 0)
                    {
                        sMultipleReqForm = sMultipleReqForm.Substring(0, sMultipleReqForm.Length - 3);
                    }

                    return sMultipleReqForm;
                }

            }
            return string.Empty;
        }
        #endregion
    }
}
