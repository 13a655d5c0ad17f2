/*
 * Builds web and vendor API project names for a module from its Value and FullName. The ePayroll
 * module returns FullName unchanged.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Core.Entities
{
    public class ModuleEntity : Shared.Core.Entities.ModuleEntity
    {
        private string _webName;
        private string _webApiVendorName;

        [Field(@"WebName", true, "", 0)]
        public string WebName
        {
            get { return GetWebName(); }
            set { _webName = value; }
        }

        [Field(@"WebApiName", true, "", 0)]
        public string WebApiVendorName
        {
            get { return GetWebApiVendorName(); }
            set { _webApiVendorName = value; }
        }


        private string GetWebName()
        {
            if (Value == "ePayroll")
                return FullName;


            if (Value.Contains("."))
            {
                string[] data = Value.Split('.');
                // Only the second dot-separated part is used. For example, Value "Hr.Leave" with
                // FullName "X.Hr.Leave" gives root "X.Hr" and result "X.Hr.Web.Leave".
                string rootName = FullName.Replace("." + data[1], "");
                return string.Format("{0}.Web.{1}", rootName, data[1]);
            }
            // A Value without a dot gets a suffix instead. For example, "X.Hr" becomes
            // "X.Hr.Web3".
            return FullName + ".Web3";
        }

        private string GetWebApiVendorName()
        {
            if (Value == "ePayroll")
                return FullName;


            // Dotted values produce the same name as GetWebName.
            if (Value.Contains("."))
            {
                string[] data = Value.Split('.');
                string rootName = FullName.Replace("." + data[1], "");
                return string.Format("{0}.Web.{1}", rootName, data[1]);
            }
            return FullName + ".Api.Web3.Vendors";
        }
    }
}
