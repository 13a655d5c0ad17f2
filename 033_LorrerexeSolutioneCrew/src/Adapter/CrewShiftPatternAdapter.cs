/*
 * Reads and rewrites shift pattern rows in CREW_GRP_HDR, each row keyed by shift code and year and
 * holding a week number and a value per weekday. Open turns a Parameter into a SELECT with an
 * optional field list, WHERE, GROUP BY and ORDER BY, and fills a named table in the caller's data
 * set. The specialised readers either set up a Parameter and call Open or build their own query
 * joined to the CODE table. SaveShiftPattern replaces a shift's year by deleting on shift code and
 * year and then inserting the given rows, both through the shared DataWriterAdapter; failures
 * return false with a message in ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

using DU = Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using System.Data.Common;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eCrew.Adapter
{
    public class CrewShiftPatternAdapter : BaseAdapter
    {
        /// <summary>
        /// Carries out the delete and insert for the save methods; reads go straight through
        /// DbConn.
        /// </summary>
        DataWriterAdapter adpWriter = new DataWriterAdapter();

        public enum Field
        {
            Default,
            Count,
            Distinct_Year_DayOfWeek,
            Distinct_Year,
            Distinct_Shift
        }

        /// <summary>
        /// Year_Shift is 0, the value a new Parameter starts with; Year_Shift_WeekNo is set to 2,
        /// and since Open tests members by name the gap has no effect there.
        /// </summary>
        public enum OrderBy
        {
            Year_Shift,
            Year_Shift_WeekNo = 2,
        }

        /// <summary>
        /// Year is set to 1, the same value as ShiftCode, and the members after it continue from 2.
        /// Open acts only on Default and Shift_Year_StartDate_EndDate, so every other member leaves
        /// the query ungrouped.
        /// </summary>
        public enum GroupBy
        {
            Default,
            ShiftCode,
            Year = 1,
            WeekTotal,
            StartDate,
            EndDate,
            Shift_Year_StartDate_EndDate
        }

        /// <summary>
        /// Open reads ShiftCode, Year, WeekTotal, WeekNo, StartDate, EndDate and DayOfWeek, testing
        /// each with IsNullOrEmpty without trimming, so a value made only of spaces still becomes a
        /// filter.
        /// </summary>
        public class Query
        {
            public string ShiftCode = string.Empty;
            public string Year = string.Empty;
            public string WeekTotal = string.Empty;
            public string WeekNo = string.Empty;
            public string StartDate = string.Empty;
            public string EndDate = string.Empty;
            public string Monday = string.Empty;
            public string Tuesday = string.Empty;
            public string Wednesday = string.Empty;
            public string Thursday = string.Empty;
            public string Friday = string.Empty;
            public string Saturday = string.Empty;
            public string Sunday = string.Empty;
            public string DayOfWeek = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }


        #region Query & Retrieving

        #region "Open & Fill"
        /// <summary>
        /// Each non-blank filter adds an equality test on a bound parameter: the first opens the
        /// clause with where and later ones join with and, so with no filters the select is
        /// unfiltered. The where, group and order pieces are then dropped into the template's three
        /// slots.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmShift)
        {
            Dictionary<string, object> dicQuerySyntax = new Dictionary<string, object>();
            string querySql = string.Empty;

            if (!string.IsNullOrEmpty(prmShift.Query.ShiftCode))
            {
                dicQuerySyntax.Add("SHIFT_CODE", prmShift.Query.ShiftCode);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " SHIFT_CODE =" + DbConn.ParamSyntax + "SHIFT_CODE";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.Year))
            {
                dicQuerySyntax.Add("YEAR", prmShift.Query.Year);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " YEAR=" + DbConn.ParamSyntax + "YEAR";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.WeekTotal))
            {
                dicQuerySyntax.Add("WEEK_TOTAL", prmShift.Query.WeekTotal);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " WEEK_TOTAL=" + DbConn.ParamSyntax + "WEEK_TOTAL";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.WeekNo))
            {
                dicQuerySyntax.Add("WEEK_NO", prmShift.Query.WeekNo);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " WEEK_NO=" + DbConn.ParamSyntax + "WEEK_NO";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.StartDate))
            {
                dicQuerySyntax.Add("START_DATE", prmShift.Query.StartDate);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " START_DATE=" + DbConn.ParamSyntax + "START_DATE";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.EndDate))
            {
                dicQuerySyntax.Add("END_DATE", prmShift.Query.EndDate);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " END_DATE=" + DbConn.ParamSyntax + "END_DATE";
            }
            if (!string.IsNullOrEmpty(prmShift.Query.DayOfWeek))
            {
                dicQuerySyntax.Add("DAY_OF_WEEK", prmShift.Query.DayOfWeek);
                querySql += querySql.Length > 0 ? " and " : " where ";
                querySql += " DAY_OF_WEEK=" + DbConn.ParamSyntax + "DAY_OF_WEEK";
            }

            string tableName = "CREW_GRP_HDR";
            string filedSql = "*";
            // Count and the other DISTINCT variants still get the default ORDER BY YEAR, SHIFT_CODE.
            // With Count, or a DISTINCT list that omits those columns, the database can reject the
            // query.
            if (prmShift.Field != Field.Default)
            {
                // Default keeps *, and each other member swaps in its own select list.
                switch (prmShift.Field)
                {
                    case Field.Count:
                        filedSql = "count(SHIFT_CODE)";
                        break;
                    case Field.Distinct_Year_DayOfWeek:
                        filedSql = "distinct YEAR,DAY_OF_WEEK";
                        break;
                    case Field.Distinct_Year:
                        filedSql = " distinct YEAR";
                        break;
                    case Field.Distinct_Shift:
                        filedSql = " distinct SHIFT_CODE";
                        break;
                }
            }

            string groupSql = "";
            if (prmShift.GroupBy == GroupBy.Default)
            { }
            else if (prmShift.GroupBy == GroupBy.Shift_Year_StartDate_EndDate)
            {
                groupSql = " group by SHIFT_CODE, YEAR, START_DATE, END_DATE ";
            }

            //sort order
            string orderSql = " order by YEAR, SHIFT_CODE ";
            // A new Parameter's OrderBy is already Year_Shift, so this usually keeps the default.
            // The Distinct_Year_DayOfWeek test runs last and overrides any OrderBy, keeping the
            // sort on the two columns that list selects.
            if (prmShift.OrderBy == OrderBy.Year_Shift)
            {
                orderSql = " order by YEAR, SHIFT_CODE ";
            }
            if (prmShift.OrderBy == OrderBy.Year_Shift_WeekNo)
            {
                orderSql = " order by YEAR, SHIFT_CODE, WEEK_NO ";
            }
            if (prmShift.Field == Field.Distinct_Year_DayOfWeek)
            {
                orderSql = " order by YEAR, DAY_OF_WEEK ";
            }

            // Slots {0}, {1} and {2} take the where, group by and order by text. Example:
            // ShiftCode and WeekNo set, everything else default, gives select * from CREW_GRP_HDR
            // where SHIFT_CODE =…SHIFT_CODE and WEEK_NO=…WEEK_NO order by YEAR, SHIFT_CODE.
            string querySQL = "select " + filedSql + " from " + tableName + " {0} {1} {2}";
            querySQL = string.Format(querySQL, querySql, groupSql, orderSql);
            bool ok = DbConn.OpenTable(querySQL, sTableName, dicQuerySyntax);
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ok;
        }

        #endregion "Open & Fill"

        #region "Specialize api"
        /// <summary>
        /// Finds the DAY_OF_WEEK recorded for a year and shift. Only two blank inputs are rejected;
        /// with one given, the other is simply not filtered, and a null input throws at Trim. The
        /// distinct result is sorted by YEAR then DAY_OF_WEEK, so the first row, with the lowest
        /// year and day value, wins. When nothing matches, sDayOfWeek keeps the caller's value and
        /// the method still returns true.
        /// </summary>
        public bool GetDayOfWeekByYearAndShift(ref DbConnect DbConn, ref string sDayOfWeek, string sYear, string sShiftCode)
        {
            bool ok = true;
            if (string.IsNullOrEmpty(sYear.Trim()) && string.IsNullOrEmpty(sShiftCode.Trim()))
            {
                ErrMsg = "There is no condition."; return false;
            }

            Parameter prm = new Parameter();
            prm.Query.Year = sYear;
            prm.Query.ShiftCode = sShiftCode;
            prm.Field = Field.Distinct_Year_DayOfWeek;
            ok = Open(ref DbConn, "dtDayOfWeek", prm);
            if (ok && DbConn.dbDataSet.Tables["dtDayOfWeek"] != null && DbConn.dbDataSet.Tables["dtDayOfWeek"].Rows.Count > 0)
            {
                sDayOfWeek = DbConn.dbDataSet.Tables["dtDayOfWeek"].Rows[0]["DAY_OF_WEEK"].ToString().Trim();
            }
            return ok;
        }

        /// <summary>
        /// Same as the five-argument form with no weekday filter.
        /// </summary>
        public bool OpenShiftPattern(ref DbConnect DbConn, string sTableName, string sShiftCode, string sYear)
        {
            return OpenShiftPattern(ref DbConn, sTableName, sShiftCode, sYear, null);
        }

        /// <summary>
        /// Each null or empty argument leaves its filter off, so passing only a shift code returns
        /// every year of that shift. Rows come sorted by year, shift and week number.
        /// </summary>
        public bool OpenShiftPattern(ref DbConnect DbConn, string sTableName, string sShiftCode, string sYear, string sDayOfWeek)
        {
            Parameter prm = new Parameter();
            if (!string.IsNullOrEmpty(sShiftCode))
            {
                prm.Query.ShiftCode = sShiftCode;
            }
            if (!string.IsNullOrEmpty(sYear))
            {
                prm.Query.Year = sYear;
            }
            if (!string.IsNullOrEmpty(sDayOfWeek))
            {
                prm.Query.DayOfWeek = sDayOfWeek;
            }
            prm.OrderBy = OrderBy.Year_Shift_WeekNo;

            return Open(ref DbConn, sTableName, prm);
        }

        /// <summary>
        /// Lists the shift codes used in the given year and weekday, each with its description from
        /// CODE. Keeping CATEGORY='SHF' in the ON clause of the left join means a shift with no
        /// code entry still appears with a NULL description instead of being dropped. The GROUP BY
        /// collapses the weekly rows into one row per shift and description.
        /// </summary>
        public bool GetShiftByWeekOfDay(ref DbConnect DbConn, string sTableName, string sYear, string sDayOfWeek)
        {
            Dictionary<string, object> dicQuerySyntax = new Dictionary<string, object>();
            string szQuery = "select CREW_GRP_HDR.SHIFT_CODE,CODE.[DESC] from CREW_GRP_HDR left outer join CODE"
                                    + " on CODE=SHIFT_CODE and CATEGORY='SHF' where 1=1";
            if (!string.IsNullOrEmpty(sYear))
            {
                szQuery = szQuery + " and YEAR=" + DbConn.ParamSyntax + "YEAR";
                dicQuerySyntax.Add(DbConn.ParamSyntax + "YEAR", sYear);
            }

            if (!string.IsNullOrEmpty(sDayOfWeek))
            {
                szQuery = szQuery + " and DAY_OF_WEEK=" + DbConn.ParamSyntax + "DAY_OF_WEEK";
                dicQuerySyntax.Add(DbConn.ParamSyntax + "DAY_OF_WEEK", sDayOfWeek);
            }

            szQuery += " group by CREW_GRP_HDR.SHIFT_CODE,CODE.[DESC]";

            bool ok = DbConn.OpenTable(szQuery, sTableName, dicQuerySyntax);
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ok;
        }

        #endregion "Specialize api"

        #endregion Query & Retrieving


        #region Delete & Update & Insert
        /// <summary>
        /// save (save = delete + insert)
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="itmShift"></param>
        /// <returns></returns>
        public bool SaveShiftPattern(ref DbConnect DbConn, Class.CrewShiftPatternItem[] itmShift)
        {
            // The delete removes the whole shift code and year named by the first item, so the
            // items passed here are expected to share them; the insert runs only after that delete
            // reports success.
            bool ok = DeleteShiftPattern(ref DbConn, itmShift);
            if (ok)
            {
                ok = InsertShiftPattern(ref DbConn, itmShift);
            }
            return ok;
        }

        /// <summary>
        /// delete
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="itmShift"></param>
        /// <returns></returns>
        public bool DeleteShiftPattern(ref DbConnect DbConn, Class.CrewShiftPatternItem itmShift)
        {
            // Copies the single item's ShiftCode and Year into a fresh one-element array, since
            // the array overload reads only those two fields of element 0.
            Class.CrewShiftPatternItem[] itmShifts = new Lorrerex.eSolution.eCrew.Class.CrewShiftPatternItem[] { new Lorrerex.eSolution.eCrew.Class.CrewShiftPatternItem() };
            itmShifts[0].ShiftCode = itmShift.ShiftCode;
            itmShifts[0].Year = itmShift.Year;

            return DeleteShiftPattern(ref DbConn, itmShifts);
        }

        /// <summary>
        /// Deletes every CREW_GRP_HDR row that matches element 0's SHIFT_CODE and YEAR. The other
        /// elements are not read, and an empty array throws IndexOutOfRangeException at the first
        /// Add.
        /// </summary>
        public bool DeleteShiftPattern(ref DbConnect DbConn, Class.CrewShiftPatternItem[] itmShift)
        {
            Dictionary<string, object> dicWhereClause = new Dictionary<string, object>();
            dicWhereClause.Add("SHIFT_CODE", itmShift[0].ShiftCode);
            dicWhereClause.Add("YEAR", itmShift[0].Year);

            bool ok = adpWriter.DoDelete(ref DbConn, false, "CREW_GRP_HDR", dicWhereClause);
            if (!ok)
            { ErrMsg = adpWriter.ErrMsg; return false; }
            return ok;
        }

        /// <summary>
        /// insert
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="itmShift"></param>
        /// <returns></returns>
        public bool InsertShiftPattern(ref DbConnect DbConn, Class.CrewShiftPatternItem[] itmShift)
        {
            // Builds one fourteen-column dictionary per item, mapping the weekday properties to
            // the MON to SUN columns. All of them go to DoInsert in a single call, and an empty
            // array passes zero dictionaries.
            Dictionary<string, object>[] dicSetClause = new Dictionary<string, object>[itmShift.Length];
            for (int i = 0; i < itmShift.Length; i++)
            {
                dicSetClause[i] = new Dictionary<string, object>();

                dicSetClause[i].Add("SHIFT_CODE", itmShift[i].ShiftCode);
                dicSetClause[i].Add("YEAR", itmShift[i].Year);
                dicSetClause[i].Add("START_DATE", itmShift[i].StartDate);
                dicSetClause[i].Add("END_DATE", itmShift[i].EndDate);
                dicSetClause[i].Add("DAY_OF_WEEK", itmShift[i].DayOfWeek);
                dicSetClause[i].Add("WEEK_TOTAL", itmShift[i].WeekTotal);
                dicSetClause[i].Add("WEEK_NO", itmShift[i].WeekNo);
                dicSetClause[i].Add("MON", itmShift[i].Monday);
                dicSetClause[i].Add("TUE", itmShift[i].Tuesday);
                dicSetClause[i].Add("WED", itmShift[i].Wednesday);
                dicSetClause[i].Add("THU", itmShift[i].Thursday);
                dicSetClause[i].Add("FRI", itmShift[i].Friday);
                dicSetClause[i].Add("SAT", itmShift[i].Saturday);
                dicSetClause[i].Add("SUN", itmShift[i].Sunday);
            }
            bool ok = adpWriter.DoInsert(ref DbConn, false, "CREW_GRP_HDR", dicSetClause);
            if (!ok)
            {
                // The writer's message is copied into this adapter's ErrMsg, so callers check only
                // this adapter.
                ErrMsg = adpWriter.ErrMsg;
                return false;
            }
            return ok;
        }
        #endregion Delete & Update & Insert
    }
}
