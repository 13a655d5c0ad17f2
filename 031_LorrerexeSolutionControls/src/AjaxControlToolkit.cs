namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// Project-namespace subclasses of the AjaxControlToolkit controls the pages declare; they add no
    /// behaviour.
    /// </summary>
    public class AjaxModelPopupExtender : AjaxControlToolkit.ModalPopupExtender { }
    public class AjaxFileUpload : AjaxControlToolkit.AsyncFileUpload { }
}
