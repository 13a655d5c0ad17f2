/*
 * Maps a ReportLogParam onto SQL fragments for the LOG_REPORT table, whose columns hold submit,
 * run and complete times and a duration. GetField picks the columns, and GetQuery appends a clause
 * and a same-named conditions entry for each filled filter. GetOrderBy chooses ID or nothing. Each
 * method reads the parameter on its own.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ReportLogAdapter : BaseAdapter
    {
        public override string TableName
        {
            get
            {
                return "LOG_REPORT";
            }
        }

        public ReportLogAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Only Fields.Basic narrows the columns, and that list includes ARGUMENT and DURATION; any
        /// other value keeps "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            ReportLogParam logParam = (ReportLogParam)iparam;
            string fieldNames = "*";
            switch (logParam.Field)
            {
                case ReportLogParam.Fields.Basic:
                    fieldNames = "ID,STATUS,USER_ID,EMP_NO,ROLE,MODULE,VALUE,NAME,SUBMIT_DATETIME,COMPLETE_DATETIME,ARGUMENT,RUN_DATETIME,DURATION \n";
                    break;
            }
            return fieldNames;
        }

        /// <summary>
        /// Id is tested against null and strings against null or empty, so an empty string never
        /// filters. Value matches VALUE exactly; for example, Value "Sales" adds VALUE → "Sales"
        /// and VALUE={0}VALUE. LoginId and UserId both target USER_ID.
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
            if (!string.IsNullOrEmpty(logParam.Query.Value))
            {
                conditions.Add("VALUE", logParam.Query.Value);
                queries.Add("VALUE={0}VALUE \n");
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
        /// An empty string means no ordering; only OrderBys.Id sorts by ID.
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
