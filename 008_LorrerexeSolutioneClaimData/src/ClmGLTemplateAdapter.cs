/*
 * Reads and writes rows of the GL_TEMPLATE table through a shared DbConnect, and reads a field
 * list from RTABLE. Open turns the set members of a Query into an AND-joined parameterised where
 * clause and loads the result into a named table on the connection. Insert, Update and Delete
 * build their SQL from dictionaries of column names and values through the BaseAdapter string
 * helpers. Each method returns the connection's success flag and, on failure, copies dbConn.ErrMsg
 * into ErrMsg, so callers should read ErrMsg only after a false result.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmGLTemplateAdapter : BaseAdapter
    {
        /// <summary>
        /// Default is the only member, so a Parameter whose Field is never assigned already holds
        /// it.
        /// </summary>
        public enum Field
        {
            Default,
        }
        /// <summary>
        /// Filter values for Open: an Id or Ordering of zero or less, or a null or empty string,
        /// leaves that column out of the where clause.
        /// </summary>
        public class Query
        {
            public int Id;
            public string HeaderText;
            public string Table;
            public string Field;
            public int Ordering;
            public bool ShowDesc;
            public string Format;
        }
        /// <summary>
        /// Query is created along with the wrapper, so prmTemplate.Query is non-null unless a
        /// caller replaces it.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Database table named in every statement here; the sTableName arguments are passed to
        /// OpenTable separately and never appear in the SQL.
        /// </summary>
        private string TableName = "GL_TEMPLATE";

        /// <summary>
        /// Each condition appends " where " if it is the first and " and " otherwise, then a named
        /// parameter whose key matches its dictionary entry. For example, writing P for
        /// dbConn.ParamSyntax, Id 7 and Table "EMP" give " where ID=PID and TABLENAME=PTABLENAME".
        /// With no filters the select reads the whole table, still ordered by ORDERING then
        /// HEADER_TEXT.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmTemplate)
        {
            var objDict = new Dictionary<string, object>();
            var sWhere = string.Empty;

            //Id
            if (prmTemplate.Query.Id > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID=" + dbConn.ParamSyntax + "ID";
                objDict.Add("ID", prmTemplate.Query.Id);
            }

            //Header Text
            if (!string.IsNullOrEmpty(prmTemplate.Query.HeaderText))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "HEADER_TEXT=" + dbConn.ParamSyntax + "HEADER_TEXT";
                objDict.Add("HEADER_TEXT", prmTemplate.Query.HeaderText);
            }

            //Table
            if (!string.IsNullOrEmpty(prmTemplate.Query.Table))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "TABLENAME=" + dbConn.ParamSyntax + "TABLENAME";
                objDict.Add("TABLENAME", prmTemplate.Query.Table);
            }

            //Field
            if (!string.IsNullOrEmpty(prmTemplate.Query.Field))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "FIELD=" + dbConn.ParamSyntax + "FIELD";
                objDict.Add("FIELD", prmTemplate.Query.Field);
            }

            //Ordering
            if (prmTemplate.Query.Ordering > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ORDERING=" + dbConn.ParamSyntax + "ORDERING";
                objDict.Add("ORDERING", prmTemplate.Query.Ordering);
            }

            var sqlColumn = "*";
            var sqlOrder = " ORDER BY ORDERING,HEADER_TEXT";
            var sqlSelect = "select " + sqlColumn + " from {0} {1} {2}";
            sqlSelect = string.Format(sqlSelect, TableName, sWhere, sqlOrder);

            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, objDict);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }

        /// <summary>
        /// Columns holding empty strings or non-positive numbers are left out of the insert, so the
        /// table's defaults apply to them; SHOW_DESC is included whatever its value.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmGLTemplate itmGLTemplate)
        {
            var objDict = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(itmGLTemplate.HeaderText))
                objDict.Add("HEADER_TEXT", itmGLTemplate.HeaderText);
            if (!string.IsNullOrEmpty(itmGLTemplate.TableName))
                objDict.Add("TABLENAME", itmGLTemplate.TableName);
            if (!string.IsNullOrEmpty(itmGLTemplate.Field))
                objDict.Add("FIELD", itmGLTemplate.Field);
            if (itmGLTemplate.Ordering > 0)
                objDict.Add("ORDERING", itmGLTemplate.Ordering);
            objDict.Add("SHOW_DESC", itmGLTemplate.ShowDesc);
            if (!string.IsNullOrEmpty(itmGLTemplate.Format))
                objDict.Add("FORMAT", itmGLTemplate.Format);
            if (itmGLTemplate.Char_From_Index > 0)
                objDict.Add("CHAR_FROM_INDEX", itmGLTemplate.Char_From_Index);
            if (itmGLTemplate.Char_To_Index > 0)
                objDict.Add("CHAR_TO_INDEX", itmGLTemplate.Char_To_Index);

            // Both the column list and the placeholder list come from objDict, which is also
            // passed as the parameter values, so every placeholder has a matching value.
            var sField = GetCombinedSqlString(dbConn, Operation.COLUMN, objDict);
            var sParam = GetCombinedSqlString(dbConn, Operation.PARAM, objDict);

            var sqlInsert = "insert into {0}({1}) values({2})";
            sqlInsert = string.Format(sqlInsert, TableName, sField, sParam);
            // When both lists come back empty, a fixed insert of an empty HEADER_TEXT replaces the
            // statement that would otherwise have empty column and value lists.
            sqlInsert = (string.IsNullOrEmpty(sField) && string.IsNullOrEmpty(sParam)) ? "INSERT INTO GL_TEMPLATE(HEADER_TEXT) VALUES('');" : sqlInsert;

            var bRetVal = dbConn.ExecuteNonQuery(sqlInsert, bWithTrans, objDict);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }
        /// <summary>
        /// Unlike Insert, every column is written, empty strings and zeros included, and the row is
        /// picked by Id alone.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmGLTemplate itmGLTemplate)
        {
            var htbParam = new Dictionary<string, object>
                               {
                                   {"HEADER_TEXT", itmGLTemplate.HeaderText},
                                   {"TABLENAME", itmGLTemplate.TableName},
                                   {"FIELD", itmGLTemplate.Field},
                                   {"ORDERING", itmGLTemplate.Ordering},
                                   {"SHOW_DESC", itmGLTemplate.ShowDesc},
                                   {"FORMAT", itmGLTemplate.Format},
                                   {"CHAR_FROM_INDEX", itmGLTemplate.Char_From_Index},
                                   {"CHAR_TO_INDEX", itmGLTemplate.Char_To_Index},
                               };

            var htbWhere = new Dictionary<string, object>
                               {
                                   {"ID", itmGLTemplate.Id}
                               };

            var sUpdate = GetCombinedSqlString(dbConn, Operation.SET, htbParam);
            var sAnd = GetCombinedSqlString(dbConn, Operation.WHERE, htbWhere);

            var sqlUpdate = "update {0} set {1} where {2}";
            sqlUpdate = string.Format(sqlUpdate, TableName, sUpdate, sAnd);

            // The three-element array sent with the statement holds a flag, the item being saved
            // and a label.
            object[] aHis = { true, itmGLTemplate, "Update GL Template Setup" };
            // SET and WHERE values are merged into one dictionary for execution; their keys do not
            // clash because ID appears only in htbWhere.
            var bRetVal = dbConn.ExecuteNonQuery(sqlUpdate, bWithTrans, (Dictionary<string, object>)GetCombinedDictionary(htbParam, htbWhere), aHis);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// The where clause holds only ID, added only for a positive Id; the item sent with the
        /// label is a new empty ClmGLTemplate rather than the one passed in.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmGLTemplate itmGLTemplate)
        {
            var htbParam = new Dictionary<string, object>();

            if (itmGLTemplate.Id > 0)
                htbParam.Add("ID", itmGLTemplate.Id);

            var sAnd = GetCombinedSqlString(dbConn, Operation.WHERE, htbParam);
            var sqlDelete = "delete from {0} where {1}";
            sqlDelete = string.Format(sqlDelete, TableName, sAnd);

            var itmTmp = new ClmGLTemplate();
            object[] aHis = { true, itmTmp, "Delete GL Template Setup" };
            var bRetVal = dbConn.ExecuteNonQuery(sqlDelete, bWithTrans, htbParam, aHis);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads HEADING, DATABASE1, FIELD and TYPE1 from RTABLE for the EMPLOYEE and MEDICAL
        /// sources, ordered by FIELD, with no parameters.
        /// </summary>
        public bool GetRTable(ref DbConnect dbConn, bool bWithTrans, string sTableName)
        {
            var bRetVal = dbConn.OpenTable("SELECT HEADING,DATABASE1,FIELD,TYPE1 \r\n                            FROM RTABLE \r\n                            WHERE DATABASE1 IN ('EMPLOYEE','MEDICAL') \r\n                            ORDER BY FIELD ", sTableName);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }
    }
}
