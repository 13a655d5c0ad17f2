/*
 * Pairs a code with a description for binding as CODE and DESC columns. Both values are set
 * through the only constructor and can be changed through the properties.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class MethodTableItem
    {
        private string sCode;
        private string sDesc;

        public MethodTableItem(string Code, string Desc)
        {
            sCode = Code;
            sDesc = Desc;
        }

        /// <summary>
        /// Both properties are marked KeyField = true and AllowDbNull = false, so together they
        /// form the key and neither may be null.
        /// </summary>
        [Conversion(DataTableConversion = true, KeyField = true, AllowDbNull = false)]
        [Column("CODE")]
        public string Code
        {
            get
            { return sCode; }
            set
            { sCode = value; }
        }

        [Conversion(DataTableConversion = true, KeyField = true, AllowDbNull = false)]
        [Column("DESC")]
        public string Desc
        {
            get
            { return sDesc; }
            set
            { sDesc = value; }
        }
    }
}
