/*
 * Reads and writes rows of the LV_PAYGRP_SHIFT table, which links a pay group to shift times and
 * hours. Each public method first opens the connection inherited from EngineLeavePage.
 * GenerateQuery then turns the set fields of Parameter.Query into SQL text plus values in dnParam.
 * The method wraps that text into one SELECT, INSERT, UPDATE or DELETE statement, runs it on
 * DbConn and closes the connection again on every path, including exceptions. A false result
 * always comes with a message in ErrMsg ending in a tag that points to the failing step, so
 * callers should read ErrMsg after false.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LvPayGrpShiftAdapter : EngineLeavePage
    {
        #region Struct

        /// <summary>
        /// Holds the filter or column values for one call. A field left at its default (Id 0, empty
        /// PayGroup, null TimeIn or TimeOut, Hour 0) counts as unset, and GenerateQuery skips it.
        /// </summary>
        public class Query
        {
            public int Id;
            public string PayGroup = string.Empty;
            public string TimeIn;
            public string TimeOut;
            /// <summary>
            /// Because 0 means unset, Update can never write an HOUR of 0. Hour is also never used
            /// as a filter, since GenerateQuery adds it only outside OPEN mode.
            /// </summary>
            public double Hour = 0;
        }

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Chooses the column list for Open. All, the default, selects every column.
        /// </summary>
        public enum Field
        {
            All = 0,
            Shift = 1,
            TimeInHour = 2,
        }

        /// <summary>
        /// The default value 0 matches neither member, so Open then adds no ORDER BY at all.
        /// </summary>
        public enum OrderBy
        {
            Shift = 1,
            TimeIn = 2,
        }

        #endregion


        string sTable = "LV_PAYGRP_SHIFT";

        public bool Open(ref DataTable dtPayGrpShift, Parameter prmCode)
        {
            try
            {
                // The connection has to be open before GenerateQuery runs, because DbConn is
                // handed to it.
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";
                string sViewTable = "";

                // In OPEN mode sQuery comes back as conditions joined with AND, and their values
                // go into dnParam. sViewTable is not used afterwards here.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpPayGrpShift0063";
                    base.CloseDB();
                    return false;
                }

                // With no set field no WHERE is added, and Open returns the whole table.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sSelect = "*";
                if (prmCode.Field != Field.All)
                {
                    switch (prmCode.Field)
                    {
                        case Field.Shift: sSelect = "SHIFT,SHIFT_DESCR"; break;
                        case Field.TimeInHour: sSelect = "TIMEIN,HOUR"; break;
                    }
                }

                string sOrderBy = " ";
                if (prmCode.OrderBy == OrderBy.Shift) sOrderBy = " order by SHIFT ";
                else if (prmCode.OrderBy == OrderBy.TimeIn) sOrderBy = " order by TIMEIN ";

                // Example: Field.Shift, OrderBy.TimeIn and PayGroup "Null" produce roughly select
                // SHIFT,SHIFT_DESCR from LV_PAYGRP_SHIFT WHERE (PAY_GROUP is null or PAY_GROUP =
                // '') order by TIMEIN.
                string strSelect = @"select {0} from {1} {2} {3}";
                strSelect = string.Format(strSelect, sSelect, sTable, sQuery, sOrderBy);
                bool bValue = DbConn.OpenTable(strSelect, ref dtPayGrpShift, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPayGrpShift0100";

                base.CloseDB();
                return bValue;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPayGrpShift0108";
                base.CloseDB();
                return false;
            }

        }

        public bool Insert(Parameter prmCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sKey = "";
                string sQuery = "";

                // In INSERT mode the column list comes back through the sViewTable slot into sKey,
                // and the value list comes back in sQuery. Both get brackets to form INSERT INTO
                // table (columns) VALUES (values).
                if (!GenerateQuery(DbConn, prmCode, "INSERT", ref sKey, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpPayGrpShift0128";
                    base.CloseDB();
                    return false;
                }

                if (sKey != "") sKey = " ( " + sKey + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";

                string strInsert = @"INSERT INTO {0} {1} VALUES {2}";
                strInsert = string.Format(strInsert, sTable, sKey, sQuery);
                bool bValue = DbConn.ExecuteNonQuery(strInsert, false, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPayGrpShift0145";

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPayGrpShift0153";
                base.CloseDB();
                return false;
            }

        }

        public bool Update(Parameter prmCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sWhere = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmCode, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpPayGrpShift0174";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                // ID is never part of the SET list, because GenerateQuery adds it only in OPEN
                // mode; it serves as the WHERE key instead. Without an Id, or with no field to
                // set, no statement runs and true is still returned.
                if (prmCode.Query.Id != 0 && sQuery != "")
                {
                    sWhere = " WHERE ID=" + prmCode.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";

                    strQuery = "UPDATE {0} SET {1} {2}";
                    strQuery = string.Format(strQuery, sTable, sQuery, sWhere);
                    bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                    if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPayGrpShift0191";
                }

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPayGrpShift0199";
                base.CloseDB();
                return false;
            }

        }

        public bool Delete(Parameter prmCode)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sViewTable = "";

                // Delete reuses OPEN mode, so it matches rows exactly as Open would, including the
                // "Null" and "NotNull" sentinels. For the same reason it cannot filter on TimeOut
                // or Hour.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpPayGrpShift0219";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                // With no condition no DELETE is sent and the call returns true, so an empty
                // Parameter removes nothing.
                if (sQuery.Trim() != "")
                {
                    sQuery = " WHERE " + sQuery + " ";

                    strQuery = "DELETE FROM {0} {1}";
                    strQuery = string.Format(strQuery, sTable, sQuery);
                    bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                    if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpPayGrpShift0233";
                }

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpPayGrpShift0241";
                base.CloseDB();
                return false;
            }

        }

        /// <summary>
        /// Calls GetQueryToGenerate once for each set field, always in the order ID, PAY_GROUP,
        /// TIMEIN, TIMEOUT, HOUR, and sProcess selects the mode. Any exception returns false, which
        /// the callers report as their Generate Query error.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmCode, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {

            sQuery = "";
            try
            {

                if (prmCode.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmCode.Query.Id, sProcess);
                }

                if (!string.IsNullOrEmpty(prmCode.Query.PayGroup))
                {
                    // In OPEN mode the literal "Null" is a sentinel. Instead of matching that
                    // text, it matches rows whose pay group is null or empty, and it is joined to
                    // any earlier condition with AND.
                    if (sProcess == "OPEN" && prmCode.Query.PayGroup == "Null")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += "(PAY_GROUP is null or PAY_GROUP = '')";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PAY_GROUP", prmCode.Query.PayGroup, sProcess);
                }
                if (!string.IsNullOrEmpty(prmCode.Query.TimeIn))
                {
                    // In OPEN mode "NotNull" for TimeIn likewise selects every row that has any
                    // TIMEIN value.
                    if (sProcess == "OPEN" && prmCode.Query.TimeIn == "NotNull")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += "TIMEIN is not null";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TIMEIN", prmCode.Query.TimeIn, sProcess);
                }
                // TimeOut and Hour feed only INSERT and UPDATE, never a read or delete filter.
                if (sProcess != "OPEN" && !string.IsNullOrEmpty(prmCode.Query.TimeOut))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TIMEOUT", prmCode.Query.TimeOut, sProcess);
                if (sProcess != "OPEN" && prmCode.Query.Hour != 0)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "HOUR", prmCode.Query.Hour, sProcess);

            }
            catch { return false; }

            return true;
        }

    }
}
