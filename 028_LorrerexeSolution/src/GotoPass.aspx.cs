/*
 * Runs a sign-on handshake with an external portal, using types from the GoToPass assembly loaded
 * by reflection. A request without the r query value creates a session id, stores it with a
 * five-minute expiry, and redirects to the portal with a query string the assembly builds. A
 * request carrying r is handled as the return trip: the assembly decrypts r into session id, user
 * id and auth type. For the gotopass type, the stored session row must exist and be unexpired
 * before r and the referrer are AES-encrypted and handed to ADLogin.aspx. OpenDb and CloseDb
 * bracket each adapter call on the shared DbConn field.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Security.Cryptography;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    public class GotoPass : System.Web.UI.Page
    {

        #region Declaration

        /// <summary>
        /// Used both as the assembly to load and as the namespace prefix of the types created from
        /// it.
        /// </summary>
        private const string GotoPassAssemblyName = "GoToPass";
        private const string GotoPassUrl = "https://sso-portal.example";
        /// <summary>
        /// Sentinel that the decrypted values are compared against; it is also the text shown to
        /// the user on most failures.
        /// </summary>
        private const string InvalidSessionRequest = "Invalid session request";

        protected HtmlForm form1;
        protected Label lblErrMsg;

        /// <summary>
        /// Constants compared against the authType value decoded from r.
        /// </summary>
        struct AuthType
        {
            public const string GotoPass = "gotopass";
            public const string GotoDirect = "gotodriect";
            public const string Logout = "logout";
        }

        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty or missing r selects the outbound branch that starts a new handshake.
            string r = Request.QueryString["r"];
            // Cleared on every load, in both branches.
            Session["Gotopass_winId"] = "";

            ReflectionUtil assemblyUtil = new ReflectionUtil();

            if (!string.IsNullOrEmpty(r))
            {
                // When the request has no referrer, an empty string is passed on instead.
                string referrer = Request.UrlReferrer == null ? string.Empty : Request.UrlReferrer.ToString();

                object assemblyObject = assemblyUtil.CreateInstance(GotoPassAssemblyName, string.Format("{0}.C_app_getUserData", GotoPassAssemblyName), null);
                if (assemblyObject == null)
                {
                    this.lblErrMsg.Text = "Invalid request[Cannot load GoToPass.dll]";
                    return;
                }

                assemblyUtil.SetInstanceValue(assemblyObject, "r", r);
                assemblyUtil.SetInstanceValue(assemblyObject, "referrer", referrer);
                // Must run after r and referrer are set, because the three properties read next
                // come from this decryption.
                assemblyUtil.InvokeMethod(assemblyObject, "decryption", null);

                string sessionId = ((object)assemblyUtil.GetPropertyValue(assemblyObject, "SessionID")).ToTrimString();
                string userid = ((object)assemblyUtil.GetPropertyValue(assemblyObject, "UserID")).ToTrimString();
                string AuthType = ((object)assemblyUtil.GetPropertyValue(assemblyObject, "authType")).ToTrimString();

                // If any one of the three values equals the sentinel, the request is rejected
                // before the auth type is examined.
                if (sessionId.Equals(InvalidSessionRequest, StringComparison.CurrentCultureIgnoreCase) || userid.Equals(InvalidSessionRequest, StringComparison.CurrentCultureIgnoreCase) || AuthType.Equals(InvalidSessionRequest, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.lblErrMsg.Text = InvalidSessionRequest;
                    return;
                }

                // The local string AuthType hides the nested struct, so the case labels qualify it
                // with the class name.
                switch (AuthType)
                {
                    case GotoPass.AuthType.GotoPass:
                        // An empty user id ends the gotopass case without any message or redirect.
                        if (!string.IsNullOrEmpty(userid))
                        {
                            GotopassAdapter adapter = new GotopassAdapter();
                            GotopassAdapter.Parameter parameter = new GotopassAdapter.Parameter();
                            parameter.Query = new GotopassAdapter.Query();
                            parameter.Query.SessionId = sessionId;

                            OpenDb();
                            // Looks up the row whose session id was stored by the outbound branch
                            // and loads it into the dtGotopass table.
                            bool result = adapter.Open(ref DbConn, "dtGotopass", parameter);
                            CloseDb();

                            if (!result)
                            {
                                this.lblErrMsg.Text = InvalidSessionRequest;
                                return;
                            }

                            // Read from the connection's dataset after CloseDb, so only the first
                            // matching row is used.
                            DataTable dataTable = DbConn.dbDataSet.Tables["dtGotopass"];

                            if (dataTable == null || dataTable.Rows.Count == 0)
                            {
                                this.lblErrMsg.Text = InvalidSessionRequest;
                                return;
                            }

                            // A missing or null expiry and a past expiry give slightly different
                            // messages; the second has a trailing period.
                            DateTime? expiryTime = ((object)dataTable.Rows[0]["EXPIRY_TIME"]).ToNullableDateTime();
                            if (expiryTime == null)
                            {
                                this.lblErrMsg.Text = "Session expired";
                                return;
                            }
                            else
                            {
                                if (((DateTime)expiryTime) < DateTime.Now)
                                {
                                    this.lblErrMsg.Text = "Session expired.";
                                    return;
                                }
                            }

                            AESEncryption aes = new AESEncryption();
                            // The triple bar joins r and the referrer into one payload, so
                            // ADLogin.aspx receives both under the gotopass parameter.
                            string aesString = aes.EncryptString(r + "|||" + referrer);
                            aesString = Server.UrlEncode(aesString);
                            Response.Redirect(string.Format("ADLogin.aspx?gotopass={0}", aesString));
                        }
                        break;

                    case GotoPass.AuthType.GotoDirect:
                        break;

                    case GotoPass.AuthType.Logout:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Outbound branch: the portal query string is built by a different type from the
                // same assembly.
                object assemblyObject = assemblyUtil.CreateInstance(GotoPassAssemblyName, GotoPassAssemblyName + ".C_app_getQueryString", null);

                if (assemblyObject == null)
                {
                    this.lblErrMsg.Text = "Invalid request[Cannot load GoToPass.dll]";
                    return;
                }

                // 13 digits of month-to-millisecond time plus a two-digit random number give a
                // 15-character id, which is also stored as the session row key.
                var dtnow = DateTime.Now.ToString("MMddHHmmssfff") + NextSecureNumber(10, 99);
                assemblyUtil.SetInstanceValue(assemblyObject, "SessionID", dtnow);

                object queryObject = assemblyUtil.InvokeMethod(assemblyObject, "getQueryString", null);
                if (queryObject == null)
                {
                    this.lblErrMsg.Text = "Invalid request";
                    return;
                }

                GotopassAdapter adapter = new GotopassAdapter();
                GotopassItem item = new GotopassItem();

                item.SessionId = dtnow;
                // The portal must return within five minutes, or the expiry check in the r branch
                // rejects the session.
                item.ExpiryTime = DateTime.Now.AddMinutes(5);

                OpenDb();
                // Called with a cutoff 15 minutes in the past; its result is overwritten, so only
                // the insert decides success.
                bool result = adapter.Delete(ref DbConn, DateTime.Now.AddMinutes(-15));
                result = adapter.Insert(ref DbConn, false, item);
                CloseDb();

                if (!result)
                {
                    this.lblErrMsg.Text = "Invalid request.";
                    return;
                }

                // The query object is formatted with its ToString value.
                string GotoPassPath=string.Format("{0}/applogin.aspx?q={1}", GotoPassUrl, queryObject);
                Response.Redirect(GotoPassPath);
            }
        }

        #endregion

        #region Protected Methods

        protected void OpenDb()
        {
            // Recreates the connection object if it was cleared, because the adapters take it by
            // ref.
            if (DbConn == null) DbConn = new DbConnect();

            string[] staticuserid = new string[2] { "<db-user>", "<db-password>" };
            string AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].Trim();
            string _conn_type = ConfigurationManager.AppSettings["ConnectionType"].Trim();
            string _company = ConfigurationManager.AppSettings["DefaultCompany"].Trim();

            // With root D:\Data and company ABC, Database becomes D:\Data\Company\ABC\ABC.add. A
            // missing app setting makes Trim throw.
            DbToken token = new DbToken
            {
                Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim(),
                Database = AdvDBRoot + @"\Company\" + _company + @"\" + _company + ".add",
                User = staticuserid[0],
                Id = staticuserid[1],
                DbSource = DbSource.eSoltuionAdv,
                ParamSyntax = ":"
            };

            DbConn.OpenConnection(token);
        }

        protected void CloseDb()
        {
            if (DbConn != null) DbConn.CloseConnection();
        }

        /// <summary>
        /// Draws four random bytes and reduces them with a modulo, so the result lies from minValue
        /// up to maxValue minus one; (10, 99) yields 10 to 98.
        /// </summary>
        private static int NextSecureNumber(int minValue, int maxValue)
        {
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            uint value = BitConverter.ToUInt32(buffer, 0);
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

        #endregion

        /// <summary>
        /// Shared by OpenDb, CloseDb and every adapter call on the page.
        /// </summary>
        protected DbConnect DbConn = new DbConnect();
    }
}
