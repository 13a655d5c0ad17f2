/*
 * Extends BaseItem, so the serialised reply carries ReturnMsg alongside settings and employee
 * data.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.Class
{
    [DataContractAttribute]
    public class ValidateLoginItem : BaseItem
    {
        [DataMember]
        public SettingItem SettingItem { get; set; }

        [DataMember]
        public MEmpItem EmpDataItem { get; set; }

    }
}
