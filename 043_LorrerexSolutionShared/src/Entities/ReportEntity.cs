/*
 * Maps one CFG_REPORT row onto properties covering its module, type, role, name, template, flags,
 * SQL text, filter, format and six custom value columns. Each setter except Id's calls Set with
 * its Field column name before storing the value. Unlike most entities here, the string backing
 * fields have no initializer, so every string property reads null until it is assigned.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_REPORT.
    /// </summary>
    public class ReportEntity : BaseEntity
    {
        private const string _table = "CFG_REPORT";
        private const string _key = "ID";

        public ReportEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Module starts null, so callers that read any string here before assignment must handle
        /// null.
        /// </summary>
        private string _module;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _type;
        [Field("TYPE")]
        public string Type { get => _type; set { Set("TYPE"); _type = value; } }

        private string _role;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _name;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _value;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        private string _template;
        [Field("TEMPLATE")]
        public string Template { get => _template; set { Set("TEMPLATE"); _template = value; } }

        /// <summary>
        /// Active is a string, not a bool, and is stored as given.
        /// </summary>
        private string _active;
        [Field("ACTIVE")]
        public string Active { get => _active; set { Set("ACTIVE"); _active = value; } }

        private string _flow;
        [Field("FLOW")]
        public string Flow { get => _flow; set { Set("FLOW"); _flow = value; } }

        /// <summary>
        /// Sql is held as a string; this class only stores it and never runs it.
        /// </summary>
        private string _sql;
        [Field("SQL")]
        public string Sql { get => _sql; set { Set("SQL"); _sql = value; } }

        private string _profile;
        [Field("PROFILE")]
        public string Profile { get => _profile; set { Set("PROFILE"); _profile = value; } }

        private string _customKey;
        [Field("CUSTOM_KEY")]
        public string CustomKey { get => _customKey; set { Set("CUSTOM_KEY"); _customKey = value; } }

        /// <summary>
        /// SortNo is the only integer besides Id and stays null until assigned.
        /// </summary>
        private int? _sortNo;
        [Field("SORT_NO")]
        public int? SortNo { get => _sortNo; set { Set("SORT_NO"); _sortNo = value; } }

        private string _filter;
        [Field("FILTER")]
        public string Filter { get => _filter; set { Set("FILTER"); _filter = value; } }

        private string _format;
        [Field("FORMAT")]
        public string Format { get => _format; set { Set("FORMAT"); _format = value; } }

        /// <summary>
        /// CustomValue1 through CustomValue6 map one-to-one onto CUSTOM_VALUE1 through
        /// CUSTOM_VALUE6.
        /// </summary>
        private string _customValue1;
        [Field("CUSTOM_VALUE1")]
        public string CustomValue1 { get => _customValue1; set { Set("CUSTOM_VALUE1"); _customValue1 = value; } }

        private string _customValue2;
        [Field("CUSTOM_VALUE2")]
        public string CustomValue2 { get => _customValue2; set { Set("CUSTOM_VALUE2"); _customValue2 = value; } }

        private string _customValue3;
        [Field("CUSTOM_VALUE3")]
        public string CustomValue3 { get => _customValue3; set { Set("CUSTOM_VALUE3"); _customValue3 = value; } }

        private string _customValue4;
        [Field("CUSTOM_VALUE4")]
        public string CustomValue4 { get => _customValue4; set { Set("CUSTOM_VALUE4"); _customValue4 = value; } }

        private string _customValue5;
        [Field("CUSTOM_VALUE5")]
        public string CustomValue5 { get => _customValue5; set { Set("CUSTOM_VALUE5"); _customValue5 = value; } }

        private string _customValue6;
        [Field("CUSTOM_VALUE6")]
        public string CustomValue6 { get => _customValue6; set { Set("CUSTOM_VALUE6"); _customValue6 = value; } }
    }
}
