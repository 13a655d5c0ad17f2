/*
 * Reads and updates Irrefund rows in IRASDbcontext. GetsAsync and GetAsync both take an
 * Ir8aParameter and act only when IR8AType is "C" or "L". They match rows on employee code, year,
 * submission type and revision, and each adds company filtering in its own way. UpdateAsync finds
 * every row sharing an entity's five key fields and copies its RECORDID and SUB_DATE onto them.
 * Reads are detached through AsNoTracking, while UpdateAsync edits tracked rows and saves them in
 * one SaveChangesAsync call.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    #nullable disable
    public class IrRefundDepository : IRepository<Irrefund>
    {
        private Irrefund _IrRefund;
             private readonly IRASDbcontext _context;

        /// <summary>
        /// A null context is rejected here, so later calls can rely on _context.
        /// </summary>
        public IrRefundDepository(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new
            ArgumentNullException(nameof(dbcontext));
        }

        public Task DeleteAsync(int id)
        {
            throw new NotImplementedException();
        }

        public Task<Irrefund> GetByIdAsync(int id)
        {
            throw new NotImplementedException();
        }

        public async  Task<int> UpdateAsync(Irrefund entity)
        {
            // The match includes CompanyCode, so rows for the same employee, year, submission and
            // revision under another company are left untouched. The query keeps tracking, which
            // lets the edits below be saved.
            var item = await _context.Irrefunds.Where(x => x.EmpCode == entity.EmpCode
                        && x.Year == entity.Year
                        && x.SubmissionType == entity.SubmissionType
                        && x.Revision == entity.Revision
                        && x.CompanyCode == entity.CompanyCode
                        ).ToListAsync();
            foreach (var items in item)
            {
                items.RECORDID = entity.RECORDID;
                items.SUB_DATE = entity.SUB_DATE;
                // Update marks every property of the row as modified, not only the two copied
                // values.
                _context.Irrefunds.Update(items);
            };
            // Returns the count that SaveChangesAsync reports for written entries. With no
            // matching row nothing changes and the result is 0.
            return await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<Irrefund>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            List<Irrefund> item = new List<Irrefund>();
            if (Param is Ir8aParameter)
            {
                Ir8aParameter model = Param as Ir8aParameter;
                if (model != null)
                {
                    // Any other IR8AType, or a parameter that is not an Ir8aParameter, returns the
                    // empty list created above.
                    if ((model.IR8AType == "C" || model.IR8AType == "L"))
                    {
                        // Year is compared with IrasYear.ToString(), so the stored Year text must
                        // match that exact form.
                        Expression<Func<Irrefund, bool>> expression = x => x.EmpCode == model.EmpNo
                        && x.Year == model.IrasYear.ToString()
                        && x.SubmissionType == model.Document
                        && x.Revision == model.Revision;
                        if (model.CompanyCodes?.Count > 0)
                        {

                            // Company filtering runs in memory on the loaded list. A row whose
                            // CompanyCode is " X " matches an entry "X" because it is trimmed
                            // first, and rows with a null CompanyCode are dropped.
                            item = await _context.Irrefunds.AsNoTracking().Where(expression).ToListAsync();
                            item = item.Where(x => x.CompanyCode != null && model.CompanyCodes.Contains(x.CompanyCode.Trim())).ToList();
                        }
                        else
                            item = await _context.Irrefunds.AsNoTracking().Where(expression).ToListAsync();
                    }
                }
            }
            return item;
        }

        public async Task<Irrefund> GetAsync<TModel>(TModel Param) where TModel : class
        {
            _IrRefund = null;
            if (Param is Ir8aParameter)
            {
                Ir8aParameter model = Param as Ir8aParameter;
                if (model != null)
                {
                    if ((model.IR8AType == "C" || model.IR8AType == "L"))
                    {
                        Expression<Func<Irrefund, bool>> expression = x => x.EmpCode == model.EmpNo
                        && x.Year == model.IrasYear.ToString()
                        && x.SubmissionType == model.Document
                        && x.Revision == model.Revision;

                        // The company filter is chosen by case. With two or more CompanyCodes, the
                        // trimmed code must be in the list. Otherwise a non-empty CompanyCode must
                        // match exactly and untrimmed, and with neither, any company matches. For
                        // example, CompanyCodes {"A","B"} uses the list, while a single-entry list
                        // falls through to CompanyCode.
                        if (model.CompanyCodes?.Count > 1)
                        {
                            expression = x => x.EmpCode == model.EmpNo
                        && x.Year == model.IrasYear.ToString()
                        && x.SubmissionType == model.Document
                        && x.Revision == model.Revision
                        && x.CompanyCode != null && model.CompanyCodes.Contains(x.CompanyCode.Trim());
                        }
                        else if (!string.IsNullOrEmpty(model.CompanyCode))
                        {
                            expression = x => x.EmpCode == model.EmpNo
                            && x.Year == model.IrasYear.ToString()
                            && x.SubmissionType == model.Document
                            && x.Revision == model.Revision
                            && x.CompanyCode == model.CompanyCode;
                        }
                        // Only the first matching row comes back; when several companies match,
                        // which one is returned depends on database order.
                        var item = await _context.Irrefunds.AsNoTracking().Where(expression).FirstOrDefaultAsync();

                        // The field is cleared at the start of each call. A call that skips the
                        // query returns an empty result.
                        _IrRefund = item;
                    }
                }
            }

            // A query with no match also yields a new empty Irrefund, so callers cannot tell it
            // apart from a skipped query.
            return _IrRefund ?? new Irrefund();
        }

        public Task<int> AddAsync(Irrefund entity)
        {
            throw new NotImplementedException();
        }
    }
    #nullable restore
}
