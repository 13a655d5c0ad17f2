/*
 * Shared helpers for the crew-change pages: typed DataTable columns, status drop-down lists,
 * approval state worked out from up to three supervisor codes and their statuses, the rigs a
 * logged-in user may pick, and templated notification emails. CalPendingPosition,
 * CalApprovalStatus and IsAllApprovedBySups all build on CalTotalApprs, which counts supervisors
 * only up to the first blank code, so they agree on how many approvals are needed. Data access
 * goes through a DbConnect passed by reference: each query loads a named table into its dbDataSet,
 * and the caller then reads that table back by the same name. Role flags, approval type, email
 * switches and SMTP settings come straight from ECrewSession and LoginSession rather than from
 * parameters. When sending is enabled, SendEmail appends one log dictionary per call to the
 * caller's list, and SendEmailLog inserts such a dictionary into MAILLOG.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts; 
using System.Data;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Adapter;
using System.Net.Mail;
using Lorrerex.WebUtil;
using System.Reflection;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eCrew.Core
{
    /// <summary>
    /// Every member is static and the class keeps no state of its own; per-request values are read
    /// from the session classes or the connection passed in.
    /// </summary>
    public class ECrewUtil
    {
        /// <summary>
        /// EmailTemplates is joined to a template file name and resolved with Server.MapPath in
        /// SendEmail, so it needs its leading "~/" and its trailing slash.
        /// </summary>
        public static class PageLocation
        {
            public static string EmailTemplates = "~/eCrew/Template/Email/";
        }

        /// <summary>
        /// Adds one string column; DataColumnCollection.Add throws DuplicateNameException if the
        /// table already has a column of that name, so each name can be added only once per table.
        /// </summary>
        public static void AddStringColumn(ref DataTable dt, string sColName, bool IsAllowDBNull)
        {

            System.Data.DataColumn col = new DataColumn(sColName, typeof(System.String));            
            col.AllowDBNull = IsAllowDBNull;
            dt.Columns.Add(col);
        }

        /// <summary>
        /// Same pattern as AddStringColumn, typed as Double; the duplicate-name rule applies here
        /// too.
        /// </summary>
        public static void AddDoubleColumn(ref DataTable dt, string sColName, bool IsAllowDBNull)
        {

            System.Data.DataColumn col = new DataColumn(sColName, typeof(System.Double));            
            col.AllowDBNull = IsAllowDBNull;
            dt.Columns.Add(col);
        }

        /// <summary>
        /// Same pattern, typed as DateTime; with IsAllowDBNull false, rows added later must give
        /// this column a value.
        /// </summary>
        public static void AddDateColumn(ref DataTable dt, string sColName, bool IsAllowDBNull)
        {

            System.Data.DataColumn col = new DataColumn(sColName, typeof(System.DateTime));
            col.AllowDBNull = IsAllowDBNull;
            dt.Columns.Add(col);
        }

        /// <summary>
        /// Replaces all existing items with exactly two entries whose values are the
        /// BasePage.WorkCode constants. On Board comes first, so it is the item shown when nothing
        /// else is selected.
        /// </summary>
        public static void BindWorkCode(ref DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("On Board", BasePage.WorkCode.OnBoard));
            ddl.Items.Add(new ListItem("Off Board", BasePage.WorkCode.OffBoard));
        }

        /// <summary>
        /// Clears the list and adds seven detail status entries in a fixed order. Each label is
        /// BasePage.DetailStatusDesc of the entry's code, except the compensate label, which may be
        /// overridden below.
        /// </summary>
        public static void BindDetailWorkCode(ref DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Sick), BasePage.DetailStatusCode.Sick)); // 病假
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Medical), BasePage.DetailStatusCode.Medical)); // 等医生
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Training), BasePage.DetailStatusCode.Training)); // 受训
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Transfer), BasePage.DetailStatusCode.Transfer)); // 调任
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.OverTime), BasePage.DetailStatusCode.OverTime)); // 打ot
            // A non-blank ECrewSession.CompensateAtlText replaces the standard compensate label,
            // trimmed, while the item value stays the Compensate code, so stored codes are
            // unchanged. The session value must not be null, because Trim is called before the
            // emptiness test.
            string sCompensateText = BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Compensate);
            if (!string.IsNullOrEmpty(ECrewSession.CompensateAtlText.Trim()))
            {
                sCompensateText = ECrewSession.CompensateAtlText.Trim();
            }
            ddl.Items.Add(new ListItem(sCompensateText, BasePage.DetailStatusCode.Compensate));
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.Other), BasePage.DetailStatusCode.Other)); // 其他
        }
        /// <summary>
        /// Narrower list holding only the over-time and under-time entries, labelled through the
        /// same DetailStatusDesc lookup.
        /// </summary>
        public static void BindOTUTCode(ref DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.OverTime), BasePage.DetailStatusCode.OverTime)); // OT
            ddl.Items.Add(new ListItem(BasePage.DetailStatusDesc(BasePage.DetailStatusCode.UnderTime), BasePage.DetailStatusCode.UnderTime)); // UT 
        }

        /// <summary>
        /// Counts supervisors as a leading run and stops at the first null or empty code, so later
        /// codes are ignored. Examples: ("A","B","") gives 2, ("A","","C") gives 1 and ("","B","C")
        /// gives 0. A whitespace-only code counts, because IsNullOrEmpty does not trim.
        /// </summary>
        public static int CalTotalApprs(string sSup1,string sSup2,string sSup3)
        { 
            int iTotalSups = 0;

            if (!string.IsNullOrEmpty(sSup1))
            { 
                iTotalSups++;
            }
            else
            {
                return iTotalSups;
            }
            if (!string.IsNullOrEmpty(sSup2))
            {
                iTotalSups++;
            }
            else
            {
                return iTotalSups;
            }
            if (!string.IsNullOrEmpty(sSup3))
            {
                iTotalSups++;
            }
            else
            {
                return iTotalSups;
            }
            return iTotalSups;
         
        }     

        /// <summary>
        /// Fills dtRig with CODE/DESC rows for the rigs the login may pick, based on the
        /// ECrewAccess role. sup1 and sup3 get the rigs where they are that supervisor, sup2 gets
        /// at most its latest linked rig, and emp gets the rigs on its calendar in the date range.
        /// Any failed adapter query returns false with sErrorMsg set; otherwise the result is true,
        /// even when no rows were added.
        /// </summary>
        public static bool RigsByRole(ref DbUtil.DbConnect DbConn, ref DataTable dtRig, ref string sErrorMsg, string sStartDate, string sEndDate)
        {
            bool blnIsDataFetched = true;
            eSolution.Adapter.CodeAdapter Adapter2 = new eSolution.Adapter.CodeAdapter();
            eSolution.eCrew.Adapter.CrewShiftLinkageAdapter offBoardAdapter = new eSolution.eCrew.Adapter.CrewShiftLinkageAdapter();
            eSolution.eCrew.Adapter.CrewEmpCalendarAdapter crewEmpCldAdapter = new eSolution.eCrew.Adapter.CrewEmpCalendarAdapter();
            // DataTable.Clear removes rows but not columns. The table passed in must therefore not
            // already have CODE or DESC columns, or the two Add calls below throw on the duplicate
            // names.
            dtRig.Clear();
            ECrewUtil.AddStringColumn(ref dtRig, "CODE", true);
            ECrewUtil.AddStringColumn(ref dtRig, "DESC", true);
            string sApproverTable = "dtApproverTbl";
            // This drop-down is never rendered. The code below uses it only as a lookup from rig
            // code (item value) to rig description (item text) through FindByValue.
            DropDownList ddlrRig = new DropDownList();
            WebUtil.WebControl.FillDropDownList(
                DbConn,
                ddlrRig,
                "CODE",
                "CODE",
                "DESC",
                "CATEGORY",
                "RIG",
                false);

            blnIsDataFetched = true;
            // The supervisor branch runs only if one of the session supervisor flags is exactly
            // "1". The role string in ECrewAccess then chooses the sub-branch, so a flag with no
            // matching sup1, sup2 or sup3 role adds nothing.
            if (ECrewSession.IsSup1 == "1"
            || ECrewSession.IsSup2 == "1"
            || ECrewSession.IsSup3 == "1")
            {
                string sPrimarySupEmpNo  = "";
                DataRow row;
                ListItem li;

                // sup1 and sup3 are matched against the login's own employee number. The sup2
                // branch replaces this value with a field looked up for the login.
                sPrimarySupEmpNo = LoginSession.EmpNo.Trim();
                //sup1, sup3 
                if (LoginSession.ECrewAccess.Trim() == "sup1" || LoginSession.ECrewAccess.Trim() == "sup3")
                { 
                    // Approver rows are loaded into dtApproverTbl. Each row's DESC is looked up as
                    // a rig code in ddlrRig, and its SUP1, SUP2 and SUP3 columns are compared with
                    // the supervisor number.
                    CodeAdapter.Parameter parmApprover2 = new CodeAdapter.Parameter();
                    parmApprover2.Query.CategoryCode = "eCrew";
                    parmApprover2.Query.Category = "ESO";
                    parmApprover2.Query.Code = "SOLUTION";
                    parmApprover2.Field = CodeAdapter.Field.Desc;
                    parmApprover2.Query.SupNo = sPrimarySupEmpNo ;
                    blnIsDataFetched = Adapter2.Open(ref DbConn, sApproverTable, parmApprover2);
                    if (!blnIsDataFetched)
                    {
                        sErrorMsg = Adapter2.ErrMsg;
                        return false;
                    }
                    // A row is kept only when its DESC exists in the rig lookup and the SUP column
                    // for the login's role equals the login's number. This loop has no duplicate
                    // check, unlike the sup2 and emp branches.
                    foreach (DataRow app in DbConn.dbDataSet.Tables[sApproverTable as System.String].Rows)
                    {
                        li = new ListItem();
                        li = ddlrRig.Items.FindByValue(app["DESC"].ToString().Trim());
                        if (li != null)
                        {
                            if ((LoginSession.ECrewAccess.Trim() == "sup1"
                                && (app["SUP1"].ToString().Trim().Equals(sPrimarySupEmpNo))
                                )
                                ||
                                (LoginSession.ECrewAccess.Trim() == "sup3"
                                && (app["SUP3"].ToString().Trim().Equals(sPrimarySupEmpNo))
                                )
                               )
                            {
                                row = dtRig.NewRow();
                                row["CODE"] = li.Value.Trim();
                                row["DESC"] = li.Text.Trim();
                                dtRig.Rows.Add(row);
                            } 
                        }
                    }
                }
                //sup2
                if (ECrewSession.IsSup2 == "1" && LoginSession.ECrewAccess.Trim() == "sup2")
                {
                    CodeAdapter.Parameter parmApprover2 = new CodeAdapter.Parameter();
                    sPrimarySupEmpNo = EmpAdapter.GetEmpField(ref DbConn, false, sPrimarySupEmpNo, ECrewSession.Sup2ByRole, LoginSession.EmpNo.Trim());
                    parmApprover2.Query.CategoryCode = "eCrew";
                    parmApprover2.Query.Category = "ESO";
                    parmApprover2.Query.Code = "SOLUTION";
                    parmApprover2.Field = CodeAdapter.Field.Desc;
                    parmApprover2.Query.SupNo = sPrimarySupEmpNo;
                    blnIsDataFetched = Adapter2.Open(ref DbConn, sApproverTable, parmApprover2);
                    if (!blnIsDataFetched)
                    {
                        sErrorMsg = Adapter2.ErrMsg;
                        return false;
                    }
                    // Reads the login's crew shift linkage ordered by latest entry. Only row 0 is
                    // used, and its RIG_CODE is the rig the login was most recently linked to.
                    CrewShiftLinkageAdapter.Parameter parmOffBoard = new CrewShiftLinkageAdapter.Parameter();
                    parmOffBoard.Query.EmpNo = LoginSession.EmpNo.Trim();
                    parmOffBoard.Field = CrewShiftLinkageAdapter.Field.FirstTopField;
                    parmOffBoard.OrderBy = CrewShiftLinkageAdapter.OrderBy.LastestEntry;
                    string sPreCrewShfTbl = "dtCrewShfLinkage";
                    blnIsDataFetched = offBoardAdapter.Open(ref DbConn, sPreCrewShfTbl, parmOffBoard);
                    if (!blnIsDataFetched)
                    {
                        sErrorMsg = offBoardAdapter.ErrMsg;
                        return false;
                    }
                    DataTable dtCrewShf = DbConn.dbDataSet.Tables[sPreCrewShfTbl as System.String];
                    if (dtCrewShf != null && dtCrewShf.Rows.Count > 0)
                    {
                        string sOffBoardRig = dtCrewShf.Rows[0]["RIG_CODE"].ToString().Trim();
                        foreach (DataRow app in DbConn.dbDataSet.Tables[sApproverTable as System.String].Rows)
                        {
                            li = new ListItem();
                            li = ddlrRig.Items.FindByValue(app["DESC"].ToString().Trim());
                            if (li != null)
                            {

                                if (app["SUP2"].ToString().Trim().Equals(sPrimarySupEmpNo))
                                {
                                    // The DataView filter keeps CODE unique in dtRig. A rig is
                                    // added only if it also equals the linkage rig, so this branch
                                    // adds at most one row. Example: linkage rig R1 and matching
                                    // approver rows for R1 and R2 add only R1.
                                    DataView dv = new DataView(dtRig);
                                    dv.RowFilter = "CODE = '" + li.Value.Trim() + "'";
                                    if (dv.Count == 0 && li.Value.Trim().Equals(sOffBoardRig))
                                    {
                                        row = dtRig.NewRow();
                                        row["CODE"] = li.Value.Trim();
                                        row["DESC"] = li.Text.Trim();
                                        dtRig.Rows.Add(row);
                                    }
                                }
                            } 
                        }
                    }
                    else
                    {
                        // With no linkage row, a single placeholder row is added with CODE "-1"
                        // and an empty DESC, so the caller gets a non-empty table that names no
                        // real rig.
                        row = dtRig.NewRow();
                        row["CODE"] = "-1";
                        row["DESC"] = "";
                        dtRig.Rows.Add(row);
                    } 
                }
 
            }
            // Does not depend on the supervisor flags; any login whose role string is emp gets the
            // distinct rigs from its own calendar rows between the two dates.
            if (LoginSession.ECrewAccess.Trim() == "emp")
            { 
                //emp
                if (string.IsNullOrEmpty(sStartDate) || string.IsNullOrEmpty(sEndDate))
                {
                    // If either date is empty, both are replaced by a single day: the session
                    // system date if it parses, otherwise today, each formatted as yyyy-MM-dd. The
                    // catch also covers a null SystemDate.
                    try
                    {
                        sStartDate = DateTime.Parse(ECrewSession.SystemDate).ToString("yyyy-MM-dd");
                        sEndDate = DateTime.Parse(ECrewSession.SystemDate).ToString("yyyy-MM-dd");
                    }
                    catch
                    {
                        sStartDate = DateTime.Now.ToString("yyyy-MM-dd");
                        sEndDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                }
                eSolution.eCrew.Adapter.CrewEmpCalendarAdapter.Parameter parmCrewEmpCld = new eSolution.eCrew.Adapter.CrewEmpCalendarAdapter.Parameter();
                parmCrewEmpCld.Field = eSolution.eCrew.Adapter.CrewEmpCalendarAdapter.Field.Distinct_EmpNo_Codes_WorkCodes;
                parmCrewEmpCld.Query.FromDate = sStartDate;
                parmCrewEmpCld.Query.ToDate = sEndDate;
                parmCrewEmpCld.Query.EmpNo = LoginSession.EmpNo.Trim();
                blnIsDataFetched = crewEmpCldAdapter.Open(ref DbConn, "dtCrewEmpCld", parmCrewEmpCld);
                if (!blnIsDataFetched)
                {
                    sErrorMsg = crewEmpCldAdapter.ErrMsg;
                    return false;
                }
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtCrewEmpCld"].Rows)
                {
                    // The description falls back to the raw rig code when that code is not in the
                    // rig lookup list.
                    string sRigCode = dr["RIG_CODE"].ToString().Trim();
                    string sRigDesc = dr["RIG_CODE"].ToString().Trim(); 
                    ListItem li = ddlrRig.Items.FindByValue(sRigCode);
                    if (li != null)
                    {
                        sRigDesc = li.Text.Trim();
                    }
                    // Several calendar rows can carry the same rig, so the filter skips codes
                    // already in dtRig and each rig appears once.
                    DataView dv = new DataView(dtRig);
                    dv.RowFilter = "CODE = '" + sRigCode + "'";
                    if (dv.Count == 0)
                    {
                        DataRow row = dtRig.NewRow();
                        row["CODE"] = sRigCode;
                        row["DESC"] = sRigDesc;
                        dtRig.Rows.Add(row);
                    } 
                }
            }
              
            // Every path that reaches this line returns true, because each failed query above
            // returns false early.
            return blnIsDataFetched;
        }

        /// <summary>
        /// Returns the 1-based position of the first counted supervisor whose status is not "1". It
        /// returns 0 when all counted statuses are "1", when no supervisor is set, or when approval
        /// is flat. Example: codes A,B,C with statuses 1,0,0 give 2; codes A,"",C with the same
        /// statuses give 0, because only A counts.
        /// </summary>
        public static int CalPendingPosition(string sSup1, string sSup2, string sSup3,
            string sSup1Status, string sSup2Status, string sSup3Status)
        {
            int ipending = 0;
            int iTotalSups = CalTotalApprs(sSup1, sSup2, sSup3);

            if (ECrewSession.ApprovalType == BasePage.ApprovalType.Flat)
            { 
                return 0;
            }
            for (int i = 1; i <= iTotalSups; i++)
            {
                // Statuses are compared only for positions inside the counted run, so a status
                // beyond that run is never read and may even be null.
                if (i == 1 && !sSup1Status.Equals("1"))
                {
                    ipending = 1;
                    break;
                }
                if (i == 2 && !sSup2Status.Equals("1"))
                {
                    ipending = 2;
                    break;
                }
                if (i == 3 && !sSup3Status.Equals("1"))
                {
                    ipending = 3;
                    break;
                }
            }
            return ipending;
        }

        /// <summary>
        /// Sets sApprovalStatus to "" when no supervisor is set, "Approved" when every counted
        /// status is "1", and "Pending" otherwise. In non-flat mode a pending result also sets sEmp
        /// to whoever is waiting. Otherwise sEmp keeps the caller's value, including in flat mode.
        /// </summary>
        public static void CalApprovalStatus(ref string sApprovalStatus, ref string sEmp, string sSup1, string sSup2, string sSup3, string sSup1Status, string sSup2Status, string sSup3Status)
        {
            int iTotalSups = CalTotalApprs(sSup1, sSup2, sSup3);
            if (ECrewSession.ApprovalType == BasePage.ApprovalType.Flat)
            {
                if (iTotalSups == 0)
                {
                    sApprovalStatus = "";
                }
                else if (iTotalSups == 1 && sSup1Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else if (iTotalSups == 2
                    && sSup1Status.Equals("1")
                    && sSup2Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else if (iTotalSups == 3
                    && sSup1Status.Equals("1")
                    && sSup2Status.Equals("1")
                    && sSup3Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else
                {
                    sApprovalStatus = "Pending";
                }
            }
            else
            {
                if (iTotalSups == 0)
                {
                    sApprovalStatus = "";
                }
                else if (iTotalSups == 1 && sSup1Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else if (iTotalSups == 2
                    && sSup1Status.Equals("1")
                    && sSup2Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else if (iTotalSups == 3
                    && sSup1Status.Equals("1")
                    && sSup2Status.Equals("1")
                    && sSup3Status.Equals("1"))
                {
                    sApprovalStatus = "Approved";
                }
                else
                {
                    sApprovalStatus = "Pending";
                    // Position 0 cannot occur here: there are one to three counted supervisors and
                    // at least one counted status is not "1". Position 2 yields the literal "OIM"
                    // rather than the second supervisor's code.
                    switch (CalPendingPosition(sSup1, sSup2, sSup3, sSup1Status, sSup2Status, sSup3Status))
                    {
                        case 1://"Primary"
                            sEmp = sSup1;
                            break;
                        case 2://"OIM"
                            sEmp = "OIM";
                            break;
                        case 3://"Marine"      
                            sEmp = sSup3;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same test as CalApprovalStatus but ignores the approval type. The result is 1
        /// only when at least one supervisor is counted and all counted statuses are "1". Example:
        /// codes ("A","","C") with statuses ("1","0","0") give 1, because only A counts.
        /// </summary>
        public static void IsAllApprovedBySups(ref int iIsApproved, string sSup1, string sSup2, string sSup3, 
                string sSup1Status, string sSup2Status, string sSup3Status)
        {
            int iTotalSups = CalTotalApprs(sSup1, sSup2, sSup3);
            if (iTotalSups == 0)
            {
                iIsApproved = 0;
            }
            else if (iTotalSups == 1 && sSup1Status.Equals("1"))
            {
                iIsApproved = 1;
            }
            else if (iTotalSups == 2
                && sSup1Status.Equals("1")
                && sSup2Status.Equals("1"))
            {
                iIsApproved = 1;
            }
            else if (iTotalSups == 3
                && sSup1Status.Equals("1")
                && sSup2Status.Equals("1")
                && sSup3Status.Equals("1"))
            {
                iIsApproved = 1;
            }
            else
            {
                iIsApproved = 0;
            }
        }
     
        /// <summary>
        /// Sets up the columns for approval-email rows: EMP_NO, EMP_NAME and DATE reject DBNull and
        /// the rest allow it. The table must not already have any of these columns.
        /// </summary>
        public static void AddColumnsForApprovalEmailInfo(ref DataTable dtEmailInfo)
        {
            AddStringColumn(ref dtEmailInfo, "EMP_NO", false);
            AddStringColumn(ref dtEmailInfo, "EMP_NAME", false);
            AddDateColumn(ref dtEmailInfo, "DATE", false);
            AddStringColumn(ref dtEmailInfo, "DETAILS_STATUS", true);
            AddStringColumn(ref dtEmailInfo, "REF_EMP_NO", true);
            AddStringColumn(ref dtEmailInfo, "REF2_EMP_NO", true);
            AddStringColumn(ref dtEmailInfo, "APPROVER_1", true);
            AddStringColumn(ref dtEmailInfo, "APPROVER_2", true);
            AddStringColumn(ref dtEmailInfo, "APPROVER_3", true);
            AddStringColumn(ref dtEmailInfo, "RIG_CODE", true);
        }

        /// <summary>
        /// Turns a sequence into rows, with one column per public property of the first element's
        /// runtime type. Nullable&lt;T&gt; properties become T columns, since DataColumn cannot
        /// hold Nullable types, and null values are stored as DBNull. A null or empty sequence
        /// leaves dtReturn unchanged.
        /// </summary>
        public static void LINQToDataTable<T>(IEnumerable<T> varlist, ref DataTable dtReturn)
        {
            PropertyInfo[] oProps = null;
            if (varlist == null) return;
            foreach (T rec in varlist)
            {
                if (oProps == null)
                {
                    // Columns are built from the first item only. Later items are read with the
                    // same PropertyInfo list, so all items must share that runtime type, and
                    // dtReturn must not already hold columns with the same names.
                    oProps = ((Type)rec.GetType()).GetProperties();
                    foreach (PropertyInfo pi in oProps)
                    {
                        Type colType = pi.PropertyType;
                        if (colType.IsGenericType && colType.GetGenericTypeDefinition()
                        == typeof(Nullable<>))
                        {
                            colType = colType.GetGenericArguments()[0];
                        }
                        dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                    }
                }
                DataRow dr = dtReturn.NewRow();
                foreach (PropertyInfo pi in oProps)
                {
                    dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue
                    (rec, null);
                }
                dtReturn.Rows.Add(dr);
            };
        }

        //based on ESO EmailUtil
        public static bool SendEmail(ref DbUtil.DbConnect DbConn, ref List<Dictionary<string, object>> oEmailList, 
                ref string sErrorMsg, string sReceiverEmpList, string sReceiverEmpEmailList, string sEmpName, string sEmpNo, 
                string sSenderEmpNo, int iEmailType, string sDates, string sRigDesc)
        {
            // Returns true and does nothing unless ECrewSession.SendEmail is "1". Otherwise it
            // resolves the sender address and turns the comma list of receiver employee numbers
            // into addresses and names. It then adds sReceiverEmpEmailList, fills the template
            // picked by iEmailType and sends. A log dictionary is appended to oEmailList on
            // success and on failure; any failed step returns false with sErrorMsg set.
            bool blnIsValid = true;
            Dictionary<string, object> oEmailLog = new Dictionary<string, object>();

            // Only the exact string "1", after trimming, enables sending; the SMTP authentication
            // switch below follows the same rule.
            bool bSendEmail = (ECrewSession.SendEmail.Trim().Equals("1") ? true : false);
           
            string sCc = "";
            string sToName = "";
            string sToEmpNo = "";
            string sSubject = "";

            string sRemoteHost = WebUtil.LoginSession.SMTPServer;
            string sAccount = ECrewSession.SMTPAuthID;
            string sPwd = ECrewSession.SMTPAuthPwd;
            bool bEnableAuthentication = (ECrewSession.SMTPAuth.Trim() == "1" ? true : false);
            string sFrom = String.Empty;
            string sTo = String.Empty;            
            string sBody = String.Empty;

            
            
            string sEmpNoEmailAddr = "";
            //store all the varibles to put into Email Template
            //key: the variable name in the template file; value: the real data
            Hashtable TemplateParams = new Hashtable();

            if (bSendEmail)
            {
                // An empty receiver list fails validation, but execution still reaches the log
                // entry at the end, so the attempt is recorded with this message.
                if (string.IsNullOrEmpty(sReceiverEmpList))
                {
                    sErrorMsg = "Can't find email receiever. ToEmpNo is null.";
                    blnIsValid = false;
                }

                // A blank sender number leaves the sender address empty, and the later send is
                // still attempted with that empty From value.
                if (blnIsValid && !string.IsNullOrEmpty(sSenderEmpNo.Trim()))
                {

                    sFrom = EmpAdapter.GetEmpField(ref DbConn,false, "", "EMP_NAME", sSenderEmpNo);
                    // When EmailFromEmpMisc is "1", the address comes from the employee misc
                    // column named by EmpMiscEmailCol, or CHAR1 when that setting is blank;
                    // otherwise it comes from EMAIL_AC_NO. Each receiver below is resolved the
                    // same way.
                    if (ECrewSession.EmailFromEmpMisc.Trim().Equals("1"))
                    {
                        string sMiscCol = string.IsNullOrEmpty(ECrewSession.EmpMiscEmailCol.Trim()) ? "CHAR1" : ECrewSession.EmpMiscEmailCol.Trim();
                        sEmpNoEmailAddr = EmpAdapter.GetEmpMiscField(ref DbConn, false, "", sMiscCol, sSenderEmpNo);
                    }
                    else
                    {                        
                        sEmpNoEmailAddr = EmpAdapter.GetEmpField(ref DbConn,false, "", "EMAIL_AC_NO", sSenderEmpNo);
                    }
                }
                
                if (blnIsValid)
                {                   
                    // Empty entries from doubled or trailing commas are skipped. Entries are not
                    // trimmed, so the list "A, B" looks up " B".
                    string [] strAryToEmpNo = sReceiverEmpList.Split(new Char [] {','});

                    foreach (string emp in strAryToEmpNo)
                    {
                        if (!string.IsNullOrEmpty(emp))
                        {
                            string sEmail = "";
                            if (ECrewSession.EmailFromEmpMisc.Trim().Equals("1"))
                            {
                                string sMiscCol = string.IsNullOrEmpty(ECrewSession.EmpMiscEmailCol.Trim()) ? "CHAR1" : ECrewSession.EmpMiscEmailCol.Trim();
                                sEmail = EmpAdapter.GetEmpMiscField(ref DbConn, false, "", sMiscCol, emp);
                            }
                            else
                            {                                
                                sEmail = EmpAdapter.GetEmpField(ref DbConn,false, "", "EMAIL_AC_NO", emp);
                            }

                            // A non-empty DbConn.ErrMsg after the address lookup stops the loop
                            // and skips the send, though the failed attempt is still logged.
                            if (!string.IsNullOrEmpty(DbConn.ErrMsg.ToString().Trim()))
                            {
                                blnIsValid = false;
                                sErrorMsg = DbConn.ErrMsg.ToString().Trim();
                                break;
                            }
                            // A receiver with no address is left out of sTo but still adds its
                            // name and number to the ToName and ToID template tags.
                            if (!string.IsNullOrEmpty(sEmail.Trim()))
                            {
                                sTo = sTo + sEmail + ";";
                            }
                            string sEmpName2 = EmpAdapter.GetEmpField(ref DbConn,false, "", "EMP_NAME", emp);
                            string sEmpNo2 = EmpAdapter.GetEmpField(ref DbConn,false, "", "EMP_NO", emp);

                            sToName = sToName + sEmpName2 + "/";
                            sToEmpNo = sToEmpNo + sEmpNo2 + "/";
                        }
                    }

                    //to remove last "/" in sToName 
                    if (!string.IsNullOrEmpty(sToName.Trim()))
                    {
                        // Drops the trailing separator. Example: receivers A and B build
                        // "NameA/NameB/", which becomes "NameA/NameB".
                        sToName = sToName.Substring(0, (sToName.Length - 1));
                    }
                    //to remove last "/" in sToEmpNo 
                    if (!string.IsNullOrEmpty(sToEmpNo.Trim()))
                    {
                        sToEmpNo = sToEmpNo.Substring(0, (sToEmpNo.Length - 1));
                    }

                    // The caller's address list is used alone when no employee address was found;
                    // otherwise it is appended after a further ';'.
                    sTo += string.IsNullOrEmpty(sTo.Trim()) ? sReceiverEmpEmailList : ";"+sReceiverEmpEmailList ;

                    // sTo is empty here only when no receiver had an address and the caller's
                    // address list is empty too.
                    if (string.IsNullOrEmpty(sTo))
                    {
                        sErrorMsg = "Can't find email receiever. ToEmpNo is null.";
                        blnIsValid = false;
                    }                   
                }
                
                if (blnIsValid)
                {                    
                    #region for email template tags
                    //arrange dates:
                    string arrayDates = sDates.Replace(",", "]<br />[") ;
                    // Each comma-separated date is bracketed on its own line: "d1,d2" becomes
                    // "[d1]<br />[d2]".
                    arrayDates = "[" + arrayDates + "]";

                    // These keys must match the tag names in the template files. Hashtable.Add
                    // throws on a duplicate key, so each tag is added exactly once.
                    TemplateParams.Add("ToName", sToName);
                    TemplateParams.Add("ToID", sToEmpNo);
                    TemplateParams.Add("EmpName", sEmpName);
                    TemplateParams.Add("EmpID", sEmpNo);
                    TemplateParams.Add("DATES", arrayDates);
                    TemplateParams.Add("LogInEmpName", WebUtil.LoginSession.EmpName.Trim());
                    TemplateParams.Add("LogInEmpID", WebUtil.LoginSession.EmpNo.Trim());

                    TemplateParams.Add("RigDesc", sRigDesc.Trim()); 
                    #endregion
                }

                if (blnIsValid)
                {
                    // Only types 1, 2 and 3 set a subject and a template path; any other value
                    // leaves both empty. MapPath needs a current HTTP request in
                    // HttpContext.Current.
                    switch (iEmailType)
                    {
                        case 1://"Pending"
                            sSubject = "Pending Crew Change Request";
                            sBody = System.Web.HttpContext.Current.Server.MapPath(PageLocation.EmailTemplates + "PendingCrewChange.htm");
                            break;
                        case 2://"Rejected";
                            sSubject = "Rejected Crew Change Request";
                            sBody = System.Web.HttpContext.Current.Server.MapPath(PageLocation.EmailTemplates + "RejectedCrewChange.htm");
                            break;
                        case 3://"Approved";
                            sSubject = "Approved Crew Change Request";
                            sBody = System.Web.HttpContext.Current.Server.MapPath(PageLocation.EmailTemplates + "ApprovedCrewChange.htm");
                            break;
                    }
                }
                if (blnIsValid)
                {
                    string sMessage = String.Empty;
                    WebUtil.Email emailTool;

                    // The parser takes the template file path and the tag table, and its output
                    // becomes the message body.
                    Lorrerex.WebUtil.TemplateParser.Parser parser =                                
                            new Lorrerex.WebUtil.TemplateParser.Parser(sBody,TemplateParams);

                    sMessage = parser.Parse();

                    // From is the sender address resolved above, CC is always empty, and the SMTP
                    // host and credentials come from the session settings.
                    emailTool = new WebUtil.Email(new WebUtil.Email.Parameter
                    {
                        DbConn = DbConn,
                        From = sEmpNoEmailAddr,
                        To = sTo,
                        CC = sCc,
                        Subject = sSubject,
                        Body = sMessage,
                        EnableAuthentication = bEnableAuthentication,
                        MailServerIP = sRemoteHost,
                        LoginName = ECrewSession.SMTPAuth,
                        LoginId = sAccount,
                        LoginPwd = sPwd
                    });

                    // A send fails either by returning false, with the tool's ErrMsg copied, or by
                    // throwing. Both cases leave blnIsValid false, so the log records Fail.
                    try
                    {
                        blnIsValid = emailTool.Send();
                        if (!blnIsValid)
                        {
                            sErrorMsg = emailTool.ErrMsg;
                        }
                    }
                    catch (Exception e)
                    {
                        blnIsValid = false;
                        sErrorMsg = e.ToString().Trim();
                    }
                    
                }
                //write into ECREW mail log
                oEmailLog.Add("TO_ADDR", sTo);
                // SendEmailLog passes this dictionary to the MAILLOG insert. CTYPE takes Success
                // or Fail from blnIsValid, ERRORMSG the message at this point, and THETIME the
                // current culture's short time format.
                oEmailLog.Add("CC_ADDR", sCc);
                oEmailLog.Add("EMP_NO", sEmpNo);
                oEmailLog.Add("FROM_ADDR", sEmpNoEmailAddr);
                oEmailLog.Add("TRANS", iEmailType.ToString());
                oEmailLog.Add("THEDATE", DateTime.Today.ToString("yyyy-MM-dd"));
                oEmailLog.Add("THETIME", System.DateTime.Now.ToShortTimeString()); 
                oEmailLog.Add("CATEGORY", "eCrew");
                oEmailLog.Add("IP", WebUtil.LoginSession.SMTPServer);
                oEmailLog.Add("CTYPE", blnIsValid ? "Success" : "Fail"); 
                oEmailLog.Add("ERRORMSG", sErrorMsg);
                oEmailList.Add(oEmailLog);
                // Only the caller's copy is shortened, after the full message has gone into the
                // log. Messages longer than 99 characters keep their first 97: a 120-character
                // error becomes 97 characters, while one of exactly 99 is kept.
                if (!string.IsNullOrEmpty(sErrorMsg) && sErrorMsg.Length > 99)
                {                    
                    sErrorMsg = sErrorMsg.Substring(0,97);
                }
            }

            // With sending disabled this is still true and oEmailList is unchanged.
            return blnIsValid;
        }

        //based on ESO EmailUtil
        public static bool SendEmailLog(ref DbUtil.DbConnect DbConn, Dictionary<string, object> EmailLog, ref string sErrorMsg)
        {           
            // Inserts one log dictionary, as built by SendEmail, into MAILLOG through
            // DataWriterAdapter.DoInsert; on failure the adapter's message is copied to sErrorMsg.
            DataWriterAdapter DataWriter = new DataWriterAdapter();
            bool blnIsValid = DataWriter.DoInsert(ref DbConn, true, "MAILLOG", EmailLog);
            if (!blnIsValid)
            {
                sErrorMsg = DataWriter.ErrMsg;
            }

            return blnIsValid;
        }

        public static bool GetApprovers(ref DbUtil.DbConnect DbConn, string sDesc, 
                    ref string sErrorMessage, ref string sSup1Code, ref string sSup2Code, ref string sSup3Code)
        {

            // Queries approver rows whose description equals sDesc and copies SUP1–SUP3 of the
            // first row into the ref arguments. If no row matches, the ref values keep what the
            // caller passed and the method still returns true; only a failed query returns false.
            bool blnIsValid = true;

            CodeAdapter Adapter = new CodeAdapter();
            string sTblName = "dtApproverInfo";
            CodeAdapter.Parameter parmApprover = new CodeAdapter.Parameter();
            parmApprover.Query.Desc = sDesc;
            parmApprover.Query.Category = "ESO";
            parmApprover.Query.Code = "SOLUTION";
            parmApprover.Query.CategoryCode = "eCrew";


            blnIsValid = Adapter.Open(ref DbConn, sTblName, parmApprover);
            if (!blnIsValid)
            {
                sErrorMessage = Adapter.ErrMsg;
            }
            else
            {
                if (DbConn.dbDataSet.Tables[sTblName] != null && DbConn.dbDataSet.Tables[sTblName].Rows.Count > 0)
                {
                    sSup1Code = DbConn.dbDataSet.Tables[sTblName].Rows[0]["SUP1"].ToString().Trim();
                    sSup2Code = DbConn.dbDataSet.Tables[sTblName].Rows[0]["SUP2"].ToString().Trim();
                    sSup3Code = DbConn.dbDataSet.Tables[sTblName].Rows[0]["SUP3"].ToString().Trim();
                }             
                
            }

            return blnIsValid;

        }

        public static bool GetCourseTitles(ref DbUtil.DbConnect DbConn, ref string sErrorMessage, string sTblName)
        {
            // Loads every row of CERT_MASTER_SETUP into the dataset table named sTblName. The
            // WHERE 1 = 1 leaves room for appended AND conditions, though none are added and the
            // parameter dictionary stays empty.
            bool blnIsFetched = false;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string sSelectSql = " SELECT * FROM CERT_MASTER_SETUP WHERE 1 = 1 ";
            blnIsFetched = DbConn.OpenTable(sSelectSql, sTblName, parameters);
            if (!blnIsFetched)
            {
                sErrorMessage = DbConn.ErrMsg;
            }

            return blnIsFetched;
        }

        public static bool GetCourseProviders(ref DbUtil.DbConnect DbConn, ref string sErrorMessage, string sTblName)
        {
            // Loads each distinct TRAINING_PROVIDER from CERT_ENTRY into sTblName, with no filter.
            bool blnIsFetched = false;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string sSelectSql = " SELECT DISTINCT TRAINING_PROVIDER FROM CERT_ENTRY WHERE 1 = 1 ";            
            
            blnIsFetched = DbConn.OpenTable(sSelectSql, sTblName, parameters);
            if (!blnIsFetched)
            {
                sErrorMessage = DbConn.ErrMsg;
            }

            return blnIsFetched;
        }

        /// <summary>
        /// For one employee and one certificate code, loads the latest entry if its period covers
        /// the start or end date. An empty cert code returns true without querying and leaves
        /// sTblName unloaded. Missing employee or dates, or unparsable dates, return false with a
        /// message.
        /// </summary>
        public static bool GetCertInfoForCrew(ref DbUtil.DbConnect DbConn, ref string sErrorMessage, string sTblName,
            string sEmpNo, string sStartDate, string sEndDate, string sCertCode)
        {
            if (string.IsNullOrEmpty(sCertCode))
            {
                return true;
            }


            if (string.IsNullOrEmpty(sEmpNo) || string.IsNullOrEmpty(sStartDate) || string.IsNullOrEmpty(sEndDate))
            {
                sErrorMessage = "Missing params to get Cert info.";
                return false;
            }

            // Dates are parsed with the current culture and passed to the query as yyyy-MM-dd
            // strings.
            DateTime? dtmStartDate = null;
            DateTime? dtmEndDate = null;
            try
            {
                dtmStartDate = DateTime.Parse(sStartDate);
            }
            catch
            {
                sErrorMessage = "Invalid Start Date.";
                return false;
            }
            try
            {
                dtmEndDate = DateTime.Parse(sEndDate);
            }
            catch
            {
                sErrorMessage = "Invalid End Date.";
                return false;
            }
            
            bool blnIsFetched = false;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // TB1 lists the certificates that apply to the employee: codes marked REQUIRED = '1'
            // for the employee's occupation, plus prerequisite codes the employee already holds.
            // EMP_CERT_ID is the entry with the latest END_DATE for each code, and the LEFT JOIN
            // adds that entry's columns as CE5.
            string sSelectSql = " SELECT TB1.*, CE5.*  \n " + 
                                " FROM (   \n " +
                                "          SELECT E.EMP_NO, E.EMP_NAME, CPS.CERT_CODE, CPS.REQUIRED  \n "+
                                "                  , (SELECT COUNT(1) FROM CERT_ENTRY CE1 WHERE CE1.EMP_NO = E.EMP_NO AND CE1.CERT_CODE = CPS.CERT_CODE) AS CERT_COUNT  \n " +
                                "                  , (SELECT TOP 1 CE3.ID FROM CERT_ENTRY CE3 WHERE CE3.EMP_NO = E.EMP_NO AND CE3.CERT_CODE = CPS.CERT_CODE ORDER BY CE3.END_DATE DESC) AS EMP_CERT_ID   \n " +
                                "                  , CMS.DESCR AS CERT_DESCR , CMS.VALIDITY, CMS.CATEGORY AS CERT_CATEGORY  \n " +
                                "          FROM EMPLOYEE E , CERT_PREREQUIRE_SETUP CPS, CERT_MASTER_SETUP CMS  \n " +
                                "          WHERE E.OCCUPATION_CODE = CPS.OCCUPATION_CODE AND CMS.CERT_CODE = CPS.CERT_CODE  \n " +
                                "          AND E.EMP_NO = " + DbConn.GetParamSyntax() + "EMP_NO "+ " AND    \n " +
                                "          (   \n " +
                                "              CPS.REQUIRED = '1' OR  \n " +
                                "              CPS.CERT_CODE IN (SELECT DISTINCT CE.CERT_CODE FROM CERT_ENTRY CE WHERE CE.EMP_NO = E.EMP_NO)  \n " +
                                "          )  \n " +
                                "      ) AS TB1   \n " +                
                                "  LEFT JOIN CERT_ENTRY CE5 ON CE5.ID = TB1.EMP_CERT_ID   \n " +
                                "  WHERE 1 = 1  \n " ;
            // These CE5 conditions sit in the WHERE clause, so rows with no matching entry drop
            // out. An entry must be received on or after the end date, and its period must contain
            // the start date or the end date. An entry that starts after the start date and ends
            // before the end date matches neither test.
            sSelectSql = sSelectSql + " AND CE5.CERT_RECEIVED_DATE >= " + DbConn.GetParamSyntax() + "TRAINING_END_DATE  \n ";
            sSelectSql = sSelectSql + " AND ( ( " + DbConn.GetParamSyntax() + "START_DATE BETWEEN CE5.START_DATE AND CE5.END_DATE ) \n ";
            sSelectSql = sSelectSql + "   OR  ( " + DbConn.GetParamSyntax() + "END_DATE BETWEEN CE5.START_DATE AND CE5.END_DATE ) \n ";
            sSelectSql += "     ) \n ";
            sSelectSql = sSelectSql + " AND CE5.CERT_CODE = " + DbConn.GetParamSyntax() + "CERT_CODE  \n ";
            // Every placeholder is named through GetParamSyntax so it matches the provider's
            // parameter prefix; TRAINING_END_DATE and END_DATE both receive the end date.
            parameters.Add(DbConn.GetParamSyntax() + "EMP_NO", sEmpNo);
            parameters.Add(DbConn.GetParamSyntax() + "CERT_CODE", sCertCode);
            parameters.Add(DbConn.GetParamSyntax() + "TRAINING_END_DATE", dtmEndDate.ToDateTime().ToString("yyyy-MM-dd"));
            parameters.Add(DbConn.GetParamSyntax() + "START_DATE", dtmStartDate.ToDateTime().ToString("yyyy-MM-dd"));
            parameters.Add(DbConn.GetParamSyntax() + "END_DATE", dtmEndDate.ToDateTime().ToString("yyyy-MM-dd"));
            blnIsFetched = DbConn.OpenTable(sSelectSql, sTblName, parameters);
            if (!blnIsFetched)
            {
                sErrorMessage = DbConn.ErrMsg;
            }

            return blnIsFetched;
        }

        /// <summary>
        /// Emits a JavaScript array declaration of {value, label} pairs from the list items. A
        /// blank array name gives an empty string. Item text is JavaScript-string-encoded between
        /// double quotes.
        /// </summary>
        public static string GetListOfDescFromDDL(DropDownList ddl, string sArrayName)
        {
            string sReturn = "";

            // sArrayName must not be null, since it is trimmed before the emptiness check.
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }
            sReturn = " var " + sArrayName.Trim() + " = [ \n";
            // Items are joined by " , " with none after the last. Example: items (1,A) and (2,B)
            // give { value : "1" , label: "A" } , { value : "2" , label: "B" }, and an empty list
            // gives an empty array.
            for (int i = 0; i < ddl.Items.Count; i++)
            {
                sReturn = sReturn + " { value : \"" + HttpUtility.JavaScriptStringEncode(ddl.Items[i].Value.Trim()) + "\" , label: \"" + HttpUtility.JavaScriptStringEncode(ddl.Items[i].Text.Trim()) + "\" } ";
                if (i != (ddl.Items.Count - 1))
                {
                    sReturn = sReturn + " , ";
                }
            }
            sReturn = sReturn +  " ] ;   \n " ;
            
            return sReturn;

        }
}
}
