/*
 * Declares a single member that returns a JobSheetToken.
 */
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;

namespace Lorrerex.Solution.JobSheet.AlviVio.Interfaces
{
    public interface IProjectHandler
    {
        JobSheetToken GetJobSheetToken();
    }
}
