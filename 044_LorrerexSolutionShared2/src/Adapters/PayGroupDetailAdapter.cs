/*
 * Builds the SQL pieces for PAY_GROUP_DTL queries from a PayGroupDetailParam: which columns to
 * read, which filters to apply with their parameter values, and the ORDER BY. Rows can be matched
 * by one LINK_ID or by a list of them. The list clause is spelled out with DbConnToken.ParamSyntax
 * and a numbered parameter per element.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;
using System.Globalization;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class PayGroupDetailAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "PAY_GROUP_DTL";

        public PayGroupDetailAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string GetField(IParam iparam)
        {
            var param = (PayGroupDetailParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case PayGroupDetailParam.Fields.Basic:
                    result = "ID \n";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Filters are appended in a fixed order: Id, LinkId, the LinkId list, ComId, Code, Period.
        /// Each one is skipped when null, or empty for strings. Every clause's parameter name
        /// matches the key it adds to conditions.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PayGroupDetailParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
            // With InLinkId holding 7 and 9, the clause becomes LINK_ID in
            // (ParamSyntax+"LINK_ID_0, "+ParamSyntax+"LINK_ID_1"), and conditions gets LINK_ID_0=7
            // and LINK_ID_1=9. These names differ from LINK_ID, so the single LinkId filter can be
            // applied too.
            if(param.Query.InLinkId != null && param.Query.InLinkId.Count > 0)
            {
                string linkIds = "";
                for (int i = 0; i < param.Query.InLinkId.Count; i++)
                {
                    if (linkIds == "")
                        linkIds = this.DbConnToken.ParamSyntax + "LINK_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        linkIds = linkIds + ", " + this.DbConnToken.ParamSyntax + "LINK_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    // Values are bound as they are, without trimming.
                    conditions.Add("LINK_ID_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InLinkId[i]);
                }

                queries.Add("LINK_ID  in (" + linkIds + ") \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Period))
            {
                conditions.Add("PERIOD", param.Query.Period);
                queries.Add("PERIOD={0}PERIOD \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (PayGroupDetailParam)iparam;
            var result = string.Empty;
            switch (param.GroupBy)
            {
            }

            return result;
        }

        /// <summary>
        /// Period orders by PERIOD; anything else returns an empty string and adds no ordering.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (PayGroupDetailParam)iparam;
            var result = string.Empty;
            switch (param.OrderBy)
            {
                case PayGroupDetailParam.OrderBys.Period:
                    result = "PERIOD \n";
                    break;
            }

            return result;
        }
        
    }
}
