/*
 * Fills the leave view grid and the balance panel for one request. The trans query-string value
 * chooses the path. Approve, Reject and Authorise build a header query over EMPLEAVE and a detail
 * query over LEAV_TRX, filtered by the login's approver role, department and sort choice. Any
 * other value works on the selected employee: it resolves the leave year, deletes 'F' flagged
 * rows, recalculates entitlement, reads EMP_LVTX, EMPENT, ALLOCATE, EMPLIEU and LEAV_TRX into the
 * balance text boxes, then builds status-filtered queries. Both paths end in one block that fills
 * dataSet11, binds UltraWebGrid1 and enables detail checkboxes; each failed database step shows a
 * tagged message, closes the connection and returns.
 */
#region Using Directives
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Xml.Schema;  
using System.Web.UI.WebControls;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Controls;
using AjaxControlToolkit;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.Shared;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave;
using System.Web.Services;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Web;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using TemplatedColumn = Infragistics.WebUI.UltraWebGrid.TemplatedColumn;
using UltraGridRow = Infragistics.WebUI.UltraWebGrid.UltraGridRow;

#endregion

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Builds sSql (the EMPLEAVE header rows) and sStrTrx (the LEAV_TRX detail rows) on one of
        /// two paths and runs both only at the end, so any early return leaves the grid unbound. It
        /// reads page controls, LoginSession and ELeaveSession, uses the members DbConn, adpLeave
        /// and objLeaveClass, and writes the balance text boxes along the way.
        /// </summary>
        private void BindData()
        {
            // sPage is cleared on every bind and set again only from the PAGE column of the CODE
            // row in the own-view path, so the approval path always leaves it empty.
            sPage = "";
            bool blnOk = false;
            string sSql = string.Empty;
            string sStrTrx = string.Empty;

            // sEntpSubSql is a member, not a local, so once it holds a filter, later binds on the
            // same page object reuse it and skip the enterprise lookup.
            if (string.IsNullOrEmpty(sEntpSubSql))
            {
                if (ELeaveSession.SetEntpLvl != "")
                {
                    objLeaveClass.ddlEmployee = Selected_Emp;
                    objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue;
                    // The enterprise lookup runs only when an employee is selected; with
                    // enterprise level on and no employee, sEntpSubSql stays empty and the CODE
                    // query below gets no company or scheme filter.
                    if (objLeaveClass.ddlEmployee != "")
                    {
                        // Is there any employee category set to this employee?
                        if (!adpLeave.GetEntpQuery(ref DbConn, objLeaveClass, ref sEntpSubSql))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                }
                else
                {
                    // Without enterprise level, only CODE rows with no company and no leave scheme
                    // count, whether those columns hold empty strings or NULL; the filter starts
                    // with AND so it can be appended straight after the CODE condition.
                    sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
                }
            }
                                 
            DataTable dtCode = new DataTable();
            // Of the many columns fetched, only METHOD, DECYTD and MONTH_APPLICABLE are read from
            // the first row here.
            string sQry = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,"
                        + "CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,"
                        + "SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_MAX,"
                        + "CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,N3CLAIM,CONFIRM_DATE_APPLY,SELECTED,SUPPDOC2,VAR_BUDGET,"
                        + "HR_EMP_NO,MONTH_APPLICABLE,LINK1,BLOCK_DATE_LEAVE,DECYTD,PERCENTS,GROUP_CODE,N1CLAIM,LEAVE_TYPE,ATTACH_MAND "
                        + "from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' " + sEntpSubSql;
            
            DbConn.OpenTable(sQry, ref dtCode);
            // When no CODE row matches, the three labels keep what they held from the previous
            // bind, and lblMethod later decides between the HOUR and DAYS totals.
            if (dtCode.Rows.Count > 0)
            {
                lblMethod.Text = dtCode.Rows[0]["METHOD"].ToString().Trim();
                lblDecYtd.Text = dtCode.Rows[0]["DECYTD"].ToString().Trim();
                lblAdvEntLv.Text = dtCode.Rows[0]["MONTH_APPLICABLE"].ToString().Trim();
            }

            string ordeByColumn = "";
            // Approve, Reject and Authorise open the approver view over other employees'
            // applications; any other or missing trans value takes the own-view path in the else
            // branch.
            if (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Reject" || Request.QueryString["trans"] == "Authorise"))
            {
                // The name column is shown only in approver modes, where one list mixes several
                // employees.
                UltraWebGrid1.Columns.FromKey("EMP_NAME").Hidden = false;
                UltraWebGrid1.Columns.FromKey("EMP_NAME").Width = Unit.Pixel(200);

                // sStrEmp and sStrTrxEmp are FROM clauses that end in a bare where or and, so a
                // condition can follow them directly; every replacement below keeps that ending.
                string sStrEmp = "EMPLEAVE where";
                string sStrTrxEmp = "LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID and";
                string sOrderByDesc = "EMPLEAVE.START_DATE desc,LEAVE_CODE";
                string sOrderByTrxDesc = "";
                // ordeByColumn is not used in SQL; it is applied as a DataView sort after the
                // fill, so it holds bare result column names rather than table-qualified ones.
                ordeByColumn = "START_DATE desc,LEAVE_CODE";
                string sEmpAlias = "EMP_ALIAS";
                string sDept = string.Empty;
                string sStrHROrdept = string.Empty;
                string sStrRm = string.Empty;

                // for eLeave method,Approval By: Manager/Adv
                if ((LoginSession.IsAssignSup != "" || (ELeaveSession.LvGrpSup == "1" && LoginSession.EmpSupGrp != "")))
                {
                    // When the login is an assigned supervisor, or group supervision is on and the
                    // login has a supervisor group, the supervisor columns are matched against a
                    // list of codes instead of the login's employee number alone.
                    sStrRm = LoginSession.EmpNo;

                    if (LoginSession.IsAssignSup != "")
                        sStrRm += "," + LoginSession.IsAssignSup;

                    if (LoginSession.EmpSupGrp != "")
                        sStrRm += "," + LoginSession.EmpSupGrp;

                    // Turns the comma list into a quoted IN list: EmpNo E01, IsAssignSup E02 and
                    // EmpSupGrp E03 give E01,E02,E03, then E01','E02','E03, then in
                    // ('E01','E02','E03'). If IsAssignSup or EmpSupGrp already holds commas, each
                    // part becomes its own item.
                    sStrRm = sStrRm.Replace(",", "','");

                    sStrRm = "in ('" + sStrRm + "')";
                }
                else
                {
                    // sStrRm always carries its operator and operand, either = '...' or in (...),
                    // so it can follow any SUPERVISOR_CODE column name in the queries below.
                    sStrRm = "= '" + LoginSession.EmpNo + "'";
                }

                // sEmpAlias picks the EMPLOYEE column used in name sorts; with ViewLvByName set to
                // 1, sorting is by EMP_NAME instead of EMP_ALIAS.
                if (ELeaveSession.ViewLvByName == "1")
                    sEmpAlias = "EMP_NAME";

                if (chkRecommend.Checked)
                    sDept = " and EMPLEAVE.HR_RECOMMEND = '1'";

                // A department filter needs EMPLOYEE in both FROM clauses because sDept and
                // sStrHROrdept test EMPLOYEE.DEPARTMENT_CODE; LEAV_TRX is joined to EMPLOYEE by
                // employee code as well.
                if (ddlDept.SelectedValue != "")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sStrTrxEmp = "LEAV_TRX,EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and EMPLEAVE.AUTOINC = LEAV_TRX.ID and";
                    sDept = sDept + " and EMPLOYEE.DEPARTMENT_CODE = '" + ddlDept.SelectedValue + "'";
                    sStrHROrdept = sStrHROrdept + " and EMPLOYEE.DEPARTMENT_CODE = '" + ddlDept.SelectedValue + "'";
                }

                // Each sort option sets a FROM clause that joins EMPLOYEE, so the name, code or
                // department columns it sorts on are present; ordeByColumn holds the same order in
                // DataView form.
                if (ddlSortBy.SelectedValue == "LeaveCode")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "LEAVE_CODE," + "EMPLOYEE." + sEmpAlias + ",EMPLEAVE.START_DATE desc";
                    ordeByColumn = "LEAVE_CODE," + sEmpAlias + ",START_DATE desc";
                }
                else if (ddlSortBy.SelectedValue == "LeaveCodeD")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "LEAVE_CODE DESC," + "EMPLOYEE." + sEmpAlias + ",EMPLEAVE.START_DATE desc";
                    ordeByColumn = "LEAVE_CODE DESC," + sEmpAlias + ",START_DATE desc";
                }
                else if (ddlSortBy.SelectedValue == "LeaveDateA")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "EMPLEAVE.START_DATE," + "LEAVE_CODE DESC," + "EMPLOYEE." + sEmpAlias;
                    ordeByColumn = "START_DATE,LEAVE_CODE DESC," + sEmpAlias;
                }
                else if (ddlSortBy.SelectedValue == "LeaveDate")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "EMPLEAVE.START_DATE desc," + "LEAVE_CODE DESC," + "EMPLOYEE." + sEmpAlias;
                    ordeByColumn = "START_DATE desc,LEAVE_CODE DESC," + sEmpAlias;
                }
                else if (ddlSortBy.SelectedValue == "EmpName")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "EMPLOYEE." + sEmpAlias + ",EMPLEAVE.START_DATE desc,LEAVE_CODE";
                    ordeByColumn = sEmpAlias + ",START_DATE desc,LEAVE_CODE";
                }
                else if (ddlSortBy.SelectedValue == "EmpNameD")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "EMPLOYEE." + sEmpAlias + " DESC," + "EMPLEAVE.START_DATE DESC" + ",LEAVE_CODE";
                    ordeByColumn = sEmpAlias + " DESC,START_DATE DESC,LEAVE_CODE";
                }
                else if (ddlSortBy.SelectedValue == "EmpCode")
                {
                    sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sOrderByDesc = "EMPLOYEE.EMP_NO,EMPLEAVE.START_DATE desc,LEAVE_CODE";
                    ordeByColumn = "EMP_NO,START_DATE desc,LEAVE_CODE";
                }
                else if (ddlSortBy.SelectedValue == "Department")
                {
                    // The department sort joins CODE on the EMPLOYEE column named by DeptMapField
                    // within the CODE category DeptMapKey, so rows sort by the department
                    // description rather than its code; blank settings fall back to
                    // DEPARTMENT_CODE and DEP.
                    string sDeptMapField = LoginSession.DeptMapField;
                    string sDeptMapKey = LoginSession.DeptMapKey;

                    if (sDeptMapField.Trim() == "") sDeptMapField = "DEPARTMENT_CODE";
                    if (sDeptMapKey.Trim() == "") sDeptMapKey = "DEP";

                    // sStrTrx is borrowed here as an extra select column: the Approve and Reject
                    // queries splice it after EMPLEAVE.* so a [DESC] column exists for the
                    // DataView sort, and only after that is sStrTrx overwritten with the LEAV_TRX
                    // query.
                    sStrTrx = ", CODE.[DESC] ";
                    sStrEmp = "EMPLEAVE,EMPLOYEE, CODE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and EMPLOYEE." + sDeptMapField + " = CODE.CODE and CODE.CATEGORY = '" + sDeptMapKey + "' and";
                    sOrderByDesc = "CODE.[DESC], EMPLOYEE." + sEmpAlias + ",EMPLEAVE.START_DATE desc,LEAVE_CODE";
                    ordeByColumn = "[DESC], " + sEmpAlias + ",START_DATE desc,LEAVE_CODE";
                }
                else if (ddlSortBy.SelectedValue == "DepartmentD")
                {
                    string sDeptMapField = LoginSession.DeptMapField;
                    string sDeptMapKey = LoginSession.DeptMapKey;

                    if (sDeptMapField.Trim() == "") sDeptMapField = "DEPARTMENT_CODE";
                    if (sDeptMapKey.Trim() == "") sDeptMapKey = "DEP";

                    sStrTrx = ", CODE.[DESC] ";
                    sStrEmp = "EMPLEAVE,EMPLOYEE, CODE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and EMPLOYEE." + sDeptMapField + " = CODE.CODE and CODE.CATEGORY = '" + sDeptMapKey + "' and";
                    sOrderByDesc = "CODE.[DESC] DESC, EMPLOYEE." + sEmpAlias + ",EMPLEAVE.START_DATE desc,LEAVE_CODE";
                    ordeByColumn = "[DESC] DESC, " + sEmpAlias + ",START_DATE desc,LEAVE_CODE";
                }

                // Sort branches may have replaced sStrEmp, so the EMPLOYEE join is checked again
                // before sDept, which refers to EMPLOYEE.DEPARTMENT_CODE, is appended.
                if (ddlDept.SelectedValue != "")
                {
                    if (!sStrEmp.Contains("EMPLOYEE")) sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                    sDept = sDept + " and EMPLOYEE.DEPARTMENT_CODE = '" + ddlDept.SelectedValue + "'";
                }

                // The authoriser sees applications assigned to their employee number that have
                // HR_RECOMMEND 0, are not yet authorised, and are either undecided or carry a
                // cancel flag, so cancellation requests also come back for action.
                if (Request.QueryString["trans"] == "Authorise")
                {
                    sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* "
                        + "from " + sStrEmp + " EMPLEAVE.AUTHORISER = '" + LoginSession.EmpNo + "' ";
                    sSql += "and HR_RECOMMEND = '0' ";
                    sSql += "and (AUTHORISED is null or AUTHORISED = '') ";
                    sSql += "and (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> '')) ";

                    // The detail query repeats the same conditions over a plain LEAV_TRX to
                    // EMPLEAVE join so the transactions line up with the headers; it does not use
                    // the sort or department joins.
                    sStrTrx = "select LEAV_TRX.* "
                            + "from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID ";

                    sStrTrx += "and EMPLEAVE.HR_RECOMMEND = '0' ";
                    sStrTrx += "and (AUTHORISED is null or AUTHORISED = '') ";
                    sStrTrx += "and (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> '')) ";
                    sStrTrx += "and AUTHORISER = '" + LoginSession.EmpNo + "' ";
                    sStrTrx += "order by LEAV_TRX.[DATE] desc";
                }
                else if (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Reject")
                {
                    // Logins named ADMIN or ADMINISTRATOR in any letter case, profile
                    // administrators and eLeave access admin or sa see every undecided or
                    // cancel-flagged application, narrowed only by department and the access
                    // filters below.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"
                        || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin"
                        || LoginSession.ELeaveAccess == "sa")
                    {   //For Approval "Admin'"
                        //If Approval By = Specify in Define Query, then only the Specified Approver is bale to view the application
                        string sQuery = string.Empty;

                        // sQuery is assigned, not appended, in each of these three checks, so when
                        // several are set only the last applies: AccessCompany over UserACQuery
                        // over DefineQuery. Each check also forces the EMPLOYEE join, since its
                        // filter tests employee columns.
                        if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                        {
                            if (!sStrEmp.Contains("EMPLOYEE")) sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                            sStrTrxEmp = "LEAV_TRX,EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and EMPLEAVE.AUTOINC = LEAV_TRX.ID and";
                            sQuery = " AND " + new QueryAdapter().GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
                        }

                        if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                        {
                            if (!sStrEmp.Contains("EMPLOYEE")) sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                            sStrTrxEmp = "LEAV_TRX,EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and EMPLEAVE.AUTOINC = LEAV_TRX.ID and";
                            sQuery = " AND " + new QueryAdapter().GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);
                        }

                        if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
                        {
                            if (!sStrEmp.Contains("EMPLOYEE")) sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                            sStrTrxEmp = "LEAV_TRX,EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and EMPLEAVE.AUTOINC = LEAV_TRX.ID and";
                            // AccessCompany is a comma list turned into an IN list, so C1,C2 gives
                            // AND COMPANY_CODE in ('C1','C2').
                            sQuery = " AND COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')";
                        }

                        // At this point sStrTrx still holds either nothing or the CODE.[DESC]
                        // column from a department sort, so it goes into the header select list
                        // before the next statement replaces it with the detail query.
                        sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* " + sStrTrx + " "
                            + "from " + sStrEmp + " (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> ''))" + sDept + sQuery;

                        sStrTrx = "select LEAV_TRX.* "
                            + "from " + sStrTrxEmp + " (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> ''))" + sDept + sQuery + " order by LEAV_TRX.[DATE] desc";
                    }
                    else
                    {   //For Approval Other than "Admin"
                        // A non-admin opening a link with lvid sees only that one application,
                        // without the supervisor checks; long.TryParse leaves 0 when lvid is not a
                        // number, so the query then asks for ID 0.
                        if (!string.IsNullOrEmpty(Request["lvid"]))
                        {
                            long lLvId;
                            long.TryParse(Request["lvid"], out lLvId);
                            string sLvId = lLvId.ToString();
                            sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* " + sStrTrx + " "
                            + "from " + sStrEmp + " EMPLEAVE.ID = " + sLvId;
                            sStrTrx = "select LEAV_TRX.* "
                                    + "from " + sStrTrxEmp + " LEAV_TRX.ID = " + sLvId + " order by LEAV_TRX.[DATE] desc";
                        }
                        else
                        {
                            // Otherwise the login sees applications where any of the five
                            // supervisor codes matches sStrRm, or where their own employee number
                            // is in any of the fifteen STIN columns; the closing parenthesis after
                            // STIN5_3 ends this OR group before the status condition is ANDed on.
                            sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* " + sStrTrx + " "
                            + "from " + sStrEmp + " (EMPLEAVE.SUPERVISOR_CODE " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE2 " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE3 " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE4 " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE5 " + sStrRm + " ";
                            sSql += "or EMPLEAVE.STIN = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5 = '" + LoginSession.EmpNo + "' ";
                            sSql += "or EMPLEAVE.STIN_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5_2 = '" + LoginSession.EmpNo + "' ";
                            sSql += "or EMPLEAVE.STIN_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5_3 = '" + LoginSession.EmpNo + "') ";
                            sSql += "and (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> ''))" + sDept;

                            // The detail query rebuilds the same OR group against EMPLEAVE through
                            // sStrTrxEmp, so any change to the header conditions must be repeated
                            // here to keep headers and transactions matched.
                            sStrTrx = "select LEAV_TRX.* "
                                + "from " + sStrTrxEmp + " (APRROVED is null or APRROVED = '' or (CANCEL_FLAG is not null and CANCEL_FLAG <> '')) ";

                            sStrTrx += "and (EMPLEAVE.SUPERVISOR_CODE " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE2 " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE3 " + sStrRm + " or EMPLEAVE.SUPERVISOR_CODE4 " + sStrRm + "  or EMPLEAVE.SUPERVISOR_CODE5 " + sStrRm + " ";
                            sStrTrx += "or EMPLEAVE.STIN = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5 = '" + LoginSession.EmpNo + "' ";
                            sStrTrx += "or EMPLEAVE.STIN_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4_2 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5_2 = '" + LoginSession.EmpNo + "' ";
                            sStrTrx += "or EMPLEAVE.STIN_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN2_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN3_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN4_3 = '" + LoginSession.EmpNo + "' or EMPLEAVE.STIN5_3 = '" + LoginSession.EmpNo + "') ";

                            sStrTrx += sDept + " order by LEAV_TRX.[DATE] desc";
                        }
                    }
                }
            }
            else
            {
                // Own-view path: sYear, sMonth, sYdate and sTdate start from the login period, but
                // GetAnnYearMonth below replaces all four through its out parameters.
                string sYear = LoginSession.Year;
                string sMonth = LoginSession.Month;
                string sYdate = LoginSession.Year + "-01-01";
                string sTdate = LoginSession.Year + "-12-31";

                // date of payment
                int iDays = DateTime.DaysInMonth(Extensions.ToInt(sYear), Extensions.ToInt(sMonth));
                int iYearDayMonth = DateTime.DaysInMonth(Lorrerex.eSolution.Class.Extensions.ToInt(sYear), Lorrerex.eSolution.Class.Extensions.ToInt (sMonth));

                // Picks the day of the payment date: today's day when the login month has that
                // many days, otherwise the month's last day. For a 28-day month and today being
                // the 31st, iDays becomes 28, so the DateTime below stays valid.
                iDays = (iYearDayMonth >= DateTime.Today.Day) ? DateTime.Today.Day : iDays;

                // dtInfo goes to GetAnnYearMonth as a short date string, and the leave year, month
                // and year bounds used by every later query come back from that call.
                DateTime dtInfo = new DateTime(Convert.ToInt16(sYear), Convert.ToInt16(sMonth), iDays);
                string sVarBudget = GetVarBudget(ddlLeaveCode.SelectedValue.Trim());

                objLeaveClass.lblVarBudget = sVarBudget;
                // objLeaveClass carries the scheme, change date and the hire date that
                // GetEffectiveHiredDate returns for these labels into GetAnnYearMonth.
                objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(ddlLeaveCode.SelectedValue, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                objLeaveClass.Page = "LeaveView";
                // For Entitlement Calculation, Selected By: Date of Payment
                if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), 
                    dtInfo.ToShortDateString().Trim(), 
                    out sYear, out sMonth, out sYdate, out sTdate, objLeaveClass))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0070");
                    CloseDB();
                    return;
                }
                
                // delete unuse record from EMPLEAVE with flag=F
                sSql = "delete from EMPLEAVE where APRROVED = 'F' and EMPCODE = '" + Selected_Emp + "' and YEAR = '" + sYear + "'";
                // Both deletes are limited to the selected employee and the resolved year and run
                // on every own-view bind, before entitlement is recalculated; EMPLEAVE compares
                // YEAR as a quoted string while LEAV_TRX compares it unquoted.
                blnOk = DbConn.ExecuteNonQuery(sSql, false);
                // On failure the message gets a tag code, the connection is closed and BindData
                // returns without binding the grid; the same pattern follows every later database
                // step.
                if (!blnOk){MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0071");CloseDB();return;}

                // delete unuse record from LEAV_TRX with flag=F
                sSql = "delete from LEAV_TRX where APPROVED = 'F' and EMPCODE = '" + Selected_Emp + "' and YEAR = " + sYear;
                blnOk = DbConn.ExecuteNonQuery(sSql, false);
                if (!blnOk){MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0072");CloseDB();return;}
                
                dtCode = new DataTable();
                int iAnnDayMonth = 0;
				// Get th CODE data	
				objLeaveClass.Company = lblEntpCategory1.Text;
				objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
				objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue.Trim();
				objLeaveClass.Field = " PAGE,MONTH_APPLICABLE,DECYTD ";

                // GetDRCode reads only the PAGE, MONTH_APPLICABLE and DECYTD columns named in
                // Field, using the company and scheme held in the two enterprise category labels.
                if (!adpLeave.GetDRCode(ref DbConn, ref dtCode, objLeaveClass, ref iAnnDayMonth)){MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0073");CloseDB();return;}

                // have code only then can proceed
                if (dtCode.Rows.Count > 0)
                {
                    DataRow drCode = dtCode.Rows[0];
                    sPage = drCode["PAGE"].ToString().Trim();
                }

                // Entitlement is recalculated for a single code only, never for ALL: enterprise
                // level uses the adapter's LeaveRecalculation, otherwise the page's
                // CalculateEntitlement, both for the resolved sYear.
                if (ddlLeaveCode.SelectedValue.Trim() != "ALL")
                {
                    if (ELeaveSession.SetEntpLvl != "")
                        adpLeave.LeaveRecalculation(ref DbConn, Selected_Emp, ddlLeaveCode.SelectedValue, sYear);
                    else
                        CalculateEntitlement(ddlLeaveCode.SelectedValue.Trim(), Selected_Emp, sYear);
                }
                
                //OIL with other leave type Entitlement
                if (ELeaveSession.OILLvCode != "" && ELeaveSession.ROLvCode != "" && ddlLeaveCode.SelectedValue.Trim() == ELeaveSession.ROLvCode )
                {
                    // When the selected code is the ROLvCode, the lieu balance is recalculated for
                    // the first code in the comma list OILLvCode, so choosing the linked code also
                    // refreshes that lieu leave.
                    objLeaveClass.ddlLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                    objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                    objLeaveClass.lblMethod = lblMethod.Text;
                    objLeaveClass.lblTerminationDate = lblTerminationDate.Text;

                    if (!adpLeave.CalculateOIL(ref DbConn, Selected_Emp, LoginSession.Year, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0074");
                        CloseDB();
                        return;
                    }
                }
                else if (ELeaveSession.OILLvCode != "" && Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue.Trim(), ','))
                {
                    // When the selected code is itself in the OIL list it is recalculated
                    // directly; both calls pass LoginSession.Year rather than the resolved sYear.
                    objLeaveClass.ddlLeaveCode = ddlLeaveCode.SelectedValue.Trim();
                    objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                    objLeaveClass.lblMethod = lblMethod.Text;
                    objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                    
                    if (!adpLeave.CalculateOIL(ref DbConn, Selected_Emp, LoginSession.Year, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0075");
                        CloseDB();
                        return;
                    }
                }
                               
                // Only ANNU with a leave scheme gets a YTD allocation; every other code clears the
                // field.
                if (Extensions.ToTrim(lblLeaveScheme.Text) != "" && ddlLeaveCode.SelectedValue.Trim() == "ANNU")
                {
                    // If the hire date label is not a date, txtYtdAllocation is left as it was
                    // rather than cleared. The service span ends at the termination date when
                    // there is one, else at the year end of the login year.
                    if (DataUtil.Misc.IsDateTime(Extensions.ToTrim(lblHiredDate.Text)))
                    {
                        DateTime dteStart = Convert.ToDateTime(Extensions.ToTrim(lblHiredDate.Text));
                        DateTime dteEnd = new DateTime(Convert.ToInt32(LoginSession.Year), 12, 31);

                        if (DataUtil.Misc.IsDateTime(Extensions.ToTrim(lblTerminationDate.Text)))
                            dteEnd = Convert.ToDateTime(Extensions.ToTrim(lblTerminationDate.Text));

                        // dYearsMonths is matched against ALLOCATE bands where FROM is exclusive
                        // and TO inclusive: a value of 3.5 falls in a band FROM 3 TO 5, while
                        // exactly 3 falls in the band ending at 3, not the one starting there.
                        double dYearsMonths = DateUtil.GetDateDiff (dteStart, dteEnd);

                        // SQL query to get ytd allocation if any
                        sSql = "SELECT ENTILEMENT "
                                    + "FROM ALLOCATE "
                                        + "WHERE CODE = '" + Extensions.ToTrim(lblLeaveScheme.Text) + "' "
                                        + "AND [FROM] < " + dYearsMonths + " "
                                        + "AND [TO] >= " + dYearsMonths;

                        // OpenTable loads into DbConn.dbDataSet under the given name and the table
                        // is fetched back by that name; only the first matching band is used.
                        blnOk = DbConn.OpenTable(sSql, "dtAllocate");
                        DataTable dtAllocate = DbConn.dbDataSet.Tables["dtAllocate"];
                        if (!blnOk)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0076");
                            CloseDB();
                            return;
                        }
                        else
                        {
                            if (dtAllocate.Rows.Count > 0)
                            {
                                DataRow drAllocate = dtAllocate.Rows[0];
                                txtYtdAllocation.Text = drAllocate["ENTILEMENT"].ToString().Trim();
                            }
                        }
                    }
                }
                else
                {
                    // Codes other than ANNU, or any code without a scheme, show an empty YTD
                    // allocation.
                    txtYtdAllocation.Text = "";
                }

                // reset and set default value
                txtFullEntitle.Text = "";
                txtBF.Text = "";
                txtAdjust.Text = "";
                txtCurrentEntitle.Text = "";
                txtTaken.Text = "";
                txtBalance.Text = "";
                txtFullYear.Text = "";
                txtTotalTaken.Text = "";
                txtTotalBalance.Text = "";
                txtOIL.Text = "";
                txtTotalEntitle.Text = "";
                txtBfMinusTaken.Text = "";
                txtBfMinusTotalTaken.Text = "";
                txtBfMinusTTakenAdju.Text = "";
                txtForfeit.Text = "";
                txtTxBfMinusTotalTaken.Text = "";
                txtToClear.Text = "";
                txtFullBfMinusTaken.Text = "";

                // by default show data
                Boolean blnNoData = false;

                // objLeaveClass is replaced here, so the fields set earlier for GetAnnYearMonth
                // and CalculateOIL do not carry into GetEntMonth or the OIL block further down.
                objLeaveClass = new LeaveClass();
                objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue.Trim();
                objLeaveClass.wdcStartDate = DateTime.Now.ToString("dd-MM-yyyy");
                objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
                objLeaveClass.DecYtd = lblDecYtd.Text;
                // sMonth is passed by ref, so GetEntMonth sets the month whose EMP_LVTX row gives
                // the current figures; sMonthSql is reused by the HOSP and SICK cross-checks
                // below.
                adpLeave.GetEntMonth(ref sMonth, objLeaveClass);
                string sMonthSql = "and MONTH = '" + sMonth + "'";

                //Query from EMP_LVTX for TAKEN SELECTION

                sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE,"
                        + " TXADJU,TXBF2,TXFORFEIT "
                        + " from EMP_LVTX where EMPCODE = '" + Selected_Emp + "' "
                        + "and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' "
                        + "and YEAR = '" + sYear + "' " + sMonthSql;

                // This month row gives the current period figures; when no row exists, blnNoData
                // is set, which later switches taken to a LEAV_TRX sum and turns off the
                // actual-balance override.
                blnOk = DbConn.OpenTable(sSql, "dtEmpLvtx");
                DataTable dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!blnOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0077");
                    CloseDB();
                    return;
                }
                else
                {
                    if (dtEmpLvtx.Rows.Count > 0)
                    {
                        DataRow drEmpLvtx = dtEmpLvtx.Rows[0];

                        // txtTxBfMinusTotalTaken keeps the raw TXBF before any override or
                        // netting, for the to-clear figure below. With enterprise level on,
                        // adjust, forfeit and BF come from TXADJU, TXFORFEIT and TXBF2 instead.
                        txtFullEntitle.Text = drEmpLvtx["TXTOTAL"].ToString().Trim();
                        txtBF.Text = drEmpLvtx["TXBF"].ToString().Trim();
                        txtCurrentEntitle.Text = drEmpLvtx["TXENTITLE"].ToString().Trim();
                        txtTaken.Text = drEmpLvtx["TXTAKE"].ToString().Trim();
                        txtBalance.Text = drEmpLvtx["TXBALANCE"].ToString().Trim();
                        txtTxBfMinusTotalTaken.Text = drEmpLvtx["TXBF"].ToString().Trim();

                        if (ELeaveSession.SetEntpLvl != "")
                        {
                            txtAdjust.Text = drEmpLvtx["TXADJU"].ToString().Trim();
                            txtForfeit.Text = drEmpLvtx["TXFORFEIT"].ToString().Trim();
                            txtBF.Text = drEmpLvtx["TXBF2"].ToString().Trim();
                        }
                    }
                    else
                    { blnNoData = true; }
                }

                //Query from EMP_LVTX for EMPLEAVE DETAIL
                sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE"
                    + " from EMP_LVTX where EMPCODE = '" + Selected_Emp + "' "
                    + "and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' "
                    + "and YEAR = '" + sYear + "' and MONTH = '12'";

                // The month 12 row holds the year totals used for total entitlement, full year,
                // total taken and total balance; if it is missing these stay blank from the reset
                // above.
                dtEmpLvtx.Clear();
                blnOk = DbConn.OpenTable(sSql, "dtEmpLvtx");
                dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!blnOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0078");
                    CloseDB();
                    return;
                }
                else
                {
                    if (dtEmpLvtx.Rows.Count > 0)
                    {
                        DataRow drEmpLvtx = dtEmpLvtx.Rows[0];

                        txtTotalEntitle.Text = drEmpLvtx["TXTOTAL"].ToString().Trim();
                        txtFullYear.Text = drEmpLvtx["TXENTITLE"].ToString().Trim();
                        txtTotalTaken.Text = drEmpLvtx["TXTAKE"].ToString().Trim();
                        txtTotalBalance.Text = drEmpLvtx["TXBALANCE"].ToString().Trim();
                    }
                }

                // With DecYtd on, the login month's row fills the three login-period fields; they
                // are not in the reset list above, so with no row they keep earlier values.
                if (ELeaveSession.DecYtd == "1")
                {
                    sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' and YEAR = '" + sYear + "' and MONTH = '" + LoginSession.Month + "'";
                    blnOk = DbConn.OpenTable(sSql, "dtEmpLvtx");
                    dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];

                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtEmpLvtx.Rows.Count > 0)
                        {
                            DataRow drEmpLvtx = dtEmpLvtx.Rows[0];

                            txtLoginPeriodEntitle.Text = drEmpLvtx["TXENTITLE"].ToString().Trim();
                            txtLoginPeriodBalInfo.Text = drEmpLvtx["TXBALANCE"].ToString().Trim();
                            txtLoginPeriodTakenInfo.Text = drEmpLvtx["TXTAKE"].ToString().Trim();
                        }
                    }
                } 
                //Query from EMPENT for BFW DEDUCTION / Forfeit
                if (ELeaveSession.SetEntpLvl == "")
                {
                    // Without enterprise level, EMPENT supplies adjust (AVAIL), forfeit (CURRENT)
                    // and FULL for the resolved financial period.
                    sSql = "select AVAIL,[CURRENT],[FULL] from EMPENT where EMPCODE = '" + Selected_Emp + "' "
                            + "and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' "
                            + "and FIN_PERIOD = '" + sYear + "'";
                    blnOk = DbConn.OpenTable(sSql, "dtEmpEnt");
                    DataTable dtEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0079");
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtEmpEnt.Rows.Count > 0)
                        {
                            DataRow drEmpEnt = dtEmpEnt.Rows[0];
                            txtAdjust.Text = drEmpEnt["AVAIL"].ToString().Trim();
                            txtForfeit.Text = drEmpEnt["CURRENT"].ToString().Trim();
                            txtFullEmpEnt.Text = dtEmpEnt.Rows[0]["FULL"].ToString().Trim();
                        }
                    }
             
                    if ((txtBF.Text != null) && (Extensions.ToTrim(txtBF.Text) != ""))
                    {
                        if ((txtAdjust.Text != null) && (Extensions.ToTrim(txtAdjust.Text) != ""))
                        {
                            txtBF.Text = Convert.ToString (Convert.ToDouble (Extensions.ToTrim(txtBF.Text)) - Convert.ToDouble(Extensions.ToTrim(txtAdjust.Text)));
                        }
                        if ((txtForfeit.Text != null) && (Extensions.ToTrim(txtForfeit.Text) != ""))
                        {
                            txtBF.Text = Convert.ToString(Convert.ToDouble(Extensions.ToTrim(txtBF.Text)) - Convert.ToDouble(Extensions.ToTrim(txtForfeit.Text)));
                        }
                    }
                
                }

                // Without an EMP_LVTX row, taken is summed from approved LEAV_TRX rows for the
                // year; hourly codes (METHOD H) use the HOUR sum, others DAYS. The aggregate
                // returns one row even when nothing matches, and its NULL sum shows as an empty
                // field.
                if (blnNoData)
                {
                    //Query from LEAV_TRX for TAKEN SELECTION
                    sSql = "select sum(DAY) as DAYS, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = 'Y' and EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' and YEAR = " + sYear;
                    blnOk = DbConn.OpenTable(sSql, "dtLeavTrx");
                    DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0080");
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtLeavTrx.Rows.Count > 0)
                        {
                            DataRow drLeavTrx = dtLeavTrx.Rows[0];
                            if (lblMethod.Text == "H")
                                txtTaken.Text = drLeavTrx["HOUR"].ToString().Trim();
                            else
                                txtTaken.Text = drLeavTrx["DAYS"].ToString().Trim();
                        }
                    }
                }

                if (ELeaveSession.OILLvCode != "")
                {
                    if (ddlLeaveCode.SelectedValue.Trim() != "")
                    {
                        if (Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue.Trim(), ','))
                        {
                            objLeaveClass.ddlLeaveCode = ddlLeaveCode.SelectedValue.Trim();
                            objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                            objLeaveClass.lblMethod = lblMethod.Text;
                            objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                            if (!adpLeave.CalculateOIL(ref DbConn, Selected_Emp, LoginSession.Year, objLeaveClass))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0081");
                                CloseDB();
                                return;
                            }
                            //Query from EMP_LVTX for TAKEN SELECTION
                            string sYearStart = LoginSession.Year;
                            // The lieu window starts at OILStartYear when set, otherwise at the
                            // login year, and ends with the login year.
                            if (ELeaveSession.OILStartYear != "")
                            {
                                sYearStart = ELeaveSession.OILStartYear;
                            }

                            // Sums positive BALANCE on lieu rows not yet expired as of today; rows
                            // with no expiry date always count.
                            sSql = "select SUM(BALANCE) as SUM_BAL from EMPLIEU where EMP_NO = '" + Selected_Emp + "' " + 
                            "and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' " + 
                            "and LEAVE_DATE >= '" + sYearStart + "-01-01' " +
                            "and LEAVE_DATE <= '" + LoginSession.Year + "-12-31' " +
                            "and (EXPIRED_DATE is null or EXPIRED_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "') and (BALANCE > 0)";

                            // OILEffective set to 1 also drops lieu dated after today, so only
                            // days already earned are counted.
                            if (ELeaveSession.OILEffective == "1")
                            {
                                sSql += " and LEAVE_DATE <= '" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "'";
                            }

                            blnOk = DbConn.OpenTable(sSql, "dtEmpLieu");
                            DataTable dtEmpLieu = DbConn.dbDataSet.Tables["dtEmpLieu"];

                            if (!blnOk)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0082");
                                CloseDB();
                                return;
                            }
                            else
                            {
                                // SUM over no rows returns NULL, which reads as empty, so
                                // sumBalance stays 0; the sum then replaces both the OIL field and
                                // the balance.
                                double sumBalance = 0;
                                if (dtEmpLieu.Rows.Count > 0)
                                {
                                    DataRow drEmpLieu = dtEmpLieu.Rows[0];
                                    if (drEmpLieu["SUM_BAL"].ToString().Trim() != "")
                                        sumBalance = Convert.ToDouble(drEmpLieu["SUM_BAL"].ToString().Trim());
                                }
                                txtOIL.Text = sumBalance.ToString();
                                txtBalance.Text = sumBalance.ToString();
                            }
                        }
                    }
                }

                // hospitalisation leave should not affect sick leave if method is H
                if (ELeaveSession.HospSick == "1" && ddlLeaveCode.SelectedValue.Trim() == "HOSP" && txtBalance.Text != "")
                {
                    // The HOSP balance is reduced by the SICK days taken in the same month row and
                    // floored at 0: balance 60 with 10 sick taken gives 50, with 70 taken gives 0.
                    // An empty TXTAKE counts as 0.
                    double iSickNum = 0;
                    double dHosp = 0;

                    //Query from EMP_LVTX for TAKEN SELECTION
                    sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = 'SICK' and YEAR = '" + sYear + "' " + sMonthSql;
                    dtEmpLvtx.Clear();
                    blnOk = DbConn.OpenTable(sSql, "dtEmpLvtx");
                    dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0083");
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtEmpLvtx.Rows.Count > 0)
                        {
                            DataRow drEmpLvtx = dtEmpLvtx.Rows[0];
                            if (drEmpLvtx["TXTAKE"].ToString().Trim() != "")
                                iSickNum = Convert.ToDouble(drEmpLvtx["TXTAKE"].ToString().Trim());
                        }
                    }

                    dHosp = Convert.ToDouble(txtBalance.Text) - iSickNum;
                    if (dHosp < 0) dHosp = 0;

                    txtBalance.Text = dHosp.ToString();
                }

                // sick leave may affect hospitalisation leave if method is H
                if (ELeaveSession.HospSick == "1" && ddlLeaveCode.SelectedValue.Trim() == "SICK" && txtBalance.Text != "")
                {
                    // Only hospital days beyond HospLimit reduce the SICK balance: with a limit of
                    // 14 and 20 HOSP taken, 6 are over, so a sick balance of 10 becomes 4; at or
                    // under the limit nothing is subtracted.
                    double iHospNum = 0;
                    double iHospNumOc = 0;
                    double dSick = 0;

                    //Query from EMP_LVTX for TAKEN SELECTION
                    sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = 'HOSP' and YEAR = '" + sYear + "' " + sMonthSql;
                    dtEmpLvtx.Clear();
                    blnOk = DbConn.OpenTable(sSql, "dtEmpLvtx");
                    dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0084");
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dtEmpLvtx.Rows.Count > 0)
                        {
                            DataRow drEmpLvtx = dtEmpLvtx.Rows[0];
                            if (drEmpLvtx["TXTAKE"].ToString().Trim() != "")
                                iHospNum = Convert.ToDouble(drEmpLvtx["TXTAKE"].ToString().Trim());
                        }
                    }

                    iHospNumOc = 0;
                    double dHospLimit = Convert.ToDouble(ELeaveSession.HospLimit);
                    if (iHospNum > dHospLimit)
                        iHospNumOc = iHospNum - dHospLimit;

                    dSick = Convert.ToDouble(txtBalance.Text) - iHospNumOc;
                    if (dSick < 0) dSick = 0;

                    txtBalance.Text = dSick.ToString();
                }

                // if method is Y and year calculation boolean to true, calculate the balance take take day for the year
                if (Str.Contains(ELeaveSession.CalYearLv, ddlLeaveCode.SelectedValue.Trim(), ','))
                    {

                        //Query from LEAV_TRX for TAKEN SELECTION
                        sSql = "select sum(DAY) as DAYS from LEAV_TRX where APPROVED = 'Y' and EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "' and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";
                        // For codes in the comma list CalYearLv, taken is recounted from approved
                        // LEAV_TRX days dated within the login's calendar year, and balance
                        // becomes current entitlement minus that: entitlement 14 with 3 taken
                        // gives 11. With no approved rows the sum is empty, so taken shows 0 and
                        // balance equals current entitlement.
                        blnOk = DbConn.OpenTable(sSql, "dtLeavTrx");
                        DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                        if (!blnOk)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0085");
                            CloseDB();
                            return;
                        }
                        else
                        {
                            string sTaken = string.Empty;
                            if (dtLeavTrx.Rows.Count > 0)
                            {
                                DataRow drLeavTrx = dtLeavTrx.Rows[0];
                                sTaken = drLeavTrx["DAYS"].ToString();
                            }
                            if (!string.IsNullOrEmpty(sTaken))
                            {
                                double dTakenDay = Convert.ToDouble(sTaken);
                                double dCurrEnt = Extensions.ToDouble(txtCurrentEntitle.Text);
                                double dBalan = dCurrEnt - dTakenDay;

                                txtTaken.Text = sTaken;
                                txtBalance.Text = dBalan.ToString();
                            }
                            else
                            {
                                txtTaken.Text = "0";
                                txtBalance.Text = txtCurrentEntitle.Text;
                            }
                        }
                    }

                // calc actual balance
                if (ELeaveSession.ActualBal == "1" && !blnNoData)
                    txtBalance.Text =  Convert.ToString (Extensions.ToDouble (txtCurrentEntitle.Text) - Extensions.ToDouble (txtTotalTaken.Text));

                // With ActualBal set and an EMP_LVTX row present, the line above makes the balance
                // current entitlement minus the year's total taken, replacing the lieu, HOSP, SICK
                // and CalYearLv results. The four blocks below each derive a carry-forward figure
                // in its own try, so a conversion error blanks only that one field.
                try
                {
                    // BfTakenLvCd is a #-delimited list such as #ANNU#SICK#, and an empty list
                    // applies these figures to every code. Here it is BF minus the period's taken,
                    // floored at 0: BF 5 with 2 taken gives 3, with 7 taken gives 0.
                    if (ELeaveSession.BfTakenLvCd.Contains("#" + ddlLeaveCode.SelectedValue + "#") || string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd))
                    {
                        if (DataUtil.Misc.IsDouble(txtBF.Text) && DataUtil.Misc.IsDouble(txtTaken.Text))
                            txtBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTaken.Text));
                        else
                            txtBfMinusTaken.Text = "0";

                        // For OIL codes with a numeric OILMaxBF the figure becomes balance minus
                        // OILMaxBF instead, then floored at 0: balance 8 with a maximum of 5 gives
                        // 3. The next three blocks apply the same override.
                        if( ELeaveSession.OILMaxBF != "" && DataUtil.Misc.IsDouble(ELeaveSession.OILMaxBF) )
                        {
                            if(Str.Contains(ELeaveSession.OILLvCode , ddlLeaveCode.SelectedValue,','))
                            {
                                txtBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                            }
                        }

                        if (Convert.ToDouble(txtBfMinusTaken.Text) < 0) txtBfMinusTaken.Text = "0";
                    }
                }
                catch
                {
                    txtBfMinusTaken.Text = "";
                }

                try
                {
                    // Same as above but against the year's total taken: BF 5 with total taken 6
                    // gives 0.
                    if (ELeaveSession.BfTakenLvCd.Contains("#" + ddlLeaveCode.SelectedValue + "#") || string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd))
                    {
                        if (DataUtil.Misc.IsDouble(txtBF.Text) && DataUtil.Misc.IsDouble(txtTotalTaken.Text))
                            txtBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTotalTaken.Text));
                        else
                            txtBfMinusTotalTaken.Text = "0";

                        if (ELeaveSession.OILMaxBF != "" && DataUtil.Misc.IsDouble(ELeaveSession.OILMaxBF))
                        {
                            if (Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue, ','))
                            {
                                txtBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                            }
                        }
                        if (Convert.ToDouble(txtBfMinusTotalTaken.Text) < 0) txtBfMinusTotalTaken.Text = "0";

                        // Uses the raw TXBF saved when EMP_LVTX was read, before enterprise or
                        // EMPENT netting; txtToClear shows the difference, or 0 when it is
                        // negative, while txtTxBfMinusTotalTaken itself may stay negative.
                        if (DataUtil.Misc.IsDouble(txtTxBfMinusTotalTaken.Text) && DataUtil.Misc.IsDouble(txtTotalTaken.Text))
                            txtTxBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtTxBfMinusTotalTaken.Text) - Convert.ToDouble(txtTotalTaken.Text));
                        else
                            txtTxBfMinusTotalTaken.Text = "0";

                        txtToClear.Text = (Extensions.ToDouble(txtTxBfMinusTotalTaken.Text) < 0) ? "0" : txtTxBfMinusTotalTaken.Text;
                    }
                }
                catch
                {
                    txtBfMinusTotalTaken.Text = "";
                }

                try
                {
                    if (ELeaveSession.BfTakenLvCd.Contains("#" + ddlLeaveCode.SelectedValue + "#") || string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd))
                    {
                        // BF plus half the FULL entitlement from EMPENT minus total taken: BF 4,
                        // FULL 14 and 5 taken give 4 + 7 - 5 = 6. txtFullEmpEnt is filled only in
                        // the non-enterprise path, otherwise the figure falls back to 0 when that
                        // field is not numeric.
                        if (DataUtil.Misc.IsDouble(txtBF.Text) && DataUtil.Misc.IsDouble(txtTotalTaken.Text) && DataUtil.Misc.IsDouble(txtFullEmpEnt.Text))
                            txtFullBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) + (Convert.ToDouble(txtFullEmpEnt.Text) / 2) - Convert.ToDouble(txtTotalTaken.Text));
                        else
                            txtFullBfMinusTaken.Text = "0";

                        if (ELeaveSession.OILMaxBF != "" && DataUtil.Misc.IsDouble(ELeaveSession.OILMaxBF))
                        {
                            if (Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue, ','))
                            {
                                txtFullBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                            }
                        }
                        if (Convert.ToDouble(txtFullBfMinusTaken.Text) < 0) txtFullBfMinusTaken.Text = "0";
                    }
                }
                catch
                {
                    txtFullBfMinusTaken.Text = "";
                }

                try
                {
                    if (ELeaveSession.BfTakenLvCd.Contains("#" + ddlLeaveCode.SelectedValue + "#") || string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd))
                    {
                        // BF minus total taken plus adjust: BF 5, total taken 6 and adjust 2 give
                        // 1, and any negative result is shown as 0.
                        if (DataUtil.Misc.IsDouble(txtBF.Text) && DataUtil.Misc.IsDouble(txtTotalTaken.Text) && DataUtil.Misc.IsDouble(txtAdjust.Text))
                            txtBfMinusTTakenAdju.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTotalTaken.Text) + Convert.ToDouble(txtAdjust.Text));
                        else
                            txtBfMinusTTakenAdju.Text = "0";

                        if (ELeaveSession.OILMaxBF != "" && DataUtil.Misc.IsDouble(ELeaveSession.OILMaxBF))
                        {
                            if (Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue, ','))
                            {
                                txtBfMinusTTakenAdju.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                            }
                        }
                        if (Convert.ToDouble(txtBfMinusTTakenAdju.Text) < 0) txtBfMinusTTakenAdju.Text = "0";
                    }
                }
                catch
                {
                    txtBfMinusTTakenAdju.Text = "";
                }


                // dataSet11 is cleared on this path before the status queries are built, so the
                // final fill starts from empty typed tables.
                dataSet11.Clear();

                string sStatus = "";
                string sStatuTrx = "";
                // statusFlag 1=Pending, 2=Approved, 3=Rejected, 4=Cancelled
                if (ddlStatus.SelectedValue.Trim() == ELeaveSession.PendingText)
                {
                    // EMPLEAVE uses the APRROVED column and LEAV_TRX uses APPROVED. Undecided
                    // stages are told apart by HR_RECOMMEND, and their transactions carry APPROVED
                    // 'c'; the stage texts come from session settings, so the compared values
                    // follow configuration.
                    sStatus = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '0'";
                    sStatuTrx = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '0'";
                }
                else if (ddlStatus.SelectedValue.Trim() == ELeaveSession.RecommendText)
                {
                    sStatus = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '1'";
                    sStatuTrx = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '1'";
                }
                else if (ddlStatus.SelectedValue.Trim() == ELeaveSession.VerifyText)
                {
                    sStatus = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '2'";
                    sStatuTrx = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '2'";
                }
                else if (ddlStatus.SelectedValue.Trim() == ELeaveSession.AcceptText)
                {
                    sStatus = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '3'";
                    sStatuTrx = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '3'";
                }
                else if (ddlStatus.SelectedValue.Trim() == ELeaveSession.FinalText)
                {
                    sStatus = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '4'";
                    sStatuTrx = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '4'";
                }
                else if (ddlStatus.SelectedValue.Trim() == "Approved")
                {
                    // Decided states use the same letter on both tables, with no HR_RECOMMEND
                    // condition.
                    sStatus = " and APRROVED = 'Y'";
                    sStatuTrx = " and APPROVED = 'Y'";
                }
                else if (ddlStatus.SelectedValue.Trim() == "Rejected")
                {
                    sStatus = " and APRROVED = 'N'";
                    sStatuTrx = " and APPROVED = 'N'";
                }
                else if (ddlStatus.SelectedValue.Trim() == "Cancelled")
                {
                    sStatus = " and APRROVED = 'Z'";
                    sStatuTrx = " and APPROVED = 'Z'";
                }
                else if (ddlStatus.SelectedValue.Trim() == "SupInbox")
                {
                    // SupInbox takes every undecided application whatever its recommendation
                    // stage.
                    sStatus = " and (APRROVED is null or APRROVED = '')";
                    sStatuTrx = " and (APPROVED = 'c')";
                }

                // Every status also gets a date floor: only applications ending on or after
                // sYdate, the leave-year start, and transactions dated on or after it. A status
                // value matching none of the branches adds only this condition.
                sStatus = sStatus + " and EMPLEAVE.END_DATE >= '" + sYdate + "' ";
                sStatuTrx = sStatuTrx + " and EMPLEAVE.END_DATE >= '" + sYdate + "' AND LEAV_TRX.[DATE] >= '" + sYdate + "' ";

                string sStrEmp = "EMPLEAVE where";
                string sOrderByDesc = "EMPLEAVE.START_DATE desc,LEAVE_CODE";
                ordeByColumn = "START_DATE desc,LEAVE_CODE";
                string sEmpAlias = "EMP_ALIAS";

                if (ELeaveSession.ViewLvByName == "1")
                    sEmpAlias = "EMP_NAME";

                // The EMPLOYEE join always replaces the default because the header select reads
                // EMPLOYEE columns; the sort comes straight from ddlSort, so its values must be
                // DataView sort expressions over result columns.
                sStrEmp = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
                ordeByColumn = ddlSort.SelectedValue;

                // checking all
                if (ddlLeaveCode.SelectedValue.Trim() == "ALL")
                {
                    // ALL builds an IN list of every value in the leave code dropdown, so items
                    // ALL, ANNU and SICK give LEAVE_CODE IN('ALL','ANNU','SICK'), the ALL item
                    // included.
                    sStatus += " and LEAVE_CODE IN(";
                    sStatuTrx += " and LEAV_TRX.LEAVE_CODE IN(";

                    for (int i = 0; i < ddlLeaveCode.Items.Count; i++)
                    {
                        if (i != 0)
                        {
                            sStatuTrx += ",";
                            sStatus += ",";
                        }

                        sStatus += "'" + ddlLeaveCode.Items[i].Value + "'";
                        sStatuTrx += "'" + ddlLeaveCode.Items[i].Value + "'";
                    }

                    sStatus += ")";
                    sStatuTrx += ")";

                    sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* from " + sStrEmp + " EMPCODE = '" + Selected_Emp + "'" + sStatus;
                    // The detail query joins LEAV_TRX to EMPLEAVE on both ID and employee code and
                    // orders by date; the balance panel is hidden because its figures belong to a
                    // single code.
                    sStrTrx = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID and EMPLEAVE.EMPCODE = LEAV_TRX.EMPCODE and LEAV_TRX.EMPCODE = '" + Selected_Emp + "'" + sStatuTrx + " order by DATE";

                    pnlLeaveInfo.Visible = false;
                }
                else
                {
                    sSql = "select EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS,EMPLEAVE.* from " + sStrEmp + " EMPCODE = '" + Selected_Emp + "' and LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "'" + sStatus;
                    sStrTrx = "select LEAV_TRX.* from LEAV_TRX,EMPLEAVE where EMPLEAVE.AUTOINC = LEAV_TRX.ID and EMPLEAVE.EMPCODE = LEAV_TRX.EMPCODE and LEAV_TRX.EMPCODE = '" + Selected_Emp + "' and LEAV_TRX.LEAVE_CODE = '" + ddlLeaveCode.SelectedValue.Trim() + "'" + sStatuTrx + " order by [DATE]";

                    pnlLeaveInfo.Visible = true;
                }
            }

            #region band detail
            try
            {
                DataTable dtEmpLeave = dataSet11.empleave;

                // Both paths meet here. The header rows fill dataSet11.empleave, then ordeByColumn
                // is set as the view's sort; a column name missing from the result makes Sort
                // throw, and the catch at the end shows the message.
                blnOk = DbConn.FillTable(sSql, false, ref dtEmpLeave);
                if (!blnOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0086");
                    CloseDB();
                    return;
                }
                else
                {
                    DataView myDataView = dtEmpLeave.DefaultView;
                    myDataView.Sort = ordeByColumn;
                    dtEmpLeave = myDataView.ToTable();
                }

                DataTable dtLeavTrx = dataSet11.leav_trx;

                // With HidSubGrid set to 1 the detail query is not run, so leav_trx keeps what it
                // held, which is empty after the Clear in the own-view path.
                if (ELeaveSession.HidSubGrid != "1")
                {
                    blnOk = DbConn.FillTable(sStrTrx, false, ref dtLeavTrx);
                    if (!blnOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0087");
                        CloseDB();
                        return;
                    }
                }
                #endregion

                #region relationship
                // Binding runs only after both tables are filled so parent and child bands are
                // built together; the checkbox pass below walks the bound rows.
                UltraWebGrid1.DataBind();
                #endregion

                // Detail checkboxes are enabled here only when CancelLvDtl or ApprLvDtl is 1, and
                // only for applications with more than one transaction row.
                if (ELeaveSession.CancelLvDtl == "1" || ELeaveSession.ApprLvDtl == "1") //by default when modify by other person, is uncheck
                {
                    for (int i = 0; i < UltraWebGrid1.Rows.Count; i++)
                    {
                        // checking whether there is any child row
                        if (UltraWebGrid1.Rows[i].HasChildRows)
                        {
                            // n counts the child rows through Cast; the loop below uses
                            // Rows.Count, which gives the same number.
                            int n = UltraWebGrid1.Rows[i].Rows.Cast<UltraGridRow>().Count();

                            if (n > 1)
                            {
                                // The colSelect cell items of band 1 form one flat list over all
                                // children, so the index is offset by the child counts of earlier
                                // parents: with 3 children under row 0 and 2 under row 1, the
                                // first child of row 2 is item 5.
                                int iNView = 0;
                                for (int z = 0; z < i; z++)
                                    iNView = iNView + UltraWebGrid1.Rows[z].Rows.Count;

                                for (int j = 0; j < UltraWebGrid1.Rows[i].Rows.Count; j++)
                                {
                                    TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");

                                    CellItem cellItem = (CellItem)col.CellItems[j + iNView];
                                    CheckBox chk = cellItem.FindControl("chkSelect") as CheckBox;
                                    
                                    // In Approve mode with ApprLvDtl on, the parent's _APRROVED
                                    // must be Y or 1; in other modes CancelLvDtl alone enables the
                                    // box. If the template has no chkSelect, chk is null and the
                                    // catch below reports the error.
                                    if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                                    {
                                        if (ELeaveSession.ApprLvDtl == "1")
                                        {
                                            // ApprLvDtl needs to consider the cancel state
                                            if (UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED").Text == "Y" || UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED").Text == "1")
                                                chk.Enabled = true;
                                        }
                                    }
                                    else
                                    {
                                        if (ELeaveSession.CancelLvDtl == "1") chk.Enabled = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch covers only the fill and bind stage; the message joins the exception
                // text with the full inner exception and the LVVIEW0088 tag.
                string strMessage = ex.Message;
                if (ex.InnerException != null) strMessage += ex.InnerException.ToString();
                MsgBox.MsgPrompt(this, strMessage + "#LVVIEW0088");
            }
        }
    }
}
