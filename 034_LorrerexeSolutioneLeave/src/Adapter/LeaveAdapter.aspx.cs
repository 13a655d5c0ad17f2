/*
 * Supplies lookup helpers to the leave pages: the mail server and domains, an employee's company,
 * name, e-mail, password or other field, code descriptions, and allocation or leave-set rows. Each
 * method returns true on success and hands its data back through ref or out parameters. When a
 * query through DbConn fails, the method copies DbConn.ErrMsg into ErrMsg; when a company database
 * cannot be opened, it writes its own message. Employee lookups first read EMPCOM from the setup
 * table for that employee. That value decides whether to open another company's database with
 * OpenCrossDB, read the employee there, and close it with CloseCrossDB. Allocation and leave-set
 * lookups try the most specific scope first, usually scheme plus company, and widen step by step
 * until a query returns rows.
 */
#region Using Directives
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;


using Lorrerex.eSolution.eLeave;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Infragistics.WebUI.UltraWebGrid;
#endregion

namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Where the mail server and domains come from depends on config and session. A non-empty
        /// SettingCompany app setting makes the session values win outright, even when they are
        /// blank. Otherwise the session is used only when both SMTPServer and Domain are set. If
        /// either is blank, the first row of the e-setup table supplies SMTP_ADD, DOMAIN and
        /// DOMAIN2. An empty setup table leaves all three ref values as the caller passed them. The
        /// method returns false only when the setup table cannot be read.
        /// </summary>
        public bool GetMailServerDomain(ref DbConnect DbConn, ref string sMailServer, ref string sDomain, ref string sDomain2)
        {
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
            {
                sMailServer = LoginSession.SMTPServer;
                sDomain = LoginSession.Domain;
                sDomain2 = LoginSession.Domain2;
            }
            else
            {
                // Domain2 is not part of this test, so a session with a server and domain but a
                // blank Domain2 still takes the session branch and returns that blank Domain2.
                if (string.IsNullOrEmpty(LoginSession.SMTPServer) || string.IsNullOrEmpty(LoginSession.Domain))
                {
                    DataTable dtESetup = new DataTable();
                    if (!OpenTableESetup2(ref DbConn, ref dtESetup, 1))
                        return false;

                    if (dtESetup.Rows.Count > 0)
                    {
                        DataRow dataRow = dtESetup.Rows[0];

                        sMailServer = dataRow["SMTP_ADD"].ToString().Trim();
                        sDomain = dataRow["DOMAIN"].ToString().Trim();
                        sDomain2 = dataRow["DOMAIN2"].ToString().Trim();
                    }
                }
                else
                {
                    sMailServer = LoginSession.SMTPServer;
                    sDomain = LoginSession.Domain;
                    sDomain2 = LoginSession.Domain2;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when sCheckString already appears among the first iMaxIndex slots, and
        /// true otherwise. The comparison is exact and case-sensitive. Null and empty slots are
        /// skipped, so an empty sCheckString is never reported as a duplicate. Example: {"A", "",
        /// "B"} with "B" and iMaxIndex 2 checks only "A" and "", so it returns true. An iMaxIndex
        /// of 0 returns true at once. An iMaxIndex larger than the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool CheckNoDuplicateString(string[] sArrayString, string sCheckString, int iMaxIndex)
        {
            for (int i = 0; i < iMaxIndex; i++)
            {
                if (sArrayString[i] != null)
                {
                    if (sArrayString[i] != "")
                    {
                        if (sArrayString[i] == sCheckString)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Appends to the ref string with a separator, but puts no separator before the first item.
        /// Example: source "" plus "X" gives "X", and source "A" plus "X" with ", " gives "A, X".
        /// Only the source is checked for emptiness, so an empty sAdditionalText still adds the
        /// separator, turning "A" into "A, ".
        /// </summary>
        public void AddText(ref String sSource, string sAdditionalText, string sSeparator)
        {
            if (String.IsNullOrEmpty(sSource))
                sSource = sAdditionalText;
            else
                sSource = sSource + sSeparator + sAdditionalText;
        }

        /// <summary>
        /// Finds which company the employee belongs to, opens that company's database on
        /// CrossDbConn and builds the returned value from two tables there. The output starts as ""
        /// and becomes the employee row's NEW_IC. A row in the IntPass table then replaces it with
        /// that row's PASSWORD. If neither table has a row, the result is "".
        /// </summary>
        public bool GetEmpPwd(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, out string sEmpPwdReturn)
        {
            sEmpPwdReturn = "";

            String sEmpCompany = "";
            DataTable dtSetup = new DataTable();

            if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2))
                return false;
            if (dtSetup.Rows.Count > 0)
            {
                DataRow drSetup = dtSetup.Rows[0];
                sEmpCompany = drSetup["EMPCOM"].ToString().Trim();
            }
            // No setup row, or a blank EMPCOM, means the employee is treated as belonging to the
            // logged-in company.
            if (sEmpCompany == "")
                sEmpCompany = LoginSession.Company;

            // The database is opened through OpenCrossDB even when the resolved company is the
            // login company; GetEmpName instead reads the local connection in that case.
            if (!OpenCrossDB(ref CrossDbConn, sEmpCompany))
            {
                ErrMsg = "Can't open " + sEmpCompany + " database.";
                return false;
            }

            DataTable dtEmployee = new DataTable();

            #region Get Employee

            if (!OpenTableEmployee(ref CrossDbConn, sEmpNo, "", ref dtEmployee, 41))
            {
                return false;
            }
            if (dtEmployee.Rows.Count > 0)
            {
                DataRow dataRowEmployee = dtEmployee.Rows[0];
                sEmpPwdReturn = dataRowEmployee["NEW_IC"].ToString().Trim();                
            }

            DataTable dtIntPass = new DataTable();

            if (!OpenTableIntPass(ref CrossDbConn, sEmpNo, ref dtIntPass, 1))
            {
                return false;
            }
            if (dtIntPass.Rows.Count > 0)
            {
                DataRow dataRowIntPass = dtIntPass.Rows[0];
                sEmpPwdReturn = dataRowIntPass["PASSWORD"].ToString().Trim();
            }

            // With RijndaelPwdEncrypt set to "1" or "2" the value is returned exactly as read. Any
            // other setting, including an empty one, passes it through Misc.HexEncrypt first.
            if (LoginSession.RijndaelPwdEncrypt == "1" || LoginSession.RijndaelPwdEncrypt== "2")
            {
            }
            else
                sEmpPwdReturn = Misc.HexEncrypt(sEmpPwdReturn);

            // The cross-company connection is closed here, once both the employee and the IntPass
            // reads have succeeded.
            CloseCrossDB(ref CrossDbConn);

            return true;
            #endregion
        }

        /// <summary>
        /// Resolves the employee's company the same way as GetEmpPwd, falling back to the login
        /// company. It then returns the trimmed EMAIL_AC_NO from the first employee row in that
        /// company's database. When no row is found, the output stays "".
        /// </summary>
        public bool GetEmpEmail(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, out string sEmpEmailReturn)
        {
            sEmpEmailReturn = "";

            String sEmpCompany = "";
            DataTable dtSetup = new DataTable();

            if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2))
                return false;
            if (dtSetup.Rows.Count > 0)
            {
                DataRow drSetup = dtSetup.Rows[0];
                sEmpCompany = drSetup["EMPCOM"].ToString().Trim();
            }
            if (sEmpCompany == "")
                sEmpCompany = LoginSession.Company;

            if (!OpenCrossDB(ref CrossDbConn, sEmpCompany))
            {
                ErrMsg = "Can't open " + sEmpCompany + " database.";
                return false;
            }

            DataTable dtEmployee = new DataTable();

            #region Get Employee

            if (!OpenTableEmployee(ref CrossDbConn, sEmpNo, "", ref dtEmployee, 41))
            {
                return false;
            }
            if (dtEmployee.Rows.Count > 0)
            {
                DataRow dataRowEmployee = dtEmployee.Rows[0];
                sEmpEmailReturn = dataRowEmployee["EMAIL_AC_NO"].ToString().Trim();
            }

            CloseCrossDB(ref CrossDbConn);

            return true;
            #endregion
        }

        /// <summary>
        /// The output defaults to the employee number itself, so in the same-company path the
        /// caller gets something printable even when there is no row or the names are blank. Only
        /// an EMPCOM that is both non-empty and different from the login company sends the lookup
        /// to another database. Every other case reads the local DbConn.
        /// </summary>
        public bool GetEmpName(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, out string sEmpNameReturn)
        {
            sEmpNameReturn = sEmpNo;
            
            String sEmpCompany = "";
            DataTable dtSetup = new DataTable();

            #region Open
            if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2))
                return false;
            if (dtSetup.Rows.Count > 0)
            {
                DataRow drSetup = dtSetup.Rows[0];
                sEmpCompany = drSetup["EMPCOM"].ToString().Trim();
            }
            #endregion

            if (sEmpCompany != "" && sEmpCompany != LoginSession.Company)
            {
                #region Cross
                // GetCrossCompanyEmpName resets the out value to "", so an employee missing from
                // the other company comes back as an empty string, not as the employee number.
                if (!GetCrossCompanyEmpName(ref CrossDbConn, sEmpNo, sEmpCompany, out sEmpNameReturn))
                    return false;
                #endregion
            }
            else
            {
                #region In Same Company
                // OpenTableEmployee is given a null reference here and must create the table
                // itself; the same holds in GetCrossCompanyEmpName and GetEmpData.
                DataTable dtEmployee = null;
                if (!OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtEmployee, 41))
                    return false;

                if (dtEmployee.Rows.Count > 0)
                {
                    DataRow dataRowEmployee = dtEmployee.Rows[0];

                    // The alias wins unless ViewLvByName is "1"; EMP_NAME is the fallback.
                    // Example: alias "Jo", name "Joanne", ViewLvByName "0" gives "Jo". With
                    // ViewLvByName "1" it gives "Joanne". If both fields are blank the employee
                    // number is kept.
                    if (dataRowEmployee["EMP_ALIAS"].ToString().Trim() != "" && ELeaveSession.ViewLvByName != "1")
                        sEmpNameReturn = dataRowEmployee["EMP_ALIAS"].ToString().Trim();
                    else if (dataRowEmployee["EMP_NAME"].ToString().Trim() != "")
                        sEmpNameReturn = dataRowEmployee["EMP_NAME"].ToString().Trim();
                }
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Opens the named company's database and reads the employee with the same query mode (41)
        /// that GetEmpName uses. It picks alias or name by the same rule, then closes the
        /// connection. The output starts as "", so an empty string means no row or blank names.
        /// </summary>
        public bool GetCrossCompanyEmpName(ref DbConnect CrossDbConn, string sEmpNo, string sOCompany, out string sEmpNameReturn)
        {
            sEmpNameReturn = "";
            if (!OpenCrossDB(ref CrossDbConn, sOCompany))
            {
                ErrMsg = "Can't open " + sOCompany + " database.";
                return false;
            }

            DataTable dtEmployee = null;
            if (!OpenTableEmployee(ref CrossDbConn, sEmpNo, "", ref dtEmployee, 41))
                return false;

            if (dtEmployee.Rows.Count > 0)
            {
                DataRow dataRowEmployee = dtEmployee.Rows[0];

                if (dataRowEmployee["EMP_ALIAS"].ToString().Trim() != "" && ELeaveSession.ViewLvByName != "1")
                    sEmpNameReturn = dataRowEmployee["EMP_ALIAS"].ToString().Trim();
                else if (dataRowEmployee["EMP_NAME"].ToString().Trim() != "")
                    sEmpNameReturn = dataRowEmployee["EMP_NAME"].ToString().Trim();
            }
            CloseCrossDB(ref CrossDbConn);

            return true;
        }

        /// <summary>
        /// Returns one column, named by sField, for the employee; the employee number is the
        /// default. A non-blank field value replaces that default. Unlike GetEmpName, any non-empty
        /// EMPCOM takes the cross-company branch, even one equal to the login company. The DataRow
        /// indexer throws ArgumentException if sField is not a column of the returned table.
        /// </summary>
        public bool GetEmpData(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, string sField, out string sEmpReturn)
        {
            sEmpReturn = sEmpNo;
            String sComp = "";
            DataTable dtSetup = new DataTable();

            #region Open
            if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2))
                return false;
            if (dtSetup.Rows.Count > 0)
            {
                DataRow drSetup = dtSetup.Rows[0];
                sComp = drSetup["EMPCOM"].ToString().Trim();
            }
            #endregion

            if (sComp != "")
            {
                #region Cross
                if (!OpenCrossDB(ref CrossDbConn, sComp))
                {
                    ErrMsg = "Can't open " + sComp + " database.";
                    return false;
                }
                
                DataTable dtEmployee = null;
                // Mode 45 receives sField, whereas the same-company branch below uses mode 41 with
                // an empty field; the column read afterwards is sField in both.
                if (!OpenTableEmployee(ref CrossDbConn, sEmpNo, sField, ref dtEmployee, 45))
                    return false;

                if (dtEmployee.Rows.Count > 0)
                {
                    DataRow dataRowEmployee = dtEmployee.Rows[0];

                    if (dataRowEmployee[sField].ToString().Trim() != "")
                        sEmpReturn = dataRowEmployee[sField].ToString().Trim();
                }

                CloseCrossDB(ref CrossDbConn);
                #endregion
            }
            else
            {
                #region In Same Company
                DataTable dtEmployee = null;
                if (!OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtEmployee, 41))
                    return false;

                if (dtEmployee.Rows.Count > 0)
                {
                    DataRow dataRowEmployee = dtEmployee.Rows[0];

                    if (dataRowEmployee[sField].ToString().Trim() != "")
                        sEmpReturn = dataRowEmployee[sField].ToString().Trim();
                }
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Same company resolution as the string overload, but the caller gets the whole employee
        /// table instead of one trimmed value. Both branches use mode 45 with sField. dtEmployee is
        /// set to an empty table first, so a failure while reading the setup table still leaves the
        /// caller with a non-null, empty table.
        /// </summary>
        public bool GetEmpData(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, string sField, out DataTable dtEmployee)
        {
            String sComp = "";
            dtEmployee = new DataTable();

            DataTable dtSetup = new DataTable();

            #region Open
            if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2))
                return false;
            if (dtSetup.Rows.Count > 0)
            {
                DataRow drSetup = dtSetup.Rows[0];
                sComp = drSetup["EMPCOM"].ToString().Trim();
                drSetup = null;
            }
            // The setup table is only needed to read EMPCOM, so it is disposed before the employee
            // query runs.
            dtSetup.Dispose();
            #endregion

            if (sComp != "")
            {
                #region Cross
                if (!OpenCrossDB(ref CrossDbConn, sComp))
                {
                    ErrMsg = "Can't open " + sComp + " database.";
                    return false;
                }

                if (!OpenTableEmployee(ref CrossDbConn, sEmpNo, sField, ref dtEmployee, 45))
                    return false;

                CloseCrossDB(ref CrossDbConn);
                #endregion
            }
            else
            {
                #region In Same Company
                if (!OpenTableEmployee(ref DbConn, sEmpNo, sField, ref dtEmployee, 45))
                    return false;
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Decides the employee's company, starting from the login company. An employee found by
        /// EMP_NO in the local database keeps that default. Otherwise the setup table's EMPCOM is
        /// used. A setup row whose EMPCOM is blank sets the output to "" rather than to the login
        /// company, and no setup row at all keeps the login company.
        /// </summary>
        public bool GetEmpCompany(ref DbConnect DbConn, ref DbConnect CrossDbConn, string sEmpNo, out string sEmpComp)
        {
            sEmpComp = LoginSession.Company;
            DataTable dtEmployee = new DataTable();

            #region
            // Mode 45 with the field "EMP_NO" is used only to test whether the employee exists
            // locally; the row contents are not read.
            if (!OpenTableEmployee(ref DbConn, sEmpNo, "EMP_NO", ref dtEmployee, 45))
                return false;

            if (dtEmployee.Rows.Count > 0)
            {
                // found in local db, go ahead.               
            }
            else
            {
                // not found in local db, 
                // either that employee doesn't exist in any cross company or
                // that employee got transfer to another company                                               

                DataTable dtSetup = new DataTable();
                if (!OpenTableSetup(ref DbConn, sEmpNo, ref dtSetup, 2)) return false;
                if (dtSetup.Rows.Count > 0)
                {
                    DataRow drSetup = dtSetup.Rows[0];
                    sEmpComp = drSetup["EMPCOM"].ToString().Trim();
                }
                dtSetup.Dispose();
            }
            dtEmployee.Dispose();
            return true;
            #endregion
        }

        /// <summary>
        /// Finds who approves certificates for one leave code. It looks only at LEA codes that have
        /// a non-empty CERTAPPR and no leave scheme or company. Of the matching rows, ordered by
        /// DESC, only the first is used. A blank HR_EMP_NO in that row falls back to the session's
        /// HREmpNo. If no row matches, sApprovalCode keeps the caller's value and the method still
        /// returns true.
        /// </summary>
        public bool GetCertApproval(ref DbConnect DbConn, string sLeaveCode, ref string sApprovalCode)
        {
            // The code is escaped before it is spliced into the SQL text, because this query is
            // built by concatenation rather than through OpenTableCode.
            sLeaveCode = EscapeSqlValue(sLeaveCode);
            DataTable dt = new DataTable();
            string sSql = "SELECT HR_EMP_NO FROM CODE WHERE CATEGORY='LEA' AND (CERTAPPR is not null AND CERTAPPR <> '') AND [CODE]='" + sLeaveCode + "' " +
                " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')" +
                " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " +
                " ORDER BY [DESC]";

            if (!DbConn.FillTable(sSql, false, ref dt))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            if (dt.Rows.Count > 0)
            {
                string sEmpNo = ELeaveSession.HREmpNo;
                if (dt.Rows[0]["HR_EMP_NO"].ToString().Trim() != "")
                {
                    sEmpNo = dt.Rows[0]["HR_EMP_NO"].ToString().Trim();
                }

                sApprovalCode = sEmpNo;
            }

            return true;
        }

        /// <summary>
        /// Loads every LEA code that has a certificate approver and no scheme or company into the
        /// caller's table. It uses the same filter as GetCertApproval, returns the CODE, DESC and
        /// HR_EMP_NO columns, and sorts by DESC. The table is filled as passed in; this method does
        /// not clear it first.
        /// </summary>
        public bool GetCertLeaveCodeTable(ref DbConnect DbConn, ref DataTable dtCode)
        {
            string sSql = "SELECT [CODE],[DESC],HR_EMP_NO FROM CODE WHERE CATEGORY='LEA' AND (CERTAPPR is not null AND CERTAPPR <> '') " +
                " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='')" +
                " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " + 
                " ORDER BY [DESC]";

            if (!DbConn.FillTable(sSql, false, ref dtCode))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }


            return true;
        }

        /// <summary>
        /// Returns the trimmed DESC of the first code row matching the category and code. With no
        /// match it returns "" and true.
        /// </summary>
        public bool GetCodeDescription(ref DbConnect DbConn, string sCode, string sCategory, string sEntpSubSql, out string sDescReturn)
        {
            // An empty sEntpSubSql is replaced by a filter for rows with no company and no scheme.
            // Any other value is passed through as written; the default shows the leading " AND
            // ..." fragment form. A null value is not caught by this test.
            if (sEntpSubSql == "")
                sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            sDescReturn = "";
            DataTable dtCode = new DataTable();

            if (!OpenTableCode(ref DbConn, sCategory, "", sCode, "", sEntpSubSql, ref dtCode, 6))
                return false;

            if (dtCode.Rows.Count > 0)
            {
                DataRow dataRowLeaveCode = dtCode.Rows[0];
                sDescReturn = dataRowLeaveCode["DESC"].ToString().Trim();
            }
            dtCode.Dispose();

            return true;
        }

        /// <summary>
        /// Get Detail Rate Allocating by Leave Scheme, Company, Leave Code and Service Length (In Month)
        /// </summary>
        public bool GetDRAllocate(ref DbConnect DbConn, ref DataTable dtAllocate, string sLeaveSchm, string sCompany, string sLeaveCode, double dDiff, ref bool bDataExist)
        {
            // bDataExist starts true, so it turns false only when all four tiers come back empty.
            bDataExist = true;
            sLeaveSchm = EscapeSqlValue(sLeaveSchm);
            sCompany = EscapeSqlValue(sCompany);
            sLeaveCode = EscapeSqlValue(sLeaveCode);

            string strSql = "";
            // The tier order is scheme plus company, then company with a blank scheme, then scheme
            // with a blank company, then neither. The first tier that returns rows wins, and its
            // rows are ordered by ID.
            for (int i = 0; i < 4; i++)
            {
                // The table is cleared before every tier, which also discards any rows the caller
                // passed in. Whatever the method returns therefore comes from a single tier.
                dtAllocate.Clear();
                if (i == 0)//leaveScheme && company
                    strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm +
                        "' AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                        " AND [FROM] <= " + dDiff.ToString() +
                        " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                else if (i == 1)//company only
                    strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                        " AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode +
                        "' AND [FROM] <= " + dDiff.ToString() +
                        " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                else if (i == 2)//scheme only
                {
                    // Only for the leave code "ANNU" do the scheme-only and leave-only tiers also
                    // accept rows with a blank LEAVE_CODE; the first two tiers always require an
                    // exact code.
                    if (sLeaveCode == "ANNU")
                        strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm + "'" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND (LEAVE_CODE = '" + sLeaveCode + "' OR LEAVE_CODE IS NULL OR LEAVE_CODE='')" +
                            " AND [FROM] <= " + dDiff.ToString() +
                            " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                    else
                        strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm + "'" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode +
                            "' AND [FROM] <= " + dDiff.ToString() +
                            " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                }
                else if (i == 3)//Leave Only
                {
                    if (sLeaveCode == "ANNU")
                        strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND (LEAVE_CODE = '" + sLeaveCode + "' OR LEAVE_CODE IS NULL OR LEAVE_CODE='')" +
                            " AND [FROM] <= " + dDiff.ToString() +
                            " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                    else
                        strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode +
                            "' AND [FROM] <= " + dDiff.ToString() +
                            " AND [TO] > " + dDiff.ToString() + " order by [ID]";
                }

                if (!DbConn.FillTable(strSql, false, ref dtAllocate))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                else
                {
                    if (dtAllocate.Rows.Count > 0)
                    {
                        break;
                    }
                    else
                    {
                        // Reaching this point on the last tier means no scope matched. The table
                        // is left empty and bDataExist is set false, but the method still returns
                        // true.
                        if (i == 3)
                        {
                            bDataExist = false;
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Finds allocation rows whose ENTILEMENT is at least dCurEnt. Example: with dCurEnt 14,
        /// rows holding 12, 14 and 16 yield the 14 and 16 rows. The tiers run in the same scope
        /// order as GetDRAllocate, and each runs only when the one before returned nothing. There
        /// is no bDataExist flag; an empty table after the last query is the not-found signal, and
        /// the method still returns true.
        /// </summary>
        public bool GetAllocateToCompare(ref DbConnect DbConn, ref DataTable dtAllocate, string sLeaveSchm, string sCompany, string sLeaveCode, double dCurEnt)
        {
            sLeaveSchm = EscapeSqlValue(sLeaveSchm);
            sCompany = EscapeSqlValue(sCompany);
            sLeaveCode = EscapeSqlValue(sLeaveCode);

            //Compare >=
            string strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm +
                "' AND COMPANY_CODE='" + sCompany +
                "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                " AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [FROM]";

            // The first tier is ordered by FROM, while the three fallback tiers are ordered by ID.
            if (!DbConn.FillTable(strSql, false, ref dtAllocate))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (dtAllocate.Rows.Count <= 0)
            {
                // Clearing before each fallback keeps the result limited to one tier's rows.
                dtAllocate.Clear();

                strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                    " AND COMPANY_CODE='" + sCompany +
                    "' AND LEAVE_CODE = '" + sLeaveCode +
                    "' AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [ID]";

                if (!DbConn.FillTable(strSql, false, ref dtAllocate))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                if (dtAllocate.Rows.Count <= 0)
                {
                    dtAllocate.Clear();

                    // As in GetDRAllocate, only "ANNU" widens the scheme-only and leave-only tiers
                    // to rows with a blank LEAVE_CODE.
                    if (sLeaveCode == "ANNU")
                        strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm + "'" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND (LEAVE_CODE = '" + sLeaveCode + "' OR LEAVE_CODE IS NULL OR LEAVE_CODE='')" +
                            " AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [ID]";
                    else
                        strSql = "select * from ALLOCATE where CODE='" + sLeaveSchm + "'" +
                            " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode +
                            "' AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [ID]";

                    if (!DbConn.FillTable(strSql, false, ref dtAllocate))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }

                    if (dtAllocate.Rows.Count <= 0)
                    {
                        dtAllocate.Clear();

                        if (sLeaveCode == "ANNU")
                            strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                                " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                                " AND (LEAVE_CODE = '" + sLeaveCode + "' OR LEAVE_CODE IS NULL OR LEAVE_CODE='')" +
                                " AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [ID]";
                        else
                            strSql = "select * from ALLOCATE where (CODE='' OR CODE IS NULL)" +
                                " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                                " AND LEAVE_CODE = '" + sLeaveCode +
                                "' AND ENTILEMENT >= " + dCurEnt.ToString() + " order by [ID]";

                        if (!DbConn.FillTable(strSql, false, ref dtAllocate))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                    }
                }
            }

            return true;
        }        

        /// <summary>
        /// Searches the prorate allocation table in sixteen tiers. YEAR and LEAVE_CODE must always
        /// match exactly. Tier i covers scope i/4, in the order scheme plus company, company only,
        /// scheme only, and neither. Within each scope, i%4 tries nationality and child nationality
        /// both exact, then nationality exact with child blank, then nationality blank with child
        /// exact, then both blank. Example: i=9 is scheme only, with nationality exact and child
        /// nationality blank. Unlike GetDRAllocate, there is no "ANNU" widening here.
        /// </summary>
        public bool GetDRProrateAllocate(ref DbConnect DbConn, ref DataTable dtAllocate, string sLeaveSchm, string sCompany, string sYear, string sLeaveCode, string sNationality, string sChildNat, ref bool bDataExist)//leaveScheme && company
        {
            // Set true before the search so that only a miss on all sixteen tiers clears it.
            bDataExist = true;
            sLeaveSchm = EscapeSqlValue(sLeaveSchm);
            sCompany = EscapeSqlValue(sCompany);
            sYear = EscapeSqlValue(sYear);
            sLeaveCode = EscapeSqlValue(sLeaveCode);
            sNationality = EscapeSqlValue(sNationality);
            sChildNat = EscapeSqlValue(sChildNat);

            string strSql = "";
            for (int i = 0; i <= 15; i++)
            {
                // Each tier starts from an empty table, so the rows returned come from exactly one
                // tier.
                dtAllocate.Clear();
                if (i == 0)//leaveScheme && company
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm +
                        "' AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                        " AND YEAR='" + sYear + "' AND NATIONALITY='" + sNationality + "' AND CHILDNAT='" + sChildNat + "' order by [ID]";
                else if (i == 1)//leaveScheme && company
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm +
                        "' AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                        " AND YEAR='" + sYear + "' AND NATIONALITY='" + sNationality + "' AND (CHILDNAT='' OR CHILDNAT IS NULL) order by [ID]";
                else if (i == 2)//leaveScheme && company
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm +
                        "' AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                        " AND YEAR='" + sYear + "' AND (NATIONALITY='' OR NATIONALITY IS NULL) AND CHILDNAT='" + sChildNat + "' order by [ID]";
                else if (i == 3)//leaveScheme && company
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm +
                        "' AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "'" +
                        " AND YEAR='" + sYear + "' AND (NATIONALITY='' OR NATIONALITY IS NULL) AND (CHILDNAT='' OR CHILDNAT IS NULL) order by [ID]";


                else if (i == 4)//company only
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode +
                        "' AND YEAR='" + sYear + "' AND NATIONALITY='" + sNationality + "' AND CHILDNAT='" + sChildNat + "' order by [ID]";
                else if (i == 5)//company only
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode +
                        "' AND YEAR='" + sYear + "' AND NATIONALITY='" + sNationality + "' AND (CHILDNAT='' OR CHILDNAT IS NULL) order by [ID]";
                else if (i == 6)//company only
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode +
                        "' AND YEAR='" + sYear + "' AND (NATIONALITY='' OR NATIONALITY IS NULL) AND CHILDNAT='" + sChildNat + "' order by [ID]";
                else if (i == 7)//company only
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND COMPANY_CODE='" + sCompany +
                        "' AND LEAVE_CODE = '" + sLeaveCode + "' AND YEAR='" + sYear + "'" +
                        " AND (NATIONALITY='' OR NATIONALITY IS NULL) AND (CHILDNAT='' OR CHILDNAT IS NULL) order by [ID]";


                else if (i == 8)//scheme only
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm + "'" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND NATIONALITY='" + sNationality + "' AND CHILDNAT='" + sChildNat + "' " +
                            " order by [ID]";
                else if (i == 9)//scheme only
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm + "'" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND NATIONALITY='" + sNationality + "' AND (CHILDNAT='' OR CHILDNAT IS NULL)" +
                            " order by [ID]";
                else if (i == 10)//scheme only
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm + "'" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND (NATIONALITY='' OR NATIONALITY IS NULL) AND CHILDNAT='" + sChildNat + "'" +
                            " order by [ID]";
                else if (i == 11)//scheme only
                    strSql = "select * from PRORATEALLOCATE where LEAVE_SCHEME='" + sLeaveSchm + "'" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND (NATIONALITY='' OR NATIONALITY IS NULL) AND (CHILDNAT='' OR CHILDNAT IS NULL)" +
                            " order by [ID]";


                else if (i == 12)//Leave Only!
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND NATIONALITY='" + sNationality + "' AND CHILDNAT='" + sChildNat + "' order by [ID]";
                else if (i == 13)//Leave Only!
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND NATIONALITY='" + sNationality + "' AND (CHILDNAT='' OR CHILDNAT IS NULL) order by [ID]";
                else if (i == 14)//Leave Only!
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND (NATIONALITY='' OR NATIONALITY IS NULL) AND CHILDNAT='" + sChildNat + "'  order by [ID]";
                else if (i == 15)//Leave Only!
                    strSql = "select * from PRORATEALLOCATE where (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" +
                        " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)" +
                            " AND LEAVE_CODE = '" + sLeaveCode + "'" +
                            " AND YEAR='" + sYear + "'" +
                            " AND (NATIONALITY='' OR NATIONALITY IS NULL) AND (CHILDNAT='' OR CHILDNAT IS NULL)" +
                            "  order by [ID]";

                if (!DbConn.FillTable(strSql, false, ref dtAllocate))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                else
                {
                    if (dtAllocate.Rows.Count > 0)
                    {
                        break;
                    }
                    else
                    {
                        // After the last tier the table is empty, bDataExist is false, and the
                        // method still returns true.
                        if (i == 15)
                        {
                            bDataExist = false;
                            break;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Get Prorate Allocate Detail
        /// </summary>
        public bool GetDrProrateDetail(ref DbConnect DbConn, ref DataTable dt, string sLeaveSchm, string sCompany, string sYear, string sLeaveCode)
        {
            sLeaveSchm = EscapeSqlValue(sLeaveSchm);
            sCompany = EscapeSqlValue(sCompany);
            sYear = EscapeSqlValue(sYear);
            sLeaveCode = EscapeSqlValue(sLeaveCode);

            for (int i = 0; i <= 3; i++)
            {
                // The year and leave-code filter is rebuilt on every pass, and the switch below
                // appends only the scope condition for that tier.
                string sSql = "select * from PRORATE_ALLOCATE_MASTER m inner join PRORATE_ALLOCATE_DETAIL d on d.LINK_ID = m.ID WHERE m.YEAR='" + sYear + "' AND m.LEAVE_CODE='" + sLeaveCode + "' ";
                switch (i)
                {
                    case 0:
                        sSql += " AND m.COMPANY_CODE='" + sCompany + "' AND m.LEAVE_SCHEME='" + sLeaveSchm + "' ";
                        break;
                    case 1:
                        sSql += " AND m.COMPANY_CODE='" + sCompany + "' AND (m.LEAVE_SCHEME='' OR m.LEAVE_SCHEME is null) ";
                        break;
                    case 2:
                        sSql += " AND (m.COMPANY_CODE='' OR m.COMPANY_CODE is null) AND m.LEAVE_SCHEME='" + sLeaveSchm + "' ";
                        break;
                    case 3:
                        sSql += " AND (m.COMPANY_CODE='' OR m.COMPANY_CODE is null) AND (m.LEAVE_SCHEME='' OR m.LEAVE_SCHEME is null) ";
                        break;
                }

                // No Clear is needed between tiers: a tier that returns rows ends the method, so
                // earlier passes leave nothing behind.
                if (!DbConn.FillTable(sSql, false, ref dt))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            dt = new DataTable();

            return false;
        }

        /// <summary>
        /// Get Leave Set Detail By Leave Scheme, Company, Leave Code and Year
        /// </summary>
        public bool GetDRLeaveSet(ref DbConnect DbConn, ref DataTable dtLeaveSetDetail, string sLeaveScheme, string sCompanyCode, string sLeaveCode, string sYear, ref bool bDataExist)
        {
            bool bOk = false;

            bOk = OpenTableLeaveSet(ref DbConn, sCompanyCode, sLeaveScheme, sLeaveCode, sYear, ref dtLeaveSetDetail, 1);
            if (!bOk)
                return false;
            if (dtLeaveSetDetail.Rows.Count <= 0)
            {
                //try company no scheme
                dtLeaveSetDetail.Clear();
                bOk = OpenTableLeaveSet(ref DbConn, sCompanyCode, "", sLeaveCode, sYear, ref dtLeaveSetDetail, 4);
                if (!bOk)
                    return false;
                if (dtLeaveSetDetail.Rows.Count <= 0)
                {
                    dtLeaveSetDetail.Clear();
                    //try scheme no company
                    bOk = OpenTableLeaveSet(ref DbConn, "", sLeaveScheme, sLeaveCode, sYear, ref dtLeaveSetDetail, 2);
                    if (!bOk)
                        return false;
                    if (dtLeaveSetDetail.Rows.Count <= 0)
                    {
                        dtLeaveSetDetail.Clear();
                        //try get leave only practice
                        bOk = OpenTableLeaveSet(ref DbConn, "", "", sLeaveCode, sYear, ref dtLeaveSetDetail, 3);
                        if (!bOk)
                            return false;

                        // No scope matched. The table is left empty and the method still returns
                        // true; bDataExist is the only not-found signal.
                        if (dtLeaveSetDetail.Rows.Count <= 0)
                        {
                            bDataExist = false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
