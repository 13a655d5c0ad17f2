/*
 * Stores and reads IRASApi rows through the iRASApis set of IRASDbcontext. GetAsync finds one row
 * from an Ir8aParameter. GetsAsync lists rows from an IRASApi probe, with filters that tighten
 * when a revision and company code are given. UpdateAsync writes back only the IRAS response
 * fields of a row that already exists. Single-row reads give a new empty IRASApi when nothing
 * matches. Filtered reads use AsNoTracking.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{

    public class IRASAPIRepository : IRepository<IRASApi>
    {
        private readonly IRASDbcontext _context;

        private IRASApi _IrasApi;

        public IRASAPIRepository(IRASDbcontext context)
        {
            // A null context fails at construction, not at the first query.
            _context = context ?? throw new ArgumentNullException(nameof(context), "Database context cannot be null.");
        }
        public async Task<int> AddAsync(IRASApi entity)
        {
            // RecordId is returned after the save, so a key the database assigns is already on the
            // entity.
            _context.iRASApis.Add(entity);
            await _context.SaveChangesAsync();
            return entity.RecordId;
        }

        public async Task DeleteAsync(int id)
        {
            // Unlike a read by key, deleting an id that does not exist throws
            // KeyNotFoundException.
            var entity = await _context.iRASApis.FindAsync(id) ?? throw new KeyNotFoundException($"Entity with ID {id} not found.");
            _context.iRASApis.Remove(entity);
            await _context.SaveChangesAsync();
        }

        public async Task<IRASApi> GetAsync<TModel>(TModel Param) where TModel : class
        {
            switch (Param)
            {
                // Only an Ir8aParameter argument is handled. The IR8AType of the parameter is
                // matched against Batch, and its year and revision are compared as text against
                // Year and DocumentId.
                case Ir8aParameter:
                    {
                        var model = Param as Ir8aParameter;

                        if (model != null)
                        {
                            Expression<Func<IRASApi, bool>> Whereclause;

                            // A filled CompanyCode needs an exact match. An empty or null one
                            // switches to the branch below.
                            if (!string.IsNullOrEmpty(model.CompanyCode))
                            {
                                Whereclause = (IRASApi x) => x.Batch == model.IR8AType && x.Year == model.IrasYear.ToString()
                                && x.EmployerTaxRefNumber == model.RegistrationNumber && x.UserId == model.UID
                                && x.DocumentId == model.Revision.ToString() && x.CompanyCode == model.CompanyCode;

                                var dat = await _context.iRASApis.AsNoTracking().Where(Whereclause).FirstOrDefaultAsync();

                                _IrasApi = dat;
                            }
                            else
                            {
                                // The final term matches only rows whose CompanyCode is null or
                                // blank, and the first one found is returned.
                                Whereclause = (IRASApi x) => x.Batch == model.IR8AType && x.Year == model.IrasYear.ToString()
                                && x.EmployerTaxRefNumber == model.RegistrationNumber && x.UserId == model.UID
                                && x.DocumentId == model.Revision.ToString() && (x.CompanyCode == null || (x.CompanyCode != null && x.CompanyCode.Trim() == ""));

                                var dat = await _context.iRASApis.AsNoTracking().Where(Whereclause).FirstOrDefaultAsync();

                                _IrasApi = dat;
                            }

                        }

                        break;
                    }


            }

            // When nothing matches, the caller gets a new IRASApi, not null.
            return _IrasApi ?? new IRASApi();
        }

        public async Task<IRASApi> GetByIdAsync(int id)
        {
            return await _context.iRASApis.FindAsync(id) ?? new IRASApi();
        }

        public async Task<IEnumerable<IRASApi>> GetsAsync<TModel>(TModel Param) where TModel : class
        {
            List<IRASApi> Lists = [];
            switch (Param)
            {
                // Only an IRASApi probe is handled; any other argument type returns the empty
                // list.
                case IRASApi:
                    {
                        var model = Param as IRASApi;

                        if (model != null)
                        {
                            Expression<Func<IRASApi, bool>> Whereclause;
                            // There are three cases. A Revision above 0 with a CompanyCode matches
                            // both. A Revision above 0 without a code matches rows of that
                            // revision whose CompanyCode is null or blank. A Revision of 0 or less
                            // ignores both revision and company. For example, Revision 0 with
                            // CompanyCode "A" lists rows of every revision and company for that
                            // submission type, user, year and tax reference.
                            if (model.Revision > 0 && !string.IsNullOrEmpty(model.CompanyCode))
                            {
                                Whereclause = (IRASApi x) => x.SubmissionType == model.SubmissionType && x.UserId == model.UserId
                                    && x.Year == model.Year && x.Revision == model.Revision
                                    && x.EmployerTaxRefNumber == model.EmployerTaxRefNumber
                                    && x.CompanyCode == model.CompanyCode;
                            }
                            else if (model.Revision > 0 && string.IsNullOrEmpty(model.CompanyCode))
                            {
                                Whereclause = (IRASApi x) => x.SubmissionType == model.SubmissionType && x.UserId == model.UserId
                                    && x.Year == model.Year && x.Revision == model.Revision
                                    && x.EmployerTaxRefNumber == model.EmployerTaxRefNumber
                                    && (x.CompanyCode == null || (x.CompanyCode != null && x.CompanyCode.Trim() == ""));
                            }
                            else
                            {
                                Whereclause = (IRASApi x) => x.SubmissionType == model.SubmissionType
                                && x.UserId == model.UserId && x.Year == model.Year && x.EmployerTaxRefNumber == model.EmployerTaxRefNumber;
                            }

                            Lists = await _context.iRASApis.AsNoTracking().Where(Whereclause).ToListAsync();
                        }

                        break;
                    }
            }
            return Lists;
        }


        /// <summary>
        /// The row is loaded by RecordId. Only IrasMessage, IrasStatusCode, SubStatus and
        /// DocumentData are copied from the argument, and its other values are ignored. The result
        /// is the number of rows saved, or 0 when no row has that RecordId.
        /// </summary>
        public async Task<int> UpdateAsync(IRASApi entity)
        {
            int RetVal = 0;
            var existingEntity = await _context.iRASApis.FindAsync(entity.RecordId);
            if (existingEntity != null)
            {


                existingEntity.IrasMessage = entity.IrasMessage;
                existingEntity.IrasStatusCode = entity.IrasStatusCode;
                existingEntity.SubStatus = entity.SubStatus;
                existingEntity.DocumentData = entity.DocumentData;
                // existingEntity is already tracked from FindAsync, so Update marks all of its
                // properties as modified for the save.
                _context.Update(existingEntity);
                RetVal = await _context.SaveChangesAsync();
            }

            return RetVal;
        }
    }

}
