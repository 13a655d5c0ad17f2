/*
 * Builds a data adapter and its insert, update and delete commands for a numeric provider code (1
 * SQL Server, 2 OLE DB, 3 Advantage), returns them through the ref parameters, attaches the
 * commands to the adapter and binds each one to the given connection. Success gives true; any
 * exception gives false, and its source and message go into the shared static errMsg.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;



namespace CYSAREX.DbUtil
{
    public class DbAdapter
    {
        /// <summary>
        /// Static, so every caller shares it; it is only written on failure and not reset on
        /// success, so after a true result it can still hold an earlier message.
        /// </summary>
        public static string errMsg = "";
        //----------------------------- Constructor
        public DbAdapter()
        {
        }

        public static bool SetAdapter(ref IDbDataAdapter ad, ref IDbConnection con, int dbSource, ref IDbCommand cmdInsert, ref IDbCommand cmdUpdate, ref IDbCommand cmdDelete)
        {
            bool bResult = false;
            try
            {
                switch (dbSource)
                {
                    case 1:
                        ad = new SqlDataAdapter();
                        cmdInsert = new SqlCommand();
                        cmdUpdate = new SqlCommand();
                        cmdDelete = new SqlCommand();
                        break;

                    case 2:
                        ad = new OleDbDataAdapter();
                        cmdInsert = new OleDbCommand();
                        cmdUpdate = new OleDbCommand();
                        cmdDelete = new OleDbCommand();
                        break;

                    case 3:
                        ad = new Advantage.Data.Provider.AdsDataAdapter();
                        cmdInsert = new Advantage.Data.Provider.AdsCommand();
                        cmdUpdate = new Advantage.Data.Provider.AdsCommand();
                        cmdDelete = new Advantage.Data.Provider.AdsCommand();
                        break;
                }

                // With a code other than 1, 2 or 3 no branch runs and ad keeps the caller's value;
                // if that is null this line throws and the catch returns false.
                ad.InsertCommand = cmdInsert;
                ad.UpdateCommand = cmdUpdate;
                ad.DeleteCommand = cmdDelete;

                cmdInsert.Connection = con;
                cmdUpdate.Connection = con;
                cmdDelete.Connection = con;

                bResult = true;
            }
            catch (Exception e)
            {
                errMsg = e.Source + ", " + e.Message;
            }

            return bResult;
        }
    }
}
