/*
 * Renders the navigation menu for the current user's module as HTML list items. BuildMenu loads
 * role and menu-item tables from an XML file that LoadMenu picks by language, company and module.
 * It then fetches visibility overrides through GetScannerMenu and writes them into the VISIBLE
 * column with ProcessRole and ProcessMenuItem. Visible items under visible roles become links
 * whose query text is AES-encrypted. If a table is missing or empty, BuildMenu sets ErrMsg and
 * returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.CasualLabour.Handlers;

namespace Lorrerex.Solution.CasualLabour.Core.Handlers
{
    public class MenuHandler : BaseHandler
    {

        public MenuHandler(Shared.Tokens.CredentialToken credentialToken, string path, bool isBootstrap)
            : base(credentialToken)
        {
            MenuPath = path;
            IsBootstrap = isBootstrap;
        }

        public bool IsBootstrap { get; set; }
        /// <summary>
        /// 菜单路径
        /// </summary>
        public string MenuPath { get; set; }

        /// <summary>
        /// 构建菜单
        /// </summary>
        /// <returns></returns>
        public string BuildMenu()
        {
            var sb = new System.Text.StringBuilder();
            
            string module = CredentialToken.Module;
            System.Data.DataSet ds = LoadMenu(module);

            // LoadMenu throws rather than returning null when no file is found, so this check
            // covers only a null result from loading the XML.
            if (ds == null)
            {
                ErrMsg = module + " xml menu file can't be found.";
                return null;
            }
            if (ds.Tables["Role"] == null || ds.Tables["Role"].Rows.Count < 1)
            {
                ErrMsg = module + " menu role table cannot be null.";
                return null;
            }
            if (ds.Tables["MenuItem"] == null || ds.Tables["MenuItem"].Rows.Count < 1)
            {
                ErrMsg = module + " menu item table cannot be null.";
                return null;
            }

            // load scanner menu
            var scannerMenuList = GetScannerMenu(module);
            System.Data.DataTable dtRoles = ds.Tables["Role"];
            System.Data.DataTable dtMenuItems = ds.Tables["MenuItem"];

            // When the scanner menu resolves to null, nothing is rendered and an empty string is
            // returned.
            if (scannerMenuList != null)
            {
                dtRoles = ProcessRole(dtRoles, scannerMenuList.Items);
                dtMenuItems = ProcessMenuItem(dtMenuItems, scannerMenuList.Items);

                foreach (System.Data.DataRow roleRow in dtRoles.Rows)
                {
                    string firstMenu = roleRow["TEXT"].ToString().Trim();
                    string visable = roleRow["VISIBLE"].ToString().Trim();

                    // Roles whose VISIBLE is N or H, in any letter case, are skipped along with
                    // all their items.
                    if (visable.Equals("N", System.StringComparison.CurrentCultureIgnoreCase)) continue;
                    if (visable.Equals("H", System.StringComparison.CurrentCultureIgnoreCase)) continue;
                    

                    // Selects the role's items by ROLE_ID whose VISIBLE is Y or null; a role with
                    // no such items produces no output.
                    System.Data.DataRow[] subMenuRows = dtMenuItems.Select("ROLE_ID='" + roleRow["ROLE_ID"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");

                    if (subMenuRows.Length == 0) continue;

                    foreach (System.Data.DataRow subMenuRow in subMenuRows)
                    {
                        // The filter also lets through items whose VISIBLE is null, and they are kept.
                        // Items explicitly marked "Y" or with no VISIBLE value are rendered.
                        if (subMenuRow["VISIBLE"] != System.DBNull.Value && subMenuRow["VISIBLE"].ToString().Trim() != "Y") continue;

                        string subMenu = subMenuRow["ItemName"].ToString().Trim();
                        string url = subMenuRow["ItemUrl"].ToString().Trim();
                        string icon = subMenuRow["Icon"].ToString().Trim();

                        //只使用菜单的第一个参数， 将此参数加密合并的菜单链接
                        string[] urlSplit = url.Split('?');
                        string myUrl = urlSplit[0];

                        // Split breaks at every '?', so only the text between the first and second
                        // '?' is encrypted: 'Page.aspx?id=1' becomes 'Page.aspx?' followed by the
                        // AES text of 'id=1'.
                        if (urlSplit.Count() > 1)
                        {
                            var para = EncryptUtil.AesEncrypt(urlSplit[1]);
                            myUrl = string.Format("{0}?{1}", myUrl, para);
                        }

                        // Each link is rooted at '/' plus the solution name, and the icon and
                        // label are inserted as they are.
                        sb.AppendLine(string.Format("<li class='nav-item'><a href='{0}' class='nav-link'><i class='{1}'></i><span>{2}</span></a></li>",
                            string.Format("/{0}/{1}", PathUtil.GetSolutionName(), myUrl), icon, subMenu));
                    }
                }
            }

            return sb.ToString();
        }

        public System.Data.DataSet LoadMenu(string module, string customKey = "")
        {                                    
            //default menu path
            XmlMenu menuLoader;
            // A language other than En switches MenuPath to its Language subfolder when that
            // folder exists. The change stays on the instance, so later calls start from there.
            if (CredentialToken.Language != null && CredentialToken.Language != "En")
            {
                if (System.IO.Directory.Exists(MenuPath + @"\Language\" + CredentialToken.Language)) MenuPath = MenuPath + @"\Language\" + CredentialToken.Language;
            }
            string modelType = "s";

            //company 
            string xmlPath = System.IO.Path.Combine(MenuPath + @"\" + CredentialToken.Company + @"\",string.Format("{0}_{1}.xml", modelType, module));
            // Files are tried in this order: MenuPath\Company\s_{module}.xml, then
            // MenuPath\s_{module}.{customKey}.xml, then MenuPath\s_{module}.xml. With the default
            // empty customKey, module CL gives s_CL..xml for the second name, and an exception is
            // thrown if none of the files exists.
            if (!System.IO.File.Exists(xmlPath))
            {
                //default menu path
                xmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.{2}.xml", modelType, module,customKey));
                if (!System.IO.File.Exists(xmlPath))
                {
                    xmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.xml", modelType, module));
                    if (!System.IO.File.Exists(xmlPath)) throw new System.Exception("The menu path is not found.");
                }
            }
            menuLoader = new XmlMenu(xmlPath);
            return menuLoader.LoadXml();
        }

        public Shared.Items.MenuList GetScannerMenu(string module)
        {
            string webName = new Shared.Core.Handlers.ModuleHandler(CredentialToken, false).Locate(module).WebName;
            if (IsBootstrap) webName += "2";

            // Calls GetScannerMenu by reflection on <webName>.Core.SolutionProcess, where webName
            // comes from the module record, with '2' appended in bootstrap mode.
            dynamic menuItems = ReflectionUtilSingleton.Instance.InvokeMethod(webName, webName + ".Core.SolutionProcess", "GetScannerMenu", new object[] { module });

            var menulist = new Shared.Items.MenuList();
            // A null result yields an empty list, but a result of another type becomes null
            // through the as cast.
            if (menuItems != null) menulist = menuItems as Shared.Items.MenuList;

            return menulist;
        }

        /// <summary>
        /// Changes rows in place and returns the same table. For each role row, every
        /// VisibleRoleMenu item whose Role equals TYPE sets VISIBLE to Y when ActionValue1 is
        /// 'true' in any case, otherwise N, so the last matching item wins.
        /// </summary>
        public System.Data.DataTable ProcessRole(System.Data.DataTable dt, List<Shared.Items.MenuItem> menu)
        {
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                string role = dr["TYPE"].ToString().Trim();

                foreach (var i in menu)
                {
                    if (i.Role == role && i.Action == "VisibleRoleMenu")
                    {
                        dr["VISIBLE"] = i.ActionValue1.Equals("true", System.StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
                    }
                }
            }
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Follows the same pattern for items: a VisibleMenuItem entry matches when ActionValue1
        /// equals the row's TAG, and ActionValue2 supplies the true/false value.
        /// </summary>
        public System.Data.DataTable ProcessMenuItem(System.Data.DataTable dt, List<Shared.Items.MenuItem> menu)
        {
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                string tag = dr["TAG"].ToString().Trim();

                foreach (var i in menu)
                {
                    if (i.ActionValue1 == tag && i.Action == "VisibleMenuItem")
                    {
                        dr["VISIBLE"] = i.ActionValue2.Equals("true", System.StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
                    }
                }
            }
            dt.AcceptChanges();
            return dt;
        }
    }
}
