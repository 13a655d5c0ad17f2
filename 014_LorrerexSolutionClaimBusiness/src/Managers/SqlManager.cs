/*
 * Turns DataTables of claim-module settings into SQL batch text and can also clear those settings
 * from the database. Most Get...Sql methods check that their input tables are non-null and have
 * rows. They then start the batch with a delete, either of a whole table or of one category's or
 * module's rows in a shared table, and append one insert per source row. Each insert is built from
 * a dictionary of trimmed cells whose keys name the columns, and GetSqlString turns that
 * dictionary into both the column list and the values list. An empty or missing table yields
 * string.Empty, so the matching data is neither cleared nor replaced, and these methods only
 * return text. DeleteSetting is the one member that executes anything: it builds one batch of
 * deletes across the claim tables, records the action and runs it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Operation = Lorrerex.Solution.Claim.Data.Adapters.BaseAdapter.Operation;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Reads the credential token, the optional claim token and DbConnToken through BaseManager.
    /// DbConnToken.DbSource goes to SqlUtil for every whole-table delete and variable assignment,
    /// so the emitted text suits the connected database.
    /// </summary>
    public class SqlManager : BaseManager
    {
        /// <summary>
        /// Builds a manager with only the credential token, which is enough here because none of
        /// the methods in this class read a claim token.
        /// </summary>
        public SqlManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Also hands a claim token to the base, for callers that already carry one.
        /// </summary>
        public SqlManager(CredentialToken credentialToken, Core.Tokens.ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Rebuilds the CODE rows of category MED from dt. The delete is scoped to CATEGORY='MED'
        /// so that rows of other categories held in the same CODE table survive.
        /// </summary>
        public string GetClaimCodeSql(DataTable dt)
        {
            // A null or empty table returns string.Empty before the delete is built, so calling
            // this with no rows leaves the existing MED codes in place rather than clearing them.
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from CODE where CATEGORY='MED';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    // Keys are the target column names. DESC is bracketed because it is a reserved
                    // word in SQL Server, while the cell is still read from the unbracketed DESC
                    // column of the row.
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CODE", dr["CODE"].ToTrim()},
                        {"TEMPLATE_FILE", dr["TEMPLATE_FILE"].ToTrim()},
                        {"[DESC]", dr["DESC"].ToTrim()},
                        {"MAPFIELD", dr["MAPFIELD"].ToTrim()},
                        {"IS_TRANSPORT_CLAIM", dr["IS_TRANSPORT_CLAIM"].ToTrim()},
                        {"INCLUDE_PENDING", dr["INCLUDE_PENDING"].ToTrim()},
                        {"PROCEED_EXCEEDED", dr["PROCEED_EXCEEDED"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"FLOW_GROUP", dr["FLOW_GROUP"].ToTrim()},
                        {"PROCESS_METHOD", dr["PROCESS_METHOD"].ToTrim()},
                        {"METHOD", dr["METHOD"].ToTrim()},
                        {"IS_REQUEST_EXP_FORM", dr["IS_REQUEST_EXP_FORM"].ToTrim()},
                        {"IS_REQUEST_FORM", dr["IS_REQUEST_FORM"].ToTrim()}
                    };
                    // The column list and the values list both come from the same dictionary, the
                    // second after Format, so the columns and values are built from the same
                    // entries. A row whose CODE cell is " M01 " contributes CODE to the columns
                    // and the trimmed M01 to the values.
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    // Inserts are appended to the one string, so the returned batch is the delete
                    // followed by one insert per row, in table order.
                    sql += SqlUtil.GetInsertSql("CODE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same pattern for the BEN category of CODE, carrying only CATEGORY, CODE and DESC.
        /// </summary>
        public string GetBenefitSchemeSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from CODE where CATEGORY='BEN';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"CODE", dr["CODE"].ToTrim()},
                        {"[DESC]", dr["DESC"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CODE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces only the CLM_SETTING rows with CATEGORY 'CLM' and CATEGORY_CODE 'MED'. Other
        /// setting groups in that table are not touched by the delete.
        /// </summary>
        public string GetSettingConfigSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from CLM_SETTING where CATEGORY='CLM' and CATEGORY_CODE='MED';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"BENEFIT_SCHEME", dr["BENEFIT_SCHEME"].ToTrim()},
                        {"CODE", dr["CODE"].ToTrim()},
                        {"SETTINGKEY", dr["SETTINGKEY"].ToTrim()},
                        {"SETTINGVALUE", dr["SETTINGVALUE"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_SETTING", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the APPROVAL rows for MODULE 'Claim'; rows belonging to other modules in the
        /// shared table stay.
        /// </summary>
        public string GetApprovalSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from APPROVAL where MODULE='Claim';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"EMP_NO", dr["EMP_NO"].ToTrim()},
                        {"SUP_NO", dr["SUP_NO"].ToTrim()},
                        {"LEVEL", dr["LEVEL"].ToTrim()},
                        {"STANDIN_LEVEL", dr["STANDIN_LEVEL"].ToTrim()},
                        {"MODULE", dr["MODULE"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"FLOW", dr["FLOW"].ToTrim()},
                        {"REMARK", dr["REMARK"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("APPROVAL", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears the whole CLM_SUP_ACCESS table rather than a category slice, using
        /// SqlUtil.GetDeleteSql so the statement suits DbConnToken.DbSource. It then inserts one
        /// access row per claim code and level.
        /// </summary>
        public string GetDefaultFlowSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_SUP_ACCESS", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"[LEVEL]", dr["LEVEL"].ToTrim()},
                        {"EDITABLE", dr["EDITABLE"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_SUP_ACCESS", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces MEDSCH and MEDTBL together in one batch. Both tables must have rows: if either
        /// is null or empty nothing is returned, so neither table is cleared.
        /// </summary>
        public string GetEntitlementSql(DataTable dtMedSch, DataTable dtMedTbl)
        {
            if (dtMedSch != null && dtMedSch.Rows.Count > 0 && dtMedTbl != null && dtMedTbl.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("MEDSCH", DbConnToken.DbSource);

                foreach (DataRow dr in dtMedSch.Rows)
                {
                    // CLAIMTYPE is not read from the row; every scheme row is inserted with the
                    // fixed value "0".
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"SCHEME_CODE", dr["SCHEME_CODE"].ToTrim()},
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"TRNNO", dr["TRNNO"].ToTrim()},
                        {"CLAIMTYPE", "0"}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("MEDSCH", fields, values);
                }

                // Puts a line break between the MEDSCH inserts and the MEDTBL delete whenever the
                // batch built so far is not empty.
                if (!string.IsNullOrEmpty(sql))
                    sql += Environment.NewLine;

                sql += SqlUtil.GetDeleteSql("MEDTBL", DbConnToken.DbSource);

                foreach (DataRow dr in dtMedTbl.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"TRNNO", dr["TRNNO"].ToTrim()},
                        {"MAX_CLAIM", dr["MAX_CLAIM"].ToTrim()},
                        {"[FROM]", dr["FROM"].ToTrim()},
                        {"[TO]", dr["TO"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("MEDTBL", fields, values);
                }

                // Once all the MEDTBL rows are inserted, zeros in MAX_CLAIM, FROM and TO are
                // turned into NULL, so a source cell of 0 ends up as no value. For example, a row
                // with MAX_CLAIM 0, FROM 1 and TO 0 is inserted as given and then left with
                // MAX_CLAIM and TO null and FROM 1. MEDTBL was cleared at the start of this block,
                // so these updates reach only the rows just added.
                sql += "update MEDTBL set MAX_CLAIM=null where MAX_CLAIM=0;" + Environment.NewLine;
                sql += "update MEDTBL set [FROM]=null where [FROM]=0;" + Environment.NewLine;
                sql += "update MEDTBL set [TO]=null where [TO]=0;" + Environment.NewLine;

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the SUB category of CODE. Each sub claim row carries its BENEFIT_SCHEME and
        /// MAPCLAIM along with its formula, method, day and percentage columns.
        /// </summary>
        public string GetSubClaimSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from CODE where CATEGORY='SUB';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"BENEFIT_SCHEME", dr["BENEFIT_SCHEME"].ToTrim()},
                        {"MAPCLAIM", dr["MAPCLAIM"].ToTrim()},
                        {"CODE", dr["CODE"].ToTrim()},
                        {"[DESC]", dr["DESC"].ToTrim()},
                        {"MAXBF", dr["MAXBF"].ToTrim()},
                        {"MAPFIELD", dr["MAPFIELD"].ToTrim()},
                        {"FORMULA", dr["FORMULA"].ToTrim()},
                        {"METHOD", dr["METHOD"].ToTrim()},
                        {"DAY", dr["DAY"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"PERCENTS", dr["PERCENTS"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CODE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Deletes by CATEGORY_CODE 'Claim' instead of by CATEGORY, so it clears every code tagged
        /// for the claim module whatever its category, then reinserts from dt.
        /// </summary>
        public string GetCodeSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from CODE where CATEGORY_CODE='Claim';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CODE", dr["CODE"].ToTrim()},
                        {"[DESC]", dr["DESC"].ToTrim()},
                        {"MAPCLAIM", dr["MAPCLAIM"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"CATEGORY_CODE", dr["CATEGORY_CODE"].ToTrim()},
                        {"LONG_DESC", dr["LONG_DESC"].ToTrim()},
                        {"PERCENTS", dr["PERCENTS"].ToTrim()},
                        {"MAP_REF", dr["MAP_REF"].ToTrim()},
                        {"MAP_REL", dr["MAP_REL"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CODE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the PARAM rows of MODULE 'Claim'. The inserted MODULE value comes from each
        /// source row rather than being forced to 'Claim'.
        /// </summary>
        public string GetMiscSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = "delete from PARAM where MODULE='Claim';" + Environment.NewLine;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"MODULE", dr["MODULE"].ToTrim()},
                        {"CODE", dr["CODE"].ToTrim()},
                        {"VALUE1", dr["VALUE1"].ToTrim()},
                        {"VALUE2", dr["VALUE2"].ToTrim()},
                        {"VALUE3", dr["VALUE3"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"GENRE", dr["GENRE"].ToTrim()},
                        {"DESCRIPTION", dr["DESCRIPTION"].ToTrim()},
                        {"ROLE", dr["ROLE"].ToTrim()},
                        {"DATA_TYPE1", dr["DATA_TYPE1"].ToTrim()},
                        {"DATA_TYPE2", dr["DATA_TYPE2"].ToTrim()},
                        {"DATA_TYPE3", dr["DATA_TYPE3"].ToTrim()},
                        {"LOOKUP1", dr["LOOKUP1"].ToTrim()},
                        {"LOOKUP2", dr["LOOKUP2"].ToTrim()},
                        {"LOOKUP3", dr["LOOKUP3"].ToTrim()},
                        {"GROUP_NAME", dr["GROUP_NAME"].ToTrim()},
                        {"SORT_NO", dr["SORT_NO"].ToTrim()},
                        {"VISIBLE", dr["VISIBLE"].ToTrim()},
                        {"GROUPING", dr["GROUPING"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("PARAM", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the currency list and, when a detail table with rows is given, the dated
        /// exchange rates. Only dtCurrencyCode has to have rows: if dtCurrency is null or empty,
        /// CLM_CURRENCY is cleared and refilled while CLM_CURRENCY_DTL is left as it was.
        /// </summary>
        public string GetCurrencySql(DataTable dtCurrencyCode, DataTable dtCurrency)
        {
            if (dtCurrencyCode != null && dtCurrencyCode.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_CURRENCY", DbConnToken.DbSource);

                foreach (DataRow dr in dtCurrencyCode.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CODE", dr["CODE"].ToTrim()},
                        {"DESC", dr["DESC"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_CURRENCY", fields, values);
                }

                // The rate block, including its own delete, is added only inside this check, so
                // the detail table is cleared only when replacement rows exist.
                if (dtCurrency != null && dtCurrency.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(sql))
                        sql += Environment.NewLine;

                    sql += SqlUtil.GetDeleteSql("CLM_CURRENCY_DTL", DbConnToken.DbSource);

                    foreach (DataRow dr in dtCurrency.Rows)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>
                        {
                            {"CURRENCY_CODE", dr["CURRENCY_CODE"].ToTrim()},
                            {"START_DATE", dr["START_DATE"].ToTrim()},
                            {"END_DATE", dr["END_DATE"].ToTrim()},
                            {"EXCHANGE_RATE", dr["EXCHANGE_RATE"].ToTrim()}
                        };
                        string fields = GetSqlString(Operation.LIST, param);
                        string values = GetSqlString(Operation.VALUES, param.Format());

                        sql += SqlUtil.GetInsertSql("CLM_CURRENCY_DTL", fields, values);
                    }
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds group field headers and their columns. Both tables are cleared up front, and
        /// both inputs must have rows or nothing is returned.
        /// </summary>
        public string GetGroupFieldSql(DataTable dtGroupField, DataTable dtGroupFieldColumn)
        {
            if (dtGroupField != null && dtGroupField.Rows.Count > 0 &&
                dtGroupFieldColumn != null && dtGroupFieldColumn.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_GROUPFIELD", DbConnToken.DbSource);
                sql += SqlUtil.GetDeleteSql("CLM_GROUPFIELD_DTL", DbConnToken.DbSource);

                foreach (DataRow dr in dtGroupField.Rows)
                {
                    // Each header's ID selects its columns, namely the detail rows whose trimmed
                    // LINK_ID equals the trimmed header ID. The source ID is used only for this
                    // match and is not inserted.
                    string id = dr["ID"].ToTrim();
                    // The whole column table is scanned once per header, so the work grows with
                    // the number of headers times the number of columns.
                    List<DataRow> detailRows = dtGroupFieldColumn.AsEnumerable().Where(r => r["LINK_ID"].ToTrim() == id).ToList();
                    // CopyToDataTable throws on an empty sequence, hence the count check. A header
                    // with no matching columns gets null here and is skipped below, so no header
                    // row is written for it.
                    DataTable dtDetail = detailRows.Count > 0 ? detailRows.CopyToDataTable() : null;

                    if (dtDetail != null && dtDetail.Rows.Count > 0)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>
                        {
                            {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                            {"SUB_CLAIM", dr["SUB_CLAIM"].ToTrim()},
                        };
                        string fields = GetSqlString(Operation.LIST, param);
                        string values = GetSqlString(Operation.VALUES, param.Format());
                        sql += SqlUtil.GetInsertSql("CLM_GROUPFIELD", fields, values);
                        // Right after the header insert, the batch assigns @LINK_ID the highest ID
                        // in CLM_GROUPFIELD, and the detail inserts below use that as their
                        // LINK_ID. The assignment keyword comes from SqlUtil.GetSetOperator for
                        // the current DbSource. Because the variable is reassigned after every
                        // header, each detail block links to the header inserted just before it.
                        sql += SqlUtil.GetSetOperator(this.DbConnToken.DbSource) + " @LINK_ID=(SELECT TOP 1 ID FROM CLM_GROUPFIELD ORDER BY ID DESC); " + Environment.NewLine;

                        foreach (DataRow drD in dtDetail.Rows)
                        {
                            // LINK_ID takes the variable name @LINK_ID rather than a row value,
                            // pointing each column at the header captured just above.
                            Dictionary<string, object> paramD = new Dictionary<string, object>
                            {
                               {"LINK_ID", "@LINK_ID"},
                               {"FIELD", drD["FIELD"].ToTrim()},
                               {"IS_REQUIRED", drD["IS_REQUIRED"].ToTrim()}
                            };
                            string fieldsD = GetSqlString(Operation.LIST, paramD);
                            string valuesD = GetSqlString(Operation.VALUES, paramD.Format());
                            sql += SqlUtil.GetInsertSql("CLM_GROUPFIELD_DTL", fieldsD, valuesD);
                        }
                    }
                }

                return sql;
            }

            return string.Empty;
        }

        public string GetMailHeaderSql(DataTable dtHeader, DataTable dtHeaderColumn)
        {
            if (dtHeader != null && dtHeader.Rows.Count > 0 &&
                dtHeaderColumn != null && dtHeaderColumn.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_HEADER", DbConnToken.DbSource);
                sql += SqlUtil.GetDeleteSql("CLM_MAIL_HEADER_DTL", DbConnToken.DbSource);

                foreach (DataRow dr in dtHeader.Rows)
                {
                    string id = dr["ID"].ToTrim();
                    // Mail header columns link to their header through LINK_ID, as in the other
                    // header and detail pairs.
                    List<DataRow> detailRows = dtHeaderColumn.AsEnumerable().Where(r => r["LINK_ID"].ToTrim() == id).ToList();
                    DataTable dtDetail = detailRows.Count > 0 ? detailRows.CopyToDataTable() : null;

                    if (dtDetail != null && dtDetail.Rows.Count > 0)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>
                        {
                            {"NAME", dr["NAME"].ToTrim()}
                        };
                        string fields = GetSqlString(Operation.LIST, param);
                        string values = GetSqlString(Operation.VALUES, param.Format());
                        sql += SqlUtil.GetInsertSql("CLM_MAIL_HEADER", fields, values);
                        // Captures the highest CLM_MAIL_HEADER ID after this header's insert, so
                        // the column rows that follow link to it.
                        sql += SqlUtil.GetSetOperator(this.DbConnToken.DbSource) + " @MAILHEADERID = (SELECT TOP 1 ID FROM CLM_MAIL_HEADER ORDER BY ID DESC); " + Environment.NewLine;

                        foreach (DataRow drD in dtDetail.Rows)
                        {
                            Dictionary<string, object> paramD = new Dictionary<string, object>
                            {                            
                               {"FIELD", drD["FIELD"].ToTrim()},
                               {"TABLE", drD["TABLE"].ToTrim()},
                               {"DESC", drD["DESC"].ToTrim()},
                               {"LINK_ID", "@MAILHEADERID"}
                            };
                            string fieldsD = GetSqlString(Operation.LIST, paramD);
                            string valuesD = GetSqlString(Operation.VALUES, paramD.Format());
                            sql += SqlUtil.GetInsertSql("CLM_MAIL_HEADER_DTL", fieldsD, valuesD);
                        }
                    }
                }

                return sql;
            }

            return string.Empty;
        }

        public string GetMailTemplateSql(DataTable dtTemplate, DataTable dtTemplateColumn)
        {
            if (dtTemplate != null && dtTemplate.Rows.Count > 0 &&
                dtTemplateColumn != null && dtTemplateColumn.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_TEMPLATE", DbConnToken.DbSource);
                sql += SqlUtil.GetDeleteSql("CLM_MAIL_TEMPLATE_DTL", DbConnToken.DbSource);

                foreach (DataRow dr in dtTemplate.Rows)
                {
                    string id = dr["ID"].ToTrim();
                    List<DataRow> detailRows = dtTemplateColumn.AsEnumerable().Where(r => r["LINK_ID"].ToTrim() == id).ToList();
                    DataTable dtDetail = detailRows.Count > 0 ? detailRows.CopyToDataTable() : null;

                    if (dtDetail != null && dtDetail.Rows.Count > 0)
                    {
                        // The template's own LINK_ID and CLAIM_CODE are copied from the source
                        // header row. This LINK_ID is a column of the template, separate from the
                        // @MAILTEMPLATEID variable given to its columns.
                        Dictionary<string, object> param = new Dictionary<string, object>
                        {  
                            {"NAME", dr["NAME"].ToTrim()},
                            {"LINK_ID", dr["LINK_ID"].ToTrim()},
                            {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()}
                        };
                        string fields = GetSqlString(Operation.LIST, param);
                        string values = GetSqlString(Operation.VALUES, param.Format());
                        sql += SqlUtil.GetInsertSql("CLM_MAIL_TEMPLATE", fields, values);
                        sql += SqlUtil.GetSetOperator(this.DbConnToken.DbSource) + " @MAILTEMPLATEID = (SELECT TOP 1 ID FROM CLM_MAIL_TEMPLATE ORDER BY ID DESC); " + Environment.NewLine;

                        foreach (DataRow drD in dtDetail.Rows)
                        {
                            Dictionary<string, object> paramD = new Dictionary<string, object>
                            {
                                {"SORT_NO", drD["SORT_NO"].ToTrim()},
                                {"FIELD", drD["FIELD"].ToTrim()},
                                {"DESC", drD["DESC"].ToTrim()},
                                {"VISIBLE", drD["VISIBLE"].ToTrim()},
                                {"LINK_ID", "@MAILTEMPLATEID"}
                            };
                            string fieldsD = GetSqlString(Operation.LIST, paramD);
                            string valuesD = GetSqlString(Operation.VALUES, paramD.Format());
                            sql += SqlUtil.GetInsertSql("CLM_MAIL_TEMPLATE_DTL", fieldsD, valuesD);
                        }
                    }
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds CLM_MAIL_ROUTE wholesale. LINK_ID is copied as given from the source row,
        /// unlike the header-and-detail builders, which fill it from a SQL variable.
        /// </summary>
        public string GetMailRouteSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_ROUTE", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"EVENT", dr["EVENT"].ToTrim()},
                        {"[LEVEL]", dr["LEVEL"].ToTrim()},
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"LINK_ID", dr["LINK_ID"].ToTrim()},
                        {"ALERT", dr["ALERT"].ToTrim()},
                        {"ROUTE_TO_APPLICANT", dr["ROUTE_TO_APPLICANT"].ToTrim()},
                        {"ROUTE_TO_PREV_LEVEL", dr["ROUTE_TO_PREV_LEVEL"].ToTrim()},
                        {"ROUTE_TO_CURR_LEVEL", dr["ROUTE_TO_CURR_LEVEL"].ToTrim()},
                        {"ROUTE_TO_NEXT_LEVEL", dr["ROUTE_TO_NEXT_LEVEL"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_MAIL_ROUTE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Emits only updates and no delete, so existing CODE rows stay and only their MAPCODE
        /// changes. Each row becomes an update that sets MAPCODE where CODE equals the row's code
        /// and CATEGORY is 'CST'; a code with no such row in the database changes nothing.
        /// </summary>
        public string GetGlCostCentreSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                // Starts empty rather than with a delete, so the result is just the updates, one
                // per row.
                string sql = string.Empty;

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> paramSet = new Dictionary<string, object>
                    {
                        {"MAPCODE", dr["MAPCODE"].ToTrim()}
                    };
                    Dictionary<string, object> paramWhe = new Dictionary<string, object>
                    {
                        {"CODE", dr["CODE"].ToTrim()},
                        {"CATEGORY", "CST"}
                    };
                    // SETTER builds the assignment list and WHERE builds the condition, each from
                    // its own dictionary. MAPCODE is therefore the only column written, and CODE
                    // and CATEGORY serve only as filters.
                    string setter = GetSqlString(Operation.SETTER, paramSet);
                    string where = GetSqlString(Operation.WHERE, paramWhe);
                    sql += SqlUtil.GetUpdateSql("CODE", setter, where);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears CLM_GL_MAPPING and inserts one mapping per source row, carrying all fourteen
        /// listed columns.
        /// </summary>
        public string GetGlAccountSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_GL_MAPPING", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"SUB_CLAIM", dr["SUB_CLAIM"].ToTrim()},
                        {"CODE", dr["CODE"].ToTrim()},
                        {"MAPCODE", dr["MAPCODE"].ToTrim()},
                        {"IS_TAXABLE", dr["IS_TAXABLE"].ToTrim()},
                        {"FIELD", dr["FIELD"].ToTrim()},
                        {"ACCOUNT_CODE", dr["ACCOUNT_CODE"].ToTrim()},
                        {"ACCOUNT_DESC", dr["ACCOUNT_DESC"].ToTrim()},
                        {"DR_CR", dr["DR_CR"].ToTrim()},
                        {"GROUP", dr["GROUP"].ToTrim()},
                        {"ORDER_NO", dr["ORDER_NO"].ToTrim()},
                        {"ADDITIONAL_ACCOUNT_CODE", dr["ADDITIONAL_ACCOUNT_CODE"].ToTrim()},
                        {"IS_COST_CENTRE_CODE", dr["IS_COST_CENTRE_CODE"].ToTrim()},
                        {"IS_PRODUCT_CODE", dr["IS_PRODUCT_CODE"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_GL_MAPPING", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and rebuilds CLM_GL_TEMPLATE. START_INDEX, END_INDEX and SORT_NO pass through
        /// ToTrim like every other value.
        /// </summary>
        public string GetGlTemplateSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_GL_TEMPLATE", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"HEADER", dr["HEADER"].ToTrim()},
                        {"TABLE", dr["TABLE"].ToTrim()},
                        {"FIELD", dr["FIELD"].ToTrim()},
                        {"SHOW_DESC", dr["SHOW_DESC"].ToTrim()},
                        {"SORT_NO", dr["SORT_NO"].ToTrim()},
                        {"FORMAT", dr["FORMAT"].ToTrim()},
                        {"START_INDEX", dr["START_INDEX"].ToTrim()},
                        {"END_INDEX", dr["END_INDEX"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_GL_TEMPLATE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and rebuilds CLM_GL_EMP_MAPPING from pairs of EMP_NO and VENDOR_CODE.
        /// </summary>
        public string GetGlEmpVendorSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_GL_EMP_MAPPING", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"EMP_NO", dr["EMP_NO"].ToTrim()},
                        {"VENDOR_CODE", dr["VENDOR_CODE"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_GL_EMP_MAPPING", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the CLM_MAIL_CC names only. CLM_MAIL_CC_DTL and CLM_MAIL_CC_ROUTE have their
        /// own builders, and each builder clears only its own table.
        /// </summary>
        public string GetMailCcGroupSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_CC", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"NAME", dr["NAME"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_MAIL_CC", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and refills CLM_MAIL_CC_DTL from pairs of EMP_NO and CC. No link to CLM_MAIL_CC
        /// rows is resolved here.
        /// </summary>
        public string GetMailCcDetailSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_CC_DTL", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"EMP_NO", dr["EMP_NO"].ToTrim()},
                        {"CC", dr["CC"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_MAIL_CC_DTL", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and refills CLM_MAIL_CC_ROUTE; CLAIM_CODE, EVENT and LINK_ID are taken from the
        /// row as given.
        /// </summary>
        public string GetMailCcRouteSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_CC_ROUTE", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"EVENT", dr["EVENT"].ToTrim()},
                        {"LINK_ID", dr["LINK_ID"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_MAIL_CC_ROUTE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and refills CLM_PER_DIEM. Country, amount, date range, day, event and time range
        /// each pass through ToTrim.
        /// </summary>
        public string GetPerDiemSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_PER_DIEM", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"COUNTRY_CODE", dr["COUNTRY_CODE"].ToTrim()},
                        {"AMOUNT", dr["AMOUNT"].ToTrim()},
                        {"START_DATE", dr["START_DATE"].ToTrim()},
                        {"END_DATE", dr["END_DATE"].ToTrim()},
                        {"DAY", dr["DAY"].ToTrim()},
                        {"EVENT", dr["EVENT"].ToTrim()},
                        {"START_TIME", dr["START_TIME"].ToTrim()},
                        {"END_TIME", dr["END_TIME"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_PER_DIEM", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears and refills TRV_SETTING with the sort order and the required and predefined flags
        /// for each claim and sub claim pair.
        /// </summary>
        public string GetTravelExpSettingSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("TRV_SETTING", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"SUB_CLAIM", dr["SUB_CLAIM"].ToTrim()},
                        {"CLAIM_CODE", dr["CLAIM_CODE"].ToTrim()},
                        {"SORT_NO", dr["SORT_NO"].ToTrim()},
                        {"IS_REQUIRED", dr["IS_REQUIRED"].ToTrim()},
                        {"IS_PREDEFINED", dr["IS_PREDEFINED"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("TRV_SETTING", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears the whole CLM_APPROVAL table and reinserts every row as given, with its flow,
        /// level, status, date and time columns. The table's contents after the batch are exactly
        /// the rows of dt.
        /// </summary>
        public string GetClaimApprovalSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_APPROVAL", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"LINK_ID", dr["LINK_ID"].ToTrim()},
                        {"FLOW", dr["FLOW"].ToTrim()},
                        {"TYPE", dr["TYPE"].ToTrim()},
                        {"EMP_NO", dr["EMP_NO"].ToTrim()},
                        {"LEVEL", dr["LEVEL"].ToTrim()},
                        {"STANDIN_LEVEL", dr["STANDIN_LEVEL"].ToTrim()},
                        {"ROLE", dr["ROLE"].ToTrim()},
                        {"STATUS", dr["STATUS"].ToTrim()},
                        {"CATEGORY", dr["CATEGORY"].ToTrim()},
                        {"DATE", dr["DATE"].ToTrim()},
                        {"TIME", dr["TIME"].ToTrim()},
                        {"IS_ADHOC_APPROVER", dr["IS_ADHOC_APPROVER"].ToTrim()},
                        {"REMARK", dr["REMARK"].ToTrim()}                  
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CLM_APPROVAL", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears CLM_MAIL_ROUTE and then appends one insert into CODE per row, each carrying only
        /// IS_REQUEST_FORM.
        /// </summary>
        public string GetSql(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sql = SqlUtil.GetDeleteSql("CLM_MAIL_ROUTE", DbConnToken.DbSource);

                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"IS_REQUEST_FORM", dr["IS_REQUEST_FORM"].ToTrim()}
                    };
                    string fields = GetSqlString(Operation.LIST, param);
                    string values = GetSqlString(Operation.VALUES, param.Format());

                    sql += SqlUtil.GetInsertSql("CODE", fields, values);
                }

                return sql;
            }

            return string.Empty;
        }

        #region Delete

        /// <summary>
        /// Clears the claim module's settings in one batch and returns what ExecuteNonQuery returns
        /// for it. Statements scoped to a category or module are appended first and the whole-table
        /// deletes from tblNames last, so the batch runs the scoped deletes and then each listed
        /// table in list order.
        /// </summary>
        public int DeleteSetting()
        {
            // CODE (MED, SUB, BEN)
            string sql = "delete from CODE where CATEGORY in('MED','SUB','BEN');" + Environment.NewLine;

            // Claim List
            List<string> tblNames = new List<string>
            {
                "CLM_CURRENCY",
                "CLM_CURRENCY_DTL",               
                "CLM_MAIL_CC_DTL",
                "CLM_MAIL_CC",
                "CLM_MAIL_CC_ROUTE",
                "CLM_PER_DIEM",
                "TRV_SETTING",
                "CLM_GROUPFIELD",
                "CLM_MAIL_HEADER",
                "CLM_MAIL_HEADER_DTL",
                "CLM_MAIL_ROUTE",
                "CLM_MAIL_TEMPLATE",
                "CLM_MAIL_TEMPLATE_DTL",
                "CLM_NEWS",
                "EMPCLAIM",                      
                "CLM_GL_EMP_MAPPING",
                "CLM_GL_MAPPING",
                "CLM_GL_TEMPLATE",
                "CLM_GROUPFIELD_DTL",
                "MEDENT",                
                "MEDSCH",
                "MEDTBL",
                "CLM_SETTING",
                "CLM_SUP_ACCESS",
                "ALLOW_JOBLEVEL",
                "CLM_APP_APPROVER",
                "CLM_APP_CATEGORY",
                "CLM_APP_FLOW_CHILD",
                "CLM_APP_FLOW_MASTER",
                "CLM_APP_FLOW_MISC",
                "CLM_APP_FLOW_OVERVIEW",
                "CLM_APP_LIMIT",
                "CLM_APP_PATH",
                "CLM_DEF_MILEAGE",
                "SAP_AMT",
                "SAP_GL",
                "SAP_HEADER",
                "SAP_TAX",
                "SUBMEDICAL"
            };

            // These scoped deletes are appended to sql right away, before any table name in the
            // list has been turned into a delete.
            sql += "delete from CODE where CATEGORY_CODE='eClaim';" + Environment.NewLine;
            sql += "delete from E_SETUP0 where CATEGORY='eClaim';" + Environment.NewLine;
            // QUERY rows are found through FLOW_QUERY, which is also in the table list. The list's
            // deletes go at the end of the batch, so this sub-select still sees the FLOW_QUERY
            // rows when it runs.
            sql += "delete from QUERY where CODE in(select QUERY_CODE from FLOW_QUERY);" + Environment.NewLine;

            tblNames.AddRange(new List<string>
            {
                "APPROVAL_FLOW_GROUP",
                "CLM_APP_FLOW_AUDIT",
                "CLM_TRAVEL_EXP_TRX",
                "EMAILEVENTALERT",
                "EMAILMAPPING",
                "EMAILSETTING",
                "EMAILSTYLE",               
                "EMODULE_POLICY",
                "EMP_APPROVAL_FLOW",
                "EMP_TRANS_FLOW",
                "FLOW_GROUP",
                "FLOW_QUERY",
                "PRIMARYCOLUMNS"
            });

            // CODE is cleared by CATEGORY_CODE here as well as by CATEGORY above. The shared
            // tables ROLE, ACS_ROLE, APPROVAL, PARAM and POLICY lose only their Claim rows.
            sql += "delete from CODE where CATEGORY_CODE='Claim';" + Environment.NewLine;
            sql += "delete from ROLE where MODULE='Claim';" + Environment.NewLine;
            sql += "delete from ACS_ROLE where MODULE='Claim';" + Environment.NewLine;
            sql += "delete from APPROVAL where MODULE='Claim';" + Environment.NewLine;
            sql += "delete from PARAM where MODULE='Claim';" + Environment.NewLine;
            sql += "delete from POLICY where MODULE='Claim';" + Environment.NewLine;

            tblNames.AddRange(new List<string>
            {
                "CLM_APPROVAL"
            });

            // Each table is emptied through SqlUtil.GetDeleteSql for the current DbSource, in list
            // order, after all the scoped deletes.
            foreach (string tblName in tblNames)
            {
                sql += SqlUtil.GetDeleteSql(tblName, DbConnToken.DbSource);
            }

            // The logged entry names the module and the groups of settings cleared, not the
            // individual tables.
            Dictionary<string, object> action = new Dictionary<string, object>
            {
                {"Module", "Claim"},
                {"Table", "Claim, Travel, Approval, Entitlement, Mail, GL Settings"}
            };

            // The action is recorded through a separate ActionManager call before the delete batch
            // is run.
            new ActionManager(this.CredentialToken).Insert("Delete Settings", action);

            // The whole batch runs as one call with no parameters.
            return ExecuteNonQuery(sql, null);
        }

        #endregion
    }
}
