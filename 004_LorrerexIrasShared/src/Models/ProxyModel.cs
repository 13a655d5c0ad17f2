/*
 * Groups three plain string properties, Uid, Pwd and Domain, with no logic attached.
 */
namespace Lorrerex.Iras.Shared.Models
{
    public class ProxyModel
    {
        public string Uid { get; set; }

        public string Pwd { get; set; }

        public string Domain { get; set; }
    }
}
