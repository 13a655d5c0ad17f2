/*
 * Collects the pieces of one SQL statement for TModel and renders them through the Sql property.
 * Select, Update, Insert, Delete, Where, GroupBy and OrderBy each store column lists or conditions
 * on the instance and return it, so calls can be chained. Every name they receive is first swapped
 * for its Parameters entry when one exists. Update and Insert also record each column's value from
 * the model in sqlParameters and leave "{0}"-prefixed placeholders in the text. Fill Parameters,
 * TableName and SysColumns before calling the builder methods, because substitution happens at
 * call time, not when Sql is read.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections.Generic;


namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 傳至資料存取層作為動態SQL語所使用的類別實例
    /// </summary>
    /// <typeparam name="TModel"></typeparam>
    public class SQLBuilder<TModel>
    {
        public const string UPDATE = "UPDATE ";
        public const string INSERT = "INSERT ";
        public const string DELETE = "DELETE ";
        public const string SELECT = "SELECT ";
        public const string FROM = " FROM ";
        public const string WHERE = " WHERE ";
        public const string GROUPBY = " GROUP BY ";
        public const string ORDERBY = " ORDER BY ";
        public const string SET = " SET ";
        public const string INTO = " INTO ";
        public const string VALUES = " VALUES ";
        public const string BRACELEFT = " ( ";
        public const string BRACERIGHT = " )";
        public const string DISTINCT = " DISTINCT ";
        
        //委外方法
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
        

        /// <summary>
        /// 終究要被系統使用的來源之一
        /// </summary>
        public IEnumerable<QueryItem> QueryResource { get; set; }        
        /// <summary>
        /// Decides which statement Sql renders. Only Update, Insert and the Delete overloads change
        /// it, so a builder stays a SELECT unless one of them is called.
        /// </summary>
        public QueryType SqlType = QueryType.Select;
        /// <summary>
        /// Update and Insert add one entry per column. Dictionary.Add throws on a repeated key, so
        /// calling either method twice on one builder, or passing the same column twice, fails.
        /// </summary>
        public Dictionary<string, object> sqlParameters = new Dictionary<string, object>();
        //實際使用的欄位
        public string[] SysColumns
        {
            // Fallback column list: Sql uses it when PassInColumns is null or empty, and
            // Update(item) and Insert(item) use it as their columns.
            get;set;
        }

        //委外使用的欄位
        public string[] PassInColumns
        {
            get;set;
        }

        /// <summary>
        /// 新增時的欄位值
        /// </summary>
        public string[] InsertValues
        {
            get; set;
        }


        /// <summary>
        /// 取得所指定的欄位值是否也需要取得不重覆的資料列
        /// </summary>
        public bool IsDistinct
        {
            get; set;
        }

        /// <summary>
        /// 資料表名稱
        /// </summary>
        public string TableName
        {
            get; set;
        }
        /// <summary>
        /// 查詢條件項目
        /// </summary>
        public string[] Query
        {
            get; set;
        }

        /// <summary>
        /// 依欄位值分層順序列
        /// </summary>
        public string[] Groups
        {
            get;set;
        }

        public string[] Orders
        {
            get; set;
        }
        /// <summary>
        /// Appended right after the ORDER BY list with no separator, so it must carry its own
        /// leading space, for example " DESC".
        /// </summary>
        public string OrderOption
        {
            get; set;
        }

        public TModel DataItem { get; set; }


        /// <summary>
        /// 把表格全部欄位值取出
        /// </summary>
        /// <returns></returns>
        public SQLBuilder<TModel> Select()
        {
            // Changes nothing, so Sql uses PassInColumns if set earlier and otherwise falls back
            // to SysColumns.
            return this;
        }

        /// <summary>
        /// 從SQL語句的設定檔中取得所需要的資料欄位值
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Select(string[] columns)
        {
            // FormatColumns rewrites the caller's array in place, so the array passed in holds the
            // resolved names afterwards.
            this.PassInColumns = this.FormatColumns(columns);
            return this;
        }


        /// <summary>
        /// 透過傳入的實體值，取出屬於 TModel 型別的屬性值來當做查詢條件形成
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Update(TModel item)
        {
            // SysColumns must be set first; if it is null, FormatColumns throws on it.
            this.Update(SysColumns, item);
            return this;
        }

        /// <summary>
        /// 透過傳入的實體值，並且依陣列內所傳入的欄位名稱值取出屬於 TModel 型別的屬性值來當做更新條件
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Update(string[] columns, TModel item)
        {
            this.SqlType = QueryType.Update;
            this.DataItem = item;
            string[] passInColumns = FormatColumns(columns);
            // Values are read from item by the resolved names, so a Parameters entry for a column
            // changes both the SQL text and the key used to read the value.
            foreach (var column in passInColumns)
                this.sqlParameters.Add(column, item.GetType().GetItemValue<TModel>(column, item));

            List<string> sqlUpdateParameters = new List<string>();
            // Each column becomes "col={0}col"; for example, NAME gives "NAME={0}NAME". The "{0}"
            // is left in the text here, and the value sits in sqlParameters under the same column
            // key.
            foreach (var column in passInColumns)
                sqlUpdateParameters.Add(column + "={0}" + column);
            this.PassInColumns = sqlUpdateParameters.ToArray();
            return this;
        }

        /// <summary>
        /// 衍生於 Insert(TModel item)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Insert(string[] columns, TModel item)
        {
            List<string> sqlInsertValues = new List<string>();
            this.SqlType = QueryType.Insert;
            this.DataItem = item;
            this.PassInColumns = FormatColumns(columns); ;
            foreach (var column in this.PassInColumns)
                this.sqlParameters.Add(column, item.GetType().GetItemValue<TModel>(column, item));

            // Example: columns NAME and AGE into table EMP render as "INSERT  INTO EMP ( NAME,AGE
            // ) VALUES  ( {0}NAME,{0}AGE )".
            foreach (var column in this.PassInColumns)
                sqlInsertValues.Add("{0}" + column);
            this.InsertValues = sqlInsertValues.ToArray();
            return this;
        }

        /// <summary>
        /// 透過傳入的實體值，將其屬性值新增至目前的資料表中，已包含系統常用欄位
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Insert(TModel item)
        {
            this.Insert(SysColumns, item);
            return this;
        }

        /// <summary>
        /// 把整筆資料依某一個屬性刪除
        /// </summary>
        /// <param name="queryItem"></param>
        /// <param name="queryValues"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Delete(string queryItem, params object[] queryValues)
        {
            // The condition is appended to any existing Query, so earlier Where calls still apply.
            this.SqlType = QueryType.Delete;
            this.Where(queryItem, queryValues);

            return this;
        }

        /// <summary>
        /// 把整筆資料依某一些屬性刪除
        /// </summary>
        /// <param name="queryItems"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Delete(params QI[] queryItems)
        {
            this.SqlType = QueryType.Delete;
            // Unlike the single-condition overload, this replaces any earlier Query entries.
            this.Where(queryItems);
            return this;
        }

        /// <summary>
        /// 晚於Select()
        /// 依指定的欄位列表來進行資料內容的排序，並且預設為由小至大
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> OrderBy(string[] columns)
        {
            this.Orders = FormatColumns(columns);
            return this;
        }

        /// <summary>
        /// 依指定的欄位列表來進行資料內容的排序
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> OrderBy(string[] columns, string orderType)
        {
            this.Orders = FormatColumns(columns);
            // OrderOption is appended as given, so it needs its leading space.
            this.OrderOption = orderType;
            return this;
        }

        /// <summary>
        /// 晚於Select()
        /// 依指定的欄位列表來進行資料內容的分群顯示
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> GroupBy(string[] columns)
        {
            this.Groups = FormatColumns(columns);
            return this;
        }

        /// <summary>
        /// 於某一個欄位中以IN的原則來進行其資料的篩選
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Where(string[] conditions)
        {
            // Stored as given: these conditions are not resolved through Parameters, and they
            // replace any earlier Query.
            this.Query = conditions;
            return this;
        }

        /// <summary>
        /// 晚於Select()
        /// 依指定的欄位來進行資料內容的篩選，如屬性項目.DirectorCode是把queryItem帶入DirectorCode
        /// </summary>
        /// <param name="queryItem"></param>
        /// <param name="queryValues"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Where(string queryItem, params object[] queryValues)
        {
            // Placeholders {0}, {1}… are replaced by the values' text with single quotes doubled;
            // for example, "EMPNO='{0}'" with O'Neil becomes "EMPNO='O''Neil'".
            queryItem = FormatColumns(new string[] { queryItem })[0];
            for (int i = 0; i < queryValues.Length; i++)
                queryItem = queryItem.Replace("{" + i.ToString() + "}", queryValues[i].ToString().Replace("'", "''"));

            // An empty resolved condition is dropped, so this overload never adds "" to Query.
            if (this.Query == null)
            {
                if (!string.IsNullOrEmpty(queryItem))
                    this.Query = new string[] { queryItem };
            }
            else if (!string.IsNullOrEmpty(queryItem))
                this.Query = this.Query.Concat(new string[] { queryItem }).ToArray();
            return this;
        }

        /// <summary>
        /// 針對多個欄位設定查詢條件
        /// </summary>
        /// <param name="queryItems"></param>
        /// <returns></returns>
        public SQLBuilder<TModel> Where(params QI[] queryItems)
        {
            List<string> queries = new List<string>();
            foreach (var queryItem in queryItems)
            {
                // Each QI's Item goes through the same lookup and placeholder filling as the
                // single-condition Where; a null Value leaves the text as it is.
                string query = FormatColumns(new string[] { queryItem.Item })[0];
                if (queryItem.Value != null)
                {
                    for (int i = 0; i < queryItem.Value.Length; i++)
                        query = query.Replace("{" + i.ToString() + "}", queryItem.Value[i].ToString().Replace("'", "''"));
                }
                if (!string.IsNullOrEmpty(query))
                    queries.Add(query);

            }
            // All earlier conditions are replaced, not extended.
            this.Query = queries.ToArray();

            return this;
        }

        /// <summary>
        /// 完成Setect()
        /// </summary>
        /// <returns></returns>
        public SQLBuilder<TModel> Distinct()
        {
            this.IsDistinct = true;
            return this;
        }

        /// <summary>
        /// 取得整理完成要被資料存取使用的 Query 字串
        /// </summary>
        public string Sql
        {
            get
            {
                string querySql = "";
                string cols = "";
                string query = "";
                string groups = "";
                string orders = "";
                // Columns are chosen in this order: PassInColumns when it has entries, then
                // SysColumns, and otherwise none.
                if (this.PassInColumns != null && this.PassInColumns.Length != 0)
                    cols = String.Join(",", this.PassInColumns);
                else if (this.SysColumns != null)
                    cols = String.Join(",", this.SysColumns);

                // Conditions are joined with AND only, so OR logic must be written inside a single
                // condition.
                if (this.Query != null) query = String.Join(" AND ", this.Query);

                if (Groups != null)
                {
                    // Groups become the select list only when PassInColumns is an empty array, not
                    // when it is null.
                    if (this.PassInColumns != null && this.PassInColumns.Length == 0)
                        cols = String.Join(",", this.Groups);
                    groups = String.Join(",", this.Groups);
                }

                if (this.Orders != null) orders = String.Join(",", this.Orders);

                // A SqlType outside the four cases leaves the result as "".
                switch (SqlType)
                {
                    case QueryType.Select:
                        // Example: TableName EMP, columns A,B, Query ["A='1'"], Orders ["B"] and
                        // OrderOption " DESC" give "SELECT A,B FROM EMP WHERE A='1' ORDER BY B
                        // DESC". IsDistinct inserts " DISTINCT " after SELECT.
                        querySql = SELECT + (IsDistinct ? SQLBuilder<TModel>.DISTINCT : "") + cols + FROM + TableName +
                           (query == "" ? "" : WHERE + query) +
                              (groups == "" ? "" : GROUPBY + groups) +
                              (orders == "" ? "" : ORDERBY + orders + this.OrderOption);
                        break;
                    case QueryType.Update:
                        // With no Query the UPDATE has no WHERE clause and applies to every row of
                        // the table.
                        querySql = UPDATE + this.TableName + SET + cols + (query == "" ? "" : WHERE + query);
                        break;
                    case QueryType.Insert:
                        querySql = "INSERT  INTO " + this.TableName + SQLBuilder<TModel>.BRACELEFT + cols + " ) VALUES  ( " + string.Join(",", this.InsertValues) + SQLBuilder<TModel>.BRACERIGHT;
                        break;
                    case QueryType.Delete:
                        // Likewise, an empty Query produces a DELETE with no WHERE clause, which
                        // removes all rows.
                        querySql = "DELETE  FROM " + this.TableName + (query == "" ? "" : WHERE + query);
                        break;
                }

                return querySql;
            }
        }

        #region "系列方法"

        /// <summary>
        /// 系列方法: 有條件的追加欄位
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private string[] FormatColumns(string[] columns)
        {
            // Edits the given array in place and returns that same array; a null array throws.
            for (int i = 0; i < columns.Length; i++)
                columns[i] = GetQueryItem(columns[i]);

            return columns;
        }

        /// <summary>
        /// 系列方法: 從參數集合中依據KEY值取得來源真實呼叫字串
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        private string GetQueryItem(string resourceKey)
        {
            // Keys missing from Parameters pass through unchanged, so plain column names and
            // conditions work without any mapping.
            if (resourceKey == "") return "";
            else if (Parameters.ContainsKey(resourceKey)) return Parameters[resourceKey];
            else return resourceKey;
        }

        #endregion

        /// <summary>
        /// 查詢種類 (目前支援Select、Update、Insert、Delete)
        /// </summary>
        public enum QueryType
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 matches no named member.
            /// </summary>
            Select = 1,
            Update = 2,
            Insert = 3,
            Delete = 4
        }

    }    

}
