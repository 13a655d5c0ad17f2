/*
 * Builds and runs a parameterised SELECT over the LEAV_TRX table and loads the rows into a result
 * table the caller names, through DbConn.OpenTable. Only the non-empty fields of the nested Query
 * object become filters. Each filter adds a named entry to Params and a placeholder made from
 * DbConn.ParamSyntax plus that same name, so the two must stay in step. The nested Parameter type
 * carries the input, and only its Query is read when the SQL is built.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public class LeavTrxAdapter : BaseAdapter
    {
        /// <summary>
        /// Returns whatever DbConn.OpenTable returns, and on false copies the connection's ErrMsg
        /// into base.ErrMsg; an exception returns false and leaves ErrMsg as it was. Example:
        /// EmpCode "E1" and Status "APPROVED" give "select * from LEAV_TRX  where  EMPCODE=…EMPCODE
        /// AND (APPROVED = 'Y' OR APPROVED = 'W')   order by EMPCODE ".
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmLeavTrx)
        {
            try
            {
                Dictionary<string, object> Params = new Dictionary<string, object>();
                string sWhere = "";

                if(!string.IsNullOrEmpty(prmLeavTrx.Query.EmpCode))
                {
                    Params.Add("EMPCODE", prmLeavTrx.Query.EmpCode);
					// Each clause adds " where " while sWhere is still empty and an AND
					// afterwards, so any combination of filters gives valid joining words.
					sWhere += sWhere.Length > 0 ? " and " : " where ";
                    sWhere += " EMPCODE="+DbConn.ParamSyntax + "EMPCODE";
                }

                if (prmLeavTrx.Query.LeaveCode != "")
                {
                    Params.Add("LEAVE_CODE", prmLeavTrx.Query.LeaveCode);
					sWhere += (sWhere.Length > 0 ? " AND " : " where ") + "[LEAVE_CODE] = " + DbConn.ParamSyntax + "LEAVE_CODE ";
                }
                if (prmLeavTrx.Query.LeDate != "")
                {
                    Params.Add("LEDATE", prmLeavTrx.Query.LeDate);
					// LeDate is an upper bound, so rows whose [DATE] is on or before it match.
					sWhere += (sWhere.Length > 0 ? " AND " : " where ") + "[DATE] <= " + DbConn.ParamSyntax + "LEDATE ";
                }
                if (prmLeavTrx.Query.Year != "")
                {
                    Params.Add("YEAR", prmLeavTrx.Query.Year);
                    sWhere += (sWhere.Length > 0 ? " AND " : " where ") + "[YEAR] = " + DbConn.ParamSyntax + "YEAR ";
                }
                if (prmLeavTrx.Query.Status != "")
                {
					// APPROVED, NOTAPPROVED and BLANK are keywords that expand into fixed
					// conditions with no parameter, and APPROVED counts both 'Y' and 'W'. Under
					// SQL comparison rules NOTAPPROVED does not match rows where APPROVED is NULL,
					// and BLANK covers those rows. Any other value is bound as STATUS and matched
					// exactly.
					if (prmLeavTrx.Query.Status == "APPROVED") 
						sWhere += sWhere.Length > 0 ? " AND (APPROVED = 'Y' OR APPROVED = 'W') " : " where (APPROVED = 'Y' OR APPROVED = 'W') ";
					else if (prmLeavTrx.Query.Status == "NOTAPPROVED") 
						sWhere += sWhere.Length > 0 ? " AND APPROVED <> 'Y' AND APPROVED <> 'W' " : " where APPROVED <> 'Y' AND APPROVED <> 'W' ";
                    //5/1/2012(1.0.0.7)
                    else if (prmLeavTrx.Query.Status == "BLANK")
                        sWhere += sWhere.Length > 0 ? " AND (APPROVED='' OR APPROVED IS NULL) " : " where (APPROVED='' OR APPROVED IS NULL) "; 
                    else
                    {
                        Params.Add("STATUS", prmLeavTrx.Query.Status);
					    sWhere += (sWhere.Length > 0 ? " AND " : " where ") + "APPROVED = " + DbConn.ParamSyntax + "STATUS ";
                    }
                }

                string sColumns = "*";
                string sOrderBy = " order by EMPCODE ";

                // {1} is filled from the private sTable field; sTableName only names the result
                // table handed to OpenTable.
                string sql = "select {0} from {1} {2} {3}";
                sql = String.Format(sql, sColumns, sTable, sWhere, sOrderBy);
                bool blnReturn=DbConn.OpenTable(sql, sTableName, Params);
                if(!blnReturn)
                {
                    base.ErrMsg = DbConn.ErrMsg;
                }
                return blnReturn;
            }
            catch
            {
                return false;
            }

        }
        private string sTable = "LEAV_TRX";

        #region Custom Code
        /// <summary>
        /// Filter input for Open, where an empty string means no filter on that column.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpCode = string.Empty;
            public string LeaveCode = string.Empty;
            public string LeDate = string.Empty;
            public string Year = string.Empty;
            public string Status = string.Empty;
        }

        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        public enum Field
        {
            All,
            Sumbal
        }
        public enum OrderBy
        {
            EmpNo
        }
        #endregion
    }
}
