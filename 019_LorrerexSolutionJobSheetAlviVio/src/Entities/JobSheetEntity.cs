/*
 * Maps a job sheet row to typed properties on top of the base job sheet entity. Each property
 * carries a Field attribute naming its column, and its setter passes the same column name to Set
 * before storing the value. Both constructors give the base the table and the ID key, and the
 * object overload then calls CopyValue with the given object.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;


namespace Lorrerex.Solution.JobSheet.AlviVio.Entities
{
    /// <summary>
    /// Job sheet row in BRIRENEX_TRANS_DDW extended with project, work order and SAP posting columns;
    /// base-class fields are inherited unchanged.
    /// </summary>
    public class JobSheetEntity : JobSheet.Base.Entities.JobSheetEntity
    {
        /// <summary>
        /// The same table name that JobSheetAdapter queries by default.
        /// </summary>
        private const string _table = "BRIRENEX_TRANS_DDW";
        private const string _key = "ID";

        /// <summary>
        /// Nullable, so a row can have no SAP posted date, while every string field starts as an
        /// empty string rather than null.
        /// </summary>
        private DateTime? _sapPostedDate;
        private string _companyCode = string.Empty;
        private string _projectNo = string.Empty;
        private string _wbsNo = string.Empty;
        private string _networkNo = string.Empty;
        private string _activityNo = string.Empty;
        private string _workOrderNo = string.Empty;
        private string _walkThrough = string.Empty;
        private string _sapStatus = string.Empty;
        private string _sapError = string.Empty;
        private string _sapDocumentNo = string.Empty;

        public JobSheetEntity() : base(_table, _key) { }
        public JobSheetEntity(object obj) : base(_table, _key) { this.CopyValue(obj); }

        /// <summary>
        /// When adding or renaming a column, keep the name in Field and the name passed to Set the
        /// same, since each property repeats it in both places.
        /// </summary>
        [Field("COMPANY_CODE", true)]
        public string CompanyCode
        {
            get { return _companyCode; }
            set { this.Set("COMPANY_CODE"); _companyCode = value; }
        }

        [Field("PROJECT_NO", true)]
        public string ProjectNo
        {
            get { return _projectNo; }
            set { this.Set("PROJECT_NO"); _projectNo = value; }
        }

        [Field("WBS_NO", true)]
        public string WBSNo
        {
            get { return _wbsNo; }
            set { this.Set("WBS_NO"); _wbsNo = value; }
        }

        [Field("NETWORK_NO", true)]
        public string NetworkNo
        {
            get { return _networkNo; }
            set { this.Set("NETWORK_NO"); _networkNo = value; }
        }

        [Field("ACTIVITY_NO", true)]
        public string ActivityNo
        {
            get { return _activityNo; }
            set { this.Set("ACTIVITY_NO"); _activityNo = value; }
        }

        /// <summary>
        /// This column, COMPANY_CODE and the project columns above are the ones JobSheetAdapter
        /// filters on by name.
        /// </summary>
        [Field("WORK_ORDER_NO", true)]
        public string WorkOrderNo
        {
            get { return _workOrderNo; }
            set { this.Set("WORK_ORDER_NO"); _workOrderNo = value; }
        }

        [Field("WALKTHROUGH", true)]
        public string WalkThrough
        {
            get { return _walkThrough; }
            set { this.Set("WALKTHROUGH"); _walkThrough = value; }
        }

        /// <summary>
        /// JobSheetAdapter filters this column through its SAPStatus query value, and
        /// Resource.GetSAPStatus offers the values E and S for that filter.
        /// </summary>
        [Field("SAP_STATUS", true)]
        public string SAPStatus
        {
            get { return _sapStatus; }
            set { this.Set("SAP_STATUS"); _sapStatus = value; }
        }

        [Field("SAP_ERROR", true)]
        public string SAPError
        {
            get { return _sapError; }
            set { this.Set("SAP_ERROR"); _sapError = value; }
        }

        [Field("SAP_DOC_NO", true)]
        public string SAPDocumentNo
        {
            get { return _sapDocumentNo; }
            set { this.Set("SAP_DOC_NO"); _sapDocumentNo = value; }
        }

        [Field("SAP_POSTED_DATE", true)]
        public DateTime? SAPPostedDate
        {
            get { return _sapPostedDate; }
            set { this.Set("SAP_POSTED_DATE"); _sapPostedDate = value; }
        }
    }
}
