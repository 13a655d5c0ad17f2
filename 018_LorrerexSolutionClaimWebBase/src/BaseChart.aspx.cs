/*
 * Renders claim charts: the user picks a chart, a date range, an employee grouping filter and a
 * claim code, and ChartManager returns the chart markup and script, which are written into two
 * literals. A request with a non-empty "value" key runs in dashboard mode. In that mode the site
 * map bar and layout classes are dropped, only header controls named in the "filter" key are
 * shown, and charts come from the "dashboard" category with the chart named by "value"
 * preselected. The first load sets default dates, fills both drop-downs, applies the chosen
 * chart's control settings and renders. Later postbacks render again through the button and
 * drop-down handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using CodeHandler = Lorrerex.Solution.Claim.Business.Handlers.CodeHandler;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base
{
	public class BaseChart : BasePage
	{
		protected ScriptManager ScriptManager1;
		protected HtmlGenericControl header;
		protected HtmlContainerControl tbReport;
		protected HtmlContainerControl trChart;
		protected Label lblChart;
		protected DropDownList ddlChart;
		protected HtmlContainerControl trGrouping;
		protected UserControl dfMapping;
		protected HtmlContainerControl trDateRange;
		protected Label lblDateRange;
		protected BaseUiDatePicker dpStartDate;
		protected Label lblTo;
		protected BaseUiDatePicker dpEndDate;
		protected Button btnView;
		protected Button btnPrint;
		protected DropDownList ddlClaimCode;
		protected HtmlGenericControl content;
		protected HtmlGenericControl footer;
		protected Literal litChart;
		protected Literal litScript;
		public Actor Actor;
		/// <summary>
		/// Joins the selected employee values with commas, else the unselected ones. If both are
		/// null or empty it returns the literal string "NULL", which becomes EmpNo in the report
		/// parameters. For example, a selection of A1 and B2 gives "A1,B2".
		/// </summary>
		private string Employees
		{
			get
			{
				var filter = ((BaseDataFilter) dfMapping).FilterItem.EmpSelectedValues;
				var unfilter = ((BaseDataFilter)dfMapping).FilterItem.EmpUnSelectedValues;
				return ((filter != null) && (filter.Count > 0)) ? string.Join(",", filter) : (((unfilter != null) && (unfilter.Count > 0)) ? string.Join(",", unfilter) : "NULL");
			}
		}

		/// <summary>
		/// The same "value" key also serves as the chart name to preselect.
		/// </summary>
		private bool IsDashBoard { get { return !string.IsNullOrEmpty(Name); } }
		private string Name
		{
			get
			{
				return RequestKeys["value"];
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			// In dashboard mode the filter control gets no module token or flow type.
			if (IsDashBoard) return;
			((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
			((BaseDataFilter)dfMapping).FlowType = "claim";
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Runs on every request, before the first-load and postback branches.
			InitControls();
			if (!IsPostBack)
			{
				InitDate();
				FillDdl();
				GetControls();
				GenerateChart();
			}
			else
			{
				// Defaults are restored only when both date boxes are empty; a single filled box
				// is left as it is.
				if (string.IsNullOrEmpty(dpStartDate.Text) && string.IsNullOrEmpty(dpEndDate.Text))
				{
					InitDate();
				}

				// Rebinds the employee lookup when the grouping control caused this postback.
				if (((BaseDataFilter)dfMapping).IsPostBackGrouping())
					((BaseDataFilter)dfMapping).BindEmpLookUp();
			}
		}

		protected void btnView_Click(object sender, EventArgs e)
		{
			GenerateChart();
		}

		protected void ddlChart_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reloads the grouping settings and row visibility for the newly chosen chart before
			// rendering it.
			GetControls();
			((BaseDataFilter)dfMapping).BindData();
			GenerateChart();
		}

		protected void ddlClaimCode_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			GenerateChart();
		}

		private void FillDdl()
		{
			FillDdlClaimCode();
			FillDdlChart();
		}

		private void FillDdlChart()
		{
			GenerateChartList();

			// Any role outside these five hides the whole page, although the chart list has
			// already been filled.
			switch (Credential.Role)
			{
				case "admin":
				case "hr":
				case "sup":
				case "entry":
				case "emp":
					break;
				default:
					Page.Visible = false;
					break;
			}
		}

		private void FillDdlClaimCode()
		{
			// An employee gets only the claim codes their profile supports, worked out at the
			// sign-in active date. Other roles get the "MED" category list.
			if (Credential.Role == "emp")
			{

				var empManager = new EmpManager(Credential);
				var codeHandler = new CodeHandler(Credential);

				var emp = empManager.GetEmp(Credential.EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");
				var age = AppUtil.ReturnAge(emp.Dob.ToDateTime(), SignInToken.ActiveDate);
				// A plain difference of calendar years: a hire in December and an active date in
				// the next January give 1.
				var yearOfService = SignInToken.ActiveDate.Year - emp.HiredDate.ToDateTime().Year;
				var anniversary = AppUtil.ReturnAnniversary(emp.HiredDate.ToDateTime(), SignInToken.ActiveDate);
				// Stays -1 unless both placement bounds were found.
				var contractMonth = -1;
				var placementStart = DateTime.MinValue;
				var placementEnd = DateTime.MinValue;
				empManager.GetEmpPlacementPeriod(Credential.EmpNo, SignInToken.ActiveDate, ref placementStart, ref placementEnd);
				if (placementStart != DateTime.MinValue && placementEnd != DateTime.MinValue)
					contractMonth = AppUtil.ReturnContractMonth(placementStart, SignInToken.ActiveDate);

				var benefitScheme = empManager.GetEmpBenefitScheme(Credential.EmpNo, SignInToken.ActiveDate);
				// Restricted when hidden claims are enabled and this role is not among the roles
				// allowed to see them.
				var isRestricted = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);
				var claimCodes = codeHandler.GetClaimCodeSupport(Credential.EmpNo, benefitScheme, ClaimToken.IgnorePrefixCode, ClaimToken.HideClaimCodePrefix, ClaimToken.EnableInActiveCode, ClaimToken.EnableClaimCodeByCompany, emp.CompanyCode, ClaimToken.EnableRangeEntitlement, isRestricted, age, yearOfService, anniversary, contractMonth);
				BindDdl(ddlClaimCode, claimCodes, true);

			}
			else
			{
				var manager = new DropDownListManager(Credential, ClaimToken);
				var table = manager.GetCategory("MED");
				BindDdl(ddlClaimCode, table);
			}
		}

		private void InitControls()
		{
			// Hiding the page does not stop the rest of Page_Load from running.
			if (string.IsNullOrEmpty(Credential.Role))
			{
				Page.Visible = false;
			}
			else
			{
				SignInToken.Location = "Chart";
				Actor = new Actor(Credential.Role, "");

				if (!IsDashBoard) //is not dashboard
				{
					tbReport.Visible = true;

				}
				else //is dashboard
				{
					//smb
					if (Master != null)
						((BaseSiteMapBar)Master.FindControl("smb")).Visible = false;

					// Dropping the layout classes lets the chart render without the normal page
					// framing.
					header.Attributes.Remove("class");
					content.Attributes.Remove("class");
					footer.Attributes.Remove("class");

					var filters = RequestKeys["filter"];
					if (!string.IsNullOrEmpty(filters))
					{
						var arrFilter = filters.Split(',');
						// Each id in the comma list that matches a control inside the header is
						// shown; ids with no matching control are ignored.
						foreach (var finded in arrFilter.Where(id => header.FindControl(id) != null).Select(id => header.FindControl(id)))
						{
							finded.Visible = true;
						}
					}
					ddlClaimCode.Visible = true;
				}

			}
		}

		private void InitDate()
		{
			// Defaults to 1 January through 31 December of the sign-in year. StartDate and EndDate
			// in the query string each override their own bound.
			var year = SignInToken.Year.ToInt();
			var startDate = new DateTime(year, 1, 1);
			var endDate = new DateTime(year, 12, 31);
			if (!string.IsNullOrEmpty(Request.QueryString["StartDate"]))
				startDate = Request.QueryString["StartDate"].ToDateTime();
			if (!string.IsNullOrEmpty(Request.QueryString["EndDate"]))
				endDate = Request.QueryString["EndDate"].ToDateTime();
			// Written as dd/MM/yyyy; GenerateChart parses these boxes back with ToDateTime.
			dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
			dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
		}

		private void GenerateChart()
		{
			// Cleared first so that when no chart is selected, no output from an earlier render
			// remains.
			litChart.Text = "";
			litScript.Text = "";

			if (!string.IsNullOrEmpty(ddlChart.SelectedValue))
			{
				var chart = string.Empty;
				var script = string.Empty;
				// Derived from the "role" and "flow" request keys.
				var factor = ClaimToken.Role.GetRoleQueryCode(RequestKeys["role"], RequestKeys["flow"]);
				var param = new ReportParam
				{
					ReportId = ddlChart.SelectedValue.ToInt(),
					StartDate = dpStartDate.Text.ToDateTime(),
					EndDate = dpEndDate.Text.ToDateTime(),
					MapFieldGrouping = ((BaseDataFilter) dfMapping).MapFieldGrouping,
					EmpNo = Employees,
					UserId = SignInToken.UserId,
					LoginDate = SignInToken.ActiveDate,
					Actor = Actor,
					RoleQueryCode = factor,
					IsDashboardChart = IsDashBoard,
					EntitlementYear = Credential.Year.ToInt(),
					EntitlementMonth = Credential.Month.ToInt()
				};

				// ClaimCodes is set only when a code is chosen; otherwise ReportParam keeps
				// whatever it holds by default.
				if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
					param.ClaimCodes = ddlClaimCode.SelectedValue;

				var reportManager = new ChartManager(Credential, ClaimToken);
				// Returns the markup and script through the two ref strings.
				reportManager.GetChartJs(param, ref chart, ref script);
				litChart.Text = chart;
				litScript.Text = script;
			}
		}

		private void GenerateChartList()
		{
			string category;

			if (IsDashBoard) category = "dashboard";
			else category = "chart";

			var reportManager = new ChartManager(Credential, ClaimToken);
			var table = reportManager.GetCharts(category);

			// If no charts come back, the existing items are kept rather than cleared.
			if (table.Rows.Count > 0)
			{
				ddlChart.Items.Clear();
				foreach (DataRow row in table.Rows)
				{
					ddlChart.Items.Add(new ListItem(row["NAME"].ToTrim(), row["ID"].ToTrim()));
				}
			}

			if (ddlChart.Items.FindByText(Name) != null)
			{
				ddlChart.Items.FindByText(Name).Selected = true;
			}
		}

		/// <summary>
		/// Finds the report row for the chosen chart id and uses its VALUE column as a setting id
		/// to load a ReportControl. The setting's grouping is then pushed into the filter control
		/// and the chart and date-range rows are toggled. If any lookup yields nothing, the rows
		/// keep their previous visibility.
		/// </summary>
		public void GetControls()
		{
			var selectValue = ddlChart.SelectedValue;
			if (!string.IsNullOrEmpty(selectValue))
			{
				var reportId = selectValue.ToInt();
				var handler = new ReportHandler(Credential);
				var table = handler.Get(reportId);
				if (table != null && table.Rows.Count > 0)
				{
					var reportSettingId = table.Rows[0]["VALUE"].ToTrim();
					var reportManager = new ReportManager(Credential, ClaimToken);
					var setting = (ReportControl)reportManager.GetControls<ReportControl>(reportSettingId, ClaimToken.CustomKey);
					if (setting != null)
					{
						((BaseDataFilter) dfMapping).MapFieldGroupingSetting = setting.MapFieldGrouping;
						((BaseDataFilter) dfMapping).BindData();
						trChart.Visible = setting.ReportType;
						trDateRange.Visible = setting.DateRange;
					}
					
				}
			}
		}
	}
}
