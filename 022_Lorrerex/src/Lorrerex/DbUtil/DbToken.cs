namespace Lorrerex.DbUtil
{
    /// <summary>
    /// What DbConnect.OpenConnection opens: DbSource 1 SQL Server, 2 OLE DB, 3 Advantage; Database is
    /// the catalogue (SQL Server) or the data dictionary path (Advantage); User and Id the login;
    /// Server the SQL Server host or the Advantage server mode.
    /// </summary>
    public class DbToken
    {
        public int DbSource { get; set; }
        // Empty, not null, until set: the sign-in fills only the parts still equal to String.Empty.
        public string Database { get; set; } = "";
        public string User { get; set; } = "";
        public string Id { get; set; } = "";
        public string Server { get; set; } = "";
        public string ParamSyntax { get; set; }
        public string PromptDebugInfo { get; set; }
        public string DebugFilePath { get; set; }

        /// <summary>
        /// Fills this token for one company: SQL Server (serverTypeId 1) on the server dbPath with
        /// the company as catalogue; otherwise the company's dictionary under the root dbPath, in
        /// the server mode commType.
        /// </summary>
        public DbToken GetDbToken(string dbPath, string company, int serverTypeId, string commType)
        {
            DbSource = serverTypeId;
            Server = serverTypeId == DBSource.MSSQL ? dbPath : commType;
            Database = serverTypeId == DBSource.MSSQL ? company : dbPath + @"\Company\" + company + @"\" + company + ".ADD";
            User = "DB_USER_PLACEHOLDER";
            Id = "DB_PASSWORD_PLACEHOLDER";
            return this;
        }
    }

    /// <summary>
    /// The settings DbAppContext opens its connection from.
    /// </summary>
    public class DbAppSettings
    {
        public string dbPath { get; set; }
        public string company { get; set; }
        public int ServerTypeId { get; set; }
        public string CommType { get; set; }
        // The filing run's user, year, submission, registration number and return type (read by
        // part 038's IrasTotalDAL).
        public string userID { get; set; }
        public string Year { get; set; }
        public string SUBMISSIONID { get; set; }
        public string RCBNO { get; set; }
        public string IR8ATYPE { get; set; }
    }
}
