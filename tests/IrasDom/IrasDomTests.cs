/*
 * Builds a temporary database from host/IrasAds.sql through DbConnect, starts the IrasApex stub as
 * a child dotnet process on a free loopback port, and runs the payroll filing path against both.
 * The APEX_URL setup row is repointed at the stub, so Build sends to the local process. Each test
 * makes an IrasApiManager over an IrasRepositoryService that shares the fixture's connection and
 * calls Build. It then checks IRASAPI and related tables with scalar queries. xUnit makes a new
 * instance per test, so each test gets its own database file and stub process, and Dispose removes
 * both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Services;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.IRASAPI;
using Lorrerex.IRASAPI.Items;
using Xunit;

namespace Lorrerex.Tests.IrasDom
{
    /// <summary>
    /// The filing of 027 and the older client of 038 on the payroll's own data layer (DbConnect on the
    /// Advantage stand-in, host/IrasAds.sql), sent to the tax authority's API stand-in (stubs/IrasApex).
    /// </summary>
    public sealed class IrasDomTests : IDisposable
    {
        /// <summary>
        /// Static, so it is computed once and every instance's stub and setup row use the same
        /// address.
        /// </summary>
        static readonly string Url = FreeUrl();
        readonly string file = Path.GetTempFileName();
        readonly Process apex;
        readonly DbConnect db = new DbConnect();

        public IrasDomTests()
        {
            // Walks up from the test assembly's folder to the directory that holds
            // host/IrasAds.sql. The stub is later started from that directory.
            string root = Path.GetDirectoryName(typeof(IrasDomTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "host", "IrasAds.sql"))) root = Path.GetDirectoryName(root);
            // Opens the temporary file as the database; on failure the test fails with DbConnect's
            // error message.
            Assert.True(db.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), db.ErrMsg);
            // The schema script and the URL update run as one batch, so the APEX_URL row already
            // exists when it is pointed at the stub's IR8A endpoint.
            Assert.True(db.ExecuteNonQuery(File.ReadAllText(Path.Combine(root, "host", "IrasAds.sql"))
                + $"UPDATE IRASAPI_SETUP SET PARAMETER = '{Url}/Employment/IR8A' WHERE CODE = 'APEX_URL';"), db.ErrMsg);
            // Runs from the repository root, which the relative DLL path needs, with output
            // redirected and the polling file watcher switched on through the environment.
            apex = Process.Start(new ProcessStartInfo("dotnet", $"stubs/IrasApex/bin/Debug/IrasApex.dll --urls {Url}")
            { WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true, EnvironmentVariables = { ["DOTNET_USE_POLLING_FILE_WATCHER"] = "true" } });
            // Polls the stub's signin page up to 100 times, 100 ms apart (about ten seconds). A
            // WebException with no response means nothing is listening yet, so the loop sleeps and
            // retries. Any HTTP answer, even an error status, shows the server is up and ends the
            // loop.
            for (int i = 0; i < 100; i++)
            {
                try { new WebClient().DownloadString(Url + "/signin?state=x&callback_url=" + Url); } catch (WebException e) when (e.Response == null) { Thread.Sleep(100); continue; } catch (WebException) { }
                break;
            }
        }

        /// <summary>
        /// The stub is killed first, then the connection is closed, and only then is the temp file
        /// deleted.
        /// </summary>
        public void Dispose() { apex.Kill(); db.CloseConnection(); File.Delete(file); }

        static string FreeUrl()
        {
            // Port 0 makes the OS pick an unused port, which is read back and released before the
            // stub binds it.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// These filing parameters are the same in every test except initializeData: the first test
        /// passes false and the others pass true.
        /// </summary>
        IrasSubmissionInfo Info(bool initializeData) => new IrasSubmissionInfo
        {
            submissionType = "O", incomeYear = 2024, employerTaxRefNumber = "200012345A", iR8AType = "C", uID = "ADMIN",
            token = "corppass-token", initializeData = initializeData
        };

        /// <summary>
        /// The result arrives through the ref object. Convert.ToString turns a null result into "",
        /// so a missing row compares as an empty string instead of throwing.
        /// </summary>
        string Scalar(string sql) { object o = null; db.ExecuteScalar(sql, false, ref o); return Convert.ToString(o); }

        [Fact]
        public void Filing_is_built_sent_and_written_back()
        {
            // Both returned records must come back with status Y, and IRASAPI must hold two rows
            // with status code 20. The record IDs written back to APPD8B and IRDX8A must match the
            // IRASAPI rows of type S and C.
            var records = new IrasApiManager(new IrasRepositoryService(db)).Build(Info(false), null);

            Assert.Equal(new[] { "Y", "Y" }, records.Select(r => r.SubStatus.Trim()));
            Assert.Equal("2", Scalar("SELECT COUNT(*) FROM IRASAPI WHERE SUB_STATUS = 'Y' AND IRAS_STATUSCODE = '20'"));
            Assert.Equal(Scalar("SELECT RECORDID FROM IRASAPI WHERE IR8ATYPE = 'S'"), Scalar("SELECT RECORDID FROM APPD8B WHERE EMP_NO = 'E002'"));
            Assert.Equal(Scalar("SELECT RECORDID FROM IRASAPI WHERE IR8ATYPE = 'C'"), Scalar("SELECT RECORDID FROM IRDX8A WHERE EMPCODE = 'E001'"));
        }

        [Fact]
        public void Older_client_sends_a_stored_batch_and_records_the_answer()
        {
            new IrasApiManager(new IrasRepositoryService(db)).Build(Info(true), null);
            var item = new IrasApiItem
            {
                ApiProvider = "APEX", ApiUrl = Url + "/Employment/IR8A", APEX_API_ID = "demo-api-key", access_token = "corppass-token",
                USERID = "ADMIN", YEAR = "2024", DOCUMENT_IND = "O", BATCH = 1, COMPANY_CODE = "", SUB_STATUS = "Y"
            };

            // Only batch 1's stored document goes through the older IRASApiProvider client.
            // Afterwards batch 1 reads Y|200, and batch 2, never sent, still reads U.
            Assert.True(new IRASApiProvider(db, null).callWebAPI(Scalar("SELECT DOCUMENTDATA FROM IRASAPI WHERE BATCH = '1'"), item));
            Assert.Equal("Y|200", Scalar("SELECT SUB_STATUS || '|' || IRAS_STATUSCODE FROM IRASAPI WHERE BATCH = '1'"));
            Assert.Equal("U", Scalar("SELECT SUB_STATUS FROM IRASAPI WHERE BATCH = '2'"));
        }

        [Fact]
        public void Submission_batches_are_listed_twice_on_one_data_layer()
        {
            new IrasApiManager(new IrasRepositoryService(db)).Build(Info(true), null);
            // The same DAL instance is asked twice; the second listing must not throw.
            var dal = new Lorrerex.IRASAPI.DAL.IrasTotalDAL(new DbAppSettings { userID = "ADMIN", Year = "2024", RCBNO = "200012345A" }, db);

            Assert.Equal(2, dal.GetIR8ASubmissionBatches().Rows.Count);
            Assert.Null(Record.Exception(() => dal.GetIR8ASubmissionBatches()));
        }

        [Fact]
        public void Companies_are_listed_by_the_employers_registration_number()
        {
            var companies = new Lorrerex.Enterprise.payroll.IRAS.Domain.Repository.CompanyRepository(db)
                .GetsAsync(new Ir8aParameter { RegistrationNumber = "200012345A", IrasYear = 2024 });

            Assert.Equal(new[] { "C1" }, companies.Select(c => c.CompanyCode.Trim()));
        }

        [Fact]
        public void An_added_submission_gets_its_own_record_id_when_another_user_adds_one_at_the_same_time()
        {
            // The other user's submission lands just after this one's insert.
            Assert.True(db.ExecuteNonQuery("CREATE TEMP TRIGGER OTHER_USER AFTER INSERT ON IRASAPI WHEN NEW.USERID = 'ADMIN' "
                + "BEGIN INSERT INTO IRASAPI (USERID, YEAR, BATCH) VALUES ('HR2', '2024', '1'); END;"), db.ErrMsg);
            // The temp trigger adds an HR2 row right after the ADMIN insert. AddAsync must return
            // the ID of ADMIN's own row, not the one the trigger adds.
            int id = new Lorrerex.Enterprise.payroll.IRAS.Domain.Repository.IRASAPIRepository(db)
                .AddAsync(new Lorrerex.Enterprise.Payroll.IRAS.Entities.Model.IRASApi { UserId = "ADMIN", Year = "2024", Batch = "1", SubmissionType = "O" });

            Assert.Equal("ADMIN", Scalar("SELECT USERID FROM IRASAPI WHERE RECORDID = " + id).Trim());
        }

        [Fact]
        public void Ex_gratia_and_compensation_are_filed_in_their_own_fields()
        {
            // GRATUITY2 and GRATUITY4 on E001's IR8AR row must appear in the built JSON as the ex
            // gratia field and the compensation field.
            Assert.True(db.ExecuteNonQuery("UPDATE IR8AR SET GRATUITY2 = 300, GRATUITY4 = 400 WHERE EMPCODE = 'E001';"), db.ErrMsg);
            new IrasApiManager(new IrasRepositoryService(db)).Build(Info(true), null);
            string document = Scalar("SELECT DOCUMENTDATA FROM IRASAPI WHERE BATCH = '1'");

            Assert.Contains("\"gratuityNoticePayExGratiaPayment\": 300", document);   // ex gratia
            Assert.Contains("\"compensationForLossOfOffice\": 400", document);
        }

        [Fact]
        public void Bonus_is_filed_with_the_profiles_declared_date()
        {
            new IrasApiManager(new IrasRepositoryService(db)).Build(Info(true), null);

            // No data is changed first, so the bonus date must come from what the setup script
            // seeds.
            Assert.Contains("\"nonContractualBonusPaidDate\": \"2024-03-15\"", Scalar("SELECT DOCUMENTDATA FROM IRASAPI WHERE BATCH = '1'"));
        }

        [Fact]
        public void Director_approval_date_is_not_filed_without_director_fees()
        {
            // E001 gets an approval date but no director fees, so that date must not appear
            // anywhere in the stored document.
            Assert.True(db.ExecuteNonQuery("UPDATE IRDX8A SET DIRECTOR_APPROVAL = '2024-04-01' WHERE EMPCODE = 'E001';"), db.ErrMsg);
            new IrasApiManager(new IrasRepositoryService(db)).Build(Info(true), null);

            Assert.DoesNotContain("2024-04-01", Scalar("SELECT DOCUMENTDATA FROM IRASAPI WHERE BATCH = '1'"));
        }
    }
}
