/*
 * Builds the eClaim navigation menu: menu rows are read from one or two XML files, filtered
 * against per-company parameters from the database, and then rendered as nested panels holding
 * trees of links. MenuDataSet.GetMenuDataSet opens a connection, loads the parameter table that
 * CheckMenu depends on, and merges, filters and renumbers the menu rows. For eTravel logins it
 * also renames and removes some entries before closing the connection. MenuBuilder takes the
 * resulting table and walks it recursively by PARENT_ID. Rows with children become WebPanel
 * controls, and childless rows become nodes in one UltraWebTree per panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Drawing;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Data;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Menu
{
    /// <summary>
    /// Registered under the "eClaim" menu attribute and fills a caller-supplied control with the
    /// menu for the logged-in user taken from the session.
    /// </summary>
    [AttributeMenu("eClaim")]
    public class MenuBuilder : IMenu
    {
        /// <summary>
        /// Cached menu table; once it is set, later BuildMenu calls on the same instance add
        /// nothing to the control.
        /// </summary>
        private DataTable dtMenu = null;
        private String sImagePath = "";

        /// <summary>
        /// Loads the menu rows once, then starts the recursive build from a pseudo-root item with
        /// nodeId 0, which CreateMenu treats as the top of the hierarchy.
        /// </summary>
        public void BuildMenu(DbToken dbToken, Control control)
        {
            if (dtMenu == null)
            {
                LoginToken loginToken = HttpContext.Current.Session["LoginToken"] as LoginToken;

                MenuDataSet ds = new MenuDataSet();

                dtMenu = ds.GetMenuDataSet(dbToken, loginToken);
                dtMenu.TableName = "menu";

                MenuBarItem itmMenuBar = new MenuBarItem();
                itmMenuBar.nodeId = 0;
                itmMenuBar.item = string.Empty;
                itmMenuBar.imgPath = string.Empty;

                CreateMenu(itmMenuBar, 0, control);
            }
        }

        /// <summary>
        /// Renders one menu item and recurses into its children. Items with children, and every
        /// level-1 item even without children, become panels. Deeper items without children become
        /// tree nodes in their parent's tree. The pseudo-root at level 0 renders nothing itself.
        /// </summary>
        private void CreateMenu(MenuBarItem itmMenuBar, int level, Control parent)
        {
            String sExpression = "";
            DataView dv = new DataView(dtMenu);

            // Top-level rows may carry either a null or a zero PARENT_ID, so the root filter
            // accepts both.
            if (itmMenuBar.nodeId == 0)
                sExpression = "PARENT_ID is null or PARENT_ID=0";
            else
                sExpression = "PARENT_ID =" + itmMenuBar.nodeId.ToString();

            dv.RowFilter = sExpression;

            Control c = null;
            WebPanel wp = null;
            UltraWebTree tnMenu = null;

            if (dv.Count > 0 || level == 1)
            {
                if (itmMenuBar.nodeId != 0)
                {
                    String id = itmMenuBar.nodeId.ToString();

                    wp = BuildWebPanel(level, itmMenuBar.nodeId);
                    // Panel IDs are prefixed so that node 5 becomes "claim_5"; the tree key below
                    // is derived from this ID.
                    wp.ID = "claim_" + id;
                    wp.Text = itmMenuBar.item;
                    wp.Expanded = true;
                    parent.Controls.Add(wp);
                }

                if (dv.Count > 0)
                {
                    foreach (DataRowView drv in dv)
                    {
                        MenuBarItem itm = CreateMenuBarItem(drv);
                        // Children of the pseudo-root are attached directly to the caller's
                        // control; all deeper children go inside the panel just created.
                        CreateMenu(itm, level + 1, itmMenuBar.nodeId != 0 ? wp : parent);
                    }
                }
            }
            else if (level != 0)
            {
                // One tree is shared by all leaf siblings under a panel. For a parent panel
                // "claim_5" the key is "claim_claim_5tn", and FindControl reuses that tree for the
                // second and later leaves.
                String key = "claim_" + parent.ID + "tn";
                c = parent.FindControl(key);

                if (c == null)
                {
                    tnMenu = BuildWebTree();

                    tnMenu.ID = key;
                }
                else
                {
                    tnMenu = c as UltraWebTree;
                }

                Node node = new Node();
                node.DataKey = itmMenuBar.nodeId.ToString();              

                node.TargetUrl = itmMenuBar.control;
                // Links open in the frame named "mainframe".
                node.TargetFrame = "mainframe";
                // An empty image path leaves the node without an image instead of producing a bare
                // prefix.
                node.ImageUrl = string.IsNullOrEmpty(itmMenuBar.imgPath) ? "" : sImagePath + "./" + itmMenuBar.imgPath;
                node.Text = itmMenuBar.item;
                node.Tag = itmMenuBar.Tag;
                node.Style.ForeColor = Color.Black;

                tnMenu.Nodes.Add(node);
                
            }

            // Only a tree created in this call is added to the parent; a reused tree is already in
            // the control collection.
            if (c == null && tnMenu != null)
            {
                parent.Controls.Add(tnMenu);
            }
        }

        /// <summary>
        /// Copies one menu row into a MenuBarItem. NODE_ID and ORDER_NO go through Convert.ToInt32,
        /// so a DBNull in either column throws instead of defaulting to 0.
        /// </summary>
        private MenuBarItem CreateMenuBarItem(DataRowView dr)
        {
            MenuBarItem itm = new MenuBarItem();
            itm.nodeId = Convert.ToInt32(dr["NODE_ID"]);
            // A DBNull PARENT_ID is read as 0, so root rows with a null PARENT_ID still load.
            itm.parentId = dr["PARENT_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["PARENT_ID"]);
            itm.item = dr["WORD"].ToString().Trim();
            itm.imgPath = dr["IMG_PATH"].ToString().Trim();

            itm.orderNo = Convert.ToInt32(dr["ORDER_NO"]);

            // The CONTROL column holds a path relative to the eClaim root, which becomes the
            // node's target URL.
            String ctrlPath = PathHelper.eClaimPath + dr["CONTROL"].ToString().Trim();

            itm.control = ctrlPath;

            return itm;
        }

        /// <summary>
        /// Level-1 panels get the 200px header style. Deeper panels get the narrower 195px sub-menu
        /// style and start collapsed before the shared formatting is applied.
        /// </summary>
        private WebPanel BuildWebPanel(int level, int id)
        {
            WebPanel webPanel = new WebPanel();

            if (level > 1)
            {
                webPanel.CssClass = "c-submenu_header";
                webPanel.Style.Add("width", "195px");
                webPanel.Header.ExpandedAppearance.Style.Width = Unit.Pixel(195);
                webPanel.Expanded = false;
            }
            else
            {
                webPanel.CssClass = "c-menu_header";
                webPanel.Style.Add("width", "200px");
                webPanel.Header.ExpandedAppearance.Style.Width = Unit.Pixel(200);
            }

            ControlUtil.FormatWebPanel(webPanel);

            return webPanel;
        }

        private UltraWebTree BuildWebTree()
        {
            UltraWebTree tn = new UltraWebTree();
            ControlUtil.FormatWebTree(tn);

            return tn;           
        }
    }

    /// <summary>
    /// Assembles the menu table from the XML files and parameter table. GetMenuDataSet must run
    /// first because it opens the connection and fills dtParam, which CheckMenu reads.
    /// </summary>
    public class MenuDataSet
    {
        /// <summary>
        /// Parameter rows (PARAM/VALUE) loaded in GetMenuDataSet; CheckMenu filters against it and
        /// fails if it is still null.
        /// </summary>
        DataTable dtParam;

        private DbConnect DbConn;
        /// <summary>
        /// Returns the table whose current rows form the menu. Rows deleted by CheckMenu or
        /// ProcessTravelMenu stay in the table as deleted rows, and a fresh DataView (as CreateMenu
        /// builds) does not show them.
        /// </summary>
        public DataTable GetMenuDataSet(DbToken dbToken, LoginToken logintoken)
        {
            OpenDbConn(dbToken);

            ClmMiscHelperAdapter adapt = new ClmMiscHelperAdapter();
            dtParam = adapt.GetParamTable(ref DbConn);

            DataSet dsMenu = new DataSet("DSMENU");

            //if "$" exists, the menu path combines two menu files
            DataView dv;
            if (PathHelper.eClaimMenuAbsolutePath.Contains("$"))
            {
                String combindMenuPath = PathHelper.eClaimMenuAbsolutePath;
                // Each half of the path is created from its template if missing, and both files
                // are read into the same DataSet, so rows with the same element name land in one
                // table.
                NeedToCreateMenu(combindMenuPath.Split('$')[0], logintoken);
                dsMenu.ReadXml(combindMenuPath.Split('$')[0]);

                NeedToCreateMenu(combindMenuPath.Split('$')[1], logintoken);
                dsMenu.ReadXml(combindMenuPath.Split('$')[1]);

                // The merged table is replaced by the reordered copy from ProcessMenuTable, which
                // also applies CheckMenu to each type group.
                DataTable dt = ProcessMenuTable(dsMenu.Tables[0], logintoken);

                //Remove existence table
                dsMenu.Tables.RemoveAt(0);
                dsMenu.Tables.Add(dt);

            }
            else
            {
                NeedToCreateMenu(PathHelper.eClaimMenuAbsolutePath, logintoken);
                dsMenu.ReadXml(PathHelper.eClaimMenuAbsolutePath);

                dv = dsMenu.Tables[0].DefaultView;
                // For a single file, CheckMenu deletes rows straight from the loaded table through
                // its default view.
                CheckMenu(ref dv, logintoken);
            }

            dv = dsMenu.Tables[0].DefaultView;

            //Not opening eTravel because cross-database 
            if ((!String.IsNullOrEmpty(logintoken.CrossDatabase) && logintoken.CrossDatabase.EqualsIgnoreCase("Yes")))
            {
                // Cross-database logins skip the eTravel adjustments below, but the connection is
                // still closed before returning.
                CloseDbConn();
                return dv.Table;
            }

            // Only the eTravel application gets the renamed labels and the entries removed by the
            // travel menu file.
            string applicationName = LoginSession.EApplication;
            if (applicationName.EqualsIgnoreCase("eTravel"))
                ProcessTravelMenu(ref dv);

            CloseDbConn();

            return dv.Table;
        }

        /// <summary>
        /// Rebuilds the merged table with employee-side rows first and administrator rows appended
        /// under renumbered IDs. Returns null for a null table.
        /// </summary>
        public DataTable ProcessMenuTable(DataTable dt, LoginToken logintoken)
        {
            DataTable roDt = null;

            //put'in all ADM menu after EMP menu
            if (dt != null)
            {
                DataView dv = new DataView(dt);
                double maxNodeIdForEmp = 0;

                dv.RowFilter = "TYPE='EMP' OR TYPE='SUP' OR TYPE = 'FIN' OR TYPE = 'GL' OR TYPE = 'trvAdmin'";
                //orderNoCount is use for updating orderno after EMP menu
                int orderNoCount = GetDistinctValues(dv.ToTable(), "PARENT_ID").Length;
                // The NODE_ID of the last employee-side row in table order gates the whole ADM
                // step. If there is no such row, or its value is not positive, no ADM rows are
                // appended. It is read before CheckMenu deletes anything.
                if (dv.Count > 0)
                    maxNodeIdForEmp = Extensionz.ToInt(dv[dv.Count - 1].Row["NODE_ID"]);

                //Check 
                CheckMenu(ref dv, logintoken);

                // ToTable copies only rows still visible after CheckMenu, so removed entries do
                // not reach the result.
                roDt = dv.ToTable();


                //Because is set "TYPE='EMP' OR TYPE='SUP' OR TYPE = 'FIN' OR TYPE = 'GL' OR TYPE = 'trvAdmin'"
                //so wont got any admin menu in above, if got'ting we put to tabel at end
                if (maxNodeIdForEmp > 0)
                {
                    DataView dva = new DataView(dt);
                    // CheckMenu deletes through this view into the source table, so the later
                    // DefaultView filters also see the deletions.
                    dva.RowFilter = "TYPE='ADM'";

                    //Check 
                    CheckMenu(ref dva, logintoken);
                    dt = dva.ToTable();

                    if (dt.DefaultView.Count > 0)
                    {
                        // ADM groups are renumbered from 61 upward so their IDs do not collide
                        // with the employee-side IDs.
                        int IntMaxNodeId = 60;
                        // Each distinct positive PARENT_ID identifies one ADM group. An ADM root
                        // with no ADM children never appears here and is dropped.
                        String[] sParendId = GetDistinctValues(dt.DefaultView.Table, "PARENT_ID");

                        //using for loop to loop out all root menu
                        foreach (String s in sParendId)
                        {
                            //filter base on s then took it's count
                            dt.DefaultView.RowFilter = "(PARENT_ID='" + s.Trim() + "' OR NODE_ID='" + s.Trim() + "') AND TYPE='ADM'";

                            // The filter picks a group's root row (NODE_ID = s) together with its
                            // children (PARENT_ID = s).
                            if (dt.DefaultView.Count > 0)
                            {
                                IntMaxNodeId++;
                                orderNoCount++;

                                //add into table
                                for (int i = 0; i < dt.DefaultView.Count; i++)
                                {
                                    DataRow dr = roDt.NewRow();
                                    dr.ItemArray = dt.DefaultView[i].Row.ItemArray;

                                    // Example: for the first group, IntMaxNodeId is 61. The root
                                    // gets NODE_ID "6100" and ORDER_NO one past the employee-side
                                    // parent count. A child with NODE_ID "1203" becomes "6103"
                                    // under PARENT_ID "6100". Substring(2, 2) requires child IDs
                                    // of at least four characters.
                                    if (Extensionz.ToInt(dt.DefaultView[i].Row["PARENT_ID"]) > 0)
                                    {
                                        dr["PARENT_ID"] = (IntMaxNodeId.ToString()) + "00";
                                        dr["NODE_ID"] = (IntMaxNodeId.ToString() + dt.DefaultView[i].Row["NODE_ID"].ToString().Substring(2, 2));
                                    }
                                    else
                                    {
                                        dr["NODE_ID"] = (IntMaxNodeId.ToString()) + "00";
                                        dr["ORDER_NO"] = orderNoCount;
                                    }

                                    roDt.Rows.Add(dr);
                                }
                            }
                        }

                    }
                }

            }

            //Final return after got'ting out the ADM menu
            return roDt;
        }

        /// <summary>
        /// Returns the distinct trimmed values of a column in first-seen order, skipping values
        /// that Extensionz.ToInt does not read as positive.
        /// </summary>
        public String[] GetDistinctValues(DataTable dtable, String sColName)
        {
            List<String> arrString = new List<string>();
            foreach (DataRow dr in dtable.Rows)
            {
                if (!arrString.Contains(dr[sColName].ToString().Trim()) && Extensionz.ToInt(dr[sColName]) > 0)
                    arrString.Add(dr[sColName].ToString().Trim());
            }

            return arrString.ToArray();
        }
        /// <summary>
        /// Removes menu rows whose TAG is listed below when the matching parameter is missing. For
        /// parameters without an "@" marker, it also removes them when the value is "0" or empty.
        /// Per-employee parameters (employee number plus "@...") only need to exist.
        /// </summary>
        public void CheckMenu(ref DataView dv, LoginToken logintoken)
        {
            String strAdmin = "entry_officer:Entry-Officer-Setup," + logintoken.EmpNo + "@ntry:Entry-Officer," +
                            "quicksetup:Quick-Setup," +
                            "audit_trail:Audit-Trail," +
                            "emp_yearly_entitlement:Emp-Yearly-Entitlement," +
                            "email_cc:Email-CC-Group-Setup," +
                            "travel_request:Travel-Request," +

                            //Under Finance&GL Category
                            "claim_gl:GL-Setup,enable_per_diem:Per-Diem-Setup," +
                            logintoken.EmpNo + "@fin:Finance," +
                            logintoken.EmpNo + "@gl:GL-Report," +
                            logintoken.EmpNo + "@trvAdmin:TravelAdminUser,";

            // The trailing comma leaves an empty last entry; it finds no parameter, so it reaches
            // the removal step.
            String[] strTag = strAdmin.Split(',');
            if (dv.Count > 0)
            {
                for (int i = 0; i < strTag.Length; i++)
                {
                    Boolean bRemove = false;
                    // Parameters are matched by their trimmed values, and the "param:tag" entry
                    // supplies the name before the colon.
                    DataView view = new DataView(Helper.TrimDt(dtParam));
                    view.RowFilter = "PARAM = '" + strTag[i].Split(':')[0] + "'";

                    //if param exists with 1, show
                    if (view.Count > 0)
                    {
                        String param = view[0].Row["PARAM"].ToString().Trim();
                        String value = view[0].Row["VALUE"].ToString().Trim();

                        //fin and entry no need check value from DB, have to appear
                        if (!param.Contains("@ntry") && !param.Contains("@fin") && !param.Contains("@dm") && !param.Contains("@trvAdmin") && !param.Contains("@gl"))
                        {
                            if (value.EqualsIgnoreCase("0") || String.IsNullOrEmpty(value)) bRemove = true;
                        }
                    }
                    else
                    {
                        bRemove = true;
                    }

                    if (bRemove)
                    {
                        // The loop runs backwards so that deleting a row does not shift the
                        // indexes still to be visited.
                        for (int ii = dv.Count - 1; ii > -1; ii--)
                        {
                            // This guard stops the empty trailing entry from reaching
                            // Split(':')[1], which would be out of range for it.
                            if (!String.IsNullOrEmpty(strTag[i].Trim()))
                            {
                                if (dv[ii].Row["TAG"].ToString().EqualsIgnoreCase(strTag[i].Split(':')[1]))
                                    dv[ii].Delete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a menu file is missing, it is copied from a template in the same folder. The
        /// template name is the file name with the company code replaced by "STD", or for AdminMenu
        /// files by "STD_NEW" under the limit-approval flow. File.Copy throws if that template does
        /// not exist either.
        /// </summary>
        public void NeedToCreateMenu(String sPath, LoginToken logintoken)
        {         
            if (!File.Exists(sPath))
            {
                String sFileName = Path.GetFileName(sPath);
                String sDir = Path.GetDirectoryName(sPath);

                if (sFileName.IndexOf("AdminMenu") > -1)
                {
                    sFileName = sFileName.Replace(logintoken.Company, EClaimSession.IsLimitApprovalFlowApproach ? "STD_NEW" : "STD");
                }
                else
                {
                    sFileName = sFileName.Replace(logintoken.Company, "STD");
                }
                String source = sDir + "/" + sFileName;
                System.IO.File.Copy(source, sPath);

            }
        }


        /// <summary>
        /// Adapts the menu for eTravel. Claim labels are renamed to travel labels, and every row
        /// matching a row of the standard travel menu file on PARENT_ID, NODE_ID and TAG is
        /// deleted. Nothing changes if the file is missing or the menu is empty.
        /// </summary>
        public void ProcessTravelMenu(ref DataView dvMenu)
        {

            String travelMenuPath = PathHelper.AssembleTravelMenuPath("STD_TravelMenu");
          

            if (File.Exists(travelMenuPath) && dvMenu != null && dvMenu.Count > 0)
            {
                DataSet ds = new DataSet();
                ds.ReadXml(travelMenuPath);
                DataTable dt = ds.Tables[0];

                foreach (DataRow dr in dt.Rows)
                {
                    // The loop walks backwards because matching rows are deleted by index.
                    // Renaming repeats for each travel row, but renamed labels no longer match, so
                    // repeating has no further effect.
                    for (int i = dvMenu.Count - 1; i > -1; i--)
                    {
                        String dvWord = dvMenu[i].Row["WORD"].ToString().Trim();
                        if(dvWord.Equals("Claim Setup", StringComparison.CurrentCultureIgnoreCase))
                        {
                            dvMenu[i].Row["WORD"] = "Travel Claim Setup";
                        }
                        else if (dvWord.Equals("Claim Report", StringComparison.CurrentCultureIgnoreCase))
                        {
                            dvMenu[i].Row["WORD"] = "Report";
                        }
                        else if (dvWord.Equals("eClaim Misc Setup", StringComparison.CurrentCultureIgnoreCase))
                        {
                            dvMenu[i].Row["WORD"] = "eTravel Misc Setup";
                        }
                        else if (dvWord.Equals("Sub Claim Setup", StringComparison.CurrentCultureIgnoreCase))
                        {
                            dvMenu[i].Row["WORD"] = "Sub Travel Claim Setup";
                        }
                        else if (dvWord.Equals("Claim Policy", StringComparison.CurrentCultureIgnoreCase))
                        {
                            dvMenu[i].Row["WORD"] = "Travel Policy";
                        }


                        // The deletion check runs after renaming, so a renamed row is still
                        // removed when all three keys match.
                        if (dvMenu[i].Row["PARENT_ID"].ToString().Equals(dr["PARENT_ID"].ToString()) &&
                        dvMenu[i].Row["NODE_ID"].ToString().Equals(dr["NODE_ID"].ToString())  &&
                        dvMenu[i].Row["TAG"].ToString().Equals(dr["TAG"].ToString()))

                        {
                            dvMenu.Delete(i);
                        }

                    }
                }


            }

        }

        /// <summary>
        /// Each call replaces the connection held for GetParamTable and CloseDbConn.
        /// </summary>
        public void OpenDbConn(DbToken dbToken)
        {
            DbConn = new DbConnect();
            DbConn.OpenConnection(dbToken);
        }

        /// <summary>
        /// Does nothing if OpenDbConn was never called.
        /// </summary>
        public void CloseDbConn()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
        }
    }
}
