/*
 * Builds a clickable image whose link target comes from the AES-decrypted query string. When the
 * session holds a sign-in token with mobile app text, that text replaces the label's content.
 */
using System;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc;
using System.Security;
using System.Web.Security;

using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base
{
    public class Apple : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvLink;

        protected System.Web.UI.WebControls.Label lblOpenText;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The whole raw query string is the ciphertext, not a named parameter. Its decrypted
            // value becomes the link target as it is.
            string url = EncryptUtil.AesDecrypt(Request.QueryString.ToString());

            var img = new System.Web.UI.WebControls.HyperLink();
            img.NavigateUrl = url; 
            img.ImageUrl = "Images/TimesMobileApp.png";
            if (Session["SignInToken"] != null)
            {
                var stoken = (SignInToken)Session["SignInToken"];

                if (!string.IsNullOrEmpty(stoken.MobileAppText))
                    lblOpenText.Text = stoken.MobileAppText;
            }

            dvLink.Controls.Add(img);
        }

    }
}
