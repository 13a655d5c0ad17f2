/*
 * Receives one record for a named table in a client company database, checks the caller's license
 * and company assignment, then inserts or updates that record and logs the change. ReceiveData
 * runs AuthenticateAndAuthorize first and calls ImportOrModifyData only if it passes.
 * ImportOrModifyData picks insert or update from the key columns, writes through an
 * ImportDataHandler bound to the company, and can then call a further method by reflection.
 * GetRegisteredModules uses GetAuthorizedDbList to confirm the company before GetInUsedModules
 * reads its module settings. The class has no fields, so each call builds its own ImportUtilities
 * and handlers.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Service
{
    public class ImportService : IImport
    {
        /// <summary>
        /// Returns false without touching any data when the license or company check fails;
        /// otherwise it returns ImportOrModifyData's result, which also covers the optional
        /// follow-up call.
        /// </summary>
        public bool ReceiveData(Solution.Shared.Items.Service.ReceiverItem ent, Solution.Shared.Items.Service.SecurityItem security)
        {
            if (!AuthenticateAndAuthorize(ent, security))
            {
                return false;
            }

            bool result = ImportOrModifyData(ent, security);

            return result;
        }

        public bool Authenticate(Lorrerex.Solution.Shared.Items.Service.SecurityItem ent)
        {
            ImportUtilities utitlity = new ImportUtilities();
            string errorMsg = "";
            // CheckLicense fills errorMsg, but only the boolean is passed on to the caller.
            return (utitlity.CheckLicense(ent, ref errorMsg));
        }

        public DataTable GetAuthorizedDbList(Lorrerex.Solution.Shared.Items.Service.SecurityItem ent)
        {
            string errorMsg = "";
            ImportUtilities utitlity = new ImportUtilities();
            if (!this.Authenticate(ent))
            {
                // A null result here means the license check failed; the error text from the
                // database lookup is not returned to the caller.
                return null;
            }

            return utitlity.GetAuthorizedDatabases(ent, ref errorMsg);
        }

        public DataTable GetRegisteredModules(string companyName, Lorrerex.Solution.Shared.Items.Service.SecurityItem ent)
        {
            DataTable dtDatabases = GetAuthorizedDbList(ent);

            if (dtDatabases == null)
                return null;
            
            // The stored COMPANY value is trimmed but companyName is not, and Equals is ordinal
            // and case-sensitive: a row " ABC " matches "ABC" but not "abc" or "ABC ".
            bool check = dtDatabases.Rows.Cast<DataRow>().Any(dbName => (dbName["COMPANY"].ToString().Trim()).Equals(companyName));

            if (!check)
                return null;

            return GetInUsedModules(companyName);
        }

        #region private functions
        /// <summary>
        /// Succeeds only when the license is valid and the list of authorized companies has a row
        /// whose COMPANY equals ent.DatabaseName. A failed license is logged only when CheckLicense
        /// supplied a message.
        /// </summary>
        public bool AuthenticateAndAuthorize(Solution.Shared.Items.Service.ReceiverItem ent, Lorrerex.Solution.Shared.Items.Service.SecurityItem security)
        {
            string errorMsg = "";
            ImportUtilities utility = new ImportUtilities();
            string dbName = ent.DatabaseName;
            string clientId = (security == null || security.ClientId == null) ? "" : security.ClientId;
            // ent.Id must not be null, because Trim is called on it. Example: ClientId " C1 ",
            // database "DB", Id "7" gives "C1_DB_7". A null security item gives "_DB_7".
            string dateTimeIndex = clientId.Trim() + "_" + dbName + "_" + ent.Id.Trim();
            
            if (!utility.CheckLicense(security, ref errorMsg))
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    utility.ErrorLog(dbName, dateTimeIndex, errorMsg);
                }
                return false;
            }

            //check assigned company
            errorMsg = "";
            bool check = false;
            DataTable dtCompanies = utility.GetAuthorizedDatabases(security, ref errorMsg);
            
            // The error text is checked before the table, so a lookup that reports an error is
            // rejected even if it returned rows.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                utility.ErrorLog(dbName, dateTimeIndex, errorMsg);
                return false;
            }
            if (dtCompanies != null && dtCompanies.Rows.Count > 0)
            {
                DataView dvCompanies = new DataView(dtCompanies);
                // Apostrophes are doubled so the name stays a single literal in the filter
                // expression: A'B becomes 'A''B'.
                dvCompanies.RowFilter = "COMPANY = '" + (dbName ?? "").Replace("'", "''") + "'";
                if (dvCompanies.Count > 0)
                {
                    check = true;
                }
            }

            if (!check)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the inputs, collects the key conditions, chooses insert or update, writes the
        /// record, logs it, and then runs the optional reflection step. Every early failure is
        /// logged under dateTimeIndex and returns false before any database write.
        /// </summary>
        public bool ImportOrModifyData(Solution.Shared.Items.Service.ReceiverItem ent, Lorrerex.Solution.Shared.Items.Service.SecurityItem security)
        {
            ImportUtilities utility = new ImportUtilities();
            string tableName = ent.TableName;
            string dbName = ent.DatabaseName;
            Solution.Shared.Items.Service.DataItem[] items = ent.ReceivedData;
            Dictionary<string, object> dicCondition = new Dictionary<string, object>();
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            string clientId = (security == null || security.ClientId == null) ? "" : security.ClientId;
            string dateTimeIndex = clientId.Trim() + "_" + dbName + "_" + ent.Id.Trim();
            bool check;

            CredentialToken tokenClientSide = new CredentialToken()
            {
                Company = dbName
            };

            // The handler is bound to the target company through the token and is used for the
            // existence check, the write and the old-value read.
            ImportDataHandler impRequestInfo = new ImportDataHandler(tokenClientSide) { TableName = tableName };

            if (string.IsNullOrEmpty(tableName))
            {
                utility.ErrorLog(dbName, dateTimeIndex, "Table name is missing. \r\n");
                return false;
            }

            if (string.IsNullOrEmpty(dbName))
            {
                utility.ErrorLog(dbName, dateTimeIndex, "Database name is missing. \r\n");
                return false;
            }

            if (items == null || !items.Any())
            {
                utility.ErrorLog(dbName, dateTimeIndex, "Data is missing. \r\n");
                return false;
            }

            if (items.Any(obj => obj == null))
            {
                utility.ErrorLog(dbName, dateTimeIndex, "Data is missing. \r\n");
                return false;
            }

            // generate condition for checking of record exist or not
            foreach (Solution.Shared.Items.Service.DataItem itm in items)
            {
                // Only composite-key items become lookup conditions. An empty key value is skipped
                // unless CheckNull is set, in which case it is kept as a condition. A repeated
                // column name makes Dictionary.Add throw ArgumentException.
                if (itm.IsCompositeKey)
                {
                    if (string.IsNullOrEmpty(itm.Value))
                    {
                        if (!itm.CheckNull)
                        {
                            continue;  // no condition for null
                        }
                    }
                    dicCondition.Add(itm.ColumnName, itm.Value);
                }

            }

            // The flag from IsExist is negated before use when there are key conditions. With no
            // keys, or with RawInsert, the record is always inserted.
            check = true; // true (does not exist) => insert , false (exist)=> update
            if (!ent.RawInsert)
            {
                if (impRequestInfo.IsExist(ref check, dicCondition))
                {
                    if (dicCondition.Count > 0)
                    {
                        check = !check;
                    }
                    else
                    {
                        check = true; // for no composite keys case
                    }
                }
                else
                {
                    // A failed existence check stops the import before any write, using the
                    // handler's error text.
                    utility.ErrorLog(dbName, dateTimeIndex, impRequestInfo.ErrMsg);
                    return false;
                }
            }
            else
            {
                check = true;
            }


            // generating data
            foreach (Solution.Shared.Items.Service.DataItem itm in items)
            {
                // Brackets are removed only from the data column names, so "[Qty]" becomes "Qty";
                // the condition keys keep the raw ColumnName.
                string colName = itm.ColumnName.Replace("[", "").Replace("]", "");
                if (check)  // true (does not exist) => insert , false (exist)=> update
                {
                    // An empty value, or "NULL" in any case with surrounding spaces (for example "
                    // null "), becomes DBNull. Any other value is passed on as-is without
                    // trimming, so " 5 " stays " 5 ".
                    if (string.IsNullOrEmpty(itm.Value))
                    {
                        dicData.Add(colName, DBNull.Value);
                    }
                    else if (!(itm.Value.ToUpper().Trim()).Equals("NULL"))
                    {
                        dicData.Add(colName, itm.Value);
                    }
                    else if ((itm.Value.ToUpper().Trim()).Equals("NULL"))
                    {
                        dicData.Add(colName, DBNull.Value);
                    }
                }
                else
                {
                    // On update, key columns are left out of the data because they already form
                    // the WHERE conditions.
                    if (!itm.IsCompositeKey)
                    {
                        if (string.IsNullOrEmpty(itm.Value))
                        {
                            dicData.Add(colName, DBNull.Value);
                        }
                        else if (!(itm.Value.ToUpper().Trim()).Equals("NULL"))
                        {
                            dicData.Add(colName, itm.Value);
                        }
                        else if ((itm.Value.ToUpper().Trim()).Equals("NULL"))
                        {
                            dicData.Add(colName, DBNull.Value);
                        }
                    }
                }
            }


            bool checkResult = true;
            if (check)  // true (does not exist) => insert , false (exist)=> update
            {
                // A negative count from Insert or Update counts as failure; the error is logged
                // below from the handler's ErrMsg.
                if (impRequestInfo.Insert(dicData) < 0)
                {
                    checkResult = false;
                }
                else //** log
                {
                    utility.LogTransaction("INSERT", ent, dbName, dateTimeIndex, "", "", new Dictionary<string, object>(), dicData);
                }
            }
            else
            {
                Dictionary<string, object> oldValues = new Dictionary<string, object>();
                DataTable dtOldData = new DataTable();
                // The first matching row is captured before the update so the log can show the old
                // values. If Get fails or finds nothing, oldValues stays empty and the update
                // still runs.
                if (impRequestInfo.Get(ref dtOldData, dicCondition))
                {
                    if (dtOldData != null && dtOldData.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtOldData.Columns.Count; i++)
                        {
                            oldValues.Add(dtOldData.Columns[i].ColumnName, dtOldData.Rows[0][i]);
                        }
                    }
                }

                if (impRequestInfo.Update(dicData, dicCondition) < 0)
                {
                    checkResult = false;
                }
                else //** log
                {
                    string keys = "";
                    string keyValues = "";
                    int count = 0;
                    // Joins keys and values with commas and no trailing comma: conditions {A:1,
                    // B:" x"} give "A,B" and "1,x".
                    foreach (KeyValuePair<string, object> dic in dicCondition)
                    {
                        count++;
                        keys = keys + (count == dicCondition.Count ? dic.Key : dic.Key + ",");
                        keyValues = keyValues + (count == dicCondition.Count ? Convert.ToString(dic.Value).Trim() : Convert.ToString(dic.Value).Trim() + ",");
                    }

                    utility.LogTransaction("UPDATE", ent, dbName, dateTimeIndex, keys, keyValues, oldValues, dicData);
                }
            }

            if (!checkResult)
            {
                utility.ErrorLog(dbName, dateTimeIndex, impRequestInfo.ErrMsg);
                return false;
            }


            // after finished the basic task, then for additional task (The data is related to one table got inserted, then the data which is associated with the rest table insert).
            // if additional task is available then do it.
            if (!string.IsNullOrEmpty(ent.AssemblyName) && !string.IsNullOrEmpty(ent.AssemblyClassFullName) && !string.IsNullOrEmpty(ent.AssemblyMethodName))
            {
                try
                {
                    // With no parameters, the received items become the single argument.
                    // Otherwise, each string element equal to "ReceiveData", ignoring case, is
                    // replaced by the item array. A null element throws on GetType, and the catch
                    // below records it as a failure.
                    if (ent.AssemblyParam == null)
                    {
                        ent.AssemblyParam = new object[] { ent.ReceivedData };
                    }
                    else
                    {
                        for (int i = 0; i < ent.AssemblyParam.Count(); i++)
                        {
                            if (typeof(string) == ent.AssemblyParam[i].GetType())
                            {
                                if (ent.AssemblyParam[i].ToString().ToUpper() == "RECEIVEDATA")
                                {
                                    ent.AssemblyParam[i] = ent.ReceivedData;
                                }
                            }
                        }
                    }

                    // An instance, built with the company token, is created only for class names
                    // that start with "Lorrerex." (ordinal comparison); otherwise null is passed
                    // as the target.
                    object classInstance = ent.AssemblyClassFullName.StartsWith("Lorrerex.", StringComparison.Ordinal) ? ReflectionUtilSingleton.Instance.CreateInstance(ent.AssemblyName, ent.AssemblyClassFullName, new object[] { tokenClientSide }) : null;
                    object result = ReflectionUtilSingleton.Instance.InvokeMethod(classInstance, ent.AssemblyMethodName, ent.AssemblyParam);

                    // A null return counts as success. A return value that is not a bool throws
                    // InvalidCastException, which is caught and logged.
                    if (result != null && ((bool)result) == false)
                    {
                        checkResult = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged in full and makes the result false; nothing here
                    // undoes the insert or update already made.
                    utility.ErrorLog(dbName, dateTimeIndex, ex.ToString().Trim() + "\r\n");
                    checkResult = false;
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Reads the E_SETUP0 rows with CATEGORY "System" and VALUE "T" for the company. The log
        /// index uses the current time to the second.
        /// </summary>
        public DataTable GetInUsedModules(string companyName)
        {
            DataTable dtModuleSys = new DataTable();
            Dictionary<string, object> dicCondition = new Dictionary<string, object>();
            ImportUtilities utilty = new ImportUtilities();
            string dateTimeIndex = "GetInUsedModule_" + companyName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");

            CredentialToken clientDbToken = new CredentialToken()
            {
                Company = companyName
            };
            ImportDataHandler importData = new ImportDataHandler(clientDbToken) { TableName = "E_SETUP0" };
            dicCondition.Add("CATEGORY", "System");
            dicCondition.Add("VALUE", "T");
            if (!importData.Get(ref dtModuleSys, dicCondition))
            {
                utilty.ErrorLog(companyName, dateTimeIndex, importData.ErrMsg + "\r\n");
                // Returns null on a read failure, which callers can tell apart from an empty
                // table.
                return null;
                
            }

            if (dtModuleSys != null && dtModuleSys.Columns.Contains("PARAM"))
            {
                // Cuts the table down to its PARAM column. Removing a column while indexing
                // forward skips the next one, so the outer loop repeats. Example: A,B,PARAM,C
                // becomes B,PARAM after one pass and PARAM after the second. Without a PARAM
                // column, the full table is returned.
                while (dtModuleSys.Columns.Count > 1)
                {
                    for (int i = 0; i < dtModuleSys.Columns.Count; i++)
                    {
                        if (!dtModuleSys.Columns[i].ColumnName.Trim().Equals("PARAM"))
                        {
                            dtModuleSys.Columns.RemoveAt(i);
                        }
                    }
                }
            }
            
            return dtModuleSys;
        }
        #endregion private functions
    }

}
