/*
 * XML-serialisable list of employees, each with a number, a name and a single Companies string.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// The root element is named SwitchCompanyEmpItem rather than after the class, so XML must use
    /// that element name.
    /// </summary>
    [XmlRoot("SwitchCompanyEmpItem")]
    public class SwitchCompanyItem
    {
        [XmlArray("Employees")]
        [XmlArrayItem("Employee")]
        public List<SwitchCompanyEmp> Employees
        {
            get;
            set;
        }
    }

    public class SwitchCompanyEmp
    {
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public string Companies { get; set; }
    }
}
