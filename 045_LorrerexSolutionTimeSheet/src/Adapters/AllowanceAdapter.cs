/*
 * Builds the SQL pieces that read the shift allowance table and reorders rows within a profile.
 * The overrides turn an AllowanceParam into a select list, filter clauses with their parameter
 * values, a grouping and a sort order for the shared adapter. The three UpdateSortNo methods
 * instead run their own statements at once through the database helper for DbConnToken.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class AllowanceAdapter : BaseAdapter
    {
        public AllowanceAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "BRIRENEX_SHIFT_ALW"; }
        }

        /// <summary>
        /// Any other Field selects every column (*). DISTINCT PROFILE returns each profile once.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (AllowanceParam) iparam;
            var fields = "*";
            switch (param.Field)
            {
                case AllowanceParam.Fields.Code:
                    fields = "CODE";
                    break;
                case AllowanceParam.Fields.DistinctProfile:
                    fields = "DISTINCT PROFILE";
                    break;
            }
            return fields;
        }

        /// <summary>
        /// Each filter that is set appends one clause to queries. When the clause takes a value, it
        /// also adds one entry to conditions under the name the clause uses. The value _Blank
        /// matches rows where the column is empty or null, and a null or empty value adds no
        /// clause. Names are added with Dictionary.Add, so conditions must not already hold them.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (AllowanceParam) iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]=" + DbConnToken.ParamSyntax + "ID ");
            }
            if (param.Query.WorkGroup == "_Blank")
            {
                queries.Add("(WORKGROUP = '' or WORKGROUP is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.WorkGroup))
            {
                conditions.Add("WORKGROUP", param.Query.WorkGroup);
                queries.Add("[WORKGROUP]=" + DbConnToken.ParamSyntax + "WORKGROUP ");
            }
            if (param.Query.Shift == "_Blank")
            {
                queries.Add("(SHIFT = '' or SHIFT is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Shift))
            {
                conditions.Add("SHIFT", param.Query.Shift);
                queries.Add("[SHIFT]=" + DbConnToken.ParamSyntax + "SHIFT ");
            }
            if (param.Query.WeekDay == "_Blank")
            {
                queries.Add("(WDAY = '' or WDAY is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.WeekDay))
            {
                conditions.Add("WDAY", param.Query.WeekDay);
                queries.Add("[WDAY]=" + DbConnToken.ParamSyntax + "WDAY ");
            }
            // Codes go into the clause as quoted literals, not parameters. For example,
            // ["A","B'C"] joins to A,B'C, the quote is doubled to A,B''C, each comma becomes ','
            // and the whole is wrapped to 'A','B''C'.
            if (param.Query.InCode != null && param.Query.InCode.Count > 0)
            {
                var codes = string.Format("'{0}'", string.Join(",", param.Query.InCode).Replace("'", "''").Replace(",", "','"));
                queries.Add("CODE  in (" + codes + ") \n");
            }
            // Only Profile also takes _NotBlank. ISNULL folds null into the empty string, so one
            // comparison covers both cases.
            if (param.Query.Profile == "_Blank")
            {
                queries.Add("ISNULL(PROFILE,'') = '' \n");
            }
            else if (param.Query.Profile == "_NotBlank")
            {
                queries.Add("ISNULL(PROFILE,'') <> '' \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Profile))
            {
                conditions.Add("PROFILE", param.Query.Profile);
                queries.Add("[PROFILE]=" + DbConnToken.ParamSyntax + "PROFILE ");
            }
        }

        /// <summary>
        /// Only GroupBys.Code groups, by CODE; otherwise the empty string is returned.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            var param = (AllowanceParam) iparam;
            var orderBy = string.Empty;
            if (param.GroupBy == AllowanceParam.GroupBys.Code)
            {
                orderBy = "CODE";
            }
            return orderBy;
        }

        /// <summary>
        /// Returns the empty string when OrderBy matches no case.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (AllowanceParam) iparam;
            var orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case AllowanceParam.OrderBys.Code:
                    orderBy = "CODE";
                    break;
                case AllowanceParam.OrderBys.WorkGroup_Shift_Weekday_Code_SortNo_Ceiling_Time1_Time2:
                    orderBy = "WORKGROUP, SHIFT, WDAY, CODE, SORT_NO, CEILING, TIME1, TIME2";
                    break;
                case AllowanceParam.OrderBys.Profile:
                    orderBy = "PROFILE";
                    break;
            }
            return orderBy;
        }

        /// <summary>
        /// Swaps row id at position sortNo with the row just before it in the same profile, in one
        /// batch of two statements. With sortNo 3 and id 7, the row at 2 moves to 3, then row 7
        /// moves from 3 to 2. The neighbour is moved first, and the ID filter keeps it from moving
        /// back now that it is also at 3. Each statement has its own profile parameter, PRO and
        /// PRO1, holding the same value.
        /// </summary>
        public int UpdateSortNo_Up(string profile, int sortNo, int id)
        {
            var dicPars = new Dictionary<string, object>();
            dicPars.Add("PRO", profile);
            dicPars.Add("PRO1", profile);
            var sql = "update " + TableName + " set SORT_NO = SORT_NO + 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " - 1; ";
            sql += "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO1 and SORT_NO = " + sortNo + " and ID = " + id + " ; ";

            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, dicPars);
        }

        /// <summary>
        /// Mirrors UpdateSortNo_Up. With sortNo 3 and id 7, the row at 4 moves to 3, then row 7
        /// moves from 3 to 4.
        /// </summary>
        public int UpdateSortNo_Down(string profile, int sortNo, int id)
        {
            var dicPars = new Dictionary<string, object>();
            dicPars.Add("PRO", profile);
            dicPars.Add("PRO1", profile);
            var sql = "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " + 1 ; ";
            sql += "update " + TableName + " set SORT_NO = SORT_NO + 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO1 and SORT_NO = " + sortNo + " and ID = " + id + " ; ";

            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, dicPars);
        }

        /// <summary>
        /// Moves every row of the profile after sortNo one place earlier, closing the gap.
        /// Positions 1, 2, 4, 5 with sortNo 3 become 1, 2, 3, 4.
        /// </summary>
        public int UpdateSortNo(string profile, int sortNo)
        {
            var dicPars = new Dictionary<string, object>();
            dicPars.Add("PRO", profile);
            var sql = "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO > " + sortNo + "; ";

            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, dicPars);
        }
    }
}
