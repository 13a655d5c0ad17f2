/*
 * Builds and runs queries against the CODE table. Open turns the filters, column choice, grouping
 * and order held in a Parameter object into one select statement. Each filter value goes into a
 * dictionary under the same name that appears after the parameter prefix in the SQL text. Insert,
 * Update and Delete each build a column-to-value dictionary and pass it to the inherited DoInsert,
 * DoUpdate or DoDelete. In every method, a failed result (a null table or a non-positive count)
 * leads to an assignment to the inherited ErrMsg before the result is returned.
 */
#region
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil.DbHelpers;
using Lorrerex.Engine.Shared.Class;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
#endregion

namespace Lorrerex.Engine.Shared.Adapter
{
    /// <summary>
    /// Provides functions to retrieves table code records from the database.
    /// </summary>
    public sealed class CodeAdapter : BaseAdapter
    {
        /// <summary>
        /// Constructor to initialise the table code adapter instance.
        /// </summary>
        /// <param name="dbPointer">Database information.</param>
        public CodeAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        /// <summary>
        /// Filter values read by Open. Open adds a condition for a string member only when it is
        /// non-empty, and for Id only when it is non-zero, so a Query left at its defaults produces
        /// no where clause and returns every row.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// code id
            /// </summary>
            public int Id;
            /// <summary>
            /// code id not equal to.
            /// </summary>
            public int nId;
            /// <summary>
            /// Retrieve code for code only
            /// </summary>
            public string Code = string.Empty;
            /// <summary>
            /// Retrieve code for a group of codes only
            /// </summary>
            public string inCode = string.Empty;
            /// <summary>
            /// Retrieve code for code from..to..
            /// </summary>
            public string CodeTo = string.Empty;
            /// <summary>
            /// Retrieve code for description (i.e. DESC) only
            /// </summary>
            public string Desc = string.Empty;
            /// <summary>
            /// Retrieve code for category only
            /// </summary>
            public string Category = string.Empty;
            /// <summary>
            /// Retrieve code for mapcode only
            /// </summary>
            public string MapCode = string.Empty;
            /// <summary>
            /// Retrieve code for mcode only
            /// </summary>
            public string MCode = string.Empty;

            /// <summary>
            /// Exact match on CATEGORY_CODE. When this is set, inCategory is ignored because the
            /// two sit in one if/else chain.
            /// </summary>
            public string CategoryCode = string.Empty;
            /// <summary>
            /// Matches a row when any one of SUP1 to SUP6 equals this value.
            /// </summary>
            public string SupNo = string.Empty;

            public string SupSetup = string.Empty;
            /// <summary>
            /// The text "NULL", in any letter case, selects rows whose COMPANY_CODE is empty or
            /// null. Any other value is an exact match. LeaveScheme below follows the same rule
            /// against LEAVE_SCHEME.
            /// </summary>
            public string CompanyCode = string.Empty;
            public string LeaveScheme = string.Empty;
            /// <summary>
            /// Case-insensitive substring match on CODE. For example, "ab" is sent as the parameter
            /// "%AB%" and compared with upper(CODE). lkDescriptionlk does the same against [DESC].
            /// </summary>
            public string lkCodelk = string.Empty;
            public string lkDescriptionlk = string.Empty;

            /// <summary>
            /// Comma-separated list matched with "in". For example, "A,B" becomes C.CATEGORY in
            /// (INCATEGORY0,INCATEGORY1), each name carrying the parameter prefix. Values are not
            /// trimmed, so "A, B" looks for " B".
            /// </summary>
            public string inCategory = string.Empty;
        }

        /// <summary>
        /// Chooses the select list. Default keeps the fixed CODE column list, and ALL uses C.*.
        /// Count selects count(C.ID) and also drops the order by clause. ApprFlow keeps the default
        /// columns and adds employee columns from a join.
        /// </summary>
        public enum Field
        {
            Default, Count, Code, Description, Code_Desc, ApprFlow
            , ALL

            , Code_Desc_Category, LeaveCode, CertAppr
            , MapCodeList
            , MapFieldList
        }

        /// <summary>
        /// Code is the first member, so an OrderBy that is never set sorts by C.CODE.
        /// </summary>
        public enum OrderBy
        {
            Code, Desc, MapCode, MapField
        }

        /// <summary>
        /// Only MapCode and MapField add a group by clause. Under SQL grouping rules, the chosen
        /// Field and OrderBy must then name only the grouped column. MapCodeList with
        /// OrderBy.MapCode is one such combination. Open does not check this.
        /// </summary>
        public enum GroupBy
        {
            Default, MapCode, MapField
        }

        /// <summary>
        /// Holds everything one Open call needs. Query is created with the object, so callers can
        /// set its members directly. The enums start at their first members: Field.Default,
        /// GroupBy.Default and OrderBy.Code.
        /// </summary>
        public class Parameter
        {
            public CodeAdapter.Field Field;
            public CodeAdapter.GroupBy GroupBy;
            public CodeAdapter.OrderBy OrderBy;
            public CodeAdapter.Query Query = new CodeAdapter.Query();
        }

        /// <summary>
        /// Adds one parameter per comma separated value and returns the list of parameter names.
        /// </summary>
        /// <param name="sPrefix">Prefix of the parameter names.</param>
        /// <param name="sValues">Comma separated values.</param>
        /// <param name="objParameters">Parameters of the query.</param>
        /// <returns>Comma separated parameter names.</returns>
        private string AddInParameters(string sPrefix, string sValues, Dictionary<string, object> objParameters)
        {
            // Splits on commas only. "X,,Y" yields three values, the middle one empty, and each
            // becomes its own parameter. An empty input is never passed here because both callers
            // check IsNullOrEmpty first.
            string[] arrValues = sValues.Split(',');
            StringBuilder sbNames = new StringBuilder();
            for (int iIndex = 0; iIndex < arrValues.Length; iIndex++)
            {
                // Names are the prefix plus the index, such as INCODE0 and INCODE1. Each caller
                // uses its own prefix, because Dictionary.Add throws when a key already exists in
                // the shared dictionary.
                string sName = sPrefix + iIndex;
                objParameters.Add(sName, arrValues[iIndex]);
                if (iIndex > 0)
                {
                    sbNames.Append(",");
                }
                // The prefix is added only in the SQL text. The dictionary keys stay bare,
                // matching how Open stores every other parameter.
                sbNames.Append(DbConnToken.ParamSyntax + sName);
            }
            return sbNames.ToString();
        }

        /// <summary>
        /// Retrieve the table code records based on conditions set in Query.
        /// </summary>
        /// <param name="sTableName">Table name assigned to the DataTable.</param>
        /// <param name="prmCode">Parameter.</param>
        /// <returns>Data table.</returns>
        public DataTable Open(string sTableName, Parameter prmCode)
        {
            // Keys here must match the names written after ParamSyntax in sCondition. Each filter
            // adds its own distinct keys.
            Dictionary<string, object> objParameters = new Dictionary<string, object>();
            string sCondition = string.Empty;

            // Category is always the first condition, so it starts the clause with " where ". Only
            // the column is trimmed, so a padded Category value will not match.
            if (!string.IsNullOrEmpty(prmCode.Query.Category))
            {
                objParameters.Add("CATEGORY", prmCode.Query.Category);
                sCondition = " where LTrim(RTrim((C.CATEGORY))) =" + DbConnToken.ParamSyntax + "CATEGORY ";
            }
            if (prmCode.Query.Id != 0)
            {
                objParameters.Add("ID", prmCode.Query.Id);
                // Every later filter uses this joiner: " where " when the clause is still empty,
                // otherwise " and ".
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.ID=" + DbConnToken.ParamSyntax + "ID ";
            }
            // Code together with CodeTo gives an inclusive range. Code alone is an exact match.
            // inCode applies only when Code is empty. CodeTo without Code is ignored.
            if (!string.IsNullOrEmpty(prmCode.Query.Code) && !string.IsNullOrEmpty(prmCode.Query.CodeTo))
            {
                objParameters.Add("CODE", prmCode.Query.Code);
                objParameters.Add("CODETO", prmCode.Query.CodeTo);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.CODE>=" + DbConnToken.ParamSyntax + "CODE  and C.CODE<=" + DbConnToken.ParamSyntax + "CODETO";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.Code))
            {
                objParameters.Add("CODE", prmCode.Query.Code);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.CODE=" + DbConnToken.ParamSyntax + "CODE ";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.inCode)) // added to perform 'code in ...'
            {
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.CODE in (" + AddInParameters("INCODE", prmCode.Query.inCode, objParameters) + ")";
            }

            if (!string.IsNullOrEmpty(prmCode.Query.MapCode))
            {
                objParameters.Add("MAPCODE", prmCode.Query.MapCode);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.MAPCODE=" + DbConnToken.ParamSyntax + "MAPCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.MCode))
            {
                objParameters.Add("MCODE", prmCode.Query.MCode);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.MCODE=" + DbConnToken.ParamSyntax + "MCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.Desc))
            {
                objParameters.Add("DESC", prmCode.Query.Desc);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.[DESC]=" + DbConnToken.ParamSyntax + "DESC";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.CategoryCode))
            {
                objParameters.Add("CATEGORY_CODE", prmCode.Query.CategoryCode);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.CATEGORY_CODE=" + DbConnToken.ParamSyntax + "CATEGORY_CODE";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.inCategory))
            {
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " C.CATEGORY in (" + AddInParameters("INCATEGORY", prmCode.Query.inCategory, objParameters) + ")";
            }

            // The same value is added under six names, one per SUP column, so that each
            // placeholder in the or-group has its own parameter.
            if (!string.IsNullOrEmpty(prmCode.Query.SupNo))
            {
                objParameters.Add("SUPNO1", prmCode.Query.SupNo);
                objParameters.Add("SUPNO2", prmCode.Query.SupNo);
                objParameters.Add("SUPNO3", prmCode.Query.SupNo);
                objParameters.Add("SUPNO4", prmCode.Query.SupNo);
                objParameters.Add("SUPNO5", prmCode.Query.SupNo);
                objParameters.Add("SUPNO6", prmCode.Query.SupNo);
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " (C.SUP1 =" + DbConnToken.ParamSyntax + "SUPNO1 or C.SUP2 =" + DbConnToken.ParamSyntax + "SUPNO2 or C.SUP3 =" + DbConnToken.ParamSyntax + "SUPNO3 or C.SUP4 =" + DbConnToken.ParamSyntax + "SUPNO4 or C.SUP5 =" + DbConnToken.ParamSyntax + "SUPNO5 or C.SUP6 =" + DbConnToken.ParamSyntax + "SUPNO6)";
            }

            // Testing for the literal text "NULL" lets a caller ask for rows with no company code,
            // which a blank value cannot express because blanks are skipped.
            if (!string.IsNullOrEmpty(prmCode.Query.CompanyCode))
            {
                if (prmCode.Query.CompanyCode.Equals("NULL", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                    sCondition = sCondition + " (C.COMPANY_CODE='' or C.COMPANY_CODE IS NULL) ";

                }
                else
                {
                    objParameters.Add("COMPANY_CODE", prmCode.Query.CompanyCode);
                    sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                    sCondition = sCondition + " C.COMPANY_CODE=" + DbConnToken.ParamSyntax + "COMPANY_CODE ";
                }
            }

            if (!string.IsNullOrEmpty(prmCode.Query.LeaveScheme))
            {
                if (prmCode.Query.LeaveScheme.Equals("NULL", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                    sCondition = sCondition + " (LEAVE_SCHEME='' or LEAVE_SCHEME IS NULL) ";
                }
                else
                {
                    objParameters.Add("LEAVE_SCHEME", prmCode.Query.LeaveScheme);
                    sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                    sCondition = sCondition + " LEAVE_SCHEME=" + DbConnToken.ParamSyntax + "LEAVE_SCHEME ";
                }
            }

            // The wildcards are added to the value rather than to the SQL text. Both sides are
            // upper-cased, which makes the match case-insensitive.
            if (!string.IsNullOrEmpty(prmCode.Query.lkCodelk))
            {
                objParameters.Add("LKCODE", "%" + prmCode.Query.lkCodelk.ToUpper() + "%");
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " upper(CODE) like " + DbConnToken.ParamSyntax + "LKCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.lkDescriptionlk))
            {
                objParameters.Add("LKDESC", "%" + prmCode.Query.lkDescriptionlk.ToUpper() + "%");
                sCondition = sCondition + (sCondition.Length > 0 ? " and " : " where ");
                sCondition = sCondition + " upper([DESC]) like " + DbConnToken.ParamSyntax + "LKDESC";
            }

            // These defaults hold unless the switch below replaces them. Only ApprFlow changes the
            // from part.
            string tableName = "CODE C";
            string selectField = "C.CODE,C.[DESC],C.CATEGORY,C.CATEGORY_CODE,C.DAY,C.MAPCODE,C.SUP1,C.SUP2,C.SUP3,C.SUP4,C.SUP5,C.SUP6,C.PH,C.CH,C.ADV_ON,C.S_SUP1,C.S_SUP2,C.MCODE,C.ID,C.SELECTED,C.METHOD,C.RATETABLE,C.CLOCKS,C.PCARD";

            // Each case replaces the column list, except ApprFlow, which appends to the default
            // list. Default and any value not listed keep the full column list.
            if (prmCode.Field != Field.Default)
            {
                switch (prmCode.Field)
                {
                    case Field.Count:
                        selectField = "count(C.ID)";
                        break;
                    case Field.Code:
                        selectField = "C.CODE";
                        break;
                    case Field.Description:
                        selectField = "C.[DESC]";
                        break;
                    case Field.Code_Desc:
                        selectField = "C.CODE, C.[DESC]";
                        break;
                    case Field.ApprFlow:
                        // The left join keeps code rows whose [DESC] has no matching EMP_NO, with
                        // their employee columns null. The SUPn_NAME columns are returned as empty
                        // strings.
                        tableName = "CODE C left join EMPLOYEE E on C.[DESC]=E.EMP_NO";
                        selectField = selectField + ",E.EMP_NAME,E.EMAIL_AC_NO,E.EMP_ALIAS,E.NEW_IC,E.DEPARTMENT_CODE,E.SECTION_CODE,'' as SUP1_NAME,'' as SUP2_NAME,'' as SUP3_NAME";
                        selectField = selectField + ",'' as SUP4_NAME,'' as SUP5_NAME,'' as SUP6_NAME";
                        break;
                    case Field.ALL:
                        selectField = "C.*";
                        break;
                    case Field.Code_Desc_Category:
                        selectField = "C.CODE, C.[DESC], C.[CATEGORY]";
                        break;
                    case Field.LeaveCode:
                        selectField = "C.CODE,C.[DESC],C.ELVFLAG,C.FIL,C.CATEGORY_CODE,C.PAGE,C.N2CLAIM";
                        break;
                    case Field.CertAppr:
                        selectField = "C.CERTAPPR";
                        break;
                    case Field.MapCodeList:
                        selectField = "C.MAPCODE as CODE";
                        break;
                    case Field.MapFieldList:
                        selectField = "RTRIM(LTRIM(C.MAPFIELD)) as CODE";
                        break;
                }
            }
            // Only MapCode and MapField add a group by clause; Default leaves it empty.
            string sGroupByClause = "";
            if (prmCode.GroupBy == GroupBy.Default)
            {
                tableName = tableName;
            }
            else if (prmCode.GroupBy == GroupBy.MapCode)
            {
                sGroupByClause = " group by C.MAPCODE ";
            }
            else if (prmCode.GroupBy == GroupBy.MapField)
            {
                sGroupByClause = " group by C.MAPFIELD ";
            }

            // Records are ordered by code unless another order is chosen. A count query gets no
            // order by clause.
            string sOrderByClause = " order by C.CODE ";
            if (prmCode.OrderBy == OrderBy.Desc)
            {
                sOrderByClause = " order by C.[DESC] ";
            }
            else if (prmCode.OrderBy == OrderBy.MapCode)
            {
                sOrderByClause = " order by C.MAPCODE ";
            }
            else if (prmCode.OrderBy == OrderBy.MapField)
            {
                sOrderByClause = " order by C.MAPFIELD ";
            }
            if (prmCode.Field == Field.Count)
            {
                sOrderByClause = "";
            }

            // The placeholders fill in the columns ({3}), the table ({4}), then where ({0}), group
            // by ({1}) and order by ({2}). For example, a Code filter with Field.Code gives
            // "select C.CODE from CODE C  where C.CODE=<prefix>CODE  ...order by C.CODE".
            string sql = "select {3} from {4} {0} {1} {2}";
            sql = String.Format(sql, sCondition, sGroupByClause, sOrderByClause, selectField, tableName);

            // The helper comes from the same connection token that supplied ParamSyntax. The
            // returned table is named sTableName.
            IDbHelper objInstance = DbHelperFactory.Instance(DbConnToken);
            DataTable objTable = objInstance.OpenTable(sql, sTableName, objParameters);
            // A null table is returned to the caller as is, after the ErrMsg assignment.
            if (objTable == null)
            {
                ErrMsg = null;
            }

            return objTable;
        }
        /// <summary>
        /// Function to insert a code record into the database.
        /// </summary>
        /// <param name="itmCode">Code record.</param>
        /// <returns>Result of the insert.</returns>
        public int Insert(CodeItem itmCode)
        {
            // Code, Description, Category and the PH, CH and ADV_ON values are passed as they are.
            // Every other string is replaced with an empty string when null. No ID value is
            // supplied.
            Dictionary<string, object> objParameters = new Dictionary<string, object>()
            {
                {"CODE", itmCode.Code},
                {"DESC", itmCode.Description},
                {"CATEGORY", itmCode.Category},
                {"MAPCODE", itmCode.MapCode??string.Empty},
                {"CATEGORY_CODE", itmCode.CategoryCode??string.Empty},
                {"SUP1", itmCode.Sup??string.Empty},
                {"SUP2", itmCode.Sup2??string.Empty},
                {"SUP3", itmCode.Sup3??string.Empty},
                {"SUP4", itmCode.Sup4??string.Empty},
                {"SUP5", itmCode.Sup5??string.Empty},
                {"SUP6", itmCode.Sup6??string.Empty},
                {"PH", itmCode.PH},
                {"CH", itmCode.CH},
                {"ADV_ON", itmCode.ADV_ON},
                {"S_SUP1", itmCode.S_Sup1??string.Empty},
                {"S_SUP2", itmCode.S_Sup2??string.Empty},
                {"MCODE",  itmCode.MCode??string.Empty},
                {"SELECTED", itmCode.Selected??string.Empty},
                {"METHOD", itmCode.Method??string.Empty}
            };

            // A result of zero or less takes the failure branch. The count is returned unchanged
            // either way.
            int iRes = DoInsert(objParameters);
            if (iRes <= 0)
            {
                ErrMsg = null;
            }
            return iRes;
        }
        /// <summary>
        /// Function to update a code record in the database.
        /// </summary>
        /// <param name="itmCode">Code record.</param>
        /// <returns>Result of the update.</returns>
        public int Update(CodeItem itmCode)
        {
            // Unlike Insert, Description is coalesced to an empty string here. Every listed column
            // is written, so a member left null overwrites the stored value with an empty string.
            Dictionary<string, object> objParameters = new Dictionary<string, object>()
            {
                {"DESC", itmCode.Description??string.Empty},
                {"SUP1", itmCode.Sup??string.Empty},
                {"SUP2", itmCode.Sup2??string.Empty},
                {"SUP3", itmCode.Sup3??string.Empty},
                {"CODE", itmCode.Code},
                {"CATEGORY", itmCode.Category},
                {"CATEGORY_CODE", itmCode.CategoryCode??string.Empty},
                {"SUP4", itmCode.Sup4??string.Empty},
                {"SUP5", itmCode.Sup5??string.Empty},
                {"SUP6", itmCode.Sup6??string.Empty},
                {"PH", itmCode.PH},
                {"CH", itmCode.CH},
                {"ADV_ON", itmCode.ADV_ON},
                {"S_SUP1", itmCode.S_Sup1??string.Empty},
                {"S_SUP2", itmCode.S_Sup2??string.Empty},
                {"MCODE",  itmCode.MCode??string.Empty},
                {"SELECTED", itmCode.Selected??string.Empty},
                {"MAPCODE", itmCode.MapCode??string.Empty},
                {"METHOD",  itmCode.Method??string.Empty}
            };

            // The row to change is picked by ID alone. The CODE and CATEGORY values above are
            // written as new values, not used to find the row.
            Dictionary<string, object> objCond = new Dictionary<string, object>()
            {
                {"ID", itmCode.Id}
            };

            int iRes = DoUpdate(objParameters, objCond);
            // Only an exact zero takes the failure branch here. Insert and Delete also treat
            // negative results that way.
            if (iRes == 0)
            {
                ErrMsg = null;
            }
            return iRes;
        }
        /// <summary>
        /// Function to delete a code record from the database.
        /// </summary>
        /// <param name="itmCode">Code record.</param>
        /// <returns>Result of the delete.</returns>
        public int Delete(CodeItem itmCode)
        {
            Dictionary<string, object> objParameters = new Dictionary<string, object>();
            // A non-empty Id deletes that one row. Otherwise every row matching both CODE and
            // CATEGORY is deleted.
            if (!string.IsNullOrEmpty(itmCode.Id))
            {
                objParameters.Add("ID", itmCode.Id);
            }
            else
            {
                objParameters.Add("CODE", itmCode.Code);
                objParameters.Add("CATEGORY", itmCode.Category);
            }

            int iRes = DoDelete(objParameters);
            if (iRes <= 0)
            {
                ErrMsg = null;
            }
            return iRes;
        }

        /// <summary>
        /// Name of the table.
        /// </summary>
        public override string TableName
        {
            // Returns the same table that Open queries under the alias C.
            get { return "CODE"; }
        }
    }
}
