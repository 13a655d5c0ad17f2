/*
 * Builds the SQL pieces for reading TRV_SETTING rows from a TravelSettingParam, optionally joined
 * to the CODE table to read a display name. GetQuery can filter on one claim code, a list of claim
 * codes, a sub-claim and the predefined flag. JoinTableWithChild supplies the default CODE link
 * when the param names no child table. JoinFieldWithChild then takes that code's DESC as NAME.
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
using System.Globalization;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class TravelSettingAdapter : BaseAdapter
    {
        #region Properties

        private string _tableName = "TRV_SETTING";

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

        public TravelSettingAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }


        #endregion

        #region Methods

        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            TravelSettingParam csp = (TravelSettingParam)iparam;
            if (csp.Query.Id != null)
            {
                conditions.Add("ID", csp.Query.Id);
                queries.Add("ID={" + "0" + "}ID " + Environment.NewLine);
            }
            // ClaimCode and InClaimCode use different condition keys, so both can be set in the
            // same call.
            if (!string.IsNullOrEmpty(csp.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", csp.Query.ClaimCode);
                queries.Add("CLAIM_CODE={" + "0" + "}CLAIM_CODE " + Environment.NewLine);
            }
            // A null or empty list adds nothing. For InClaimCode ["A", "B"], the fragment is
            // CLAIM_CODE  in ({0}CLAIM_CODE_0, {0}CLAIM_CODE_1). Conditions gets CLAIM_CODE_0 ->
            // "A" and CLAIM_CODE_1 -> "B", with the values stored untrimmed.
            if (csp.Query.InClaimCode != null && csp.Query.InClaimCode.Any())
            {
                string sqlParam = "";
                for (int i = 0; i < csp.Query.InClaimCode.Count; i++)
                {
                    if (sqlParam == "")
                        sqlParam = "{" + "0" + "}CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        sqlParam = sqlParam + ", {" + "0" + "}CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("CLAIM_CODE_" + i.ToString(CultureInfo.InvariantCulture), csp.Query.InClaimCode[i]);
                }
                queries.Add("CLAIM_CODE  in (" + sqlParam + ") " + Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(csp.Query.SubClaim))
            {
                conditions.Add("SUB_CLAIM", csp.Query.SubClaim);
                queries.Add("SUB_CLAIM={" + "0" + "}SUB_CLAIM " + Environment.NewLine);
            }
            // Tested only for null, so any non-null value adds the filter.
            if (csp.Query.IsPreDefined != null)
            {
                conditions.Add("IS_PREDEFINED", csp.Query.IsPreDefined);
                queries.Add("IS_PREDEFINED={" + "0" + "}IS_PREDEFINED " + Environment.NewLine);
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            TravelSettingParam csp = (TravelSettingParam)iparam;
            string str = string.Empty;
            switch (csp.OrderBy)
            {
                case TravelSettingParam.OrderBys.ID:
                    str = "ID " + Environment.NewLine;
                    break;
                // Sorts by SORT_NO; unlisted values give an empty string.
                case TravelSettingParam.OrderBys.SortNo:
                    str = "SORT_NO " + Environment.NewLine;
                    break;
                default:
                    break;
            }
            return str;
        }

        /// <summary>
        /// Ignores the param. DESC is bracketed because it is an SQL keyword, and the leading comma
        /// lets it follow the parent columns.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {

            return ",C.[DESC] as NAME " + Environment.NewLine;

        }

        public override void JoinTableWithChild(IParam iparam)
        {
            // The NAME of a setting is the description of its sub-claim's code.
            var param = (Lorrerex.Solution.Shared.Params.BaseParam)iparam;
            // Child is read without a null check, so it must already be set. A child table set by
            // the caller is left alone, and only an empty one gets the CODE link matching
            // SUB_CLAIM to CODE.
            if (string.IsNullOrEmpty(param.Child.TableName))
                param.Child = new Lorrerex.Solution.Shared.Items.ChildItem { TableName = "CODE", ParentField = "SUB_CLAIM", ChildField = "CODE" };
            base.JoinTableWithChild(iparam);
        }

        #endregion
    }
}
