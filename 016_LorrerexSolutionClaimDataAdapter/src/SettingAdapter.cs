/*
 * Builds the field list, WHERE conditions and ORDER BY for settings held in CLM_SETTING, all
 * driven by a SettingParam. GetQuery adds one SQL fragment to the queries list for each filter
 * that is set. The matching value goes into the conditions dictionary under the key named after
 * "{0}" in that fragment, so the two collections must stay paired.
 */
namespace Lorrerex.Solution.Claim.Data.Adapters
{
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Linq;
    using Lorrerex.Shared.Interfaces;
    using P = Lorrerex.Solution.Claim.Core.Params;
    using I = Lorrerex.Solution.Claim.Core.Interfaces;

    public sealed class SettingAdapter : BaseAdapter
    {
        public SettingAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer)
        {

        }
        private string _tableName = "CLM_SETTING";
        public override string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        /// <summary>
        /// Any Field value other than DEFAULT or KEYVALUE keeps the "*" fallback, so every column
        /// is selected.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (P.SettingParam)iparam;
            string query = "*";
            switch (param.Field)
            {
                case P.SettingParam.Fields.DEFAULT: query = "ID,CATEGORY,BENEFIT_SCHEME,CODE,SETTINGKEY,SETTINGVALUE \n"; break;
                case P.SettingParam.Fields.KEYVALUE: query = "ID,SETTINGVALUE \n"; break;
            }
            return query;
        }

        /// <summary>
        /// Unset filters add nothing. The dictionary's Add throws if the caller's conditions
        /// already hold a key used here, such as "ID" or "CODE".
        /// </summary>
        public override void GetQuery(IParam iparam
            , ref List<string> queries
            , ref Dictionary<string, object> conditions)
        {
            var param = (P.SettingParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.SettingKey.HasValue)
            {
                conditions.Add("SETTINGKEY", param.Query.SettingKey);
                queries.Add("SETTINGKEY={0}SETTINGKEY \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("CODE", param.Query.ClaimCode);
                queries.Add("CODE={0}CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }

            if (!string.IsNullOrEmpty(param.Query.BenefitScheme))
            {
                conditions.Add("BENEFIT_SCHEME", param.Query.BenefitScheme);
                queries.Add("BENEFIT_SCHEME={0}BENEFIT_SCHEME \n");
            }

            // The key is BENEFIT_SCHEME_ALL rather than BENEFIT_SCHEME, so this filter can be used
            // with the exact scheme filter without a duplicate key. Rows whose scheme is 'ALL'
            // also match.
            if (!string.IsNullOrEmpty(param.Query.BenefitSchemeOrAll))
            {
                conditions.Add("BENEFIT_SCHEME_ALL", param.Query.BenefitSchemeOrAll);
                queries.Add("(BENEFIT_SCHEME ='ALL' or BENEFIT_SCHEME={0}BENEFIT_SCHEME_ALL) \n");
            }

            // Each value gets a numbered key and is wrapped in % wildcards, and the clauses are
            // joined with OR. For example, ["A","B"] gives SETTINGVALUE_LIKE0="%A%" and
            // SETTINGVALUE_LIKE1="%B%", and the fragment becomes "(SETTINGVALUE like
            // {0}SETTINGVALUE_LIKE0 or SETTINGVALUE like {0}SETTINGVALUE_LIKE1)".
            if (param.Query.LikeSettingValues != null && param.Query.LikeSettingValues.Count > 0)
            {
                var likeQueries = new List<string>();
                int index = 0;
                foreach (string value in param.Query.LikeSettingValues)
                {
                    string key = "SETTINGVALUE_LIKE" + index++;
                    conditions.Add(key, "%" + value + "%");
                    likeQueries.Add("SETTINGVALUE like {0}" + key);
                }
                queries.Add("(" + string.Join(" or ", likeQueries) + ") \n");
            }
        }
        /// <summary>
        /// Only DEFAULT gives an ordering, by ID. Any other OrderBy value returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (P.SettingParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case P.SettingParam.OrderBys.DEFAULT: orderBy = "ID \n"; break;
            }
            return orderBy;
        }
    }
}
