/*
 * Reads recently logged SELECT queries for a company, works out which table each one reads and
 * which columns it sorts or filters on, and turns the columns that no existing index covers into
 * conditional CREATE INDEX statements, returned as IndexItem entries. RunAddIndexingTable drives
 * everything. It gets the logged queries through GetSqlList, builds a table-to-columns dictionary
 * and cleans it, and opens the company's Advantage data dictionary through the native Advantage
 * client calls. For each table it then reads the field names and index handles, compares them with
 * the SYSTEM.INDEXES rows from GetIndexList, and builds the statements. Any exception during the
 * run returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Index.Adapters;
using Lorrerex.Solution.Shared.Index.Items;
using Lorrerex.Solution.Shared.Params;
using System.Configuration;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Index.Handlers
{
    /// <summary>
    /// Displays an index.
    /// </summary>
    public class IndexHandler : BaseHandler
    {
        /// <summary>
        /// The credentialToken.
        /// </summary>
        /// <param name="credentialToken"></param>
        public IndexHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Gets the script file path.
        /// </summary>
        protected string ScriptFilePath
        {
            // Scripts go under the configured folder, or under the application base directory
            // followed directly by "Script" when the ScriptFilePath setting trims to empty.
            get
            {
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["ScriptFilePath"].ToTrim()))
                    return AppDomain.CurrentDomain.BaseDirectory + "Script";
                else
                    return ConfigurationManager.AppSettings["ScriptFilePath"].ToTrim();
            }
        }

        /// <summary>
        /// Runs add indexing table.
        /// Get the index for the selected database
        /// </summary>
        /// <param name="company"></param>
        /// <returns></returns>
        public List<IndexItem> RunAddIndexingTable(string company)
        {
            // get table columns that are being sorted 
            var dictionary = new Dictionary<string, List<string>>();
            // Returns the distinct QUERY values from the top 100 LOG_SQL rows whose text starts
            // with "select" or "Select". A non-empty company name is switched onto the connection
            // token first.
            var dt = new IndexHandler(CredentialToken).GetSqlList(company);
            // Reused as the handle of each opened table; it is reset before every AdsOpenTable
            // call.
            uint traceHandle = 0;

            uint r;
            uint connectionHandle;
            var advDbRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToTrim();

            // An empty company falls back to the DefaultCompany setting for the dictionary path.
            // GetSqlList and GetCorrectPassword still receive the original value.
            var selectedCompany = !string.IsNullOrEmpty(company) ? company : ConfigurationManager.AppSettings["DefaultCompany"].ToTrim();

            // The check is case-sensitive: only a setting containing upper-case "REMOTE" gives
            // mode 2 (Advantage remote server); anything else gives 1 (local server).
            var advServerMode = ConfigurationManager.AppSettings["AdvServerMode"].ToTrim().Contains("REMOTE") ? (ushort) 2 : (ushort) 1;

            // For company X this gives <AdvDBRoot>\Company\X\X.ADD.
            var dataDictionaryMaster =
                Path.Combine(advDbRoot, string.Format("Company\\{0}\\{1}.ADD", selectedCompany, selectedCompany));

            // Every failure below, whether parsing, native calls or file access, ends in the catch
            // and an empty result.
            try
            {
                // loop through the logged queries
                foreach (DataRow dataRow in dt.Rows)
                {
                    // The query is lowered before the split, so the "FROM" separator never matches
                    // anything on its own. Index 1 is the text after the first "from", and a query
                    // with no text after "from" is skipped.
                    string[] queryString = dataRow["QUERY"].ToTrim().ToLower().Split(new string[] { "from", "FROM" },
                        StringSplitOptions.RemoveEmptyEntries);
                    if (queryString.Length < 2)
                        continue;
                    // This test runs on upper-cased text, so "BY" also matches inside words.
                    // Queries that fail it keep their lower-case text, and their table key stays
                    // lower-case.
                    if (queryString[1].ToTrim().ToUpper().Contains("BY") ||
                        queryString[1].ToTrim().ToUpper().Contains("WHERE"))
                    {
                        // The split happens at every BY and WHERE, and only the first two pieces
                        // are used. For example, "CUSTOMERS WHERE ID = ? ORDER BY NAME" gives
                        // ["CUSTOMERS ", " ID = ? ORDER ", " NAME"], which is rewritten as
                        // "CUSTOMERS  BY ID = ? ORDER".
                        var cleartableName = queryString[1].ToTrim().ToUpper().Split(new string[] { "BY", "WHERE" },
                            StringSplitOptions.None);
                        var columns = new List<string>();
                        if (cleartableName.Count() > 1)
                        {
                            // A comma list such as " [A],[B]" is stripped of brackets and rejoined
                            // as "A,B", so it stays one token after the whitespace split below.
                            if (cleartableName[1].Contains(','))
                            {
                                var cols = cleartableName[1].Split(',');
                                foreach (var col in cols)
                                {
                                    columns.Add(col.Replace("[", "").Replace("]", "").ToTrim());
                                }
                            }
                            queryString[1] = string.Format("{0} BY {1}", cleartableName[0],
                                columns.Count() > 0 ? string.Join(",", columns) : cleartableName[1].ToTrim());
                        }
                    }
                    // The whitespace split makes sqlTable[0] the table name. Runs of spaces
                    // produce empty tokens.
                    var sqlTable = queryString[1].ToTrim().Split();
                    var tableColumns = new List<string>();

                    for (var i = 0; i < sqlTable.Count(); i++)
                    {
                        // The token after any token containing "BY" is taken as a column. A last
                        // token containing "BY" has no following token and is ignored.
                        if (sqlTable[i].ToTrim().ToUpper().Contains("BY") && i + 1 < sqlTable.Count())
                        {
                            // A column is skipped when any stored entry contains it as a
                            // substring, so "ID" is not added once "CUSTID" is stored.
                            if(!tableColumns.Exists(x => x.Contains(sqlTable[i + 1].ToTrim())))
                                tableColumns.Add(sqlTable[i + 1].ToTrim());
                        }

                        // Tokens containing '?' are parameter placeholders; the column name is the
                        // token before or two before them.
                        if (sqlTable[i].ToTrim().Contains('?'))
                        {
                            // For "AMT >=?" the column is the preceding token. A preceding "and",
                            // "or" or empty token adds nothing.
                            if (sqlTable[i].Contains("<=") || sqlTable[i].Contains(">="))
                            {
                                if ((sqlTable[i - 1].ToTrim().Equals("and") || sqlTable[i - 1].ToTrim().Equals("or")) ||
                                    string.IsNullOrEmpty(sqlTable[i - 1].ToTrim())) continue;
                                if (!tableColumns.Exists(x => x.Contains(sqlTable[i - 1].ToTrim())))
                                    tableColumns.Add(sqlTable[i - 1].ToTrim());
                            }
                            else
                            {
                                // For tokens "ID", "=", "?" both "?" and "ID" are added; the
                                // placeholder text is stripped out later by the character filter.
                                if (!tableColumns.Exists(x => x.Contains(sqlTable[i].ToTrim())))
                                    tableColumns.Add(sqlTable[i].ToTrim());
                                if (!tableColumns.Exists(x => x.Contains(sqlTable[i - 2].ToTrim())))
                                    tableColumns.Add(sqlTable[i - 2].ToTrim());
                            }
                            
                        }

                    }

                    // Repeated queries on one table merge their columns. Each new column is
                    // checked against a snapshot of the list taken before this merge.
                    if (!dictionary.ContainsKey(sqlTable[0].ToTrim()))
                    {
                        dictionary.Add(sqlTable[0].ToTrim(), tableColumns);
                    }
                    else
                    {
                        var existingTable = dictionary[sqlTable[0].ToTrim()];
                        var cpExistingTable = new List<string>(existingTable);
                        foreach (var column in tableColumns)
                        {
                            if (!cpExistingTable.Exists(x => x.Contains(column.ToTrim())))
                                existingTable.Add(column.ToTrim());
                        }
                        dictionary[sqlTable[0].ToTrim()] = existingTable;
                    }
                }

                // The loop enumerates a copy because removing keys from the dictionary it
                // enumerates would throw. Table keys containing '#' are dropped.
                var dictionaryCopy = new Dictionary<string, List<string>>(dictionary);
                foreach (var column in dictionaryCopy)
                {
                    if (column.Key.Contains('#'))
                        dictionary.Remove(column.Key);
                }

                // The loop runs over another copy because every value is replaced at the end of
                // each pass.
                dictionaryCopy = new Dictionary<string, List<string>>(dictionary);
                // process column data, I am trying to remove unnecessary data 
                // like > ? / < ? / = ? / ( / )
                foreach (var columns in dictionaryCopy)
                {
                    var cp = new List<string>(columns.Value);
                    for (int i = 0; i < cp.Count; i++)
                    {
                        // An entry containing TRIM is replaced on the first pass by the piece
                        // after "TRIM" in its parenthesis split; "TRIM(NAME)" becomes "NAME".
                        // After that each listed string is stripped, so "T.ID" becomes "ID" and
                        // "=?" becomes empty.
                        var charsToFilter = new List<string> { "?", "<", ">", "=", "(", ")", "T.", "'"};
                        foreach (var chr in charsToFilter)
                        {
                            if (cp[i].ToUpper().Contains("TRIM"))
                            {
                                var val = cp[i].Split(new char[] { '(', ')' }).ToList();
                                if (val.Count() > 1)
                                    cp[i] = val[val.FindIndex(x => x.Contain("TRIM")) + 1];
                            }
                            else
                                cp[i] = cp[i].Replace(chr, "");
                        }
                    }
                    // Entries left empty by the stripping are dropped, and duplicates are
                    // collapsed.
                    var uniqueCp = cp.AsEnumerable().Where(x => !string.IsNullOrEmpty(x.ToTrim())).Distinct().ToList();
                    var filterAnds = new List<string>();
                    var filterOr = new List<string>();
                    foreach (var ul in uniqueCp)
                    {
                        // Bare "and"/"or" tokens and anything mentioning HAVING cannot be index
                        // columns.
                        if (ul.ToLower() == "and" || ul.ToLower() == "or" || ul.ToLower().Contains("having"))
                            continue;
                        filterOr.Add(ul);
                    }

                    foreach (var orfilters in filterOr)
                    {
                        var ops = new List<string>() { "?", "<", ">", "=", "(", ")", "T.", "'" };
                        var fltr = string.Empty;
                        foreach (var op in ops)
                        {
                            // A comma entry such as "A,B" adds each part separately to filterAnds,
                            // not the combined string.
                            if (orfilters.Contains(","))
                            {
                                var splitors = orfilters.Split(',');
                                foreach (var splitor in splitors)
                                {
                                    if (!filterAnds.Contains(splitor))
                                        filterAnds.Add(splitor);
                                }

                            }
                            else
                            {
                                fltr = orfilters.Replace(op, "");
                            }
                        }
                        if (fltr.ToIntNull() == 0)
                        {
                            if (!filterAnds.Contains(fltr))
                                filterAnds.Add(fltr);
                        }
                    }
                    // The table's value now holds only the cleaned column names.
                    dictionary[columns.Key] = filterAnds;
                }

                // create an instance and get the current connections from the config
                var baseHandler = new BaseHandler(new CredentialToken());
                
                // dynamically connect to advantage
                var password = baseHandler.GetCorrectPassword(company);
                // connect to advantage
                r = AdsConnect60(dataDictionaryMaster, advServerMode, "ADSSYS", password, 0, out connectionHandle);
                // DROP INDEX lines collect in indexString and per-table CREATE INDEX text collects
                // in contents while the tables are processed.
                var indexString = string.Empty;
                var contents = string.Empty;

                // create an instance from the advantage
                IndexHandler indexMgr = new IndexHandler(CredentialToken);

                // Holds the result: per-part items from composite columns and one item per
                // remaining candidate.
                var sqls = new List<IndexItem>();

                // check the variable of table columns if it is there
                foreach (var tableCol in dictionary)
                {
                    // Records whether this table's heading line has been written to contents yet.
                    int field = 0;
                    traceHandle = 0;
                    // open the name of the table
                    uint rh = AdsOpenTable(connectionHandle, tableCol.Key, "TEST", 0, 1, 1, 2, 1, out traceHandle);
                    // set variables to get all indexes
                    var phndl = new uint[100];

                    // num goes in as the capacity of phndl (100) and comes back from
                    // AdsGetAllIndexes as the number of index handles filled.
                    var num = Convert.ToUInt16(100);
                    // get all fields
                    var getField = AdsGetNumFields(traceHandle, out ushort numberOfFields);

                    var fieldList = new List<string>();

                    // Advantage field numbers start at 1.
                    for (ushort i = 1; i <= numberOfFields; i++)
                    {
                        // length goes in as the buffer size and comes back as the name's length.
                        // Only that many characters are copied into fieldName.
                        var name = new char[100];
                        var length = Convert.ToUInt16(100);
                        var e = AdsGetFieldName(traceHandle, i, name, ref length);
                        var fieldName = string.Empty;
                        for (ushort j = 0; j < length; j++)
                        {
                            fieldName += name[j];
                        }
                        fieldList.Add(fieldName);
                    }

                    // get all indexes
                    uint r1 = AdsGetAllIndexes(traceHandle, phndl, ref num);

                    // Reads the SYSTEM.INDEXES rows whose index file is "<table>.adi".
                    var indexInfoTable = indexMgr.GetIndexList(tableCol.Key.ToTrim());
                    var columns = new List<string>();

                    // Candidates whose text equals an existing index NAME, ignoring case, are
                    // removed. Remove deletes only the first matching occurrence.
                    foreach (DataRow rows in indexInfoTable.Rows)
                    {
                        foreach (var colCheck in tableCol.Value)
                        {
                            if (rows["NAME"].ToTrim()
                                .Equals(colCheck.ToTrim(), StringComparison.CurrentCultureIgnoreCase))
                            {
                                columns.Add(colCheck.ToTrim());
                            }
                        }
                    }

                    foreach (var str in columns)
                    {
                        tableCol.Value.Remove(str);
                    }

                    // Result 5023 from AdsGetAllIndexes makes the table logged and skipped, so no
                    // statements are built for it.
                    if (r1 == 5023 || indexInfoTable.Rows.Count < 0)
                    {
                        LogUtil.WriteLog("Advantage does not have a table open with the specified handle. Table Name : " + tableCol.Key.ToTrim());
                    }
                    else
                    {
                        // Every existing index name of the table, used for the DROP INDEX lines.
                        var systemTableIndexList = indexInfoTable.AsEnumerable().Select(x => x.Field<string>("NAME").ToTrim()).ToList();

                        var systemTableIndexListExpression = indexInfoTable.AsEnumerable()
                            .Where(x => !string.IsNullOrEmpty(x.Field<string>("INDEX_EXPRESSION")))
                            .Select(x => x.Field<string>("INDEX_EXPRESSION")).ToList();
                        // When the system table gives no expressions, they are read from the
                        // native index handles instead: one per returned handle, each built from
                        // the first length characters of its buffer.
                        if (!systemTableIndexListExpression.Any())
                        {
                            for (var i = 0; i < num; i++)
                            {
                                var name = new char[100];
                                var indexName = new char[100];
                                var length = Convert.ToUInt16(100);
                                var expressionStr = string.Empty;
                                var e = AdsGetIndexExpr(phndl[i], name, ref length);
                                for (var j = 0; j < length; j++)
                                {
                                    if (!string.IsNullOrEmpty(indexName[j].ToString().Trim()))
                                        expressionStr += name[j];
                                }

                                systemTableIndexListExpression.Add(expressionStr);
                            }
                        }

                        // For example, "DROP INDEX CUSTOMERS.IDX1;" is produced for each existing
                        // index.
                        foreach (var ind in systemTableIndexList)
                        {
                            indexString += string.Format("DROP INDEX {0}.{1}; \r\n", tableCol.Key,
                                ind.ToTrim());
                        }

                        var tableColValueCopy = new List<string>(tableCol.Value);
                        foreach (var colm in tableCol.Value)
                        {
                            // Candidates are normalised before matching against field names, so
                            // "UPPER(NAME)" becomes "NAME". Composite entries such as "A,B" are
                            // kept whether or not they match a field.
                            var newStr = colm.ToUpper().Replace("UPPER", "").Replace("LOWER", "").Replace("(", "")
                                .Replace(")", "").Replace("'", "");
                            var hasColumn = fieldList.AsEnumerable().Any(x => x.ToTrim().Contain(newStr.ToTrim().ToUpper()) || newStr.ToTrim().Contains(",") && newStr.ToTrim().Length > 1);
                            if (!hasColumn)
                            {
                                tableColValueCopy.Remove(newStr);
                            }
                        }

                        foreach (var l in tableColValueCopy)
                        {
                            // A candidate already covered by an index expression is skipped;
                            // expression "ID" matches both "ID" and "[ID]".
                            var hasZeroIndex = systemTableIndexListExpression.AsEnumerable().Any(x =>
                                x.Equals(l.ToTrim()) || ("[" + x.ToTrim() + "]").Equals(l.ToTrim()));
                            if (!hasZeroIndex)
                            {
                                var heading = string.Empty;
                                // The "//TABLE" heading goes into contents only once, before the
                                // table's first CREATE INDEX line.
                                if (field == 0)
                                {
                                    heading = "\r\n//" + tableCol.Key + "\r\n";
                                    field++;
                                }

                                if (!string.IsNullOrEmpty(heading))
                                    contents += heading;

                                var name = l.ToTrim();
                                var curCol = new List<string>();
                                var curColValue = l.ToTrim();

                                // Composite names drop underscores and join the parts with "_":
                                // "CUST_ID,DATE" is named "CUSTID_DATE" with column list
                                // "[CUST_ID],[DATE]".
                                if (l.ToTrim().Contains(',') && l.Length > 1)
                                {
                                    name = l.ToTrim().Replace("_", "").Replace(",", "_");
                                    var modifiedList = l.Split(',');
                                    foreach (var mds in modifiedList)
                                    {
                                        if (!string.IsNullOrEmpty(mds))
                                            curCol.Add(string.Format("[{0}]", mds));
                                    }
                                    if (curCol.Count > 1)
                                        curColValue = string.Join(",", curCol);
                                }


                                contents += string.Format("CREATE INDEX {0} ON {1} ({2});\r\n", name, tableCol.Key,
                                    curColValue);
                            }
                        }

                        // Only "ads" is listed, so only the Advantage form of the statement is
                        // built. The SYS.INDEXES form in the else branch applies to any other
                        // folder name.
                        var scriptFolders = new List<string>
                        {
                            "ads",
                        };
                        foreach (var folder in scriptFolders)
                        {
                            // The folder for each script kind is created under ScriptFilePath when
                            // missing.
                            if (!Directory.Exists(ScriptFilePath + "/" + folder.ToTrim()))
                                Directory.CreateDirectory(ScriptFilePath + "/" + folder.ToTrim());
                            var scriptIndex = string.Empty;
                            foreach (var cols in tableColValueCopy)
                            {
                                var name = cols.ToTrim();
                                var curCol = new List<string>();
                                var curColValue = cols.ToTrim();

                                if (cols.ToTrim().Contains(',') && cols.Length > 1)
                                {
                                    name = cols.ToTrim().Replace("_", "").Replace(",", "_");
                                    var modifiedList = cols.Split(',');
                                    foreach (var mds in modifiedList)
                                    {
                                        if (!string.IsNullOrEmpty(mds))
                                        {
                                            // Each part of a composite gets its own guarded
                                            // single-column index, named after the column. "A,B"
                                            // thus adds items for A and B before the combined A_B
                                            // item.
                                            string sql = string.Format(
                                                "IF NOT EXISTS(SELECT * FROM SYSTEM.INDEXES WHERE UPPER(PARENT) = UPPER('{0}') AND NAME = '{1}') THEN CREATE INDEX [{2}] ON [{3}]({4}); END IF;\r\n",
                                                tableCol.Key.ToTrim(), mds, mds, tableCol.Key.ToTrim(), string.Format("[{0}]", mds));

                                            var indexItem = new IndexItem()
                                            {
                                                TableName = tableCol.Key,
                                                ColumnName = mds,
                                                Sql = sql
                                            };
                                            sqls.Add(indexItem);
                                            curCol.Add(string.Format("[{0}]", mds));
                                        }
                                    }

                                    if (curCol.Count > 1)
                                        curColValue = string.Join(",", curCol);
                                }

                                if (folder.ToTrim().Equals("ads"))
                                {
                                    // A single column is bracketed: "ID" on table T gives IF NOT
                                    // EXISTS(... UPPER(PARENT) = UPPER('T') AND NAME = 'ID') THEN
                                    // CREATE INDEX [ID] ON [T]([ID]); END IF;.
                                    scriptIndex = string.Format(
                                        "IF NOT EXISTS(SELECT * FROM SYSTEM.INDEXES WHERE UPPER(PARENT) = UPPER('{0}') AND NAME = '{1}') THEN CREATE INDEX [{2}] ON [{3}]({4}); END IF;\r\n",
                                        tableCol.Key.ToTrim(), name, name, tableCol.Key.ToTrim(), curColValue.Contains(',') ? curColValue : "[" + curColValue + "]");

                                    var indexItem = new IndexItem()
                                    {
                                        TableName = tableCol.Key,
                                        ColumnName = name,
                                        Sql = scriptIndex
                                    };
                                    // The item is added only when no earlier item has the same
                                    // table and column name, such as a per-part item from a
                                    // composite.
                                    var hasIndex = true;
                                    foreach (var idx in sqls)
                                    {
                                        if (idx.TableName.Equals(tableCol.Key.ToTrim()) &&
                                            idx.ColumnName.Equals(name.ToTrim()))
                                            hasIndex = false;
                                    }

                                    if (hasIndex)
                                        sqls.Add(indexItem);
                                }
                                else
                                {
                                    scriptIndex += string.Format(
                                        "IF NOT EXISTS (SELECT * FROM SYS.INDEXES WHERE OBJECT_ID = OBJECT_ID(N'{0}') AND NAME = N'{1}') BEGIN CREATE INDEX [{2}] ON [{3}] ({4}); END;\r\n",
                                        tableCol.Key.ToTrim(), name, name, tableCol.Key.ToTrim(), curColValue.Contains(',') ? curColValue : "[" + curColValue + "]");
                                }
                            }

                        }

                        // Closes the table opened for this key; the 5023 branch above does not
                        // reach this call.
                        AdsCloseTable(traceHandle);
                    }
                }

                return sqls;
            }
            catch (Exception)
            {
                // Items already built are discarded; the caller cannot tell a failure from a run
                // with nothing to index.
                return new List<IndexItem>();
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the company SQL list data table.
        /// SELECT TOP 100 * FROM LOG_SQL.
        /// </summary>
        /// <returns>Return the data table of all the running query in the system.</returns>
        /// <param name="company"></param>
        public DataTable GetSqlList(string company)
        {
            // A new adapter is created on each call from this handler's DbPointer.
            var mgr = new IndexAdapter(DbPointer);
            var dt = mgr.GetSqlList(company);
            return dt;
        }

        /// <summary>
        /// Gets the index list of a table.
        /// SELECT * FROM SYSTEM.INDEXES.
        /// </summary>
        /// <returns>Return the data table of the indexes of the table.</returns>
        /// <param name="tableName"></param>
        public DataTable GetIndexList(string tableName)
        {
            // The table name has its quotes doubled and ".adi" appended by the adapter. An empty
            // name returns every index in the dictionary.
            var mgr = new IndexAdapter(DbPointer);
            var dt = mgr.GetIndexList(tableName);
            return dt;
        }
    }
}
