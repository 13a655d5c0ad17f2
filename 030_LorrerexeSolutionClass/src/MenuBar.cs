/*
 * Turns a flat menu table into nested Infragistics web panels and trees inside a user control.
 * MenuBuilder fetches the rows from MenuDataSet once per builder instance. CreateMenu then walks
 * the table recursively, starting from the rows whose PARENT_ID is null or 0. Each first-level row
 * becomes a WebPanel, and each deeper row without children becomes a node of an UltraWebTree
 * placed inside its parent panel. MenuBarItem carries one row's values and is stored whole on each
 * tree node's Tag, while MenuBase holds a menu URL and a virtual LoadMenu that returns null here.
 */
using System;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebNavigator;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;


using Lorrerex.eSolution.Language;

namespace Lorrerex.eSolution.Class
{
	#region MenuBarItem 
		/// <summary>
		/// Holds one menu row's values. CreateMenuBarItem fills the first six properties; the later
		/// string properties start as empty strings, while the earlier ones start as null.
		/// </summary>
		[Serializable]
			public class MenuBarItem
		{
			protected int iNodeId=0;
			protected int iParentId=0;
			protected string sItem=null;
			protected string sImgPath=null;
			protected string sControl=null;
			protected int iOrderNo=0;

			public int nodeId
			{
				get { return iNodeId; }
				set { iNodeId = value; }
			}

			public int parentId
			{
				get { return iParentId; }
				set { iParentId = value; }
			}

			public string item
			{
				get { return sItem; }
				set { sItem = value; }
			}

			public string imgPath
			{
				get { return sImgPath; }
				set { sImgPath = value; }
			}

			public string control
			{
				get { return sControl; }
				set { sControl = value; }
			}

			public int orderNo
			{
				get { return iOrderNo; }
				set { iOrderNo = value; }
			}

            protected string sModule = string.Empty;
            protected string sItemUrl = string.Empty;
            protected string sRole = string.Empty;
            protected string sDisplay = string.Empty;            
            protected string sTag = string.Empty;
            protected string sCustomText = string.Empty;

            public string Module
            {
                get { return sModule; }
                set { sModule = value; }
            }

            public string ItemUrl
            {
                get { return sItemUrl; }
                set { sItemUrl = value; }
            }

            public string Role
            {
                get { return sRole; }
                set { sRole = value; }
            }

            public string Display
            {
                get { return sDisplay; }
                set { sDisplay = value; }
            }

            public string Tag
            {
                get { return sTag; }
                set { sTag = value; }
            }

            public string CustomText
            {
                get { return sCustomText; }
                set { sCustomText = value; }
            }
		}
		#endregion 
	
	public class MenuBase
	{
		protected string sMenuUrl=string.Empty;

        public MenuBase() { }

        public MenuBase(string sMenuUrl)
        {
            this.sMenuUrl = sMenuUrl;
        }

        public string MenuUrl 
        {
            get { return sMenuUrl; }
            set { sMenuUrl = value; }
        }

		/// <summary>
		/// Returns null whether or not MenuUrl is set; it is virtual so a derived class can supply
		/// the menu data.
		/// </summary>
		public virtual DataSet LoadMenu()
		{
			if(string.IsNullOrEmpty(MenuUrl))
				return null;

			return null;
		}

	}

	public class MenuBuilder
	{
		/// <summary>
		/// Cached menu table. Once BuildMenu has loaded it and renamed it to the requested name,
		/// later BuildMenu calls on the same instance skip both loading and rendering.
		/// </summary>
		private DataTable dtMenu=null;

		public MenuBuilder()
		{
		}


		/// <summary>
		/// Renders the e-claim entry menu for the given access value and user ID into control.
		/// MenuDataSet upper-cases access and userId, so neither may be null.
		/// </summary>
		public void BuildMenu(UserControl control, string access, string userId)
		{
			BuildMenu("DTMenu", control, access, userId);
		}

		private void BuildMenu(string param, UserControl control, string access, string userId)
		{	 
            // The table from MenuDataSet is named DTMENU, so it is the rename below that lets a
            // second call with DTMenu match and return without rebuilding.
            if (dtMenu == null || dtMenu.TableName != param)
			{
				DataSet ds = new MenuDataSet().GetMenuDataSet(access, userId, "ECLAIM_ENTRY");
				dtMenu = ds.Tables[0];
				dtMenu.TableName = param;		

				// A node ID of 0 stands for the invisible root: CreateMenu selects the top-level
				// rows for it and creates no panel of its own.
				MenuBarItem item = new MenuBarItem();
				item.nodeId = 0;
				item.item = string.Empty;
				item.imgPath = string.Empty;

				CreateMenu(item, 0, control);
			}
		}

		/// <summary>
		/// Renders the children of MenuBarItem under parent, recursing one level per menu depth:
		/// level 0 is the root, level 1 the panels, and level 2 or deeper the rows that have no
		/// children.
		/// </summary>
		private void CreateMenu (MenuBarItem MenuBarItem, int level, Control parent)
		{	
			string rowFilter=string.Empty;

			DataView dv = new DataView(dtMenu);

			if (MenuBarItem.nodeId == 0)
				rowFilter = "PARENT_ID is null or PARENT_ID=0";
			else
				rowFilter = "PARENT_ID =" + MenuBarItem.nodeId.ToString();

			dv.RowFilter = rowFilter;
			// Siblings are ordered by ORDER_NO, with NODE_ID breaking ties; two siblings with
			// ORDER_NO 10 and IDs 1900 and 2000 appear in that order.
			dv.Sort = "ORDER_NO, NODE_ID";

			Control ctrlWebTree = null;
			WebPanel webPanel = null;			
			UltraWebTree webTree =null;

			// A first-level row always becomes a panel, even with no children. Below that level,
			// only rows with children become panels, and the rest go to the tree branch.
			if (dv.Count > 0 || level == 1)
			{
				if (MenuBarItem.nodeId != 0)
				{
					string id = string.Empty;
					id = MenuBarItem.nodeId.ToString();
					// create the panel
					webPanel = BuildWebPanel(level, MenuBarItem.nodeId);
					webPanel.ID = id;	
					webPanel.Text = MenuBarItem.item;

					// This runs after BuildWebPanel, so it overrides the collapsed state
					// BuildWebPanel sets for panels below level 1.
					webPanel.Expanded = true;

					// add the web panel to the parent control
					parent.Controls.Add(webPanel);
				}
				
				if (dv.Count > 0)
				{
					foreach (DataRowView dr in dv)
					{
						MenuBarItem loadMenuBarItem = CreateMenuBarItem(dr);

						// if MenuBarItem node id is zero, assign the noMenuBarItem to the parent's
						//child control

						if (MenuBarItem.nodeId != 0)  
							CreateMenu (loadMenuBarItem, level + 1, webPanel);
						else
							CreateMenu (loadMenuBarItem, level + 1, parent);
					}
				}

			}
			else if (level != 0)
			{
				string treeId = string.Empty;
				// The tree ID is the parent panel's ID plus tn, e.g. 1800tn for the leaves of
				// panel 1800. The lookup by that ID lets later leaves reuse the tree the first
				// leaf created; an empty root at level 0 never reaches here.
				treeId = parent.ID +"tn";
				ctrlWebTree = parent.FindControl(treeId);
				if (ctrlWebTree == null)
				{	
					webTree = BuildWebTree();
					webTree.ID = treeId;
				}
				else
				{
					webTree = ctrlWebTree as UltraWebTree;
				}
				// the item has no child and no sub-node
				Node newNode = new Node();
				newNode.DataKey = MenuBarItem.nodeId.ToString();
				newNode.TargetUrl = MenuBarItem.control;
				// Leaves open their CONTROL URL in a frame named main.
				newNode.TargetFrame = "main";
				newNode.Text = MenuBarItem.item;
				newNode.Tag = MenuBarItem;	// set the whole MenuBarItem as the Tag for the tree node.
                newNode.Style.ForeColor = System.Drawing.Color.Black;

				// add the newCode to the web tree created in the previous level (when level = 1)
				webTree.Nodes.Add(newNode);

			}				
				
			// Only a tree created in this call is added to the parent, because a reused tree is
			// already there.
			if (ctrlWebTree == null && webTree !=null)
			{
				// add the tree to the parent control
				parent.Controls.Add(webTree);
			}

			dv = null;
			webPanel = null;
			webTree = null;

		}

		/// <summary>
		/// NODE_ID and ORDER_NO go through Convert.ToInt32, which throws on DBNull, so every row
		/// needs both values. String columns holding DBNull become empty strings through ToString.
		/// </summary>
		private MenuBarItem CreateMenuBarItem(DataRowView dr)
		{
			MenuBarItem menuBarItem = new MenuBarItem();
			menuBarItem.nodeId = Convert.ToInt32(dr["NODE_ID"] );
			menuBarItem.parentId = Lorrerex.DataUtil.ConvertUtil.ConvertObjToInt(dr["PARENT_ID"]);
			menuBarItem.item = dr["WORD"].ToString().Trim();
			menuBarItem.imgPath = dr["IMG_PATH"].ToString().Trim();

			menuBarItem.orderNo = Convert.ToInt32(dr["ORDER_NO"]);
			string ctrl = dr["CONTROL"].ToString().Trim();

			menuBarItem.control = ctrl;
			return menuBarItem;
		}
		
		/// <summary>
		/// Panels below level 1 get the submenu class, a width of 180px and a collapsed state;
		/// level 1 panels get the menu class and 200px.
		/// </summary>
		private WebPanel BuildWebPanel(int level, int id)
		{
			WebPanel webPanel = new WebPanel();

			if (level > 1)
			{
				webPanel.CssClass = "c-submenu_header";
				webPanel.Style.Add("width", "180px");
				webPanel.Header.ExpandedAppearance.Style.Width =Unit.Pixel(180);
				webPanel.Expanded =false;
			}
			else
			{
				webPanel.CssClass = "c-menu_header";
				webPanel.Style.Add("width", "200px");
				webPanel.Header.ExpandedAppearance.Style.Width =Unit.Pixel(200);
			}

			ControlUtil.FormatWebPanel(webPanel);
			
			return webPanel;
		}
		
		private UltraWebTree BuildWebTree()
		{
			UltraWebTree webTree= new UltraWebTree();
			ControlUtil.FormatWebTree(webTree);
			return webTree;
		}			
	}
}
