/*
 * Holds one LOG_ERROR row keyed by ID. It mirrors ActionEntity's who and where columns (login,
 * employee number, role, location, IP, date, time) and adds the URL, the error text and the page.
 * Each mapped setter calls Set with its column name before storing the value. Strings start empty
 * and the date and time start null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_ERROR: an error a page met, with where and for whom.
    /// </summary>
    public class ErrorEntity : BaseEntity
    {
        private const string _table = "LOG_ERROR";
        private const string _key = "ID";

        public ErrorEntity() : base(_table, _key) { }

        /// <summary>
        /// Id has no backing field, so assigning it never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Date and time are separate nullable columns, DATE and TIME, and each must be set on its
        /// own.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// The property is LoginId, but the column it maps and records through Set is USER_ID.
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

        private string _location = string.Empty;
        [Field("LOCATION")]
        public string Location { get => _location; set { Set("LOCATION"); _location = value; } }

        private string _ip = string.Empty;
        [Field("IP")]
        public string Ip { get => _ip; set { Set("IP"); _ip = value; } }

        private string _url = string.Empty;
        [Field("URL")]
        public string Url { get => _url; set { Set("URL"); _url = value; } }

        /// <summary>
        /// ERROR stores the text as given, with no length check here.
        /// </summary>
        private string _error = string.Empty;
        [Field("ERROR")]
        public string Error { get => _error; set { Set("ERROR"); _error = value; } }

        private string _page = string.Empty;
        [Field("PAGE")]
        public string Page { get => _page; set { Set("PAGE"); _page = value; } }
    }
}
