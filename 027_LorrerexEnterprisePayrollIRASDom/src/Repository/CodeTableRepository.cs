/*
 * Reads rows from the CODE table by category and code and turns each row into a CODETABLE. Both
 * lookups build the same parameterised query, fill a DataTable through the shared DbConnect, throw
 * any error text it reports, and then pass the table through Map. Both lookups run synchronously
 * despite their names. Writes and id lookups throw NotSupportedException.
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
    public class CodeTableRepository : IRepository<CODETABLE>
    {
        /// <summary>
        /// Connection wrapper used for every query; its ParamSyntax prefixes each parameter key,
        /// and its ErrMsg is read after each query.
        /// </summary>
        private readonly DbConnect _context;

        private CODETABLE _Model = null;

        public CodeTableRepository(DbConnect dbcontext)
        {
            _context = dbcontext;
            // A null connection throws ArgumentNullException. The field is assigned first, but the
            // object is never finished in that case, so the order changes nothing.
            if (dbcontext == null)
                throw new ArgumentNullException(nameof(dbcontext));
        }


        /// <summary>
        /// Builds one CODETABLE per DataRow, in row order. A null table or one with no rows gives
        /// an empty list, never null, and a null id becomes 0.
        /// </summary>
        private List<CODETABLE> Map(DataTable tempdb)
        {
            List<CODETABLE> models = new List<CODETABLE>();
            if (tempdb == null) return models;
            foreach (DataRow row in tempdb.Rows)
            {
                var model = new CODETABLE()
                {
                    CATEGORY = DataRowSafe.S(row, "CATEGORY"),
                    CODE = DataRowSafe.S(row, "CODE"),
                    DESC = DataRowSafe.S(row, "DESC"),
                    ID = DataRowSafe.I(row, "id") ?? 0,
                    N1CLAIM = DataRowSafe.S(row, "N1CLAIM")
                };
                models.Add(model);
            }
            return models;
        }

        /// <summary>
        /// Only a CODETABLE argument triggers a query; any other type skips the database and
        /// returns null. TOP 1 caps the result at one row, so the method returns that row, or null
        /// when nothing matches.
        /// </summary>
        public CODETABLE GetAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            List<CODETABLE> reasons = new List<CODETABLE>();

            if (Param is CODETABLE)
            {
                string sql = "";

                if (Param is CODETABLE _Param)
                {

                    sql = $"SELECT  TOP 1 * FROM CODE WHERE CATEGORY=:CATEGORY  AND CODE = :CODE ";

                    // Each key is ParamSyntax followed by the bare name, CATEGORY or CODE, and the
                    // values come straight from the argument's CATEGORY and CODE.
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {_context.ParamSyntax + "CATEGORY", _Param.CATEGORY},
                        {_context.ParamSyntax + "CODE", _Param.CODE}
                    };

                    _context.FillTable(sql, false, ref temp, param);

                    // FillTable reports failure through ErrMsg; a non-empty trimmed message is
                    // thrown as a plain Exception before any mapping happens.
                    if (!string.IsNullOrEmpty(_context.ErrMsg.Trim()))
                    {
                        throw new Exception(_context.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            return reasons.FirstOrDefault();
        }

        /// <summary>
        /// Runs the same TOP 1 query as GetAsync, so the list holds zero or one item. A
        /// non-CODETABLE argument gives an empty list rather than null.
        /// </summary>
        public IEnumerable<CODETABLE> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            DataTable temp = new DataTable();
            List<CODETABLE> reasons = new List<CODETABLE>();

            if (Param is CODETABLE)
            {
                string sql = "";

                if (Param is CODETABLE _Param)
                {

                    sql = $"SELECT  TOP 1 * FROM CODE WHERE CATEGORY=:CATEGORY  AND CODE = :CODE ";

                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {_context.ParamSyntax + "CATEGORY", _Param.CATEGORY},
                        {_context.ParamSyntax + "CODE", _Param.CODE}
                    };

                    _context.FillTable(sql, false, ref temp, param);

                    if (!string.IsNullOrEmpty(_context.ErrMsg.Trim()))
                    {
                        throw new Exception(_context.ErrMsg.Trim());
                    }

                    reasons = Map(temp);
                }
            }

            return reasons;
        }

        /// <summary>
        /// These members all throw NotSupportedException, so the repository can only read.
        /// </summary>
        public int AddAsync(CODETABLE entity) => throw new NotSupportedException();
        public void UpdateAsync(CODETABLE entity) => throw new NotSupportedException();
        public void DeleteAsync(int id) => throw new NotSupportedException();
        public CODETABLE GetByIdAsync(int id) => throw new NotSupportedException();
    }
}
