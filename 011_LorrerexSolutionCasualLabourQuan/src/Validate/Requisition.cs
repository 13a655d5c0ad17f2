/*
 * Checks that a new requisition stays within a monthly cap on hours for an employee. The check
 * only applies when the ReqHrsMax setting is non-empty and the employee type is "INT". It loads
 * the employee's requisitions and casual labour records for the calendar month of the requisition
 * date. It then adds worked hours to requested hours that no labour record covers yet. A breach
 * sets Validate to status -1 with a message naming the employee and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Misc;

namespace Lorrerex.Solution.CasualLabour.QuanoTro.Managers.Validate
{
    public class Requisition : Lorrerex.Solution.CasualLabour.Managers.Validate.Requisition
    {
        public Requisition(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public override bool CheckReqMaxHrs(RequisitionItem itm)
        {
            if ( string.IsNullOrEmpty(CasualLabourToken.ReqHrsMax) )
            {
                return true;
            }
            else if (itm.Requisition.EmpType != "INT")
            {
                return true;
            }
            else
            {
                DateTime reqDate = itm.Requisition.Date.ToDateTime();
                DateTime startDate = new DateTime(reqDate.Year, reqDate.Month, 1);
                // The window runs from the first to the last day of the requisition's month, so a
                // date in a 30-day month covers days 1 to 30.
                DateTime endDate = new DateTime(reqDate.Year, reqDate.Month, DateTime.DaysInMonth(reqDate.Year, reqDate.Month));

                RequisitionParam reqParam = new RequisitionParam()
                {
                    Query =
                    {
                        EmpNo = itm.Requisition.EmpNo,
                        GreaterEqualDate = startDate,
                        LesserEqualDate = endDate
                    }
                };

                IEnumerable<RequisitionEntity> reqs = new RequisitionHandler(CredentialToken).GetEntities(reqParam);

                CasualLabourParam casualLabourParam = new CasualLabourParam()
                {
                    Query =
                    {
                        EmpNo = itm.Requisition.EmpNo,
                        GreaterEqualDate = startDate,
                        LesserEqualDate = endDate
                    }
                };

                IEnumerable<CasualLabourEntity> casualLabours = new CasualLabourHandler(CredentialToken).GetEntities(casualLabourParam);

                // These filters keep only rows for the same employee, on top of the query filter.
                reqs = reqs.Where(r => r.EmpNo == itm.Requisition.EmpNo);
                casualLabours = casualLabours.Where(c => c.EmpNo == itm.Requisition.EmpNo);

                double maxHour = CasualLabourToken.ReqHrsMax.ToDouble();

                // Sum over nullable doubles skips nulls and gives 0 when there are no records.
                double? usageHour = casualLabours.Sum(c => c.NormalHours);
                // A requisition already matched by a labour record on event, shift/link, employee
                // and date is left out, so its hours are not counted twice.
                double? accuReqHour = reqs.Where(r =>
                    !casualLabours.Any(c =>
                        c.EventId == r.EventId &&
                        c.ShiftId == r.LinkId &&
                        c.EmpNo == r.EmpNo &&
                        c.Date == r.Date
                        )).Sum(o => o.Hour);

                // For example, a cap of 100 with 60 worked, 30 pending and 12 requested leaves -2,
                // which fails. If any term is null the result is null, and the comparison below is
                // false.
                double? remainHours = maxHour - usageHour - accuReqHour - itm.Requisition.Hour;

                if (remainHours < 0)
                {
                    this.Validate.Status = -1;
                    this.Validate.Message = "Requisition Max Hour Exceeded. (" + itm.Requisition.EmpNo + ")";
                    return false;
                }
            }

            return true;
        }
    }
}
