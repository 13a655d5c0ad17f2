/*
 * Maps one SETUP row onto employee details, a login id and the SubCom and SubCode columns, all as
 * strings that start empty. Each setter except Id's calls Set with its Field column name before
 * storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SETUP.
    /// </summary>
    public class SetupEntity : BaseEntity
    {
        private const string _table = "SETUP";
        private const string _key = "ID";

        public SetupEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// EmpNo is stored in column EMPID, not EMP_NO as in RoleEntity or RecordEntity.
        /// </summary>
        private string _empNo = string.Empty;
        [Field("EMPID")]
        public string EmpNo { get => _empNo; set { Set("EMPID"); _empNo = value; } }

        private string _empName = string.Empty;
        [Field("EMPNAME")]
        public string EmpName { get => _empName; set { Set("EMPNAME"); _empName = value; } }

        private string _alias = string.Empty;
        [Field("ALIAS")]
        public string Alias { get => _alias; set { Set("ALIAS"); _alias = value; } }

        private string _empCompany = string.Empty;
        [Field("EMPCOM")]
        public string EmpCompany { get => _empCompany; set { Set("EMPCOM"); _empCompany = value; } }

        private string _repEmail = string.Empty;
        [Field("REPEMAIL")]
        public string RepEmail { get => _repEmail; set { Set("REPEMAIL"); _repEmail = value; } }

        /// <summary>
        /// LoginId maps to LOGIN_ID here, whereas RecordEntity and ReportLogEntity keep it in
        /// USER_ID.
        /// </summary>
        private string _loginId = string.Empty;
        [Field("LOGIN_ID")]
        public string LoginId { get => _loginId; set { Set("LOGIN_ID"); _loginId = value; } }

        private string _subCom = string.Empty;
        [Field("SUBCOM")]
        public string SubCom { get => _subCom; set { Set("SUBCOM"); _subCom = value; } }

        private string _subCode = string.Empty;
        [Field("SUBCODE")]
        public string SubCode { get => _subCode; set { Set("SUBCODE"); _subCode = value; } }
    }
}
