/*
 * Serializable record of one audited page action: who acted, when, on which page, class and
 * module, with old and new values held as byte arrays. Each property maps straight to a private
 * field, so unset strings read as null, Id as 0 and Date as DateTime.MinValue.
 */
using System;
using System.Data.SqlClient;

namespace eSolution.Class
{
    [Serializable()]
    public class AuditLogItem
    {
        public AuditLogItem()
        {
        }

        #region Global Variable

        private int iId;
        private string sPage;
        private string sAction;
        private string sEmpNo;
        private string sEmpName;
        private DateTime dtDate;
        private byte[] bValueOld;
        private byte[] bValueNew;
        private string sClassName;
        private string sModule;

        #endregion

        #region Public Properties

        public int Id
        {
            get { return this.iId; }
            set { this.iId = value; }
        }

        public string Page
        {
            get { return this.sPage; }
            set { this.sPage = value; }
        }

        public string Action
        {
            get { return this.sAction; }
            set { this.sAction = value; }
        }

        public string EmpNo
        {
            get { return this.sEmpNo; }
            set { this.sEmpNo = value; }
        }

        public string EmpName
        {
            get { return this.sEmpName; }
            set { this.sEmpName = value; }
        }

        public DateTime Date
        {
            get { return this.dtDate; }
            set { this.dtDate = value; }
        }

        /// <summary>
        /// Hands out and stores the array reference itself, so a caller changing the array's
        /// contents changes this item's value as well; ValueNew behaves the same way.
        /// </summary>
        public byte[] ValueOld
        {
            get { return this.bValueOld; }
            set { this.bValueOld = value; }
        }

        public byte[] ValueNew
        {
            get { return this.bValueNew; }
            set { this.bValueNew = value; }
        }

        public string ClassName
        {
            get { return this.sClassName; }
            set { this.sClassName = value; }
        }

        public string Module
        {
            get { return this.sModule; }
            set { this.sModule = value; }
        }

        #endregion
    }
}
