/*
 * Describes approval lookups with Field, OrderBy and GroupBy choices and a Query built from
 * Querys.ApprovalQuerys, which is never null unless reassigned.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ApprovalParam : BaseParam
    {
        /// <summary>
        /// TransNo equals Custom here, value 1.
        /// </summary>
        public enum Fields { Default, Custom, DistinctEmpNo, OlapData, TransNo = Custom }
        public enum OrderBys { Default, Custom, Level, ModuleFlowEmpNo, Seq, EmpNo_Asc }
        public enum GroupBys { Default, Custom }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys.ApprovalQuerys Query = new Querys.ApprovalQuerys();
    }
}
