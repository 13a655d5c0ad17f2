/*
 * Static helpers that give a fixed look to Infragistics-based panel and tree controls used as
 * menus.
 */
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.Misc;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Core.Utils
{
	public class InfraControlUtil
	{
		/// <summary>
		/// The body has solid 1px left, right and bottom borders, and the expanded header has left,
		/// top and right ones. Together they draw one closed box with no line between header and
		/// body. View state is off, so these settings are not restored on postback and have to be
		/// applied on every request.
		/// </summary>
		public static void FormatWebPanel(Lorrerex.Web.Controls.WebPanel wpnlControl)
		{
			wpnlControl.EnableViewState = false;
			wpnlControl.PanelStyle.CssClass = "c-menu_body";
			wpnlControl.PanelStyle.BorderDetails.WidthLeft = Unit.Pixel(1);
			wpnlControl.PanelStyle.BorderDetails.StyleBottom = BorderStyle.Solid;
			wpnlControl.PanelStyle.BorderDetails.WidthRight = Unit.Pixel(1);
			wpnlControl.PanelStyle.BorderDetails.StyleRight = BorderStyle.Solid;
			wpnlControl.PanelStyle.BorderDetails.WidthBottom = Unit.Pixel(1);
			wpnlControl.PanelStyle.BorderDetails.StyleLeft = BorderStyle.Solid;

			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.WidthLeft = Unit.Pixel(1);
			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.WidthTop = Unit.Pixel(1);
			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.WidthRight = Unit.Pixel(1);
			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.StyleTop = BorderStyle.Solid;
			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.StyleRight = BorderStyle.Solid;
			wpnlControl.Header.ExpandedAppearance.Style.BorderDetails.StyleLeft = BorderStyle.Solid;

			wpnlControl.Header.TextAlignment = Infragistics.WebUI.Misc.TextAlignment.Left;
		}

		/// <summary>
		/// Turns the tree into a flat list that cannot collapse. Clicks cause no postback, there
		/// are no expand or collapse images, no indentation and no left padding, and selected nodes
		/// get c-panel_selected_node. As with the panel, view state is off.
		/// </summary>
		public static void FormatWebTree(Lorrerex.Web.Controls.UltraWebTree wtreeControl)
		{
			wtreeControl.EnableViewState = false;
			
			wtreeControl.AutoPostBack = false;
			wtreeControl.CssClass = "c-menu_body";
			wtreeControl.ExpandImage = null;
			wtreeControl.Indentation = 0;
			wtreeControl.NodePaddings.Left = 0;
			wtreeControl.Expandable = false;
			wtreeControl.Indentation = 0;
			wtreeControl.ImageDirectory = "/ig_common/images/";
			wtreeControl.WebTreeTarget = Infragistics.WebUI.UltraWebNavigator.WebTreeTarget.ClassicTree;
			wtreeControl.Cursor = Infragistics.WebUI.Shared.Cursors.Default;
			wtreeControl.CollapseImage = null;


			

			wtreeControl.SelectedNodeStyle.CssClass = "c-panel_selected_node";
		}
	}
}
