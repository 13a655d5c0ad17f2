/*
 * Sets up the picker without registering jQuery UI files, so the page must supply them. It gives
 * the text box its own 90-pixel width when none was set, then runs InitControl.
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
    public class UiDatePicker2 : BaseUiDatePicker
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (_txtDate.Width.IsEmpty) _txtDate.Width = Unit.Pixel(90);
            
            InitControl();
        }
    }
}
