/*
 * Finds the payroll period that contains today, using the rows of pay group ECLAIM in PGRP_TRX.
 * OpenPayrollGroup loads those rows into the connection's data set. GetPayrollPeriod scans them
 * and returns the Period of the first row whose date range holds today.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;



namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Summary description for PayrollPeriodAdapter.
    /// </summary>
    public class PayrollPeriodAdapter : BaseAdapter
    {
        #region "Read functions..."

        /// <summary>
        /// Function to open Payroll Group
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public DataTable OpenPayrollGroup(ref DbConnect dbConn)
        {
            // On failure the connection's error text is copied to ErrMsg and null is returned.
            // Otherwise the table named dtPayrollGroup is returned.
            if (!dbConn.OpenTable("SELECT * FROM PGRP_TRX WHERE (PAY_GROUP='ECLAIM')", false, "dtPayrollGroup"))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtPayrollGroup"];
        }

        public string GetPayrollPeriod(ref DbConnect dbConn)
        {
            var dvPayrollGroup = new DataView(OpenPayrollGroup(ref dbConn));
            DateTime dtStartDate1, dtEndDate1;
            var dtToday = DateTime.Now.Date;

            // Rows are checked in table order and the first match wins, so overlapping ranges
            // resolve to the earlier row. Both dates are inclusive. When no row matches, an empty
            // string is returned.
            for (var iLoop = 0; iLoop < dvPayrollGroup.Count; iLoop++)
            {
                dtStartDate1 =
                    Convert.ToDateTime(dvPayrollGroup[iLoop].Row["Start_Date"].ToString().Trim());
                dtEndDate1 =
                    Convert.ToDateTime(dvPayrollGroup[iLoop].Row["End_Date"].ToString().Trim());

                if (dtToday >= dtStartDate1 && dtToday <= dtEndDate1)
                    return dvPayrollGroup[iLoop].Row["Period"].ToString().Trim();
            }
            return string.Empty;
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
