/*
 * Extends the base job-sheet token with two optional string settings, read under the keys
 * "route_by_job" and "notification".
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.JobSheet.Base.Tokens;

namespace Lorrerex.Solution.JobSheet.AlviVio.Tokens;

public class JobSheetToken : Lorrerex.Solution.JobSheet.Base.Tokens.JobSheetToken
{
    [Token("route_by_job", 1)]
    public string? RouteByJob { get; set; }

    [Token("notification", 1)]
    public string? Notification { get; set; }
}
