/*
 * Reads, deletes and inserts rows of CREW_TRAINING_INFO through the caller's DbConnect. Each
 * training day of an employee is one row. Open loads the matching rows into a table of the
 * connection's dataset under the given name. DeleteCrewTrainingInfo removes one employee's days
 * within a date span. InsertCrewTrainingInfo passes a batch of rows to the DataWriterAdapter.
 * Every method returns false on failure and leaves the reason in ErrMsg, taken from the connection
 * or the writer. All dates become yyyy-MM-dd strings before they reach the database, so stored and
 * compared values share one text form.
 */
using System;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Class;

namespace Lorrerex.eSolution.eCrew.Adapter
{
    /// <summary>
    /// Data access for CREW_TRAINING_INFO: one row per training day of a crew member, each carrying the
    /// course's start and end dates, title and provider.
    /// </summary>
    public class CrewTrainingInfoAdapter : BaseAdapter
    {
        /// <summary>
        /// One writer per adapter instance. Its ErrMsg is read right after DoInsert, so the insert
        /// call and the error read must stay together.
        /// </summary>
        DataWriterAdapter adpWriter = new DataWriterAdapter();

        public enum Field
        {
            Default,
            /// <summary>
            /// DISTINCT over the course columns folds the many day rows of one course into one row
            /// per employee and course.
            /// </summary>
            Distinct_EmpNo_StartDate_EndDate_CourseTitle_CourseProvider
        }

        public class Query
        {
            /// <summary>
            /// Each query field is trimmed, and an empty one adds no condition. A null value throws
            /// at Trim, so the fields must stay non-null.
            /// </summary>
            public string EmpNo = string.Empty;
            public string FromDate = string.Empty;
            public string ToDate = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
        }

        /// <summary>
        /// The rows of one crew member (when given) whose day falls between FromDate and ToDate (when both are given).
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTblName, Parameter prm)
        {
            Dictionary<string, object> sqlParam = new Dictionary<string, object>();
            string strSQL = prm.Field == Field.Default ? "SELECT * " : "SELECT DISTINCT EMP_NO, START_DATE, END_DATE, COURSE_TITLE, COURSE_PROVIDER ";
            // WHERE 1 = 1 lets every optional condition that follows begin with AND.
            strSQL += " FROM CREW_TRAINING_INFO WHERE 1 = 1 ";
            if (!String.IsNullOrEmpty(prm.Query.EmpNo.Trim()))
            {
                strSQL += " AND EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
                sqlParam.Add(DbConn.ParamSyntax + "EMP_NO", prm.Query.EmpNo.Trim());
            }
            // The date filter needs both bounds. A FromDate given with an empty ToDate adds no
            // date condition at all.
            if (!String.IsNullOrEmpty(prm.Query.FromDate.Trim()) && !String.IsNullOrEmpty(prm.Query.ToDate.Trim()))
            {
                try
                {
                    // Both dates are parsed before the SQL text grows. A parse failure returns
                    // false before the query runs, and the half-filled parameter list is
                    // discarded.
                    sqlParam.Add(DbConn.ParamSyntax + "FROM_DATE", DateTime.Parse(prm.Query.FromDate.Trim()).ToString("yyyy-MM-dd"));
                    sqlParam.Add(DbConn.ParamSyntax + "TO_DATE", DateTime.Parse(prm.Query.ToDate.Trim()).ToString("yyyy-MM-dd"));
                }
                catch
                {
                    ErrMsg = "Invalid Dates.";
                    return false;
                }
                strSQL += " AND [DATE] BETWEEN " + DbConn.ParamSyntax + "FROM_DATE AND " + DbConn.ParamSyntax + "TO_DATE";
            }
            strSQL += " ORDER BY EMP_NO, START_DATE";
            bool ok = DbConn.OpenTable(strSQL, sTblName, sqlParam);
            if (!ok) ErrMsg = DbConn.ErrMsg;
            return ok;
        }

        /// <summary>
        /// Removes the crew member's training days from the item's StartDate to its EndDate.
        /// </summary>
        public bool DeleteCrewTrainingInfo(ref DbConnect DbConn, CrewTrainingInfoItem item)
        {
            Dictionary<string, object> sqlParam = new Dictionary<string, object>();
            try
            {
                sqlParam.Add(DbConn.ParamSyntax + "START_DATE", DateTime.Parse(item.StartDate.Trim()).ToString("yyyy-MM-dd"));
                sqlParam.Add(DbConn.ParamSyntax + "END_DATE", DateTime.Parse(item.EndDate.Trim()).ToString("yyyy-MM-dd"));
            }
            catch
            {
                ErrMsg = "Invalid Dates.";
                return false;
            }
            // Unlike Open, the employee condition is always applied here, together with the
            // inclusive BETWEEN on DATE.
            sqlParam.Add(DbConn.ParamSyntax + "EMP_NO", item.EmpNo.Trim());
            bool ok = DbConn.ExecuteNonQuery("DELETE FROM CREW_TRAINING_INFO WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO AND [DATE] BETWEEN "
                + DbConn.ParamSyntax + "START_DATE AND " + DbConn.ParamSyntax + "END_DATE", false, sqlParam);
            if (!ok) ErrMsg = DbConn.ErrMsg;
            return ok;
        }

        /// <summary>
        /// Inserts one row per item; the dates are stored as yyyy-MM-dd.
        /// </summary>
        public bool InsertCrewTrainingInfo(ref DbConnect DbConn, CrewTrainingInfoItem[] items)
        {
            // One column dictionary per item, in item order. An empty array gives an empty batch.
            // Unlike the other methods, a date that does not parse throws out of this method
            // instead of returning false.
            Dictionary<string, object>[] values = new Dictionary<string, object>[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                values[i] = new Dictionary<string, object>();
                values[i].Add("EMP_NO", items[i].EmpNo.Trim());
                values[i].Add("DATE", DateTime.Parse(items[i].Date).ToString("yyyy-MM-dd"));
                values[i].Add("START_DATE", DateTime.Parse(items[i].StartDate).ToString("yyyy-MM-dd"));
                values[i].Add("END_DATE", DateTime.Parse(items[i].EndDate).ToString("yyyy-MM-dd"));
                // Title and provider are stored as given, without trimming.
                values[i].Add("COURSE_TITLE", items[i].CourseTitle);
                values[i].Add("COURSE_PROVIDER", items[i].CourseProvider);
            }
            bool ok = adpWriter.DoInsert(ref DbConn, false, "CREW_TRAINING_INFO", values);
            if (!ok) ErrMsg = adpWriter.ErrMsg;
            return ok;
        }
    }
}
