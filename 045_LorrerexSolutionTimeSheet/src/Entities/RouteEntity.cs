/*
 * Maps one approval step to table columns: who acts (EmpNo, Role), at which Level and
 * StandInLevel, under which Flow, Type and Category, with its status, date, time, remark and two
 * key columns. Every mapped property except Id calls Set with its column before storing, which is
 * how the base class tracks changes.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Row of BRIRENEX_APPROVAL, holding one approval step. LinkId ties the step to the request it
    /// belongs to.
    /// </summary>
    public class RouteEntity : BaseEntity
    {
        #region Constructors

        private const string _table = "BRIRENEX_APPROVAL";
        private const string _key = "ID";

        public RouteEntity()
            : base("BRIRENEX_APPROVAL", "ID")
        {
        }

        #endregion

        #region Variables

        /// <summary>
        /// LinkId, Level, StandInLevel, Date, Time and IsAdhoc start null, while the string fields
        /// start empty, so an unset Status reads "" and not null.
        /// </summary>
        private int? _linkId;
        private string _flow = string.Empty;
        private string _type = string.Empty;
        private string _empNo = string.Empty;
        private int? _level;
        private int? _standinLevel;
        private string _role = string.Empty;
        private string _category = string.Empty;
        private string _status = string.Empty;
        private DateTime? _date;
        private TimeSpan? _time;
        private bool? _isAdhoc;
        private string _remark = string.Empty;
        private string _key1 = string.Empty;
        private string _key2 = string.Empty;
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Id is an auto-property with no Set call, so assigning it alone is not recorded as a
        /// changed column.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }
        [Field("LINK_ID", true)]
        public int? LinkId { get { return _linkId; } set { Set("LINK_ID"); _linkId = value; } }
        /// <summary>
        /// This setter marks the FLOW column, so a change to Flow alone is saved.
        /// </summary>
        [Field("FLOW", true)]
        public string Flow { get { return _flow; } set { Set("FLOW"); _flow = value; } }
        [Field("TYPE", true)]
        public string Type { get { return _type; } set { Set("TYPE"); _type = value; } }
        [Field("EMP_NO", true)]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }
        [Field("LEVEL", true)]
        public int? Level { get { return _level; } set { Set("LEVEL"); _level = value; } }
        /// <summary>
        /// StandInLevel is stored separately from Level, and this entity does not relate the two.
        /// </summary>
        [Field("STANDIN_LEVEL", true)]
        public int? StandInLevel { get { return _standinLevel; } set { Set("STANDIN_LEVEL"); _standinLevel = value; } }
        [Field("ROLE", true)]
        public string Role { get { return _role; } set { Set("ROLE"); _role = value; } }
        [Field("CATEGORY", true)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }
        [Field("STATUS", true)]
        public string Status { get { return _status; } set { Set("STATUS"); _status = value; } }
        [Field("DATE", true)]
        public DateTime? Date { get { return _date; } set { Set("DATE"); _date = value; } }
        [Field("TIME", true)]
        public TimeSpan? Time { get { return _time; } set { Set("TIME"); _time = value; } }
        /// <summary>
        /// IsAdhoc is bool?, so null, true and false are three distinct stored states.
        /// </summary>
        [Field("IS_ADHOC_APPROVER", true)]
        public bool? IsAdhoc { get { return _isAdhoc; } set { Set("IS_ADHOC_APPROVER"); _isAdhoc = value; } }
        [Field("REMARK", true)]
        public string Remark { get { return _remark; } set { Set("REMARK"); _remark = value; } }
        [Field("KEY1", true)]
        public string Key1 { get { return _key1; } set { Set("KEY1"); _key1 = value; } }
        [Field("KEY2", true)]
        public string Key2 { get { return _key2; } set { Set("KEY2"); _key2 = value; } }
        
        #endregion
    }
}
