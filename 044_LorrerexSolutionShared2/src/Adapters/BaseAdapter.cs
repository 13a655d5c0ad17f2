/*
 * Extends the shared base adapter with the employee side of every query in this project: extra
 * EMPS columns to select, WHERE fragments built from the employee filters, and join clauses
 * appended to TableName. The join methods grow TableName in place and start their text without a
 * space, so TableName must already end in its alias and a space, as in "EMPS T ", and each join
 * should be added once per query. Value filters pair a key in conditions with a {0}key fragment in
 * queries, while dates and approval filters are written straight into the SQL text.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class BaseAdapter : Lorrerex.Solution.Shared.Adapters.BaseAdapter
    {        
        public BaseAdapter(DbPointer dbPointer) : base(dbPointer) { }
                
        /// <summary>
        /// Returns a comma-led column list to append after the main select list, read from the E
        /// alias. The comparison is exact, so only a TableName of exactly EMPS gets the empty
        /// string; one already carrying an alias or join does not.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            var param = (BaseParam)iparam;
            if (TableName == "EMPS") { return string.Empty; }
            return ", E.NAME, E.ALIAS, E.DEPARTMENT, E.SECTION, E.COST_CENTRE, E.DIVISION, E.COMPANY, E.CATEGORY, E.JOB_GRADE, E.POSITION, E.LOCATION, E.BRANCH, E.HIRED_DATE, E.TERMINATED_DATE, E.EMAIL, E.PAY_GROUP ";
        }
        
        /// <summary>
        /// Adds one fragment per supplied employee filter and skips null or empty ones. Returning
        /// early for EMPS also means the subquery at the end is never added for that table.
        /// </summary>
        public override void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (BaseParam)iparam;
            if (TableName == "EMPS") { return; }
            #region Emps
            if (param.Emps != null)
            {
                if (!string.IsNullOrEmpty(param.Emps.Period))
                {
                    conditions.Add("PERIOD", param.Emps.Period);
                    queries.Add("E.PERIOD={0}PERIOD \n");
                }
                
                // Only the column is upper-cased; the value is passed as given and wrapped in
                // wildcards, so it matches anywhere within the name.
                if (!string.IsNullOrEmpty(param.Emps.LikeEmpName))
                {
                    conditions.Add("LIKE_NAME", param.Emps.LikeEmpName);
                    queries.Add("UPPER(E.[NAME]) LIKE '%' + {0}LIKE_NAME + '%' \n");
                }

                // Dates go into the text as quoted year-month-day literals instead of through
                // conditions. Employees with no termination date are kept.
                if (param.Emps.TerminationDate != null)
                {
                    queries.Add($"(TERMINATED_DATE is null or TERMINATED_DATE >= '{param.Emps.TerminationDate:yyyy-MM-dd}') \n");                    
                }

                if (param.Emps.HiredDate != null)
                {
                    queries.Add($"E.HIRED_DATE <= '{param.Emps.HiredDate:yyyy-MM-dd}' \n");
                }

                if (param.Emps.GreaterConfirmDueDate != null)
                {
                    queries.Add($"E.CONFIRM_DUE_DATE >= '{param.Emps.GreaterConfirmDueDate:yyyy-MM-dd}' \n");
                }

                if (param.Emps.ConfirmDueDateBetween != null)
                {
                    // Item1 is the lower bound and Item2 the upper, and SQL BETWEEN includes both
                    // ends.
                    queries.Add($"(CONFIRM_DUE_DATE between '{param.Emps.ConfirmDueDateBetween.Item1:yyyy-MM-dd}' and '{param.Emps.ConfirmDueDateBetween.Item2:yyyy-MM-dd}') \n");
                }

                if (!string.IsNullOrEmpty(param.Emps.Company))
                {
                    conditions.Add("COMPANY", param.Emps.Company);
                    queries.Add("E.COMPANY={0}COMPANY \n");
                }

                // Each list item gets its own indexed key. For two companies the fragment is
                // E.COMPANY in ({0}COMPANY_0, {0}COMPANY_1), with the trimmed values stored under
                // COMPANY_0 and COMPANY_1.
                if (param.Emps.InCompany != null && param.Emps.InCompany.Count > 0)
                {
                    string val = "";
                    for (int i = 0; i < param.Emps.InCompany.Count; i++)
                    {
                        // InvariantCulture keeps the index digits the same whatever the thread
                        // culture.
                        if (val == "") val = "{0}COMPANY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture); else val += ", {0}COMPANY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        // Each entry is trimmed, so every list entry must be non-null.
                        conditions.Add("COMPANY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Emps.InCompany[i].Trim());
                    }
                    queries.Add("E.COMPANY in (" + val + ") \n");
                }

                if (!string.IsNullOrEmpty(param.Emps.Department))
                {
                    conditions.Add("DEPARTMENT", param.Emps.Department);
                    queries.Add("E.DEPARTMENT={0}DEPARTMENT \n");
                }

                // Same indexed-key pattern as the company list, using DEPARTMENT_n keys.
                if (param.Emps.InDepartment != null && param.Emps.InDepartment.Count > 0)
                {
                    string val = "";
                    for (int i = 0; i < param.Emps.InDepartment.Count; i++)
                    {
                        if (val == "") val = "{0}DEPARTMENT_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture); else val += ", {0}DEPARTMENT_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        conditions.Add("DEPARTMENT_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Emps.InDepartment[i].Trim());
                    }
                    queries.Add("E.DEPARTMENT in (" + val + ") \n");
                }

                if (!string.IsNullOrEmpty(param.Emps.Section))
                {
                    conditions.Add("SECTION", param.Emps.Section);
                    queries.Add("E.SECTION={0}SECTION \n");
                }

                // Same pattern again with SECTION_n keys.
                if (param.Emps.InSection != null && param.Emps.InSection.Count > 0)
                {
                    string val = "";
                    for (int i = 0; i < param.Emps.InSection.Count; i++)
                    {
                        if (val == "") val = "{0}SECTION_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture); else val += ", {0}SECTION_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        conditions.Add("SECTION_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Emps.InSection[i].Trim());
                    }
                    queries.Add("E.SECTION in (" + val + ") \n");
                }

                if (!string.IsNullOrEmpty(param.Emps.Category))
                {
                    conditions.Add("CATEGORY", param.Emps.Category);
                    queries.Add("E.CATEGORY={0}CATEGORY \n");
                }

                // Same pattern with CATEGORY_n keys.
                if (param.Emps.InCategory != null && param.Emps.InCategory.Count > 0)
                {
                    string val = "";
                    for (int i = 0; i < param.Emps.InCategory.Count; i++)
                    {
                        if (val == "") val = "{0}CATEGORY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture); else val += ", {0}CATEGORY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        conditions.Add("CATEGORY_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Emps.InCategory[i].Trim());
                    }
                    queries.Add("E.CATEGORY in (" + val + ") \n");
                }

                // cater for multiple mapfield grouping value
                if (param.Emps.MapFieldGrouping != null)
                {
                    // for selected mapfield grouping
                    for (int i = 0; i < param.Emps.MapFieldGrouping.Count; i++)
                    {
                        // Groups with null Values are skipped. Blank entries inside a group are
                        // skipped too, but keys keep the original j, so the numbering can have
                        // gaps.
                        if (param.Emps.MapFieldGrouping[i].Values != null)
                        {
                            string val = "";
                            // for mapfield grouping value
                            for (int j = 0; j < param.Emps.MapFieldGrouping[i].Values.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(param.Emps.MapFieldGrouping[i].Values[j]))
                                {
                                    // Keys carry both indexes, so group 1 value 2 becomes
                                    // MAPFIELD_1_2 and values from different groups never share a
                                    // key.
                                    string key = "MAPFIELD_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + j.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    if (val != "") val += ", ";
                                    val += "{0}" + key;
                                    conditions.Add(key, param.Emps.MapFieldGrouping[i].Values[j]);
                                }
                            }
                            // The column comes from Field and is written into the text as
                            // E.<Field>. A group whose values are all blank adds no fragment.
                            if (!string.IsNullOrEmpty(val)) queries.Add($"E.{param.Emps.MapFieldGrouping[i].Field} in (" + val + ") \n");
                        }
                    }
                }
            }
            #endregion
            // This step sits outside the Emps block, so it applies even when Emps is null. The
            // subquery is wrapped in parentheses so it acts as one condition. param.Base must be
            // non-null here.
            if (!string.IsNullOrEmpty(param.Base.SubQuery))
            {
                queries.Add("(" + param.Base.SubQuery.Trim() + ") \n");
            }
        }
        
        /// <summary>
        /// Chooses the employee table by whether Emps filters exist. With Emps it joins EMPS on
        /// EMP_ID; otherwise it joins EMPLOYEE on EMP_NO. Either way the match is against the
        /// adapter's EmpNoField on T. Any JoinType other than Inner or Right gives a left join.
        /// </summary>
        public override void JoinTableWithEmp(IParam iparam)
        {
            var param = (BaseParam)iparam;
            string strTableNameEmp = param.Emps != null ? "EMPS" : "EMPLOYEE";
            string strEmpNoEmp = param.Emps != null ? "EMP_ID" : "EMP_NO";
            if (param.JoinType == BaseParam.JoinTypes.Inner)
            {
                TableName += $"inner join {strTableNameEmp} E ON T.{EmpNoField} = E.{strEmpNoEmp}";
            }
            else if (param.JoinType == BaseParam.JoinTypes.Right)
            {
                TableName += $"right join {strTableNameEmp} E ON T.{EmpNoField} = E.{strEmpNoEmp}";
            }
            else
            {
                TableName += $"left join {strTableNameEmp} E ON T.{EmpNoField} = E.{strEmpNoEmp}";
            }            
        }
        
        /// <summary>
        /// Always an inner join to EMPS on EMP_ID, whatever JoinType holds.
        /// </summary>
        public override void JoinTableByEmp(IParam iparam)
        {
            var param = (BaseParam)iparam;
            TableName += "inner join EMPS E ON T.EMP_ID = E.EMP_ID";
        }
        #region Approval
        public override void JoinTableBySup(IParam iparam)
        {
            var add = new StringBuilder();
            var param = (BaseParam)iparam;
            add.Append("inner join");
            add.Append("(");
            add.Append("select distinct EMP_NO from CFG_APPROVAL");
            add.Append(" ");
            add.Append("where EMP_NO is not null");
            if (!string.IsNullOrEmpty(param.Base.Module)) add.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
            if (!string.IsNullOrEmpty(param.Base.FlowType)) add.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
            if (!string.IsNullOrEmpty(param.Base.Code))
            {
                add.Append(" and (");
                // Code is a comma list: A,B becomes CODE in ('A','B'). Spaces around the commas
                // are kept inside the values.
                add.Append("CODE in ('" + EscapeSql(param.Base.Code).Replace(",", "','") + "')");
                // With a code given, SUP_NO is ORed as an alternative inside the parentheses.
                // Without one, the else branch ANDs it.
                if (!string.IsNullOrEmpty(param.Base.EmpNo)) add.Append(" or SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
                add.Append(")");
            }
            else
            {
                if (!string.IsNullOrEmpty(param.Base.EmpNo)) add.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
            }
            switch (param.Base.StandIn)
            {
                case "1": add.Append(" and STANDIN_LEVEL is not null"); break;
                case "2": break;
                default: add.Append(" and STANDIN_LEVEL is null"); break;
            }
            add.Append(") as A");
            // The derived table is aliased A, and its EMP_NO is matched against the adapter's
            // EmpNoField on T.
            add.Append(" on T." + EmpNoField + " = A.EMP_NO");
            add.Append(" inner join EMPS E on T.EMP_ID = E.EMP_ID");
            TableName += add;
        }

        /// <summary>
        /// Joins EMPS first, then matches the employee column named by Column.CustomQuery against
        /// distinct approval-group codes. That column's value must equal a CODE in CFG_APPROVAL_GRP
        /// for the row to stay. Unlike JoinTableBySup, SUP_NO is always ANDed.
        /// </summary>
        public override void JoinTableBySupGroup(IParam iparam)
        {
            var add = new StringBuilder();
            var param = (BaseParam)iparam;
            add.Append("inner join EMPS E on T.EMP_ID = E.EMP_ID");
            add.Append(" inner join");
            add.Append("(");
            add.Append("select distinct CODE from CFG_APPROVAL_GRP");
            add.Append(" ");
            add.Append("where CODE is not null");
            if (!string.IsNullOrEmpty(param.Base.Module)) add.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
            if (!string.IsNullOrEmpty(param.Base.FlowType)) add.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
            if (!string.IsNullOrEmpty(param.Base.EmpNo)) add.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
            switch (param.Base.StandIn)
            {
                case "1": add.Append(" and STANDIN_LEVEL is not null"); break;
                case "2": break;
                default: add.Append(" and STANDIN_LEVEL is null"); break;
            }
            add.Append(") as A");
            // CustomQuery is used as a column name exactly as given, and param.Column must be
            // non-null.
            add.Append(" on E." + param.Column.CustomQuery + " = A.CODE");
            TableName += add;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal, for example ab'c
        /// becomes ab''c. It throws on null, which is why every caller checks for emptiness first.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value.Replace("'", "''");
        }
        #endregion

        #region ReportMatrix
        /// <summary>
        /// The entry, HR and role joins all append the same EMPS join on EMP_ID.
        /// </summary>
        public override void JoinTableByEntry(IParam iparam)
        { 
            var param = (BaseParam)iparam;
            TableName += "inner join EMPS E ON T.EMP_ID = E.EMP_ID"; 
        }
        
        public override void JoinTableByHr(IParam iparam)
        {
            var param = (BaseParam)iparam;
            TableName += "inner join EMPS E ON T.EMP_ID = E.EMP_ID";
        }

        public override void JoinTableByRole(IParam iparam)
        {
            var param = (BaseParam)iparam;
            // Adds nothing when TableName is exactly "EMPS T ", where the main table is already
            // EMPS under alias T.
            if (TableName == "EMPS T ") { return; }
            TableName += "inner join EMPS E ON T.EMP_ID = E.EMP_ID";
        }
        #endregion
    }
}
