/*
 * Reads and writes the condition rows of the QUERY table and turns them into SQL condition text.
 * Each row holds FIELD, OP, VALUE, TYPE, RELATION, STATUS and STATUS2, grouped under a CODE and
 * ordered by ID. Open and OpenTableQueryProfile load rows through DbConnect, and Insert, Update
 * and Delete change them, with placeholders built from DbConn.ParamSyntax and DbConn.ErrMsg copied
 * on failure. GetSubQuery and GetSqlQuery join a code's rows into one filter string.
 * GetUserSubQuery reads a user's admin parameter row first and then calls GetSubQuery or builds a
 * company-code list from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Adapter
{
    public partial class QueryAdapter : BaseAdapter
    {
        #region ### open data ###
        /// <summary>
        /// Options for Open: Query supplies the CODE filter, Field picks the columns and OrderBy
        /// picks the sort.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Created here so Open can read Query.Code without a null check; a null or empty Code
            /// means no filter.
            /// </summary>
            public Query Query = new Query();
            /// <summary>
            /// Left unset it is Default, the zero value, which selects the full column list.
            /// </summary>
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }
        /// <summary>
        /// Simple is an alias of Default, so both give the full column list; DistinctCode makes
        /// Open return one row per distinct CODE.
        /// </summary>
        public enum Field // Specify the param.
        {
            Default,
            DistinctCode,
            Simple = Default
        }
        /// <summary>
        /// ID is the zero value, so an unset OrderBy sorts by ID ascending; Code sorts by CODE
        /// ascending.
        /// </summary>
        public enum OrderBy
        {
            ID,
            Code
        }
        #endregion
        #region ### function ###
        /// <summary>
        /// Builds a select over the Query table from prmQuery and hands it to DbConn.OpenTable with
        /// sTableName. For example, Code "Q1" with Field.DistinctCode and OrderBy.Code gives
        /// "select distinct CODE from Query  where CODE=&lt;ParamSyntax&gt;CODE  order by CODE
        /// asc". Returns OpenTable's result.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmQuery)
        {
            Dictionary<string, object> dictControlParam = new Dictionary<string, object>();
            string sWhere = string.Empty;

            // query condition
            if (!string.IsNullOrEmpty(prmQuery.Query.Code))
            {
                // Only a non-empty code adds a filter; without one every row of Query is selected.
                dictControlParam.Add("CODE", prmQuery.Query.Code);
                sWhere += " where CODE=" + DbConn.ParamSyntax + "CODE";
            }

            // select column
            string sSelect = "CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2";
                // default
            if (prmQuery.Field == Field.DistinctCode)
            {
                // Lists each query code once, however many condition rows it has.
                sSelect = "distinct CODE";
            }

            //order by
            string sOrderBy = " order by ID asc";
            if (prmQuery.OrderBy == OrderBy.Code)
            {
                sOrderBy = " order by CODE asc";
            }

            // initial parameter
            string sQuery = "select " + sSelect + " from Query {0} {1}";
            // {0} and {1} take parts that start with a space, so an empty where clause only leaves
            // extra spaces in the SQL.
            sQuery = string.Format(sQuery, sWhere, sOrderBy);

            // query
            bool isSuccess = DbConn.OpenTable(sQuery, sTableName, dictControlParam);
            // On failure the connection's message is kept in ErrMsg; both branches return the same
            // value.
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return isSuccess;
            }
            else
                return isSuccess;
        }

        /// <summary>
        /// Adds one condition row to QUERY from itmQueryCode; ID is not in the column list, so it
        /// is not written here. bIsWithTrans is passed to ExecuteNonQuery unchanged.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, QueryCodeItem itmQueryCode)
        {
            Dictionary<string, object> dictControlParam = new Dictionary<string, object>();
            // Parameter names carry the ParamSyntax prefix to match the placeholders written into
            // sSql below, so the two lists must be changed together.
            dictControlParam.Add(DbConn.ParamSyntax + "CODE", itmQueryCode.Code);
            dictControlParam.Add(DbConn.ParamSyntax + "FIELD", itmQueryCode.Field);
            dictControlParam.Add(DbConn.ParamSyntax + "OP", itmQueryCode.OP);
            dictControlParam.Add(DbConn.ParamSyntax + "VALUE", itmQueryCode.Value);
            dictControlParam.Add(DbConn.ParamSyntax + "RELATION", itmQueryCode.Relation);
            dictControlParam.Add(DbConn.ParamSyntax + "TYPE", itmQueryCode.Type);
            dictControlParam.Add(DbConn.ParamSyntax + "STATUS", itmQueryCode.Status);
            dictControlParam.Add(DbConn.ParamSyntax + "STATUS2", itmQueryCode.Status2);
            dictControlParam.Add(DbConn.ParamSyntax + "DESCRIPTION", itmQueryCode.Desc);

            string sSql = "insert into QUERY ( CODE,FIELD,OP,VALUE,RELATION,TYPE,STATUS,STATUS2,DESCRIPTION)" +
                " values ( " + DbConn.ParamSyntax + "CODE," +
                DbConn.ParamSyntax + "FIELD," +
                DbConn.ParamSyntax + "OP," +
                DbConn.ParamSyntax + "VALUE," +
                DbConn.ParamSyntax + "RELATION," +
                DbConn.ParamSyntax + "TYPE," +
                DbConn.ParamSyntax + "STATUS," +
                DbConn.ParamSyntax + "STATUS2," +
                DbConn.ParamSyntax + "DESCRIPTION)";

            // Returns ExecuteNonQuery's result; on failure ErrMsg gets DbConn.ErrMsg.
            bool bRet = DbConn.ExecuteNonQuery(sSql, bIsWithTrans, dictControlParam);
            if(!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return bRet;
        }

        /// <summary>
        /// Rewrites every column of the row whose ID equals itmQueryCode.Id, CODE included, so an
        /// update can move a condition to another query code.
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, QueryCodeItem itmQueryCode)
        {
            Dictionary<string, object> dictControlParam = new Dictionary<string, object>();
            dictControlParam.Add(DbConn.ParamSyntax + "CODE", itmQueryCode.Code);
            dictControlParam.Add(DbConn.ParamSyntax + "FIELD", itmQueryCode.Field);
            dictControlParam.Add(DbConn.ParamSyntax + "OP", itmQueryCode.OP);
            dictControlParam.Add(DbConn.ParamSyntax + "VALUE", itmQueryCode.Value);
            dictControlParam.Add(DbConn.ParamSyntax + "RELATION", itmQueryCode.Relation);
            dictControlParam.Add(DbConn.ParamSyntax + "TYPE", itmQueryCode.Type);
            dictControlParam.Add(DbConn.ParamSyntax + "STATUS", itmQueryCode.Status);
            dictControlParam.Add(DbConn.ParamSyntax + "STATUS2", itmQueryCode.Status2);
            dictControlParam.Add(DbConn.ParamSyntax + "DESCRIPTION", itmQueryCode.Desc);
            // ID is used only in the where clause and is never set.
            dictControlParam.Add(DbConn.ParamSyntax + "ID", itmQueryCode.Id);

            string sSql = "update QUERY set FIELD=" + DbConn.ParamSyntax + "FIELD," +
                "OP=" + DbConn.ParamSyntax + "OP,  VALUE=" + DbConn.ParamSyntax + "VALUE,RELATION=" + DbConn.ParamSyntax + "RELATION," +
                " TYPE=" + DbConn.ParamSyntax + "TYPE,STATUS=" + DbConn.ParamSyntax + "STATUS," +
                " STATUS2=" + DbConn.ParamSyntax + "STATUS2,CODE=" + DbConn.ParamSyntax + "CODE,"+
                " DESCRIPTION=" + DbConn.ParamSyntax + "DESCRIPTION where ID =" + DbConn.ParamSyntax + "ID ";
            
            bool bRet = DbConn.ExecuteNonQuery(sSql, bIsWithTrans, dictControlParam);
            if(!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return bRet;
        }

        /// <summary>
        /// Deletes every row of one code by passing an empty ID list to the full overload.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, string sCode)
        {
            return Delete(ref DbConn, bIsWithTrans, sCode, "");
        }
        /// <summary>
        /// Deletes rows by CODE, by a comma-separated ID list, or by both joined with and. With
        /// neither given it returns false without touching the database or ErrMsg, so the whole
        /// table is never deleted through this method.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, string sCode, string sArrIds)
        {
            if (string.IsNullOrEmpty(sCode) && string.IsNullOrEmpty(sArrIds))
            {
                return false;
            }

            Dictionary<string, object> dictControlParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sCode)) dictControlParam.Add(DbConn.ParamSyntax + "CODE", sCode);

            string sSql = "delete from QUERY ";
            if (!string.IsNullOrEmpty(sCode)) sSql = sSql + " where CODE =" + DbConn.ParamSyntax + "CODE";

            if (!string.IsNullOrEmpty(sArrIds))
            {
                List<string> lstIds = new List<string>();
                // Each item is trimmed of spaces and single quotes and is kept only if it parses
                // as an int, so "1, '2',x" yields 1,2. The IDs are written into the SQL as
                // numbers, not as parameters.
                foreach (string sId in sArrIds.Split(','))
                {
                    int nId;
                    if (int.TryParse(sId.Trim().Trim('\''), out nId)) lstIds.Add(nId.ToString());
                }
                // Looks for the lower-case "where" that only the CODE branch above writes, to
                // choose between and and where.
                sSql += sSql.IndexOf("where") > -1 ? " and " : " where ";
                sSql = sSql + " ID in (" + string.Join(",", lstIds) + ")";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSql, bIsWithTrans, dictControlParam);
            if(!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            return bRet;
        }

        /// <summary>
        /// Reads one code's condition rows in ID order from sTblName, or from QUERY when sTblName
        /// is empty. Each row becomes STATUS FIELD OP VALUE STATUS2 RELATION, and VALUE is quoted
        /// when TYPE is "A". When both sEmpNo and sSystem are given, the code comes from
        /// GetQueryCodeByEmpSystem and sQueryCode is ignored. Returns null with sErrMsg set when
        /// the read fails.
        /// </summary>
        public string GetSubQuery(ref DbConnect DbConn, string sTblName, string sEmpNo, string sSystem, string sQueryCode)
        {
            IDataReader dataReader = null;
            if (!string.IsNullOrEmpty(sEmpNo) && !string.IsNullOrEmpty(sSystem))
            {
                sQueryCode = GetQueryCodeByEmpSystem(ref DbConn, sTblName, sEmpNo, sSystem);
            }

            string sSql = "select CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2 from";
            if (!string.IsNullOrEmpty(sTblName))
                sSql = sSql + " " + sTblName;
            else
                sSql += " QUERY";

            var dictCtlParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sQueryCode))
            {
                // sTblName may itself carry a where clause, so the text is searched for WHERE in
                // any case and the CODE filter is then joined with and.
                if (sSql.ToUpper().Contains("WHERE"))
                    sSql += " and";
                else
                    sSql += " where";
                sSql = sSql + " CODE=" + DbConn.ParamSyntax + "CODE";

                dictCtlParam.Add(DbConn.ParamSyntax + "CODE", sQueryCode);
            }

            sSql += " order by ID";

            var isSuccess = DbConn.FillReader(sSql, false, ref dataReader, dictCtlParam);
            if (!isSuccess)
            {
                sErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
            {
                string strSql = string.Empty;
                string grpCode = "";
                // Columns are read by position: 0 CODE, 2 RELATION, 3 FIELD, 4 OP, 5 VALUE, 6
                // TYPE, 7 STATUS, 8 STATUS2, matching the select list above. That list and these
                // indexes must stay in step.
                while (dataReader.Read())
                {
                    // While CODE stays the same the row is appended to strSql; a new CODE starts
                    // strSql over, so only the rows of the last code read are returned.
                    if (grpCode == dataReader.GetValue(0).ToString().Trim())
                    {
                        strSql = strSql + " " + dataReader.GetValue(7).ToString().Trim();
                        // For a row after the first of its code, FIELD follows STATUS with no
                        // space between them.
                        strSql += dataReader.GetValue(3).ToString().Trim(); //Field
                        strSql = strSql + " " + dataReader.GetValue(4).ToString().Trim(); //OP
                        if (dataReader.GetValue(6).ToString().Trim() == "A") //Type
                            strSql += "'";
                        strSql += dataReader.GetValue(5).ToString().Trim(); //VALUE
                        if (dataReader.GetValue(6).ToString().Trim() == "A") //Type
                            strSql += "'";
                        strSql += dataReader.GetValue(8).ToString().Trim(); //status2
                        strSql = strSql + " " + dataReader.GetValue(2).ToString().Trim();
                    }
                    else
                    {
                        // Example: first row STATUS "(", FIELD DEPT, OP "=", VALUE 10, TYPE A,
                        // STATUS2 empty, RELATION AND gives " ( DEPT ='10' AND".
                        strSql = " " + dataReader.GetValue(7).ToString().Trim();
                        strSql = strSql + " " + dataReader.GetValue(3).ToString().Trim();
                        strSql = strSql + " " + dataReader.GetValue(4).ToString().Trim(); //OP
                        if (dataReader.GetValue(6).ToString().Trim() == "A") //Type
                            strSql += "'";
                        strSql += dataReader.GetValue(5).ToString().Trim(); //VALUE
                        if (dataReader.GetValue(6).ToString().Trim() == "A") //Type
                            strSql += "'";
                        strSql += dataReader.GetValue(8).ToString().Trim(); //status2
                        strSql = strSql + " " + dataReader.GetValue(2).ToString().Trim();
                    }
                    grpCode = dataReader.GetValue(0).ToString().Trim();
                }
                // With no rows the result is an empty string rather than null, so callers can tell
                // it apart from a failed read.
                dataReader.Close();
                return strSql;
            }
        }
        /// <summary>
        /// Skips the employee lookup and reads sQueryCode from sTblName.
        /// </summary>
        public string GetSubQuery(ref DbConnect DbConn, string sTblName, string sQueryCode)
        {
            return GetSubQuery(ref DbConn, sTblName, null, null, sQueryCode);
        }
        /// <summary>
        /// Reads sQueryCode from the QUERY table.
        /// </summary>
        public string GetSubQuery(ref DbConnect DbConn, string sQueryCode)
        {
            return GetSubQuery(ref DbConn, null, null, null, sQueryCode);
        }

        /// <summary>
        /// Reads MEMO, because the table name is null.
        /// </summary>
        public string GetQueryCodeByEmpSystem(ref DbConnect DbConn, string sEmpNo, string sSystem)
        {
            return GetQueryCodeByEmpSystem(ref DbConn, null, sEmpNo, sSystem);
        }
        /// <summary>
        /// Reads the E_SETUP0 rows whose PARAM is sEmpNo and CATEGORY is sSystem. It returns DESCR
        /// when sTblName is PQUERY in any case, and MEMO otherwise. With several rows the last one
        /// read wins, and with none it returns an empty string. A failed read returns null and sets
        /// sErrMsg.
        /// </summary>
        public string GetQueryCodeByEmpSystem(ref DbConnect DbConn, string sTblName, string sEmpNo, string sSystem)
        {
            string queryCode = string.Empty;
            IDataReader dataReader = null;
            var dictCtlParam = new Dictionary<string, object>();

            string sSql = "select PARAM,MEMO,VALUE,DESCR from E_SETUP0 where PARAM=" + DbConn.ParamSyntax + "PARAM and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            dictCtlParam.Add(DbConn.ParamSyntax + "PARAM", sEmpNo);
            dictCtlParam.Add(DbConn.ParamSyntax + "CATEGORY", sSystem);
            
            var isSuccess = DbConn.FillReader(sSql, false, ref dataReader, dictCtlParam);
            if (!isSuccess)
            {
                sErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
            {
                while (dataReader.Read())
                {
                    // The ?? turns a null table name into an empty string, so ToUpper cannot throw
                    // and MEMO is chosen.
                    if ((sTblName ?? "").ToUpper() == "PQUERY")
                        queryCode = dataReader.GetValue(3).ToString().Trim();
                    else
                        queryCode = dataReader.GetValue(1).ToString().Trim();
                }
                dataReader.Close();
                return queryCode;
            }
        }

        /// <summary>
        /// Loads one code's rows, or the whole QUERY table when sQueryCode is empty, in ID order
        /// under sTblName. Unlike Open, it keys the parameter with ParamSyntax and passes an extra
        /// false to OpenTable.
        /// </summary>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmQuery).")]
        public bool OpenTableQueryProfile(ref DbConnect DbConn, string sTblName, string sQueryCode)
        {
            string sSql = "select CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2 from QUERY";

            var dictCtlParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sQueryCode))
            {
                sSql = sSql + " where CODE=" + DbConn.ParamSyntax + "CODE";

                dictCtlParam.Add(DbConn.ParamSyntax + "CODE", sQueryCode);
            }

            sSql += " order by ID";

            var isSuccess = DbConn.OpenTable(sSql,false,sTblName, dictCtlParam);
            if (!isSuccess)
            {
                sErrMsg = DbConn.ErrMsg;
            }

            return isSuccess;
        }

        public string GetUserSubQuery(ref DbConnect DbConn, string sEmpNo, string sSystem)
        {
            return GetUserSubQuery(ref DbConn, null, sEmpNo, sSystem, "");
        }

        /// <summary>
        /// Passes the role through; sRole must not be null, because the full overload calls Equals
        /// on it.
        /// </summary>
        public string GetUserSubQuery(ref DbConnect DbConn, string sEmpNo, string sSystem, string sRole)
        {
            return GetUserSubQuery(ref DbConn, null, sEmpNo, sSystem, sRole);
        }

        /// <summary>
        /// Builds a user's data filter from the parameter rows whose PARAM is the employee number
        /// followed by a role suffix. Each row gives a query code from MEMO, else a PQUERY code
        /// from DESCR, else a comma list of company codes from VALUE. Later rows overwrite earlier
        /// ones, and with no rows the result is an empty string.
        /// </summary>
        public string GetUserSubQuery(ref DbConnect DbConn, string sTblName, string sEmpNo, string sSystem, string sRole)
        {
            ParameterAdapter Parameter = new ParameterAdapter();
            string sSubQuery = "";
            string sCategory = "";
            string sTable = "";
            string sField = "";
            // Any role other than the four named ones keeps "@dm"; the match ignores case, so role
            // "rpt" with employee E1 looks for PARAM 'E1@rpt'.
            string sRoleValue = "@dm";
            if (sRole.Equals("OFFICER", StringComparison.CurrentCultureIgnoreCase)) sRoleValue = "@fficer";
            else if (sRole.Equals("RPT", StringComparison.CurrentCultureIgnoreCase)) sRoleValue = "@rpt";
            else if (sRole.Equals("VIEWER", StringComparison.CurrentCultureIgnoreCase)) sRoleValue = "@viewer";
            else if (sRole.Equals("DEANS", StringComparison.CurrentCultureIgnoreCase)) sRoleValue = "@deans";
            // Single quotes in sEmpNo are doubled because the value goes into the filter text, not
            // into a parameter; the rows are then read from dtAdminList in DbConn.dbDataSet.
            var isSuccess = Parameter.OpenTableParameter(ref DbConn, false, "dtAdminList", sSystem, "PARAM = '" + (sEmpNo ?? "").Replace("'", "''") + sRoleValue + "'");
            // A failed read only records ErrMsg, and execution goes on to the table check below.
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["dtAdminList"] != null && DbConn.dbDataSet.Tables["dtAdminList"].Rows.Count > 0)
            {
                foreach (DataRow drp in DbConn.dbDataSet.Tables["dtAdminList"].Rows)
                {
                    // MEMO is tried before DESCR and DESCR before VALUE; a row with all three
                    // empty leaves sSubQuery as it was.
                    if (!string.IsNullOrEmpty(drp["MEMO"].ToString().Trim()))
                    {
                        sSubQuery = GetSubQuery(ref DbConn, drp["MEMO"].ToString().Trim());
                    }
                    else if (!string.IsNullOrEmpty(drp["DESCR"].ToString().Trim()))
                    {
                        // A DESCR code is read from the PQUERY table instead of QUERY.
                        sSubQuery = GetSubQuery(ref DbConn,"PQUERY", drp["DESCR"].ToString().Trim());
                    }
                    else if (!string.IsNullOrEmpty(drp["VALUE"].ToString().Trim()))
                    {
                        // A VALUE of "C1,C2" becomes " COMPANY_CODE in ('C1','C2')".
                        sSubQuery = " COMPANY_CODE in ('" + drp["VALUE"].ToString().Trim().Replace(",", "','") + "')";
                    }
                }
            }
            return sSubQuery;
        }

        /// <summary>
        /// Turns the rows of code sQueryName into one parenthesised condition on EMPLOYEE columns,
        /// written with literals instead of parameters. ErrMsg is set when the read fails.
        /// </summary>
        public bool GetSqlQuery(ref DbConnect DbConn, string sQueryName, out string sSqlReturn)
        {
            sSqlReturn = "";
            DataTable TableEmp = new DataTable();
            string SelectCmd = "";
            // The name is put straight into the select text, so its single quotes are doubled.
            SelectCmd = "select * from QUERY where CODE = '" + (sQueryName ?? "").Replace("'", "''") + "' order by ID";
            bool Result = DbConn.OpenTable(SelectCmd, ref TableEmp);
            if (Result == false) ErrMsg = DbConn.ErrMsg;

            // Each row adds STATUS, EMPLOYEE.FIELD, OP and the value, then STATUS2 and RELATION
            // with spaces. TYPE "A" quotes text with single quotes doubled, and TYPE "D" with a
            // value writes a quoted yyyy-MM-dd date. Any other row, including a "D" row with an
            // empty VALUE, puts VALUE in as written.
            foreach (DataRow dr in TableEmp.Rows)
            {
                if (dr["TYPE"].ToString().Trim() == "A")
                {
                    // An empty text value matches both an empty string and NULL: FIELD DEPT, OP
                    // "=" and RELATION AND give "(EMPLOYEE.DEPT='' OR DEPT IS NULL)  AND ".
                    if (dr["VALUE"].ToString().Trim() == "")
                        sSqlReturn = sSqlReturn + dr["STATUS"].ToString().Trim() + "(EMPLOYEE." + dr["FIELD"].ToString().Trim()
                            + dr["OP"].ToString().Trim() + "'' OR " + dr["FIELD"].ToString().Trim() + " IS NULL) " +
                            dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                    else
                    {
                        string sField = dr["FIELD"].ToString().Trim();
                        // Five field names are written as their _CODE columns; for example,
                        // SECTION becomes SECTION_CODE.
                        if (sField.ToUpper() == "DEPARTMENT") sField = sField.Replace("DEPARTMENT", "DEPARTMENT_CODE");
                        if (sField.ToUpper() == "COST_CENTRE") sField = sField.Replace("COST_CENTRE", "COST_CENTRE_CODE");
                        if (sField.ToUpper() == "SECTION") sField = sField.Replace("SECTION", "SECTION_CODE");
                        if (sField.ToUpper() == "CATEGORY") sField = sField.Replace("CATEGORY", "CATEGORY_CODE");
                        if (sField.ToUpper() == "OCCUPATION") sField = sField.Replace("OCCUPATION", "OCCUPATION_CODE");

                        // Example: STATUS "(", FIELD SECTION, OP "=", VALUE S1 and RELATION OR add
                        // "(EMPLOYEE.SECTION_CODE='S1'  OR ".
                        sSqlReturn = sSqlReturn + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + sField
                            + dr["OP"].ToString().Trim() + "'" + dr["VALUE"].ToString().Trim().Replace("'", "''") + "' " +
                            dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                    }
                }
                else if (dr["TYPE"].ToString().Trim() == "D" && dr["VALUE"].ToString().Trim() != "")
                    sSqlReturn = sSqlReturn + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim()
                        + dr["OP"].ToString().Trim() + "'" + Convert.ToDateTime(dr["VALUE"]).ToString("yyyy-MM-dd") + "' " +
                        dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                else
                    sSqlReturn = sSqlReturn + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim()
                        + dr["OP"].ToString().Trim() + dr["VALUE"].ToString().Trim() + " " + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
            }
            // "ALL" yields 1=1 whatever rows were read, and a code with no rows yields 1=0, which
            // matches nothing. Any other text is wrapped in parentheses.
            if (sQueryName == "ALL")
                sSqlReturn = "1=1";
            else if (sSqlReturn != "")
                sSqlReturn = "(" + sSqlReturn + ")";
            else
                sSqlReturn = "1=0";


            return true;
        }

        /// <summary>As above, with the fields read from sTable instead of EMPLOYEE.</summary>
        public bool GetSqlQuery(ref DbConnect DbConn, string sQueryName, ref string sSqlReturn, string sTable)
        {
            // Builds the condition with the EMPLOYEE prefix first, then swaps every "EMPLOYEE."
            // for the given name, so table T gives T.SECTION_CODE.
            bool bResult = GetSqlQuery(ref DbConn, sQueryName, out sSqlReturn);
            sSqlReturn = sSqlReturn.Replace("EMPLOYEE.", sTable + ".");
            return bResult;
        }
        #endregion
        #region ### struct ###
        /// <summary>
        /// Filter for Open, which reads only Code; a null or empty Code selects every row.
        /// </summary>
        public struct Query // Codition for select
        {
            public int Id;
            public int nId;
            public string Code;
        }
        #endregion
    }
}
