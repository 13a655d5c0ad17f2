/*
 * Builds a claim detail workbook from an Excel template. CreateReport picks a company-specific or
 * default template. LoadData queries claim rows, appending travel rows when enabled, and then
 * approval data. Helpers add a filtered ClaimType table and a TableColumn table that lists, for
 * each claim template code, the field codes and headers to show. All tables are end-trimmed and
 * handed to FlexCel with header values and three user functions; during the run GetDataImp looks
 * up one REPORTCLAIM cell per call by medical code and record id, and FormatImp rounds or formats
 * the value it is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Core;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Report
{
    /// <summary>
    ///     Template Detail claim report
    /// </summary>
    [ClaimReportAttr("template_detail")]
    public class TemplateDetailReport : ReportBase
    {
        /// <summary>
        ///     Template Detail claim report
        /// </summary>
        /// <param name="sReportType">report type</param>
        /// <param name="sReportCat">report category</param>
        public TemplateDetailReport(String sReportType, String sReportCat)
        {
            // A non-empty report type leads to the Trim on sReportCat, so sReportCat must not be
            // null then; when either check fails TemplateFileName stays unset and CreateReport
            // reports an invalid template path.
            if (!String.IsNullOrEmpty(sReportType) && !string.IsNullOrEmpty(sReportCat.Trim()))
            {
                // The {0} placeholder is filled in CreateReport with the company code plus an
                // underscore, or with nothing for the shared template.
                this.TemplateFileName = "./Template/{0}ClaimReport_Emp_detail.xls";
            }
        }

        /// <summary>
        ///     Load Data
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="rpt"></param>
        /// <returns></returns>
        protected override DataSet LoadData(ref DbConnect dbConn, IClaimRpt rpt)
        {
            var reportAdapter = new ClaimReportAdapter();
            var resultDs = reportAdapter.GetClaimReport(ref dbConn, rpt);
            var dtResult = resultDs.Tables["REPORTCLAIM"];
            // Removing and re-adding REPORTCLAIM moves it to the end of the DataSet's table list;
            // dtResult still refers to the same table object, which CopyData appends to and the
            // REC_ID list below reads.
            resultDs.Tables.Remove("REPORTCLAIM");
            resultDs.Tables.Add(dtResult);

            // With travel requests enabled, the adapter is switched to the travel transaction
            // table with the travel-report flag set, and CopyData then appends the DTREPORTCLAIM
            // rows found in resultDs to REPORTCLAIM, so travel claims sit alongside ordinary ones.
            if (rpt.IsEnabledTravelRequest)
            {
                rpt.IsQueryTravelRequestReport = true;
                reportAdapter.TableName = "CLM_TRAVEL_TRX";
                reportAdapter.GetClaimReport(ref dbConn, rpt);
                CopyData(resultDs);
            }

            reportAdapter.GetCodeDesc(ref dbConn, rpt);
            reportAdapter.GetFamily(ref dbConn, rpt);
            // REC_IDs are read after CopyData may have appended travel rows, so those records are
            // included in the approval query too.
            var result = (from r in dtResult.AsEnumerable() select r.Field<String>("REC_ID")).ToList();
            // Quotes each id and joins them with commas: REC_IDs A1 and B2 give 'A1','B2'; with no
            // rows the list is the single empty literal ''.
            var transId = "'" + String.Join("','", result) + "'";
            // resultDs is replaced by the set GetTransApproval returns; RoundValue needs
            // REPORTCLAIM in it, and CreateReport and GetDataImp read REPORTCLAIM and
            // TRANSAPPROVAL from it.
            resultDs = reportAdapter.GetTransApproval(ref dbConn, rpt, transId);
            RoundValue(ref resultDs);
            return resultDs;
        }

        /// <summary>
        ///     Create Report
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="rpt"></param>
        /// <returns></returns>
        protected override ExcelFile CreateReport(ref DbConnect dbConn, IClaimRpt rpt)
        {
            var xls = new XlsFile(true);
            if (!String.IsNullOrEmpty(TemplateFileName))
            {
                // The company-prefixed template is tried first, e.g. company code ABC gives
                // ./Template/ABC_ClaimReport_Emp_detail.xls; any exception from Open falls back to
                // ./Template/ClaimReport_Emp_detail.xls, whose own failure is not caught here.
                try
                {
                    var newTemplatePath = String.Format(TemplateFileName, LoginCompanyCode + "_");
                    xls.Open(HttpContext.Current.Server.MapPath(newTemplatePath));
                }
                catch
                {
                    var newTemplatePath = String.Format(TemplateFileName, "");
                    xls.Open(HttpContext.Current.Server.MapPath(newTemplatePath));
                }
                try
                {
                    using (var eClf = new FlexCelReport())
                    {
                        // Order matters: LoadData builds the main set, then the ClaimType and
                        // TableColumn tables are added to it, and only then is everything trimmed
                        // and registered with FlexCel.
                        var ds = LoadData(ref dbConn, rpt);

                        GetClaimTypeTable(ref dbConn, ref ds, rpt);
                        
                        AddTableColumn(dbConn, ref ds, this.ReportType);
                        if (ds != null)
                        {
                            // Trimming after all tables exist means ClaimType and TableColumn
                            // values are end-trimmed as well.
                            TrimDt(ref ds);
                            eClf.AddTable(ds);
                        }

                        eClf.SetValue("CompanyName", GetCompany(ref dbConn));
                        eClf.SetValue("ReportName", ReportName);
                        eClf.SetValue("DateNow", DateTime.Now.ToString("dd-MMM-yyyy"));
                        // QueryDate defaults to the range in dd-MMM-yyyy To dd-MMM-yyyy form; when
                        // a specific period is chosen it becomes the login year's digits followed
                        // directly by the period text, e.g. the year then P1 with no separator.
                        var queryDate = DateFrom.ToString("dd-MMM-yyyy") + " To " + DateTo.ToString("dd-MMM-yyyy");
                        if (!string.IsNullOrEmpty(PeriodToTransfer) && PeriodToTransfer != "All")
                        {
                            queryDate = rpt.dtLogin.Year + PeriodToTransfer;
                        }
                        eClf.SetValue("QueryDate", queryDate);
                        eClf.SetValue("DepartmentTitle", GetReportTitle());
                        eClf.SetValue("SortBy", SortBy);
                        // GetDataImp receives ds itself, so its lookups see the trimmed and
                        // rounded REPORTCLAIM rows and TRANSAPPROVAL; its constructor also queries
                        // sub-claims on the open connection before Run.
                        eClf.SetUserFunction("GetDataImp", new GetDataImp(ref dbConn, ds));
                        eClf.SetUserFunction("FormatImp", new FormatImp());
                        eClf.SetUserFunction("TrimEnd", new TrimEndImp());
                        eClf.Run(xls);
                        // The connection is released only after Run has finished evaluating the
                        // user functions; returning inside the using block still disposes the
                        // FlexCelReport.
                        dbConn.Dispose();
                        return xls;
                    }
                }
                catch (Exception ex)
                {
                    // Failures while loading or running are logged with message and inner
                    // exception, and the method then returns null.
                    Helper.Log(ex.Message + " " + ex.InnerException);
                }
            }
            else
            {
                // Reached when the constructor conditions left TemplateFileName unset.
                ErrorMsg = "Invalid file path for template!";
            }
            return null;
        }

        /// <summary>
        ///     Get claimType Table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dataSet"></param>
        /// <param name="rpt"></param>
        public void GetClaimTypeTable(ref DbConnect dbConn, ref DataSet dataSet, IClaimRpt rpt)
        {
            var dataManager = new DropDownListDataManager();
            var data = dataManager.GetDropDownListCat(ref dbConn, "MED", string.Empty);
            // A blank code or ALL in any case keeps every entry; ClaimCode must not be null
            // because it is trimmed before the check.
            if (!String.IsNullOrEmpty(rpt.ClaimCode.Trim()) && !rpt.ClaimCode.EqualsIgnoreCase("ALL"))
            {
                // Each comma-separated code is quoted: if ToReplace leaves A,B unchanged the
                // filter becomes ID in ('A','B').
                data.RowFilter = "ID in ('" + string.Join("','", rpt.ClaimCode.ToReplace().Split(',')) + "')\n";
            }
            
            // ToTable copies only the rows passing the filter into a new table, so renaming it
            // below leaves the source list untouched.
            var dataTable = data.ToTable();
            dataTable.TableName = "ClaimType";
            // The first column is renamed MEDICAL_CODE, the name GetDataImp filters REPORTCLAIM
            // rows on.
            dataTable.Columns[0].ColumnName = "MEDICAL_CODE";
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        ///     Trim for strings
        /// </summary>
        /// <param name="ds"></param>
        public static void TrimDt(ref DataSet ds)
        {
            // ds must not be null; every table, row and cell is visited.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                DataTable dt = ds.Tables[i];
                if (dt != null)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            // Only String columns are end-trimmed, leading spaces stay; a DBNull
                            // cell in such a column becomes an empty string, since
                            // DBNull.ToString() returns one.
                            if (dt.Columns[k].DataType == Type.GetType("System.String"))
                            {
                                dt.Rows[j][k] = dt.Rows[j][k].ToString().TrimEnd();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Add Table column
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="ds"></param>
        /// <param name="reportType"></param>
        public static void AddTableColumn(DbConnect dbConn, ref DataSet ds, ReportType reportType)
        {
            // An unopened connection is opened from the session's DbToken, so this needs a current
            // HTTP context with that session entry.
            if (dbConn.dbConn == null)
            {
                dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            }
            var tableColumn = GetTableColumn();
            var tempHelper = new TemplateHelper();
            // Each row supplies CODE and TEMPLATE_FILE; a null result skips the whole step and no
            // TableColumn table is added.
            var templateTable = tempHelper.GetAllTemplateCode(ref dbConn);
            if (templateTable != null)
            {
                for (int i = 0; i < templateTable.Rows.Count; i++)
                {
                    DataSet dsXml = null;
                    // A template's field layout is read from the XML folder beside the eClaim path
                    // as TEMPLATE_FILE.xml; a missing file leaves dsXml null and the template adds
                    // no rows.
                    var clmTemplateXml = PathHelper.eClaimServerMapPath + "/../XML/" +
                                         templateTable.Rows[i]["TEMPLATE_FILE"].ToString().Trim() + ".xml";
                    if (new System.IO.FileInfo(clmTemplateXml).Exists)
                    {
                        dsXml = new DataSet();
                        dsXml.ReadXml(clmTemplateXml);
                    }

                    if (dsXml != null)
                    {
                        // Only the first table of the XML file is used.
                        var dt = dsXml.Tables[0];
                        //use this to get the view order
                        dt.Columns.Add("Int_ColNum", typeof (int));
                        foreach (DataRow row in dt.Rows)
                        {
                            // A blank ColNum sorts as 99, after the numbered fields: ColNum 2,
                            // blank and 1 sort as 1, 2, then the blank one.
                            row["Int_ColNum"] = !String.IsNullOrEmpty(row["ColNum"].ToString()) ? row["ColNum"].ToInt() : 99;
                        }

                        // Only rows whose ViewFolder is the string true are kept, ordered by
                        // Int_ColNum.
                        var dv = new DataView(dt) {RowFilter = "ViewFolder ='true' ", Sort = "Int_ColNum"};

                        // A template with no visible field adds nothing; otherwise it gets, in
                        // order, TRANS_NO, CLAIM_STATUS, EMPCODE, its visible fields,
                        // APPROVAL_FLOW and PERIOD_CYCLE, each tagged with the template CODE as
                        // ClaimType.
                        if (dv.Count > 0)
                        {
                            foreach (var fieldCode in new[]{ "TRANS_NO", "CLAIM_STATUS" })
                            {
                                var rowTransNo = tableColumn.NewRow();
                                rowTransNo["ColumnName"] = fieldCode;
                                rowTransNo["ClaimType"] = templateTable.Rows[i]["CODE"].ToString().Trim();
                                switch (fieldCode)
                                {
                                    case "TRANS_NO":
                                        rowTransNo["HeaderText"] = "Trans. No";
                                        break;
                                    case "CLAIM_STATUS":
                                        rowTransNo["HeaderText"] = "Status";
                                        break;
                                }
                                tableColumn.Rows.Add(rowTransNo);
                            }

                            // EMPCODE is turned by GetDataImp into the employee name followed by
                            // the bracketed code.
                            var row2 = tableColumn.NewRow();
                            row2["ColumnName"] = "EMPCODE";
                            row2["HeaderText"] = "Employee";
                            row2["ClaimType"] = templateTable.Rows[i]["CODE"].ToString().Trim();
                            tableColumn.Rows.Add(row2);

                            for (int j = 0; j < dv.Count; j++)
                            {
                                var row = tableColumn.NewRow();
                                row["ColumnName"] = dv[j].Row["UseField"].ToString().Trim();
                                row["HeaderText"] = dv[j].Row["HeaderText"].ToString().Trim();
                                row["ClaimType"] = templateTable.Rows[i]["CODE"].ToString().Trim();
                                tableColumn.Rows.Add(row);
                            }

                            // These two codes match the dedicated APPROVAL_FLOW and PERIOD_CYCLE
                            // branches of GetDataImp.Evaluate.
                            foreach (var fieldCode in new[] { "APPROVAL_FLOW", "PERIOD_CYCLE" })
                            {
                                var rowApproval = tableColumn.NewRow();
                                rowApproval["ColumnName"] = fieldCode;
                                rowApproval["ClaimType"] = templateTable.Rows[i]["CODE"].ToString().Trim();
                                switch (fieldCode)
                                {
                                    case "APPROVAL_FLOW":
                                        rowApproval["HeaderText"] = "Name of Approvers & Date Approved";
                                        break;
                                    case "PERIOD_CYCLE":
                                        rowApproval["HeaderText"] = "Pay Period/Cycle";
                                        break;
                                }
                                tableColumn.Rows.Add(rowApproval);
                            }
                        }
                    }
                }
                // The table is added even when no template produced rows, so TableColumn exists
                // whenever templateTable is non-null.
                ds.Tables.Add(tableColumn);
            }
        }

        /// <summary>
        /// Get Table column for header.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTableColumn()
        {
            // Three string columns: the field code, its header caption and the claim template code
            // it belongs to.
            var dtTableColumn = new DataTable();
            var colTableColumn = new DataColumn("ColumnName", typeof (String));
            var colTableColumnHeader = new DataColumn("HeaderText", typeof (String));
            var colTableColumnType = new DataColumn("ClaimType", typeof (String));

            dtTableColumn.Columns.Add(colTableColumn);
            dtTableColumn.Columns.Add(colTableColumnHeader);
            dtTableColumn.Columns.Add(colTableColumnType);
            dtTableColumn.TableName = "TableColumn";
            return dtTableColumn;
        }

        /// <summary>
        /// Round value to 2 decimal places
        /// </summary>
        /// <param name="ds"></param>
        public static void RoundValue(ref DataSet ds)
        {
            // When ds is not null it must contain REPORTCLAIM; each EMPLOYER_AMOUNT is rounded to
            // two places with Math.Round's default midpoint-to-even rule, e.g. 10.4567 becomes
            // 10.46.
            if (ds != null)
            {
                foreach (DataRow dr in ds.Tables["REPORTCLAIM"].Rows)
                {
                    dr["EMPLOYER_AMOUNT"] = Math.Round(dr["EMPLOYER_AMOUNT"].ToDouble(), 2);
                }
            }
        }
        /// <summary>
        /// Copy Data
        /// </summary>
        /// <param name="ds"></param>
        protected void CopyData(DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                // Travel fields are added to REPORTCLAIM first so matching DTREPORTCLAIM columns
                // have somewhere to go.
                AddTravelColumn(ref ds);
                var dtSource = ds.Tables["DTREPORTCLAIM"];
                var dtDest = ds.Tables["REPORTCLAIM"];
                // REPORTCLAIM must exist whenever DTREPORTCLAIM has rows.
                if (dtSource != null && dtSource.Rows.Count > 0)
                {
                    foreach (DataRow drSource in dtSource.Rows)
                    {
                        var dr = dtDest.NewRow();
                        foreach (DataColumn dcolumn in dtSource.Columns)
                        {
                            // Columns are matched by name; ID is skipped, source columns absent
                            // from REPORTCLAIM are dropped, and destination cells with no source
                            // stay unset.
                            if (!dcolumn.ColumnName.Equals("ID") && dtDest.Columns.Contains(dcolumn.ColumnName))
                            {
                                dr[dcolumn.ColumnName] = drSource[dcolumn.ColumnName];
                            }
                        }
                        ds.Tables["REPORTCLAIM"].Rows.Add(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Method to add Travel Request field to Claim Table to be displayed/accepted into template
        /// </summary>
        /// <param name="ds"></param>
        public void AddTravelColumn(ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                var dt = ds.Tables["REPORTCLAIM"];
                foreach (var item in eClaimResources.GetTravelRequestField)
                {
                    // Add with only a name creates a String column, so new travel fields are text
                    // while existing columns keep their type.
                    if (!dt.Columns.Contains(item.Key)) dt.Columns.Add(item.Key);
                }
                // AcceptChanges marks every current REPORTCLAIM row as unchanged.
                dt.AcceptChanges();
            }
        }
        /// <summary>
        /// Get Data Import
        /// </summary>
        private class GetDataImp : TFlexCelUserFunction
        {
            private readonly DataSet _ds;
            /// <summary>
            /// Sub-claim codes and descriptions, loaded and trimmed once per report run and used by
            /// the SUBCODE branch.
            /// </summary>
            private readonly DataTable _dtSubClaim;

            public GetDataImp(ref DbConnect dbConn, DataSet dsParam)
            {
                _ds = dsParam;
                var subclaimAdapter = new SubClaimAdapter();
                _dtSubClaim = subclaimAdapter.GetSubClaim(ref dbConn);
                _dtSubClaim.TrimDt();
            }

            /// <summary>
            /// FlexCel passes a field code, medical code and record id, plus an optional sub-claim
            /// code; fewer than three parameters throw, and no REPORTCLAIM row matching both codes
            /// yields null.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {
                // The field code is upper-cased, so the checks and column lookups below use
                // upper-case names.
                var fieldcode = parameters[0].ToString().ToUpper().Trim();
                var medical = parameters[1].ToString().Trim();
                var recId = parameters[2].ToString().Trim();
                var subCode = parameters.Length > 3 ? parameters[3].ToString().Trim() : string.Empty;
                Object objResult = null;
                var context = "MEDICAL_CODE ='" + medical.Trim() + "' AND REC_ID = '" + recId.Trim() + "' ";
                var dr = _ds.Tables["REPORTCLAIM"].Select(context);
                // When several rows share the medical code and record id, the first one is used.
                if (dr.Length > 0)
                {
                    // Branches are tested in order with substring checks, so a code containing
                    // EMPCODE never reaches the others and one containing DATE is formatted as a
                    // date even if it also contains AMOUNT.
                    if (fieldcode.Contains("EMPCODE"))
                    {
                        objResult = dr[0]["EMP_NAME"].ToString().Trim() + " [" + dr[0]["EMPCODE"].ToString().Trim() +
                                    "]";
                    }
                    else if (fieldcode.Contains("DATE"))
                    {
                        objResult = dr[0][fieldcode].ToDateTime().ToString("dd-MMM-yyyy");
                    }
                    else if ((fieldcode.Contains("CURRENCY") && fieldcode != "CURRENCY_CODE") ||
                        (fieldcode.Contains("AMOUNT") || fieldcode.Contains("GST")))
                    {
                        // Currency, amount and GST codes round to two places; CURRENCY_CODE is
                        // excluded and falls through to the plain string case.
                        objResult = Math.Round(dr[0][fieldcode].ToDouble(), 2);
                    }
                    else if (fieldcode.Contains("EXG_RATE"))
                    {
                        // Exchange rates come back as trimmed text without rounding; FormatImp,
                        // when applied, gives them seven decimals.
                        objResult = dr[0][fieldcode].ToString().Trim();
                    }
                    else if (fieldcode == "SUBCODE")
                    {
                        // Uses the fourth parameter; with no matching CODE the result stays null.
                        DataRow[] drSubClaim = _dtSubClaim.Select("CODE = '" + subCode + "'");
                        if (drSubClaim.Length > 0)
                        {
                            objResult = drSubClaim[0]["DESC"].ToString().Trim();
                        }
                    }
                    else if (fieldcode == "APPROVAL_FLOW")
                    {
                        // A STATUS of 100 returns the fixed text ADMIN Submit without reading
                        // approvals.
                        if (dr[0]["STATUS"].ToString().Trim() == "100")
                        {
                            return "ADMIN Submit";
                        }

                        // Approval rows for the record are sorted by LEVEL; with none the result
                        // is an empty string rather than null.
                        DataRow[] drArray = _ds.Tables["TRANSAPPROVAL"].Select("REC_ID='" + recId.Trim() + "'", "LEVEL");
                        if (drArray.Count() == 0)
                        {
                            return "";
                        }

                        var sbApprovalFlow = new List<string>();
                        for (int rcount = 0; rcount < drArray.Count(); rcount++)
                        {
                            string prefix = "L{0}: {1} ({2}){3}";
                            string name;
                            string date;
                            var isStandIn = "";
                            // A filled APPROVER means that level was approved: name, code and
                            // approval date are shown, with - Stand In appended when STANDIN
                            // equals APPROVER; otherwise the supervisor is shown with Pending.
                            if (!String.IsNullOrEmpty(drArray[rcount]["APPROVER"].ToString().Trim()))
                            {
                                isStandIn = drArray[rcount]["STANDIN"].ToString().Trim() == drArray[rcount]["APPROVER"].ToString().Trim() ? " - Stand In " : "";

                                if (!String.IsNullOrEmpty(drArray[rcount]["APPROVER_NAME"].ToString().Trim()))
                                    name = drArray[rcount]["APPROVER_NAME"].ToString().Trim() + " [" + drArray[rcount]["APPROVER"].ToString().Trim() + "]";
                                else
                                    name = drArray[rcount]["APPROVER"].ToString().Trim();
                                date = drArray[rcount]["APPROVED_DATE"].ToDateTime().ToString("dd-MMM-yyyy");
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(drArray[rcount]["SUPERVISOR_NAME"].ToString().Trim()))
                                    name = drArray[rcount]["SUPERVISOR_NAME"].ToString().Trim() + " [" + drArray[rcount]["SUPERVISOR_CODE"].ToString().Trim() + "]";
                                else
                                    name = drArray[rcount]["SUPERVISOR_CODE"].ToString().Trim();
                                date = "Pending";
                            }

                            // The L number is the row's position in the sorted list, not its LEVEL
                            // value: two rows give e.g. L1: NAME [A1] (dd-MMM-yyyy) > L2: S2
                            // (Pending).
                            sbApprovalFlow.Add(string.Format(prefix, rcount + 1, name, date, isStandIn));
                        }
                        objResult = string.Join(" > ", sbApprovalFlow);
                    }
                    else if (fieldcode == "PERIOD_CYCLE")
                    {
                        // Period and cycle are joined without a separator, e.g. P01 and C1 give
                        // P01C1.
                        objResult = dr[0]["PERIOD_TO_TRANSFER"].ToString().Trim() + dr[0]["CYCLE"].ToString().Trim();
                    }
                    else
                    {
                        // Any other code reads the REPORTCLAIM column of that name, which must
                        // exist.
                        objResult = dr[0][fieldcode].ToString().Trim();
                    }
                }


                return objResult;
            }
        }
        /// <summary>
        /// Format Import
        /// </summary>
        protected class FormatImp : TFlexCelUserFunction
        {
            /// <summary>
            /// Parameter 0 is the value and parameter 1 its field code; a null or empty value, or a
            /// null code, yields null.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && parameters[1] != null && !String.IsNullOrEmpty(parameters[0].ToString()))
                {
                    var fieldCode = parameters[1].ToString().ToUpper().Trim();
                    // Same amount rule as GetDataImp: currency codes other than CURRENCY_CODE, and
                    // AMOUNT or GST codes, round to two places, e.g. 3.14159 gives 3.14.
                    if ((fieldCode.Contains("CURRENCY") && fieldCode != "CURRENCY_CODE") ||
                    (fieldCode.Contains("AMOUNT") || fieldCode.Contains("GST") || fieldCode.Equals("EMPLOYER_AMOUNT")))
                    {
                        return Math.Round(parameters[0].ToDouble(), 2);
                    }
                    if (fieldCode.ToUpperInvariant().Contains("EXG_RATE"))
                    {
                        // Exchange rates become text with exactly seven decimals and at least one
                        // integer digit, e.g. 1.5 gives 1.5000000.
                        return parameters[0].ToDouble().ToString("#0.0000000");
                    }
                    return parameters[0].ToString().Trim();
                }
                return null;
            }
        }
    }
}
