/*
 * Handles application-wide events. At start it may load .NET Remoting settings from
 * Client.exe.config. At the beginning of every request it sets the thread culture's date and time
 * formats, turns off response caching, removes the Server header and chooses the TLS protocols
 * used for outgoing connections.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace Lorrerex.eSolution
{
	using Lorrerex.DataUtil;
	using Lorrerex.Web.Misc.Utils;
	using System.Globalization;
    using Lorrerex.WebUtil;
    using System.Configuration;

	public class Global : System.Web.HttpApplication
	{
		private System.ComponentModel.IContainer components = null;
		
		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{
			if(PathUtil.IsConfigured("UseRemoting"))
			{
				// A failed remoting setup is ignored, so the application still starts without it.
				try
				{
					string configFile = Server.MapPath("Client.exe.config");
					System.Runtime.Remoting.RemotingConfiguration.Configure(configFile, false);
				}
				catch
				{}
			}
		}
		
		protected void Session_Start(Object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{     
            // The culture is set on the request thread, so it is rebuilt for every request. A
            // missing DateFormat or dd/mm/yyyy gives day-first dates, mm/dd/yyyy gives month-first
            // dates, and any other value keeps the en-US defaults. The long pattern is set to
            // match the short one.
            CultureInfo info = new CultureInfo("en-US");
            string strDateFormat = ConfigurationManager.AppSettings["DateFormat"];
            if (string.IsNullOrEmpty(strDateFormat) || strDateFormat.ToLower().Trim() == "dd/mm/yyyy")
            {
                info.DateTimeFormat.DateSeparator = "/";
                info.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                info.DateTimeFormat.LongDatePattern = "dd/MM/yyyy";
            }
            else if (strDateFormat.ToLower().Trim() == "mm/dd/yyyy")
            {
                info.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
                info.DateTimeFormat.LongDatePattern = "MM/dd/yyyy";
            }

            // Times are formatted as 24-hour with seconds, for example 14:05:09.
            info.DateTimeFormat.ShortTimePattern = "HH:mm:ss";
            System.Threading.Thread.CurrentThread.CurrentCulture = info;

            // NoCache together with no-store tells browsers and proxies not to keep any page.
            System.Web.HttpContext.Current.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            System.Web.HttpContext.Current.Response.Cache.SetNoStore();
            Response.Headers.Remove("Server");
                               
            // TLS Setting
            string serverVersion = Request.ServerVariables["SERVER_SOFTWARE"];
                // Servers whose SERVER_SOFTWARE string contains 6.0 skip the protocol setting.
                // ServicePointManager applies to the whole process: Tls set to exactly "1.2"
                // allows only TLS 1.2, and any other value allows the wider set below.
                if (!serverVersion.Contains("6.0"))
                {
                    if (ConfigurationManager.AppSettings["Tls"] == "1.2")
                    {
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    }
                    else
                    {
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    }
                    Response.Headers.Remove("Server");
                }
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{
        }

		protected void Session_End(Object sender, EventArgs e)
		{
			
		}

		protected void Application_End(Object sender, EventArgs e)
		{
			
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
