/*
 * Builds the SQL pieces for reading CL_RATE_DTL rows: every column or just ID, and a sort by CODE
 * or by three columns. It also adds optional equality filters on ID, LINK_ID, RATE_CODE, CODE,
 * EMP_TYPE and RATE_TYPE. Each filter that is set adds its own fragment and a value under a key of
 * the same name, so several can apply at once.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public sealed class RateDetailAdapter : BaseAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_RATE_DTL";
        #endregion

        #region Constructor
        public RateDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Abstract Methods
        public override string GetField(IParam iparam)
        {
            var param = (RateDetailParam)iparam;

            // Only Basic narrows the columns to ID.
            var sql = "*";

            switch (param.Field)
            {
                case RateDetailParam.Fields.Basic:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (RateDetailParam)iparam;

            // ID is added whenever it has a value, 0 included.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Unlike the string filters, LINK_ID is added whenever it has a value, including 0.
            if(param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
            // String filters skip null or empty values, so an empty RATE_CODE cannot be used to
            // find rows with a blank code.
            if (!string.IsNullOrEmpty(param.Query.RateCode))
            {
                conditions.Add("RATE_CODE", param.Query.RateCode);
                queries.Add("RATE_CODE={0}RATE_CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpType))
            {
                conditions.Add("EMP_TYPE", param.Query.EmpType);
                queries.Add("EMP_TYPE={0}EMP_TYPE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.RateType))
            {
                conditions.Add("RATE_TYPE", param.Query.RateType);
                queries.Add("RATE_TYPE={0}RATE_TYPE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (RateDetailParam)iparam;
            var sql = string.Empty;

            // Code_Asc and Code both sort by CODE, and Code_EmpType_RateType sorts by CODE, then
            // EMP_TYPE, then RATE_TYPE, all ascending by default; other values give empty text.
            switch (param.OrderBy)
            {
                case RateDetailParam.OrderBys.Code_Asc:
                case RateDetailParam.OrderBys.Code: sql = "CODE \n"; break;
                    case RateDetailParam.OrderBys.Code_EmpType_RateType: sql = "CODE,EMP_TYPE,RATE_TYPE \n"; break;
            }

            return sql;
        }

        #endregion
    }
}
