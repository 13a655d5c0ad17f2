/*
 * Records who approved or recommended a leave record, checks that a record has not already been
 * processed by someone else, decides whether a cancellation may go ahead and who must approve it,
 * and spreads a yearly entitlement across twelve month slots. Failures are reported by returning
 * false and setting the page's shared ErrMsg, and callers add their own numeric suffix as the
 * failure passes up. The entitlement helpers form one chain. GetYearlyEnt or GetYearlyEntCalMethod
 * splits the twelve months into runs of equal allocation. CalculateCurrentEnt or
 * CalculateCurrentEntCalMethod spreads each run with cent-level corrections, and CalculateTotalEnt
 * builds the running totals. EnterpriseCalculateEntitlement loads an employee and their leave
 * codes, then recalculates each code through a reflected adapter call or through
 * CalculateEntitlement.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DataUtil;

/* For smart add function */
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Data;

using System.Web.Security;
using Lorrerex.WebUtil;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Writes the current user's employee number into one approver column of the leave record
        /// identified by itmMisc.ID. The column is chosen from the approval stage in _Approved. The
        /// method returns false only when the adapter update fails.
        /// </summary>
        public bool SetApprover(Lorrerex.Engine.Leave.Class.MiscItem itmMisc, Lorrerex.Engine.Leave.Class.TokenItem itmToken)
        {
            // A record whose stage is "X" with CancelFlag "0" is left untouched, and the method
            // reports success without any database call.
            if (itmMisc._Approved == "X" && itmMisc.CancelFlag == "0")
            {
            }
            else
            {
                EmpleaveAdapter.Parameter p = new EmpleaveAdapter.Parameter();
                p.Query.Id = itmMisc.ID;
                // Stages "1" to "4" map straight to Approver1 to Approver4. These tests come
                // first, so a record at one of these stages never reaches the cancel branch, even
                // when it has a CancelFlag.
                if (itmMisc._Approved == "1")
                    p.Query.Approver1 = itmToken.EmpNo;
                else if (itmMisc._Approved == "2")
                    p.Query.Approver2 = itmToken.EmpNo;
                else if (itmMisc._Approved == "3")
                    p.Query.Approver3 = itmToken.EmpNo;
                else if (itmMisc._Approved == "4")
                    p.Query.Approver4 = itmToken.EmpNo;
                else if (itmMisc._Approved == "Y" || !String.IsNullOrEmpty(itmMisc.CancelFlag))
                {
                    // For stage "Y" or any cancellation, the user is stored against the highest
                    // filled supervisor level in row 0 of SupList. If the first level is empty,
                    // Approver1 is used. For example, row 0 of {"A","B","","",""} fills Approver2,
                    // because column 1 is the last non-empty one.
                    if (itmMisc.SupList[0, 0] == "")
                        p.Query.Approver1 = itmToken.EmpNo;
                    else if (itmMisc.SupList[0, 4] != "")
                        p.Query.Approver5 = itmToken.EmpNo;
                    else if (itmMisc.SupList[0, 3] != "")
                        p.Query.Approver4 = itmToken.EmpNo;
                    else if (itmMisc.SupList[0, 2] != "")
                        p.Query.Approver3 = itmToken.EmpNo;
                    else if (itmMisc.SupList[0, 1] != "")
                        p.Query.Approver2 = itmToken.EmpNo;
                    else
                        p.Query.Approver1 = itmToken.EmpNo;
                }

                // If none of the stage branches matched, the update is still sent, with only Id
                // assigned and no approver field set.
                if (!adpEmpleave.Update(p))
                {
                    ErrMsg = adpEmpleave.ErrMsg + "-11295";
                    return false;
                }

                p = null;
            }

            return true;
        }

        /// <summary>
        /// Builds a hint about the attachment size limit and the allowed extensions into
        /// sAttachInfo. An exception, for example an AttachSize that is not numeric, clears
        /// sAttachInfo and returns false.
        /// </summary>
        public bool GetAttachInfoMessage(Lorrerex.Engine.Leave.Class.TokenItem itmToken, ref string sAttachInfo)
        {
            try
            {
                if (itmToken.AttachSize != "")
                {
                    // AttachSize is divided once by 1024 and shown as KB, rounded to two places.
                    double iTemp = System.Convert.ToDouble(itmToken.AttachSize);
                    iTemp = iTemp / 1024;
                    iTemp = System.Math.Round(iTemp, 2);
                    sAttachInfo = " Max file size : " + iTemp.ToString() + " KB. ";

                    // Each larger unit divides the value already reduced by the step before, so
                    // the tests cascade. For example, "2097152" gives 2048 KB. Because 2048 is at
                    // least 1024, it becomes 2 MB, and the GB test then sees 2 and does nothing.
                    if (iTemp >= 1024)
                    {
                        iTemp = iTemp / 1024;
                        iTemp = System.Math.Round(iTemp, 3);
                        sAttachInfo = " Max file size : " + iTemp.ToString() + " MB. ";
                    }

                    if (iTemp >= 1024)
                    {
                        iTemp = iTemp / 1024;
                        iTemp = System.Math.Round(iTemp, 3);
                        sAttachInfo = " Max file size : " + iTemp.ToString() + " GB. ";
                    }
                }
                // The extension list is appended to whatever sAttachInfo holds. When AttachSize is
                // empty, the caller's incoming text is kept and extended, not replaced.
                if (itmToken.AttachInfo != "")
                {
                    sAttachInfo = sAttachInfo + "File extension allowed : " + itmToken.AttachInfo + " ";
                }
            }
            catch (Exception e)
            {
                sAttachInfo = "";
                ErrMsg = "error : Get attach info message." + "\\n" + e.Message + "#LeaveHdlr11339";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adjusts a leave code item in place for the current user and employee. AutoApproved is
        /// set to "1" for an administrator acting on someone's behalf, or for a system-admin user
        /// with auto approval. It is never cleared here. AdvOn is zeroed when the token's
        /// AdvMapValue is set and differs from the employee's AdvMapField.
        /// </summary>
        public void MaximizeCodeItem(Lorrerex.Engine.Leave.Class.EmployeeItem itmEmployee, Class.TokenItem itmToken, ref Lorrerex.Engine.Leave.Class.LvCodeItem itmCode)
        {
            /* If user is the administrator and admin change application behalf, do auto approve */
            if ((itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR"
                    || itmToken.IsProfileAdmin == "1") && itmToken.AdmAppBehalf == "1")
                itmCode.AutoApproved = "1";
            else if (itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1" && itmToken.SaAutoAppr == "1")
                itmCode.AutoApproved = "1";

            /* Set advanced on as 0 when advanced on no same with Demo leave type */
            if (itmToken.AdvMapValue != "" && itmCode.AdvOn != 0)
                if (itmToken.AdvMapValue != itmEmployee.AdvMapField)
                    itmCode.AdvOn = 0;

            // Full_Half holds seven characters, one per weekday starting with Monday, as read by
            // GetFullHalf. An empty value defaults to all "F" so that the Substring calls there do
            // not fail.
            if (itmCode.Full_Half == "")
                itmCode.Full_Half = "FFFFFFF";
        }

        /// <summary>
        /// Re-reads the leave record by Id together with the HrRecommend, CancelFlag and approval
        /// state this caller last saw. It returns false when the database no longer matches, which
        /// means another supervisor acted first.
        /// </summary>
        public bool CheckToAvoidDoubleProcess(Lorrerex.Engine.Leave.Class.MiscItem itmMisc)
        {
            // Any exception inside is caught and the method then returns true, so only an adapter
            // failure or an empty result blocks processing.
            try
            {
                Lorrerex.Engine.Leave.Adapter.EmpleaveAdapter.Parameter p = new Lorrerex.Engine.Leave.Adapter.EmpleaveAdapter.Parameter();
                p.Query.Id = itmMisc.ID;
                // Empty values are sent as the literal text "NULL" instead of being left unset, so
                // the query still filters on those three columns.
                if (string.IsNullOrEmpty(itmMisc.HrRecommend)) p.Query.HrRecommend = "NULL"; else p.Query.HrRecommend = itmMisc.HrRecommend;
                if (string.IsNullOrEmpty(itmMisc.CancelFlag)) p.Query.CancelFlag = "NULL"; else p.Query.CancelFlag = itmMisc.CancelFlag;
                if (string.IsNullOrEmpty(itmMisc._Approved_)) p.Query.Approved = "NULL"; else p.Query.Approved = itmMisc._Approved_;

                DataTable tblTemp = new DataTable();
                if (!adpEmpleave.Open(ref tblTemp, p))
                {
                    ErrMsg = adpEmpleave.ErrMsg + "-11389";
                    return false;
                }

                // No matching row means the stored state has moved on since this caller read it.
                if (tblTemp.Rows.Count == 0)
                {
                    ErrMsg = "This leave has been processed by other Supervisor." + "\\n #LeaveHdlr11395"; //This leave has been processed by other supervisor.
                    return false;
                }
                p = null;
                tblTemp.Clear(); tblTemp.Dispose();
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Returns the child age limit for a leave code. The code's own ChildYear is used when it
        /// is positive, otherwise the token's setting, otherwise 7. The starting value of 99 is
        /// always overwritten.
        /// </summary>
        public int GetChildMaxYear(Lorrerex.Engine.Leave.Class.TokenItem itmToken, ref Class.LvCodeItem itmCode)
        {
            int iMaxYear = 99;
            if (itmCode.ChildYear > 0)
                iMaxYear = itmCode.ChildYear;
            else
            {
                /* Get company having ChildYear value ( 7 or 12 ) */
                if (itmToken.ChildYear != "")
                    iMaxYear = System.Convert.ToInt16(itmToken.ChildYear);
                else
                    iMaxYear = 7;

                // The chosen value is written back through the ref parameter, so later calls with
                // the same item take the first branch directly.
                itmCode.ChildYear = iMaxYear;
            }

            return iMaxYear;
        }

        /// <summary>
        /// Returns the full/half-day character for a date. The date's weekday picks one character
        /// from a seven-character pattern.
        /// </summary>
        public string GetFullHalf(Lorrerex.Engine.Leave.Class.TokenItem itmToken, string sFullHalf, DateTime dDate)
        {
            /* Set check full half day */
            string sTemp = "";
            // Monday reads index 0 and Sunday reads index 6, so sFullHalf must hold at least seven
            // characters. For example, "FFFFFHH" gives "F" for a Wednesday and "H" for a Saturday.
            if (dDate.DayOfWeek.ToString() == "Monday") sTemp = sFullHalf.Substring(0, 1);
            else if (dDate.DayOfWeek.ToString() == "Tuesday") sTemp = sFullHalf.Substring(1, 1);
            else if (dDate.DayOfWeek.ToString() == "Wednesday") sTemp = sFullHalf.Substring(2, 1);
            else if (dDate.DayOfWeek.ToString() == "Thursday") sTemp = sFullHalf.Substring(3, 1);
            else if (dDate.DayOfWeek.ToString() == "Friday") sTemp = sFullHalf.Substring(4, 1);
            else if (dDate.DayOfWeek.ToString() == "Saturday") sTemp = sFullHalf.Substring(5, 1);
            else if (dDate.DayOfWeek.ToString() == "Sunday") sTemp = sFullHalf.Substring(6, 1);
            // A date listed in the comma-separated PHFullHalf, written as dd/MM/yyyy, overrides
            // the weekday pattern with "W".
            if (Str.Contains(itmToken.PHFullHalf, dDate.ToString("dd/MM/yyyy"), ',')) sTemp = "W";

            return sTemp;
        }

        /// <summary>
        /// When CancelUpdSup is "1", refreshes all five supervisor codes and the matching Stin
        /// values on the leave record before a cancellation. Leave codes and users that approve
        /// themselves are skipped.
        /// </summary>
        private bool GetCancelUpdSup(Lorrerex.Engine.Leave.Class.LvCodeItem itmCode, Lorrerex.Engine.Leave.Class.TokenItem itmToken, Lorrerex.Engine.Leave.Class.MiscItem itmMisc)
        {
            if (itmToken.CancelUpdSup == "1")
            {
                // Self-approving cases keep the stored supervisors, and the method returns true
                // without an update.
                if (itmCode.AllowCode == "1" || itmCode.cdoon == 1 || itmToken.SelfDefSup == "1" ||
                    itmToken.CDOfficer == "1") // Self Approve
                {
                }
                else
                {
                    string[,] sTempSup = null;

                    Lorrerex.Engine.Leave.Class.MiscItem itmTemp = new Lorrerex.Engine.Leave.Class.MiscItem();
                    itmTemp.LeaveCode = itmCode.Code;
                    itmTemp.Page = "LeaveView";
                    // Looks up the supervisors for this leave code as the "LeaveView" page would.
                    // On failure, ErrMsg already holds GetSupervisor's message and only a suffix
                    // is added here.
                    if (!GetSupervisor(itmToken, itmTemp, out sTempSup))
                    {
                        ErrMsg = ErrMsg + "-11428";
                        return false;
                    }
                    itmTemp = null;

                    EmpleaveAdapter.Parameter p = new EmpleaveAdapter.Parameter();
                    p.Query.ModifiedDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    // sTempSup must have at least two rows and five columns. Row 0 holds the
                    // supervisor codes and row 1 holds the Stin values for levels 1 to 5.
                    p.Query.SupervisorCode = sTempSup[0, 0];
                    p.Query.SupervisorCode2 = sTempSup[0, 1];
                    p.Query.SupervisorCode3 = sTempSup[0, 2];
                    p.Query.SupervisorCode4 = sTempSup[0, 3];
                    p.Query.SupervisorCode5 = sTempSup[0, 4];
                    p.Query.Stin = sTempSup[1, 0];
                    p.Query.Stin2 = sTempSup[1, 1];
                    p.Query.Stin3 = sTempSup[1, 2];
                    p.Query.Stin4 = sTempSup[1, 3];
                    p.Query.Stin5 = sTempSup[1, 4];
                    p.Query.Id = itmMisc.ID;
                    if (!adpEmpleave.Update(p))
                    {
                        ErrMsg = adpEmpleave.ErrMsg + "-11450";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a cancellation may proceed and, if so, whether it needs approval, is
        /// self-approved, or is done by an admin or system-admin user. The ref flags are only ever
        /// set one way here, either cleared or raised, so their defaults come from the caller.
        /// Failed items are appended to sMsgCancelFailed so one message can cover several leaves.
        /// </summary>
        private void GetCancelFlag(Class.TokenItem itmToken, Class.MiscItem itmMisc,
            ref bool bApprovalRequired, ref bool bSelfApproval, ref bool bCancelByAdminOrSA, 
            ref bool bProceedCancel, ref string sMsgCancelFailed)
        {
            /* Get cancellation date according to check leave current date */
            DateTime CutOffDate = System.DateTime.Now.Date;
            DateTime MonthFirstDate = System.DateTime.Now.Date;
            // ChckCancelLv is a "day/month/year" rule for the cutoff date, starting from today.
            // MonthFirstDate is moved to the first of the current month only when a rule exists,
            // and it is only read when one does.
            if (itmToken.ChckCancelLv != "")
            {
                int iDay = System.DateTime.Now.Day;
                int iMonth = System.DateTime.Now.Month;
                int iYear = System.DateTime.Now.Year;
                MonthFirstDate = new DateTime(iYear, iMonth, 1);

                string[] sArrChckCancelLv = itmToken.ChckCancelLv.Split(new Char[] { '/' });
                // The rule is only applied when it splits into exactly three parts. Each part is
                // handled left to right, and a blank or "*" part leaves its component unchanged.
                if (sArrChckCancelLv.Length == 3)
                {
                    for (int iArr = 0; iArr < sArrChckCancelLv.Length; iArr++)
                    {
                        if (sArrChckCancelLv[iArr].Trim() != "" && sArrChckCancelLv[iArr].Trim() != "*")
                        {
                            if (sArrChckCancelLv[iArr].Contains("+") || sArrChckCancelLv[iArr].Contains("-"))
                            {
                                // Only "+" is stripped, so a leading "-" stays and parses as a
                                // negative offset.
                                sArrChckCancelLv[iArr] = sArrChckCancelLv[iArr].Replace("+", "");
                                if (Lorrerex.DataUtil.Misc.IsDouble(sArrChckCancelLv[iArr].Trim()))
                                {
                                    if (iArr == 0) // Day
                                    {
                                        CutOffDate = CutOffDate.AddDays(Convert.ToDouble(sArrChckCancelLv[iArr].Trim()));
                                        iDay = CutOffDate.Day;
                                        iMonth = CutOffDate.Month;
                                        iYear = CutOffDate.Year;
                                    }
                                    else if (iArr == 1) // Month
                                    {
                                        CutOffDate = CutOffDate.AddMonths(Convert.ToInt32(sArrChckCancelLv[iArr].Trim()));
                                        iDay = CutOffDate.Day;
                                        iMonth = CutOffDate.Month;
                                        iYear = CutOffDate.Year;
                                    }
                                    else if (iArr == 2) // Year
                                    {
                                        CutOffDate = CutOffDate.AddYears(Convert.ToInt32(sArrChckCancelLv[iArr].Trim()));
                                        iDay = CutOffDate.Day;
                                        iMonth = CutOffDate.Month;
                                        iYear = CutOffDate.Year;
                                    }
                                }
                            }
                            else if (Lorrerex.DataUtil.Misc.IsInteger(sArrChckCancelLv[iArr].Trim()))
                            {
                                if (iArr == 0) // Day
                                    iDay = Convert.ToInt32(sArrChckCancelLv[iArr].Trim());
                                else if (iArr == 1) // Month
                                    iMonth = Convert.ToInt32(sArrChckCancelLv[iArr].Trim());
                                else if (iArr == 2) // Year
                                    iYear = Convert.ToInt32(sArrChckCancelLv[iArr].Trim());

                                // This reads the day part even when the month or year part is
                                // being processed. A day part that is not an integer, such as an
                                // offset, is skipped here.
                                if (Lorrerex.DataUtil.Misc.IsInteger(sArrChckCancelLv[0].Trim()) && Convert.ToInt32(sArrChckCancelLv[0].Trim()) >= 31)
                                    iDay = 31;
                                // The day is clamped to the month's length so the DateTime
                                // constructor cannot throw. A day part of 31 or more becomes the
                                // month's last day. Any year divisible by 4 is treated as a leap
                                // year here.
                                if (iMonth == 4 || iMonth == 6 || iMonth == 9 || iMonth == 11)
                                {
                                    if (iDay > 30)
                                        iDay = 30;
                                }
                                else if (iMonth == 2)
                                {
                                    if (iYear % 4 == 0)
                                    {
                                        if (iDay > 29)
                                            iDay = 29;
                                    }
                                    else
                                    {
                                        if (iDay > 28)
                                            iDay = 28;
                                    }
                                }

                                CutOffDate = new DateTime(iYear, iMonth, iDay);
                            }
                        }
                    }
                }
            }

            // Limits are only checked for leaves without a CAnnuID whose status is one of the five
            // approved-type states. Other leaves leave all flags untouched.
            if (String.IsNullOrEmpty(itmMisc.CAnnuID))
            {
                if (itmMisc.Approved == "Approved" || itmMisc.Approved == "Recommended" || itmMisc.Approved == "Verified" ||
                    itmMisc.Approved == "Endorsed" || itmMisc.Approved == "Finalized")
                {
                    if (itmToken.ChckCancelLv != "")
                    {
                        // In this mode, && binds tighter than ||. Cancellation is blocked when
                        // today is past the cutoff and the leave starts on or before it, or
                        // whenever the leave starts before the first of the current month.
                        if (itmToken.CutOffCnclLv == "1")
                        {
                            /* If you are in middle of month and need to cancel leave, but checkdate setting not allow to cancel ex: 05/04/2012. 
                             * But check cancel level allow you to cancel on 05/04/2012 = 31/3/2012 and before */

                            /* Update - @18 May 2012 - Able to cancel 
                             *  case : now date at 18 May
                             *  check cancel lv = 15/[]/[] 
                             *  means : from 1/5/2012 till 15/5/2012 will not allow cancel
                             */
                            if (System.DateTime.Now.Date > CutOffDate
                                && itmMisc.StartDate <= CutOffDate || itmMisc.StartDate < MonthFirstDate)
                                bProceedCancel = false;
                        }
                        else
                        {
                            // Without the cutoff mode, any leave starting on or before the cutoff
                            // date is blocked.
                            if (itmMisc.StartDate <= CutOffDate)
                                bProceedCancel = false;
                        }

                        // The "\\n" sequences place a literal backslash-n in the text, as in the
                        // other error messages here.
                        if (!bProceedCancel)
                        {
                            if (sMsgCancelFailed.Trim() == "")
                            {
                                sMsgCancelFailed = "You are not allowed to cancel : ";
                            }

                            sMsgCancelFailed = sMsgCancelFailed + "\\n- " + itmMisc.LeaveCode +
                                               " leave on " + itmMisc.StartDate.ToString("MM-dd-yyyy") + " - " +
                                               itmMisc.EndDate.ToString("MM-dd-yyyy") + " ";
                        }
                    }

                    // Admin checks come first, then system-admin users with auto approval. Only
                    // users who are neither go through the supervisor checks.
                    if (bProceedCancel)
                    {
                        if (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" ||
                            itmToken.IsProfileAdmin == "1")
                            bCancelByAdminOrSA = true;
                        else if (itmToken.ELeaveAccess == "sa" && itmToken.IsSA == "1" && itmToken.SaAutoAppr == "1")
                            bCancelByAdminOrSA = true;
                        else if (!String.IsNullOrEmpty(itmMisc.SupList[0, 0]))
                        {
                            bApprovalRequired = true;
                            if (itmMisc.SupList[0, 0] == itmToken.EmpNo)
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }

                            // Both flags are reset here, so the result depends only on the chain
                            // below. The user approves their own cancellation only when they are,
                            // or belong through the comma list EmpSupGrp to, the highest filled
                            // supervisor level. For example, with row 0 of {"A","B","","",""},
                            // user "B" gets self approval and user "A" still needs approval.
                            bApprovalRequired = true;
                            bSelfApproval = false;

                            /* use for supervisor group - special case */
                            if (itmMisc.SupList[0, 4] == itmToken.EmpNo ||
                                Lorrerex.DataUtil.Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 4], ','))
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                            else if (itmMisc.SupList[0, 4] == "" &&
                                    (itmMisc.SupList[0, 3] == itmToken.EmpNo ||
                                     Lorrerex.DataUtil.Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 3], ',')))
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                            else if (itmMisc.SupList[0, 4] == "" && itmMisc.SupList[0, 3] == "" &&
                                    (itmMisc.SupList[0, 2] == itmToken.EmpNo ||
                                     Lorrerex.DataUtil.Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 2], ',')))
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                            else if (itmMisc.SupList[0, 4] == "" && itmMisc.SupList[0, 3] == "" && itmMisc.SupList[0, 2] == "" &&
                                    (itmMisc.SupList[0, 1] == itmToken.EmpNo ||
                                     Lorrerex.DataUtil.Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 1], ',')))
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                            else if (itmMisc.SupList[0, 4] == "" && itmMisc.SupList[0, 3] == "" && itmMisc.SupList[0, 2] == "" && itmMisc.SupList[0, 1] == "" &&
                                    (itmMisc.SupList[0, 0] == itmToken.EmpNo ||
                                     Lorrerex.DataUtil.Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 0], ',')))
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                        }
                        else if (itmToken.CancelUpdSup == "1") // Directly update supervisor if supervisor update is set 1
                            bApprovalRequired = true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces original with a new rows × cols array and copies the old elements in flat
        /// row-major order. Existing cells keep their positions only when cols equals the old
        /// column count, new cells are null, and a smaller total size throws.
        /// </summary>
        private void ResizeArray(ref string[,] original, int cols, int rows)
        {
            string[,] temp = new string[rows, cols];
            Array.Copy(original, temp, original.Length);
            original = temp;
        }

        /// <summary>
        /// Returns the two-digit month number within the employee's service year, counted from the
        /// hire month as month 1. It expects the leave month to be no earlier than the hire month.
        /// </summary>
        private string GetAnnMonth(int iLeaveYear, int iLeaveMonth, int iHiredDateYear, int iHiredDateMonth)
        {
            int iDiffMonth = (iLeaveYear * 12 + iLeaveMonth) - (iHiredDateYear * 12 + iHiredDateMonth) + 1;

            // For example, hire month 3 and leave month 2 of the next year give 12, so "12". Leave
            // month 3 of the next year gives 13, which wraps to "01". An exact multiple such as 24
            // gives 0, which becomes 12.
            if (iDiffMonth > 12)
                iDiffMonth = iDiffMonth % 12;
            if (iDiffMonth == 0)
                iDiffMonth = 12;

            if (iDiffMonth > 9)
                return iDiffMonth.ToString();
            else
                return "0" + iDiffMonth.ToString();
        }

        /// <summary>
        /// Returns the calendar year in which the current service year began. A January hire, or a
        /// leave in the hire year, uses the leave year.
        /// </summary>
        private string GetAnnYear(int iLeaveYear, int iLeaveMonth, int iHiredDateYear, int iHiredDateMonth)
        {
            if (iHiredDateYear == iLeaveYear) //within one year
                return iLeaveYear.ToString();
            else
            {
                if (iHiredDateMonth == 1) //1st January
                    return iLeaveYear.ToString();
                else
                {
                    // A hire month later than the leave month means the service year started last
                    // year. For example, hire month 7 and leave month 3 give the previous year.
                    if (iHiredDateMonth > iLeaveMonth) //less 1 year
                        return System.Convert.ToString(iLeaveYear - 1);
                    else //normal
                        return iLeaveYear.ToString();
                }
            }
        }

        /// <summary>
        /// Replaces the allocation of every month with a non-zero portion by the average allocation
        /// of those months. Months with a zero portion keep their values. Both arrays need twelve
        /// entries.
        /// </summary>
        private bool SetAverageEnt(ref double[] dAllocateEnt, double[] dPortion)
        {
            try
            {
                int iCounter = 0;
                double dAllocateEntTemp = 0;

                for (int i = 0; i < 12; i++)
                {
                    if (dPortion[i] != 0)
                    {
                        dAllocateEntTemp = dAllocateEntTemp + dAllocateEnt[i];
                        iCounter = iCounter + 1;
                    }
                }

                // For example, allocations of 12, 12 and 15 on the three months with portions all
                // become 13.
                dAllocateEntTemp = System.Math.Round(dAllocateEntTemp / iCounter, 2);

                for (int i = 0; i < 12; i++)
                {
                    if (dPortion[i] != 0)
                        dAllocateEnt[i] = dAllocateEntTemp;
                }
                return true;
            }
            catch (Exception e)
            {
                ErrMsg = "error : Set average entitlement failed." + "\\n" + e.Message + ".#LeaveHdlr11728";
                return false;
            }
        }

        /// <summary>
        /// Maps a mail category and index to a template file name. Only "LeaveMail" with an index
        /// of "" or "1" to "19" matches. Anything else, including a padded index such as "01",
        /// returns an empty string.
        /// </summary>
        private string GetFileMailTemplate(string sCat, string sIndex)
        {
            if (sCat == "LeaveMail")
            {
                if (sIndex == "") return "LeaveMail.html";
                if (sIndex == "1") return "LeaveMail001.html";
                if (sIndex == "2") return "LeaveMail002.html";
                if (sIndex == "3") return "LeaveMail003.html";
                if (sIndex == "4") return "LeaveMail004.html";
                if (sIndex == "5") return "LeaveMail005.html";
                if (sIndex == "6") return "LeaveMail006.html";
                if (sIndex == "7") return "LeaveMail007.html";
                if (sIndex == "8") return "LeaveMail008.html";
                if (sIndex == "9") return "LeaveMail009.html";
                if (sIndex == "10") return "LeaveMail010.html";
                if (sIndex == "11") return "LeaveMail011.html";
                if (sIndex == "12") return "LeaveMail012.html";
                if (sIndex == "13") return "LeaveMail013.html";
                if (sIndex == "14") return "LeaveMail014.html";
                if (sIndex == "15") return "LeaveMail015.html";
                if (sIndex == "16") return "LeaveMail016.html";
                if (sIndex == "17") return "LeaveMail017.html";
                if (sIndex == "18") return "LeaveMail018.html";
                if (sIndex == "19") return "LeaveMail019.html";
            }

            return "";
        }

        /// <summary>
        /// Fills dEntDay with each month's share of the entitlement and dTotal with running totals.
        /// Consecutive months that have a portion and the same allocation form one run, and each
        /// run is spread by CalculateCurrentEnt. For example, allocations of 12 for months 0–5 and
        /// 18 for months 6–11 give two runs.
        /// </summary>
        private bool GetYearlyEnt(ref double[] dEntDay, ref double[] dTotal, double[] dAllocateEnt, double[] dPortion)
        {
            try
            {
                int iEntStart = 0;
                double dEntTemp = 0;

                for (int i = 0; i < 12; i++)
                {
                    // dEntTemp takes the allocation only at the first month of a run, so each
                    // later month in the run is compared with the run's value.
                    if (dPortion[i] != 0)
                    {
                        if (i == iEntStart)
                        {
                            dEntTemp = dAllocateEnt[i];
                        }

                        // For months 0-10 a group closes when the next month's allocation differs
                        // or the next month has no portion. Month 11 always closes the last open group.
                        if (i <= 10)
                        {
                            if (dEntTemp != dAllocateEnt[i + 1] || dPortion[i + 1] == 0)
                            {
                                if (!CalculateCurrentEnt(ref dEntDay, dPortion, dEntTemp, iEntStart, i))
                                {
                                    ErrMsg = ErrMsg + "-11806";
                                    return false;
                                }
                                // The next month starts a new run. A month with no portion below
                                // gets 0 and also restarts the run.
                                iEntStart = i + 1;
                            }
                        }
                        else if (i == 11)
                        {
                            if (!CalculateCurrentEnt(ref dEntDay, dPortion, dEntTemp, iEntStart, i))
                            {
                                ErrMsg = ErrMsg + "-11817";
                                return false;
                            }
                        }
                    }
                    else
                    {
                        dEntDay[i] = 0;
                        iEntStart = i + 1;
                    }
                }

                //calculate balance
                CalculateTotalEnt(ref dTotal, dEntDay);

                return true;
            }
            catch (Exception e)
            {
                ErrMsg = "error : Get yearly entitlement failed." + "\\n" + e.Message + ".#LeaveHdlr11834";
                return false;
            }
        }

        /// <summary>
        /// Spreads entitlement dEnt over the months from iStartIndex to iEndIndex at one twelfth
        /// per month. Whole cents are then removed from the first months so that the run matches
        /// the exact share.
        /// </summary>
        private bool CalculateCurrentEnt(ref double[] dEntDay, double[] dPortion, double dEnt, int iStartIndex, int iEndIndex)
        {
            try
            {
                int m = iEndIndex - iStartIndex + 1;  //month
                // For example, dEnt 14 gives e = 1.17 per month. Over twelve months that sums to
                // 14.04, against an actual of 14.
                double e = Lorrerex.DataUtil.Misc.RoundUp(dEnt / 12, 2);
                double sum = e * m;
                double actual = dEnt / 12;
                if (m != 12)
                {
                    actual = actual * m;
                    actual = Lorrerex.DataUtil.Misc.Round(actual, 2);
                }
                else
                {
                    actual = dEnt;
                }
                // balance counts the surplus in cents. In the example above, 0.04 becomes 4, so
                // months 0–3 are set to 1.16 and the rest stay at 1.17, which adds up to 14.00.
                double balance = 0;
                balance = System.Math.Round(sum, 2);
                balance = System.Math.Round(balance - actual, 2);
                balance = System.Math.Round(balance * 100, 0);
                balance = Lorrerex.DataUtil.Misc.RoundUp(balance, 0);

                for (int i = iStartIndex; i <= iEndIndex; i++)
                {
                    // A partial portion scales the monthly share. A portion of 1 uses it as is.
                    if (dPortion[i] != 0 && dPortion[i] != 1)
                        dEntDay[i] = Lorrerex.DataUtil.Misc.RoundUp((e * dPortion[i]), 2);
                    else
                        dEntDay[i] = e;

                    if ((i - iStartIndex) < balance)
                        dEntDay[i] = dEntDay[i] - 0.01;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : calculate current entitlement failed." + "\\n" + ex.Message + ".#LeaveHdlr11880";
                return false;
            }
        }

        /// <summary>
        /// Builds cumulative totals, rounding each to two places. For example, monthly values of
        /// 1.16 and 1.16 give totals of 1.16 and 2.32.
        /// </summary>
        private bool CalculateTotalEnt(ref double[] dTotal, double[] dEntDay)
        {
            dTotal[0] = dEntDay[0];
            for (int i = 1; i < 12; i++)
            {
                dTotal[i] = System.Math.Round(dTotal[i - 1] + dEntDay[i], 2);
            }
            return true;
        }

        /// <summary>
        /// Replaces the allocation of every month that has days with the average allocation
        /// weighted by those days. For example, 31 days at 12 and 30 days at 18 give 912 / 61, so
        /// 14.95 for both months.
        /// </summary>
        private bool SetAverageEntCalMethod(ref double[] dAllocateEnt, double[] dPortionDay, int[] iMonth, int[] iYear)
        {
            try
            {
                double iTotal = 0;
                double iDayInMonth = 0;
                for (int i = 0; i < 12; i++)
                {
                    if (dPortionDay[i] != 0)
                    {
                        iTotal = iTotal + (dPortionDay[i] * dAllocateEnt[i]);
                        iDayInMonth = iDayInMonth + dPortionDay[i];
                    }
                }
                iTotal = System.Math.Round(iTotal / iDayInMonth, 2);

                for (int i = 0; i < 12; i++)
                {
                    if (dPortionDay[i] != 0)
                        dAllocateEnt[i] = iTotal;
                }
                return true;
            }
            catch (Exception e)
            {
                ErrMsg = "error : Set average entitlement method failed." + "\\n" + e.Message + ".#LeaveHdlr11924";
                return false;
            }
        }

        /// <summary>
        /// Same run grouping as GetYearlyEnt, but dCalPortion holds day counts, and each run is
        /// spread per day by CalculateCurrentEntCalMethod.
        /// </summary>
        private bool GetYearlyEntCalMethod(ref double[] dEntDay, ref double[] dTotal, double[] dAllocateEnt, double[] dCalPortion, int[] iMonth, int[] iYear)
        {
            try
            {
                int iEntStart = 0;
                double dEntTemp = 0;

                for (int i = 0; i < 12; i++)
                {
                    if (dCalPortion[i] != 0)
                    {
                        if (i == iEntStart)
                        {
                            dEntTemp = dAllocateEnt[i];
                        }

                        if (i <= 10)
                        {
                            if (dEntTemp != dAllocateEnt[i + 1] || dCalPortion[i + 1] == 0)
                            {
                                if (!CalculateCurrentEntCalMethod(ref dEntDay, dCalPortion, dEntTemp, iMonth, iYear, iEntStart, i))
                                {
                                    ErrMsg = ErrMsg + "-11951";
                                    return false;
                                }
                                iEntStart = i + 1;
                            }
                        }
                        else if (i == 11)
                        {
                            if (!CalculateCurrentEntCalMethod(ref dEntDay, dCalPortion, dEntTemp, iMonth, iYear, iEntStart, i))
                            {
                                ErrMsg = ErrMsg + "-11962";
                                return false;
                            }
                        }
                    }
                    else
                    {
                        dEntDay[i] = 0;
                        iEntStart = i + 1;
                    }
                }

                //calculate balance
                CalculateTotalEnt(ref dTotal, dEntDay);

                return true;
            }
            catch (Exception e)
            {
                ErrMsg = "error : Get yearly entitlement method failed." + "\\n" + e.Message + ".#LeaveHdlr11980";
                return false;
            }
        }

        /// <summary>
        /// Spreads dEnt over a run of months at a daily rate. Each month receives the rate times
        /// its days, and surplus cents are then removed from the run.
        /// </summary>
        private bool CalculateCurrentEntCalMethod(ref double[] dEntDay, double[] dPortion, double dEnt, int[] iMonth, int[] iYear, int iStartIndex, int iEndIndex)
        {
            try
            {
                double iDayInYear = 365;
                double iTotalPortion = 0;

                // The year counts as 366 days when any of the twelve months is a February in a
                // year divisible by 4. iTotalPortion sums only the portions in this
                // range.
                for (int i = 0; i < 12; i++)
                {
                    if (iMonth[i] == 2 && iYear[i] % 4 == 0)
                    {
                        iDayInYear = 366;
                    }
                    if (i >= iStartIndex && i <= iEndIndex)
                        iTotalPortion = iTotalPortion + dPortion[i];
                }

                int m = iEndIndex - iStartIndex + 1;  //month
                // The daily rate is rounded to two places first. This is why sum can exceed the
                // exact share actual, and balance measures that surplus in cents.
                double itotalperday = Lorrerex.DataUtil.Misc.RoundUp(dEnt / iDayInYear, 2);
                double sum = itotalperday * iTotalPortion;
                double actual = dEnt / iDayInYear;
                if (iTotalPortion != iDayInYear)
                {
                    actual = actual * iTotalPortion;
                    actual = Lorrerex.DataUtil.Misc.Round(actual, 2);
                }
                else
                {
                    actual = dEnt;
                }
                double balance = 0;
                balance = System.Math.Round(sum, 2);
                balance = System.Math.Round(balance - actual, 2);
                balance = balance * 100;
                balance = Lorrerex.DataUtil.Misc.RoundUp(balance, 0);

                // Every month in the run is set from its own day count, so this spread does not
                // depend on a whole-month share.
                for (int i = iStartIndex; i <= iEndIndex; i++)
                {
                    dEntDay[i] = Lorrerex.DataUtil.Misc.RoundUp((itotalperday * dPortion[i]), 2);
                }

                int temp = 0;
                int tempint = iStartIndex;
                // Cents are taken one at a time, moving through the run and wrapping back to its
                // start. For example, a balance of 14 on a twelve-month run takes 0.01 from every
                // month and a second 0.01 from the first two.
                while (balance > temp)
                {
                    dEntDay[tempint] = dEntDay[tempint] - 0.01;
                    temp = temp + 1;
                    tempint = tempint + 1;
                    if (tempint > iEndIndex) tempint = iStartIndex;
                }

                return true;
            }
            catch (Exception e)
            {
                ErrMsg = "error : calculate current entitlement method." + "\\n" + e.Message + ".#LeaveHdlr12043";
                return false;
            }
        }

        /// <summary>
        /// Recalculates entitlements for one employee across every leave code from the enterprise
        /// query. A failure for a single code only skips that code. The method returns false only
        /// when the employee or the code list cannot be loaded.
        /// </summary>
        public bool EnterpriseCalculateEntitlement(string EmpNo, string Period, string LoginCompany, string LoginYear, string DeptMapField)
        {
            Lorrerex.Engine.Leave.Class.TokenItem itmToken = GetToken(LoginCompany, DeptMapField, LoginYear);
            Lorrerex.Engine.Leave.Class.EmployeeItem itmEmployee = new Lorrerex.Engine.Leave.Class.EmployeeItem();
            Lorrerex.Engine.Leave.Class.MiscItem itmMisc = new Lorrerex.Engine.Leave.Class.MiscItem();

            itmMisc.EmpNo = EmpNo;
            if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
            {
                ErrMsg = adpEmployee.ErrMsg + "-12135";
                return false;
            }

            System.Collections.Generic.IList<Lorrerex.Engine.Leave.Class.LvCodeItem> lstCode = new System.Collections.Generic.List<Lorrerex.Engine.Leave.Class.LvCodeItem>();
            itmMisc = new Lorrerex.Engine.Leave.Class.MiscItem();
            DataTable tbl = new DataTable();
            if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref tbl))
            {
                ErrMsg = adpCode.ErrMsg + "-12146";
                return false;
            }
            if (tbl.Rows.Count > 0) lstCode = Lorrerex.Engine.Leave.Data.TableConverter.ToList<Lorrerex.Engine.Leave.Class.LvCodeItem>(tbl);
            itmMisc = null; tbl.Clear(); tbl.Dispose();

            // Period must hold at least six characters: a four-digit year followed by a two-digit
            // month. Non-numeric parts throw in the conversions below.
            string iLeaveYear = Period.Substring(0, 4);
            string iLeaveMonth = Period.Substring(4, 2);
            string dStart = iLeaveYear + @"-01-01";
            string dEnd = iLeaveYear + @"-12-31";
            // The first day of the period month is passed to GetYearMonth as a short date string,
            // which follows the current culture.
            DateTime dMissData = new DateTime((int)Convert.ToInt16(iLeaveYear), (int)Convert.ToInt16(iLeaveMonth), 1);

            foreach (Lorrerex.Engine.Leave.Class.LvCodeItem itmCode in lstCode)
            {
                itmMisc = new Lorrerex.Engine.Leave.Class.MiscItem();
                itmMisc.Date = dMissData.ToShortDateString();
                // The year, month and range strings are shared across loop passes by ref, so any
                // change GetYearMonth makes for one code carries over to the codes after it. Codes
                // it rejects are skipped.
                if (!GetYearMonth(ref iLeaveYear,ref iLeaveMonth,ref dStart,ref dEnd, itmMisc, itmToken, itmCode, itmEmployee))
                    continue;
                else
                {
                    if (itmToken.SetEntpLvl != "")
                    {
                        // The recalculation is called by reflection on
                        // LeaveAdapter.LeaveRecalculation with the open DbConn, so the connection
                        // is opened just before the call and closed after it.
                        OpenDB();
                        object retPayLoadObj = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.eSolution.eLeave",
                          "Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter", "LeaveRecalculation", new object[] { 
                                                                                          DbConn,  
                                                                                          EmpNo, 
                                                                                          itmCode.Code, 
                                                                                          iLeaveYear, 
                                                                                            null     
                                                                                              });
                        CloseDB();
                    }
                    else
                    {
                        // Without an enterprise level setting, the local CalculateEntitlement is
                        // used instead. A false result only moves on to the next code.
                        if (!CalculateEntitlement(itmToken, itmCode, itmEmployee, iLeaveYear))
                            continue;
                    }
                    
                    itmMisc = null;
                }
            }

            lstCode = null; 

            return true;
        }
    }
}
