/*
 * Marks one of four footer links as the active tab when the control loads. The tab is chosen by
 * the MenuIndex string, which the hosting page sets before this control's Load event runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eLeave.m.Controls
{
    public partial class Footer : System.Web.UI.UserControl
    {
        /// <summary>
        /// Defaults to "0", so the first tab is marked whenever no page sets an index.
        /// </summary>
        private string sMenuIndex = "0";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any value other than "0" to "3" matches no case and leaves every tab unmarked. The
            // assignment replaces, rather than adds to, any class already set on the link.
            switch (this.MenuIndex)
            {
                case "0":
                    lnkTab0.Attributes["class"] = "ui-btn-active ui-state-persist";
                    break;
                case "1":
                    lnkTab1.Attributes["class"] = "ui-btn-active ui-state-persist";
                    break;
                case "2":
                    lnkTab2.Attributes["class"] = "ui-btn-active ui-state-persist";
                    break;
                case "3":
                    lnkTab3.Attributes["class"] = "ui-btn-active ui-state-persist";
                    break;
            }
        }

        public string MenuIndex
        {
            get { return sMenuIndex; }
            set { sMenuIndex = value; }
        }
    }
}
