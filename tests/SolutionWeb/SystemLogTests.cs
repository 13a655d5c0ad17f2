/*
 * Tests of the System screens. Two tests read through handlers inside the scope of
 * SolutionSharedDb.Shipped(), using a fixed admin credential. The download test builds a temporary
 * upload folder and fakes the hosting runtime with a SimpleWorkerRequest subclass. It then runs
 * the page's load handler by reflection and reads what the page wrote. The last test feeds stored
 * report arguments into a grid subclass and captures the messages the base log report builds from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// The System screens' reads on the shipped schema: the report log (LogReport) lists the reports its user
    /// queued in the module, the unlock page (UnlockPassword) lists the locked user ids with their names; the
    /// download page (Download) opens the attachment of a link made as the mail links are, encrypted.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class SystemLogTests
    {
        /// <summary>
        /// Shared by the database tests: the report log is submitted under LoginId "E001" and
        /// Module "TimeSheet", which is why only that user and module pair later returns a row.
        /// </summary>
        static readonly CredentialToken Credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", LoginId = "E001", EmpNo = "E001", Role = "admin" };

        [Fact]
        public void AQueuedReportIsListedOnlyForItsUserAndModule()
        {
            using (SolutionSharedDb.Shipped())
            {
                // The submit must come back Ok before the log is read, otherwise the row count
                // checks below would fail for an unrelated reason.
                var result = new BaseWebReportProvider { Credential = Credential }.Submit(new BaseReportParam { ReportName = "OtSummary" });
                Assert.Equal((int)ResultItem.Statuses.Ok, result.Status);

                // Each call builds a fresh handler and param with the Join field, so the three
                // lookups differ only in user id and module.
                DataTable Log(string userId, string module) => new ReportLogHandler(Credential).Get(new ReportLogParam { Field = ReportLogParam.Fields.Join, Query = { UserId = userId, Module = module } });
                var rows = Log("E001", "TimeSheet");
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal("OtSummary", rows.Rows[0]["NAME"].ToString().Trim());
                // A newly queued report is expected with status "P"; Trim strips any padding of
                // the stored value before comparing.
                Assert.Equal("P", rows.Rows[0]["STATUS"].ToString().Trim());
                // VALUE holds the submitted parameters as XML, so the report name appears as its
                // own element.
                Assert.Contains("<ReportName>OtSummary</ReportName>", rows.Rows[0]["VALUE"].ToString());
                // Changing only the user, or only the module, must empty the result, so the query
                // filters on both.
                Assert.Equal(0, Log("E002", "TimeSheet").Rows.Count);
                Assert.Equal(0, Log("E001", "Claim").Rows.Count);
            }
        }

        [Fact]
        public void OnlyLockedUserIdsAreListedForUnlocking()
        {
            using (SolutionSharedDb.Shipped())
            {
                // Only E002 is locked, so the locked-only query below must return exactly that id.
                new IntPassHandler(Credential).Lock(new IntPassEntity { EmpNo = "E002", LockDateTime = System.DateTime.Now });

                // With an inner join, a locked id without a matching employee row would be dropped
                // rather than listed with an empty EMP_NAME.
                var dt = new IntPassHandler(Credential).Get(new IntPassParam
                {
                    Field = IntPassParam.Fields.IntPassEmpName,
                    Query = { IsLocked = true },
                    OrderBy = IntPassParam.OrderBys.IntPassEmpNameAsc,
                    JoinType = IntPassParam.JoinTypes.Inner,
                    Emp = new EmpItem { TerminationDate = System.DateTime.Now }
                });

                Assert.Equal(1, dt.Rows.Count);
                Assert.Equal("E002", dt.Rows[0]["ID"].ToString().Trim());
                Assert.Equal("Demo Supervisor", dt.Rows[0]["EMP_NAME"].ToString().Trim());
            }
        }

        /// <summary>LogReport's grid with one report run per row, as its markup holds it; the arguments' messages are kept.</summary>
        class ReportLog : BaseLogReport
        {
            /// <summary>
            /// Gives each grid row the hidden fields, buttons and label under the IDs that the base
            /// class's binding looks them up by.
            /// </summary>
            class Cells : ITemplate
            {
                public void InstantiateIn(Control cell)
                {
                    cell.Controls.Add(new HiddenField { ID = "hidArgument" });
                    cell.Controls.Add(new LinkButton { ID = "ibtnArgument", Visible = false });
                    cell.Controls.Add(new LinkButton { ID = "ibtnFile" });
                    cell.Controls.Add(new HiddenField { ID = "hidStatus" });
                    cell.Controls.Add(new Label { ID = "lblDuration" });
                }
            }

            /// <summary>
            /// Every message passed to GetErrorLink is recorded in call order, so the test can
            /// compare the built argument text directly.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            /// <summary>
            /// Records the message and returns an empty string as the link.
            /// </summary>
            public override string GetErrorLink(string message) { Messages.Add(message); return ""; }

            public void Show(params string[] arguments)
            {
                // The grid is built in code. Binding one item per argument creates exactly as many
                // rows as there are arguments before the hidden fields are filled.
                gvReportLog = new BaseCustomGridView { AutoGenerateColumns = false };
                gvReportLog.Columns.Add(new TemplateField { ItemTemplate = new Cells() });
                gvReportLog.DataSource = arguments.Select(a => new { Value = a }).ToList();
                gvReportLog.DataBind();
                // Rows and their controls exist only after DataBind. Row i gets argument i because
                // the data source keeps the argument order.
                for (var i = 0; i < arguments.Length; i++) ((HiddenField)gvReportLog.Rows[i].FindControl("hidArgument")).Value = arguments[i];
                // BindGridView reads the hidden values back. As the test shows, an empty argument
                // adds no message.
                BindGridView();
            }
        }

        [Fact]
        public void ADownloadLinkOpensItsFileOnlyWhenEncrypted()
        {
            // A random folder under the temp path keeps runs apart. The Claim/Upload/DEMO layout
            // matches the m and c values in the queries below.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), file = Path.Combine(root, "receipt.txt");
            Directory.CreateDirectory(Path.Combine(root, "Claim", "Upload", "DEMO"));
            File.WriteAllText(file, "receipt one");
            // Packs the text file into r1.zip with "pw", the p value that the queries pass back.
            AttachUtil.Upload(file, Path.Combine(root, "Claim", "Upload", "DEMO", "r1.zip"), "pw");
            // Sets the hosting values only when they are absent, so values that are already set
            // are left alone.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            // Runs BaseDownload's load handler for one query string and returns whatever it wrote
            // to the response body.
            string Open(string query)
            {
                var output = new StringWriter();
                var context = new HttpContext(new Host(root, query, output));
                var page = new BaseDownload();
                // Page keeps the context, request and response in private fields. Each object goes
                // into the first field whose declared type equals its runtime type, so the page
                // sees this request without the normal pipeline.
                foreach (object part in new object[] { context, context.Request, context.Response })
                    typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
                // HttpContext.Current is set only around Page_Load and cleared in finally, so a
                // throwing handler cannot leave this fake request current for later code.
                HttpContext.Current = context;
                try { typeof(BaseDownload).GetMethod("Page_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty }); }
                finally { HttpContext.Current = null; }
                // Flush pushes the buffered body into the StringWriter; without it the returned
                // text would still be empty.
                context.Response.Flush();
                return output.ToString();
            }
            // The same parameters open the file only when AES-encrypted. In plain form, the body
            // stays empty.
            Assert.Equal("receipt one", Open(EncryptUtil.AesEncrypt("file=r1.zip&p=pw&m=Claim&c=DEMO")));
            Assert.Equal("", Open("file=r1.zip&p=pw&m=Claim&c=DEMO"));
        }

        /// <summary>
        /// A minimal worker request: application path /Solution, physical root the temp folder,
        /// page Download.aspx.
        /// </summary>
        class Host : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string root;
            public Host(string root, string query, TextWriter output) : base("/Solution", root, "Download.aspx", query, output) { this.root = root; }
            /// <summary>
            /// Resolves paths under the temp root: for example, "/Claim/Upload" becomes
            /// root/Claim/Upload, so the page finds r1.zip there.
            /// </summary>
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('/'));
        }

        [Fact]
        public void AReportRunsListArgumentsAreShownWithAllTheirValues()
        {
            var log = new ReportLog();
            // Repeated elements are joined with commas under one bold heading per list, and
            // ReportName is not listed. The empty second argument adds no message.
            log.Show("<BaseReportParam><ReportName>OtSummary</ReportName><Codes><Code>A1</Code><Code>B2</Code></Codes>" +
                     "<Selected><EmpNo>E001</EmpNo><EmpNo>E002</EmpNo></Selected></BaseReportParam>", "");
            Assert.Equal(new[] { "<b>Codes</b> : A1,B2 <br /><b>Selected</b> : E001,E002 <br />" }, log.Messages);
        }
    }
}
