/*
 * Exercises Claim's setup, import, GL export, GST and mail code through the handlers, managers and
 * private page methods those screens use. Each test runs on a database from the local Db() helper.
 * Db() also prepares the surroundings the code reads from paths and settings: a lowercase link to
 * the company .ADD file, local server mode, an en-GB culture, and a temporary application folder
 * whose Claim entry links to the claim web source. Tests that need a page build it with new and
 * give it an HTTP context with session and sign-in token. They set its private credential and
 * handler fields by reflection and clear HttpContext.Current afterwards. Most assertions read rows
 * back with raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Ledgers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using NPOI.SS.UserModel;
using Xunit;

namespace Lorrerex.Tests.ClaimWeb
{
    /// <summary>
    /// Claim's setup and import screens (018 AdjustEntitlement, ClaimImport, GlAccountSetup with Export GL, GstSetup,
    /// MailHeaderSetup and MailTemplateSetup) through the handlers their pages call, on the shipped schema and the
    /// shipped Claim folder (017's src, laid out as ~/Claim: claim forms, Template/Ledger).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ClaimSetupTests
    {
        /// <summary>
        /// Prepares the shipped database and its surroundings, then returns the same database
        /// object for the caller's using block to dispose.
        /// </summary>
        static SolutionSharedDb Db()
        {
            var db = SolutionSharedDb.Shipped();
            // Climbs from the working directory until an ancestor holds host/Solution.sql; the
            // claim web link below points into that folder.
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            // The company file path comes from the AdvDBRoot setting keyed by the company, with
            // the company name used as both folder and file name.
            var file = Path.Combine(System.Configuration.ConfigurationManager.AppSettings[SolutionSharedDb.Company + "-AdvDBRoot"], "Company", SolutionSharedDb.Company, SolutionSharedDb.Company);
            // ln -s makes the .ADD file reachable under a lowercase .add name. WaitForExit makes
            // the link exist before any query runs. The exit code is not read, so a link already
            // present is left as it is.
            System.Diagnostics.Process.Start("ln", "-s " + file + ".ADD " + file + ".add").WaitForExit();
            SolutionSharedDb.Settings.Set("AdvServerMode", "LOCAL");
            // en-GB makes day-first text, such as the imported medical date and the GST request's
            // datetime, parse as day then month.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            // A fresh GUID folder on every call keeps runs from sharing an application root.
            var app = Path.Combine(Path.GetTempPath(), "lorrerex-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(app);
            // The folder's Claim entry is a link to the claim web source, so the claim forms and
            // Template/Ledger sit where paths built from SolutionPath look.
            System.Diagnostics.Process.Start("ln", "-s " + Path.Combine(dir, "017_LorrerexSolutionClaimWeb", "src") + " " + Path.Combine(app, "Claim")).WaitForExit();
            SolutionSharedDb.Settings.Set("SolutionPath", app);
            return db;
        }

        /// <summary>
        /// Builds the credential every test uses. It holds the shared company, one string as both
        /// login and employee number, the given role, and fixed module, period, language and
        /// database type.
        /// </summary>
        static CredentialToken User(string empNo, string role)
        {
            return new CredentialToken { Company = SolutionSharedDb.Company, LoginId = empNo, EmpNo = empNo, Role = role, Module = "Claim", Period = "202405", Language = "En", DbType = "ADS" };
        }

        [Fact]
        public void AnAdjustedEntitlementIsListedAndTakenInsteadOfTheScheme()
        {
            using (var db = Db())
            {
                // gvEntitlement_RowUpdating on an added row, then the list it rebinds (enable_entitlement_adjustment is shipped on).
                var admin = User("E001", "admin");
                // An adjusted MEAL entitlement of 800 is stored for the year of the credential's
                // period.
                new BaseHandler(admin).Insert(new EmpClaimEntity { Year = "2024", EmpNo = "E001", ClaimCode = "MEAL", Entitlement = 800 });
                // Null filters list every adjusted row of the year; the cast selects the overload
                // that takes a list.
                var list = new EntitlementManager(admin).GetAdjustEntitlement(2024, (List<string>)null, null);
                Assert.Equal("E001 MEAL 800", string.Join(",", list.Rows.Cast<DataRow>().Select(r => r["EMPCODE"].ToTrim() + " " + r["MEDICAL_CODE"].ToTrim() + " " + r["ENTITLE"].ToDouble())));
                // The import finds that row by year, employee and claim code (to update it); the entitlement takes it, not the scheme's 500.
                Assert.Equal(1, new EntitlementManager(admin).GetAdjustEntitlement(2024, "E001", "MEAL", null).Rows.Count);
                // The entitlement is asked for as the employee, for the credential's period;
                // Single requires exactly one MEAL line.
                var ent = new EntitlementManager(User("E001", "emp")).GetClaimsEntitlement(SolutionSharedDb.Company, "E001", "202405");
                Assert.Equal(800.0, ent.Rows.Cast<DataRow>().Single(r => r["CLAIM_CODE"].ToTrim() == "MEAL")["ENTITLEMENT"].ToDouble());
            }
        }

        [Fact]
        public void AdjustEntitlementImportOfANewYearLeavesTheYearBefore()
        {
            using (var db = Db())
            {
                // BaseAdjustEntitlementImport's Import of a sheet row 2027, E001, MEAL, 800 beside E001's 2026 adjustment.
                var admin = User("E001", "admin");
                // An adjustment for an earlier year, which the import of a later year must leave
                // alone.
                new BaseHandler(admin).Insert(new EmpClaimEntity { Year = "2026", EmpNo = "E001", ClaimCode = "MEAL", Entitlement = 300 });
                var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                var sheet = book.CreateSheet("Sheet1");
                // A header row then one data row, four columns each; every cell is written as text
                // through ToString, so the year and amount reach the import as strings.
                var cells = new object[] { "YEAR", "EMP_NO", "CLAIM_CODE", "AMOUNT", 2027, "E001", "MEAL", 800 };
                // i / 4 puts the first four values in row 0 and the rest in row 1, and i % 4 picks
                // the column. GetRow returns null for a row not yet made, hence the create after
                // ??.
                for (int i = 0; i < 8; i++) (sheet.GetRow(i / 4) ?? sheet.CreateRow(i / 4)).CreateCell(i % 4).SetCellValue(cells[i].ToString());
                // A unique temp name keeps runs apart; the hidden field below hands this path to
                // the page.
                var file = Path.Combine(Path.GetTempPath(), "ENTITLE_" + Guid.NewGuid().ToString("N") + ".xls");
                using (var f = File.Create(file)) book.Write(f);
                var page = new Lorrerex.Solution.Claim.Web.Base.Setup.BaseAdjustEntitlementImport();
                // The page reads its session through HttpContext.Current, so a context with a
                // session is installed before any page method runs.
                System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                System.Web.HttpContext.Current.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "E001" };
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // _credential is declared on the shared base page and _handler on the Claim base
                // page, so each is set through the type that declares it.
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", flags).SetValue(page, admin);
                typeof(Lorrerex.Solution.Claim.Web.Base.Core.BasePage).GetField("_handler", flags).SetValue(page, new BaseHandler(admin));
                // The page reads the uploaded file's path from hidFilePath, so a HiddenField
                // carrying the temp file's path is set in that field.
                page.GetType().GetField("hidFilePath", flags).SetValue(page, new System.Web.UI.WebControls.HiddenField { Value = file });
                // Import is given an empty list and must return true.
                Assert.True((bool)page.GetType().GetMethod("Import", flags).Invoke(page, new object[] { new List<string>() }));
                System.Web.HttpContext.Current = null;
                // Both years must remain, ordered by year: the earlier one still at 300 and the
                // imported one at 800.
                Assert.Equal("2026 300.0,2027 800.0", db.Scalar("SELECT group_concat(y, ',') FROM (SELECT [YEAR] || ' ' || ENTITLE AS y FROM EMPCLAIM ORDER BY [YEAR])"));
            }
        }

        [Fact]
        public void AClaimImportedOnTheShippedFormIsSavedAsADraft()
        {
            using (var db = Db())
            {
                // ClaimImport's Import: the sheet's rows in the claim form's table (GetClaimTable), the lines InitTransactions
                // fills (EXCEEDED_AMOUNT among them), ClaimProvider's check and MedicalHandler.Import.
                var emp = User("E001", "emp");
                // The claim token comes from a handler for the same employee and is passed to
                // every manager below.
                var token = new BaseHandler(emp).ClaimToken;
                // GetClaimTable builds a table with the columns the MEAL claim form defines.
                var dt = new TemplateManager(emp, token).GetClaimTable(Lorrerex.Solution.Claim.Core.Utils.AppPathUtil.TemplateXmlPath + "DEMO_MEAL.xml", "");
                // Columns the form does not define but the import path reads are added by hand.
                foreach (var c in new[] { "PROCESS_STATE", "CYEAR", "ALLW_DED_CODE" }) dt.Columns.Add(c, typeof(string));
                dt.Columns.Add("IS_ALLOWANCE", typeof(bool));
                var row = dt.NewRow();
                // Values are set by column name; MEDICAL_DATE is day-first text, read under the
                // en-GB culture Db() set.
                foreach (var v in new Dictionary<string, object> { { "MEDICAL_DATE", "06/05/2024" }, { "RECEIPT_AMOUNT", "12.30" }, { "REMARK", "taxi" }, { "EMPCODE", "E001" }, { "MEDICAL_CODE", "MEAL" },
                    { "CLAIM_AMOUNT", "12.30" }, { "APPLY_DATE", DateTime.Now }, { "TRANS_NO", "T9" }, { "REC_ID", "91" }, { "ENTERED_BY", "E001" }, { "EXCEEDED_AMOUNT", 0.0 } })
                    row[v.Key] = v.Value;
                dt.Rows.Add(row);
                // The batch ties employee, claim code and trans number to the cards converted from
                // the table; the three booleans are ToCollection's options as they stand.
                var batch = new ClaimCardBatchItem { EmpNo = "E001", ClaimCode = "MEAL", TransNo = "T9", ClaimCards = dt.ToCollection<ClaimCardItem>(false, true, false) };
                var provider = new ClaimProvider(emp, token) { Actor = new Actor("emp", "Import"), IsTravelRequest = false };
                // Every card is handed to the provider before the batch is checked.
                foreach (var card in batch.ClaimCards) provider.SetClaimCard(card);
                // If the check fails, the assertion message shows the provider's error text from
                // Resource.Variable.ErrorMessage.
                Assert.True(provider.ProcessImportClaim(batch, dt.DefaultView, 0), Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage);
                // Importing the same table must return 1 for its single row.
                Assert.Equal(1, new MedicalHandler(emp).Import(dt, 0));
                // RECEIPT_AMOUNT comes back as 12.3, not the 12.30 text that was set, so it was
                // stored as a number.
                Assert.Equal("taxi 12.3", db.Scalar("SELECT REMARK || ' ' || RECEIPT_AMOUNT FROM MEDICAL WHERE TRANS_NO = 'T9'"));
            }
        }

        [Fact]
        public void AnImportedTransactionWithoutAReceiptDateKeepsItBlankBesideAHiddenLayoutColumn()
        {
            using (var db = Db())
            {
                // BaseClaimImportTrans' preview and import read Sheet1 through GetTemplateDataSet: the shipped importTrans layout
                // and a hidden layout row on the same column (column 3, the receipt date), which the sheet's visible fields skip.
                db.Run("INSERT INTO CFG_LAYOUT (SORT_NO, MODULE, [TYPE], [ROLE], FIELD_NAME, DISPLAY_NAME, TABLE_NAME, VISIBLE, IDENTIFIER) VALUES (0, 'Claim', 'importTrans', 'hr', 'REMARK', 'Remark', 'Sheet1', '0', '2')");
                var hr = User("E001", "hr");
                // The table is named Sheet1, matching the layout rows' TABLE_NAME.
                var sheet = new DataTable("Sheet1");
                foreach (var c in new[] { "EMPCODE", "MEDICAL_CODE", "MEDICAL_DATE", "BILL_NO", "RECEIPT_AMOUNT" }) sheet.Columns.Add(c, typeof(string));
                // The receipt date is an empty string, the case under test.
                sheet.Rows.Add("E001", "MEAL", "", "B1", "12.50");
                var excel = new DataSet();
                excel.Tables.Add(sheet);
                var page = new Lorrerex.Solution.Claim.Web.Base.Application.BaseClaimImportTrans();
                System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(System.Web.HttpContext.Current, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                System.Web.HttpContext.Current.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "E001" };
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", flags).SetValue(page, hr);
                typeof(Lorrerex.Solution.Claim.Web.Base.Core.BasePage).GetField("_handler", flags).SetValue(page, new BaseHandler(hr));
                // args is kept so values the method writes to its by-reference parameters can be
                // read back; args[1] serves as the failure message.
                var args = new object[] { excel, "", "" };
                var import = (DataSet)page.GetType().GetMethod("GetTemplateDataSet", flags).Invoke(page, args);
                System.Web.HttpContext.Current = null;
                Assert.True(import != null, (string)args[1]);
                // The double space is the blank receipt date between MEAL and B1: the date stays
                // empty rather than taking another column's value.
                Assert.Equal("E001 MEAL  B1 12.50", string.Join(" ", import.Tables["Sheet1"].Rows[0].ItemArray));
            }
        }

        [Fact]
        public void ViewClaimAfterAnEntryImportListsTheClaimsOfTheEntryRolesCompany()
        {
            using (var db = Db())
            {
                // BaseClaimView's BindData for E002's shipped entry role ($COMPANY): the expanded query is put on the list's
                // employee alias (CODE has a COMPANY_CODE too, so a bare name was ambiguous and View Claim failed).
                db.Run("INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, CLAIM_AMOUNT, EMPLOYER_AMOUNT) VALUES (7, 'E001', 'MEAL', 'T1', 'R1', '2024-05-06', 25, 25)");
                var entry = User("E002", "entry");
                var token = new BaseHandler(entry).ClaimToken;
                // The entry role's query code is looked up on the token with entry and claim, then
                // expanded by QueryManager.
                var query = new Lorrerex.Solution.Shared.Managers.QueryManager(entry).GetExpression(token.Role.GetRoleQueryCode("entry", "claim"));
                // An entry-officer listing for E002 with an empty status filter and the expanded
                // role query.
                var list = new TransManager(entry, token).GetClaimCardGroup(new TransQueryItem { LoginUser = "E002", IsEntryOfficer = true, RoleQuery = query, Status = "", LoginDate = new DateTime(2024, 1, 1) });
                // Single requires the listing to hold only T1.
                Assert.Equal("T1", list.Rows.Cast<DataRow>().Single()["TRANS_NO"].ToTrim());
            }
        }

        [Fact]
        public void AnApprovedClaimIsExportedToTheGlAccountItIsMappedTo()
        {
            using (var db = Db())
            {
                // GL Account Setup's gvAccount_RowUpdating (accounts in a group), GL Template Setup's rows (a field of each table
                // and a running-number format row), then Export GL (Standard ledger, the shipped Template/Ledger) as Excel and text.
                var hr = User("E001", "hr");
                var handler = new BaseHandler(hr);
                // Two accounts map MEAL for DEMO in group G1: 6100 as debit and 2100 as credit.
                handler.Insert<GlMappingEntity>(new GlMappingEntity { Company = "DEMO", AccountCode = "6100", ClaimCode = "MEAL", DrCr = "DR", Group = "G1" });
                handler.Insert<GlMappingEntity>(new GlMappingEntity { Company = "DEMO", AccountCode = "2100", ClaimCode = "MEAL", DrCr = "CR", Group = "G1" });
                // START_INDEX is a 1-based column and END_INDEX acts as a width. Name starts at 1
                // for 10, account at 11 for 6, amount at 17 for 8, and the line number at 25 for
                // 3, so each text line is 27 characters long.
                db.Run("INSERT INTO CLM_GL_TEMPLATE (HEADER, [TABLE], FIELD, SORT_NO, START_INDEX, END_INDEX) VALUES ('Name', 'EMPLOYEE', 'EMP_NAME', 1, 1, 10), ('Account', 'OTHER', 'ACCOUNT_CODE', 2, 11, 6), ('Amount', 'MEDICAL', 'CLAIM_AMOUNT', 3, 17, 8)",
                       "INSERT INTO CLM_GL_TEMPLATE (HEADER, FORMAT, SORT_NO, START_INDEX, END_INDEX) VALUES ('Line', '{RN:1}', 4, 25, 3)",
                       "INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, CLAIM_AMOUNT, STATUS, CLAIM_APPROVED, APPROVED_DATE) VALUES (7, 'E001', 'MEAL', 'T1', 'R1', '2024-05-06', 25, '1', 1, '2024-05-08'), (8, 'E001', 'MEAL', 'T1', 'R2', '2024-05-07', 10, '1', 1, '2024-05-08')");
                var manager = new LedgerManager(hr, new BaseHandler(hr).ClaimToken);
                // The two exports differ only in format: the same client, window, sort by EMP_NO
                // and empty grouping.
                Func<Resource.LedgerFormat, LedgerParam> param = f => new LedgerParam { ClientName = "Standard", LedgerFormat = f, StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), MapFieldGrouping = new List<MapFieldItem>(), GroupBy = "", SortBy = "EMP_NO" };
                // The ledger folder is found under the SolutionPath that Db() set, which reaches
                // Template/Ledger through the Claim link.
                var dir = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["SolutionPath"], "Claim", "Template", "Ledger") + "/";
                var stream = new MemoryStream();
                // The workbook is saved to memory and rewound so NPOI can read it back from the
                // start.
                manager.GetXls(dir, param(Resource.LedgerFormat.Excel)).Save(stream);
                stream.Position = 0;
                // Row 1 is the first data row after the header.
                var line = WorkbookFactory.Create(stream).GetSheetAt(0).GetRow(1);
                Assert.Equal("E001 MEAL 6100 25", string.Join(" ", line.Cells.Select(c => c.ToString())));
                // Worked line: the employee name padded to 10, 6100 to 6, the amount to 8 and the
                // running number to 3. There is one line per MEDICAL row, numbered 1 and 2 and
                // joined by Environment.NewLine.
                Assert.Equal("Demo User 6100  25      1  " + Environment.NewLine + "Demo User 6100  10      2  ", manager.GetTxt(dir, param(Resource.LedgerFormat.Text)).ToString()); // a line each
            }
        }

        [Fact]
        public void AGstRateIsSavedAndAnOverlappingRangeRefused()
        {
            using (var db = Db())
            {
                // gvGst_RowUpdating: the overlap check, then the insert.
                var gst = new GstHandler(User("E001", "admin"));
                // One GST rate, 0.09, stored for a whole calendar year.
                gst.Insert(new GstEntity { StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 12, 31), Value = 0.09 });
                // A range that starts inside the stored year overlaps it, while one that starts
                // the day after its end does not; both checks pass 0 first.
                Assert.True(gst.IsDateOverlapped(0, new DateTime(2024, 6, 1), new DateTime(2025, 5, 31)));
                Assert.False(gst.IsDateOverlapped(0, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)));
                // The raw read of VALUE confirms the rate stored.
                Assert.Equal(0.09, db.Scalar("SELECT [VALUE] FROM CLM_GST").ToDouble());
            }
        }

        [Fact]
        public void TheGstRateIsFoundForATimeOnTheLastDayOfItsRange()
        {
            using (Db())
            {
                // Claim Input's GST box asks 017's GetGstPercent.aspx for the rate of its date (datetime=…).
                new GstHandler(User("E001", "admin")).Insert(new GstEntity { StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 12, 31), Value = 0.09 });
                var output = new StringWriter();
                // The query string carries the range's last day with an afternoon time, read
                // day-first under en-GB.
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/Claim/Application/GetGstPercent.aspx", "datetime=31/12/2024 14:30"), new System.Web.HttpResponse(output));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "E001" };
                var page = new Lorrerex.Solution.Claim.Web.Application.GetGstPercent();
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // A page built with new has no request or response, so Page's private _request and
                // _response are set to the context's.
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", flags).SetValue(page, User("E001", "emp"));
                typeof(System.Web.UI.Page).GetField("_request", flags).SetValue(page, ctx.Request);
                typeof(System.Web.UI.Page).GetField("_response", flags).SetValue(page, ctx.Response);
                System.Web.HttpContext.Current = ctx;
                // The finally block clears Current even if Page_Load throws, so the context does
                // not outlive this call.
                try { page.GetType().GetMethod("Page_Load", flags).Invoke(page, new object[] { page, EventArgs.Empty }); }
                finally { System.Web.HttpContext.Current = null; }
                // The response is a JSON array with one item whose Text and Value are both the
                // rate; the time of day does not push the last day out of the range.
                Assert.Equal("[{\"Text\":\"0.09\",\"Value\":\"0.09\"}]", output.ToString());
            }
        }

        [Fact]
        public void TheMailHeaderAndTemplateSetUpMakeTheSubmittedClaimsMail()
        {
            using (var db = Db())
            {
                // Mail Header Setup's btnSave and gvMail_RowUpdating, Mail Template Setup's btnSave (its columns from the claim
                // form), then the view the submit mail (014 Notify.Submit) renders Template/Mail/Claim.aspx from.
                var admin = User("E001", "admin");
                var handler = new BaseHandler(admin);
                // The first mail header on this database; the detail below takes 1 as its LinkId.
                handler.Insert<MailHeaderEntity>(new MailHeaderEntity { Name = "Claim Header" });
                // One header column, MEDICAL's TRANS_NO, captioned Trans No.
                handler.Insert<MailHeaderDetailEntity>(new MailHeaderDetailEntity { LinkId = 1, ColumnTable = "MEDICAL", ColumnField = "TRANS_NO", ColumnDescription = "Trans No" });
                var token = handler.ClaimToken;
                // The MEAL claim form supplies the columns InsertTemplate turns into the
                // template's details.
                var form = new TemplateManager(admin, token).GetTemplateByClaimCode(Lorrerex.Solution.Claim.Core.Utils.AppPathUtil.TemplateXmlPath, "MEAL");
                Assert.True(new MailManager(admin).InsertTemplate(new MailTemplateEntity { LinkId = 1, ClaimCode = "MEAL", Name = "Meal Mail" }, form));
                db.Run("UPDATE CLM_MAIL_TEMPLATE_DTL SET SORT_NO = 9 WHERE FIELD = 'REMARK'"); // gvMail_RowUpdating: Remark's Order 9, last
                // A MEAL line in T1 with remark lunch and status 1, for the mail to list.
                db.Run("INSERT INTO MEDICAL (DATE_SERIALNUM, EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, RECEIPT_AMOUNT, EMPLOYER_AMOUNT, REMARK, STATUS) VALUES (7, 'E001', 'MEAL', 'T1', 'R1', '2024-05-06', 25, 25, 'lunch', '1')");
                var emp = User("E001", "emp");
                // ClaimItem bundles the transaction's lines and the employee's record for the
                // submit view.
                var item = new ClaimItem { EmpNo = "E001", ClaimCode = "MEAL", TransNo = "T1", EventId = "0",
                    TransData = new TransManager(emp, token).GetTrans("T1", null, false, false), EmpData = new EmployeeHandler(emp).Get("E001") };
                // The view bag is cast to a dictionary so its entries can be read by name.
                var view = (IDictionary<string, object>)new Lorrerex.Solution.Claim.Business.Notify.Submit(emp, token).GetViewBag(item);
                // The header row pairs the caption with T1 in two quarter-width cells.
                Assert.Contains("<td width='25%'>Trans No</td><td width='25%'>T1</td>", (string)view["Header"]);
                // Remark's sort order of 9 puts lunch in the last cell of the detail row.
                Assert.EndsWith("<td align='center'>lunch</td></tr>", (string)view["ClaimDetailColumn"]);
            }
        }
    }
}
