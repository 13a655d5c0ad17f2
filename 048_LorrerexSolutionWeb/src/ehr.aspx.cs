/*
 * Main frame page for a signed-in user: on the first request it fills the header labels and
 * renders the menu HTML into a literal. Postbacks only recreate the handlers.
 */
using System;
using Lorrerex.Solution.Web.Core.Handlers;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;

namespace Lorrerex.Solution.Web
{
    public partial class Indexer : BasePage
    {
        private ModuleHandler _moduleHandler;
        private MenuHandler _menuHandler;

        protected string SolutionName;

        /// <summary>
        /// A new MobileUtil is created on each read, giving "1" for a mobile client and an empty
        /// string otherwise.
        /// </summary>
        public string IsMobile
        {
            get
            {
                var mobile = new MobileUtil();
                return mobile.IsMobile() ? "1" : "";
            }
        }

        public string TabWindow
        {
            get
            {
                return SignInToken.TabWindow;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            _moduleHandler = new ModuleHandler(Credential);
            _menuHandler = new MenuHandler(Credential);
            if (!Page.IsPostBack)
            {
                InitControl();
                // The menu markup comes from MenuHandler.BuildMenu, using the token and the
                // physical path MapPath gives for Menu.
                litMenu.Text = _menuHandler.BuildMenu(SignInToken, MapPath("Menu"));
                IntPassHandler intPassHandler = new IntPassHandler(Credential);
            }
        }

        private void InitControl()
        {
            // Set only on the first request, so it is null on postbacks; eSolution is used when
            // ConfigUtil reports no SolutionName value.
            SolutionName = Lorrerex.Misc.Utils.ConfigUtil.Key("SolutionName") != "" ? System.Configuration.ConfigurationManager.AppSettings["SolutionName"] : "eSolution";
            lblEmpInfo.Text = string.Format("{0} [{1}]", SignInToken.EmpName, SignInToken.EmpNo);
            var companyDisplay = SignInToken.ShowLoginCom == "1" ? " [" + SignInToken.Company + "]" : "";
            lblLoginDateTime.Text = SignInToken.LogDateTime.Trim() + companyDisplay;
            lblLoginPeriod.Text = SignInToken.Year + SignInToken.Month;

            // Tab navigation appears only for non-mobile clients whose token has TabWindow "1".
            if (IsMobile != "1" && TabWindow == "1")
                ulTabWindowNav.Visible = true;
        }
    }
}
