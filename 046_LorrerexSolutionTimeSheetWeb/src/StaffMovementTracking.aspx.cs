/*
 * Shows a grid of staff movement for one day, filtered by department, section and employee. The
 * lists can be restricted by comma-separated "Departments" and "Sections" configuration keys.
 * Every query uses a built-in admin credential taken from configuration instead of a signed-in
 * user. Department and section choices drive the employee list, and the date picker limits that
 * list through a termination-date filter. The grid reloads on query, on a timer tick while auto
 * refresh is on, and when auto refresh is toggled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;

namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class StaffMovementTracking : System.Web.UI.Page
    {
        #region Properties
        /// <summary>
        /// Builds a new token on every access. Period is the four-digit year followed by a
        /// zero-padded month, so month 3 ends in "03".
        /// </summary>
        protected virtual CredentialToken Credential
        {
            get
            {
                return new CredentialToken
                {
                    Company = ConfigUtil.Key("DefaultCompany"),
                    Module = ConfigUtil.Key("StartModule"),
                    Period = string.Format("{0}{1:00}", DateTime.Now.Year, DateTime.Now.Month),
                    LoginId = "",
                    EmpNo = "",
                    EmpName = "",
                    Role = "admin"
                };
            }
        }
        #endregion

        #region Event Handlers
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Departments and sections are filled before employees because FillDdlEmployee
                // reads their selections and dpDate.
                InitControls();
                FillDdlDepartment();
                FillDdlSection();
                FillDdlEmployee(rblOrderBy.SelectedValue);
                BindData();
            }
            else
            {
                // Only a department or section change refills employees. Other postbacks keep the
                // current employee list.
                if (Request.Params[postEventSourceID] == ddlDepartment.UniqueID
                    || Request.Params[postEventSourceID] == ddlSection.UniqueID)
                {
                    FillDdlEmployee(rblOrderBy.SelectedValue);
                }
            }
        }

        protected void rblOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected value must be an EmpParam.OrderBys name, or Enum.Parse throws.
            FillDdlEmployee(rblOrderBy.SelectedValue);
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void Timer1_Tick(object sender, EventArgs e)
        {
            // Moves the date to today before each refresh, so the timer always shows the current
            // day.
            dpDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            BindData();
        }

        protected void chkAutoRefresh_CheckedChanged(object sender, EventArgs e)
        {
            // The timer runs only while the box is checked. Checking it also jumps the date to
            // today.
            Timer1.Enabled = chkAutoRefresh.Checked;
            if (chkAutoRefresh.Checked) dpDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            BindData();
        }
        #endregion

        #region Methods

        private void InitControls()
        {
            dpDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
        }

        private void FillDdlDepartment()
        {
            var departments = ConfigUtil.Key("Departments").Split(',');
            var manager = new EmpManager(Credential);
            var item = new QueryItem { Emp = new EmpItem(), FlowType = "timesheet" };
            var dataItem = item;
            var dt = manager.GetGrouping(dataItem);
            ddlDepartment.Items.Clear();
            // When the "Departments" key is empty every grouping row is listed. Otherwise only
            // rows whose CODE is in that list are added.
            foreach (DataRow row in dt.Rows)
                if (string.IsNullOrEmpty(ConfigUtil.Key("Departments")) || departments.Contains(row["CODE"].ToTrim()))
                {
                    var li = new ListItem
                    {
                        Value = row["CODE"].ToTrim(),
                        Text = row["DESC"].ToTrim()
                    };
                    ddlDepartment.Items.Add(li);
                }
        }

        private void FillDdlSection()
        {
            var sections = ConfigUtil.Key("Sections").Split(',');
            var manager = new EmpManager(Credential);
            var item = new QueryItem { Emp = new EmpItem(), FlowType = "timesheet" };
            var dataItem = item;
            // Section rows come from a custom grouping keyed by "SEC" and "SECTION_CODE". They are
            // filtered the same way as departments.
            var dt = manager.GetCustomGrouping(dataItem, "SEC", "SECTION_CODE");
            ddlSection.Items.Clear();
            foreach (DataRow row in dt.Rows)
                if (string.IsNullOrEmpty(ConfigUtil.Key("Sections")) || sections.Contains(row["CODE"].ToTrim()))
                {
                    var li = new ListItem
                    {
                        Value = row["CODE"].ToTrim(),
                        Text = row["DESC"].ToTrim()
                    };
                    ddlSection.Items.Add(li);
                }
        }

        private void FillDdlEmployee(string orderBy)
        {
            var handler = new EmpHandler(Credential);
            var param = new EmpParam
            {
                OrderBy = ((EmpParam.OrderBys)Enum.Parse(typeof(EmpParam.OrderBys), orderBy))
            };
            // Empty department or section selections add no restriction to the query.
            if (!string.IsNullOrEmpty(ddlDepartment.Values)) param.Query.InDepartment = ddlDepartment.Values.Split(',').ToList();
            if (!string.IsNullOrEmpty(ddlSection.Values)) param.Query.InSection = ddlSection.Values.Split(',').ToList();
            // An unparsable date becomes null through ToDateTimeNull instead of failing.
            param.Query.TerminationDate = dpDate.Text.ToDateTimeNull();
            var dt = handler.Get(param);
            ddlEmployee.Items.Clear();
            foreach (DataRow row in dt.Rows)
            {
                string text;
                // Ordering by EmpNo shows "E1 [Name]". Any other order shows "Name [E1]". The
                // value is always EMP_NO.
                if (orderBy == EmpParam.OrderBys.EmpNo.ToString())
                {
                    text = row["EMP_NO"].ToTrim() + " [" + row["EMP_NAME"].ToTrim() + "]";
                }
                else
                {
                    text = row["EMP_NAME"].ToTrim() + " [" + row["EMP_NO"].ToTrim() + "]";
                }
                var li = new ListItem
                {
                    Value = row["EMP_NO"].ToTrim(),
                    Text = text
                };
                ddlEmployee.Items.Add(li);
            }
        }

        private void BindData()
        {
            // department filter
            var dValues = !string.IsNullOrEmpty(ddlDepartment.Values) ? 
                string.Format("('{0}')", string.Join("','", new List<string>(ddlDepartment.Values.Split(',').Select(v => v.Replace("'", "''"))))) :
                !string.IsNullOrEmpty(ConfigUtil.Key("Departments")) ? 
                string.Format("('{0}')", string.Join("','", new List<string>(ConfigUtil.Key("Departments").Split(',')))) : 
                "";
            // section filter
            var sValues = !string.IsNullOrEmpty(ddlSection.Values) ?
                string.Format("('{0}')", string.Join("','", new List<string>(ddlSection.Values.Split(',').Select(v => v.Replace("'", "''"))))) :
                !string.IsNullOrEmpty(ConfigUtil.Key("Sections")) ?
                string.Format("('{0}')", string.Join("','", new List<string>(ConfigUtil.Key("Sections").Split(',')))) :
                "";
            // employee filter
            var eValues = !string.IsNullOrEmpty(ddlEmployee.Values) ?
                string.Format("('{0}')", string.Join("','", new List<string>(ddlEmployee.Values.Split(',').Select(v => v.Replace("'", "''"))))) : "";
            // Each filter is a parenthesised quoted list, for example D1,D2 becomes ('D1','D2').
            // Quotes in selected values are doubled. A selection overrides the configured list,
            // and an empty string means no filter. The employee filter has no configured fallback.
            var jHandler = new JournalHandler(Credential);
            var dt = jHandler.GetStaffMovementTracking(
                dpDate.Text.ToDateTime(), dValues, sValues, eValues, dpDate.Text.ToDateTime(), chkIncludeNoClocking.Checked);
            // A null result leaves the grid showing its previous data.
            if (dt != null)
            {
                gvTracking.DataSource = dt;
                gvTracking.DataBind();
            }
        }

        #endregion

    }
}
