using System.Text.Json;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Utils
{
    public class LowerCaseNamingPolicy:JsonNamingPolicy
    {
        public override string ConvertName(string name)
        {
            // Convert the first character of the name to lowercase
            if (string.IsNullOrEmpty(name) || char.IsLower(name[0]))
                return name;
            // Only the first character changes: "EmpName" becomes "empName"; names already
            // lower-case pass through.
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
