/*
 * Declares GetRedirectUrl and GetRedirectUrlViaEmail, two string getters that a page class
 * implements.
 */
namespace Lorrerex.Web.Misc
{
    /// <summary>
    /// Interface IPage
    /// To be implemented by web app to return redirect url
    /// </summary>
    public interface IPage
    {
        string GetRedirectUrl();
        string GetRedirectUrlViaEmail();
    }
}
