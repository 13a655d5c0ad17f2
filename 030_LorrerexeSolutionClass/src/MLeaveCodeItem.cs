/*
 * Data contract pairing a Code string with its Desc text as public fields.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.Class
{
    [DataContractAttribute]
    public class MLeaveCodeItem
    {
        [DataMember]
        public string Code;

        [DataMember]
        public string Desc;
    }
}
