/*
 * Resolves a "goto" key to a page path using the menu definition, which is read once from an XML
 * file and then cached in session state under MenuSessionKey. Subclasses supply that key by
 * overriding the virtual property.
 */
namespace Lorrerex.eSolution.Class
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Web;
    using Lorrerex.WebUtil;

    public class eSolutionProcessBase
    {
        protected virtual string MenuSessionKey { get; set; }

        protected string GetMenuFilePath(string sModule)
        {
            return this.GetMenuFilePath(sModule, "Menu");
        }

        /// <summary>
        /// Builds "menu_" + sModule + ".xml" inside the folder that Server.MapPath resolves for
        /// sPath; for sModule "HR" and the default folder the file name is menu_HR.xml in Menu.
        /// </summary>
        protected string GetMenuFilePath(string sModule, string sPath)
        {
            string str = "menu_" + sModule + ".xml";
            return Path.Combine(HttpContext.Current.Server.MapPath(sPath), str);
        }

        public string ProcessGoTo(object oGoTo)
        {
            string path = string.Empty;
            DataSet set = null;
            // A cached set is reused whatever application is current, so the session key alone
            // decides which menu is used.
            if (HttpContext.Current.Session[this.MenuSessionKey] != null)
            {
                set = HttpContext.Current.Session[this.MenuSessionKey] as DataSet;
            }
            else
            {
                string menuPath = this.GetMenuFilePath(LoginSession.EApplication);
                XmlMenu menu = new XmlMenu(menuPath);
                set = menu.LoadMenu();
                HttpContext.Current.Session[this.MenuSessionKey] = set;
            }
            if (set == null)
            {
                return path;
            }
            // An empty string comes back if the menu failed to load, if Role or MenuItem is
            // missing or empty, if oGoTo is null, if there is no PagePath column, or if nothing
            // matches.
            if ((set.Tables["Role"] == null) || (set.Tables["Role"].Rows.Count < 1))
            {
                return path;
            }
            if ((set.Tables["MenuItem"] == null) || (set.Tables["MenuItem"].Rows.Count < 1))
            {
                return path;
            }
            if (oGoTo != null)
            {
                string goTo = oGoTo.ToString();
                if (set.Tables["MenuItem"].Columns.Contains("PagePath"))
                {
                    // Selects every MenuItem whose ItemUrl contains "goto=" plus the key, ignoring
                    // case, so the key LV also matches goto=LV01; the first match wins. A PagePath
                    // of "Leave/Apply.aspx" becomes "~/Leave/Apply.aspx".
                    var pagePaths = from dr in set.Tables["MenuItem"].AsEnumerable()
                                    where Extensions.ToTrimString(dr["ItemUrl"]).IndexOf("goto=" + goTo, StringComparison.CurrentCultureIgnoreCase) > -1
                                    select Extensions.ToTrimString(dr["PagePath"]);
                    if (pagePaths.Count<string>() > 0)
                    {
                        path = pagePaths.First<string>();
                        if (path.Length > 0)
                        {
                            if (!path.StartsWith("~/"))
                            {
                                path = "~/" + path;
                            }
                            return path;
                        }
                    }
                }
            }
            return path;
        }
    }
}
