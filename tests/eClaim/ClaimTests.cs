/*
 * Runs eClaim's business classes, adapters and pages against a database helper opened as E001. The
 * tests cover submission and approval, the list pop-ups, the entry-officer rules, limits and
 * capping, formulas, attachments, paging and password change. Seed inserts one pending claim with
 * its flow and entitlement and writes the claim code's XML template under a temporary folder. It
 * then makes a request over that folder the current HttpContext, sharing the helper's session.
 * Several tests build further contexts by hand and set the Page's private context, request and
 * response fields by reflection before the page's own methods run. Dispose releases the database
 * and the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim;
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
        /// <summary>
        /// xUnit makes a new class instance for each fact, so each test gets its own ESolutionDb
        /// made for E001, released again in Dispose.
        /// </summary>
        readonly eCrew.ESolutionDb db = new eCrew.ESolutionDb("E001");
        /// <summary>
        /// A per-instance scratch folder named by a new GUID. Seed's template, the attachment
        /// test's template and its xml_attachments folder are written here.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            db.Dispose();
            // The folder exists only if a test wrote into it; the delete is recursive so templates
            // and saved attachments go with it.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns an open connection, which the caller must close, and leaves HttpContext.Current
        /// on a request rooted in dir. Popup guards its call with pendingClaim so repeated pop-ups
        /// seed only once.
        /// </summary>
        DbConnect Seed()
        {
            DbConnect conn = db.Open();
            // Claim code MED1 in flow group G1 with template file MED1; the group ties it to the
            // EMP_APPROVAL_FLOW row inserted below.
            Assert.True(conn.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC], PROCESS_METHOD, METHOD, FLOW_GROUP, TEMPLATE_FILE) values ('MED', 'MED1', 'Medical', 'Default', 'C', 'G1', 'MED1')"), conn.ErrMsg);
            // Claim R1 of transaction T1 for 50 on MED1, dated 1 December 2026. The submit,
            // approve and blank-trans-no tests all work on it.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, CYEAR) values ('R1', 'T1', 'E001', 'MED1', 50, '2026-12-01', '2026-12-01', 2026)"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into EMP_APPROVAL_FLOW (CO_ID, EMP_NO, FLOW_GROUP, LEVEL, SUPERVISOR_CODE, STANDIN) values ('DEMO', 'E001', 'G1', 1, 'E002', '')"), conn.ErrMsg);
            // E001's benefit scheme entitles him to 500 a year on MED1 (EntitlementSetup).
            Assert.True(conn.ExecuteNonQuery("update EMPLOYEE set BENEFIT_SCHEME = 'S1' where EMP_NO = 'E001'"), conn.ErrMsg);
            // Scheme S1 covers MED1 under TRNNO 1. The MEDTBL row with the same TRNNO gives the
            // band 0 to 99 with a maximum claim of 500.
            Assert.True(conn.ExecuteNonQuery("insert into MEDSCH (TRNNO, SCHEME_CODE, CLAIM_CODE) values (1, 'S1', 'MED1')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into MEDTBL (TRNNO, [FROM], [TO], MAX_CLAIM) values (1, 0, 99, 500)"), conn.ErrMsg);
            // The claim code's template (DefineTemplate screen), where the request maps eClaim's XML folder: the
            // MEDICAL fields its grid edits.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                // These are the AppDomain keys HttpRuntime reads for the application's virtual and
                // physical paths. They are set only when absent, so values another test set are
                // kept.
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            // MapPath on this request joins every virtual path to dir, so the template is written
            // into the temporary folder.
            var request = new HostRequest(dir);
            var context = new HttpContext(request);
            // The new context gets db.Context's session, so the tokens the helper keeps there are
            // what code reading HttpContext.Current.Session sees.
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            HttpContext.Current = context;
            string template = PathHelper.AssembleTemplatePath("MED1");
            // A null path fails with PathHelper.eClaimTemplatePath as the message, to show the
            // folder setting in use.
            Assert.True(template != null, PathHelper.eClaimTemplatePath);
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            // One Column element per field, concatenated with no separator, followed by STANDARD
            // as the TblReference unique key.
            File.WriteAllText(template, "<Template>" + string.Concat(Enumerable.Select(new[] { "REC_ID", "TRANS_NO", "EMPCODE", "MEDICAL_CODE", "APPLY_DATE", "MEDICAL_DATE", "CURRENCY1", "EXCEEDED_AMOUNT", "CLAIM_AMOUNT", "EMPLOYEE_AMOUNT", "EMPLOYER_AMOUNT", "STATUS", "CLAIM_APPROVED", "CURR_SUPERVISOR_CODE", "APPROVED_DATE", "ENTERED_BY", "AMENDED_BY", "REASON_AMENDMENT", "SUBCODE" }, f => "<Column><UseField>" + f + "</UseField></Column>")) + "<TblReference><UniqueKey>STANDARD</UniqueKey></TblReference></Template>");
            return conn;
        }

        [Fact]
        public void ClaimIsSubmittedAndApproved()
        {
            DbConnect conn = Seed();
            // Provider builds the ClaimProvider with no current context; LoginUser E001 is the
            // submitting employee.
            var provider = Provider(); provider.LoginUser = "E001";
            // On failure the message joins the connection's error with eClaimContext's ErrorMsg,
            // where the business code leaves its own message.
            Assert.True(provider.SubmitClaim(ref conn, "T1"), conn.ErrMsg + eClaimContextError());
            conn.CloseConnection();

            // E002 approves in his own request (ApproveGroup).
            HttpContext.Current.Session["LoginToken"] = new LoginToken { EmpNo = "E002" };
            // A new connection, because the approval steps run after the submitting connection is
            // closed.
            conn = db.Open();

            var adapter = new ClaimCardAdapter();
            var prm = new ClaimCardAdapter.Parameter();
            prm.Query.TransNo = "T1";
            prm.Query.EmpNo = "E001";
            prm.Query.SupervisorCode = "E002";
            // This is the level at which E002 sits for T1 of E001. It is passed on as Query.Level,
            // so GetClaimRecId must return R1, the record of the one-level flow Seed made.
            int level = adapter.GetCurrentApproverLevel(ref conn, prm);
            prm.Query.Level = level.ToString();
            List<string> recIds = adapter.GetClaimRecId(ref conn, prm);
            Assert.Equal(new[] { "R1" }, recIds);

            // A second provider flagged IsApprovingClaim, with E002 as LoginUser; made through
            // Provider for the same context reason.
            var approver = Provider(); approver.IsApprovingClaim = true; approver.LoginUser = "E002";
            Assert.True(approver.ProcessAndApproveClaimCard(ref conn, "T1", recIds.ToArray(), "E002"), conn.ErrMsg + eClaimContextError());
            var dt = new DataTable();
            // Joins the claim to its flow row. After approval R1 must be CLAIM_APPROVED and the
            // flow row must name E002 as APPROVER.
            Assert.True(conn.OpenTable("select M.CLAIM_APPROVED, F.APPROVER from MEDICAL M, EMP_TRANS_FLOW F where F.REC_ID = M.REC_ID and M.REC_ID = 'R1'", ref dt), conn.ErrMsg);
            // The expected value is a boxed true, so the column must come back as a bool, not as
            // 1.
            Assert.Equal(true, dt.Rows[0][0]);
            Assert.Equal("E002", dt.Rows[0][1].ToString().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void ResubmitByRecIdResetsTheListedClaims()
        {
            // The claims' ids as GetClaimRecId gives them, joined with commas.
            DbConnect conn = db.Open();
            // Two approved claims of T1 with STATUS 2. The resubmit must take both to STATUS 1
            // with CLAIM_APPROVED cleared.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, STATUS, CLAIM_APPROVED) values ('R1', 'T1', 'E001', 'GEN', '2', 1), ('R2', 'T1', 'E001', 'GEN', '2', 1)"), conn.ErrMsg);
            var prm = new ClaimCardAdapter.Parameter();
            prm.Query.Status = "1";
            // Two ids in one comma-joined string; both rows must be matched, so the string cannot
            // be taken as a single id.
            prm.Query.RecId = "R1,R2";
            Assert.True(new ClaimCardAdapter().UpdateResubmitRecordByRecId(ref conn, prm), conn.ErrMsg);
            var dt = new DataTable();
            Assert.True(conn.OpenTable("select REC_ID from MEDICAL where STATUS = '1' and CLAIM_APPROVED = 0", ref dt), conn.ErrMsg);
            // Two rows means neither claim was left approved or at its old status.
            Assert.Equal(2, dt.Rows.Count);
            conn.CloseConnection();
        }

        [Fact]
        public void ApproveClaimListsTheClaimsOfTheChosenClaimType()
        {
            // Approve Claim with a claim type picked: only that type's claims waiting for E002.
            DbConnect conn = db.Open();
            // Two pending claims for E002 under different claim codes, GEN and TRX; only GEN's
            // transaction may come back.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CLAIM_AMOUNT, EMPLOYER_AMOUNT, STATUS, CURR_SUPERVISOR_CODE) values " +
                "('R1', '261201001', 'E001', 'GEN', 50, 50, '1', 'E002'), ('R2', '261201002', 'E001', 'TRX', 80, 80, '1', 'E002')"), conn.ErrMsg);
            var prm = new ClaimCardAdapter.Parameter();
            prm.Query.SupervisorCode = "E002";
            prm.Query.ClaimType = "GEN";
            var adapter = new ClaimCardAdapter();
            // GetClaimCardToApprove returns null on failure and leaves the reason in the adapter's
            // ErrMsg.
            DataTable dt = adapter.GetClaimCardToApprove(ref conn, prm);
            Assert.True(dt != null, adapter.ErrMsg);
            // The claim code comes back under CLAIM_CODE. Values are trimmed because the columns
            // may be padded.
            Assert.Equal(new[] { "261201001 GEN" }, dt.Rows.Cast<DataRow>().Select(r => r["TRANS_NO"].ToString().Trim() + " " + r["CLAIM_CODE"].ToString().Trim()));
            conn.CloseConnection();
        }

        /// <summary>
        /// Set by the first Popup call of a test. Later calls then skip Seed and the T2 insert and
        /// only open a connection.
        /// </summary>
        bool pendingClaim;

        // A list's pop-up as the signed-in employee gets it, over E001's claim T2 (shipped form GEN) waiting for E002.
        string Popup(string empNo, Func<string> popup)
        {
            // The first call seeds R1 and installs Seed's context; later calls reuse whatever
            // context the previous pop-up left current.
            DbConnect conn = pendingClaim ? db.Open() : Seed();
            // Pending claim T2 (STATUS 1) on GEN with subcode HTL, dated today by date('now'),
            // waiting for E002. Once pendingClaim is set, the assertion passes without running the
            // insert.
            Assert.True(pendingClaim || conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, SUBCODE, CURRENCY1, CLAIM_AMOUNT, APPLY_DATE, MEDICAL_DATE, STATUS, CURR_SUPERVISOR_CODE) values ('R2', 'T2', 'E001', 'GEN', 'HTL', 80, 80, date('now'), date('now'), '1', 'E002')"), conn.ErrMsg);
            pendingClaim = true;
            // Both tokens are replaced for the employee under test, in the session shared with
            // db.Context, which the new context below also gets.
            HttpContext.Current.Session["LoginToken"] = new LoginToken { EmpNo = empNo };
            // EClaimToken is read from the database for empNo, so it is built before the
            // connection is closed.
            HttpContext.Current.Session["EClaimToken"] = new EClaimToken(ref conn, empNo);
            conn.CloseConnection();
            // Climbs from the test assembly's folder until host/eSolution.sql is found beneath it,
            // taking that folder as the repository root.
            string root = Path.GetDirectoryName(typeof(ClaimTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "host", "eSolution.sql"))) root = Path.GetDirectoryName(root);
            // TravelTests' request type, rooted at the eClaim project's src folder under that
            // root, becomes the current request for the pop-up.
            HttpContext.Current = new HttpContext(new TravelTests.FormsRequest(Path.Combine(root, "005_LorrerexeSolutioneClaim", "src")));
            // The same session is attached again, so the tokens just set go with the new context.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            return popup();
        }

        [Fact]
        public void ApproveClaimShowsAClaimsDetailOnlyToItsApprover()
        {
            // E001 owns T2 but is not its approver, so he gets an empty string. E002, the current
            // supervisor, and ADMIN get the detail.
            Assert.Equal("", Popup("E001", () => ApproveGroup.GetPopupClaimCardDetail("T2", "GEN", "", "E001", "")));
            Assert.NotEqual("", Popup("E002", () => ApproveGroup.GetPopupClaimCardDetail("T2", "GEN", "", "E001", "")));
            Assert.NotEqual("", Popup("ADMIN", () => ApproveGroup.GetPopupClaimCardDetail("T2", "GEN", "", "E001", "")));
        }

        [Fact]
        public void ClaimListShowsAClaimsDetailOnlyToItsEmployeeOrHisEntryOfficer()
        {
            // E002 enters E001's claims as his entry officer (his list shows them); E001 is nobody's.
            Assert.NotEqual("", Popup("E001", () => ClaimList.GetPopupClaimCardDetail("T2", "GEN", "", "E001", "")));
            // E002 sees E001's claim as his entry officer; E001 saw it above as its owner.
            Assert.NotEqual("", Popup("E002", () => ClaimList.GetPopupClaimCardDetail("T2", "GEN", "", "E001", "")));
            DbConnect conn = db.Open();
            // After T2 is moved to E002, it belongs to someone E001 does not enter claims for, so
            // E001's request returns nothing.
            Assert.True(conn.ExecuteNonQuery("update MEDICAL set EMPCODE = 'E002' where TRANS_NO = 'T2'"), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal("", Popup("E001", () => ClaimList.GetPopupClaimCardDetail("T2", "GEN", "", "E002", "")));
        }

        [Fact]
        public void ClaimFormIsAnotherEmployeesOnlyForHisEntryOfficerOrApprover()
        {
            // E001 (no entry officer, no approver) names E002 on the form's link: the form stays his own.
            Assert.Equal("E001", FormEmployee("trans_no=T9&claim=GEN&EO=E002"));
            // The edit and empno parameters likewise cannot turn E001's form into E002's.
            Assert.Equal("E001", FormEmployee("trans_no=T9&claim=GEN&edit=E001&empno=E002"));
            // E002, E001's entry officer and approver, opens it for E001 (New Claim's entry, Approve Claim's Edit).
            HttpContext.Current.Session["LoginToken"] = new LoginToken { EmpNo = "E002" };
            // The EO link now comes from E002, E001's entry officer, so the form is for E001.
            Assert.Equal("E001", FormEmployee("trans_no=T9&claim=GEN&EO=E001"));
            // role=sup together with edit and empno is Approve Claim's Edit link, opened by E002
            // as E001's approver.
            Assert.Equal("E001", FormEmployee("trans_no=T9&claim=GEN&edit=E002&role=sup&empno=E001"));
        }

        // The employee the claim form takes for the query, as its InitializeControl reads it.
        string FormEmployee(string query)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            DbConnect conn = db.Open();
            // The token is built for whoever the session's LoginToken names, so a test switches
            // employee by replacing LoginToken first.
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, ((LoginToken)db.Context.Session["LoginToken"]).EmpNo);
            conn.CloseConnection();
            // A request carrying the query string under test; InitializeControl reads its
            // parameters from this request.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/eClaim.New/Employee/ClaimInput.aspx", query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            // The page is made with no request. The loop below fills Page's private context,
            // request and response fields, matched by field type, before the context becomes
            // current.
            var page = db.Page<ClaimInput>();
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = context;
            // Set directly, because no login step runs for this page.
            page.TokenLogin = (LoginToken)db.Context.Session["LoginToken"];
            typeof(ClaimInput).GetMethod("InitializeControl", flags).Invoke(page, null);
            // _sEmpNo is the field in which InitializeControl leaves the employee the form is for.
            return (string)typeof(ClaimInput).GetField("_sEmpNo", flags).GetValue(page);
        }

        [Fact]
        public void OffsetPageOpensForATransactionWithoutClaimLines()
        {
            // Claim Input's offset pop-up (RGS_OFFSET) for a transaction number that holds no claim line: nothing to offset.
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            DbConnect conn = db.Open();
            // E001's eClaim token goes into db's session, which the page's context shares.
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E001");
            conn.CloseConnection();
            // T0 has no MEDICAL line; empno E001 and type LDS are passed on the link as the pop-up
            // receives them.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/eClaim.New/Modules/RGS/RGS_OFFSET.aspx", "trans_no=T0&empno=E001&type=LDS"), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            var page = db.Page<RGS_OFFSET>();
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = context;
            // With no claim lines, Page_Load must finish and show the trOffsetNone row instead of
            // failing.
            typeof(RGS_OFFSET).GetMethod("Page_Load", flags).Invoke(page, new object[] { page, EventArgs.Empty });
            Assert.True(((System.Web.UI.Control)typeof(RGS_OFFSET).GetField("trOffsetNone", flags).GetValue(page)).Visible);
        }

        [Fact]
        public void AgeCountsOnlyTheBirthdaysPassed()
        {
            // An age-banded entitlement (New Claim's list, the SLF_HLSC limit): born 30 years ago tomorrow is 29 today.
            Helper.CalculateAge(DateTime.Now.Date.AddYears(-30).AddDays(1), out int age);
            // Born 30 years ago plus one day, the 30th birthday is tomorrow, so the age is 29. On
            // the birthday itself, below, it is 30.
            Assert.Equal(29, age);
            Helper.CalculateAge(DateTime.Now.Date.AddYears(-30), out age);
            Assert.Equal(30, age);
        }

        [Fact]
        public void ClaimWithoutTransNoIsRefused()
        {
            DbConnect conn = Seed();
            var provider = Provider();
            provider.LoginUser = "E001";
            // The trans no passed is an empty string; the claim card is set up for E001 on MED1.
            provider.SetClaimCard(ref conn, "E001", "MED1", "", "E001");
            // Submitting draft R1 with a blank trans no must return false and leave its message in
            // eClaimContext.
            Assert.False(provider.ProcessSubmitDraftClaim(ref conn, provider.ClaimCard, "'R1'"));
            // Trim removes the space eClaimContextError puts in front.
            Assert.Equal("Trans No is blank. Please try to submit again.", eClaimContextError().Trim());
            conn.CloseConnection();
        }

        [Fact]
        public void EntryOfficerListsTheEmployeesOfHisQuery()
        {
            // The shipped data: E002's entry-officer row (RoleSetup) names the query EO (QuerySetup), EMP_NO = E001.
            DbConnect conn = db.Open();
            // E002's entry-officer employees as of 1 December 2026; the shipped query yields E001
            // only.
            DataTable dt = new EntryofficerAdapter().GetEntryOfficer(ref conn, "E002", new DateTime(2026, 12, 1));
            conn.CloseConnection();
            Assert.Equal(new[] { "E001" }, dt.Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString()));
        }

        [Fact]
        public void EmployeeAskingForAdminEntryGetsOnlyHisEntryOfficerList()
        {
            // E001, no eClaim administrator, opens Apply Claim with ?entryofficer=admin (entry officers are on in the
            // shipped data): the header bar offers the employees he enters claims for (none), not every employee.
            DbConnect conn = db.Open();
            // E001's eClaim token goes into the current session, which the new context below
            // shares.
            HttpContext.Current.Session["EClaimToken"] = new EClaimToken(ref conn, "E001");
            conn.CloseConnection();
            // entryofficer=admin is the query that asks for the administrator's full list.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/eClaim.New/Employee/ApplyStandard_02.aspx", "entryofficer=admin"), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            // Any Page serves as host for the header bar; the loop below binds it to the context.
            var page = db.Page<System.Web.UI.Page>();
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = context;
            var bar = new HeaderBar { Page = page };
            // E001 enters claims for no one, so the drop-down has no items.
            Assert.Empty(bar.Employees());
        }

        [Fact]
        public void ChangePasswordTakesTheNewPasswordOnlyAfterTheRightOldOne()
        {
            // E001 (Pass1234, kept Rijndael-encrypted under the shipped pwd_encrypt 1) changes his password on
            // Change Password: a wrong old password leaves the stored one as it was.
            ((LoginToken)db.Context.Session["LoginToken"]).RijndaelPwdEncrypt = "1";
            // A ChangePassword page from the helper; its text boxes and handlers are private and
            // are reached by reflection.
            var page = db.Page<Lorrerex.eSolution.eClaim.ChangePassword>();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            Func<string, TextBox> box = name => (TextBox)typeof(Lorrerex.eSolution.eClaim.ChangePassword).GetField(name, flags).GetValue(page);
            // Reads E001's PASSWORD from INTPASS on a fresh connection each time, trimmed of
            // padding.
            Func<string> stored = () =>
            {
                DbConnect conn = db.Open();
                object pwd = null;
                conn.ExecuteScalar("select PASSWORD from INTPASS where ID = 'E001'", false, ref pwd);
                conn.CloseConnection();
                return pwd.ToString().Trim();
            };
            // Page_Load runs before the save, as in a request.
            typeof(Lorrerex.eSolution.eClaim.ChangePassword).GetMethod("Page_Load", flags).Invoke(page, new object[] { null, EventArgs.Empty });
            // The new password and its confirmation agree, so only the old password decides the
            // outcome.
            box("txtNewPassword").Text = box("txtNewPassword2").Text = "Pass5678";
            box("txtOldPassword").Text = "Pass9999";
            typeof(Lorrerex.eSolution.eClaim.ChangePassword).GetMethod("btnSave_Click", flags).Invoke(page, new object[] { null, EventArgs.Empty });
            // After the wrong old password the column still holds this fixed value.
            Assert.Equal("umqG7wiKQ1Z2L384i7TkWg==", stored());
            box("txtOldPassword").Text = "Pass1234";
            typeof(Lorrerex.eSolution.eClaim.ChangePassword).GetMethod("btnSave_Click", flags).Invoke(page, new object[] { null, EventArgs.Empty });
            // With the right old password the column then holds Pass5678.
            Assert.Equal("Pass5678", stored());
        }

        /// <summary>
        /// A subclass that reaches the user control's protected controls. Employees creates them,
        /// since no markup loads them here, runs InitializeControl and returns the employee
        /// drop-down's items.
        /// </summary>
        class HeaderBar : Lorrerex.eSolution.eClaim.UserControl.ucClaimHeaderBar
        {
            public System.Web.UI.WebControls.ListItemCollection Employees()
            {
                divTop = new System.Web.UI.HtmlControls.HtmlGenericControl(); divEntryOfficer = new System.Web.UI.HtmlControls.HtmlGenericControl();
                ddlEmpNo = new System.Web.UI.WebControls.DropDownList(); btnEmployeeSelector = new System.Web.UI.WebControls.ImageButton();
                InitializeControl();
                return ddlEmpNo.Items;
            }
        }

        [Fact]
        public void ClaimTableKeepsTheFlowIconsAndEncodesTheData()
        {
            // The approval-flow icon map (columns L1..Ln) as the claim table's Status cell shows it.
            var dt = new DataTable();
            // L1 stands for one of the flow icon columns; REMARK is an ordinary text column.
            dt.Columns.Add("L1"); dt.Columns.Add("REMARK");
            dt.Rows.Add("<div class='img_flowtick'></div>", "Taxi <b>");
            // With both flags false, the icon markup in L1 must reach its cell as it is, while
            // REMARK's markup must be HTML-encoded.
            string html = dt.ConvertToHtmlFile(false, false);
            Assert.Contains("<td ><div class='img_flowtick'></div></td>", html);
            Assert.Contains("Taxi &lt;b&gt;", html);
        }

        [Fact]
        public void ClaimListSearchTakesAWildcardAsText()
        {
            // Claim List's Search by Trans No with a '*' inside the text, over E001's claim T1.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, CYEAR) values ('R1', 'T1', 'E001', 'GEN', 50, '2026-12-01', '2026-12-01', 2026)"), conn.ErrMsg);
            conn.CloseConnection();
            var page = db.Page<ClaimList>();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            Func<string, object> part = name => typeof(ClaimList).GetField(name, flags).GetValue(page);
            // Pager's child controls are created by hand, since no markup creates them.
            foreach (FieldInfo f in typeof(Pager).GetFields(flags).Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType)))
                f.SetValue(part("custPager"), Activator.CreateInstance(f.FieldType));
            ((DropDownList)part("ddlPeriod")).Items.Add("2026");
            ((DropDownList)part("ddlSearch")).Items.Add(new ListItem("Trans No", "TRANS_NO"));
            ((TextBox)part("txtSearch")).Text = "T*1";
            // With search text T*1, the star must not act as a wildcard, so T1 is not matched and
            // the grid has no rows.
            typeof(ClaimList).GetMethod("BindData", flags).Invoke(page, null);
            Assert.Equal(0, ((GridView)part("gvClaim")).Rows.Count);
        }

        [Fact]
        public void YearlyLimitCountsWhatWasClaimedEarlierThatYear()
        {
            // The sub code's yearly (Y) limit: E001's approved CAR claim of March, on another transaction.
            DbConnect conn = db.Open();
            // An approved March claim of 80 on MED1, subcode CAR, in another transaction, T2.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, SUBCODE, MEDICAL_DATE, CLAIM_APPROVED, STATUS, EMPLOYER_AMOUNT) values ('R2', 'T2', 'E001', 'MED1', 'CAR', '2026-03-01', 1, '2', 80)"), conn.ErrMsg);
            var processor = new StandardClaimCardProcess();
            // The claim being checked: T1 in December 2026, under the yearly method Y for subcode
            // CAR.
            var record = new ClaimRecordItem { sClaimCode = "MED1", sSubCode = "CAR", sEmpNo = "E001", sMode = "", sMethod = "Y", iYear = 2026, dtMed = new DateTime(2026, 12, 1), sTransNo = "T1", sStatus = "1" };
            // 80 is expected, because R2 is the only claim counted for the year.
            Assert.Equal(80.0, new ClaimCalculation { ClmCardProcessor = processor }.GetMilegeAmountClaimed(ref conn, record));
            processor.IsReSubmitEvent = true;
            // A resubmit must count the same 80, since R2 belongs to another transaction.
            Assert.Equal(80.0, new ClaimCalculation { ClmCardProcessor = processor }.GetMilegeAmountClaimed(ref conn, record));
            conn.CloseConnection();
        }

        [Fact]
        public void AClaimPastAReachedMonthlyCapRecordsAllOfItAsExceeded()
        {
            // 520 of December's 500 cap is already taken; exceeding is allowed, so the 80 claimed now is all over the cap.
            DbConnect conn = db.Open();
            // A pending December claim of 520 on MED1, already past the cap of 500.
            Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, MEDICAL_DATE, STATUS, EMPLOYER_AMOUNT) values ('R2', 'T2', 'E001', 'MED1', '2026-12-01', '1', 520)"), conn.ErrMsg);
            var cap = new DataTable();
            // The settings table passed in has one row: key 11 with value 500.
            cap.Columns.Add("SETTINGKEY", typeof(int)); cap.Columns.Add("SETTINGVALUE");
            cap.Rows.Add(11, "500");
            var claim = new DataTable();
            foreach (var c in new[] { "EMPCODE", "MEDICAL_CODE", "TRANS_NO", "REC_ID" }) claim.Columns.Add(c);
            claim.Columns.Add("MEDICAL_DATE", typeof(DateTime)); claim.Columns.Add("EMPLOYER_AMOUNT", typeof(double)); claim.Columns.Add("EXCEEDED_AMOUNT", typeof(double));
            // The new claim T9 of 80 on 5 December, with no excess recorded yet.
            claim.Rows.Add("E001", "MED1", "T9", "R9", new DateTime(2026, 12, 5), 80.0, 0.0);
            // Proceed_Exceeded lets the check pass. With 520 already against 500 there is no room
            // left, so all 80 must be written to EXCEEDED_AMOUNT.
            Assert.True(new BusinessLogics().CheckMonthlyCapping(ref conn, new ClaimCodeItem { Proceed_Exceeded = true }, claim.DefaultView, cap, claim.Rows[0]));
            Assert.Equal(80.0, claim.Rows[0]["EXCEEDED_AMOUNT"]);
            conn.CloseConnection();
        }

        [Fact]
        public void AFormulaReadsTheTenthCurrencyFieldWhole()
        {
            var claim = new DataTable();
            // Both CURRENCY1 and CURRENCY10 exist, so CURRENCY10 must not be read as CURRENCY1
            // followed by a 0. The expected result is 25 * 2 = 50, not a value built from 3.
            claim.Columns.Add("CURRENCY1", typeof(double)); claim.Columns.Add("CURRENCY10", typeof(double)); claim.Columns.Add("CLAIM_AMOUNT", typeof(double));
            claim.Rows.Add(3.0, 25.0, 0.0);
            // No connection is passed; this formula needs only the row.
            DbConnect conn = null;
            new Validation().EvalFormula(ref conn, claim.Rows[0], "CURRENCY10*2=CLAIM_AMOUNT");
            Assert.Equal(50.0, claim.Rows[0]["CLAIM_AMOUNT"]);
        }

        // ClaimProvider is a Page, which mono's Page makes only outside a request (see ESolutionDb.Page).
        ClaimProvider Provider()
        {
            // The current context is saved, cleared for the constructor and put back, so the
            // caller's request stays current.
            var context = HttpContext.Current;
            HttpContext.Current = null;
            var provider = new ClaimProvider();
            HttpContext.Current = context;
            return provider;
        }

        // The host's request: virtual paths map under the application's folder.
        [Fact]
        public void PagerStartsAgainFromTheFirstPageWhenTheListShrinks()
        {
            // The claim lists call SetPager before they give the grid its rows, as ApproveGroup's search does.
            var pager = new Lorrerex.eSolution.eClaim.Pager();
            // Pager's child controls are created by hand, since no markup creates them.
            foreach (var f in typeof(Lorrerex.eSolution.eClaim.Pager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType))
                    f.SetValue(pager, Activator.CreateInstance(f.FieldType));
            var sizes = (System.Web.UI.WebControls.DropDownList)typeof(Lorrerex.eSolution.eClaim.Pager).GetField("ddlPageSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pager);
            // Page sizes 10, 20, 50 and 100.
            foreach (string size in new[] { "10", "20", "50", "100" }) sizes.Items.Add(size);
            var grid = new System.Web.UI.WebControls.GridView();
            pager.SetPager(Rows(50), null, grid);
            grid.PageIndex = 2;
            // The second SetPager call gets a shorter list while PageIndex is 2, and must reset
            // the index to 0.
            pager.SetPager(Rows(25), null, grid);
            Assert.Equal(0, grid.PageIndex);
        }

        static DataTable Rows(int count)
        {
            // A table of count rows with TRANS_NO values T0 to T(count-1).
            var dt = new DataTable();
            dt.Columns.Add("TRANS_NO");
            for (int i = 0; i < count; i++) dt.Rows.Add("T" + i);
            return dt;
        }

        /// <summary>
        /// A worker request for the /eSolution application on Submit.aspx. MapPath strips leading
        /// slashes and joins the rest to root, so /XML/a.xml maps to root/XML/a.xml.
        /// </summary>
        internal class HostRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string root;
            public HostRequest(string root) : base("/eSolution", root, "Submit.aspx", "", new StringWriter()) { this.root = root; }
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('/'));
        }

        /// <summary>
        /// Starts with a space so it can be appended to conn.ErrMsg in assertion messages.
        /// </summary>
        static string eClaimContextError() => " " + eClaimContext.Current["ErrorMsg"];

        /// <summary>A post of one file in the box named field.</summary>
        class UploadRequest : HostRequest
        {
            readonly byte[] body;
            /// <summary>
            /// A multipart body with boundary B: one part, named field, that carries fileName and
            /// the text A receipt.
            /// </summary>
            public UploadRequest(string root, string field, string fileName) : base(root) =>
                body = System.Text.Encoding.ASCII.GetBytes("--B\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName + "\"\r\n\r\nA receipt\r\n--B--\r\n");
            public override string GetHttpVerbName() => "POST";
            /// <summary>
            /// Content-Type declares boundary B and Content-Length the body's byte count; other
            /// headers come from the base request.
            /// </summary>
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? "multipart/form-data; boundary=B" : index == HeaderContentLength ? body.Length.ToString() : base.GetKnownRequestHeader(index);
            /// <summary>
            /// The whole body is reported as preloaded, so the runtime takes it from here.
            /// </summary>
            public override byte[] GetPreloadedEntityBody() => body;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override int GetTotalEntityBodyLength() => body.Length;
        }

        /// <summary>
        /// A TSDataGrid keyed on REC_ID, with no required-field check and no resubmit step. Update
        /// fires the grid's update handler for the first item as an Update command.
        /// </summary>
        class AttachGrid : Lorrerex.eSolution.Controls.TSDataGrid
        {
            protected override List<string> GetPrimaryColumns(string table) => new List<string> { "REC_ID" };
            protected override bool CheckRequiredField(Lorrerex.eSolution.Controls.TSDataGrid grid, ref string sErrMsg) => true;
            protected override void UpdateResubmitRecord() { }
            public void Update() => DataGrid_Update(this, new DataGridCommandEventArgs(Items[0], this, new CommandEventArgs("Update", null)));
        }

        [Fact]
        public void AClaimLineKeepsItsAttachmentButNotAPageFile()
        {
            // Claim Input's grid (031 TSDataGrid) on a template with an attachment field (Template Control's FileUpload): the
            // file picked for a line is kept in xml_attachments as <trans no>_<name>, the name the line's FILE1 then holds.
            Seed().CloseConnection();
            // The session Seed attached to the current context, reused by every upload request
            // below.
            IHttpSessionState session = SessionStateUtility.GetHttpSessionStateFromContext(HttpContext.Current);
            session["LoginToken"] = new LoginToken { EmpNo = "E001", EApplication = "eClaim" };
            // The template is written to ATT.xml, and the attachment folder xml_attachments is
            // created under dir.
            string template = Path.Combine(dir, "ATT.xml"), folder = Directory.CreateDirectory(Path.Combine(dir, "xml_attachments")).FullName;
            // Each entry is split at its space into UseField and FieldType: REC_ID read-only and
            // FILE1 as the attachment picker.
            File.WriteAllText(template, "<Templates>" + string.Concat(new[] { "REC_ID ReadOnly", "FILE1 SelectAttachFileForm" }.Select(f => "<Template><UseField>" + f.Replace(" ", "</UseField><FieldType>") +
                "</FieldType><HeaderText/><Required/><Width>100</Width><Length>254</Length><DefaultValue/><Align/><ViewFolder>true</ViewFolder><EditForm>true</EditForm><SelectCat/><SumTotal/></Template>")) + "</Templates>");
            string Save(string fileName)
            {
                // The upload is posted under grid$ctl01$FILE1, the post name given for FILE1's box
                // in the edited row.
                var context = new HttpContext(new UploadRequest(dir, "grid$ctl01$FILE1", fileName));
                SessionStateUtility.AddHttpSessionStateToContext(context, session);
                HttpContext.Current = null; // mono's Page reads the web configuration when made outside a request
                var page = new System.Web.UI.Page();
                HttpContext.Current = context;
                foreach (object part in new object[] { context, context.Request, context.Response })
                    typeof(System.Web.UI.Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
                // EditItemIndex 0 puts the first row in edit mode, so that row carries the file
                // box.
                var grid = new AttachGrid { ID = "grid", EditItemIndex = 0 };
                // A label lblTransNo holding T1 is on the page; the stored name is expected to
                // start with T1.
                page.Controls.Add(new Label { ID = "lblTransNo", Text = "T1" });
                page.Controls.Add(grid);
                // Loads the MEDICAL rows of T1, here only R1, laid out by the template.
                grid.Initialize("MEDICAL", "TRANS_NO = 'T1'", template, s => null, null);
                // Cells[3] of the edited row holds FILE1's box.
                var input = (System.Web.UI.IPostBackDataHandler)grid.Items[0].Cells[3].Controls[0];
                input.LoadPostData("grid$ctl01$FILE1", null); // the post back hands the box its file
                grid.Update();
                DbConnect conn = db.Open();
                object file = null;
                Assert.True(conn.ExecuteScalar("select FILE1 from MEDICAL where REC_ID = 'R1'", false, ref file), conn.ErrMsg);
                conn.CloseConnection();
                return file.ToString().Trim();
            }
            // receipt.pdf is stored as T1_receipt.pdf.
            Assert.Equal("T1_receipt.pdf", Save("receipt.pdf"));
            // A second save with Report.aspx is not kept: FILE1 still names the first file, and
            // the folder holds only that file.
            Assert.Equal("T1_receipt.pdf", Save("Report.aspx"));
            Assert.Equal(new[] { "T1_receipt.pdf" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        }

        [Fact]
        public void ACalculatedAmountOfTheClaimGridIsShownInItsBox()
        {
            // Claim Input's grid (031 TSDataGrid) edits a Calculate field with ClmEditTemplate(.., new bool[] { false }), a text box.
            var rows = new DataTable();
            rows.Columns.Add("CLAIM_AMOUNT", typeof(double));
            rows.Rows.Add(12.5);
            // An edit-mode item bound to a row with CLAIM_AMOUNT 12.5.
            var item = new DataGridItem(0, 0, ListItemType.EditItem) { DataItem = rows.DefaultView[0] };
            var cell = new TableCell();
            item.Cells.Add(cell);
            new Lorrerex.eSolution.Controls.ClmEditTemplate("CLAIM_AMOUNT", 80, 0, true, "", false, new bool[] { false }).InstantiateIn(cell);
            item.DataBind();
            // The box shows the amount with two decimals, so 12.5 becomes 12.50.
            Assert.Equal("12.50", ((TextBox)cell.Controls[0]).Text);
        }
    }
}
