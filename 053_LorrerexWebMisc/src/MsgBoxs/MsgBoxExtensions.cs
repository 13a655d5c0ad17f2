namespace Lorrerex.Web.Misc.MsgBoxs
{
    /// <summary>Page.Prompt(message), as the claim setup pages call it: MsgBox.Prompt on that page.</summary>
    public static class MsgBoxExtensions
    {
        public static void Prompt(this System.Web.UI.Control p, string message)
        {
            MsgBox.Prompt(p, message);
        }
    }
}
