/*
 * Runs the payslip login, report and viewer pages through their handlers over the shipped schema,
 * with E001 as the session's employee. The constructor stores one payslip for period 202403, cycle
 * 1, as bytes, sets the ePaySlip new_page setup row to 1 and puts an EPaySlipToken in the session.
 * The Authenticated value on that shared token links the pages. The login sets it to OK on a right
 * password, and it is empty again after the viewer has shown the slip.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePaySlip;
using Lorrerex.Tests.eCrew;
using Xunit;

namespace Lorrerex.Tests.ePaySlip
{
    /// <summary>
    /// ePaySlip over the shipped schema: E001 (eSolution password Pass1234) signs in on the payslip page,
    /// picks a pay period and its payslip is shown; the viewer opens in its own window (new_page 1).
    /// </summary>
    public class PaySlipTests : IDisposable
    {
        /// <summary>
        /// E001 is the LoginToken's employee. Each test gets its own database.
        /// </summary>
        readonly ESolutionDb db = new ESolutionDb("E001");

        public PaySlipTests()
        {
            DbConnect conn = db.Open();
            // The slip goes in as a bound parameter holding bytes, and is expected back as the
            // same markup text.
            var march = new Dictionary<string, object> { { "SLIP", System.Text.Encoding.Default.GetBytes("<p>March 2024: net pay 2,650.00</p>") } };
            Assert.True(conn.ExecuteNonQuery("insert into TPAYSLIP (EMPCODE, PERIOD, CYCLE, TPAYSLIP) values ('E001', '202403', '1', :SLIP)", false, march), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into E_SETUP0 (CATEGORY, PARAM, VALUE) values ('ePaySlip', 'new_page', '1')"), conn.ErrMsg);
            // The token is built after both setup rows are written, and stored where the pages
            // look for it.
            db.Context.Session["EPaySlipToken"] = new EPaySlipToken(ref conn);
            conn.CloseConnection();
        }

        public void Dispose() => db.Dispose();

        class Login : PaySlipLogin
        {
            /// <summary>
            /// Adds the two report types the list would get from markup, then loads the page. It
            /// picks 2024031, the stored period 202403 followed by cycle 1, enters the password and
            /// clicks the payslip button.
            /// </summary>
            public Login SignIn(string password)
            {
                ddlReportType.Items.Add("1");
                ddlReportType.Items.Add("2");
                Page_Load(null, null);
                ddlYearMonthCycle.SelectedValue = "2024031";
                txtPassword.Text = password;
                btnPaySlip_Click(null, null);
                return this;
            }
        }

        class Reports : PaySlipLogin
        {
            /// <summary>
            /// Page_Load fills the period list for the default report type. Switch picks another
            /// type and returns the first period then offered, or an empty string when there is
            /// none.
            /// </summary>
            public Reports Open()
            {
                ddlReportType.Items.Add("1");
                ddlReportType.Items.Add("2");
                Page_Load(null, null);
                return this;
            }

            public string Switch(string type)
            {
                ddlReportType.SelectedValue = type;
                ddlReportType_SelectedIndexChanged(null, null);
                return ddlYearMonthCycle.Items.Count > 0 ? ddlYearMonthCycle.Items[0].Value : "";
            }
        }

        class Viewer : PaySlipViewer
        {
            public string Show()
            {
                Page_Load(null, null);
                // The viewer's load writes either the slip or a refusal into this literal.
                return litPaySlip.Text;
            }
        }

        [Fact]
        public void SignedInEmployeeSeesThePayslipOfThePeriodChosen()
        {
            db.Page<Login>().SignIn("Pass1234");
            var token = (EPaySlipToken)db.Context.Session["EPaySlipToken"];
            // OK after the right password. The viewer then shows the stored slip and clears
            // Authenticated back to empty.
            Assert.Equal("OK", token.Authenticated);
            Assert.Equal("<p>March 2024: net pay 2,650.00</p>", db.Page<Viewer>().Show());
            Assert.Equal("", token.Authenticated);
        }

        [Fact]
        public void APasswordWithAnApostropheSignsIn()
        {
            DbConnect conn = db.Open(); // kept encrypted, as the shipped pwd_encrypt 1 stores it
            // The stored password now contains an apostrophe, so the sign-in has to compare it
            // without breaking.
            var args = new Dictionary<string, object> { { "PWD", new Lorrerex.WebUtil.RijndaelEncrypt().Encrypting("O'Neil12") } };
            Assert.True(conn.ExecuteNonQuery("update INTPASS set PASSWORD = :PWD where ID = 'E001'", false, args), conn.ErrMsg);
            conn.CloseConnection();
            db.Page<Login>().SignIn("O'Neil12");
            Assert.Equal("OK", ((EPaySlipToken)db.Context.Session["EPaySlipToken"]).Authenticated);
        }

        [Fact]
        public void ReportSwitchesToPayHistoryAndBackToPayslip()
        {
            var page = db.Page<Reports>().Open();
            // Type 2 lists whole years, the current one first. Type 1 lists periods as year and
            // month followed by cycle 1, the current month first.
            Assert.Equal(DateTime.Now.Year.ToString(), page.Switch("2"));
            Assert.Equal(DateTime.Now.ToString("yyyyMM") + "1", page.Switch("1"));
        }

        [Fact]
        public void EmptyPasswordIsRefused()
        {
            // An empty password leaves Authenticated empty, and the viewer answers Access denied.
            db.Page<Login>().SignIn("");
            Assert.Equal("", ((EPaySlipToken)db.Context.Session["EPaySlipToken"]).Authenticated);
            Assert.Equal("Access denied.", db.Page<Viewer>().Show());
        }
    }
}
