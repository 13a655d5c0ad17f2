/*
 * Static helpers for ASP.NET Web Forms and Infragistics controls. They fill or bind drop-down
 * lists and select an item by value, colour image buttons and labels by an access-level string,
 * give WebPanel and UltraWebTree controls a fixed look, and write an elapsed time in years and
 * months. The methods share no state and can be called in any order; GetColor alone needs an
 * instance.
 */
namespace Lorrerex.eSolution.Class
{
    using Infragistics.WebUI.Misc;
    using Infragistics.WebUI.UltraWebNavigator;
    using System;
    using System.Data;
    using System.Web.UI.WebControls;

    public class ControlUtil
    {
        /// <summary>
        /// The source and both field names are set before DataBind because DataBind reads them; the
        /// items end up being whatever the source yields.
        /// </summary>
        public static void BindDropDownList(DropDownList ddl, object dataSource, string fieldValue, string fieldText)
        {
            ddl.DataSource = dataSource;
            ddl.DataValueField = fieldValue;
            ddl.DataTextField = fieldText;
            ddl.DataBind();
        }

        /// <summary>
        /// Styles the control by access level, compared upper-cased so "hide" and "Hide" match,
        /// which means access must not be null. The type test is exact, so a subclass of
        /// ImageButton or Label is left alone. An ImageButton is disabled and greyed on HIDE and
        /// gets another Filter value for anything containing SELF. A Label turns gray, red, blue or
        /// green for HIDE, READ, EDIT or anything containing SELF, and any other value changes
        /// nothing.
        /// </summary>
        public static void CheckGray(WebControl control, string access, string sUserAccess)
        {
            if (control.GetType() == typeof(ImageButton))
            {
                if (access.ToUpper() == "HIDE")
                {
                    control.Enabled = false;
                    control.Style.Add("Filter", "Gray");
                }
                else if (access.ToUpper().Contains("SELF"))
                {
                    control.Style.Add("Filter", "#344b1b");
                }
            }
            else if (control.GetType() == typeof(Label))
            {
                if (access.ToUpper() == "HIDE")
                {
                    control.Style.Add("color", "gray");
                }
                else if (access.ToUpper() == "READ")
                {
                    control.Style.Add("color", "red");
                }
                else if (access.ToUpper() == "EDIT")
                {
                    control.Style.Add("color", "blue");
                }
                else if (access.ToUpper().Contains("SELF"))
                {
                    control.Style.Add("color", "green");
                }
            }
        }

        /// <summary>
        /// Builds the items by hand rather than by binding, so text and value are trimmed; a DBNull
        /// cell becomes an empty string. If ddl or dataSource is null nothing happens, not even the
        /// clear. With InsertBlank an empty item sits at index 0, so a 3-row table yields 4 items.
        /// </summary>
        public static void FillDropDownList(DropDownList ddl, DataTable dataSource, string fieldValue, string fieldText, bool InsertBlank)
        {
            if ((ddl != null) && (dataSource != null))
            {
                ddl.Items.Clear();
                if (InsertBlank)
                {
                    ddl.Items.Insert(0, new ListItem("", ""));
                }
                for (int i = 0; i <= (dataSource.Rows.Count - 1); i++)
                {
                    string sText = dataSource.Rows[i][fieldText].ToString().Trim();
                    string sValue = dataSource.Rows[i][fieldValue].ToString().Trim();
                    ListItem oItem = new ListItem(sText, sValue);
                    ddl.Items.Add(oItem);
                }
            }
        }

        /// <summary>
        /// Gives the body 1-pixel solid borders on the left, right and bottom, and the expanded
        /// header the same on the left, top and right, so together they draw one outline. View
        /// state is off, so these settings are not carried across postbacks.
        /// </summary>
        public static void FormatWebPanel(WebPanel wpnlControl)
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
            wpnlControl.Header.TextAlignment = TextAlignment.Left;
        }

        /// <summary>
        /// Shows the tree as a flat list that is always open: no expand or collapse images, no
        /// indentation, no expanding and no postback on click.
        /// </summary>
        public static void FormatWebTree(UltraWebTree wtreeControl)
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
            wtreeControl.WebTreeTarget = WebTreeTarget.ClassicTree;
            wtreeControl.Cursor = Infragistics.WebUI.Shared.Cursors.Hand;
            wtreeControl.CollapseImage = null;
            wtreeControl.SelectedNodeStyle.CssClass = "c-panel_selected_node";
        }

        /// <summary>
        /// Maps HIDE, READ and EDIT to a CSS declaration such as "color:red"; any other value, SELF
        /// included, gives an empty string.
        /// </summary>
        public string GetColor(string access)
        {
            string sColor = string.Empty;
            if (access.ToUpper() == "HIDE")
            {
                sColor = "color:gray";
            }
            else if (access.ToUpper() == "READ")
            {
                sColor = "color:red";
            }
            else if (access.ToUpper() == "EDIT")
            {
                sColor = "color:blue";
            }
            return sColor;
        }

        /// <summary>
        /// Splits the days since dateAgo into whole 365-day years and 30-day months and drops the
        /// leftover days. For 800 days: 800 / 365 = 2 years, then (800 - 730) / 30 = 2 months,
        /// giving "2 year 2 month". A date not earlier than now returns an empty string.
        /// </summary>
        public static string GetLongTimeString(DateTime dateAgo)
        {
            string value = string.Empty;
            if (dateAgo < DateTime.Now)
            {
                TimeSpan period = DateTime.Now.Subtract(dateAgo);
                int year = period.Days / 0x16d;
                int month = (period.Days - (year * 0x16d)) / 30;
                value = year.ToString() + " year " + month.ToString() + " month";
            }
            return value;
        }

        /// <summary>
        /// Clears the old selection first because a DropDownList rejects two selected items; if no
        /// item has valParam as its value, the first item is selected instead.
        /// </summary>
        public static void SelectByValue(DropDownList ddl, string valParam)
        {
            ddl.SelectedIndex = -1;
            ListItem oItem = ddl.Items.FindByValue(valParam);
            if (oItem != null)
            {
                oItem.Selected = true;
            }
            else
            {
                ddl.SelectedIndex = 0;
            }
        }
    }
}
