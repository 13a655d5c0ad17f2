/*
 * Finds an employee's career record that was in effect on a given date, reading EMP_PROS through
 * DbConnect. GetAsync runs a TOP 1 query ordered newest first and maps the rows with Map. Every
 * other repository operation throws NotSupportedException.
 */
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class CareerRepository : IRepository<EMP_PROS>
    {
        readonly DbConnect _DbConnect;

        /// <summary>
        /// The ID column fills both CAREERID and ID, and EMP_CODE becomes EMP_NO. Integer columns
        /// default to 0 when null.
        /// </summary>
        private List<EMP_PROS> Map(DataTable tempdb)
        {
            var values = new List<EMP_PROS>();
            if (tempdb == null) return values;
            foreach (DataRow row in tempdb.Rows)
            {
                var item = new EMP_PROS();
                item.CAREERID = DataRowSafe.I(row, "ID") ?? 0;
                item.OCCUPATION = DataRowSafe.S(row, "OCCUPATION");
                item.PROGRESSION_DATE = DataRowSafe.Dt(row, "PROGRESSION_DATE");
                item.PAY_EFFECTIVE_DATE = DataRowSafe.Dt(row, "PAY_EFFECTIVE_DATE");
                item.CODE = DataRowSafe.S(row, "CODE");
                item.CATEGORY = DataRowSafe.S(row, "CATEGORY");
                item.ID = DataRowSafe.I(row, "ID")?? 0;
                item.DEPARTMENT = DataRowSafe.S(row, "DEPARTMENT");
                item.EMP_NO = DataRowSafe.S(row, "EMP_CODE");
                item.SECTION = DataRowSafe.S(row, "SECTION");
                item.NEW_SALARY = DataRowSafe.Dbl(row, "NEW_SALARY");
                item.OLD_SALARY = DataRowSafe.Dbl(row, "OLD_SALARY");
                item.INCREMENT_AMT = DataRowSafe.Dbl(row, "INCREMENT_AMT");   
                values.Add(item);
            }
            return values;
        }

        public IEnumerable<EMP_PROS> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns null when Param is not an Ir8aParameter or when no row qualifies.
        /// </summary>
        public EMP_PROS GetAsync<TModel>(TModel Param) where TModel : class
        {
            var dt = new DataTable();
            var empro = new List<EMP_PROS>();
            if (Param is Ir8aParameter)
            {
                var sql ="";
                var parameter = Param as Ir8aParameter;
                if (parameter != null)
                {
                    // Picks the latest PAY_EFFECTIVE_DATE on or before the given date, and the
                    // higher ID breaks ties. With rows dated 1 Mar (ID 5), 1 Mar (ID 7) and 1 Jun,
                    // and a date of 30 Apr, the row with ID 7 is returned.
                    sql = "SELECT  TOP 1 * FROM EMP_PROS WHERE EMP_CODE=:EMPCODE  AND PAY_EFFECTIVE_DATE <= :PAY_EFFECTIVE_DATE \r\n                                   ORDER BY PAY_EFFECTIVE_DATE DESC,ID DESC";
                    var par = new Dictionary<string, object>()
                {
                    {_DbConnect.ParamSyntax+"EMPCODE",  parameter.EmpNo },
                    { _DbConnect.ParamSyntax+"PAY_EFFECTIVE_DATE",  parameter.EffectiveDate},
                };
                    _DbConnect.FillTable(sql, false, ref dt, par);
                    // A non-blank ErrMsg after the fill is raised as an exception.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }
                    empro = Map(dt);
                }



            }

            return empro.FirstOrDefault();
        }




        public int AddAsync(EMP_PROS entity)
        {
            throw new NotSupportedException();
        }

        public void UpdateAsync(EMP_PROS entity)
        {
            throw new NotSupportedException();
        }

        public void DeleteAsync(int id)
        {
            throw new NotSupportedException();
        }

        public EMP_PROS GetByIdAsync(int id)
        {
            throw new NotSupportedException();
        }

        public CareerRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }

    }
}
