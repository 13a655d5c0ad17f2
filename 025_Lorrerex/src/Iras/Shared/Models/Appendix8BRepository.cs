/*
 * Reads Appendix 8B share rows from IRASDbcontext for one employee and submission, and stamps a
 * submission record id and date onto that employee's stored rows.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

public class Appendix8BRepository : IRepository<Appd8b>
{
    private readonly IRASDbcontext _context;

    public Appendix8BRepository(IRASDbcontext dbcontext)
    {
        _context = dbcontext;
        if (dbcontext == null)
        {
            throw new ArgumentNullException("dbcontext");
        }

    }
    public Task<int> AddAsync(Appd8b entity)
    {
        throw new NotImplementedException();
    }


    public Task DeleteAsync(int id)
    {
        throw new NotImplementedException();
    }

    public Task<Appd8b> GetAsync<T>(T Param) where T : class
    {
        throw new NotImplementedException();
    }

    public Task<Appd8b> GetByIdAsync(int id)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A query runs only for an Ir8aParameter whose IR8AType is C, S or L; any other input returns
    /// an empty list. The expression filter runs in SQL, and NumShareAcq &gt; 0 drops rows with no
    /// shares acquired. The company filter then runs in memory on trimmed codes, with a null code
    /// read as empty. For example, with CompanyCodes ["A01"], a row coded "A01  " is kept. An empty
    /// CompanyCodes list keeps every company.
    /// </summary>
    public async Task<IEnumerable<Appd8b>> GetsAsync<TModel>(TModel Param) where TModel : class
    {
        List<Appd8b> data = new List<Appd8b>();
        Expression<Func<Appd8b, bool>> queryFilter = null;
        if (Param is Ir8aParameter model)
        {
            model = Param as Ir8aParameter;
            if (model != null)
            {
                if (model.IR8AType == "C" || model.IR8AType == "S" || model.IR8AType == "L")
                {
                    queryFilter = X =>
                        X.EmpNo == model.EmpNo &&
                        X.Year == model.IrasYear.ToString() &&
                        X.Type == model.ShareType &&
                        X.SubmissionType == model.Document &&
                        X.Revision == model.Revision &&
                        X.GrpId == model.GrpId &&
                        X.NumShareAcq > 0;

                    try
                    {
                        // AsNoTracking means edits to the returned rows are not saved by
                        // SaveChangesAsync.
                        data = await _context.Appd8bs.AsNoTracking()
                                .Where(queryFilter)
                                .ToListAsync();
                        if (model.CompanyCodes.Any())
                        {
                            data = data.Where(x => model.CompanyCodes.Contains(x.CompanyCode?.Trim() ?? string.Empty)).ToList();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The rethrow keeps only the message, with the employee number added.
                        throw new Exception($"{ex.Message} Table Appd8b Employee#: {model.EmpNo}");
                    }
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Rows match on employee, year, group and company only, so every revision and type for that
    /// key gets the same RECORDID and SUB_DATE. Update marks all columns modified. The result is
    /// the count SaveChangesAsync reports, and 0 when nothing matches.
    /// </summary>
    public async Task<int> UpdateAsync(Appd8b entity)
    {
        var record = await _context.Appd8bs.Where(X => X.EmpNo == entity.EmpNo && X.Year == entity.Year && X.GrpId == entity.GrpId && X.CompanyCode == entity.CompanyCode).ToListAsync();
        foreach (var item in record)
        {
            item.RECORDID = entity.RECORDID;
            item.SUB_DATE = entity.SUB_DATE;
            _context.Appd8bs.Update(item);
        }
        return await _context.SaveChangesAsync();
    }
}
