/*
 * Reads and writes rows of the EMPLOYEE table. Open turns a Parameter into one select statement.
 * Each non-empty Query value appends one condition to a shared where string, with "where" before
 * the first and "and" before the rest. Field then picks the columns, and GroupBy and OrderBy add
 * their clauses. The text runs through a DbHelper together with a dictionary of bound values. Some
 * values are bound as parameters, while others are placed in the SQL as quoted literals after
 * EscapeSql doubles their quotes. Insert, Update and Delete map an EmpItem to column dictionaries,
 * pass them to the BaseAdapter Do* methods and return the count those methods give.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.DbHelpers;
using Lorrerex.Engine.Shared.Class;
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Shared.Adapter
{
    /// <summary>
    /// Methods to deal with the EMPLOYEE table in database.
    /// </summary>
    public sealed class EmpAdapter : BaseAdapter
    {
        /// <summary>
        /// Chooses the select list in Open. Department, EmpAlias and DeptSecDesc have no branch
        /// there, so, like ALL, they select every column.
        /// </summary>
        public enum Field
        {
            ALL,
            NoAndName,
            Count,
            ApprFlow,
            DistinctField,
            Department,
            EmpAlias,
            DeptSecDesc,
            DistinctSection
        }

        /// <summary>
        /// The only grouping starts at 1, so the default value 0 of Parameter.GroupBy matches no
        /// member and adds no group by clause.
        /// </summary>
        public enum GroupBy
        {
            EmpNoEmpName = 1
        }

        /// <summary>
        /// The default 0 sorts by EMP_NO, then EMP_NAME. EmpName swaps the two sort keys.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 0,
            EmpName = 1
        }

        /// <summary>
        /// Bundles everything Open needs. Query is created up front so callers can set its fields
        /// directly, and the default Field of ALL gives select *.
        /// </summary>
        public class Parameter
        {
            public EmpAdapter.Field Field = EmpAdapter.Field.ALL;
            public EmpAdapter.GroupBy GroupBy;
            public EmpAdapter.OrderBy OrderBy;
            public EmpAdapter.Query Query = new EmpAdapter.Query();
        }
        /// <summary>
        /// Filter values for Open. A field left empty, or Id left at 0, adds no condition, so a
        /// fresh Query selects every employee.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public string EmpNo = string.Empty;
            public string InEmpNo = string.Empty;
            public string EmpName = string.Empty;
            /// <example>like '%EmpNameString%' </example>
            public string liEmpName = string.Empty;
            /// <summary>
            /// Year and Month filter only when both are set; Open then applies a termination
            /// cut-off built from them.
            /// </summary>
            public string Year = string.Empty;
            public string Month = string.Empty;
            public string DeptCode = string.Empty;
            public string InDeptCode = string.Empty;
            /// <summary>
            /// When set together with DeptCode, the two values bound an inclusive range instead of
            /// an exact match.
            /// </summary>
            public string DeptCodeTo = string.Empty;
            public string InSecCode = string.Empty;
            public string SectCode = string.Empty;
            public string CompCode = string.Empty;
            public string SupNo = string.Empty;
            /// <summary>
            /// Matches direct reports only, through SUPERVISOR_CODE, whereas SupNo also checks the
            /// other supervisor columns.
            /// </summary>
            public string OneLvlSupNo = string.Empty;
            // For SubOrdinate
            public string SubQueryString = string.Empty;
            /// <summary>
            /// Used in Emp Eligible for OT
            /// </summary>
            public string OccuCode = string.Empty;
            /// <summary>
            /// Used in Emp NonEligible for OT
            /// </summary>
            public string OccuCodes = string.Empty;
            public string Module = string.Empty;
            public string MapCode = string.Empty;
            public string CustomQuery = string.Empty;
            // employee service
            public DateTime TerminationDate;
            public bool IsNotLoadTerminate = true;
            // Distinct function
            public string Field = string.Empty;
            public string FieldValue = string.Empty;
            // Masterpage only
            public string DeptMapKey = string.Empty;
            /// <summary>
            /// The value "1", together with a non-empty Module, switches the SupNo filter to the
            /// lookup in the CODE table.
            /// </summary>
            public string SupSetup = string.Empty;
            public string EmpEmail = string.Empty;
            public string BranchCode = string.Empty; // 配合公司共用一台the,不同公司人员权限不相同
        }
        #region Override
        /// <summary>
        /// Used as the from target of the select built in Open.
        /// </summary>
        public override string TableName
        {
            get { return "EMPLOYEE"; }
        }
        #endregion
        #region Constructor
        public EmpAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Builds and runs one select against EMPLOYEE and returns the table the helper gives for
        /// tableName, which may be null. Conditions are appended in a fixed order, and each is
        /// joined by the same length check, so any new condition must use that check too.
        /// </summary>
        public System.Data.DataTable Open(string tableName, EmpAdapter.Parameter prmEmp)
        {
            // Holds bound values keyed by parameter name without the ParamSyntax prefix.
            // Dictionary.Add throws on a repeated key, so each name may be added only once per
            // call.
            Dictionary<string, object> Params = new Dictionary<string, object>();
            // Starts empty, and the first condition added decides where the "where" keyword goes.
            // When Year and Month are both given, the first condition keeps employees with no
            // termination date or one on or after the first day of that month. Month is padded, so
            // "3" becomes "03".
            string SQLWhere = string.Empty;

            // 获取在职员工
            if (!string.IsNullOrEmpty(prmEmp.Query.Year) && !string.IsNullOrEmpty(prmEmp.Query.Month))
                SQLWhere = " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + EscapeSql(prmEmp.Query.Year) + "-" + EscapeSql(prmEmp.Query.Month.PadLeft(2, '0')) + "-01') ";

            // 一级主管人员编号
            if (!string.IsNullOrEmpty(prmEmp.Query.OneLvlSupNo))
            {
                // The same check comes before every condition: " where " if nothing has been added
                // yet, otherwise " and ".
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // Only the column is upper-cased, so OneLvlSupNo must be passed in upper case to
                // match.
                SQLWhere += " UPPER(SUPERVISOR_CODE)='" + EscapeSql(prmEmp.Query.OneLvlSupNo) + "' ";
            }

            // 查询该主管底下所有它负责的主管及人员编号
            #region 主管老板
            //查询本人以及本人主管下的所有人的数据
            if (!string.IsNullOrEmpty(prmEmp.Query.SupNo) && (!prmEmp.Query.SupNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) && !prmEmp.Query.SupNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase)))
            {
                // Escaped once and reused in every supervisor comparison below. A SupNo of ADMIN
                // or ADMINISTRATOR, in any case, skips this whole block, so those callers get no
                // supervisor filter.
                string supNo = EscapeSql(prmEmp.Query.SupNo);
                // SupSetup "1" with a Module limits the result to employees listed in CODE rows
                // for that module where this supervisor appears in SUP1 to SUP6. SupSetup "1" with
                // no Module falls through to the else branch instead.
                if (prmEmp.Query.SupSetup == "1" && !string.IsNullOrEmpty(prmEmp.Query.Module))
                {
                    //系统设置功能，主管只能看属于自己管下面的导入文件所对应的模块EmpOTApp，无法看整个部门。
                    //例如：主管A属于1， 主管B属于2，都属于HR部门，主管A只能看到模块1的EmpOTApp的数据，无法看到部门里所有人的。只有老板或主管管理员可以看HR部门的OTAPP
                    //EmpOTAPP只有主管老板可以审批OT，所以只加入了EmpOTAPP的设置
                    string module = prmEmp.Query.Module;
                    if (!string.IsNullOrEmpty(module))
                    {
                        SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                        // Builds ((EMP_NO in (select [DESC] from CODE where ... and (SUP1=... or
                        // ... SUP6=...) [and MAPCODE=...])) [or (SubQueryString)]). The outer
                        // parentheses keep the or from spreading into the conditions joined by
                        // and.
                        SQLWhere = SQLWhere + " ((EMP_NO in (select [DESC] from CODE where CATEGORY='ESO' and CATEGORY_CODE='" + EscapeSql(module) + "' and CODE='SOLUTION' and (SUP1='" + supNo + "' or SUP2='" + supNo + "' or SUP3='" + supNo + "'";
                        SQLWhere += "  or SUP4='" + supNo + "' or SUP5='" + supNo + "' or SUP6='" + supNo + "')";

                        if (!string.IsNullOrEmpty(prmEmp.Query.MapCode))
                        {
                            // MapCode narrows the CODE rows inside the subquery, not the EMPLOYEE
                            // rows.
                            SQLWhere += " and MAPCODE='" + EscapeSql(prmEmp.Query.MapCode) + "'";
                        }

                        // Closes the subquery and the EMP_NO group, leaving one parenthesis open
                        // for the optional or part.
                        SQLWhere += "))";

                        if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                        {
                            // Rows matching SubQueryString are included as an alternative to the
                            // CODE lookup.
                            SQLWhere += " or (" + prmEmp.Query.SubQueryString + ") ";
                        }
                        // Closes the outer group opened with the EMP_NO condition.
                        SQLWhere += ")";
                    }
                }
                else
                {
                    SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                    // Matches employees whose SUPERVISOR_CODE through SUPERVISOR_CODE5 equals
                    // supNo. Only SUPERVISOR_CODE is passed through UPPER.
                    SQLWhere += " ((UPPER(SUPERVISOR_CODE)='" + supNo + "' or SUPERVISOR_CODE2='" + supNo + "' or SUPERVISOR_CODE3='" + supNo + "' ";
                    SQLWhere += "or SUPERVISOR_CODE4='" + supNo + "' or SUPERVISOR_CODE5='" + supNo + "') ";

                    if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                    {
                        // Works like the or alternative in the module branch; the parenthesis
                        // closed below keeps it grouped with the supervisor checks.
                        SQLWhere += " or (" + prmEmp.Query.SubQueryString + ") ";
                    }
                    SQLWhere += ")";
                }
            }
            #endregion
            else
            {
                // Without a supervisor filter, including for ADMIN callers, SubQueryString becomes
                // a plain and condition rather than an or alternative.
                if (!string.IsNullOrEmpty(prmEmp.Query.SubQueryString))
                {
                    SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                    SQLWhere += " (" + prmEmp.Query.SubQueryString + ") ";
                }
            }

            if (prmEmp.Query.Id != 0)
            {
                // Id is bound as a parameter; 0 means no filter.
                Params.Add("ID", prmEmp.Query.Id);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " ID=" + DbConnToken.ParamSyntax + "ID ";
            }

            // 查询指定EMPLOYEE.EMP_NO
            if (!string.IsNullOrEmpty(prmEmp.Query.EmpNo))
            {
                // EmpNo takes priority, so InEmpNo is ignored when EmpNo is set.
                Params.Add("EMP_NO", prmEmp.Query.EmpNo);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " EMP_NO=" + DbConnToken.ParamSyntax + "EMP_NO ";
            }
            // 查询多个EMPLOYEE.EMP_NO --管理员内创建群组查询参加该群组人员的OT
            else if (!string.IsNullOrEmpty(prmEmp.Query.InEmpNo))
            {
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // InEmpNo is a comma list turned into a quoted in list. For example, "A1,B2"
                // becomes in ('A1','B2'). Spaces after commas stay inside the quotes, so "A1, B2"
                // looks for ' B2'.
                SQLWhere += " EMP_NO in ('" + EscapeSql(prmEmp.Query.InEmpNo).Replace(",", "','") + "') ";
            }

            // 查询员工名字
            if (!string.IsNullOrEmpty(prmEmp.Query.liEmpName))
            {
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // Gives a case-insensitive contains match: the value is upper-cased and wrapped in
                // %. For example, "lee" becomes like '%LEE%'. Because only quotes are escaped, a %
                // or _ in the input acts as a wildcard.
                SQLWhere += " UPPER(EMP_NAME) like '%" + EscapeSql(prmEmp.Query.liEmpName.ToUpper()) + "%'";
            }

            #region 设定是成本，部门还是科
            string sDepartment = string.Empty;
            // Holds the filter column for the three department branches below; it starts as
            // DEPARTMENT_CODE.
            string sFieldName = "DEPARTMENT_CODE";

            // DeptCode plus DeptCodeTo gives an inclusive range: the column must be >= DeptCode
            // and <= DeptCodeTo.
            if (!string.IsNullOrEmpty(prmEmp.Query.DeptCode) && !string.IsNullOrEmpty(prmEmp.Query.DeptCodeTo))
            {
                // 参加部门查询(From Department)
                if (sDepartment.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "COST_CENTRE_CODE";
                else if (sDepartment.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "DEPARTMENT_CODE";
                else if (sDepartment.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "SECTION_CODE";

                if (!string.IsNullOrEmpty(sFieldName))
                {
                    Params.Add(sFieldName, prmEmp.Query.DeptCode);
                    // The upper bound reuses the column name with TO appended, so its key differs
                    // from the key of the lower bound.
                    Params.Add(sFieldName + "TO", prmEmp.Query.DeptCodeTo);
                    SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                    SQLWhere = SQLWhere + " (" + sFieldName + ">=" + DbConnToken.ParamSyntax + sFieldName + " and " + sFieldName + "<=" + DbConnToken.ParamSyntax + sFieldName + "TO) ";
                }
            }
            // 单个部门查询(单个部门)
            else if (!string.IsNullOrEmpty(prmEmp.Query.DeptCode) && string.IsNullOrEmpty(prmEmp.Query.DeptCodeTo))
            {
                if (sDepartment.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "COST_CENTRE_CODE";
                else if (sDepartment.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "DEPARTMENT_CODE";
                else if (sDepartment.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "SECTION_CODE";
                if (!string.IsNullOrEmpty(sFieldName))
                {
                    // A single DeptCode with no DeptCodeTo is an exact match.
                    Params.Add(sFieldName, prmEmp.Query.DeptCode);
                    SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                    SQLWhere = SQLWhere + " " + sFieldName + "=" + DbConnToken.ParamSyntax + sFieldName + " ";
                }
            }
            // 多个部门查询(From管理员查询多个、EMPLOYEE参加部门列表)
            else if (!string.IsNullOrEmpty(prmEmp.Query.InDeptCode))
            {
                if (sDepartment.Equals("CST", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "COST_CENTRE_CODE";
                else if (sDepartment.Equals("DEP", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "DEPARTMENT_CODE";
                else if (sDepartment.Equals("SEC", StringComparison.CurrentCultureIgnoreCase))
                    sFieldName = "SECTION_CODE";

                if (!string.IsNullOrEmpty(sFieldName))
                {
                    SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                    // InDeptCode applies only when DeptCode is empty. It becomes a quoted in list
                    // the same way InEmpNo does.
                    SQLWhere = SQLWhere + " " + sFieldName + " in ('" + EscapeSql(prmEmp.Query.InDeptCode).Replace(",", "','") + "') ";
                }
            }
            #endregion

            if (!string.IsNullOrEmpty(prmEmp.Query.SectCode))
            {
                // SectCode uses its own key, SECT_CODE, and takes priority over InSecCode.
                Params.Add("SECT_CODE", prmEmp.Query.SectCode);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " SECTION_CODE=" + DbConnToken.ParamSyntax + "SECT_CODE ";
            }
            else if (!string.IsNullOrEmpty(prmEmp.Query.InSecCode))
            {
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // Expands the comma list of section codes into a quoted in list.
                SQLWhere += " SECTION_CODE in('" + EscapeSql(prmEmp.Query.InSecCode).Replace(",", "','") + "')";
            }

            // 查询员工公司
            if (!string.IsNullOrEmpty(prmEmp.Query.CompCode))
            {
                Params.Add("COMPANY_CODE", prmEmp.Query.CompCode);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " COMPANY_CODE=" + DbConnToken.ParamSyntax + "COMPANY_CODE ";
            }

            // 查询员工职业
            if (!string.IsNullOrEmpty(prmEmp.Query.OccuCode))
            {
                Params.Add("OCCUPATION_CODE", prmEmp.Query.OccuCode);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " OCCUPATION_CODE = " + DbConnToken.ParamSyntax + "OCCUPATION_CODE ";
            }
            if (!string.IsNullOrEmpty(prmEmp.Query.OccuCodes))
            {
                // Each code becomes its own bound parameter. For example, "A,B" adds
                // OCCUPATION_CODES0 and OCCUPATION_CODES1 and the clause in
                // (<p>OCCUPATION_CODES0,<p>OCCUPATION_CODES1), where <p> is ParamSyntax. A
                // trailing comma adds an empty-string code. If OccuCode is also set, the two
                // conditions are joined by and.
                string[] occuCodes = prmEmp.Query.OccuCodes.Split(',');
                string occuParams = string.Empty;
                for (int i = 0; i < occuCodes.Length; i++)
                {
                    Params.Add("OCCUPATION_CODES" + i, occuCodes[i]);
                    occuParams += (i > 0 ? "," : "") + DbConnToken.ParamSyntax + "OCCUPATION_CODES" + i;
                }
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " OCCUPATION_CODE in (" + occuParams + ") ";
            }

            // 其他查询条件(使用 Or 需注意)
            if (!string.IsNullOrEmpty(prmEmp.Query.CustomQuery))
            {
                // CustomQuery is appended after "and" with no parentheses of its own, so a
                // top-level or inside it would combine with all the earlier conditions rather than
                // just this one.
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " " + prmEmp.Query.CustomQuery;
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.FieldValue))
            {
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // Query.Field names the column and FieldValue gives the escaped literal. Nothing
                // is added when FieldValue is empty, even if Field is set.
                SQLWhere += " " + prmEmp.Query.Field + " = '" + EscapeSql(prmEmp.Query.FieldValue) + "'";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.EmpEmail))
            {
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                // The email value must equal EMAIL_AC_NO exactly.
                SQLWhere += " EMAIL_AC_NO= '" + EscapeSql(prmEmp.Query.EmpEmail) + "'";
            }

            if (!string.IsNullOrEmpty(prmEmp.Query.BranchCode))
            {
                Params.Add("BRANCH_CODE", prmEmp.Query.BranchCode);
                SQLWhere += (SQLWhere.Length > 0) ? " and " : " where ";
                SQLWhere += " BRANCH_CODE = " + DbConnToken.ParamSyntax + "BRANCH_CODE ";
            }

            #region 排序条件
            // EMPLOYEE.EMP_NO -> EMPLOYEE.EMP_NAME
            string SQLOrderBy = " order by EMP_NO asc, EMP_NAME asc";
            // Only EmpName changes the default; any other value keeps EMP_NO as the first sort
            // key.
            if (prmEmp.OrderBy != OrderBy.EmpNo)
            {
                // EMPLOYEE.EMP_NAME -> EMPLOYEE.EMP_NO
                if (prmEmp.OrderBy == OrderBy.EmpName)
                    SQLOrderBy = " order by EMP_NAME asc, EMP_NO asc";
            }
            #endregion
            #region 汇总查询条件
            string SQLGroupBy = string.Empty;
            // This group by lists only EMP_NO and EMP_NAME, so every selected column must be one
            // of these or an aggregate such as the count(EMP_NO) of Count.
            if (prmEmp.GroupBy == GroupBy.EmpNoEmpName)
            {
                SQLGroupBy = " group by EMP_NO, EMP_NAME";
            }
            #endregion
            #region 输出查询条件

            // The default * is kept for ALL and for any Field value without a branch below.
            string SQLField = "*";
            if (prmEmp.Field != Field.ALL)
            {
                if (prmEmp.Field == Field.ApprFlow)
                {
                    // Returns three supervisor codes, each with its name looked up by a correlated
                    // subquery on EMPLOYEE; TOP 1 picks one name if an EMP_NO repeats. Empty SUP4
                    // to SUP6 columns are added so the result always carries six supervisor code
                    // and name pairs.
                    SQLField = "EMP_NO,EMAIL_AC_NO,EMP_ALIAS,NEW_IC,DEPARTMENT_CODE,SUPERVISOR_CODE as SUP1,(select TOP 1 EMP_NAME from EMPLOYEE E1 where EMPLOYEE.SUPERVISOR_CODE=E1.EMP_NO ) as SUP1_NAME,";
                    SQLField += "SUPERVISOR_CODE2 as SUP2,(select TOP 1 EMP_NAME from EMPLOYEE E2 where EMPLOYEE.SUPERVISOR_CODE2=E2.EMP_NO ) as SUP2_NAME,";
                    SQLField += "SUPERVISOR_CODE3 as SUP3,(select TOP 1 EMP_NAME from EMPLOYEE E3 where EMPLOYEE.SUPERVISOR_CODE3=E3.EMP_NO ) as SUP3_NAME,'' as SUP4,'' as SUP4_NAME,'' as SUP5,'' as SUP5_NAME,'' as SUP6,'' as SUP6_NAME";
                }
                else if (prmEmp.Field == Field.Count)
                {
                    // Without grouping, this returns one row with the count of matching employees.
                    SQLField = "count(EMP_NO)";
                }
                else if (prmEmp.Field == Field.DistinctField)
                {
                    if (string.IsNullOrEmpty(prmEmp.Query.Field))
                    {
                        // ErrMsg is set, but SQLField stays *, so the query still runs and returns
                        // all columns.
                        this.ErrMsg = "Please pass the field name to the function.";
                    }
                    else
                        SQLField = "distinct " + prmEmp.Query.Field;
                }
                else if (prmEmp.Field == Field.NoAndName)
                {
                    SQLField = "EMP_NO,EMP_NAME,EMP_ALIAS";
                }
                else if (prmEmp.Field == Field.DistinctSection)
                {
                    // Returns the distinct section codes, each with its description from the CODE
                    // rows of category SEC, under the names CODE and DESC.
                    SQLField = " Distinct SECTION_CODE as CODE, (select [DESC] from CODE where CATEGORY='SEC' and CODE=EMPLOYEE.SECTION_CODE) AS [DESC] ";
                }
            }
            #endregion

            // ORDER BY is dropped for Count, DistinctField and DistinctSection when there is no
            // grouping. An aggregate without group by cannot be ordered by EMP_NO, and with
            // distinct the order columns must appear in the select list.
            if (string.IsNullOrEmpty(SQLGroupBy) && (prmEmp.Field == Field.Count || prmEmp.Field == Field.DistinctField || prmEmp.Field == Field.DistinctSection))
                SQLOrderBy = string.Empty;

            // Placeholders are numbered by argument position, so the output order is fields,
            // table, where, group by, order by, which is the order SQL requires.
            string SQLCmd = "select {3} from {4} {0} {1} {2}";
            SQLCmd = string.Format(SQLCmd, SQLWhere, SQLGroupBy, SQLOrderBy, SQLField, this.TableName);

            // A helper is obtained on each call from DbConnToken, the same token whose ParamSyntax
            // prefixed the placeholders above.
            IDbHelper dbh = Lorrerex.DbUtil.DbHelpers.DbHelperFactory.Instance(this.DbConnToken);
            System.Data.DataTable dt = dbh.OpenTable(SQLCmd, tableName, Params);
            if (dt == null)
            {
                ErrMsg = null;
            }
            return dt;
        }

        /// <summary>
        /// Copies thirteen EmpItem properties into column-value pairs for DoInsert and returns its
        /// count. ID is not supplied.
        /// </summary>
        public int Insert(EmpItem itmEmp)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("EMP_NO", itmEmp.EmpNo);
            dict.Add("EMP_NAME", itmEmp.EmpName);
            dict.Add("DOB", itmEmp.DOB);
            dict.Add("HIRED_DATE", itmEmp.HiredDate);
            dict.Add("TERMINATION_DATE", itmEmp.TerminatedDate);
            dict.Add("EMAIL_AC_NO", itmEmp.EmailAcNo);
            dict.Add("DEPARTMENT_CODE", itmEmp.DepartmentCode);
            dict.Add("COMPANY_CODE", itmEmp.CompanyCode);
            dict.Add("NEW_IC", itmEmp.NewIC);
            dict.Add("EMP_ALIAS", itmEmp.EmpAlias);
            dict.Add("BRANCH_CODE", itmEmp.BranchCode);
            dict.Add("OCCUPATION_CODE", itmEmp.OccupationCode);
            dict.Add("BATCH_NO", itmEmp.BatchNo);

            int retValue = this.DoInsert(dict);
            if (retValue <= 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }

        /// <summary>
        /// Writes the same thirteen columns, including EMP_NO, to the row whose ID equals
        /// itmEmp.Id, and returns the count from DoUpdate.
        /// </summary>
        public int Update(EmpItem itmEmp)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("EMP_NO", itmEmp.EmpNo);
            dict.Add("EMP_NAME", itmEmp.EmpName);
            dict.Add("DOB", itmEmp.DOB);
            dict.Add("HIRED_DATE", itmEmp.HiredDate);
            dict.Add("TERMINATION_DATE", itmEmp.TerminatedDate);
            dict.Add("EMAIL_AC_NO", itmEmp.EmailAcNo);
            dict.Add("DEPARTMENT_CODE", itmEmp.DepartmentCode);
            dict.Add("COMPANY_CODE", itmEmp.CompanyCode);
            dict.Add("NEW_IC", itmEmp.NewIC);
            dict.Add("EMP_ALIAS", itmEmp.EmpAlias);
            dict.Add("BRANCH_CODE", itmEmp.BranchCode);
            dict.Add("OCCUPATION_CODE", itmEmp.OccupationCode);
            dict.Add("BATCH_NO", itmEmp.BatchNo);
            Dictionary<string, object> dictCond = new Dictionary<string, object>();
            dictCond.Add("ID", itmEmp.Id);

            int retValue = this.DoUpdate(dict, dictCond);
            if (retValue <= 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }

        /// <summary>
        /// Deletes the row whose ID equals itmEmp.Id; the other fields of the item are ignored.
        /// </summary>
        public int Delete(EmpItem itmEmp)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add("ID", itmEmp.Id);

            int retValue = this.DoDelete(dict);
            if (retValue < 0)
            {
                ErrMsg = null;
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' literal; for example, it's
        /// becomes it''s. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
