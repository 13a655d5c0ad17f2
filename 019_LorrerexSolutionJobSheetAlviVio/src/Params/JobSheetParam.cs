/*
 * Carries the filters and the field, grouping and ordering choices for job sheet queries; the
 * Pending report fills it from its report parameters before calling JobSheetHandler.GetByRole.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class JobSheetParam : Shared.Params.BaseParam
    {
        public new Fields Field;
        public new GroupBys GroupBy;
        public new OrderBys OrderBy;


        /// <summary>
        /// Created up front because callers such as Pending fill it with a nested object
        /// initialiser, which sets members on this existing object instead of replacing it.
        /// </summary>
        public new Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public List<int?> InLinkId;
            public string EmpNo;
            public List<string> InEmpNo;
            public DateTime? Date;
            /// <summary>
            /// Pending sets this and LesserEqualDate from the report's start and end dates.
            /// </summary>
            public DateTime? GreaterEqualDate;
            public DateTime? LesserEqualDate;
            public string CompanyCode;
            public string ProjectNo;
            public string WbsNo;
            public string ActivityNo;
            public string WorkOrderNo;
            public string Status;
            public string SAPStatus;
            public bool NotNullStatus;
            public int? Stage;

            public bool IsHrInbox = false;
        }

        public enum Fields
        {
            Default, 
            Custom
        }

        public enum GroupBys
        {
            Default, 
            Custom
        }

        public enum OrderBys
        {
            Default,
            Id,
            EmpNo_Date
        }
    }
}
