/*
 * Runs whole filings end to end. A separate process serves the tax authority's API, and AisApi2
 * runs in memory against a SQLite folder that each test instance builds from host/Iras.sql. Each
 * test logs in, posts to the IRASApiPayLoad route, and then checks both the returned records and
 * the database rows. A call with initializeData true builds and stores batches unsent. A call with
 * it false sends them and writes the answers back to IRASAPI and to the payroll rows.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Lorrerex.Tests.Iras
{
    /// <summary>
    /// The tax authority's API stand-in (stubs/IrasApex), started once on this machine.
    /// </summary>
    public sealed class ApexStandIn : IDisposable
    {
        /// <summary>
        /// Both values are worked out once per run. Url must be known before the process is
        /// launched and before each test writes it into its database.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string Url = FreeUrl();
        readonly Process _process;

        /// <summary>
        /// Binding to port 0 makes the OS pick a free loopback port, which is released again so the
        /// launched process can take it.
        /// </summary>
        static string FreeUrl()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// Walks up from the test output folder until host/Iras.sql is found, and takes that folder
        /// as the root that the process's relative dll path is resolved from.
        /// </summary>
        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "host", "Iras.sql"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public ApexStandIn()
        {
            // The service is launched from its built Debug output, so it must be compiled before
            // these tests run.
            _process = Process.Start(new ProcessStartInfo("dotnet", $"stubs/IrasApex/bin/Debug/IrasApex.dll --urls {Url}")
            { WorkingDirectory = Root, RedirectStandardOutput = true, Environment = { ["DOTNET_USE_POLLING_FILE_WATCHER"] = "true" } });
            using var http = new HttpClient();
            // Tries the root URL up to 100 times, 100 ms apart, which is about ten seconds. Any
            // HTTP answer, even an error status, counts as ready, because only a failed connection
            // surfaces as AggregateException. After the last try the constructor returns without
            // error.
            for (int i = 0; i < 100; i++)
            {
                try { http.GetAsync(Url + "/").Wait(); return; } catch (AggregateException) { Thread.Sleep(100); }
            }
        }

        /// <summary>
        /// xUnit disposes the fixture after the class's tests, which kills the process.
        /// </summary>
        public void Dispose() { _process.Kill(); _process.Dispose(); }
    }

    /// <summary>
    /// AisApi2 as Program joins it: the filing goes through IrasApi2Controller, the context factory and the
    /// SQLite replacement made from host/Iras.sql (two employees of company C1), and is sent to the stand-in.
    /// </summary>
    public class IrasFilingTests : IClassFixture<ApexStandIn>, IClassFixture<WebApplicationFactory<Program>>
    {
        readonly HttpClient _client;
        readonly string _db;

        /// <summary>
        /// Each test instance gets a new temp folder and database, so tests never see each other's
        /// submissions, while the API process and the host are shared. The setup script runs first,
        /// and then its APEX_URL row is pointed at this run's port.
        /// </summary>
        public IrasFilingTests(ApexStandIn apex, WebApplicationFactory<Program> factory)
        {
            var folder = Directory.CreateTempSubdirectory("iras").FullName;
            _db = Path.Combine(folder, "IRAS.db");
            Sql(File.ReadAllText(Path.Combine(ApexStandIn.Root, "host", "Iras.sql")) +
                $"UPDATE IRASAPI_SETUP SET Parameter = '{ApexStandIn.Url}/Employment/IR8A' WHERE Code = 'APEX_URL';");
            // WithWebHostBuilder makes a derived host whose SqliteFolder setting is this folder.
            // The dbInstance name in each request, IRAS, is expected to map to IRAS.db inside it.
            _client = factory.WithWebHostBuilder(b => b.UseSetting("ApiSettings:SqliteFolder", folder)).CreateClient();
            // Blocks on .Result because a constructor cannot await. The bearer token obtained here
            // goes out with every later request from this client.
            var login = _client.PostAsJsonAsync("/api/Auth/loginX", new { username = "admin", password = "password" }).Result;
            var token = login.Content.ReadFromJsonAsync<Dictionary<string, string>>().Result["token"];
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        string Sql(string sql)
        {
            // Pooling is off, so no connection stays open once the call returns.
            using var connection = new SqliteConnection($"Data Source={_db};Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            // Returns the first column of the first row as text, or null when there is none. The
            // same helper runs the setup script and reads counts.
            return command.ExecuteScalar()?.ToString();
        }

        /// <summary>
        /// The fixed fields match the rows in host/Iras.sql: employer reference, submission type O,
        /// revision 0 and IR8A type C. The token field is separate from the login token in the
        /// Authorization header.
        /// </summary>
        Task<HttpResponseMessage> Submit(bool initializeData, string token = "corppass-token", bool validateOnly = false) =>
            _client.PostAsJsonAsync("/api/IrasApi2/IRASApiPayLoad", new
            {
                tenantId = "DEMO", dbInstance = "IRAS", validateOnly, bypassWarning = false, submissionType = "O", incomeYear = 2024,
                employerTaxRefNumber = "200012345A", revision = 0, iR8AType = "C", uID = "ADMIN", token, initializeData, companyCode = ""
            });

        /// <summary>
        /// Ordering by recordId gives a stable order, with the IR8A batch before the share-option
        /// batch, as the tests' indexes assume.
        /// </summary>
        static async Task<JsonElement[]> Records(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return (await response.Content.ReadFromJsonAsync<JsonElement[]>()).OrderBy(r => r.GetProperty("recordId").GetInt32()).ToArray();
        }

        [Fact]
        public async Task Ir8a_and_share_option_batches_are_built_from_the_payroll_records()
        {
            var records = await Records(await Submit(initializeData: true));

            Assert.Equal(new[] { "C", "S" }, records.Select(r => r.GetProperty("ir8aType").GetString()));
            var ir8a = JsonDocument.Parse(records[0].GetProperty("documentData").GetString()).RootElement;
            var info = ir8a.GetProperty("orgAndSubmissionInfo");
            // The IR8A batch covers both employees, one with an Appendix 8A and one with an
            // Appendix 8B. Only the 8B employee appears in the share-option batch.
            Assert.Equal(2, info.GetProperty("totalNumberIR8A").GetInt32());
            Assert.Equal(1, info.GetProperty("totalNumberOfApp8A").GetInt32());
            Assert.Equal(1, info.GetProperty("totalNumberOfApp8B").GetInt32());
            var employees = ir8a.GetProperty("employeePersonalParticulars").EnumerateArray();
            Assert.Equal(new[] { "S1234567D", "S7654321F" }, employees.Select(e => e.GetProperty("idNumber").GetString()));
            var shareOption = JsonDocument.Parse(records[1].GetProperty("documentData").GetString()).RootElement;
            Assert.Equal("S7654321F", Assert.Single(shareOption.GetProperty("employeePersonalParticulars").EnumerateArray()).GetProperty("idNumber").GetString());
            // Building stores both batches with status U and sends nothing.
            Assert.Equal("2", Sql("SELECT count(*) FROM IRASAPI WHERE SUB_STATUS = 'U'"));
        }

        [Fact]
        public async Task Accepted_filing_is_written_back_and_stamps_the_payroll_records()
        {
            await Submit(initializeData: true);
            var records = await Records(await Submit(initializeData: false));

            // Code 20 from the API process means accepted. Each accepted batch's recordId is
            // stamped on its source row, IRDX8A for the IR8A employee and APPD8B for the
            // share-option employee, and one log row is written per batch.
            Assert.All(records, r => Assert.Equal("20", r.GetProperty("irasStatusCode").GetString()));
            Assert.Equal("2", Sql("SELECT count(*) FROM IRASAPI WHERE SUB_STATUS = 'Y'"));
            Assert.Equal(records[0].GetProperty("recordId").GetInt32().ToString(), Sql("SELECT RECORDID FROM IRDX8A WHERE EMPCODE = 'E001'"));
            Assert.Equal(records[1].GetProperty("recordId").GetInt32().ToString(), Sql("SELECT RECORDID FROM APPD8B WHERE EMP_NO = 'E002'"));
            Assert.Equal("2", Sql("SELECT count(*) FROM IRASAPI_LOG"));
            // The stamped rows now carry a RECORDID, so a rebuild selects nobody and returns an
            // empty array with status 200.
            var again = await Submit(initializeData: true);                      // nobody is left to file
            Assert.Empty(await Records(again));
        }

        [Fact]
        public async Task Share_option_left_to_file_is_built_when_every_ir8a_was_accepted()
        {
            await Submit(initializeData: true);
            await Submit(initializeData: false);
            // Clearing the APPD8B stamps leaves only the share-option employee unfiled while every
            // IR8A row stays stamped, so the rebuild must still produce the S batch on its own.
            Sql("UPDATE APPD8B SET RECORDID = NULL");
            var records = await Records(await Submit(initializeData: true));

            Assert.Equal("S", Assert.Single(records).GetProperty("ir8aType").GetString());
        }

        [Fact]
        public async Task Ir8a_with_validation_errors_is_refused_and_nothing_is_saved()
        {
            // Payroll CPF of 1000 against the 1200 on file causes the checksum error seen in
            // Ir8aRulesTests. It must reject the whole request with 400 before any IRASAPI row is
            // written.
            Sql("UPDATE P_HTRX SET AMT_EE = -1000 WHERE EMPCODE = 'E001'");
            var response = await Submit(initializeData: true);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal("0", Sql("SELECT count(*) FROM IRASAPI"));
        }

        [Fact]
        public async Task Validate_only_run_is_marked_validated_and_stamps_nothing()
        {
            // A validate-only run answers with code 10 and marks the rows V, but it must not stamp
            // RECORDID on the source rows.
            var records = await Records(await Submit(initializeData: false, validateOnly: true));

            Assert.All(records, r => Assert.Equal("10", r.GetProperty("irasStatusCode").GetString()));
            Assert.Equal("2", Sql("SELECT count(*) FROM IRASAPI WHERE SUB_STATUS = 'V'"));
            Assert.Equal("", Sql("SELECT ifnull(RECORDID, '') FROM IRDX8A WHERE EMPCODE = 'E001'"));
        }

        [Fact]
        public async Task Connection_check_fails_for_a_database_that_does_not_exist_and_creates_none()
        {
            // The known instance answers 200. An unknown one must answer 400, and checking it must
            // not leave behind an empty NOSUCHDB.db file.
            Assert.Equal(HttpStatusCode.OK, (await _client.GetAsync("/api/IrasApi2/CheckConnection?tenantId=DEMO&dbInstance=IRAS")).StatusCode);
            var missing = await _client.GetAsync("/api/IrasApi2/CheckConnection?tenantId=DEMO&dbInstance=NOSUCHDB");

            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(_db), "NOSUCHDB.db")));
        }

        [Fact]
        public async Task Filing_refused_by_the_authority_is_marked_failed_with_its_reason()
        {
            await Submit(initializeData: true);
            // Editing the stored JSON so the declared count of 3 disagrees with the two employees
            // makes the API refuse the batch. The spacing in the search text must match how the
            // document was serialized, or replace changes nothing.
            Sql("UPDATE IRASAPI SET DOCUMENTDATA = replace(DOCUMENTDATA, '\"totalNumberIR8A\": 2', '\"totalNumberIR8A\": 3')");
            var records = await Records(await Submit(initializeData: false));

            // The refusal shows as code 30 with a message naming the field, and the IRASAPI row is
            // set to F.
            Assert.Equal("30", records[0].GetProperty("irasStatusCode").GetString());
            Assert.Contains("totalNumberIR8A", records[0].GetProperty("irasMessage").GetString());
            Assert.Equal("F", Sql($"SELECT SUB_STATUS FROM IRASAPI WHERE RECORDID = {records[0].GetProperty("recordId").GetInt32()}"));
        }
    }
}
