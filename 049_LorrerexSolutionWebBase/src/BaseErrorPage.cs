/*
 * Shows the server's last error on first load, either as a short custom message with a logged
 * error number or as a detail table with source, help link, message, type, stack trace and url.
 * Custom mode is chosen by the CustomError config key or by a flag on the session sign-in token.
 * The error number comes from GetErrorNo, which writes an ErrorEntity through ErrorHandler using
 * the session token and the Credential built lazily from it. Known alert texts pass through
 * GetMessage, which lets them override the generic contact-admin text.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Language;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Shared;
using static Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseErrorPage : Page
    {
        protected HtmlForm form1;
        protected HtmlTable tblDetails;
        protected Label lblMessage;
        protected Label lblUrl;
        protected Label lblSource;
        protected Label lblType;
        protected Label lblHelpLink;
        protected Literal ltlErrDetail;
        protected HtmlGenericControl divCustom;
        protected Literal litTitle;
        protected Literal litCustom;
        private CredentialToken _credential;
        /// <summary>
        /// Returns null on any signin.aspx request whatever the session holds, so every token-based
        /// branch below falls back to its no-token behaviour there.
        /// </summary>
        protected SignInToken SignInToken
        {
            get
            {
                if (Request.Url.AbsolutePath.ToLower().Contains("signin.aspx")) return null;
                return ((Session["SignInToken"]) as SignInToken);
            }
            set { System.Web.HttpContext.Current.Session["SignInToken"] = value; }
        }
        protected virtual CredentialToken Credential
        {
            get
            {
                // Built once per page instance and cached in _credential; it reads SignInToken
                // unguarded, so callers must first check that the token is not null, as GetErrorNo
                // does. An empty token language becomes "En".
                return _credential ?? (_credential = new CredentialToken
                {
                    Company = SignInToken.Company,
                    DbType = SignInToken.DbType,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    EmpField = SignInToken.EmpField,
                    Ip = SignInToken.Ip,
                    Location = SignInToken.Location,
                    Period = SignInToken.Period,
                    SolutionName = SignInToken.SolutionName,
                    Language = (!string.IsNullOrEmpty(SignInToken.Language)) ? SignInToken.Language : "En",
                    LoginMethod = SignInToken.LoginMethod,
                    LogDateTime = SignInToken.LogDateTime.ToDateTime(),
                    Module = SignInToken.Module,
                    Role = SignInToken.Role,
                });
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                InitControls();
            }
        }
        private void InitControls()
        {
            Exception ex = Server.GetLastError();

            // With no pending error, for example when the page is opened directly, only
            // placeholder label text is set and neither the custom block nor the detail table is
            // made visible here.
            if (ex == null)
            {
                lblSource.Text = "None";
                lblHelpLink.Text = "-1";
            }
            else
            {
                // The converted exception supplies the displayed message and source, while the
                // original ex is still used for the error number, type check and stack trace.
                Exception except = ex.GetException();

                if (IsCustomError(ex))
                {
                    divCustom.Visible = true;
                    litCustom.Text = GetMessage(except.Message, except.Source, true);

                    // A failure while logging is appended to the message instead of propagating,
                    // so the error page still renders; with no sign-in token the number shown is
                    // -1.
                    try
                    {
                        litCustom.Text += string.Format(" Error No: {0}", GetErrorNo(ex));
                    }
                    catch (Exception exc)
                    {
                        litCustom.Text += " ErrorLog table is not found. => " + exc.Message;
                    }
                }
                else
                {
                    tblDetails.Visible = true;

                    if (except != null)
                    {
                        lblSource.Text = except.Source;
                        lblHelpLink.Text = except.HelpLink;
                        lblMessage.Text = GetMessage(except.Message, except.Source, false);
                    }

                    // The type label is filled only for CustomException; other exceptions leave it
                    // unchanged.
                    if (ex is CustomException) lblType.Text = (ex as CustomException).ExceptionType.ToString();

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(ex.StackTrace);
                    ltlErrDetail.Text = sb.ToString();
                    // The url query value comes straight from the request, so it is HTML-encoded
                    // before display.
                    lblUrl.Text = Server.HtmlEncode(Request.QueryString["url"]);

                    // The last error is cleared only in this detail branch.
                    Server.ClearError();
                }
            }
        }

        private int GetErrorNo(Exception e)
        {
            // Returns -1 without logging when there is no exception or no sign-in token, since the
            // entity and the Credential both need the token.
            if (e == null) return -1;
            if (SignInToken == null) return -1;

            ErrorEntity ErrorEntity = new ErrorEntity()
            {
                Date = DateTime.Now,
                Time = DateTime.Now.ToTime(),
                Url = Request.QueryString["url"],
                Error = e.StackTrace,
                Module = SignInToken.Module,
                LoginId = SignInToken.UserId,
                EmpNo = SignInToken.EmpNo,
                Role = SignInToken.Role,
                Location = SignInToken.Location,
                Ip = SignInToken.Ip,
                Page = Path.GetFileName(Request.Url.AbsolutePath)
            };

            ErrorHandler handler = new ErrorHandler(Credential);
            // The id returned by the insert is what the custom message shows as the error number.
            return handler.InsertReturnId(ErrorEntity);
        }
        protected bool IsCustomError(Exception e)
        {
            // The config key switches custom mode on for everyone; otherwise the session token's
            // own flag decides, which on signin.aspx is never read because the token is null
            // there.
            if (ConfigUtil.Key("CustomError") == "1") return true;
            if (SignInToken != null && SignInToken.CustomError == "1") return true;
            return false;
        }
        protected string GetMessage(string message, string source, bool customError)
        {
            // Custom mode starts from the generic contact-admin alert and detail mode from the raw
            // message; the chain below then shows known messages verbatim in either mode, so in
            // custom mode PageExpired still shows PageExpired rather than the generic text.
            string text = customError ? Alert.ContactAdmin : message;

            if (message == Alert.UserAlreadyLogin) text = Alert.UserAlreadyLogin;
            else if (message == "User Id or password is invalid.") text = "User Id or password is invalid.";
            else if (message == "Duplicate User Id.") text = "Duplicate User Id.";
            else if (message == "You are not authorised to access TIMES applications. Please contact your system administrator.") text = "You are not authorised to access TIMES applications. Please contact your system administrator.";
            else if (message == Alert.PageExpired) text = Alert.PageExpired;
            else if (message == "Login user exceed license count.") text = "Login user exceed license count.";
            else if (message == "Invalid license count.") text = "Invalid license count.";

            else if (message == Alert.UnauthorisedAccess)
            {
                // Replaced only when the exception source is "Link" and the LinkExpiredMessage key
                // is set; otherwise the starting text from above stays.
                if (!string.IsNullOrEmpty(ConfigUtil.Key("LinkExpiredMessage")) && source == "Link") text = ConfigUtil.Key("LinkExpiredMessage");
            }
            else if (message == Alert.MaintenanceMode)
            {
                // Uses the token's StopAppMsg when present, else the raw maintenance message, even
                // in custom mode.
                text = SignInToken != null && !string.IsNullOrEmpty(SignInToken.StopAppMsg) ? SignInToken.StopAppMsg : message;
            }
            return text;
        }
    }
}
