/*
 * Builds an admin page that lists SMS log records for a date range, with optional employee and
 * user filters, and can export the list as an Excel download. Page_Load and the search button both
 * call BindData, which checks the date range, queries SmsLogHandler and binds the result to the
 * grid. The pager changes the grid's page and page size, then binds again. After each bind,
 * BindGridView sets each row's detail and error popups and, when grouping is on, shades rows by
 * transaction. The export reuses BindData with paging turned off and then writes the rendered grid
 * as HTML.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Only users in the ADMIN role are meant to reach this page.
    /// </summary>
    [RoleAttribute("ADMIN")]
    public class BaseLogSms : BasePage
    {
        protected Label lblDateRange;
        protected BaseUiDatePicker txtStartDate;
        protected BaseUiDatePicker txtEndDate;
        protected Label lblGroupBy;
        protected CheckBox chkGroupBy;
        protected Label lblUserId;
        protected TextBox txtUserId;
        protected Label lblEmpNo;
        protected TextBox txtEmpNo;
        protected Button btnSearch;
        protected Button btnExport;
        protected BaseUiDialog uiDialog;
        protected BaseCustomGridView gv;
        protected BaseCustomPager custPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults and the first bind happen only on the first request; on postbacks the
            // buttons and pager trigger binding.
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
        }

        #region Event

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Paging is turned off before binding so the export holds every matching row, not just
            // the current page.
            gv.AllowPaging = false;
            BindData();

            try
            {
                // The first column is hidden in the export.
                gv.Columns[0].Visible = false;

                // In each row the error link is hidden and the message label is shown, so the
                // message text appears in the spreadsheet instead of a popup link.
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    LinkButton ibtnError = (LinkButton)gv.Rows[i].FindControl("ibtnError");
                    Label lblMsg = (Label)gv.Rows[i].FindControl("lblMsg");
                    ibtnError.Visible = false;
                    lblMsg.Visible = true;
                }

                Response.Clear();
                Response.Buffer = true;
                Response.AddHeader("content-disposition", string.Format("attachment; filename={0}", "EmailLog.xls"));
                Response.ContentType = "application/ms-excel";
                Response.Charset = "";
                this.EnableViewState = false;

                System.IO.StringWriter sb = new System.IO.StringWriter();
                HtmlTextWriter htw = new HtmlTextWriter(sb);
                gv.RenderControl(htw);

                string style = @"<style type='text/css'> tr { border: solid black; border-width: thin; } th { background-color:#BDBDBD; }  </style>";

                var company = Credential.Company;
                // The company name defaults to the credential's company and is replaced by the
                // COMPANY value from the current year's record, when that record has the column
                // and at least one row.
                var dt = new PayPara1Handler(Credential).Get(DateTime.Now.Year.ToString());
                if (dt != null && dt.Columns.Contains("COMPANY") && dt.Rows.Count > 0)
                {
                    company = dt.Rows[0]["COMPANY"].ToTrim();
                }
                if (!string.IsNullOrEmpty(company))
                {
                    style += @"<div style=""font-family: 'Calibri'; font-size:14px;"">" + company + "</div>";
                }
                style += @"<div style=""font-family: 'Calibri'; font-size:14px;"">Mail Log</div> <br />";

                // A non-breaking space is put at the start of every cell and header cell, and the
                // style block and title lines are placed before the grid HTML.
                Response.Write(style + sb.ToString().Replace("<td>", "<td>&nbsp;").Replace("<th>", "<th>&nbsp;"));

                Response.Flush();
                // Response.End stops the page once the buffer is flushed, so no normal page output
                // is added to the download.
                Response.End();
            }
            catch
            {
            }
        }
        #endregion

        #region Methods

        private void InitControls()
        {
            txtStartDate.Text = DateTime.Now.ToShortDateString();
            txtEndDate.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Counts calendar months between the two dates and ignores the day, so the order of the
        /// arguments does not matter. A start in November and an end in February of the next year
        /// gives (2 - 11) + 12 * 1 = 3.
        /// </summary>
        public static int MonthDifference(DateTime endDate, DateTime startDate)
        {
            return Math.Abs((endDate.Month - startDate.Month) + 12 * (endDate.Year - startDate.Year));
        }

        private void BindData()
        {
            // A MinValue date means the picker has no date, so nothing is queried until both ends
            // are set.
            if (txtStartDate.CalendarDate == DateTime.MinValue || txtEndDate.CalendarDate == DateTime.MinValue)
            {
                MsgBox.Prompt(this, "Please select date range.");
                return;
            }

            // The limit counts months, not days: a range from the first of January to the last day
            // of April gives 3 and passes.
            if (MonthDifference(txtEndDate.CalendarDate, txtStartDate.CalendarDate) > 3)
            {
                MsgBox.Prompt(this, "Date range is more than 3 months.");
                return;
            }

            // The employee number and user id filters are trimmed and upper-cased, and the module
            // comes from the sign-in token. With grouping checked, results are ordered by employee
            // number and user id; otherwise they are ordered by date, newest first.
            SmsLogParam param = new SmsLogParam
                           {
                               Query =
                                   {
                                       GreaterEqualDate = txtStartDate.Text.ToDateTimeNull(),
                                       LesserEqualDate = txtEndDate.Text.ToDateTimeNull(),
                                       Module = SignInToken.Module,
                                       LikeEmpNo = txtEmpNo.Text.Trim().ToUpper(),
                                       LikeUserId = txtUserId.Text.Trim().ToUpper()
                                   },
                               OrderBy = chkGroupBy.Checked ? SmsLogParam.OrderBys.ByEmpNoUserID : SmsLogParam.OrderBys.ByDateDesc
                           };

            var dt = new SmsLogHandler(Credential).Get(param);
            if (dt != null)
            {
                // The pager is set from the full row count before binding, so it shows totals for
                // all results and not for one page.
                custPager.SetPager(dt.Rows.Count, null, gv);

                gv.DataSource = dt;
                gv.DataBind();

                BindGridView();
            }
            else
            {
                // A null result sets the pager to zero and binds null, which clears any rows left
                // from an earlier search.
                custPager.SetPager(0, null, gv);

                gv.DataSource = null;
                gv.DataBind();
            }
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gv.PageSize = e.CurrentPageSize;

            custPager.PageSize = e.CurrentPageSize;

            // The pager's page number starts at 1 and the grid's index starts at 0; any number
            // below 1 maps to the first page.
            gv.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        protected void BindGridView()
        {
            string tranId = "";
            string cssClass = "grid-view-default-row";

            for (int i = 0; i < gv.Rows.Count; i++)
            {
                LinkButton ibtnError = (LinkButton)gv.Rows[i].FindControl("ibtnError");
                Label lblMsg = (Label)gv.Rows[i].FindControl("lblMsg");
                LinkButton ibtnDetail = (LinkButton)gv.Rows[i].FindControl("ibtnDetail");
                HiddenField hidId = (HiddenField)gv.Rows[i].FindControl("hidId");
                Label lblTranId = (Label)gv.Rows[i].FindControl("lblTranId");

                // When grouping is on, the row shade switches each time the transaction id
                // changes. Ids A, A, B give default, default, alternate.
                if (chkGroupBy.Checked)
                {
                    if (string.IsNullOrEmpty(tranId))
                    {
                        tranId = lblTranId.Text.Trim();
                    }
                    if (!lblTranId.Text.Trim().Equals(tranId))
                    {
                        tranId = lblTranId.Text.Trim();
                        cssClass = cssClass.Equals("grid-view-default-row") ? "grid-view-default-alter-row" : "grid-view-default-row";
                    }
                    gv.Rows[i].CssClass = cssClass;
                }
                if (ibtnDetail != null)
                {
                    // The detail page gets its record id only through an AES-encrypted query
                    // string.
                    string sql = "id=" + hidId.Value.Trim();
                    sql = EncryptUtil.AesEncrypt(sql);
                    ibtnDetail.OnClientClick = GetDetailLink("LogSmsDetail.aspx?" + sql);
                }

                if (!string.IsNullOrEmpty(lblMsg.Text.Trim()))
                {
                    ibtnError.Visible = true;
                    // The message is HTML-encoded and each kind of line break becomes a <br /> tag
                    // before it goes into the error dialog script.
                    String errorMessage = Server.HtmlEncode(lblMsg.Text.Trim());
                    errorMessage = errorMessage.Replace("\r\n", "<br />").Replace("\r", "<br />").Replace("\n", "<br />");
                    ibtnError.OnClientClick = GetErrorLink(errorMessage);
                }
                else
                {
                    ibtnError.Visible = false;
                }
            }
        }

        /// <summary>
        /// Wraps the URL in a script that opens the content dialog and returns false, so the link
        /// does not post back.
        /// </summary>
        public virtual string GetDetailLink(string url)
        {
            string link = "javascript: $OpenDialog('Content', {url: '" + url + "'}); return false;";
            return link;
        }
        /// <summary>
        /// Builds the same kind of non-posting script for the error dialog, with the message put in
        /// as HTML content.
        /// </summary>
        public virtual string GetErrorLink(string message)
        {
            string link = "javascript: $OpenErrorDialog('Error', {htmlContent: '" + message + "'}); return false;";
            return link;
        }

        #endregion
    }
}
