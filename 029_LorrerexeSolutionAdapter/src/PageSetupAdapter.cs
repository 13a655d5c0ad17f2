/*
 * Reads and writes PAGESETUP rows through a DbConnect using named parameters instead of spliced
 * values. Each method fills a dictionary of values and builds SQL whose placeholders carry the
 * connection's ParamSyntax prefix. It then runs the statement and, on failure, copies the
 * connection's message into the inherited ErrMsg. Open takes its filter from the nested
 * Parameter's Query struct. The write methods take a PageSetupItem or an ID string and pass the
 * caller's transaction flag through unchanged.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public partial class PageSetupAdapter : BaseAdapter
    {
        /// <summary>
        /// Loads PAGESETUP rows for one page into the table named sTableName. PAGE is always
        /// filtered, while ID and MODULE are added only when Query.Id is non-zero and Query.Module
        /// is non-empty. Example: Page "P1", Id 0 and Module "HR" give a where clause on PAGE and
        /// MODULE only.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmPageSetup)
        {
            Dictionary<string, object> prmQueryParams = new Dictionary<string, object>();

            // Keys in this dictionary are bare names, while the SQL placeholders carry the
            // ParamSyntax prefix.
            prmQueryParams.Add("PAGE", prmPageSetup.Query.Page);
            string WhereClause = @" where PAGE=" + DbConn.ParamSyntax + "PAGE";

            // An Id of 0, the struct's default, means no ID filter.
            if (prmPageSetup.Query.Id != 0)
            {
                prmQueryParams.Add("ID", prmPageSetup.Query.Id);
                WhereClause += " and ID=" + DbConn.ParamSyntax + "ID";
            }

            if (!string.IsNullOrEmpty(prmPageSetup.Query.Module))
            {
                prmQueryParams.Add("MODULE", prmPageSetup.Query.Module);
                WhereClause += " and MODULE=" + DbConn.ParamSyntax + "MODULE";
            }
            // string.Format only places the where clause, which holds parameter placeholders and
            // never the values themselves.
            string sQuery = @"select * from PAGESETUP {0}";
            sQuery = string.Format(sQuery, WhereClause);
            bool bResult = DbConn.OpenTable(sQuery, sTableName, prmQueryParams);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Inserts one row from every PageSetupItem field except Id; bIsWithTrans is handed to
        /// ExecuteNonQuery as is.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, PageSetupItem itmPageSetup)
        {
            Dictionary<string, object> prmQueryParams = new Dictionary<string, object>();
            prmQueryParams.Add(DbConn.ParamSyntax + "PAGE", itmPageSetup.Page);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_KEY", itmPageSetup.ColumnKey);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_TEXT", itmPageSetup.ColumnText);
            prmQueryParams.Add(DbConn.ParamSyntax + "VISIBLE", itmPageSetup.Visible);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_INDEX", itmPageSetup.ColumnIndex);
            prmQueryParams.Add(DbConn.ParamSyntax + "CATEGORY", itmPageSetup.Category);
            prmQueryParams.Add(DbConn.ParamSyntax + "CONTROL_TYPE", itmPageSetup.ControlType);
            prmQueryParams.Add(DbConn.ParamSyntax + "MODULE", itmPageSetup.Module);

            // The column list and the placeholder list must stay in the same order, so each column
            // receives its own value.
            string sQuery = @"insert into PAGESETUP ( PAGE,COLUMN_KEY,COLUMN_TEXT,VISIBLE,COLUMN_INDEX,CATEGORY,CONTROL_TYPE,MODULE) values ( " +
                            DbConn.ParamSyntax + @"PAGE," + DbConn.ParamSyntax + "COLUMN_KEY," + DbConn.ParamSyntax + "COLUMN_TEXT," + DbConn.ParamSyntax + "VISIBLE," + DbConn.ParamSyntax + "COLUMN_INDEX," + DbConn.ParamSyntax + "CATEGORY," + DbConn.ParamSyntax + "CONTROL_TYPE," + DbConn.ParamSyntax + @"MODULE)";

            bool bResult = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, prmQueryParams);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Overwrites the page, key, text, visibility, index, category and control type of the row
        /// whose ID is itmPageSetup.Id. MODULE is not in the SET list, so a row keeps the module it
        /// was inserted with.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, PageSetupItem itmPageSetup)
        {
            Dictionary<string, object> prmQueryParams = new Dictionary<string, object>();
            prmQueryParams.Add(DbConn.ParamSyntax + "PAGE", itmPageSetup.Page);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_KEY", itmPageSetup.ColumnKey);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_TEXT", itmPageSetup.ColumnText);
            prmQueryParams.Add(DbConn.ParamSyntax + "VISIBLE", itmPageSetup.Visible);
            prmQueryParams.Add(DbConn.ParamSyntax + "COLUMN_INDEX", itmPageSetup.ColumnIndex);
            prmQueryParams.Add(DbConn.ParamSyntax + "CATEGORY", itmPageSetup.Category);
            prmQueryParams.Add(DbConn.ParamSyntax + "CONTROL_TYPE", itmPageSetup.ControlType);
            prmQueryParams.Add(DbConn.ParamSyntax + "ID", itmPageSetup.Id);

            string sQuery = @"update PAGESETUP set PAGE=" + DbConn.ParamSyntax + "PAGE" + ",COLUMN_KEY=" + DbConn.ParamSyntax + "COLUMN_KEY" + @",  COLUMN_TEXT=" + DbConn.ParamSyntax + "COLUMN_TEXT" + ",VISIBLE=" + DbConn.ParamSyntax + "VISIBLE" + @",  COLUMN_INDEX=" + DbConn.ParamSyntax + "COLUMN_INDEX" + ",CATEGORY=" + DbConn.ParamSyntax + "CATEGORY" + @",  CONTROL_TYPE=" +
                            DbConn.ParamSyntax + "CONTROL_TYPE" + @"  where ID =" + DbConn.ParamSyntax + "ID ";

            bool bResult = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, prmQueryParams);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Deletes the rows whose ID equals sId, which is sent as a parameter rather than spliced
        /// into the text.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, string sId)
        {
            Dictionary<string, object> prmQueryParams = new Dictionary<string, object>();
            prmQueryParams.Add(DbConn.ParamSyntax + "ID", sId);

            string sQuery = @"delete from PAGESETUP  where ID =" + DbConn.ParamSyntax + "ID";

            bool bResult = DbConn.ExecuteNonQuery(sQuery, bIsWithTrans, prmQueryParams);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Open reads only Query from this holder. Query is a struct, so until its members are set,
        /// Id is 0 and its strings are null.
        /// </summary>
        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        public enum OrderBy
        {
            Id = 0,
        }

        /// <summary>
        /// Open filters on Page, Id and Module from this struct.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string ColumnKey;
            public string ColumnText;
            public string Visible;
            public string Page;
            public string Module;
        }
    }
}
