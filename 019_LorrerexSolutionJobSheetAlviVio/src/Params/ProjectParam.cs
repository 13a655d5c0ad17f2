/*
 * Carries the filters and the field and ordering choices for project lookups; the Query filters
 * cover company, project, WBS, network and activity numbers and an Active flag.
 */
namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class ProjectParam : Solution.Shared.Params.BaseParam
    {
        public new Fields Field;
        public new GroupBys GroupBy;
        public new OrderBys OrderBy;


        /// <summary>
        /// Created here so callers can set filters without allocating a Querys object first.
        /// </summary>
        public new Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string CompanyCode;
            public string ProjectNo;
            public string WbsNo;
            public string NetworkNo;
            public string ActivityNo;
            public int? Active;
        }

        public enum Fields
        {
            Default
        }

        public enum OrderBys
        {
            Default,
            CompanyCode,
            ProjectNo,
            ProjectDesc,
            WBSNo,
            WBSDesc,
            NetworkNo,
            ActivityNo,
            ActivityDesc
        }
    }
}
