/*
 * Handles forgotten-password requests. On first load it reads the query string, which may be
 * AES-encrypted base64, and fills the company list from it or from the company handler. It then
 * loads mail settings and optionally shows a captcha; every load also applies SignIn parameters to
 * labels, the logo and client-side encryption. On submit it checks the captcha, optionally
 * decrypts the inputs, and validates the user against each listed company in turn, counting
 * failures per user and remote address. On the first success it sends credentials or a reset link
 * by one of three notification methods. SignInToken is cached for the company selected at its
 * first read, so the company list must be filled before anything touches it.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Encryption;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using static Lorrerex.Solution.Shared.Params.ParamParam;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseForgotPassword : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlImage imgLogo;
        protected Label lblHeader;
        protected Label lblTitle;
        protected HtmlContainerControl trUserId;
        protected Label lblEmpNo;
        protected TextBox txtUserId;
        protected HiddenField txtEmpNo;
        protected Label lblMsg1;
        protected HtmlContainerControl trIcNo;
        protected Label lblIcNo;
        protected HtmlInputText txtIcNo;
        protected HtmlContainerControl trPwdType;
        protected Label lblPwdType;
        protected DropDownList ddlPwdType;
        protected Button btnSubmit;
        protected Label lblResult;
        protected HiddenField hidNRIC;
        protected HiddenField hidTrans;
        protected DropDownList ddlCompany;
        protected HtmlContainerControl trCaptcha;
        protected TextBox txtCaptcha;
        protected HtmlImage imgCap;
        /// <summary>
        /// Trimmed value of hidTrans, which Page_Load fills from the "trans" request key on first
        /// load.
        /// </summary>
        private string Trans
        {
            get { return (hidTrans.Value).ToTrim(); }
        }
        private SignInToken _signInToken;
        /// <summary>
        /// Lazily loads the SignIn parameters for whichever company ddlCompany has selected at
        /// first access, then keeps returning that cached object for the rest of the request, even
        /// if the selection changes later.
        /// </summary>
        private SignInToken SignInToken
        {
            get
            {
                if (_signInToken != null)
                    return _signInToken;

                var pHandler = new ParamHandler(new CredentialToken { Company = ddlCompany.SelectedValue });
                var param = new ParamParam
                {
                    Field = Fields.SignIn,
                    Query =
                    {
                        Module = "System"
                    }
                };

                var data = pHandler.Get(param);

                _signInToken = data.ToToken<SignInToken>();
                return _signInToken;
            }
        }
        
        /// <summary>
        /// Kept in ViewState so the login-id field that InitControls takes from SignInToken
        /// survives postbacks; an unset value reads as empty, which btnSubmit_Click treats as "fall
        /// back to config or EMP_NO".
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

        /// <summary>
        /// Expected captcha answer, kept in Session between rendering the image and the postback;
        /// it reads as empty until GetCaptcha stores one, and btnSubmit_Click compares against it
        /// exactly, including case.
        /// </summary>
        private string CaptchaText
        {
            get
            {
                if (Session["CaptchaText"] == null)
                    Session["CaptchaText"] = "";

                return Session["CaptchaText"].ToTrim();
            }
            set { Session["CaptchaText"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so a message from an earlier postback does not linger.
            lblResult.Text = "";
            if (!IsPostBack)
            {
                GetRequestKeys();
                // Without a "c" key the form is hidden and the early return also skips
                // InitControls.
                if (RequestKeys["c"] == null)
                {
                    form1.Visible = false;
                    return;
                }

                if (RequestKeys["m"] != null)
                {
                    // "payslip" preselects the Secondary password type.
                    if (RequestKeys["m"] == "payslip")
                        ddlPwdType.SelectedValue = "Secondary";
                }

                if (!string.IsNullOrEmpty(RequestKeys["trans"]))
                    hidTrans.Value = RequestKeys["trans"].ToTrim();

                // Must precede CreateMailConfig and InitControls, because their first read of
                // SignInToken caches it using ddlCompany.SelectedValue.
                LoadDdlCompany();
                
                CreateMailConfig();

                InitCaptcha();
            }
            // Runs on postbacks too, so labels, logo and the client-click script are reapplied
            // each time.
            InitControls();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The captcha row is only visible when InitCaptcha found Captcha set to "2"; otherwise
            // this whole check is skipped.
            if (trCaptcha.Visible)
            {
                if (string.IsNullOrEmpty(txtCaptcha.Text.Trim()))
                {
                    this.txtUserId.Text = "";
                    this.txtEmpNo.Value = "";
                    this.txtCaptcha.Text = "";
                    this.lblResult.Text = "Please input captcha.";
                    return;
                }

                if (txtCaptcha.Text != CaptchaText)
                {
                    this.txtUserId.Text = "";
                    this.txtEmpNo.Value = "";
                    this.txtCaptcha.Text = "";
                    // A new challenge replaces the failed one so the same image cannot be guessed
                    // at repeatedly.
                    GetCaptcha();
                    this.lblResult.Text = "Invalid captcha input.";
                    return;
                }

                // Also regenerated after a correct answer, so each captcha is accepted once.
                GetCaptcha();
            }

            // When CyptoEncrypt is "1" the client script set in InitControls sends encrypted
            // values, which are decrypted here before use.
            var userId = ConfigUtil.Key("CyptoEncrypt") == "1" ? AESDecrypt.DecryptStringAES(txtUserId.Text.Trim()) : txtUserId.Text.Trim();
            var icNo = ConfigUtil.Key("CyptoEncrypt") == "1" ? AESDecrypt.DecryptStringAES(txtIcNo.Value.Trim()) : txtIcNo.Value.Trim();
            // Each listed company is tried in order; the first that validates ends the loop,
            // otherwise lblResult keeps the failure message from the last company tried.
            foreach (ListItem item in ddlCompany.Items)
            {
                var company = item.Value;
                // Precedence: hidLoginIdField from SignInToken, then the LoginIdField config key,
                // then "EMP_NO".
                var loginIdField = string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? "EMP_NO" : ConfigUtil.Key("LoginIdField");
                if (!string.IsNullOrEmpty(hidLoginIdField)) loginIdField = hidLoginIdField;
                var loginGraceDate = DateTime.Now.Date;
                // SignInToken's value wins over config; for example "3" makes today plus three
                // days, and when both are empty the grace date stays today. SignInToken belongs to
                // the selected company, not to the company being tried.
                var loginGraceDay = !string.IsNullOrEmpty(SignInToken.LoginGraceDay) ? SignInToken.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
                if (!string.IsNullOrEmpty(loginGraceDay))
                    loginGraceDate = loginGraceDate.AddDays(loginGraceDay.ToInt());

                var passHandler = new PasswordHandler(new CredentialToken { Company = company, Language = "En" });
                passHandler.Param.LoginIdField = loginIdField;
                passHandler.Param.UserId = userId;
                passHandler.Param.IcNo = icNo;
                passHandler.Param.Company = company;
                passHandler.Param.LoginGraceDate = loginGraceDate;
                passHandler.Param.PasswordType = ddlPwdType.SelectedValue;

                var failRetry = new FailRetryUtil(
                    company,
                    ConfigUtil.Key("FailRetryMax"),
                    ConfigUtil.Key("FailRetryInterval")
                    );

                // Locks are tracked per user id together with the client's remote address, and a
                // lock stops the whole request at once.
                if (failRetry.IsLock(userId, this.Request.ServerVariables["REMOTE_ADDR"]))
                {
                    lblResult.Text = "User Id has been locked, please contact administrator.";
                    return;
                }


                // Whatever FailRetryUtil has stored for this user and address is passed as the
                // first argument to TryValidate.
                var email = failRetry.Get(userId, Request.ServerVariables["REMOTE_ADDR"]);

                var parms = passHandler.TryValidate(email, true);
                if (parms.Ok)
                {
                    // The failure record is cleared before notifying, so a later mail failure does
                    // not count as a failed attempt.
                    failRetry.Remove(userId, Request.ServerVariables["REMOTE_ADDR"]);

                    var result = Notify(passHandler.Param);
                    if (result.Ok == false)
                    {
                        string nDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                        lblResult.Text = "Email Failure. Please contact Administrator for assistance. " + result.Message;
                        string errMsg = nDateTime + ": " + result.Message;
                    }
                    else
                    {
                        lblResult.Text = (result.Success ? "The credential information has been sent to user's registered email." : result.Message);
                    }

                    break;
                }

                // A failed validation updates the failure record, passing on whether the handler
                // says the account should now be locked.
                failRetry.Update(userId, Request.ServerVariables["REMOTE_ADDR"], parms.IsLock);
                lblResult.Text = parms.Message;
            }

            // Inputs are wiped after each submission that reaches this point, whatever the
            // outcome.
            this.txtUserId.Text = "";
            this.txtEmpNo.Value = "";
            if (trCaptcha.Visible) this.txtCaptcha.Text = "";
        }

        protected RequestUtil RequestKeys = new RequestUtil();

        /// <summary>
        /// Lowercase escapes of "/" and "=" are restored first, since Replace is case-sensitive; a
        /// base64 string is then AES-decrypted. The result is split into pairs, so
        /// "c=ABC&amp;m=payslip" yields c as ABC and m as payslip.
        /// </summary>
        protected void GetRequestKeys()
        {
            string queryStr = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(queryStr))
            {
                queryStr = queryStr.Replace("%2f", "/");
                queryStr = queryStr.Replace("%3d", "=");
                if (StrUtil.IsBase64String(queryStr))
                    queryStr = EncryptUtil.AesDecrypt(queryStr);
                var strArr = queryStr.Split(new char[] { '&' });
                foreach (var arr in strArr)
                {
                    var paraArr = arr.Split(new char[] { '=' });
                    RequestKeys[paraArr[0]] = paraArr[1];
                }
            }
        }

        private void InitControls()
        {
            // SignIn values override config: ForgotPwdEmpNo replaces the LoginIdText label, and
            // "dob" relabels the IC field.
            if (!string.IsNullOrEmpty(SignInToken.LoginIdField)) hidLoginIdField = SignInToken.LoginIdField;

            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdText"))) lblEmpNo.Text = ConfigUtil.Key("LoginIdText");
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdEmpNo)) lblEmpNo.Text = SignInToken.ForgotPwdEmpNo;
            if (SignInToken.DefaultPwd == "dob") lblIcNo.Text = "DOB (YYYYMMDD)";
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdMsg))
                lblMsg1.Text = SignInToken.ForgotPwdMsg;
            if (SignInToken.ChangeEPwd == "1") trPwdType.Visible = true;

            // Without a configured title, one is built from the two labels without colons; labels
            // "Emp No:" and "IC No:" give "Please enter your Emp No and IC No then follow by
            // Submit button."
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdTitle)) lblTitle.Text = SignInToken.ForgotPwdTitle;
            else lblTitle.Text = string.Format("Please enter your {0} and {1} then follow by Submit button.",
                lblEmpNo.Text.Replace(":", ""), lblIcNo.Text.Replace(":", ""));

            // "ByCompany" uses Images/<company code>.gif when that file exists; any other
            // non-empty value leaves the logo unchanged, and an empty key falls back to
            // Images/logo.gif if present.
            var loginPageLogoImage = ConfigUtil.Key("LoginPageLogoImage");
            if (!string.IsNullOrEmpty(loginPageLogoImage))
            {
                if (loginPageLogoImage == "ByCompany")
                {
                    var imgComSrc = string.Format("Images/{0}.gif", ddlCompany.SelectedValue);
                    if (File.Exists(Server.MapPath(imgComSrc)))
                        imgLogo.Src = imgComSrc;
                }
            }
            else
            {
                var imgSrc = "Images/logo.gif";
                if (File.Exists(Server.MapPath(imgSrc)))
                    imgLogo.Src = imgSrc;
            }

            // The client function receives both field ids and its return value decides whether the
            // postback happens.
            if (ConfigUtil.Key("CyptoEncrypt") == "1")
                btnSubmit.OnClientClick = "return SubmitForm('" + txtUserId.ClientID + "','" + txtIcNo.ClientID + "')";
        }

        private void InitCaptcha()
        {
            if (ConfigUtil.Key("Captcha") == "2")
            {
                this.txtCaptcha.Text = "";
                this.trCaptcha.Visible = true;
                GetCaptcha();
            }
        }

        /// <summary>
        /// Item1 is the answer stored in Session; Item2's bytes become an inline PNG data URI, so
        /// the image needs no separate request.
        /// </summary>
        private void GetCaptcha()
        {
            var item = new ImageUtil().GenerateCaptcha();
            CaptchaText = item.Item1;

            var image = Convert.ToBase64String(item.Item2.ToArray());
            imgCap.Attributes.Add("src", "data:image/png;base64, " + image);
        }

        /// <summary>
        /// In the LoginWithoutSelectCompany mode the list comes from a root-level company lookup
        /// filtered by the Country and Group request values; on lookup failure an error prompt is
        /// shown and the list is left untouched.
        /// </summary>
        private void LoadDdlCompany()
        {
            if (ConfigUtil.Key("LoginWithoutSelectCompany") == "1")
            {
                var token = new CredentialToken { IsRoot = true };
                var cResult = new CompanyHandler(token).Get(Request["Country"], Request["Group"]);
                if (!cResult.Success)
                {
                    MsgBox.Prompt(this.Page, cResult.ErrMsg, PromptTypes.Error);
                    return;
                }

                ddlCompany.Items.Clear();
                if (cResult.Companies.Count > 0)
                {
                    ddlCompany.Items.AddRange(
                        cResult.Companies.Select(m => new ListItem
                        {
                            Text = m.Name.Trim(),
                            Value = m.Code.Trim()
                        }).ToArray()
                        );
                }
            }
            else
            {
                var company = RequestKeys["c"];
                if (!string.IsNullOrEmpty(company))
                {
                    // "#" cannot travel literally in a URL query, so it arrives encoded as
                    // "-HASH-" and is restored here; the added item uses the same string as text
                    // and value.
                    company = company.Replace("-HASH-", "#");
                }
                ddlCompany.Items.Add(company);
            }
        }
        /// <summary>
        /// Performs the same lookup as the SignInToken property but fetches fresh each time without
        /// caching.
        /// </summary>
        private SignInToken GetSignInToken()
        {
            var pHandler = new ParamHandler(new CredentialToken { Company = ddlCompany.SelectedValue });
            var param = new ParamParam
            {
                Field = Fields.SignIn,
                Query =
                        {
                            Module = "System"
                        }
            };

            var data = pHandler.Get(param);

            return data.ToToken<SignInToken>();
        }
        /// <summary>
        /// The ForgotPwd setting, with SignInToken overriding config, picks the method. Link expiry
        /// defaults to 2 hours, then takes config, then SignInToken.
        /// </summary>
        public ResultItem Notify(PasswordEntity.Param param)
        {
            var forgotPwd = ConfigUtil.Key("ForgotPwd");
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwd)) forgotPwd = SignInToken.ForgotPwd;
            var forgotPwdLinkExpiry = 2.0;
            if (!string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkExpiry"))) forgotPwdLinkExpiry = ConfigUtil.Key("ForgotPwdLinkExpiry").ToDouble();
            if (!string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry)) forgotPwdLinkExpiry = SignInToken.ForgotPwdLinkExpiry.ToDouble();

            // This branch generates a temporary password and sends Temp2 for the Secondary type,
            // otherwise Temp, together with the type's display text.
            if (forgotPwd == "3")
            {
                var token = new CredentialToken { Company = param.Company, Language = "En" };
                var pHandler = new PasswordHandler(token);
                pHandler.Param.PasswordType = ddlPwdType.SelectedValue;
                var pass = pHandler.TempPwd(param.Company, param.UserId);
                var password = ddlPwdType.SelectedValue == "Secondary" ? pass.Temp2 : pass.Temp;

                var send = new SendP3(token, SignInToken);
                var item = new PItem
                {
                    TemplateId = "Password3",
                    EmpNo = param.EmpNo,
                    Password = password,
                    PasswordType = ddlPwdType.Items[ddlPwdType.SelectedIndex].Text
                };
                var result = send.Notify(item);
                return result;
            }
            else if (forgotPwd == "2")
            {
                // Defaults are written into the cached SignInToken so SendP2, which receives that
                // object, sees the link text and expiry.
                if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkText) && !string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkText"))) SignInToken.ForgotPwdLinkText = ConfigUtil.Key("ForgotPwdLinkText");
                if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkText)) SignInToken.ForgotPwdLinkText = "Please click here to proceed";
                if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry) && !string.IsNullOrEmpty(ConfigUtil.Key("ForgotPwdLinkExpiry"))) SignInToken.ForgotPwdLinkExpiry = ConfigUtil.Key("ForgotPwdLinkExpiry");
                if (string.IsNullOrEmpty(SignInToken.ForgotPwdLinkExpiry)) SignInToken.ForgotPwdLinkExpiry = "2";

                // Re-derived from the textbox, which still holds the input because btnSubmit_Click
                // clears it only after Notify returns.
                var userId = ConfigUtil.Key("CyptoEncrypt") == "1" ? AESDecrypt.DecryptStringAES(txtUserId.Text.Trim()) : txtUserId.Text.Trim();
                var token = new CredentialToken
                {
                    Company = param.Company,
                    SolutionName = ConfigUtil.Key("SolutionName"),
                    Language = "En"
                };
                var handler = new IntPassHandler(token);
                var result = 1;
                // Stores the link's expiry time on the user's row; for example a request at 14:00
                // with expiry 2 gives 16:00.
                handler.Save(new Dictionary<string, object> { { "LINK_DATETIME", DateTime.Now.AddHours(forgotPwdLinkExpiry) } }, new Dictionary<string, object> { { "ID", userId } });
                if (result > 0)
                {
                    var send = new SendP2(token, SignInToken);
                    var item = new PItem
                    {
                        TemplateId = "Password2",
                        EmpNo = param.EmpNo,
                        PasswordType = ddlPwdType.Items[ddlPwdType.SelectedIndex].Value
                    };
                    var rst = send.Notify(item);
                    return rst;
                }
                else return new ResultItem { Message = "Unable to save link date time to database." };
            }
            else
            {
                // For any other setting the password produced during validation, param.Pwd, is
                // mailed with the "Password" template.
                var send = new SendP(new CredentialToken { Company = param.Company, Language = "En", Module = "System" }, SignInToken);
                var item = new PItem
                {
                    TemplateId = "Password",
                    EmpNo = param.EmpNo,
                    Password = param.Pwd,
                    PasswordType = ddlPwdType.Items[ddlPwdType.SelectedIndex].Text
                };
                var result = send.Notify(item);
                return result;
            }
        }

        /// <summary>
        /// Loads the selected company's mail settings on first load; it depends on LoadDdlCompany
        /// having run first.
        /// </summary>
        private void CreateMailConfig()
        {
            var send = new SendP(new CredentialToken { Company = ddlCompany.SelectedValue, Language = "En" }, SignInToken);
            send.LoadMailConfig();
        }
    }
}
