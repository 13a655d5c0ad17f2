/*
 * Reads rows of the IRASAPI_SETUP table as IRASApiSetup objects that hold only CODE and PARAMETER,
 * using the DbConnect passed to the constructor. GetAsync looks up one row by code, and GetsAsync
 * returns the whole table. Both pass the same row-to-object mapping, the SQL and a parameter
 * dictionary to AggregateRepository, which runs the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise1.IRAS.Interface;
using Lorrerex.Enterprise.Payroll.IRAS.Domain.Repository;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IRASApiSetupRepository : IRepository<IRASApiSetup>
    {
        private readonly DbConnect _DbConnect;

        public IRASApiSetupRepository(DbConnect dbConnect)
        {
            _DbConnect = dbConnect;
        }
        public int AddAsync(IRASApiSetup entity)
        {
            throw new NotImplementedException();
        }

        public void DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public IRASApiSetup GetAsync<TModel>(TModel Param) where TModel : class
        {
            string strsql = "";
            strsql = "SELECT  * FROM IRASAPI_SETUP WHERE CODE=:CODE";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The :CODE value is bound only when Param is an IRASApiSetup. Its Code is the lookup
            // key, and the dictionary key carries the connection's ParamSyntax prefix.
            if (Param is IRASApiSetup param)
            {
                dictionary = new Dictionary<string, object>
           {
            { $"{_DbConnect.ParamSyntax}CODE", param.Code },
           };
            }

            // FirstOrDefault keeps only the first mapped row, so if several rows share a code, one
            // of them is returned.
            var result = new AggregateRepository<IRASApiSetup>(_DbConnect, row =>
            new IRASApiSetup
            {
                Code = row.S("CODE"),
                Parameter = row.S("PARAMETER"),
            }).GetQueryParameter(strsql, dictionary).FirstOrDefault();
            if (result != null)
            {
                return result;
            }
            // When nothing matches, an empty IRASApiSetup is returned instead of null, so callers
            // can read Code and Parameter without a null check.
            return new IRASApiSetup();
        }

        public IRASApiSetup GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IRASApiSetup> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            string strsql = "";
            // Param is not used here: every row of the table is returned, with an empty parameter
            // dictionary.
            strsql = "SELECT  * FROM IRASAPI_SETUP ";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            return new AggregateRepository<IRASApiSetup>(_DbConnect, row =>
           new IRASApiSetup
           {
               Code = row.S("CODE"),
               Parameter = row.S("PARAMETER"),
           }).GetQueryParameter(strsql, dictionary);

        }

        public void UpdateAsync(IRASApiSetup entity)
        {
            throw new NotImplementedException();
        }
    }
}
