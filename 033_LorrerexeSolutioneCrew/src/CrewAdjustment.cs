/*
 * Sets up the filter and option controls of a crew adjustment page. It fills the rig, crew group,
 * shift and status dropdowns through shared helpers and adapters, takes the date range from the
 * system date or the query string, and switches between filtering by codes and filtering by one
 * employee. The adapter calls load tables by name into DbConn's shared dataset, and the controls
 * are then bound to those tables. The shift list depends on the date controls through
 * GetSelectedYear, so the dates must be set before FillDDLShift runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : BasePage
    {
        /// <summary>
        /// Rebuilds the transfer option list from the two list items so repeated calls do not
        /// duplicate entries, then preselects the normal crew adjustment option.
        /// </summary>
        private void FillRBTNLTransferOptions()
        {
            rbtnlTransferOptions.Items.Clear();
            rbtnlTransferOptions.Items.Add(liNormalCrewAdj);
            rbtnlTransferOptions.Items.Add(liRigShftCrwGroupAdj);
            rbtnlTransferOptions.SelectedValue = liNormalCrewAdj.Value;
        }
        private void FillDDLRig()
        {
            string errMsg = "";
            // A failure here only shows errMsg; the method goes on to fill ddlAllRigs and apply
            // the query string rig.
            bool _r = WebUIUtil.FillRigDDL(ref DbConn, ref ddlRig, ref errMsg);
            if (!_r)
            {
                MsgBox.ErrPrompt(this, errMsg);
            }

            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlAllRigs, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);

            if ((Request.QueryString["rig"] != null))
            {
                // Setting SelectedValue to a value that is not in the list throws, so an unknown
                // rig from the query string becomes a message instead of a page error.
                try 
	            { ddlRig.SelectedValue = Request.QueryString["rig"].ToString().Trim(); }
	            catch 
	            { MsgBox.MsgPrompt(this, "Could not find rig.");}
            }

        }

        private void FillDDLCrew()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlAllCrewGroup, "CODE", "CODE", "DESC", "CATEGORY", "CRW", false);

            // The result is not checked; the bind below reads "dtCrewGroup" from the shared
            // dataset either way.
            bool _r = this.adpCode.OpenTableCode(ref DbConn, false, "dtCrewGroup", "CRW");
            
            ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlCrewGroup)).TextFieldName = "DESC";
            ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlCrewGroup)).ValueFieldName = "CODE";
            ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlCrewGroup)).DataBind(DbConn.dbDataSet.Tables["dtCrewGroup"]);
        }


        private void FillDDLShift()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlAllShift, "CODE", "CODE", "DESC", "CATEGORY", "SHF", false);

            // The shifts depend on the year worked out from the date range and on the chosen day
            // of week, so both must be set first.
            bool _r = adpShiftMaster.GetShiftByWeekOfDay(ref DbConn, "dtShift", GetSelectedYear().ToString(), ddlDayOfWeek.SelectedValue);

            if (_r)
            {
                ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlShift)).TextFieldName = "DESC";
                ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlShift)).ValueFieldName = "SHIFT_CODE";
                ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlShift)).DataBind(DbConn.dbDataSet.Tables["dtShift"]);

                // Preselects the first shift returned; an empty table leaves the multi-select
                // without a value.
                if (DbConn.dbDataSet.Tables["dtShift"].Rows.Count > 0)
                {
                    ((Lorrerex.eSolution.Controls.MultiSelectDropDownList)(this.mddlShift)).Value = DbConn.dbDataSet.Tables["dtShift"].Rows[0]["SHIFT_CODE"].ToString().Trim();
                }
            }
            else
            {
                // On failure the adapter's error is only stored in ErrMsg and not prompted here,
                // and the shift list stays unbound.
                this.ErrMsg = adpShiftMaster.ErrMsg;
            }
        }

        private void FillDDLPlanStatus()
        {
            ECrewUtil.BindWorkCode(ref ddlPlanStatus);
            ECrewUtil.BindWorkCode(ref ddlPureWorkCodes);
            // Only the plan status filter gets an "- ALL -" entry with an empty value;
            // ddlPureWorkCodes keeps just the bound work codes.
            ddlPlanStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDDLActualStatus()
        {
            ECrewUtil.BindWorkCode(ref ddlActualStatus);
            ddlActualStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDDLDetailStatus()
        {
            // The "pure" lists get no "- ALL -" entry, unlike ddlDetailStatus below.
            ECrewUtil.BindDetailWorkCode(ref ddlPureDetailCodes);
            ECrewUtil.BindOTUTCode(ref ddlPureIsOTUTCodes);
            ECrewUtil.BindDetailWorkCode(ref ddlDetailStatus);
            ddlDetailStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }


        private void InitializeControl()
        {
            btnSubmitAll0.Text = "Submit";
            btnSubmitAll1.Text = "Submit";

            // Missing query string values become empty strings, so the checks below only need
            // IsNullOrEmpty.
            string strStartDate = (Request.QueryString["start_date"] != null) ? Request.QueryString["start_date"].ToString().Trim() : "";
            string strEndDate = (Request.QueryString["end_date"] != null) ? Request.QueryString["end_date"].ToString().Trim() : "";
            string strEmpNo = (Request.QueryString["emp_no"] != null) ? Request.QueryString["emp_no"].ToString().Trim() : "";

            try
            {
                // Defaults the range to the whole month of the system date: day 1 of that month,
                // and one month later minus one day. For example, mid-February of a leap year
                // gives the 1st to the 29th. If the system date does not parse, the exception is
                // swallowed and the controls keep their values.
                string systemYear = DateTime.Parse(ECrewSession.SystemDate).Year.ToString();
                int systemMonth = DateTime.Parse(ECrewSession.SystemDate).Month;
                wdcStartDate.Value = DateTime.Parse(systemYear + "-" + systemMonth + "-01");
                wdcEndDate.Value = DateTime.Parse(systemYear + "-" + systemMonth + "-01").AddMonths(1).AddDays(-1);
            }
            catch { }
            
            // A start date in the query string overrides the default, and one that does not parse
            // is silently ignored. The end date below is handled the same way.
            if (!string.IsNullOrEmpty(strStartDate.Trim()))
            {
                try { wdcStartDate.Value = DateTime.Parse(strStartDate); }catch { }
            }

            if (!string.IsNullOrEmpty(strEndDate.Trim()))
            {
                try { wdcEndDate.Value = DateTime.Parse(strEndDate); }catch { }
            }

            // Saves the range as loaded so later code, such as GetRefEmpData, can use it even
            // after the user edits the date controls.
            hidOriStartDate.Value = (wdcStartDate.Value == null) ? "" : wdcStartDate.Value.ToString();
            hidOriEndDate.Value = (wdcEndDate.Value == null) ? "" : wdcEndDate.Value.ToString();
            SetCrewPopupStyle(this.elCrew);

            // With an employee number passed in, the popup skips its default employee and is
            // filled from the query string below. Otherwise it binds its default employee for the
            // saved range.
            if ((Request.QueryString["emp_no"] != null) && (!string.IsNullOrEmpty(Request.QueryString["emp_no"].ToString().Trim())))
            {
                elCrew.NeedDefaultAssignEmp = false;
            }
            else
            {
                elCrew.NeedDefaultAssignEmp = true;
                elCrew.StartDate = hidOriStartDate.Value;
                elCrew.EndDate = hidOriEndDate.Value;

                elCrew.BindEmpInfo(ref DbConn);
            }


            // The page always starts in employee filter mode, which clears and disables the rig
            // dropdown.
            EnableFilterByEmp();

            if (!string.IsNullOrEmpty(strEmpNo.Trim()))
            {
                elCrew.empNo = strEmpNo.Trim();
                elCrew.empShift = (Request.QueryString["shift"] == null) ? "" : Request.QueryString["shift"].ToString().Trim();
                elCrew.empRig = (Request.QueryString["rig"] == null) ? "" : Request.QueryString["rig"].ToString().Trim();
                elCrew.empCrewGroup = (Request.QueryString["crew"] == null) ? "" : Request.QueryString["crew"].ToString().Trim();
            }

            hidOvertimeCode.Value = DetailStatusCode.OverTime;
            hidOvertimeDesc.Value = DetailStatusDesc(DetailStatusCode.OverTime);
            // Page size and index are only seeded when absent, so later postbacks keep the values
            // already stored in ViewState.
            if (ViewState["PageSize"] == null) ViewState["PageSize"] = ddlPageSize.SelectedValue;
            if (ViewState["PageIndex"] == null) ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            // When the page was opened from another page, the back button is shown and the filter
            // controls are locked, keeping the range and filters passed in.
            if ((Request.QueryString["call_back_page"] != null) && (!string.IsNullOrEmpty(Request.QueryString["call_back_page"].ToString().Trim())))
            {
                btnBackButton.Visible = true;
                rbtnMultiFilters.Enabled = false;
                rbtnEmpFilter.Enabled = false;
                wdcStartDate.Enabled = false;
                wdcEndDate.Enabled = false;
                ddlActualStatus.Enabled = false;
                ddlPlanStatus.Enabled = false;
                ddlDetailStatus.Enabled = false;
                ddlDayOfWeek.Enabled = false;
                ibtnCrewSearch.Enabled = false;
            }
            else
            {
                btnBackButton.Visible = false;
            }
        }

        /// <summary>
        /// Each known key that is present is trimmed, URL-encoded and appended with a leading
        /// "&amp;", so the result can be added to an existing query. Absent keys are skipped, and
        /// with none present the result is empty.
        /// </summary>
        private string ExtraRedirectQuery()
        {
            string _strQuery = "";

            if (Request.QueryString["filter_start_date"] != null) _strQuery += "&filter_start_date=" + Server.UrlEncode(Request.QueryString["filter_start_date"].ToString().Trim());
            if (Request.QueryString["filter_end_date"] != null) _strQuery += "&filter_end_date=" + Server.UrlEncode(Request.QueryString["filter_end_date"].ToString().Trim());
            if (Request.QueryString["call_back_page"] != null) _strQuery += "&call_back_page=" + Server.UrlEncode(Request.QueryString["call_back_page"].ToString().Trim());
            if (Request.QueryString["rig"] != null) _strQuery += "&rig=" + Server.UrlEncode(Request.QueryString["rig"].ToString().Trim());
            if (Request.QueryString["shift"] != null) _strQuery += "&shift=" + Server.UrlEncode(Request.QueryString["shift"].ToString().Trim());
            if (Request.QueryString["crew"] != null) _strQuery += "&crew=" + Server.UrlEncode(Request.QueryString["crew"].ToString().Trim());
            if (Request.QueryString["day_of_week"] != null) _strQuery += "&day_of_week=" + Server.UrlEncode(Request.QueryString["day_of_week"].ToString().Trim());
            if (Request.QueryString["filter_mode"] != null) _strQuery += "&filter_mode=" + Server.UrlEncode(Request.QueryString["filter_mode"].ToString().Trim());
            if (Request.QueryString["filter_rig"] != null) _strQuery += "&filter_rig=" + Server.UrlEncode(Request.QueryString["filter_rig"].ToString().Trim());
            if (Request.QueryString["filter_shift"] != null) _strQuery += "&filter_shift=" + Server.UrlEncode(Request.QueryString["filter_shift"].ToString().Trim());
            if (Request.QueryString["filter_crew"] != null) _strQuery += "&filter_crew=" + Server.UrlEncode(Request.QueryString["filter_crew"].ToString().Trim());

            return _strQuery;
        }

        /// <summary>
        /// Expects hidOriStartDate and hidOriEndDate to hold parseable dates; an empty value makes
        /// DateTime.Parse throw. dt is assigned only on success, and on failure the adapter's error
        /// is prompted and false is returned.
        /// </summary>
        private bool GetRefEmpData(ref DataTable dt)
        {
            CrewEmpCalendarAdapter.Parameter _adpP = new CrewEmpCalendarAdapter.Parameter();
            bool _r = true;
            string _sTable = "dtRefEmpData";

            // Both dates are passed to the adapter as yyyy-MM-dd strings.
            _adpP.Query.FromDate = DateTime.Parse(hidOriStartDate.Value.ToString().Trim()).ToString("yyyy-MM-dd");
            _adpP.Query.ToDate = DateTime.Parse(hidOriEndDate.Value.ToString().Trim()).ToString("yyyy-MM-dd");
            _adpP.Query.OnlyReplacedByOthEmp = true;

            _r = this.adpCrewEmpCld.Open(ref DbConn, _sTable, _adpP);
            if (!_r)
            {
                MsgBox.ErrPrompt(this, this.adpCrewEmpCld.ErrMsg);
            }
            else
            {
                dt = DbConn.dbDataSet.Tables[_sTable];
            }

            return _r;
        }
        
        /// <summary>
        /// Same year gives that year. A range that crosses a year with the start month later than
        /// the end month, such as November to February, gives the start year. Any other range, such
        /// as January to March of the next year, gives the end year. The DateTime.Now default is
        /// always overwritten, and a null control value converts to DateTime.MinValue, giving year
        /// 1.
        /// </summary>
        private int GetSelectedYear()
        {
            int _y = DateTime.Now.Year;

            if (Convert.ToDateTime(wdcStartDate.Value).Year == Convert.ToDateTime(wdcEndDate.Value).Year)
            {
                _y = Convert.ToDateTime(wdcStartDate.Value).Year;
            }
            else if ((Convert.ToDateTime(wdcStartDate.Value).Year < Convert.ToDateTime(wdcEndDate.Value).Year) && (Convert.ToDateTime(wdcStartDate.Value).Month > Convert.ToDateTime(wdcEndDate.Value).Month))
            {
                _y = Convert.ToDateTime(wdcStartDate.Value).Year;
            }
            else
                _y = Convert.ToDateTime(wdcEndDate.Value).Year;

            return _y;
        }

        /// <summary>
        /// Switches to code filtering: the rig dropdown is enabled, the chosen employee is cleared,
        /// and the employee radio and crew search are turned off. EnableFilterByEmp does the
        /// reverse.
        /// </summary>
        private void EnableFilterByCodes()
        {
	        ddlRig.Enabled = true;
	        
            elCrew.empName = "";
            elCrew.empNo = "";
	        rbtnEmpFilter.Checked = false;
	        ibtnCrewSearch.Enabled = false;
        }

        private void EnableFilterByEmp()
        {
	        // Clears the rig choice before disabling the dropdown, so employee filtering does not
	        // carry a rig filter along.
	        ddlRig.SelectedValue = "";
	        ddlRig.Enabled = false;

	        rbtnMultiFilters.Checked = false;
	        ibtnCrewSearch.Enabled = true;
        }

    }
}
