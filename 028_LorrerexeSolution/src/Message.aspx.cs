/*
 * Shows a message page whose content comes from a MessageBoxItem stored in session. On first load
 * it sets the icon image, the body text and a row of HTML buttons built by Get_ButtonList.
 * Get_ButtonList also registers a script to focus the default button. Postbacks leave the controls
 * as they were.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

using Lorrerex.WebUtil.MessageBox;


namespace Lorrerex.eSolution
{
    public class Message : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.Image imgIcon;
        protected Label lblMessage;
        protected Label lblButton;

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            this.Page.Theme = "";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //初始化控制項
                this.InitializeControl();
            }
        }

        /// <summary>
        /// 初始化控制項
        /// </summary>
        private void InitializeControl()
        {
            // The key resolves to "Lorrerex.eSolution-MessageValue"; when nothing is stored there,
            // a new MessageBoxItem supplies whatever its constructor sets.
            string sessionName = string.Format("{0}-MessageValue", "Lorrerex.eSolution");           
            MessageBoxItem mbi = new MessageBoxItem();

            if (Session[sessionName] != null)
            {
                //記錄參數
                mbi =  (MessageBoxItem)Session[sessionName];             
            }

            //指定ICON
            this.imgIcon.ImageUrl = "Image/Icon/Message/" + Get_IconType(mbi.IconType);  
            //訊息本體
            this.lblMessage.Text = mbi.Body;
            //指定連結按鈕
            this.lblButton.Text = Get_ButtonList(mbi.ButtonList);
        }

        /// <summary>
        /// 取得訊息圖示之相對位置
        /// </summary>
        /// <param name="iconType">訊息圖示類型列舉</param>
        /// <returns>訊息圖示相對位置</returns>
        public string Get_IconType(IconType iconType)
        {
            // Any IconType other than Ok, Info and Error falls back to info.png, the same file as
            // Info.
            switch(iconType)
            {
                case IconType.Ok://成功              
                    return "ok.png";
                case IconType.Info://資訊
                    return "info.png";               
                case IconType.Error://錯誤               
                    return "error.png";
                default:
                    return "info.png";
            }            
        }

        /// <summary>
        /// 產生指定「開啟網頁鈕」
        /// </summary>
        /// <param name="lstButtonList">開啟網頁清單</param>
        /// <returns></returns>
        public string Get_ButtonList(List<NavigationUrl> lstButtonList)
        {

            //設定跳開按鈕
            string sfocuskeybtnid = string.Empty;

            //建立「開啟網頁按鈕」
            StringBuilder sbrtn = new StringBuilder();
            for (int i = 0; i < lstButtonList.Count; i++)
            {
                // Ids follow list position, so the third button becomes Message_Button2; the focus
                // script looks the button up by this id.
                string btnid = string.Format("Message_Button{0}", i);
                string btnurl = string.Empty;
                // If several buttons are marked default the last one wins, because each match
                // overwrites sfocuskeybtnid.
                if (lstButtonList[i].btnDefaultSelect)
                {
                    sfocuskeybtnid = btnid;
                }
                // HTML entries navigate to the URL after ResolveClientUrl turns it into a client
                // path. JavaScript and VBScript entries put the text after the matching scheme
                // prefix. Any other type leaves btnurl empty, so that button's onClick is blank.
                switch (lstButtonList[i].btnType)
                {
                    case UrlType.HTML:
                        btnurl = string.Format("JavaScript:window.location.href='{0}';", this.ResolveClientUrl(lstButtonList[i].btnUrl));
                        break;
                    case UrlType.JavaScript:
                        btnurl = string.Format("JavaScript:{0}", lstButtonList[i].btnUrl);
                        break;
                    case UrlType.VBScript:
                        btnurl = string.Format("VBScript:{0}", lstButtonList[i].btnUrl);
                        break;
                }
                // The placeholders are out of order: {3} is the id, {0} the onClick script, {1}
                // the caption and {2} the tooltip. Values are inserted as given.
                sbrtn.AppendFormat(@"<input type='button' ID='{3}' class='bts' onClick=""{0}"" value='{1}' title='{2}'> ", 
                    btnurl, lstButtonList[i].btnText, lstButtonList[i].btnHint, btnid);
            }

            // No focus script is registered when no button is marked default.
            if (sfocuskeybtnid != string.Empty)
            {
                // Registering under the key "kk" with this page type means a repeated call in the
                // same request adds no second focus script.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "kk",
                string.Format(@"document.getElementById('{0}').focus();", sfocuskeybtnid),
                true);

            }

            //回傳「開啟網頁按鈕」
            return sbrtn.ToString();
        }
    }
}
