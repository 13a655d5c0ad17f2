/*
 * Gives pages the shared session-based plumbing: reading the sign-in token, building a credential
 * from it, and naming module assemblies for reflection. It loads the module menu XML and caches it
 * in session under SessionMenuKey; ProcessGoTo searches that menu for a page path. It also builds
 * the footer links from stored rows with built-in defaults, and reads or writes properties of
 * token objects held in session by reflection. Credential, AssemblyName and the menu code
 * dereference SignInToken, so a signed-in session is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
	/// <summary>
	/// This class provides basic support for do to solution processing.
	/// </summary>
	public class SolutionProcessBase
	{
		/// <summary>
		/// Parameters sessions.
		/// </summary>
		public SignInToken SignInToken
		{
			get
			{
				// Returns null when the session has no token, and the members that read it then
				// throw.
				if (HttpContext.Current.Session["SignInToken"] != null)
				{
					return (SignInToken)HttpContext.Current.Session["SignInToken"];
				}
				else
					return null;
			}
		}

		/// <summary>
		/// Credential token for login user.
		/// </summary>
		protected CredentialToken Credential
		{
			get
			{
				// A new token is built on every get, so changes made to the returned object are
				// not kept.
				CredentialToken credential = new CredentialToken
				{
					Company = SignInToken.Company
					, LoginId = SignInToken.LoginId
					, EmpNo = SignInToken.EmpNo
					, EmpName = SignInToken.EmpName
					, EmpField = SignInToken.EmpField
					, Period = SignInToken.Period
				};
				((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = SignInToken.DbType;
				credential.Ip = SignInToken.Ip;
				credential.LoginMethod = SignInToken.LoginMethod;
				credential.SolutionName = SignInToken.SolutionName;
				// The language defaults to "En" when the sign-in token has none.
				credential.Language = !string.IsNullOrEmpty(this.SignInToken.Language) ? this.SignInToken.Language : "En";
				return credential;
			}
		}

		/// <summary>
		/// GetXmlMenu uses this as the session key for the cached menu DataSet.
		/// </summary>
		protected virtual string SessionMenuKey { get; set; }

        public static string LoginTokenAssemblyName { get { return "Lorrerex.WebUtil"; } }

        public static string LoginTokenSessionName { get { return "LoginToken"; } }

        /// <summary>
        /// app module resource that implement IModule.
        /// </summary>
        private string ModuleResource
        {
            get
            {
                return ".Core.Resource";
            }
        }

        internal string AssemblyName
        {
            get
            {
                // An empty module gives an empty assembly name. ePayroll and Claim get ".Business"
                // appended to the module's FullName.
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity entity = new ModuleEntity { Value = SignInToken.Module };
                    string returnItem = entity.FullName;

                    if (SignInToken.Module == "ePayroll" || SignInToken.Module == "Claim")
                        returnItem += ".Business";

                    return returnItem;
                }
                else
                    return "";
            }
        }


        protected string GetMenuPath(string module)
        {
            
            // The menu folder defaults to "Menu".
            return GetMenuPath(module, "Menu");

        }

        protected string GetMenuPath(string module, string path)
        {
            // Module "HR" maps to menu_HR.xml inside the mapped folder.
            string menuFile = "menu_" + module + ".xml";

            string menuPath = System.IO.Path.Combine(HttpContext.Current.Server.MapPath(path), menuFile);

            return menuPath;
        }

        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            object objCall = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(objCall, propertyName);
        }

        public virtual object GetPages()
        {
            // Reads the Pages property of AssemblyName + ".Core.Resource".
            return InvokePropertyValue(ModuleResource, "Pages", null);
        }

		protected System.Data.DataSet GetXmlMenu(string module)
		{

			System.Data.DataSet ds;
			// Once cached, the same DataSet is returned for the rest of the session, whatever
			// module is asked for.
			if (HttpContext.Current.Session[SessionMenuKey] != null)
			{
				ds = HttpContext.Current.Session[SessionMenuKey] as System.Data.DataSet;
			
			}
			else
			{
				if (string.IsNullOrEmpty(module))
					module = SignInToken.Module;

				// The path is built from SignInToken.Module, so the module argument does not
				// change which file is loaded.
				string strPath = GetMenuPath(SignInToken.Module);
				
				XmlMenu xmlMenu = new XmlMenu(strPath);
				ds = xmlMenu.LoadXml();
				
				HttpContext.Current.Session[SessionMenuKey] = ds;
			}
			
			return ds;
		}

		public virtual List<NavItem> GetFooterNavMenu()
		{
			List<NavItem> listLink = new List<NavItem>();

			FooterHandler handler = new FooterHandler(Credential);
			// Rows for the credential's module come first, in sequence order; when there are none,
			// the default rows are used.
			System.Data.DataTable dt = handler.Get(new FooterParam { Query = { Module = Credential.Module }, OrderBy = FooterParam.OrderBys.Sequence });
			if (dt == null || dt.Rows.Count == 0)
			{
				dt = handler.Get(new FooterParam { Query = { IsDefault = true }, OrderBy = FooterParam.OrderBys.Sequence });
			}
			if (dt != null && dt.Rows.Count > 0)
			{
				listLink.AddRange(dt.AsEnumerable().Select(m => new NavItem
				{
					Text = m["TEXT"].ToTrim()
					,
					Url = m["URL"].ToTrim()
					,
					Icon = m["ICON"].ToTrim()
				}));
			}

			// If both queries give nothing, Home and DashBoard links are supplied so the footer is
			// never empty.
			if (!listLink.Any())
			{
				listLink.Add(new NavItem
				{
					Text = "Home"
					,
					Url = "~/m/Home.aspx"
					,
					Icon = "icon-home"
				});
				
				listLink.Add(new NavItem
				{
					Text = "DashBoard"
					,
					Url = "~/m/DashBoard.aspx"
					,
					Icon = "icon-inbox"
				});
			}

			return listLink;
		}

		public virtual string ProcessGoTo(object goTo)
		{

			string strPagePath = string.Empty;

			
			DataSet ds = GetXmlMenu("");

			// An empty path is returned when there is no menu, no Role rows, no MenuItem rows, or
			// no goTo value.
			if (ds == null)
				return strPagePath;

			if (ds.Tables["Role"] == null || ds.Tables["Role"].Rows.Count == 0)
				return strPagePath;

			if (ds.Tables["MenuItem"] == null || ds.Tables["MenuItem"].Rows.Count == 0)
				return strPagePath;

			if (goTo == null)
				return strPagePath;
			
			if (ds.Tables["MenuItem"].Columns.Contains("PagePath"))
			{
				// This is a case-insensitive substring match on "goto=" plus the value. goTo 12
				// also matches an ItemUrl holding "goto=123", and the first match wins.
				var menuPath = ds.Tables["MenuItem"].AsEnumerable().Where(dr => dr["ItemUrl"].ToTrim().IndexOf("goto=" + goTo?.ToString(), StringComparison.InvariantCultureIgnoreCase)>-1)
					.Select(dr=> dr["PagePath"].ToTrim());

				if (menuPath.Any())
				{
					strPagePath = menuPath.First();

					if (strPagePath.Length > 0)
					{
						// A relative path such as "m/Page.aspx" becomes "~/m/Page.aspx".
						if (!strPagePath.StartsWith("~/"))
							strPagePath = "~/" + strPagePath;
						return strPagePath;
					}
				}
			}

			return strPagePath;

		}

		public void ProcessRedirect()
		{
			// Sends the user to Index.aspx and ends the current response.
			HttpContext.Current.Response.Redirect("~/Index.aspx");
		}

        public static string GetTokenValue(string assemblyName, string sessionName, string propertyName)
        {
            #region GetTokenValue

            // The session class name is the assembly name plus the session name, for example
            // "Lorrerex.WebUtil.LoginToken".
            string classFullname = assemblyName + "." + sessionName;

            string pValue = string.Empty;
            // Reads the property from the instance held in session under sessionName; a null value
            // yields an empty string.
            object oValue = WebReflectionUtilSingleton.Instance.GetSessionInstanceValue(sessionName, assemblyName, classFullname, propertyName);

            if (oValue != null)
                pValue = oValue.ToString();

            return pValue;
            #endregion
        }

        public static string[] GetTokenValues(string assemblyName, string sessionName, string propertyName)
        {
            #region GetTokenValue

            string classFullname = assemblyName + "." + sessionName;

            string[] pValue =null;
            object oValue = WebReflectionUtilSingleton.Instance.GetSessionInstanceValue(sessionName, assemblyName, classFullname, propertyName);
            // The as cast yields null when the value is missing or is not a string array.
            pValue = oValue as string[];

            return pValue;
            #endregion
        }

        public static void SetTokenValue(string assemblyName, string sessionName, string propertyName, object oPropetryValue)
        {
            string classFullname = assemblyName + "." + sessionName;

            // Writes the property on the instance held in session under sessionName.
            WebReflectionUtilSingleton.Instance.SetSessionInstanceValue(sessionName, assemblyName, classFullname, propertyName, oPropetryValue);
        }

        public static void SetLoginTokenValue(string propertyName, object oPropetryValue)
        {
            // Fixed to the LoginToken session object from the Lorrerex.WebUtil assembly.
            SetTokenValue(LoginTokenAssemblyName, LoginTokenSessionName, propertyName, oPropetryValue);
        }

        public static string GetLoginTokenValue(string propertyName)
        {
            // GetTokenValue already returns an empty string when the value is missing, so callers
            // never get null.
            object oValue = GetTokenValue(LoginTokenAssemblyName, LoginTokenSessionName, propertyName);
            string pValue = string.Empty;

            if (oValue != null)
                pValue = oValue.ToString();

            return pValue;
        }

    }
}
