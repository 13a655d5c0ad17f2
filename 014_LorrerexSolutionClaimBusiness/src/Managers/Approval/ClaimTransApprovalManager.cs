/*
 * Reassigns approvers on claim transactions from one supervisor number to another in two
 * operations: one calls MedicalHandler.UpdateApprover on the transaction tables, the other calls
 * ApprovalHandler.ChangeTransApprovalFlow on the approval rows in TableName. Both log the request
 * through ActionManager, fetch a QUERY string via RoleHandler for the caller's flow, category,
 * user and role, then apply the change to MEDICAL and, when ClaimToken.EnableTravelRequest is set,
 * again to TRV_TRANS. Each returns false, with ErrMsg copied from the handler, at the first
 * negative result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Claim.Core.Entities;
using ApprovalHandler = Lorrerex.Solution.Claim.Business.Handlers.ApprovalHandler;

namespace Lorrerex.Solution.Claim.Business.Managers.Approval
{
    public class ClaimTransApprovalManager : BaseManager
    {
        /// <summary>
        /// These are defaults only. Both change methods overwrite MainTableName, and the approval
        /// method also MainTableNameId, as they move from MEDICAL to TRV_TRANS, so after a call
        /// with travel requests enabled these properties hold the TRV_TRANS values.
        /// </summary>
        private string _mainTableNameId = "DATE_SERIALNUM";
        private string _mainTableName = "MEDICAL";
        private string _tableName = "CLM_APPROVAL";


        public string MainTableNameId
        {
            get { return _mainTableNameId; }
            set { _mainTableNameId = value; }
        }

        public string MainTableName
        {
            get { return _mainTableName; }
            set { _mainTableName = value; }
        }

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public ClaimTransApprovalManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public ClaimTransApprovalManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        public bool ChangeTranactionApprovalApprovers(string fromSupNo, string toSupNo, string flow, string category, List<string> roles = null, bool isRawChangeFlow = false, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            string roleList = "";
            if (roles != null && roles.Count > 0)
            {
                // Joins roles with a trailing comma, e.g. ["A", "B"] becomes "A,B,". An empty or
                // null list leaves roleList empty, so no Roles entry is logged.
                roleList = roles.Aggregate(roleList, (current, r) => current + r + ",");
            }

            // Only a ChangeAllApprs value of "1" after trimming turns this on; null or any other
            // value means false. It is logged and passed to the MEDICAL pass only, and the
            // TRV_TRANS pass gets false.
            bool bChangeAllApprs = ClaimToken.ChangeAllApprs != null && ClaimToken.ChangeAllApprs.Trim().Equals("1");

            var dict = new Dictionary<string, object>
            {
                {"Module", "Claim"},{"Table", TableName}, {"From SupNo", fromSupNo}, {"To SupNo", toSupNo},
                {"Flow", flow}, {"Category", category}, {"AllRecords", bChangeAllApprs}, {"SpecificEmp", specificEmpNo}
            };

            if (!string.IsNullOrEmpty(roleList)) dict.Add("Roles", roleList);

            // The filter pair is logged only when both column and value are non-empty. The
            // dictionary key is the column name itself, so a filterColumn equal to an existing key
            // such as "Flow" makes Dictionary.Add throw ArgumentException.
            if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
                dict.Add(filterColumn, filterValue);

            // The action is logged before any update runs, so it is recorded even if a later
            // change fails.
            var actMgr = new ActionManager(CredentialToken);
            actMgr.Insert("Change Transaction Approval Approver", dict);

            var rh = new RoleHandler(CredentialToken);
            // Looks up the role row for the caller's own user id and role. Only the first row's
            // QUERY is used, trimmed; with no row, sql stays empty and is still passed on.
            var prm = new RoleParam { Query = { Flow = flow, Category = category, Module = "Claim", EmpNo = CredentialToken.UserId, Role = CredentialToken.Role } };
            DataTable roleData = rh.Get(prm);
            string sql = "";
            if (roleData != null && roleData.Rows.Count > 0)
            {
                sql = roleData.Rows[0]["QUERY"].ToString().Trim();
            }

            //------------------ Update Approval Table ------------------------
            MainTableName = "MEDICAL";

            MainTableNameId = "DATE_SERIALNUM";

            var handler = new ApprovalHandler(CredentialToken);
            int retVal = handler.ChangeTransApprovalFlow(fromSupNo, toSupNo, flow, category, TableName, MainTableName, MainTableNameId, sql, bChangeAllApprs, roles, isRawChangeFlow, filterColumn, filterValue, specificEmpNo);
            // A negative return signals failure. The handler's ErrMsg is copied so callers of this
            // manager can read it.
            if (retVal < 0)
            {
                ErrMsg = handler.ErrMsg;
                return false;
            }

            if (ClaimToken.EnableTravelRequest)
            {
                MainTableName = "TRV_TRANS";

                MainTableNameId = "ID";

                retVal = handler.ChangeTransApprovalFlow(fromSupNo, toSupNo, flow, category, TableName, MainTableName, MainTableNameId, sql, false, roles, isRawChangeFlow, filterColumn, filterValue, specificEmpNo);
                if (retVal < 0)
                {
                    ErrMsg = handler.ErrMsg;
                    return false;
                }
            }

            return true;
        }

        public bool ChangeTranactionApprovers(string fromSupNo, string toSupNo, string flow, string category, List<string> roles = null, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            string roleList = "";
            if (roles != null && roles.Count > 0)
            {
                roleList = roles.Aggregate(roleList, (current, r) => current + r + ",");
            }

            // The logged Table is MainTableName as it stands on entry, before it is set to MEDICAL
            // below, so it reflects earlier assignments on this instance.
            var dict = new Dictionary<string, object>
            {
                {"Module", "Claim"},{"Table", MainTableName}, {"From SupNo", fromSupNo}, {"To SupNo", toSupNo},
                {"Flow", flow}, {"Category", category}, {"Specific Emp", specificEmpNo}
            };

            if (!string.IsNullOrEmpty(roleList)) dict.Add("Roles", roleList);

            if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
                dict.Add(filterColumn, filterValue);

            var actMgr = new ActionManager(CredentialToken);
            actMgr.Insert("Change Transaction Approver", dict);

            var rh = new RoleHandler(CredentialToken);
            var prm = new RoleParam { Query = { Flow = flow, Category = category, Module = "Claim", EmpNo = CredentialToken.UserId, Role = CredentialToken.Role } };
            DataTable roleData = rh.Get(prm);
            string sql = "";
            if (roleData != null && roleData.Rows.Count > 0)
            {
                sql = roleData.Rows[0]["QUERY"].ToString().Trim();
            }

            MainTableName = "MEDICAL";
            // One MedicalHandler instance updates MEDICAL and, when enabled, TRV_TRANS, with the
            // table name passed as an argument. A failure on MEDICAL skips TRV_TRANS.
            var handler = new MedicalHandler(CredentialToken);
            int retVal = handler.UpdateApprover(fromSupNo, toSupNo, category, MainTableName, sql, filterColumn, filterValue, specificEmpNo);
            if (retVal < 0)
            {
                ErrMsg = handler.ErrMsg;
                return false;
            }

            if (ClaimToken.EnableTravelRequest)
            {
                MainTableName = "TRV_TRANS";

                retVal = handler.UpdateApprover(fromSupNo, toSupNo, category, MainTableName, sql, filterColumn, filterValue, specificEmpNo);
                if (retVal < 0)
                {
                    ErrMsg = handler.ErrMsg;
                    return false;
                }
            }

            return true;
        }


    }
}
