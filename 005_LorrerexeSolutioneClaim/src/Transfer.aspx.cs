/*
 * Transfers approved claims to payroll for an approved-date range, a year-plus-period and a cycle
 * chosen by the user. On first load the range defaults to the current month, and the year list
 * offers the login year and the year before. Process fetches the approved claims and calls the
 * transfer adapter's Delete once. It then inserts one summed CURRENCY1 amount per employee and
 * stamps every collected transaction number with the period and cycle. The database is opened in
 * Process and closed at its end and again on unload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class Transfer : Lorrerex.eSolution.Class.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlTable tbControl;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlYear;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCycle;
        protected Lorrerex.eSolution.Controls.TSButton btnProcess;

        #region InitializeControl
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            // Defaults the date range to the current month on the first load only, so postbacks
            // keep the range the user chose.
            if (!IsPostBack)
            {
                wdcStartDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                wdcEndDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
            }
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            
            if (!IsPostBack)
            {
                FillDdlYear();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            base.CloseDB();
        }

        /// <summary>
        /// Checks in order that both dates are set, that the end date is not before the start date,
        /// and that a year and period are chosen; the first failure prompts the user and returns.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            if (wdcStartDate.Value.ToDateTime() == DateTime.MinValue || wdcEndDate.Value.ToDateTime() == DateTime.MinValue)
            {
                MsgBox.MsgPrompt(Page, "Please select Approved Date.");
                return;
            }
            else if (wdcEndDate.Value.ToDateTime() < wdcStartDate.Value.ToDateTime())
            {
                MsgBox.MsgPrompt(Page, "Approved To Date MUST be later than From Date.");
                return;
            }
            else if (string.IsNullOrEmpty(ddlYear.SelectedValue) || string.IsNullOrEmpty(ddlPeriod.SelectedValue))
            {
                MsgBox.MsgPrompt(Page, "Please select Period.");
                return;
            }

            this.Process();
        }

        private void FillDdlYear()
        {
            // A login date in year Y lists Y-1 and Y, with Y selected.
            int iYear = LoginSession.LoginDate.ToDateTime().Year;
            ddlYear.Items.Add((iYear - 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
            ddlYear.Items.Add(iYear.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ddlYear.SelectedValue = iYear.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// period is the year value followed by the period value, with no separator. Nothing is
        /// deleted or inserted unless at least one approved claim is found.
        /// </summary>
        private void Process()
        {
            OpenDB();

            var adapter = new TransferAdapter();
            string period = ddlYear.SelectedValue + ddlPeriod.SelectedValue;
            string cycle = ddlCycle.SelectedValue;
            DataTable dt = adapter.GetApprovedClaim(ref DbConn, EClaimSession.TransferClaim, (DateTime)wdcStartDate.Value, (DateTime)wdcEndDate.Value);
            if (dt != null && dt.Rows.Count > 0)
            {
                var listTransNo = new List<string>();

                adapter.Delete(ref DbConn);

                var da = new DataView(dt);
                // Sorting by EMPCODE places an employee's rows next to each other. The inner loop
                // sums later rows with the same EMPCODE and moves i past them, so each employee
                // gets one insert. Rows A 10, A 5, B 3 insert A 15 and B 3.
                da.Sort = "EMPCODE";
                DataTable temp = da.ToTable();
                for (int i = 0; i < temp.Rows.Count; i++)
                {
                    listTransNo.Add(temp.Rows[i]["TRANS_NO"].ToString().Trim());

                    double dCurrency1 = temp.Rows[i]["CURRENCY1"].ToDouble();
                    for (int j = i + 1; j < temp.Rows.Count; j++)
                    {
                        if (temp.Rows[i]["EMPCODE"].ToString().Trim() == temp.Rows[j]["EMPCODE"].ToString().Trim())
                        {
                            dCurrency1 += temp.Rows[j]["CURRENCY1"].ToDouble();
                            listTransNo.Add(temp.Rows[j]["TRANS_NO"].ToString().Trim());
                            i++;
                        }
                    }
                    adapter.Insert(ref DbConn, EClaimSession.TransferTableName, EClaimSession.TransferField,
                                  temp.Rows[i]["EMPCODE"].ToString().Trim(), period, cycle, dCurrency1);
                }
                
                //update payroll no for claim
                var glAdapter = new ClmStdGlAdapter();
                // Every collected transaction number is passed in one comma-joined string with the
                // period and cycle.
                glAdapter.StampRecordWithPayrollPeriod(ref DbConn,
                                                       string.Join(",", listTransNo),
                                                       period, cycle);

                MsgBox.MsgPrompt(Page, "Process is done. Transfer to payroll is ready.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "No records found.");
            }

            CloseDB();
        }
    }
}
