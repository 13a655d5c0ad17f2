/*
 * Maps a companies query onto the COMPANIES table. GetQuery turns each filled filter into a SQL
 * fragment plus a named value, and GetOrderBy supplies the sort clause, which stays empty here.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class CompaniesAdapter : BaseAdapter
    {
        public CompaniesAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "COMPANIES"; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CompaniesParam p = (CompaniesParam)iparam;

            if (p.Query.Id.HasValue)
            {
                // Each fragment names its value as {0} followed by the same key stored in
                // conditions, so ID here pairs with the ID entry. conditions.Add throws if that
                // key is already in the dictionary passed in.
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(p.Query.CompanyCode))
            {
                conditions.Add("CompanyCode", p.Query.CompanyCode);
                queries.Add("COMPANYCODE={0}COMPANYCODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            CompaniesParam p = (CompaniesParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
            }

            return Result;
        }
    }
}
