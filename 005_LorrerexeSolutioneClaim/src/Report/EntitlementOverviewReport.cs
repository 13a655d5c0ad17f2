/*
 * Produces an Excel entitlement overview by filling an XLS template through FlexCel. LoadData
 * chooses employees according to the user's role, fetches each one's entitlement rows through
 * YtdEntitlementAdapter and merges them into a single REPORTCLAIM table. It then rebuilds that
 * table with numeric balance columns and optionally filters it by claim code. CreateReport opens
 * the template, calls LoadData, makes sure a REPORTCLAIM table exists, registers values and user
 * functions, and runs the report. LoadData must finish before the DataSet is added to the
 * FlexCelReport.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Report
{
    [ClaimReportAttr("standard_ent")]
    public class EntitlementOverviewReport : ReportBase
    {
        /// <summary>
        /// Both arguments are ignored; only the template path is set.
        /// </summary>
        public EntitlementOverviewReport(string sReportType, string sReportCat)
        {
            TemplateFileName = "./Template/ClaimEntitlement.xls";
        }

        protected override DataSet LoadData(ref DbConnect dbConn, IClaimRpt rpt)
        {
            var ds = new DataSet();

            var dropdownlistMgr = new DropDownListDataManager();
            // A filter value of "All" is turned into an empty string before it is passed to the
            // dropdown manager.
            var empNo = rpt.EmpNo.EqualsIgnoreCase("All") ? "" : rpt.EmpNo;
            var deptCode = rpt.DepartmentCode.EqualsIgnoreCase("All") ? "" : rpt.DepartmentCode;
            var costCentreType = rpt.CostCentre.EqualsIgnoreCase("All") ? "" : rpt.CostCentre;

            var userRole = rpt.IsAdmin ? "Admin" : "SUP";

            // If the user is neither admin nor supervisor, this stays null, and LoadData returns a
            // DataSet with no tables.
            DataTable queryEmployee = null;
            if (rpt.IsAdmin)
            {
                queryEmployee = dropdownlistMgr.GetDdlEmployee(ref dbConn,rpt.dtLogin, userRole, empNo,
                                deptCode, rpt.CompanyCode, costCentreType, "",rpt.iEntitlementYear).Table;
            }
            else if (rpt.IsSupervisor)
            {
                // Supervisors under the limited approval flow get only the employees from that
                // flow. Other supervisors get the report list filtered by department, company and
                // cost centre.
                queryEmployee =
                    rpt.IsLimitApprovalFlowApproach
                        ? dropdownlistMgr.GetEmpForReportLimitApproval(ref dbConn, rpt.LoginUser, rpt.iEntitlementYear).ToTable()
                        : dropdownlistMgr.GetEmployeeForReport(ref dbConn,
                    rpt.dtLogin, rpt.LoginUser, rpt.DepartmentCode, rpt.CompanyCode, costCentreType, rpt.iEntitlementYear, "TERMINATION_DATE").ToTable();
            }


            if (queryEmployee != null && queryEmployee.Rows.Count > 0)
            {
                var dataAdapter = new YtdEntitlementAdapter();
                var dtClaimTemplate = dataAdapter.GetEntitlementTemplate(true);
                // The table is named REPORTCLAIM because the template and CreateReport refer to it
                // by that name.
                dtClaimTemplate.TableName = "REPORTCLAIM";
                foreach (DataRow dr in queryEmployee.Rows)
                {
                    var parameter = new YtdEntitlementAdapter.Parameter();
                    parameter.Query.EmpNo = dr["ID"].ToString().Trim();
                    parameter.Query.EmpName = GetEmpName(dr["NAME"].ToString().Trim());
                    // Entitlement is queried as of January 1 of the chosen entitlement year.
                    parameter.Query.LoginDate = new DateTime(rpt.iEntitlementYear, 1,1);
                    parameter.Query.IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement;
                    parameter.Query.IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment;
                    parameter.Query.IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken;
                    parameter.Query.CompanyName = LoginSession.Company;
                    parameter.Query.EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt;
                    parameter.Query.FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth;
                    parameter.Query.IgnorePrefixText = EClaimSession.IgnorePrefixCode;
                    parameter.Query.AppendEmployeeCol = true;

                    parameter.Query.EntitlementYear = rpt.iEntitlementYear;
                    parameter.Query.SlfFlexSyGrt10 = EClaimSession.SlfFlexSyGrt10;
                    parameter.Query.SlfFlexSyLesser10 = EClaimSession.SlfFlexSyLesser10;
                    parameter.Query.SlfHlscAgeGrt40 = EClaimSession.SlfHlscAgeGrt40;
                    parameter.Query.SlfHlscAgeLesser40 = EClaimSession.SlfHlscAgeLesser40;
                    parameter.Query.BlockYearDateType = EClaimSession.BlockYearDateType;
                    var dt = dataAdapter.GetEntitlement(ref dbConn, parameter);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Employees whose query returns no rows add nothing to the merged table.
                        CopyData(dtClaimTemplate, dt);
                    }
                }
                // A second template schema is fetched, and the merged rows are re-created in it so
                // that three columns hold numbers.
                var dt2 = dataAdapter.GetEntitlementTemplate(true,true);
                ReGenerateTable(ref dtClaimTemplate, dt2);
                if (!rpt.ClaimCode.EqualsIgnoreCase("All"))
                {
                    var dv = new DataView(dtClaimTemplate);
                    // A comma list such as "A,B" becomes the filter [Claim Code] IN ('A','B'). A
                    // single code becomes an equality test.
                    if (rpt.ClaimCode.Contains(","))
                    {
                        var items = rpt.ClaimCode.ToReplace().Split(',');
                        dv.RowFilter = "[Claim Code] IN ('" + String.Join("','", items) + "')";
                    }
                    else
                    {
                        dv.RowFilter = "[Claim Code] = '" + rpt.ClaimCode + "'";
                    }
                    dtClaimTemplate = dv.ToTable();
                }


                ds.Tables.Add(dtClaimTemplate);
            }
            return ds;
        }

        /// <summary>
        /// Cuts the name at the first '[' without trimming, so "ABC [X1]" becomes "ABC " with its
        /// trailing space. A name without '[' is returned unchanged.
        /// </summary>
        public string GetEmpName(string sName)
        {
            if (sName.IndexOf('[') > -1)
            {
                return sName.Substring(0, sName.IndexOf('['));
            }
            return sName;
        }

        protected override ExcelFile CreateReport(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // XlsFile(true) allows the workbook to overwrite existing files when it is saved.
            var xls = new XlsFile(true);

            if (!String.IsNullOrEmpty(TemplateFileName))
            {
                // The relative template path is resolved against the web application's root.
                xls.Open(System.Web.HttpContext.Current.Server.MapPath(TemplateFileName));

                //Process the template with FlexCel.
                try
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        var ds = LoadData(ref dbConn, rpt);
                        if (ds != null)
                        {
                            // When LoadData found no employees, ds has no tables, so an empty
                            // REPORTCLAIM table is added and the report comes out empty.
                            if (ds.Tables.Count == 0)
                            {
                                var dtEmpty = new YtdEntitlementAdapter().GetEntitlementTemplate(true, true);
                                dtEmpty.TableName = "REPORTCLAIM";
                                ds.Tables.Add(dtEmpty);
                            }
                            // Only the first table is trimmed, and that is the REPORTCLAIM table.
                            Helper.TrimDt(ds.Tables[0]);
                            fr.AddTable(ds);
                        }
                        fr.SetValue("CompanyName", GetCompany(ref dbConn));

                        // Evaluate returns an empty string whatever parameters it receives.
                        fr.SetUserFunction("GetDataImp", new GetDataImp(ds));
                        fr.SetUserFunction("TrimEnd", new TrimEndImp());
                        fr.SetValue("DepartmentTitle", GetReportTitle());
                        fr.Run(xls);
                        // The connection is disposed after the report has run, just before the
                        // filled workbook is returned.
                        dbConn.Dispose();
                        return xls;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while loading or filling is logged, and the method falls through
                    // to return null.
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
        /// ImportRow copies each row's values into the target table.
        /// </summary>
        private void CopyData(DataTable dtFinal, DataTable dtData)
        {
            foreach (DataRow dr in dtData.Rows)
            {
                dtFinal.ImportRow(dr);
            }
        }

        /// <summary>
        /// If either table is null, dtFinal is left unchanged. Otherwise dtFinal is replaced by a
        /// copy of dtNew holding every row.
        /// </summary>
        private void ReGenerateTable(ref DataTable dtFinal, DataTable dtNew)
        {
            if (dtFinal != null && dtNew != null) {
                dtNew.TableName = "REPORTCLAIM";

                foreach (DataRow dr in dtFinal.Rows) { 
                    DataRow row = dtNew.NewRow();
                    // Values are assigned by position, so both schemas must list their columns in
                    // the same order. An ItemArray longer than dtNew's column count throws.
                    row.ItemArray = dr.ItemArray;
                    row["Balance"] = dr["Balance"].ToDouble();
                    row["YTD Used"] = dr["YTD Used"].ToDouble();
                    row["Current Month Used"] = dr["Current Month Used"].ToDouble();
                    dtNew.Rows.Add(row);
                }
                dtFinal = dtNew.Copy();
                
            }
        }

        /// <summary>
        /// Stands behind the GetDataImp template function. The DataSet passed to its constructor is
        /// not stored.
        /// </summary>
        private class GetDataImp : TFlexCelUserFunction
        {
            public GetDataImp(DataSet dsParam)
            {

            }
            public override object Evaluate(object[] parameters)
            {
                return "";
            }
        }
    }
}
