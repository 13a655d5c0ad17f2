/*
 * Cancels the checked days of a leave application, provided its approval status permits
 * cancellation. For each checked day that GetCancelFlag lets through, it adds to a running day
 * total and date span. It creates a new leave header once per call and moves that day's
 * transaction under the new header, along with the canceller's approval level. After the loop the
 * new header gets the totals and a status. In the auto-approved path, that header's transactions
 * are deleted and entitlement is recalculated. The original header is then deleted or shortened,
 * and a cancellation email goes out; a failing adapter call returns false with ErrMsg ending in a
 * numeric suffix.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Diagnostics;
using System.Web.UI.HtmlControls;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        #region [ CANCEL LEAVE ]
        public bool ProcessCancelLeaveDetail(LvCodeItem itmCode, EmployeeItem itmEmployee,
            TokenItem itmToken, ConfigItem itmConfig, MiscItem itmMisc, LeavTrxItemList liLeavTrx)
        {
            bool IsDelete = false;

            // Fully Approved applications can always be cancelled; one at an intermediate stage
            // (Recommended, Verified, Endorsed, Finalized) only when the token's CancelPreAppr is
            // "1". Any other status falls to the error branch at the bottom.
            if (itmMisc.Approved == "Approved")
                IsDelete = true;
            else if (itmMisc.Approved == "Recommended" || 
                itmMisc.Approved == "Verified" || 
                itmMisc.Approved == "Endorsed" ||
                itmMisc.Approved == "Finalized")
            {
                if (itmToken.CancelPreAppr == "1")
                    IsDelete = true;
            }

            if (IsDelete)
            {
                // Set once any day is checked, even if that day is later skipped for mail; it
                // alone decides whether the header-level work after the loop runs.
                bool CheckSelected = false;
                bool AdmCancel = false;
                // Together with the leave code's AutoApproved setting, AutoCancel and IsChargeDay
                // pick the immediate-approval path after the loop.
                bool AutoCancel = false;
                bool IsChargeDay = false;
                bool IsSendMail = true;

                string CancelResult = string.Empty;
                // Id of the new header; it stays empty until the first processed day creates it,
                // so the insert and read-back run once per call.
                string EmpleaveAutoId = string.Empty;
                // Keeps the approval level of the last processed day; the header update and the
                // email action both use it.
                string HrRecommend = "0";

                // Start is written only while DbEndDate is still empty (the first processed day)
                // and end on every processed day, so the span follows the list order. Example:
                // days on the 3rd, 4th and 5th give start 3rd and end 5th.
                string DbStartDate = "";
                string DbEndDate = "";
                // Sum of Day over processed days, e.g. 1 + 1 + 0.5 = 2.5; later compared with the
                // original application's Day.
                double TotalDay = 0;

                EmpleaveAdapter.Parameter p = new EmpleaveAdapter.Parameter();
                foreach (LeavTrxItem itmLeavTrx in liLeavTrx)
                {
                    if (itmLeavTrx.Checked)
                    {
                        CheckSelected = true;
                        // Reset per day before GetCancelFlag fills them, so one day's flags never
                        // carry into the next.
                        AdmCancel = false;
                        AutoCancel = false;
                        IsChargeDay = false;
                        IsSendMail = true;

                        GetCancelFlag(itmToken, itmMisc,
                            ref AdmCancel, ref AutoCancel, ref IsChargeDay,
                            ref IsSendMail, ref CancelResult);

                        // Days where GetCancelFlag clears IsSendMail add no days or dates and get
                        // no transaction update.
                        if (IsSendMail)
                        {
                            GetCancelUpdSup(itmCode, itmToken, itmMisc);

                            if (String.IsNullOrEmpty(DbEndDate))
                                DbStartDate = DateUtil.GetAdsDate(itmLeavTrx.Date);

                            DbEndDate = DateUtil.GetAdsDate(itmLeavTrx.Date);
                            TotalDay = TotalDay + itmLeavTrx.Day;

                            if (String.IsNullOrEmpty(EmpleaveAutoId))
                            {
                                p = new EmpleaveAdapter.Parameter();
                                p.Query.Id = itmMisc.ID;
                                p.Query.CustomInsert = "ProcessDetail";
                                // Creates the new header through the ProcessDetail custom insert,
                                // keyed on the original application's ID.
                                if (!adpEmpleave.Insert(p))
                                {
                                    ErrMsg = adpEmpleave.ErrMsg + "-09167";
                                    return false;
                                }
                                p = null;

                                // Reads the new header back: the employee's row in the original
                                // date range matching NotCancelReject, ordered by descending Id so
                                // the highest Id is taken.
                                p = new EmpleaveAdapter.Parameter();
                                p.Field = EmpleaveAdapter.Field.Top1Id;
                                p.Query.EmpNo = itmEmployee.EmpNo;
                                p.Query.StartDate = DateUtil.GetAdsDate(itmMisc.StartDate.ToString());
                                p.Query.EndDate = DateUtil.GetAdsDate(itmMisc.EndDate.ToString());
                                p.Query.Approved = "NotCancelReject";
                                p.OrderBy = EmpleaveAdapter.OrderBy.DescId;

                                DataTable dt = new DataTable();
                                if (!adpEmpleave.Open(ref dt, p))
                                {
                                    ErrMsg = adpEmpleave.ErrMsg + "-09183";
                                    return false;
                                }

                                if (dt.Rows.Count > 0)
                                    EmpleaveAutoId = dt.Rows[0]["AUTOINC"].ToString().Trim();

                                p = null;
                                // The table is only needed for the single AUTOINC value, so it is
                                // released at once.
                                dt.Clear();
                                dt.Dispose();

                                // If no row came back or AUTOINC is not an integer, no Id is
                                // available to link transactions to, so processing stops with an
                                // error naming the original ID.
                                if (Misc.IsInteger(EmpleaveAutoId))
                                {
                                    p = new EmpleaveAdapter.Parameter();
                                    p.Query._Id = "AUTOINC";
                                    p.Query.Id = EmpleaveAutoId.ToInt();
                                    if (!adpEmpleave.Update(p))
                                    {
                                        ErrMsg = adpEmpleave.ErrMsg + "-09203";
                                        return false;
                                    }
                                    p = null;
                                }
                                else
                                {
                                    ErrMsg = "error : Process cancel leave detail. " +
                                        "Failed to get ID (" + itmMisc.ID + ").#LeaveHdlr09211";
                                    return false;
                                }
                            }

                            // Moves this day's transaction (matched by its own AutoInc) under the
                            // new header Id, with HrRecommend starting at "0".
                            LeaveTrxAdapter.Parameter p2 = new LeaveTrxAdapter.Parameter();
                            p2.Query.Id = EmpleaveAutoId.ToInt();
                            p2.Query.AutoInc = itmLeavTrx.Id;
                            p2.Query.HrRecommend = "0";

                            // Checked from the highest level down: level k is chosen when
                            // supervisor slot k is filled and the canceller is slot k-1, or has
                            // slot k-1 in the comma list EmpSupGrp. Example: slots 0 and 1 filled,
                            // slot 2 empty, canceller equals slot 0 gives "1". If nothing matches,
                            // it stays "0".
                            if (itmMisc.SupList[0, 4] != "" && 
                                (itmMisc.SupList[0, 3] == itmToken.EmpNo ||
                                Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 3], ',')))
                                p2.Query.HrRecommend = "4";
                            else if (itmMisc.SupList[0, 3] != "" && 
                                (itmMisc.SupList[0, 2] == itmToken.EmpNo ||
                                Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 2], ',')))
                                p2.Query.HrRecommend = "3";
                            else if (itmMisc.SupList[0, 2] != "" && 
                                (itmMisc.SupList[0, 1] == itmToken.EmpNo ||
                                Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 1], ',')))
                                p2.Query.HrRecommend = "2";
                            else if (itmMisc.SupList[0, 1] != "" && 
                                (itmMisc.SupList[0, 0] == itmToken.EmpNo ||
                                Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 0], ',')))
                                p2.Query.HrRecommend = "1";

                            // Overwritten per day, so after the loop it holds the last processed
                            // day's level.
                            HrRecommend = p2.Query.HrRecommend;
                            if (!adpLeaveTrx.Update(p2))
                            {
                                ErrMsg = adpLeaveTrx.ErrMsg + "-09239";
                                return false;
                            }
                        }
                    }
                }

                if (CheckSelected)
                {
                    p = new EmpleaveAdapter.Parameter();

                    // Supervisor codes and Stin fields from the next stage up are set to EMPTY.
                    // Cancel1stLvl "1" and Recommended both clear levels 2 to 5, Verified clears 3
                    // to 5, Endorsed 4 and 5, and Finalized only 5; Approved clears none.
                    if (itmToken.Cancel1stLvl == "1")
                    {
                        p.Query.SupervisorCode2 = "EMPTY";
                        p.Query.SupervisorCode3 = "EMPTY";
                        p.Query.SupervisorCode4 = "EMPTY";
                        p.Query.SupervisorCode5 = "EMPTY";
                        p.Query.Stin2 = "EMPTY";
                        p.Query.Stin3 = "EMPTY";
                        p.Query.Stin4 = "EMPTY";
                        p.Query.Stin5 = "EMPTY";
                    }
                    else if (itmMisc.Approved == "Recommended")
                    {
                        p.Query.SupervisorCode2 = "EMPTY";
                        p.Query.SupervisorCode3 = "EMPTY";
                        p.Query.SupervisorCode4 = "EMPTY";
                        p.Query.SupervisorCode5 = "EMPTY";
                        p.Query.Stin2 = "EMPTY";
                        p.Query.Stin3 = "EMPTY";
                        p.Query.Stin4 = "EMPTY";
                        p.Query.Stin5 = "EMPTY";
                    }
                    else if (itmMisc.Approved == "Verified")
                    {
                        p.Query.SupervisorCode3 = "EMPTY";
                        p.Query.SupervisorCode4 = "EMPTY";
                        p.Query.SupervisorCode5 = "EMPTY";
                        p.Query.Stin3 = "EMPTY";
                        p.Query.Stin4 = "EMPTY";
                        p.Query.Stin5 = "EMPTY";
                    }
                    else if (itmMisc.Approved == "Endorsed")
                    {
                        p.Query.SupervisorCode4 = "EMPTY";
                        p.Query.SupervisorCode5 = "EMPTY";
                        p.Query.Stin4 = "EMPTY";
                        p.Query.Stin5 = "EMPTY";
                    }
                    else if (itmMisc.Approved == "Finalized")
                    {
                        p.Query.SupervisorCode5 = "EMPTY";
                        p.Query.Stin5 = "EMPTY";
                    }

                    // The new header takes the collected totals and span, with status Y and
                    // CancelFlag "0" unless the auto path below replaces them.
                    p.Query.Day = TotalDay;
                    p.Query.StartDate = DbStartDate;
                    p.Query.EndDate = DbEndDate;
                    p.Query.Approved = "Y";
                    p.Query.CancelFlag = "0";
                    p.Query.HrRecommend = HrRecommend;
                    p.Query.Id = EmpleaveAutoId.ToInt();
                    p.Query.ModifiedDate = DateTime.Now.ToString("yyyy-MM-dd");

                    if (!String.IsNullOrEmpty(itmMisc.Reason))
                        p.Query.Remarks = itmMisc.Reason;

                    // Immediate approval: status Z and HrRecommend "-1", which the Action mapping
                    // below turns into "Approved".
                    if (itmCode.AutoApproved == "1" | AutoCancel | IsChargeDay)
                    {
                        HrRecommend = "-1";
                        p.Query.Approved = "Z";
                        p.Query.CancelFlag = "Empty";
                        p.Query.HrRecommend = HrRecommend;

                        // Delete record in lvTrx.
                        LeaveTrxAdapter.Parameter p3 = new LeaveTrxAdapter.Parameter();
                        p3.Query.Id = EmpleaveAutoId.ToInt();
                        if (!adpLeaveTrx.Delete(p3))
                        {
                            ErrMsg = adpLeaveTrx.ErrMsg + "-09318";
                            return false;
                        }
                        p3 = null;

                        string CalYear = "";
                        string CalMonth = "";
                        string SyrStartMonth = "";
                        string SyrEndMonth = "";

                        // Yields the calendar year that the entitlement and OIL recalculations
                        // below are run for.
                        if (!GetYearMonth(ref CalYear, ref CalMonth, ref SyrStartMonth, ref SyrEndMonth,
                            itmMisc, itmToken, itmCode, itmEmployee))
                        {
                            ErrMsg = ErrMsg + "-09331";
                            return false;
                        }

                        // A non-empty SetEntpLvl routes recalculation through LeaveRecalculation;
                        // otherwise CalculateEntitlement is used.
                        if (itmToken.SetEntpLvl != "")
                        {
                            if (!LeaveRecalculation(itmToken, itmCode, itmEmployee, CalYear))
                            {
                                ErrMsg = ErrMsg + "-09339";
                                return false;
                            }
                        }
                        else
                        {
                            if (!CalculateEntitlement(itmToken, itmCode, itmEmployee, CalYear))
                            {
                                ErrMsg = "-09347";
                                return false;
                            }
                        }

	                    // Since && binds tighter than ||, this reads (OIL and RO codes set and
	                    // this code is the RO code) or (OIL codes set and this code is in the
	                    // comma-separated OIL list).
	                    if (itmToken.OILLvCode != "" &&
                            itmToken.ROLvCode != "" &&
                            itmCode.Code == itmToken.ROLvCode ||
                            itmToken.OILLvCode != "" &&
                            Str.Contains(itmToken.OILLvCode, itmCode.Code, ','))
	                    {
		                    if (!CalculateOIL(itmToken, itmCode, itmEmployee, CalYear))
		                    {
			                    ErrMsg = ErrMsg + "-09357";
			                    return false;
		                    }
	                    }
                    }

                    // The new header is written only after any transaction delete and
                    // recalculation have succeeded, so a failure there leaves it in its inserted
                    // state.
                    if (!adpEmpleave.Update(p))
                    {
                        ErrMsg = adpEmpleave.ErrMsg + "-09365";
                        return false;
                    }
                    p = null;

                    // Cancelling every day removes the original application (matched by ID,
                    // employee and dates); otherwise its Day is reduced by the cancelled total.
                    // Example: 3 days with 1 cancelled leaves 2.
                    if (itmMisc.Day == TotalDay)
                    {
                        p = new EmpleaveAdapter.Parameter();
                        p.Query.Id = itmMisc.ID;
                        p.Query.EmpNo = itmEmployee.EmpNo;
                        p.Query.StartDate = DateUtil.GetAdsDate(itmMisc.StartDate.ToString());
                        p.Query.EndDate = DateUtil.GetAdsDate(itmMisc.EndDate.ToString());
                        if (!adpEmpleave.Delete(p))
                        {
                            ErrMsg = adpEmpleave.ErrMsg + "-09381";
                            return false;
                        }
                        p = null;
                    }
                    else
                    {
                        p = new EmpleaveAdapter.Parameter();
                        p.Query.Day = itmMisc.Day - TotalDay;
                        p.Query.Id = itmMisc.ID;
                        if (!adpEmpleave.Update(p))
                        {
                            ErrMsg = adpEmpleave.ErrMsg + "-09395";
                            return false;
                        }
                    }

                    string Action = string.Empty;
                    // Maps the final level to the email action: 1 to 4 give Recommended, Verified,
                    // Endorsed or Finalized, "-1" gives Approved, and "0" gives Pending.
                    if (HrRecommend == "1") Action = "Recommended";
                    else if (HrRecommend == "2") Action = "Verified";
                    else if (HrRecommend == "3") Action = "Endorsed";
                    else if (HrRecommend == "4") Action = "Finalized";
                    else if (HrRecommend == "-1") Action = "Approved";
                    else Action = "Pending";

                    // The email describes the new header, not the original, and is flagged as a
                    // cancellation rather than a withdrawal.
                    MiscItem itMisc = new MiscItem();
                    itMisc.ID = EmpleaveAutoId.ToInt();
                    itMisc.Action = Action;
                    itMisc.Page = "View Leave";
                    itMisc.ApplPhysicalPath = itmMisc.ApplPhysicalPath;
                    itMisc.Cancel = true;
                    itMisc.Withdraw = false;
                    if (!SendEmail(itmToken, itmConfig, itMisc))
                    {
                        ErrMsg = ErrMsg + "-09425";
                        return false;
                    }
                }
            }
            else
            {
                // Reached when the status check at the top fails; no rows have been touched at
                // this point.
                ErrMsg = "Cancellation is only for approved leave.\\n #LeaveHdlr09432";
                return false;
            }

            return true;
        }
        #endregion
    }
}
