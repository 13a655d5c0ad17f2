/*
 * Decides how far the user in itmToken may take one leave record through five approval level
 * columns, each with a main approver and up to three standbys, and builds the query parameters for
 * a monthly leave calendar narrowed by that user's access type. SetSightViewLeaveRecord reads the
 * approver grid in itmMisc.SupList and the on-leave flags from GetAndSetEmpOnLeaveToArray, then
 * returns its verdict through the ref arguments Approved and Hidden. GetCalendar fills the
 * caller's EmployeeAdapter and LeaveTrxAdapter parameter objects in place and returns a scope
 * label in FilterText. It may hand prmEmployee back as null, and it reports a failed query lookup
 * through ErrMsg and a false return. The two methods do not call each other or share fields.
 */
using System;
using System.Linq;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Sets Approved to the furthest approval stage the token's user can act on for this
        /// record, and Hidden to whether the user has no role in it. SupList[i, j] holds the
        /// approver for level column j (0 to 4) at standby rank i. Rank 0 is the main approver, and
        /// ranks 1 to 3 take over only when every earlier rank in that column is on leave. Approved
        /// ends as "Y", "1" to "4", "X", or "" when no level matches; the admin path leaves Hidden
        /// as passed in.
        /// </summary>
        public void SetSightViewLeaveRecord(TokenItem itmToken, MiscItem itmMisc, ref string[] EmpOnLeave, ref bool[] StatusOnLeave, ref string Approved, ref bool Hidden)
        {
            // Onleave mirrors the SupList grid. Every cell stays false when itmToken.LvGrpSup is
            // "1" or the approver cell is empty, so in those cases only rank 0 approvers can ever
            // match.
            bool[,] Onleave = new bool[4, 5];

            // bCheck1 to bCheck3 record that the user also holds level columns 1, 2 and 3; each
            // one that is set lets the next cascade step test the following column.
            bool bCheck1, bCheck2, bCheck3;
            if (itmToken.LvGrpSup != "1")
            {
                for (int i = 0; i <= 3; i++)
                {
                    for (int j = 0; j <= 4; j++)
                    {
                        // GetAndSetEmpOnLeaveToArray receives the caller's EmpOnLeave and
                        // StatusOnLeave arrays by ref and returns whether this approver counts as
                        // on leave. It is called only for non-empty cells.
                        if (!string.IsNullOrEmpty(itmMisc.SupList[i, j]))
                            Onleave[i, j] = GetAndSetEmpOnLeaveToArray(ref EmpOnLeave, ref StatusOnLeave, itmMisc.SupList[i, j].Trim(), itmToken);
                        else
                            Onleave[i, j] = false;
                    }
                }
            }
            Approved = "";
            // Ranks 1 to 3 are changed from null to "" so the later Trim calls on them cannot
            // throw. Rank 0 is left as it is, which is why each rank 0 read below is preceded by a
            // null test.
            for (int i = 1; i <= 3; i++)
            {
                for (int j = 0; j <= 4; j++)
                    if (itmMisc.SupList[i, j] == null)
                        itmMisc.SupList[i, j] = "";
            }
            Approved = "";
            bCheck1 = false;
            bCheck2 = false;
            bCheck3 = false;
            // Admin-like users get "Y" outright: an EmpNo of ADMIN or ADMINISTRATOR in any case,
            // IsProfileAdmin "sa", or an sa-access SA user who either auto-approves or is listed
            // in the comma-separated SaAppBehalf. The single | and & operators evaluate every
            // operand, unlike || and &&.
            if (itmToken.EmpNo.ToUpper() == "ADMIN" | itmToken.EmpNo.ToUpper() == "ADMINISTRATOR"
                 | itmToken.IsProfileAdmin == "sa"
                 | ((itmToken.ELeaveAccess == "sa" & itmToken.IsSA == "1")
                    && (itmToken.SaAutoAppr == "1" || Str.Contains(itmToken.SaAppBehalf, itmToken.EmpNo, ',')))
                )
            {
                Approved = "Y";
            }
            else
            {
                // HrRecommend selects which level column the user is tested against: "0" to "4"
                // select columns 0 to 4, and only the branch for that value can match. A match
                // needs one of three things: the user is the rank 0 approver, the user's
                // IsAssignSup or EmpSupGrp list names that approver, or the user is the rank k
                // standby while ranks 0 to k-1 are all on leave.
                bool matchlevel1 = false;
                if (itmMisc.HrRecommend.Trim() == "0" && itmMisc.SupList[0, 0] != null)
                {
                    if (itmMisc.SupList[0, 0].Trim() == itmToken.EmpNo
                        || Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 0].Trim(), ',')
                        || Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 0].Trim(), ','))
                    {
                        matchlevel1 = true;
                    }
                    else if ((Onleave[0, 0] && itmMisc.SupList[1, 0].Trim() == itmToken.EmpNo)
                        || (Onleave[0, 0] && Onleave[1, 0] && itmMisc.SupList[2, 0].Trim() == itmToken.EmpNo)
                        || (Onleave[0, 0] && Onleave[1, 0] && Onleave[2, 0] && itmMisc.SupList[3, 0].Trim() == itmToken.EmpNo))
                    {
                        matchlevel1 = true;
                    }
                }
                // Acting at column 0 makes the record visible. Approved becomes "1" when column 1
                // has a main approver; when column 1 is empty, the walk ends there with "Y".
                if (matchlevel1)
                {
                    Hidden = false;
                    if (itmMisc.SupList[0, 1] != null && itmMisc.SupList[0, 1].Trim() != "")
                    {
                        Approved = "1";
                        // With the column 1 main approver on leave, the nested tests walk ranks 1,
                        // 2 and 3 in order and stop at the first rank not on leave. Only if that
                        // rank is the user does Approved move to "2"; an empty rank leaves it at
                        // "1".
                        if (Onleave[0, 1])
                        {
                            if (itmMisc.SupList[1, 1] != null && itmMisc.SupList[1, 1].Trim() != "")
                            {
                                if (Onleave[1, 1])
                                {
                                    if (itmMisc.SupList[2, 1] != null && itmMisc.SupList[2, 1].Trim() != "")
                                    {
                                        if (Onleave[2, 1])
                                        {
                                            if (itmMisc.SupList[3, 1] != null && itmMisc.SupList[3, 1].Trim() != "")
                                            {
                                                // When all four ranks of column 1 are on leave,
                                                // Approved stays "1" and bCheck1 stays false.
                                                if (Onleave[3, 1])
                                                {
                                                }
                                                else
                                                {
                                                    if (itmMisc.SupList[3, 1].Trim() == itmToken.EmpNo)
                                                    {
                                                        bCheck1 = true;
                                                        Approved = "2";
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (itmMisc.SupList[2, 1].Trim() == itmToken.EmpNo)
                                            {
                                                bCheck1 = true;
                                                Approved = "2";
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (itmMisc.SupList[1, 1].Trim() == itmToken.EmpNo)
                                    {
                                        bCheck1 = true;
                                        Approved = "2";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With the main approver present, the user qualifies for column 1 by
                            // being that approver or by listing it in IsAssignSup. EmpSupGrp is
                            // not consulted in this step, unlike in the initial level match.
                            if (itmMisc.SupList[0, 1].Trim() == itmToken.EmpNo ||
                                Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 1].Trim(), ','))
                            {
                                bCheck1 = true;
                                Approved = "2";
                            }
                        }
                    }
                    else
                        Approved = "Y";
                }
                else
                {
                    // Same match as for column 0, applied to column 1 when HrRecommend is "1". On
                    // success the user holds column 1, so Approved is "2" and bCheck1 starts the
                    // cascade into column 2.
                    bool matchlevel2 = false;
                    if (itmMisc.HrRecommend.Trim() == "1" && itmMisc.SupList[0, 1] != null)
                    {
                        if (itmMisc.SupList[0, 1].Trim() == itmToken.EmpNo ||
                            Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 1].Trim(), ',')
                            || Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 1].Trim(), ','))
                        {
                            matchlevel2 = true;
                        }
                        else if ((Onleave[0, 1] && itmMisc.SupList[1, 1].Trim() == itmToken.EmpNo)
                                 || (Onleave[0, 1] && Onleave[1, 1] && itmMisc.SupList[2, 1].Trim() == itmToken.EmpNo)
                                 || (Onleave[0, 1] && Onleave[1, 1] && Onleave[2, 1] &&
                                            itmMisc.SupList[3, 1].Trim() == itmToken.EmpNo))
                        {
                            matchlevel2 = true;
                        }
                    }
                    if (matchlevel2)
                    {
                        Approved = "2";
                        Hidden = false;
                        bCheck1 = true;
                    }
                    else
                    {
                        // Column 2 match for HrRecommend "2". Success gives "3" and sets bCheck2
                        // directly, so the cascade resumes at column 3 and skips the bCheck1 step.
                        bool matchlevel3 = false;
                        if (itmMisc.HrRecommend.Trim() == "2" && itmMisc.SupList[0, 2] != null)
                        {
                            if (itmMisc.SupList[0, 2].Trim() == itmToken.EmpNo ||
                                Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 2].Trim(), ',')
                                || Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 2].Trim(), ','))
                            {
                                matchlevel3 = true;
                            }
                            else if ((Onleave[0, 2] && itmMisc.SupList[1, 2].Trim() == itmToken.EmpNo)
                                     || (Onleave[0, 2] && Onleave[1, 2] && itmMisc.SupList[2, 2].Trim() == itmToken.EmpNo)
                                     || (Onleave[0, 2] && Onleave[1, 2] && Onleave[2, 2] &&
                                            itmMisc.SupList[3, 2].Trim() == itmToken.EmpNo))
                            {
                                matchlevel3 = true;
                            }
                        }
                        if (matchlevel3)
                        {
                            Approved = "3";
                            Hidden = false;
                            bCheck2 = true;
                        }
                        else
                        {
                            // Column 3 match for HrRecommend "3". Success gives "4" and sets
                            // bCheck3, so only the column 4 step follows.
                            bool matchlevel4 = false;
                            if (itmMisc.HrRecommend.Trim() == "3" && itmMisc.SupList[0, 3] != null)
                            {
                                if (itmMisc.SupList[0, 3].Trim() == itmToken.EmpNo ||
                                    Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 3].Trim(), ',')
                                    || Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 3].Trim(), ','))
                                {
                                    matchlevel4 = true;
                                }
                                else if ((Onleave[0, 3] && itmMisc.SupList[1, 3].Trim() == itmToken.EmpNo)
                                         || (Onleave[0, 3] && Onleave[1, 3] && itmMisc.SupList[2, 3].Trim() == itmToken.EmpNo)
                                         || (Onleave[0, 3] && Onleave[1, 3] && Onleave[2, 3] &&
                                                itmMisc.SupList[3, 3].Trim() == itmToken.EmpNo))
                                {
                                    matchlevel4 = true;
                                }
                            }
                            if (matchlevel4)
                            {
                                Approved = "4";
                                Hidden = false;
                                bCheck3 = true;
                            }
                            else
                            {
                                // Column 4 is the last level, so a match there gives "Y" with no
                                // cascade. No match in the selected column, or a HrRecommend value
                                // outside "0" to "4", ends with Hidden true and Approved still "",
                                // apart from the withdrawal override below.
                                bool matchlevel5 = false;
                                if (itmMisc.HrRecommend.Trim() == "4" && itmMisc.SupList[0, 4] != null)
                                {
                                    if (itmMisc.SupList[0, 4].Trim() == itmToken.EmpNo ||
                                        Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 4].Trim(), ',')
                                         || Str.Contains(itmToken.EmpSupGrp, itmMisc.SupList[0, 4].Trim(), ','))
                                    {
                                        matchlevel5 = true;
                                    }
                                    else if ((Onleave[0, 4] && itmMisc.SupList[1, 4].Trim() == itmToken.EmpNo)
                                             || (Onleave[0, 4] && Onleave[1, 4] && itmMisc.SupList[2, 4].Trim() == itmToken.EmpNo)
                                             || (Onleave[0, 4] && Onleave[1, 4] && Onleave[2, 4] &&
                                                    itmMisc.SupList[3, 4].Trim() == itmToken.EmpNo))
                                    {
                                        matchlevel5 = true;
                                    }
                                }
                                if (matchlevel5)
                                {
                                    Approved = "Y";
                                    Hidden = false;
                                }
                                else
                                    Hidden = true;
                            }
                        }
                    }
                }
                // The three cascade steps run in sequence, each only when the previous step or a
                // direct level match proved the user holds the prior column. Each step repeats the
                // rank walk used for column 1: the first rank not on leave must be the user, and
                // at rank 0 IsAssignSup also counts. An empty main approver ends the chain with
                // "Y".
                if (bCheck1)
                {
                    // For example, HrRecommend "1" with the user as SupList[0, 1] gives "2". If
                    // SupList[0, 2] is also the user and not on leave, this step gives "3". If
                    // SupList[0, 3] is then "", the next step ends with "Y".
                    if (itmMisc.SupList[0, 2] != null && itmMisc.SupList[0, 2].Trim() != "")
                    {
                        if (Onleave[0, 2])
                        {
                            if (itmMisc.SupList[1, 2] != null && itmMisc.SupList[1, 2].Trim() != "")
                            {
                                if (Onleave[1, 2])
                                {
                                    if (itmMisc.SupList[2, 2] != null && itmMisc.SupList[2, 2].Trim() != "")
                                    {
                                        if (Onleave[2, 2])
                                        {
                                            if (itmMisc.SupList[3, 2] != null && itmMisc.SupList[3, 2].Trim() != "")
                                            {
                                                // When all four ranks of column 2 are on leave,
                                                // Approved keeps "2" and bCheck2 stays false.
                                                if (Onleave[3, 2])
                                                {
                                                }
                                                else if (itmMisc.SupList[3, 2].Trim() == itmToken.EmpNo)
                                                {
                                                    bCheck2 = true;
                                                    Approved = "3";
                                                }
                                            }
                                        }
                                        else if (itmMisc.SupList[2, 2].Trim() == itmToken.EmpNo)
                                        {
                                            bCheck2 = true;
                                            Approved = "3";
                                        }
                                    }
                                }
                                else if (itmMisc.SupList[1, 2].Trim() == itmToken.EmpNo)
                                {
                                    bCheck2 = true;
                                    Approved = "3";
                                }
                            }
                        }
                        else if (itmMisc.SupList[0, 2].Trim() == itmToken.EmpNo ||
                                Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 2].Trim(), ','))
                        {
                            bCheck2 = true;
                            Approved = "3";
                        }
                    }
                    else
                        Approved = "Y";
                }
                // Column 3 step, reached from the column 2 step above or from a direct HrRecommend
                // "2" match. Success gives "4" and sets bCheck3.
                if (bCheck2)
                {
                    if (itmMisc.SupList[0, 3] != null && itmMisc.SupList[0, 3].Trim() != "")
                    {
                        if (Onleave[0, 3])
                        {
                            if (itmMisc.SupList[1, 3] != null && itmMisc.SupList[1, 3].Trim() != "")
                            {
                                if (Onleave[1, 3])
                                {
                                    if (itmMisc.SupList[2, 3] != null && itmMisc.SupList[2, 3].Trim() != "")
                                    {
                                        if (Onleave[2, 3])
                                        {
                                            if (itmMisc.SupList[3, 3] != null && itmMisc.SupList[3, 3].Trim() != "")
                                            {
                                                if (Onleave[3, 3])
                                                {
                                                }
                                                else if (itmMisc.SupList[3, 3].Trim() == itmToken.EmpNo)
                                                {
                                                    bCheck3 = true;
                                                    Approved = "4";
                                                }
                                            }
                                        }
                                        else if (itmMisc.SupList[2, 3].Trim() == itmToken.EmpNo)
                                        {
                                            bCheck3 = true;
                                            Approved = "4";
                                        }
                                    }
                                }
                                else if (itmMisc.SupList[1, 3].Trim() == itmToken.EmpNo)
                                {
                                    bCheck3 = true;
                                    Approved = "4";
                                }
                            }
                        }
                        else if (itmMisc.SupList[0, 3].Trim() == itmToken.EmpNo ||
                            Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 3].Trim(), ','))
                        {
                            bCheck3 = true;
                            Approved = "4";
                        }
                    }
                    else
                        Approved = "Y";
                }
                // Final column 4 step: holding this column as well, or finding it empty, gives
                // "Y"; otherwise Approved keeps "4".
                if (bCheck3)
                {
                    if (itmMisc.SupList[0, 4] != null && itmMisc.SupList[0, 4].Trim() != "")
                    {
                        if (Onleave[0, 4])
                        {
                            if (itmMisc.SupList[1, 4] != null && itmMisc.SupList[1, 4].Trim() != "")
                            {
                                if (Onleave[1, 4])
                                {
                                    if (itmMisc.SupList[2, 4] != null && itmMisc.SupList[2, 4].Trim() != "")
                                    {
                                        if (Onleave[2, 4])
                                        {
                                            if (itmMisc.SupList[3, 4] != null && itmMisc.SupList[3, 4].Trim() != "")
                                            {
                                                if (Onleave[3, 4])
                                                {
                                                }
                                                else if (itmMisc.SupList[3, 4].Trim() == itmToken.EmpNo)
                                                    Approved = "Y";
                                            }
                                        }
                                        else if (itmMisc.SupList[2, 4].Trim() == itmToken.EmpNo)
                                            Approved = "Y";
                                    }
                                }
                                else if (itmMisc.SupList[1, 4].Trim() == itmToken.EmpNo)
                                    Approved = "Y";
                            }
                        }
                        else if (itmMisc.SupList[0, 4].Trim() == itmToken.EmpNo || Str.Contains(itmToken.IsAssignSup, itmMisc.SupList[0, 4].Trim(), ','))
                            Approved = "Y";
                    }
                    else
                        Approved = "Y";
                }
            }
            // A record in the "Pending For Withdrawal" state replaces every earlier outcome with
            // "X", including the admin "Y". Hidden is not changed by this step.
            if (itmMisc.Approved == "Pending For Withdrawal")
            {
                Approved = "X";
            }
        }

        /// <summary>
        /// Prepares the employee and leave-transaction parameters for the month in itmMisc.Year and
        /// itmMisc.Month, narrows both by the user's access type and settings, and sets FilterText
        /// to a label for the chosen scope. It returns false with ErrMsg set when a named query
        /// cannot be resolved, and parameters changed before that point stay changed. prmEmployee
        /// comes back null for single-employee and ecal-filter views, so callers must test it
        /// before use.
        /// </summary>
        public bool GetCalendar(EmployeeItem itmEmp, SetupItem itmSetup, TokenItem itmToken, MiscItem itmMisc,
            ref string FilterText, ref int iTotalEmp, ref EmployeeAdapter.Parameter prmEmployee,
        ref LeaveTrxAdapter.Parameter prmLeavTrx)
        {
            // Month bounds: the first day of the next month minus one day gives the last day. For
            // month 4, tLastDay.Day is 30; for month 12, AddMonths rolls into the next year before
            // stepping back.
            DateTime tFirstDay = new DateTime(itmMisc.Year.ToInt(), itmMisc.Month.ToInt(), 1);
            DateTime tLastDay = tFirstDay.AddMonths(1).AddDays(-1);

            // Both adapters use their calendar column set; employees are ordered by name and leave
            // rows in calendar order.
            prmLeavTrx.Field = LeaveTrxAdapter.Field.CalendarView;
            prmLeavTrx.OrderBy = LeaveTrxAdapter.OrderBy.CalendarOrder;
            prmEmployee.Field = EmployeeAdapter.Field.CalendarView;
            prmEmployee.OrderBy = EmployeeAdapter.OrderBy.EmpName;
            // Configures two left joins on the selected code table: Code1 with category "DEP" on
            // "EMPDEPARTMENT", and Code2 with category "SEC" on "EMPSECTION".
            prmEmployee.LeftJoin.Code1.Table = EmployeeAdapter.Table.Selected;
            prmEmployee.LeftJoin.Code2.Table = EmployeeAdapter.Table.Selected;
            prmEmployee.LeftJoin.Code1.Query.Category = "DEP";
            prmEmployee.LeftJoin.Code1.Query.Code = "EMPDEPARTMENT";
            prmEmployee.LeftJoin.Code2.Query.Category = "SEC";
            prmEmployee.LeftJoin.Code2.Query.Code = "EMPSECTION";
            // itmToken.Period must hold at least six characters, read as four year digits then two
            // month digits. A Period starting "yyyyMM" gives "yyyy-MM-01" for geTerminationDate,
            // while a shorter one makes Substring throw ArgumentOutOfRangeException.
            prmEmployee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
            // Leave rows are joined to employees on "EMPCODE" with the same termination cutoff.
            // This is why each scope filter below is written to InnerJoin.Employee.Query as well
            // as to the employee query.
            prmLeavTrx.InnerJoin.Employee.Table = LeaveTrxAdapter.Table.Selected;
            prmLeavTrx.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
            prmLeavTrx.InnerJoin.Employee.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
            // The leave date range covers the whole month: geDate always uses day 01, and the
            // month and day parts pass through Str.PendZero.
            prmLeavTrx.Query.geDate = tFirstDay.Year.ToString() + "-" + Str.PendZero(tFirstDay.Month.ToString()) + "-01";
            prmLeavTrx.Query.leDate = tLastDay.Year.ToString() + "-" + Str.PendZero(tLastDay.Month.ToString()) + "-"+ Str.PendZero(tLastDay.Day.ToString());

            // A specific employee number overrides all access-based scoping. Leave rows are
            // limited to that employee, prmEmployee is dropped, the total is fixed at 1, and none
            // of the access branches run.
            if (itmMisc.EmpNo != "")
            {
                prmLeavTrx.Query.EmpNo = itmMisc.EmpNo;
                prmEmployee = null;
                iTotalEmp = 1;
            }
            else if (itmToken.ELeaveAccess == "emp")
            {
                // With EcalFilter "1", the user's own division, team or department from the token
                // limits the leave rows. prmEmployee goes back to the caller as null, and
                // iTotalEmp is not set on this path.
                if (itmToken.EcalFilter == "1")
                {
                    // Filterred by division/team/department
                    if (itmMisc.ViewBy == "0")
                    {
                        prmLeavTrx.InnerJoin.Employee.Query.DivisionCode = itmToken.EmpDiv;
                        FilterText = "(By Division)";
                    }
                    else if (itmMisc.ViewBy == "2")
                    {
                        // Single quotes are doubled because EmpNo is placed inside SQL string
                        // literals. The team condition takes rows whose SUPERVISOR_CODE is the
                        // user, rows matched by the subquery on EMPLOYEE.SUPERVISOR_CODE, and the
                        // user's own row.
                        string sEmpNo = itmToken.EmpNo.Replace("'", "''");
                        prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = "(SUPERVISOR_CODE='" + sEmpNo + "' or " +
                            "EMP_No in ( select EMP_NO from employee emp2 where EMP_NO= EMPLOYEE.SUPERVISOR_CODE " +
                         " ) or EMP_No='" + sEmpNo + "' ) ";
                        FilterText = "(By Team)";
                    }
                    else
                    {
                        prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = itmToken.EmpDept;
                        FilterText = "(By Deparment)";
                    }
                    prmEmployee = null;
                }
                else if (((itmToken.EmpNo.ToUpper() == "ADMIN" | itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" | itmToken.IsProfileAdmin == "1"
                    ) && itmToken.AdmAppBehalf == "1") || (itmToken.ECalShowAll == "1") || itmEmp.ChkLvRep == "A")
                {
                    // Show All Staff 
                    FilterText = "(By All Staff)";
                }
                else if (itmEmp.ChkLvRep == "F")
                {
                    FilterText = "(By Self)";
                    prmLeavTrx.Query.EmpNo = itmEmp.EmpNo;
                    prmEmployee = null;
                    iTotalEmp = 1;
                }
                else
                {
                    // A named query in QueryRp takes precedence over the ChkLvRep unit filters.
                    // "ALL" adds no condition; any other name is turned into SQL by
                    // adpQuery.GetSqlQuery and applied to both queries.
                    if (itmEmp.QueryRp != "")
                    {
                        // Proceed to Query
                        FilterText = "(By Query: " + itmEmp.QueryRp + ")";
                        if (itmEmp.QueryRp == "ALL")
                        {
                            // Do nothing, is all staff
                        }
                        else
                        {
                            string sqlQuery = "";
                            if (!adpQuery.GetSqlQuery(itmToken, itmEmp.QueryRp, out sqlQuery))
                            {
                                // Each GetSqlQuery and IndirectViewProcess call site appends its
                                // own number to the adapter's message, so a failure can be traced
                                // to its branch.
                                ErrMsg = adpQuery.ErrMsg + "-06464";
                                return false;
                            }
                            prmEmployee.Query.SqlQuery = sqlQuery;
                            prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = sqlQuery;
                        }
                    }
                    else
                    {
                        // Proceed with departmental
                        string FilterType = string.Empty;
                        // Unit filter by ChkLvRep: "S" section, "V" division, "C" cost centre,
                        // otherwise the field named in itmToken.ECalDeptField, otherwise
                        // department. FilterType keeps the chosen unit value for the COCalDept
                        // check below.
                        if (itmEmp.ChkLvRep == "S")
                        {
                            FilterType = itmEmp.SectionCode;
                            prmEmployee.Query.SectionCode = itmEmp.SectionCode;
                            prmLeavTrx.InnerJoin.Employee.Query.SectionCode = itmEmp.SectionCode;
                            FilterText = "(By Section)";
                        }
                        else if (itmEmp.ChkLvRep == "V")
                        {
                            FilterType = itmEmp.DivisionCode;
                            prmEmployee.Query.DivisionCode = itmEmp.DivisionCode;
                            prmLeavTrx.InnerJoin.Employee.Query.DivisionCode = itmEmp.DivisionCode;
                            FilterText = "(By Division)";
                        }
                        else if (itmEmp.ChkLvRep == "C")
                        {
                            FilterType = itmEmp.CostCentreCode;
                            prmEmployee.Query.CostCenterCode = itmEmp.CostCentreCode;
                            prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode = itmEmp.CostCentreCode;
                            FilterText = "(By Cost Center)";
                        }
                        else if (itmToken.ECalDeptField != "")
                        {
                            // The filter value comes from itmEmp.ECalDeptField, while the label
                            // comes from the token's field name, upper-cased with "_CODE" removed;
                            // a field name "grade_code" would give "(By GRADE)".
                            FilterType = itmEmp.ECalDeptField;
                            prmEmployee.Query.ECalDeptField = itmEmp.ECalDeptField;
                            prmLeavTrx.InnerJoin.Employee.Query.ECalDeptField = itmEmp.ECalDeptField;
                            FilterText = "(By " + itmToken.ECalDeptField.ToUpper().Replace("_CODE", "") + ")";
                        }
                        else
                        {
                            FilterType = itmEmp.DepartmentCode;
                            prmEmployee.Query.DepartmentCode = itmEmp.DepartmentCode;
                            prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = itmEmp.DepartmentCode;
                            FilterText = "(By Department)";
                        }
                        // With COGrouping "1" and a DeptMapField set, an extra condition matches
                        // employees whose DeptMapField column equals itmEmp.DeptMapField. A
                        // non-empty COCalDept limits this to listed units: with "D01,D02",
                        // FilterType "D02" adds the condition and "D03" does not.
                        if (itmToken.COGrouping == "1")
                            if (itmToken.DeptMapField != "")
                            {
                                bool bFilter = true;
                                if (itmToken.COCalDept != "")
                                {
                                    bFilter = false;
                                    string[] sCal = itmToken.COCalDept.Split(',');
                                    for (int j = 0; j < sCal.Length; j++)
                                    {
                                        if (sCal[j].Trim() != "")
                                            if (sCal[j] == FilterType) bFilter = true;
                                    }
                                }
                                if (bFilter)
                                {
                                    string sDeptMap = (itmEmp.DeptMapField ?? "").Replace("'", "''");
                                    // The mapped value is quote-doubled, and a null value is
                                    // treated as "". No other SqlQuery is set on this departmental
                                    // path.
                                    prmEmployee.Query.SqlQuery = "EMPLOYEE." + itmToken.DeptMapField + "='" + sDeptMap + "'";
                                    prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = "EMPLOYEE." + itmToken.DeptMapField + "='" + sDeptMap + "'";
                                }
                            }
                        // Every departmental filter ends by setting UseToken "CALEMPNO" and the
                        // token on both parameter sets, whatever unit was chosen above.
                        prmEmployee.Query.UseToken = "CALEMPNO";
                        prmLeavTrx.Query.UseToken = "CALEMPNO";
                        prmEmployee.Query.itmToken = itmToken;
                        prmLeavTrx.Query.itmToken = itmToken;
                    }
                }
            }
            else if (itmToken.ELeaveAccess == "sup")
            {

                // For supervisors, a non-empty UnionSupCal is set on the employee query, the leave
                // query and its employee join, before any scoping choice is made.
                if (itmToken.UnionSupCal != "")
                {
                    prmEmployee.Query.Union = itmToken.UnionSupCal;
                    prmLeavTrx.Query.Union = itmToken.UnionSupCal;
                    prmLeavTrx.InnerJoin.Employee.Query.Union = itmToken.UnionSupCal;
                }

                // With CrossDatabase "Yes", the scope comes from itmSetup rather than itmEmp, and
                // the unit filters use the token's own section, division, department or cost
                // centre. A null itmSetup fails every test and falls through to the subordinate
                // filter.
                if (itmToken.CrossDatabase == "Yes")
                {
                    // Proceed to query or department
                    if (itmSetup != null && itmSetup.QueryRp != "")
                    {
                        // Proceed to Query
                        FilterText = "(By Query: " + itmSetup.QueryRp + ")";
                        if (itmSetup.QueryRp == "ALL")
                        {
                            // Do nothing, is all staff
                        }
                        else
                        {
                            string sqlQuery = "";
                            if (!adpQuery.GetSqlQuery(itmToken, itmSetup.QueryRp, out sqlQuery))
                            {
                                ErrMsg = adpQuery.ErrMsg + "-06573";
                                return false;
                            }

                            prmEmployee.Query.SqlQuery = sqlQuery;
                            prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = sqlQuery;
                        }
                    }
                    else
                    {
                        if (itmSetup != null && itmSetup.ChkLvRep == "A")
                        {
                            FilterText = "(By All Staff)";
                        }
                        else
                        {
                            if (itmSetup != null && itmSetup.ChkLvRep == "S")
                            {
                                prmEmployee.Query.SectionCode = itmToken.EmpSect;
                                prmLeavTrx.InnerJoin.Employee.Query.SectionCode = itmToken.EmpSect;
                                FilterText = "(By Subordinate & Section)";
                            }
                            else if (itmSetup != null && itmSetup.ChkLvRep == "V")
                            {
                                prmEmployee.Query.DivisionCode = itmToken.EmpDiv;
                                prmLeavTrx.InnerJoin.Employee.Query.DivisionCode = itmToken.EmpDiv;
                                FilterText = "(By Subordinate & Division)";
                            }
                            else if (itmSetup != null && itmSetup.ChkLvRep == "D")
                            {
                                prmEmployee.Query.DepartmentCode = itmToken.EmpDept;
                                prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = itmToken.EmpDept;
                                FilterText = "(By Subordinate & Department)";
                            }
                            else if (itmSetup != null && itmSetup.ChkLvRep == "C")
                            {
                                prmEmployee.Query.CostCenterCode = itmToken.EmpCostCenter;
                                prmLeavTrx.InnerJoin.Employee.Query.CostCenterCode = itmToken.EmpCostCenter;
                                FilterText = "(By Subordinate & Cost Center)";
                            }
                            else
                            {
                                FilterText = "(By Subordinate)";
                                prmEmployee.Query.UseToken = "SUP";
                                prmEmployee.Query.itmToken = itmToken;
                                prmLeavTrx.Query.UseToken = "SUP";
                                prmLeavTrx.Query.itmToken = itmToken;
                            }
                        }
                    }
                }
                else if (itmMisc.IndirectView == "1" || itmMisc.IndirectView == "2" || itmMisc.IndirectView == "3"
                    || itmMisc.IndirectView == "4")
                {
                    FilterText = "(By " + itmMisc.IndirectView + ")";
                    string sEmpAppList = string.Empty;
                    // s is a separate parameter set used only to list employees under
                    // itmToken.EmpNo, ordered by LvSort, with the same termination cutoff as the
                    // main queries.
                    EmployeeAdapter.Parameter s = new EmployeeAdapter.Parameter();
                    if (itmToken.ELeaveAccess == "sup" && itmToken.StinLvlCal == "1") s.Field = EmployeeAdapter.Field.EMPSUP;
                    else s.Field = EmployeeAdapter.Field.ForDDL;
                    s.Query.geTerminationDate = itmToken.Period.Substring(0, 4) + "-" + itmToken.Period.Substring(4, 2) + "-01";
                    s.Query.EmpSup = itmToken.EmpNo;
                    s.Query.LvSort = itmToken.LvSortEmpNo;
                    s.OrderBy = EmployeeAdapter.OrderBy.LvSort;
                    // View "4" always searches three levels deep and adds the user's own number.
                    // Views "1" to "3" use the depth from the selected itmMisc.IndirectView value.
                    if (itmMisc.IndirectView == "4")
                    {
                        if (!adpEmployee.IndirectViewProcess(itmToken, s, 3, ref sEmpAppList))
                        {
                            ErrMsg = adpEmployee.ErrMsg + "-06646";
                            return false;
                        }
                        sEmpAppList = sEmpAppList + "," + itmToken.EmpNo;
                    }
                    else if (!adpEmployee.IndirectViewProcess(itmToken, s, itmMisc.IndirectView.ToInt(), ref sEmpAppList))
                    {
                        ErrMsg = adpEmployee.ErrMsg + "-06655";
                        return false;
                    }
                    s = null;
                    // The comma-separated list becomes the inner part of a quoted SQL list; for
                    // example, "E1,E2" becomes "E1','E2". Only prmEmployee receives this list, and
                    // prmLeavTrx gets no matching condition in this branch.
                    prmEmployee.Query.inSup1 = sEmpAppList.Replace(",", "','");
                }
                else
                {
                    // Default supervisor scope: both queries use UseToken "SUP" for subordinates,
                    // and itmSetup.SupRel is applied when a setup item exists. ViewApprLv "1" only
                    // changes the label.
                    FilterText = "(By Subordinate)";
                    if (itmToken.ViewApprLv == "1")
                        FilterText = "(By Subordinate & Leave History)";
                    prmEmployee.Query.UseToken = "SUP";
                    prmEmployee.Query.itmToken = itmToken;

                    if (itmSetup != null)
                    {

                        prmEmployee.Query.SupRel = itmSetup.SupRel;
                        prmLeavTrx.InnerJoin.Employee.Query.SupRel = itmSetup.SupRel;
                    }
                    prmLeavTrx.Query.UseToken = "SUP";
                    prmLeavTrx.Query.itmToken = itmToken;


                }
            }
            else if (itmToken.ELeaveAccess == "entry")
            {
                // For entry users, AllIsEntry "1" shows all staff. Otherwise the first non-empty
                // of three settings decides the scope: LvGrpAppQuery2, used as SQL as it stands;
                // IsEntryQuery, resolved by adpQuery; or the IsEntry list.
                if (itmToken.AllIsEntry == "1")
                {
                    FilterText = "(By All Staff)";
                }
                else if (itmToken.LvGrpAppQuery2 != "")
                {
                    FilterText = "(By Param Query)";
                    prmEmployee.Query.SqlQuery = itmToken.LvGrpAppQuery2;
                    prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = itmToken.LvGrpAppQuery2;
                }
                else if (itmToken.IsEntryQuery != "")
                {
                    // Proceed to Query
                    FilterText = "(By Entry Query)";
                    string sqlQuery = "";
                    if (!adpQuery.GetSqlQuery(itmToken, itmToken.IsEntryQuery, out sqlQuery))
                    {
                        ErrMsg = adpQuery.ErrMsg + "-06702";
                        return false;
                    }
                    prmEmployee.Query.SqlQuery = sqlQuery;
                    prmLeavTrx.InnerJoin.Employee.Query.SqlQuery = sqlQuery;
                }
                else
                {
                    FilterText = "(By Staff)";
                    // IsEntry is a comma-separated list, and the replacement builds the inner part
                    // of a quoted SQL list in the same way as inSup1.
                    prmEmployee.Query.inApplyStp = itmToken.IsEntry.Replace(",", "','");
                    prmLeavTrx.InnerJoin.Employee.Query.inApplyStp = itmToken.IsEntry.Replace(",", "','");
                }
            }
            else if (itmToken.ELeaveAccess == "sa")
            {
                // sa access adds no scope filter. An access value matching none of these branches
                // adds no scope filter either and leaves FilterText as the caller passed it.
                FilterText = "(By All Staff)";
            }
            // The department and section chosen in the view narrow the result after the access
            // scope. They replace any DepartmentCode or SectionCode set above, such as the section
            // chosen by ChkLvRep "S". The null checks cover the paths that set prmEmployee to
            // null.
            if (itmMisc.Department != "")
            {
                if (prmEmployee != null)
                    prmEmployee.Query.DepartmentCode = itmMisc.Department;
                if (prmLeavTrx != null)
                    prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = itmMisc.Department;
            }
            if (itmMisc.Section != "")
            {
                if (prmEmployee != null)
                    prmEmployee.Query.SectionCode = itmMisc.Section;
                if (prmLeavTrx != null)
                    prmLeavTrx.InnerJoin.Employee.Query.SectionCode = itmMisc.Section;
            }
            // True is returned whenever every named query resolved, even on paths that added no
            // scope filter.
            return true;
        }


    }
}
