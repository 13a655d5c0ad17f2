/*
 * Re-declares the numeric, currency, date-time, mask, percent and text editors and the image
 * button under this namespace. Each class adds only a parameterless constructor, so parsing,
 * formatting and rendering all come from the Infragistics data-input types.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.Controls
{
    public class WebNumericEdit : Infragistics.WebUI.WebDataInput.WebNumericEdit
    {
        public WebNumericEdit() { }
    }
    public class WebCurrencyEdit : Infragistics.WebUI.WebDataInput.WebCurrencyEdit
    {
        public WebCurrencyEdit() { }
    }
    public class WebDateTimeEdit : Infragistics.WebUI.WebDataInput.WebDateTimeEdit
    {
        public WebDateTimeEdit() { }
    }
    public class WebImageButton : Infragistics.WebUI.WebDataInput.WebImageButton
    {
        public WebImageButton() { }
    }   
    public class WebMaskEdit : Infragistics.WebUI.WebDataInput.WebMaskEdit
    {
        public WebMaskEdit() { }
    }
    public class WebPercentEdit : Infragistics.WebUI.WebDataInput.WebPercentEdit
    {
        public WebPercentEdit() { }
    }
    public class WebTextEdit : Infragistics.WebUI.WebDataInput.WebTextEdit
    {
        public WebTextEdit() { }
    }
}
