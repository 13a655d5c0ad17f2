/*
 * Data contract with three public string fields; IsLeaveSup is held as text, not bool.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.Class
{
    [DataContractAttribute]
    public class MEmpItem
    {
        [DataMember]
        public string EmpNo;

        [DataMember]
        public string Password;

        [DataMember]
        public string IsLeaveSup;

    }
}
