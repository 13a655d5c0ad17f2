/*
 * Reads and maintains the MAP_LEAVE_CODE table, which pairs a leave code with a map code. Each
 * public method opens the connection from EngineLeavePage, gets SQL text and dnParam values from
 * GenerateQuery, and runs one statement on DbConn. It closes the connection on every path, and on
 * failure it returns false with a tagged message in ErrMsg. LEAVE_CODE acts as the row key: it
 * filters reads and deletes and names the row to update, while MAP_CODE is the only column an
 * Update writes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public partial class MapLeaveCodeAdapter : EngineLeavePage
    {
        #region Struct

        /// <summary>
        /// Empty strings mean unset and are left out of the SQL.
        /// </summary>
        public class Query
        {
            public string LeaveCode = string.Empty;
            public string MapCode = string.Empty;
        }

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// All is the only member, so Open always selects every column.
        /// </summary>
        public enum Field
        {
            All = 0,
        }

        #endregion

        string sTable = "MAP_LEAVE_CODE";

        public bool Open(ref DataTable dtMapLeaveCode, Parameter prmMapLeaveCode)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmMapLeaveCode, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpMapLeaveCode0052";
                    base.CloseDB();
                    return false;
                }

                // Without a filter no WHERE is added, and every mapping row is returned.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sSelect = "*";
                if (prmMapLeaveCode.Field != Field.All)
                {
                    switch (prmMapLeaveCode.Field)
                    {
                    }
                }

                // Open never adds an ORDER BY, so rows arrive in whatever order the database
                // returns them.
                string sOrderBy = " ";

                string strSelect = @"select {0} from {1} {2} {3}";
                strSelect = string.Format(strSelect, sSelect, sTable, sQuery, sOrderBy);
                bool bValue = DbConn.OpenTable(strSelect, ref dtMapLeaveCode, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMapLeaveCode0079";

                base.CloseDB();
                return bValue;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMapLeaveCode0087";
                base.CloseDB();
                return false;
            }

        }

        public bool Insert(Parameter prmMapLeaveCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sKey = "";
                string sQuery = "";

                // INSERT mode returns the column list in sKey, through the sViewTable slot, and
                // the values in sQuery. Each is then bracketed for INSERT INTO table (columns)
                // VALUES (values).
                if (!GenerateQuery(DbConn, prmMapLeaveCode, "INSERT", ref sKey, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpMapLeaveCode0107";
                    base.CloseDB();
                    return false;
                }

                if (sKey != "") sKey = " ( " + sKey + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";

                string strInsert = @"INSERT INTO {0} {1} VALUES {2}";
                strInsert = string.Format(strInsert, sTable, sKey, sQuery);
                bool bValue = DbConn.ExecuteNonQuery(strInsert, false, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMapLeaveCode0124";

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMapLeaveCode0132";
                base.CloseDB();
                return false;
            }

        }

        public bool Update(Parameter prmMapLeaveCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sWhere = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmMapLeaveCode, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpMapLeaveCode0153";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                // Update needs a LeaveCode for the WHERE and at least one SET entry, which can
                // only be MapCode; otherwise nothing runs and true is returned. Example: LeaveCode
                // AL with MapCode X sets MAP_CODE on the row WHERE LEAVE_CODE='AL'.
                if (!string.IsNullOrEmpty(prmMapLeaveCode.Query.LeaveCode) && sQuery != "")
                {
                    // The key is written as a literal with single quotes doubled, so O'B becomes
                    // 'O''B'.
                    sWhere = " WHERE LEAVE_CODE='" + prmMapLeaveCode.Query.LeaveCode.Replace("'", "''") + "'";
                    sQuery = " " + sQuery + " ";

                    strQuery = "UPDATE {0} SET {1} {2}";
                    strQuery = string.Format(strQuery, sTable, sQuery, sWhere);
                    bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                    if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMapLeaveCode0170";
                }

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMapLeaveCode0178";
                base.CloseDB();
                return false;
            }

        }

        public bool Delete(Parameter prmMapLeaveCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sViewTable = "";

                // Delete reuses OPEN mode, so it removes exactly the rows Open would return for
                // the same Parameter.
                if (!GenerateQuery(DbConn, prmMapLeaveCode, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpMapLeaveCode0198";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                // With no condition no DELETE is sent and true is returned, so an empty Parameter
                // removes nothing.
                if (sQuery.Trim() != "")
                {
                    sQuery = " WHERE " + sQuery + " ";

                    strQuery = "DELETE FROM {0} {1}";
                    strQuery = string.Format(strQuery, sTable, sQuery);
                    bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                    if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMapLeaveCode0212";
                }

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMapLeaveCode0220";
                base.CloseDB();
                return false;
            }

        }

        /// <summary>
        /// Passes LEAVE_CODE in every mode except UPDATE, because Update uses it as the key and it
        /// must stay out of the SET list. MAP_CODE is passed in every mode. Any exception turns
        /// into false, which callers report as a Generate Query error.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmMapLeaveCode, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {

            sQuery = "";
            try
            {

                if (!string.IsNullOrEmpty(prmMapLeaveCode.Query.LeaveCode))
                {
                    if (sProcess != "UPDATE")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmMapLeaveCode.Query.LeaveCode, sProcess);
                }
                if (!string.IsNullOrEmpty(prmMapLeaveCode.Query.MapCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "MAP_CODE", prmMapLeaveCode.Query.MapCode, sProcess);

            }
            catch { return false; }

            return true;
        }

    }
}
