/*
 * Sets the thread culture at the start of each request so dates parse and format in the configured
 * order; the other application and session events do nothing.
 */
using System;


using System.Threading;
using System.Globalization;
using System.Configuration;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;

using Lorrerex.Solution.Shared.Tokens;



namespace Lorrerex.Solution.Web
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
        }

        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            CultureInfo culture = new CultureInfo("en-US");

            string dateFormat = ConfigurationManager.AppSettings["DateFormat"];
            // The DateFormat app setting is compared ignoring case and surrounding spaces. A
            // missing value or dd/mm/yyyy gives day-first patterns, mm/dd/yyyy gives month-first
            // ones, and any other value keeps the en-US date patterns.
            if (string.IsNullOrEmpty(dateFormat) || dateFormat.ToLower().Trim() == "dd/mm/yyyy")
            {
                culture.DateTimeFormat.DateSeparator = "/";
                culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                culture.DateTimeFormat.LongDatePattern = "dd/MM/yyyy";
            }
            else if (dateFormat.ToLower().Trim() == "mm/dd/yyyy")
            {
                culture.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
                culture.DateTimeFormat.LongDatePattern = "MM/dd/yyyy";
            }
            // Times always use the 24-hour HH:mm:ss short pattern, and only CurrentCulture is
            // changed, not CurrentUICulture.
            culture.DateTimeFormat.ShortTimePattern = "HH:mm:ss";
            Thread.CurrentThread.CurrentCulture = culture;
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
        }

        protected void Session_End(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
