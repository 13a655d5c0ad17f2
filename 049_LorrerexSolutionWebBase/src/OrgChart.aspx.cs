/*
 * Renders an org chart for a chosen module, company and department. On first load it fills the
 * module list, preselects and hides the module row when the query names a listed module, then
 * fills companies and departments and builds the chart. A company change refills departments
 * before rebuilding; a department change only rebuilds. The chart data comes from
 * OrgChartManager.GenerateJson as JSON and is emitted as a getJson script function for the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseOrgChart : BasePage
    {
        #region Method

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
        }

        /// <summary>
        /// With no company selected, every item value is comma-joined, so items A and B give "A,B".
        /// </summary>
        public string Company
        {
            get
            {
               string company = this.ddlCompany.SelectedValue;

               if (String.IsNullOrEmpty(company))
               {
                 foreach (ListItem item in this.ddlCompany.Items)
                 {
                   if (!String.IsNullOrEmpty(company)) company += ",";

                   company += item.Value;
                 }
               }
               return company;
            }
        }

        public string Department
        {
            get
            {
                string department = this.ddlDepartment.SelectedValue;

                // The "- ALL -" item has an empty value, so with items "", D1 and D2 the loop adds
                // nothing for the first and yields "D1,D2".
                if (String.IsNullOrEmpty(department))
                {
                    foreach (ListItem item in this.ddlDepartment.Items)
                    {
                        if (!String.IsNullOrEmpty(department)) department += ",";

                        department += item.Value;
                    }
                }

                return department;
            }
        }
        #endregion

        #region Event
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
           // Departments are refilled first so that Department reflects the new company when the
           // chart is rebuilt.
           FillDdlDepartment();

           this.BindData();
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
           this.BindData();
        }

        private void InitControls()
        {
          if (!this.IsPostBack)
          {
            this.FillDdlModule();

            // A query module that is in the list is preselected and its row hidden, fixing the
            // page to that module.
            if (this.RequestKeys.ContainsKey("module"))
            {
              if (this.ddlModule.Items.FindByValue(this.RequestKeys["module"]) != null)
              {
                this.trMod.Visible = false;

                this.ddlModule.SelectedValue = this.RequestKeys["module"];
              }
            }

            this.FillDdlCompany();

            // The company row shows only when the selected module returns companies.
            if (this.ddlCompany.Items.Count > 0)
            {
              this.trCom.Visible = true;
            }
            else
            {
              this.trCom.Visible = false;
            }

            // Departments depend on Company, so the company list must be filled before this call.
            this.FillDdlDepartment();

            this.BindData();
          }
        }

        private void FillDdlModule()
        {
          var moduleHandler = new ModuleHandler(Credential, false);

          // The first argument is true only when the login method is PayrollLogin.
          DataTable tbModule = moduleHandler.GetModules(this.SignInToken.LoginMethod == "PayrollLogin", "", false);

          this.ddlModule.Items.Clear();

          foreach (DataRow row in tbModule.Rows)
          {
            string v3 = row["VALUE3"].ToString().Trim();

            // VALUE3 is the label when present; otherwise the CODE itself is shown.
            v3 = (string.IsNullOrEmpty(v3)) ? row["CODE"].ToString().Trim() : v3;

            this.ddlModule.Items.Add(new ListItem(v3, row["CODE"].ToString().Trim()));
          }
        }

        private void FillDdlCompany()
        {
          this.ddlCompany.Items.Clear();

          // Companies depend on the selected module, so the module list must be filled first.
          var orgCharManager = new OrgChartManager(this.Credential, this.ddlModule.SelectedValue);

          var returnItem = orgCharManager.GetCompany();

          if (returnItem.Success)
          {
            var tbComp = returnItem.Result as DataTable;

            foreach (DataRow row in tbComp.Rows)
            {
              this.ddlCompany.Items.Add(new ListItem(row["DESC"].ToString().Trim(), row["CODE"].ToString().Trim()));
            }
          }
          else
          {
          // On failure the message is prompted and the list stays empty.
          MsgBox.Prompt(this, returnItem.Message);
          }
        }

        private void FillDdlDepartment()
        {
          this.ddlDepartment.Items.Clear();

          // Company may be a comma list of all companies when none is selected.
          var orgCharManager = new OrgChartManager(this.Credential, this.ddlModule.SelectedValue, this.Company, "");

          var returnItem = orgCharManager.GetDepartment();

          if (returnItem.Success)
          {
            var tbDept = returnItem.Result as DataTable;

            foreach (DataRow row in tbDept.Rows)
            {
              this.ddlDepartment.Items.Add(new ListItem(row["DESC"].ToString().Trim(), row["CODE"].ToString().Trim()));
            }

            // "- ALL -" is added after loading, at the top, so an empty selection selects every
            // department.
            this.ddlDepartment.Items.Insert(0, new ListItem("- ALL -", ""));
          }
          else
          {
          MsgBox.Prompt(this, returnItem.Message);
          }
        }

        private void BindData()
        {
          this.PrepareJson();
        }

        private void PrepareJson()
        {
          var orgChartManager = new OrgChartManager(this.Credential, this.ddlModule.SelectedValue,this.Company,this.Department);

          var resultJson = orgChartManager.GenerateJson();

          // Item2 flags success, Item1 carries the JSON or script, and Item3 carries the message.
          if (resultJson.Item2)
          {
            var jsonAdd = resultJson.Item1;

            // The last character of the JSON is dropped before it is wrapped in a getJson function
            // that returns it.
            jsonAdd = jsonAdd.Substring(0, jsonAdd.Length - 1);

            jsonAdd = "<script>function getJson(){ var json=" + jsonAdd + ";return json;}</script>";

            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "setJson", jsonAdd);
          }
          else
          {
            // On failure Item1 is registered as it stands under the same key, and Item3 is
            // prompted.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "setJson", resultJson.Item1);

            MsgBox.Prompt(this, resultJson.Item3);
          }
        }

        #endregion
    }
}
