/*
 * Builds a select on SYS_ANNOUNCE from an AnnounceParam: the field list, where fragments with
 * their bound values, and the order by. Each override casts the IParam to AnnounceParam. When the
 * param names SYS_ANNOUNCE_DTL as child, the join hooks add C.CODE, a CODE filter on alias C, and
 * a join clause appended to TableName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;

using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class AnnounceAdapter : BaseAdapter
    {
        /// <summary>
        /// Backing field for TableName; JoinTableWithChild appends to it, so a join added once
        /// stays on this instance.
        /// </summary>
        private string _tableName = "SYS_ANNOUNCE";

        public AnnounceAdapter(DbPointer dbPointer)
            : base(dbPointer)
    	{
        }

        public override string TableName
        {
            get
            {
                return _tableName;
			}

            set
            {
                _tableName = value;
			}
        }


        public override string GetField(IParam iparam)
        {
            AnnounceParam eparam = (AnnounceParam)iparam;

            string query = " * ";
            if (eparam.Field == AnnounceParam.Fields.Top10)
                query = " TOP 10 * ";

            return query;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            AnnounceParam eparam = (AnnounceParam)iparam;

            // Each filter adds a fragment and, where a value is bound, a conditions entry named
            // after the {0} marker; Dictionary.Add throws on a repeated key, so each name is used
            // once per call.
            if (eparam.Query.Id.HasValue)
            {
                conditions.Add("ID", eparam.Query.Id.ToInt());
                queries.Add("[ID] = {0}ID  \n");
            }

            if (!string.IsNullOrEmpty(eparam.Query.CreatedBy))
            {
                conditions.Add("CREATED_BY", eparam.Query.CreatedBy);
                queries.Add("[CREATED_BY] = {0}CREATED_BY  \n");
            }

            // The date is written into the text as yyyy-MM-dd rather than bound, and BETWEEN
            // includes both OPEN_DATE and CLOSE_DATE.
            if (eparam.Query.ValidDate.HasValue)
            {
                queries.Add("('" + eparam.Query.ValidDate.Value.ToString("yyyy-MM-dd") + "' between OPEN_DATE and CLOSE_DATE ) \n");
            }

            // Only null is tested, so any set value keeps announcements whose ID is no LINK_ID in
            // SYS_ANNOUNCE_DTL.
            if (eparam.Query.NoLink != null)
            {
                queries.Add("ID not in (select LINK_ID from SYS_ANNOUNCE_DTL)");
            }
        }


        public override string GetOrderBy(IParam iparam)
        {
            AnnounceParam eparam = (AnnounceParam)iparam;

            string query = "[DATE] desc, [TIME] desc";

            // Only OpenDateDesc replaces the newest-first [DATE], [TIME] order.
            switch (eparam.OrderBy)
            {
                case AnnounceParam.OrderBys.OpenDateDesc:
                    query = "OPEN_DATE desc";
                    break;
            }
            return query;
        }


        //////////////////////// For JOIN TABLE (Child) ////////////////////////
        public override string JoinFieldWithChild(IParam iparam)
        {
            AnnounceParam eParam = (AnnounceParam)iparam;

            if (eParam.Child == null) return "";

            // The child table name is upper-cased first, so the match ignores case; any other
            // child adds no column.
            switch (eParam.Child.TableName.ToUpper())
            {
                case "SYS_ANNOUNCE_DTL":
                    return ", C.CODE";
            }

            return "";
        }

        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            AnnounceParam eParam = (AnnounceParam)iparam;

            if (eParam.Child == null) return;

            if (eParam.Child.TableName.ToUpper() == "SYS_ANNOUNCE_DTL")
            {
                // The CODE filter names the child alias C, so it relies on the join clause from
                // JoinTableWithChild.
                if (!string.IsNullOrEmpty(eParam.Query.Code))
                {
                    conditions.Add("CODE", eParam.Query.Code);
                    queries.Add("C.CODE = {0}CODE \n");
                }
            }
        }

        public override void JoinTableWithChild(IParam iparam)
        {
            AnnounceParam eParam = (AnnounceParam)iparam;

            // Inner maps to "inner join"; any other JoinType uses its enum name followed by "
            // join". The ON clause calls the parent T and the child C.
            string join = eParam.JoinType == BaseParam.JoinTypes.Inner ? "inner join" : eParam.JoinType.ToString() + " join";
            TableName = TableName + string.Format(join + " {0} C ON T.{1} = C.{2}", eParam.Child.TableName, eParam.Child.ParentField, eParam.Child.ChildField);
        }
    }
}
