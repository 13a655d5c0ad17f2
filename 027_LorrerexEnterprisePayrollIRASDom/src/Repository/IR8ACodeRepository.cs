/*
 * Looks up one category NAT entry in the CODE table and maps it to an IR8ACODE. GetAsync takes an
 * IR8ACODE and matches its NATIONAL_CODE against CODE, with CATEGORY fixed to NAT. It fills a
 * DataTable through DbConnect, throws if ErrMsg holds text, and returns the first mapped row or
 * null. All other members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Enterprise1.IRAS.Interface;
using Lorrerex.DbUtil;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using System.Linq;
using System.Data;

using System.Timers;

using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    public class IR8ACodeRepository : IRepository<IR8ACODE>
    {
        private readonly DbConnect _DbConnect;
        /// <summary>
        /// Column names shift here: the CODE property reads N3CLAIM and NATIONAL_CODE reads CODE,
        /// so the value matched in the query comes back in NATIONAL_CODE. A null table gives an
        /// empty list.
        /// </summary>
        private List<IR8ACODE> Map(DataTable tempdb)
        {
            List<IR8ACODE> models = new List<IR8ACODE>();
            if (tempdb == null) return models;
            foreach (DataRow row in tempdb.Rows)
            {
                var model = new IR8ACODE()
                {
                    CODE = DataRowSafe.S(row, "N3CLAIM"),
                    DESC = DataRowSafe.S(row, "DESC"),
                    NATIONAL_CODE = DataRowSafe.S(row, "CODE"),
                };
                models.Add(model);
            }
            return models;
        }

        public IR8ACodeRepository(DbConnect DbConnect)
        {
            // A null connection throws ArgumentNullException at construction.
            _DbConnect = DbConnect ?? throw new ArgumentNullException(nameof(DbConnect));
        }

        /// <summary>
        /// An argument that is not an IR8ACODE returns null without querying. Only its
        /// NATIONAL_CODE is used; its CODE and DESC play no part.
        /// </summary>
        public IR8ACODE GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            List<IR8ACODE> reasons = new List<IR8ACODE>();

            if (Param is IR8ACODE)
            {
                string sql = "";

                if (Param is IR8ACODE _Param)
                {
                    sql = $"SELECT  * FROM CODE WHERE CODE=:NATIONAL_CODE AND CATEGORY=:CATEGORY";
                    // CATEGORY is bound to the constant "NAT" rather than taken from the argument.
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {_DbConnect.ParamSyntax + "NATIONAL_CODE", _Param.NATIONAL_CODE },
                        {_DbConnect.ParamSyntax + "CATEGORY", "NAT" }
                    };

                    _DbConnect.FillTable(sql, false, ref temp, param);

                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            // Returns the first mapped row, or null when nothing matches.
            return reasons.FirstOrDefault();
        }

        /// <summary>
        /// These members throw NotSupportedException.
        /// </summary>
        public IEnumerable<IR8ACODE> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public int AddAsync(IR8ACODE entity) => throw new NotSupportedException();
        public void UpdateAsync(IR8ACODE entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public IR8ACODE GetByIdAsync(int id) => throw new NotSupportedException();
    }
}
