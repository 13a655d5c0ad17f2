/*
 * Maintains medical claim entitlements per benefit scheme and claim code through two grids and a
 * small editor for benefit scheme codes. On the first request, Page_Load fills both filter
 * dropdowns and then binds the grids. Each postback handler changes data through Handler or a
 * manager, resets edit indexes, and rebinds gvEntitlement before gvDetail. That order matters
 * because BindDataDetail reads gvEntitlement's row count, and gvDetail_RowUpdating takes its
 * transaction number from gvEntitlement's first row. The ClaimToken flags for range and yearly
 * entitlement decide whether amounts sit on the main grid or in the detail grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Attributes;
using System.Globalization;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class EntitlementSetup : BasePage
    {
        #region Properties

        /// <summary>
        /// Each query-string value falls back to an empty string, so a missing key never throws
        /// here and simply means "no preset".
        /// </summary>
        private string BenefitScheme => RequestKeys.ContainsKey("scheme") ? RequestKeys["scheme"] : "";
        private string ClaimCode => RequestKeys.ContainsKey("code") ? RequestKeys["code"] : "";
        private string Url => RequestKeys.ContainsKey("url") ? RequestKeys["url"] : "";
        /// <summary>
        /// The claim-code lookup table is loaded once per page instance and cached in ViewState.
        /// Later postbacks, and every row bound in gvEntitlement_RowDataBound, reuse it instead of
        /// querying again.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    DropDownListManager mgr = new DropDownListManager(Credential, ClaimToken);
                    DataTable dt = mgr.GetCategory("MED", null, null, false);
                    ViewState.Add("VsMapClaim", dt);
                    return dt;
                }
                else
                    return (DataTable)ViewState["VsMapClaim"];
            }
        }

        #endregion Properties

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // InitControls has already hidden the page for an empty role. Here any role other than
            // hr or admin also hides it. Dropdowns must be filled before BindData because BindData
            // reads their SelectedIndex.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        FillDdlBenefitScheme();
                        FillDdlClaimCode();
                        BindData();
                        BindDataDetail();
                    }
                    break;

                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Column indexes into the grids' Columns collections that InitControls shows or hides.
        /// Entitlement and RangeType index gvEntitlement, while DependantType, DependantClaim and
        /// BlockYear index gvDetail, which is why two constants share the value 3. They must follow
        /// the column order in the markup.
        /// </summary>
        struct Column
        {
            public const Int32 Entitlement = 3;
            public const Int32 RangeType = 4;
            public const Int32 DependantType = 1;
            public const Int32 DependantClaim = 3;
            public const Int32 BlockYear = 6;
        }

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Fills whichever controls the row's current template holds. FindControl finds the label
        /// in item mode and the dropdown or text box in edit mode, so the null checks choose which
        /// branch runs.
        /// </summary>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

				Label lblBenefitScheme = (Label)e.Row.FindControl("lblBenefitScheme");
				if (lblBenefitScheme != null && !String.IsNullOrEmpty(drv["SCHEME_CODE"].ToTrim()))
				{
					lblBenefitScheme.Text = drv["SCHEME_CODE"].ToTrim();
				}

				// The benefit scheme list is matched by item text because the text carries the
				// scheme code, while the value is used elsewhere as the code record's Id.
				DropDownList ddlBenefitScheme = (DropDownList)e.Row.FindControl("ddlBenefitScheme");
				if (ddlBenefitScheme != null)
				{
					DropDownListManager mgrDdl = new DropDownListManager(Credential, ClaimToken);
					DataTable dtBen = mgrDdl.Get("BEN", null, null).ToTable();
					BindDdl(ddlBenefitScheme, dtBen, false, "CODE", "DESC");
					if (!string.IsNullOrEmpty(drv["SCHEME_CODE"].ToTrim()))
						ddlBenefitScheme.Items.FindByText(drv["SCHEME_CODE"].ToTrim()).Selected = true;
				}

				Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
				if (lblClaimCode != null && !String.IsNullOrEmpty(drv["CLAIM_CODE"].ToTrim()))
				{
					lblClaimCode.Text = DataUtil.GetCodeDesc(MapClaimTable, drv["CLAIM_CODE"].ToTrim());
				}

				DropDownList ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
				if (ddlClaimCode != null)
				{
					// The selection is reset to the first item before trying to match the stored
					// claim code, so a new blank row starts on the first entry.
					BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
					ddlClaimCode.SelectedIndex = 0;
					WebUtil.SelectByValue(ddlClaimCode, drv["CLAIM_CODE"].ToTrim());
				}

				Label lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
				if (lblEntitlement != null && !String.IsNullOrEmpty(drv["MAX_CLAIM"].ToTrim()))
				{
					// Amounts are shown with thousands separators and two decimals, e.g. 1500
					// becomes "1,500.00".
					lblEntitlement.Text = drv["MAX_CLAIM"].ToDecimal().ToString("#,##0.00");
				}
				CustomTextBox txtEntitlement = (CustomTextBox)e.Row.FindControl("txtEntitlement");
				if (txtEntitlement != null && !String.IsNullOrEmpty(drv["MAX_CLAIM"].ToTrim()))
				{
					txtEntitlement.Text = drv["MAX_CLAIM"].ToDecimal().ToString("#,##0.00");
				}

				Label lblRangeType = (Label)e.Row.FindControl("lblRangeType");
				// The range type is shown only when range entitlement is enabled, by looking up
				// the stored code in the Resource.GetRangeEntType dictionary.
				if (ClaimToken.EnableRangeEntitlement && lblRangeType != null && !String.IsNullOrEmpty(drv["RANGE_TYPE"].ToTrim()))
				{
					lblRangeType.Text = Resource.GetRangeEntType[drv["RANGE_TYPE"].ToTrim()];
				}

				DropDownList ddlRangeType = (DropDownList)e.Row.FindControl("ddlRangeType");
				if (ClaimToken.EnableRangeEntitlement && ddlRangeType != null)
				{
					BindDdl(ddlRangeType, Resource.GetRangeEntType, false);
					// The blank first item lets a row carry no range type.
					ddlRangeType.Items.Insert(0, new ListItem("", ""));
					ddlRangeType.SelectedIndex = 0;
					WebUtil.SelectByValue(ddlRangeType, drv["RANGE_TYPE"].ToTrim());
				}
			}
		}

		/// <summary>
		/// Both grids are rebound after changing the edit index so the edit template renders and
		/// the detail grid follows the main grid's new row count.
		/// </summary>
		protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
		{
			gvEntitlement.EditIndex = e.NewEditIndex;
			BindData();
			BindDataDetail();
		}

		protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
		{
			gvEntitlement.EditIndex = -1;
			BindData();
			BindDataDetail();
		}

		/// <summary>
		/// DataKeys value 0 is the entitlement table Id and value 1 is the transaction number that
		/// links the MedSch row to its MedTbl rows. Conditions carry the key each save matches on.
		/// </summary>
		protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
		{
			String id = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
			String trnNo = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[1].ToTrim() : "";
			GridViewRow row = gvEntitlement.Rows[e.RowIndex];
			MedTblEntity entMedTbl = new MedTblEntity
			{
				MaxClaim = ((CustomTextBox)row.FindControl("txtEntitlement")).Text.ToDouble(),
				TrnNo = trnNo.ToInt(),
				Conditions = new[] { new Lorrerex.Shared.Items.ConditionItem { Name = "Id", Value = id } },
			};
			MedSchEntity entMedSch = new MedSchEntity
			{
				SchemeCode = ((DropDownList)row.FindControl("ddlBenefitScheme")).SelectedItem.Text,
				ClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
				Conditions = new[] { new Lorrerex.Shared.Items.ConditionItem { Name = "TrnNo", Value = trnNo } },
			};
			MedSchParam param = new MedSchParam { Field = MedSchParam.Fields.Upper };
			if (ClaimToken.EnableRangeEntitlement) entMedSch.RangeType = ((DropDownList)row.FindControl("ddlRangeType")).SelectedValue;
			// Non-positive bounds are normalized so that an unset range covers 0 to 99, e.g. From
			// 0 stays 0 and To 0 becomes 99.
			entMedTbl.From = entMedTbl.From <= 0 ? 0 : entMedTbl.From;
			entMedTbl.To = entMedTbl.To <= 0 ? 99 : entMedTbl.To;
			// In flat mode the amount lives on this row, so values below 1 are rejected, e.g. 0.5.
			// In range or yearly mode the amounts are edited in gvDetail instead.
			if (!ClaimToken.EnableRangeEntitlement && !ClaimToken.EnableYearlyEntitlement && entMedTbl.MaxClaim < 1)
			{
				MsgBox.Prompt(Page, String.Format("{0} must be greater than {1}.", "Max Claim", "0"), PromptTypes.UnSorted);
				return;
			}
			BenefitSchemeManager mgr = new BenefitSchemeManager(Credential);
			// The duplicate check uses scheme, claim code and transaction number together.
			if (mgr.IsCodeExist(entMedSch.SchemeCode, entMedSch.ClaimCode, trnNo.ToInt()))
			{
				MsgBox.Prompt(Page, String.Format("Same record exists."), PromptTypes.UnSorted);
				return;
			}
			// An entitlement under the NONE scheme is refused when the manager reports no existing
			// record for NONE.
			if (!String.IsNullOrEmpty(entMedSch.SchemeCode) && entMedSch.SchemeCode == "NONE")
			{
				if (!mgr.IsCodeExist(entMedSch.SchemeCode, null, null))
				{
					MsgBox.Prompt(Page, "Unable to create Entitlement under NONE Benefit Scheme.", PromptTypes.UnSorted);
					return;
				}
			}
			// In range or yearly mode only the MedSch header row is saved here. A positive
			// transaction number means an existing row is updated.
			if (ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement)
			{
				if (!String.IsNullOrEmpty(trnNo) && trnNo.ToInt() > 0)
				{
					Handler.Update<MedSchEntity>(entMedSch, null, true);
				}
				else
				{
					// A new transaction number is one more than the TrnNo of the entity fetched
					// with Fields.Upper, e.g. 41 gives 42.
					Int32 newTrnNo = Handler.GetEntity<MedSchEntity>(param).TrnNo.ToInt() + 1;
					entMedSch.ClaimType = "0";
					entMedSch.TrnNo = newTrnNo.ToString(CultureInfo.InvariantCulture);
					Handler.Insert<MedSchEntity>(entMedSch, null, true);
				}
			}
			else
			{
				// In flat mode the entitlement table Id decides between update and insert, and
				// both rows are written together.
				if (!String.IsNullOrEmpty(id) && id.ToInt() > 0)
				{
					Handler.Update<MedSchEntity>(entMedSch, null, true);
					Handler.Update<MedTblEntity>(entMedTbl, null, true);
				}
				else
				{
					Int32 newTrnNo = Handler.GetEntity<MedSchEntity>(param).TrnNo.ToInt() + 1;
					entMedSch.ClaimType = "0";
					entMedSch.TrnNo = newTrnNo.ToString(CultureInfo.InvariantCulture);
					// The new transaction number is shared by both inserted rows, which is what
					// links the amount row to its header row.
					entMedTbl.TrnNo = newTrnNo;
					Handler.Insert<MedSchEntity>(entMedSch, null, true);
					Handler.Insert<MedTblEntity>(entMedTbl, null, true);
				}
			}
			gvEntitlement.EditIndex = -1;
			BindData();
			BindDataDetail();
			MsgBox.Prompt(Page, "Record has been updated.", PromptTypes.UnSorted);
		}

		/// <summary>
		/// All MedTbl rows sharing the transaction number are deleted before their MedSch header.
		/// Nothing happens unless the number is positive.
		/// </summary>
		protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
		{
			String trnNo = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[1].ToTrim() : "";
			MedTblEntity entMedTbl = new MedTblEntity
			{
				TrnNo = trnNo.ToInt(),
				Conditions = new[]
				{
					new Lorrerex.Shared.Items.ConditionItem { Name = "TrnNo", Value = trnNo },
				}
			};
			MedSchEntity entMedSch = new MedSchEntity
			{
				TrnNo = trnNo,
				Conditions = new[]
				{
					new Lorrerex.Shared.Items.ConditionItem { Name = "TrnNo", Value = trnNo },
				}
			};
			if (!String.IsNullOrEmpty(trnNo) && trnNo.ToInt() > 0)
			{
				Handler.Delete<MedTblEntity>(entMedTbl, null, true);
				Handler.Delete<MedSchEntity>(entMedSch, null, true);
				gvEntitlement.EditIndex = -1;
				BindData();
				BindDataDetail();
				MsgBox.Prompt(Page, "Record has been deleted.", PromptTypes.UnSorted);
			}
		}

		protected void gvDetail_RowCommand(object sender, GridViewCommandEventArgs e)
		{
		}

		/// <summary>
		/// Columns.Contains guards fields that the detail table may not return. Without it, reading
		/// a missing column would throw.
		/// </summary>
		protected void gvDetail_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				DataRowView drv = (DataRowView)e.Row.DataItem;

				Label lblDependantType = (Label)e.Row.FindControl("lblDependantType");
				if (lblDependantType != null && drv.Row.Table.Columns.Contains("DEPENDANT_TYPE") && !String.IsNullOrEmpty(drv["DEPENDANT_TYPE"].ToTrim()))
				{
					// An unknown dependant type code is shown as the raw code instead of failing
					// the dictionary lookup.
					lblDependantType.Text = Resource.GetDependantType.ContainsKey(drv["DEPENDANT_TYPE"].ToTrim()) ? Resource.GetDependantType[drv["DEPENDANT_TYPE"].ToTrim()] : drv["DEPENDANT_TYPE"].ToTrim();
				}

				DropDownList ddlDependantType = (DropDownList)e.Row.FindControl("ddlDependantType");
				if (ddlDependantType != null && drv.Row.Table.Columns.Contains("DEPENDANT_TYPE"))
				{
					BindDdl(ddlDependantType, Resource.GetDependantType, false);
					WebUtil.SelectByValue(ddlDependantType, drv["DEPENDANT_TYPE"].ToTrim());
				}

				Label lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
				if (lblEntitlement != null && !String.IsNullOrEmpty(drv["MAX_CLAIM"].ToTrim()))
				{
					lblEntitlement.Text = drv["MAX_CLAIM"].ToDouble().ToString("#,##0.00");
				}
				CustomTextBox txtEntitlement = (CustomTextBox)e.Row.FindControl("txtEntitlement");
				if (txtEntitlement != null && !String.IsNullOrEmpty(drv["MAX_CLAIM"].ToTrim()))
				{
					txtEntitlement.Text = drv["MAX_CLAIM"].ToTrim();
				}

				Label lblDependantClaim = (Label)e.Row.FindControl("lblDependantClaim");
				if (lblDependantClaim != null && drv.Row.Table.Columns.Contains("DEPENDANT_CLAIM") && !String.IsNullOrEmpty(drv["DEPENDANT_CLAIM"].ToTrim()))
				{
					lblDependantClaim.Text = drv["DEPENDANT_CLAIM"].ToDouble().ToString("#,##0.00");
				}
				CustomTextBox txtDependantClaim = (CustomTextBox)e.Row.FindControl("txtDependantClaim");
				if (txtDependantClaim != null && drv.Row.Table.Columns.Contains("DEPENDANT_CLAIM") && !String.IsNullOrEmpty(drv["DEPENDANT_CLAIM"].ToTrim()))
				{
					txtDependantClaim.Text = drv["DEPENDANT_CLAIM"].ToTrim();
				}

				Label lblFrom = (Label)e.Row.FindControl("lblFrom");
				if (lblFrom != null && !String.IsNullOrEmpty(drv["FROM"].ToTrim()))
				{
					lblFrom.Text = drv["FROM"].ToTrim();
				}
				CustomTextBox txtFrom = (CustomTextBox)e.Row.FindControl("txtFrom");
				if (txtFrom != null && !String.IsNullOrEmpty(drv["FROM"].ToTrim()))
				{
					txtFrom.Text = drv["FROM"].ToTrim();
				}

				Label lblTo = (Label)e.Row.FindControl("lblTo");
				if (lblTo != null && !String.IsNullOrEmpty(drv["TO"].ToTrim()))
				{
					lblTo.Text = drv["TO"].ToTrim();
				}
				CustomTextBox txtTo = (CustomTextBox)e.Row.FindControl("txtTo");
				if (txtTo != null && !String.IsNullOrEmpty(drv["TO"].ToTrim()))
				{
					txtTo.Text = drv["TO"].ToTrim();
				}

				Label lblBlockYear = (Label)e.Row.FindControl("lblBlockYear");
				if (lblBlockYear != null && drv.Row.Table.Columns.Contains("BLOCK_YEAR") && !String.IsNullOrEmpty(drv["BLOCK_YEAR"].ToTrim()))
				{
					lblBlockYear.Text = drv["BLOCK_YEAR"].ToTrim();
				}
				CustomTextBox txtBlockYear = (CustomTextBox)e.Row.FindControl("txtBlockYear");
				if (txtBlockYear != null && drv.Row.Table.Columns.Contains("BLOCK_YEAR") && !String.IsNullOrEmpty(drv["BLOCK_YEAR"].ToTrim()))
				{
					txtBlockYear.Text = drv["BLOCK_YEAR"].ToTrim();
				}
			}
		}

		protected void gvDetail_RowEditing(object sender, GridViewEditEventArgs e)
		{
			gvDetail.EditIndex = e.NewEditIndex;
			BindData();
			BindDataDetail();
		}

		protected void gvDetail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
		{
			gvDetail.EditIndex = -1;
			BindData();
			BindDataDetail();
		}

		/// <summary>
		/// The transaction number comes from gvEntitlement's first row. That only works because
		/// BindDataDetail shows this grid when gvEntitlement has exactly one row.
		/// </summary>
		protected void gvDetail_RowUpdating(object sender, GridViewUpdateEventArgs e)
		{
			Int32 id = gvDetail.DataKeys[e.RowIndex].Values.Count > 0 ? gvDetail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
			String trnNo = gvEntitlement.DataKeys[0].Values.Count > 0 ? gvEntitlement.DataKeys[0].Values[1].ToTrim() : "";
			GridViewRow row = gvDetail.Rows[e.RowIndex];

			MedTblEntity entMedTbl = new MedTblEntity
			{
				DependantType = ((DropDownList)row.FindControl("ddlDependantType")).SelectedValue,
				DependantClaim = ((CustomTextBox)row.FindControl("txtDependantClaim")).Text.ToDouble(),
				MaxClaim = ((CustomTextBox)row.FindControl("txtEntitlement")).Text.ToDouble(),
				From = ((CustomTextBox)row.FindControl("txtFrom")).Text.ToDouble(),
				To = ((CustomTextBox)row.FindControl("txtTo")).Text.ToDouble(),
				BlockYear = ((CustomTextBox)row.FindControl("txtBlockYear")).Text.ToInt(),
				TrnNo = trnNo.ToInt(),
				Conditions = new[] { new Lorrerex.Shared.Items.ConditionItem { Name = "Id", Value = id } },
			};
			// Defaults for blank or non-positive input are BlockYear 1, From 0 and To 99. For
			// example, an empty To box parses to 0 and becomes 99.
			entMedTbl.BlockYear = entMedTbl.BlockYear <= 0 ? 1 : entMedTbl.BlockYear;
			entMedTbl.From = entMedTbl.From <= 0 ? 0 : entMedTbl.From;
			entMedTbl.To = entMedTbl.To <= 0 ? 99 : entMedTbl.To;
			if (entMedTbl.MaxClaim < 1)
			{
				MsgBox.Prompt(Page, String.Format("{0} must be greater than {1}.", "Max Claim", "0"), PromptTypes.UnSorted);
				return;
			}
			// Rows added by btnAddDetail_Click have no Id, so they are inserted, while existing
			// rows are updated by Id.
			if (id > 0) Handler.Update<MedTblEntity>(entMedTbl, null, true);
			else Handler.Insert<MedTblEntity>(entMedTbl, null, true);
			gvDetail.EditIndex = -1;
			BindData();
			BindDataDetail();
			MsgBox.Prompt(Page, "Record has been updated.", PromptTypes.UnSorted);
		}

		protected void gvDetail_RowDeleting(object sender, GridViewDeleteEventArgs e)
		{
			Int32 id = gvDetail.DataKeys[e.RowIndex].Values.Count > 0 ? gvDetail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
			// Only the Id is set, so the delete targets that single detail row.
			MedTblEntity entMedTbl = new MedTblEntity { Id = id };
			if (id > 0)
			{
				Handler.Delete<MedTblEntity>(entMedTbl, null, true);
				gvDetail.EditIndex = -1;
				BindData();
				BindDataDetail();
				MsgBox.Prompt(Page, "Record has been deleted.", PromptTypes.UnSorted);
			}
		}

		/// <summary>
		/// Loads the same data as BindData and puts a blank row at index 0 in edit mode. The new
		/// row is preset to the chosen scheme and claim code. Its ID and transaction number stay
		/// unset, which steers RowUpdating toward inserting.
		/// </summary>
		protected void btnAddRow_Click(object sender, EventArgs e)
		{
			MedSchParam param = new MedSchParam
			{
				Field = ClaimToken.EnableRangeEntitlement ? MedSchParam.Fields.MaxClaim : MedSchParam.Fields.ClaimCode,
				Query =
				{
					ClaimCode = ddlClaimCode.SelectedValue,
					SchemeCode = ddlBenefitScheme.SelectedItem.Text,
					GreaterEqualMaxClaim = 0,
				}
			};
			DataTable dtMedTbl = (ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement) ? Handler.Get<MedSchEntity>(param, null) : new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);
			// The NONE scheme may not get its first entitlement, so the blank row is not added
			// when NONE has no rows yet.
			if ((dtMedTbl.Rows.Count == 0) && ddlBenefitScheme.SelectedItem.Text.ToUpper() == "NONE")
			{
				MsgBox.Prompt(Page, "Unable to create Entitlement under NONE Benefit Scheme.", PromptTypes.UnSorted);
				return;
			}
			// These columns are added when the source lacks them so the grid's bound fields and
			// data keys resolve.
			if (!dtMedTbl.Columns.Contains("ID")) dtMedTbl.Columns.Add("ID", typeof(Int32));
			if (!dtMedTbl.Columns.Contains("MAX_CLAIM")) dtMedTbl.Columns.Add("MAX_CLAIM", typeof(Double));
			DataView dv = new DataView(dtMedTbl) { Sort = "SCHEME_CODE,CLAIM_CODE" };
			DataTable newDt = dv.ToTable();
			DataRow newRow = newDt.NewRow();
			if (!String.IsNullOrEmpty(ddlBenefitScheme.SelectedValue)) newRow["SCHEME_CODE"] = ddlBenefitScheme.SelectedItem.Text;
			if (!String.IsNullOrEmpty(ddlClaimCode.SelectedValue)) newRow["CLAIM_CODE"] = ddlClaimCode.SelectedValue;
			newDt.Rows.InsertAt(newRow, 0);
			gvEntitlement.EditIndex = 0;
			gvEntitlement.DataSource = newDt;
			gvEntitlement.DataBind();
			gvEntitlement.HeaderRow.TableSection = TableRowSection.TableHeader;
			gvEntitlement.Visible = true;
		}

		/// <summary>
		/// The detail grid is not cleared of its other rows. A blank row is put on top in edit mode
		/// so it can be filled and inserted.
		/// </summary>
		protected void btnAddDetail_Click(object sender, EventArgs e)
		{
			DataTable dtMedTbl = new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);
			if (!dtMedTbl.Columns.Contains("ID")) dtMedTbl.Columns.Add("ID", typeof(Int32));
			if (!dtMedTbl.Columns.Contains("MAX_CLAIM")) dtMedTbl.Columns.Add("MAX_CLAIM", typeof(Double));
			DataView dv = new DataView(dtMedTbl);
			// Single quotes are doubled for the RowFilter expression, e.g. a code O'X becomes
			// 'O''X'.
			if (!String.IsNullOrEmpty(ddlClaimCode.SelectedValue)) dv.RowFilter = String.Format("CLAIM_CODE='{0}'", ddlClaimCode.SelectedValue.Replace("'", "''"));
			dtMedTbl = dv.ToTable();
			dtMedTbl.Rows.InsertAt(dtMedTbl.NewRow(), 0);
			gvDetail.EditIndex = 0;
			gvDetail.DataSource = dtMedTbl;
			gvDetail.DataBind();
		}

		/// <summary>
		/// Switches to the code editor panel. CommandName tells btnSave_Click whether to insert or
		/// update.
		/// </summary>
		protected void btnAddNew_Click(object sender, EventArgs e)
		{
			SetVisibleControl();
			btnSave.Text = "Insert";
			btnSave.CommandName = "ADD";
		}

		protected void btnEdit_Click(object sender, EventArgs e)
		{
			// Index 0 is the blank item inserted by FillDdlBenefitScheme, so a real scheme must be
			// chosen.
			if (!(ddlBenefitScheme.SelectedIndex > 0))
			{
				MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Benefit Scheme"), PromptTypes.UnSorted);
				return;
			}
			SetVisibleControl();
			btnSave.Text = "Update";
			btnSave.CommandName = "EDIT";
			// The selected value is used as the code record's Id in category BEN, and the matching
			// record fills the editor boxes.
			CodeParam param = new CodeParam
			{
				Field = CodeParam.Fields.Id,
				Query =
				{
					Id = ddlBenefitScheme.SelectedValue.ToInt(),
					Category = "BEN"
				}
			};
			List<CodeEntity> entCode = Handler.GetEntities<CodeEntity, CodeParam>(param).ToList();
			if (entCode.Any())
			{
				txtCode.Text = entCode[0].Code.ToTrim();
				txtDesc.Text = entCode[0].Description.ToTrim();
			}
		}

		/// <summary>
		/// The browser confirmation set in InitControls runs before this handler is reached.
		/// </summary>
		protected void btnDelete_Click(object sender, EventArgs e)
		{
			if (ddlBenefitScheme.SelectedIndex == 0)
			{
				MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Benefit Scheme"), PromptTypes.UnSorted);
				return;
			}
			// After deleting, the dropdown is refilled and both grids leave edit mode so no stale
			// rows stay open.
			BenefitSchemeManager mgr = new BenefitSchemeManager(Credential);
			mgr.DeleteBenefitScheme(ddlBenefitScheme.SelectedItem.Text, true, Location);
			gvEntitlement.EditIndex = -1;
			gvDetail.EditIndex = -1;
			FillDdlBenefitScheme();
			BindData();
			BindDataDetail();
			MsgBox.Prompt(Page, "Record has been deleted.", PromptTypes.UnSorted);
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
			{
				if (String.IsNullOrEmpty(txtCode.Text.Trim()))
				{
					MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Benefit Scheme"), PromptTypes.UnSorted);
					return;
				}
				if (String.IsNullOrEmpty(txtDesc.Text.Trim()))
				{
					MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Description"), PromptTypes.UnSorted);
					return;
				}
			}
			if (btnSave.CommandName.Equals("ADD"))
			{
				// NONE is reserved and is compared upper-cased, so "none" is refused too.
				if (!String.IsNullOrEmpty(txtCode.Text.Trim().ToUpper()) && txtCode.Text.Trim().ToUpper() == "NONE")
				{
					MsgBox.Prompt(Page, "Benefit Scheme cannot be NONE", PromptTypes.UnSorted);
					return;
				}
				CodeManager mgr = new CodeManager(Credential);
				// The existence check uses the upper-cased code, but the record is stored with the
				// text as typed.
				bool isExist = mgr.IsCodeExist(txtCode.Text.Trim().ToUpper(), null, null, "BEN", null);
				if (isExist)
				{
					MsgBox.Prompt(Page, "Same record exists.", PromptTypes.UnSorted);
					return;
				}
				CodeEntity entCode = new CodeEntity
				{
					Code = txtCode.Text.Trim(),
					Description = txtDesc.Text.Trim(),
					Category = "BEN"
				};Handler.Insert<CodeEntity>(entCode, null, true);
				MsgBox.Prompt(Page, "Record has been inserted.", PromptTypes.UnSorted);
			}
			// The old scheme code is read from the dropdown text before FillDdlBenefitScheme
			// refreshes it. That old code is used to find both the code record and the MedSch rows
			// to rename.
			if (btnSave.CommandName.Equals("EDIT"))
			{
				CodeManager mgr = new CodeManager(Credential);
				bool isExist = mgr.IsCodeExist(txtCode.Text.Trim().ToUpper(), ddlBenefitScheme.SelectedItem.Text, null, "BEN", null);
				if (isExist)
				{
					MsgBox.Prompt(Page, "Same record exists.", PromptTypes.UnSorted);
					return;
				}
				CodeEntity entCode = new CodeEntity
				{
					Code = txtCode.Text.Trim(),
					Description = txtDesc.Text.Trim(),
					Conditions = new[]
					{
						new Lorrerex.Shared.Items.ConditionItem { Name = "Id", Value = ddlBenefitScheme.SelectedValue },
						new Lorrerex.Shared.Items.ConditionItem { Name = "Category", Value = "BEN" },
					}
				};Handler.Update<CodeEntity>(entCode, null, true);
				// Renames the scheme on its MedSch rows so existing entitlements follow the edited
				// code.
				MedSchEntity entMedSch = new MedSchEntity
				{
					SchemeCode = txtCode.Text.Trim(),
					Conditions = new[]
					{
						new Lorrerex.Shared.Items.ConditionItem { Name = "SchemeCode", Value = ddlBenefitScheme.SelectedItem.Text },
					}
				};Handler.Update<MedSchEntity>(entMedSch, null, true);
				MsgBox.Prompt(Page, "Record has been updated.", PromptTypes.UnSorted);
			}
			BackToMain();
			FillDdlBenefitScheme();
			BindData();
			BindDataDetail();
		}

		protected void btnBack_Click(object sender, EventArgs e)
		{
			BackToMain();
		}

		protected void btnBackHome_OnClick(object sender, EventArgs e)
		{
			// The role is passed AES-encrypted in the query string of the return URL.
			Response.Redirect(Url + "?" + EncryptUtil.AesEncrypt(String.Format("role={0}", Credential.Role)));
		}

		/// <summary>
		/// Changing a filter drops any open edit row and rebinds both grids for the new selection.
		/// </summary>
		protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
		{
			gvEntitlement.EditIndex = -1;
			gvDetail.EditIndex = -1;
			BindData();
			BindDataDetail();
		}

		protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
		{
			gvEntitlement.EditIndex = -1;
			gvDetail.EditIndex = -1;
			BindData();
			BindDataDetail();
		}

		#endregion Event Handlers

		#region Methods

		private void BindData()
		{
			// With both filters blank the grid is emptied and hidden instead of listing
			// everything.
			if (ddlBenefitScheme.SelectedIndex == 0 && ddlClaimCode.SelectedIndex == 0)
			{
				gvEntitlement.DataSource = null;
				gvEntitlement.DataBind();
				gvEntitlement.Visible = false;
			}
			else
			{
				MedSchParam param = new MedSchParam
				{
					Field = ClaimToken.EnableRangeEntitlement ? MedSchParam.Fields.MaxClaim : MedSchParam.Fields.ClaimCode,
					Query =
					{
						ClaimCode = ddlClaimCode.SelectedValue,
						SchemeCode = ddlBenefitScheme.SelectedItem.Text,
						GreaterEqualMaxClaim = 0,
					}
				};
				// In range or yearly mode the rows come from MedSch through Handler. In flat mode
				// EntitlementManager supplies them.
				DataTable dtMedTbl = (ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement) ? Handler.Get<MedSchEntity>(param, null) : new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);
				if (!dtMedTbl.Columns.Contains("ID")) dtMedTbl.Columns.Add("ID", typeof(Int32));
				if (!dtMedTbl.Columns.Contains("MAX_CLAIM")) dtMedTbl.Columns.Add("MAX_CLAIM", typeof(Double));
				gvEntitlement.DataSource = new DataView(dtMedTbl) { Sort = "SCHEME_CODE,CLAIM_CODE" };
				gvEntitlement.DataBind();
				// Setting TableSection makes the header render as a thead element. This runs after
				// DataBind because HeaderRow exists only then.
				gvEntitlement.HeaderRow.TableSection = TableRowSection.TableHeader;
				gvEntitlement.Visible = true;
			}
		}

		/// <summary>
		/// The detail grid is shown only in range or yearly mode, with both filters chosen and
		/// exactly one entitlement row bound. gvDetail_RowUpdating depends on that single row.
		/// </summary>
		private void BindDataDetail()
		{
			if (!(ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement))
			{
				gvDetail.DataSource = null;
				gvDetail.DataBind();
				gvDetail.Visible = false;
			}
			else if (!(ddlBenefitScheme.SelectedIndex != 0 && ddlClaimCode.SelectedIndex != 0) || !(gvEntitlement.Rows.Count == 1)) 
			{
				gvDetail.DataSource = null;
				gvDetail.DataBind();
				gvDetail.Visible = false;
			}
			else
			{
				DataTable dtMedTbl = new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);
				gvDetail.DataSource = dtMedTbl;
				gvDetail.DataBind();
				gvDetail.Visible = true;
			}
		}

		private void FillDdlBenefitScheme()
		{
			DropDownListManager mgr = new DropDownListManager(Credential, ClaimToken);
			DataTable dt = mgr.Get("BEN", null, null).ToTable();
			BindDdl(ddlBenefitScheme, dt, false, "CODE", "DESC");
			ddlBenefitScheme.Items.Insert(0, new ListItem("", ""));
			// A scheme passed in the query string is preselected by its text when it exists in the
			// list.
			if (!String.IsNullOrEmpty(BenefitScheme) && ddlBenefitScheme.Items.FindByText(BenefitScheme) != null) ddlBenefitScheme.Items.FindByText(BenefitScheme).Selected = true;
		}

		private void FillDdlClaimCode()
		{
			DropDownListManager mgr = new DropDownListManager(Credential, ClaimToken);
			DataTable dt = mgr.GetCategory("MED", null, null, false);
			BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
			ddlClaimCode.Items.Insert(0, new ListItem("", ""));
			// An empty claim code selects the blank item inserted just above.
			ddlClaimCode.SelectedValue = ClaimCode;
		}

		/// <summary>
		/// Runs on every request, before Page_Load's role switch. It sets the delete confirmation
		/// and shows grid columns according to the ClaimToken flags.
		/// </summary>
		private void InitControls()
		{
			WebUtil.SetNoCache(this);
			if (String.IsNullOrEmpty(Credential.Role))
			{
				Page.Visible = false;
				return;
			}
			SignInToken.Location = "Entitlement Setup";
			btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
			// The flat entitlement column appears only when neither range nor yearly entitlement
			// is on, since those modes keep amounts in gvDetail.
			gvEntitlement.Columns[Column.Entitlement].Visible = !(ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement);
			gvEntitlement.Columns[Column.RangeType].Visible = ClaimToken.EnableRangeEntitlement;
			gvDetail.Columns[Column.DependantType].Visible = ClaimToken.EnableDependantEntitlement;
			gvDetail.Columns[Column.DependantClaim].Visible = ClaimToken.EnableDependantEntitlement;
			gvDetail.Columns[Column.BlockYear].Visible = ClaimToken.EnableRangeEntitlement;
			// The home button is offered only when a return URL was passed.
			btnBackHome.Visible = !String.IsNullOrEmpty(Url);
		}

		/// <summary>
		/// Clears the editor boxes and switches back from the code editor to the grids.
		/// SetVisibleControl does the opposite switch.
		/// </summary>
		private void BackToMain()
		{
			txtCode.Text = String.Empty;
			txtDesc.Text = String.Empty;
			mainHeader.Visible = true;
			mainContent.Visible = true;
			subHeader.Visible = false;
		}

		private void SetVisibleControl()
		{
			mainHeader.Visible = false;
			mainContent.Visible = false;
			subHeader.Visible = true;
		}

		#endregion Methods
	}
}
