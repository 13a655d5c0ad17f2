/*
 * Maps a CodeParam onto the CODE table. GetField picks the columns, GetQuery adds one condition
 * for each set filter, and GetOrderBy picks the sort. The ref GetQuery passes the same two
 * collections to the generic GetQuery. That method fills queries with SQL pieces and fills
 * conditions with values keyed by the name written after each {0} marker.
 */
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The CODE table: one code (CODE, [DESC]) of a category, optionally tied to a category
    /// code and a company.
    /// </summary>
    public class CodeAdapter : BaseAdapter
    {
        public CodeAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "CODE";

        public override string GetField(IParam iparam)
        {
            var param = (CodeParam)iparam;
            switch (param.Field)
            {
                case CodeParam.Fields.Basic:
                    // DESC is bracketed because it is a reserved SQL word.
                    return "ID, CODE, [DESC], CATEGORY, CATEGORY_CODE, COMPANY_CODE \n";
                case CodeParam.Fields.Custom:
                    return param.Column.CustomField;
            }
            return "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            GetQuery<CodeParam>(iparam, queries, conditions);
        }

        /// <summary>
        /// Each set filter adds one condition; "NULL" as CompanyCode matches codes of no company,
        /// "_NotBlank" as Code any set code.
        /// </summary>
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            var query = ((CodeParam)iparam).Query;
            if (query.Id.HasValue) { conditions.Add("ID", query.Id); queries.Add("ID = {0}ID \n"); }
            if (query.NotId.HasValue) { conditions.Add("NOT_ID", query.NotId); queries.Add("ID <> {0}NOT_ID \n"); }
            // The marker is checked first, so it is never compared as a literal code.
            if (query.Code == "_NotBlank") queries.Add("(CODE is not null and CODE <> '') \n");
            else if (!string.IsNullOrEmpty(query.Code)) { conditions.Add("CODE", query.Code); queries.Add("CODE = {0}CODE \n"); }
            if (!string.IsNullOrEmpty(query.NotCode)) { conditions.Add("NOT_CODE", query.NotCode); queries.Add("CODE <> {0}NOT_CODE \n"); }
            // The Like filters upper-case both the column and the text, which makes the match
            // case-insensitive: "ab" finds "XABY".
            if (!string.IsNullOrEmpty(query.LikeCode)) { conditions.Add("LIKE_CODE", "%" + query.LikeCode.ToUpper() + "%"); queries.Add("UPPER(CODE) like {0}LIKE_CODE \n"); }
            if (!string.IsNullOrEmpty(query.Description)) { conditions.Add("DESC", query.Description); queries.Add("[DESC] = {0}DESC \n"); }
            if (!string.IsNullOrEmpty(query.LikeDescription)) { conditions.Add("LIKE_DESC", "%" + query.LikeDescription.ToUpper() + "%"); queries.Add("UPPER([DESC]) like {0}LIKE_DESC \n"); }
            if (!string.IsNullOrEmpty(query.Category)) { conditions.Add("CATEGORY", query.Category); queries.Add("CATEGORY = {0}CATEGORY \n"); }
            if (!string.IsNullOrEmpty(query.CategoryCode)) { conditions.Add("CATEGORY_CODE", query.CategoryCode); queries.Add("CATEGORY_CODE = {0}CATEGORY_CODE \n"); }
            // Each list has its own key prefix, so include and exclude lists on CODE can be used
            // together without their keys clashing.
            AddIn("CODE", "IN_CODE", query.InCode, false, queries, conditions);
            AddIn("CODE", "NOT_IN_CODE", query.NotInCode, true, queries, conditions);
            AddIn("CATEGORY", "IN_CATEGORY", query.InCategory, false, queries, conditions);
            AddIn("CATEGORY_CODE", "IN_CATEGORY_CODE", query.InCategoryCode, false, queries, conditions);
            if (!string.IsNullOrEmpty(query.CompanyCode))
            {
                // The comparison ignores case, so "null" or "Null" also ask for codes whose
                // company is empty or null.
                if (query.CompanyCode.ToUpper() == "NULL")
                    queries.Add("(COMPANY_CODE = '' or COMPANY_CODE is null) \n");
                else { conditions.Add("COMPANY_CODE", query.CompanyCode); queries.Add("COMPANY_CODE = {0}COMPANY_CODE \n"); }
            }
            if (query.IsActive) queries.Add("ACTIVE = '1' \n");
            // IsActiveNull also counts an unset ACTIVE as active. When IsActive is set as well,
            // both conditions hold together, which leaves ACTIVE = '1'.
            if (query.IsActiveNull) queries.Add("(ACTIVE = '1' or ACTIVE is null or ACTIVE = '') \n");
        }

        /// <summary>
        /// For example, the values [" A", "B"] under IN_CODE add IN_CODE_0 = "A" and IN_CODE_1 =
        /// "B", together with the text CODE in ({0}IN_CODE_0, {0}IN_CODE_1). A null or empty list
        /// adds nothing.
        /// </summary>
        private static void AddIn(string column, string name, List<string> values, bool not, List<string> queries, Dictionary<string, object> conditions)
        {
            if (values == null || values.Count == 0) return;
            var names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                var key = name + "_" + i.ToString(CultureInfo.InvariantCulture);
                conditions.Add(key, values[i].Trim());
                names.Add("{0}" + key);
            }
            queries.Add($"{column} {(not ? "not in" : "in")} ({string.Join(", ", names)}) \n");
        }

        public override string GetOrderBy(IParam iparam)
        {
            switch (((CodeParam)iparam).OrderBy)
            {
                case CodeParam.OrderBys.Category_Code_Desc:
                    return "CATEGORY, CODE, [DESC]";
                case CodeParam.OrderBys.Desc:
                    return "[DESC]";
            }
            // Any other choice gives an empty string.
            return string.Empty;
        }
    }
}
