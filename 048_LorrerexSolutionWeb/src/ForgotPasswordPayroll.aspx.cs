/*
 * Runs the forgot-password request. The company list comes either from every company in the group
 * or from the decrypted "c" key. On submit, the typed ID is validated against each company in
 * turn, and the first match gets a reset record whose LINK_DATETIME is set hours ahead; the email
 * is then sent through SendPPayroll. System-module parameters are read once per request into
 * SignInToken, and where set they override the web.config keys. The dropdown must be filled before
 * SignInToken is first read, because that read fixes which company's parameters are used.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web
{
    public partial class ForgotPasswordPayroll : System.Web.UI.Page
    {
        protected RequestUtil RequestKeys = new RequestUtil();
        private SignInToken _signInToken;

        /// <summary>
        /// Loads the System-module name/value parameters for the selected company on first access
        /// and caches them for the rest of the request, so the company chosen at that moment
        /// applies throughout.
        /// </summary>
        private SignInToken SignInToken
        {
            get
            {
                if (_signInToken != null)
                    return _signInToken;

                var ParamHandler = new ParamHandler(new CredentialToken
                {
                    Company = ddlCompany.SelectedValue
                });

                var ParamParam = new ParamParam
                {
                    Field = ParamParam.Fields.Name | ParamParam.Fields.Value,
                    Query =
                    {
                        Module = "System"
                    }
                };
                var Data = ParamHandler.Get(ParamParam);
                _signInToken = Data.ToToken<SignInToken>();

                return _signInToken;
            }
        }

        /// <summary>
        /// The value is kept in ViewState so it survives postbacks; a missing entry is stored and
        /// returned as an empty string.
        /// </summary>
        private string hidLoginIdField
        {
            get
            {
                if (this.ViewState["hidLoginIdField"] == null)
                    this.ViewState["hidLoginIdField"] = string.Empty;
                return this.ViewState["hidLoginIdField"].ToString();
            }
            set
            {
                this.ViewState["hidLoginIdField"] = value;
            }
        }  

        protected void Page_Load(object sender, EventArgs e)
        {
            lblResult.Text = ""; 
            if (!IsPostBack)
            {
                GetRequestKeys();

                // Without "c" the whole form is hidden and no company list or mail configuration
                // is loaded.
                if (RequestKeys["c"] == null)
                {
                    form1.Visible = false;
                    return;
                }

                LoadDdlCompany();
                CreateMailConfig();
            }
            // Runs on every request, postbacks included, after the dropdown has been filled or
            // restored.
            InitControls();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Companies are tried in list order, and the first one that validates the ID gets the
            // notification before the loop stops. For example, if A fails and B succeeds, B's send
            // result is shown; if all fail, the last failure message stays.
            foreach (ListItem li in ddlCompany.Items)
            {
                string company = li.Value;
                // The login-ID field falls back to EMP_NO when the LoginIdField key is blank.
                string emp_loginField = string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? "EMP_NO" : ConfigUtil.Key("LoginIdField");
                var ISHandler = new PasswordHandler(new CredentialToken
                {
                    Company = company,
                });
                ISHandler.Param.LoginIdField = emp_loginField;
                ISHandler.Param.UserId = txtUserId.Text;
                // The same typed text is supplied as both UserId and IcNo.
                ISHandler.Param.IcNo = txtUserId.Text;
                ISHandler.Param.Company = company;
                ISHandler.Param.LoginGraceDate = DateTime.Now.Date;
                ISHandler.Param.PasswordType = "Primary";
                var handler = ISHandler;

                var result = handler.TryValidateUserId(true);
                if (result.Ok)
                {                
                    var rs = Notify(handler.Param);
                    lblResult.Text = rs.Success ? "The credential information has been sent to user's registered email." : rs.Message;
                    break;
                }
                else
                {
                    lblResult.Text = result.Message;
                }
            }
        }

        protected void GetRequestKeys()
        {
            string reQueryString = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(reQueryString))
            {
                reQueryString = reQueryString.Replace("%2f", "/");
                reQueryString = reQueryString.Replace("%3d", "=");

                // Unlike the change page, text that is not Base64 is still split into pairs, just
                // without decryption.
                if (StrUtil.IsBase64String(reQueryString))
                    reQueryString = EncryptUtil.AesDecrypt(reQueryString);

                string[] KeyValue = reQueryString.Split('&');

                foreach (string ss in KeyValue)
                {
                    string[] KeyStr = ss.Split('=');
                    RequestKeys[KeyStr[0]] = KeyStr[1];
                }
            }
        }

        private void InitControls()
        {
            if (!string.IsNullOrEmpty(SignInToken.LoginIdField))
                this.hidLoginIdField = SignInToken.LoginIdField;

            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdText")))
                lblEmpNo.Text = ConfigUtil.Key("LoginIdText");

            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdEmpNo))
                lblEmpNo.Text = SignInToken.ForgotPwdEmpNo;

            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdMsg))
                lblMsg1.Text = SignInToken.ForgotPwdMsg;
        }

        /// <summary>
        /// With LoginWithoutSelectCompany set to "1", all companies for the request's Country and
        /// Group are loaded under a root token; a failed lookup prompts and leaves the list as it
        /// was. Otherwise the single item is the "c" key with "-HASH-" turned into "#", and
        /// "casual" in any case becomes "#casual".
        /// </summary>
        private void LoadDdlCompany()
        {
            if (ConfigUtil.Key("LoginWithoutSelectCompany") == "1")
            {
                var tokenParam = new CredentialToken
                {
                    IsRoot = true,
                };
                var Company = new CompanyHandler(tokenParam);
                CompanyEntity.Result rs = Company.Get(Request["Country"], Request["Group"]);
                if (!rs.Success)
                {
                    MsgBox.Prompt(this.Page, rs.ErrMsg);
                    return;
                }

                ddlCompany.Items.Clear();
                if (rs.Companies.Count > 0)
                    ddlCompany.Items.AddRange(rs.Companies.Select(m => new ListItem
                    {
                        Text = m.Name.Trim(),
                        Value = m.Code.Trim(),

                    }).ToArray());

            }
            else
            {
                string com = RequestKeys["c"];
                if (!string.IsNullOrEmpty(com))
                {
                    com = com.Replace("-HASH-", "#");
                    if (com.Equals("CASUAL", StringComparison.CurrentCultureIgnoreCase))
                        com = "#" + com;
                }
                ddlCompany.Items.Add(com);
            }
        }

        /// <summary>
        /// Builds the same System-module token as the SignInToken property, but queries again on
        /// every call without caching.
        /// </summary>
        private SignInToken GetSignInToken()
        {
            var ParamHandler = new ParamHandler(new CredentialToken
            {
                Company = ddlCompany.SelectedValue
            });

            var ParamParam = new ParamParam
            {
                Field = ParamParam.Fields.Name | ParamParam.Fields.Value,
                Query =
                    {
                        Module = "System"
                    }
            };
            var dt = ParamHandler.Get(ParamParam);
            return dt.ToToken<SignInToken>();
        }

        /// <summary>
        /// Only notification method "2" is handled, taken from the token or else from config. Blank
        /// link text and expiry on the token are filled from config or from the built-in defaults,
        /// so SendPPayroll receives them. The reset record is saved before the email is sent.
        /// </summary>
        public ResultItem Notify(PasswordEntity.Param param)
        {
            var notifyMethod = ConfigUtil.Key("ForgotPwd");
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwd)) notifyMethod = SignInToken.ForgotPwd;
            if (notifyMethod != "2") return new ResultItem { Message = "Forgot Password method not supported." };

            // Expiry is in hours: 2 by default, then the config key, then the token value. For
            // example, "24" stamps LINK_DATETIME 24 hours from now, and the change page compares
            // against that.
            var expiry = 2.0;
            if (!string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkExpiry"))) expiry = Lorrerex.Misc.Extensions.ToDouble(ConfigUtil.Key("ForgotPwdLinkExpiry"));
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry)) expiry = Lorrerex.Misc.Extensions.ToDouble(SignInToken.ForgotPwdLinkExpiry);

            if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkText) && !string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkText"))) SignInToken.ForgotPwdLinkText = ConfigUtil.Key("ForgotPwdLinkText");
            if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkText)) SignInToken.ForgotPwdLinkText = "Please click here to proceed";
            if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry) && !string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkExpiry"))) SignInToken.ForgotPwdLinkExpiry = ConfigUtil.Key("ForgotPwdLinkExpiry");
            if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry)) SignInToken.ForgotPwdLinkExpiry = "2";
            
            var item = new PItem
            {
                TemplateId = "Password2",
                EmpNo = param.UserId,
            };

            var tokenParam = new CredentialToken
            {
                Company = param.Company,
                SolutionName = ConfigUtil.Key("SolutionName"),
                Language = "En"
            };
            var intPassHandler = new IntPassHandler(tokenParam);
            var entity = new Lorrerex.Solution.Shared.Entities.IntPassEntity
            {
                EmpNo = param.UserId,                
            };
            // The first dictionary sets LINK_DATETIME, and the second carries the typed user ID
            // under "ID".
            intPassHandler.Save2(entity,
                new Dictionary<string, object>
                {
                    { "LINK_DATETIME", DateTime.Now.AddHours(expiry) },
                },
                new Dictionary<string, object>
                {
                    { "ID", txtUserId.Text },
                });

            var notify = new SendPPayroll(tokenParam, SignInToken);
            ResultItem rs = notify.Notify(item);
            return rs;
        }

        /// <summary>
        /// Runs on first load once the dropdown is filled, and loads mail settings for the selected
        /// company through SendPPayroll.
        /// </summary>
        private void CreateMailConfig()
        {
            var token = new CredentialToken { Company = ddlCompany.SelectedValue };
            var notify = new SendPPayroll(token, SignInToken);
            notify.LoadMailConfig();
        }
    }
}
