/*
 * Manages rows of CLM_TRAVEL_EXP_SETTING, which pair an expense code and a category with field
 * settings such as name, type, ordering and required flag. Both Open overloads turn the set
 * members of a Query into an AND-joined parameterised where clause and sort by ORDERING; the
 * overload taking the result name first also joins CODE rows of category SUB to return each code's
 * description as Name. Insert and InsertNew add rows from one or two columns, Update rewrites the
 * row picked by Id, and Delete removes rows matching whichever keys are set. Each method returns
 * the DbConnect result and copies dbConn.ErrMsg into ErrMsg on failure.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmTravelExpSettingAdapter : BaseAdapter
    {
        /// <summary>
        /// Filters for both Open overloads: a zero Id, null or empty strings and a null PreDefined
        /// are skipped. InCategory is a comma-separated list matched with IN and can be combined
        /// with Category, both conditions then applying.
        /// </summary>
        public class Query
        {
            public int Id;
            public string ExpensesCode;
            public string Category;
            public string InCategory;
            public string FieldName;
            public bool? PreDefined;
        }
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        /// <summary>
        /// Table named in every statement; in the joined Open overload it carries the alias trv.
        /// </summary>
        private const string TableName = "CLM_TRAVEL_EXP_SETTING";
        /// <summary>
        /// The joined overload; only the order of sNewTableName and prmTravel tells it apart from
        /// the other Open. The join is an inner join, so a setting whose EXPENSES_CODE has no CODE
        /// row of category SUB is not returned.
        /// </summary>
        public bool Open(ref DbConnect dbConn, string sNewTableName, Parameter prmTravel)
        {
            var htbParam = new Dictionary<string, object>();
            var sWhere = string.Empty;

            //Id
            if (prmTravel.Query.Id > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID=" + dbConn.ParamSyntax + "ID ";
                htbParam.Add("ID", prmTravel.Query.Id);
            }

            //Expenses
            if (!string.IsNullOrEmpty(prmTravel.Query.ExpensesCode))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "EXPENSES_CODE=" + dbConn.ParamSyntax + "EXPENSES_CODE ";
                htbParam.Add("EXPENSES_CODE", prmTravel.Query.ExpensesCode);
            }

            //Code Category
            if (!string.IsNullOrEmpty(prmTravel.Query.Category))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "trv.CATEGORY=" + dbConn.ParamSyntax + "CATEGORY ";
                htbParam.Add("CATEGORY", prmTravel.Query.Category);
            }

            //Multiple Code Category
            if (!string.IsNullOrEmpty(prmTravel.Query.InCategory))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                // Each piece gets its own numbered parameter: "MED,TRV" adds IN_CATEGORY0 = "MED"
                // and IN_CATEGORY1 = "TRV" and, writing P for dbConn.ParamSyntax, the clause
                // trv.CATEGORY IN(PIN_CATEGORY0,PIN_CATEGORY1). Split does not trim, so "MED, TRV"
                // passes " TRV" with its leading space, and "MED," adds an empty second value.
                var aCategory = prmTravel.Query.InCategory.Split(',');
                var aParamName = new string[aCategory.Length];
                for (var iIndex = 0; iIndex < aCategory.Length; iIndex++)
                {
                    aParamName[iIndex] = dbConn.ParamSyntax + "IN_CATEGORY" + iIndex;
                    htbParam.Add("IN_CATEGORY" + iIndex, aCategory[iIndex]);
                }
                sWhere += "trv.CATEGORY IN" + "(" + string.Join(",", aParamName) + ")";
            }

            //Pre Defined
            if (prmTravel.Query.PreDefined != null)
            {
                // PreDefined is three-state: null skips the filter, while true and false each
                // restrict the rows to that value.
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "trv.PREDEFINED=" + dbConn.ParamSyntax + "PREDEFINED ";
                htbParam.Add("PREDEFINED", prmTravel.Query.PreDefined);
            }

            //Field Name
            if (!string.IsNullOrEmpty(prmTravel.Query.FieldName))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "trv.FIELDNAME=" + dbConn.ParamSyntax + "FIELDNAME ";
                htbParam.Add("FIELDNAME", prmTravel.Query.FieldName);
            }

            // DESC is bracketed because it is an SQL keyword; the code description comes back in a
            // column named Name.
            var sqlSelect = "select trv.*,sCode.[DESC] AS Name \r\n                           from {0} trv inner join code sCode on (sCode.code = trv.EXPENSES_CODE and sCode.category='SUB') \r\n                           {1} {2}";
            sqlSelect = string.Format(sqlSelect, TableName, sWhere, " ORDER BY ORDERING");
            var bRetVal = dbConn.OpenTable(sqlSelect, sNewTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }
        /// <summary>
        /// Same filters as the joined overload, but against the table alone, with unqualified
        /// column names and no Name column.
        /// </summary>
        public bool Open(ref DbConnect dbConn, Parameter prmTravel, string sTableName)
        {
            var htbParam = new Dictionary<string, object>();
            var sWhere = string.Empty;

            //Id
            if (prmTravel.Query.Id > 0)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "ID=" + dbConn.ParamSyntax + "ID ";
                htbParam.Add("ID", prmTravel.Query.Id);
            }
            //Expenses
            if (!string.IsNullOrEmpty(prmTravel.Query.ExpensesCode))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "EXPENSES_CODE=" + dbConn.ParamSyntax + "EXPENSES_CODE ";
                htbParam.Add("EXPENSES_CODE", prmTravel.Query.ExpensesCode);
            }

            //Code Category
            if (!string.IsNullOrEmpty(prmTravel.Query.Category))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "CATEGORY=" + dbConn.ParamSyntax + "CATEGORY ";
                htbParam.Add("CATEGORY", prmTravel.Query.Category);
            }

            //Multiple Code Category
            if (!string.IsNullOrEmpty(prmTravel.Query.InCategory))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                var aCategory = prmTravel.Query.InCategory.Split(',');
                var aParamName = new string[aCategory.Length];
                for (var iIndex = 0; iIndex < aCategory.Length; iIndex++)
                {
                    aParamName[iIndex] = dbConn.ParamSyntax + "IN_CATEGORY" + iIndex;
                    htbParam.Add("IN_CATEGORY" + iIndex, aCategory[iIndex]);
                }
                // Same numbered IN_CATEGORY parameters as the joined overload, with the column
                // left unqualified.
                sWhere += "CATEGORY IN" + "(" + string.Join(",", aParamName) + ")";
            }

            //Pre Defined
            if (prmTravel.Query.PreDefined != null)
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "PREDEFINED=" + dbConn.ParamSyntax + "PREDEFINED ";
                htbParam.Add("PREDEFINED", prmTravel.Query.PreDefined);
            }

            //Field Name
            if (!string.IsNullOrEmpty(prmTravel.Query.FieldName))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "FIELDNAME=" + dbConn.ParamSyntax + "FIELDNAME ";
                htbParam.Add("FIELDNAME", prmTravel.Query.FieldName);
            }

            var sqlSelect = "select *\r\n                           from {0} {1} {2}";
            sqlSelect = string.Format(sqlSelect, TableName, sWhere, " ORDER BY ORDERING");
            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }
        /// <summary>
        /// Each of Id, ExpensesCode and Category that is set becomes an AND condition, so with Id
        /// zero one call removes every row for that code and category pair. The statement always
        /// runs with false for the transaction flag, and the item sent with the label is a new
        /// empty one.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, ClmTravelExpSettingItem itmTravelExp)
        {
            var htbParam = new Dictionary<string, object>();

            if (itmTravelExp.Id > 0)
                htbParam.Add("ID", itmTravelExp.Id);
            if (!string.IsNullOrEmpty(itmTravelExp.ExpensesCode))
                htbParam.Add("EXPENSES_CODE", itmTravelExp.ExpensesCode);
            if (!string.IsNullOrEmpty(itmTravelExp.Category))
                htbParam.Add("CATEGORY", itmTravelExp.Category);

            var sAnd = GetCombinedSqlString(dbConn, BaseAdapter.Operation.WHERE, htbParam);
            var sqlDelete = "delete from {0} where {1}";
            sqlDelete = string.Format(sqlDelete, TableName, sAnd);

            var clmTravelExpSettingItem = new ClmTravelExpSettingItem();

            object[] aHis = { true, clmTravelExpSettingItem, "Delete Travel Setting" };
            var bRetVal = dbConn.ExecuteNonQuery(sqlDelete, false, htbParam, aHis);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only EXPENSES_CODE and CATEGORY are written, even when null; every other column takes
        /// the table's default.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmTravelExpSettingItem itmTravelExp)
        {
            /* Keys used to combine strings fields and parameter values of insert function */
            var htbParam = new Dictionary<string, object>
                               {
                                   {"EXPENSES_CODE", itmTravelExp.ExpensesCode},
                                   {"CATEGORY", itmTravelExp.Category}
                               };

            var sField = GetCombinedSqlString(dbConn, Operation.COLUMN, htbParam);
            var sParam = GetCombinedSqlString(dbConn, Operation.PARAM, htbParam);

            var sqlInsert = "insert into {0}({1}) values({2})";
            sqlInsert = string.Format(sqlInsert, TableName, sField, sParam);

            var bRetVal = dbConn.ExecuteNonQuery(sqlInsert, bWithTrans, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }
        /// <summary>
        /// Adds a row that carries only a category, with no expense code, leaving every other
        /// column to the table's defaults.
        /// </summary>
        public bool InsertNew(ref DbConnect dbConn, bool bWithTrans, string sCategory)
        {
            /* Keys used to combine strings fields and parameter values of insert function */
            var htbParam = new Dictionary<string, object>
                               {
                                   {"CATEGORY", sCategory}
                               };

            var sField = GetCombinedSqlString(dbConn, Operation.COLUMN, htbParam);
            var sParam = GetCombinedSqlString(dbConn, Operation.PARAM, htbParam);

            var sqlInsert = "insert into {0}({1}) values({2})";
            sqlInsert = string.Format(sqlInsert, TableName, sField, sParam);

            var bRetVal = dbConn.ExecuteNonQuery(sqlInsert, bWithTrans, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRetVal;
        }

        /// <summary>
        /// EXPENSES_CODE and CATEGORY are always written, even when null. The optional text columns
        /// and ORDERING are written only when non-empty or positive, so an empty value keeps what
        /// the row already holds instead of clearing it.
        /// </summary>
        public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmTravelExpSettingItem itmTravelExp)
        {
            var htbParam = new Dictionary<string, object>
                               {
                                   {"EXPENSES_CODE", itmTravelExp.ExpensesCode},
                                   {"CATEGORY", itmTravelExp.Category}
                               };

            if (!string.IsNullOrEmpty(itmTravelExp.FieldName))
            {
                htbParam.Add("FIELDNAME", itmTravelExp.FieldName);
            }

            if (!string.IsNullOrEmpty(itmTravelExp.ColumnText))
            {
                htbParam.Add("COLUMN_TEXT", itmTravelExp.ColumnText);
            }

            if (!string.IsNullOrEmpty(itmTravelExp.FieldType))
            {
                htbParam.Add("FIELDTYPE", itmTravelExp.FieldType);
            }

            if (itmTravelExp.Ordering > 0)
            {
                htbParam.Add("ORDERING", itmTravelExp.Ordering);
            }

            if (!string.IsNullOrEmpty(itmTravelExp.CodeCategory))
            {
                htbParam.Add("CODE_CATEGORY", itmTravelExp.CodeCategory);
            }

            // REQUIRED is added in both branches, so it is always set to the item's value.
            if (itmTravelExp.RequiredField)
            {
                htbParam.Add("REQUIRED", itmTravelExp.RequiredField);
            }
            else
            {
                htbParam.Add("REQUIRED", itmTravelExp.RequiredField);
            }

            if (!string.IsNullOrEmpty(itmTravelExp.Group))
            {
                // The item's Group property is stored in the GROUP_NAME column.
                htbParam.Add("GROUP_NAME", itmTravelExp.Group);
            }
            // PREDEFINED is likewise added in both branches and so always overwritten.
            if (itmTravelExp.PreDefined)
            {
                htbParam.Add("PREDEFINED", itmTravelExp.PreDefined);
            }
            else
            {
                htbParam.Add("PREDEFINED", itmTravelExp.PreDefined);
            }

            var htbWhere = new Dictionary<string, object>
                               {
                                   {"ID", itmTravelExp.Id}
                               };

            var sUpdate = GetCombinedSqlString(dbConn, Operation.SET, htbParam);
            var sAnd = GetCombinedSqlString(dbConn, Operation.WHERE, htbWhere);

            var sqlUpdate = "update {0} set {1} where {2}";
            sqlUpdate = string.Format(sqlUpdate, TableName, sUpdate, sAnd);

            object[] aHis = { true, itmTravelExp, "Update Travel Setting" };
            // ID appears only in htbWhere, so merging it with the SET values gives no duplicate
            // keys.
            var bRetVal = dbConn.ExecuteNonQuery(sqlUpdate, bWithTrans, (Dictionary<string, object>)GetCombinedDictionary(htbParam, htbWhere), aHis);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
