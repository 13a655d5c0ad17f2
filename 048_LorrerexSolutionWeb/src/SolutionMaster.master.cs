/*
 * Master page that, for non-admin users, shows a single password-expiry reminder once the current
 * date enters the reminder window before the change deadline. It reads the sign-in token from
 * session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using static Lorrerex.Shared.Resource.Messages;

namespace Lorrerex.Solution.Web
{
    public partial class SolutionMaster : System.Web.UI.MasterPage
    {
        // -- Start -- System
        protected SignInToken SignInToken
        {
            // Page_Load assumes a token is already stored under "SignInToken" in session.
            get { return Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }
        // -- End -- System

        // -- Start -- General Js + Css file
        public string IsMobileUserAgent
        {
            get
            {
                return MobileUtil.IsMobileUserAgent ? "1" : "";
            }
        }
        // -- End -- General Js + Css file

        // -- Start -- Shared
        public string ErrorMessage { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (SignInToken.IsAdmin) return;

            if (!String.IsNullOrEmpty(SignInToken.PwdChangeDate)
                && !String.IsNullOrEmpty(SignInToken.PwdChangeDay)
                && !String.IsNullOrEmpty(SignInToken.PwdRemindDay))
            {
                // Example: with a last change on day D, PwdChangeDay 90 and PwdRemindDay 7, the
                // deadline is D+90 and reminders start at D+83, so viewing on D+85 reports 5 days.
                DateTime pwdChangeDateTime =
                    SignInToken.PwdChangeDate.ToDateTime().AddDays(SignInToken.PwdChangeDay.ToInt());
                DateTime showedDateTime =
                    SignInToken.PwdChangeDate.ToDateTime().AddDays(SignInToken.PwdChangeDay.ToInt() - SignInToken.PwdRemindDay.ToInt());

                if (DateTime.Now.Date >= showedDateTime && DateTime.Now.Date <= pwdChangeDateTime)
                {
                    long dateDiff = DateUtil.DateDiff(DateInterval.Day, DateTime.Now.Date, pwdChangeDateTime);
                    MsgBox.Prompt(this, string.Format(Alert.PasswordExpired, dateDiff));
                    //Clear para
                    SignInToken.PwdRemindDay = null;
                }
            }
        }
    }
}
