/*
 * Builds the SQL pieces for reading CLM_GROUPFIELD rows from a GroupFieldParam: the column list,
 * the filters, the sort, and the child columns added when a join is made. JoinFieldWithChild
 * renames the child's ID to GROWID. The Suggestion column list renames the parent's ID to EROWID.
 * Parent and child ids therefore keep distinct names within one row.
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
    public sealed class GroupFieldAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "CLM_GROUPFIELD";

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

        public GroupFieldAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detail and Suggestion pick the same three columns and differ only in the alias on ID;
        /// any other Field gives "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            GroupFieldParam csp = (GroupFieldParam)iparam;

            string field = "*";
            switch (csp.Field)
            {
                case GroupFieldParam.Fields.Detail:
                    field = "ID,CLAIM_CODE,SUB_CLAIM " + Environment.NewLine;
                    break;
                case GroupFieldParam.Fields.Suggestion:
                    field = "ID AS EROWID,CLAIM_CODE,SUB_CLAIM " + Environment.NewLine;
                    break;
                default:
                    break;
            }

            return field;
        }

        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            GroupFieldParam csp = (GroupFieldParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            // The emptiness test uses the raw ClaimCode, while the value stored under CLAIM_CODE
            // is first passed through ToReplace.
            if (!string.IsNullOrEmpty(csp.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", csp.Query.ClaimCode.ToReplace());
                queries.Add("CLAIM_CODE={" + "0" + "}CLAIM_CODE " + Environment.NewLine);
            }

            // Here the emptiness test is made on the ToReplace result of SubClaim, and the raw
            // SubClaim is what goes into conditions.
            if (!string.IsNullOrEmpty(csp.Query.SubClaim.ToReplace()))
            {
                conditions.Add("SUB_CLAIM", csp.Query.SubClaim);
                queries.Add("SUB_CLAIM={" + "0" + "}SUB_CLAIM " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            GroupFieldParam csp = (GroupFieldParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case GroupFieldParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Sorts by CLAIM_CODE, then SUB_CLAIM; unlisted values give an empty string.
                case GroupFieldParam.OrderBys.Claim:
                    str = "CLAIM_CODE,SUB_CLAIM " + Environment.NewLine;
                    break;
                default:
                    break;
            }
            return str;
        }

        /// <summary>
        /// Ignores the param. The leading comma lets these child columns, read through alias C,
        /// follow the main column list.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            return ",C.ID AS GROWID,C.LINK_ID,C.FIELD,C.IS_REQUIRED " + Environment.NewLine;
        }
        #endregion
    }
}
