/*
 * Reads and writes rows of the CODE lookup table, where each row pairs a CODE and a [DESC] under a
 * CATEGORY and may carry up to six supervisor columns and mapping columns. Open is the central
 * query builder. Callers fill a Parameter with a Field column set, Query filters, GroupBy and
 * OrderBy. Open turns each non-empty filter into a parameterised where clause and loads the result
 * into a named table of DbConn.dbDataSet, and GetItem, GetItemCount and GetDescription read that
 * table back. Insert, UpdateCodeItem, Update and Delete write rows through DbConn.ExecuteNonQuery
 * using the caller's transaction flag, and most methods report failure by returning false with
 * DbConn.ErrMsg copied into ErrMsg.
 */
using System;
using System.Data;
using System.Web;
using System.Linq;
using System.Xml.XPath;
using System.Web.Services;
using System.Collections.Generic;
using System.Security.Cryptography;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// This class adds no fields of its own. Every query input comes in through a Parameter or
    /// through method arguments, and every result lives in DbConn.dbDataSet under a table name the
    /// caller or the method chooses. ErrMsg, inherited from BaseAdapter, holds the text of the last
    /// failure.
    /// </summary>
    public class CodeAdapter : BaseAdapter
    {
        #region Enum
        /// <summary>
        /// Chooses the select list Open builds. Default keeps the wide column list that GetItem
        /// reads, and most other values replace that list. ApprFlow appends employee columns to it
        /// instead. Desc and SupConfigField have no case in Open's switch, so they also get the
        /// default list.
        /// </summary>
        public enum Field
        {
            /// <summary>
            /// Full column set. GetItem requires it, because GetItem reads DESC, CATEGORY, MAPCODE,
            /// SUP1..SUP6 and other columns by name.
            /// </summary>
            Default,
            /// <summary>
            /// Selects count(C.ID) only. Open also drops the order by clause for this value, since
            /// an ungrouped aggregate cannot be ordered by a plain column such as C.CODE.
            /// </summary>
            Count,
            Code,
            Description,
            /// <summary>
            /// CODE then [DESC]. The CodeDesc alias below has the same value.
            /// </summary>
            Code_Desc,
            /// <summary>
            /// Default columns plus the employee whose EMP_NO equals the row's [DESC], followed by
            /// six blank SUPn_NAME columns.
            /// </summary>
            ApprFlow,
            /// <summary>
            /// C.*, meaning every column, including ones the default list leaves out such as E_APPR
            /// or CERTAPPR. All_Field has the same value.
            /// </summary>
            ALL,
            Code_Desc_Category,
            /// <summary>
            /// CODE, [DESC] and the ELVFLAG, FIL, CATEGORY_CODE, PAGE and N2CLAIM columns.
            /// </summary>
            LeaveCode,
            CertAppr,
            /// <summary>
            /// MAPCODE renamed to CODE, so code that reads a CODE column works unchanged. Combined
            /// with GroupBy.MapCode, the result is one row per distinct MAPCODE.
            /// </summary>
            MapCodeList,
            /// <summary>
            /// MAPFIELD with both ends trimmed and renamed to CODE. Combine it with
            /// GroupBy.MapField for one row per MAPFIELD value.
            /// </summary>
            MapFieldList,
            // The names the eCrew pages use: the default columns (DESC, SUP1..SUP6), and every column.
            Desc,
            SupConfigField,
            /// <summary>
            /// These aliases share the underlying values of ALL and Code_Desc, so Open's switch
            /// treats them exactly like those members.
            /// </summary>
            All_Field = ALL,
            CodeDesc = Code_Desc
        }

        /// <summary>
        /// Adds a group by clause to Open's query; Default adds nothing. With grouping, the select
        /// list may hold only the grouped column or aggregates. Pair MapCode with Field.MapCodeList
        /// and MapField with Field.MapFieldList; with Field.Count, Open returns one count per
        /// group.
        /// </summary>
        public enum GroupBy
        {
            Default,
            MapCode,
            MapField
        }

        /// <summary>
        /// Sort column for Open. Code_ASC and CodeAsc are aliases of Code. Open orders by C.CODE by
        /// default, and Field.Count clears the order clause whatever is chosen here.
        /// </summary>
        public enum OrderBy
        {
            Code,
            Desc,
            MapCode,
            MapField,
            Code_ASC = Code,
            CodeAsc = Code
        }
        #endregion

        #region Parameter
        /// <summary>
        /// Filters for Open. An empty string, or 0 for Id, turns a filter off, and every active
        /// filter is joined to the others with and. Some filters exclude others: Code with CodeTo
        /// takes precedence over Code alone, which takes precedence over inCode. CategoryCode
        /// likewise takes precedence over inCategory.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// Matched against C.ID. The value 0 turns the filter off, so a row whose ID is 0
            /// cannot be selected through Id.
            /// </summary>
            public int Id = 0;
            public int nId = 0;
            /// <summary>
            /// Exact code, or the lower bound of an inclusive range when CodeTo is also set.
            /// </summary>
            public string Code = string.Empty;
            /// <summary>
            /// Comma-separated code list for an in clause. Items are not trimmed, so "A, B" looks
            /// for "A" and " B".
            /// </summary>
            public string inCode = string.Empty;
            /// <summary>
            /// Inclusive upper bound. It is ignored unless Code is set too, so CodeTo alone applies
            /// no code filter.
            /// </summary>
            public string CodeTo = string.Empty;
            public string Desc = string.Empty;
            /// <summary>
            /// Compared with the trimmed C.CATEGORY column. The value itself is sent exactly as
            /// given.
            /// </summary>
            public string Category = string.Empty;
            public string MapCode = string.Empty;
            public string MCode = string.Empty;
            public string CategoryCode = string.Empty;
            /// <summary>
            /// Employee number matched against any of SUP1 through SUP6.
            /// </summary>
            public string SupNo = string.Empty;
            public string SupSetup = string.Empty;
            /// <summary>
            /// The text NULL, in any letter case, selects rows whose COMPANY_CODE is empty or null
            /// instead of matching that text literally.
            /// </summary>
            public string CompanyCode = string.Empty;
            /// <summary>
            /// Uses the same NULL convention as CompanyCode, applied to LEAVE_SCHEME.
            /// </summary>
            public string LeaveScheme = string.Empty;
            /// <summary>
            /// Substring search on CODE, case-insensitive because both sides are upper-cased. For
            /// example, "ab" becomes the pattern %AB%. A % or _ typed into the value also acts as a
            /// wildcard.
            /// </summary>
            public string lkCodelk = string.Empty;
            /// <summary>
            /// Substring search on [DESC] with the same upper-casing and wildcard behaviour as
            /// lkCodelk.
            /// </summary>
            public string lkDescriptionlk = string.Empty;
            /// <summary>
            /// Comma-separated categories, used only when CategoryCode is empty. Unlike Category,
            /// these are compared with C.CATEGORY without trimming the column.
            /// </summary>
            public string inCategory = string.Empty;
        }

        /// <summary>
        /// Everything Open needs for one query. The defaults give the full column set, no filters,
        /// no grouping and ordering by CODE, so a new Parameter passed unchanged reads the whole
        /// CODE table. GetItemCount and GetDescription overwrite Field on the instance they
        /// receive.
        /// </summary>
        public class Parameter
        {
            public Field Field = Field.Default;
            public Query Query = new Query();
            public GroupBy GroupBy = GroupBy.Default;
            public OrderBy OrderBy = OrderBy.Code;
        }
        #endregion

        #region New Code
        /// <summary>
        /// Builds and runs one select over CODE, aliased C, and loads the rows into
        /// DbConn.dbDataSet under sTableName. It returns false with ErrMsg set when DbConnect
        /// reports failure. Filters are appended in a fixed order, and every value travels as a
        /// named parameter whose marker is DbConn.ParamSyntax plus the name. Example: Category
        /// "DEP" with Code "FIN" gives where LTrim(RTrim((C.CATEGORY))) = &lt;p&gt;CATEGORY and
        /// C.CODE= &lt;p&gt;CODE, where &lt;p&gt; is ParamSyntax.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmCode)
        {
            // Keys in this method are bare names. Dictionary.Add throws on a repeated key, and the
            // else-if chains below keep each name to a single Add per call.
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            // Stays empty when no filter is set, so the query then reads every row. The first
            // clause added supplies the where keyword.
            string sWhere = string.Empty;

            if (!string.IsNullOrEmpty(prmCode.Query.Category))
            {
                dParams.Add("CATEGORY", prmCode.Query.Category);
                // Only the column side is trimmed, so a padded stored value such as 'DEP  ' still
                // matches the parameter 'DEP'.
                sWhere = " where LTrim(RTrim((C.CATEGORY))) =" + DbConn.ParamSyntax + "CATEGORY ";
            }
            if (prmCode.Query.Id != 0)
            {
                dParams.Add("ID", prmCode.Query.Id);
                // Every later filter repeats this test: where goes before the first clause, and
                // and before each one after it.
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.ID=" + DbConn.ParamSyntax + "ID ";
            }
            // Range mode needs both ends set.
            if (!string.IsNullOrEmpty(prmCode.Query.Code) && !string.IsNullOrEmpty(prmCode.Query.CodeTo))
            {
                dParams.Add("CODE", prmCode.Query.Code);
                dParams.Add("CODETO", prmCode.Query.CodeTo);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                // An inclusive range compared as strings. Example: Code "A100" with CodeTo "A199"
                // also admits "A15", because "A15" sorts between the two bounds character by
                // character.
                sWhere += " C.CODE>=" + DbConn.ParamSyntax + "CODE" + "  and C.CODE<=" + DbConn.ParamSyntax + "CODETO";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.Code))
            {
                dParams.Add("CODE", prmCode.Query.Code);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.CODE=" + DbConn.ParamSyntax + "CODE ";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.inCode))
            {
                // Example: "X,Y,Z" produces parameters INCODE0, INCODE1 and INCODE2 and the clause
                // C.CODE in (<p>INCODE0,<p>INCODE1,<p>INCODE2). An empty item, such as one left by
                // a trailing comma, becomes a parameter holding an empty string.
                string[] arrCodes = prmCode.Query.inCode.Split(',');
                string sInList = string.Empty;
                for (int iIdx = 0; iIdx < arrCodes.Length; iIdx++)
                {
                    dParams.Add("INCODE" + iIdx, arrCodes[iIdx]);
                    sInList += (iIdx > 0 ? "," : "") + DbConn.ParamSyntax + "INCODE" + iIdx;
                }
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.CODE in (" + sInList + ")";
            }

            if (!string.IsNullOrEmpty(prmCode.Query.MapCode))
            {
                dParams.Add("MAPCODE", prmCode.Query.MapCode);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.MCode))
            {
                dParams.Add("MCODE", prmCode.Query.MCode);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.MCODE=" + DbConn.ParamSyntax + "MCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.Desc))
            {
                dParams.Add("DESC", prmCode.Query.Desc);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                // DESC is a reserved SQL keyword, so the column name must stay in brackets
                // wherever it appears.
                sWhere += " C.[DESC]=" + DbConn.ParamSyntax + "DESC";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.CategoryCode))
            {
                dParams.Add("CATEGORY_CODE", prmCode.Query.CategoryCode);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE";
            }
            else if (!string.IsNullOrEmpty(prmCode.Query.inCategory))
            {
                // Same expansion as inCode, using the names INCATEGORY0, INCATEGORY1 and so on.
                string[] arrCategories = prmCode.Query.inCategory.Split(',');
                string sInList = string.Empty;
                for (int iIdx = 0; iIdx < arrCategories.Length; iIdx++)
                {
                    dParams.Add("INCATEGORY" + iIdx, arrCategories[iIdx]);
                    sInList += (iIdx > 0 ? "," : "") + DbConn.ParamSyntax + "INCATEGORY" + iIdx;
                }
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " C.CATEGORY in (" + sInList + ")";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.SupNo))
            {
                // One parameter per supervisor column, all holding the same value, so each marker
                // in the or-group below has its own name.
                for (int iSup = 1; iSup <= 6; iSup++)
                    dParams.Add("SUPNO" + iSup, prmCode.Query.SupNo);
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " (C.SUP1 =" + DbConn.ParamSyntax + "SUPNO1 or C.SUP2 =" + DbConn.ParamSyntax + "SUPNO2 or C.SUP3 =" + DbConn.ParamSyntax + "SUPNO3"
                    + " or C.SUP4 =" + DbConn.ParamSyntax + "SUPNO4 or C.SUP5 =" + DbConn.ParamSyntax + "SUPNO5 or C.SUP6 =" + DbConn.ParamSyntax + "SUPNO6)";
            }

            if (!string.IsNullOrEmpty(prmCode.Query.CompanyCode))
            {
                // Matches the literal text NULL in any letter case. No parameter is added in this
                // branch because the condition is fixed text.
                if (prmCode.Query.CompanyCode.Equals("NULL", StringComparison.CurrentCultureIgnoreCase))
                {
                    sWhere += sWhere.Length > 0 ? " and " : " where ";
                    sWhere += " (C.COMPANY_CODE='' or C.COMPANY_CODE IS NULL) ";
                }
                else
                {
                    dParams.Add("COMPANY_CODE", prmCode.Query.CompanyCode);
                    sWhere += sWhere.Length > 0 ? " and " : " where ";
                    sWhere += " C.COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY_CODE ";
                }
            }
            if (!string.IsNullOrEmpty(prmCode.Query.LeaveScheme))
            {
                // Same NULL convention as CompanyCode. The LEAVE_SCHEME column is written without
                // the C alias.
                if (prmCode.Query.LeaveScheme.Equals("NULL", StringComparison.CurrentCultureIgnoreCase))
                {
                    sWhere += sWhere.Length > 0 ? " and " : " where ";
                    sWhere += " (LEAVE_SCHEME='' or LEAVE_SCHEME IS NULL) ";
                }
                else
                {
                    dParams.Add("LEAVE_SCHEME", prmCode.Query.LeaveScheme);
                    sWhere += sWhere.Length > 0 ? " and " : " where ";
                    sWhere += " LEAVE_SCHEME=" + DbConn.ParamSyntax + "LEAVE_SCHEME ";
                }
            }
            if (!string.IsNullOrEmpty(prmCode.Query.lkCodelk))
            {
                // The value is upper-cased and wrapped in % on both sides, so it matches
                // upper(CODE) anywhere inside the code.
                dParams.Add("LKCODE", "%" + prmCode.Query.lkCodelk.ToUpper() + "%");
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " upper(CODE) like " + DbConn.ParamSyntax + "LKCODE";
            }
            if (!string.IsNullOrEmpty(prmCode.Query.lkDescriptionlk))
            {
                dParams.Add("LKDESC", "%" + prmCode.Query.lkDescriptionlk.ToUpper() + "%");
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += " upper([DESC]) like " + DbConn.ParamSyntax + "LKDESC";
            }


            // From clause. Only ApprFlow replaces it, with a join.
            string sJoin = "CODE C";
            // Default select list. GetItem depends on CODE, DESC, CATEGORY, MAPCODE, MCODE,
            // CATEGORY_CODE, SUP1..SUP6, S_SUP1 and S_SUP2 being in it, and reads CLOCKS when
            // present.
            string sColumns = "C.CODE,C.[DESC],C.CATEGORY,C.CATEGORY_CODE,C.DAY,C.MAPCODE" 
                + ",C.SUP1,C.SUP2,C.SUP3,C.SUP4,C.SUP5,C.SUP6,C.PH,C.CH,C.ADV_ON,C.S_SUP1,C.S_SUP2,C.MCODE,C.ID,C.SELECTED,C.METHOD"
                + ",C.RATETABLE,C.CLOCKS,C.PCARD,C.MAXBF,C.MAX_MONTH";
            if (prmCode.Field != Field.Default)
            {
                switch (prmCode.Field)
                {
                    case Field.Count:
                        sColumns = "count(C.ID)";
                        break;
                    case Field.Code:
                        sColumns = "C.CODE";
                        break;
                    case Field.Description:
                        sColumns = "C.[DESC]";
                        break;
                    case Field.Code_Desc:
                        sColumns = "C.CODE, C.[DESC]";
                        break;
                    case Field.ApprFlow:
                        // The left join keeps code rows whose [DESC] matches no EMP_NO, and their
                        // employee columns come back null.
                        sJoin = "CODE C left join EMPLOYEE E on C.[DESC]=E.EMP_NO";
                        // Appended to the default list rather than replacing it. The blank
                        // SUPn_NAME columns give each supervisor column a companion column in the
                        // result table.
                        sColumns += ",E.EMP_NAME,E.EMAIL_AC_NO,E.EMP_ALIAS,E.NEW_IC,E.DEPARTMENT_CODE,E.SECTION_CODE,E.OCCUPATION_CODE,'' as SUP1_NAME,'' as SUP2_NAME,'' as SUP3_NAME";
                        sColumns += ",'' as SUP4_NAME,'' as SUP5_NAME,'' as SUP6_NAME";
                        break;
                    case Field.ALL:
                        sColumns = "C.*";
                        break;
                    case Field.Code_Desc_Category:
                        sColumns = "C.CODE, C.[DESC], C.[CATEGORY]";
                        break;
                    case Field.LeaveCode:
                        sColumns = "C.CODE,C.[DESC],C.ELVFLAG,C.FIL,C.CATEGORY_CODE,C.PAGE,C.N2CLAIM";
                        break;
                    case Field.CertAppr:
                        sColumns = "C.CERTAPPR";
                        break;
                    case Field.MapCodeList:
                        sColumns = "C.MAPCODE as CODE";
                        break;
                    case Field.MapFieldList:
                        sColumns = "RTRIM(LTRIM(C.MAPFIELD)) as CODE";
                        break;
                }
            }

            // Stays empty unless MapCode or MapField grouping is requested.
            string sGroupBy = "";
            if (prmCode.GroupBy == GroupBy.Default)
            {
            }
            else if (prmCode.GroupBy == GroupBy.MapCode)
            {
                sGroupBy = " group by C.MAPCODE ";
            }
            else if (prmCode.GroupBy == GroupBy.MapField)
            {
                sGroupBy = " group by C.MAPFIELD ";
            }

            // Any OrderBy value not tested below, including the Code aliases, keeps this default.
            string sOrderBy = " order by C.CODE ";
            if (prmCode.OrderBy == OrderBy.Desc)
            {
                sOrderBy = " order by C.[DESC] ";
            }
            else if (prmCode.OrderBy == OrderBy.MapCode)
            {
                sOrderBy = " order by C.MAPCODE ";
            }
            else if (prmCode.OrderBy == OrderBy.MapField)
            {
                sOrderBy = " order by C.MAPFIELD ";
            }
            // Applied last so it overrides whatever OrderBy asked for.
            if (prmCode.Field == Field.Count)
            {
                sOrderBy = "";
            }

            // Clause order is fixed: columns, from, where, group by, order by. Empty pieces only
            // leave extra spaces.
            string sSQL = "select {0} from {1} {2} {3} {4}";
            sSQL = string.Format(sSQL, sColumns, sJoin, sWhere, sGroupBy, sOrderBy);

            // OpenTable fills DbConn.dbDataSet.Tables[sTableName], and callers read the rows from
            // there, as GetItem does.
            bool bRst = DbConn.OpenTable(sSQL, sTableName, dParams);
            if (!bRst)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Runs Open and maps the first returned row to a CodeItem. It returns null when Open
        /// fails, with ErrMsg set, or when no row matches. Extra rows are ignored, so filter down
        /// to a single code. prmCode.Field must keep the default columns in the result (Default,
        /// ApprFlow, ALL, Desc or SupConfigField), because the mapping reads them by name and a
        /// missing column makes the indexer throw.
        /// </summary>
        public CodeItem GetItem(ref DbConnect DbConn, string sTableName, Parameter prmCode)
        {
            bool bRst = Open(ref DbConn, sTableName, prmCode);
            if (!bRst) return null;

            // Looked up under the same name Open loaded into, so the table holds this call's rows.
            DataTable dtbl = DbConn.dbDataSet.Tables[sTableName];
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                DataRow dr = dtbl.Rows[0];
                CodeItem liCodeItem = new CodeItem();

                // TrimEnd strips the trailing padding of fixed-width columns. A null column reads
                // as DBNull and becomes an empty string.
                liCodeItem.Code = dr["CODE"].ToString().TrimEnd();
                liCodeItem.Description = dr["DESC"].ToString().TrimEnd();
                liCodeItem.Category = dr["CATEGORY"].ToString().TrimEnd();
                liCodeItem.MapCode = dr["MAPCODE"].ToString().TrimEnd();
                liCodeItem.MCode = dr["MCODE"].ToString().TrimEnd();
                liCodeItem.CategoryCode = dr["CATEGORY_CODE"].ToString().TrimEnd();

                liCodeItem.Sup = dr["SUP1"].ToString().TrimEnd();
                liCodeItem.Sup2 = dr["SUP2"].ToString().TrimEnd();
                liCodeItem.Sup3 = dr["SUP3"].ToString().TrimEnd();
                liCodeItem.Sup4 = dr["SUP4"].ToString().TrimEnd();
                liCodeItem.Sup5 = dr["SUP5"].ToString().TrimEnd();
                liCodeItem.Sup6 = dr["SUP6"].ToString().TrimEnd();

                liCodeItem.S_Sup1 = dr["S_SUP1"].ToString().TrimEnd();
                liCodeItem.S_Sup2 = dr["S_SUP2"].ToString().TrimEnd();

                // CLOCKS is read only if the column exists. An empty or null value gives 0, while
                // a non-numeric value makes int.Parse throw.
                if(dtbl.Columns.Contains("CLOCKS")) liCodeItem.Clocks = (dr["CLOCKS"] != null && dr["CLOCKS"].ToString() != "") ? int.Parse(dr["CLOCKS"].ToString()) : 0;

                return liCodeItem;
            }

            return null;
        }

        /// <summary>
        /// Counts the rows matching prmCode's filters. Field is forced to Count on the caller's own
        /// object, so reusing that Parameter afterwards for a row query needs Field set back. The
        /// count lands in a table named CodeItemCount, and iItemCount keeps its incoming value if
        /// that table has no row.
        /// </summary>
        public bool GetItemCount(ref DbConnect DbConn, Parameter prmCode, ref int iItemCount)
        {
            prmCode.Field = Field.Count;

            string sTblCount = "CodeItemCount";

            bool bRst = Open(ref DbConn, sTblCount, prmCode);
            if (!bRst) return bRst;

            if (DbConn.dbDataSet.Tables[sTblCount] != null && DbConn.dbDataSet.Tables[sTblCount].Rows.Count > 0)
            {
                // The single cell that count(C.ID) returns. It counts rows with a non-null ID.
                iItemCount = int.Parse(DbConn.dbDataSet.Tables[sTblCount].Rows[0][0].ToString());
            }

            return bRst;
        }

        /// <summary>
        /// Reads the [DESC] of the first row matching the filters, trimmed at both ends, and
        /// overwrites Field on the caller's Parameter. When nothing matches, sDesc keeps whatever
        /// the caller put in it, so preset it to the fallback you want.
        /// </summary>
        public bool GetDescription(ref DbConnect DbConn, Parameter prmCode, ref string sDesc)
        {
            prmCode.Field = Field.Description;

            string sTableName = "CodeDesc";

            bool bRst = Open(ref DbConn, sTableName, prmCode);
            if (!bRst) return bRst;

            if (DbConn.dbDataSet.Tables[sTableName] != null && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                sDesc = DbConn.dbDataSet.Tables[sTableName].Rows[0][0].ToString().Trim();
            }

            return bRst;
        }

        /// <summary>
        /// Convenience form that builds its own Parameter. An empty sCode drops the code filter, so
        /// the result is the [DESC] of the lowest CODE in the category, because Open orders by
        /// C.CODE by default. Example: category "SEC" with code "" returns the description of the
        /// alphabetically first SEC code.
        /// </summary>
        public bool GetDescription(ref DbConnect DbConn, string sCategory, string sCode, ref string sDesc)
        {
            Parameter prmCode = new Parameter();
            prmCode.Field = Field.Description;
            prmCode.Query.Category = sCategory;
            prmCode.Query.Code = sCode;

            string sTableName = "CodeDesc";

            bool bRst = Open(ref DbConn, sTableName, prmCode);
            if (!bRst) return bRst;

            if (DbConn.dbDataSet.Tables[sTableName] != null && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                sDesc = DbConn.dbDataSet.Tables[sTableName].Rows[0][0].ToString().Trim();
            }

            return bRst;
        }

        /// <summary>
        /// Inserts one CODE row from itmCode, inside or outside the connection's transaction
        /// according to bIsWithTrans. Optional string fields that are null are stored as empty
        /// strings. Code, Description and Category are passed as they are, and PH, CH and ADV_ON
        /// keep their own types. Columns not listed here, such as MAXBF, MAX_MONTH and ID, take
        /// whatever the table assigns.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParms = new Dictionary<string, object>();
            // Keys here carry the ParamSyntax prefix, and the statement below spells its markers
            // the same way.
            dParms.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            dParms.Add(DbConn.ParamSyntax + "DESCR", itmCode.Description);
            dParms.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            dParms.Add(DbConn.ParamSyntax + "MAPCODE", (itmCode.MapCode == null ? string.Empty : itmCode.MapCode));
            dParms.Add(DbConn.ParamSyntax + "CATEGORY_CODE", (itmCode.CategoryCode == null ? string.Empty : itmCode.CategoryCode));

            dParms.Add(DbConn.ParamSyntax + "SUP1", (itmCode.Sup == null ? string.Empty : itmCode.Sup));
            dParms.Add(DbConn.ParamSyntax + "SUP2", (itmCode.Sup2 == null ? string.Empty : itmCode.Sup2));
            dParms.Add(DbConn.ParamSyntax + "SUP3", (itmCode.Sup3 == null ? string.Empty : itmCode.Sup3));
            dParms.Add(DbConn.ParamSyntax + "SUP4", (itmCode.Sup4 == null ? string.Empty : itmCode.Sup4));
            dParms.Add(DbConn.ParamSyntax + "SUP5", (itmCode.Sup5 == null ? string.Empty : itmCode.Sup5));
            dParms.Add(DbConn.ParamSyntax + "SUP6", (itmCode.Sup6 == null ? string.Empty : itmCode.Sup6));
            dParms.Add(DbConn.ParamSyntax + "PH", itmCode.PH);
            dParms.Add(DbConn.ParamSyntax + "CH", itmCode.CH);
            dParms.Add(DbConn.ParamSyntax + "ADV_ON", itmCode.ADV_ON);
            dParms.Add(DbConn.ParamSyntax + "S_SUP1", (itmCode.S_Sup1 == null ? string.Empty : itmCode.S_Sup1));
            dParms.Add(DbConn.ParamSyntax + "S_SUP2", (itmCode.S_Sup2 == null ? string.Empty : itmCode.S_Sup2));
            dParms.Add(DbConn.ParamSyntax + "MCODE", (itmCode.MCode == null ? string.Empty : itmCode.MCode));
            dParms.Add(DbConn.ParamSyntax + "SELECTED", (itmCode.Selected == null ? string.Empty : itmCode.Selected));
            dParms.Add(DbConn.ParamSyntax + "METHOD", (itmCode.Method == null ? string.Empty : itmCode.Method));

            // Column names and markers must line up one to one. Adding a column means adding its
            // name, its marker and a dParms entry.
            string sSQL = "insert into CODE ( CODE,[DESC]" + ",CATEGORY,CATEGORY_CODE,MAPCODE,SUP1,SUP2,SUP3,SUP4,SUP5,SUP6"
                + ",PH,CH,ADV_ON,S_SUP1,S_SUP2,MCODE,SELECTED,METHOD) values ( " 
                + DbConn.ParamSyntax+"CODE," + DbConn.ParamSyntax + "DESCR" + "," + DbConn.ParamSyntax + "CATEGORY" 
                + "," + DbConn.ParamSyntax + "CATEGORY_CODE" + "," + DbConn.ParamSyntax + "MAPCODE" 
                + "," + DbConn.ParamSyntax + "SUP1" + "," + DbConn.ParamSyntax + "SUP2" + "," + DbConn.ParamSyntax + "SUP3" + "," + DbConn.ParamSyntax + "SUP4" + "," + DbConn.ParamSyntax + "SUP5" + "," + DbConn.ParamSyntax + "SUP6" 
                + "," + DbConn.ParamSyntax + "PH" + "," + DbConn.ParamSyntax + "CH" + "," + DbConn.ParamSyntax + "ADV_ON" + "," + DbConn.ParamSyntax + "S_SUP1" + "," + DbConn.ParamSyntax + "S_SUP2" 
                + "," + DbConn.ParamSyntax + "MCODE" + "," + DbConn.ParamSyntax + "SELECTED" + "," + DbConn.ParamSyntax + "METHOD" + ")";
            bool bRst = DbConn.ExecuteNonQuery(sSQL, bIsWithTrans, dParms);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Rewrites every listed column of the row whose ID equals itmCode.Id, including CODE
        /// itself. All fields must therefore be filled in, not only the changed ones. Nulls map to
        /// empty strings except for Description, PH, CH, ADV_ON, MaxBf and MaxMonth, which are sent
        /// as they are.
        /// </summary>
        public bool UpdateCodeItem(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "ID", itmCode.Id);
            dParams.Add(DbConn.ParamSyntax + "DESCR", itmCode.Description);
            dParams.Add(DbConn.ParamSyntax + "SUP1", (itmCode.Sup == null ? string.Empty : itmCode.Sup));
            dParams.Add(DbConn.ParamSyntax + "SUP2", (itmCode.Sup2 == null ? string.Empty : itmCode.Sup2));
            dParams.Add(DbConn.ParamSyntax + "SUP3", (itmCode.Sup3 == null ? string.Empty : itmCode.Sup3));

            dParams.Add(DbConn.ParamSyntax + "CODE", (itmCode.Code == null ? string.Empty : itmCode.Code));
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", (itmCode.Category == null ? string.Empty : itmCode.Category));
            dParams.Add(DbConn.ParamSyntax + "CATEGORY_CODE", (itmCode.CategoryCode == null ? string.Empty : itmCode.CategoryCode));
            dParams.Add(DbConn.ParamSyntax + "SUP4", (itmCode.Sup4 == null ? string.Empty : itmCode.Sup4));
            dParams.Add(DbConn.ParamSyntax + "SUP5", (itmCode.Sup5 == null ? string.Empty : itmCode.Sup5));
            dParams.Add(DbConn.ParamSyntax + "SUP6", (itmCode.Sup6 == null ? string.Empty : itmCode.Sup6));
            dParams.Add(DbConn.ParamSyntax + "PH", itmCode.PH);
            dParams.Add(DbConn.ParamSyntax + "CH", itmCode.CH);
            dParams.Add(DbConn.ParamSyntax + "ADV_ON", itmCode.ADV_ON);
            dParams.Add(DbConn.ParamSyntax + "S_SUP1", (itmCode.S_Sup1 == null ? string.Empty : itmCode.S_Sup1));
            dParams.Add(DbConn.ParamSyntax + "S_SUP2", (itmCode.S_Sup2 == null ? string.Empty : itmCode.S_Sup2));
            dParams.Add(DbConn.ParamSyntax + "MCODE", (itmCode.MCode == null ? string.Empty : itmCode.MCode));
            dParams.Add(DbConn.ParamSyntax + "SELECTED", (itmCode.Selected == null ? string.Empty : itmCode.Selected));
            dParams.Add(DbConn.ParamSyntax + "MAPCODE", (itmCode.MapCode == null ? string.Empty : itmCode.MapCode));
            dParams.Add(DbConn.ParamSyntax + "METHOD", (itmCode.Method == null ? string.Empty : itmCode.Method));
            dParams.Add(DbConn.ParamSyntax + "MAXBF", itmCode.MaxBf);
            dParams.Add(DbConn.ParamSyntax + "MAX_MONTH", itmCode.MaxMonth);

            // The where clause uses only ID, so this method can also change a row's CODE, CATEGORY
            // or CATEGORY_CODE.
            string sUpQuery = "update CODE set " 
                + "CODE=" + DbConn.ParamSyntax+"CODE"+",[DESC]=" + DbConn.ParamSyntax + "DESCR" + ",CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE" 
                + ", CATEGORY=" + DbConn.ParamSyntax + "CATEGORY" + ",SUP1=" + DbConn.ParamSyntax + "SUP1" + ",SUP2=" + DbConn.ParamSyntax + "SUP2" + ",SUP3=" + DbConn.ParamSyntax + "SUP3" 
                + ", SUP4=" + DbConn.ParamSyntax + "SUP4" + ",SUP5=" + DbConn.ParamSyntax + "SUP5" + ",SUP6=" + DbConn.ParamSyntax + "SUP6" + ", PH=" + DbConn.ParamSyntax + "PH" + ",CH=" + DbConn.ParamSyntax + "CH" + ",ADV_ON=" + DbConn.ParamSyntax + "ADV_ON" 
                + ",  S_SUP1=" + DbConn.ParamSyntax + "S_SUP1" + ",S_SUP2=" + DbConn.ParamSyntax + "S_SUP2" + ",MCODE=" + DbConn.ParamSyntax + "MCODE" + ",SELECTED=" + DbConn.ParamSyntax + "SELECTED" 
                + ",  MAPCODE=" + DbConn.ParamSyntax + "MAPCODE" + ",METHOD=" + DbConn.ParamSyntax + "METHOD" +  " ,MAXBF=" + DbConn.ParamSyntax + "MAXBF"
                +  ",MAX_MONTH=" + DbConn.ParamSyntax + "MAX_MONTH"
                + "  where ID =" + DbConn.ParamSyntax+"ID";

            bool bRst = DbConn.ExecuteNonQuery(sUpQuery, bIsWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return bRst;
        }

        /// <summary>
        /// Runs the flag form below with "1", which takes the CODE-table path.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode)
        {
            return Update(ref DbConn, bIsWithTrans, itmCode, "1");
        }

        /// <summary>
        /// Two different statements sit behind one method. With sUpdateFlag "0", it copies Sup,
        /// Sup2 and Sup3 into SUPERVISOR_CODE, SUPERVISOR_CODE2 and SUPERVISOR_CODE3 of the
        /// EMPLOYEE whose EMP_NO equals itmCode.Description. Any other value, null included,
        /// updates the CODE row identified by CODE, [DESC], CATEGORY, CATEGORY_CODE and, when
        /// given, MAPCODE. That path sets the supervisor, PH, CH, ADV_ON, S_SUP, MCODE and SELECTED
        /// columns and leaves the identifying columns as they were.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode, string sUpdateFlag)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "DESCR", (itmCode.Description == null ? string.Empty : itmCode.Description));
            dParams.Add(DbConn.ParamSyntax + "SUP1", (itmCode.Sup == null ? string.Empty : itmCode.Sup));
            dParams.Add(DbConn.ParamSyntax + "SUP2", (itmCode.Sup2 == null ? string.Empty : itmCode.Sup2));
            dParams.Add(DbConn.ParamSyntax + "SUP3", (itmCode.Sup3 == null ? string.Empty : itmCode.Sup3));

            // Only the CODE-table path needs these parameters. The EMPLOYEE statement uses DESCR
            // and SUP1..SUP3 alone.
            if (sUpdateFlag != "0")
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", (itmCode.Code == null ? string.Empty : itmCode.Code));
                dParams.Add(DbConn.ParamSyntax + "CATEGORY", (itmCode.Category == null ? string.Empty : itmCode.Category));
                dParams.Add(DbConn.ParamSyntax + "CATEGORY_CODE", (itmCode.CategoryCode == null ? string.Empty : itmCode.CategoryCode));
                dParams.Add(DbConn.ParamSyntax + "SUP4", (itmCode.Sup4 == null ? string.Empty : itmCode.Sup4));
                dParams.Add(DbConn.ParamSyntax + "SUP5", (itmCode.Sup5 == null ? string.Empty : itmCode.Sup5));
                dParams.Add(DbConn.ParamSyntax + "SUP6", (itmCode.Sup6 == null ? string.Empty : itmCode.Sup6));
                dParams.Add(DbConn.ParamSyntax + "PH", itmCode.PH);
                dParams.Add(DbConn.ParamSyntax + "CH", itmCode.CH);
                dParams.Add(DbConn.ParamSyntax + "ADV_ON", itmCode.ADV_ON);
                dParams.Add(DbConn.ParamSyntax + "S_SUP1", (itmCode.S_Sup1 == null ? string.Empty : itmCode.S_Sup1));
                dParams.Add(DbConn.ParamSyntax + "S_SUP2", (itmCode.S_Sup2 == null ? string.Empty : itmCode.S_Sup2));
                dParams.Add(DbConn.ParamSyntax + "MCODE", (itmCode.MCode == null ? string.Empty : itmCode.MCode));
                dParams.Add(DbConn.ParamSyntax + "SELECTED", (itmCode.Selected == null ? string.Empty : itmCode.Selected));
            }

            // MAPCODE narrows the match only when present. An empty MapCode updates the matching
            // rows whatever their MAPCODE.
            if (sUpdateFlag != "0" && !string.IsNullOrEmpty(itmCode.MapCode))
            {
                dParams.Add(DbConn.ParamSyntax + "MAPCODE", itmCode.MapCode);
            }

            string sUpdQry = "update CODE set SUP1=" + DbConn.ParamSyntax + "SUP1" + ",SUP2=" + DbConn.ParamSyntax + "SUP2" + ",SUP3=" + DbConn.ParamSyntax + "SUP3"
                + ", SUP4=" + DbConn.ParamSyntax + "SUP4" + ",SUP5=" + DbConn.ParamSyntax + "SUP5" + ",SUP6=" + DbConn.ParamSyntax + "SUP6" 
                + ", PH=" + DbConn.ParamSyntax + "PH" + ",CH=" + DbConn.ParamSyntax + "CH" + ",ADV_ON=" + DbConn.ParamSyntax + "ADV_ON"
                + ",  S_SUP1=" + DbConn.ParamSyntax + "S_SUP1" + ",S_SUP2=" + DbConn.ParamSyntax + "S_SUP2"
                +",MCODE=" + DbConn.ParamSyntax + "MCODE"+ ",SELECTED=" + DbConn.ParamSyntax + "SELECTED";

            sUpdQry = sUpdQry + " where CODE ="
                + DbConn.ParamSyntax + "CODE" + " and [DESC] =" + DbConn.ParamSyntax + "DESCR"
                + " and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY" + " and CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE";
            // Replaces the statement built above entirely rather than extending it.
            if (sUpdateFlag == "0")
            {
                sUpdQry = "update EMPLOYEE set SUPERVISOR_CODE=" + DbConn.ParamSyntax + "SUP1" + ",SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUP2" + ",SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUP3"
+ " where EMP_NO =" + DbConn.ParamSyntax + "DESCR";
            }
            // Guarded by the same flag test, so the map-code condition is never appended to the
            // EMPLOYEE statement.
            if (sUpdateFlag != "0" && !string.IsNullOrEmpty(itmCode.MapCode))
            {
                sUpdQry += " and MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
            }

            bool bRst = DbConn.ExecuteNonQuery(sUpdQry, bIsWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Deletes by ID when itmCode.Id is non-empty. Otherwise it deletes by Code and Category
        /// together, which removes every row with that pair whatever its CATEGORY_CODE or MAPCODE.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sWhere = string.Empty;
            if (!string.IsNullOrEmpty(itmCode.Id))
            {
                dParams.Add("ID", itmCode.Id);
                sWhere = " where ID=" + DbConn.ParamSyntax + "ID";
            }
            else
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
                dParams.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
                sWhere = " where CODE =" + DbConn.ParamSyntax + "CODE"
                    + " and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            }

            // string.Format inserts only the where clause; the values stay in dParams.
            string sQuery = "delete from CODE {0}";
            sQuery = string.Format(sQuery, sWhere);

            bool bRst = DbConn.ExecuteNonQuery(sQuery, bWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }
        #endregion

        #region Obsolete
        /// <summary>
        /// Counts CODE rows in one category, optionally narrowed to one code, into a table named
        /// CodeItemCount. A null category is sent as an empty string, so it counts rows whose
        /// CATEGORY is empty rather than all rows. itemCount stays unchanged when no row comes
        /// back.
        /// </summary>
        [Obsolete("The recommended alternative is GetItemCount(ref DbConnect DbConn, Parameter prmCode, ref int iItemCount).")]
        public bool OpenTableCodeItemCount(ref DbConnect DbConn, bool bIsWithTrans, string category, string code, ref int itemCount)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", category ?? string.Empty);
            string sWhere = " where CATEGORY=" + DbConn.ParamSyntax + "CATEGORY ";
            if (!string.IsNullOrEmpty(code))
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", code);
                sWhere += " and CODE=" + DbConn.ParamSyntax + "CODE ";
            }

            string sQuery = "select count(ID) from CODE {0}";
            sQuery = string.Format(sQuery, sWhere);

            string sTblCount = "CodeItemCount";
            bool bRst = DbConn.OpenTable(sQuery, false, sTblCount, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRst;
            }

            DataTable dtbl = DbConn.dbDataSet.Tables[sTblCount];
            if (dtbl != null && dtbl.Rows.Count > 0)
            {
                itemCount = int.Parse(dtbl.Rows[0][0].ToString());
            }
            return bRst;
        }

        /// <summary>
        /// Category-only form, ordered by [DESC] and then CODE.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCode(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory)
        {
            return OpenTableCode(ref DbConn, bWithTrans, sTableName, sCategory, "", "", "", "", "");
        }

        /// <summary>
        /// Passes sOrderBy through. Only DESC, in any letter case, changes the order.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCode(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory, string sOrderBy)
        {
            return OpenTableCode(ref DbConn, bWithTrans, sTableName, sCategory, "", "", "", "", sOrderBy);
        }

        /// <summary>
        /// Runs the full form with sSubSQL as an extra raw condition and no employee join.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCode(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory, string sOrderBy, string sSubSQL)
        {
            return OpenTableCode(ref DbConn, bWithTrans, sTableName, sCategory, "", "", "", "", "", sSubSQL, false);
        }

        /// <summary>
        /// Orders by [DESC] alone instead of [DESC] then CODE.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCodeOrderByDesc(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory)
        {
            return OpenTableCode(ref DbConn, bWithTrans, sTableName, sCategory, "", "", "", "", "DESC");
        }

        /// <summary>
        /// Same ordering, restricted to one code.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCodeOrderByDesc(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCategory, string code)
        {
            return OpenTableCode(ref DbConn, bWithTrans, sTableName, sCategory, code, "", "", "", "DESC");
        }

        /// <summary>
        /// Nine-argument form with no extra condition and no employee join.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCode(ref DbConnect DbConn, bool bIsWithTrans, string tableName, string category, string code, string mapCode, string desc, string categoryCode,
            string orderBy)
        {
            return OpenTableCode(ref DbConn, bIsWithTrans, tableName, category, code, mapCode, desc, categoryCode, orderBy, "", false);
        }

        /// <summary>
        /// Central obsolete reader. Each non-empty filter becomes a parameterised condition, and
        /// sSubQuery is appended as raw SQL text. bJoinEmpTbl adds an inner join to EMPLOYEE on
        /// [DESC]=EMP_NO, which drops codes that match no employee. Rows go to DbConn.dbDataSet
        /// under tableName.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCode(ref DbConnect DbConn, bool bIsWithTrans, string tableName, string category, string code, string mapCode, string desc, string categoryCode
            , string orderBy, string sSubQuery, bool bJoinEmpTbl)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sWhere = "";

            if (!string.IsNullOrEmpty(category))
            {
                dParams.Add(DbConn.ParamSyntax + "CATEGORY", category);
                sWhere = " where c.CATEGORY=" + DbConn.ParamSyntax + "CATEGORY ";
            }

            if (!string.IsNullOrEmpty(code))
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", code);
                sWhere += (sWhere.Length > 0 ? " and " : " where ") + "c.CODE=" + DbConn.ParamSyntax + "CODE ";
            }

            if (!string.IsNullOrEmpty(mapCode))
            {
                dParams.Add(DbConn.ParamSyntax + "MAPCODE", mapCode);
                sWhere += (sWhere.Length > 0 ? " and " : " where ") + "c.MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
            }

            if (!string.IsNullOrEmpty(desc))
            {
                dParams.Add(DbConn.ParamSyntax + "DESCR", desc);
                sWhere += (sWhere.Length > 0 ? " and " : " where ") + "[DESC]=" + DbConn.ParamSyntax + "DESCR";
            }

            if (!string.IsNullOrEmpty(categoryCode))
            {
                dParams.Add(DbConn.ParamSyntax + "CATEGORY_CODE", categoryCode);
                sWhere += (sWhere.Length > 0 ? " and " : " where ") + "c.CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE";
            }

            // sSubQuery must be a bare condition without a leading where or and. The right keyword
            // is chosen from whether earlier filters exist.
            if (!string.IsNullOrEmpty(sSubQuery))
            {
                if (!string.IsNullOrEmpty(sWhere))
                {
                    sWhere += " and ";
                }
                else
                {
                    sWhere += " where ";
                }

                if (bJoinEmpTbl)
                {
                    // With EMPLOYEE joined, the whole text is upper-cased and COMPANY_CODE is
                    // qualified with the EMPLOYEE table. Literals are upper-cased too. Example:
                    // company_code='abc' becomes EMPLOYEE.COMPANY_CODE='ABC'.
                    sWhere += sSubQuery.ToUpper().Replace("COMPANY_CODE", "EMPLOYEE.COMPANY_CODE");
                }
                else
                    sWhere += sSubQuery;
            }

            // The default order is [DESC] then CODE. DESC in orderBy drops the CODE tie-breaker.
            string sOrderBy = " order by [DESC],CODE ";
            if (!string.IsNullOrEmpty(orderBy) && orderBy.Equals("DESC", StringComparison.CurrentCultureIgnoreCase))
            {
                sOrderBy = " order by [DESC] ";
            }

            // Unlike Open's default list, this one includes E_APPR.
            string sQuery = "select c.CODE,[DESC],c.CATEGORY,c.DAY,c.MAPCODE"
                + ",c.SUP1,c.SUP2,c.SUP3,c.SUP4,c.SUP5,c.SUP6,c.PH,c.CH,c.ADV_ON,c.S_SUP1,c.S_SUP2,c.MCODE,c.ID,c.E_APPR from CODE as c ";

            if (bJoinEmpTbl)
            {
                sQuery += " inner join EMPLOYEE on [DESC]=EMP_NO";
            }

            sQuery += "{0} {1}";
            sQuery = string.Format(sQuery, sWhere, sOrderBy);

            bool bRst = DbConn.OpenTable(sQuery, bIsWithTrans, tableName, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Loads the [DESC] of every code that names sSupNo in any of SUP1..SUP6 into sTableName.
        /// An empty sSupNo returns false with a fixed message and runs no query.
        /// </summary>
        [Obsolete("The recommended alternative is GetDescription(ref DbConnect DbConn, Parameter prmCode, ref string sDesc).")]
        public bool OpenTableCodeFromSup(ref DbConnect dbConn, string sSupNo, string sTableName)
        {
            string sQuery = "";
            if (!string.IsNullOrEmpty(sSupNo))
            {
                Dictionary<string, object> dParams = new Dictionary<string, object>();
                // Six prefixed parameters with the same value, one for each marker in the
                // or-group.
                for (int iSup = 1; iSup <= 6; iSup++)
                    dParams.Add(dbConn.ParamSyntax + "SUPNO" + iSup, sSupNo);
                sQuery = "select [DESC] from CODE where (SUP1 =" + dbConn.ParamSyntax + "SUPNO1 or SUP2 =" + dbConn.ParamSyntax + "SUPNO2 or SUP3 =" + dbConn.ParamSyntax + "SUPNO3"
                    + " or SUP4 =" + dbConn.ParamSyntax + "SUPNO4 or SUP5 =" + dbConn.ParamSyntax + "SUPNO5 or SUP6 =" + dbConn.ParamSyntax + "SUPNO6)";

                bool bRst = dbConn.OpenTable(sQuery, false, sTableName, dParams);
                if(!bRst)
                {
                    ErrMsg = dbConn.ErrMsg;
                }
                return bRst;
            }
            else
            {
                ErrMsg = "No Supervisor Parameter";
                return false;
            }
        }

        /// <summary>
        /// Positional-argument form of Open with Field.ApprFlow. Category is always a condition,
        /// even when empty. Employee details come from a left join on [DESC]=EMP_NO, so codes with
        /// no matching employee keep null employee columns. Each SUPn is followed by a blank
        /// SUPn_NAME column in the result.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableApprovalCode(ref DbConnect DbConn, bool bIsWithTrans, string tableName, string category, string code, string mapCode, string desc, string categoryCode,
            string orderBy)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", category);
            string sWhere = " where C.CATEGORY=" + DbConn.ParamSyntax + "CATEGORY ";

            if (!string.IsNullOrEmpty(code))
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", code);
                sWhere += " and C.CODE=" + DbConn.ParamSyntax + "CODE ";
            }

            if (!string.IsNullOrEmpty(mapCode))
            {
                dParams.Add(DbConn.ParamSyntax + "MAPCODE", mapCode);
                sWhere += " and C.MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
            }

            if (!string.IsNullOrEmpty(desc))
            {
                dParams.Add(DbConn.ParamSyntax + "DESCR", desc);
                sWhere += " and C.[DESC]=" + DbConn.ParamSyntax + "DESCR";
            }

            if (!string.IsNullOrEmpty(categoryCode))
            {
                dParams.Add(DbConn.ParamSyntax + "CATEGORY_CODE", categoryCode);
                sWhere += " and C.CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE";
            }

            // Orders by C.CODE unless orderBy is DESC, in any letter case.
            string sOrderBy = " order by C.CODE ";
            if (!string.IsNullOrEmpty(orderBy) && orderBy.Equals("DESC", StringComparison.CurrentCultureIgnoreCase))
            {
                sOrderBy = " order by C.[DESC] ";
            }

            string sQuery = "select C.CODE,E.EMP_NAME,E.EMAIL_AC_NO,E.EMP_ALIAS,E.NEW_IC,E.DEPARTMENT_CODE,E.SECTION_CODE"
                + ",C.[DESC],C.DAY,C.MAPCODE"
                + ",C.SUP1,'' as SUP1_NAME,C.SUP2,'' as SUP2_NAME,C.SUP3,'' as SUP3_NAME, C.SUP4,'' as SUP4_NAME, C.SUP5,'' as SUP5_NAME, C.SUP6,'' as SUP6_NAME"
                + " from CODE C left join EMPLOYEE E on C.[DESC]=E.EMP_NO {0} {1}";
            sQuery = string.Format(sQuery, sWhere, sOrderBy);

            bool bRst = DbConn.OpenTable(sQuery, bIsWithTrans, tableName, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Returns the trimmed [DESC] for the code in the category. When the query fails or finds
        /// no row, it returns sCode itself, and a failure is not recorded in ErrMsg. Example: code
        /// "X9" with no matching CODE row returns "X9".
        /// </summary>
        [Obsolete("The recommended alternative is GetDescription(ref DbConnect DbConn, Parameter prmCode, ref string sDesc).")]
        public string GetDescription(ref DbConnect DbConn, bool bWithTrans, string sCategory, string sCode)
        {
            string sDesc = sCode;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CODE", sCode ?? string.Empty);
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", sCategory ?? string.Empty);
            string sSQL = "select [DESC] from CODE where CODE = " + DbConn.ParamSyntax + "CODE and CATEGORY = " + DbConn.ParamSyntax + "CATEGORY order by CODE";

            string sTableName = "CodeDesc";
            if (DbConn.OpenTable(sSQL, bWithTrans, sTableName, dParams))
            {
                DataTable dtbl = DbConn.dbDataSet.Tables[sTableName];
                if (dtbl != null && dtbl.Rows.Count > 0)
                    sDesc = dtbl.Rows[0][0].ToString().Trim();
            }

            return sDesc;
        }

        /// <summary>
        /// Runs the full profile reader with no group id.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCodeProfile(ref DbConnect DbConn, bool transaction, string sTableName, string category, string code, string description)
        {
            return OpenTableCodeProfile(ref DbConn, transaction, sTableName, null, category, code, description);
        }

        /// <summary>
        /// Reads CATEGORY, CODE and [DESC] for one category, optionally narrowed by code and
        /// description, ordered by [DESC]. The category condition is always present, whatever the
        /// other arguments.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenTableCodeProfile(ref DbConnect DbConn, bool transaction, string sTableName, string sGroupId, string category, string code, string description)
        {
            bool blnRest = false;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sCondition = string.Empty;

            if (!string.IsNullOrEmpty(code))
            {
                sCondition += " and CODE =" + DbConn.ParamSyntax + "CODE";
                dParams.Add(DbConn.ParamSyntax + "CODE", code);
            }

            if (!string.IsNullOrEmpty(description))
            {
                sCondition += " and [DESC] = " + DbConn.ParamSyntax + "DESC";
                dParams.Add(DbConn.ParamSyntax + "DESC", description);
            }

            string sql = "select CATEGORY, CODE, [DESC] from CODE where CATEGORY = " + DbConn.ParamSyntax
                        + "CATEGORY " + sCondition
                        + " order by [DESC]";
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", category);
            blnRest = DbConn.OpenTable(sql, transaction, sTableName, dParams);

            if (!blnRest)
                ErrMsg = DbConn.ErrMsg;
            return blnRest;
        }

        /// <summary>
        /// Insert variant that also writes E_APPR and ISACTIVE. Values are passed as they are,
        /// without the null-to-empty mapping that Insert applies.
        /// </summary>
        [Obsolete("The recommended alternative is Insert(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode).")]
        public bool InsertTableCodeProfile(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParms = new Dictionary<string, object>();
            dParms.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            dParms.Add(DbConn.ParamSyntax + "DESCR", itmCode.Description);
            dParms.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            dParms.Add(DbConn.ParamSyntax + "MAPCODE", itmCode.MapCode);
            dParms.Add(DbConn.ParamSyntax + "CATEGORY_CODE", itmCode.CategoryCode);
            dParms.Add(DbConn.ParamSyntax + "SUP1", itmCode.Sup);
            dParms.Add(DbConn.ParamSyntax + "SUP2", itmCode.Sup2);
            dParms.Add(DbConn.ParamSyntax + "SUP3", itmCode.Sup3);
            dParms.Add(DbConn.ParamSyntax + "SUP4", itmCode.Sup4);
            dParms.Add(DbConn.ParamSyntax + "SUP5", itmCode.Sup5);
            dParms.Add(DbConn.ParamSyntax + "SUP6", itmCode.Sup6);
            dParms.Add(DbConn.ParamSyntax + "PH", itmCode.PH);
            dParms.Add(DbConn.ParamSyntax + "CH", itmCode.CH);
            dParms.Add(DbConn.ParamSyntax + "ADV_ON", itmCode.ADV_ON);
            dParms.Add(DbConn.ParamSyntax + "S_SUP1", itmCode.S_Sup1);
            dParms.Add(DbConn.ParamSyntax + "S_SUP2", itmCode.S_Sup2);
            dParms.Add(DbConn.ParamSyntax + "MCODE", itmCode.MCode);
            dParms.Add(DbConn.ParamSyntax + "E_APPR", itmCode.EAPPR);

            // IsActive defaults to "1" when empty and is trimmed otherwise, so " 0 " is stored as
            // "0".
            string sActive = string.IsNullOrEmpty(itmCode.IsActive) ? "1" : itmCode.IsActive.Trim();
            dParms.Add(DbConn.ParamSyntax + "ISACTIVE", sActive);

            string sSQL = "insert into CODE ( CODE,[DESC],CATEGORY,CATEGORY_CODE,MAPCODE,SUP1,SUP2,SUP3,SUP4,SUP5,SUP6,PH,CH,ADV_ON,S_SUP1,S_SUP2,MCODE,E_APPR,ISACTIVE) values ( " + DbConn.ParamSyntax + "CODE," + DbConn.ParamSyntax + "DESCR" + "," + DbConn.ParamSyntax + "CATEGORY" + "," + DbConn.ParamSyntax + "CATEGORY_CODE" + "," + DbConn.ParamSyntax + "MAPCODE" + "," + DbConn.ParamSyntax + "SUP1" + "," + DbConn.ParamSyntax + "SUP2" + "," + DbConn.ParamSyntax + "SUP3" + "," + DbConn.ParamSyntax + "SUP4" + "," + DbConn.ParamSyntax + "SUP5" + "," + DbConn.ParamSyntax + "SUP6" + "," + DbConn.ParamSyntax + "PH" + "," + DbConn.ParamSyntax + "CH" + "," + DbConn.ParamSyntax + "ADV_ON" + "," + DbConn.ParamSyntax + "S_SUP1" + "," + DbConn.ParamSyntax + "S_SUP2" + "," + DbConn.ParamSyntax + "MCODE" + "," + DbConn.ParamSyntax + "E_APPR" + "," + DbConn.ParamSyntax + "ISACTIVE" + ")";

            bool bRst = DbConn.ExecuteNonQuery(sSQL, bIsWithTrans, dParms);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Takes the same two paths as Update with sUpdateFlag. "0" writes SUP1..SUP3 into EMPLOYEE
        /// for the EMP_NO equal to Description. Any other value updates the CODE row matched by
        /// code, description, category, category code and optional MAPCODE. E_APPR is set only when
        /// itmCode.EAPPR is non-empty, so an empty value leaves the stored one as it was. MCODE and
        /// SELECTED are not touched here.
        /// </summary>
        [Obsolete("The recommended alternative is Update(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode).")]
        public bool UpadateTableCodeItem(ref DbConnect DbConn, bool bIsWithTrans, CodeItem itmCode, string flag)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "DESCR", itmCode.Description);
            dParams.Add(DbConn.ParamSyntax + "SUP1", itmCode.Sup);
            dParams.Add(DbConn.ParamSyntax + "SUP2", itmCode.Sup2);
            dParams.Add(DbConn.ParamSyntax + "SUP3", itmCode.Sup3);
            if (!string.IsNullOrEmpty(itmCode.EAPPR))
            {
                dParams.Add(DbConn.ParamSyntax + "E_APPR", itmCode.EAPPR);
            }
            if (flag != "0")
            {
                dParams.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
                dParams.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
                dParams.Add(DbConn.ParamSyntax + "CATEGORY_CODE", itmCode.CategoryCode);
                dParams.Add(DbConn.ParamSyntax + "SUP4", itmCode.Sup4);
                dParams.Add(DbConn.ParamSyntax + "SUP5", itmCode.Sup5);
                dParams.Add(DbConn.ParamSyntax + "SUP6", itmCode.Sup6);
                dParams.Add(DbConn.ParamSyntax + "PH", itmCode.PH);
                dParams.Add(DbConn.ParamSyntax + "CH", itmCode.CH);
                dParams.Add(DbConn.ParamSyntax + "ADV_ON", itmCode.ADV_ON);
                dParams.Add(DbConn.ParamSyntax + "S_SUP1", itmCode.S_Sup1);
                dParams.Add(DbConn.ParamSyntax + "S_SUP2", itmCode.S_Sup2);
            }

            if (flag != "0" && !string.IsNullOrEmpty(itmCode.MapCode))
            {
                dParams.Add(DbConn.ParamSyntax + "MAPCODE", itmCode.MapCode);
            }
            string sUpQry = "update CODE set SUP1=" + DbConn.ParamSyntax + "SUP1" + ",SUP2=" + DbConn.ParamSyntax + "SUP2" + ",SUP3=" + DbConn.ParamSyntax + "SUP3"
                + ", SUP4=" + DbConn.ParamSyntax + "SUP4" + ",SUP5=" + DbConn.ParamSyntax + "SUP5" + ",SUP6=" + DbConn.ParamSyntax + "SUP6"
                + ", PH=" + DbConn.ParamSyntax + "PH" + ",CH=" + DbConn.ParamSyntax + "CH" + ",ADV_ON=" + DbConn.ParamSyntax + "ADV_ON"
                + ",  S_SUP1=" + DbConn.ParamSyntax + "S_SUP1" + ",S_SUP2=" + DbConn.ParamSyntax + "S_SUP2 ";

            // Uses the same emptiness test as the parameter above, so the marker and its parameter
            // always appear together.
            if (!string.IsNullOrEmpty(itmCode.EAPPR))
            {
                sUpQry += " ,  E_APPR=" + DbConn.ParamSyntax + "E_APPR";
            }

            sUpQry += " where CODE =" + DbConn.ParamSyntax + "CODE" + " and [DESC] =" + DbConn.ParamSyntax + "DESCR" + " and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY" + " and CATEGORY_CODE=" + DbConn.ParamSyntax + "CATEGORY_CODE";
            // Discards the CODE statement, including any E_APPR assignment.
            if (flag == "0")
            {
                sUpQry = "update EMPLOYEE set SUPERVISOR_CODE=" + DbConn.ParamSyntax + "SUP1" + ",SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUP2" + ",SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUP3"
+ " where EMP_NO =" + DbConn.ParamSyntax + "DESCR";
            }
            if (flag != "0" && !string.IsNullOrEmpty(itmCode.MapCode))
            {
                sUpQry += " and MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
            }
            bool bRst = DbConn.ExecuteNonQuery(sUpQry, bIsWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Updates [DESC], MAPCODE, MCODE and ISACTIVE of every row with the given CODE and
        /// CATEGORY. ISACTIVE follows the same default-to-"1" rule as InsertTableCodeProfile.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool UpadateTableCodeProfile(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            dParams.Add(DbConn.ParamSyntax + "DESCR", itmCode.Description);
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            dParams.Add(DbConn.ParamSyntax + "MAPCODE", itmCode.MapCode);
            dParams.Add(DbConn.ParamSyntax + "MCODE", itmCode.MCode);
            string sActive = string.IsNullOrEmpty(itmCode.IsActive) ? "1" : itmCode.IsActive.Trim();
            dParams.Add(DbConn.ParamSyntax + "ISACTIVE", sActive);
            string sUpQry = "update CODE set [DESC] =" + DbConn.ParamSyntax + "DESCR" 
                + ",MAPCODE=" + DbConn.ParamSyntax + "MAPCODE" + ", MCODE=" + DbConn.ParamSyntax + "MCODE" + ", ISACTIVE=" + DbConn.ParamSyntax + "ISACTIVE" 
                +" where CODE =" + DbConn.ParamSyntax + "CODE" + " and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY ";            
            bool bRst = DbConn.ExecuteNonQuery(sUpQry, bWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Deletes every row with itmCode's CODE and CATEGORY.
        /// </summary>
        [Obsolete("The recommended alternative is Delete(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode).")]
        public bool DeleteTableCodeProfile(ref DbConnect DbConn, bool bWithTrans, CodeItem itmCode)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CODE", itmCode.Code);
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", itmCode.Category);
            string sUpQry = "delete from CODE where CODE =" + DbConn.ParamSyntax + "CODE" + " and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            bool bRst = DbConn.ExecuteNonQuery(sUpQry, bWithTrans, dParams);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Runs SELECT ViewTable FROM CODE, adding the where clause from GenerateQueryCodeTable and
        /// liCodeItem.OrderBy verbatim, and fills dtCode. ViewTable must be a column list, and
        /// OrderBy must carry its own order by keyword or be empty. Any exception yields false.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool OpenCodeTable(ref DbConnect dbConn, CodeItem liCodeItem, ref DataTable dtCode)
        {
            try
            {
                string sSql = "";

                // viewtable
                string selectField = liCodeItem.ViewTable;

                // where query
                string whereQuery = "";
                if (!GenerateQueryCodeTable(liCodeItem, ref whereQuery))
                {
                    sErrMsg = "#error : GenerateQueryEmpLeaveTable.";
                    return false;
                }
                // The generated text has no WHERE keyword; it is added only when at least one
                // condition exists.
                if (whereQuery.Trim() != "")
                    whereQuery = " WHERE " + whereQuery + " ";

                // order by
                string orderQuery = liCodeItem.OrderBy;

                // The statement is plain text with the values embedded as literals, so no
                // parameters are passed.
                sSql = "SELECT " + selectField + " FROM CODE " + whereQuery + " " + orderQuery;

                bool bRst = dbConn.OpenTable(sSql, ref dtCode);
                if (!bRst)
                    ErrMsg = dbConn.ErrMsg;
                return bRst;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a where body, without the keyword, from liCodeItem's Category, CompanyCode,
        /// LeaveScheme and Code, joined with AND. Values are embedded as quoted literals after
        /// SqlLiteral doubles their single quotes. A null field is not equal to "", so it passes
        /// the tests below and becomes an empty literal. Example: Category "SEC" with Code "O'B"
        /// gives CATEGORY = 'SEC' AND CODE='O''B'.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode).")]
        public bool GenerateQueryCodeTable(CodeItem liCodeItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liCodeItem.Category != "")
                    sQuery = " CATEGORY = '" + SqlLiteral(liCodeItem.Category) + "'";

                if (liCodeItem.CompanyCode != "")
                {
                    // if query for this company with condition COMPANY_CODE is empty string or NULL
                    if (liCodeItem.CompanyCode == "NULL")
                        sQuery += sQuery.Length > 0 ? " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " : " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
                    else
                        sQuery += sQuery.Length > 0 ? " AND COMPANY_CODE='" + SqlLiteral(liCodeItem.CompanyCode) + "' " : " COMPANY_CODE='" + SqlLiteral(liCodeItem.CompanyCode) + "' ";
                }

                // NULL is matched case-sensitively here, unlike in Open.
                if (liCodeItem.LeaveScheme != "")
                {
                    if (liCodeItem.LeaveScheme == "NULL")
                        sQuery += sQuery.Length > 0 ? " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) " : " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
                    else
                        sQuery += sQuery.Length > 0 ? " AND LEAVE_SCHEME='" + SqlLiteral(liCodeItem.LeaveScheme) + "' " : " LEAVE_SCHEME='" + SqlLiteral(liCodeItem.LeaveScheme) + "' ";
                }

                if (liCodeItem.Code != "")
                {
                    sQuery += sQuery.Length > 0 ? " AND CODE='" + SqlLiteral(liCodeItem.Code) + "' " : " CODE='" + SqlLiteral(liCodeItem.Code) + "' ";
                }
            }
            catch
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Doubles each single quote so a quote inside the value stays part of the surrounding
        /// literal, and maps null to an empty string. Example: it's becomes it''s.
        /// </summary>
        private static string SqlLiteral(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs the full form with no map code.
        /// </summary>
        public bool OpenActiveCodeByEmployee(ref DbConnect DbConn, string sTableName, string sCategory
            , string sEmpCodeCol, string sEApplication, string sEmpNo, string sRole, string sAdmQuery, string sApprovalTable)
        {
            return OpenActiveCodeByEmployee(ref DbConn, sTableName, sCategory, sEmpCodeCol, sEApplication, sEmpNo, sRole, sAdmQuery, sApprovalTable, null);
        }
        /// <summary>
        /// Lists CODE and [DESC] of codes in a category that appear in the EMPLOYEE column
        /// sEmpCodeCol, limited to the employees the role condition allows. sEmpCodeCol goes into
        /// the SQL as a column name, and the role condition as raw text. With no piece set, every
        /// CODE row is read; with any piece, blank and null codes are excluded too. ErrMsg is
        /// overwritten even on success.
        /// </summary>
        public bool OpenActiveCodeByEmployee(ref DbConnect DbConn, string sTableName, string sCategory
            , string sEmpCodeCol, string sEApplication, string sEmpNo, string sRole, string sAdmQuery, string sApprovalTable, string sMapCode )
        {
            QueryAdapter adpt = new QueryAdapter();
            bool bRst = false;
            Dictionary<string, object> dParams = new Dictionary<string, object>();

            string sQuery = "select CODE,[DESC] from CODE";
            string sSubQuery = "";
            // Its result is placed after where inside the EMPLOYEE subquery; an empty result means
            // no restriction.
            string sAdmQry = GetSubSqlByRole(sEmpNo, sRole, sAdmQuery, sApprovalTable, sEApplication, sMapCode);
            if (!string.IsNullOrEmpty(sEmpCodeCol))
            {
                // Each piece starts with and, so the fixed prefix added below must come before
                // them.
                sSubQuery += " and CODE in (select distinct " + sEmpCodeCol + " from EMPLOYEE";
                if (!string.IsNullOrEmpty(sAdmQry))
                {
                    sSubQuery += " where " + sAdmQry + ")";
                }
                else
                    sSubQuery += ")";
            }
            if (!string.IsNullOrEmpty(sCategory))
            {
                dParams.Add("CATEGORY", sCategory);
                sSubQuery += " and CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
            }

            // The prefix is added only when at least one piece exists. Example: where CODE is not
            // null and CODE<>'' and CATEGORY = <p>CATEGORY.
            if (!string.IsNullOrEmpty(sSubQuery))
                sQuery += " where CODE is not null and CODE<>''" + sSubQuery;
            sQuery += " order by [DESC],CODE";


            bRst = DbConn.OpenTable(sQuery, sTableName, dParams);
            ErrMsg = DbConn.ErrMsg;
            return bRst;
        }

        /// <summary>
        /// Loads CATEGORYTABLE rows ordered by CODEDESC: all of them when sCategory is empty, or
        /// only the one whose CODE matches. The CODE parameter is added even when the condition is
        /// not, and the statement then leaves it unused.
        /// </summary>
        public bool OpenCategoryTable(ref DbConnect DbConn, string sTblName, string sCategory)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CODE", sCategory);
            string sSql = "select * from CATEGORYTABLE";
            if (!string.IsNullOrEmpty(sCategory))
            {
                sSql += " where CODE = " + DbConn.ParamSyntax + "CODE";
            }
            sSql += " order by [CODEDESC]";

            bool bRst = DbConn.OpenTable(sSql, false, sTblName, dParams);
            if (!bRst)
                ErrMsg = DbConn.ErrMsg;
            return bRst;
        }

        /// <summary>
        /// Reads the codes of one category with a display column CODE_DESC built from the trimmed
        /// [DESC] and CODE, for example "Finance [FIN]". When sColNameInEmployee is set, only codes
        /// used in that EMPLOYEE column are kept, optionally restricted by the raw condition
        /// sUserAdminQuery.
        /// </summary>
        public bool GetCodeLinkByEmployee(ref DbConnect DbConn, string sTblName, string category
            , string sUserAdminQuery, string sColNameInEmployee)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DbConn.ParamSyntax + "CATEGORY", category);
            string sSql = "Select CODE,[DESC],CATEGORY,RTRIM(LTRIM([DESC]))+' ['+RTRIM(LTRIM(CODE))+']' AS CODE_DESC from Code where CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
            if (!string.IsNullOrEmpty(sColNameInEmployee))
            {
                sSql += " and CODE in (select distinct " + sColNameInEmployee + " from employee";
                if (!string.IsNullOrEmpty(sUserAdminQuery))
                {
                    sSql += " where " + sUserAdminQuery;
                }
                sSql += ")";
            }
            sSql += " order by [DESC]";

            bool bRst = DbConn.OpenTable(sSql, false, sTblName, dParams);
            if (!bRst)
                ErrMsg = DbConn.ErrMsg;
            return bRst;
        }

        /// <summary>As GetCodeLinkByEmployee, over the employees not terminated only.</summary>
        public bool GetActiveCodeLinkByEmployee(ref DbConnect DbConn, string sTblName, string category
            , string sUserAdminQuery, string sColNameInEmployee)
        {
            // The caller's condition is wrapped in parentheses so an or inside it stays grouped.
            // Example: "A=1 or B=2" becomes "(A=1 or B=2) and TERMINATION_DATE is null".
            return GetCodeLinkByEmployee(ref DbConn, sTblName, category, (string.IsNullOrEmpty(sUserAdminQuery) ? "" : "(" + sUserAdminQuery + ") and ") + "TERMINATION_DATE is null", sColNameInEmployee);
        }

        /// <summary>
        /// Distinct section codes (category SEC) that at least one employee is assigned to. The
        /// list can be limited to an inclusive DEPARTMENT_CODE range compared as strings. It is
        /// sorted by description only when bOrderByDesc is true; otherwise no order is requested.
        /// </summary>
        public bool GetSectionCode(ref DbConnect DbConn, string sTblName, bool bOrderByDesc, string sFromDept, string sToDept)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sSql = "select distinct (C.[DESC]),C.CODE from CODE as C , EMPLOYEE as E where C.CATEGORY='SEC' and C.CODE = E.SECTION_CODE";
            if (!string.IsNullOrEmpty(sFromDept))
            {
                dParams.Add("DEPARTMENT_CODE", sFromDept);
                sSql += " and  E.DEPARTMENT_CODE >=" + DbConn.ParamSyntax + "DEPARTMENT_CODE";
            }
            if (!string.IsNullOrEmpty(sToDept))
            {
                dParams.Add("DEPARTMENT_CODETO", sToDept);
                sSql += " and  E.DEPARTMENT_CODE <=" + DbConn.ParamSyntax + "DEPARTMENT_CODETO";
            }

            if (bOrderByDesc)
                sSql += " order by c.[DESC]";

            bool bRst = DbConn.OpenTable(sSql, sTblName, dParams);
            if (!bRst)
                ErrMsg = DbConn.ErrMsg;
            return bRst;
        }

        /// <summary>
        /// Codes of the category that employees carry in SECTION_CODE for SEC or DEPARTMENT_CODE
        /// for DEP, counting employees with no termination date or one on or after
        /// sTerminationDate. Only those two categories, in any letter case, pick an employee
        /// column, so callers must pass one of them.
        /// </summary>
        public bool GetActiveCodeTable(ref DbConnect DbConn, string sTblName, string sCateory, string sTerminationDate)
        {
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sSql = string.Empty;
            string sColEmp = string.Empty;
            string sSqlParams = string.Empty;

            if (sCateory.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                sColEmp = "SECTION_CODE";
            else if (sCateory.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                sColEmp = "DEPARTMENT_CODE";

            dParams.Add("TERMINATION_DATE", sTerminationDate);
            dParams.Add("CATEGORY", sCateory);

            sSql = "select CODE,[DESC] from CODE where CODE in (select distinct " + sColEmp + " from EMPLOYEE where ";
            sSql += " TERMINATION_DATE is null or TERMINATION_DATE>=" + DbConn.ParamSyntax + "TERMINATION_DATE) ";
            sSql += " and  CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";

            bool bRst = DbConn.OpenTable(sSql, sTblName, dParams);
            if (!bRst)
                ErrMsg = DbConn.ErrMsg;
            return bRst;
        }

        /// <summary>
        /// Records an Update audit labelled "Update Code" through the generic SaveAudit, comparing
        /// the old row with the new item. ErrMsg is taken from dbConn on failure.
        /// </summary>
        public bool SaveAudit(ref DbConnect dbConn, CodeItem itmCode, DataRow drOldTimeSheet)
        {
            bool bRst = true;
            bRst = SaveAudit<CodeItem>(ref dbConn, AuditAction.Update
                    , "Update Code", drOldTimeSheet, itmCode);
            if (!bRst)
                ErrMsg = dbConn.ErrMsg;
            return bRst;
        }

        /// <summary>
        /// Sets bIsUsed to whether any row of sCheckTblName has sCheckColName equal to sCode. The
        /// table and column names go into the SQL as given, and the parameter is named after the
        /// column. The return value only reports whether the query ran, so read bIsUsed for the
        /// answer. An empty sCode returns false without querying.
        /// </summary>
        public bool IsCodeInUsed(ref DbConnect DbConn, ref bool bIsUsed, string sCheckTblName, string sCheckColName, string sCode)
        {
            if (string.IsNullOrEmpty(sCode))
            {
                ErrMsg = "Code parameter is not allow null to give into IsCodeInUsed function.";
                return false;
            }

            // The \r separators serve as whitespace between the clauses.
            string sSql = "select distinct " + sCheckColName +
                          "\rfrom " + sCheckTblName +
                          "\rwhere " + sCheckColName + "=" + DbConn.ParamSyntax + sCheckColName;
            Dictionary<string, object> dParms = new Dictionary<string, object>();
            dParms.Add(DbConn.ParamSyntax + sCheckColName, sCode);

            bool bRst = DbConn.OpenTable(sSql, false, sCheckTblName, dParms);
            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRst;
            }

            // The rows sit in the data-set table named after the checked table.
            if (DbConn.dbDataSet.Tables[sCheckTblName].Rows.Count > 0)
                bIsUsed = true;
            else
                bIsUsed = false;
            return bRst;
        }

        /// <summary>
        /// Loads project codes into the data-set table CODETABLE, exposing DESCRIPTION as [DESC] so
        /// code expecting CODE-table column names can read it. DISTINCT applies to the code and
        /// description pair, not to CODE alone, so a code with two descriptions appears twice.
        /// </summary>
        public bool OpenBRIRENEXProjectCode(ref DbConnect DbConn)
        {
            bool bRst;

            string sSql = "SELECT DISTINCT(CODE),DESCRIPTION AS [DESC] FROM BRIRENEX_PROJECT";

            bRst = DbConn.OpenTable(sSql, "CODETABLE");

            if (!bRst)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRst;
            }
            return bRst;
        }
        #endregion

    }
}
