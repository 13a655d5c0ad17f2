/*
 * Lowers only the first character of JSON property names, so "EmpNo" becomes "empNo"; null, empty
 * or lowercase-start names pass unchanged.
 */
using System;
using System.Text.Json;

 namespace  Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class LowerCaseNamingPolicy : JsonNamingPolicy
    {
        public override string ConvertName(string name)
        {
            if (string.IsNullOrEmpty(name) || char.IsLower(name[0]))
                return name;

            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
