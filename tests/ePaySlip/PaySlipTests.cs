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
        readonly ESolutionDb db = new ESolutionDb("E001");

        public PaySlipTests()
        {
            DbConnect conn = db.Open();
            var march = new Dictionary<string, object> { { "SLIP", System.Text.Encoding.Default.GetBytes("<p>March 2024: net pay 2,650.00</p>") } };
            Assert.True(conn.ExecuteNonQuery("insert into TPAYSLIP (EMPCODE, PERIOD, CYCLE, TPAYSLIP) values ('E001', '202403', '1', :SLIP)", false, march), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into E_SETUP0 (CATEGORY, PARAM, VALUE) values ('ePaySlip', 'new_page', '1')"), conn.ErrMsg);
            db.Context.Session["EPaySlipToken"] = new EPaySlipToken(ref conn);
            conn.CloseConnection();
        }

        public void Dispose() => db.Dispose();

        class Login : PaySlipLogin
        {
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

        class Viewer : PaySlipViewer
        {
            public string Show()
            {
                Page_Load(null, null);
                return litPaySlip.Text;
            }
        }

        [Fact]
        public void SignedInEmployeeSeesThePayslipOfThePeriodChosen()
        {
            db.Page<Login>().SignIn("Pass1234");
            var token = (EPaySlipToken)db.Context.Session["EPaySlipToken"];
            Assert.Equal("OK", token.Authenticated);
            Assert.Equal("<p>March 2024: net pay 2,650.00</p>", db.Page<Viewer>().Show());
            Assert.Equal("", token.Authenticated);
        }

        [Fact]
        public void EmptyPasswordIsRefused()
        {
            db.Page<Login>().SignIn("");
            Assert.Equal("", ((EPaySlipToken)db.Context.Session["EPaySlipToken"]).Authenticated);
            Assert.Equal("Access denied.", db.Page<Viewer>().Show());
        }
    }
}
