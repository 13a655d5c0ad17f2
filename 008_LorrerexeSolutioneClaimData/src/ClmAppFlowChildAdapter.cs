/*
 * Reads and writes rows of CLM_APP_FLOW_CHILD, where each row ties a master flow id and a
 * LIMIT_FROM/LIMIT_TO band to an APP_PATH_CODE and a START_POINT. Each method builds SQL text with
 * named placeholders. Each placeholder is the connection's ParamSyntax plus a key, and the method
 * fills a dictionary with the matching values and passes both to the given DbConnect. When a call
 * fails, the connection's ErrMsg is copied into the inherited ErrMsg before the flag is returned,
 * so callers read the message from the adapter. Open loads rows into a named table held by the
 * connection; the other methods insert, update or delete.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmAppFlowChildAdapter : Lorrerex.eSolution.Adapter.BaseAdapter
    {
        #region DB operation ------------------------------------------------------------

        /// <summary>
        /// Most statements here use this constant, but the batch Insert writes the table name
        /// literally, so renaming the table means changing both places.
        /// </summary>
        private const string TableName = "CLM_APP_FLOW_CHILD";

        #region Query string -----------------------------------------

        /// <summary>
        /// Filter values for Open. A field left at 0, or a null or empty string, adds no condition,
        /// so a stored value of 0 cannot be searched for through this class.
        /// </summary>
        public class Query
        {
            public int Id;
            public int MasterId;
            public double LimitFrom;
            public double LimitTo;
            public string AppPathCode;
            public int StartPoint;
        }

        #endregion

        #region Parameter -----------------------------------------

        /// <summary>
        /// Carries the filters for Open. Query is created up front so callers can set its fields
        /// directly, and Open reads only Query.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        #endregion

        #region Field string -----------------------------------------

        public enum Field
        {
            Default,
        }
        #endregion

        #region Method -----------------------------------------

        #region Open data

        /// <summary>
        /// Builds the WHERE clause one field at a time: the first condition gets " where " and each
        /// later one " and ". With MasterId 5 and AppPathCode "A" set, the text becomes " where
        /// MASTER_ID=…MASTER_ID and APP_PATH_CODE=…APP_PATH_CODE" and the dictionary holds those
        /// two keys. With nothing set, every row is loaded into the table named by sTableName.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmAppFlowChild)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            string strWhere = string.Empty;

            #region Where clause -----------------------------------------

            if (prmAppFlowChild.Query.Id > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "ID=" + dbConn.ParamSyntax + "ID";
                dicParam.Add("ID", prmAppFlowChild.Query.Id);
            }

            if (prmAppFlowChild.Query.MasterId > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "MASTER_ID=" + dbConn.ParamSyntax + "MASTER_ID";
                dicParam.Add("MASTER_ID", prmAppFlowChild.Query.MasterId);
            }

            // Limits are matched by equality, not as a range, and a LimitFrom of 0 or below adds
            // no filter.
            if (prmAppFlowChild.Query.LimitFrom > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "LIMIT_FROM=" + dbConn.ParamSyntax + "LIMIT_FROM";
                dicParam.Add("LIMIT_FROM", prmAppFlowChild.Query.LimitFrom);
            }

            if (!string.IsNullOrEmpty(prmAppFlowChild.Query.AppPathCode))
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "APP_PATH_CODE=" + dbConn.ParamSyntax + "APP_PATH_CODE";
                dicParam.Add("APP_PATH_CODE", prmAppFlowChild.Query.AppPathCode);
            }

            if (prmAppFlowChild.Query.LimitTo > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "LIMIT_TO=" + dbConn.ParamSyntax + "LIMIT_TO";
                dicParam.Add("LIMIT_TO", prmAppFlowChild.Query.LimitTo);
            }

            if (prmAppFlowChild.Query.StartPoint > 0)
            {
                strWhere += (strWhere.Length > 0 ? " and " : " where ");
                strWhere += "START_POINT=" + dbConn.ParamSyntax + "START_POINT";
                dicParam.Add("START_POINT", prmAppFlowChild.Query.StartPoint);
            }
            #endregion

            // Only the table name and the WHERE text are filled in; the third slot stays empty.
            string strSql = "select * from {0} {1} {2}";

            strSql = string.Format(strSql, TableName, strWhere, "");

            var br = dbConn.OpenTable(strSql,sTableName,dicParam);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }
        #endregion

        #region Insert record

        /// <summary>
        /// The column list, the placeholders and the parameter values all come from the same
        /// dictionary, so adding a column takes one new entry here. bWithTrans is passed through to
        /// the connection.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppFlowChildItem itmAppFlowChild)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"MASTER_ID", itmAppFlowChild.MasterId},
                {"LIMIT_FROM", itmAppFlowChild.Limit_From},
                {"LIMIT_TO", itmAppFlowChild.Limit_To},
                {"APP_PATH_CODE", itmAppFlowChild.App_Path_Code},
                {"START_POINT", itmAppFlowChild.Start_Point}
            };

            string strField = GetCombinedSqlString(dbConn, Operation.Fields, clmDictionary);
            string strValue = GetCombinedSqlString(dbConn, Operation.Values, clmDictionary);

            string strSql = "insert into {0}({1}) values({2})";
            strSql = string.Format(strSql, TableName, strField, strValue);
            bool br = dbConn.ExecuteNonQuery(strSql, bWithTrans, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Builds one command holding an INSERT per item, separated by semicolons, and runs it
        /// through a single ExecuteNonQuery call, which returns one result for the whole list.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, List<ClmAppFlowChildItem> lstChildFlow)
        {
            string sCommandCombined = string.Empty;
            var dicParam = new Dictionary<string, object>();
            for (int i = 0; i < lstChildFlow.Count; i++)
            {
                // Each key gets the item's index as a suffix so names stay unique in the shared
                // dictionary. Items 0 and 1 give MASTER_ID0 and MASTER_ID1, and each is used only
                // in its own VALUES list.
                dicParam.Add("MASTER_ID" + i, lstChildFlow[i].MasterId);
                dicParam.Add("LIMIT_FROM" + i, lstChildFlow[i].Limit_From);
                dicParam.Add("LIMIT_TO" + i, lstChildFlow[i].Limit_To);
                dicParam.Add("APP_PATH_CODE" + i, lstChildFlow[i].App_Path_Code);
                dicParam.Add("START_POINT" + i, lstChildFlow[i].Start_Point);

                string sCommand = "INSERT INTO CLM_APP_FLOW_CHILD(MASTER_ID,LIMIT_FROM,LIMIT_TO,APP_PATH_CODE,START_POINT)\r\n" +
                                   "                                   VALUES(" + dbConn.ParamSyntax + "MASTER_ID" + i + "," + dbConn.ParamSyntax + "LIMIT_FROM" + i + "," + dbConn.ParamSyntax +
                                   "LIMIT_TO" + i + "," + dbConn.ParamSyntax + "APP_PATH_CODE" + i + "," + dbConn.ParamSyntax + "START_POINT" + i + ");";
                sCommandCombined = sCommandCombined + sCommand;
            }
            
            bool br = dbConn.ExecuteNonQuery(sCommandCombined, bWithTrans, dicParam);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Appends a SELECT of the last auto-increment value to the INSERT and runs both through
        /// ExecuteScalar. The scalar that comes back is converted to int and returned as the new
        /// row's id. The transaction flag is fixed at false here.
        /// </summary>
        public int InsertGetId(ref DbConnect dbConn, ClmAppFlowChildItem itmAppFlowChild)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"MASTER_ID", itmAppFlowChild.MasterId},
                {"LIMIT_FROM", itmAppFlowChild.Limit_From},
                {"LIMIT_TO", itmAppFlowChild.Limit_To},
                {"APP_PATH_CODE", itmAppFlowChild.App_Path_Code},
                {"START_POINT", itmAppFlowChild.Start_Point}
            };

            string strField = GetCombinedSqlString(dbConn, Operation.Fields, clmDictionary);
            string strValue = GetCombinedSqlString(dbConn, Operation.Values, clmDictionary);

            string strSql = "insert into {0}({1}) values({2});SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";
            strSql = string.Format(strSql, TableName, strField, strValue);
            object objNewPK = null;
            bool br = dbConn.ExecuteScalar(strSql, false, out objNewPK, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return objNewPK.ToInt32();
        }

        #endregion

        #region Update record

        /// <summary>
        /// Overwrites all five data columns of the row whose ID equals the item's Id. The SET and
        /// WHERE dictionaries are merged into one parameter set, which works because their keys do
        /// not overlap.
        /// </summary>
        public bool Update(ref DbConnect dbConn, ClmAppFlowChildItem itmAppFlowChild)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"MASTER_ID", itmAppFlowChild.MasterId},
                {"LIMIT_FROM", itmAppFlowChild.Limit_From},
                {"LIMIT_TO", itmAppFlowChild.Limit_To},
                {"APP_PATH_CODE", itmAppFlowChild.App_Path_Code},
                {"START_POINT", itmAppFlowChild.Start_Point}
            };

            var dtWhere = new Dictionary<string, object>
            {
                {"ID", itmAppFlowChild.Id}
            };

            string strSet = GetCombinedSqlString(dbConn, Operation.Update, clmDictionary);
            string strWhere = GetCombinedSqlString(dbConn, Operation.Where, dtWhere);

            string strSql = "update {0} set {1} where {2}";
            strSql = string.Format(strSql,TableName, strSet, strWhere);
            bool br = dbConn.ExecuteNonQuery(strSql, false, GetCombinedDictionary(clmDictionary, dtWhere));
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }

        /// <summary>
        /// Changes only APP_PATH_CODE, on every row that shares the item's MASTER_ID, LIMIT_FROM
        /// and LIMIT_TO, so the item's Id plays no part. This ExecuteNonQuery overload also
        /// receives an object array holding true, the item and a text label.
        /// </summary>
        public bool UpdateAppPath(ref DbConnect dbConn, ClmAppFlowChildItem itmAppFlowChild)
        {
            var clmDictionary = new Dictionary<string, object>
            {
                {"APP_PATH_CODE", itmAppFlowChild.App_Path_Code}
            };

            var dtWhere = new Dictionary<string, object>
            {
                {"MASTER_ID", itmAppFlowChild.MasterId},
                {"LIMIT_FROM", itmAppFlowChild.Limit_From},
                {"LIMIT_TO", itmAppFlowChild.Limit_To}
            };

            string strSet = GetCombinedSqlString(dbConn, Operation.Update, clmDictionary);
            string strWhere = GetCombinedSqlString(dbConn, Operation.Where, dtWhere);

            string strSql = "update {0} set {1} where {2}";
            strSql = string.Format(strSql, TableName, strSet, strWhere);
            object[] arrParams = new object[]
            {true,itmAppFlowChild,"Update Emp App Path"};

            if (!dbConn.ExecuteNonQuery(strSql, false, GetCombinedDictionary(clmDictionary, dtWhere),arrParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region Delete record

        /// <summary>
        /// Only a positive Id is added as a condition; no other field of the item takes part in the
        /// match.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, ClmAppFlowChildItem itmAppFlowChild)
        {
            var clmDictionary = new Dictionary<string, object>();
            if (itmAppFlowChild.Id > 0) clmDictionary.Add("ID", itmAppFlowChild.Id);

            string strWhere = GetCombinedSqlString(dbConn, Operation.Where, clmDictionary);

            string strSql = "delete from {0} where {1}";
            strSql = string.Format(strSql, TableName, strWhere);
            bool br = dbConn.ExecuteNonQuery(strSql, false, clmDictionary);
            if (!br)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return br;
        }
        #endregion
        #endregion
        #endregion

    }
}
