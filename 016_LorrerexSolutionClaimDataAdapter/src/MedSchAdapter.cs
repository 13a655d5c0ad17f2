/*
 * Builds the SQL pieces for reading MEDSCH scheme rows and, when joined, their MEDTBL limit rows
 * matched on TRNNO. The Field choice drives both the parent columns in GetField and the child
 * columns in JoinFieldWithChild, so Header and Detail add more child columns than the other
 * choices. JoinTableWithChild fills in the MEDTBL child link only when the param carries no child
 * table, then hands the join to BaseAdapter. JoinQueryWithChild filters on the child's MAX_CLAIM.
 * JoinOrderByWithChild always sorts by scheme, claim and limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MedSchAdapter : BaseAdapter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the Table in database.
        /// </summary>
        public override string TableName { get; set; } = "MEDSCH";
        #endregion

        #region Constructors

        public MedSchAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// Overview and Header pick the same columns. MaxTrnNo returns the single aggregate
        /// max(TRNNO), aliased back to TRNNO so it reads like the column. Any other value gives
        /// "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            MedSchParam mdbp = (MedSchParam)iparam;
            string field = "*";
            switch (mdbp.Field)
            {
                case MedSchParam.Fields.Overview:
                    field = "TRNNO,SCHEME_CODE,CLAIM_CODE " + Environment.NewLine;
                    break;
                case MedSchParam.Fields.Header:
                    field = "TRNNO,SCHEME_CODE,CLAIM_CODE " + Environment.NewLine;
                    break;
                case MedSchParam.Fields.Detail:
                    field = "TRNNO,SCHEME_CODE,CLAIM_CODE,RANGE_TYPE " + Environment.NewLine;
                    break;
                case MedSchParam.Fields.MaxTrnNo:
                    field = "max(TRNNO) as TRNNO " + Environment.NewLine;
                    break;
                default:
                    break;
            }
            return field;
        }

        /// <summary>
        /// Each filter has its own condition key: TRNNO for an exact match, NOT_TRNNO for exclusion
        /// and TRNNO_0 for a lower bound. All three can therefore be set at once without
        /// Dictionary.Add rejecting a duplicate. With NotTrnNo 4 and GreaterTrnNo 1, the fragments
        /// read TRNNO&lt;&gt;{0}NOT_TRNNO and TRNNO&gt;{0}TRNNO_0.
        /// </summary>
        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            MedSchParam mdbp = (MedSchParam)iparam;
            if (mdbp.Query.Id != null)
            {
                conditions.Add("ID", mdbp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }

            if (mdbp.Query.TrnNo != null)
            {
                conditions.Add("TRNNO", mdbp.Query.TrnNo);
                queries.Add("TRNNO={" + "0" + "}TRNNO " + Environment.NewLine);
            }

            if (mdbp.Query.NotTrnNo != null)
            {
                conditions.Add("NOT_TRNNO", mdbp.Query.NotTrnNo);
                queries.Add("TRNNO<>{" + "0" + "}NOT_TRNNO " + Environment.NewLine);
            }
            if (mdbp.Query.GreaterTrnNo != null)
            {
                conditions.Add("TRNNO_0", mdbp.Query.GreaterTrnNo);
                queries.Add("TRNNO>{" + "0" + "}TRNNO_0 " + Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(mdbp.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", mdbp.Query.ClaimCode);
                queries.Add("CLAIM_CODE={" + "0" + "}CLAIM_CODE " + Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(mdbp.Query.SchemeCode))
            {
                conditions.Add("SCHEME_CODE", mdbp.Query.SchemeCode);
                queries.Add("SCHEME_CODE={" + "0" + "}SCHEME_CODE " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MedSchParam mdbp = (MedSchParam)iparam;
            string str = string.Empty;
            // Any OrderBy without a case gives an empty string.
            switch (mdbp.OrderBy)
            {
                case MedSchParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                case MedSchParam.OrderBys.ClaimCode:
                    str = "CLAIM_CODE " + Environment.NewLine;
                    break;
                case MedSchParam.OrderBys.SchemeCode:
                    str = "SCHEME_CODE " + Environment.NewLine;
                    break;
            }
            return str;
        }

        /// <summary>
        /// The leading comma lets this follow the parent columns. Detail adds the child's range,
        /// block-year and dependant columns, and Header adds only the range. Every other Field gets
        /// ID, TRNNO and MAX_CLAIM. FROM and TO are bracketed because both are SQL keywords.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            MedSchParam mdbp = (MedSchParam)iparam;
            switch (mdbp.Field)
            {
                case MedSchParam.Fields.Detail:
                    return ",C.ID,C.TRNNO,C.MAX_CLAIM,C.[FROM],C.[TO],C.BLOCK_YEAR,C.DEPENDANT_TYPE,C.DEPENDANT_CLAIM " + Environment.NewLine;
                case MedSchParam.Fields.Header:
                    return ",C.ID,C.TRNNO,C.MAX_CLAIM,C.[FROM],C.[TO] " + Environment.NewLine;
                default:
                    return ",C.ID,C.TRNNO,C.MAX_CLAIM " + Environment.NewLine;
            }
        }

        public override void JoinTableWithChild(IParam iparam)
        {
            // The limits of a scheme's claim are the MEDTBL rows of its TRNNO.
            var param = (Lorrerex.Solution.Shared.Params.BaseParam)iparam;
            // Child is read before any null check, so the param must already hold a ChildItem. A
            // child table set by the caller is kept as it is.
            if (string.IsNullOrEmpty(param.Child.TableName))
                param.Child = new Lorrerex.Solution.Shared.Items.ChildItem { TableName = "MEDTBL", ParentField = "TRNNO", ChildField = "TRNNO" };
            base.JoinTableWithChild(iparam);
        }

        public override void JoinQueryWithChild(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            MedSchParam mdbp = (MedSchParam)iparam;
            // Keeps scheme rows whose joined limit is at least the given amount. The key MAX_CLAIM
            // differs from every key GetQuery adds.
            if (mdbp.Query.GreaterEqualMaxClaim != null)
            {
                conditions.Add("MAX_CLAIM", mdbp.Query.GreaterEqualMaxClaim);
                queries.Add("C.MAX_CLAIM>={" + "0" + "}MAX_CLAIM " + Environment.NewLine);
            }
        }

        /// <summary>
        /// Ignores the param and always returns the same sort: parent columns through alias T, then
        /// the limit through C.
        /// </summary>
        public override string JoinOrderByWithChild(IParam iparam)
        {
            return "T.SCHEME_CODE,T.CLAIM_CODE,C.MAX_CLAIM " + Environment.NewLine;
        }

        #endregion
    }
}
