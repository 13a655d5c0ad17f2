/*
 * Lets admin and hr users list, add, edit and delete yearly claim entitlements per employee in a
 * grid, and links to a spreadsheet import page. Three filters drive the grid: the employees
 * selected in the shared data-filter control, the claim-code multi-select and the year dropdown.
 * BindData reads all three on every rebind and asks EntitlementManager for the matching rows. The
 * year, employee and claim-code lookup tables are loaded once and cached in ViewState, then reused
 * by the header filters and by the dropdowns inside the edit row. Each grid event sets or clears
 * EditIndex before calling BindData, so the rebuilt grid shows the intended row in edit mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseAdjustEntitlement : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected UserControl dfMapping;
        protected Label lblClaimCode;
        protected BaseUiMultiSelect ddlClaimCode;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected CustomTextBox txtFilter;
        protected GridView gvEntitlement;
        protected Button btnImport;

        #endregion

        #region Property

        /// <summary>
        /// Returns the employees picked in the data filter, or null when none are picked, so
        /// BindData passes null rather than an empty list to GetAdjustEntitlement.
        /// </summary>
        private List<String> EmpNos
        {
            get
            {
                if (((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues != null && ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues.Count > 0)
                    return ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues;
                return null;
            }
        }

        /// <summary>
        /// Claim codes of category MED, fetched on first access and then kept in ViewState so later
        /// postbacks reuse the same table instead of querying again; it feeds both the claim-code
        /// filter and the claim-code dropdown of the edit row.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
                    var dt = dropDownListManager.GetCategory("MED", null, null, false);
                    ViewState.Add("VsMapClaim", dt);
                    return dt;
                }
                return (DataTable)ViewState["VsMapClaim"];
            }
        }

        /// <summary>
        /// Employees for the signed-in role as of the sign-in active date, cached in ViewState
        /// after the first read; only the edit row uses it, for its employee dropdown.
        /// </summary>
        private DataTable EmployeeTable
        {
            get
            {
                if (ViewState["VsEmployee"] == null)
                {
                    // The query code is derived from the user's role for the claim flow, so the
                    // employee list depends on who is signed in.
                    var queryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

                    var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
                    var dt = dropDownListManager.GetEmployee(queryCode, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);
                    ViewState.Add("VsEmployee", dt);
                    return dt;
                }
                return (DataTable)ViewState["VsEmployee"];
            }
        }

        /// <summary>
        /// Builds the selectable years as a two-column table whose code and text hold the same
        /// number, oldest first and ending at the sign-in year.
        /// </summary>
        private DataTable YearTable
        {
            get
            {
                if (ViewState["VsYear"] == null)
                {
                    var dt = new DataTable();
                    dt.Columns.Add("CODE");
                    dt.Columns.Add("DESC");

                    int baseYear = SignInToken.Year.ToInt();
                    // Counts down so rows come out in ascending order: with sign-in year Y and
                    // PeriodYearCount 3, i runs 2, 1, 0 and gives Y-2, Y-1, Y. A count of zero or
                    // less yields an empty table.
                    for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
                    {
                        var dr = dt.NewRow();
                        dr["CODE"] = (baseYear - i).ToString(CultureInfo.InvariantCulture);
                        dr["DESC"] = (baseYear - i).ToString(CultureInfo.InvariantCulture);
                        dt.Rows.Add(dr);
                    }

                    ViewState.Add("VsYear", dt);
                    return dt;
                }
                return (DataTable)ViewState["VsYear"];
            }
        }

        #endregion

        #region Event : Page Event

        /// <summary>
        /// Runs before Page_Load, so the data filter already has its module token, the claim flow
        /// type and its grouping setting when Page_Load binds it or checks its postbacks.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ((BaseDataFilter)this.dfMapping).ModuleToken = this.ClaimToken;
            ((BaseDataFilter)this.dfMapping).FlowType = "claim";
            ((BaseDataFilter)this.dfMapping).MapFieldGroupingSetting = this.GetGrouping("");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only admin and hr see the page; any other role falls to default and hides it,
            // including an empty role that InitControls has already hidden.
            switch (Credential.Role)
            {
                default:
                    Page.Visible = false;
                    break;

                case "admin":
                case "hr":
                    // On first load the filter, claim-code and year lists are filled before
                    // BindData, because BindData reads ddlYear.SelectedValue and
                    // ddlClaimCode.Values.
                    if (!Page.IsPostBack)
                    {
                        ((BaseDataFilter)dfMapping).BindData();

                        FillDdlClaimCode();
                        FillDdlYear();
                        BindData();
                    }
                    else
                    {
                        // On postback the grid is rebound here only when the data filter's
                        // grouping or employee lookup caused it, and a grouping change rebinds the
                        // employee lookup first; other postbacks rebind from their own event
                        // handlers.
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping()) ((BaseDataFilter)dfMapping).BindEmpLookUp();
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp()) BindData();
                    }

                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        { 
        }

        #endregion

        #region Event : GridView Event

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no data item and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = ((DataRowView) e.Row.DataItem);

                #region Label

                // Each field has a label for display rows and an input for the edit row;
                // FindControl returns null for whichever one the row's template lacks, so only the
                // matching branch runs.
                var lblYear = (Label) e.Row.FindControl("lblYear");
                if (lblYear != null && !String.IsNullOrEmpty(drv["YEAR"].ToTrim()))
                {
                    lblYear.Text = drv["YEAR"].ToTrim();
                }

                var ddlYear = (DropDownList) e.Row.FindControl("ddlYear");
                if (ddlYear != null)
                {
                    // Every edit row binds its own dropdown from the cached table and then selects
                    // the row's stored value.
                    BindDdl(ddlYear, YearTable, false, "CODE", "DESC");
                    ddlYear.SelectByValue(drv["YEAR"].ToTrim());
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !String.IsNullOrEmpty(drv["EMP_NAME"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMP_NAME"].ToTrim();
                }

                var ddlEmpNo = (DropDownList)e.Row.FindControl("ddlEmpNo");
                if (ddlEmpNo != null)
                {
                    BindDdl(ddlEmpNo, EmployeeTable, true, "EMP_NO", "EMP_NAME");
                    // The selection matches the row's EMPCODE against the dropdown's EMP_NO
                    // values, while the display label shows EMP_NAME.
                    ddlEmpNo.SelectByValue(drv["EMPCODE"].ToTrim());
                }

                var lblClaimCode = (Label) e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !String.IsNullOrEmpty(drv["MEDICAL_CODE"].ToTrim()))
                {
                    lblClaimCode.Text = drv["MEDICAL_CODE"].ToTrim();
                }

                var ddlClaimCode = (DropDownList) e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
                    ddlClaimCode.SelectByValue(drv["MEDICAL_CODE"].ToTrim());
                }

                var lblEntitlement = (Label) e.Row.FindControl("lblEntitlement");
                if (lblEntitlement != null && !String.IsNullOrEmpty(drv["ENTITLE"].ToTrim()))
                {
                    // Amounts show two decimals with group separators in the current culture, e.g.
                    // 1234.5 becomes 1,234.50 where the comma is the group separator.
                    lblEntitlement.Text = drv["ENTITLE"].ToDouble().ToString("#,##0.00");
                }

                var txtEntitlement = (CustomTextBox)e.Row.FindControl("txtEntitlement");
                if (txtEntitlement != null && !String.IsNullOrEmpty(drv["ENTITLE"].ToTrim()))
                {
                    txtEntitlement.Text = drv["ENTITLE"].ToDouble().ToString("#,##0.00");
                }

                #endregion
            }
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // EditIndex must be set before BindData so the data binding renders that row with its
            // edit template.
            gvEntitlement.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            BindData();
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The row id is the first data key, or 0 when the row has no key values; an id that is
            // not positive makes the save below an insert.
            int id = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            GridViewRow row = gvEntitlement.Rows[e.RowIndex];
            var entity = new EmpClaimEntity()
            {
                Id = id,
                Year = ((DropDownList)row.FindControl("ddlYear")).SelectedValue,
                EmpNo = ((DropDownList)row.FindControl("ddlEmpNo")).SelectedValue,
                ClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                Entitlement = Extensions.ToDouble(((CustomTextBox)row.FindControl("txtEntitlement")).Text),
            };

            #region Check Data

            // Looks up entries for the edited year, employee and claim code, passing the row id;
            // if any returned row has the edited year, the save is refused and the row stays in
            // edit mode.
            var tbEm = new EntitlementManager(Credential).GetAdjustEntitlement(entity.Year.ToInt(), entity.EmpNo, entity.ClaimCode, id);
            var drArr = tbEm.Select("YEAR='" + entity.Year+ "'");
            if (drArr.Length > 0)
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."),
                            PromptTypes.Alert);
                return;
            }

            #endregion

            #region Insert or Update

            // A positive id updates the existing record; anything else inserts a new one.
            if (entity.Id != null && entity.Id > 0) Handler.Update(entity);
            else Handler.Insert(entity);

            // Leaves edit mode and rebinds so the grid shows the stored values, including a newly
            // inserted row.
            gvEntitlement.EditIndex = -1;
            BindData();

            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.",
                    PromptTypes.Alert);

            #endregion
        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var entity = new EmpClaimEntity() { Id = id };

            // A row without a positive id, such as the unsaved row added by btnAddRow, is not
            // passed to Handler.Delete, so the click has no effect.
            if (entity.Id > 0)
            {
                Handler.Delete(entity);

                gvEntitlement.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.", PromptTypes.Alert);
            }
        }

        #endregion

        #region Event : Button Event

        /// <summary>
        /// Rebinds with an extra blank row at the top that is already in edit mode; the row exists
        /// only in this binding and is gone after the next rebind unless it is saved.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            // The query string holds the role as a single AES-encrypted text rather than as a
            // plain key and value.
            Response.Redirect("AdjustEntitlementImport.aspx?" +
                              EncryptUtil.AesEncrypt("role=" + Credential.Role));
        }

        #endregion

        #region Event : DropDownList Event

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the edit row before rebinding, because after a filter change the same index
            // would point at a different record.
            gvEntitlement.EditIndex = -1;
            BindData();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            BindData();
        }

        #endregion

        #region Method : BindData

        private void BindData(bool isInserting = false)
        {
            // The multi-select returns the codes joined by commas, e.g. "A,B" becomes the list A,
            // B; an empty selection passes null.
            var claimCodes = !String.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(new[] {','}).ToList() : null;

            var em = new EntitlementManager(Credential);
            var dt = em.GetAdjustEntitlement(ddlYear.SelectedValue.ToInt(), EmpNos, claimCodes);

            // The blank row gets only the selected year and is inserted at index 0, so EditIndex 0
            // opens it for editing; its other columns are empty, so RowDataBound leaves those
            // inputs blank.
            if (isInserting)
            {
                var drUnderDesign = dt.NewRow();
                drUnderDesign["YEAR"] = ddlYear.SelectedValue;
                dt.Rows.InsertAt(drUnderDesign, 0);
                gvEntitlement.EditIndex = 0;
            }

            gvEntitlement.DataSource = dt;
            gvEntitlement.DataBind();
            // Marks the header as TableHeader so it renders inside a thead element; HeaderRow can
            // be null, so it is checked first.
            if (gvEntitlement.HeaderRow != null) gvEntitlement.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        private void FillDdlClaimCode()
        {
            BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
        }

        private void FillDdlYear()
        {
            BindDdl(ddlYear, YearTable, false, "CODE", "DESC");

            // Preselects the sign-in year, which is the last entry YearTable produces.
            int baseYear = SignInToken.Year.ToInt();
            ddlYear.SelectedValue = baseYear.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Method : InitControls

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // A missing role hides the page; Page_Load still runs its role switch afterwards, and
            // its default branch hides the page again.
            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Adjust Entitlement";
        }

        #endregion
    }
}
