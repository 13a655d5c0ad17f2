/*
 * Maps PAY_GROUP rows keyed by ID. The Code, WeekCode, Year and StartDate setters each call Set
 * with their column name before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of PAY_GROUP.
    /// </summary>
    public class PayGroupEntity : BaseEntity
    {
        private const string _table = "PAY_GROUP";
        private const string _key = "ID";

        public PayGroupEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _weekCode = string.Empty;
        [Field("WEEK_CODE")]
        public string WeekCode { get => _weekCode; set { Set("WEEK_CODE"); _weekCode = value; } }

        /// <summary>
        /// Year is a nullable int here, while PayGroupParam.Query.Year is a string, so values
        /// moving between the two need converting.
        /// </summary>
        private int? _year;
        [Field("YEAR")]
        public int? Year { get => _year; set { Set("YEAR"); _year = value; } }

        /// <summary>
        /// StartDate starts null, unlike the string columns, which start empty.
        /// </summary>
        private DateTime? _startDate;
        [Field("START_DATE")]
        public DateTime? StartDate { get => _startDate; set { Set("START_DATE"); _startDate = value; } }
    }
}
