/*
 * Renders a breadcrumb of application, module and page names into the literal li. Bulletin builds
 * the HTML on first use and caches it in view state, so later postbacks reuse the first title even
 * if ModuleName or PageName change.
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
    public class ucPageNavigation : UserControlBasePage
    {
        protected Literal li;

        public string ModuleName
        {
            get;
            set;
        }

        public string PageName
        {
            get;
            set;
        }

        public string sModuleName
        {
            get;
            set;
        }

        public string sPageName
        {
            get;
            set;
        }

        public String Bulletin
        {
            get
            {
                if (this.ViewState["PageTitle"] != null)
                {
                    return (string)this.ViewState["PageTitle"];
                }
                // Keeps the plain names in sModuleName and sPageName before ModuleName and
                // PageName are overwritten with span-wrapped HTML. The cached return above keeps a
                // second call in the same request from wrapping them again.
                sModuleName = ModuleName;
                sPageName = PageName;
                string sEApplication = "<span class='div_left'>" + LoginSession.EApplication + "</span>";
                ModuleName = "<span class='div_left'>" + ChangeModuleName(ModuleName) + "</span>";
                PageName = "<span class='div_left'>" + PageName + "</span>";

                String PageTitle = @"<div id='PageNavigation' title='PageNavigation' class='page_navigation'>
                                    <div class='img_tag'></div>
                                        <div class='navigation'>
                                            <span class='div_left'>You are in page</span> <div class='img_next div_left'></div>" + sEApplication +
                                  "<div class='img_next div_left'></div>" + ModuleName +
                                                "<div class='img_next div_left'></div>" + PageName + @"</div>
                                    </div>
                                <div class='div_clear'></div>";

                this.ViewState.Add("PageTitle", PageTitle);
                return PageTitle;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            li.Text = Bulletin;
        }

        public String ChangeModuleName(string sModule)
        {
            // For eTravel, matched in any case, every 'Claim' in the module name becomes 'Travel
            // Claim', so 'Claim Entry' becomes 'Travel Claim Entry'. The replacement itself is
            // case-sensitive.
            if (LoginSession.EApplication.Equals("eTravel", StringComparison.CurrentCultureIgnoreCase))
            {
                sModule = sModule.Replace("Claim", "Travel Claim");
            }
            return sModule;
        }
    }
}
