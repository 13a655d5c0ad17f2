/*
 * Calls the save and load code of the setup screens directly on a freshly built shipped database.
 * Handler tests go straight through the handlers. Page tests subclass each page to reach its
 * protected members, build an HttpContext with a session holding an ACME sign-in token, plug it
 * into Page's private fields by reflection, and set HttpContext.Current while the page runs,
 * clearing it in finally. SetupPage does the same for setup pages and also creates every control
 * field that the page type declares. The class sits in the shared-database collection because each
 * database resets the process-wide settings.
 */
using System.Data;
using System.IO;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// The approval profile (BaseApprovalProfile) and policy (BasePolicySetup, m/Policy) screens' saves and
    /// reads, through the handlers they call, on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class SetupScreenTests
    {
        /// <summary>
        /// Each call builds a new database in its own temporary folder and points the settings at
        /// it; disposing the database deletes the folder.
        /// </summary>
        static SolutionSharedDb Db() => SolutionSharedDb.Shipped();

        /// <summary>
        /// Shared by the approval and policy tests: module TimeSheet, employee E001, role admin.
        /// </summary>
        static readonly CredentialToken Credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", EmpNo = "E001", Role = "admin" };

        [Fact]
        public void CodeSetupAddsACodeAndItsEditIsAuditedWithTheOldValue()
        {
            using (var db = Db())
            {
                // The code tests run under the CasualLabour module, signed in as ADMIN.
                var credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "CasualLabour", LoginId = "ADMIN", EmpNo = "ADMIN" };
                var setup = new Lorrerex.Solution.Shared.CodeSetup.BaseCodeSetup();
                // InsertCode returns the count of rows added, which is one.
                Assert.Equal(1, setup.InsertCode(credential, new CodeEntity { Category = "TST", Code = "A1", Description = "First" }, typeof(CodeEntity)));
                // The new row's ID is read back by category and code, because the insert gives
                // only a count.
                var id = System.Convert.ToInt32(db.Scalar("select ID from CODE where CATEGORY = 'TST' and CODE = 'A1'"));

                // Same ID and code with a new description, so the update has one changed field to
                // record.
                setup.UpdateCode(credential, new CodeEntity { Id = id, Category = "TST", Code = "A1", Description = "Second" }, typeof(CodeEntity));

                Assert.Equal("Second", db.Scalar("select [DESC] from CODE where ID = " + id).ToString().Trim());
                // The audit keeps one LOG_RECORD row for each action and LOG_RECORD_DTL rows for
                // each field, joined on LINK_ID; the DESC detail of the Update holds the value
                // from before the change.
                Assert.Equal("First", db.Scalar("select d.OLD_VALUE from LOG_RECORD_DTL d join LOG_RECORD r on r.ID = d.LINK_ID where r.ACTION = 'Update' and d.FIELD = 'DESC'").ToString().Trim());
            }
        }

        [Fact]
        public void AnApprovalProfileListsItsApproversByLevelWithTheirFlatSetting()
        {
            using (Db())
            {
                var handler = new ApprovalGroupHandler(Credential);
                // Level 2 is inserted first, and a second code AG2 is added, so the read must both
                // filter by code and sort.
                handler.Insert(new ApprovalGroupEntity { Module = "TimeSheet", Code = "AG1", SupNo = "E002", Level = 2, Flat = true, FlatLevel = 1 });
                handler.Insert(new ApprovalGroupEntity { Module = "TimeSheet", Code = "AG1", SupNo = "E001", Level = 1 });
                handler.Insert(new ApprovalGroupEntity { Module = "TimeSheet", Code = "AG2", SupNo = "E003", Level = 1 });

                var param = new ApprovalGroupParam { Query = { Module = "TimeSheet", Code = "AG1" }, OrderBy = ApprovalGroupParam.OrderBys.EmployeeNumber_LevelAsc };
                // Sorting by LEVEL and then SUP_NO puts E001 (level 1) before E002 (level 2).
                param.Column.CustomOrderBy = "LEVEL, SUP_NO";
                DataTable dt = handler.Get(param);

                // AG2's row is left out, which leaves two rows.
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("E001", dt.Rows[0]["SUP_NO"].ToString().Trim());
                Assert.Equal("E002", dt.Rows[1]["SUP_NO"].ToString().Trim());
                // The flat setting belongs only to the level 2 row.
                Assert.True(System.Convert.ToBoolean(dt.Rows[1]["FLAT"]));
                Assert.Equal(1, System.Convert.ToInt32(dt.Rows[1]["FLAT_LEVEL"]));
            }
        }

        [Fact]
        public void EachMapCodeKeepsItsOwnPolicy()
        {
            using (Db())
            {
                var handler = new BaseHandler(Credential);
                // Id 0 marks a new row; the empty MapCode is the general policy and C1 is one
                // company's own.
                handler.Insert<PolicyEntity>(new PolicyEntity { Id = 0, Module = "TimeSheet", MapCode = "", Code = "P", Description = "General", Policy = "All staff" });
                handler.Insert<PolicyEntity>(new PolicyEntity { Id = 0, Module = "TimeSheet", MapCode = "C1", Code = "P1", Description = "Company 1", Policy = "C1 staff" });

                // Reads the one policy whose map code matches, taking only the Policy field.
                PolicyEntity Read(string mapCode) => handler.GetEntity<PolicyEntity>(new PolicyParam { Field = PolicyParam.Fields.Policy, Query = { Module = "TimeSheet", MapCode = mapCode } });
                var c1 = Read("C1");
                Assert.Equal("C1 staff", c1.Policy.Trim());

                // Updates the C1 row through the Id read back above.
                handler.Update<PolicyEntity>(new PolicyEntity { Id = c1.Id, Module = "TimeSheet", MapCode = "C1", Code = "P1", Description = "Company 1", Policy = "C1 staff, revised" });
                Assert.Equal("C1 staff, revised", Read("C1").Policy.Trim());
                // "_Blank" reads the row saved with an empty map code, which the C1 update must
                // leave unchanged.
                Assert.Equal("All staff", Read("_Blank").Policy.Trim());
            }
        }
    

        [Fact]
        public void AnHrMessageIsListedWithItsKeyAndDeletedByIt()
        {
            // BaseMessageSetup's list keys its rows by the entity's Id (SYS_MESSAGE.GID); Delete removes by it.
            using (var db = Db())
            {
                var handler = new MessageHandler(new CredentialToken { Company = SolutionSharedDb.Company, Module = "System", EmpNo = "ADMIN", LoginId = "ADMIN" });
                // Id is left unset, so the insert gives the row its key.
                handler.Insert(new MessageEntity { Date = System.DateTime.Now, Time = System.DateTime.Now, From = "ADMIN", To = "E001", EmpNo = "E001", Body = "Hello" });
                // Single throws unless exactly one message to E001 is listed, and the listed Id
                // must come back filled in.
                var listed = System.Linq.Enumerable.Single(handler.GetEntities(new MessageParam { Query = { To = "E001" } }));
                Assert.True(listed.Id > 0);

                // Delete gets an entity that holds nothing but the Id.
                handler.Delete(new MessageEntity { Id = listed.Id });
                // SQLite returns the count as a 64-bit integer, so zero is compared as 0L.
                Assert.Equal(0L, db.Scalar("SELECT COUNT(*) FROM SYS_MESSAGE"));
            }
        }

        class ChangePeriod : Lorrerex.Solution.Web.Base.BaseChangePeriod
        {
            /// <summary>
            /// No markup builds the page, so the year list is created here before FillDdlYear adds
            /// to it.
            /// </summary>
            public ChangePeriod() { ddlYear = new System.Web.UI.WebControls.DropDownList(); }
            /// <summary>
            /// Gives the value of each item in the year list, in order.
            /// </summary>
            public string[] Years() => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Web.UI.WebControls.ListItem>(ddlYear.Items), i => i.Value));
        }

        [Fact]
        public void ChangePeriodListsTheLatestLeaveYearWhenOneYearIsToBeRead()
        {
            // 049 BaseChangePeriod with ReadLeaveSet = 1: the year list holds the last leave-set period.
            using (var db = Db())
            {
                // Two leave periods, of which only the latest, 2024, should be listed.
                db.Run("CREATE TABLE LEAVESET ([PERIOD] CHAR(50))", "INSERT INTO LEAVESET ([PERIOD]) VALUES ('2023')", "INSERT INTO LEAVESET ([PERIOD]) VALUES ('2024')");
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/ChangePeriod.aspx", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s", new System.Web.SessionState.SessionStateItemCollection(),
                    new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", EmpNo = "ADMIN", Module = "System" };
                // ReadLeaveSet is a process-wide setting, so it is set back to empty in finally
                // for the tests that follow.
                SolutionSharedDb.Settings.Set("ReadLeaveSet", "1");
                var page = new ChangePeriod();
                foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                    System.Linq.Enumerable.First(typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic), f => f.FieldType == part.GetType()).SetValue(page, part);
                System.Web.HttpContext.Current = ctx;
                try
                {
                    page.FillDdlYear();
                    Assert.Equal(new[] { "2024" }, page.Years());
                }
                finally
                {
                    System.Web.HttpContext.Current = null;
                    SolutionSharedDb.Settings.Set("ReadLeaveSet", "");
                }
            }
        }

        class ParamImport : Lorrerex.Solution.Web.Base.BaseParamImport
        {
            public bool Tickable(string code)
            {
                // A data row of seven cells, with the code in the second cell and the chkId
                // checkbox in the first, in the shape the row handler reads.
                var row = new System.Web.UI.WebControls.GridViewRow(0, 0, System.Web.UI.WebControls.DataControlRowType.DataRow, System.Web.UI.WebControls.DataControlRowState.Normal);
                var chk = new System.Web.UI.WebControls.CheckBox { ID = "chkId" };
                for (int i = 0; i < 7; i++) row.Cells.Add(new System.Web.UI.WebControls.TableCell { Text = i == 1 ? code : "" });
                row.Cells[0].Controls.Add(chk);
                // Runs the grid's row handler on that row; the checkbox's Enabled value is the
                // answer.
                gvParams_RowDataBound(null, new System.Web.UI.WebControls.GridViewRowEventArgs(row));
                return chk.Enabled;
            }
        }

        [Fact]
        public void ParamImportCannotTickASystemParameterSystemHoldsFromAnotherModule()
        {
            // 049 BaseParamImport imports as System parameters, so a code System already holds is not offered again.
            using (Db())
            {
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/ParamImport.aspx", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s", new System.Web.SessionState.SessionStateItemCollection(),
                    new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", EmpNo = "ADMIN", Module = "TimeSheet" };
                var page = new ParamImport();
                foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                    System.Linq.Enumerable.First(typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic), f => f.FieldType == part.GetType()).SetValue(page, part);
                System.Web.HttpContext.Current = ctx;
                try
                {
                    // pwd_encrypt is expected among the System parameters the shipped database
                    // holds, and paging_pgsize is not.
                    Assert.False(page.Tickable("pwd_encrypt"));
                    Assert.True(page.Tickable("paging_pgsize"));
                }
                finally
                {
                    System.Web.HttpContext.Current = null;
                }
            }
        }

        class Uploader : Lorrerex.Solution.Web.Base.BaseUploader
        {
            public Uploader()
            {
                // The controls the upload handler uses are created here, because no markup builds
                // them.
                txtAttach = new System.Web.UI.WebControls.FileUpload { ID = "txtAttach" };
                lblErrMsg = new System.Web.UI.WebControls.Label();
                btnAttach = new System.Web.UI.WebControls.LinkButton();
                // Added to the page so that it has a Page and its posted file is found under the
                // field name txtAttach.
                Controls.Add(txtAttach);
            }
            /// <summary>
            /// Clicks upload and returns the error label's text.
            /// </summary>
            public string Upload() { btnUpload_Click(null, System.EventArgs.Empty); return lblErrMsg.Text; }
        }

        /// <summary>A post of one file in the box txtAttach, to /Solution/Uploader.aspx served from root.</summary>
        class UploadRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string root; readonly byte[] body;
            /// <summary>
            /// Application /Solution served from root, requesting Uploader.aspx with no query; the
            /// body is a multipart post of one text file under txtAttach, with the boundary B.
            /// </summary>
            public UploadRequest(string root, string fileName) : base("/Solution", root, "Uploader.aspx", "", new StringWriter())
            {
                this.root = root;
                body = System.Text.Encoding.ASCII.GetBytes("--B\r\nContent-Disposition: form-data; name=\"txtAttach\"; filename=\"" + fileName + "\"\r\nContent-Type: text/plain\r\n\r\nA report\r\n--B--\r\n");
            }
            /// <summary>
            /// Maps virtual paths under root, so any saved file would land there.
            /// </summary>
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('/'));
            public override string GetHttpVerbName() => "POST";
            /// <summary>
            /// Content type and length describe the body; every other header comes from the base
            /// class.
            /// </summary>
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? "multipart/form-data; boundary=B" : index == HeaderContentLength ? body.Length.ToString() : base.GetKnownRequestHeader(index);
            public override byte[] GetPreloadedEntityBody() => body;
            /// <summary>
            /// With the whole body preloaded, HttpRequest reads the form from
            /// GetPreloadedEntityBody.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override int GetTotalEntityBodyLength() => body.Length;
        }

        [Fact]
        public void TheUploaderRefusesAPageFile()
        {
            // 049 BaseUploader saves the picked file into the folder its query names (path=, else Upload), where the server would run a page (.aspx).
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Uploader" + System.Guid.NewGuid().ToString("N"))).FullName;
            // HttpRuntime takes the application's virtual and physical paths from these domain
            // values, which are set only when nothing has set them yet.
            if (System.AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
                System.AppDomain.CurrentDomain.SetData(".appPath", System.AppDomain.CurrentDomain.BaseDirectory);
            }
            var ctx = new System.Web.HttpContext(new UploadRequest(root, "Report.aspx"));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s", new System.Web.SessionState.SessionStateItemCollection(),
                new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", EmpNo = "ADMIN", Module = "System", Role = "admin" };
            var page = new Uploader();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                System.Linq.Enumerable.First(typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic), f => f.FieldType == part.GetType()).SetValue(page, part);
            // Marks the page as a post back, as a real click on the upload button would.
            typeof(System.Web.UI.Page).GetField("isPostBack", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, true);
            System.Web.HttpContext.Current = ctx;
            try
            {
                Assert.Equal("Invalid file format.", page.Upload());
                // No file may be written anywhere under root, including its subfolders.
                Assert.Empty(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            }
            finally
            {
                System.Web.HttpContext.Current = null;
                Directory.Delete(root, true);
            }
        }

        /// <summary>A setup page of the signed-in ADMIN with each control it declares, on its first load or a post back.</summary>
        static T SetupPage<T>(bool postBack) where T : System.Web.UI.Page, new()
        {
            // The query role=admin, as an admin's setup page would have it.
            var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/Setup/Setup.aspx", "role=admin"), new System.Web.HttpResponse(TextWriter.Null));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s", new System.Web.SessionState.SessionStateItemCollection(),
                new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", EmpNo = "ADMIN", Module = "System", Role = "admin" };
            System.Web.HttpContext.Current = null; // mono's Page reads the web configuration when made outside a request only
            var page = new T();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                System.Linq.Enumerable.First(typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic), f => f.FieldType == part.GetType()).SetValue(page, part);
            typeof(System.Web.UI.Page).GetField("isPostBack", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, postBack);
            // Takes the fields declared on T's base, which is the page being tested, and creates
            // each control that has a parameterless constructor, because no markup creates them.
            foreach (var f in typeof(T).BaseType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                if (typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(System.Type.EmptyTypes) != null)
                    f.SetValue(page, System.Activator.CreateInstance(f.FieldType));
            // HttpContext.Current stays set on return, so each caller clears it in finally.
            System.Web.HttpContext.Current = ctx;
            return page;
        }

        /// <summary>
        /// Renders a control to HTML, so that a test can check what the browser would receive.
        /// </summary>
        static string Rendered(System.Web.UI.Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new System.Web.UI.HtmlTextWriter(text));
            return text.ToString();
        }

        class SmsSetup : Lorrerex.Solution.Web.Base.Setup.BaseSmsSetup
        {
            /// <summary>
            /// Page_Load fills the controls from the settings; the password box's HTML must not
            /// hold the stored password.
            /// </summary>
            public string Open() { Page_Load(null, System.EventArgs.Empty); return Rendered(txtAuthPassword); }
            /// <summary>
            /// A fresh post-back page whose password box is empty, so only the sender is given a
            /// value.
            /// </summary>
            public void Save(string sender) { txtSender.Text = sender; btnSave_Click(null, System.EventArgs.Empty); }
        }

        [Fact]
        public void TheSmsSetupSendsNoGatewayPasswordAndASaveKeepsIt()
        {
            using (var db = Db())
            {
                // The gateway password row that the page must neither show nor lose.
                db.Run("INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1) VALUES ('System', 'sms_auth_pwd', 'Gw-Secret1')");
                try
                {
                    Assert.DoesNotContain("Gw-Secret1", SetupPage<SmsSetup>(false).Open());
                    SetupPage<SmsSetup>(true).Save("HR"); // the password box as the page gave it: blank
                    // Saving with an empty password box keeps the stored password, and the sender
                    // is written under sms_sender.
                    Assert.Equal("Gw-Secret1", db.Scalar("SELECT VALUE1 FROM CFG_PARAM WHERE CODE = 'sms_auth_pwd'"));
                    Assert.Equal("HR", db.Scalar("SELECT VALUE1 FROM CFG_PARAM WHERE CODE = 'sms_sender'"));
                }
                finally { System.Web.HttpContext.Current = null; }
            }
        }

        class SmtpSetup : Lorrerex.Solution.Web.Base.Setup.BaseSmtpSetup
        {
            /// <summary>
            /// InitControls loads the settings into the controls before the password box is
            /// rendered.
            /// </summary>
            public string Open() { InitControls(); return Rendered(txtAuthPs); }
            /// <summary>
            /// hidAuthPs carries the ID of the stored password row, as the test passes it below.
            /// </summary>
            public void Save(string passwordId) { hidAuthPs.Value = passwordId; btnSave_Click(null, System.EventArgs.Empty); }
        }

        [Fact]
        public void TheSmtpSetupSendsNoMailPasswordAndASaveKeepsIt()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1) VALUES ('System', 'smtp_auth_pwd', 'Smtp-Secret1')");
                try
                {
                    Assert.DoesNotContain("Smtp-Secret1", SetupPage<SmtpSetup>(false).Open());
                    SetupPage<SmtpSetup>(true).Save(db.Scalar("SELECT ID FROM CFG_PARAM WHERE CODE = 'smtp_auth_pwd'").ToString()); // the box left blank
                    // The stored password must survive a save with the box left blank.
                    Assert.Equal("Smtp-Secret1", db.Scalar("SELECT VALUE1 FROM CFG_PARAM WHERE CODE = 'smtp_auth_pwd'"));
                }
                finally { System.Web.HttpContext.Current = null; }
            }
        }
}
}
