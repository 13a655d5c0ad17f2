/*
 * Builds the SQL for reading employees from EMPLOYEE and runs several direct lookups against it.
 * GetField, GetQuery and GetOrderBy turn an EmployeeParam into column, filter and ordering text,
 * with GetQuery adding its filters after those of the inherited EmpAdapter. JoinTableWithRoute and
 * JoinTableWithChild append join text to TableName itself, so the table expression grows on this
 * instance and later queries read it back, GetDate and GetEmpField included. Get, GetDepartment,
 * GetDate and GetEmpField build their own statements and run them through DbHelperFactory with a
 * dictionary of named parameter values.
 */
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// Employee Adapter
    /// </summary>
    public sealed class EmployeeAdapter : EmpAdapter
    {
        /// <summary>
        /// Settable because the join methods below replace it with the table name plus join text.
        /// </summary>
        public override string TableName { get; set; } = "EMPLOYEE";

        #region Constructors
        public EmployeeAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Methods

        public override string GetField(IParam iparam)
        {
            EmployeeParam p = (EmployeeParam)iparam;
            string sql = "*";

            switch (p.Field)
            {
                case EmployeeParam.Fields.All:
                    sql = "ID,EMP_NO,EMP_NAME,EMAIL_AC_NO,DOB,JOB_GRADE_CODE,CATEGORY_CODE,HIRED_DATE,TERMINATION_DATE,BENEFIT_SCHEME,COMPANY_CODE,DEPARTMENT_CODE,COST_CENTRE_CODE,SECTION_CODE \n";
                    break;
                case EmployeeParam.Fields.EmpNoName:
                    sql = "EMP_NO,EMP_NAME \n";
                    break;
                case EmployeeParam.Fields.BenefitScheme:
                    sql = "BENEFIT_SCHEME \n";
                    break;
                case EmployeeParam.Fields.CostCentreCode:
                    sql = "COST_CENTRE_CODE \n";
                    break;
                case EmployeeParam.Fields.DepartmentCode:
                    sql = "DEPARTMENT_CODE \n";
                    break;
                case EmployeeParam.Fields.SectionCode:
                    sql = "SECTION_CODE \n";
                    break;
                case EmployeeParam.Fields.EmpNoNameIc:
                    sql = "EMP_NO,EMP_NAME,NEW_IC \n";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Calls the base first so its filters come before these; the name after each {0} must
        /// match the key added to conditions.
        /// </summary>
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            base.GetQuery<T>(iparam, queries, conditions);

            EmployeeParam p = (EmployeeParam)iparam;

            //Hired date
            if (p.Query.LessEqualHiredDate.HasValue)
            {
                conditions.Add("HIRED_DATE", p.Query.LessEqualHiredDate);
                queries.Add("HIRED_DATE<={0}HIRED_DATE \n");
            }

            // Keeps employees with no last payment date as well as those paid on or after the
            // given date.
            if (p.Query.LastPaymentDate.HasValue)
            {
                conditions.Add("LAST_PAYMENT_DATE", p.Query.LastPaymentDate);
                queries.Add("([LAST_PAYMENT_DATE] is null or [LAST_PAYMENT_DATE]>={0}LAST_PAYMENT_DATE) \n");
            }

            if (!string.IsNullOrEmpty(p.Query.NotEmpNo))
            {
                conditions.Add("NOT_EMP_NO", p.Query.NotEmpNo);
                queries.Add("EMP_NO<>{0}NOT_EMP_NO \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            EmployeeParam p = (EmployeeParam)iparam;
            string sql = string.Empty;

            switch (p.OrderBy)
            {
                case EmployeeParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
                case EmployeeParam.OrderBys.Name:
                    sql = "EMP_NAME \n";
                    break;
                case EmployeeParam.OrderBys.EmpNo:
                    sql = "EMP_NO \n";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Returns empty text, so the route join adds no columns to the selected list.
        /// </summary>
        public override string JoinFieldWithRoute(IParam iparam)
        {
            return "";
        }

        /// <summary>
        /// Adds a join that limits employees to those listed in CFG_APPROVAL under the supervisor
        /// SupNo, for the Claim module and the flow chosen below.
        /// </summary>
        public override void JoinTableWithRoute(IParam iparam)
        {
            EmployeeParam p = (EmployeeParam)iparam;

            // SupNo is embedded as text with each single quote doubled; a null SupNo becomes an
            // empty string.
            TableName = TableName + @"inner join (select distinct EMP_NO from CFG_APPROVAL where EMP_NO is not null and MODULE='Claim' and FLOW='{0}' and SUP_NO='" + (p.Query.SupNo ?? string.Empty).Replace("'", "''") + "' ) A on T.EMP_NO=A.EMP_NO";
            // Fills the FLOW placeholder: travelrequest when IsTravelRequest is true, otherwise
            // claim.
            TableName = string.Format(TableName, p.Query.IsTravelRequest ? "travelrequest" : "claim");
        }

        public override void JoinTableWithChild(IParam iparam)
        {
            EmployeeParam p = (EmployeeParam)iparam;
            Shared.Params.BaseParam.JoinTypes jt = p.JoinType;
            // On Mssql the join target is a subquery grouping EMPLOYMT by EMP_NO, TENURE_SERV and
            // JOBLEVEL with the latest LASTUPDATEDATE of each group; on other sources the table is
            // joined as it is.
            string employmt = DbConnToken.DbSource.Equals(Core.Enums.DbSources.Mssql) ? "(select max(LASTUPDATEDATE) as LASTUPDATEDATE,EMP_NO,TENURE_SERV,JOBLEVEL from EMPLOYMT group by EMP_NO,TENURE_SERV,JOBLEVEL)" : "EMPLOYMT";

            // The join type enum is written by its name before join, and the employment rows get
            // alias C.
            TableName = TableName + string.Format("{0} join {1} C ON T.EMP_NO = C.EMP_NO \n", jt, employmt);
        }

        /// <summary>
        /// Returns one table named EmployeeData holding the employee's codes with their
        /// descriptions; an empty or null empNo adds no filter, so every employee is returned.
        /// </summary>
        public DataTable Get(string empNo)
        {
            // Company names come from Companies on Mssql and from CODE rows of category COM
            // elsewhere; every other description comes from CODE filtered by its category, and the
            // left joins keep an employee whose code has no matching row, giving a null
            // description.
            string sql = "select E.ID,E.EMP_NO,E.EMP_NAME,E.EMP_ALIAS,E.SEX,E.NEW_IC,E.EMAIL_AC_NO,E.BENEFIT_SCHEME,E.DOB,E.HIRED_DATE,E.TERMINATION_DATE," +
                         (DbConnToken.DbSource.Equals(Core.Enums.DbSources.Mssql) ? "E.COMPANY_CODE,COM.[CompanyName] as COMPANY_DESC," : "E.COMPANY_CODE,COM.[DESC] as COMPANY_DESC,") +
                         "E.DEPARTMENT_CODE,DEP.[DESC] as DEPARTMENT_DESC,E.SECTION_CODE,SEC.[DESC] as SECTION_DESC,E.DIVISION_CODE,DIV.[DESC] as DIVISION_DESC,E.BRANCH_CODE,BRH.[DESC] as BRANCH_DESC,E.COST_CENTRE_CODE,CST.[DESC] as COST_CENTRE_DESC,E.CLASSIFICATION_CODE,CLS.[DESC] as CLASSIFICATION_DESC,E.JOB_GRADE_CODE,JOB.[DESC] as JOB_GRADE_DESC,E.CATEGORY_CODE,CAT.[DESC] as CATEGORY_DESC,E.OCCUPATION_CODE,OCU.[DESC] as OCCUPATION_DESC,E.LOCATION_CODE,LOC.[DESC] as LOCATION_DESC" +
                         " from EMPLOYEE E " +
                         (DbConnToken.DbSource.Equals(Core.Enums.DbSources.Mssql) ? "left join Companies as COM on (E.COMPANY_CODE=COM.CompanyCode) " : "left join CODE as COM on (E.COMPANY_CODE=COM.CODE and COM.CATEGORY='COM') ") +
                         "left join CODE as DEP on (E.DEPARTMENT_CODE=DEP.CODE and DEP.CATEGORY='DEP') " +
                         "left join CODE as SEC on (E.SECTION_CODE=SEC.CODE and SEC.CATEGORY='SEC') " +
                         "left join CODE as DIV on (E.DIVISION_CODE=DIV.CODE and DIV.CATEGORY='DIV') " +
                         "left join CODE as BRH on (E.BRANCH_CODE=BRH.CODE and BRH.CATEGORY='BRH') " +
                         "left join CODE as CST on (E.COST_CENTRE_CODE=CST.CODE and CST.CATEGORY='CST') " +
                         "left join CODE as CLS on (E.CLASSIFICATION_CODE=CLS.CODE and CLS.CATEGORY='CLS') " +
                         "left join CODE as JOB on (E.JOB_GRADE_CODE=JOB.CODE and JOB.CATEGORY='JOB') " +
                         "left join CODE as CAT on (E.CATEGORY_CODE=CAT.CODE and CAT.CATEGORY='CAT') " +
                         "left join CODE as OCU on (E.OCCUPATION_CODE=OCU.CODE and OCU.CATEGORY='OCU') " +
                         "left join CODE as LOC on (E.LOCATION_CODE=LOC.CODE and LOC.CATEGORY='LOC') ";

            var conditions = new Dictionary<string, object>();
            var queries = new List<string>();

            //Emp No
            if (!string.IsNullOrEmpty(empNo))
            {
                conditions.Add("EMP_NO", empNo);
                queries.Add("E.EMP_NO={0}EMP_NO \n");
            }

            // The filter text from JoinQuery goes after the joins.
            sql = string.Format(sql + " {0}", JoinQuery(queries));

            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, "EmployeeData", conditions);
        }

        /// <summary>
        /// Lists, as table DepartmentData, the distinct departments of employees whose EMP_NO
        /// appears in CFG_APPROVAL under supNo, sorted by description; the parameter prefix comes
        /// from DbConnToken.ParamSyntax.
        /// </summary>
        public DataTable GetDepartment(string supNo)
        {
            string sql = "select distinct E.DEPARTMENT_CODE as CODE,C.[DESC] AS [DESC] from EMPLOYEE E left join CODE C on (E.DEPARTMENT_CODE=C.CODE and C.CATEGORY='DEP') where EMP_NO in (select distinct EMP_NO from CFG_APPROVAL where SUP_NO = " + DbConnToken.ParamSyntax + "SUP_NO) order by [DESC]";

            var conditions = new Dictionary<string, object>{{ "SUP_NO", supNo }};

            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, "DepartmentData", conditions);
        }

        /// <summary>
        /// Reads one column of one employee and converts it with ToDateTime; fieldName is placed in
        /// the SQL as column text, not as a parameter, so it must name a column of the current
        /// TableName, which any earlier join call has extended.
        /// </summary>
        public System.DateTime GetDate(string empNo, string fieldName)
        {
            var conditions = new Dictionary<string, object> {{"EMP_NO", empNo}};
            var queries = new List<string> { "EMP_NO={0}EMP_NO \n" };
            string sql = "select " + fieldName + " from " + TableName + " " + JoinQuery(queries);

            return DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, conditions).ToDateTime();
        }

        /// <summary>
        /// Same lookup as GetDate, but the scalar is returned as text through ToTrim.
        /// </summary>
        public string GetEmpField(string empNo, string fieldName)
        {
            var conditions = new Dictionary<string, object> { { "EMP_NO", empNo } };
            var queries = new List<string> { "EMP_NO={0}EMP_NO \n" };
            string sql = "select " + fieldName + " from " + TableName + " " + JoinQuery(queries);

            return DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, conditions).ToTrim();
        }

        #endregion
    }
}
