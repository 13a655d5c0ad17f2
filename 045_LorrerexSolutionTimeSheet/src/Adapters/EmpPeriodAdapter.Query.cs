/*
 * Turns the filter fields of a dynamic query object into SQL condition fragments for employee
 * period rows. GetQuery appends one fragment per filled field to queries and, for the scalar
 * fields, stores the value in conditions under the key the fragment names after a {0} marker. The
 * list filters instead write their values into the fragment as quoted literals and add nothing to
 * conditions. Callers supply both collections and combine them afterward.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Core;
using Lorrerex.Solution.Shared;
using System.Collections;

using Lorrerex.Solution.TimeSheet.Adapters;
namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public partial class EmpPeriodAdapter : BaseAdapter
    {
        /// <summary>
        /// Null or empty strings are skipped, so an unset field adds no condition. Conditions uses
        /// Dictionary.Add, which throws if the caller already holds one of these keys.
        /// </summary>
        public void GetQuery(dynamic param, List<string> queries, Dictionary<string, object> conditions)
        {
	    if (!String.IsNullOrEmpty(param.Query.Category)) 
	    {			
		conditions.Add("CATEGORY", param.Query.Category);
		queries.Add("CATEGORY={0}CATEGORY \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.EmpNo)) 
	    {			
		conditions.Add("EMP_NO", param.Query.EmpNo);
		queries.Add("EMP_NO = {0}EMP_NO \n");
	    }
	    // The FROM and TO keys give an inclusive employee number range, and either end may be
	    // given alone.
	    if (!String.IsNullOrEmpty(param.Query.FromEmpNo)) 
	    {
		conditions.Add("FROM_EMP_NO", param.Query.FromEmpNo);
		queries.Add("EMP_NO>={0}FROM_EMP_NO \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.ToEmpNo)) 
	    {			
		conditions.Add("TO_EMP_NO", param.Query.ToEmpNo);
		queries.Add("EMP_NO<={0}TO_EMP_NO \n");
	    }
	    if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0) 
	    {
		// Each value is converted to text, its single quotes are doubled, and the results are
		// joined. For example, A and O'B join to A,O''B, each comma becomes ',' and the outer
		// quotes give 'A','O''B'.
		var inEmpNo = "'" + String.Join(",", ((IEnumerable)param.Query.InEmpNo).Cast<object>().Select(v => Convert.ToString(v).Replace("'", "''"))).Replace(",", "','") + "'";
		queries.Add("EMP_NO  in (" + inEmpNo + ") \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.Year)) 
	    {			
		conditions.Add("YEAR", param.Query.Year);
		queries.Add("YEAR={0}YEAR \n");
	    }
	    if (param.Query.InYear != null && param.Query.InYear.Count > 0) 
	    {
		var inYear = "'" + String.Join(",", ((IEnumerable)param.Query.InYear).Cast<object>().Select(v => Convert.ToString(v).Replace("'", "''"))).Replace(",", "','") + "'";
		queries.Add("YEAR  in (" + inYear + ") \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.GreaterEqualYear)) 
	    {			
		conditions.Add("START_YEAR", param.Query.GreaterEqualYear);
		queries.Add("YEAR >= {0}START_YEAR \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.LesserEqualYear)) 
	    {			
		conditions.Add("END_YEAR", param.Query.LesserEqualYear);
		queries.Add("YEAR <= {0}END_YEAR \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.Period)) 
	    {			
		conditions.Add("PERIOD", param.Query.Period);
		queries.Add("PERIOD = {0}PERIOD \n");
	    }
	    if (param.Query.InPeriod != null && param.Query.InPeriod.Count > 0) 
	    {
		var inPeriod = "'" + String.Join(",", ((IEnumerable)param.Query.InPeriod).Cast<object>().Select(v => Convert.ToString(v).Replace("'", "''"))).Replace(",", "','") + "'";
		queries.Add("PERIOD  in (" + inPeriod + ") \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.GreaterEqualPeriod)) 
	    {			
		conditions.Add("START_PERIOD", param.Query.GreaterEqualPeriod);
		queries.Add("PERIOD >= {0}START_PERIOD \n");
	    }
	    if (!String.IsNullOrEmpty(param.Query.LesserEqualPeriod)) 
	    {			
		conditions.Add("END_PERIOD", param.Query.LesserEqualPeriod);
		queries.Add("PERIOD <= {0}END_PERIOD \n");
	    }
	    // One DATE value is bound twice, so only rows whose START_DATE to END_DATE span covers
	    // that date match.
	    if (param.Query.BetweenStartEndDate != null) 
	    {			
		conditions.Add("DATE", param.Query.BetweenStartEndDate);
		queries.Add("START_DATE<={0}DATE \n");
		queries.Add("END_DATE>={0}DATE \n");
	    }
        }
    }
}
