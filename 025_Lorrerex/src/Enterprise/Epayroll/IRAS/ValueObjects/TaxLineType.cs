using System;

namespace Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects
{
    /// <summary>
    /// Tax line with a number from 0 to 99 and a code; Description plays no part in equality.
    /// </summary>
    public class TaxLineType
    {
        /// <summary>
        /// The numeric value representing the tax type (0–99).
        /// </summary>
        public int Value { get; }

        /// <summary>
        /// The code associated with this tax type.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// A human-readable description of this tax type.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxLineType"/> class.
        /// </summary>
        /// <param name="value">Tax type value (0–99).</param>
        /// <param name="code">Code name (e.g., "C").</param>
        /// <param name="description">Description (e.g., "Commission").</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the value is outside the allowed range.</exception>
        public TaxLineType(int value, string code, string description)
        {
            // Both bounds are inclusive: 0 and 99 are accepted, while -1 and 100 throw.
            if (value < 0 || value > 99)
                throw new ArgumentOutOfRangeException(nameof(value), "Tax line type must be between 0 and 99.");

            Value = value;
            // Null code or description is rejected, but empty strings are accepted.
            Code = code ?? throw new ArgumentNullException(nameof(code));
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        /// <summary>
        /// Returns a string representation of the tax type.
        /// </summary>
        public override string ToString() => $"{Value} - {Code}";

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is not TaxLineType other)
                return false;

            // Two lines with the same Value and Code are equal even when their descriptions
            // differ.
            return Value == other.Value && Code == other.Code;
        }

        /// <summary>
        /// Returns a hash code based on the Value and Code.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Value, Code);

        /// <summary>
        /// Implicit conversion to int.
        /// </summary>
        public static implicit operator int(TaxLineType type) => type.Value;
    }
}
