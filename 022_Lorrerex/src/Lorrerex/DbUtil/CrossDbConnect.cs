using System.Configuration;

namespace Lorrerex.DbUtil
{
    /// <summary>
    /// A connection to another company's database (cross-company approvers): the server settings
    /// the applications read (ConnectionType, SqlServer, AdvServerMode, AdvDBRoot, SqlUser,
    /// SqlPassword) with that company's catalogue or dictionary.
    /// </summary>
    public class CrossDbConnect : DbConnect
    {
        public bool OpenCrossDB(string company)
        {
            var settings = ConfigurationManager.AppSettings;
            bool sql = settings["ConnectionType"] == "SQL";
            return OpenConnection(new DbToken
            {
                DbSource = sql ? DBSource.MSSQL : DBSource.Advantage,
                Server = sql ? settings["SqlServer"] : settings["AdvServerMode"],
                Database = sql ? company : settings["AdvDBRoot"] + @"\Company\" + company + @"\" + company + ".add",
                User = settings["SqlUser"],
                Id = settings["SqlPassword"]
            });
        }

        public bool CloseCrossDB()
        {
            return CloseConnection();
        }
    }
}
