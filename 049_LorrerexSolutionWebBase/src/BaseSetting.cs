/*
 * Backs the user settings page. On first load, each theme button is shown only when its theme
 * folder exists, and the language list is built from the "Language" config key. Choosing a
 * language writes a language cookie and registers a script that reloads the parent window, so the
 * whole frame set picks up the change.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc.Utils;
using System.Web.UI.WebControls;
using Lorrerex.Shared;
using System.IO;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseSetting : BasePage
    {
        #region Control

        protected HtmlForm form1;

        protected Label lblTitle;

        protected HtmlContainerControl trTheme, trLanguage, trSigninHis;

        protected Label lblTheme;
        protected HtmlInputButton btnOrange;
        protected HtmlInputButton btnBlue;
        protected HtmlInputButton btnGreen;
        protected HtmlInputButton btnRed;

        protected Label lblLanguage;
        protected DropDownList ddlLanguage;

        protected Label lblSigninHis;
        protected Label lblLabel;
        protected Button btnViewLocationLog;
        #endregion

        #region Override methods

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        #endregion

        #region Main

        #region Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // The location is recorded on both the credential and the sign-in token.
            Credential.Location = "Setting";
            SignInToken.Location = "Setting";

            if (!IsPostBack)
            {
                InitControls();

                FillDdlLanguage();
            }

        }

        protected void btnViewLocationLog_Click(object sender, EventArgs e)
        {
            Response.Redirect("LogLocation.aspx?", true);
        }

        protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cookie is written before the reload, so the reloaded pages read the new
            // language.
            SetCookieLanguage(ddlLanguage.SelectedValue);

            // The script runs on document ready and reloads window.parent with forced refresh,
            // which reloads the outer frame rather than only this page.
            this.Page.RegisterClientScriptBlock("ToChangeLang",
                        "<script type='text/javascript'> \n" +
                        " $(function () { window.parent.location.reload(true); \n" +
                        " }) </script>");
        }

        #endregion

        #region Methods

        private void InitControls()
        {
            string strPath = Server.MapPath("~/App_Themes/");

            // Each button's visibility follows the existence of its folder under ~/App_Themes/.
            btnOrange.Visible = Directory.Exists(strPath + "OrangeTree");
            btnBlue.Visible = Directory.Exists(strPath + "BlueSea");
            btnGreen.Visible = Directory.Exists(strPath + "GreenLeaf");
            btnRed.Visible = Directory.Exists(strPath + "RedApple");
        }

        private void FillDdlLanguage()
        {
            // When the config key is empty, the list is left as declared in the markup.
            if (!string.IsNullOrEmpty(ConfigUtil.Key("Language")))
            {
                ddlLanguage.Items.Clear();

                // A value such as "En,Zh" yields two codes. Codes are matched exactly as written,
                // and a code missing from Resource.Languages is skipped.
                string[] listLanguages = ConfigUtil.Key("Language").Split(new char[] { ',' });
                foreach (string lang in listLanguages)
                {
                    if (Resource.Languages.ContainsKey(lang))
                    {
                        ddlLanguage.Items.Add(new ListItem(Resource.Languages[lang], lang));
                    }
                    // This check runs after each code is added, so the sign-in language is
                    // selected as soon as it appears in the list.
                    if (ddlLanguage.Items.FindByValue(SignInToken.Language) != null)
                    {
                        ddlLanguage.SelectedValue = SignInToken.Language;
                    }
                }

            }
        }
        #endregion

        #endregion
    }
}
