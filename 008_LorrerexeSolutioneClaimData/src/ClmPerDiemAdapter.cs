/*
 * Maintains the CLM_PER_DIEM table, which holds per-country amounts with start and end dates, a
 * day value and depart and return time windows. GetPerDiem loads the rows of one country code,
 * GetAllPerDiem loads every row with fewer columns, and both fill the connection's "dtPerDiem"
 * table and map its rows into PerDiemItem objects. Update rewrites every column of one row by ID,
 * Insert adds a row holding only a country code, and Delete removes a row by ID. IsOverlapped
 * reports whether a date range clashes with another row of the same country, with the option to
 * leave out the row being edited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmPerDiemAdapter : BaseAdapter
    {
        #region Query Parameter  Structure

        public class Query
        {
            public int Id;
            public string CountryCode;
        }

        #endregion

        #region Paramter Structure

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        /// <summary>
        /// Returns null both when the query fails, with ErrMsg set, and when no row matches, with
        /// ErrMsg left untouched.
        /// </summary>
        public IEnumerable<PerDiemItem> GetPerDiem(ref DbConnect dbConn, Parameter prmDiem)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();
            string sSql = @"SELECT ID,COUNTRY_CODE,AMOUNT,START_DATE,END_DATE,DAY,DEPART_TIME_FROM,DEPART_TIME_TO,RETURN_TIME_FROM,RETURN_TIME_TO
                            FROM CLM_PER_DIEM ";

            if (!string.IsNullOrEmpty(prmDiem.Query.CountryCode))
            {
                dictParams.Add("COUNTRY_CODE", prmDiem.Query.CountryCode);
                sSql += " WHERE COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE";
            }
            else
            {
                // Without a country code the query still runs, but only matches rows whose ID is
                // 0.
                sSql += " WHERE ID = 0";//dummy
            }
            sSql += " ORDER BY START_DATE, DAY, RETURN_TIME_FROM,  DEPART_TIME_FROM";
            // The parameter dictionary is empty exactly when no country code was given, so this
            // picks the OpenTable overload with or without parameters.
            if (dictParams.Count > 0)
            {
                if (!dbConn.OpenTable(sSql, false, "dtPerDiem", dictParams))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return null;
                }
            }
            else
            {
                if (!dbConn.OpenTable(sSql, false, "dtPerDiem"))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return null;
                }
            }
            DataTable dtDiem = dbConn.dbDataSet.Tables["dtPerDiem"];
            if (dtDiem != null && dtDiem.Rows.Count > 0)
            {
                // Maps with ToCollection2013 passing false, while GetAllPerDiem uses ToCollection;
                // the two selects also return different column sets.
                return dtDiem.ToCollection2013<PerDiemItem>(false);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Loads only ID, country code, amount and dates, without the day or time columns; returns
        /// null on failure or when the table is empty.
        /// </summary>
        public IEnumerable<PerDiemItem> GetAllPerDiem(ref DbConnect dbConn)
        {
            string sSql = @"SELECT ID,COUNTRY_CODE,AMOUNT,START_DATE,END_DATE
                                  FROM CLM_PER_DIEM ";
            if (!dbConn.OpenTable(sSql, false, "dtPerDiem"))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            DataTable dtDiem = dbConn.dbDataSet.Tables["dtPerDiem"];
            if (dtDiem != null && dtDiem.Rows.Count > 0)
            {
                return dtDiem.ToCollection<PerDiemItem>();
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Every column is overwritten, so the item must carry all values; the one dictionary holds
        /// the SET values and the ID used in the WHERE clause.
        /// </summary>
        public bool Update(ref DbConnect dbConn, PerDiemItem itmPerDiem)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"COUNTRY_CODE", itmPerDiem.sCountryCode},
                {"START_DATE", itmPerDiem.dtStartDate},
                {"END_DATE", itmPerDiem.dtEndDate},
                {"DAY", itmPerDiem.sDay},
                {"AMOUNT", itmPerDiem.dAmount},
                {"DEPART_TIME_FROM", itmPerDiem.dtDepartTimeFrom},
                {"DEPART_TIME_TO", itmPerDiem.dtDepartTimeTo},
                {"RETURN_TIME_FROM", itmPerDiem.dtReturnTimeFrom},
                {"RETURN_TIME_TO", itmPerDiem.dtReturnTimeTo},

                //where
                {"ID", itmPerDiem.Id}
            };

            string sSql = "update CLM_PER_DIEM set "
                        + "COUNTRY_CODE = " + dbConn.ParamSyntax + "COUNTRY_CODE"
                        + ",AMOUNT = " + dbConn.ParamSyntax + "AMOUNT "
                        + ",START_DATE = " + dbConn.ParamSyntax + "START_DATE "
                        + ",END_DATE = " + dbConn.ParamSyntax + "END_DATE "
                        + ",DAY = " + dbConn.ParamSyntax + "DAY "
                        + ",DEPART_TIME_FROM = " + dbConn.ParamSyntax + "DEPART_TIME_FROM "
                        + ",DEPART_TIME_TO = " + dbConn.ParamSyntax + "DEPART_TIME_TO "
                        + ",RETURN_TIME_FROM = " + dbConn.ParamSyntax + "RETURN_TIME_FROM "
                        + ",RETURN_TIME_TO = " + dbConn.ParamSyntax + "RETURN_TIME_TO "
                        + " where ID = " + dbConn.ParamSyntax + "ID";
            if (!dbConn.ExecuteNonQuery(sSql, false, dictParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a row holding only the country code and leaves every other column to the
        /// database; returns the connection result without copying ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sCountryCode)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"COUNTRY_CODE", sCountryCode}
            };

            string sSql = "INSERT INTO CLM_PER_DIEM(COUNTRY_CODE) VALUES(" + dbConn.ParamSyntax + "COUNTRY_CODE)";
            return dbConn.ExecuteNonQuery(sSql, false, dictParams);
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"ID", id}
            };

            string sSql = "DELETE FROM CLM_PER_DIEM WHERE ID = " + dbConn.ParamSyntax + "ID";
            if (!dbConn.ExecuteNonQuery(sSql, false, dictParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two ranges overlap unless one ends before the other starts. For an existing row covering
        /// days 10 to 20 and a new range of days 15 to 25, neither END_DATE &lt; START nor
        /// START_DATE &gt; END holds, so the row counts. The comparisons are strict, so ranges that
        /// touch on a single day also count as overlapping.
        /// </summary>
        public bool IsOverlapped(ref DbConnect dbConn, DateTime dtStartDate, DateTime dtEndDate, string sCurrencyCode, int id)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"END_DATE", dtEndDate.ToString("yyyy-MM-dd")},
                {"START_DATE", dtStartDate.ToString("yyyy-MM-dd")},
                {"COUNTRY_CODE", sCurrencyCode.Trim().ToUpper()}
            };
            if (id > 0)
                dictParams.Add("ID", id);

            string sSql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                            FROM CLM_PER_DIEM
                            WHERE (NOT((END_DATE <" + dbConn.ParamSyntax + @"START_DATE) 
                            OR (START_DATE > " + dbConn.ParamSyntax + @"END_DATE)))
                            AND UPPER(COUNTRY_CODE)=" + dbConn.ParamSyntax + "COUNTRY_CODE";

            // With a positive id the row itself is left out, so editing a row is not reported as
            // clashing with its own dates.
            if (id > 0)
                sSql += " AND ID <> " + dbConn.ParamSyntax + "ID";

            double dResult = 0;
            bool bResolve = dbConn.ExecuteScalar(sSql, false, ref dResult, dictParams);
            if (!bResolve)
            {
                // A failed query returns false, the same result as finding no overlap, and ErrMsg
                // is not set.
                return false;
            }

            return dResult > 0;
        }
    }
}
