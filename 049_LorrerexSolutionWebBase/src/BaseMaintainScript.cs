/*
 * Builds database script files for the modules chosen on the page. For each selected module it
 * finds the Advantage free tables (*.adt) in the module's tables folder and writes SQL Server
 * and/or Advantage table scripts, plus optional INSERT data, into the module's scripts folder.
 * Page_Load fills the module check box list from the ModuleList app setting. btnGenerate_Click
 * validates the selection with IsValidRunDbScript, recreates the output files empty, then hands
 * each table to GenerateSql. GenerateSql reads the field layout through GetFreeTableInfo and the
 * indexes through GetFreeTableIndexInfo, both calling the Ace native API, and appends statements
 * built by AdvantageDbSchemaUtil; a single error string passed by ref through these calls carries
 * the first failure back to the click handler, which stops and shows it.
 */
namespace Lorrerex.Solution.Web.Base
{
    using Lorrerex.Data.Api;
    using Lorrerex.Web.Misc.MsgBoxs;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Web.UI.WebControls;
    using System.Globalization;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Web.UI.HtmlControls;
    using System.Web.UI;

    public class BaseMaintainScript : Page
    {
        protected HtmlForm form1;
        protected ScriptManager ScritpManager1;
        protected HtmlGenericControl divInput;
        protected CustomValidator cvScript;
        protected Label lblModules;
        protected CheckBoxList chkblModule;
        protected CheckBox chkAds;
        protected CheckBox chkSql;
        protected CheckBox chkIncludeData;
        protected Button btnForcePostBack;
        protected Button btnGenerate;
        protected HtmlGenericControl divDisplay;

        /// <summary>
        /// Module value whose scripts live directly under ~/DBScripts/ rather than under a folder
        /// named after the module, and whose output files use the name "shared" instead of the
        /// module value.
        /// </summary>
        public const String TimeSolutionModuleName = "TimeSolution";

        protected void Page_Load(Object sender, EventArgs e)
        {
            // Registers the page itself as an async postback trigger for the script manager, then
            // makes both panels visible on every request.
            ScritpManager1.RegisterAsyncPostBackControl(this);
            SetUI();
            // The module list is bound only on the first load, so view state keeps the ticked
            // boxes across postbacks instead of rebuilding them unticked.
            if (!IsPostBack)
            {
                BindCheckBoxModule();
            }
        }

        /// <summary>
        /// Runs the generation for every ticked module in list order and stops at the first failed
        /// table, leaving files already written for earlier tables and modules in place; the result
        /// or the error text is shown in a message box.
        /// </summary>
        protected void btnGenerate_Click(Object sender, EventArgs e)
        {
            // The button is disabled for the run and re-enabled at the end on both the valid and
            // the invalid path.
            btnGenerate.Enabled = false;

            if (IsValidRunDbScript())
            {
                Boolean success = true;
                String errmsg = "";
                Boolean includedata = chkIncludeData.Checked;

                foreach (ListItem li in chkblModule.Items)
                {
                    if (li.Selected)
                    {
                        // Example: module "Payroll" reads ~/Payroll/DBScripts/tables and writes to
                        // ~/Payroll/DBScripts/scripts/, while "TimeSolution" uses
                        // ~/DBScripts/tables and ~/DBScripts/scripts/.
                        String module = li.Value == TimeSolutionModuleName ? "DBScripts/" : li.Value + "/DBScripts/";
                        String path = module + "tables";
                        String freetablepath = MapPath(String.Format("~/{0}", path));
                        DirectoryInfo di = new DirectoryInfo(freetablepath);
                        FileInfo[] files = di.GetFiles("*.adt");
                        // A module with no .adt files gets no output files at all, and any old
                        // script files for it are left untouched.
                        if (files.Length > 0)
                        {
                            String scriptfilepath = MapPath(String.Format("~/{0}", module + "scripts/"));
                            // Output names follow sql_table_<module>.txt, ads_table_<module>.txt
                            // and data_<module>.txt, so "Payroll" gives sql_table_Payroll.txt and
                            // "TimeSolution" gives sql_table_shared.txt.
                            String modulename = li.Value == TimeSolutionModuleName ? "shared" : li.Value;
                            String sqlscriptfilename = "sql_table_" + modulename + ".txt";
                            String adsscriptfilename = "ads_table_" + modulename + ".txt";
                            String datascriptfilename = "data_" + modulename + ".txt";
                            String sqlscriptfullpath = scriptfilepath + sqlscriptfilename;
                            String adsscriptfullpath = scriptfilepath + adsscriptfilename;
                            String datascriptfullpath = scriptfilepath + datascriptfilename;

                            // Each selected output is deleted and recreated empty here because
                            // GenerateSql only ever appends; without this step a second run would
                            // add the same statements again after the first run's.
                            if (chkSql.Checked)
                            {
                                if (File.Exists(sqlscriptfullpath))
                                {
                                    File.Delete(sqlscriptfullpath); // Remove it from the directory.
                                }
                                FileStream sqlfs = new FileStream(sqlscriptfullpath, FileMode.CreateNew);
                                sqlfs.Close();
                            }
                            else
                            {
                                // An empty path is the signal GenerateSql uses to skip the SQL
                                // Server section for every table of this module.
                                sqlscriptfullpath = "";
                            }

                            if (chkAds.Checked)
                            {
                                if (File.Exists(adsscriptfullpath))
                                {
                                    File.Delete(adsscriptfullpath); // Remove it from the directory.
                                }
                                FileStream adsfs = new FileStream(adsscriptfullpath, FileMode.CreateNew);
                                adsfs.Close();
                            }
                            else
                            {
                                // Same convention for the Advantage section: an empty path makes
                                // GenerateSql skip it.
                                adsscriptfullpath = "";
                            }

                            // The data path is not blanked when data is unchecked; the includedata
                            // flag passed to GenerateSql decides whether it is written.
                            if (includedata)
                            {
                                FileStream datafs;
                                if (File.Exists(datascriptfullpath))
                                {
                                    File.Delete(datascriptfullpath); // Remove it from the directory.
                                }
                                datafs = new FileStream(datascriptfullpath, FileMode.CreateNew);
                                datafs.Close();
                            }

                            foreach (FileInfo f in files)
                            {
                                String fullFilePath = f.FullName;
                                // errmsg is shared by reference across all tables and modules, and
                                // GenerateSql treats any non-empty value as failure, so it must
                                // stay empty until an error actually occurs.
                                success = GenerateSql(fullFilePath, sqlscriptfullpath, adsscriptfullpath, datascriptfullpath, includedata, ref errmsg);
                                if (!success)
                                {
                                    break;
                                }
                            }
                        }
                        // Also leaves the module loop, so no later module is processed after a
                        // failure.
                        if (!success)
                        {
                            break;
                        }
                    }
                }
                if (!success)
                {
                    MsgBox.Prompt(this, errmsg);
                }
                else
                {
                    MsgBox.Prompt(this, "Generated.");
                }


            }
            btnGenerate.Enabled = true;
        }

        /// <summary>
        /// Shows both the input panel and the display panel; called on every load so neither stays
        /// hidden after a postback.
        /// </summary>
        public void SetUI()
        {
            divInput.Visible = true;
            divDisplay.Visible = true;
        }

        /// <summary>
        /// Fills the module list from the semicolon-separated ModuleList app setting, using each
        /// entry as both text and value; for example "TimeSolution;Payroll" gives two check boxes,
        /// and a trailing semicolon adds one with empty text.
        /// </summary>
        protected void BindCheckBoxModule()
        {
            // A missing or empty setting shows a prompt and leaves the list empty, so
            // IsValidRunDbScript will then report that no module is selected.
            if (ConfigurationManager.AppSettings["ModuleList"] == null || String.IsNullOrEmpty(ConfigurationManager.AppSettings["ModuleList"].ToString(CultureInfo.InvariantCulture)))
            {
                MsgBox.Prompt(this, "Please defined ModuleList in web.config file.");
                return;
            }

            String[] modules = ConfigurationManager.AppSettings["ModuleList"].ToString(CultureInfo.InvariantCulture).Split(';');
            foreach (String mod in modules)
            {
                chkblModule.Items.Add(new ListItem(mod, mod));
            }
        }

        /// <summary>
        /// Returns true only when at least one module is ticked and every ticked module has a
        /// tables folder on disk.
        /// </summary>
        protected Boolean IsValidRunDbScript()
        {
            Boolean isValidSelection = false;
            foreach (ListItem li in chkblModule.Items)
            {
                if (li.Selected)
                {
                    isValidSelection = true;
                    String path = li.Value == TimeSolutionModuleName ? "DBScripts/tables" : li.Value + "/DBScripts/tables";
                    String freetablepath = MapPath(String.Format("~/{0}", path));
                    // The first ticked module whose tables folder is missing ends the check with a
                    // prompt naming it; modules after it are not examined.
                    if (!Directory.Exists(freetablepath))
                    {
                        MsgBox.Prompt(this, String.Format("{0} module table source is missing.", li.Value));
                        return false;
                    }
                }
            }

            if (!isValidSelection)
            {
                // With nothing ticked, only the validator's message text is set before returning
                // false.
                cvScript.ErrorMessage = "Please select at least one module.";
                return false;
            }

            return true;
        }

        #region Get AdvantageDB Freetable Info

        /// <summary>
        /// Opens the named free table through the Ace API and returns a new DataTable with no
        /// columns; an open error only fills err, and an exception returns null with the exception
        /// text in err.
        /// </summary>
        private DataTable GetFreeTableData(string tblName, string path, ref String err)
        {
            DataTable dt = new DataTable();
            UInt32 ret;


            try
            {
                ret = Ace.AdsSetServerType(1);
                IntPtr phconnect = IntPtr.Zero;
                IntPtr ptr;
                // The open call receives at most the first ten characters of the table name, so
                // "EMPLOYEEHISTORY" is opened as "EMPLOYEEHI"; the numeric arguments are fixed
                // values.
                ret = Ace.AdsOpenTable(phconnect, path, tblName.Length > 10 ? tblName.Substring(0, 10) : tblName, (ushort)3, (ushort)1, (ushort)0, (ushort)2, 1, out ptr);
                if (ret != 0u)
                {
                    err = "[Error: " + ret.ToString() + "] : Open in " + tblName;
                }
            }
            catch (Exception ex)
            {
                err = ex.ToString();
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Returns one row per field of the free table at path, filling FieldIndex, PARENT, NAME,
        /// FIELD_TYPE, FIELD_LENGTH and FIELD_DECIMAL while the other columns stay empty. Error
        /// codes from the open and field-count calls go into err but the method carries on, so
        /// callers detect failure by checking err rather than the return value; an exception
        /// returns null.
        /// </summary>
        private DataTable GetFreeTableInfo(string tblName, string path, ref String err)
        {
            DataTable dt = new DataTable();
            UInt32 ret;

            try
            {
                ret = Ace.AdsSetServerType(1);
                IntPtr phconnect = IntPtr.Zero;
                IntPtr ptr;
                // Same ten-character limit on the table name as in GetFreeTableData.
                ret = Ace.AdsOpenTable(phconnect, path, tblName.Length > 10 ? tblName.Substring(0, 10) : tblName, (ushort)3, (ushort)1, (ushort)0, (ushort)2, 1, out ptr);
                if (ret != 0u)
                {
                    err = "[Error: " + ret.ToString() + "] : Open in " + tblName;
                }
                ushort uintValue;
                ret = Ace.AdsGetNumFields(ptr, out uintValue);
                if (ret != 0u)
                {
                    err = "[Error: " + ret.ToString() + "] : Open in " + tblName;
                }

                // These column names are the ones GenerateSql and AdvantageDbSchemaUtil read, such
                // as NAME and FIELD_TYPE.
                dt.Columns.Add("FieldIndex");
                dt.Columns.Add("PARENT");
                dt.Columns.Add("NAME");
                dt.Columns.Add("FIELD_TYPE");
                dt.Columns.Add("FIELD_LENGTH");
                dt.Columns.Add("FIELD_DECIMAL");
                dt.Columns.Add("FIELD_MIN_VALUE");
                dt.Columns.Add("FIELD_MAX_VALUE");
                dt.Columns.Add("FIELD_DEFAULT_VALUE");
                dt.Columns.Add("FIELD_CAN_BE_NULL");
                dt.Columns.Add("FIELD_VALIDATION_MSG");
                dt.Columns.Add("COMMENT");
                // Ace field numbers are 1-based, so the loop runs from 1 up to and including the
                // count; a table with three fields yields rows 1, 2 and 3.
                for (ushort i = 1; i <= uintValue; i++)
                {
                    DataRow newRow = dt.NewRow();
                    newRow["PARENT"] = tblName;
                    char[] fieldName = new char[100];
                    ushort fieldLength = (ushort)150;
                    // The call writes the name into the char buffer and replaces fieldLength with
                    // the number of characters it returned, which bounds the copy loop below.
                    ret = Ace.AdsGetFieldName(ptr, i, fieldName, ref fieldLength);
                    UInt32 j = Convert.ToUInt32(i);
                    ushort fieldType;
                    ret = Ace.AdsGetFieldType(ptr, j, out fieldType);

                    String sfieldName = String.Empty;

                    // Copies the returned characters and drops NUL characters; unlike the index
                    // loops further down, spaces are kept because nothing is trimmed.
                    for (ushort iCount = 0; iCount < fieldLength; iCount++)
                    {
                        if (!String.IsNullOrEmpty(fieldName[iCount].ToString())
                            && fieldName[iCount].ToString() != "\0")
                            sfieldName += fieldName[iCount].ToString();
                    }

                    newRow["FieldIndex"] = i;
                    newRow["NAME"] = sfieldName;
                    newRow["FIELD_TYPE"] = fieldType.ToString();
                    // The length and decimal lookups take the field by name, built from the whole
                    // 100-character buffer.
                    String fieldname = new String(fieldName);
                    uint fieldLen;
                    ret = Ace.AdsGetFieldLength(ptr, fieldname, out fieldLen);
                    newRow["FIELD_LENGTH"] = fieldLen.ToString();
                    // get decimal
                    ushort decimalValue = 0;
                    ret = Ace.AdsGetFieldDecimals(ptr, fieldname, out decimalValue);
                    newRow["FIELD_DECIMAL"] = decimalValue.ToString();


                    dt.Rows.Add(newRow);

                }
                // Closes the table handle once all fields have been read; an exception before this
                // point goes to the catch without closing it.
                ret = Ace.AdsCloseTable(ptr);
            }
            catch (Exception ex)
            {
                err = ex.ToString();
                return null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the indexes of a free table as rows with PARENT, NAME, INDEX_EXPRESSION and
        /// INDEX_CONDITION filled. When no .adi file exists at adiPath it returns the table with
        /// its columns but no rows, so GenerateSql writes no index statements for that table.
        /// </summary>
        private DataTable GetFreeTableIndexInfo(String tableName, String adiPath, String adtPath, ref String err)
        {
            DataTable dt = new DataTable();
            String tblName;

            try
            {
                dt.Columns.Add("PARENT");
                dt.Columns.Add("NAME");
                dt.Columns.Add("INDEX_FILE_NAME");
                dt.Columns.Add("INDEX_EXPRESSION");
                dt.Columns.Add("INDEX_CONDITION");
                dt.Columns.Add("INDEX_OPTION");
                dt.Columns.Add("INDEX_KEY_LENGTH");
                dt.Columns.Add("INDEX_FTS_MIN_LENGTH");
                dt.Columns.Add("INDEX_FTS_DELIMITERS");
                dt.Columns.Add("INDEX_FTS_NOISE");
                dt.Columns.Add("INDEX_FTS_DROP_CHARS");
                dt.Columns.Add("INDEX_FTS_CONDITIONAL_CHARS");
                dt.Columns.Add("COMMENT");
                dt.Columns.Add("INDEX_COLLATION");

                if (File.Exists(adiPath))
                {
                    IntPtr phconnect = System.IntPtr.Zero;
                    IntPtr ptrtable;

                    UInt32 ret;

                    ret = Ace.AdsSetServerType(1);

                    // Same ten-character limit on the table name as the other open calls; PARENT
                    // below still gets the full name.
                    tblName = tableName.Length > 10 ? tableName.Substring(0, 10) : tableName;

                    ret = Ace.AdsOpenTable(phconnect, adtPath, tblName, (ushort)3, (ushort)1, (ushort)0, (ushort)1, 1, out ptrtable);
                    // This return code from the open call is reported as the table not being a
                    // free table and ends the method with null.
                    if (ret == 5159u)
                    {
                        err = tableName + " is not free table.";
                        return null;
                    }
                    // Room for up to 50 index handles; usnType goes in as that capacity and comes
                    // back from AdsGetAllIndexes as the number of indexes found, which drives the
                    // loop.
                    IntPtr[] rhIndex = new IntPtr[50];
                    ushort usnType = 50;

                    ret = Ace.AdsGetAllIndexes(ptrtable, rhIndex, ref usnType);

                    for (int i = 0; i < usnType; i++)
                    {

                        char[] indexName = new char[100];
                        char[] indexExpr = new char[100];
                        char[] indexCondition = new char[100];



                        // usnLen starts at the buffer size because the call overwrites it with the
                        // length it returned.
                        ushort usnLen = 100;
                        String idxName = "", idxExpr = "", idxCondition = "";

                        ret = Ace.AdsGetIndexName(rhIndex[i], indexName, ref usnLen);


                        // Each character is trimmed before the test, so both NULs and spaces are
                        // dropped: an expression returned as "LASTNAME + FIRSTNAME" is stored as
                        // "LASTNAME+FIRSTNAME". The expression and condition loops below do the
                        // same.
                        for (int iCount = 0; iCount < usnLen; iCount++)
                        {
                            if (!String.IsNullOrEmpty(indexName[iCount].ToString().Trim())
                                && indexName[iCount].ToString().Trim() != "\0")
                                idxName += indexName[iCount].ToString();
                        }



                        // Reset to the buffer size before each further call, since the previous
                        // call changed it.
                        usnLen = 100;
                        ret = Ace.AdsGetIndexExpr(rhIndex[i], indexExpr, ref usnLen);
                        for (int iCount = 0; iCount < usnLen; iCount++)
                        {
                            if (!String.IsNullOrEmpty(indexExpr[iCount].ToString().Trim())
                                && indexExpr[iCount].ToString().Trim() != "\0")
                                idxExpr += indexExpr[iCount].ToString();
                        }

                        usnLen = 100;
                        ret = Ace.AdsGetIndexCondition(rhIndex[i], indexCondition, ref usnLen);
                        for (int iCount = 0; iCount < usnLen; iCount++)
                        {
                            if (!String.IsNullOrEmpty(indexCondition[iCount].ToString().Trim())
                                && indexCondition[iCount].ToString().Trim() != "\0")
                                idxCondition += indexCondition[iCount].ToString();
                        }

                        DataRow indexRow = dt.NewRow();
                        indexRow["PARENT"] = tableName;
                        indexRow["NAME"] = idxName;
                        indexRow["INDEX_EXPRESSION"] = idxExpr;
                        indexRow["INDEX_CONDITION"] = idxCondition;
                        dt.Rows.Add(indexRow);
                    }
                    // All index handles are closed, then the table, before the disconnect.
                    ret = Ace.AdsCloseAllIndexes(ptrtable);
                    ret = Ace.AdsCloseTable(ptrtable);
                    Disconnect(phconnect);
                }
            }
            catch (Exception ex)
            {
                err = ex.ToString();
                return null;
            }

            return dt;
        }

        #endregion

        #region Connection Function
        /// <summary>
        /// Calls AdsDisconnect only for a non-zero handle; a zero handle is left alone.
        /// </summary>
        private void Disconnect(IntPtr phconnect)
        {

            if ((phconnect) != System.IntPtr.Zero)
            {
                Ace.AdsDisconnect(phconnect);
            }

        }

        #endregion

        /// <summary>
        /// Appends the scripts for one free table to whichever output paths are non-empty, then,
        /// when includeData is set, appends one INSERT per row to the data file. Returns false with
        /// errMsg set on a read error or a failed file write; failures while writing single index
        /// statements are ignored and the run continues.
        /// </summary>
        private Boolean GenerateSql(string fullFilePath, string sqlScriptFullPath, string adsScriptFullPath, string dataScriptFullPath, Boolean includeData, ref string errMsg)
        {

            // With both SQL Server and Advantage outputs off the table is not read at all, so no
            // INSERT statements are written even when includeData is set.
            if (String.IsNullOrEmpty(sqlScriptFullPath)
                && String.IsNullOrEmpty(adsScriptFullPath))
            {
                return true;
            }

            // Worked example: for C:\App\DBScripts\tables\employee.adt the name is EMPLOYEE,
            // adiPath becomes C:\APP\DBSCRIPTS\TABLES\EMPLOYEE.ADI and freetableFullPath becomes
            // the folder C:\APP\DBSCRIPTS\TABLES\, all upper-cased.
            String tableName = Path.GetFileName(fullFilePath).ToUpper().Replace(".ADT", "");

            String freeTableName = tableName + ".ADT";
            String freeTableIdxName = tableName + ".ADI";
            String adiPath = fullFilePath.ToUpper().Replace(freeTableName, freeTableIdxName);
            String freetableFullPath = fullFilePath.ToUpper().Replace(freeTableName, "");

            AdvantageDbSchemaUtil util = new AdvantageDbSchemaUtil();

            #region Get Free Table Info
            //call get free table info
            DataTable tableInfo = GetFreeTableInfo(tableName, fullFilePath, ref errMsg);
            // Any text already in errMsg counts as failure, including an open or field-count error
            // that GetFreeTableInfo recorded while still returning rows.
            if (!String.IsNullOrEmpty(errMsg))
            {
                return false;
            }
            #endregion

            AdvantageType adsType = new AdvantageType();
            String headIndexField = "";

            // Finds the field whose type code maps to AUTOINC in AdvantageType; if several do, the
            // last one wins. Its name is later removed from the data, so the INSERT statements
            // leave that column out.
            foreach (DataRow tableRow in tableInfo.Rows)
            {
                if (adsType.DataTypeCollections[tableRow["FIELD_TYPE"].ToString().Trim()].ToString().ToUpper() == "AUTOINC")
                {
                    headIndexField = tableRow["NAME"].ToString().Trim().ToUpper();
                }
            }

            if (!String.IsNullOrEmpty(sqlScriptFullPath))
            {
                #region Create Table Script in mssql
                try
                {
                    // The boolean arguments select the SQL Server form here and the Advantage form
                    // in the second section; the statement is followed by a dashed separator line.
                    String createTableScript = util.GetCheckCreateTableStatement(tableInfo, true, true);
                    FileStream fs = new FileStream(sqlScriptFullPath, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);

                    sw.WriteLine(createTableScript);
                    sw.WriteLine("----------------------------------------------------------------------------------------------------------------");

                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message + "\nError Opening Output File or Writing Script";
                    return false;
                }
                #endregion

                #region Add Column Script in mssql

                // One add-column statement per field row, each appended with its own open and
                // close of the file.
                foreach (DataRow dr in tableInfo.Rows)
                {
                    String colSql = util.GetCheckCreateColumnStatement(dr, true);

                    try
                    {
                        FileStream fs = new FileStream(sqlScriptFullPath, FileMode.Append);
                        StreamWriter sw = new StreamWriter(fs);

                        sw.WriteLine(colSql);
                        sw.Close();
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message + "\nError Opening Output File or Writing Script";
                        return false;
                    }
                }
                #endregion

                #region Get Index Info in mssql
                try
                {
                    // Index info is read again in the Advantage section, so when both outputs are
                    // on each table's indexes are fetched twice.
                    DataTable tblIdx = GetFreeTableIndexInfo(tableName, adiPath, fullFilePath, ref errMsg);
                    if (!String.IsNullOrEmpty(errMsg))
                    {
                        return false;
                    }
                    if (tblIdx != null && tblIdx.Rows.Count > 0)
                    {
                        foreach (DataRow dr in tblIdx.Rows)
                        {
                            // Indexes whose expression contains UPPER or LOWER, matched
                            // case-insensitively anywhere in the text, are left out of the script.
                            if (dr["INDEX_EXPRESSION"].ToString().Trim().ToUpper().Contains("UPPER") || dr["INDEX_EXPRESSION"].ToString().Trim().ToUpper().Contains("LOWER"))
                            {
                                continue;
                            }
                            String idxSql = util.GetCreateSqlIndexStatement(dr);
                            try
                            {
                                FileStream fs = new FileStream(sqlScriptFullPath, FileMode.Append);
                                StreamWriter sw = new StreamWriter(fs);

                                sw.WriteLine(idxSql);

                                sw.Close();
                                fs.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                #endregion

                #region Write Next Line mssql

                // A blank line separates this table's block from the next table written to the
                // same file.
                try
                {
                    FileStream fs = new FileStream(sqlScriptFullPath, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine("");
                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message.ToString() + "\nError Opening Output File or Writing Script";
                    return false;
                }
                #endregion
            }

            // Same sequence as the SQL Server section (create table, add columns, indexes, blank
            // line), written to the Advantage file.
            if (!String.IsNullOrEmpty(adsScriptFullPath))
            {
                
                #region Create Table Script in Ads
                try
                {
                    String createTableScript = util.GetCheckCreateTableStatement(tableInfo, false, true);
                    FileStream fs = new FileStream(adsScriptFullPath, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);

                    sw.WriteLine(createTableScript);
                    sw.WriteLine("----------------------------------------------------------------------------------------------------------------");
                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message + "\nError Opening Output File or Writing Script";
                    return false;
                }
                #endregion

                #region Add Column Script in Ads

                foreach (DataRow dr in tableInfo.Rows)
                {
                    String colSql;

                    colSql = util.GetCheckCreateColumnStatement(dr, false);

                    try
                    {
                        FileStream fs = new FileStream(adsScriptFullPath, FileMode.Append);
                        StreamWriter sw = new StreamWriter(fs);

                        sw.WriteLine(colSql);

                        sw.Close();
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message + "\nError Opening Output File or Writing Script";
                        return false;
                    }
                }
                #endregion
                
                #region Get Index Info in Ads
                try
                {
                    DataTable tblIdx = GetFreeTableIndexInfo(tableName, adiPath, fullFilePath, ref errMsg);
                    if (!String.IsNullOrEmpty(errMsg))
                    {
                        return false;
                    }
                    if (tblIdx != null && tblIdx.Rows.Count > 0)
                    {
                        foreach (DataRow dr in tblIdx.Rows)
                        {
                            if (dr["INDEX_EXPRESSION"].ToString().Trim().ToUpper().Contains("UPPER") || dr["INDEX_EXPRESSION"].ToString().Trim().ToUpper().Contains("LOWER"))
                            {
                                continue;
                            }
                            // GetCreateIndexStatement is the Advantage counterpart of the
                            // GetCreateSqlIndexStatement call in the SQL Server section.
                            String idxSql = util.GetCreateIndexStatement(dr);
                            try
                            {
                                FileStream fs = new FileStream(adsScriptFullPath, FileMode.Append);
                                StreamWriter sw = new StreamWriter(fs);

                                sw.WriteLine(idxSql);

                                sw.Close();
                                fs.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                #endregion

                #region Write Next Line in Ads

                try
                {
                    FileStream fs = new FileStream(adsScriptFullPath, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine("");
                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message.ToString() + "\nError Opening Output File or Writing Script";
                    return false;
                }
                #endregion
            }

            if (includeData)
            {
                const String connStringFormat = "Data Source={0};User ID=<ads-user>;Password=<ads-password>;TableType=ADT;ServerType=ADS_LOCAL_SERVER";
                String selectCmd = "SELECT * FROM [" + tableName + "]";
                // The connection points at the folder holding the table, and the query selects
                // every row and column of the table by its name.
                String connectionString = String.Format(connStringFormat, freetableFullPath);

                DataTable dt = util.OpenTable(selectCmd, connectionString, null);

                // Removed the Head IndexField.
                if (!String.IsNullOrEmpty(headIndexField)
                    && dt.Columns.Contains(headIndexField))
                {
                    dt.Columns.Remove(headIndexField);
                }

                // Maps each remaining column name, trimmed, to its .NET type, which decides how
                // each value is written.
                Dictionary<String, System.Type> dicColumns = new Dictionary<string, Type>();
                for (int i = 0; i < dt.Columns.Count; i++)
                    dicColumns.Add(dt.Columns[i].ColumnName.Trim(), dt.Columns[i].DataType);

                StringBuilder sb = new StringBuilder();

                foreach (DataRow dr in dt.Rows)
                {
                    String isColumns = "";
                    String isValues = "";

                    foreach (KeyValuePair<string, Type> kvp in dicColumns)
                    {
                        String col = "[" + kvp.Key + "]";
                        Type type = kvp.Value;
                        String val = dr[kvp.Key].ToString().Trim();

                        // Only strings, dates, times, booleans and numbers carry their values;
                        // every other column type is written as null.
                        if (type == typeof(String))
                        {
                            // Strings are quoted with embedded single quotes doubled, so O'Neil
                            // becomes 'O''Neil'; an empty string stays '' rather than null.
                            val = "'" + val.Replace("'", "''") + "'";
                        }
                        else if (type == typeof(DateTime))
                        {
                            // Dates keep only the day part in yyyy-MM-dd form, and empty values
                            // become null.
                            if (!String.IsNullOrEmpty(val)) val = "'" + DateTime.Parse(val).ToString("yyyy-MM-dd") + "'";
                            else val = "null";
                        }
                        else if (type == typeof(TimeSpan))
                        {
                            // Times are parsed through DateTime and written as HH:mm:ss, and empty
                            // values become null.
                            if (!String.IsNullOrEmpty(val)) val = "'" + DateTime.Parse(val).ToString("HH:mm:ss") + "'";
                            else val = "null";
                        }
                        else if (type == typeof(bool))
                        {
                            // Booleans become 1 only for "TRUE" in any case or "1"; everything
                            // else, including an empty value, becomes 0.
                            val = (val.ToUpper().Trim().Equals("TRUE") || val.ToUpper().Trim().Equals("1")) ? "1" : "0";
                        }
                        else if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64) || type == typeof(Decimal) || type == typeof(Double) || type == typeof(Single))
                        {
                            // Numbers are written with the invariant culture so decimals always
                            // use a dot, for example 12,5 under a comma culture is written as
                            // 12.5.
                            val = String.IsNullOrEmpty(val) ? "null" : Convert.ToString(dr[kvp.Key], CultureInfo.InvariantCulture).Trim();
                        }
                        else
                        {
                            val = "null";
                        }

                        // Column and value lists are built in the same order, so the nth value
                        // matches the nth column.
                        if (String.IsNullOrEmpty(isColumns)) isColumns += col;
                        else isColumns = isColumns + ", " + col;

                        if (String.IsNullOrEmpty(isValues)) isValues += val;
                        else isValues = isValues + ", " + val;
                    }

                    // Example output for a row with two columns: INSERT INTO EMPLOYEE ([NAME],
                    // [ACTIVE]) VALUES ('Ann', 1); with each statement ending in CRLF.
                    sb.Append(" INSERT INTO " + tableName + " (" + isColumns + ") VALUES (" + isValues + "); \r\n");
                }

                // Write to Data Text file
                try
                {
                    // All INSERT statements for the table are written in one append; a failure
                    // here returns false with its own message.
                    FileStream fs = new FileStream(dataScriptFullPath, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);

                    sw.WriteLine(sb.ToString());

                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message + "\nError Writing Script Insert Script";
                    return false;
                }

            }

            // Reached only when every enabled section finished its file writes.
            return true;
        }
    }
}
