/*
 * Wraps one DbConnect for the import worker. OpenDb opens it with the DbToken from
 * HttpRuntime.Cache, and RollBack undoes dbTrans, clears it and closes DbConn.
 */
using System.Web;
using System.Web.Security;
using Lorrerex.DbUtil;
using System.Web.SessionState;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class LongRunningConnection
    {
        public DbConnect DbConn = new DbConnect();

        public void OpenDb()
        {
            if (DbConn == null)
            {
                DbConn = new DbConnect();
            }
            DbConn.OpenConnection((DbToken)HttpRuntime.Cache.Get("DbToken"));
        }

        /// <summary>
        /// CloseDb closes the field DbConn, not the parameter. Callers pass ref Conn.DbConn, so the
        /// two are the same object.
        /// </summary>
        public void RollBack(ref DbConnect DbConn)
        {
            DbConn.dbTrans.Rollback();
            DbConn.dbTrans = null;
            CloseDb();
        }

        public void CloseDb()
        {
            if (DbConn != null)
            {
                DbConn.CloseConnection();                
            }
        }
    }
}
