/*
 * Finds the EMPMERGE record for one employee and year, optionally narrowed to one company, and
 * maps it to an EmpMerge. GetAsync chooses one of two SQL texts depending on whether CompanyCode
 * is set. It rewrites the '@' markers to the connection's parameter prefix, fills a DataTable,
 * throws if ErrMsg holds text, and returns the first mapped row. Every other member throws
 * NotSupportedException.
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
    public class EmpMergeRepository : IRepository<EmpMerge>
    {
        private readonly DbConnect _DbConnect;


        public EmpMergeRepository(DbConnect _DbConnect)
        {
            // A null connection throws ArgumentNullException here.
            this._DbConnect = _DbConnect ?? throw new ArgumentNullException(nameof(DbConnect));
        }

        /// <summary>
        /// Maps each row in order, and a null table yields an empty list. A null Id becomes 0.
        /// </summary>
        private List<EmpMerge> Map(DataTable tempdb)
        {
            List<EmpMerge> models = new List<EmpMerge>();
            if (tempdb == null) return models;
            foreach (DataRow row in tempdb.Rows)
            {
                var model = new EmpMerge()
                {
                    Id = DataRowSafe.I(row, "Id") ?? 0,
                    EmpNo = DataRowSafe.S(row, "EmpNo"),
                    EmpNo2 = DataRowSafe.S(row, "EmpNo2"),
                    CompanyCode = DataRowSafe.S(row, "CompanyCode"),
                    HiredDate = DataRowSafe.Dt(row, "HiredDate"),
                    Year = DataRowSafe.S(row, "Year"),
                };
                models.Add(model);
            }
            return models;
        }

        public EmpMerge GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            // Starts empty, and both branches below replace it with the keys for their own SQL
            // text.
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<EmpMerge> reasons = new List<EmpMerge>();
            // An argument that is not an Ir8aParameter skips the query, and the method returns
            // null.
            if (Param is Ir8aParameter)
            {
                string sql = "";
                if (Param is Ir8aParameter _Param)
                {
                    string whereCondition = "";
                    // With no CompanyCode, EMP_NO1 and YEAR are filtered.
                    if (string.IsNullOrEmpty(_Param.CompanyCode))
                    {
                        // This text uses both marker styles, ':EMP_NO' and '@YEAR'. The Replace
                        // below rewrites only the '@' one.
                        whereCondition = $"SELECT * FROM EMPMERGE WHERE EMP_NO1=:EMP_NO AND YEAR=@YEAR";
                        param = new Dictionary<string, object>{
    {_DbConnect.ParamSyntax + "EMP_NO", _Param.EmpNo},
    {_DbConnect.ParamSyntax + "YEAR", _Param.IrasYear}
                        };
                    }
                    else
                    {
                        // With a company code, the match is on the EMPNO column rather than
                        // EMP_NO1, together with YEAR and COMPANYCODE.
                        whereCondition = $"SELECT * FROM EMPMERGE WHERE [YEAR]=@YEAR AND EMPNO=@EMP_NO AND COMPANYCODE=@COMPANYCODE";
                        param = new Dictionary<string, object>{
        {_DbConnect.ParamSyntax + "EMP_NO", _Param.EmpNo},
        {_DbConnect.ParamSyntax + "YEAR", _Param.IrasYear},
        {_DbConnect.ParamSyntax + "COMPANYCODE", _Param.CompanyCode},
                        };
                    }
                    sql = whereCondition;
                    // Each '@' becomes ParamSyntax so the markers share the prefix used by the
                    // dictionary keys; for example '@YEAR' becomes ParamSyntax + "YEAR". Any other
                    // '@' in the text would be rewritten as well.
                    sql = sql.Replace("@", _DbConnect.ParamSyntax);

                    _DbConnect.FillTable(sql, false, ref temp, param);

                    if (!string.IsNullOrEmpty(_DbConnect.ErrMsg.Trim()))
                    {
                        throw new Exception(_DbConnect.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }
            // Returns the first mapped row, or null when no row matches.
            return reasons.FirstOrDefault();
        }

        /// <summary>
        /// Multi-row reads, writes and id lookups throw NotSupportedException.
        /// </summary>
        public IEnumerable<EmpMerge> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public int AddAsync(EmpMerge entity) => throw new NotSupportedException();
        public void UpdateAsync(EmpMerge entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public EmpMerge GetByIdAsync(int id) => throw new NotSupportedException();
    }
}
