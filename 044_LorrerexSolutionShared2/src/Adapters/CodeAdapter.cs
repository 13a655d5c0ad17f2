/*
 * Builds SQL fragments for the CODES table from a CodeParam. GetField returns the select column
 * list, and the GetQuery overloads all end in the dynamic GetQuery. That method appends one
 * condition fragment to queries for each filter that is set, and puts the matching value into
 * conditions under the name the fragment uses after {0}.
 */
#region
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Params;

#endregion

namespace Lorrerex.Solution.Shared2.Adapters
{
    public partial class CodeAdapter : BaseAdapter
    {
        /// <summary>
        /// This is the default table name; the TableName setter can replace it.
        /// </summary>
        private string _tableName = "CODES";

        public CodeAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            // The cast throws InvalidCastException if iparam is not a CodeParam.
            var param = (CodeParam)iparam;

            // The value "*" is kept when Field matches none of the cases below.
            string strField = "*";
            switch (param.Field)
            {
                case CodeParam.Fields.Basic:
                    strField = "ID, CODE_ID, CATEGORY,TYPE, NAME,LONG_NAME, DESCRIPTION, REMARK \n";
                    break;
                case CodeParam.Fields.Count:
                    strField = "count(ID) \n";
                    break;
                case CodeParam.Fields.Custom:
                    strField = param.Column.CustomField;
                    break;
            }
            return strField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CodeParam)iparam;
            GetQuery(param, queries, conditions);
        }

        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // Casting to dynamic makes the call below bind at runtime to the dynamic overload.
            dynamic paramObj = (T)iparam;
            GetQuery(paramObj, queries, conditions);
        }

        /// <summary>
        /// The CodeParam filters on CODES; each one set adds a condition.
        /// </summary>
        public void GetQuery(dynamic param, List<string> queries, Dictionary<string, object> conditions)
        {
            CodeParam.Querys query = param.Query;
            // Dictionary.Add throws if conditions already holds this key, for example when the
            // same dictionary is passed in twice.
            if (!string.IsNullOrEmpty(query.CodeId)) { conditions.Add("CODE_ID", query.CodeId); queries.Add("CODE_ID={0}CODE_ID \n"); }
            if (!string.IsNullOrEmpty(query.Category)) { conditions.Add("CATEGORY", query.Category); queries.Add("CATEGORY={0}CATEGORY \n"); }
            if (!string.IsNullOrEmpty(query.Type)) { conditions.Add("TYPE", query.Type); queries.Add("TYPE={0}TYPE \n"); }
            if (query.InCategory != null && query.InCategory.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < query.InCategory.Count; i++)
                {
                    // For example, InCategory ["A ", "B"] gives CATEGORY_0="A" and CATEGORY_1="B",
                    // and the fragment "CATEGORY in ({0}CATEGORY_0, {0}CATEGORY_1)".
                    conditions.Add("CATEGORY_" + i, query.InCategory[i].Trim());
                    names.Add("{0}CATEGORY_" + i);
                }
                queries.Add("CATEGORY in (" + string.Join(", ", names) + ") \n");
            }
            // This filter is a literal, so it adds nothing to conditions.
            if (query.IsActive) queries.Add("ACTIVE = '1' \n");
        }
    }
}
