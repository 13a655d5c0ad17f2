/*
 * Holds the settings for a page header bar and works out the header text from the menu
 * definitions. The button properties are plain settings, and Module and Role let the query string
 * override the signed-in token. GetInfoFromMenu reads the module name from a language-specific
 * module.xml, loads the menu for the token's module, finds the roles that match the token's role,
 * and takes the page title from the first menu item of those roles whose page path appears in the
 * requested URL.
 */
namespace Lorrerex.Solution.Web.Base.Controls
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Collections.Generic;

    using Lorrerex.Misc;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Web.Misc.Utils;
    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.Shared.Core.Handlers;

    using Lorrerex.Solution.Shared.Params;
    using System.IO;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Data.Odbc;
    using static Lorrerex.Solution.Shared.Resource;

    
    public class BaseSiteMapBar : BaseControl
    {                   
        public Boolean AddButton { get; set; }

        public String AddButtonText { get; set; }

        public String AddButton_LinkedID { get; set; }

        public Boolean SaveButton { get; set; }

        public String SaveButtonText { get; set; }

        public String SaveButton_LinkedID { get; set; }

        public String SaveButton_ClientEvent { get; set; }

        public Boolean CancelButton { get; set; }

        public String CancelButtonText { get; set; }

        public String CancelButton_LinkedID { get; set; }

        public Boolean ApproveButton { get; set; }

        public String ApproveButtonText { get; set; }

        public String ApproveButton_LinkedID { get; set; }

        public String ApproveButton_ClientEvent { get; set; }

        public Boolean RejectButton { get; set; }

        public String RejectButtonText { get; set; }

        public String RejectButton_LinkedID { get; set; }

        public String RejectButton_ClientEvent { get; set; }
        
        public Boolean ResetButton { get; set; }

        public String ResetButtonText { get; set; }

        public String ResetButton_LinkedID { get; set; }

        public String Module 
        {
            get 
            {
                // A non-empty "module" query value takes priority over the value from the sign-in
                // token.
                return string.IsNullOrEmpty(Request.QueryString["module"]) ? SignInToken.Module : Request.QueryString["module"];
            }
        }

        public String Role
        {
            get 
            {
                // A non-empty "role" query value takes priority over the value from the sign-in
                // token.
                return string.IsNullOrEmpty(Request.QueryString["role"]) ? SignInToken.Role : Request.QueryString["role"];
            }
        }

        public String PageTitle { get; set; }

        /// <summary>
        /// Fills the three ref values in place. moduleDesc and roleDesc keep the caller's values
        /// when no match is found, and pageTitle falls back to the page header title.
        /// </summary>
        public void GetInfoFromMenu(ref String moduleDesc, ref String roleDesc, ref String pageTitle)
        {
            String url = Request.RawUrl;

            // Uses the token's module, not the query-aware Module property. A leading "e" is
            // removed, so "eHR" is looked up as "HR".
            String module = SignInToken.Module;
            if (module.StartsWith("e"))
            {
                module = module.Substring(1);
            }

            String path = Server.MapPath("~/Menu");
            String languagePath = path;
            // A language other than "En" uses Menu\Language\<language> only when that folder
            // exists; otherwise it stays on Menu.
            if (SignInToken.Language != null && SignInToken.Language != "En")
            {
                if (Directory.Exists(languagePath + "\\Language\\" + SignInToken.Language))
                {
                    languagePath = languagePath + "\\Language\\" + SignInToken.Language;
                }                
            }
            XmlMenu transfer = new XmlMenu(languagePath + "\\module.xml");
            DataSet ds1 = transfer.LoadXml();
            if (ds1 != null)
            {
                DataTable dt1 = ds1.Tables["Module"];
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    DataRow[] drs1 = dt1.Select("Value = '" + module + "'");
                    if (drs1.Any())
                    {
                        moduleDesc = drs1[0]["Name"].ToString().Trim();
                    }
                }
            }

            // The menu itself is always loaded from the base Menu folder, not the language folder.
            MenuHandler handler = new MenuHandler(Credential, path, false, "");
            var ds = handler.LoadMenu(module, SignInToken.CustomKey);
            if (ds == null)
            {
                pageTitle = Page.Header.Title;
                return;
            }
            else
            {
                if (ds.Tables["Role"] == null || ds.Tables["Role"].Rows.Count < 1)
                {
                    pageTitle = Page.Header.Title;
                }
                else if (ds.Tables["MenuItem"] == null || ds.Tables["MenuItem"].Rows.Count < 1)
                {
                    pageTitle = Page.Header.Title;
                }

                string access = SignInToken.Role;                
                List<string> roleId = new List<string>();

                // 取得 Role Id
                if (ds.Tables["Role"] != null && ds.Tables["Role"].Rows.Count > 0)
                {
                    // A token role can match several Role rows. All of their Role_Id values are
                    // kept, and the description comes from the first match.
                    var roles = ds.Tables["Role"].AsEnumerable().Where(dr => dr["Type"].ToTrim().EqualsIngoreCase(access));
                    if (roles.Any())
                    {
                        roleId = roles.Select(a => a["Role_Id"].ToString()).ToList();
                        roleDesc = roles.First()["Text"].ToString();
                    }
                }
                
                pageTitle = Page.Header.Title;
                if (ds.Tables["MenuItem"] != null && roleId != null && roleId.Count > 0)
                {
                    if (ds.Tables["MenuItem"].Columns.Contains("ItemUrl") || ds.Tables["MenuItem"].Columns.Contains("PagePath"))
                    {
                        bool isPageName = ds.Tables["MenuItem"].Columns.Contains("PageName");

                        EnumerableRowCollection<DataRow> drurl = null;

                        if (ds.Tables["MenuItem"].Columns.Contains("PagePath"))
                        {
                            // Keeps the part of PagePath up to and including ".aspx" and looks for
                            // it anywhere in the raw URL, ignoring case. For example,
                            // "Hr/Leave.aspx?m=1" gives "Hr/Leave.aspx", which matches
                            // "/app/Hr/Leave.aspx?id=3".
                            drurl =
                            ds.Tables["MenuItem"].AsEnumerable().
                               Where(dr =>
                                         roleId.Contain(dr["Role_Id"].ToTrim()) &&
                                         dr["PagePath"].ToTrim().Length > 0 &&
                                         dr["PagePath"].ToTrim().Contains(".aspx") &&
                                         url.IndexOf(dr["PagePath"].ToTrim().Substring(0, dr["PagePath"].ToTrim().IndexOf(".aspx")) + ".aspx", StringComparison.InvariantCultureIgnoreCase) > -1);
                        }
                        
                        // When PagePath is absent or gives no match, the same test is repeated on
                        // ItemUrl.
                        if (drurl != null && drurl.Any())
                        {
                        }
                        else
                        {
                            drurl =
                            ds.Tables["MenuItem"].AsEnumerable().
                               Where(dr =>
                                         roleId.Contain(dr["Role_Id"].ToTrim()) &&                                         
                                         dr["ItemUrl"].ToTrim().Length > 0 &&
                                         dr["ItemUrl"].ToTrim().Contains(".aspx") &&
                                         url.IndexOf(dr["ItemUrl"].ToTrim().Substring(0, dr["ItemUrl"].ToTrim().IndexOf(".aspx")) + ".aspx", StringComparison.InvariantCultureIgnoreCase) > -1);
                        }

                        // The first matching item's ItemName becomes the title; otherwise the
                        // header title set above remains.
                        if (drurl.Any())
                        {
                            pageTitle = drurl.First()["ItemName"].ToTrim();
                        }
                    }
                }                                    
            }
        }
    }
}
