using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eCrew.Class;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew.Adapter
{
    /// <summary>
    /// Between calls the adapter holds only the shared writer below and the ErrMsg it sets. Each
    /// method builds its SQL and parameter dictionary from its own arguments, so no call depends on
    /// an earlier one. The exception is OpenEmpCldNEmpInfo, which adds fixed-name tables to
    /// DbConn's data set.
    /// </summary>
    public class CrewEmpCalendarAdapter : BaseAdapter
    {
        #region "Enum"

        /// <summary>
        /// Selects the table Open reads; both choices are aliased CEC, so every filter works on
        /// either. Only EmpCalendarBackup adds DELETED_BY_EMP_NAME to the DefaultWithEmpName
        /// columns and lets OrderBy.DeletedDate_Date emit its clause. Those rely on the DELETED_BY
        /// and DELETED_DATE columns that BackUpQuery fills when rows are copied.
        /// </summary>
        public enum TableName
        {
            EmpCalendar,
            EmpCalendarBackup
        }

        /// <summary>
        /// Selects the column list Open emits. Default returns the raw row and CountRow returns a
        /// single TOTAL. DefaultWithEmpName and the Distinct_... members add employee lookups from
        /// EMPLOYEE through TOP 1 subqueries. The Distinct_... members collapse many days into one
        /// row per distinct combination of their columns, so any ORDER BY used with them may only
        /// name columns in that list; EmpNo always works.
        /// </summary>
        public enum Field
        {
            Default,
            CountRow,
            Distinct_EmpNo_Codes_WorkCodes_StartDate_EndDate,
            Distinct_EmpNo_Codes,
            DefaultWithEmpName,
            Distinct_EmpNo_Codes_WorkCodes,
            Distinct_EmpNo_Codes_WorkCodes_WorkStatus,
            Distinct_Year_EmpNo_Rig_Shift_CrewGroup
        }

        /// <summary>
        /// Adds an ORDER BY clause in Open. Default and CountRow add nothing, so rows come back in
        /// whatever order the database picks. DeletedDate_Date is ignored unless the backup table
        /// is chosen.
        /// </summary>
        public enum OrderBy
        {
            Default,
            CountRow,
            EmpNo_Date,
            EmpNo,
            Date,
            DeletedDate_Date
        }

        /// <summary>
        /// Carried on Parameter with the other settings; Open builds no GROUP BY clause from it.
        /// </summary>
        public enum GroupBy
        {
            Default
        }

        #endregion

        #region "Public Class"
        /// <summary>
        /// Holds the optional filters that Open turns into AND clauses. String members start as ""
        /// and add a clause only when non-empty; null counts as empty for most of them, but not for
        /// EmpList and DateList. Bool members start false and add their clause only when true.
        /// String values are trimmed before binding. All clauses are joined with AND, so settings
        /// that contradict each other return no rows rather than an error.
        /// </summary>
        public class Query
        {
            public string ID = "";
            public string EmpNo = "";
            public string RigCode = "";
            public string ShiftCode = "";
            public string CrewGroup = "";
            /// <summary>
            /// One calendar day, matched exactly against DATE. Open parses it and writes it back
            /// here as yyyy-MM-dd, so after the call the caller's Query holds the normalised text.
            /// Text that does not parse makes Open return false with "Invalid Dates." before any
            /// SQL runs.
            /// </summary>
            public string Date = "";
            
            /// <summary>
            /// PlanStatus, ActualStatus and DetailStatus each add an equality test on PLAN_STATUS,
            /// ACTUAL_STATUS and DETAILS_STATUS, each with its own parameter name, so all three can
            /// be set together.
            /// </summary>
            public string PlanStatus = "";
            public string ActualStatus = "";
            public string DetailStatus = "";

            /// <summary>
            /// Each of these adds an equality test on APPROVE_BY_LVL1, 2 or 3, the per-level
            /// approval flag that ApproveCrewChange sets and RejectCrewChange clears.
            /// </summary>
            public string ApproveByLvl1 = "";
            public string ApproveByLvl2 = "";
            public string ApproveByLvl3 = "";

            public string Year = "";
            
            /// <summary>
            /// Each of these adds a not-equal test on APPROVE_BY_LVL1, 2 or 3. Under SQL null rules
            /// a row whose flag is NULL fails a &lt;&gt; comparison, so such rows are dropped as
            /// well as those holding the excluded value.
            /// </summary>
            public string ExcludeApproveByLvl1 = "";
            public string ExcludeApproveByLvl2 = "";
            public string ExcludeApproveByLvl3 = "";
            
            /// <summary>
            /// Each of these adds an equality test on APPROVER_1, 2 or 3, the assigned approver for
            /// that level, as written by RegenerateApprovalFlow and its by-date-and-rig variant.
            /// </summary>
            public string Approver1 = "";
            public string Approver2 = "";
            public string Approver3 = "";
            
            public string EntryBy = "";

            /// <summary>
            /// These act only when both are set. Each is parsed and written into the SQL as a
            /// quoted yyyy-MM-dd literal in an inclusive BETWEEN on DATE, so a range running from
            /// day 1 to day 3 includes both day 1 and day 3.
            /// OnlyApprovedByAllSupsWithinSameApprovalFlow also reads them, and ExcludeReplacedEmp
            /// needs them for its subquery.
            /// </summary>
            public string FromDate = "";
            public string ToDate = "";
            
            /// <summary>
            /// Each of these matches START_DATE or END_DATE exactly after being parsed and written
            /// back as yyyy-MM-dd. A parse failure returns false with an on-board or off-board date
            /// message, so callers can tell which of the two was wrong.
            /// </summary>
            public string HitchStartDate = "";
            public string HitchEndDate = "";

            /// <summary>
            /// Both take comma-separated values that become IN lists. Unlike the other strings,
            /// they are trimmed before the emptiness test, so a null value throws
            /// NullReferenceException instead of being skipped. DateList entries are bound exactly
            /// as written and are not normalised like Date.
            /// </summary>
            public string EmpList = "";
            public string DateList = "";

            /// <summary>
            /// Both give case-insensitive substring matches: the value is trimmed, upper-cased and
            /// wrapped in % before being compared with an upper-cased column. The name match goes
            /// through a subquery on EMPLOYEE, so calendar rows with no matching EMPLOYEE row never
            /// pass it.
            /// </summary>
            public string EmpNoLike = "";
            public string EmpNameLike = "";

            /// <summary>
            /// Each adds a not-equal test on EMP_NO, SHIFT_CODE, RIG_CODE or CREW_GROUP.
            /// ExcludeEmpNo has a second role: it is also the reference employee that
            /// CheckPairWorkingPattern compares shift patterns against.
            /// </summary>
            public string ExcludeEmpNo = "";
            public string ExcludeShift = "";
            public string ExcludeRig = "";
            public string ExcludeCrewGroup = "";

            /// <summary>
            /// ShiftIn and CrewIn (and RigIn below) take comma-separated codes and each becomes an
            /// IN list with one bound parameter per code.
            /// </summary>
            public string ShiftIn = "";
            public string CrewIn = "";

            /// <summary>
            /// Keeps only rows whose employee has an OCCUPATION_CODE that this employee also has in
            /// EMPLOYEE. The named employee's own rows pass the test as well.
            /// </summary>
            public string EmpNoToCheckSameOcu = "";
            /// <summary>
            /// Takes effect only when ExcludeEmpNo is also set; on its own the flag adds nothing.
            /// </summary>
            public bool CheckPairWorkingPattern = false;
            
            /// <summary>
            /// Removes employees who are named as REF_EMP_NO on any CREW_EMP_CLD row within
            /// FromDate..ToDate. It needs both dates: if either is empty or invalid, Open returns
            /// false with "Invalid Dates.".
            /// </summary>
            public bool ExcludeReplacedEmp = false;
            /// <summary>
            /// Keeps rows whose DETAILS_STATUS is NULL or exactly ''; a value made only of spaces
            /// does not count as empty here.
            /// </summary>
            public bool OnlyNullDetailStatus = false;
            
            /// <summary>
            /// Adds an equality test on REF_EMP_NO, the employee a row refers to.
            /// </summary>
            public string RefEmpNo = "";
            /// <summary>
            /// Drops rows flagged IS_REF = 1 but keeps rows where IS_REF is NULL.
            /// </summary>
            public bool ExcludeRefRec = false;
            /// <summary>
            /// OnlyReplacedByOthEmp and CheckRefEmpNoNotNull both require a filled REF_EMP_NO. The
            /// Check... forms also trim, so a value made only of spaces fails them but passes
            /// OnlyReplacedByOthEmp.
            /// </summary>
            public bool OnlyReplacedByOthEmp = false;
            public bool CheckRefEmpNoNotNull= false;
            public bool CheckRef2EmpNoNotNull = false;
            /// <summary>
            /// OnlyAdjustedRecords and OnlyNotAdjustedRecords test different conditions. Adjusted
            /// looks at many columns, while not-adjusted checks only the three approval flags, so a
            /// row can fail both.
            /// </summary>
            public bool OnlyAdjustedRecords = false;
            public bool OnlyNotAdjustedRecords = false;
            /// <summary>
            /// Adds nothing unless FromDate and ToDate are both set; the date range itself comes
            /// from the FromDate/ToDate block.
            /// </summary>
            public bool OnlyApprovedByAllSupsWithinSameApprovalFlow = false;
            /// <summary>
            /// These compare IS_APPROVED with 2 and with 1, the values the reject methods and
            /// CompleteCrewChange write. Setting both flags returns no rows.
            /// </summary>
            public bool OnlyNotCompletedCrewChange = false;
            public bool OnlyCompletedCrewChange = false;
            /// <summary>
            /// Drops rows with IS_APPROVED = 2. Under SQL null rules, rows where IS_APPROVED is
            /// NULL are dropped too.
            /// </summary>
            public bool OnlyNotPending = false;
            /// <summary>
            /// Matched against REF2_EMP_NO, the column UpdateForReplacedCrewAdjustment fills from
            /// ReplacedForEmpNo.
            /// </summary>
            public string RepForEmpNo = "";
            public string RigIn = "";
            /// <summary>
            /// Adds an equality test on IS_OT_UT.
            /// </summary>
            public string IsOTUT = "";
            /// <summary>
            /// The text "0" keeps rows with IS_ORIGINAL_INFO = 0. Any other non-empty text keeps
            /// rows where the column is NULL or not 0.
            /// </summary>
            public string IsOriginalInfo = "";
        }

        /// <summary>
        /// Bundles everything Open needs. A new instance selects Field.Default, OrderBy.Default,
        /// GroupBy.Default and TableName.EmpCalendar, because each of those is the zero member of
        /// its enum.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
            public TableName TableName;

            /// <summary>
            /// Each Parameter gets its own Query, so filters never leak between calls. Open does
            /// write normalised dates back into this Query, however.
            /// </summary>
            public Query Query = new CrewEmpCalendarAdapter.Query();
        }
        #endregion

        /// <summary>
        /// Shared by the update methods that pass value and key dictionaries to DoUpdate. They
        /// always pass false as its second argument, whatever bWithTrans they were given.
        /// </summary>
        private DataWriterAdapter adpWriter = new DataWriterAdapter();

        public CrewEmpCalendarAdapter()
        {
            Parameter prm = new Parameter();
            prm.Field = Field.Default;
            prm.GroupBy = GroupBy.Default;
            prm.OrderBy = OrderBy.Default;
            prm.TableName = TableName.EmpCalendar;
        }

        /// <summary>
        /// Builds one SELECT from prm and loads it into DbConn's data set under sTblName. It
        /// returns true when OpenTable succeeds; otherwise ErrMsg is set and it returns false,
        /// including when an early date check fails and no SQL runs. Placeholders are keyed by
        /// DbConn.GetParamSyntax() plus a name, and dic.Add throws on a repeated key, which is why
        /// pairs like RIG_CODE and EX_RIG_CODE use distinct names.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTblName, Parameter prm)
        {
            bool isOk = false;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The switch below supplies only the column list; FROM, WHERE and ORDER BY are
            // appended after it in a fixed order.
            string sSQL = " SELECT ";

            switch (prm.Field)
            {
                case Field.Default:
                    sSQL += " CEC.* ";
                    break;
                case Field.DefaultWithEmpName:
                    // Each looked-up column is a TOP 1 subquery per row, so a missing EMPLOYEE row
                    // gives NULL rather than dropping the calendar row. REPLACED_NAME resolves
                    // REF_EMP_NO, not EMP_NO.
                    sSQL += 
                        " CEC.*  \n" +
                        "  , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_ALIAS  \n" + 
                        "  , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_NAME  \n" +
                        "  , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO =  CEC.REF_EMP_NO) AS REPLACED_NAME  \n" + 
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS OCCUPATION_CODE " +
                        "  , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS COMPANY_CODE ";

                    if (prm.TableName == TableName.EmpCalendarBackup)
                    {
                        sSQL += " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.DELETED_BY) AS DELETED_BY_EMP_NAME  \n ";
                    }
                    break;
                case Field.CountRow:
                    // Returns one row with a single TOTAL column. Pair it with OrderBy.Default or
                    // OrderBy.CountRow: those add nothing, and an ORDER BY on a plain column is
                    // not valid beside an ungrouped COUNT.
                    sSQL += " COUNT(1) AS TOTAL ";
                    break;
                case Field.Distinct_EmpNo_Codes_WorkCodes_StartDate_EndDate:
                    // One row per employee per distinct rig, shift, crew group and hitch
                    // start/end, which gives an employee's on/off periods rather than individual
                    // days.
                    sSQL += " DISTINCT CEC.EMP_NO, CEC.RIG_CODE, CEC.SHIFT_CODE, CEC.CREW_GROUP, CEC.START_DATE, CEC.END_DATE \n" +
                        " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_NAME \n" +
                        " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_ALIAS \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS COMPANY_CODE ";
                    break;
                case Field.Distinct_EmpNo_Codes_WorkCodes:
                    sSQL += " DISTINCT CEC.EMP_NO, CEC.RIG_CODE, CEC.SHIFT_CODE, CEC.CREW_GROUP \n" +
                        " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_NAME \n" +
                        " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_ALIAS \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS COMPANY_CODE ";
                    break;
                case Field.Distinct_EmpNo_Codes:
                    sSQL += " DISTINCT CEC.EMP_NO \n" +
                        " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_NAME \n" +
                        " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_ALIAS \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS COMPANY_CODE ";
                    break;
                case Field.Distinct_EmpNo_Codes_WorkCodes_WorkStatus:
                    sSQL += " DISTINCT CEC.EMP_NO, CEC.RIG_CODE, CEC.SHIFT_CODE, CEC.CREW_GROUP, CEC.PLAN_STATUS, CEC.ACTUAL_STATUS, CEC.DETAILS_STATUS \n" +
                        " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_NAME \n" +
                        " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS EMP_ALIAS \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.EMP_NO) AS COMPANY_CODE ";
                    break;
                case Field.Distinct_Year_EmpNo_Rig_Shift_CrewGroup:
                    // Unlike the other Distinct_... lists, this one adds no EMPLOYEE lookups.
                    sSQL += " DISTINCT YEAR,CEC.EMP_NO, CEC.RIG_CODE, CEC.SHIFT_CODE, CEC.CREW_GROUP";
                    break;
                default:
                    break;
            }

            // Both tables use the alias CEC, which every later clause depends on.
            if (prm.TableName == TableName.EmpCalendarBackup)
            {
                sSQL += "  FROM CREW_EMP_CLD_BAK CEC  \n ";
            }
            else
            {
                sSQL += "  FROM CREW_EMP_CLD CEC  \n ";
            }

            // A clause that is always true, so every optional filter below can start with AND
            // without tracking whether a condition has already been written.
            sSQL += "  WHERE 1 = 1 \n ";
            // The explicit NULL test is needed because IS_REF <> 1 is unknown for NULL in SQL,
            // which would drop rows that never had the flag set.
            if (prm.Query.ExcludeRefRec)
            {
                sSQL += " AND (CEC.IS_REF <> 1  OR CEC.IS_REF IS NULL ) \n";
            }
            if (!String.IsNullOrEmpty(prm.Query.Year))
            {
                sSQL += " AND CEC.YEAR = " + DbConn.GetParamSyntax() + "YEAR  \n";
                dic.Add(DbConn.GetParamSyntax() + "YEAR", prm.Query.Year.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.IsOriginalInfo))
            {
                // Only the exact text "0" after trimming selects the = 0 branch. "1", "yes" or
                // "00" all fall into the NULL-or-non-zero branch.
                if (prm.Query.IsOriginalInfo.Trim().Equals("0"))
                {
                    sSQL += " AND CEC.IS_ORIGINAL_INFO = 0 \n";
                }
                else
                {
                    sSQL += " AND ( CEC.IS_ORIGINAL_INFO IS NULL OR CEC.IS_ORIGINAL_INFO <> 0 ) \n";
                }
            }
            if (!String.IsNullOrEmpty(prm.Query.RepForEmpNo))
            {
                sSQL += " AND CEC.REF2_EMP_NO = " + DbConn.GetParamSyntax() + "REF2_EMP_NO  \n";
                dic.Add(DbConn.GetParamSyntax() + "REF2_EMP_NO", prm.Query.RepForEmpNo.Trim());
            }
            // These three use separate parameter names (IS_APPROVED, _1 and _2), so more than one
            // can be set without a duplicate dictionary key.
            if (prm.Query.OnlyNotCompletedCrewChange)
            {
                sSQL += " AND CEC.IS_APPROVED = " + DbConn.GetParamSyntax() + "IS_APPROVED  \n";
                dic.Add(DbConn.GetParamSyntax() + "IS_APPROVED", 2);
            }
            if (prm.Query.OnlyCompletedCrewChange)
            {
                sSQL += " AND CEC.IS_APPROVED = " + DbConn.GetParamSyntax() + "IS_APPROVED_1  \n";
                dic.Add(DbConn.GetParamSyntax() + "IS_APPROVED_1", 1);
            }
            if (prm.Query.OnlyNotPending)
            {
                sSQL += " AND CEC.IS_APPROVED <> " + DbConn.GetParamSyntax() + "IS_APPROVED_2  \n";
                dic.Add(DbConn.GetParamSyntax() + "IS_APPROVED_2", 2);
            }
            // Both dates are parsed here only so that bad input fails with "Invalid Dates.";
            // startDate and endDate are not used in this clause.
            if (prm.Query.OnlyApprovedByAllSupsWithinSameApprovalFlow && (!String.IsNullOrEmpty(prm.Query.FromDate) && !String.IsNullOrEmpty(prm.Query.ToDate) ) )
            {
                string startDate = "";
                string endDate = "";
                try
                {
                    startDate = DateTime.Parse(prm.Query.FromDate.Trim()).ToString("yyyy-MM-dd");
                    endDate = DateTime.Parse(prm.Query.ToDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Dates.";
                    return false;
                }

                // Each level passes when no approver is assigned (NULL or blank) or when one is
                // assigned and that level's flag is '1'. Example: APPROVER_1 set with flag '1',
                // APPROVER_2 blank, APPROVER_3 set with flag '' gives true, true, false, so the
                // row is excluded.
                sSQL += 
                    " AND  \n" +
                    "      (  \n" +
                    "          ((CEC.APPROVER_1 IS NULL OR RTRIM(LTRIM(CEC.APPROVER_1)) = '') OR (CEC.APPROVER_1 IS NOT NULL AND RTRIM(LTRIM(CEC.APPROVER_1)) <> '' AND RTRIM(LTRIM(CEC.APPROVE_BY_LVL1)) = '1' )) AND  \n" +
                    "          ((CEC.APPROVER_2 IS NULL OR RTRIM(LTRIM(CEC.APPROVER_2)) = '') OR (CEC.APPROVER_2 IS NOT NULL AND RTRIM(LTRIM(CEC.APPROVER_2)) <> '' AND RTRIM(LTRIM(CEC.APPROVE_BY_LVL2)) = '1' )) AND \n" +
                    "          ((CEC.APPROVER_3 IS NULL OR RTRIM(LTRIM(CEC.APPROVER_3)) = '') OR (CEC.APPROVER_3 IS NOT NULL AND RTRIM(LTRIM(CEC.APPROVER_3)) <> '' AND RTRIM(LTRIM(CEC.APPROVE_BY_LVL3)) = '1' ))  \n" +
                    "      ) "; 
            }

            if (prm.Query.OnlyAdjustedRecords)
            {
                // Counts a row as adjusted if any approval flag is filled, PLAN_STATUS differs
                // from ACTUAL_STATUS, any of detail status, remark, REF_EMP_NO, REF2_EMP_NO or
                // IS_OT_UT is filled, IS_ORIGINAL_INFO is not 1, or IS_REF is 1. Comparisons on
                // NULL columns are unknown, so a NULL never makes a row count as adjusted by
                // itself.
                sSQL += " AND (  \n" +
                        "       (RTRIM(LTRIM(CEC.APPROVE_BY_LVL1)) <> '' AND CEC.APPROVE_BY_LVL1 IS NOT NULL)  OR  \n" +
                        "         (RTRIM(LTRIM(CEC.APPROVE_BY_LVL2)) <> '' AND CEC.APPROVE_BY_LVL2 IS NOT NULL)  OR  \n" +
                        "         (RTRIM(LTRIM(CEC.APPROVE_BY_LVL3)) <> '' AND CEC.APPROVE_BY_LVL3 IS NOT NULL)  OR  \n" +
                        "         RTRIM(LTRIM(CEC.PLAN_STATUS)) <> RTRIM(LTRIM(CEC.ACTUAL_STATUS)) OR RTRIM(LTRIM(CEC.DETAILS_STATUS)) <> '' OR \n" +
                        "         RTRIM(LTRIM(CEC.REMARK)) <> '' OR RTRIM(LTRIM(CEC.REF_EMP_NO)) <> '' OR RTRIM(LTRIM(CEC.REF2_EMP_NO)) <> '' OR RTRIM(LTRIM(CEC.IS_OT_UT)) <> '' OR \n" +
                        "         CEC.IS_ORIGINAL_INFO <> 1 OR CEC.IS_REF = 1 \n" +
                        "       )  \n";
            }
            if (prm.Query.OnlyNotAdjustedRecords)
            {
                // Checks only that all three approval flags are blank or NULL; status, remark and
                // reference columns are not considered.
                sSQL += " AND ( (RTRIM(LTRIM(CEC.APPROVE_BY_LVL1)) = '' OR CEC.APPROVE_BY_LVL1 IS NULL)   AND   (RTRIM(LTRIM(CEC.APPROVE_BY_LVL2)) = '' OR CEC.APPROVE_BY_LVL2 IS NULL)  AND  (RTRIM(LTRIM(CEC.APPROVE_BY_LVL3)) = '' OR CEC.APPROVE_BY_LVL3 IS NULL) )  \n";
            }
            if (prm.Query.CheckRefEmpNoNotNull)
            {
                sSQL += " AND ( CEC.REF_EMP_NO IS NOT NULL AND RTRIM(LTRIM(CEC.REF_EMP_NO)) <> '' )  \n";
            }
            if (prm.Query.CheckRef2EmpNoNotNull)
            {
                sSQL += " AND ( CEC.REF2_EMP_NO IS NOT NULL AND RTRIM(LTRIM(CEC.REF2_EMP_NO)) <> '' )  \n";
            }
            if (prm.Query.OnlyNullDetailStatus)
            {
                sSQL += " AND ( CEC.DETAILS_STATUS IS NULL OR CEC.DETAILS_STATUS = '' )  \n";
            }
            if (!String.IsNullOrEmpty(prm.Query.ExcludeCrewGroup))
            {
                // This filter and the next few are appended without a trailing newline. The SQL
                // stays valid because every appended clause begins with a space.
                sSQL += " AND CEC.CREW_GROUP <> " + DbConn.GetParamSyntax() + "EX_CREW_GROUP";
                dic.Add(DbConn.GetParamSyntax() + "EX_CREW_GROUP", prm.Query.ExcludeCrewGroup.Trim());
            }
            // Example: CrewIn "A, B" is split on commas into "A" and " B". Each piece is trimmed
            // and bound as IN_CREW_GROUP_0 = "A" and IN_CREW_GROUP_1 = "B", and the clause reads
            // CREW_GROUP in (p0,p1) with the connection's placeholder prefix. A trailing comma
            // yields an empty piece bound as "".
            if (prm.Query.CrewIn != null && !String.IsNullOrEmpty(prm.Query.CrewIn))
            {
                string[] crewIds = prm.Query.CrewIn.Split(',');
                string paramNames = "";
                for (int i = 0; i < crewIds.Length; i++)
                {
                    if (paramNames == "")
                        paramNames = DbConn.GetParamSyntax() + "IN_CREW_GROUP_" + i.ToString();
                    else
                        paramNames = paramNames + "," + DbConn.GetParamSyntax() + "IN_CREW_GROUP_" + i.ToString();
                    dic.Add(DbConn.GetParamSyntax() + "IN_CREW_GROUP_" + i.ToString(), crewIds[i].Trim());
                }
                sSQL += " AND CEC.CREW_GROUP in (" + paramNames + ")";
            }
            if (!String.IsNullOrEmpty(prm.Query.ExcludeRig))
            {
                sSQL += " AND CEC.RIG_CODE <> " + DbConn.GetParamSyntax() + "EX_RIG_CODE";
                dic.Add(DbConn.GetParamSyntax() + "EX_RIG_CODE", prm.Query.ExcludeRig.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.ExcludeShift))
            {
                sSQL += " AND CEC.SHIFT_CODE <> " + DbConn.GetParamSyntax() + "EX_SHIFT_CODE";
                dic.Add(DbConn.GetParamSyntax() + "EX_SHIFT_CODE", prm.Query.ExcludeShift.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.ShiftIn))
            {
                
                // The same split-and-bind pattern as CrewIn, with IN_SHIFT_CODE_n names, so a
                // shift list and a crew list can be combined in one call.
                string[] shiftIds = prm.Query.ShiftIn.Split(',');
                string paramNames = "";
                for (int i = 0; i < shiftIds.Length; i++)
                {
                    if (paramNames == "")
                        paramNames = DbConn.GetParamSyntax() + "IN_SHIFT_CODE_" + i.ToString();
                    else
                        paramNames = paramNames + "," + DbConn.GetParamSyntax() + "IN_SHIFT_CODE_" + i.ToString();
                    dic.Add(DbConn.GetParamSyntax() + "IN_SHIFT_CODE_" + i.ToString(), shiftIds[i].Trim());
                }
                sSQL += " AND CEC.SHIFT_CODE in (" + paramNames + ")";
            }
            if (!String.IsNullOrEmpty(prm.Query.RigIn))
            {
                // The same pattern again, with IN_RIG_CODE_n names. It can be combined with
                // RigCode and ExcludeRig; all of them must hold.
                string[] rigIds = prm.Query.RigIn.Split(',');
                string paramNames = "";
                for (int i = 0; i < rigIds.Length; i++)
                {
                    if (paramNames == "")
                    {
                        paramNames = DbConn.GetParamSyntax() + "IN_RIG_CODE_" + i.ToString();

                    }
                    else
                        paramNames = paramNames + "," + DbConn.GetParamSyntax() + "IN_RIG_CODE_" + i.ToString();
                    dic.Add(DbConn.GetParamSyntax() + "IN_RIG_CODE_" + i.ToString(), rigIds[i].Trim());
                }
                sSQL += " AND CEC.RIG_CODE in (" + paramNames + ")";
            }

            if (!String.IsNullOrEmpty(prm.Query.EmpNoLike))
            {
                // Upper-casing both the column and the bound value makes the LIKE case-insensitive
                // whatever the database collation is.
                sSQL += " AND ( UPPER(CEC.EMP_NO) LIKE " + DbConn.ParamSyntax + "LIKE_EMP_NO )";
                dic.Add(DbConn.ParamSyntax + "LIKE_EMP_NO", "%" + prm.Query.EmpNoLike.Trim().ToUpper() + "%");
            }

            if (!String.IsNullOrEmpty(prm.Query.EmpNoToCheckSameOcu))
            {
                // The inner subquery finds the occupation codes of the given employee, and the
                // outer one finds every employee holding any of those codes. If the employee has
                // no EMPLOYEE row, the list is empty and no rows are returned.
                sSQL += " AND ( CEC.EMP_NO IN ( SELECT EMP_NO FROM EMPLOYEE WHERE OCCUPATION_CODE IN (SELECT OCCUPATION_CODE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "SAME_OCU_EMP_NO ) ) ) ";
                dic.Add(DbConn.ParamSyntax + "SAME_OCU_EMP_NO", prm.Query.EmpNoToCheckSameOcu.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.EmpNameLike))
            {
                sSQL += " AND ( CEC.EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE UPPER(EMP_NAME) LIKE " + DbConn.ParamSyntax + "LIKE_EMP_NAME ) ) ";
                dic.Add(DbConn.ParamSyntax + "LIKE_EMP_NAME", "%" + prm.Query.EmpNameLike.Trim().ToUpper() + "%");
            }


            if (!String.IsNullOrEmpty(prm.Query.ExcludeEmpNo))
            {
                sSQL += " AND CEC.EMP_NO <> " + DbConn.GetParamSyntax() + "EX_EMP_NO";
                dic.Add(DbConn.GetParamSyntax() + "EX_EMP_NO", prm.Query.ExcludeEmpNo.Trim());
            }

            // ID is bound as trimmed text, not converted to a number.
            if (!String.IsNullOrEmpty(prm.Query.ID))
            {
                sSQL += " AND CEC.ID = " + DbConn.GetParamSyntax() + "ID";
                dic.Add(DbConn.GetParamSyntax() + "ID", prm.Query.ID.Trim());
            }
            
            if (!String.IsNullOrEmpty(prm.Query.EmpNo))
            {
                    sSQL += " AND CEC.EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO";
                    dic.Add(DbConn.GetParamSyntax() + "EMP_NO", prm.Query.EmpNo.Trim());
            }

            // EmpList is trimmed before the emptiness test, so only non-null values reach here,
            // and a list of spaces alone is treated as empty.
            if (!String.IsNullOrEmpty(prm.Query.EmpList.Trim()))
            {
                string[] empIds = prm.Query.EmpList.Split(',');
                string paramNames = "";
                for (int i = 0; i < empIds.Length; i++)
                {
                    if (paramNames == "")
                    {
                        paramNames = DbConn.GetParamSyntax() + "IN_EMP_NO_" + i.ToString();

                    }
                    else
                        paramNames = paramNames + "," + DbConn.GetParamSyntax() + "IN_EMP_NO_" + i.ToString();
                    dic.Add(DbConn.GetParamSyntax() + "IN_EMP_NO_" + i.ToString(), empIds[i].Trim());
                }
                sSQL += " AND (CEC.EMP_NO IN (" + paramNames + ")) ";
            }

            // Each date in the list is bound as the trimmed text the caller gave. Matching
            // therefore depends on the database converting that text to the DATE column's type.
            if (!String.IsNullOrEmpty(prm.Query.DateList.Trim()))
            {
                string[] empIds = prm.Query.DateList.Split(',');
                string paramNames = "";
                for (int i = 0; i < empIds.Length; i++)
                {
                    if (paramNames == "")
                    {
                        paramNames = DbConn.GetParamSyntax() + "IN_DATE_" + i.ToString();

                    }
                    else
                        paramNames = paramNames + "," + DbConn.GetParamSyntax() + "IN_DATE_" + i.ToString();
                    dic.Add(DbConn.GetParamSyntax() + "IN_DATE_" + i.ToString(), empIds[i].Trim());
                }
                sSQL += " AND (CEC.[DATE] IN (" + paramNames + ")) ";
            }

            if (!String.IsNullOrEmpty(prm.Query.RigCode)) 
            {
                sSQL += " AND CEC.RIG_CODE = " + DbConn.GetParamSyntax() + "RIG_CODE"; 
                dic.Add(DbConn.GetParamSyntax() + "RIG_CODE", prm.Query.RigCode.Trim()); 
            }
            
            if (!String.IsNullOrEmpty(prm.Query.ShiftCode))
            {
                    sSQL += " AND CEC.SHIFT_CODE = " + DbConn.GetParamSyntax() + "SHIFT_CODE";
                    dic.Add(DbConn.GetParamSyntax() + "SHIFT_CODE", prm.Query.ShiftCode.Trim());
            }

            // The parsed value replaces prm.Query.Date, so the caller's Query holds yyyy-MM-dd
            // afterwards. Parsing uses the current culture's date rules.
            if (!String.IsNullOrEmpty(prm.Query.Date))
            {
                try
                {
                    prm.Query.Date = DateTime.Parse(prm.Query.Date.Trim()).ToString("yyyy-MM-dd"); 
                }
                catch
                {
                    this.ErrMsg = "Invalid Dates.";
                    return false;
                }

                sSQL += " AND CEC.[DATE] = " + DbConn.GetParamSyntax() + "DATE_1"; 
                dic.Add(DbConn.GetParamSyntax() + "DATE_1", prm.Query.Date.Trim()); 
            }

            // The two dates are written into the statement as quoted yyyy-MM-dd text rather than
            // bound. They only reach the SQL after DateTime.Parse has accepted them. If ToDate is
            // before FromDate, BETWEEN matches nothing.
            if (!String.IsNullOrEmpty(prm.Query.FromDate) && !String.IsNullOrEmpty(prm.Query.ToDate))
            {
                string startDate = "";
                string endDate = "";
                try
                {
                    startDate = DateTime.Parse(prm.Query.FromDate.Trim()).ToString("yyyy-MM-dd");
                    endDate = DateTime.Parse(prm.Query.ToDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Dates.";
                    return false;
                }
                sSQL += " AND ( CEC.[DATE] BETWEEN '" + startDate + "' AND '" + endDate + "' )"; 
            }

            if (!String.IsNullOrEmpty(prm.Query.PlanStatus)) 
            {
                    sSQL += " AND CEC.PLAN_STATUS = " + DbConn.GetParamSyntax() + "PLAN_STATUS";
                    dic.Add(DbConn.GetParamSyntax() + "PLAN_STATUS", prm.Query.PlanStatus.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ActualStatus))
            {
                    sSQL += " AND CEC.ACTUAL_STATUS = " + DbConn.GetParamSyntax() + "ACTUAL_STATUS";
                    dic.Add(DbConn.GetParamSyntax() + "ACTUAL_STATUS", prm.Query.ActualStatus.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.DetailStatus)) 
            {
                    sSQL += " AND CEC.DETAILS_STATUS = " + DbConn.GetParamSyntax() + "DETAILS_STATUS";
                    dic.Add(DbConn.GetParamSyntax() + "DETAILS_STATUS", prm.Query.DetailStatus.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ApproveByLvl1))
            {
                    sSQL += " AND CEC.APPROVE_BY_LVL1 = " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL1";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL1", prm.Query.ApproveByLvl1.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ApproveByLvl2))
            {
                    sSQL += " AND CEC.APPROVE_BY_LVL2 = " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL2";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL2", prm.Query.ApproveByLvl2.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ApproveByLvl3))
            {
                    sSQL += " AND CEC.APPROVE_BY_LVL3 = " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL3";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL3", prm.Query.ApproveByLvl3.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ExcludeApproveByLvl1))
            {
                sSQL += " AND CEC.APPROVE_BY_LVL1 <> " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL1";
                dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL1", prm.Query.ExcludeApproveByLvl1.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ExcludeApproveByLvl2))
                {
                    sSQL += " AND CEC.APPROVE_BY_LVL2 <> " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL2";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL2", prm.Query.ExcludeApproveByLvl2.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.ExcludeApproveByLvl3))
            {
                    sSQL += " AND CEC.APPROVE_BY_LVL3 <> " + DbConn.GetParamSyntax() + "APPROVE_BY_LVL3";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVE_BY_LVL3", prm.Query.ExcludeApproveByLvl3.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.Approver1))
            {
                    sSQL += " AND CEC.APPROVER_1 = " + DbConn.GetParamSyntax() + "APPROVER_1";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVER_1", prm.Query.Approver1.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.Approver2))
            {
                    sSQL += " AND CEC.APPROVER_2 = " + DbConn.GetParamSyntax() + "APPROVER_2";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVER_2", prm.Query.Approver2.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.Approver3)) 
            {
                    sSQL += " AND CEC.APPROVER_3 = " + DbConn.GetParamSyntax() + "APPROVER_3";
                    dic.Add(DbConn.GetParamSyntax() + "APPROVER_3", prm.Query.Approver3.Trim());
            }

            if (!String.IsNullOrEmpty(prm.Query.EntryBy))
            {
                    sSQL += " AND CEC.ENTRY_BY = " + DbConn.GetParamSyntax() + "ENTRY_BY";
                    dic.Add(DbConn.GetParamSyntax() + "ENTRY_BY", prm.Query.EntryBy.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.CrewGroup))
            {
                    sSQL += " AND CEC.CREW_GROUP = " + DbConn.GetParamSyntax() + "CREW_GROUP";
                    dic.Add(DbConn.GetParamSyntax() + "CREW_GROUP", prm.Query.CrewGroup.Trim());
            }
            // The normalised value is written back into the Query, like Date, before START_DATE is
            // compared exactly.
            if (!String.IsNullOrEmpty(prm.Query.HitchStartDate))
            {
                try
                {
                    prm.Query.HitchStartDate = DateTime.Parse(prm.Query.HitchStartDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid On-Board Date.";
                    return false;
                }
                sSQL += " AND CEC.[START_DATE] = " + DbConn.GetParamSyntax() + "START_DATE";
                dic.Add(DbConn.GetParamSyntax() + "START_DATE", prm.Query.HitchStartDate.Trim());
            }
            if (!String.IsNullOrEmpty(prm.Query.HitchEndDate))
            {
                try
                {
                    prm.Query.HitchEndDate = DateTime.Parse(prm.Query.HitchEndDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Off-Board Date.";
                    return false;
                }
                sSQL += " AND CEC.[END_DATE] = " + DbConn.GetParamSyntax() + "END_DATE";
                dic.Add(DbConn.GetParamSyntax() + "END_DATE", prm.Query.HitchEndDate.Trim());
            }

            // Keeps rows whose shift, according to a CREW_GRP_HDR period covering the row's date,
            // shares a DAY_OF_WEEK with the shift that the ExcludeEmpNo employee has on that same
            // date. The inner lookup always reads CREW_EMP_CLD, even when Open targets the backup
            // table.
            if (prm.Query.CheckPairWorkingPattern && !String.IsNullOrEmpty(prm.Query.ExcludeEmpNo) )
            {
                sSQL +=
                        " AND CEC.[SHIFT_CODE] IN ( \n" + 
                         "                  SELECT DISTINCT CGH2.SHIFT_CODE \n" +
                         "                 FROM CREW_GRP_HDR CGH2  \n" + 
                         "                 WHERE (CEC.[DATE] BETWEEN CGH2.START_DATE AND CGH2.END_DATE) AND CGH2.DAY_OF_WEEK IN (  \n" + 
                         "                       SELECT DISTINCT CGH.DAY_OF_WEEK FROM CREW_EMP_CLD CEC1 , CREW_GRP_HDR CGH WHERE CGH.SHIFT_CODE = CEC1.SHIFT_CODE  \n" + 
                         "                       AND ( CEC1.[DATE] BETWEEN CGH.START_DATE AND CGH.END_DATE ) AND CEC1.EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_10  AND CEC1.[DATE] = CEC.[DATE] \n" + 
                         "                  )  \n" +
                         "                          ) \n " ;
                dic.Add(DbConn.GetParamSyntax() + "EMP_NO_10", prm.Query.ExcludeEmpNo.Trim());
            }

            // FromDate and ToDate are parsed without a null or empty check. Missing dates raise an
            // exception inside the try, and the method returns false with "Invalid Dates.".
            if (prm.Query.ExcludeReplacedEmp)
            {
                string startDate = "";
                string endDate = "";
                try
                {
                    startDate = DateTime.Parse(prm.Query.FromDate.Trim()).ToString("yyyy-MM-dd");
                    endDate = DateTime.Parse(prm.Query.ToDate.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Dates.";
                    return false;
                }
                // The subquery drops NULL and empty REF_EMP_NO values because NOT IN against a set
                // containing NULL matches nothing in SQL, which would otherwise empty the whole
                // result.
                sSQL += " AND CEC.[EMP_NO] NOT IN ( SELECT DISTINCT CEC_SUB.REF_EMP_NO FROM CREW_EMP_CLD CEC_SUB WHERE ( CEC_SUB.[DATE] BETWEEN '" + startDate + "' AND '" + endDate + "' ) AND (CEC_SUB.REF_EMP_NO IS NOT NULL AND CEC_SUB.REF_EMP_NO <> '') )  \n ";
            }

                if (!String.IsNullOrEmpty(prm.Query.RefEmpNo))
                {
                    sSQL += " AND CEC.[REF_EMP_NO] = " + DbConn.GetParamSyntax() + "REF_EMP_NO   \n ";
                    dic.Add(DbConn.GetParamSyntax() + "REF_EMP_NO", prm.Query.RefEmpNo.Trim());
                }

            if (prm.Query.OnlyReplacedByOthEmp)
            {
                sSQL += " AND ( CEC.[REF_EMP_NO] IS NOT NULL AND CEC.[REF_EMP_NO] <> '' )  \n ";
            }

                if (!String.IsNullOrEmpty(prm.Query.IsOTUT))
                {
                    sSQL += " AND CEC.[IS_OT_UT] = " + DbConn.GetParamSyntax() + "IS_OT_UT   \n ";
                    dic.Add(DbConn.GetParamSyntax() + "IS_OT_UT", prm.Query.IsOTUT.Trim());
                }
            // ORDER BY must come after every WHERE clause, so this switch runs last, just before
            // the statement executes.
            switch (prm.OrderBy)
            {
                case OrderBy.Default:
                    break;
                case OrderBy.CountRow:
                    break;
                case OrderBy.EmpNo_Date:
                    sSQL += " ORDER BY CEC.EMP_NO , CEC.[DATE] ";
                    break;
                case OrderBy.EmpNo:
                    sSQL += " ORDER BY CEC.EMP_NO ";
                    break;
                case OrderBy.Date:
                    sSQL += " ORDER BY CEC.[DATE] ASC ";
                    break;
                case OrderBy.DeletedDate_Date:
                    // With the live table this case adds nothing, since CREW_EMP_CLD has no
                    // DELETED_DATE column in the statements this adapter writes.
                    if (prm.TableName == TableName.EmpCalendarBackup)
                    {
                        sSQL += " ORDER BY CEC.DELETED_DATE, CEC.[DATE] ASC ";
                    }
                    break;
                default:
                    break;
            }

            // OpenTable receives the finished statement and the parameter dictionary, and fills
            // the sTblName table. Its error text becomes this adapter's ErrMsg.
            isOk = DbConn.OpenTable(sSQL, sTblName, dic);
            if (!isOk)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }

        
        /// <summary>
        /// Reads an employee's days with employee names, ordered by employee then date. The start
        /// and end values are turned into text with ToString and then parsed again by Open, so a
        /// DateTime argument passes through the current culture's format and back. A null date
        /// throws NullReferenceException here, before Open runs.
        /// </summary>
        public bool OpenEmpCalendar(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate, string sRig, string sShift, string sCrewGroup, string sMultiShift, string sMultiCrew)
        {
            Parameter prm = new Parameter();
            prm.Field = Field.DefaultWithEmpName;
            prm.Query.EmpNo = sEmpNo;
            prm.Query.FromDate = dStartDate.ToString();
            prm.Query.ToDate = dEndDate.ToString();
            prm.OrderBy = OrderBy.EmpNo_Date; 
            prm.Query.RigCode = sRig;
            prm.Query.ShiftCode = sShift;
            prm.Query.CrewGroup = sCrewGroup;
            prm.Query.ShiftIn = sMultiShift;
            prm.Query.CrewIn = sMultiCrew;
            return this.Open(ref DbConn, sTblName, prm);
        }

        /// <summary>
        /// Returns the calendar rows of employees who are named as REF_EMP_NO by other rows, on the
        /// same dates, but only where the named employee's own row has a DETAILS_STATUS. Every
        /// filter argument applies to the referring row inside tbl1, not to the returned row. So
        /// sEmpNo picks whose references to follow, not whose rows come back.
        /// </summary>
        public bool OpenRefEmpCalendar(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate, string sRig, string sShift, string sCrewGroup, string sMultiShift, string sMultiCrew)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // The statement is left open inside the derived table tbl1 so that the optional
            // filters below can be appended to its WHERE clause before it is closed with the join.
            string strSQL =
                "select CE.* \n" +
                "  , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CE.EMP_NO) AS EMP_NAME \n" +
                    " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CE.EMP_NO) AS EMP_ALIAS \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CE.EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CE.EMP_NO) AS COMPANY_CODE " +
                "from CREW_EMP_CLD as CE \n" +
                " inner join ( \n" +
                "	 select EMP_NO,[DATE],REF_EMP_NO from CREW_EMP_CLD \n" +
                " where REF_EMP_NO is not null and REF_EMP_NO<>'' \n" +
                "	";
            if (!String.IsNullOrEmpty(sEmpNo))
            {
                strSQL = strSQL + " and EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                dic.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            }

            // Dates apply only when both are non-null. They are bound as DateTime values through
            // Convert.ToDateTime, which throws for text that cannot be converted.
            if (dStartDate!=null && dEndDate!=null)
            {
                strSQL += " and [DATE] BETWEEN " + DbConn.ParamSyntax + "DATE_FROM and " + DbConn.ParamSyntax + "DATE_TO";
                dic.Add(DbConn.ParamSyntax + "DATE_FROM", Convert.ToDateTime(dStartDate));
                dic.Add(DbConn.ParamSyntax + "DATE_TO", Convert.ToDateTime(dEndDate));
            }

            if (!String.IsNullOrEmpty(sRig))
            {
                strSQL = strSQL + " and RIG_CODE=" + DbConn.ParamSyntax + "RIG_CODE";
                dic.Add(DbConn.ParamSyntax + "RIG_CODE", sRig.Trim());
            }

            if (!String.IsNullOrEmpty(sShift))
            {
                strSQL = strSQL + " and SHIFT_CODE=" + DbConn.ParamSyntax + "SHIFT_CODE";
                dic.Add(DbConn.ParamSyntax + "SHIFT_CODE", sShift.Trim());
            }

            if (!String.IsNullOrEmpty(sCrewGroup))
            {
                strSQL = strSQL + " and CREW_GROUP=" + DbConn.ParamSyntax + "CREW_GROUP";
                dic.Add(DbConn.ParamSyntax + "CREW_GROUP", sCrewGroup.Trim());
            }

            if (!String.IsNullOrEmpty(sMultiShift))
            {
                // The "in (" opener is written before the loop and the closing parenthesis after
                // it. A list that yields no parameters cannot happen, because Split always returns
                // at least one piece.
                string[] list = sMultiShift.Split(',');
                string strIn = "";
                strSQL += " and SHIFT_CODE in (";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "SHIFT_CODE_" + i.ToString();
                    dic.Add(DbConn.ParamSyntax + "SHIFT_CODE_" + i.ToString(), list[i].Trim());
                }
                strSQL += strIn + ")";
            }

            if (!String.IsNullOrEmpty(sMultiCrew))
            {
                string[] list = sMultiCrew.Split(',');
                string strIn = "";
                strSQL += " and CREW_GROUP in (";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "CREW_GROUP_" + i.ToString();
                    dic.Add(DbConn.ParamSyntax + "CREW_GROUP_" + i.ToString(), list[i].Trim());
                }
                strSQL += strIn + ")";
            }

            // Closes tbl1 and joins back to CREW_EMP_CLD on the referenced employee number and the
            // same DATE. An employee referenced on several dates produces one row per date.
            strSQL += 
                " \n" +
                "	 ) as tbl1 on CE.EMP_NO=tbl1.REF_EMP_NO and tbl1.[DATE]=CE.[DATE] \n";

            // This WHERE applies to CE, the referenced employee's own row, after the join.
            strSQL +=
                " WHERE CE.DETAILS_STATUS IS NOT NULL AND CE.DETAILS_STATUS<>''";

            bool isOk = DbConn.OpenTable(strSQL, false, sTblName, dic);
            if (!isOk)
                this.ErrMsg = DbConn.ErrMsg;
            return isOk;
        }

        /// <summary>
        /// Returns rows whose REF2_EMP_NO names another employee, on dates where that named
        /// employee's own row has a DETAILS_STATUS. Unlike OpenRefEmpCalendar, the returned columns
        /// are those of the referring row tbl1; REPLACED_NAME is looked up from its REF_EMP_NO.
        /// sRef2RigIn is the only filter applied to the named employee's row.
        /// </summary>
        public bool OpenRef2EmpCalendar(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate, string sRig, string sShift, string sCrewGroup, string sMultiShift, string sMultiCrew,
                                         string sRef2RigIn, string sPlanStatus, string sActualStatus, string sDetailStatus)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // EMP_NAME and the other lookups use tbl1.EMP_NO, so names describe the referring
            // employee, not the employee named in REF2_EMP_NO.
            string strSQL =
                "SELECT tbl1.* \n" +
                "  , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = tbl1.EMP_NO) AS EMP_NAME \n" +
                " , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = tbl1.EMP_NO) AS EMP_ALIAS \n" +
                "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = tbl1.EMP_NO) AS OCCUPATION_CODE " +
                " , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO =  tbl1.REF_EMP_NO) AS REPLACED_NAME " +
                "  , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = tbl1.EMP_NO) AS COMPANY_CODE " +
                "FROM CREW_EMP_CLD AS CE \n" +
                " INNER JOIN ( \n" +
                "	 SELECT * FROM CREW_EMP_CLD \n" +
                " WHERE REF2_EMP_NO IS NOT NULL AND REF2_EMP_NO <> '' \n" +
                "	";

            if (!String.IsNullOrEmpty(sEmpNo))
            {
                strSQL = strSQL + " AND EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                dic.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            }

            if (dStartDate!=null && dEndDate!=null)
            {
                strSQL += " AND ( [DATE] BETWEEN " + DbConn.ParamSyntax + "DATE_FROM AND " + DbConn.ParamSyntax + "DATE_TO )";
                dic.Add(DbConn.ParamSyntax + "DATE_FROM", Convert.ToDateTime(dStartDate));
                dic.Add(DbConn.ParamSyntax + "DATE_TO", Convert.ToDateTime(dEndDate));
            }

            if (!String.IsNullOrEmpty(sRig))
            {
                strSQL = strSQL + " AND RIG_CODE=" + DbConn.ParamSyntax + "RIG_CODE";
                dic.Add(DbConn.ParamSyntax + "RIG_CODE", sRig.Trim());
            }

            if (!String.IsNullOrEmpty(sPlanStatus))
            {
                strSQL = strSQL + " AND PLAN_STATUS=" + DbConn.ParamSyntax + "PLAN_STATUS";
                dic.Add(DbConn.ParamSyntax + "PLAN_STATUS", sPlanStatus.Trim());
            }

            if (!String.IsNullOrEmpty(sActualStatus))
            {
                strSQL = strSQL + " AND ACTUAL_STATUS=" + DbConn.ParamSyntax + "ACTUAL_STATUS";
                dic.Add(DbConn.ParamSyntax + "ACTUAL_STATUS", sActualStatus.Trim());
            }

            if (!String.IsNullOrEmpty(sDetailStatus))
            {
                strSQL = strSQL + " AND DETAILS_STATUS=" + DbConn.ParamSyntax + "DETAILS_STATUS";
                dic.Add(DbConn.ParamSyntax + "DETAILS_STATUS", sDetailStatus.Trim());
            }

            if (!String.IsNullOrEmpty(sShift))
            {
                strSQL = strSQL + " AND SHIFT_CODE=" + DbConn.ParamSyntax + "SHIFT_CODE";
                dic.Add(DbConn.ParamSyntax + "SHIFT_CODE", sShift.Trim());
            }

            if (!String.IsNullOrEmpty(sCrewGroup))
            {
                strSQL = strSQL + " AND CREW_GROUP=" + DbConn.ParamSyntax + "CREW_GROUP";
                dic.Add(DbConn.ParamSyntax + "CREW_GROUP", sCrewGroup.Trim());
            }

            if (!String.IsNullOrEmpty(sMultiShift))
            {
                string[] list = sMultiShift.Split(',');
                string strIn = "";
                strSQL += " AND SHIFT_CODE in (";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "SHIFT_CODE_" + i.ToString();
                    dic.Add(DbConn.ParamSyntax + "SHIFT_CODE_" + i.ToString(), list[i].Trim());
                }
                strSQL += strIn + ")";
            }

            if (!String.IsNullOrEmpty(sMultiCrew))
            {
                string[] list = sMultiCrew.Split(',');
                string strIn = "";
                strSQL += " AND CREW_GROUP in (";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "CREW_GROUP_" + i.ToString();
                    dic.Add(DbConn.ParamSyntax + "CREW_GROUP_" + i.ToString(), list[i].Trim());
                }
                strSQL += strIn + ")";
            }


            // Joins each referring row to the named employee's row on the same DATE. If the named
            // employee has several rows on that date, the referring row appears once for each.
            strSQL +=
                " \n" +
                "	 ) AS tbl1 ON CE.EMP_NO = tbl1.REF2_EMP_NO AND tbl1.[DATE] = CE.[DATE] \n";

            strSQL +=
                " WHERE CE.DETAILS_STATUS IS NOT NULL AND CE.DETAILS_STATUS <> ''";

            // Placed after the WHERE on CE, so it restricts the named employee's rig, while sRig
            // above restricts the referring row's rig.
            if (!String.IsNullOrEmpty(sRef2RigIn))
            {
                string[] list = sRef2RigIn.Split(',');
                string strIn = "";
                strSQL += " AND CE.RIG_CODE in (";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                    {
                        strIn += ",";
                    }
                    strIn += DbConn.ParamSyntax + "REF2_RIG_CODE_" + i.ToString();
                    dic.Add(DbConn.ParamSyntax + "REF2_RIG_CODE_" + i.ToString(), list[i].Trim());
                }
                strSQL += strIn + ")";
            }

            // Orders by the referring row's date only, so rows for different employees on the same
            // day come back in no set order.
            strSQL += " ORDER BY tbl1.[DATE] ";

            bool isOk = DbConn.OpenTable(strSQL, false, sTblName, dic);
            if (!isOk)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }

        /// <summary>
        /// Shortcut for the full overload with no rig, shift or crew filters; passing null for them
        /// is what turns those filters off.
        /// </summary>
        public bool OpenEmpCalendar(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate)
        {
            return OpenEmpCalendar(ref DbConn, sTblName, sEmpNo, dStartDate, dEndDate, null, null, null, null, null);
        }
        /// <summary>
        /// Reads one employee's rows for one day with the raw columns. Open normalises sDate and
        /// returns false for text it cannot parse.
        /// </summary>
        public bool OpenEmpCalendarByEmpAndDate(ref DbConnect DbConn, string sTblName, string sEmpNo, string sDate)
        {
            Parameter prm = new Parameter();
            prm.Field = Field.Default;
            prm.Query.EmpNo = sEmpNo;
            prm.Query.Date = sDate;
            prm.OrderBy = OrderBy.EmpNo_Date;
            return this.Open(ref DbConn, sTblName, prm);
        }

        /// <summary>
        /// Shortcut for the full overload with no rig, shift or crew filters.
        /// </summary>
        public bool OpenDistinctEmpList(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate)
        {
            return OpenDistinctEmpList(ref DbConn, sTblName, sEmpNo, dStartDate, dEndDate, null, null, null, null, null);
        }

        /// <summary>
        /// Distinct employee and assignment combinations in a range, sorted by employee number
        /// only. Passing null for either date throws.
        /// </summary>
        public bool OpenDistinctEmpList(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate, string sRig, string sShift, string sCrewGroup, string sMultiShift, string sMultiCrew)
        {
            Parameter prm = new Parameter();
            prm.Field = Field.Distinct_EmpNo_Codes_WorkCodes;
            prm.Query.EmpNo = sEmpNo;
            // ToString is called on the date objects before Open validates them, so the text seen
            // by Open depends on the object's own ToString format.
            prm.Query.FromDate = dStartDate.ToString();
            prm.Query.ToDate = dEndDate.ToString();
            prm.OrderBy = OrderBy.EmpNo;
            prm.Query.RigCode = sRig;
            prm.Query.ShiftCode = sShift;
            prm.Query.CrewGroup = sCrewGroup;
            prm.Query.ShiftIn = sMultiShift;
            prm.Query.CrewIn = sMultiCrew;
            return this.Open(ref DbConn, sTblName, prm);
        }

        /// <summary>
        /// Shortcut for the full overload with no rig, shift or crew filters.
        /// </summary>
        public bool OpenEmpOnOffDateByRange(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate)
        {
            return OpenEmpOnOffDateByRange(ref DbConn, sTblName, sEmpNo, dStartDate, dEndDate, null, null, null, null, null);
        }

        /// <summary>
        /// Lists each employee's distinct hitch periods (rig, shift, crew, START_DATE, END_DATE)
        /// that have days within the range, ordered by employee number. As with the other wrappers,
        /// a null date throws.
        /// </summary>
        public bool OpenEmpOnOffDateByRange(ref DbConnect DbConn, string sTblName, string sEmpNo, object dStartDate, object dEndDate, string sRig, string sShift, string sCrewGroup, string sMultiShift, string sMultiCrew)
        {
            Parameter prm = new Parameter();
            prm.Field = Field.Distinct_EmpNo_Codes_WorkCodes_StartDate_EndDate;
            prm.Query.EmpNo = sEmpNo;
            prm.Query.FromDate = dStartDate.ToString();
            prm.Query.ToDate = dEndDate.ToString();
            prm.OrderBy = OrderBy.EmpNo;
            prm.Query.RigCode = sRig;
            prm.Query.ShiftCode = sShift;
            prm.Query.CrewGroup = sCrewGroup;
            prm.Query.ShiftIn = sMultiShift;
            prm.Query.CrewIn = sMultiCrew;
            return this.Open(ref DbConn, sTblName, prm);
        }

        /// <summary>
        /// Finds employees named as REF_EMP_NO on rows of one rig within the range, and returns
        /// each with the rig, shift and crew group from their own rows in the same range. Only
        /// those own rows whose REF2_EMP_NO points back at the referring employee count. Rig and
        /// both dates are required; the Like, crew and shift filters apply to the named employee's
        /// own rows.
        /// </summary>
        public bool OpenRefEmpAndCodes(ref DbConnect DbConn, string sTblName, 
                                       string sFromDate, string sToDate, string sRig,
                                       string sRefEmpNoLike, string sRefEmpNameLike, string sRefCrewGroup, string sRefShift
                                       )
        {
            bool isOk = false;
            Dictionary<string, object> dic = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(sRig) || string.IsNullOrEmpty(sFromDate) || string.IsNullOrEmpty(sToDate))
            {
                this.ErrMsg = "Missing condition.";
                return false;
            }

            // TB1 renames the columns so that EMP_NO is the named employee and REF2_EMP_NO is the
            // referring employee. The outer join then needs CEC0.REF2_EMP_NO to equal the
            // referring employee, which pairs rows that point at each other. DISTINCT removes the
            // duplicates left by many matching days.
            string strSQL =
                " SELECT DISTINCT TB1.*, CEC0.RIG_CODE, CEC0.SHIFT_CODE, CEC0.CREW_GROUP FROM (  \n" +
                "      SELECT  DISTINCT CEC.REF_EMP_NO AS EMP_NO  \n" +
                "              , (SELECT TOP 1 E.EMP_NAME FROM EMPLOYEE E WHERE E.EMP_NO = CEC.REF_EMP_NO) AS EMP_NAME  \n" +
                "              , (SELECT TOP 1 E.EMP_ALIAS FROM EMPLOYEE E WHERE E.EMP_NO = CEC.REF_EMP_NO) AS EMP_ALIAS  \n" +
                        "  , (SELECT TOP 1 E.OCCUPATION_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.REF_EMP_NO) AS OCCUPATION_CODE " +
                        " , (SELECT TOP 1 E.COMPANY_CODE FROM EMPLOYEE E WHERE E.EMP_NO = CEC.REF_EMP_NO) AS COMPANY_CODE " +
                "              ,  CEC.EMP_NO AS REF2_EMP_NO \n" +
                "      FROM CREW_EMP_CLD CEC   \n" +
                "      WHERE 1 = 1  \n" +
                "      AND CEC.RIG_CODE = " + DbConn.GetParamSyntax() + "RIG_CODE  \n" +    
                "      AND ( CEC.REF_EMP_NO IS NOT NULL AND RTRIM(LTRIM(CEC.REF_EMP_NO)) <> '' )   \n" +
                "      AND ( CEC.[DATE] BETWEEN " + DbConn.GetParamSyntax() + "FROM_DATE_1 AND " + DbConn.GetParamSyntax() + "TO_DATE_1 )  \n" +
                "    ) AS TB1 , CREW_EMP_CLD CEC0  \n" +
                "    WHERE CEC0.EMP_NO = TB1.EMP_NO \n" +
                "    AND (CEC0.[DATE] BETWEEN " + DbConn.GetParamSyntax() + "FROM_DATE_2 AND " + DbConn.GetParamSyntax() + "TO_DATE_2 ) \n" +
                " AND TB1.REF2_EMP_NO = CEC0.REF2_EMP_NO "; 

            // The two date occurrences in each half of the query get separate keys with equal
            // values, and the dates are bound as the caller's text without normalisation.
            dic.Add(DbConn.GetParamSyntax() + "RIG_CODE", sRig);
            dic.Add(DbConn.GetParamSyntax() + "FROM_DATE_1", sFromDate);
            dic.Add(DbConn.GetParamSyntax() + "FROM_DATE_2", sFromDate);
            dic.Add(DbConn.GetParamSyntax() + "TO_DATE_1", sToDate);
            dic.Add(DbConn.GetParamSyntax() + "TO_DATE_2", sToDate);

            if (!String.IsNullOrEmpty(sRefEmpNoLike))
            {
                strSQL += " AND ( UPPER(CEC0.EMP_NO) LIKE " + DbConn.ParamSyntax + "LIKE_EMP_NO ) \n ";
                dic.Add(DbConn.ParamSyntax + "LIKE_EMP_NO", "%" + sRefEmpNoLike + "%");
            }

            if (!String.IsNullOrEmpty(sRefEmpNameLike))
            {
                // The name pattern is trimmed and upper-cased to match UPPER(EMP_NAME); the
                // employee-number pattern above is bound as given.
                strSQL += " AND ( CEC0.EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE UPPER(EMP_NAME) LIKE " + DbConn.ParamSyntax + "LIKE_EMP_NAME ) ) \n ";
                dic.Add(DbConn.ParamSyntax + "LIKE_EMP_NAME", "%" + sRefEmpNameLike.Trim().ToUpper() + "%");
            }

            if (!String.IsNullOrEmpty(sRefCrewGroup))
            {
                strSQL += " AND CEC0.CREW_GROUP = " + DbConn.GetParamSyntax() + "REF_CREW_GROUP \n ";
                dic.Add(DbConn.GetParamSyntax() + "REF_CREW_GROUP", sRefCrewGroup);
            }

            if (!String.IsNullOrEmpty(sRefShift))
            {
                strSQL += " AND CEC0.SHIFT_CODE = " + DbConn.GetParamSyntax() + "REF_SHIFT_CODE \n";
                dic.Add(DbConn.GetParamSyntax() + "REF_SHIFT_CODE", sRefShift);
            }

            isOk = DbConn.OpenTable(strSQL, sTblName, dic);
            if (!isOk)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }

        /// <summary>
        /// Loads calendar rows joined with employee details for a report, then derives two more
        /// tables in DbConn's data set. dtSubReport has one row per run of consecutive days, and
        /// dtEmpList has one row per distinct employee assignment. sRptType picks overtime,
        /// undertime, sick or training rows. sStatusMode "APPROVE" drops IS_APPROVED = 2. Both
        /// tables are added under fixed names, so a second call on the same data set throws
        /// DuplicateNameException unless they are removed first.
        /// </summary>
        public bool OpenEmpCldNEmpInfo(ref DbConnect DbConn, string sTblName, string sEmpList, object dStartDate, object dEndDate, string sRig, string sMultiShift, string sMultiCrew, string sRptType = "", string sStatusMode = "")
        {
            bool isOk = false;
            string sSql_TrainInfo = "";

            // For training reports, TRAINING_ID and COURSE_TITLE start as empty placeholders.
            // COURSE_CODE is filled from the course title and COURSE_PROVIDER from
            // CREW_TRAINING_INFO on the same employee and date.
            if (sRptType == BasePage.DetailStatusCode.Training)
            {
                sSql_TrainInfo = " ,'' AS TRAINING_ID, '' AS COURSE_TITLE " +
                                 " , (SELECT TOP 1  CTI.COURSE_TITLE FROM CREW_TRAINING_INFO CTI WHERE CTI.EMP_NO = CE.EMP_NO AND CTI.[DATE] = CE.[DATE] ) AS COURSE_CODE " +
                                 " , (SELECT TOP 1  CTI.COURSE_PROVIDER FROM CREW_TRAINING_INFO CTI WHERE CTI.EMP_NO = CE.EMP_NO AND CTI.[DATE] = CE.[DATE] ) AS COURSE_PROVIDER ";
            }
            Dictionary<string, object> prmDic = new Dictionary<string, object>();
            // The inner joins drop calendar rows whose employee has no EMPLOYEE or EMPMISC row.
            // SALARY is the NEW_SALARY of the latest PAY_EFFECTIVE_DATE in EMP_PROS, or NULL if
            // there is none.
            string strSql = "SELECT E.OCCUPATION_CODE, E.COMPANY_CODE, E.COST_CENTRE_CODE,E.EMP_NAME,E.EMP_ALIAS,E.NATIONAL_CODE,E.EMAIL_AC_NO,E.MOBILE_PHONE,EM.CHAR1 \n" +
                                 "	,(SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE EMP_CODE=CE.EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS SALARY\n" +
                                 sSql_TrainInfo +
                                 " ,CE.* FROM CREW_EMP_CLD AS CE \n" +
                                 "	 INNER JOIN EMPLOYEE AS E ON CE.EMP_NO=E.EMP_NO \n" +
                                 " INNER JOIN EMPMISC AS EM ON CE.EMP_NO=EM.EMP_NO \n\r" +
                                 " WHERE 1 = 1";

            // Start and end are bound as the objects passed in, without conversion, and apply only
            // when both are non-null.
            if (dStartDate != null && dEndDate != null)
            {
                strSql += " AND [DATE] BETWEEN " + DbConn.ParamSyntax + "START_DATE AND " + DbConn.ParamSyntax + "END_DATE";
                prmDic.Add(DbConn.ParamSyntax + "START_DATE", dStartDate);
                prmDic.Add(DbConn.ParamSyntax + "END_DATE", dEndDate);
            }

            if (!String.IsNullOrEmpty(sEmpList))
            {
                string[] list = sEmpList.Split(',');
                string strIn = "";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "IN_EMP_NO_" + i.ToString();
                    // Unlike the other readers, list entries here are bound untrimmed, so "A, B"
                    // binds " B" with its leading space.
                    prmDic.Add(DbConn.ParamSyntax + "IN_EMP_NO_" + i.ToString(), list[i]);
                }
                strSql += " AND CE.EMP_NO IN (" + strIn + ")";
            }

            if (!String.IsNullOrEmpty(sRig))
            {
                strSql += " AND RIG_CODE =" + DbConn.ParamSyntax + "RIG_CODE";
                prmDic.Add(DbConn.ParamSyntax + "RIG_CODE", sRig);
            }

            if (!String.IsNullOrEmpty(sMultiShift))
            {
                string[] list = sMultiShift.Split(',');
                string strIn = "";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "IN_SHIFT_CODE_" + i.ToString();
                    prmDic.Add(DbConn.ParamSyntax + "IN_SHIFT_CODE_" + i.ToString(), list[i]);
                }
                strSql += " AND SHIFT_CODE IN (" + strIn + ")";
            }

            if (!String.IsNullOrEmpty(sMultiCrew))
            {
                string[] list = sMultiCrew.Split(',');
                string strIn = "";
                for (int i = 0; i < list.Length; i++)
                {
                    if (!String.IsNullOrEmpty(strIn))
                        strIn += ",";

                    strIn += DbConn.ParamSyntax + "IN_CREW_GROUP_" + i.ToString();
                    prmDic.Add(DbConn.ParamSyntax + "IN_CREW_GROUP_" + i.ToString(), list[i]);
                }
                strSql += " AND CREW_GROUP IN (" + strIn + ")";
            }

            // Filter By Detail Status 
            if (sRptType == BasePage.DetailStatusCode.OverTime)
            {
                // The report codes are inlined from BasePage.DetailStatusCode constants rather
                // than bound. An sRptType that matches none of the four adds no status filter.
                strSql += " AND IS_OT_UT='" + BasePage.DetailStatusCode.OverTime + "'";
            }
            else if (sRptType == BasePage.DetailStatusCode.UnderTime)
            {
                strSql += " AND IS_OT_UT='" + BasePage.DetailStatusCode.UnderTime + "'";
            }
            else if (sRptType == BasePage.DetailStatusCode.Sick)
            {
                strSql += " AND CE.DETAILS_STATUS = '" + BasePage.DetailStatusCode.Sick + "' ";
            }
            else if (sRptType == BasePage.DetailStatusCode.Training)
            {
                strSql += " AND CE.DETAILS_STATUS = '" + BasePage.DetailStatusCode.Training + "' ";
            }

            if (!String.IsNullOrEmpty(sStatusMode))
            {
                if (sStatusMode == "APPROVE")
                {
                    strSql += " and IS_APPROVED<>2";
                }
            }
            // Sorting by occupation, name and date puts each employee's days together in date
            // order for the report.
            strSql += " order by OCCUPATION_CODE,EMP_NAME,DATE";

            isOk = DbConn.OpenTable(strSql, sTblName, prmDic);
            if (!isOk)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            else
            {
                DataTable dtSubReport = new DataTable("dtSubReport");
                // Works on a copy, so the columns added below do not change the loaded table, and
                // distinct assignments are later read from the loaded table itself.
                DataTable dt = DbConn.dbDataSet.Tables[sTblName].Copy();
                // The four training columns are added only when the query did not return them, so
                // dtSubReport has the same shape for every report type.
                if (!dt.Columns.Contains("TRAINING_ID"))
                    ECrewUtil.AddStringColumn(ref dt, "TRAINING_ID", true);

                if (!dt.Columns.Contains("COURSE_TITLE"))
                    ECrewUtil.AddStringColumn(ref dt, "COURSE_TITLE", true);

                if (!dt.Columns.Contains("COURSE_PROVIDER"))
                    ECrewUtil.AddStringColumn(ref dt, "COURSE_PROVIDER", true);

                if (!dt.Columns.Contains("COURSE_CODE"))
                    ECrewUtil.AddStringColumn(ref dt, "COURSE_CODE", true);


                // TRAINING_ID joins code and provider with the text "[%]" between them. Two days
                // only merge into one segment when this combined value matches.
                if (sRptType == BasePage.DetailStatusCode.Training)
                {
                    CrewTrainingInfoAdapter adpTrain = new CrewTrainingInfoAdapter();
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["TRAINING_ID"] = dr["COURSE_CODE"].ToString().Trim() + "[%]" + dr["COURSE_PROVIDER"].ToString().Trim();
                    }
                }

                // dtSubReport copies every column name as an untyped DataColumn, which defaults to
                // string, so dates and numbers are stored in it as text.
                foreach (DataColumn dc in dt.Columns)
                {

                    dtSubReport.Columns.Add(new DataColumn(dc.ColumnName));
                }
                dtSubReport.Columns.Add(new DataColumn("SUB_START_DATE"));
                dtSubReport.Columns.Add(new DataColumn("SUB_END_DATE"));
                dtSubReport.Columns.Add(new DataColumn("DURATION"));

                // Anonymous-type instances compare by value, so Distinct yields one entry per
                // unique combination of the eight fields. An employee working two rigs or shifts
                // in the range appears twice.
                var distinctEmpNo = DbConn.dbDataSet.Tables[sTblName].AsEnumerable().Select(names => new
                {
                    EMP_NO = names.Field<string>("EMP_NO"),
                    RIG_CODE = names.Field<string>("RIG_CODE"),
                    SHIFT_CODE = names.Field<string>("SHIFT_CODE"),
                    CREW_GROUP = names.Field<string>("CREW_GROUP"),
                    EMP_NAME = names.Field<string>("EMP_NAME"),
                    EMP_ALIAS = names.Field<string>("EMP_ALIAS"),
                    OCCUPATION_CODE = names.Field<string>("OCCUPATION_CODE"),
                    COMPANY_CODE = names.Field<string>("COMPANY_CODE")
                }).Distinct();

                DataTable dtEmpList = new DataTable("dtEmpList");
                dtEmpList.Columns.Add(new DataColumn("EMP_NAME"));
                dtEmpList.Columns.Add(new DataColumn("EMP_NO"));
                dtEmpList.Columns.Add(new DataColumn("EMP_ALIAS"));
                dtEmpList.Columns.Add(new DataColumn("RIG_CODE"));
                dtEmpList.Columns.Add(new DataColumn("SHIFT_CODE"));
                dtEmpList.Columns.Add(new DataColumn("CREW_GROUP"));
                dtEmpList.Columns.Add(new DataColumn("OCCUPATION_CODE"));
                dtEmpList.Columns.Add(new DataColumn("COMPANY_CODE"));

                foreach (var names in distinctEmpNo)
                {
                    DataRow dr = dtEmpList.NewRow();
                    // Nulls become "" and values are trimmed, so dtEmpList never holds DBNull in
                    // these columns.
                    dr["EMP_NO"] = names.EMP_NO == null ? "" : names.EMP_NO.ToString().Trim();
                    dr["RIG_CODE"] = names.RIG_CODE == null ? "" : names.RIG_CODE.ToString().Trim();
                    dr["SHIFT_CODE"] = names.SHIFT_CODE == null ? "" : names.SHIFT_CODE.ToString().Trim();
                    dr["CREW_GROUP"] = names.CREW_GROUP == null ? "" : names.CREW_GROUP.ToString().Trim();
                    dr["EMP_NAME"] = names.EMP_NAME == null ? "" : names.EMP_NAME.ToString().Trim();
                    dr["EMP_ALIAS"] = names.EMP_ALIAS == null ? "" : names.EMP_ALIAS.ToString() == null ? "" : names.EMP_ALIAS.ToString().Trim();
                    dr["OCCUPATION_CODE"] = names.OCCUPATION_CODE == null ?  "" : names.OCCUPATION_CODE.ToString().Trim();
                    dr["COMPANY_CODE"] = names.COMPANY_CODE == null ? "" : names.COMPANY_CODE.ToString().Trim();

                    dtEmpList.Rows.Add(dr);
                }

                // The filter matches on EMP_NO alone. Every day of that employee is walked again
                // for each dtEmpList entry that carries the same number.
                foreach (DataRow drEmpList in dtEmpList.Rows)
                {
                    string expression;
                    expression = " EMP_NO='" + drEmpList["EMP_NO"].ToString().Trim() + "'";
                    DataTable dtEmpCopy;
                    DataRow[] arrFoundRows;
                    // Sorting by assignment and then date keeps each assignment's days contiguous.
                    // The merge below then only needs to compare each row with the next one.
                    arrFoundRows = dt.Select(expression, "EMP_NO,RIG_CODE,SHIFT_CODE,CREW_GROUP,DATE");
                    dtEmpCopy = arrFoundRows.CopyToDataTable();
                    DateTime? detailsStartDate = null;
                    DateTime? detailsEndDate = null;

                    DateTime? prevStartDate = null;
                    DateTime? prevEndDate = null;
                    string strRemark = "";
                    string strOldRemark = "";
                    string strTrainingId = "";
                    string strOldTrainingId = "";

                    // A segment runs from detailsStartDate to the current row. Row i is compared
                    // with row i + 1, and the segment closes when the hitch, remark or training id
                    // changes, when days are not consecutive, or on the last row.
                    int i = 0;
                    foreach (DataRow dr in dtEmpCopy.Rows)
                    {
                        // strOldRemark and strOldTrainingId actually hold the next row's values.
                        // They are reset each pass and stay "" on the last row, or when the
                        // current row's own value is DBNull.
                        strOldRemark = "";
                        strOldTrainingId = "";
                        if (dr["REMARK"] != DBNull.Value && i < dtEmpCopy.Rows.Count - 1)
                        {
                            strOldRemark = dtEmpCopy.Rows[i + 1]["REMARK"].ToString().Trim();

                        }
                        if (dr["TRAINING_ID"] != DBNull.Value && i < dtEmpCopy.Rows.Count - 1)
                        {
                            strOldTrainingId = dtEmpCopy.Rows[i + 1]["TRAINING_ID"].ToString().Trim();
                        }

                        // Either branch leaves prevStartDate and prevEndDate equal to this row's
                        // hitch dates, which are compared below with the next row's.
                        if ((prevStartDate.HasValue || prevEndDate.HasValue) && prevStartDate == Extensions.ToDateTime(dr["START_DATE"]) && prevEndDate == Extensions.ToDateTime(dr["END_DATE"]))
                        {

                        }
                        else
                        {
                            prevStartDate = Convert.ToDateTime(dr["START_DATE"]);
                            prevEndDate = Convert.ToDateTime(dr["END_DATE"]);
                        }

                        // Both stay null only until the first row, which opens the first segment.
                        // Later segments are opened from the look-ahead after a segment is
                        // written.
                        if (!detailsStartDate.HasValue && !detailsEndDate.HasValue)
                        {
                            detailsStartDate = Convert.ToDateTime(dr["DATE"]);
                            detailsEndDate = Convert.ToDateTime(dr["DATE"]);
                            if (dr["REMARK"] != DBNull.Value)
                            {
                                strRemark = dr["REMARK"].ToString().Trim();
                            }
                            if (dr["TRAINING_ID"] != DBNull.Value)
                            {
                                strTrainingId = dr["TRAINING_ID"].ToString().Trim();
                            }
                        }

                        bool isSkip = false;
                        bool isHitchChanged = false;
                        // On the last row there is no next row, so isHitchChanged stays false.
                        if (i < dtEmpCopy.Rows.Count - 1)
                        {
                            if (prevStartDate != Extensions.ToDateTime(dtEmpCopy.Rows[i + 1]["START_DATE"]) || prevEndDate != Extensions.ToDateTime(dtEmpCopy.Rows[i + 1]["END_DATE"]))
                            {
                                isHitchChanged = true;
                            }
                        }

                        // A segment continues only if the hitch stays the same and the next row's
                        // remark and training id equal the values the segment was opened with.
                        if (!isHitchChanged && strRemark == strOldRemark && strTrainingId == strOldTrainingId)
                        {
                            bool isDateGap = false;
                            if (i < dtEmpCopy.Rows.Count - 1)
                            {
                                // Example: a row on day 3 followed by a row on day 5 is a gap,
                                // because day 3 plus one is day 4, so the segment closes at day 3
                                // even if everything else matches.
                                if (Extensions.ToDateTime(dr["DATE"]).AddDays(1) != Extensions.ToDateTime(dtEmpCopy.Rows[i + 1]["DATE"]))
                                {
                                    isDateGap = true;
                                }
                            }
                            if (!isDateGap && i != dtEmpCopy.Rows.Count - 1)
                            {
                                isSkip = true;
                            }
                        }

                        // Writing a segment takes every ordinary column from the row that closes
                        // it, so a field that varies inside a segment shows its last day's value.
                        if (!isSkip)
                        {
                            detailsEndDate = Convert.ToDateTime(dr["DATE"]);
                            DataRow drDetails = dtSubReport.NewRow();
                            foreach (DataColumn dc in dtSubReport.Columns)
                            {
                                if (dc.ColumnName == "SUB_START_DATE")
                                {
                                    drDetails[dc] = Convert.ToDateTime(detailsStartDate).ToShortDateString();
                                }
                                else if (dc.ColumnName == "SUB_END_DATE")
                                {
                                    drDetails[dc] = Convert.ToDateTime(detailsEndDate).ToShortDateString();
                                }
                                else if (dc.ColumnName == "DURATION")
                                {

                                    // DURATION counts both end days. Example: a segment from day 1
                                    // to day 3 gives (day 3 + 1) minus day 1 = 3 days, and a
                                    // one-day segment gives 1.
                                    double numOfdays = Convert.ToDateTime(detailsEndDate).AddDays(1).Subtract(Convert.ToDateTime(detailsStartDate)).Days;
                                    int dys = int.Parse(Math.Round(numOfdays, 0).ToString());
                                    drDetails[dc.ColumnName] = dys;
                                }
                                else
                                {

                                    // DBNull values have type System.DBNull and fall into the else
                                    // branch, where ToString gives "".
                                    if (dr[dc.ColumnName].GetType().ToString() == "System.DateTime")
                                    {
                                        drDetails[dc] = Extensions.ToDateTime(dr[dc.ColumnName]).ToShortDateString();
                                    }
                                    else
                                        drDetails[dc] = dr[dc.ColumnName].ToString().Trim();

                                }
                            }
                            dtSubReport.Rows.Add(drDetails);
                            // The next row opens the following segment with its own date, remark
                            // and training id. On the last row nothing is opened and the loop
                            // ends.
                            if (i < dtEmpCopy.Rows.Count - 1)
                            {
                                strRemark = dtEmpCopy.Rows[i + 1]["REMARK"].ToString().Trim();
                                strTrainingId = dtEmpCopy.Rows[i + 1]["TRAINING_ID"].ToString().Trim();
                                detailsStartDate = Convert.ToDateTime(dtEmpCopy.Rows[i + 1]["DATE"]);
                                detailsEndDate = Convert.ToDateTime(dtEmpCopy.Rows[i + 1]["DATE"]);
                            }
                        }
                        i++;
                    }
                }

                
                // Both derived tables are added to DbConn's data set under the names dtSubReport
                // and dtEmpList, next to the sTblName table.
                DbConn.dbDataSet.Tables.Add(dtSubReport);
                DbConn.dbDataSet.Tables.Add(dtEmpList);
            }

            return isOk;
        }

        /// <summary>
        /// Inserts one calendar row inside its own transaction, committing on success and rolling
        /// back on failure. Date, StartDate and EndDate must parse and Year must be an integer.
        /// Every string property read here is trimmed, so none may be null or the call throws.
        /// ENTRY_BY is the logged-in employee and MODIFY_DATE is today.
        /// </summary>
        public bool InsertEmpCalendar(ref DbConnect DbConn, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = true;
            string strSQL = null;

            Dictionary<string, object> dicPrm = new Dictionary<string, object>();

            string dtDate = "";
            string dtStartDate = "";
            string dtEndDate = "";
            string dtWeekStartDate = "";
            string dtWeekEndDate = "";

            try
            {
                dtDate = DateTime.Parse(itmCrewEmpCld.Date).ToString("yyyy-MM-dd");
            }
            catch
            {
                ErrMsg = "Failed to convert '" + itmCrewEmpCld.Date.Trim() + "' to DateTime Format.";
                return false;
            }

            try
            {
                dtStartDate = DateTime.Parse(itmCrewEmpCld.StartDate.Trim()).ToString("yyyy-MM-dd");
            }
            catch
            {
                ErrMsg = "Failed to convert '" + itmCrewEmpCld.StartDate.Trim() + "' to DateTime Format.";
                return false;
            }

            try
            {
                dtEndDate = DateTime.Parse(itmCrewEmpCld.EndDate.Trim()).ToString("yyyy-MM-dd");
            }
            catch
            {
                ErrMsg = "Failed to convert '" + itmCrewEmpCld.EndDate.Trim() + "' to DateTime Format.";
                return false;
            }

            try
            {
                // The parsed number is only a check; YEAR is still stored as the trimmed text.
                int.Parse(itmCrewEmpCld.Year.Trim());
            }
            catch
            {
                ErrMsg = "Invalid Year";
                return false;
            }

            // Week dates are optional. An unparsable value is silently dropped, and the column is
            // then left out of the INSERT entirely.
            try
            {
                dtWeekStartDate = DateTime.Parse(itmCrewEmpCld.WeekStartDate).ToString("yyyy-MM-dd");
            }
            catch
            {
            }

            try
            {
                dtWeekEndDate = DateTime.Parse(itmCrewEmpCld.WeekEndDate).ToString("yyyy-MM-dd");
            }
            catch
            {
            }

            dicPrm.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            dicPrm.Add("CREW_GROUP", itmCrewEmpCld.CrewGroup.Trim());
            dicPrm.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            dicPrm.Add("SHIFT_CODE", itmCrewEmpCld.ShiftCode.Trim());
            dicPrm.Add("DATE", dtDate);
            dicPrm.Add("PLAN_STATUS", itmCrewEmpCld.PlanStatus.Trim());
            dicPrm.Add("ACTUAL_STATUS", itmCrewEmpCld.ActualStatus.Trim());
            dicPrm.Add("DETAILS_STATUS", itmCrewEmpCld.DetailStatus.Trim());
            dicPrm.Add("IS_OT_UT", itmCrewEmpCld.IsOTUT.Trim());
            dicPrm.Add("REMARK", itmCrewEmpCld.Remark.Trim());
            dicPrm.Add("REF_EMP_NO", itmCrewEmpCld.RefEmpNo.Trim());
            dicPrm.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            dicPrm.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            dicPrm.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());
            dicPrm.Add("APPROVER_1", itmCrewEmpCld.Approver1.Trim());
            dicPrm.Add("APPROVER_2", itmCrewEmpCld.Approver2.Trim());
            dicPrm.Add("APPROVER_3", itmCrewEmpCld.Approver3.Trim());
            dicPrm.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicPrm.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
            dicPrm.Add("START_DATE", dtStartDate);
            dicPrm.Add("END_DATE", dtEndDate);
            dicPrm.Add("YEAR", itmCrewEmpCld.Year.Trim());
            if (!String.IsNullOrEmpty(dtWeekStartDate.Trim()))
            {
                dicPrm.Add("WEEK_START_DATE", dtWeekStartDate);
            }
            if (!String.IsNullOrEmpty(dtWeekEndDate.Trim()))
            {
                dicPrm.Add("WEEK_END_DATE", dtWeekEndDate);
            }
            dicPrm.Add("DAY_OF_WEEK", itmCrewEmpCld.DayOfWeek.Trim());
            // These three flags are bound as the item holds them, with no trimming or conversion.
            dicPrm.Add("IS_ORIGINAL_INFO", itmCrewEmpCld.IsOriginalInfo);
            dicPrm.Add("IS_APPROVED", itmCrewEmpCld.IsApproved);
            dicPrm.Add("IS_REF", itmCrewEmpCld.IsRef);


            // The statement is prepared from the dictionary keyed by plain column names. Only
            // afterwards is the same dictionary turned into parameter form with
            // GetParamDictionary, so the order of these two calls matters.
            strSQL = DbConn.PrepareInsertStatement("CREW_EMP_CLD", dicPrm);
            dicPrm = DbConn.GetParamDictionary(dicPrm);
            // The transaction is opened on DbConn.dbConn directly, regardless of any transaction
            // the caller may hold.
            IDbTransaction dTran = DbConn.dbConn.BeginTransaction();
            isOk = DbConn.ExecuteNonQuery(strSQL, dTran, dicPrm);


            if (isOk)
            {
                dTran.Commit();
            }
            else
            {
                dTran.Rollback();
                ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }

        /// <summary>
        /// Updates the row or rows matched by whichever of EmpNo, CrewGroup, RigCode, ShiftCode and
        /// Date are set. At least one is required, and every row matching all given keys is
        /// changed. With only EmpNo set, all that employee's days are rewritten. StartDate and
        /// EndDate must parse even though they are values, not keys.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup) && string.IsNullOrEmpty(itmCrewEmpCld.RigCode) && string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            string dtStartDate = "";
            string dtEndDate = "";
            try
            {
                dtStartDate = DateTime.Parse(itmCrewEmpCld.StartDate.Trim()).ToString("yyyy-MM-dd");
            }
            catch
            {
                ErrMsg = "Failed to convert '" + itmCrewEmpCld.StartDate.Trim() + "' to DateTime Format.";
                return false;
            }
            try
            {
                dtEndDate = DateTime.Parse(itmCrewEmpCld.EndDate.Trim()).ToString("yyyy-MM-dd");
            }
            catch
            {
                ErrMsg = "Failed to convert '" + itmCrewEmpCld.EndDate.Trim() + "' to DateTime Format.";
                return false;
            }





            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup))
            {
                dicWhere.Add("CREW_GROUP", itmCrewEmpCld.CrewGroup.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode))
            {
                dicWhere.Add("SHIFT_CODE", itmCrewEmpCld.ShiftCode.Trim());
            }
            // The normalised Date is written back into the item, so the caller sees the yyyy-MM-dd
            // form after the call.
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            // The value fields are trimmed, so each must be non-null. IS_OT_UT and IS_APPROVED are
            // not touched by this method.
            dicField.Add("PLAN_STATUS", itmCrewEmpCld.PlanStatus.Trim());
            dicField.Add("ACTUAL_STATUS", itmCrewEmpCld.ActualStatus.Trim());
            dicField.Add("DETAILS_STATUS", itmCrewEmpCld.DetailStatus.Trim());
            dicField.Add("REMARK", itmCrewEmpCld.Remark.Trim());
            dicField.Add("REF_EMP_NO", itmCrewEmpCld.RefEmpNo.Trim());
            dicField.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            dicField.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            dicField.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());
            dicField.Add("APPROVER_1", itmCrewEmpCld.Approver1.Trim());
            dicField.Add("APPROVER_2", itmCrewEmpCld.Approver2.Trim());
            dicField.Add("APPROVER_3", itmCrewEmpCld.Approver3.Trim());
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
            dicField.Add("START_DATE", dtStartDate);
            dicField.Add("END_DATE", dtEndDate);

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            // The shared writer receives one value set and one key set. Its error text is not
            // used; ErrMsg is taken from DbConn.
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }
        
        /// <summary>
        /// Like Update but for crew adjustments. It writes actual and detail status, remark,
        /// REF_EMP_NO, IS_OT_UT, IS_APPROVED and the three approval flags, and leaves PLAN_STATUS,
        /// approvers and hitch dates untouched. It needs no StartDate or EndDate. The same key
        /// rules apply: the set keys decide which rows change.
        /// </summary>
        public bool UpdateForCrewAdjustment(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup) && string.IsNullOrEmpty(itmCrewEmpCld.RigCode) && string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup))
            {
                dicWhere.Add("CREW_GROUP", itmCrewEmpCld.CrewGroup.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode))
            {
                dicWhere.Add("SHIFT_CODE", itmCrewEmpCld.ShiftCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            dicField.Add("ACTUAL_STATUS", itmCrewEmpCld.ActualStatus.Trim());
            dicField.Add("DETAILS_STATUS", itmCrewEmpCld.DetailStatus.Trim());
            dicField.Add("REMARK", itmCrewEmpCld.Remark.Trim());
            dicField.Add("REF_EMP_NO", itmCrewEmpCld.RefEmpNo.Trim());
            dicField.Add("IS_OT_UT", itmCrewEmpCld.IsOTUT.Trim());
            dicField.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
            dicField.Add("IS_APPROVED", itmCrewEmpCld.IsApproved);
            dicField.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            dicField.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Updates the rows of an employee standing in for another. PLAN_STATUS is allowed as an
        /// extra key, and REF2_EMP_NO is filled from ReplacedForEmpNo. EmpNo is used as a key
        /// untrimmed, unlike the other keys, so surrounding spaces stop it from matching.
        /// </summary>
        public bool UpdateForReplacedCrewAdjustment(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup) && string.IsNullOrEmpty(itmCrewEmpCld.RigCode) && string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode) && string.IsNullOrEmpty(itmCrewEmpCld.PlanStatus) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.PlanStatus))
            {
                dicWhere.Add("PLAN_STATUS", itmCrewEmpCld.PlanStatus.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo);
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.CrewGroup))
            {
                dicWhere.Add("CREW_GROUP", itmCrewEmpCld.CrewGroup.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ShiftCode))
            {
                dicWhere.Add("SHIFT_CODE", itmCrewEmpCld.ShiftCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    // Date is parsed without Trim here, though DateTime.Parse itself tolerates
                    // surrounding white space.
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }

            dicField.Add("DETAILS_STATUS", itmCrewEmpCld.DetailStatus.Trim());
            dicField.Add("REMARK", itmCrewEmpCld.Remark.Trim());
            dicField.Add("REF_EMP_NO", itmCrewEmpCld.RefEmpNo.Trim());
            dicField.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            dicField.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            dicField.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());
            dicField.Add("IS_APPROVED", itmCrewEmpCld.IsApproved);
                dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
                dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                dicField.Add("REF2_EMP_NO", itmCrewEmpCld.ReplacedForEmpNo.Trim());

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Undoes an adjustment on one employee-day. ACTUAL_STATUS goes back to PLAN_STATUS,
        /// approvals, remark, detail status, REF2_EMP_NO and IS_OT_UT are cleared and IS_APPROVED
        /// becomes 0. REF_EMP_NO and the approvers are kept.
        /// </summary>
        public bool RollBackActualStatusByEmpNoAndDate(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo );
            }
        
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }

            // The SQL always compares both EMP_NO and DATE, using the plain-keyed dicWhere built
            // above, and runs through ExecuteNonQuery with the caller's bWithTrans.
            string strSQL =
                " UPDATE CREW_EMP_CLD" +
                " SET ACTUAL_STATUS = PLAN_STATUS" +
                ", REMARK = ''" +
                "  , APPROVE_BY_LVL1 = ''" +
                " , APPROVE_BY_LVL2 = '' " +
                " , APPROVE_BY_LVL3 = ''" +
                ", IS_APPROVED = 0" +
                ", REF2_EMP_NO = ''" +
                ", DETAILS_STATUS = ''" +
                ", IS_OT_UT = ''" +
                " WHERE EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO " +
                " AND [DATE] = " + DbConn.GetParamSyntax() + "DATE" ;

            isOk =  DbConn.ExecuteNonQuery(strSQL, bWithTrans, dicWhere);

            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Undoes a replacement between sEmpNo and one partner, within the date range. First it
        /// copies the affected rows to the backup table, then it resets them as
        /// RollBackActualStatusByEmpNoAndDate does, also clearing REF_EMP_NO. The employee, both
        /// dates and at least one partner are required, and the dates are normalised to yyyy-MM-dd.
        /// </summary>
        public bool RollBackCrewAdj(ref DbConnect DbConn, bool bWithTrans
            ,string sEmpNo, string sFromDate, string sToDate
            , string sRefEmpNo, string sRef2EmpNo)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(sEmpNo))
            {
                ErrMsg = "Crew is missing";
                return false;
            }

            if (string.IsNullOrEmpty(sFromDate))
            {
                ErrMsg = "Start date is missing";
                return false;
            }
            if (!String.IsNullOrEmpty(sFromDate))
            {
                try
                {
                    sFromDate = DateTime.Parse(sFromDate).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid From Date.";
                    return false;
                }
            }

            if (string.IsNullOrEmpty(sToDate))
            {
                ErrMsg = "To date is missing";
                return false;
            }
            if (!String.IsNullOrEmpty(sToDate))
            {
                try
                {
                    sToDate = DateTime.Parse(sToDate).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid To Date.";
                    return false;
                }
            }

            if (string.IsNullOrEmpty(sRefEmpNo) && string.IsNullOrEmpty(sRef2EmpNo))
            {
                ErrMsg = "Replaced crew is missing.";
                return false;
            }

                // Backup and rollback halves get separate keys with equal values, so one
                // dictionary can serve the combined batch.
                dicWhere.Add("FROM_DATE_BAK", sFromDate);
                dicWhere.Add("FROM_DATE_ROLL_BAK", sFromDate);
                dicWhere.Add("TO_DATE_BAK", sToDate);
                dicWhere.Add("TO_DATE_ROLL_BAK", sToDate);

            // With sRef2EmpNo, the rows changed belong to that partner and must name sEmpNo as
            // REF_EMP_NO.
            if (!string.IsNullOrEmpty(sRef2EmpNo))
            {
                dicWhere.Add("REF_EMP_NO_BAK", sEmpNo);
                dicWhere.Add("REF_EMP_NO_ROLL_BAK", sEmpNo);

                dicWhere.Add("EMP_NO_BAK", sRef2EmpNo);
                dicWhere.Add("EMP_NO_ROLL_BAK", sRef2EmpNo);
            }
            // With sRefEmpNo, the rows changed belong to that partner and must name sEmpNo as
            // REF2_EMP_NO.
            if( !string.IsNullOrEmpty(sRefEmpNo) )
            {
                dicWhere.Add("REF2_EMP_NO_BAK", sEmpNo);
                dicWhere.Add("REF2_EMP_NO_ROLL_BAK", sEmpNo);

                dicWhere.Add("EMP_NO_BAK", sRefEmpNo);
                dicWhere.Add("EMP_NO_ROLL_BAK", sRefEmpNo);
            }

            // The backup SELECT repeats the rollback's conditions, so the rows copied are the ones
            // about to be reset.
            string strSQLBackUp = this.BackUpQuery();
            strSQLBackUp += " AND EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_BAK " +
                            " AND ([DATE] BETWEEN " + DbConn.GetParamSyntax() + "FROM_DATE_BAK AND " + DbConn.GetParamSyntax() + "TO_DATE_BAK ) ";

            if (!string.IsNullOrEmpty(sRef2EmpNo))
            {
                strSQLBackUp += " AND CEC.REF_EMP_NO = " + DbConn.GetParamSyntax() + "REF_EMP_NO_BAK ";
            }
            if (!string.IsNullOrEmpty(sRefEmpNo))
            {
                strSQLBackUp += " AND CEC.REF2_EMP_NO = " + DbConn.GetParamSyntax() + "REF2_EMP_NO_BAK ";
            }

            string strSQLRollBack =
                " UPDATE CREW_EMP_CLD " +
                 " SET ACTUAL_STATUS = PLAN_STATUS " +
                 " , REMARK = ''  " +
                 ", APPROVE_BY_LVL1 = '' " +
                 ", APPROVE_BY_LVL2 = ''  " +
                 ", APPROVE_BY_LVL3 = '' " +
                 ", IS_APPROVED = 0" +
                 ", REF2_EMP_NO = '' " +
                 ", DETAILS_STATUS = ''" +
                 ", REF_EMP_NO = ''  " +
                 " WHERE EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_ROLL_BAK  " +
                 " AND  ([DATE] BETWEEN " + DbConn.GetParamSyntax() + "FROM_DATE_ROLL_BAK AND " + DbConn.GetParamSyntax() + "TO_DATE_ROLL_BAK ) ";

            if (!string.IsNullOrEmpty(sRef2EmpNo))
            {
                strSQLRollBack += " AND REF_EMP_NO = " + DbConn.GetParamSyntax() + "REF_EMP_NO_ROLL_BAK ";
            }
            if (!string.IsNullOrEmpty(sRefEmpNo))
            {
                strSQLRollBack += " AND REF2_EMP_NO = " + DbConn.GetParamSyntax() + "REF2_EMP_NO_ROLL_BAK ";
            }

            // Both statements run as one batch with the backup first. It has to come first so that
            // the copy captures the values before the UPDATE clears them.
            string strSQL =  strSQLBackUp + " ; " + strSQLRollBack;

                isOk = DbConn.ExecuteNonQuery(strSQL, bWithTrans, dicWhere);

                if (isOk)
                {
                }
                else
                {
                    this.ErrMsg = DbConn.ErrMsg;
                }
                return isOk;
        }

        /// <summary>
        /// Reassigns approvers on one rig over a date range and clears all three approval flags,
        /// sparing rows matched by the inner subquery. With IsIncludePending true, rows with
        /// IS_APPROVED = 1 are spared; otherwise rows where any assigned level already has flag '1'
        /// are spared. Each supervisor is trimmed, so pass "" rather than null for unused levels.
        /// </summary>
        public bool RegenerateApprovalFlowByDateAndRigCode(ref DbConnect DbConn, bool bWithTrans                                                                                                      
                                                                                                , string sStartDate, string sEndDate, string sRigCode
                                                                                                , string sSup1, string sSup2, string sSup3, bool IsIncludePending
                                                                                                )
        {
            bool isOk = false;
            Dictionary<string, object> dicPrm = new Dictionary<string, object>();
            
            if (string.IsNullOrEmpty(sStartDate) || string.IsNullOrEmpty(sEndDate))
            {
                ErrMsg = "Date range is missing to update the record.";
                return false;
            }
            if (string.IsNullOrEmpty(sRigCode))
            {
                ErrMsg = "Missing rig code to update";
                return false;
            }

            DateTime startDate = DateTime.Now;
            DateTime endDate = DateTime.Now;

            try
            {
                startDate = DateTime.Parse(sStartDate);
            }
            catch
            {
                ErrMsg = "Invalid Start Date.";
                return false;
            }

            try
            {
                endDate = DateTime.Parse(sEndDate);
            }
            catch
            {
                ErrMsg = "Invalid End Date.";
                return false;
            }

            // At least one supervisor must be given; the others are still written, as blanks.
            if (string.IsNullOrEmpty(sSup1) && string.IsNullOrEmpty(sSup2) && string.IsNullOrEmpty(sSup3))
            {
                ErrMsg = "Missing approval flow info.";
                return false;
            }

            string sSetting = "";
            sSetting += " APPROVE_BY_LVL1 = '' , APPROVE_BY_LVL2 = '' , APPROVE_BY_LVL3 = '' ";
            sSetting += " ,APPROVER_1 = " + DbConn.GetParamSyntax() + "APPROVER_1";
            dicPrm.Add("APPROVER_1", sSup1.Trim());
            sSetting += " ,APPROVER_2 = " + DbConn.GetParamSyntax() + "APPROVER_2";
            dicPrm.Add("APPROVER_2", sSup2.Trim());
            sSetting += " ,APPROVER_3 = " + DbConn.GetParamSyntax() + "APPROVER_3";
            dicPrm.Add("APPROVER_3", sSup3.Trim());

            // ID NOT IN excludes the spared rows. The subquery repeats the date and rig conditions
            // with its own parameter names, so only rows inside the same range and rig are
            // examined.
            string strSQL =
                " UPDATE CREW_EMP_CLD SET " + sSetting + " WHERE  \n" +
                "  ( [DATE] BETWEEN " + DbConn.GetParamSyntax() + "DATE_1 AND " + DbConn.GetParamSyntax() + "DATE_2 ) AND  \n" +
                "  RTRIM(LTRIM(RIG_CODE)) = " + DbConn.GetParamSyntax() + "RIG_CODE AND \n" +
                "  ID NOT IN ( \n" +
                "      SELECT ID FROM CREW_EMP_CLD WHERE 1 = 1 \n ";

            if (IsIncludePending)
            {
                strSQL += " AND IS_APPROVED = 1 \n ";
            }
            else
            { 
                //Not Include Pending
                strSQL += "    AND ( \n" +
                 "            (APPROVER_1 IS NOT NULL AND RTRIM(LTRIM(APPROVER_1)) <> '' AND RTRIM(LTRIM(APPROVE_BY_LVL1)) = '1' ) OR \n" +
                 "            (APPROVER_2 IS NOT NULL AND RTRIM(LTRIM(APPROVER_2)) <> '' AND RTRIM(LTRIM(APPROVE_BY_LVL2)) = '1' ) OR \n" +
                 "            (APPROVER_3 IS NOT NULL AND RTRIM(LTRIM(APPROVER_3)) <> '' AND RTRIM(LTRIM(APPROVE_BY_LVL3)) = '1' ) \n" +
                 "         ) ";
            }

            strSQL += "     AND ( [DATE] BETWEEN " + DbConn.GetParamSyntax() + "DATE_3 AND " + DbConn.GetParamSyntax() + "DATE_4 ) \n" +
                         "      AND RTRIM(LTRIM(RIG_CODE)) = " + DbConn.GetParamSyntax() + "RIG_CODE_1  \n" +
                      "            ) ";

            dicPrm.Add("RIG_CODE", sRigCode.Trim());
            dicPrm.Add("RIG_CODE_1", sRigCode.Trim());
            dicPrm.Add("DATE_1", startDate.ToString("yyyy-MM-dd"));
            dicPrm.Add("DATE_3", startDate.ToString("yyyy-MM-dd"));
            dicPrm.Add("DATE_2", endDate.ToString("yyyy-MM-dd"));
            dicPrm.Add("DATE_4", endDate.ToString("yyyy-MM-dd"));

            isOk = DbConn.ExecuteNonQuery(strSQL, bWithTrans, dicPrm);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Overwrites approvers and approval flags on the rows matching sDate, sEmpNo and sRigCode.
        /// The arguments are stored as passed: nothing is trimmed or validated, and sDate is not
        /// normalised, so it must already be in a form the DATE column accepts.
        /// </summary>
        public bool RegenerateApprovalFlow(ref DbConnect DbConn, bool bWithTrans, string sDate, string sEmpNo, string sRigCode
                                                                                                , string sSup1, string sSup2, string sSup3
                                                                                                , string sSupLvl1, string sSupLvl2, string sSupLvl3)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            dicWhere.Add("DATE", sDate);
            dicWhere.Add("EMP_NO", sEmpNo);
            dicWhere.Add("RIG_CODE", sRigCode);
            dicField.Add("APPROVER_1", sSup1);
            dicField.Add("APPROVER_2", sSup2);
            dicField.Add("APPROVER_3", sSup3);
            dicField.Add("APPROVE_BY_LVL1", sSupLvl1);
            dicField.Add("APPROVE_BY_LVL2", sSupLvl2);
            dicField.Add("APPROVE_BY_LVL3", sSupLvl3);
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Records approval levels on one employee-day, optionally narrowed by RigCode. Only
        /// non-empty level values are written, so the other levels keep their stored flags. Either
        /// EmpNo or Date is enough to pass the first check; with only Date set, every employee's
        /// row on that day is updated.
        /// </summary>
        public bool ApproveCrewChange(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            // At least one level must carry a value, or the update would only change ENTRY_BY and
            // MODIFY_DATE.
            if (string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl1) && string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl2) && string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl3))
            {
                ErrMsg = "There is no value to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl1))
            {
                dicField.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl2))
            {
                dicField.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl3))
            {
                dicField.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());
            }
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }
        
        /// <summary>
        /// Clears all three approval flags and sets IS_APPROVED to 2, the value
        /// OnlyNotCompletedCrewChange selects and OnlyNotPending and the "APPROVE" report mode
        /// exclude. The same keys as ApproveCrewChange decide which rows change.
        /// </summary>
        public bool RejectCrewChange(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            dicField.Add("APPROVE_BY_LVL1", "");
            dicField.Add("APPROVE_BY_LVL2", "");
            dicField.Add("APPROVE_BY_LVL3", "");
            dicField.Add("IS_APPROVED", 2);
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Same as ApproveCrewChange but limited to reference rows (IS_REF = 1), and it requires
        /// both EmpNo and Date, so it cannot touch a whole day or a whole employee at once.
        /// </summary>
        public bool ApproveRefCrewChange(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) || string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            if (string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl1) && string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl2) && string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl3))
            {
                ErrMsg = "There is no value to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            // The IS_REF key keeps the employee's ordinary row for that day unchanged.
            dicWhere.Add("IS_REF", 1);
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl1))
            {
                dicField.Add("APPROVE_BY_LVL1", itmCrewEmpCld.ApproveByLvl1.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl2))
            {
                dicField.Add("APPROVE_BY_LVL2", itmCrewEmpCld.ApproveByLvl2.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.ApproveByLvl3))
            {
                dicField.Add("APPROVE_BY_LVL3", itmCrewEmpCld.ApproveByLvl3.Trim());
            }
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
            

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// The reference-row counterpart of RejectCrewChange: it needs both EmpNo and Date and
        /// changes only IS_REF = 1 rows.
        /// </summary>
        public bool RejectRefCrewChange(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) || string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            dicWhere.Add("IS_REF", 1);
            dicField.Add("APPROVE_BY_LVL1", "");
            dicField.Add("APPROVE_BY_LVL2", "");
            dicField.Add("APPROVE_BY_LVL3", "");
            dicField.Add("IS_APPROVED", 2);
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }

        /// <summary>
        /// Sets IS_APPROVED to 1, the value OnlyCompletedCrewChange selects. Approval flags are
        /// left as they are. Either EmpNo or Date is enough to pass the check, so with only Date
        /// set, every employee's row that day is marked.
        /// </summary>
        public bool CompleteCrewChange(ref DbConnect DbConn, bool bWithTrans, CrewEmpCalendarItem itmCrewEmpCld)
        {
            bool isOk = false;
            Dictionary<string, object> dicField = new Dictionary<string, object>();
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();

            if (string.IsNullOrEmpty(itmCrewEmpCld.EmpNo) && string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                ErrMsg = "There is no condition to update the record.";
                return false;
            }

            if (!string.IsNullOrEmpty(itmCrewEmpCld.EmpNo))
            {
                dicWhere.Add("EMP_NO", itmCrewEmpCld.EmpNo.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.RigCode))
            {
                dicWhere.Add("RIG_CODE", itmCrewEmpCld.RigCode.Trim());
            }
            if (!string.IsNullOrEmpty(itmCrewEmpCld.Date))
            {
                try
                {
                    itmCrewEmpCld.Date = DateTime.Parse(itmCrewEmpCld.Date.Trim()).ToString("yyyy-MM-dd");
                }
                catch
                {
                    this.ErrMsg = "Invalid Date.";
                    return false;
                }
                dicWhere.Add("DATE", itmCrewEmpCld.Date.Trim());
            }
            dicField.Add("IS_APPROVED", 1);
            dicField.Add("ENTRY_BY", LoginSession.EmpNo.Trim());
            dicField.Add("MODIFY_DATE", DateTime.Now.ToString("yyyy-MM-dd"));

            Dictionary<string, object>[] sValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] sCriteria = new Dictionary<string, object>[1];
            sValues[0] = dicField;
            sCriteria[0] = dicWhere;

            object objErrMsg = null;
            isOk = adpWriter.DoUpdate(ref DbConn, false, "CREW_EMP_CLD", ref objErrMsg, sValues, sCriteria);
            if (isOk)
            {
            }
            else
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return isOk;
        }
        
        /// <summary>
        /// Returns the start of an INSERT ... SELECT that copies CREW_EMP_CLD rows into
        /// CREW_EMP_CLD_BAK. DELETED_BY is set to the logged-in employee and DELETED_DATE to today,
        /// both written into the text. It ends with WHERE 1 = 1 so callers can append AND
        /// conditions on alias CEC. The two column lists must stay aligned position by position,
        /// and ID is not copied.
        /// </summary>
        public string BackUpQuery()
        {
            return
                 " INSERT INTO CREW_EMP_CLD_BAK " +
                 "(EMP_NO, RIG_CODE, SHIFT_CODE, CREW_GROUP, [DATE], PLAN_STATUS, ACTUAL_STATUS, DETAILS_STATUS, REMARK, REF_EMP_NO, APPROVE_BY_LVL1, APPROVE_BY_LVL2, APPROVE_BY_LVL3, APPROVER_1, APPROVER_2, APPROVER_3, IS_ORIGINAL_INFO, ENTRY_BY, START_DATE, END_DATE, IS_APPROVED, REF2_EMP_NO, MODIFY_DATE, IS_OT_UT, YEAR, IS_REF, WEEK_START_DATE, WEEK_END_DATE, DAY_OF_WEEK, DELETED_BY, DELETED_DATE)  " +
                 " SELECT                        EMP_NO, RIG_CODE, SHIFT_CODE, CREW_GROUP, [DATE], PLAN_STATUS, ACTUAL_STATUS, DETAILS_STATUS, REMARK, REF_EMP_NO, APPROVE_BY_LVL1, APPROVE_BY_LVL2, APPROVE_BY_LVL3, APPROVER_1, APPROVER_2, APPROVER_3, IS_ORIGINAL_INFO, ENTRY_BY, START_DATE, END_DATE, IS_APPROVED, REF2_EMP_NO, MODIFY_DATE, IS_OT_UT, YEAR, IS_REF, WEEK_START_DATE, WEEK_END_DATE, DAY_OF_WEEK, " +
                 "'" + LoginSession.EmpNo.Trim() + "', " + 
                 "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'   " +
                 "FROM CREW_EMP_CLD CEC " +
                 "WHERE 1 = 1 ";
        }

        /// <summary>
        /// Copies the selected rows to the backup table and then deletes them. Rows are selected by
        /// date range, by employee, or by both, and at least one condition must be chosen. The
        /// delete runs only if the backup succeeded. Each statement gets at most two attempts, with
        /// a reconnect in between when the first error looks like an exhausted connection.
        /// </summary>
        public bool BackUpAndDelete(ref DbConnect DbConn, bool bWithTrans, DateTime dtStartDate, DateTime dtEndDate, string sEmpNo, bool IsByDate, bool IsByEmpNo)
        {
            bool isOk = true;
            string sSQLBackUp = " ";
            string sSQLDelete = " ";
            Dictionary<string, object> dicBackUp = new Dictionary<string, object>();
            Dictionary<string, object> dicDelete = new Dictionary<string, object>();
            if (!IsByDate && !IsByEmpNo)
            {
                ErrMsg = "Choose at lease one condition to delete records";
                return false;
            }
            // Dates are checked only when filtering by date; with IsByEmpNo alone they are
            // ignored.
            if (IsByDate && (dtStartDate > dtEndDate ))
            {                
                ErrMsg = "Start Date should not be greater than End Date.";
                return false;
            }

            if (IsByEmpNo && String.IsNullOrEmpty(sEmpNo) )
            {
                ErrMsg = "Employee number is missing.";
                return false;
            }

            sSQLBackUp += BackUpQuery();
            // The range is written into the statement as yyyy-MM-dd text, while the employee
            // number is bound. The delete below uses the same form, so both statements cover the
            // same rows.
            if (IsByDate)
            {
                sSQLBackUp += " AND ( CEC.[DATE] BETWEEN '" + dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + dtEndDate.ToString("yyyy-MM-dd") + "' ) ";   
            }

            if (IsByEmpNo)
            {
                sSQLBackUp += " AND ( CEC.EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_BAK ) ";
                dicBackUp.Add("EMP_NO_BAK", sEmpNo.Trim());
            }

            // Example: the first attempt fails with a message containing MaxNoOfWorkExceeded, so
            // the connection is closed, reopened from the session's DbToken, and the statement
            // retried once. Any other error ends the loop at once. The reconnect needs a current
            // HTTP session holding DbToken.
            for (int i = 0; i < 2; i++)
            {
                isOk =  DbConn.ExecuteNonQuery(sSQLBackUp, bWithTrans, dicBackUp);
                if (!isOk)
                {
                    ErrMsg = DbConn.ErrMsg;

                    // Reconnect when the DB connection is broken.
                    if (DbConn.ErrMsg.Contains(BasePage.DBErrorMsg.MaxNoOfWorkExceeded) || DbConn.ErrMsg.Contains(BasePage.DBErrorMsg.QueryTblFull))
                    {
                        DbConn.CloseConnection();
                        DbConn.OpenConnection((DbToken)System.Web.HttpContext.Current.Session["DbToken"]);
                    }
                    else
                        break;
                }
                else
                    break;
            }

            // With isOk false the delete is skipped, so rows are never removed without a backup
            // copy.
            if (isOk)
            {
                if (IsByEmpNo && IsByDate)
                {
                    sSQLDelete += " DELETE FROM CREW_EMP_CLD WHERE EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_DEL ";
                    sSQLDelete += " AND ( [DATE] BETWEEN '" + dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + dtEndDate.ToString("yyyy-MM-dd") + "' ) ";
                    dicDelete.Add("EMP_NO_DEL", sEmpNo.Trim());
                }
                else if (IsByEmpNo)
                {
                    sSQLDelete += " DELETE FROM CREW_EMP_CLD WHERE EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO_DEL ";
                    dicDelete.Add("EMP_NO_DEL", sEmpNo.Trim());
                }
                else if (IsByDate)
                {
                    sSQLDelete += " DELETE FROM CREW_EMP_CLD WHERE ( [DATE] BETWEEN '" + dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + dtEndDate.ToString("yyyy-MM-dd") + "' ) ";
                }
                if (String.IsNullOrEmpty(sSQLDelete))
                {
                    ErrMsg = "There is no condition to delete";
                    return false;
                }
                // Same two-attempt reconnect loop as the backup. If the delete still fails, the
                // backup rows stay in CREW_EMP_CLD_BAK while the live rows remain as well.
                for (int i = 0; i < 2; i++)
                {
                    isOk =  DbConn.ExecuteNonQuery(sSQLDelete, bWithTrans, dicDelete);
                    if (!isOk)
                    {
                        ErrMsg = DbConn.ErrMsg;

                        // Reconnect when the DB connection is broken.
                        if (DbConn.ErrMsg.Contains(BasePage.DBErrorMsg.MaxNoOfWorkExceeded) || DbConn.ErrMsg.Contains(BasePage.DBErrorMsg.QueryTblFull))
                        {
                            DbConn.CloseConnection();
                            DbConn.OpenConnection((DbToken)System.Web.HttpContext.Current.Session["DbToken"]);
                        }
                        else
                            break;
                    }
                    else
                        break;
                }
            }
            
            return isOk;
        }

        /// <summary>
        /// Deletes an employee's rows for one day whose IS_ORIGINAL_INFO is set to something other
        /// than 1. Rows with 1 or NULL remain. No backup copy is made.
        /// </summary>
        public bool DeleteNotOriginalRecord(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, DateTime dtDate)
        {
            bool isOk = true;
            string sSQLDelete =
                " DELETE FROM CREW_EMP_CLD WHERE IS_ORIGINAL_INFO <> 1 AND IS_ORIGINAL_INFO IS NOT NULL  \n" +
                "  AND EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO  \n" +
                "  AND [DATE] = " + DbConn.GetParamSyntax() + "DATE_0 ";
            Dictionary<string, object> dicPrm = new Dictionary<string, object>();
            dicPrm.Add("EMP_NO", sEmpNo);
            dicPrm.Add("DATE_0", dtDate.ToString("yyyy-MM-dd"));
            isOk = DbConn.ExecuteNonQuery(sSQLDelete, bWithTrans, dicPrm);
            if (!isOk)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }

        /// <summary>
        /// Deletes an employee's reference rows (IS_REF = 1) for one day, leaving the ordinary row.
        /// No backup copy is made.
        /// </summary>
        public bool DeleteIsRefRecord(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, DateTime dtDate)
        {
            bool isOk = true;
            string sSQLDelete =
                " DELETE FROM CREW_EMP_CLD WHERE IS_REF = 1 AND IS_REF IS NOT NULL  \n" +
                "  AND EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO  \n" +
                "  AND [DATE] = " + DbConn.GetParamSyntax() + "DATE_0 ";
            Dictionary<string, object> dicPrm = new Dictionary<string, object>();
            dicPrm.Add("EMP_NO", sEmpNo);
            dicPrm.Add("DATE_0", dtDate.ToString("yyyy-MM-dd"));
            isOk = DbConn.ExecuteNonQuery(sSQLDelete, bWithTrans, dicPrm);
            if (!isOk)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }


        /// <summary>
        /// Same as DeleteIsRefRecord over an inclusive date range. Both dates must parse and are
        /// bound as yyyy-MM-dd; a start after the end matches nothing and still returns true.
        /// </summary>
        public bool DeleteIsRefRecordByDateRange(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sStartDate, string sEndDate)
        {
            bool isOk = true;
            DateTime startDate = DateTime.Now;
            DateTime endDate = DateTime.Now;
            try
            {
                startDate = DateTime.Parse(sStartDate);
            }
            catch
            {
                ErrMsg = "Invalid start date.";
                return false;
            }

            try
            {
                endDate = DateTime.Parse(sEndDate);
            }
            catch
            {
                ErrMsg = "Invalid end date.";
                return false;
            }

            string sSQLDelete =
                " DELETE FROM CREW_EMP_CLD WHERE IS_REF = 1 AND IS_REF IS NOT NULL  \n" +
                "  AND EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO  \n" +
                "  AND ([DATE] BETWEEN " + DbConn.GetParamSyntax() + "DATE_0 AND " + DbConn.GetParamSyntax() + "DATE_1 ) ";
            Dictionary<string, object> dicPrm = new Dictionary<string, object>();
            dicPrm.Add("EMP_NO", sEmpNo);
            dicPrm.Add("DATE_0", startDate.ToString("yyyy-MM-dd"));
            dicPrm.Add("DATE_1", endDate.ToString("yyyy-MM-dd"));
            isOk = DbConn.ExecuteNonQuery(sSQLDelete, bWithTrans, dicPrm);
            if (!isOk)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return isOk;
        }



    }
}
