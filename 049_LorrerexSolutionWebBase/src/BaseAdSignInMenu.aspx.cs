/*
 * Builds a sign-in menu page with one encrypted link per company, each pointing to AdSignIn.aspx
 * with that company, the start module and the chosen period. Every load wipes the session and
 * fetches companies by the request's Country and Group. On first load it also fills the year and
 * month pickers. Excluded companies are dropped, and so are companies where the current Windows
 * user is not an admin when AD sign-on is on. GetWinId supplies the account name and isUserAdmin
 * checks it for each company.
 */
namespace Lorrerex.Solution.Web.Base
{
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI;

    using Lorrerex.Data;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Solution.Shared.Core.Entities;
    using Lorrerex.Solution.Shared;
    using Lorrerex.Solution.Shared.Core.Handlers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Tokens;
    using System;
    using Lorrerex.Solution.Shared.Handlers;
    using System.Data;
    using System.Configuration;
    using System.Security.Principal;
    using Lorrerex.Misc;
    using Lorrerex.Web.Misc.Utils;

    public class BaseAdSignInMenu : BasePage2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal litTitle;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Literal litADLink;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;

        protected RequestUtil RequestKeys = new RequestUtil();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Clearing and then abandoning drops any earlier session state, so each visit to this
            // menu starts signed out.
            Session.Clear();
            Session.Abandon();

            if (!IsPostBack)
            {
                // Picks the month item by position: in May, month 5, index 4 is selected.
                ddlMonth.SelectedIndex = DateTime.Now.Month - 1;
                int y = DateTime.Now.Year;
                int ym1 = y - 1;
                int ym2 = y - 2;
                int ym3 = y - 3;
                int yp = DateTime.Now.Year + 1;
                // For current year N the list holds N-3, N-2, N-1, N, plus N+1 when ShowNextYear
                // is "1"; index 3 below always lands on N.
                ddlYear.Items.Clear();
                ddlYear.Items.Add(ym3.ToString());
                ddlYear.Items.Add(ym2.ToString());
                ddlYear.Items.Add(ym1.ToString());
                ddlYear.Items.Add(y.ToString());
                if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "1")
                {
                    ddlYear.Items.Add(yp.ToString());
                }
                ddlYear.SelectedIndex = 3;
            }

            string workType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            CredentialToken credentialToken = new CredentialToken() { IsRoot = true };
            // Runs with a root credential because no company is chosen yet.
            CompanyEntity.Result companyResult = new CompanyHandler(credentialToken).Get(Request["Country"],Request["Group"]);

            string[] exlCompany = null;
            if (ConfigurationManager.AppSettings["ExcludeCompany"] != null)
                exlCompany = ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim().Split(char.Parse(","));

            litADLink.Text = "";
            string modLoc = "";
            if (ConfigurationManager.AppSettings["StartModule"] != null)
                modLoc = ConfigurationManager.AppSettings["StartModule"].ToString().Trim();

            if (companyResult.Companies != null && companyResult.Companies.Count > 0)
            {
                foreach (CompanyEntity.Param cp in companyResult.Companies)
                {
                    // Starts true, so a company is listed unless it is excluded here or fails the
                    // admin check below.
                    bool IsExit = true;

                    if (exlCompany != null)
                    {
                        for (int i = 0; i < exlCompany.Length; i++)
                        {
                            if (exlCompany[i] == cp.Code.ToString().Trim())
                                IsExit = false;
                        }
                    }

                    //system must be user_admin, then proceed
                    if (IsExit)
                    {
                        // Admin filtering applies only when ADSignOn is "1"; otherwise every
                        // company that is not excluded gets a link.
                        if (ConfigUtil.Key("ADSignOn") == "1")
                        {
                            string userLogined = GetWinId();
                            IsExit = isUserAdmin(cp.Code, userLogined);
                        }
                    }

                    if (IsExit)
                    {
                        string getTail = "c=" + cp.Code + "&m=" + modLoc;

                        // The period is the year value followed by the month value. Both are read
                        // on every load, so a postback rebuilds the links with the newly chosen
                        // period before the query is AES-encrypted.
                        getTail = getTail + "&x=" + ddlYear.SelectedValue + ddlMonth.SelectedValue + "&y=E";
                        litADLink.Text = litADLink.Text + "<a href='AdSignIn.aspx?" + EncryptUtil.AesEncrypt(getTail) + "' >[" + cp.Code.ToString().Trim() + "] - " + cp.Name.ToString().Trim() + "</a><br><br>";
                    }

                }
            }

            lblErrMsg.Text = "";
            RequestKeys = RequestKeysUtil.Get(Request.QueryString.ToString());
            if (!string.IsNullOrEmpty(RequestKeys["err"]))
                lblErrMsg.Text = "You have no valid account for this database.";
        }

        private string GetWinId()
        {
            string myIdentifier = User.Identity.Name;
            string userID = User.Identity.Name;
            // Falls back to the process's Windows identity when this is configured or when the
            // request carries no user name.
            if (ConfigUtil.Key("ADSignOnByWindowsIdentity") == "1" || string.IsNullOrEmpty(userID))
            {
                myIdentifier = WindowsIdentity.GetCurrent().Name;
                userID = WindowsIdentity.GetCurrent().Name;
            }
            // Keeps the part after the backslash, so "DOMAIN\jdoe" yields "jdoe"; a name without a
            // backslash is returned whole.
            if (myIdentifier.Contains("\\"))
            {
                string[] myUser = myIdentifier.Split(char.Parse("\\"));
                userID = myUser[1];
            }
            return userID;
        }

        /// <summary>
        /// Returns true when the company has no System user_admin parameter row, because then no
        /// admin restriction applies. It also returns true when the admin table has a row for this
        /// Windows id. Any error while reading the parameter yields false.
        /// </summary>
        private bool isUserAdmin(string company, string userId)
        {
            CredentialToken credentialToken = new CredentialToken() { Company = company };

            //check system is user_admin
            try
            {
                ParamParam paramParam = new ParamParam();
                paramParam.Query.Code = "user_admin";
                paramParam.Query.Module = "System";
                DataTable chkSys = new ParamHandler(credentialToken).Get(paramParam);
                if (chkSys.Rows.Count == 0)
                    return true;
            }
            catch (Exception)
            {
                return false;
            }


            AdminParam adminParam = new AdminParam();
            adminParam.Query.WinId = userId;

            DataTable dtbl = new AdminHandler(credentialToken).Get(adminParam);
            if (dtbl.Rows.Count > 0) return true;
            else return false;
        }

    }
}
