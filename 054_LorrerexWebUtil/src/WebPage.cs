/*
 * Static page helpers. PopUp registers a startup script that opens a URL in a fixed-size new
 * browser window, and GetScreenResolution reads the primary display size through the Win32
 * GetSystemMetrics call into a Resolution value. Because that call runs in the server process, it
 * reports the screen of the machine running this code, not the visitor's.
 */
using System.Runtime.InteropServices;
using System.Web.UI;

namespace Lorrerex.WebUtil
{
    public class WebPage
    {
        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(SystemMetric smIndex);

        public WebPage()
        { }

        public static void PopUp(Page WebPage, string sPage)
        {
            System.Text.StringBuilder sbScript = new System.Text.StringBuilder();

            sbScript.Append("<script language='javascript'>");
            sbScript.Append("window.open('" + sPage + "','_blank','height=600,width=800,menubar=no,location=yes,directories=no,channelmode=no,titlebar=no,addressbar=no')");
            sbScript.Append("</script>");

            // Registered under the key "A". ClientScriptManager ignores a second PopUp in the same
            // request, so only one window opens.
            WebPage.ClientScript.RegisterStartupScript(typeof(WebPage), "A", sbScript.ToString());
        }

        public static Resolution GetScreenResolution()
        {
            int iScreenWd = GetSystemMetrics(SystemMetric.SM_CXSCREEN);
            int iScreenHt = GetSystemMetrics(SystemMetric.SM_CYSCREEN);
            Resolution rsltn = new Resolution();
            rsltn.ScreenWidth = iScreenWd;
            rsltn.ScreenHeight = iScreenHt;

            return rsltn;
        }

    }

    public class Resolution
    {
        private int iScreenWidth;
        private int iScreenHeight;

        public int ScreenWidth
        {
            get { return iScreenWidth; }
            set { iScreenWidth = value; }
        }

        public int ScreenHeight
        {
            get { return iScreenHeight; }
            set { iScreenHeight = value; }
        }
    }
}
