/*
 * Produces the travel request workbook. The constructor picks the detail or summary template from
 * the report category, and LoadData queries travel request details and travel transactions through
 * one adapter. CreateReport opens the template, adds a TableColumn table of field codes per travel
 * template, trims all tables and runs FlexCel with header values and three user functions. During
 * the run GetDataImp resolves one REPORTCLAIM cell per call by medical code and record id, and
 * FormatImp rounds amounts and formats exchange rates.
 */
using System;
using System.Data;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Core;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using System.Linq;

namespace Lorrerex.eSolution.eClaim.Report
{
    /// <summary>
    ///     Travel request report.
    /// </summary>
    [ClaimReportAttr("travel_req")]
    public class TravelRequestReport : ReportBase
    {
        /// <summary>
        ///     Travel Request Report
        /// </summary>
        /// <param name="sReportType">report type</param>
        /// <param name="sReportCat">report category</param>
        public TravelRequestReport(String sReportType, String sReportCat)
        {
            // sReportCat must not be null; Detail, matched exactly after trimming, selects the
            // detail template, any other non-blank category the summary one, and a blank category
            // leaves TemplateFileName unset.
            if (!string.IsNullOrEmpty(sReportCat.Trim()))
            {
                this.TemplateFileName = sReportCat.Trim() == "Detail"
                    ? "./Template/TravelRequest_Detail.xls"
                    : "./Template/TravelRequest_Summary.xls";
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
            // The first call runs on CLM_TRAVEL_REQ_DETAIL with IsQueryTravelRequestReport as
            // passed in; the second runs on CLM_TRAVEL_TRX with it set to true.
            var reportAdapter = new ClaimReportAdapter{TableName = "CLM_TRAVEL_REQ_DETAIL"};
            reportAdapter.GetTravelRequest(ref dbConn, rpt);
            rpt.IsQueryTravelRequestReport = true;
            reportAdapter.TableName = "CLM_TRAVEL_TRX";
            reportAdapter.GetTravelRequest(ref dbConn, rpt);
            reportAdapter.GetCodeDesc(ref dbConn, rpt);
            // Only GetFamily's DataSet is returned and rounded, so it must contain REPORTCLAIM.
            var resultDs = reportAdapter.GetFamily(ref dbConn, rpt);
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
            var fileName = TemplateFileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The path has no placeholder and no fallback, and Open sits outside the try, so a
                // missing template throws to the caller instead of being logged.
                xls.Open(HttpContext.Current.Server.MapPath(fileName));
                try
                {
                    using (var eClf = new FlexCelReport())
                    {
                        // LoadData runs first, then the column table is added and everything is
                        // trimmed, so each table handed to FlexCel is end-trimmed.
                        var ds = LoadData(ref dbConn, rpt);

                        GetClaimTypeTable(ref dbConn, ref ds);
                        AddTableColumn(DbConn, ref ds);
                        if (ds != null)
                        {
                            TrimDt(ref ds);
                            eClf.AddTable(ds);
                        }

                        eClf.SetValue("CompanyName", GetCompany(ref dbConn));
                        eClf.SetValue("ReportName", ReportName);
                        eClf.SetValue("DateNow", DateTime.Now.ToString("dd-MMM-yyyy"));
                        // Defaults to the dd-MMM-yyyy To dd-MMM-yyyy range; a specific period
                        // gives the login year's digits followed directly by the period text.
                        var queryDate = DateFrom.ToString("dd-MMM-yyyy") + " To " + DateTo.ToString("dd-MMM-yyyy");
                        if (!string.IsNullOrEmpty(PeriodToTransfer) && PeriodToTransfer != "All")
                        {
                            queryDate = rpt.dtLogin.Year +  PeriodToTransfer;
                        }
                        eClf.SetValue("QueryDate", queryDate);
                        // GetDataImp keeps ds for its lookups and loads sub-claims when
                        // constructed, before Run.
                        eClf.SetUserFunction("GetDataImp", new GetDataImp(ref dbConn, ds));
                        eClf.SetUserFunction("FormatImp", new FormatImp());
                        eClf.SetUserFunction("TrimEnd", new TrimEndImp());
                        eClf.SetValue("DepartmentTitle", GetReportTitle());
                        eClf.Run(xls);
                        DbConn.Dispose();
                        return xls;
                    }
                }
                catch (Exception ex)
                {
                    // Failures while loading or running are logged and null is returned.
                    Helper.Log(ex.Message + " " + ex.InnerException);
                }
            }
            else
            {
                // Reached when a blank category left TemplateFileName unset.
                ErrorMsg = "Invalid file path for template!";
            }
            return null;
        }

        /// <summary>
        ///     Get claimType Table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dataSet"></param>
        public void GetClaimTypeTable(ref DbConnect dbConn, ref DataSet dataSet)
        {
            var dataManager = new DropDownListDataManager();
            var data = dataManager.GetDropDownListCat(ref dbConn, "MED", string.Empty);
            // data.Table is the view's source table itself, so both renames change that table
            // directly.
            var dataTable = data.Table;
            dataTable.TableName = "ClaimType";
            dataTable.Columns[0].ColumnName = "MEDICAL_CODE";
        }

        /// <summary>
        ///     Trim for strings
        /// </summary>
        /// <param name="ds"></param>
        public static void TrimDt(ref DataSet ds)
        {
            // Same trimming as the claim detail report: ds must not be null, only String columns
            // are end-trimmed, and DBNull cells there become empty strings.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                DataTable dt = ds.Tables[i];
                if (dt != null)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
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
        public static void AddTableColumn(DbConnect dbConn, ref DataSet ds)
        {
            // An unopened connection is opened from the session's DbToken, so a current HTTP
            // context with that entry is required.
            if (dbConn.dbConn == null)
            {
                dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            }
            var tableColumn = GetTableColumn();
            var tempHelper = new TemplateHelper();
            // Travel template codes are used here; a null result skips the loop and no TableColumn
            // table is added.
            var templateTable = tempHelper.GetTravelTemplateCode(ref dbConn);
            if (templateTable != null)
            {
                for (int i = 0; i < templateTable.Rows.Count; i++)
                {
                    DataSet dsXml = null;
                    var clmTemplateXml = PathHelper.eClaimServerMapPath + "/../XML/" +
                                         templateTable.Rows[i]["TEMPLATE_FILE"].ToString().Trim() + ".xml";
                    // A template whose XML layout file is missing contributes no rows.
                    if (new System.IO.FileInfo(clmTemplateXml).Exists)
                    {
                        dsXml = new DataSet();
                        dsXml.ReadXml(clmTemplateXml);
                    }

                    if (dsXml != null)
                    {
                        var dt = dsXml.Tables[0];
                        //use this to get the view order
                        dt.Columns.Add("Int_ColNum", typeof (int));
                        foreach (DataRow row in dt.Rows)
                        {
                            // Blank ColNum sorts as 99, after the numbered fields.
                            row["Int_ColNum"] = !String.IsNullOrEmpty(row["ColNum"].ToString()) ? row["ColNum"].ToInt() : 99;
                        }

                        var dv = new DataView(dt) {RowFilter = "ViewFolder ='true' ", Sort = "Int_ColNum"};

                        // Each template with a visible field gets EMPCODE followed by its visible
                        // fields in ColNum order, tagged with the template CODE; no transaction
                        // number, status, approval or period rows are added here.
                        if (dv.Count > 0)
                        {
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
                        }
                    }
                }
                // Added even when empty, so TableColumn exists whenever templateTable is non-null.
                ds.Tables.Add(tableColumn);
            }
        }

        /// <summary>
        /// Get Table column for header.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTableColumn()
        {
            // Three string columns: field code, header caption and owning template code.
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
            // two places, e.g. 7.126 gives 7.13.
            if (ds != null)
            {
                int rcount = 0;
                foreach (DataRow dr in ds.Tables["REPORTCLAIM"].Rows)
                {
                    dr["EMPLOYER_AMOUNT"] = Math.Round(dr["EMPLOYER_AMOUNT"].ToDouble(), 2);
                    rcount++;
                }
            }
        }
        /// <summary>
        /// Get Data Import
        /// </summary>
        private class GetDataImp : TFlexCelUserFunction
        {
            private readonly DataSet _ds;

            /// <summary>
            /// Sub-claim codes and descriptions, loaded and trimmed once per run for the SUBCODE
            /// branch.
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
            /// Same lookup as the claim detail report's GetDataImp with fewer branches: no matching
            /// row returns null, and a code such as APPROVAL_FLOW falls to the last case, needing a
            /// REPORTCLAIM column of that name.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {

                // Upper-casing makes the checks and column lookups use upper-case names.
                var fieldcode = parameters[0].ToString().ToUpper().Trim();
                var medical = parameters[1].ToString().Trim();
                var recId = parameters[2].ToString().Trim();
                var subCode = parameters.Length > 3 ? parameters[3].ToString().Trim() : string.Empty;
                Object objResult = null;
                var context = "MEDICAL_CODE ='" + medical.Trim() + "' AND REC_ID = '" + recId.Trim() + "' ";
                var dr = _ds.Tables["REPORTCLAIM"].Select(context);
                if (dr.Length > 0)
                {
                    // Substring checks run in order, so EMPCODE wins over DATE, and DATE over the
                    // amount rule.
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
                        // Amount-like codes round to two places; CURRENCY_CODE falls through to
                        // the plain string case.
                        objResult = Math.Round(dr[0][fieldcode].ToDouble(), 2);
                    }
                    else if (fieldcode.Contains("EXG_RATE"))
                    {
                        // Exchange rates stay unrounded text here.
                        objResult = dr[0][fieldcode].ToString().Trim();
                    }
                    else if (fieldcode == "SUBCODE")
                    {
                        // Uses the optional fourth parameter; with no matching CODE the result
                        // stays null.
                        DataRow[] drSubClaim = _dtSubClaim.Select("CODE = '" + subCode + "'");
                        if (drSubClaim.Length > 0)
                        {
                            objResult = drSubClaim[0]["DESC"].ToString().Trim();
                        }
                    }
                    else
                    {
                        // Reads the REPORTCLAIM column named by the field code, which must exist.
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
            public override object Evaluate(object[] parameters)
            {
                // Parameter 0 is the value and parameter 1 its field code; a null or empty value,
                // or a null code, yields null.
                if (parameters[0] != null && parameters[1] != null && !String.IsNullOrEmpty(parameters[0].ToString()))
                {
                    var fieldCode = parameters[1].ToString().ToUpper().Trim();
                    if ((fieldCode.Contains("CURRENCY") && fieldCode != "CURRENCY_CODE") ||
                    (fieldCode.Contains("AMOUNT") || fieldCode.Contains("GST") || fieldCode.Equals("EMPLOYER_AMOUNT")))
                    {
                        // Amount-like codes round to two places, e.g. 2.675 becomes 2.67 or 2.68
                        // depending on its binary value.
                        return Math.Round(parameters[0].ToDouble(), 2);
                    }
                    if (fieldCode.ToUpperInvariant().Contains("EXG_RATE"))
                    {
                        // Exchange rates become text with seven decimals, e.g. 0.25 gives
                        // 0.2500000.
                        return parameters[0].ToDouble().ToString("#0.0000000");
                    }
                    return parameters[0].ToString().Trim();
                }
                return null;
            }
        }
    }
}
