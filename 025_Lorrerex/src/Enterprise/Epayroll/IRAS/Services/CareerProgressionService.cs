/*
 * Looks up an employee's career-progression record effective on or before a given date and keeps
 * it, along with the employee number and date, in instance fields. GetValue reads a named field
 * from that kept record, so FirstOrDefaultAsync must be called first on the same instance.
 */
using System;
using System.Linq;
using Enterprise.PayrollApp.Common.Helpers;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class CareerProgressionService
    {
        private string? _EmpNo;
        private EMP_PROS? _EmpCareer;
        private EMP_PROS? _PrevEmpCareer;
        private DateTime? _effectiveDate;
        private DateTime? _effectiveEndDate;
        private DateTime? _lastPeriodEffectiveDate;
        private readonly RepositoryUtil<EMP_PROS> _repositoryCareer;

        public string GetValue(string FieldName)
        {
            return DateSetHelper.GetString(_EmpCareer!, FieldName);
        }
        /// <summary>
        /// Runs synchronously by blocking on the repository task's Result; the filter lambda reads
        /// the two fields assigned just above, so they must be set before the query.
        /// </summary>
        public EMP_PROS FirstOrDefaultAsync(string EmpNo, DateTime effectiveStDate)
        {
            _EmpNo = EmpNo;
            _effectiveDate = effectiveStDate;
            _EmpCareer = (EMP_PROS?)_repositoryCareer.FirstOrDefaultAsync<DateTime?>(x => x.EMP_NO == _EmpNo
                                                                                     && x.PAY_EFFECTIVE_DATE <= _effectiveDate
                                                                                     , o => o.PAY_EFFECTIVE_DATE, true).Result;
            return _EmpCareer!; 
        }

        public CareerProgressionService(RepositoryUtil<EMP_PROS> repositoryCareer)
        {
                        
            _repositoryCareer = repositoryCareer;
            // The check comes after the assignment, but a null argument still stops construction
            // with ArgumentNullException.
            if (_repositoryCareer == null)
            {
                throw new ArgumentNullException(nameof(repositoryCareer));
            }
        }
    }
}
