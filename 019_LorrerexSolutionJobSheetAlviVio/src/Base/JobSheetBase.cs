using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

// The job-sheet base module the AlviVio job sheet is built on. What it shares with the time sheet
// (045: the job sheet row, its handlers, params, resource and reports) stands on the time sheet's
// classes under the names the AlviVio code calls them by.

namespace Lorrerex.Solution.JobSheet.Base.Core
{
    public class Resource : TimeSheet.Core.Resource { }
}

namespace Lorrerex.Solution.JobSheet.Base.Tokens
{
    /// <summary>
    /// The job-sheet settings; the AlviVio token adds its own.
    /// </summary>
    public class JobSheetToken : BaseToken { }
}

namespace Lorrerex.Solution.JobSheet.Base.Entities
{
    /// <summary>
    /// A job sheet row; a module's job sheet names its own table.
    /// </summary>
    public class JobSheetEntity : TimeSheet.Entities.JobSheetEntity
    {
        public JobSheetEntity(string table, string key) : base(table, key) { }
    }
}

namespace Lorrerex.Solution.JobSheet.Base.Params
{
    public class EmpParam : TimeSheet.Params.EmpParam { }
}

namespace Lorrerex.Solution.JobSheet.Base.Handlers
{
    public class EmpHandler : TimeSheet.Handlers.EmpHandler
    {
        public EmpHandler(CredentialToken credentialToken) : base(credentialToken) { }
    }

    public class CodeHandler : TimeSheet.Handlers.CodeHandler
    {
        public CodeHandler(CredentialToken credentialToken) : base(credentialToken) { }
    }

    public class RouteHandler : TimeSheet.Handlers.RouteHandler
    {
        public RouteHandler(CredentialToken credentialToken) : base(credentialToken) { }
    }
}

namespace Lorrerex.Solution.JobSheet.Base.Reports
{
    public class ReportItem : TimeSheet.Reports.ReportItem { }

    /// <summary>
    /// The selections of a job-sheet report: projects, statuses and SAP posting statuses.
    /// </summary>
    public class ReportControl : TimeSheet.Reports.ReportControl
    {
        public bool ProjectNos = false;
        public bool Statuses = false;
        public bool SapStatuses = false;
    }

    public class ReportParam : TimeSheet.Reports.ReportParam
    {
        public string ProjectNo { get; set; }
        public string WorkOrderNo { get; set; }
        public string SAPStatus { get; set; }
    }
}

namespace Lorrerex.Solution.JobSheet.Base.Managers.Validate
{
    /// <summary>
    /// A check on job sheet items; a failed check leaves its status and message in Validate.
    /// </summary>
    public class BaseValidate : Shared.Handlers.BaseHandler
    {
        public ResultItem Validate;
        public Tokens.JobSheetToken JobSheetToken;

        public BaseValidate(CredentialToken credentialToken, Tokens.JobSheetToken jobSheetToken) : base(credentialToken)
        {
            JobSheetToken = jobSheetToken;
        }
    }
}
