/*
 * Exposes a theme value kept in a cookie whose name is the AES-encrypted query string of the
 * request. The theme itself is stored encrypted under the cookie's "s" subkey.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Data;
using Lorrerex.Shared;
using Lorrerex.Misc.Utils;
using System.Resources;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Web.Controls;
using System.Web.Services;

namespace Lorrerex.Solution.Web.Base
{
    public class Baselndex : System.Web.UI.Page
    {

        public string s
        {
            get
            {
                string qs = Request.QueryString.ToString();

                string EnQs = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(qs);

                HttpCookie co = Request.Cookies[EnQs];

                // No matching cookie, or an empty decrypted value, gives an empty string.
                if (co == null) return string.Empty;

                string theme = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(co["s"]);
                return (string.IsNullOrEmpty(theme)) ? "" : theme;
            }
        }
    }

}
