/*
 * Builds SQL for the LOG_RECORD_DTL table, whose rows point at a parent through LINK_ID. When the
 * RecordDetailParam carries a Child, JoinTableWithChild appends a left join to the stored table
 * name. JoinQueryWithChild then adds filters on the joined table under the alias C. Delete removes
 * all rows for one LINK_ID.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class RecordDetailAdapter : BaseAdapter
    {
        private string _tableName = "LOG_RECORD_DTL";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public RecordDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            RecordDetailParam recordParam = (RecordDetailParam)iparam;

            // Zero means no link filter, so an id of 0 cannot be searched for.
            if (recordParam.Query.LinkId != 0)
            {

                conditions.Add("LINK_ID", recordParam.Query.LinkId);
                queries.Add("LINK_ID = {0}LINK_ID  \n");
            }
        }

        /// <summary>
        /// Returns an empty string whether or not a child is set, so the join adds no extra
        /// columns.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            RecordDetailParam recordParam = (RecordDetailParam)iparam;
            if (recordParam.Child == null) return "";
            return "";
        }

        /// <summary>
        /// Keys carry a C prefix so they stay distinct from parent-side keys such as LINK_ID, and
        /// every clause qualifies its column with C. With no child the method adds nothing, since
        /// the alias C would not exist.
        /// </summary>
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            RecordDetailParam recordParam = (RecordDetailParam)iparam;
            if (recordParam.Child == null) return;

            if (!string.IsNullOrEmpty(recordParam.Query.UserId))
            {
                conditions.Add("CUSER_ID", recordParam.Query.UserId);
                queries.Add("C.USER_ID = {0}CUSER_ID  \n");
            }

            if (!string.IsNullOrEmpty(recordParam.Query.Module))
            {
                conditions.Add("CMODULE", recordParam.Query.Module);
                queries.Add("C.MODULE = {0}CMODULE  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Action))
            {
                conditions.Add("CACTION", recordParam.Query.Action);
                queries.Add("C.[ACTION] = {0}CACTION  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Location))
            {
                conditions.Add("CLOCATION", recordParam.Query.Location);
                queries.Add("C.LOCATION = {0}CLOCATION  \n");
            }
            if (recordParam.Query.GreaterEqualDate != null)
            {
                conditions.Add("CSTART_DATE", recordParam.Query.GreaterEqualDate);
                queries.Add("C.[DATE] >= {0}CSTART_DATE  \n");
            }
            if (recordParam.Query.LesserEqualDate != null)
            {
                conditions.Add("CEND_DATE", recordParam.Query.LesserEqualDate);
                queries.Add("C.[DATE] <= {0}CEND_DATE  \n");
            }

        }

        /// <summary>
        /// The ON clause joins the main table's ParentField to the child's ChildField; for example,
        /// parent field ID and child field LINK_ID give T.ID = C.LINK_ID. The text is appended to
        /// the stored name, so each call adds one more join.
        /// </summary>
        public override void JoinTableWithChild(IParam iparam)
        {
            RecordDetailParam recordParam = (RecordDetailParam)iparam;
            if (recordParam.Child != null)
                TableName = TableName + string.Format("left join {0} C ON T.{1} = C.{2}",
                    recordParam.Child.TableName, recordParam.Child.ParentField, recordParam.Child.ChildField);
        }

        /// <summary>
        /// Deletes every row whose LINK_ID equals id through the inherited Delete, passing the bare
        /// column name as the key and null as its second argument.
        /// </summary>
        public int Delete(int id)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>() { { "LINK_ID", id } };
            var reaultInt = Delete(conditions, null);
            return reaultInt;
        }
    }
}
