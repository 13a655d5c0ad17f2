/*
 * Builds the SQL pieces a base adapter uses to read the shift pattern table: a column list, WHERE
 * fragments with parameters and an ORDER BY. Each override casts the IParam to ShiftPatternParam.
 * UpdateStartWeek makes one row the starting week of a pattern within a work group.
 */
using System.Collections.Generic;
using System.Data;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.TimeSheet.Params;

using Lorrerex.Data.Helpers;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class ShiftPatternAdapter : BaseAdapter
    {
        public ShiftPatternAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get { return "BRIRENEX_SHIFT_PATTERN"; }
        }

        public override string GetField(IParam iparam)
        {
            ShiftPatternParam param = (ShiftPatternParam)iparam;
            string szField = "*";
            // Only DisctinctCode changes the list; every other value selects all columns.
            if (param.Field == ShiftPatternParam.Fields.DisctinctCode)
            {
                szField = "DISTINCT CODE";
            }
            return szField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ShiftPatternParam param = (ShiftPatternParam)iparam;

            // IsNullId adds a filter with no parameter.
            if (param.Query.IsNullId)
                queries.Add("ID is null \n");

            if (!string.IsNullOrEmpty(param.Query.WorkGroup))
            {
                conditions.Add("WORKGROUP", param.Query.WorkGroup);
                queries.Add("WORKGROUP={0}WORKGROUP \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            
            if (!string.IsNullOrEmpty(param.Query.LikeCode))
            {
                // A "%" is appended, so LikeCode "AB" matches every code that starts with "AB".
                conditions.Add("CODE", param.Query.LikeCode + "%");
                queries.Add("CODE like {0}CODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            ShiftPatternParam param = (ShiftPatternParam)iparam;
            string ob = "";

            // A value not matched here returns an empty string, so no ordering is set.
            switch (param.OrderBy)
            {
                case ShiftPatternParam.OrderBys.Code:
                    ob = "CODE";
                    break;
                case ShiftPatternParam.OrderBys.SortNo:
                    ob = "SORT_NO";
                    break;
            }

            return ob;
        }

        /// <summary>
        /// First clears STARTWEEK on every row of the pattern in the work group, then sets '1' on
        /// the row with the given id. If that id belongs to the pattern, it ends up the only row
        /// marked. Returns the row count of the second update only.
        /// </summary>
        public int UpdateStartWeek(string workGroup, string pattern, int id)
        {
            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            string updateQuery = "update " + this.TableName + " set STARTWEEK = '' where WORKGROUP = " + this.DbConnToken.ParamSyntax + "WORKGROUP and CODE = " + this.DbConnToken.ParamSyntax + "CODE";
            Dictionary<string, object> queryParams = new Dictionary<string, object>()
            {
                { "WORKGROUP", workGroup },
                { "CODE", pattern }
            };

            dbHelper.ExecuteNonQuery (updateQuery, queryParams);

            // Clearing the dictionary leaves only ID for the second statement.
            queryParams.Clear();

            queryParams.Add("ID", id);
            updateQuery = "update " + this.TableName +" set STARTWEEK='1'  where ID=" + this.DbConnToken.ParamSyntax + "ID";
            return dbHelper.ExecuteNonQuery(updateQuery, queryParams);
        }
    }
}
