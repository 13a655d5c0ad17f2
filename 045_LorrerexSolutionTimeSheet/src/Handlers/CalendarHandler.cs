/*
 * Loads and updates calendar (attendance schedule) rows through CalendarAdapter, picking the
 * adapter call from the query, the credential role or the database type. Get sends queries that
 * carry an Emp value to GetByRole. GetEntity builds a date-range query for one employee and
 * converts the resulting table. Load fills the shared Table and SetKey gives it an
 * employee-and-date primary key. Find then sets CurrentRowIndex so CurrentRow can read the matched
 * row, which means Find and CurrentRow depend on a prior Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class CalendarHandler: Shared.Handlers.CalendarHandler
    {
        /// <summary>
        /// Holds the role settings that GetByRole checks first; only the two-argument constructor
        /// sets it, so it stays null after the one-argument constructor.
        /// </summary>
        public TimeSheetToken TimeSheetToken;
        /// <summary>
        /// Table is filled by Load and keyed by SetKey; CurrentRowIndex is set by Find to the
        /// matched row's index, or to -1 when nothing matches.
        /// </summary>
        public DataTable Table;
        public int CurrentRowIndex;

        public CalendarHandler(CredentialToken credentialToken) : base(credentialToken) { }

		public CalendarHandler(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken) {
			this.TimeSheetToken = timeSheetToken;
		}

        /// <summary>
        /// 取得勤表
        /// </summary>
        /// <param name="empNo">員工工號</param>
        /// <param name="startDate">開始日期</param>
        /// <param name="endDate">結束日期</param>
        /// <returns>CalendarEntity</returns>
        public CalendarEntity GetEntity(string empNo, DateTime startDate, DateTime endDate)
        {
            // Both date bounds are inclusive, and rows come back ordered by employee number, then
            // date.
            CalendarParam param = new CalendarParam();
            param.Query.GreaterEqualDate = startDate;
            param.Query.LesserEqualDate = endDate;
            param.Query.EmpNo = empNo;
            param.OrderBy = CalendarParam.OrderBys.EmpNoDateAsc;
            return Get(param).ToClass<CalendarEntity>(returnNull: true);
        }

        /// <summary>
        /// 依條件查詢
        /// TimeSheet權限控制
        /// </summary>
        /// <param name="param">查詢條件</param>
        /// <returns>DataTable</returns>
        public DataTable Get(CalendarParam param)
        {
            // Any query with an Emp value goes through the role checks; without one, the adapter's
            // plain Open is used.
            if (param.Emp != null)
                return GetByRole(param);

            return new CalendarAdapter(this.DbPointer).Open(param);
        }

        /// <summary>
        /// 依條件查詢
        /// TimeSheet權限控制
        /// </summary>
        /// <param name="param">查詢條件</param>
        /// <returns>DataTable</returns>        
        public DataTable GetByRole(CalendarParam param)
        {
            CalendarAdapter adpt = new CalendarAdapter(this.DbPointer);
            DataTable result = null;
            // The first matching rule wins. A role accepted by the time-sheet role settings gets
            // OpenByRole. "sup" chooses its call by whether a route and an employee are given.
            // "emp" gets OpenByEmp. Any other role leaves result null.
            if (this.TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
                result = adpt.OpenByRole(param);
            else if (CredentialToken.Role == "sup")
                result = param.Route == null ? adpt.OpenBySup(param) : (param.Emp == null ? adpt.OpenWithRoute(param) : adpt.OpenWithRouteAndEmp(param));
            else if (CredentialToken.Role == "emp")
                result = adpt.OpenByEmp(param);
            return result; 
        }

        /// <summary>
        /// 批次更新勤表
        /// </summary>
        /// <param name="List">動態之欄位與值</param>
        /// <returns>更新筆數</returns>
        public int Update(List<Tuple<string, DateTime, string, string>> list)
        {
            return new CalendarAdapter(this.DbPointer).Update(list);
        }

        /// <summary>
        /// 更新SIGN_STATUS
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int UpdateStatus(string empNo, DateTime startDate, DateTime endDate, string status)
        {
            return new CalendarAdapter(this.DbPointer).UpdateStatus(empNo, startDate, endDate, status);
        }

        /// <summary>
        /// 更新勤表
        /// </summary>
        /// <param name="values">指定欄位及其值</param>
        /// <param name="conditions">指定欄位及其值</param>
        /// <returns>影響筆數</returns>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            return new CalendarAdapter(this.DbPointer).Update(values, conditions);
        }

        /// <summary>
        /// 複製
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="startDate"></param>
        /// <param name="copyWorkCode"></param>
        public void Copy(string empNo, List<string> empNos, DateTime fromDate, DateTime toDate, DateTime startDate, bool copyWorkCode)
        {
            // Only the exact DbType "SQL" uses the SQL copy; every other value falls through to
            // the Ads copy.
            if (this.CredentialToken.DbType == "SQL")
                new CalendarAdapter(this.DbPointer).CopySql(empNo, empNos, fromDate, toDate, startDate, copyWorkCode);
            else
                new CalendarAdapter(this.DbPointer).CopyAds(empNo, empNos, fromDate, toDate, startDate, copyWorkCode);
        }

		public DataRow CurrentRow {
			// Reading this after an unmatched Find fails, since CurrentRowIndex is then -1.
			get { return this.Table.Rows[this.CurrentRowIndex]; }
		}

		public void SetKey(DataTable table) {
            if (table != null)
            {
                // The KEY column holds the trimmed EMP_NO, an underscore and the date as yyyyMMdd;
                // for example, employee A001 gives A001_ followed by eight date digits. Calling
                // this twice on one table fails, because the column already exists.
                DataColumn key = new DataColumn("KEY", typeof(string));
                table.Columns.Add(key);
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    DataRow row = table.Rows[i];
                    row["KEY"] = string.Format("{0}_{1:yyyyMMdd}", row["EMP_NO"].ToTrim(), row["DATE"].ToDate());
                }
                // AcceptChanges clears the Modified state that the KEY writes left on each row.
                // Making KEY the primary key then lets Rows.Find look rows up, and that step fails
                // if two rows share an employee and a date.
                table.AcceptChanges();
                table.PrimaryKey = new DataColumn[] { table.Columns["KEY"] };
            }
		}

		public void Load(DateTime startDate, DateTime endDate, string fromEmpNo, string toEmpNo) {
			// Queries an inclusive employee-number range and inclusive dates, ordered by employee
			// then date, and keys the result so Find can locate rows afterwards.
			Lorrerex.Solution.Shared.Params.CalendarParam param = new Solution.Shared.Params.CalendarParam();
			param.Query.GreaterEqualDate = startDate;
			param.Query.LesserEqualDate = endDate;
			param.Query.FromEmpNo = fromEmpNo;
			param.Query.ToEmpNo = toEmpNo;
			param.OrderBy = Solution.Shared.Params.CalendarParam.OrderBys.EmpNoDateAsc;
            this.Table = this.Get(param);
			this.SetKey(this.Table);
		}

        public void Load(DateTime startDate, DateTime endDate, string empNos = "") {
            Lorrerex.Solution.Shared.Params.CalendarParam param = new Solution.Shared.Params.CalendarParam();
            param.Query.GreaterEqualDate = startDate;
            param.Query.LesserEqualDate = endDate;
            // A comma makes the text a list of employees, and the parts are not trimmed; otherwise
            // it names one employee. An empty value leaves employees unfiltered.
            if (!string.IsNullOrEmpty(empNos)) {
                if (empNos.Contains(","))
                    param.Query.InEmpNo = empNos.Split(',').ToList();
                else
                    param.Query.EmpNo = empNos;
            }
            param.OrderBy = Solution.Shared.Params.CalendarParam.OrderBys.EmpNoDateAsc;
            this.Table = this.Get(param);
            this.SetKey(this.Table);
        }

		public bool Find(string empNo, DateTime date) {
			CurrentRowIndex = -1;
			// The key is built as in SetKey, but empNo is not trimmed here, so callers must pass
			// it without padding for it to match.
			string value = string.Format("{0}_{1:yyyyMMdd}", empNo, date);
			DataRow row = this.Table.Rows.Find(value);
			if (row != null) {
				CurrentRowIndex = this.Table.Rows.IndexOf(row);
			}
			return CurrentRowIndex > -1;
		}

	}
}
