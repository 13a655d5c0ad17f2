/*
 * Declares the approve and reject actions on an OtReq2Item, each taking the acting role and
 * returning a ResultItem for the outcome.
 */
using System.Linq.Expressions;
using System.Transactions;
using System.Data.SqlClient;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Language;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Interface
{
    public interface IOtReqApprovalManager
    {
        // status : Approved,Rejected
        ResultItem Approve(string role, OtReq2Item itm);
        /// <summary>
        /// Same inputs as Approve, so a caller can pick either action with one set of arguments.
        /// </summary>
        ResultItem Reject(string role, OtReq2Item itm);
    }
}
