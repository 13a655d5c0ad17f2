/*
 * Lists location log records for a chosen date range and employee selection, with paging and an
 * Excel export. Page_Init points the grouping filter at the sign-in token and the "System"
 * grouping before any load code reads it. Page_Load puts today's date in both pickers on the first
 * request, then rebinds the grid on every request. BindData and btnExport_Click each build a
 * LocationParam from the same pickers and SelectedEmployees, ordered by DateTimeIn, and only
 * BindData applies the admin checkbox. Export places the handler's table in a DataSet under the
 * name "DATA" and passes it to the report provider with the LogLocation.xls template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Core;
using System.Data;

namespace Lorrerex.Solution.Web.Base
{
    [RoleAttribute("ADMIN")]
    public class BaseLogLocation : BasePage
    {
        protected Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        protected System.Web.UI.WebControls.Label lblDateRange;
        protected Lorrerex.Web.Controls.BaseUiDatePicker txtStartDate;
        protected Lorrerex.Web.Controls.BaseUiDatePicker txtEndDate;
        protected System.Web.UI.WebControls.Label lblUserId;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnExport;
        protected Lorrerex.Web.Controls.BaseCustomGridView gvLocationLog;
        protected Lorrerex.Web.Controls.BaseCustomPager custPager;
        protected System.Web.UI.WebControls.CheckBox chkAdmin;

        protected string SelectedEmployees
        {
            get
            {
                // A null selection yields "NAN", otherwise the values are comma-joined, e.g.
                // ["E01","E02"] gives "E01,E02". Callers split on commas, so "NAN" becomes the
                // one-item list ["NAN"].
                List<string> empList = ddlGrouping.FilterItem.EmpSelectedValues;
                return empList == null ? "NAN" : string.Join(",", empList);
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so the filter already has its token, flow type and grouping
            // when BindData reads FilterItem.
            ddlGrouping.ModuleToken = SignInToken;
            ddlGrouping.FlowType = Module.ToLower();
            ddlGrouping.MapFieldGroupingSetting = BaseHandler.GetGrouping(SignInToken, "System", "", true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
            }
            // This binds on every request, postbacks included. Control event handlers run after
            // Load, so the search and pager handlers bind again with their new settings.
            BindData();
        }

        #region Event Control

        protected void custPager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            this.gvLocationLog.PageSize = e.CurrentPageSize;
            this.custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 3 becomes index 2. Page 0
            // or a negative page falls back to index 0.
            this.gvLocationLog.PageIndex = (e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1);
            this.BindData();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // This is the same query BindData builds, but the chkAdmin branch is not applied here.
            LocationParam param = new LocationParam
            {
                Query =
                {
                    GreaterEqualDate = txtStartDate.Text.ToDateTimeNull(),
                    LesserEqualDate = txtEndDate.Text.ToDateTimeNull(),
                    InEmpNo = SelectedEmployees.Split(',').ToList(),
                    Module = "System"
                },

                //Assign OrderBy property
                OrderBy = LocationParam.OrderBys.DateTimeIn
            };
            DataTable dt = new LocationHandler(Credential).Get(param);
            dt.TableName = "DATA";
            DataSet DS = new DataSet();

            // A DataTable can belong to only one DataSet, so a copy is added and the original is
            // disposed.
            DS.Tables.Add(dt.Copy());
            dt.Dispose();

            GenerateReport(DS);
        }

        private void GenerateReport(DataSet ds)
        {
            // The provider resolves the template name against the Path set below.
            BaseReportParam rptParam = new BaseReportParam
            {
                ReportId = -1,
                ReportName = "LogLocation",
                ReportFormat = ReportFormat.Excel,
                Template = "LogLocation.xls",
                Data = ds
            };
            BaseWebReportProvider provider = new BaseWebReportProvider
            {
                Credential = this.Credential,
                Path = HttpContext.Current.Request.MapPath("~/Template/Report/")
            };
            provider.Generate(rptParam);
        }

        #endregion

        #region Method

        private void InitControls()
        {
            // Both bounds start at today's date until the user changes them.
            txtStartDate.Text = System.DateTime.Now.ToShortDateString();
            txtEndDate.Text = System.DateTime.Now.ToShortDateString();

            // The roles are compared in lower case. Any role other than "hr" or "admin" disables
            // the grouping filter.
            if (SignInToken.Role == "hr" || SignInToken.Role == "admin")
                ddlGrouping.Enabled = true;
            else ddlGrouping.Enabled = false;
        }

        private void BindData()
        {
            LocationParam param = new LocationParam
            {
                Query =
                {
                    GreaterEqualDate = txtStartDate.Text.ToDateTimeNull(),
                    LesserEqualDate = txtEndDate.Text.ToDateTimeNull(),
                    InEmpNo = SelectedEmployees.Split(',').ToList(),
                    Module = "System"
                },

                //Assign OrderBy property
                OrderBy = LocationParam.OrderBys.DateTimeIn
            };

            // With the checkbox ticked, the employee list is dropped and the query filters on
            // UserId "ADMIN" instead.
            if (chkAdmin.Checked)
            {
                param.Query.InEmpNo.Clear();
                param.Query.UserId = "ADMIN";
            }

            System.Data.DataTable dt = new LocationHandler(Credential).Get(param);

            // The pager is configured from the full table before the grid is bound to it.
            this.custPager.SetPager(dt, null, this.gvLocationLog);

            this.gvLocationLog.DataSource = dt;
            this.gvLocationLog.DataBind();
        }

        #endregion
    }
}
