/*
 * Drives the claim module's providers, managers, handlers and web pages against a database built
 * from the shipped schema script. Each test gets its own database from Db() and disposes it with
 * using. It seeds rows with db.Run, acts through the same provider or page handler a screen would
 * call, then checks the result with db.Scalar or in the returned table, sheet, script or control.
 * Page tests build an HttpContext with an in-process session holding the sign-in and claim tokens,
 * and set the page's private credential and control fields by reflection before invoking a
 * handler. HttpContext.Current is static, so each page test clears it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using NPOI.SS.UserModel;
using Xunit;

namespace Lorrerex.Tests.ClaimWeb
{
    /// <summary>
    /// The claim screens' job on the shipped schema (host/Solution.sql): a drafted claim submitted as
    /// the Submit page does (ClaimProvider.SubmitClaim, its claim form read from the claim code's
    /// template) and approved as the Claim Approve page does (ClaimProvider.ProcessAndApproveClaimCard).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ClaimWebTests
    {
        internal static SolutionSharedDb Db()
        {
            // Walks up from the working directory until a folder holds host/Solution.sql, so the
            // tests run from any output folder below the repository root. If no ancestor has the
            // script, GetDirectoryName eventually returns null and Path.Combine throws.
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            // The database is built from the script's full text, and the caller owns it.
            var db = new SolutionSharedDb(File.ReadAllText(Path.Combine(dir, "host", "Solution.sql")));
            // The claim library opens the company file as <company>.add (start.sh links both spellings too).
            var file = Path.Combine(System.Configuration.ConfigurationManager.AppSettings[SolutionSharedDb.Company + "-AdvDBRoot"], "Company", SolutionSharedDb.Company, SolutionSharedDb.Company);
            // WaitForExit makes sure the lower-case link exists before anything opens the company
            // file. The exit code is not checked, so a link left by an earlier test, which makes
            // ln fail, does not stop setup.
            System.Diagnostics.Process.Start("ln", "-s " + file + ".ADD " + file + ".add").WaitForExit();
            // These settings and the thread culture are set on every call, before the test builds
            // any handler or provider.
            SolutionSharedDb.Settings.Set("AdvServerMode", "LOCAL");
            // The claim rules write dates as dd/MM/yyyy: the application runs under en-GB.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            SolutionSharedDb.Settings.Set("SolutionPath", Path.Combine(dir, "tests", "ClaimWeb")); // Claim/Template/Xml/Taxi.xml: the claim form
            return db;
        }

        /// <summary>
        /// Login id and employee number are the same value. Only the role differs between callers:
        /// emp, sup, hr or admin. Module, period, language and database type are the same for every
        /// user built here.
        /// </summary>
        internal static CredentialToken User(string empNo, string role)
        {
            return new CredentialToken { Company = SolutionSharedDb.Company, LoginId = empNo, EmpNo = empNo, Role = role, Module = "Claim", Period = "202405", Language = "En", DbType = "ADS" };
        }

        [Fact]
        public void AClaimMissingARequiredFieldIsRefusedOnSubmit()
        {
            using (var db = Db())
            {
                // The TAXI code points at the Taxi template. Its group field row marks REMARK as
                // required. The draft line at STATUS '0' has no remark.
                db.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, MCODE, PROCESS_METHOD, TEMPLATE_FILE) VALUES ('TAXI', 'Taxi', 'MED', 'HR', 'default', 'Taxi')",
                       "INSERT INTO CLM_GROUPFIELD (ID, CLAIM_CODE) VALUES (1, 'TAXI')",
                       "INSERT INTO CLM_GROUPFIELD_DTL (LINK_ID, FIELD, IS_REQUIRED) VALUES (1, 'REMARK', 1)",
                       "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, EMPLOYER_AMOUNT, STATUS) VALUES ('E001', 'TAXI', 'T1', 'R1', '2024-05-06', 25, '0')");
                var emp = User("E001", "emp");
                // The claim token comes from a BaseHandler for the same user, the way Page<T>
                // fills the session's ClaimToken. The Actor carries the Submit action.
                var submit = new ClaimProvider(emp, new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(emp).ClaimToken) { Actor = new Actor("emp", Resource.Execute.Submit, "0") };

                // The approver list is empty, so the only reason to refuse is the missing REMARK.
                // The message is read afterwards from the static Resource.Variable.ErrorMessage.
                Assert.False(submit.SubmitClaim("T1", new List<Approver>()));
                Assert.Equal("Please input REMARK.", Resource.Variable.ErrorMessage);
                // Trim guards against a padded value. The line must still be a draft after the
                // refused submit.
                Assert.Equal("0", db.Scalar("SELECT STATUS FROM MEDICAL WHERE REC_ID = 'R1'").ToString().Trim());
            }
        }

        [Fact]
        public void ADraftClaimSubmittedIsApprovedByTheSupervisor()
        {
            using (var db = Db())
            {
                // Seeds E002 as E001's level-1 Claim supervisor and E002's employee row. E001 is
                // put on scheme GEN, which links TAXI to MEDTBL row 1 with a limit of 500. The
                // draft line claims 25, well inside the limit.
                db.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, MCODE, PROCESS_METHOD, TEMPLATE_FILE) VALUES ('TAXI', 'Taxi', 'MED', 'HR', 'default', 'Taxi')",
                       "INSERT INTO CFG_APPROVAL (EMP_NO, SUP_NO, [LEVEL], STANDIN_LEVEL, MODULE, FLOW) VALUES ('E001', 'E002', 1, 0, 'Claim', 'claim')",
                       "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE) VALUES ('E002', 'Supervisor', 'DEMO')",
                       "UPDATE EMPLOYEE SET BENEFIT_SCHEME = 'GEN' WHERE EMP_NO = 'E001'",
                       "INSERT INTO MEDSCH (SCHEME_CODE, CLAIM_CODE, TRNNO) VALUES ('GEN', 'TAXI', '1')", "INSERT INTO MEDTBL (TRNNO, MAX_CLAIM) VALUES ('1', 500)",
                       "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, RECEIPT_AMOUNT, EMPLOYER_AMOUNT) VALUES ('E001', 'TAXI', 'T1', 'R1', '2024-05-06', 25, 25)");

                var emp = User("E001", "emp");
                var token = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(emp).ClaimToken; // the session's claim settings
                var submit = new ClaimProvider(emp, token) { Actor = new Actor("emp", Resource.Execute.Submit, "0") };
                // ErrorMessage is the assertion's failure text, so a refused submit reports why.
                Assert.True(submit.SubmitClaim("T1", new List<Approver>()), Resource.Variable.ErrorMessage);
                // A successful submit moves the line's STATUS from draft to '1'.
                Assert.Equal("1", db.Scalar("SELECT STATUS FROM MEDICAL WHERE REC_ID = 'R1'").ToString().Trim());

                var sup = User("E002", "sup");
                // The approver's provider is built without a claim token, and its Actor has only a
                // role and an action.
                var approve = new ClaimProvider(sup) { Actor = new Actor("sup", "Approve") };
                // Approves record R1 of transaction T1 as E002. The test then reads CLAIM_APPROVED
                // back as a boolean.
                Assert.True(approve.ProcessAndApproveClaimCard("T1", new[] { "R1" }, "E002"), Resource.Variable.ErrorMessage);
                Assert.True(Convert.ToBoolean(db.Scalar("SELECT CLAIM_APPROVED FROM MEDICAL WHERE REC_ID = 'R1'")));
            }
        }

        [Fact]
        public void AnApprovedClaimIsListedOnTheClaimViews()
        {
            using (var db = Db())
            {
                // Each MEDICAL line's DATE_SERIALNUM (7, 8, 9) equals the LINK_ID of an approval
                // row with status 'A' by E002 as 'sup'. That ties every line to the supervisor's
                // approval.
                db.Run("INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, CLAIM_AMOUNT, EMPLOYER_AMOUNT, STATUS, CLAIM_APPROVED) VALUES (7, 'E001', 'MEAL', 'T1', 'R1', '2024-05-06', 25, 25, '1', 1)",
                       "INSERT INTO CLM_APPROVAL (LINK_ID, FLOW, EMP_NO, [ROLE], [LEVEL], STATUS) VALUES (7, 'claim', 'E002', 'sup', 1, 'A')",
                       // A claim of two lines whose total has a fraction (120.50), listed after T1's whole total.
                       "INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, CLAIM_AMOUNT, EMPLOYER_AMOUNT, STATUS, CLAIM_APPROVED) VALUES (8, 'E001', 'MEAL', 'T0', 'R2', '2024-05-07', 100.25, 100.25, '1', 1), (9, 'E001', 'MEAL', 'T0', 'R3', '2024-05-07', 20.25, 20.25, '1', 1)",
                       "INSERT INTO CLM_APPROVAL (LINK_ID, FLOW, EMP_NO, [ROLE], [LEVEL], STATUS) VALUES (8, 'claim', 'E002', 'sup', 1, 'A'), (9, 'claim', 'E002', 'sup', 1, 'A')");
                var emp = User("E001", "emp");
                // LoginDate is the first day of the year that holds every seeded line.
                var year = new DateTime(2024, 1, 1);

                // View Claim (018 BaseClaimView's BindData): the employee's own claims of the year.
                var mine = new Lorrerex.Solution.Claim.Business.Managers.TransManager(emp, new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(emp).ClaimToken)
                    .GetClaimCardGroup(new TransQueryItem { LoginUser = "E001", Status = "", LoginDate = year, EmpNos = new List<string> { "E001" } });
                // Rows are ordered by TRANS_NO, so T0 comes before T1. There is one row per
                // transaction, and TOTAL sums its lines: T0 is 100.25 + 20.25 = 120.5 and T1 is
                // 25.
                Assert.Equal(new[] { "T0:120.5", "T1:25" }, mine.Select("", "TRANS_NO").Select(r => r["TRANS_NO"].ToString().Trim() + ":" + Convert.ToDecimal(r["TOTAL"])));

                // View Approved Claim (018 BaseClaimViewApproved's BindData): what the supervisor approved; the Rejected filter leaves it out.
                var sup = new Lorrerex.Solution.Claim.Business.Handlers.MedicalHandler(User("E002", "sup"));
                // An empty Approved filter takes every approval status. The supervisor's view must
                // give the same per-transaction totals as the employee's own view.
                var approved = sup.GetApprovedClaim(new TransQueryItem { LoginUser = "E002", Approved = "", LoginDate = year, ApproverRole = "sup" });
                Assert.Equal(new[] { "T0:120.5", "T1:25" }, approved.Select("", "TRANS_NO").Select(r => r["TRANS_NO"].ToString().Trim() + ":" + Convert.ToDecimal(r["TOTAL"])));
                // Approved = "R" keeps only rejected approvals. All seeded approvals are 'A', so
                // no rows come back.
                Assert.Equal(0, sup.GetApprovedClaim(new TransQueryItem { LoginUser = "E002", Approved = "R", LoginDate = year, ApproverRole = "sup" }).Rows.Count);
            }
        }

        /// <summary>The claim views' approval status (049 BaseApprovalStatus) names an approver whose group list is empty, as one without a group.</summary>
        [Fact]
        public void AnApproverWithAnEmptyGroupIsNamedOnTheApprovalStatus()
        {
            // No markup is parsed here, so the private ltApprovalStatus literal is set by
            // reflection. ReBindData then has a control to write into, and the test reads it
            // afterwards.
            var status = new Lorrerex.Solution.Web.Base.Controls.BaseApprovalStatus { IsUsedInGrid = true };
            var literal = new Literal();
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseApprovalStatus).GetField("ltApprovalStatus", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(status, literal);
            // The approver has a Group list that is empty but not null. The assertion needs the
            // name rendered all the same.
            status.Approvers = new List<Approver> { new Approver { EmpNo = "E002", EmpName = "Demo Supervisor", Level = 1, Status = "A", Group = new List<Approver>() } };
            status.ReBindData();
            Assert.Contains("Demo Supervisor", literal.Text);
        }

        [Fact]
        public void ChangePeriodShowsAStoredPeriodOlderThanTheYearsItLists()
        {
            using (var db = Db())
            {
                // 017's Application/ChangePeriod.aspx on an approved claim whose period (March 2019) is older than the
                // PeriodYearCount years its year list starts from (2023, 2024).
                db.Run("INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, STATUS, CLAIM_APPROVED, PERIOD_TO_TRANSFER) VALUES (7, 'E001', 'MEAL', 'T1', 'R1', '1', 1, '201903')");
                var hr = User("E001", "hr");
                // A request to the ChangePeriod page with its output discarded. The session
                // container is in-process, cookie-based, has a 10 minute timeout, is new and is
                // not read-only.
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/Claim/Application/ChangePeriod.aspx", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                // LogDateTime is written day first, matching the en-GB culture Db() sets.
                ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "E001", LogDateTime = "15/05/2024" };
                ctx.Session["ClaimToken"] = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(hr).ClaimToken;
                var page = new Lorrerex.Solution.Claim.Web.Application.ChangePeriod();
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", flags).SetValue(page, hr);
                ((Lorrerex.Web.Misc.Utils.RequestUtil)typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("RequestKeys", flags).GetValue(page))["id"] = "7";
                // New drop-down lists go into ddlYear and ddlMonth, so Page_Load has controls to
                // fill and the test can read their selection.
                var year = new System.Web.UI.WebControls.DropDownList();
                var month = new System.Web.UI.WebControls.DropDownList();
                page.GetType().GetField("ddlYear", flags).SetValue(page, year);
                page.GetType().GetField("ddlMonth", flags).SetValue(page, month);
                // Page_Load runs with Current pointing at the built context. The finally block
                // clears it even when the reflected call throws, so later tests do not inherit it.
                System.Web.HttpContext.Current = ctx;
                try { page.GetType().GetMethod("Page_Load", flags).Invoke(page, new object[] { page, EventArgs.Empty }); }
                finally { System.Web.HttpContext.Current = null; }
                // A DropDownList can only report a selected value it holds as an item. Getting the
                // stored period back therefore means the year list gained a year older than the
                // ones it starts from.
                Assert.Equal("201903", year.SelectedValue + month.SelectedValue); // what Change Period saves unless changed
            }
        }

        [Fact]
        public void ACodeSavedOnCodeSetupIsFoundAndItsDuplicateRefused()
        {
            using (var db = Db())
            {
                // Code Setup's btnSave (new category), then gvCode_RowUpdating (a code in it) through the page's handler.
                var admin = User("E001", "admin");
                // Code Setup saves through BaseHandler.Insert. First goes a category row
                // (Category, CategoryCode, CategoryDesc, no Code), then a code inside that
                // category.
                var handler = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(admin);
                var codes = new Lorrerex.Solution.Claim.Business.Managers.CodeManager(admin);
                handler.Insert<Lorrerex.Solution.Claim.Core.Entities.CodeEntity>(new Lorrerex.Solution.Claim.Core.Entities.CodeEntity { Category = "TCAT", CategoryCode = "Claim", CategoryDesc = "Test" });
                Assert.True(codes.IsCategoryExist("TCAT"));
                // The check runs before the code is inserted, so the true result later comes from
                // the insert and not from seeded data.
                Assert.False(codes.IsCodeExist("C01", null, 0, "TCAT", "Claim"));
                handler.Insert<Lorrerex.Solution.Claim.Core.Entities.CodeEntity>(new Lorrerex.Solution.Claim.Core.Entities.CodeEntity { Code = "C01", Description = "One", Category = "TCAT", CategoryCode = "Claim" });
                // The inserted Description is stored in the CODE table's DESC column.
                Assert.Equal("One", db.Scalar("SELECT [DESC] FROM CODE WHERE CODE = 'C01' AND CATEGORY = 'TCAT'").ToString().Trim());
                // The same check now finds C01, which is how the screen refuses a duplicate.
                Assert.True(codes.IsCodeExist("C01", null, 0, "TCAT", "Claim"));
            }
        }

        [Fact]
        public void ACodeIsDeletedOnCodeSetupWhileAnotherCodeIsEdited()
        {
            using (var db = Db())
            {
                // Code Setup's gvCode_RowDeleting on C01's row while C02's row is open for editing.
                db.Run("INSERT INTO CODE (ID, CODE, [DESC], CATEGORY, CATEGORY_CODE) VALUES (901, 'C01', 'One', 'TCAT', 'Claim'), (902, 'C02', 'Two', 'TCAT', 'Claim')");
                var page = Page<Lorrerex.Solution.Claim.Web.Setup.CodeSetup>(User("ADMIN", "admin"));
                var grid = CodeGrid(page);
                // A one-column table of IDs is enough: the grid's key is ID, and the CodeCell
                // templates bind no data.
                var rows = new DataTable();
                rows.Columns.Add("ID", typeof(int));
                rows.Rows.Add(901);
                rows.Rows.Add(902);
                grid.DataSource = rows;
                grid.EditIndex = 1; // C02 is open for editing
                // With EditIndex 1, row 0 gets the item template (labels) and row 1 gets the edit
                // template (text box and list).
                grid.DataBind();
                ((Label)grid.Rows[0].FindControl("lblCode")).Text = "C01";
                // The line above gives row 0's label C01's code because the template binds
                // nothing. The delete handler then runs for row 0 while row 1 is still being
                // edited.
                typeof(Lorrerex.Solution.Claim.Web.Setup.CodeSetup).GetMethod("gvCode_RowDeleting", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { grid, new GridViewDeleteEventArgs(0) });
                // Page<T> leaves Current set to its request, so the test clears it once the
                // handler has run.
                HttpContext.Current = null;
                // Only C02 is left in the category, so the delete removed the displayed row and
                // not the edited one.
                Assert.Equal("C02", db.Scalar("SELECT CODE FROM CODE WHERE CATEGORY = 'TCAT'").ToString().Trim());
            }
        }

        [Fact]
        public void MergingIntoAnExistingCategoryOnCodeSetupLeavesAnotherModulesRowsOfThatCategory()
        {
            using (var db = Db())
            {
                // Code Setup's btnConfirm_Click (New category CST, merged on the prompt): CST is also CasualLabour's
                // cost centre category (shipped row CC1, no CATEGORY_CODE).
                db.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, CATEGORY_CODE, LONG_DESC) VALUES ('TAXI', 'Taxi', 'CST', 'Claim', 'Cost')");
                var page = Page<Lorrerex.Solution.Claim.Web.Setup.CodeSetup>(User("ADMIN", "admin"));
                // The grid's columns are set up but the grid is never bound before the confirm
                // handler runs.
                CodeGrid(page);
                Field<TextBox>(page, "txtCategoryCodeNew").Text = "CST";
                Field<TextBox>(page, "txtCategoryDescNew").Text = "Claim cost";
                // The handler is invoked with a null sender, with the new category code and
                // description in the two text boxes.
                typeof(Lorrerex.Solution.Claim.Web.Setup.CodeSetup).GetMethod("btnConfirm_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                HttpContext.Current = null;
                // The Claim row of CST takes the new description as its LONG_DESC.
                Assert.Equal("Claim cost", db.Scalar("SELECT LONG_DESC FROM CODE WHERE CODE = 'TAXI'").ToString().Trim());
                // DBNull.ToString() is empty, so this holds whether CC1's CATEGORY_CODE is null or
                // blank. Either way the merge left the other module's row alone.
                Assert.Equal("", db.Scalar("SELECT CATEGORY_CODE FROM CODE WHERE CODE = 'CC1'").ToString().Trim());
            }
        }

        /// <summary>A 017 Claim page on a request of the user, its controls as its markup declares them.</summary>
        static T Page<T>(CredentialToken user) where T : Page, new()
        {
            var page = new T(); // made before the request, as mono's Page reads its configuration without one
            // A request to a Setup URL with its output discarded. The session container uses the
            // same settings as the ChangePeriod test.
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Claim/Setup/Page.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Current is set before the session is filled and stays set on return. Every caller
            // must clear it after invoking the page's handler.
            HttpContext.Current = ctx;
            ctx.Session["ClaimToken"] = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(user).ClaimToken;
            ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = user.LoginId };
            typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, user);
            // Each control field that T itself declares (DeclaredOnly, so none of BasePage's) gets
            // a new, empty instance of its declared type. Activator.CreateInstance throws for a
            // control type with no public parameterless constructor.
            foreach (var field in typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => typeof(Control).IsAssignableFrom(f.FieldType)))
                field.SetValue(page, Activator.CreateInstance(field.FieldType));
            return page;
        }

        /// <summary>
        /// Reads a private instance field by name. A misspelt name makes GetField return null and
        /// the call throw, and a wrong T throws InvalidCastException.
        /// </summary>
        static T Field<T>(object page, string name)
        {
            return (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        }

        /// <summary>Code Setup's gvCode with CodeSetup.aspx's Code and Claim cells (labels, or on the edited row a box and a list).</summary>
        static GridView CodeGrid(Page page)
        {
            var grid = Field<GridView>(page, "gvCode");
            grid.AutoGenerateColumns = false;
            grid.DataKeyNames = new[] { "ID" };
            grid.ShowHeaderWhenEmpty = true;
            // One template column whose item and edit templates are separate CodeCell instances.
            grid.Columns.Add(new TemplateField { ItemTemplate = new CodeCell(false), EditItemTemplate = new CodeCell(true) });
            return grid;
        }

        /// <summary>
        /// Builds a cell's controls with the IDs the page looks up with FindControl: two labels on
        /// a displayed row, a text box and a drop-down on the edited row. Nothing is bound, so
        /// tests set the label text themselves.
        /// </summary>
        class CodeCell : ITemplate
        {
            readonly bool edit;
            public CodeCell(bool edit) { this.edit = edit; }
            public void InstantiateIn(Control cell)
            {
                if (edit)
                {
                    cell.Controls.Add(new TextBox { ID = "txtCode" });
                    cell.Controls.Add(new DropDownList { ID = "ddlClaimCode" });
                }
                else
                {
                    cell.Controls.Add(new Label { ID = "lblCode" });
                    cell.Controls.Add(new Label { ID = "lblClaimCode" });
                }
            }
        }

        [Fact]
        public void ANumericFieldOfTheClaimGridIsEditedWithItsDecimals()
        {
            // Claim Input's grid (017 ClaimDataGrid) edits a Numeric template field with ClmEditTemplate(.., true, ExgRateDecimalPoint).
            var rows = new DataTable();
            rows.Columns.Add("CURRENCY1", typeof(double));
            rows.Rows.Add(12.35);
            // An item in edit mode whose DataItem is the table's only row view. DataBind on the
            // item then runs the template's binding against that row.
            var item = new DataGridItem(0, 0, ListItemType.EditItem) { DataItem = rows.DefaultView[0] };
            var cell = new TableCell();
            item.Cells.Add(cell);
            // The last argument, 2, is the decimal count. 12.35 has exactly two decimals, so the
            // box must show it unchanged, neither rounded nor padded.
            new Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate.ClmEditTemplate("CURRENCY1", 80, 0, true, "", false, true, 2).InstantiateIn(cell);
            item.DataBind();
            Assert.Equal("12.35", ((TextBox)cell.Controls[0]).Text);
        }

        [Fact]
        public void ANumericFieldOfATravelClaimIsShownWithItsDecimals()
        {
            // The travel claim forms (017 TravelPanel, TravelHtmlTable) build a Numeric field's box with ControlHelper.GetControl.
            var rows = new DataTable();
            rows.Columns.Add("CURRENCY1", typeof(double));
            rows.Rows.Add(12.35);
            var field = new ControlPropertiesItem { FieldName = "CURRENCY1", FieldType = "Numeric", Width = 80, Editable = true };
            // The delegate answers true for every code, sub-code and type. The decimal count of 2
            // comes from the token's ExgRateDecimalPoint. The first control GetControl returns is
            // the field's text box.
            var box = Lorrerex.Solution.Claim.Web.Controls.ControlHelper.GetControl("grd", "E001", rows.Rows[0], field, 0, 0, null, null, null,
                new Func<string, string, string, bool>((code, sub, type) => true), new ClaimToken { ExgRateDecimalPoint = 2 }, null, null)[0];
            Assert.Equal("12.35", ((TextBox)box).Text);
        }

        [Fact]
        public void AnEntitlementOfANewSchemeIsSavedAndListed()
        {
            // The database is only needed for its schema and is disposed at the end, so it is not
            // kept in a variable.
            using (Db())
            {
                // Entitlement Setup's gvEntitlement_RowUpdating on an added row: the scheme row (MedSchEntity, which also
                // names MEDTBL's columns) and its limit row under one new TrnNo.
                var admin = User("E001", "admin");
                var handler = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(admin);
                // The scheme row and the limit row share TrnNo 2, given as a string on one and an
                // int on the other. The limit row stores 300 for the range 0 to 99.
                handler.Insert<Lorrerex.Solution.Claim.Core.Entities.MedSchEntity>(new Lorrerex.Solution.Claim.Core.Entities.MedSchEntity { SchemeCode = "EXE", ClaimCode = "MEAL", ClaimType = "0", TrnNo = "2" }, null, true);
                handler.Insert<Lorrerex.Solution.Claim.Core.Entities.MedTblEntity>(new Lorrerex.Solution.Claim.Core.Entities.MedTblEntity { MaxClaim = 300, TrnNo = 2, From = 0, To = 99 }, null, true);
                var list = new Lorrerex.Solution.Claim.Business.Managers.EntitlementManager(admin).Get("EXE", "MEAL");
                // Single throws unless exactly one row comes back for scheme EXE and code MEAL.
                // Its MAX_CLAIM must be the 300 just saved.
                Assert.Equal(300.0, Convert.ToDouble(list.Rows.Cast<System.Data.DataRow>().Single()["MAX_CLAIM"]));
            }
        }

        [Fact]
        public void TheClaimReportAndChartShowTheClaimsOfTheRange()
        {
            using (var db = Db())
            {
                // Two lines of transaction T2 on consecutive days, claiming 100.25 and 20.25, both
                // inside the report's range.
                db.Run("INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, CLAIM_AMOUNT, EMPLOYER_AMOUNT, STATUS) VALUES (8, 'E001', 'MEAL', 'T2', 'R2', '2024-05-07', 100.25, 100.25, '1'), (9, 'E001', 'MEAL', 'T2', 'R3', '2024-05-08', 20.25, 20.25, '1')");
                var hr = User("E001", "hr");
                var token = new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(hr).ClaimToken;
                // Walks up to the folder holding host, the repository root, where the report
                // templates live.
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);

                // Report (018 BaseReport's Preview): the shipped Claim report row and its template Standard.xlsx.
                var param = new Lorrerex.Solution.Claim.Business.Reports.ReportParam
                {
                    ReportId = Convert.ToInt32(db.Scalar("SELECT ID FROM CFG_REPORT WHERE MODULE = 'Claim' AND [TYPE] = 'report'")),
                    StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), DateType = "MEDICAL_DATE", Status = "",
                    Actor = new Actor("hr", ""), MapFieldGrouping = new List<MapFieldItem>()
                };
                // GetXls fills the template found in the Report folder. The report's ID is looked
                // up from the shipped CFG_REPORT row rather than fixed.
                var xls = new Lorrerex.Solution.Shared.Reports.BaseReportManager(hr, token).GetXls(Path.Combine(dir, "017_LorrerexSolutionClaimWeb", "src", "Template", "Report"), param);
                var stream = new MemoryStream();
                // The workbook is saved to memory and reopened with NPOI, so the test reads what a
                // download would contain.
                xls.Save(stream);
                stream.Position = 0;
                var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // The first sheet's data starts at row index 3 with one row per MEDICAL line. Both
                // T2 lines appear, and an absent row 5 shows nothing follows them.
                Assert.Equal("T2", sheet.GetRow(3).GetCell(1).ToString());
                Assert.Equal("T2", sheet.GetRow(4).GetCell(1).ToString());
                Assert.Null(sheet.GetRow(5));

                // Chart (018 BaseChart's View): the shipped chart row sums the claimed amounts by claim code.
                string html = "", script = "";
                var chart = new Lorrerex.Solution.Claim.Business.Reports.ReportParam
                {
                    ReportId = Convert.ToInt32(db.Scalar("SELECT ID FROM CFG_REPORT WHERE MODULE = 'Claim' AND [TYPE] = 'chart'")),
                    StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), UserId = "E001", MapFieldGrouping = new List<MapFieldItem>()
                };
                // html and script are filled through ref. The script's labels and values describe
                // one bar for Meal, 100.25 + 20.25 = 120.5.
                new Lorrerex.Solution.Claim.Business.Reports.ChartManager(hr, token).GetChartJs(chart, ref html, ref script);
                Assert.Contains("labels = [\"Meal\"]", script);
                Assert.Contains("values: [120.5]", script);
            }
        }

        [Fact]
        public void AClaimWhoseSubClaimSumsGroupFieldsKeepsItsAmountOnSubmit()
        {
            using (var db = Db())
            {
                // The TaxiDay template, and a group field on sub-claim DAY that lists
                // RECEIPT_AMOUNT. The draft line carries SUBCODE DAY, so that group applies to it.
                db.Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, MCODE, PROCESS_METHOD, TEMPLATE_FILE) VALUES ('TAXI', 'Taxi', 'MED', 'HR', 'default', 'TaxiDay')",
                       "INSERT INTO CLM_GROUPFIELD (ID, CLAIM_CODE, SUB_CLAIM) VALUES (1, 'TAXI', 'DAY')",
                       "INSERT INTO CLM_GROUPFIELD_DTL (LINK_ID, FIELD) VALUES (1, 'RECEIPT_AMOUNT')",
                       "UPDATE EMPLOYEE SET BENEFIT_SCHEME = 'GEN' WHERE EMP_NO = 'E001'",
                       "INSERT INTO MEDSCH (SCHEME_CODE, CLAIM_CODE, TRNNO) VALUES ('GEN', 'TAXI', '1')", "INSERT INTO MEDTBL (TRNNO, MAX_CLAIM) VALUES ('1', 500)",
                       "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, SUBCODE, TRANS_NO, REC_ID, MEDICAL_DATE, RECEIPT_AMOUNT, EMPLOYER_AMOUNT) VALUES ('E001', 'TAXI', 'DAY', 'T1', '101', '2024-05-06', 25, 25)");
                var emp = User("E001", "emp");
                var submit = new ClaimProvider(emp, new Lorrerex.Solution.Claim.Business.Handlers.BaseHandler(emp).ClaimToken) { Actor = new Actor("emp", Resource.Execute.Submit, "0") };

                Assert.True(submit.SubmitClaim("T1", new List<Approver>()), Resource.Variable.ErrorMessage);
                // The employer amount of 25 must be unchanged after submit, below the scheme's
                // limit of 500.
                Assert.Equal(25.0, Convert.ToDouble(db.Scalar("SELECT EMPLOYER_AMOUNT FROM MEDICAL WHERE REC_ID = '101'")));
            }
        }
    }
}
