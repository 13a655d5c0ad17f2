/*
 * Lets hr and admin users list, add, edit and delete GST rates, each a value with an optional
 * start and end date, shown in a GridView fed by GstHandler. BindData reloads every rate after
 * each change. Adding a row puts a blank row at index 0 in edit mode. RowUpdating checks the dates
 * and value, then inserts or updates depending on whether the row's Id is positive. RowDataBound
 * formats dates as dd/MM/yyyy and values with the claim token's exchange-rate decimal places.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.Solution.Claim.Business.Handlers;
    using Lorrerex.Solution.Claim.Web.Base.Core;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Misc;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;

    [Role("admin")]
    public class BaseGstSetup : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl mainContent;
        protected GridView gvGst;

        /// <summary>
        /// Data binds only on the first GET, so postbacks keep the grid state. Roles other than hr
        /// and admin get a hidden page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    {
                        if (!Page.IsPostBack)
                        {
                            BindData();
                        }
                        break;
                    }
                default:
                    {
                        Page.Visible = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Reloads all rates with a blank row at the top, already in edit mode.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        protected void gvGst_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Each label and edit control is filled only when it exists in the row and the column
        /// holds a date or number, so empty fields stay blank.
        /// </summary>
        protected void gvGst_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dataItem = (DataRowView)e.Row.DataItem;
                var lblFrom = (Label)e.Row.FindControl("lblFrom");
                if (lblFrom != null)
                {
                    if (dataItem["START_DATE"].ToDateTimeNull() != null)
                    {
                        lblFrom.Text = dataItem["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    }
                }
                var dpFrom = (BaseUiDatePicker)e.Row.FindControl("dpFrom");
                if (dpFrom != null)
                {
                    if (dataItem["START_DATE"].ToDateTimeNull() != null)
                    {
                        dpFrom.Text = dataItem["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    }
                }
                var lblTo = (Label)e.Row.FindControl("lblTo");
                if (lblTo != null)
                {
                    if (dataItem["END_DATE"].ToDateTimeNull() != null)
                    {
                        lblTo.Text = dataItem["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    }
                }
                var dpTo = (BaseUiDatePicker)e.Row.FindControl("dpTo");
                if (dpTo != null)
                {
                    if (dataItem["END_DATE"].ToDateTimeNull() != null)
                    {
                        dpTo.Text = dataItem["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                    }
                }
                var lblValue = (Label)e.Row.FindControl("lblValue");
                if (lblValue != null)
                {
                    if (dataItem["VALUE"].ToDoubleNull() != null)
                    {
                        lblValue.Text = AppUtil.ReturnDecimal(dataItem["VALUE"].ToDouble(), ClaimToken.ExgRateDecimalPoint);
                    }
                }
                var txtValue = (CustomTextBox)e.Row.FindControl("txtValue");
                if (txtValue != null)
                {
                    // Entry is limited to three decimal places, while the shown value uses
                    // ExgRateDecimalPoint.
                    txtValue.DecimalPoint = 3;
                    if (dataItem["VALUE"].ToDoubleNull() != null)
                        txtValue.Text = AppUtil.ReturnDecimal(dataItem["VALUE"].ToDouble(), ClaimToken.ExgRateDecimalPoint);
                }
            }
        }

        protected void gvGst_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvGst.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvGst_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGst.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure. A failure shows a prompt and
        /// leaves the row in edit mode.
        /// </summary>
        protected void gvGst_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvGst.DataKeys[e.RowIndex].Values.Count > 0 ? gvGst.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var gvr = gvGst.Rows[e.RowIndex];
            var handler = new GstHandler(Credential);
            var dpFrom = ((BaseUiDatePicker)gvr.FindControl("dpFrom")).Text;
            var dpTo = ((BaseUiDatePicker)gvr.FindControl("dpTo")).Text;
            GstEntity req = new GstEntity
            {
                Id = id,
                StartDate = string.IsNullOrEmpty(dpFrom) ? (DateTime?)null : dpFrom.ToDateTime(),
                EndDate = string.IsNullOrEmpty(dpTo) ? (DateTime?)null : dpTo.ToDateTime(),
                Value = ((TextBox)gvr.FindControl("txtValue")).Text.ToDouble()
            };
            // Comparing nullable dates gives false when either is null, so a missing date skips
            // this check. The overlap check below also needs both dates.
            if (req.StartDate > req.EndDate)
            {
                MsgBox.Prompt(Page, string.Format("{0} must be greater than {1}.", "End Date", "Start Date"));
            }
            else if (req.StartDate != null && req.EndDate != null && handler.IsDateOverlapped(req.Id.ToInt(), req.StartDate.ToDateTime(), req.EndDate.ToDateTime()))
            {
                MsgBox.Prompt(Page, string.Format("{0} is overlapped.", "Date"));
            }
            else if (req.Value == 0)
            {
                MsgBox.Prompt(Page, "Please input GST value");
            }
            else if (req.Value >= 1)
            {
                MsgBox.Prompt(Page, "Gst value must be less than one.");
            }
            else
            {
                // An Id above zero updates the existing rate; the blank added row inserts a new
                // one.
                if (req.Id > 0)
                    handler.Update(req);
                else
                    handler.Insert(req);
                gvGst.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, req.Id > 0 ? "Record has been updated." : "Record has been inserted.");
            }
        }

        /// <summary>
        /// Only rows with a positive Id are deleted; the blank added row is ignored.
        /// </summary>
        protected void gvGst_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            GstEntity entity = new GstEntity
            {
                Id = gvGst.DataKeys[e.RowIndex].Values.Count > 0 ? gvGst.DataKeys[e.RowIndex].Values[0].ToInt() : 0
            };
            if (entity.Id > 0)
            {
                var handler = new GstHandler(Credential);
                handler.Delete(entity);
                gvGst.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// GstParam is left empty, so the handler gets no filter values.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            var param = new GstParam();
            var handler = new GstHandler(Credential);
            var dt = handler.Get(param);
            if (isInserting)
            {
                var dr = dt.NewRow();
                dt.Rows.InsertAt(dr, 0);
                gvGst.EditIndex = 0;
            }
            gvGst.DataSource = dt;
            gvGst.DataBind();
        }
    }
}
