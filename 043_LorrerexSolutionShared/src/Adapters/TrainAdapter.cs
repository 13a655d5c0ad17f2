/*
 * Queries the TRAINING table from a TrainParam, with optional filters on record id and employee
 * code and one sort choice.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public sealed class TrainAdapter : BaseAdapter
    {
        #region Constructor

        public TrainAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Common

        /// <summary>
        /// Unlike the fixed getters in the other adapters, this property starts as "TRAINING" but
        /// can be reassigned.
        /// </summary>
        public override string TableName { get; set; } = "TRAINING";

        #endregion

        #region partial

        /// <summary>
        /// The switch has only a default branch, so every Field value selects all columns.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (TrainParam)iparam;
            var ret = "*";
            switch (param.Field)
            {
                default:
                    break;
            }

            return ret;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (TrainParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // The EmpNo field of the param is matched against the EMP_CODE column, under the key
            // EMP_CODE.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_CODE", param.Query.EmpNo);
                queries.Add("EMP_CODE={0}EMP_CODE \n");
            }

        }

        /// <summary>
        /// StartDate sorts ascending by START_DATE. Any other value gives an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (TrainParam)iparam;
            var ret = string.Empty;
            switch (param.OrderBy)
            {
                case TrainParam.OrderBys.StartDate:
                    ret = "START_DATE";
                    break;
                    
            }
            return ret;
        }

        #endregion

    }
}
