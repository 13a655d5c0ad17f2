/*
 * Builds a general-ledger CSV file from approved claim data and streams it to the browser.
 * ExportGl calls GenerateTextFileFormat, which runs LoadData and then ManageData. LoadData fetches
 * account-code mappings, cost-centre mappings, employees and the GL rows for the approved-date
 * range, keeping only STF_EXP rows. ManageData takes the transactions in TRANS_NO order and writes
 * one CSV line per claim row; the first line of each transaction also carries an X marker, a
 * reference number and the transaction total. The lookup helpers read the mapping tables from _ds
 * and the layout from _dsTemplate, so both depend on LoadData having run.
 */
#region Using Directives
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("RALNODOR")]
    public class RalnodorGeneralLedger : GlBasePage
    {
        /// <summary>
        /// _ds holds the mapping and GL tables that GetAccountCode and GetCostCentreMapCode read,
        /// and _dsTemplate holds the column layout. LoadData sets both.
        /// </summary>
        private DataSet _ds;
        private DataSet _dsTemplate;
        const string GlTableName = "dtFinalData";
        const string EmployeeTableName = "dtEmployee";
        const string AccCodeTableName = "dtAccountCode";
        const string CstCtrTableName = "dtCostCentre";
        /// <summary>
        /// Returns null, after showing a message and closing the connection, when either mapping
        /// table is empty or GL retrieval fails.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            #region Read Template
            TemplateHelper templateHelper = new TemplateHelper();
            _dsTemplate = templateHelper.GetReportTemplate("Ralnodor_GL");
            #endregion

            #region Medical Code Mapping Data
            GLAcctCodeAdapter acctAdapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter acctParameter = new GLAcctCodeAdapter.Parameter();
            DataTable dtAccountCode = acctAdapter.GetGlAccCode(ref dbConn, acctParameter);
            dtAccountCode.TableName = AccCodeTableName;
            if (dtAccountCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(dtAccountCode.Copy());

            ClmEmployeeAdapter emplAdapter = new ClmEmployeeAdapter();
            DataTable dtEmployee = emplAdapter.GetEmployeeData(ref dbConn, "", "");
            dtEmployee.TableName = EmployeeTableName;
            _ds.Tables.Add(dtEmployee.Copy());
            #endregion

            #region Cost Centre Mapping Data
            GLCSTCodeSetupAdapter cstCdAdapter = new GLCSTCodeSetupAdapter();
            GLCSTCodeSetupAdapter.Parameter cstCdParameter = new GLCSTCodeSetupAdapter.Parameter();
            // IgnorePrefixCode from the session is passed through to the cost-centre query.
            DataTable dtCostCentre = cstCdAdapter.GetGlcst(ref dbConn, cstCdParameter, EClaimSession.IgnorePrefixCode);
            dtCostCentre.TableName = CstCtrTableName;
            if (dtCostCentre.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Cost Centre code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(dtCostCentre.Copy());
            #endregion

            #region Clm GL Data
            ClmStdGlAdapter glAdapter = new ClmStdGlAdapter();
            // Rows are chosen by approval date, between StartDate and EndDate.
            ClmStdGlAdapter.Parameter parameter = new ClmStdGlAdapter.Parameter
            {
                Query =
                {
                    LoginUser = LoginUser,
                    ApprovedDateFrom = StartDate,
                    ApprovedDateTo = EndDate
                }
            };

            if (!glAdapter.RetrieveGlData(ref dbConn, GlTableName, parameter))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }

            DataTable dtGLData = dbConn.dbDataSet.Tables[GlTableName];
            DataView dv = new DataView(dtGLData);
            // Only STF_EXP rows are exported.
            dv.RowFilter = "MEDICAL_CODE='STF_EXP'";
            dtGLData = dv.ToTable();

            _ds.Tables.Add(dtGLData.Copy());
            #endregion

            return _ds;
        }

        public override bool ExportGl(ref DbConnect dbConn)
        {
            string sContentType = "text/csv", sFileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

            StringBuilder sb = new StringBuilder();
            // Null data from LoadData yields no text, and then no file is sent.
            GenerateTextFileFormat(ref dbConn, ref sb);
            // Returning here leaves the response untouched.
            if (sb.Length == 0)
            {
                return false;
            }

            // Encoding.Default is the system's ANSI code page on .NET Framework.
            MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".csv");
            HttpContext.Current.Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = sContentType;
            HttpContext.Current.Response.BinaryWrite(stream.ToArray());
            HttpContext.Current.Response.End();
            stream.Close();

            return true;
        }

        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            DataSet ds = LoadData(ref dbConn);
            ManageData(ref dbConn, ref ds, ref sb);
        }

        public void ManageData(ref DbConnect dbConn, ref DataSet ds, ref StringBuilder sb)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtGlData = ds.Tables[GlTableName];
                if(dtGlData!=null && dtGlData.Rows.Count>0)
                {
                    int iIndex = 1;
                    // The distinct TRANS_NO values, in sorted order, set the order in which
                    // transactions are written. iIndex numbers the transactions from 1 and feeds
                    // the REFERENCE value.
                    IEnumerable<DataRow> drs = new DataView(dtGlData){Sort = "TRANS_NO"}.ToTable(true, "TRANS_NO").Rows.Cast<DataRow>();
                    foreach (string strTransNo in drs.Select(dr => dr["TRANS_NO"].ToString().Trim()))
                    {
                        StringBuilder sbContent = new StringBuilder();
                        PopulateData(ref sbContent, ref iIndex, dtGlData, _dsTemplate.Tables["GLTemplate"], strTransNo);
                        sb.Append(sbContent.ToString().TrimEnd(','));
                        // GlHandler takes the index by ref but never changes it, so it is raised
                        // only here, once per transaction.
                        iIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes every row of one transaction in REC_ID order. Only the first row gets the
        /// transaction's total EMPLOYER_AMOUNT, which turns on its header fields. For example, rows
        /// of 40 and 60 give 100.00 on the first line and blanks on the second.
        /// </summary>
        protected void PopulateData(ref StringBuilder sb, ref int index, DataTable dtGlData, DataTable dtTemplate, string sTransNo)
        {
            if (!string.IsNullOrEmpty(sTransNo))
            {
                DataView dv = new DataView(dtGlData)
                {
                    RowFilter = "TRANS_NO='" + sTransNo + "'",
                    Sort = "REC_ID"
                };
                if (dv.Count > 0)
                {
                    var dTotal= dv.Cast<DataRowView>().Sum(drv => drv["EMPLOYER_AMOUNT"].ToDouble());
                    for (int j = 0; j < dv.Count; j++)
                    {
                        if (j == 0)
                        {
                            GlHandler(ref sb, ref index, dtTemplate, dv[j], dTotal);
                        }
                        else
                        {
                            GlHandler(ref sb, ref index, dtTemplate, dv[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one CSV line, following the template's column order. Each value is cut to length,
        /// stripped of commas and followed by a comma. Columns not named in the switch write
        /// nothing, not even a comma. A set dTotal marks the first line of a transaction.
        /// </summary>
        private void GlHandler(ref StringBuilder sb, ref int index, DataTable dtTemplate, DataRowView drv, double? dTotal = null)
        {
            foreach (DataColumn column in dtTemplate.Columns)
            {
                string[] arry = dtTemplate.Rows[0][column.ColumnName].ToString().Split(',');
                int column_no = arry[0].ToInt32();
                int length = arry[1].ToInt32();

                switch (column.ColumnName.ToUpper().Trim())
                {
                    case "HEADERLINE":
                        // X marks the first line of a transaction. Other lines leave this field
                        // empty.
                        sb.Append(dTotal.HasValue ? FormatToCsv(ValidateDataLength("X", column_no, length)) : FormatToCsv(ValidateDataLength("", column_no, length)));
                        break;
                    case "DOCUMENTDATE":
                    case "POSTINGDATE":
                        // Both dates come from the claim's MEDICAL_DATE.
                        sb.Append(FormatToCsv(ValidateDataLength(drv["MEDICAL_DATE"].ToDateTime().ToString("dd.MM.yyyy"), column_no, length)));
                        break;
                    case "CURRENCY":
                        sb.Append(FormatToCsv(ValidateDataLength(arry[2].Trim(), column_no, length)));
                        break;
                    case "REFERENCE":
                        // The reference is "6", then characters 2 to 6 of today's yyMMdd, then the
                        // transaction index padded to three digits. For example, yyMMdd "abcdef"
                        // with index 7 gives "6bcdef007". An index above 999 makes it one digit
                        // longer.
                        string sValue = "6" + DateTime.Now.ToString("yyMMdd").Substring(1, 5) + index.ToString().PadLeft(3, '0');
                        sb.Append(dTotal.HasValue ? FormatToCsv(ValidateDataLength(sValue, column_no, length)) : FormatToCsv(ValidateDataLength("", column_no, length)));
                        break;
                    case "DOCUMENTHEADERTEXT":
                        sb.Append(FormatToCsv(ValidateDataLength(GetText(drv, 1), column_no, length)));
                        break;
                    case "TEXT":
                    case "ASSIGNMENT":
                        sb.Append(FormatToCsv(ValidateDataLength(GetText(drv, 2), column_no, length)));
                        break;
                    case "GLACCOUNT":
                        // The account is looked up by medical code and SUBCODE. No match writes an
                        // empty field.
                        string sAccountCode = GetAccountCode(drv["MEDICAL_CODE"].ToString().Trim(), drv["SUBCODE"].ToString().Trim(), "ACCOUNT_CODE");
                        sb.Append(FormatToCsv(ValidateDataLength(sAccountCode, column_no, length)));
                        break;
                    case "AMOUNTINDOCUMENTCURRENCY":
                        sb.Append(dTotal.HasValue ? FormatToCsv(ValidateDataLength(string.Format("{0:0.00}", dTotal), column_no, length)) : FormatToCsv(ValidateDataLength("", column_no, length)));
                        break;
                    case "AMOUNTINDOCUMENTCURRENCY2":
                        // The per-row net amount is CURRENCY1 minus GST_AMOUNT. For example, 110
                        // and 10 give 100.00.
                        sb.Append(FormatToCsv(ValidateDataLength(string.Format("{0:0.00}", drv["CURRENCY1"].ToDouble() - drv["GST_AMOUNT"].ToDouble()), column_no, length)));
                        break;
                    case "VENDORACCOUNT":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["EMPCODE"].ToString().Trim(), column_no, length)));
                        break;
                    case "TAXCODE":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["STRING1"].ToString().Trim(), column_no, length)));
                        break;
                    case "COSTCENTER":
                        // An unmapped cost centre writes an empty field.
                        sb.Append(FormatToCsv(ValidateDataLength(GetCostCentreMapCode(drv["COST_CENTRE"].ToString().Trim()), column_no, length)));
                        break;
                    case "INTERNALORDER":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["STRING6"].ToString().Trim(), column_no, length)));
                        break;
                    case "CHANNEL":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["STRING10"].ToString().Trim(), column_no, length)));
                        break;
                    case "MATERIALGROUPPROMO":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["STRING7"].ToString().Trim(), column_no, length)));
                        break;
                    case "TEXT2":
                        sb.Append(FormatToCsv(ValidateDataLength(drv["REMARK"].ToString().Trim(), column_no, length)));
                        break;
                    case "ASSIGNMENT2":
                        // Period must start with four year digits and then two month digits. The
                        // value is the abbreviated month name and two-digit year, joined by an
                        // apostrophe in place of the space.
                        string sMonthYear = new DateTime(Period.Substring(0, 4).ToInt(), Period.Substring(4, 2).ToInt(), 1).ToString("MMM yy").Replace(" ", "'");
                        sb.Append(FormatToCsv(ValidateDataLength(sMonthYear, column_no, length)));
                        break;
                    case "TAXBASEAMOUNT":
                        sb.Append(FormatToCsv(ValidateDataLength(string.Format("{0:0.00}", drv["GST_AMOUNT"].ToDouble()), column_no, length)));
                        break;
                    case "MATERIALNUMBER":
                    case "CUSTOMER":
                    case "OUTLET":
                    case "MATERIALGROUP":
                    case "UNITPACKSIZE":
                    case "PACKSIZEPROMO":
                        // These columns are always written as empty fields.
                        sb.Append(FormatToCsv(ValidateDataLength("", column_no, length)));
                        break;
                }
            }
            // Each row ends its own line.
            sb.Append(Environment.NewLine);
        }

        /// <summary>
        /// Cuts sData to iLength characters only when the start index and length are positive and
        /// the length is not 999. Otherwise the value is returned whole.
        /// </summary>
        private string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0 && iLength != 999)
            {
                if (sData.Length > iLength)
                {
                    return sData.Substring(0, iLength);
                }
            }
            return sData;
        }

        /// <summary>
        /// Commas inside a value are removed rather than quoted, so each value stays one CSV cell.
        /// </summary>
        private string FormatToCsv(string str)
        {
            return str.Replace(",", "") + ",";
        }

        /// <summary>
        /// Returns sField from the first mapping row that matches the claim code and, when a
        /// subcode is given, that subcode as well. An empty subcode matches any subcode. It returns
        /// empty when the code is empty or nothing matches.
        /// </summary>
        private string GetAccountCode(string sClaimCode, string sSubCode, string sField)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                string filter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    filter += " AND SUBCODE = '" + sSubCode + "'";
                }

                DataView dv = new DataView(_ds.Tables[AccCodeTableName]) { RowFilter = filter };
                if (dv.Count > 0)
                {
                    return dv[0].Row[sField].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps a cost centre through the CODE column to its MAPCODE. Empty or unmatched input
        /// gives an empty string.
        /// </summary>
        private string GetCostCentreMapCode(string sCostCentre)
        {
            if(!string.IsNullOrEmpty(sCostCentre))
            {
                string filter = "CODE='" + sCostCentre + "'";
                DataView dv = new DataView(_ds.Tables[CstCtrTableName]) {RowFilter = filter};
                if (dv.Count > 0)
                {
                    return dv[0].Row["MAPCODE"].ToString().Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Builds text from the employee name and the claim month, where the month is the
        /// abbreviated month and two-digit year joined by an apostrophe. i = 1 gives the name, a
        /// space and the month. i = 2 gives the name, a hyphen, the month and " STAFF EXP CLAIM".
        /// Both results are upper-cased, and any other i gives an empty string.
        /// </summary>
        private string GetText(DataRowView drv, int i)
        {
            string sDate = drv["MEDICAL_DATE"].ToDateTime().ToString("MMM yy").Replace(" ", "'");
            string emp_name = drv["EMP_NAME"].ToString().Trim();
            switch (i)
            {
                case 1:
                    return (emp_name + " " + sDate).ToUpper();
                case 2:
                    return (emp_name + "-" + sDate + " STAFF EXP CLAIM").ToUpper();
            }
            return "";
        }
    }
}
