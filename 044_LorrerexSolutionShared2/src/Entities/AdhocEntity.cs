/*
 * Maps EMPS_ADHOC rows keyed by ID, with COM_ID, USER_ID and EMP_ID columns. Each string setter
 * passes its column name to Set before storing; Id is an auto-property and calls nothing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of EMPS_ADHOC.
    /// </summary>
    public class AdhocEntity : BaseEntity
    {
        private const string _table = "EMPS_ADHOC";
        private const string _key = "ID";

        public AdhocEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// String backing fields start at string.Empty, so an unset property reads "" rather than
        /// null.
        /// </summary>
        private string _comId = string.Empty;
        [Field("COM_ID")]
        public string ComId { get => _comId; set { Set("COM_ID"); _comId = value; } }

        private string _userId = string.Empty;
        [Field("USER_ID")]
        public string UserId { get => _userId; set { Set("USER_ID"); _userId = value; } }

        private string _empId = string.Empty;
        [Field("EMP_ID")]
        public string EmpId { get => _empId; set { Set("EMP_ID"); _empId = value; } }
    }
}
