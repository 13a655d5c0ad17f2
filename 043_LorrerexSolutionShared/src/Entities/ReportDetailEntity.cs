/*
 * Maps one REPORTDETAIL row onto two nullable integer links, a user id and a set of string columns
 * describing a column, its flags, a value and its type. Each setter except Id's calls Set with its
 * Field column name before storing the value, and the strings start empty, never null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of REPORTDETAIL.
    /// </summary>
    public class ReportDetailEntity : BaseEntity
    {
        private const string _table = "REPORTDETAIL";
        private const string _key = "ID";

        public ReportDetailEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// ReportId and FieldId are nullable ints that stay null until assigned, so zero is a real
        /// value distinct from unset.
        /// </summary>
        private int? _reportId;
        [Field("REPORTID")]
        public int? ReportId { get => _reportId; set { Set("REPORTID"); _reportId = value; } }

        private int? _fieldId;
        [Field("FIELDID")]
        public int? FieldId { get => _fieldId; set { Set("FIELDID"); _fieldId = value; } }

        private string _userId = string.Empty;
        [Field("USERID")]
        public string UserId { get => _userId; set { Set("USERID"); _userId = value; } }

        /// <summary>
        /// LeftFlag, OperateFlag and RightFlag are plain strings, stored as given without any
        /// check.
        /// </summary>
        private string _leftFlag = string.Empty;
        [Field("LEFTFLAG")]
        public string LeftFlag { get => _leftFlag; set { Set("LEFTFLAG"); _leftFlag = value; } }

        private string _header = string.Empty;
        [Field("HEADER")]
        public string Header { get => _header; set { Set("HEADER"); _header = value; } }

        private string _columnDescr = string.Empty;
        [Field("COLUMNDESCR")]
        public string ColumnDescr { get => _columnDescr; set { Set("COLUMNDESCR"); _columnDescr = value; } }

        private string _operateFlag = string.Empty;
        [Field("OPERATEFLAG")]
        public string OperateFlag { get => _operateFlag; set { Set("OPERATEFLAG"); _operateFlag = value; } }

        private string _fieldValue = string.Empty;
        [Field("FIELDVALUE")]
        public string FieldValue { get => _fieldValue; set { Set("FIELDVALUE"); _fieldValue = value; } }

        private string _rightFlag = string.Empty;
        [Field("RIGHTFLAG")]
        public string RightFlag { get => _rightFlag; set { Set("RIGHTFLAG"); _rightFlag = value; } }

        private string _relType = string.Empty;
        [Field("RELTYPE")]
        public string RelType { get => _relType; set { Set("RELTYPE"); _relType = value; } }

        /// <summary>
        /// TableName, ColumnName and FieldType map to TABLENAME, COLUMNNAME and FIELDTYPE, whose
        /// column names have no underscores.
        /// </summary>
        private string _tableName = string.Empty;
        [Field("TABLENAME")]
        public string TableName { get => _tableName; set { Set("TABLENAME"); _tableName = value; } }

        private string _columnName = string.Empty;
        [Field("COLUMNNAME")]
        public string ColumnName { get => _columnName; set { Set("COLUMNNAME"); _columnName = value; } }

        private string _fieldType = string.Empty;
        [Field("FIELDTYPE")]
        public string FieldType { get => _fieldType; set { Set("FIELDTYPE"); _fieldType = value; } }
    }
}
