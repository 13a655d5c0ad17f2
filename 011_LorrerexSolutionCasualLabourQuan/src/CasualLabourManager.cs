/*
 * Works out a casual labour record's normal hours and normal pay from its clock times and rate
 * detail, then totals the pay. Calculate writes Rate, NormalHours, NormalAmount and TotalAmount
 * onto the entity passed in, and the returned ResultItem only reports status. Hours come first
 * because the amount is built from the rounded NormalHours, not from the raw time span.
 */
using System;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;

namespace Lorrerex.Solution.CasualLabour.QuanoTro.Managers
{
    public class CasualLabourManager : Lorrerex.Solution.CasualLabour.Managers.CasualLabourManager
    {
        public CasualLabourManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public CasualLabourManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken, Lorrerex.Solution.CasualLabour.Tokens.CasualLabourToken casualLabourToken)
            : base(credentialToken, casualLabourToken)
        {

        }

        public override Lorrerex.Solution.Shared.Items.ResultItem Calculate(Lorrerex.Solution.CasualLabour.Entities.CasualLabourEntity casualLabour, Lorrerex.Solution.CasualLabour.Entities.RateDetailEntity rate)
        {
            // ************** WORKING HOUR CALCULATION *****************
            double normalHours;
            // When the shift ends later than it starts, the hours are a plain difference, for
            // example 08:00 to 17:00 gives 9.
            if ((casualLabour.TimeOut > casualLabour.TimeIn))
            {
                normalHours = (casualLabour.TimeOut.Value - casualLabour.TimeIn.Value).TotalHours;
            }
            else // cross-night
            {
                if ((casualLabour.TimeOut == casualLabour.TimeIn))
                {
                    // Equal in and out times mean a full 24-hour shift only when the CrossNight
                    // setting is "1", and zero hours otherwise.
                    if (CasualLabourToken.CrossNight == "1")
                    {
                        normalHours = (casualLabour.TimeOut.Value.Add(new TimeSpan(24, 0, 0)) - casualLabour.TimeIn.Value).TotalHours;
                    }
                    else
                    {
                        normalHours = (double)0;
                    }
                }
                else
                {
                    // An out time earlier than the in time is taken as next day, for example 22:00
                    // to 06:00 gives 06:00 plus 24 hours minus 22:00, which is 8.
                    normalHours = (casualLabour.TimeOut.Value.Add(new TimeSpan(24, 0, 0)) - casualLabour.TimeIn.Value).TotalHours;
                }
            }

            casualLabour.Rate = rate.Amount.ToDouble();
            // Deducted hours come off before rounding to two places, and the midpoint goes away
            // from zero, so 7.125 becomes 7.13.
            casualLabour.NormalHours = Math.Round(normalHours - casualLabour.DeductHours.ToDouble(), 2, MidpointRounding.AwayFromZero);

            // ************** NORMAL HOUR AMOUNT CALCULATION *****************
            decimal normalAmount = casualLabour.NormalHours.ToDecimal() * rate.Amount.ToDecimal();
            decimal normalAmountLower = normalAmount.ToDouble().RoundDown(1).ToDecimal();

            // The part of the amount above its RoundDown(1) value decides which rounding branch
            // applies, with 0.05 as the boundary.
            decimal diffAmount = (normalAmount - normalAmountLower);
            if (diffAmount < 0.05m)
            {
                normalAmount = normalAmountLower;
            }
            else if (diffAmount > 0.05m)
            {
                normalAmount = normalAmount.ToDouble().RoundUp(1).ToDecimal();
            }
            else
            {
                // At exactly 0.05 the amount is cut to two decimals with no rounding, so 92.557
                // becomes 92.55.
                normalAmount = Math.Truncate(normalAmount * 100) / 100;
            }

            casualLabour.NormalAmount = normalAmount.ToDouble();
            // The total adds the five extra amounts to the rounded normal amount.
            casualLabour.TotalAmount = casualLabour.NormalAmount.ToDouble() + casualLabour.Amount1.ToDouble() + casualLabour.Amount2.ToDouble()
                + casualLabour.Amount3.ToDouble() + casualLabour.Amount4.ToDouble() + casualLabour.Amount5.ToDouble();

            // Status 1 is returned whatever the figures are.
            return new ResultItem()
            {
                Message = "No Action.",
                Status = 1
            };
        }
    }
}
