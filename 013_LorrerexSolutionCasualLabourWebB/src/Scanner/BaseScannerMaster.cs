/*
 * Master page for the scanner screens. It reads the sign-in token from session, builds a
 * credential from it once per page instance, and fills the header with the access, station and
 * location labels and a menu. Station comes from the "Station" session key. Any failure while
 * filling the labels signs the user out. Sign-out empties and abandons the session, blanks the
 * session cookie and redirects to the sign-in page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseScannerMaster : MasterPage
    {
        #region Controls

        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton btnTitle;
        protected Image imgTitle;
        protected Label lblTitle;
        protected Literal litMenu;
        protected LinkButton btnSignOut;
        protected Label lblAccess;
        protected Label lblStation;
        protected Label lblLocation;
        protected ContentPlaceHolder body;
        protected UpdatePanel pnlRefresh;
        protected Timer tmrRefresh;
        protected ContentPlaceHolder footer;

        #endregion

        #region Private Properties

        /// <summary>
        /// The credential is cached per master-page instance; ASP.NET creates a new instance for
        /// each request, so it is rebuilt from the session on every request.
        /// </summary>
        private CredentialToken _credential;

        #endregion

        #region Public Properties

        protected SignInToken SignInToken
        {
            get
            {
                return Session["SignInToken"] as SignInToken;
            }
            set
            {
                Session["SignInToken"] = value;
            }
        }

        protected virtual CredentialToken Credential
        {
            get
            {
                // A missing token, for example after the session expired, makes every Credential
                // access throw.
                if (SignInToken == null) throw new Exception("Session timeout.");
                // The client IP comes from REMOTE_ADDR on the current request; all other fields
                // are copied from the token.
                var result = _credential ?? (_credential = new CredentialToken
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    EmpField = SignInToken.EmpField,
                    Role = SignInToken.Role,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    DbType = SignInToken.DbType,
                    Ip = Request.ServerVariables["REMOTE_ADDR"],
                    SolutionName = SignInToken.SolutionName,
                    Language = SignInToken.Language
                });

                return result;
            }
        }

        protected string ActiveStation
        {
            get
            {
                return (string)Session["Station"];
            }
        }

        #endregion

        #region Protected Method

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a token nothing in the header is filled.
            if (Session["SignInToken"] != null)
            {
                lblTitle.Text = "CasualLabour Scanner";

                // If any lookup throws, for example because a role or station key is missing from
                // the resource dictionaries, SignOut runs. Its Response.Redirect ends the response
                // by default, so the menu is not built.
                try
                {
                    lblAccess.Text = Shared.Scanner.Core.Resource.Accesses[Credential.Role];
                    lblStation.Text = Resource.Stations[ActiveStation];
                    lblLocation.Text = SignInToken.Location;
                }
                catch
                {
                    SignOut();
                }

                litMenu.Text = new MenuHandler(Credential, MapPath("~/Menu/s"), SignInToken.Boostrap).BuildMenu();
            }
        }

        protected void btnSignOut_Click(object sender, EventArgs e)
        {
            SignOut();
        }

        protected void btnHome_Click(object sender, EventArgs e)
        {
            Response.Redirect(string.Format("/{0}/CasualLabour/Scanner/Scan.aspx", PathUtil.GetSolutionName()));
        }

        #endregion

        #region Private Method

        // Sign Out
        private void SignOut()
        {
            // Clear drops the values and Abandon ends the session. The empty cookie replaces the
            // session id, so the next request starts a new session.
            Session.Clear();
            Session.Abandon();
            Response.Cookies.Add(new HttpCookie("ASP.NET_SessionId", ""));

            Response.Redirect(string.Format("/{0}/CasualLabour/Scanner/SignIn.aspx", PathUtil.GetSolutionName()));
        }

        #endregion
    }
}
