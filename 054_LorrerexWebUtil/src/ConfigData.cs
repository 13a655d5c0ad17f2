/*
 * Holds one installation's settings as public fields with defaults: database server, name, user,
 * password and source number, virtual path, a portal flag, SMTP server and admin password. It is
 * marked serializable.
 */
using System;

namespace Lorrerex.WebUtil
{
    [Serializable]
    public class ConfigData
    {
        public ConfigData()
        {
        }
        #region / Methods /

        #endregion //Methods

        #region / Fields / 

        public   string sServer="";
        public   string sDatabase ="";
        public   string sUser ="";
        public   string sPwd ="";
        public   int iDBSource =1;
        public   string sVirtualPath  ="";
        public   bool sIsPortal  =false;
        public   string sSMTPServer  ="";
        public   string sAdminPwd  ="";

        #endregion //Fields
    }
}
