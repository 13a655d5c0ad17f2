/*
 * Builds the SQL pieces for reading CLM_GL_MAPPING rows: the column list, the WHERE fragments and
 * the sort. Each method casts the incoming IParam to GlMappingParam, so passing another param type
 * throws InvalidCastException. GetQuery adds one fragment and one conditions entry per set filter,
 * keyed by the name that follows the {0} placeholder, so the two collections grow in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class GlMappingAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "CLM_GL_MAPPING";

        /// <summary>
        /// Gets or sets the name of the Table in database.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        #endregion

        #region Constructors

        public GlMappingAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the All choice spells out columns; any other Field value yields "*". In All,
        /// [GROUP] is bracketed because GROUP is an SQL keyword, and ACCOUNT_DESC is read twice,
        /// the second time under the alias ACCOUNT_CODE_DESC.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            GlMappingParam csp = (GlMappingParam)iparam;

            string field = "*";
            switch (csp.Field)
            {
                case GlMappingParam.Fields.All:
                    field = "ID,COMPANY,CLAIM_CODE,SUB_CLAIM,CODE,MAPCODE,IS_TAXABLE,FIELD"
                         + ",ACCOUNT_CODE,ACCOUNT_DESC,DR_CR,[GROUP],ACCOUNT_DESC AS ACCOUNT_CODE_DESC,ORDER_NO"
                         + ",ADDITIONAL_ACCOUNT_CODE,IS_COST_CENTRE_CODE,IS_PRODUCT_CODE " + Environment.NewLine;
                    break;
            }

            return field;
        }

        /// <summary>
        /// Id is tested for null and the string filters for null or empty, so an empty ClaimCode,
        /// SubClaim or Company means no filter on that column. All four keys differ, so any
        /// combination can be set without Dictionary.Add throwing on a duplicate key.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            GlMappingParam csp = (GlMappingParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);

            }
            if (!string.IsNullOrEmpty(csp.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", csp.Query.ClaimCode);
                queries.Add("CLAIM_CODE={" + "0" + "}CLAIM_CODE " + Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(csp.Query.SubClaim))
            {
                conditions.Add("SUB_CLAIM", csp.Query.SubClaim);
                queries.Add("SUB_CLAIM={" + "0" + "}SUB_CLAIM " + Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(csp.Query.Company))
            {
                conditions.Add("COMPANY", csp.Query.Company);
                queries.Add("COMPANY={" + "0" + "}COMPANY " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            GlMappingParam csp = (GlMappingParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case GlMappingParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Sorts by claim, then sub-claim, then account code.
                case GlMappingParam.OrderBys.ClaimCode:
                    str = "CLAIM_CODE,SUB_CLAIM,ACCOUNT_CODE " + Environment.NewLine;
                    break;
                // Any OrderBy without a case leaves the empty string.
                default:
                    break;
            }


            return str;
        }

        #endregion
    }
}
