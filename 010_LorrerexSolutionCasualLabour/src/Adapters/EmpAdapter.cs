/*
 * Supplies the SQL pieces for reading employees: the column list, the WHERE fragments with their
 * named parameter values, and a join to the employee's employment row. Employee columns are
 * referenced through alias E and the child table through alias C, so the query and join fragments
 * must agree on those aliases. Both GetQuery entry points run the base conditions first and then
 * the shared object overload, which adds the one extra filter.
 */
#region Using Directives
using System.Collections.Generic;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.CasualLabour.Params;
#endregion

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public class EmpAdapter : Shared.Adapters.EmpAdapter
    {
        #region Constructors
        public EmpAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Overrides
        // query string
        public override string GetField(IParam iparam)
        {
            var param = (EmpParam)iparam;
            string fields;

            switch (param.Field)
            {
                case EmpParam.Fields.Basic:
                    fields = "ID,EMP_NO,EMP_NAME,EMP_ALIAS,SEX,DOB,NEW_IC,EMAIL_AC_NO,WIN_ID,HIRED_DATE,TERMINATION_DATE,COMPANY_CODE,DEPARTMENT_CODE,SECTION_CODE,DIVISION_CODE,EDUCATION_C0DE,BRANCH_CODE,COST_CENTRE_CODE,CLASSIFICATION_CODE,JOB_GRADE_CODE,CATEGORY_CODE,OCCUPATION_CODE,E_PASS \n";
                    break;

                case EmpParam.Fields.ServerDate:
                    // The server-date query depends on the connection's source: Mssql uses
                    // GETDATE(), any other source uses NOW().
                    fields = DbConnToken.DbSource.Equals((int)Lorrerex.Data.Helpers.DbSourceType.Mssql) ? "top 1 GETDATE() as SERVER_DATE \n" : "top 1 NOW() as SERVER_DATE \n";
                    break;

                case EmpParam.Fields.EmpAll_:
                case EmpParam.Fields.Custom:
                    // The caller's CustomField string is used verbatim as the column list.
                    fields = param.Column.CustomField;
                    break;

                // Basic and this default return the same column list, so both must be changed
                // together.
                default:
                    fields = "ID,EMP_NO,EMP_NAME,EMP_ALIAS,SEX,DOB,NEW_IC,EMAIL_AC_NO,WIN_ID,HIRED_DATE,TERMINATION_DATE,COMPANY_CODE,DEPARTMENT_CODE,SECTION_CODE,DIVISION_CODE,EDUCATION_C0DE,BRANCH_CODE,COST_CENTRE_CODE,CLASSIFICATION_CODE,JOB_GRADE_CODE,CATEGORY_CODE,OCCUPATION_CODE,E_PASS \n";
                    break;
            }

            return fields;
        }

        #region Query
        // condition
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EmpParam)iparam;

            // Account for base query
            base.GetQuery(iparam, ref queries, ref conditions);
            // Passes the same lists to the object overload below, so the extra filter is added
            // after the base conditions.
            GetQuery((object)param, queries, conditions);
        }

        // condition
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // Holding the param as dynamic makes the following call bind at runtime against its
            // actual type.
            dynamic param = (T)iparam;
            base.GetQuery<T>(iparam, queries, conditions);
            GetQuery(param, queries, conditions);
        }

        public void GetQuery(object param, List<string> queries, Dictionary<string, object> conditions)
        {
            // Properties are read through dynamic binding, so a param without Query.EmpNoOrIcNo
            // fails at runtime with a binder exception rather than at compile time.
            dynamic dParam = param;

            if (!string.IsNullOrEmpty(dParam.Query.EmpNoOrIcNo))
            {
                conditions.Add("EMP_NO", dParam.Query.EmpNoOrIcNo);
                // One value is tested against three identity columns; for example EmpNoOrIcNo
                // "A123" stores EMP_NO="A123" once and the clause compares EMP_NO, NEW_IC and
                // E_PASS with it.
                queries.Add("(E.EMP_NO={0}EMP_NO or E.NEW_IC={0}EMP_NO or E.E_PASS={0}EMP_NO) \n");
            }
        }
        #endregion

        #region Join Table With Child
        // Add join child table
        public override string JoinFieldWithChild(IParam iparam)
        {
            // The leading comma lets this be appended after the parent column list; the same child
            // columns are returned whatever param is passed.
            return ", C.TENURE_SERV, C.JOBLEVEL";
        }

        // The child of an employee is its employment row (EMPLOYMT), unless the param names another table
        public override void JoinTableWithChild(IParam iparam)
        {
            var param = (EmpParam)iparam;
            if (string.IsNullOrEmpty(param.Child.TableName))
                param.Child = new Lorrerex.Solution.Shared.Items.ChildItem { TableName = "EMPLOYMT", ParentField = "EMP_NO", ChildField = "EMP_NO" };
            // The default is set on the param before the base call so the base join reads it.
            base.JoinTableWithChild(iparam);
        }

        // Add join child table condition
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EmpParam)iparam;

            // Without an EmploymentParam no child condition is added, and the base method is not
            // called here.
            if (param.EmploymentParam != null)
            {
                if (!string.IsNullOrEmpty(param.EmploymentParam.Query.EmpType))
                {
                    conditions.Add("TENURE_SERV", param.EmploymentParam.Query.EmpType);
                    queries.Add("C.TENURE_SERV={0}TENURE_SERV \n");
                }
            }
        }
        #endregion

        #endregion
    }
}
