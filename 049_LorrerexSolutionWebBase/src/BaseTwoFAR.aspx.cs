/*
 * Serves the link for a second sign-in factor. "Activate" grants a short access window, and "View"
 * reports whether access has been granted. GetRequestKeys runs first and fills RequestKeys from
 * the query string; if the whole query string is Base64, it is AES-decrypted first and the request
 * is marked as encrypted. Activation runs only for such decrypted requests. It checks the stored
 * link time, then writes a second expiry whose length comes from the company's System sign-in
 * token. View reads that second expiry to pick its message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseTwoFAR : System.Web.UI.Page
    {
        protected RequestUtil RequestKeys = new RequestUtil();
        /// <summary>
        /// Set only by GetRequestKeys after a successful decrypt; it gates Activate.
        /// </summary>
        private bool _isEncryptedRequest;
        private SignInToken _signInToken;
        /// <summary>
        /// Loads the System module token for company "c" once per request and caches it in
        /// _signInToken.
        /// </summary>
        private SignInToken SignInToken
        {
            get
            {
                if (_signInToken != null)
                    return _signInToken;

                var handler = new ParamHandler(new CredentialToken { Company = RequestKeys["c"] });

                var param = new ParamParam { Field = ParamParam.Fields.Token, Query = { Module = "System" } };

                var dt = handler.Get(param);
                _signInToken = dt.ToToken<SignInToken>();

                return _signInToken;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            GetRequestKeys();

            // A plain "trans=Activate" query string leaves _isEncryptedRequest false, so nothing
            // is activated; any other trans value shows nothing.
            if (RequestKeys["trans"] == "Activate" && _isEncryptedRequest)
            {
                Activate();
            }
            else if (RequestKeys["trans"] == "View")
            {
                View();
            }
        }

        private SignInToken GetSignInToken()
        {
            var handler = new ParamHandler(new CredentialToken { Company = RequestKeys["c"] });

            var param = new ParamParam { Field = ParamParam.Fields.Token, Query = { Module = "System" } };

            var dt = handler.Get(param);
            return dt.ToToken<SignInToken>();
        }

        private void Activate()
        {
            // "e" must be present but its value is not read here; "u" is used as the user id.
            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                var username = RequestKeys["u"];
                var company = RequestKeys["c"];

                var credential = new CredentialToken { Company = company, EmpNo = username };
                var handler = new AdminHandler(credential);
                var dt = handler.Get(new AdminParam { Query = { UserId = username } });

                // Starting at DateTime.MinValue makes a missing user or a null LINK_DATETIME count
                // as expired.
                DateTime? linkTime = DateTime.MinValue;
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["LINK_DATETIME"] != DBNull.Value)
                        linkTime = Convert.ToDateTime(dt.Rows[0]["LINK_DATETIME"]);
                }

                if (linkTime > DateTime.Now)
                {
                    var param = new AdminParam { Query = { UserId = username } };
                    var entity = handler.GetEntity(param);

                    // When the token's expiry setting is empty the window is 2 minutes; a setting
                    // of "5" gives now plus 5 minutes.
                    var minutes = string.IsNullOrEmpty(SignInToken.TwoFactorResponseLinkExpiry2) ? 2 : SignInToken.TwoFactorResponseLinkExpiry2.ToInt();
                    var date = DateTime.Now.AddMinutes(minutes);
                    entity.LinkDateTime2 = date;

                    // The new expiry is written to LinkDateTime2, which is the column View reads
                    // as LINK_DATETIME2.
                    handler.Update(entity, false);

                    MsgBox.Prompt(this, string.Format("Access granted to {0} which expired at {1}.", username, date));
                }
                else
                {
                    MsgBox.Prompt(this, "Requested link is expired.");
                }
            }
            else
            {
                MsgBox.Prompt(this, "Requested link is invalid.");
            }
        }

        private void View()
        {
            var username = RequestKeys["u"];
            var company = RequestKeys["c"];

            var credential = new CredentialToken { Company = company, EmpNo = username };
            var handler = new AdminHandler(credential);
            var dt = handler.Get(new AdminParam { Query = { UserId = username } });

            // Null here means no user row or no granted time, which shows the waiting message.
            DateTime? linkTime = null;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["LINK_DATETIME2"] != DBNull.Value)
                    linkTime = Convert.ToDateTime(dt.Rows[0]["LINK_DATETIME2"]);
            }

            // The one-second margin treats a grant that is about to lapse as not granted.
            if (linkTime != null && linkTime > DateTime.Now.AddSeconds(1))
            {
                lblMessage.Text = string.Format("Access has been granted until {0}.", linkTime);
            }
            else
            {
                lblMessage.Text = "Waiting access to be granted...";
            }
        }

        protected void GetRequestKeys()
        {
            var requestParams = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(requestParams))
            {
                // Puts back the Base64 characters '+', '/' and '=' that arrive percent-encoded,
                // only in lowercase form, before the Base64 test.
                requestParams = requestParams.Replace("%2b", "+");
                requestParams = requestParams.Replace("%2f", "/");
                requestParams = requestParams.Replace("%3d", "=");

                if (StrUtil.IsBase64String(requestParams))
                {
                    requestParams = EncryptUtil.AesDecrypt(requestParams);
                    _isEncryptedRequest = true;
                }

                // Each pair is split on '=' and the second part becomes the value.
                var kv = requestParams.Split('&');
                foreach (var key in kv)
                {
                    var k = key.Split('=');
                    RequestKeys[k[0]] = k[1];
                }
            }
        }
    }
}
