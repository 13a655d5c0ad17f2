using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Xunit;

namespace Lorrerex.Tests.eClaim
{
    /// <summary>
    /// A travel request's expense lines over the shipped schema, on the shipped expense form (DEMO_TRX): the lines
    /// TravelRequestInput lays out for the predefined expenses, saved through the check the page hands them to.
    /// </summary>
    public class TravelTests : IDisposable
    {
        readonly eCrew.ESolutionDb db = new eCrew.ESolutionDb("E001");

        public void Dispose() => db.Dispose();

        [Fact]
        public void TravelRequestKeepsEachExpenseLineWithItsDate()
        {
            DbConnect conn = db.Open();
            var lines = Lines(ref conn, "TRQ", out TravelExpensesProvider provider);

            // The employee's entries on the two lines (air fare, hotel), each with its own receipt date.
            DataTable dt = lines.DataAdapter.DS.Tables[0];
            Assert.Equal(2, dt.Rows.Count);
            dt.Rows[0]["APPLY_DATE"] = dt.Rows[0]["MEDICAL_DATE"] = new DateTime(2026, 12, 1); dt.Rows[0]["CURRENCY1"] = 300;
            dt.Rows[1]["APPLY_DATE"] = new DateTime(2026, 12, 2); dt.Rows[1]["MEDICAL_DATE"] = new DateTime(2026, 12, 3); dt.Rows[1]["CURRENCY1"] = 400;
            Assert.True(provider.BeforeUpdate(ref conn, dt), " " + eClaimContext.Current["ErrorMsg"]);
            Assert.Equal(new[] { "AIR 2026-12-01", "HTL 2026-12-03" },
                dt.DefaultView.Cast<DataRowView>().Select(r => r["SUBCODE"].ToString().Trim() + " " + ((DateTime)r["MEDICAL_DATE"]).ToString("yyyy-MM-dd")));
            conn.CloseConnection();
        }

        [Fact]
        public void TravelCalendarShowsADayTripOnTheLastDayOfTheMonth()
        {
            // TravelCalendar's month: 1 December to 31 December 23:59:59; E001 travels on the 31st only.
            var calendar = new TravelCalendarManager();
            var trips = new DataTable();
            foreach (var c in new[] { "ID", "EMP_NAME", "EMPCODE", "MEDICAL_CODE", "DESTINATION_DESC", "TRAVEL_TYPE" }) trips.Columns.Add(c);
            trips.Columns.Add("START_DATE", typeof(DateTime)); trips.Columns.Add("END_DATE", typeof(DateTime));
            trips.Rows.Add("1", "Tan", "E001", "TRQ", "Penang", "", new DateTime(2026, 12, 31), new DateTime(2026, 12, 31));
            DataTable days = calendar.PopulateChildTable();
            calendar.ProcessTravelRecord(trips, ref days, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31, 23, 59, 59));
            Assert.Equal(new[] { new DateTime(2026, 12, 31) }, days.Rows.Cast<DataRow>().Select(r => (DateTime)r["EventDay"]));
        }

        // The request's or claim's expense lines (laid out on the shipped expense form) in the page they sit in.
        VStyleHolder Lines(ref DbConnect conn, string claim, out TravelExpensesProvider provider)
        {
            string root = Path.GetDirectoryName(typeof(TravelTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "host", "eSolution.sql"))) root = Path.GetDirectoryName(root);
            var expenses = new DataTable();
            Assert.True(conn.OpenTable("select * from CLM_TRAVEL_EXP_SETTING where CATEGORY = 'REQ'", ref expenses), conn.ErrMsg);

            // A hosted request (as the page's), under which the form's XML is read.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            var context = new HttpContext(new ClaimTests.HostRequest(root));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            HttpContext.Current = context;
            provider = new TravelExpensesProvider();
            provider.SetClaimCard(ref conn, "E001", claim, "T9", "");
            var lines = new VStyleHolder
            {
                IsTravelRequestDetail = claim == "TRQ", IsTravelExpenses = claim == "TRX", dbToken = db.Token, EmpNo = "E001", ClaimCode = claim, TransNo = "T9", ReqFormTransNo = "T9",
                QueryCondition = "TRANS_NO = 'T9'", DtOriginTravelExp = expenses, DelegateGetExpression = provider.GetExpressionDelegate,
                ToSetControlStatusDelegate = new GroupFieldAdapter().GetControlStatus, dtSubCode = new DropDownListDataManager().GetDropDownListCat(ref conn, "SUB", "").Table,
                TemplateFileName = Path.Combine(root, "005_LorrerexeSolutioneClaim", "src", "XML", "DEMO_TRX.xml")
            };
            // The page it sits in, with the total the lines add up to.
            HttpContext.Current = null;
            var page = new System.Web.UI.Page();
            HttpContext.Current = context;
            page.Controls.Add(new System.Web.UI.WebControls.Label { ID = "lblTotal" });
            page.Controls.Add(lines);
            lines.Initialize(ref conn, expenses, provider.BeforeUpdate, new DropDownListDataManager().GetDropDownListCat);
            return lines;
        }

        [Fact]
        public void ExpenseClaimSavesWithItsUntouchedLines()
        {
            // An expense claim's lines as TravelExpInput lays them out: a line the employee has not touched (its
            // Date filled with today by the page, as Add Row's new line is) counts as blank, so the save goes on.
            DbConnect conn = db.Open();
            var lines = Lines(ref conn, "TRX", out _);
            lines.SaveData(null, null);
            Assert.True(lines.IsValid);
            conn.CloseConnection();
        }

        [Fact]
        public void ExpenseClaimCopiesTheRequestsLinesOnce()
        {
            // TravelExpInput's Copy: the request's lines become the claim's, marked copied (MEDICAL.IS_COPIED).
            DbConnect conn = db.Open();
            var lines = Lines(ref conn, "TRX", out _);
            // The form's system columns (XML/DefaultTemplate.xml), read beside the shipped forms.
            var context = new HttpContext(new FormsRequest(Path.GetDirectoryName(Path.GetDirectoryName(lines.TemplateFileName))));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            HttpContext.Current = context;
            string[] columns = { "REC_ID", "TRANS_NO", "SUBCODE", "REMARK", "CURRENCY1", "EMPLOYER_AMOUNT" };
            var request = new DataTable();
            foreach (string column in columns) request.Columns.Add(column);
            request.Rows.Add("R1", "Q1", "AIR", "Flight", 300, 300);
            request.Rows.Add("R2", "Q1", "HTL", "Hotel", 400, 400);
            new TravelExpensesManager().CopyDataToExpenses(ref conn, request, lines.DtOriginTravelExp, "TRX", new[] { "REC_ID" },
                columns.Concat(new[] { "MEDICAL_CODE", "TRAVEL_REQ_TRANS_NO", "APPLY_DATE", "STATUS" }).ToArray(), "C1", "Q1", "TRANS_NO = 'C1'");
            Assert.True(new ClmTravelRequestDetailAdapter().IsDataCopied(ref conn, "C1", "Q1"), conn.ErrMsg);
            conn.CloseConnection();
        }

        // Maps the page's folder (eClaim.New) to 005's src, where the forms are.
        internal class FormsRequest : ClaimTests.HostRequest
        {
            public FormsRequest(string src) : base(src) { }
            public override string MapPath(string path) => base.MapPath(path.Replace("/eSolution/eClaim.New/", ""));
        }

        [Fact]
        public void SupervisorsTravelRequestListOpensTheRequestForm()
        {
            // Travel Requests (Supervisor/Travel) adds a request in the request form, which sits in Employee/Travel.
            DbConnect conn = db.Open();
            var page = db.Page<ViewTravelRequestList>();
            try { page.RedirectPage(""); } catch (Exception) { }
            Assert.Contains("/Employee/Travel/TravelRequestInput.aspx?trans_no=", db.Context.Response.RedirectLocation);
            conn.CloseConnection();
        }

        [Fact]
        public void TravelRequestFormGivesTheApproversSaveOnlyToAnApprover()
        {
            // E001 (no approver, no eClaim administrator) opens his request form the way Approve Travel opens it for
            // the approver (?role=sup) or Travel Request List for the administrator (?role=admin): he keeps Submit.
            foreach (string role in new[] { "sup", "admin" })
                Assert.Equal("Submit", SubmitButton("trans_no=T9&claim=TRQ&edit=E001&empno=E001&role=" + role).Text);
            // E002, E001's approver, gets the approver's Save.
            ((Lorrerex.WebUtil.LoginToken)db.Context.Session["LoginToken"]).EmpNo = "E002";
            DbConnect conn = db.Open();
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E002");
            conn.CloseConnection();
            Assert.Equal("Save", SubmitButton("trans_no=T9&claim=TRQ&edit=E002&empno=E001&role=sup").Text);
        }

        [Fact]
        public void TravelRequestFormIsAnotherEmployeesOnlyForHisEntryOfficerOrApprover()
        {
            // E001 (no entry officer, no approver) names E002 on the form's link: the form stays his own.
            Assert.Equal("E001", FormEmployee<TravelRequestInput>("trans_no=T9&claim=TRQ&EO=E002"));
            Assert.Equal("E001", FormEmployee<TravelRequestInput>("trans_no=T9&claim=TRQ&edit=E001&empno=E002"));
            // E002, E001's entry officer and approver, opens it for E001 (Travel Request List's Add, Approve Travel's Edit).
            ((Lorrerex.WebUtil.LoginToken)db.Context.Session["LoginToken"]).EmpNo = "E002";
            DbConnect conn = db.Open();
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E002");
            conn.CloseConnection();
            Assert.Equal("E001", FormEmployee<TravelRequestInput>("trans_no=T9&claim=TRQ&EO=E001"));
            Assert.Equal("E001", FormEmployee<TravelRequestInput>("trans_no=T9&claim=TRQ&edit=E002&role=sup&empno=E001"));
        }

        [Fact]
        public void ExpenseFormIsAnotherEmployeesOnlyForHisEntryOfficerOrApprover()
        {
            // E001 (no entry officer, no approver) names E002 on the form's link: the form stays his own.
            Assert.Equal("E001", FormEmployee<TravelExpInput>("trans_no=X9&claim=TRX&EO=E002"));
            Assert.Equal("E001", FormEmployee<TravelExpInput>("trans_no=X9&claim=TRX&edit=E001&empno=E002"));
            // E002, E001's entry officer and approver, opens it for E001 (Travel Expenses' Add, Approve Travel Expenses' Edit).
            ((Lorrerex.WebUtil.LoginToken)db.Context.Session["LoginToken"]).EmpNo = "E002";
            DbConnect conn = db.Open();
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E002");
            conn.CloseConnection();
            Assert.Equal("E001", FormEmployee<TravelExpInput>("trans_no=X9&claim=TRX&EO=E001"));
            Assert.Equal("E001", FormEmployee<TravelExpInput>("trans_no=X9&claim=TRX&edit=E002&role=sup&empno=E001"));
        }

        // The employee a claim form (in Employee/Travel) takes for the query, as its InitializeControl reads it (with
        // the connection TravelExpInput's Page_Load opens before).
        string FormEmployee<T>(string query) where T : System.Web.UI.Page, new()
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/eClaim.New/Employee/Travel/" + typeof(T).Name + ".aspx", query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            var page = db.Page<T>();
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = context;
            typeof(Lorrerex.eSolution.Class.BasePage).GetMethod("OpenDB", flags, null, Type.EmptyTypes, null).Invoke(page, null);
            typeof(T).GetMethod("InitializeControl", flags).Invoke(page, null);
            typeof(Lorrerex.eSolution.Class.BasePage).GetMethod("CloseDB", flags).Invoke(page, null);
            return (string)typeof(T).GetField("_sEmpNo", flags).GetValue(page);
        }

        // The request form's Submit button as the form lays it out for the query.
        Lorrerex.eSolution.Controls.TSButton SubmitButton(string query)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/eClaim.New/Employee/Travel/TravelRequestInput.aspx", query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            var page = db.Page<TravelRequestInput>();
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var button = (Lorrerex.eSolution.Controls.TSButton)typeof(TravelRequestInput).GetField("btnSubmit", flags).GetValue(page);
            button.Text = "Submit";
            typeof(TravelRequestInput).GetMethod("InitializeControl", flags).Invoke(page, null);
            return button;
        }

        [Fact]
        public void ApprovedTravelRequestsShowsARequestsDetailOnlyToItsApprover()
        {
            // E002's request T7 of this year, approved by E002 (his own approver in the shipped flow): its detail
            // (Approved Travel Requests' pop-up) is E002's to see, not E001's.
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CLM_TRAVEL_TRX (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, CLAIM_APPROVED, STATUS) values ('R7', 'T7', 'E002', 'TRQ', 300, date('now'), date('now'), 1, '1')"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into CLM_TRAVEL_REQ_DETAIL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, SUBCODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, ORDERING) values ('R8', 'T7', 'E002', 'TRX', 'AIR', 300, date('now'), date('now'), 1)"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into EMP_TRANS_FLOW (CO_ID, CATEGORY, REC_ID, EMP_NO, LEVEL, SUPERVISOR_CODE, APPROVER) values ('DEMO', 'CLM', 'R7', 'E002', 1, 'E002', 'E002')"), conn.ErrMsg);
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, "E001");
            EClaimSession.TravelExpTemplateFileName = "DEMO_TRX";
            string src = Path.GetDirectoryName(Path.GetDirectoryName(Lines(ref conn, "TRQ", out _).TemplateFileName));
            conn.CloseConnection();
            var token = (Lorrerex.WebUtil.LoginToken)db.Context.Session["LoginToken"];
            token.LogDateTime = DateTime.Now.ToString("yyyy-MM-dd");
            HttpContext.Current = new HttpContext(new FormsRequest(src));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            Assert.Equal("", ViewApprovedTravel.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", ""));
            token.EmpNo = "E002";
            Assert.NotEqual("", ViewApprovedTravel.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", ""));
        }

        bool pendingTravel;

        // A list's pop-up as the signed-in employee gets it, over E002's travel request T7 and his expense claim X7
        // on it, both waiting for E002 (his own approver in the shipped flow).
        string Popup(string empNo, Func<string> popup)
        {
            DbConnect conn = db.Open();
            if (!pendingTravel)
            {
                Assert.True(conn.ExecuteNonQuery("insert into CLM_TRAVEL_TRX (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, STATUS, CURR_SUPERVISOR_CODE) values ('R7', 'T7', 'E002', 'TRQ', 300, date('now'), date('now'), '1', 'E002')"), conn.ErrMsg);
                Assert.True(conn.ExecuteNonQuery("insert into CLM_TRAVEL_REQ_DETAIL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, SUBCODE, CURRENCY1, APPLY_DATE, MEDICAL_DATE, ORDERING) values ('R9', 'T7', 'E002', 'TRX', 'AIR', 300, date('now'), date('now'), 1)"), conn.ErrMsg);
                Assert.True(conn.ExecuteNonQuery("insert into MEDICAL (REC_ID, TRANS_NO, EMPCODE, MEDICAL_CODE, SUBCODE, CURRENCY1, CLAIM_AMOUNT, APPLY_DATE, MEDICAL_DATE, STATUS, CURR_SUPERVISOR_CODE, TRAVEL_REQ_TRANS_NO) values ('R8', 'X7', 'E002', 'TRX', 'AIR', 250, 250, date('now'), date('now'), '1', 'E002', 'T7')"), conn.ErrMsg);
                pendingTravel = true;
            }
            ((Lorrerex.WebUtil.LoginToken)db.Context.Session["LoginToken"]).EmpNo = empNo;
            db.Context.Session["EClaimToken"] = new EClaimToken(ref conn, empNo);
            EClaimSession.TravelExpTemplateFileName = "DEMO_TRX";
            string src = Path.GetDirectoryName(Path.GetDirectoryName(Lines(ref conn, "TRQ", out _).TemplateFileName));
            conn.CloseConnection();
            HttpContext.Current = new HttpContext(new FormsRequest(src));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, SessionStateUtility.GetHttpSessionStateFromContext(db.Context));
            return popup();
        }

        [Fact]
        public void ApproveTravelExpensesShowsAClaimsDetailOnlyToItsApprover()
        {
            Assert.Equal("", Popup("E001", () => ApproveTravelExp.GetPopupDetail("X7", "T7", "", "E002", "")));
            Assert.NotEqual("", Popup("E002", () => ApproveTravelExp.GetPopupDetail("X7", "T7", "", "E002", "")));
            Assert.NotEqual("", Popup("ADMIN", () => ApproveTravelExp.GetPopupDetail("X7", "T7", "", "E002", "")));
        }

        [Fact]
        public void ApproveTravelShowsARequestsDetailOnlyToItsApprover()
        {
            Assert.Equal("", Popup("E001", () => ApproveTravel.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", "")));
            Assert.NotEqual("", Popup("E002", () => ApproveTravel.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", "")));
        }

        [Fact]
        public void TravelRequestListShowsARequestsDetailOnlyToItsEmployee()
        {
            Assert.Equal("", Popup("E001", () => TravelRequestList.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", "")));
            Assert.NotEqual("", Popup("E002", () => TravelRequestList.GetPopupClaimCardDetail("T7", "TRQ", "", "E002", "")));
        }

        [Fact]
        public void TravelExpensesListShowsAClaimsDetailOnlyToItsEmployee()
        {
            Assert.Equal("", Popup("E001", () => TravelExpList.GetPopupDetail("X7", "T7", "", "E002", "")));
            Assert.NotEqual("", Popup("E002", () => TravelExpList.GetPopupDetail("X7", "T7", "", "E002", "")));
        }

        [Fact]
        public void TravelRequestSetupListsTheExpenseTypesOfTheExpenseForm()
        {
            // Travel Request Setup's item lists hold the SUB codes mapped to the expense form (TRX); Edit/Update saves one.
            DbConnect conn = db.Open();
            DataTable dt = new DropDownListDataManager().GetDropDownListCat(ref conn, "SUB", "TRX").ToTable();
            Assert.Equal(new[] { "AIR", "HTL" }, dt.Rows.Cast<DataRow>().Select(r => r["ID"].ToString().Trim()).OrderBy(s => s));
            conn.CloseConnection();
        }

        [Fact]
        public void TravelReportListsTheRequestFormsTravelTypes()
        {
            // The claim report's Travel Type lists category TTT, the category of the request form's TRAVEL_TYPE field.
            DbConnect conn = db.Open();
            DataTable dt = new DropDownListDataManager().GetDropDownListCat(ref conn, "TTT", string.Empty).ToTable();
            Assert.Equal(new[] { "BIZ", "TRN" }, dt.Rows.Cast<DataRow>().Select(r => r["ID"].ToString().Trim()).OrderBy(s => s));
            string src = Path.GetDirectoryName(Path.GetDirectoryName(Lines(ref conn, "TRQ", out _).TemplateFileName));
            HttpContext.Current = new HttpContext(new FormsRequest(src));
            Assert.Equal("TTT", new TravelCalendarManager().GetTravelTypeCategory(ref conn, "TRQ"));
            conn.CloseConnection();
        }
    }
}
