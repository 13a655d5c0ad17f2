/*
 * Builds and runs SELECT statements for one table, optionally joined to EMPLOYEE (E), CODE (C), a
 * child table (C), a route table (A), EMPLOYMT (M) or approval subqueries, and filters rows from
 * what a BaseParam carries. Every Open method takes the same path: GetFilter and GetField build
 * the select list, GetQuery plus the Join*Query hooks add WHERE items and their bound values, and
 * GetGroupBy and GetOrderBy with GetOffSet add grouping and paging. GetTableAlias and the
 * Join*Table methods then append to TableName before DbHelperFactory runs the text. Most hooks are
 * virtual and empty so that subclasses can fill them. TableName is the shared state, and each Open
 * call rewrites it in place.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Text;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    // < summary >
    //     Class BaseAdapter.
    // </ summary >
    public class BaseAdapter : Lorrerex.Shared.Adapters.BaseAdapter
    {
        /// < summary >
        ///     Initializes a new instance of the < see cref = "BaseAdapter" /> class.
        /// </ summary >
        public BaseAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// < summary >
        ///     Initializes a new instance of the < see cref = "BaseAdapter" /> class.
        /// </ summary >
        public BaseAdapter(DbPointer dbPointer, bool dynamicDb) : base(dbPointer, dynamicDb) { }

        /// < summary >
        ///     Gets or sets the name of the table.
        /// </ summary >
        /// < value > The name of the table.</ value >
        public override string TableName { get; set; }

        /// < summary >
        ///     Gets or sets the name of the route table.
        /// </ summary >
        /// < value > The name of the route table.</ value >
        public virtual string RouteTableName { get; set; }

        /// < summary >
        ///     Gets or sets the emp no field.
        /// </ summary >
        /// < value > The emp no field.</ value >
        public virtual string EmpNoField
        {
            // The getter always yields "EMP_NO" and the setter discards its value, so only an
            // override changes the column of T that every employee join and JoinQueryByEmp match
            // against E.EMP_NO.
            get { return "EMP_NO"; }
            set { }
        }

        /// < summary >
        ///     Runs the operation.
        /// </ summary >
        public int RunOperation(string sql, Dictionary<string, object> values)
        {
            // Runs sql as a non-query through the helper for the current DbConnToken, with values
            // bound as named parameters, and returns the helper's count unchanged; no query
            // building from this class is involved.
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            int output = dbHelper.ExecuteNonQuery(sql, values);

            return output;
        }

        /// < summary >
        ///     Gets the filter.
        /// </ summary >
        public virtual string GetFilter(IParam iparam)
        {
            // The cast requires iparam to be a BaseParam; any other IParam throws
            // InvalidCastException, and the same holds for every method here that casts.
            BaseParam param = (BaseParam)iparam;
            string output = string.Empty;

            // Only an Advantage source gets the row-limit text built from Top and StartAt here,
            // and Open places it straight after "select". For Mssql the limit is appended after
            // the order by through GetOffSet instead, so each source gets paging in one place and
            // any other source gets none.
            if (DbConnToken.DbSource == (int)DbSourceType.Advantage)
                output = DbConnToken.GetSqlFetchRow(param.Filter.Top, param.Filter.StartAt);

            return output;
        }

        /// < summary >
        ///     Gets the field.
        /// </ summary >
        public virtual string GetField(IParam iparam)
        {
            // The default select list is every column. The join variants pass it through
            // PrepareJoin, which turns "*" into "T.*", so columns of joined tables appear only
            // when their own Join*Field hook adds them.
            string output = "*";

            return output;
        }

        /// < summary >
        ///     Gets the query.
        /// </ summary >
        public virtual void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Gets the query.
        /// </ summary >
        public virtual void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Gets the group by.
        /// </ summary >
        public virtual string GetGroupBy(IParam iparam)
        {
            // Base hook with no grouping; Open adds " group by " only when an override returns
            // non-blank text.
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Gets the order by.
        /// </ summary >
        public virtual string GetOrderBy(IParam iparam)
        {
            // Base hook with no ordering. Open calls GetOffSet only once an order by exists, so an
            // empty result here also turns off Mssql paging in Open.
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Gets the offset.
        /// </ summary >
        public virtual string GetOffSet(IParam iparam, string orderBy)
        {
            // Takes order-by text that already carries its " order by " prefix and appends the
            // fetch-row text from Top and StartAt, on Mssql only.
            BaseParam param = (BaseParam)iparam;
            string offSet = string.Empty;

            if (DbConnToken.DbSource == (int)DbSourceType.Mssql)
                offSet = DbConnToken.GetSqlFetchRow(param.Filter.Top, param.Filter.StartAt);

            // Example: orderBy " order by T.ID" with a non-empty fetch text F gives " order by
            // T.ID F". With an empty fetch text, or on any other source, orderBy comes back as it
            // was passed.
            if (!string.IsNullOrEmpty(offSet))
                orderBy = string.Format("{0} {1}", orderBy, offSet);

            return orderBy;
        }

        /// < summary >
        ///     Gets the table alias.
        /// </ summary >
        public virtual void GetTableAlias()
        {
            // Appends the alias T with a space on each side, so the Join*Table methods can append
            // their "inner join ..." text directly and refer to T. The change to TableName stays
            // on the instance, and each further call appends another alias.
            TableName = TableName + " T ";
        }

        /// < summary >
        ///     Joins the name of the field with employee.
        /// </ summary >
        /// < returns > System.String.</ returns >
        public virtual string JoinFieldWithEmp(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // English uses the plain column. Otherwise EMP_NAME_ plus DbConnToken.Language is
            // chosen when it is neither null nor blank after rtrim, and EMP_NAME is used in its
            // place. The result is still aliased EMP_NAME, so readers see one column name either
            // way.
            string sqlEmpName = DbConnToken.IsEnglish ? $"E.EMP_NAME" : $"case when rtrim(E.EMP_NAME_{DbConnToken.Language}) = '' or E.EMP_NAME_{DbConnToken.Language} is null then E.EMP_NAME else E.EMP_NAME_{DbConnToken.Language} end AS EMP_NAME";
            // The alias column follows the same language fallback rule, and its result is aliased
            // EMP_ALIAS.
            string sqlEmpAlias = DbConnToken.IsEnglish ? $"E.EMP_ALIAS" : $"case when rtrim(E.EMP_ALIAS_{DbConnToken.Language}) = '' or E.EMP_ALIAS_{DbConnToken.Language} is null then E.EMP_ALIAS else E.EMP_ALIAS_{DbConnToken.Language} end AS EMP_ALIAS";

            // The leading comma lets this text follow the T field list directly. Every column
            // carries the E alias, so it only works once JoinTableWithEmp, JoinTableByEmp,
            // JoinTableByRole, JoinTableBySup or JoinTableBySupGroup has joined EMPLOYEE as E.
            return $", {sqlEmpName}, {sqlEmpAlias}, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE, E.DIVISION_CODE, E.COMPANY_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.OCCUPATION_CODE, E.LOCATION_CODE, E.BRANCH_CODE, E.HIRED_DATE, E.TERMINATION_DATE, E.TEL_NO, E.EMAIL_AC_NO, E.PAY_GROUP, E.CLASSIFICATION_CODE ";
        }

        /// < summary >
        ///     Joins the query with employee.
        /// </ summary >
        public virtual void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // Adds employee WHERE items to queries and their values to conditions. A bound item
            // puts {0} before a name, and the value is stored under that name without the marker.
            // Dictionary.Add throws if GetQuery already used the same key, such as COMPANY_CODE.
            BaseParam param = (BaseParam)iparam;

            // Every Emp criterion is skipped when Emp is null. The SubQuery check at the end still
            // runs and needs param.Base to be set.
            if (param.Emp != null)
            {
                if (!string.IsNullOrEmpty(param.Emp.LikeEmpName))
                {
                    // The value is bound as LIKE_EMPNAME and wrapped in % on the database side, so
                    // it is matched anywhere in the upper-cased EMP_NAME.
                    conditions.Add("LIKE_EMPNAME", param.Emp.LikeEmpName);
                    queries.Add("UPPER(E.[EMP_NAME]) LIKE '%' + {0}LIKE_EMPNAME + '%' \n");
                }

                // Dates are written into the text as yyyy-MM-dd literals, not bound. Rows with a
                // null TERMINATION_DATE pass, and so do rows with a date on or after the given
                // one.
                if (param.Emp.TerminationDate.HasValue)
                {
                    queries.Add(string.Format(@"(TERMINATION_DATE is null or TERMINATION_DATE >= '{0:yyyy-MM-dd}') " + "\n", param.Emp.TerminationDate));
                }

                if (param.Emp.HiredDate.HasValue)
                {
                    // Keeps employees whose HIRED_DATE is on or before the given date, written as
                    // a yyyy-MM-dd literal.
                    queries.Add(string.Format(@"E.HIRED_DATE <= '{0:yyyy-MM-dd}' " + "\n", param.Emp.HiredDate));
                }

                if (param.Emp.GreaterConfirmDueDate.HasValue)
                {
                    // Keeps employees whose CONFIRM_DUE_DATE is on or after the given date.
                    queries.Add(string.Format(@"E.CONFIRM_DUE_DATE >= '{0:yyyy-MM-dd}' " + "\n", param.Emp.GreaterConfirmDueDate));
                }

                // Both ends of the tuple must be set, and a tuple with one end missing adds
                // nothing. SQL between includes both ends.
                if (param.Emp.ConfirmDueDateBetween != null && param.Emp.ConfirmDueDateBetween.Item1 != null && param.Emp.ConfirmDueDateBetween.Item2 != null)
                {
                    queries.Add(string.Format(@"(CONFIRM_DUE_DATE between '{0:yyyy-MM-dd}' and '{1:yyyy-MM-dd}') " + "\n", param.Emp.ConfirmDueDateBetween.Item1, param.Emp.ConfirmDueDateBetween.Item2));
                }

                // A single company becomes an equality item, and it can be added together with the
                // InCompany list below.
                if (!string.IsNullOrEmpty(param.Emp.Company))
                {
                    conditions.Add("COMPANY_CODE", param.Emp.Company);
                    queries.Add("E.COMPANY_CODE={0}COMPANY_CODE \n");
                }

                // Builds one parameter per element, numbered from 0. Example: InCompany ["A ",
                // "B"] adds COMPANY_CODE_0 = "A" and COMPANY_CODE_1 = "B", each trimmed, plus the
                // item "E.COMPANY_CODE in ({0}COMPANY_CODE_0, {0}COMPANY_CODE_1)". A null or empty
                // list adds nothing.
                if (param.Emp.InCompany != null && param.Emp.InCompany.Count > 0)
                {
                    string stringInCondition = "";
                    for (int i = 0; i < param.Emp.InCompany.Count; i++)
                    {
                        // The first element starts the list without a comma, and each later
                        // element is added after ", ".
                        if (stringInCondition == "")
                            stringInCondition = "{0}COMPANY_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                        else
                            stringInCondition += ", {0}COMPANY_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                        conditions.Add("COMPANY_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Emp.InCompany[i].Trim());
                    }

                    queries.Add("E.COMPANY_CODE in (" + stringInCondition + ") \n");
                }

                // A single department follows the same equality pattern as company, bound as
                // DEPARTMENT_CODE.
                if (!string.IsNullOrEmpty(param.Emp.Department))
                {
                    conditions.Add("DEPARTMENT_CODE", param.Emp.Department);
                    queries.Add("E.DEPARTMENT_CODE={0}DEPARTMENT_CODE \n");
                }

                // Uses the same numbered IN-list building as InCompany, with DEPARTMENT_CODE_0,
                // DEPARTMENT_CODE_1 and so on as keys, each value trimmed.
                if (param.Emp.InDepartment != null && param.Emp.InDepartment.Count > 0)
                {
                    string stringInCondition = "";
                    for (int i = 0; i < param.Emp.InDepartment.Count; i++)
                    {
                        if (stringInCondition == "")
                            stringInCondition = "{0}DEPARTMENT_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                        else
                            stringInCondition += ", {0}DEPARTMENT_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                        conditions.Add("DEPARTMENT_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Emp.InDepartment[i].Trim());
                    }

                    queries.Add("E.DEPARTMENT_CODE in (" + stringInCondition + ") \n");
                }

                // A single section becomes an equality item bound as SECTION_CODE.
                if (!string.IsNullOrEmpty(param.Emp.Section))
                {
                    conditions.Add("SECTION_CODE", param.Emp.Section);
                    queries.Add("E.SECTION_CODE={0}SECTION_CODE \n");
                }

                // Builds the same numbered IN list for sections, with SECTION_CODE_n keys.
                if (param.Emp.InSection != null && param.Emp.InSection.Count > 0)
                {
                    string stringInCondition = "";
                    for (int i = 0; i < param.Emp.InSection.Count; i++)
                    {
                        if (stringInCondition == "")
                            stringInCondition = "{0}SECTION_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                        else
                            stringInCondition += ", {0}SECTION_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                        conditions.Add("SECTION_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Emp.InSection[i].Trim());
                    }

                    queries.Add("E.SECTION_CODE in (" + stringInCondition + ") \n");
                }

                // A single category becomes an equality item bound as CATEGORY_CODE.
                if (!string.IsNullOrEmpty(param.Emp.Category))
                {
                    conditions.Add("CATEGORY_CODE", param.Emp.Category);
                    queries.Add("E.CATEGORY_CODE={0}CATEGORY_CODE \n");
                }

                // Builds the same numbered IN list for categories, with CATEGORY_CODE_n keys.
                if (param.Emp.InCategory != null && param.Emp.InCategory.Count > 0)
                {
                    string stringInCondition = "";
                    for (int i = 0; i < param.Emp.InCategory.Count; i++)
                    {
                        if (stringInCondition == "")
                            stringInCondition = "{0}CATEGORY_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                        else
                            stringInCondition += ", {0}CATEGORY_CODE_" + i.ToString(CultureInfo.InvariantCulture);

                        conditions.Add("CATEGORY_CODE_" + i.ToString(CultureInfo.InvariantCulture), param.Emp.InCategory[i].Trim());
                    }

                    queries.Add("E.CATEGORY_CODE in (" + stringInCondition + ") \n");
                }

                // Each grouping names an E column and a list of values. Non-empty values are
                // quoted inline, with single quotes doubled by EscapeSql, and are not bound.
                // Example: Field "GRADE" with Values ["X", "", "Y"] gives "E.GRADE in ('X', 'Y')".
                // A grouping whose values are null or all empty adds nothing, and the Field text
                // is used as it stands.
                if (param.Emp.MapFieldGrouping != null)
                {
                    for (int i = 0; i < param.Emp.MapFieldGrouping.Count; i++)
                    {
                        if (param.Emp.MapFieldGrouping[i].Values != null)
                        {
                            string stringInCondition = "";
                            for (int j = 0; j < param.Emp.MapFieldGrouping[i].Values.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(param.Emp.MapFieldGrouping[i].Values[j]))
                                {
                                    // A comma goes only between kept values, so skipped empty
                                    // values leave no gaps in the list.
                                    if (stringInCondition != "") stringInCondition += ", ";
                                    stringInCondition += '\'' + EscapeSql(param.Emp.MapFieldGrouping[i].Values[j]) + '\'';
                                }
                            }

                            if (!string.IsNullOrEmpty(stringInCondition))
                                queries.Add("E." + param.Emp.MapFieldGrouping[i].Field + " in (" + stringInCondition + ") \n");
                        }
                    }
                }
            }

            // A SQL fragment supplied by the caller is added whole, trimmed and in parentheses,
            // whether or not Emp is set.
            if (!string.IsNullOrEmpty(param.Base.SubQuery))
            {
                queries.Add("(" + param.Base.SubQuery.Trim() + ") \n");
            }
        }

        /// < summary >
        ///     Joins the group by with employee.
        /// </ summary >
        public virtual string JoinGroupByWithEmp(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the order by with employee.
        /// </ summary >
        public virtual string JoinOrderByWithEmp(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the table with employee.
        /// </ summary >
        public virtual void JoinTableWithEmp(IParam iparam)
        {
            // Appends the EMPLOYEE join with alias E on T.<EmpNoField>. Inner and Right map to
            // those joins, and every other JoinType, Default included, gives a left join, which
            // keeps rows of T that have no employee. GetTableAlias must run first so that T exists
            // and a space comes before the join.
            BaseParam param = (BaseParam)iparam;

            if (param.JoinType == BaseParam.JoinTypes.Inner)
                TableName = TableName + string.Format(
                      "inner join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
            else if (param.JoinType == BaseParam.JoinTypes.Right)
                TableName = TableName + string.Format(
                      "right join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
            else
                TableName = TableName + string.Format(
                      "left join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
        }

        /// < summary >
        ///     Joins the table with employement.
        /// </ summary >
        public virtual void JoinTableWithEmployment(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;
            // Without Employment criteria no EMPLOYMT join is added at all.
            if (param.Employment == null) return;

            // For Inner the word already includes "join", and the Right and default words get
            // "join" in the else branch below. All three produce "<type> join EMPLOYMT M" on
            // T.<EmpNoField> = M.EMP_NO.
            string joinType = param.JoinType == BaseParam.JoinTypes.Inner ? "inner join" : param.JoinType == BaseParam.JoinTypes.Right ? "right" : "left";
            if (param.JoinType == BaseParam.JoinTypes.Inner)
            {
                TableName = TableName + string.Format("{0} EMPLOYMT M on T.{1} = M.EMP_NO", joinType, EmpNoField);

                // When employee criteria are present, the ON clause also ties M to E. That needs E
                // joined earlier, as JoinTableByRole does in OpenByRole.
                if (param.Emp != null)
                    TableName = TableName + " and E.EMP_NO = M.EMP_NO";
            }
            else
            {
                TableName = TableName + string.Format("{0} join EMPLOYMT M on T.{1} = M.EMP_NO", joinType, EmpNoField);

                if (param.Emp != null)
                    TableName = TableName + " and E.EMP_NO = M.EMP_NO";
            }
        }

        /// < summary >
        /// Joins the name of the field with code.
        /// </ summary >
        public virtual string JoinFieldWithCode()
        {
            // The leading comma lets this follow T's fields directly. DESC is bracketed because it
            // is a SQL keyword.
            return ", C.CODE, C.[DESC] ";
        }

        /// < summary >
        ///     Joins the query with code.
        /// </ summary >
        public virtual void JoinQueryWithCode(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // Requires param.Code to be non-null. Only the CODE category is filtered, bound as
            // C_CATEGORY.
            BaseParam param = (BaseParam)iparam;

            if (!string.IsNullOrEmpty(param.Code.Category))
            {
                conditions.Add("C_CATEGORY", param.Code.Category);
                queries.Add("C.CATEGORY={0}C_CATEGORY \n");
            }
        }

        /// < summary >
        ///     Joins the group by with code.
        /// </ summary >
        public virtual string JoinGroupByWithCode()
        {
            // Adds the same code columns that JoinFieldWithCode puts in the select list, as SQL
            // requires for selected columns when grouping.
            return ", C.CODE, C.[DESC] ";
        }

        /// < summary >
        ///     Joins the order by with code.
        /// </ summary >
        public virtual string JoinOrderByWithCode()
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the table with code.
        /// </ summary >
        public virtual void JoinTableWithCode(IParam iparam)
        {
            // Joins CODE as C on T.<Column.JoinField> = C.CODE. It uses the same mapping as the
            // employee join (Inner, Right, anything else left), and Column must be set.
            BaseParam param = (BaseParam)iparam;

            string joinType = (param.JoinType == BaseParam.JoinTypes.Inner ? "inner" : param.JoinType == BaseParam.JoinTypes.Right ? "right" : "left");
            TableName = TableName + string.Format("{0} join CODE C ON T.{1} = C.CODE", joinType, param.Column.JoinField);
        }

        /// < summary >
        /// Joins the name of the field with child.
        /// </ summary >
        public virtual string JoinFieldWithChild(IParam iparam)
        {
            // Base hook: the child join adds no columns unless a subclass overrides this.
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the query with child.
        /// </ summary >
        public virtual void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Joins the group by with child.
        /// </ summary >
        public virtual string JoinGroupByWithChild(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the order by with child.
        /// </ summary >
        public virtual string JoinOrderByWithChild(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the table with child.
        /// </ summary >
        public virtual void JoinTableWithChild(IParam iparam)
        {
            // Default and Inner both give an inner join here, while the employee and code joins
            // turn Default into a left join. Other JoinType names are used as written, so Right
            // yields "Right join". The child table is aliased C, the same alias JoinTableWithCode
            // uses, and is joined on T.<ParentField> = C.<ChildField>.
            BaseParam param = (BaseParam)iparam;
            string joinType = (param.JoinType == BaseParam.JoinTypes.Inner || param.JoinType == BaseParam.JoinTypes.Default ? "inner join" : param.JoinType.ToString() + " join");
            TableName = TableName + string.Format(joinType + " {0} C ON T.{1} = C.{2}", param.Child.TableName, param.Child.ParentField, param.Child.ChildField);
        }

        /// < summary >
        /// Joins the name of the field with child2.
        /// </ summary >
        public virtual string JoinFieldWithChild2(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the query with child2.
        /// </ summary >
        public virtual void JoinQueryWithChild2(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Joins the group by with child2.
        /// </ summary >
        public virtual string JoinGroupByWithChild2(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the order by with child2.
        /// </ summary >
        public virtual string JoinOrderByWithChild2(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the table with child2.
        /// </ summary >
        public virtual void JoinTableWithChild2(IParam iparam)
        {
        }

        /// < summary >
        /// Joins the name of the field with route.
        /// </ summary >
        public virtual string JoinFieldWithRoute(IParam iparam)
        {
            // Route columns from alias A, with a leading comma so the text can follow the T
            // fields.
            string output = ", A.EMP_NO, A.STATUS, A.LEVEL, A.STANDIN_LEVEL ";

            return output;
        }

        /// < summary >
        ///     Joins the query with route.
        /// </ summary >
        public virtual void JoinQueryWithRoute(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // Requires param.Route. Each set value becomes a bound equality on A with an
            // A_-prefixed key, which keeps these keys apart from the employee keys in the same
            // dictionary.
            BaseParam param = (BaseParam)iparam;

            if (!string.IsNullOrEmpty(param.Route.EmpNo))
            {
                conditions.Add("A_EMP_NO", param.Route.EmpNo);
                queries.Add("A.EMP_NO={0}A_EMP_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Route.Status))
            {
                conditions.Add("A_STATUS", param.Route.Status);
                queries.Add("A.STATUS={0}A_STATUS \n");
            }

            // Level is nullable and is only compared when it has a value; the boxed nullable is
            // stored as the value.
            if (param.Route.Level.HasValue)
            {
                conditions.Add("A_LEVEL", param.Route.Level);
                queries.Add("A.LEVEL={0}A_LEVEL \n");
            }

            if (param.Route.StandInLevel.HasValue)
            {
                conditions.Add("A_STANDIN_LEVEL", param.Route.StandInLevel);
                queries.Add("A.STANDIN_LEVEL={0}A_STANDIN_LEVEL \n");
            }

            if (!string.IsNullOrEmpty(param.Route.Module))
            {
                conditions.Add("A_MODULE", param.Route.Module);
                queries.Add("A.MODULE={0}A_MODULE \n");
            }

            if (!string.IsNullOrEmpty(param.Route.FlowType))
            {
                conditions.Add("A_FLOW", param.Route.FlowType);
                queries.Add("A.FLOW={0}A_FLOW \n");
            }

            // Supervisor inbox: keeps pending records whose route row sits at the next stage.
            // Example: T.STAGE 2 matches A.LEVEL 3, provided A.STANDIN_LEVEL is null and both
            // STATUS columns equal the literal 'P'.
            if (param.Route.IsSupInbox)
            {
                string strCond = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL is null and A.STATUS='P' and T.STATUS='P')";
                queries.Add(string.Format("({0}) \n", strCond));
            }

            if (param.Route.IsStandInSupInbox)
            {
                string strCond = "(A.STANDIN_LEVEL=T.STAGE+1 and A.STANDIN_LEVEL is not null and A.STATUS='P' and T.STATUS='P')";
                queries.Add(string.Format("({0}) \n", strCond));
            }
        }

        /// < summary >
        ///     Joins the group by with route.
        /// </ summary >
        public virtual string JoinGroupByWithRoute(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the order by with route.
        /// </ summary >
        public virtual string JoinOrderByWithRoute(IParam iparam)
        {
            string output = string.Empty;

            return output;
        }

        /// < summary >
        ///     Joins the table with route.
        /// </ summary >
        public virtual void JoinTableWithRoute(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // A left join keeps rows of T that have no route row. The FLOW test sits in the ON
            // clause rather than in WHERE, so it narrows the joined rows without dropping rows of
            // T. The flow value is inlined with its quotes doubled, and Route.TableName is used as
            // written.
            TableName = TableName + string.Format("left join {0} A ON T.ID=A.LINK_ID and A.FLOW='{1}' \n", param.Route.TableName, EscapeSql(param.Route.FlowType));
        }

        /// < summary >
        ///     Joins the query by emp.
        /// </ summary >
        public virtual void JoinQueryByEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            BaseParam param = (BaseParam)iparam;

            // Always adds the item, even when Base.EmpNo is null, binding it as BASE_EMP_NO
            // against T's EmpNoField column.
            conditions.Add("BASE_EMP_NO", param.Base.EmpNo);
            queries.Add("T." + EmpNoField + " = {0}BASE_EMP_NO \n");
        }

        /// < summary >
        ///     Joins the query bysup.
        /// </ summary >
        public virtual void JoinQueryBySup(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Joins the query by entry.
        /// </ summary >
        public virtual void JoinQueryByEntry(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
        }

        /// < summary >
        ///     Joins the table by emp.
        /// </ summary >
        public virtual void JoinTableByEmp(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // Always an inner join, whatever JoinType is, so only rows of T with a matching
            // employee remain.
            TableName = TableName + string.Format(
                "inner join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
        }

        /// < summary >
        ///     Joins the table bysup.
        /// </ summary >
        public virtual void JoinTableBySup(IParam iparam)
        {
            StringBuilder query = new StringBuilder();
            BaseParam param = (BaseParam)iparam;

            query.Append("inner join");
            query.Append("(");
            query.Append("select distinct EMP_NO from CFG_APPROVAL");
            query.Append(" ");
            query.Append("where EMP_NO is not null");

            // With GlobalFlow "1", neither module nor flow narrows the subquery, and OpenBySup
            // then narrows the rows in memory through GetFilter(param, dt). With DefaultFlow "1"
            // only the module applies; otherwise both module and flow apply.
            if (param.Base.GlobalFlow == "1")
            {
            }
            else if (param.Base.DefaultFlow == "1")
            {
                if (!string.IsNullOrEmpty(param.Base.Module)) query.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
            }
            else
            {
                if (!string.IsNullOrEmpty(param.Base.Module)) query.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
                if (!string.IsNullOrEmpty(param.Base.FlowType)) query.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
            }

            // Code is a comma-separated list, so "A,B" becomes CODE in ('A','B'). Escaping runs
            // before the comma split, so quotes inside a code are doubled while commas still
            // separate codes. When EmpNo is also set, rows where the user is SUP_NO match as well.
            if (!string.IsNullOrEmpty(param.Base.Code))
            {
                query.Append(" and (");
                query.Append("CODE in ('" + EscapeSql(param.Base.Code).Replace(",", "','") + "')");
                if (!string.IsNullOrEmpty(param.Base.EmpNo)) query.Append(" or SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
                query.Append(")");
            }
            else
            {
                if (!string.IsNullOrEmpty(param.Base.EmpNo)) query.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
            }

            switch (param.Base.StandIn)
            {
                case "1":
                    query.Append(" and STANDIN_LEVEL is not null");
                    break;
                case "2":
                    break;
                default:
                    query.Append(" and STANDIN_LEVEL is null");
                    break;
            }

            // Worked example with Module M, FlowType F, EmpNo 9, no Code and StandIn null: "inner
            // join(select distinct EMP_NO from CFG_APPROVAL where EMP_NO is not null and MODULE =
            // 'M' and FLOW = 'F' and SUP_NO = '9' and STANDIN_LEVEL is null) as A on T.EMP_NO =
            // A.EMP_NO inner join EMPLOYEE  E on T.EMP_NO = E.EMP_NO".
            query.Append(") as A");
            query.Append(" on T." + EmpNoField + " = A.EMP_NO");
            query.Append(" inner join EMPLOYEE  E on T." + EmpNoField + " = E.EMP_NO");

            TableName = TableName + query;
        }

        /// < summary >
        ///     Joins the table bysup group.
        /// </ summary >
        public virtual void JoinTableBySupGroup(IParam iparam)
        {
            // E is joined first here because the group subquery is matched against an employee
            // column rather than T. A lists distinct CODE values from CFG_APPROVAL_GRP, and
            // E.<Column.CustomQuery> must equal A.CODE.
            StringBuilder query = new StringBuilder();
            BaseParam param = (BaseParam)iparam;

            query.Append("inner join EMPLOYEE E on T." + EmpNoField + " = E.EMP_NO");
            query.Append(" inner join");
            query.Append("(");
            query.Append("select distinct CODE from CFG_APPROVAL_GRP");
            query.Append(" ");
            query.Append("where CODE is not null");

            // Unlike JoinTableBySup, GlobalFlow and DefaultFlow are not read and no Code list
            // applies. Each value that is set narrows the subquery.
            if (!string.IsNullOrEmpty(param.Base.Module)) query.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
            if (!string.IsNullOrEmpty(param.Base.FlowType)) query.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
            if (!string.IsNullOrEmpty(param.Base.EmpNo)) query.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");

            switch (param.Base.StandIn)
            {
                case "1":
                    query.Append(" and STANDIN_LEVEL is not null");
                    break;
                case "2":
                    break;
                default:
                    query.Append(" and STANDIN_LEVEL is null");
                    break;
            }

            query.Append(") as A");
            query.Append(" on E." + param.Column.CustomQuery + " = A.CODE");

            TableName = TableName + query;
        }

        /// < summary >
        ///     Joins the table by entry.
        /// </ summary >
        public virtual void JoinTableByEntry(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // Appends the same inner employee join as JoinTableByEmp; the two differ only when a
            // subclass overrides one of them.
            TableName = TableName + string.Format(
                "inner join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
        }

        /// < summary >
        ///     Joins the table by hr.
        /// </ summary >
        public virtual void JoinTableByHr(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // Appends the same inner employee join as JoinTableByEmp, whatever JoinType is.
            TableName = TableName + string.Format(
                "inner join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
        }

        /// < summary >
        ///     Joins the table by role.
        /// </ summary >
        public virtual void JoinTableByRole(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;

            // Uses the same JoinType mapping as JoinTableWithEmp. OpenByRole follows it with
            // JoinTableWithEmployment, whose ON clause can then refer to E.
            if (param.JoinType == BaseParam.JoinTypes.Inner)
                TableName = TableName + string.Format(
                      "inner join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
            else if (param.JoinType == BaseParam.JoinTypes.Right)
                TableName = TableName + string.Format(
                      "right join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
            else
                TableName = TableName + string.Format(
                      "left join EMPLOYEE E ON T.{0} = E.EMP_NO", EmpNoField);
        }

        /// < summary >
        ///     Opens the specified table.
        /// </ summary >
        public override DataTable Open(string tableName)
        {
            // Reads every row of the named table with no bound values. TableName and the hooks
            // play no part in this overload.
            var cmd = $"select * from {tableName} ";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, null, null);

            return output;
        }

        /// < summary >
        ///     Opens the specified select cmd.
        /// </ summary >
        public override DataTable Open(IParam param, string tableName = null)
        {
            // GetFilter comes first because its text sits between "select" and the column list.
            string filter = GetFilter(param);
            string field = GetField(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // The hook fills both collections by reference. With the base no-op, queries stays
            // empty and conditions binds nothing.
            GetQuery(param, ref queries, ref conditions);

            // JoinQuery turns the collected items into the condition text that follows the table
            // in the statement.
            string query = JoinQuery(queries);

            string grouyBy = GetGroupBy(param);
            // The check runs on trimmed text, so a hook result of only whitespace adds no clause.
            if (!string.IsNullOrEmpty(grouyBy.Trim())) grouyBy = string.Format(" group by {0}", grouyBy);

            string orderBy = GetOrderBy(param);
            if (!string.IsNullOrEmpty(orderBy.Trim())) orderBy = string.Format(" order by {0}", orderBy);

            // Paging is applied only when there is an order by, so on Mssql a query with no
            // ordering is not limited.
            if (!string.IsNullOrEmpty(orderBy.Trim())) orderBy = GetOffSet(param, orderBy);

            // The final shape is select <filter> <field> from <TableName> <query> <group by>
            // <order by>, and empty parts leave only extra spaces.
            var cmd = $"select {filter} {field} from {TableName} {query} {grouyBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            return output;
        }

        /// < summary >
        ///     Opens the specified select cmd.
        /// </ summary >
        public override DataTable Open<T>(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            string field = GetField(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // The generic hook receives the collections without ref. Its additions still reach
            // them because lists and dictionaries are reference types, but reassigning them inside
            // the hook would not.
            GetQuery<T>(param, queries, conditions);

            string query = JoinQuery(queries);

            string grouyBy = GetGroupBy(param);
            if (!string.IsNullOrEmpty(grouyBy.Trim())) grouyBy = string.Format(" group by {0}", grouyBy);

            string orderBy = GetOrderBy(param);
            if (!string.IsNullOrEmpty(orderBy.Trim())) orderBy = string.Format(" order by {0}", orderBy);
            // Unlike Open, the offset call here runs even with no order by, so on Mssql the fetch
            // text is then appended on its own.
            orderBy = GetOffSet(param, orderBy);

            var cmd = $"select {filter} {field} from {TableName} {query} {grouyBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens with emp.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithEmp(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // PrepareJoin turns the T field list, such as the default "*", into "T.*", and the E
            // columns follow, giving "T.*, E.EMP_NAME, E.EMP_ALIAS, ...".
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            // Prefixing runs before the employee items are added, so only the GetQuery items get T
            // and the E items keep their own alias.
            PrepareJoin(ref queries);

            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            // Group and order text from the base hook also get the T prefix before the employee
            // hook's text is added.
            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            // The alias must be appended before the join, because the join text refers to T.
            GetTableAlias();
            JoinTableWithEmp(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens with emp.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithEmp<T>(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // Follows the same flow as OpenWithEmp, except that the generic GetQuery<T> hook
            // supplies the base items.
            GetQuery<T>(param, queries, conditions);
            PrepareJoin(ref queries);

            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithEmp(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the withcode.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithCode(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // The field list is T's columns followed by ", C.CODE, C.[DESC] " from the code join.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithCode();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            // The code category item is added after T prefixing, so it keeps its C alias.
            JoinQueryWithCode(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithCode();
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithCode();
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);

            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            // Appends the code join after the alias; with the default JoinType it is a left join,
            // so rows of T without a code are kept.
            JoinTableWithCode(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the withcode.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithCode<T>(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            string field = PrepareJoin(GetField(param)) + JoinFieldWithCode();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // Follows the same flow as OpenWithCode, using the generic GetQuery<T> hook.
            GetQuery<T>(param, queries, conditions);
            PrepareJoin(ref queries);

            JoinQueryWithCode(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithCode();
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithCode();
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);

            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithCode(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with code and emp.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithCodeAndEmp(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Columns come from T, then E, then C, matching the two joins added below.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param) + JoinFieldWithCode();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithEmp(param, ref queries, ref conditions);
            JoinQueryWithCode(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param) + JoinGroupByWithCode();
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param) + JoinOrderByWithCode();
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithEmp(param);
            // A space separates the employee join from the code join. Without it the text would
            // run together as "...= E.EMP_NOleft join CODE C ...".
            TableName = TableName + " ";
            JoinTableWithCode(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with child.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithChild(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // The field list is T's columns plus whatever an override of JoinFieldWithChild adds,
            // which is nothing in this class.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithChild(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            // Appends the child join, which is inner for Default and Inner, so rows of T without a
            // child row are dropped.
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            return output;
        }

        /// < summary >
        ///     Opens the with child.
        /// </ summary >
        /// < param name = "param" ></ param >
        /// < returns > DataTable.</ returns >
        public DataTable OpenWithChild<T>(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // Follows the same flow as OpenWithChild, using the generic GetQuery<T> hook.
            GetQuery<T>(param, queries, conditions);
            PrepareJoin(ref queries);

            JoinQueryWithChild(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            return output;
        }

        /// < summary >
        ///     Opens the with child and emp.
        /// </ summary >
        public DataTable OpenWithChildAndEmp(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Columns come from T, the child and then E, while the joins below add the child table
            // first and then EMPLOYEE.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithChild(param, ref queries, ref conditions);
            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithChild(param);
            // A space keeps the child join text apart from the employee join text that follows.
            TableName = TableName + " ";
            JoinTableWithEmp(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with route.
        /// </ summary >
        public DataTable OpenWithRoute(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Adds the route columns from A after T's columns.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithRoute(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            // Route items are added after T prefixing, so their A alias stays as written.
            JoinQueryWithRoute(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithRoute(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithRoute(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            // Appends the left join to the route table; its text ends in a newline rather than a
            // space.
            JoinTableWithRoute(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with route and emp.
        /// </ summary >
        public DataTable OpenWithRouteAndEmp(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Columns come from T, the route table and then E, in the same order as the joins
            // appended below.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithRoute(param) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithRoute(param, ref queries, ref conditions);
            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithRoute(param) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithRoute(param) + JoinOrderByWithEmp(param);

            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);

            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithRoute(param);
            // A space separates the route join from the employee join.
            TableName = TableName + " ";
            JoinTableWithEmp(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with route and child.
        /// </ summary >
        public DataTable OpenWithRouteAndChild(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Route and child columns follow T's columns. Route uses alias A and the child uses
            // alias C, so the two joins do not clash.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithRoute(param) + JoinFieldWithChild(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithRoute(param, ref queries, ref conditions);
            JoinQueryWithChild(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithRoute(param) + JoinGroupByWithChild(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithRoute(param) + JoinOrderByWithChild(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithRoute(param);
            // A space separates the route join from the child join.
            TableName = TableName + " ";
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the with child and child2.
        /// </ summary >
        public DataTable OpenWithChildAndChild2(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // JoinTableWithChild2 and the Child2 hooks are empty in this class, so this builds the
            // same statement as OpenWithChild until a subclass overrides them.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param) + JoinFieldWithChild2(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithChild(param, ref queries, ref conditions);
            JoinQueryWithChild2(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param) + JoinGroupByWithChild2(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param) + JoinOrderByWithChild2(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableWithChild(param);
            TableName = TableName + " ";
            JoinTableWithChild2(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the byrole.
        /// </ summary >
        public DataTable OpenByRole(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Reads with the employee columns, like OpenWithEmp, but the joins come from
            // JoinTableByRole and JoinTableWithEmployment.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            // JoinTableByRole joins E first, which JoinTableWithEmployment needs when it ties M to
            // E.
            JoinTableByRole(param);
            TableName = TableName + " ";
            JoinTableWithEmployment(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the byrole with child.
        /// </ summary >
        public DataTable OpenByRoleWithChild(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryWithEmp(param, ref queries, ref conditions);
            JoinQueryWithChild(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableByRole(param);
            TableName = TableName + " ";
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the bysup.
        /// </ summary >
        public DataTable OpenBySup(IParam param, string tableName = null)
        {
            // JoinQueryBySup is empty here. The supervisor restriction comes from the derived
            // table that JoinTableBySup joins.
            string filter = GetFilter(param);
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryBySup(param, ref queries, ref conditions);
            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            // JoinTableBySup joins both the approval subquery A and EMPLOYEE E, so no separate
            // employee join is needed.
            JoinTableBySup(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            // The rows read from the database then pass through GetFilter(param, dt), which
            // narrows them only when GlobalFlow or DefaultFlow is "1".
            output = GetFilter(param, output);
            return output;
        }

        /// < summary >
        ///     Opens the bysup with child.
        /// </ summary >
        public DataTable OpenBySupWithChild(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // The child join is appended after the supervisor joins, and the in-memory approval
            // filter runs last.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryBySup(param, ref queries, ref conditions);
            JoinQueryWithChild(param, ref queries, ref conditions);
            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableBySup(param);

            // A space separates the supervisor joins from the child join.
            TableName = TableName + " ";
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            output = GetFilter(param, output);
            return output;
        }

        /// < summary >
        ///     Opens the bysup group.
        /// </ summary >
        public DataTable OpenBySupGroup(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Same build as OpenBySup but with the group-based join, and no in-memory approval
            // filter follows.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryBySup(param, ref queries, ref conditions);
            JoinQueryWithEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableBySupGroup(param);
            // The trailing space added here comes after the join text and has no effect on the
            // clauses that follow.
            TableName = TableName + " ";

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);

            return output;
        }

        /// < summary >
        ///     Opens the byemp.
        /// </ summary >
        public DataTable OpenByEmp(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // JoinQueryByEmp restricts T to Base.EmpNo, and the inner employee join from
            // JoinTableByEmp supplies E's columns.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryByEmp(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableByEmp(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Opens the byemp with child.
        /// </ summary >
        public DataTable OpenByEmpWithChild(IParam param, string tableName = null)
        {
            string filter = GetFilter(param);
            // Adds the Base.EmpNo restriction and then the child criteria. The inner employee join
            // comes before the child join in TableName.
            string field = PrepareJoin(GetField(param)) + JoinFieldWithChild(param) + JoinFieldWithEmp(param);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            GetQuery(param, ref queries, ref conditions);
            PrepareJoin(ref queries);

            JoinQueryByEmp(param, ref queries, ref conditions);
            JoinQueryWithChild(param, ref queries, ref conditions);

            string query = JoinQuery(queries);

            string groupBy = PrepareJoin(GetGroupBy(param)) + JoinGroupByWithChild(param) + JoinGroupByWithEmp(param);
            if (!string.IsNullOrEmpty(groupBy)) groupBy = string.Format(" group by {0}", groupBy);

            string orderBy = PrepareJoin(GetOrderBy(param)) + JoinOrderByWithChild(param) + JoinOrderByWithEmp(param);
            if (!string.IsNullOrEmpty(orderBy)) orderBy = string.Format(" order by {0}", orderBy);
            orderBy = GetOffSet(param, orderBy);

            GetTableAlias();
            JoinTableByEmp(param);
            // A space separates the employee join from the child join.
            TableName = TableName + " ";
            JoinTableWithChild(param);

            var cmd = $"select {filter} {field} from {TableName} {query} {groupBy} {orderBy}";
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var output = dbHelper.OpenTable(cmd, tableName, conditions);
            return output;
        }

        /// < summary >
        ///     Prepares the join.
        /// </ summary >
        /// < param name = "text" ></ param >
        /// < param name = "alias" ></ param >
        /// < returns > System.String.</ returns >
        public virtual string PrepareJoin(string text, string alias = "")
        {
            // Splits the list at every comma, prefixes each plain column with the alias (T by
            // default), and joins the parts back with "," and no space. Null or empty text returns
            // an empty string.
            if (string.IsNullOrEmpty(text)) return string.Empty;

            if (string.IsNullOrEmpty(alias)) alias = "T";
            string[] queries = text.Split(',');

            for (int i = 0; i < queries.Length; i++)
            {
                bool isTable = true;

                string orginField = queries[i].Trim();
                string text2 = orginField.ToUpper();
                // text3 is the bare column: upper-cased, with UCASE(, LTRIM(, RTRIM(, LCASE(,
                // UPPER(, LOWER(, DISTINCT and every ")" removed. Example: "upper(name)" gives
                // "NAME", and the replace below turns the item into "upper(T.NAME)".
                string text3 = queries[i].Trim().ToUpper().Trim()
                    .Replace("UCASE(", "")
                    .Replace("LTRIM(", "")
                    .Replace("RTRIM(", "")
                    .Replace("LCASE(", "")
                    .Replace("UPPER(", "")
                    .Replace("LOWER(", "")
                    .Replace("DISTINCT", "")
                    .Replace(")", "").Trim();

                // These items are left as they are: subqueries, anything already holding "E." or
                // "T.", and items starting with COUNT, SUM, WEEK, MONTH, YEAR or QUARTER. The
                // Contains checks are substring tests on the upper-cased text.
                if (text2.Contains("SELECT ") && text2.Contains(" FROM ")) isTable = false;
                if (text2.Contains("E.")) isTable = false;
                if (text2.Contains("T.")) isTable = false;
                if (text2.StartsWith("COUNT")) isTable = false;
                if (text2.StartsWith("SUM")) isTable = false;
                if (text2.StartsWith("WEEK")) isTable = false;
                if (text2.StartsWith("MONTH")) isTable = false;
                if (text2.StartsWith("YEAR")) isTable = false;
                if (text2.StartsWith("QUARTER")) isTable = false;

                // For a CASE WHEN ... AS item, the word after THEN and the word after ELSE are
                // taken as the columns. Every space-separated word except the last one, which is
                // the alias, gets the prefix when it contains either column.
                if (isTable && text2.Contains("CASE WHEN ") && text2.Contains(" AS "))
                {
                    int indexThen = 0;
                    int indexElse = 0;
                    string fThen = string.Empty;
                    string fElse = string.Empty;

                    string[] parts = orginField.Split(' ');
                    for (int j = 0; j < parts.Length; j++)
                    {
                        if (parts[j].ToUpper() == "THEN") indexThen = j + 1;
                        else if (parts[j].ToUpper() == "ELSE") indexElse = j + 1;
                    }
                    // Example: "CASE WHEN X = '' THEN Y ELSE X END AS Z" gives fThen "Y" and fElse
                    // "X" and becomes "CASE WHEN T.X = '' THEN T.Y ELSE T.X END AS Z". With no
                    // THEN or ELSE word the index stays 0, and the first word is used.
                    fThen = parts[indexThen];
                    fElse = parts[indexElse];

                    for (int j = 0; j < parts.Length - 1; j++)
                    {
                        // When one name contains the other, a word holding both gets only the
                        // longer name prefixed, so that word is not prefixed twice.
                        if (parts[j].Contains(fElse) && parts[j].Contains(fThen))
                        {
                            if (fElse.Contains(fThen))
                                parts[j] = parts[j].Replace(fElse, alias + "." + fElse);
                            else if (fThen.Contains(fElse))
                                parts[j] = parts[j].Replace(fThen, alias + "." + fThen);
                        }
                        else if (parts[j].Contains(fElse)) parts[j] = parts[j].Replace(fElse, alias + "." + fElse);
                        else if (parts[j].Contains(fThen)) parts[j] = parts[j].Replace(fThen, alias + "." + fThen);
                    }
                    queries[i] = string.Join(" ", parts);
                }
                else if (isTable && text2.Contains(" AS "))
                {
                    // For a plain "col AS alias" item, the part before AS gets the prefix on its
                    // bare column. Both parts come from the upper-cased text, so "name as n"
                    // becomes "T.NAME AS N".
                    int indexAs = text2.IndexOf(" AS ");

                    string part1 = text2.Substring(0, indexAs);
                    string part2 = text2.Substring(indexAs);

                    text3 = part1.Replace("UCASE(", "")
                                 .Replace("LTRIM(", "")
                                 .Replace("RTRIM(", "")
                                 .Replace("LCASE(", "")
                                 .Replace("UPPER(", "")
                                 .Replace("LOWER(", "")
                                 .Replace("DISTINCT", "")
                                 .Replace(")", "").Trim();
                    queries[i] = part1.Replace(text3, alias + "." + text3) + part2;
                }
                else
                {
                    // text3 is upper-cased, so the field is found whatever its case (an "ID desc" order too).
                    queries[i] = isTable ? System.Text.RegularExpressions.Regex.Replace(orginField, System.Text.RegularExpressions.Regex.Escape(text3), alias + "." + text3, System.Text.RegularExpressions.RegexOptions.IgnoreCase) : orginField;
                }
            }

            // Example: "*" becomes "T.*", and "ID, NAME" becomes "T.ID,T.NAME".
            string output = string.Join(",", queries);
            return output;
        }

        /// < summary >
        ///     Prepares the join.
        /// </ summary >
        /// < param name = "items" ></ param >
        /// < param name = "alias" ></ param >
        public virtual void PrepareJoin(ref List<string> items, string alias = "")
        {
            // Prefixes WHERE items with the alias (T by default). An item with brackets has any
            // existing "alias." removed and gets the alias before each "[", so
            // "[STATUS]={0}STATUS" becomes "T.[STATUS]={0}STATUS". Items starting with "(" are
            // kept as they are, and others are trimmed and prefixed, so "CODE={0}CODE" becomes
            // "T.CODE={0}CODE".
            if (string.IsNullOrEmpty(alias)) alias = "T";
            for (int i = 0; i < items.Count; i++)
            {
                // The first item containing ".[" ends the method, leaving that item and every
                // later one as they are.
                if (items[i].Contains(".[")) return;
                else if (items[i].Contains("[") && items[i].Contains("]"))
                {
                    items[i] = items[i].Trim().Replace(alias + ".", "").Replace("[", alias + ".[");
                }
                else if (!items[i].Trim().StartsWith("("))
                    items[i] = alias + "." + items[i].Trim();
            }
        }

        /// <summary>
        /// Binds each value as paramText plus its index from 0 and adds one "prefix (list)" item.
        /// Example: prefix "T.CODE in", paramText "P_" and values ["A", "B"] give P_0 = "A", P_1 =
        /// "B" and "T.CODE in ({0}P_0,{0}P_1) \n". An empty list adds no item, empty strings inside
        /// a list are still bound, and keys already in conditions make Add throw.
        /// </summary>
        public void ConCatStringListCondition(string subSqlPreFix, string paramText, List<string> values, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            int i = 0;
            string condList = "";
            foreach (string value in values)
            {
                if (string.IsNullOrEmpty(value) && values.Count < 1)
                {
                    break;
                }

                conditions.Add(paramText + i.ToString(), value);
                if (!string.IsNullOrEmpty(condList)) condList += ",";
                condList += "{0}" + paramText + i.ToString();
                i++;
            }
            if (i > 0) queries.Add(subSqlPreFix + " (" + condList + ") \n");
        }

        /// <summary>
        /// Adds oValue only when it carries a value, dispatching on its runtime type; a null value
        /// adds nothing.
        /// </summary>
        public void SetNotNullDBParamDictionary(ref Dictionary<string, object> dicParam, string sColName, object oValue)
        {
            if (oValue == null) return;
            SetNotNullDBParamDictionary(ref dicParam, sColName, oValue, oValue.GetType(), false);
        }

        /// <summary>
        /// The type is matched by its full name. A string is trimmed, and an empty one is skipped
        /// unless bWithNull is true. A DateTime on DateTime.MinValue's day is always skipped. For
        /// Boolean, numeric and other types a null value is skipped and anything else is added as
        /// it is. A duplicate key makes Add throw.
        /// </summary>
        public void SetNotNullDBParamDictionary(ref Dictionary<string, object> dicParam, string sColName, object oValue, Type tType, bool bWithNull)
        {
            if (!bWithNull && oValue == null) return;

            if (tType.ToString() == "System.String")
            {
                if (!bWithNull && string.IsNullOrEmpty(oValue.ToString())) return;
                dicParam.Add(sColName, oValue.ToString().Trim());
            }
            else if (tType.ToString() == "System.DateTime")
            {
                if (oValue == null || Convert.ToDateTime(oValue).Date == DateTime.MinValue.Date)
                {
                    return;
                }
                else dicParam.Add(sColName, Convert.ToDateTime(oValue));
            }
            else if (tType.ToString() == "System.Boolean")
            {
                if (oValue == null) return;
                dicParam.Add(sColName, oValue);
            }
            else if (tType.ToString() == "System.Integer" || tType.ToString() == "System.Decimal" || tType.ToString() == "System.Double")
            {
                if (oValue == null) return;
                dicParam.Add(sColName, oValue);
            }
            else
            {
                if (oValue == null) return;
                dicParam.Add(sColName, oValue);
            }
        }

        public void SetDBParamDictionary(ref Dictionary<string, object> dicParam, string sColName, object oValue)
        {
            // Unlike the NotNull variants, a null value is stored as DBNull.Value, so the column
            // is written as a database null.
            if (oValue == null) dicParam.Add(sColName, DBNull.Value);
            else SetDBParamDictionary(ref dicParam, sColName, oValue, oValue.GetType());
        }

        public void SetDBParamDictionary(ref Dictionary<string, object> dicParam, string sColName, object oValue, Type tType)
        {
            // Passes bWithNull as true, so an empty string is stored as "" rather than skipped.
            SetDBParamDictionary(ref dicParam, sColName, oValue, tType, true);
        }

        /// <summary>
        /// Uses the same type dispatch as SetNotNullDBParamDictionary, but where that method skips,
        /// this one stores DBNull.Value. A DateTime on DateTime.MinValue's day becomes
        /// DBNull.Value, and so does a null value of a non-string type.
        /// </summary>
        public void SetDBParamDictionary(ref Dictionary<string, object> dicParam, string sColName, object oValue, Type tType, bool bWithNull)
        {
            if (!bWithNull && oValue == null) return;

            if (tType.ToString() == "System.String")
            {
                if (!bWithNull && string.IsNullOrEmpty(oValue.ToString())) return;
                dicParam.Add(sColName, oValue.ToString().Trim());
            }
            else if (tType.ToString() == "System.DateTime")
            {
                if (oValue == null || Convert.ToDateTime(oValue).Date == DateTime.MinValue.Date)
                {
                    dicParam.Add(sColName, DBNull.Value);
                }
                else dicParam.Add(sColName, Convert.ToDateTime(oValue));
            }
            else if (tType.ToString() == "System.Boolean")
            {
                if (oValue == null) dicParam.Add(sColName, DBNull.Value); else dicParam.Add(sColName, oValue);
            }
            else if (tType.ToString() == "System.Integer" || tType.ToString() == "System.Decimal" || tType.ToString() == "System.Double")
            {
                if (oValue == null) dicParam.Add(sColName, DBNull.Value); else dicParam.Add(sColName, oValue);
            }
            else
            {
                if (oValue == null) dicParam.Add(sColName, DBNull.Value); else dicParam.Add(sColName, oValue);
            }
        }

        /// < summary >
        ///     Gets the filter.
        /// </ summary >
        protected DataTable GetFilter(IParam iparam, DataTable dt)
        {
            // Post-filters rows already read for a supervisor view. When GlobalFlow or DefaultFlow
            // is "1", it keeps only rows whose EMP_NO the user Base.EmpNo approves according to
            // CFG_APPROVAL; otherwise dt is returned unchanged.
            BaseParam param = (BaseParam)iparam;

            if (param.Base.GlobalFlow == "1" || param.Base.DefaultFlow == "1")
            {
                string query = "select * from CFG_APPROVAL where ";
                // GlobalFlow also reads the System module rows, so that the fallback rule below
                // can use them.
                if (param.Base.GlobalFlow == "1")
                    query += "MODULE in ('" + EscapeSql(param.Base.Module) + "','System')";
                else
                    query += "MODULE = '" + EscapeSql(param.Base.Module) + "'";
                // Rows are ordered by EMP_NO because the loop groups them by noticing when EMP_NO
                // changes.
                query += "order by EMP_NO";

                var dbHelper = DbHelperFactory.Instance(DbConnToken);
                var output = dbHelper.OpenTable(query, null, null);

                List<string> emps = new List<string>();
                string curentEmpNo = string.Empty;
                string empNo = string.Empty;
                string supNo = string.Empty;
                string module = string.Empty;
                string flow = string.Empty;

                // The flags describe the current employee's rows: whether module rows,
                // module-and-flow rows or System rows exist, and whether the user is SUP_NO on
                // each kind.
                bool isApproval = false;

                bool hasModule = false;
                bool hasModuleFlow = false;
                bool hasSystem = false;
                bool hasModuleSup = false;
                bool hasModuleFlowSup = false;

                if (output.Rows.Count > 0) curentEmpNo = output.Rows[0]["EMP_NO"].ToString().Trim();
                foreach (DataRow r in output.Rows)
                {
                    empNo = r["EMP_NO"].ToString().Trim();
                    supNo = r["SUP_NO"].ToString().Trim();
                    module = r["MODULE"].ToString().Trim();
                    flow = r["FLOW"].ToString().Trim();

                    // On a new EMP_NO the previous employee is settled and the flags reset. If
                    // flow-specific rows exist, the user must be supervisor on one of them; if not
                    // but module rows exist, on a module row; otherwise on a System row.
                    // hasModuleFlow is only set together with hasModule, so the first test comes
                    // down to hasModuleFlow alone.
                    if (empNo != curentEmpNo)
                    {
                        isApproval = (hasModuleFlow & hasModule) ? hasModuleFlowSup : hasModule ? hasModuleSup : hasSystem;
                        if (isApproval) emps.Add(curentEmpNo);

                        curentEmpNo = empNo;
                        hasModule = false;
                        hasModuleFlow = false;
                        hasSystem = false;
                        hasModuleSup = false;
                        hasModuleFlowSup = false;
                    }

                    // Example with Module M, FlowType F and EmpNo 9: an employee with rows (M, no
                    // flow, sup 9) and (M, F, sup 7) sets hasModuleFlow, so that employee is
                    // dropped even though 9 supervises the module row.
                    if (module == "System" && flow == "system")
                    {
                        if (supNo == param.Base.EmpNo)
                            hasSystem = true;
                    }
                    else if (module == param.Base.Module && string.IsNullOrEmpty(flow))
                    {
                        hasModule = true;
                        if (supNo == param.Base.EmpNo)
                            hasModuleSup = true;
                    }
                    else if (module == param.Base.Module && flow == param.Base.FlowType)
                    {
                        hasModule = true;
                        hasModuleFlow = true;
                        if (supNo == param.Base.EmpNo)
                            hasModuleFlowSup = true;
                    }
                }

                // Settles the last employee after the loop. With no rows every flag is false and
                // nothing is added.
                isApproval = (hasModuleFlow & hasModule) ? hasModuleFlowSup : hasModule ? hasModuleSup : hasSystem;
                if (isApproval) emps.Add(empNo);

                // Keeps the rows of dt whose trimmed EMP_NO is in the list, compared as strings.
                var modules = dt.AsEnumerable().Where(s => emps.Contains(s["EMP_NO"].ToString().Trim()));
                int count = modules.AsDataView().Count;
                // CopyToDataTable throws on an empty sequence, so an empty result is returned as
                // dt.Clone(), a table with the same columns and no rows.
                DataTable d = modules.AsDataView().Count > 0 ? modules.CopyToDataTable() : dt.Clone();

                return d;
            }
            else
            {
                return dt;
            }
        }

        /// < summary >
        ///     Gets the no lock table hint.
        /// </ summary >
        public string GetNoLockFunction()
        {
            // Returns the table hint text for Mssql and an empty string for other sources, so
            // callers can append it after a table name without checking the source.
            string output = string.Empty;

            if (DbConnToken.DbSource == (int)DbSourceType.Mssql)
                output = "  WITH (NOLOCK)  ";

            return output;
        }

        /// < summary >
        ///     Escapes single quotes in a value placed inside a SQL literal.
        /// </ summary >
        protected static string EscapeSql(string value)
        {
            // Doubles each single quote for use inside a quoted SQL literal, so "a'b" becomes
            // "a''b"; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
