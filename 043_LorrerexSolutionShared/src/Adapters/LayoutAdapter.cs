/*
 * Builds the SQL pieces for reading layout settings from the CFG_LAYOUT table, and runs two
 * statements of its own: a delete of a page's layout rows and a column lookup for a named table.
 * GetField, GetField and GetOrderBy each cast the incoming IParam to LayoutParam and return a
 * select list, WHERE fragments and an ORDER BY list. The WHERE fragments carry a {0} placeholder
 * for the parameter prefix, and each named parameter in them matches a key added to the conditions
 * dictionary. Delete and GetTableColumns get a helper from DbHelperFactory using DbConnToken and
 * execute directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using System.Globalization;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class LayoutAdapter : BaseAdapter
    {
        public LayoutAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Names the table that Delete targets.
        /// </summary>
        public override string TableName
        {
            get
            {
                return "CFG_LAYOUT";
            }
        }

        public override string GetField(IParam iparam)
        {
            // Any Field value other than Basic leaves the select list as "*".
            LayoutParam param = (LayoutParam)iparam;
            String RetVal = "*";
            switch (param.Field)
            {
                case LayoutParam.Fields.Basic:
                    RetVal = "ID, MODULE, [TYPE], FIELD_NAME, DISPLAY_NAME, TABLE_NAME, CATEGORY, ROLE, \n";
                    RetVal += "IDENTIFIER, EDITABLE, VISIBLE, SORT_NO, WIDTH, LANGUAGE, EMP_FIELD, EMP_VALUE, \n";
                    RetVal += "HEIGHT, MANDATORY, GROUP_NAME, GROUP_SORT_NO, LINK_FIELD, RESPONSIVE, DATA_TYPE \n";
                    break;
            }
            // In a non-English connection, the plain DISPLAY_NAME column is swapped for a fallback
            // expression. With a language value of JP, the result reads DISPLAY_NAME_JP unless
            // that column is null or blank after rtrim, in which case it falls back to
            // DISPLAY_NAME. The expression is aliased back to DISPLAY_NAME. With "*", there is no
            // text to replace, so the select list is unchanged.
            if (!DbConnToken.IsEnglish)
                RetVal = RetVal.Replace("DISPLAY_NAME", "case when rtrim(DISPLAY_NAME_" + DbConnToken.Language + ") = '' or DISPLAY_NAME_" + DbConnToken.Language + " is null then DISPLAY_NAME else DISPLAY_NAME_" + DbConnToken.Language + " end AS DISPLAY_NAME"); // 若有語言二，使用該欄位

            return RetVal;
        }

        /// <summary>
        /// Appends one fragment per supplied filter and adds its value under the matching key.
        /// Dictionary.Add throws if a key is already present, so the conditions dictionary must not
        /// already hold these keys.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            LayoutParam param = (LayoutParam)iparam;
            // Id is tested against null rather than emptiness, so any non-null id filters.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Type))
            {
                conditions.Add("TYPE", param.Query.Type);
                queries.Add("TYPE={0}TYPE \n");
            }
            // Each parameter key keeps the item's original list index, so blank entries leave
            // gaps. For example, ["A", "", "B"] gives "TYPE in ({0}TYPE_0,{0}TYPE_2)" with keys
            // TYPE_0 and TYPE_2. If every entry is blank, no clause is added.
            if (param.Query.InType != null && param.Query.InType.Count > 0)
            {
                string sType = "";
                for (int i = 0; i < param.Query.InType.Count; i++)
                {
                    if (string.IsNullOrEmpty(param.Query.InType[i])) continue;
                    if (sType == "") sType = "{0}TYPE_" + i.ToString(CultureInfo.InvariantCulture);
                    else sType += ",{0}TYPE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("TYPE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InType[i]);
                }
                if (!string.IsNullOrEmpty(sType)) queries.Add("TYPE in (" + sType + ")  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Visible))
            {
                conditions.Add("VISIBLE", param.Query.Visible);
                queries.Add("VISIBLE={0}VISIBLE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.FieldName))
            {
                conditions.Add("FIELD_NAME", param.Query.FieldName);
                queries.Add("FIELD_NAME={0}FIELD_NAME \n");
            }
            if (!string.IsNullOrEmpty(param.Query.TableName))
            {
                conditions.Add("TABLE_NAME", param.Query.TableName);
                queries.Add("TABLE_NAME ={0}TABLE_NAME \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
            // The "_Blank" value selects rows whose column is empty or null, and no parameter is
            // bound for it. Role, Language, EmpValue and GroupName all share this rule.
            if (param.Query.Role == "_Blank")
            {
                queries.Add("(ROLE = '' or ROLE is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Role))
            {
                conditions.Add("ROLE", param.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }

            if (param.Query.Language == "_Blank")
            {
                queries.Add("(LANGUAGE = '' or LANGUAGE is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Language))
            {
                conditions.Add("LANGUAGE", param.Query.Language);
                queries.Add("LANGUAGE={0}LANGUAGE \n");
            }

            if (param.Query.EmpValue == "_Blank")
            {
                queries.Add("(EMP_VALUE = '' or EMP_VALUE is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.EmpValue))
            {
                conditions.Add("EMP_VALUE", param.Query.EmpValue);
                queries.Add("EMP_VALUE={0}EMP_VALUE \n");
            }

            if (param.Query.GroupName == "_Blank")
            {
                queries.Add("(GROUP_NAME = '' or GROUP_NAME is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.GroupName))
            {
                conditions.Add("GROUP_NAME", param.Query.GroupName);
                queries.Add("GROUP_NAME={0}GROUP_NAME \n");
            }
        }

        /// <summary>
        /// OrderBy values other than the three listed return an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            LayoutParam param = (LayoutParam)iparam;
            string RetVal = String.Empty;
            switch (param.OrderBy)
            {
                case LayoutParam.OrderBys.SortNo:
                    RetVal = "SORT_NO";
                    break;
                case LayoutParam.OrderBys.TableNameSortNo:
                    RetVal = "TABLE_NAME, SORT_NO";
                    break;
                case LayoutParam.OrderBys.TypeRoleSort:
                    RetVal = "[TYPE], ROLE, SORT_NO";
                    break;
            }
            return RetVal;
        }

        /// <summary>
        /// 刪除某頁面設定的layout
        /// </summary>
        /// <param name="tableName">資源表(該頁面)</param>
        /// <param name="access">欄位是增刪改搜顯示哪種</param>
        /// <param name="gridType"></param>
        /// <returns></returns>
        public bool Delete(string tableName, string access, string gridType)
        {
            // The conditions and fragments are built only when tableName is non-empty. Access is
            // always bound in that case, while GRID_TYPE is bound only when gridType is non-empty.
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            if (!string.IsNullOrEmpty(tableName))
            {
                conditions.Add("TABLE_NAME", tableName);
                conditions.Add("ACCESS", access);
                queries.Add("[TABLE_NAME] ={0}TABLE_NAME \n");
                queries.Add("[ACCESS] ={0}ACCESS \n");
                if (!string.IsNullOrEmpty(gridType))
                {
                    conditions.Add("GRID_TYPE", gridType);
                    queries.Add("[GRID_TYPE] ={0}GRID_TYPE \n");
                }
            }
            // The fragments are joined by JoinQuery onto "delete from CFG_LAYOUT". Each fragment
            // keeps its {0} placeholder.
            String sql = String.Format("delete from {0} {1}", this.TableName, this.JoinQuery(queries, ""));
            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);
            int delRows = dbHelper.ExecuteNonQuery(sql, conditions);
            // Returns true only when at least one row was removed. A delete that matches nothing
            // returns false.
            return delRows > 0;
        }

        /// <summary>
        /// 取得傳入的table欄位資訊
        /// </summary>
        /// <param name="tableName">傳入的tableName</param>
        /// <returns></returns>
        public DataTable GetTableColumns(string tableName)
        {
            IDbHelper dbHelper = DbHelperFactory.Instance(DbConnToken);
            string sql = "";
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            // The name is uppercased before the check, so lowercase "drop" or "delete" is caught
            // as well. The uppercased name is also the value that gets bound as the parameter.
            tableName = tableName.ToUpper();
            if (tableName.Contains("'") || tableName.Contains("DELETE") || tableName.Contains("DROP"))
            {
                // A name containing a quote, DELETE or DROP returns null before any statement
                // runs.
                return null;
            }
            conditions.Add("TABLE_NAME", tableName);
            // DbSource 1 reads every column of SYS.COLUMNS for the object's id. Any other source
            // reads only NAME from SYSTEM.COLUMNS, filtered by PARENT, so callers get different
            // column sets depending on the source.
            switch (DbConnToken.DbSource)
            {
                case 1: // mssql
                    sql += " SELECT * FROM SYS.COLUMNS WHERE OBJECT_ID = OBJECT_ID({0}TABLE_NAME)  ";
                    break;
                default:
                    sql = "SELECT NAME FROM SYSTEM.COLUMNS WHERE PARENT = {0}TABLE_NAME";
                    break;
            }
            // {0} is the source's parameter prefix, as the other adapters' statements fill it in
            DataTable dt = dbHelper.OpenTable(string.Format(sql, DbConnToken.ParamSyntax), null, conditions);
            if (dt == null)
            {
                // When no table comes back, ErrMsg is cleared, so the caller receives null with no
                // error message set.
                ErrMsg = null;
            }
            return dt;
        }
    }
}
