/*
 * Mobile day page for picking an employee and a date and moving on to other time sheet pages.
 * Navigation always goes through redirects whose query strings are AES-encrypted by EncryptUtil.
 * Each request first checks for an edit postback raised by a control whose name contains btnEdit
 * and redirects it to DailyInput with action=edit. On the first request the employee list is
 * filled from the service and the date picker is initialised from the request keys.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Tokens = Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class Daily : MobileBasePage
    {   
        /// <summary>
        /// Reads the posted picker value directly from the request and splits it on '-' as year,
        /// month and day. It returns null when nothing was posted.
        /// </summary>
        public DateTime? Date
        {
            get
            {
                var value = Request[dpDate.UniqueID];
                if (!string.IsNullOrEmpty(value))
                {
                    var dates = value.Split(new char[] { '-' });
                    return new DateTime(dates[0].ToInt(), dates[1].ToInt(), dates[2].ToInt());
                }

                return null;
            }
        }

        public string PostBackAction { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The edit buttons raise a postback whose event argument carries the record id. An
            // empty id falls through to normal page handling.
            if (Request != null && Request["__EVENTTARGET"].ToTrim().Contains("btnEdit"))
            {
                var id = Request["__EVENTARGUMENT"].ToTrim();

                if (!string.IsNullOrEmpty(id))
                {
                    // The id, role, selected employee, picker text and action are packed into one
                    // query string and encrypted as a whole before going to DailyInput.
                    var redirect = string.Format("id={0}&role={1}&empno={2}&date={3}&action={4}", id, Credential.Role, ddlEmployee.SelectedValue.ToTrim(), dpDate.Text.ToTrim(), "edit");
                    redirect = EncryptUtil.AesEncrypt(redirect);
                    var url = string.Format("DailyInput.aspx?{0}", redirect);

                    Response.Redirect(url);
                }
            }

            // Makes the picker's textbox read-only in the browser, so dates are chosen through the
            // picker instead of typed.
            dpDate.TextBox.Attributes.Add("readonly", "readonly");

            if (!Page.IsPostBack)
            {
                FillDdlEmployee();
                InitControls();
            }
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected void btnDay_Click(object sender, EventArgs e)
        {
            // Both switch buttons carry only the encrypted role, so the target page starts without
            // a selected employee or date.
            var query = EncryptUtil.AesEncrypt("role=" + Credential.Role);
            Response.Redirect("Daily.aspx?" + query);
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            var query = EncryptUtil.AesEncrypt("role=" + Credential.Role);
            Response.Redirect("View.aspx?" + query);
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            PostBackAction = "add";
            btnAdd.Visible = false;

            var id = Request["__EVENTARGUMENT"].ToTrim();

            // valId's value is sent both as id and as oid. Unlike the edit path, this one takes
            // the role from SignInToken.
            var redirect = string.Format("id={0}&role={1}&empno={2}&date={3}&action={4}&oid={5}", valId.Value, SignInToken.Role, ddlEmployee.SelectedValue.ToTrim(), dpDate.Text.ToTrim(), "add", valId.Value);
            redirect = EncryptUtil.AesEncrypt(redirect);
            var url = string.Format("DailyInput.aspx?{0}", redirect);

            Response.Redirect(url);
            
        }

        private void InitControls()
        {
            // The picker text starts as today's date. A "date" request key that DateTime.Parse
            // rejects is ignored, which leaves today in place.
            dpDate.Text = DateTime.Now.ToShortDateString();

            if (!string.IsNullOrEmpty(RequestKeys["date"].Trim()))
            {
                try
                {
                    dpDate.CalendarDate = DateTime.Parse(RequestKeys["date"]);
                }
                catch { }
            }
        }

        private void FillDdlEmployee()
        {
            ddlEmployee.Items.Clear();
            // Employees come from the service for the timesheet flow and are listed by name.
            var result = Service.GetEmployees(AuthToken, "timesheet");

            foreach (var entity in result.OrderBy(e => e.EmpName))
            {
                var item = new ListItem()
                {
                    Text = entity.EmpName,
                    Value = entity.EmpNo
                };

                ddlEmployee.Items.Add(item);
            }

            // If the emp_no key matches no item, FindByValue returns null and IndexOf yields -1,
            // which is then assigned as the selected index.
            if(!string.IsNullOrEmpty(RequestKeys["emp_no"].Trim()))
                ddlEmployee.SelectedIndex = ddlEmployee.Items.IndexOf(ddlEmployee.Items.FindByValue(RequestKeys["emp_no"].Trim()));
        }
    }
}
