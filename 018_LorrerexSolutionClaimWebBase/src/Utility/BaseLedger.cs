/*
 * Provides a general-ledger export page for entry and hr users. On the first request it fills the
 * claim-code, year and lock-period lists; GetControls then reads stored LedgerControl settings to
 * choose which filter rows are visible and which formats and cycles are offered. On export,
 * GenerateLedger copies only the visible filters into a LedgerParam, has LedgerManager validate
 * it, and on success passes it to BaseLedgerProvider. The dfMapping data filter is configured in
 * Page_Init and supplies the field grouping.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Ledgers;
using Lorrerex.Solution.Claim.Business.Managers;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Ledgers;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Utility
{
    public class BaseLedger : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected HtmlContainerControl tbLedger;
        protected HtmlContainerControl trGrouping;
        protected UserControl dfMapping;
        protected HtmlContainerControl trClaimCode;
        protected Label lblClaimCode;
        protected BaseUiMultiSelect ddlClaimCode;
        protected HtmlContainerControl trSubmissionDate;
        protected Label lblSubmissionDate;
        protected BaseUiDatePicker dpSubmissionStartDate;
        protected Label lblSubmissionDateTo;
        protected BaseUiDatePicker dpSubmissionEndDate;
        protected HtmlContainerControl trDateRange;
        protected Label lblDateRange;
        protected BaseUiDatePicker dpStartDate;
        protected Label lblDateTo;
        protected BaseUiDatePicker dpEndDate;
        protected HtmlContainerControl trPayrollPeriod;
        protected Label lblPayrollPeriod;
        protected DropDownList ddlYear;
        protected DropDownList ddlPeriod;
        protected HtmlContainerControl trCycle;
        protected Label lblCycle;
        protected DropDownList ddlCycle;
        protected HtmlContainerControl trLedgerFormat;
        protected Label lblLedgerFormat;
        protected DropDownList ddlLedgerFormat;
        protected HtmlContainerControl trGroupBy;
        protected Label lblGroupBy;
        protected DropDownList ddlGroupBy;
        protected HtmlContainerControl trSortBy;
        protected Label lblSortBy;
        protected DropDownList ddlSortBy;
        protected HtmlContainerControl trDocumentDate;
        protected Label lblDocumentDate;
        protected BaseUiDatePicker dpDocumentDate;
        protected HtmlContainerControl trLock;
        protected Label lblLockPeriodCycle;
        protected DropDownList ddlLockPeriod;
        protected DropDownList ddlLockCycle;
        protected CheckBox chkLock;
        protected Button btnExport;

        /// <summary>
        /// Runs before Page_Load on every request. This way the data filter already has the module
        /// token and the claim flow type when GetControls binds it and when GenerateLedger reads
        /// its grouping.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only "entry" and "hr" use the page; other roles get it hidden. Order matters:
            // FillDdlClaimCode checks trClaimCode.Visible before GetControls applies the stored
            // visibility settings.
            switch (Credential.Role)
            {
                case "entry":
                case "hr":
                    if (!Page.IsPostBack)
                    {
                        InitDate();
                        FillDdlClaimCode();
                        FillDdlPeriodYear();
                        FillDdlLockPeriod();
                        GetControls();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            // Runs on every request, postbacks included, whenever both date boxes are empty,
            // whatever the role.
            if (string.IsNullOrEmpty(dpStartDate.Text) && string.IsNullOrEmpty(dpEndDate.Text)) InitDate();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            GenerateLedger();
        }

        private void FillDdlClaimCode()
        {
            if (trClaimCode.Visible)
            {
                var manager = new DropDownListManager(Credential, ClaimToken);
                var dts = manager.GetCategory("MED");
                BindDdl(ddlClaimCode, dts, false, "CODE", "DESC");
            }
        }

        private void FillDdlPeriodYear()
        {
            // The year list holds a blank entry, then the previous and current year of the sign-in
            // log date; for example, log year Y gives "", Y-1, Y. Choosing the blank year makes
            // the payroll period blank in GenerateLedger.
            var now = SignInToken.LogDateTime.ToDateTime().Year;
            ddlYear.Items.Add("");
            ddlYear.Items.Add((now - 1).ToString(CultureInfo.InvariantCulture));
            ddlYear.Items.Add(now.ToString(CultureInfo.InvariantCulture));
        }

        private void FillDdlLockPeriod()
        {
            // Adds a blank entry, then the twelve months of the credential's year as yyyyMM; year
            // Y gives Y01 to Y12.
            ddlLockPeriod.Items.Add("");
            for (var i = 1; i <= 12; i++)
            {
                ddlLockPeriod.Items.Add(new DateTime(Credential.Year.ToInt(), i, 1).ToString("yyyyMM"));
            }
        }

        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else SignInToken.Location = "Export GL";
        }

        private void InitDate()
        {
        }

        private void GenerateLedger()
        {
            // ClientName falls back to "Standard" when no GL company code is set. LedgerFormat is
            // the integer value of the selected format item, which GetControls fills with 1, 2 or
            // 3. The optional fields below are copied only when their row is visible.
            var param = new LedgerParam
            {
                ClientName = !string.IsNullOrEmpty(ClaimToken.GlCompanyCode) ? ClaimToken.GlCompanyCode : "Standard",
                LedgerFormat = (LedgerFormat)ddlLedgerFormat.SelectedValue.ToInt(),
                MapFieldGrouping = ((BaseDataFilter)dfMapping).MapFieldGrouping,
                StartDate = dpStartDate.Text.ToDate(),
                EndDate = dpEndDate.Text.ToDate(),
                GroupBy = ddlGroupBy.SelectedValue,
                SortBy = ddlSortBy.SelectedValue,
            };
            if (trSubmissionDate.Visible)
            {
                param.SubmissionStartDate = dpSubmissionStartDate.Text.ToDate();
                param.SubmissionEndDate = dpSubmissionEndDate.Text.ToDate();
            }
            if (trClaimCode.Visible) param.ClaimCode = ddlClaimCode.Values;
            // The period is the year followed by the period value; year Y with period 03 gives
            // "Y03". If either is blank, the period is an empty string.
            if (trPayrollPeriod.Visible) param.Period =
                (string.IsNullOrEmpty(ddlYear.SelectedValue) || string.IsNullOrEmpty(ddlPeriod.SelectedValue)) ? "" : ddlYear.SelectedValue + ddlPeriod.SelectedValue;
            if (trCycle.Visible) param.Cycle = ddlCycle.SelectedValue;
            if (trDocumentDate.Visible) param.DocumentDate = dpDocumentDate.Text.ToDate();
            // Lock values are sent only when the lock row is shown and the box is ticked;
            // otherwise IsLock is not set here.
            if (trLock.Visible && chkLock.Checked)
            {
                param.IsLock = true;
                param.LockPeriod = ddlLockPeriod.SelectedValue;
                param.LockCycle = ddlLockCycle.SelectedValue;
            }

            var manager = new LedgerManager(Credential, ClaimToken);

            // Validation runs before any export. A failed result shows its message in a message
            // box, and nothing is exported.
            var result = manager.Validate(param);

            if (!result.Ok)
            {
                MsgBox.Prompt(Page, result.Message);
                return;
            }

            //export
            var provider = new BaseLedgerProvider { Param = param, Token = ClaimToken, Credential = Credential };
            provider.Get(param);
        }

        /// <summary>
        /// Applies the stored ledger settings; when none are returned, every row keeps the
        /// visibility set in the page markup. The data filter is bound here, only after it has
        /// received its grouping settings.
        /// </summary>
        public void GetControls()
        {
            var setting = (LedgerControl)new LedgerManager(Credential, ClaimToken).GetControls<LedgerControl>();

            if (setting != null)
            {
                // The grouping row shows only when at least one grouping is configured.
                trGrouping.Visible = setting.MapFieldGrouping != null && setting.MapFieldGrouping.Count > 0;
                ((BaseDataFilter)dfMapping).VisibleEmpLookUp = setting.VisibleEmpLookUp;
                ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = setting.MapFieldGrouping;
                ((BaseDataFilter)dfMapping).BindData();
                trClaimCode.Visible = setting.ClaimCode;
                trSubmissionDate.Visible = setting.SubmissionDate;
                trDateRange.Visible = setting.DateRange;
                trLedgerFormat.Visible = setting.Format;
                trPayrollPeriod.Visible = setting.Period;
                trCycle.Visible = setting.Cycle;
                trGroupBy.Visible = setting.GroupBy;
                trSortBy.Visible = setting.SortBy;
                trDocumentDate.Visible = setting.DocumentDate;
                trLock.Visible = setting.Lock;
                // Format codes map to display names: "1" Excel, "2" Text, "3" Csv; other codes are
                // skipped. The list is cleared first, so the markup's items are replaced only when
                // Formats is set.
                if (setting.Formats != null)
                {
                    ddlLedgerFormat.Items.Clear();
                    foreach (var format in setting.Formats)
                    {
                        switch (format)
                        {
                            case "1":
                                ddlLedgerFormat.Items.Add(new ListItem("Excel", format));
                                break;
                            case "2":
                                ddlLedgerFormat.Items.Add(new ListItem("Text", format));
                                break;
                            case "3":
                                ddlLedgerFormat.Items.Add(new ListItem("Csv", format));
                                break;
                        }
                    }
                }

                if (setting.Cycles != null)
                {
                    ddlCycle.Items.Clear();
                    foreach (var cycle in setting.Cycles)
                    {
                        // Each cycle serves as both the text and the value of its item.
                        ddlCycle.Items.Add(new ListItem(cycle, cycle));
                    }
                }
            }
        }
    }
}
