/*
 * Reads and writes expense-claim data: claim code settings from CODE, claim lines in MEDICAL,
 * CLM_TRAVEL_TRX or CLM_TRAVEL_REQ_DETAIL, and per-line approval steps in EMP_TRANS_FLOW. Every
 * method takes the caller's DbConnect by ref and builds SQL whose placeholders are
 * dbConn.ParamSyntax followed by a name, with values in a dictionary keyed by that name without
 * the prefix. Reads land in dbConn.dbDataSet under the table name given to OpenTable and are
 * mapped to item classes or returned as DataTables. The flags in Parameter.Query pick the target
 * table and the branch taken. Approval rows are created per REC_ID (InsertApprovalFlow,
 * InsertLimitApprovalFlow, InsertExistingApprovalFlow), then stamped, cleared or deleted by the
 * Update/Reset/Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

using System.Data;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// None of the methods here reads or writes a field of this class; each one works only through
    /// the dbConn it is passed, so the same adapter can be used on any connection or transaction
    /// the caller holds.
    /// </summary>
    public class ClaimDataAdapter : BaseAdapter
    {
        #region = Classes =
        /// <summary>
        /// Switches and keys read by the adapter methods. IsTravelRequest picks CLM_TRAVEL_TRX over
        /// MEDICAL, IsAdminApprove turns UpdateClaimCard into a whole-transaction update,
        /// IsEnabledStandIn adds CURR_STANDIN to that update, and the approval fields steer
        /// InsertApprovalFlow.
        /// </summary>
        public class Query
        {
            public string TransNo     = null;
            public string Status      = null;

            /// <summary>
            /// When true, GetClaimableAmount and UpdateClaimCard use CLM_TRAVEL_TRX instead of
            /// MEDICAL.
            /// </summary>
            public bool IsTravelRequest = false;
            public bool IsTravelRequestDetail = false;
            public bool IsAdminApprove = false;

            /// <summary>
            /// When true, UpdateClaimCard also writes Current_Stin_Code into CURR_STANDIN.
            /// </summary>
            public bool IsEnabledStandIn = false;
            /// <summary>
            /// When true, InsertApprovalFlow resolves the LVAPPR and LVAPPR2 placeholders in
            /// STANDIN as well as in SUPERVISOR_CODE.
            /// </summary>
            public bool IsEnabledLeaveApprover = false;

            /// <summary>
            /// InsertApprovalFlow takes the self-select path only when this is true and
            /// DtSelfSelectApproverList is not null; otherwise it copies the employee's template
            /// flow.
            /// </summary>
            public bool IsSelfSelectApproval = false;
            /// <summary>
            /// Rows must have SUPERVISOR, STANDIN and LEVEL columns; InsertApprovalFlow turns each
            /// row into one EMP_TRANS_FLOW row.
            /// </summary>
            public DataTable DtSelfSelectApproverList = null;

            /// <summary>
            /// When non-empty, InsertApprovalFlow uses this flow group instead of the line's own
            /// Flow_Group.
            /// </summary>
            public string FollowMainRecordFlowGroup = null;
        }

        /// <summary>
        /// Wrapper handed to the adapter methods; Query is created up front, so prmClmData.Query.X
        /// can be read without a null check unless a caller replaces it.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query     = new Query();
        }
        #endregion

        #region = Public Method/Procedure =

        /// <summary>
        /// Loads the settings of one claim code of category 'MED'. The code is trimmed first, so a
        /// null sCode throws. When OpenTable fails the caller gets a new, empty ClaimCodeItem
        /// rather than null.
        /// </summary>
        public ClaimCodeItem GetClaimCodeInfo(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "CODE", sCode.Trim() } };
            string sSQL = @"SELECT CODE,FLOW_GROUP,TEMPLATE_FILE,PROCESS_METHOD,APPROVAL_FLOW_METHOD,
                            MAPFIELD,METHOD,IS_TRANSPORT_CLAIM,IS_REQUEST_EXP_FORM,PROCEED_EXCEEDED 
                            FROM CODE 
                            WHERE CODE = " + dbConn.ParamSyntax + "CODE AND CATEGORY = 'MED'";
            ClaimCodeItem itmRecord = new ClaimCodeItem();
            if (dbConn.OpenTable(sSQL, false, "dtClaimCodeInfo", prm))
            {
                itmRecord = dbConn.dbDataSet.Tables["dtClaimCodeInfo"].ToClass<ClaimCodeItem>();
            }
            return itmRecord;
        }

        /// <summary>
        /// Same query as GetClaimCodeInfo, but the code is not trimmed and the raw DataTable is
        /// returned, or null when OpenTable fails.
        /// </summary>
        public DataTable GetClaimCodeTable(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "CODE", sCode } };
            string sSQL = @"SELECT CODE,FLOW_GROUP,TEMPLATE_FILE,PROCESS_METHOD,APPROVAL_FLOW_METHOD,
                            MAPFIELD,METHOD,IS_TRANSPORT_CLAIM,IS_REQUEST_EXP_FORM,PROCEED_EXCEEDED 
                            FROM CODE 
                            WHERE CODE = " + dbConn.ParamSyntax + "CODE AND CATEGORY = 'MED'";
            return dbConn.OpenTable(sSQL, false, "dtClaimCodeTable", prm) ? dbConn.dbDataSet.Tables["dtClaimCodeTable"] : null;
        }

        /// <summary>
        /// Lists the approval steps of one claim line ordered by LEVEL. APPROVED is computed as 1
        /// when APPROVER holds text and 0 when it is NULL or empty. Returns null, not an empty
        /// list, when OpenTable fails.
        /// </summary>
        public IEnumerable<ClaimFlowItem> GetClaimFlowInfo(ref DbConnect dbConn, string sRecId)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "REC_ID", sRecId.Trim() } };
            string sSQL = @"SELECT REC_ID,EMP_NO,LEVEL,SUPERVISOR_CODE,STANDIN,APPROVER,APPROVED_DATE,APPROVED_HOUR,
                            CASE WHEN APPROVER IS NULL OR APPROVER = '' THEN 0 ELSE 1 END AS APPROVED ";
            sSQL += "FROM EMP_TRANS_FLOW ";
            sSQL += "WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ORDER BY LEVEL";

            IEnumerable<ClaimFlowItem> list = null;
            if(dbConn.OpenTable(sSQL, false, "dtGetClaimFlowInfo", prm))
            {
                list = dbConn.dbDataSet.Tables["dtGetClaimFlowInfo"].ToCollection<ClaimFlowItem>();
            }
            return list;    
        }

        /// <summary>
        /// Loads the approval steps of several lines at once. Each id becomes its own parameter
        /// named R0_REC_ID, R1_REC_ID and so on, so two ids give "IN (pR0_REC_ID,pR1_REC_ID)" with
        /// p being ParamSyntax. APPROVER_NAME is the approver's EMP_NAME, except that an approver
        /// equal to 'ADMIN' in any letter case is shown as stored.
        /// </summary>
        public DataTable GetClaimFlowTable(ref DbConnect dbConn, List<string> sRecIds)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            List<string> prmNames = new List<string>();
            for (int i = 0; i < sRecIds.Count; i++)
            {
                prm.Add("R" + i + "_REC_ID", sRecIds[i]);
                prmNames.Add(dbConn.ParamSyntax + "R" + i + "_REC_ID");
            }
            string sSQL = @"SELECT REC_ID,EMP_NO,LEVEL,SUPERVISOR_CODE,STANDIN,APPROVER,APPROVED_DATE,APPROVED_HOUR,
                            CASE UPPER(APPROVER) WHEN 'ADMIN' THEN APPROVER ELSE (SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO=APPROVER) END AS APPROVER_NAME,
                            CASE WHEN APPROVER IS NULL OR APPROVER = '' THEN 0 ELSE 1 END AS APPROVED ";
            sSQL += "FROM EMP_TRANS_FLOW ";
            // Rows are ordered by LEVEL only, so steps of different REC_IDs at the same level sit
            // next to each other rather than grouped per line.
            sSQL += "WHERE REC_ID IN ({0}) ORDER BY LEVEL";
            // An empty list yields IN (''), which matches only rows whose REC_ID is an empty
            // string; the SQL has no other braces, so String.Format only fills {0}.
            sSQL = String.Format(sSQL, prmNames.Count > 0 ? String.Join(",", prmNames) : "''");
            return dbConn.OpenTable(sSQL, false, "dtGetClaimFlowTable", prm) ? dbConn.dbDataSet.Tables["dtGetClaimFlowTable"] : null;
        }
        
        /// <summary>
        /// Sums EMPLOYER_AMOUNT over all lines of one transaction, in CLM_TRAVEL_TRX when
        /// IsTravelRequest is set and in MEDICAL otherwise. Query.TransNo must not be null because
        /// it is trimmed. A failed ExecuteScalar gives 0.
        /// </summary>
        public double GetClaimableAmount(ref DbConnect dbConn, Parameter prmClmData)
        {
            var dictionary = new Dictionary<string, object>() { { "TRANS_NO", prmClmData.Query.TransNo.Trim() } };
            string sTableNm = prmClmData.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            string sSQL = "SELECT SUM(EMPLOYER_AMOUNT) FROM " + sTableNm + " WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";
            double dResult = 0;
            return dbConn.ExecuteScalar(sSQL, false, ref dResult, dictionary) ? dResult : 0;
        }

        /// <summary>
        /// Loads every line of one transaction ordered by REC_ID. The travel tables have no
        /// MEDICAL_CODE column, so those variants take the first CODE of category 'MED' flagged
        /// IS_REQUEST_FORM; with no ORDER BY, which code comes first when several match is left to
        /// the database. Returns null when OpenTable fails.
        /// </summary>
        public IEnumerable<ClaimCardItem> GetClaimCardBatch(ref DbConnect dbConn, string sTransNo, string sStatus, bool bIsTravelRequest, bool bIsTravelRequestDetail)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "TRANS_NO", sTransNo.Trim() } };
            string sSQL = @"SELECT EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON,REASON_AMENDMENT,MESSAGE,PERIOD_TO_TRANSFER 
                            FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";

            // bIsTravelRequest is checked first, so when both flags are true CLM_TRAVEL_TRX is
            // read, not CLM_TRAVEL_REQ_DETAIL.
            if (bIsTravelRequest)
            {
                sSQL = @"SELECT EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON_AMENDMENT,
                         (SELECT TOP 1 CODE FROM CODE WHERE CATEGORY = 'MED' AND IS_REQUEST_FORM = 1) AS MEDICAL_CODE
                         FROM CLM_TRAVEL_TRX WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";
            }
            else if(bIsTravelRequestDetail)
            {
                sSQL = @"SELECT EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON_AMENDMENT,
                         (SELECT TOP 1 CODE FROM CODE WHERE CATEGORY = 'MED' AND IS_REQUEST_FORM = 1) AS MEDICAL_CODE
                         FROM CLM_TRAVEL_REQ_DETAIL WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";
            }

            // Every variant above ends with its WHERE clause, which is why the status filter can
            // be appended with AND. sStatus must not be null; a blank status means no status
            // filter.
            if (!String.IsNullOrEmpty(sStatus.Trim()))
            {
                prm.Add("STATUS", sStatus.Trim());
                sSQL += " AND STATUS = " + dbConn.ParamSyntax + "STATUS";
            }
            sSQL += " ORDER BY REC_ID";
            IEnumerable<ClaimCardItem> claimCards = null;
            if(dbConn.OpenTable(sSQL, false, "dtGetClaimCardBatch", prm))
            {
                claimCards = dbConn.dbDataSet.Tables["dtGetClaimCardBatch"].ToCollection<ClaimCardItem>();
            }
            return claimCards;
        }
        
        /// <summary>
        /// Deletes every line of the transaction from the chosen table. Approval rows in
        /// EMP_TRANS_FLOW are left in place; RemoveApprovalFlow deletes them per REC_ID.
        /// </summary>
        public bool RemoveClaimCardBatch(ref DbConnect dbConn, string sTransNo, bool bIsTravelRequest)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "TRANS_NO", sTransNo.Trim() } };
            string sTableNm = bIsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            string sSQL = "DELETE FROM {0} WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";
            // The table name is one of two fixed names chosen above; the transaction number itself
            // stays a parameter.
            sSQL = String.Format(sSQL, sTableNm);
            return dbConn.ExecuteNonQuery(sSQL, false, prm);
        }

        /// <summary>
        /// Inserts one claim line, always into MEDICAL. Each column in the list has a parameter of
        /// the same name in the dictionary, so a new column needs both an entry there and one here.
        /// CURRENCY1 receives dTotalAmount and IS_ALLOWANCE receives
        /// IsReimbursementAndTransferToPayroll.
        /// </summary>
        public bool InsertClaimRecord(ref DbConnect dbConn, ClaimRecordItem itmRecord)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { 
                { "EMPCODE", itmRecord.sEmpNo },
                { "MEDICAL_CODE", itmRecord.sClaimCode },
                { "CLAIM_AMOUNT", itmRecord.dClaimAmout },
                { "EMPLOYER_AMOUNT", itmRecord.dEmployerAmount },
                { "CURRENCY1", itmRecord.dTotalAmount },
                { "MEDICAL_DATE", itmRecord.dtMed },
                { "CYEAR", itmRecord.sCurrentYear },
                { "STATUS", itmRecord.sStatus },
                { "TRANS_NO", itmRecord.sTransNo },
                { "REC_ID", itmRecord.sRecId },
                { "IS_ALLOWANCE", itmRecord.IsReimbursementAndTransferToPayroll },
                { "APPLY_DATE", itmRecord.dtApplyDate },
                { "ENTERED_BY", itmRecord.sEnteredBy },
                { "ALLW_DED_CODE", itmRecord.sAllowanceCode},
                { "REMARK", itmRecord.sRemark },
                { "STRING1", itmRecord.String1 },
                { "NOTE", itmRecord.sNote }
            };
            string prmString = dbConn.ParamSyntax;
            string sSQL = @"INSERT INTO MEDICAL(EMPCODE,MEDICAL_CODE,CLAIM_AMOUNT,EMPLOYER_AMOUNT,
                                                CURRENCY1,MEDICAL_DATE,CYEAR,STATUS,TRANS_NO,REC_ID,
                                                IS_ALLOWANCE,APPLY_DATE,ENTERED_BY,ALLW_DED_CODE,REMARK,STRING1,NOTE)
                            VALUES(" + prmString + @"EMPCODE,
                                    " + prmString + @"MEDICAL_CODE,
                                    " + prmString + @"CLAIM_AMOUNT,
                                    " + prmString + @"EMPLOYER_AMOUNT,
                                    " + prmString + @"CURRENCY1,
                                    " + prmString + @"MEDICAL_DATE,
                                    " + prmString + @"CYEAR,
                                    " + prmString + @"STATUS,
                                    " + prmString + @"TRANS_NO,
                                    " + prmString + @"REC_ID,
                                    " + prmString + @"IS_ALLOWANCE,
                                    " + prmString + @"APPLY_DATE,
                                    " + prmString + @"ENTERED_BY,
                                    " + prmString + @"ALLW_DED_CODE,
                                    " + prmString + @"REMARK,
                                    " + prmString + @"STRING1,
                                    " + prmString + @"NOTE)";
            return dbConn.ExecuteNonQuery(sSQL, false, prm);
        }


        /// <summary>
        /// Loads one claim line by REC_ID, from CLM_TRAVEL_TRX when bIsTravelRequest is set, where
        /// MEDICAL_CODE comes from the request-form code lookup. Returns null when OpenTable fails,
        /// unlike GetClaimCodeInfo which returns an empty item.
        /// </summary>
        public ClaimCardItem GetClaimCard(ref DbConnect dbConn, string sRecId, bool bIsTravelRequest)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>() { { "REC_ID", sRecId.Trim() } };
            string sSQL = @"SELECT EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,CURR_SUPERVISOR_CODE,MESSAGE 
                            FROM MEDICAL WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID";
            if (bIsTravelRequest)
            {
                sSQL = @"SELECT EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,CURR_SUPERVISOR_CODE,
                         (SELECT TOP 1 CODE FROM CODE WHERE CATEGORY = 'MED' AND IS_REQUEST_FORM = 1) AS MEDICAL_CODE
                         FROM CLM_TRAVEL_TRX WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID";
            }
            ClaimCardItem cardRecord = null;
            if(dbConn.OpenTable(sSQL, false, "dtClaimCard", prm))
            {
                cardRecord = dbConn.dbDataSet.Tables["dtClaimCard"].ToClass<ClaimCardItem>();
            }
            return cardRecord;
        }

        /// <summary>
        /// Writes the approval state of a claim line. Optional columns are gathered in
        /// prmSetColumn, each fragment starting with a comma so it can follow the fixed STATUS
        /// assignment. CURR_SUPERVISOR_CODE, STATUS and CLAIM_APPROVED are always written. With
        /// IsAdminApprove everything built in the normal path is replaced by an update of all lines
        /// of the transaction.
        /// </summary>
        public bool UpdateClaimCard(ref DbConnect dbConn, ClaimCardItem cardInfo, Parameter prmClmData)
        {
            string prmSetColumn = string.Empty;
            string sTableNm = prmClmData.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            var dictionary = new Dictionary<string, object>();

            // REASON_AMENDMENT and REASON are written only when not null; an empty string still
            // overwrites the stored value.
            if (cardInfo.Reason_Amendment != null)
            {
                prmSetColumn += ",REASON_AMENDMENT = " + dbConn.ParamSyntax + "REASON_AMENDMENT ";
                dictionary.Add("REASON_AMENDMENT", cardInfo.Reason_Amendment.Trim());
            }

            if (cardInfo.Reason != null)
            {
                prmSetColumn += ",REASON = " + dbConn.ParamSyntax + "REASON ";
                dictionary.Add("REASON", cardInfo.Reason.Trim());
            }

            var queryFlowInfo = cardInfo.FlowInfo;

            // Items whose Flow_Group is not the empty string are counted; a null Flow_Group also
            // counts. cardInfo.FlowInfo must not be null.
            int nApprovedFlowCount = queryFlowInfo.Count(o => o.Flow_Group != "");

            if (prmClmData.Query.IsEnabledStandIn)
            {
                dictionary.Add("CURR_STANDIN", cardInfo.Current_Stin_Code);
                prmSetColumn += ",CURR_STANDIN = " + dbConn.ParamSyntax + "CURR_STANDIN ";
            }

            // APPROVED_DATE is stamped with today's local date when Status is not 0, Claim_Status
            // is above 1 and more than one flow item counted, or when Claim_Status is "100".
            // Example: Status 1, Claim_Status "3", two counted flows, so the date is set.
            if ((!cardInfo.Status.Equals(0) && cardInfo.Claim_Status.ToInt() > 1 && nApprovedFlowCount > 1) || cardInfo.Claim_Status.EqualsIgnoreCase("100"))
            {
                dictionary.Add("APPROVED_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                prmSetColumn += ",APPROVED_DATE = " + dbConn.ParamSyntax + "APPROVED_DATE ";
            }
            // With exactly one counted flow the date is stamped only once that step has an
            // approver. The array has at least one item here, but index 0 is the first FlowInfo
            // item, not necessarily the one that was counted.
            if (nApprovedFlowCount == 1)
            {
                var firstFlowInfo = queryFlowInfo.ToArray<ClaimFlowItem>()[0];
                if (!String.IsNullOrEmpty(firstFlowInfo.Approver))
                {
                    object outObj;
                    // Dictionary.Add throws on a duplicate key, so the date is added only if the
                    // rule above has not already added it.
                    if (!dictionary.TryGetValue("APPROVED_DATE", out outObj))
                    {
                        dictionary.Add("APPROVED_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                        prmSetColumn += ",APPROVED_DATE = " + dbConn.ParamSyntax + "APPROVED_DATE ";
                    }
                }
            }

            dictionary.Add("CURR_SUPERVISOR_CODE", cardInfo.Current_Supervisor_Code);
            dictionary.Add("STATUS", cardInfo.Claim_Status);
            dictionary.Add("REC_ID", cardInfo.Rec_ID);

            // CLAIM_APPROVED always goes into the SET list; when IsApproved has no value null is
            // passed for it.
            if (cardInfo.IsApproved.HasValue)
                dictionary.Add("CLAIM_APPROVED", cardInfo.IsApproved.ToDbBoolean().Value);
            else
                dictionary.Add("CLAIM_APPROVED", null);
            prmSetColumn += ",CLAIM_APPROVED = " + dbConn.ParamSyntax + "CLAIM_APPROVED ";

            if (!String.IsNullOrEmpty(cardInfo.Message))
            {
                dictionary.Add("MESSAGE", cardInfo.Message);
                prmSetColumn += ",MESSAGE = " + dbConn.ParamSyntax + "MESSAGE ";
            }

            // The optional fragments are placed after STATUS and before WHERE; REC_ID limits the
            // update to one line.
            string sSQL = "UPDATE " + sTableNm + " SET CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"CURR_SUPERVISOR_CODE,
                            STATUS = " + dbConn.ParamSyntax + "STATUS " + prmSetColumn + " \r\n" +
                            @"WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";

            // Admin approval ignores the dictionary built above and updates every line sharing
            // Trans_No. CURR_SUPERVISOR_CODE and STATUS come from the EMP_TRANS_FLOW row with the
            // highest LEVEL among all lines of the transaction, the level being cast to a string
            // type via Helper.SqlCast for the current DbSource. REASON is written even when null.
            if (prmClmData.Query.IsAdminApprove)
            {
                prmSetColumn = string.Empty;
                dictionary = new Dictionary<string, object>(){
                    { "TRANS_NO",         cardInfo.Trans_No },
                    { "APPROVED_DATE",    DateTime.Now.ToString("yyyy-MM-dd") },
                    { "REASON",           cardInfo.Reason }
                };
                if(!String.IsNullOrEmpty(cardInfo.Message))
                {
                    dictionary.Add("MESSAGE", cardInfo.Message);
                    prmSetColumn = ",MESSAGE = " + dbConn.ParamSyntax + "MESSAGE ";
                }
                

                sSQL = "UPDATE " + sTableNm + " SET CURR_SUPERVISOR_CODE = \r\n" +
                        "(SELECT TOP 1 SUPERVISOR_CODE FROM EMP_TRANS_FLOW WHERE REC_ID IN(SELECT REC_ID FROM " + sTableNm + " WHERE TRANS_NO=" + dbConn.ParamSyntax + "TRANS_NO) ORDER BY LEVEL DESC)\r\n" +
                        ",STATUS = (SELECT TOP 1 CAST(LEVEL AS " + Helper.SqlCast("SQL_VARCHAR", dbConn.DbSource) + ") FROM EMP_TRANS_FLOW WHERE REC_ID IN(SELECT REC_ID FROM " + sTableNm + " WHERE TRANS_NO=" + dbConn.ParamSyntax + "TRANS_NO) ORDER BY LEVEL DESC)\r\n" +
                        ",CLAIM_APPROVED = " + dbConn.ParamSyntax + "CLAIM_APPROVED,APPROVED_DATE = " + dbConn.ParamSyntax + 
                        "APPROVED_DATE\r\n" +
                        ",REASON = " + dbConn.ParamSyntax + @"REASON " + prmSetColumn + @"
                         WHERE TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO";

                if (cardInfo.IsApproved.HasValue)
                    dictionary.Add("CLAIM_APPROVED", cardInfo.IsApproved.ToDbBoolean().Value);
                else
                    dictionary.Add("CLAIM_APPROVED", null);
                // Both branches return what ExecuteNonQuery reports, so false means the command
                // failed, not that no row matched.
                return dbConn.ExecuteNonQuery(sSQL, false, dictionary);
            }
            else
                return dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Writes MESSAGE of one MEDICAL line when Message is non-empty. When it is empty the
        /// dictionary stays empty and ExecuteNonQuery receives an empty command string, so the
        /// result depends on how DbConnect handles that.
        /// </summary>
        public bool UpdateClaimCardMessage(ref DbConnect dbConn, ClaimCardItem cardInfo, Parameter prmClmData)
        {
            string prmSetColumn = string.Empty;
            var dictionary = new Dictionary<string, object>();

            if (!String.IsNullOrEmpty(cardInfo.Message))
            {
                dictionary.Add("REC_ID", cardInfo.Rec_ID);
                dictionary.Add("MESSAGE", cardInfo.Message);
                prmSetColumn = "UPDATE MEDICAL SET MESSAGE = " + dbConn.ParamSyntax + "MESSAGE \r\n" + 
                               "WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";
            }

            return dbConn.ExecuteNonQuery(prmSetColumn, false, dictionary);
        }

        /// <summary>
        /// Resets lines for resubmission: STATUS takes sStatus, CLAIM_APPROVED is always written as
        /// "0" and APPLY_DATE takes dtApplyDate, in CLM_TRAVEL_TRX or MEDICAL. sRecId is a
        /// comma-separated list whose entries may be wrapped in single quotes.
        /// </summary>
        public bool UpdateResubmitRecord(ref DbConnect dbConn, bool bIsTravelRequest, string sRecId, string sClaimApproved, string sStatus, DateTime dtApplyDate)
        {
            var dictionary = new Dictionary<string, object>(){
                { "STATUS",         sStatus },
                { "CLAIM_APPROVED", "0" },
                { "APPLY_DATE",     dtApplyDate }
            };

            List<string> prmNames = new List<string>();
            string[] recIds = (sRecId ?? string.Empty).Split(',');
            for (int i = 0; i < recIds.Length; i++)
            {
                string sId = recIds[i].Trim();
                // A quoted entry is unwrapped and doubled quotes are undone. Example: "'A1',
                // 'B''2',,C3" gives A1, B'2 and C3; a lone "''" becomes empty and is skipped.
                if (sId.Length >= 2 && sId.StartsWith("'") && sId.EndsWith("'"))
                    sId = sId.Substring(1, sId.Length - 2).Replace("''", "'");
                if (String.IsNullOrEmpty(sId))
                    continue;
                // Names use the count of ids kept so far, so skipped entries leave no gap: the
                // example above yields R0_REC_ID, R1_REC_ID and R2_REC_ID.
                string sPrmName = "R" + prmNames.Count + "_REC_ID";
                dictionary.Add(sPrmName, sId);
                prmNames.Add(dbConn.ParamSyntax + sPrmName);
            }

            string sSQL = @"UPDATE {0} SET STATUS = " + dbConn.ParamSyntax + "STATUS,CLAIM_APPROVED = " + dbConn.ParamSyntax + "CLAIM_APPROVED,APPLY_DATE = " + dbConn.ParamSyntax + "APPLY_DATE WHERE REC_ID IN ({1}) ";
            // A null or all-blank sRecId gives IN (''), which matches only rows whose REC_ID is an
            // empty string.
            sSQL = String.Format(sSQL, bIsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL", prmNames.Count > 0 ? String.Join(",", prmNames) : "''");
            return dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Unlike the three-argument overload, this one always writes Message into MEDICAL, even
        /// when it is null or empty.
        /// </summary>
        public bool UpdateClaimCardMessage(ref DbConnect dbConn, ClaimCardItem cardInfo)
        {
            var dictionary = new Dictionary<string, object>(){
                { "REC_ID",     cardInfo.Rec_ID },
                { "MESSAGE",    cardInfo.Message }
            };
            string sSQL = "UPDATE MEDICAL SET MESSAGE = " + dbConn.ParamSyntax + "MESSAGE WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";

            return dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Creates the approval steps of one claim line in EMP_TRANS_FLOW without removing any
        /// existing ones for that REC_ID. Failures are not reported because the result of
        /// ExecuteNonQuery is dropped.
        /// </summary>
        public void InsertApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, Parameter prmClmData)
        {
            // Template path: copies the employee's EMP_APPROVAL_FLOW rows for the flow group, with
            // category 'CLM' and the new REC_ID. A SUPERVISOR_CODE of 'LVAPPR' becomes the
            // employee's SUPERVISOR_CODE and 'LVAPPR2' their SUPERVISOR_CODE2; any other value is
            // copied as is.
            if (!prmClmData.Query.IsSelfSelectApproval || prmClmData.Query.DtSelfSelectApproverList == null)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                string sSQL = @"INSERT INTO EMP_TRANS_FLOW (CO_ID,CATEGORY,EMP_NO,REC_ID,LEVEL,SUPERVISOR_CODE,STANDIN) ";
                sSQL += @"SELECT CO_ID, 'CLM', EMP_NO," + dbConn.ParamSyntax + @"REC_ID,LEVEL, ";
                sSQL += @"CASE SUPERVISOR_CODE WHEN 'LVAPPR' ";
                sSQL += @"THEN (SELECT SUPERVISOR_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_APPROVAL_FLOW.EMP_NO) ";
                sSQL += @"WHEN 'LVAPPR2' ";
                sSQL += @"THEN (SELECT SUPERVISOR_CODE2 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_APPROVAL_FLOW.EMP_NO) ";
                sSQL += @"ELSE SUPERVISOR_CODE END AS SUPERVISOR_CODE,";
                // STANDIN placeholders are resolved the same way only when leave approvers are
                // enabled; otherwise STANDIN is copied unchanged.
                if (prmClmData.Query.IsEnabledLeaveApprover)
                {
                    sSQL += @"CASE STANDIN WHEN 'LVAPPR' ";
                    sSQL += @"THEN (SELECT SUPERVISOR_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_APPROVAL_FLOW.EMP_NO) ";
                    sSQL += @"WHEN 'LVAPPR2' ";
                    sSQL += @"THEN (SELECT SUPERVISOR_CODE2 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_APPROVAL_FLOW.EMP_NO) ";
                    sSQL += @"ELSE STANDIN END AS STANDIN ";
                }
                else
                    sSQL += @"STANDIN ";
                sSQL += @"FROM EMP_APPROVAL_FLOW ";
                sSQL += @"WHERE EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO and FLOW_GROUP = " + dbConn.ParamSyntax + "FLOW_GROUP";

                // Example: FollowMainRecordFlowGroup "G1" and Flow_Group " G2 " use "G1"; a null
                // or empty override uses "G2". The override is not trimmed.
                string sFlowGroup = !String.IsNullOrEmpty(prmClmData.Query.FollowMainRecordFlowGroup) ? prmClmData.Query.FollowMainRecordFlowGroup : flowInfo.Flow_Group.Trim();

                dictionary.Add("REC_ID", flowInfo.Rec_ID.Trim());
                dictionary.Add("EMP_NO", flowInfo.Emp_No.Trim());
                dictionary.Add("FLOW_GROUP", sFlowGroup);

                dbConn.ExecuteNonQuery(sSQL, false, dictionary);
            }
            else
            {
                // Self-select path: each row of the list becomes one INSERT with an empty CO_ID,
                // all joined by semicolons and sent as one batch. An empty table inserts nothing.
                string sqlQuery = string.Empty;
                DataTable dtSelfSelect = prmClmData.Query.DtSelfSelectApproverList;
                if (dtSelfSelect.Rows.Count > 0)
                {
                    string sEmpNo   = flowInfo.Emp_No.Trim();
                    string sRecId   = flowInfo.Rec_ID.Trim();

                    Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                        { "EMP_NO", sEmpNo },
                        { "REC_ID", sRecId }
                    };
                    int nRow = 0;

                    foreach (DataRow dr in dtSelfSelect.Rows)
                    {
                        // SUPERVISOR is trimmed but STANDIN is not; a DBNull cell turns into an
                        // empty string through ToString.
                        string sSupervisorCode  = dr["SUPERVISOR"].ToString().Trim();
                        string sStandin         = dr["STANDIN"].ToString();
                        int nLevel              = dr["LEVEL"].ToInt();

                        // The R0_, R1_ prefix keeps each row's LEVEL, SUPERVISOR_CODE and STANDIN
                        // distinct in the shared dictionary, while EMP_NO and REC_ID are shared by
                        // all rows.
                        string sPrefix = "R" + nRow + "_";
                        dictionary.Add(sPrefix + "LEVEL", nLevel);
                        dictionary.Add(sPrefix + "SUPERVISOR_CODE", sSupervisorCode);
                        dictionary.Add(sPrefix + "STANDIN", sStandin);
                        nRow++;

                        sqlQuery += @"INSERT INTO EMP_TRANS_FLOW (CO_ID,CATEGORY,EMP_NO,REC_ID,LEVEL,SUPERVISOR_CODE,STANDIN) 
                                  values('','CLM'," + dbConn.ParamSyntax + "EMP_NO," + dbConn.ParamSyntax + "REC_ID," + dbConn.ParamSyntax + sPrefix + "LEVEL," + dbConn.ParamSyntax + sPrefix + "SUPERVISOR_CODE," + dbConn.ParamSyntax + sPrefix + "STANDIN);";
                    }
                    if (!String.IsNullOrEmpty(sqlQuery))
                        dbConn.ExecuteNonQuery(sqlQuery, false, dictionary);
                }
            }
        }

        /// <summary>
        /// Copies a flow step, approval state included, into EMP_TRANS_FLOW under category 'CLM';
        /// CO_ID is not set.
        /// </summary>
        public void InsertExistingApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo)
        {
            string sSQL = @"INSERT INTO EMP_TRANS_FLOW (CATEGORY,EMP_NO,REC_ID,LEVEL,SUPERVISOR_CODE,STANDIN,APPROVER,APPROVED_DATE,APPROVED_HOUR) 
                            VALUES( " + dbConn.ParamSyntax + @"CATEGORY,
                                    " + dbConn.ParamSyntax + @"EMP_NO,
                                    " + dbConn.ParamSyntax + @"REC_ID,
                                    " + dbConn.ParamSyntax + @"LEVEL,
                                    " + dbConn.ParamSyntax + @"SUPERVISOR_CODE,
                                    " + dbConn.ParamSyntax + @"STANDIN,
                                    " + dbConn.ParamSyntax + @"APPROVER,
                                    " + dbConn.ParamSyntax + @"APPROVED_DATE,
                                    " + dbConn.ParamSyntax + @"APPROVED_HOUR)";
            
            Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                { "CATEGORY",           "CLM" },
                { "EMP_NO",             flowInfo.Emp_No.Trim() },
                { "REC_ID",             flowInfo.Rec_ID.Trim() },
                { "LEVEL",              flowInfo.Level },
                { "SUPERVISOR_CODE",    flowInfo.Supervisor_Code },
                { "STANDIN",            flowInfo.StandIn },
                { "APPROVER",           flowInfo.Approver },
                { "APPROVED_DATE",      flowInfo.ApprovalDate != DateTime.MinValue ? (object)flowInfo.ApprovalDate : DBNull.Value },
                { "APPROVED_HOUR",      flowInfo.ApprovedHour > 0 ? (object)flowInfo.ApprovedHour : DBNull.Value }
            };
            dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Records an approval on one step, matched by REC_ID and LEVEL, with today's date as
        /// "yyyy-MM-dd" and the current local hour.
        /// </summary>
        public void UpdateApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, bool bIsAdminApprove)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>(){
                { "APPROVER",       flowInfo.Approver },
                { "APPROVED_DATE",  DateTime.Today.ToString("yyyy-MM-dd") },
                { "APPROVED_HOUR",  DateTime.Now.Hour },
                { "REC_ID",         flowInfo.Rec_ID },
                { "LEVEL",          flowInfo.Level }
            };
            string sSQL = @"UPDATE EMP_TRANS_FLOW SET APPROVER = " + dbConn.ParamSyntax + @"APPROVER,
                    APPROVED_DATE = " + dbConn.ParamSyntax + @"APPROVED_DATE,
                    APPROVED_HOUR = " + dbConn.ParamSyntax + @"APPROVED_HOUR 
                    WHERE REC_ID = " + dbConn.ParamSyntax + @"REC_ID
                    AND LEVEL =" + dbConn.ParamSyntax + "LEVEL";

            // Admin approval instead sets APPROVER to "Admin" and today's date on every step of
            // every MEDICAL line with the given Trans_No, leaving APPROVED_HOUR untouched.
            // GetClaimFlowTable compares APPROVER in upper case against 'ADMIN', so these steps
            // show "Admin" as the approver name.
            if (bIsAdminApprove)
            {
                dictionary = new Dictionary<string, object>(){
                            { "APPROVER",       "Admin" },
                            { "APPROVED_DATE",  DateTime.Now.ToString("yyyy-MM-dd") },
                            { "TRANS_NO",       flowInfo.Trans_No }
                };
                sSQL = @"UPDATE EMP_TRANS_FLOW 
                         SET APPROVER = " + dbConn.ParamSyntax + @"APPROVER,
                         APPROVED_DATE =" + dbConn.ParamSyntax + @"APPROVED_DATE
                         WHERE REC_ID IN (SELECT REC_ID FROM MEDICAL WHERE TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO)";
                dbConn.ExecuteNonQuery(sSQL, false, dictionary);
            }
            else
                dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Clears APPROVER, APPROVED_DATE and APPROVED_HOUR on every step of the line by passing
        /// null for each, so the whole flow reads as unapproved again in GetClaimFlowInfo.
        /// </summary>
        public void ResetApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, bool bIsAdminApprove)
        {
            var dictionary = new Dictionary<string, object>(){
                { "APPROVER",       null },
                { "APPROVED_DATE",  null },
                { "APPROVED_HOUR",  null },
                { "REC_ID",         flowInfo.Rec_ID }
            };
            string sSQL = @"UPDATE EMP_TRANS_FLOW SET APPROVER = " + dbConn.ParamSyntax + @"APPROVER,
                    APPROVED_DATE = " + dbConn.ParamSyntax + @"APPROVED_DATE,
                    APPROVED_HOUR = " + dbConn.ParamSyntax + @"APPROVED_HOUR 
                    WHERE REC_ID = " + dbConn.ParamSyntax + @"REC_ID";
            dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Deletes every step of one line; sRecId is used untrimmed, unlike in the insert methods.
        /// </summary>
        public bool RemoveApprovalFlow(ref DbConnect dbConn, string sRecId)
        {
            var dictionary = new Dictionary<string, object>() { { "REC_ID", sRecId } };
            string sSQL = "DELETE FROM EMP_TRANS_FLOW WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID ";
            return dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Chooses an approval path by amount: the CLM_APP_FLOW_CHILD row of the employee's master
        /// with matching category and claim type whose LIMIT_FROM..LIMIT_TO range holds the total,
        /// both ends inclusive. Example: 1500 with ranges 0–1000 and 1000.01–5000 picks the second.
        /// Returns false and inserts nothing when no path code is found.
        /// </summary>
        public bool InsertLimitApprovalFlow(ref DbConnect dbConn, ClaimFlowItem flowInfo, double dTotalClaimAmount, string sLimitApprovalCatColumnName, string sApprovalCatCode)
        {
            string sEmpNo = flowInfo.Emp_No;
            string sClaimType = flowInfo.Claim_Type;
            var dictionary = new Dictionary<string, object>() { 
                { "EMP_NO",                 sEmpNo },
                { "CLAIM_TYPE",             sClaimType },
                { "LIMIT",                  dTotalClaimAmount },
                { "APP_CATEGORY_CODE",      sApprovalCatCode }
            };
            string sSQL = @"SELECT CHILD.APP_PATH_CODE AS APP_PATH
                            FROM CLM_APP_FLOW_MASTER MASTER
                            INNER JOIN CLM_APP_FLOW_CHILD CHILD ON MASTER.ID = CHILD.MASTER_ID
                            WHERE MASTER.EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO
                            AND APP_CATEGORY_CODE = " + dbConn.ParamSyntax + @"APP_CATEGORY_CODE
                            AND CLAIM_TYPE = " + dbConn.ParamSyntax + @"CLAIM_TYPE
                            AND " + dbConn.ParamSyntax + @"LIMIT BETWEEN CHILD.LIMIT_FROM AND CHILD.LIMIT_TO";

            string sAppPathCode = string.Empty;
            // The result of ExecuteScalar is not checked; the empty starting value of sAppPathCode
            // is what makes a failed or empty lookup return false.
            dbConn.ExecuteScalar(sSQL, false, ref sAppPathCode, dictionary);
            if (!String.IsNullOrEmpty(sAppPathCode))
            {
                // True is returned once a path code exists; whether the insert succeeded is not
                // checked.
                PopulateNewApprovalFlow(ref dbConn, sAppPathCode, sEmpNo, flowInfo.Rec_ID);
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        #region = Private Procedure =

        /// <summary>
        /// Inserts the steps of approval path sAppPathCode for one line, using the SELECT built by
        /// PopulateApprovalSql; the path code is trimmed before use.
        /// </summary>
        public void PopulateNewApprovalFlow(ref DbConnect dbConn, string sAppPathCode, string sEmpNo, string sRecId)
        {
            var dictionary = new Dictionary<string, object>() {
                { "EMP_NO",         sEmpNo },
                { "REC_ID",         sRecId },
                { "APP_PATH_CODE",  sAppPathCode.Trim() }
            };
            string sSQL = @"INSERT INTO EMP_TRANS_FLOW (CO_ID,CATEGORY,EMP_NO,REC_ID,LEVEL,SUPERVISOR_CODE,STANDIN) ";
            sSQL += PopulateApprovalSql(dbConn.ParamSyntax);
            dbConn.ExecuteNonQuery(sSQL, false, dictionary);
        }

        /// <summary>
        /// Builds a parenthesised UNION ALL of ten SELECTs, one per approval level. For level i,
        /// CLM_APP_PATH column LEVELi is joined to CLM_APP_APPROVER, so a level with no matching
        /// approver code produces no row and the inserted levels can have gaps.
        /// </summary>
        private string PopulateApprovalSql(string sParamSyntax)
        {
            string sSQL = "(";
            for (int i = 1; i <= 10; i++)
            {
                // For i = 3 this reads LEVEL3 and STANDIN_LEVEL3 and emits 3 as [LEVEL]. EMP_NO,
                // REC_ID and APP_PATH_CODE recur in all ten blocks under the same names, so one
                // dictionary entry each serves them all.
                string sBlocSql = @" SELECT 'X' AS CO_ID,'CLM' AS CATEGORY," + sParamSyntax + @"EMP_NO AS EMP_NO," + sParamSyntax + @"REC_ID AS REC_ID, " + i + @" AS [LEVEL],APR.EMP_NO AS SUPERVISOR_CODE, 
                            (SELECT EMP_NO FROM CLM_APP_APPROVER SC INNER JOIN CLM_APP_PATH SP ON SC.APPROVER_CODE = STANDIN_LEVEL" + i + @" 
                            WHERE APP_PATH_CODE = " + sParamSyntax + @"APP_PATH_CODE ) AS STANDIN  
                            FROM CLM_APP_PATH 
                            INNER JOIN CLM_APP_APPROVER APR ON APR.APPROVER_CODE = LEVEL" + i + @" 
                            WHERE APP_PATH_CODE = " + sParamSyntax + @"APP_PATH_CODE";
                sSQL += sBlocSql + (i < 10 ? " UNION ALL " : "");
            }
            sSQL += ")";

            return sSQL;
        }

        /// <summary>
        /// Reads the ROUTE_TO_SELF_CATEGORY setting from CLM_APP_FLOW_MISC, which is queried
        /// without a WHERE clause. The value starts at 0, so the answer is false unless
        /// ExecuteScalar writes a positive number.
        /// </summary>
        public bool IsRouteToSelfCategory(ref DbConnect dbConn)
        {
            double nResult = 0;
            dbConn.ExecuteScalar(@"SELECT CASE WHEN ROUTE_TO_SELF_CATEGORY = 1 THEN 1 ELSE 0 END 
                                   FROM CLM_APP_FLOW_MISC", false, ref nResult);
            return nResult > 0;
        }

        /// <summary>
        /// The category of the claim's lines (TRANS_NO). A null result is turned into an empty string.
        /// </summary>
        public string GetCategoryCode(ref DbConnect dbConn, string sTransNo)
        {
            // Several MEDICAL lines can share a TRANS_NO; only the single scalar value
            // ExecuteScalar reports is used, and sTransNo must not be null because it is trimmed.
            string sSQL = @"SELECT TO_CATEGORY FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";
            var dictionary = new Dictionary<string, object>() { { "TRANS_NO", sTransNo.Trim() } };
            string sCategoryCode = string.Empty;
            dbConn.ExecuteScalar(sSQL, false, ref sCategoryCode, dictionary);

            return (sCategoryCode ?? string.Empty).Trim();
        }

        /// <summary>
        /// Returns the trimmed value of column sColName for one employee, or an empty string
        /// without querying when sEmpNo is null or empty. sColName is placed into the SQL as text,
        /// not as a parameter, so it must be an actual column name of EMPLOYEE.
        /// </summary>
        public string GetEmployeeAppCategory(ref DbConnect dbConn, string sColName, string sEmpNo)
        {
            if (!String.IsNullOrEmpty(sEmpNo))
            {
                var dictionary = new Dictionary<string, object>() { 
                    { "EMP_NO", sEmpNo }
                };
                string sSQL = @"SELECT trim({0}) FROM EMPLOYEE 
                                WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                sSQL = String.Format(sSQL, sColName);
                string sResult = string.Empty;
                dbConn.ExecuteScalar(sSQL, false, ref sResult, dictionary);
                return sResult;
            }
            else
                return string.Empty;
        }

        #endregion
    }
}
