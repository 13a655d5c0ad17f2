/*
 * Builds the frame layout for the site's entry page. Page_Load records an optional application
 * flag in LoginSession. It then takes the main frame URL from the goto query value when IsLocalUrl
 * accepts it. Finally it lets AppSettings override the defaults for the left page, left width,
 * left scroll and top height. The results sit in string fields exposed through public properties,
 * so readers see configured values only after Page_Load has run.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    public class Index : BasePage
    {
        #region 變數

        //左框架網頁
        protected string sLeftFramePage = "LeftNew.aspx";
        //左框架寬度
        protected string sLeftFrameWidth = "240";
        //左框架卷軸
        protected string sLeftFrameScroll = "no";
        //頂端高度
        protected string sTopFrameHeight = "95";

        /// <summary>
        /// Holds the main frame URL; stays empty until Page_Load assigns either the accepted goto
        /// value or the default Main.aspx path.
        /// </summary>
        protected string sMainFrame = string.Empty;

        #endregion

        #region 屬性

        /// <summary>
        /// 左側框架網頁
        /// </summary>
        public string LeftFramePage
        {
            get { return this.sLeftFramePage; }
            set { this.sLeftFramePage = value; }
        }

        /// <summary>
        /// 左側框架寬度
        /// </summary>
        public string LeftFrameWidth
        {
            get { return this.sLeftFrameWidth; }
            set { this.sLeftFrameWidth = value; }
        }

        /// <summary>
        /// 左側框架卷軸有無
        /// </summary>
        public string LeftFrameScroll
        {
            get { return this.sLeftFrameScroll; }
            set { this.sLeftFrameScroll = value; }
        }

        /// <summary>
        /// 頂端高度
        /// </summary>
        public string TopFrameHeight
        {
            get { return this.sTopFrameHeight; }
            set { this.sTopFrameHeight = value; }
        }

        /// <summary>
        /// iframe實際內容
        /// </summary>
        public string MainFrame
        {
            get { return this.sMainFrame; }
            set { this.sMainFrame = value; }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e">物件</param>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            this.Page.Theme = "";
        }
        /// <summary>
        /// 頁面初始程式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            #region - 檢查【應用系統標誌】 -
            // Only a non-empty application value replaces LoginSession.EApplication; an absent or
            // empty one leaves the session value untouched.
            if (!string.IsNullOrEmpty(this.Request.QueryString["application"]))
                Lorrerex.WebUtil.LoginSession.EApplication = this.Request.QueryString["application"];
            #endregion

            #region 左右框架比例
            //接收 QueryString[goto] 作為主框架網頁，未指定時使用 Main.aspx

            string sGoto = string.IsNullOrEmpty(this.Request.QueryString["goto"])
                ? string.Empty
                : ConvertUtil.ConvertObjToStr(this.Request.QueryString["goto"]).Trim().Replace('|', '&');

            // Before this check the goto value is trimmed and has '|' turned into '&', so
            // "Page.aspx?a=1|b=2" becomes "Page.aspx?a=1&b=2". Anything IsLocalUrl rejects,
            // including an empty value, falls back to Main.aspx under the solution name from
            // PathUtil.
            if (IsLocalUrl(sGoto))
                this.MainFrame = sGoto;
            else
                this.MainFrame = "/" + PathUtil.GetSolutionName() + "/Main.aspx";                  
            #endregion



            #region 判斷左側網頁
            // Only the exact value "1" switches to Left.aspx; any other value or a missing key
            // keeps LeftNew.aspx.
            if (ConfigurationManager.AppSettings["LeftFrameOld"] != null && ConfigurationManager.AppSettings["LeftFrameOld"].ToString() == "1")
                this.LeftFramePage = "Left.aspx";//舊左側使用Left.aspx
            #endregion

            #region 判斷左側框架寬度
            // This setting and the two below follow one rule: a missing or empty key keeps the
            // field's default, and any other text is used as is, with no format check.
            if (ConfigurationManager.AppSettings["LeftFrameWidth"] != null && ConfigurationManager.AppSettings["LeftFrameWidth"].ToString() != "")
                this.sLeftFrameWidth = ConfigurationManager.AppSettings["LeftFrameWidth"].ToString();
            #endregion

            #region 判斷左側框架捲軸
            if (ConfigurationManager.AppSettings["LeftFrameScroll"] != null && ConfigurationManager.AppSettings["LeftFrameScroll"].ToString() != "")
                this.sLeftFrameScroll = ConfigurationManager.AppSettings["LeftFrameScroll"].ToString();
            #endregion

            #region 判斷頂端高度
            if (ConfigurationManager.AppSettings["TopFrameHeight"] != null && ConfigurationManager.AppSettings["TopFrameHeight"].ToString() != "")
                this.sTopFrameHeight = ConfigurationManager.AppSettings["TopFrameHeight"].ToString();
            #endregion

        }

        /// <summary>
        /// 判斷網址是否為本站相對路徑
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            // Protocol-relative forms such as "//host/x" and "/\host" are refused, since browsers
            // resolve them against another host.
            if (url.StartsWith("//") || url.StartsWith("/\\"))
                return false;
            foreach (char c in url)
            {
                // Refuses control characters, DEL, both quote kinds, angle brackets and
                // backslashes anywhere in the value.
                if (c < 0x20 || c == 0x7f || c == '"' || c == '\'' || c == '<' || c == '>' || c == '\\')
                    return false;
            }
            int colon = url.IndexOf(':');
            if (colon >= 0)
            {
                int delim = url.IndexOfAny(new char[] { '/', '?', '#' });
                if (delim < 0 || colon < delim)
                    return false;
            }
            return true;
        }
        #endregion
    }
}
