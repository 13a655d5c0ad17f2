/*
 * Builds the per-employee portal menu for one company. GetMenuDataSet opens a database connection
 * chosen by the ConnectionType app setting and confirms the employee exists. It then runs a series
 * of lookups that set string flags to "1" for each enabled e-application and for each role the
 * employee holds. Those flags decide which rows go into a five-column MenuItem table, whose URLs
 * all point at ADLogin.aspx and carry the application, target page, access level, company and
 * folder in the query string. The connection and its token live in instance fields shared with
 * CloseDB, which every return path calls once the connection is open.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Language;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Keeps no data between calls except the last error message. Each GetMenuDataSet call creates
    /// a fresh connection and token in the fields below, so a second call on the same instance
    /// replaces whatever the first one left there. The connection is released through CloseDB
    /// before every return.
    /// </summary>
    public class MenuInterface
    {
        #region Class Variables

        // Error message
        protected string sErrMsg;

        /// <summary>
        /// Set from DbConn.ErrMsg whenever a query fails and GetMenuDataSet returns false. It is
        /// never cleared at the start of a call, so after a true result it may still hold text from
        /// an earlier failure.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        //Database connection
        private DbConnect DbConn;

        // DB UTL
        private DbToken tokenDb;

        #endregion

        #region Public Function

        /// <summary>
        /// Get the menu data set for a particular emp no and company
        /// </summary>
        /// <param name="sEmpNo">Emp No</param>
        /// <param name="sTP8Folder">TP8 Folder</param>
        /// <param name="sCompany">Company</param>
        /// <param name="dsMenu">Menu Data Set</param>
        /// <returns>Success/Failure</returns>
        public bool GetMenuDataSet(string sEmpNo, string sTP8Folder, string sCompany, ref DataSet dsMenu)
        {
            // New objects are created on every call, overwriting the fields. CloseDB later sets
            // DbConn back to null, so DbConn only holds a live object while this method is
            // running.
            DbConn = new DbConnect();
            tokenDb = new DbToken();

            // Escaped once here and reused by every query that splices the employee number into a
            // quoted literal; for example O'Neil becomes O''Neil. The parameterised eAppraisal
            // lookup and the "@dm" parameter comparison use the raw sEmpNo instead.
            string sSqlEmpNo = EscapeSql(sEmpNo);

            #region Open DB Connection

            // Both settings are read without a null check, so ConnectionType and WSAdvDBRoot must
            // exist in the configuration or this line throws before any connection is made.
            // Surrounding whitespace is trimmed, but the comparisons below against "ADS",
            // "ADSOLEDB" and "SQL" are case-sensitive.
            string sDbType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            string sAdvDbRoot = ConfigurationManager.AppSettings["WSAdvDBRoot"].ToString().Trim();
            // The optional folder becomes one extra path level under the root. A root of D:\Adv
            // with folder TP8A gives D:\Adv\TP8A, while a null or empty folder leaves the root
            // unchanged.
            if (!string.IsNullOrEmpty(sTP8Folder))
                sAdvDbRoot = sAdvDbRoot + "\\" + sTP8Folder;

            // Only the two Advantage modes build a file path. For an unrecognised ConnectionType
            // none of the three branches runs, and the token keeps whatever values a new DbToken
            // starts with.
            if (sDbType == "ADS")
            {
                tokenDb.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                // Each company has its own data dictionary file named after it. With the root
                // above and company ACME this yields D:\Adv\TP8A\Company\ACME\ACME.add.
                tokenDb.Database = sAdvDbRoot + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                tokenDb.User = "DB_USER";
                tokenDb.Id = "DB_PASSWORD";
                tokenDb.DbSource = DbSource.ADS;
                // Advantage connections mark named parameters with a colon and SQL Server with an
                // at sign. The eAppraisal lookup further down builds its placeholder and
                // dictionary key from DbConn.ParamSyntax.
                tokenDb.ParamSyntax = ":";
            }
            else if (sDbType == "ADSOLEDB")
            {
                // Same server, path, credentials and parameter marker as the ADS branch; only the
                // DbSource value differs.
                tokenDb.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                tokenDb.Database = sAdvDbRoot + "\\Company\\" + sCompany + "\\" + sCompany + ".add";
                tokenDb.User = "DB_USER";
                tokenDb.Id = "DB_PASSWORD";
                tokenDb.DbSource = DbSource.ADSOLEDB;
                tokenDb.ParamSyntax = ":";
            }
            else if (sDbType == "SQL")
            {
                // For SQL Server the company code is used directly as the database name. The
                // Advantage root and folder computed above play no part in this branch.
                tokenDb.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                tokenDb.Database = sCompany;
                tokenDb.User = "DB_USER";
                tokenDb.Id = "DB_PASSWORD";
                tokenDb.DbSource = DbSource.SQLServer;
                tokenDb.ParamSyntax = "@";
                // The fixed credentials set just above are only defaults. Each one is replaced
                // independently when its SqlUser or SqlPassword setting exists, so either can be
                // overridden without the other.
                if (ConfigurationManager.AppSettings["SqlUser"] != null)
                    tokenDb.User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                    tokenDb.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
            }

            // Both debug options are optional, apply to every connection type and are copied
            // without trimming.
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                tokenDb.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                tokenDb.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // Opens the one connection that every later query in this call reuses. From here on,
            // each failure path copies the error, calls CloseDB and returns false.
            DbConn.OpenConnection(tokenDb);

            #endregion

            #region Check employee

            // Everything after this check depends on bFound. An unknown employee produces no menu
            // table, yet the method still closes the connection and returns true, so a true result
            // does not by itself mean dsMenu gained a MenuItem table.
            bool bFound = false;

            // The existence check matches EMPLOYEE.EMP_NO against the escaped number in a quoted
            // literal. The selected column is never read; only whether a first row comes back
            // matters.
            string sSPName = "select EMP_NO from EMPLOYEE where EMP_NO = '" + sSqlEmpNo + "'";
            IDataReader ReaderEmp = null;

            // FillReader reports failure through its return value and its ErrMsg. The message is
            // copied into sErrMsg before the connection is closed, and the same pattern repeats
            // after every query below.
            bool bStatus = DbConn.FillReader(sSPName, false, ref ReaderEmp);
            if (!bStatus)
            {
                sErrMsg = DbConn.ErrMsg;
                CloseDB();
                return false;
            }
            if (ReaderEmp.Read())
                bFound = true;
            // Each reader is closed before the next query runs on the same connection.
            ReaderEmp.Close();

            #endregion

            if (bFound)
            {
                // Every flag is a string that is either empty or "1". Later blocks test for
                // exactly "1", so any other text, such as "T", would not enable anything.
                string sHasELeave = string.Empty;
                string sHasETraining = string.Empty;
                string sHasETimeClock = string.Empty;
                string sHasEAppraisal = string.Empty;
                string sHasEHR = string.Empty;
                string sHasEEmployee = string.Empty;
                string sHasEClaim = string.Empty;
                string sHasERecruit = string.Empty;
                string sHasEPaySlip = string.Empty;
                string sHasEIRAS = string.Empty;
                string sHasESharing = string.Empty;
                string sHasESupervisor = string.Empty;
                string sHasEEntry = string.Empty;
                string sHasEHRStaff = string.Empty;
                string sHasEDutyRoster = string.Empty;
                // Leading path segment of every generated URL, which gives links such as
                // /eSolution/ADLogin.aspx?eapplication=... .
                string sPrefix = "eSolution";

                #region ESetup0

                // get the esetup0 table details for relevant E-Application
                sSPName = "select PARAM,VALUE,CATEGORY,MEMO from E_SETUP0 where VALUE = 'T'";

                // Only E_SETUP0 rows whose VALUE is exactly 'T' are returned, so an application
                // listed with any other value stays disabled. The rows are loaded into a table
                // named dtESETUP0 inside DbConn.dbDataSet rather than read through a reader.
                bStatus = DbConn.OpenTable(sSPName, false, "dtESETUP0");
                if (!bStatus)
                {
                    sErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                // PARAM is trimmed and upper-cased before matching, so " eLeave " and ELEAVE both
                // switch on eLeave. Unknown PARAM values are ignored, and a duplicate row just
                // sets the same flag again.
                for (int iCount = 0; iCount < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; iCount++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[iCount];

                    if (row["PARAM"].ToString().Trim().ToUpper() == "ELEAVE")
                        sHasELeave = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "ETRAINING")
                        sHasETraining = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "ETIMECLOCK")
                        sHasETimeClock = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "EAPPRAISAL")
                        sHasEAppraisal = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "EHR")
                        sHasEHR = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "EEMPLOYEE")
                        sHasEEmployee = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "ECLAIM")
                        sHasEClaim = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "ERECRUIT")
                        sHasERecruit = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "EPAYSLIP")
                        sHasEPaySlip = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "EIRAS")
                        sHasEIRAS = "1";
                    else if (row["PARAM"].ToString().Trim().ToUpper() == "ESHARING")
                        sHasESharing = "1";
                }

                // The table is disposed after use. The duty-roster lookup below loads its rows
                // under the same name, dtESETUP0.
                DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

                // StartEApplication forces one application on even when E_SETUP0 does not list it.
                // Unlike the table check, this comparison is exact and case-sensitive: eLeave
                // enables eLeave, while ELEAVE enables nothing. It can only add an application; it
                // never turns off one that the table enabled.
                if (ConfigurationManager.AppSettings["StartEApplication"] != null)
                {
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eLeave") sHasELeave = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eTraining") sHasETraining = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eTimeClock") sHasETimeClock = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eAppraisal") sHasEAppraisal = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eHR") sHasEHR = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eEmployee") sHasEEmployee = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eClaim") sHasEClaim = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eRecruit") sHasERecruit = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "ePaySlip") sHasEPaySlip = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eIRAS") sHasEIRAS = "1";
                    if (ConfigurationManager.AppSettings["StartEApplication"].ToString() == "eSharing") sHasESharing = "1";
                }
                #endregion

                #region Check Supervisor
                // The employee counts as a supervisor if any EMPLOYEE row names them in any of the
                // three SUPERVISOR_CODE or STIN columns. This flag drives only the eLeave
                // supervisor links, because eAppraisal and eHR repeat the same search with their
                // own flags.
                sSPName = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from EMPLOYEE where ";
                sSPName += "SUPERVISOR_CODE = '" + sSqlEmpNo + "' or STIN ='" + sSqlEmpNo + "' or ";
                sSPName += "SUPERVISOR_CODE2 = '" + sSqlEmpNo + "' or STIN2 ='" + sSqlEmpNo + "' or ";
                sSPName += "SUPERVISOR_CODE3 = '" + sSqlEmpNo + "' or STIN3 ='" + sSqlEmpNo + "'";

                IDataReader Reader = null;
                bStatus = DbConn.FillReader(sSPName, false, ref Reader);
                if (!bStatus)
                {
                    sErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                // Only the first row is checked, so one subordinate is enough; the number of
                // matches makes no difference.
                if (Reader.Read())
                    sHasESupervisor = "1";
                Reader.Close();

                #endregion

                #region Check Entry
                // Reads the employee's SETUP row. If several rows exist only the first is used,
                // and if none exists both the entry flag and the HR-staff flag stay empty.
                sSPName = "select ENTRY_GROUP,CAT from SETUP where EMPID = '" + sSqlEmpNo + "'";

                IDataReader Reader0 = null;
                bStatus = DbConn.FillReader(sSPName, false, ref Reader0);
                if (!bStatus)
                {
                    sErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                if (Reader0.Read())
                {
                    // Any non-blank ENTRY_GROUP grants the on-behalf entry links for eLeave.
                    if (Reader0.GetValue(0).ToString().Trim() != "")
                        sHasEEntry = "1";

                    // CAT must be exactly "hr" after trimming. The comparison is case-sensitive,
                    // so "HR" does not grant the Super Account leave links.
                    if (Reader0.GetValue(1).ToString().Trim() == "hr")
                        sHasEHRStaff = "1";
                }
                Reader0.Close();

                #endregion

                #region Check OT
                // The employee counts as a duty-roster supervisor when any OT_GRP_EMP row lists
                // them as SUP1, SUP2 or SUP3.
                sSPName = "select EMP_NO from OT_GRP_EMP where ";
                sSPName += "SUP1 = '" + sSqlEmpNo + "' or ";
                sSPName += "SUP2 = '" + sSqlEmpNo + "' or ";
                sSPName += "SUP3 = '" + sSqlEmpNo + "'";

                IDataReader Reader1 = null;
                bStatus = DbConn.FillReader(sSPName, false, ref Reader1);
                if (!bStatus)
                {
                    sErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                if (Reader1.Read())
                    sHasEDutyRoster = "1";
                Reader1.Close();

                #endregion

                // Company-wide switch for the duty roster, read from the SELECTED value of the
                // GLOBAL duty_roster layout row. The Duty Roster link needs both this value and
                // the OT supervisor flag to be "1".
                sSPName = "select FIELD_NAME,SELECTED from OT_LAYOUT where GRID_CODE = 'GLOBAL' and FIELD_NAME = 'duty_roster'";

                bStatus = DbConn.OpenTable(sSPName, false, "dtESETUP0");
                if (!bStatus)
                {
                    sErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                string sDutyRoster = string.Empty; 
                // Only the first matching row is used. With no such row sDutyRoster stays empty
                // and the Duty Roster link is never added.
                if (DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count > 0)
                {
                    DataRow row = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[0];
                    sDutyRoster = row["SELECTED"].ToString().Trim();
                }

                DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

                #region Existing Users

                #region Menu Item Column

                // The five columns are created without a data type, so each holds strings; an
                // OrderNo such as "10" is text. Order numbers restart from 1 within each
                // application.
                DataTable tMenuItem = new DataTable();

                tMenuItem.TableName = "MenuItem";

                DataColumn cEApplication = new DataColumn("EApplication");
                tMenuItem.Columns.Add(cEApplication);

                DataColumn cAccess = new DataColumn("Access");
                tMenuItem.Columns.Add(cAccess);

                DataColumn cName = new DataColumn("Name");
                tMenuItem.Columns.Add(cName);

                DataColumn cURL = new DataColumn("URL");
                tMenuItem.Columns.Add(cURL);

                DataColumn cOrderNo = new DataColumn("OrderNo");
                tMenuItem.Columns.Add(cOrderNo);

                #endregion

                #region E-Application
                // eLeave always adds five employee links once the application is on, followed by
                // three role groups, each gated by a flag computed above. With company ACME and
                // folder TP8A the first URL becomes
                // /eSolution/ADLogin.aspx?eapplication=eLeave&goto=Lv-ApplyLeave&access=emp&company=ACME&root=TP8A.
                // The company and folder are appended as given, and an empty folder leaves root=
                // with no value.
                if (sHasELeave == "1")
                {
                    DataRow rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eLeave";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Apply Leave";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ApplyLeave&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "1";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eLeave";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "View Leave";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ViewLeave&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "2";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eLeave";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Calendar";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Calendar&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "3";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eLeave";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Leave Policy";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Policy&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "4";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eLeave";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Leave Report";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Report&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "5";
                    tMenuItem.Rows.Add(rMenuItem);

                    // Supervisor links use access=sup and order numbers 6 to 9. Apart from the
                    // approval page, they reuse the goto pages of the employee links.
                    if (sHasESupervisor == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "Check/Approve Leave";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-CheckLeave&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "6";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "View Staff Leave";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ViewLeave&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "7";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "Staff Calendar";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Calendar&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "8";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "Staff Report";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Report&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "9";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    // Entry links use access=entry and order numbers 10 to 13.
                    if (sHasEEntry == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Entry";
                        rMenuItem["Name"] = "Apply On Behalf";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ApplyOnBehalf&access=entry&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "10";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Entry";
                        rMenuItem["Name"] = "View Leave On Behalf";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ViewLeave&access=entry&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "11";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Entry";
                        rMenuItem["Name"] = "View Calendar On Behalf";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Calendar&access=entry&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "12";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Entry";
                        rMenuItem["Name"] = "View Report On Behalf";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Report&access=entry&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "13";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    // Super Account links use access=sa and the same order numbers 10 to 13 as the
                    // entry links. An employee with both roles therefore gets two rows per number,
                    // which differ in Access, Name and URL.
                    if (sHasEHRStaff == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Super Account";
                        rMenuItem["Name"] = "Apply Leave";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ApplyLeave&access=sa&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "10";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Super Account";
                        rMenuItem["Name"] = "View Staff Leave";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-ViewLeave&access=sa&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "11";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Super Account";
                        rMenuItem["Name"] = "View Staff Calendar";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Calendar&access=sa&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "12";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eLeave";
                        rMenuItem["Access"] = "Super Account";
                        rMenuItem["Name"] = "View Staff Report";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eLeave&goto=Lv-Report&access=sa&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "13";
                        tMenuItem.Rows.Add(rMenuItem);
                    }
                }

                // eTimeClock links carry no access parameter, unlike the eLeave ones. Daily
                // TimeSheet and Report are always listed once the application is on.
                if (sHasETimeClock == "1")
                {
                    DataRow rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eTimeClock";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Daily TimeSheet";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eTimeClock&goto=TC-DailyTimesheet&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "1";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eTimeClock";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Report";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eTimeClock&goto=TC-Report&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "2";
                    tMenuItem.Rows.Add(rMenuItem);

                    // Order number 3 appears only when both duty-roster conditions hold; otherwise
                    // this application has only links 1 and 2.
                    if (sHasEDutyRoster == "1" && sDutyRoster == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eTimeClock";
                        rMenuItem["Access"] = "Employee";
                        rMenuItem["Name"] = "Duty Roster";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eTimeClock&goto=TC-DutyRoster&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "3";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                }

                // ePaySlip adds two fixed employee links with no role checks and no access
                // parameter.
                if (sHasEPaySlip == "1")
                {
                    DataRow rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "ePaySlip";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "View PaySlip";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=ePaySlip&goto=Pys-ViewPaySlip&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "1";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "ePaySlip";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Change Password";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=ePaySlip&goto=Pys-ChangePassword&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "2";
                    tMenuItem.Rows.Add(rMenuItem);

                }

                // eAppraisal works out its own role flags rather than reusing sHasESupervisor.
                // They are a supervisor flag from the same EMPLOYEE search, an administrator flag
                // from the employee's own E_APPR value, and two visibility switches from E_SETUP0
                // rows in the eAppraisal category.
                if (sHasEAppraisal == "1")
                {
                    string sHasEAView = string.Empty;
                    string sHasESuperVw = string.Empty;
                    string sHasEAViewChart = string.Empty;
                    string sHasEAViewReport = string.Empty;

                    #region Check Supervisor

                    // Same WHERE clause as the earlier supervisor check. The extra E_APPR column
                    // is selected, but only whether a row exists is used.
                    sSPName = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_APPR from EMPLOYEE where ";
                    sSPName += "SUPERVISOR_CODE = '" + sSqlEmpNo + "' or STIN ='" + sSqlEmpNo + "' or ";
                    sSPName += "SUPERVISOR_CODE2 = '" + sSqlEmpNo + "' or STIN2 ='" + sSqlEmpNo + "' or ";
                    sSPName += "SUPERVISOR_CODE3 = '" + sSqlEmpNo + "' or STIN3 ='" + sSqlEmpNo + "'";

                    IDataReader Reader2 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader2);
                    if (!bStatus)
                    {
                        // Goes through the ErrMsg property, which stores into the same sErrMsg
                        // field used by the blocks above.
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    if (Reader2.Read())
                    {
                        sHasESuperVw = "1";
                    }
                    Reader2.Close();

                    // This lookup passes sEmpNo as a named parameter instead of splicing it into
                    // the text. With a ParamSyntax of "@" the text reads EMP_NO = @EMP_NO and the
                    // dictionary key is "@EMP_NO"; with ":" both use :EMP_NO, so the text and the
                    // key always match.
                    sSPName = "select EMP_NO,E_APPR from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";

                    IDataReader Reader3 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader3, new System.Collections.Generic.Dictionary<string, object> { { DbConn.ParamSyntax + "EMP_NO", sEmpNo } });
                    if (!bStatus)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    if (Reader3.Read())
                    {
                        // Only an E_APPR of ADMIN, in any letter case after trimming, makes the
                        // employee an appraisal administrator. Any other value, or a missing row,
                        // leaves sHasEAView empty.
                        if (Reader3.GetValue(1).ToString().Trim().ToUpper() == "ADMIN")
                        {
                            sHasEAView = "1";
                        }

                    }
                    Reader3.Close();

                    #endregion

                    #region Parameter

                    // Reads every eAppraisal parameter regardless of VALUE. Unlike the first
                    // E_SETUP0 query, the stored VALUE itself becomes the switch here.
                    sSPName = "select PARAM,VALUE,MEMO from E_SETUP0 where CATEGORY = 'eAppraisal'";

                    IDataReader Reader7 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader7);
                    if (!bStatus)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    // PARAM names must match exactly, case included, and the VALUE is copied after
                    // trimming. If a name appears twice, the last row read wins, and a switch
                    // shows its links only when its value is exactly "1".
                    while (Reader7.Read())
                    {
                        if (Reader7.GetValue(0).ToString().Trim() == "view_chart")
                            sHasEAViewChart = Reader7.GetValue(1).ToString().Trim();
                        else if (Reader7.GetValue(0).ToString().Trim() == "view_report")
                            sHasEAViewReport = Reader7.GetValue(1).ToString().Trim();
                    }
                    Reader7.Close();

                    #endregion

                    #region eAppraisal Link

                    DataRow rMenuItem = tMenuItem.NewRow();
                    rMenuItem = tMenuItem.NewRow();
                    // Process Form and Result Summary are always present for eAppraisal, while
                    // Report depends on view_report.
                    rMenuItem["EApplication"] = "eAppraisal";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Process Form";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Form&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "1";
                    tMenuItem.Rows.Add(rMenuItem);

                    rMenuItem = tMenuItem.NewRow();
                    rMenuItem["EApplication"] = "eAppraisal";
                    rMenuItem["Access"] = "Employee";
                    rMenuItem["Name"] = "Result Summary";
                    rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-ResultSummary&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                    rMenuItem["OrderNo"] = "2";
                    tMenuItem.Rows.Add(rMenuItem);

                    if (sHasEAViewReport == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Employee";
                        rMenuItem["Name"] = "Report";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Report&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "3";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    #endregion

                    #region eAppraisal Supervisor

                    // Supervisor links use access=sup and order numbers 4 to 7. The report and
                    // chart links follow the same view_report and view_chart switches as the
                    // employee link.
                    if (sHasESuperVw == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "Check/Approve Form";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Form&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "4";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Supervisor";
                        rMenuItem["Name"] = "Staff Result Summary";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-ResultSummary&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "5";
                        tMenuItem.Rows.Add(rMenuItem);

                        if (sHasEAViewReport == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eAppraisal";
                            rMenuItem["Access"] = "Supervisor";
                            rMenuItem["Name"] = "Staff Report";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Report&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "6";
                            tMenuItem.Rows.Add(rMenuItem);
                        }

                        if (sHasEAViewChart == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eAppraisal";
                            rMenuItem["Access"] = "Supervisor";
                            rMenuItem["Name"] = "Staff Appraisal Chart";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Report&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "7";
                            tMenuItem.Rows.Add(rMenuItem);
                        }
                    }

                    #endregion

                    #region eAppraisal Administrator

                    // The ADMIN flag from E_APPR grants two groups. The first is HR-Admin review
                    // links with access=hr, numbered 8 to 11; the second is the Administrator
                    // setup pages with access=admin, numbered 12 to 20.
                    if (sHasEAView == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "HR-Admin";
                        rMenuItem["Name"] = "Check/Approve Form";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Form&access=hr&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "8";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "HR-Admin";
                        rMenuItem["Name"] = "Staff Result Summary";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-ResultSummary&access=hr&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "9";
                        tMenuItem.Rows.Add(rMenuItem);

                        if (sHasEAViewReport == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eAppraisal";
                            rMenuItem["Access"] = "HR-Admin";
                            rMenuItem["Name"] = "Staff Report";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Report&access=hr&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "10";
                            tMenuItem.Rows.Add(rMenuItem);
                        }

                        if (sHasEAViewChart == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eAppraisal";
                            rMenuItem["Access"] = "HR-Admin";
                            rMenuItem["Name"] = "Staff Appraisal Chart";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Report&access=hr&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "11";
                            tMenuItem.Rows.Add(rMenuItem);
                        }
                    }

                    // Second group under the same flag, listing eight setup pages in a fixed order
                    // with no further switches.
                    if (sHasEAView == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Grade Group";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-GradeGroup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "12";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Criteria Group";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-ScoreGroupGroup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "13";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Goal Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-GoalGroup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "14";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Free Field Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-FreeField&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "15";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Appraisal Template";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Template&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "16";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Period Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Period&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "17";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Access Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-AccessSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "18";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Misc Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-Parameter&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "19";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eAppraisal";
                        rMenuItem["Access"] = "Administrator";
                        rMenuItem["Name"] = "Adjust Increment";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eAppraisal&goto=Appr-IncReprocess&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "20";
                        tMenuItem.Rows.Add(rMenuItem);
                    }
                    #endregion

                }

                // eHR and eEmployee share one block because both produce rows tagged eHR. HR menu
                // links need eHR, profile links need eEmployee, and the role flags worked out here
                // apply to both.
                if (sHasEHR == "1" || sHasEEmployee == "1")
                {
                    string sLoadHRParam = string.Empty;
                    string sHideNewStaff = string.Empty;
                    string sHasEHROrgChart = string.Empty;
                    string sHasEHFunction = string.Empty;
                    string sHasEHAdminSetup = string.Empty;
                    string sHasEHSuperVw = string.Empty;
                    string sHasEHAdminVw = string.Empty;

                    #region Check Parameters

                    // Each recognised eHR parameter copies its trimmed VALUE into a switch. The
                    // per-employee admin grant is the exception: the row's presence alone counts.
                    sSPName = "select PARAM,VALUE,MEMO from E_SETUP0 where CATEGORY = 'eHR'";

                    IDataReader Reader5 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader5);
                    if (!bStatus)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    while (Reader5.Read())
                    {
                        // The else-if chain tests the fixed names first, so a PARAM equal to one
                        // of them is never read as an admin grant. A grant row is the raw employee
                        // number followed by @dm: for employee E001, a row named E001@dm sets
                        // sHasEHAdminVw to "1" whatever its VALUE. All matching is exact and
                        // case-sensitive.
                        if (Reader5.GetValue(0).ToString().Trim() == "load_ehr_param")
                            sLoadHRParam = Reader5.GetValue(1).ToString().Trim();
                        else if (Reader5.GetValue(0).ToString().Trim() == "view_hr_function")
                            sHasEHFunction = Reader5.GetValue(1).ToString().Trim();
                        else if (Reader5.GetValue(0).ToString().Trim() == "hide_new_staff")
                            sHideNewStaff = Reader5.GetValue(1).ToString().Trim();
                        else if (Reader5.GetValue(0).ToString().Trim() == "vw_adm_cmp_setup")
                            sHasEHAdminSetup = Reader5.GetValue(1).ToString().Trim();
                        else if (Reader5.GetValue(0).ToString().Trim() == sEmpNo + "@dm")
                            sHasEHAdminVw = "1";
                        else if (Reader5.GetValue(0).ToString().Trim() == "view_org_chart")
                            sHasEHROrgChart = Reader5.GetValue(1).ToString().Trim();
                    }
                    Reader5.Close();

                    #endregion

                    #region Check Supervisor

                    // Supervisor by reporting line, using the same WHERE clause as the earlier
                    // checks. The administrator step that follows may still raise or clear this
                    // flag.
                    sSPName = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_HR from EMPLOYEE where ";
                    sSPName += "SUPERVISOR_CODE = '" + sSqlEmpNo + "' or STIN ='" + sSqlEmpNo + "' or ";
                    sSPName += "SUPERVISOR_CODE2 = '" + sSqlEmpNo + "' or STIN2 ='" + sSqlEmpNo + "' or ";
                    sSPName += "SUPERVISOR_CODE3 = '" + sSqlEmpNo + "' or STIN3 ='" + sSqlEmpNo + "'";

                    IDataReader Reader4 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader4);
                    if (!bStatus)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    if (Reader4.Read())
                    {
                        sHasEHSuperVw = "1";
                    }
                    Reader4.Close();

                    #endregion

                    #region Check Administrator

                    // Reads the employee's own E_HR value, which is column index 4 of this select.
                    // This step runs after the parameter and reporting-line checks, so its result
                    // overrides theirs.
                    sSPName = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_HR from EMPLOYEE where ";
                    sSPName += "EMP_NO = '" + sSqlEmpNo + "'";

                    IDataReader Reader6 = null;
                    bStatus = DbConn.FillReader(sSPName, false, ref Reader6);
                    if (!bStatus)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                    if (Reader6.Read())
                    {
                        // E_HR is trimmed and upper-cased, so Admin and administrator both count.
                        // ADMIN or ADMINISTRATOR sets the admin flag and keeps any supervisor
                        // flag; SUP or SUPERVISOR sets the supervisor flag and keeps any admin
                        // grant. Any other value, blank included, changes neither flag.
                        if (Reader6.GetValue(4).ToString().Trim().ToUpper() == "ADMIN" || Reader6.GetValue(4).ToString().Trim().ToUpper() == "ADMINISTRATOR")
                        {
                            sHasEHAdminVw = "1";
                        }
                        else if (Reader6.GetValue(4).ToString().Trim().ToUpper() == "SUP" || Reader6.GetValue(4).ToString().Trim().ToUpper() == "SUPERVISOR")
                        {
                            sHasEHSuperVw = "1";
                        }
                        else if (Reader6.GetValue(4).ToString().Trim().ToUpper() == "EMP" || Reader6.GetValue(4).ToString().Trim().ToUpper() == "EMPLOYEE")
                        {
                            // EMP or EMPLOYEE clears both role flags, even an admin grant from an
                            // E001@dm parameter row or a supervisor match found by reporting line.
                            sHasEHAdminVw = "";
                            sHasEHSuperVw = "";
                        }

                    }
                    Reader6.Close();
                    #endregion

                    #region eHumanResource Link
                    DataRow rMenuItem = tMenuItem.NewRow();
                    // Human Resource needs eHR and Employee Profile needs eEmployee. Organisation
                    // Chart depends only on view_org_chart being "1", so it can appear with either
                    // application.
                    if (sHasEHR == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "Employee";
                        rMenuItem["Name"] = "Human Resource";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-Menu&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "1";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    if (sHasEEmployee == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "Employee";
                        rMenuItem["Name"] = "Employee Profile";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-EmpProfile&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "2";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    if (sHasEHROrgChart == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "Employee";
                        rMenuItem["Name"] = "Organisation Chart";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-OrgChart&access=emp&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "3";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    #endregion

                    #region eHumanResource Supervisor

                    // Supervisor links are numbered 4 and 5, and each still requires its own
                    // application flag.
                    if (sHasEHSuperVw == "1")
                    {
                        if (sHasEHR == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "Supervisor";
                            rMenuItem["Name"] = "View Staff HR";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-Menu&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "4";
                            tMenuItem.Rows.Add(rMenuItem);
                        }

                        if (sHasEEmployee == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "Supervisor";
                            rMenuItem["Name"] = "View Staff Profile";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-EmpProfile&access=sup&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "5";
                            tMenuItem.Rows.Add(rMenuItem);
                        }
                    }

                    #endregion

                    #region eHumanResource Administrator

                    // Administrator links are numbered 7 to 10. New Staff Profile is shown unless
                    // hide_new_staff is exactly "1", so it stays visible when that parameter is
                    // missing.
                    if (sHasEHAdminVw == "1")
                    {
                        if (sHasEHR == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "Administrator";
                            rMenuItem["Name"] = "Human Resource";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-Menu&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "7";
                            tMenuItem.Rows.Add(rMenuItem);
                        }

                        if (sHasEEmployee == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "Administrator";
                            rMenuItem["Name"] = "Employee Profile";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-EmpProfile&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "8";
                            tMenuItem.Rows.Add(rMenuItem);

                            if (sHideNewStaff != "1")
                            {
                                rMenuItem = tMenuItem.NewRow();
                                rMenuItem["EApplication"] = "eHR";
                                rMenuItem["Access"] = "Administrator";
                                rMenuItem["Name"] = "New Staff Profile";
                                rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-NewEmpProfile&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                                rMenuItem["OrderNo"] = "9";
                                tMenuItem.Rows.Add(rMenuItem);
                            }

                        }

                        // The admin Organisation Chart link depends on view_org_chart rather than
                        // on eHR or eEmployee.
                        if (sHasEHROrgChart == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "Administrator";
                            rMenuItem["Name"] = "Organisation Chart";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-OrgChart&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "10";
                            tMenuItem.Rows.Add(rMenuItem);
                        }
                    }

                    #endregion

                    #region eHumanResource Function Link

                    // When view_hr_function is "1", these directory links go to anyone who reaches
                    // this block, with access=user and no role check.
                    if (sHasEHFunction == "1")
                    {
                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "eHR-Function";
                        rMenuItem["Name"] = "Employee Directory";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-EmpDir&access=user&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "9";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "eHR-Function";
                        rMenuItem["Name"] = "New Staff";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-NewStaff&access=user&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "10";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "eHR-Function";
                        rMenuItem["Name"] = "Resigned Staff";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-ResignedStaff&access=user&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "11";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "eHR-Function";
                        rMenuItem["Name"] = "Transferred Staff";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-TransferredStaff&access=user&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "12";
                        tMenuItem.Rows.Add(rMenuItem);
                    }

                    #endregion

                    #region eHumanResource Setup Link

                    // Setup pages require the admin flag. Admin Setup and Emp Group Setup also
                    // need load_ehr_param to be "1", while Access, Email Flow and Misc Setup are
                    // always listed for administrators.
                    if (sHasEHAdminVw == "1")
                    {
                        if (sLoadHRParam == "1")
                        {
                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "HR-Setup";
                            rMenuItem["Name"] = "Admin Setup";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-AdmSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "13";
                            tMenuItem.Rows.Add(rMenuItem);

                            rMenuItem = tMenuItem.NewRow();
                            rMenuItem["EApplication"] = "eHR";
                            rMenuItem["Access"] = "HR-Setup";
                            rMenuItem["Name"] = "Emp Group Setup";
                            rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-AdminEmpGroupSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                            rMenuItem["OrderNo"] = "14";
                            tMenuItem.Rows.Add(rMenuItem);
                        }

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "HR-Setup";
                        rMenuItem["Name"] = "Access Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-AdminAccSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "14";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "HR-Setup";
                        rMenuItem["Name"] = "Email Flow Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-EmailSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "15";
                        tMenuItem.Rows.Add(rMenuItem);

                        rMenuItem = tMenuItem.NewRow();
                        rMenuItem["EApplication"] = "eHR";
                        rMenuItem["Access"] = "HR-Setup";
                        rMenuItem["Name"] = "Misc Setup";
                        rMenuItem["URL"] = "/" + sPrefix + "/ADLogin.aspx?eapplication=eHR&goto=HR-MiscSetup&access=admin&company=" + sCompany + "&root=" + sTP8Folder;
                        rMenuItem["OrderNo"] = "16";
                        tMenuItem.Rows.Add(rMenuItem);

                    }

                    #endregion
                }

                #endregion

                // The table is added only on the found path, and dsMenu must not be null. Table
                // names within a DataSet must be unique, so if dsMenu already holds a MenuItem
                // table from an earlier call, Add throws.
                dsMenu.Tables.Add(tMenuItem);

                #endregion
            }
            // Reached on both the found and not-found paths, so the connection is closed before
            // every true result.
            CloseDB();

            return true;
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Closes the connection if one exists and drops the reference. Because DbConn becomes
        /// null, a repeated call does nothing.
        /// </summary>
        private void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            DbConn = null;
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each apostrophe, so O'Neil
        /// becomes O''Neil and the quote is read as part of the value. A null input becomes an
        /// empty string.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            if (sValue == null)
                return string.Empty;
            return sValue.Replace("'", "''");
        }

        #endregion
    }
}
