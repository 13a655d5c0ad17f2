/*
 * Reads and changes PAGESETUP rows through a DbConnect that the caller passes by ref, so several
 * calls can share one connection object. Each method builds SQL text with DbConn.ParamSyntax
 * placeholders, binds the values in a dictionary and runs the statement on DbConn. It returns the
 * bool result, copying DbConn.ErrMsg into ErrMsg on failure. The write methods pass bIsWithTrans
 * straight through to ExecuteNonQuery. Open always filters on PAGE and adds ID and MODULE filters
 * when they are given.
 */
using Lorrerex.DbUtil;
using Lorrerex.Engine.Shared.Class;
using Lorrerex.eSolution.Class;
using System.Collections.Generic;

namespace Lorrerex.Engine.Shared.Adapter
{
    /// <summary>
    /// Methods to deal with the PAGESETUP table in database.
    /// </summary>
    public partial class PageSetupAdapter : BaseAdapter
    {
        public enum OrderBy
        {
            Id = 0
        }
        /// <summary>
        /// The struct default leaves Id at 0 and the strings null. Open treats Id 0 and an empty
        /// Module as no filter, but always binds Page.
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
        public class Parameter
        {
            public PageSetupAdapter.Field Field;
            public PageSetupAdapter.GroupBy GroupBy;
            public PageSetupAdapter.OrderBy OrderBy;
            public PageSetupAdapter.Query Query = default(PageSetupAdapter.Query);
        }

        public override string TableName
        {
            get { return "PAGESETUP"; }
        }
        public PageSetupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        /// <summary>
        /// PAGE is bound unconditionally, so the where clause always starts with it and the
        /// optional filters follow with "and". Returns only whether DbConn.OpenTable succeeded, not
        /// the data.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, PageSetupAdapter.Parameter prmPageSetup)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            // 查询PAGESETUP.PAGE
            dictParam.Add("PAGE", prmPageSetup.Query.Page);
            // Dictionary keys here are bare names, while Insert, Update and Delete prefix their
            // keys with ParamSyntax.
            string SQLWhere = " where PAGE=" + DbConn.ParamSyntax + "PAGE";
            if (prmPageSetup.Query.Id != 0)
            {
                dictParam.Add("ID", prmPageSetup.Query.Id);
                SQLWhere += " and ID=" + DbConn.ParamSyntax + "ID";
            }
            if (!string.IsNullOrEmpty(prmPageSetup.Query.Module))
            {
                dictParam.Add("MODULE", prmPageSetup.Query.Module);
                SQLWhere += " and MODULE=" + DbConn.ParamSyntax + "MODULE";
            }

            // The table name is written out in the text rather than taken from TableName.
            string SQLCmd = "select * from PAGESETUP {0}";
            SQLCmd = string.Format(SQLCmd, SQLWhere);

            bool retValue = DbConn.OpenTable(SQLCmd, sTableName, dictParam);
            if (!retValue)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return retValue;
        }

        /// <summary>
        /// Inserts one row with all eight columns, including MODULE; ID is not supplied. The keys
        /// carry the ParamSyntax prefix so they match the placeholders in SQLCmd exactly.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, PageSetupItem itmPageSetup)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PAGE", itmPageSetup.Page);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_KEY", itmPageSetup.ColumnKey);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_TEXT", itmPageSetup.ColumnText);
            dictParam.Add(DbConn.ParamSyntax + "VISIBLE", itmPageSetup.Visible);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_INDEX", itmPageSetup.ColumnIndex);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmPageSetup.Category);
            dictParam.Add(DbConn.ParamSyntax + "CONTROL_TYPE", itmPageSetup.ControlType);
            dictParam.Add(DbConn.ParamSyntax + "MODULE", itmPageSetup.Module);

            string SQLCmd = "insert into PAGESETUP ( "
                          + "PAGE,COLUMN_KEY,COLUMN_TEXT,VISIBLE,COLUMN_INDEX,CATEGORY,CONTROL_TYPE,MODULE) values ( "
                          + DbConn.ParamSyntax + "PAGE," + DbConn.ParamSyntax + "COLUMN_KEY," + DbConn.ParamSyntax + "COLUMN_TEXT,"
                          + DbConn.ParamSyntax + "VISIBLE," + DbConn.ParamSyntax + "COLUMN_INDEX," + DbConn.ParamSyntax + "CATEGORY,"
                          + DbConn.ParamSyntax + "CONTROL_TYPE," + DbConn.ParamSyntax + "MODULE)";

            bool retValue = DbConn.ExecuteNonQuery(SQLCmd, bIsWithTrans, dictParam);
            if (!retValue)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return retValue;
        }

        /// <summary>
        /// Rewrites seven columns of the row whose ID equals itmPageSetup.Id. MODULE is not in the
        /// set list, so a row keeps the module it was inserted with.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, PageSetupItem itmPageSetup)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "PAGE", itmPageSetup.Page);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_KEY", itmPageSetup.ColumnKey);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_TEXT", itmPageSetup.ColumnText);
            dictParam.Add(DbConn.ParamSyntax + "VISIBLE", itmPageSetup.Visible);
            dictParam.Add(DbConn.ParamSyntax + "COLUMN_INDEX", itmPageSetup.ColumnIndex);
            dictParam.Add(DbConn.ParamSyntax + "CATEGORY", itmPageSetup.Category);
            dictParam.Add(DbConn.ParamSyntax + "CONTROL_TYPE", itmPageSetup.ControlType);
            dictParam.Add(DbConn.ParamSyntax + "ID", itmPageSetup.Id);

            string SQLCmd = "update PAGESETUP set "
                            + "PAGE=" + DbConn.ParamSyntax + "PAGE,"
                            + "COLUMN_KEY=" + DbConn.ParamSyntax + "COLUMN_KEY,"
                            + "  COLUMN_TEXT=" + DbConn.ParamSyntax + "COLUMN_TEXT,"
                            + "VISIBLE=" + DbConn.ParamSyntax + "VISIBLE,"
                            + "  COLUMN_INDEX=" + DbConn.ParamSyntax + "COLUMN_INDEX,"
                            + "CATEGORY=" + DbConn.ParamSyntax + "CATEGORY,"
                            + "  CONTROL_TYPE=" + DbConn.ParamSyntax + "CONTROL_TYPE " +
                            " where ID =" + DbConn.ParamSyntax + "ID ";

            bool retValue = DbConn.ExecuteNonQuery(SQLCmd, bIsWithTrans, dictParam);
            if (!retValue)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return retValue;
        }

        /// <summary>
        /// Deletes the single row whose ID equals sId, which is bound as a string.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, string sId)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "ID", sId);

            string SQLCmd = "delete from PAGESETUP " +
                " where ID =" + DbConn.ParamSyntax + "ID";

            bool retValue = DbConn.ExecuteNonQuery(SQLCmd, bIsWithTrans, dictParam);
            if (!retValue)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return retValue;
        }
    }
}
