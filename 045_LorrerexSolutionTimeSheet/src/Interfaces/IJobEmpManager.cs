/*
 * Declares two lookups returning CodeEntity lists for an employee, one by category and one by job.
 */
using System.Collections.Generic;
using Lorrerex.Data;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface IJobEmpManager
    {
        List<CodeEntity> GetJobNo(string category, string empno);
        List<CodeEntity> GetJobNo2(string empno, string job);
    }
}
