using System;

namespace Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects
{
    /// <summary>
    /// Closed set of three codes; From returns the shared instances, and Equals compares by Code.
    /// </summary>
    public sealed class FundStatus
    {
        public static readonly FundStatus Ordinary = new("O");
        public static readonly FundStatus Additional = new("A");
        public static readonly FundStatus NotApplicable = new("N");
        /// <summary>
        /// The single-character database code.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Private constructor to enforce controlled creation.
        /// </summary>
        private FundStatus() {
            // Defaults to "N" so an instance made without a code reads as not applicable.
            Code = "N";
        }

        private FundStatus(string code)
        {
            Code = code;
        }

        /// <summary>
        /// Returns the FundStatus corresponding to the database value.
        /// </summary>
        public static FundStatus From(string code) => code switch
        {
            "O" => Ordinary,
            "A" => Additional,
            "N" => NotApplicable,
            _ => throw new ArgumentException($"Invalid FundStatus code: {code}")
        };

        /// <summary>
        /// Converts a database string to a FundStatus value object.
        /// Returns null if the database value is null.
        /// </summary>
        public static FundStatus? FromDatabase(string? value) => value is not null ? From(value) : null;

        /// <summary>
        /// Converts a FundStatus value object to the database value.
        /// Returns null if the FundStatus is null.
        /// </summary>
        public static string? ToDatabase(FundStatus? status) => status?.Code;

        public override string ToString() => Code;

        public override bool Equals(object? obj)
        {
            return obj is FundStatus other && Code == other.Code;
        }

        public override int GetHashCode() => Code.GetHashCode();
    }
}
