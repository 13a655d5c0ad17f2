/*
 * Timesheet-side RouteManager that keeps the TimeSheetToken it is given and exposes a settable
 * table name over the shared route manager.
 */
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Approval
{
    /// <summary>
    /// Points the shared route logic at the BRIRENEX_APPROVAL table unless TableName is set to another.
    /// </summary>
    public class RouteManager : Shared.Managers.Approval.RouteManager
    {
        private string _tableName = "BRIRENEX_APPROVAL";
        /// <summary>
        /// Only the three-argument constructor sets this; the one-argument constructor leaves it
        /// null.
        /// </summary>
        public TimeSheetToken TimeSheetToken { get; set; }

        public RouteManager(CredentialToken credentialToken) : base(credentialToken){}
        public RouteManager(CredentialToken credentialToken, TimeSheetToken timesheetToken, Shared.Managers.Approval.RouteItem routeItem = null) : base(credentialToken, timesheetToken, routeItem) { TimeSheetToken = timesheetToken; }
        /// <summary>
        /// Because this is an override, code working through the shared base type reads and writes
        /// this class's field.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
    }
}
