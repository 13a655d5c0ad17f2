/*
 * Builds the column lists and WHERE pieces for EMPLOYEE. EmpAdapter hands its EmpParam to
 * EmpQuery, whose static helpers turn each set filter into one SQL piece in queries and one value
 * in conditions, keyed by the name written after the {0} marker. Equal, Like, Code and In skip
 * empty input, so unset filters add nothing. Each helper builds its own distinct key, so the keys
 * in conditions, which is a dictionary, do not clash.
 */
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The employees (EMPLOYEE).
    /// </summary>
    public partial class EmpAdapter
    {
        public EmpAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "EMPLOYEE";

        public override string GetField(IParam iparam)
        {
            return EmpQuery.GetField((EmpParam)iparam);
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            EmpQuery.GetQuery(((EmpParam)iparam).Query, queries, conditions);
        }
    }

    /// <summary>
    /// The employee filters both employee adapters share. NonCaseSensitive compares the employee
    /// number, IC, Windows id and e-mail in upper case.
    /// </summary>
    internal static class EmpQuery
    {
        public static string GetField(EmpParam param)
        {
            switch (param.Field)
            {
                case EmpParam.Fields.Basic:
                    return "EMP_NO, EMP_NAME, EMP_ALIAS, NEW_IC, PASSPORT_NO, WIN_ID, DOB, EMAIL_AC_NO, HIRED_DATE, TERMINATION_DATE, COMPANY_CODE, DEPARTMENT_CODE, SECTION_CODE, COST_CENTRE_CODE, DIVISION_CODE, CATEGORY_CODE, JOB_GRADE_CODE, OCCUPATION_CODE, LOCATION_CODE, BRANCH_CODE, CLASSIFICATION_CODE, PAY_GROUP \n";
                case EmpParam.Fields.Count:
                    // Count gives a single count column instead of employee rows.
                    return "count(EMP_NO) \n";
                case EmpParam.Fields.Custom:
                    return param.Column.CustomField;
            }
            return "*";
        }

        public static void GetQuery(EmpQuerys query, List<string> queries, Dictionary<string, object> conditions)
        {
            if (query.Id.HasValue) { conditions.Add("ID", query.Id); queries.Add("[ID] = {0}ID \n"); }
            // LoginId holds the column to match in its Key and the value in its Value. The
            // condition key is LOGIN_ID whichever column is chosen, and nothing is added when the
            // Value is empty.
            if (!string.IsNullOrEmpty(query.LoginId.Key)) Equal(query.LoginId.Key, "LOGIN_ID", query.LoginId.Value, query.NonCaseSensitive, queries, conditions);
            // The chosen Field is always compared. A null FieldValue becomes an empty string, so
            // it then finds rows where that column is ''.
            if (!string.IsNullOrEmpty(query.Field)) Equal(query.Field, "FIELD", query.FieldValue ?? "", query.NonCaseSensitive, queries, conditions, true);
            Equal("EMP_NO", "EMP_NO", query.EmpNo, query.NonCaseSensitive, queries, conditions);
            Equal("NEW_IC", "NEW_IC", query.IcNo, query.NonCaseSensitive, queries, conditions);
            Equal("WIN_ID", "WIN_ID", query.WinId, query.NonCaseSensitive, queries, conditions);
            Equal("EMAIL_AC_NO", "EMAIL_AC_NO", query.Email, query.NonCaseSensitive, queries, conditions);
            // These bounds are inclusive, and either one can be used alone.
            if (!string.IsNullOrEmpty(query.FromEmpNo)) { conditions.Add("FROM_EMP_NO", query.FromEmpNo); queries.Add("[EMP_NO] >= {0}FROM_EMP_NO \n"); }
            if (!string.IsNullOrEmpty(query.ToEmpNo)) { conditions.Add("TO_EMP_NO", query.ToEmpNo); queries.Add("[EMP_NO] <= {0}TO_EMP_NO \n"); }
            Like("[EMP_NO]", "LIKE_EMP_NO", query.LikeEmpNo, queries, conditions);
            Like("[EMP_NAME]", "LIKE_EMP_NAME", query.LikeEmpName, queries, conditions);
            Like("[NEW_IC]", "LIKE_IC_NO", query.LikeIcNo, queries, conditions);
            // One shared value is searched in number, name and alias at once, ignoring case, so
            // "ab" matches a row whose alias is "Xabc".
            if (!string.IsNullOrEmpty(query.LikeEmp))
            {
                conditions.Add("LIKE_EMP", "%" + query.LikeEmp.ToUpper() + "%");
                queries.Add("(UPPER([EMP_NO]) like {0}LIKE_EMP or UPPER([EMP_NAME]) like {0}LIKE_EMP or UPPER([EMP_ALIAS]) like {0}LIKE_EMP) \n");
            }
            if (!string.IsNullOrEmpty(query.LikeEmpOrName))
            {
                conditions.Add("LIKE_EMP_OR_NAME", "%" + query.LikeEmpOrName.ToUpper() + "%");
                queries.Add("(UPPER([EMP_NO]) like {0}LIKE_EMP_OR_NAME or UPPER([EMP_NAME]) like {0}LIKE_EMP_OR_NAME) \n");
            }
            // This needs both the text and a Language. The name column is EMP_NAME_ followed by
            // the language value, so "XX" searches EMP_NAME_XX.
            if (!string.IsNullOrEmpty(query.LikeEmpOrNameLang) && !string.IsNullOrEmpty(query.Language))
            {
                conditions.Add("LIKE_EMP_OR_NAME_LANG", "%" + query.LikeEmpOrNameLang.ToUpper() + "%");
                queries.Add($"(UPPER([EMP_NO]) like {{0}}LIKE_EMP_OR_NAME_LANG or UPPER([EMP_NAME_{query.Language}]) like {{0}}LIKE_EMP_OR_NAME_LANG) \n");
            }
            // HiredDate keeps employees hired on or before that day, and TerminationDate keeps
            // those not terminated before it; both compare date parts only. Giving both the same
            // day keeps everyone who was employed on that day.
            if (query.HiredDate.HasValue) { conditions.Add("HIRED_DATE", query.HiredDate.Value.Date); queries.Add("[HIRED_DATE] <= {0}HIRED_DATE \n"); }
            if (query.TerminationDate.HasValue) { conditions.Add("TERMINATION_DATE", query.TerminationDate.Value.Date); queries.Add("([TERMINATION_DATE] is null or [TERMINATION_DATE] >= {0}TERMINATION_DATE) \n"); }
            if (query.IsTerminated) queries.Add("not ([TERMINATION_DATE] is null) \n");
            // MONTH() gives 1 to 12, so MonthHired finds hires made in that month of any year.
            if (query.MonthHired.HasValue) { conditions.Add("MONTH_HIRED", query.MonthHired); queries.Add("MONTH([HIRED_DATE]) = {0}MONTH_HIRED \n"); }
            if (!string.IsNullOrEmpty(query.PayGroup)) { conditions.Add("PAY_GROUP", query.PayGroup); queries.Add("[PAY_GROUP] = {0}PAY_GROUP \n"); }
            // Each unit can be matched by a single code and by a list at once, and both conditions
            // must then hold. Location has no list.
            Code("COMPANY_CODE", query.Company, query.InCompany, queries, conditions);
            Code("DEPARTMENT_CODE", query.Department, query.InDepartment, queries, conditions);
            Code("SECTION_CODE", query.Section, query.InSection, queries, conditions);
            Code("LOCATION_CODE", query.Location, null, queries, conditions);
            Code("COST_CENTRE_CODE", query.CostCentre, query.InCostCentre, queries, conditions);
            Code("CATEGORY_CODE", query.Category, query.InCategory, queries, conditions);
            Code("CLASSIFICATION_CODE", query.Classification, query.InClassification, queries, conditions);
            Code("BRANCH_CODE", query.Branch, query.InBranch, queries, conditions);
            Code("DIVISION_CODE", query.Division, query.InDivision, queries, conditions);
            Code("OCCUPATION_CODE", query.Occupation, query.InOccupation, queries, conditions);
            In("EMP_NO", query.InEmpNo, queries, conditions);
            // Blank values are skipped, as BaseAdapter's grouping does: a list with nothing picked ("- ALL -") adds no condition.
            if (query.MapFieldGrouping != null)
                for (int i = 0; i < query.MapFieldGrouping.Count; i++)
                    if (query.MapFieldGrouping[i].Values != null && query.MapFieldGrouping[i].Values.Count > 0)
                        In(query.MapFieldGrouping[i].Field, query.MapFieldGrouping[i].Values.FindAll(v => !string.IsNullOrEmpty(v)), queries, conditions, "MAPFIELD_" + i.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// With upper set, both the value and the column are upper-cased, so "ab12" is compared as
        /// "AB12" against UPPER([EMP_NO]). The always flag adds the condition even for an empty
        /// value.
        /// </summary>
        private static void Equal(string column, string name, string value, bool upper, List<string> queries, Dictionary<string, object> conditions, bool always = false)
        {
            if (string.IsNullOrEmpty(value) && !always) return;
            conditions.Add(name, upper ? value.ToUpper() : value);
            queries.Add((upper ? $"UPPER([{column}])" : $"[{column}]") + $" = {{0}}{name} \n");
        }

        /// <summary>
        /// The upper-cased text is wrapped in %, so it matches anywhere in the column, ignoring
        /// case.
        /// </summary>
        private static void Like(string column, string name, string value, List<string> queries, Dictionary<string, object> conditions)
        {
            if (string.IsNullOrEmpty(value)) return;
            conditions.Add(name, "%" + value.ToUpper() + "%");
            queries.Add($"UPPER({column}) like {{0}}{name} \n");
        }

        /// <summary>
        /// The single code uses the column name itself as its key, while the list gets IN_ keys
        /// from In.
        /// </summary>
        private static void Code(string column, string value, List<string> values, List<string> queries, Dictionary<string, object> conditions)
        {
            if (!string.IsNullOrEmpty(value)) { conditions.Add(column, value); queries.Add($"[{column}] = {{0}}{column} \n"); }
            In(column, values, queries, conditions);
        }

        /// <summary>
        /// For example, DEPARTMENT_CODE with ["D1 ", "D2"] adds IN_DEPARTMENT_CODE_0 = "D1" and
        /// IN_DEPARTMENT_CODE_1 = "D2", together with the text [DEPARTMENT_CODE] in
        /// ({0}IN_DEPARTMENT_CODE_0, {0}IN_DEPARTMENT_CODE_1). A name that is passed in, such as
        /// MAPFIELD_ plus the grouping's position, takes the place of the IN_ prefix. This keeps
        /// two groupings on the same field from clashing.
        /// </summary>
        private static void In(string column, List<string> values, List<string> queries, Dictionary<string, object> conditions, string name = null)
        {
            if (values == null || values.Count == 0) return;
            name = name ?? "IN_" + column;
            var names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                var key = name + "_" + i.ToString(CultureInfo.InvariantCulture);
                conditions.Add(key, values[i].Trim());
                names.Add("{0}" + key);
            }
            queries.Add($"[{column}] in ({string.Join(", ", names)}) \n");
        }
    }
}
