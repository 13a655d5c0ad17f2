/*
 * Maintains the QUERY table and turns the rows stored under one code into a SQL condition on
 * EMPLOYEE columns. Open, Insert, Update and Delete share one pattern: they open the inherited
 * connection, let GenerateQuery build SQL text and dnParam values from the set fields of
 * Parameter.Query, run one statement on DbConn, close the connection and report failure through
 * false and ErrMsg. GetSqlQuery builds on Open. It loads every row with the requested CODE in ID
 * order and chains one fragment per row into a bracketed condition. The TokenItem overload asks
 * PayrollAdapter for that condition instead when the token's Enterprise value is "1".
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LvQueryAdapter : EngineLeavePage
    {
        #region Struct

        /// <summary>
        /// Empty strings and 0 mean unset, and only set fields reach the SQL.
        /// </summary>
        public class Query
        {
            public int ID = 0;
            public string Code = string.Empty;
            public string Description = string.Empty;
            public string OP = string.Empty;
            public string Value = string.Empty;
            public string Relation = string.Empty;
            public string Status = string.Empty;
            public string Status2 = string.Empty;
            public string Type = string.Empty;
            public string Field = string.Empty;
            public string UserId = string.Empty;
            public string Option=string.Empty;
            public int FieldNo=0;
        }

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// All is the only member, so Open always selects every column. OrderBy.ID is the only
        /// ordering, and its default 0 adds none.
        /// </summary>
        public enum Field
        {
            All = 0,
        }

        public enum OrderBy
        {
            ID = 1,
        }

        #endregion

        string sTable = "QUERY";

        public bool Open(ref DataTable dtQuery, Parameter prmQuery)
        {
            try
            {
                base.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmQuery, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpQuery0065";
                    base.CloseDB();
                    return false;
                }

                // Without conditions no WHERE is added, and every row in QUERY is returned.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sSelect = "*";
                if (prmQuery.Field != Field.All)
                {
                    // Field has no member other than All, so this switch never changes sSelect.
                    switch (prmQuery.Field)
                    {
                    }
                }

                string sOrderBy = " ";
                if (prmQuery.OrderBy == OrderBy.ID) sOrderBy = " order by ID ";

                string strSelect = @"select {0} from {1} {2} {3}";
                strSelect = string.Format(strSelect, sSelect, sTable, sQuery, sOrderBy);
                bool bValue = DbConn.OpenTable(strSelect, ref dtQuery, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQuery0094";

                base.CloseDB();
                return bValue;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQuery0101";
                base.CloseDB();
                return false;
            }

        }

        public bool Insert(Parameter prmQuery)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sKey = "";
                string sQuery = "";

                // INSERT mode returns the column list in sKey, through the sViewTable slot, and
                // the values in sQuery. Both are then bracketed for the VALUES form.
                if (!GenerateQuery(DbConn, prmQuery, "INSERT", ref sKey, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpQuery0121";
                    base.CloseDB();
                    return false;
                }

                if (sKey != "") sKey = " ( " + sKey + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";

                string strInsert = @"INSERT INTO {0} {1} VALUES {2}";
                strInsert = string.Format(strInsert, sTable, sKey, sQuery);
                bool bValue = DbConn.ExecuteNonQuery(strInsert, false, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQuery0138";

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQuery0146";
                base.CloseDB();
                return false;
            }

        }

        public bool Update(Parameter prmQuery)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sWhere = "";
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmQuery, "UPDATE", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpQuery0167";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                // ID is the WHERE key and never a SET column, because GenerateQuery uses ID only
                // in OPEN mode. Without an ID or any field to set, nothing runs and true is
                // returned.
                if (prmQuery.Query.ID != 0 && sQuery != "")
                {
                    sWhere = " WHERE ID=" + prmQuery.Query.ID;
                    sQuery = " " + sQuery + " ";

                    strQuery = "UPDATE {0} SET {1} {2}";
                    strQuery = string.Format(strQuery, sTable, sQuery, sWhere);
                    bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                    if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQuery0184";
                }

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQuery0192";
                base.CloseDB();
                return false;
            }

        }

        public bool Delete(Parameter prmQuery)
        {
            try
            {

                base.OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string strQuery = "";
                string sQuery = "";
                string sViewTable = "";

                // Reusing OPEN mode makes Delete pick rows by the same conditions Open would use
                // for this Parameter.
                if (!GenerateQuery(DbConn, prmQuery, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpQuery0212";
                    base.CloseDB();
                    return false;
                }

                bool bValue = true;
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                strQuery = "DELETE FROM {0} {1}";
                strQuery = string.Format(strQuery, sTable, sQuery);
                bValue = DbConn.ExecuteNonQuery(strQuery, false, dnParam);
                if (!bValue) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpQuery0226";

                base.CloseDB();
                return bValue;

            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpQuery0234";
                base.CloseDB();
                return false;
            }

        }

        /// <summary>
        /// ID is passed only in OPEN mode, the mode Open and Delete use. Every other set field is
        /// passed in all modes, so it acts as a filter for reads and deletes and as a column for
        /// Insert and Update. The call order fixes the order of conditions and columns, and any
        /// exception turns into false.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmQuery, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {

            sQuery = "";
            try
            {

                if (prmQuery.Query.ID != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmQuery.Query.ID, sProcess);
                }
                if (!string.IsNullOrEmpty(prmQuery.Query.Code))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CODE", prmQuery.Query.Code, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Description))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DESCRIPTION", prmQuery.Query.Description, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.OP))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCOM", prmQuery.Query.OP, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Value))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "VALUE", prmQuery.Query.Value, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Relation))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "RELATION", prmQuery.Query.Relation, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Status))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STATUS", prmQuery.Query.Status, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Status2))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STATUS2", prmQuery.Query.Status2, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Type))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TYPE", prmQuery.Query.Type, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.UserId))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "USERID", prmQuery.Query.UserId, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Field))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FIELD", prmQuery.Query.Field, sProcess);
                if (!string.IsNullOrEmpty(prmQuery.Query.Option))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "OPTION", prmQuery.Query.Option, sProcess);
                // Like ID, FieldNo treats 0 as unset, so a FIELDNO of 0 can be neither filtered on
                // nor written.
                if (prmQuery.Query.FieldNo!=0)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FIELDNO", prmQuery.Query.FieldNo, sProcess);
                
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// Returns true with the condition in SqlReturn, or false when the lookup fails. If
        /// Enterprise is "1", the text comes from PayrollAdapter.GetSubQueryForELeave over this
        /// adapter's connection; otherwise the local overload builds it from QUERY. An empty result
        /// becomes 1=0, which matches no employee, and any other result is put in brackets.
        /// </summary>
        public bool GetSqlQuery(TokenItem itmToken, string QueryName, out string SqlReturn)
        {

            SqlReturn = "";

            if (itmToken.Enterprise == "1")
            {

                try
                {
                    // Writes the Enterprise value to the eSolution event log under the source
                    // eLeave, creating the source first if it is absent. Any failure here is
                    // swallowed, so logging never stops the lookup.
                    if (!EventLog.SourceExists("eLeave"))
                        EventLog.CreateEventSource("eLeave", "eSolution");
                    EventLog log = new EventLog("eSolution");
                    log.Source = "eLeave";
                    log.WriteEntry("LoginSession.Enterprise=" + itmToken.Enterprise);
                }
                catch   { }
                // Open Conection
                base.OpenDB();
                // DbConn is passed by ref, so the connection is opened just before this call and
                // closed on both the failure and the success path.
                PayrollAdapter ADp = new PayrollAdapter();

                //Call function GetSubQueryForELeave
                if (!ADp.GetSubQueryForELeave(ref DbConn, QueryName, false, ref SqlReturn))
                {
                    base.CloseDB();
                    return false;
                }
                // Close Connection
                base.CloseDB();

            }
            else
            {
                // The local overload already brackets its text or returns 1=1 or 1=0, so the
                // wrapping below adds a second pair. For example, ALL ends as (1=1) and an unknown
                // name as (1=0).
                if (!GetSqlQuery(QueryName, out SqlReturn))
                    return false;
            }


            if (SqlReturn != "")
                SqlReturn = "(" + SqlReturn + ")";
            else
                SqlReturn = "1=0"; // Queryname not define

            return true;
        }


        /// <summary>
        /// Builds the condition from QUERY. The name "ALL" returns 1=1 at once, without touching
        /// the database. Otherwise the rows whose CODE equals QueryName are read ordered by ID.
        /// That order matters because fragments are appended in row order, and each row's RELATION
        /// sits between its own comparison and the next row's.
        /// </summary>
        public bool GetSqlQuery(string QueryName, out string SqlReturn)
        {
            SqlReturn = "";
            if (QueryName == "ALL")
                SqlReturn = "1=1";
            else
            {
                Parameter prmQuery = new Parameter();
                prmQuery.Query.Code = QueryName;
                prmQuery.Field = Field.All;
                prmQuery.OrderBy = OrderBy.ID;
                DataTable dtQuery = new DataTable();

                // Open opens and closes its own connection. On failure its message stays in
                // ErrMsg, and false is returned with SqlReturn still empty.
                if (!Open(ref dtQuery, prmQuery))
                    return false;


                // Each row appends STATUS, a comparison on an EMPLOYEE column, STATUS2 and
                // RELATION. The comparison depends on TYPE: A compares quoted text, D with a value
                // compares a date formatted yyyy-MM-dd in quotes, and any other row puts VALUE
                // after OP unquoted.
                foreach (DataRow dr in dtQuery.Rows)
                {
                    // For type A, an empty VALUE matches empty or null. Example: FIELD NAME with
                    // OP = gives (EMPLOYEE.NAME='' OR NAME IS NULL).
                    if (dr["TYPE"].ToString().Trim() == "A")
                    {
                        if (dr["VALUE"].ToString().Trim() == "")
                            SqlReturn += dr["STATUS"].ToString().Trim() + "(EMPLOYEE." + dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + "''"
                                                            + " OR " + dr["FIELD"].ToString().Trim() + " IS NULL) "
                                                            + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                        else
                        {
                            // When a value is given, the five names DEPARTMENT, COST_CENTRE,
                            // SECTION, CATEGORY and OCCUPATION are compared on their *_CODE column
                            // instead.
                            string sField = dr["FIELD"].ToString().Trim();
                            if (sField.ToUpper() == "DEPARTMENT") sField = sField.Replace("DEPARTMENT", "DEPARTMENT_CODE");
                            if (sField.ToUpper() == "COST_CENTRE") sField = sField.Replace("COST_CENTRE", "COST_CENTRE_CODE");
                            if (sField.ToUpper() == "SECTION") sField = sField.Replace("SECTION", "SECTION_CODE");
                            if (sField.ToUpper() == "CATEGORY") sField = sField.Replace("CATEGORY", "CATEGORY_CODE");
                            if (sField.ToUpper() == "OCCUPATION") sField = sField.Replace("OCCUPATION", "OCCUPATION_CODE");

                            // Single quotes in VALUE are doubled, so a quote inside the value does
                            // not end the literal. Example: FIELD DEPARTMENT, OP =, VALUE HR and
                            // RELATION AND give EMPLOYEE.DEPARTMENT_CODE='HR'  AND followed by the
                            // next row.
                            SqlReturn += dr["STATUS"].ToString().Trim() + "EMPLOYEE." + sField
                                                        + dr["OP"].ToString().Trim() + "'" + dr["VALUE"].ToString().Trim().Replace("'", "''") + "' "
                                                        + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                        }

                    }
                    else if (dr["TYPE"].ToString().Trim() == "D" && dr["VALUE"].ToString().Trim() != "")
                        SqlReturn += dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim()
                                                    + dr["OP"].ToString().Trim() + "'" + Convert.ToDateTime(dr["VALUE"]).ToString("yyyy-MM-dd") + "' "
                                                    + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                    else
                        SqlReturn += dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim()
                                                    + dr["OP"].ToString().Trim() + dr["VALUE"].ToString().Trim() + " "
                                                    + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                }
                // The table is cleared and disposed once its rows are turned into text. The result
                // is then bracketed, or becomes 1=0 when no row matched, so a caller using it in a
                // WHERE selects nothing.
                prmQuery = null;
                dtQuery.Clear();
                dtQuery.Dispose();


                if (SqlReturn != "")
                    SqlReturn = "(" + SqlReturn + ")";
                else
                    SqlReturn = "1=0"; // Queryname not define
            }
            return true;
        }

    }
}
