#region namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

#endregion

namespace Lorrerex.eSolution.eClaim.Data
{
    public partial class ClmAppFlowAdapter : BaseAdapter
    {
        #region consts

        /// <summary>
        /// Open, Insert, InsertGetId, Update and Delete use this name. IsAppPathExists spells the
        /// table name out in its own SQL, so renaming the table means changing both places.
        /// </summary>
        private const string TableName = "CLM_APP_PATH";

        #endregion

        #region Public Methods
        /// <summary>
        /// Loads the CLM_APP_PATH rows that match every filled filter of prmAppPath.Query, joined
        /// with "and" and ordered by APP_PATH_CODE, into the table named sTableName through
        /// OpenTable. With no filter set the where text stays empty and all rows load. Returns the
        /// OpenTable result, and ErrMsg holds the connection's message when that result is false.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppPath)
        {
            // Filter values go only into paramList, and the SQL refers to them by placeholder, so
            // filter text is never pasted into the statement. Each key is added at most once, so
            // Dictionary.Add cannot throw on a duplicate here.
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // The where text starts empty, and its length decides the joiner that each filter
            // adds.
            string sqlWhere = string.Empty;


            // Id filters only when it is positive. Zero, the default of an int field, means no Id
            // filter.
            if (prmAppPath.Query.Id > 0)
            {
                // The first filter added opens the clause with " where " and each later one with "
                // and ". Example: Id 5 and Level1 "A" give " where ID=" + ParamSyntax + "ID and
                // LEVEL1=" + ParamSyntax + "LEVEL1", with paramList {ID:5, LEVEL1:"A"}.
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "ID=" + dbConn.ParamSyntax + "ID";

                paramList.Add("ID", prmAppPath.Query.Id);
            }
            // A string filter is skipped when it is null or empty, so it cannot ask for rows whose
            // column is empty.
            if (!string.IsNullOrEmpty(prmAppPath.Query.AppPathCode))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "APP_PATH_CODE=" + dbConn.ParamSyntax + "APP_PATH_CODE";

                paramList.Add("APP_PATH_CODE", prmAppPath.Query.AppPathCode);
            }
            // Each level column is an exact equality test, and all set levels must match at once.
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level1))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL1=" + dbConn.ParamSyntax + "LEVEL1";

                paramList.Add("LEVEL1", prmAppPath.Query.Level1);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level2))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL2=" + dbConn.ParamSyntax + "LEVEL2";

                paramList.Add("LEVEL2", prmAppPath.Query.Level2);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level3))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL3=" + dbConn.ParamSyntax + "LEVEL3";

                paramList.Add("LEVEL3", prmAppPath.Query.Level3);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level4))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL4=" + dbConn.ParamSyntax + "LEVEL4";

                paramList.Add("LEVEL4", prmAppPath.Query.Level4);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level5))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL5=" + dbConn.ParamSyntax + "LEVEL5";

                paramList.Add("LEVEL5", prmAppPath.Query.Level5);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level6))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL6=" + dbConn.ParamSyntax + "LEVEL6";

                paramList.Add("LEVEL6", prmAppPath.Query.Level6);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level7))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL7=" + dbConn.ParamSyntax + "LEVEL7";

                paramList.Add("LEVEL7", prmAppPath.Query.Level7);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level8))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL8=" + dbConn.ParamSyntax + "LEVEL8";

                paramList.Add("LEVEL8", prmAppPath.Query.Level8);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level9))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL9=" + dbConn.ParamSyntax + "LEVEL9";

                paramList.Add("LEVEL9", prmAppPath.Query.Level9);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.Level10))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "LEVEL10=" + dbConn.ParamSyntax + "LEVEL10";

                paramList.Add("LEVEL10", prmAppPath.Query.Level10);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel1))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL1=" + dbConn.ParamSyntax + "STANDIN_LEVEL1";

                paramList.Add("STANDIN_LEVEL1", prmAppPath.Query.StandInLevel1);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel2))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL2=" + dbConn.ParamSyntax + "STANDIN_LEVEL2";

                paramList.Add("STANDIN_LEVEL2", prmAppPath.Query.StandInLevel2);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel3))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL3=" + dbConn.ParamSyntax + "STANDIN_LEVEL3";

                paramList.Add("STANDIN_LEVEL3", prmAppPath.Query.StandInLevel3);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel4))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL4=" + dbConn.ParamSyntax + "STANDIN_LEVEL4";

                paramList.Add("STANDIN_LEVEL4", prmAppPath.Query.StandInLevel4);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel5))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL5=" + dbConn.ParamSyntax + "STANDIN_LEVEL5";

                paramList.Add("STANDIN_LEVEL5", prmAppPath.Query.StandInLevel5);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel6))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL6=" + dbConn.ParamSyntax + "STANDIN_LEVEL6";

                paramList.Add("STANDIN_LEVEL6", prmAppPath.Query.StandInLevel6);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel7))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL7=" + dbConn.ParamSyntax + "STANDIN_LEVEL7";

                paramList.Add("STANDIN_LEVEL7", prmAppPath.Query.StandInLevel7);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel8))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL8=" + dbConn.ParamSyntax + "STANDIN_LEVEL8";

                paramList.Add("STANDIN_LEVEL8", prmAppPath.Query.StandInLevel8);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel9))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL9=" + dbConn.ParamSyntax + "STANDIN_LEVEL9";

                paramList.Add("STANDIN_LEVEL9", prmAppPath.Query.StandInLevel9);
            }
            if (!string.IsNullOrEmpty(prmAppPath.Query.StandInLevel10))
            {
                sqlWhere += sqlWhere.Length > 0 ? " and " : " where ";
                sqlWhere += "STANDIN_LEVEL10=" + dbConn.ParamSyntax + "STANDIN_LEVEL10";

                paramList.Add("STANDIN_LEVEL10", prmAppPath.Query.StandInLevel10);
            }


            // The three placeholders take the table name, the where text (which may be empty) and
            // the fixed ordering.
            string sqlStatement = @"select * from {0} {1} {2}";
            sqlStatement = string.Format(sqlStatement, TableName, sqlWhere, " ORDER BY APP_PATH_CODE");

            // The leading space in the where text and in " ORDER BY" keeps the words apart when
            // the format pieces are joined.
            bool bRet = dbConn.OpenTable(sqlStatement, sTableName, paramList);
            if (!bRet)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return (bRet);
        }

        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowPathItem itmAppPath)
        {
            // The dictionary keys are the column names, and the values are sent as parameters. A
            // column added here goes into both the column list and the values list below.
            Dictionary<string, object> paramList = new Dictionary<string, object>()
                                                       {
                                                           { "APP_PATH_CODE", itmAppPath.App_Path_Code },
                                                           { "LEVEL1", itmAppPath.Level1},
                                                           { "LEVEL2", itmAppPath.Level2},
                                                           { "LEVEL3", itmAppPath.Level3},
                                                           { "LEVEL4", itmAppPath.Level4},
                                                           { "LEVEL5", itmAppPath.Level5},
                                                           { "LEVEL6", itmAppPath.Level6},
                                                           { "LEVEL7", itmAppPath.Level7},
                                                           { "LEVEL8", itmAppPath.Level8 },
                                                           {"LEVEL9",itmAppPath.Level9},
                                                            {"LEVEL10",itmAppPath.Level10},

                                                           { "STANDIN_LEVEL1", itmAppPath.StandIn_Level1},
                                                           { "STANDIN_LEVEL2", itmAppPath.StandIn_Level2},
                                                           { "STANDIN_LEVEL3", itmAppPath.StandIn_Level3},
                                                           { "STANDIN_LEVEL4", itmAppPath.StandIn_Level4},
                                                           { "STANDIN_LEVEL5", itmAppPath.StandIn_Level5},
                                                           { "STANDIN_LEVEL6", itmAppPath.StandIn_Level6},
                                                           { "STANDIN_LEVEL7", itmAppPath.StandIn_Level7},
                                                           { "STANDIN_LEVEL8", itmAppPath.StandIn_Level8 },
                                                           { "STANDIN_LEVEL9",itmAppPath.StandIn_Level9 },
                                                           {"STANDIN_LEVEL10",itmAppPath.StandIn_Level10},
                                                       };

            // Both strings are built from the same dictionary, once as column names and once as
            // value placeholders. This keeps the two lists in step.
            string fields = GetCombinedSqlString(dbConn, Operation.Insert, paramList);
            string parameters = GetCombinedSqlString(dbConn, Operation.InsertValues, paramList);

            string sSql = @"insert into {0}({1}) values({2})";
            sSql = string.Format(sSql, TableName, fields, parameters);

            bool bRet = dbConn.ExecuteNonQuery(sSql, bWithTrans, paramList);
            if (!bRet)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return (bRet);
        }

        /// <summary>
        /// Runs the same insert as Insert, but the SQL text adds a second statement selecting
        /// LASTAUTOINC(STATEMENT) from system.iota. The single scalar from ExecuteScalar is
        /// converted with Extensionz.ToInt32 and returned.
        /// </summary>
        public int InsertGetId(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowPathItem itmAppPath)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>()
                                                       {
                                                           { "APP_PATH_CODE", itmAppPath.App_Path_Code },
                                                           { "LEVEL1", itmAppPath.Level1},
                                                           { "LEVEL2", itmAppPath.Level2},
                                                           { "LEVEL3", itmAppPath.Level3},
                                                           { "LEVEL4", itmAppPath.Level4},
                                                           { "LEVEL5", itmAppPath.Level5},
                                                           { "LEVEL6", itmAppPath.Level6},
                                                           { "LEVEL7", itmAppPath.Level7},
                                                           { "LEVEL8", itmAppPath.Level8 },
                                                           {"LEVEL9",itmAppPath.Level9},
                                                            {"LEVEL10",itmAppPath.Level10},

                                                           { "STANDIN_LEVEL1", itmAppPath.StandIn_Level1},
                                                           { "STANDIN_LEVEL2", itmAppPath.StandIn_Level2},
                                                           { "STANDIN_LEVEL3", itmAppPath.StandIn_Level3},
                                                           { "STANDIN_LEVEL4", itmAppPath.StandIn_Level4},
                                                           { "STANDIN_LEVEL5", itmAppPath.StandIn_Level5},
                                                           { "STANDIN_LEVEL6", itmAppPath.StandIn_Level6},
                                                           { "STANDIN_LEVEL7", itmAppPath.StandIn_Level7},
                                                           { "STANDIN_LEVEL8", itmAppPath.StandIn_Level8 },
                                                           { "STANDIN_LEVEL9",itmAppPath.StandIn_Level9 },
                                                           {"STANDIN_LEVEL10",itmAppPath.StandIn_Level10},
                                                       };

            string fields = GetCombinedSqlString(dbConn, Operation.Insert, paramList);
            string parameters = GetCombinedSqlString(dbConn, Operation.InsertValues, paramList);

            // The insert and the select run as two statements in one command, and the scalar
            // returned comes from the select.
            string sSql = @"insert into {0}({1}) values({2});SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";
            sSql = string.Format(sSql, TableName, fields, parameters);

            // obj stays null unless ExecuteScalar fills it.
            object obj = null;
            bool bRet = dbConn.ExecuteScalar(sSql, bWithTrans, ref obj, paramList);
            if (!bRet)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            // The converted value is returned whether or not bRet was true. A caller can read
            // ErrMsg to recognize a failed run.
            return Extensionz.ToInt32(obj);
        }

        /// <summary>
        /// Updates the rows whose APP_PATH_CODE equals itmAppPath.App_Path_Code. bUpdateStandIn
        /// picks which ten columns are written: false sets LEVEL1 to LEVEL10, true sets
        /// STANDIN_LEVEL1 to STANDIN_LEVEL10, and the other group keeps its stored values. Returns
        /// true only when ExecuteNonQuery succeeds; otherwise it sets ErrMsg.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowPathItem itmAppPath, bool bUpdateStandIn)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();

            if (!bUpdateStandIn)
            {
                fields.Add("LEVEL1", itmAppPath.Level1);
                fields.Add("LEVEL2", itmAppPath.Level2);
                fields.Add("LEVEL3", itmAppPath.Level3);
                fields.Add("LEVEL4", itmAppPath.Level4);
                fields.Add("LEVEL5", itmAppPath.Level5);
                fields.Add("LEVEL6", itmAppPath.Level6);
                fields.Add("LEVEL7", itmAppPath.Level7);
                fields.Add("LEVEL8", itmAppPath.Level8);
                fields.Add("LEVEL9", itmAppPath.Level9);
                fields.Add("LEVEL10", itmAppPath.Level10);
            }
            else
            {
                fields.Add("STANDIN_LEVEL1", itmAppPath.StandIn_Level1);
                fields.Add("STANDIN_LEVEL2", itmAppPath.StandIn_Level2);
                fields.Add("STANDIN_LEVEL3", itmAppPath.StandIn_Level3);
                fields.Add("STANDIN_LEVEL4", itmAppPath.StandIn_Level4);
                fields.Add("STANDIN_LEVEL5", itmAppPath.StandIn_Level5);
                fields.Add("STANDIN_LEVEL6", itmAppPath.StandIn_Level6);
                fields.Add("STANDIN_LEVEL7", itmAppPath.StandIn_Level7);
                fields.Add("STANDIN_LEVEL8", itmAppPath.StandIn_Level8);
                fields.Add("STANDIN_LEVEL9", itmAppPath.StandIn_Level9);
                fields.Add("STANDIN_LEVEL10", itmAppPath.StandIn_Level10);
            }

            // The where dictionary holds only APP_PATH_CODE, so every row with that code is
            // updated. That key is none of the set keys, so merging the two dictionaries below has
            // no clashing names.
            Dictionary<string, object> queryParamList = new Dictionary<string, object>()
                                                            {
                                                                { "APP_PATH_CODE", itmAppPath.App_Path_Code },
                                                            };

            // sqlFields becomes the set assignments built from fields, and sqlWhere the condition
            // built from queryParamList.
            string sqlFields = GetCombinedSqlString(dbConn, Operation.Update, fields);
            string sqlWhere = GetCombinedSqlString(dbConn, Operation.UpdateWhere, queryParamList);

            string sSql = @"update {0} set {1} where {2}";
            sSql = string.Format(sSql, TableName, sqlFields, sqlWhere);

            // The merged dictionary supplies values for both the set placeholders and the where
            // placeholder in one parameter list.
            if (!dbConn.ExecuteNonQuery(sSql, bWithTrans, (Dictionary<string, object>)GetCombinedDictionary(fields, queryParamList), true, itmAppPath, "Update App Path"))
            {
                ErrMsg = dbConn.ErrMsg;
                return (false);
            }

            return (true);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Deletes by ID, by APP_PATH_CODE or by both, taken from itmAppPath. ID is used only when
        /// it is positive, and the code only when it is non-empty. Both conditions come from
        /// listParams, which also supplies their values to ExecuteNonQuery.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowPathItem itmAppPath)
        {
            var listParams = new Dictionary<string, object>();

            if (itmAppPath.Id > 0) listParams.Add("ID", itmAppPath.Id);
            if (!string.IsNullOrEmpty(itmAppPath.App_Path_Code)) listParams.Add("APP_PATH_CODE", itmAppPath.App_Path_Code);

            // The where text is built from the same dictionary that is later passed as parameters,
            // so each condition has a matching value.
            string sqlWhere = GetCombinedSqlString(dbConn, Operation.UpdateWhere, listParams);

            string sSql = @"delete from {0} where {1}";
            sSql = string.Format(sSql, TableName, sqlWhere);

            // Returns the execution result and sets ErrMsg when it is false.
            bool bRet = dbConn.ExecuteNonQuery(sSql, bWithTrans, listParams);
            if (!bRet)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return (bRet);
        }
        #endregion
        /// <summary>
        /// Asks the database whether any CLM_APP_PATH row has the trimmed code. Null or empty input
        /// returns false without running a query. A failed query also returns false but leaves
        /// ErrMsg set, which is the only way to tell it apart from "not found".
        /// </summary>
        public bool IsAppPathExists(ref DbConnect dbConn, string sAppPath)
        {
            // The query runs only for a non-empty code; every other path falls through to false.
            if (! string.IsNullOrEmpty(sAppPath))
            {
                var queryParamList = new Dictionary<string, object>
                                         {
                                             { "APP_PATH_CODE", sAppPath.Trim() },
                                         };
                // The select yields 1 or 0 rather than the raw count. For example, three matching
                // rows still give 1.
                string sSql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                                FROM CLM_APP_PATH
                                WHERE APP_PATH_CODE = " + dbConn.ParamSyntax + @"APP_PATH_CODE";

                int iCount = 0;
                // Runs outside a transaction (false) and reads the scalar straight into the int
                // iCount.
                if (!dbConn.ExecuteScalar(sSql, false, ref iCount, queryParamList))
                {
                    ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                // A result of 1 means at least one row matched.
                if (iCount > 0) return true;
            }

            return false;
        }

        /// <summary>
        /// Searches an already loaded DataTable for a row whose APP_PATH_CODE equals the trimmed
        /// sAppPath, without touching the database. Only the argument is trimmed, so a stored " A1
        /// " does not match "A1". The comparison is ordinal string equality, so case matters. A
        /// DBNull code reads as null and never matches. A null table or an empty code returns
        /// false. The table must have an APP_PATH_CODE column, or Field throws.
        /// </summary>
        public bool IsPathExists(DataTable dt, string sAppPath)
        {
            if (dt != null && ! string.IsNullOrEmpty(sAppPath))
            {
                var q = from dtPath in dt.AsEnumerable()
                         where dtPath.Field<string>("APP_PATH_CODE") == sAppPath.Trim()
                         select dtPath;

                // Any stops at the first matching row.
                return q.Any();
            }
            return false;
        }

        #region Nested type: Field

        /// <summary>
        /// Has the single member Default, which is what a new Parameter's Field holds.
        /// </summary>
        public enum Field
        {
            Default,
        }

        #endregion

        #region Nested type: Parameter

        /// <summary>
        /// Argument object for Open. Query is created with the Parameter, so callers can set
        /// filters on it without creating one first.
        /// </summary>
        public class Parameter
        {
            public Query Query = new Query();

            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        #endregion

        #region Nested type: Query

        /// <summary>
        /// Filters for Open. Id is used only when above zero, and each string only when non-empty.
        /// Each filled field becomes an equality test on the matching column; for example,
        /// StandInLevel3 maps to STANDIN_LEVEL3.
        /// </summary>
        public class Query
        {
            public int Id;
            public string AppPathCode;
            public string Level1;
            public string Level2;
            public string Level3;
            public string Level4;
            public string Level5;
            public string Level6;
            public string Level7;
            public string Level8;
            public string Level9;
            public string Level10;
            public string StandInLevel1;
            public string StandInLevel2;
            public string StandInLevel3;
            public string StandInLevel4;
            public string StandInLevel5;
            public string StandInLevel6;
            public string StandInLevel7;
            public string StandInLevel8;
            public string StandInLevel9;
            public string StandInLevel10;
        }

        #endregion
    }
}
