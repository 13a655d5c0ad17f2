/*
 * Reads claim, travel, employee, approval-flow and leave data needed to build and address
 * notification emails. Every method takes the caller's open DbConnect by ref and builds a
 * parameterised query in which dbConn.ParamSyntax is placed before each parameter name. Results
 * come back either as a DataTable held in the connection's data set or as a single scalar string.
 * When an employee's home company recorded in SETUP differs from the login company, the approver
 * email, password and NEW_IC lookups open a separate CrossDbConnect to that company's database and
 * close it before returning. Failures are reported through ErrMsg and a null result, an empty
 * string or a fixed fallback text, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using Lorrerex.DbUtil;
using System.Net.Mail;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Query errors are copied into ErrMsg from BaseAdapter. Callers must therefore tell a real
    /// value apart from the fallback texts such as "No Approver Email" that some methods return in
    /// place of an email address.
    /// </summary>
    public class EmailCommonAdapter : BaseAdapter
    {
        public class Query
        {
            public Query()
            {
            }
        }

        /// <summary>
        /// Bundles optional query settings. Only Query is created on construction, so Field,
        /// GroupBy and OrderBy start as null until a caller sets them.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        #region queires

        /// <summary>
        /// Expands a comma-separated id list into one named parameter per item and returns the
        /// placeholder list for an IN clause. Each item is trimmed of spaces and then of single
        /// quotes. For example, "'A', 'B'" adds REC_ID0 = A and REC_ID1 = B to param and returns
        /// the prefix plus REC_ID0, then the prefix plus REC_ID1, joined by a comma. Because
        /// param.Add throws on a key that already exists, this may be called only once per
        /// dictionary.
        /// </summary>
        private string GetRecIdParams(DbConnect dbConn, Dictionary<string, object> param, string sRecIds)
        {
            List<string> names = new List<string>();
            foreach (string sValue in sRecIds.Split(','))
            {
                // Numbering by names.Count keeps each parameter name unique within one call.
                string sName = "REC_ID" + names.Count;
                param.Add(sName, sValue.Trim().Trim('\''));
                names.Add(dbConn.ParamSyntax + sName);
            }
            return string.Join(",", names);
        }

        /// <param name="sRecId">if sRedId empty then take all transaction in criteria transNo</param>
        public DataTable GetClaimInfoForEmail(ref DbConnect dbConn, string sTransNo, string sRecId, bool bIsTravelExpenses)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TRANS_NO", sTransNo.Trim());

            string sSQL = @"SELECT * FROM MEDICAL 
                             WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";

            // A blank or whitespace-only sRecId skips the REC_ID filter, so every MEDICAL row of
            // the transaction is returned.
            if (!string.IsNullOrEmpty(sRecId.Trim()))
                sSQL += " AND REC_ID IN (" + GetRecIdParams(dbConn, param, sRecId) + ") ";

            // Travel-expense rows are sorted by ORDERING and SUBCODE ahead of REC_ID, so the email
            // lists them in display order rather than in insert order.
            if(bIsTravelExpenses)
                sSQL += " ORDER BY ORDERING,SUBCODE,REC_ID";
            else
                sSQL += " ORDER BY REC_ID";

            // On failure the shared connection is also closed before null is returned, so the
            // caller cannot keep using dbConn after a null result.
            if (!dbConn.OpenTable(sSQL, false, "dtData", param))
            {
                ErrMsg = dbConn.ErrMsg;
                dbConn.CloseConnection();
                return null;
            }

            return dbConn.dbDataSet.Tables["dtData"];
        }

        /// <summary>
        /// Returns every CLM_TRAVEL_TRX row of the transaction, ordered by REC_ID. On failure it
        /// closes the connection and returns null.
        /// </summary>
        public DataTable GetTravelRequestInfoForEmail(ref DbConnect dbConn, string sTransNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TRANS_NO", sTransNo.Trim());

            string sSQL = @"SELECT * FROM CLM_TRAVEL_TRX 
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO " +
                            @"ORDER BY REC_ID";

            if (!dbConn.OpenTable(sSQL, false, "dtData", param))
            {
                ErrMsg = dbConn.ErrMsg;
                dbConn.CloseConnection();
                return null;
            }

            return dbConn.dbDataSet.Tables["dtData"];
        }

        /// <summary>
        /// TOP 1 limits the result to at most one FLOW_GROUP/QUERY row for the employee and flow
        /// group. Unlike the claim queries, a failure here leaves the connection open.
        /// </summary>
        public DataTable GetEmpApprovalInfo(ref DbConnect dbConn, string sEmpNo, string sFlowGroup)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", sEmpNo.Trim());
            param.Add("FLOW_GROUP", sFlowGroup.Trim());

            string sSQL = @"SELECT TOP 1 FLOW_GROUP,QUERY FROM EMP_APPROVAL_FLOW ";

            sSQL += " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";
            sSQL += " AND FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP ";
            
            if (!dbConn.OpenTable(sSQL, false, "dtData", param))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtData"];
        }

        /// <param name="sRecId">if sRedId empty then take all transaction in criteria transNo</param>
        public DataTable GetMedicalDataForEmail(ref DbConnect dbConn, string sTransNo,string sRecId,bool bIsTravelRequest)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sSQL = @"SELECT MEDICAL_DATE,APPLY_DATE,TRANS_NO,STATUS,CLAIM_APPROVED,CURR_SUPERVISOR_CODE FROM MEDICAL ";

            // For travel requests the query is replaced so that APPLY_DATE is aliased as
            // MEDICAL_DATE. Callers can then read the same column names from either table, but
            // APPLY_DATE is not returned as a column of its own in this case.
            if (bIsTravelRequest)
            {
                sSQL = @"SELECT APPLY_DATE AS MEDICAL_DATE,TRANS_NO,STATUS,CLAIM_APPROVED,CURR_SUPERVISOR_CODE FROM CLM_TRAVEL_TRX ";
            }

            param.Add("TRANS_NO", sTransNo.Trim());

            sSQL += " WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";

            // The placeholder list is inserted through string.Format, which works only because the
            // SQL text contains no other braces.
            if (!string.IsNullOrEmpty(sRecId))
            {
                sSQL += " AND REC_ID IN ({0})";

                sSQL = string.Format(sSQL, GetRecIdParams(dbConn, param, sRecId.Trim()));
            }

            if (!dbConn.OpenTable(sSQL, false, "dtData", param))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtData"];
        }


        /// <summary>
        /// Returns the applicant's EMAIL_AC_NO, or the text "No Applicant Email" when ExecuteScalar
        /// reports failure.
        /// </summary>
        public string GetEmailAcc(ref DbConnect dbConn, string sEmpNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", sEmpNo.Trim());

            string sSQL = @"SELECT EMAIL_AC_NO FROM EMPLOYEE ";
            sSQL += " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            string sResult = string.Empty;
            if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
            {
                return sResult;
            }
            else
                return "No Applicant Email";
        }

        /// <summary>
        /// Looks up the employee's company in SETUP and reports true only when it is non-empty and
        /// differs from sCurrentCompany under EqualsIgnoreCase; that company is then given in
        /// sOriginalCompany. A missing SETUP row, an empty company or a matching company all give
        /// false with an empty out value. The success flag of ExecuteScalar is not checked.
        /// </summary>
        public bool IsCrossCompanyApprover(ref DbConnect dbConn, string sEmpNo, string sCurrentCompany, out string sOriginalCompany)
        {
            sOriginalCompany = string.Empty;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPID", sEmpNo);


            string sSQL = @" SELECT EMPCOM FROM SETUP WHERE EMPID = " + dbConn.ParamSyntax + "EMPID ";

            string sCompany = string.Empty;            
            dbConn.ExecuteScalar(sSQL, false, ref sCompany, param);

            if (!string.IsNullOrEmpty(sCompany))
            {
                if (!sCompany.EqualsIgnoreCase(sCurrentCompany))
                {
                    sOriginalCompany = sCompany;
                    return true;
                }
            }

            return false;            
        }

        /// <summary>
        /// Finds the supervisor's email. If SETUP gives no company for sSup, or gives the login
        /// company, the email is read from EMPLOYEE on dbConn. Otherwise it is read from that
        /// company's database through a cross connection.
        /// </summary>
        public string GetApproverEmailAcc(ref DbConnect dbConn, string sSup, string sLoginCompany, ref string sRecipientCompany)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sNewApprover = string.Empty;
            string sSQL;
            string sEmailSQL = string.Empty;

            sSQL = @" SELECT EMPCOM FROM SETUP ";

            param.Add("EMPID", sSup.Trim());

            sSQL += " WHERE EMPID = " + dbConn.ParamSyntax + "EMPID ";
            string sCheck = string.Empty;
            dbConn.ExecuteScalar(sSQL, false, ref sCheck, param);


            if (!string.IsNullOrEmpty(sCheck.Trim()))
            {
                // Local case: only sEmailSQL is set here, and the query runs after the if/else,
                // shared with the branch for a blank company.
                if (sCheck.EqualsIgnoreCase(sLoginCompany))
                    sEmailSQL = @"SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                else
                {
                    try
                    {
                        CrossDbConnect cDbconn = new CrossDbConnect();
                        // The company code taken from SETUP selects which database the cross
                        // connection opens.
                        cDbconn.OpenCrossDB(sCheck.Trim());

                        Dictionary<string, object> crossParam = new Dictionary<string, object>();
                        crossParam.Add("EMP_NO", sSup);

                        if (cDbconn.OpenTable(@"SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO =" + cDbconn.ParamSyntax + "EMP_NO", "CrossApprover", crossParam))
                        {
                            DataTable dt = cDbconn.dbDataSet.Tables["CrossApprover"];
                            if (dt != null && dt.Rows.Count > 0)
                                sNewApprover = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                            // sRecipientCompany is updated only when the cross query succeeds,
                            // even if no email row was found.
                            sRecipientCompany = sCheck.Trim();
                        }

                        // When no address was found, the ids and both companies are logged to help
                        // trace the lookup.
                        if (string.IsNullOrEmpty(sNewApprover))
                        {
                            Helper.Log("Sup No: " + sSup);
                            Helper.Log("Login Company: " + sLoginCompany);
                            Helper.Log("Cross Company: " + sCheck);
                        }

                        if (!string.IsNullOrEmpty(cDbconn.ErrMsg))
                        {
                            Helper.Log("Cross Db Error: " + cDbconn.ErrMsg);
                            Helper.Log("Database: " + cDbconn.dbConn.Database);
                        }
                        

                        // The cross connection is closed before either return below, so none stays
                        // open after this branch.
                        cDbconn.CloseCrossDB();

                        if (!string.IsNullOrEmpty(sNewApprover))
                            return sNewApprover;
                        else
                        {
                            // A cross-company supervisor with no email gives this fixed text
                            // instead of falling back to the local database.
                            return "No Cross Company Approver Email";
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
                sEmailSQL = @"SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";

            Dictionary<string, object> empParam = new Dictionary<string, object>();
            empParam.Add("EMP_NO", sSup);

            // ExecuteScalar failure gives the text "No Approver Email" rather than an empty
            // string.
            if (dbConn.ExecuteScalar(sEmailSQL, false, ref sNewApprover, empParam))
            {
                return sNewApprover;
            }
            else
                return "No Approver Email";
        }

        /// <summary>
        /// Reads the supervisor for one flow row, keyed by REC_ID, EMP_NO and LEVEL. A stored
        /// SUPERVISOR_CODE of 'LVAPPR' or 'LVAPPR2' is replaced by the employee's SUPERVISOR_CODE
        /// or SUPERVISOR_CODE2, and any other value is returned as stored. Failure gives an empty
        /// string.
        /// </summary>
        public string GetApproverEmpNo(ref DbConnect dbConn, string sRecId, string sEmpNo, string sLevel)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            string sSQL = "SELECT CASE SUPERVISOR_CODE WHEN 'LVAPPR' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "WHEN 'LVAPPR2' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE2 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "ELSE SUPERVISOR_CODE END AS SUPERVISOR_CODE ";
            sSQL += "FROM EMP_TRANS_FLOW ";

            param.Add("REC_ID", sRecId.Trim());

            sSQL += " WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";


            param.Add("EMP_NO", sEmpNo.Trim());

            sSQL += " AND EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            param.Add("LEVEL", sLevel.Trim());

            sSQL += " AND [LEVEL] = " + dbConn.ParamSyntax + "LEVEL ";

            string sResult = string.Empty;
            if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
            {
                return sResult;
            }
            else
                return string.Empty;
        }
        
        public string GetStinApproverEmailAcc(ref DbConnect dbConn, string sRecId, string sEmpNo, string sLevel)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            
            string sSQL = "SELECT EMAIL_AC_NO FROM EMPLOYEE WHERE EMP_NO = ";
            sSQL += "(SELECT CASE STANDIN WHEN 'LVAPPR' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO =EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "WHEN 'LVAPPR2' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE2 FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO =EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "ELSE STANDIN END AS STANDIN ";
            sSQL += " FROM EMP_TRANS_FLOW ";

            param.Add("REC_ID", sRecId.Trim());

            sSQL += " WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";


            param.Add("EMP_NO", sEmpNo.Trim());

            sSQL += " AND EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            param.Add("LEVEL", sLevel.Trim());

            sSQL += " AND [LEVEL] = " + dbConn.ParamSyntax + "LEVEL ";
            
            string sResult = string.Empty;
            if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
            {
                return sResult;
            }
            else
                return string.Empty;
        }

        public string GetStinApproverEmpNo(ref DbConnect dbConn, string sRecId, string sEmpNo, string sLevel)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            string sSQL = "SELECT CASE STANDIN WHEN 'LVAPPR' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO =EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "WHEN 'LVAPPR2' ";
            sSQL += "THEN (SELECT SUPERVISOR_CODE2 FROM  EMPLOYEE WHERE EMPLOYEE.EMP_NO =EMP_TRANS_FLOW.EMP_NO) ";
            sSQL += "ELSE STANDIN END AS STANDIN ";
            sSQL += " FROM EMP_TRANS_FLOW ";

            param.Add("REC_ID", sRecId.Trim());

            sSQL += " WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";


            param.Add("EMP_NO", sEmpNo.Trim());

            sSQL += " AND EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            param.Add("LEVEL", sLevel.Trim());

            sSQL += " AND [LEVEL] = " + dbConn.ParamSyntax + "LEVEL ";

            string sResult = string.Empty;
            if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
            {
                return sResult;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The password is read from the employee's home company database when that differs from
        /// the login company, otherwise from the current connection. The cross connection is
        /// closed before returning, and on success a copy of its table is returned.
        /// </summary>
        public DataTable GetUserPassword(ref DbConnect dbConn, string sEmpNo, string sLoginCompany)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("ID", sEmpNo.Trim());

            string sSQL = @"SELECT PASSWORD FROM INTPASS " +
                          " WHERE ID = " + dbConn.ParamSyntax + "ID ";

            string sCompany = "";
            // The SQL text and the parameter dictionary are built once and reused on whichever
            // connection is chosen here.
            if (IsCrossCompanyApprover(ref dbConn, sEmpNo, sLoginCompany, out sCompany))
            {
                CrossDbConnect cDbconn = new CrossDbConnect();
                cDbconn.OpenCrossDB(sCompany.Trim());

                if (cDbconn.OpenTable(sSQL, "dtCross", param))
                {
                    DataTable dtCross = cDbconn.dbDataSet.Tables["dtCross"];
                    DataTable dtResult = dtCross != null ? dtCross.Copy() : null;
                    cDbconn.CloseCrossDB();
                    return dtResult;
                }
                else
                {
                    cDbconn.CloseCrossDB();
                    return null;
                }
            }
            else
            {
                // In the local branch the table is returned as it sits in dbConn.dbDataSet, not as
                // a copy.
                if (dbConn.OpenTable(sSQL, "dt", param))
                {
                    return dbConn.dbDataSet.Tables["dt"];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns NEW_IC for the employee, read from the home company's database when
        /// IsCrossCompanyApprover reports a different company. A missing row or a failed query
        /// gives an empty string in both branches.
        /// </summary>
        public string GetUserNewIc(ref DbConnect dbConn, string sEmpNo, string sLoginCompany)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMP_NO", sEmpNo.Trim());

            string sSQL = @"SELECT NEW_IC FROM EMPLOYEE " +
                          " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";

            string sResult = string.Empty;

            string sCompany = "";
            if (IsCrossCompanyApprover(ref dbConn, sEmpNo, sLoginCompany, out sCompany))
            {
                CrossDbConnect cDbconn = new CrossDbConnect();
                cDbconn.OpenCrossDB(sCompany.Trim());


                if (cDbconn.OpenTable(sSQL, "dtCross", param))
                {
                    DataTable dt = cDbconn.dbDataSet.Tables["dtCross"];
                    if (dt != null && dt.Rows.Count > 0)
                        sResult = dt.Rows[0]["NEW_IC"].ToString().Trim();
                }

                // The cross connection is closed whether or not the query succeeded.
                cDbconn.CloseCrossDB();
                return sResult;
            }
            else
            {
                if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
                {
                    return sResult;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Looks up a code only within CATEGORY 'MED'. [DESC] is bracketed because DESC is an SQL
        /// keyword, and it is returned as DESCR. An unknown code or a failed query gives an empty
        /// string.
        /// </summary>
        public string GetClaimCodeDesc(ref DbConnect dbConn, string sClaimCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sSQL = @"SELECT [DESC] AS DESCR FROM CODE WHERE CATEGORY='MED' ";

            param.Add("CODE", sClaimCode.Trim());

            sSQL += " AND CODE = " + dbConn.ParamSyntax + "CODE ";

            string sResult = string.Empty;
            if (dbConn.ExecuteScalar(sSQL, false, ref sResult, param))
            {
                return sResult;
            }

            return string.Empty;
        }

        /// <summary>
        /// True only when a LEAV_TRX row for the employee and date has APPROVED = 'Y'. No row, any
        /// other APPROVED value or a failed query leaves nResult at 0, so the result is false. The
        /// date is sent as a yyyy-MM-dd string, so it is compared as a date only, with no time
        /// part.
        /// </summary>
        public bool IsUserOnLeave(ref DbConnect dbConn, string sEmpNo, DateTime dtDate)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", sEmpNo.Trim());            
            param.Add("DATE", dtDate.ToString("yyyy-MM-dd"));

            string sSQL = @"SELECT CASE WHEN APPROVED = 'Y' THEN 1 ELSE 0 END AS RESULT ";

            sSQL += " FROM LEAV_TRX ";

            sSQL += " WHERE EMPCODE = " + dbConn.ParamSyntax + "EMPCODE AND [DATE] = " + dbConn.ParamSyntax + "DATE";

            int nResult = 0;
            dbConn.ExecuteScalar(sSQL, false, ref nResult, param);
            return (nResult > 0);
        }
        
        /// <param name="sField">EMAIL OR EMPNO</param>
        public string GetNewAppNextLevel(ref DbConnect dbConn,bool bIsTravelRequest, string sTransNo, int iLevel, string sField)
        { 

            // Only the exact text "EMAIL" selects the email column. Any other value, including
            // lowercase "email", selects EMP_NO.
            string sField1 = sField == "EMAIL" ? "EMP.EMAIL_AC_NO" : "EMP.EMP_NO";
            
            // Finds the supervisors at the given LEVEL for every REC_ID of the transaction,
            // keeping only those listed in CLM_APP_APPROVER with EMAIL_ALERT = 1. {0} is the
            // chosen column and {1} is the transaction table.
            string sSQL = @"SELECT {0} 
                           FROM EMPLOYEE EMP INNER JOIN CLM_APP_APPROVER APR ON EMP.EMP_NO = APR.EMP_NO
                           WHERE EMP.EMP_NO IN (SELECT SUPERVISOR_CODE FROM EMP_TRANS_FLOW WHERE REC_ID 
	  		                                   IN (SELECT REC_ID FROM {1} WHERE TRANS_NO=" + dbConn.ParamSyntax + @"TRANS_NO)
                                               AND [LEVEL]=" + dbConn.ParamSyntax + @"LEVEL)
                           AND APR.EMAIL_ALERT = 1";

            // Both values inserted by Format come from fixed literals chosen in code, never from
            // the caller's text. Only TRANS_NO and LEVEL are passed as parameters.
            sSQL = string.Format(sSQL,sField1,bIsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL");

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TRANS_NO", sTransNo); 
            param.Add("LEVEL", iLevel); 

            string sResult = string.Empty;

            if (dbConn.ExecuteScalar(sSQL, false,ref sResult,param))
            {
                return sResult;
            }

            // A failed scalar read gives this fixed text, whichever field was requested, so a
            // caller asking for EMPNO also receives it.
            return "No Limit Approver Email";
        }

        #endregion
    }
}
