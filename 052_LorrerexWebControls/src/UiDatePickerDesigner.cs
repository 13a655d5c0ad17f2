/*
 * Shows the designer a plain text input holding today's date in the machine's short date format.
 */
using System;
using System.Web.UI.Design;

namespace Lorrerex.Web.Controls
{
    public class UiDatePickerDesigner: ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            return "<input type='text' width='40px' value='" + DateTime.Now.ToShortDateString() + "'></input>";
        }
    }
}
