/*
 * Builds the navigation menu markup and its script block from the user's module list and the
 * per-module XML menu definitions. BuildMenu gets the modules from ModuleHandler and loads a menu
 * DataSet for each one, through LoadMenu or the payroll manager. It then asks the module's own
 * assembly for a MenuList of visibility rules (GetMenu or GetMobileMenu) and merges the user's
 * role-based overrides into them (ProcessRoleMenuItems with GetRoleMenuItems). ProcessRoleMenu and
 * ProcessMenuItem apply those rules to the Role and MenuItem tables before rendering. Mobile
 * output is a nested list of links; desktop output is an anchor bar plus one mega-menu panel per
 * module, paired by jkmegamenu.definemenu calls. MenuPath is shared state that LoadMenu and
 * LoadMenuX rewrite, and GetPageName reuses the menu files to map a URL back to an item name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.PayrollMerge;

namespace Lorrerex.Solution.Shared.Core.Handlers
{
    /// <summary>
    /// Failures in BuildMenu are reported by setting the inherited ErrMsg and returning null, while
    /// LoadMenu and LoadMenuX throw when no menu file exists.
    /// </summary>
    public class MenuHandler : BaseHandler
    {
        /// <summary>
        /// path is the root folder of the menu XML files, isMobile selects both the mobile layout
        /// and the "m" file prefix, and sessionId is placed into every encrypted item query as
        /// "sid".
        /// </summary>
        public MenuHandler(CredentialToken credentialToken, string path, bool isMobile = false, string sessionId = "") : base(credentialToken)
        {
            MenuPath = path;
            IsMobile = isMobile;
            SessionId = sessionId;
        }

        /// <summary>
        /// LoadMenu and LoadMenuX reassign this property by appending folders to it, so later calls
        /// on the same instance resolve files from the changed path.
        /// </summary>
        public String MenuPath { get; set; }

        public bool IsMobile { get; set; }

        /// <summary>
        /// Sent as the "sid" value inside each item's query string before that query is encrypted.
        /// </summary>
        public String SessionId { get; set; }
        /// <summary>
        /// 取得主要功能表
        /// </summary>
        public String BuildMenu(bool isPayrollLogin = false, string company = "", bool isCrossSup = false, bool includeDashboard = false)
        {
            // sb collects the script that wires anchors to panels, and sbMenu collects the markup;
            // the result is the markup followed by the script. When no modules are returned, only
            // an empty script block comes back.
            StringBuilder sb = new StringBuilder("<script type=\"text/javascript\">");
            StringBuilder sbMenu = new StringBuilder();

            ModuleHandler mh = new ModuleHandler(CredentialToken, IsMobile);
            DataTable dt = mh.GetModules(isPayrollLogin, company, isCrossSup);

            if (null != dt)
            {
                // The ADMIN login gets an extra "System" module row with sort number 99, which is
                // rendered like any module loaded from the data.
                if (this.CredentialToken.LoginId.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    DataRow dr = dt.NewRow();
                    dr["MODULE"] = "Module";
                    dr["CODE"] = "System";
                    dr["VALUE1"] = "T";
                    dr["VALUE3"] = "System";
                    dr["SORT_NO"] = "99";
                    dt.Rows.Add(dr);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    // A blank or null sort number is set to "0" so the DataView sort below
                    // compares a value for every row.
                    if (dr["SORT_NO"] == DBNull.Value || dr["SORT_NO"].ToString().Trim().Length == 0) dr["SORT_NO"] = "0";
                }
                // Commits the added row and the sort fixes so the DataView sees them as current
                // rows.
                dt.AcceptChanges();

                DataView itemView = new DataView(dt);
                // The eEmployee module never appears in the menu. ToTable returns a new table in
                // sorted order, and later code reads rows by index from it.
                itemView.RowFilter = "CODE <> 'eEmployee'";
                itemView.Sort = "SORT_NO asc";
                dt = itemView.ToTable();

                // On desktop this marks the matching module anchor with the "current" class; on
                // mobile only this solution's menu is rendered.
                string solution = CredentialToken.Module;
                if (IsMobile)
                {
                    if (!string.IsNullOrEmpty(solution))
                    {
                        string customKey = dt.Rows[0]["CUSTOM_KEY"].ToString().Trim();
                        // LoadMenu throws when no file is found, so these checks cover a file that
                        // loads without the expected tables.
                        DataSet ds = this.LoadMenu(solution, customKey);
                        if (null == ds)
                        {
                            base.ErrMsg = $"{solution} xml menu file can't be found.";
                            return null;
                        }
                        if (null == ds.Tables["Role"] || ds.Tables["Role"].Rows.Count < 1)
                        {
                            base.ErrMsg = $"{solution} menu role table cannot be null.";
                            return null;
                        }
                        if (null == ds.Tables["MenuItem"] || ds.Tables["MenuItem"].Rows.Count < 1)
                        {
                            base.ErrMsg = $"{solution} menu item table cannot be null.";
                            return null;
                        }
                        MenuList menu = this.GetMobileMenu(solution);
                        DataTable dt1 = ds.Tables["Role"];
                        DataTable dt2 = ds.Tables["MenuItem"];
                        if (null != menu)
                        {
                            string module = dt.Rows[0]["CODE"].ToString().Trim();
                            // The order matters. ProcessRoleMenuItems marks the user's roles as
                            // "custom", ProcessRoleMenu then hides every item under those roles,
                            // and ProcessMenuItem re-enables items by tag. Running ProcessMenuItem
                            // first would let the role-level hide overwrite its "Y" values.
                            menu = this.ProcessRoleMenuItems(menu, module, customKey);
                            dt1 = this.ProcessRoleMenu(dt1, menu.Items, dt2);
                            dt2 = this.ProcessMenuItem(dt2, menu.Items);

                            foreach (DataRow dr in dt1.Rows)
                            {
                                var itemText = dr["TEXT"].ToString().Trim();
                                var itemVisible = dr["VISIBLE"].ToString().Trim();
                                // Roles marked "N" or "H" are both skipped along with all their
                                // items.
                                if (itemVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    continue;
                                }
                                else if (itemVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    continue;
                                }

                                // Only items of this role that are marked "Y" or have no VISIBLE
                                // value are picked; a role left with none is not rendered at all.
                                DataRow[] drs = dt2.Select("ROLE_ID='" + dr["ROLE_ID"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                                if (drs.Length == 0)
                                {
                                    continue;
                                }

                                // Each visible role becomes a collapsible entry headed by its
                                // TEXT, with its items in the nested list below.
                                sbMenu.AppendLine(string.Format(@"<li class=''>
                                                <a class=""dropdown-collapse in"" href=""#"">
                                                <i class='icon-edit'></i>
                                                <span>{0}</span>
                                                <i class='icon-angle-down angle-down'></i>
                                                </a>", itemText));

                                sbMenu.AppendLine("<ul class='nav nav-stacked in'>");
                                foreach (DataRow er in drs)
                                {
                                    // Rows with a null VISIBLE passed the filter above and are
                                    // rendered, as are those marked "Y".
                                    if (er["VISIBLE"].ToString().Trim() == "N")
                                    {
                                        continue;
                                    }
                                    string itemName = er["ItemName"].ToString().Trim();
                                    string itemUrl = er["ItemUrl"].ToString().Trim();
                                    // For example, "Emp/List.aspx?type=1" gives url
                                    // "Emp/List.aspx" and query
                                    // "rawurl=Emp/List.aspx&sid=S1&type=1", which is encrypted and
                                    // appended after "?". Text after a second "?" is not carried
                                    // over, and URLs without a query stay unencrypted.
                                    string[] itemsUrl = itemUrl.Split('?');
                                    string url = itemsUrl[0];
                                    if (itemsUrl.Count() > 1)
                                    {
                                        string itemQuery = "rawurl=" + url + "&sid=" + this.SessionId + "&" + itemsUrl[1];
                                        // With PageActiveTime configured, AesUrlEncrypt receives
                                        // that value as a number, except for the epayroll module,
                                        // which uses plain AesEncrypt. Without the setting, every
                                        // query uses AesEncrypt.
                                        if (!string.IsNullOrEmpty(ConfigUtil.Key("PageActiveTime")))
                                        {
                                            itemQuery = module.ToLower() == "epayroll" ? EncryptUtil.AesEncrypt(itemQuery) : EncryptUtil.AesUrlEncrypt(itemQuery, ConfigUtil.Key("PageActiveTime").ToInt());
                                            url = string.Format("{0}?{1}", url, itemQuery);
                                        }
                                        else
                                        {
                                            itemQuery = EncryptUtil.AesEncrypt(itemQuery);
                                            url = string.Format("{0}?{1}", url, itemQuery);
                                        }
                                    }
                                    // Links are made absolute under the solution name from
                                    // PathUtil.
                                    sbMenu.AppendLine(string.Format(@"<li class=''>
                                                    <a href='{0}'>
                                                    <i class='icon-caret-right'></i>
                                                    <span>{1}</span>
                                                    </a>
                                                    </li>", $"/{PathUtil.GetSolutionName()}/{url}", itemName));
                                }
                                sbMenu.AppendLine("</ul>");

                                sbMenu.AppendLine("</li>");
                            }
                        }
                    }
                }
                else
                {
                    // Anchors are numbered megaanchor_1 to megaanchor_n here, and the panel loop
                    // resets counter to 1 so that the i-th panel, megamenu_i, pairs with the i-th
                    // anchor. Both loops walk dt in the same order.
                    int counter = 1;
                    #region Core List
                    foreach (DataRow drow in dt.Rows)
                    {
                        string module = drow["CODE"].ToString().Trim();
                        string resourceName = module;
                        if ((drow["VALUE3"] != DBNull.Value) && (drow["VALUE3"].ToString().Trim().Length > 0))
                            resourceName = drow["VALUE3"].ToString().Trim();
                        // The CSS class is the code lowercased with dots turned into underscores,
                        // for example "HR.Core" becomes "hr_core". The label is VALUE3 when it is
                        // non-blank, otherwise CODE, and the labels "ePayroll" and "EEA" are shown
                        // as "Payroll" and "EA".
                        sbMenu.Append(string.Format("<li id=\"megaanchor_{0}\" class=\"main_menu {1}\"><a href=\"javascript:void(0);\">{2}</a></li>",
                            counter, module.ToLower().Replace(".","_") + (module == solution ? " current" : ""), resourceName == "ePayroll" ? "Payroll" : resourceName == "EEA" ? "EA" : resourceName));
                        counter++;
                    }
                    // The dashboard anchor takes the next number after the modules; with 3 modules
                    // it is megaanchor_4, and the dashboard panel at the end also uses 4.
                    if (includeDashboard)
                    {
                        sbMenu.Append("<li id='megaanchor_" + counter.ToString() + "' class='main_menu dashboard'><a href='javascript:void(0);'>Dashboard</a></li>");
                        counter++;
                    }
                    sbMenu.Append("\r");
                    #endregion Core List

                    #region Detail Core Menu
                    counter = 1;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string module = dt.Rows[i]["CODE"].ToString().Trim();
                        string customKey = dt.Rows[i]["CUSTOM_KEY"].ToString().Trim();

                        string MENU_NAME = "megaanchor_" + counter.ToString(CultureInfo.InvariantCulture);
                        string MENU_CONTAINER = "megamenu_" + counter.ToString(CultureInfo.InvariantCulture);

                        DataSet ds = new DataSet();
                        DataTable dtRole = new DataTable();
                        DataTable dtMenuItem = new DataTable();

                        // The payroll menu comes from EPayrollManager, with the role table at
                        // index 0 and the item table at index 1. No visibility rules are applied
                        // to it.
                        if ("ePayroll" == module)
                        {
                            EPayrollManager epm = new EPayrollManager(this.CredentialToken);
                            ds = epm.GetMenuPayroll();
                            dtRole = ds.Tables[0].Copy();
                            dtMenuItem = ds.Tables[1].Copy();
                        }
                        else
                        {
                            ds = LoadMenu(module, customKey);
                            if (null == ds)
                            {
                                base.ErrMsg = $"{module} xml menu file can't be found.";
                                return null;
                            }
                            if (null == ds.Tables["Role"] || ds.Tables["Role"].Rows.Count < 1)
                            {
                                base.ErrMsg = $"{module} menu role table can't be null.";
                                return null;
                            }
                            if (null == ds.Tables["MenuItem"] || ds.Tables["Role"].Rows.Count < 1)
                            {
                                base.ErrMsg = $"{module} menu item table can't be null.";
                                return null;
                            }
                            MenuList menu = this.GetMenu(module, customKey);
                            dtRole = ds.Tables["Role"];
                            // Rules are applied to a copy of the item table, while the role table
                            // is edited in place inside the freshly loaded DataSet.
                            dtMenuItem = ds.Tables["MenuItem"].Copy();
                            if (null != menu)
                            {
                                menu = this.ProcessRoleMenuItems(menu, module, customKey);
                                dtRole = this.ProcessRoleMenu(dtRole, menu.Items, dtMenuItem);
                                dtMenuItem = this.ProcessMenuItem(dtMenuItem, menu.Items);
                            }
                        }
                        // Menu files without a Reload column get an empty one so the r["Reload"]
                        // read below works for every item.
                        if (!dtMenuItem.Columns.Contains("Reload"))
                            dtMenuItem.Columns.Add("Reload");

                        // Registers the anchor and panel pair with the jkmegamenu script so that
                        // clicking the anchor opens the panel.
                        sb.Append($"jkmegamenu.definemenu(\"{MENU_NAME}\", \"{MENU_CONTAINER}\", \"click\");\n");

                        sbMenu.Append("<div id=\"" + MENU_CONTAINER + "\" class=\"megamenu megamenu-border\">" +
                            "<div class=\"megamenu-content\">");
                        sbMenu.Append("\r\t\t");
                        sbMenu.Append("<div class='column-left'>");
                        // Each visible role with at least one visible item becomes one column,
                        // headed by its TEXT, in the panel's left area.
                        foreach (DataRow row in dtRole.Rows)
                        {
                            var itemText = row["TEXT"].ToString().Trim();
                            var itemVisible = row["VISIBLE"].ToString().Trim();
                            if (itemVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            else if (itemVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            // Uses the same visibility filter as the mobile branch: items marked
                            // "Y" or with no VISIBLE value.
                            DataRow[] rows = dtMenuItem.Select("Role_Id='" + row["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                            if (rows.Length == 0)
                            {
                                continue;
                            }
                            sbMenu.Append("<div class=\"column\">");
                            sbMenu.Append("\r\t\t");
                            sbMenu.Append("<h3>" + itemText + "</h3>");
                            sbMenu.Append("\r\t\t");
                            sbMenu.Append("<ul>");
                            sbMenu.Append("\r\t\t\t");

                            foreach (DataRow r in rows)
                            {
                                if (r["VISIBLE"].ToString().Trim() == "N")
                                {
                                    continue;
                                }
                                string itemName = r["ItemName"].ToTrim();
                                string itemUrl = r["ItemUrl"].ToTrim();
                                string itemImage = r["ImgUrl"].ToTrim();
                                string itemTag = r["Tag"].ToTrim();
                                string itemReload = r["Reload"].ToTrim();
                                string[] itemsUrl = itemUrl.Split('?');
                                string url = itemsUrl[0];
                                if (itemsUrl.Count() > 1)
                                {
                                    string itemQuery = "rawurl=" + url + "&sid=" + this.SessionId + "&" + itemsUrl[1];
                                    if (!string.IsNullOrEmpty(ConfigUtil.Key("PageActiveTime")))
                                    {
                                        itemQuery = module.ToLower() == "epayroll" ? EncryptUtil.AesEncrypt(itemQuery) : EncryptUtil.AesUrlEncrypt(itemQuery, ConfigUtil.Key("PageActiveTime").ToInt());
                                        url = string.Format("{0}?{1}", url, itemQuery);
                                    }
                                    else
                                    {
                                        itemQuery = EncryptUtil.AesEncrypt(itemQuery);
                                        url = string.Format("{0}?{1}", url, itemQuery);
                                    }
                                }
                                // The target URL goes in the rel attribute, and the href is a
                                // no-op. The id is built from the tag with spaces replaced, so
                                // "Emp List" gives "nav-menu-item_Emp_List", and the ImgUrl
                                // becomes the item's background icon.
                                sbMenu.Append("<li style=\"background: url(" + itemImage + ") no-repeat;\"><a id=\"nav-menu-item_" + itemTag.Replace(" ", "_") + "\"" +
                                              " href=\"javascript:void(0);\"" +
                                              " rel=\"" + url + "\"" +
                                              " reload=\"" + itemReload + "\">" + itemName + "</a></li>");

                                sbMenu.Append("\r\t\t\t");
                            }

                            sbMenu.Append("\r\t\t");
                            sbMenu.Append("</ul>");
                            sbMenu.Append("\n\r\t");
                            sbMenu.Append("</div>");
                            sbMenu.Append("\n");
                        }
                        sbMenu.Append("</div>\n\r");
                        sbMenu.Append("<div class=\"column-right\">");
                        // The right column shows an image named after the module code, such as
                        // Images/TopMenuIcon/HR.png.
                        sbMenu.Append($"<img src='Images/TopMenuIcon/{module}.png'/>");
                        sbMenu.Append("</div>");
                        sbMenu.Append("<div style=\"clear: left;\"></div></div></div>");
                        sbMenu.Append("\n");
                        counter++;
                    }
                    #endregion Detail Core Menu

                    // The dashboard panel has a fixed "Main" entry and then one entry per module
                    // whose rel is Dashboard2.aspx with an encrypted "m=CODE" query. Labels use
                    // VALUE3 or CODE without the Payroll and EA renames.
                    if (includeDashboard)
                    {
                        var menu_name = "megaanchor_" + counter.ToString();
                        var menu_container = "megamenu_" + counter.ToString();
                        sb.Append($"jkmegamenu.definemenu(\"{menu_name}\", \"{menu_container}\", \"click\");\n");
                        sbMenu.Append("<div id='megamenu_" + counter.ToString() + "' class='megamenu megamenu-border'> \r");
                        sbMenu.Append("\t<div class='megamenu-content'> \r");
                        sbMenu.Append("\t\t<div class='column-left'> \r");
                        sbMenu.Append("\t\t\t<div class='column'> \r");
                        sbMenu.Append("\t\t\t\t<h3>Dashboard</h3> \r");
                        sbMenu.Append("\t\t\t\t<ul> \r");
                        sbMenu.Append("<li style='background: url(Images/MenuIcon/mnuView.gif) no-repeat;'><a id='nav-menu-item_dsMain'  href='javascript:void(0);' rel='Dashboard2.aspx?' reload=''>Main</a></li> \r");

                        foreach (DataRow drow in dt.Rows)
                        {
                            string module = drow["CODE"].ToString().Trim();
                            string name = module;
                            if ((drow["VALUE3"] != DBNull.Value) && (drow["VALUE3"].ToString().Trim().Length > 0))
                            {
                                name = drow["VALUE3"].ToString().Trim();
                            }
                            string item_url = EncryptUtil.AesEncrypt("m=" + module);
                            sbMenu.Append("<li style='background: url(Images/MenuIcon/mnuView.gif) no-repeat;'><a id='nav-menu-item_ds" + module + "'  href='javascript:void(0);' rel='Dashboard2.aspx?" + item_url + "' reload=''>" + name + "</a></li> \r");
                        }

                        sbMenu.Append("\t\t\t\t</ul> \r");
                        sbMenu.Append("\t\t\t</div> \r");
                        sbMenu.Append("\t\t</div> \r");
                        sbMenu.Append("\t\t<div class='column-right'><img src='Images/TopMenuIcon/Dashboard.png'/></div> \r");
                        sbMenu.Append("\t\t<div style='clear: left;'></div> \r");
                        sbMenu.Append("\t</div> \r");
                        sbMenu.Append("</div> \r");

                        counter++;
                    }
                }
            }

            sb.Append("</script>");
            // The script is appended after the markup so the anchors and panels it names already
            // exist when it runs.
            return sbMenu.AppendLine(sb.ToString()).ToString();
        }

        /// <summary>
        /// Uses the Language subfolder when it exists and stores it in MenuPath. The prefix is "m"
        /// on mobile and "menu" otherwise, or "s" when the path ends in "s", checked after the
        /// language folder is added. For example, with root R, language en, company C1, module HR
        /// and key K, the files tried are R\en\C1\menu_HR.xml, then R\en\menu_HR.K.xml, then
        /// R\en\menu_HR.xml, and an exception is thrown if none exists.
        /// </summary>
        public DataSet LoadMenu(string module, string customKey = "")
        {
            if (null != this.CredentialToken.Language)
            {
                var path = MenuPath + "\\" + this.CredentialToken.Language;
                if(Directory.Exists(path)) MenuPath = MenuPath + "\\" + this.CredentialToken.Language;
            }

            var menuType = IsMobile ? "m" : "menu";
            if (MenuPath.EndsWith("s")) menuType = "s";
            string menuXmlPath = System.IO.Path.Combine(MenuPath + "\\" + this.CredentialToken.Company + "\\", menuType + "_" + module + ".xml");
            if (!File.Exists(menuXmlPath))
            {
                menuXmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.{2}.xml", menuType, module, customKey));
                if (!File.Exists(menuXmlPath)) // have not custom key
                {
                    menuXmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.xml", menuType, module)); // core xml file
                    if (!File.Exists(menuXmlPath))
                    {
                        throw new Exception("The menu path is not found. [" + menuXmlPath + "] ");
                    }
                }
            }
            XmlMenu xMenu = new XmlMenu(menuXmlPath);
            return xMenu.LoadXml();
        }

        /// <summary>
        /// Resolves files like LoadMenu but under an "x" subfolder with the "x" prefix, using the
        /// same company, custom key and core fallbacks. Because "\x" is appended to MenuPath
        /// itself, a second call on the same instance looks under "...\x\x".
        /// </summary>
        public DataSet LoadMenuX(string module, string customKey = "")
        {
            if (null != this.CredentialToken.Language)
            {
                var path = MenuPath + "\\" + this.CredentialToken.Language;
                if (Directory.Exists(path)) MenuPath = MenuPath + "\\" + this.CredentialToken.Language;
            }

            MenuPath = MenuPath + "\\x";
            var menuType = "x";
            string menuXmlPath = System.IO.Path.Combine(MenuPath + "\\" + this.CredentialToken.Company + "\\", menuType + "_" + module + ".xml");
            if (!File.Exists(menuXmlPath))
            {
                menuXmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.{2}.xml", menuType, module, customKey));
                if (!File.Exists(menuXmlPath)) // have not custom key
                {
                    menuXmlPath = System.IO.Path.Combine(MenuPath, string.Format("{0}_{1}.xml", menuType, module)); // core xml file
                    if (!File.Exists(menuXmlPath))
                    {
                        throw new Exception("The menu path is not found. [" + menuXmlPath + "] ");
                    }
                }
            }
            XmlMenu xMenu = new XmlMenu(menuXmlPath);
            return xMenu.LoadXml();
        }

        /// <summary>
        /// Calls GetMenu(module) by reflection on the type "&lt;WebName&gt;.Core.SolutionProcess"
        /// in the module's web assembly. When a custom key is given, it first tries the
        /// "&lt;WebName&gt;.&lt;key&gt;" assembly, for example "HRWeb.K1.Core.SolutionProcess", and
        /// falls back to the base assembly when that call returns null. A null base result yields
        /// an empty MenuList.
        /// </summary>
        public MenuList GetMenu(string module, string customKey = "")
        {
            ModuleHandler mh = new ModuleHandler(this.CredentialToken);
            ModuleEntity me = mh.Locate(module);

            if (!string.IsNullOrEmpty(customKey))
            {
                var customAssembly = me.WebName + "." + customKey;
                var result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethodNull(customAssembly, customAssembly + ".Core.SolutionProcess", "GetMenu", new object[] { module }, null);
                if (null != result) return result as MenuList;
            }

            object ret = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(me.WebName, me.WebName + ".Core.SolutionProcess", "GetMenu", new object[] { module });
            MenuList menu = new MenuList();
            if (null != ret)
                menu = ret as MenuList;
            return menu;
        }

        /// <summary>
        /// Same reflective lookup as GetMenu but calls GetMobileMenu and tries no custom-key
        /// assembly.
        /// </summary>
        public MenuList GetMobileMenu(string module)
        {
            ModuleHandler mh = new ModuleHandler(this.CredentialToken);
            ModuleEntity me = mh.Locate(module);

            object ret = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(me.WebName, me.WebName + ".Core.SolutionProcess", "GetMobileMenu", new object[] { module });
            MenuList menu = new MenuList();
            if (null != ret)
                menu = ret as MenuList;
            return menu;
        }

        /// <summary>
        /// Sets each role row's VISIBLE to "Y" or "N" from every VisibleRoleMenu rule whose Role
        /// equals the row's TYPE; when several rules match, the last one wins. The ROLE_IDs of
        /// roles whose rule carries "custom" are collected, and every item under them in dt2 is set
        /// to "N", so only items re-enabled by ProcessMenuItem remain visible. Both tables are
        /// changed in place.
        /// </summary>
        public DataTable ProcessRoleMenu(DataTable dt, List<MenuItem> itms, DataTable dt2 = null)
        {
            List<string> customUsrs = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                var roleid = dr["ROLE_ID"].ToTrim();
                var role = dr["TYPE"].ToTrim();
                foreach (MenuItem mi in itms.Where(i=>i.Action== "VisibleRoleMenu"))
                {
                    if (mi.Role == role)
                    {
                        dr["VISIBLE"] = mi.ActionValue1.Equals("true", StringComparison.CurrentCultureIgnoreCase)?"Y":"N";
                        if (mi.ActionValue2 == "custom") customUsrs.Add(roleid);
                    }
                }
            }
            dt.AcceptChanges();

            if (dt2 != null)
            {
                foreach (DataRow dr in dt2.Rows)
                {
                    var roleid = dr["ROLE_ID"].ToTrim();
                    foreach (string id in customUsrs)
                    {
                        if (id == roleid) dr["VISIBLE"] = "N";
                    }
                }
                dt2.AcceptChanges();
            }
            return dt;
        }

        /// <summary>
        /// Matches VisibleMenuItem rules to rows by TAG, compared with ActionValue1, and sets "Y"
        /// when ActionValue2 is "true" or "N" otherwise; the last matching rule wins. Rows with no
        /// rule keep their VISIBLE value, and a null value still passes the render filter.
        /// </summary>
        public DataTable ProcessMenuItem(DataTable dt,List<MenuItem> itms)
        {
            foreach (DataRow dr in dt.Rows)
            {
                var tag = dr["TAG"].ToString().Trim();
                foreach (MenuItem mi in itms.Where(i => i.Action == "VisibleMenuItem"))
                {
                    if (mi.ActionValue1 == tag)
                    {
                        dr["VISIBLE"] = mi.ActionValue2.Equals("true", StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
                    }
                }
            }
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Merges the user's profile rules into the module's MenuList and returns the same modified
        /// object; ADMIN and users without profile rules get it unchanged. For each profile role R,
        /// the menu's role rules for R become "custom" and its item rules for R become "false".
        /// Each profile tag is then set to "true" wherever a menu rule has that tag, whatever that
        /// rule's role, or is added as a new rule. For example, with profile R/T1 and menu rules
        /// R/T1 and R/T2, T1 ends "true" and T2 "false".
        /// </summary>
        public virtual MenuList ProcessRoleMenuItems(MenuList menus, string module, string customKey)
        {
            if (this.CredentialToken.LoginId.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
                return menus;

            List<MenuItem> roleItems = GetRoleMenuItems(module);
            if (!roleItems.Any())
                return menus;
            foreach (MenuItem role in roleItems.Where(r=>r.Action == "VisibleRoleMenu"))
            {
                foreach (MenuItem mitem in menus.Items.Where(m => m.Action == "VisibleRoleMenu"))
                {
                    if (role.Role == mitem.Role)
                    {
                        mitem.ActionValue2 = "custom";
                    }
                }
                foreach(MenuItem mitem in menus.Items.Where(m => m.Action == "VisibleMenuItem"))
                {
                    if (role.Role == mitem.Role)
                    {
                        mitem.ActionValue2 = "false";
                    }
                }
            }
            foreach (MenuItem roleItem in roleItems.Where(r => r.Action == "VisibleMenuItem"))
            {
                bool exist = false;
                foreach (MenuItem menuItem in menus.Items.Where(m => m.Action == "VisibleMenuItem"))
                {
                    if (roleItem.ActionValue1 == menuItem.ActionValue1)
                    {
                        menuItem.ActionValue2 = "true";
                        exist = true;
                    }
                }
                if(!exist) menus.AddItem("VisibleMenuItem", module, roleItem.Role, roleItem.ActionValue1, "true");
            }

            return menus;
        }

        /// <summary>
        /// Returns no rules when the token has no EmpNo. Otherwise it gathers the distinct menu
        /// profiles of the employee's roles in the module and quotes them for an IN-style list with
        /// single quotes doubled, so ["A", "B'C"] gives "'A','B''C'". It then builds one
        /// VisibleRoleMenu rule per distinct ROLE and one VisibleMenuItem rule per returned row,
        /// carrying the tag, title and sort number.
        /// </summary>
        protected virtual List<MenuItem> GetRoleMenuItems(string module)
        {
            List<MenuItem> mitems = new List<MenuItem>();
            if (string.IsNullOrEmpty(this.CredentialToken.EmpNo))
                return mitems;

            RoleParam rp = new RoleParam();
            rp.Query.Module = module;
            rp.Query.EmpNo = this.CredentialToken.EmpNo;
            rp.Query.HasRole = true;
            rp.Query.HasMenu = true;
            IEnumerable<RoleEntity> roles = new RoleHandler(this.CredentialToken).GetEntities(rp);

            List<string> codes = new List<string>();
            foreach(RoleEntity re in roles)
            {
                if (!codes.Contains(re.MenuProfile))
                    codes.Add(re.MenuProfile);
            }

            if (codes.Any())
            {
                string codesParam = string.Format("'{0}'", string.Join("','", codes.Select(code => (code ?? string.Empty).Replace("'", "''"))));
                MenuParam mp = new MenuParam();
                mp.Query.Module = module;
                mp.Query.inProfile = codesParam;
                DataTable dt = new RoleMenuHandler(this.CredentialToken).Get(mp);
                if (dt.Rows.Count > 0)
                {
                    var roles_1 = dt.AsEnumerable().Select(m => m.Field<string>("ROLE").ToTrim()).Distinct();
                    foreach (string role in roles_1)
                    {
                        MenuItem mitem = new MenuItem();
                        mitem.Action = "VisibleRoleMenu";
                        mitem.Module = module;
                        mitem.Role = role;
                        mitem.ActionValue1 = "true";
                        mitem.ActionValue2 = "";
                        mitems.Add(mitem);
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        MenuItem mitem = new MenuItem();
                        mitem.Action = "VisibleMenuItem";
                        mitem.Module = module;
                        mitem.Role = dr["ROLE"].ToTrim();
                        mitem.ActionValue1 = dr["TAG"].ToTrim();
                        mitem.ActionValue2 = "true";
                        mitem.Title = (dr["ITEM_NAME"] == null || dr["ITEM_NAME"].ToString().Length <= 0) ? "" : dr["ITEM_NAME"].ToTrim();
                        mitem.OrderNo = dr["SORT_NO"].ToIntNull();
                        mitems.Add(mitem);
                    }
                }
            }
            return mitems;
        }

        /// <summary>
        /// Finds the first role row whose TYPE equals role, then scans that role's items in order.
        /// The first item whose PAGEPATH or ITEMURL, cut just after ".aspx", appears in url
        /// (ignoring case) supplies the ITEMNAME. For example, ITEMURL "Emp/List.aspx?x=1" matches
        /// the url "/app/Emp/List.aspx?k=abc". Returns an empty string when the tables, the role or
        /// a match are missing.
        /// </summary>
        public string GetPageName(string module, string role, string customKey, string url, bool isPayrollLoginIn = false)
        {
            string pageName = string.Empty;
            DataSet ds = isPayrollLoginIn ? new EPayrollManager(this.CredentialToken).GetMenuPayroll() : this.LoadMenu(module, customKey);

            if (null == ds.Tables["Role"])
                return string.Empty;
            else if (null == ds.Tables["MENUITEM"])
                return string.Empty; 
            string roleid = string.Empty;
            DataTable dtRole = ds.Tables["ROLE"];
            DataTable dtMenuItem = ds.Tables["MENUITEM"];
            foreach (DataRow dr in dtRole.Rows)
            {
                if (dr["TYPE"].ToTrim() == role)
                {
                    roleid = dr["ROLE_ID"].ToTrim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(roleid))
                return string.Empty;

            foreach (DataRow dr in dtMenuItem.Rows)
            {
                if (dr["ROLE_ID"].ToTrim() == roleid)
                {
                    // PAGEPATH is tried first, only when that column exists and both it and
                    // ITEMURL contain ".aspx"; otherwise the ITEMURL check below decides.
                    if (dtMenuItem.Columns.Contains("PAGEPATH"))
                    {
                        if (!string.IsNullOrEmpty(dr["PAGEPATH"].ToTrim()) && dr["ITEMURL"].ToTrim().Contains(".aspx")
                            && dr["PAGEPATH"].ToTrim().Contains(".aspx")
                            && url.IndexOf(dr["PAGEPATH"].ToTrim().Substring(0, dr["PAGEPATH"].ToTrim().IndexOf(".aspx")) + ".aspx", StringComparison.InvariantCultureIgnoreCase) >-1)
                        {
                            pageName = dr["ITEMNAME"].ToTrim();
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(dr["ITEMURL"].ToTrim()) && dr["ITEMURL"].ToTrim().Contains(".aspx")
                        && url.IndexOf(dr["ITEMURL"].ToTrim().Substring(0, dr["ITEMURL"].ToTrim().IndexOf(".aspx")) + ".aspx", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        pageName = dr["ITEMNAME"].ToTrim();
                        break;
                    }
                }
            }
            return pageName;
        }
    }
}
