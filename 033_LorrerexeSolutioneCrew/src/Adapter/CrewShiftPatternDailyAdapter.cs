/*
 * Reads and rewrites the daily rows of crew shift patterns held in the CREW_GRP_DAY table. Open
 * builds a SELECT from a Parameter (column set, filters and ordering) and loads the result into a
 * named table through DbConnect.OpenTable. The OpenShiftPatternDaily overloads fill a Parameter
 * and call Open, and OpenWeekListByDow runs its own query joined to CREW_GRP_HDR. Saving is
 * delete-then-insert through the shared DataWriterAdapter, keyed on the first item's shift code
 * and year. Each method returns a bool and, on failure, copies the failing component's ErrMsg into
 * the base ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Class;

namespace Lorrerex.eSolution.eCrew.Adapter
{
    public class CrewShiftPatternDailyAdapter : BaseAdapter
    {
        #region Adapter Parameter

        /// <summary>
        /// Default selects every CRD column; Distinct_Year_WStartDate_WEndDate returns one row per
        /// year and week range, and it also makes Open ignore the chosen OrderBy.
        /// </summary>
        public enum Field
        {
            Default, Distinct_Year_WStartDate_WEndDate
        }

        /// <summary>
        /// Used by Open only when Field is not the distinct field.
        /// </summary>
        public enum OrderBy
        {
            Default,
            Year_WeekStartDate_WeekEndDate_WeekNo_StartDate_EndDate,
            Date
        }

        public enum GroupBy
        {
            Default
        }

        /// <summary>
        /// An empty string means no filter on that column, and FromDate and ToDate filter only when
        /// both are set.
        /// </summary>
        public class Query
        {
            public string Year = string.Empty;

            public string ShiftCode = string.Empty;

            public string Date = string.Empty;

            public string WorkCode = string.Empty;

            public string FromDate = string.Empty;

            public string ToDate = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
            public Query Query = new Query();
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Shared by the delete and insert steps, so its ErrMsg after a failed call is what gets
        /// copied into the base ErrMsg.
        /// </summary>
        private DataWriterAdapter adpWriter = new DataWriterAdapter();

        #endregion

        #region Constructors/Init

        public CrewShiftPatternDailyAdapter()
        {
            Parameter paramDefault = new Parameter();
            paramDefault.Field = Field.Default;
            paramDefault.GroupBy = GroupBy.Default;
            paramDefault.OrderBy = OrderBy.Default;
        }
        #endregion

        #region DB Methods
        public bool Open(ref DbConnect DbConn, string sTblName, Parameter prm)
        {
            bool isSuccess = false;
            Dictionary<string, Object> sqlParam = new Dictionary<string, Object>();
            string strSQL = @" SELECT ";
            switch (prm.Field)
            {
                case Field.Default:
                    strSQL += @" CRD.* ";
                    break;
                case Field.Distinct_Year_WStartDate_WEndDate:
                    // The listed orders name columns that are not in the DISTINCT select list,
                    // which SQL Server rejects, so this field is ordered by its own columns below.
                    strSQL += @" DISTINCT YEAR,WEEK_START_DATE,WEEK_END_DATE";
                    break;
            }
            strSQL += @"  FROM CREW_GRP_DAY CRD  
                   ";
            strSQL += @"  WHERE 1 = 1 
                   ";
            #region Query
            // If only one bound is given, no date range is applied at all. Each bound is parsed
            // and rewritten as yyyy-MM-dd, then inlined as a literal rather than bound as a
            // parameter. BETWEEN includes both end days.
            if (!String.IsNullOrEmpty(prm.Query.FromDate.Trim()) && !String.IsNullOrEmpty(prm.Query.ToDate.Trim()))
            {
                string strFromDate = "";
                string strToDate = "";
                try
                {
                    strFromDate = DateTime.Parse(prm.Query.FromDate.Trim()).ToString("yyyy-MM-dd");
                    strToDate = DateTime.Parse(prm.Query.ToDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    // Either parse failure stops the method here, before any SQL is run.
                    base.ErrMsg = "Invalid Dates.";
                    return false;
                }
                strSQL += " AND ( CRD.[DATE] BETWEEN '" + strFromDate + "' AND '" + strToDate + "' ) ";
            }

            // Year, ShiftCode and Date are checked before trimming, unlike WorkCode. A value of
            // only spaces therefore still adds its filter and is bound as an empty string.
            if (!String.IsNullOrEmpty(prm.Query.Year))
            {
                strSQL += " AND CRD.YEAR = " + DbConn.GetParamSyntax() + "YEAR";
                sqlParam.Add(DbConn.GetParamSyntax() + "YEAR", prm.Query.Year.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.ShiftCode))
            {
                strSQL += " AND CRD.SHIFT_CODE = " + DbConn.GetParamSyntax() + "SHIFT_CODE";
                sqlParam.Add(DbConn.GetParamSyntax() + "SHIFT_CODE", prm.Query.ShiftCode.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.Date))
            {
                // The date is bound as the trimmed string without being parsed, so its format is
                // left to the database to interpret.
                strSQL += " AND CRD.[DATE] = " + DbConn.GetParamSyntax() + "DATE_1";
                sqlParam.Add(DbConn.GetParamSyntax() + "DATE_1", prm.Query.Date.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.WorkCode.Trim()))
            {
                strSQL += " AND CRD.WORK_CODE = " + DbConn.GetParamSyntax() + "WORK_CODE";
                sqlParam.Add(DbConn.GetParamSyntax() + "WORK_CODE", prm.Query.WorkCode.Trim());
            }
            #endregion

            // The distinct field's ordering takes precedence over prm.OrderBy in every case.
            if (prm.Field == Field.Distinct_Year_WStartDate_WEndDate)
                strSQL += " ORDER BY YEAR,WEEK_START_DATE,WEEK_END_DATE";
            else
            switch (prm.OrderBy)
            {
                case OrderBy.Default:
                    strSQL += " ORDER BY CRD.SHIFT_CODE, CRD.[DATE] ";
                    break;
                case OrderBy.Year_WeekStartDate_WeekEndDate_WeekNo_StartDate_EndDate:
                    // These column names are unqualified; the query reads only CREW_GRP_DAY, so
                    // they resolve to CRD.
                    strSQL += " ORDER BY YEAR,WEEK_START_DATE,WEEK_END_DATE,WEEK_NO,START_DATE,END_DATE";
                    break;
                case OrderBy.Date:
                    strSQL += " ORDER BY CRD.[DATE] ";
                    break;
            }

            // On success the rows land in the table named sTblName on DbConn; on failure the
            // connection's message is kept.
            isSuccess = DbConn.OpenTable(strSQL, sTblName, sqlParam);
            if (!isSuccess)
            {
                base.ErrMsg = DbConn.ErrMsg;
            }
            return isSuccess;
        }




        /// <summary>
        /// Passes empty date bounds, so Open applies no date range filter.
        /// </summary>
        public bool OpenShiftPatternDaily(ref DbConnect DbConn, string sTableName, string sShiftCode, string sYear)
        {
            return OpenShiftPatternDaily(ref DbConn, sTableName, sShiftCode, sYear, "", "");
        }

        /// <summary>
        /// ShiftCode is always copied, but an empty value still adds no shift filter. Year and the
        /// bounds are copied only when non-empty, so a null argument leaves the Query default of
        /// string.Empty, which Open can trim.
        /// </summary>
        public bool OpenShiftPatternDaily(ref DbConnect DbConn, string sTableName, string sShiftCode, string sYear, string sFromDate, string sToDate)
        {
            Parameter prm = new Parameter();
            prm.Query.ShiftCode = sShiftCode;
            if (!String.IsNullOrEmpty(sYear)) prm.Query.Year = sYear;
            if (!String.IsNullOrEmpty(sFromDate)) prm.Query.FromDate = sFromDate;
            if (!String.IsNullOrEmpty(sToDate)) prm.Query.ToDate = sToDate;

            return this.Open(ref DbConn, sTableName, prm);
        }


        /// <summary>
        /// Returns each distinct week start and end pair whose days fall within the bound range.
        /// The inner join keeps only days whose header row has the same shift code and year and the
        /// given DAY_OF_WEEK. The dates are bound as parameters as given, not reformatted.
        /// </summary>
        public bool OpenWeekListByDow(ref DbConnect DbConn, string sTblName, object dStartDate, object dEndDate, string sDayOfWeek)
        {
            Dictionary<string, object> sqlParam = new Dictionary<string, object>();
            sqlParam.Add(DbConn.ParamSyntax + "START_DATE", dStartDate);
            sqlParam.Add(DbConn.ParamSyntax + "END_DATE", dEndDate);
            sqlParam.Add(DbConn.ParamSyntax + "DAY_OF_WEEK", sDayOfWeek);

            string strSQL = @"SELECT  DISTINCT WEEK_START_DATE,WEEK_END_DATE  FROM CREW_GRP_DAY CRD   inner join CREW_GRP_HDR as CRH ON CRD.SHIFT_CODE=CRH.SHIFT_CODE and CRD.YEAR=CRH.YEAR   WHERE 1 = 1   AND ( CRD.[DATE] BETWEEN " + DbConn.ParamSyntax + "START_DATE AND " + DbConn.ParamSyntax + "END_DATE )  " +
                           " AND CRH.DAY_OF_WEEK = " + DbConn.ParamSyntax + "DAY_OF_WEEK ORDER BY WEEK_START_DATE,WEEK_END_DATE";
            bool isSuccess = DbConn.OpenTable(strSQL, false, sTblName, sqlParam);
            if (!isSuccess) base.ErrMsg = DbConn.ErrMsg;
            return isSuccess;

        }


        #region Save Methods

        /// <summary>
        /// The insert runs only if the delete succeeded. Only the first item's shift code and year
        /// drive the delete, so items carrying another key are inserted without their existing rows
        /// being removed first.
        /// </summary>
        public bool SaveShiftPatternDaily(ref DbConnect DbConn, CrewShiftPatternDailyItem[] itmShift)
        { 
     
            bool isSuccess = this.DeleteShiftPatternDaily(ref DbConn, itmShift);
            if (isSuccess)
            {
                isSuccess = this.InsertShiftPatternDaily(ref DbConn, itmShift);

 
            }
            return isSuccess;
        }


        /// <summary>
        /// Wraps the single item in a one-element array that carries only the two key fields,
        /// because that is all the array overload reads.
        /// </summary>
        public bool DeleteShiftPatternDaily(ref DbConnect DbConn, CrewShiftPatternDailyItem itmShift)
        {
            CrewShiftPatternDailyItem[] itmlist = new CrewShiftPatternDailyItem[1];
            itmlist[0] = new CrewShiftPatternDailyItem();
            itmlist[0].ShiftCode = itmShift.ShiftCode;
            itmlist[0].Year = itmShift.Year;
            return this.DeleteShiftPatternDaily(ref DbConn, itmlist);
        }

        public bool DeleteShiftPatternDaily(ref DbConnect DbConn, CrewShiftPatternDailyItem[] itmShift)
        {

            Dictionary<string, object> sqlParam = new Dictionary<string, object>();
            // The delete key comes from element zero alone, so an empty array throws an index
            // exception here instead of returning false.
            sqlParam.Add("SHIFT_CODE", itmShift[0].ShiftCode);
            sqlParam.Add("YEAR", itmShift[0].Year);
            bool isSuccess = this.adpWriter.DoDelete(ref DbConn, false, "CREW_GRP_DAY", sqlParam);
            if (!isSuccess)
            {
                base.ErrMsg = this.adpWriter.ErrMsg;
                return false;
            }
            return isSuccess;
        }

        public bool InsertShiftPatternDaily(ref DbConnect DbConn, CrewShiftPatternDailyItem[] itmShift)
        {
            // Builds one column-to-value map per item, and all of them are passed to DoInsert in a
            // single call.
            Dictionary<string, object>[] sqlParam = new Dictionary<string, object>[itmShift.Length];

            for (int i = 0; i < itmShift.Length; i++)
            {
                sqlParam[i] = new Dictionary<string, object>();
                sqlParam[i].Add("SHIFT_CODE", itmShift[i].ShiftCode);
                sqlParam[i].Add("YEAR", itmShift[i].Year);
                sqlParam[i].Add("DATE", itmShift[i].Date);
                sqlParam[i].Add("WORK_CODE", itmShift[i].WorkCode);
                sqlParam[i].Add("START_DATE", itmShift[i].StartDate);
                sqlParam[i].Add("END_DATE", itmShift[i].EndDate);
                sqlParam[i].Add("WEEK_START_DATE", itmShift[i].WeekStartDate);
                sqlParam[i].Add("WEEK_END_DATE", itmShift[i].WeekEndDate);
                sqlParam[i].Add("WEEK_NO", itmShift[i].WeekNo);
            }
            // The false flag matches the one passed to DoDelete; both writes go through the same
            // DbConn.
            bool isSuccess = this.adpWriter.DoInsert(ref DbConn, false, "CREW_GRP_DAY", sqlParam);
            if (!isSuccess)
            {
                base.ErrMsg = this.adpWriter.ErrMsg;
                return false;
            }
            return isSuccess;
        }

        #endregion Save Methods

        #endregion DB Methods
    }
}
