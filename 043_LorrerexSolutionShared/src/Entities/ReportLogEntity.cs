/*
 * Maps one LOG_REPORT row onto properties recording who submitted it, its period, category, name,
 * namespace, value, argument, status and message, three timestamps, a duration and the report
 * bytes. Each setter except Id's calls Set with its Field column name before storing the value.
 * Strings start empty, while the nullable and array fields start null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_REPORT.
    /// </summary>
    public class ReportLogEntity : BaseEntity
    {
        private const string _table = "LOG_REPORT";
        private const string _key = "ID";

        public ReportLogEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// PId is a string, unlike the int? Id of the row itself.
        /// </summary>
        private string _pId = string.Empty;
        [Field("P_ID")]
        public string PId { get => _pId; set { Set("P_ID"); _pId = value; } }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// LoginId is stored in column USER_ID.
        /// </summary>
        private string _loginId = string.Empty;
        [Field("USER_ID")]
        public string LoginId { get => _loginId; set { Set("USER_ID"); _loginId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _period = string.Empty;
        [Field("PERIOD")]
        public string Period { get => _period; set { Set("PERIOD"); _period = value; } }

        private string _category = string.Empty;
        [Field("CATEGORY")]
        public string Category { get => _category; set { Set("CATEGORY"); _category = value; } }

        private string _name = string.Empty;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _namespace = string.Empty;
        [Field("NAMESPACE")]
        public string Namespace { get => _namespace; set { Set("NAMESPACE"); _namespace = value; } }

        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        private string _argument = string.Empty;
        [Field("ARGUMENT")]
        public string Argument { get => _argument; set { Set("ARGUMENT"); _argument = value; } }

        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        /// <summary>
        /// Messsage maps to column MESSAGE.
        /// </summary>
        private string _messsage = string.Empty;
        [Field("MESSAGE")]
        public string Messsage { get => _messsage; set { Set("MESSAGE"); _messsage = value; } }

        /// <summary>
        /// SubmitDateTime, RunDateTime and CompleteDateTime each stay null until assigned, so a row
        /// can carry a submit time without run or complete times.
        /// </summary>
        private DateTime? _submitDateTime;
        [Field("SUBMIT_DATETIME")]
        public DateTime? SubmitDateTime { get => _submitDateTime; set { Set("SUBMIT_DATETIME"); _submitDateTime = value; } }

        private DateTime? _runDateTime;
        [Field("RUN_DATETIME")]
        public DateTime? RunDateTime { get => _runDateTime; set { Set("RUN_DATETIME"); _runDateTime = value; } }

        private DateTime? _completeDateTime;
        [Field("COMPLETE_DATETIME")]
        public DateTime? CompleteDateTime { get => _completeDateTime; set { Set("COMPLETE_DATETIME"); _completeDateTime = value; } }

        /// <summary>
        /// Duration is a nullable int; nothing here derives it from the timestamps, so it has to be
        /// set on its own.
        /// </summary>
        private int? _duration;
        [Field("DURATION")]
        public int? Duration { get => _duration; set { Set("DURATION"); _duration = value; } }

        /// <summary>
        /// Report starts null, and the setter keeps the array reference it receives, so later
        /// changes to that array show through this property.
        /// </summary>
        private byte[] _report;
        [Field("REPORT")]
        public byte[] Report { get => _report; set { Set("REPORT"); _report = value; } }
    }
}
