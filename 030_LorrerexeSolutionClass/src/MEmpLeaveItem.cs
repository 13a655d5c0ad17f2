/*
 * Data contract of fifteen public fields, all serialised. Id is an int and Days a double; every
 * other field is a string, including StartDate and EndDate, so dates travel as text in whatever
 * format the sender wrote.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.Class
{
    [DataContractAttribute]
    public class MEmpLeaveItem
    {
        [DataMember]
        public int Id;

        [DataMember]
        public string EmpNo;

        [DataMember]
        public string Leave_Code;

        [DataMember]
        public string Leave_Desc;

        [DataMember]
        public string Period;

        [DataMember]
        public string Year;

        [DataMember]
        public string Status;

        [DataMember]
        public string Status_Desc;

        [DataMember]
        public string StartDate;

        [DataMember]
        public string EndDate;

        [DataMember]
        public string AMPM;

        /// <summary>
        /// Days is a double, so fractional values can be carried.
        /// </summary>
        [DataMember]
        public double Days;

        [DataMember]
        public string Reason;

        [DataMember]
        public string Sup_Code;

        [DataMember]
        public string Sup_Code2;

    }
}
