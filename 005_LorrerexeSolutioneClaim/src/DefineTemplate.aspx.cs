/*
 * Lists claim templates in an editable grid and saves one row at a time through
 * ClaimTemplateAdapter. The company and template-file lookup tables are cached in ViewState after
 * their first load. The table bound on the first request is kept under VsData as a snapshot, used
 * to find a row's old code when its code is edited. Editing hides the links on other rows.
 * Updating may carry a code change into related records. Deleting removes the template and, by its
 * code, related sub-claim, setting, benefit scheme, group field and email rows. Some columns show
 * only when session flags enable them.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using System.Web.Configuration;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class DefineTemplate : FrontEndBasePage
    {
        private const string VsTemplateFile = "dtTemplateFile";
        private const string VsCompanyCode = "dtCompanyCode";
        private const string VsData = "VsData";
        /// <summary>
        /// These are positions in gvClaimTemplate.Columns whose visibility BindData sets from
        /// session flags, so they must follow the markup's column order.
        /// </summary>
        private const int CappingExceptionCol = 8;
        private const int DependancyCol = 9;
        private const int CompanyCodeCol = 10;

        //***********************************************************\\
        //       PROPERTIES
        //***********************************************************\\
        public DataTable DtTemplateFile
        {
            // Queried only on first access and then kept in ViewState, so later postbacks reuse
            // the table without a database call at the cost of a larger view state.
            get
            {
                if (ViewState[VsTemplateFile] == null)
                {
                    OpenDB();
                    DataTable dt = new DropDownListDataManager().GetDropdownListTemplate(ref DbConn).ToTable();
                    CloseDB();

                    ViewState.Add(VsTemplateFile, dt);
                    return dt;
                }
                return (DataTable)ViewState[VsTemplateFile];
            }
        }

        public DataTable DtCompanyCode
        {
            // Cached the same way. RowDataBound reads this for every data row, so without the
            // cache each row would query the database.
            get
            {
                if (ViewState[VsCompanyCode] == null)
                {
                    OpenDB();
                    DropDownListDataManager oDropDownListDataManager = new DropDownListDataManager();

                    var dt = oDropDownListDataManager.GetDropDownListCat(ref DbConn, DropDownListCategory.Company, "").ToTable();
                    CloseDB();

                    ViewState.Add(VsCompanyCode, dt);
                    return dt;
                }
                return (DataTable)ViewState[VsCompanyCode];
            }
        }
        //***********************************************************\\
        //       PAGE METHOD
        //***********************************************************\\
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound only on first load and restores itself from view state on
            // postbacks. Each event handler rebinds when it changes data or edit mode.
            if (!IsPostBack)
            {
                BindData();

                // Stores the table just bound as the code snapshot that RowUpdating filters by ID.
                // After this, only StoreDataToViewState replaces it.
                if (ViewState[VsData] == null && gvClaimTemplate.DataSource != null)
                    ViewState.Add(VsData, gvClaimTemplate.DataSource);
            }
        }

        protected void Initialization()
        {
        }
        //***********************************************************\\
        //       PAGE EVENT
        //***********************************************************\\
        protected void gvClaimTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex and rebinding switches that row to its edit template.
            this.gvClaimTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Sets up each data row. While a row is being edited, only that row keeps its edit and
        /// delete links; otherwise delete asks for confirmation. Flag labels become yes/no text and
        /// dependency codes become display text. Edit controls are preselected from the row's data.
        /// </summary>
        protected void gvClaimTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                LinkButton lbEdit = ((LinkButton)e.Row.Cells[0].Controls[0]);
                LinkButton lbDelete = ((LinkButton)e.Row.Cells[1].Controls[0]);
                if (gvClaimTemplate.EditIndex > -1)
                {
                    // With EditIndex set, every other row loses both links, so only one row can be
                    // changed or deleted at a time.
                    lbDelete.Visible = (gvClaimTemplate.EditIndex == e.Row.RowIndex);
                    lbEdit.Visible = (gvClaimTemplate.EditIndex == e.Row.RowIndex);

                }
                else
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");

                Label lblIsTransportClaim = (Label)e.Row.FindControl("lblIsTransportClaim");
                if (lblIsTransportClaim != null)
                {
                    lblIsTransportClaim.Text = lblIsTransportClaim.Text.Trim().ReturnYesNo();
                }

                Label lblPendingAmt = (Label)e.Row.FindControl("lblPendingAmt");
                if (lblPendingAmt != null)
                {
                    lblPendingAmt.Text = lblPendingAmt.Text.Trim().ReturnYesNo();
                }


                Label lblCappingException = (Label)e.Row.FindControl("lblCappingException");
                if (lblCappingException != null)
                {
                    lblCappingException.Text = lblCappingException.Text.Trim().ReturnYesNo();
                }

                Label lblDependency = (Label)e.Row.FindControl("lblDependency");
                if (lblDependency != null)
                {
                    // Codes found in GetDependency show their mapped text; unknown codes are shown
                    // unchanged.
                    lblDependency.Text = eClaimResources.GetDependency.ContainsKey(lblDependency.Text) ? eClaimResources.GetDependency[lblDependency.Text] : lblDependency.Text;
                }


                MultiSelectDropDownList ucCompanyCode = (MultiSelectDropDownList)e.Row.FindControl("ucCompanyCode");
                if (ucCompanyCode != null)
                {
                    ucCompanyCode.TextFieldName = "NAME";
                    ucCompanyCode.ValueFieldName = "ID";
                    // The picker binds the cached company table with NAME as text and ID as value,
                    // then takes the row's MCODE as its text.
                    ucCompanyCode.DataBind(DtCompanyCode);

                    if (drv != null)
                    {
                        ucCompanyCode.Text = drv["MCODE"].ToTrim();
                    }
                }

                if (drv != null)
                {
                    DropDownList ddlTemplateFile = (DropDownList)e.Row.FindControl("ddlTemplateFile");
                    if (ddlTemplateFile != null)
                    {
                        ControlUtil.SelectByValue(ddlTemplateFile, drv["TEMPLATE_FILE"].ToTrim());
                    }

                    DropDownList ddlDependency = (DropDownList)e.Row.FindControl("ddlDependency");
                    if (ddlDependency != null)
                    {
                        ddlDependency.DataSource = eClaimResources.GetDependency;
                        ddlDependency.DataBind();
                        // The blank item is inserted after DataBind so the bind doesn't clear it,
                        // giving an empty MAP_REF a matching entry.
                        ddlDependency.Items.Insert(0, new ListItem("", ""));
                        ControlUtil.SelectByValue(ddlDependency, drv["MAP_REF"].ToTrim());
                    }

                    HtmlSelect ddlCompanyCode = (HtmlSelect)e.Row.FindControl("ddlCompanyCode");
                    if (ddlCompanyCode != null && DtCompanyCode != null && DtCompanyCode.Rows.Count > 0)
                    {
                        ddlCompanyCode.Multiple = true;
                        foreach (DataRow item in DtCompanyCode.Rows)
                        {
                            var value = item["ID"].ToTrim();
                            ListItem li = new ListItem(item["NAME"].ToTrim(), value);
                            // MCODE holds comma-separated company IDs. For MCODE 2,5 the options
                            // with IDs 2 and 5 are marked selected. Parts are not trimmed after
                            // Split, so a part like " 5" would not match 5.
                            BindSelectedValue(li, drv["MCODE"].ToTrim().Split(','));
                            ddlCompanyCode.Items.Add(li);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EditIndex -1 with a rebind returns every row to read-only mode with its links restored.
        /// </summary>
        protected void gvClaimTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.gvClaimTemplate.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Builds a ClmTemplateItem from the edit row's controls, taking the ID from the first data
        /// key and using category MED.
        /// </summary>
        protected void gvClaimTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvClaimTemplate.Rows[e.RowIndex];
            string iIndex = gvClaimTemplate.DataKeys[e.RowIndex].Values[0].ToString();
            string sCode = ((TextBox)row.FindControl("txtClaimCode")).Text.Trim();
            var item = new ClmTemplateItem();
            item.Id = iIndex.ToInt32();
            item.Code = sCode;
            item.Category = "MED";
            item.TemplateFile = ((DropDownList)row.FindControl("ddlTemplateFile")).SelectedValue.Trim();
            item.Description = ((TextBox)row.FindControl("txtTemplateHeader")).Text.Trim();
            item.MapField = ((TextBox)row.FindControl("txtAllowanceCode")).Text.Trim();
            item.IsTransportClaim = ((CheckBox)row.FindControl("chkIsTransportClaim")).Checked;
            item.IncludingPending = ((CheckBox)row.FindControl("chkPendingAmt")).Checked;
            item.ProceedExceeded = ((CheckBox)row.FindControl("chkCappingException")).Checked;
            item.Dependency = ((DropDownList)row.FindControl("ddlDependency")).SelectedValue;
            // The company list is an HTML select, so its choices are read from the posted form by
            // name. Multiple selected values come back comma-joined, the same format RowDataBound
            // splits from MCODE.
            item.CompanyCode = Request[((HtmlSelect)row.FindControl("ddlCompanyCode")).Name] as string;


            var ada = new ClaimTemplateAdapter();
            OpenDB();
            // The check runs before Update writes the new code.
            bool bCodeChanged = ada.IsCodeChanged(ref DbConn, iIndex.ToInt32(), sCode);
            // On failure the row stays in edit mode, because EditIndex is not reset, and no rebind
            // happens.
            if (!ada.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            if (bCodeChanged)
            {
                // The old code is taken from the VsData snapshot by ID. If the ID is not there or
                // its code is empty, UpdateCodeChanged is skipped.
                var dt = new DataView((DataTable)ViewState[VsData]) { RowFilter = "ID='" + iIndex.ToInt32() + "'" };
                if (dt.Count > 0)
                {
                    string oriReference = dt[0].Row["CODE"].ToTrim();
                    if (!string.IsNullOrEmpty(oriReference))
                        ada.UpdateCodeChanged(ref DbConn, oriReference, sCode);
                }
            }

            // EditIndex is reset before BindData so the rebind shows the saved row read-only.
            this.gvClaimTemplate.EditIndex = -1;
            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            CloseDB();
            BindData();
            // Refreshes the snapshot from the table just bound (a postback's grid holds none before),
            // only if one exists, so the next rename compares against the current codes.
            StoreDataToViewState();
        }

        /// <summary>
        /// Data key 0 is the template ID and key 1 its code. The template row is deleted by ID, and
        /// related tables are cleared by code only when the code is non-empty, all over one
        /// connection.
        /// </summary>
        protected void gvClaimTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataKey key = this.gvClaimTemplate.DataKeys[e.RowIndex];
            if (key != null)
            {
                string sIndex = key.Values[0].ToTrim();
                string sCode = key.Values[1].ToTrim();

                if (!string.IsNullOrEmpty(sIndex))
                {
                    OpenDB();
                    var ada = new ClaimTemplateAdapter();
                    if (!string.IsNullOrEmpty(sIndex))
                    {
                        ada.Delete(ref DbConn, sIndex.ToInt32());
                    }

                    if (!string.IsNullOrEmpty(sCode))
                    {
                        new SubClaimAdapter().DeleteBasedOnCode(ref DbConn, sCode);
                        new AddSettingAdapter().DeleteBasedOnCode(ref DbConn, sCode);
                        new BenefitSchemeAdapter().DeleteBasedOnClaimCode(ref DbConn, sCode);
                        new GroupFieldAdapter().DeleteBasedOnCode(ref DbConn, sCode);
                        new EmailTemplateAdapter().DeleteBasedOnCode(ref DbConn, sCode);
                        new EmailMappingAdapter().DeleteBasedOnCode(ref DbConn, sCode);
                    }
                    CloseDB();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                    BindData();
                }
            }
        }
        //***********************************************************\\
        //       EVENT DATA
        //***********************************************************\\
        protected void BindData()
        {
            OpenDB();
            var ada = new ClaimTemplateAdapter();
            DataTable dt = ada.GetClaimTemplate(ref DbConn);
            this.gvClaimTemplate.DataSource = dt.TrimDt();
            this.gvClaimTemplate.DataBind();

            gvClaimTemplate.Columns[CappingExceptionCol].Visible = EClaimSession.AllowExceeded;
            gvClaimTemplate.Columns[DependancyCol].Visible = EClaimSession.EnableSelfDependant;
            gvClaimTemplate.Columns[CompanyCodeCol].Visible = EClaimSession.EnableClaimCodeByCompany;

            CloseDB();
        }
        //***********************************************************\\
        //       COMMON METHOD
        //***********************************************************\\
        private void StoreDataToViewState()
        {
            // The null check means a page whose first load stored no snapshot never starts one
            // here.
            if (ViewState[VsData] != null)
                ViewState[VsData] = gvClaimTemplate.DataSource;
        }

        /// <summary>
        /// Marks the item selected when any value equals its value, ignoring case. It never clears
        /// a selection already set.
        /// </summary>
        private void BindSelectedValue(ListItem item, IEnumerable<string> sSelectedValue)
        {
            foreach (var s in sSelectedValue)
            {
                if (s.EqualsIgnoreCase(item.Value))
                {
                    item.Selected = true;
                }
            }
        }
        /// <summary>
        /// Inserts a placeholder MED template, then leaves edit mode and rebinds so the new row
        /// appears and can be edited.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            var ada = new ClaimTemplateAdapter();
            var item = new ClmTemplateItem();

            item.Category = "MED";
            // The code is a single space rather than empty. RowDeleting trims it to empty, so
            // deleting an unedited placeholder leaves the related tables alone.
            item.Code = " ";

            OpenDB();
            if (!ada.Insert(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Add New Template");
                return;
            }
            CloseDB();

            this.gvClaimTemplate.EditIndex = -1;
            BindData();
            MsgBox.MsgPrompt(Page, "Record Added Successfully.");
        }
    }
}
