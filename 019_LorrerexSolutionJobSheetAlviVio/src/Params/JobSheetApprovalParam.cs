/*
 * Carries the filters and the field and ordering choices for job sheet approval lookups, hiding
 * the base param's Field, GroupBy, OrderBy and Query with job-sheet types.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class JobSheetApprovalParam : Shared.Params.BaseParam
    {
        public new Fields Field;
        public new GroupBys GroupBy;
        public new OrderBys OrderBy;

        /// <summary>
        /// Created here so filters can be set straight away; because it is hidden with new, it is
        /// seen only when the object is used through this type.
        /// </summary>
        public new Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo;
            public int? LinkId;
            public List<int> InLinkId;
            public string Type;
            public int Level;
            public string Status;
        }

        public enum Fields
        {
            Default, 
            Custom
        }

        public enum OrderBys
        {
            Default, 
            EmpNo,
        }
    }
}
