/*
 * Maps a ReportLogParam onto SQL fragments for the LOG_PUSH table. GetField picks the column list.
 * GetQuery appends one where clause per filled filter, together with a same-named entry in
 * conditions. GetOrderBy picks the sort column. The three overrides each read the parameter object
 * on their own, so none depends on another being called first.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PushLogAdapter : BaseAdapter
    {
        public override string TableName
        {
            get
            {
                return "LOG_PUSH";
            }
        }

        public PushLogAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Only Fields.Basic narrows the columns; any other value keeps "*". FROM and TO are
        /// bracketed because both are SQL keywords.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            ReportLogParam logParam = (ReportLogParam)iparam;
            string fieldNames = "*";
            switch (logParam.Field)
            {
                case ReportLogParam.Fields.Basic:
                    fieldNames = "ID,STATUS,USER_ID,EMP_NO,ROLE,MODULE,[FROM],[TO],HEADER,BODY,SUBMIT_DATETIME,SENT_DATETIME \n";
                    break;
            }
            return fieldNames;
        }

        /// <summary>
        /// Each clause names its parameter after the {0} marker using the same text as the
        /// conditions key. For example, Status "S" adds STATUS → "S" and the clause
        /// [STATUS]={0}STATUS. Id is tested against null, while string filters skip both null and
        /// empty values. LoginId and UserId both target the USER_ID column.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ReportLogParam logParam = (ReportLogParam)iparam;
            if (logParam.Query.Id != null)
            {
                conditions.Add("ID", logParam.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(logParam.Query.Status))
            {
                conditions.Add("STATUS", logParam.Query.Status);
                queries.Add("[STATUS]={0}STATUS \n");
            }
            if (!string.IsNullOrEmpty(logParam.Query.UserId))
            {
                conditions.Add("USER_ID", logParam.Query.UserId);
                queries.Add("USER_ID={0}USER_ID \n");
            }
            if (!string.IsNullOrEmpty(logParam.Query.Module))
            {
                conditions.Add("MODULE", logParam.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(logParam.Query.LoginId))
            {
                conditions.Add("USER_ID", logParam.Query.LoginId);
                queries.Add("USER_ID={0}USER_ID \n");
            }
            if (!string.IsNullOrEmpty(logParam.Query.Role))
            {
                conditions.Add("ROLE", logParam.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }
        }

        /// <summary>
        /// Returns an empty string unless OrderBys.Id is chosen, in which case results sort by ID.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ReportLogParam logParam = (ReportLogParam)iparam;
            string orderBy = string.Empty;
            switch (logParam.OrderBy)
            {
                case ReportLogParam.OrderBys.Id:
                    orderBy = "ID";
                    break;
            }
            return orderBy;
        }
    }
}
