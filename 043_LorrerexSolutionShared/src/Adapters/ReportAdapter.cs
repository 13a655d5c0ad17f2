/*
 * Reads the CFG_REPORT table of report definitions and can seed one CcGroup entry for a module.
 * GetField returns the column list and localizes NAME when DbConnToken is not English. GetQuery
 * appends one clause per filled filter with a same-named conditions entry, and GetOrderBy picks
 * SORT_NO ordering. LoadCcGroup builds a conditional insert that differs by DbSource and runs it
 * through the helper from DbHelperFactory.Instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Data.Helpers;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ReportAdapter : BaseAdapter
    {
        public override string TableName
        {
            get
            {
                return "CFG_REPORT";
            }
        }
        public ReportAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Get Fields
        /// </summary>
        /// <param name="iparam"></param>
        /// <returns></returns>
        public override string GetField(IParam iparam)
        {
            ReportParam reportParam = (ReportParam)iparam;
            string fieldNames = "*";
            switch (reportParam.Field)
            {
                case ReportParam.Fields.Basic:
                    fieldNames = "ID, MODULE, VALUE, NAME, ROLE, TEMPLATE, SORT_NO, [SQL], ACTIVE, [TYPE], PROFILE, FLOW, \n";
                    fieldNames += "FILTER, CUSTOM_KEY, CHART_TYPE, CHART_SCRIPT, CHART_HTML, FORMAT, NAMESPACE, LANGUAGE, \n";
                    fieldNames += "CUSTOM_VALUE1,CUSTOM_VALUE2,CUSTOM_VALUE3,CUSTOM_VALUE4,CUSTOM_VALUE5,CUSTOM_VALUE6 \n";
                    break;
            }
            // When the token is not English, NAME is swapped for an expression that falls back to
            // NAME if the language column is null or blank. With Language FR it becomes case when
            // rtrim(NAME_FR) = '' or NAME_FR is null then NAME else NAME_FR end AS NAME. The match
            // needs NAME followed by a comma, which only the Basic list has, so "*" is left
            // untouched.
            if (!DbConnToken.IsEnglish) fieldNames = fieldNames.Replace("NAME,", "case when rtrim(NAME_" + DbConnToken.Language + ") = '' or NAME_" + DbConnToken.Language + " is null then NAME else NAME_" + DbConnToken.Language + " end AS NAME,");
            return fieldNames;
        }
        /// <summary>
        /// Get Query
        /// </summary>
        /// <param name="iparam"></param>
        /// <returns></returns>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ReportParam reportParam = (ReportParam)iparam;
            if (reportParam.Query.Id != null)
            {
                conditions.Add("ID", reportParam.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // _Blank is a sentinel meaning reports with no role: it adds a null-or-empty test and
            // no conditions entry. Language uses the same sentinel further down.
            if (reportParam.Query.Role == "_Blank")
            {
                queries.Add("(ROLE is null or ROLE='') \n");
            }
            else if (!string.IsNullOrEmpty(reportParam.Query.Role))
            {
                conditions.Add("ROLE", reportParam.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Value))
            {
                conditions.Add("VALUE", reportParam.Query.Value);
                queries.Add("[VALUE]={0}VALUE \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Value2))
            {
                conditions.Add("VALUE2", reportParam.Query.Value2);
                queries.Add("[VALUE2]={0}VALUE2 \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Active))
            {
                conditions.Add("ACTIVE", reportParam.Query.Active);
                queries.Add("ACTIVE={0}ACTIVE \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Module))
            {
                conditions.Add("MODULE", reportParam.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Type))
            {
                conditions.Add("TYPE", reportParam.Query.Type);
                queries.Add("TYPE={0}TYPE \n");
            }
            if (!string.IsNullOrEmpty(reportParam.Query.Language))
            {
                if (reportParam.Query.Language == "_Blank") queries.Add("(LANGUAGE IS NULL OR LANGUAGE='') \n");
                else
                {
                    conditions.Add("LANGUAGE", reportParam.Query.Language);
                    queries.Add("LANGUAGE={0}LANGUAGE \n");
                }
            }
            // Each flow gets a numbered key (FLOW_0, FLOW_1 and so on) holding its trimmed value,
            // and ParamSyntax is written directly into the in list.
            if ((reportParam.Query.InFlow != null) && (reportParam.Query.InFlow.Count > 0))
            {
                string temp = "";
                for (int i = 0; i < reportParam.Query.InFlow.Count; i++)
                {
                    string key = "FLOW_" + i.ToString(CultureInfo.InvariantCulture);
                    if (temp.Equals("")) temp = DbConnToken.ParamSyntax + key;
                    else temp = temp + ", " + DbConnToken.ParamSyntax + key;
                    conditions.Add(key, reportParam.Query.InFlow[i].Trim());
                }
                queries.Add("FLOW  in (" + temp + ") \n");
            }
        }

        /// <summary>
        /// Returns an empty string unless SortNo or SortNoName is chosen; SortNoName breaks SORT_NO
        /// ties by NAME.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ReportParam reportParam = (ReportParam)iparam;
            string orderBy = string.Empty;
            switch (reportParam.OrderBy)
            {
                case ReportParam.OrderBys.SortNo:
                    orderBy = "SORT_NO";
                    break;
                case ReportParam.OrderBys.SortNoName:
                    orderBy = "SORT_NO, NAME";
                    break;
            }
            return orderBy;
        }

        public int LoadReport()
        {
            int result = 0;
            return result;
        }

        public int LoadCcGroup(string module)
        {
            string sql = string.Empty;
            // DbSource 1 and 3 get the same guarded insert in two syntaxes. Both insert the
            // CcGroup row only if the module has none, and the form for 3 also passes DEFAULT for
            // ID. Any other DbSource leaves sql empty and conditions null.
            switch (DbConnToken.DbSource)
            {
                case 1:
                    sql = "if not exists (select * from CFG_REPORT where MODULE = " + DbConnToken.ParamSyntax + "MODULE AND VALUE ='CcGroup') begin insert into [CFG_REPORT] (NAME, VALUE, ROLE, MODULE, FLOW, [NAMESPACE], [SQL], TEMPLATE, ACTIVE, SORT_NO, TYPE) VALUES('CcGroup', 'CcGroup', 'admin', " + DbConnToken.ParamSyntax + "MODULE, " + DbConnToken.ParamSyntax + "FLOW,'Lorrerex.Solution.Shared', NULL, 'CcGroup.xls', '1', 1, 'report'); end ";
                    break;
                case 3:
                    sql = "if not exists (select * from CFG_REPORT where MODULE =" + DbConnToken.ParamSyntax + "MODULE and VALUE ='CcGroup') then insert into [CFG_REPORT] (NAME, VALUE, ROLE, MODULE, FLOW, [NAMESPACE], ID,[SQL], TEMPLATE, ACTIVE, SORT_NO, TYPE) VALUES('CcGroup', 'CcGroup', 'admin', " + DbConnToken.ParamSyntax + "MODULE, " + DbConnToken.ParamSyntax + "FLOW,'Lorrerex.Solution.Shared', DEFAULT, NULL, 'CcGroup.xls', '1', 1, 'report'); end if";
                    break;
            }
            Dictionary<string, object> conditions = null;
            if (!string.IsNullOrEmpty(sql))
                conditions = new Dictionary<string, object>() { { DbConnToken.ParamSyntax + "MODULE", module }, { DbConnToken.ParamSyntax + "FLOW", module.ToLower() } };
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var resultInt = dbHelper.ExecuteNonQuery(CommandType.Text, sql, conditions);
            return resultInt;
        }
    }
}
