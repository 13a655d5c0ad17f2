/*
 * Shows the MED-category claim settings in a grid where the prorate and process methods can be
 * edited inline, a row deleted, or a row opened on a config page. It can also delete settings in
 * bulk or export many setup tables as one SQL script. Page_Load always runs InitControls first,
 * and only the hr and admin roles get a bound grid; any other role gets a hidden page. Each grid
 * event changes EditIndex or saves through Handler, then calls BindData so the rows are rebuilt.
 * The export reads each table through Handler and turns it into SQL text with a single SqlManager,
 * in a fixed order.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using FileUtil = Lorrerex.Solution.Claim.Core.Utils.FileUtil;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public partial class BaseDefineSetting : BasePage
    {
        #region "Events"

        /// <summary>
        /// InitControls runs before the role switch, so an empty role hides the page inside
        /// InitControls and then reaches the default branch, which hides it again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
            switch (this.Credential.Role)
            {
                case "hr":
                case "admin":
                    // On postbacks the grid is not rebound here, so the edit, update and delete
                    // handlers below read the submitted row controls before making their own
                    // BindData calls.
                    if (!this.Page.IsPostBack) { this.BindData(); }
                    break;
                default: this.Page.Visible = false; break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e) { }

        protected void gvClaimSetting_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "GOTO")
            {
                // The whole query, for example "role=admin&code=ABC", is AES-encrypted and becomes
                // the entire query string of DefineSettingConfig.aspx; a null command argument
                // yields "role=admin&code=".
                string strQuery = "role=" + this.Credential.Role + "&code=" + e.CommandArgument?.ToString();
                this.Response.Redirect("DefineSettingConfig.aspx?" + EncryptUtil.AesEncrypt(strQuery));
            }
        }

        protected void gvClaimSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cast needs a DataTable or DataView as the data source, which BindData
                // provides from Handler.Get.
                DataRowView rowView = (DataRowView)e.Row.DataItem;

                // Each control is null-checked, so a row whose template lacks a label or dropdown
                // is skipped; an empty or whitespace field value leaves the label's markup text in
                // place.
                Label lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(rowView["CODE"].ToTrim()))
                {
                    lblCode.Text = rowView["CODE"].ToTrim();
                }

                Label lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !string.IsNullOrEmpty(rowView["DESC"].ToTrim()))
                {
                    lblDesc.Text = rowView["DESC"].ToTrim();
                }

                Label lblProrateMethod = (Label)e.Row.FindControl("lblProrateMethod");
                if (lblProrateMethod != null && !string.IsNullOrEmpty(rowView["METHOD"].ToTrim()))
                {
                    // The stored METHOD code is used as a key into Resource.GetProrateMethod, so
                    // the label shows the mapped text rather than the raw code.
                    lblProrateMethod.Text = Resource.GetProrateMethod[rowView["METHOD"].ToTrim()];
                }

                DropDownList ddlProrateMethod = (DropDownList)e.Row.FindControl("ddlProrateMethod");
                if (ddlProrateMethod != null)
                {
                    BindDdl(ddlProrateMethod, Resource.GetProrateMethod, false);
                    // The blank item is inserted after binding, so a row with an empty stored
                    // METHOD selects it; RowUpdating then saves an empty ProrateMethod.
                    ddlProrateMethod.Items.Insert(0, new ListItem("", ""));
                    WebUtil.SelectByValue(ddlProrateMethod, rowView["METHOD"].ToTrim());
                }

                Label lblProcessMethod = (Label)e.Row.FindControl("lblProcessMethod");
                if (lblProcessMethod != null && !string.IsNullOrEmpty(rowView["PROCESS_METHOD"].ToTrim()))
                {
                    lblProcessMethod.Text = Resource.GetProcessMethod[rowView["PROCESS_METHOD"].ToTrim()];
                }

                DropDownList ddlProcessMethod = (DropDownList)e.Row.FindControl("ddlProcessMethod");
                if (ddlProcessMethod != null)
                {
                    // The process list follows the same pattern. A blank choice here is not saved
                    // as empty: RowUpdating replaces it with a default.
                    BindDdl(ddlProcessMethod, Resource.GetProcessMethod, false);
                    ddlProcessMethod.Items.Insert(0, new ListItem("", ""));
                    // The process dropdown is preselected with the PROCESS_METHOD the row holds,
                    // the same stored value the label above shows.
                    WebUtil.SelectByValue(ddlProcessMethod, rowView["PROCESS_METHOD"].ToTrim());
                }

                HiddenField hidIsTravelRequest = (HiddenField)e.Row.FindControl("hidIsTravelRequest");
                if (hidIsTravelRequest != null)
                {
                    // IS_REQUEST_FORM is kept in the row so RowUpdating can pick the default
                    // process method without reading the data again.
                    hidIsTravelRequest.Value = rowView["IS_REQUEST_FORM"].ToTrim();
                }

                IButtonControl btnGoTo = (IButtonControl)e.Row.FindControl("btnGoTo");
                if (btnGoTo != null)
                {
                    // Data key index 1 holds the code (RowDeleting reads it as Code), and it
                    // becomes the argument that the GOTO command puts into the redirect query.
                    btnGoTo.CommandArgument = gvClaimSetting.DataKeys[e.Row.DataItemIndex].Values[1].ToString();
                }
            }
        }

        protected void gvClaimSetting_RowEditing(Object sender, GridViewEditEventArgs e)
        {
            // Setting the index and then rebinding lets RowDataBound run again, so the chosen row
            // is rendered with its edit controls.
            gvClaimSetting.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        protected void gvClaimSetting_RowCancelingEdit(Object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 leaves no row in edit mode after the rebind.
            gvClaimSetting.EditIndex = -1;
            this.BindData();
        }

        protected void gvClaimSetting_RowUpdating(Object sender, GridViewUpdateEventArgs e)
        {
            // Data key index 0 is the Id; a row without key values gives Id 0.
            int id = gvClaimSetting.DataKeys[e.RowIndex].Values.Count > 0 ? (gvClaimSetting.DataKeys[e.RowIndex].Values[0]).ToInt() : 0;
            GridViewRow row = gvClaimSetting.Rows[e.RowIndex];
            CodeEntity item = new CodeEntity()
            {
                Id = id,
                ProrateMethod = ((DropDownList)row.FindControl("ddlProrateMethod")).SelectedValue,
                ProcessMethod = ((DropDownList)row.FindControl("ddlProcessMethod")).SelectedValue
            };
            // An empty process choice falls back to a default chosen by the hidden flag. When the
            // flag's value converts to true through ToBoolean, "default_travel" is stored;
            // otherwise "default" is stored.
            if (string.IsNullOrEmpty(item.ProcessMethod))
            {
                bool isTravelRequest = ((HiddenField)row.FindControl("hidIsTravelRequest")).Value.ToBoolean();
                item.ProcessMethod = isTravelRequest ? "default_travel" : "default";
            }

            // The save happens before the edit index is reset and the grid rebound, so the rebuilt
            // rows show the updated values before the prompt appears.
            this.Handler.Update(item);
            gvClaimSetting.EditIndex = -1;
            this.BindData();
            MsgBox.Prompt(this.Page, "Record has been updated.");
        }

        protected void gvClaimSetting_RowDeleting(Object sender, GridViewDeleteEventArgs e)
        {
            // Id and Code both come from the row's data keys, at indexes 0 and 1.
            CodeEntity item = new CodeEntity()
            {
                Id = gvClaimSetting.DataKeys[e.RowIndex].Values.Count > 0 ? (gvClaimSetting.DataKeys[e.RowIndex].Values[0]).ToInt() : 0,
                Code = (gvClaimSetting.DataKeys[e.RowIndex].Values.Count > 0 ? (gvClaimSetting.DataKeys[e.RowIndex].Values[1]).ToTrim() : "")
            };

            // When the Id is zero, nothing is deleted, the grid stays as it is, and no prompt is
            // shown.
            if (item.Id > 0)
            {
                this.Handler.Delete(item);
                gvClaimSetting.EditIndex = -1;
                this.BindData();
                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e) { this.BindData(); }

        protected void btnExport_Click(object sender, EventArgs e) { this.GenerateScripts(); }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The client-side confirm set in InitControls guards this bulk delete, which goes
            // through SqlManager rather than Handler. The grid is not rebound here.
            SqlManager mgr = new SqlManager(this.Credential, this.ClaimToken);
            mgr.DeleteSetting();
            MsgBox.Prompt(this.Page, "Record has been deleted.");
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e) { this.BindData(); }

        #endregion

        #region "Methods"

        private void BindData()
        {
            // Grid rows are the ClaimSetting field of the codes, newest update first. The Query
            // object must be cast to CodeQuerys to set Category to MED; a different Query type
            // throws InvalidCastException.
            CodeParam param = new CodeParam() { Field = CodeParam.Fields.ClaimSetting, OrderBy = CodeParam.OrderBys.DescUpdateDate };
            ((Shared.Params.Querys.CodeQuerys)param.Query).Category = "MED";
            gvClaimSetting.DataSource = Handler.Get<CodeEntity, CodeParam>(param);
            gvClaimSetting.DataBind();
            // Setting the header row's TableSection makes it render inside a thead element instead
            // of as an ordinary body row.
            gvClaimSetting.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Sets up the page on every request, including postbacks. With an empty role it hides the
        /// page and returns before any other setup.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(this.Credential.Role)) { this.Page.Visible = false; return; }
            this.SignInToken.Location = "Define Setting";
            // When the user cancels the confirm dialog, the script returns false, and the button's
            // postback is not sent.
            this.btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            // The footer is shown only when the claim token's EnableExportSetting is true.
            this.subFooter.Visible = this.ClaimToken.EnableExportSetting;
        }

        /// <summary>
        /// All sections share one SqlManager and go into one string. Each section ends with a
        /// newline, so consecutive sections never run together.
        /// </summary>
        private void GenerateScripts()
        {
            SqlManager sqlMgr = new SqlManager(this.Credential, this.ClaimToken);

            // The script begins with the declaration text from SqlUtil, and every section is
            // appended after it in the order listed.
            string strScript = SqlUtil.GetSqlDeclarationVariable();
            strScript += this.GetClaimCodeSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetSubClaimSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetCodeSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetBenefitSchemeSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetEntitlementSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetClaimApprovalSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetDefaultFlowSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetApprovalSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetSettingConfigSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMiscSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetCurrencySqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetGroupFieldSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetPerDiemSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetTravelExpSettingSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailHeaderSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailTemplateSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailRouteSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailCcGroupSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailCcDetailSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetMailCcRouteSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetGlCostCentreSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetGlAccountSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetGlTemplateSqlScript(sqlMgr) + Environment.NewLine;
            strScript += this.GetGlEmpVendorSqlScript(sqlMgr) + Environment.NewLine;
            // The string is converted to bytes before writing, so Content-Length below is the byte
            // count rather than the character count.
            byte[] result = FileUtil.WriteToStream(strScript);

            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=script.txt");
            // Formatting with the invariant culture keeps the header value a plain digit string
            // whatever the server culture is.
            HttpContext.Current.Response.AddHeader("Content-Length", result.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = "text/plain";
            HttpContext.Current.Response.BinaryWrite(result);
            // Ending the response stops the rest of the page from running, so no page markup is
            // added to the downloaded script.txt.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Claimed codes of category MED are read in ascending code order, which sets the row order
        /// SqlManager sees.
        /// </summary>
        private string GetClaimCodeSqlScript(SqlManager mgr)
        {
            CodeParam param = new CodeParam()
            {
                Field = CodeParam.Fields.ClaimedCode,
                OrderBy = CodeParam.OrderBys.CodeAsc
            };
            ((Shared.Params.Querys.CodeQuerys)param.Query).Category = "MED";
            DataTable dtbDB = this.Handler.Get<CodeEntity, CodeParam>(param);
            return mgr.GetClaimCodeSql(dtbDB);
        }

        /// <summary>
        /// Benefit schemes use category BEN and set no OrderBy, so their row order is whatever
        /// Handler returns by default.
        /// </summary>
        private string GetBenefitSchemeSqlScript(SqlManager mgr)
        {
            CodeParam param = new CodeParam()
            {
                Field = CodeParam.Fields.Scheme,
            };
            ((Shared.Params.Querys.CodeQuerys)param.Query).Category = "BEN";
            DataTable dtbDB = this.Handler.Get<CodeEntity, CodeParam>(param);
            return mgr.GetBenefitSchemeSql(dtbDB);
        }

        private string GetSettingConfigSqlScript(SqlManager mgr)
        {
            // Here Category is set through the object initializer on SettingParam's Query, with no
            // cast.
            SettingParam param = new SettingParam() { Field = SettingParam.Fields.Config, Query = { Category = "MED" } };
            DataTable dtbDB = this.Handler.Get<SettingEntity>(param);
            return mgr.GetSettingConfigSql(dtbDB);
        }

        private string GetApprovalSqlScript(SqlManager mgr)
        {
            // This is the shared ApprovalEntity filtered to module "Claim".
            // GetClaimApprovalSqlScript uses the ApprovalEntity of the claim namespace instead.
            Shared.Params.ApprovalParam param = new Shared.Params.ApprovalParam() { Query = { Module = "Claim" } };
            DataTable dtbDB = this.Handler.Get<Shared.Entities.ApprovalEntity>(param);
            return mgr.GetApprovalSql(dtbDB);
        }

        private string GetDefaultFlowSqlScript(SqlManager mgr)
        {
            // The default flow is built from every SupAccess row, because the param sets no
            // filter.
            DataTable dtbDB = this.Handler.Get<SupAccessEntity>(new SupAccessParam());
            return mgr.GetDefaultFlowSql(dtbDB);
        }

        private string GetEntitlementSqlScript(SqlManager mgr)
        {
            // EnableRangeEntitlement switches both queries to their Benefits field. MedSch rows
            // need a transaction number greater than 0 and come from a new MedSchHandler rather
            // than Handler, and both tables are converted together.
            MedSchParam param = new MedSchParam()
            {
                Field = (this.ClaimToken.EnableRangeEntitlement) ? MedSchParam.Fields.Benefits : MedSchParam.Fields.MedSch,
                Query = { GreaterTrnNo = 0 },
                Child = new Shared.Items.ChildItem()
            };
            DataTable dtbMedSch = new MedSchHandler(this.Credential).Get(param);
            MedTblParam param2 = new MedTblParam()
            {
                Field = (this.ClaimToken.EnableRangeEntitlement) ? MedTblParam.Fields.Benefits : MedTblParam.Fields.MedTbl,
                Query = { GreaterEqualMaxClaim = 0 }
            };
            DataTable dtbMedTbl = this.Handler.Get<MedTblEntity>(param2);
            return mgr.GetEntitlementSql(dtbMedSch, dtbMedTbl);
        }

        private string GetSubClaimSqlScript(SqlManager mgr)
        {
            // Sub-claims come from CodeManager.GetSubClaim instead of a param query through
            // Handler.
            DataTable dtbDB = new CodeManager(this.Credential).GetSubClaim();
            return mgr.GetSubClaimSql(dtbDB);
        }

        private string GetCodeSqlScript(SqlManager mgr)
        {
            // This filters on CategoryCode "Claim", unlike the other code queries, which set
            // Category.
            CodeParam param = new CodeParam() { Field = CodeParam.Fields.Code };
            ((Shared.Params.Querys.CodeQuerys)param.Query).CategoryCode = "Claim";
            DataTable dtbDB = this.Handler.Get<CodeEntity>(param);
            return mgr.GetCodeSql(dtbDB);
        }

        private string GetMiscSqlScript(SqlManager mgr)
        {
            // Only parameters of module "Claim" are exported.
            Shared.Params.ParamParam param = new Shared.Params.ParamParam() { Query = { Module = "Claim" } };
            DataTable dtbParameter = this.Handler.Get<Shared.Entities.ParamEntity>(param);
            return mgr.GetMiscSql(dtbParameter);
        }

        private string GetCurrencySqlScript(SqlManager mgr)
        {
            // The currency headers and their date-ordered details are read separately, then passed
            // to SqlManager as a pair.
            CurrencyParam param = new CurrencyParam() { Field = CurrencyParam.Fields.CoCurr };
            DataTable dtbCurrency = this.Handler.Get<CurrencyEntity>(param);

            CurrencyDetailParam param2 = new CurrencyDetailParam() { Field = CurrencyDetailParam.Fields.CoCurrDetail, OrderBy = CurrencyDetailParam.OrderBys.Date };
            DataTable dtbCurrencyDetail = this.Handler.Get<CurrencyDetailEntity>(param2);
            return mgr.GetCurrencySql(dtbCurrency, dtbCurrencyDetail);
        }

        private string GetGroupFieldSqlScript(SqlManager mgr)
        {
            // Group fields and their details are both read with the Basic field and date order,
            // then converted together.
            GroupFieldParam param = new GroupFieldParam() { Field = GroupFieldParam.Fields.Basic, OrderBy = GroupFieldParam.OrderBys.Date };
            DataTable dtbGroupField = this.Handler.Get<GroupFieldEntity>(param);
            GroupFieldDetailParam param2 = new GroupFieldDetailParam() { Field = GroupFieldDetailParam.Fields.Basic, OrderBy = GroupFieldDetailParam.OrderBys.Date };
            DataTable dtbGroupFieldDetail = this.Handler.Get<GroupFieldDetailEntity>(param2);
            return mgr.GetGroupFieldSql(dtbGroupField, dtbGroupFieldDetail);
        }

        private string GetMailHeaderSqlScript(SqlManager mgr)
        {
            // Mail headers are read without filters, and their details use the Basic field; both
            // tables form one section.
            DataTable dtbMailHeader = this.Handler.Get<MailHeaderEntity>(new MailHeaderParam());
            MailHeaderDetailParam param = new MailHeaderDetailParam() { Field = MailHeaderDetailParam.Fields.Basic, };
            DataTable dtbMailHeaderDetail = this.Handler.Get<MailHeaderDetailEntity>(param);
            return mgr.GetMailHeaderSql(dtbMailHeader, dtbMailHeaderDetail);
        }

        private string GetMailTemplateSqlScript(SqlManager mgr)
        {
            // Mail templates are unfiltered, and their details are read in date order.
            DataTable dtbMailTemplate = this.Handler.Get<MailTemplateEntity>(new MailTemplateParam());
            MailTemplateDetailParam param = new MailTemplateDetailParam() { Field = MailTemplateDetailParam.Fields.Basic, OrderBy = MailTemplateDetailParam.OrderBys.Date };
            DataTable dtbMailTemplateDetail = this.Handler.Get<MailTemplateDetailEntity>(param);
            return mgr.GetMailTemplateSql(dtbMailTemplate, dtbMailTemplateDetail);
        }

        private string GetMailRouteSqlScript(SqlManager mgr)
        {
            // Only the CoMailRoute field of the mail routes is read.
            MailRouteParam param = new MailRouteParam() { Field = MailRouteParam.Fields.CoMailRoute };
            DataTable dtbMailRoute = this.Handler.Get<MailRouteEntity>(param);
            return mgr.GetMailRouteSql(dtbMailRoute);
        }

        private string GetGlCostCentreSqlScript(SqlManager mgr)
        {
            // Cost centre mappings of category CST are read in ascending code order. Category
            // needs the cast, while the two IsNotNull flags below are set on Query directly.
            CodeParam param = new CodeParam()
            {
                Field = CodeParam.Fields.CostCentreMapping,
                OrderBy = CodeParam.OrderBys.CodeAsc
            };
            ((Shared.Params.Querys.CodeQuerys)param.Query).Category = "CST";
            param.Query.IsNotNullCode = true;
            param.Query.IsNotNullMapCode = true;
            DataTable dtbDB = this.Handler.Get<CodeEntity>(param);
            return mgr.GetGlCostCentreSql(dtbDB);
        }

        private string GetGlAccountSqlScript(SqlManager mgr)
        {
            // GL account mappings are ordered by SeqNo, which sets their order in the script.
            GlMappingParam param = new GlMappingParam() { Field = GlMappingParam.Fields.CoGlMapping, OrderBy = GlMappingParam.OrderBys.SeqNo };
            DataTable dtbCoGlMapping = this.Handler.Get<GlMappingEntity>(param);
            return mgr.GetGlAccountSql(dtbCoGlMapping);
        }

        private string GetGlTemplateSqlScript(SqlManager mgr)
        {
            // GL templates are ordered by date.
            GlTemplateParam param = new GlTemplateParam() { OrderBy = GlTemplateParam.OrderBys.Date };
            DataTable dtbGlTemplate = this.Handler.Get<GlTemplateEntity>(param);
            return mgr.GetGlTemplateSql(dtbGlTemplate);
        }

        private string GetGlEmpVendorSqlScript(SqlManager mgr)
        {
            // Employee vendor mappings are read with no filter.
            DataTable dtbEmpMapping = this.Handler.Get<GlEmpMappingEntity>(new GlEmpMappingParam());
            return mgr.GetGlEmpVendorSql(dtbEmpMapping);
        }

        private string GetMailCcGroupSqlScript(SqlManager mgr)
        {
            // The mail CC groups, their details and their routes are each read without filters and
            // written as three separate sections.
            DataTable dtbMailCcGroup = this.Handler.Get<MailCcEntity>(new MailCcParam());
            return mgr.GetMailCcGroupSql(dtbMailCcGroup);
        }

        private string GetMailCcDetailSqlScript(SqlManager mgr)
        {
            DataTable dtbMailCcGroupDetail = this.Handler.Get<MailCcDetailEntity>(new MailCcDetailParam());
            return mgr.GetMailCcDetailSql(dtbMailCcGroupDetail);
        }

        private string GetMailCcRouteSqlScript(SqlManager mgr)
        {
            DataTable dtbMailCcRoute = this.Handler.Get<MailCcRouteEntity>(new MailCcRouteParam());
            return mgr.GetMailCcRouteSql(dtbMailCcRoute);
        }

        private string GetPerDiemSqlScript(SqlManager mgr)
        {
            // Per diem rows are read with the Basic field.
            PerDiemParam param = new PerDiemParam() { Field = PerDiemParam.Fields.Basic };
            DataTable dtbPerDiem = this.Handler.Get<PerDiemEntity>(param);
            return mgr.GetPerDiemSql(dtbPerDiem);
        }

        private string GetTravelExpSettingSqlScript(SqlManager mgr)
        {
            // Travel expense settings are ordered by update date.
            TravelSettingParam param = new TravelSettingParam() { OrderBy = TravelSettingParam.OrderBys.UpdateDate };
            DataTable dtbTravelSetting = this.Handler.Get<TravelSettingEntity>(param);
            return mgr.GetTravelExpSettingSql(dtbTravelSetting);
        }

        private string GetClaimApprovalSqlScript(SqlManager mgr)
        {
            // Claim approvals use the default ApprovalParam, with no filter set.
            DataTable dtbApproval = this.Handler.Get<ApprovalEntity>(new ApprovalParam());
            return mgr.GetClaimApprovalSql(dtbApproval);
        }

        #endregion
    }
}
