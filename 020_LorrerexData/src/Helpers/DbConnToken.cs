/*
 * Holds the connection settings for one company's database and supplies SQL fragments in the
 * dialect of the chosen backend. Both constructors call InitToken, which picks a connection type
 * from the ConnectionType app setting or a dynamic override. It then fills credentials from
 * defaults, explicit arguments or configured sources, and sets Server, Database and DbSource for
 * ADS, ADSOLEDB, SQL or AZURE. DbSource then drives the identity query, the parameter prefix and
 * the data-type, paging and IF-block helpers. App settings prefixed with the company name override
 * the shared ones.
 */
#region Using directives
using System.Configuration;
using Lorrerex.Data.Utils;
using Lorrerex.Misc;

#endregion

namespace Lorrerex.Data.Helpers
{
    public class DbConnToken
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string Company { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int DbSource { get; set; }
        public int DataPacket { get; set; }
        public string AuditFilePath { get; set; }
        public bool AuditOff { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// Timeout in seconds that AdsHelper copies into CommandTimeout; 900 seconds is 15 minutes.
        /// </summary>
        private int _timeOut = 900;

        public int TimeOut
        {
            get
            {
                return _timeOut;

            }
            set
            {
                _timeOut = value;
            }
        }

        /// <summary>
        /// ParamSyntax does not read these constants; it returns its own literals with the same
        /// values.
        /// </summary>
        public const string AdsParamSyntax = ":";
        public const string OledbParamSyntax = "@";
        public const string SqlParamSyntax = "@";
        /// <summary>
        /// Returns an empty string when DbSource matches none of the three cases.
        /// </summary>
        public string ReturnIdentitySql
        {
            get
            {
                switch (DbSource)
                {
                    case (int)DbSourceType.Mssql:
                        return "select SCOPE_IDENTITY();";
                    case (int)DbSourceType.Oledb:
                        return "select SCOPE_IDENTITY();";
                    case (int)DbSourceType.Advantage:
                        return "select LASTAUTOINC(STATEMENT) from system.iota;";
                }
                return string.Empty;
            }
        }

        public string ParamSyntax
        {
            get
            {
                switch (DbSource)
                {
                    case (int)DbSourceType.Mssql:
                        return "@";
                    case (int)DbSourceType.Oledb:
                        return "@";
                    case (int)DbSourceType.Advantage:
                        return ":";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only Mssql gets the native type name. Every other DbSource, Oledb included, gets the
        /// SQL_ form, and the varchar and integer helpers below follow the same rule.
        /// </summary>
        public string GetSqlDateDataType()
        {
            switch (DbSource)
            {
                case (int)DbSourceType.Mssql:
                    return "DATE";
            }
            return "SQL_DATE";
        }

        public string GetSqlVarcharDataType()
        {
            switch (DbSource)
            {
                case (int)DbSourceType.Mssql:
                    return "VARCHAR(MAX)";
            }
            return "SQL_VARCHAR";
        }

        public string GetSqlIntegerDataType()
        {
            switch (DbSource)
            {
                case (int)DbSourceType.Mssql:
                    return "INT";
            }
            return "SQL_INTEGER";
        }

        /// <summary>
        /// A null top or a top of 1 gives an empty string, and without startAt top 10 gives "top
        /// 10" for either backend. For Advantage, top 10 with startAt 21 gives "top 10 start at
        /// 21". For Mssql, startAt becomes zero-based, so 21 gives "offset 20 rows fetch next 10
        /// rows only", while 0 stays 0.
        /// </summary>
        public string GetSqlFetchRow(int? top, int? startAt)
        {
            if (!top.HasValue)
                return string.Empty;
            if (top.GetValueOrDefault() == 1)
                return string.Empty;
            var sql = string.Format("top {0}", top.Value);
            if (startAt.HasValue)
            {
                var value = startAt.Value;
                switch (DbSource)
                {
                    case (int)DbSourceType.Mssql:
                        if (value > 0)
                            value--;
                        sql = string.Format("offset {0} rows fetch next {1} rows only", value, top);
                        break;

                    default:
                        sql = string.Format("{0} start at {1}", sql, value);
                        break;
                }
            }
            return sql;
        }

        /// <summary>
        /// Mssql opens a BEGIN block and other backends use IF ... THEN. Close either form with
        /// PrepareEndCondition, which returns the same text for every backend.
        /// </summary>
        public string PrepareIfCondition(string condition)
        {
            switch (DbSource)
            {
                case (int)DbSourceType.Mssql:
                    return "IF (" + condition + ")  \n BEGIN \n ";

                default:
                    return "IF (" + condition + ") THEN \n ";
            }
        }

        public string PrepareEndCondition()
        {
            switch (DbSource)
            {
                case (int)DbSourceType.Mssql:
                    return " END; ";
                default:
                    return " END; ";
            }
        }


        /// <summary>
        /// All the work is done in InitToken, which is public and can be called again to reload the
        /// token.
        /// </summary>
        public DbConnToken(string company, string language = null, bool auditOff = false,
            bool isRoot = false, string user = null, string password = null)
        {
            InitToken(company, language, auditOff, isRoot, user, password);
        }

        public DbConnToken(string company, string language, bool auditOff,
            bool isRoot, string user, string password, bool dynamicDb, string dynamicDbType)
        {
            InitToken(company, language, auditOff, isRoot, user, password, dynamicDb, dynamicDbType);
        }

        public void InitToken(string company, string language = null, bool auditOff = false,
            bool isRoot = false, string user = null, string password = null, bool dynamicDb = false, string dynamicDbType = null)
        {
            // The ConnectionType app setting picks the backend unless dynamicDb is true and
            // dynamicDbType is non-empty.
            var connectionType = ConfigurationManager.AppSettings["ConnectionType"];
            if (dynamicDb && !string.IsNullOrEmpty(dynamicDbType))
                connectionType = dynamicDbType;

            // The GetUser and GetP defaults for the type come first. In order of precedence they
            // are replaced by explicit user and password when both are non-empty, then for SQL by
            // the access file when DBUserFilePath and DBUser exist, then by SqlUser and
            // SqlPassword.
            var auth = new[] { GetUser(connectionType), GetP(connectionType) };
            AuditOff = auditOff;
            Company = company;
            Language = language;
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
            {
                auth[0] = user;
                auth[1] = password;
            }
            else if (connectionType == "SQL" && ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                var path = ConfigurationManager.AppSettings["DBUserFilePath"];
                // A company-specific key overrides the shared one. For company C01 it is
                // C01-DBUserFilePath, and DBUser works the same way.
                if (ConfigurationManager.AppSettings[company + "-DBUserFilePath"] != null)
                    path = ConfigurationManager.AppSettings[company + "-DBUserFilePath"];
                var loginUser = ConfigurationManager.AppSettings["DBUser"];
                if (ConfigurationManager.AppSettings[company + "-DBUser"] != null)
                    loginUser = ConfigurationManager.AppSettings[company + "-DBUser"];
                // Replaces the whole array with the pair from AccessUtil, whose first element is
                // loginUser. There is no catch here, so a missing user or an unreadable file
                // surfaces as an exception from the constructor.
                auth = new AccessUtil().GetAccess(path, loginUser);
            }
            else if (connectionType == "SQL" && ConfigurationManager.AppSettings["SqlUser"] != null && ConfigurationManager.AppSettings["SqlPassword"] != null)
            {
                auth[0] = ConfigurationManager.AppSettings["SqlUser"];
                auth[1] = ConfigurationManager.AppSettings["SqlPassword"];
            }

            // The root is read for every type but used only by the two ADS cases.
            var advDbPath = ConfigurationManager.AppSettings["AdvDBRoot"];
            if (ConfigurationManager.AppSettings[company + "-AdvDBRoot"] != null)
                advDbPath = ConfigurationManager.AppSettings[company + "-AdvDBRoot"];

            // An unrecognised type matches no case, so Server, Database, User, Password and
            // DbSource keep their previous values, which on a new token are null or 0.
            switch (connectionType)
            {
                case "ADS":
                    Server = ConfigurationManager.AppSettings["AdvServerMode"];
                    // With isRoot the root folder itself is used; otherwise root D:\Data and
                    // company C01 give D:\Data\Company\C01\C01.ADD. ADSOLEDB below ignores isRoot.
                    Database = isRoot ? advDbPath : $@"{advDbPath}\Company\{company}\{company}.ADD";
                    User = auth[0];
                    Password = auth[1];
                    DbSource = (int)DbSourceType.Advantage;
                    break;

                case "ADSOLEDB":
                    Server = ConfigurationManager.AppSettings["AdvServerMode"];
                    Database = $@"{advDbPath}\Company\{company}\{company}.ADD";
                    User = auth[0];
                    Password = auth[1];
                    DbSource = (int)DbSourceType.Oledb;
                    break;

                case "SQL":
                    Server = ConfigurationManager.AppSettings["SqlServer"];
                    Database = company;
                    User = auth[0];
                    Password = auth[1];
                    DbSource = (int)DbSourceType.Mssql;
                    // The per-company server replaces the shared SqlServer value only when it is
                    // non-empty.
                    var sqlServer = ConfigurationManager.AppSettings[company + "-SqlServer"];
                    if (!string.IsNullOrEmpty(sqlServer))
                        Server = sqlServer;
                    break;

                case "AZURE":
                    Server = GetServer(company);
                    Database = company;
                    User = auth[0];
                    Password = auth[1];
                    DbSource = (int)DbSourceType.Mssql;
                    break;

            }

            DataPacket = 4096;
            if (ConfigurationManager.AppSettings["DataPacket"] != null)
                DataPacket = ConfigurationManager.AppSettings["DataPacket"].ToInt();

            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"];

            if (ConfigurationManager.AppSettings["LogFilePath"] != null)
                LogFilePath = ConfigurationManager.AppSettings["LogFilePath"];

            if (ConfigurationManager.AppSettings["AuditFilePath"] != null)
                AuditFilePath = ConfigurationManager.AppSettings["AuditFilePath"];
        }

        public string PromptDebugInfo { get; set; }
        public string LogFilePath { get; set; }

        public bool IsEnglish
        {
            // Null, empty or exactly "En" counts as English; the comparison is case-sensitive, so
            // "en" does not.
            get { return string.IsNullOrEmpty(Language) || Language == "En"; }
        }


        /// <summary>
        /// SQL and AZURE get their own defaults, and every other type, ADS and ADSOLEDB included,
        /// falls to the last branch; GetP follows the same branching.
        /// </summary>
        string GetUser(string connectionType)
        {
            if (connectionType == "SQL")
                return Credential.SU;
            else if (connectionType == "AZURE")
                return Credential.AU;
            else
                return Credential.U;
        }

        string GetP(string connectionType)
        {
            if (connectionType == "SQL")
                return Credential.SP;
            else if (connectionType == "AZURE")
                return Credential.AP;
            else
                return Credential.P;
        }

        string GetServer(string company)
        {
            return "sqlhost.example";
        }
    }
}
