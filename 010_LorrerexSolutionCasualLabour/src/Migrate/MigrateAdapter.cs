/*
 * Copies casual labour records from two sets of source tables into CL_EVENT, CL_EVENT_DTL,
 * CL_REQUISITION and CL_TRANS, and reads rows from either side. The sources are the OT_ tables and
 * the CL_*_OLD tables. Every method asks DbHelperFactory for a helper keyed by DbConnToken, builds
 * SQL text and runs it through OpenTable or ExecuteNonQuery, so no connection or state is kept
 * between calls. Readers can limit source rows to those whose MIGRATED column is null, and
 * MarkMigrated fills that column with a new id. The BatchMigrate methods copy a whole date range
 * in one INSERT ... SELECT and skip source ids already stored in the target's OLD_ID column.
 */
#region Using Directives
using System;
using System.Data;
using System.Text;

using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
#endregion

namespace Lorrerex.Solution.CasualLabour.Migrate
{
    /// <summary>
    /// Holds no fields of its own; the methods differ only in the SQL text they build. Methods with
    /// a 2 suffix, and those named GetCl..., read the CL_*_OLD tables keyed by ID and EVENT_ID. The
    /// rest, apart from ExecusteSql and MarkMigrated, read the OT_ tables keyed by E_ID, ES_ID and
    /// ID.
    /// </summary>
    public class MigrateAdapter : BaseAdapter
    {
        #region Constructors

        /// <summary>
        /// Only passes dbPointer to BaseAdapter; each method fetches a helper afresh from
        /// DbHelperFactory rather than storing one here.
        /// </summary>
        public MigrateAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }
        #endregion

        #region Database Interaction through ADO

        public int ExecusteSql(string query)
        {
            // A null or empty query returns 0 without obtaining a helper, so callers can pass an
            // optional statement and read 0 as nothing run. Any other text is run as given, with
            // no parameters, and the helper's integer result is passed back.
            if (string.IsNullOrEmpty(query))
                return 0;

            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            return ih.ExecuteNonQuery(query, null);
        }

        public int MarkMigrated(string tableName, int newId, int oldId, string oldIdColName)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // The statement is built by concatenation, so tableName and oldIdColName must be plain
            // column and table identifiers. MarkMigrated("OT_EVENT", 57, 1203, "E_ID") gives
            // UPDATE OT_EVENT SET MIGRATED = 57 WHERE E_ID = 1203. Every row with that old id is
            // stamped, and once MIGRATED is non-null the row drops out of the readers called with
            // getAll false.
            string sql = "UPDATE " + tableName + " SET MIGRATED = " + newId.ToString() + " WHERE " + oldIdColName + " = " + oldId.ToString();
            return ih.ExecuteNonQuery(sql, null);
        }


        #endregion

        #region Data Retrieval and Migration

        public DataTable GetTranYear()
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // Lists each distinct start year from 1988 onward, one row per year. There is no ORDER
            // BY, so row order is left to the database. Events starting 1987-06-01, 1990-02-01 and
            // 1990-09-15 give a single row with YEAR 1990.
            sql.Append("SELECT DISTINCT YEAR(E_STARTDATE) AS [YEAR] FROM OT_EVENT WHERE YEAR(E_STARTDATE) >= 1988");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtRate(bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // WHERE 1 = 1 lets the optional filter begin with AND whether or not it is added. With
            // getAll true every OT_RATE_MASTER row is returned; with false, only rows whose
            // MIGRATED is still null.
            sql.Append("SELECT * FROM OT_RATE_MASTER WHERE 1 = 1 ");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtRateChild(bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // Same pattern as GetOtRate, over OT_RATE_CHILD.
            sql.Append("SELECT * FROM OT_RATE_CHILD WHERE 1 = 1 ");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtEvent(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // Dates are written as yyyy-MM-dd literals, so any time of day in startDate or endDate
            // is dropped and both ends are inclusive at midnight. If E_STARTDATE carries a time,
            // an event starting at 14:00 on endDate compares greater than that midnight literal
            // and is left out.
            sql.Append("SELECT * FROM OT_EVENT WHERE 1 = 1 AND (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtEventShift(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT * FROM OT_EVENT_SHIFT WHERE 1 = 1 ");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }
            // The MIGRATED filter is appended before this event filter; both pieces start with a
            // space and AND, so either order gives valid SQL. Shifts are chosen by their parent
            // event's start date, not by any date of their own, so a shift belongs to the range
            // whenever its E_ID does.
            sql.Append(" AND E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "'))");
            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtRequisition(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT * FROM OT_GRP_EMP WHERE 1 = 1 ");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }
            // Employee rows from OT_GRP_EMP are chosen by parent event date exactly as in
            // GetOtEventShift, with the same optional MIGRATED filter.
            sql.Append(" AND E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ");
            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetOtTrans(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT * FROM OT_TRANS WHERE 1 = 1 ");
            if (!getAll)
            {
                sql.Append(" AND MIGRATED IS NULL");
            }
            // OT_TRANS rows follow the same parent-event range. A transaction whose E_ID matches
            // no OT_EVENT row is never returned, whatever its MIGRATED value.
            sql.Append(" AND E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ");
            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public int BatchMigrateEvent(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // The LEFT JOIN with C.OLD_ID IS NULL keeps only events whose E_ID is not yet in
            // CL_EVENT.OLD_ID, so running the same range twice inserts nothing the second time.
            // OLD_ID is shared with BatchMigrateEvent2, so an E_ID equal to a CL_EVENT_OLD ID
            // already copied is skipped too. Columns pair by position: E_TITLE fills EVENT_CODE,
            // GROUP_CODE fills COST_CENTRE_CODE and CREATED_DATE fills SUBMITTED_DATETIME.
            // MIGRATED is neither read nor set here.
            string query = "INSERT INTO CL_EVENT (OLD_ID, COST_CENTRE_CODE, LOCATION_CODE, EVENT_CODE, DESCRIPTION, START_DATE, END_DATE, PAX, TOTAL_HRS, REMARK, SUBMITTED_DATETIME) \n" +
                           " SELECT O.E_ID, O.GROUP_CODE, O.LOCATION, O.E_TITLE, O.E_DESC, O.E_STARTDATE, O.E_ENDDATE, O.PAXCOUNT, O.HOURS, O.REMARK, O.CREATED_DATE FROM OT_EVENT O LEFT JOIN CL_EVENT C ON O.E_ID = C.OLD_ID " +
                           " WHERE C.OLD_ID IS NULL AND " +
                           " (O.E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND O.E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')";
            // The whole range goes in as one statement rather than row by row, so the new CL_EVENT
            // ids are not handed back to the caller.
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateEventShift(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // OLD_LINK_ID receives the source E_ID, not the new CL_EVENT id, so the parent can
            // only be found through CL_EVENT.OLD_ID. The anti-join on ES_ID skips shifts already
            // copied. The range test reads OT_EVENT, not CL_EVENT, so shifts are copied even when
            // their event has not been migrated.
            string query = "INSERT INTO CL_EVENT_DTL (OLD_ID, OLD_LINK_ID, COST_CENTRE_CODE, RATE_DTL_CODE, RATE_TYPE, REMARK, START_TIME, END_TIME, PAX, HOUR)  \n" +
                           "SELECT S.ES_ID, S.E_ID, S.GROUP_CODE, S.RATE_CHILD_TITLE, S.SPECIAL_RATE, S.REMARK, S.START_TIME, S.END_TIME, S.PAX, S.HOURS \n" +
                           "FROM OT_EVENT_SHIFT S LEFT JOIN CL_EVENT_DTL C ON S.ES_ID = C.OLD_ID WHERE C.OLD_ID IS NULL \n" +
                           "AND S.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "'))";
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateRequisition(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // Each OT_GRP_EMP row keeps two old links: SHIFT_ID goes to OLD_LINK_ID and E_ID to
            // OLD_EVENT_ID. PCARD fills CARD_NO and EVENT_DATE fills [DATE], whose brackets quote
            // the DATE column name. Rows whose ID is already a CL_REQUISITION.OLD_ID are skipped.
            string query = " INSERT INTO CL_REQUISITION (OLD_ID, OLD_LINK_ID, OLD_EVENT_ID, COST_CENTRE_CODE, EMP_NO, CARD_NO, EMP_TYPE, [DATE], CREATED_DATETIME, START_TIME, END_TIME) \n" +
                           " SELECT G.ID, G.SHIFT_ID, G.E_ID, G.GROUP_CODE, G.EMP_NO, G.PCARD, G.EMP_TYPE, G.EVENT_DATE, G.CREATED_DATE, G.START_TIME, G.END_TIME \n" +
                           " FROM OT_GRP_EMP G LEFT JOIN CL_REQUISITION C ON G.ID = C.OLD_ID WHERE C.OLD_ID IS NULL \n" +
                           " AND G.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ";
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateTransaction(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // The insert and select lists pair by position, so a column added to one list needs
            // its partner at the same place in the other. OTIMEIN1/OTIMEOUT1 fill
            // STIMEIN/STIMEOUT, and OTIMEIN/OTIMEOUT fill WTIMEIN/WTIMEOUT. MEAL_ALLW, SHIFT_ALW,
            // TPT_ALW, MISC_ALW and OTHER_ALW fill _AMT1 to _AMT5 in that order, and DISABLE fills
            // SECOND. Cost centre, department, location, remarks and note are trimmed on both
            // sides, so ' A1 ' arrives as 'A1'.
            string query = " INSERT INTO CL_TRANS (OLD_ID, OLD_EVENT_ID, OLD_SHIFT_ID, EMP_NO, CARD_NO, EMP_TYPE, SKILL_TYPE, \n" +
                           " RATE_DTL_CODE, COST_CENTRE_CODE, DEPARTMENT_CODE, LOCATION_CODE, [DATE], STIMEIN, STIMEOUT, \n" +
                           " WTIMEIN, WTIMEOUT, TIMEIN, TIMEOUT, RATE, NM_HRS, BK_HRS, _AMT1, _AMT2, _AMT3, _AMT4, _AMT5, \n" +
                           " NM_AMT, TOTAL_AMT, REMARK, REMARK2, NOTE, RECEIPT_NO, ADJUSTED, SECOND, PAYPERIOD, PAYCYCLE) \n" +
                           " SELECT T.ID, T.E_ID, T.SHIFT_ID, T.EMP_NO, T.PCARD_NO, T.EMP_TYPE, T.SKILLED,  \n" +
                           " T.RATE_CHILD_TITLE, RTRIM(LTRIM(T.GROUP_CODE)), RTRIM(LTRIM(T.DEPT)), RTRIM(LTRIM(T.LOCATION)), T.CDATE, T.OTIMEIN1, T.OTIMEOUT1,  \n" +
                           " T.OTIMEIN, T.OTIMEOUT, T.TIMEIN, T.TIMEOUT, T.OT1_RATE, T.NORMAL_HRS, T.DEDUCT_HRS, \n" +
                           " T.MEAL_ALLW, T.SHIFT_ALW, T.TPT_ALW, T.MISC_ALW, T.OTHER_ALW, T.NORMAL_AMT, T.TOTAL_AMT, RTRIM(LTRIM(T.REMARK)), RTRIM(LTRIM(T.REMARK2)), \n" +
                           " RTRIM(LTRIM(T.NOTE)), T.RECEIPT_NO, T.ADJUSTED, T.DISABLE, T.PAYPERIOD, T.PAYCYCLE \n" +
                           " FROM OT_TRANS T LEFT JOIN CL_TRANS C ON T.ID = C.OLD_ID WHERE C.OLD_ID IS NULL  \n" +
                           " AND T.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ";
            return ih.ExecuteNonQuery(query, null);
        }

        public DataTable GetEvents(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // The inner join returns only CL_EVENT rows whose OLD_ID matches an OT_EVENT in the
            // range, with the target's columns; events not yet copied are absent. A CL_EVENT row
            // written from CL_EVENT_OLD with the same id value also matches and is returned.
            sql.Append(" SELECT C.* FROM OT_EVENT O INNER JOIN CL_EVENT C ON O.E_ID = C.OLD_ID ");
            sql.Append(" WHERE (O.E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND O.E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetEventDetails(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Returns the CL_EVENT_DTL rows whose OLD_ID matches a shift of an in-range OT_EVENT.
            // This lets a caller see what BatchMigrateEventShift wrote for the same range.
            sql.Append(" SELECT C.* FROM OT_EVENT_SHIFT S INNER JOIN CL_EVENT_DTL C ON S.ES_ID = C.OLD_ID WHERE \n");
            sql.Append(" S.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "'))");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetRequisitions(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Same read-back for CL_REQUISITION, matched on OT_GRP_EMP.ID.
            sql.Append(" SELECT C.* FROM OT_GRP_EMP G INNER JOIN CL_REQUISITION C ON G.ID = C.OLD_ID WHERE \n");
            sql.Append(" G.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetTrans(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Same read-back for CL_TRANS, matched on OT_TRANS.ID. Rows appear only once OLD_ID
            // has been set, as BatchMigrateTransaction does.
            sql.Append(" SELECT C.* FROM OT_TRANS T INNER JOIN CL_TRANS C ON T.ID = C.OLD_ID WHERE \n");
            sql.Append(" T.E_ID IN (SELECT E_ID FROM OT_EVENT WHERE (E_STARTDATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND E_STARTDATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetTranYear2()
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // Counterpart of GetTranYear over CL_EVENT_OLD.START_DATE: years from 1988 onward,
            // with no ordering.
            sql.Append("SELECT DISTINCT YEAR([START_DATE]) AS [YEAR] FROM CL_EVENT_OLD WHERE YEAR([START_DATE])>=1988");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClRate(bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // The appended filter has no leading space, so it relies on the trailing space after
            // 1=1. Dropping that space would run the two clauses together.
            sql.Append("SELECT * FROM CL_RATE_OLD WHERE 1=1 ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL "); }

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClRateDetail(bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();

            // Same rule for CL_RATE_DETAIL_OLD: the trailing space of the base text separates it
            // from the filter.
            sql.Append("SELECT * FROM CL_RATE_DETAIL_OLD WHERE 1=1 ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL"); }

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClEvent(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Range and filter follow GetOtEvent, applied to START_DATE. Dates keep only their day
            // part, so both ends compare with midnight.
            sql.Append("SELECT * FROM CL_EVENT_OLD WHERE 1=1 AND (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "') ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL "); }
            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClEventShift(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM CL_EVENT_SHIFT_OLD WHERE 1=1 ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL "); }
            // In the CL_*_OLD tables, children point to their event by EVENT_ID, which matches
            // CL_EVENT_OLD.ID. The range is therefore again taken from the parent event.
            sql.Append("AND EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClRequisition(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM CL_REQUISITION_OLD WHERE 1=1 ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL "); }
            // Requisitions are filtered through their parent event exactly as in GetClEventShift.
            sql.Append("AND EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClTrans(DateTime startDate, DateTime endDate, bool getAll)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM CL_TRANS_OLD WHERE 1=1 ");
            if (!getAll) { sql.Append("AND MIGRATED IS NULL "); }
            // Transactions are filtered through their parent event the same way.
            sql.Append("AND EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetClApproval()
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Unlike the other readers, this one takes no range and no getAll flag and returns
            // every CL_APPROVAL_OLD row. No BatchMigrate method in this class copies these rows.
            sql.Append("SELECT * FROM CL_APPROVAL_OLD WHERE 1=1 ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public int BatchMigrateEvent2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // Same anti-join as BatchMigrateEvent, keyed on CL_EVENT_OLD.ID. Both sources write
            // into the one CL_EVENT.OLD_ID column, so whichever method copies a given id value
            // first wins, and the other skips it.
            string query = "INSERT INTO CL_EVENT (OLD_ID,COST_CENTRE_CODE,LOCATION_CODE,EVENT_CODE,DESCRIPTION,START_DATE,END_DATE,PAX,TOTAL_HRS,REMARK,SUBMITTED_DATETIME) \n" +
                            " SELECT O.ID,O.COST_CENTER,O.LOCATION,O.TITLE,O.DESCRIPTION,O.START_DATE,O.END_DATE,O.PAX,O.HOURS,O.REMARK,O.CREATED_DATE FROM CL_EVENT_OLD O LEFT JOIN CL_EVENT C ON O.ID=C.OLD_ID " +
                            "WHERE C.OLD_ID IS NULL AND (O.START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND O.START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')";
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateEventShift2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // S.ID is the shift's own key and S.EVENT_ID its parent; they are stored in OLD_ID and
            // OLD_LINK_ID as in BatchMigrateEventShift. RATE_TITLE fills RATE_DTL_CODE.
            string query = "INSERT INTO CL_EVENT_DTL (OLD_ID,OLD_LINK_ID,COST_CENTRE_CODE,RATE_DTL_CODE,RATE_TYPE,REMARK,START_TIME,END_TIME,PAX,HOUR) \n" +
                            "SELECT S.ID,S.EVENT_ID,S.COST_CENTER,S.RATE_TITLE,S.SPECIAL_RATE,S.REMARK,S.START_TIME,S.END_TIME,S.PAX,S.HOURS \n" +
                            "FROM CL_EVENT_SHIFT_OLD S LEFT JOIN CL_EVENT_DTL C ON S.ID=C.OLD_ID WHERE C.OLD_ID IS NULL \n" +
                            "AND S.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "'))";
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateRequisition2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // Matches BatchMigrateRequisition column for column, reading COST_CENTER and EVENT_ID
            // in place of GROUP_CODE and E_ID.
            string query = "INSERT INTO CL_REQUISITION (OLD_ID,OLD_LINK_ID,OLD_EVENT_ID,COST_CENTRE_CODE,EMP_NO,CARD_NO,EMP_TYPE,[DATE],CREATED_DATETIME,START_TIME,END_TIME) \n" +
                            "SELECT G.ID,G.SHIFT_ID,G.EVENT_ID,G.COST_CENTER,G.EMP_NO,G.PCARD,G.EMP_TYPE,G.EVENT_DATE,G.CREATED_DATE,G.START_TIME,G.END_TIME \n" +
                            "FROM CL_REQUISITION_OLD G LEFT JOIN CL_REQUISITION C ON G.ID=C.OLD_ID WHERE C.OLD_ID IS NULL \n" +
                            "AND G.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ";
            return ih.ExecuteNonQuery(query, null);
        }

        public int BatchMigrateTransaction2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);
            // Columns pair by position as in BatchMigrateTransaction, with three differences.
            // OTIMEIN/OTIMEOUT fill STIMEIN/STIMEOUT, and WTIMEIN/WTIMEOUT map to columns of the
            // same name. MEAL_ALW is the first allowance, and SECOND copies SECOND.
            string query = "INSERT INTO CL_TRANS (OLD_ID,OLD_EVENT_ID,OLD_SHIFT_ID,EMP_NO,CARD_NO,EMP_TYPE,SKILL_TYPE,\n" +
                            "RATE_DTL_CODE,COST_CENTRE_CODE,DEPARTMENT_CODE,LOCATION_CODE,[DATE],STIMEIN,STIMEOUT,\n" +
                            "WTIMEIN,WTIMEOUT,TIMEIN,TIMEOUT,RATE,NM_HRS,BK_HRS,_AMT1,_AMT2,_AMT3,_AMT4,_AMT5,\n" +
                            "NM_AMT,TOTAL_AMT,REMARK,REMARK2,NOTE,RECEIPT_NO,ADJUSTED,SECOND,PAYPERIOD,PAYCYCLE) \n" +
                            "SELECT T.ID,T.EVENT_ID,T.SHIFT_ID,T.EMP_NO,T.PCARD,T.EMP_TYPE,T.SKILLED,\n" +
                            "T.RATE_TITLE,RTRIM(LTRIM(T.COST_CENTER)),RTRIM(LTRIM(T.DEPARTMENT)),RTRIM(LTRIM(T.LOCATION)),T.DATE,T.OTIMEIN,T.OTIMEOUT,\n" +
                            "T.WTIMEIN,T.WTIMEOUT,T.TIMEIN,T.TIMEOUT,T.RATE,T.NORMAL_HRS,T.DEDUCT_HRS,\n" +
                            "T.MEAL_ALW,T.SHIFT_ALW,T.TPT_ALW,T.MISC_ALW,T.OTHER_ALW,T.NORMAL_AMT,T.TOTAL_AMT,RTRIM(LTRIM(T.REMARK)),RTRIM(LTRIM(T.REMARK2)),\n" +
                            "RTRIM(LTRIM(T.NOTE)),T.RECEIPT_NO,T.ADJUSTED,T.SECOND,T.PAYPERIOD,T.PAYCYCLE \n" +
                            "FROM CL_TRANS_OLD T LEFT JOIN CL_TRANS C ON T.ID=C.OLD_ID WHERE C.OLD_ID IS NULL \n" +
                            "AND T.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ";
            return ih.ExecuteNonQuery(query, null);
        }

        public DataTable GetEvents2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Reads back the CL_EVENT rows whose OLD_ID matches an in-range CL_EVENT_OLD.ID, for
            // comparison with what BatchMigrateEvent2 inserted.
            sql.Append("SELECT C.* FROM CL_EVENT_OLD O INNER JOIN CL_EVENT C ON O.ID = C.OLD_ID ");
            sql.Append("WHERE (O.START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND O.START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetEventDetails2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Reads back CL_EVENT_DTL rows for shifts of in-range CL_EVENT_OLD events, matched on
            // the shift's ID.
            sql.Append("SELECT C.* FROM CL_EVENT_SHIFT_OLD S INNER JOIN CL_EVENT_DTL C ON S.ID=C.OLD_ID WHERE \n");
            sql.Append("S.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "'))");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetRequisitions2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Same read-back for CL_REQUISITION, matched on CL_REQUISITION_OLD.ID.
            sql.Append("SELECT C.* FROM CL_REQUISITION_OLD G INNER JOIN CL_REQUISITION C ON G.ID=C.OLD_ID WHERE \n");
            sql.Append("G.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        public DataTable GetTrans2(DateTime startDate, DateTime endDate)
        {
            IDbHelper ih = DbHelperFactory.Instance(DbConnToken);

            StringBuilder sql = new StringBuilder();
            // Same read-back for CL_TRANS, matched on CL_TRANS_OLD.ID and filtered through the
            // parent event's START_DATE.
            sql.Append("SELECT C.* FROM CL_TRANS_OLD T INNER JOIN CL_TRANS C ON T.ID=C.OLD_ID WHERE \n");
            sql.Append("T.EVENT_ID IN (SELECT ID FROM CL_EVENT_OLD WHERE (START_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' AND START_DATE<='" + endDate.ToString("yyyy-MM-dd") + "')) ");

            DataTable dt = ih.OpenTable(sql.ToString());

            return dt;
        }

        #endregion
    }
}
