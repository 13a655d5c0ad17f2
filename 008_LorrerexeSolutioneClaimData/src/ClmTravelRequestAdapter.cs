/*
 * Lists, checks and writes travel requests in CLM_TRAVEL_TRX and travel settings in the CODE table
 * through a DbConnect. Most methods build one SQL statement and hand it to the connection. List
 * methods fill a named table through OpenTable. Check methods run a CASE COUNT query through
 * ExecuteScalar, which yields 1 or 0. Open assembles its WHERE clause from whichever Query fields
 * of a Parameter are set, and can limit the rows to employees returned by the entry-officer or
 * employee adapters. InsertIntoELeave loads a leave adapter by reflection and calls its AddLeave;
 * most methods copy dbConn.ErrMsg into ErrMsg after a failed call.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using System.Reflection;

namespace Lorrerex.eSolution.eClaim.Data
{
    public partial class ClmTravelRequestAdapter : BaseAdapter
    {
        /// <summary>
        /// Filter and context values carried by Parameter.Query; the methods here treat a zero
        /// number, an empty string or DateTime.MinValue as "no filter".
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
            public int StartYear;
            public string DepartureFrom;
            public string Destination;
            public DateTime StartDate;
            public DateTime EndDate;
            public string AirlineClass;
            public string SeatLocation;
            public string PreferredHotel;
            public string PreferredAirline;
            public string Remarks;
            public double CashAdvance;
            public string EnteredBy;
            public string CurrSupervisorCode;
            public string Note;
            public string Purpose;
            public string RefNo;
            /// <summary>
            /// When true, OpenApproveTravel adds no supervisor condition, so every undecided
            /// request is listed.
            /// </summary>
            public bool ApproveByAdmin;
            /// <summary>
            /// Compared with CURR_SUPERVISOR_CODE, and also with CURR_STANDIN when IsEnabledStandIn
            /// is set.
            /// </summary>
            public string SupervisorCode;

            //Entry Officer
            public bool IsEntryOfficer;

            //Standin
            public bool IsEnabledStandIn;

            public bool IsAdmin;

            /// <summary>
            /// Passed with the column name "TERMINATION_DATE" to the entry-officer and employee
            /// lookups in Open.
            /// </summary>
            public DateTime LoginDate;
        }

        /// <summary>
        /// Inserted into Open's statement through the {0} placeholder; the other methods write the
        /// table name literally.
        /// </summary>
        const string TableName = "CLM_TRAVEL_TRX";

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string. Open uses it both in SQL IN lists and in
        /// a DataTable.Select filter, where a doubled quote also stands for one quote.
        /// </summary>
        private static string EscapeQuotes(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Each filter block appends " where " if nothing has been added yet, else " and ", then a
        /// named placeholder built from ParamSyntax, and adds the value under the same name to
        /// param. For example, Id 5 and TransNo "T1" give " where ID=…ID  and TRANS_NO=…TRANS_NO ",
        /// with two entries in param. The employee IN lists are written as quoted literals rather
        /// than parameters.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmTravel)
        {
            bool bRetVal = false;
            var param = new Dictionary<string, object>();
            var strSQLAdd = String.Empty;

            // An Id of zero or below adds no ID condition.
            if (prmTravel.Query.Id > 0)
            {
                strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                strSQLAdd += @"ID=" + dbConn.ParamSyntax + "ID ";
                param.Add("ID", prmTravel.Query.Id);
            }

            if (prmTravel.Query.ApplyYear > 0)
            {
                strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                strSQLAdd += @"YEAR(APPLY_DATE)=" + dbConn.ParamSyntax + "APPLY_YEAR ";
                param.Add("APPLY_YEAR", prmTravel.Query.ApplyYear);
            }

            if (prmTravel.Query.StartYear > 0)
            {
                strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                strSQLAdd += @"YEAR(START_DATE)=" + dbConn.ParamSyntax + "START_YEAR ";
                param.Add("START_YEAR", prmTravel.Query.StartYear);
            }

            if (!String.IsNullOrEmpty(prmTravel.Query.TransNo))
            {
                strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                strSQLAdd += @"TRANS_NO=" + dbConn.ParamSyntax + "TRANS_NO ";
                param.Add("TRANS_NO", prmTravel.Query.TransNo);
            }

            if (!String.IsNullOrEmpty(prmTravel.Query.Approved))
            {
                strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                strSQLAdd += @"CLAIM_APPROVED=" + dbConn.ParamSyntax + "CLAIM_APPROVED ";
                param.Add("CLAIM_APPROVED", prmTravel.Query.Approved);
            }

            // GetQueryStatus supplies its own " AND ", so a " where " is opened for it when it
            // comes first. The EMPCODE branches below choose " where " or " and " in the same
            // way as the blocks above.
            if (!string.IsNullOrEmpty(prmTravel.Query.Status))
            {
                // 1=1 is always true, so it only gives the appended AND clause a valid start and
                // removes no rows.
                strSQLAdd += ((strSQLAdd.Length > 0) ? "" : " where 1=1 ") + Helper.GetQueryStatus(prmTravel.Query.Status);
            }

            //Entry Officer / Admin
            if (prmTravel.Query.IsEntryOfficer && !string.IsNullOrEmpty(prmTravel.Query.EnteredBy))
            {
                // This branch runs only when the caller is an entry officer and EnteredBy is
                // given; otherwise admin or plain employee rules apply.
                var objEntryOfficer = new EntryofficerAdapter();
                var dtEntryOfficer = objEntryOfficer.GetEntryOfficer(ref dbConn, prmTravel.Query.EnteredBy, prmTravel.Query.LoginDate, "TERMINATION_DATE");

                // With officer rows and no EmpNo, the list is limited to the officer's employees.
                // With no rows, or with an EmpNo set, only EmpNo is used; an empty EmpNo then
                // gives EMPCODE IN ('').
                if (dtEntryOfficer != null && dtEntryOfficer.Rows.Count > 0 && string.IsNullOrEmpty(prmTravel.Query.EmpNo))
                {
                    // The DataTable filter drops the officer's own EMP_NO row, then each remaining
                    // EMP_NO is quote-escaped.
                    var list = dtEntryOfficer
                        .Select("EMP_NO <> '" + EscapeQuotes(prmTravel.Query.EnteredBy) + "'")
                        .Select(row => EscapeQuotes(row["EMP_NO"].ToString())).ToList();
                    // Joining with "','" and wrapping in ('…') quotes every value: A and B become
                    // "A','B", and then IN ('A','B').
                    string sQuoted_EmpNos = string.Join("','", list.ToArray());

                    // If the officer's own row was the only one, the string is empty and no
                    // EMPCODE condition is added.
                    if (!string.IsNullOrEmpty(sQuoted_EmpNos))
                        strSQLAdd += ((strSQLAdd.Length > 0) ? " and " : " where ") + "EMPCODE IN ('" + sQuoted_EmpNos + "') ";
                }
                else
                    strSQLAdd += ((strSQLAdd.Length > 0) ? " and " : " where ") + "EMPCODE IN ('" + EscapeQuotes(prmTravel.Query.EmpNo) + "') ";
            }
            else if (prmTravel.Query.IsAdmin)
            {
                var objEmp = new ClmEmployeeAdapter();
                // Unlike the entry-officer branch, every returned EMP_NO goes into the list,
                // including EnteredBy's if it is among them.
                var dtEmp = objEmp.GetAllEmployee(ref dbConn, prmTravel.Query.LoginDate, prmTravel.Query.EnteredBy, "TERMINATION_DATE");
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    var array = dtEmp.Select().Select(row => EscapeQuotes(row["EMP_NO"].ToString())).ToArray();
                    string sQuoted_EmpNos = string.Join("','", array);

                    if (!string.IsNullOrEmpty(sQuoted_EmpNos))
                        strSQLAdd += ((strSQLAdd.Length > 0) ? " and " : " where ") + "EMPCODE IN ('" + sQuoted_EmpNos + "') ";
                }
                else
                    strSQLAdd += ((strSQLAdd.Length > 0) ? " and " : " where ") + "EMPCODE IN ('" + EscapeQuotes(prmTravel.Query.EmpNo) + "') ";
            }
            else
            {
                // For callers that are neither entry officer nor admin, EmpNo is bound as a
                // parameter; an empty EmpNo leaves every employee in the result.
                if (!String.IsNullOrEmpty(prmTravel.Query.EmpNo))
                {
                    strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
                    strSQLAdd += @"EMPCODE=" + dbConn.ParamSyntax + "EMPCODE ";
                    param.Add("EMPCODE", prmTravel.Query.EmpNo);
                }
            }

            // The STATUS column comes back as 0 when the trimmed stored STATUS is NULL, else 1.
            // The LEFT JOIN keeps requests without a matching EMPLOYEE row, with EMP_NAME null.
            // {1} takes the filters and {2} the ordering.
            string strSQL = @"select EMPCODE,EMP.EMP_NAME,TRANS_NO,REC_ID,CLAIM_APPROVED,DEPARTURE_FROM,DESTINATION,START_DATE,END_DATE,APPLY_DATE,REMARK,
                                    CASE WHEN LTRIM(RTRIM(STATUS)) IS NULL THEN 0 ELSE 1 END AS STATUS,MEDICAL_CODE  from {0} MED LEFT JOIN EMPLOYEE EMP ON MED.EMPCODE = EMP.EMP_NO {1} {2}";
            strSQL = String.Format(strSQL, TableName, strSQLAdd, " ORDER BY TRANS_NO DESC ");

            // Fills sTableName with the rows, binding every value collected in param.
            bRetVal = dbConn.OpenTable(strSQL, sTableName, param);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }


        /// <summary>
        /// Lists CODE rows of category MED that are marked as a request form or as a request
        /// expense form. strSQLAdd starts empty, so the first condition always opens with " where
        /// ".
        /// </summary>
        public bool OpenSetting(ref DbConnect dbConn, string sTableName)
        {
            bool bRetVal;
            string strSQLAdd = string.Empty;
            var param = new Dictionary<string, object>
            {
                {"CATEGORY", "MED"},
                {"IS_REQUEST_FORM", true},
                {"IS_REQUEST_EXP_FORM", true}
            };

            //Condition
            strSQLAdd += (strSQLAdd.Length > 0) ? " and " : " where ";
            strSQLAdd += @"CATEGORY=" + dbConn.ParamSyntax + "CATEGORY";
            strSQLAdd += @" AND (IS_REQUEST_FORM="+dbConn.ParamSyntax+ "IS_REQUEST_FORM OR IS_REQUEST_EXP_FORM=" + dbConn.ParamSyntax + "IS_REQUEST_EXP_FORM)";
            
            string strSQL = @"select ID,CODE,CATEGORY,[DESC],TEMPLATE_FILE,IS_REQUEST_FORM,FLOW_GROUP,METHOD,IS_REQUEST_EXP_FORM from CODE {0}";
            strSQL = String.Format(strSQL, strSQLAdd);

            bRetVal = dbConn.OpenTable(strSQL, sTableName, param);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// Lists requests with no decision yet (CLAIM_APPROVED NULL). The INNER JOIN drops requests
        /// whose EMPCODE has no EMPLOYEE row.
        /// </summary>
        public bool OpenApproveTravel(ref DbConnect dbConn, string sTableName, Parameter prmTravel)
        {
            bool bResult;

            string strSQL = @"SELECT MEDICAL_CODE,APPLY_DATE, EMPCODE AS EMP_NO,EMP.EMP_NAME,TRANS_NO,CLAIM_APPROVED,DEPARTURE_FROM,DESTINATION,START_DATE,END_DATE
                            FROM CLM_TRAVEL_TRX CLM INNER JOIN EMPLOYEE EMP ON EMP.EMP_NO = CLM.EMPCODE
                            WHERE CLAIM_APPROVED IS NULL ";

            var prmUser = new Dictionary<string, object>();

            //Can Approve for user who is supervised, STAND IN
            if (!prmTravel.Query.ApproveByAdmin)
            {
                //Standin
                if (prmTravel.Query.IsEnabledStandIn)
                {
                    prmUser.Add("CURR_SUPERVISOR_CODE", prmTravel.Query.SupervisorCode);
                    prmUser.Add("CURR_STANDIN", prmTravel.Query.SupervisorCode);

                    strSQL += "AND (CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE \r\n";
                    strSQL += @"                             OR CURR_STANDIN = " + dbConn.ParamSyntax + "CURR_STANDIN) ";
                }
                else
                {
                    prmUser.Add("CURR_SUPERVISOR_CODE", prmTravel.Query.SupervisorCode);
                    strSQL += "AND CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE ";
                }
            }

            // Every appended fragment ends in a space or line break, so ORDER BY stays a separate
            // token.
            strSQL += "ORDER BY TRANS_NO DESC";

            bResult = dbConn.OpenTable(strSQL, sTableName, prmUser);
            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Lists requests from year sYear that the trimmed login user handled in EMP_TRANS_FLOW.
        /// The user matches as APPROVER, or as STANDIN or SUPERVISOR_CODE on a flow row whose
        /// APPROVER is set and non-empty. A null sLoginUser throws on Trim.
        /// </summary>
        public bool OpenApproved(ref DbConnect dbConn, string sTableName, string sLoginUser, string sClaimApproved, string sYear)
        {
            bool bResult;
            var prmDic = new Dictionary<string, object>
            {
                { "APPROVER", sLoginUser.Trim() },
                { "STANDIN", sLoginUser.Trim() },
                { "SUPERVISOR_CODE", sLoginUser.Trim() },
                { "YEAR_MED", sYear }
            };

            var sStatus = string.Empty;
            //if status approve = 1, display in approved grid
            //NULL     - Draft
            //0        - REJECTED   
            //1        - APPROVED

            if (sClaimApproved.EqualsIgnoreCase("1")) //approved
            {
                sStatus = " AND (MED.CLAIM_APPROVED <> 0 OR (MED.CLAIM_APPROVED IS NULL)) ";
            }
            else if (sClaimApproved.EqualsIgnoreCase("0")) //rejected
            {
                sStatus = " AND MED.CLAIM_APPROVED = 0 ";
            }

            // The INNER JOIN to CODE keeps only requests whose MEDICAL_CODE is a CODE row of
            // category MED.
            string strSQL = @"SELECT APPLY_DATE, EMPCODE AS EMP_NO,EMP.EMP_NAME,TRANS_NO,CLAIM_APPROVED,STATUS,
                            DEPARTURE_FROM,DESTINATION,START_DATE,END_DATE,APPLY_DATE,MEDICAL_CODE
                            
                            FROM CLM_TRAVEL_TRX med
                            INNER JOIN EMPLOYEE emp ON (med.EMPCODE = emp.Emp_No)
                            INNER JOIN CODE CMED ON (MED.MEDICAL_CODE = CMED.CODE) AND (CMED.CATEGORY = 'MED') 

                            WHERE REC_ID IN

                            (SELECT DISTINCT REC_ID
                            FROM EMP_TRANS_FLOW 
                            WHERE (APPROVER=" + dbConn.ParamSyntax + @"APPROVER OR 
                            ((STANDIN = " + dbConn.ParamSyntax + @"STANDIN OR SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"SUPERVISOR_CODE) 
                            and (APPROVER is not null and APPROVER <>''))) 
                            GROUP BY REC_ID)

                            AND (YEAR(MED.APPLY_DATE) = " + dbConn.ParamSyntax + @"YEAR_MED)  
                            {0}
                            ORDER BY TRANS_NO DESC";

            // {0} is the only placeholder in the statement and receives the status clause, or
            // nothing.
            strSQL = string.Format(strSQL, sStatus);

            // Open Table

            bResult = dbConn.OpenTable(strSQL, sTableName, prmDic);

            if (!bResult)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Lists approved requests (CLAIM_APPROVED = 1) with city descriptions from CODE category
        /// CTY. The INNER JOINs drop a request if either city code is missing there. There is no
        /// parameter dictionary: the dates, as yyyy-MM-dd, and the Id are written into the SQL
        /// text.
        /// </summary>
        public bool GetTravelTrxForCalendar(ref DbConnect dbConn, string sTableName, Parameter prmTravel)
        {
            bool bRetVal;
            var dTravelStartDate = prmTravel.Query.StartDate != DateTime.MinValue ? prmTravel.Query.StartDate.ToString("yyyy-MM-dd") : "";
            var dTravelEndDate = prmTravel.Query.EndDate != DateTime.MinValue ? prmTravel.Query.EndDate.ToString("yyyy-MM-dd") : "";

            string strSQL = @"SELECT TRV.*,CCTY.[DESC] AS DEPARTURE_DESC,CCTYTO.[DESC] AS DESTINATION_DESC,EMP.EMP_NAME 
                            FROM CLM_TRAVEL_TRX TRV 
                            INNER JOIN EMPLOYEE EMP ON TRV.EMPCODE = EMP.EMP_NO
                            INNER JOIN CODE CCTY ON (CCTY.CODE = TRV.DEPARTURE_FROM AND CCTY.CATEGORY = 'CTY')
                            INNER JOIN CODE CCTYTO ON (CCTYTO.CODE = TRV.DESTINATION AND CCTYTO.CATEGORY = 'CTY')
                            WHERE CLAIM_APPROVED = 1 ";

            // Both dates must be set for the range filter. A trip matches if it starts in the
            // range, ends in the range, or covers the whole range. With a range of days 5–10, a
            // trip from day 3 to day 12 matches only by the last test, and one from day 1 to day 6
            // by END_DATE.
            if (!string.IsNullOrEmpty(dTravelStartDate) && !string.IsNullOrEmpty(dTravelEndDate))
            {
                strSQL += "and  ((START_DATE>='" + dTravelStartDate + "' and START_DATE<='" + dTravelEndDate + "')";
                strSQL += " or (START_DATE between '" + dTravelStartDate + "' and '" + dTravelEndDate + "')";
                strSQL += " or (END_DATE between '" + dTravelStartDate + "' and '" + dTravelEndDate + "')";
                strSQL += " or (START_DATE<='" + dTravelStartDate + "' and END_DATE>='" + dTravelEndDate + "'))";
            }

            if(prmTravel.Query.Id > 0)
            {
                strSQL += @" AND TRV.ID=" + prmTravel.Query.Id;
            }

            bRetVal = dbConn.OpenTable(strSQL, sTableName);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns the CODE and DESC pairs of the given category.
        /// </summary>
        public bool GetTravelRequestType(ref DbConnect dbConn, string sTableName, string sCategory)
        {
            Dictionary<string, object> prmType = new Dictionary<string, object>()
            {
                { "CATEGORY", sCategory }
            };

            var sSQL = "SELECT CODE,[DESC] FROM CODE WHERE CATEGORY = " + dbConn.ParamSyntax + "CATEGORY ";

            bool bRet = dbConn.OpenTable(sSQL, false, sTableName, prmType);
            if (!bRet)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRet;
        }

        /// <summary>
        /// Lists the employee's approved travel requests that no MEDICAL claim of code sTrvExpCode
        /// refers to through TRAVEL_REQ_TRANS_NO. Only claims with CLAIM_APPROVED = 1 and a STATUS
        /// above zero count; the STATUS is cast to integer for dbConn.DbSource, and NULL counts as
        /// 0.
        /// </summary>
        public bool GetPendingClaimTravelReq(ref DbConnect dbConn, string sTableName, string sEmpNo, string sTrvExpCode)
        {
            var sSQL = @"SELECT * FROM CLM_TRAVEL_TRX CLM
                            WHERE NOT EXISTS 
                            (SELECT TRAVEL_REQ_TRANS_NO FROM MEDICAL WHERE MEDICAL.TRAVEL_REQ_TRANS_NO = CLM.TRANS_NO
                            AND MEDICAL.MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0) 
                            AND (MEDICAL.CLAIM_APPROVED IS NOT NULL AND MEDICAL.CLAIM_APPROVED = 1))
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND CLM.CLAIM_APPROVED IS NOT NULL AND CLM.CLAIM_APPROVED = 1";

            Dictionary<string, object> prmClaim = new Dictionary<string, object>()
            {
                { "EMPCODE", sEmpNo },
                { "MEDICAL_CODE", sTrvExpCode }
            };

            bool bRetVal = dbConn.OpenTable(sSQL, false, sTableName, prmClaim);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// Lists requests from every employee that are still undecided and whose STATUS, cast to
        /// integer with NULL as 0, is above zero.
        /// </summary>
        public bool GetPendingTravelRequest(ref DbConnect dbConn, string sTableName)
        {
            var sSQL = @"SELECT * 
                            FROM CLM_TRAVEL_TRX
                            WHERE CLAIM_APPROVED IS NULL 
                            AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0";

            bool bRetVal = dbConn.OpenTable(sSQL, false, sTableName);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns one row with the request's number and route if the employee has at least one
        /// approved MEDICAL claim tied to sTransNo. DISTINCT folds several such claims into that
        /// row, and an empty table means there are none.
        /// </summary>
        public bool GetApprovedTravelReq(ref DbConnect dbConn, string sTableName, string sEmpNo, string sTransNo)
        {
            var sSQL = @"SELECT DISTINCT TRV.TRANS_NO,TRV.DEPARTURE_FROM,TRV.DESTINATION 
                            FROM CLM_TRAVEL_TRX TRV
                            INNER JOIN MEDICAL MED ON MED.TRAVEL_REQ_TRANS_NO = TRV.TRANS_NO
                            AND (MED.CLAIM_APPROVED IS NOT NULL AND MED.CLAIM_APPROVED = 1)
                            AND MED.EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE 
                            AND MED.TRAVEL_REQ_TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO";

            Dictionary<string, object> prmClaim = new Dictionary<string, object>()
            {
                { "EMPCODE", sEmpNo },
                { "TRANS_NO", sTransNo }
            };

            bool bRetVal = dbConn.OpenTable(sSQL, false, sTableName, prmClaim);
            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// Code is upper-cased, so a null Code throws. PROCESS_METHOD comes from Is_Request_Form:
        /// true gives "Default_travel" and false gives "Default". INCLUDE_PENDING and
        /// IS_TRANSPORT_CLAIM are always written as false.
        /// </summary>
        public bool InsertReqSettings(ref DbConnect dbConn, ClmTravelSettingsItem itmTravelReq)
        {
            Dictionary<string, object> prmTravelReq = new Dictionary<string, object>()
            {
                { "CODE", itmTravelReq.Code.ToUpper() },
                { "CATEGORY", itmTravelReq.Category },
                { "DESC", itmTravelReq.Description },
                { "TEMPLATE_FILE", itmTravelReq.Template_File },
                { "IS_REQUEST_FORM", itmTravelReq.Is_Request_Form },
                { "FLOW_GROUP", itmTravelReq.Flow_Group },
                { "METHOD", itmTravelReq.Claim_Method },
                { "PROCESS_METHOD", ((itmTravelReq.Is_Request_Form) ? "Default_travel" : "Default") },
                { "INCLUDE_PENDING", false },
                { "IS_TRANSPORT_CLAIM", false},
                { "IS_REQUEST_EXP_FORM", itmTravelReq.Is_Request_Exp_Form },
            };

            string strSQLInsert = @"INSERT INTO CODE ({0}) VALUES({1}) ";

            string strField = string.Empty;
            string strValue = string.Empty;

            // Both loops walk the same unchanged dictionary, so the Nth column lines up with the
            // Nth parameter. DESC is bracketed because it is an SQL keyword.
            foreach (var clm in prmTravelReq) strField += (clm.Key == "DESC") ? "[DESC]," : clm.Key + ",";
            foreach (var val in prmTravelReq) strValue += dbConn.ParamSyntax + val.Key + ",";

            // The dictionary always holds eleven entries, so each list ends in a comma that can be
            // cut off.
            strField = strField.Substring(0, strField.Length - 1);
            strValue = strValue.Substring(0, strValue.Length - 1);

            strSQLInsert = string.Format(strSQLInsert, strField, strValue);

            bool bRetVal = dbConn.ExecuteNonQuery(strSQLInsert, false, prmTravelReq);
            if (!bRetVal)
                ErrMsg = dbConn.ErrMsg;

            return bRetVal;
        }

        /// <summary>
        /// Returns an empty string on success, and also when no AddLeave method is found. It
        /// returns a message when the leave type cannot be loaded, and the adapter's ErrMsg text
        /// when AddLeave returns false.
        /// </summary>
        public string InsertIntoELeave(ref DbConnect dbConn, string sEmpNo, DateTime dtStartDate, DateTime dtEndDate, string sLeaveCode, string sRemark)
        {
            Type myType = GetInstanceType("Lorrerex.eSolution.eLeave", "Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter");
            if (myType == null) return "Leave module could not be loaded.";

            //obtain instance from 'Type'
            object myObject = Activator.CreateInstance(myType, null);

            //obtain a 'MethodInfo'
            MethodInfo myMethod = myType.GetMethod("AddLeave");

            if (myMethod != null)
            {
                // The argument order must match AddLeave's parameters: connection, employee, leave
                // code, start, end, remark and the source tag "eTravel".
                object Methodresult = myMethod.Invoke(myObject, new object[] { dbConn, sEmpNo, sLeaveCode, dtStartDate, dtEndDate, sRemark, "eTravel" });
                bool result = Convert.ToBoolean(Methodresult);

                if (!result)
                {
                    PropertyInfo myPropertyInfo = myType.GetProperty("ErrMsg");
                    object objValue = myPropertyInfo.GetValue(myObject, null);

                    return objValue.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// CODE and DESC are always written. TEMPLATE_FILE and FLOW_GROUP are written only when
        /// non-empty, so an empty value keeps the stored one. The parameter adds and the SQL
        /// appends use the same tests, so every placeholder has a value.
        /// </summary>
        public bool Update(ref DbConnect dbConn, ClmTravelSettingsItem itmTravelReq)
        {
            bool bRetVal;

            Dictionary<string, object> prmTravelReq = new Dictionary<string, object>()
            {
                { "CODE", itmTravelReq.Code.ToUpper() },
                { "DESC", itmTravelReq.Description },
                { "ID", itmTravelReq.Id },
            };

            if (!String.IsNullOrEmpty(itmTravelReq.Template_File)) prmTravelReq.Add("TEMPLATE_FILE", itmTravelReq.Template_File);
            if (!String.IsNullOrEmpty(itmTravelReq.Flow_Group)) prmTravelReq.Add("FLOW_GROUP", itmTravelReq.Flow_Group);

            var strSQL = "UPDATE CODE SET CODE = " + dbConn.ParamSyntax + @"CODE,
                            [DESC] = " + dbConn.ParamSyntax + "DESC";

            if (!String.IsNullOrEmpty(itmTravelReq.Template_File)) strSQL += ", TEMPLATE_FILE = " + dbConn.ParamSyntax + "TEMPLATE_FILE";
            if (!String.IsNullOrEmpty(itmTravelReq.Flow_Group)) strSQL += ", FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";

            strSQL += " WHERE ID = " + dbConn.ParamSyntax + "ID";

            bRetVal = dbConn.ExecuteNonQuery(strSQL, false, prmTravelReq);
            if (!bRetVal)
                ErrMsg = dbConn.ErrMsg;

            return bRetVal;
        }

        /// <summary>
        /// Checks case-insensitively for a MED code, comparing UPPER(CODE) with the trimmed,
        /// upper-cased input. Passing id excludes that row, so a row keeping its own code is no
        /// clash. An empty code returns false without a query; a failed query also returns false,
        /// with ErrMsg set.
        /// </summary>
        public bool IsCodeExists(ref DbConnect dbConn, string id, string sCode)
        {
            int count = 0;

            if (!string.IsNullOrEmpty(sCode))
            {
                var prmSetting = new Dictionary<string, object>
                {
                    { "CODE", sCode.ToUpper().Trim() }, 
                    { "CATEGORY", "MED" },
                };

                if (!string.IsNullOrEmpty(id)) prmSetting.Add("ID", id);
                
                var sSQL = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END " +
                                        "FROM CODE " +
                                        "WHERE CATEGORY = " + dbConn.ParamSyntax + "CATEGORY " +
                                        "AND UPPER(CODE) = " + dbConn.ParamSyntax + "CODE";

                if (!string.IsNullOrEmpty(id)) sSQL = sSQL + " AND ID <> " + dbConn.ParamSyntax + "ID";

                if (!dbConn.ExecuteScalar(sSQL, false, ref count, prmSetting))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return false;
                }
                return (count > 0);
            }
            else return false;
        }

        /// <summary>
        /// Two ranges overlap unless one ends before the other starts. For a stored trip of days
        /// 10–15 and a new one of days 15–20, neither test holds, so touching days count as
        /// overlap. Only submitted (STATUS above zero) requests that are pending or approved are
        /// checked, and the sRecId row is skipped. A failed query returns false without setting
        /// ErrMsg.
        /// </summary>
        public bool IsOverlapped(ref DbConnect dbConn, DateTime dtStartDate, DateTime dtEndDate, string sEmpNo, string sRecId)
        {
            var prmOverlap = new Dictionary<string, object>
            {
                { "END_DATE", dtEndDate.ToString("yyyy-MM-dd") }, 
                { "START_DATE", dtStartDate.ToString("yyyy-MM-dd") }, 
                { "EMPCODE", sEmpNo.Trim() },
                { "REC_ID", sRecId.Trim() }
            };

            var sSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                            FROM CLM_TRAVEL_TRX
                            WHERE (NOT((END_DATE <" + dbConn.ParamSyntax + @"START_DATE) 
                            OR (START_DATE > " + dbConn.ParamSyntax + @"END_DATE)))
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE   
                            AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)
                            AND REC_ID <> " + dbConn.ParamSyntax + "REC_ID";

            double dCount = 0;
            if (!dbConn.ExecuteScalar(sSQL, false, ref dCount, prmOverlap))
                return false;
            else
                return (dCount > 0);
        }

        /// <summary>
        /// Returns null both when the assembly fails to load (any exception is caught) and when it
        /// lacks the named class; InsertIntoELeave treats both as "could not be loaded".
        /// </summary>
        private static Type GetInstanceType(string sAssemblyName, string sClassFullName)
        {
            Type myType = null;

            try
            {
                //Retrieves an assembly by loading file called in the applications directories.
                Assembly myDll = Assembly.Load(sAssemblyName);
                if (myDll != null) myType = myDll.GetType(sClassFullName);
            }
            catch
            {
                return null;
            }
            return myType;
        }

        /// <summary>
        /// True when a row with the trimmed transaction number has CLAIM_APPROVED = 1; a failed
        /// query returns false with ErrMsg set.
        /// </summary>
        public bool IsApproved(ref DbConnect dbConn, string sTransNo)
        {
            var prmApproved = new Dictionary<string, object>
            {
                { "TRANS_NO", sTransNo.Trim() },
            };

            var sSQL = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                            FROM CLM_TRAVEL_TRX
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO
                            AND CLAIM_APPROVED = 1";

            int iCount = 0;
            if (!dbConn.ExecuteScalar(sSQL, false, ref iCount, prmApproved))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return (iCount > 0);
        }
        public enum Field
        {
            Default = 0,
        }

        public class Parameter
        {
            public Field Field;
            /// <summary>
            /// Created with the Parameter, so callers can set filter fields without building a
            /// Query first.
            /// </summary>
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
    }
}
