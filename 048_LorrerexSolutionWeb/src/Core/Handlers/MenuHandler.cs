/*
 * Renders the top navigation as HTML for the signed-in user. The constructor reads
 * ~/Menu/module.xml into Modules. BuildMenu then takes the enabled module rows from the parameter
 * table, adds a System row for ADMIN, sorts them and emits one numbered top-level item per module.
 * A second pass over the same sorted table loads each module's menu_{module}.xml and lets the
 * module's action list switch roles and items on or off. It then writes a matching numbered
 * mega-menu panel, plus a side-menu list on mobile. The result is the panel HTML followed by a
 * script block that ties each anchor to its panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.Shared;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Solution.Web.Core.Utils;
using System.Globalization;

namespace Lorrerex.Solution.Web.Core.Handlers
{
	public class MenuHandler : BaseHandler
	{
		/// <summary>
		/// Public passthrough to the base handler's Modules, which the constructor fills from
		/// module.xml.
		/// </summary>
		public new IEnumerable<ModuleEntity> Modules { get => base.Modules; set => base.Modules = value; }
		public MenuHandler(CredentialToken credentialToken)
			: base(credentialToken)
		{
			// MapPath needs HttpContext.Current, so this handler can only be built while a web
			// request is running.
			string path = System.Web.HttpContext.Current.Server.MapPath("~/Menu/module.xml");
			if (!File.Exists(path))
				throw new Exception("File module.xml is not found.");

			// A parse failure is rethrown with the original message appended straight after the
			// text; the original exception is not kept as the inner exception.
			try
			{
				var ds = new System.Data.DataSet();
				ds.ReadXml(path);
				// Only the first table that ReadXml produces from module.xml is mapped to module
				// entries.
				Modules = ds.Tables[0].ToCollection<ModuleEntity>();
			}
			catch (Exception ex)
			{
				throw new Exception("Fail to parse module.xml." + ex.Message);
			}

		}

		public string BuildMenu(SignInToken token, string path)
		{
			//Build submenu
			StringBuilder sbSubMenuJavaScript = new StringBuilder("<script type=\"text/javascript\">");
            StringBuilder sbMainMenuHtml = new StringBuilder("");
            StringBuilder sbSideMenu = new StringBuilder(1024);
            var isMobile = new MobileUtil().IsMobile();


            // Configured start module; when it is empty, the first sorted module takes its place
            // in the first pass.
            string startModule = string.Empty;
            if (!string.IsNullOrEmpty(ConfigUtil.Key("StartModule")))
            {
                startModule = ConfigUtil.Key("StartModule");
            }
            // A null result skips all rendering, so the method returns just an empty script block.
            DataTable dtModules = GetModules();
            var no = 1;
			if (dtModules != null)
			{
                // The ADMIN employee number, matched without case, gets an extra System module
                // with sort order 99; that module still needs a menu_System.xml under path.
                if (token.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    DataRow drtemp = dtModules.NewRow();
                    drtemp["PARAM"] = "System";
                    drtemp["MEMO"] = "System Setup";
                    drtemp["SORT_ORDER"] = "99";
                    dtModules.Rows.Add(drtemp);
                }
                                
                // Null or blank sort orders are set to "0" before sorting.
                foreach (DataRow dr in dtModules.Rows)
                {
                    if (dr["SORT_ORDER"] == DBNull.Value || dr["SORT_ORDER"].ToString().Trim().Length == 0)
                        dr["SORT_ORDER"] = "0";
                }
                dtModules.AcceptChanges();
                DataView dvmenu = new DataView(dtModules);
                // The eEmployee module is never shown in this menu. ToTable gives a new table in
                // display order, and both passes below read that same table, so their numbering
                // lines up.
                dvmenu.RowFilter = "PARAM<>'eEmployee'";
                dvmenu.Sort = "SORT_ORDER asc";
                dtModules = dvmenu.ToTable();
 	
                dtModules.AsEnumerable().ToList().ForEach((dr =>
                {
                    string module = dr["PARAM"].ToString().Trim();

                        // On the first row the configured or first module becomes the start
                        // module. The next check replaces it with token.CurrentModule whenever the
                        // two differ, so the " current" class lands on the module matching the
                        // token's current module.
                        if (no == 1 && string.IsNullOrEmpty(startModule))
                            startModule = module;

                        if (!startModule.Equals(token.CurrentModule, StringComparison.CurrentCultureIgnoreCase))
                            startModule = token.CurrentModule;

                            // MEMO is the visible caption; the raw PARAM value is used when MEMO
                            // is null or blank.
                            string description = module;
                            if (dr["MEMO"] != DBNull.Value && dr["MEMO"].ToString().Trim().Length > 0)
                                description = dr["MEMO"].ToString().Trim();

                            // Example: a second module "Sales" with MEMO "Sales Module" that is
                            // current gives <li id="megaanchor_2" class="main_menu sales current">
                            // with the caption Sales Module.
                            sbMainMenuHtml.Append(string.Format("<li id=\"megaanchor_{0}\" class=\"main_menu {1}\"><a href=\"javascript:void(0);\">{2}</a></li>", no, module.ToLower() + (module.EqualsIngoreCase(startModule) ? " current" : ""), description));
                            no++;

                }));

                sbMainMenuHtml.Append("\r");
                // Numbering restarts so that megamenu_n is paired with megaanchor_n from the first
                // pass.
                no = 1;
				for (int i = 0; i < dtModules.Rows.Count; i++)
				{
                    var module = dtModules.Rows[i]["PARAM"].ToString().Trim();

					string megaAnchorId = "megaanchor_" + no.ToString(CultureInfo.InvariantCulture);
					string megaMenuId = "megamenu_" + no.ToString(CultureInfo.InvariantCulture);

					// Loads path/menu_{module}.xml; GetMenu throws when that file is absent.
					DataSet dsMenu = GetMenu(module, path);

					// Each of these checks sets ErrMsg on failure and returns null, discarding the
					// HTML already built for every module.
					if (dsMenu == null)
					{
						base.ErrMsg = module + " xml menu file can't be found. Please create " + module + " xml menu under eSolution.";
						return null;
					}
					if (dsMenu.Tables["Role"] == null || dsMenu.Tables["Role"].Rows.Count < 1)
					{
						base.ErrMsg = module + " menu role table can't be null.";
						return null;

					}
					if (dsMenu.Tables["MenuItem"] == null || dsMenu.Tables["Role"].Rows.Count < 1)
					{
						base.ErrMsg = module + " menu item table can't be null.";
						return null;
					}

					// Each iteration builds a ModuleHandler, which reads and parses module.xml
					// again. A non-null action list then rewrites visibility: the item table is a
					// copy, while role rows are changed inside the loaded DataSet.
					MenuList lstMenuAction = new ModuleHandler(CredentialToken).GetMenu(module);
					DataTable dtRole = dsMenu.Tables["Role"];
					DataTable dtMenu = dsMenu.Tables["MenuItem"].Copy();
					if (lstMenuAction != null)
					{
						dtRole = ProcessRoleMenu(dtRole, lstMenuAction.Items);
						dtMenu = ProcessMenuItem(dtMenu, lstMenuAction.Items);
					}
					// On mobile each module also opens a nested list in the side menu, which is
					// closed after its roles.
					if (isMobile)
					{
						sbSideMenu.AppendLine(string.Format("<li><a href='#'>{0}</a>", module));
						sbSideMenu.AppendLine("<ul>");
					}

					// Registers the anchor and panel pair with the client-side mega-menu script,
					// opened on click.
					sbSubMenuJavaScript.Append("jkmegamenu.definemenu(\"" + megaAnchorId + "\", \"" + megaMenuId + "\", \"click\");\n");

					sbMainMenuHtml.Append("<div id=\"" + megaMenuId + "\" class=\"megamenu megamenu-border\"><div class=\"megamenu-content\">");
					sbMainMenuHtml.Append("\r\t\t");
					sbMainMenuHtml.Append("<div class='column-left'>");
					foreach (DataRow drRole in dtRole.Rows)
					{
						string roleName = drRole["TEXT"].ToString().Trim();
						string roleVisible = drRole["VISIBLE"].ToString().Trim();
						// Roles marked N are skipped whatever their items say.
						if (roleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
							continue;
						// Rows with no VISIBLE value pass this filter and are rendered, as are those
						// marked Y. A role with no matching rows gets no column.
						DataRow[] drMenus = dtMenu.Select("Role_Id='" + drRole["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
						if (drMenus.Length == 0)
						{
							continue;
						}

						sbMainMenuHtml.Append("<div class=\"column\">");
						sbMainMenuHtml.Append("\r\t\t");
						sbMainMenuHtml.Append("<h3>" + roleName + "</h3>");
						sbMainMenuHtml.Append("\r\t\t");
						sbMainMenuHtml.Append("<ul>");
						sbMainMenuHtml.Append("\r\t\t\t");
						if (isMobile)
						{
							sbSideMenu.AppendLine(string.Format("<li><a href='#'>{0}</a>", roleName));
							sbSideMenu.AppendLine("<ul>");
						}
						foreach (DataRow dr in drMenus)
						{
							if (dr["VISIBLE"].ToString().Trim() == "N")
								continue;
							string itemName = dr["ItemName"].ToString().Trim();
							string itemUrl = dr["ItemUrl"].ToString().Trim();
							// Tags each link with the module. For example, "Emp/List.aspx?id=1"
							// becomes "Emp/List.aspx?id=1&system=Sales", and "Home.aspx" becomes
							// "Home.aspx?system=Sales".
							if (itemUrl.Contains("?"))
								itemUrl += "&";
							else
								itemUrl += "?";
							itemUrl = itemUrl + "system=" + module;
							string itemImage = dr["ImgUrl"].ToString().Trim();
							// The link target goes in rel while href does nothing. Each item gets
							// a fresh Guid id, so the ids change on every render.
							sbMainMenuHtml.Append("<li style=\"background: url(" + itemImage + ") no-repeat;\"><a id=\"nav-menu-item_" + Guid.NewGuid() + "\" href=\"javascript:void(0);\" rel=\"" + itemUrl + "\">" + itemName + "</a></li>");
							sbMainMenuHtml.Append("\r\t\t\t");
							if (isMobile)
							{
								sbSideMenu.AppendLine(string.Format("<li><a href='#' rel='{1}'>{0}</a></li>", itemName, itemUrl));
							}
						}
						sbMainMenuHtml.Append("\r\t\t");
						sbMainMenuHtml.Append("</ul>");
						sbMainMenuHtml.Append("\n\r\t");
						sbMainMenuHtml.Append("</div>");
						sbMainMenuHtml.Append("\n");
						if (isMobile)
						{
							sbSideMenu.AppendLine("</ul>");
							sbSideMenu.AppendLine("</li>");
						}
					}
					sbMainMenuHtml.Append("</div>\n\r");
					sbMainMenuHtml.Append("<div class=\"column-right\">");
					// The right column shows Images/TopMenuIcon/{module}.png, e.g. Sales.png for
					// module Sales.
					sbMainMenuHtml.Append(string.Format("<img src='Images/TopMenuIcon/{0}.png'/>", module));
					sbMainMenuHtml.Append("</div>");
					sbMainMenuHtml.Append("<div style=\"clear: left;\"></div></div></div>");
					sbMainMenuHtml.Append("\n");
					if (isMobile)
					{
						sbSideMenu.AppendLine("</ul>");
						sbSideMenu.AppendLine("</li>");
					}
					no++;
				}
                               
			}
			sbSubMenuJavaScript.Append("</script>");
			// The script block follows the panel HTML on its own line.
			return sbMainMenuHtml.AppendLine(sbSubMenuJavaScript.ToString()).ToString();
		}

		/// <summary>
		/// Reads parameter rows of category Module with value T, ordered by sort order, into a
		/// table named dtMiscSetting; BuildMenu sorts them again after its own edits.
		/// </summary>
		private DataTable GetModules()
		{
			ParameterAdapter adp = new ParameterAdapter(DbPointer);

			ParameterParam param = new ParameterParam()
			{
				Query =
				{
					Category = "Module",
					Value = "T"
				},
				OrderBy = ParameterParam.OrderBys.SortOrderAsc
			};
			DataTable dtMisc = adp.Open(param, "dtMiscSetting");

			return dtMisc;
		}

		/// <summary>
		/// Example: module "Sales" and path "C:\site\Menu" give C:\site\Menu\menu_Sales.xml; a
		/// missing file throws rather than returning null.
		/// </summary>
		protected DataSet GetMenu(string module, string path)
		{
			Func<string, string, string> getMenuPath = (m, p) => System.IO.Path.Combine(p, string.Format("menu_{0}.xml", module));
			string strPath = getMenuPath(module, path);
			if (!File.Exists(strPath))
				throw new Exception("The menu path is not found.");
			return new XmlMenu(strPath).LoadXml();
		}

		/// <summary>
		/// For each role row, the first VisibleRoleMenu action whose Role equals the row's Type,
		/// ignoring case, decides visibility. Its ActionValue1 of "true" sets Visible to Y and any
		/// other value sets N. Rows with no such action keep the XML value, and AcceptChanges
		/// commits the edits.
		/// </summary>
		private DataTable ProcessRoleMenu(DataTable dtRoleMenu, List<MenuEntity> lstMenuAction)
		{
			foreach (DataRow dr in dtRoleMenu.Rows)
			{
				string roleType = dr["Type"].ToString().Trim();
				var lstVisibleRoleMenu = lstMenuAction.Where(itm => itm.Role.Equals(roleType, StringComparison.CurrentCultureIgnoreCase) &&
					itm.Action.Equals("VisibleRoleMenu", StringComparison.CurrentCultureIgnoreCase));
				if (lstVisibleRoleMenu.Any())
				{
					dr["Visible"] = lstVisibleRoleMenu.First().ActionValue1.Equals("true", StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
				}
			}
			dtRoleMenu.AcceptChanges();
			return dtRoleMenu;
		}

		/// <summary>
		/// Matches each item's Tag against ActionValue1 of VisibleMenuItem actions; an ActionValue2
		/// of "true" gives Y and anything else gives N. When several actions match one tag the loop
		/// overwrites, so the last one wins.
		/// </summary>
		private DataTable ProcessMenuItem(DataTable dtMenuItem, List<MenuEntity> lstMenuAction)
		{
			foreach (DataRow dr in dtMenuItem.Rows)
			{
				string tag = dr["Tag"].ToString().Trim();
				var lstVisibleRoleMenu = lstMenuAction.Where(itm => itm.Action.Equals("VisibleMenuItem", StringComparison.CurrentCultureIgnoreCase) &&
					itm.ActionValue1.Equals(tag, StringComparison.CurrentCultureIgnoreCase));
				if (lstVisibleRoleMenu.Any())
				{
					foreach (var item in lstVisibleRoleMenu)
					{
						dr["Visible"] = item.ActionValue2.Equals("true", StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
					}
				}
			}
			dtMenuItem.AcceptChanges();
			return dtMenuItem;
		}
	}
}
