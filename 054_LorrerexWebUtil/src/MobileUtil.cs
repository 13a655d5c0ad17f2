using System.Text.RegularExpressions;
using System.Web;

namespace Lorrerex.WebUtil
{
    public class MobileUtil
    {
        /// <summary>Whether the current request comes from a phone or tablet browser, by its user agent.</summary>
        public bool IsMobile()
        {
            string agent = HttpContext.Current.Request.UserAgent;
            return agent != null && Regex.IsMatch(agent, "Mobile|Android|iPhone|iPad|iPod|BlackBerry|Opera Mini|IEMobile|Windows Phone", RegexOptions.IgnoreCase);
        }
    }
}
