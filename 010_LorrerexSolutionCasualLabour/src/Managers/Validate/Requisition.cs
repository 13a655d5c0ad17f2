/*
 * Holds the checks for a new requisition. Each check returns true to allow it, or sets
 * Validate.Status to -1 with a message and returns false; a true result leaves Validate alone. The
 * checks load existing requisitions and casual labour records, through the inherited
 * Get/GetEntities helpers or through new handlers. They compare these with the new requisition's
 * shift, date, employee and hours.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    public class Requisition : BaseValidate
    {
        public Requisition(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public bool CheckRate(RequisitionItem itm)
        {
            // A missing rate fails, and the message quotes the shift's rate detail code.
            if (!itm.Requisition.Rate.HasValue)
            {
                Validate.Status = -1; Validate.Message = "Rate Detail is not found. [" + itm.Shift.RateDetailCode + "]";
                return false;
            }
            return true;
        }

        public bool CheckPax(RequisitionItem itm)
        {
            //build param
            RequisitionParam param = new RequisitionParam
            {
                Query =
                {
                    EventId = itm.Requisition.EventId,
                    LinkId = itm.Requisition.LinkId,
                    Date = itm.Requisition.Date.ToDateTime()
                }
            };
            //Get Requisitions
            DataTable dt = Get<RequisitionEntity>(param);
            // Counts the requisitions already booked for the same event, link and date. With Pax 5
            // and 5 rows found, a sixth is refused, so the check passes only while the count is
            // below Pax.
            if (dt.Rows.Count >= itm.Shift.Pax)
            {
                Validate.Status = -1; Validate.Message = "Pax Exceeded.";
                return false;
            }
            return true;
        }

        public bool CheckCrossTiming(RequisitionItem itm)
        {
            //Setting
            DateTime stageStart = itm.Requisition.Date.ToDateTime() + itm.Shift.StartTime.ToTime();
            DateTime stageEnd = itm.Requisition.Date.ToDateTime() + itm.Shift.EndTime.ToTime();
            // A shift that ends before it starts crosses midnight: 22:00 to 06:00 on the 10th
            // becomes 22:00 on the 10th to 06:00 on the 11th.
            if (stageEnd < stageStart) { stageEnd = stageEnd.AddDays(1); }
            // Records are loaded only from the day before to the day after, which is wide enough
            // for shifts that cross midnight in either direction.
            DateTime pastDate = itm.Requisition.Date.ToDateTime().AddDays(-1);
            DateTime futureDate = itm.Requisition.Date.ToDateTime().AddDays(1);

            RequisitionParam param = new RequisitionParam
            {
                Query =
                {
                    EmpNo = itm.Requisition.EmpNo,
                    GreaterEqualDate = pastDate,
                    LesserEqualDate = futureDate
                }
            };
            IEnumerable<RequisitionEntity> requisitions = GetEntities<RequisitionEntity>(param);

            CasualLabourParam param2 = new CasualLabourParam
            {
                Query =
                {
                    EmpNo = itm.Requisition.EmpNo,
                    GreaterEqualDate = pastDate,
                    LesserEqualDate = futureDate
                }
            };
            IEnumerable<CasualLabourEntity> casualLabours = GetEntities<CasualLabourEntity>(param2);

            foreach (RequisitionEntity requisition in requisitions)
            {
                DateTime reqStart = (DateTime)(requisition.Date + requisition.StartTime);
                DateTime reqEnd = (DateTime)(requisition.Date + requisition.EndTime);
                if (reqEnd < reqStart) { reqEnd = reqEnd.AddDays(1); }

                // The four tests cover a start inside, an end inside, a shift fully inside and a
                // shift fully covering the new one. The comparisons are inclusive, so shifts whose
                // ends only touch still count as overlapping.
                if ((reqStart >= stageStart && reqStart <= stageEnd) || (reqEnd >= stageStart && reqEnd <= stageEnd) ||
                    (reqStart >= stageStart && reqEnd <= stageEnd) || (reqStart <= stageStart && reqEnd >= stageEnd))
                {
                    // An overlapping requisition is let through only when it has matching casual
                    // labour records (same event, shift Id equal to the link Id, same date) and
                    // each of them has both time in and time out. No match, or any record without
                    // both times, is refused.
                    List<CasualLabourEntity> cls = casualLabours.Where(c => c.EventId == requisition.EventId && c.ShiftId == requisition.LinkId && c.Date == requisition.Date).ToList();
                    if (cls.Count > 0)
                    {
                        if (cls.Any(c => !c.TimeIn.HasValue || !c.TimeOut.HasValue))
                        {
                            Validate.Status = -1; Validate.Message = itm.Requisition.EmpNo + " has been assigned to another event.";
                            return false;
                        }
                    }
                    else
                    {
                        Validate.Status = -1; Validate.Message = itm.Requisition.EmpNo + " has been assigned to another event.";
                        return false;
                    }
                }
            }
            return true;
        }

        public virtual bool CheckReqMaxHrs(RequisitionItem itm)
        {
            // A null or empty monthly limit in the token turns this check off.
            if (String.IsNullOrEmpty(CasualLabourToken.ReqHrsMax))
                return true; //skip if null or empty

            DateTime reqDate = itm.Requisition.Date.ToDateTime();

            // The window is the whole calendar month of the requisition date, from the first day
            // to the last.
            DateTime startDate = new DateTime(reqDate.Year, reqDate.Month, 1);
            DateTime endDate = new DateTime(reqDate.Year, reqDate.Month, DateTime.DaysInMonth(reqDate.Year, reqDate.Month));

            RequisitionParam reqParam = new RequisitionParam
            {
                Query =
                {
                    EmpNo = itm.Requisition.EmpNo,
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate
                }
            };
            RequisitionHandler reqHandler = new RequisitionHandler(CredentialToken);
            IEnumerable<RequisitionEntity> requisitions = reqHandler.GetEntities(reqParam);

            CasualLabourParam clParam = new CasualLabourParam
            {
                Query =
                {
                    EmpNo = itm.Requisition.EmpNo,
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate
                }
            };
            CasualLabourHandler clHandler = new CasualLabourHandler(CredentialToken);
            IEnumerable<CasualLabourEntity> casualLabours = clHandler.GetEntities(clParam);

            requisitions = requisitions.Where(r => r.EmpNo == itm.Requisition.EmpNo);
            casualLabours = casualLabours.Where(c => c.EmpNo == itm.Requisition.EmpNo);

            double reqMaxHour = CasualLabourToken.ReqHrsMax.ToDouble();
            double? clHours = casualLabours.Sum(c => c.NormalHours);
            // Requisition hours count only for requisitions with no casual labour record for the
            // same event, shift, employee and date. A worked shift is therefore counted once, from
            // its NormalHours.
            double? reqHours = requisitions.Where(r => !casualLabours.Any(c => (c.EventId == r.EventId) && (c.ShiftId == r.LinkId) && (c.EmpNo == r.EmpNo) && (c.Date == r.Date))).Sum(o => o.Hour);

            // Example: a limit of 100, 60 logged hours, 30 other requisition hours and 10 new
            // hours gives 0, which fails, so the total must stay below the limit. A null Hour
            // makes hours null; the comparison is then false and the check passes.
            double? hours = (reqMaxHour - clHours - reqHours - itm.Requisition.Hour);
            if (hours <= 0)
            {
                Validate.Status = -1; Validate.Message = "Requisition Max Hour Exceeded. (" + itm.Requisition.EmpNo + ")";
                return false;
            }

            return true;
        }
    }
}
