/*
 * Emits the stylesheet and script tags for these pages, each URL rooted at "/" plus the solution
 * name from PathUtil. Render builds the markup in a StringBuilder, stores it as the literal's Text
 * and lets LiteralControl write it out, so the tags appear wherever the control is placed.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave.m.Controls
{
    [ToolboxData("<{0}:StyleSkin runat=server></{0}:StyleSkin>")]
    [ParseChildren(true)]
    public class StyleSkin : LiteralControl
    {
        public StyleSkin()
        {
        }

        /// <summary>
        /// Text is rebuilt on every render and replaces any Text set in markup or code.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            string SolutionName = PathUtil.GetSolutionName();
            // 1024 is only the starting capacity; the builder grows if the tags run longer.
            StringBuilder builder = new StringBuilder(1024);
            builder.AppendLine();
            builder.AppendLine("<link rel=\"stylesheet\" type=\"text/css\" href=\"/" + SolutionName + "/eLeave/m/style/mobi.css\" />");
            builder.AppendLine("<link rel=\"stylesheet\" type=\"text/css\" href=\"/" + SolutionName + "/js/jquerymobile/jquery.mobile.min.css?v=1.0.1\" />");
            builder.AppendLine("<link rel=\"stylesheet\" type=\"text/css\" href=\"/" + SolutionName + "/js/jquerymobile-1.1.0/jquery.mobile.scrollview.css\" />");
            // The jQuery core script comes before the easing and jQuery Mobile scripts that extend
            // it, because browsers run these script tags in document order.
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquery.min.js?v=1.7.1\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquery.easing.1.3.js?v=1.3\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquerymobile/jquery.mobile.min.js?v=1.0.1\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquerymobile-1.1.0/jquery.mobile.scrollview.js\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquerymobile-1.1.0/scrollview.js\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/jquerymobile-1.1.0/toolbar.patch-1.0a4.js\"></script>");
            builder.AppendLine("<script language=\"javascript\" type=\"text/javascript\" src=\"/" + SolutionName + "/js/m/scripts.js\"></script>");
            // Text must be assigned before base.Render, which writes whatever Text holds at that
            // moment.
            this.Text = builder.ToString();
            base.Render(output);
        }
    }
}
