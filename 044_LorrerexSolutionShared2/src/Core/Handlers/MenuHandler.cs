/*
 * Turns per-module menu definitions, read as DataSets from XML files, into Bootstrap navbar HTML:
 * module dropdowns, an action menu, a header menu, a sign-in box and a mega menu, plus a page
 * search over menu item names. The module and action paths each run in three steps: a Get*Source
 * method loads one MenuSource per module or action, a Process* method applies permission results
 * fetched by reflection from each module's SolutionProcess, and a Build* method renders the
 * result. Sources travel between these steps in a shared List<MenuSource>. When loading fails, the
 * error text is left in the inherited ErrMsg and null is returned up the chain.
 * GetActionMenuSource changes the inherited MenuPath, so later file loads on the same instance
 * read from the Action folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;

namespace Lorrerex.Solution.Shared2.Core.Handlers
{
    /// <summary>
    /// Relies on the base handler for LoadMenu, MenuPath, ErrMsg, CredentialToken, IsMobile and the
    /// ProcessRoleMenuItems, ProcessRoleMenu and ProcessMenuItem helpers that this class calls but
    /// does not declare.
    /// </summary>
    public class MenuHandler : Lorrerex.Solution.Shared.Core.Handlers.MenuHandler
    {
        public MenuHandler(CredentialToken credentialToken, string path, bool isMobile = false)
            : base(credentialToken, path, isMobile)
        {
        }

        /// <summary>
        /// Renders one navbar dropdown per source, in list order, each holding one column block per
        /// role that has at least one visible item. Expects every DataSet to have Role and MenuItem
        /// tables, and MenuItem must carry a Reload column, which ProcessModuleMenuSource adds. An
        /// empty list gives an empty string.
        /// </summary>
        public string BuildMenu(List<MenuSource> source)
        {
            string menu = "";

            foreach (MenuSource s in source)
            {
                string module = s.Module;
                string moduleName = s.ModuleName;
                DataSet ds = s.DataSet;

                DataTable dtRole = ds.Tables["Role"];
                DataTable dtMenuItem = ds.Tables["MenuItem"].Copy();

                // This count includes roles that are later skipped because they have no items, so
                // the column width and the columns-N class can allow for more blocks than are
                // actually rendered.
                DataRow[] visibleRole = dtRole.Select("VISIBLE<>'N' AND VISIBLE<>'H'");
                string colCss = GetColumnCss(visibleRole.Length, "lg");

                string txRole = "";

                foreach (DataRow rowRole in dtRole.Rows)
                {
                    string roleText = rowRole["TEXT"].ToTrim();
                    string roleVisible = rowRole["VISIBLE"].ToTrim();

                    if (roleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))//by role setting
                        continue;

                    //h: dont have permission but the menu is visible
                    if (roleVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    // The filter lets through items whose VISIBLE is "Y" or null, and the loop
                    // renders both; a role with no such items is dropped by the empty check below.
                    DataRow[] menus = dtMenuItem.Select("Role_Id='" + rowRole["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                    if (menus.Length == 0)
                        continue;

                    string txMenu = "";

                    foreach (DataRow rowMenu in menus)
                    {
                        if (rowMenu["VISIBLE"].ToString().Trim() == "N")
                            continue;

                        string itemName = rowMenu["ItemName"].ToTrim();
                        string itemUrl = rowMenu["ItemUrl"].ToTrim();
                        string imgUrl = rowMenu["ImgUrl"].ToTrim();
                        string tag = rowMenu["Tag"].ToTrim();
                        string reload = rowMenu["Reload"].ToTrim();

                        // Only the query string is encrypted. For example,
                        // "Leave/Apply.aspx?mode=new" keeps "Leave/Apply.aspx" in plain text and
                        // has "mode=new" replaced by its AES output; a URL without '?' is used
                        // unchanged.
                        var uri = itemUrl.Split('?');
                        string encryptUri = uri[0];
                        if (uri.Count() > 1)
                        {
                            string encryptParam = EncryptUtil.AesEncrypt(uri[1]);
                            encryptUri = string.Format("{0}?{1}", encryptUri, encryptParam);
                        }

                        // The link goes nowhere by itself: the target travels in rel with a
                        // leading slash, and the reload attribute is copied from the item row, so
                        // page script has to read both. The Tag value becomes the element id.
                        txMenu += @"<a id=""" + tag + @""" class=""dropdown-item ts-menu-item"" href=""javascript:void(0);"" rel=""/" + encryptUri + @""" reload=""" + reload + @""">
                                                <i class=""fa fa-chevron-circle-right""></i>
                                                " + itemName + @"
                                            </a>" + Environment.NewLine;
                    }

                    // Each role becomes one column whose lg width comes from colCss, headed by the
                    // role's TEXT.
                    txRole += @"<div class=""col-md-12 " + colCss + @""">
                                        <h6 class=""dropdown-header font-weight-bold text-uppercase ts-menu"">" + roleText + @"</h6>
                                        " + txMenu + @"
                                    </div>" + Environment.NewLine;
                }

                // Module code fills placeholders 0 and 3, so the toggle id navbar{code} and the
                // menu's aria-labelledby always match; placeholder 2 is the visible role count.
                var menuItem = string.Format(@"<li class=""nav-item dropdown"">
                                        <a class=""nav-link dropdown-toggle font-weight-bold text-uppercase ts-menu"" href=""#"" id=""navbar{0}"" data-toggle=""dropdown"" aria-haspopup=""true"" aria-expanded=""false"">
                                            {1}
                                        </a>
                                        <div class=""dropdown-menu columns-{2}"" aria-labelledby=""navbar{3}"">
                                            <div class=""row"">
                                                {4}
                                            </div>
                                        </div>
                                     </li>", module, moduleName, visibleRole.Length, module, txRole);

                menu += menuItem;
            }

            return menu;
        }

        /// <summary>
        /// Same role and item filtering and rendering as BuildMenu, but wraps the result in a
        /// right-aligned action dropdown with an icon and an optional description, and omits the
        /// row wrapper and columns class.
        /// </summary>
        public string BuildActionMenu(List<MenuSource> source)
        {
            string menu = "";

            foreach (MenuSource s in source)
            {
                string module = s.Module;
                string moduleName = s.ModuleName;
                string desc = s.Description;
                string icon = s.Icon;
                DataSet ds = s.DataSet;

                DataTable dtRole = ds.Tables["Role"];
                DataTable dtMenuItem = ds.Tables["MenuItem"].Copy();

                DataRow[] visibleRole = dtRole.Select("VISIBLE<>'N' AND VISIBLE<>'H'");
                string colCss = GetColumnCss(visibleRole.Length, "lg");

                string txRole = "";

                foreach (DataRow rowRole in dtRole.Rows)
                {
                    string roleText = rowRole["TEXT"].ToTrim();
                    string roleVisible = rowRole["VISIBLE"].ToTrim();

                    if (roleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))//by role setting
                        continue;

                    //h: dont have permission but the menu is visible
                    if (roleVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    DataRow[] menus = dtMenuItem.Select("Role_Id='" + rowRole["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                    if (menus.Length == 0)
                        continue;

                    string txMenu = "";

                    foreach (DataRow rowMenu in menus)
                    {
                        if (rowMenu["VISIBLE"].ToString().Trim() == "N")
                            continue;

                        string itemName = rowMenu["ItemName"].ToTrim();
                        string itemUrl = rowMenu["ItemUrl"].ToTrim();
                        string imgUrl = rowMenu["ImgUrl"].ToTrim();
                        string tag = rowMenu["Tag"].ToTrim();
                        string reload = rowMenu["Reload"].ToTrim();

                        var uri = itemUrl.Split('?');
                        string encryptUri = uri[0];
                        if (uri.Count() > 1)
                        {
                            string encryptParam = EncryptUtil.AesEncrypt(uri[1]);
                            encryptUri = string.Format("{0}?{1}", encryptUri, encryptParam);
                        }

                        // Unlike BuildMenu, rel gets the encrypted URL with no leading slash.
                        txMenu += @"<a id=""" + tag + @""" class=""dropdown-item ts-menu-item"" href=""javascript:void(0);"" rel=""" + encryptUri + @""" reload=""" + reload + @""">
                                                <i class=""fa fa-chevron-circle-right""></i>
                                                " + itemName + @"
                                            </a>" + Environment.NewLine;
                    }

                    txRole += @"<div class=""col-md-12 " + colCss + @""">
                                        <h6 class=""dropdown-header font-weight-bold text-uppercase ts-menu"">" + roleText + @"</h6>
                                        " + txMenu + @"
                                    </div>" + Environment.NewLine;
                }

                // An empty or null description leaves no extra div.
                string div = !string.IsNullOrEmpty(desc) ? "<div class='text-wrap ts-text-size4'>" + desc + "</div>" : "";
                // The icon is shown only below the lg breakpoint and the name with its description
                // only from lg upward, so on small screens the toggle shows just the Font Awesome
                // icon.
                string menuItem = @"<li class='nav-item dropdown'>
                                       <a class='nav-link text-white ts-text-size2' href='#' id='navbar" + module + @"' data-toggle='dropdown' aria-haspopup='true' aria-expanded='false'>
                                           <i class='fa " + icon + @" d-lg-none'></i>
                                           <div class='d-none d-lg-flex flex-lg-column'>
                                               <div class='font-weight-bold text-nowrap text-uppercase ts-menu'>" + moduleName + @"</div>
                                               " + div + @"
                                           </div>
                                       </a>
                                       <div class='dropdown-menu dropdown-menu dropdown-menu-md-right action-menu' aria-labelledby='navbar" + module + @"'>
                                           " + txRole + @"
                                       </div>
                                   </li>";

                menu += menuItem;
            }

            return menu;
        }

        /// <summary>
        /// Reads display-name overrides from module.xml in the current MenuPath folder.
        /// BuildModuleMenu looks entries up by module code, so the first table is expected to
        /// produce a dictionary keyed that way.
        /// </summary>
        public Dictionary<string, object> LoadModuleMenu()
        {
            string filePath = MenuPath + "\\module.xml";
            if (File.Exists(filePath))
            {
                DataSet doc = new DataSet();
                doc.ReadXml(filePath);

                return doc.Tables[0].ToDictionary();
            }
            // A missing file is not an error: the empty dictionary leaves every name as
            // GetModuleMenuSource chose it.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The order matters: names from module.xml override the table names, then permissions are
        /// applied, and only then is HTML rendered. If GetModuleMenuSource fails it returns null,
        /// and this method then returns null too; the reason is in ErrMsg.
        /// </summary>
        public string BuildModuleMenu(string company, bool isPayrollLogin = false)
        {
            List<MenuSource> source = GetModuleMenuSource(company, isPayrollLogin);
            if (source == null)
                return null;

            var modules = LoadModuleMenu();
            // A module missing from module.xml keeps its VALUE3 or CODE name.
            foreach (MenuSource s in source.Where(s => modules.ContainsKey(s.Module)))
                s.ModuleName = modules[s.Module].ToString();

            ProcessModuleMenuSource(source, isPayrollLogin);

            string menu = BuildMenu(source);
            return menu;
        }

        /// <summary>
        /// Asks the module's own web assembly for its menu permissions. The located WebName is used
        /// both as the first argument and as the prefix of the type name, so for a WebName of X the
        /// method GetMenu is called on X.Core.SolutionProcess with the module code.
        /// </summary>
        public MenuList GetMenuFromSolutionProcess(string module)
        {
            string className = new ModuleHandler(CredentialToken, false).Locate(module).WebName;
            var objMenu = ReflectionUtilSingleton.Instance.InvokeMethod(className, className + ".Core.SolutionProcess", "GetMenu", new object[] { module });
            var menuList = new MenuList();
            // A null result yields an empty MenuList, but a non-null result that is not a MenuList
            // turns into null through the as cast.
            if (objMenu != null) menuList = objMenu as MenuList;

            return menuList;
        }
        /// <summary>
        /// Builds one MenuSource per module row, loading each module's menu XML with its custom
        /// key. The first module whose file or Role table is missing stops the whole method: ErrMsg
        /// names it, and the sources gathered so far are discarded in favour of null.
        /// </summary>
        public List<MenuSource> GetModuleMenuSource(string company, bool isPayrollLogin = false)
        {
            DataTable dtModules = new ModuleHandler(CredentialToken, IsMobile).GetModules(isPayrollLogin, company);

            List<MenuSource> source = new List<MenuSource>();

            // When no module table comes back, the result is an empty list rather than null, so
            // the menu renders as an empty string without any error.
            if (dtModules != null)
            {
                // An ADMIN login, matched without regard to case, gets an extra System module
                // named "System Setup" with SORT_NO 99. It is appended after the loaded rows, and
                // this method does not sort by SORT_NO.
                if (CredentialToken.LoginId.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    DataRow row = dtModules.NewRow();
                    row["MODULE"] = "Module";
                    row["CODE"] = "System";
                    row["VALUE1"] = "T";
                    row["VALUE3"] = "System Setup";
                    row["SORT_NO"] = "99";
                    dtModules.Rows.Add(row);
                }

                // Empty or null SORT_NO values are replaced with "0" so every row carries a sort
                // value.
                foreach (DataRow rowModule in dtModules.Rows)
                {
                    if ((rowModule["SORT_NO"] == DBNull.Value) || (rowModule["SORT_NO"].ToString().Trim().Length == 0))
                        rowModule["SORT_NO"] = "0";
                }
                // Commits the added row and the SORT_NO edits, so every row's state is Unchanged
                // from here on.
                dtModules.AcceptChanges();

                foreach (DataRow row in dtModules.Rows)
                {
                    string module = row["CODE"].ToTrim();
                    string key = row["CUSTOM_KEY"].ToTrim();

                    // The display name falls back to the module code when VALUE3 is empty; for
                    // example CODE "HR" with an empty VALUE3 is shown as "HR".
                    string moduleName = module;
                    if ((row["VALUE3"] != DBNull.Value) && (row["VALUE3"].ToTrim().Length > 0))
                        moduleName = row["VALUE3"].ToTrim();

                    var menuDs = LoadMenu(module, key);
                    if (menuDs == null)
                    {
                        ErrMsg = module + " xml menu file can't be found.";
                        return null;
                    }

                    if (menuDs.Tables["Role"] == null || menuDs.Tables["Role"].Rows.Count < 1)
                    {
                        ErrMsg = module + " menu role table can't be null.";
                        return null;
                    }

                    if (menuDs.Tables["MenuItem"] == null || menuDs.Tables["Role"].Rows.Count < 1)
                    {
                        ErrMsg = module + " menu item table can't be null.";
                        return null;
                    }

                    // CustomKey is kept so ProcessModuleMenuSource can pass it to
                    // ProcessRoleMenuItems.
                    var menuSource = new MenuSource()
                    {
                        Module = module,
                        ModuleName = moduleName,
                        CustomKey = key,
                        DataSet = menuDs
                    };

                    source.Add(menuSource);
                }
            }

            return source;
        }

        /// <summary>
        /// Applies each module's permission rules to its Role and MenuItem tables, then makes sure
        /// a Reload column exists, because BuildMenu reads one from every item row.
        /// </summary>
        public void ProcessModuleMenuSource(List<MenuSource> source, bool isPayrollLogin = false)
        {
            foreach (MenuSource s in source)
            {
                string module = s.Module;
                string companyKey = s.CustomKey;
                DataSet ds = s.DataSet;

                DataTable dtRole = ds.Tables["Role"];
                DataTable dtMenuItem = ds.Tables["MenuItem"];

                // For a payroll login no SolutionProcess is consulted, so the tables are rendered
                // as the XML defines them, apart from the Reload column.
                if (!isPayrollLogin)
                {
                    // Order matters: the module's raw MenuList is first passed through
                    // ProcessRoleMenuItems with its custom key, and only that result is applied to
                    // roles and then to items.
                    var menu = GetMenuFromSolutionProcess(module);
                    menu = ProcessRoleMenuItems(menu, module, companyKey);
                    dtRole = ProcessRoleMenu(dtRole, menu.Items);
                    dtMenuItem = ProcessMenuItem(dtMenuItem, menu.Items);
                }

                // The column is added to whichever table dtMenuItem holds at this point.
                if (!dtMenuItem.Columns.Contains("Reload")) dtMenuItem.Columns.Add("Reload");
            }
        }

        /// <summary>
        /// Runs the action pipeline in order: load the sources from the Action folder, apply every
        /// module's action permissions, then render. It returns null when loading fails, with the
        /// reason in ErrMsg.
        /// </summary>
        public string BuildActionMenu()
        {
            List<MenuSource> source = GetActionMenuSource();
            if (source == null)
                return null;

            ProcessActionMenuSource(source);

            string menu = BuildActionMenu(source);
            return menu;
        }

        /// <summary>
        /// Same reflective lookup as GetMenuFromSolutionProcess, but calls GetAction, and follows
        /// the same null and cast rules.
        /// </summary>
        public MenuList GetActionFromSolutionProcess(string module)
        {
            string className = new ModuleHandler(CredentialToken, false).Locate(module).WebName;
            var objMenu = ReflectionUtilSingleton.Instance.InvokeMethod(className, className + ".Core.SolutionProcess", "GetAction", new object[] { module });
            var menuList = new MenuList();
            if (objMenu != null) menuList = objMenu as MenuList;

            return menuList;
        }
        /// <summary>
        /// Reads the action index (the Action menu file) and loads one further menu file per
        /// ActionItem row. Each row supplies the tag, name, description and icon shown in the
        /// navbar, and its Xml column names the file that holds that action's roles and items.
        /// </summary>
        public List<MenuSource> GetActionMenuSource()
        {
            List<MenuSource> source = new List<MenuSource>();

            // The appended folder stays on MenuPath after this method returns, so every later
            // LoadMenu on this instance, including the loads below, reads from the Action folder.
            MenuPath += "\\Action";

            DataSet desc = LoadMenu("Action", "");

            DataTable actionTable = desc.Tables["ActionItem"];

            foreach (DataRow row in actionTable.Rows)
            {
                string tag = row["Tag"].ToTrim();
                string name = row["Name"].ToTrim();
                string description = row["Description"].ToTrim();
                string icon = row["Icon"].ToTrim();
                string actionXml = row["Xml"].ToTrim();

                // Action menu files are loaded with no custom key.
                var menuDs = LoadMenu(actionXml, "");
                if (menuDs == null)
                {
                    ErrMsg = name + " xml menu file can't be found.";
                    return null;
                }

                if (menuDs.Tables["Role"] == null || menuDs.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = name + " menu role table can't be null.";
                    return null;
                }

                if (menuDs.Tables["MenuItem"] == null || menuDs.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = name + " menu item table can't be null.";
                    return null;
                }

                // The action's Tag is stored as Module, so it becomes the navbar{tag} element id
                // and the module argument in ProcessActionMenuSource; CustomKey is left unset.
                var menuSource = new MenuSource()
                {
                    Module = tag,
                    ModuleName = name,
                    Description = description,
                    Icon = icon,
                    DataSet = menuDs
                };

                source.Add(menuSource);
            }

            return source;
        }
        /// <summary>
        /// Each action's tables are run through the GetAction results of every module in the system
        /// module list, one module after another, so rules from later modules are applied on top of
        /// earlier ones.
        /// </summary>
        public void ProcessActionMenuSource(List<MenuSource> source)
        {
            var rows = new ModuleHandler(CredentialToken, IsMobile).GetModules(false, "");

            foreach (MenuSource s in source)
            {
                string module = s.Module;
                string companyKey = s.CustomKey;
                DataSet ds = s.DataSet;

                DataTable dtRole = ds.Tables["Role"];
                DataTable dtMenuItem = ds.Tables["MenuItem"];

                foreach (DataRow row in rows.Rows)
                {
                    string company = row["CODE"].ToTrim();
                    var ms = GetActionFromSolutionProcess(company);
                    // Role values whose VisibleRoleMenu entry is "true" are collected first, so
                    // the item list is not changed while it is being enumerated.
                    var itemCompanys = new List<string>();
                    foreach (var item in ms.Items)
                    {
                        if (item.Action == "VisibleRoleMenu" && item.ActionValue1 == "true")
                            itemCompanys.Add(item.Role);
                    }
                    // Each collected role gets an extra VisibleRoleMenu entry tagged with this
                    // action's Module, so the rules from the module's SolutionProcess also apply
                    // to the action menu.
                    foreach (string itemCompany in itemCompanys)
                        ms.AddItem("VisibleRoleMenu", module, itemCompany, "true", "", null);

                    dtRole = ProcessRoleMenu(dtRole, ms.Items);
                    dtMenuItem = ProcessMenuItem(dtMenuItem, ms.Items);
                }
            }
        }

        /// <summary>
        /// Renders the public header menu from the Header file's Module table, one dropdown per
        /// row, using Value as the module file name and Name as its label. No permission processing
        /// is applied, and the same failures as GetModuleMenuSource return null with ErrMsg set.
        /// </summary>
        public string BuildMenu2()
        {
            DataSet ds = LoadMenu("Header", "");

            string txMenu = "";

            foreach (DataRow rowNav in ds.Tables["Module"].Rows)
            {
                string module = rowNav["Value"].ToTrim();
                string moduleName = rowNav["Name"].ToTrim();

                DataSet doc = new DataSet();
                DataTable dtRole = new DataTable();
                DataTable dtMenuItem = new DataTable();

                // Header modules are loaded without a custom key.
                doc = LoadMenu(module, "");
                if (doc == null)
                {
                    ErrMsg = module + " xml menu file can't be found.";
                    return null;
                }

                if (doc.Tables["Role"] == null || doc.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = module + " menu role table can't be null.";
                    return null;
                }

                if (doc.Tables["MenuItem"] == null || doc.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = module + " menu item table can't be null.";
                    return null;
                }

                dtRole = doc.Tables["Role"];
                dtMenuItem = doc.Tables["MenuItem"].Copy();

                // The Reload column is added to the copy, so the rendering below can read it even
                // when the XML has none.
                if (!dtMenuItem.Columns.Contains("Reload")) dtMenuItem.Columns.Add("Reload");
                string txRole = "";

                DataRow[] visibleRole = dtRole.Select("VISIBLE<>'N' AND VISIBLE<>'H'");
                string colCss = GetColumnCss(visibleRole.Length, "lg");

                foreach (DataRow rowRole in dtRole.Rows)
                {
                    string roleText = rowRole["TEXT"].ToTrim();
                    string roleVisible = rowRole["VISIBLE"].ToTrim();

                    if (roleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))//by role setting
                        continue;

                    //h: dont have permission but the menu is visible
                    if (roleVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    DataRow[] menus = dtMenuItem.Select("Role_Id='" + rowRole["Role_Id"].ToTrim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                    if (menus.Length == 0)
                        continue;

                    string txMenu2 = "";

                    foreach (DataRow rowMenu in menus)
                    {
                        if (rowMenu["VISIBLE"].ToTrim() == "N")
                            continue;

                        string itemName = rowMenu["ItemName"].ToTrim();
                        string itemUrl = rowMenu["ItemUrl"].ToTrim();
                        string imgUrl = rowMenu["ImgUrl"].ToTrim();
                        string tag = rowMenu["Tag"].ToTrim();
                        string reload = rowMenu["Reload"].ToTrim();

                        var uri = itemUrl.Split('?');
                        string encryptUri = uri[0];
                        if (uri.Count() > 1)
                        {
                            string encryptParam = EncryptUtil.AesEncrypt(uri[1]);
                            encryptUri = string.Format("{0}?{1}", encryptUri, encryptParam);
                        }

                        // Unlike the other menus, href holds the encrypted URL and target opens it
                        // in a new tab; rel repeats the same value without a slash.
                        txMenu2 += @"<a id=""" + tag + @""" class=""dropdown-item ts-menu-item"" href=""" + encryptUri + @""" rel=""" + encryptUri + @""" reload=""" + reload + @""" target=""_blank"">
                                           <i class=""fa fa-chevron-circle-right""></i>
                                           " + itemName + @"
                                       </a>" + Environment.NewLine;
                    }

                    txRole += @"<div class=""col-md-12 " + colCss + @""">
                                       <h6 class=""dropdown-header font-weight-bold text-uppercase ts-menu"">" + roleText + @"</h6>
                                       " + txMenu2 + @"
                                   </div>" + Environment.NewLine;
                }

                // Same layout as BuildMenu, but aligned with dropdown-menu-right.
                var liItem = string.Format(@"<li class=""nav-item dropdown"">
                                        <a class=""nav-link dropdown-toggle font-weight-bold text-uppercase ts-menu"" href=""#"" id=""navbar{0}"" data-toggle=""dropdown"" aria-haspopup=""true"" aria-expanded=""false"">
                                            {1}
                                        </a>
                                        <div class=""dropdown-menu dropdown-menu-right columns-{2}"" aria-labelledby=""navbar{3}"">
                                            <div class=""row"">
                                                {4}
                                            </div>
                                        </div>
                                    </li>", module, moduleName, visibleRole.Length, module, txRole);

                txMenu += liItem;
            }

            return txMenu;
        }

        /// <summary>
        /// Joins the Html column of every Line row in the SignInBox file, in row order and with no
        /// separator, so the markup is stored ready-made in the XML.
        /// </summary>
        public string BuildSignInBox()
        {
            string html = "";

            DataSet ds = LoadMenu("SignInBox", "");

            DataTable tbl = ds.Tables["Line"];

            foreach (DataRow row in tbl.Rows)
            {
                html += row["Html"].ToTrim();
            }

            return html;
        }

        /// <summary>
        /// Renders one mega-menu column per Menu row, each listing the MenuItem rows with the same
        /// Menu_Id.
        /// </summary>
        public string BuildMegaMenu()
        {
            string html = "";

            DataSet ds = LoadMenu("Mega", "");

            DataTable tbl = ds.Tables["Menu"];

            foreach (DataRow row in tbl.Rows)
            {
                int menuId = row["Menu_Id"].ToInt();

                // Menu_Id is converted to an int and used in a numeric filter, so item rows must
                // store comparable numbers; a menu with no matching items still renders its
                // header.
                DataRow[] items = ds.Tables["MenuItem"].Select(string.Format("Menu_Id={0}", menuId));

                string txMenu = "";
                foreach (DataRow r in items)
                {
                    // Mega-menu URLs are written into href as stored, with no encryption, and
                    // faIcon supplies the Font Awesome class.
                    txMenu += @"<a class='dropdown-item ts-menu-item' href='" + r["Url"].ToTrim() + @"'>
                                   <i class='fa " + r["faIcon"].ToTrim() + @"'></i>
                                   " + r["Text"].ToTrim() + @"
                               </a>";
                }

                // A fixed col-lg-2 fits six menu columns per row on large screens, whatever the
                // number of menus.
                html += @"<div class='col-sm-12 col-md-6 col-lg-2'>
                               <h6 class='dropdown-header font-weight-bold text-uppercase ts-menu'>" + row["Text"].ToTrim() + @"</h6>
                               " + txMenu + @"
                           </div>";
            }

            return html;
        }

        /// <summary>
        /// Chooses a Bootstrap column class so that the given number of role blocks shares the
        /// 12-unit grid at the given breakpoint prefix.
        /// </summary>
        protected string GetColumnCss(int length, string prefix)
        {
            string css = "col-" + prefix + "-12";
            // Worked values with prefix "lg": 2 gives col-lg-6 (two per row), 3, 5, 6 or 9 give
            // col-lg-4 (three per row), 4, 7 or 8 give col-lg-3 (four per row), and 0, 1 or
            // anything above 9 fall back to col-lg-12.
            switch (length)
            {
                case 2:
                    css = "col-" + prefix + "-6";
                    break;
                case 3:
                case 5:
                case 6:
                case 9:
                    css = "col-" + prefix + "-4";
                    break;
                case 4:
                case 7:
                case 8:
                    css = "col-" + prefix + "-3";
                    break;
            }
            return css;
        }
		
		/// <summary>
		/// Searches every module's visible menu items, after the same permission processing as the
		/// module menu, and returns name and encrypted URL pairs. Loading failures return null with
		/// ErrMsg set, discarding matches already found.
		/// </summary>
		public List<SearchItem> SearchPage(string text)
        {
            var searchItems = new List<SearchItem>();

            DataTable dtModules = new ModuleHandler(CredentialToken, IsMobile).GetModules(false, "");

            foreach (DataRow row in dtModules.Rows)
            {
                string module = row["CODE"].ToTrim();
                string key = row["CUSTOM_KEY"].ToTrim();

                DataSet doc = new DataSet();
                DataTable dtRole = new DataTable();
                DataTable dtMenuItem = new DataTable();

                doc = LoadMenu(module, key);
                if (doc == null)
                {
                    ErrMsg = module + " xml menu file can't be found.";
                    return null;
                }

                if (doc.Tables["Role"] == null || doc.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = module + " menu role table can't be null.";
                    return null;
                }

                if (doc.Tables["MenuItem"] == null || doc.Tables["Role"].Rows.Count < 1)
                {
                    ErrMsg = module + " menu item table can't be null.";
                    return null;
                }

                MenuList menu = GetMenuFromSolutionProcess(module);
                dtRole = doc.Tables["Role"];
                dtMenuItem = doc.Tables["MenuItem"].Copy();

                // Unlike ProcessModuleMenuSource, a null MenuList here skips permission
                // processing, so the XML visibility settings are used unchanged.
                if (menu != null)
                {
                    menu = ProcessRoleMenuItems(menu, module, key);
                    dtRole = ProcessRoleMenu(dtRole, menu.Items);
                    dtMenuItem = ProcessMenuItem(dtMenuItem, menu.Items);
                }

                if (!dtMenuItem.Columns.Contains("Reload")) dtMenuItem.Columns.Add("Reload");

                DataRow[] visibleRole = dtRole.Select("VISIBLE<>'N' AND VISIBLE<>'H'");

                foreach (DataRow rowRole in dtRole.Rows)
                {
                    string roleVisible = rowRole["VISIBLE"].ToTrim();

                    if (roleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))//by role setting
                        continue;

                    //h: dont have permission but the menu is visible
                    if (roleVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    DataRow[] menus = dtMenuItem.Select("Role_Id='" + rowRole["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                    if (menus.Length == 0)
                        continue;

                    foreach (DataRow rowMenu in menus)
                    {
                        if (rowMenu["VISIBLE"].ToString().Trim() == "N")
                            continue;

                        string itemName = rowMenu["ItemName"].ToTrim();
                        string itemUrl = rowMenu["ItemUrl"].ToTrim();

                        var uri = itemUrl.Split('?');
                        string encryptUri = uri[0];
                        if (uri.Count() > 1)
                        {
                            string encryptParam = EncryptUtil.AesEncrypt(uri[1]);
                            encryptUri = string.Format("{0}?{1}", encryptUri, encryptParam);
                        }

                        // Only the item name is upper-cased, so text must already be upper case to
                        // match: "PAY" finds "Payroll", but "pay" finds nothing. An empty text
                        // matches every item.
                        if (itemName.ToUpper().Contains(text))
                        {
                            // The Url carries the encrypted form without the leading slash that
                            // BuildMenu puts into rel.
                            var item = new SearchItem() { Name = itemName, Url = encryptUri };
                            searchItems.Add(item);
                        }
                    }
                }
            }

            return searchItems;
        }

        /// <summary>
        /// Carries one module's or action's menu through the load, process and build steps.
        /// </summary>
        public class MenuSource
        {
            /// <summary>
            /// Module code or action tag; it appears in element ids as navbar plus this value.
            /// </summary>
            public string Module;
            public string ModuleName;
            public string Description;
            /// <summary>
            /// Key passed to LoadMenu and ProcessRoleMenuItems for module menus; action sources
            /// leave it unset.
            /// </summary>
            public string CustomKey;
            public string Icon;
            /// <summary>
            /// Must contain Role and MenuItem tables; the Get*Source methods return null rather
            /// than produce a source whose Role table is missing or empty.
            /// </summary>
            public DataSet DataSet;
        }
    }
}
