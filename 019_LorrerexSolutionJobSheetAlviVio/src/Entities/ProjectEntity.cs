/*
 * Maps a project lookup row to typed properties, which ProjectAdapter filters and sorts on. Every
 * property except Id has a setter that passes its column name to Set before storing the value, and
 * that name is the same as in its Field attribute. Both constructors give the base the table and
 * the ID key, and the object overload then calls CopyValue.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.JobSheet.AlviVio.Entities
{
    /// <summary>
    /// Project, WBS, network and activity lookup row in BRIRENEX_PROJECT_DDW; one row per combination,
    /// which ProjectAdapter can filter on each part.
    /// </summary>
    public class ProjectEntity : BaseEntity
    {
        private const string _table = "BRIRENEX_PROJECT_DDW";
        private const string _key = "ID";

        /// <summary>
        /// Active is a plain int, so a new entity reads 0, and the string fields start empty rather
        /// than null.
        /// </summary>
        private int _active;
        private string _companyCode = string.Empty;
        private string _projectNo = string.Empty;
        private string _projectDesc = string.Empty;
        private string _wbsNo = string.Empty;
        private string _wbsDesc = string.Empty;
        private string _networkNo = string.Empty;
        private string _activityNo = string.Empty;
        private string _activityDesc = string.Empty;
        private string _supNo = string.Empty;


        public ProjectEntity() : base(_table, _key) { }
        public ProjectEntity(object obj) : base(_table, _key) { this.CopyValue(obj); }

        /// <summary>
        /// Id is an auto-property and, unlike the other properties, does not call Set when
        /// assigned.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("COMPANY_CODE", true)]
        public string CompanyCode
        {
            get { return _companyCode; }
            set
            {
                this.Set("COMPANY_CODE");
                _companyCode = value;
            }
        }

        [Field("PROJECT_NO", true)]
        public string ProjectNo
        {
            get { return _projectNo; }
            set
            {
                this.Set("PROJECT_NO");
                _projectNo = value;
            }
        }

        /// <summary>
        /// ProjectAdapter does not filter on the description columns; it only offers them as sort
        /// columns through its OrderBys.
        /// </summary>
        [Field("PROJECT_DESC", true)]
        public string ProjectDesc
        {
            get { return _projectDesc; }
            set
            {
                this.Set("PROJECT_DESC");
                _projectDesc = value;
            }
        }

        [Field("WBS_NO", true)]
        public string WBSNo
        {
            get { return _wbsNo; }
            set
            {
                this.Set("WBS_NO");
                _wbsNo = value;
            }
        }

        [Field("WBS_DESC", true)]
        public string WBSDesc
        {
            get { return _wbsDesc; }
            set
            {
                this.Set("WBS_DESC");
                _wbsDesc = value;
            }
        }

        [Field("NETWORK_NO", true)]
        public string NetworkNo
        {
            get { return _networkNo; }
            set
            {
                this.Set("NETWORK_NO");
                _networkNo = value;
            }
        }

        [Field("ACTIVITY_NO", true)]
        public string ActivityNo
        {
            get { return _activityNo; }
            set
            {
                this.Set("ACTIVITY_NO");
                _activityNo = value;
            }
        }

        [Field("ACTIVITY_DESC", true)]
        public string ActivityDesc
        {
            get { return _activityDesc; }
            set
            {
                this.Set("ACTIVITY_DESC");
                _activityDesc = value;
            }
        }

        /// <summary>
        /// SUP_NO appears neither in ProjectAdapter's filters nor in its sort columns.
        /// </summary>
        [Field("SUP_NO", true)]
        public string SupNo
        {
            get { return _supNo; }
            set
            {
                this.Set("SUP_NO");
                _supNo = value;
            }
        }

        /// <summary>
        /// ProjectAdapter compares this column with whatever Active value the query gives,
        /// including 0.
        /// </summary>
        [Field("ACTIVE", true)]
        public int Active
        {
            get { return _active; }
            set
            {
                this.Set("ACTIVE");
                _active = value;
            }
        }
    }
}
