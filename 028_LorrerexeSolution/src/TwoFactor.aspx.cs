/*
 * Runs the one-time-password step between two pages. The whole query string is one encrypted blob;
 * it is decrypted and parsed into `RequestKeys`, where "e" is the employee, "c" the company and
 * "f" a pipe-separated list of target page, return page, expiry, text overrides and a custom key.
 * The first load checks expiry, applies text overrides, then asks `_2Fa` to check and send a code
 * and starts the resend countdown. A matching code records the configured 2FA mode in the session
 * and redirects to the target page with the decrypted key string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Security.Cryptography;

using Lorrerex.Web.Misc.Utils;
using Lorrerex.WebUtil;
using Lorrerex.eSolution._2FA;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution
{
    public partial class TwoFactor : System.Web.UI.Page
    {
        /// <summary>
        /// The raw query string is decrypted again on every read of this property.
        /// </summary>
        protected string QueryString
        {
            get
            {
                string hashed = Request.QueryString.ToString();

                return EncryptUtil.AesDecrypt2(hashed);
            }
        }

        /// <summary>
        /// Starts empty and is replaced in `Page_Load`. Click handlers run after `Page_Load` in the
        /// page lifecycle, so they see the parsed keys.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();
        protected string EmpNo
        {
            get { return RequestKeys["e"]; }
        }

        protected string Company
        {
            get { return RequestKeys["c"]; }
        }

        protected string[] TwoFa
        {
            // Positions are fixed: 0 target, 1 return page, 2 expiry, 3 text overrides, 4 custom
            // key. For example "A.aspx|B.aspx|t|x|k". Reading a position that the value lacks
            // throws `IndexOutOfRangeException`.
            get { return RequestKeys["f"].Split('|'); }
        }

        protected string Location
        {
            get { return TwoFa[0]; }
        }

        protected string ReturnLocation
        {
            get { return TwoFa[1]; }
        }

        protected string TimeOut
        {
            get { return TwoFa[2]; }
        }

        protected string Text
        {
            get { return TwoFa[3]; }
        }

        protected string CustomKey
        {
            get { return TwoFa[4]; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no query string, the panel is hidden and `RequestKeys` stays empty.
            if (string.IsNullOrEmpty(Request.QueryString.ToString()))
            {
                div2Fa.Visible = false;
            }
            else
            {

                // Parsing runs on postbacks too, so the buttons can read `EmpNo`, `Company` and
                // the locations.
                RequestKeys = RequestKeysUtil.Get(QueryString);

                if(!IsPostBack)
                {
                    // The expiry is parsed with `Convert.ToDateTime` in the current culture and
                    // checked only on the first load.
                    if(DateTime.Now > Convert.ToDateTime(TimeOut))
                    {
                        div2Fa.Visible = false;
                        lblMsg.Text = "Page Expired.";
                        return;
                    }

                    if(!string.IsNullOrEmpty(Text))
                    {
                        // Entries are separated by ';' and each is "id:value". Only `Button` and
                        // `Label` controls are changed; unknown ids are skipped. An entry without
                        // ':' throws at `btn[1]`, and a value that itself contains ':' is cut at
                        // that colon.
                        string[] texts = Text.Split(';');
                        foreach (var text in texts)
                        {
                            string[] btn = text.Split(':');
                            string id = btn[0];
                            string value = btn[1];
                        
                            Control c = this.Page.FindControl(id);
                            if (c is Button)
                                ((Button)c).Text = value;
                            else if (c is Label)
                                ((Label)c).Text = value;
                        }
                    }

                    // `Check` must succeed before a code is sent. `IsPostBack` is always false at
                    // this point.
                    _2Fa _2fa = new _2Fa(Company);
                    var rs = _2fa.Check(EmpNo);
                    if(!rs.Ok)
                    {
                        div2Fa.Visible = false;
                        lblMsg.Text = rs.Message;
                    }
                    else
                    {
                        rs = _2fa.Send(EmpNo, IsPostBack);
                        if (!rs.Ok)
                        {
                            div2Fa.Visible = false;
                            lblMsg.Text = rs.Message;
                        }
                        else
                        {
                            // Calling the tick handler directly enables the timer and takes the
                            // first step of the countdown.
                            Timer1_Tick(null, null);
                            lblMsg.Text = rs.Message;
                        }
                    }
                }
            }
        }

        protected void btnLogin_OnClick(object sender, EventArgs e)
        {
            // A blank code is ignored with no message.
            if (string.IsNullOrEmpty(txtOTP.Text.Trim())) return;

            _2Fa _2fa = new _2Fa(Company);
            var rs = _2fa.Match(EmpNo, txtOTP.Text);
            lblMsg.Text = rs.Message;
            if(!rs.Ok)
            {
                lblMsg.Text = rs.Message;
            }
            else
            {
                // A missing or empty 2FA setting leaves the session flag untouched, but the
                // redirect still happens.
                if (ConfigurationManager.AppSettings["2FA"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["2FA"]))
                    LoginSession.TwoFactorAuthenticated = ConfigurationManager.AppSettings["2FA"];

                Response.Redirect(string.Format("{0}?{1}", Location, QueryString));
            }
        }

        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            // Cancel goes to the second position of "f" with nothing appended.
            Response.Redirect(string.Format("{0}", ReturnLocation));
        }

        protected void btnRequest_OnClick(object sender, EventArgs e)
        {
            _2Fa _2fa = new _2Fa(Company);
            var rs = _2fa.Check(EmpNo);
            if(!rs.Ok)
            {
                div2Fa.Visible = false;
                lblMsg.Text = rs.Message;
                return;
            }
            // `Data` from `Check` gives the last four characters for the message; for example
            // "0123456789" gives "6789". Shorter data gives an empty string.
            string last4Digit = rs.Data.Length >= 4 ? rs.Data.Substring(rs.Data.Length - 4) : string.Empty;
            rs = _2fa.Send(EmpNo, false);
            if (!rs.Ok)
            {
                lblMsg.Text = rs.Message;
                return;
            }
            // The session flag is written by this page only after a successful match, from the 2FA
            // app setting.
            if (LoginSession.TwoFactorAuthenticated == "Email")
                lblMsg.Text = string.Format("OTP has been sent to your email.");
            else
                lblMsg.Text = string.Format("OTP has been sent to mobile no end with xxxx-{0}.",last4Digit);

            Timer1_Tick(null, null);
        }

        /// <summary>
        /// `Label1` holds the count left. When it is empty, the count starts from
        /// `OtpRequestTimeout`, or 20 if that is empty or not a number. With 20: first tick shows
        /// "19" and " . .", the next "18" and " . . .". A tick that reads "0" re-enables the
        /// request button, stops the timer and clears both labels, leaving `Session["timeout"]` at
        /// "-1".
        /// </summary>
        protected void Timer1_Tick(object sender, EventArgs e)
        {
            Timer1.Enabled = true;

            int requestTimeoutNumValue = 20;
            if (!string.IsNullOrEmpty(LoginSession.OtpRequestTimeout))
            {
                try
                {
                    requestTimeoutNumValue = Convert.ToInt32(LoginSession.OtpRequestTimeout);
                }
                catch { }
            }
            

            int countdownVal = 0;
            if (Label1.Text != "")
            {
                countdownVal = int.Parse(Label1.Text);
            }
            else
            {
                countdownVal = Convert.ToInt32(requestTimeoutNumValue);
            }
            Session["timeout"] = (countdownVal - 1).ToString();
            if (countdownVal > 0)
            {
                btnRequest.Enabled = false;
                int i = countdownVal - 1;
                Label1.Text = i.ToString();
                if (i % 2 == 0)
                    Label2.Text = " . . .";
                else
                    Label2.Text = " . .";
            }
            else
            {
                btnRequest.Enabled = true;
                Timer1.Enabled = false;
                Label2.Text = "";
                Label1.Text = "";
            }
        }
    }
}
