/*
 * Adds the jQuery UI script and stylesheet to the page, then sets up the picker. Registering both
 * through RegisterClientScriptBlock with a fixed type and key means a page with several pickers
 * includes each file once. Both URLs carry the same v query value and are resolved from the
 * application root. InitControl runs in OnInit after both registrations.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls
{
    [DefaultProperty("Text"),
    Designer("Lorrerex.Web.Controls.UiDatePickerDesigner"),
    ToolboxData("<{0}:DatePicker runat=server></{0}:DatePicker>"),
    ToolboxBitmap(typeof(UiDatePicker), "toolbox.gif")]
    [ValidationProperty("CalendarDateString")]
    public class UiDatePicker : BaseUiDatePicker
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            var rand = "20150505";


            Page.ClientScript.RegisterClientScriptBlock(typeof(UiDatePicker), "jquery-ui-js",
                "\n<script src='" + ResolveClientUrl(string.Format("~/js/jquery-ui/jquery-ui.min.js?v={0}", rand)) + "'></script>");

            Page.ClientScript.RegisterClientScriptBlock(typeof(UiDatePicker), "jquery-ui-css",
                "\n<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl(string.Format("~/js/jquery-ui/ui-lightness/jquery-ui.css?v={0}", rand)) + "'/>");

           InitControl();
        }
    }
}
