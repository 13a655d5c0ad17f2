/*
 * Builds a provider-specific data adapter with insert, update and delete commands for SQL Server,
 * OLE DB or Advantage, chosen by an integer code. All three commands are bound to the caller's
 * connection and handed back through ref parameters. Any exception makes the method return false
 * and leaves its message in the shared errMsg.
 */
using Advantage.Data.Provider;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace cysarex.DbUtil
{
    public class DbAdapter
    {
        public static string errMsg = "";

        public DbAdapter()
        {
        }

        public static bool SetAdapter(ref IDbDataAdapter ad, ref IDbConnection con, int dbSource, ref IDbCommand cmdInsert, ref IDbCommand cmdUpdate, ref IDbCommand cmdDelete)
        {
            bool result = false;

            try
            {
                // Codes 1 to 3 pick the provider; any other value creates nothing, so the steps
                // below run on whatever adapter and commands the caller passed in.
                switch (dbSource)
                {
                    case 1: // SqlServer
                        ad = new SqlDataAdapter();
                        cmdInsert = new SqlCommand();
                        cmdUpdate = new SqlCommand();
                        cmdDelete = new SqlCommand();
                        break;
                    case 2: // OleDb
                        ad = new OleDbDataAdapter();
                        cmdInsert = new OleDbCommand();
                        cmdUpdate = new OleDbCommand();
                        cmdDelete = new OleDbCommand();
                        break;
                    case 3: // Advantage
                        ad = new AdsDataAdapter();
                        cmdInsert = new AdsCommand();
                        cmdUpdate = new AdsCommand();
                        cmdDelete = new AdsCommand();
                        break;
                }
                ad.InsertCommand = cmdInsert;
                ad.UpdateCommand = cmdUpdate;
                ad.DeleteCommand = cmdDelete;

                // Only these three commands get the connection; the adapter's select command is
                // not set here.
                cmdInsert.Connection = con;
                cmdUpdate.Connection = con;
                cmdDelete.Connection = con;

                result = true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Source + ", " + ex.Message;
            }

            return result;
        }
    }
}
