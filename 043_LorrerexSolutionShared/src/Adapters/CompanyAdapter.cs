using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The companies of the root database (COMPANY_CODE, COMPANY_NAME, COUNTRY, GROUP_CODE).
    /// </summary>
    public class CompanyAdapter : BaseAdapter
    {
        public CompanyAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "COMPANY";

        public override string GetOrderBy(IParam iparam)
        {
            return ((CompanyParam)iparam).OrderBy == CompanyParam.OrderBys.Company ? "COMPANY_CODE" : string.Empty;
        }

        /// <summary>
        /// The user databases of the SQL Server (column name).
        /// </summary>
        public DataTable GetCompany()
        {
            return DbHelper.OpenTable("select name from sys.databases where database_id > 4 order by name", null, null);
        }
    }
}
