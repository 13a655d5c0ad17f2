/*
 * Applies a supervisor's decision on a leave application, then updates balances and sends
 * notifications. ProcessOtherLeaveHeader handles the whole application in order. It writes an
 * optional action log and decides whether the email is held back. Through adpEmpleave and
 * adpLeaveTrx it writes the new state to the leave header and its day rows. It then recalculates
 * entitlement for the affected year or years and sends the email. ProcessOtherLeaveDetail handles
 * a decision on only some of the days: the checked day rows move onto a newly inserted header,
 * that header takes the decision, and the original header is shrunk or deleted. Both methods
 * return false with a coded ErrMsg on failure and rely on helpers of the same partial class such
 * as SetApprover, GetYearMonth and SendEmail.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// itmMisc.Status picks the path. "A" and "U" only set the Authorised flag. "Y" approves at
        /// the level given in itmMisc._Approved or finalises the application. "N" rejects or
        /// answers a cancellation request. Every path is then followed by entitlement recalculation
        /// and the email. Each failing step returns false at once, and no step in this method
        /// reverses writes made before it.
        /// </summary>
        public bool ProcessOtherLeaveHeader(LvCodeItem itmCode, EmployeeItem itmEmployee, TokenItem itmToken, ConfigItem itmConfig, MiscItem itmMisc)
        {
            try
            {
                // A non-empty CAnnuID skips all of the work below and still returns true, so the
                // result alone does not show whether anything was processed.
                if (string.IsNullOrEmpty(itmMisc.CAnnuID))
                {
                    // Each write gets a freshly built parameter object that is set back to null
                    // after use, so fields set for one adapter call never carry over into the
                    // next.
                    EmpleaveAdapter.Parameter paraEmployee = null;
                    LeaveTrxAdapter.Parameter paraTrx = null;

                    // GetYearMonth fills these year and month strings; the four Mon variables are
                    // only filled and read when the leave spans two calendar years.
                    string _yearS = string.Empty;
                    string _monthS = string.Empty;
                    string _yearE = string.Empty;
                    string _monthE = string.Empty;
                    string yearMonSt = string.Empty;
                    string monthMonSt = string.Empty;
                    string yearMonEn = string.Empty;
                    string monthMonEn = string.Empty;
                    // _send stays the literal text "null" unless the start date is far enough
                    // ahead or batch alerts are on, in which case it becomes "0". It is written to
                    // the Sent column and also suppresses the Recommended, Verified, Endorsed and
                    // Finalized email wording further down.
                    string _send = "null";
                    // canc and withd are only read when the final email item is built, to flag it
                    // as a cancellation or a withdrawal.
                    bool canc = false;
                    bool withd = false;

                    // Only statuses "Y" and "N" are logged. Any other status, including "A" and
                    // "U", gets the marker "false", and that skips the log write.
                    if (itmToken.LeaveLog == "1")
                    {
                        // A separate MiscItem carries just what the log needs, so itmMisc itself
                        // is not changed by the logging step.
                        MiscItem itmLMisc = new MiscItem();
                        itmLMisc.ID = itmMisc.ID;
                        if (itmMisc.Status == "Y")
                            itmLMisc.Action = "1";
                        else if (itmMisc.Status == "N")
                            itmLMisc.Action = "0";
                        else
                            itmLMisc.Action = "false";
                        itmLMisc.IpAddress = itmMisc.IpAddress;
                        itmLMisc.Page = "Leave View";
                        itmLMisc.Button = itmMisc.Button;

                        // Save log, if _action <> ""
                        if (itmLMisc.Action != "false")
                        {
                            if (!SaveLeaveLog(itmToken, itmLMisc))
                            {
                                ErrMsg += "-09470";
                                return false;
                            }
                        }
                    }

                    // Counts whole days from today up to the leave start by stepping one day at a
                    // time; a start today or in the past gives 0. Example: today the 1st and start
                    // the 5th gives 4, and with AlertPendDay "3" the email is held back because
                    // _send becomes "0".
                    if (itmToken.AlertPendDay != "")
                    {
                        int diffDay = 0;
                        DateTime dtStart = itmMisc.StartDate;
                        // DateTime.Now.Date drops the time of day, but StartDate keeps any time it
                        // carries, so a start of 09:00 on the 5th adds one more step and gives 5
                        // in the example.
                        DateTime dtNow = DateTime.Now.Date;
                        while (dtNow < dtStart)
                        {
                            dtNow = dtNow.AddDays(1);
                            diffDay++;
                        }

                        // Convert.ToInt16 throws on text that is not a number or lies outside the
                        // Int16 range; the catch at the end turns that into a false return.
                        if (diffDay > Convert.ToInt16(itmToken.AlertPendDay))
                            _send = "0";
                    }

                    // Batch alerting always holds back the immediate email, whatever the day
                    // count.
                    if (itmToken.BatchAlert == "1")
                        _send = "0";

                    // by default approval, update flag approved (Y or N) by _status (A or U)
                    if (itmMisc.Status == "A" || itmMisc.Status == "U")
                    {
                        // "A" maps to Authorised "Y" and "U" to "N". This path only touches
                        // Authorised and ModifiedDate on the header and leaves the approval
                        // columns and the day rows unchanged.
                        string _aproval = string.Empty;
                        if (itmMisc.Status == "A")
                            _aproval = "Y";
                        else if (itmMisc.Status == "U")
                            _aproval = "N";

                        paraEmployee = new EmpleaveAdapter.Parameter();
                        paraEmployee.Query.Authorised = _aproval;
                        // Dates are written as yyyy-MM-dd text taken from the server's local
                        // clock, as in every write in this file.
                        paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                        paraEmployee.Query.Id = itmMisc.ID;

                        // Adapter failures overwrite ErrMsg with the adapter's own message plus a
                        // code, while failures of this class's helpers only append a code to
                        // whatever ErrMsg already holds.
                        bool isUpdate = adpEmpleave.Update(paraEmployee);
                        if (!isUpdate)
                        {
                            ErrMsg = adpEmpleave.ErrMsg + "-09522";
                            return false;
                        }

                        paraEmployee = null;
                    }
                    else if (itmMisc.Status == "Y")
                    {
                        // if Group Supervisor, then only this user can view and approve/reject the leave
                        if (itmToken.LvGrpSup == "1")
                        {
                            // The header is reopened by ID together with the HrRecommend and
                            // CancelFlag values carried in itmMisc, with empty values sent as the
                            // markers "Null" and "NULL" rather than left unset. If no row matches,
                            // the record's state has moved on since those values were read, and
                            // the message reports this as another supervisor having acted.
                            paraEmployee = new EmpleaveAdapter.Parameter();
                            paraEmployee.Query.Id = itmMisc.ID;
                            // In case _hrRecommend is nullable
                            if (string.IsNullOrEmpty(itmMisc.HrRecommend))
                                paraEmployee.Query.HrRecommend = "Null";
                            else
                                paraEmployee.Query.HrRecommend = itmMisc.HrRecommend;
                            // In case _cancelFlag is nullable
                            if (string.IsNullOrEmpty(itmMisc.CancelFlag))
                                paraEmployee.Query.CancelFlag = "NULL";
                            else
                                paraEmployee.Query.CancelFlag = itmMisc.CancelFlag;

                            DataTable dtChkTeam = new DataTable();
                            if (!adpEmpleave.Open(ref dtChkTeam, paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09548";
                                return false;
                            }

                            if (dtChkTeam.Rows.Count == 0)
                            {
                                ErrMsg = "This leave application has been processed by other Supervisor.\\n #LeaveHdlr09554";
                                return false;
                            }
                            paraEmployee = null;
                            // The table is only needed for its row count, so it is cleared and
                            // disposed straight away.
                            dtChkTeam.Clear();
                            dtChkTeam.Dispose();
                        }

                        // Check CDO available when CDO feature enabled.
                        if (itmToken.ChkCDOAvail == "1" && itmToken.IsCoverDutyOfficer == "1")
                        {
                            // Execute CDO check logic. If not avaliable then return false.
                            if (!CheckCDOAvailable(itmMisc, itmToken))
                            {
                                // CheckCDOAvailable only runs when both ChkCDOAvail and
                                // IsCoverDutyOfficer are "1"; if it fails, the approval stops
                                // before any header or day-row write.
                                ErrMsg += "-09567";
                                return false;
                            }
                        }

                        // When ApprLieuPrior names a leave code, an application of any other code
                        // needs itmMisc.ApproveLieuInPrior to be true. An application of that very
                        // code passes without this test.
                        if (itmToken.ApprLieuPrior != "")
                        {
                            if (itmToken.ApprLieuPrior != itmCode.Code)
                            {
                                if (!itmMisc.ApproveLieuInPrior)
                                {
                                    ErrMsg += "-09577";
                                    return false;
                                }
                            }
                        }

                        // _approve marks an intermediate level ("1" to "4") that only records
                        // HrRecommend. _reject selects the finalising branch: a plain "Y" becomes
                        // Approved "Y", and a non-empty CancelFlag runs the cancellation handling.
                        // Any other _Approved value leaves both false, so only SetApprover and the
                        // later recalculation and email steps run.
                        bool _approve = false;
                        bool _reject = false;

                        if (itmMisc._Approved == "1" || itmMisc._Approved == "2" || itmMisc._Approved == "3" || itmMisc._Approved == "4")
                            _approve = true;

                        if (itmMisc._Approved == "Y" || itmMisc._Approved == "X")
                            _reject = true;

                        // A non-empty CancelFlag marks this decision as being about a cancellation
                        // request, and canc carries that into the email.
                        if (!string.IsNullOrEmpty(itmMisc.CancelFlag))
                            canc = true;

                        // Direct approval: when the current level's entry in SupList equals the
                        // next level's entry and the level after that is empty, this approval is
                        // treated as final. Example: _Approved "2" matches t = 1 and tests
                        // SupList[0,1] == SupList[0,2] and SupList[0,3] == "". Row 0 of SupList is
                        // read up to index 4, so it needs at least five columns.
                        if (itmToken.DirectAppr == "1")
                        {
                            for (int t = 0; t <= 2; t++)
                            {
                                if (itmMisc._Approved == Convert.ToString(t + 1))
                                {
                                    if (itmMisc.SupList[0, t] == itmMisc.SupList[0, t + 1] && itmMisc.SupList[0, t + 2] == "")
                                    {
                                        _approve = false;
                                        _reject = true;
                                    }
                                }
                            }
                            // Level 4 has no level two steps further to test, so only SupList[0,3]
                            // and SupList[0,4] are compared.
                            if (itmMisc._Approved == "4")
                            {
                                if (itmMisc.SupList[0, 3] == itmMisc.SupList[0, 4])
                                {
                                    _approve = false;
                                    _reject = true;
                                }
                            }
                        }

                        // SetApprover runs before any header or day-row write on the approval
                        // path; if it fails, nothing is written for this decision.
                        if (!SetApprover(itmMisc, itmToken))
                        {
                            ErrMsg += "-09620";
                            return false;
                        }

                        if (_approve)
                        {
                            // Intermediate approval: the header records the level in HrRecommend,
                            // the sender, the dates and the _send marker. The day rows get the
                            // same HrRecommend so both tables show the level reached.
                            paraEmployee = new EmpleaveAdapter.Parameter();
                            if (itmMisc.Reason != "")
                                paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                            paraEmployee.Query.HrRecommend = itmMisc._Approved;
                            paraEmployee.Query.SendWho = itmToken.EmpNo;
                            paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            paraEmployee.Query.Sent = _send;
                            paraEmployee.Query.Id = itmMisc.ID;
                            if (!adpEmpleave.Update(paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09640";
                                return false;
                            }
                            paraEmployee = null;

                            paraTrx = new LeaveTrxAdapter.Parameter();
                            paraTrx.Query.HrRecommend = itmMisc._Approved;
                            paraTrx.Query.Id = itmMisc.ID;
                            if (!adpLeaveTrx.Update(paraTrx))
                            {
                                ErrMsg = adpLeaveTrx.ErrMsg + "-09652";
                                return false;
                            }
                            paraTrx = null;
                        }
                        else if (_reject)
                        {
                            if (!string.IsNullOrEmpty(itmMisc.CancelFlag))
                            {
                                // Approving a withdrawal (_Approved "X" with CancelFlag "0"): the
                                // email goes out first, while the header and day rows still exist,
                                // and then both are deleted. The closing email step skips exactly
                                // this combination, so only this notice is sent.
                                if (itmMisc._Approved == "X" && itmMisc.CancelFlag == "0")
                                {
                                    MiscItem itmLMisc = new MiscItem();
                                    itmLMisc.ID = itmMisc.ID;
                                    itmLMisc.Action = "Approved";
                                    itmLMisc.Page = "View Leave";
                                    itmLMisc.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
                                    // The email item is flagged as a withdrawal and not as a
                                    // cancellation.
                                    itmLMisc.Cancel = false;
                                    itmLMisc.Withdraw = true;
                                    // Send email notification
                                    if (!SendEmail(itmToken, itmConfig, itmLMisc))
                                    {
                                        ErrMsg += "-09674";
                                        return false;
                                    }
                                    itmLMisc = null;

                                    paraEmployee = new EmpleaveAdapter.Parameter();
                                    paraEmployee.Query.Id = itmMisc.ID;
                                    // The deletion is keyed only on the application ID: first the
                                    // header goes, then its day rows.
                                    if (!adpEmpleave.Delete(paraEmployee))
                                    {
                                        ErrMsg = adpEmpleave.ErrMsg + "-09685";
                                        return false;
                                    }
                                    paraEmployee = null;

                                    paraTrx = new LeaveTrxAdapter.Parameter();
                                    paraTrx.Query.Id = itmMisc.ID;
                                    if (!adpLeaveTrx.Delete(paraTrx))
                                    {
                                        ErrMsg = adpLeaveTrx.ErrMsg + "-09696";
                                        return false;
                                    }
                                    paraTrx = null;
                                }
                                else
                                {
                                    // Approving any other cancellation request marks the header
                                    // Approved "Z" and sets CancelFlag to the "Empty" marker. It
                                    // takes an optional backup of the day rows and then deletes
                                    // them.
                                    paraEmployee = new EmpleaveAdapter.Parameter();
                                    if (itmMisc.Reason != "")
                                        paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                                    paraEmployee.Query.Approved = "Z";
                                    paraEmployee.Query.CancelFlag = "Empty";
                                    paraEmployee.Query.SendWho = itmToken.EmpNo;
                                    paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                                    paraEmployee.Query.Sent = _send;
                                    paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                                    paraEmployee.Query.Id = itmMisc.ID;
                                    if (!adpEmpleave.Update(paraEmployee))
                                    {
                                        ErrMsg = adpEmpleave.ErrMsg + "-09719";
                                        return false;
                                    }
                                    paraEmployee = null;

                                    // With StoreLvTrxBak "1", the day rows are copied into the
                                    // backup table (CustomInsert "CopyLeavTrx") and the copy is
                                    // then given the same status and an "Empty" ExportDate. Both
                                    // steps run before the day rows are deleted below.
                                    if (itmToken.StoreLvTrxBak == "1")
                                    {
                                        LeavTrxBakAdapter.Parameter para = new LeavTrxBakAdapter.Parameter();
                                        para.Query.CustomInsert = "CopyLeavTrx";
                                        para.Query.CustomId = itmMisc.ID;
                                        if (!adpLeavTrxBak.Insert(para))
                                        {
                                            ErrMsg = adpLeavTrxBak.ErrMsg + "-09733";
                                            return false;
                                        }
                                        para = null;

                                        para = new LeavTrxBakAdapter.Parameter();
                                        para.Query.Approved = "Z";
                                        para.Query.ExportDate = "Empty";
                                        para.Query.AutoInc = itmMisc.ID;
                                        if (!adpLeavTrxBak.Update(para))
                                        {
                                            ErrMsg = adpLeavTrxBak.ErrMsg + "-09746";
                                            return false;
                                        }
                                        para = null;
                                    }

                                    paraTrx = new LeaveTrxAdapter.Parameter();
                                    paraTrx.Query.Id = itmMisc.ID;
                                    if (!adpLeaveTrx.Delete(paraTrx))
                                    {
                                        ErrMsg = adpLeaveTrx.ErrMsg + "-09758";
                                        return false;
                                    }
                                    paraTrx = null;
                                }
                            }
                            else
                            {
                                // Final approval without a cancellation: the header is marked
                                // Approved "Y" together with the sender, the dates and the _send
                                // marker.
                                paraEmployee = new EmpleaveAdapter.Parameter();
                                if (itmMisc.Reason != "")
                                    paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                                paraEmployee.Query.Approved = "Y";
                                paraEmployee.Query.SendWho = itmToken.EmpNo;
                                paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                                paraEmployee.Query.Sent = _send;
                                paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                                paraEmployee.Query.Id = itmMisc.ID;
                                if (!adpEmpleave.Update(paraEmployee))
                                {
                                    ErrMsg = adpEmpleave.ErrMsg + "-09781";
                                    return false;
                                }

                                // The day rows of the same application are marked Approved "Y" as
                                // well, keyed on the application ID.
                                paraTrx = new LeaveTrxAdapter.Parameter();
                                paraTrx.Query.Approved = "Y";
                                paraTrx.Query.Id = itmMisc.ID;
                                if (!adpLeaveTrx.Update(paraTrx))
                                {
                                    ErrMsg = adpLeaveTrx.ErrMsg + "-09791";
                                    return false;
                                }
                            }
                        }
                    }
                    else if (itmMisc.Status == "N")
                    {
                        // if Group Supervisor, then only this user can view and approve/reject the leave
                        if (itmToken.LvGrpSup == "1")
                        {
                            // This is the same group-supervisor check on whether the record has
                            // moved on as on the approval path, with its own error codes.
                            paraEmployee = new EmpleaveAdapter.Parameter();
                            paraEmployee.Query.Id = itmMisc.ID;
                            // In case _hrRecommend is nullable
                            if (string.IsNullOrEmpty(itmMisc.HrRecommend))
                                paraEmployee.Query.HrRecommend = "Null";
                            else
                                paraEmployee.Query.HrRecommend = itmMisc.HrRecommend;
                            // In case _cancelFlag is nullable
                            if (string.IsNullOrEmpty(itmMisc.CancelFlag))
                                paraEmployee.Query.CancelFlag = "NULL";
                            else
                                paraEmployee.Query.CancelFlag = itmMisc.CancelFlag;

                            DataTable dtChkTeam = new DataTable();
                            if (!adpEmpleave.Open(ref dtChkTeam, paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09817";
                                return false;
                            }
                            if (dtChkTeam.Rows.Count == 0)
                            {
                                ErrMsg = "This leave application has been processed by other Supervisor.\\n #LeaveHdlr09823";
                                return false;
                            }
                            paraEmployee = null;
                            dtChkTeam.Clear();
                            dtChkTeam.Dispose();
                        }

                        // A rejection also needs SetApprover to succeed before anything is
                        // written.
                        if (!SetApprover(itmMisc, itmToken))
                        {
                            ErrMsg += "-09834";
                            return false;
                        }

                        // There are three rejection cases. A cancellation request that is not a
                        // withdrawal only has its CancelFlag reset to "Empty" and leaves Approved
                        // and the day rows as they are. A rejected withdrawal ("X") also resets
                        // Approved to "Empty". Anything else is a plain rejection.
                        if (!string.IsNullOrEmpty(itmMisc.CancelFlag) && itmMisc._Approved != "X")
                        {
                            canc = true;

                            paraEmployee = new EmpleaveAdapter.Parameter();
                            if (itmMisc.Reason != "")
                                paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                            paraEmployee.Query.Id = itmMisc.ID;
                            paraEmployee.Query.CancelFlag = "Empty";
                            paraEmployee.Query.SendWho = itmToken.EmpNo;
                            paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            paraEmployee.Query.Sent = _send;
                            paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            if (!adpEmpleave.Update(paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09856";
                                return false;
                            }
                            paraEmployee = null;
                        }
                        else if (!string.IsNullOrEmpty(itmMisc.CancelFlag) && itmMisc._Approved == "X")
                        {
                            canc = true;

                            paraEmployee = new EmpleaveAdapter.Parameter();
                            if (itmMisc.Reason != "")
                                paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                            paraEmployee.Query.Id = itmMisc.ID;
                            paraEmployee.Query.CancelFlag = "Empty";
                            paraEmployee.Query.Approved = "Empty";
                            paraEmployee.Query.SendWho = itmToken.EmpNo;
                            paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            paraEmployee.Query.Sent = _send;
                            paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            if (!adpEmpleave.Update(paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09881";
                                return false;
                            }
                            paraEmployee = null;
                        }
                        else
                        {
                            // Plain rejection marks the header "N" with CancelFlag "Empty", and
                            // this write sets no Sent value. The day rows are backed up if
                            // configured and then deleted.
                            paraEmployee = new EmpleaveAdapter.Parameter();
                            if (itmMisc.Reason != "")
                                paraEmployee.Query.Remarks2 = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                            paraEmployee.Query.Id = itmMisc.ID;
                            paraEmployee.Query.Approved = "N";
                            paraEmployee.Query.CancelFlag = "Empty";
                            paraEmployee.Query.SendWho = itmToken.EmpNo;
                            paraEmployee.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            paraEmployee.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");
                            if (!adpEmpleave.Update(paraEmployee))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-09903";
                                return false;
                            }
                            paraEmployee = null;

                            // The backup copy is taken before the day rows are deleted and is
                            // marked "N" to match the header.
                            if (itmToken.StoreLvTrxBak == "1")
                            {
                                LeavTrxBakAdapter.Parameter para = new LeavTrxBakAdapter.Parameter();
                                para.Query.CustomInsert = "CopyLeavTrx";
                                para.Query.CustomId = itmMisc.ID;
                                if (!adpLeavTrxBak.Insert(para))
                                {
                                    ErrMsg = adpLeavTrxBak.ErrMsg + "-09917";
                                    return false;
                                }
                                para = null;

                                para = new LeavTrxBakAdapter.Parameter();
                                para.Query.Approved = "N";
                                para.Query.ExportDate = "Empty";
                                para.Query.AutoInc = itmMisc.ID;
                                if (!adpLeavTrxBak.Update(para))
                                {
                                    ErrMsg = adpLeavTrxBak.ErrMsg + "-09930";
                                    return false;
                                }
                                para = null;
                            }

                            paraTrx = new LeaveTrxAdapter.Parameter();
                            paraTrx.Query.Id = itmMisc.ID;
                            if (!adpLeaveTrx.Delete(paraTrx))
                            {
                                ErrMsg = adpLeaveTrx.ErrMsg + "-09942";
                                return false;
                            }
                        }
                    }

                    // GetYearMonth fills the year and month strings from itmMisc; only _yearS is
                    // read afterwards, to choose the leave year to recalculate. A non-empty
                    // SetEntpLvl selects LeaveRecalculation over CalculateEntitlement.
                    if (!GetYearMonth(ref _yearS, ref _yearE, ref _monthS, ref _monthE, itmMisc, itmToken, itmCode, itmEmployee))
                    {
                        ErrMsg += "-09950";
                        return false;
                    }

                    if (itmToken.SetEntpLvl != "")
                    {
                        if (!LeaveRecalculation(itmToken, itmCode, itmEmployee, _yearS))
                        {
                            ErrMsg += "-09958";
                            return false;
                        }
                    }
                    else
                    {
                        if (!CalculateEntitlement(itmToken, itmCode, itmEmployee, _yearS))
                        {
                            ErrMsg += "-09966";
                            return false;
                        }
                    }

                    // A leave that crosses a calendar year touches two years, so the year found
                    // from the end date is recalculated too. Example: 30 Dec to 2 Jan recalculates
                    // for the year of 30 Dec and then for the year of 2 Jan. GetYearMonth gets a
                    // fresh MiscItem that carries only the end date as Date.
                    if (itmMisc.StartDate.Year != itmMisc.EndDate.Year)
                    {
                        if (!GetYearMonth(ref yearMonSt, ref yearMonEn, ref monthMonSt, ref monthMonEn, new MiscItem { Date = itmMisc.EndDate.ToShortDateString() }, itmToken, itmCode, itmEmployee))
                        {
                            ErrMsg += "-09975";
                            return false;
                        }
                        if (itmToken.SetEntpLvl != "")
                        {
                            if (!LeaveRecalculation(itmToken, itmCode, itmEmployee, yearMonSt))
                            {
                                ErrMsg += "-09983";
                                return false;
                            }
                        }
                        else
                        {
                            if (!CalculateEntitlement(itmToken, itmCode, itmEmployee, yearMonSt))
                            {
                                ErrMsg += "-09991";
                                return false;
                            }
                        }
                    }

                    // && binds tighter than ||, so the test reads: OILLvCode is set, and either
                    // the code equals a non-empty ROLvCode or it appears in the comma-separated
                    // OILLvCode list. CalculateOIL is only run for the start year.
                    if (itmToken.OILLvCode != "" && (itmToken.ROLvCode != "" && itmCode.Code == itmToken.ROLvCode || Str.Contains(itmToken.OILLvCode, itmCode.Code, ',')))
                    {
                        if (!CalculateOIL(itmToken, itmCode, itmEmployee, _yearS))
                        {
                            ErrMsg += "-10002";
                            return false;
                        }
                    }

                    // For code "CHILDLVE", the entitlement of leave code "ANNU" is fetched and
                    // recalculated as well, for the same year or years as above.
                    if (itmCode.Code == "CHILDLVE")
                    {
                        LvCodeItem itmLv = new LvCodeItem();
                        MiscItem itmLMisc = new MiscItem();
                        itmLMisc.LeaveCode = "ANNU";
                        DataTable dtAnnu = new DataTable();
                        // GetEntpQuery looks up the "ANNU" entry for this token and employee, and
                        // TableConverter.ToClass turns the table into the LvCodeItem used below.
                        if (!adpCode.GetEntpQuery(itmLMisc, itmToken, itmEmployee, ref dtAnnu))
                        {
                            ErrMsg = adpCode.ErrMsg + "-10017";
                            return false;
                        }
                        // With no matching row, itmLv stays a new, empty LvCodeItem and is still
                        // passed to the recalculation.
                        if (dtAnnu.Rows.Count > 0)
                            itmLv = TableConverter.ToClass<LvCodeItem>(dtAnnu);
                        itmLMisc = null;
                        dtAnnu.Clear();
                        dtAnnu.Dispose();

                        if (itmToken.SetEntpLvl != "")
                        {
                            if (!LeaveRecalculation(itmToken, itmLv, itmEmployee, _yearS))
                            {
                                ErrMsg += "10033";
                                return false;
                            }
                        }
                        else
                        {
                            if (!CalculateEntitlement(itmToken, itmLv, itmEmployee, _yearS))
                            {
                                ErrMsg += "10041";
                                return false;
                            }
                        }

                        // yearMonSt was only filled when the years differ, and the same test
                        // guards its use here.
                        if (itmMisc.StartDate.Year != itmMisc.EndDate.Year)
                        {
                            if (itmToken.SetEntpLvl != "")
                            {
                                if (!LeaveRecalculation(itmToken, itmLv, itmEmployee, yearMonSt))
                                {
                                    ErrMsg += "10052";
                                    return false;
                                }
                            }
                            else
                            {
                                if (!CalculateEntitlement(itmToken, itmLv, itmEmployee, yearMonSt))
                                {
                                    ErrMsg += "10060";
                                    return false;
                                }
                            }
                        }
                        itmLv = null;
                    }

                    // Send Email to employee 
                    if (itmToken.AdmApprEMail != "1" && (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1" || itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1" && itmToken.SaAutoAppr == "1"))
                    {
                        // don't send notification if user admin.
                    }
                    else
                    {
                        // This branch is reached only when the user is not treated as an admin.
                        // Admin means EmpNo ADMIN or ADMINISTRATOR in any case, IsProfileAdmin
                        // "1", or the sa case, which needs ELeaveAccess "sa", IsSA "1" and
                        // SaAutoAppr "1" together because && binds before ||. With AdmApprEMail
                        // "1", even admins get the email. Withdrawal approvals are skipped because
                        // their email went out before the rows were deleted.
                        if (itmMisc._Approved == "X" && itmMisc.CancelFlag == "0" && itmMisc.Status == "Y")
                        {
                            // don't send notification for approve cancellation
                        }
                        else
                        {
                            // _action chooses the email wording. The loop repeats the
                            // direct-approval test, so a final approval that passes straight
                            // through the same SupList entry is worded "Approved".
                            string _action = "";

                            for (int t = 0; t <= 2; t++)
                            {
                                if (itmMisc.Status == "Y" && itmToken.DirectAppr == "1" && itmMisc._Approved == Convert.ToString(t + 1) && itmMisc.SupList[0, t] == itmMisc.SupList[0, t + 1] && itmMisc.SupList[0, t + 2] == "")
                                    _action = "Approved";
                            }

                            // Order matters. Direct finals come first. Levels 1 to 4 get their
                            // wording only when _send is not "0". _Approved "Y" gives "Approved",
                            // and any "N" status gives "Rejected". Example: Status "Y", _Approved
                            // "3", _send "null" and no direct match give "Endorsed". A held-back
                            // level, or status "A" or "U", leaves _action empty, and the email is
                            // still sent.
                            if (_action == "Approved" || itmMisc.Status == "Y" && itmToken.DirectAppr == "1" && itmMisc._Approved == "4" && itmMisc.SupList[0, 3] == itmMisc.SupList[0, 4])
                                _action = "Approved";
                            else if (itmMisc.Status == "Y" && itmMisc._Approved == "1" && _send != "0")
                                _action = "Recommended";
                            else if (itmMisc.Status == "Y" && itmMisc._Approved == "2" && _send != "0")
                                _action = "Verified";
                            else if (itmMisc.Status == "Y" && itmMisc._Approved == "3" && _send != "0")
                                _action = "Endorsed";
                            else if (itmMisc.Status == "Y" && itmMisc._Approved == "4" && _send != "0")
                                _action = "Finalized";
                            else if (itmMisc.Status == "Y" && itmMisc._Approved == "Y")
                                _action = "Approved";
                            else if (itmMisc.Status == "N")
                                _action = "Rejected";

                            // withd flags any "X" decision, on both the approval and the rejection
                            // path.
                            if (itmMisc._Approved == "X")
                                withd = true;

                            // The email item is a fresh MiscItem that carries the chosen action
                            // and the cancel and withdraw flags.
                            MiscItem itmLMisc = new MiscItem();
                            itmLMisc.ID = itmMisc.ID;
                            itmLMisc.Action = _action;
                            itmLMisc.Page = "View Leave";
                            itmLMisc.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
                            itmLMisc.Cancel = canc;
                            itmLMisc.Withdraw = withd;
                            // Send email notification
                            if (!SendEmail(itmToken, itmConfig, itmLMisc))
                            {
                                ErrMsg += "-10122";
                                return false;
                            }
                            itmLMisc = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception replaces ErrMsg entirely, dropping the codes appended so far, and
                // the method returns false.
                ErrMsg = "error : Process for approve/reject leave header.\\n" + e.Message + "#LeaveHdlr10132";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the decision only to the day rows in liLeavTrx whose Checked is set. The first
        /// checked row causes a new header to be inserted, and each checked row is then moved onto
        /// it. The new header then gets the day total, the dates and the decision, while the
        /// original header loses those days or is deleted. With no row checked, nothing is written
        /// and true is returned.
        /// </summary>
        public bool ProcessOtherLeaveDetail(LvCodeItem itmCode, EmployeeItem itmEmployee, TokenItem itmToken, ConfigItem itmConfig, MiscItem itmMisc, LeavTrxItemList liLeavTrx)
        {
            try
            {
                // This is the same level/final classification as in ProcessOtherLeaveHeader,
                // including the direct-approval override; the two have to stay in step for the
                // header and detail paths to agree.
                bool _appr = false;
                bool _reject = false;
                if (itmMisc._Approved == "1" || itmMisc._Approved == "2" || itmMisc._Approved == "3" || itmMisc._Approved == "4")
                    _appr = true;

                if (itmMisc._Approved == "Y" || itmMisc._Approved == "X")
                    _reject = true;

                if (itmToken.DirectAppr == "1")
                {
                    for (int t = 0; t <= 2; t++)
                    {
                        if (itmMisc._Approved == Convert.ToString(t + 1))
                        {
                            if (itmMisc.SupList[0, t] == itmMisc.SupList[0, t + 1] && itmMisc.SupList[0, t + 2] == "")
                            {
                                _appr = false;
                                _reject = true;
                            }
                        }
                    }
                    if (itmMisc._Approved == "4")
                    {
                        if (itmMisc.SupList[0, 3] == itmMisc.SupList[0, 4])
                        {
                            _appr = false;
                            _reject = true;
                        }
                    }
                }

                bool isCheck = false;
                string _autoId = "";
                string dateSt = "";
                string dateTo = "";
                double _dayCalc = 0;
                EmpleaveAdapter.Parameter paraEmpLeave = null;
                LeaveTrxAdapter.Parameter paraTrx = null;
                // paraEmpLeave and paraTrx are reused across iterations but rebuilt before each
                // adapter call.
                foreach (LeavTrxItem itmTrx in liLeavTrx)
                {
                    if (itmTrx.Checked)
                    {
                        isCheck = true;
                        // dateSt is set only while dateTo is still empty, so it comes from the
                        // first checked row, and dateTo ends as the last checked row's date. These
                        // follow list order, not date order. Example: checked rows of 1 and 0.5
                        // days give _dayCalc 1.5.
                        if (string.IsNullOrEmpty(dateTo))
                            dateSt = itmTrx.Date.GetAdsDate();
                        dateTo = itmTrx.Date.GetAdsDate();
                        _dayCalc += itmTrx.Day;

                        // Only once, on the first checked row: a new header is inserted with
                        // CustomInsert "ProcessDetail" and itmMisc.ID, and its id is then read
                        // back.
                        if (string.IsNullOrEmpty(_autoId))
                        {
                            paraEmpLeave = new EmpleaveAdapter.Parameter();
                            paraEmpLeave.Query.Id = itmMisc.ID;
                            paraEmpLeave.Query.CustomInsert = "ProcessDetail";
                            if (!adpEmpleave.Insert(paraEmpLeave))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-10207";
                                return false;
                            }
                            paraEmpLeave = null;

                            paraEmpLeave = new EmpleaveAdapter.Parameter();
                            // Field Top1Id with OrderBy DescId returns the employee's newest
                            // header, and its AUTOINC is taken to be the id of the row just
                            // inserted.
                            paraEmpLeave.Field = EmpleaveAdapter.Field.Top1Id;
                            paraEmpLeave.Query.EmpNo = itmEmployee.EmpNo;
                            paraEmpLeave.OrderBy = EmpleaveAdapter.OrderBy.DescId;
                            DataTable dtEmpLeave = new DataTable();
                            if (!adpEmpleave.Open(ref dtEmpLeave, paraEmpLeave))
                            {
                                ErrMsg = adpEmpleave.ErrMsg + "-10221";
                                return false;
                            }
                            if (dtEmpLeave.Rows.Count > 0)
                                _autoId = dtEmpLeave.Rows[0]["AUTOINC"].ToString().Trim();
                            paraEmpLeave = null;
                            dtEmpLeave.Clear();
                            dtEmpLeave.Dispose();

                            // A missing or non-numeric AUTOINC stops the method with a message
                            // that names the original application ID.
                            if (_autoId.IsInteger())
                            {
                                paraEmpLeave = new EmpleaveAdapter.Parameter();
                                paraEmpLeave.Query._Id = "AUTOINC";
                                paraEmpLeave.Query.Id = _autoId.ToInt();
                                if (!adpEmpleave.Update(paraEmpLeave))
                                {
                                    ErrMsg = adpEmpleave.ErrMsg + "-10240";
                                    return false;
                                }
                                paraEmpLeave = null;
                            }
                            else
                            {
                                ErrMsg = "error : Process approved/rejected leave detail. Failed to get ID (" + itmMisc.ID.ToString() + "). #LeaveHdlr10248.";
                                return false;
                            }
                        }

                        // Each checked day row is updated with the new header's id in Id and its
                        // own row id in AutoInc.
                        paraTrx = new LeaveTrxAdapter.Parameter();
                        paraTrx.Query.Id = _autoId.ToInt();
                        paraTrx.Query.AutoInc = itmTrx.Id;
                        if (!adpLeaveTrx.Update(paraTrx))
                        {
                            ErrMsg = adpLeaveTrx.ErrMsg + "-10259";
                            return false;
                        }
                        paraTrx = null;
                    }
                }

                // Only when something was checked: one parameter collects the day total, the
                // dates, the approved date and the reason, and the status-specific fields are
                // added to it before the single write below.
                if (isCheck)
                {
                    paraEmpLeave = new EmpleaveAdapter.Parameter();
                    paraEmpLeave.Query.Day = _dayCalc;
                    paraEmpLeave.Query.StartDate = dateTo;
                    paraEmpLeave.Query.EndDate = dateSt;
                    paraEmpLeave.Query.ApprovedDate = DateTime.Now.ToString("yyyy-MM-dd");
                    if (itmMisc.Reason != "")
                        paraEmpLeave.Query.Remarks = hdlrControl.GetStrValidationSql(itmMisc.Reason);
                    if (itmMisc.Status == "Y")
                    {
                        // A final approval marks the new header and its day rows Approved "Y". An
                        // intermediate level only sets HrRecommend on the new header.
                        if (_reject)
                        {
                            paraEmpLeave.Query.Approved = "Y";
                            paraEmpLeave.Query.Id = _autoId.ToInt();

                            paraTrx = new LeaveTrxAdapter.Parameter();
                            paraTrx.Query.Approved = "Y";
                            paraTrx.Query.Id = _autoId.ToInt();
                            if (!adpLeaveTrx.Update(paraTrx))
                            {
                                ErrMsg = adpLeaveTrx.ErrMsg + "-10291";
                                return false;
                            }
                        }
                        else if (_appr)
                        {
                            paraEmpLeave.Query.HrRecommend = itmMisc._Approved;
                            paraEmpLeave.Query.Id = _autoId.ToInt();
                        }
                    }
                    else if (itmMisc.Status == "N")
                    {
                        // A rejection marks the new header "N" with CancelFlag "Empty" and deletes
                        // the day rows that were just moved onto it.
                        paraEmpLeave.Query.Approved = "N";
                        paraEmpLeave.Query.CancelFlag = "Empty";
                        paraEmpLeave.Query.Id = _autoId.ToInt();

                        paraTrx = new LeaveTrxAdapter.Parameter();
                        paraTrx.Query.Id = _autoId.ToInt();
                        if (!adpLeaveTrx.Delete(paraTrx))
                        {
                            ErrMsg = adpLeaveTrx.ErrMsg + "-10312";
                            return false;
                        }
                    }
                    // The new header is written only here, after the status-specific fields have
                    // been added to the same parameter.
                    if (!adpEmpleave.Update(paraEmpLeave))
                    {
                        ErrMsg = adpEmpleave.ErrMsg + "-10319";
                        return false;
                    }
                    paraEmpLeave = null;

                    // If the checked days add up to the original header's Day, the original header
                    // is deleted; otherwise its Day is reduced. Example: an original of 3 days
                    // with 1.5 checked keeps 1.5.
                    if (itmMisc.Day == _dayCalc)
                    {
                        paraEmpLeave = new EmpleaveAdapter.Parameter();
                        paraEmpLeave.Query.EmpNo = itmEmployee.EmpNo;
                        paraEmpLeave.Query.StartDate = itmMisc.StartDate.ToString("yyyy-MM-dd");
                        paraEmpLeave.Query.EndDate = itmMisc.EndDate.ToString("yyyy-MM-dd");
                        paraEmpLeave.Query.Id = itmMisc.ID;
                        if (!adpEmpleave.Delete(paraEmpLeave))
                        {
                            ErrMsg = adpEmpleave.ErrMsg + "-10335";
                            return false;
                        }
                    }
                    else
                    {
                        paraEmpLeave = new EmpleaveAdapter.Parameter();
                        paraEmpLeave.Query.Day = itmMisc.Day - _dayCalc;
                        paraEmpLeave.Query.Id = itmMisc.ID;
                        if (!adpEmpleave.Update(paraEmpLeave))
                        {
                            ErrMsg = adpEmpleave.ErrMsg + "-10347";
                            return false;
                        }
                    }

                    // The days' new status counts in the balance: the year is recalculated as ProcessOtherLeaveHeader does.
                    string _yearS = "", _monthS = "", _firstS = "", _lastS = "";
                    // The conditional picks LeaveRecalculation when SetEntpLvl is set and
                    // CalculateEntitlement otherwise; only _yearS is recalculated here. A failure
                    // of GetYearMonth or of the recalculation appends the same code.
                    if (!GetYearMonth(ref _yearS, ref _monthS, ref _firstS, ref _lastS, itmMisc, itmToken, itmCode, itmEmployee) ||
                        !(itmToken.SetEntpLvl != "" ? LeaveRecalculation(itmToken, itmCode, itmEmployee, _yearS) : CalculateEntitlement(itmToken, itmCode, itmEmployee, _yearS)))
                    {
                        ErrMsg += "-10350";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // As in the header method, an exception replaces ErrMsg rather than appending to
                // it.
                ErrMsg = "error : Process for approve/reject leave detail failed.\\n" + e.Message + "#LeaveHdlr10355";
                return false;
            }

            return true;
        }
    }
}
