/*
 * Base page for the mobile timesheet pages. It lazily creates the shared TimeSheetService and
 * BaseHandler, reads the TimeSheetToken from session, and picks the master page from the request.
 * It also converts the token's relative date codes into real dates. Those codes are read against
 * the sign-in token's year and month.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Web.Base.Service;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public class MobileBasePage : global::Lorrerex.Solution.Web.Base.MobileBasePage
    {
        private BaseHandler _handler;
        private TimeSheetService _service;

        /// <summary>
        /// Created on first use and reused for the rest of the page's request.
        /// </summary>
        protected TimeSheetService Service
        {
            get
            {
                if (_service != null)
                {
                    return _service;
                }
                _service = new TimeSheetService();
                return _service;
            }
        }

        public TimeSheetToken TimeSheetToken
        {
            get
            {
                // Null when the session holds no token or holds an object of another type.
                return HttpContext.Current.Session["TimeSheetToken"] != null ?
                HttpContext.Current.Session["TimeSheetToken"] as TimeSheetToken : null;
            }
        }

        protected BaseHandler Handler
        {
            // Built once from the credential and the current session token, so later changes to
            // the token are not seen by this handler.
            get { return _handler ?? (_handler = new BaseHandler(Credential, TimeSheetToken)); }
        }

        public string PageTitle
        {
            set
            {
                // Sets the title only when the master page has a control named lblPageTitle.
                var masterPage = Page.Master;
                var label = masterPage != null ? masterPage.FindControl("lblPageTitle") : null;
                if (label != null)
                {
                    ((Label)label).Text = value;
                }
            }
        }

        protected DateTime? DateFrom
        {
            get
            {
                // Reads the session token's date code, so a token must be in session; an empty
                // code gives null, anything else goes through CovertDate.
                return string.IsNullOrEmpty(TimeSheetToken.DateFrom) ? null : (DateTime?)CovertDate(TimeSheetToken.DateFrom.Trim());
            }
        }

        protected DateTime? DateTo
        {
            get
            {
                return string.IsNullOrEmpty(TimeSheetToken.DateTo) ? null : (DateTime?)CovertDate(TimeSheetToken.DateTo.Trim());
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            // The master page comes from the "master" request key, defaulting to Flatty; e.g.
            // master=Plain loads ~/m/Plain.Master. This must happen in PreInit, the last point at
            // which ASP.NET accepts a master page or theme change.
            var masterPageKey = RequestKeys.ContainsKey("master") ? RequestKeys["master"] : "Flatty";
            if (!string.IsNullOrEmpty(masterPageKey))
            {
                Page.MasterPageFile = string.Format("~/m/{0}.Master", masterPageKey);
            }

            Theme = string.Empty;
        }

        protected override void OnInit(EventArgs e)
        {
            SignInToken.Module = "TimeSheet";

            base.OnInit(e);
        }

        /// <summary>
        /// Codes are relative to the token's year and month. A three-character code is a two-digit
        /// day plus a month letter: L is the previous month, N the next, and anything else the
        /// current one. Longer codes add a sign and a day offset, e.g. "01N+5" is the 1st of next
        /// month plus five days. Days past the month's end are clamped, so "31N" read in January
        /// becomes the last day of February. Every other format throws.
        /// </summary>
        public DateTime CovertDate(string sDate)
        {
            var dt = new DateTime();
            if (sDate.Length == 3)
            {
                string dStr = sDate.Substring(0, 2);
                string dMonth = sDate.Substring(2, 1);

                dt = Convert.ToDateTime(string.Format("{0}-{1}-{2}", SignInToken.Year, SignInToken.Month, "01"));
                switch (dMonth)
                {
                    case "L":
                        dt = dt.AddMonths(-1);
                        break;
                    case "N":
                        dt = dt.AddMonths(1);
                        break;
                    default:
                        break;
                }
                dt = new DateTime(dt.Year, dt.Month, Math.Min(dStr.ToInt(), DateTime.DaysInMonth(dt.Year, dt.Month)));
            }
            else if (sDate.Length > 4 && (sDate.Contains("+") || sDate.Contains("-")))
            {
                var dStr = sDate.Substring(0, 2);
                var dMonth = sDate.Substring(2, 1);
                var dSymbol = sDate.Substring(3, 1);
                var dAdd = sDate.Substring(4, sDate.Length - 4).ToInt();

                dt = Convert.ToDateTime(string.Format("{0}-{1}-{2}", SignInToken.Year, SignInToken.Month, "01"));
                switch (dMonth)
                {
                    case "L":
                        dt = dt.AddMonths(-1);
                        break;
                    case "N":
                        dt = dt.AddMonths(1);
                        break;
                    default:
                        break;
                }
                dt = new DateTime(dt.Year, dt.Month, Math.Min(dStr.ToInt(), DateTime.DaysInMonth(dt.Year, dt.Month)));

                dt = (dSymbol == "+") ? dt.AddDays(dAdd) : dt.AddDays(-dAdd);
            }
            else
                throw new Exception(sDate + " - Date is the wrong format!");

            return dt;
        }
    }
}
