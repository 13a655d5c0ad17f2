/*
 * Supplies the SQL pieces for the REPORTMAIN table: a field list, WHERE fragments with their bound
 * values, and an ordering, each chosen from a ReportMainParam cast from the incoming param. The
 * table name is kept in a settable field, so a caller can point the adapter at another name.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

#pragma warning disable CS1591

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ReportMainAdapter : BaseAdapter
    {
        private string _tableName = "REPORTMAIN";

        public ReportMainAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            var param = (ReportMainParam)iparam;
            const string str = "*";
            switch (param.Field)
            {
                // Basic returns REPORTID passed through str as CODE, beside REPORTNAME as DESC;
                // MaxReportId returns the largest REPORTID; any other choice selects "*".
                case ReportMainParam.Fields.Basic:
                    return "str(REPORTID) as [CODE],REPORTNAME as [DESC] \n";
                case ReportMainParam.Fields.MaxReportId:
                    return "MAX(REPORTID) AS MAX_REPORT_ID \n";
            }
            return str;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ReportMainParam)iparam;
            // Each filter is added only when its value is set, and the {0}NAME in each fragment
            // matches a conditions key with the same NAME.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Keeps only reports that have at least one REPORTDETAIL row; this filter binds no
            // value.
            if (param.Query.InDistinctReportId != null && param.Query.InDistinctReportId.ToBoolean())
            {
                queries.Add("REPORTID in (select distinct REPORTID from REPORTDETAIL) \n");
            }
            if (param.Query.IsShared != null)
            {
                conditions.Add("ISSHARED", param.Query.IsShared);
                queries.Add("ISSHARED={0}ISSHARED \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ReportType))
            {
                conditions.Add("REPORTTYPE", param.Query.ReportType);
                queries.Add("REPORTTYPE={0}REPORTTYPE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ReportName))
            {
                conditions.Add("REPORTNAME", param.Query.ReportName);
                queries.Add("REPORTNAME={0}REPORTNAME \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (ReportMainParam)iparam;
            var orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case ReportMainParam.OrderBys.ReportName:
                    return "REPORTNAME \n";
            }
            // Only ReportName gives an ordering; any other value leaves it empty.
            return orderBy;
        }
    }
}
