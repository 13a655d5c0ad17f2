/*
 * Opens a connection to one company's database from application settings and supplies read helpers
 * for the leave tables: CODE, EMPCERTIFICATION, EMP_CLD, EMP_CLD2, OT_SHIFT, EMPENT and EMPLEAVE.
 * Each helper uses iQueryNo to pick one fixed SQL statement, runs it through the caller's already
 * open DbConnect, and hands back a new DataTable or a scalar through a ref argument. On failure
 * the helper copies DbConn.ErrMsg into ErrMsg and returns false. Helpers that bind named
 * parameters read DbConn.ParamSyntax, so the parameter names match whichever provider OpenCrossDB
 * configured. Other helpers build their SQL by joining the caller's strings into it. An iQueryNo
 * value that no branch handles leaves the SQL as an empty string, and that empty string is still
 * sent to DbConnect.
 */
using System;
using System.Collections.Generic;
using System.Data ;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil ;
using Lorrerex.DbUtil ;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Backing store for ErrMsg. Each helper that fails copies DbConn.ErrMsg into it, and a
        /// later success does not clear it, so it holds the most recent failure.
        /// </summary>
        protected string sErrMsg;
        protected string sMailServerIP;
        protected bool bAuthetication;
        protected string sLoginId;
        protected string sPassword;
        protected string sDomain;


        /// <summary>
        /// Callers read this after a helper returns false. The helpers set it themselves through
        /// this property.
        /// </summary>
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; } }

        /// <summary>
        /// Open Cross Database Connection.
        /// </summary>
        /// <param name="CrossDbConn">DB Connection (Cross DB ConnString)</param>
        /// <param name="sOCompany">Company Name</param>
        /// <returns>True is succeed or else False</returns>
        private bool OpenCrossDB(ref DbConnect CrossDbConn, string sOCompany)
        {
            // The token gathers the server, database, credentials, provider kind and parameter
            // prefix before DbConnect.OpenConnection receives it. The two debug settings are
            // copied only when their keys exist.
            DbToken CrossDbToken = new DbToken();
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                CrossDbToken.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                CrossDbToken.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // Two slots, used as user name (index 0) and password (index 1) by the SQL branch
            // below. The AES calls give the defaults, which are replaced only when both access
            // settings exist.
            string[] sUserInfo = new string[2];
            sUserInfo[0] = new AESEncryption().DecryptString("");
            sUserInfo[1] = new AESEncryption().DecryptString("");

            // Both keys must be present. Only DBUser is passed to GetAccessInfo; DBUserFilePath is
            // only tested for presence here. The returned array replaces the defaults, and the SQL
            // branch reads its first two entries.
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil GetAccess = new AccessUtil();
                sUserInfo = GetAccess.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
            }

            // AdvDBRoot must exist in appSettings, even for the SQL connection type. If it is
            // missing, ToString is called on null and throws a NullReferenceException before any
            // connection is made.
            string sAdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            // A per-company key overrides the shared root. For company "C01" the key read is
            // "C01-AdvDBRoot". The override is not trimmed, unlike the shared value.
            if (ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"] != null)
                sAdvDBRoot = ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"].ToString();

            // ConnectionType must exist and is trimmed before matching. Any value other than ADS,
            // ADSOLEDB or SQL matches no case and leaves Server, Database, the credentials and
            // DbSource unset on the token.
            switch (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                // The ADS and ADSOLEDB branches build identical tokens except for DbSource.
                case "ADS":
                    CrossDbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    // Builds the dictionary path from the root and the company name. For example,
                    // root "D:\Adv" and company "C01" give "D:\Adv\Company\C01\C01.add".
                    CrossDbToken.Database = sAdvDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";
                    CrossDbToken.User = new AESEncryption().DecryptString("");
                    CrossDbToken.Id = new AESEncryption().DecryptString("");
                    CrossDbToken.DbSource = (int)DbSource.Ads;
                    // ":" becomes DbConn.ParamSyntax, so parameterised helpers produce names like
                    // ":CAT" for this provider.
                    CrossDbToken.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    CrossDbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    CrossDbToken.Database = sAdvDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";
                    CrossDbToken.User = new AESEncryption().DecryptString("");
                    CrossDbToken.Id = new AESEncryption().DecryptString("");
                    CrossDbToken.DbSource = (int)DbSource.AdsOleDB;
                    CrossDbToken.ParamSyntax = ":";
                    break;
                case "SQL":
                    CrossDbToken.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    // On SQL Server the database name is the company name itself, with no path.
                    CrossDbToken.Database = sOCompany;
                    // Both this line and the next test SqlUser, so the user and the password
                    // always come from the same source. If SqlUser is absent, both come from
                    // sUserInfo. If it is present, SqlPassword is read for the password.
                    CrossDbToken.User = ConfigurationManager.AppSettings["SqlUser"] == null ? sUserInfo[0] : ConfigurationManager.AppSettings["SqlUser"].ToTrim();
                    CrossDbToken.Id = ConfigurationManager.AppSettings["SqlUser"] == null ? sUserInfo[1] : ConfigurationManager.AppSettings["SqlPassword"].ToTrim();
                    CrossDbToken.DbSource = (int)DbSource.SqlServer;
                    // "@" becomes the parameter prefix, so helpers produce names like "@EMP"
                    // against SQL Server.
                    CrossDbToken.ParamSyntax = "@";
                    break;
            }

            // The parameter is passed by ref, so any connection the caller already holds is
            // closed, and the caller's variable is replaced, before the new one is opened.
            if (CrossDbConn != null)
            {
                CrossDbConn.CloseConnection();
                CrossDbConn = null;
            }

            CrossDbConn = new DbConnect();
            // The return value of OpenConnection is not examined; the method returns true once the
            // call completes.
            CrossDbConn.OpenConnection(CrossDbToken);
            return true;
        }

        /// <summary>
        /// Close Cross Database Connection.
        /// </summary>
        /// <param name="CrossDbConn">DB Connection (Cross DB ConnString)</param>
        private void CloseCrossDB(ref DbConnect CrossDbConn)
        {
            // Accepts a null connection. The caller's variable is set to null either way, so
            // calling it twice does no harm.
            if (CrossDbConn != null)
                CrossDbConn.CloseConnection();
            CrossDbConn = null;
        }

        #region CODE TABLE
        /// <summary>
        /// Parameterised lookup of CODE rows by CATEGORY, scoped by leave scheme and company. Query
        /// 1 ignores scope and orders by ID. Query 2 takes rows with neither scheme nor company, 3
        /// takes rows matching both, 4 takes rows matching only the company, and 5 takes rows
        /// matching only the scheme. Empty string and NULL both count as "not set".
        /// </summary>
        public bool OpenTableCode(ref DbConnect DbConn, string sCat, string sCompany, string sLvSchm, ref DataTable dtCode, int iQueryNo)
        {
            // The prefix comes from the open connection, so the same SQL text works with ":" on
            // ADS and "@" on SQL Server.
            string sSql = "", p = DbConn.ParamSyntax;
            Dictionary<string, object> dnParam = new Dictionary<string, object> { { p + "CAT", sCat } };
            if (iQueryNo == 1)
                sSql = "select * from CODE where CATEGORY = " + p + "CAT order by ID";
            else if (iQueryNo == 2)
                sSql = "select * from CODE where CATEGORY = " + p + "CAT AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by CODE";
            else if (iQueryNo == 3)
                sSql = "select * from CODE where CATEGORY = " + p + "CAT AND LEAVE_SCHEME=" + p + "SCHM AND COMPANY_CODE=" + p + "COMP order by CODE";
            else if (iQueryNo == 4)
                sSql = "select * from CODE where CATEGORY = " + p + "CAT AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND COMPANY_CODE=" + p + "COMP order by CODE";
            else if (iQueryNo == 5)
                sSql = "select * from CODE where CATEGORY = " + p + "CAT AND LEAVE_SCHEME=" + p + "SCHM AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by CODE";
            // Only the placeholders that appear in the chosen SQL are added. For iQueryNo 4 with
            // prefix "@", the dictionary holds "@CAT" and "@COMP", and sLvSchm is not used.
            if (iQueryNo == 3 || iQueryNo == 5) dnParam.Add(p + "SCHM", sLvSchm);
            if (iQueryNo == 3 || iQueryNo == 4) dnParam.Add(p + "COMP", sCompany);

            // A fresh DataTable is assigned before the query, so the caller never gets back the
            // table it passed in, even when the query fails.
            dtCode = new DataTable();
            bool bOpen = DbConn.OpenTable(sSql, ref dtCode, dnParam);
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }

        /// <summary>
        /// OpenTableCode is used to open code table.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sCat">Query Condition</param>
        /// <param name="dtCode">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableCode(ref DbConnect DbConn, string sCat, string sLeaveCode, string sLeaveGroupCode, string sLeaveScheme, string sEntpSubSql, ref DataTable dtCode, int iQueryNo)
        {
            // Every branch of this overload joins the raw argument strings into the SQL, and no
            // parameter dictionary is passed on. The argument names do not always match their use.
            // sLeaveCode holds the employee number in query 22 and the leave scheme in 36 and 40.
            // sLeaveGroupCode holds the company code in 36, 38 and 39, a DESC value in 8 and 9,
            // and a column list in 33.
            string sSql = "";
            // sEntpSubSql is appended verbatim only in queries 1, 7 and 25, so it must begin with
            // its own connector such as " and ...". Query 10 wraps sLeaveCode in ('...'); a value
            // of SG','MY yields in ('SG','MY'). Queries 32 to 34 take the category from
            // ELeaveSession.CompCategory rather than from sCat. Query 34 matches on [DESC] instead
            // of CODE.
            if (iQueryNo == 1)
                sSql = "select METHOD,N1CLAIM from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = 'LEA'" + sEntpSubSql;
            else if (iQueryNo == 2)
                sSql = "select CODE from CODE where N1CLAIM = '" + sLeaveCode + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 3)
                sSql = "select N1CLAIM from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 4)
                sSql = "select METHOD,N1CLAIM from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 5)
                sSql = "select CODE from CODE where N1CLAIM = '" + sLeaveGroupCode + "' and CODE <> '" + sLeaveCode + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 6)
                sSql = "select CODE.[DESC] from CODE where CATEGORY = '" + sCat + "' and CODE = '" + sLeaveGroupCode + "'";
            else if (iQueryNo == 7)
                sSql = "select PREVENT_APPLY from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode.Trim() + "'" + sEntpSubSql;
            else if (iQueryNo == 8)
                sSql = "select SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5,BK_SUP1,BK_SUP2,BK_SUP3 from CODE where CATEGORY = 'LVS' and CODE = '" + sLeaveCode + "' and [DESC] = '" + sLeaveGroupCode + "' and SUP1 <> '' and SUP1 is not null";
            else if (iQueryNo == 9)
                sSql = "select SUP1,SUP2,SUP3,SUP4,SUP5 from CODE where CATEGORY = 'LVS' and CODE = '" + sLeaveCode.Trim() + "' and [DESC] = '" + sLeaveGroupCode.Trim() + "' and SUP1 <> '' and SUP1 is not null";
            else if (iQueryNo == 10)
                sSql = "select CODE,CODE.[DESC] from CODE where CATEGORY = 'NAT' and CODE in ('" + sLeaveCode + "') group by CODE,[DESC]";
            else if (iQueryNo == 11)
                sSql = "select CODE from CODE where N1CLAIM = '" + sLeaveGroupCode + "' and CODE <> '" + sLeaveCode.Trim() + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 12)
                sSql = "select HR_ALERT from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 13)
                sSql = "select CCEMP from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 14)
                sSql = "select PAGE from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode.Trim() + "'";
            else if (iQueryNo == 15)
                sSql = "select CODE,[DESC] from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = 'LEA'";
            else if (iQueryNo == 16)
                sSql = "select CODE,[DESC] from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = 'NAT'";
            else if (iQueryNo == 17)
                sSql = "select METHOD from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 18)
                sSql = "select METHOD,[DESC] from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 19)
                sSql = "select CUSTOM_FLOW_TYPE,CDOON from CODE where CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 20)
                sSql = "select AUTOAPPR from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 21)
                sSql = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,SUPPDOC,PAGE,PH,NO_ALERT from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 22)
                sSql = "select SEX,MARITAL_STATUS,CONFIRM_ON_DATE,HIRED_DATE,SUPERVISOR_CODE,NATIONAL_CODE,CHILD_MAX_DAY,TERMINATION_DATE,EMP_NAME from EMPLOYEE where EMP_NO = '" + sLeaveCode + "'";
            else if (iQueryNo == 23)
                sSql = "select SUPPDOC2 from CODE where CODE ='" + sLeaveCode + "' and CODE.CATEGORY = 'LEA'";
            else if (iQueryNo == 24)
                sSql = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,VAR_BUDGET,SUPPDOC2 from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode.Trim() + "'";
            else if (iQueryNo == 25)
                sSql = "select SELECTED from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode.Trim() + "'" + sEntpSubSql;
            else if (iQueryNo == 26)
                sSql = "SELECT CODE,[DESC] FROM CODE WHERE CATEGORY = '" + sCat + "' ORDER BY [DESC]";
            else if (iQueryNo == 27)
                sSql = "SELECT * FROM CODE WHERE CATEGORY = '" + sCat + "' and CODE ='" + sLeaveCode + "'";
            else if (iQueryNo == 28)
                sSql = "select CODE,[DESC] from CODE where CATEGORY = 'NAT' order by [DESC]";
            else if (iQueryNo == 29)
                sSql = "select CODE,[DESC],ELVFLAG,FIL,CATEGORY_CODE,PAGE,N2CLAIM from CODE where CATEGORY = 'LEA' order by [DESC]";
            else if (iQueryNo == 30)
                sSql = "select CODE,[DESC],VAR_BUDGET from CODE where CATEGORY = 'LEA' order by CODE";
            else if (iQueryNo == 31)
                sSql = "select CODE,[DESC] from code where category = 'DEP' and code is not null order by [DESC]";
            else if (iQueryNo == 32)
                sSql = "select CODE,[DESC],MAP_REL from CODE where CATEGORY = '" + ELeaveSession.CompCategory + "' order by [DESC]";
            else if (iQueryNo == 33)
                sSql = "select " + sLeaveGroupCode + " from CODE where CODE = '" + sLeaveCode + "' and CATEGORY = '" + ELeaveSession.CompCategory + "'";
            else if (iQueryNo == 34)
                sSql = "select CH from code where [DESC] = '" + sLeaveCode + "' and CATEGORY = '" + ELeaveSession.CompCategory + "'";
            else if (iQueryNo == 35)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by CODE";
            else if (iQueryNo == 36)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND COMPANY_CODE='" + sLeaveGroupCode + "' AND LEAVE_SCHEME='" + sLeaveCode + "' order by CODE";
            else if (iQueryNo == 37)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND CODE='" + sLeaveCode + "' AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by CODE";
            else if (iQueryNo == 38)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND CODE='" + sLeaveCode + "' AND COMPANY_CODE='" + sLeaveGroupCode + "' AND LEAVE_SCHEME='" + sLeaveScheme + "' order by CODE";
            else if (iQueryNo == 39)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND COMPANY_CODE='" + sLeaveGroupCode + "' order by CODE";
            else if (iQueryNo == 40)
                sSql = "select * from CODE where CATEGORY = '" + sCat + "' AND LEAVE_SCHEME='" + sLeaveCode + "' AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by CODE";
            else if (iQueryNo == 41)
                sSql = "select SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5 from CODE where CATEGORY = '" + sCat + "' and CODE = '" + sLeaveCode + "'";
            else if (iQueryNo == 42)
            {
                // An empty group code selects rows with no CATEGORY_CODE, and any other value
                // selects an exact match. A null argument is not equal to "", so it takes the else
                // branch; the concatenation then yields CATEGORY_CODE='', which leaves out rows
                // where CATEGORY_CODE is NULL.
                if (sLeaveGroupCode == "")
                    sSql = "select SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5 from CODE where CATEGORY = '" + sCat + "' and CODE = '" + sLeaveCode + "' and (CATEGORY_CODE='' OR CATEGORY_CODE IS NULL)";
                else
                    sSql = "select SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5 from CODE where CATEGORY = '" + sCat + "' and CODE = '" + sLeaveCode + "' and CATEGORY_CODE='" + sLeaveGroupCode + "'";
            }
            else if (iQueryNo == 43)
                sSql = "select APY_MSG AS CODE,[DESC] AS DESCRIPTION, ID from CODE where CATEGORY = '" + sCat + "' AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') order by APY_MSG";


            dtCode = new DataTable();
            // This overload calls the OpenTable form without a parameter dictionary, because its
            // values are already embedded in the SQL.
            if (!DbConn.OpenTable(sSql, ref dtCode))
            {
                // The provider's message is kept before returning false, so the caller can show
                // why the lookup failed.
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else 
            return true;
        }
        #endregion

        #region EMPCERTIFICATION TABLE
        /// <summary>
        /// OpenTableEmpCertification is used to open emp certification entitlement information table.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="dtEmpCert">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpCertification(ref DbConnect DbConn, string sEmpNo, ref DataTable dtEmpCert, int iQueryNo)
        {
            // Only query 1 is defined. It returns every certification row of one employee, grouped
            // by leave code and then ordered by applied date.
            string sSql = "";
            if (iQueryNo == 1)
                sSql = "select * from EMPCERTIFICATION where EMP_NO = '" + sEmpNo + "' ORDER BY LEAVE_CODE, APPLIED_DATE";
            
            dtEmpCert = new DataTable();
            // Any iQueryNo other than 1 sends the empty SQL string to OpenTable.
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpCert);
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region EMPCLD TABLE
        /// <summary>
        /// OpenTableEmpCld is used to open emp_cld table for date_cdon variable.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="sDate">Date</param>
        /// <param name="dtEmpCld">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpCld(ref DbConnect DbConn, string sEmpNo, string sDate, ref DataTable dtEmpCld, int iQueryNo)
        {
            // All four queries match one employee on one calendar date and differ only in the
            // columns returned. Query 4 returns the whole EMP_CLD row.
            string sSql = "", p = DbConn.ParamSyntax;
            if (iQueryNo == 1)
                sSql = "select WORKCODE,DATE from EMP_CLD where EMP_NO = " + p + "EMP and DATE = " + p + "DATE";
            else if (iQueryNo == 2)
                sSql = "select WORKCODE from EMP_CLD where EMP_NO = " + p + "EMP and DATE = " + p + "DATE";
            else if (iQueryNo == 3)
                sSql = "select [DATE] from EMP_CLD where EMP_NO = " + p + "EMP and DATE = " + p + "DATE";
            else if (iQueryNo == 4)
                sSql = "select * from EMP_CLD where EMP_NO = " + p + "EMP and DATE = " + p + "DATE";

            dtEmpCld = new DataTable();
            // The same two parameters serve every query. Only queries 3 and 4 trim the employee
            // number, so in queries 1 and 2 a padded value such as "E01  " is sent as is and must
            // match the stored value exactly. A null sEmpNo throws here for queries 3 and 4.
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpCld, new Dictionary<string, object> { { p + "EMP", iQueryNo >= 3 ? sEmpNo.Trim() : sEmpNo }, { p + "DATE", sDate } });
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }

        /// <summary>
        /// OpenTableEmpCld is used to open emp_cld table for date_cdon variable.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="sDate1">Date1</param>
        /// <param name="sDate2">Date2</param>
        /// <param name="dtEmpCld">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpCld(ref DbConnect DbConn, string sEmpNo, string sDate1, string sDate2, ref DataTable dtEmpCld, int iQueryNo)
        {
            // Returns an employee's calendar rows between two dates, including both end dates, in
            // date order. Only query 1 exists.
            string sSql = "", p = DbConn.ParamSyntax;
            if (iQueryNo == 1)
                sSql = "select WORKCODE,DATE from EMP_CLD where EMP_NO = " + p + "EMP and DATE >= " + p + "DATE1 and DATE <= " + p + "DATE2 order by [date]";

            dtEmpCld = new DataTable();
            // The dates are bound as strings, so their format must be one the provider can compare
            // with the DATE column.
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpCld, new Dictionary<string, object> { { p + "EMP", sEmpNo }, { p + "DATE1", sDate1 }, { p + "DATE2", sDate2 } });
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region EMPCLD2 TABLE
        /// <summary>
        /// OpenTableEmpCld2 is used to open emp_cld2 table for date_cdon variable.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sDate">Date1</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="dtEmpCld2">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpCld2(ref DbConnect DbConn, string sDate, string sEmpNo, ref DataTable dtEmpCld2, int iQueryNo)
        {
            // Reads the WORKCODE for one employee and date from the second calendar table. The
            // same shape as EMP_CLD query 2, but note the argument order: date first, then
            // employee.
            string sSql = "", p = DbConn.ParamSyntax;
            if (iQueryNo == 1)
                sSql = "select WORKCODE from EMP_CLD2 where EMP_NO = " + p + "EMP and DATE = " + p + "DATE";

            dtEmpCld2 = new DataTable();
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpCld2, new Dictionary<string, object> { { p + "EMP", sEmpNo }, { p + "DATE", sDate } });
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region OT_SHIFT TABLE
        /// <summary>
        /// OpenTableEmpCldOtShift is used to open OT_Shift table by Group Code.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sDate">Date</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="dtEmpCldOtSft">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpCldOtShift(ref DbConnect DbConn, string sDate, string sEmpNo, ref DataTable dtEmpCldOtSft, int iQueryNo)
        {
            string sSql = "", p = DbConn.ParamSyntax;
            // Joins each OT_SHIFT row to the employee's calendar entry through its group code and
            // shift code. Every OT_SHIFT column is returned, with that day's WORKCODE and SHIFT
            // added. No matching shift gives an empty table, not a failure.
            if (iQueryNo == 1)
                sSql = "select ot_shift.* , emp_cld.WORKCODE , emp_cld.SHIFT from ot_shift, emp_cld where ot_shift.code = emp_cld.group_code and ot_shift.scode = emp_cld.shift and emp_cld.emp_no = " + p + "EMP and [date] = " + p + "DATE";

            dtEmpCldOtSft = new DataTable();
            // The employee number and date are bound as parameters; [date] in the SQL refers to
            // the EMP_CLD column.
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpCldOtSft, new Dictionary<string, object> { { p + "EMP", sEmpNo }, { p + "DATE", sDate } });
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region EMPENT TABLE
        /// <summary>
        /// OpenTableEmpEnt is used to open emp entitlement table by Emp No. and Leave Code.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sYear">Year</param>
        /// <param name="sEmpNo">EMP NO. Selected</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="dtEmpEnt">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpEnt(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, ref DataTable dtEmpEnt, int iQueryNo)
        {
            // All three queries select one entitlement row by employee, leave code and FIN_PERIOD,
            // which is matched against sYear. Query 1 returns FULL, AVAIL and BF with the codes
            // untrimmed. Queries 2 and 3 trim the codes and return AVAIL alone or the whole row.
            string sSql = "";
            if (iQueryNo == 1)
                sSql = "select [FULL],AVAIL,BF from EMPENT where FIN_PERIOD = '" + sYear + "' and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                sSql = "select AVAIL from EMPENT where EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and FIN_PERIOD = '" + sYear + "'";
            else if (iQueryNo == 3)
                sSql = "select * from EMPENT where EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sLeaveCode.Trim() + "' and FIN_PERIOD = '" + sYear + "'";

            dtEmpEnt = new DataTable();
            // Values are already inside the SQL text, so no parameter dictionary is passed.
            bool bOpen = DbConn.OpenTable(sSql, ref dtEmpEnt);
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region EMPLEAVE TABLE
        /// <summary>
        /// OpenTableEmpLeave is used to open Emp_Leave table.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sLeaveTrxId">Leave Trans. ID</param>
        /// <param name="sId">Table Column is output, contains query result in double format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpLeave(ref DbConnect DbConn, string sLeaveTrxId, ref double sId, int iQueryNo)
        {
            // Returns a single AUTOINC number through the ref double instead of a table. Query 1
            // treats sLeaveTrxId as a leave ID and finds the record whose AUTOINC or CANNUID
            // equals it; both placeholders use the same parameter name. Query 6 treats the
            // argument as an employee code and returns that employee's newest AUTOINC. Other
            // numbers send empty SQL.
            string sSql = "", p = DbConn.ParamSyntax;
            if (iQueryNo == 1)
                sSql = "select AUTOINC from EMPLEAVE where AUTOINC = " + p + "ID or CANNUID = " + p + "ID";
            else if (iQueryNo == 6)
                sSql = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = " + p + "ID order by AUTOINC desc";

            // The argument is trimmed before binding, so a null sLeaveTrxId throws here instead of
            // reaching the database.
            bool bOpen = DbConn.ExecuteScalar(sSql, false, ref sId, new Dictionary<string, object> { { p + "ID", sLeaveTrxId.Trim() } });
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }

        /// <summary>
        /// OpenTableEmpLeave is used to open Emp_Leave table.
        /// </summary>
        /// <param name="DbConn">DB Connection</param>
        /// <param name="sEmpNo">EMP NO.</param>
        /// <param name="sLeaveCode">Leave Code</param>
        /// <param name="sYear">Year</param>
        /// <param name="sChild">Child No.</param>
        /// <param name="sSubSQL">Subway SQL Depends On Iquery</param>
        /// <param name="dt">DataTable is output, contains query result in DataTable format</param>
        /// <param name="iQueryNo">type of query to be fulfilled</param>
        /// <returns>True is succeed or else False</returns>
        public bool OpenTableEmpLeave(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, string sYear, string sChild, string sSubSQL, ref DataTable dt, int iQueryNo)
        {
            // For queries 1, 15 to 18 and 22, sSubSQL is a column expression that the caller
            // supplies, aliased UNITS in 1 and 15 to 18. For queries 2, 4 and 8 to 11 it is an ID
            // inserted without quotes, so it must be numeric text. For 3 and 5 to 7 it is an
            // employee code, and for 14 it is the MATE value. Query 22 also places sLeaveCode
            // after the EMP condition as extra WHERE text, and sYear as the ORDER BY list.
            string sSql = "", p = DbConn.ParamSyntax;
            // Stays null for every query except 1, 17, 18 and 22, so the remaining queries reach
            // OpenTable with no parameters.
            Dictionary<string, object> dnParam = null;
            // Approval filters fall into two groups. Some count only APRROVED = 'Y'. Others also
            // count '' and NULL, so records not yet decided are included. Queries 5 and 6 are
            // fixed to leave code MATE and leave out only 'N'. Query 3 finds approved leave that
            // includes today: START_DATE is compared with today in yyyy-MM-dd form, and END_DATE
            // with DateUtil.GetAdsDate of today's short date. Queries 17 and 18 filter on PERIOD,
            // not YEAR, but bind sYear under the YEAR name. Queries 19 and 20 take the leave code
            // from ELeaveSession.ChildMaxDayLv, and query 20 takes the year from LoginSession.Year
            // instead of sYear.
            if (iQueryNo == 1)
                sSql = "select " + sSubSQL + " as UNITS from EMPLEAVE where LEAVE_CODE = " + p + "CODE and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = " + p + "EMP and YEAR = " + p + "YEAR and MATE = " + p + "CHILD";
            else if (iQueryNo == 2)
                sSql = "select AUTOINC from EMPLEAVE where ID = " + sSubSQL + " or CANNUID = " + sSubSQL;
            else if (iQueryNo == 3)
                sSql = "select DAY from EMPLEAVE where EMPCODE = '" + sSubSQL + "' and START_DATE <= '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + DateUtil.GetAdsDate(System.DateTime.Now.ToShortDateString()) + "' and APRROVED = 'Y'";
            else if (iQueryNo == 4)
               sSql = "select EMPCODE,START_DATE,END_DATE,REMARKS,REFERENCE,AMPM,MATE,DAY,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,TEMP1,TEMP2,TEMP3,HOUR,SHIFT,ATTACHMENT1,OVERSEAS,HOSPITAL,COUNTRY,CTY_REMARKS,PATIENTS,FAMILYACCOMPANIED from EMPLEAVE where AUTOINC = " + sSubSQL;
            else if (iQueryNo == 5)
                sSql = "select count(EMPCODE) from EMPLEAVE where LEAVE_CODE = 'MATE' and EMPCODE = '" + sSubSQL.Trim() + "' and (APRROVED <> 'N' or APRROVED is null)";
            else if (iQueryNo == 6)
                sSql = "select START_DATE from EMPLEAVE where LEAVE_CODE = 'MATE' and EMPCODE = '" + sSubSQL.Trim() + "' and (APRROVED <> 'N' or APRROVED is null)";
            else if (iQueryNo == 7)
                sSql = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + sSubSQL.Trim() + "' order by AUTOINC desc";
            else if (iQueryNo == 8)
                sSql = "select EMPCODE,LEAVE_CODE,START_DATE,END_DATE from EMPLEAVE where AUTOINC = " + sSubSQL;

            else if (iQueryNo == 9)
                sSql = "select ATTACHMENT1 from EMPLEAVE where ID = " + sSubSQL;
            else if (iQueryNo == 10)
                sSql = "select AMPM from EMPLEAVE where ID = " + sSubSQL + " or CANNUID = " + sSubSQL;
            else if (iQueryNo == 11)
                sSql = "select SUPPDOC2_TOTALSEND from EMPLEAVE where ID = " + sSubSQL;

            else if (iQueryNo == 12)
                sSql = "select sum(DAY) as DAYS from EMPLEAVE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and APRROVED = 'Y' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + sYear + "'";
            else if (iQueryNo == 13)
                sSql = "select sum(DAY) as DAYS from EMPLEAVE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR < '" + sYear + "'";
            else if (iQueryNo == 14)
                sSql = "select sum(DAY) as DAYS from EMPLEAVE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + sYear + "' and MATE = '" + sSubSQL.Trim() + "'";

            else if (iQueryNo == 15)
                sSql = "select " + sSubSQL + " as UNITS from EMPLEAVE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and APRROVED = 'Y' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + sYear + "'";
            else if (iQueryNo == 16)
                sSql = "select " + sSubSQL + " as UNITS from EMPLEAVE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR < '" + sYear + "'";
            else if (iQueryNo == 17)
                sSql = "select " + sSubSQL + " as UNITS from EMPLEAVE where LEAVE_CODE = " + p + "CODE and APRROVED = 'Y' and EMPCODE = " + p + "EMP and PERIOD = " + p + "YEAR";
            else if (iQueryNo == 18)
                sSql = "select " + sSubSQL + " as UNITS from EMPLEAVE where LEAVE_CODE = " + p + "CODE and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = " + p + "EMP and PERIOD < " + p + "YEAR";

            else if (iQueryNo == 19)
                sSql = "select sum(DAY) as DAYS from EMPLEAVE where LEAVE_CODE = '" + ELeaveSession.ChildMaxDayLv + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + sYear + "'";
            else if (iQueryNo == 20)
                sSql = "select sum(DAY) as DAYS from EMPLEAVE where LEAVE_CODE = '" + ELeaveSession.ChildMaxDayLv + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + LoginSession.Year + "'";
            else if (iQueryNo == 21)
                sSql = "SELECT SUM(DAY) AS DAYS FROM EMPLEAVE WHERE LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + sYear + "' " + sSubSQL +   " " ;
            else if (iQueryNo == 22)
                sSql = "SELECT " + sSubSQL + " FROM EMPLEAVE WHERE EMPCODE=" + p + "EMP " + sLeaveCode + " ORDER BY " + sYear;
            // The three shared parameters are built only for the queries whose SQL contains those
            // placeholders. The leave code and employee are trimmed; sYear is not.
            if (iQueryNo == 1 || iQueryNo == 17 || iQueryNo == 18)
                dnParam = new Dictionary<string, object> { { p + "CODE", sLeaveCode.Trim() }, { p + "EMP", sEmpNo.Trim() }, { p + "YEAR", sYear } };
            // This must follow the line above, because the dictionary exists only after it; CHILD
            // appears only in query 1's SQL.
            if (iQueryNo == 1) dnParam.Add(p + "CHILD", sChild.Trim());
            // Query 22 binds only the employee, without trimming. The rest of its WHERE and ORDER
            // BY text comes from the caller.
            if (iQueryNo == 22) dnParam = new Dictionary<string, object> { { p + "EMP", sEmpNo } };

            dt = new DataTable();
            // A null dictionary is passed through for the string-built queries.
            bool bOpen = DbConn.OpenTable(sSql, ref dt, dnParam);
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion

        #region LEAVE SUPPORTING DOC TABLE
        /// <summary>
        /// Lists leave records that carry a given SUPPDOC2 status, each joined to its employee for
        /// the name, number and department. Records with APRROVED 'Z' are left out. Rows are sorted
        /// by employee name, leave code and start date. Reference is returned under the alias
        /// SUPPDOC2_No, and EmpLeave.ID under Id.
        /// </summary>
        public bool OpenTableEmpLeaveEmployee(ref DbConnect DbConn, string sStatus, ref DataTable dt, int iQueryNo)
        {
            string sSql = "";
            // sStatus is joined into the SQL as a quoted literal. Only query 1 exists; other
            // numbers send empty SQL.
            if (iQueryNo == 1)
                sSql = "select Employee.Emp_Name as [Emp_Name], EmpLeave.Leave_Code as [Leave_Code], EmpLeave.Start_Date as [Start_Date], EmpLeave.End_Date as [End_Date], EmpLeave.SUPPDOC2 as [SUPPDOC2], EmpLeave.Reference as [SUPPDOC2_No], EmpLeave.ID as [Id], EmpLeave.SUPPDOC2_Date as [SUPPDOC2_Date], EmpLeave.SUPPDOC2_SENDDATE as [SUPPDOC2_SENDDATE], Employee.Emp_No as [Emp_No], Employee.[Department_Code], EmpLeave.Day as Day, EmpLeave.AMPM, EmpLeave.SUPPDOC2_TOTALSEND from EmpLeave, Employee where Employee.Emp_No = EmpLeave.EmpCode and empLeave.SUPPDOC2='" + sStatus + "' and empLeave.Aprroved <> 'Z' order by Employee.EMP_NAME,EmpLeave.Leave_Code, EmpLeave.Start_Date";

            dt = new DataTable();
            // No parameter dictionary is passed, because the status is already inside the SQL
            // text.
            bool bOpen = DbConn.OpenTable(sSql, ref dt);
            if (!bOpen) ErrMsg = DbConn.ErrMsg;
            return bOpen;
        }
        #endregion
    }
}
