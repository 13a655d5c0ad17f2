/*
 * Reads and writes rows of the E_SETUP0 settings table through a DbConnect passed in by the
 * caller, binding every input value as a named parameter built from DbConn.ParamSyntax. Open is
 * the general reader. The caller fills a Parameter with Query filters and an OrderBy, and Open
 * turns each non-empty filter into a WHERE clause joined by AND, then loads the rows into the
 * table named sTableName. Insert, the two Update overloads and Delete each write one
 * MiscSettingItem, while the older methods run fixed queries by category, parameter or value.
 * Every method copies DbConn.ErrMsg into ErrMsg only on failure, so a message left by an earlier
 * call survives a later success.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public partial class ParameterAdapter : BaseAdapter
    {
        #region QUERY
        /// <summary>
        /// Filter values for Open. A null or empty string leaves that column unfiltered, so an
        /// empty column value can never be matched through this struct. Parameter holds the struct
        /// in a field, so callers can assign prm.Query.Param and the other members in place.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string Param;
            public string Category;
            public string Value;
            public string Memo;
            /// <summary>
            /// Appended to the WHERE clause exactly as written, with no bound value, so it must
            /// already be valid SQL for the target database. It lands after the VALUE filter and
            /// before the SUB_CATEGORY filter.
            /// </summary>
            public string SubQueryString;
            public string SubCategory;
            public string Module;
            public string Access;
            public String Visible;
            /// <summary>
            /// Each entry becomes its own bound placeholder inside a PARAM IN (...) clause. When
            /// Param is also set, both tests are joined by AND and must both hold.
            /// </summary>
            public List<string> lstParam;//提供一个list列表出来供查询使用
        };
        public enum Field
        {
            Default
        };
        /// <summary>
        /// Open tests only SortOrder and Descending. Param is the default value of a new Parameter
        /// and falls through to ascending PARAM order.
        /// </summary>
        public enum OrderBy
        {
            Param,
            SortOrder,
            Descending
        };
        /// <summary>
        /// The bundle handed to Open. A new instance already holds an empty Query and
        /// OrderBy.Param, so Open with nothing set returns every row ordered by PARAM ascending.
        /// </summary>
        public class Parameter
        {
            public ParameterAdapter.Field Field;
            public Query Query = new Query();
            public ParameterAdapter.GroupBy GroupBy;//(Not Applicable)
            public ParameterAdapter.OrderBy OrderBy;

        }
        #endregion

        #region OPEN
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();

            // Starts empty, so the first filter that applies writes " where " and each later one
            // writes " and ". Clauses always appear in the order of the checks below.
            string sqlWhere = string.Empty;

            // Example: with Param "A" and Category "B", sqlWhere ends as " where  PARAM=" +
            // ParamSyntax + "PARAM and  CATEGORY=" + ParamSyntax + "CATEGORY", and "A" and "B" sit
            // under the keys PARAM and CATEGORY.
            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Param))
            {
                // Keys in this method are bare column names, while Insert and Update put
                // ParamSyntax in front of theirs. New filters added here should use the bare form
                // like the rest of Open.
                dictParam.Add("PARAM", prmMiscSetting.Query.Param);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " PARAM=" + DbConn.ParamSyntax + "PARAM";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Category))
            {
                dictParam.Add("CATEGORY", prmMiscSetting.Query.Category);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Value))
            {
                dictParam.Add("VALUE", prmMiscSetting.Query.Value);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " VALUE=" + DbConn.ParamSyntax + "VALUE";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.SubQueryString))
            {
                // No dictionary entry is added here, so this method binds no value for any
                // placeholder written inside SubQueryString.
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " " + prmMiscSetting.Query.SubQueryString;
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.SubCategory))
            {
                dictParam.Add("SUB_CATEGORY", prmMiscSetting.Query.SubCategory);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " SUB_CATEGORY=" + DbConn.ParamSyntax + "SUB_CATEGORY";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Module))
            {
                dictParam.Add("MODULE", prmMiscSetting.Query.Module);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " MODULE=" + DbConn.ParamSyntax + "MODULE";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Memo))
            {
                dictParam.Add("MEMO", prmMiscSetting.Query.Memo);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " MEMO=" + DbConn.ParamSyntax + "MEMO";
            }

            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Access))
            {
                dictParam.Add("ACCESS", prmMiscSetting.Query.Access);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " ACCESS=" + DbConn.ParamSyntax + "ACCESS";
            }
            if (!string.IsNullOrEmpty(prmMiscSetting.Query.Visible))
            {
                dictParam.Add("VISIBLE", prmMiscSetting.Query.Visible);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " VISIBLE=" + DbConn.ParamSyntax + "VISIBLE";
            }

            if (prmMiscSetting.Query.lstParam != null && prmMiscSetting.Query.lstParam.Count > 0)
            {
                List<string> lstInParam = new List<string>();
                for (int i = 0; i < prmMiscSetting.Query.lstParam.Count; i++)
                {
                    // Null entries are bound as empty strings, and each key is named by its index,
                    // so duplicate values get separate keys. For ["X", null] the keys are
                    // PARAM_IN0 = "X" and PARAM_IN1 = "", and the clause reads PARAM in
                    // (pPARAM_IN0,pPARAM_IN1), where p is ParamSyntax.
                    dictParam.Add("PARAM_IN" + i, prmMiscSetting.Query.lstParam[i] ?? string.Empty);
                    lstInParam.Add(DbConn.ParamSyntax + "PARAM_IN" + i);
                }
                string userNameIn = string.Join(",", lstInParam);

                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += " PARAM in (" + userNameIn + ")";
            }

            string sqlOrderBy;
            sqlOrderBy = "";

            // SORT_ORDER has no second sort key, so rows that share a sort value come back in
            // whatever order the database returns them.
            if (prmMiscSetting.OrderBy == OrderBy.SortOrder)
            {
                sqlOrderBy = "order by SORT_ORDER";
            }
            else if (prmMiscSetting.OrderBy == OrderBy.Descending)
                sqlOrderBy = "order by PARAM desc";
            else
                sqlOrderBy = "order by PARAM asc";
            string sQuery;
            // The WHERE text fills {0} and the ORDER BY text fills {1}. With no filters {0} is
            // empty and every row is read. ID is among the selected columns, so a row read here
            // carries the value that Delete can match on.
            sQuery = "select PARAM,SUB_CATEGORY,MEMO,CATEGORY,VALUE,DESCR,SORT_ORDER,ID,MODULE,VISIBLE,COLUMN_INDEX from E_SETUP0 {0} {1}";
            sQuery = string.Format(sQuery, sqlWhere, sqlOrderBy);

            // This call uses the three-argument OpenTable overload with no transaction flag,
            // unlike the other readers in this class.
            bool bRetVal = DbConn.OpenTable(sQuery, sTableName, dictParam);
            if (!bRetVal) ErrMsg = DbConn.ErrMsg;

            return bRetVal;
        }
        #endregion OPEN
        #region Re-lay Code
        #region Operation
        /// <summary>
        /// 新增MiscSetting
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bIsWithTrans"></param>
        /// <param name="itmMiscSetting"></param>
        /// <returns>Return the Boolean.</returns>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting)
        {
            // Writes nine columns from the item. ID and SORT_ORDER are not in the column list, so
            // their values are left to the database.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmMiscSetting.Param);
            dictParam.Add(DbConn.ParamSyntax + "VALUE", itmMiscSetting.Value);
            dictParam.Add(DbConn.ParamSyntax + "MEMO", itmMiscSetting.Memo);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmMiscSetting.Category);
            dictParam.Add(DbConn.ParamSyntax + "SUB_CATEGORY", itmMiscSetting.SubCategory);
            dictParam.Add(DbConn.ParamSyntax + "MODULE", itmMiscSetting.Module);
            dictParam.Add(DbConn.ParamSyntax + "VISIBLE", itmMiscSetting.Visible);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_INDEX", itmMiscSetting.ColumnIndex);
            dictParam.Add(DbConn.ParamSyntax + "DESCR", itmMiscSetting.Descr);
            // The placeholder list must stay in the same order as the column list. The dictionary
            // keys match the placeholders text for text, including the ParamSyntax prefix.
            string sQuery = "insert into E_SETUP0 ( PARAM,VALUE,MEMO,CATEGORY,SUB_CATEGORY,MODULE,VISIBLE,COLUMN_INDEX,DESCR) values ( " +
                DbConn.ParamSyntax + "PARAM," + DbConn.ParamSyntax + "VALUE," + DbConn.ParamSyntax + "MEMO," + DbConn.ParamSyntax + "CATEGORY," +
                DbConn.ParamSyntax + "SUB_CATEGORY," + DbConn.ParamSyntax + "MODULE," + DbConn.ParamSyntax + "VISIBLE," + DbConn.ParamSyntax + "COLUMN_INDEX," + DbConn.ParamSyntax + "DESCR)";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, dictParam);
            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRetVal;
        }


        /// <summary>
        /// 更新MiscSetting
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bIsWithTrans"></param>
        /// <param name="itmMiscSetting"></param>
        /// <returns>Return the Boolean.</returns>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting)
        {

            // PARAM and CATEGORY only locate the row and are never changed here. MODULE, DESCR and
            // COLUMN_INDEX keep their stored values.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmMiscSetting.Param);
            dictParam.Add(DbConn.ParamSyntax + "VALUE", itmMiscSetting.Value);
            dictParam.Add(DbConn.ParamSyntax + "MEMO", itmMiscSetting.Memo);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmMiscSetting.Category);
            dictParam.Add(DbConn.ParamSyntax + "SORT_ORDER", itmMiscSetting.SortOrder);
            dictParam.Add(DbConn.ParamSyntax + "SUB_CATEGORY", itmMiscSetting.SubCategory);
            // An empty Visible keeps the stored VISIBLE value instead of overwriting it with an
            // empty one. The same test is repeated in the SQL text below, so the placeholder and
            // its dictionary entry are always added together.
            if (!string.IsNullOrEmpty(itmMiscSetting.Visible))
            {
                dictParam.Add(DbConn.ParamSyntax + "VISIBLE", itmMiscSetting.Visible);
            }
            // With Visible "Y" the SET list ends ",SUB_CATEGORY=pSUB_CATEGORY ,VISIBLE=pVISIBLE".
            // With Visible empty it ends at pSUB_CATEGORY, followed only by spaces, and goes
            // straight to the WHERE clause.
            string sQuery = "update E_SETUP0 set  VALUE=" +
                DbConn.ParamSyntax + "VALUE ,MEMO=" + DbConn.ParamSyntax + "MEMO ,SORT_ORDER=" + DbConn.ParamSyntax + "SORT_ORDER ,SUB_CATEGORY=" +
                DbConn.ParamSyntax + "SUB_CATEGORY" + (!string.IsNullOrEmpty(itmMiscSetting.Visible) ? " ,VISIBLE=" : " ") +
                (!string.IsNullOrEmpty(itmMiscSetting.Visible) ? DbConn.ParamSyntax + "VISIBLE" : " ") + " where PARAM =" +
                DbConn.ParamSyntax + "PARAM and CATEGORY =" + DbConn.ParamSyntax + "CATEGORY";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, dictParam);
            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRetVal;
        }
        /// <summary>
        /// 更新MiscSetting---取旧参数
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bIsWithTrans"></param>
        /// <param name="itmMiscSetting"></param>
        /// <returns>Return the Boolean.</returns>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting, string sOldParam)
        {

            // Works like the first Update but also rewrites PARAM itself. The row is located by
            // sOldParam and CATEGORY, and PARAM then takes itmMiscSetting.Param, so renaming "A"
            // to "B" passes "A" as sOldParam and "B" in the item.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmMiscSetting.Param);
            dictParam.Add(DbConn.ParamSyntax + "VALUE", itmMiscSetting.Value);
            dictParam.Add(DbConn.ParamSyntax + "MEMO", itmMiscSetting.Memo);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmMiscSetting.Category);
            dictParam.Add(DbConn.ParamSyntax + "SORT_ORDER", itmMiscSetting.SortOrder);
            dictParam.Add(DbConn.ParamSyntax + "SUB_CATEGORY", itmMiscSetting.SubCategory);
            // OLD_PARAM is bound only for the WHERE clause. CATEGORY both locates the row and
            // stays unchanged.
            dictParam.Add(DbConn.ParamSyntax + "OLD_PARAM", sOldParam);
            if (!string.IsNullOrEmpty(itmMiscSetting.Visible))
            {
                dictParam.Add(DbConn.ParamSyntax + "VISIBLE", itmMiscSetting.Visible);
            }
            string sQuery = "update E_SETUP0 set PARAM=" + DbConn.ParamSyntax + "PARAM " +
                ",VALUE=" + DbConn.ParamSyntax + "VALUE ,MEMO=" + DbConn.ParamSyntax + "MEMO ,SORT_ORDER=" + DbConn.ParamSyntax + "SORT_ORDER ,SUB_CATEGORY=" +
                DbConn.ParamSyntax + "SUB_CATEGORY" + (!string.IsNullOrEmpty(itmMiscSetting.Visible) ? " ,VISIBLE=" : " ") +
                (!string.IsNullOrEmpty(itmMiscSetting.Visible) ? DbConn.ParamSyntax + "VISIBLE" : " ") + " where PARAM =" +
                DbConn.ParamSyntax + "OLD_PARAM and CATEGORY =" + DbConn.ParamSyntax + "CATEGORY";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, dictParam);
            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// 删除MiscSetting
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bIsWithTrans"></param>
        /// <param name="itmMiscSetting"></param>
        /// <returns>Return the Boolean.</returns>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            string sqlWhere = string.Empty;
            // A non-empty Id takes priority: the row is matched by ID alone, and Param and
            // Category are ignored. Only when Id is null or empty does the match fall back to
            // PARAM plus CATEGORY, which removes every row that shares that pair.
            if (!string.IsNullOrEmpty(itmMiscSetting.Id))
            {
                dictParam.Add("ID", itmMiscSetting.Id);
                sqlWhere = sqlWhere + " where ID=" + DbConn.ParamSyntax + "ID";
            }
            else
            {
                dictParam.Add("PARAM", itmMiscSetting.Param);
                dictParam.Add("CATEGORY", itmMiscSetting.Category);
                sqlWhere = sqlWhere + " where PARAM =" + DbConn.ParamSyntax + "PARAM and CATEGORY =" + DbConn.ParamSyntax + "CATEGORY";
            }

            string sQuery;
            sQuery = "delete from E_SETUP0 {0}";
            sQuery = string.Format(sQuery, sqlWhere);
            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, dictParam);
            if (!bRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRetVal;
        }
        #endregion
        #endregion Operation
        #region Unknow
        public bool GetParamByModule(ref DbConnect DbConn, string tableName, string eModule)
        {
            return true;
        }

        public bool GetParamByParam(ref DbConnect DbConn, string tableName, string eModule, string paramValue)
        {
            return true;
        }

        public bool GetEmailSetting(ref DbConnect DbConn)
        {
            return true;
        }

        public bool GetDomainInfo(ref DbConnect DbConn)
        {
            return true;
        }

        public bool GetDBVersion(ref DbConnect DbConn, string eModule)
        {
            return true;
        }
        #endregion

        // Open Parameter Table
        // 后续弃用
        #region To Be Discard

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]

        /// <summary>
        /// Open "PARAM,DESCR,VALUE,MEMO" Column
        /// </summary>
        /// <returns>Return the Boolean</returns>
        public bool OpenTableParameter(ref DbConnect DbConn,
            bool bWithTrans, string sTableName, string sCategory)
        {
            // Reads four columns for one category. A null sCategory is bound as an empty string,
            // so it matches only rows whose CATEGORY is empty, not all rows.
            string sQuery;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", sCategory ?? string.Empty);
            sQuery = "select PARAM,DESCR,VALUE,MEMO from E_SETUP0 where CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }


        /// <summary>
        /// Open "PARAM,DESCR,VALUE,MEMO" Column
        /// </summary>
        /// <returns>Return the Boolean</returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]
        public bool OpenTableParameter(ref DbConnect DbConn,
            bool bWithTrans, string sTableName, string sCategory, string sFilterString)
        {
            string sQuery;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();


            // Both filters are optional, and with neither the query returns every row. The
            // ToUpper().Contains("WHERE") test scans the SQL built so far, so the first filter
            // that applies opens the clause and the second one extends it.
            sQuery = "select PARAM,DESCR,VALUE,MEMO from E_SETUP0";

            if (!string.IsNullOrEmpty(sCategory))
            {
                if (sQuery.ToUpper().Contains("WHERE")) sQuery += " and";
                else sQuery += " where";

                dictParam.Add(DbConn.ParamSyntax + "CATEGORY", sCategory);
                sQuery = sQuery + " CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
            }

            if (!string.IsNullOrEmpty(sFilterString))
            {
                if (sQuery.ToUpper().Contains("WHERE")) sQuery += " and";
                else sQuery += " where";

                // sFilterString is appended as raw SQL, with no bound values.
                sQuery = sQuery + " " + sFilterString;
            }

            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        /// <summary>
        /// Open "PARAM,DESCR,MEMO,VALUE" Column
        /// </summary>
        /// <returns>Return the Boolean</returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]
        public bool OpenTableParameterByParam(ref DbConnect DbConn,
            bool bWithTrans, string sTableName, string sCategory, string sParam)
        {
            // Returns the rows for one category and parameter name. Nulls are passed to DbConnect
            // unchanged, unlike ReadParameter, which turns them into empty strings.
            Dictionary<string, object> dictColumnNameValue = new Dictionary<string, object>();
            dictColumnNameValue.Add(DbConn.ParamSyntax + "CATEGORY", sCategory);
            dictColumnNameValue.Add(DbConn.ParamSyntax + "PARAM", sParam);
            string sQuery;
            sQuery = "select PARAM,DESCR,MEMO,VALUE from E_SETUP0 where CATEGORY = "
                + DbConn.ParamSyntax + "CATEGORY and PARAM = " + DbConn.ParamSyntax + "PARAM order by PARAM";
            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictColumnNameValue);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]
        public bool OpenTableParameterByValue(ref DbConnect DbConn,
           bool bWithTrans, string sTableName, string sCategory, string sValue)
        {
            // Reverse lookup: finds which PARAM rows in a category hold a given VALUE, and returns
            // PARAM, SUB_CATEGORY and MEMO rather than the value.
            Dictionary<string, object> dictColumnNameValue = new Dictionary<string, object>();
            dictColumnNameValue.Add(DbConn.ParamSyntax + "CATEGORY", sCategory);
            dictColumnNameValue.Add(DbConn.ParamSyntax + "VALUE", sValue);
            string sQuery;
            sQuery = "select PARAM,SUB_CATEGORY,MEMO from E_SETUP0 where CATEGORY = "
                + DbConn.ParamSyntax + "CATEGORY and VALUE = " + DbConn.ParamSyntax + "VALUE order by PARAM";
            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictColumnNameValue);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }




        /// <summary>
        /// 尋找數據庫版本
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]
        public bool OpenTableCheckDatabaseVesion(ref DbConnect DbConn,
            bool bWithTrans, string sTableName, string sCategory, string sValue, string sParam)
        {
            // A row comes back only when CATEGORY, VALUE and PARAM all match, so callers can use
            // the row count as an existence test. SUB_CATEGORY is the only extra column read.
            Dictionary<string, object> dictColumnNameValue = new Dictionary<string, object>();
            dictColumnNameValue.Add(DbConn.ParamSyntax + "CATEGORY", sCategory);
            dictColumnNameValue.Add(DbConn.ParamSyntax + "VALUE", sValue);
            dictColumnNameValue.Add(DbConn.ParamSyntax + "PARAM", sParam);
            string sQuery;
            sQuery = "select PARAM,SUB_CATEGORY from E_SETUP0 where CATEGORY="
                + DbConn.ParamSyntax + "CATEGORY and VALUE=" + DbConn.ParamSyntax + "VALUE and PARAM="
                + DbConn.ParamSyntax + "PARAM ";

            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictColumnNameValue);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        [Obsolete("The recommended alternative is Update(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting).")]
        public bool UpdateTableParameter(ref DbConnect DbConn, bool bWithTrans, ParameterItem itmParameter)
        {
            // Maps ParameterItem onto the table: ParameterValue goes to VALUE and MEMO to MEMO,
            // while ParameterName and Category locate the row. SORT_ORDER, SUB_CATEGORY and
            // VISIBLE are not touched.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "VALUE", itmParameter.ParameterValue);
            dictParam.Add(DbConn.ParamSyntax + "MEMO", itmParameter.MEMO);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmParameter.Category);
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmParameter.ParameterName);
            string sQuery = "update E_SETUP0 set  VALUE = " + DbConn.ParamSyntax + "VALUE"
                + ",MEMO = " + DbConn.ParamSyntax + "MEMO where CATEGORY = " + DbConn.ParamSyntax + "CATEGORY"
                + " AND PARAM = " + DbConn.ParamSyntax + "PARAM";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bWithTrans, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        /// <summary>
        /// ADD New Parameter ITEM
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="itmParameter"></param>
        /// <returns></returns>
        [Obsolete("The recommended alternative is Insert(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting).")]
        public bool InsertTableParameter(ref DbConnect DbConn, bool bWithTrans, ParameterItem itmParameter)
        {
            // Creates a row with only PARAM and CATEGORY set. Every other column is left to the
            // database until an update writes it.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmParameter.ParameterName);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmParameter.Category);
            string sQuery = "insert into E_SETUP0 (PARAM,CATEGORY) values (" + DbConn.ParamSyntax + "PARAM"
                + "," + DbConn.ParamSyntax + "CATEGORY)";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bWithTrans, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        /// <summary>
        /// Delete Parameter ITEM
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="itmParameter"></param>
        /// <returns></returns>
        [Obsolete("The recommended alternative is Delete(ref DbConnect DbConn, bool bIsWithTrans, MiscSettingItem itmMiscSetting).")]
        public bool DeleteTableParameter(ref DbConnect DbConn, bool bWithTrans, ParameterItem itmParameter)
        {
            // Removes every row with this PARAM and CATEGORY pair, the same match that the non-ID
            // branch of Delete uses.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PARAM", itmParameter.ParameterName);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmParameter.Category);
            string sQuery = "delete from E_SETUP0 where PARAM = " + DbConn.ParamSyntax + "PARAM"
                + " and CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";

            bool bRetVal = DbConn.ExecuteNonQuery(sQuery, bWithTrans, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting).")]
        public bool ReadParameter(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory, string sParameter)
        {
            // Runs the same query as OpenTableParameterByParam, with the columns in a different
            // order and no ORDER BY, but turns nulls into empty strings before binding.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", sCategory ?? string.Empty);
            dictParam.Add(DbConn.ParamSyntax + "PARAM", sParameter ?? string.Empty);
            string sQuery = "select PARAM,DESCR,VALUE,MEMO from E_SETUP0 where CATEGORY = " + DbConn.ParamSyntax + "CATEGORY and PARAM = " + DbConn.ParamSyntax + "PARAM";

            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }
        #endregion

        /// <summary>
        /// sModule is matched against CATEGORY and module_id against VALUE. Both tests always
        /// apply, with null bound as an empty string. SUB_CATEGORY is tested between them only when
        /// sSubCode is non-empty.
        /// </summary>
        public bool OpenTableESetup0(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sModule, string sSubCode, string module_id)
        {
            string sQuery;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", sModule ?? string.Empty);
            dictParam.Add(DbConn.ParamSyntax + "VALUE", module_id ?? string.Empty);

            // SELECT * returns every column, so the loaded table has the full E_SETUP0 column set
            // rather than a fixed list.
            sQuery = "SELECT * FROM E_SETUP0 WHERE CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            if (!string.IsNullOrEmpty(sSubCode))
            {
                dictParam.Add(DbConn.ParamSyntax + "SUB_CATEGORY", sSubCode);
                sQuery = sQuery + " AND SUB_CATEGORY=" + DbConn.ParamSyntax + "SUB_CATEGORY";
            }
            sQuery = sQuery + " AND VALUE=" + DbConn.ParamSyntax + "VALUE";

            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }
    }
}
