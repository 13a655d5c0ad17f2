/*
 * Builds the SQL pieces used to read the EMP_CLD employee calendar table from a CalendarParam: the
 * select list, the WHERE clauses with their parameter values, and the ORDER BY text. GetField
 * picks the columns from Field. GetQuery adds one clause to the shared queries list for each
 * filter that is set, and stores the matching value in conditions under the same name. GetOrderBy
 * picks the sort from OrderBy. Most clauses write a {0} placeholder in front of each parameter
 * name, which is not filled here; the ID clause instead puts DbConnToken.ParamSyntax straight into
 * the text.
 */
namespace Lorrerex.Solution.Shared.Adapters
{
    using System;
    using System.Collections.Generic;
	using System.Linq;
    using System.Data;

    using Lorrerex.Shared.Items;
	
	using Lorrerex.Solution.Shared.Params;

    public class CalendarAdapter : BaseAdapter
    {
        /// <summary>
        /// This is the default table; the setter can point the adapter at another table, and the
        /// WithCodeDesc select list uses whatever TableName holds when GetField runs.
        /// </summary>
        private string _tableName = "EMP_CLD";

        public CalendarAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public override string GetField(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            CalendarParam param = (CalendarParam) iparam;

            // If Field matches neither case, the select list stays "*", so every column is read.
            string strSQL = "*";

            switch (param.Field)
            {
                case CalendarParam.Fields.Basic:
                    strSQL = "EMP_NO,[DATE],WORKCODE,GROUP_CODE,SHIFT \n";
                    break;
                case CalendarParam.Fields.WithCodeDesc:
                    // Each employee attribute comes from its own correlated subquery on EMPLOYEE
                    // keyed by EMP_NO, so a calendar row with no matching employee still comes
                    // back, with those columns NULL.
                    strSQL = TableName + ".* \n " +
                        " , (SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO = "+ TableName + ".EMP_NO) AS DEPARTMENT_CODE  \n " +
                        " , (SELECT SECTION_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS SECTION_CODE  \n " +
                        " , (SELECT COST_CENTRE_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS COST_CENTRE_CODE  \n " +
                        " , (SELECT DIVISION_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS DIVISION_CODE  \n " +
                        " , (SELECT COMPANY_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS COMPANY_CODE  \n " +
                        " , (SELECT CATEGORY_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS CATEGORY_CODE  \n " +
                        " , (SELECT JOB_GRADE_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS JOB_GRADE_CODE  \n " +
                        " , (SELECT OCCUPATION_CODE FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS OCCUPATION_CODE  \n " +
                        " , (SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = " + TableName + ".EMP_NO) AS EMP_NAME \n ";
                    break;
            }

            return strSQL;
        }

        public override void GetQuery(Lorrerex.Shared.Interfaces.IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CalendarParam param = (CalendarParam) iparam;

            // The cast to object makes the call bind to the dynamic overload below; the lists are
            // passed through unchanged, so the ref parameters only share the caller's collections.
            GetQuery((object)param, queries, conditions);
        }

        public override void GetQuery<T>(Lorrerex.Shared.Interfaces.IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // The double cast fails at run time if iparam is not a T; after it, Query and its
            // members are resolved late through dynamic.
            dynamic param = (T)(object)iparam;
            GetQuery(param, queries, conditions);
        }
        
        /// <summary>
        /// Filters are checked one by one and combine freely; because conditions.Add throws on a
        /// key that is already present, reusing a dictionary that already holds the same filter
        /// name fails.
        /// </summary>
        public void GetQuery(dynamic param, List<string> queries, Dictionary<string, object> conditions)
        {
            if ((param.Query.Id != null))
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]=" + DbConnToken.ParamSyntax + "ID ");
            }
            if ((param.Query.Date != null))
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }
            if ((param.Query.InDate != null) && (param.Query.InDate.Count > 0))
            {
                var value = "";
                // For three dates this builds "{0}DATE_0, {0}DATE_1, {0}DATE_2" and adds the keys
                // DATE_0 to DATE_2 with the matching values.
                for (var i = 0; i <= param.Query.InDate.Count - 1; i++)
                {
                    if (value == "")
                        value = "{0}DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        value = value + ", {0}DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("DATE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InDate[i]);
                }
                queries.Add("DATE  in (" + value + ") \n");
            }
            if ((param.Query.GreaterEqualDate != null))
            {
                // The parameter keys START_DATE and END_DATE do not match the property names, and
                // callers that bind values must use these keys.
                conditions.Add("START_DATE", param.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }
            if ((param.Query.LesserEqualDate != null))
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.FromEmpNo))
            {
                conditions.Add("FROM_EMP_NO", param.Query.FromEmpNo);
                queries.Add("EMP_NO>={0}FROM_EMP_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ToEmpNo))
            {
                conditions.Add("TO_EMP_NO", param.Query.ToEmpNo);
                queries.Add("EMP_NO<={0}TO_EMP_NO \n");
            }

            if ((param.Query.InEmpNo != null) && (param.Query.InEmpNo.Count > 0))
            {
                IEnumerable<string> empNos = param.Query.InEmpNo;
                // Employee numbers are written into the SQL as literals, and no conditions entry
                // is added: quotes are doubled, nulls become empty, and the values are joined with
                // commas that are then turned into ','. For example, A and B'C become 'A','B''C'.
                var s = String.Format("'{0}'", String.Join(",", empNos.Select(x => (x ?? string.Empty).Replace("'", "''"))).Replace(",", "','"));
                queries.Add("EMP_NO  in (" + s + ") \n");
            }
        }

        public override string GetOrderBy(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            CalendarParam param = (CalendarParam) iparam;

            string result = string.Empty;

            // If OrderBy matches neither case, the result is an empty string.
            switch (param.OrderBy)
            {
                case CalendarParam.OrderBys.EmpNo_Date:
                    result = "EMP_NO, [DATE]";
                    break;
                case CalendarParam.OrderBys.Date_EmpNo:
                    result = "[DATE], EMP_NO";
                    break;
            }

            return result;
        }
    }
}
