/*
 * Logs claim e-mails in the EMAIL table and reads them back. InsertEmail writes one row with
 * CATEGORY 'CLM', a MAIL_ID built from the current time, and the transaction number in
 * ESCALATOR_SUPERVISOR_CODE. It may also add audit rows to clm_auditrial, copied from MEDICAL. The
 * GetEmail overloads and GetEmailForTravelReminder search by date range and filters, by mail id,
 * or by transaction number. Each returns the table filled into dbConn.dbDataSet, or null when the
 * query fails.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data {
    public class EmailTrackerAdapter : BaseAdapter {
        public class Query {
            public string MailId;

            public Query() {
            }
        }

        public class Parameter {
            public EmailTrackerAdapter.Field Field;
            public EmailTrackerAdapter.GroupBy GroupBy;
            public EmailTrackerAdapter.OrderBy OrderBy;
            public EmailTrackerAdapter.Query Query = new EmailTrackerAdapter.Query();
        }
        /// <summary>
        /// Searches claim mails queued from dtStartDate through dtEndDate, with both ends included.
        /// The dates are sent as yyyy-MM-dd text, the same form InsertEmail stores in QUEUE_ON.
        /// Sender, recipient and transaction number narrow the search only when not blank, and none
        /// may be null, because each is trimmed.
        /// </summary>
        public DataTable GetEmail(ref DbConnect dbConn, DateTime dtStartDate, DateTime dtEndDate, string sMailFrom, string sMailTo, string sTransNo) {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            string sql;
            dictParam.Add("QUEUE_FROM", dtStartDate.ToString("yyyy-MM-dd").Trim());
            dictParam.Add("QUEUE_TO", dtEndDate.ToString("yyyy-MM-dd").Trim());

            sql = "SELECT CATEGORY, MAIL_ID, MAIL_FROM, MAIL_TO, MAIL_SUBJECT, QUEUE_ON, SEND_ON, ESCALATOR_SUPERVISOR_CODE FROM EMAIL " +
                " WHERE (" + dbConn.ParamSyntax + "QUEUE_FROM <= QUEUE_ON) AND (" + dbConn.ParamSyntax + "QUEUE_TO >= QUEUE_ON) ";

            sql += " AND CATEGORY='CLM'";
            if (!String.IsNullOrEmpty(sMailFrom.Trim())) {
                dictParam.Add("MAIL_FROM", sMailFrom.Trim().ToLowerInvariant());
                sql += " AND lower(MAIL_FROM) = " + dbConn.ParamSyntax + "MAIL_FROM ";
            }
            if (!String.IsNullOrEmpty(sMailTo.Trim())) {
                dictParam.Add("MAIL_TO", sMailTo.Trim().ToLowerInvariant());
                sql += " AND lower(MAIL_TO) = " + dbConn.ParamSyntax + "MAIL_TO ";
            }
            if (!String.IsNullOrEmpty(sTransNo.Trim())) {
                // The trailing % makes this a prefix match, so "TR01" finds TR01, TR015 and
                // TR0123.
                dictParam.Add("ESCALATOR_SUPERVISOR_CODE", sTransNo.Trim() + "%");
                sql += " AND ESCALATOR_SUPERVISOR_CODE LIKE " + dbConn.ParamSyntax + "ESCALATOR_SUPERVISOR_CODE ";
            }
            if (!dbConn.OpenTable(sql, false, "dtGetEmail", dictParam)) {
                return null;
            }
            return dbConn.dbDataSet.Tables["dtGetEmail"];
        }

        /// <summary>
        /// A blank mail id drops the WHERE clause and returns every row of EMAIL in any category.
        /// Otherwise it returns the one mail whose MAIL_ID matches exactly.
        /// </summary>
        public DataTable GetEmail(ref DbConnect dbConn, string sMailId) {
            string sWhereClause = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            string sql = "SELECT * FROM EMAIL {0}";

            if (!String.IsNullOrEmpty(sMailId.Trim())) {
                dictParam.Add("MAIL_ID", sMailId);
                sWhereClause += " WHERE MAIL_ID = " + dbConn.ParamSyntax + "MAIL_ID";
            }
            sql = String.Format(sql, sWhereClause);
            if (!dbConn.OpenTable(sql, false, "dtEmail", dictParam)) {
                return null;
            }
            return dbConn.dbDataSet.Tables["dtEmail"];
        }
        public DataTable GetEmailForTravelReminder(ref DbConnect dbConn, string sTransNo) {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("TRANS_NO", sTransNo);
            // Matches the transaction number exactly and sorts by MAIL_ID descending. Since
            // MAIL_ID is the yyMMddHHmmssfff time of InsertEmail, the newest mail comes first.
            string sql = @"SELECT * FROM EMAIL 
                            WHERE ESCALATOR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"TRANS_NO
                            ORDER BY MAIL_ID DESC";
            if (!dbConn.OpenTable(sql, false, "dtEmail", dictParam)) {
                return null;
            }
            return dbConn.dbDataSet.Tables["dtEmail"];
        }
        /// <summary>
        /// Logs a claim e-mail. When EClaimSession.IsValrobex is set, it also writes one audit row
        /// for each MEDICAL row of the transaction. The CC list is stored only when bEnabledEmailCc
        /// is true. SEND_ON is left empty when the mail is not yet sent.
        /// </summary>
        public void InsertEmail(ref DbConnect dbConn, bool bEnabledEmailCc, string sMailFrom, string sMailTo, string sMailSubject, string sBody
                    , string sTransNo, bool bSent, string sCcList) {
            // Fifteen-digit id taken from the current time down to the millisecond. The same value
            // keys the EMAIL row and every audit row written below.
            string emailTracker_id = DateTime.Now.ToString("yyMMddHHmmssfff");

            string sql = "INSERT INTO EMAIL(CATEGORY,MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_SUBJECT,MAIL_BODY,IS_BODY_HTML,QUEUE_ON,MAIL_CC,SEND_ON,ESCALATOR_SUPERVISOR_CODE)" +
                "VALUES(" + dbConn.ParamSyntax + "CATEGORY," + dbConn.ParamSyntax + "MAIL_ID," + dbConn.ParamSyntax + "MAIL_FROM," + dbConn.ParamSyntax + "MAIL_TO," +
                dbConn.ParamSyntax + "MAIL_SUBJECT," + dbConn.ParamSyntax + "MAIL_BODY," + dbConn.ParamSyntax + "IS_BODY_HTML," + dbConn.ParamSyntax + "QUEUE_ON," +
                dbConn.ParamSyntax + "MAIL_CC," + dbConn.ParamSyntax + "SEND_ON," + dbConn.ParamSyntax + "ESCALATOR_SUPERVISOR_CODE)";
            Dictionary<string, object> dictCond = new Dictionary<string, object>() {
							{"CATEGORY", "CLM"},
							{"MAIL_ID", emailTracker_id},
							{"MAIL_FROM", sMailFrom.Trim()},
							{"MAIL_TO", sMailTo.Trim()},
							{"MAIL_SUBJECT", sMailSubject.Trim()},
							{"MAIL_BODY", sBody.Trim()},
							{"IS_BODY_HTML", "Y"},
							{"QUEUE_ON", DateTime.Now.ToString("yyyy-MM-dd")},
							{"MAIL_CC", bEnabledEmailCc ? sCcList:string.Empty},
							{"SEND_ON", bSent ? DateTime.Now.ToString("yyyy-MM-dd") : string.Empty},
                            {"ESCALATOR_SUPERVISOR_CODE", sTransNo.Trim()}
            };
            dbConn.ExecuteNonQuery(sql, false, dictCond);
            if (!EClaimSession.IsValrobex)
                return;
            string _currentUser = Helper.GetCurrentUser().Trim();
            string action = "SUBMIT";
            // The action is read from the subject and is case-sensitive. A subject containing
            // "rejected" gives REJECT even if it also contains "approved", and "approved" alone
            // gives APPROVE. Anything else, including "Rejected", stays SUBMIT.
            if (sMailSubject.Contains("rejected")) action = "REJECT";
            else if (sMailSubject.Contains("approved")) action = "APPROVE";
            // This INSERT ... SELECT writes one audit row per MEDICAL row with this transaction
            // number. Each row carries that MEDICAL row's REC_ID, rate, currency and amount
            // columns beside the shared mail id, action and actor. A transaction with no MEDICAL
            // rows gets no audit row. {0} is replaced by ParamSyntax on the next line.
            string sql1 = "insert into clm_auditrial(mail_id,TRANS_NO,send_on,action,actor,rec_id,EXG_RATE,CURRENCY3,CURRENCY4,CURRENCY5,CURRENCY9,EMPLOYER_AMOUNT,Claim_Amount)  select  {0}AUDIT_MAIL_ID,{0}AUDIT_TRANS_NO,{0}AUDIT_SEND_ON,{0}AUDIT_ACTION,{0}AUDIT_ACTOR,REC_ID,EXG_RATE,CURRENCY3,CURRENCY4,CURRENCY5,CURRENCY9,EMPLOYER_AMOUNT,Claim_Amount from medical WHERE trans_no = {0}COND_TRANS_NO";
            sql1 = string.Format(sql1, dbConn.ParamSyntax);
            Dictionary<string, object> dictAudit = new Dictionary<string, object>() {
                            {"AUDIT_MAIL_ID", emailTracker_id},
                            {"AUDIT_TRANS_NO", sTransNo},
                            {"AUDIT_SEND_ON", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")},
                            {"AUDIT_ACTION", action},
                            {"AUDIT_ACTOR", _currentUser.Trim()},
                            {"COND_TRANS_NO", sTransNo}
            };
            dbConn.ExecuteNonQuery(sql1, false, dictAudit);
        }
    }
}
