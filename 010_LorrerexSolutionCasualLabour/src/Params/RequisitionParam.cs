/*
 * Carries the options for a requisition lookup: Field selects the column set, Query holds optional
 * criteria left null when unused, and GroupBy and OrderBy choose grouping and sort order. The
 * enums declared with new hide the base class's enums of the same name.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class RequisitionParam : BaseParam
    {
        public new enum Fields : int { Default = 0, Basic = 1, DistinctEmp = 2, EmpAll_ = 3, All = 4 }
        public Fields Field;
        public Querys Query = new Querys();
        public class Querys
        {
            public int? Id = null;
            public int? LinkId = null;
            public int? EventId = null;
            public DateTime? Date;
            public DateTime? GreaterEqualDate;
            public DateTime? LesserEqualDate;
            public string EmpNo = null;
            public List<string> InEmpNo = null;
            public string LikeEmpNo;
            public string EmpCardNo = null;
            public string EmpType = null;
            public string CostCentre = null;
            public List<string> InCostCentre;
            public List<string> InCompany;
            public List<Shared.Items.MapFieldItem> MapFieldGrouping = null;
        }

        /// <summary>
        /// Name is an alias of EmpName, so both share the value 3 and sort the same way.
        /// </summary>
        public new enum OrderBys : int { Default = 0, Id = 1, Date_StartTime=2 ,EmpName=3, EmpNoAsc = 4, Name = EmpName, ActualRouteAscIdDesc = 5 }
        public GroupBys GroupBy;
        public OrderBys OrderBy;
    }
}
