/*
 * Maps a work order lookup row to typed properties for company, work order number and description,
 * SUP_NO and Active, plus an Id. Each property other than Id passes its column name to Set before
 * storing, matching its Field attribute. Both constructors hand the base the table and the ID key,
 * and the object overload then calls CopyValue.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.JobSheet.AlviVio.Entities
{
    /// <summary>
    /// Work order lookup row in BRIRENEX_WORK_DDW, queried through WorkOrderAdapter.
    /// </summary>
    public class WorkOrderEntity : BaseEntity
    {
        private const string _table = "BRIRENEX_WORK_DDW";
        private const string _key = "ID";

        /// <summary>
        /// Active defaults to 0 and each string field to an empty string, so a new, unassigned
        /// entity returns 0 and empty strings rather than null.
        /// </summary>
        private int _active;
        private string _companyCode = string.Empty;
        private string _workOrderNo = string.Empty;
        private string _workOrderDesc = string.Empty;
        private string _wbsNo = string.Empty;
        private string _wbsDesc = string.Empty;
        private string _networkNo = string.Empty;
        private string _activityNo = string.Empty;
        private string _activityDesc = string.Empty;
        private string _supNo = string.Empty;


        public WorkOrderEntity() : base(_table, _key) { }
        public WorkOrderEntity(object obj) : base(_table, _key) { this.CopyValue(obj); }

        /// <summary>
        /// Id does not call Set when assigned, unlike the properties below.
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

        [Field("WORK_ORDER_NO", true)]
        public string WorkOrderNo
        {
            get { return _workOrderNo; }
            set
            {
                this.Set("WORK_ORDER_NO");
                _workOrderNo = value;
            }
        }

        [Field("WORK_ORDER_DESC", true)]
        public string WorkOrderDesc
        {
            get { return _workOrderDesc; }
            set
            {
                this.Set("WORK_ORDER_DESC");
                _workOrderDesc = value;
            }
        }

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
        /// WorkOrderAdapter filters ACTIVE on any Active value that is not null, 0 included.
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
