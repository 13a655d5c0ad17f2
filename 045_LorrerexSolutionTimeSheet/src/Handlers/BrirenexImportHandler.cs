/*
 * Imports a shift workbook, held in a DataSet with sheets named Shift, Round, Ratio, Break and
 * Allowance, into the database, using one XML field layout per sheet. ImportBrirenexData first
 * loads all five layouts through GetCompanyXml. For each sheet it checks that the column count
 * equals the layout's field count and renames the columns by position to the layout field names;
 * no row is written until all five sheets pass. It then drops the first row of every sheet,
 * registers each distinct work group and walks the Shift rows. Each shift row is upserted by its
 * composite-key fields, and the same key, built as a DataTable filter string, selects the Round,
 * Ratio, Break and Allowance rows that GetValuesByXml converts and the adapter replaces. Every
 * failure returns false with errorMsg set, prefixed with the sheet name where the code adds one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class BrirenexImportHandler : BaseHandler
    {
        public BrirenexImportHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        #region Import Company XML

        /// <summary>
        /// Filters dt with compositeKey as a DataTable.Select expression and turns each matching
        /// row into a dictionary from field name to value. A null or row-less dt gives an empty
        /// list. A value that fails its declared data type makes it return null and rewrite
        /// errorMsg as "FieldName : 'value' is reason", which the import loop treats as fatal.
        /// </summary>
        public List<Dictionary<string, object>> GetValuesByXml(DataTable dt, List<XmlCompanyFieldEntity> xmlFields, string compositeKey, ref string errorMsg)
        {
            var result = new List<Dictionary<string, object>>();
            if (dt == null || dt.Rows.Count <= 0)
                return new List<Dictionary<string, object>>();

            // CopyToDataTable throws when given no rows, so an empty match is replaced by an empty
            // table; that yields an empty result list rather than an error.
            var rows = dt.Select(compositeKey);
            var tbl = rows.Length == 0 ? new DataTable() : rows.CopyToDataTable();
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                var ItemValue = new Dictionary<string, object>();
                for (int j = 0; j < xmlFields.Count; j++)
                {
                    // Columns are read by position, so column j must be the column that
                    // xmlFields[j] describes, in layout order.
                    string fdText = tbl.Rows[i][j].ToString().Trim();
                    string fName = xmlFields[j].FieldName ?? "";
                    
                    #region Check Datatype
                    // Fields with no declared DataType skip type checking, and so do blank or
                    // "NULL" cells, which the empty rule below handles instead.
                    if (!String.IsNullOrEmpty(xmlFields[j].DataType) && !String.IsNullOrEmpty(fdText) && !fdText.ToUpper().Trim().Equals("NULL"))
                    {
                        // FormatData receives the text by ref, so whatever it leaves in fdText is
                        // the value stored below; on failure errorMsg holds the reason, which is
                        // then prefixed with the field name and value.
                        if (!XmlUtil.FormatData(ref fdText, ref errorMsg, xmlFields[j].DataType.Trim().ToUpper(), null, null))
                        {
                            errorMsg = fName + " : '" + fdText + "' is " + errorMsg;
                            return null;
                        }
                    }
                    #endregion

                    #region Check IsInsertEmpty

                    // Blank text and "NULL" in any case count as empty. With IsInsertEmpty false
                    // the field gets DBNull; with it true, control falls through and the raw
                    // trimmed text, which may be "" or the literal word as written, is stored.
                    if (String.IsNullOrEmpty(fdText) || fdText.ToUpper().Trim().Equals("NULL"))
                    {
                        if (xmlFields[j].IsInsertEmpty == false)
                        {
                            ItemValue.Add(xmlFields[j].FieldName, DBNull.Value);
                            continue;
                        }
                    }

                    #endregion

                    ItemValue.Add(xmlFields[j].FieldName, fdText);
                }
                result.Add(ItemValue);
            }
            return result;
        }

        /// <summary>
        /// Passes straight through to XmlUtil.GetCompanyFields, which fills the ref arguments from
        /// the layout at fullPath and signals failure by returning false with errorMsg set.
        /// </summary>
        public bool GetCompanyXml(string fullPath, ref List<XmlCompanyFieldEntity> fields, ref string tableName, ref string tableName2,
                                ref Dictionary<string, object> queries, ref Dictionary<string, string> orderBys, ref string errorMsg)
        {
            return new XmlUtil().GetCompanyFields(fullPath, ref fields, ref tableName, ref tableName2, ref queries, ref orderBys, ref errorMsg);
        }

        /// <summary>
        /// Column renaming and first-row removal change the caller's DataSet in place, so it is
        /// altered even when a later step fails. The Shift layout must contain a field named
        /// WORKGROUP, because the work-group step reads that column by name. The Round, Ratio,
        /// Break and Allowance tables must carry columns named like the Shift composite-key fields,
        /// or the per-row filter cannot match them.
        /// </summary>
        public bool ImportBrirenexData(DataSet brirenexData, string shiftFullPath, string shiftRndFullPath, string shiftRatioFullPath, string shiftBreakFullPath, string shiftAllowFullPath, ref string errorMsg)
        {
            var adp = new BrirenexImportAdapter(DbPointer);
            string tableName2 = "";
            string tableName = "";
            Dictionary<string, object> queries = new Dictionary<string, object>();
            var xmlShiftFields = new List<XmlCompanyFieldEntity>();
            Dictionary<string, string> orderBys = new Dictionary<string, string>();

            // tableName receives the Shift target table that the existence check, update and
            // insert use below; tableName2 is overwritten by every later layout load.
            if (GetCompanyXml(shiftFullPath, ref xmlShiftFields, ref tableName, ref tableName2, ref queries, ref orderBys, ref errorMsg) == false)
                return false;

            if (xmlShiftFields == null || brirenexData.Tables["Shift"] == null)
            {
                errorMsg = "[Shift] Table structure could not be found or there is no data to import.";
                return false;
            }
            // Each sheet needs exactly one column per layout field, because renaming and reading
            // are positional; any other count is rejected as a wrong template.
            if (xmlShiftFields.Count != brirenexData.Tables["Shift"].Columns.Count)
            {
                errorMsg = "[Shift] Incorrect excel template.";
                return false;
            }

            const string SHIFT = "Shift";

            for (int i = 0; i < xmlShiftFields.Count; i++)
            {
                // Renaming in layout order lets later steps address columns by field name, as the
                // WORKGROUP lookup and the composite-key filter do.
                brirenexData.Tables[SHIFT].Columns[i].ColumnName = xmlShiftFields[i].FieldName;
            }


            var roundTableName = "";
            // queries and orderBys are replaced with fresh, empty dictionaries before each layout
            // load.
            queries = new Dictionary<string, object>();
            var xmlShiftRndFields = new List<XmlCompanyFieldEntity>();
            orderBys = new Dictionary<string, string>();

            if (GetCompanyXml(shiftRndFullPath, ref xmlShiftRndFields, ref roundTableName, ref tableName2, ref queries, ref orderBys, ref errorMsg) == false)
                return false;

            if (xmlShiftRndFields == null || brirenexData.Tables["Round"] == null)
            {
                errorMsg = "[Round] Table structure could not be found or there is no data to import.";
                return false;
            }
            if (xmlShiftRndFields.Count != brirenexData.Tables["Round"].Columns.Count)
            {
                errorMsg = "[Round] Incorrect excel template.";
                return false;
            }
            const string ROUND = "Round";

            for (int i = 0; i < xmlShiftRndFields.Count; i++)
            {
                brirenexData.Tables[ROUND].Columns[i].ColumnName = xmlShiftRndFields[i].FieldName;
            }

            var ratioTableName = "";
            queries = new Dictionary<string, object>();
            var xmlShiftRatioFields = new List<XmlCompanyFieldEntity>();
            orderBys = new Dictionary<string, string>();

            if (GetCompanyXml(shiftRatioFullPath, ref xmlShiftRatioFields, ref ratioTableName, ref tableName2, ref queries, ref orderBys, ref errorMsg) == false)
                return false;

            if (xmlShiftRatioFields == null || brirenexData.Tables["Ratio"] == null)
            {
                errorMsg = "[Ratio] Table structure could not be found or there is no data to import.";
                return false;
            }
            if (xmlShiftRatioFields.Count != brirenexData.Tables["Ratio"].Columns.Count)
            {
                errorMsg = "[Ratio] Incorrect excel template.";
                return false;
            }
            const string RATIO = "Ratio";

            for (int i = 0; i < xmlShiftRatioFields.Count; i++)
            {
                brirenexData.Tables[RATIO].Columns[i].ColumnName = xmlShiftRatioFields[i].FieldName;
            }

            var breakTableName = "";
            queries = new Dictionary<string, object>();
            var xmlShiftBreakFields = new List<XmlCompanyFieldEntity>();
            orderBys = new Dictionary<string, string>();

            if (GetCompanyXml(shiftBreakFullPath, ref xmlShiftBreakFields, ref breakTableName, ref tableName2, ref queries, ref orderBys, ref errorMsg) == false)
                return false;

            if (xmlShiftBreakFields == null || brirenexData.Tables["Break"] == null)
            {
                errorMsg = "[Break] Table structure could not be found or there is no data to import.";
                return false;
            }
            if (xmlShiftBreakFields.Count != brirenexData.Tables["Break"].Columns.Count)
            {
                errorMsg = "[Break] Incorrect excel template.";
                return false;
            }
            const string BREAK = "Break";

            for (int i = 0; i < xmlShiftBreakFields.Count; i++)
            {
                brirenexData.Tables[BREAK].Columns[i].ColumnName = xmlShiftBreakFields[i].FieldName;
            }

            var allowanceTableName = "";
            queries = new Dictionary<string, object>();
            var xmlShiftAllowFields = new List<XmlCompanyFieldEntity>();
            orderBys = new Dictionary<string, string>();

            if (GetCompanyXml(shiftAllowFullPath, ref xmlShiftAllowFields, ref allowanceTableName, ref tableName2, ref queries, ref orderBys, ref errorMsg) == false)
                return false;

            if (xmlShiftAllowFields == null || brirenexData.Tables["Allowance"] == null)
            {
                errorMsg = "[Allowance] Table structure could not be found or there is no data to import.";
                return false;
            }
            if (xmlShiftAllowFields.Count != brirenexData.Tables["Allowance"].Columns.Count)
            {
                errorMsg = "[Allowance] Incorrect excel template.";
                return false;
            }
            const string ALLOWANCE = "Allowance";

            for (int i = 0; i < xmlShiftAllowFields.Count; i++)
            {
                brirenexData.Tables[ALLOWANCE].Columns[i].ColumnName = xmlShiftAllowFields[i].FieldName;
            }
            

            var shiftData = brirenexData.Tables[SHIFT];
            var roundData = brirenexData.Tables[ROUND];
            var rationData = brirenexData.Tables[RATIO];
            var breakData = brirenexData.Tables[BREAK];
            var allowanceData = brirenexData.Tables[ALLOWANCE];

            #region Delete First row of Dtatable

            // The first row of every sheet is removed after the columns were renamed and before
            // any value is read, so that row never reaches the database.
            if (shiftData != null && shiftData.Rows.Count > 0)
                shiftData.Rows.RemoveAt(0);

            if (roundData != null && roundData.Rows.Count > 0)
                roundData.Rows.RemoveAt(0);

            if (rationData != null && rationData.Rows.Count > 0)
                rationData.Rows.RemoveAt(0);

            if (breakData != null && breakData.Rows.Count > 0)
                breakData.Rows.RemoveAt(0);

            if (allowanceData != null && allowanceData.Rows.Count > 0)
                allowanceData.Rows.RemoveAt(0);
            
            #endregion Delete First row of Dtatable

            #region Insert/Update Work Group
            if (shiftData != null && shiftData.Rows.Count > 0)
            {
                // Every distinct WORKGROUP value, including null if a cell is empty, goes to
                // InsertWorkGroupIfNotExist before any shift row is written. Any stops at the
                // first call that returns false, and the adapter's ErrMsg becomes the error.
                if (shiftData.AsEnumerable().Select(row => row.Field<string>("WORKGROUP")).Distinct().Any(workGroup => !adp.InsertWorkGroupIfNotExist(workGroup)))
                {
                    errorMsg = adp.ErrMsg;
                    return false;
                }
            }
            #endregion

            // One pass per Shift row: build its keys and fields, upsert the shift, then replace
            // its four child sets; any failure returns at once and later rows are not processed.
            for (int i = 0; i < shiftData.Rows.Count; i++)
            {

                // keys holds the composite-key fields and param the other fields, while
                // compositeKey expresses the same key as a DataTable filter that picks the child
                // rows.
                var keys = new Dictionary<string, object>();
                var param = new Dictionary<string, object>();

                var compositeKey = "";
                #region Shift

                #region Add key value

                for (int j = 0; j < xmlShiftFields.Count; j++)
                {

                    var fdText = shiftData.Rows[i][j].ToString().Trim();
                    var fName = xmlShiftFields[j].FieldName;

                    #region Import Check Datatype

                    // Same type check as in GetValuesByXml, with failures prefixed "[Shift:
                    // field]".
                    if (!String.IsNullOrEmpty(xmlShiftFields[j].DataType) && !String.IsNullOrEmpty(fdText) && !fdText.ToUpper().Trim().Equals("NULL"))
                    {
                        if (!XmlUtil.FormatData(ref fdText, ref errorMsg, xmlShiftFields[j].DataType.Trim().ToUpper(), null, null))
                        {
                            errorMsg = "[Shift: " + fName + "] " + errorMsg;
                            return false;
                        }

                    }

                    #endregion

                    if (xmlShiftFields[j].IsCompositeKey)
                    {
                        #region Check Composite Key IsInsertEmpty

                        // In keys, both blank text and "NULL" become DBNull.
                        if (String.IsNullOrEmpty(fdText) || fdText.ToUpper().Trim().Equals("NULL"))
                        {
                            keys.Add(xmlShiftFields[j].FieldName, DBNull.Value);
                        }
                        else
                        {
                            keys.Add(xmlShiftFields[j].FieldName, fdText);
                        }

                        // Example for key fields A = "X" and B = "": the first part gives "A= 'X'
                        // " and the second appends " AND (B= '' OR B is null )", so child rows
                        // must match A and have B empty or null. Single quotes inside values are
                        // doubled so the filter literal stays valid.
                        if (compositeKey == "")
                        {
                            if (String.IsNullOrEmpty(fdText))
                                compositeKey = "(" + xmlShiftFields[j].FieldName + "= '' OR " + xmlShiftFields[j].FieldName + " is null " + ")";
                            else
                                compositeKey = xmlShiftFields[j].FieldName + "= '" + fdText.Replace("'", "''") + "' ";
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(fdText))
                                compositeKey += " AND (" + xmlShiftFields[j].FieldName + "= '' OR " + xmlShiftFields[j].FieldName + " is null " + ")";
                            else
                                compositeKey += " AND " + xmlShiftFields[j].FieldName + "= '" + fdText.Replace("'", "''") + "' ";
                        }

                        #endregion
                    }
                    else
                    {
                        #region Check IsInsertEmpty

                        // Same empty rule as GetValuesByXml, applied only to non-key fields; key
                        // fields never go into param at this point.
                        if (String.IsNullOrEmpty(fdText) || fdText.ToUpper().Trim().Equals("NULL"))
                        {
                            if (xmlShiftFields[j].IsInsertEmpty == false)
                            {
                                param.Add(xmlShiftFields[j].FieldName, DBNull.Value);
                                continue;
                            }
                        }

                        #endregion
                        param.Add(xmlShiftFields[j].FieldName, fdText);
                    }
                }

                #endregion

                #region Check Exist
                // The lookup uses the key fields only; an existing row is updated with the non-key
                // fields in param, and the key columns are passed separately as keys.
                if (IsExist(keys, tableName))
                {
                    adp.Update(tableName, param, keys);
                }
                else
                {
                    // A new row is inserted only if at least one key part is non-blank. DBNull and
                    // "" both read as empty here, so a row whose key is all blank, or a layout
                    // with no key fields, inserts nothing. The key values are merged into param so
                    // that the insert carries them.
                    bool isFoundValue = true;
                    foreach (var key in keys)
                    {
                        if (key.Value.ToString().Trim() != "")
                            isFoundValue = false;

                        param.Add(key.Key, key.Value);
                    }
                    if (isFoundValue == false)
                    {
                        adp.Insert(tableName, param);
                    }
                }
                #endregion

                #endregion

                #region Round

                // Round rows matching this shift's compositeKey replace that table's rows for
                // these keys through DeleteAndInsert, even when the shift itself was skipped
                // above. An empty match still reaches DeleteAndInsert as an empty list. A
                // non-empty errorMsg counts as failure here even if a result came back.
                var roundResult = GetValuesByXml(roundData, xmlShiftRndFields, compositeKey, ref errorMsg);
                if (String.IsNullOrEmpty(errorMsg) && roundResult != null)
                {
                    if (adp.DeleteAndInsert(keys, roundResult, roundTableName) == false)
                    {
                        errorMsg = adp.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    errorMsg = "[Round]" + errorMsg;
                    return false;
                }

                #endregion

                #region Ratio

                // Same select-and-replace step for Ratio, with errors prefixed "[Ratio]".
                var ratioResult = GetValuesByXml(rationData, xmlShiftRatioFields, compositeKey, ref errorMsg);
                if (String.IsNullOrEmpty(errorMsg) && ratioResult != null)
                {
                    if (adp.DeleteAndInsert(keys, ratioResult, ratioTableName) == false)
                    {
                        errorMsg = adp.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    errorMsg = "[Ratio]" + errorMsg;
                    return false;
                }

                #endregion

                #region Break

                // Same step for Break, with errors prefixed "[Break]".
                var breakResult = GetValuesByXml(breakData, xmlShiftBreakFields, compositeKey, ref errorMsg);
                if (String.IsNullOrEmpty(errorMsg) && breakResult != null)
                {
                    if (adp.DeleteAndInsert(keys, breakResult, breakTableName) == false)
                    {
                        errorMsg = adp.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    errorMsg = "[Break]" + errorMsg;
                    return false;
                }

                #endregion

                #region Allowance

                // Same step for Allowance, with errors prefixed "[Allowance]"; only after all four
                // child sets succeed does the loop move to the next shift row.
                var allowanceResult = GetValuesByXml(allowanceData, xmlShiftAllowFields, compositeKey, ref errorMsg);
                if (String.IsNullOrEmpty(errorMsg) && allowanceResult != null)
                {
                    if (adp.DeleteAndInsert(keys, allowanceResult, allowanceTableName) == false)
                    {
                        errorMsg = adp.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    errorMsg = "[Allowance]" + errorMsg;
                    return false;
                }
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Builds a separate adapter bound to tableName and reports whether Get with these column
        /// values returns any row; a null result counts as not found.
        /// </summary>
        public bool IsExist(Dictionary<string, object> param, string tableName)
        {
            var adp = new BrirenexImportAdapter(DbPointer) { TableName = tableName };
            var result = adp.Get(param);
            return result != null && result.Rows.Count > 0;


        }
        #endregion
    }
}
