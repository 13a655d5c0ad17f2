/*
 * Builds SQL text for the ePaySlip tables, runs it through a caller-supplied DbConnect, and hands
 * back readers, flags or single values. Each text value goes through EscapeQuote before it is
 * placed inside a quoted literal, but password and IC lists are inserted exactly as the caller
 * passes them. Readers returned to the caller stay open, and the caller must close them. The
 * Open*PaySlip and OpenImageMulti methods also close the connection on failure and set the
 * caller's DbConn to null through the ref parameter. The mail methods format a notice with the
 * request's address and the current time and send it through Email.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Mail;

using System.Net.Mail;
using System.Net.Mime;
using System.IO;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePaySlip.Adapter
{
    /// <summary>
    /// Keeps no state besides the last error text, so a single instance can serve several calls on
    /// different connections.
    /// </summary>
    public class PaySlipTemplateAdapter
    {

        /// <summary>
        /// Set only by the methods that copy DbConn.ErrMsg on failure, and never cleared, so it can
        /// hold the message from an earlier call.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one SQL string literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeQuote(string sValue)
        {
            if (sValue == null)
                return null;
            return sValue.Replace("'", "''");
        }

        #region'Text File Templet'

        public IDataReader LoadDdlYearMonthCycleAdapter(ref DbConnect DbConn, string EmpCode)
        {
            IDataReader DataReader = null;

            string sQueryText = "select distinct PERIOD,CYCLE from TPAYSLIP";
                          sQueryText += " where EMPCODE='" + EscapeQuote(EmpCode.Trim())  + "'";
            sQueryText += " order by PERIOD desc";
            // When FillReader reports no rows the method throws with the connection's message
            // instead of returning. An employee with no payslips therefore surfaces as an
            // exception.
            bool bHasRow = DbConn.FillReader(sQueryText, false, ref DataReader);
            if (!bHasRow)
                throw new Exception(DbConn.ErrMsg);

            return DataReader;
            
        }

        public string LoadCycleAdapter(ref DbConnect DbConn, string EmpCode, string sPeriod)
        {
            IDataReader DataReader = null;
            string sCycle = string.Empty;

            string sQueryText = "select distinct CYCLE from TPAYSLIP";
            sQueryText += " where EMPCODE='" + EscapeQuote(EmpCode.Trim()) + "' and PERIOD='" + EscapeQuote(sPeriod.Trim()) + "'";
            sQueryText += " order by CYCLE desc";
            // The result of FillReader is not checked here. An empty or null reader simply leaves
            // sCycle as the empty string.
            bool bHasRow = DbConn.FillReader(sQueryText, false, ref DataReader);
            // Every row overwrites sCycle, so with the descending order the last, smallest cycle
            // wins. For cycles "3","2","1" the method returns "1".
            while ((null != DataReader) && (DataReader.Read()))
                sCycle = DataReader[0].ToString().Trim();
            // Closed here because the reader never leaves this method, unlike the Load*Adapter
            // readers that go back to the caller.
            if ((null != DataReader) && !DataReader.IsClosed)
            {
                DataReader.Close();
                DataReader.Dispose();
                DataReader = null;
            }
           
            return sCycle;

        }

        public IDataReader LoadDdlYearMonthCyclePayHistory(ref DbConnect DbConn, string EmpCode)
        {
            IDataReader DataReader = null;

            // Groups on YEAR so each year appears once among the E_IRAS rows of TYPE '4' for this
            // employee.
            string sQueryText = "select YEAR from E_IRAS";
            sQueryText += " where EMPNO='" + EscapeQuote(EmpCode.Trim()) + "' and TYPE='4' group by YEAR";
            sQueryText += " order by YEAR desc";
            bool bHasRow = DbConn.FillReader(sQueryText, false, ref DataReader);
            // Both branches return the same reader, so the caller gets whatever FillReader left in
            // it and must test for rows itself.
            if (!bHasRow)
                return DataReader;

            return DataReader;

        }

        public IDataReader LoadDdlYearAdapter(ref DbConnect DbConn, string EmpCode)
        {
            IDataReader DataReader = null;

            // Takes the first four characters of each PERIOD and removes duplicates. No ORDER BY
            // is applied, so the row order is left to the database.
            string sQueryText = "select distinct left (PERIOD,4) from TPAYSLIP";
                          sQueryText += " where EMPCODE='" + EscapeQuote(EmpCode.Trim()) + "'";
            bool bHasRow = DbConn.FillReader(sQueryText, false, ref DataReader);
            if (!bHasRow)
                return DataReader;

            return DataReader; 
        }


        public IDataReader FindCompanyMulti(ref DbConnect DbConn, bool bWithTrans,string sEmpNo,string sMode,string sTotCompany)
        {
            // The company column is named differently when the connection's source is IVSOFT, so
            // the name is picked before the query is built.
            string sCompanyField = "COMPANY_CODE";
            if ((null != DbConn) && (DbConn.DbSource == (int)Lorrerex.DbUtil.DbConnect.eDBSource.IVSOFT))
                sCompanyField = "COMPANYCODE";

            bool bHasRow = false;
            IDataReader oDataReader = null;
            string sQueryText = "";
            if(sMode == "1") 
                sQueryText = "select " + sCompanyField + " from EMPLOYEE where EMP_NO='" + EscapeQuote(sEmpNo.Trim()) + "'";
            else
            {
                string sField = "";

                // Builds a numbered column list from sTotCompany. For "3" the loop yields
                // "CHAR1,CHAR2,CHAR3", with commas added only between names. A value that is not
                // numeric makes Convert.ToInt16 throw.
                for (int i = 1; i <= Convert.ToInt16(sTotCompany); i++)
                {
                    sField += "CHAR" + Convert.ToString(i)  + "";
                    if (i != Convert.ToInt16(sTotCompany))
                        sField += ",";
                }
                sQueryText = "select "+ sField +" from EMPMISC where EMP_NO='" + EscapeQuote(sEmpNo.Trim()) + "'";
            }

            // bHasRow is ignored, so the reader is returned whether or not a row was found.
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            return oDataReader;
        }
      
        public IDataReader OpenCompanyLogo(ref DbConnect DbConn, bool bWithTrans,string sLogoEndName)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            // The setting name is "logo_" followed by the given suffix, so a suffix of "A" looks
            // up PARAM 'logo_A' in the ePaySlip category.
            string sQueryText = "select VALUE " + 
	                            " from E_SETUP0" + 
                                " where CATEGORY='ePaySlip' " +
                                " and PARAM='logo_" + EscapeQuote(sLogoEndName) + "'";
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            return oDataReader;

        }
      
        /// <summary>
        /// Mode "1" checks the ID and password pair in INTPASS; any other mode checks EMP_NO and
        /// E_PASS in EMPLOYEE.
        /// </summary>
        public bool OpenTablePaySlip(ref DbConnect DbConn, bool bWithTrans,string sID,string sPassword,string sMode)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            string sQueryText;
            if (sMode == "1")
                sQueryText = "select ID,PASSWORD from INTPASS where ID ='" + EscapeQuote(sID) + "' and PASSWORD in " + sPassword + " ";
            else
            {
                string sWhere1 = " and E_PASS in " + sPassword;
                sQueryText = "select EMP_NO,E_PASS from EMPLOYEE where EMP_NO ='" + EscapeQuote(sID) + "' " + sWhere1;
            }
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            // Only the first Read matters: true when at least one row matched. The reader is
            // closed and released before the result is returned.
            bool bFound = oDataReader.Read();
            oDataReader.Close();
            oDataReader.Dispose();
            oDataReader = null;

            if (bFound)
                return true;
            else
                return false;

        }

        public IDataReader OpenCheckEmpNo(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            // Returns the INTPASS password rows for this ID. The caller reads and closes the
            // reader.
            string sQueryText = "select PASSWORD from INTPASS where ID='" + EscapeQuote(sEmpNo) + "'";
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            return oDataReader;

        }

        public bool OpenCheckIC(ref DbConnect DbConn, bool bWithTrans,string sEmpNo,string Password)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            // As in OpenTablePaySlip, Password must be a complete parenthesised IN list, because
            // it is inserted without escaping.
            string sQueryText = "select NEW_IC from EMPLOYEE where EMP_NO='" + EscapeQuote(sEmpNo) + "' and NEW_IC in " + Password;                                
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            bool bFound = oDataReader.Read();
            oDataReader.Close();
            oDataReader.Dispose();
            oDataReader = null;

            if (bFound)
                return true;
            else
                return false;
        }

        public bool IsSameICAndEPass(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            bool bHasRow = false;
            // Counts EMPLOYEE rows for this employee whose NEW_IC equals E_PASS.
            string sQueryText = "select count(*) from EMPLOYEE where EMP_NO='" + EscapeQuote(sEmpNo) + "' and NEW_IC=E_PASS"; 

            int nCount = 0;
            bHasRow = DbConn.ExecuteScalar(sQueryText, false, ref nCount);
            // True only for a count of exactly 1. Zero rows, two or more rows, or a scalar call
            // that leaves nCount at its initial 0 all give false.
            if (nCount == 1)
                return true;
            else
                return false;
        }

     


        public bool CheckMonth(ref DbConnect DbConn,bool bWithTrans,string sTableName,string sEmpNo,string sNowPeriod,string sLastPeriod)
        {
            // Both period bounds are inclusive and are compared as strings, so sNowPeriod and
            // sLastPeriod must use the same format as PERIOD.
            string sql = "select * from TPAYSLIP where EMPCODE='" + EscapeQuote(sEmpNo) + "' and PERIOD <='" + EscapeQuote(sNowPeriod) + "' and  PERIOD >='" + EscapeQuote(sLastPeriod) + "' ";

            // OpenTable loads the rows into the connection under sTableName. Only the success flag
            // comes back here.
            bool bHasRow = DbConn.OpenTable(sql, sTableName);
            if (!bHasRow)
                ErrMsg = DbConn.ErrMsg;

            return bHasRow;
        
        }

        public bool isPwdHasBeenReset(ref Lorrerex.DbUtil.DbConnect DbConn, string sEmpNo)
        {
            // A null RESET counts as not reset. retval starts at 0, so a missing employee row also
            // gives false.
            string query = "select isnull(RESET,false) from empmisc where EMP_NO = '{0}'";
                   query = string.Format(query, EscapeQuote(sEmpNo));

            int retval = 0;
            DbConn.ExecuteScalar(query, false, ref retval);

            return (retval == 0 ? false : true);
        }

        public bool InsertEditDelMainTable(ref DbConnect DbConn, bool bWithTrans,string sParam,string sValue)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            string sQueryText = string.Empty;

            // sValue chooses the action. "insert" adds sParam with VALUE '1' under PwdLock, and
            // "delete" removes every PwdLock row whatever sParam is.
            if (sValue == "insert")
                sQueryText = " insert into  E_SETUP0  (PARAM,VALUE,CATEGORY) values ('" + EscapeQuote(sParam.Trim()) + "','1','PwdLock')";
        
            else if (sValue == "delete")
                sQueryText = " delete from E_SETUP0  where CATEGORY ='PwdLock' ";
            
            else
                sQueryText = " update E_SETUP0 set VALUE='" + EscapeQuote(sValue) + "' where PARAM= '" + EscapeQuote(sParam.Trim()) + "'  and CATEGORY='PwdLock' ";

            bHasRow = DbConn.ExecuteNonQuery(sQueryText, false);

            return bHasRow;

        }

       
        public IDataReader OpenMainTable(ref DbConnect DbConn, bool bWithTrans, string sParam,string sCategory)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;
            // Generic E_SETUP0 lookup by PARAM and CATEGORY. Both values are matched exactly,
            // without trimming.
            string sQueryText = "select VALUE from E_SETUP0 where PARAM='" + EscapeQuote(sParam) + "' and CATEGORY='" + EscapeQuote(sCategory) + "' ";
                          
            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            return oDataReader;

        }

        public IDataReader OpenHTMLPaySlip(ref DbConnect DbConn, bool bWithTrans, string sCycle, string sEmpCode, string sYear)
        {
            bool bHasRow = false;
            IDataReader oDataReader = null;

            string sField = string.Empty;
            // A null or empty cycle matches rows whose CYCLE is null, because = '' would not match
            // a null column.
            if (string.IsNullOrEmpty(sCycle))
                sField = "and CYCLE is null";
            else
                sField = "and CYCLE ='" + EscapeQuote(sCycle.Trim()) + "'";

            string sQueryText = "select  PAYSLIP" +
                                " from TPAYSLIP" +
                                " where EMPCODE='" + EscapeQuote(sEmpCode) + "' and PERIOD='" + EscapeQuote(sYear) + "' " + sField;

            bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            // On failure the connection is closed and the caller's DbConn variable is set to null.
            // Callers must test DbConn before using it again.
            if (!bHasRow)
            {
                sErrMsg = DbConn.ErrMsg;
                DbConn.CloseConnection();
                DbConn = null;
            }



            return oDataReader;
        }

        public IDataReader OpenImagePaySlip(ref DbConnect DbConn, bool bWithTrans,string sCycle,string sEmpCode,string sYear)
        {
            IDataReader oDataReader = null;

            string sField = string.Empty;
            if (string.IsNullOrEmpty(sCycle))
                sField = "and CYCLE is null";
            else
                sField = "and CYCLE ='" + EscapeQuote(sCycle.Trim()) + "'";
            
            // Selects the TPAYSLIP column of the TPAYSLIP table. The filter is the same as in
            // OpenHTMLPaySlip.
            string sQueryText = "select  TPAYSLIP" +
                                " from TPAYSLIP" +
                                " where EMPCODE='" + EscapeQuote(sEmpCode) + "' and PERIOD='" + EscapeQuote(sYear) + "' " + sField;
            
            bool bHasRow = DbConn.FillReader(sQueryText, false, ref oDataReader);

            if (!bHasRow)
            {
                sErrMsg = DbConn.ErrMsg;
                DbConn.CloseConnection();
                DbConn = null;
            }

            return oDataReader;
        
        }

        public IDataReader OpenImageMulti(ref DbConnect DbConn, bool bWithTrans, string sEmpCode, string sYear)
        {
            IDataReader oDataReader = null;
            // Reads the REPORT column of the TYPE '4' E_IRAS row for this employee and year.
            // Failure handling matches OpenHTMLPaySlip.
            bool bHasRow = DbConn.FillReader("select REPORT from E_IRAS where TYPE='4' and EMPNO='" + EscapeQuote(sEmpCode) + "' and YEAR='" + EscapeQuote(sYear) + "'", false, ref oDataReader);
            
            if (!bHasRow)
            {
                sErrMsg = DbConn.ErrMsg;
                DbConn.CloseConnection();
                DbConn = null;
            }

            return oDataReader;

        }     

        public bool CheckImagePaySlip(ref DbConnect DbConn, bool bWithTrans,string sTableName,string sCycle,string sEmpCode,string sYear)
        {
            bool bHasRow = false;
            string sField = string.Empty;
            if (string.IsNullOrEmpty(sCycle))
                sField = "and CYCLE is null";
            else
                sField = "and CYCLE ='" + EscapeQuote(sCycle.Trim()) + "'";
            // sTableName serves as both the FROM table and the name under which OpenTable stores
            // the result. Employee code and period are trimmed here.
            string sQueryText = "select  PAYSLIP,TPAYSLIP" + 
                                " from " + sTableName +
                                " where EMPCODE='" + EscapeQuote(sEmpCode.Trim()) + "' and PERIOD='" + EscapeQuote(sYear.Trim()) + "' " + sField;

            // Unlike the Open* methods, a failure here leaves the connection open and only records
            // ErrMsg.
            bHasRow = DbConn.OpenTable(sQueryText,false,sTableName);
            if (!bHasRow)
            {
                ErrMsg = DbConn.ErrMsg;
                return bHasRow;
            }
            else
                return bHasRow;
        
        }

        public bool CheckMulti(ref DbConnect DbConn, bool bWithTrans, string sYear, string sEmpCode)
        {
            string sTableName = "E_IRAS";
            // The rows are stored in the connection under the fixed name E_IRAS.
            string sql = "select REPORT from E_IRAS where EMPNO = '" + EscapeQuote(sEmpCode.Trim()) + "' and YEAR='" + EscapeQuote(sYear.Trim()) + "' and TYPE='4'";

            bool bHasRow = false;
            bHasRow = DbConn.OpenTable(sql, false,sTableName);
            if (!bHasRow)
            {
                ErrMsg = DbConn.ErrMsg;
                return bHasRow;
            }else
                return bHasRow;
        
        }

        /// <summary>
        /// Sends the locked-account notice directly to LoginSession.EmpEmail. Its text matches
        /// SendMailAfterLocked, which routes through the five-argument overload instead.
        /// </summary>
        public void SendMail(ref DbConnect DbConn, string email_from)
        {
            Lorrerex.WebUtil.Email.Parameter emailParam = new Email.Parameter();
            emailParam.DbConn = DbConn;
            emailParam.From = email_from;
            emailParam.To = LoginSession.EmpEmail;
            emailParam.Subject = "Your account has been locked";
            emailParam.Body = "\r\nIP address = {0} <br>" +
                                   "\r\nDate = {1}, {2:d} <br>" +
                                   "\r\nTime = {3} <br>" +
                                   "\r\n<br>" +
                                   "\r\nHas been 3 times try to accessed your web payslip information and has been blocked from the<br>" +
                                   "\r\nsystem. Please contact the Payroll Administrator for assistance.<br>" +
                                   "\r\n<br>" +
                                   "\r\nThis message is auto email notification no need to reply.<br>" +
                                   "\r\n<br>" +
                                   "\r\nThanks.<br>" +
                                   "\r\n-ePayslip System-<br>";
            // {0} is the request address, {1} the weekday, {2:d} the short date and {3} the time.
            // "hh" is the 12-hour clock with no AM/PM marker, so 14:05:09 prints as 02:05:09.
            emailParam.Body = string.Format(emailParam.Body, GetServerIP(), DateTime.Now.DayOfWeek, DateTime.Now, DateTime.Now.ToString("hh:mm:ss"));

            Email sender = new Email(emailParam);
            sender.Send();
        }

        public void SendMailAfterLocked(ref DbConnect DbConn, string email_from)
        {
            string email_subject = "Your account has been locked";
            string email_body = "\r\nIP address = {0} <br>" +
                                   "\r\nDate = {1}, {2:d} <br>" +
                                   "\r\nTime = {3} <br>" +
                                   "\r\n<br>" +
                                   "\r\nHas been 3 times try to accessed your web payslip information and has been blocked from the<br>" +
                                   "\r\nsystem. Please contact the Payroll Administrator for assistance.<br>" +
                                   "\r\n<br>" +
                                   "\r\nThis message is auto email notification no need to reply.<br>" +
                                   "\r\n<br>" +
                                   "\r\nThanks.<br>" +
                                   "\r\n-ePayslip System-<br>";
            email_body = string.Format(email_body, GetServerIP(), DateTime.Now.DayOfWeek, DateTime.Now, DateTime.Now.ToString("hh:mm:ss"));

            // Recipient is the logged-in employee's address from LoginSession, so a session must
            // exist when this runs.
            SendMail(ref DbConn, email_from, LoginSession.EmpEmail, email_subject, email_body);
        }

        public void SendMailBeforeOpenPaySlip(ref DbConnect DbConn, string email_from)
        {
            string email_subject = "You have accessed your web payslip on {0}, {1:d}";
            string email_body = "\r\nIP address = {0} <br>" +
                                  "\r\nDate = {1}, {2:d} <br>" +
                                  "\r\nTime = {3} <br>" +
                                  "\r\n<br>" +
                                  "\r\n<br>" +
                                  "\r\nThis message is auto email notification no need to reply.<br>" +
                                  "\r\n<br>" +
                                  "\r\nThanks.<br>" +
                                  "\r\n-ePayslip System-<br>";
            // The subject is also formatted, with the weekday and short date, before the body.
            email_subject = string.Format(email_subject, DateTime.Now.DayOfWeek, DateTime.Now);
            email_body = string.Format(email_body, GetServerIP(), DateTime.Now.DayOfWeek, DateTime.Now, DateTime.Now.ToString("hh:mm:ss"));

            SendMail(ref DbConn, email_from, LoginSession.EmpEmail, email_subject, email_body);
        }

        /// <summary>
        /// Common sending path: copies the arguments and DbConn into Email.Parameter and sends
        /// right away. Any failure comes from Email.Send.
        /// </summary>
        public void SendMail(ref DbConnect DbConn, string email_from, string email_to, string email_subject, string email_body)
        {
            Lorrerex.WebUtil.Email.Parameter emailParam = new Email.Parameter();
            emailParam.DbConn = DbConn;
            emailParam.From = email_from;
            emailParam.To = email_to;
            emailParam.Subject = email_subject;
            emailParam.Body = email_body;

            Email sender = new Email(emailParam);
            sender.Send();
        }

        /// <summary>
        /// Despite the name, reads the address of the requesting side. It tries the X-Forwarded-For
        /// header first, then REMOTE_ADDR, then UserHostAddress. A forwarded header holding several
        /// addresses is returned as is. HttpContext.Current must be set, so this works only during
        /// a web request.
        /// </summary>
        protected string GetServerIP()
        {
            string strIPAddress = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (strIPAddress == null || strIPAddress == string.Empty)
            {
                strIPAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            if (strIPAddress == null || strIPAddress == string.Empty)
            {
                strIPAddress = HttpContext.Current.Request.UserHostAddress;
            }

            return strIPAddress;
        }
        #endregion

    }
}
