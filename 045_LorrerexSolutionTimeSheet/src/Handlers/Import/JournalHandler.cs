/*
 * Loads clock-journal rows for a date range, optionally for one employee, through JournalAdapter,
 * ordered by employee number and then date-time. Format adds derived date and time columns to
 * those rows. Load stores the result in the inherited Table and rebuilds Index, which maps each
 * employee number to the first and last row positions of its contiguous block. Range, FindRange,
 * Find and GetStartEndIndex read only Table and Index, so Load must run before them. Find reports
 * a match through CurrentRowIndex. Inserts, clears, the last-id query and the batch-number query
 * pass straight to the adapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;


namespace Lorrerex.Solution.TimeSheet.Handlers.Import
{
    public class JournalHandler : BaseHandler
    {
        /// <summary>
        /// Keys are trimmed EMP_NO values taken from the first row of each block, and values are
        /// inclusive (start, end) row positions in Table. Lookups use the default case-sensitive
        /// comparer, so they must match the stored casing.
        /// </summary>
        private Dictionary<string, Tuple<int, int>> Index = new Dictionary<string, Tuple<int, int>>();

        public JournalHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #region Table

        /// <summary>
        /// The EmpNo_DateTime ordering keeps each employee's rows contiguous, which
        /// SetStartEndIndex depends on.
        /// </summary>
        public DataTable Get(DateTime startDate, DateTime endDate)
        {
            var prm = new JournalParam()
            {
                Query = { GreaterEqualDateTime = startDate, LesserEqualDateTime = endDate },
                OrderBy = JournalParam.OrderBys.EmpNo_DateTime
            };
            var adpt = new JournalAdapter(DbPointer);
            DataTable dt = adpt.Open(prm);
            dt = Format(dt);
            return dt;   
        }

        public DataTable Get(DateTime startDate, DateTime endDate, String empNo)
        {
            var prm = new JournalParam()
            {
                Query = { GreaterEqualDateTime = startDate, LesserEqualDateTime = endDate, EmpNo = empNo },
                OrderBy = JournalParam.OrderBys.EmpNo_DateTime
            };
            var adpt = new JournalAdapter(DbPointer);
            DataTable dt = adpt.Open(prm);
            dt = Format(dt);
            return dt;   
        }

        /// <summary>
        /// Unlike the date-range overloads, this result is not passed through Format, so it has no
        /// DATE, TIME or RAW_TIME columns for Range or Find to read.
        /// </summary>
        public DataTable Get(JournalParam param, string tableName = null)
        {
            var adpt = new JournalAdapter(DbPointer);
            if (param.Emp == null)
                return adpt.Open(param, tableName);
            else
                return adpt.OpenWithEmp(param, tableName);
        }

        /// <returns>-1 : No record in the table; otherwise Id</returns>
        public int GetLastId()
        {
            var prm = new JournalParam()
            {
                Field = JournalParam.Fields.LastId
            };
            var adpt = new JournalAdapter(DbPointer);
            DataTable dt = adpt.Open(prm);
            if (dt.Rows.Count <= 0)
                return -1;
            return dt.Rows[0]["ID"].ToInt();
        }

        public List<String> GetDistinctBatchNos(int id)
        {
            var prm = new JournalParam()
            {
                Query = { GreaterId = id },
                OrderBy = JournalParam.OrderBys.EmpNo
            };
            // Reads rows with Id greater than id and returns each trimmed CARD_NO value once.
            return new JournalAdapter(DbPointer).Open(prm).AsEnumerable().Select(x => x.Field<String>("CARD_NO").ToTrim()).Distinct().ToList();
        }

        public DataTable GetStaffMovementTracking(
            DateTime date,
            string departments,
            string sections,
            string empNos,
            DateTime terminationDate,
            bool includeNoClockings)
        {
            return new JournalAdapter(DbPointer).GetStaffMovementTracking(date, departments, sections, 
                                                                          empNos, terminationDate, includeNoClockings);
        }
                         
        #endregion

        #region Insert, Delete, Update

        public int Insert(JournalEntity ent)
        {
            var adpt = new JournalAdapter(DbPointer);
            return adpt.Insert(ent);
        }

        #endregion

        #region Format

        /// <summary>
        /// Adds FLAG (empty by default), DATE, RAW_TIME, RAW_TIME2 and TIME, then fills them from
        /// DATE_TIME and DATE_TIME2; the caller gets back the same table.
        /// </summary>
        private DataTable Format(DataTable dt)
        {
            DataColumn dc = new DataColumn("FLAG", typeof(string)) { DefaultValue = "" };
            dt.Columns.Add(dc);
            dc = new DataColumn("DATE", typeof(DateTime));
            dt.Columns.Add(dc);
            dc = new DataColumn("RAW_TIME", typeof(TimeSpan));
            dt.Columns.Add(dc);
            dc = new DataColumn("RAW_TIME2", typeof(TimeSpan));
            dt.Columns.Add(dc);
            dc = new DataColumn("TIME", typeof(TimeSpan));
            dt.Columns.Add(dc);
            foreach (DataRow dr in dt.Rows)
            {
                dr["DATE"] = dr["DATE_TIME"].ToDate();
                dr["RAW_TIME"] = dr["DATE_TIME"].ToTime();
                // TIME drops seconds, so it can be compared by minute: 08:59:45 is 539.75 minutes,
                // which floors to 539 minutes, giving 08:59.
                dr["TIME"] = TimeSpan.FromMinutes(Math.Floor(dr["DATE_TIME"].ToTime().TotalMinutes));
                // When DATE_TIME2 is blank, RAW_TIME2 is left as DBNull.
                if (!string.IsNullOrEmpty(dr["DATE_TIME2"].ToTrim()))
                {
                    dr["RAW_TIME2"] = dr["DATE_TIME2"].ToTime();
                }
            }
            // Marks the rows as unchanged, so the derived values are not pending modifications.
            dt.AcceptChanges();
            return dt;
        }

        #endregion

        public void Load(DateTime startDate, DateTime endDate)
        {
            Table = Get(startDate, endDate);
            if (Table != null)
                SetStartEndIndex();
        }

        public void Load(DateTime startDate, DateTime endDate, String empNo)
        {
            Table = Get(startDate, endDate, empNo);
            if (Table != null)
                SetStartEndIndex();
        }

        public Tuple<int, int> GetStartEndIndex(String empNo)
        {
            Tuple<int, int> tuple;
            if (Index.TryGetValue(empNo, out tuple))
                return tuple;
            return Tuple.Create(-1, -1);            
        }

        /// <summary>
        /// Can be used for large datasets
        /// </summary>
        private void SetStartEndIndex()
        {
            // Clearing first means an empty load leaves no stale entries, and GetStartEndIndex
            // then returns (-1, -1) for every employee.
            Index.Clear();
            if (Table.Rows.Count > 0)
            {
                string old = Table.Rows[0]["EMP_NO"].ToTrim();
                string crt;
                int startIndex = 0, i;
                for (i = 0; i < Table.Rows.Count; i++)
                {
                    crt = Table.Rows[i]["EMP_NO"].ToTrim();
                    // The comparison ignores case, so "a01" and "A01" in adjacent rows form one
                    // block keyed by the first spelling. If an employee reappeared in a separate
                    // block, Index.Add would throw on the duplicate key.
                    if (crt.ToUpper() != old.ToUpper())
                    {
                        int endIndex = i - 1;
                        // Example: with EMP_NO values A, A, B, the change at i=2 stores A as (0,
                        // 1) and starts the next block at 2.
                        Index.Add(old, Tuple.Create(startIndex, endIndex));
                        startIndex = endIndex + 1;
                        old = crt;
                    }
                }

                // After the loop, i equals Rows.Count, so the last block ends at the final row; in
                // the example, B is stored as (2, 2).
                var endIndex2 = i - 1;
                Index.Add(old, Tuple.Create(startIndex, endIndex2));
            }
        }

        public IEnumerable<DataRow> Range(String empNo)
        {
            Tuple<int, int> tuple = GetStartEndIndex(empNo);
            int startIndex = tuple.Item1, endIndex = tuple.Item2;
                        
            // An unknown employee gives start -1, and the method then yields nothing.
            if (startIndex > -1)
            {
                for (int i = startIndex; i <= endIndex; i++)
                    yield return Table.Rows[i];
            }
        }

        public IEnumerable<DataRow> Range(String empNo, DateTime startDate, DateTime endDate)
        {
            Tuple<int, int> tuple = GetStartEndIndex(empNo);
            int startIndex = tuple.Item1, endIndex = tuple.Item2;
                        
            if (startIndex > -1)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // Both date bounds are inclusive and are compared against the DATE column that
                    // Format added.
                    if (Table.Rows[i]["DATE"].ToDate() >= startDate &&
                        Table.Rows[i]["DATE"].ToDate() <= endDate)
                        yield return Table.Rows[i];
                }
            }
        }

        public System.Tuple<bool, int, int> FindRange(string empNo)
        {
            Tuple<int, int> tuple = GetStartEndIndex(empNo);
            int startIndex = tuple.Item1, endIndex = tuple.Item2;

            // Item1 is true only when the employee has a block; Item2 and Item3 are its inclusive
            // row bounds.
            return System.Tuple.Create(startIndex != -1 && endIndex != -1, startIndex, endIndex);
        }

        /// <param name="empNo"></param>
        /// <param name="date"></param>
        /// <returns>current  row is set</returns>
        public bool Find(string empNo, DateTime date, TimeSpan? time, bool compareSecond = false)
        {
            // This is reset first, so any false return leaves CurrentRowIndex at -1.
            CurrentRowIndex = -1;
            Tuple<int, int> tuple = GetStartEndIndex(empNo);
            int startIndex = tuple.Item1, endIndex = tuple.Item2;

            if (startIndex == -1 || endIndex == -1)
                return false;

            if (time == null)
                return false;

            string columnName;
            if (!compareSecond)
            {
                // Floors the lookup time to whole minutes to match the TIME column, so 08:59:45
                // matches a row whose DATE_TIME is 08:59:10. With compareSecond, the exact
                // RAW_TIME is compared instead.
                time = TimeSpan.FromMinutes(Math.Floor(time.Value.TotalMinutes));
                columnName = "TIME";
            }
            else
            {
                columnName = "RAW_TIME";
            }

            // Searching backward through a block sorted by date-time makes the latest matching row
            // win when several rows match.
            for (var i = endIndex; i >= startIndex; i--)
            {
                if (date == Table.Rows[i]["DATE"].ToDate() &&
                    time == Table.Rows[i][columnName].ToTime())
                {
                    CurrentRowIndex = i;
                    return true;
                }
            }
            return false;
        }

        #region Clear

        public int Clear(string empNo, DateTime minDate, DateTime maxDate, 
            bool audit = false, JournalEntity ent = null)
        {
            if (ent != null)
            {
                // The audit entry records the current user's role, login and employee number,
                // keyed by the target employee and minDate. Key2 uses ToShortDateString, so its
                // text follows the current culture.
                ent.Audit.Role = CredentialToken.Role;
                ent.Audit.UserId = CredentialToken.LoginId;
                ent.Audit.EmpNo = CredentialToken.EmpNo;
                ent.Audit.Key1 = empNo;
                ent.Audit.Key2 = minDate.ToShortDateString();
            }

            return new JournalAdapter(DbPointer).Clear(empNo, minDate, maxDate, audit, ent);
        }

        #endregion

    }
}
