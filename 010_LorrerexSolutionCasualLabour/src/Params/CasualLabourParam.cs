/*
 * Describes a casual-labour record lookup: which column set to return, how to sort and group, and
 * a Querys object of filters. The Comparison and Weekly reports fill it from report inputs and
 * pass it to a CasualLabourHandler. Nullable and reference filters start unset. The In lists carry
 * several values at once, and GreaterEqualDate with LesserEqualDate bound a date range.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class CasualLabourParam : BaseParam
    {
        public CasualLabourParam.Fields Field;
        public CasualLabourParam.OrderBys OrderBy;
        public CasualLabourParam.GroupBys GroupBy;
        /// <summary>
        /// Created with the instance, so callers can set filters directly without creating Querys
        /// first.
        /// </summary>
        public Querys Query = new Querys();

        public enum Fields
        {
            Default ,
            Basic ,
            MaxReceiptField
        }
        public enum OrderBys
        {
            Default ,
            Id ,
            Date_EmpNo ,
            CostCentre_Date_EmpNo ,
            ReceiptNo_Date_EmpNo ,
            Date_CardNo_EmpNo,
            Name
        }

        #region QUERYS
        public class Querys
        {
            public int? Id = null;
            public int? EventId;
            public int? ShiftId;
            public string EmpNo;
            public string LikeEmpCardNo;
            public string CardNo;
            public string CostCentre;
            /// <summary>
            /// The reports fill this from a comma-split supervisor profile code or from the
            /// distinct cost centres of employees found for an hr or entry role.
            /// </summary>
            public List<string> InCostCentre;            
            public List<int> InId = null;
            /// <summary>
            /// The reports fill this by splitting a comma list of employee numbers, e.g. 'E1,E2'
            /// gives [E1, E2].
            /// </summary>
            public List<string> InEmpNo = null;
            public string Company;
            public List<string> InCompany;
            public string EmpType;
            public string Department;
            public string Location;
            public string ReceiptNo;
            public string ReceiptDate;
            public DateTime? Date;
            public DateTime? GreaterEqualDate;
            public DateTime? LesserEqualDate;
            public int? Stage;
            public bool IsHrInbox = false;
            public string Status;
            /// <summary>
            /// Passed straight through from the report parameters.
            /// </summary>
            public List<MapFieldItem> MapFieldGrouping;
        }
        #endregion

    }
}
