/*
 * Decides whether a profile is an eClaim administrator from a flag string.
 */
using System.Xml.Serialization;

using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class SecurityRole : BaseAdapter{
        #region "IsAdministrator"
        /// <summary>
        /// Only the exact string "1" gives true; null, empty or any other text gives false.
        /// </summary>
        public bool IsAdministrator(string sIsProfileAdminOfeClaim)
        {
            if (!string.IsNullOrEmpty(sIsProfileAdminOfeClaim))
            {
                return (sIsProfileAdminOfeClaim == "1") ? true : false;
            }
            else return false;
        }
        #endregion
    }
}
