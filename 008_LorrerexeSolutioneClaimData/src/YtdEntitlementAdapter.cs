/*
 * Builds per-employee medical claim entitlement tables: for each claim code in the employee's
 * benefit scheme it finds the limit, the amount used this year and this month, and the balance,
 * and it does the same for sub-claims. GetEntitlement drives the flow: GetClaimCodeTable loads the
 * codes, one limit query supplies the limits, and then adjustment, prorating and confirmation
 * rules change each limit before usage sums from MEDICAL are added. Query results are read back
 * from dbConn.dbDataSet by table name right after each OpenTable, and failures go to ErrMsg. It
 * also maintains EMPCLAIM adjustment rows and turns claim methods or range types into date spans.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.eClaim.Data
{
    public partial class YtdEntitlementAdapter : BaseAdapter
    {
        /// <summary>
        /// Looks up the employee's benefit scheme, then loads every MED-category code mapped to
        /// that scheme in MEDSCH into the dataset table dtClaimCode, which GetEntitlement reads
        /// right after this returns true. On failure the connection's error text is copied to
        /// ErrMsg and false is returned.
        /// </summary>
        public bool GetClaimCodeTable(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt)
        {
            // The scheme is taken as of LoginDate, so the codes reflect the scheme in force on
            // that day.
            string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, prmEnt.Query.EmpNo.Trim(), prmEnt.Query.LoginDate);
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                 { "EMP_NO", prmEnt.Query.EmpNo.Trim() },
                 { "SCHEME_CODE", sEmpScheme }
            };

            // EMPLOYEE is only filtered by EMP_NO and is not joined on any column, so a code could
            // repeat once per employee row. DISTINCT keeps one row per code, description, method
            // and template file.
            string sSQL = @"SELECT DISTINCT C.CODE,C.[DESC] AS TEMPLATE_DESC,C.METHOD,C.TEMPLATE_FILE 
                            FROM CODE C,EMPLOYEE E,MEDSCH M 
                            WHERE M.SCHEME_CODE = " + dbConn.ParamSyntax + @"SCHEME_CODE and M.CLAIM_CODE = C.CODE 
                            AND C.CATEGORY = 'MED' AND E.EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO";

            // An ignore prefix drops codes whose description starts with that text: a prefix P
            // becomes the LIKE pattern P%, so descriptions beginning with P are left out. A null
            // or empty prefix adds no filter.
            if (!string.IsNullOrEmpty(prmEnt.Query.IgnorePrefixText))
            {
                sSQL += " AND C.[DESC] NOT LIKE " + dbConn.ParamSyntax + "IGNORE_PREFIX ";
                dicParam.Add("IGNORE_PREFIX", prmEnt.Query.IgnorePrefixText + "%");
            }

            bool blnResult = dbConn.OpenTable(sSQL, false, "dtClaimCode", dicParam);
            if (!blnResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return blnResult;
        }

        /// <summary>
        /// Returns the rows of dtSubClaim that match one claim code and one sub-claim code, with
        /// the row values trimmed before comparing. Returns null when the input table is null or
        /// empty, or when nothing matches. When the sub-claim is tied to benefit schemes, a row is
        /// kept only if the employee's scheme on dtDate is one of the comma-separated codes in its
        /// BENEFIT_SCHEME column.
        /// </summary>
        public DataTable GetSubClaim(ref DbConnect dbConn, DataTable dtSubClaim, string sClaimCode, string sSubClaim, string sEmpNo, DateTime dtDate)
        {
            if (dtSubClaim != null && dtSubClaim.Rows.Count > 0)
            {
                var objSubClaimAdapter = new SubClaimAdapter();
                bool blnHasBenfitScheme = objSubClaimAdapter.IsSubClaimWithBenefitScheme(ref dbConn, sSubClaim, "SUB", sClaimCode);
                if (blnHasBenfitScheme)
                {
                    string sBenfitScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
                    // Each row is paired with each entry of its split BENEFIT_SCHEME list and kept
                    // when an entry equals the employee's scheme. Example: BENEFIT_SCHEME 'A,B'
                    // with scheme 'B' keeps the row, and 'A' alone drops it. Only the whole column
                    // value is trimmed, so the split entries are compared as they are. A row that
                    // lists the scheme twice appears twice.
                    var lstSubClaimByCodeByBenefitScheme = dtSubClaim.AsEnumerable().Where(row => row.Field<string>("MAPCLAIM").Trim() == sClaimCode && row.Field<string>("CODE").Trim() == sSubClaim)
                                                                                    .Select(row => new { row, schemes = row.Field<string>("BENEFIT_SCHEME").Trim().Split(',') })
                                                                                    .SelectMany(e => e.schemes, (e, scheme) => new { e, scheme })
                                                                                    .Where(e => e.scheme.Equals(sBenfitScheme)).Select(e => e.e.row);

                    // CopyToDataTable throws on an empty sequence, which is why Any is checked
                    // first and null is returned instead.
                    return lstSubClaimByCodeByBenefitScheme.Any() ? lstSubClaimByCodeByBenefitScheme.CopyToDataTable() : null;
                }
                else
                {
                    var lstSubClaimByCode = dtSubClaim.AsEnumerable().Where(row => row.Field<string>("MAPCLAIM").Trim() == sClaimCode && row.Field<string>("CODE").Trim() == sSubClaim);
                    return lstSubClaimByCode.Any() ? lstSubClaimByCode.CopyToDataTable() : null;
                }
            }
            else return null;

        }

        /// <summary>
        /// Builds the screen entitlement table with one row per claim code of the employee's
        /// scheme. When the claim codes cannot be loaded it stores the error in eClaimContext and
        /// returns null. It also returns null when the scheme has no codes, because dtEnt is only
        /// created inside the non-empty branch. prmEnt.Query.MedicalDate is overwritten with
        /// LoginDate for every code.
        /// </summary>
        public DataTable GetEntitlement(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt)
        {
            if (!GetClaimCodeTable(ref dbConn, prmEnt))
            {
                eClaimContext.Current["ErrorMsg"] = dbConn.ErrMsg;
                return null;
            }
            else
            {
                var empAdapter = new ClmEmployeeAdapter();
                var templateAdapter = new ClaimTemplateAdapter();
                DataTable dtEmp = null;
                // Reads the table that GetClaimCodeTable has just filled; the dataset name
                // dtClaimCode ties the two calls together.
                ClaimCodeItem[] itmClaimCode = dbConn.dbDataSet.Tables["dtClaimCode"].ToCollection<ClaimCodeItem>().ToArray();
                DataTable dtEnt = null;

                if (itmClaimCode.Any())
                {
                    string sEmpNo = prmEnt.Query.EmpNo;

                    dtEnt = GetEntitlementTemplate(prmEnt.Query.AppendEmployeeCol, false);


                    // With yearly entitlement on and EntitlementYear set, YTD usage is measured
                    // from 1 January of that year instead of the login date. The current month
                    // figure still uses LoginDate.
                    DateTime dtQueryEnt = GetQueryEntDate(prmEnt);

                    // Limits come from per-year MEDENT rows when yearly entitlement is on.
                    // Otherwise GetMaxClaimLimit chooses range bands, setting-based amounts or
                    // plain scheme limits. Each source gives rows keyed by CLAIM_CODE with a
                    // MAX_CLAIM column.
                    DataTable dtMaxClaim = prmEnt.Query.IsEnabledEmpYearlyEntitlement ? GetMaxClaimForEmpYearlyEnt(ref dbConn, sEmpNo, dtQueryEnt) : GetMaxClaimLimit(ref dbConn, prmEnt, sEmpNo, itmClaimCode);
                    if (prmEnt.Query.AppendEmployeeCol)
                    {
                        // Department data for all employees is loaded once before the loop and
                        // filtered per row later.
                        dtEmp = empAdapter.GetAllEmployeeDepartment(ref dbConn, prmEnt.Query.LoginDate);
                    }

                    foreach (ClaimCodeItem item in itmClaimCode)
                    {
                        string sRangeType = string.Empty;
                        // Every per-code rule below reads MedicalDate (the adjustment year,
                        // prorating, confirmation and range values), so it is reset to LoginDate
                        // first. The caller's MedicalDate is lost.
                        prmEnt.Query.MedicalDate = prmEnt.Query.LoginDate;
                        // The claim code is placed straight into the filter text, and the first
                        // matching row is used. The scheme-limit queries order rows by MAX_CLAIM
                        // descending, so that first row holds the highest limit.
                        DataView dv = new DataView(dtMaxClaim) { RowFilter = "CLAIM_CODE = '" + item.Claim_Code + "'" };

                        string sMaxClaim = string.Empty;
                        double dMaxClaimLimit = 0;
                        // Pending claims count toward usage when the query asks for it or when the
                        // claim's template enables it for that claim.
                        var blnIncludePendingClaimAmount = prmEnt.Query.IncludePendingClaimAmount || templateAdapter.GetIncludePending(ref dbConn, item.Claim_Code);
                        // A code without a limit row keeps sMaxClaim empty and dMaxClaimLimit at
                        // 0.
                        if (dv.Count > 0)
                        {
                            dMaxClaimLimit = dv[0].Row["MAX_CLAIM"].ToDouble();

                            if (EClaimSession.RangeEntitlement)
                            {
                                sRangeType = dv[0]["RANGE_TYPE"].ToString().Trim();
                                // With range entitlement on, the band whose FROM..TO covers the
                                // employee's service years, age, anniversary or contract months
                                // replaces the first row's limit. When no band covers the value,
                                // the result is 0.
                                dMaxClaimLimit = GetMaxClaimBasedOnRangeType(ref dbConn, dv, prmEnt, sEmpNo);
                            }

                            // A limit of 999999 or more is shown as the text No Limit, which later
                            // skips prorating and sets the balance to 0. Example: 999999 gives No
                            // Limit, and 1500 gives 1500.
                            sMaxClaim = dMaxClaimLimit >= 999999 ? "No Limit" : dMaxClaimLimit.ToString();
                            sMaxClaim.ToDouble();
                        }

                        // An EMPCLAIM adjustment for the medical-date year, employee and code
                        // replaces the limit with its raw text. It then jumps to the row build,
                        // skipping prorating and the confirmation rule below.
                        if (prmEnt.Query.IsEnableEntitlementAdjustment)
                        {
                            DataTable dtAdjusted = GetAdjustedEntitlement(ref dbConn, prmEnt.Query.MedicalDate.Year, sEmpNo, item.Claim_Code);
                            if (dtAdjusted != null && dtAdjusted.Rows.Count > 0)
                            {
                                // The column is read as Entitle while the query returns ENTITLE;
                                // DataTable column lookup ignores case when no other column
                                // differs only by case.
                                sMaxClaim = dtAdjusted.Rows[0]["Entitle"].ToString();
                                goto AssignWorkingDays;
                            }
                        }

                        // Only numeric limits are prorated and reformatted; the No Limit text
                        // passes through unchanged.
                        if (!sMaxClaim.EqualsIgnoreCase("NO LIMIT"))
                        {
                            double dMaxClaim = sMaxClaim.ToDouble();
                            // Prorating runs unless yearly entitlement is on without
                            // EnableProrateYearlyEnt, in which case the MEDENT amount is used as
                            // is. Either branch ends with the limit formatted from dMaxClaim at
                            // the next step.
                            if (!prmEnt.Query.IsEnabledEmpYearlyEntitlement || (prmEnt.Query.EnableProrateYearlyEnt))
                                GetProratedEntitlement(ref dbConn, item.Method, sEmpNo, item.Claim_Code, ref dMaxClaim,
                                    prmEnt.Query.MedicalDate.Year, prmEnt.Query.CompanyName, prmEnt.Query.MedicalDate, prmEnt.Query.FinancialYearStartMonth);
                            else
                                sMaxClaim = "";

                            // Formats with group separators and two decimals in the current
                            // culture. Example: with an English culture, 1234.5 becomes 1,234.50
                            // and 0 becomes 0.00.
                            sMaxClaim = string.Format("{0:#,0.00}", dMaxClaim);
                        }

                        // The template list covers all claim codes of the employee, not just this
                        // item. So when any code uses SLF_FLEX or SLF_HLSC, the confirmation check
                        // below runs for every code.
                        var templateList = itmClaimCode.Select(e => e.Template_UniqueKey).ToList();

                        if ((templateList.Contains("SLF_FLEX") || templateList.Contains("SLF_HLSC")))
                        {
                            // When the confirmation setting applies to this code, the limit drops
                            // to 0.00 if the staff member has no confirmation date (MinValue) or
                            // was confirmed after the medical date. A confirmation on or before
                            // that date keeps the limit.
                            if (IsConfirmApplied(ref dbConn, sEmpNo, item.Claim_Code, prmEnt.Query.MedicalDate))
                            {
                                var blsAdapter = new BusinessLogicsAdapter();
                                var confirmedDate = blsAdapter.IsConfirmedStaff(ref dbConn, sEmpNo);
                                if (confirmedDate != DateTime.MinValue)
                                {
                                    if (confirmedDate > prmEnt.Query.MedicalDate)
                                    {
                                        sMaxClaim = "0.00";
                                    }
                                }
                                else
                                {
                                    sMaxClaim = "0.00";
                                }
                            }
                        }

                    // Target of the adjustment jump; from here every path builds the output row
                    // the same way.
                    AssignWorkingDays:
                        DataRow drRow = dtEnt.NewRow();
                        drRow["Claim Code"] = item.Claim_Code;
                        drRow["Claim Description"] = item.Template_Description;
                        drRow["Entitlement"] = sMaxClaim;
                        // YTD Used sums employer amounts over the yearly or financial period
                        // around dtQueryEnt. The next call sums only the calendar month of
                        // LoginDate.
                        drRow["YTD Used"] = GetEmployeeClaim(ref dbConn, sEmpNo, item.Claim_Code, dtQueryEnt, item.Method, false,
                            blnIncludePendingClaimAmount, prmEnt.Query.FinancialYearStartMonth, sRangeType);
                        drRow["Current Month Used"] = GetEmployeeClaim(ref dbConn, sEmpNo, item.Claim_Code, prmEnt.Query.LoginDate, item.Method, true,
                            blnIncludePendingClaimAmount, prmEnt.Query.FinancialYearStartMonth, sRangeType);

                        // An unlimited code shows a balance of 0 rather than a computed remainder.
                        if (sMaxClaim.EqualsIgnoreCase("NO LIMIT"))
                            drRow["Balance"] = "0";
                        else
                        {
                            // Balance is the numeric entitlement less YTD Used, e.g. 1500 − 320 =
                            // 1180. An entitlement set to 0.00 by the confirmation rule gives a
                            // negative balance once anything has been used, e.g. 0 − 320 = −320.
                            drRow["Balance"] = sMaxClaim.ToDouble() - drRow["YTD Used"].ToDouble();
                        }


                        if (prmEnt.Query.AppendEmployeeCol)
                        {
                            drRow["EMP_NO"] = sEmpNo;
                            drRow["EMP_NAME"] = prmEnt.Query.EmpName;
                            // The department columns stay empty when the employee is missing from
                            // the department table.
                            DataView dv1 = new DataView(dtEmp) { RowFilter = "EMP_NO ='" + sEmpNo + "'" };
                            if (dv1.Count > 0)
                            {
                                drRow["DEPARTMENT_CODE"] = dv1[0].Row["DEPARTMENT_CODE"].ToString().Trim();
                                drRow["DEPARTMENT_DESC"] = dv1[0].Row["DEPARTMENT_DESC"].ToString().Trim();
                            }
                        }

                        if (prmEnt.Query.ShowBonus)
                        {
                            // Bonus, carry forward and current come only from the limit row. The
                            // yearly MEDENT query without a flexi code returns no CURRENT column,
                            // so a column the limit table lacks gives 0.
                            drRow["Bonus"] = dv.Count > 0 && dtMaxClaim.Columns.Contains("BONUSAMT") ? dv[0]["BONUSAMT"].ToDouble() : 0;
                        }
                        if (prmEnt.Query.ShowCarryForward)
                        {
                            drRow["Carry Forward"] = dv.Count > 0 && dtMaxClaim.Columns.Contains("BF") ? dv[0]["BF"].ToDouble() : 0;
                        }
                        if (prmEnt.Query.ShowCurrent)
                        {
                            drRow["Current"] = dv.Count > 0 && dtMaxClaim.Columns.Contains("CURRENT") ? dv[0]["CURRENT"].ToDouble() : 0;
                        }

                        dtEnt.Rows.Add(drRow);
                    }
                }
                // Columns are removed only after all rows are filled, because the row code above
                // writes some of them unconditionally, such as Current Month Used. dtEnt is null
                // when the scheme had no claim codes.
                if (dtEnt != null)
                {
                    if (!prmEnt.Query.IsShowCurrentMonthTaken)
                    {
                        dtEnt.Columns.Remove("Current Month Used");
                    }
                    if (!prmEnt.Query.ShowBonus)
                    {
                        dtEnt.Columns.Remove("Bonus");
                    }
                    if (!prmEnt.Query.ShowCarryForward)
                    {
                        dtEnt.Columns.Remove("Carry Forward");
                    }
                    if (!prmEnt.Query.ShowCurrent)
                    {
                        dtEnt.Columns.Remove("Current");
                    }
                }
                return dtEnt;
            }
        }

        /// <summary>
        /// GetEntitlement removes the columns that are not shown. ReGenerateTable copies rows by
        /// column name, so removed columns stay empty in the report.
        /// </summary>
        public DataTable GetEntitlementReport(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt)
        {
            DataTable dt = GetEntitlement(ref dbConn, prmEnt);
            // The report template uses double columns for the amounts and has no employee columns,
            // so employee fields from the screen table are dropped by the name-based copy.
            DataTable dtEnt = GetEntitlementTemplate(false, true);
            // dt is replaced by a filled copy of the report table. When GetEntitlement returned
            // null, dt stays null.
            ReGenerateTable(ref dt, dtEnt);
            return dt;
        }

        /// <summary>
        /// Lists the sub-claims of the query's claim code with their method, used amount, limit and
        /// balance. Returns null when the claim has no sub-claims. A sub-claim whose benefit
        /// schemes exclude the employee's scheme is left out.
        /// </summary>
        public DataTable GetSubClaimEntitlement(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt)
        {
            var subClaimAdapter = new SubClaimAdapter();
            var templateAdapter = new ClaimTemplateAdapter();
            // Loads the sub-claims of the query's claim code once; each row is then re-filtered
            // through GetSubClaim.
            DataTable dtSubClaim = subClaimAdapter.GetSubClaim(ref dbConn, prmEnt.Query.ClaimCode, null);
            DataTable dtSubClaimMethod = subClaimAdapter.GetSubClaimMethodTable();

            // The range limit table is loaded once for the whole loop, and only its RANGE_TYPE is
            // used here.
            DataTable dtRangeClaim = GetRangeTypeMaxClaim(ref dbConn, prmEnt.Query.EmpNo, prmEnt.Query.LoginDate);
            if (dtSubClaim != null && dtSubClaim.Rows.Count > 0)
            {
                DataTable dt = GetSubClaimEntitlementTemplate();
                foreach (DataRow row in dtSubClaim.Rows)
                {
                    string sRangeType = string.Empty;
                    // The range type is looked up for the query's claim code, so every sub-claim
                    // row gets the same value.
                    if (EClaimSession.RangeEntitlement && dtRangeClaim != null)
                    {
                        var dtRange = new DataView(dtRangeClaim) { RowFilter = "CLAIM_CODE = '" + prmEnt.Query.ClaimCode + "'" };
                        // Takes the first range row when one exists; otherwise the range type
                        // stays empty.
                        if (dtRange.Count > 0)
                            sRangeType = dtRange[0]["RANGE_TYPE"].ToString().Trim();
                    }

                    string sSubClaim = row["CODE"].ToString().Trim();
                    string sClaimCode = row["MAPCLAIM"].ToString().Trim();
                    var blnIncludePendingClaimAmount = prmEnt.Query.IncludePendingClaimAmount || templateAdapter.GetIncludePending(ref dbConn, sClaimCode);
                    // GetSubClaim re-reads the whole sub-claim table for this row's code pair and
                    // applies the benefit-scheme filter. A null result means no row matched or the
                    // employee's scheme is excluded.
                    DataTable dtRow = GetSubClaim(ref dbConn, dtSubClaim, sClaimCode, sSubClaim, prmEnt.Query.EmpNo, prmEnt.Query.LoginDate);
                    if (dtRow != null && dtRow.Rows.Count > 0)
                    {
                        DataRow drSubClaim = dt.NewRow();
                        DataRow drSub = dtRow.Rows[0];
                        drSubClaim["Claim Code"] = drSub["MAPCLAIM"];
                        drSubClaim["Sub Claim Code"] = drSub["CODE"];
                        drSubClaim["Sub Claim Description"] = drSub["DESC"];
                        // Maps the METHOD id to its display name; First throws when no method row
                        // has that id.
                        drSubClaim["Method"] = dtSubClaimMethod.AsEnumerable().Where(o => o.Field<string>("ID").Trim() == drSub["METHOD"].ToString().Trim()).Select(o => new { Name = o.Field<string>("Name").Trim() }).First().Name;
                        // Used is the employer amount summed for the sub-claim over the period its
                        // method sets. The DAY column is passed as the block-year number that the
                        // BY method uses.
                        drSubClaim["Used"] = DataFormat.GetDoubleFormat(GetEmployeeSubClaim(ref dbConn, prmEnt.Query.EmpNo, drSub["MAPCLAIM"].ToString().Trim(), drSub["CODE"].ToString().Trim(),
                            prmEnt.Query.LoginDate, drSub["METHOD"].ToString().Trim(), sRangeType, blnIncludePendingClaimAmount, drSub["DAY"].ToInt()).
                            ToString(CultureInfo.InvariantCulture), "", 0, null);
                        // A positive MAXBF is the sub-claim limit, and the balance is MAXBF minus
                        // Used, e.g. 500 − 120 = 380. A MAXBF of zero or less means No Limit with
                        // a 0.00 balance.
                        if (drSub["MAXBF"].ToDouble() > 0)
                        {
                            drSubClaim["Entitlement"] = DataFormat.GetDoubleFormat(drSub["MAXBF"].ToString().Trim(), "", 0, null);
                            drSubClaim["Balance"] = DataFormat.GetDoubleFormat((drSub["MAXBF"].ToDouble() - drSubClaim["Used"].ToDouble()).ToString(CultureInfo.InvariantCulture), "", 0, null);
                        }
                        else
                        {
                            drSubClaim["Entitlement"] = "No Limit";
                            drSubClaim["Balance"] = "0.00";
                        }
                        dt.Rows.Add(drSubClaim);
                    }
                }
                return dt;
            }
            return null;
        }

        /// <summary>The screen version of the entitlement table (amounts as text).</summary>
        public DataTable GetEntitlementTemplate(bool bAppendEmployeeCol)
        {
            return GetEntitlementTemplate(bAppendEmployeeCol, false);
        }

        /// <summary>
        /// ReGenerateTable copies rows by column name between the screen and
        /// report versions of this table. For a report, the amount columns are doubles instead of
        /// text.
        /// </summary>
        public DataTable GetEntitlementTemplate(bool bAppendEmployeeCol, bool bForReport)
        {
            // Column order here is the display order. The employee columns are added after the
            // amounts only when requested.
            DataTable dtTable = new DataTable();
            DataColumn[] dtc = {
                                   new DataColumn("Claim Code", typeof(string)),
                                   new DataColumn("Claim Description", typeof(string)),
                                   new DataColumn("Entitlement", typeof(string)),
                                   new DataColumn("YTD Used", bForReport ? typeof(double) : typeof(string)),
                                   new DataColumn("Current Month Used", bForReport ? typeof(double) : typeof(string)),
                                   new DataColumn("Balance", bForReport ? typeof(double) : typeof(string)),
                                   new DataColumn("Carry Forward", bForReport ? typeof(double) : typeof(string)),
                                   new DataColumn("Bonus", bForReport ? typeof(double) : typeof(string)),
                                   new DataColumn("Current", bForReport ? typeof(double) : typeof(string)),
                               };
            foreach (DataColumn dcTable in dtc)
                dtTable.Columns.Add(dcTable);

            if (bAppendEmployeeCol)
            {
                dtTable.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
                dtTable.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
                dtTable.Columns.Add(new DataColumn("DEPARTMENT_CODE", typeof(string)));
                dtTable.Columns.Add(new DataColumn("DEPARTMENT_DESC", typeof(string)));
            }
            return dtTable;
        }

        /// <summary>
        /// Reads the employee's MEDENT rows for the year of dtLoginDate into dtMaxClaimEmp, with
        /// MAX_CLAIM = BF + CURRENT. Only main claims are read (SUBCLAIM null or empty). Returns
        /// null and sets ErrMsg on failure.
        /// </summary>
        public DataTable GetMaxClaimForEmpYearlyEnt(ref DbConnect dbConn, string sEmpNo, DateTime dtLoginDate)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {         
                {"EMP_NO", sEmpNo.Trim()},
                {"YEAR", dtLoginDate.Year}
            };

            string lsSQL = @"SELECT BF+CURRENT AS MAX_CLAIM,CLAIM_CODE,BF,BONUSAMT
                            FROM MEDENT 
                            WHERE EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO
                            AND [YEAR] = " + dbConn.ParamSyntax + @"YEAR
                            AND (SUBCLAIM IS NULL OR SUBCLAIM = '')";

            // With a flexi claim code set in the session, that code's limit becomes CURRENT plus
            // last year's ENTITLEMENT_CARRY_FORWARD amount plus the largest BONUS whose
            // SERVICE_LENGTH is at most the year minus the hire year. BF and BONUSAMT are replaced
            // by those last two parts. Example: CURRENT 1000, carry forward 200 and qualifying
            // bonuses of 100 and 150 give 1350. Other codes keep BF + CURRENT. This version also
            // returns CURRENT.
            if (!String.IsNullOrEmpty(EClaimSession.EvratoFlexiClaimCode))
            {
                dicParam.Add("FLEXI_CLAIM_CODE", EClaimSession.EvratoFlexiClaimCode);
                lsSQL = @"SELECT CLAIM_CODE,[CURRENT],CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + @"FLEXI_CLAIM_CODE THEN M.[CURRENT]+ISNULL(C.ENTITLEMENT,0)+ISNULL((SELECT MAX(BONUS) FROM BONUS_ENTITLEMENT WHERE SERVICE_LENGTH<=" + dbConn.ParamSyntax + @"YEAR-YEAR(E.HIRED_DATE)),0) ELSE M.BF+M.[CURRENT] END AS MAX_CLAIM,CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + @"FLEXI_CLAIM_CODE THEN ISNULL(C.ENTITLEMENT,0) ELSE M.BF END AS BF,CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + @"FLEXI_CLAIM_CODE THEN (SELECT MAX(BONUS) FROM BONUS_ENTITLEMENT WHERE SERVICE_LENGTH<=" + dbConn.ParamSyntax + @"YEAR-YEAR(E.HIRED_DATE)) ELSE M.BONUSAMT END AS BONUSAMT FROM MEDENT M LEFT JOIN EMPLOYEE E ON E.EMP_NO=M.EMP_NO LEFT JOIN ENTITLEMENT_CARRY_FORWARD C ON C.EMP_NO=M.EMP_NO AND C.[YEAR]=(" + dbConn.ParamSyntax + @"YEAR-1) WHERE M.EMP_NO=" + dbConn.ParamSyntax + @"EMP_NO AND M.[YEAR]=" + dbConn.ParamSyntax + @"YEAR AND (M.SUBCLAIM IS NULL OR M.SUBCLAIM='')";
            }

            bool blnRes = dbConn.OpenTable(lsSQL, "dtMaxClaimEmp", dicParam);

            if (!blnRes)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtMaxClaimEmp"];
        }

        /// <summary>
        /// Reads the positive limits of every claim code in the employee's scheme on dtDate into
        /// dtMaxClaimEmp, highest first. A claim with several MEDTBL rows appears once per row.
        /// Returns null and sets ErrMsg on failure.
        /// </summary>
        public DataTable GetMaxClaim(ref DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                 { "SCHEME_CODE", sEmpScheme }
            };

            string lsSQL = @"SELECT M.MAX_CLAIM,S.CLAIM_CODE 
                            FROM MEDTBL M , MEDSCH S 
                            WHERE M.TRNNO = S.TRNNO 
                            AND S.SCHEME_CODE = " + dbConn.ParamSyntax + @"SCHEME_CODE
                            AND (M.MAX_CLAIM > 0) 
                            ORDER BY MAX_CLAIM DESC";

            bool blnRes = dbConn.OpenTable(lsSQL, false, "dtMaxClaimEmp", dicParam);

            if (!blnRes)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtMaxClaimEmp"];
        }

        /// <summary>
        /// Builds a limit table without a query for the SLF_HLSC and SLF_FLEX templates, using
        /// amounts from the query settings. Codes with other templates get a row with an empty
        /// MAX_CLAIM. The result has the CLAIM_CODE and MAX_CLAIM columns that GetEntitlement
        /// filters on.
        /// </summary>
        public DataTable GetVariableMaxClaim(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt, string sEmpNo, ClaimCodeItem[] itmClaimCode)
        {
            DataTable dt = GetEntitlementTemplate();
            foreach (ClaimCodeItem item in itmClaimCode)
            {
                DataRow dr = dt.NewRow();
                dr["CLAIM_CODE"] = item.Claim_Code;

                if (item.Template_UniqueKey.EqualsIgnoreCase("SLF_HLSC"))
                {
                    ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
                    EmpAdapter.Parameter prmEmp = new EmpAdapter.Parameter();
                    prmEmp.Query.EmpNo = sEmpNo;

                    DateTime dtEmpDOB = empAdapter.GetEmpDob(ref dbConn, prmEmp.Query.EmpNo).ToDateTime();
                    int years = 0, months = 0, days = 0;
                    Helper.CalculateAge(dtEmpDOB, out years, out months, out days);

                    double dMaxClaimLimit;
                    // The higher amount applies once the employee is past exactly 40: either 41
                    // years or more, or 40 years plus at least one month or day. Exactly 40 years,
                    // 0 months and 0 days still gets the lower amount.
                    if (years > 40)
                        dMaxClaimLimit = prmEnt.Query.SlfHlscAgeGrt40.ToDouble();
                    else if (years == 40 && (months > 0 || days > 0))
                        dMaxClaimLimit = prmEnt.Query.SlfHlscAgeGrt40.ToDouble();
                    else
                        dMaxClaimLimit = prmEnt.Query.SlfHlscAgeLesser40.ToDouble();

                    dr["MAX_CLAIM"] = dMaxClaimLimit;
                }
                else if (item.Template_UniqueKey.EqualsIgnoreCase("SLF_FLEX"))
                {
                    string sEmpScheme = string.Empty;

                    EmpAdapter empAdapter = new EmpAdapter();
                    EmpAdapter.Parameter prmEmp = new EmpAdapter.Parameter();
                    prmEmp.Query.EmpNo = sEmpNo;
                    empAdapter.GetField(ref dbConn, prmEmp, ref sEmpScheme);

                    // The employee row is read from the dataset table EmpItem; when that row is
                    // missing, MAX_CLAIM stays empty for this code.
                    DataTable dtTable = dbConn.dbDataSet.Tables["EmpItem"];
                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        DateTime HireDate = dtTable.Rows[0]["HIRED_DATE"].ToDateTime();
                        // Service years are a difference of calendar years only, so the hire month
                        // is ignored. A hire eleven calendar years before the login year gives 11
                        // and the higher amount; exactly 10 gives the lower one.
                        int iYearsofService = prmEnt.Query.LoginDate.ToDateTime().Year - HireDate.Year;

                        double dMaxClaimLimit = iYearsofService > 10 ? prmEnt.Query.SlfFlexSyGrt10.ToDouble() : prmEnt.Query.SlfFlexSyLesser10.ToDouble();
                        dr["MAX_CLAIM"] = dMaxClaimLimit;
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Runs the same scheme query as GetMaxClaim but also returns each band's FROM and TO
        /// bounds and the claim's RANGE_TYPE. One claim can therefore have several rows, highest
        /// MAX_CLAIM first. GetMaxClaimBasedOnRangeType picks the band.
        /// </summary>
        public DataTable GetRangeTypeMaxClaim(ref DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                 { "SCHEME_CODE", sEmpScheme }
            };

            string lsSQL = @"SELECT M.MAX_CLAIM,S.CLAIM_CODE,M.[FROM],M.[TO],S.RANGE_TYPE 
                            FROM MEDTBL M , MEDSCH S 
                            WHERE M.TRNNO = S.TRNNO 
                            AND S.SCHEME_CODE = " + dbConn.ParamSyntax + @"SCHEME_CODE
                            AND (M.MAX_CLAIM > 0) 
                            ORDER BY MAX_CLAIM DESC";

            bool blnRes = dbConn.OpenTable(lsSQL, false, "dtMaxClaimEmp", dicParam);
            if (!blnRes)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtMaxClaimEmp"];
        }

        /// <summary>
        /// Chooses the limit source in a fixed order. Range bands win when range entitlement is on,
        /// then the setting-based amounts when any code uses SLF_FLEX or SLF_HLSC, and otherwise
        /// the plain scheme limits.
        /// </summary>
        public DataTable GetMaxClaimLimit(ref DbConnect dbConn, YtdEntitlementAdapter.Parameter prmEnt, string sEmpNo, ClaimCodeItem[] itmClaimCode)
        {
            var templateList = itmClaimCode.Select(e => e.Template_UniqueKey).ToList();

            if (EClaimSession.RangeEntitlement)
                return GetRangeTypeMaxClaim(ref dbConn, sEmpNo, prmEnt.Query.LoginDate);
            else if (templateList.Contains("SLF_FLEX") || templateList.Contains("SLF_HLSC"))
                return GetVariableMaxClaim(ref dbConn, prmEnt, sEmpNo, itmClaimCode);
            else
                return GetMaxClaim(ref dbConn, sEmpNo, prmEnt.Query.LoginDate);
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT in MEDICAL for one employee and claim code over a date span. The
        /// span is the explicit block when both block dates are given. Otherwise it is the period
        /// from GetFinancialPeriod for the yearly figure, or the login month when bShowMonthly is
        /// set. dResult starts at 0 and is returned as ExecuteScalar leaves it.
        /// </summary>
        public double GetEmployeeClaim(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtLoginDate, string sMethod, bool bShowMonthly, bool bIncludePendingClaim,
            int iFinancialYearStartMonth, string sRangeType, DateTime dtBlockStart = new DateTime(), DateTime dtBlockEnd = new DateTime())
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            { 
                {"EMPCODE", sEmpNo.Trim()},
                {"MEDICAL_CODE", sClaimCode.Trim()}
            };

            if (dtBlockStart != DateTime.MinValue && dtBlockEnd != DateTime.MinValue)
            {
                dicParam.Add("MEDICAL_DATE_FROM", dtBlockStart.ToString("yyyy-MM-dd"));
                dicParam.Add("MEDICAL_DATE_TO", dtBlockEnd.ToString("yyyy-MM-dd"));
            }
            else if (!bShowMonthly)
            {
                DateTime dtStartDate = DateTime.MinValue;
                DateTime dtEndDate = DateTime.MinValue;
                // A new adapter instance computes the period, so any ErrMsg set by its range-type
                // lookup stays on that instance rather than on this one.
                new YtdEntitlementAdapter().GetFinancialPeriod(ref dbConn, ref dtStartDate, ref dtEndDate, sEmpNo, sClaimCode, sMethod, dtLoginDate, iFinancialYearStartMonth);

                // Dates are passed as yyyy-MM-dd text and compared inclusively at both ends.
                dicParam.Add("MEDICAL_DATE_FROM", dtStartDate.ToString("yyyy-MM-dd"));
                dicParam.Add("MEDICAL_DATE_TO", dtEndDate.ToString("yyyy-MM-dd"));
            }
            else
            {
                // The month span runs from day 1 to the month's last day; for February in a leap
                // year it ends on day 29.
                dicParam.Add("MEDICAL_DATE_FROM", dtLoginDate.ToString("yyyy") + "-" + dtLoginDate.ToString("MM") + "-01");
                dicParam.Add("MEDICAL_DATE_TO", dtLoginDate.ToString("yyyy") + "-" + dtLoginDate.ToString("MM") + "-" + DateTime.DaysInMonth(dtLoginDate.Year, dtLoginDate.Month));
            }

            string sSQL = "SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL";

            sSQL += " WHERE (EMPCODE=" + dbConn.ParamSyntax + "EMPCODE)";
            sSQL += " AND ((MEDICAL_DATE>=" + dbConn.ParamSyntax + "MEDICAL_DATE_FROM) ";
            sSQL += " AND (MEDICAL_DATE<=" + dbConn.ParamSyntax + "MEDICAL_DATE_TO))";
            sSQL += " AND MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE";

            // With pending included, a claim counts when it is approved or undecided
            // (CLAIM_APPROVED null) and its STATUS, cast to an integer, is above 0, with null
            // counting as 0. Otherwise only approved claims count.
            if (bIncludePendingClaim)
                sSQL += " AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL) AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0) ";
            else sSQL += " AND (CLAIM_APPROVED = 1) ";

            double dResult = 0;
            dbConn.ExecuteScalar(sSQL, false, ref dResult, dicParam);
            return dResult;
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT in MEDICAL for one employee, claim code and sub-claim, narrowing
        /// the dates according to the sub-claim method.
        /// </summary>
        public double GetEmployeeSubClaim(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sSubClaim, DateTime dtLoginDate, string sMethod, string sRangeType, bool bIncludePendingClaim, int iBlockYearNum)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "EMPCODE", sEmpNo },
                { "SUBCODE", sSubClaim },
                { "MEDICAL_CODE", sClaimCode }
            };
            string sSQL = "SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL WHERE MEDICAL_CODE=" + dbConn.ParamSyntax + "MEDICAL_CODE AND SUBCODE=" + dbConn.ParamSyntax
                + "SUBCODE AND EMPCODE=" + dbConn.ParamSyntax + "EMPCODE ";
            if (bIncludePendingClaim)
            {
                sSQL += "AND ((CLAIM_APPROVED=1 OR CLAIM_APPROVED IS NULL) AND (COALESCE(CAST(STATUS AS " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + "),0)>0)) ";
            }
            else
            {
                sSQL += "AND CLAIM_APPROVED=1 ";
            }
            // R and T add no date filter, so all history counts. A method not listed here also
            // adds no date filter.
            switch (sMethod)
            {
                case "R":
                case "T":

                    break;
                // D counts only claims dated exactly on dtLoginDate.
                case "D":
                    dicParam.Add("MEDICAL_DATE", dtLoginDate.ToString("yyyy-MM-dd"));
                    sSQL += "AND (MEDICAL_DATE=" + dbConn.ParamSyntax + "MEDICAL_DATE) ";
                    break;
                // M and PM count the calendar month of dtLoginDate, matched by year and month
                // number.
                case "M":
                case "PM":
                    dicParam.Add("YEAR_MED", dtLoginDate.Year);
                    dicParam.Add("MONTH_MED", dtLoginDate.Month);
                    sSQL += "AND YEAR(MEDICAL_DATE)=" + dbConn.ParamSyntax + "YEAR_MED AND MONTH(MEDICAL_DATE)=" + dbConn.ParamSyntax + "MONTH_MED ";
                    break;
                // Y and O use the period from GetFinancialPeriod. Its first ref argument receives
                // the start, so dtEDate holds the start and dtSDate the end, and they are bound to
                // START_DATE and END_DATE in that order.
                case "Y":
                case "O":
                    DateTime dtSDate = DateTime.MinValue; DateTime dtEDate = DateTime.MinValue;
                    new YtdEntitlementAdapter().GetFinancialPeriod(ref dbConn, ref dtEDate, ref dtSDate, sEmpNo, sClaimCode, sMethod, dtLoginDate, EClaimSession.FinancialYearStartMonth);

                    dicParam.Add("START_DATE", dtEDate);
                    dicParam.Add("END_DATE", dtSDate);
                    sSQL += "AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + "START_DATE AND " + dbConn.ParamSyntax + "END_DATE)";
                    break;
                // BY asks InitializationAdapter for the block-year span for dtLoginDate, using the
                // session's block-year date type and the sub-claim's block-year number.
                case "BY":
                    DateTime dtEBlockYearDate = DateTime.MinValue; DateTime dtSBlockYearDate = DateTime.MinValue;
                    InitializationAdapter _objInit = new InitializationAdapter();
                    _objInit.GetBlockYearDateRange(ref dbConn, sEmpNo, sClaimCode, EClaimSession.BlockYearDateType, iBlockYearNum, dtLoginDate, ref dtSBlockYearDate, ref dtEBlockYearDate);
                    dicParam.Add("START_DATE", dtSBlockYearDate);
                    dicParam.Add("END_DATE", dtEBlockYearDate);
                    sSQL += "AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + "START_DATE AND " + dbConn.ParamSyntax + "END_DATE) ";
                    break;
            }

            double dResult = 0;
            dbConn.ExecuteScalar(sSQL, false, ref dResult, dicParam);
            return dResult;
        }

        /// <summary>
        /// Changes dMaxClaim in place. When the prorate setting applies to this employee and claim,
        /// it finds the method in the Business assembly's EntitlementCal type whose EntKey name
        /// matches the company key (resigned or prorated variant) and lets that method adjust the
        /// amount. The result is always rounded to two decimals, whether prorated or not.
        /// </summary>
        public void GetProratedEntitlement(ref DbConnect dbConn, string sClaimMethod,
            string sEmpNo, string sClaimCode, ref double dMaxClaim, int iYear, string sCompanyName, DateTime dtMedicalDate, int iFinancialYearStartMonth)
        {
            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
            DateTime resignedDate = empAdapter.GetEmpDate(ref dbConn, sEmpNo, "TERMINATION_DATE");

            // A termination date only counts when it falls in the entitlement year; otherwise the
            // prorated key is chosen. Example: a termination in that year gives the suffix
            // _resigned, and one in any other year gives _prorated.
            resignedDate = (resignedDate.Year == iYear) ? resignedDate : DateTime.MinValue;
            string sAppendText = (resignedDate != DateTime.MinValue) ? "_resigned" : "_prorated";

            string sAttributeName = GetCompany(sCompanyName, sAppendText);

            if (IsProrateApplied(ref dbConn, sEmpNo.Trim(), sClaimCode.Trim(), dtMedicalDate))
            {
                Assembly assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
                Type entType = assembly.GetType("Lorrerex.eSolution.eClaim.Business.EntitlementCal");

                // Single throws when no method, or more than one method, carries the matching
                // EntKey name, so each company key must be defined exactly once.
                System.Reflection.MethodInfo mi = (from type in assembly.GetTypes()
                                                   where type.Name.ToUpper().Trim() == "ENTITLEMENTCAL"
                                                   from methodInfo in type.GetMethods()
                                                   where methodInfo.Name != ""
                                                   let customAttri = methodInfo.GetCustomAttributes(typeof(EntKey), false)
                                                   where customAttri.Length > 0 && ((EntKey)customAttri[0]).name == sAttributeName
                                                   select methodInfo).Single();


                if (mi != null)
                {
                    // The array order must match the target method's parameters. MethodInfo.Invoke
                    // writes by-ref arguments back into the array, so index 3 carries the adjusted
                    // amount out. A fourth parameter that is not by-ref leaves the amount
                    // unchanged.
                    Object[] param = { dbConn, sClaimMethod, sEmpNo, dMaxClaim, iYear, dtMedicalDate, iFinancialYearStartMonth };
                    mi.Invoke(Activator.CreateInstance(entType), param);
                    dMaxClaim = param[3].ToDouble();
                }
            }
            // Math.Round rounds half to even by default: 0.125 becomes 0.12 and 0.375 becomes
            // 0.38.
            dMaxClaim = Math.Round(dMaxClaim, 2);
        }

        /// <summary>
        /// Returns the highest MAX_CLAIM for one claim code in the employee's scheme on dtDate, or
        /// 0 when there is none. Unlike GetMaxClaim, zero limits are not filtered out.
        /// </summary>
        public double GetEntitledMaxClaim(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtDate)
        {
            string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "CLAIM_CODE", sClaimCode.Trim() },
                 { "SCHEME_CODE", sEmpScheme }
            };

            string lsSQL = @"SELECT TOP 1 M.MAX_CLAIM FROM MEDTBL M , MEDSCH S
                            WHERE M.TRNNO = S.TRNNO 
                            AND S.SCHEME_CODE = " + dbConn.ParamSyntax + @"SCHEME_CODE
                            AND S.CLAIM_CODE = " + dbConn.ParamSyntax + @"CLAIM_CODE
                            ORDER BY MAX_CLAIM DESC";
            double dMaxClaim = 0;
            dbConn.ExecuteScalar(lsSQL, false, ref dMaxClaim, dicParam);
            return dMaxClaim;
        }


        /// <summary>
        /// Returns BF + CURRENT from MEDENT for the employee, year and claim. When a flexi code is
        /// set, it uses the flexi formula of GetMaxClaimForEmpYearlyEnt instead. Returns 0 when
        /// ExecuteScalar reports failure.
        /// </summary>
        public double GetEmpYearlyEntitlement(ref DbConnect dbConn, string sEmpNo, int iYear, string sClaimCode)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "YEAR", iYear},
                { "EMP_NO", sEmpNo.Trim() },
                { "CLAIM_CODE", sClaimCode.Trim() }
            };

            string sSQL = "SELECT (BF+[CURRENT]) AS ENTITLEMENT FROM MEDENT WHERE EMP_NO=" + dbConn.ParamSyntax + "EMP_NO AND [YEAR]=" + dbConn.ParamSyntax + "YEAR AND CLAIM_CODE=" + dbConn.ParamSyntax + "CLAIM_CODE ";

            if (!string.IsNullOrEmpty(EClaimSession.EvratoFlexiClaimCode))
            {
                dicParam.Add("FLEXI_CLAIM_CODE", EClaimSession.EvratoFlexiClaimCode);
                sSQL = @"SELECT CASE CLAIM_CODE WHEN " + dbConn.ParamSyntax + @"FLEXI_CLAIM_CODE THEN M.[CURRENT]+ISNULL(C.ENTITLEMENT,0)+ISNULL((SELECT MAX(BONUS) FROM BONUS_ENTITLEMENT WHERE SERVICE_LENGTH<=" + dbConn.ParamSyntax + @"YEAR-YEAR(E.HIRED_DATE)),0) ELSE M.BF+M.[CURRENT] END AS ENTITLEMENT FROM MEDENT M LEFT JOIN EMPLOYEE E ON E.EMP_NO=M.EMP_NO LEFT JOIN ENTITLEMENT_CARRY_FORWARD C ON C.EMP_NO=M.EMP_NO AND C.[YEAR]=(" + dbConn.ParamSyntax + @"YEAR-1) WHERE M.EMP_NO=" + dbConn.ParamSyntax + @"EMP_NO AND M.[YEAR]=" + dbConn.ParamSyntax + @"YEAR AND M.CLAIM_CODE=" + dbConn.ParamSyntax + @"CLAIM_CODE AND (M.SUBCLAIM IS NULL OR M.SUBCLAIM='')";
            }

            double dResult = 0;
            bool blnRes = dbConn.ExecuteScalar(sSQL, false, ref dResult, dicParam);
            return blnRes ? dResult : 0;
        }

        /// <summary>
        /// Loads EMPCLAIM adjustment rows into dtAdjusted, adding each filter only when it is
        /// given. A year of 0 or less, or an empty employee or claim code, drops that condition;
        /// with none given, every row is returned. Callers use the first row.
        /// </summary>
        public DataTable GetAdjustedEntitlement(ref DbConnect dbConn, int iYear, string sEmpNo, string sClaimCode)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            string sSQL = @"SELECT ID,YEAR,EMPCODE,MEDICAL_CODE,ENTITLE FROM EMPCLAIM WHERE 1=1 ";
            if (iYear > 0)
            {
                sSQL += @"AND [YEAR] = " + dbConn.ParamSyntax + @"YEAR ";
                dicParam.Add("YEAR", iYear);
            }
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                sSQL += @"AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE ";
                dicParam.Add("EMPCODE", sEmpNo);
            }
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                sSQL += @"AND MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE ";
                dicParam.Add("MEDICAL_CODE", sClaimCode);
            }

            bool blnRes = dbConn.OpenTable(sSQL, "dtAdjusted", dicParam);

            if (!blnRes)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dtAdjusted"];
        }

        /// <summary>
        /// Adds one adjustment row for a year, employee and claim code. Returns false and sets
        /// ErrMsg when the statement fails.
        /// </summary>
        public bool InsertAdjustedEntitlement(ref DbConnect dbConn, EmpClaimItem item)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "YEAR", item.sYear },
                { "EMPCODE", item.sEmpNo },
                { "MEDICAL_CODE", item.sClaimCode },
                { "ENTITLE", item.dEntitle}
            };

            string sSQL = "insert into EMPCLAIM (YEAR,EMPCODE,MEDICAL_CODE,ENTITLE) values ("
                                + dbConn.ParamSyntax + "YEAR," + dbConn.ParamSyntax + "EMPCODE," + dbConn.ParamSyntax + "MEDICAL_CODE," + dbConn.ParamSyntax + "ENTITLE)";
            object[] sArr1 = new object[3] { true, item, "Insert Adjusted Entitlement" };


            if (!dbConn.ExecuteNonQuery(sSQL, false, dicParam, sArr1))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites every field of the adjustment row with the item's ID. Returns false with ErrMsg
        /// on failure.
        /// </summary>
        public bool UpdateAdjustedEntitlement(ref DbConnect dbConn, EmpClaimItem item)
        {

            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "ID", item.Id },
                { "YEAR", item.sYear },
                { "EMPCODE", item.sEmpNo },
                { "MEDICAL_CODE", item.sClaimCode },
                { "ENTITLE", item.dEntitle}
            };

            string sSQL = "update EMPCLAIM set ENTITLE = " + dbConn.ParamSyntax + "ENTITLE,YEAR = " + dbConn.ParamSyntax + "YEAR, " +
                            "EMPCODE = " + dbConn.ParamSyntax + "EMPCODE, " +
                            "MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE where ID = " + dbConn.ParamSyntax + "ID ";
            object[] sArr1 = new object[3] { true, item, "Update Adjusted Entitlement" };


            if (!dbConn.ExecuteNonQuery(sSQL, false, dicParam, sArr1))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the adjustment row with this ID. The empty CodeCategoryItem only fills the item
        /// slot of the array passed with the statement.
        /// </summary>
        public bool DeleteAdjustedEntitlement(ref DbConnect dbConn, int id)
        {

            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "ID", id }
            };

            string sSQL = @"DELETE FROM EMPCLAIM WHERE ID = " + dbConn.ParamSyntax + "ID";
            CodeCategoryItem item = new CodeCategoryItem();
            object[] sArr1 = new object[3] { true, item, "Delete Adjusted Entitlement" };

            if (!dbConn.ExecuteNonQuery(sSQL, false, dicParam, sArr1))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies every adjustment of one year into another year. The years are placed in the SQL
        /// as quoted text with single quotes doubled, and null becomes an empty string. Nothing
        /// checks the target year first, so each call adds another copy of the rows.
        /// </summary>
        public bool CopyAdjustedEntitlement(ref DbConnect dbConn, string sFromYear, string sToYear)
        {
            string sSafeFromYear = (sFromYear ?? string.Empty).Replace("'", "''");
            string sSafeToYear = (sToYear ?? string.Empty).Replace("'", "''");
            string sSQL = "insert into EMPCLAIM (YEAR,EMPCODE,MEDICAL_CODE,ENTITLE) select '" + sSafeToYear + "',EMPCODE,MEDICAL_CODE,ENTITLE from EMPCLAIM where YEAR='" + sSafeFromYear + "'";
            return dbConn.ExecuteNonQuery(sSQL, false);
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT for one employee and claim between two dates, inclusive, counting
        /// approved or undecided claims with STATUS above 0. The date column comes from
        /// BlockYearDateType: an empty value or an EMPLOYEE value keeps MEDICAL_DATE, and any other
        /// TABLE.COLUMN value uses that column for both bounds.
        /// </summary>
        public double GetAmountClaimedBasedOnTrans(ref DbConnect dbConn, DateTime dtStartDate, DateTime dtEndDate, string sClaimCode, string sEmpNo, YtdEntitlementAdapter.Parameter prmEnt)
        {
            string sMedDate = "MEDICAL_DATE";
            string sMedPostDate = "MEDICAL_DATE";

            if (!string.IsNullOrEmpty(prmEnt.Query.BlockYearDateType))
            {
                // The value must contain a dot when its first part is not EMPLOYEE; without one,
                // index 1 does not exist and the lookup throws.
                if (!prmEnt.Query.BlockYearDateType.Split('.')[0].EqualsIgnoreCase("EMPLOYEE"))
                {
                    sMedDate = QuoteColumnName(prmEnt.Query.BlockYearDateType.Split('.')[1]);
                    sMedPostDate = QuoteColumnName(prmEnt.Query.BlockYearDateType.Split('.')[1]);
                }
            }

            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "MEDICAL_CODE", sClaimCode },
                 { "EMPCODE", sEmpNo },
                 { "FROM_DATE", dtStartDate },
                 { "TO_DATE", dtEndDate}
            };

            string sSQLb = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL 
                            WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND EMPCODE =  " + dbConn.ParamSyntax + @"EMPCODE
                            AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL) 
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0  ))
                            AND (({0}>= " + dbConn.ParamSyntax + @"FROM_DATE) 
                            AND ({1}<=" + dbConn.ParamSyntax + @"TO_DATE)) ";

            // {0} and {1} are the date columns for the lower and upper bound. The SQL holds no
            // other braces, so string.Format changes nothing else.
            sSQLb = string.Format(sSQLb, sMedDate, sMedPostDate);

            double dResult = 0;
            dbConn.ExecuteScalar(sSQLb, false, ref dResult, dicParam);
            return dResult;
        }

        /// <summary>
        /// Brackets a column name, trimming it and doubling any closing bracket: ' a]b ' becomes
        /// [a]]b].
        /// </summary>
        private static string QuoteColumnName(string sColumnName)
        {
            return "[" + sColumnName.Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Only the company name TELRATRA, in any case, chooses its own key. Every other company
        /// uses "standard". A null name throws.
        /// </summary>
        public string GetCompany(string sCompanyName, string sAppendText)
        {
            // The suffix is appended directly: any other company with _resigned gives
            // standard_resigned.
            string sCompany = sCompanyName.ToUpper().Equals("TELRATRA") ? "telratra" : "standard";
            return sCompany + sAppendText;
        }

        /// <summary>
        /// True only when the setting row with key 5 for this employee, claim and date holds true.
        /// Setting the primary key requires unique SETTINGKEY values. A null value throws at
        /// .Value, whereas IsConfirmApplied returns false in that case.
        /// </summary>
        public bool IsProrateApplied(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtMedicalDate)
        {
            var _blsAdapter = new BusinessLogicsAdapter();
            var dtSetting = _blsAdapter.GetAllAddSetting(ref dbConn, sEmpNo.Trim(), sClaimCode, dtMedicalDate);

            if (dtSetting != null && dtSetting.Rows.Count > 0)
            {
                dtSetting.PrimaryKey = new DataColumn[] { dtSetting.Columns["SETTINGKEY"] };
                DataRow[] drSetting = dtSetting.Select("SETTINGKEY=5");
                if (drSetting.Length > 0)
                {
                    if (drSetting[0]["SETTINGVALUE"].ToDbBoolean().Value)
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the setting row with key 4 holds true; a missing row or a null value
        /// gives false.
        /// </summary>
        public bool IsConfirmApplied(ref DbConnect dbConn, string sEmpNo, string sClaimCode, DateTime dtMedicalDate)
        {
            var _blsAdapter = new BusinessLogicsAdapter();
            var dtSetting = _blsAdapter.GetAllAddSetting(ref dbConn, sEmpNo.Trim(), sClaimCode, dtMedicalDate);

            if (dtSetting.Rows.Count > 0)
            {
                dtSetting.PrimaryKey = new DataColumn[]
                {
                    dtSetting.Columns["SETTINGKEY"]
                };
                DataRow[] row = dtSetting.Select("SETTINGKEY = 4");
                if (row.Length > 0)
                {
                    bool? result = row[0]["SETTINGVALUE"].ToDbBoolean();
                    return result.HasValue && result.Value;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the view's RANGE_TYPE into one number and returns the MAX_CLAIM of the first row
        /// whose FROM..TO range holds it. Example: value 7 with rows 0–5 at 500 and 6–10 at 800
        /// gives 800, while value 12 matches nothing and gives 0. An unknown range type leaves the
        /// value at 0.
        /// </summary>
        public double GetMaxClaimBasedOnRangeType(ref DbConnect dbConn, DataView dv, YtdEntitlementAdapter.Parameter prmEnt, string sEmpNo)
        {
            int value = 0;
            EmpAdapter.Parameter prmEmp = new EmpAdapter.Parameter();
            prmEmp.Query.EmpNo = sEmpNo;
            ClmEmployeeAdapter clmEmpAdapter = new ClmEmployeeAdapter();

            // Only the first row's RANGE_TYPE is read, and it is used for every row of the view.
            string rangeType = dv[0]["RANGE_TYPE"].ToString().Trim();
            switch (rangeType)
            {
                case "SERVICE_YEAR":
                    DateTime dtHireDate = clmEmpAdapter.GetEmpDate(ref dbConn, prmEmp.Query.EmpNo, "HIRED_DATE");
                    if (dtHireDate != DateTime.MinValue)
                    {
                        // Service years are the difference between the login year and the hire
                        // year; an unknown hire date leaves 0.
                        value = prmEnt.Query.LoginDate.Year - dtHireDate.Year;
                    }
                    break;
                case "AGE":
                    DateTime dtDateOfBirth = clmEmpAdapter.GetEmpDob(ref dbConn, prmEmp.Query.EmpNo).ToDateTime();
                    Helper.CalculateAge(dtDateOfBirth, out value);
                    break;
                case "ANNIVERSARY":
                    DateTime dtAnniversaryHire = clmEmpAdapter.GetEmpDate(ref dbConn, prmEmp.Query.EmpNo, "HIRED_DATE");
                    if (dtAnniversaryHire != DateTime.MinValue)
                    {
                        // Anniversary and contract values are measured up to MedicalDate, while
                        // service years use LoginDate. GetEntitlement sets both to the same date.
                        Helper.CalculateAnniversary(dtAnniversaryHire, prmEnt.Query.MedicalDate, out value);
                    }
                    break;
                case "CONTRACT":
                    DateTime dtPlacementStartDate = DateTime.MinValue; DateTime dtPlacementEndDate = DateTime.MinValue;

                    new ClmEmployeeAdapter().GetEmpPlacementPeriod(ref dbConn, prmEmp.Query.EmpNo, prmEnt.Query.MedicalDate, ref dtPlacementStartDate, ref dtPlacementEndDate);

                    if (dtPlacementStartDate != DateTime.MinValue)
                    {
                        Helper.CalculateContractMonth(dtPlacementStartDate, prmEnt.Query.MedicalDate, ref value);
                    }
                    break;
            }

            return dv.Cast<DataRowView>().Select(rowView => rowView.Row).Where(row => value >= row["FROM"].ToInt() && value <= row["TO"].ToInt()).Select(row => row["MAX_CLAIM"].ToDouble()).FirstOrDefault();
        }

        /// <summary>
        /// Sets the limit for one claim in a fixed order. An adjustment row wins and returns at
        /// once. Otherwise the scheme's highest limit is taken, then replaced by the matching range
        /// band when range entitlement is on. Finally it is prorated, or replaced by the MEDENT
        /// yearly amount when yearly entitlement is on without prorating.
        /// </summary>
        public void ManipulateEntitlement(ref DbConnect dbConn, ref double dMaxClaimLimit, YtdEntitlementAdapter.Parameter prmEnt)
        {
            if (prmEnt.Query.IsEnableEntitlementAdjustment)
            {
                DataTable dtAdjusted = GetAdjustedEntitlement(ref dbConn, prmEnt.Query.MedicalDate.Year, prmEnt.Query.EmpNo, prmEnt.Query.ClaimCode);
                if (dtAdjusted != null && dtAdjusted.Rows.Count > 0)
                {
                    dMaxClaimLimit = dtAdjusted.Rows[0]["ENTITLE"].ToDouble();
                    return;
                }
                else
                {
                    dMaxClaimLimit = GetEntitledMaxClaim(ref dbConn, prmEnt.Query.EmpNo, prmEnt.Query.ClaimCode, prmEnt.Query.MedicalDate);
                }
            }
            else
            {
                dMaxClaimLimit = GetEntitledMaxClaim(ref dbConn, prmEnt.Query.EmpNo, prmEnt.Query.ClaimCode, prmEnt.Query.MedicalDate);
            }

            if (EClaimSession.RangeEntitlement)
            {
                string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, prmEnt.Query.EmpNo, prmEnt.Query.MedicalDate);
                Dictionary<string, object> dicParam = new Dictionary<string, object>
                    {
                        { "SCHEME_CODE", sEmpScheme },
                        { "CLAIM_CODE", prmEnt.Query.ClaimCode }
                    };

                string sSQL = @"SELECT M.MAX_CLAIM,S.CLAIM_CODE,M.[FROM],M.[TO],S.RANGE_TYPE 
                                FROM MEDTBL M , MEDSCH S 
                                WHERE M.TRNNO = S.TRNNO 
                                AND S.SCHEME_CODE = " + dbConn.ParamSyntax + @"SCHEME_CODE
                                AND S.CLAIM_CODE = " + dbConn.ParamSyntax + @"CLAIM_CODE
                                AND (M.MAX_CLAIM > 0) 
                                ORDER BY MAX_CLAIM DESC";

                // A failed range query leaves the scheme limit from above in place.
                bool blnRes = dbConn.OpenTable(sSQL, false, "dtRangeEnt", dicParam);

                if (blnRes)
                {
                    DataTable dt = dbConn.dbDataSet.Tables["dtRangeEnt"];
                    dMaxClaimLimit = GetMaxClaimBasedOnRangeType(ref dbConn, dt.DefaultView, prmEnt, prmEnt.Query.EmpNo);
                }
            }

            // In the yearly branch, every earlier value, including a range band, is overwritten by
            // GetEmpYearlyEntitlement.
            if (!prmEnt.Query.IsEnabledEmpYearlyEntitlement || prmEnt.Query.EnableProrateYearlyEnt)
                GetProratedEntitlement(ref dbConn, prmEnt.Query.ClaimMethod, prmEnt.Query.EmpNo, prmEnt.Query.ClaimCode, ref dMaxClaimLimit,
                    prmEnt.Query.MedicalDate.Year, prmEnt.Query.CompanyName, prmEnt.Query.MedicalDate, prmEnt.Query.FinancialYearStartMonth);
            else
                dMaxClaimLimit = GetEmpYearlyEntitlement(ref dbConn, prmEnt.Query.EmpNo, prmEnt.Query.MedicalDate.Year, prmEnt.Query.ClaimCode);
        }

        /// <summary>
        /// Returns 1 January of EntitlementYear when yearly entitlement is on and a positive year
        /// is set; otherwise it returns the login date.
        /// </summary>
        private DateTime GetQueryEntDate(YtdEntitlementAdapter.Parameter prmEnt)
        {
            if (prmEnt.Query.IsEnabledEmpYearlyEntitlement)
            {
                if (prmEnt.Query.EntitlementYear > 0)
                {
                    return new DateTime(prmEnt.Query.EntitlementYear, 1, 1);
                }
                return prmEnt.Query.LoginDate;
            }
            else
            {
                return prmEnt.Query.LoginDate;
            }
        }

        /// <summary>
        /// Maps a claim code to its template key using the template file name without folder or
        /// extension.
        /// </summary>
        public string GetTemplateUniqueKey(DbConnect dbConn, string sClaimCode)
        {
            var templateHelper = new TemplateHelper();
            string sFileName = templateHelper.GetTemplateFileName(ref dbConn, sClaimCode);
            return templateHelper.GetUniqueKey(Path.GetFileNameWithoutExtension(sFileName));
        }

        /// <summary>
        /// Empty limit table with the MAX_CLAIM and CLAIM_CODE columns that the limit queries
        /// return; GetVariableMaxClaim fills it.
        /// </summary>
        public DataTable GetEntitlementTemplate()
        {
            DataTable dtTemplate = new DataTable();

            DataColumn maxClaimCol = new DataColumn("MAX_CLAIM", typeof(double));
            DataColumn claimCodeCol = new DataColumn("CLAIM_CODE", typeof(string));

            dtTemplate.Columns.Add(maxClaimCol);
            dtTemplate.Columns.Add(claimCodeCol);

            return dtTemplate;
        }

        /// <summary>
        /// All sub-claim columns are text, so amounts are stored already formatted.
        /// </summary>
        public DataTable GetSubClaimEntitlementTemplate()
        {
            DataTable dtTable = new DataTable();
            dtTable.Columns.Add("Claim Code", typeof(string));
            dtTable.Columns.Add("Sub Claim Code", typeof(string));
            dtTable.Columns.Add("Sub Claim Description", typeof(string));
            dtTable.Columns.Add("Method", typeof(string));
            dtTable.Columns.Add("Entitlement", typeof(string));
            dtTable.Columns.Add("Used", typeof(string));
            dtTable.Columns.Add("Balance", typeof(string));
            return dtTable;
        }

        /// <summary>
        /// Converts an entitlement table built with string columns into the report schema, where
        /// used, balance and the amount columns are doubles. Values are copied by column name, and
        /// columns missing from either table are skipped. Nothing changes when
        /// either table is null.
        /// </summary>
        public void ReGenerateTable(ref DataTable dtFinal, DataTable dtNew)
        {
            if (dtFinal != null && dtNew != null)
            {
                // Rows are added to dtNew itself, so the template passed in is filled too, and
                // dtFinal ends up as a separate copy of it.
                dtNew.TableName = "ENTITLEMENT";
                foreach (DataRow dr in dtFinal.Rows)
                {
                    DataRow drNew = dtNew.NewRow();
                    foreach (DataColumn dc in dtFinal.Columns)
                    {
                        if (dtNew.Columns.Contains(dc.ColumnName))
                            drNew[dc.ColumnName] = dr[dc];
                    }
                    // The amounts are converted explicitly from the screen table's text, e.g. a
                    // Balance of '1180' becomes 1180.0. Current Month Used is converted only when
                    // the screen table still has that column.
                    drNew["Balance"] = dr["Balance"].ToDouble();
                    drNew["YTD Used"] = dr["YTD Used"].ToDouble();
                    if (dtFinal.Columns.Contains("Current Month Used"))
                        drNew["Current Month Used"] = dr["Current Month Used"].ToDouble();
                    dtNew.Rows.Add(drNew);
                }
                // Replacing the ref table lets the caller keep using the same variable for the
                // report version.
                dtFinal = dtNew.Copy();
            }
        }

        /// <summary>
        /// Returns the trimmed RANGE_TYPE set for this claim in the employee's scheme on dtDate.
        /// Zero rows or several rows give null. A failed query also gives null and sets ErrMsg.
        /// </summary>
        public string GetRangeType(ref DbConnect dbConn, string sClaimCode, string sEmpNo, DateTime dtDate)
        {
            string sEmpScheme = new ClmEmployeeAdapter().GetEmpBenefitScheme(ref dbConn, sEmpNo, dtDate);
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "SCHEME_CODE", sEmpScheme },
                { "CLAIM_CODE", sClaimCode.Trim() }
            };

            string sSQL = "SELECT RANGE_TYPE FROM MEDSCH WHERE CLAIM_CODE=" + dbConn.ParamSyntax + "CLAIM_CODE AND SCHEME_CODE=" + dbConn.ParamSyntax + "SCHEME_CODE";
            bool blnRes = dbConn.OpenTable(sSQL, false, "dtRangeEnt", dicParam);

            if (!blnRes)
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
            {
                DataTable dtRangeType = dbConn.dbDataSet.Tables["dtRangeEnt"];
                if (dtRangeType != null && dtRangeType.Rows.Count == 1)
                {
                    return dtRangeType.Rows[0]["RANGE_TYPE"].ToString().Trim();
                }
                return null;
            }
        }

        /// <summary>
        /// Sets dtStart and dtEnd to the period around dtDate used for yearly usage. ANNIVERSARY
        /// uses the hire anniversaries and CONTRACT the placement period. Any other or missing
        /// range type uses the financial year when the method is F, or else the calendar year.
        /// </summary>
        public void GetFinancialPeriod(ref DbConnect dbConn, ref DateTime dtStart, ref DateTime dtEnd, string sEmpNo, string sClaimCode,
            string sMethod, DateTime dtDate, int iFinancialYearStartMonth)
        {
            int iCurrentYear = dtDate.Year;
            // Year followed by the two-digit month, the form that ReturnFinancialYearFrom
            // receives.
            string sMonthDay = dtDate.ToString("yyyyMM");
            string sRangeType = GetRangeType(ref dbConn, sClaimCode, sEmpNo, dtDate);

            switch (sRangeType)
            {
                case "ANNIVERSARY":
                    DateTime date = new ClmEmployeeAdapter().GetEmpDate(ref dbConn, sEmpNo, "HIRED_DATE");
                    dtStart = date;
                    dtEnd = date.AddYears(1).AddDays(-1);
                    // Steps forward one year at a time from the hire date while the anniversary is
                    // on or before dtDate. The last such anniversary becomes the start, and the
                    // day before the next one becomes the end. Example: for a mid-March hire and a
                    // query date the following January, the period runs from the hire date to the
                    // day before the next March anniversary.
                    for (; date <= dtDate; date = date.AddYears(1))
                    {
                        dtStart = date;
                        dtEnd = date.AddYears(1).AddDays(-1);
                    }
                    break;
                case "CONTRACT":
                    new ClmEmployeeAdapter().GetEmpPlacementPeriod(ref dbConn, sEmpNo, dtDate, ref dtStart, ref dtEnd);
                    break;
                default:
                    if (sMethod.EqualsIgnoreCase("F"))
                    {
                        dtStart = Helper.ReturnFinancialYearFrom(sMonthDay, iFinancialYearStartMonth);
                        dtEnd = Helper.ReturnFinancialYearTo(dtStart);
                    }
                    else
                    {
                        // The calendar year of dtDate, inclusive at both ends.
                        dtStart = new DateTime(iCurrentYear, 1, 1);
                        dtEnd = new DateTime(iCurrentYear, 12, 31);
                    }
                    break;
            }
        }

        /// <summary>
        /// Options for one entitlement request; GetEntitlement, GetSubClaimEntitlement and
        /// ManipulateEntitlement each read a different subset.
        /// </summary>
        public class Query
        {
            public string Id;
            public string EmpNo;
            public string EmpName;
            public string ClaimCode;
            /// <summary>
            /// LoginDate drives scheme lookups and monthly usage. MedicalDate drives adjustments,
            /// prorating and range values, and GetEntitlement overwrites it with LoginDate.
            /// </summary>
            public DateTime LoginDate;
            public DateTime MedicalDate;
            public bool EnableProrateYearlyEnt;
            public bool IncludePendingClaimAmount;
            public bool IsEnabledEmpYearlyEntitlement;
            public bool IsEnableEntitlementAdjustment;
            public bool IsShowCurrentMonthTaken;
            public bool AppendEmployeeCol;
            /// <summary>
            /// Descriptions starting with this text are excluded from the claim codes.
            /// </summary>
            public string IgnorePrefixText;
            public string CompanyName;
            public string ClaimMethod;
            /// <summary>
            /// Read only when yearly entitlement is on; a value of 0 or less means LoginDate is
            /// used.
            /// </summary>
            public int EntitlementYear;
            /// <summary>
            /// Passed to the financial-period helper for the F method.
            /// </summary>
            public int FinancialYearStartMonth;
            public bool ShowBonus;
            public bool ShowCarryForward;
            public bool ShowCurrent;
            public string SlfFlexSyGrt10;
            public string SlfFlexSyLesser10;
            public string SlfHlscAgeGrt40;
            public string SlfHlscAgeLesser40;
            /// <summary>
            /// A TABLE.COLUMN value read by GetAmountClaimedBasedOnTrans.
            /// </summary>
            public string BlockYearDateType;
        }

        /// <summary>
        /// Wraps the request; only Query is created here, and only Query is read in this file.
        /// </summary>
        public class Parameter
        {
            public YtdEntitlementAdapter.Query Query = new YtdEntitlementAdapter.Query();
            public YtdEntitlementAdapter.Field Field;
            public YtdEntitlementAdapter.GroupBy GroupBy;
            public YtdEntitlementAdapter.OrderBy OrderBy;
        }
    }
}
