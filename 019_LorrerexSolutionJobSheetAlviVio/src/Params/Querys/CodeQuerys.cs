/*
 * Adds activity and task number filters, both starting as empty strings, to the shared code query.
 */
namespace Lorrerex.Solution.JobSheet.AlviVio.Params.Querys
{
    public class CodeQuerys : Shared.Params.Querys.CodeQuerys
    {
        public string ActivityNo = string.Empty;
        public string TaskNo = string.Empty;
    }
}
