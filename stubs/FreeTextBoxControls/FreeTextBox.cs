// Stand-in for FreeTextBoxControls (not served by any registry): FreeTextBox is a text area that posts
// its HTML back (Text) and keeps it in view state; pages using it need ValidateRequest="false".
// Only the members the project calls.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
    public class FreeTextBox : TextBox
    {
        public FreeTextBox() { TextMode = TextBoxMode.MultiLine; }
    }

    public class ImageGallery : WebControl { }
}
