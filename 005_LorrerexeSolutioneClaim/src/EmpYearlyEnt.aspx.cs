/*
 * Shows the yearly entitlement rows for the selected year and employee in a paged grid. It lets
 * the user edit one row's year, current and brought-forward amounts, and exports the last bound
 * rows to an Excel file built from a template. On first load, FillDdl builds the filter lists and
 * stores the claim type and sub-claim lookup tables in ViewState. RowDataBound uses those stored
 * tables to fill each row's dropdowns. BindData keeps each loaded table in ViewState, so a later
 * export postback reads it without querying again. Page_Unload also closes the connection when the
 * request ends.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using WebTextEdit = Infragistics.WebUI.WebDataInput.WebTextEdit;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class EmpYearlyEnt : BasePage
    {

        private string sYear;
        private string sEmpNo;
        /// <summary>
        /// Holds the table loaded by the latest BindData call on this request.
        /// </summary>
        private DataTable dtEmpEnt;
        /// <summary>
        /// ViewState key for the bound entitlement table, which LoadData reads for the export.
        /// </summary>
        private const string VsDataTable = "VsMedEnt";
        /// <summary>
        /// ViewState key for the claim type list (ID/NAME) that feeds each row's claim code
        /// dropdown.
        /// </summary>
        private const string VsClaimType = "VsClaimType";
        /// <summary>
        /// ViewState key for the sub-claim table (CODE/DESC/MAPCLAIM) that is filtered for each
        /// row's claim code.
        /// </summary>
        private const string VsSubClaim = "VsSubClaim";

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected DropDownList ddlYear;
        protected DropDownList ddlEmployee;
        protected Button btnExport;
        protected HtmlGenericControl divAnchor;
        protected TextBox txtFilter;
        protected GridView gvEmpEnt;
        protected Pager custPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                FillDdl();
                BindData();

                // Column 6 holds the brought-forward amount, so it is shown only when the
                // session's brought-forward setting is on.
                gvEmpEnt.Columns[6].Visible = EClaimSession.EmpYearlyEntitlement_BF;
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this); //Prevent user fm Back History. 
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the connection at the end of every request, including one where a handler
            // returned while it was still open.
            CloseDB();
        }

        public void BindData()
        {
            OpenDB();
            EmpYearlyEntAdapter aMedEnt = new EmpYearlyEntAdapter();
            EmpYearlyEntAdapter.Parameter Param = new EmpYearlyEntAdapter.Parameter();

            // The blank first item in each list passes an empty string to the adapter as the
            // filter.
            Param.Query.Year = ddlYear.SelectedValue.Trim();
            Param.Query.EmpNo = ddlEmployee.SelectedValue.Trim();

            dtEmpEnt = aMedEnt.Open(ref DbConn, Param);

            // Both branches store the freshly loaded table, and this ViewState copy is what the
            // export later reads.
            if (ViewState[VsDataTable] == null)
            {
                ViewState.Add(VsDataTable, dtEmpEnt);
            }
            else
            {
                ViewState[VsDataTable] = dtEmpEnt;
            }

            custPager.SetPager(dtEmpEnt, null, gvEmpEnt);

            gvEmpEnt.DataSource = dtEmpEnt;
            gvEmpEnt.DataBind();

            CloseDB();
        }

        private void FillDdl()
        {
            // The year list is a blank item, the year before and the year taken from the first
            // four characters of the login period, so a period starting with N gives the options
            // blank, N-1 and N.
            int nYear = Lorrerex.eSolution.eClaim.Core.Extensionz.ToInt32(WebUtil.LoginSession.Period.Substring(0, 4));
            ddlYear.Items.Add(new ListItem("", ""));
            ddlYear.Items.Add(new ListItem((nYear - 1).ToString(), (nYear - 1).ToString()));
            ddlYear.Items.Add(new ListItem(nYear.ToString(), nYear.ToString()));
            
            OpenDB();
            DropDownListDataManager aDdl = new DropDownListDataManager();
            DataTable dt = aDdl.GetDdlEmployee(ref DbConn, WebUtil.LoginSession.LoginDate.ToDateTime(), "", "", "", "", "", "", 0).Table;
            ddlEmployee.DataSource = dt;
            ddlEmployee.DataBind();
            // The blank item is inserted after DataBind so that binding does not clear it and it
            // stays at the top.
            ddlEmployee.Items.Insert(0, new ListItem("", ""));

            DataTable dtClaimType = aDdl.GetDropDownListCat(ref DbConn, "MED").ToTable();
            // The lookup tables are stored only once per page view, and later postbacks reuse the
            // stored copies.
            if (ViewState[VsClaimType] == null)
            {
                ViewState.Add(VsClaimType, Helper.TrimDt(dtClaimType));    //retrieve claim type
            }

            DataTable dtSubClaim = new SubClaimAdapter().GetSubClaim(ref DbConn);
            if (ViewState[VsSubClaim] == null)
            {
                ViewState.Add(VsSubClaim, Helper.TrimDt(dtSubClaim));
            }

            CloseDB();
        }

        protected void gvEmpEnt_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEmpEnt.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvEmpEnt_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lb = (LinkButton)e.Row.Cells[0].Controls[0];
                if (gvEmpEnt.EditIndex > -1)
                {
                    // While a row is in edit mode, the command link is hidden on every other row,
                    // so only one row can be edited at a time.
                    lb.Visible = (gvEmpEnt.EditIndex == e.Row.RowIndex);
                }

                Label lblBF = e.Row.Cells[6].FindControl("lblBF") as Label;
                Label lblCurrent = e.Row.Cells[7].FindControl("lblCurrent") as Label;
                Label lblTotalEnt = e.Row.Cells[8].FindControl("lblTotalEnt") as Label;
                Label lblTaken = e.Row.Cells[9].FindControl("lblTaken") as Label;
                Label lblBalance = e.Row.Cells[10].FindControl("lblBalance") as Label;

                if (lblTotalEnt != null && lblBalance != null && lblCurrent != null && lblBF != null)
                {
                    // The total is brought-forward plus current; for example, 100 plus 250.5 shows
                    // as "350.50", and the format adds thousands separators, so 1234.5 shows as
                    // "1,234.50".
                    lblTotalEnt.Text = string.Format("{0:#,0.00}", lblBF.Text.ToDouble() + lblCurrent.Text.ToDouble());
                    double dBalance = 0;
                    // The value already bound into the balance label is subtracted from the new
                    // total, and the result replaces it; for example, a total of 350.50 and a
                    // bound 120 give 230.50.
                    dBalance = lblTotalEnt.Text.ToDouble() - lblBalance.Text.ToDouble();
                    lblBalance.Text = string.Format("{0:#,0.00}", dBalance);
                }

                if (lblTaken != null)
                {
                    // An empty taken amount is shown as 0.00.
                    lblTaken.Text = string.Format("{0:#,0.00}", string.IsNullOrEmpty(lblTaken.Text) ? 0 : lblTaken.Text.ToDouble());
                }

                DropDownList ddlClaimCode = e.Row.Cells[4].FindControl("ddlClaimCode") as DropDownList;
                // The dropdown is filled only in rows whose template contains it; the row's stored
                // claim code is then selected when one exists.
                if (ddlClaimCode != null)
                {
                    ddlClaimCode.DataTextField = "NAME";
                    ddlClaimCode.DataValueField = "ID";
                    ddlClaimCode.DataSource = ViewState[VsClaimType];
                    ddlClaimCode.DataBind();
                    ddlClaimCode.Items.Insert(0, new ListItem("", ""));

                    if (!String.IsNullOrEmpty(drv["CLAIM_CODE"].ToString().Trim()))
                    {
                        ControlUtil.SelectByValue(ddlClaimCode, drv["CLAIM_CODE"].ToString().Trim());
                    }
                }

                DropDownList ddlSubClaim = e.Row.Cells[4].FindControl("ddlSubClaim") as DropDownList;
                if (ddlSubClaim != null)
                {
                    ddlSubClaim.DataTextField = "DESC";
                    ddlSubClaim.DataValueField = "CODE";

                    DataView dv = new DataView((DataTable)ViewState[VsSubClaim]);
                    // Only sub-claims whose MAPCLAIM equals this row's claim code are kept, and
                    // single quotes are doubled so the code stays a valid literal in the filter
                    // expression.
                    dv.RowFilter = "MAPCLAIM = '" + drv["CLAIM_CODE"].ToString().Trim().Replace("'", "''") + "' ";
                    // Copying with distinct set to true keeps each CODE/DESC pair once, even if
                    // several mappings repeat it.
                    ddlSubClaim.DataSource = dv.ToTable(true, new string[] { "CODE", "DESC" });
                    ddlSubClaim.DataBind();
                    ddlSubClaim.Items.Insert(0, new ListItem("", ""));

                    if (!String.IsNullOrEmpty(drv["SUBCLAIM"].ToString().Trim()))
                    {
                        ControlUtil.SelectByValue(ddlSubClaim, drv["SUBCLAIM"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvEmpEnt_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow gr = gvEmpEnt.Rows[e.RowIndex];

            String strEmpEnt_ID = gvEmpEnt.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            // A row with an empty key is ignored, and nothing is saved.
            if (!String.IsNullOrEmpty(strEmpEnt_ID))
            {
                String strYear = ((TextBox)gr.Cells[3].FindControl("txtYear")).Text.Trim();
                if (String.IsNullOrEmpty(strYear))
                {
                    MsgBox.MsgPrompt(Page, "Year cannot be empty.");
                    return;
                }

                OpenDB();

                EmpYearlyEntAdapter aEmpEnt = new EmpYearlyEntAdapter();
                EmpYearlyEntItem item = new EmpYearlyEntItem();

                item.ID = strEmpEnt_ID.ToInt32();
                item.sYear = strYear;
                item.dCurrent = ((WebTextEdit)(Lorrerex.eSolution.Controls.WebCurrencyEdit)gr.Cells[7].FindControl("wneCurrent")).Value.ToDouble();
                // The brought-forward editor is read only when the session setting is on;
                // otherwise 0 is saved.
                item.dBF = EClaimSession.EmpYearlyEntitlement_BF ? ((WebTextEdit)(Lorrerex.eSolution.Controls.WebCurrencyEdit)gr.Cells[6].FindControl("wneBF")).Value.ToDouble() : 0;
                item.IncludeBroughtForward = EClaimSession.EmpYearlyEntitlement_BF;
                // The adjusted flag is worked out from the stored record and the new current value
                // before the update is written.
                item.bAdjusted = aEmpEnt.IsAdjusted(ref DbConn, item.ID, item.dCurrent);

                if (aEmpEnt.Update(ref DbConn, item) == true)
                {
                    gvEmpEnt.EditIndex = -1;
                    // Clearing the stored table ensures that BindData stores the reloaded rows
                    // that include this update.
                    ViewState[VsDataTable] = null;  //Reset viewstate.
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                {
                    // On failure the row stays in edit mode so the user can retry.
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                }
                CloseDB();
            }
        }

        protected void gvEmpEnt_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEmpEnt.EditIndex = -1;

            OpenDB();
            BindData();
            CloseDB();
        }


        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Nothing is exported until a table has been bound and stored for this page view.
            if (ViewState[VsDataTable] != null)
            {
                ExportToExcel("EmpYearlyEnt.xls");
            }
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            sYear = ddlYear.SelectedValue.Trim();
            sEmpNo = ddlEmployee.SelectedValue.Trim();
            BindData();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvEmpEnt.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid counts from 0, so page 2 becomes index 1;
            // values below 1 give index 0.
            gvEmpEnt.PageIndex = e.CurrentPageNumber < 1 ? 0 : (e.CurrentPageNumber - 1);
            BindData();
        }

        protected bool ExportToExcel(string strFileName)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (System.IO.MemoryStream output = new System.IO.MemoryStream())
                {
                    // Columns 1 to 7 of the finished workbook are autofitted before it is saved.
                    xls.AutofitCol(1, 7, false, 1.3F);

                    xls.Save(output);
                    // The stream is rewound after saving, and its bytes are then written out as
                    // the attachment.
                    output.Position = 0;
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=MedEntReport.xls");
                    HttpContext.Current.Response.AddHeader("Content-Length", output.Length.ToString());
                    HttpContext.Current.Response.ContentType = "application/excel";
                    HttpContext.Current.Response.BinaryWrite(output.ToArray());

                    // Response.End stops further page processing, so the response holds only the
                    // workbook bytes and no page HTML.
                    HttpContext.Current.Response.End();
                }
                return true;
            }
            return false;
        }

        public ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            if (!String.IsNullOrEmpty(@"../Report/Template/MedEntReport.xls"))
            {
                // The template path is relative to the page and is mapped to a physical server
                // path before it is opened.
                xls.Open(HttpContext.Current.Server.MapPath(@"../Report/Template/MedEntReport.xls"));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = LoadData();
                    if (ds != null)
                    {
                        // The report sees the table under the name dtData, which LoadData assigns.
                        fr.AddTable(ds);
                    }
                    fr.Run(xls);
                    return xls;
                }
            }
            else
            {
                return null;
            }
        }

        public DataSet LoadData()
        {
            DataSet ret = new DataSet();
            // This assumes ViewState already holds the table, which the export button checks
            // before calling.
            DataTable dt = (DataTable)ViewState[VsDataTable];
            dt.TableName = "dtData";

            //Add in editable columns. 
            if (!dt.Columns.Contains("FINAL_BALANCE"))
            {
                // FINAL_BALANCE is added when missing; its new cells start empty, so the loop
                // below fills every row.
                DataColumn dcBal = new DataColumn("FINAL_BALANCE", typeof(Double));
                dt.Columns.Add(dcBal);
            }

            if (dt.Rows.Count > 0)
            {
                //loop each and every rows.
                foreach (DataRow row in dt.Rows)
                {
                    // Blank BF, CURRENT, BALANCE and CONSUMED values become 0, so the comparison
                    // below and the report always get numbers.
                    if (String.IsNullOrEmpty(row["BF"].ToString().Trim()))
                    {
                        row["BF"] = 0;
                    }

                    if (String.IsNullOrEmpty(row["CURRENT"].ToString().Trim()))
                    {
                        row["CURRENT"] = 0;
                    }

                    if (String.IsNullOrEmpty(row["BALANCE"].ToString().Trim()))
                    {
                        row["BALANCE"] = 0;
                    }

                    if (String.IsNullOrEmpty(row["CONSUMED"].ToString().Trim()))
                    {
                        row["CONSUMED"] = 0;
                    }

                    if (String.IsNullOrEmpty(row["FINAL_BALANCE"].ToString().Trim()))
                    {
                        // When consumption exceeds the balance, the final balance is 0; otherwise
                        // it equals the balance. For example, a balance of 200 with 250 consumed
                        // gives 0, and with 150 consumed gives 200.
                        if (row["CONSUMED"].ToDouble() > row["BALANCE"].ToDouble())
                        {
                            row["FINAL_BALANCE"] = 0;
                        }
                        else
                        {
                            row["FINAL_BALANCE"] = row["BALANCE"].ToDouble();
                        }
                    }
                }
            }
            ret.Tables.Add(dt);
            return ret;
        }
}
}
