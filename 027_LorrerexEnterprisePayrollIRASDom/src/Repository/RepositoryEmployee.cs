/*
 * Loads one employee master record for IR8A processing. GetAsync takes an Ir8aParameter and
 * selects EMPLOYEE rows by EMP_NO through the DbConnect supplied at construction, then checks
 * DbConnect.ErrMsg. It passes the filled DataTable to Map, which copies each row's columns into an
 * Employee, and only the first mapped row is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class RepositoryEmployee : IRepository<Employee>
    {
        private readonly DbConnect _DbConnect;
        /// <summary>
        /// Builds one Employee per DataRow. A null table yields an empty list, which GetAsync then
        /// turns into a null result.
        /// </summary>
        private List<Employee> Map(DataTable tempdb)
        {
            List<Employee> list = new List<Employee>();

            if (tempdb == null)
                return list;


            foreach (DataRow dr in tempdb.Rows)
            {
                // HRS_WORK_PERYEAR calls .Value on the nullable Dbl result, which throws
                // InvalidOperationException when no value is present, so every selected row needs
                // a value in that column.
                Employee x = new Employee()
                {
                    EMP_NO = dr.S("EMP_NO"),
                    EMP_NAME = dr.S("EMP_NAME"),
                    ADDR1 = dr.S("ADDR1"),
                    ADDR2 = dr.S("ADDR2"),
                    ADDR3 = dr.S("ADDR3"),
                    POSTAL_CODE = dr.S("POSTAL_CODE"),
                    BANK_ID = dr.S("BANK_ID"),
                    COMPANYCODE = dr.S("COMPANY_CODE"),
                    DEPENDENT_CHILD = dr.I("DEPANDENT_CHILD"),
                    DOB = dr.Dt("DOB"),
                    HIRED_DATE = dr.Dt("HIRED_DATE"),
                    EMP_PASS_AC_NO = dr.S("EMP_PASS_AC_NO"),
                    FUND_LEVY = dr.S("FUND_LEVY"),
                    HRS_WORK_PERYEAR = (dr.Dbl("HRS_WORK_PERYEAR")).Value,
                    INCOME_TAX_AC_NO = dr.S("INCOME_TAX_AC_NO"),
                    IS_CP22A_OLD = dr.S("IS_CP22A_OLD"),
                    IS_EA_OLD = dr.S("IS_EA_OLD"),
                    MARITAL_STATUS = dr.S("MARITAL_STATUS"),
                    LAST_PAYMENT_DATE = dr.Dt("LAST_PAYMENT_DATE"),
                    NATIONAL_CODE = dr.S("NATIONAL_CODE"),
                    NEW_IC = dr.S("NEW_IC"),
                    PASSPORT_NO = dr.S("PASSPORT_NO"),
                    PR_APPROVE_DATE = dr.Dt("PR_APPROVE_DATE"),
                    RACE_CODE = dr.S("RACE_CODE"),
                    SEX = dr.S("SEX"),
                    TERMINATION_DATE = dr.Dt("TERMINATION_DATE"),

                };
                list.Add(x);
            }
            return list;
        }

        public RepositoryEmployee(DbConnect DbConnect)
        {
            // A null DbConnect is rejected here, so later calls can use _DbConnect without
            // checking it.
            _DbConnect = DbConnect ?? throw new ArgumentNullException(nameof(DbConnect));
        }

        public IEnumerable<Employee> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotImplementedException();
        }
        public Employee GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable tempdb = new DataTable();
            List<Employee> Employeelist = new List<Employee>();
            // Only an Ir8aParameter is handled; any other type skips the query, and the method
            // returns null.
            if (Param is Ir8aParameter param)
            {
                string sqlstr = "";
                sqlstr = @"SELECT * FROM EMPLOYEE WHERE EMP_NO=:EMP_NO ";
                var QueryParam = new Dictionary<string, object>
                        {
                            { $"{_DbConnect.ParamSyntax}EMP_NO", param.EmpNo },

                        };
                // EMP_NO is bound under the connection's ParamSyntax prefix. A blank ErrMsg
                // afterwards means success, and a non-blank one is raised as an Exception.
                _DbConnect.FillTable(sqlstr, false, ref tempdb, QueryParam);

                if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                {
                    throw new Exception(_DbConnect.ErrMsg.Trim());
                }

                Employeelist = Map(tempdb);
            }


            // FirstOrDefault gives null when no employee matches, unlike
            // IRASApiSetupRepository.GetAsync, which returns an empty object, so callers must
            // check for null. If EMP_NO matches several rows, only the first is kept.
            return Employeelist.FirstOrDefault();
        }

        public int AddAsync(Employee entity)
        {
            throw new NotImplementedException();
        }

        public void UpdateAsync(Employee entity)
        {
            throw new NotImplementedException();
        }

        public void DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public Employee GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }
    }
}
