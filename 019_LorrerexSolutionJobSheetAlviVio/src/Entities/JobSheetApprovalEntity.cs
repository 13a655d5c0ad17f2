/*
 * Maps one row of BRIRENEX_APPROVAL onto typed properties, using the Field attribute on each
 * property to name its column. The table and key constants go to the base constructor, and each
 * setter reports its column through Set so the base class knows which columns were assigned.
 */
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.JobSheet.AlviVio.Entities
{
    /// <summary>
    /// Approval record mapped to BRIRENEX_APPROVAL, keyed on ID. Each setter calls Set with its column
    /// name before storing the value, so only columns actually assigned are marked. Id has no such
    /// call.
    /// </summary>
    public class JobSheetApprovalEntity : BaseEntity
    {
        /// <summary>
        /// Table name handed to BaseEntity together with _key when the entity is constructed.
        /// </summary>
        private const string _table = "BRIRENEX_APPROVAL";
        private const string _key = "ID";

        /// <summary>
        /// Nullable backing fields start as null, so a column that was never assigned can be told
        /// apart from zero, false or a real date.
        /// </summary>
        private int? _linkId;
        /// <summary>
        /// String backing fields start as the empty string rather than null, so reading an
        /// unassigned string property returns "".
        /// </summary>
        private string _flow = string.Empty;
        private string _type = string.Empty;
        private string _empNo = string.Empty;
        private int? _level;
        private int? _standinLevel;
        private string _role = string.Empty;
        private string _category = string.Empty;
        private string _status = string.Empty;
        private System.DateTime? _date;
        private System.TimeSpan? _time;
        private bool? _isAdhoc;
        public JobSheetApprovalEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
        [Field("LINK_ID")]
        public int? LinkId { get { return _linkId; } set { Set("LINK_ID"); _linkId = value; } }
        [Field("FLOW")]
        public string Flow { get { return _flow; } set { Set("FLOW"); _flow = value; } }
        [Field("TYPE")]
        public string Type { get { return _type; } set { Set("TYPE"); _type = value; } }
        [Field("EMP_NO")]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }
        [Field("LEVEL")]
        public int? Level { get { return _level; } set { Set("LEVEL"); _level = value; } }
        [Field("STANDIN_LEVEL")]
        public int? StandInLevel { get { return _standinLevel; } set { Set("STANDIN_LEVEL"); _standinLevel = value; } }
        [Field("ROLE")]
        public string Role { get { return _role; } set { Set("ROLE"); _role = value; } }
        [Field("CATEGORY")]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }
        [Field("STATUS")]
        public string Status { get { return _status; } set { Set("STATUS"); _status = value; } }
        [Field("DATE")]
        public System.DateTime? Date { get { return _date; } set { Set("DATE"); _date = value; } }
        [Field("TIME")]
        public System.TimeSpan? Time { get { return _time; } set { Set("TIME"); _time = value; } }
        /// <summary>
        /// The column name IS_ADHOC_APPROVER differs from the property name; the attribute value,
        /// not the property name, is the column.
        /// </summary>
        [Field("IS_ADHOC_APPROVER")]
        public bool? IsAdhoc { get { return _isAdhoc; } set { Set("IS_ADHOC_APPROVER"); _isAdhoc = value; } }
    }
}
