/*
 * Builds query parts for the EMP_PROS table from an EmpProsParam: column lists, WHERE fragments
 * with their parameter values, and ORDER BY and GROUP BY text. On SQL Server, constructing the
 * adapter first runs an UPDATE that fills EMP_CODE and ID from EMP_NO and CAREERID. The MaxRecord
 * field choice and the EmpCodeCodes grouping belong together, because the aggregate query needs
 * every other selected column grouped. GetCodeInUsed queries the table directly to find rows whose
 * code columns hold a given value.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class EmpProsAdapter : BaseAdapter
    {      
        public EmpProsAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
            // The backfill runs on every construction, so each new adapter on SQL Server issues a
            // database write before any query.
            if (DbConnToken.DbSource == (int)Lorrerex.Data.Helpers.DbSourceType.Mssql)
                CopyColumnData();
        }

        public override string TableName { get { return "EMP_PROS"; } }

        public override string GetField(IParam iparam)
        {
            var param = (EmpProsParam)iparam;
            string _field = "*";
            switch (param.Field)
            {
                case EmpProsParam.Fields.Basic:
                    _field = "ID,EMP_CODE,PROGRESSION_DATE,COST_CENTRE,DEPARTMENT,SECTION,OCCUPATION,COMPANY \n";                    
                    break;
                // Selects the latest PROGRESSION_DATE per group. EMP_CODE, DEPARTMENT, OCCUPATION,
                // SECTION, COMPANY and COST_CENTRE are not aggregated, so this list needs the
                // EmpCodeCodes GROUP BY, which names exactly these columns.
                case EmpProsParam.Fields.MaxRecord:
                    _field = "EMP_CODE,Max(PROGRESSION_DATE) PROGRESSION_DATE, DEPARTMENT, OCCUPATION, SECTION, COMPANY, COST_CENTRE \n";
                    break;
            }
            return _field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EmpProsParam)iparam;
            // Each fragment names its parameter after {0}, and the key added to conditions must
            // match that name. Because conditions is a Dictionary, adding the same key twice
            // throws ArgumentException.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpCode))
            {
                conditions.Add("EMP_CODE", param.Query.EmpCode);
                queries.Add("EMP_CODE={0}EMP_CODE \n");
            }

            if (param.Query.InEmpCode != null && param.Query.InEmpCode.Count > 0)
            {
                string _emp = "";
                // Codes are inlined as quoted literals with single quotes doubled, so ["E1","E2"]
                // gives EMP_CODE in ('E1','E2').
                _emp = string.Format("'{0}'", string.Join(",", param.Query.InEmpCode.Select(v => (v ?? "").Replace("'", "''"))).Replace(",", "','"));
                queries.Add("EMP_CODE in (" + _emp + ") \n");
                 
            }

            // Each code gets its own numbered parameter and is trimmed before binding. With prefix
            // p and ["A ","B"], the fragment is CODE in (pCODE_0,pCODE_1), and conditions gains
            // CODE_0="A" and CODE_1="B". The numbered keys cannot clash with the plain CODE key
            // below.
            if (param.Query.InCode != null && param.Query.InCode.Count > 0)
            {
                string _code = "";
                for (int n = 0; n < param.Query.InCode.Count; n++)
                {
                    if (_code == "")
                    {
                        _code = DbConnToken.ParamSyntax + "CODE_" + n.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        _code = _code + "," + DbConnToken.ParamSyntax + "CODE_" + n.ToString(CultureInfo.InvariantCulture);
                    }

                    conditions.Add("CODE_" + n.ToString(CultureInfo.InvariantCulture), param.Query.InCode[n].Trim());
                }
                queries.Add("CODE in (" + _code + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            // This range is applied only when both ends have values. BETWEEN includes both dates,
            // and a range missing either end adds nothing.
            if (param.Query.BetweenEffectiveDate != null && param.Query.BetweenEffectiveDate.Item1.HasValue && param.Query.BetweenEffectiveDate.Item2.HasValue)
            {
                conditions.Add("DATE1", param.Query.BetweenEffectiveDate.Item1.Value);
                conditions.Add("DATE2", param.Query.BetweenEffectiveDate.Item2.Value);
                queries.Add("( PAY_EFFECTIVE_DATE between {0}DATE1 and {0}DATE2 ) \n");
            }
            
            // This is an upper bound only, and it is exclusive: rows dated on the given day itself
            // are left out.
            if (param.Query.EffectiveDateBefore.HasValue)                
            {
                conditions.Add("PAY_EFFECTIVE_DATE_BEFORE", param.Query.EffectiveDateBefore);
                queries.Add("( PAY_EFFECTIVE_DATE < {0}PAY_EFFECTIVE_DATE_BEFORE) \n");            
            }

            // As with the effective-date range, both ends are required. Separate keys let both
            // range filters be combined.
            if (param.Query.BetweenProgressionDate != null && param.Query.BetweenProgressionDate.Item1.HasValue && param.Query.BetweenProgressionDate.Item2.HasValue)
            {
                conditions.Add("PROG_DATE1", param.Query.BetweenProgressionDate.Item1.Value);
                conditions.Add("PROG_DATE2", param.Query.BetweenProgressionDate.Item2.Value);
                queries.Add("( PROGRESSION_DATE between {0}PROG_DATE1 and {0}PROG_DATE2 ) \n");
            }
        }


        public override string GetOrderBy(IParam iparam)
        {
            var param = (EmpProsParam)iparam;
            // The ORDER BY text stays empty unless one of the two listed orders is chosen.
            string _orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case EmpProsParam.OrderBys.EffectiveDateDesc:
                    _orderBy = "PAY_EFFECTIVE_DATE DESC";
                    break;
                case EmpProsParam.OrderBys.EmpCodeProgressionDateDesc:
                    _orderBy = "EMP_CODE,PROGRESSION_DATE DESC";
                    break;
            }
            return _orderBy;
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (EmpProsParam)iparam;
            // The GROUP BY text stays empty unless EmpCodeCodes is chosen.
            string _groupBy = string.Empty;
            switch (param.GroupBy)
            {
                case EmpProsParam.GroupBys.EmpCodeCodes:
                    _groupBy = "EMP_CODE, DEPARTMENT, OCCUPATION, SECTION, COMPANY, COST_CENTRE";
                    break;
            }
            return _groupBy;
        }

        private void CopyColumnData() {

            //emp_code,ID
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            // Rows where either column is null get both columns reset. A row that has an ID but no
            // EMP_CODE therefore also has its ID overwritten with CAREERID.
            dbHelper.ExecuteNonQuery(CommandType.Text, "update EMP_PROS set EMP_CODE = EMP_NO,ID = CAREERID where EMP_CODE is null or ID is null", null);
        } 

        /// <summary>
        /// Returns the rows where any of item.Columns equals code, selecting only those columns.
        /// The same value is bound once per column under CODE_0, CODE_1 and so on. For columns
        /// [DEPARTMENT, SECTION] and prefix p, the SQL is select DEPARTMENT,SECTION from EMP_PROS
        /// where DEPARTMENT=pCODE_0 or SECTION=pCODE_1. A null code is bound as an empty string.
        /// </summary>
        public DataTable GetCodeInUsed(string code, CodeColumnItem item)
        {
            string sql = @"select {0} from EMP_PROS where {1}";
            var columnList = "";
            var whereStr = "";
            var conditions = new Dictionary<string, object>();
            for (int i = 0; i < item.Columns.Count; i++)
            {
                if (!string.IsNullOrEmpty(columnList))
                {
                    columnList += ",";
                    whereStr += " or ";
                }
                columnList += item.Columns[i];
                whereStr += item.Columns[i] + "=" + DbConnToken.ParamSyntax + "CODE_" + i.ToString(CultureInfo.InvariantCulture);
                conditions.Add("CODE_" + i.ToString(CultureInfo.InvariantCulture), code ?? string.Empty);
            }
            sql = string.Format(sql, columnList, whereStr);
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var codeTable = dbHelper.OpenTable(sql, "temp", conditions);
            return codeTable;
        }
    }
}
