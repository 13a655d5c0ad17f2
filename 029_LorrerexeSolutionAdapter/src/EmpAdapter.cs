// ************************************************************************
// Project        : eSolution
// Program Name   : Lorrerex.eSolution.Adapter/EmpAdapter.cs
// Description    : This is EmpAdapter for eSoultion
// ************************************************************************
using System;
using System.Data;
using System.Diagnostics;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// Summary description for EmpAdapter.
    /// </summary>
    public class EmpAdapter : Lorrerex.eSolution.Adapter.BaseAdapter
    {
        /// <summary>
        /// iSortMethod values that FillReaderEmp understands: 1 sorts by EMP_NO, 2 by EMP_NAME and
        /// 3 by EMP_ALIAS. They are separate from the OrderBy enum that Open uses, which starts at
        /// 0.
        /// </summary>
        public const int SortByEmpNo = 1;
        public const int SortByEmpName = 2;
        public const int SortByEmpAlias = 3;

        #region New Functions

        /// <summary>
        /// Chooses the select list that Open builds and, in GetField, which column is read back.
        /// EmpName and EmpNo are aliases with the value of NoAndName, so setting either one gives
        /// the EMP_NO, EMP_NAME, EMP_ALIAS list. Department and EmpAlias have no case in Open's
        /// field branches, so Open selects "*" for them. Those two matter only to GetField.
        /// </summary>
        public enum Field : int
        {
            ALL = 0,
            NoAndName = 1,
            Count = 2,
            ApprFlow = 3,
            DistinctField = 4,
            Department = 5,
            EmpAlias = 6,
            DeptSecDesc = 7,
            DistinctSection = 8,
            EmpName = NoAndName,
            EmpNo = NoAndName,
        }

        /// <summary>
        /// EmpNo is 0, so a Parameter whose OrderBy was never set sorts by EMP_NO and then
        /// EMP_NAME. ByEmpNo is an alias of EmpNo and behaves the same way.
        /// </summary>
        public enum OrderBy : int
        {
            EmpNo = 0,
            EmpName = 1,
            EmpAlias = 2,
            ByEmpNo = EmpNo
        }

        /// <summary>
        /// A new Parameter holds GroupBy 0, which is not a member of this enum. Open therefore adds
        /// no group by clause unless EmpNoEmpName is set explicitly.
        /// </summary>
        public enum GroupBy : int
        {
            EmpNoEmpName = 1
        }

        /// <summary>
        /// Filter values read by Open. Every string starts empty, and Open adds a condition only
        /// for a non-empty string, a non-zero Id or a TerminationDate other than DateTime.MinValue.
        /// An untouched Query therefore limits rows only by the termination cut-off that Open may
        /// add on its own.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// 0 means no ID filter; any other value is bound as the ID parameter.
            /// </summary>
            public int Id = 0;
            public string EmpNo = string.Empty;
            /// <summary>
            /// Comma-separated list, used only when EmpNo is empty. Single quotes are doubled and
            /// each comma becomes quote-comma-quote, so "A1,B2" becomes EMP_NO in ('A1','B2').
            /// Spaces after the commas are kept inside the literals.
            /// </summary>
            public string InEmpNo = string.Empty;
            public string EmpName = string.Empty;
            /// <summary>
            /// Case-insensitive contains-search on EMP_NAME: the value is upper-cased and wrapped
            /// in %, so "ab" is bound as "%AB%".
            /// </summary>
            public string liEmpName = string.Empty;
            /// <summary>
            /// When no TerminationDate is given, Year and Month form the cut-off date Year-MM-01.
            /// Month is left-padded, so "3" becomes "03". When either is empty, Open may fill both
            /// from the session LoginToken and write them back into this object.
            /// </summary>
            public string Year = string.Empty;
            public string Month = string.Empty;
            public string DeptCode = string.Empty;
            /// <summary>
            /// Comma-separated department list, used only when DeptCode is empty. The codes go into
            /// an in (...) list as quoted literals, matched against the column that
            /// LoginSession.DeptMapKey selects.
            /// </summary>
            public string InDeptCode = string.Empty;
            /// <summary>
            /// Upper bound that turns DeptCode into an inclusive range on the mapped department
            /// column.
            /// </summary>
            public string DeptCodeTo = string.Empty;
            /// <summary>
            /// Comma-separated section list, used only when SectCode is empty. It is always
            /// compared with SECTION_CODE.
            /// </summary>
            public string InSecCode = string.Empty;
            public string SectCode = string.Empty;
            /// <summary>
            /// Left at its default DateTime.MinValue, Open takes the cut-off from Year and Month
            /// instead. Any other value wins and is formatted as yyyy-MM-dd.
            /// </summary>
            public DateTime TerminationDate;
            public string CompCode = string.Empty;
            /// <summary>
            /// The supervisor whose team is wanted. "ADMIN" and "ADMINISTRATOR", in any case, are
            /// treated as no supervisor filter.
            /// </summary>
            public string SupNo = string.Empty;
            /// <summary>
            /// Compared with UPPER(SUPERVISOR_CODE) and bound unchanged, so only an upper-case
            /// value can match.
            /// </summary>
            public string OneLvlSupNo = string.Empty;
            /// <summary>
            /// Raw SQL fragment. With a supervisor filter it is OR-ed with that filter as an
            /// alternative; without one it is AND-ed on its own.
            /// </summary>
            public string SubQueryString = string.Empty;
            public string OccuCode = string.Empty;
            /// <summary>
            /// Comma-separated occupation list, with each item bound as its own parameter. It
            /// applies in addition to OccuCode, not instead of it.
            /// </summary>
            public string OccuCodes = string.Empty;
            /// <summary>
            /// Module used for the CODE-table approver lookup when SupSetup is "1". An empty value
            /// falls back to LoginSession.EApplication.
            /// </summary>
            public string Module = string.Empty;
            public string MapCode = string.Empty;
            /// <summary>
            /// Raw SQL condition, AND-ed exactly as written.
            /// </summary>
            public string CustomQuery = string.Empty;
            /// <summary>
            /// Consulted only when no TerminationDate is given and the TermSQL token is empty.
            /// Setting it false drops the termination cut-off, so terminated employees are returned
            /// as well.
            /// </summary>
            public bool IsNotLoadTerminate = true;
            /// <summary>
            /// Column name spliced into the SQL. It is the distinct column for Field.DistinctField,
            /// or the column compared with FieldValue.
            /// </summary>
            public string Field = string.Empty;
            public string FieldValue = string.Empty;
            public string DeptMapKey = string.Empty;
            /// <summary>
            /// "1" makes Open find a supervisor's employees through approver rows in the CODE
            /// table. Any other value uses the SUPERVISOR_CODE columns of EMPLOYEE.
            /// </summary>
            public string SupSetup = string.Empty;
            public string EmpEmail = string.Empty;
            public string BranchCode = string.Empty;
        }

        /// <summary>
        /// Everything Open, GetItem and GetField need for one query. Query is created with the
        /// instance, so callers can set filter fields directly without allocating it.
        /// </summary>
        public class Parameter
        {
            public OrderBy OrderBy;
            public GroupBy GroupBy;
            public Field Field = Field.ALL;
            public Query Query = new Query();
        }

        /// <summary>
        /// Open a table that contain all/filtered employee.
        /// </summary>
        /// <param name="DbConn">Accept the DbConnect object by ref as a paramenter.</param>
        /// <param name="sTableName">Accept the name of table as a paramenter.</param>
        /// <param name="prmEmp">Accept prmEmp as a paramenter</param>
        /// <returns>True/False</returns>
        public bool Open(ref DbConnect DbConn, string sTableName, EmpAdapter.Parameter prmEmp)
        {
            // Keys in this dictionary are bare names such as "EMP_NO", while the SQL text refers
            // to them as ParamSyntax plus the name. Insert, Update and the older methods put the
            // ParamSyntax prefix into the key as well, so keys must follow the convention of the
            // method being edited. Each key can be added only once; adding one a second time
            // throws.
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            // sqlCond starts empty. Every filter below adds " where " when it is still empty and "
            // and " otherwise, so whichever filter comes first opens the where clause and the
            // order of the blocks never breaks the syntax.
            string sqlCond = string.Empty;
            // Termination cut-off. An explicit TerminationDate overrides Year and Month, and the
            // TermSQL token, when set, replaces the built-in rule "null, or on or after the date".
            if (prmEmp.Query.TerminationDate != DateTime.MinValue)
            {
                // With TermSQL set, its #DATE marker is replaced by the date and every "EMPLOYEE."
                // prefix is removed, so the columns stay unqualified in this single-table query.
                // Without it, the default keeps rows whose TERMINATION_DATE is null or not before
                // the given date.
                if (string.IsNullOrEmpty(eAttendanceUtil.GetTokenValue("TermSQL")))
                    sqlCond = " where " + "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + prmEmp.Query.TerminationDate.ToString("yyyy-MM-dd") + "') ";
                else
                    sqlCond = " where (" + eAttendanceUtil.GetTokenValue("TermSQL").Replace("#DATE", prmEmp.Query.TerminationDate.ToString("yyyy-MM-dd")).Replace("EMPLOYEE.", "") + ") ";
            }
            else
            {
                // The default rule applies only while TermSQL is empty and IsNotLoadTerminate is
                // true.
                if (string.IsNullOrEmpty(eAttendanceUtil.GetTokenValue("TermSQL")))
                {
                    if (prmEmp.Query.IsNotLoadTerminate)
                    {
                        if (string.IsNullOrEmpty(prmEmp.Query.Year) || string.IsNullOrEmpty(prmEmp.Query.Month))
                        {
                            // Reads HttpContext.Current, so this path works only inside a web
                            // request that has session state; outside one, Current is null.
                            LoginToken LToken = System.Web.HttpContext.Current.Session["LoginToken"] as LoginToken;

                            if (LToken != null)
                            {
                                // Year and Month are written back into the caller's Query. The
                                // session period therefore stays on prmEmp after the call and is
                                // reused if the same Parameter is passed again.
                                prmEmp.Query.Year = LToken.Year;
                                prmEmp.Query.Month = LToken.Month;
                            }
                        }

                        // If neither the caller nor the session supplies Year and Month, no
                        // termination condition is added and terminated employees are included.
                        // Month "7" is padded to "07", so the cut-off is the first day of that
                        // month.
                        if (!string.IsNullOrEmpty(prmEmp.Query.Year) && !string.IsNullOrEmpty(prmEmp.Query.Month))
                            sqlCond = " where " + "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + prmEmp.Query.Year + "-" + prmEmp.Query.Month.PadLeft(2, '0') + "-01') ";
                    }
                }
                else
                {
                    // With TermSQL set and no TerminationDate, Year and Month are used as they
                    // stand, with no session fallback and regardless of IsNotLoadTerminate. An
                    // empty Month pads to "00". The date is inserted with a trailing space before
                    // the rest of the token text.
                    sqlCond = " where " + "(" + eAttendanceUtil.GetTokenValue("TermSQL").Replace("#DATE", prmEmp.Query.Year + "-" + prmEmp.Query.Month.PadLeft(2, '0') + "-01 ") + ") ";
                    sqlCond = sqlCond.Replace("EMPLOYEE.", "");
                }
            }

            // One-level supervisor filter: only direct reports, matched through SUPERVISOR_CODE.
            if (!string.IsNullOrEmpty(prmEmp.Query.OneLvlSupNo))
            {
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                arrParam.Add("ONE_LVL_SUP", prmEmp.Query.OneLvlSupNo);
                sqlCond += " UPPER(SUPERVISOR_CODE)=" + DbConn.ParamSyntax + "ONE_LVL_SUP ";
            }

            // There are two ways to find a supervisor's employees, chosen by SupSetup. The admin
            // names skip both, and then only SubQueryString is applied, if it is set.
            if (!string.IsNullOrEmpty(prmEmp.Query.SupNo) && (!prmEmp.Query.SupNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) &&
                !prmEmp.Query.SupNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase)))
            {
                // Approver rows live in CODE with CATEGORY 'ESO' and CODE 'SOLUTION'.
                // CATEGORY_CODE holds the module, [DESC] holds the employee number, and SUP1 to
                // SUP6 hold that employee's approvers. An employee qualifies when SupNo appears in
                // any of the six slots.
                if (prmEmp.Query.SupSetup == "1")
                {
                    string module = prmEmp.Query.Module;
                    if (string.IsNullOrEmpty(module))
                    {
                        module = LoginSession.EApplication;
                    }
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    // The same SupNo is bound six times under different names, because each
                    // placeholder in the text needs its own dictionary entry.
                    arrParam.Add("ESO_MODULE", module);
                    arrParam.Add("SUP1", prmEmp.Query.SupNo);
                    arrParam.Add("SUP2", prmEmp.Query.SupNo);
                    arrParam.Add("SUP3", prmEmp.Query.SupNo);
                    arrParam.Add("SUP4", prmEmp.Query.SupNo);
                    arrParam.Add("SUP5", prmEmp.Query.SupNo);
                    arrParam.Add("SUP6", prmEmp.Query.SupNo);
                    sqlCond += " ((EMP_NO in (select [DESC] from CODE where CATEGORY='ESO' and CATEGORY_CODE=" + DbConn.ParamSyntax + "ESO_MODULE and CODE='SOLUTION' and ";
                    sqlCond += "(SUP1=" + DbConn.ParamSyntax + "SUP1 or SUP2=" + DbConn.ParamSyntax + "SUP2 or SUP3=" + DbConn.ParamSyntax + "SUP3";
                    sqlCond += "  or SUP4=" + DbConn.ParamSyntax + "SUP4 or SUP5=" + DbConn.ParamSyntax + "SUP5 or SUP6=" + DbConn.ParamSyntax + "SUP6)";

                    // MapCode narrows the approver rows inside the subquery, before the closing
                    // brackets are added.
                    if (!string.IsNullOrEmpty(prmEmp.Query.MapCode))
                    {
                        arrParam.Add("MAPCODE", prmEmp.Query.MapCode);
                        sqlCond += " and MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
                    }

                    // This closes the subquery and the inner bracket, and the final ")" closes the
                    // outer one. The result is ((EMP_NO in (...)) or (SubQueryString)), so the OR
                    // cannot leak into the filters AND-ed afterwards.
                    sqlCond += "))";

                    if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                    {
                        sqlCond += " or (" + prmEmp.Query.SubQueryString + ") ";
                    }

                    sqlCond += ")";
                }
                else
                {
                    // EMPLOYEE-based lookup. SupNo is compared with SUPERVISOR_CODE upper-cased
                    // and with SUPERVISOR_CODE2 to 5 as stored, each under its own parameter name.
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    arrParam.Add("SUP_CODE1", prmEmp.Query.SupNo);
                    arrParam.Add("SUP_CODE2", prmEmp.Query.SupNo);
                    arrParam.Add("SUP_CODE3", prmEmp.Query.SupNo);
                    arrParam.Add("SUP_CODE4", prmEmp.Query.SupNo);
                    arrParam.Add("SUP_CODE5", prmEmp.Query.SupNo);
                    sqlCond += " ((UPPER(SUPERVISOR_CODE)=" + DbConn.ParamSyntax + "SUP_CODE1 or SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUP_CODE2 or SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUP_CODE3 ";
                    sqlCond += "or SUPERVISOR_CODE4=" + DbConn.ParamSyntax + "SUP_CODE4 or SUPERVISOR_CODE5=" + DbConn.ParamSyntax + "SUP_CODE5) ";

                    // As in the CODE branch, SubQueryString is an alternative inside the outer
                    // bracket. An employee matching either the supervisor columns or the fragment
                    // is kept.
                    if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                    {
                        sqlCond += " or (" + prmEmp.Query.SubQueryString + ") ";
                    }

                    sqlCond += ")";
                }
            }
            else
            {
                // No supervisor filter applies here (SupNo is empty or an admin name), so the
                // fragment is bracketed and AND-ed like any other filter.
                if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                {
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    sqlCond += " (" + prmEmp.Query.SubQueryString + ") ";
                }
            }

            if (prmEmp.Query.Id != 0)
            {
                arrParam.Add("ID", prmEmp.Query.Id);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " ID=" + DbConn.ParamSyntax + "ID ";
            }

            // EmpNo is an exact, parameterised match and takes priority; InEmpNo is consulted only
            // when EmpNo is empty.
            if (!string.IsNullOrEmpty(prmEmp.Query.EmpNo))
            {
                arrParam.Add("EMP_NO", prmEmp.Query.EmpNo);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " EMP_NO=" + DbConn.ParamSyntax + "EMP_NO ";
            }
            else if (!string.IsNullOrEmpty(prmEmp.Query.InEmpNo))
            {
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                // Quotes are doubled first and commas expanded afterwards, so the quotes added by
                // the expansion are not doubled. For example, "A1,B'2" becomes EMP_NO in
                // ('A1','B''2').
                sqlCond += " EMP_NO in ('" + EscapeSqlLiteral(prmEmp.Query.InEmpNo).Replace(",", "','") + "') ";
            }

            // The pattern is built here in C# with % on both sides. The column is compared through
            // UPPER, so this is a case-insensitive substring match.
            if (!string.IsNullOrEmpty(prmEmp.Query.liEmpName))
            {
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                arrParam.Add("LI_EMP_NAME", "%" + prmEmp.Query.liEmpName.ToUpper() + "%");
                sqlCond += " UPPER(EMP_NAME) like " + DbConn.ParamSyntax + "LI_EMP_NAME";
            }

            // The column a department code refers to is configured per login. DeptMapKey "CST"
            // maps to COST_CENTRE_CODE, "SEC" to SECTION_CODE, and "DEP" or any other key to
            // DEPARTMENT_CODE. sDeptField is never empty, so the IsNullOrEmpty checks in the three
            // branches always pass.
            string sDeptKey = LoginSession.DeptMapKey;
            string sDeptField = "DEPARTMENT_CODE";

            // Range case. The parameter names are the column name and the column name plus "TO",
            // for example DEPARTMENT_CODE and DEPARTMENT_CODETO. This gives (DEPARTMENT_CODE>=...
            // and DEPARTMENT_CODE<=...), an inclusive string comparison.
            if (!string.IsNullOrEmpty(prmEmp.Query.DeptCode) && !string.IsNullOrEmpty(prmEmp.Query.DeptCodeTo))
            {
                if (sDeptKey.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "COST_CENTRE_CODE";
                else if (sDeptKey.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "DEPARTMENT_CODE";
                else if (sDeptKey.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "SECTION_CODE";

                if (!string.IsNullOrEmpty(sDeptField))
                {
                    arrParam.Add(sDeptField, prmEmp.Query.DeptCode);
                    arrParam.Add(sDeptField + "TO", prmEmp.Query.DeptCodeTo);
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    sqlCond += " (" + sDeptField + ">=" + DbConn.ParamSyntax + sDeptField + " and " + sDeptField + "<=" + DbConn.ParamSyntax + sDeptField + "TO) ";
                }
            }
            else if (!string.IsNullOrEmpty(prmEmp.Query.DeptCode) && string.IsNullOrEmpty(prmEmp.Query.DeptCodeTo))
            {
                // Single code: an exact, parameterised match on the mapped column, using the same
                // key-to-column mapping as the range case.
                if (sDeptKey.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "COST_CENTRE_CODE";
                else if (sDeptKey.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "DEPARTMENT_CODE";
                else if (sDeptKey.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "SECTION_CODE";

                if (!string.IsNullOrEmpty(sDeptField))
                {
                    arrParam.Add(sDeptField, prmEmp.Query.DeptCode);
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    sqlCond += " " + sDeptField + "=" + DbConn.ParamSyntax + sDeptField + " ";
                }
            }
            else if (!string.IsNullOrEmpty(prmEmp.Query.InDeptCode))
            {
                // List case, reached only when DeptCode is empty. The codes go into the SQL as
                // quoted literals, so "D1,D2" gives DEPARTMENT_CODE in ('D1','D2') under the
                // default mapping.
                if (sDeptKey.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "COST_CENTRE_CODE";
                else if (sDeptKey.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "DEPARTMENT_CODE";
                else if (sDeptKey.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sDeptField = "SECTION_CODE";

                if (!string.IsNullOrEmpty(sDeptField))
                {
                    sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                    sqlCond += " " + sDeptField + " in ('" + prmEmp.Query.InDeptCode.Replace(",", "','") + "') ";
                }
            }

            // The section filter ignores DeptMapKey. With key SEC, a department filter and this
            // one can both constrain SECTION_CODE.
            if (!string.IsNullOrEmpty(prmEmp.Query.SectCode))
            {
                arrParam.Add("SECT_CODE", prmEmp.Query.SectCode);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " SECTION_CODE=" + DbConn.ParamSyntax + "SECT_CODE ";
            }
            else if (!string.IsNullOrEmpty(prmEmp.Query.InSecCode))
            {
                // Literal list, for example "S1,S2" gives SECTION_CODE in('S1','S2'). It is used
                // only when SectCode is empty.
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " SECTION_CODE in('" + prmEmp.Query.InSecCode.Replace(",", "','") + "')";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.CompCode))
            {
                arrParam.Add("COMPANY_CODE", prmEmp.Query.CompCode);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY_CODE ";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.OccuCode))
            {
                arrParam.Add("OCCUPATION_CODE", prmEmp.Query.OccuCode);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " OCCUPATION_CODE = " + DbConn.ParamSyntax + "OCCUPATION_CODE ";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.OccuCodes))
            {
                // Each list item gets its own parameter: OCCUPATION_CODES0, OCCUPATION_CODES1 and
                // so on. "A,B" yields OCCUPATION_CODE in
                // (<p>OCCUPATION_CODES0,<p>OCCUPATION_CODES1). Items are not trimmed, and an
                // OccuCode filter, if set, still applies alongside this one.
                string[] occuCodes = prmEmp.Query.OccuCodes.Split(',');
                string occuParams = string.Empty;
                for (int i = 0; i < occuCodes.Length; i++)
                {
                    arrParam.Add("OCCUPATION_CODES" + i, occuCodes[i]);
                    occuParams += (i > 0 ? "," : "") + DbConn.ParamSyntax + "OCCUPATION_CODES" + i;
                }
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " OCCUPATION_CODE in (" + occuParams + ") ";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.CustomQuery))
            {
                // CustomQuery is AND-ed without brackets, so a fragment that contains OR must
                // bracket itself.
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " " + prmEmp.Query.CustomQuery;
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.FieldValue))
            {
                // Query.Field supplies the column and FieldValue the bound value; for example,
                // Field "EMP_ALIAS" gives EMP_ALIAS = <p>FIELD_VALUE. Field must therefore be set
                // whenever FieldValue is.
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                arrParam.Add("FIELD_VALUE", prmEmp.Query.FieldValue);
                sqlCond += " " + prmEmp.Query.Field + " = " + DbConn.ParamSyntax + "FIELD_VALUE";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.EmpEmail))
            {
                arrParam.Add("EMAIL_AC_NO", prmEmp.Query.EmpEmail);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " EMAIL_AC_NO= " + DbConn.ParamSyntax + "EMAIL_AC_NO ";
            }
            if (!string.IsNullOrEmpty(prmEmp.Query.BranchCode))
            {
                arrParam.Add("BRANCH_CODE", prmEmp.Query.BranchCode);
                sqlCond += sqlCond.Length > 0 ? " and " : " where ";
                sqlCond += " BRANCH_CODE = " + DbConn.ParamSyntax + "BRANCH_CODE ";
            }
            //Start Building Query
            string orderClause = " order by EMP_NO asc, EMP_NAME asc";
            // The default order is EMP_NO then EMP_NAME. EmpName and EmpAlias each put their own
            // column first and use EMP_NO as the tiebreaker.
            if (prmEmp.OrderBy != EmpAdapter.OrderBy.EmpNo)
            {
                if (prmEmp.OrderBy == EmpAdapter.OrderBy.EmpName)
                    orderClause = " order by EMP_NAME asc, EMP_NO asc";
                else if (prmEmp.OrderBy == EmpAdapter.OrderBy.EmpAlias)
                    orderClause = " order by EMP_ALIAS asc, EMP_NO asc";
            }

            string grpByClause = string.Empty;
            // Grouping by EMP_NO and EMP_NAME only suits a select list made of those columns or of
            // aggregates, not the default "*" list.
            if (prmEmp.GroupBy == EmpAdapter.GroupBy.EmpNoEmpName)
            {
                grpByClause = " group by EMP_NO, EMP_NAME";
            }

            // "*" stays for ALL and for the values that have no case here (Department, EmpAlias).
            string emp_fields = "*";
            if (prmEmp.Field != EmpAdapter.Field.ALL)
            {
                // Builds a six-slot supervisor layout. SUP1 to SUP3 come with each supervisor's
                // name from a correlated TOP 1 lookup in EMPLOYEE. SUP4 to SUP6 and their names
                // are empty constants, so the result always has six slots. The lookups refer to
                // the outer table by its name, which is why EMPLOYEE is not aliased in the outer
                // query.
                if (prmEmp.Field == EmpAdapter.Field.ApprFlow)
                {
                    emp_fields = "EMP_NO,EMAIL_AC_NO,EMP_ALIAS,NEW_IC,DEPARTMENT_CODE,SUPERVISOR_CODE as SUP1,(select TOP 1 EMP_NAME from EMPLOYEE E1 where EMPLOYEE.SUPERVISOR_CODE=E1.EMP_NO ) as SUP1_NAME,";
                    emp_fields += "SUPERVISOR_CODE2 as SUP2,(select TOP 1 EMP_NAME from EMPLOYEE E2 where EMPLOYEE.SUPERVISOR_CODE2=E2.EMP_NO ) as SUP2_NAME,";
                    emp_fields += "SUPERVISOR_CODE3 as SUP3,(select TOP 1 EMP_NAME from EMPLOYEE E3 where EMPLOYEE.SUPERVISOR_CODE3=E3.EMP_NO ) as SUP3_NAME,'' as SUP4,'' as SUP4_NAME,'' as SUP5,'' as SUP5_NAME,'' as SUP6,'' as SUP6_NAME";
                }
                else if (prmEmp.Field == EmpAdapter.Field.Count)
                {
                    // Returns one row with one unnamed count column. The order clause is dropped
                    // because ordering by EMP_NO beside a lone aggregate is not valid SQL.
                    emp_fields = "count(EMP_NO)";
                    orderClause = string.Empty;
                }
                else if (prmEmp.Field == EmpAdapter.Field.DistinctField)
                {
                    // Without Query.Field, ErrMsg is set, but the select still runs with "*" and
                    // the default order, and the method can still return true.
                    if (string.IsNullOrEmpty(prmEmp.Query.Field))
                    {
                        this.ErrMsg = "Please pass the field name to the function.";
                    }
                    else
                    {
                        // Returns the distinct values of the named column, ordered by that column.
                        // The order text gets its separating space from the format string.
                        emp_fields = "distinct " + prmEmp.Query.Field;
                        orderClause = "order by " + prmEmp.Query.Field;
                    }
                }
                else if (prmEmp.Field == EmpAdapter.Field.NoAndName)
                {
                    // Narrow list for pick lists; this is also what GetEmpNoNameByEmial requests.
                    emp_fields = "EMP_NO,EMP_NAME,EMP_ALIAS";
                }
                else if (prmEmp.Field == EmpAdapter.Field.DeptSecDesc)
                {
                    // Adds DEPT_DESC and SEC_DESC. For each employee, these are the CODE
                    // descriptions whose category is the DeptMapKey (or SecMapKey) token and whose
                    // code equals the EMPLOYEE column named by the DeptMapField (or SecMapField)
                    // token. All four tokens must be set for the subqueries to form valid SQL.
                    emp_fields = "EMPLOYEE.*,(select [DESC] from CODE where CODE.CATEGORY='" + eAttendanceUtil.GetTokenValue("DeptMapKey") + "' and CODE.CODE=EMPLOYEE." + eAttendanceUtil.GetTokenValue("DeptMapField") + ") as DEPT_DESC,";
                    emp_fields += "(select [DESC] from CODE where CODE.CATEGORY='" + eAttendanceUtil.GetTokenValue("SecMapKey") + "' and CODE.CODE=EMPLOYEE." + eAttendanceUtil.GetTokenValue("SecMapField") + ") as SEC_DESC ";
                }
                else if (prmEmp.Field == EmpAdapter.Field.DistinctSection)
                {
                    // One row per distinct SECTION_CODE, returned as CODE with its description as
                    // [DESC], the same column names the CODE table uses. The order is cleared
                    // because the default order names EMP_NO, which is not in this distinct list.
                    emp_fields = " Distinct SECTION_CODE as CODE, (select [DESC] from CODE where CATEGORY='SEC' and CODE=EMPLOYEE.SECTION_CODE) AS [DESC] ";
                    orderClause = string.Empty;
                }
            }

            // {0} is the where text, {1} the group by and {2} the order. With Field NoAndName,
            // EmpNo "E1" and no cut-off in force, this gives: select EMP_NO,EMP_NAME,EMP_ALIAS
            // from EMPLOYEE where EMP_NO=<p>EMP_NO order by EMP_NO asc, EMP_NAME asc. Only the
            // template is parsed by string.Format, so braces inside the inserted fragments are
            // kept literally.
            string sqlCmd = "select " + emp_fields + " from EMPLOYEE {0} {1} {2}";
            sqlCmd = string.Format(sqlCmd, sqlCond, grpByClause, orderClause);
            //End Building Query
            bool bResult = DbConn.OpenTable(sqlCmd, sTableName, arrParam);
            // The rows land in DbConn.dbDataSet.Tables[sTableName]. On failure, DbConn's message
            // is copied to ErrMsg.
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Get EmpItem
        /// </summary>
        /// <param name="DbConn">Accept the DbConnect object by ref as a paramenter.</param>
        /// <param name="prmEmp">Accept prmEmp as a paramenter.</param>
        /// <param name="itmEmp">Accept itmEmp as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool GetItem(ref DbConnect DbConn, EmpAdapter.Parameter prmEmp, ref EmpItem itmEmp)
        {
            // Uses the fixed table name "EmpItem" in DbConn's DataSet, the same name GetField
            // uses.
            string sTableName = "EmpItem";
            bool bResult = this.Open(ref DbConn, sTableName, prmEmp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Only the first row is copied, so the filters in prmEmp should identify a single
                // employee. With no rows, itmEmp is left unchanged and true is still returned.
                // Columns are read by name, so prmEmp.Field must produce them: ALL and DeptSecDesc
                // do, but NoAndName and Count do not, and the DataRow indexer throws for a missing
                // column.
                if (DbConn.dbDataSet.Tables[sTableName] != null && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    DataRow drEmp = DbConn.dbDataSet.Tables[sTableName].Rows[0];
                    itmEmp.EmpNo = drEmp["EMP_NO"].ToString().Trim();
                    itmEmp.EmpName = drEmp["EMP_NAME"].ToString().Trim();
                    itmEmp.EmpAlias = drEmp["EMP_ALIAS"].ToString().Trim();
                    itmEmp.DepartmentCode = drEmp["DEPARTMENT_CODE"].ToString().Trim();
                    itmEmp.OccupationCode = drEmp["OCCUPATION_CODE"].ToString().Trim();
                    itmEmp.HiredDate = drEmp["HIRED_DATE"].ToString().Trim();
                    itmEmp.SupervisorCode = drEmp["SUPERVISOR_CODE"].ToString().Trim();
                    itmEmp.SupervisorCode2 = drEmp["SUPERVISOR_CODE2"].ToString().Trim();
                    // Dates are copied in their string form; a database null becomes "".
                    itmEmp.TerminatedDate = drEmp["TERMINATION_DATE"].ToString().Trim();
                }
                return bResult;
            }
        }

        /// <summary>
        /// Get Separate Field
        /// </summary>
        /// <param name="DbConn">Accept the DbConnect object by ref as a paramenter.</param>
        /// <param name="prmEmp">Accept prmEmp as a paramenter.</param>
        /// <param name="sReturnValue">Accept string by ref as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool GetField(ref DbConnect DbConn, EmpAdapter.Parameter prmEmp, ref string sReturnValue)
        {
            string sTableName = "EmpItem";
            bool bResult = Open(ref DbConn, sTableName, prmEmp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Field picks the column: Department reads DEPARTMENT_CODE, EmpAlias reads
                // EMP_ALIAS and anything else reads EMP_NAME. Open has no select-list case for
                // Department or EmpAlias, so those two fetch "*" and the column is present.
                string sTargetField = "EMP_NAME";
                switch (prmEmp.Field)
                {
                    case EmpAdapter.Field.Department: sTargetField = "DEPARTMENT_CODE"; break;
                    case EmpAdapter.Field.EmpAlias: sTargetField = "EMP_ALIAS"; break;
                }
                if (DbConn.dbDataSet.Tables[sTableName] != null && DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    // sReturnValue keeps its incoming value when there is no row or the column is
                    // not in the result, for example with Field Count.
                    if (DbConn.dbDataSet.Tables[sTableName].Columns.Contains(sTargetField))
                        sReturnValue = DbConn.dbDataSet.Tables[sTableName].Rows[0][sTargetField].ToString().Trim();
                }
                return bResult;
            }
        }

        public bool OpenSupNoTable(ref DbConnect DbConn, string sTableName, EmpAdapter.Parameter prmEmp)
        {
            // Lists employees who act as supervisors. By default these are every non-empty
            // SUPERVISOR_CODE in EMPLOYEE. When the SupSetup token is "1", they are the employee
            // numbers kept in [DESC] of the ESO/SOLUTION CODE rows for prmEmp.Query.Module. No
            // other Query field is read.
            string sqlCmd = "select EMP_NO,RTRIM(EMP_NAME) AS EMP_NAME,EMAIL_AC_NO,EMP_ALIAS,OCCUPATION_CODE,DEPARTMENT_CODE FROM EMPLOYEE where EMP_NO IN ({0})";
            string subQuery = "select distinct SUPERVISOR_CODE from EMPLOYEE where (SUPERVISOR_CODE <> '')";
            if (eTrainingUtil.GetTokenValue("SupSetup") == "1")
            {
                // Module is spliced in as a quoted literal, so an empty Module matches only rows
                // whose CATEGORY_CODE is empty.
                subQuery = "select distinct [DESC] from CODE where CODE='SOLUTION' and CATEGORY='ESO' and CATEGORY_CODE='" + prmEmp.Query.Module + "'";
            }
            sqlCmd = string.Format(sqlCmd, subQuery);
            // There is no termination cut-off, so terminated supervisors appear too.
            bool bResult = DbConn.OpenTable(sqlCmd, sTableName);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// Employee profile data (Insert)
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bIsWithTrans">Accept and indicator as paramenter. True/False.</param>
        /// <param name="itmEmp">Accept EmpItem as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, EmpItem itmEmp)
        {
            // Keys here carry the ParamSyntax prefix, as in Update and Delete. Values are bound
            // exactly as EmpItem holds them; the date fields are strings on EmpItem and are not
            // converted here.
            Dictionary<string, object> insParam = new Dictionary<string, object>();
            insParam.Add((DbConn.ParamSyntax + "EMP_NO"), itmEmp.EmpNo);
            insParam.Add((DbConn.ParamSyntax + "EMP_NAME"), itmEmp.EmpName);
            insParam.Add((DbConn.ParamSyntax + "DOB"), itmEmp.DOB);
            insParam.Add((DbConn.ParamSyntax + "HIRED_DATE"), itmEmp.HiredDate);
            insParam.Add((DbConn.ParamSyntax + "TERMINATION_DATE"), itmEmp.TerminatedDate);
            insParam.Add((DbConn.ParamSyntax + "EMAIL_AC_NO"), itmEmp.EmailAcNo);
            insParam.Add((DbConn.ParamSyntax + "DEPARTMENT_CODE"), itmEmp.DepartmentCode);
            insParam.Add((DbConn.ParamSyntax + "COMPANY_CODE"), itmEmp.CompanyCode);
            insParam.Add((DbConn.ParamSyntax + "NEW_IC"), itmEmp.NewIC);
            insParam.Add((DbConn.ParamSyntax + "EMP_ALIAS"), itmEmp.EmpAlias);
            insParam.Add((DbConn.ParamSyntax + "BRANCH_CODE"), itmEmp.BranchCode);
            insParam.Add((DbConn.ParamSyntax + "OCCUPATION_CODE"), itmEmp.OccupationCode);
            insParam.Add((DbConn.ParamSyntax + "BATCH_NO"), itmEmp.BatchNo);

            // The column list and the placeholder list are in the same order. Adding a column
            // means adding it to both lists and to insParam. ID is not written by this statement.
            string sqlText = "insert into EMPLOYEE ( EMP_NO,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE,EMAIL_AC_NO,DEPARTMENT_CODE,COMPANY_CODE,NEW_IC,EMP_ALIAS,BRANCH_CODE,OCCUPATION_CODE,BATCH_NO) values ( "
                             + DbConn.ParamSyntax + "EMP_NO,"
                             + DbConn.ParamSyntax + "EMP_NAME,"
                             + DbConn.ParamSyntax + "DOB,"
                             + DbConn.ParamSyntax + "HIRED_DATE,"
                             + DbConn.ParamSyntax + "TERMINATION_DATE,"
                             + DbConn.ParamSyntax + "EMAIL_AC_NO,"
                             + DbConn.ParamSyntax + "DEPARTMENT_CODE,"
                             + DbConn.ParamSyntax + "COMPANY_CODE,"
                             + DbConn.ParamSyntax + "NEW_IC,"
                             + DbConn.ParamSyntax + "EMP_ALIAS,"
                             + DbConn.ParamSyntax + "BRANCH_CODE,"
                             + DbConn.ParamSyntax + "OCCUPATION_CODE,"
                             + DbConn.ParamSyntax + "BATCH_NO)";

            // bIsWithTrans is passed through to DbConnect, which decides whether the statement
            // runs inside its transaction.
            bool bResult = DbConn.ExecuteNonQuery(sqlText, bIsWithTrans, insParam);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Employee profile data (Update)
        /// </summary>
        public bool Update(ref DbConnect DbConn, bool bIsWithTrans, EmpItem itmEmp)
        {
            // Rows are located by ID, not EMP_NO, so EMP_NO itself can be changed. All thirteen
            // columns are overwritten, so any field left empty on itmEmp replaces the stored
            // value.
            Dictionary<string, object> updParam = new Dictionary<string, object>();
            updParam.Add(DbConn.ParamSyntax + "ID", itmEmp.Id);
            updParam.Add(DbConn.ParamSyntax + "EMP_NO", itmEmp.EmpNo);
            updParam.Add(DbConn.ParamSyntax + "EMP_NAME", itmEmp.EmpName);
            updParam.Add(DbConn.ParamSyntax + "DOB", itmEmp.DOB);
            updParam.Add(DbConn.ParamSyntax + "HIRED_DATE", itmEmp.HiredDate);
            updParam.Add(DbConn.ParamSyntax + "TERMINATION_DATE", itmEmp.TerminatedDate);
            updParam.Add(DbConn.ParamSyntax + "EMAIL_AC_NO", itmEmp.EmailAcNo);
            updParam.Add(DbConn.ParamSyntax + "DEPARTMENT_CODE", itmEmp.DepartmentCode);
            updParam.Add(DbConn.ParamSyntax + "COMPANY_CODE", itmEmp.CompanyCode);
            updParam.Add(DbConn.ParamSyntax + "NEW_IC", itmEmp.NewIC);
            updParam.Add(DbConn.ParamSyntax + "EMP_ALIAS", itmEmp.EmpAlias);
            updParam.Add(DbConn.ParamSyntax + "BRANCH_CODE", itmEmp.BranchCode);
            updParam.Add(DbConn.ParamSyntax + "OCCUPATION_CODE", itmEmp.OccupationCode);
            updParam.Add(DbConn.ParamSyntax + "BATCH_NO", itmEmp.BatchNo);

            string sqlText = "update EMPLOYEE "
                           + " set EMP_NO=" + DbConn.ParamSyntax + "EMP_NO, EMP_NAME=" + DbConn.ParamSyntax + "EMP_NAME, DOB=" + DbConn.ParamSyntax + "DOB, HIRED_DATE=" + DbConn.ParamSyntax + "HIRED_DATE, TERMINATION_DATE=" + DbConn.ParamSyntax + "TERMINATION_DATE, EMAIL_AC_NO=" + DbConn.ParamSyntax + "EMAIL_AC_NO, DEPARTMENT_CODE=" + DbConn.ParamSyntax + "DEPARTMENT_CODE, COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY_CODE, NEW_IC=" + DbConn.ParamSyntax + "NEW_IC, EMP_ALIAS=" + DbConn.ParamSyntax + "EMP_ALIAS, BRANCH_CODE=" + DbConn.ParamSyntax + "BRANCH_CODE, OCCUPATION_CODE=" + DbConn.ParamSyntax + "OCCUPATION_CODE, BATCH_NO=" + DbConn.ParamSyntax + "BATCH_NO "
                           + " where ID=" + DbConn.ParamSyntax + "ID";

            bool bResult = DbConn.ExecuteNonQuery(sqlText, bIsWithTrans, updParam);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Employee profile data (Delete)
        /// </summary>
        public bool Delete(ref DbConnect DbConn, bool bIsWithTrans, EmpItem itmEmp)
        {
            // Deletes the row whose ID matches itmEmp.Id; every other EmpItem field is ignored.
            Dictionary<string, object> delParam = new Dictionary<string, object>();
            delParam.Add(DbConn.ParamSyntax + "ID", itmEmp.Id);

            string sqlText = "delete from EMPLOYEE where ID=" + DbConn.ParamSyntax + "ID";
            bool bResult = DbConn.ExecuteNonQuery(sqlText, bIsWithTrans, delParam);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        public bool GetEmpByDepartment(ref DbConnect DbConn, string sTableName, string code)
        {
            return true;
        }

        public bool GetEmpByCategory(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByOccupation(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpBySection(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByJobGrade(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByCostCentre(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByCompany(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByDivision(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetEmpByJobLevel(ref DbConnect DbConn, string code)
        {
            return true;
        }

        public bool GetSupList(ref DbConnect DbConn, string empNo)
        {
            return true;
        }

        public bool GetEmpByHireDate(ref DbConnect DbConn, string hireDate)
        {
            return true;
        }

        public bool GetEmpBySalary(ref DbConnect DbConn, double empSalary)
        {
            return true;
        }

        public bool GetEmpNoNameByEmial(ref DbConnect DbConn, string sTableName, string sEmpEmail)
        {
            // Wraps Open to get the NoAndName columns for the employee whose EMAIL_AC_NO equals
            // sEmpEmail. With no TerminationDate, the session period supplies the cut-off, so
            // employees terminated before the login month are left out.
            EmpAdapter.Parameter prmEmp = new EmpAdapter.Parameter();
            prmEmp.Field = EmpAdapter.Field.NoAndName;
            prmEmp.Query.EmpEmail = sEmpEmail;
            return this.Open(ref DbConn, sTableName, prmEmp);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal: "a'b" becomes "a''b".
        /// null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns an empty string when no row is found, because "" is passed as the default.
        /// </summary>
        public string GetEmpName(ref DbConnect DbConn, string empNo)
        {
            return (GetEmpField(ref DbConn, false, "", "EMP_NAME", empNo));
        }

        public string GetEmpAlias(ref DbConnect DbConn, string empNo)
        {
            return (GetEmpField(ref DbConn, false, "", "EMP_ALIAS", empNo));
        }

        #region "Get Employee Field"
        public string GetEmpICNo(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }
        public string GetEmpDepartment(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }
        public string GetEmpCategory(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }
        public string GetEmpOccupation(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpSection(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpJobGrade(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpCompany(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpDivision(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpDefaultAccess(ref DbConnect DbConn, string empNo, string module)
        {
            string profile = "";
            return (profile);
        }

        public string GetConfirmedDueDate(ref DbConnect DbConn, string empNo)
        {
            return (GetEmpField(ref DbConn, false, "", "CONFIRM_DUE_DATE", empNo));
        }

        public string GetConfirmedOnDate(ref DbConnect DbConn, string empNo)
        {
            return (GetEmpField(ref DbConn, false, "", "CONFIRM_ON_DATE", empNo));
        }

        /// <summary>
        /// An empty value is returned unchanged. Otherwise the stored text is parsed with
        /// Convert.ToDateTime and reformatted as a short date, and both steps use the current
        /// culture.
        /// </summary>
        public string GetEmpHiredDate(ref DbConnect DbConn, string empNo)
        {
            string sValue = GetEmpField(ref DbConn, false, "", "HIRED_DATE", empNo);
            if (string.IsNullOrEmpty(sValue)) return sValue;
            else return Convert.ToDateTime(sValue).ToShortDateString();
        }

        public string GetEmpTerminatedDate(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmpCostCentre(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }

        public string GetEmp(ref DbConnect DbConn, string empNo)
        {
            return ("");
        }
        #endregion // GetXXXX

        public string GetEmpPayGroup(ref DbConnect DbConn, string empNo)
        {
            return (GetEmpField(ref DbConn, false, "", "PAY_GROUP", empNo));
        }

        /// <summary>
        /// Same lookup through GetEmpField for EMAIL_AC_NO, but this one passes the caller's
        /// transaction flag on.
        /// </summary>
        public string GetEmpEmial(ref DbConnect DbConn, bool bWithTrans, string empNo)
        {
            return GetEmpField(ref DbConn, bWithTrans, "", "EMAIL_AC_NO", empNo);
        }

        /// <summary>
        /// This method returns the profile information for the eSolution - Employee profile
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sEmpNo">Accept a string value to indicate employee ID.</param>
        /// <returns></returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool ReadEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // Exact EMP_NO lookup with no termination cut-off, into
            // DbConn.dbDataSet.Tables[sTableName]. E_TRN is included, unlike GetItem's column
            // list.
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string strSelect = "select EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_TRN,TERMINATION_DATE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Load the employee record into the employee item.
        /// </summary>
        /// <param name="DbConn">Database Connection</param>
        /// <param name="itmEmp">Instance of Employee item to be set from database</param>
        /// <returns></returns>
        [Obsolete("The recommended alternative is GetItem(ref DbConnect DbConn, Parameter prmEmp, ref EmpItem itmEmp).")]
        public bool LoadEmpItem(ref DbConnect DbConn, bool bWithTrans, ref EmpItem itmEmp, string sEmpNo)
        {
            // obtain the employee record
            if (!ReadEmp(ref DbConn, bWithTrans, "EMPLOYEE", sEmpNo)) return false;
            // Reads the "EMPLOYEE" table that ReadEmp has just filled. Returns true whenever the
            // query succeeded, even if no row matched, in which case itmEmp is unchanged.
            DataTable tbl = DbConn.dbDataSet.Tables["EMPLOYEE"];
            // load the employee record
            if (tbl.Rows.Count > 0)
            {
                itmEmp.EmpNo = tbl.Rows[0]["EMP_NO"].ToString().Trim();
                itmEmp.EmpName = tbl.Rows[0]["EMP_NAME"].ToString().Trim();
                itmEmp.EmpAlias = tbl.Rows[0]["EMP_ALIAS"].ToString().Trim();
                itmEmp.DepartmentCode = tbl.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                itmEmp.OccupationCode = tbl.Rows[0]["OCCUPATION_CODE"].ToString().Trim();
                itmEmp.HiredDate = tbl.Rows[0]["HIRED_DATE"].ToString().Trim();
                itmEmp.SupervisorCode = tbl.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                itmEmp.SupervisorCode2 = tbl.Rows[0]["SUPERVISOR_CODE2"].ToString().Trim();
                itmEmp.TerminatedDate = tbl.Rows[0]["TERMINATION_DATE"].ToString().Trim();
            }
            return true;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sDepartment, LoginToken logToken)
        {
            // The short overloads forward to the ten-argument version, passing "" or null for the
            // omitted filters and false for the eTraining check. The overload that takes
            // sCustomQuery also forces bWithTrans to false.
            return OpenTableEmp(ref DbConn, bWithTrans, sTableName, sDepartment, "", "", logToken, false, null, null);
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sDepartment, string sEmployeeNo, string sEmployeeName, LoginToken logToken)
        {
            return OpenTableEmp(ref DbConn, bWithTrans, sTableName, sDepartment, sEmployeeNo, sEmployeeName, logToken, false, null, null);
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sDepartment, string sEmployeeNo, string sEmployeeName, LoginToken logToken, bool bCheckETrainingAccess)
        {
            return OpenTableEmp(ref DbConn, bWithTrans, sTableName, sDepartment, sEmployeeNo, sEmployeeName, logToken, bCheckETrainingAccess, null, null);
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, string sTableName, LoginToken logToken, string sCustomQuery, string sSortKey)
        {
            return OpenTableEmp(ref DbConn, false, sTableName, null, null, null, logToken, false, sCustomQuery, sSortKey);
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sDepartment, string sEmployeeNo, string sEmployeeName, LoginToken logToken, bool bCheckETrainingAccess, string sCustomQuery, string sSortKey)
        {
            // The cut-off is the first day of logToken's Year/Month, inserted exactly as the token
            // holds them.
            string strSelect = "select EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_TRN from EMPLOYEE where " +
            "(TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";

            // The department column comes from the session LoginToken, not from the logToken
            // argument. DEPARTMENT_CODE is used when DeptMapField is empty.
            string sMappingField = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).DeptMapField;
            sMappingField = !string.IsNullOrEmpty(sMappingField) ? sMappingField : "DEPARTMENT_CODE";
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sDepartment))
            {
                strSelect = strSelect + " and " + sMappingField + " = " + DbConn.ParamSyntax + "DEPT ";
                arrParam.Add(DbConn.ParamSyntax + "DEPT", sDepartment);
            }
            if (!string.IsNullOrEmpty(sEmployeeNo))
            {
                strSelect = strSelect + " and EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ";
                arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmployeeNo);
            }
            if (!string.IsNullOrEmpty(sEmployeeName))
            {
                strSelect = strSelect + " and EMP_NAME like " + DbConn.ParamSyntax + "EMP_NAME ";
                // The wildcards are added here. Unlike in Open, the value is not upper-cased, so
                // case handling follows the database collation.
                arrParam.Add(DbConn.ParamSyntax + "EMP_NAME", "%" + sEmployeeName + "%");
            }
            if (!string.IsNullOrEmpty(sCustomQuery))
            {
                strSelect = strSelect + " and " + sCustomQuery;
            }
            // for eTraining
            if (bCheckETrainingAccess)
            {
                // For eTraining callers whose access level is "emp", the list is cut down to the
                // logged-in employee's own record.
                if (logToken.ETrainingAccess == "emp")
                {
                    strSelect = strSelect + " and EMP_NO = " + DbConn.ParamSyntax + "LOGEMP ";
                    arrParam.Add(DbConn.ParamSyntax + "LOGEMP", logToken.EmpNo);
                }
            }
            // ordering
            if (string.IsNullOrEmpty(sSortKey)) strSelect += " order by EMP_NO"; else strSelect += sSortKey;

            // The sort text appended just above is used verbatim, so a non-empty sSortKey must
            // carry its own " order by "; only an empty key gets the EMP_NO default.
            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        #region "Backup of not being use anymore method"
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // Active employees only: any row with a TERMINATION_DATE, past or future, is excluded.
            // Results are sorted by name.
            string strSelect = "select EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_TRN from EMPLOYEE where " +
            "TERMINATION_DATE is null order by EMP_NAME,EMP_NO";

            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmp(ref DbConnect DbConn, string sTableName, string sFilterString, string sLoginDate, string sEmpNo)
        {
            // sLoginDate is spliced in as a date literal and sFilterString as a raw condition;
            // only sEmpNo is bound as a parameter.
            string strSelect = "select * from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE>='" + sLoginDate + "')";
            if (!string.IsNullOrEmpty(sFilterString))
            {
                strSelect = strSelect + " and " + sFilterString;
            }
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                strSelect = strSelect + " and EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            }

            strSelect += " order by EMP_NAME,EMP_NO";
            bool bResult = DbConn.OpenTable(strSelect, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmpProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            string strSelect = "select EMP_NO,EMP_NAME,EMAIL_AC_NO from EMPLOYEE";
            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool OpenTableEmpProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // With an empty sEmpNo, every employee is returned, terminated ones included.
            string strSelect = "select * from EMPLOYEE";
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                strSelect = strSelect + " where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            }
            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
        #endregion // Backup of not being use anymore method

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public static string GetEmpField(ref DbConnect DbConn, bool bWithTrans, string sOldValue, string sFieldName, string sEmpNo)
        {
            // Returns sOldValue when the reader cannot be opened or no row matches; otherwise it
            // returns the first column of the first row, trimmed, with a database null becoming
            // "". sFieldName is placed in the select list as written, so it can be any column
            // expression of EMPLOYEE.
            string sReturnValue = sOldValue;
            IDataReader re = null;
            string sSQLSelect = "select " + sFieldName + " from EMPLOYEE where EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "'";
            if (DbConn.FillReader(sSQLSelect, bWithTrans, ref re))
            {
                if (re.Read()) sReturnValue = re.GetValue(0).ToString().Trim();
                // The reader is closed here and never reaches the caller.
                re.Close();
            }
            return sReturnValue;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEMailAdd(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // sEmpNo is trimmed before binding, so a null sEmpNo throws. Returns "" when the query
            // fails or no row matches.
            string emailAddress = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo.Trim());
            string sqlCmd = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            if (DbConn.OpenTable(sqlCmd, bWithTrans, sTableName, arrParam))
            {
                if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[0];
                    emailAddress = Utilities.DBString(dr["EMAIL_AC_NO"]);
                }
            }

            return emailAddress;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpEmail(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // Same lookup as GetEMailAdd, but it always uses the DataSet table "EMPLOYEE", a name
            // many methods in this class write to.
            string sEmailAddress = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo.Trim());
            string sqlCmd = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            if (DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    sEmailAddress = Utilities.DBString(dr["EMAIL_AC_NO"]);
                }
            }
            return sEmailAddress;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpDept(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // Returns the employee's DEPARTMENT_CODE, or "" when no row is in the table.
            string sDeptCode = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select DEPARTMENT_CODE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                sDeptCode = Utilities.DBString(dr["DEPARTMENT_CODE"]);
            }

            return sDeptCode;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpCompany(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            string strCompanyCode = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select COMPANY_CODE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                strCompanyCode = Utilities.DBString(dr["COMPANY_CODE"]);
            }

            return strCompanyCode;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpSection(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // Returns SECTION_CODE for the employee, or "" when no row is in the table.
            string strDivisionCode = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select SECTION_CODE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                strDivisionCode = Utilities.DBString(dr["SECTION_CODE"]);
            }

            return strDivisionCode;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpJobGrade(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // JOB_GRADE_CODE lookup with the same "EMPLOYEE" table name and the same empty-string
            // result when no row is found.
            string strEmpJobGrade = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select JOB_GRADE_CODE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                strEmpJobGrade = Utilities.DBString(dr["JOB_GRADE_CODE"]);
            }

            return strEmpJobGrade;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpOccupationCode(ref DbConnect DbConn, bool transaction, string empNo)
        {
            // Selects every column, but only OCCUPATION_CODE is read.
            string occpnCode = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "EMPNO"), empNo);

            string sqlCmd = "select * from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMPNO";
            if (DbConn.OpenTable(sqlCmd, transaction, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    occpnCode = Utilities.DBString(dr["OCCUPATION_CODE"]);
                }
            }

            return occpnCode;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpDateJoin(ref DbConnect DbConn, bool transaction, string empNo)
        {
            // HIRED_DATE is returned in the string form Utilities.DBString gives it, not
            // reformatted the way GetEmpHiredDate does.
            string hireDate = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "EMPNO"), empNo);

            string sqlCmd = "select * from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMPNO";
            if (DbConn.OpenTable(sqlCmd, transaction, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    hireDate = Utilities.DBString(dr["HIRED_DATE"]);
                }
            }

            return hireDate;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpAlias(ref DbConnect DbConn, bool transaction, string empNo)
        {
            // Display name with fallbacks: EMP_ALIAS, else EMP_NAME, else the employee number
            // passed in. With an empty alias and an empty name, empNo itself is returned. When no
            // row matches at all, the result is "", not empNo.
            string empName = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "EMPNO"), empNo);

            string sqlCmd = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMPNO";
            if (DbConn.OpenTable(sqlCmd, transaction, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    empName = Utilities.DBString(dr["EMP_ALIAS"]);

                    if (string.IsNullOrEmpty(empName))
                        empName = Utilities.DBString(dr["EMP_NAME"]);

                    if (string.IsNullOrEmpty(empName))
                        empName = empNo;
                }
            }
            return empName;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetNewIC(ref DbConnect DbConn, string sEmpNo)
        {
            // Uses its own table name, "dtEmp", and never runs in a transaction.
            string newIC = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo.Trim());
            string sqlCmd = "select NEW_IC from EMPLOYEE where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";

            if (DbConn.OpenTable(sqlCmd, false, "dtEmp", arrParam))
            {
                if (DbConn.dbDataSet.Tables["dtEmp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtEmp"].Rows[0];
                    newIC = Utilities.DBString(dr["NEW_IC"]);
                }
            }

            return newIC;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpName(ref DbConnect DbConn, bool transaction, string empNo)
        {
            // Selects every column and returns EMP_NAME, or "" when the query fails or finds
            // nothing.
            string empName = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "EMPNO"), empNo);

            string sqlCmd = "select * from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMPNO";
            if (DbConn.OpenTable(sqlCmd, transaction, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    empName = Utilities.DBString(dr["EMP_NAME"]);
                }
            }

            return empName;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpCategory(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // CATEGORY_CODE lookup with the same shape as GetEmpDept.
            string sEmpCategoryCode = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select CATEGORY_CODE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                sEmpCategoryCode = Utilities.DBString(dr["CATEGORY_CODE"]);
            }

            return sEmpCategoryCode;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetEmpJobLvl(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            // JOBLEVEL comes from EMPLOYMT, although the result is stored under the table name
            // "EMPLOYEE".
            string sEmpJobLvl = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select JOBLEVEL from EMPLOYMT where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "EMPLOYEE", arrParam);
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                sEmpJobLvl = Utilities.DBString(dr["JOBLEVEL"]);
            }

            return sEmpJobLvl;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetConfirmDueDate(ref DbConnect DbConn, string sEmpNo)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            // Uses the GetParamSyntax() method instead of the ParamSyntax property used elsewhere;
            // the key and the SQL text must use the same prefix.
            string sqlCmd = "select CONFIRM_DUE_DATE from EMPLOYEE where EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
            arrParam.Add(DbConn.GetParamSyntax() + "EMP_NO", sEmpNo);

            string sConfirmDueDate = string.Empty;
            bool bResult = DbConn.OpenTable(sqlCmd, "dtTemp", arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                // Checks the table for null before reading it. The value is returned as raw
                // trimmed text, or "" when no row was found.
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                    sConfirmDueDate = DbConn.dbDataSet.Tables["dtTemp"].Rows[0]["CONFIRM_DUE_DATE"].ToString().Trim();
            }
            return sConfirmDueDate;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public string GetHiredDate(ref DbConnect DbConn, string sEmpNo)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            string sqlCmd = "select HIRED_DATE from EMPLOYEE where EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
            arrParam.Add(DbConn.GetParamSyntax() + "EMP_NO", sEmpNo);

            string sConfirmDueDate = string.Empty;
            // Same pattern as GetConfirmDueDate but for HIRED_DATE; both write to the "dtTemp"
            // table.
            bool bResult = DbConn.OpenTable(sqlCmd, "dtTemp", arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                    sConfirmDueDate = DbConn.dbDataSet.Tables["dtTemp"].Rows[0]["HIRED_DATE"].ToString().Trim();
            }
            return sConfirmDueDate;
        }

        [Obsolete("The recommended alternative is GetField(ref DbConnect DbConn, Parameter prmEmp, ref string sReturnValue).")]
        public byte[] GetEmpImage(ref DbConnect DbConn, string sEmpNo)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            string sqlCmd = "select PHOTO_ID from EMPLOYEE where EMP_NO=" + DbConn.GetParamSyntax() + "EMP_NO";
            arrParam.Add(DbConn.GetParamSyntax() + "EMP_NO", sEmpNo);

            byte[] ImageBinary = null;
            bool bResult = DbConn.OpenTable(sqlCmd, "dtTemp", arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                // `as byte[]` yields null for a database null or any non-binary value, so a null
                // result means no photo as well as a failed query.
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                    ImageBinary = DbConn.dbDataSet.Tables["dtTemp"].Rows[0]["PHOTO_ID"] as byte[];
            }
            return ImageBinary;
        }

        public bool UpdateTableEmpBatchNo(ref DbConnect dbConn, bool bWithTrans, EmpItem itmEmp)
        {
            // An employee number is required. Without one, nothing runs and ErrMsg says why. The
            // keys here are bare names, unlike in Insert and Update.
            if (!string.IsNullOrEmpty(itmEmp.EmpNo))
            {
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                dicParam.Add("EMP_NO", itmEmp.EmpNo);
                dicParam.Add("BATCH_NO", itmEmp.BatchNo);
                // Only BATCH_NO changes, on every row with that EMP_NO.
                string sSQLString = "update EMPLOYEE set BATCH_NO=" + dbConn.ParamSyntax + "BATCH_NO where EMP_NO=" + dbConn.ParamSyntax + "EMP_NO";
                bool bResult = dbConn.ExecuteNonQuery(sSQLString, bWithTrans, dicParam);
                if (!bResult)
                    ErrMsg = dbConn.ErrMsg;
                return bResult;
            }
            else
            {
                ErrMsg = "Emp No is required";
                return false;
            }
        }

        /// <summary>
        /// This method returns the employee supervisor selected by HR
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sSelectSup3Sql">Accept a string value to indicate a SQL query for supervisor</param>
        /// <param name="logToken">Accept a LoginToken object as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool OpenTableHRSelectedSupList(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSelectSup3Sql, LoginToken logToken)
        {
            // Supervisors chosen by HR: employees linked from SETUP.EMPID, flagged IS_EPF_OLD 'T',
            // not terminated before the token's month, and whose SETUP.EMPCOM equals the token's
            // company. The logToken values are spliced in as literals.
            string strSelect = "select e.EMP_NO, e.EMP_NAME from SETUP s inner join EMPLOYEE e ON s.EMPID = e.EMP_NO where e.IS_EPF_OLD='T' and ( e.TERMINATION_DATE is null " +
              " or e.TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01') and s.EMPCOM='" + logToken.Company + "'";

            if (!string.IsNullOrEmpty(sSelectSup3Sql))
            {
                // sSelectSup3Sql is appended directly after the company condition, so it must
                // begin with its own " and ".
                strSelect += sSelectSup3Sql;
            }

            strSelect += " order by EMP_NAME,EMP_NO";
            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public int GetEmpCountBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
    string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
    string sEApplication)
        {
            // Forwards to the overload below with a null map code.
            return this.GetEmpCountBySearch(ref DbConn, bWithTrans, sTableName, sLoginEmpNo, sEmpNo, sICNo, sEmpName,
              sMode, sGroupID, sAccess, sLoginDate, sLoginUserQuery, sSearchQuery, iStartCount, iEndCount, sApprovalTbl,
              sEApplication, null);
        }

        public int GetEmpCountBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
    string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
    string sEApplication, string sMapCode)
        {
            #region "Searching User"
            // searching user/inquiry user
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = bWithTrans;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = sEmpNo;
            itmEmpSearch.ICNo = sICNo;
            itmEmpSearch.EmpName = sEmpName;
            itmEmpSearch.Mode = sMode;
            itmEmpSearch.GroupID = sGroupID;
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = iStartCount;
            itmEmpSearch.EndCount = iEndCount;
            // GetCount true makes OpenTableEmpBySearch skip paging, so Rows.Count below is the
            // total number of matches, not the size of one page.
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";

            bool bResult = this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
            #endregion
            // 0 is returned both when the query fails and when nothing matches; ErrMsg tells the
            // two apart.
            if (bResult)
                return DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows.Count;
            return 0;
        }

        public int GetEmpCountBySearch(ref DbConnect DbConn, EmpSearchItem itmEmpSearch)
        {
            bool bResult = this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
            if (bResult)
                return DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows.Count;
            return 0;
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, string sTableName, string sLoginEmpNo, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, string sApprovalTbl, string sEApplication)
        {
            // Listing without search terms: Mode, GroupID and the search fields are blank, so only
            // the access rules, SearchQuery and the cut-off apply.
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = false;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = "";
            itmEmpSearch.ICNo = "";
            itmEmpSearch.EmpName = "";
            itmEmpSearch.Mode = "";
            itmEmpSearch.GroupID = "";
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = 0;
            itmEmpSearch.EndCount = 0;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = null;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, string sTableName, string sLoginEmpNo, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, string sApprovalTbl, string sEApplication, string sMapCode)
        {
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = false;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = "";
            itmEmpSearch.ICNo = "";
            itmEmpSearch.EmpName = "";
            itmEmpSearch.Mode = "";
            itmEmpSearch.GroupID = "";
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = 0;
            itmEmpSearch.EndCount = 0;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        /// <summary>
        /// Same as above, but the caller's search terms, group and paging bounds are kept; MapCode
        /// stays null.
        /// </summary>
        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
            string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
            string sEApplication)
        {
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = bWithTrans;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = sEmpNo;
            itmEmpSearch.ICNo = sICNo;
            itmEmpSearch.EmpName = sEmpName;
            itmEmpSearch.Mode = sMode;
            itmEmpSearch.GroupID = sGroupID;
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = iStartCount;
            itmEmpSearch.EndCount = iEndCount;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = null;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        /// <summary>
        /// As the previous overload, with a map code added.
        /// </summary>
        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
           string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
           string sEApplication, string sMapCode)
        {
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = bWithTrans;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = sEmpNo;
            itmEmpSearch.ICNo = sICNo;
            itmEmpSearch.EmpName = sEmpName;
            itmEmpSearch.Mode = sMode;
            itmEmpSearch.GroupID = sGroupID;
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = iStartCount;
            itmEmpSearch.EndCount = iEndCount;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
string sEApplication, string sMapCode, string IsEntryQuery, string adminAppBehalf, string isEntry)
        {
            // Also sets IsEntry, IsEntryQuery and AdmAppBehalf, which the item-based overload and
            // its role query read.
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = bWithTrans;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = sEmpNo;
            itmEmpSearch.ICNo = sICNo;
            itmEmpSearch.EmpName = sEmpName;
            itmEmpSearch.Mode = sMode;
            itmEmpSearch.GroupID = sGroupID;
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = iStartCount;
            itmEmpSearch.EndCount = iEndCount;
            itmEmpSearch.GetCount = true;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = isEntry;
            itmEmpSearch.IsEntryQuery = IsEntryQuery;
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.AdmAppBehalf = adminAppBehalf;
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        /// <summary>
        /// The eLeave list: as above, with the admin's defined query; the search itself has no
        /// company filter, so sAccessCompany narrows nothing.
        /// </summary>
        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, string sApprovalTbl,
string sEApplication, string sMapCode, string IsEntryQuery, string adminAppBehalf, string isEntry, string sAccessCompany, string sAdminQuery)
        {
            // This is the only overload that sets AdminQuery on the item.
            EmpSearchItem itmEmpSearch = new EmpSearchItem { WithTrans = bWithTrans, TableName = sTableName, LoginEmpNo = sLoginEmpNo, EmpNo = sEmpNo, ICNo = sICNo, EmpName = sEmpName,
                Mode = sMode, GroupID = sGroupID, LoginDate = sLoginDate, LoginUserQuery = sLoginUserQuery, SearchQuery = sSearchQuery, StartCount = iStartCount, EndCount = iEndCount,
                GetCount = true, ApprovalTbl = sApprovalTbl, EApplication = sEApplication, MapCode = sMapCode, Access = sAccess, AllIsEntry = "", EmpDepartment = "", EntryQuery = "",
                IsEntry = isEntry, IsEntryQuery = IsEntryQuery, LvGrpAppQuery2 = "", AdmAppBehalf = adminAppBehalf, IsProfileAdmin = "", AdminQuery = sAdminQuery, IsSA = "",
                LvGrpAppQuery = "", SupAppBehalf = "" };
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sLoginEmpNo, string sEmpNo, string sICNo, string sEmpName,
     string sMode, string sGroupID, string sAccess, string sLoginDate, string sLoginUserQuery, string sSearchQuery, int iStartCount, int iEndCount, bool bGetCount, string sApprovalTbl,
     string sEApplication, string sMapCode)
        {
            // This is the only overload that passes bGetCount through. All the others force
            // GetCount to true, so they never page.
            EmpSearchItem itmEmpSearch = new EmpSearchItem();
            itmEmpSearch.WithTrans = bWithTrans;
            itmEmpSearch.TableName = sTableName;
            itmEmpSearch.LoginEmpNo = sLoginEmpNo;
            itmEmpSearch.EmpNo = sEmpNo;
            itmEmpSearch.ICNo = sICNo;
            itmEmpSearch.EmpName = sEmpName;
            itmEmpSearch.Mode = sMode;
            itmEmpSearch.GroupID = sGroupID;
            itmEmpSearch.LoginDate = sLoginDate;
            itmEmpSearch.LoginUserQuery = sLoginUserQuery;
            itmEmpSearch.SearchQuery = sSearchQuery;
            itmEmpSearch.StartCount = iStartCount;
            itmEmpSearch.EndCount = iEndCount;
            itmEmpSearch.GetCount = bGetCount;
            itmEmpSearch.ApprovalTbl = sApprovalTbl;
            itmEmpSearch.EApplication = sEApplication;
            itmEmpSearch.MapCode = sMapCode;
            itmEmpSearch.Access = sAccess;
            itmEmpSearch.AllIsEntry = "";
            itmEmpSearch.EmpDepartment = "";
            itmEmpSearch.EntryQuery = "";
            itmEmpSearch.IsEntry = "";
            itmEmpSearch.LvGrpAppQuery2 = "";
            itmEmpSearch.IsEntryQuery = "";
            itmEmpSearch.OneLvlCal = "";
            itmEmpSearch.AdmAppBehalf = "";
            itmEmpSearch.IsProfileAdmin = "";
            itmEmpSearch.IsSA = "";
            itmEmpSearch.LvGrpAppQuery = "";
            itmEmpSearch.SupAppBehalf = "";
            return this.OpenTableEmpBySearch(ref DbConn, itmEmpSearch);
        }

        /// <summary>
        /// Core employee search. It starts from the EMPLOYEE rows not terminated before LoginDate,
        /// narrows them by the caller's access unless Mode is "ALL", adds an OR-group of search
        /// terms and then SearchQuery, and finally orders or pages the result. The rows replace
        /// DbConn.dbDataSet.Tables[TableName].
        /// </summary>
        public bool OpenTableEmpBySearch(ref DbConnect DbConn, EmpSearchItem itmEmpSearch)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            // Columns that also exist in joined tables are qualified with EMPLOYEE, so the agroup
            // join variant below stays unambiguous.
            string sEmpFields = "EMPLOYEE.EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE,EMAIL_AC_NO,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.OCCUPATION_CODE,EMPLOYEE.SECTION_CODE,EMPLOYEE.CATEGORY_CODE,EMPLOYEE.JOB_GRADE_CODE,EMPLOYEE.EMP_ALIAS";
            string sqlCondition = string.Empty;
            bool bWhereAdded = false;

            // LoginDate is spliced in as a date literal.
            string sqlCmd = "select " + sEmpFields + " from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + itmEmpSearch.LoginDate + "')";

            //Check Login Access
            if (string.IsNullOrEmpty(itmEmpSearch.Mode) || itmEmpSearch.Mode.ToUpper() != "ALL")
            {
                // Mode "ALL", in any case, bypasses every access rule; any other value, including
                // empty, applies them.
                string strRoleQuery = string.Empty;

                // For eLeave with an entry query name, the name is turned into SQL text and stored
                // in EntryQuery before GetSubSqlByRole reads the item. This goes through
                // EpayrollAdapter when LoginSession.Enterprise is "1", and through
                // QueryAdapter.GetSqlQuery otherwise.
                if (itmEmpSearch.EApplication == "eLeave" && itmEmpSearch.IsEntryQuery != "")
                {
                    itmEmpSearch.EntryQuery = " EMP_NO='" + itmEmpSearch.EmpNo + "'";
                    QueryAdapter qAdpt = new QueryAdapter();
                    string sEntryQuery = "";
                    if (LoginSession.Enterprise == "1")
                    {
                        // The event-log write is best-effort. Any exception, such as lacking the
                        // right to create the source, is swallowed and the search continues.
                        try
                        {
                            if (!EventLog.SourceExists("eLeave")) EventLog.CreateEventSource("eLeave", "eSolution");
                            EventLog objLog = new EventLog("eSolution");
                            objLog.Source = ("eLeave");
                            objLog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                        }
                        catch
                        {
                        }

                        EpayrollAdapter empPrDbAdapter = new EpayrollAdapter();
                        empPrDbAdapter.GetSubQueryForELeave(ref DbConn, itmEmpSearch.IsEntryQuery, false, ref sEntryQuery);
                    }
                    else
                    {
                        // On failure, ErrMsg is set but the search continues with an empty entry
                        // query.
                        if (!qAdpt.GetSqlQuery(ref DbConn, itmEmpSearch.IsEntryQuery, out sEntryQuery)) ErrMsg = qAdpt.ErrMsg;
                    }
                    itmEmpSearch.EntryQuery = " " + sEntryQuery + " ";
                }

                // Computed for every access level, although the admin/hr group branch below does
                // not use it.
                strRoleQuery = GetSubSqlByRole(itmEmpSearch);

                // admin and hr users who chose a group and have no login query get the whole
                // statement replaced by a join with agroup: members of that group for the current
                // application, with the same cut-off. Every other case AND-s on the role query
                // when it is not blank.
                if ((itmEmpSearch.Access == "admin" && !string.IsNullOrEmpty(itmEmpSearch.GroupID) && string.IsNullOrEmpty(itmEmpSearch.LoginUserQuery))
                    || (itmEmpSearch.Access == "hr" && !string.IsNullOrEmpty(itmEmpSearch.GroupID) && string.IsNullOrEmpty(itmEmpSearch.LoginUserQuery)))
                {
                    if (string.IsNullOrEmpty(itmEmpSearch.LoginUserQuery) && !string.IsNullOrEmpty(itmEmpSearch.GroupID))
                    {
                        // distinct collapses duplicate rows that the join with agroup can produce.
                        sqlCmd = "select distinct " + sEmpFields + " from employee,agroup where employee.emp_no=agroup.emp_no  and (employee.TERMINATION_DATE is null or TERMINATION_DATE >= '" + itmEmpSearch.LoginDate + "')";
                        sqlCmd = sqlCmd + " and upper(agroup.system)=" + DbConn.ParamSyntax + "SYSTEM and groupname=" + DbConn.ParamSyntax + "GROUPNAME";
                        arrParam.Add((DbConn.ParamSyntax + "SYSTEM"), itmEmpSearch.EApplication);
                        arrParam.Add((DbConn.ParamSyntax + "GROUPNAME"), itmEmpSearch.GroupID);
                    }
                }
                else if (!string.IsNullOrEmpty(strRoleQuery.Trim()))
                {
                    // apply role query to out query string if have any
                    sqlCmd = sqlCmd + " and " + strRoleQuery;
                }
            }

            //Check for the searching Value
            if (!string.IsNullOrEmpty(itmEmpSearch.EmpNo))
            {
                // The search terms form one bracketed OR-group: the first term opens " and (",
                // later terms join with " or", and the bracket closes after the last one. For
                // example, EmpNo "12" and EmpName "ab" give and ( upper(EMPLOYEE.EMP_NO) like
                // <p>EMP_NO or upper(EMP_NAME) like <p>EMP_NAME), bound as "%12%" and "%AB%".
                bWhereAdded = true;
                // sqlCondition is "" before any term and " and (" after the first, so
                // Contains("and") tells whether an earlier term has already opened the group.
                if (sqlCondition.Contains("and"))
                    sqlCondition = " or";
                else
                    sqlCondition = " and (";

                sqlCmd = sqlCmd + sqlCondition + " upper(EMPLOYEE.EMP_NO) like " + DbConn.ParamSyntax + "EMP_NO";
                arrParam.Add((DbConn.ParamSyntax + "EMP_NO"), "%" + itmEmpSearch.EmpNo.ToUpper() + "%");
            }

            if (!string.IsNullOrEmpty(itmEmpSearch.ICNo))
            {
                bWhereAdded = true;
                if (sqlCondition.Contains("and"))
                    sqlCondition = " or";
                else
                    sqlCondition = " and (";

                sqlCmd = sqlCmd + sqlCondition + " upper(NEW_IC) like " + DbConn.ParamSyntax + "NEW_IC";
                arrParam.Add((DbConn.ParamSyntax + "NEW_IC"), "%" + itmEmpSearch.ICNo.ToUpper() + "%");
            }

            if (!string.IsNullOrEmpty(itmEmpSearch.EmpName))
            {
                bWhereAdded = true;
                if (!string.IsNullOrEmpty(sqlCondition))
                {
                    sqlCondition = " or";
                }
                else
                {
                    sqlCondition = " and (";
                }

                // When the EmpAliasUsed token is "1" in eAppraisal, a name matches either EMP_NAME
                // or EMP_ALIAS; both comparisons use the same EMP_NAME parameter.
                if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1" && itmEmpSearch.EApplication.ToLower().Equals("eappraisal"))
                {
                    sqlCmd = sqlCmd + sqlCondition + " ( ( upper(EMP_NAME) like " + DbConn.ParamSyntax + "EMP_NAME  ) OR (upper(EMP_ALIAS) like " + DbConn.ParamSyntax + "EMP_NAME) ) ";
                }
                else
                {
                    sqlCmd = sqlCmd + sqlCondition + " upper(EMP_NAME) like " + DbConn.ParamSyntax + "EMP_NAME";
                }
                arrParam.Add((DbConn.ParamSyntax + "EMP_NAME"), "%" + itmEmpSearch.EmpName.ToUpper() + "%");
            }

            if (bWhereAdded) sqlCmd += ")"; // ending bracket
            // SearchQuery is AND-ed after the group closes, so it narrows every match rather than
            // joining the OR.
            if (!string.IsNullOrEmpty(itmEmpSearch.SearchQuery)) sqlCmd = sqlCmd + " and " + itmEmpSearch.SearchQuery;

            string sEmpDescSQL = "";
            // No paging happens when GetCount is true, when StartCount and EndCount are both 0, or
            // when DbSource is 3, which is paged in memory afterwards. For DbSource 1 the query is
            // wrapped in ROW_NUMBER over EMP_NAME, and rows StartCount to EndCount, inclusive and
            // 1-based, are kept; Start 11 and End 20 give the second page of ten. Any other source
            // gets the full list ordered by name.
            if (itmEmpSearch.GetCount || (itmEmpSearch.EndCount == 0 && itmEmpSearch.StartCount == 0) || DbConn.DbSource == 3)
            {
                sEmpDescSQL = sqlCmd + " order by EMPLOYEE.EMP_NAME";
            }
            else
                if (DbConn.DbSource == 1)
                {
                    // The inner statement has no order by, because Row_Number supplies the
                    // ordering. ROWID is computed over the derived table EMP_SEARCH and filtered
                    // in the outer select.
                    sEmpDescSQL = "SELECT * FROM \n(\n SELECT Row_Number() OVER (ORDER BY EMP_NAME) as ROWID,\n EMP_NO,\n EMP_NAME,\n NEW_IC,\n HIRED_DATE,\n EMAIL_AC_NO,\n DEPARTMENT_CODE,\n OCCUPATION_CODE," +
                    "\n SECTION_CODE,\n CATEGORY_CODE,\n JOB_GRADE_CODE,\n EMP_ALIAS\n FROM \n(\n"
                    + sqlCmd + " ) as EMP_SEARCH  \n )as EMP_SEARCH \n where ROWID between " + itmEmpSearch.StartCount.ToString() + " and " + itmEmpSearch.EndCount.ToString() + "\n order by EMP_NAME";
                }
                else
                {
                    sEmpDescSQL = sqlCmd + " order by EMPLOYEE.EMP_NAME";
                }

            bool bResult = DbConn.OpenTable(sEmpDescSQL, itmEmpSearch.WithTrans, itmEmpSearch.TableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;

            // build for ORACLE
            if (!itmEmpSearch.GetCount && itmEmpSearch.EndCount > 0 && DbConn.DbSource == 3)
            {
                // In-memory paging for DbSource 3. The whole result is fetched, an empty copy with
                // the same schema and name is made, EndCount is clamped to the row count, and rows
                // StartCount-1 through EndCount-1 are copied. Start 11 and End 20 over 15 rows
                // copy indexes 10 to 14. StartCount is 1-based and must be at least 1 here.
                if (DbConn.dbDataSet.Tables[itmEmpSearch.TableName] != null && DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows.Count > 0)
                {
                    DataTable dtTemp = DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Copy();
                    dtTemp.Rows.Clear();
                    if (itmEmpSearch.EndCount > DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows.Count)
                    {
                        // This changes EndCount on the caller's item.
                        itmEmpSearch.EndCount = DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows.Count;
                    }
                    for (int iCount = itmEmpSearch.StartCount - 1; iCount < itmEmpSearch.EndCount; iCount++)
                    {
                        DataRow dr = dtTemp.NewRow();
                        foreach (DataColumn dc in DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Columns)
                        {
                            dr[dc.ColumnName] = DbConn.dbDataSet.Tables[itmEmpSearch.TableName].Rows[iCount][dc.ColumnName];
                        }
                        dtTemp.Rows.Add(dr);
                    }
                    // The original table is removed first, because a DataSet cannot hold two
                    // tables with the same name. Copy() kept the TableName, so callers find the
                    // page under the same name.
                    DbConn.dbDataSet.Tables.Remove(itmEmpSearch.TableName);
                    DbConn.dbDataSet.Tables.Add(dtTemp);
                }
            }
            return bResult;
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, bool bIsFilter,
            string sLoginEmpNo, string sEmpNo, string sICNo, string sFirstName, string sMode, string sGroupID, string sAccess, LoginToken logToken, string sCmpCode,
            string sAdminSubQuery, string sUserACQuery)
        {
            // Forwards with no login query and no extra filter.
            return this.OpenTableEmpBySearch(ref DbConn, bWithTrans, sTableName, bIsFilter,
            sLoginEmpNo, sEmpNo, sICNo, sFirstName, sMode, sGroupID, sAccess, logToken, sCmpCode,
            sAdminSubQuery, sUserACQuery, null, "");
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, bool bIsFilter,
            string sLoginEmpNo, string sEmpNo, string sICNo, string sFirstName, string sMode, string sGroupID, string sAccess, LoginToken logToken, string sCmpCode,
            string sAdminSubQuery, string sUserACQuery, string sLoginUserQuery)
        {
            return this.OpenTableEmpBySearch(ref DbConn, bWithTrans, sTableName, bIsFilter,
            sLoginEmpNo, sEmpNo, sICNo, sFirstName, sMode, sGroupID, sAccess, logToken, sCmpCode,
            sAdminSubQuery, sUserACQuery, sLoginUserQuery, "");
        }

        public bool OpenTableEmpBySearch(ref DbConnect DbConn, bool bWithTrans, string sTableName, bool bIsFilter,
            string sLoginEmpNo, string sEmpNo, string sICNo, string sFirstName, string sMode, string sGroupID, string sAccess, LoginToken logToken, string sCmpCode,
            string sAdminSubQuery, string sUserACQuery, string sLoginUserQuery, string sFilter)
        {
            // Older search driven by a LoginToken. The cut-off is the first day of the token's
            // Year/Month; then come the access rules for sAccess, search terms when bIsFilter is
            // true, sFilter, and ordering by EMP_NO.
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            string sqlCondition = string.Empty;
            bool bWhereAdded = false;

            string sqlCmd = "select * from employee where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";
            
            //Check Login Access
            if (string.IsNullOrEmpty(sMode) || sMode.ToUpper() != "ALL")
            {
                // "emp" access. Without a group, only the login's own record is returned, except
                // for the login names ADMIN and ADMINISTRATOR, which see everyone. With a group,
                // the statement is replaced by an own-record lookup without the termination
                // cut-off.
                if (sAccess == "emp")
                {
                    if (string.IsNullOrEmpty(sGroupID))
                    {
                        if (sLoginEmpNo.ToUpper() != "ADMIN" && sLoginEmpNo.ToUpper() != "ADMINISTRATOR")
                        {
                            sqlCmd = sqlCmd + " and emp_no=" + DbConn.ParamSyntax + "LOGEMP";
                            arrParam.Add((DbConn.ParamSyntax + "LOGEMP"), sLoginEmpNo);
                        }
                    }
                    else
                    {
                        if (sAccess == "emp")
                        {
                            sqlCmd = "select * from EMPLOYEE";
                            sqlCmd = sqlCmd + " where employee.emp_no=" + DbConn.ParamSyntax + "LOGEMP";
                            arrParam.Add((DbConn.ParamSyntax + "LOGEMP"), sLoginEmpNo);
                        }
                    }
                }
                else if (sAccess == "sup")
                {
                    // "sup" access. Without a group, the result is the employees whose
                    // SUPERVISOR_CODE, SUPERVISOR_CODE2 or SUPERVISOR_CODE3 is the login. With a
                    // group, it is the EHR agroup members, with a narrower column list.
                    if (string.IsNullOrEmpty(sGroupID))
                    {
                        sqlCmd = sqlCmd + " and emp_no in("
                          + "       select emp_no "
                                + "       from	 employee "
                                + "       where supervisor_code=" + DbConn.ParamSyntax + "SUP1 or supervisor_code2=" + DbConn.ParamSyntax + "SUP2 or supervisor_code3=" + DbConn.ParamSyntax + "SUP3)";
                        arrParam.Add((DbConn.ParamSyntax + "SUP1"), sLoginEmpNo);
                        arrParam.Add((DbConn.ParamSyntax + "SUP2"), sLoginEmpNo);
                        arrParam.Add((DbConn.ParamSyntax + "SUP3"), sLoginEmpNo);
                    }
                    else
                    {
                        sqlCmd = "select distinct employee.emp_no,emp_alias,emp_name,new_ic,department_code,occupation_code from employee,agroup where employee.emp_no=agroup.emp_no  and (employee.TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";
                        sqlCmd = sqlCmd + " and upper(agroup.system)=" + DbConn.ParamSyntax + "SYSTEM and groupname=" + DbConn.ParamSyntax + "GROUPNAME";
                        arrParam.Add((DbConn.ParamSyntax + "SYSTEM"), "EHR");
                        arrParam.Add((DbConn.ParamSyntax + "GROUPNAME"), sGroupID);
                    }
                }
                else if (sAccess == "admin" || sAccess == "hr")
                {
                    // Precedence for "admin" and "hr": a login query wins; then the admin
                    // sub-query; then the user access-control query, passed to QueryAdapter under
                    // "PQUERY"; then the company list. Only when none of these is set does a group
                    // select agroup members.
                    if (!string.IsNullOrEmpty(sLoginUserQuery))
                        sqlCmd = sqlCmd + " and " + sLoginUserQuery;
                    else if (!string.IsNullOrEmpty(sAdminSubQuery) || !string.IsNullOrEmpty(sUserACQuery) || !string.IsNullOrEmpty(sCmpCode))
                    {
                        QueryAdapter qAdpt = new QueryAdapter();
                        if (!string.IsNullOrEmpty(sAdminSubQuery))
                        {
                            sqlCmd = sqlCmd + " and " + qAdpt.GetSubQuery(ref DbConn, sAdminSubQuery);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sUserACQuery))
                            {
                                sqlCmd = sqlCmd + " and " + qAdpt.GetSubQuery(ref DbConn, "PQUERY", sUserACQuery);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(logToken.DeptMapField) && !string.IsNullOrEmpty(sCmpCode))
                                {
                                    // sCmpCode is matched against the column named by
                                    // logToken.DeptMapField; for example, "C1,C2" gives <column>
                                    // in ('C1','C2'). Without a mapping field, no condition is
                                    // added.
                                    sqlCmd = sqlCmd + " and " + logToken.DeptMapField + " in ('" + sCmpCode.Replace(",", "','") + "')";
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(sGroupID))
                    {
                        sqlCmd = "select distinct employee.emp_no,emp_alias,emp_name,new_ic,department_code,occupation_code from employee,agroup where employee.emp_no=agroup.emp_no  and (employee.TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";
                        sqlCmd = sqlCmd + " and upper(agroup.system)=" + DbConn.ParamSyntax + "SYSTEM and groupname=" + DbConn.ParamSyntax + "GROUPNAME";
                        arrParam.Add((DbConn.ParamSyntax + "SYSTEM"), "EHR");
                        arrParam.Add((DbConn.ParamSyntax + "GROUPNAME"), sGroupID);
                    }
                }
            }
            //Check for the searching Value
            if (bIsFilter)
            {
                // Search terms apply only when bIsFilter is true, and they form one bracketed
                // OR-group as in the item-based search.
                if (!string.IsNullOrEmpty(sEmpNo))
                {
                    bWhereAdded = true;
                    if (sqlCondition.Contains("and"))
                        sqlCondition = " or";
                    else
                        sqlCondition = " and (";
                    sqlCmd = sqlCmd + sqlCondition + " upper(EMPLOYEE.EMP_NO) like " + DbConn.ParamSyntax + "EMP_NO";
                    arrParam.Add((DbConn.ParamSyntax + "EMP_NO"), "%" + sEmpNo.ToUpper() + "%");
                }

                if (!string.IsNullOrEmpty(sICNo))
                {
                    bWhereAdded = true;
                    if (sqlCondition.Contains("and"))
                        sqlCondition = " or";
                    else
                        sqlCondition = " and (";

                    sqlCmd = sqlCmd + sqlCondition + " upper(NEW_IC) like " + DbConn.ParamSyntax + "NEW_IC";
                    arrParam.Add((DbConn.ParamSyntax + "NEW_IC"), "%" + sICNo.ToUpper() + "%");
                }

                if (!string.IsNullOrEmpty(sFirstName))
                {
                    bWhereAdded = true;
                    if (!string.IsNullOrEmpty(sqlCondition))
                        sqlCondition = " or";
                    else
                        sqlCondition = " and (";

                    sqlCmd = sqlCmd + sqlCondition + " upper(EMP_NAME) like " + DbConn.ParamSyntax + "EMP_NAME";
                    arrParam.Add((DbConn.ParamSyntax + "EMP_NAME"), "%" + sFirstName.ToUpper() + "%");
                }
            }

            if (bWhereAdded)
            {
                sqlCmd += ")"; // ending bracket
            }

            if (!string.IsNullOrEmpty(sFilter))
            {
                // sFilter is AND-ed after the group closes, so it narrows every row.
                sqlCmd = sqlCmd + " AND " + sFilter;
            }

            // The order is always EMP_NO, whichever branch built the statement.
            sqlCmd += " order by EMPLOYEE.EMP_NO";

            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// This method returns the employee profile information for the sSearch.aspx
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sEmpName">Accept a string value as a paramenter.</param>
        /// <param name="sEmpAlias">Accept a string value as a paramenter.</param>
        /// <param name="sEmpNo">Accept a string value as a paramenter.</param>
        /// <param name="sDepartment">Accept a string value as a paramenter.</param>
        /// <param name="sOccupation">Accept a string value as a paramenter.</param>
        /// <param name="sHireDate">Accept a string value as a paramenter.</param>
        /// <param name="sTerminationDate">Accept a string value as a paramenter.</param>
        /// <param name="logToken">Accept a LoginToken object as a paramenter.</param>
        /// <param name="sMode">Accept a string value as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool OpenTableEmpSearh(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpName, string sEmpAlias, string sEmpNo,
            string sDepartment, string sOccupation, string sHireDate, string sTerminationDate, LoginToken logToken, string sMode)
        {
            // Ad-hoc search in which each filter adds " where " or " and " depending on
            // bWhereAdded. The result is always stored in the DataSet table "dtEmpInfo".
            string strSelect = "select EMP_NO,EMP_NAME from EMPLOYEE";
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            // Inputs are upper-cased so they compare correctly with the upper(...) columns.
            if (!string.IsNullOrEmpty(sEmpName))
                sEmpName = sEmpName.ToUpper();

            if (!string.IsNullOrEmpty(sEmpNo))
                sEmpNo = sEmpNo.ToUpper();

            if (!string.IsNullOrEmpty(sDepartment))
                sDepartment = sDepartment.ToUpper();

            if (!string.IsNullOrEmpty(sEmpAlias))
                sEmpAlias = sEmpAlias.ToUpper();

            if (!string.IsNullOrEmpty(sOccupation))
                sOccupation = sOccupation.ToUpper();

            bool bWhereAdded = false;
            // "NONE" means no filter. In mode "ALL", text filters match anywhere ("%AB%");
            // otherwise they match only as a prefix ("AB%").
            if (!string.IsNullOrEmpty(sEmpName) && sEmpName.ToUpper() != "NONE")
            {
                strSelect = strSelect + " where upper(EMP_NAME) like " + DbConn.ParamSyntax + "EMP_NAME";
                if (sMode == "ALL")
                    arrParam.Add(DbConn.ParamSyntax + "EMP_NAME", "%" + sEmpName + "%");
                else
                    arrParam.Add(DbConn.ParamSyntax + "EMP_NAME", sEmpName + "%");

                bWhereAdded = true;
            }

            if (!string.IsNullOrEmpty(sEmpAlias) && sEmpAlias.ToUpper() != "NONE")
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and upper(EMP_ALIAS) like " + DbConn.ParamSyntax + "EMP_ALIAS";
                    if (sMode == "ALL")
                        arrParam.Add(DbConn.ParamSyntax + "EMP_ALIAS", "%" + sEmpAlias + "%");
                    else
                        arrParam.Add(DbConn.ParamSyntax + "EMP_ALIAS", sEmpAlias + "%");
                }
                else
                {
                    strSelect = strSelect + " where upper(EMP_ALIAS) like " + DbConn.ParamSyntax + "EMP_ALIAS";
                    if (sMode == "ALL")
                        arrParam.Add(DbConn.ParamSyntax + "EMP_ALIAS", "%" + sEmpAlias + "%");
                    else
                        arrParam.Add(DbConn.ParamSyntax + "EMP_ALIAS", sEmpAlias + "%");

                    bWhereAdded = true;
                }
            }
            // The admin login names are never used as an employee-number filter.
            if (!string.IsNullOrEmpty(sEmpNo) && sEmpNo.ToUpper() != "ADMIN" && sEmpNo.ToUpper() != "ADMINISTRATOR")
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and upper(EMP_NO) ";
                    if (sMode == "ALL")
                    {
                        strSelect = strSelect + "like " + DbConn.ParamSyntax + "EMP_NO";
                        arrParam.Add(DbConn.ParamSyntax + "EMP_NO", "%" + sEmpNo + "%");
                    }
                    else
                    {
                        strSelect = strSelect + "like " + DbConn.ParamSyntax + "EMP_NO";
                        arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo + "%");
                    }
                }
                else
                {
                    strSelect = strSelect + " where upper(EMP_NO) like " + DbConn.ParamSyntax + "EMP_NO";
                    if (sMode == "ALL")
                        arrParam.Add(DbConn.ParamSyntax + "EMP_NO", "%" + sEmpNo + "%");
                    else
                        arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo + "%");

                    bWhereAdded = true;
                }
            }

            if (!string.IsNullOrEmpty(sDepartment))
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and upper(DEPARTMENT_CODE) = " + DbConn.ParamSyntax + "DEPARTMENT_CODE";
                }
                else
                {
                    strSelect = strSelect + " where upper(DEPARTMENT_CODE) = " + DbConn.ParamSyntax + "DEPARTMENT_CODE";
                    bWhereAdded = true;
                }
                arrParam.Add(DbConn.ParamSyntax + "DEPARTMENT_CODE", sDepartment);
            }
            if (!string.IsNullOrEmpty(sOccupation))
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and upper(OCCUPATION_CODE) = " + DbConn.ParamSyntax + "OCCUPATION_CODE";
                }
                else
                {
                    strSelect = strSelect + " where upper(OCCUPATION_CODE) = " + DbConn.ParamSyntax + "OCCUPATION_CODE";
                    bWhereAdded = true;
                }
                arrParam.Add(DbConn.ParamSyntax + "OCCUPATION_CODE", sOccupation);
            }
            // sHireDate is appended right after the column name, so it must carry its own operator
            // and value, such as ">= '...'". sTerminationDate works the same way.
            if (!string.IsNullOrEmpty(sHireDate))
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and HIRED_DATE " + sHireDate;
                }
                else
                {
                    strSelect = strSelect + " where HIRED_DATE " + sHireDate;
                    bWhereAdded = true;
                }
            }
            if (!string.IsNullOrEmpty(sTerminationDate))
            {
                if (bWhereAdded)
                {
                    strSelect = strSelect + " and TERMINATION_DATE " + sTerminationDate;
                }
                else
                {
                    strSelect = strSelect + " where TERMINATION_DATE " + sTerminationDate;
                    bWhereAdded = true;
                }
            }

            // Only mode "ALL" adds the termination cut-off from logToken; in other modes
            // terminated employees are included.
            if (sMode == "ALL")
            {
                if (bWhereAdded)
                    strSelect = strSelect + " and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";
                else
                    strSelect = strSelect + " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Year + "-" + logToken.Month + "-01')";
            }


            strSelect += " order by EMP_NAME";

            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, "dtEmpInfo", arrParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }

        /// <summary>
        /// This method returns the employee directory information for the sEmpDir.aspx
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sEmpNo">Accept a string value as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool OpenTableEmpDirectory(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // Builds the data for the employee directory. E_SETUP0 rows of sub-category EMPDIR
            // list the columns to show: each row's first column names an employee column, PARAM
            // identifies the row, and VALUE may hold a condition. The employee's values are
            // fetched into "dtEmpInfo" and copied into a new EMP_INFO column of the settings
            // table. Code columns are replaced by their descriptions, and settings rows whose
            // condition the employee does not meet are removed.
            string strValue = "";
            string strWhere = "";
            string strSQL = "select * from E_SETUP0 where CATEGORY = 'System' and SUB_CATEGORY='EMPDIR'/* and VALUE = '1'*/" +
                            " order by SORT_ORDER";

            bool bResult = DbConn.OpenTable(strSQL, bWithTrans, sTableName);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
            {
                strSQL = "select";
                // iRow counts the emitted columns, so the first one gets no leading comma.
                int iRow = 0;
                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    // The LAST_ columns have no EMPLOYEE column; they are filled later from
                    // EMP_PROS history.
                    if (dr[0].ToString().Trim().ToUpper() == "LAST_OCCUPATION_CODE" || dr[0].ToString().Trim().ToUpper() == "LAST_DEPARTMENT_CODE")
                    {
                        // do nothing
                    }
                    else
                    {
                        if (iRow == 0)
                        {
                            // EMP_NO is qualified because EMPMISC, joined below, has an EMP_NO
                            // column too.
                            if (dr[0].ToString().Trim() == "EMP_NO")
                            {
                                strValue = strValue + " EMPLOYEE.";
                            }
                            strValue = strValue + dr[0].ToString().Trim();
                        }
                        else
                        {
                            strValue = strValue + ", ";
                            if (dr[0].ToString().Trim() == "EMP_NO")
                            {
                                strValue = strValue + " EMPLOYEE.";
                            }
                            strValue = strValue + dr[0].ToString().Trim();
                        }
                        iRow++;
                    }
                }

                Dictionary<string, object> arrParam = new Dictionary<string, object>();
                arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
                strWhere = " where EMPLOYEE.EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
                // When the pay effective date is requested, EMP_PROS is joined and only the first
                // row by ascending PAY_EFFECTIVE_DATE is kept, which is the earliest record.
                if (strValue.IndexOf("PAY_EFFECTIVE_DATE") >= 0)
                {
                    strSQL = "select top 1 " + strValue + " from EMPLOYEE left outer join EMPMISC as M on EMPLOYEE.EMP_NO = M.EMP_NO left outer join EMP_PROS as P on EMPLOYEE.EMP_NO = P.EMP_CODE " +
                            strWhere + " order by P.PAY_EFFECTIVE_DATE";
                }
                else
                {
                    strSQL = "select " + strValue + " from EMPLOYEE left outer join EMPMISC as M on EMPLOYEE.EMP_NO = M.EMP_NO " +
                            strWhere + " order by EMPLOYEE.EMP_NO";
                }

                bResult = DbConn.OpenTable(strSQL, bWithTrans, "dtEmpInfo", arrParam);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                // If nothing came back, the statement is rebuilt with PAY_EFFECTIVE_DATE selected
                // as HIRED_DATE under the same name, and run again. Both statement forms contain
                // "order by" exactly once, so the split yields two parts.
                if (DbConn.dbDataSet.Tables["dtEmpInfo"].Rows.Count == 0)
                {
                    string[] orderby = strSQL.Split(new string[] { "order by" }, StringSplitOptions.None);
                    if (orderby[0] != null)
                        strSQL = orderby[0].Replace("PAY_EFFECTIVE_DATE", "HIRED_DATE AS 'PAY_EFFECTIVE_DATE'");
                    if (orderby[1] != null)
                        strSQL = strSQL + " order by " + orderby[1];
                    DbConn.dbDataSet.Tables["dtEmpInfo"].Dispose();
                    bResult = DbConn.OpenTable(strSQL, bWithTrans, "dtEmpInfo", arrParam);
                    if (!bResult)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                }
                // EMP_INFO is added before the copy is taken, so the copy has it too. The loop
                // walks the copy while rows are removed from the original, because a collection
                // cannot be changed inside its own foreach.
                DataColumn column = new DataColumn("EMP_INFO");
                DbConn.dbDataSet.Tables[sTableName].Columns.Add(column);

                DataTable dtFilter = DbConn.dbDataSet.Tables[sTableName].Copy();

                if (DbConn.dbDataSet.Tables["dtEmpInfo"].Rows.Count > 0)
                {
                    // check critera SQL from VALUE foreach row
                    foreach (DataRow drFilter in dtFilter.Rows)
                    {
                        // A non-empty VALUE is an SQL condition tested against this employee. If
                        // the query fails or returns no row, the settings row with the same PARAM
                        // is removed and never filled.
                        bool bValid = true;
                        // for filter is not null
                        if (!string.IsNullOrEmpty(drFilter["VALUE"].ToString().Trim()))
                        {
                            // Uses the EMP_NO of the fetched row, spliced in as a literal, with
                            // the setting's condition AND-ed after it.
                            string strSql = "select emp_no from employee where emp_no='" + DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0]["EMP_NO"].ToString().Trim() +
                                "' and " + drFilter["VALUE"].ToString().Trim();
                            bResult = DbConn.OpenTable(strSql, "dtFilter");
                            if (!bResult)
                                ErrMsg = DbConn.ErrMsg.ToString();
                            // if not valid, remove this row
                            if (!bResult || DbConn.dbDataSet.Tables["dtFilter"] == null || DbConn.dbDataSet.Tables["dtFilter"].Rows.Count <= 0)
                            {
                                int iRemoveRow = 0;
                                // remove row
                                foreach (DataRow drRemove in DbConn.dbDataSet.Tables[sTableName].Rows)
                                {
                                    if (drRemove["PARAM"].ToString().Trim() == drFilter["PARAM"].ToString().Trim())
                                    {
                                        break;
                                    }
                                    iRemoveRow++;
                                }

                                DbConn.dbDataSet.Tables[sTableName].Rows.RemoveAt(iRemoveRow);
                                bValid = false;
                            }
                        }

                        // For a kept setting, the first original row with the same PARAM receives
                        // the value, and then the loop breaks. PARAM must name a column in
                        // dtEmpInfo.
                        if (bValid)
                        {
                            foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                            {
                                if (dr["PARAM"].ToString().Trim() == drFilter["PARAM"].ToString().Trim())
                                {
                                    if (
                                        dr["PARAM"].ToString().Trim() != "LAST_OCCUPATION_CODE" &&
                                        dr["PARAM"].ToString().Trim() != "LAST_DEPARTMENT_CODE"
                                        )
                                    {
                                        dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0][dr["PARAM"].ToString().Trim()].ToString().Trim();
                                    }

                                    // A value counts as a date when its runtime type name contains
                                    // "DATE", as System.DateTime does, and it is then shown as a
                                    // short date. A database null (System.DBNull) keeps the plain
                                    // text.
                                    if (
                                        dr["PARAM"].ToString().Trim() != "LAST_OCCUPATION_CODE" &&
                                        dr["PARAM"].ToString().Trim() != "LAST_DEPARTMENT_CODE" &&
                                        DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0][dr["PARAM"].ToString().Trim()].GetType().ToString().ToUpper().Contains("DATE")
                                        )
                                    {
                                        if (DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0][dr["PARAM"].ToString().Trim()] != null && !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0][dr["PARAM"].ToString().Trim()].ToString()))
                                            dr["EMP_INFO"] = Convert.ToDateTime(DbConn.dbDataSet.Tables["dtEmpInfo"].Rows[0][dr["PARAM"].ToString().Trim()]).ToShortDateString();
                                    }

                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "DEPARTMENT_CODE")
                                    {
                                        // Code columns are replaced by their CODE description:
                                        // DEPARTMENT_CODE with category DEP, OCCUPATION_CODE with
                                        // OCU, CATEGORY_CODE with CAT and SECTION_CODE with SEC.
                                        // If no description is found, the code stays.
                                        CodeAdapter codeAdapter = new CodeAdapter();
                                        bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHRDepartmentCode", "", "DEP", dr["EMP_INFO"].ToString().Trim(), null);
                                        if (bResult && DbConn.dbDataSet.Tables["dtHRDepartmentCode"].Rows.Count > 0)
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHRDepartmentCode"].Rows[0]["DESC"];
                                    }
                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "OCCUPATION_CODE")
                                    {
                                        CodeAdapter codeAdapter = new CodeAdapter();
                                        bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHROccupationCode", "", "OCU", dr["EMP_INFO"].ToString().Trim(), null);
                                        if (bResult && DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows.Count > 0)
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows[0]["DESC"];
                                    }
                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "CATEGORY_CODE")
                                    {
                                        CodeAdapter codeAdapter = new CodeAdapter();
                                        bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHROccupationCode", "", "CAT", dr["EMP_INFO"].ToString().Trim(), null);
                                        if (bResult && DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows.Count > 0)
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows[0]["DESC"];
                                    }
                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "SECTION_CODE")
                                    {
                                        CodeAdapter codeAdapter = new CodeAdapter();
                                        bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHROccupationCode", "", "SEC", dr["EMP_INFO"].ToString().Trim(), null);
                                        if (bResult && DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows.Count > 0)
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows[0]["DESC"];

                                    }
                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "LAST_OCCUPATION_CODE")
                                    {
                                        // Previous position: the two latest EMP_PROS rows by
                                        // PAY_EFFECTIVE_DATE are read, and the second one (index
                                        // 1) is the record before the current one. With fewer than
                                        // two rows the value is empty. arrParam still holds the
                                        // EMP_NO binding made above.
                                        string strPreviousOccupation = "select top 2 * from EMP_PROS where EMP_CODE=" + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC";

                                        bResult = DbConn.OpenTable(strPreviousOccupation, "dtPrevInfo", arrParam);
                                        if (!bResult || DbConn.dbDataSet.Tables["dtPrevInfo"] == null || DbConn.dbDataSet.Tables["dtPrevInfo"].Rows.Count <= 1)
                                            dr["EMP_INFO"] = "";
                                        else
                                        {
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtPrevInfo"].Rows[1]["OCCUPATION"].ToString().Trim();
                                            CodeAdapter codeAdapter = new CodeAdapter();
                                            bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHROccupationCode", "", "OCU", dr["EMP_INFO"].ToString().Trim(), null);
                                            if (bResult && DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows.Count > 0)
                                                dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows[0]["DESC"];
                                        }
                                    }
                                    else if (dr["PARAM"].ToString().Trim().ToUpper() == "LAST_DEPARTMENT_CODE")
                                    {
                                        string strPreviousOccupation = "select top 2 * from EMP_PROS where EMP_CODE=" + DbConn.ParamSyntax + "EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC";

                                        bResult = DbConn.OpenTable(strPreviousOccupation, "dtPrevInfo", arrParam);
                                        if (!bResult || DbConn.dbDataSet.Tables["dtPrevInfo"] == null || DbConn.dbDataSet.Tables["dtPrevInfo"].Rows.Count <= 1)
                                            dr["EMP_INFO"] = "";
                                        else
                                        {
                                            dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtPrevInfo"].Rows[1]["DEPARTMENT"].ToString().Trim();
                                            CodeAdapter codeAdapter = new CodeAdapter();
                                            bResult = codeAdapter.OpenTableCodeProfile(ref DbConn, false, "dtHROccupationCode", "", "DEP", dr["EMP_INFO"].ToString().Trim(), null);
                                            if (bResult && DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows.Count > 0)
                                                dr["EMP_INFO"] = DbConn.dbDataSet.Tables["dtHROccupationCode"].Rows[0]["DESC"];
                                        }
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                ErrMsg = "Please define columns that you want to view in this page.";
                return false;
            }
            // The returned flag comes from the last query run, which may be a filter or a
            // description lookup, so false can be returned even though the directory data has been
            // filled.
            return bResult;
        }

        /// <summary>
        /// This method returns the section list by the selected supervisor.
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sSupNo">Accept a string value as a paramenter.</param>
        /// <param name="logToken">Accept a LoginToken object as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool OpenTableSectionListbySup(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSupNo, LoginToken logToken)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            // Sections from CODE category SEC, optionally limited to those that appear as the
            // SECTION_CODE of employees under sSupNo.
            string sqlCmd = "SELECT CODE,[DESC] FROM CODE WHERE CATEGORY='SEC'";
            if (!string.IsNullOrEmpty(sSupNo))
            {
                // logToken.Period is read as yyyyMM: characters 0-3 are the year and 4-5 the
                // month, so a Period shorter than six characters throws.
                sqlCmd = sqlCmd + " and CODE in ( SELECT SECTION_CODE FROM EMPLOYEE WHERE SUPERVISOR_CODE=" + DbConn.ParamSyntax + "SUP1 OR SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUP2 OR SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUP3 and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + logToken.Period.Substring(0, 4) + "-" + logToken.Period.Substring(4, 2) + "-01') )";
                arrParam.Add(DbConn.ParamSyntax + "SUP1", sSupNo);
                arrParam.Add(DbConn.ParamSyntax + "SUP2", sSupNo);
                arrParam.Add(DbConn.ParamSyntax + "SUP3", sSupNo);
            }
            sqlCmd += " order by [DESC],CODE;";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, sTableName, arrParam);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool OpenTableEmpListbyAccess(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSupNo, string sFilterStr, string sAppDate, string sApprovalTable, string sModule, string sAppAdminQuery)
        {
            // Forwards with no form type.
            return OpenTableEmpListbyAccess(ref DbConn, bWithTrans, sTableName, sSupNo, sFilterStr, sAppDate, sApprovalTable, sModule, sAppAdminQuery, null);
        }

        public bool OpenTableEmpListbyAccess(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSupNo, string sFilterStr, string sAppDate, string sApprovalTable,
           string sModule, string sAppAdminQuery, string sFormType)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            string sqlCmd = "";

            // A table name of "CODE", in any case, means approvers come from the CODE approver
            // rows. Any other name means the EMPLOYEE supervisor columns are used.
            if (sApprovalTable.ToUpper() == "CODE")
            {
                sqlCmd = "select E.EMP_NO,E.EMP_NAME,E.SECTION_CODE, E.EMP_ALIAS  from   EMPLOYEE as E";
                // EMPLOYMT is joined only when the filter mentions JOBLEVEL, in any case, because
                // that column lives in EMPLOYMT.
                if (!string.IsNullOrEmpty(sFilterStr) && sFilterStr.ToUpper().Contains("JOBLEVEL"))
                {
                    sqlCmd = sqlCmd + " left outer join EMPLOYMT ON EMPLOYMT.EMP_NO=E.EMP_NO";
                }

                if (!string.IsNullOrEmpty(sFilterStr))
                {
                    // Each clause checks for a lower-case "where" already present to choose
                    // between " where " and " and ".
                    if (sqlCmd.Contains("where"))
                        sqlCmd = sqlCmd + " and " + sFilterStr;
                    else
                        sqlCmd = sqlCmd + " where " + sFilterStr;
                }

                if (!string.IsNullOrEmpty(sSupNo))
                {
                    if (sqlCmd.Contains("where"))
                        sqlCmd += " and ";
                    else
                        sqlCmd += " where ";

                    // Approver rows for eAppraisal only: employees whose SUP1 to SUP4 slot holds
                    // sSupNo.
                    sqlCmd = sqlCmd + " E.EMP_NO in ( select [DESC] from CODE where (SUP1=" + DbConn.ParamSyntax + "SUP1 OR SUP2=" + DbConn.ParamSyntax + "SUP2 OR SUP3=" + DbConn.ParamSyntax + "SUP3 OR SUP4=" + DbConn.ParamSyntax + "SUP4) and CODE='SOLUTION' and CATEGORY='ESO' and CATEGORY_CODE='eAppraisal'";
                    arrParam.Add(DbConn.ParamSyntax + "SUP1", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP2", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP3", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP4", sSupNo);

                    // Extra MAPCODE rules apply only for eAppraisal with OwnApproval "1". A form
                    // type gives an exact match. Otherwise, if flows follow EmpPros but not form
                    // type, only unassigned or ALL rows count. Otherwise, if flows follow EmpPros,
                    // INCREMENT rows are excluded.
                    if (LoginSession.EApplication == "eAppraisal" && eAppraisalUtil.GetTokenValue("OwnApproval") == "1")
                    {
                        if (!string.IsNullOrEmpty(sFormType))
                        {
                            sqlCmd += " and MAPCODE=" + DbConn.ParamSyntax + "MAPCODE";
                            arrParam.Add(DbConn.ParamSyntax + "MAPCODE", sFormType);
                        }
                        else
                            if (LoginSession.EApplication == "eAppraisal" && eAppraisalUtil.GetTokenValue("OnApprovalFlowByEmpPros") == "1" && eAppraisalUtil.GetTokenValue("OnApprovalFlowByFormType") != "1")
                                sqlCmd += " and (MAPCODE='' or MAPCODE='ALL' or MAPCODE is null)";
                            else if (eAppraisalUtil.GetTokenValue("OnApprovalFlowByEmpPros") == "1")
                                sqlCmd += " and MAPCODE<>'INCREMENT'";
                    }

                    sqlCmd += " )";
                }
                else if (!string.IsNullOrEmpty(sAppAdminQuery))
                {
                    // The admin query applies only when no supervisor was given.
                    if (sqlCmd.ToUpper().Contains("WHERE"))
                        sqlCmd += " and ";
                    else
                        sqlCmd += " where ";
                    sqlCmd += sAppAdminQuery;
                }

                if (sqlCmd.Contains("where"))
                    sqlCmd += " and ";
                else
                    sqlCmd += " where ";

                // The cut-off sAppDate is appended last, spliced in as a literal.
                sqlCmd = sqlCmd + " (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sAppDate + "')";
                sqlCmd += " order by E.EMP_NAME,E.EMP_NO;";
            }
            else
            {
                // EMPLOYEE-based list: employees whose SUPERVISOR_CODE to SUPERVISOR_CODE4 is
                // sSupNo, plus the same admin-query and filter handling.
                sqlCmd = "select EMP_NO,EMP_NAME,SECTION_CODE, E.EMP_ALIAS from EMPLOYEE as E where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sAppDate + "')";

                if (!string.IsNullOrEmpty(sFilterStr))
                {
                    sqlCmd = sqlCmd + " and " + sFilterStr;
                }

                if (!string.IsNullOrEmpty(sSupNo))
                {
                    sqlCmd = sqlCmd + " and EMP_NO in ( select EMP_NO from EMPLOYEE where SUPERVISOR_CODE=" + DbConn.ParamSyntax + "SUP1 OR SUPERVISOR_CODE2=" + DbConn.ParamSyntax + "SUP2 OR SUPERVISOR_CODE3=" + DbConn.ParamSyntax + "SUP3 OR SUPERVISOR_CODE4=" + DbConn.ParamSyntax + "SUP4 )";
                    arrParam.Add(DbConn.ParamSyntax + "SUP1", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP2", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP3", sSupNo);
                    arrParam.Add(DbConn.ParamSyntax + "SUP4", sSupNo);
                }
                else if (!string.IsNullOrEmpty(sAppAdminQuery))
                {
                    if (sqlCmd.ToUpper().Contains("WHERE"))
                        sqlCmd += " and ";
                    else
                        sqlCmd += " where ";
                    sqlCmd += sAppAdminQuery;
                }

                sqlCmd += " order by EMP_NAME,E.EMP_NO;";
            }

            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, sTableName, arrParam);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool OpenTableEmpOrgChart(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // Org chart rows: active employees with a real supervisor, meaning not null, blank or
            // NONE. The inner join leaves out employees without an EMPMISC row; CHAR9 comes from
            // EMPMISC.
            string strSelect = "select e.EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,E_TRN,CHAR9 from EMPLOYEE as e inner join EMPMISC as m on e.emp_no=m.emp_no where " +
           "TERMINATION_DATE is null and supervisor_code is not null and supervisor_code<>''  and supervisor_code<>'NONE' order by e.EMP_NO,EMP_NAME";

            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// This method opens a reader of the employees visible to the given access level.
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="dr">Accept a data reader by ref as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool FillReaderEmp(ref DbConnect DbConn, bool bWithTrans, ref IDataReader dr, int iSortMethod, string sAccess, string sEmpNo, string sYear, string sMonth, string sNext)
        {
            // Maps the SortBy constants to a column name.
            string strSortBy = "";
            if (iSortMethod == SortByEmpNo)
                strSortBy = "EMP_NO";
            else if (iSortMethod == SortByEmpName)
                strSortBy = "EMP_NAME";
            else if (iSortMethod == SortByEmpAlias)
                strSortBy = "EMP_ALIAS";

            string strNext = string.Empty;
            // An empty sNext adds the cut-off built from sYear and sMonth. Any non-empty sNext
            // leaves the cut-off out and is not used otherwise.
            if (string.IsNullOrEmpty(sNext)) strNext = "and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + EscapeSqlLiteral(sYear) + "-" + EscapeSqlLiteral(sMonth) + "-01') ";

            string sql = string.Empty;
            // Access levels: ADMIN and COORDINATOR see everyone; SUP and PA see their direct
            // reports by SUPERVISOR_CODE plus themselves; anyone else sees only their own record,
            // with no cut-off or ordering.
            if (sAccess.ToUpper() == "ADMIN" || sAccess.ToUpper() == "COORDINATOR")
                sql = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where 1 = 1 " + strNext + "order by " + strSortBy;
            else if (sAccess.ToUpper() == "SUP" || sAccess.ToUpper() == "PA")
                sql = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where (SUPERVISOR_CODE = '" + EscapeSqlLiteral(sEmpNo) + "' or EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "') " + strNext + "order by " + strSortBy;
            else
                sql = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "'";

            // The open reader is handed to the caller, who must close it.
            bool bResult = DbConn.FillReader(sql, bWithTrans, ref dr);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Reads columns by position 0, 1 and 2, which match EMP_NO, EMP_NAME and EMP_ALIAS in
        /// every select list of FillReaderEmp.
        /// </summary>
        public bool LoadArrayEmp(ref DbConnect DbConn, bool bWithTrans, ref EmpItemList arrEmpItem, int iSortMethod, string sAccess, string sEmpNo, string sYear, string sMonth, string sNext)
        {
            IDataReader iDataReader = null;
            if (!FillReaderEmp(ref DbConn, bWithTrans, ref iDataReader, iSortMethod, sAccess, sEmpNo, sYear, sMonth, sNext)) return false;

            while (iDataReader.Read()) arrEmpItem.AddItem(iDataReader[0].ToString().Trim(), iDataReader[1].ToString().Trim(), iDataReader[2].ToString().Trim());
            iDataReader.Close();
            return true;
        }

        /// <summary>
        /// Get employees who are supervisor
        /// </summary>
        public bool OpenTableEmpSupervisor(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // Supervisors are active employees named in anyone's SUPERVISOR_CODE or STIN,
            // including references from terminated employees.
            string strSelect = "select EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN from EMPLOYEE where " +
              "TERMINATION_DATE is null ";

            strSelect += " and ( EMP_NO in ( select SUPERVISOR_CODE from employee) or EMP_NO in ( select STIN from employee)) order by EMP_NO";

            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Get employees who are HR Admin
        /// </summary>
        public bool OpenTableEmpHRAdmin(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // HR admins are active employees whose E_RECR is 'Admin'.
            string strSelect = "select EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,OCCUPATION_CODE,HIRED_DATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from EMPLOYEE where " +
              "TERMINATION_DATE is null ";

            strSelect += " and E_RECR='Admin' order by EMP_NO";

            bool bResult = DbConn.OpenTable(strSelect, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public bool OpenTableSupByAGroup(ref DbConnect DbConn, string sTableName, string sSystem, string sEmpNo, string sGroupID, string sARight, string sMode)
        {
            Dictionary<string, object> dParam = new Dictionary<string, object>();

            string sSql = string.Empty;

            // "DEF" mode lists all employees, aliased e so the rights filter below can name
            // e.E_HR. Any other mode lists the access-profile rows for the groups sEmpNo belongs
            // to in sSystem; both values are upper-cased before binding.
            if (sMode == "DEF")
            {
                sSql = "select * from EMPLOYEE e";
            }
            else
            {
                sSql = "select p.group_id,p.emp_no,e.emp_name,e.email_ac_no from emp_acs_prof as p,employee as e where p.emp_no=e.emp_no and group_id in( select groupname from agroup where system=" + DbConn.ParamSyntax + "SYSTEM and emp_no=" + DbConn.ParamSyntax + "EMP_NO)";
                dParam.Add((DbConn.ParamSyntax + "EMP_NO"), sEmpNo.ToUpper());
                dParam.Add((DbConn.ParamSyntax + "SYSTEM"), sSystem.ToUpper());
            }
            if (!string.IsNullOrEmpty(sARight))
            {
                if (sSql.ToUpper().Contains("WHERE"))
                    sSql = sSql + " and";
                else
                    sSql = sSql + " where";

                // Only the EHR system has a rights column here; sARight is compared, upper-cased,
                // with upper(e.E_HR).
                if (sSystem.ToUpper() == "EHR")
                {
                    sSql = sSql + " upper(e.E_HR)=" + DbConn.GetParamSyntax() + "RIGHT";
                    dParam.Add(DbConn.GetParamSyntax() + "RIGHT", sARight.ToUpper());
                }
            }

            bool bResult = DbConn.OpenTable(sSql, false, sTableName, dParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Organisation tree nodes. Without sBossID, every active employee with a supervisor is
        /// returned. With one ID, the result is that boss's direct reports. With a comma list, it
        /// is the reports of any listed boss, excluding the bosses themselves; "B1,B2" gives
        /// supervisor_code in('B1','B2') and e.emp_no not in('B1','B2'). sDept narrows the result
        /// further.
        /// </summary>
        public bool OpenTableEmpTree(ref DbConnect DbConn, string sTblName, string sBossID, string sDept)
        {
            CodeAdapter codeDbAdapter = new CodeAdapter();

            string sqlCondition = string.Empty;
            string sqlCmd = "select e.emp_no as EmployeeID,emp_name as EmployeeName,supervisor_code as BossEmployeeID ,occupation_code as EmployeeTitle,email_ac_no as EmailAddress,department_code as Department,CHAR9 " +
                       "from   employee as e inner join empmisc as m on e.emp_no = m.emp_no " +
                        "where termination_date is null and supervisor_code is not null and supervisor_code<>'' and supervisor_code<>'NONE'";

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(sBossID))
            {
                if (sBossID.Contains(","))
                {
                    sqlCondition = " and supervisor_code in('" + sBossID.Replace(",", "','") + "') and e.emp_no not in('" + sBossID.Replace(",", "','") + "')";
                }
                else
                {
                    // Two parameter names carry the same ID because each placeholder needs its own
                    // entry.
                    sqlCondition = " and supervisor_code=" + DbConn.ParamSyntax + "BOSS_ID and e.emp_no<>" + DbConn.ParamSyntax + "BOSS_ID2";
                    arrParam.Add(DbConn.ParamSyntax + "BOSS_ID", sBossID);
                    arrParam.Add(DbConn.ParamSyntax + "BOSS_ID2", sBossID);
                }
            }

            if (!string.IsNullOrEmpty(sDept))
            {
                sqlCondition = sqlCondition + " and department_code=" + DbConn.ParamSyntax + "DEPT";
                arrParam.Add(DbConn.ParamSyntax + "DEPT", sDept);
            }

            bool bResult = DbConn.OpenTable((sqlCmd + sqlCondition + " order by e.emp_no"), sTblName, arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                // Each row's department and occupation codes are replaced by what
                // CodeAdapter.GetDescription returns for categories DEP and OCU, which costs two
                // lookups per row.
                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTblName].Rows)
                {
                    dr["Department"] = codeDbAdapter.GetDescription(ref DbConn, false, "DEP", dr["Department"].ToString().Trim());
                    dr["EmployeeTitle"] = codeDbAdapter.GetDescription(ref DbConn, false, "OCU", dr["EmployeeTitle"].ToString().Trim());
                }
            }
            return bResult;
        }

        public bool OpenTableEmpTreeBossInfo(ref DbConnect DbConn, string sTblName, string sBossID)
        {
            CodeAdapter codeDbAdapter = new CodeAdapter();

            string sqlCondition = string.Empty;
            // Department is overwritten with its description below, so department_code and
            // occupation_code are selected a second time to keep the raw codes. No termination or
            // supervisor filter applies here.
            string sqlCmd = "select e.emp_no as EmployeeID,emp_name as EmployeeName,supervisor_code as BossEmployeeID ,occupation_code as EmployeeTitle,email_ac_no as EmailAddress," +
                            "department_code as Department ,department_code,occupation_code,char9 from   employee as e inner join empmisc as m on e.emp_no = m.emp_no";
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(sBossID))
            {
                if (sBossID.Contains(","))
                {
                    // The comma list is spliced in as quoted literals, so "B1,B2" gives e.emp_no
                    // in ('B1','B2').
                    sqlCondition = " where e.emp_no in ('" + sBossID.Replace(",", "','") + "')";
                }
                else
                {
                    sqlCondition = " where e.emp_no=" + DbConn.ParamSyntax + "BOSS_ID";
                    arrParam.Add(DbConn.ParamSyntax + "BOSS_ID", sBossID);
                }
            }

            bool bResult = DbConn.OpenTable((sqlCmd + sqlCondition), sTblName, arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTblName].Rows)
                {
                    dr["Department"] = codeDbAdapter.GetDescription(ref DbConn, false, "DEP", dr["Department"].ToString().Trim());
                    dr["EmployeeTitle"] = codeDbAdapter.GetDescription(ref DbConn, false, "OCU", dr["EmployeeTitle"].ToString().Trim());
                }
            }
            return bResult;
        }

        public bool OpenTableEmpPros(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpList, string sCodeList)
        {
            string sqlCmd = "select * from EMP_PROS ";
            // An sEmpList that contains "IN", in any case, is treated as an SQL condition: it is
            // upper-cased, EMP_NO becomes EMP_CODE and "E." is removed, so "E.EMP_NO in ('a1')"
            // becomes "EMP_CODE IN ('A1')". Otherwise sEmpList is a comma list of employee codes.
            if (!string.IsNullOrEmpty(sEmpList))
            {
                if (sEmpList.ToUpper().Contains("IN"))
                    sqlCmd = sqlCmd + " where " + sEmpList.ToUpper().Replace("EMP_NO", "EMP_CODE").Replace("E.", "");
                else
                    sqlCmd = sqlCmd + " where EMP_CODE in ('" + sEmpList.Replace(",", "','") + "')";
            }

            if (!string.IsNullOrEmpty(sCodeList))
            {
                if (sqlCmd.ToUpper().Contains("WHERE"))
                    sqlCmd += " and";
                else
                    sqlCmd += " where";
                sqlCmd = sqlCmd + " CODE in ('" + sCodeList.Replace(",", "','") + "')";
            }

            // Each employee's records come newest first.
            sqlCmd += " order by EMP_CODE,PAY_EFFECTIVE_DATE desc";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Get employee Department and Occupation Name and Code
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public bool GetEmpRankDept(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sTableName)
        {
            // Returns the codes together with their descriptions from CODE categories DEP and OCU,
            // as DeptName and Post.
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select DEPARTMENT_CODE,OCCUPATION_CODE,(Select [DESC] from CODE where CODE=e.DEPARTMENT_CODE and CATEGORY='DEP') as DeptName,";
            sqlCmd = sqlCmd + "(Select [DESC] from CODE where CODE=e.OCCUPATION_CODE and CATEGORY='OCU') as Post from EMPLOYEE as e ";
            sqlCmd = sqlCmd + " where EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, bWithTrans, sTableName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }



        /// <summary>
        /// Returns "Administrator", "Supervisor" or "Employee", or "" when the employee is not
        /// found. Admin status is decided per module: EHR and EEMPLOYEE look at E_HR, EAPPRAISAL
        /// looks at E_APPR, and each needs ADMIN or ADMINISTRATOR in any case; other modules skip
        /// this check. Otherwise the employee is a supervisor when anyone names them in
        /// SUPERVISOR_CODE to SUPERVISOR_CODE3.
        /// </summary>
        public string GetDefAccess(ref DbConnect DbConn, string sEmpNo, string sModule)
        {
            string profile = string.Empty;
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo);
            string sqlCmd = "select e_appr,e_hr,profile from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            bool bResult = DbConn.OpenTable(sqlCmd, false, "EMPLOYEE", arrParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
            {
                bool blnAccessTypeResult = false;
                if (!string.IsNullOrEmpty(sModule))
                {
                    switch (sModule.ToUpper())
                    {
                        case "EHR":
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim()))
                                {
                                    if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim().ToUpper() == "ADMIN" || DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim().ToUpper() == "ADMINISTRATOR")
                                    {
                                        profile = "Administrator";
                                        blnAccessTypeResult = true;
                                    }
                                }
                            }
                            break;
                        case "EEMPLOYEE":
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim()))
                                {
                                    if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim().ToUpper() == "ADMIN" || DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_HR"].ToString().Trim().ToUpper() == "ADMINISTRATOR")
                                    {
                                        profile = "Administrator";
                                        blnAccessTypeResult = true;
                                    }
                                }
                            }
                            break;
                        case "EAPPRAISAL":
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_APPR"].ToString().Trim()))
                                {
                                    if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_APPR"].ToString().Trim().ToUpper() == "ADMIN" || DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0]["E_APPR"].ToString().Trim().ToUpper() == "ADMINISTRATOR")
                                    {
                                        profile = "Administrator";
                                        blnAccessTypeResult = true;
                                    }
                                }
                            }
                            break;
                    }
                }
                if (!blnAccessTypeResult)
                {
                    Dictionary<string, object> supParam = new Dictionary<string, object>();
                    supParam.Add(DbConn.ParamSyntax + "SUP1", sEmpNo);
                    supParam.Add(DbConn.ParamSyntax + "SUP2", sEmpNo);
                    supParam.Add(DbConn.ParamSyntax + "SUP3", sEmpNo);
                    sqlCmd = "select EMP_NO,EMP_NAME from EMPLOYEE where SUPERVISOR_CODE = " + DbConn.ParamSyntax + "SUP1 or SUPERVISOR_CODE2 = " + DbConn.ParamSyntax + "SUP2 or SUPERVISOR_CODE3 = " + DbConn.ParamSyntax + "SUP3";
                    // Writes to the same "EMPLOYEE" table name as the first query. The employee's
                    // row was already read above, so only the row count of this result matters.
                    bResult = DbConn.OpenTable(sqlCmd, false, "EMPLOYEE", supParam);
                    if (!bResult)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }
                    if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                        profile = "Supervisor";
                    else
                        profile = "Employee";
                }
            }
            return profile;
        }

        public bool GetEmplistByDept(ref DbConnect DbConn, string sTblName, string dept, string sAdminQuery, string sQueryValue, bool bIsAdmin)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "DEPARTMENT_CODE"), dept);

            string sqlCmd = "SELECT E.EMP_NO,E.EMP_NAME,EP.GROUP_ID,E.E_HR AS EDIT_ACCESS,EP.PROF_ID,P.PROF_NAME AS PROFILE ,E.DEPARTMENT_CODE,E.OCCUPATION_CODE,E.aquery " +
                            "FROM   EMPLOYEE E LEFT OUTER JOIN EMP_ACS_PROF EP ON E.EMP_NO=EP.EMP_NO LEFT OUTER JOIN ACS_PROF P ON EP.PROF_ID=P.PROF_ID  WHERE E.DEPARTMENT_CODE = " + DbConn.ParamSyntax + "DEPARTMENT_CODE";

            // For non-admins, sAdminQuery names a column and sQueryValue lists the allowed values;
            // column "COMPANY_CODE" with "C1,C2" adds and COMPANY_CODE in ('C1','C2').
            if (!string.IsNullOrEmpty(sAdminQuery) && !bIsAdmin)
            {
                sqlCmd = sqlCmd + " and " + sAdminQuery + " in ('" + sQueryValue.Replace(",", "','") + "')";
            }

            bool bResult = DbConn.OpenTable(sqlCmd, false, sTblName, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
        #endregion

        #region Others

        public string GetEmpOccupation(ref DbConnect DbConn, bool transaction, string empNo)
        {
            string occpnDesc = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add((DbConn.ParamSyntax + "EMPNO"), empNo);
            arrParam.Add((DbConn.ParamSyntax + "CATEGORY"), "OCU");

            // Occupation description: the CODE rows of category OCU whose CODE equals the
            // employee's OCCUPATION_CODE. Returns the DESC of the first match, or "".
            string sqlCmd = "select * from EMPLOYEE,CODE where OCCUPATION_CODE = CODE and EMP_NO = " + DbConn.ParamSyntax + "EMPNO and CODE.CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            if (DbConn.OpenTable(sqlCmd, transaction, "EMPLOYEE", arrParam))
            {
                if (DbConn.dbDataSet.Tables["EMPLOYEE"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPLOYEE"].Rows[0];
                    occpnDesc = Utilities.DBString(dr["DESC"]);
                }
            }

            return occpnDesc;
        }

        /// <summary>
        /// Walks up to three levels of supervisors. Each step reads the current person's
        /// SUPERVISOR_CODE through ReadEmp and that supervisor's JOBLEVEL from EMPLOYMT, and a
        /// JOBLEVEL of "RO1" stops the climb. For example, if E reports to S1 whose JOBLEVEL is
        /// "RO1", then sSup1 is S1, sSup1Role is "RO1", and sSup2 and sSup3 are left as passed in.
        /// </summary>
        public bool GetEmpRO(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, ref string sSup1, ref string sSup2, ref string sSup3,
            ref string sSup1Role, ref string sSup2Role, ref string sSup3Role)
        {
            bool bResult = ReadEmp(ref DbConn, bWithTrans, "dtEmployee", sEmpNo);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0) sSup1 = DbConn.dbDataSet.Tables["dtEmployee"].Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
            DbConn.dbDataSet.Tables["dtEmployee"].Dispose();

            // A level is processed only when the previous step produced a value. Callers should
            // therefore pass sSup2 and sSup3 as "", so that an early stop leaves them empty.
            if (sSup1 != "")
            {
                sSup1Role = EmpAdapter.GetEmpEmploymentField(ref DbConn, bWithTrans, "", "JOBLEVEL", sSup1);
                if (sSup1Role != "RO1")
                {
                    bResult = ReadEmp(ref DbConn, bWithTrans, "dtEmployee", sSup1);
                    if (!bResult)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0) sSup2 = DbConn.dbDataSet.Tables["dtEmployee"].Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                    DbConn.dbDataSet.Tables["dtEmployee"].Dispose();
                }
            }

            if (sSup2 != "")
            {
                sSup2Role = EmpAdapter.GetEmpEmploymentField(ref DbConn, bWithTrans, "", "JOBLEVEL", sSup2);
                if (sSup2Role != "RO1")
                {
                    bResult = ReadEmp(ref DbConn, bWithTrans, "dtEmployee", sSup2);
                    if (!bResult)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 0) sSup3 = DbConn.dbDataSet.Tables["dtEmployee"].Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                    DbConn.dbDataSet.Tables["dtEmployee"].Dispose();
                }
            }

            if (sSup3 != "")
            {
                sSup3Role = EmpAdapter.GetEmpEmploymentField(ref DbConn, bWithTrans, "", "JOBLEVEL", sSup3);
            }

            return bResult;
        }

        /// <summary>
        /// This method returns the Employee list for the eSolution - Employee profile sorting purpose
        /// </summary>
        /// <param name="dbConn">Accept a database connection as a paramenter.</param>
        /// <param name="sTableName">Accept a string value to indicate the data stored in a table. Table Name.</param>
        /// <param name="sDept">Accept a string value as a paramenter.</param>
        /// <param name="sSortBy">Accept a string value as a paramenter.</param>
        /// <returns>True/False</returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool GetEmpSortBy(ref DbConnect dbConn, string sTableName, string sDept, string sSortBy)
        {
            // Attendance employee list based on the session LoginToken. admin and entry users see
            // everyone not terminated before the token's period, optionally within one department.
            // sup users see employees in OT_GRP_EMP rows where the login is SUP1 to SUP4. The
            // department column comes from the token's DeptMapField, with DEPARTMENT_CODE as the
            // default.
            string sqlCmd = string.Empty;
            string sMappingField = "DEPARTMENT_CODE";
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).DeptMapField))
                sMappingField = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).DeptMapField;

            string sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
            string sEmpNo = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EmpNo;

            if (((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EAttendanceAccess == "admin")
            {
                sqlCmd = "select " + sMappingField + " as DEPT,BATCH_NO,EMP_NO,EMP_NAME from EMPLOYEE as E";
                // Period is read as yyyyMM, giving the first day of that month as the cut-off.
                sqlCmd = sqlCmd + " where (E.TERMINATION_DATE is null or E.TERMINATION_DATE >= '" + sPeriod.Substring(0, 4) + "-" + sPeriod.Substring(4, 2) + "-01') ";

                if (!string.IsNullOrEmpty(sDept))
                {
                    sqlCmd = sqlCmd + " and E." + sMappingField + " = " + dbConn.ParamSyntax + "DEPT";
                    arrParam.Add(dbConn.ParamSyntax + "DEPT", sDept);
                }
            }
            else if (((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EAttendanceAccess == "sup")
            {
                sqlCmd = "select " + sMappingField + " as DEPT,E.BATCH_NO,E.EMP_NO,E.EMP_NAME from EMPLOYEE as E,OT_GRP_EMP as OT";
                sqlCmd = sqlCmd + " where (E.TERMINATION_DATE is null or E.TERMINATION_DATE >= '" + sPeriod.Substring(0, 4) + "-" + sPeriod.Substring(4, 2) + "-01') ";
                sqlCmd = sqlCmd + " and E.EMP_NO = OT.EMP_NO  and (OT.SUP1 = " + dbConn.ParamSyntax + "SUP1 or SUP2 = " + dbConn.ParamSyntax + "SUP2 or SUP3 = " + dbConn.ParamSyntax + "SUP3 or SUP4 = " + dbConn.ParamSyntax + "SUP4 ) ";
                arrParam.Add(dbConn.ParamSyntax + "SUP1", sEmpNo);
                arrParam.Add(dbConn.ParamSyntax + "SUP2", sEmpNo);
                arrParam.Add(dbConn.ParamSyntax + "SUP3", sEmpNo);
                arrParam.Add(dbConn.ParamSyntax + "SUP4", sEmpNo);

                if (!string.IsNullOrEmpty(sDept))
                {
                    sqlCmd = sqlCmd + " and E." + sMappingField + " = " + dbConn.ParamSyntax + "DEPT";
                    arrParam.Add(dbConn.ParamSyntax + "DEPT", sDept);
                }
            }
            else if (((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).EAttendanceAccess == "entry")
            {
                sqlCmd = "select " + sMappingField + " as DEPT,BATCH_NO,EMP_NO,EMP_NAME from EMPLOYEE as E";
                sqlCmd = sqlCmd + " where (E.TERMINATION_DATE is null or E.TERMINATION_DATE >= '" + sPeriod.Substring(0, 4) + "-" + sPeriod.Substring(4, 2) + "-01') ";

                if (!string.IsNullOrEmpty(sDept))
                {
                    sqlCmd = sqlCmd + " and E." + sMappingField + " = " + dbConn.ParamSyntax + "DEPT";
                    arrParam.Add(dbConn.ParamSyntax + "DEPT", sDept);
                }

                // The QueryStr token is upper-cased, literal values included, and every EMPLOYEE
                // becomes E to match the alias. It is appended directly, so it must start with "
                // and ".
                sqlCmd += eAttendanceUtil.GetTokenValue("QueryStr").ToUpper().Replace("EMPLOYEE", "E");
            }

            // sSortBy is a raw order-by list, for example "DEPT,EMP_NO"; the alias DEPT from the
            // select list can be used.
            if (!string.IsNullOrEmpty(sSortBy))
                sqlCmd = sqlCmd + " order by " + sSortBy;
            
            bool bResult = dbConn.OpenTable(sqlCmd, false, sTableName, arrParam);
            if (!bResult)
                ErrMsg = dbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// This method to bind the list box control with employee information from database.
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="lbEmployee">Accept a listbox control as a paramenter.</param>
        /// <returns>True/False</returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp).")]
        public bool BindListItemEmp(ref DbConnect DbConn, ref System.Web.UI.WebControls.ListBox lbEmployee)
        {
            // The list box is cleared first, so it is left empty on failure. Items take EMP_NO as
            // the value and EMP_NAME as the text, for employees not terminated before the month in
            // LoginSession.Period.
            lbEmployee.Items.Clear();

            DataTable rsEmp = new DataTable();
            string sSQLEmp = "select EMP_NO,EMP_NAME from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') ";
            sSQLEmp += "order by EMP_NAME";
            bool bResult = DbConn.FillTable(sSQLEmp, false, ref rsEmp);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                if (rsEmp != null)
                {
                    foreach (DataRow dr in rsEmp.Rows)
                    {
                        ListItem iList = new ListItem();
                        iList.Value = dr["EMP_NO"].ToString().Trim();
                        iList.Text = dr["EMP_NAME"].ToString().Trim();
                        lbEmployee.Items.Add(iList);
                    }
                }
                rsEmp.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Same lookup as GetEmpField but on EMPLOYMT; GetEmpRO uses it for JOBLEVEL. Returns
        /// sOldValue when nothing is found.
        /// </summary>
        public static string GetEmpEmploymentField(ref DbConnect DbConn, bool bWithTrans, string sOldValue, string sFieldName, string sEmpNo)
        {
            string sReturnValue = sOldValue;
            IDataReader re = null;
            string sSQLSelect = "select " + sFieldName + " from EMPLOYMT where EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "'";
            if (DbConn.FillReader(sSQLSelect, bWithTrans, ref re))
            {
                if (re.Read())
                    sReturnValue = re.GetValue(0).ToString().Trim();
                re.Close();
            }
            return sReturnValue;
        }

        /// <summary>
        /// Same lookup on EMPMISC, with the same fallback to sOldValue.
        /// </summary>
        public static string GetEmpMiscField(ref DbConnect DbConn, bool bWithTrans, string sOldValue, string sFieldName, string sEmpNo)
        {
            string sReturnValue = sOldValue;
            IDataReader re = null;
            string sSQLSelect = "select " + sFieldName + " from EMPMISC where EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "'";
            if (DbConn.FillReader(sSQLSelect, bWithTrans, ref re))
            {
                if (re.Read()) sReturnValue = re.GetValue(0).ToString().Trim();
                re.Close();
            }
            return sReturnValue;
        }

        /// <summary>
        /// Insert the Password
        /// </summary>
        /// <param name="sPass"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public bool InsertTablePass(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sPass)
        {
            // return value
            bool bResult = true;

            // table name = INTPASS
            // field names are ID and PASSWORD
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            // Writes one INTPASS row whose ID is the employee number; UpdateTablePass changes the
            // PASSWORD of that row later.
            arrParam.Add(DbConn.ParamSyntax + "ID", sEmpNo);
            arrParam.Add(DbConn.ParamSyntax + "PASSWORD", sPass);
            string sSqlCmd = "insert into INTPASS (ID,PASSWORD) values (" + DbConn.ParamSyntax + "ID," + DbConn.ParamSyntax + "PASSWORD)";
            bResult = DbConn.ExecuteNonQuery(sSqlCmd, bWithTrans, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Update the Password
        /// </summary>
        /// <param name="sPass"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public bool UpdateTablePass(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sPass)
        {
            // return value
            bool bResult = true;

            // table name = INTPASS
            // field names are ID and PASSWORD
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            // Updates every INTPASS row with that ID; when no such row exists, nothing changes.
            arrParam.Add(DbConn.ParamSyntax + "PASSWORD", sPass);
            arrParam.Add(DbConn.ParamSyntax + "ID", sEmpNo);
            string sSqlCmd = "update INTPASS set PASSWORD= " + DbConn.ParamSyntax + "PASSWORD where ID= " + DbConn.ParamSyntax + "ID";
            bResult = DbConn.ExecuteNonQuery(sSqlCmd, bWithTrans, arrParam);
            if (!bResult) ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Get the employee no that has a password
        /// </summary>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>       
        public string GetTablePass(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // Returns the ID itself when a row exists and "" otherwise, so callers can use it as
            // an existence check.
            string sGetEmpNo = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "ID", sEmpNo);
            string sSqlCmd = "select ID from INTPASS where ID = " + DbConn.ParamSyntax + "ID";
            if (DbConn.OpenTable(sSqlCmd, bWithTrans, sTableName, arrParam))
            {
                if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[0];
                    sGetEmpNo = Utilities.DBString(dr["ID"]);
                }
            }

            return sGetEmpNo;
        }

        /// <summary>
        /// Get password
        /// </summary>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public string GetPassword(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sEmpNo)
        {
            // sEmpNo is trimmed before binding. Returns "" when the query fails or no row exists.
            string strPassword = string.Empty;

            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            arrParam.Add(DbConn.ParamSyntax + "ID", sEmpNo.Trim());
            string sSqlCmd = "select PASSWORD from INTPASS where ID=" + DbConn.ParamSyntax + "ID";
            if (DbConn.OpenTable(sSqlCmd, bWithTrans, sTableName, arrParam))
            {
                if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[0];
                    strPassword = Utilities.DBString(dr["PASSWORD"]);
                }
            }

            return strPassword;
        }

        /// <summary>
        /// This method updates the employee misc data into database.
        /// </summary>
        /// <param name="DbConn">Accept a database connection as a paramenter.</param>
        /// <param name="bWithTrans">Accept a boolean value to indicate if transaction uses. True/False.</param>
        /// <param name="itmEmpMisc">Accept an EmpMiscItem object as a paramenter.</param>
        /// <returns>True/False</returns>
        public bool UpdateTableEmpMisc(ref DbConnect DbConn, bool bWithTrans, EmpMiscItem itmEmpMisc)
        {
            //Char10 = field name  
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            // Only columns to change go into the SET list, and "DoNotUpdate" in Char10 means leave
            // that column alone. Each entry starts with a comma, and Substring(1) drops the first
            // one, so ",CHAR10 = <p>CHAR10" becomes "CHAR10 = <p>CHAR10".
            string sUpdate = string.Empty;
            if (itmEmpMisc.Char10 != "DoNotUpdate")
            {
                sUpdate = ",CHAR10 = " + DbConn.ParamSyntax + "CHAR10";
                arrParam.Add(DbConn.ParamSyntax + "CHAR10", itmEmpMisc.Char10);
            }

            bool bResult = true;
            // With nothing to change, no statement runs and true is returned.
            if (sUpdate != "")
            {
                string strSQLString = "update EMPMISC " +
                                    "set " + sUpdate.Substring(1) + " " +
                                    "where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
                arrParam.Add(DbConn.ParamSyntax + "EMP_NO", itmEmpMisc.EmpNo);

                bResult = DbConn.ExecuteNonQuery(strSQLString, bWithTrans, arrParam);
                if (!bResult)
                    ErrMsg = DbConn.ErrMsg;
            }
            return bResult;
        }
        #endregion

        #region Desktop or Intranet
        
        public string GetPayEffectiveDate(ref DbConnect DbConn, string sEmpNo)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();

            // The latest EMP_PROS record comes first. Only its date is returned, as stored text,
            // or "" when there is none.
            string sqlCmd = "select PAY_EFFECTIVE_DATE from EMP_PROS where EMP_CODE=" + DbConn.GetParamSyntax() + "EMP_CODE order by PAY_EFFECTIVE_DATE desc";
            arrParam.Add(DbConn.GetParamSyntax() + "EMP_CODE", sEmpNo);

            string sPayEffectiveDate = string.Empty;
            bool bResult = DbConn.OpenTable(sqlCmd, "dtTemp", arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                    sPayEffectiveDate = DbConn.dbDataSet.Tables["dtTemp"].Rows[0]["PAY_EFFECTIVE_DATE"].ToString().Trim();
            }
            return sPayEffectiveDate;
        }

        public bool IsPositionChange(ref DbConnect DbConn, string sEmpNo, DateTime sStartDate, DateTime sEndDate, string sCode)
        {
            Dictionary<string, object> arrParam = new Dictionary<string, object>();
            // True when the employee has an EMP_PROS record with this CODE whose
            // PAY_EFFECTIVE_DATE lies between the two dates; BETWEEN includes both ends. A failed
            // query sets ErrMsg and returns false.
            string sqlCmd = "select * from EMP_PROS where PAY_EFFECTIVE_DATE between " + DbConn.ParamSyntax + "START_DATE and " + DbConn.ParamSyntax + "END_DATE and CODE=" + DbConn.ParamSyntax + "CODE and EMP_CODE=" + DbConn.ParamSyntax + "EMP_CODE";
            arrParam.Add((DbConn.ParamSyntax + "START_DATE"), sStartDate);
            arrParam.Add((DbConn.ParamSyntax + "END_DATE"), sEndDate);
            arrParam.Add((DbConn.ParamSyntax + "CODE"), sCode);
            arrParam.Add((DbConn.ParamSyntax + "EMP_CODE"), sEmpNo);

            bool bResult = DbConn.OpenTable(sqlCmd, "tblEmpInfo", arrParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            else
            {
                if (DbConn.dbDataSet.Tables["tblEmpInfo"] == null) return false;
                if (DbConn.dbDataSet.Tables["tblEmpInfo"].Rows.Count > 0) return true;
                return false;
            }

            return bResult;
        }
        #endregion

        public bool SaveAudit(ref DbConnect dbConn, EmpItem itmEmp, DataRow drOldTimeSheet)
        {
            bool bResult = true;
            // Delegates to the base class's generic SaveAudit with AuditAction.Update and the
            // label "Update Employee", passing drOldTimeSheet and itmEmp on. On failure,
            // DbConnect's message is copied to ErrMsg.
            bResult = base.SaveAudit<EmpItem>(ref dbConn, Lorrerex.DbUtil.AuditAction.Update, "Update Employee", drOldTimeSheet, itmEmp);
            if (!bResult)
                this.ErrMsg = dbConn.ErrMsg;
            return bResult;
        }
    };

}
