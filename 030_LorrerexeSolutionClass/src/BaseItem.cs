/*
 * Data contract whose serialised ReturnMsg string is inherited by reply types such as
 * ValidateLoginItem.
 */
using System.Web;

namespace Lorrerex.eSolution.Class
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class BaseItem
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ReturnMsg { get; set; }
    }
}
