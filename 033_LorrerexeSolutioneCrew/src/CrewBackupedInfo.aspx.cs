/*
 * Shows one crew member's backed-up calendar records for a chosen date range, one page at a time,
 * in a grid. On the first request, Page_Load sets default dates and page state and then binds. The
 * search, page-size and page-navigation handlers each set ViewState["PageIndex"] and then call
 * BindData between OpenDB and CloseDB. BindData checks the inputs, loads occupation, rig, crew
 * group and shift code lists, and reads the backup rows into DbConn.dbDataSet. It then copies only
 * the current page's rows into the grid, sets the navigation buttons, and replaces the stored
 * codes in each grid row with their descriptions. The handlers and BindData share state through
 * ViewState["PageSize"], ViewState["PageIndex"], the ddlPageIndex items and the valPageCount text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;

using Lorrerex.eSolution;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Adapter;

using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eCrew
{
    /// <summary>
    /// This page is used to view crew's backup-ed information.
    /// So far including:
    /// Calendar
    /// </summary>
    public partial class CrewBackupedInfo : Lorrerex.eSolution.eCrew.Core.BasePage
    {
        #region Variable
        /// <summary>
        /// The adapters read into the shared DbConn data set under a table name that the caller
        /// passes in, and report failures through ErrMsg.
        /// </summary>
        CrewEmpCalendarAdapter adpCrewEmpCld = new CrewEmpCalendarAdapter();
        CodeAdapter adpCode = new CodeAdapter();



        /// <summary>
        /// These are cell positions within a gvCrewBakInfo row that the decode loop in BindData
        /// uses to find labels. They must match the grid's column order; the entries marked "not in
        /// gridview" still take up a position in this numbering.
        /// </summary>
        int _iEmpNo = 0;
        int _iEmpName = 1;
        int _iOccupation = 2;
        int _iDate = 3;//not in gridview
        int _iPlanStatus = 4;//not in gridview
        int _iActualStatus = 5;
        int _iDetailStatus = 6;
        int _iRef = 7;
        int _iRemark = 8;//not in gridview
        int _iRig = 9;
        int _iCrewGroup = 10;
        int _iShift = 11;
        int _iDeletedDate = 12;//not in gridview
        int _iDeletedBy = 13;
        #endregion

        #region PageEvents
        protected void Page_Load(object sender, EventArgs e)
        {
            base.OpenDB();

            // Defaults and the first bind happen only on the initial GET; postbacks rely on the
            // event handlers to rebind.
            if (!Page.IsPostBack)
            {
                InitializeControl();
                BindData(true);
            }

            base.CloseDB();
        }

        /// <summary>
        /// Runs at the end of the request, so CloseDB is reached here as well as after each
        /// handler's own close.
        /// </summary>
        private void Page_Unload(object sender, EventArgs e)
        {
            base.CloseDB();
        }
        #endregion

        #region ControlEvents
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Resets to page 1 before BindData(true) rebuilds the page list. After the rebuild the
            // first item is selected, and the button state, which reads ViewState["PageIndex"],
            // agrees with it.
            ViewState["PageIndex"] = 1;

            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            LoginSession.Page = "Shift Linkage"; ;
            // Passing true ends the response here, so nothing after the redirect runs for this
            // request.
            Response.Redirect("Setup/EmpShiftLinkageSetup.aspx", true);
        }
        #endregion

        #region Paging Event
        /// <summary>
        /// Event handling when the selection on page size dropdownlist has been change.
        /// PageSize
        /// PageIndex
        /// Fill Page Index
        /// Move to first page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // BindData divides by ViewState["PageSize"] to count pages but uses
            // ddlPageSize.SelectedValue to slice rows, so both are kept equal here.
            ViewState["PageSize"] = ddlPageSize.SelectedValue;
            ViewState["PageIndex"] = 1;

            base.OpenDB();
            BindData(true);
            base.CloseDB();
        }

        /// <summary>
        /// Event handling when the first page button has been clicked.
        /// Move to first page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            // BindData(false) keeps the existing page list and reads the page to show from
            // ddlPageIndex.SelectedValue, so the selection must be moved before binding.
            ddlPageIndex.SelectedIndex = 0;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;


            base.OpenDB();
            BindData(false);
            base.CloseDB();
        }

        /// <summary>
        /// Event handling when the last page button has been clicked.
        /// Move to last page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnLast_Click(object sender, EventArgs e)
        {
            // The last item is the highest page number, because the list is built in ascending
            // order from 1.
            ddlPageIndex.SelectedIndex = ddlPageIndex.Items.Count - 1;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            base.OpenDB();
            BindData(false);
            base.CloseDB();
        }

        /// <summary>
        /// Event handling when the previous page button has been clicked.
        /// Move to previous page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            // Already on the first item: nothing is rebound and the buttons keep their state.
            if (ddlPageIndex.SelectedIndex < 1)
            {
            }
            else
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex - 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

                base.OpenDB();
                BindData(false);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Event handling when the next page button has been clicked.
        /// Move to next page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            // Already on the last page, so no rebind happens.
            if (ddlPageIndex.SelectedIndex >= ddlPageIndex.Items.Count - 1)
            {
            }
            else
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex + 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

                base.OpenDB();
                BindData(false);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Event handling when the selection on page index dropdownlist has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown already holds the chosen page, so only ViewState needs updating before
            // the rebind.
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            base.OpenDB();
            BindData(false);
            base.CloseDB();
        }
        #endregion

        #region Method
        #region InitializeControl
        private void InitializeControl()
        {
            SetCrewPopupStyle(elCrew);

            if (Request.QueryString["emp_no"] != null)
            {
                // A crew number passed in the query string preselects the crew, so the first bind
                // can show that person's records.
                elCrew.empNo = Request.QueryString["emp_no"].ToString().Trim();
            }

            // The range defaults to the whole current month. The start is day 1; the end is day 1
            // of the next month minus one day, so in a 30-day month it is day 30. AddMonths(1)
            // also moves the year forward when the current month is December.
            wdcStartDate.Value = DateTime.Parse(DateTime.Today.Year.ToString() + "-" + DateTime.Today.Month + "-" + "1");
            wdcEndDate.Value = DateTime.Parse(DateTime.Today.AddMonths(1).Year.ToString() + "-" + DateTime.Today.AddMonths(1).Month + "-" + "1").AddDays(-1);

            // These only seed ViewState from the dropdowns' initial selections when it has no
            // value yet.
            if (ViewState["PageSize"] == null)
            {
                ViewState["PageSize"] = ddlPageSize.SelectedValue;
            }
            if (ViewState["PageIndex"] == null)
            {
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            }
        }
        #endregion

        #region BindData
        /// <summary>
        /// Bind crew's backup calendar records
        /// </summary>
        /// <param name="bReBindPageIndex">Rebuild the page index list</param>
        private void BindData(bool bReBindPageIndex)
        {
            // bResult gates each later stage: once a check or a read fails, the remaining stages
            // are skipped, but the cleanup at the end still runs.
            bool bResult = true;

            string strTNameEmpCrewClaBak = "dtCrewEmpCldBak";

            string strTNameOcuCodeandDesc = "dtOcuCodeAndDesc";

            // These tables and dropdown lists are never rendered. They serve only as
            // code-to-description lookups for the decode loop and are cleared at the end of the
            // method.
            DataTable dsOcuCode = new DataTable();

            DropDownList ddlRig = new DropDownList();
            DropDownList ddlCrewGroup = new DropDownList();
            DropDownList ddlShift = new DropDownList();

            #region CheckInput
            if (bResult)
            {
                if (wdcStartDate.Value==null)
                {
                    bResult = false;
                    MsgBox.MsgPrompt(this, "Please select from date");
                }
            }
            if (bResult)
            {
                if (wdcEndDate.Value == null)
                {
                    bResult = false;
                    MsgBox.MsgPrompt(this, "Please select to date");
                }
            }
            // The crew check applies only on postback, so the initial load still binds even when
            // no emp_no was given.
            if (bResult && IsPostBack)
            {
                if (string.IsNullOrEmpty(elCrew.empNo.Trim()))
                {
                    bResult = false;
                    MsgBox.MsgPrompt(this, "Please choose crew.");
                }
            }
            #endregion

            #region Read Occupation Code
            if (bResult)
            {

                CodeAdapter.Parameter objPara = new CodeAdapter.Parameter();

                objPara.Query.Category = "OCU";
                // On success the codes are available in DbConn.dbDataSet under
                // strTNameOcuCodeandDesc, and dsOcuCode refers to that table for the occupation
                // lookup.
                bResult = adpCode.Open(ref DbConn, strTNameOcuCodeandDesc, objPara);

                if (!bResult)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
                else
                    dsOcuCode = DbConn.dbDataSet.Tables[strTNameOcuCodeandDesc];

            }
            #endregion

            #region Read dropdownlists
            if (bResult)
            {
                // Fills the lists for the RIG, CRW and SHF categories. The decode loop matches
                // grid codes against item values and shows the item text.
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCrewGroup, "CODE", "CODE", "DESC", "CATEGORY", "CRW", false);
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlShift, "CODE", "CODE", "DESC", "CATEGORY", "SHF", false);
            }
            #endregion
            #region Retrieve CrewEmpCalendarBackup informations
            if (bResult)
            {
                CrewEmpCalendarAdapter.Parameter objPara = new CrewEmpCalendarAdapter.Parameter();
                objPara.TableName = CrewEmpCalendarAdapter.TableName.EmpCalendarBackup;
                objPara.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                objPara.OrderBy = CrewEmpCalendarAdapter.OrderBy.DeletedDate_Date;
                objPara.Query.EmpNo = elCrew.empNo.Trim();
                // Both dates are sent as yyyy-MM-dd strings. The null checks above ensure both
                // choosers have a value.
                objPara.Query.FromDate = wdcStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                objPara.Query.ToDate = wdcEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                
                
                bResult = adpCrewEmpCld.Open(ref DbConn,strTNameEmpCrewClaBak, objPara);

                if (!bResult)
                {
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
                else
                {

                    #region Reset Page Index
                    // The page list is rebuilt only for a new search or a new page size. Plain
                    // navigation keeps the existing items.
                    if (bReBindPageIndex && bResult)
                    {
                        int iRecCount = 0;

                        // Set to zero first, so the message reads "0 records found." if the result
                        // table is missing.
                        valRecordMsg.Text = iRecCount.ToString() + " records found.";

                        if (bResult && DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak] != null)
                        {
                            iRecCount = DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Rows.Count;

                            valRecordMsg.Text = iRecCount.ToString() + " records found.";

                            if (iRecCount <= 0)
                            {
                                ddlPageIndex.Items.Clear();
                                ddlPageIndex.Items.Insert(0, new ListItem("1", "1"));
                            }

                            // Get total page by divide record and page size
                            int iPageSize = Convert.ToInt32(ViewState["PageSize"]);
                            int iPageCount = 1;

                            if (iRecCount / iPageSize > 0)
                            {
                                iPageCount = iRecCount / iPageSize;
                                if (iRecCount % iPageSize > 0)
                                    iPageCount++;
                            }

                            valPageCount.Text = iPageCount.ToString();

                            // Page numbers 1..iPageCount serve as both text and value, so
                            // SelectedValue can be converted directly to a page number.
                            ddlPageIndex.Items.Clear();
                            for (int i = 0; i < iPageCount; i++)
                            {
                                ddlPageIndex.Items.Add(new ListItem((i + 1).ToString(), (i + 1).ToString()));
                            }
                        }
                    }
                    #endregion

                    #region Paging
                    // Row positions here are 1-based. Page 3 at 20 per page gives end 60 and start
                    // 41; with 45 rows the end is clamped to 45, and the loop copies zero-based
                    // rows 40 to 44.
                    int iStartIndex = 0;
                    int iEndIndex = 100;
                    int iPageIndex = Convert.ToInt32(ddlPageIndex.SelectedValue);
                    // count till end pagesize;
                    int page_size = Convert.ToInt32(ddlPageSize.SelectedValue);

                    if (iPageIndex <= 0)
                    {
                        iPageIndex = 1;
                    }

                    // count till end pagesize;
                    iEndIndex = iPageIndex * page_size;

                    iStartIndex = iEndIndex - page_size +1;

                    if (iStartIndex <= 0)
                    {
                        iStartIndex = 1;
                    }

                    // Copy keeps the columns. The rows are cleared and refilled with only the
                    // current page's slice, so the grid binds just one page.
                    DataTable dtCalendarPagging = DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Copy();
                    if (iEndIndex > 0)
                    {
                        if (DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak] != null && DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Rows.Count > 0)
                        {
                            dtCalendarPagging.Rows.Clear();
                            // The paging row is shown only when the query returned rows.
                            trPaging.Visible = true;

                            if (iEndIndex > DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Rows.Count)
                            {
                                iEndIndex = DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Rows.Count;
                            }

                            for (int i = iStartIndex - 1; i < iEndIndex; i++)
                            {
                                DataRow drClaBak = dtCalendarPagging.NewRow();
                                foreach (DataColumn dcClaBak in DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Columns)
                                {
                                    // Each value is copied by column name, so the page table keeps
                                    // every field of the source row.
                                    drClaBak[dcClaBak.ColumnName] = DbConn.dbDataSet.Tables[strTNameEmpCrewClaBak].Rows[i][dcClaBak.ColumnName];
                                }

                                dtCalendarPagging.Rows.Add(drClaBak);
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

                    gvCrewBakInfo.DataSource = dtCalendarPagging; 
                    gvCrewBakInfo.DataBind();
                    gvCrewBakInfo.Visible = (dtCalendarPagging != null && dtCalendarPagging.Rows.Count > 0);

                    #endregion
                }
                

                // This later assignment decides visibility: the grid shows whenever the read
                // succeeded, even with zero rows, and is hidden when it failed.
                gvCrewBakInfo.Visible = bResult;
                btnFirst.Enabled = true;
                btnPrevious.Enabled = true;
                btnNext.Enabled = true;
                btnLast.Enabled = true;

                // Button state is based on ViewState["PageIndex"], not on the dropdown. A value
                // that cannot be converted is ignored and leaves page 1.
                int iCurrentIndex = 1;
                if (ViewState["PageIndex"] == null)
                {
                    ViewState["PageIndex"] = 1;
                    iCurrentIndex = 1;
                }
                else
                {
                    try
                    {
                        iCurrentIndex = Convert.ToInt32(ViewState["PageIndex"].ToString());
                    }
                    catch { };
                }

                int iCurPageIndex = iCurrentIndex;
                // valPageCount holds the count from the most recent page-list rebuild; empty text
                // counts as one page.
                int iTotalPageCount = string.IsNullOrEmpty(valPageCount.Text) ? 1 : Convert.ToInt32(valPageCount.Text);

                // With page 1 of 1, both checks hold and all four buttons are disabled.
                if (iCurPageIndex <= 1)
                {
                    btnFirst.Enabled = false;
                    btnPrevious.Enabled = false;
                }
                if (iCurPageIndex >= iTotalPageCount)
                {
                    btnNext.Enabled = false;
                    btnLast.Enabled = false;
                }

                // Disabled buttons get the _bw style variant, and enabled buttons get the normal
                // one.
                btnFirst.CssClass = "";
                btnPrevious.CssClass = "";
                btnNext.CssClass = "";
                btnLast.CssClass = "";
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
            #endregion
            #region decode rig,group,shift
            // Each grid row has bound the raw codes into its labels. This loop finds each label by
            // ID inside its cell and replaces the code with display text.
            if (bResult && gvCrewBakInfo.Visible)
            {
                for (int iRow = 0; iRow < gvCrewBakInfo.Rows.Count; iRow++)
                {
                    Label lblCrewNo = ((Label)gvCrewBakInfo.Rows[iRow].Cells[_iEmpNo].FindControl("lblCrewNo"));
                    Label lblCrewName = ((Label)gvCrewBakInfo.Rows[iRow].Cells[_iEmpName].FindControl("lblCrewName"));

                    Label lblOccupationDesc = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iOccupation].FindControl("lblOccupationDesc");
                    Label lblPlanStatus = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iPlanStatus].FindControl("lblPlanStatus");
                    Label lblActualStatus = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iActualStatus].FindControl("lblActualStatus");
                    Label lblDetailStatus = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iDetailStatus].FindControl("lblDetailStatus");
                    Label lblReplacedCrewName = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iRef].FindControl("lblReplacedCrewName");
                    Label lblBorder0 = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iRef].FindControl("lblBorder0");
                    Label lblReplacedCrewNo = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iRef].FindControl("lblReplacedCrewNo");
                    Label lblBorder1 = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iRef].FindControl("lblBorder1");
                    // The separator labels around the replaced crew reference are hidden when
                    // there is no replaced crew number.
                    if (string.IsNullOrEmpty(lblReplacedCrewNo.Text.Trim()))
                    {
                        lblBorder0.Visible = false;
                        lblBorder1.Visible = false;
                    }
                    HiddenField hidReplacedForCrewNo = (HiddenField)gvCrewBakInfo.Rows[iRow].Cells[_iRef].FindControl("hidReplacedForCrewNo");
                    Label lblRigDesc = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iRig].FindControl("lblRigDesc");
                    Label lblCrewGroupDesc = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iCrewGroup].FindControl("lblCrewGroupDesc");
                    Label lblShiftDesc = (Label)gvCrewBakInfo.Rows[iRow].Cells[_iShift].FindControl("lblShiftDesc");
                    Label lblDeletedBy = ((Label)gvCrewBakInfo.Rows[iRow].Cells[_iDeletedBy].FindControl("lblDeletedBy"));

                    // The plan and actual statuses go through WorkCodeDesc, and the detail status
                    // goes through DetailStatusDesc.
                    lblPlanStatus.Text = WorkCodeDesc(lblPlanStatus.Text.Trim());
                    lblActualStatus.Text = WorkCodeDesc(lblActualStatus.Text.Trim());
                    lblDetailStatus.Text = DetailStatusDesc(lblDetailStatus.Text.Trim());
                    // A code with no matching item in the lookup list stays as it is rather than
                    // being blanked.
                    lblRigDesc.Text = (ddlRig.Items.FindByValue(lblRigDesc.Text.Trim()) != null) ? ddlRig.Items.FindByValue(lblRigDesc.Text.Trim()).Text.Trim() : lblRigDesc.Text;
                    lblCrewGroupDesc.Text = (ddlCrewGroup.Items.FindByValue(lblCrewGroupDesc.Text.Trim()) != null) ? ddlCrewGroup.Items.FindByValue(lblCrewGroupDesc.Text.Trim()).Text.Trim() : lblCrewGroupDesc.Text;
                    lblShiftDesc.Text = (ddlShift.Items.FindByValue(lblShiftDesc.Text.Trim()) != null) ? ddlShift.Items.FindByValue(lblShiftDesc.Text.Trim()).Text.Trim() : lblShiftDesc.Text;

                    DataView dvOcuCodeAndDesc = new DataView(dsOcuCode);
                    // Single quotes are doubled so that a code containing a quote still forms a
                    // valid RowFilter string literal. Unlike the rig, group and shift lookups, an
                    // occupation code with no match becomes empty text.
                    dvOcuCodeAndDesc.RowFilter = "CODE = '" + lblOccupationDesc.Text.Trim().Replace("'", "''") + "'";
                    lblOccupationDesc.Text = (dvOcuCodeAndDesc.Count > 0) ? dvOcuCodeAndDesc[0]["DESC"].ToString().Trim() : "";



                }
            }
            #endregion


            // The temporary lookups are cleared at the end of every call, including when
            // validation or a read failed.
            ddlRig.Items.Clear();
            ddlCrewGroup.Items.Clear();
            ddlShift.Items.Clear();
            dsOcuCode = null;
            ddlRig = null;
            ddlCrewGroup = null;
            ddlShift = null;
        }
        #endregion
        #endregion
    }
}
