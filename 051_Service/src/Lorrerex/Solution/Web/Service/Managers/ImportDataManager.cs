/*
 * Imports rows of a spreadsheet-shaped DataTable into a database table described by an XML field
 * definition file, sending each row through ImportService. The main overload loads the field list
 * and checks the column count and fixed key values. It then renames columns to the field names,
 * can drop rows whose identifier is not in ValidEmployees, and loads code lookup data. Next it
 * builds one ReceiverItem per row from converted values. Every row is validated before any is
 * sent, and any validation error returns the collected messages without sending anything.
 * Otherwise each row is sent in turn; the success and failure counts come back through ref
 * parameters and the failure messages in the returned table, while the other overloads fill in
 * defaults and call the main one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items.Service;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Web.Service.Managers
{
    public class ImportDataManager
    {
        /// <summary>
        /// QueryCode and Identifier must both be non-empty for employee filtering to run.
        /// Identifier names the spreadsheet column, after renaming to the XML field names, whose
        /// trimmed value is matched against ValidEmployees.
        /// </summary>
        public string QueryCode { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// Expected to have an EMP_NO column. When filtering is switched on and this table is null
        /// or empty, every row is removed.
        /// </summary>
        public DataTable ValidEmployees { get; set; }

        /// <summary>
        /// Passes empty assembly details and no category. The counters are local and discarded, so
        /// the caller sees only the success flag, the error table and errorMsg.
        /// </summary>
        public Tuple<bool, DataTable> ImportExcelData(DataTable excelData, string xmlFilePath,
            string database, string empNo, string ipAddress, List<string> inUsedModules, ref string errorMsg)
        {
            int totalCount = 0;
            int totalSuccess = 0;
            int totalFail = 0;
            return ImportExcelData(excelData, xmlFilePath, database, empNo, ipAddress, inUsedModules, "", "", "", null, ref errorMsg, ref totalCount, ref totalSuccess, ref totalFail);
        }

        /// <summary>
        /// Keeps the counters for the caller and forwards rawCategory, with no assembly details.
        /// </summary>
        public Tuple<bool, DataTable> ImportExcelData(DataTable excelData, string xmlFilePath,
            string database, string empNo, string ipAddress, List<string> inUsedModules, ref string errorMsg, ref int totalCount, ref int totalSuccess, ref int totalFail, string rawCategory = "")
        {
            return ImportExcelData(excelData, xmlFilePath, database, empNo, ipAddress, inUsedModules, "", "", "", null, ref errorMsg, ref totalCount, ref totalSuccess, ref totalFail, rawCategory);
        }

        /// <summary>
        /// Forwards the assembly details; the counters are local and discarded.
        /// </summary>
        public Tuple<bool, DataTable> ImportExcelData(DataTable excelData, string xmlFilePath,
            string database, string empNo, string ipAddress, List<string> inUsedModules, string assemblyName, string assemblyClassFullName, string assemblyMethodName, object[] assemblyParam, ref string errorMsg)
        {
            int totalCount = 0;
            int totalSuccess = 0;
            int totalFail = 0;
            return ImportExcelData(excelData, xmlFilePath, database, empNo, ipAddress, inUsedModules, assemblyName, assemblyClassFullName, assemblyMethodName, assemblyParam, ref errorMsg, ref totalCount, ref totalSuccess, ref totalFail);
        }


        /// <summary>
        /// Filters raw in place against ValidEmployees, but only when QueryCode and Identifier are
        /// both set; otherwise raw is left as it is.
        /// </summary>
        private void ExcludeInvalidEmployees(CredentialToken Credential, ref DataTable raw)
        {
            string qryCode = QueryCode;
            string identifier = Identifier;
            if (!string.IsNullOrEmpty(qryCode) && !string.IsNullOrEmpty(identifier))
            {
                bool isExcel = raw.Columns.Contains(identifier);
                if (ValidEmployees != null && ValidEmployees.Rows.Count > 0 && isExcel)
                {
                    // Keys are trimmed EMP_NO values. Dictionary.Add throws on a duplicate key, so
                    // ValidEmployees must not repeat an employee number.
                    Dictionary<string, string> empDict = new Dictionary<string, string>();
                    foreach (DataRow dr in ValidEmployees.Rows)
                    {
                        string val = dr["EMP_NO"].ToString().Trim();
                        empDict.Add(val, val);
                    }
                    if (raw.Rows.Count > 0)
                    {
                        // Every row, starting at row 0, is checked here, matching the import loop
                        // that also starts at row 0.
                        for (int i = 0; i < raw.Rows.Count; i++)
                        {
                            string ExcelVal = raw.Rows[i][identifier].ToString().Trim();
                            if (!empDict.ContainsKey(ExcelVal))
                                raw.Rows[i].Delete();
                        }
                        // AcceptChanges commits the deletions, so the later loops see only the
                        // rows that were kept.
                        raw.AcceptChanges();
                    }

                }
                else
                {
                    // A missing list or a missing identifier column clears every row. The import
                    // then sends nothing and reports success with zero counts.
                    raw.Clear();
                }
            }

        }
        /// <summary>
        /// Returns (true, null) when every row is sent. Otherwise it returns false, with null for
        /// setup failures (the message is only in errorMsg) or with a table of MSG rows.
        /// </summary>
        public Tuple<bool, DataTable> ImportExcelData(DataTable excelData, string xmlFilePath,
            string database, string empNo, string ipAddress, List<string> inUsedModules,
            string assemblyName, string assemblyClassFullName, string assemblyMethodName, object[] assemblyParam, ref string errorMsg, ref int totalCount, ref int totalSuccess, ref int totalFail, string rawCategory = "")
        {
            string tableName = "";
            string dbVersion = "";
            Dictionary<string, object> primaryValue = new Dictionary<string, object>();
            Dictionary<string, string> xmlDBList = new Dictionary<string, string>();
            XmlExtraFieldEntity extraField = null;

            var Credential = new CredentialToken();
            Credential.Company = database;

            XmlUtil xmlData = new XmlUtil();

            List<XmlCompanyFieldEntity> listOfFields = new List<XmlCompanyFieldEntity>();
            // Fills the field list, target table name, fixed key values, extra-field definition
            // and the other ref outputs from the XML file. A false result returns at once with no
            // error table.
            if (!xmlData.GetCompanyFields(xmlFilePath, ref listOfFields, ref tableName, ref dbVersion, ref primaryValue,
                ref xmlDBList, ref errorMsg, ref extraField))
            {
                return new Tuple<bool, DataTable>(false, null);
            }

            // The data null check comes after the XML load, so a bad XML path is reported first.
            if (listOfFields == null || excelData == null)
            {
                errorMsg = "Table structure could not be found or there is no data to import.";
                return new Tuple<bool, DataTable>(false, null);
            }

            // Auto-increment fields have no spreadsheet column, so only the other fields are
            // counted. Example: fields ID (auto-increment), NAME and DEPT give columnCount 2, and
            // the spreadsheet must have exactly two columns.
            int columnCount = 0;
            List<string> xmlColumnName = new List<string>();
            foreach (XmlCompanyFieldEntity field in listOfFields)
            {
                if (!field.IsAutoInc)
                {
                    xmlColumnName.Add(field.FieldName.Trim());
                    columnCount++;
                }
            }

            if (columnCount != excelData.Columns.Count)
            {
                errorMsg = "Incorrect excel template.";
                return new Tuple<bool, DataTable>(false, null);
            }

            // Columns are renamed by position, so the spreadsheet column order must match the XML
            // field order. In the example, column 0 becomes NAME and column 1 becomes DEPT, and
            // every later lookup by field name depends on this.
            for (int i = 0; i < columnCount; i++)
            {
                excelData.Columns[i].ColumnName = xmlColumnName[i].Trim();
            }

            // Fixed key values from the XML must match in every row; with no rows the check
            // passes.
            if (primaryValue != null && primaryValue.Count > 0)
            {
                bool valid = true;
                foreach (KeyValuePair<string, object> primary in primaryValue)
                {
                    string colName = primary.Key.Trim();
                    string colValue = primary.Value.ToString().Trim();
                    // Every row must carry the fixed value for each key column. A
                    // column missing under both its plain and bracketed name fails the whole
                    // check.
                    for (int idx = 0; idx < excelData.Rows.Count; idx++)
                    {
                        if (excelData.Columns.Contains(colName))
                        {
                            if (!excelData.Rows[idx][colName].ToString().Trim().Equals(colValue))
                            {
                                valid = false;
                                break;
                            }
                        }
                        else if (excelData.Columns.Contains("[" + colName + "]"))
                        {
                            if (!excelData.Rows[idx]["[" + colName + "]"].ToString().Trim().Equals(colValue))
                            {
                                valid = false;
                                break;
                            }
                        }
                        else
                        {
                            valid = false;
                            break;
                        }
                    }
                    if (!valid)
                    {
                        break;
                    }
                }

                if (!valid)
                {
                    errorMsg = "Incorrect excel data.";
                    return new Tuple<bool, DataTable>(false, null);
                }
            }

            // Counts the values per row: fields that are neither auto-increment nor skipped and
            // that have no Modules list, meet a null inUsedModules, or share at least one module
            // with it. Modules is split on commas without trimming, so "PAY,HR" matches "HR" but
            // "PAY, HR" does not. The per-row loop must apply the same rules, because this count
            // sizes each row's DataItem array.
            int importCount = 0;
            foreach (XmlCompanyFieldEntity field in listOfFields)
            {
                string modules = string.IsNullOrEmpty(field.Modules) ? "" : field.Modules;
                string[] modulesArr = modules.Split(',');
                if (inUsedModules != null && modulesArr.Any() && !string.IsNullOrEmpty(modules))
                {
                    bool isBelongTomodule = modulesArr.Any(m => inUsedModules.Contains(m));
                    if (!isBelongTomodule)
                    {
                        continue;
                    }
                }
                if (field.IsAutoInc || field.IsSkip) continue;
                importCount++;
            }

            // Runs after the template and key checks, so those checks also cover rows that are
            // removed here.
            ExcludeInvalidEmployees(Credential, ref excelData);

            DataTable rawData = null;
            // The Format of each CODE field names a code category; all of them are fetched in one
            // query and passed to FormatData for conversion. rawCategory is only looked up when
            // there is no CODE field, but it is still added to each row as a CATEGORY value.
            List<string> categories = listOfFields.Where(field => field != null && field.DataType != null && field.DataType.Trim().ToUpper().Equals("CODE")).Select(field => field.Format).ToList();
            if (categories.Count > 0)
            {
                var cParam = new CodeParam() { Query = { InCategory = categories } };
                var cHandler = new CodeHandler(Credential);
                rawData = cHandler.Get(cParam);
            }
            else if (!string.IsNullOrEmpty(rawCategory))
            {
                rawData = new CodeHandler(Credential).Get(new CodeParam() { Query = { Category = rawCategory } });
            }

            // A timestamp to the second, shared by every row of this call.
            string id = DateTime.Now.ToString("yyyyMMddHHmmss");
            // Replaces / \ : * ? " < > | with underscores, so "A/B:1" becomes "A_B_1". The result
            // is the user id on each row and the ClientId of security.
            string clientId = empNo.Replace('/', '_').Replace('\\', '_').Replace(':', '_').Replace('*', '_').Replace('?', '_').Replace('"', '_').Replace('<', '_').Replace('>', '_').Replace('|', '_');
            string dbName = database;

            List<ReceiverItem> receivedList = new List<ReceiverItem>();

            SecurityItem security = new SecurityItem();
            security.ClientId = clientId;

            ImportService service = new ImportService();

            bool isExistError = false;

            // Collects one MSG row per validation or send failure; errorMsg keeps only the latest
            // message.
            DataTable errorMsgTable = new DataTable();
            errorMsgTable.Columns.Add("MSG");

            for (int i = 0; i < excelData.Rows.Count; i++)
            {
                ReceiverItem ent = new ReceiverItem();
                ent.DatabaseName = dbName;
                ent.Id = id;
                ent.TableName = tableName;
                ent.UserId = clientId;
                ent.Ip = ipAddress;
                ent.AssemblyName = assemblyName;
                ent.AssemblyMethodName = assemblyMethodName;
                ent.AssemblyClassFullName = assemblyClassFullName;
                ent.AssemblyParam = assemblyParam;

                // Array size is the counted fields, plus one slot for the extra column and one for
                // CATEGORY when each is present.
                int count = importCount;
                if (!string.IsNullOrEmpty(extraField.ColumnName)) count++;
                if (!string.IsNullOrEmpty(rawCategory)) count++;

                DataItem[] rdata = new DataItem[count];
                int j = 0;
                foreach (XmlCompanyFieldEntity field in listOfFields)
                {
                    bool isValid = (!field.IsAutoInc);
                    if (isValid) isValid = (!field.IsSkip);
                    // Applies the same filter as the counting loop above, in a different order but
                    // with the same outcome.
                    if (isValid)
                    {
                        string modules = string.IsNullOrEmpty(field.Modules) ? "" : field.Modules;
                        string[] modulesArr = modules.Split(',');
                        if (inUsedModules != null && modulesArr.Any() && !string.IsNullOrEmpty(modules))
                        {
                            bool isBelongTomodule = modulesArr.Any(m => inUsedModules.Contains(m));
                            isValid = (isBelongTomodule);
                        }
                    }
                    if (isValid)
                    {
                        // The lookup by field name works because the columns were renamed to the
                        // same trimmed names.
                        string value = excelData.Rows[i][field.FieldName.Trim()].ToString().Trim();

                        if (!string.IsNullOrEmpty(field.DataType))
                        {
                            // A failing field records a message and is skipped, which leaves its
                            // slot empty. The row is still added, but the error flag stops the
                            // whole batch from being sent.
                            if (string.IsNullOrEmpty(value) && field.IsCheckNull)
                            {
                                errorMsg = field.FieldName + " is not allowed null";
                                isExistError = true;

                                DataRow dr = errorMsgTable.NewRow();
                                dr["MSG"] = field.FieldName + " is not allowed null";
                                errorMsgTable.Rows.Add(dr);
                                continue;
                            }
                            if (!string.IsNullOrEmpty(value))
                            {
                                // NULL in any casing skips conversion and is passed on unchanged.
                                // An empty value on a nullable field is also passed on empty, and
                                // fields with no DataType skip all checks.
                                if (!value.ToUpper().Trim().Equals("NULL"))
                                {
                                    string errMsg = "";
                                    // FormatData may rewrite value in place; rawData is the code
                                    // lookup table loaded above, or null.
                                    if (!XmlUtil.FormatData(ref value, ref errMsg, field.DataType.Trim().ToUpper(), rawData, field.Format))
                                    {
                                        isExistError = true;

                                        DataRow dr = errorMsgTable.NewRow();
                                        dr["MSG"] = errMsg;
                                        errorMsgTable.Rows.Add(dr);
                                        errorMsg = errMsg;
                                        continue;
                                    }
                                }
                            }
                        }

                        DataItem item = new DataItem();
                        item.ColumnName = field.FieldName;
                        item.IsCompositeKey = field.IsCompositeKey;
                        item.CheckNull = field.IsCheckNull;
                        item.Value = value;
                        rdata[j] = item;
                        j++;
                    }
                }

                // The extra column from the XML is appended to every row with its fixed value.
                if (!string.IsNullOrEmpty(extraField.ColumnName))
                {
                    DataItem item = new DataItem();
                    item.ColumnName = extraField.ColumnName;
                    item.Value = extraField.Value;

                    // Date types get the current time in the given format instead, defaulting to
                    // yyyy-MM-dd. A format that DateTime rejects gives an empty value.
                    if (extraField.Type.Trim().ToUpper().Equals("DATE") || extraField.Type.Trim().ToUpper().Equals("DATETIME"))
                    {
                        string format = (string.IsNullOrEmpty(extraField.Format)) ? "yyyy-MM-dd" : extraField.Format;
                        try
                        {
                            item.Value = DateTime.Now.ToString(format);
                        }
                        catch
                        {
                            item.Value = "";
                        }
                    }
                    rdata[j] = item;
                    j++;
                }

                // CATEGORY fills the last slot, so j needs no further increment.
                if (!string.IsNullOrEmpty(rawCategory))
                {
                    DataItem item = new DataItem();
                    item.ColumnName = "CATEGORY";
                    item.Value = rawCategory;
                    rdata[j] = item;
                }

                ent.ReceivedData = rdata;
                receivedList.Add(ent);
            }

            // The counters are reset here, so the ref values the caller passed in are overwritten,
            // not added to.
            totalCount = 0;
            totalSuccess = 0;
            totalFail = 0;

            // Any validation error sends no row and returns the message table, and the counters
            // stay zero.
            if (isExistError)
            {
                receivedList = null;
                return new Tuple<bool, DataTable>(false, errorMsgTable);
            }
            else
            {
                // totalCount is the number of rows left after employee filtering.
                totalCount = receivedList.Count;

                bool hasError = false;
                // Rows are sent one at a time and a failure does not stop the loop. This method
                // does not undo rows that were already sent.
                foreach (ReceiverItem ent in receivedList)
                {
                    try
                    {
                        // RawInsert from the XML extra-field definition is copied onto each item
                        // just before it is sent.
                        ent.RawInsert = extraField.RawInsert;
                        if (!service.ImportOrModifyData(ent, security))
                        {
                            // The failure message lists every column and value of the row, for
                            // example "[NAME:X], [DEPT:D1], ".
                            string cols = "";
                            foreach (DataItem dItem in ent.ReceivedData)
                            {
                                cols += "[" + dItem.ColumnName + ":" + dItem.Value.ToString() + "], ";
                            }
                            errorMsg = "Failed to import data." + cols;
                            DataRow dr = errorMsgTable.NewRow();
                            dr["MSG"] = "Failed to import data." + cols;
                            errorMsgTable.Rows.Add(dr);
                            hasError = true;
                            totalFail = totalFail + 1;
                        }
                        else
                        {
                            totalSuccess = totalSuccess + 1;
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception records its full text, including the stack trace, and
                        // counts as a failure just like a false result; it does not set errorMsg.
                        DataRow dr = errorMsgTable.NewRow();
                        dr["MSG"] = ex.ToString();
                        errorMsgTable.Rows.Add(dr);
                        hasError = true;
                        totalFail = totalFail + 1;
                    }
                }

                // The result is false if any row failed, even when others succeeded; totalSuccess
                // and totalFail tell the caller how many of each.
                if (hasError)
                {
                    receivedList = null;
                    return new Tuple<bool, DataTable>(false, errorMsgTable);
                }
                else
                {
                    receivedList = null;
                    return new Tuple<bool, DataTable>(true, null);
                }


            }
        }
    }
}
