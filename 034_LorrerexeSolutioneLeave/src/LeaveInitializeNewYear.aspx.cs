/*
 * Serves a web page that sets up a leave year and then rolls each matching employee's leave
 * balances into it. On first load it fills the year, company, scheme and cut-off lists.
 * SetHiddenValue then keeps the previous year's settings in hidden fields, and BindData shows the
 * selected year's settings; changing the year, company or scheme reloads them with the database
 * opened and closed around the work. btnCopy_Click copies the hidden previous-year values into the
 * form and moves the dates one year forward. btnSave_Click validates the form and writes the
 * year's settings row. It then walks the chosen employees and leave codes, clearing earlier
 * initialization, recalculating last year, calling InitializeNewYear to post carry-forward,
 * adjustment and forfeiture entries, recalculating the new year and logging each outcome.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Data;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// ASP.NET fills the protected control fields below from controls with the same IDs in the page
    /// markup, so renaming a field needs the same change in the markup.
    /// </summary>
    public class LeaveInitializeNewYear : ELeaveBasePage
    {
        protected HtmlForm Form1;
        protected UserControl ucSiteMapBar;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected HtmlTableRow trMth;
        protected Label lblMth;
        protected DropDownList ddlMth;
        protected HtmlTableRow trEntpSetup;
        protected Label lblCompany;
        protected DropDownList ddlCompany;
        protected HtmlTableRow trEntpSetup2;
        protected Label lblScheme;
        protected DropDownList ddlScheme;
        protected Label lblMethod;
        protected DropDownList ddlMethod;
        protected HtmlTableRow trMax;
        protected Label lblMax;
        protected TextBox txtMax;
        protected HtmlTableRow trEmp;
        protected Label Label4;
        protected DropDownList ddlMonth;
        protected Label Label1;
        protected TextBox txtEmpNo;
        protected Label lblQuery;
        protected Label Label2;
        protected Button btnCopy;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        /// <summary>
        /// The hid* fields hold the previous year's settings written by SetHiddenValue. They travel
        /// with the page, so btnCopy_Click can copy them on a later postback without another query.
        /// </summary>
        protected HiddenField hidDate1;
        protected Label Label3;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected HiddenField hidDate2;
        protected Label lblProrateEnt;
        protected DropDownList ddlProrateEnt;
        protected HiddenField hidProrateEnt;
        protected CheckBox chkAdmin;
        protected Label lblCurLv;
        protected DropDownList ddlCurLv;
        protected HiddenField hidCurLv;
        protected CheckBox chkDetail;
        protected Label lblLvCutOffDay;
        protected TextBox txtLvCutOffDay;
        protected DropDownList ddlCutOff;
        protected HiddenField hidLvCutOffDay;
        protected CheckBox chkSetup;
        protected Label lblSatFull;
        protected DropDownList ddlSatFull;
        protected HiddenField hidSatFull;
        protected Label lblLvBFMethod;
        protected DropDownList ddlLvBFMethod;
        protected HiddenField hidLvBFMethod;
        protected Label lblProSickLv;
        protected DropDownList ddlProSickLv;
        protected HiddenField hidProSickLv;
        protected Button btnSave;

        /// <summary>
        /// One adapter serves every leave-table call in a request. After a call fails, its ErrMsg
        /// is copied into the page's ErrMsg right away.
        /// </summary>
        private readonly LeaveAdapter _adpLeave = new LeaveAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {

            // The block runs only on the first request. On postbacks the lists and selections come
            // back from view state, and the change handlers reload whatever depends on them.
            if (!IsPostBack)
            {
                _adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblScheme, ref ddlCompany, ref ddlScheme);
                // The prorate list is filled first because BindData later selects PRORATE_METHOD
                // in it. A failure here stops the load before the database is opened.
                if (!_adpLeave.ItemListDDLProrateEnt(ref ddlProrateEnt))
                {
                    ErrMsg = "Error when generating the prorate entitlement list.";
                    return;
                }

                // An empty or "0" SetEntpLvl uses the free-text cut-off day; any other value
                // switches to the cut-off dropdown. The choice of visible control then decides
                // which column BindData, SetHiddenValue and btnSave_Click read or write.
                if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
                {
                    txtLvCutOffDay.Visible = true;
                    ddlCutOff.Visible = false;
                    lblProSickLv.Text = "Prorate Sick Leave";
                }
                else
                {
                    txtLvCutOffDay.Visible = false;
                    ddlCutOff.Visible = true;
                    lblProSickLv.Text = "Prorate Sick Leave";
                }

                // DefineQuery wins over AccessCompany, the same precedence btnSave_Click uses when
                // it builds the employee filter.
                if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                    lblQuery.Text = "Query : " + ELeaveSession.DefineQuery;
                else if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
                    lblQuery.Text = "Company : " + ELeaveSession.AccessCompany;
                
                // The connection opened here serves everything down to BindData. FillDdlYear,
                // BindCompany and BindLeaveScheme close it themselves before returning false.
                OpenDB();
                if (!FillDdlYear()) return;

                // IsAnniversary reads the year that FillDdlYear selects, so this line has to come
                // after it.
                trMth.Visible = IsAnniversary();

                // The login month goes through ToInt and ToTrim before it is matched, and it is
                // selected only when the month list has that value.
                if (trMth.Visible) if (ddlMonth.Items.FindByValue(LoginSession.Month.ToInt().ToTrim()) != null) ddlMonth.SelectedValue = LoginSession.Month.ToInt().ToTrim();

                // The company list is bound before the scheme list because BindLeaveScheme filters
                // schemes by the selected company.
                if (!BindCompany()) return;
                if (!BindLeaveScheme()) return;

                DataTable dt = new DataTable();
                // Each DESC value is added as both text and value after a blank first entry. So a
                // stored CUT_OFF_QUERY can be selected later only if it equals one of these DESC
                // texts, and the blank entry lets the form show no cut-off.
                if (!_adpLeave.OpenTableQueryCutOff(ref DbConn, "", "", ref dt, 1)) return;

                ddlCutOff.Items.Clear();
                ddlCutOff.Items.Add("");

                foreach (DataRow dr in dt.Rows)
                {
                    ddlCutOff.Items.Add(dr["DESC"].ToString().Trim());
                }
                dt.Dispose();


                // SetHiddenValue runs before BindData, and both read the same year, company and
                // scheme selections.
                SetHiddenValue();
                BindData();
                CloseDB();
            }

            // The attribute is added on every request, postbacks included. The disableButton call
            // runs before the normal postback reference for btnSave.
            btnSave.Attributes.Add("OnClick", "javascript:disableButton();" + ClientScript.GetPostBackEventReference((Control)btnSave, ""));
        }

        /// <summary>
        /// Returns true when leaveset has at least one row with prorate method A, B or Z for the
        /// selected year or the year before. For example, with 2025 selected, PERIOD is matched
        /// against '2025' and '2024'. A non-numeric year leaves the second value empty. A query
        /// failure returns false, which hides the month row.
        /// </summary>
        private bool IsAnniversary()
        {
            string YearBefore = string.Empty;
            if (ddlYear.SelectedValue.IsInt()) YearBefore = (ddlYear.SelectedValue.ToInt() - 1).ToTrim();

            string sqlstmt = "Select * from leaveset where prorate_method in ('A','B','Z') " +
                "and PERIOD in ('" + ddlYear.SelectedValue.Replace("'", "''") + "','" + YearBefore + "')";

            DataTable dt = new DataTable();
            if (!DbConn.OpenTable(sqlstmt, ref dt)) return false;

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Loads the selected year's leaveset row into the form. The last OpenTableLeaveSet
        /// argument follows the selections: no company and no scheme use the year-only overload
        /// with 3, company only uses 4, scheme only uses 2, and both use 1. btnSave_Click uses the
        /// same mapping.
        /// </summary>
        private void BindData()
        {
            DataTable dt = new DataTable();
            bool result;
            if (ddlCompany.SelectedValue == "" && ddlScheme.SelectedValue == "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlYear.SelectedValue, ref dt, 3);
            else if (ddlCompany.SelectedValue != "" && ddlScheme.SelectedValue == "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue, ref dt, 4);
            else if (ddlCompany.SelectedValue == "" && ddlScheme.SelectedValue != "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue, ref dt, 2);
            else
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue, ref dt, 1);

            // On failure the connection is closed here, and the form keeps its previous values.
            if (!result)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is used, even if the lookup matches several.
                    DataRow dr = dt.Rows[0];
                    wdcStartDate.Value = dr["START_DATE"].ToString().Trim();
                    wdcEndDate.Value = dr["END_DATE"].ToString().Trim();
                    // Setting SelectedValue to a value that is not in the list throws. Each lookup
                    // therefore falls back to the empty value when the stored code has no matching
                    // item.
                    try
                    {
                        ddlProrateEnt.SelectedValue = dr["PRORATE_METHOD"].ToString().Trim();
                    }
                    catch
                    {
                        ddlProrateEnt.SelectedValue = "";
                    }
                    try
                    {
                        ddlCurLv.SelectedValue = dr["CURRENT_METHOD"].ToString().Trim();
                    }
                    catch
                    {
                        ddlCurLv.SelectedValue = "";
                    }

                    // The cut-off is read from CUT_OFF_DATE into the text box or from
                    // CUT_OFF_QUERY into the dropdown, depending on which control Page_Load made
                    // visible.
                    if (txtLvCutOffDay.Visible)
                        txtLvCutOffDay.Text = dr["CUT_OFF_DATE"].ToString().Trim();
                    else if (ddlCutOff.Visible)
                    {
                        try
                        {
                            ddlCutOff.SelectedValue = dr["CUT_OFF_QUERY"].ToString().Trim();
                        }
                        catch
                        {
                            ddlCutOff.SelectedValue = "";
                        }                        
                    }
                    try
                    {
                        ddlSatFull.SelectedValue = dr["ALTERNATE"].ToString().Trim();
                    }
                    catch
                    {
                        ddlSatFull.SelectedValue = "";
                    }
                    try
                    {
                        ddlLvBFMethod.SelectedValue = dr["LEAVE_ENTITLEMENT"].ToString().Trim();
                    }
                    catch
                    {
                        ddlLvBFMethod.SelectedValue = "";
                    }
                    try
                    {
                        ddlProSickLv.SelectedValue = dr["METHOD_C_A"].ToString().Trim();
                    }
                    catch
                    {
                        ddlProSickLv.SelectedValue = "";
                    }
                }
                else
                {
                    // With no settings row for the year, every field is cleared so that nothing
                    // from an earlier selection is saved by mistake.
                    ddlProrateEnt.SelectedValue = "";
                    ddlCurLv.SelectedValue = "";
                    ddlSatFull.SelectedValue = "";
                    ddlLvBFMethod.SelectedValue = "";
                    ddlProSickLv.SelectedValue = "";
                    ddlCutOff.SelectedValue = "";
                    txtLvCutOffDay.Text = "";
                    wdcStartDate.Value = null;
                    wdcEndDate.Value = null;
                }

                // Runs after the prorate method is chosen, so whether the B/F list is enabled
                // matches the loaded value.
                EnDisable();
            }
        }

        /// <summary>
        /// Rebuilds the list with a leading "&lt;default&gt;" entry whose value is empty; every
        /// caller treats that value as "no company". Enterprise values are added only when the
        /// control is enabled, and the selection is then reset to the default. When the adapter
        /// fails, the method closes the connection and returns false.
        /// </summary>
        private bool BindCompany()
        {
            ddlCompany.Items.Clear();
            ListItem li = new ListItem();
            li.Value = "";
            li.Text = "<default>";
            ddlCompany.Items.Add(li);
            if (ddlCompany.Enabled)
            {
                if (!_adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                {
                    ErrMsg = _adpLeave.ErrMsg;
                    CloseDB();
                    return false;
                }

                ddlCompany.SelectedValue = "";
            }
            return true;
        }

        /// <summary>
        /// Works like BindCompany but asks for schemes of the currently selected company. It is
        /// called after the company list changes, and it always resets the scheme to
        /// "&lt;default&gt;".
        /// </summary>
        private bool BindLeaveScheme()
        {
            ddlScheme.Items.Clear();
            ListItem li = new ListItem();
            li.Value = "";
            li.Text = "<default>";
            ddlScheme.Items.Add(li);
            if (ddlScheme.Enabled)
            {
                if (!_adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlScheme))
                {
                    ErrMsg = _adpLeave.ErrMsg;
                    CloseDB();
                    return false;
                }

                ddlScheme.SelectedValue = "";
            }
            return true;
        }

        /// <summary>
        /// Sets the sick-leave prorate choices for the current level. With neither company nor
        /// scheme selected, "Yes" is stored as "S" and a third option "H" is offered. At company or
        /// scheme level, "Yes" is stored as "Y". "N" exists in both sets, which is why
        /// btnCopy_Click falls back to it.
        /// </summary>
        private void BindDdlProSickLv()
        {
            ddlProSickLv.Items.Clear();
            ListItem li = new ListItem();
            li.Value = "";
            li.Text = "- Please Select -";
            ddlProSickLv.Items.Add(li);

            if (ddlScheme.SelectedValue.Trim() == "" && ddlCompany.SelectedValue.Trim() == "")
            {
                ListItem liS = new ListItem();
                liS.Value = "S";
                liS.Text = "Yes";
                ddlProSickLv.Items.Add(liS);

                ListItem liN = new ListItem();
                liN.Value = "N";
                liN.Text = "No";
                ddlProSickLv.Items.Add(liN);

                ListItem liH = new ListItem();
                liH.Value = "H";
                liH.Text = "Pro-rate Sick & Hospitalisation";
                ddlProSickLv.Items.Add(liH);
            }
            else
            {
                ListItem liY = new ListItem();
                liY.Value = "Y";
                liY.Text = "Yes";
                ddlProSickLv.Items.Add(liY);

                ListItem liN = new ListItem();
                liN.Value = "N";
                liN.Text = "No";
                ddlProSickLv.Items.Add(liN);
            }

        }

        /// <summary>
        /// Lists every leave year found in leaveset, plus one more year. Example: rows 2023 and
        /// 2024 give 2023, 2024, 2025. With no rows, the current calendar year is listed and
        /// followed by the next one.
        /// </summary>
        private bool FillDdlYear()
        {
            string sYear = System.DateTime.Now.Year.ToTrim();
            DataTable dtYear = new DataTable();
            bool result = _adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dtYear, (int)LeaveAdapter.LeaveSetCol.LeaveYear);

            if (!result)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return false;
            }

            ddlYear.Items.Clear();

            foreach (DataRow dr in dtYear.Rows)
            {
                ddlYear.Items.Add(dr["PERIOD"].ToString().Trim());
                sYear = dr["PERIOD"].ToString().Trim();
            }

            if (ddlYear.Items.Count == 0)
            {
                ddlYear.Items.Add(sYear);
            }

            // sYear holds the last listed period, or the current year when there are none, so the
            // extra item is always one past the list. A non-numeric PERIOD would make
            // Convert.ToInt32 throw here.
            sYear = Convert.ToString(Convert.ToInt32(sYear) + 1).Trim();

            ddlYear.Items.Add(sYear);

            try
            {
                // Up to July, the current year is preselected; from August on, the next year is.
                // If that year is not in the list, the throw is caught and the appended last year
                // is selected instead. Example: in October 2024 with list 2022–2023+2024, 2025 is
                // missing, so 2024 is selected.
                ddlYear.SelectedValue = System.DateTime.Now.Month <= 7 ? Convert.ToString(System.DateTime.Now.Year) : Convert.ToString(System.DateTime.Now.Year + 1);
            }
            catch
            {
                ddlYear.SelectedValue = sYear;
            }
            return true;
        }

        /// <summary>
        /// The B/F method applies only to prorate methods A, B and Z. ValidateDataItem requires a
        /// B/F choice only while this list is enabled.
        /// </summary>
        private void EnDisable()
        {
            if (ddlProrateEnt.SelectedValue == "A" || ddlProrateEnt.SelectedValue == "B" || ddlProrateEnt.SelectedValue == "Z")
            {
                ddlLvBFMethod.Enabled = true;
            }
            else
            {
                ddlLvBFMethod.Enabled = false;
            }
        }

        /// <summary>
        /// Value "A" shows the employee row with its hire-month filter and moves the year and month
        /// one month past the login period. Example: login 2024/12 selects 2025 if it is listed
        /// (otherwise the last year) and month 1. Login 2024/6 selects 2024 if listed and month 7.
        /// The year handler then reloads the settings for the new year.
        /// </summary>
        protected void ddlMth_SelectedIndexChanged(object sender, EventArgs e)
        {
            trEmp.Visible = ddlMth.SelectedValue == "A";

            if (ddlMth.SelectedValue == "A")
            {
                if (LoginSession.Month == "12")
                    ddlYear.SelectedValue = ddlYear.Items.FindByValue((LoginSession.Year.ToInt() + 1).ToTrim()) != null ? (LoginSession.Year.ToInt() + 1).ToTrim() : ddlYear.Items[ddlYear.Items.Count - 1].Value;
                else
                    ddlYear.SelectedValue = ddlYear.Items.FindByValue(LoginSession.Year) != null ? LoginSession.Year : ddlYear.Items[ddlYear.Items.Count - 1].Value;

                ddlMonth.SelectedValue = LoginSession.Month == "12" ? "1" : (LoginSession.Month.ToInt() + 1).ToTrim();
            }

            ddlYear_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// The maximum field matters only for method "3". btnSave_Click validates it, and
        /// InitializeNewYear caps carry-forward with it.
        /// </summary>
        protected void ddlMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            trMax.Visible = ddlMethod.SelectedValue == "3";
        }

        /// <summary>
        /// Also called by ddlMth_SelectedIndexChanged after it changes the year. The hidden
        /// previous-year values are refreshed before the current year's settings are shown.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            SetHiddenValue();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// The scheme list is rebuilt first because it depends on the company; that rebuild resets
        /// the scheme before the sick-leave choices and the settings are reloaded.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindLeaveScheme();
            BindDdlProSickLv();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Changing the scheme switches between the default-level and scheme-level sick-leave value
        /// sets, so that list is rebuilt before BindData selects METHOD_C_A in it.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindDdlProSickLv();
            BindData();
            CloseDB();
        }

        private bool ValidateDataItem()
        {
            // Checks run in a fixed order and stop at the first problem, so only one message shows
            // at a time. Cut-off checks apply only to whichever cut-off control is visible and
            // enabled.
            if (ddlProrateEnt.SelectedValue.Trim() == "")
                ErrMsg = "Please select Prorate Entitlement.";
            else if (ddlCurLv.SelectedValue.Trim() == "")
                ErrMsg = "Please select Current Leave.";
            else if (txtLvCutOffDay.Visible && txtLvCutOffDay.Enabled && txtLvCutOffDay.Text.Trim() == "")
                ErrMsg = "Please input Leave Cut Off Day. ( numeric )";
            else if (txtLvCutOffDay.Visible && txtLvCutOffDay.Enabled && !DataUtil.Misc.IsDouble(txtLvCutOffDay.Text))
                ErrMsg = "Leave Cut Off Day must be numeric.";
            else if (ddlCutOff.Visible && ddlCutOff.Enabled && ddlCutOff.SelectedValue.Trim() == "")
                ErrMsg = "Please select Leave Cut Off Day.";
            else if (ddlSatFull.SelectedValue.Trim() == "")
                ErrMsg = "Please select Saturday as Full day.";
            else if (ddlLvBFMethod.Enabled && ddlLvBFMethod.SelectedValue.Trim() == "")
                ErrMsg = "Please select B/F method.";
            else if (ddlProSickLv.SelectedValue.Trim() == "")
                ErrMsg = "Please select Prorate Sick Leave.";
            else
                return true;

            return false;
        }

        /// <summary>
        /// Saves the year's settings and then initializes every matching employee's balances. Each
        /// database failure after OpenDB sets ErrMsg and returns. When all goes well, the page
        /// shows "Done" and reloads itself.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Example: method "3" with 180.5 or "abc" is rejected. Other methods ignore txtMax.
            if (ddlMethod.SelectedValue == "3")
            {
                if (!DataUtil.Misc.IsDouble(txtMax.Text))
                {
                    ErrMsg = "Max carry forward must be numeric.";
                    return;
                }
                if (Convert.ToDouble(txtMax.Text) < 0 || Convert.ToDouble(txtMax.Text) > 180)
                {
                    ErrMsg = "Max carry forward must between 0 and 180.";
                    return;
                }
            }

            if (!ValidateDataItem())
            {
                btnSave.Focus();
                return;
            }

            OpenDB();

            #region "Copy Admin, Detail, Prorate"

            // Each ticked copy runs for the selected year before the settings row is written.
            if (chkAdmin.Checked)
                _adpLeave.CopyLeaveAdministration(ddlYear.SelectedValue);
            if (chkDetail.Checked)
                _adpLeave.CopyLeaveDetailSetup(ddlYear.SelectedValue);
            if (chkSetup.Checked)
                _adpLeave.CopyLeaveProrateSetup(ddlYear.SelectedValue);
            #endregion

            DataTable dt = new DataTable();
            bool result;
            // This looks up an existing settings row for the selections, using the same argument
            // mapping as BindData. Whether a row exists then decides between update and insert
            // below. When both dropdowns are hidden, only the year-only lookup is used.
            if (ddlCompany.Visible == true || ddlScheme.Visible == true)
            {
                if (ddlCompany.SelectedValue != "" && ddlScheme.SelectedValue != "")
                    result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue.Trim(), ref dt, 1);
                else if (ddlCompany.SelectedValue == "" && ddlScheme.SelectedValue != "")
                    result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue.Trim(), ref dt, 2);
                else if (ddlCompany.SelectedValue != "" && ddlScheme.SelectedValue == "")
                    result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue.Trim(), ref dt, 4);
                else
                    result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", ddlYear.SelectedValue.Trim(), ref dt, 3);

                if (!result)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return;
                }
            }
            else
            {
                if (!_adpLeave.OpenTableLeaveSet(ref DbConn, ddlYear.SelectedValue.Trim(), ref dt, 3))
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return;
                }
            }

            // The cut-off value saved is the text of the visible control: the typed day or the
            // chosen query description.
            string sQuery = "";
            if (txtLvCutOffDay.Visible)
                sQuery = txtLvCutOffDay.Text.Trim();
            else if (ddlCutOff.Visible)
                sQuery = ddlCutOff.SelectedValue;

            if (dt.Rows.Count > 0)
            {
                // At the default enterprise level, the year-only update is used with 1 as the last
                // argument. At other levels, the company and scheme overload with 1 is used when
                // either dropdown is visible, and the year-only overload with 2 when neither is.
                if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
                {
                    result = _adpLeave.UpdateTableLeaveSet(ref DbConn, ddlYear.SelectedValue.Trim(),
                    DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
                    DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                    ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                    ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 1);
                }
                else
                {
                    if ( ddlCompany.Visible == true || ddlScheme.Visible == true)
                        result = _adpLeave.UpdateTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "", ddlYear.SelectedValue.Trim(),
                        DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
                        DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                        ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                        ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 1);
                    else
                        result = _adpLeave.UpdateTableLeaveSet(ref DbConn, ddlYear.SelectedValue.Trim(),
                        DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
                        DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                        ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                        ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 2);
                }
            }
            else
            {

            // Inserts follow the same level and visibility split as the updates, but 1 is passed
            // as the last argument in every branch.
            if (ELeaveSession.SetEntpLvl == "" || ELeaveSession.SetEntpLvl == "0")
            {
                result = _adpLeave.InsertTableLeaveSet(ref DbConn, ddlYear.SelectedValue.Trim(),
                    DateUtil.GetAdsDate(wdcStartDate.Value.ToString()), 
                    DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                    ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                    ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 1);
            }
            else
            {
                if (ddlCompany.Visible == true || ddlScheme.Visible == true)
                    result = _adpLeave.InsertTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "", ddlYear.SelectedValue.Trim(),
                        DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
                        DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                        ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                        ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 1);
                else
                    result = _adpLeave.InsertTableLeaveSet(ref DbConn, ddlYear.SelectedValue.Trim(),
                        DateUtil.GetAdsDate(wdcStartDate.Value.ToString()),
                        DateUtil.GetAdsDate(wdcEndDate.Value.ToString()),
                        ddlProSickLv.SelectedValue.Trim(), sQuery, ddlLvBFMethod.SelectedValue.Trim(),
                        ddlProrateEnt.SelectedValue.Trim(), ddlCurLv.SelectedValue.Trim(), "", ddlSatFull.SelectedValue.Trim(), 1);
            }

            }
            dt.Dispose();
            // A failed write stops the run before any employee is processed.
            if (!result)
            {
                ErrMsg = _adpLeave.ErrMsg + "#LvInitNewYear00304";
                return;
            }


            // A single log item is reused for every employee and code. Each write sets its type,
            // message, date, time and employee number again, while category, action, transaction
            // and IP stay as set here.
            MailLogAdapter adpMailLog = new MailLogAdapter();
            MailLogAdapter.Parameter ItemMailLog = new MailLogAdapter.Parameter();

            ItemMailLog.Query.Category = "eLeave";
            ItemMailLog.Query.TheAction = ddlYear.SelectedValue;
            ItemMailLog.Query.Trans = "Initialize NY";
            ItemMailLog.Query.IP = Request.ServerVariables["REMOTE_ADDR"].ToTrim();

            DataTable dtLeaveYear = new DataTable();
            DateTime startPeriod = new DateTime(), endPeriod = new DateTime();
            string sCompanyValue = "", sLvSchemeValue = "";

            // Last year is used for the promotion cut-off, the recalculation before
            // initialization, and the balances that InitializeNewYear reads.
            string lastYear = Convert.ToString(Convert.ToInt32(ddlYear.SelectedValue) - 1);

            // Employees are included only if they have no termination date or leave on or after 1
            // January of the selected year. The later AND joins always run, because this string is
            // never empty.
            string whereType = " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + ddlYear.SelectedValue + "-01-01') ";
            double dEntitlement = 0;

            // The input is a comma-separated list turned into an IN list. Example: A1,B2 becomes
            // IN ('A1','B2'). Spaces around commas are kept as part of the numbers.
            if (txtEmpNo.Text.Trim() != "")
                whereType = whereType + " AND EMP_NO IN ('" + txtEmpNo.Text.Trim().Replace("'", "''").Replace(",", "','") + "') ";

            if (trEmp.Visible)
            {
                // The SQL keeps anyone hired or changed in the chosen month. The loop later
                // narrows this to the effective hire date only.
                whereType = whereType + " AND (MONTH(HIRED_DATE) = " + ddlMonth.SelectedValue.ToInt() + " OR MONTH(CHANGE_DATE) = " + ddlMonth.SelectedValue.ToInt() + ") ";
            }

            if (ddlCompany.Visible)
            {
                if (ddlCompany.SelectedValue != "")
                {
                    whereType += whereType != "" ? " AND " : "";
                    whereType = whereType + ELeaveSession.EntpGrp1Field + "='" + ddlCompany.SelectedValue.Replace("'", "''") + "' ";
                }
            }
            if (ddlScheme.Visible)
            {
                if (ddlScheme.SelectedValue != "")
                {
                    whereType += whereType != "" ? " AND " : "";
                    whereType = whereType + ELeaveSession.EntpGrp2Field + "='" + ddlScheme.SelectedValue.Replace("'", "''") + "' ";
                }
            }

            // A defined query adds its subquery. Otherwise the user's accessible companies are
            // limited with an IN list built from AccessCompany.
            if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
            {
                whereType += whereType != "" ? " AND " : "";
                whereType += new QueryAdapter().GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
            }
            else if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
            {
                whereType += whereType != "" ? " AND " : "";
                whereType = whereType + " COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')";
            }

            if (whereType != "") whereType = " where " + whereType;
            // LVSCHM is the employee's EntpGrp2Field value unless LV_EMP_PROMOTE has rows for them
            // that are effective by 31 December of last year and pass the LEAVE_SCHEME test. In
            // that case it is the scheme of the latest such row.
            string sqlstmt = " SELECT EMP_NO,TERMINATION_DATE," + ELeaveSession.EntpGrp1Field + ",HIRED_DATE,CHANGE_DATE,OLD_LVSCHEME, " +
            " CASE " +
            " WHEN (SELECT COUNT(*) FROM LV_EMP_PROMOTE WHERE LV_EMP_PROMOTE.EMPCODE = EMPLOYEE.EMP_NO " +
                                            " AND LV_EMP_PROMOTE.EFFECTIVE_DATE <= '" + lastYear + "-12-31' " +
                                            " and (LV_EMP_PROMOTE.LEAVE_SCHEME <> null OR LV_EMP_PROMOTE.LEAVE_SCHEME <> '' )) = 0 " +
            " THEN " +
            " EMPLOYEE." + ELeaveSession.EntpGrp2Field + " " +
            " ELSE (SELECT TOP 1 LEAVE_SCHEME FROM LV_EMP_PROMOTE WHERE LV_EMP_PROMOTE.EMPCODE = EMPLOYEE.EMP_NO" +
                                                            " AND LV_EMP_PROMOTE.EFFECTIVE_DATE <= '" + lastYear + "-12-31' " +
                                                            " and (LV_EMP_PROMOTE.LEAVE_SCHEME <> null OR LV_EMP_PROMOTE.LEAVE_SCHEME <> '' ) " +
            "ORDER BY LV_EMP_PROMOTE.EFFECTIVE_DATE DESC " +
            " ) " +
            " END as LVSCHM ";
            // Sorting by company and then LVSCHM groups employees who share a leaveset. That lets
            // the loop reuse one lookup until the group changes.
            sqlstmt += " FROM EMPLOYEE " +
                       whereType + " ORDER BY " + ELeaveSession.EntpGrp1Field + ",LVSCHM ";

            result = DbConn.FillTable(sqlstmt, false, ref dtLeaveYear);
            if (!result)
            {
                ErrMsg = _adpLeave.ErrMsg + "#LvInitNewYear00342";
                CloseDB();
                return;
            }

            // Each employee's leave codes are processed in turn. Failures are logged to the mail
            // log and the loop continues; only a birth-date query failure or a code-lookup failure
            // stops the run.
            foreach (DataRow dr in dtLeaveYear.Rows)
            {
                bool Err = false;

                // HIRED_DATE is replaced by a parseable CHANGE_DATE in every case except
                // UseEffAnnu "2" with a non-empty OLD_LVSCHEME. The resulting date drives the
                // month filter, the anniversary period and the carry-forward rules.
                DateTime HiredDate = Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim());
                if (ELeaveSession.UseEffAnnu != "2" || ELeaveSession.UseEffAnnu == "1" || (ELeaveSession.UseEffAnnu == "2" && string.IsNullOrEmpty(dr["OLD_LVSCHEME"].ToString()) || ELeaveSession.UseEffAnnu == "3"))
                    if (DataUtil.Misc.IsDateTime(dr["CHANGE_DATE"].ToString()))
                        HiredDate = dr["CHANGE_DATE"].ToDateTime();
                // This drops rows that matched the SQL only through the other date column, keeping
                // those whose effective hire month equals the chosen month.
                if (trEmp.Visible)
                {
                    if (HiredDate.Month != ddlMonth.SelectedValue.ToInt())
                    {
                        continue;
                    }
                }


                // Prorate methods A, B and Z give each employee an anniversary period in the
                // selected year. All other methods use the leaveset dates shared by the company
                // and scheme group.
                if (ddlProrateEnt.SelectedValue == "A" || ddlProrateEnt.SelectedValue == "B" || ddlProrateEnt.SelectedValue == "Z")
                {
                    sCompanyValue = dr[ELeaveSession.EntpGrp1Field].ToString().Trim();
                    sLvSchemeValue = dr["LVSCHM"].ToString().Trim();

                    // Example: hired 29 Feb 2020 with 2025 selected. February 2025 has 28 days, so
                    // the period starts 2025-02-28 and ends 2026-02-27.
                    startPeriod = new DateTime(Convert.ToInt32(ddlYear.SelectedValue), HiredDate.Month, Math.Min(HiredDate.Day, DateTime.DaysInMonth(Convert.ToInt32(ddlYear.SelectedValue), HiredDate.Month)));
                    endPeriod = startPeriod.AddYears(1).AddDays(-1);
                }
                else
                {
                    // The leaveset is fetched again only when the company or scheme changes from
                    // the previous employee, or when the cache was cleared after an error.
                    if (sCompanyValue == "" && sLvSchemeValue == "" ||
                         sCompanyValue != dr[ELeaveSession.EntpGrp1Field].ToString().Trim() || sLvSchemeValue != dr["LVSCHM"].ToString().Trim())
                    {

                        sCompanyValue = dr[ELeaveSession.EntpGrp1Field].ToString().Trim();
                        sLvSchemeValue = dr["LVSCHM"].ToString().Trim();

                        dt = new DataTable();
                        result = false;

                        if (!_adpLeave.GetDRLeaveSet(ref DbConn, ref dt, sLvSchemeValue, sCompanyValue, "ANNU", ddlYear.SelectedValue, ref result))
                        {
                            Err = true;
                        }
                        if (dt.Rows.Count > 0)
                        {
                            try
                            {
                                startPeriod = Convert.ToDateTime(dt.Rows[0]["START_DATE"].ToString().Trim());
                                endPeriod = Convert.ToDateTime(dt.Rows[0]["END_DATE"].ToString().Trim());
                            }
                            catch
                            {
                                Err = true;
                            }
                        }
                        else
                        {
                            Err = true;
                        }

                        dt.Dispose();

                        // Clearing the cached group makes the next employee fetch the leaveset
                        // again. This employee is logged as failed and skipped.
                        if (Err)
                        {
                            sCompanyValue = "";
                            sLvSchemeValue = "";

                            ItemMailLog.Query.CType = "Failed";
                            ItemMailLog.Query.TheDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                            ItemMailLog.Query.TheTime = System.DateTime.Now.ToShortTimeString();
                            ItemMailLog.Query.EmpNo = dr["EMP_NO"].ToString().Trim();
                            ItemMailLog.Query.ErrorMsg = "Error when retrieving leaveset data. Please set Leave Administration for new year. " + _adpLeave.ErrMsg;
                            adpMailLog.Insert(ref DbConn, ItemMailLog);
                            continue;
                        }
                    }
                }

                #region Get Period

                // Finds the latest promotion effective date between HiredDate and the day before
                // the period starts. When there is none, or it does not parse, effPrev stays
                // HiredDate.
                PromoteAdapter adpPromote = new PromoteAdapter();
                PromoteItem item = new PromoteItem();
                DataTable dtLeaveScheme = new DataTable();
                item.EmpNo = dr["EMP_NO"].ToString().Trim();
                item.leEffectiveDate = startPeriod.AddDays(-1).ToString("yyyy-MM-dd");
                item.geEffectiveDate = HiredDate.ToString("yyyy-MM-dd");  // For promote
                item.ViewTable = "EFFECTIVE_DATE";
                item.OrderBy = "EFFECTIVE_DATE DESC";


                if (!adpPromote.Open(ref DbConn, item, ref dtLeaveScheme)) Err = true;

                DateTime effPrev = HiredDate;
                if (dtLeaveScheme.Rows.Count > 0)
                {
                    if (DataUtil.Misc.IsDateTime(dtLeaveScheme.Rows[0]["EFFECTIVE_DATE"].ToString().Trim()))
                    {
                        effPrev = Convert.ToDateTime(dtLeaveScheme.Rows[0]["EFFECTIVE_DATE"].ToString().Trim());
                    }
                }
                dtLeaveScheme.Dispose();

                #endregion Get Period

                #region Get Birth Date

                DataTable dtDateBirth = new DataTable();

                // The newest child's birth date comes first, and the maternity rule below reads
                // only that first row.
                sqlstmt = "SELECT BIRTH_DATE FROM FAMILY WHERE EMP_CODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND RELATIONSHIP IN ('SON','DAUGHTER') ORDER BY BIRTH_DATE DESC  ";

                result = DbConn.OpenTable(sqlstmt, ref dtDateBirth);

                // A failure here ends the whole run, not just this employee. Employees processed
                // before it keep their changes.
                if (!result)
                {
                    ErrMsg = _adpLeave.ErrMsg + "#LvInitNewYear00735";
                    CloseDB();
                    return;
                }

                #endregion Get Birth Date

                #region Get Leave Code

                DataTable dtLeaveCode = new DataTable();
                int rec = 0;

                // Codes are read for the employee's company and scheme group as last set by the
                // leaveset step.
                LeaveClass lc = new LeaveClass();
                lc.Company = sCompanyValue;
                lc.LeaveScheme = sLvSchemeValue;
                lc.Field = "CODE,METHOD,LEAVE_IND,LEAVE_TYPE";

                if (!_adpLeave.GetDRCode(ref DbConn, ref dtLeaveCode, lc, ref rec)) return;

                #endregion Get Leave Code

                #region Process Balance

                if (dtLeaveCode.Rows.Count > 0)
                {
                    foreach (DataRow Code in dtLeaveCode.Rows)
                    {
                        #region Get Entitlement Setup

                        // Only codes with LEAVE_IND "1" or "3", or the code ANNU, are initialized.
                        if (Code["LEAVE_IND"].ToTrim() == "1" || Code["LEAVE_IND"].ToTrim() == "3" || Code["CODE"].ToTrim() == "ANNU")
                        {
                            double dMaxAllocBf = 0;
                            double dCurYrBf = 0;

                            // The service length from effPrev to the day before the period starts
                            // is passed to GetDRAllocate to pick the allocation row for this code.
                            double diffDaysfromStartToEnd = DateUtil.GetDateDiff(effPrev, startPeriod.AddDays(-1));
                            DataTable dtAllocate = new DataTable();
                            result = false;

                            // BF, ENTILEMENT and CURYR_BF become the cap, the entitlement and the
                            // current-year B/F passed to InitializeNewYear. Missing or non-numeric
                            // values count as 0, and an empty result marks the employee as failed.
                            if (!_adpLeave.GetDRAllocate(ref DbConn, ref dtAllocate, sLvSchemeValue, sCompanyValue, Code["CODE"].ToTrim(), diffDaysfromStartToEnd, ref result)) Err = true;

                            if (dtAllocate.Rows.Count > 0)
                            {
                                try
                                {
                                    dMaxAllocBf = DataUtil.Misc.IsDouble(dtAllocate.Rows[0]["BF"].ToString()) ? Convert.ToDouble(dtAllocate.Rows[0]["BF"].ToString().Trim()) : 0;
                                    dEntitlement = DataUtil.Misc.IsDouble(dtAllocate.Rows[0]["ENTILEMENT"].ToString()) ? Convert.ToDouble(dtAllocate.Rows[0]["ENTILEMENT"].ToString().Trim()) : 0;
                                    dCurYrBf = DataUtil.Misc.IsDouble(dtAllocate.Rows[0]["CURYR_BF"].ToString()) ? Convert.ToDouble(dtAllocate.Rows[0]["CURYR_BF"].ToString().Trim()) : 0;
                                }
                                catch
                                {
                                    Err = true;
                                }
                            }
                            else
                            {
                                Err = true;
                            }
                            dtAllocate.Dispose();

                            #endregion Get Entitlement Setup

                            #region Check Add_On

                            // For MATE codes, the expiry is cut back to the newest child's first
                            // birthday when that day falls inside the period. Example: period
                            // 2025-01-01 to 2025-12-31 and birth 2024-06-10 give an expiry of
                            // 2025-06-10.
                            DateTime codeEndPeriod = endPeriod;
                            if (Code["LEAVE_TYPE"].ToTrim() == "MATE")
                            {
                                if (dtDateBirth.Rows.Count > 0)
                                {
                                    DateTime ChildDate = (dtDateBirth.Rows[0]["BIRTH_DATE"]).ToDateTime().AddYears(1);
                                    if (ChildDate < codeEndPeriod && ChildDate > startPeriod)
                                        codeEndPeriod = ChildDate;
                                }
                            }

                            #endregion Check Add_On

                            // Employees who left before the period start are skipped for every
                            // code and get no log entry.
                            if (dr["TERMINATION_DATE"].ToString() == "" ||
                                (DataUtil.Misc.IsDateTime(dr["TERMINATION_DATE"].ToString()) &&
                                Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) >= startPeriod))
                            {
                                #region Remove Initialization

                                // Removes the start year's entries of types "2", "3" and "4" for
                                // this code, the same type values InitializeNewYear writes.
                                if (!_adpLeave.DeleteTableEmpLieu(ref DbConn, startPeriod.Year.ToTrim(), dr["EMP_NO"].ToString().Trim(), Code["CODE"].ToTrim(), "2", 3)) Err = true;
                                if (!_adpLeave.DeleteTableEmpLieu(ref DbConn, startPeriod.Year.ToTrim(), dr["EMP_NO"].ToString().Trim(), Code["CODE"].ToTrim(), "3", 3)) Err = true;
                                if (!_adpLeave.DeleteTableEmpLieu(ref DbConn, startPeriod.Year.ToTrim(), dr["EMP_NO"].ToString().Trim(), Code["CODE"].ToTrim(), "4", 3)) Err = true;

                                #endregion Remove Initialization

                                #region Recalculate Balance

                                // Last year is recalculated before InitializeNewYear reads last
                                // year's month-12 EMP_LVTX balance. The new year is recalculated
                                // after the adjustments are written.
                                if (!_adpLeave.LeaveRecalculation(ref DbConn, dr["EMP_NO"].ToString().Trim(), Code["CODE"].ToTrim(), lastYear, null)) Err = true;

                                double balCf;
                                if (!InitializeNewYear(ref DbConn, dr["EMP_NO"].ToString().Trim(), Code, dMaxAllocBf, dCurYrBf, dEntitlement, startPeriod, codeEndPeriod, HiredDate, out balCf)) Err = true;

                                if (!_adpLeave.LeaveRecalculation(ref DbConn, dr["EMP_NO"].ToString().Trim(), Code["CODE"].ToTrim(), ddlYear.SelectedValue, null)) Err = true;

                                // Err is declared once per employee. Once any step fails, that
                                // code and every later code for the same employee are logged as
                                // failed.
                                if (Err)
                                {
                                    ItemMailLog.Query.CType = "Failed";
                                    ItemMailLog.Query.ErrorMsg = "Error when calculation for initialization. " + _adpLeave.ErrMsg;
                                }
                                else
                                {
                                    ItemMailLog.Query.CType = "Success";
                                    ItemMailLog.Query.ErrorMsg = "C/F : " + balCf.ToTrim();
                                }
                                ItemMailLog.Query.TheDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                                ItemMailLog.Query.TheTime = System.DateTime.Now.ToShortTimeString();
                                ItemMailLog.Query.EmpNo = dr["EMP_NO"].ToString().Trim();
                                adpMailLog.Insert(ref DbConn, ItemMailLog);

                                #endregion Recalculate Balance
                            }
                        }
                    } //end foreach leaveType
                } //end if leaveType count > 0

                #endregion Process Balance
            } // end foreach leave year
            dtLeaveYear.Dispose();
            CloseDB();

            // The current URL is encoded for a JavaScript string before it goes into the
            // alert-and-reload script.
            string strScript = "<script type='text/javascript'>window.alert('Done');window.location.href='" + HttpUtility.JavaScriptStringEncode(Request.RawUrl) + "';</script>";
            Response.Write(strScript);
        }

        protected void btnCopy_Click(object sender, EventArgs e)
        {
            // Without hidden values, the period defaults to 1 January to 31 December of the
            // selected year.
            DateTime dt1 = new DateTime(ddlYear.SelectedValue.ToInt(), 1, 1);
            DateTime dt2 = new DateTime(ddlYear.SelectedValue.ToInt(), 12, 31);

            // The previous year's dates move forward one year. Example: hidden 2024-04-01 becomes
            // 2025-04-01 in the start date.
            if (DataUtil.Misc.IsDateTime(hidDate1.Value))
            {
                dt1 = Convert.ToDateTime(hidDate1.Value);
                dt1 = dt1.AddYears(1);
            }
            if (DataUtil.Misc.IsDateTime(hidDate2.Value))
            {
                dt2 = Convert.ToDateTime(hidDate2.Value);
                dt2 = dt2.AddYears(1);
            }

            wdcStartDate.Value = dt1;
            wdcEndDate.Value = dt2;

            ddlProrateEnt.SelectedValue = hidProrateEnt.Value;
            ddlCurLv.SelectedValue = hidCurLv.Value;
            if (txtLvCutOffDay.Visible)
                txtLvCutOffDay.Text = hidLvCutOffDay.Value;
            else if (ddlCutOff.Visible)
            {
                try
                {
                    ddlCutOff.SelectedValue = hidLvCutOffDay.Value;
                }
                catch
                {
                    ddlCutOff.SelectedValue = "";
                }
            }
            ddlSatFull.SelectedValue = hidSatFull.Value;
            ddlLvBFMethod.SelectedValue = hidLvBFMethod.Value;

            // If the stored sick-leave value is not in the current list, "N" is used, since it
            // exists in both value sets built by BindDdlProSickLv.
            try
            {
                ddlProSickLv.SelectedValue = hidProSickLv.Value;
            }
            catch
            {
                ddlProSickLv.SelectedValue = "N";
            }
        }

        /// <summary>
        /// Works out one employee's carry-forward for one code from last year's December balance
        /// and returns it in dCf. It also posts up to three entries to the adjustments and the
        /// yearly entitlement: carry-forward, negative initialization, and forfeiture. It returns
        /// false with ErrMsg set as soon as a read or write fails; entries written before the
        /// failure stay.
        /// </summary>
        protected bool InitializeNewYear(ref DbConnect dbConn, string sEmpNo, DataRow code, double dMaxAllocBf, double dCurYrBf, double dEntitlement, DateTime dtStartPeriod, DateTime dEndPeriod, DateTime hiredDate, out double dCf)
        {
            dCf = 0;
            double dForfeitInitial = 0;
            double dCurInitAdjust = 0;
            string sLastYear = Convert.ToString(Convert.ToInt32(ddlYear.SelectedValue) - 1);
            double lastAllow = 0;
            double lastTake = 0;

            DataTable dt = new DataTable();
            // The month-12 row for last year gives TXBALANCE as the starting carry-forward, TXTAKE
            // as leave taken, and BF from EMPENT. With no row, all three stay 0 and nothing is
            // posted.
            string sqlstmt = @"SELECT EMP_LVTX.TXBALANCE,EMP_LVTX.TXTAKE,EMPENT.BF,EMPENT.BF"
 + @" FROM EMP_LVTX" +
" LEFT JOIN EMPENT ON EMPENT.EMPCODE=EMP_LVTX.EMPCODE" +
    " AND  EMPENT.LEAVE_CODE = EMP_LVTX.LEAVE_CODE AND EMPENT.FIN_PERIOD = EMP_LVTX.FIN_PERIOD " +
    " WHERE EMP_LVTX.EMPCODE = '" + sEmpNo + "'" +
    " AND EMP_LVTX.LEAVE_CODE='" + code["CODE"].ToTrim() + "'" +
    " AND EMP_LVTX.YEAR='" + sLastYear + "' AND EMP_LVTX.MONTH='12' ";
            bool result = dbConn.OpenTable(sqlstmt, ref dt);
            if (!result)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    if (DataUtil.Misc.IsDouble(dt.Rows[0]["TXBALANCE"]))
                        dCf = Convert.ToDouble(dt.Rows[0]["TXBALANCE"].ToString().Trim());

                    if (DataUtil.Misc.IsDouble(dt.Rows[0]["TXTAKE"]))
                        lastTake = Convert.ToDouble(dt.Rows[0]["TXTAKE"].ToString().Trim());

                    if (DataUtil.Misc.IsDouble(dt.Rows[0]["BF"]))
                        lastAllow = Convert.ToDouble(dt.Rows[0]["BF"].ToString().Trim());
                }
                dt.Dispose();

                // LEAVE_IND "1" codes never carry a balance. When last year's balance is non-zero
                // and leave was taken, the amount taken is posted back as a negative
                // initialization. Example: balance 3 with take 2 gives an adjustment of -2.
                if (code["LEAVE_IND"].ToTrim() == "1")
                {
                    if (dCf != 0 && lastTake > 0)
                    {
                        dCurInitAdjust = -1.0 * lastTake;
                        dCf = 0;
                    }
                    else dCf = 0;
                }
                else
                {
                    // Employees whose effective hire date is on or after the period start begin
                    // with nothing carried forward.
                    if (hiredDate >= dtStartPeriod)
                    {
                        dCf = 0; //annual leave initial is always 0
                        dForfeitInitial = 0;
                    }
                    else if (dCf < 0)
                    {
                        // A negative balance is not carried as B/F. It becomes a negative
                        // initialization instead, and no forfeiture is posted.
                        dCurInitAdjust = dCf;
                        dCf = 0;
                        dForfeitInitial = 0;
                    }
                    else
                    {
                        // Positive balances are capped by ddlMethod. The amount cut off is stored
                        // as a negative forfeiture. Any value not handled below carries the full
                        // balance.
                        switch (ddlMethod.SelectedValue)
                        {
                            // Example: balance 10, last BF 8, taken 3. The carry becomes 10 - (8 -
                            // 3) = 5 and the forfeiture is -5. Nothing changes when BF does not
                            // exceed the amount taken.
                            case "2":
                                if (lastAllow > lastTake)
                                {
                                    dForfeitInitial = dCf;
                                    dCf = dCf - (lastAllow - lastTake);
                                    dForfeitInitial = -1.0 * (dForfeitInitial - dCf);
                                }
                                break;
                            // Example: maximum 5 and balance 12. The carry becomes 5 and the
                            // forfeiture is -7.
                            case "3":
                                if (Convert.ToDouble(txtMax.Text) < dCf)
                                {
                                    dForfeitInitial = Math.Round(dCf - Convert.ToDouble(txtMax.Text), 2);
                                    dForfeitInitial = -1.0 * dForfeitInitial;
                                    dCf = Convert.ToDouble(txtMax.Text);
                                }
                                break;
                            // The carry is capped at the allocation's BF value. Example: cap 6 and
                            // balance 10 give a carry of 6 and a forfeiture of -4.
                            case "4":
                                if (dMaxAllocBf < dCf)
                                {
                                    dForfeitInitial = -1.0 * (dCf - dMaxAllocBf);
                                    dCf = dMaxAllocBf;
                                }
                                break;
                            // Everything is forfeited. Example: balance 10 gives a carry of 0 and
                            // a forfeiture of -10.
                            case "5":
                                dForfeitInitial = -1.0 * dCf;
                                dCf = 0;
                                break;
                            // The cap is BF percent of the entitlement. Example: 50 percent of 14
                            // gives a cap of 7, so a balance of 10 carries 7 and forfeits -3.
                            case "6":
                                double calc1 = Math.Round(dMaxAllocBf / 100 * dEntitlement, 2);
                                if (calc1 < dCf)
                                {
                                    dForfeitInitial = -1.0 * (dCf - calc1);
                                    dCf = calc1;
                                }
                                break;
                            // Uses the same cap as method "4": the allocation's BF value.
                            case "7":
                                if (dMaxAllocBf < dCf)
                                {
                                    dForfeitInitial = -1.0 * (dCf - dMaxAllocBf);
                                    dCf = dMaxAllocBf;
                                }
                                break;
                            // cur_bal is the balance left after removing last year's BF, and
                            // nothing happens unless the balance exceeds the cap. The forfeiture
                            // is computed as a positive amount and negated at the end. When it
                            // stays 0, negating it gives -0, which is not below zero, so no
                            // forfeiture entry is posted.
                            case "8":
                                double cur_bal = 0;
                                cur_bal = dCf - lastAllow;

                                if (dCf > dMaxAllocBf)
                                {
                                    // Example: balance 3, last BF 5, cap 2. cur_bal is -2, so the
                                    // carry becomes -2 and the forfeiture 5. That carry is later
                                    // posted as a type "3" entry.
                                    if (cur_bal <= 0)
                                    {
                                        if (dCf > cur_bal)
                                        {
                                            dForfeitInitial = dCf - cur_bal;
                                            dCf = cur_bal;
                                        }
                                    }
                                    else
                                    {
                                        // Example: balance 10, last BF 4, cap 5. cur_bal 6 exceeds
                                        // the cap, so the carry becomes 5 + 4 = 9 with forfeiture
                                        // 1. A negative last BF caps the carry at 5 instead.
                                        if (cur_bal > dMaxAllocBf)
                                        {
                                            if (lastAllow < 0)
                                            {
                                                dForfeitInitial = dCf - dMaxAllocBf;
                                                dCf = dMaxAllocBf;
                                            }
                                            else
                                            {
                                                dForfeitInitial = dCf - (dMaxAllocBf + lastAllow);
                                                dCf = dMaxAllocBf + lastAllow;
                                            }
                                        }
                                        else
                                        {
                                            if (lastAllow < 0)
                                            {
                                                dForfeitInitial = dCf - dMaxAllocBf;
                                                dCf = dMaxAllocBf;
                                            }
                                            else
                                            {
                                                dForfeitInitial = dCf - (cur_bal + lastAllow);
                                                dCf = cur_bal + lastAllow;
                                            }
                                        }
                                        // The result is also capped at CURYR_BF. Example: a carry
                                        // of 9 with CURYR_BF 8 becomes 8, and the forfeiture is
                                        // then set to 1, the amount removed by this last cap.
                                        if (dCf > dCurYrBf)
                                        {
                                            dForfeitInitial = dCf - dCurYrBf;
                                            dCf = dCurYrBf;
                                        }
                                    }
                                }
                                dForfeitInitial = -1.0 * dForfeitInitial;
                                break;
                            // The carry is BF percent of the balance. Example: 50 percent of 10
                            // gives a carry of 5 and a forfeiture of -5.
                            case "9":
                                double calc = Math.Round(dMaxAllocBf / 100 * dCf, 2);
                                if (calc < dCf)
                                {
                                    dForfeitInitial = -1.0 * (dCf - calc);
                                    dCf = calc;
                                }
                                break;
                        }
                    }
                }

                // A single adjustment item is shared by the three postings. Employee, code,
                // approval and remarks are set once, and each posting sets its own type, dates and
                // amount.
                AdjustmentAdapter AdjAdapter = new AdjustmentAdapter();
                AdjustmentItem itemAdj = new AdjustmentItem();
                //Insert c/f or  bf
                itemAdj.EmpNo = sEmpNo;
                itemAdj.LeaveCode = code["CODE"].ToTrim();
                itemAdj.LvDay = 0;
                itemAdj.LvHour = 0;
                itemAdj.Approval = "Y";
                itemAdj.Remarks = "System Initialize New Year";

                // A non-zero carry is posted on the new period's dates, as type "2" when positive
                // and "3" when negative. A zero carry posts nothing.
                if (dCf > 0 || dCf < 0)
                {
                    itemAdj.Type = dCf > 0 ? "2" : "3";
                    itemAdj.LeaveDate = dtStartPeriod;
                    itemAdj.ExpiredDate = dEndPeriod;
                    // METHOD "H" codes store the amount in LvHour and other codes in LvDay. The
                    // other field keeps its 0 default, and because the code does not change
                    // between postings, the same field is used each time.
                    if (code["METHOD"].ToTrim() == "H") itemAdj.LvHour = Math.Round(dCf, 2);
                    else itemAdj.LvDay = Math.Round(dCf, 2);
                    itemAdj.Balance = Math.Round(dCf, 2);

                    if (!AdjAdapter.InsertAdjustmentItem(ref dbConn, false, itemAdj))
                    {
                        ErrMsg = AdjAdapter.ErrMsg;
                        return false;
                    }

                    // The selected year's yearly entitlement row is updated when it exists and
                    // inserted otherwise, taking a positive carry as BF and a negative one as
                    // Current.
                    YearlyEntitleAdapter yrEntAdapter = new YearlyEntitleAdapter();
                    YearlyEntitleItem yrEntItem = new YearlyEntitleItem();
                    DataTable dtYrEnt = new DataTable();
                    yrEntItem.EmpNo = sEmpNo;
                    yrEntItem.Year = ddlYear.SelectedValue;
                    yrEntItem.LeaveCode = code["CODE"].ToTrim();

                    if (!yrEntAdapter.Open(ref dbConn, yrEntItem, ref dtYrEnt))
                    {
                        ErrMsg = yrEntAdapter.ErrMsg;
                        return false;
                    }

                    if (dtYrEnt.Rows.Count > 0)
                    {
                        DataRow drEmp = dtYrEnt.Rows[0];
                        string Id = drEmp["ID"].ToString().Trim();

                        yrEntItem = new YearlyEntitleItem();
                        // The update uses a fresh item holding only the ID and the one changed
                        // value.
                        if (dCf > 0) yrEntItem.BF = dCf.ToTrim();
                        else if (dCf < 0) yrEntItem.Current = dCf.ToTrim();
                        yrEntItem.ID = Id;

                        if (!yrEntAdapter.Update(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }
                    else
                    {
                        if (dCf > 0) yrEntItem.BF = dCf.ToTrim();
                        else if (dCf < 0) yrEntItem.Current = dCf.ToTrim();

                        if (!yrEntAdapter.Insert(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }

                    dtYrEnt.Dispose();
                }

                //Insert Initialization
                if (dCurInitAdjust < 0)
                {
                    // This adjustment carries the new period's dates, but it is booked to last
                    // year's yearly entitlement row in its Current column.
                    itemAdj.Type = "3";
                    itemAdj.LeaveDate = dtStartPeriod;
                    itemAdj.ExpiredDate = dEndPeriod;
                    if (code["METHOD"].ToTrim() == "H") itemAdj.LvHour = Math.Round(dCurInitAdjust, 2);
                    else itemAdj.LvDay = Math.Round(dCurInitAdjust, 2);
                    itemAdj.Balance = Math.Round(dCurInitAdjust, 2);

                    if (!AdjAdapter.InsertAdjustmentItem(ref dbConn, false, itemAdj))
                    {
                        ErrMsg = AdjAdapter.ErrMsg;
                        return false;
                    }

                    YearlyEntitleAdapter yrEntAdapter = new YearlyEntitleAdapter();
                    YearlyEntitleItem yrEntItem = new YearlyEntitleItem();
                    DataTable dtYrEnt = new DataTable();
                    yrEntItem.EmpNo = sEmpNo;
                    yrEntItem.Year = sLastYear;
                    yrEntItem.LeaveCode = code["CODE"].ToTrim();

                    if (!yrEntAdapter.Open(ref dbConn, yrEntItem, ref dtYrEnt))
                    {
                        ErrMsg = yrEntAdapter.ErrMsg;
                        return false;
                    }

                    if (dtYrEnt.Rows.Count > 0)
                    {
                        DataRow drEmp = dtYrEnt.Rows[0];
                        string Id = drEmp["ID"].ToString().Trim();

                        yrEntItem = new YearlyEntitleItem();
                        yrEntItem.Current = dCurInitAdjust.ToTrim();
                        yrEntItem.ID = Id;

                        if (!yrEntAdapter.Update(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }
                    else
                    {
                        yrEntItem.Current = dCurInitAdjust.ToTrim();

                        if (!yrEntAdapter.Insert(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }

                    dtYrEnt.Dispose();
                }

                //Insert Forfeiture
                if (dForfeitInitial < 0)
                {
                    // The forfeiture is dated one year back, in last year's period, and recorded
                    // as ForfeitInit on last year's yearly entitlement row.
                    itemAdj.Type = "4";
                    itemAdj.LeaveDate = dtStartPeriod.AddYears(-1); //last year
                    itemAdj.ExpiredDate = dEndPeriod.AddYears(-1); //last year
                    if (code["METHOD"].ToTrim() == "H") itemAdj.LvHour = Math.Round(dForfeitInitial, 2);
                    else itemAdj.LvDay = Math.Round(dForfeitInitial, 2);
                    itemAdj.Balance = Math.Round(dForfeitInitial, 2);

                    if (!AdjAdapter.InsertAdjustmentItem(ref dbConn, false, itemAdj))
                    {
                        ErrMsg = AdjAdapter.ErrMsg;
                        return false;
                    }

                    YearlyEntitleAdapter yrEntAdapter = new YearlyEntitleAdapter();
                    YearlyEntitleItem yrEntItem = new YearlyEntitleItem();
                    DataTable dtYrEnt = new DataTable();
                    yrEntItem.EmpNo = sEmpNo;
                    yrEntItem.Year = sLastYear;
                    yrEntItem.LeaveCode = code["CODE"].ToTrim();

                    if (!yrEntAdapter.Open(ref dbConn, yrEntItem, ref dtYrEnt))
                    {
                        ErrMsg = yrEntAdapter.ErrMsg;
                        return false;
                    }

                    if (dtYrEnt.Rows.Count > 0)
                    {
                        DataRow drEmp = dtYrEnt.Rows[0];
                        string Id = drEmp["ID"].ToString().Trim();

                        yrEntItem = new YearlyEntitleItem();
                        yrEntItem.ForfeitInit = dForfeitInitial.ToTrim();
                        yrEntItem.ID = Id;

                        if (!yrEntAdapter.Update(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }
                    else
                    {
                        yrEntItem.ForfeitInit = dForfeitInitial.ToTrim();

                        if (!yrEntAdapter.Insert(ref dbConn, yrEntItem))
                        {
                            ErrMsg = yrEntAdapter.ErrMsg;
                            return false;
                        }
                    }

                    dtYrEnt.Dispose();
                }

                return true;
            }
        }

        /// <summary>
        /// Fills the hidden fields from the previous year's leaveset row, using the same argument
        /// mapping as BindData. When the lookup fails or finds no row, the hidden fields keep
        /// whatever they held before.
        /// </summary>
        private void SetHiddenValue()
        {
            // The year list holds only numeric periods, so subtracting one is safe to parse here.
            // Example: 2025 gives 2024.
            string sQuery = Convert.ToString(Convert.ToInt32(ddlYear.SelectedValue.Trim()) - 1);
            DataTable dt = new DataTable();
            bool result;
            if (ddlCompany.SelectedValue == "" && ddlScheme.SelectedValue == "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, sQuery, ref dt, 3);
            else if (ddlCompany.SelectedValue != "" && ddlScheme.SelectedValue == "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", sQuery, ref dt, 4);
            else if (ddlCompany.SelectedValue == "" && ddlScheme.SelectedValue != "")
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", sQuery, ref dt, 2);
            else
                result = _adpLeave.OpenTableLeaveSet(ref DbConn, ddlCompany.SelectedValue, ddlScheme.SelectedValue, "ANNU", sQuery, ref dt, 1);

            if (!result)
                return;

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                hidDate1.Value = dr["START_DATE"].ToString().Trim();
                hidDate2.Value = dr["END_DATE"].ToString().Trim();
                hidProrateEnt.Value = dr["PRORATE_METHOD"].ToString().Trim();
                hidCurLv.Value = dr["CURRENT_METHOD"].ToString().Trim();
                hidSatFull.Value = dr["ALTERNATE"].ToString().Trim();
                hidLvBFMethod.Value = dr["LEAVE_ENTITLEMENT"].ToString().Trim();
                hidProSickLv.Value = dr["METHOD_C_A"].ToString().Trim();

                try
                {
                    // Like BindData, this reads CUT_OFF_DATE or CUT_OFF_QUERY depending on which
                    // cut-off control is visible.
                    if (txtLvCutOffDay.Visible)
                        hidLvCutOffDay.Value = dr["CUT_OFF_DATE"].ToString().Trim();
                    else if (ddlCutOff.Visible)
                        hidLvCutOffDay.Value = dr["CUT_OFF_QUERY"].ToString().Trim();
                }
                catch
                {
                    hidLvCutOffDay.Value = "";
                }
            }
        }

    }
}
