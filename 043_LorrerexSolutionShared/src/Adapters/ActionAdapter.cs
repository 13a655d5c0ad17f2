/*
 * Turns action-log filter parameters into SQL text pieces and named parameter values for two
 * tables. ActionAdapter maps an ActionParam to a select field, WHERE fragments, GROUP BY and ORDER
 * BY text. ActionDetailAdapter filters detail rows by link id. When a child is set, it also
 * appends a left join to its own TableName and adds filters on the joined alias C. Each GetQuery
 * or JoinQueryWithChild call appends to the caller's shared queries list and conditions
 * dictionary, where each fragment's name after {0} matches a conditions key.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;
using System.Data.SqlClient;
using System.Globalization;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ActionAdapter : BaseAdapter
    {
        /// <summary>
        /// Default table name; the TableName setter can replace it per instance.
        /// </summary>
        private string _tableName = "LOG_ACTION"; 
        public ActionAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get => _tableName; set => _tableName = value; }

        /// <summary>
        /// Returns "*" (all columns) when Field matches neither Action nor Location.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (ActionParam)iparam;
            var field = "*";
            if (param.Field == ActionParam.Fields.Action)
            {
                field = "[ACTION]";
            }
            if (param.Field == ActionParam.Fields.Location)
            {
                field = "LOCATION";
            }
            
            return field;
        }
        
        /// <summary>
        /// Each filter that is set adds one conditions entry and one fragment; null or empty
        /// filters add nothing. Because Dictionary.Add throws on a duplicate key, the incoming
        /// conditions must not already hold these keys.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ActionParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID",param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                // The value is upper-cased and the column wrapped in UPPER, so the match ignores
                // case; Location and Key1 to Key3 do the same, while Module and Action match
                // exactly.
                conditions.Add("USER_ID", param.Query.UserId.ToUpper());
                queries.Add("UPPER([USER_ID]) = {0}USER_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Location))
            {
                conditions.Add("LOCATION", param.Query.Location.ToUpper());
                queries.Add("UPPER([LOCATION]) = {0}LOCATION \n");
            }
            if (param.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("STARTDATE", param.Query.GreaterEqualDate);
                queries.Add("[DATE] >= {0}STARTDATE  \n");
            }
            if (param.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("ENDDATE", param.Query.LesserEqualDate);
                queries.Add("[DATE] <= {0}ENDDATE  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Action))
            {
                conditions.Add("C_ACTION", param.Query.Action);
                queries.Add("[ACTION] = {0}C_ACTION  \n");
            }
            // Example: InAction ["A ", " B"] adds ACTION_0="A" and ACTION_1="B", then the fragment
            // "ACTION in (<ParamSyntax>ACTION_0,<ParamSyntax>ACTION_1)".
            if (param.Query.InAction != null && param.Query.InAction.Count > 0)
            {
                var values = "";
                for (int i = 0; i < param.Query.InAction.Count; i++)
                {
                    // Unlike the other fragments, this one writes DbConnToken.ParamSyntax directly
                    // instead of the {0} placeholder; the first name has no leading comma.
                    if (values == "") values = this.DbConnToken.ParamSyntax + "ACTION_" + i.ToString(CultureInfo.InvariantCulture);
                    else values = values + "," + this.DbConnToken.ParamSyntax + "ACTION_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("ACTION_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InAction[i].Trim());
                }
                queries.Add("ACTION in (" + values + ")  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Key1))
            {
                conditions.Add("KEY1", param.Query.Key1.ToUpper());
                queries.Add("UPPER(KEY1) = {0}KEY1  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Key2))
            {
                conditions.Add("KEY2", param.Query.Key2.ToUpper());
                queries.Add("UPPER(KEY2) = {0}KEY2  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Key3))
            {
                conditions.Add("KEY3", param.Query.Key3.ToUpper());
                queries.Add("UPPER(KEY3) = {0}KEY3  \n");
            }
        }

        /// <summary>
        /// Returns an empty string when GroupBy is neither Action nor Location.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            var param = (ActionParam)iparam;
            var group = String.Empty;
            if (param.GroupBy == ActionParam.GroupBys.Action)
            {
                group = "[ACTION]";
            }
            if (param.GroupBy == ActionParam.GroupBys.Location)
            {
                group = "LOCATION";
            }
            return group;
        }

        /// <summary>
        /// Returns an empty string when OrderBy matches none of the four options.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (ActionParam)iparam;
            var order = String.Empty;
            if (param.OrderBy == ActionParam.OrderBys.Action)
            {
                order = "[ACTION]";
            }
            if (param.OrderBy == ActionParam.OrderBys.Location)
            {
                order = "LOCATION";
            }
            if (param.OrderBy == ActionParam.OrderBys.DateTime)
            {
                order = "DATE, TIME";
            }
            // Sorts newest entries first by date, then by time.
            if (param.OrderBy == ActionParam.OrderBys.Latest)
                order = "DATE desc, TIME desc";
            return order;
        }
    }

    public class ActionDetailAdapter : BaseAdapter
    {
        private string _tableName = "LOG_ACTION_DTL";
        public ActionDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get => _tableName; set => _tableName = value; }

        /// <summary>
        /// Only LinkId is filtered on the detail table itself; the other Query fields are used only
        /// by JoinQueryWithChild.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ActionDetailParam)iparam;

            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
        }
        public override string JoinFieldWithChild(IParam iparam)
        {
            var param = (ActionDetailParam)iparam;
            if (param.Child == null) return "";
            return  "";
        }

        /// <summary>
        /// Adds nothing when Child is null. Filters read this param's Query but target columns of
        /// the joined alias C. The C-prefixed keys keep them apart from keys such as LINK_ID added
        /// by GetQuery into the same dictionary.
        /// </summary>
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ActionDetailParam)iparam;
            if (param.Child == null) return;
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("CMODULE", param.Query.Module);
                queries.Add("C.[MODULE] = {0}CMODULE  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("CUSER_ID", param.Query.UserId.ToUpper());
                queries.Add("UPPER(C.[USER_ID]) = {0}CUSER_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Location))
            {
                conditions.Add("CLOCATION", param.Query.Location.ToUpper());
                queries.Add("UPPER(C.[LOCATION]) = {0}CLOCATION \n");
            }
            if (param.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("CSTARTDATE", param.Query.GreaterEqualDate);
                queries.Add("C.[DATE] >= {0}CSTARTDATE  \n");
            }
            if (param.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("CENDDATE", param.Query.LesserEqualDate);
                queries.Add("C.[DATE] <= {0}CENDDATE  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Action))
            {
                conditions.Add("CACTION", param.Query.Action);
                queries.Add("C.[ACTION] = {0}CACTION  \n");
            }
        }

        /// <summary>
        /// Changes this instance's TableName, so later queries built with this adapter include the
        /// join. The join text refers to the base table as T and the child table as C, linking
        /// Child.ParentField to Child.ChildField.
        /// </summary>
        public override void JoinTableWithChild(IParam iparam)
        {
            var param = (ActionDetailParam)iparam;
            if (param.Child != null) this.TableName += $"left join {param.Child.TableName} C ON T.{param.Child.ParentField} = C.{param.Child.ChildField}";
        }
    }
}
