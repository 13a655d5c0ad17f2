/*
 * Tests drive the data layer against a temporary file: DbConnect with prefixed named parameters,
 * transactions and error text; DbAdapter building a SqlClient adapter for the Azure source; and
 * the IDbHelper from DbHelperFactory for inserts, reads, paging and transactions. Open and Helper
 * each create an EMPLOYEE table before returning, so every test starts from an empty table in its
 * own file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Lorrerex.Data.Helpers;
using DbConnToken = Lorrerex.Data.Helpers.DbConnToken;
using DbSourceType = Lorrerex.Data.Helpers.DbSourceType;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests.Data
{
    /// <summary>
    /// The data layer on the Advantage source (3), over a SQLite file each test makes.
    /// </summary>
    public class DataLayerTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file at once, and xUnit builds a new instance for
        /// each test, so no two tests share a database file.
        /// </summary>
        readonly string file = Path.GetTempFileName();

        public void Dispose() { File.Delete(file); }

        /// <summary>
        /// The asserts pass ErrMsg as their message, so a failed connect or CREATE shows the
        /// layer's own error text.
        /// </summary>
        DbConnect Open()
        {
            var dbConn = new DbConnect();
            Assert.True(dbConn.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), dbConn.ErrMsg);
            Assert.True(dbConn.ExecuteNonQuery("CREATE TABLE EMPLOYEE (EMP_NO CHAR(10), NAME CHAR(40))"), dbConn.ErrMsg);
            return dbConn;
        }

        [Fact]
        public void DbConnectInsertsReadsBackAndCounts()
        {
            DbConnect dbConn = Open();
            // The dictionary keys below carry this ":" prefix, matching the placeholders built
            // into the SQL.
            Assert.Equal(":", dbConn.ParamSyntax);
            string sql = "INSERT INTO EMPLOYEE (EMP_NO, NAME) VALUES (" + dbConn.ParamSyntax + "EMP_NO, " + dbConn.ParamSyntax + "NAME)";
            // The false argument is the transaction flag; the rollback test passes true and then
            // finds an open transaction in dbTrans.
            Assert.True(dbConn.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { ":EMP_NO", "E001" }, { ":NAME", "Tan" } }), dbConn.ErrMsg);
            Assert.True(dbConn.ExecuteNonQuery(sql, false, new Dictionary<string, object> { { ":EMP_NO", "E002" }, { ":NAME", "Lim" } }), dbConn.ErrMsg);

            // OpenTable fills dbDataSet under the name given here, which is how the row is read
            // back.
            Assert.True(dbConn.OpenTable("SELECT NAME FROM EMPLOYEE WHERE EMP_NO = :EMP_NO", "dtEmp", new Dictionary<string, object> { { ":EMP_NO", "E002" } }), dbConn.ErrMsg);
            Assert.Equal("Lim", dbConn.dbDataSet.Tables["dtEmp"].Rows[0]["NAME"]);
            int count = 0;
            // The scalar comes back through the ref int; the call's own result only reports
            // success.
            Assert.True(dbConn.ExecuteScalar("SELECT COUNT(*) FROM EMPLOYEE", false, ref count), dbConn.ErrMsg);
            Assert.Equal(2, count);
            dbConn.CloseConnection();
        }

        [Fact]
        public void DbConnectRollsBackAndReportsABadStatement()
        {
            DbConnect dbConn = Open();
            Assert.True(dbConn.ExecuteNonQuery("INSERT INTO EMPLOYEE (EMP_NO) VALUES (:EMP_NO)", true, new Dictionary<string, object> { { ":EMP_NO", "E009" } }), dbConn.ErrMsg);
            // Rolling back through the exposed dbTrans undoes the insert made with the flag set to
            // true, and the field is then cleared by hand.
            dbConn.dbTrans.Rollback();
            dbConn.dbTrans = null;
            // Starting from -1 shows that the scalar call really wrote 0 rather than leaving the
            // value untouched.
            int count = -1;
            dbConn.ExecuteScalar("SELECT COUNT(*) FROM EMPLOYEE", false, ref count);
            Assert.Equal(0, count);

            // A failing statement yields false instead of throwing, and ErrMsg names the missing
            // table.
            Assert.False(dbConn.ExecuteNonQuery("UPDATE NO_SUCH_TABLE SET X = 1", false));
            Assert.Contains("NO_SUCH_TABLE", dbConn.ErrMsg);
            dbConn.CloseConnection();
        }

        [Fact]
        public void DbAdapterSetsUpTheAzureSourceAsASqlServerAdapter()
        {
            IDbDataAdapter ad = null;
            IDbConnection con = new System.Data.SqlClient.SqlConnection();
            IDbCommand cmdInsert = null, cmdUpdate = null, cmdDelete = null;

            // SetAdapter fills the adapter and command slots through their refs; on failure the
            // static errMsg explains why.
            Assert.True(DbAdapter.SetAdapter(ref ad, ref con, DBSource.Azure, ref cmdInsert, ref cmdUpdate, ref cmdDelete), DbAdapter.errMsg);
            Assert.IsType<System.Data.SqlClient.SqlDataAdapter>(ad);
            // The adapter's insert command is bound to the very connection that was passed in.
            Assert.Same(con, ad.InsertCommand.Connection);
        }

        IDbHelper Helper()
        {
            IDbHelper helper = DbHelperFactory.Instance(new DbConnToken("TEST") { DbSource = (int)DbSourceType.Advantage, Database = file, Server = "LOCAL" });
            helper.ExecuteNonQuery("CREATE TABLE EMPLOYEE (ID INTEGER, NAME CHAR(40))");
            return helper;
        }

        [Fact]
        public void AdsHelperFromTheFactoryRoundTrips()
        {
            IDbHelper helper = Helper();
            // The helper's ExecuteNonQuery returns the affected row count, 1 for a single insert.
            Assert.Equal(1, helper.ExecuteNonQuery("INSERT INTO EMPLOYEE (ID, NAME) VALUES (:ID, :NAME)", new Dictionary<string, object> { { ":ID", 7 }, { ":NAME", "Tan" } }));
            // With a null table name OpenTable still returns the DataTable directly.
            Assert.Equal("Tan", helper.OpenTable("SELECT NAME FROM EMPLOYEE WHERE ID = :ID", null, new Dictionary<string, object> { { ":ID", 7 } }).Rows[0]["NAME"]);
            Assert.Equal(1, Convert.ToInt32(helper.ExecuteScalar("SELECT COUNT(*) FROM EMPLOYEE")));
        }

        [Fact]
        public void PagedReadReturnsTheRowsOfItsPage()
        {
            IDbHelper helper = Helper();
            for (int i = 1; i <= 6; i++) helper.ExecuteNonQuery("INSERT INTO EMPLOYEE (ID) VALUES (:ID)", new Dictionary<string, object> { { ":ID", i } });
            var token = new DbConnToken("TEST") { DbSource = (int)DbSourceType.Advantage };
            // The fragment from GetSqlFetchRow(2, 3) goes right after SELECT; over IDs 1 to 6 in
            // order it must yield two rows, starting at the third, so IDs 3 and 4.
            DataTable page = helper.OpenTable("SELECT " + token.GetSqlFetchRow(2, 3) + " ID FROM EMPLOYEE ORDER BY ID");
            Assert.Equal(new object[] { 3, 4 }, new object[] { Convert.ToInt32(page.Rows[0]["ID"]), Convert.ToInt32(page.Rows[1]["ID"]) });
            Assert.Equal(2, page.Rows.Count);
        }

        [Fact]
        public void AdsHelperBeginsANewTransactionAfterACommit()
        {
            IDbHelper helper = Helper();
            // The connection is opened explicitly so that both transactions run on one open
            // connection.
            helper.OpenConnection();
            helper.ExecuteNonQuery(helper.BeginTransaction(), CommandType.Text, "INSERT INTO EMPLOYEE (ID) VALUES (1)");
            helper.CommitTransaction();
            helper.ExecuteNonQuery(helper.BeginTransaction(), CommandType.Text, "INSERT INTO EMPLOYEE (ID) VALUES (2)");
            helper.RollbackTransaction();
            helper.CloseConnection();
            // A count of 1 means the committed row stayed and the rolled-back one is gone, so the
            // second BeginTransaction started a new transaction after the commit.
            Assert.Equal(1, Convert.ToInt32(helper.ExecuteScalar("SELECT COUNT(*) FROM EMPLOYEE")));
        }
    }
}
