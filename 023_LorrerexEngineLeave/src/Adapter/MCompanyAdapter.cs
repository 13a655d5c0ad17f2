/*
 * Reads, inserts and deletes MCOMPANY rows over a DbConnect that the caller supplies, and builds
 * the list of selectable company databases from configuration. Open, Insert and Delete each turn a
 * Parameter into SQL text by calling GenerateQuery. GenerateQuery passes each non-empty Query
 * value to the inherited GetQueryToGenerate with a process name, and the caller then wraps the
 * returned pieces in a SELECT, INSERT or DELETE statement that runs with the collected parameter
 * dictionary. Each public method reports failure by returning false and setting ErrMsg.
 * GetDatabaseList either reads MCOMPANY over a connection opened by GetConnectionToMCompany or,
 * for SQL, splits a configured comma list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Leave.Adapter
{
    /// <summary>
    /// Open, Insert and Delete run on the connection the caller passes in and neither open nor
    /// close it. GetDatabaseList opens and closes its own connection.
    /// </summary>
    public class MCompanyAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name placed into every statement built here. GenerateQuery supplies only column
        /// names, values and parameters.
        /// </summary>
        string sTable = "MCOMPANY";

        /// <summary>
        /// Define which fields are selected.
        /// </summary>
        public enum Field
        {
            /// <summary>
            /// Add All Field into Select Query.
            /// </summary>
            All = 0,
            /// <summary>
            /// Add Code And Name Field into Select Query.
            /// </summary>
            Code_Name = 1
        }

        /// <summary>
        /// Define ORDER BY field.
        /// </summary>
        public enum OrderBy
        {
            /// <summary>
            /// Open turns this into ORDER BY COMPANY_CODE. A new Parameter holds OrderBy 0, which
            /// matches neither member, so Open adds no ORDER BY clause.
            /// </summary>
            CompanyCode = 1,
            CompanyName = 2
        }

        /// <summary>
        /// Define Query Properties.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// An empty string means no condition, because GenerateQuery skips null or empty
            /// values. A fresh Query therefore produces an empty filter.
            /// </summary>
            public string CompanyCode = string.Empty;
            public string CompanyName = string.Empty;

            public Query()
            { 

            }
        }

        /// <summary>
        /// Define the parameter when we make a Query Function.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Defaults to All (0), which makes Open select every column.
            /// </summary>
            public Field Field;
            public OrderBy OrderBy;
            /// <summary>
            /// Created with the Parameter, so callers can set Query fields straight away.
            /// </summary>
            public MCompanyAdapter.Query Query = new MCompanyAdapter.Query();
        }

        /// <summary>
        /// Open a Table from database by paramter.
        /// </summary>
        /// <param name="DbConn">DbConn.</param>
        /// <param name="sTableName">Table Name.</param>
        /// <param name="prmCode">Contain Paramter.</param>
        /// <returns>Return True if success.</returns>
        public bool Open(ref DbConnect DbConn, String sTableName, MCompanyAdapter.Parameter prmCode)
        {
            try
            {
                // Collects the named values that GenerateQuery adds. It is handed to
                // DbConn.OpenTable together with the SQL text.
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sFilter = "";
                string csql = "";
                // In the OPEN process the second ref string returns the filter text. Whatever
                // GenerateQuery writes into csql is discarded when csql is reassigned below.
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref csql, ref sFilter, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpMCompany0053";
                    return false;
                }
                // An empty filter adds no WHERE clause, so a Parameter with no Query values opens
                // the whole table.
                if (sFilter.Trim() != "")
                    sFilter = " WHERE " + sFilter + " ";
                string sField = "*";
                // Only Code_Name narrows the column list. All, or any other value, keeps "*".
                switch (prmCode.Field)
                {
                    case Field.Code_Name:
                        sField = "COMPANY_CODE,COMPANY_NAME";
                        break;
                }
                string sOrder = " ";
                if (prmCode.OrderBy == OrderBy.CompanyCode)
                    sOrder = " order by COMPANY_CODE ";
                else if (prmCode.OrderBy == OrderBy.CompanyName)
                    sOrder = " order by COMPANY_NAME ";
                // Example: Field Code_Name with OrderBy CompanyName gives "select
                // COMPANY_CODE,COMPANY_NAME from MCOMPANY <filter> order by COMPANY_NAME". The
                // filter is whatever text GetQueryToGenerate produced, prefixed with WHERE.
                csql = "select {0} from {1} {2} {3}";
                csql = String.Format(csql, sField, sTable, sFilter, sOrder);
                // The result is stored under sTableName in the connection's data set.
                // GetDatabaseList reads it back through dbDataSet.Tables by that same name.
                bool bResult = DbConn.OpenTable(csql, sTableName, dnParam);
                if (!bResult)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMCompany0087";
                return bResult;
            }
            catch (Exception exc)
            {
                // Exceptions thrown while the statement is assembled or run come back as false,
                // with the message kept in ErrMsg.
                this.ErrMsg = "error : " + exc.Message + ".#AdpMCompany0093";
                return false;
            }
        }

        /// <summary>
        /// This methode will directly Insert in Table MCOMPANY.
        /// </summary>
        /// <param name="dbConn">DbConn.</param>
        /// <param name="prmCode">Contain Paramter for Insert.</param>
        /// <returns>Return True if success.</returns>
        public bool Insert(ref DbConnect dbConn, MCompanyAdapter.Parameter prmCode)
        {
            try
            {
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sField = "";
                string sValues = "";

                // In the INSERT process the first ref string comes back as the column list and the
                // second as the values list.
                if (!GenerateQuery(dbConn, prmCode, "INSERT", ref sField, ref sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpMCompany0110";
                    return false;
                }
                // Each list gets parentheses only when it is non-empty. With no Query values set,
                // both stay empty and the text becomes "INSERT INTO MCOMPANY VALUES".
                if (sField != "")
                    sField = " ( " + sField + " ) ";
                if (sValues != "")
                    sValues = " ( " + sValues + " ) ";

                string csql;
                csql = "INSERT INTO {0} {1} VALUES {2}";
                csql = String.Format(csql, this.sTable, sField, sValues);

                bool bResult = dbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + dbConn.ErrMsg + ".#AdpMCompany0126";
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpMCompany0132";
                return false;
            }
        }

        /// <summary>
        /// Delete the Data in Table. Must be stated the parameter first.
        /// </summary>
        /// <param name="dbConn">DbConn.</param>
        /// <param name="prmCode">Contain Parameter.</param>
        /// <returns>Return True if success.</returns>
        public bool Delete(ref DbConnect dbConn, MCompanyAdapter.Parameter prmCode)
        {
            try
            {
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string csql = "";
                string sFilter = "";
                string sView = "";
                // Uses the OPEN process so the Query values become a WHERE filter, built the same
                // way as in Open. sView is not read afterwards.
                if (!GenerateQuery(dbConn, prmCode, "OPEN", ref sView, ref sFilter, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpMCompany0149";
                    return false;
                }
                bool bResult = true;
                // With no Query values set, the filter is empty and the statement is a DELETE FROM
                // MCOMPANY with no WHERE, which removes every row.
                if (sFilter.Trim() != "")
                    sFilter = " WHERE " + sFilter + " ";
                csql = "DELETE FROM {0} {1}";
                csql = String.Format(csql, this.sTable, sFilter);
                bResult = dbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    ErrMsg = "error : " + dbConn.ErrMsg + ".#AdpMCompany0162";
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpMCompany0168";
                return false;
            }
        }

        /// <summary>
        /// Generate the Parameter into a Query String
        /// </summary>
        /// <param name="DbConn">DbConn.</param>
        /// <param name="prmCode">Contain Parameter.</param>
        /// <param name="sProcess">Select the process eg: "OPEN","INSERT" or "UPDATE".</param>
        /// <param name="sQuery">Out put of the string.</param>
        /// <param name="dnParam">For filter.</param>
        /// <returns>Return True if success.</returns>
        bool GenerateQuery(DbConnect DbConn, MCompanyAdapter.Parameter prmCode, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only the filter/values string is reset here. sViewTable keeps what the caller
            // passed, and each caller in this class passes an empty string.
            sQuery = "";
            try
            {
                //--CompanyCode--
                if (!String.IsNullOrEmpty(prmCode.Query.CompanyCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prmCode.Query.CompanyCode, sProcess);

                //--CompanyName--
                if (!String.IsNullOrEmpty(prmCode.Query.CompanyName))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_NAME", prmCode.Query.CompanyName, sProcess);
            }
            catch
            {
                // Any exception from the helper becomes false, so callers report only their own
                // generic "Generate Query" message.
                return false;
            }
            return true;
        }

        #region For EngineLeaveLib Only
        /// <summary>
        /// Builds a DbToken from the config's server mode and database root plus the fixed user and
        /// id values. It picks the ADS source type from ConnectionType and opens a new DbConnect
        /// into DbConn1, replacing the instance the caller passed.
        /// </summary>
        public bool GetConnectionToMCompany(ref DbConnect DbConn1, ConfigItem itmConfig)
        {
            string connectionType = itmConfig.ConnectionType;
            DbToken db_token = new DbToken();
            db_token.Server = itmConfig.AdvServerMode;
            db_token.Database = itmConfig.AdvDBRoot;
            db_token.User = "DB_USER_PLACEHOLDER";
            db_token.Id = "DB_PASSWORD_PLACEHOLDER";

            // Only "ADS" and "ADSOLEDB" set DbSource here. Any other ConnectionType leaves
            // DbSource untouched.
            if (connectionType == "ADS")
            {
                db_token.DbSource = DbSourceType.ADS_Local;
            }
            else if (connectionType == "ADSOLEDB")
            {
                db_token.DbSource = DbSourceType.ADS_OLEDB;
            }

            // Debug settings are copied only when non-empty, so blank config values leave the
            // token's own values as they are.
            if (!String.IsNullOrEmpty(itmConfig.PromptDebugInfo))
                db_token.PromptDebugInfo = itmConfig.PromptDebugInfo;
            if (!String.IsNullOrEmpty(itmConfig.DebugFilePath))
                db_token.DebugFilePath = itmConfig.DebugFilePath;

            // On failure the new, unopened DbConnect stays in DbConn1 and its ErrMsg is copied
            // into this adapter's ErrMsg.
            DbConn1 = new DbConnect();
            if (!DbConn1.OpenConnection(db_token))
            {
                ErrMsg = "error : " + DbConn1.ErrMsg + ".#AdpMCompany0217";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills dtMComp with COMPANY_CODE and COMPANY_NAME rows. For ADS types the rows come from
        /// MCOMPANY minus excluded codes; for SQL they come from the comma list, with the same text
        /// in both columns. Any other ConnectionType returns true with an empty table.
        /// </summary>
        public bool GetDatabaseList(ref DataTable dtMComp, ConfigItem itmConfig)
        {
            string connectionType = itmConfig.ConnectionType;

            // Prepare DataTable
            dtMComp.Clear();
            // dtMComp must arrive without these two columns. Clear removes rows but not columns,
            // and adding a column name that already exists throws.
            DataColumn dc1 = dtMComp.Columns.Add("COMPANY_CODE", System.Type.GetType("System.String"));
            DataColumn dc2 = dtMComp.Columns.Add("COMPANY_NAME", System.Type.GetType("System.String"));

            if (connectionType == "ADS" || connectionType == "ADSOLEDB")
            {
                // Get Database from MCompany
                DbConnect DbConn1 = new DbConnect();
                // DbConn1 is reassigned inside the call, so the instance created just above is
                // replaced. If the call fails, false is returned without a CloseConnection call.
                if (!GetConnectionToMCompany(ref DbConn1, itmConfig))
                    return false;

                // Open MCompany
                MCompanyAdapter.Parameter prmMComp = new MCompanyAdapter.Parameter();
                // Code_Name limits the SELECT to the two columns copied below, and the rows are
                // sorted by code.
                prmMComp.Field = MCompanyAdapter.Field.Code_Name;
                prmMComp.OrderBy = MCompanyAdapter.OrderBy.CompanyCode;
                if (!Open(ref DbConn1, "dtCompany", prmMComp))
                {
                    // The connection is closed on this failure path. ErrMsg already holds the
                    // reason set by Open.
                    DbConn1.CloseConnection();
                    DbConn1 = null;
                    return false;
                }

                // Add Database into DataTable
                string[] aExcludes = null;
                // ExcludeCompany is split on commas without trimming, while the row code is
                // trimmed. With "A, B", code "A" is excluded but "B" is not, because the list
                // holds " B".
                if (!String.IsNullOrEmpty(itmConfig.ExcludeCompany))
                    aExcludes = itmConfig.ExcludeCompany.Split(',');

                // Reads the rows that Open stored under the name "dtCompany".
                foreach (DataRow drComp in DbConn1.dbDataSet.Tables["dtCompany"].Rows)
                {
                    bool show = true;
                    if (aExcludes != null)
                    {
                        for (int i = 0; i < aExcludes.Length; i++)
                        {
                            // The comparison is exact and case-sensitive. A single match hides the
                            // row.
                            if (aExcludes[i] == drComp["COMPANY_CODE"].ToString().Trim())
                                show = false;
                        }
                    }

                    if (show)
                        dtMComp.Rows.Add(new Object[] { drComp["COMPANY_CODE"].ToString().Trim(), drComp["COMPANY_NAME"].ToString().Trim() });
                }
                // Close Connection
                DbConn1.CloseConnection();
                DbConn1 = null;
            }
            else if (connectionType == "SQL")
            {
                // Split Database in SQL
                string sdb = itmConfig.SqlDatabase;
                // Example: SqlDatabase "HR, PAY" gives the rows ("HR","HR") and ("PAY","PAY"). A
                // null SqlDatabase throws here, and this method has no catch.
                string[] astr = sdb.Split(',');
                for (int i0 = 0; i0 < astr.Length; i0++)
                {
                    dtMComp.Rows.Add(new Object[] { astr[i0].Trim(), astr[i0].Trim() });
                }
            }
            return true;
        }
        #endregion
    }
}
