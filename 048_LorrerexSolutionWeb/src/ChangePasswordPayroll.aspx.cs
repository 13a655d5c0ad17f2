/*
 * Serves the page a password-reset link opens. GetRequestKeys decrypts the query string into the
 * keys "e" and "c", the employee and company, and both handlers need those keys before they do
 * anything. On first load, GetComplexPwdParam reads the "default" password policy and shows it as
 * requirement labels and hidden inputs. On submit, btnChange_Click first checks that the stored
 * LINK_DATETIME is still in the future. It then validates the two text boxes, reads the policy
 * again from the database and passes its values to ChangePwdPayroll, so the submit path never uses
 * the hidden inputs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;
using MB = Lorrerex.Web.Misc.MsgBoxs.MsgBox;
using IS = Lorrerex.Solution.Shared.Handlers.IntPassHandler;

namespace Lorrerex.Solution.Web
{
    public partial class ChangePasswordPayroll : System.Web.UI.Page
    {
        /// <summary>
        /// A new instance is created for every request, so each handler must call GetRequestKeys
        /// before it reads "e" or "c".
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The policy is loaded and displayed only on first load; a postback goes straight
                // to the button handler.
                GetComplexPwdParam();
            }
        }

        protected void btnChange_Click(object sender, EventArgs e)
        {
            GetRequestKeys();

            // Both keys come only from the decrypted query string, so a link that fails the Base64
            // check or lacks either key is reported as invalid.
            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                // This starts at the current time, so when no row exists or LINK_DATETIME is null
                // the later test compares it with a DateTime.Now that is not earlier, and the link
                // counts as expired.
                DateTime LinkDateTime = DateTime.Now;
                string empno = RequestKeys["e"];
                string company = RequestKeys["c"];
                var ISHandler = new IS(new CredentialToken
                {
                    Company = company,
                    EmpNo = empno,
                });

                // Looks up the reset record by employee number; only the first row returned is
                // used.
                DataTable dtLink = ISHandler.Get(new IntPassParam()
                {
                    Query =
                        {
                            EmpNo = empno
                        }
                });

                if (dtLink.Rows.Count > 0)
                {
                    if (dtLink.Rows[0]["LINK_DATETIME"] != DBNull.Value)
                    {
                        LinkDateTime = Convert.ToDateTime(dtLink.Rows[0]["LINK_DATETIME"]);
                    }
                }

                // The link stays usable only while its stored time is ahead of now; for example, a
                // record stamped two hours ahead of the request passes for those two hours.
                if (LinkDateTime > DateTime.Now)
                {
                    if (String.IsNullOrEmpty(txtPwd.Text))
                    {
                        MsgBox.Prompt(this, "Please input the new password.");
                    }
                    else if (String.IsNullOrEmpty(txtConfirmPwd.Text))
                    {
                        MsgBox.Prompt(this, "Please input the confirm password.");
                    }
                    else if (!txtPwd.Text.Trim().Equals(txtConfirmPwd.Text.Trim()))
                    {
                        MsgBox.Prompt(this, "The new and confirm password is not the same.");
                        // Both boxes are cleared so the user has to type the pair again.
                        txtPwd.Text = "";
                        txtConfirmPwd.Text = "";
                    }
                    else
                    {
                        var handler = new UserProfileHandler(new CredentialToken
                        {
                            Company = company,
                            EmpNo = empno,
                        });

                        // Reads the policy again for the default profile, and Rows[0] assumes the
                        // table holds at least one row.
                        DataTable dtPara = GetPasswordPolicy(company, empno);
                        DataRow drPara = dtPara.Rows[0];

                        bool IsNumber = (drPara["Has_Numbers"].ToString().Trim() == "T" ? true : false);
                        bool IsUpper = (drPara["Has_UpperCase"].ToString().Trim() == "T" ? true : false);
                        bool IsLower = (drPara["Has_LowerCase"].ToString().Trim() == "T" ? true : false);
                        bool IsSpecial = (drPara["Has_Symbols"].ToString().Trim() == "T" ? true : false);

                        // A blank, unparseable or zero reuse cycle ends up as 99999; for example,
                        // a blank value fails TryParse, becomes 0 and then 99999.
                        int ReUseCycle = 0;
                        if (!Int32.TryParse(drPara["Reuse_Pw_Cycle"].ToString(), out ReUseCycle))
                            ReUseCycle = 0;
                        if (ReUseCycle == 0)
                            ReUseCycle = 99999;

                        // A blank or "0" minimum length falls back to 6, and any other value must
                        // be numeric for Convert.ToInt32 to succeed.
                        string Min_Pw_Char = drPara["Min_Pw_Char"].ToString().Trim();
                        if (Min_Pw_Char == String.Empty || Min_Pw_Char == "0")
                            Min_Pw_Char = "6";
                        int PasswordLenght = Convert.ToInt32(Min_Pw_Char);

                        // When complexity is off, all four character-class flags are cleared
                        // whatever the individual Has_ columns say.
                        if (drPara["Is_Complex_Pwd"].ToString().Trim() != "T")
                        {
                            IsNumber = false;
                            IsUpper = false;
                            IsLower = false;
                            IsSpecial = false;
                        }

                        var result = handler.ChangePwdPayroll(empno, "", txtPwd.Text, PasswordLenght, IsLower,
                              IsUpper, IsNumber, IsSpecial, ReUseCycle, RequestKeys["c"]);

                        if (result.Ok)
                        {
                            // On success the prompt sends the browser to EntSignIn.aspx under the
                            // solution's path name.
                            MsgBox.Prompt(this, result.Message + "\\nPlease login with new password.", PromptTypes.Alert, "/" + PathUtil.GetSolutionName() + "/EntSignIn.aspx", PromptActions.Url);
                        }
                        else
                        {
                            // A failure with an empty message leaves lblResultMsg unchanged.
                            if (!String.IsNullOrEmpty(result.Message))
                            {
                                lblResultMsg.Text = result.Message;
                            }
                        }
                    }
                }
                else
                    MsgBox.Prompt(this, "Requested link is expired. You may try to request forgot password again.");
            }
            else
            {
                MsgBox.Prompt(this, "Requested link is invliad. You may try to request forgot password again.");
            }
        }

        /// <summary>
        /// Returns the PayPara1 rows for ProfileCode "default", using a token built from the link's
        /// company and employee.
        /// </summary>
        private DataTable GetPasswordPolicy(string company, string empno)
        {
            var PayPara1Handler = new PayPara1Handler(new CredentialToken
            {
                Company = company,
                EmpNo = empno
            });

            return PayPara1Handler.Get(new PayPara1Param
            {
                Query = new PayPara1Param.Querys
                {
                    ProfileCode = "default"
                }
            });
        }

        /// <summary>
        /// Turns the encrypted query string into key/value pairs. For example, decrypted text
        /// "e=123&amp;c=ABC" gives e=123 and c=ABC. If the text is not Base64, the method returns
        /// and leaves RequestKeys empty, so callers see null keys. Each pair must contain an '=',
        /// and only the text between the first and second '=' is kept as the value.
        /// </summary>
        protected void GetRequestKeys()
        {
            string reQueryString = Request.QueryString.ToString();

            if (!String.IsNullOrEmpty(reQueryString))
            {
                // QueryString.ToString() URL-encodes the Base64 text, so '/' and '=' are turned
                // back from their lowercase escapes before the Base64 check.
                reQueryString = reQueryString.Replace("%2f", "/");
                reQueryString = reQueryString.Replace("%3d", "=");

                if (!StrUtil.IsBase64String(reQueryString))
                    return;
                reQueryString = EncryptUtil.AesDecrypt(reQueryString);

                string[] KeyValue = reQueryString.Split('&');

                foreach (string ss in KeyValue)
                {
                    string[] KeyStr = ss.Split('=');
                    RequestKeys[KeyStr[0]] = KeyStr[1];
                }
            }
        }

        /// <summary>
        /// Needs the same two keys as the submit path and applies the same fallbacks, 6 characters
        /// and a reuse cycle of 99999, before filling the labels and hidden inputs.
        /// </summary>
        protected void GetComplexPwdParam()
        {
            GetRequestKeys();

            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                DateTime LinkDateTime = DateTime.Now;
                string empno = RequestKeys["e"];
                string company = RequestKeys["c"];
                int rsvalue = 0;

                var handler = new CredentialToken
                {
                    Company = company,
                    EmpNo = empno
                };

                var PayPara1Param = new PayPara1Param
                {
                    Query = new PayPara1Param.Querys
                    {
                        ProfileCode = "default"
                    }
                };

                var PayPara1Handler = new PayPara1Handler(handler);
                DataTable dt = PayPara1Handler.Get(PayPara1Param);

                string Has_Numbers = dt.Rows[0]["Has_Numbers"].ToString().Trim();
                string Has_LowerCase = dt.Rows[0]["Has_LowerCase"].ToString().Trim();
                string Has_Symbols = dt.Rows[0]["Has_Symbols"].ToString().Trim();
                string Has_UpperCase = dt.Rows[0]["Has_UpperCase"].ToString().Trim();
                string Is_Complex_Pwd = dt.Rows[0]["Is_Complex_Pwd"].ToString().Trim();
                int Error_Lock_Count = 0;
                int Reuse_Pw_Cycle = 0;
                int Expired_Days = 0;

                if (Int32.TryParse(dt.Rows[0]["Error_Lock_Count"].ToString(), out rsvalue))
                    Error_Lock_Count = rsvalue;
                else
                    Error_Lock_Count = 0;

                if (Int32.TryParse(dt.Rows[0]["Reuse_Pw_Cycle"].ToString(), out rsvalue))
                    Reuse_Pw_Cycle = rsvalue;
                else
                    Reuse_Pw_Cycle = 0;

                if (Int32.TryParse(dt.Rows[0]["EXPIRED_DAYS"].ToString(), out rsvalue))
                    Expired_Days = rsvalue;
                else
                    Expired_Days = 0;

                string Min_Pw_Char = dt.Rows[0]["Min_Pw_Char"].ToString().Trim();

                if (Min_Pw_Char.Trim() == String.Empty || Min_Pw_Char.Trim() == "0")
                    Min_Pw_Char = "6";

                if (Reuse_Pw_Cycle == 0)
                    Reuse_Pw_Cycle = 99999;

                Session["profilecwd"] = "DEFAULT";

                // In complex mode, each character-class line is shown only when its flag is "T";
                // otherwise only the generic requirement block is visible.
                if (Is_Complex_Pwd == "T")
                {
                    lblReqInfo.Text = "Complex Password Requirements";
                    divReqInfo.Visible = true;
                    divNormalReq.Visible = false;
                    lblMinCharReq.Text = Min_Pw_Char;
                    lblupper.Text = "At least one uppercase character (A through Z)";
                    lblLowerCase.Text = "At least one lowercase character (a through z)";
                    lblNumber.Text = "At least one Base 10 digit (0 through 9)";
                    lblSymbol.Text = @"At least one Non-alphanumeric character (!@#$%&?-_+=`{[}];:,<\/|?)";
                    divUpper.Visible = (Has_UpperCase == "T" ? true : false);
                    divLower.Visible = (Has_LowerCase == "T" ? true : false);
                    divNum.Visible = (Has_Numbers == "T" ? true : false);
                    divSymbol.Visible = (Has_Symbols == "T" ? true : false);
                }
                else
                {
                    lblReqInfo.Text = "Password Requirements";
                    divReqInfo.Visible = false;
                    divNormalReq.Visible = true;
                }

                // The hidden inputs keep the raw Has_ flags even when complexity is off, while
                // hidIsComplex carries the on/off switch; the submit path clears the flags itself
                // in that case.
                hidNumber.Value = Has_Numbers;
                hidUpper.Value = Has_UpperCase;
                hidLower.Value = Has_LowerCase;
                hidSpecial.Value = Has_Symbols;
                hidReUseCycle.Value = Reuse_Pw_Cycle.ToString();
                hidPasswordLenght.Value = Min_Pw_Char.ToString();
                hidIsComplex.Value = Is_Complex_Pwd;
            }
        }
    }
}
