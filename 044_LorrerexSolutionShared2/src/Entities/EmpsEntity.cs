/*
 * Maps EMPS rows keyed by ID. Each string setter passes its column name to Set before storing, and
 * every string starts empty. Beyond the columns, it carries members that no Field attribute maps.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of EMPS.
    /// </summary>
    public class EmpsEntity : BaseEntity
    {
        private const string _table = "EMPS";
        private const string _key = "ID";

        public EmpsEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _empId = string.Empty;
        [Field("EMP_ID")]
        public string EmpId { get => _empId; set { Set("EMP_ID"); _empId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _name = string.Empty;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _alias = string.Empty;
        [Field("ALIAS")]
        public string Alias { get => _alias; set { Set("ALIAS"); _alias = value; } }

        private string _icNo = string.Empty;
        /// <summary>
        /// The property is called IcNo, but both the attribute and the Set call spell the column
        /// NEW_IC, so renaming the column means changing both literals together.
        /// </summary>
        [Field("NEW_IC")]
        public string IcNo { get => _icNo; set { Set("NEW_IC"); _icNo = value; } }

        private string _email = string.Empty;
        [Field("EMAIL")]
        public string Email { get => _email; set { Set("EMAIL"); _email = value; } }

        private string _department = string.Empty;
        [Field("DEPARTMENT")]
        public string Department { get => _department; set { Set("DEPARTMENT"); _department = value; } }

        private string _position = string.Empty;
        [Field("POSITION")]
        public string Position { get => _position; set { Set("POSITION"); _position = value; } }

        /// <summary>
        /// Not columns: the sign-in id worked out by BaseHandler.Employees, the columns named by
        /// Resource.EmpField, and the name / alias under the Shared EmpEntity's names.
        /// </summary>
        public string LoginId { get; set; }
        /// <summary>
        /// EmpField starts null, and nothing in this class creates the dictionary.
        /// </summary>
        public Dictionary<string, string> EmpField { get; set; }
        /// <summary>
        /// EmpName and EmpAlias are read-only views of Name and Alias: they follow those values and
        /// store nothing of their own.
        /// </summary>
        public string EmpName => Name;
        public string EmpAlias => Alias;
    }
}
