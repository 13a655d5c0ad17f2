/*
 * Runs one SQL command string against the given connection string as a non-query, allowing 600
 * seconds before the command times out.
 */
using System.Data.SqlClient;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class SqlConverter
    {
        public static void SqlToSql(string connectionString, string commandString)
        {
            var con = new SqlConnection(connectionString);
            con.Open();
            var cmd = new SqlCommand(commandString, con) { CommandTimeout = 600 };
            cmd.ExecuteNonQuery();
            con.Close();
        }
    }
}
