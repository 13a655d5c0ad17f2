/*
 * Entry page for daily overtime requests. On first load it fills an employee picker with the
 * employees the service returns for overtime requests, then sets the date picker from an optional
 * "date" request key. The day and list buttons reload this page or open the overview page,
 * carrying the role and the selected employee in an encrypted query string.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class OtReqDaily : MobileBasePage
    {
        public string PostBackAction { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read-only so the date can only change through the picker.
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
            var empNo = ddlEmployee.SelectedValue.Trim();
            var hashtext = EncryptUtil.AesEncrypt("role=" + Credential.Role + "&empno=" + empNo);
            Response.Redirect("OtReqDaily.aspx?" + hashtext);
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            var empNo = ddlEmployee.SelectedValue.Trim();
            var hashtext = EncryptUtil.AesEncrypt("role=" + Credential.Role + "&empno=" + empNo);
            Response.Redirect("OtReqView.aspx?" + hashtext);
        }

        private void InitControls()
        {
            dpDate.Text = DateTime.Now.ToShortDateString();
            // The date shows today's date unless a parseable "date" key is present; a bad value
            // falls back to today instead of failing the page.
            if (!string.IsNullOrEmpty(RequestKeys["date"]))
            {
                try
                {
                    dpDate.CalendarDate = DateTime.Parse(RequestKeys["date"]);
                }
                catch
                {
                    dpDate.Text = DateTime.Now.ToShortDateString();
                }
            }
        }

        private void FillDdlEmployee()
        {
            ddlEmployee.Items.Clear();

            // Employees come from the service for the "otreq" flow, ordered by name.
            var items = Service.GetEmployees(AuthToken, "otreq").OrderBy(e => e.EmpName);

            foreach (var item in items)
            {
                var li = new System.Web.UI.WebControls.ListItem
                {
                    Text = item.EmpName,
                    Value = item.EmpNo
                };
                ddlEmployee.Items.Add(li);
            }

            if (!string.IsNullOrEmpty(RequestKeys["empno"]))
            {
                // Reselects the employee passed in "empno"; when no item matches, IndexOf returns
                // -1, which clears the selection.
                ddlEmployee.SelectedIndex = ddlEmployee.Items.IndexOf(ddlEmployee.Items.FindByValue(RequestKeys["empno"].Trim()));
            }
        }
    }
}
