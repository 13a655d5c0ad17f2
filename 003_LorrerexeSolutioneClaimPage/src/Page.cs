/*
 * Tags this page with the "eClaim" key and gives two redirect URLs, both built from
 * PathHelper.eClaimPath.
 */
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Page
{
    [AttributePage("eClaim")]
    public class Page : IPage
    {
        public string GetRedirectUrl()
        {
            return PathHelper.eClaimPath + "Welcome.aspx";
        }

        public string GetRedirectUrlViaEmail()
        {
            // Email redirects get the base path alone, with no page name appended.
            return PathHelper.eClaimPath;
        }
    }
}
