/*
 * Lets an employee, supervisor or entry clerk add or edit one day's timesheet record on a mobile
 * page. On first load it fills the job-number and actual-shift dropdowns, then asks the service
 * which columns to show, along with their labels and values. The dropdowns must be filled before
 * FillValues, because it selects stored values by looking them up in those lists. Saving checks
 * role-dependent remarks and builds a one-row table whose columns follow the visible rows. It then
 * calls the add or save service and, on a numeric reply, goes back to Daily.aspx with encrypted
 * date and employee parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;
using Lorrerex.Misc;
using Lorrerex.Web.UI;
using Lorrerex.Web.UI.Controls;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Contracts;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DailyInput : MobileBasePage
    {
        /// <summary>
        /// Record id from the request; parsed with ToInt when loading and when saving an existing
        /// record.
        /// </summary>
        public string Id
        {
            get { return RequestKeys["id"]; }
        }

        public string EmpNo
        {
            get { return RequestKeys["empno"]; }
        }

        public string Date
        {
            get { return RequestKeys["date"]; }
        }

        public string Action
        {
            get { return RequestKeys["action"]; }
        }

        /// <summary>
        /// Used instead of Id in add mode, both as the row's ID value and as the id passed to
        /// AddTimeSheet.
        /// </summary>
        public string OriginalId
        {
            get { return RequestKeys["oid"]; }
        }

        /// <summary>
        /// Set by SaveData only from a non-numeric service reply, so btnSave_ServerClick can show
        /// it.
        /// </summary>
        public string Message { get; set; }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, postbacks included, and HTML-encoded because the values come
            // from the request.
            lblEmpNo.Text = Server.HtmlEncode(EmpNo.ToTrim());
            lblDate.Text = Server.HtmlEncode(Date.ToTrim());
            // Filling only on first load keeps the user's posted entries instead of replacing them
            // with stored values.
            if (!Page.IsPostBack)
            {
                FillJobNo();
                FillDdlActualShift();
                FillValues();
            }

        }
        protected void btnSave_ServerClick(object sender, EventArgs e)
        {
            try
            {
                // A false result has two sources: validation failures write dvMsg themselves and
                // leave Message empty, while service failures set Message.
                if (SaveData())
                {
                    string encParam = EncryptUtil.AesEncrypt("date=" + Date.ToTrim() + "&emp_no=" + EmpNo.ToTrim());
                    Response.Redirect("Daily.aspx?" + encParam);
                }
                else if (!string.IsNullOrEmpty(Message))
                {
                    dvMsg.InnerHtml = Server.HtmlEncode(Message);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from the service call, is shown with its text appended,
                // encoded.
                dvMsg.InnerHtml = Server.HtmlEncode(String.Format("Error in saving.{0}", ex.ToTrim()));
            }
        }

        protected void btnCancel_ServerClick(object sender, EventArgs e)
        {
            string encParam = EncryptUtil.AesEncrypt("date=" + Date.ToTrim() + "&emp_no=" + EmpNo.ToTrim());
            Response.Redirect("Daily.aspx?" + encParam);
        }

        private void FillJobNo()
        {
            // Falls back to the code key "CST" when the token gives none.
            string jobNoKey = (!string.IsNullOrEmpty(TimeSheetToken.JobNoKey)) ? TimeSheetToken.JobNoKey : "CST";


            ObservableCollection<CodeEntity> lstCodeEntities = Service.GetCodes(AuthToken, jobNoKey, TimeSheetToken.JobNoActive);
            List<CodeEntity> lstCodes = lstCodeEntities.ToList();
            // Sorts by description when descriptions are shown alone or when the format puts
            // {desc} before {code}; e.g. "{desc} - {code}" gives IndexOf("{code}") = 9 >
            // IndexOf("{desc}") = 0.
            if (TimeSheetToken.JobNoDesc == "1")
            {
                lstCodes = lstCodes.OrderBy(e => e.Description).ToList();
            }
            else if (!string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat)
                  && TimeSheetToken.JobNoDisplayFormat.IndexOf("{code}") > TimeSheetToken.JobNoDisplayFormat.IndexOf("{desc}"))
            {
                lstCodes = lstCodes.OrderBy(e => e.Description).ToList();
            }

            // Blank first entry leaves no job chosen by default; SelectedValue is then empty and
            // is saved that way.
            ddlJobNo.Items.Add("");

            string displayFormat = string.Empty;

            if (!string.IsNullOrEmpty(TimeSheetToken.JobNoDisplayFormat))
            {
                displayFormat = TimeSheetToken.JobNoDisplayFormat;
            }
            else
            {
                // Without a display format, shows only the description when JobNoDesc is "1",
                // otherwise only the code.
                displayFormat = TimeSheetToken.JobNoDesc == "1" ? "{desc}" : "{code}";
            }
            System.Web.UI.WebControls.ListItem item;
            foreach (CodeEntity code in lstCodes)
            {
                // Value is always the code, so the saved JOB_NO does not depend on how the text is
                // formatted.
                item = new System.Web.UI.WebControls.ListItem()
                {
                    Value = code.Code,
                    Text = displayFormat.Replace("{code}", code.Code)
                            .Replace("{desc}", code.Description)
                };
                ddlJobNo.Items.Add(item);
            }
        }
        private void FillDdlActualShift()
        {
            ddlActualShift.Items.Clear();
            ddlActualShift.Items.Add("");
            // The reply is read as JSON whose "shifts" object maps each shift's display text (key)
            // to its value.
            string jsonText = Service.GetShifts(AuthToken, "", EmpNo, Date);
            List<ColumnItem> shifts = new List<ColumnItem>();
            if (!string.IsNullOrEmpty(jsonText))
            {
                var serializer = new JavaScriptSerializer();
                dynamic json = serializer.Deserialize<object>(jsonText);
                var dict = (Dictionary<string, object>)json["shifts"];
                shifts = dict.Select((entry, index) => new ColumnItem() { Text = entry.Key, Value = entry.Value.ToString() }).ToList();
            }
            if (shifts.Count > 0)
            {
                foreach (ColumnItem col in shifts)
                {
                    // Entries with an empty value are skipped, so they cannot be chosen or matched
                    // in FillValues.
                    if (!string.IsNullOrEmpty(col.Value))
                    {
                        ddlActualShift.Items.Add(new System.Web.UI.WebControls.ListItem(col.Text, col.Value.Trim()));
                    }

                }
            }
        }
        private void FillValues()
        {
            // The role sent is empty when there is no sign-in token; the service decides which
            // columns come back.
            List<ColumnItem> items = Service.GetTimeSheetJson(AuthToken, Id.ToInt(), (SignInToken != null ? SignInToken.Role : string.Empty), "DAY");
            foreach (ColumnItem item in items)
            {
                // Rows for columns the service does not return are left as marked up; unknown
                // column names are ignored.
                switch (item.Column)
                {
                    case "TIMEIN":
                        trTimeIn.Visible = true;
                        // An Editable value of "lbl" makes the field read-only; the break-time
                        // fields have no such check.
                        txtTimeIn.Enabled = item.Editable != "lbl";
                        lblTimeIn.Text = item.Text;
                        // In add mode only labels and visibility are set, so the fields start
                        // empty.
                        if (!Action.Equals("add"))
                        {
                            txtTimeIn.Text = item.Value.ToTrim();
                        }
                        break;
                    case "TIMEOUT":
                        trTimeOut.Visible = true;
                        txtTimeOut.Enabled = item.Editable != "lbl";
                        lblTimeOut.Text = item.Text;
                        if (!Action.Equals("add"))
                        {
                            txtTimeOut.Text = item.Value.ToTrim();
                        }
                        break;
                    case "BK_IN":
                        trBreakTimeIn.Visible = true;
                        lblBreakTimeIn.Text = item.Text;
                        if (!Action.Equals("add"))
                        {
                            txtBreakTimeIn.Text = item.Value;
                        }
                        break;
                    case "BK_OUT":
                        trBreakTimeOut.Visible = true;
                        lblBreakTimeOut.Text = item.Text;
                        if (!Action.Equals("add"))
                        {
                            txtBreakTimeOut.Text = item.Value;
                        }
                        break;
                    case "EMP_REMARK":
                        trEmpRemark.Visible = true;
                        lblRemark.Text = item.Text;
                        if (!Action.Equals("add"))
                        {
                            txtRemark.Text = item.Value;
                        }
                        // Supervisors see the employee remark but cannot change it.
                        txtRemark.Enabled = !Credential.Role.Equals("sup");
                        break;
                    case "SUP_REMARK":
                        // Shown only to supervisor and HR roles, even when the service returns
                        // this column.
                        trSupRemark.Visible = Credential.Role.Equals("sup") || Credential.Role.Equals("hr");
                        lblSupRemark.Text = item.Text;
                        if (!Action.Equals("add"))
                        {
                            txtSupRemark.Text = item.Value;
                        }
                        break;
                    case "ACTUAL_SHIFT":
                        trActualShift.Visible = true;
                        lblActualShift.Text = item.Text;
                        // Selected only if the stored value is in the list filled earlier;
                        // otherwise the blank first item stays selected.
                        if (!Action.Equals("add") && ddlActualShift.Items.FindByValue(item.Value.ToTrim()) != null)
                        {
                            ddlActualShift.Items.FindByValue(item.Value.ToTrim()).Selected = true;
                        }
                        break;
                    case "JOB_NO":
                        trJobNo.Visible = true;
                        lblJobNo.Text = item.Text;
                        if (!Action.Equals("add") && ddlJobNo.Items.FindByValue(item.Value.ToTrim()) != null)
                        {
                            ddlJobNo.Items.FindByValue(item.Value.ToTrim()).Selected = true;
                        }
                        break;
                }
            }

            // For employees with SelfEdit "2", the current server time fills the first empty
            // field, time-in before time-out, and both are locked; e.g. a record with a stored
            // time-in gets only its time-out stamped.
            if (SignInToken != null && SignInToken.Role.Equals("emp") && TimeSheetToken.SelfEdit == "2")
            {
                if (string.IsNullOrEmpty(txtTimeIn.Text))
                {
                    txtTimeIn.Text = DateTime.Now.ToShortTimeString();
                }
                else if (string.IsNullOrEmpty(txtTimeOut.Text))
                {
                    txtTimeOut.Text = DateTime.Now.ToShortTimeString();
                }
                txtTimeIn.Enabled = false;
                txtTimeOut.Enabled = false;
            }
        }

        public bool SaveData()
        {
            // && binds tighter than ||, so the employee remark is required for "emp" with
            // NeedEmpRemark or for "entry" with NeedEntryRemark.
            if (TimeSheetToken.NeedEmpRemark == "1" && Credential.Role == "emp"
                || TimeSheetToken.NeedEntryRemark == "1" && Credential.Role == "entry")
            {
                if (string.IsNullOrEmpty(txtRemark.Text.Trim()))
                {
                    // Writes to dvMsg directly and leaves Message empty, so btnSave_ServerClick
                    // shows nothing more.
                    dvMsg.InnerHtml = "Please input employee remark.";
                    return false;
                }
            }
            else if (Credential.Role == "sup" || Credential.Role == "hr")
            {
                if (TimeSheetToken.NeedSupRemark == "1" && string.IsNullOrEmpty(txtSupRemark.Text.Trim()))
                {
                    dvMsg.InnerHtml = "Please input supervisor remark.";
                    return false;
                }
            }
            // ID, TIMEIN, TIMEOUT and EMP_REMARK are always sent; the other columns only when
            // FillValues made their row visible.
            DataTable dt = new DataTable("timesheet");
            dt.Columns.Add("ID");
            dt.Columns.Add("TIMEIN");
            dt.Columns.Add("TIMEOUT");
            dt.Columns.Add("EMP_REMARK");
            if (trJobNo.Visible)
            {
                dt.Columns.Add("JOB_NO");
            }
            if (trActualShift.Visible)
            {
                dt.Columns.Add("ACTUAL_SHIFT");
            }
            if (trBreakTimeIn.Visible)
            {
                dt.Columns.Add("BK_IN");
            }
            if (trBreakTimeOut.Visible)
            {
                dt.Columns.Add("BK_OUT");
            }
            if (trSupRemark.Visible)
            {
                dt.Columns.Add("SUP_REMARK");
            }
            DataRow dr = dt.NewRow();
            // A new record is sent with the original record's id rather than the page's own id.
            dr["ID"] = Action.Equals("add") ? OriginalId : Id;
            dr["TIMEIN"] = txtTimeIn.Text;
            dr["TIMEOUT"] = txtTimeOut.Text;
            dr["EMP_REMARK"] = txtRemark.Text;
            if (trJobNo.Visible)
            {
                dr["JOB_NO"] = ddlJobNo.SelectedValue.ToTrim();
            }
            if (trActualShift.Visible)
            {
                dr["ACTUAL_SHIFT"] = ddlActualShift.SelectedValue.ToTrim();
            }
            if (trBreakTimeIn.Visible)
            {
                dr["BK_IN"] = txtBreakTimeIn.Text.ToTrim();
            }
            if (trBreakTimeOut.Visible)
            {
                dr["BK_OUT"] = txtBreakTimeOut.Text.Trim();
            }
            if (trSupRemark.Visible)
            {
                dr["SUP_REMARK"] = txtSupRemark.Text.Trim();
            }
            dt.Rows.Add(dr);

            DataSet ds = new DataSet();
            ds.Tables.Add(dt.Copy());

            string returnVal = string.Empty;
            int id = 0;

            if (Action.Equals("add"))
            {
                // Both service calls pass the same "P" argument; only the call and the id used
                // differ between add and edit.
                returnVal = Service.AddTimeSheet(AuthToken, OriginalId.ToInt(), "P", ds);
            }
            else
            {
                returnVal = Service.SaveTimeSheet(AuthToken, Id.ToInt(), "P", ds);
            }
            // Any integer reply counts as success and its value is not used further; other text
            // becomes Message, and an empty reply fails with no message shown.
            if (!int.TryParse(returnVal, out id))
            {
                Message = returnVal;
                return false;
            }

            return true;
        }
    }
}
