/*
 * Produces the entitlement claim Excel report: claim rows per claim type, optionally merged with
 * travel-request rows, plus a year-to-date entitlement table per employee. CreateReport opens the
 * template, then LoadData, GetClaimTypeTable and AddTableColumn each add tables (REPORTCLAIM,
 * ENTITLEMENT, ClaimType, TableColumn) to one DataSet, which is trimmed and passed whole to
 * FlexCelReport. Template cells read individual claim values back through the GetDataImp and
 * FormatImp user functions, keyed by claim code, record id and column name. All loaders share the
 * caller's DbConnect, which is disposed once the report has run.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Report;
using System.Linq;

namespace Lorrerex.eSolution.eClaim.Report
{


    [ClaimReportAttr("entitlement_claim")]
    public class EntitlementClaimReport : ReportBase
    {
        #region Methods

        public EntitlementClaimReport(string sReportType, string sReportCat)
        {
            TemplateFileName = @"./Template/ClaimEntitlementDetails.xls";
        }

        protected override DataSet LoadData(ref DbConnect DbConn, IClaimRpt rpt)
        {
            DataSet dsReport = new DataSet();
            ClaimReportAdapter adapter = new ClaimReportAdapter();

            dsReport = adapter.GetClaimReport(ref DbConn, rpt);

            // Removing and re-adding REPORTCLAIM moves it to the end of the DataSet's table
            // collection; its rows and columns are unchanged.
            if (this.ReportType == ReportType.EntitlementClaimReport)
            {
                DataTable dtMain1 = dsReport.Tables["REPORTCLAIM"];
                dsReport.Tables.Remove("REPORTCLAIM");
                dsReport.Tables.Add(dtMain1);
            }

            // With travel requests enabled, the adapter is queried a second time against
            // CLM_TRAVEL_TRX with the travel-report flag set. CopyData then appends DTREPORTCLAIM
            // rows into REPORTCLAIM. The flag stays set on rpt for the rest of the run.
            if (rpt.IsEnabledTravelRequest)
            {
                rpt.IsQueryTravelRequestReport = true;
                adapter.TableName = "CLM_TRAVEL_TRX";
                adapter.GetClaimReport(ref DbConn, rpt);
                CopyData(dsReport);
            }

            adapter.GetCodeDesc(ref DbConn, rpt);
            // dsReport is replaced by the DataSet that GetFamily returns, and every later step
            // reads REPORTCLAIM from that object.
            dsReport = adapter.GetFamily(ref DbConn, rpt);

            DataView dvEntitlement = new DataView(dsReport.Tables["REPORTCLAIM"]);
            // ToTable with distinct set yields each EMPCODE/EMP_NAME pair once, so entitlement is
            // fetched once per employee however many claims that employee has.
            DataTable dtDistinct = dvEntitlement.ToTable(true, "EMPCODE", "EMP_NAME");

            if (dtDistinct.Rows.Count > 0)
            {
                YtdEntitlementAdapter ytdEntitlementAdapter = new YtdEntitlementAdapter();
                DataTable dt = ytdEntitlementAdapter.GetEntitlementTemplate(true, false);
                dt.TableName = "ENTITLEMENT";
                foreach (DataRow row in dtDistinct.Rows)
                {
                    // Entitlement is computed as of 1 January of the requested entitlement year;
                    // the remaining switches are copied from the session.
                    var param = new YtdEntitlementAdapter.Parameter
                    {
                        Query =
                        {
                            EmpNo = row["EMPCODE"].ToString().Trim(),
                            EmpName = row["EMP_NAME"].ToString().Trim(),
                            LoginDate = new DateTime(rpt.iEntitlementYear,1,1),
                            IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement,
                            IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment,
                            IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken,
                            CompanyName = LoginSession.Company,
                            EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt,
                            FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth,
                            IgnorePrefixText = EClaimSession.IgnorePrefixCode,
                            AppendEmployeeCol = true,
                            EntitlementYear = rpt.iEntitlementYear,
                            SlfFlexSyGrt10 = EClaimSession.SlfFlexSyGrt10,
                            SlfFlexSyLesser10 = EClaimSession.SlfFlexSyLesser10,
                            SlfHlscAgeGrt40 = EClaimSession.SlfHlscAgeGrt40,
                            SlfHlscAgeLesser40 = EClaimSession.SlfHlscAgeLesser40,
                            BlockYearDateType = EClaimSession.BlockYearDateType
                        }
                    };

                    DataTable table = ytdEntitlementAdapter.GetEntitlement(ref DbConn, param);

                    // Employees with no entitlement rows add nothing. Rows for the others are
                    // appended to the shared ENTITLEMENT table.
                    if (table != null && table.Rows.Count > 0)
                    {
                        ImportRow(dt, table);
                    }
                }

                // Once every employee has been gathered, ENTITLEMENT is passed by ref to
                // ReGenerateTable together with a second template built with its second flag set
                // to true.
                DataTable clone = ytdEntitlementAdapter.GetEntitlementTemplate(true, true);
                ytdEntitlementAdapter.ReGenerateTable(ref dt, clone);

                // ENTITLEMENT is added only when REPORTCLAIM has at least one employee.
                dsReport.Tables.Add(dt);
            }
            RoundValue(ref dsReport);
            return dsReport;
        }

        protected override ExcelFile CreateReport(ref DbConnect DbConn, IClaimRpt rpt)
        {
            XlsFile xls = new XlsFile(true);
            if (!string.IsNullOrEmpty(TemplateFileName))
            {
                try
                {
                    // Tries a company-specific template first by putting the login company code
                    // and an underscore into any {0} placeholder of TemplateFileName.
                    string templateFileInDb = String.Format(TemplateFileName, LoginCompanyCode + "_");

                    xls.Open((System.Web.HttpContext.Current.Server.MapPath(templateFileInDb)));
                }
                catch
                {
                    // If opening that path throws for any reason, the path formatted with an empty
                    // string is opened instead.
                    string template = String.Format(TemplateFileName, "");
                    xls.Open((System.Web.HttpContext.Current.Server.MapPath(template)));
                }
                
                try
                {
                    using (var fd = new FlexCelReport())
                    {
                        System.Data.DataSet ds = LoadData(ref DbConn, rpt);
                        // ClaimType and TableColumn are appended to the DataSet that LoadData
                        // returned, while the connection is still open.
                        GetClaimTypeTable(ref DbConn, ref ds, rpt);

                        AddTableColumn(DbConn, ref ds);

                        if (ds != null)
                        {
                            // Trims every string column of every table, including the two tables
                            // just added.
                            TrimDt(ref ds);
                            fd.AddTable(ds);
                        }

                        fd.SetValue("CompanyName", GetCompany(ref DbConn));
                        fd.SetValue("ReportName", ReportName);
                        fd.SetValue("DateNow", DateTime.Now.ToString("dd-MMM-yyyy"));

                        // QueryDate defaults to "from To to" in dd-MMM-yyyy form. When a specific
                        // period is chosen, it becomes the login year followed directly by
                        // PeriodToTransfer, with no separator.
                        string sDate = DateFrom.ToString("dd-MMM-yyyy") + " To " + DateTo.ToString("dd-MMM-yyyy");
                        if (!string.IsNullOrEmpty(PeriodToTransfer) && PeriodToTransfer != "All")
                        {
                            sDate = rpt.dtLogin.Year + PeriodToTransfer;
                        }
                        fd.SetValue("QueryDate", sDate);
                        // GetDataImp is created after all tables are loaded, because it keeps this
                        // DataSet and loads the sub-claim table through the still-open connection.
                        fd.SetUserFunction("GetDataImp", new GetDataImp(ref DbConn, ds));
                        fd.SetUserFunction("FormatImp", new FormatImp());
                        fd.SetUserFunction("TrimEnd", new TrimEndImp());
                        fd.SetValue("DepartmentTitle", GetReportTitle());

                        fd.Run(xls);

                        DbConn.Dispose();

                        return xls;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged and the method returns null.
                    Helper.Log(ex.Message + " " + ex.InnerException);
                }
            }
            else
            {
                ErrorMsg = "Invalid file path for template!";
            }

            return null;
        }

        /// <summary>
        /// Claim types come from the MED dropdown category. When ClaimCode is neither blank nor
        /// ALL, the view keeps only IDs in the comma list, so a list of A,B (after ToReplace)
        /// becomes ID in ('A','B').
        /// </summary>
        public void GetClaimTypeTable(ref DbConnect DbConn, ref DataSet dataSet, IClaimRpt rpt)
        {
            var ddlBc = new DropDownListDataManager();
            System.Data.DataView dv = ddlBc.GetDropDownListCat(ref DbConn, "MED", string.Empty);

            if (!string.IsNullOrEmpty(rpt.ClaimCode.Trim()) && !(rpt.ClaimCode.EqualsIgnoreCase("ALL")))
            {
                dv.RowFilter = "ID in ('" + string.Join("','", rpt.ClaimCode.ToReplace().Split(',')) + "')\n";
            }


            DataTable claimType = dv.ToTable();
            claimType.TableName = "ClaimType";
            // The first column is renamed MEDICAL_CODE, the same name GetDataImp uses to match
            // REPORTCLAIM rows.
            claimType.Columns[0].ColumnName = "MEDICAL_CODE";
            dataSet.Tables.Add(claimType);
        }

        /// <summary>
        /// Trims trailing whitespace in place from every string-typed cell of every table; leading
        /// whitespace is kept. DBNull cells in string columns become empty strings, because DBNull
        /// converts to an empty string.
        /// </summary>
        public static void TrimDt(ref DataSet ds)
        {
            for (int intLoopCt = 0; intLoopCt < ds.Tables.Count; intLoopCt++)
            {
                DataTable dt = ds.Tables[intLoopCt];
                if (dt != null)
                {
                    for (int rows = 0; rows < dt.Rows.Count; rows++)
                    {
                        for (int columns = 0; columns < dt.Columns.Count; columns++)
                        {
                            if (dt.Columns[columns].DataType == System.Type.GetType("System.String"))
                            {
                                dt.Rows[rows][columns] = dt.Rows[rows][columns].ToString().TrimEnd();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds TableColumn, which lists the fields to show for each claim type. For every
        /// template code it reads the template's XML file, keeps rows whose ViewFolder is 'true',
        /// orders them by ColNum, and emits an EMPCODE/Employee row followed by one
        /// UseField/HeaderText row per visible field, all tagged with the template CODE.
        /// </summary>
        public static void AddTableColumn(DbConnect DbConn, ref DataSet ds)
        {
            // Reopens the connection from the session's DbToken when it is not open, so this
            // static helper can run on its own.
            if (DbConn.dbConn == null)
                DbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

            DataTable dtTemp = GetTableColumn();
            TemplateHelper helper = new TemplateHelper();
            DataTable dtTemplate = helper.GetAllTemplateCode(ref DbConn);

            if (dtTemplate != null)
            {
                for (int i = 0; i < dtTemplate.Rows.Count; i++)
                {
                    DataSet xmlDs = null;
                    string fullFilePath = PathHelper.eClaimServerMapPath + "/../XML/" + dtTemplate.Rows[i]["TEMPLATE_FILE"].ToString().Trim() + ".xml";
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(fullFilePath);
                    // A template whose XML file does not exist is skipped.
                    if (fileInfo.Exists)
                    {
                        xmlDs = new DataSet();
                        xmlDs.ReadXml(fullFilePath);
                    }

                    if (xmlDs != null)
                    {
                        DataTable dtXml = xmlDs.Tables[0];

                        dtXml.Columns.Add("Int_ColNum", typeof(int));

                        foreach (DataRow row in dtXml.Rows)
                        {
                            // ColNum is copied into an int column so that ordering is numeric, and
                            // a blank ColNum becomes 99 so it sorts last; e.g. ColNum values 2,
                            // blank and 1 order as 1, 2, 99.
                            row["Int_ColNum"] = (!string.IsNullOrEmpty(row["ColNum"].ToString()) ? row["ColNum"].ToInt() : 99);
                        }

                        DataView dvtemp = new DataView(dtXml)
                        {
                            RowFilter = "ViewFolder ='true' ",
                            Sort = "Int_ColNum"
                        };

                        // A template with no visible fields adds no rows at all, not even the
                        // Employee row.
                        if (dvtemp.Count > 0)
                        {
                            DataRow drTemp = dtTemp.NewRow();
                            drTemp["ColumnName"] = "EMPCODE";
                            drTemp["HeaderText"] = "Employee";
                            drTemp["ClaimType"] = dtTemplate.Rows[i]["CODE"].ToString().Trim();
                            dtTemp.Rows.Add(drTemp);

                            for (int row = 0; row < dvtemp.Count; row++)
                            {
                                DataRow tempRow = dtTemp.NewRow();
                                tempRow["ColumnName"] = dvtemp[row].Row["UseField"].ToString().Trim();
                                tempRow["HeaderText"] = dvtemp[row].Row["HeaderText"].ToString().Trim();
                                tempRow["ClaimType"] = dtTemplate.Rows[i]["CODE"].ToString().Trim();
                                dtTemp.Rows.Add(tempRow);
                            }
                        }
                    }
                }

                // TableColumn is added whenever the template list is non-null, even when no rows
                // were produced.
                ds.Tables.Add(dtTemp);
            }
        }

        /// <summary>
        /// Returns the empty three-column string schema named TableColumn, which AddTableColumn
        /// fills.
        /// </summary>
        public static System.Data.DataTable GetTableColumn()
        {
            DataTable dtTemp = new DataTable();
            DataColumn dcColumnName = new DataColumn("ColumnName", typeof(string));
            DataColumn dcHeaderText = new DataColumn("HeaderText", typeof(string));
            DataColumn dcClaimType = new DataColumn("ClaimType", typeof(string));

            dtTemp.Columns.Add(dcColumnName);
            dtTemp.Columns.Add(dcHeaderText);
            dtTemp.Columns.Add(dcClaimType);
            dtTemp.TableName = "TableColumn";

            return dtTemp;
        }

        /// <summary>
        /// Rounds EMPLOYER_AMOUNT on every REPORTCLAIM row to 2 decimals, e.g. 10.126 becomes
        /// 10.13. Math.Round on a double uses round-half-to-even for exact midpoints.
        /// </summary>
        public static void RoundValue(ref DataSet ds)
        {
            if (ds != null)
            {
                int iCt = 0;
                foreach (DataRow dr in ds.Tables["REPORTCLAIM"].Rows)
                {
                    dr["EMPLOYER_AMOUNT"] = Math.Round(dr["EMPLOYER_AMOUNT"].ToDouble(), 2);
                    iCt += 1;
                }
            }
        }

        /// <summary>
        /// AddTravelColumn runs first so that REPORTCLAIM has every travel field before rows are
        /// copied. Each DTREPORTCLAIM row becomes a new REPORTCLAIM row that copies only the
        /// columns both tables share and never ID; all other columns keep their defaults.
        /// </summary>
        protected void CopyData(DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                this.AddTravelColumn(ref ds);

                DataTable dtTrans = ds.Tables["DTREPORTCLAIM"];
                DataTable dtSource = ds.Tables["REPORTCLAIM"];

                if (dtTrans != null && dtTrans.Rows.Count > 0)
                {
                    foreach (DataRow row in dtTrans.Rows)
                    {
                        DataRow newRow = dtSource.NewRow();
                        foreach (DataColumn col in dtTrans.Columns)
                        {
                            if (!col.ColumnName.Equals("ID") && dtSource.Columns.Contains(col.ColumnName))
                            {
                                newRow[col.ColumnName] = row[col.ColumnName];
                            }
                        }
                        ds.Tables["REPORTCLAIM"].Rows.Add(newRow);
                    }
                }
            }
        }

        /// <summary>
        /// DataTable.ImportRow appends a copy of each row to dtFinal, keeping its values and row
        /// state.
        /// </summary>
        private void ImportRow(DataTable dtFinal, DataTable dtData)
        {
            foreach (DataRow dr in dtData.Rows)
            {
                dtFinal.ImportRow(dr);
            }
        }

        /// <summary>
        /// Adds a column for each travel-request field key that REPORTCLAIM lacks; a column added
        /// by name alone is string-typed.
        /// </summary>
        public void AddTravelColumn(ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtFinal = ds.Tables["REPORTCLAIM"];

                foreach (KeyValuePair<string, string> item in eClaimResources.GetTravelRequestField)
                {
                    if (!dtFinal.Columns.Contains(item.Key))
                    {
                        dtFinal.Columns.Add(item.Key);
                    }
                }
                // Commits any pending row changes in REPORTCLAIM before travel rows are copied in.
                dtFinal.AcceptChanges();
            }
        }


        /// <summary>
        /// Template function that returns one formatted value from REPORTCLAIM. Its arguments are
        /// the column name, the claim code, the record id and, optionally, a sub-claim code. The
        /// sub-claim lookup table is loaded and trimmed once, in the constructor, and is reused for
        /// every call.
        /// </summary>
        private class GetDataImp : TFlexCelUserFunction
        {
            DataSet ds;
            DataTable dtSubClaim;

            public GetDataImp(ref DbConnect dbConn, DataSet dsParam)
            {
                ds = dsParam;

                SubClaimAdapter subAdapter = new SubClaimAdapter();
                dtSubClaim = subAdapter.GetSubClaim(ref dbConn);
                Helper.TrimDt(dtSubClaim);                
            }

            public override object Evaluate(object[] parameters)
            {
                string sColumnName = parameters[0].ToString().ToUpper().Trim();
                string sClaimCode = parameters[1].ToString().Trim();
                string sRowID = parameters[2].ToString().Trim();
                string sSubClaimCode = parameters.Length > 3 ? parameters[3].ToString().Trim() : string.Empty;

                object objValue = null;
                string filter = "MEDICAL_CODE ='" + sClaimCode.Trim() + "' AND REC_ID = '" + sRowID.Trim() + "' ";
                // If no row matches the claim code and record id, the function returns null and
                // the cell stays empty.
                DataRow[] rows = ds.Tables["REPORTCLAIM"].Select(filter);
                if (rows.Length > 0)
                {
                    if (sColumnName.Contains("EMPCODE"))
                    {
                        // Any column name containing EMPCODE yields the name with the code in
                        // brackets, e.g. "NAME [E001]".
                        objValue = rows[0]["EMP_NAME"].ToString().Trim() + " [" + rows[0]["EMPCODE"].ToString().Trim() + "]";
                    }
                    else if (sColumnName.Contains("DATE"))
                    {
                        objValue = rows[0][sColumnName].ToDateTime().ToString("dd-MMM-yyyy");
                    }
                    else if (sColumnName.Contains("CURRENCY") && sColumnName != "CURRENCY_CODE" || (sColumnName.Contains("AMOUNT") || sColumnName.Contains("GST")))
                    {
                        // Because && binds tighter than ||, this branch covers CURRENCY columns
                        // other than CURRENCY_CODE and any column containing AMOUNT or GST. DATE
                        // is tested first, so a name that contains both DATE and AMOUNT is
                        // formatted as a date.
                        objValue = Math.Round(rows[0][sColumnName].ToDouble(), 2);
                    }
                    else if (sColumnName.Contains("EXG_RATE"))
                    {
                        objValue = rows[0][sColumnName].ToString().Trim();
                    }
                    else if (sColumnName == "SUBCODE")
                    {
                        // SUBCODE is resolved from the fourth argument, not from the REPORTCLAIM
                        // row, and returns null when that code has no sub-claim entry.
                        DataRow[] subClaimRows = dtSubClaim.Select("CODE = '" + sSubClaimCode + "'");
                        if (subClaimRows.Length > 0)
                        {
                            objValue = subClaimRows[0]["DESC"].ToString().Trim();
                        }
                    }
                    else
                    {
                        objValue = rows[0][sColumnName].ToString().Trim();
                    }
                }

                return objValue;
            }
        }
        /// <summary>
        /// Formats a value the template already holds, given the value and its column name. A null
        /// or empty value, or a null column name, returns null. Amount-like columns are rounded to
        /// 2 decimals as in GetDataImp, EXG_RATE columns become text with 7 decimals (1.35 gives
        /// "1.3500000"), and everything else is returned as trimmed text.
        /// </summary>
        protected class FormatImp : TFlexCelUserFunction
        {
            public FormatImp()
                : base()
            {
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && parameters[1] != null && !string.IsNullOrEmpty(parameters[0].ToString()))
                {
                    string sColumnName = parameters[1].ToString().ToUpper().Trim();

                    if (sColumnName.Contains("CURRENCY") && sColumnName != "CURRENCY_CODE" 
                        || (sColumnName.Contains("AMOUNT") || sColumnName.Contains("GST") || sColumnName.Equals("EMPLOYER_AMOUNT")))
                    {
                        return Math.Round(parameters[0].ToDouble(), 2);
                    }
                    else if (sColumnName.ToUpperInvariant().Contains("EXG_RATE"))
                    {
                        return parameters[0].ToDouble().ToString("#0.0000000");
                    }
                    else
                    {
                        return parameters[0].ToString().Trim();
                    }
                }
                else return null;
            }
        }
        #endregion
    }
}
