using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eClaim
{
    /// <summary>
    /// An eClaim claim over the shipped schema, through the business code the Submit and ApproveGroup screens call:
    /// E001's claim goes to his supervisor E002, who approves it.
    /// </summary>
    public class ClaimTests : IDisposable
    {
        readonly eCrew.ESolutionDb db = new eCrew.ESolutionDb("E001");
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            db.Dispose();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        DbConnect Seed()
        {
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC], PROCESS_METHOD, METHOD, FLOW_GROUP, TEMPLATE_FILE) values ('MED', 'MED1', 'Medical', 'Default', 'C', 'G1', 'MED1')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, CYEAR) values ('R1', 'T1', 'E001', 'MED1', 50, '2026-12-01', '2026-12-01', 2026)"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into EMP_APPROVAL_FLOW (CO_ID, EMP_NO, FLOW_GROUP, LEVEL, SUPERVISOR_CODE, STANDIN) values ('DEMO', 'E001', 'G1', 1, 'E002', '')"), conn.ErrMsg);
            // E001's benefit scheme entitles him to 500 a year on MED1 (EntitlementSetup).
            Assert.True(conn.ExecuteNonQuery("update EMPLOYEE set BENEFIT_SCHEME = 'S1' where EMP_NO = 'E001'"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into MEDSCH (TRNNO, SCHEME_CODE, CLAIM_CODE) values (1, 'S1', 'MED1')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into MEDTBL (TRNNO, [FROM], [TO], MAX_CLAIM) values (1, 0, 99, 500)"), conn.ErrMsg);
            // The claim code's template (DefineTemplate screen), where the request maps eClaim's XML folder: the
            // MEDICAL fields its grid edits.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            var request = new HostRequest(dir);
            var context = new HttpContext(request);
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            HttpContext.Current = context;
            string template = PathHelper.AssembleTemplatePath("MED1");
            Assert.True(template != null, PathHelper.eClaimTemplatePath);
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            File.WriteAllText(template, "<Template>" + string.Concat(Enumerable.Select(new[] { "REC_ID", "TRANS_NO", "EMPCODE", "MEDICAL_CODE", "APPLY_DATE", "MEDICAL_DATE", "CURRENCY1", "EXCEEDED_AMOUNT", "CLAIM_AMOUNT", "EMPLOYEE_AMOUNT", "EMPLOYER_AMOUNT", "STATUS", "CLAIM_APPROVED", "CURR_SUPERVISOR_CODE", "APPROVED_DATE", "ENTERED_BY", "AMENDED_BY", "REASON_AMENDMENT", "SUBCODE" }, f => "<Column><UseField>" + f + "</UseField></Column>")) + "<TblReference><UniqueKey>STANDARD</UniqueKey></TblReference></Template>");
            return conn;
        }

        [Fact]
        public void ClaimIsSubmittedAndApproved()
        {
            DbConnect conn = Seed();
            var provider = Provider(); provider.LoginUser = "E001";
            Assert.True(provider.SubmitClaim(ref conn, "T1"), conn.ErrMsg + eClaimContextError());
            conn.CloseConnection();

            // E002 approves in his own request (ApproveGroup).
            HttpContext.Current.Session["LoginToken"] = new LoginToken { EmpNo = "E002" };
            conn = db.Open();

            var adapter = new ClaimCardAdapter();
            var prm = new ClaimCardAdapter.Parameter();
            prm.Query.TransNo = "T1";
            prm.Query.EmpNo = "E001";
            prm.Query.SupervisorCode = "E002";
            int level = adapter.GetCurrentApproverLevel(ref conn, prm);
            prm.Query.Level = level.ToString();
            List<string> recIds = adapter.GetClaimRecId(ref conn, prm);
            Assert.Equal(new[] { "R1" }, recIds);

            var approver = Provider(); approver.IsApprovingClaim = true; approver.LoginUser = "E002";
            Assert.True(approver.ProcessAndApproveClaimCard(ref conn, "T1", recIds.ToArray(), "E002"), conn.ErrMsg + eClaimContextError());
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select M.CLAIM_APPROVED, F.APPROVER from MEDICAL M, EMP_TRANS_FLOW F where F.REC_ID = M.REC_ID and M.REC_ID = 'R1'", ref dt), conn.ErrMsg);
            Assert.Equal(true, dt.Rows[0][0]);
            Assert.Equal("E002", dt.Rows[0][1].ToString().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void ClaimWithoutTransNoIsRefused()
        {
            DbConnect conn = Seed();
            var provider = Provider();
            provider.LoginUser = "E001";
            provider.SetClaimCard(ref conn, "E001", "MED1", "", "E001");
            Assert.False(provider.ProcessSubmitDraftClaim(ref conn, provider.ClaimCard, "'R1'"));
            Assert.Equal("Trans No is blank. Please try to submit again.", eClaimContextError().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void EntryOfficerListsTheEmployeesOfHisQuery()
        {
            // The shipped data: E002's entry-officer row (RoleSetup) names the query EO (QuerySetup), EMP_NO = E001.
            DbConnect conn = db.Open();
            DataTable dt = new EntryofficerAdapter().GetEntryOfficer(ref conn, "E002", new DateTime(2026, 12, 1));
            conn.CloseConnection();
            Assert.Equal(new[] { "E001" }, dt.Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString()));
        }

        [Fact]
        public void ClaimTableKeepsTheFlowIconsAndEncodesTheData()
        {
            // The approval-flow icon map (columns L1..Ln) as the claim table's Status cell shows it.
            var dt = new DataTable();
            dt.Columns.Add("L1"); dt.Columns.Add("REMARK");
            dt.Rows.Add("<div class='img_flowtick'></div>", "Taxi <b>");
            string html = dt.ConvertToHtmlFile(false, false);
            Assert.Contains("<td ><div class='img_flowtick'></div></td>", html);
            Assert.Contains("Taxi &lt;b&gt;", html);
        }

        // ClaimProvider is a Page, which mono's Page makes only outside a request (see ESolutionDb.Page).
        ClaimProvider Provider()
        {
            var context = HttpContext.Current;
            HttpContext.Current = null;
            var provider = new ClaimProvider();
            HttpContext.Current = context;
            return provider;
        }

        // The host's request: virtual paths map under the application's folder.
        internal class HostRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string root;
            public HostRequest(string root) : base("/eSolution", root, "Submit.aspx", "", new StringWriter()) { this.root = root; }
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('/'));
        }

        static string eClaimContextError() => " " + eClaimContext.Current["ErrorMsg"];
    }
}
