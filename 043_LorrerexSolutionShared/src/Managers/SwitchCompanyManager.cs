using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Managers
{
    /// <summary>
    /// The companies each employee may switch to (switch-company setup, read at sign-in): a SwitchCompanyItem
    /// kept as XML in FileName under the application folder RelativeFilePath.
    /// </summary>
    public class SwitchCompanyManager
    {
        public static string RelativeFilePath = "~/App_Data";
        public static string FileName = "SwitchCompany.xml";

        /// <summary>The file's list; with an employee number only that employee's entry.</summary>
        public SwitchCompanyItem GetEmployees(string filePath, string empNo)
        {
            SwitchCompanyItem item;
            using (var reader = File.OpenRead(filePath))
                item = (SwitchCompanyItem)new XmlSerializer(typeof(SwitchCompanyItem)).Deserialize(reader);
            if (!string.IsNullOrEmpty(empNo)) item.Employees = item.Employees.Where(e => e.EmpNo == empNo).ToList();
            return item;
        }

        public bool Save(SwitchCompanyItem item, string filePath)
        {
            using (var writer = File.Create(filePath))
                new XmlSerializer(typeof(SwitchCompanyItem)).Serialize(writer, item);
            return true;
        }
    }
}
