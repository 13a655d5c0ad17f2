/*
 * Builds the data set for a claim entitlement report. GetControls switches on the claim-code and
 * entitlement-year options on the base control. LoadData turns the grouping filters into
 * comma-joined strings and fetches the employees in scope up to the year's end. It then asks
 * EntitlementManager for their entitlements, using switches read from the claim token, and
 * optionally keeps only the chosen claim codes. For dashboard charts it reshapes the rows into YTD
 * Used and Balance pairs. The result holds a DATA table and then a TRANS table, or no tables when
 * no employee matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [ReportAttribute("Entitlement")]
    public class Entitlement : ReportItem
    {
        public override IControl GetControls<T>()
        {
            // The base result must be a ReportControl, or this cast throws InvalidCastException.
            ReportControl res = (ReportControl)base.GetControls<T>();
            res.ClaimCode = true;
            res.EntitlementYear = true;
            return res;
        }
        public override DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam)iparam;
            DataSet dsResult = new DataSet();
            DropDownListManager mgrDropDownList = new DropDownListManager(base.CredentialToken, (ClaimToken)base.Token);

            // For each grouping key the value list is taken if the key is present, otherwise null.
            List<string> listCom = param.MapFieldGrouping.Exists(x => x.Key.Equals("COM")) ? param.MapFieldGrouping.Find(x => x.Key.Equals("COM")).Values : null;
            List<string> listDep = param.MapFieldGrouping.Exists(x => x.Key.Equals("DEP")) ? param.MapFieldGrouping.Find(x => x.Key.Equals("DEP")).Values : null;
            List<string> listCst = param.MapFieldGrouping.Exists(x => x.Key.Equals("CST")) ? param.MapFieldGrouping.Find(x => x.Key.Equals("CST")).Values : null;
            List<string> listSec = param.MapFieldGrouping.Exists(x => x.Key.Equals("SEC")) ? param.MapFieldGrouping.Find(x => x.Key.Equals("SEC")).Values : null;
            List<string> listDiv = param.MapFieldGrouping.Exists(x => x.Key.Equals("DIV")) ? param.MapFieldGrouping.Find(x => x.Key.Equals("DIV")).Values : null;
            // An empty list is treated like a missing key, so both give null rather than an empty
            // string.
            string strCom = listCom != null && listCom.Count > 0 ? string.Join(",", listCom) : null;
            string strDep = listDep != null && listDep.Count > 0 ? string.Join(",", listDep) : null;
            string strCst = listCst != null && listCst.Count > 0 ? string.Join(",", listCst) : null;
            string strSec = listSec != null && listSec.Count > 0 ? string.Join(",", listSec) : null;
            string strDiv = listDiv != null && listDiv.Count > 0 ? string.Join(",", listDiv) : null;

            // Employees are looked up as at the last day of the entitlement year, so the scope
            // covers the whole year.
            DataTable dsEmployee = mgrDropDownList.GetEmployee(param.RoleQueryCode, param.LoginDate,
                    new DateTime(param.EntitlementYear, 12, 31), strCom, strDep, strCst, strSec, param.EmpNo, param.CutOffDateField, param.IsQueryTravelRequestReport, null);

            if (dsEmployee != null && dsEmployee.Rows.Count > 0)
            {
                // Only employee numbers are passed on, trimmed by ToTrim, in the row order
                // returned.
                List<string> listEmp = dsEmployee.AsEnumerable().Select(o => o["EMP_NO"].ToTrim()).ToList();

                // LoginDate is the first day of the chosen month, so EntitlementMonth outside 1 to
                // 12 makes the DateTime constructor throw. Transactions are requested only when
                // the report is not a dashboard chart.
                EntitlementQueryItem query = new EntitlementQueryItem()
                {
                    CompanyName = base.CredentialToken.Company,
                    EntitlementYear = param.EntitlementYear,
                    LoginDate = new DateTime(param.EntitlementYear, param.EntitlementMonth, 1),
                    IsAppendEmpCol = true,
                    IsEnableAdjustEntitlement = ((ClaimToken)base.Token).EnableAdjustEntitlement,
                    IsEnableYearlyEntitlement = ((ClaimToken)base.Token).EnableYearlyEntitlement,
                    IsEnableYearlyEntitlementProrate = ((ClaimToken)base.Token).EnableYearlyEntitlementProrate,
                    IsEnableRangeEntitlement = ((ClaimToken)base.Token).EnableRangeEntitlement,
                    IsEnableBlockYearByYear = ((ClaimToken)base.Token).EnableBlockYearByYear,
                    BlockYearDateType = ((ClaimToken)base.Token).BlockYearDateType,
                    FinancialYearStartMonth = ((ClaimToken)base.Token).FinancialYearStartMonth,
                    IgnorePrefixCode = ((ClaimToken)base.Token).IgnorePrefixCode,
                    ShowCurrentMonthTaken = ((ClaimToken)base.Token).ShowCurrentMonthTaken,
                    ShowTrans = !param.IsDashboardChart,
                    ShowTaken = true
                };

                // The DATA name is set so the table can be found by name in the returned data set.
                DataTable dsEntitlement = new EntitlementManager(base.CredentialToken).GetEntitlement(query, listEmp);
                dsEntitlement.TableName = "DATA";
                if (!string.IsNullOrEmpty(param.ClaimCodes))
                {
                    DataView dvEntitlement = new DataView(dsEntitlement);
                    // Several codes become an IN list, so "A,B" gives the filter [Claim Code] in
                    // ('A','B'). A single code is compared with '=' and has its single quotes
                    // doubled.
                    if (param.ClaimCodes.Contains(","))
                    {
                        string[] arrayClaim = param.ClaimCodes.ToReplace().Split(',');
                        dvEntitlement.RowFilter = "[Claim Code] in ('" + string.Join("','", arrayClaim) + "')";
                    }
                    else
                        dvEntitlement.RowFilter = "[Claim Code] = '" + param.ClaimCodes.Replace("'", "''") + "'";
                    // ToTable copies only the rows that pass the filter into a new table, which
                    // replaces the unfiltered one.
                    dsEntitlement = dvEntitlement.ToTable();
                }

                if (param.IsDashboardChart)
                    dsEntitlement = GetChart(dsEntitlement);

                dsResult.Tables.Add(dsEntitlement);

                // If the manager left Trans null, an empty table is added so TRANS is present
                // whenever DATA is.
                query.Trans = query.Trans ?? new DataTable();
                query.Trans.TableName = "TRANS";
                dsResult.Tables.Add(query.Trans);
            }

            return dsResult;
        }

        /// <summary>
        /// Each entitlement row becomes two chart rows, one for YTD Used and one for Balance, so
        /// three input rows give six output rows. ITEM and ITEM_NAME are left empty.
        /// </summary>
        private DataTable GetChart(DataTable dtData)
        {
            // The output keeps the DATA name because LoadData adds it in place of the entitlement
            // table.
            DataTable result = new DataTable() { TableName = "DATA" };

            result.Columns.Add("ITEM");
            result.Columns.Add("ITEM_NAME");
            result.Columns.Add("ELEMENT");
            result.Columns.Add("ELEMENT_NAME");
            result.Columns.Add("VALUE", typeof(double));

            foreach (DataRow row in dtData.Rows)
            {
                DataRow row1 = result.NewRow();
                row1["ITEM"] = "";
                row1["ITEM_NAME"] = "";
                row1["ELEMENT"] = "YTD Used";
                row1["ELEMENT_NAME"] = "YTD Used";
                row1["VALUE"] = row["YTD Used"].ToDouble();
                result.Rows.Add(row1);

                DataRow row2 = result.NewRow();
                row2["ITEM"] = "";
                row2["ITEM_NAME"] = "";
                row2["ELEMENT"] = "Balance";
                row2["ELEMENT_NAME"] = "Balance";
                row2["VALUE"] = row["Balance"].ToDouble();
                result.Rows.Add(row2);
            }

            return result;
        }
    }

    /// <summary>
    /// Option flags that a report's GetControls can switch on. All start false, and Entitlement
    /// sets only ClaimCode and EntitlementYear.
    /// </summary>
    public class ReportControl : BaseReportControl
    {
        public bool ClaimCode = false;
        public bool SubClaim = false;
        public bool Range = false;
        public bool CurrentMonth = false;
        public bool PreviousMonth = false;
        public bool PayrollPeriod = false;
        public bool GiroDate = false;
        public bool EntitlementYear = false;
        public bool CutOffDateField = false;
        public bool Destination = false;
        public bool TravelType = false;
    }
}
