/*
 * Maps one row of the BRIRENEX_APPROVAL table, keyed by ID, to typed properties through
 * BaseEntity. Every column property except Id has a private backing field. Its setter calls Set
 * with the same column name that its Field attribute declares, and only then stores the new value.
 * String columns start as empty strings, and the nullable date, time, number and flag columns
 * start as null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class ApprovalEntity : BaseEntity
    {
        const string _table = "BRIRENEX_APPROVAL";
        const string _key = "ID";

        /// <summary>
        /// Hands the table name and key column to BaseEntity. A new instance has every string
        /// column empty and every other column null.
        /// </summary>
        public ApprovalEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is an auto-property, so assigning it does not go through Set the way the other
        /// columns do.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        int? _linkId = null;
        [Field("LINK_ID", true)]
        public int? LinkId { get { return _linkId; } set { Set("LINK_ID"); _linkId = value; } }

        string _flow = string.Empty;
        [Field("FLOW", true)]
        public string Flow { get { return _flow; } set { Set("FLOW"); _flow = value; } }

        string _type = string.Empty;
        [Field("TYPE", true)]
        public string Type { get { return _type; } set { Set("TYPE"); _type = value; } }

        string _empNo = string.Empty;
        [Field("EMP_NO", true)]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }
        
        int? _level = null;
        [Field("LEVEL", true)]
        public int? Level { get { return _level; } set { Set("LEVEL"); _level = value; } }

        int? _standinLevel = null;
        /// <summary>
        /// StandInLevel is a separate column from Level, and both stay null until assigned.
        /// </summary>
        [Field("STANDIN_LEVEL", true)]
        public int? StandInLevel { get { return _standinLevel; } set { Set("STANDIN_LEVEL"); _standinLevel = value; } }

        string _role = string.Empty;
        [Field("ROLE", true)]
        public string Role { get { return _role; } set { Set("ROLE"); _role = value; } }

        string _category = string.Empty;
        [Field("CATEGORY", true)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }

        string _status = string.Empty;
        [Field("STATUS", true)]
        public string Status { get { return _status; } set { Set("STATUS"); _status = value; } }

        DateTime? _date = null;
        [Field("DATE", true)]
        public DateTime? Date { get { return _date; } set { Set("DATE"); _date = value; } }

        TimeSpan? _time = null;
        [Field("TIME", true)]
        public TimeSpan? Time { get { return _time; } set { Set("TIME"); _time = value; } }

        bool? _isAdhoc = null;
        [Field("IS_ADHOC_APPROVER", true)]
        public bool? IsAdhoc { get { return _isAdhoc; } set { Set("IS_ADHOC_APPROVER"); _isAdhoc = value; } }

        string _remark = string.Empty;
        [Field("REMARK", true)]
        public string Remark { get { return _remark; } set { Set("REMARK"); _remark = value; } }
    }
}
