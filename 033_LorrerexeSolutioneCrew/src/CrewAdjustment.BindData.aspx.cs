/*
 * Fills gvCrewAdj with one page of crew calendar rows and prepares each row for editing. The flow
 * first loads the searched calendar, and in single-crew mode merges in the rows of the reference
 * employee. It also loads every transferred row in the range and adds description columns from
 * code tables and the all-values dropdowns. A sorted page is then cut and bound. A second pass
 * walks the bound rows: it shows each row's counterpart from the transfer data, works out the
 * approval caption and decides whether the row may be edited. It also gathers autocomplete and
 * popup scripts into one ready block. Steps share data through tables in DbConn.dbDataSet under
 * fixed names, and the page controls are read back after DataBind, so the order of the regions
 * matters.
 */
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.UserControl;
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : BasePage
    {
        /// <summary>
        /// This method loads, merges, pages and binds the crew calendar grid, then sets the per-row
        /// editing rules and the client scripts. Any failing step stops the later steps through
        /// bSuccess. bReBindPageIndex resets paging, and bAutoSetMode picks the transfer mode from
        /// the data.
        /// </summary>
        private void BindData(bool bReBindPageIndex, bool bAutoSetMode)
        {
            #region Parameter
            // Every data step checks bSuccess first, so the first failure skips everything that
            // depends on it. The scan for transferred rows and the final error prompt still run
            // when it is false.
            bool bSuccess = true;

            // These names key the tables in DbConn.dbDataSet. An adapter fills the table under the
            // given name, and later steps fetch it again by the same name, so a rename must be
            // made at both ends.
            const string Table_CrewCalendar = "dtCrewCld";
            const string Table_Occupation = "dtOccupations";
            const string Table_Company = "dtCompanys";
            const string Table_Employee = "dtEmployee";
            const string Table_Ref2Emp = "dtRef2Emp";
            const string Table_TrfCrewCalendar = "dtTransferredCrewCld";

            DataTable dtCrewCalendar = null;
            DataTable dtOccupation = null;
            DataTable dtCompany = null;
            DataTable dtEmployee = null;

            // Paging starts visible on every bind. It is hidden again below when no rows are found
            // or when no page can be cut.
            trPaging.Visible = true;

            #endregion

            // All rig codes in ddlRig are joined with commas, for example "R1,R2". With no items
            // the result is "". In single-crew mode this limits the search to the user's rigs.
            string sAllRigCodes = "";
            for (int iIndex = 0; iIndex < ddlRig.Items.Count; iIndex++)
            {
                if (string.IsNullOrEmpty(sAllRigCodes))
                {
                    // The first rig code is added without a comma, and every later one is prefixed
                    // with a comma, so the result never starts or ends with a separator.
                    sAllRigCodes += ddlRig.Items[iIndex].Value.Trim();
                }
                else
                {
                    sAllRigCodes = sAllRigCodes + "," + ddlRig.Items[iIndex].Value.Trim();
                }
            }

            gvCrewAdj.Columns[_iChkCol].Visible = true;
            gvCrewAdj.Columns[_iSaveBtnCol].Visible = true;

            if (bSuccess)
            {
                // A start day of the week is required only when no single crew member is chosen,
                // because the shift list below is then derived from it.
                if (string.IsNullOrEmpty(elCrew.empNo.Trim()))
                {
                    if (string.IsNullOrEmpty(ddlDayOfWeek.SelectedValue))
                    {
                        bSuccess = false;
                        // Because bSuccess becomes false, no query runs, and the grid is hidden
                        // further down along with the save and submit buttons.
                        MsgBox.MsgPrompt(this, "Please select start day of the week.");
                    }
                }
            }

            #region Select Employee
            if (bSuccess)
            {
                // No query field is set, so the parameter carries only its defaults. The table
                // serves later only to turn a pending approver's number into a name for the
                // approval caption.
                EmpAdapter.Parameter Param_Employee = new EmpAdapter.Parameter();

                bSuccess = adpEmp.Open(ref DbConn, Table_Employee, Param_Employee);
                if (!bSuccess)
                {
                    // The adapter's message is shown, and the failure stops every later data step
                    // through bSuccess.
                    MsgBox.ErrPrompt(this, adpEmp.ErrMsg);
                }
                else
                {
                    dtEmployee = DbConn.dbDataSet.Tables[Table_Employee];
                }
            }
            #endregion

            #region Select CrewCalendar
            if (bSuccess)
            {
                CrewEmpCalendarAdapter.Parameter Param_Crew = new CrewEmpCalendarAdapter.Parameter();

                Param_Crew.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;

                // This order is not what the grid shows. The page is cut from a copy that is
                // sorted again by EMP_NO, DATE and IS_ORIGINAL_INFO.
                Param_Crew.OrderBy = CrewEmpCalendarAdapter.OrderBy.EmpNo_Date;


                // With no crew member selected, the search is by rig, shift and group. With one
                // selected, it is by that crew member's number and current assignment.
                if (string.IsNullOrEmpty(elCrew.empNo.Trim()))
                {
                    Param_Crew.Query.RigCode = ddlRig.SelectedValue.Trim();
                    // ShiftIn and CrewIn take the multi-select values as they are, after trimming.
                    // The shift value may be replaced just below.
                    Param_Crew.Query.ShiftIn = ((MultiSelectDropDownList)mddlShift).Value.Trim();
                    Param_Crew.Query.CrewIn = ((MultiSelectDropDownList)mddlCrewGroup).Value.Trim();

                    // Non-HR users see only the calendars where they are approver 1.
                    if (!LoginSession.ECrewAccess.Trim().Equals("hr"))
                    {
                        // The access check compares the trimmed value with "hr" exactly, so any
                        // other value, including an empty one, counts as non-HR and limits the
                        // result to the user's own approvals.
                        Param_Crew.Query.Approver1 = LoginSession.EmpNo.Trim().Trim();
                    }

                    // When the searched crew has no shift, the shift list is derived from the
                    // start day of the week and the year of wdcStartDate. It replaces the shift
                    // multi-select value set above.
                    if (string.IsNullOrEmpty(elCrew.empShift.Trim()))
                    {
                        // GetShiftByDayOfWeek gets the selected day value and the year of
                        // wdcStartDate as text, and it runs on the same connection as the other
                        // queries.
                        string[] arrShift = GetShiftByDayOfWeek(ref DbConn, ddlDayOfWeek.SelectedValue,
                            Convert.ToDateTime(wdcStartDate.Value).Year.ToString());
                        string sShift = "";
                        // The loop joins the shifts with commas. For example, {"A","B"} gives
                        // "A,B", and an empty array gives "".
                        for (int iIndex = 0; iIndex < arrShift.Count(); iIndex++)
                        {
                            if (iIndex == arrShift.Count() - 1)
                            {
                                sShift += arrShift[iIndex];
                            }
                            else
                            {
                                sShift = sShift + arrShift[iIndex] + ",";
                            }
                        }

                        // The joined list overrides the multi-select value, so in this case the
                        // user's shift choice has no effect on the query.
                        Param_Crew.Query.ShiftIn = sShift;
                    }


                }
                else
                {
                    // In single-crew mode the query pins the crew member's number and current
                    // shift, rig and group. RigIn then limits the result to the rigs listed in
                    // ddlRig.
                    Param_Crew.Query.EmpNo = elCrew.empNo.Trim();
                    Param_Crew.Query.ShiftCode = elCrew.empShift.Trim();
                    Param_Crew.Query.RigCode = elCrew.empRig.Trim();
                    Param_Crew.Query.CrewGroup = elCrew.empCrewGroup.Trim();
                    Param_Crew.Query.RigIn = sAllRigCodes;
                }

                // Both date bounds come from the hidden original start and end dates, not from the
                // date chooser.
                Param_Crew.Query.FromDate = hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                Param_Crew.Query.ToDate = hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");

                // The same three status filters are also passed to the reference-employee query
                // below, so the main rows and the merged rows are filtered alike.
                Param_Crew.Query.PlanStatus = ddlPlanStatus.SelectedValue.Trim();
                Param_Crew.Query.ActualStatus = ddlActualStatus.SelectedValue.Trim();
                Param_Crew.Query.DetailStatus = ddlDetailStatus.SelectedValue.Trim();

                bSuccess = adpCrewEmpCld.Open(ref DbConn, Table_CrewCalendar, Param_Crew);
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
                else
                {
                    // dtCrewCalendar refers to the table inside the dataset itself. The rows
                    // merged and the columns added below therefore change that dataset table
                    // directly.
                    dtCrewCalendar = DbConn.dbDataSet.Tables[Table_CrewCalendar];
                }
            }
            #endregion

            #region Select 2 All Reference Employee From Date Start To End
            // This step runs only in single-crew mode. It passes the searched number, the original
            // date range, the crew member's rig, shift and group, two empty values, all rig codes
            // and the three status filters in one call.
            if (bSuccess && !string.IsNullOrEmpty(elCrew.empNo.Trim()))
            {
                //使用一個通用SPROC查下來，因為要查2個人的行事曆，此時要考慮原本查到的人就是REF2EMPNO
                bSuccess = adpCrewEmpCld.OpenRef2EmpCalendar(ref DbConn, Table_Ref2Emp, elCrew.empNo.Trim(),
                    hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd"),
                    hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd"),
                    elCrew.empRig.Trim(), elCrew.empShift.Trim(), elCrew.empCrewGroup.Trim(), "", "", sAllRigCodes,
                    ddlPlanStatus.SelectedValue.Trim(), ddlActualStatus.SelectedValue.Trim(),
                    ddlDetailStatus.SelectedValue.Trim());
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
                else
                {
                    // Merged rows are appended at the end of dtCrewCalendar. Their final position
                    // comes from the sort applied before paging.
                    for (int iRowIdx = 0; iRowIdx < DbConn.dbDataSet.Tables[Table_Ref2Emp].Rows.Count; iRowIdx++)
                    {
                        // This view is rebuilt for every reference row, so rows added earlier in
                        // this loop are also seen by the duplicate check.
                        DataView dvCrewCalendarExisted = new DataView(dtCrewCalendar);
                        dvCrewCalendarExisted.RowFilter = "EMP_NO = '" +
                                                          DbConn.dbDataSet.Tables[Table_Ref2Emp].Rows[iRowIdx][
                                                              "EMP_NO"].ToString().Trim() + "'" +
                                                          "  AND DATE = '" +
                                                          DbConn.dbDataSet.Tables[Table_Ref2Emp].Rows[iRowIdx][
                                                              "DATE"].ToString().Trim() + "'";
                        // A reference-employee row is merged only when no row with the same EMP_NO
                        // and DATE is already present. The searched crew member can also be the
                        // REF2EMPNO, so that row would otherwise appear twice.
                        if (dvCrewCalendarExisted.Count == 0)
                        {
                            // Columns that exist only in dtCrewCalendar keep their default values
                            // in the new row.
                            DataRow drNew = dtCrewCalendar.NewRow();
                            // Each column of the reference table is copied by name. Every column
                            // in Table_Ref2Emp must therefore exist in dtCrewCalendar, or the
                            // DataRow indexer throws.
                            for (int iColumnIdx = 0;
                                iColumnIdx < DbConn.dbDataSet.Tables[Table_Ref2Emp].Columns.Count;
                                iColumnIdx++)
                            {
                                drNew[DbConn.dbDataSet.Tables[Table_Ref2Emp].Columns[iColumnIdx].ColumnName] =
                                    DbConn.dbDataSet.Tables[Table_Ref2Emp].Rows[iRowIdx][
                                        DbConn.dbDataSet.Tables[Table_Ref2Emp].Columns[iColumnIdx].ColumnName];
                            }

                            dtCrewCalendar.Rows.Add(drNew);
                        }


                    }
                }
            }
            #endregion

            #region SELECT NEW CALENDAR OF TRANSFERRED INFO OF OPERATIONAL CREW [需要轉組名稱/班別/項目，所以有需要查一次]
            // The transferred calendar rows ("0") for the whole date range are loaded without an
            // employee filter. Each grid row finds its own match later by EMP_NO and DATE.
            if (bSuccess)
            {
                CrewEmpCalendarAdapter.Parameter paramCrewCalendar = new CrewEmpCalendarAdapter.Parameter();
                paramCrewCalendar.Query.IsOriginalInfo = "0";
                paramCrewCalendar.Query.FromDate = hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                paramCrewCalendar.Query.ToDate = hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");

                // The result is not kept in a local. Each grid row fetches it later from
                // DbConn.dbDataSet by name and looks up its own counterpart there.
                bSuccess = adpCrewEmpCld.Open(ref DbConn, Table_TrfCrewCalendar, paramCrewCalendar);
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
            }
            #endregion

            #region Records Not Found 
            if (bSuccess)
            {
                //No Need to Compare MainTable & Table_Ref2Emp
                if (dtCrewCalendar == null || dtCrewCalendar.Rows.Count == 0)
                {
                    // Hiding paging and setting bSuccess to false skips the lookups, the paging
                    // and the binding. The grid then reaches the branch that hides it, and the
                    // save and submit buttons follow it.
                    trPaging.Visible = false;

                    bSuccess = false;
                }
            }
            #endregion

            #region Select Occupation
            if (bSuccess)
            {
                CodeAdapter.Parameter Param_Occupation = new CodeAdapter.Parameter();
                Param_Occupation.Query.Category = "OCU";

                // Each code category is read into its own table name, so the occupation and
                // company tables stay apart and both are available to the description loop.
                bSuccess = adpCode.Open(ref DbConn, Table_Occupation, Param_Occupation);
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
                else
                {
                    dtOccupation = DbConn.dbDataSet.Tables[Table_Occupation];
                }
            }
            #endregion

            #region Select Company
            if (bSuccess)
            {
                CodeAdapter.Parameter Param_Company = new CodeAdapter.Parameter();
                Param_Company.Query.Category = "COM";

                bSuccess = adpCode.Open(ref DbConn, Table_Company, Param_Company);
                if (!bSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
                else
                {
                    dtCompany = DbConn.dbDataSet.Tables[Table_Company];
                }
            }
            #endregion

            #region Build Other Data Column
            // The description columns are filled by looking up each code. A code with no match
            // gives "" instead of failing.
            if (bSuccess)
            {
                //Occupation, Company, Rig, Shift, CrewGroup
                ECrewUtil.AddStringColumn(ref dtCrewCalendar, "COMPANY_DESC", true);
                ECrewUtil.AddStringColumn(ref dtCrewCalendar, "OCCUPATION_DESC", true);

                ECrewUtil.AddStringColumn(ref dtCrewCalendar, "RIG_DESC", true);
                ECrewUtil.AddStringColumn(ref dtCrewCalendar, "SHIFT_DESC", true);
                ECrewUtil.AddStringColumn(ref dtCrewCalendar, "CREWGROUP_DESC", true);

                // Each row builds two fresh DataViews. For a row with COMPANY_CODE "C1", the
                // company view holds the codes equal to "C1", and the first one supplies DESC.
                foreach (DataRow drRow in dtCrewCalendar.Rows)
                {
                    DataView dvCompanyTmp = new DataView(dtCompany);
                    dvCompanyTmp.RowFilter = "CODE = '" + drRow["COMPANY_CODE"].ToString().Trim() + "'";

                    drRow["COMPANY_DESC"] = dvCompanyTmp.Count > 0 ? dvCompanyTmp[0]["DESC"].ToString().Trim() : "";

                    DataView dvOccupationTmp = new DataView(dtOccupation);
                    dvOccupationTmp.RowFilter = "CODE = '" + drRow["OCCUPATION_CODE"].ToString().Trim() + "'";

                    drRow["OCCUPATION_DESC"] = dvOccupationTmp.Count > 0
                        ? dvOccupationTmp[0]["DESC"].ToString().Trim()
                        : "";

                    // Rig, shift and group descriptions come from the all-values dropdowns instead
                    // of the database. FindByValue is called once to test for a match and again to
                    // read the text.
                    drRow["RIG_DESC"] = ddlAllRigs.Items.FindByValue(drRow["RIG_CODE"].ToString().Trim()) == null
                        ? ""
                        : ddlAllRigs.Items.FindByValue(drRow["RIG_CODE"].ToString().Trim()).Text.Trim();

                    drRow["SHIFT_DESC"] = ddlAllShift.Items.FindByValue(drRow["SHIFT_CODE"].ToString().Trim()) == null
                        ? ""
                        : ddlAllShift.Items.FindByValue(drRow["SHIFT_CODE"].ToString().Trim()).Text.Trim();

                    drRow["CREWGROUP_DESC"] =
                        ddlAllCrewGroup.Items.FindByValue(drRow["CREW_GROUP"].ToString().Trim()) == null
                            ? ""
                            : ddlAllCrewGroup.Items.FindByValue(drRow["CREW_GROUP"].ToString().Trim()).Text.Trim();
                }
            }
            #endregion

            #region Calculate PageCount
            // The page count and page list are rebuilt only on a rebind. Other binds keep the list
            // and the count from the last rebind and only move within them.
            if (bReBindPageIndex && bSuccess)
            {
                // A rebind returns to page 1.
                ViewState["PageIndex"] = 1;

                int iTotalRows = 0;

                // The message first shows zero and is overwritten as soon as the table is known to
                // exist.
                valRecordMsg.Text = iTotalRows.ToString() + " records found.";

                if (bSuccess && dtCrewCalendar != null)
                {
                    iTotalRows = dtCrewCalendar.Rows.Count;
                    valRecordMsg.Text = iTotalRows.ToString() + " records found.";

                    if (iTotalRows <= 0)
                    {
                        ddlPageIndex.Items.Clear();
                        // This single-item list is cleared and rebuilt just below, where the page
                        // count of 1 produces the same single item.
                        ddlPageIndex.Items.Insert(0, new ListItem("1", "1"));
                    }


                    // The page size is read from ViewState. Convert.ToInt32 accepts either a
                    // stored int or its string form.
                    int iPageSize = Convert.ToInt32(ViewState["PageSize"]);

                    int iPageCount = 1;

                    // This is a ceiling division, but only when there is at least one full page.
                    // For example, 250 rows at 100 per page gives 2, and the remainder of 50
                    // raises it to 3. With 40 rows the division is 0, so the count stays at 1.
                    if (iTotalRows / iPageSize > 0)
                    {
                        iPageCount = (iTotalRows / iPageSize);
                        if (iTotalRows % iPageSize > 0) iPageCount++;
                    }

                    // valPageCount is read back further down to disable the next and last buttons
                    // on the final page.
                    valPageCount.Text = iPageCount.ToString();

                    //重新計算可能的頁次
                    ddlPageIndex.Items.Clear();

                    // For 3 pages the list becomes 1, 2, 3, with equal text and value. No rebuilt
                    // item is marked selected, so the list falls back to its first item, page 1,
                    // in line with ViewState["PageIndex"].
                    for (int iPageIdx = 0; iPageIdx < iPageCount; iPageIdx++)
                    {
                        ddlPageIndex.Items.Add(new ListItem((iPageIdx + 1).ToString(), (iPageIdx + 1).ToString()));
                    }
                }

            }
            #endregion

            #region Bind Grid Data

            if (bSuccess)
            {
                #region Calculate StartIndex And EndIndex

                // Both defaults are replaced at once from the page and size dropdowns.
                int iStartIndex = 0;
                int iEndIndex = 100;

                // The row range comes from ddlPageSize, while the page count above comes from
                // ViewState["PageSize"]. The two must hold the same size for the page list and the
                // rows shown to agree.
                int iCurrentPageIndex = Convert.ToInt32(ddlPageIndex.SelectedValue);
                int iCurrentPageSize = Convert.ToInt32(ddlPageSize.SelectedValue);

                // A zero or negative selected page is treated as page 1.
                if (iCurrentPageIndex <= 0)
                {
                    iCurrentPageIndex = 1;
                }

                //計算當前頁 (結束位址)
                iEndIndex = iCurrentPageIndex * iCurrentPageSize;

                //計算遊標起始位置 (起始位址 [注意 SELECT 時要減 1])
                iStartIndex = iEndIndex - iCurrentPageSize + 1;

                // With a page of at least 1 and a positive size, the start is already at least 1.
                // The clamp matters only for a size of zero or less.
                if (iStartIndex <= 0)
                {
                    iStartIndex = 1;
                }
                #endregion

                #region Cut Data

                // The copy keeps every merged and description column. Once cleared, it serves as
                // an empty table with the schema the page rows need.
                DataTable dtViewBind = dtCrewCalendar.Copy();

                // A size of zero or less leaves iEndIndex at zero or below. Paging is then hidden,
                // and the full uncut copy is bound.
                if (iEndIndex > 0)
                {
                    // This row check also protects CopyToDataTable below, which throws on an empty
                    // sequence.
                    if (dtCrewCalendar != null && dtCrewCalendar.Rows.Count > 0)
                    {
                        dtViewBind.Rows.Clear();

                        trPaging.Visible = true;

                        // The sort puts each employee's rows together by date, and
                        // IS_ORIGINAL_INFO DESC places the original-info row ("1") before its
                        // transferred row ("0") for the same employee and date. Paging cuts this
                        // sorted copy, not dtCrewCalendar itself, so a page boundary can only
                        // split such a pair at the sort position.
                        DataTable dtSortedCrewCld = dtCrewCalendar.Select("", "EMP_NO ASC, [DATE] ASC, IS_ORIGINAL_INFO DESC", DataViewRowState.CurrentRows).CopyToDataTable();

                        // The last page is usually short, so the end is clamped. With 250 rows,
                        // page 3 stops at 250 instead of 300.
                        if (iEndIndex > dtSortedCrewCld.Rows.Count)
                        {
                            iEndIndex = dtSortedCrewCld.Rows.Count;
                        }

                        // The loop converts the one-based start to a zero-based index. Page 3 of
                        // 100 copies indexes 200 to 299, or fewer when the end was clamped to the
                        // row count.
                        for (int iRowIdx = iStartIndex - 1; iRowIdx < iEndIndex; iRowIdx++)
                        {
                            // When the selected page starts past the clamped end, for example page
                            // 4 of 100 with 250 rows, the loop body never runs and the grid ends
                            // up hidden.
                            DataRow drNew = dtViewBind.NewRow();

                            foreach (DataColumn dtColumn in dtSortedCrewCld.Columns)
                            {
                                // Columns are copied by name. The sorted copy and dtViewBind both
                                // derive from dtCrewCalendar, so every column exists in both.
                                drNew[dtColumn.ColumnName] = dtSortedCrewCld.Rows[iRowIdx][dtColumn.ColumnName];
                            }
                            dtViewBind.Rows.Add(drNew);
                        }
                    }
                    else
                    {
                        trPaging.Visible = false;
                    }
                }
                else
                {
                    trPaging.Visible = false;
                }
                if (dtViewBind != null)
                {
                    // DataBind creates gvCrewAdj.Rows and the header row. Every step below reads
                    // them through FindControl, so those steps must follow this call.
                    gvCrewAdj.DataSource = dtViewBind;
                    gvCrewAdj.DataBind();
                }
                #endregion

                if (dtViewBind != null)
                {
                    // Visibility depends on the rows of this page, not on the total, so an empty
                    // page hides the grid even when other pages have rows.
                    gvCrewAdj.Visible = dtViewBind.Rows.Count > 0;
                }
                else
                {
                    gvCrewAdj.Visible = false;
                }

                // All four buttons are enabled first and then disabled by the page checks, so none
                // keeps its state from the previous bind.
                btnFirst.Enabled = true;
                btnPrevious.Enabled = true;
                btnNext.Enabled = true;
                btnLast.Enabled = true;

                int iCurrentIndex = 1;
                // The buttons follow ViewState["PageIndex"], while the rows come from
                // ddlPageIndex. The handlers that change pages must keep the two in step.
                if (ViewState["PageIndex"] == null)
                {
                    ViewState["PageIndex"] = 1;

                    iCurrentIndex = 1;
                }
                else
                {
                    // A page index that cannot be parsed leaves iCurrentIndex at 1.
                    try
                    {
                        // The stored value may be an int or a string, so it goes through ToString
                        // before the conversion.
                        iCurrentIndex = Convert.ToInt32(ViewState["PageIndex"].ToString());
                    }
                    catch (Exception)
                    {
                    }
                }

                int iCurrIndex = iCurrentIndex;
                // valPageCount keeps the count from the last rebind, and an empty label counts as
                // one page. For 3 pages while on page 3, next and last are disabled.
                int iTotalIndex = string.IsNullOrEmpty(valPageCount.Text) ? 1 : Convert.ToInt32(valPageCount.Text);


                // The first and previous buttons are disabled on page 1, and the next and last
                // buttons on the final page. A single page disables all four.
                if (iCurrIndex <= 1)
                {
                    btnFirst.Enabled = false;
                    btnPrevious.Enabled = false;
                }

                if (iCurrIndex >= iTotalIndex)
                {
                    btnNext.Enabled = false;
                    btnLast.Enabled = false;
                }

                // The classes are cleared and then set from the enabled state, so each button ends
                // with exactly one of its two classes.
                btnFirst.CssClass = "";
                btnPrevious.CssClass = "";
                btnNext.CssClass = "";
                btnLast.CssClass = "";

                // The CSS class follows the enabled state, so a disabled button shows its "_bw"
                // image.
                if (!btnFirst.Enabled)
                {
                    btnFirst.CssClass = "btn_move_first_bw";
                }
                else
                {
                    btnFirst.CssClass = "btn_move_first";
                }
                if (!btnPrevious.Enabled)
                {
                    btnPrevious.CssClass = "btn_move_prev_bw";
                }
                else
                {
                    btnPrevious.CssClass = "btn_move_prev";
                }
                if (!btnNext.Enabled)
                {
                    btnNext.CssClass = "btn_move_next_bw";
                }
                else
                {
                    btnNext.CssClass = "btn_move_next";
                }
                if (!btnLast.Enabled)
                {
                    btnLast.CssClass = "btn_move_last_bw";
                }
                else
                {
                    btnLast.CssClass = "btn_move_last";
                }


            }
            else
            {
                // Any failed step or empty result ends here, with the grid hidden.
                gvCrewAdj.Visible = false;
            }

            // The save and submit buttons follow the grid, so they are hidden whenever no rows are
            // shown.
            btnSaveAll0.Visible = gvCrewAdj.Visible;
            btnSaveAll1.Visible = gvCrewAdj.Visible;
            btnSubmitAll0.Visible = gvCrewAdj.Visible;
            btnSubmitAll1.Visible = gvCrewAdj.Visible;

            #region Select New CrewCalendar (Need to check if there is transfer info)

            // When this table is not loaded, the dataset lookup by this name returns null, and the
            // row loop checks for that before using it.
            string sTable_OriTranCrewInfo = "dtOriTranCrewInfo";

            string sIsArrList = "";
            string sIsDateList = "";
            // This collects the employee and date of every transferred row ("0") on the page as
            // two comma lists, in the same order. For example, "E1,E2" with
            // "2024-01-01,2024-01-02" pairs E1 with the first date and E2 with the second.
            for (int iRowIdx = 0; iRowIdx < gvCrewAdj.Rows.Count; iRowIdx++)
            {
                // This loop runs even when bSuccess is false, over whatever rows gvCrewAdj holds
                // at that point.
                HiddenField hidIsOriginalInfo =
                    (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsOriginalInfo");
                CheckBox chkSub = (CheckBox) gvCrewAdj.Rows[iRowIdx].Cells[_iChkCol].FindControl("chkSub");
                Label lblCrewNo = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iEmpNo].FindControl("lblCrewNo");
                Label lblDate = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iDate].FindControl("lblDate");

                // Only transferred rows are collected. Their original rows are then fetched in one
                // query instead of one query per row.
                if (hidIsOriginalInfo.Value.Trim().Equals("0"))
                {
                    if (string.IsNullOrEmpty(sIsArrList))
                    {
                        sIsArrList += lblCrewNo.Text.Trim();
                        // Dates are read back from the label text and reformatted to yyyy-MM-dd to
                        // match the other queries. A label that does not parse throws here.
                        sIsDateList += DateTime.Parse(lblDate.Text.Trim()).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        sIsArrList = sIsArrList + "," + lblCrewNo.Text.Trim();
                        sIsDateList = sIsDateList + "," + DateTime.Parse(lblDate.Text.Trim()).ToString("yyyy-MM-dd");
                    }
                }
            }

            // The original-info rows are queried only when the page has at least one transferred
            // row. Otherwise sTable_OriTranCrewInfo is not loaded here.
            if (!string.IsNullOrEmpty(sIsArrList) && !string.IsNullOrEmpty(sIsDateList))
            {
                CrewEmpCalendarAdapter.Parameter paramCrewCalendar = new CrewEmpCalendarAdapter.Parameter();
                // EmpList and DateList are passed as parallel lists, and IsOriginalInfo "1" asks
                // for the original rows.
                paramCrewCalendar.Query.EmpList = sIsArrList;
                paramCrewCalendar.Query.DateList = sIsDateList;
                paramCrewCalendar.Query.IsOriginalInfo = "1";

                bSuccess = adpCrewEmpCld.Open(ref DbConn, sTable_OriTranCrewInfo, paramCrewCalendar);
                if (!bSuccess)
                {
                    // Because of this return, the error prompt for sErrMsg at the end is also
                    // skipped.
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                    // A failure here returns before the row setup and the client script, so the
                    // grid keeps its bound data without autocomplete.
                    return;
                }
            }
            #endregion

            string sErrMsg = "";

            StringBuilder arrScrip = new StringBuilder();

            // The lists come from page fields and are inserted into the script text as they are,
            // so they must already be valid script statements.
            string sAllActualStatus = sActualStatusList;
            string sAllDetailStatus = sDetailStatusList;
            string sAllIsOTUT = sIsOTUTList;
            string sAllCrewGroup = sCrewGroupList;
            string sAllRig = sRigList;
            string sAllShift = sShiftList;

            if (bSuccess)
            {
                // These hold the first row's original codes. They stay empty when no single crew
                // member is chosen.
                string sCopyAllShift = "";
                string sCopyAllRig = "";
                string sCopyAllCrewGroup = "";

                // The status, rig, shift and group lists are appended before any per-row script.
                // This way they come first inside the same ready block as the autocomplete calls
                // built below.
                arrScrip.Append(sAllActualStatus);

                arrScrip.Append(sAllDetailStatus);

                arrScrip.Append(sAllIsOTUT);

                arrScrip.Append(sAllCrewGroup);

                arrScrip.Append(sAllRig);

                arrScrip.Append(sAllShift);

                // bHasReplacedCrew and bIsOTUTDetailSame cover the whole page and decide which
                // header rows appear after the loop. iAllReadOnlyCount counts locked rows so the
                // edit columns can be hidden.
                bool bHasReplacedCrew = false;
                bool bIsOTUTDetailSame = false;
                int iAllReadOnlyCount = 0;

                for (int iRowIdx = 0; iRowIdx < gvCrewAdj.Rows.Count; iRowIdx++)
                {
                    #region All Variable

                    // Every control is found by ID within a fixed column index. If an index or ID
                    // no longer matches the markup, FindControl gives null, and the first property
                    // access on it throws.
                    CheckBox chkSub = (CheckBox) gvCrewAdj.Rows[iRowIdx].Cells[_iChkCol].FindControl("chkSub");
                    ImageButton ibtnUpdate =
                        (ImageButton) gvCrewAdj.Rows[iRowIdx].Cells[_iSaveBtnCol].FindControl("imgbtnSave");

                    Label lblCrewNo = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iEmpNo].FindControl("lblCrewNo");
                    Label lblDate = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iDate].FindControl("lblDate");


                    TextBox txtPlanStatus =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("txtPlanStatus");
                    Label lblPlanStatus =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("lblPlanStatus");
                    Label lblTrfOriPlanStatus =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("lblTrfOriPlanStatus");
                    Label lblTrfPlanStatus =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("lblTrfPlanStatus");
                    HtmlGenericControl divTrfOriPlanStatus =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus]
                            .FindControl("divTrfOriPlanStatus");
                    HtmlTableRow trTrfPlanStatus =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("trTrfPlanStatus");
                    HtmlGenericControl divOriPlanStatus =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iPlanStatus].FindControl("divOriPlanStatus");


                    TextBox txtActualStatus =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("txtActualStatusSubDesc");
                    // Despite its label-like name, this variable is the text box that holds the
                    // actual-status code, and the autocomplete below writes the chosen code into
                    // it.
                    TextBox lblActualStatus =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("txtActualStatusSubCode");
                    HtmlTableRow trTrfActualStatus =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("trTrfActualStatus");
                    HtmlGenericControl divTrfActualStatusDesc =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus]
                            .FindControl("divTrfActualStatusDesc");
                    Label lblTrfActualStatusDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("lblTrfActualStatusDesc");
                    TextBox txtTrfActualStatusDesc =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("txtTrfActualStatusDesc");
                    HiddenField hidTrfActualStatusCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus].FindControl("hidTrfActualStatusCode");
                    HiddenField hidTrfOriActualStatusCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus]
                            .FindControl("hidTrfOriActualStatusCode");
                    HtmlGenericControl divActualStatusDesc =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iAcutalStatus]
                            .FindControl("divActualStatusDesc");


                    TextBox txtDetailStatusSubDesc =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("txtDetailStatusSubDesc");
                    TextBox txtDetailStatusSubCode =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("txtDetailStatusSubCode");
                    HtmlTableRow trTrfDetailStatus =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("trTrfDetailStatus");
                    HtmlGenericControl divTrfDetailStatusDesc =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus]
                            .FindControl("divTrfDetailStatusDesc");
                    Label lblTrfDetailStatusDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("lblTrfDetailStatusDesc");
                    TextBox txtTrfDetailStatusDesc =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("txtTrfDetailStatusDesc");
                    HiddenField hidTrfDetailStatusCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus].FindControl("hidTrfDetailStatusCode");
                    HtmlGenericControl divDetailStatusDesc =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iDetailStatus]
                            .FindControl("divDetailStatusDesc");


                    TextBox txtIsOTUTSubDesc =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("txtIsOTUTSubDesc");
                    HiddenField hidIsOTUTSubCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("hidIsOTUTSubCode");
                    HtmlTableRow trTrfIsOTUT =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("trTrfIsOTUT");
                    HtmlGenericControl divTrfIsOTUT =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("divTrfIsOTUTSubDec");
                    Label lblTrfIsOTUT =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("lblTrfIsOTUISubDesc");
                    TextBox txtTrfIsOTUT =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("txtTrfIsOTUT");
                    HiddenField hidTrfIsOTUT =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("hidTrfIsOTUT");
                    HtmlGenericControl divIsOTUT =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iIsOtUt].FindControl("divIsOTUTSubDec");

                    // The replacement picker is a CrewList user control. Its inner txtCode and
                    // txtValue boxes are reached by FindControl for the clear script.
                    CrewList elReplaceCrew = (CrewList) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp]
                        .FindControl("elReplaceCrew");
                    ImageButton ibtnReplaceCrewSearch = (ImageButton) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp]
                        .FindControl("ibtnReplaceCrewSearch");
                    ImageButton ibtnClear =
                        (ImageButton) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp].FindControl("ibtnClear");

                    TextBox txtReplacedCrewNo = (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp]
                        .FindControl("txtReplacedCrewNo");

                    HiddenField hidReplacedForCrewNo = (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp]
                        .FindControl("hidReplacedForCrewNo");
                    TextBox txtReplacedCrewName = (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iReplaceEmp]
                        .FindControl("txtReplacedCrewName");

                    TextBox txtRemark = (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("txtRemark");

                    HtmlTableRow trTrfRemark =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("trTrfRemark");
                    HtmlGenericControl divTrfRemark =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("divTrfRemark");
                    TextBox lblTrfRemark =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("txtLblTrfRemark");
                    TextBox txtTrfRemark =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("txtTrfRemark");
                    HtmlGenericControl divRemark =
                        (HtmlGenericControl) gvCrewAdj.Rows[iRowIdx].Cells[_iRemark].FindControl("divRemark");

                    HiddenField hidOriRigCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("hidOriRigCode");
                    Label lblRigDesc = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("lblRigDesc");
                    HiddenField hidRigCode = (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("hidRigCode");
                    TextBox txtRigDesc = (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("txtRigDesc");
                    Label lblTransferredRigDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("lblTransferredRigDesc");
                    HiddenField hidTransferredRigCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("hidTransferredRigCode");
                    HiddenField hidOriTrfRigCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("hidOriTrfRigCode");
                    HtmlTableRow trTransferredRigInfo =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iRig].FindControl("trTransferredRigInfo");

                    HiddenField hidOriShiftCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("hidOriShiftCode");
                    Label lblShiftDesc = (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("lblShiftDesc");
                    HiddenField hidShiftCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("hidShiftCode");
                    TextBox txtShiftDesc = (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("txtShiftDesc");
                    Label lblTransferredShiftDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("lblTransferredShiftDesc");
                    HiddenField hidTransferredShiftCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("hidTransferredShiftCode");
                    HtmlTableRow trTransferredShiftInfo =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iShift].FindControl("trTransferredShiftInfo");

                    HiddenField hidOriCrewGroupCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup].FindControl("hidOriCrewGroupCode");
                    Label lblCrewGroupDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup].FindControl("lblCrewGroupDesc");
                    HiddenField hidCrewGroupCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup].FindControl("hidCrewGroupCode");
                    TextBox txtCrewGroupDesc =
                        (TextBox) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup].FindControl("txtCrewGroupDesc");
                    Label lblTransferredCrewGroupDesc =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup].FindControl("lblTransferredCrewGroupDesc");
                    HiddenField hidTransferredCrewGroupCode =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup]
                            .FindControl("hidTransferredCrewGroupCode");
                    HtmlTableRow trTransferredCrewGroupInfo =
                        (HtmlTableRow) gvCrewAdj.Rows[iRowIdx].Cells[_iCrewGroup]
                            .FindControl("trTransferredCrewGroupInfo");

                    // The approval fields hold a flag per supervisor level plus the supervisors'
                    // numbers. They drive the caption, IsAllApprovedBySups and the edit rules.
                    HiddenField hidIsSup1Approved =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsSup1Approved");
                    HiddenField hidIsSup2Approved =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsSup2Approved");
                    HiddenField hidIsSup3Approved =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsSup3Approved");
                    HiddenField hidSup1 = (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidSup1");
                    HiddenField hidSup2 = (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidSup2");
                    HiddenField hidSup3 = (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidSup3");
                    HiddenField hidIsOriginalInfo =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsOriginalInfo");
                    Label lblApprovalStatus =
                        (Label) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("lblApprovalStatus");
                    HiddenField hidIsRef =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsRef");
                    HiddenField hidIsApproved =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidIsApproved");
                    HiddenField hidTranSup1 =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidTranSup1");
                    HiddenField hidTranSup2 =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidTranSup2");
                    HiddenField hidTranSup3 =
                        (HiddenField) gvCrewAdj.Rows[iRowIdx].Cells[_iApproveStatus].FindControl("hidTranSup3");

                    // These trimmed values feed CalApprovalStatus below.
                    string sIsSup1Approved = hidIsSup1Approved.Value.Trim();
                    string sIsSup2Approved = hidIsSup2Approved.Value.Trim();
                    string sIsSup3Approved = hidIsSup3Approved.Value.Trim();
                    string sSup1 = hidSup1.Value.Trim();
                    string sSup2 = hidSup2.Value.Trim();
                    string sSup3 = hidSup3.Value.Trim();

                    // IsAllApprovedBySups sets this value, and several edit rules below compare it
                    // with 1.
                    int iAllApproved = 0;

                    // These are per-row flags. bIsReplaced marks a replacement in either
                    // direction, and bShowTrueType marks that transfer details are shown.
                    // bApprovedByLvl1 starts true, and only the level-1 checks clear it.
                    // bHasTransferInfo marks a matched counterpart row.
                    bool bIsReplaced = false;
                    bool bShowTrueType = false;
                    bool bApprovedByLvl1 = true;
                    bool bHasTransferInfo = false;

                    if (!string.IsNullOrEmpty(txtReplacedCrewNo.Text.Trim()) ||
                        !string.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()))
                    {
                        // A replacement on any row also keeps the header rig, shift and group rows
                        // hidden for the whole page.
                        bHasReplacedCrew = true;
                        bIsReplaced = true;
                    }

                    // dtTransferredCrewCld was loaded before binding. dtOriTranCrewInfo may be
                    // null, which the transferred-row branch tests.
                    DataTable dtTransferredCrewCld = DbConn.dbDataSet.Tables[Table_TrfCrewCalendar];
                    DataTable dtOriTranCrewInfo = DbConn.dbDataSet.Tables[sTable_OriTranCrewInfo];

                    //複製到全部時，為了方便切換模式，切換回轉組模式時，自動要用目前RADIO TYPE
                    //有需要還原/補班前切換到原本的模式
                    if (bAutoSetMode && iRowIdx == 0)
                    {
                        // Normal mode is the default. Any bound row whose employee has transfer
                        // data switches the whole page to transfer mode before the other rows are
                        // handled.
                        rbtnlTransferOptions.SelectedValue = liNormalCrewAdj.Value.Trim();
                        // Both tables can be missing or empty. dtOriTranCrewInfo exists only when
                        // the current page has rows flagged "0", so the views below are built only
                        // after this null or empty check.
                        if ((dtTransferredCrewCld != null && dtTransferredCrewCld.Rows.Count > 0)
                            || (dtOriTranCrewInfo != null && dtOriTranCrewInfo.Rows.Count > 0))
                        {
                            foreach (GridViewRow gvModeRow in gvCrewAdj.Rows)
                            {
                                Label lblModeCrewNo = (Label) gvModeRow.Cells[_iEmpNo].FindControl("lblCrewNo");

                                DataView dvTran = new DataView(dtTransferredCrewCld);
                                // The filter uses the employee only, so any transfer in the loaded
                                // range counts, not just one on the row's own date.
                                dvTran.RowFilter = "EMP_NO = '" + lblModeCrewNo.Text.Trim() + "'";

                                DataView dvOri = new DataView(dtOriTranCrewInfo);
                                dvOri.RowFilter = "EMP_NO = '" + lblModeCrewNo.Text.Trim() + "'";

                                if (dvTran.Count > 0 || dvOri.Count > 0)
                                {
                                    rbtnlTransferOptions.SelectedValue = liRigShftCrwGroupAdj.Value.Trim();
                                }
                            }
                        }
                    }


                    #endregion


                    // Column visibility is set inside the row loop. The replacement column
                    // therefore ends up following the mode of the last row processed.
                    if (rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                    {
                        gvCrewAdj.Columns[_iReplaceEmp].Visible = false;
                    }
                    else if (rbtnlTransferOptions.SelectedValue.Equals(liNormalCrewAdj.Value))
                    {
                        gvCrewAdj.Columns[_iReplaceEmp].Visible = true;
                    }

                    #region Set Transfer Info

                    // For an original-info row ("1"), the transfer labels show the row's new
                    // calendar from Table_TrfCrewCalendar, matched on employee and date.
                    if (hidIsOriginalInfo.Value.Trim().Equals("1"))
                    {

                        #region Set Transfer To New Calendar Information
                        // The new calendar is matched on the label's employee number and the label
                        // date in yyyy-MM-dd form. Only the first match is used.
                        DataView dvNewCalendar = new DataView(dtTransferredCrewCld);
                        dvNewCalendar.RowFilter = " EMP_NO = '" + lblCrewNo.Text.Trim() + "' AND [DATE] = '" + DateTime.Parse(lblDate.Text).ToString("yyyy-MM-dd") + "'";

                        // The transfer sub-rows are shown either in transfer mode or whenever a
                        // transfer exists. They stay visible in normal mode for rows that already
                        // have a transfer.
                        if (rbtnlTransferOptions.SelectedValue == liRigShftCrwGroupAdj.Value || dvNewCalendar.Count > 0)
                        {
                            trTransferredCrewGroupInfo.Visible = true;
                            trTransferredShiftInfo.Visible = true;
                            trTransferredRigInfo.Visible = true;

                            lblTransferredRigDesc.Visible = true;
                            lblTransferredShiftDesc.Visible = true;
                            lblTransferredCrewGroupDesc.Visible = true;

                            // bShowTrueType later locks the row in normal mode and hides its
                            // replacement search.
                            bShowTrueType = true;

                            trTrfIsOTUT.Visible = true;
                            trTrfDetailStatus.Visible = true;
                            trTrfActualStatus.Visible = true;
                            trTrfRemark.Visible = true;
                            trTrfPlanStatus.Visible = true;

                            // For an original row, the editable transfer sub-rows are made
                            // visible. A transferred row shows read-only labels and divs instead.
                            lblTrfPlanStatus.Visible = true;
                        }

                        if (dvNewCalendar.Count > 0)
                        {
                            // bHasTransferInfo keeps the row out of the unchanged case, so it
                            // receives an approval caption.
                            bHasTransferInfo = true;
                            lblTransferredRigDesc.Text = ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()).Text;
                            lblTransferredShiftDesc.Text = ddlAllShift.Items.FindByValue(dvNewCalendar[0]["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlAllShift.Items.FindByValue(dvNewCalendar[0]["SHIFT_CODE"].ToString().Trim()).Text;
                            lblTransferredCrewGroupDesc.Text = ddlAllCrewGroup.Items.FindByValue(dvNewCalendar[0]["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlAllCrewGroup.Items.FindByValue(dvNewCalendar[0]["CREW_GROUP"].ToString().Trim()).Text;

                            // The code fields are set only when the code exists in the all-values
                            // lists. An unknown code leaves them empty rather than holding a code
                            // that is not in the list.
                            hidTransferredRigCode.Value = ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()).Value;
                            // Both fields receive the same rig code. In transfer mode,
                            // hidTransferredRigCode is also copied into the editable hidRigCode.
                            hidOriTrfRigCode.Value = ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvNewCalendar[0]["RIG_CODE"].ToString().Trim()).Value;
                            hidTransferredShiftCode.Value = ddlAllShift.Items.FindByValue(dvNewCalendar[0]["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlAllShift.Items.FindByValue(dvNewCalendar[0]["SHIFT_CODE"].ToString().Trim()).Value;
                            hidTransferredCrewGroupCode.Value = ddlAllCrewGroup.Items.FindByValue(dvNewCalendar[0]["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlAllCrewGroup.Items.FindByValue(dvNewCalendar[0]["CREW_GROUP"].ToString().Trim()).Value;

                            // The displayed text falls back to the raw code when the code is not
                            // in the lookup list, so an unmapped value still shows something.
                            txtTrfIsOTUT.Text = ddlPureIsOTUTCodes.Items.FindByValue(dvNewCalendar[0]["IS_OT_UT"].ToString().Trim()) == null ? dvNewCalendar[0]["IS_OT_UT"].ToString().Trim() : ddlPureIsOTUTCodes.Items.FindByValue(dvNewCalendar[0]["IS_OT_UT"].ToString().Trim()).Text.Trim();
                            // The hidden fields keep the raw codes while the boxes show the
                            // descriptions. The autocompletes below keep each pair in step.
                            hidTrfIsOTUT.Value = dvNewCalendar[0]["IS_OT_UT"].ToString().Trim();

                            txtTrfDetailStatusDesc.Text = ddlPureDetailCodes.Items.FindByValue(dvNewCalendar[0]["DETAILS_STATUS"].ToString().Trim()) == null ? dvNewCalendar[0]["DETAILS_STATUS"].ToString().Trim() : ddlPureDetailCodes.Items.FindByValue(dvNewCalendar[0]["DETAILS_STATUS"].ToString().Trim()).Text.Trim();
                            hidTrfDetailStatusCode.Value = dvNewCalendar[0]["DETAILS_STATUS"].ToString().Trim();

                            txtTrfActualStatusDesc.Text = ddlPureWorkCodes.Items.FindByValue(dvNewCalendar[0]["ACTUAL_STATUS"].ToString().Trim()) == null ? dvNewCalendar[0]["ACTUAL_STATUS"].ToString().Trim() : ddlPureWorkCodes.Items.FindByValue(dvNewCalendar[0]["ACTUAL_STATUS"].ToString().Trim()).Text.Trim();
                            hidTrfActualStatusCode.Value = dvNewCalendar[0]["ACTUAL_STATUS"].ToString().Trim();
                            // The actual status is kept twice: once in the field the autocomplete
                            // can change and once in a field it never touches.
                            hidTrfOriActualStatusCode.Value = dvNewCalendar[0]["ACTUAL_STATUS"].ToString().Trim();

                            txtTrfRemark.Text = dvNewCalendar[0]["REMARK"].ToString().Trim();
                            txtTrfRemark.ToolTip = dvNewCalendar[0]["REMARK"].ToString().Trim();

                            lblTrfPlanStatus.Text = ddlPureWorkCodes.Items.FindByValue(dvNewCalendar[0]["PLAN_STATUS"].ToString().Trim()) == null ? dvNewCalendar[0]["PLAN_STATUS"].ToString().Trim() : ddlPureWorkCodes.Items.FindByValue(dvNewCalendar[0]["PLAN_STATUS"].ToString().Trim()).Text.Trim();

                            // The counterpart's approvers are kept apart from this row's own
                            // supervisors in hidSup1 to hidSup3.
                            hidTranSup1.Value = dvNewCalendar[0]["APPROVER_1"].ToString().Trim();
                            hidTranSup2.Value = dvNewCalendar[0]["APPROVER_2"].ToString().Trim();
                            hidTranSup3.Value = dvNewCalendar[0]["APPROVER_3"].ToString().Trim();
                        }
                        #endregion
                    }
                    else if (hidIsOriginalInfo.Value.Trim().Equals("0") && dtOriTranCrewInfo != null)
                    {
                        #region Set Transfer To Original Calendar Information

                        // This is the same match as for original rows, but against the original
                        // rows loaded for this page.
                        DataView dvOriginalCalendar = new DataView(dtOriTranCrewInfo);
                        dvOriginalCalendar.RowFilter = " EMP_NO = '" + lblCrewNo.Text.Trim() + "' AND [DATE] = '" + DateTime.Parse(lblDate.Text).ToString("yyyy-MM-dd") + "' ";

                        if (rbtnlTransferOptions.SelectedValue == liRigShftCrwGroupAdj.Value || dvOriginalCalendar.Count > 0)
                        {
                            trTransferredCrewGroupInfo.Visible = true;
                            trTransferredShiftInfo.Visible = true;
                            trTransferredRigInfo.Visible = true;

                            lblTransferredRigDesc.Visible = true;
                            lblTransferredShiftDesc.Visible = true;
                            lblTransferredCrewGroupDesc.Visible = true;

                            bShowTrueType = true;

                            // On a transferred row, individual labels and divs are shown, not the
                            // editable sub-rows used on an original row.
                            lblTrfIsOTUT.Visible = true;
                            divTrfIsOTUT.Visible = true;
                            lblTrfDetailStatusDesc.Visible = true;
                            divTrfDetailStatusDesc.Visible = true;
                            lblTrfActualStatusDesc.Visible = true;
                            divTrfActualStatusDesc.Visible = true;
                            lblTrfRemark.Visible = true;
                            divTrfRemark.Visible = true;
                            divTrfOriPlanStatus.Visible = true;

                            lblTrfOriPlanStatus.Visible = true;
                        }

                        if (dvOriginalCalendar.Count > 0)
                        {
                            bHasTransferInfo = true;
                            // If the original assignment is not yet approved at level 1, this
                            // transferred row is locked further down.
                            if (!dvOriginalCalendar[0]["APPROVE_BY_LVL1"].ToString().Trim().Equals("1"))
                            {
                                bApprovedByLvl1 = false;
                            }

                            lblTransferredRigDesc.Text = ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()).Text;
                            lblTransferredShiftDesc.Text = ddlAllShift.Items.FindByValue(dvOriginalCalendar[0]["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlAllShift.Items.FindByValue(dvOriginalCalendar[0]["SHIFT_CODE"].ToString().Trim()).Text;
                            lblTransferredCrewGroupDesc.Text = ddlAllCrewGroup.Items.FindByValue(dvOriginalCalendar[0]["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlAllCrewGroup.Items.FindByValue(dvOriginalCalendar[0]["CREW_GROUP"].ToString().Trim()).Text;

                            hidTransferredRigCode.Value = ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()).Value;
                            hidOriTrfRigCode.Value = ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()) == null ? "" : ddlAllRigs.Items.FindByValue(dvOriginalCalendar[0]["RIG_CODE"].ToString().Trim()).Value;
                            hidTransferredShiftCode.Value = ddlAllShift.Items.FindByValue(dvOriginalCalendar[0]["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlAllShift.Items.FindByValue(dvOriginalCalendar[0]["SHIFT_CODE"].ToString().Trim()).Value;
                            hidTransferredCrewGroupCode.Value = ddlAllCrewGroup.Items.FindByValue(dvOriginalCalendar[0]["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlAllCrewGroup.Items.FindByValue(dvOriginalCalendar[0]["CREW_GROUP"].ToString().Trim()).Value;

                            hidTranSup1.Value = dvOriginalCalendar[0]["APPROVER_1"].ToString().Trim();
                            hidTranSup2.Value = dvOriginalCalendar[0]["APPROVER_2"].ToString().Trim();
                            hidTranSup3.Value = dvOriginalCalendar[0]["APPROVER_3"].ToString().Trim();

                            // The swap needs the temporary variable because both labels already
                            // hold values. Without it, the row's own description would be lost.
                            string sTempText = "";

                            // After the swap, the main labels show the original assignment and the
                            // transfer labels show this row's own rig, shift and group. This is
                            // the same layout as on an original row.
                            sTempText = lblRigDesc.Text;
                            lblRigDesc.Text = lblTransferredRigDesc.Text;
                            lblTransferredRigDesc.Text = sTempText;

                            sTempText = lblShiftDesc.Text;
                            lblShiftDesc.Text = lblTransferredShiftDesc.Text;
                            lblTransferredShiftDesc.Text = sTempText;

                            sTempText = lblCrewGroupDesc.Text;
                            lblCrewGroupDesc.Text = lblTransferredCrewGroupDesc.Text;
                            lblTransferredCrewGroupDesc.Text = sTempText;

                            lblTrfIsOTUT.Text = ddlPureIsOTUTCodes.Items.FindByValue(dvOriginalCalendar[0]["IS_OT_UT"].ToString().Trim()) == null ? dvOriginalCalendar[0]["IS_OT_UT"].ToString() : ddlPureIsOTUTCodes.Items.FindByValue(dvOriginalCalendar[0]["IS_OT_UT"].ToString().Trim()).Text.Trim();

                            lblTrfDetailStatusDesc.Text = ddlPureDetailCodes.Items.FindByValue(dvOriginalCalendar[0]["DETAILS_STATUS"].ToString().Trim()) == null ? dvOriginalCalendar[0]["DETAILS_STATUS"].ToString().Trim() : ddlPureDetailCodes.Items.FindByValue(dvOriginalCalendar[0]["DETAILS_STATUS"].ToString().Trim()).Text.Trim();

                            lblTrfActualStatusDesc.Text = ddlPureWorkCodes.Items.FindByValue(dvOriginalCalendar[0]["ACTUAL_STATUS"].ToString().Trim()) == null ? dvOriginalCalendar[0]["ACTUAL_STATUS"].ToString().Trim() : ddlPureWorkCodes.Items.FindByValue(dvOriginalCalendar[0]["ACTUAL_STATUS"].ToString().Trim()).Text.Trim();

                            // The remark goes into both the text and the tooltip, so a long remark
                            // can be read in full on hover.
                            lblTrfRemark.Text = dvOriginalCalendar[0]["REMARK"].ToString().Trim();
                            lblTrfRemark.ToolTip = dvOriginalCalendar[0]["REMARK"].ToString().Trim();

                            lblTrfOriPlanStatus.Text = ddlPureWorkCodes.Items.FindByValue(dvOriginalCalendar[0]["PLAN_STATUS"].ToString().Trim()) == null ? dvOriginalCalendar[0]["PLAN_STATUS"].ToString().Trim() : ddlPureWorkCodes.Items.FindByValue(dvOriginalCalendar[0]["PLAN_STATUS"].ToString().Trim()).Text.Trim();
                        }

                        #endregion
                    }

                    #endregion

                    // A row counts as unchanged only when all of the following hold: it has no
                    // replacement in either direction, the plan status equals the actual status,
                    // and it has no detail status and no remark. None of the three supervisors may
                    // have approved it, and it must be original info with no transfer. Such rows
                    // get no approval caption.
                    if (string.IsNullOrEmpty(txtReplacedCrewNo.Text.Trim()) &&
                        string.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()) &&
                        txtPlanStatus.Text.Trim().Equals(lblActualStatus.Text.Trim()) &&
                        string.IsNullOrEmpty(txtDetailStatusSubCode.Text.Trim()) &&
                        string.IsNullOrEmpty(txtRemark.Text.Trim()) &&
                        (string.IsNullOrEmpty(hidIsSup1Approved.Value.Trim()) ||
                         !hidIsSup1Approved.Value.Trim().Equals("1")) &&
                        (string.IsNullOrEmpty(hidIsSup2Approved.Value.Trim()) ||
                         !hidIsSup2Approved.Value.Trim().Equals("1")) &&
                        (string.IsNullOrEmpty(hidIsSup3Approved.Value.Trim()) ||
                         !hidIsSup3Approved.Value.Trim().Equals("1")) &&
                        hidIsOriginalInfo.Value.Trim().Equals("1") && !bHasTransferInfo)
                    {
                        //沒變更內容
                    }
                    else
                    {

                        // Rows flagged as reference (hidIsRef "1") never get an approval caption
                        // and are always locked below.
                        if (!hidIsRef.Value.Trim().Equals("1"))
                        {
                            string sPleaseWaitCaption = "";
                            string sPleaseWaitErrEmpiType = "";
                            // CalApprovalStatus fills the caption and, when an approval is
                            // pending, that approver's number through the two ref strings. Both
                            // start empty for each row.
                            ECrewUtil.CalApprovalStatus(ref sPleaseWaitCaption, ref sPleaseWaitErrEmpiType,
                                sSup1,
                                sSup2,
                                sSup3,
                                sIsSup1Approved,
                                sIsSup2Approved,
                                sIsSup3Approved);

                            // When a pending approver is returned, the caption names that
                            // approver. Where the number is found in dtEmployee, it shows as "Name
                            // [number]" with a wider label. Otherwise only the bare number is
                            // shown.
                            if (!string.IsNullOrEmpty(sPleaseWaitErrEmpiType.Trim()))
                            {
                                if (dtEmployee != null)
                                {
                                    DataView dvEmp = new DataView(dtEmployee);
                                    // The number must match EMP_NO exactly. A number not in
                                    // dtEmployee keeps its plain form and the label's default
                                    // width.
                                    dvEmp.RowFilter = " EMP_NO = '" + sPleaseWaitErrEmpiType + "' ";

                                    if (dvEmp.Count > 0)
                                    {
                                        sPleaseWaitErrEmpiType = dvEmp[0]["EMP_NAME"].ToString().Trim() + " [" +
                                                                 sPleaseWaitErrEmpiType + "]";

                                        lblApprovalStatus.Width = 200;
                                    }
                                }

                                lblApprovalStatus.Text = sPleaseWaitCaption + " for " + sPleaseWaitErrEmpiType;
                            }
                            else
                            {
                                // When no approver is pending, only the caption is shown.
                                lblApprovalStatus.Text = sPleaseWaitCaption;
                            }
                        }
                    }

                    // This runs for every row, including unchanged and reference rows, because the
                    // edit rules below need iAllApproved for each one.
                    ECrewUtil.IsAllApprovedBySups(ref iAllApproved, hidSup1.Value.Trim(), hidSup2.Value.Trim(),
                        hidSup3.Value.Trim(), hidIsSup1Approved.Value.Trim(),
                        hidIsSup2Approved.Value.Trim(), hidIsSup3Approved.Value.Trim());

                    // For a replacement row, the replaced-for employee's calendar on the same date
                    // must already be approved at level 1. A lookup failure also locks the row,
                    // and its message is shown after the loop.
                    if (!string.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()))
                    {
                        // The label date text is passed as shown. The result table is read right
                        // after the call, before the next replacement row reuses the same table
                        // name.
                        bSuccess = adpCrewEmpCld.OpenEmpCalendarByEmpAndDate(ref DbConn, "dtCheckMainSupSubmit",
                            hidReplacedForCrewNo.Value.Trim(), lblDate.Text);

                        if (!bSuccess)
                        {
                            // bSuccess now reflects this lookup, but nothing after the loop checks
                            // it again. The failure reaches the user only through sErrMsg, which
                            // keeps the last message.
                            sErrMsg = adpCrewEmpCld.ErrMsg;
                            bApprovedByLvl1 = false;
                        }
                        else
                        {
                            // When the replaced-for employee has no calendar on that date,
                            // bApprovedByLvl1 keeps its default of true.
                            if (DbConn.dbDataSet.Tables["dtCheckMainSupSubmit"] != null &&
                                DbConn.dbDataSet.Tables["dtCheckMainSupSubmit"].Rows.Count > 0)
                            {
                                if (
                                    !DbConn.dbDataSet.Tables["dtCheckMainSupSubmit"].Rows[0]["APPROVE_BY_LVL1"]
                                        .ToString().Trim().Equals("1"))
                                {
                                    bApprovedByLvl1 = false;
                                }
                            }
                        }
                    }

                    // Each code is turned into its description, falling back to the code itself
                    // when the code is not in the list.
                    txtActualStatus.Text =
                        ddlPureWorkCodes.Items.FindByValue(lblActualStatus.Text.Trim()) == null
                            ? lblActualStatus.Text.Trim()
                            : ddlPureWorkCodes.Items.FindByValue(lblActualStatus.Text.Trim()).Text;

                    txtDetailStatusSubDesc.Text =
                        ddlPureDetailCodes.Items.FindByValue(txtDetailStatusSubCode.Text.Trim()) == null
                            ? txtDetailStatusSubCode.Text.Trim()
                            : ddlPureDetailCodes.Items.FindByValue(txtDetailStatusSubCode.Text.Trim()).Text;

                    // The plan status label is overwritten with its own description, so its code
                    // can no longer be read from the label after this line.
                    lblPlanStatus.Text = ddlPureWorkCodes.Items.FindByValue(lblPlanStatus.Text.Trim()) == null
                        ? lblPlanStatus.Text.Trim()
                        : ddlPureWorkCodes.Items.FindByValue(lblPlanStatus.Text.Trim()).Text;

                    txtIsOTUTSubDesc.Text = ddlPureIsOTUTCodes.Items.FindByValue(hidIsOTUTSubCode.Value.Trim()) == null
                        ? hidIsOTUTSubCode.Value.Trim()
                        : ddlPureIsOTUTCodes.Items.FindByValue(hidIsOTUTSubCode.Value.Trim()).Text;


                    #region Set Style

                    // In normal mode or for replacement rows, the editable rig, shift and group
                    // boxes are hidden. The replacement search is also hidden for transferred,
                    // transfer-shown or replaced-for rows.
                    if ((rbtnlTransferOptions.SelectedValue.Equals(liNormalCrewAdj.Value) || bIsReplaced))
                    {
                        // Normal mode or a replacement row shows rig, shift and group as plain
                        // labels.
                        lblRigDesc.CssClass = "";
                        lblShiftDesc.CssClass = "";
                        lblCrewGroupDesc.CssClass = "";

                        txtRigDesc.CssClass = "eCrewHideControl";
                        txtShiftDesc.CssClass = "eCrewHideControl";
                        txtCrewGroupDesc.CssClass = "eCrewHideControl";

                        if (hidIsOriginalInfo.Value.Trim().Equals("0") || bShowTrueType ||
                            !string.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()))
                        {
                            ibtnReplaceCrewSearch.CssClass = "eCrewHideControl";
                            ibtnClear.CssClass = "eCrewHideControl";
                        }
                    }
                    else if (rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value) &&
                             hidIsOriginalInfo.Value.Trim().Equals("1"))
                    {
                        // Transfer mode on an original row turns the three boxes into autocomplete
                        // inputs, and the scripts below bind them only in this mode.
                        txtRigDesc.CssClass = "txtbox_auto_complete";
                        txtShiftDesc.CssClass = "txtbox_auto_complete";
                        txtCrewGroupDesc.CssClass = "txtbox_auto_complete";

                        // In transfer mode, the editable boxes start from the current transfer
                        // target, and the read-only transfer labels are hidden.
                        hidRigCode.Value = hidTransferredRigCode.Value;
                        // A row without transfer info has an empty transferred code, and that
                        // leaves the box empty.
                        txtRigDesc.Text = ddlAllRigs.Items.FindByValue(hidTransferredRigCode.Value.Trim()) == null
                            ? ""
                            : ddlAllRigs.Items.FindByValue(hidTransferredRigCode.Value.Trim()).Text;

                        hidShiftCode.Value = hidTransferredShiftCode.Value;
                        txtShiftDesc.Text = ddlAllShift.Items.FindByValue(hidTransferredShiftCode.Value.Trim()) ==
                                            null
                            ? ""
                            : ddlAllShift.Items.FindByValue(hidTransferredShiftCode.Value.Trim()).Text;

                        hidCrewGroupCode.Value = hidTransferredCrewGroupCode.Value;
                        txtCrewGroupDesc.Text =
                            ddlAllCrewGroup.Items.FindByValue(hidTransferredCrewGroupCode.Value.Trim()) == null
                                ? ""
                                : ddlAllCrewGroup.Items.FindByValue(hidTransferredCrewGroupCode.Value.Trim()).Text;

                        lblTransferredRigDesc.Visible = false;
                        lblTransferredShiftDesc.Visible = false;
                        lblTransferredCrewGroupDesc.Visible = false;
                    }
                    else if (hidIsOriginalInfo.Value.Trim().Equals("0"))
                    {
                        // A transferred row in transfer mode never shows the editable boxes.
                        txtRigDesc.CssClass = "eCrewHideControl";
                        txtShiftDesc.CssClass = "eCrewHideControl";
                        txtCrewGroupDesc.CssClass = "eCrewHideControl";

                        // This page-wide flag keeps the header rig, shift and group copy rows
                        // hidden after the loop.
                        bIsOTUTDetailSame = true;
                    }
                    #endregion

                    #region Set Controls

                    // The replacement picker is display-only: focus is blurred and the value comes
                    // only from the popup.
                    if (elReplaceCrew != null)
                    {
                        // The sizes and attributes are set on every bind because DataBind
                        // recreates the row controls.
                        elReplaceCrew.empNoSize = 10;
                        elReplaceCrew.empNameSize = 20;
                        elReplaceCrew.empNoAddAttribute("onFocus", "blur();");
                        elReplaceCrew.empNameAddAttribute("onFocus", "blur();");
                        elReplaceCrew.empNoCSS("ctl_read_only");
                        elReplaceCrew.empNameCSS("ctl_read_only");

                        // Default assignment is off, so the picker shows only the stored
                        // replacement or stays empty.
                        elReplaceCrew.NeedDefaultAssignEmp = false;

                        elReplaceCrew.empNo = txtReplacedCrewNo.Text.Trim();
                        elReplaceCrew.empName = txtReplacedCrewName.Text.Trim();
                    }

                    #endregion

                    #region Set Copy All Information
                    // The copy-all popup parameters take the first row's original rig, shift and
                    // group.
                    if (!string.IsNullOrEmpty(elCrew.empNo.Trim()) && iRowIdx == 0)
                    {
                        // Only the first row is read. Later rows are not consulted even when their
                        // original codes differ.
                        sCopyAllShift = hidOriShiftCode.Value.Trim();
                        sCopyAllRig = hidOriRigCode.Value.Trim();
                        sCopyAllCrewGroup = hidOriCrewGroupCode.Value.Trim();
                    }
                    #endregion

                    #region Set Visible

                    // Each of the following rules can only hide the checkbox and save button,
                    // never show them again, so their order does not matter. A row whose original
                    // rig is not in ddlRig is never editable here.
                    if (ddlRig.Items.FindByValue(hidOriRigCode.Value.Trim()) == null)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    // Users without HR access may edit only the rows where they are supervisor 1.
                    if (!LoginSession.ECrewAccess.Trim().Equals("hr"))
                    {
                        // The supervisor-1 check compares trimmed employee numbers exactly.
                        if (!hidSup1.Value.Trim().Equals(LoginSession.EmpNo.Trim()))
                        {
                            chkSub.Visible = false;
                            ibtnUpdate.Visible = false;
                        }
                    }

                    // In transfer mode, replacement rows are read-only. In normal mode, rows
                    // showing transfer information are read-only.
                    if (rbtnlTransferOptions.SelectedValue == liRigShftCrwGroupAdj.Value && bIsReplaced)
                    {

                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;

                    }

                    if (rbtnlTransferOptions.SelectedValue == liNormalCrewAdj.Value && bShowTrueType)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    // Once supervisor 1 has approved, the row stays editable only when
                    // IsAllApprovedBySups reports 1.
                    if (hidIsSup1Approved.Value.Trim().Equals("1") &&
                        iAllApproved != 1)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    // A transferred row, a replacement row, or a row with hidIsApproved "2"
                    // becomes read-only once IsAllApprovedBySups reports 1.
                    if (hidIsOriginalInfo.Value.Trim().Equals("0") &&
                        iAllApproved == 1)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    if (!string.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()) &&
                        iAllApproved == 1)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    // bApprovedByLvl1 is cleared either by the original calendar of a transferred
                    // row or by the replaced-for employee's calendar.
                    if (!bApprovedByLvl1)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    if (hidIsRef.Value.Trim().Equals("1"))
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    if (hidIsApproved.Value.Trim().Equals("2") &&
                        iAllApproved == 1)
                    {
                        chkSub.Visible = false;
                        ibtnUpdate.Visible = false;
                    }

                    // A row counts as read-only if either control was hidden.
                    if (!chkSub.Visible || !ibtnUpdate.Visible)
                    {
                        // The count is compared with the number of grid rows after the loop.
                        iAllReadOnlyCount++;
                    }

                    #endregion

                    #region Attach Scripts


                    // start_date and end_date are both this row's date as shown in the label, so
                    // the popup searches a single day.
                    string sOtherPara = "&shift=" + hidOriShiftCode.Value.Trim() +
                                         "&rig=" + hidOriRigCode.Value.Trim() +
                                         "&crew_group=" + hidOriCrewGroupCode.Value.Trim() +
                                         "&start_date=" + lblDate.Text.Trim() + "&end_date=" + lblDate.Text.Trim() +
                                         "&emp_no=" + lblCrewNo.Text.Trim();

                    // The popup writes back into elReplaceCrew through its client ID. The final
                    // return false stops the image button from posting back.
                    ibtnReplaceCrewSearch.Attributes.Add("onclick", "javascript:CallCrewPopUp(2,'" + elReplaceCrew.ClientID + "','" + sOtherPara + "');return false;");
                    // Clearing empties the picker's inner txtCode and txtValue boxes on the
                    // client, and return false keeps the button from posting back.
                    ibtnClear.Attributes.Add("onclick", "javascript:ClearValue('" + ((TextBox)elReplaceCrew.FindControl("txtCode")).ClientID + "'); ClearValue('" + ((TextBox)elReplaceCrew.FindControl("txtValue")).ClientID + "'); return false;");
                    // ",EDIT" is appended to whatever argument the button already holds when this
                    // runs.
                    ibtnUpdate.CommandArgument = ibtnUpdate.CommandArgument.ToString() + ",EDIT";

                    // Rig, shift and group autocompletes are attached only in transfer mode,
                    // matching the boxes made visible for original rows.
                    if (txtRigDesc != null && rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                    {
                        // The select handler cancels the default, so the box shows the label while
                        // the hidden field receives the code. Focus sends a keydown, and with
                        // minLength 0 the list can open without typing.
                        arrScrip.Append(" $('input#" + txtRigDesc.ClientID + "').autocomplete({ source: " + sArrNameForRig + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidRigCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtShiftDesc != null && rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                    {
                        arrScrip.Append(" $('input#" + txtShiftDesc.ClientID + "').autocomplete({ source: " + sArrNameForShift + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidShiftCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtCrewGroupDesc != null &&
                        rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                    {
                        arrScrip.Append(" $('input#" + txtCrewGroupDesc.ClientID + "').autocomplete({ source: " + sArrNameForCrewGroup + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidCrewGroupCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    // The handler is added only when the button exists in the rendered page. This
                    // guards against rows where it is not rendered.
                    arrScrip.Append(" if (document.getElementById('" + ibtnReplaceCrewSearch.ClientID + "') != null) { $addHandler($get('" + ibtnReplaceCrewSearch.ClientID + "'), 'click', showPopupViaClient); } \n ");

                    if (txtActualStatus != null)
                    {
                        // The chosen code goes into the text box found as txtActualStatusSubCode,
                        // not into a hidden field.
                        arrScrip.Append(" $('input#" + txtActualStatus.ClientID + "').autocomplete({ source: " + sArrNameForActualStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + lblActualStatus.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtDetailStatusSubDesc != null)
                    {
                        // Choosing a detail status also passes the choice to CopyOTUTFromDetail,
                        // together with the same row's OT/UT hidden and text fields.
                        arrScrip.Append(" $('input#" + txtDetailStatusSubDesc.ClientID + "').autocomplete({ source: " + sArrNameForDetailStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + txtDetailStatusSubCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); CopyOTUTFromDetail(ui.item.value, ui.item.label, '" + hidIsOTUTSubCode.ClientID + "', '" + txtIsOTUTSubDesc.ClientID + "'); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtIsOTUTSubDesc != null)
                    {
                        arrScrip.Append(" $('input#" + txtIsOTUTSubDesc.ClientID + "').autocomplete({ source: " + sArrNameForIsOTUT + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidIsOTUTSubCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    // The autocomplete for the transfer fields is attached only when the field or
                    // its sub-row is visible, so hidden inputs get no script.
                    if (txtTrfActualStatusDesc != null && txtTrfActualStatusDesc.Visible)
                    {
                        // The transfer autocompletes use the same sources as the main fields but
                        // write into the transfer code fields.
                        arrScrip.Append(" $('input#" + txtTrfActualStatusDesc.ClientID + "').autocomplete({ source: " + sArrNameForActualStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidTrfActualStatusCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtTrfDetailStatusDesc != null && trTrfDetailStatus.Visible)
                    {
                        // Choosing a transfer detail status passes the choice to
                        // CopyOTUTFromDetail with the transfer OT/UT fields instead of the main
                        // ones.
                        arrScrip.Append(" $('input#" + txtTrfDetailStatusDesc.ClientID + "').autocomplete({ source: " + sArrNameForDetailStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidTrfDetailStatusCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); CopyOTUTFromDetail(ui.item.value, ui.item.label, '" + hidTrfIsOTUT.ClientID + "', '" + txtTrfIsOTUT.ClientID + "'); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtTrfIsOTUT != null && trTrfIsOTUT.Visible)
                    {
                        arrScrip.Append(" $('input#" + txtTrfIsOTUT.ClientID + "').autocomplete({ source: " + sArrNameForIsOTUT + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidTrfIsOTUT.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    #endregion

                }

                // When every row on the page is read-only, the checkbox and save columns are
                // hidden. Line 58 turns them back on at the start of every bind, so an earlier
                // hide does not carry over.
                if (iAllReadOnlyCount == gvCrewAdj.Rows.Count)
                {
                    gvCrewAdj.Columns[_iChkCol].Visible = false;
                    gvCrewAdj.Columns[_iSaveBtnCol].Visible = false;
                }

                #region Set Header Scripts

                // The copy-to-all header controls are set up only in single-crew mode and only
                // when rows exist.
                if (gvCrewAdj.Rows.Count > 0 && !string.IsNullOrEmpty(elCrew.empNo.Trim()))
                {
                    // The header controls are read through gvCrewAdj.HeaderRow only when rows
                    // exist, as the check above ensures.
                    HtmlTableRow trReplaceCrewHeader =
                        (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trReplaceCrewHeader");
                    HtmlTableRow trDetailStatusCopyAll =
                        (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trDetailStatusCopyAll");
                    HtmlTableRow trIsOTUTCopyAll = (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trIsOTUTCopyAll");
                    HtmlTableRow trActualStatusCopyAll =
                        (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trActualStatusCopyAll");
                    HtmlTableRow trRemarkCopyAll = (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trRemarkCopyAll");
                    HtmlTableRow trRig = (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trRig");
                    HtmlTableRow trShift = (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trShift");
                    HtmlTableRow trCrewGroup = (HtmlTableRow) gvCrewAdj.HeaderRow.FindControl("trCrewGroup");

                    CrewList elReplaceCrewHeader =
                        (CrewList) gvCrewAdj.HeaderRow.FindControl("elReplaceCrewHeader");
                    ImageButton ibtnReplaceCrewSearchHeader =
                        (ImageButton) gvCrewAdj.HeaderRow.FindControl("ibtnReplaceCrewSearchHearder");

                    TextBox txtDetailStatusHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtDetailStatusHeader");
                    TextBox txtIsOTUTHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtIsOTUTHeader");
                    HiddenField hidDetailStatusCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidDetailStatusCodeHeader");
                    HiddenField hidIsOTUTCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidIsOTUTCodeHeader");
                    TextBox txtActualStatusHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtActualStatusHeader");
                    HiddenField hidActualStatusCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidActualStatusCodeHeader");
                    TextBox txtMainCrewGroupDescHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtMainCrewGroupDescHeader");
                    HiddenField hidMainCrewGroupCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidMainCrewGroupCodeHeader");
                    TextBox txtMainShiftDescHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtMainShiftDescHeader");
                    HiddenField hidMainShiftCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidMainShiftCodeHeader");
                    TextBox txtMainRigDescHeader =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtMainRigDescHeader");
                    HiddenField hidMainRigCodeHeader =
                        (HiddenField) gvCrewAdj.HeaderRow.FindControl("hidMainRigCodeHeader");

                    Button btnReplacedEmpCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnReplacedEmpCopyAll");
                    Button btnDetailStatusCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnDetailStatusCopyAll");
                    Button btnActualStatusCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnActualStatusCopyAll");
                    Button btnIsOTUTCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnIsOTUTCopyAll");
                    Button btnMainRemarkCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnMainRemarkCopyAll");
                    Button btnMainRigCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnMainRigCopyAll");
                    Button btnMainShiftCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnMainShiftCopyAll");
                    Button btnMainCrewGroupCopyAll = (Button) gvCrewAdj.HeaderRow.FindControl("btnMainCrewGroupCopyAll");

                    TextBox txtMainRemark =
                        (TextBox) gvCrewAdj.HeaderRow.FindControl("txtMainRemark");

                    // Each copy button calls its script with the grid's client ID and the header
                    // inputs. The function's return value decides whether the button posts back.
                    btnMainRemarkCopyAll.Attributes.Add("onclick", "javascript:return CopyMainRemarkToAll('" + gvCrewAdj.ClientID + "', '" + txtMainRemark.ClientID + "'); return false;");
                    btnActualStatusCopyAll.Attributes.Add("onclick", "javascript:return CopyMainActualStatusToAll('" + gvCrewAdj.ClientID + "', '" + txtActualStatusHeader.ClientID + "', '" + hidActualStatusCodeHeader.ClientID + "'); return false;");
                    btnDetailStatusCopyAll.Attributes.Add("onclick", "javascript:return CopyMainDetailStatusToAll('" + gvCrewAdj.ClientID + "', '" + txtDetailStatusHeader.ClientID + "', '" + hidDetailStatusCodeHeader.ClientID + "'); return false;");
                    btnIsOTUTCopyAll.Attributes.Add("onclick", "javascript:return CopyMainIsOTUTToAll('" + gvCrewAdj.ClientID + "', '" + txtIsOTUTHeader.ClientID + "', '" + hidIsOTUTCodeHeader.ClientID + "'); return false;");
                    btnReplacedEmpCopyAll.Attributes.Add("onclick", "javascript:return CopyMainelReplacedCrewToAll('" + gvCrewAdj.ClientID + "', '" + ((TextBox)elReplaceCrewHeader.FindControl("txtCode")).ClientID + "', '" + ((TextBox)elReplaceCrewHeader.FindControl("txtValue")).ClientID + "'); return false;");
                    btnMainRigCopyAll.Attributes.Add("onclick", "javascript:return CopyMainRigToAll('" + gvCrewAdj.ClientID + "', '" + txtMainRigDescHeader.ClientID + "', '" + hidMainRigCodeHeader.ClientID + "'); return false;");
                    btnMainShiftCopyAll.Attributes.Add("onclick", "javascript:return CopyMainShiftToAll('" + gvCrewAdj.ClientID + "', '" + txtMainShiftDescHeader.ClientID + "', '" + hidMainShiftCodeHeader.ClientID + "'); return false;");
                    btnMainCrewGroupCopyAll.Attributes.Add("onclick", "javascript:return CopyMainCrewGroupToAll('" + gvCrewAdj.ClientID + "', '" + txtMainCrewGroupDescHeader.ClientID + "', '" + hidMainCrewGroupCodeHeader.ClientID + "'); return false;");

                    // These header rows are only turned on here, and this code never hides them
                    // again.
                    trReplaceCrewHeader.Visible = true;
                    trDetailStatusCopyAll.Visible = true;
                    trIsOTUTCopyAll.Visible = true;
                    trActualStatusCopyAll.Visible = true;
                    trRemarkCopyAll.Visible = true;

                    elReplaceCrewHeader.empNoSize = 10;
                    elReplaceCrewHeader.empNameSize = 20;
                    elReplaceCrewHeader.empNoAddAttribute("onFocus", "blur();");
                    elReplaceCrewHeader.empNameAddAttribute("onFocus", "blur();");
                    elReplaceCrewHeader.empNoCSS("ctl_read_only");
                    elReplaceCrewHeader.empNameCSS("ctl_read_only");

                    elReplaceCrewHeader.NeedDefaultAssignEmp = false;

                    // The header picker starts empty on every bind.
                    elReplaceCrewHeader.empNo = "";
                    elReplaceCrewHeader.empName = "";

                    // The header rig, shift and group rows appear only in transfer mode. They need
                    // no replaced crew on the page and no transferred row handled by the branch at
                    // line 1149.
                    if (rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value) && !bHasReplacedCrew &&
                        !bIsOTUTDetailSame)
                    {
                        trRig.Visible = true;
                        trShift.Visible = true;
                        trCrewGroup.Visible = true;
                    }

                    // The header popup uses the first row's original codes, the full original date
                    // range and the searched crew member's number.
                    string sOtherPara = "&shift=" + sCopyAllShift + "&rig=" + sCopyAllRig +
                                        "&crew_group=" + sCopyAllCrewGroup +
                                        "&start_date=" + hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd") +
                                        "&end_date=" + hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd") +
                                        "&emp_no=" + elCrew.empNo.Trim();

                    ibtnReplaceCrewSearchHeader.Attributes.Add("onclick", "javascript:CallCrewPopUp(2,'" + elReplaceCrewHeader.ClientID + "','" + sOtherPara + "');return false;");

                    arrScrip.Append(" if (document.getElementById('" + ibtnReplaceCrewSearchHeader.ClientID + "') != null) { $addHandler($get('" + ibtnReplaceCrewSearchHeader.ClientID + "'), 'click', showPopupViaClient); } \n ");

                    if (txtActualStatusHeader != null)
                    {
                        // Header autocompletes write into the header code fields, which the copy
                        // scripts then read.
                        arrScrip.Append(" $('input#" + txtActualStatusHeader.ClientID + "').autocomplete({ source: " + sArrNameForActualStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidActualStatusCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtDetailStatusHeader != null)
                    {
                        arrScrip.Append(" $('input#" + txtDetailStatusHeader.ClientID + "').autocomplete({ source: " + sArrNameForDetailStatus + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidDetailStatusCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtIsOTUTHeader != null)
                    {
                        arrScrip.Append(" $('input#" + txtIsOTUTHeader.ClientID + "').autocomplete({ source: " + sArrNameForIsOTUT + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidIsOTUTCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    // The header rig, shift and group autocompletes depend on the selected value
                    // being "0", not on the list item value.
                    if (txtMainRigDescHeader != null && rbtnlTransferOptions.SelectedValue.Equals("0"))
                    {
                        arrScrip.Append(" $('input#" + txtMainRigDescHeader.ClientID + "').autocomplete({ source: " + sArrNameForRig + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainRigCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtMainShiftDescHeader != null && rbtnlTransferOptions.SelectedValue.Equals("0"))
                    {
                        arrScrip.Append(" $('input#" + txtMainShiftDescHeader.ClientID + "').autocomplete({ source: " + sArrNameForShift + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainShiftCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }

                    if (txtMainCrewGroupDescHeader != null && rbtnlTransferOptions.SelectedValue.Equals("0"))
                    {
                        arrScrip.Append(" $('input#" + txtMainCrewGroupDescHeader.ClientID + "').autocomplete({ source: " + sArrNameForCrewGroup + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainCrewGroupCodeHeader.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");
                    }
                }

                #endregion

                // All collected statements run inside one document-ready handler. Any script error
                // is shown in an alert instead of stopping silently.
                string sSriptBegin = @"<script type='text/javascript'> $(document).ready(function () {     try { ";

                string sScriptMain = @"  }catch(Mainerr){ alert(Mainerr);}      }); </script>";

                // The statement list, the per-row scripts and the header scripts all go into the
                // one try block.
                string sScript = sSriptBegin + arrScrip.ToString() + sScriptMain;

                // The block is registered under the key "ScriptAuto". A second registration with
                // the same key in one request is ignored.
                Page.RegisterClientScriptBlock("ScriptAuto", sScript);
            }

            //Error Occurr
            if (!string.IsNullOrEmpty(sErrMsg.Trim()))
            {
                // This message comes from the last replacement lookup that failed. It is shown
                // even when the grid itself bound.
                MsgBox.ErrPrompt(this, sErrMsg);
            }
            #endregion
        }
    }
}
