/*
 * Prepares the welcome page on every request within one open connection. It shows the employee
 * greeting and claim news, seeds the primary claim columns once per session, and turns on the
 * travel-request flag for eTravel users.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class Welcome : BasePage
    {
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected Label lblHello;
        protected Literal ltrNews;

        //==============================
        // Initialization
        //==============================

        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();

            InitializationAdapter adapter = new InitializationAdapter();
            NewsAdapter news = new NewsAdapter();

            lblHello.Text = adapter.GetEmpHelloWords(TokenLogin.EmpName, LoginSession.EApplication);
            ltrNews.Text = news.GetClaimNews(ref DbConn);
            // Both setting steps run before CloseDB because InsertDefaultSetting uses DbConn.
            InsertDefaultSetting();

            InitialDefaultSetting();
            CloseDB();
        }

        public void InsertDefaultSetting()
        {
            //To initialize Claim Primary Value into Database, only do once
            if (!EClaimSession.PrimaryColExist)
            {
                InitializationAdapter adapter = new InitializationAdapter();
                // The session flag is set only after a successful insert. When the columns already
                // exist, this query repeats on every load of the page.
                if (!adapter.IsPrimaryColumnsExist(ref DbConn))
                {
                    if (adapter.InsertMedicalPrimaryCol(ref DbConn))
                    {
                        EClaimSession.PrimaryColExist = true;
                    }
                }
            }
        }

        private void InitialDefaultSetting()
        {
            //new requirement of eTravel
            if (
                "eTravel".EqualsIgnoreCase(LoginSession.EApplication)
                )
            {
                // The application name is matched ignoring case, and this flag is only ever set to
                // true here, never cleared.
                EClaimSession.EnabledTravelReqClaim = true;
            }
        }
    }
}
