/*
 * Supplies design-time HTML so the dialog appears as a Show Dialog button.
 */
using System.Web.UI.Design;

namespace Lorrerex.Web.Controls
{
    public class UiDialogDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            return "<input type='button' width='60px' value='Show Dialog'></input>";
        }
    }
}
