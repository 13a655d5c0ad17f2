/*
 * Holds one overtime parameter profile: rate, fund status, tax line, wage flags and the Sdf
 * percentage and limits. Properties are read-only outside the class and change only through setter
 * methods that each update one related group, so a caller can change the rate without touching the
 * flags.
 */
using System;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services.Overtime
{
    public class PPARAOT
    {
        public int Id { get; private set; }
        public string ProfileCode { get; private set; }
        public int? OTType { get; private set; }
        public string Description { get; private set; }
        public double? Rate { get; private set; }
        public bool? IsCurrentCurrency { get; private set; }
        public bool? IsActive { get; private set; }
        public ValueObjects.FundStatus FundStatus { get; private set; }
        public bool? IsVoluntary { get; private set; }
        public bool? IsSocso { get; private set; }
        public bool? IsNoPayLeave { get; private set; }

        public ValueObjects.TaxLineType TaxLine { get; private set; }
        public bool? IsSalaryBased { get; private set; }
        public bool? IsGroup { get; private set; }
        public int? ShiftAverageMonth { get; private set; }
        public bool? IsOrdinaryAdditionalWage { get; private set; }
        public bool? IsProrateOnHireTerminate { get; private set; }
        public double? SdfPercent { get; private set; }
        public double? SdfMax { get; private set; }
        public double? SdfMin { get; private set; }



        /// <summary>
        /// Lets instances be created without arguments only from inside the class or through
        /// reflection; public callers must supply an id and a description.
        /// </summary>
        private PPARAOT() { }

        public PPARAOT(int id, string description)
        {
            Id = id;
            // A null description throws ArgumentNullException; every other property stays null or
            // default until a setter runs.
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        public void SetProfile(string profileCode, int? otType)
        {
            ProfileCode = profileCode;
            OTType = otType;
        }

        public void SetRate(double? rate)
        {
            Rate = rate;
        }

        public void SetStatus(bool? isActive, bool? isCurrentCurrency)
        {
            IsActive = isActive;
            IsCurrentCurrency = isCurrentCurrency;
        }
        public void SetFundStatus(ValueObjects.FundStatus fundStatus)
        {
            FundStatus = fundStatus;
        }

        /// <summary>
        /// The seven flags are positional and all of type bool?, so swapped arguments compile
        /// without error; callers must follow the parameter order.
        /// </summary>
        public void SetFlags(bool? isVoluntary, bool? isSocso, bool? isNoPayLeave, bool? isSalaryBased,
            bool? isGroup,
            bool? isOrdinaryAdditionalWage,
            bool? isProrateOnHireTerminate)
        {
            IsVoluntary = isVoluntary;
            IsSocso = isSocso;
            IsNoPayLeave = isNoPayLeave;
            IsSalaryBased = isSalaryBased;
            IsGroup = isGroup;
            IsOrdinaryAdditionalWage = isOrdinaryAdditionalWage;
            IsProrateOnHireTerminate = isProrateOnHireTerminate;
        }

        public void SetTaxLine(ValueObjects.TaxLineType taxLine)
        {
            TaxLine = taxLine;
        }
        /// <summary>
        /// Percent, max and min are stored exactly as given, with no range or ordering check
        /// between max and min.
        /// </summary>
        public void SetSdf(double? percent, double? max, double? min)
        {
            SdfPercent = percent;
            SdfMax = max;
            SdfMin = min;
        }

    }
}
