/*
 * Groups a user id, a password and a domain as three plain strings.
 */
using static Lorrerex.Iras.Shared.Models.ProxyModel1;

namespace Lorrerex.Iras.Shared.Models
{
      public class ProxyModel1
    {
        public string Uid { get; set; }
        public string Pwd { get; set; }
        public string Domain { get; set; }
    }    
}
