using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Services.Overtime;
using Lorrerex.Enterprise.Epayroll.IRAS.Tax;
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Mapping;

public static class PPARAOTMapper
{
    /// <summary>
    /// Only an exact "T" or "F" is recognised; null, lowercase or space-padded values become null.
    /// </summary>
    private static bool? FromTF(string? v) => v switch { "T" => true, "F" => false, _ => null };
    private static string? ToTF(bool? v) => v.HasValue ? (v.Value ? "T" : "F") : null;

    public static PPARAOT ToDomain(this PPARAOTEf ef, ITaxLineTypeProvider taxProvider)
    {
        var domain = new PPARAOT(ef.ID, ef.OT_DESC);
        domain.SetProfile(ef.PROFILECODE?.Trim(), ef.OTTYPE);
        domain.SetRate(ef.OT_RATE);
        domain.SetStatus(FromTF(ef.OT_STATUS), FromTF(ef.IS_OT_CURR));

        // A null or blank fund column leaves the domain fund status unset rather than passing an
        // empty code.
        if (!string.IsNullOrWhiteSpace(ef.IS_FUND))
        {
            string code = ef.IS_FUND.Trim();

            // Always sets actual value
            domain.SetFundStatus(FundStatus.From(code));
        }

        domain.SetFlags(FromTF(ef.IS_VOLUNTARY),
                        FromTF(ef.IS_SOCSO),
                        FromTF(ef.IS_NPL),
                        FromTF(ef.IS_SAL),
                        FromTF(ef.IS_GRP),
                        FromTF(ef.OT_ORD_ADD_WAGE),
                        FromTF(ef.IS_PRORATE_HIRE_TERMINATE));

        if (ef.IS_TAX.HasValue)
        {
            // An unrecognised tax number is still kept, wrapped in a placeholder line, so the
            // stored value is not dropped.
            if (taxProvider.TryGetByValue(ef.IS_TAX.Value, out var line))
                domain.SetTaxLine(line!);
            else
                domain.SetTaxLine(new TaxLineType(ef.IS_TAX.Value, "UNKNOWN", "Unknown tax line"));
        }

        domain.SetSdf(ef.SDF_PERCENT, ef.SDF_MAX, ef.SDF_MIN);
        return domain;
    }

    public static void UpdateEf(this PPARAOTEf ef, PPARAOT domain)
    {
        // Every column, the key included, is overwritten; a null flag is written as null, not as
        // "F".
        ef.ID = domain.Id;
        ef.PROFILECODE = domain.ProfileCode;
        ef.OTTYPE = domain.OTType;
        ef.OT_DESC = domain.Description;
        ef.OT_RATE = domain.Rate;
        ef.IS_OT_CURR = ToTF(domain.IsCurrentCurrency);
        ef.OT_STATUS = ToTF(domain.IsActive);
        ef.IS_FUND = domain.FundStatus?.Code;
        ef.IS_VOLUNTARY = ToTF(domain.IsVoluntary);
        ef.IS_SOCSO = ToTF(domain.IsSocso);
        ef.IS_NPL = ToTF(domain.IsNoPayLeave);
        ef.IS_SAL = ToTF(domain.IsSalaryBased);
        ef.IS_GRP = ToTF(domain.IsGroup);
        ef.OT_ORD_ADD_WAGE = ToTF(domain.IsOrdinaryAdditionalWage);
        ef.IS_PRORATE_HIRE_TERMINATE = ToTF(domain.IsProrateOnHireTerminate);
        ef.IS_TAX = domain.TaxLine?.Value;
        ef.SDF_PERCENT = domain.SdfPercent;
        ef.SDF_MAX = domain.SdfMax;
        ef.SDF_MIN = domain.SdfMin;
    }
}
