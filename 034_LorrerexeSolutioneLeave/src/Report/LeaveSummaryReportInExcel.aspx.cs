/*
 * Renders the leave summary control with Excel mode on. The whole page is rendered into a string
 * first, then App_Themes stylesheet links are removed before the HTML is written to the real
 * output.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web.UI;

namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryReportInExcel : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeaveSummaryControl1.ExportToExcel(true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder builder = new StringBuilder();
            StringWriter sw = new StringWriter(builder);
            HtmlTextWriter htw = new HtmlTextWriter(sw);
            base.Render(htw);
            string html = builder.ToString();
            // Only link tags with exactly this attribute order and this self-closing form are
            // removed, with case ignored. Any other link tag passes through unchanged.
            html = Regex.Replace(html, @"<link href=""[^>]*App_Themes/[^""]*"" type=""text/css"" rel=""stylesheet"" />", "", RegexOptions.IgnoreCase);
            writer.Write(html);
        }
    }
}
