/*
 * Specializes the timesheet RouteManager for timesheet approvals. It keeps its own reference to
 * the route item so GetValue can add KEY1 to KEY3 entries to each approver's values. It also
 * reassigns pending overtime approvals from one supervisor to another, using either the OtReq
 * handler or the OtReq2 route records depending on the token's OtReq setting. Its table name
 * defaults to BRIRENEX_APPROVAL and can be replaced through TableName.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Approval
{
    public class TimeSheetRouteManager : RouteManager
    {
        /// <summary>
        /// A separate backing field from the base class's field; through the override, both this
        /// type and the base read and write only this field.
        /// </summary>
        private string _tableName = "BRIRENEX_APPROVAL";
        /// <summary>
        /// Stores the route item again as TimeSheetRouteItem. GetValue reads it unguarded, so rows
        /// must not be built when routeItem is null.
        /// </summary>
        public TimeSheetRouteManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken, RouteItem routeItem = null) : base(credentialToken, timeSheetToken, routeItem)
        {
            TimeSheetToken = timeSheetToken;
            RouteItem = routeItem;
            TimeSheetRouteItem = routeItem;
        }
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
        public Lorrerex.Solution.Shared.Managers.Approval.RouteItem TimeSheetRouteItem { get; set; }
        /// <summary>
        /// Always returns true.
        /// </summary>
        public static bool OnTranApprovalChange
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Starts from the base values and adds each key only when it is non-null and non-empty.
        /// Dictionary.Add throws if the base dictionary already holds that key.
        /// </summary>
        protected override Dictionary<string, object> GetValue(Lorrerex.Solution.Shared.Managers.Approval.Approver a)
        {
            Dictionary<string, object> dict = base.GetValue(a);
            if (!string.IsNullOrEmpty(TimeSheetRouteItem.Key1))
            {
                dict.Add("KEY1", TimeSheetRouteItem.Key1);
            }

            if (!string.IsNullOrEmpty(TimeSheetRouteItem.Key2))
            {
                dict.Add("KEY2", TimeSheetRouteItem.Key2);
            }

            if (!string.IsNullOrEmpty(TimeSheetRouteItem.Key3))
            {
                dict.Add("KEY3", TimeSheetRouteItem.Key3);
            }

            return dict;
        }

        /// <summary>
        /// Moves pending overtime approvals from one supervisor to another; category, roles and the
        /// filters that Approval Change passes as well are not read.
        /// </summary>
        public bool ChangeTranApprovers(string fromSupNo, string toSupNo, string flow, string category, List<string> roles = null, bool isRawChangeFlow = false, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            //Get pending Ot Applications
            if (flow == "otreq")
            {
                // With OtReq setting "1", the handler updates the approver, and a negative return
                // copies its error and yields false.
                if (TimeSheetToken.OtReq == "1")
                {
                    var hdl = new OtReqHandler(CredentialToken);
                    if (hdl.UpdateApprover(fromSupNo, toSupNo) < 0)
                    {
                        ErrMsg = hdl.ErrMsg;
                        return false;
                    }
                }
                else if (TimeSheetToken.OtReq == "2")
                {
                    // With OtReq setting "2", the code queries requests with status "P" routed to
                    // fromSupNo in the approval table, then points each returned ID1 record at
                    // toSupNo.
                    OtReq2Param p = new OtReq2Param()
                    {
                        Route = new RouteItem()
                        {
                            FlowType = "otreq",
                            TableName = "BRIRENEX_APPROVAL",
                            EmpNo = fromSupNo,
                        }
                    };
                    p.Query.Status = "P";
                    var qm = new OtReq2Manager(CredentialToken);
                    var dt = qm.Get(p);
                    // A null result skips the update loop, and the method still returns true.
                    if (dt != null)
                    {
                        var hdl = new RouteHandler(CredentialToken);
                        foreach (DataRow dr in dt.Rows)
                        {
                            hdl.Update(dr["ID1"].ToInt(), toSupNo);
                        }
                    }
                }
            }

            // Other flow values or OtReq settings reach this line without changes and return true.
            return true;
        }


    }
}
