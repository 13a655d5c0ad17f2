/*
 * Loads SMTP settings from the E_SETUP0 table into this token's SMTP fields, but only while every
 * one of them is still empty. One query fetches the seven 'System' parameters, and each returned
 * row is matched by its trimmed PARAM name so its trimmed VALUE lands in the matching field.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.Misc;


namespace Lorrerex.eSolution.eLeave {
    public partial class ELeaveToken {
        public bool SmtpAuthSyncToLoginToken(ref DbConnect dbConn) {
            // If any single field is non-empty, the load is skipped entirely, the values already
            // held are kept, and true is returned.
            if (string.IsNullOrEmpty(SMTPAuth) && string.IsNullOrEmpty(SMTPAuthID) && string.IsNullOrEmpty(SMTPAuthName) && string.IsNullOrEmpty(SMTPAuthPwd) && string.IsNullOrEmpty(SMTPPort) && string.IsNullOrEmpty(SMTPSSL) && string.IsNullOrEmpty(SMTPType)) {
                DataTable dt = new DataTable();
                string strSql =
                    string.Format(
                        "SELECT * FROM E_SETUP0 WHERE CATEGORY='System' AND PARAM IN ('smtp_auth','smtp_auth_id','smtp_auth_name','smtp_auth_pwd','smtp_port','smtp_ssl','smtp_type')"
                    );
                if (!dbConn.OpenTable(strSql, ref dt)) {
                    // When the query fails, the shared connection is closed and false is returned
                    // with the fields still empty.
                    dbConn.CloseConnection();
                    return false;
                }
                // Parameters missing from the table leave their field unchanged, and if a PARAM
                // appears twice, the later row wins.
                foreach (DataRow dr in dt.Rows) {
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth") SMTPAuth = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_id") SMTPAuthID = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_name") SMTPAuthName = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_pwd") SMTPAuthPwd = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_port") SMTPPort = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_ssl") SMTPSSL = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_type") SMTPType = dr["VALUE"].ToString().Trim();
                }
            }
            return true;
        }
    }
}
