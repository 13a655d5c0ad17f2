/*
 * Maps one REPORTMAIN row onto a nullable ReportId, string name, description, type, selection and
 * user columns, and an IsShared value. Each setter except Id's calls Set with its column name
 * before storing, and the strings start empty.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of REPORTMAIN.
    /// </summary>
    public class ReportMainEntity : BaseEntity
    {
        private const string _table = "REPORTMAIN";
        private const string _key = "ID";

        public ReportMainEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private int? _reportId;
        [Field("REPORTID")]
        public int? ReportId { get => _reportId; set { Set("REPORTID"); _reportId = value; } }

        private string _reportName = string.Empty;
        [Field("REPORTNAME")]
        public string ReportName { get => _reportName; set { Set("REPORTNAME"); _reportName = value; } }

        private string _reportDescr = string.Empty;
        [Field("REPORTDESCR")]
        public string ReportDescr { get => _reportDescr; set { Set("REPORTDESCR"); _reportDescr = value; } }

        private string _reportType = string.Empty;
        [Field("REPORTTYPE")]
        public string ReportType { get => _reportType; set { Set("REPORTTYPE"); _reportType = value; } }

        private string _selection = string.Empty;
        [Field("SELECTION")]
        public string Selection { get => _selection; set { Set("SELECTION"); _selection = value; } }

        private string _userId = string.Empty;
        [Field("USERID")]
        public string UserId { get => _userId; set { Set("USERID"); _userId = value; } }

        /// <summary>
        /// IsShared is a nullable int rather than a bool, so it can hold any integer or null.
        /// </summary>
        private int? _isShared;
        [Field("ISSHARED")]
        public int? IsShared { get => _isShared; set { Set("ISSHARED"); _isShared = value; } }
    }
}
