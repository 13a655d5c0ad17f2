/*
 * Gives derived user controls a DbConnect opened with the session's DbToken. CloseDB sets the
 * field to null and OpenDB recreates it, so an OpenDB/CloseDB pair can be repeated within one
 * request.
 */
using System.Web;
using System.Web.UI;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class UserControlBasePage:System.Web.UI.UserControl
    {
        public DbConnect DbConn = new DbConnect();
        
        public void OpenDB()
        {
            if (DbConn == null)
            {
                DbConn = new DbConnect();
            }
            DbConn.OpenConnection((Lorrerex.DbUtil.DbToken)(Session["DbToken"]));
        }

        public void CloseDB()
        {
            if (DbConn != null)
            {
                DbConn.CloseConnection();
            }
            DbConn = null;
        }
    }
}
