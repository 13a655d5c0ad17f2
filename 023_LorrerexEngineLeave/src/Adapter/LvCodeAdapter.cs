/*
 * Reads and writes rows of the CODE table for the leave engine, using the connection helpers,
 * DbConn, ErrMsg and GetQueryToGenerate inherited from EngineLeavePage. Callers fill a Parameter,
 * which holds a Query of filter or column values plus Field and OrderBy selectors. Open, Insert,
 * Update and Delete each open the database and pass the Parameter to GenerateQuery, which builds
 * the WHERE, column, value or SET text and a dictionary of bound values. Each then formats and
 * runs one statement, closes the database, and on failure returns false with the reason in ErrMsg.
 * GetEntpQuery loads LEA codes for an employee, and GetEntpTable falls back from
 * company-and-scheme rows to default rows until one read returns data.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LvCodeAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name formatted into the SQL of Open, Insert, Update and Delete and into their
        /// error messages.
        /// </summary>
        private string sTable = "CODE";
        
        /// <summary>
        /// Filter and column values for one call. An empty string or an Id of 0 counts as not set,
        /// because GenerateQuery skips it. A few strings also accept marker values that
        /// GenerateQuery turns into literal conditions instead of bound values.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// A filter for Open and Delete only. Update uses it as its own WHERE ID= key, and
            /// Insert does not send it.
            /// </summary>
            public int Id = 0;
            public string Category = string.Empty;
            /// <summary>
            /// When opening or deleting, the marker NOTNULL becomes a condition that CODE is
            /// neither null nor empty, instead of a match on that text. On insert or update NOTNULL
            /// is sent as ordinary text.
            /// </summary>
            public string Code = string.Empty;
            /// <summary>
            /// An excluding filter, used only by Open and Delete. Its value is written straight
            /// into the SQL text with each single quote doubled, not passed as a bound value; for
            /// example A'B becomes CODE&lt;&gt;'A''B'.
            /// </summary>
            public string notCode = string.Empty;
            /// <summary>
            /// When opening or deleting, the marker NULL matches rows whose COMPANY_CODE is null or
            /// empty. On insert or update that marker adds nothing, so it neither writes nor clears
            /// the column.
            /// </summary>
            public string CompanyCode = string.Empty;
            public string Desc = string.Empty;
            /// <summary>
            /// Takes the same NULL marker as CompanyCode, applied to LEAVE_SCHEME.
            /// </summary>
            public string LeaveScheme = string.Empty;
            public string Method = string.Empty;
            public string N1Claim = string.Empty;
            /// <summary>
            /// Not a filter. With OrderBy.LvSort, Open places this text after order by as the sort
            /// expression.
            /// </summary>
            public string LvSort = string.Empty;
            /// <summary>
            /// NOTNULL works as it does for Code, testing SUP1 when opening or deleting.
            /// </summary>
            public string Sup1 = string.Empty;
            /// <summary>
            /// Matched against APY_MSG, the column that Field.RemarkOption returns and
            /// OrderBy.ApyMsg sorts on.
            /// </summary>
            public string ApyMsg = string.Empty;

            public Query() { }
        }

        /// <summary>
        /// Everything one call needs: which columns Open returns, how it sorts, and the Query
        /// values. The default Field is All, and the default OrderBy is 0, which matches no member,
        /// so Open then adds no order by clause.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();

            public Parameter() { }
        }

        /// <summary>
        /// Column sets for Open. All (0), and any value not handled in Open's switch, select every
        /// column with *.
        /// </summary>
        public enum Field
        {
            All,
            CODE,
            CodeDescSome,
            Sup1,
            SupStin,
            N1Claim,
            RemarkOption,
            /// <summary>CODE and [DESC]; 7, so that Code | Desc is Desc.</summary>
            Desc,
            // The same choices by the names the leave pages use.
            Empty = All,
            /// <summary>
            /// Code and Description carry the values of CODE and Desc, so Open treats each pair
            /// identically.
            /// </summary>
            Code = CODE,
            Description = Desc
        }

        /// <summary>
        /// Sort choices for Open, starting at 1. ByDesc and CODE_ASC have the same values as Desc
        /// and Code.
        /// </summary>
        public enum OrderBy
        {
            Code = 1,
            Desc,
            LvSort,
            ApyMsg,
            ByDesc = Desc,
            CODE_ASC = Code
        }

        /// <summary>
        /// Selects rows from CODE into dtCode. The where text and its bound values come from
        /// GenerateQuery in OPEN mode; Field picks the column list and OrderBy picks the order by
        /// clause. If query building, the database call or anything else throws or fails, it
        /// returns false with ErrMsg set, and the database is closed on every path.
        /// </summary>
        public bool Open(ref DataTable dtCode, Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sWhere = "";
                string sViewTable = "";

                // query generation
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sWhere, ref parameter))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpCode0072";
                    CloseDB();
                    return false;
                }

                // GenerateQuery returns bare conditions, so WHERE is added here, and only when at
                // least one filter was set. With none set, every row of CODE is selected.
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                string sField = "*";

                // Field.All is 0, and any higher handled value picks a narrower column list. For
                // example, Field.Desc (7) yields select CODE,[DESC] from CODE.
                if (prmCode.Field > Field.All)
                    switch (prmCode.Field)
                    {
                        case Field.CODE:
                            sField = "CODE";
                            break;
                        case Field.CodeDescSome:
                            sField = "CODE,[DESC],ELVFLAG,MAP_REL";
                            break;
                        case Field.Sup1:
                            sField = "SUP1";
                            break;
                        case Field.SupStin:
                            sField = "SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5,BK_SUP1,BK_SUP2,BK_SUP3";
                            break;
                        case Field.N1Claim:
                            sField = "N1CLAIM";
                            break;
                        case Field.Desc:
                            sField = "CODE,[DESC]";
                            break;
                        case Field.RemarkOption:
                            sField = "APY_MSG,[DESC],[ID]";
                            break;
                    }

                // The single space keeps the format slot filled when OrderBy is 0 or unhandled,
                // leaving the statement without an order by clause.
                string sOrderBy = " ";

                if (prmCode.OrderBy == OrderBy.Code)
                    sOrderBy = " order by [CODE] ";
                else if (prmCode.OrderBy == OrderBy.Desc)
                    sOrderBy = " order by [DESC] ";
                else if (prmCode.OrderBy == OrderBy.LvSort)
                    sOrderBy = " order by " + prmCode.Query.LvSort;
                else if (prmCode.OrderBy == OrderBy.ApyMsg)
                    sOrderBy = " order by APY_MSG ";

                // Example: Field.Desc, Query.Category LEA and OrderBy.Desc give select CODE,[DESC]
                // from CODE  WHERE <CATEGORY condition>  order by [DESC], with the category value
                // held in parameter.
                string sSql = "select {0} from {1} {2} {3}";
                sSql = String.Format(sSql, sField, sTable, sWhere, sOrderBy);
                bool bResult = DbConn.OpenTable(sSql, ref dtCode, parameter);
                // ErrMsg is assigned only on failure; this method does not reset it on success.
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpCode0121";

                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpCode0128";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds one row to CODE from the set Query values. In INSERT mode GenerateQuery hands back
        /// the column list through its sViewTable argument and the values through sQuery, which is
        /// why sViewField is passed before sViewValue. Id and notCode are not inserted. NOTNULL for
        /// Code or Sup1 is sent as literal text, and a CompanyCode or LeaveScheme of NULL is left
        /// out of the row.
        /// </summary>
        public bool Insert(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // initiation, vatiable definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sViewField = "";
                string sViewValue = "";

                // generation Query
                if (!GenerateQuery(DbConn, prmCode, "INSERT", ref sViewField, ref sViewValue, ref parameter))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpCode0148";
                    CloseDB();
                    return false;
                }

                // Query setting
                if (sViewField != "") sViewField = " ( " + sViewField + " ) ";
                // Each list is wrapped in parentheses only when it has content, giving INSERT INTO
                // CODE  ( columns )  VALUES  ( values ).
                if (sViewValue != "") sViewValue = " ( " + sViewValue + " ) ";

                // Query Execution, store to dbase
                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = String.Format(sSql, sTable, sViewField, sViewValue);
                bool bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpCode0165";

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpCode0173";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Changes the row whose ID equals Query.Id, setting each column that GenerateQuery emits
        /// in UPDATE mode for the non-empty Query values. Id is not emitted in that mode, so it
        /// serves only as the row key here.
        /// </summary>
        public bool Update(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // variable and data source definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sSql = "";
                string sViewField = "";
                string sViewTable = "";
                string sViewWhere = "";

                // generate Query with parameter
                if (!GenerateQuery(DbConn, prmCode, "UPDATE", ref sViewTable, ref sViewField, ref parameter))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpCode0194";
                    CloseDB();
                    return false;
                }

                // Starts as true so that a call with Id 0, or with nothing to set, returns success
                // without running any statement.
                bool bResult = true;

                // update
                if (prmCode.Query.Id != 0 && sViewField != "")
                {
                    // query update
                    sViewWhere = " WHERE ID=" + prmCode.Query.Id.ToString();
                    // Example: Id 42 with Desc set gives UPDATE CODE SET  <[DESC] assignment>
                    // WHERE ID=42.
                    sViewField = " " + sViewField + " ";
                    sSql = "UPDATE {0} SET {1} {2}";

                    // generate Query
                    sSql = String.Format(sSql, sTable, sViewField, sViewWhere);

                    // execute query, store to dbase
                    bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);

                    if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpCode0211";
                }

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpCode0219";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Removes the rows that match the same filters Open uses. GenerateQuery runs in OPEN mode
        /// here, so Id, notCode and the NULL and NOTNULL markers all act as conditions.
        /// </summary>
        public bool Delete(Parameter prmCode)
        {
            try
            {
                // database connection
                OpenDB();

                // Variable definition
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                string sSql = "";
                string sViewWhere = "";
                string sViewTable = "";

                // Query Generation
                if (!GenerateQuery(DbConn, prmCode, "OPEN", ref sViewTable, ref sViewWhere, ref parameter))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpCode0239";
                    CloseDB();
                    return false;
                }

                bool bResult = true;

                // With no filter set, no WHERE is added and the DELETE applies to every row of
                // CODE.
                if (sViewWhere.Trim() != "") sViewWhere = " WHERE " + sViewWhere + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = String.Format(sSql, sTable, sViewWhere);

                // execute query, store to dbase
                bResult = DbConn.ExecuteNonQuery(sSql, false, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpCode0253";

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpCode0261";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Appends one piece per set Query value in a fixed order: Id, Code, notCode, Desc,
        /// Category, ApyMsg, N1Claim, CompanyCode, LeaveScheme, Sup1. Most pieces go through
        /// GetQueryToGenerate, which also receives sViewTable, dnParam and sProcess, so the same
        /// calls serve OPEN conditions and INSERT or UPDATE lists. sProcess also decides here
        /// whether Id, notCode and the markers take part. Any exception is swallowed and reported
        /// only as false, so each caller shows its own generic message.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmCode, string sProcess,
                                       ref string sViewTable, ref string sQuery,
                                       ref Dictionary<string, object> dnParam)
        {
            // Cleared first so that text already in the caller's variable does not end up in the
            // statement. sViewTable is not reset and keeps whatever the caller passed.
            sQuery = "";
            try
            {
                // Query Generation for all Parameter
                if (prmCode.Query.Id != 0)
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmCode.Query.Id, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.Code))
                    if (sProcess == "OPEN" && prmCode.Query.Code == "NOTNULL")
                    {
                        // Literal conditions are joined with AND when text already exists; the
                        // first one gets a leading space instead.
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (CODE IS NOT NULL AND CODE <>'') ";
                    }
                    else 
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CODE", prmCode.Query.Code, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.notCode))
                    if (sProcess == "OPEN")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " CODE<>'" + prmCode.Query.notCode.Replace("'", "''") + "' ";
                    }
                if (!String.IsNullOrEmpty(prmCode.Query.Desc))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DESC]", "DESC", prmCode.Query.Desc, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.Category))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CATEGORY", prmCode.Query.Category, sProcess);

                // search by APY_MSG, staff remark option
                if (!String.IsNullOrEmpty(prmCode.Query.ApyMsg))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APY_MSG", prmCode.Query.ApyMsg, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.N1Claim))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "N1CLAIM", prmCode.Query.N1Claim, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.CompanyCode))
                    if (prmCode.Query.CompanyCode == "NULL")
                    {
                        // Appended in OPEN mode only. For INSERT and UPDATE a NULL company marker
                        // contributes nothing at all.
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') " : " (COMPANY_CODE IS NULL OR COMPANY_CODE='') ");
                    }
                    else 
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "COMPANY_CODE", prmCode.Query.CompanyCode, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.LeaveScheme))
                    if (prmCode.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN") sQuery += (sQuery.Length > 0 ? " AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') " : " (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') ");
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_SCHEME", prmCode.Query.LeaveScheme, sProcess);

                if (!String.IsNullOrEmpty(prmCode.Query.Sup1))
                    if (sProcess == "OPEN" && prmCode.Query.Sup1 == "NOTNULL")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " (SUP1 IS NOT NULL AND SUP1 <>'') ";
                    }
                    else
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "SUP1", prmCode.Query.Sup1, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads LEA codes into dtCode, ordered by [DESC], for the employee's company (EntpGrp1)
        /// and leave scheme (EntpGrp2). When SetEntpLvl is 1 or 2, the lookup falls back through
        /// GetEntpTable from a starting level. Any other value reads only the rows that have
        /// neither company nor scheme. Returns false only when a database read fails.
        /// </summary>
        public bool GetEntpQuery(MiscItem itmMisc, TokenItem itmToken, EmployeeItem itmEmployee, ref DataTable dtCode)
        {
            if (itmToken.SetEntpLvl == "1" || itmToken.SetEntpLvl == "2")
            {
                string sCompanyCode = itmEmployee.EntpGrp1;
                string sLeaveScheme = itmEmployee.EntpGrp2;

                // An empty group becomes the NULL marker, which Open turns into a null-or-empty
                // condition.
                if (sCompanyCode == "") sCompanyCode = "NULL";
                if (sLeaveScheme == "") sLeaveScheme = "NULL";

                // Lvl(3:Company,Scheme 2:Company 1:Scheme 0:Default)
                int iLvl = 3;
                // Level 1 ignores the company entirely, so only the scheme rows and then the
                // default rows are tried.
                if (itmToken.SetEntpLvl == "1")
                {
                    iLvl = 1;
                    sCompanyCode = "NULL";
                }

                // Example: with SetEntpLvl 2, EntpGrp1 C1 and an empty EntpGrp2, the level stays 3
                // and the scheme is NULL. Tries 3 and 2 both query company C1 with a null scheme,
                // and tries 1 and 0 both query the defaults. With both groups empty, only the
                // default query runs.
                if (sCompanyCode == "NULL" && sLeaveScheme == "NULL") iLvl = 0;

                Parameter prmCode = new Parameter();
                prmCode.Field = Field.All;
                prmCode.Query.CompanyCode = sCompanyCode;
                prmCode.Query.LeaveScheme = sLeaveScheme;
                prmCode.Query.Category = "LEA";
                prmCode.OrderBy = OrderBy.Desc;

                if (!String.IsNullOrEmpty(itmMisc.LeaveCode)) prmCode.Query.Code = itmMisc.LeaveCode;
                // Only this branch applies notLeaveCode; the default branch below reads without
                // that exclusion.
                if (!String.IsNullOrEmpty(itmMisc.notLeaveCode)) prmCode.Query.notCode = itmMisc.notLeaveCode;
                if (!String.IsNullOrEmpty(itmMisc.N1Claim)) prmCode.Query.N1Claim = itmMisc.N1Claim;

                // Open Record for Entp Code
                if (!GetEntpTable(ref dtCode, prmCode, iLvl)) return false;
            }
            else
            {
                // Open Record using 3 level (no company and no scheme)
                Parameter prmCode = new Parameter();
                // Uses the same filters as try 0 of GetEntpTable, read once through Open with no
                // fallback.
                prmCode.Field = Field.All;
                prmCode.Query.CompanyCode = "NULL";
                prmCode.Query.LeaveScheme = "NULL";
                prmCode.Query.Category = "LEA";
                prmCode.OrderBy = OrderBy.Desc;

                if (!String.IsNullOrEmpty(itmMisc.LeaveCode)) prmCode.Query.Code = itmMisc.LeaveCode;
                if (!String.IsNullOrEmpty(itmMisc.N1Claim)) prmCode.Query.N1Claim = itmMisc.N1Claim;

                // Open Record for Model Code (3 level)
                if (!Open(ref dtCode, prmCode)) return false;
            }

            return true;
        }

        /// <summary>
        /// Tries one company and scheme combination per iTry, counting down to 0, and stops at the
        /// first try that returns rows. Only Field, OrderBy, Code, notCode, N1Claim and Category
        /// are carried over from prmCode; the two group filters are set for each try. A failed Open
        /// returns false at once. When every try finds nothing, or iTry starts outside 0 to 3,
        /// dtCode is cleared and true is returned.
        /// </summary>
        private bool GetEntpTable(ref DataTable dtCode, Parameter prmCode, int iTry)
        {
            // Parameter setting for searching recursive
            if (iTry >= 0 && iTry <= 3)
            {
                Parameter prmCodeRcr = new Parameter();
                prmCodeRcr.Field = prmCode.Field;
                prmCodeRcr.OrderBy = prmCode.OrderBy;
                prmCodeRcr.Query.Code = prmCode.Query.Code;
                prmCodeRcr.Query.notCode = prmCode.Query.notCode;
                prmCodeRcr.Query.N1Claim = prmCode.Query.N1Claim;
                prmCodeRcr.Query.Category = prmCode.Query.Category;
                
                // try=0,  company & scheme null;
                // try=1,  company null;
                // try=2,  scheme null;
                // try=3,  company & scheme exist;

                if (iTry == 3)
                {
                    prmCodeRcr.Query.CompanyCode = prmCode.Query.CompanyCode;
                    prmCodeRcr.Query.LeaveScheme = prmCode.Query.LeaveScheme;
                }
                if (iTry == 2)
                {
                    prmCodeRcr.Query.CompanyCode = prmCode.Query.CompanyCode;
                    prmCodeRcr.Query.LeaveScheme = "NULL";
                }
                if (iTry == 1)
                {
                    prmCodeRcr.Query.CompanyCode = "NULL";
                    prmCodeRcr.Query.LeaveScheme = prmCode.Query.LeaveScheme;
                }
                if (iTry == 0)
                {
                    prmCodeRcr.Query.CompanyCode = "NULL";
                    prmCodeRcr.Query.LeaveScheme = "NULL";
                }

                // open record using recursive
                if(!Open(ref dtCode, prmCodeRcr)) return false;

                // iTry drops by one per call, so at most four reads run, plus the final clearing
                // call. Each read opens and closes the database through Open.
                if (dtCode.Rows.Count > 0)
                    return true;
                else
                    return (GetEntpTable(ref dtCode, prmCode, iTry - 1));
            }
            else
            {
                // Reached after try 0 finds no rows, so the caller sees success with an empty
                // table.
                dtCode.Clear();
                return true;
            }
        }
    }
}
