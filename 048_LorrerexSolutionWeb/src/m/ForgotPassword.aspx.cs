/*
 * Handles a forgotten-password request. On the first load it reads the query-string keys, which
 * may be AES-encrypted. If there is no "c" key it hides the form; otherwise it fills the company
 * dropdown. Every request then loads the sign-in token settings for the selected company into the
 * labels. On submit, each listed company is tried in turn: the entered user ID and IC number are
 * validated with retry tracking. On success the user is sent either a time-limited reset link or
 * the password itself.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.Utils;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Notify;

namespace Lorrerex.Solution.Web.m
{
    public class ForgotPassword : Page
    {
        /// <summary>
        /// Set by InitControls on every request that gets past the "c" check. Because Page_Load
        /// runs before the click handler, btnSubmit_Click and Notify read the settings for the
        /// current company.
        /// </summary>
        private SignInToken _token;
        protected HtmlForm form1;
        protected Label lblTitle;
        protected Label lblEmpNo;
        protected TextBox txtUserId;
        protected HiddenField txtEmpNo;
        protected Label lblMsg1;
        protected Label lblIcNo;
        protected TextBox txtIcNo;
        protected HtmlGenericControl trPwdType;
        protected Label lblPwdType;
        protected DropDownList ddlPwdType;
        protected Button btnSubmit;
        protected Label lblResult;
        protected HyperLink lnkSignIn;
        protected HiddenField hidNRIC;
        protected HtmlInputHidden hidLoginIdField;
        protected DropDownList ddlCompany;
        /// <summary>
        /// Filled only by GetRequestKeys, which runs on the first load.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, so a message shows only for the postback that produced it.
            lblResult.Text = "";
            if (!IsPostBack)
            {
                GetRequestKeys();
                // Without a "c" key the page returns before InitControls, so _token stays unset
                // and the form is never shown.
                if (RequestKeys["c"] == null)
                {
                    form1.Visible = false;
                    return;
                }
                LoadDdlCompany();
            }
            // Runs on postbacks too, so _token is reloaded before btnSubmit_Click reads it.
            InitControls();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Companies are tried in dropdown order. The first successful validation sends the
            // notification and stops. Each failure overwrites lblResult, so the message from the
            // last company tried is the one that remains.
            foreach (ListItem item in ddlCompany.Items)
            {
                var company = item.Value;
                // The login field is taken from the "LoginIdField" config key, or "EMP_NO" if that
                // key is empty. A non-empty value in the token overrides both.
                var loginIdField = String.IsNullOrEmpty(ConfigUtil.Key("LoginIdField"))
                    ? "EMP_NO"
                    : ConfigUtil.Key("LoginIdField");
                if (_token != null && !String.IsNullOrEmpty(_token.LoginIdField)) loginIdField = _token.LoginIdField;

                var passwordHandler = new PasswordHandler(new CredentialToken { Company = company });
                passwordHandler.Param.LoginIdField = loginIdField;
                passwordHandler.Param.UserId = txtUserId.Text;
                passwordHandler.Param.IcNo = txtIcNo.Text;
                passwordHandler.Param.Company = company;
                passwordHandler.Param.LoginGraceDate = DateTime.Now.Date;
                passwordHandler.Param.PasswordType = ddlPwdType.SelectedValue;
                var failRetryUtil = new FailRetryUtil(company, ConfigUtil.Key("FailRetryMax"), ConfigUtil.Key("FailRetryInterval"));
                // The retry tracker is looked up by the entered user ID and the client address.
                // Its result is what TryValidate checks.
                var userId = failRetryUtil.Get(txtUserId.Text, Request.ServerVariables["REMOTE_ADDR"]);
                var tryResult = passwordHandler.TryValidate(userId, true);
                if (tryResult.Ok)
                {
                    var result = Notify(passwordHandler.Param);
                    lblResult.Text = result.Success ? "The credential information has been sent to user's registered email."
                             : result.Message;
                    return;
                }
                else
                {
                    //record attempts
                    failRetryUtil.Update(txtUserId.Text, Request.ServerVariables["REMOTE_ADDR"], tryResult.IsLock);

                    lblResult.Text = tryResult.Message;
                }
            }
        }
        protected void GetRequestKeys()
        {
            var queryString = Request.QueryString.ToString();
            if (!String.IsNullOrEmpty(queryString))
            {
                // Turns the encoded '/' and '=' back into the raw characters so the Base64 check
                // and the decryption see the original text. Only the lowercase escapes are
                // replaced.
                queryString = queryString.Replace("%2f", "/");
                queryString = queryString.Replace("%3d", "=");

                if (queryString.IsBase64String())
                    queryString = EncryptUtil.AesDecrypt(queryString);
                // Each "key=value" pair is split on '='. The text before the first '=' becomes the
                // key and the text between the first and second '=' becomes the value.
                var arrKeys = queryString.Split('&');
                foreach (string key in arrKeys)
                {
                    var arrKv = key.Split('=');
                    RequestKeys[arrKv[0]] = arrKv[1];
                }
            }
        }
        private void InitControls()
        {
            // The token depends on ddlCompany.SelectedValue, so on the first load LoadDdlCompany
            // must have filled the dropdown before this runs.
            _token = GetSignInToken();
            if (!String.IsNullOrEmpty(_token.ForgotPwdTitle))
                lblTitle.Text = _token.ForgotPwdTitle;
            if (!String.IsNullOrEmpty(_token.LoginIdField))
                hidLoginIdField.Value = _token.LoginIdField;
            // The label comes from the config key first; a non-empty ForgotPwdEmpNo in the token
            // then takes precedence.
            if (!String.IsNullOrEmpty(ConfigUtil.Key("LoginIdText")))
                lblEmpNo.Text = ConfigUtil.Key("LoginIdText");
            if (!String.IsNullOrEmpty(_token.ForgotPwdEmpNo))
                lblEmpNo.Text = _token.ForgotPwdEmpNo;
            if (!String.IsNullOrEmpty(_token.ForgotPwdMsg))
                lblMsg1.Text = _token.ForgotPwdMsg;
            // The password-type row is shown only when the token's ChangeEPwd is "1".
            if (_token.ChangeEPwd == "1")
                trPwdType.Visible = true;
        }

        private void LoadDdlCompany()
        {
            // When the flag is "1", companies are fetched with a root credential, filtered by the
            // Country and Group request values. A failed fetch shows a prompt and leaves the
            // dropdown unchanged.
            if (ConfigUtil.Key("LoginWithoutSelectCompany") == "1")
            {
                var token1 = new CredentialToken { IsRoot = true };
                CompanyEntity.Result com = new CompanyHandler(token1)
                    .Get(Request["Country"], Request["Group"]);
                if (!com.Success)
                {
                    MsgBox.Prompt(Page, com.ErrMsg);
                }
                else
                {
                    ddlCompany.Items.Clear();
                    if (com.Companies.Count > 0)
                    {
                        ddlCompany.Items.AddRange(com.Companies.Select(m =>
                            new ListItem { Text = m.Name.Trim(), Value = m.Code.Trim() }).ToArray());
                    }
                }
            }
            else
            {
                // Otherwise the dropdown holds only the company named by the "c" key.
                var company = RequestKeys["c"];
                if (!String.IsNullOrEmpty(company))
                {
                    // The text "-HASH-" in the company code stands for "#".
                    company = company.Replace("-HASH-", "#");
                }
                ddlCompany.Items.Add(company);
            }
        }
        private SignInToken GetSignInToken()
        {
            var paramHandler = new ParamHandler(new CredentialToken { Company = ddlCompany.SelectedValue });
            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query = { Module = "System" }
            };
            var dt = paramHandler.Get(param);
            return dt.ToToken<SignInToken>();
        }
        public ResultItem Notify(PasswordEntity.Param param)
        {
            // The config expiry applies only when config ForgotPwd is "2". When the token's
            // ForgotPwd is also "2", its value replaces it. For example, a token
            // ForgotPwdLinkExpiry of "24" makes the saved link time now plus 24 hours. A value of
            // zero or less sends the password instead.
            double linkExpiry = 0;
            if (ConfigUtil.Key("ForgotPwd") == "2" && !String.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkExpiry")))
                linkExpiry = ConfigUtil.Key("ForgotPwdLinkExpiry").ToInt();
            if (_token.ForgotPwd == "2" && !String.IsNullOrEmpty(_token.ForgotPwdLinkExpiry))
                linkExpiry = _token.ForgotPwdLinkExpiry.ToDouble();

            if (linkExpiry > 0)
            {
                // The config link text is used only when the token supplies none.
                if (String.IsNullOrEmpty(_token.ForgotPwdLinkText) && !String.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkText")))
                    _token.ForgotPwdLinkText = ConfigUtil.Key("ForgotPwdLinkText");

                var credentialToken = new CredentialToken
                {
                    Company = param.Company,
                    SolutionName = ConfigUtil.Key("SolutionName"),
                    Language = "En"
                };
                var intPassHandler = new IntPassHandler(credentialToken);
                var result = 1;
                // The link expiry time is stored against the ID typed by the user.
                intPassHandler.Save(new Dictionary<string, object> { { "LINK_DATETIME", DateTime.Now.AddHours(linkExpiry) } },
                    new Dictionary<string, object> { { "ID", txtUserId.Text } });
                if (result > 0)
                {
                    // The link path uses template "Password2" and passes no password.
                    var send2 = new SendP2(credentialToken, 
                        _token);
                    var pitem = new PItem
                    {
                        TemplateId = "Password2",
                        EmpNo = param.EmpNo
                    };
                    return send2.Notify(pitem);
                }
                return new ResultItem { Message = "Unable to save link date time to database." };
            }
            else
            {
                // Without a link expiry, the password from the validated parameters is sent with
                // template "Password". The display text of the selected password type goes along
                // with it.
                var sp = new SendP(
                    new CredentialToken { Company = param.Company, Language = "En" },
                    _token);
                var pitem = new PItem
                {
                    TemplateId = "Password",
                    EmpNo = param.EmpNo,
                    Password = param.Pwd,
                    PasswordType = ddlPwdType.Items[ddlPwdType.SelectedIndex].Text
                };

                return sp.Notify(pitem);
            }
        }
    }
}
