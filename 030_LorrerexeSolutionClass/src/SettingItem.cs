/*
 * Data contract carrying a module name list, a Stopped flag and leave settings; until set, Modules
 * and eLeaveSettingItem are null and Stopped is false.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.Class
{
    [DataContractAttribute]
    public class SettingItem
    {
        [DataMember]
        public List<string> Modules { get; set; }

        [DataMember]
        public bool Stopped { get; set; }

        [DataMember]
        public eLeaveSettingItem eLeaveSettingItem { get; set; }
    }
}
