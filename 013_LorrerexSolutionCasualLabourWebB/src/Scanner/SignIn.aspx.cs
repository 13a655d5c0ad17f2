/*
 * Signs a scanner user in from the chosen access, station and card action and the typed company
 * and password. A click first builds the SignInToken and stores it with the module settings,
 * station and card action in session, and only then checks the password. Any failure calls SignOut
 * and shows Failed, while success redirects to the scan page. The lists are filled on the first
 * request only, and a session left open at that point is closed first.
 */
using System;
using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Core;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Scanner.Core;
using BaseHandler = Lorrerex.Solution.CasualLabour.Handlers.BaseHandler;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public partial class BaseSignIn : ScannerBasePage
    {
        #region Protected Overrides Method
        protected override void OnPreInit(EventArgs e)
        {
            // The base page's pre-init, init and load-complete steps run only once a SignInToken
            // is in session, which lets this page load for a user who is not signed in.
            if (Session["SignInToken"] != null)
            {
                base.OnPreInit(e);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Session["SignInToken"] != null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!(Page.IsPostBack))
            {
                InitControls();
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            if (Session["SignInToken"] != null)
            {
                base.OnLoadComplete(e);
            }
        }
        #endregion

        #region Protected Events
        protected void btnSignIn_Click(object sender, EventArgs e)
        {
            // With a session already open the click does nothing.
            if (Session["SignInToken"] == null)
            {
                // An empty company fails at once, before any session entry is written.
                if (!string.IsNullOrEmpty(txtCompany.Text.Trim()))
                {
                    // SignInToken is assigned before Credential is read by BaseHandler and
                    // ValidatePassword below.
                    SignInToken = GetSignInToken();

                    BaseHandler basehandler = new BaseHandler(Credential);

                    try
                    {
                        // These entries are written before the password is checked; every later
                        // failure path calls SignOut.
                        Session.Add("SignInToken", SignInToken);
                        Session.Add("CasualLabourToken", basehandler.CasualLabourToken);
                        Session.Add("Station", ddlStation.SelectedValue);
                        Session.Add("CardAction", ddlCardAction.SelectedValue);
                    }
                    catch
                    {
                        SignOut();
                        lblMessage.Text = "Failed.";
                        return;
                    }
                }
                else
                {
                    SignOut();
                    lblMessage.Text = "Failed.";
                    return;
                }

                bool valid;

                // An exception from the check signs out and is rethrown unchanged.
                try
                {
                    valid = ValidatePassword();
                }
                catch
                {
                    SignOut();
                    throw;
                }

                if (valid)
                {
                    // The path starts from the solution name: /, solution name,
                    // /CasualLabour/Scanner/Scan.aspx.
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/CasualLabour/Scanner/Scan.aspx");
                }
                else
                {
                    SignOut();
                    lblMessage.Text = "Failed.";
                }
            }
        }
        #endregion

        #region Private Method

        private void InitControls()
        {
            // A session still open on the first request is signed out and the page is requested
            // again, so the form is only filled for a fresh sign-in.
            if (Session["SignInToken"] == null)
            {
                FillDdlAccess();
                FillDdlStation();
                FillDdlCardAction();
            }
            else
            {
                SignOut();
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/CasualLabour/Scanner/SignIn.aspx");
            }
        }


        private void FillDdlAccess()
        {
            // Each list binds a key/value collection: Key becomes the item value and Value its
            // text.
            ddlAccess.DataSource = Lorrerex.Solution.Shared.Scanner.Core.Resource.Accesses;
            ddlAccess.DataTextField = "Value";
            ddlAccess.DataValueField = "Key";
            ddlAccess.DataBind();
        }

        private void FillDdlStation()
        {
            ddlStation.DataSource = Lorrerex.Solution.CasualLabour.Core.Resource.Stations;
            ddlStation.DataTextField = "Value";
            ddlStation.DataValueField = "Key";
            ddlStation.DataBind();
        }

        private void FillDdlCardAction()
        {
            ddlCardAction.DataSource = Lorrerex.Solution.CasualLabour.Core.Resource.CardActions;
            ddlCardAction.DataTextField = "Value";
            ddlCardAction.DataValueField = "Key";
            ddlCardAction.DataBind();
        }

        private bool ValidatePassword()
        {
            IntPassParam p = new IntPassParam()
            {
                Query =
                {
                    Company = Credential.Company
                }
            };
            IntPassHandler h = new IntPassHandler(Credential);

            // Only admin and guard set a fixed EmpNo; any other access leaves EmpNo unset in the
            // query.
            switch (ddlAccess.SelectedValue)
            {
                case "admin":
                    p.Query.EmpNo = "SCANNERADMIN";
                    break;
                case "guard":
                    p.Query.EmpNo = "SCANNERGUARD";
                    break;
            }

            // The branch below depends on whether the looked-up entity has an EmpNo.
            var entity = h.GetEntity(p);

            if (string.IsNullOrEmpty(entity.EmpNo))
            {
                switch (ddlAccess.SelectedValue)
                {
                    case "admin":
                        return (!string.IsNullOrEmpty(txtPassword.Text.Trim())) && (EncryptUtil.AesEncrypt(txtPassword.Text.Trim()) == "ENCRYPTED_ADMIN_PASSWORD_PLACEHOLDER");
                    case "guard":
                        return (!string.IsNullOrEmpty(txtPassword.Text.Trim())) && (EncryptUtil.AesEncrypt(txtPassword.Text.Trim()) == "ENCRYPTED_GUARD_PASSWORD_PLACEHOLDER");
                }
            }
            else
            {
                // The trimmed input is encrypted with EncryptUtil.AesEncrypt and compared with the
                // stored Password, so both sides are in encrypted form; an empty password always
                // fails.
                return (!string.IsNullOrEmpty(txtPassword.Text.Trim())) && (EncryptUtil.AesEncrypt(txtPassword.Text.Trim()) == entity.Password);
            }

            // Reached only when the entity has no EmpNo and the access is neither admin nor guard.
            return false;
        }

        protected virtual SignInToken GetSignInToken()
        {
            // LoginId and Role both take the access value, such as admin or guard, and the company
            // is trimmed and upper-cased.
            SignInToken token = new SignInToken()
            {
                LoginId = ddlAccess.SelectedValue,
                Company = txtCompany.Text.Trim().ToUpper(),
                Module = "CasualLabour",
                Role = ddlAccess.SelectedValue,
                SolutionName = PathUtil.GetSolutionName()
            };

            return token;
        }
        #endregion
    }
}
