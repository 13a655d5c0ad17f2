/*
 * Declares the job sheet handler's read contract: one JobSheetEntity or a sequence of them, both
 * selected by a JobSheetParam.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public partial interface IJobSheetHandler
    {
        JobSheetEntity GetEntity(JobSheetParam param);
        IEnumerable<JobSheetEntity> GetEntities(JobSheetParam param);
    }
}
