/*
 * Maintains the entitlement table rows for one benefit scheme and claim code, both taken from the
 * scheme record whose transaction number arrives in the qryTrnNo request parameter. A GridView
 * shows these rows. Each grid event opens the connection, sets EditIndex, reloads the rows
 * filtered by claim code through BindData and closes the connection. Adding a row appends a blank
 * DataRow to the reloaded table and opens it in edit mode. Saving a row inserts it when it has no
 * positive key and updates it otherwise.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class AddEntitlementSetup : FrontEndBasePage
    {
        /// <summary>
        /// Cell indexes of the entitlement, range-from and range-to columns. Cells 0 and 1 hold the
        /// cancel and delete link buttons used in RowDataBound.
        /// </summary>
        private const int EntitlementCol = 2, RangeFromCol = 3, RangeToCol = 4;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl DivTop;
        protected Label lblBenSch;
        protected Label lblClmCode;
        protected GridView gvEntitlement;
        protected Lorrerex.eSolution.Controls.TSButton btnAddRow;
        protected Lorrerex.eSolution.Controls.TSButton btnBack;

        public MedSchItem BenSch
        {
            // Every read runs a new query on the current DbConn, so the connection must be open.
            // It returns the first scheme item for qryTrnNo, or null when there is none.
            get
            {
                string qryTrnno = Request.Params["qryTrnNo"];
                return new BenefitSchemeAdapter().GetMedSchItem(ref DbConn, qryTrnno.ToInt()).ToList().FirstOrDefault();
            }
        }

        public string GetSchCode
        {
            get
            {
                // The label acts as a cache: once it holds text, later reads return it without
                // querying BenSch.
                if (!string.IsNullOrEmpty(lblBenSch.Text)) return lblBenSch.Text;
                lblBenSch.Text = BenSch.sSchemeCode;
                return BenSch.sSchemeCode;
            }
        }

        public string GetClmCode
        {
            get
            {
                if (!string.IsNullOrEmpty(lblClmCode.Text)) return lblClmCode.Text;
                lblClmCode.Text = BenSch.sClaimCode;
                return BenSch.sClaimCode;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            // Only the first request binds here; on postbacks the grid is rebound by whichever
            // event handler runs.
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("EntitlementSetup.aspx");
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var bs = new BenefitSchemeAdapter();
            OpenDB();
            var dtMedTbl = bs.GetMedTblData(ref DbConn, GetSchCode);
            if (dtMedTbl != null && dtMedTbl.Rows.Count > 0)
            {
                // Quotes in the claim code are doubled so the filter stays one string literal,
                // e.g. O'X becomes 'O''X'.
                var arrayMedTbl = dtMedTbl.Select("CLAIM_CODE = '" + (GetClmCode ?? string.Empty).Replace("'", "''") + "'");
                // When nothing matches, Clone gives an empty table with the same columns, so a
                // blank row can still be appended.
                dtMedTbl = arrayMedTbl.Any() ? arrayMedTbl.CopyToDataTable() : dtMedTbl.Clone();
            }
            var dr = dtMedTbl.NewRow();
            dtMedTbl.Rows.Add(dr); //add new row to end of DataTable
            // The appended row is always last, so three existing rows give EditIndex 3.
            gvEntitlement.EditIndex = dtMedTbl.Rows.Count - 1; //set edit index to added row 
            gvEntitlement.DataSource = dtMedTbl;
            gvEntitlement.DataBind();
            CloseDB();
        }

        private void BindData()
        {
            var bs = new BenefitSchemeAdapter();
            var claimCode = GetClmCode;
            var dtMedTbl = bs.GetMedTblData(ref DbConn, GetSchCode);
            if (dtMedTbl != null && dtMedTbl.Rows.Count > 0)
            {
                var arrayMedTbl = dtMedTbl.Select("CLAIM_CODE = '" + (claimCode ?? string.Empty).Replace("'", "''") + "'");
                dtMedTbl = arrayMedTbl.Any() ? arrayMedTbl.CopyToDataTable() : dtMedTbl.Clone();
            }
            // An empty result binds null so the grid shows its empty state; otherwise the filtered
            // table is bound after TrimDt.
            gvEntitlement.DataSource = dtMedTbl != null && dtMedTbl.Rows.Count > 0 ? dtMedTbl.TrimDt() : null;
            gvEntitlement.DataBind();
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var lbnCancel = (LinkButton) e.Row.Cells[0].Controls[0];
                var lbnDelete = (LinkButton) e.Row.Cells[1].Controls[0];
                // While any row is in edit mode, the cancel and delete links show only on that
                // row. Otherwise delete gets a browser confirm that stops the postback when the
                // user declines.
                if (gvEntitlement.EditIndex > -1)
                {
                    lbnDelete.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                    lbnCancel.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                }
                else 
                {
                    lbnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                var dataRow = (DataRowView)e.Row.DataItem;
                if (dataRow != null)
                {
                    if (e.Row.Cells[EntitlementCol].FindControl("lblEntitlement") is Label lblEntitlement)
                    {
                        // MAX_CLAIM is rounded to two places and shown with group separators, e.g.
                        // 1234.5 displays as 1,234.50.
                        lblEntitlement.Text = string.Format("{0:#,0.00}", Math.Round(dataRow["MAX_CLAIM"].ToDouble(), 2));
                    }
                }
            }
        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row's first data key, trimmed, is the record id passed to DeleteMedTblItem.
            var id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            var objDeleteRes = new BenefitSchemeAdapter();
            OpenDB();
            if (!objDeleteRes.DeleteMedTblItem(ref DbConn, id))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                CloseDB();
                return;
            }
            // Leaving edit mode before rebinding makes the refreshed grid show every row
            // read-only.
            gvEntitlement.EditIndex = -1;
            BindData();
            MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            CloseDB();
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            var row = gvEntitlement.Rows[e.RowIndex];
            // Max Claim
            var maxClaim = ((Lorrerex.eSolution.Controls.WebNumericEdit)row.Cells[EntitlementCol].FindControl("wneEntitlement")).Text.ToDouble();
            // Any value below 1 is rejected, including fractions such as 0.5.
            if (maxClaim < 1)
            {
                MsgBox.MsgPrompt(Page, "Max Claim must be greater than zero");
                return;
            }
            // Range From
            var rangeFrom = ((Lorrerex.eSolution.Controls.WebNumericEdit)row.Cells[RangeFromCol].FindControl("wneRangeFrom")).Text.ToDouble();
            // A negative lower bound becomes 0.
            rangeFrom = rangeFrom < 0 ? 0 : rangeFrom; // set default 0 if less than 0
            // Range To
            var rangeTo = ((Lorrerex.eSolution.Controls.WebNumericEdit)row.Cells[RangeToCol].FindControl("wneRangeTo")).Text.ToDouble();
            // A negative upper bound becomes 99, e.g. -5 is saved as 99.
            rangeTo = rangeTo < 0 ? 99 : rangeTo; // set default 99 if less than 0
            var objMedSch = new MedSchItem();
            var objMedTblItem = new MedTblItem();
            OpenDB();
            objMedSch.sSchemeCode = GetSchCode;
            objMedSch.sClaimCode = GetClmCode;
            objMedTblItem.dMaxClaim = maxClaim;
            objMedTblItem.dFrom = rangeFrom;
            objMedTblItem.dTo = rangeTo;
            objMedTblItem.iTrnNo = BenSch.sTrnNo.ToInt();
            objMedTblItem.Id = id.ToInt32();
            var objBen = new BenefitSchemeAdapter();
            // A blank row added by btnAddRow_Click has no key, so its id is empty or not positive
            // and it goes to InsertMedTbl.
            if (!string.IsNullOrEmpty(id.Trim()) && id.ToInt32() > 0)
            {
                // A false result from UpdateMedTbl is reported to the user as a duplicate claim
                // code for the scheme.
                if (!objBen.UpdateMedTbl(ref DbConn, objMedSch, objMedTblItem))
                {
                    MsgBox.MsgPrompt(Page, "Duplicate claim code for this benefit scheme has been found.");
                    CloseDB();
                    return;
                }
            }
            else
            {
                if (!objBen.InsertMedTbl(ref DbConn, objMedTblItem))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                    CloseDB();
                    return;
                }
            }
            gvEntitlement.EditIndex = -1;
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Rebinding from the database also drops an unsaved blank row added by btnAddRow_Click.
        /// </summary>
        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The rebind is needed so the grid renders the chosen row with its edit templates.
            gvEntitlement.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}
