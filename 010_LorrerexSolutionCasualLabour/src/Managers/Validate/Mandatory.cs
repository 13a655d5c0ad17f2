/*
 * Runs required-field and time-consistency checks on casual labour and event items. Each method
 * stops at the first failure, sets Validate.Status to -1 with a message naming the field or the
 * employee and date, and returns false. ValidateManager returns that Validate object to its
 * caller. CheckTime compares paid times with security and workstation times. CheckRemark2 requires
 * an adjustment remark when the paid times differ from their originals. CheckEvent requires a cost
 * centre and an event code.
 */
using System;
using System.Linq;

using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    public class Mandatory : BaseValidate
    {
        #region CONSTRUCTOR

        public Mandatory(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region PUBLIC METHODS

        public bool CheckTime(CasualLabourItem itm)
        {
            // The time checks apply only when CasualLabourToken.CheckTime contains the current
            // user's role; every other role passes immediately.
            var chkTime = CasualLabourToken.CheckTime.Contains(CredentialToken.Role);

            if (!chkTime) return true;

            // Both paid times must be present before any comparison, so past this point the
            // paid-time null tests that follow are always true.
            if (itm.CasualLabour.TimeIn == null || itm.CasualLabour.TimeOut == null)
            {
                Validate.Status = -1;
                Validate.Message = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "paid timein and paid timeout for " + itm.Employee.EmpName);                
                return false;
            }

            if (itm.CasualLabour.SecurityTimeIn != null && itm.CasualLabour.TimeIn != null)
            {
                // For example, a paid time-in of 08:00 against a security time-in of 08:15 fails,
                // while 08:30 passes.
                if (itm.CasualLabour.TimeIn < itm.CasualLabour.SecurityTimeIn)
                {
                    Validate.Status     = -1;
                    Validate.Message    = string.Format("Paid timein [{0}] cannot earlier than {1} timein [{2}].", itm.CasualLabour.TimeIn, "security", itm.CasualLabour.SecurityTimeIn) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                    return false;
                }
            }

            if (itm.CasualLabour.SecurityTimeOut != null && itm.CasualLabour.TimeOut != null)
            {
                // The time-out limit applies only when the security pair is in order (out after
                // in). A pair with out at or before in is skipped, and so is a pair whose time-in
                // is null, because a lifted comparison with null is false.
                if (itm.CasualLabour.SecurityTimeOut > itm.CasualLabour.SecurityTimeIn)
                {
                    // STAFF TIME OUT > SECURITY TIME OUT
                    if (itm.CasualLabour.TimeOut > itm.CasualLabour.SecurityTimeOut)
                    {
                        Validate.Status     = -1;
                        Validate.Message    = string.Format("Paid timeout [{0}] cannot later than {1} timeout [{2}].", itm.CasualLabour.TimeOut, "security", itm.CasualLabour.SecurityTimeOut) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                        return false;
                    }
                }
            }

            // A paid time-out before the paid time-in is flagged here only when a valid security
            // window exists. The same test repeats below for the workstation window, so either
            // valid window triggers it. For example, paid 09:00–08:00 with security 07:00–17:00
            // fails.
            if (itm.CasualLabour.SecurityTimeIn != null && itm.CasualLabour.SecurityTimeOut != null)
            {
                if (itm.CasualLabour.SecurityTimeOut > itm.CasualLabour.SecurityTimeIn)
                {
                    // STAFF TIMEOUT > STAFF TIMEIN
                    if (itm.CasualLabour.TimeOut < itm.CasualLabour.TimeIn)
                    {
                        Validate.Status     = -1;
                        Validate.Message    = string.Format("Paid timeout [{0}] cannot earlier than paid timein [{1}].", itm.CasualLabour.TimeOut, itm.CasualLabour.TimeIn) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                        return false;
                    }
                }
            }
            
            if (itm.CasualLabour.WorkStationTimeIn != null && itm.CasualLabour.TimeIn != null)
            {
                // This mirrors the security time-in rule, using the workstation time-in as the
                // earliest allowed paid time-in.
                if (itm.CasualLabour.TimeIn < itm.CasualLabour.WorkStationTimeIn)
                {
                    Validate.Status     = -1;
                    Validate.Message    = string.Format("Paid timein [{0}] cannot earlier than {1} timein [{2}].", itm.CasualLabour.TimeIn, "workstation", itm.CasualLabour.WorkStationTimeIn) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                    return false;
                }
            }

            if (itm.CasualLabour.WorkStationTimeOut != null && itm.CasualLabour.TimeOut != null)
            {
                // As with security, the workstation time-out limit is used only when the
                // workstation pair is in order.
                if (itm.CasualLabour.WorkStationTimeOut > itm.CasualLabour.WorkStationTimeIn)
                {
                    // STAFF TIME OUT > WORKSTATION TIME OUT
                    if (itm.CasualLabour.TimeOut > itm.CasualLabour.WorkStationTimeOut)
                    {
                        Validate.Status     = -1;
                        Validate.Message    = string.Format("Paid timeout [{0}] cannot later than {1} timeout [{2}].", itm.CasualLabour.TimeOut, "workstation", itm.CasualLabour.WorkStationTimeOut) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                        return false;
                    }
                }
            }

            if (itm.CasualLabour.WorkStationTimeIn != null && itm.CasualLabour.WorkStationTimeOut != null)
            {
                if (itm.CasualLabour.WorkStationTimeOut > itm.CasualLabour.WorkStationTimeIn)
                {
                    // STAFF TIMEOUT > STAFF TIMEIN
                    if (itm.CasualLabour.TimeOut < itm.CasualLabour.TimeIn)
                    {
                        Validate.Status     = -1;
                        Validate.Message    = string.Format("Paid timeout [{0}] cannot earlier than paid timein [{1}].", itm.CasualLabour.TimeOut, itm.CasualLabour.TimeIn) + " [" + itm.Employee.EmpName + "][" + itm.CasualLabour.Date.ToShortDateString() + "]";
                        return false;
                    }
                }
            }
            
            return true;
        }

        public bool CheckRemark2(CasualLabourItem itm)
        {
            // Nullable inequality is true when exactly one side is null, so clearing or adding a
            // time also counts as a change. For example, moving TimeIn from 08:00 to 08:30 with an
            // empty Remark2 fails.
            if (itm.CasualLabour.TimeIn != itm.CasualLabour.TimeInOriginal || itm.CasualLabour.TimeOut != itm.CasualLabour.TimeOutOriginal)
            {
                if (string.IsNullOrEmpty(itm.CasualLabour.Remark2))
                {
                    Validate.Status = -1;
                    Validate.Message = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "adjustment remark.");
                    return false;
                }
            }

            return true;
        }

        public bool CheckEvent(EventItem itm)
        {
            // The cost centre is checked before the event code, so only the first missing field is
            // reported.
            if (string.IsNullOrEmpty(itm.Event.CostCentreCode))
            {
                Validate.Status = -1;
                Validate.Message = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Cost Centre");
                return false;
            }

            if (string.IsNullOrEmpty(itm.Event.EventCode))
            {
                Validate.Status = -1;
                Validate.Message = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Event Title");
                return false;
            }

            return true;
        }

        #endregion
    }
}
