/*
 * Builds the SQL pieces for reading shift rows from CL_EVENT_DTL: a column list and filters on ID,
 * on a list of IDs and on LINK_ID. No sort clause is defined here.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{ 
    public class EventDetailAdapter : BaseAdapter, IAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_EVENT_DTL";
        #endregion

        #region Constructor
        public EventDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Override Methods
        public override string GetField(IParam iparam)
        {
            var param = (EventDetailParam)iparam;

            // Only Basic narrows the columns; every other Fields value keeps the star.
            var sql = "*";

            switch (param.Field)
            {
                case EventDetailParam.Fields.Basic:
                    sql = "ID,LINK_ID,START_TIME,END_TIME,RATE_CODE,RATE_DTL_CODE \n";
                    break;
            }
            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EventDetailParam)iparam;

            // An Id of 0 is treated like no Id, so no ID filter is added for it.
            if (param.Query.Id.HasValue && param.Query.Id != 0)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (param.Query.InId != null && param.Query.InId.Count > 0)
            {
                var c = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    // Unlike the event adapter's list filters, entries are not checked for empty
                    // values, and the fragment is added whenever the list is non-empty; InId [3,
                    // 7] gives ID in ({0}ID_0,{0}ID_1).
                    if (c == "") c = "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    else c += "," + "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture), param.Query.InId[i]);
                }
                queries.Add("ID  in (" + c + ") \n");
            }
            // Can combine with the Id filters, since each binds its own key.
            if(param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
        }
        #endregion
    }
}
