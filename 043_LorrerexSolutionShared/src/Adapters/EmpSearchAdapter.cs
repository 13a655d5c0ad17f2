/*
 * Searches the EMPLOYEE table and returns a DataTable of basic employee columns, or null when
 * nothing matches. OpenEmpBySearch either runs caller-supplied SQL or builds a filtered select.
 * Open always selects from EMPLOYEE and narrows the result by mode and role, using a module
 * subquery, extra query-setup text, a supervisor's approval list or the signed-in employee. Both
 * methods then apply the same paging: a ROW_NUMBER window on SQL Server, or a full ordered read
 * sliced in memory on Advantage. Filter column names are checked by GetFilterColumnName before
 * they enter the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

#region Lorrerex.Solution.Shared.Adapters
namespace Lorrerex.Solution.Shared.Adapters
{
    public class EmpSearchAdapter : BaseAdapter
    {
        public EmpSearchAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get { return "EMPLOYEE"; } }

        /// <summary>
        /// Module SQL in SqlByModuleLogic replaces the whole built query, and its conditions
        /// dictionary is used in place of the local one. None of the Filter properties apply in
        /// that case.
        /// </summary>
        public DataTable OpenEmpBySearch(EmpSearchItem itm)
        {
            var queryCondition = new Dictionary<string, object>();

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            bool isByQuerySetup = false;
            string strWhere = string.Empty;
            string sql = "";

            if (!string.IsNullOrEmpty(itm.SqlByModuleLogic))
            {
                sql = itm.SqlByModuleLogic;
                if (itm.ConditionByModuleLogic != null)
                {
                    queryCondition = itm.ConditionByModuleLogic;
                }
                isByQuerySetup = true;
            }
            if (!isByQuerySetup)
            {
                // The "where 1 = 1" lets every filter below start with AND and be appended without
                // checking whether it is the first.
                sql = "select  E.EMP_NO, E.EMP_NAME, E.NEW_IC, E.HIRED_DATE, E.EMAIL_AC_NO, E.DEPARTMENT_CODE,  E.OCCUPATION_CODE, E.SECTION_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.EMP_ALIAS  from " + TableName + @" as E  where 1 = 1";

                // Keeps employees who have no termination date or one on or after LoginDate, so
                // staff terminated before that date are dropped.
                if (!string.IsNullOrEmpty(itm.LoginDate))
                {
                    strWhere += " AND (TERMINATION_DATE is null or TERMINATION_DATE >= " + DbConnToken.ParamSyntax + @"TERMINATION_DATE ) ";
                    queryCondition.Add("TERMINATION_DATE", itm.LoginDate);
                }

                if (!string.IsNullOrEmpty(itm.FilterEmpNo))
                {
                    // Filters match anywhere in the value regardless of case, because both sides
                    // are upper-cased and the value is wrapped in %. For example, "ab1" matches
                    // the EMP_NO "XAB12".
                    strWhere += " AND upper(E.EMP_NO) like " + DbConnToken.ParamSyntax + @"EMP_NO";
                    queryCondition.Add(DbConnToken.ParamSyntax + "EMP_NO", "%" + itm.FilterEmpNo.ToUpper() + "%");
                }

                if (!string.IsNullOrEmpty(itm.FilterIcNo))
                {
                    strWhere += " AND upper(NEW_IC) like " + DbConnToken.ParamSyntax + @"NEW_IC";
                    queryCondition.Add(DbConnToken.ParamSyntax + "NEW_IC", "%" + itm.FilterIcNo.ToUpper() + "%");
                }

                if (!string.IsNullOrEmpty(itm.FilterEmpName))
                {
                    // One search term is tested against both the name and the alias. It is bound
                    // under two parameter names because each placeholder needs its own key.
                    strWhere += " AND ( ( upper(EMP_NAME) like " + DbConnToken.ParamSyntax + @"EMP_NAME_1  ) OR (upper(EMP_ALIAS) like " + DbConnToken.ParamSyntax + @"EMP_NAME_2 ) ) ";
                    queryCondition.Add(DbConnToken.ParamSyntax + "EMP_NAME_1", "%" + itm.FilterEmpName.ToUpper() + "%");
                    queryCondition.Add(DbConnToken.ParamSyntax + "EMP_NAME_2", "%" + itm.FilterEmpName.ToUpper() + "%");
                }

                if (!string.IsNullOrEmpty(itm.FilterFieldName))
                {
                    // A column name cannot be bound as a parameter, so it is put into the SQL text
                    // after GetFilterColumnName has checked its shape; only the value is bound.
                    strWhere += " and " + GetFilterColumnName(itm.FilterFieldName) + " = " + DbConnToken.ParamSyntax + "UNKNOWN_FIELD    \n";
                    queryCondition.Add("UNKNOWN_FIELD", itm.FilterFieldValue);
                }

                if (!string.IsNullOrEmpty(itm.FilterCompanyCode))
                {
                    strWhere += " and COMPANY_CODE = " + DbConnToken.ParamSyntax + "COMPANY_CODE    \n";
                    queryCondition.Add("COMPANY_CODE", itm.FilterCompanyCode);
                }

                sql += strWhere;
            }
             
            // sqlOriginal is the text that runs. sql stays the unwrapped query so the SQL Server
            // branch can nest it.
            var sqlOriginal = sql;
            // When GetCount or IgnorePaging is set, the query runs as built, with no ORDER BY and
            // no window.
            if (!itm.GetCount && !itm.IgnorePaging)
            {
                // Paging is done in SQL only on SQL Server with a nonzero window. Advantage gets every
                // row here and is sliced in memory below.
                if ((itm.EndCount == 0 && itm.StartCount == 0) || DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Advantage)
                {
                    // Module SQL gets no ORDER BY appended, so its own ordering, if it has one,
                    // stands.
                    sqlOriginal = sql + (isByQuerySetup ? " " : " order by EMP_NAME ");
                }
                else if (DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Mssql)
                {
                     
                    // Numbers the rows by EMP_NAME and keeps StartCount to EndCount inclusive; for
                    // example, 11 and 20 give the 11th to 20th names. The inner query must expose
                    // every listed column, module SQL included, or this select fails.
                    sqlOriginal = @"SELECT * FROM 
(
 SELECT Row_Number() OVER (ORDER BY EMP_NAME) as ROWID,
 EMP_NO,
 EMP_NAME,
 NEW_IC,
 HIRED_DATE,
 EMAIL_AC_NO,
 DEPARTMENT_CODE,
 OCCUPATION_CODE,
 SECTION_CODE,
 CATEGORY_CODE,
 JOB_GRADE_CODE,
 EMP_ALIAS
 FROM 
(
" + sql + @" ) as EMP_SEARCH  
 )as EMP_SEARCH 
 where ROWID between " + itm.StartCount + " and " + itm.EndCount + @" 
 order by EMP_NAME";
                }
                else
                {
                    // Other database sources get the full ordered result with no window.
                    sqlOriginal = sql + (isByQuerySetup ? " " : " order by EMP_NAME ");
                }                
            }
            var dtSearch = dbHelper.OpenTable(sqlOriginal, "", queryCondition);
            // Stays null when the query returns no rows, so callers get null rather than an empty
            // table.
            DataTable dtSearchResult = null;
            if (dtSearch != null && dtSearch.Rows.Count > 0)
            {
                dtSearchResult = dtSearch.Copy();                
            }

            // Slices an Advantage result in memory. StartCount is 1-based, and EndCount is clamped to
            // the row count. The clamp writes back into itm. For example, with 5 rows, a window of
            // 3–10 returns rows 3 to 5. StartCount 0 would index -1 and throw.
            if (!itm.GetCount && !itm.IgnorePaging && itm.EndCount > 0 && DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Advantage && dtSearch != null && dtSearch.Rows.Count > 0)
            {
                if (dtSearchResult != null)
                {
                    // Clearing the copy keeps its columns, so NewRow below yields rows with the
                    // same schema.
                    dtSearchResult.Rows.Clear();
                }
                if (itm.EndCount > dtSearch.Rows.Count)
                {
                    itm.EndCount = dtSearch.Rows.Count;
                }
                for (int n = itm.StartCount - 1; n < itm.EndCount; n++)
                {
                    var dr = dtSearchResult.NewRow();

                    foreach (DataColumn item in dtSearch.Columns)
                    {
                        dr[item.ColumnName] = dtSearch.Rows[n][item.ColumnName];
                    }

                    dtSearchResult.Rows.Add(dr);
                }
            }

            return dtSearchResult;
        }

        /// <summary>
        /// Builds the same filters as OpenEmpBySearch, but always selects from EMPLOYEE as E and
        /// combines the filters with one of several mode-specific queries.
        /// </summary>
        public DataTable Open(EmpSearchItem itm)
        {
            var sql = string.Empty;
            var strTempSql = string.Empty;
            var strField = " E.EMP_NO, E.EMP_NAME, E.NEW_IC, E.HIRED_DATE, E.EMAIL_AC_NO, E.DEPARTMENT_CODE,  E.OCCUPATION_CODE, E.SECTION_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.EMP_ALIAS ";
            var strWhere = string.Empty;
            var queryCondition = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(itm.LoginDate))
            {
                strWhere += " AND (TERMINATION_DATE is null or TERMINATION_DATE >= " + DbConnToken.ParamSyntax + @"TERMINATION_DATE ) ";
                queryCondition.Add("TERMINATION_DATE", itm.LoginDate);
            }

            if (!string.IsNullOrEmpty(itm.FilterEmpNo))
            {
                strWhere += " AND upper(E.EMP_NO) like " + DbConnToken.ParamSyntax + @"EMP_NO";
                queryCondition.Add("EMP_NO", "%" + itm.FilterEmpNo.ToUpper() + "%");
            }

            if (!string.IsNullOrEmpty(itm.FilterIcNo))
            {
                strWhere += " AND upper(NEW_IC) like " + DbConnToken.ParamSyntax + @"NEW_IC";
                queryCondition.Add("NEW_IC", "%" + itm.FilterIcNo.ToUpper() + "%");
            }

            if (!string.IsNullOrEmpty(itm.FilterEmpName))
            {
                strWhere += " AND ( ( upper(EMP_NAME) like " + DbConnToken.ParamSyntax + @"EMP_NAME_1  ) OR (upper(EMP_ALIAS) like " + DbConnToken.ParamSyntax + @"EMP_NAME_2 ) ) ";
                queryCondition.Add("EMP_NAME_1", "%" + itm.FilterEmpName.ToUpper() + "%");
                queryCondition.Add("EMP_NAME_2", "%" + itm.FilterEmpName.ToUpper() + "%");
            }

            if (!string.IsNullOrEmpty(itm.FilterFieldName))
            {
                strWhere += " and " + GetFilterColumnName(itm.FilterFieldName) + " = " + DbConnToken.ParamSyntax + "UNKNOWN_FIELD    \n";
                queryCondition.Add("UNKNOWN_FIELD", itm.FilterFieldValue);
            }

            if (!string.IsNullOrEmpty(itm.FilterCompanyCode))
            {
                strWhere += " and COMPANY_CODE = " + DbConnToken.ParamSyntax + "COMPANY_CODE    \n";
                queryCondition.Add("COMPANY_CODE", itm.FilterCompanyCode);
            }

            // Removes the leading " AND" or " and". Every filter starts with a four-character
            // connector, so the rest is a valid WHERE body. With no filters, strWhere becomes
            // "1 = 1" so "where" always has a condition.
            if (!string.IsNullOrEmpty(strWhere)) strWhere = strWhere.Substring(4, strWhere.Length - 4);
            else strWhere = " 1 = 1 ";

            //orderby
            var strTempOri = string.Empty;
            // strTempOri is a template whose {0} receives the finished query. It stays empty when
            // GetCount or IgnorePaging is set, and the query then runs unwrapped.
            if (!itm.GetCount && !itm.IgnorePaging)
            {
                if ((itm.EndCount == 0 && itm.StartCount == 0) || DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Advantage)
                {
                    strTempOri = " {0} order by EMP_NAME ";
                }
                else if (DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Mssql)
                {
                    strTempOri = @"SELECT * FROM 
(
 SELECT Row_Number() OVER (ORDER BY EMP_NAME) as ROWID,
 EMP_NO,
 EMP_NAME,
 NEW_IC,
 HIRED_DATE,
 EMAIL_AC_NO,
 DEPARTMENT_CODE,
 OCCUPATION_CODE,
 SECTION_CODE,
 CATEGORY_CODE,
 JOB_GRADE_CODE,
 EMP_ALIAS
 FROM 
(
{0} 
 ) as EMP_SEARCH  
 )as EMP_SEARCH 
 where ROWID between " + itm.StartCount + " and " + itm.EndCount + @" 
 order by EMP_NAME";
                }
                else {
                    strTempOri = "{0} order by EMP_NAME ";
                }
            }
            // Any mode other than "all" uses the first case that applies: module SQL, then
            // query-setup text, then the supervisor role, then a plain select.
            if (itm.Mode != "all")
            {
                if (!string.IsNullOrEmpty(itm.SqlByModuleLogic))
                {
                    strTempSql = itm.SqlByModuleLogic;
                    if (itm.ConditionByModuleLogic != null)
                    {
                        // Module conditions are merged into the filter conditions. A key already
                        // used by a filter, such as EMP_NO, makes Dictionary.Add throw
                        // ArgumentException.
                        foreach (var item in itm.ConditionByModuleLogic)
                            queryCondition.Add(item.Key, item.Value);
                    }
                    sql = string.Format(@"select {0} 
 from EMPLOYEE as E 
 inner join 
 ({1}) as sub on E.EMP_NO=sub.EMP_NO 
 where {2} ", strField, strTempSql, strWhere);
                }
                else if (!string.IsNullOrEmpty(itm.SubSqlByQuerySetup))
                {
                    // SubSqlByQuerySetup is inserted as raw SQL and ANDed with the filters, so it
                    // must be a complete boolean condition.
                    sql = string.Format(@"select {0} 
 from EMPLOYEE as E 
 where {1} and {2}", strField, strWhere, itm.SubSqlByQuerySetup);
                }
                else if (itm.CurrentRole == "sup")
                {
                    // A supervisor gets only the employees listed in CFG_APPROVAL with the
                    // signed-in employee as SUP_NO for the given module and flow. DISTINCT stops
                    // an employee from appearing once for each matching approval row.
                    strTempSql = @"select DISTINCT EMP_NO FROM CFG_APPROVAL 
 where SUP_NO = " + DbConnToken.ParamSyntax + @"SUP_NO";
                    queryCondition.Add(DbConnToken.ParamSyntax + "SUP_NO", itm.SignInEmpNo);
                    strTempSql += @" and MODULE= " + DbConnToken.ParamSyntax + @"MODULE";
                    queryCondition.Add(DbConnToken.ParamSyntax + "MODULE", itm.Module);
                    strTempSql += @" and FLOW= " + DbConnToken.ParamSyntax + @"FLOW";
                    queryCondition.Add(DbConnToken.ParamSyntax + "FLOW", itm.ApprovalFlow);
                    // The category condition is added only when a category is given; otherwise
                    // every category matches.
                    if (!string.IsNullOrEmpty(itm.ApprovalCategory))
                    {
                        strTempSql += @" and CATEOGRY= " + DbConnToken.ParamSyntax + @"CATEOGRY";
                        queryCondition.Add(DbConnToken.ParamSyntax + "CATEOGRY", itm.ApprovalCategory);
                    }
                    sql = string.Format(@"select {0} 
 from EMPLOYEE as E 
 inner join 
 ({1}) as sub on E.EMP_NO=sub.EMP_NO 
 where {2} ", strField, strTempSql, strWhere);
                }
                else
                {
                    sql = string.Format(@"select {0} 
 from EMPLOYEE as E 
 where {1}", strField, strWhere);

                    // In role mode, an employee user sees only their own record.
                    if (itm.Mode == "role" && itm.CurrentRole == "emp")
                    {
                        sql = string.Format(sql + @" and E.EMP_NO={0}SIGNIN_EMP_NO", DbConnToken.ParamSyntax);
                        queryCondition.Add("SIGNIN_EMP_NO", itm.SignInEmpNo);
                    }
                }
            }
            else
            {
                sql = string.Format(@"select {0} 
 from EMPLOYEE as E 
 where {1}", strField, strWhere);

                if (itm.Mode == "role" && itm.CurrentRole == "emp")
                {
                    sql = string.Format(sql + @" and E.EMP_NO={0}SIGNIN_EMP_NO", DbConnToken.ParamSyntax);
                    queryCondition.Add("SIGNIN_EMP_NO", itm.SignInEmpNo);
                }
            }

            // Paging wraps the query last, after the mode branch has built it, because the
            // template expects the complete select.
            if (!string.IsNullOrEmpty(strTempOri))
                sql = string.Format(strTempOri, sql);

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var dtSearch = dbHelper.OpenTable(sql, "", queryCondition);
            DataTable dtSearchResult = null;
            if (dtSearch != null && dtSearch.Rows.Count > 0)
            {
                dtSearchResult = dtSearch.Copy();                
            }
                        
            // This slice matches the one in OpenEmpBySearch, including writing the clamped
            // EndCount back into itm.
            if (!itm.GetCount && !itm.IgnorePaging && itm.EndCount > 0 && DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Advantage && dtSearch != null && dtSearch.Rows.Count > 0)
            {
                if (dtSearchResult!=null)
                {
                    dtSearchResult.Rows.Clear();                    
                }
                if (itm.EndCount > dtSearch.Rows.Count)
                {
                    itm.EndCount = dtSearch.Rows.Count;
                }
                for (int n=itm.StartCount-1;n<itm.EndCount;n++)
                {
                    var dr = dtSearchResult.NewRow();

                    foreach (DataColumn item in dtSearch.Columns)
                    {
                        dr[item.ColumnName] = dtSearch.Rows[n][item.ColumnName];
                    }

                    dtSearchResult.Rows.Add(dr);
                }
            }

            return dtSearchResult;
        }

        /// <summary>
        /// Accepts an identifier, optionally preceded by one qualifier and a dot, after trimming.
        /// "E.DEPARTMENT_CODE" passes, while "DEPT CODE" or "A.B.C" throws ArgumentException.
        /// </summary>
        private static string GetFilterColumnName(string fieldName)
        {
            var name = fieldName.Trim();
            if (!Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$"))
                throw new ArgumentException("Invalid filter column name.", "fieldName");
            return name;
        }
    }
}
#endregion
