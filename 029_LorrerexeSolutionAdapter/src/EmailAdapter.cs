/*
 * Stores and reads email records through a caller-owned DbConnect. Inserts and updates build SQL
 * whose placeholders are column names prefixed with DbConn.ParamSyntax. They fill a dictionary
 * whose keys carry the same prefix, so each key names one placeholder. Failures copy DbConn.ErrMsg
 * into this class's own ErrMsg and return false. A separate lookup reads domain settings from the
 * first E_SETUP2 row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Adapter
{
    public class EmailAdapter
    {
        protected String sErrMsg;
        public String ErrMsg
        {
            get { return this.sErrMsg; }
            set { this.sErrMsg = value; }
        }

        public bool InsertTableEmailProfile(ref Lorrerex.DbUtil.DbConnect DbConn, Boolean bWithTrans,
                        EmailItem itmEmail)
        {
            // Keys must match the placeholders in sSQL exactly; if ParamSyntax were "@", the key
            // "@MAIL_ID" would pair with "@MAIL_ID" in the values list.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add(DbConn.ParamSyntax + "MAIL_ID", itmEmail.MailID);
            dict.Add(DbConn.ParamSyntax + "CATEGORY", itmEmail.Category);
            dict.Add(DbConn.ParamSyntax + "MAIL_FROM", itmEmail.MailFrom);
            dict.Add(DbConn.ParamSyntax + "MAIL_TO", itmEmail.MailTo);
            dict.Add(DbConn.ParamSyntax + "MAIL_CC", itmEmail.MailCC);
            dict.Add(DbConn.ParamSyntax + "MAIL_SUBJECT", itmEmail.MailSubject);
            dict.Add(DbConn.ParamSyntax + "MAIL_BODY", itmEmail.MailBody);
            dict.Add(DbConn.ParamSyntax + "IS_BODY_HTML", itmEmail.IsBodyHtml);
            dict.Add(DbConn.ParamSyntax + "QUEUE_ON", itmEmail.QueueOn);
            dict.Add(DbConn.ParamSyntax + "GROUP_ID", itmEmail.GroupId);
            // SEND_ON is optional: a null or empty SendOn leaves it out of both the parameters and
            // the statement, so the insert supplies no value for that column.
            if (!(string.IsNullOrEmpty(itmEmail.SendOn)))
            {
                dict.Add(DbConn.ParamSyntax + "SEND_ON", itmEmail.SendOn);
            }
            // sendOn and sendOn1 either both stay empty or both gain their piece together, keeping
            // the column list and value list the same length.
            string sendOn = string.Empty;
            string sendOn1 = string.Empty;
            if (!(string.IsNullOrEmpty(itmEmail.SendOn)))
            {
                sendOn = ",SEND_ON";
                sendOn1 = "," + DbConn.ParamSyntax + "SEND_ON";
            }
            string sSQL = "insert into EMAIL ( " +
            "MAIL_ID" +
            ",CATEGORY" +
            ",MAIL_FROM" +
            ",MAIL_TO" +
            ",MAIL_CC" +
            ",MAIL_SUBJECT" +
            ",MAIL_BODY" +
            ",IS_BODY_HTML" +
            ",QUEUE_ON" +
            ",GROUP_ID" + sendOn +

            ") values (" +
            DbConn.ParamSyntax + "MAIL_ID" +
            "," + DbConn.ParamSyntax + "CATEGORY" +
            "," + DbConn.ParamSyntax + "MAIL_FROM" +
            "," + DbConn.ParamSyntax + "MAIL_TO" +
            "," + DbConn.ParamSyntax + "MAIL_CC" +
            "," + DbConn.ParamSyntax + "MAIL_SUBJECT" +
            "," + DbConn.ParamSyntax + "MAIL_BODY" +
            "," + DbConn.ParamSyntax + "IS_BODY_HTML" +
            "," + DbConn.ParamSyntax + "QUEUE_ON" +
            "," + DbConn.ParamSyntax + "GROUP_ID" + sendOn1 + ");";

            Boolean skrip = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dict);
            if (skrip == false) this.ErrMsg = DbConn.ErrMsg;
            return skrip;
        }

        public bool UpdateTableCodeProfile(ref Lorrerex.DbUtil.DbConnect DbConn, Boolean bWithTrans,
                        EmailItem itmEmail)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add(DbConn.ParamSyntax + "MAIL_ID", itmEmail.MailID);
            // Unlike the insert, SendOn is bound here even when null or empty.
            dict.Add(DbConn.ParamSyntax + "SEND_ON", itmEmail.SendOn);

            // Touches only rows whose MAIL_ID equals the item's; an unknown id updates no row.
            string sSQL = " update EMAIL set " +
                " SEND_ON=" + DbConn.ParamSyntax + "SEND_ON" +
                " where " +
                "   MAIL_ID=" + DbConn.ParamSyntax + "MAIL_ID";

            Boolean skrip = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dict);
            if (skrip == false) this.ErrMsg = DbConn.ErrMsg;
            return skrip;
        }

        public bool GetURLDomain(ref Lorrerex.DbUtil.DbConnect DbConn, Boolean bWithTrans, 
            ref String sDomain, ref String sDomain2)
        {
            String sqlQuery = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
            // Loads the query result into DbConn.dbDataSet under the table name E_SETUP2, which
            // the lines below read back.
            bool check = DbConn.OpenTable(sqlQuery, bWithTrans, "E_SETUP2");
            if (check == false)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            // Only the first row is read; with no rows, sDomain and sDomain2 keep the values the
            // caller passed in, and the method still returns true.
            if (DbConn.dbDataSet.Tables["E_SETUP2"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["E_SETUP2"].Rows[0];

                sDomain = dr["DOMAIN"].ToString().Trim();
                sDomain2 = dr["DOMAIN2"].ToString().Trim();
            }
            DbConn.dbDataSet.Tables["E_SETUP2"].Dispose();

            return true;
        }
    }
}
