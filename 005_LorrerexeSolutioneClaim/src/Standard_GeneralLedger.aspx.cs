/*
 * Builds a general-ledger export from claim data and sends it to the browser as an Excel workbook
 * or a fixed-position text file. LoadData reads a column template, account codes, cost centres,
 * vendors, the claim rows for the selected period and their claim flows. It then lays the claims
 * out in a dtFinalData table whose columns follow the template. CreateGl feeds all these tables to
 * a FlexCel report template, where the GetDataImp user function looks cells up in dtFinalData;
 * GenerateTextFileFormat instead writes each final row into character ranges given by the
 * template. ExportGl picks the path by FileFormat and streams the result, and it reads
 * textDataLoaded only after GenerateTextFileFormat has set it.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("standard_gl")]
    public class Standard_GeneralLedger : GlBasePage
    {
        /// <summary>
        /// The connection's own template table, one row per output column with FIELD, HEADER_TEXT,
        /// TABLENAME, FORMAT and a character range. LoadData sets it and GenerateTextFileFormat
        /// reads it afterwards, so it is null until a LoadData call has reached that point.
        /// </summary>
        public DataTable dtTemplate { get; set; }

        /// <summary>
        /// Set by each GenerateTextFileFormat call to whether LoadData returned data; ExportGl
        /// checks it right after that call to decide whether a text file can be sent.
        /// </summary>
        private bool textDataLoaded;

        /// <summary>
        /// On a failed template, vendor or claim query this shows the connection error, closes the
        /// database and returns null. Otherwise it returns copies of the source tables plus
        /// dtFinalData, so the report can bind to each by name; the account code and cost centre
        /// tables are added only when they have rows.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            DataSet dsFinalDT = new DataSet();

            ClmGLTemplateAdapter glTemplateAdapter = new ClmGLTemplateAdapter();
            ClmGLTemplateAdapter.Parameter templateParam = new ClmGLTemplateAdapter.Parameter();
            if (!glTemplateAdapter.Open(ref dbConn, "dtTemplate", templateParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                this.CloseDb();
                return null;
            }

            dtTemplate = dbConn.dbDataSet.Tables["dtTemplate"];
            // A trimmed copy goes to the report, while the loops below keep reading the
            // connection's own template table.
            dsFinalDT.Tables.Add(Helper.TrimDt(dtTemplate.Copy()));

            GLAcctCodeAdapter glAccCodeAdapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter glAccCodeParam = new GLAcctCodeAdapter.Parameter();
            DataTable dtAccountCode = glAccCodeAdapter.GetGlAccCode(ref dbConn, glAccCodeParam);
            dtAccountCode.TableName = "dtAccountCode";
            if (dtAccountCode.Rows.Count > 0)
            {
                // The report gets a copy sorted by GROUP_NAME; the unsorted dtAccountCode is what
                // the per-claim filters further down use.
                DataView dv = new DataView(dtAccountCode) { Sort = "GROUP_NAME" };
                dsFinalDT.Tables.Add(Helper.TrimDt(dv.ToTable().Copy()));
            }

            Helper.TrimDt(dtAccountCode);

            GLCSTCodeSetupAdapter glCSTCodeAdapter = new GLCSTCodeSetupAdapter();
            GLCSTCodeSetupAdapter.Parameter glCSTCodeParam = new GLCSTCodeSetupAdapter.Parameter();
            DataTable dtCSTCode = glCSTCodeAdapter.GetGlcst(ref dbConn, glCSTCodeParam, EClaimSession.IgnorePrefixCode);
            dtCSTCode.TableName = "dtCostCentre";
            if (dtCSTCode.Rows.Count > 0)
            {
                dsFinalDT.Tables.Add(Helper.TrimDt(dtCSTCode.Copy()));
            }

            ClmGlEmpVendorAdapter glVendorAdapter = new ClmGlEmpVendorAdapter();
            ClmGlEmpVendorAdapter.Parameter glVendorParam = new ClmGlEmpVendorAdapter.Parameter();
            if (!glVendorAdapter.Open(ref dbConn, "dtGlVendor", glVendorParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                this.CloseDb();
                return null;
            }

            DataTable dtGlVendor = dbConn.dbDataSet.Tables["dtGlVendor"];
            dsFinalDT.Tables.Add(dtGlVendor.Copy());

            ClmStdGlAdapter stdGlAdapter = new ClmStdGlAdapter();
            ClmStdGlAdapter.Parameter stdGlParam = new ClmStdGlAdapter.Parameter()
            {
                Query = 
                {
                    LoginUser = this.LoginUser,
                    Companies = this.Companies,
                    PeriodToTransfer = this.Period,
                    Cycle = this.Cycle,
                    ApprovedDateFrom = this.StartDate,
                    ApprovedDateTo = this.EndDate,
                    SortBy = this.SortBy
                }
            };

            if (!stdGlAdapter.RetrieveGlData(ref dbConn, "dtData", stdGlParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                this.CloseDb();
                return null;
            }

            DataTable dtData = dbConn.dbDataSet.Tables["dtData"];
            dsFinalDT.Tables.Add(Helper.TrimDt(dtData.Copy()));

            // The REC_ID of every claim row, so the claim flow rows for all of them come back in
            // one call.
            List<string> recIDList = dtData.Rows.Cast<DataRow>().Select(o => o.Field<string>("REC_ID")).ToList();
            DataTable dtClaimFlows = new ClaimDataAdapter().GetClaimFlowTable(ref dbConn, recIDList);
            dsFinalDT.Tables.Add(dtClaimFlows.Copy());

            // dtFinalData gets one column per template row, named by the upper-cased FIELD, or
            // HEADER_TEXT when FIELD is blank. A name containing DATE makes a DateTime column, one
            // containing DEBIT, CREDIT, AMOUNT or CURRENCY a double column, and anything else a
            // string. For example, TOTAL_AMOUNT becomes double, but AMOUNT_DATE becomes DateTime
            // because the date test runs first. Two template rows giving the same name make
            // Columns.Add throw.
            DataTable finalData = new DataTable() { TableName = "dtFinalData" };
            foreach (DataRow drTemplate in dtTemplate.Rows)
            {
                string fieldname = drTemplate["FIELD"].ToString().ToUpper().Trim();
                Type colType = typeof(System.String);
                if (fieldname.Contains("DATE") || fieldname.Equals("MEDICAL_DATE") || fieldname.Equals("APPLY_DATE") || fieldname.Contains("CURRENT_DATE"))
                {
                    colType = typeof(DateTime);
                }
                else if (fieldname.Contains("DEBIT") || fieldname.Contains("CREDIT") || fieldname.Contains("AMOUNT") || fieldname.Contains("CURRENCY"))
                {
                    colType = typeof(double);
                }

                DataColumn col = new DataColumn(!string.IsNullOrEmpty(fieldname) ? fieldname : drTemplate["HEADER_TEXT"].ToString().Trim(), colType);
                finalData.Columns.Add(col);
            }

            // The key columns that each row and GetDataImp's filters rely on are added here
            // whenever the template does not already supply them.
            if (!finalData.Columns.Contains("EMP_NO"))
            {
                DataColumn emp_no = new DataColumn("EMP_NO", typeof(string));
                finalData.Columns.Add(emp_no);
            }

            if (!finalData.Columns.Contains("REC_ID"))
            {
                DataColumn rec_id = new DataColumn("REC_ID", typeof(string));
                finalData.Columns.Add(rec_id);
            }

            // isAddNoMedicalGL records that MEDICAL_CODE is not a template column, so each row
            // must copy it from the claim data directly; when the template lists it, the template
            // loop fills it instead.
            bool isAddNoMedicalGL = false;
            if (!Helper.GetColumnNameExisted("MEDICAL_CODE", new DataView(finalData)))
            {
                DataColumn medicalCode = new DataColumn("MEDICAL_CODE", typeof(string));
                finalData.Columns.Add(medicalCode);
                isAddNoMedicalGL = true;
            }

            if (!finalData.Columns.Contains("ACCOUNT_CODE"))
            {
                DataColumn acctCode = new DataColumn("ACCOUNT_CODE", typeof(string));
                finalData.Columns.Add(acctCode);
            }

            if (dtData.Rows.Count > 0)
            {
                // currentClaimIndex is passed to the format functions and, by ref, to
                // ProcessGroupingColumn, and is advanced once after each claim row is added.
                int currentClaimIndex = 0;
                foreach (DataRow drData in dtData.Rows)
                {
                    DataRow newRow = finalData.NewRow();
                    newRow["EMP_NO"] = drData["EMPCODE"];
                    newRow["REC_ID"] = drData["REC_ID"];
                    DataRow[] claimAdjs = null;
                    if (isAddNoMedicalGL)
                    {
                        newRow["MEDICAL_CODE"] = drData["MEDICAL_CODE"].ToString().Trim();
                    }

                    // Each template row fills one cell. When both FIELD and TABLENAME are set,
                    // OTHER routes to the account binding helper and any other table name copies
                    // the claim column of the same name as trimmed text. A row missing either
                    // value goes to the format functions with its header text and format.
                    for (int i = 0; i < this.dtTemplate.Rows.Count; i++)
                    {
                        string fieldName = this.dtTemplate.Rows[i]["FIELD"].ToString().Trim();
                        string headerText = this.dtTemplate.Rows[i]["HEADER_TEXT"].ToString().Trim();
                        string tableName = this.dtTemplate.Rows[i]["TABLENAME"].ToString().Trim();
                        string format = this.dtTemplate.Rows[i]["FORMAT"].ToString().Trim();

                        if (!string.IsNullOrEmpty(fieldName) && !string.IsNullOrEmpty(tableName))
                        {
                            if (tableName.EqualsIgnoreCase("OTHER"))
                            {
                                GeneralLedgerHelper.BindGlAccount(fieldName, drData, ref newRow, dtAccountCode, dtGlVendor, dtClaimFlows, "", "");
                            }
                            else
                            {
                                // FIELD is not upper-cased here, but DataRow lookup by name falls
                                // back to a case-insensitive match, so the upper-cased column
                                // created above is still found.
                                newRow[fieldName] = drData[fieldName].ToString().Trim();
                            }
                        }
                        else
                        {
                            GeneralLedgerHelper.ProcessFormatFunctions(newRow, fieldName, headerText, format, currentClaimIndex);
                        }

                        // Runs once per claim, after its last template cell, so the filter below
                        // sees whatever the template loop put into ACCOUNT_CODE.
                        if (i + 1 == this.dtTemplate.Rows.Count)
                        {
                            // Finds the account-code rows matching this claim; the first match's
                            // GROUP_NAME chooses the related accounts to process.
                            DataView dvGlAcc = new DataView(dtAccountCode)
                            {
                                RowFilter = GeneralLedgerHelper.GetFilterString(drData, dtAccountCode)
                            };

                            if (dvGlAcc.Count > 0)
                            {
                                string groupName = dvGlAcc[0]["GROUP_NAME"].ToString().Trim();
                                if (!string.IsNullOrEmpty(groupName))
                                {
                                    // CaseSensitive is set on the shared dtAccountCode, so it
                                    // stays in force for every later claim's filters as well.
                                    dtAccountCode.CaseSensitive = false;
                                    DataView oriGlAccodeView = new DataView(dtAccountCode);
                                    // Related accounts are those in the same group or in ALL,
                                    // minus the account already on this row. For example, group
                                    // TRAVEL with row account A1 keeps every TRAVEL and ALL
                                    // account except A1.
                                    oriGlAccodeView.RowFilter = @"(GROUP_NAME = '" + groupName + @"'
                                                       OR GROUP_NAME = 'ALL') AND ACCOUNT_CODE <> '" + newRow["ACCOUNT_CODE"] + "'";
                                    GeneralLedgerHelper.ProcessGroupingColumn(oriGlAccodeView, ref claimAdjs, finalData, drData, this.dtTemplate, dtAccountCode, dtGlVendor, dtClaimFlows, ref currentClaimIndex);
                                }
                            }

                            // Reassigning RowFilter replaces the claim-specific filter, so this
                            // pass sees every ALL account regardless of the claim, and it runs
                            // only when the first such row has a FIELD.
                            dvGlAcc.RowFilter = "GROUP_NAME='ALL'";
                            if (dvGlAcc.Count > 0 && !string.IsNullOrEmpty(dvGlAcc[0]["FIELD"].ToString().Trim()))
                            {
                                GeneralLedgerHelper.ProcessGroupingColumn(dvGlAcc, ref claimAdjs, finalData, drData, this.dtTemplate, dtAccountCode, dtGlVendor, dtClaimFlows, ref currentClaimIndex);
                            }
                        }
                    }

                    // The claim's own row is added after the grouping passes, so anything they add
                    // to finalData sits before it until the sort below.
                    finalData.Rows.Add(newRow);
                    currentClaimIndex++;
                }
            }

            // When sorting fields are configured, the table is rebuilt in that order;
            // DataView.ToTable keeps the source table name, so it is still found as dtFinalData.
            string sortingFields = GeneralLedgerHelper.GetSortingFields();
            if (!string.IsNullOrEmpty(sortingFields))
            {
                finalData = new DataView(finalData) { Sort = sortingFields }.ToTable();
            }

            dsFinalDT.Tables.Add(finalData.Copy());
            return dsFinalDT;
        }

        /// <summary>
        /// Excel output uses StdGLTrans.xls when grouping by TRANS_NO and StdGL.xls otherwise, and
        /// any other format uses StdGL.txt. The template is opened from its mapped server path,
        /// filled from LoadData's tables and returned, or null comes back when LoadData failed.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile xls = new XlsFile(true);
            string glFilePath = this.FileFormat == FileFormat.Excel
                ? (this.GroupBy == "TRANS_NO"
                    ? PathHelper.eClaimReportTemplatePath + "StdGLTrans.xls"
                    : PathHelper.eClaimReportTemplatePath + "StdGL.xls")
                : PathHelper.eClaimReportTemplatePath + "StdGL.txt";
            if (!string.IsNullOrEmpty(glFilePath))
            {
                xls.Open(System.Web.HttpContext.Current.Server.MapPath(glFilePath));
                using (FlexCelReport fcr = new FlexCelReport())
                {
                    DataSet resultData = this.LoadData(ref dbConn);
                    if (resultData != null)
                    {
                        // The whole set is added so the template can name any table; GetDataImp
                        // holds the same set, so its lookups see the final rows the report runs
                        // on.
                        fcr.AddTable(resultData);
                        fcr.SetUserFunction("TrimEnd", new TrimEndImp());
                        fcr.SetUserFunction("GetDataImp", new GetDataImp(resultData));
                        fcr.Run(xls);
                        return xls;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Report user function returning one formatted value from dtFinalData. It takes seven
        /// arguments in order: field, column, format, medical code, account code, record id and
        /// employee number; fewer make the indexing throw.
        /// </summary>
        private class GetDataImp : TFlexCelUserFunction
        {
            private DataSet ds;

            public GetDataImp(DataSet dsParam)
            {
                ds = dsParam;
            }

            public override object Evaluate(object[] parameters)
            {
                // field and column are upper-cased to match the column names LoadData built, while
                // the key values are only trimmed.
                string field = parameters[0].ToString().ToUpper().Trim();
                string column = parameters[1].ToString().ToUpper().Trim();
                string format = parameters[2].ToString().Trim();
                string medicalGl = parameters[3].ToString().Trim();
                string accountCode = parameters[4].ToString().Trim();
                string recId = parameters[5].ToString().Trim();
                string empNo = parameters[6].ToString().Trim();

                // Each non-empty key among medical code, account code, employee number and record
                // id adds an equality test joined with AND. With all four empty the filter is
                // empty, Select returns every row, and the table's first row answers.
                object data = null;
                string filterStr = string.Empty;
                if (!string.IsNullOrEmpty(medicalGl.Trim()))
                {
                    filterStr = "MEDICAL_CODE ='" + medicalGl.Trim() + "'";
                }

                if (!string.IsNullOrEmpty(accountCode.Trim()))
                {
                    if (!string.IsNullOrEmpty(filterStr))
                    {
                        filterStr = filterStr + " AND ACCOUNT_CODE ='" + accountCode.Trim() + "'";
                    }
                    else
                    {
                        filterStr = "ACCOUNT_CODE ='" + accountCode.Trim() + "'";
                    }
                }

                if (!string.IsNullOrEmpty(empNo.Trim()))
                {
                    if (!string.IsNullOrEmpty(filterStr))
                    {
                        filterStr = filterStr + " AND EMP_NO ='" + empNo.Trim() + "'";
                    }
                    else
                    {
                        filterStr = "EMP_NO ='" + empNo.Trim() + "'";
                    }
                }

                if (!string.IsNullOrEmpty(recId.Trim()))
                {
                    if (!string.IsNullOrEmpty(filterStr))
                    {
                        filterStr = filterStr + " AND REC_ID ='" + recId.Trim() + "'";
                    }
                    else
                    {
                        filterStr = "REC_ID ='" + recId.Trim() + "'";
                    }
                }

                // Only the first matching row is used; with no match, or with both field and
                // column blank, the function returns null.
                DataRow[] drs = ds.Tables["dtFinalData"].Select(filterStr);
                if (drs.Length > 0)
                {
                    if (!string.IsNullOrEmpty(field.Trim()))
                    {
                        // The field's name decides its formatting, and DATE is tested first, so a
                        // name holding both DATE and AMOUNT is formatted as a date.
                        if (field.Contains("DATE"))
                        {
                            if (!string.IsNullOrEmpty(drs[0][field].ToString()))
                            {
                                DateTime dt = drs[0][field].ToDateTime();
                                // FORMAT is used as a date pattern here, with dd/MM/yyyy as the
                                // default; an empty cell yields an empty string.
                                data = dt.ToString(!string.IsNullOrEmpty(format) ? format : "dd/MM/yyyy");
                            }
                            else
                            {
                                data = string.Empty;
                            }
                        }
                        else if (field.Contains("AMOUNT") || field.Contains("GST") || field.Contains("CREDIT") || field.Contains("DEBIT"))
                        {
                            if (!string.IsNullOrEmpty(drs[0][field].ToString()))
                            {
                                // Amount-like fields are rounded to 2 places and passed through
                                // FORMAT as a composite format string, default {0:#,0.00}. For
                                // example, 1234.567 rounds to 1234.57 and prints as 1,234.57, with
                                // separators from the current culture.
                                data = string.Format(!string.IsNullOrEmpty(format) ? format : "{0:#,0.00}", Math.Round(drs[0][field].ToDouble(), 2));
                            }
                            else
                            {
                                data = string.Empty;
                            }
                        }
                        else if (field.Contains("EXG_RATE"))
                        {
                            if (!string.IsNullOrEmpty(drs[0][field].ToString()))
                            {
                                // Exchange rates keep 7 decimals, so 3.14159265 rounds to
                                // 3.1415927 and prints unchanged under the default {0:0.0000000}.
                                data = string.Format(!string.IsNullOrEmpty(format) ? format : "{0:0.0000000}", Math.Round(drs[0][field].ToDouble(), 7));
                            }
                            else
                            {
                                data = string.Empty;
                            }
                        }
                        else
                        {
                            data = drs[0][field].ToString().Trim();
                        }
                    }
                    else if (!string.IsNullOrEmpty(column))
                    {
                        data = drs[0][column].ToString().Trim();
                    }
                }

                return data;
            }
        }

        /// <summary>
        /// Builds the file in the chosen format and writes it to the current response as an
        /// attachment. The file is named GLReport_ plus today's day, abbreviated month and
        /// four-digit year, then FileExtension. It returns false without touching the response when
        /// nothing was produced.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            string contentType = this.FileFormat == FileFormat.Excel ? "application/excel" : "application/octet-stream";
            string fileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");
            MemoryStream ms = null;
            if (this.FileFormat == FileFormat.Excel)
            {
                ExcelFile xls = CreateGl(ref dbConn);
                if (xls != null)
                {
                    ms = new MemoryStream { Position = 0 };
                    xls.AutofitCol(1, 7, false, float.Parse("1.3"));
                    xls.Save(ms);
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // textDataLoaded is false when LoadData failed, and then no file is sent; a
                // successful load with no rows still sends an empty file.
                GenerateTextFileFormat(ref dbConn, ref sb);
                if (textDataLoaded)
                {
                    // Encoding.Default is the system's ANSI code page on .NET Framework, so the
                    // bytes depend on the server's settings.
                    ms = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
                }
            }

            if (ms == null)
            {
                return false;
            }

            System.Web.HttpContext.Current.Response.Clear();
            // The fileDownloadToken cookie carries TokenValue back along with the file.
            System.Web.HttpContext.Current.Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", this.TokenValue));
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + this.FileExtension);
            System.Web.HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString());
            System.Web.HttpContext.Current.Response.ContentType = contentType;
            System.Web.HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            System.Web.HttpContext.Current.Response.End();
            ms.Close();

            return true;
        }

        /// <summary>
        /// Writes dtFinalData as fixed-position text, one line per row, with newlines between rows
        /// and none after the last. GetText places each template field between its CHAR_FROM_INDEX
        /// and CHAR_TO_INDEX. This method calls LoadData itself and then reads the dtTemplate that
        /// call set.
        /// </summary>
        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            DataSet ds = LoadData(ref dbConn);
            textDataLoaded = ds != null;
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables["dtFinalData"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append(Environment.NewLine);
                        }

                        foreach (DataRow dr in dtTemplate.Rows)
                        {
                            string fieldName = dr["FIELD"].ToString().Trim();
                            // The column name follows the same rule as LoadData, with FIELD
                            // falling back to HEADER_TEXT, and the case-insensitive name lookup
                            // finds the upper-cased column.
                            fieldName = string.IsNullOrEmpty(fieldName) ? dr["HEADER_TEXT"].ToString().Trim() : fieldName;
                            if (!string.IsNullOrEmpty(fieldName))
                            {
                                string fieldDataFormat = dr["FORMAT"].ToString().Trim();
                                string fieldData = dt.Rows[i][fieldName].ToString().Trim();
                                // Only cells holding an actual DateTime are reformatted with
                                // FORMAT; an empty date cell holds DBNull and stays an empty
                                // string, and other types keep their default text.
                                if (Type.GetTypeCode(dt.Rows[i][fieldName].GetType()) == TypeCode.DateTime && !string.IsNullOrEmpty(fieldDataFormat))
                                {
                                    fieldData = ((object)fieldData).ToDateTime().ToString(fieldDataFormat);
                                }

                                int fieldFrom = dr["CHAR_FROM_INDEX"].ToInt();
                                int fieldTo = dr["CHAR_TO_INDEX"].ToInt();
                                GetText(ref sb, fieldData, fieldFrom, fieldTo);
                            }
                        }
                    }
                }
            }
        }
    }
}
