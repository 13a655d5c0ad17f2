/*
 * Two concrete grids that attach the tinytbl jQuery plugin to the base grid when the header,
 * columns or footer is frozen. The assembly attributes expose the embedded plugin script and
 * stylesheet by resource name. In OnInit each grid links the stylesheet into the page head and
 * registers the script tag, and in OnPreRender it registers the FrozenScript setup code.
 * CustomDataGrid emits both as client script blocks near the top of the form, while
 * CustomDataGrid2 uses startup scripts written at the end of the form.
 */
using System;
using System.Web;

[assembly: System.Web.UI.WebResource("Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js", "text/javascript")]
[assembly: System.Web.UI.WebResource("Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css", "text/css")]

namespace Lorrerex.Web.Controls
{
    public sealed class CustomDataGrid : BaseCustomDataGrid
    {
        protected override void OnPreRender(EventArgs e)
        {
            bool flag = this.FreezeHeader || this.FreezeColumns > 0 || this.FreezeFooter;
            // The key includes ClientID, so each grid on a page gets its own setup script, while a
            // repeated registration under the same type and key is ignored.
            if (flag) this.Page.ClientScript.RegisterClientScriptBlock(typeof(CustomDataGrid), "FreezeGridView" + this.ClientID, FrozenScript(), true);
            base.OnPreRender(e);
        }

        protected override void OnInit(EventArgs e)
        {
            // A frozen footer alone loads the plugin files, and OnPreRender registers the setup
            // script for it too. The freeze flags are read here in OnInit, so they must already be set
            // from markup.
            if (this.FreezeColumns >= 1 || this.FreezeHeader || this.FreezeFooter)
            {
                // The script tag uses a fixed key, so several grids share one plugin include. The
                // stylesheet link is added to Page.Header once per grid, which needs a head
                // element marked runat=server.
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js");
                this.Page.ClientScript.RegisterClientScriptBlock(typeof(CustomDataGrid), "Cdsjquery.ui.tinytbl.js", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");
                string tableCSS = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css");
                var cssLink = new System.Web.UI.LiteralControl(string.Format("<link rel='stylesheet' text='text/css' href='{0}' />", tableCSS));
                this.Page.Header.Controls.Add(cssLink); 
            }
            base.OnInit(e);
        }
    }

    public sealed class CustomDataGrid2 : BaseCustomDataGrid
    {
        /// <summary>
        /// Same steps as CustomDataGrid, but registered as startup scripts, which are written after
        /// the grid's markup at the end of the form.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            bool flag = this.FreezeHeader || this.FreezeColumns > 0 || this.FreezeFooter;
            if (flag) this.Page.ClientScript.RegisterStartupScript(typeof(CustomDataGrid2), "FreezeGridView" + this.ClientID, FrozenScript(), true);
            base.OnPreRender(e);
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.FreezeColumns >= 1 || this.FreezeHeader || this.FreezeFooter)
            {
                string jsURL = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.js");
                this.Page.ClientScript.RegisterStartupScript(typeof(CustomDataGrid2), "Cdsjquery.ui.tinytbl.js", "\n<script src='" + HttpContext.Current.Server.HtmlEncode(jsURL) + "'></script>");
                string tableCSS = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Lorrerex.Web.Controls.js.tinytbl.jquery.ui.tinytbl.css");
                var cssLink = new System.Web.UI.LiteralControl(string.Format("<link rel='stylesheet' text='text/css' href='{0}' />", tableCSS));
                this.Page.Header.Controls.Add(cssLink);
            }
            base.OnInit(e);
        }
    }
}
