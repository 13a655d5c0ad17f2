/*
 * Drives the claim submit page in three ways: it renders a read-only travel expense table from a
 * column template and stored detail rows, it gathers record IDs and approver rows for submission,
 * and it creates offset claim records for the RGS_CPST and RGS_LDS footers. LoadTravelFooter pairs
 * each setup row, expanded by GetTravelExpData, with the detail row of the same expense code.
 * FormatControlText turns each value into display text. ManageFooterUserControl inserts one claim
 * record per offset row under a free transaction number and record ID. It keeps each new number in
 * eClaimContext under RgsOffsetTransNo and the updated table under RgsOffsetDataTable. Every
 * database call shares the caller's DbConnect, whose dataset holds the tables that the adapters
 * load by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class SubmitPageManager
    {
        /// <summary>
        /// Load Travel Footer Table.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="currentPage"></param>
        /// <param name="dtTravelSetupData"></param>
        /// <param name="controlsPlaceHolder"></param>
        public void LoadTravelFooter(ref DbConnect dbConn, Page currentPage, DataTable dtTravelSetupData, PlaceHolder controlsPlaceHolder)
        {
            // The column template comes from a file named by the session. With no template rows,
            // nothing is added to the placeholder and the total label is left unchanged.
            DataTable dtTravelExpTemplate = UserControlsHelper.GetTemplateFile(PathHelper.AssembleTemplatePath(EClaimSession.TravelExpTemplateFileName));

            if (dtTravelExpTemplate != null && dtTravelExpTemplate.Rows.Count > 0)
            {
                HtmlTable htmlTable = new HtmlTable();
                UserControlsHelper.FormatHtmlTable(htmlTable, "box-table-b");

                // Only template rows whose ViewFolder is 'True' are used. The header gets one
                // centred cell per such row, taken from HeaderText.
                DataView dvTravelExpTemplate = new DataView(dtTravelExpTemplate) { RowFilter = "ViewFolder = 'True'" };
                if (dvTravelExpTemplate.Count > 0)
                {
                    HtmlTableRow htmlTableRow = new HtmlTableRow();
                    for (int i = 0; i < dvTravelExpTemplate.Count; i++)
                    {
                        HtmlTableCell htmlTableCell = new HtmlTableCell() { Align = "center" };
                        htmlTableCell.Attributes.Add("class", "label");
                        htmlTableCell.InnerText = dvTravelExpTemplate[i]["HeaderText"].ToString().Trim();
                        htmlTableRow.Cells.Add(htmlTableCell);
                    }
                    htmlTable.Rows.Add(htmlTableRow);
                }

                var lstDropDownCols = Helper.GetDropDownColumn(dvTravelExpTemplate);
                var dtTemplateControl = dvTravelExpTemplate.ToTable();
                var lstFileDoc = Helper.GetFileUploadColumn(dvTravelExpTemplate);

                ClmTravelRequestDetailAdapter adapter = new ClmTravelRequestDetailAdapter();
                ClmTravelRequestDetailAdapter.Parameter param = new ClmTravelRequestDetailAdapter.Parameter();
                // Detail rows are read for the trans_no request parameter with expense category
                // REQ. On failure the error is shown in a message box and no table is added.
                param.Query.TransNo = HttpContext.Current.Request.Params["trans_no"];
                param.Query.ExpensesCategory = "REQ";

                if (!adapter.Open(ref dbConn, "dtTravelExpData", param))
                {
                    MsgBox.MsgPrompt(currentPage, dbConn.ErrMsg);
                    return;
                }

                var dtTravelExpData = dbConn.dbDataSet.Tables["dtTravelExpData"];

                DropDownListDataManager ddlManager = new DropDownListDataManager();
                var dtExpenses = ddlManager.GetDropDownListCat(ref dbConn, "SUB", string.Empty).ToTable();

                DataView dvTravelExpData = new DataView(dtTravelExpData);

                // GetTravelExpData expands each setup row into one row per stored detail row of
                // its expense code, so dvApplyData holds one entry per rendered line.
                DataView dvApplyData = new DataView(GetTravelExpData(dtTravelSetupData, dtTravelExpData));

                if (dvApplyData.Count > 0)
                {
                    for (int i = 0; i < dvApplyData.Count; i++)
                    {
                        HtmlTableRow tableRow = new HtmlTableRow();
                        // Odd indexes get GridDefaultRow; even ones, including the first row, get
                        // GridDefaultAlternatingRow.
                        tableRow.Attributes.Add("class", ((i % 2 == 1) ? "GridDefaultRow" : "GridDefaultAlternatingRow"));

                        string sRowExpCode = dvApplyData[i]["EXPENSES_CODE"].ToString().Trim();
                        // iOccurrence counts earlier lines with the same expense code, so the nth
                        // line of a code reads the nth detail row with a matching SUBCODE. For
                        // codes A, A, B, the lines read rows 0 and 1 of A and row 0 of B.
                        int iOccurrence = Enumerable.Range(0, i).Count(k => dvApplyData[k]["EXPENSES_CODE"].ToString().Trim().EqualsIgnoreCase(sRowExpCode));
                        DataView dvMatchExpData = new DataView(dtTravelExpData) { RowFilter = "SUBCODE ='" + sRowExpCode + "'" };
                        DataRowView drvTravelExp = dvMatchExpData[iOccurrence];

                        // ctrlPty is indexed in step with the template rows, and only controls
                        // flagged Visible produce a cell.
                        var ctrlPty = dtTemplateControl.ToCollection<ControlProperties>().ToArray();
                        for (int j = 0; j < dtTemplateControl.Rows.Count; j++)
                        {
                            if (ctrlPty[j].Visible)
                            {
                                HtmlTableCell tableCell = new HtmlTableCell() { Align = "center" };
                                string expTypes = dvApplyData[i]["EXPENSES_CODE"].ToString().Trim();
                                string expTypesDesc = Helper.GetCodeDesc(dtExpenses, expTypes);

                                // Expense-type columns show the description of the line's expense
                                // code from the SUB category list. The label ID ends with a number
                                // from Helper.GetRandomNum(0, 999).
                                if (UserControlsHelper.IsExpenses(ctrlPty[j].sFieldType))
                                {
                                    Label lblExp = new Label()
                                    {
                                        ID = "lbl" + ctrlPty[j].FieldName + expTypes + Helper.GetRandomNum(0, 999),
                                        Text = expTypesDesc
                                    };
                                    tableCell.Controls.Add(lblExp);
                                    tableRow.Cells.Add(tableCell);
                                }
                                else
                                {
                                    var sColName = ctrlPty[j].FieldName;
                                    var sCodeCat = ctrlPty[j].CodeCategory;
                                    Label lbl = new Label { CssClass = "SegoeUiLabel" };
                                    // Drop-down columns look up the stored value as an ID in the
                                    // column's code category and show the encoded NAME. With no
                                    // match the label stays empty.
                                    if (lstDropDownCols != null && lstDropDownCols.Contains(sColName))
                                    {
                                        var dvDdlContent = ddlManager.GetDropDownListCat(ref dbConn, sCodeCat, string.Empty);
                                        dvDdlContent.RowFilter = "ID = '" + drvTravelExp.Row[sColName].ToString().TrimEnd() + "'";
                                        if (dvDdlContent.Count > 0)
                                        {
                                            lbl.Text = HttpUtility.HtmlEncode(dvDdlContent[0].Row["NAME"].ToString().Trim());
                                        }
                                    }
                                    else if (lstFileDoc != null && lstFileDoc.Contains(sColName))
                                    {
                                        string sUploadedFile = drvTravelExp.Row[sColName].ToString().Trim();
                                        // Zip attachments link through the zip attachment path
                                        // with an AES-encrypted query that holds the folder, the
                                        // FileAttachUtil password and the file name. Other files
                                        // link straight to the attachment path, with apostrophes
                                        // replaced by %27 in both the link and the shown name.
                                        if (sUploadedFile.ToUpper().Contains(".ZIP"))
                                        {
                                            string sfolder = "eClaim.New";
                                            string sPassword = FileAttachUtil.Password;
                                            string fileParam = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + sfolder + "&p=" + sPassword + "&file=" + sUploadedFile);
                                            lbl.Text = string.Format("<a href='{0}' target={1}>{2}</a>", HttpUtility.HtmlAttributeEncode(PathHelper.eClaimZipAttachedFilePath + fileParam), "_blank", HttpUtility.HtmlEncode(sUploadedFile));
                                        }
                                        else
                                        {
                                            string sUploadedFileUrl = sUploadedFile.Replace("'", "%27");
                                            lbl.Text = string.Format("<a href='{0}' target={1}>{2}</a>", HttpUtility.HtmlAttributeEncode(PathHelper.eClaimAttachedFilePath + sUploadedFileUrl), "_blank", HttpUtility.HtmlEncode(sUploadedFileUrl));
                                        }
                                    }
                                    else
                                    {
                                        // All other columns go through FormatControlText, which
                                        // formats amounts, dates, rates and check boxes by column
                                        // name and control type.
                                        lbl.Text = HttpUtility.HtmlEncode(FormatControlText(sColName, drvTravelExp.Row[sColName].ToString(), ctrlPty[j]));
                                    }
                                    tableCell.Controls.Add(lbl);
                                    tableRow.Cells.Add(tableCell);
                                }
                            }
                        }

                        htmlTable.Rows.Add(tableRow);
                    }
                }
                controlsPlaceHolder.Controls.Add(htmlTable);

                // The total covers EMPLOYER_AMOUNT of every loaded detail row, not only the
                // rendered ones. For example, 12.5 and 3.25 show as 15.75.
                var lblTotal = currentPage.FindControl("lblTotal") as Label;
                if (lblTotal != null)
                {
                    var d = dtTravelExpData.Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());
                    lblTotal.Text = string.Format("{0:0.00}", Math.Round(d, 2));
                }
            }
        }

        /// <summary>
        /// Expands setup rows into one copy per detail row whose SUBCODE equals the row's
        /// EXPENSES_CODE. sTravelExp holds the last code handled, so a run of consecutive rows with
        /// the same code, compared ignoring case, is expanded once, from its first row. Copies
        /// after the first take their ID from nine characters of REC_ID starting at index 6; the
        /// first copy keeps the setup ID. A setup code MEAL with three MEAL detail rows yields
        /// three rows, and a code with no detail rows yields none. The method returns null for an
        /// empty setup table, otherwise a table with the setup schema.
        /// </summary>
        public DataTable GetTravelExpData(DataTable dtTravelExp, DataTable dtData)
        {
            var dtnTravelExp = dtTravelExp.Clone();
            if (dtTravelExp.Rows.Count > 0)
            {
                string sTravelExp = string.Empty;

                foreach (DataRow dr in dtTravelExp.Rows)
                {
                    if (!sTravelExp.EqualsIgnoreCase(dr["EXPENSES_CODE"].ToString().Trim()))
                    {
                        sTravelExp = dr["EXPENSES_CODE"].ToString().Trim();
                        DataView dv = new DataView(dtData);
                        dv.RowFilter = "SUBCODE ='" + sTravelExp + "'";

                        if (dv.Count > 0)
                        {
                            for (int i = 0; i < dv.Count; i++)
                            {
                                DataRow ndr = dtnTravelExp.NewRow();
                                ndr.ItemArray = dr.ItemArray;
                                if (i > 0)
                                {
                                    ndr["ID"] = dv[i].Row["REC_ID"].ToString().Substring(6, 9).ToInt32();
                                }
                                dtnTravelExp.Rows.Add(ndr);
                            }
                        }
                    }
                }
                return dtnTravelExp;
            }
            return null;
        }        

        /// <summary>
        /// Return the list of record IDs.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public List<string> GetRecordIdToSubmit(ref DbConnect dbConn, string sTransNo, string sStatus, bool bIsTravelRequest)
        {
            // The IDs come from ClaimCardAdapter.GetDraftClaimRecId, filtered by transaction
            // number, status and the travel request flag.
            ClaimCardAdapter adapter = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();
            param.Query.TransNo = sTransNo;
            param.Query.Status = sStatus;
            param.Query.IsTravelRequest = bIsTravelRequest;
            return adapter.GetDraftClaimRecId(ref dbConn, param);
        }

        /// <summary>
        /// Puts an @ after each trimmed ID, so A and B give A@B@ and an empty list gives an empty
        /// string.
        /// </summary>
        public string FormatRecordId(List<string> lstRecId)
        {
            string sRecId = string.Empty;

            for (int i = 0; i < lstRecId.Count; i++)
            {
                sRecId += (lstRecId[i].Trim() + "@");
            }
            return sRecId;
        }

        /// <summary>
        /// Ordinary claims return to ClaimList.aspx and travel requests to the travel request list;
        /// both paths are relative.
        /// </summary>
        public string GetRedirectToUrl(bool bIsTravelRequest)
        {
            if (!bIsTravelRequest)
            {
                return @"ClaimList.aspx";
            }
            else
            {
                return @"Travel/TravelRequestList.aspx";
            }
        }

        public DataTable PopulateSelfSelectDataTable(string[] sApproverList, string[] sStandInList)
        {
            DataTable dtSelfSelect = Helper.PopulateSelfSelectTable();

            for (int i = 1; i < sApproverList.Length; i++)
            {
                if (!String.IsNullOrEmpty(sApproverList[i].Trim()))
                {
                    DataRow row = dtSelfSelect.NewRow();
                    row["LEVEL"] = i;
                    row["SUPERVISOR"] = sApproverList[i].Trim();
                    row["STANDIN"] = sStandInList[i - 1].Trim();

                    dtSelfSelect.Rows.Add(row);
                }
            }
            return dtSelfSelect;
        }

        /// <summary>
        /// Acts only for the RGS_CPST and RGS_LDS keys, ignoring case, and reads the table bound to
        /// the gvClaim grid inside ucRgsCpstSummary. If that control has no children, or the grid's
        /// DataSource is unset or empty, nothing happens.
        /// </summary>
        public void ManageFooterUserControl(ref DbConnect dbConn, string sUniqueKey, string sTransNo, Panel pnlFooterUserControl)
        {
            if (sUniqueKey.EqualsIgnoreCase("RGS_CPST") || sUniqueKey.EqualsIgnoreCase("RGS_LDS"))
            {
                DataTable dt = null;

                var ucRgsCpstSummary = pnlFooterUserControl.FindControl("ucRgsCpstSummary");
                if (ucRgsCpstSummary != null && ucRgsCpstSummary.HasControls())
                {
                    var gvData = ucRgsCpstSummary.FindControl("gvClaim") as GridView;
                    if (gvData != null)
                    {
                        dt = (DataTable)gvData.DataSource;
                    }
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    var dtRgsOffset = dt;
                    var claimDataAdapter = new ClaimDataAdapter();
                    var claimDataProvider = new ClaimDataProvider();
                    var claimCardAdapter = new ClaimCardAdapter();
                    var param = new ClaimCardAdapter.Parameter();
                    param.Query.TransNo = sTransNo;

                    var claimCardBatch = claimDataProvider.GetClaimCardBatch(ref dbConn, sTransNo, "", false, false);
                    var claimCards = claimCardBatch.ClaimCards.ToArray();
                    var claimRecords = claimCardAdapter.GetClaimData(ref dbConn, param).ToCollection<ClaimRecordItem>();
                    // The employee and parent claim code come from the first claim card and the
                    // medical date from the first claim record, so both collections must be
                    // non-empty. The payroll flag is computed once and used for every offset row.
                    string sEmpNo = claimCards[0].Emp_No;
                    string sClaimCode = claimCards[0].Claim_Code;
                    bool bIsTransferToPayroll = IsTransferToPayroll(ref dbConn, sEmpNo, sClaimCode, claimRecords.ElementAt(0).dtMed);

                    // Records are inserted, and the table stored in context, only when the batch
                    // status is 0.
                    if (claimCardBatch.Status == 0)
                    {
                        for (int i = 0; i < dtRgsOffset.Rows.Count; i++)
                        {
                            string sMedCode = dtRgsOffset.Rows[i]["MEDICAL_CODE"].ToString().Trim();
                            var claimCode = claimDataAdapter.GetClaimCodeInfo(ref dbConn, sMedCode);

                            // For each offset row, t steps from 1 to 100, and the candidate pair
                            // is the parent transaction number and the last card's Rec_ID, each
                            // minus t. The first pair where neither exists is used. With 5000 and
                            // 9000, t = 1 tries 4999 and 8999, then t = 2 tries 4998 and 8998.
                            // Each row restarts at t = 1, so it relies on the existence checks
                            // seeing earlier inserts. A row with no free pair in 100 tries gets no
                            // record and keeps its TRANS_NO.
                            for (int t = 1; t <= 100; t++)
                            {
                                long lTransNo = sTransNo.ToInt64() - t;
                                long lRecId = claimCards.Last().Rec_ID.ToInt64() - t;

                                if (IsRecordNotExists(ref dbConn, lTransNo, lRecId))
                                {
                                    double dRgsLdsAmount = dtRgsOffset.Rows[i]["EMPLOYER_AMOUNT"].ToDouble();
                                    double dRgsMedAmount = dtRgsOffset.Rows[i]["RECEIPT_AMOUNT"].ToDouble();
                                    // The claim and total amounts take RECEIPT_AMOUNT and the
                                    // employer amount takes EMPLOYER_AMOUNT. The claim code is the
                                    // row's MEDICAL_CODE, while both remark fields come from the
                                    // parent claim code, and sNote keeps the parent transaction
                                    // number.
                                    ClaimRecordItem item = new ClaimRecordItem()
                                    {
                                        sEmpNo = sEmpNo,
                                        sClaimCode = sMedCode,
                                        dClaimAmout = dRgsMedAmount,
                                        dEmployerAmount = dRgsLdsAmount,
                                        dTotalAmount = dRgsMedAmount,
                                        dtMed = claimRecords.ElementAt(0).dtMed,
                                        sCurrentYear = claimRecords.ElementAt(0).dtMed.Year.ToString(),
                                        dtApplyDate = claimRecords.ElementAt(0).dtApplyDate,
                                        sStatus = string.Empty,
                                        sTransNo = lTransNo.ToString(),
                                        sRecId = lRecId.ToString(),
                                        IsReimbursementAndTransferToPayroll = bIsTransferToPayroll,
                                        sEnteredBy = LoginSession.EmpNo,
                                        sAllowanceCode = claimCode.Allowance_Code,
                                        sNote = sTransNo,
                                        String1 = GetRemark(sClaimCode),
                                        sRemark = GetOffSetCode(ref dbConn, sClaimCode, sTransNo)
                                    };

                                    claimDataAdapter.InsertClaimRecord(ref dbConn, item);
                                    // The new number is kept in context and written back into the
                                    // row, so the stored table links each offset row to its
                                    // inserted record.
                                    AddTransNoToContext(item.sTransNo);
                                    dtRgsOffset.Rows[i]["TRANS_NO"] = item.sTransNo;
                                    break;
                                }
                            }
                        }
                        eClaimContext.Current["RgsOffsetDataTable"] = dtRgsOffset;
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the employee's settings for the claim code and medical date and returns the
        /// SETTINGVALUE of the row with SETTINGKEY 1 as a boolean. With no settings, or no such
        /// row, it returns true.
        /// </summary>
        public bool IsTransferToPayroll(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtMedicalDate)
        {
            var adapter = new BusinessLogicsAdapter();
            var dtAllySetting = adapter.GetAllAddSetting(ref dbConn, sEmpNo, sClaimCode, dtMedicalDate);
            if (dtAllySetting != null && dtAllySetting.Rows.Count > 0)
            {
                var dv = new DataView(dtAllySetting) { RowFilter = "SETTINGKEY = 1" };
                if (dv.Count > 0)
                {
                    return dv[0].Row["SETTINGVALUE"].ToDbBoolean() == true;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Add Trans No. to context.
        /// </summary>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public void AddTransNoToContext(string sTransNo)
        {
            List<string> TransNoList;
            // The list is created on first use and stored back on each call, so numbers accumulate
            // for the life of the context and duplicates are kept.
            if (eClaimContext.Current["RgsOffsetTransNo"] == null)
            {
                TransNoList = new List<string>();
            }
            else
            {
                TransNoList = (List<string>)eClaimContext.Current["RgsOffsetTransNo"];
            }
            TransNoList.Add(sTransNo);
            eClaimContext.Current["RgsOffsetTransNo"] = TransNoList;
        }

        /// <summary>
        /// Check whether record doesn't exists.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="iTransNo"></param>
        /// <param name="iRecId"></param>
        /// <returns></returns>
        public bool IsRecordNotExists(ref DbConnect dbConn, long iTransNo, long iRecId)
        {
            // Returns true only when neither number exists; the record ID check is skipped once
            // the transaction number is found.
            var adapter = new ClmMiscHelperAdapter();
            return (!adapter.IsTransNoExists(ref dbConn, iTransNo.ToString())) && (!adapter.IsRecordIdExists(ref dbConn, iRecId.ToString()));
        }

        /// <summary>
        /// Insert into sub medical table.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <param name="lstTrans"></param>
        /// <returns></returns>
        public bool InsertSubMedical(ref DbConnect dbConn, string sTransNo, List<string> lstTrans)
        {
            SubMedicalAdapter adapter = new SubMedicalAdapter();
            ClaimSubMedicalItem item = new ClaimSubMedicalItem();
            // One item is reused, with its fields overwritten for each entry. The loop stops at
            // the first failed insert and returns false, leaving earlier inserts in place. An
            // empty list returns true.
            foreach (string sOffTransNo in lstTrans)
            {
                item.TransNo = sOffTransNo;
                item.TransNoFk = sTransNo;
                if (!adapter.Insert(ref dbConn, item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Delete sub medical records by trans no.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public bool DeleteSubMedical(ref DbConnect dbConn, string sTransNo)
        {
            SubMedicalAdapter adapter = new SubMedicalAdapter();
            ClaimSubMedicalItem item = new ClaimSubMedicalItem() { TransNoFk = sTransNo };
            // Targets all rows whose TransNoFk equals sTransNo and passes on the adapter's result.
            if (!adapter.Delete(ref dbConn, item))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Maps the LDS deduction code and the CPST code from EClaimSession to their offset
        /// remarks, ignoring case. Any other code, or an empty one, gives an empty string.
        /// </summary>
        public string GetRemark(string sClaimCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                if (sClaimCode.EqualsIgnoreCase(EClaimSession.RgsLdsDeductionCode))
                {
                   return EClaimSession.RgsOffsetLdsRemark; 
                }
                else if (sClaimCode.EqualsIgnoreCase(EClaimSession.RgsCpstCode))
                {
                    return EClaimSession.RgsOffsetCpstRemark; 
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get OffSetCode based on claim code.
        ///  1) If claim code is the CPST code;
        ///     Return the CPST caption.
        ///     
        ///  2) If claim code is the LDS deduction code;
        ///     Get the remark from database.
        /// </summary>
        public string GetOffSetCode(ref DbConnect dbConn, string sClaimCode, string sTransNo)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
               // The CPST check comes first, so it wins if both session codes are equal.
               if (sClaimCode.EqualsIgnoreCase(EClaimSession.RgsCpstCode))
                {
                   return EClaimSession.RgsCpstCaption;
                }
                else if (sClaimCode.EqualsIgnoreCase(EClaimSession.RgsLdsDeductionCode) && !string.IsNullOrEmpty(sTransNo))
                {
                    ClaimCardAdapter adapter = new ClaimCardAdapter();
                    ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();
                    param.Query.TransNo = sTransNo;

                    // Uses the trimmed REMARK of the first claim row of sTransNo. With no rows, or
                    // an empty sTransNo, the result is an empty string.
                    DataTable dt = adapter.GetClaimData(ref dbConn, param);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return dt.Rows[0]["REMARK"].ToString().Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns a stored value into display text by column name, checked in this order. Names
        /// containing AMOUNT, or CURRENCY other than exactly CURRENCY_CODE, get the double format.
        /// Names containing DATE show dd/MM/yyyy. EXG_RATE uses the session's decimal places, and
        /// check boxes show Yes or No. Because DATE is tested before EXG_RATE, a name holding both
        /// is treated as a date.
        /// </summary>
        public static string FormatControlText(string sColName, object objValue, ControlProperties ctrlPty)
        {
            if (!string.IsNullOrEmpty(sColName))
            {
                if ((sColName.Contains("CURRENCY") && !sColName.Equals("CURRENCY_CODE"))
                    || sColName.Contains("AMOUNT"))
                {
                    return DataFormat.GetDoubleFormat(objValue.ToString(), "");
                }
                else if (sColName.Contains("DATE"))
                {
                    // A value that converts to DateTime.MinValue falls through to the plain
                    // trimmed text.
                    if (objValue.ToDateTime() != DateTime.MinValue)
                        return DataFormat.GetDateTimeFormat(objValue.ToDateTime(), "dd/MM/yyyy");
                }
                else if (sColName.Contains("EXG_RATE"))
                {
                    return DataFormat.GetDoubleFormat(objValue.ToString(), "EXG_RATE", EClaimSession.ExgRateDecimalPoint);
                }
                else if (ctrlPty.FieldType == ControlTypeEnum.CheckBox)
                {
                    // An empty value shows No without being converted.
                    return (!string.IsNullOrEmpty(objValue.ToString()) && objValue.ToBoolean()) ? "Yes" : "No";
                }
                return objValue.ToString().Trim();
            }
            return string.Empty;
        }
    }
}
