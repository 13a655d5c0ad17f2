/*
 * Builds a general-ledger export for claims approved between StartDate and EndDate. LoadData reads
 * account codes and GL rows, CreateGl fills an Excel template through FlexCel after adding a
 * computed COLUMN_G text per row, and ExportGl streams the workbook to the browser as a download.
 * ManageData separately derives three fixed-layout tables from the GL rows (one payment adjustment
 * per employee, misc payment lines per claim row, one optional-field row per adjustment), then
 * stamps the GL transactions with Period and Cycle. The shared fields set the call order: _ds must
 * be loaded before GetAccountCode or GetGlDescription runs, and ManageData must load _dsTemplate
 * before the claim-type checks read it.
 */
using Lorrerex.DbUtil;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using System.Text;
using System.IO;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.eClaim.Report;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("IXDAZO")]
    public class MplGeneralLedger : GlBasePage
    {
        #region Variable
        /// <summary>
        /// Template set loaded by ManageData. Its RecordSetting table drives IsLocalClaim and the
        /// other claim-type checks. Its PaymentAdjustment, MiscPayment and
        /// PaymentAdjustmentOptional tables give the column layout of the output tables.
        /// </summary>
        private DataSet _dsTemplate;
        /// <summary>
        /// Dataset produced by LoadData. GetAccountCode and GetGlDescription filter its
        /// AcctCodeTableName table, so this field must hold that table when they run.
        /// </summary>
        private DataSet _ds;
        private const string GlTableName = "dtFinalData";
        private const string AcctCodeTableName = "dtAccountCode";
        #endregion

        public MplGeneralLedger()
        {
        }

        /// <summary>
        /// Returns null after showing a message and calling CloseDb in three cases: no account
        /// codes, a failed GL retrieval, or no GL rows. Otherwise it returns the dataset assigned
        /// to _ds.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            // Account Code Info.
            GLAcctCodeAdapter acAdap = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter acParam = new GLAcctCodeAdapter.Parameter();
            // Parameter is passed with no properties set here, so the adapter's defaults decide
            // which account codes come back.
            DataTable dtAcctCode = acAdap.GetGlAccCode(ref dbConn, acParam); dtAcctCode.TableName = AcctCodeTableName;

            if (dtAcctCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(this.CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            else
            {
                // A DataTable can belong to only one DataSet, so Add would throw if the table is
                // still owned by another set; the copy avoids that.
                _ds.Tables.Add(dtAcctCode.Copy());
            }

            ClmStdGlAdapter adapter = new ClmStdGlAdapter();
            ClmStdGlAdapter.Parameter p = new ClmStdGlAdapter.Parameter();
            p.Query.ApprovedDateFrom = StartDate;
            p.Query.ApprovedDateTo = EndDate;

            // The adapter does not return the table. It fills dbConn.dbDataSet under GlTableName
            // and signals failure through the bool, with the reason in dbConn.ErrMsg.
            if (!adapter.RetrieveGlData(ref dbConn, GlTableName, p))
            {
                MsgBox.MsgPrompt(this.CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }

            DataTable dtGlFinalData = dbConn.dbDataSet.Tables[GlTableName];

            // Reading a table name that is absent gives null, so both a missing table and an empty
            // one end here.
            if (dtGlFinalData == null || dtGlFinalData.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(this.CurrentPage, "No record found.");
                CloseDb();
                return null;
            }

            _ds.Tables.Add(dtGlFinalData.Copy());

            ClaimReportAdapter reportAdaper = new ClaimReportAdapter();
            // _ds is replaced by whatever GetCodeDesc returns, and that dataset is both the field
            // value and the method result.
            _ds = reportAdaper.GetCodeDesc(ref dbConn, new ReportBase());

            return _ds;
        }

        /// <summary>
        /// Returns false without touching the response when CreateGl yields null. Otherwise it
        /// clears the response, writes the saved workbook with download headers and ends the
        /// response.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            // The date part is day, abbreviated month name and four-digit year. The month name
            // follows the current culture.
            string sFileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

            MemoryStream m = new MemoryStream();

            StringBuilder sb = new StringBuilder();
            m = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            ExcelFile xls = CreateGl(ref dbConn); if (xls != null)
            {
                m = new MemoryStream();
                m.Position = 0;

                // Autofits columns 1 to 7 of the filled sheet, with 1.3 as the adjustment factor
                // passed to FlexCel.
                xls.AutofitCol(1, 7, false, float.Parse("1.3"));
                // The workbook is saved into a fresh stream, so m.Length and m.ToArray below hold
                // exactly the file bytes.
                xls.Save(m);
            }
            else
                return false;

            HttpContext.Current.Response.Clear();
            // Sends a fileDownloadToken cookie carrying TokenValue together with the file, so the
            // page that requested the download can match the response to its request.
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));

            // Content-Disposition: attachment makes the browser save the file instead of
            // displaying it. FileExtension supplies the suffix after the dated name.
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + "." + FileExtension);
            HttpContext.Current.Response.AddHeader("Content-Length", m.Length.ToString());
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.BinaryWrite(m.ToArray());
            // In ASP.NET, Response.End stops the request by raising a ThreadAbortException, so
            // statements after it in this method do not normally run.
            HttpContext.Current.Response.End();
            m.Close();
            return true;
        }

        /// <summary>
        /// Returns the filled workbook, or null when LoadData returns null. The template is opened
        /// first, then data is loaded, COLUMN_G is computed and FlexCel runs.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile xls = new XlsFile(true);

            string sPath = PathHelper.eClaimReportTemplatePath + "Ixdazo_GLReport.xls";

            if (!string.IsNullOrEmpty(sPath))
            {
                // MapPath turns the application-relative template path into a physical file path
                // that XlsFile can open.
                xls.Open(HttpContext.Current.Server.MapPath(sPath));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet dsResult = LoadData(ref dbConn);

                    if (dsResult == null)
                        return null;

                    DataTable dtResult = dsResult.Tables[GlTableName];

                    // COLUMN_G is added only when the GL table has rows. For each row, the
                    // template then reads the column as text built by the switch below.
                    if (dtResult != null && dtResult.Rows.Count > 0)
                    {
                        // Add column (column G)
                        dtResult.Columns.Add("COLUMN_G");

                        // Update data in column G
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            // The trimmed medical code selects the COLUMN_G format. Codes outside
                            // the three cases get an empty string, so each row receives a value.
                            string sMedicalCode = dr["MEDICAL_CODE"].ToString().Trim();

                            if (sMedicalCode != null)
                            {
                                switch (sMedicalCode)
                                {
                                    // FLEXI and LOCAL give alias-date-remark. For example, alias
                                    // A1 and remark Scaling give "A1-dd/MM/yyyy-Scaling", with the
                                    // claim date in that format. An empty remark still leaves the
                                    // trailing dash.
                                    case "FLEXI":
                                    case "LOCAL":
                                        string sColumnG_1 = dr["EMP_ALIAS"].ToString().Trim() + "-"
                                        + dr["MEDICAL_DATE"].ToDateTime().ToString("dd/MM/yyyy") + "-"
                                        + dr["REMARK"].ToString().Trim();

                                        // Cut to the first 50 characters. A 63-character result
                                        // keeps characters 0 to 49, and shorter text is stored
                                        // unchanged.
                                        if (sColumnG_1.Length > 50) dr["COLUMN_G"] = sColumnG_1.Substring(0, 50); else dr["COLUMN_G"] = sColumnG_1;
                                        break;

                                    // TRV_EXP inserts the country code between alias and date,
                                    // e.g. "A1-SG-dd/MM/yyyy-Taxi", with the same 50-character
                                    // cut.
                                    case "TRV_EXP":
                                        string sColumnG_2 = dr["EMP_ALIAS"].ToString().Trim() + "-"
                                        + dr["COUNTRY_CODE"].ToString().Trim() + "-"
                                        + dr["MEDICAL_DATE"].ToDateTime().ToString("dd/MM/yyyy") + "-"
                                        + dr["REMARK"].ToString().Trim();

                                        if (sColumnG_2.Length > 50) dr["COLUMN_G"] = sColumnG_2.Substring(0, 50); else dr["COLUMN_G"] = sColumnG_2;
                                        break;

                                    default:
                                        dr["COLUMN_G"] = "";
                                        break;
                                }
                            }
                            else
                                dr["COLUMN_G"] = "";
                        }
                    }

                    // AddTable registers each table of the dataset under its own name, so template
                    // ranges can refer to dtFinalData, dtAccountCode or any table GetCodeDesc
                    // supplied.
                    fr.AddTable(dsResult);
                    // Makes TrimEndImp callable from template cell expressions under the name
                    // TrimEnd.
                    fr.SetUserFunction("TrimEnd", new TrimEndImp());
                    // Run writes the report into xls in place; the same object is returned below.
                    fr.Run(xls);
                }
                return xls;
            }
            return null;
        }

        /// <summary>
        /// Adds dtPa, dtMp and dtPao to ds and stamps the transactions in the database. Nothing
        /// happens if ds is null, has no tables, or has no GL rows under GlTableName.
        /// </summary>
        public void ManageData(ref DbConnect dbConn, ref DataSet ds)
        {
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    // Get template info
                    TemplateHelper thelper = new TemplateHelper();
                    // This call also loads _dsTemplate, whose RecordSetting table GetGlDescription
                    // reads through the claim-type checks during PopulateMiscPayment.
                    _dsTemplate = thelper.GetReportTemplate("Ixdazo_GL");

                    DataTable dtGlData = ds.Tables[GlTableName];

                    if (dtGlData != null && dtGlData.Rows.Count > 0)
                    {
                        // ToTable(true, ...) keeps distinct EMPCODE values, so each employee
                        // yields at most one payment adjustment.
                        DataTable dtEmp = new DataView(dtGlData).ToTable(true, new string[] { "EMPCODE" });

                        // Clone copies the template columns without their rows. The new names are
                        // the names these tables carry once added to ds.
                        DataTable dtPa = _dsTemplate.Tables["PaymentAdjustment"].Clone(); dtPa.TableName = "dtPa";
                        DataTable dtMp = _dsTemplate.Tables["MiscPayment"].Clone(); dtMp.TableName = "dtMp";
                        DataTable dtPao = _dsTemplate.Tables["PaymentAdjustmentOptional"].Clone(); dtPao.TableName = "dtPao";

                        // Running entry number, one per distinct employee. It increases even when
                        // PopulatePaymentAdjustment adds no row, so codes E1, blank, E2 get
                        // CNTENTR 1 and 3.
                        int iCntEntr = 1;

                        // Table 1-1: PaymentAdjustment
                        if (dtEmp.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtEmp.Rows)
                            {
                                string sEmpNo = dr["EMPCODE"].ToString().Trim();
                                PopulatePaymentAdjustment(iCntEntr, sEmpNo, ref dtPa, dtGlData, _dsTemplate.Tables["PaymentAdjustment"]);

                                iCntEntr++;
                            }
                        }

                        // Table 1-2: MiscPayment 
                        if (dtPa != null && dtPa.Rows.Count > 0)
                        {
                            // The counter restarts, but each misc line takes its CNTRMIT from the
                            // adjustment's own CNTENTR (iPaCntEntr). That value links misc lines
                            // to their adjustment.
                            iCntEntr = 1;
                            foreach (DataRow dr in dtPa.Rows)
                            {
                                // IDVEND holds the employee code, because
                                // PopulatePaymentAdjustment writes sEmpNo into that column.
                                string sIdVend = dr["IDVEND"].ToString().Trim();
                                int iPaCntEntr = dr["CNTENTR"].ToString().ToInt32();

                                PopulateMiscPayment(iCntEntr, sIdVend, ref dtMp, dtGlData, _dsTemplate.Tables["MiscPayment"], iPaCntEntr);

                                iCntEntr++;
                            }

                            // Table 1-3: PaymentAdjustmentOptional
                            foreach (DataRow dr in dtPa.Rows)
                            {
                                string sIdVend = dr["IDVEND"].ToString().Trim();
                                // Called once per adjustment row. IDVEND values are distinct, so
                                // each adjustment gets one optional-field row.
                                PopulatePaymentAdjustmentOptional(sIdVend, ref dtPao, dtPa, _dsTemplate.Tables["PaymentAdjustmentOptional"]);
                            }
                        }

                        ds.Tables.Add(dtPa.Copy());
                        ds.Tables.Add(dtMp.Copy());
                        ds.Tables.Add(dtPao.Copy());

                        // Stamp record - Payroll Place and Year & Payroll Period
                        string sTransNo = GetTransNo(dtGlData);
                        ClmStdGlAdapter adapter = new ClmStdGlAdapter();
                        adapter.StampRecordWithPayrollPeriod(ref dbConn, sTransNo, this.Period, this.Cycle);
                    }
                }
            }
        }

        /// <summary>
        /// Adds at most one row for sEmpNo to dtPa by summarising that employee's GL rows. Each
        /// template column is filled by name, and columns without a case stay DBNull.
        /// </summary>
        public void PopulatePaymentAdjustment(int index, string sEmpNo, ref DataTable dtPa, DataTable dtGlData, DataTable dtTemplate)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(dtGlData);
                dv.RowFilter = "EMPCODE = '" + sEmpNo + "'";

                if (dv.Count > 0)
                {
                    DataRow drPa = dtPa.NewRow();

                    foreach (DataColumn dc in dtTemplate.Columns)
                    {
                        // The first template row holds "start,length,default" per column. For
                        // example, "1,10,AP" gives start 1, length 10 and default AP. Each cell
                        // needs at least two parts, and the constant columns below need a third.
                        string[] tempInfo = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');
                        int tempInfoStartIndex = tempInfo[0].ToInt32();
                        int tempInfoLength = tempInfo[1].ToInt32();

                        switch (dc.ColumnName.ToUpper().Trim())
                        {
                            case "BTCHTYPE":
                            case "CNTBTCH":
                            case "IDRMIT":
                            case "TEXTRMIT":
                            case "RATEEXCHTC":
                            case "PAYMCODE":
                            case "CODECURN":
                            case "RATETYPEHC":
                            case "RATEEXCHHC":
                            case "RMITTYPE":
                            case "DOCTYPE":
                            case "TXTRMITREF":
                            case "CODECURNBC":
                            case "PAYMTYPE":
                                // An empty default leaves the column unset; continue moves on to
                                // the next template column.
                                if (string.IsNullOrEmpty(tempInfo[2]))
                                    continue;

                                drPa[dc.ColumnName] = ValidateDataLength(tempInfo[2].Trim(), tempInfoStartIndex, tempInfoLength);
                                break;

                            case "CNTENTR":
                                drPa[dc.ColumnName] = index;
                                break;

                            case "IDVEND":
                                drPa[dc.ColumnName] = sEmpNo;
                                break;

                            case "DATERMIT":
                            case "DATEBUS":
                                // Uses the run time's date, not the claim dates. The output is a
                                // dd/MM/yyyy string.
                                drPa[dc.ColumnName] = DateTime.Now.ToString("dd/MM/yyyy");
                                break;

                            case "NAMERMIT":
                                // The name comes from the first matching GL row and is cut to the
                                // template length.
                                drPa[dc.ColumnName] = ValidateDataLength(dv[0].Row["EMP_ALIAS"].ToString().Trim(), tempInfoStartIndex, tempInfoLength);
                                break;

                            // Sums EMPLOYER_AMOUNT over all the employee's rows without rounding.
                            // AMTRMIT and AMTRMITTC get the same value.
                            case "AMTRMIT": // Total Employer Amount
                            case "AMTRMITTC":
                                {
                                    double amountRmit = 0;
                                    for (int i = 0; i < dv.Count; i++)
                                    {
                                        amountRmit += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                                    }

                                    drPa[dc.ColumnName] = amountRmit;
                                }
                                break;

                            // Fiscal year and period come from the current clock, not from
                            // StartDate or EndDate.
                            case "FISCYR":
                                drPa[dc.ColumnName] = DateTime.Now.ToString("yyyy");
                                break;

                            case "FISCPER":
                                drPa[dc.ColumnName] = DateTime.Now.ToString("MM");
                                break;

                            case "IDINVCMTCH":
                                // Both dates are formatted as ddMMyyyy and joined by a dash,
                                // giving a 17-character range string.
                                drPa[dc.ColumnName] = StartDate.ToString("ddMMyyyy") + "-" + EndDate.ToString("ddMMyyyy");
                                break;

                            case "TAXCLASS1":
                                {
                                    double gstAmount = 0;
                                    for (int i = 0; i < dv.Count; i++)
                                    {
                                        if (!string.IsNullOrEmpty(dv[i]["GST_AMOUNT"].ToString()))
                                        {
                                            gstAmount += dv[i]["GST_AMOUNT"].ToDouble();
                                        }
                                    }

                                    // "1" when the employee's total GST is positive, otherwise
                                    // "5". Empty GST cells are skipped rather than converted.
                                    drPa[dc.ColumnName] = gstAmount > 0 ? "1" : "5";
                                }
                                break;

                            case "AMTNETTC":
                            case "AMTNETHC":
                                {
                                    double gstAmount = 0;
                                    for (int i = 0; i < dv.Count; i++)
                                    {
                                        if (!string.IsNullOrEmpty(dv[i]["GST_AMOUNT"].ToString()))
                                        {
                                            gstAmount += dv[i]["GST_AMOUNT"].ToDouble();
                                        }
                                    }

                                    double empAmount = 0;
                                    for (int i = 0; i < dv.Count; i++)
                                    {
                                        empAmount += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
                                    }

                                    // Net equals total employer amount minus total GST, rounded to
                                    // 2 places. For example, employer amounts 100 and 50.50 with
                                    // GST 7 and empty give 143.50.
                                    double amtNetTc = empAmount - gstAmount;
                                    drPa[dc.ColumnName] = Math.Round(amtNetTc, 2);
                                }
                                break;

                            default:
                                continue;
                        }
                    }

                    dtPa.Rows.Add(drPa);
                }
            }
        }

        /// <summary>
        /// Adds one line to dtMp for each GL row of sEmpNo whose EMPLOYER_AMOUNT is above zero.
        /// iMainRunningNo becomes CNTRMIT, linking each line to its payment adjustment.
        /// </summary>
        public void PopulateMiscPayment(int index, string sEmpNo, ref DataTable dtMp, DataTable dtGlData, DataTable dtTemplate, int iMainRunningNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(dtGlData);
                dv.RowFilter = "EMPCODE = '" + sEmpNo + "'";

                if (dv.Count > 0)
                {
                    // Line numbers step by 20 and count only added rows. For example, amounts 10,
                    // 0 and 5 give CNTLINE 20 and 40.
                    int iCntLine = 20;
                    for (int i = 0; i < dv.Count; i++)
                    {
                        if (dv[i]["EMPLOYER_AMOUNT"].ToDouble() > 0) //show data when EMPLOYER_AMOUNT > 0
                        {
                            DataRow drMp = dtMp.NewRow();

                            foreach (DataColumn dc in dtTemplate.Columns)
                            {
                                string[] tempInfo = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');
                                int tempInfoStartIndex = tempInfo[0].ToInt32();
                                int tempInfoLength = tempInfo[1].ToInt32();

                                switch (dc.ColumnName.ToUpper().Trim())
                                {
                                    case "BATCHTYPE":
                                    case "CNTBTCH":
                                        if (string.IsNullOrEmpty(tempInfo[2]))
                                            continue;

                                        drMp[dc.ColumnName] = ValidateDataLength(tempInfo[2].Trim(), tempInfoStartIndex, tempInfoLength);
                                        break;

                                    case "CNTRMIT":
                                        drMp[dc.ColumnName] = iMainRunningNo;
                                        break;

                                    case "CNTLINE":
                                        drMp[dc.ColumnName] = iCntLine;
                                        break;
                                    
                                    case "IDACCT":
                                        // The built account code is cut to the template length
                                        // when that length applies.
                                        drMp[dc.ColumnName] = ValidateDataLength(GetAccountCode(dv[i].Row), tempInfoStartIndex,
                                            tempInfoLength);
                                        break;

                                    case "GLREF":
                                        // The transaction number is written trimmed but not
                                        // length-checked.
                                        drMp[dc.ColumnName] = dv[i]["TRANS_NO"].ToString().Trim();
                                        break;

                                    case "GLDESC":
                                        // Description from GetGlDescription, limited by the
                                        // template length instead of the 50-character cut used for
                                        // COLUMN_G.
                                        drMp[dc.ColumnName] = ValidateDataLength(GetGlDescription(dv[i].Row), tempInfoStartIndex, tempInfoLength);
                                        break;

                                    case "TAXCLASS1":
                                        {
                                            double gstAmount = 0;
                                            if (!string.IsNullOrEmpty(dv[i]["GST_AMOUNT"].ToString()))
                                            {
                                                gstAmount = dv[i]["GST_AMOUNT"].ToDouble();
                                            }

                                            // Per-row version of the adjustment rule: "1" for
                                            // positive GST, otherwise "5".
                                            drMp[dc.ColumnName] = gstAmount > 0 ? "1" : "5";
                                        }
                                        break;

                                    case "TXBSE1TC":
                                    case "AMTNETTC":
                                    case "AMTNETHC":
                                    case "AMTDISTTC":
                                        {
                                            // Net for this row is employer amount minus GST,
                                            // rounded to 2 places. For example, 107.00 and 7.00
                                            // give 100. All four amount columns get this value.
                                            double gstAmount = !string.IsNullOrEmpty(dv[i]["GST_AMOUNT"].ToString().Trim()) ? dv[i]["GST_AMOUNT"].ToDouble() : 0;
                                            double empAmount = dv[i]["EMPLOYER_AMOUNT"].ToDouble() - gstAmount;
                                            drMp[dc.ColumnName] = Math.Round(empAmount, 2);
                                        }
                                        break;

                                    default:
                                        continue;
                                }
                            }

                            dtMp.Rows.Add(drMp);

                            iCntLine += 20;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row for the adjustment whose IDVEND equals sEmpNo. It copies that adjustment's
        /// CNTENTR and NAMERMIT, and template constants fill the other named columns.
        /// </summary>
        public void PopulatePaymentAdjustmentOptional(string sEmpNo, ref DataTable dtPao, DataTable dtPa, DataTable dtTemplate)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(dtPa);
                dv.RowFilter = "IDVEND = '" + sEmpNo + "'";

                if (dv.Count > 0)
                {
                    DataRow drPao = dtPao.NewRow();
                    foreach (DataColumn dc in dtTemplate.Columns)
                    {
                        string[] tempInfo = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');
                        int tempInfoStartIndex = tempInfo[0].ToInt32();
                        int tempInfoLength = tempInfo[1].ToInt32();

                        switch (dc.ColumnName.ToUpper().Trim())
                        {
                            case "BATCHTYPE":
                            case "CNTBTCH":
                            case "OPTFIELD":
                                if (string.IsNullOrEmpty(tempInfo[2]))
                                    continue;

                                drPao[dc.ColumnName] = ValidateDataLength(tempInfo[2].Trim(),
                                    tempInfoStartIndex, tempInfoLength);
                                break;

                            case "CNTENTR":
                                // Stored as trimmed text taken from the adjustment's entry number,
                                // which keeps the two rows matched.
                                drPao[dc.ColumnName] = dv[0].Row["CNTENTR"].ToString().Trim();
                                break;

                            case "VALUE":
                                // The optional field's value is the employee name already cut for
                                // the adjustment row.
                                drPao[dc.ColumnName] = dv[0].Row["NAMERMIT"].ToString().Trim();
                                break;

                            default:
                                continue;
                        }
                    }
                    dtPao.Rows.Add(drPao);
                }
            }
        }

        /// <summary>
        /// Truncates sData to iLength only when iStartIndex and iLength are both positive, iLength
        /// is not 999 and the text is longer. iStartIndex gates the cut but is not an offset. For
        /// example, "ABCDEFG" with 1,5 gives "ABCDE", while with 0,5 or 1,999 it is unchanged.
        /// </summary>
        protected string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0 && iLength != 999 && sData.Length > iLength)
            {
                return sData.Substring(0, iLength);
            }

            return sData;
        }

        /// <summary>
        /// Joins ACCOUNT_CODE with the optional parts, each prefixed by a dash. For example, 6100
        /// with the cost-centre flag set, COST_CENTRE CC1, product flag clear and additional code X
        /// gives "6100-CC1-X". Returns an empty string when either code is blank or nothing
        /// matches.
        /// </summary>
        private string GetAccountCode(DataRow dr)
        {
            string sMedicalCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = dr["SUBCODE"].ToString().Trim();
            string sCostCentre = dr["COST_CENTRE"].ToString().Trim();
            // STRING2 supplies the product segment.
            string sProduct = dr["STRING2"].ToString().Trim();

            DataView dv = new DataView(_ds.Tables[AcctCodeTableName]);

            if (!string.IsNullOrEmpty(sMedicalCode) && !string.IsNullOrEmpty(sSubCode))
            {
                dv.RowFilter = "MEDICAL_CODE = '" + sMedicalCode + "' AND SUBCODE = '" + sSubCode + "'";
                if (dv.Count > 0)
                {
                    string sAcctCode = "";
                    sAcctCode += dv[0]["ACCOUNT_CODE"].ToString().Trim(); // Account Code

                    // The per-code flags decide whether the row's cost centre and product are
                    // appended. A blank value is skipped even when its flag is set.
                    bool bCostCentreCode = dv[0]["COST_CENTRE_CODE"].ToBoolean(); // Cost Centre Code
                    bool bProductCode = dv[0]["PRODUCT_CODE"].ToBoolean(); // Product Code

                    if (bCostCentreCode && !string.IsNullOrEmpty(sCostCentre))
                    {
                        sAcctCode += "-" + sCostCentre;
                    }

                    if (bProductCode && !string.IsNullOrEmpty(sProduct))
                    {
                        sAcctCode += "-" + sProduct;
                    }

                    if (!string.IsNullOrEmpty(dv[0]["ADDITIONAL_ACCT_CODE"].ToString().Trim()))
                    {
                        sAcctCode += "-" + (dv[0]["ADDITIONAL_ACCT_CODE"].ToString().Trim()); // Additional Account Code
                    }

                    return sAcctCode;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the line description from the GL row and the first matching account-code row.
        /// Local or flexi claims give alias-date-MAPCODE-CODE-REMARK. Any other code gives
        /// alias-country-date-CODE-REMARK. Blank optional parts are left out with their dashes.
        /// </summary>
        private string GetGlDescription(DataRow dr)
        {
            string sMedicalCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sSubCode = dr["SUBCODE"].ToString().Trim();

            DataView dv = new DataView(_ds.Tables[AcctCodeTableName]);
            dv.RowFilter = "MEDICAL_CODE = '" + sMedicalCode + "' AND SUBCODE = '" + sSubCode + "'";

            string sGlDesc;

            // General Claim (sMedicalCode = FLEXI, LOCAL, or TRV_EXP)
            //      sGlDesc = EmployeeName-ServiceDate-MapCode-Code-RemarkText TRV_EXP-EmployeeName-Country-ServiceDate-Code-RemarkText 

            sGlDesc = dr["EMP_ALIAS"].ToString().Trim();  // Employee Name

            // The claim type is decided by the template's RecordSetting table, not by the literal
            // codes CreateGl uses for COLUMN_G. This needs _dsTemplate loaded by ManageData.
            if (IsLocalClaim(sMedicalCode) || IsFlexiClaim(sMedicalCode))
            {
                sGlDesc += "-" + dr["MEDICAL_DATE"].ToDateTime().ToString("dd/MM/yyyy");

                if (dv.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dv[0]["MAPCODE"].ToString().Trim()))
                    {
                        sGlDesc += "-" + dv[0]["MAPCODE"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(dv[0]["CODE"].ToString().Trim()))
                    {
                        sGlDesc += "-" + dv[0]["CODE"].ToString().Trim();
                    }
                }
                if (!string.IsNullOrEmpty(dr["REMARK"].ToString().Trim()))
                {
                    sGlDesc += "-" + dr["REMARK"].ToString().Trim(); // RemarkText
                }
            }
            else
            {
                // This branch takes every code that is neither local nor flexi, and only this
                // branch adds the country code.
                sGlDesc += "-" + dr["COUNTRY_CODE"].ToString().Trim();
                sGlDesc += "-" + dr["MEDICAL_DATE"].ToDateTime().ToString("dd/MM/yyyy");               //  Data ServiceDate Format: DD/MM/YYYY

                if (dv.Count > 0 && !string.IsNullOrEmpty(dv[0]["CODE"].ToString().Trim()))
                {
                    sGlDesc += "-" + dv[0]["CODE"].ToString().Trim();
                }

                if (!string.IsNullOrEmpty(dr["REMARK"].ToString().Trim()))
                {
                    sGlDesc += "-" + dr["REMARK"].ToString().Trim();
                }
            }

            return sGlDesc;
        }
        /// <summary>
        /// True when any RecordSetting row has the trimmed code in its LOCAL column. The comparison
        /// is exact text matching through a DataView filter.
        /// </summary>
        public bool IsLocalClaim(string sClaimCode)
        {
            DataView dv = new DataView(_dsTemplate.Tables["RecordSetting"]);
            dv.RowFilter = "LOCAL = '" + sClaimCode.Trim() + "'";

            return dv.Count > 0;
        }

        /// <summary>
        /// Same lookup as IsLocalClaim, against the FLEXI column.
        /// </summary>
        public bool IsFlexiClaim(string sClaimCode)
        {
            DataView dv = new DataView(_dsTemplate.Tables["RecordSetting"]);
            dv.RowFilter = "FLEXI = '" + sClaimCode.Trim() + "'";

            return dv.Count > 0;
        }

        /// <summary>
        /// Same lookup, against the OVERSEAS column.
        /// </summary>
        public bool IsOverseasClaim(string sClaimCode)
        {
            DataView dv = new DataView(_dsTemplate.Tables["RecordSetting"]);
            dv.RowFilter = "OVERSEAS = '" + sClaimCode.Trim() + "'";

            return dv.Count > 0;
        }

        /// <summary>
        /// Same lookup, against the TRAVEL_EXP column.
        /// </summary>
        public bool IsTravelExpClaim(string sClaimCode)
        {
            DataView dv = new DataView(_dsTemplate.Tables["RecordSetting"]);
            dv.RowFilter = "TRAVEL_EXP = '" + sClaimCode.Trim() + "'";

            return dv.Count > 0;
        }

        /// <summary>
        /// Joins the non-empty TRANS_NO values with commas, untrimmed and with duplicates kept. For
        /// example, T1, blank, T1 gives "T1,T1". Returns null for a null or empty table.
        /// </summary>
        public string GetTransNo(DataTable dtGl)
        {
            if (dtGl != null && dtGl.Rows.Count > 0)
            {
                List<string> listTransNo = new List<string>();

                foreach (DataRow dr in dtGl.Rows)
                {
                    if (!string.IsNullOrEmpty(dr["TRANS_NO"].ToString()))
                    {
                        listTransNo.Add(dr["TRANS_NO"].ToString());
                    }
                }

                return string.Join(",", listTransNo.ToArray());
            }

            return null;
        }
    }
}
