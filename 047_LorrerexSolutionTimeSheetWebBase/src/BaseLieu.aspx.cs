/*
 * Shows one timesheet's overtime and public-holiday hours beside a lieu-hours box and lets the
 * user move hours into lieu. The Layout rows decide which categories appear. Page_Load rebuilds
 * the input table on every request so btnSave_Click can find the posted text boxes. BindData fills
 * the boxes only on the first load. GetEditable then enables or disables the checkbox and Save
 * button from role, self-edit settings, approval status and lock date. On save, each category is
 * checked against its stored value and against the original total, sent to LieuManager as
 * "Pending", and the page is rebound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Handlers;
using System.Data;
using System.Web.Configuration;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    /// <summary>
    /// GetCustomTextBox is virtual, so a derived page can supply its own text box type, as long as
    /// it returns a BaseCustomTextBox with the given ID.
    /// </summary>
    public class BaseLieu : BasePage
    {
        #region Controls
        protected Button btnSave;
        protected CheckBox chkConvert;
        protected HiddenField hidStatus;
        protected Label lblDate;
        protected Label lblEmpNo;
        protected Label lblMessage;
        protected Table tbLieu;
        #endregion

        #region Protecteds
        /// <summary>
        /// GenerateTable must run before BindData, because BindData looks up the text boxes in
        /// tbLieu.Rows[0]. GetEditable runs on postbacks too, so the enabled state always reflects
        /// the current role and status.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            GenerateTable();

            if (!IsPostBack)
                BindData();

            GetEditable();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(RequestKeys["id"]))
                return;

            // The button's Enabled flag was set by GetEditable during this same Page_Load, so a
            // postback while editing is blocked saves nothing.
            if (!btnSave.Enabled)
                return;

            int timeSheetId = RequestKeys["id"].ToInt();

            TableRow tr = tbLieu.Rows[0];
            // The read-only OtHrs box holds the total that BindTableFields computed. It is the
            // fixed target the entered values must add up to.
            double oThrs = ((TextBox)(BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", "OtHrs"))).Text.ToDouble();
            double totalOT = 0;
            double lieuHours = ((TextBox)(BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", "Lieu"))).Text.ToDouble();
            LieuItem item = new LieuItem() { 
                Ot = new List<KeyValuePair<string, double>>(),
                isLieu = chkConvert.Checked,
                LieuHours = lieuHours
            };
            // A layout row with no matching text box is skipped, so it adds nothing to totalOT or
            // item.Ot.
            foreach (DataRow dr in (from DataRowView drv in Layout select drv.Row))
            {
                BaseCustomTextBox txt = (BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", dr["FIELD_NAME"].ToTrim()));
                if (txt != null)
                {
                    double val = ((TextBox)txt).Text.ToDouble();
                    // A category can only be lowered, never raised. PH_HRS is capped by the stored
                    // public-holiday hours, and any other field by the stored overtime item of the
                    // same name. For example, if 3 overtime hours are stored, entering 3.5 shows
                    // the message and returns without saving.
                    double? max = dr["FIELD_NAME"].ToTrim().ToUpper() == "PH_HRS" ? TimeSheet.PublicHoliday.Hours : TimeSheet.Overtime.Items[dr["FIELD_NAME"].ToTrim()].Hour;
                    if (val > max)
                    {
                        lblMessage.Text = String.Format("{0} cannot greater than {1}", dr["DISPLAY_NAME"].ToTrim(), max);
                        lblMessage.CssClass = "alert";
                        return;
                    }
                    totalOT += val;
                    item.Ot.Add(new KeyValuePair<string, double>(dr["FIELD_NAME"].ToTrim(), val));
                }
            }
            // The categories plus lieu must equal the original total to two decimal places. For
            // example, with a total of 4, PH 0.5 and OT 2 need lieu 1.5.
            if (Math.Round(oThrs, 2) != Math.Round(totalOT + lieuHours, 2))
            {
                lblMessage.Text = String.Format("Sum of OT and lieu hours must be {0}", oThrs);
                lblMessage.CssClass = "alert";
                return;
            }
            // The save always marks the change "Pending". BindData then refills the boxes and
            // checkbox from the timesheet as loaded again.
            var manager = new LieuManager(this.Credential, this.TimeSheetToken);
            manager.UpdateChanges(timeSheetId, "Pending", item, this.Request);
            BindData();
            lblMessage.Text = "Record has been saved.";
            lblMessage.CssClass = "";
        }
        #endregion

        #region Privates
        /// <summary>
        /// Returns the ViewState copy when one exists. Otherwise it fetches the entity by the "id"
        /// request key on each get, and returns null when that key is missing or empty.
        /// </summary>
        private TimeSheetEntity TimeSheet
        {
            get
            {
                if (ViewState["VsTimeSheet"] == null)
                {
                    if (string.IsNullOrEmpty(RequestKeys["id"]))
                        return null;
                    else
                        return new TimeSheetManager(this.Credential).GetEntity(RequestKeys["id"].ToIntNull());
                }
                else
                    return (TimeSheetEntity)ViewState["VsTimeSheet"];
            }
        }

        /// <summary>
        /// Chooses the layout rows in three tiers. Suppose the first row with an EMP_FIELD names
        /// "DEPT" and the employee's value is "SALES". Rows with EMP_VALUE 'SALES' are tried first.
        /// If none match, rows with a blank EMP_VALUE are tried. Failing that, only the base filter
        /// is used.
        /// </summary>
        private DataView Layout
        {
            get
            {
                if (ViewState["VsLayout"] == null)
                {
                    DataTable dt = new LayoutHandler(this.Credential).Get(
                        seq_no:"",
                        system_code:"",
                        module_code:"",
                        page_name: "timesheet",
                        user_group: this.SignInToken.Role);
                    DataView view = dt.AsDataView();
                    // Base filter kept in every tier: overtime-category rows and the PH_HRS row
                    // that are marked visible.
                    string where = "(FIELD_NAME like '_OT%' OR FIELD_NAME = 'PH_HRS') and VISIBLE = '1'";
                    var query = from e in dt.AsEnumerable()
                                where !String.IsNullOrEmpty(e.Field<string>("EMP_FIELD").ToTrim())
                                select e;
                    if (query.Any())
                    {
                        if (this.TimeSheet != null)
                        {
                            // Only the first row that has a non-empty EMP_FIELD decides which
                            // employee field is matched.
                            string col = query.ElementAt(0)["EMP_FIELD"].ToTrim();
                            string empNo = this.TimeSheet.EmpNo;
                            EmpEntity e = new EmpHandler(this.Credential).GetEntity(empNo);
                            // If the employee has no value for that field, val is empty, so the
                            // first tier looks for rows whose EMP_VALUE is ''.
                            string val = !String.IsNullOrEmpty(col) && e.EmpField.ContainsKey(col) ? e.EmpField[col] : String.Empty;
                            // Single quotes are doubled because the value sits inside a quoted
                            // RowFilter string literal.
                            view.RowFilter = String.Format("EMP_VALUE = '{0}' AND {1}", (val ?? String.Empty).Replace("'", "''"), where);
                            if (view.Count > 0)
                                return view;
                        }
                        view.RowFilter = String.Format("(EMP_VALUE = '' or EMP_VALUE is null) AND {0}", where);
                        if (view.Count > 0)
                            return view;
                    }
                    view.RowFilter = where;
                    return view;
                }
                return (DataView)ViewState["VsLayout"];
            }
        }

        /// <summary>
        /// The labels and the hidden field keep the employee number, date and status on the page.
        /// GetEditable falls back to them when TimeSheet is null.
        /// </summary>
        private void BindData()
        {
            if (this.TimeSheet != null)
            {
                lblEmpNo.Text = this.TimeSheet.EmpNo;
                lblDate.Text = this.TimeSheet.Date.ToDateTime().ToShortDateString();
                hidStatus.Value = this.TimeSheet.Status;
                chkConvert.Checked = this.TimeSheet.Lieu.IsLieu == "Y";

                BindTableFields();
            }
        }

        private void BindTableFields()
        {
            // Without a lieu code, the checkbox and Save button are hidden. The method returns
            // before any box is filled.
            if (String.IsNullOrEmpty(this.TimeSheetToken.LieuCode))
            {
                lblMessage.Text = "Lieu feature is not activated.";
                chkConvert.Visible = false;
                btnSave.Visible = false;
                return;
            }
            TableRow tr = tbLieu.Rows[0];
            foreach (DataRow dr in (from DataRowView drv in Layout select drv.Row))
            {
                BaseCustomTextBox txt = (BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", dr["FIELD_NAME"].ToTrim()));
                if (txt != null)
                {
                    // Values are written with the invariant culture, so the decimal separator is
                    // '.' whatever the server culture.
                    if (dr["FIELD_NAME"].ToTrim().ToUpper() == "PH_HRS")
                        ((TextBox)txt).Text = this.TimeSheet.PublicHoliday.Hours.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    else
                        ((TextBox)txt).Text = this.TimeSheet.Overtime.Items[dr["FIELD_NAME"].ToTrim()].Hour.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

            }
            ((TextBox)(BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", "Lieu"))).Text = this.TimeSheet.Lieu.Hours.ToString(System.Globalization.CultureInfo.InvariantCulture);
            ((TextBox)(BaseCustomTextBox)tr.FindControl(String.Format("txt{0}", "OtHrs"))).Text = (this.TimeSheet.Overtime.Items.Sum(o => o.Value.Hour) + this.TimeSheet.Lieu.Hours + this.TimeSheet.PublicHoliday.Hours).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds a single row laid out as an equation: each layout field as label plus box
        /// followed by "+", then Lieu Hours, "=", the disabled OT Hours total, and a trailing
        /// "fill" cell.
        /// </summary>
        private void GenerateTable()
        {
            TableRow tr = new TableRow();
            // Shares 600 across the fields plus the lieu and total columns by integer division.
            // With 4 layout fields the width is 600 / 6 = 100, and with none it is 300.
            int width = 600 / (Layout.Count + 2);
            foreach (DataRow dr in (from DataRowView drv in Layout select drv.Row))
            {
                TableCell td = new TableCell();
                Label lbl = new Label() { ID = String.Format("lbl{0}", dr["FIELD_NAME"].ToTrim()), Text = dr["DISPLAY_NAME"].ToTrim(), Width = width };
                td.Controls.Add(lbl);
                BaseCustomTextBox txt = GetCustomTextBox(dr["FIELD_NAME"].ToTrim(), true, width);
                td.Controls.Add(txt);
                tr.Cells.Add(td);

                Label lblPlus = new Label() { Text = "+" };
                TableCell tdPlus = new TableCell();
                tdPlus.Controls.Add(lblPlus);
                tr.Cells.Add(tdPlus);
            }

            TableCell tdLieu = new TableCell();
            Label lblLieu = new Label() { ID = "lblLieu", Text = "Lieu Hours", Width = width };
            tdLieu.Controls.Add(lblLieu);
            BaseCustomTextBox txtLieu = GetCustomTextBox("Lieu", true, width);
            tdLieu.Controls.Add(txtLieu);
            tr.Cells.Add(tdLieu);

            Label lblEquals = new Label() { Text = "=" };
            TableCell tdEquals = new TableCell();
            tdEquals.Controls.Add(lblEquals);
            tr.Cells.Add(tdEquals);


            TableCell tdOT = new TableCell();
            Label lblOT = new Label() { ID = "lblOtHrs", Text = "OT Hours", Width = width };
            tdOT.Controls.Add(lblOT);
            BaseCustomTextBox txtOT = GetCustomTextBox("OtHrs", false, width);
            tdOT.Controls.Add(txtOT);
            tr.Cells.Add(tdOT);

            TableCell td2 = new TableCell() { CssClass = "fill" };
            tr.Cells.Add(td2);
            tbLieu.Rows.Add(tr);
        }

        /// <summary>
        /// The ID "txt" + field is the name that btnSave_Click and BindTableFields pass to
        /// FindControl. The box accepts amounts with two decimal places.
        /// </summary>
        protected virtual BaseCustomTextBox GetCustomTextBox(String field, bool enabled, int width)
        {
            CustomTextBox txt = new CustomTextBox()
            {
                ID = String.Format("txt{0}", field),
                InputType = BaseCustomTextBox.TextBoxType.Amount,
                Enabled = enabled,
                DecimalPoint = 2,
                Width = width
            };
            return txt;
        }

        /// <summary>
        /// Starts with editable set to true. The self-edit rules run first, then the
        /// approval-status rules, and the lock-date check makes the final decision.
        /// </summary>
        private void GetEditable()
        {
            bool editable = true;

            // Users who are not "hr" also need their role listed in LieuAccess. Otherwise both
            // controls are disabled and no further checks run.
            if (this.SignInToken.Role != "hr" && !this.TimeSheetToken.LieuAccess.Contains(this.SignInToken.Role))
            {
                chkConvert.Enabled = false;
                btnSave.Enabled = false;
                return;
            }
            TimeSheetEntity timeSheet = this.TimeSheet;
            // When the timesheet cannot be loaded, the values bound into the labels and hidden
            // field on the first load are used.
            string empNo = timeSheet != null ? timeSheet.EmpNo.ToTrim() : lblEmpNo.Text.ToTrim();
            string status = timeSheet != null ? timeSheet.Status.ToTrim() : hidStatus.Value.ToTrim();
            string date = timeSheet != null ? timeSheet.Date.ToDateTime().ToShortDateString() : lblDate.Text.ToTrim();
            string flow = string.Empty;
            // The flow setting for this employee comes from ViewState["Flows"], keyed by employee
            // number. If the dictionary or the key is absent, flow stays empty.
            Dictionary<string, string> flows = (Dictionary<string, string>)ViewState["Flows"];
            if (flows != null)
            {
                if (flows.Keys.Contains(empNo))
                    flow = flows[empNo].ToTrim();
            }

            // For hr, sup and entry, self-edit code "1" allows only the user's own timesheet, "2"
            // allows none, and "3" allows only other people's. Any other code leaves editable
            // unchanged.
            if (this.SignInToken.Role == "hr")
            {
                if (TimeSheetToken.HrSelfEdit == "1")
                {
                    if (empNo != this.SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.HrSelfEdit == "2")
                    editable = false;
                else if (TimeSheetToken.HrSelfEdit == "3")
                {
                    if (empNo == this.SignInToken.UserId)
                        editable = false;
                }
            }
            else if (this.SignInToken.Role == "sup")
            {
                if (TimeSheetToken.SupSelfEdit == "1")
                {
                    if (empNo != this.SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.SupSelfEdit == "2")
                    editable = false;
                else if (TimeSheetToken.SupSelfEdit == "3")
                {
                    if (empNo == this.SignInToken.UserId)
                        editable = false;
                }

            }
            else if (this.SignInToken.Role == "entry")
            {
                if (TimeSheetToken.EntrySelfEdit == "1")
                {
                    if (empNo != this.SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.EntrySelfEdit == "2")
                    editable = false;
                else if (TimeSheetToken.EntrySelfEdit == "3")
                {
                    if (empNo == this.SignInToken.UserId)
                        editable = false;
                }
            }
            else
            {
                // Roles without their own setting are blocked only when SelfEdit is "2".
                if (TimeSheetToken.SelfEdit == "2")
                    editable = false;
            }

            // The flow number sets which approval markers in an "Approved" status lock the record.
            // For example, with flow "2", a status containing "(3)" or "(4)" blocks editing, while
            // one containing only "(1)" leaves it editable.
            if (this.SignInToken.Role == "sup")
            {
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A)"))
                        editable = false;
                    else
                    {
                        if (flow == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                                editable = false;
                        }
                        else if (flow == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                                editable = false;
                        }
                        else if (flow == "3")
                        {
                            if (status.Contains("(4)"))
                                editable = false;
                        }
                    }
                }

            }
            else if (this.SignInToken.Role == "entry")
            {
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A"))
                        editable = false;
                    else
                    {
                        if (flow == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                                editable = false;
                        }
                        else if (flow == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                                editable = false;
                        }
                        else if (flow == "3")
                        {
                            if (status.Contains("(4)"))
                                editable = false;
                        }
                        else if (flow == "")
                        {
                            if (status.Contains("Approved"))
                                editable = false;
                        }

                    }
                }
            }
            else if (this.SignInToken.Role == "emp")
            {
                // For employees, any status containing "Approved" blocks editing.
                if (status.Contains("Approved"))
                    editable = false;
            }

            // CheckLockDate receives the date and the flag computed so far, and its result becomes
            // the final enabled state of both controls.
            editable = Lorrerex.Solution.TimeSheet.Web.Base.Handler.CheckLockDate(date, editable);
            chkConvert.Enabled = editable;
            btnSave.Enabled = editable;
        }
        #endregion
    }
}
