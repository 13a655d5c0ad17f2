/*
 * Looks up company settings rows in PAYPARA2 by registration number and maps them to Company
 * objects. Both reads take an Ir8aParameter and bind its RegistrationNumber to the CO_REG
 * condition. They then fill a DataTable through the shared DbConnect, throw if ErrMsg holds text,
 * and map the rows. GetsAsync returns every matching row and GetAsync only the first. Writes and
 * id lookups throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Enterprise1.IRAS.Interface;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using System.Linq;
using System.Data;

using System.Collections;
using System.Timers;

using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class CompanyRepository : IRepository<Company>
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so the queries use it without further
        /// checks.
        /// </summary>
        private readonly DbConnect _DbConnect;


        //Helper Method
        private List<Company> Map(DataTable tempdb)
        {
            List<Company> models = new List<Company>();
            if (tempdb == null) return models;
            foreach (DataRow row in tempdb.Rows)
            {
                // CompanyName and Description both read the COMPANY column, so they always hold
                // the same text, while CompanyCode comes from CODE.
                var model = new Company()
                {
                    CompanyCode = DataRowSafe.S(row, "CODE"),
                    CompanyName = DataRowSafe.S(row, "COMPANY"),
                    Description = DataRowSafe.S(row, "COMPANY"),
                    RegistrationNumber = DataRowSafe.S(row, "CO_REG")
                };
                models.Add(model);
            }
            return models;
        }

        /// <summary>
        /// The RegistrationNumber of the parameter is compared with CO_REG.
        /// </summary>
        public IEnumerable<Company> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            List<Company> reasons = new List<Company>();

            // An argument that is not an Ir8aParameter skips the query, and the method returns an
            // empty list.
            if (Param is Ir8aParameter)
            {
                string sql = "";

                if (Param is Ir8aParameter _Param)
                {
                    sql = $"SELECT * FROM PAYPARA2 WHERE CO_REG=:CODE ";

                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {_DbConnect.ParamSyntax + "CODE", _Param.RegistrationNumber},
                    };

                    _DbConnect.FillTable(sql, false, ref temp, param);

                    // A non-empty trimmed ErrMsg after the fill is raised as a plain Exception,
                    // and nothing is mapped.
                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            return reasons;
        }
        /// <summary>
        /// Returns the first mapped row, or null when nothing matches or the argument is not an
        /// Ir8aParameter. The parameter key differs from the one in GetsAsync (CO_REG rather than
        /// CODE), but the bound value is the same.
        /// </summary>
        public Company GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            List<Company> reasons = new List<Company>();

            if (Param is Ir8aParameter)
            {
                string sql = "";

                if (Param is Ir8aParameter _Param)
                {

                    // Filters on RegistrationNumber, as GetsAsync does.
                    sql = $"SELECT * FROM PAYPARA2 WHERE CO_REG=:CO_REG ";
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {_DbConnect.ParamSyntax + "CO_REG", _Param.RegistrationNumber }
                    };

                    _DbConnect.FillTable(sql, false, ref temp, param);

                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            // When several rows share a registration number, the first row in the DataTable's
            // order is returned.
            return reasons.FirstOrDefault();
        }

        public CompanyRepository(DbConnect DbConnect)
        {
            // A null connection throws ArgumentNullException at construction.
            _DbConnect = DbConnect ?? throw new ArgumentNullException(nameof(DbConnect));
        }

        /// <summary>
        /// The remaining members throw NotSupportedException.
        /// </summary>
        public int AddAsync(Company entity) => throw new NotSupportedException();
        public void UpdateAsync(Company entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public Company GetByIdAsync(int id) => throw new NotSupportedException();
    }
}
