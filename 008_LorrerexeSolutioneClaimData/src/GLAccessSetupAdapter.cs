/*
 * Stores and checks a date window that decides whether GL export is allowed, kept as one eClaim
 * setting row with PARAM 'glaccess' in E_SETUP0. IsRecordExist and Insert create that row with an
 * empty value, and Update writes the value. GetGLAccess reads the value back as two dates.
 * IsAllowToExport compares today against those two dates. Update matches the row on category and
 * param, so it changes nothing until Insert has created the row.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;
using Lorrerex.eSolution.eClaim.Core;
using System.Collections.Generic;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class GLAccessSetupAdapter : BaseAdapter
    {
        #region "Read functions..."

        public List<DateTime> GetGLAccess(ref DbConnect dbConn)
        {
            var sVal = string.Empty;
            var dtResult = new List<DateTime>();
            // The value holds a start date and an end date joined by '~'. A blank value gives an
            // empty list rather than an error.
            dbConn.ExecuteScalar("SELECT VALUE FROM E_SETUP0 WHERE PARAM = 'glaccess' AND CATEGORY ='eClaim' ",false,ref sVal);

            if (!string.IsNullOrEmpty(sVal.Trim()))
            {
                // Only the first two parts are read. Index 0 is the start of the window and index
                // 1 is the end.
                var sArrResult = sVal.Split('~');
                dtResult.Add(Extensionz.ToDateTime(sArrResult[0]));
                dtResult.Add(Extensionz.ToDateTime(sArrResult[1]));
            }
            return dtResult;
        }


        #endregion

        #region "Insert & update functions"

        /// <summary>
        /// Update the GL access value in setting table
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Update(ref DbConnect dbConn, Dictionary<string,object> dnParam)
        {
            // The caller's dictionary must supply the VALUE, CATEGORY and PARAM keys, because the
            // placeholders are built from those names.
            var sSql = "update E_SETUP0 set VALUE = " + dbConn.ParamSyntax + "VALUE " +
                        "where CATEGORY = " + dbConn.ParamSyntax + "CATEGORY AND " +
                        "PARAM = " + dbConn.ParamSyntax + "PARAM";
            return dbConn.ExecuteNonQuery(sSql,false,dnParam);
        }

        /// <summary>
        /// Insert dummy value
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn)
        {
            // VALUE is empty, so GetGLAccess returns no dates and IsAllowToExport returns false
            // until Update stores a window.
            Dictionary<string, object> dnParam = new Dictionary<string, object>() 
            {{"CATEGORY","eClaim"},{"PARAM","glaccess"},{"VALUE",string.Empty}};
            var sQuery = "insert into E_SETUP0 (CATEGORY,PARAM,[VALUE]) values (" +
                         dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "PARAM," + dbConn.ParamSyntax + "VALUE)";
            return dbConn.ExecuteNonQuery(sQuery, false,dnParam);
        }

        /// <summary>
        /// To check whether the glaccess record is exist or not
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool IsRecordExist(ref DbConnect dbConn)
        {
            double dResult = 0;
            // The CASE folds the count into 1 or 0, and that result is read into a double.
            var sQuery = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END AS RESULT " +
                         "FROM E_SETUP0 WHERE CATEGORY= 'eClaim' and param = 'glaccess' ";
            dbConn.ExecuteScalar(sQuery, false, ref dResult);
            return dResult > 0;

        }

        #endregion


        #region "GL Function"

        /// <summary>
        /// to check whether the current date lies within the dates saved in GL access
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool IsAllowToExport(ref DbConnect dbConn)
        {
            var dtResults = GetGLAccess(ref dbConn);
            if (dtResults.Count > 1)
            {
                // Both ends are inclusive and time of day is dropped. For example, with a start
                // ten days ago and an end of today, Days is 10 and 0, so the method returns true.
                // With an end of yesterday, Days is 1, so it returns false.
                var dtResult3 = DateTime.Now.Date - dtResults[0].Date;
                var dtResult4 = DateTime.Now.Date - dtResults[1].Date;
                return dtResult3.Days >= 0 && dtResult4.Days <= 0;
            }
            return false;
        }
        #endregion


        #region "MiscData classes..."

        /// <summary>
        /// Query data class
        /// </summary>
        public class Query
        {
            
        }

        /// <summary>
        /// Parameter data class
        /// </summary>
        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion
    }
}
