/*
 * Reads travel expense claims, which are stored in the MEDICAL table, and the CODE rows that
 * configure request forms. Open builds an AND-joined parameterised filter from a Query and returns
 * a few claim columns with STATUS reduced to 0 or 1. The other methods run fixed queries for
 * request-form settings, claims awaiting approval, code uniqueness, the expense template file and
 * the links between claims and travel requests. Read methods fill a named result table on the
 * connection, scalar helpers return their value directly, and every failure copies dbConn.ErrMsg
 * into ErrMsg.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmTravelExpensesAdapter : BaseAdapter
    {
        public enum Field
        {
            Default,
        }
        /// <summary>
        /// Open filters on Id, EmpNo (the EMPCODE column), ApplyYear, TravelReqTransNo and Status;
        /// zero, null and empty values are skipped.
        /// </summary>
        public class Query
        {
            public int Id;
            public string EmpNo;
            public string TransNo;
            public string RecId;
            public string Status;
            public string Approved;
            public DateTime ApplyDate;
            public int ApplyYear;
            public string TravelReqTransNo;
        }
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Claims are read from MEDICAL, not from a table named after travel.
        /// </summary>
        private readonly string TableName = "MEDICAL";

        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmTravel)
        {
            var htbParam = new Dictionary<string, object>();
            var sWhere = string.Empty;

            //Id
            if (prmTravel.Query.Id > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID=" + dbConn.ParamSyntax + "ID";
                htbParam.Add("ID", prmTravel.Query.Id);
            }

            //Emp No
            if (!string.IsNullOrEmpty(prmTravel.Query.EmpNo))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "EMPCODE=" + dbConn.ParamSyntax + "EMPCODE";
                htbParam.Add("EMPCODE", prmTravel.Query.EmpNo);
            }

            //Yearly
            if (prmTravel.Query.ApplyYear > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                // ApplyYear is compared with YEAR(APPLY_DATE), so a value N matches every claim
                // whose apply date falls within year N.
                sWhere += "YEAR(APPLY_DATE)=" + dbConn.ParamSyntax + "APPLY_YEAR";
                htbParam.Add("APPLY_YEAR", prmTravel.Query.ApplyYear);
            }

            //Trans No
            if (!string.IsNullOrEmpty(prmTravel.Query.TravelReqTransNo))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "TRAVEL_REQ_TRANS_NO=" + dbConn.ParamSyntax + "TRAVEL_REQ_TRANS_NO";
                htbParam.Add("TRAVEL_REQ_TRANS_NO", prmTravel.Query.TravelReqTransNo);
            }

            //Status
            if (!string.IsNullOrEmpty(prmTravel.Query.Status))
            {
                // The fragment from Helper.GetQueryStatus is appended exactly as returned, after
                // the conditions built above.
                if (prmTravel.Query.Status.Equals("0,1,2"))
                    sWhere += Helper.GetQueryStatus(prmTravel.Query.Status);
                else
                    sWhere += Helper.GetQueryStatus(prmTravel.Query.Status);
            }

            // STATUS comes back as 0 when the trimmed column is NULL and 1 otherwise, so callers
            // see only whether a status is set. No ORDER BY is applied, so row order is left to
            // the database.
            var sqlColumn = "ID,EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,APPLY_DATE,\r\n                              CASE WHEN LTRIM(RTRIM(STATUS)) IS NULL THEN 0 ELSE 1 END AS STATUS ";
            var sqlOrder = "";
            var sqlSelect = "select " + sqlColumn + " from {0} {1} {2}";
            sqlSelect = string.Format(sqlSelect, TableName, sWhere, sqlOrder);

            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }

        /// <summary>
        /// Always filters on CATEGORY "MED" and IS_REQUEST_FORM true; sWhere starts empty, so the
        /// ternary always yields " where ".
        /// </summary>
        public bool OpenSetting(ref DbConnect dbConn, string sTableName)
        {
            var sWhere = string.Empty;
            var htbParam = new Dictionary<string, object>
                               {
                                   {"CATEGORY", "MED"},
                                   {"IS_REQUEST_FORM", true}
                               };

            sWhere += sWhere.Length > 0 ? " and " : " where ";
            sWhere += "CATEGORY=" + dbConn.ParamSyntax + "CATEGORY";
            sWhere += " AND IS_REQUEST_FORM=" + dbConn.ParamSyntax + "IS_REQUEST_FORM";

            var sqlColumn = "ID,CODE,CATEGORY,[DESC],TEMPLATE_FILE,IS_REQUEST_FORM,FLOW_GROUP,METHOD,IS_REQUEST_EXP_FORM";
            var sqlSelect = "select " + sqlColumn + " from CODE {0}";
            sqlSelect = string.Format(sqlSelect, sWhere);

            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }

        #region For Approve/Submit Form

        /// <summary>
        /// Lists CLM_TRAVEL_TRX claims whose CLAIM_APPROVED is NULL, newest TRANS_NO first, with
        /// the employee name; the inner join drops claims whose EMPCODE has no EMPLOYEE row.
        /// </summary>
        public bool OpenApproveTravel(ref DbConnect dbConn, string sTableName, Parameter prmTravel) //Travel Expenses Table
        {
            var htbParam = new Dictionary<string, object>();

            var sqlSelect = "SELECT APPLY_DATE, EMPCODE AS EMP_NO,TRIM(EMP.EMP_NAME) AS EMP_NAME,TRANS_NO,CLAIM_APPROVED,DEPARTURE_FROM,DESTINATION\r\n                            FROM CLM_TRAVEL_TRX CLM INNER JOIN EMPLOYEE EMP ON EMP.EMP_NO = CLM.EMPCODE\r\n                            WHERE CLAIM_APPROVED IS NULL ";
            sqlSelect += "ORDER BY TRANS_NO DESC";
            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }

        #endregion

        #region Misc Helper Function

        /// <summary>
        /// Returns true when a different CODE row of category MED with IS_REQUEST_FORM true already
        /// has the trimmed code; ID&lt;&gt; sId excludes the row being edited, so saving row 12
        /// with its own code finds no match. An empty code and a failed query both return false,
        /// and only ErrMsg tells them apart.
        /// </summary>
        public bool IsCodeExists(ref DbConnect dbConn, string sId, string sCode)
        {
            if (!string.IsNullOrEmpty(sCode))
            {
                var htbParam = new Dictionary<string, object>
                               {
                                   {"CODE", sCode.Trim()},
                                   {"CATEGORY", "MED"},
                                   {"IS_REQUEST_FORM", true},
                                   {"ID", sId} //For EDIT
                               };

                var sqlSelect = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END \r\n                                FROM CODE\r\n                                WHERE CATEGORY = "
                                + dbConn.ParamSyntax + "CATEGORY\r\n                                AND CODE = " + dbConn.ParamSyntax + "CODE\r\n                                AND IS_REQUEST_FORM = " + dbConn.ParamSyntax + "IS_REQUEST_FORM\r\n                                AND ID<>" + dbConn.ParamSyntax + "ID";
                int iRetVal = 0;
                if (!dbConn.ExecuteScalar(sqlSelect, false, ref iRetVal, htbParam))
                {
                    ErrMsg = dbConn.ErrMsg;

                    return false;
                }

                return iRetVal > 0;
            }

            return false;
        }

        public string GetTravelExpensesTemplate(ref DbConnect dbConn)
        {
            // Only rows with IS_REQUEST_EXP_FORM = 1 are considered, and TOP 1 takes a single one
            // of them.
            var sqlSelect = "SELECT TOP 1 TEMPLATE_FILE FROM CODE WHERE IS_REQUEST_EXP_FORM = 1";

            var sRetVal = string.Empty;
            // On failure the empty string is returned and ErrMsg is set; otherwise the value comes
            // back trimmed.
            if (!dbConn.ExecuteScalar(sqlSelect, false, ref sRetVal))
            {
                ErrMsg = dbConn.ErrMsg;

                return "";
            }

            return sRetVal.Trim();
        }

        /// <summary>
        /// Returns the trimmed travel request number stored on the claim with the trimmed TRANS_NO;
        /// empty input returns an empty string without querying.
        /// </summary>
        public string GetTravelRequestNo(ref DbConnect dbConn, string sTransNo)
        {
            if (!string.IsNullOrEmpty(sTransNo))
            {
                var htbParam = new Dictionary<string, object>
                               {
                                   {"TRANS_NO", sTransNo.Trim()}
                               };

                var sqlSelect = "SELECT TRAVEL_REQ_TRANS_NO FROM MEDICAL WHERE TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO";

                var sRetVal = string.Empty;
                if (!dbConn.ExecuteScalar(sqlSelect, false, ref sRetVal, htbParam))
                {
                    ErrMsg = dbConn.ErrMsg;

                    return "";
                }

                return sRetVal.Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills sTableName with the other claims (TRANS_NO unlike sTransNo) tied to the same
        /// travel request whose CLAIM_APPROVED is NULL or 1 and whose STATUS, cast to an integer,
        /// is above 0.
        /// </summary>
        public bool GetMultipleTravelReqNo(ref DbConnect dbConn, string sTableName, string sTransNo, string sTravelReqTransNo)
        {
            var htbParam = new Dictionary<string, object>
                               {
                                   {"TRAVEL_REQ_TRANS_NO", sTravelReqTransNo},
                                   {"TRANS_NO", sTransNo}
                               };

            // Helper.SqlCast supplies the integer type name for dbConn.DbSource, so the cast text
            // follows the connection's database source.
            var sqlSelect = "SELECT DISTINCT TRANS_NO\r\n                            FROM MEDICAL\r\n                            WHERE TRAVEL_REQ_TRANS_NO = " + dbConn.ParamSyntax + "TRAVEL_REQ_TRANS_NO\r\n                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)\r\n                            AND CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") > 0 \r\n                            AND TRANS_NO <> " + dbConn.ParamSyntax + "TRANS_NO";

            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }
        #endregion
    }
}
