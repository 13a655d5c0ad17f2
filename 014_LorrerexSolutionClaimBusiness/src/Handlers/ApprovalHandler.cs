/*
 * Reads, writes and reassigns approval records for one credential token. Every method creates a
 * fresh ApprovalAdapter on the inherited DbPointer, so no adapter state carries between calls. The
 * read methods go through Get, whose table GetEntity and GetEntities convert to typed results, and
 * Insert reuses Get to look for an existing Id first. Problems found here are reported by setting
 * ErrMsg and returning -1 rather than by throwing. ChangeTransApprovalFlow checks its inputs,
 * turns a query code into a condition string and leaves the reassignment itself to the adapter.
 */
#region

using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class ApprovalHandler : BaseHandler
    {
        public ApprovalHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        #region "DATA"

        public ApprovalEntity GetEntity(ApprovalParam param)
        {
            return Get(param).ToClass<ApprovalEntity>();
        }

        public IEnumerable<ApprovalEntity> GetEntities(ApprovalParam param)
        {
            return Get(param).ToCollection<ApprovalEntity>();
        }

        /// <summary>
        /// Both bounds are inclusive: with minId 10 and maxId 20 the query asks for link ids 10
        /// through 20. The arguments go min first, in the opposite order to the method name.
        /// </summary>
        public DataTable GetByMaxMinLinkId(int minId, int maxId)
        {
            var adapter = new ApprovalAdapter(DbPointer);
            var param = new ApprovalParam();
            param.Query.GreaterEqualLinkId = minId;
            param.Query.LessEqualLinkId = maxId;
            return adapter.Open(param);
        }

        /// <summary>
        /// A non-null Child on the param switches the read to OpenWithChild; otherwise the plain
        /// Open runs on the same param.
        /// </summary>
        public DataTable Get(ApprovalParam param)
        {
            var adapter = new ApprovalAdapter(DbPointer);
            DataTable dt = param.Child != null
                               ? adapter.OpenWithChild(param)
                               : adapter.Open(param);
            return dt;
        }

        /// <summary>
        /// The id list and the optional table name are passed straight to the adapter.
        /// </summary>
        public DataTable GetApproval(List<int> ids, string tableName = null)
        {
            var adapter = new ApprovalAdapter(DbPointer);
            return adapter.GetApproval(ids, tableName);
        }
        #endregion

        #region "INSERT, UPDATE & DELETE"

        /// <summary>
        /// Looks up ent.Id through Get first. Any matching row stops the call with ErrMsg set and
        /// -1 returned, so a duplicate never reaches the adapter; otherwise the adapter's return
        /// value is passed back unchanged.
        /// </summary>
        public int Insert(ApprovalEntity ent)
        {
            // check existiing record
            var param = new ApprovalParam {Query = {Id = ent.Id}};
            DataTable dt = Get(param);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }
            var adapter = new ApprovalAdapter(DbPointer);
            int retVal = adapter.Insert(ent);
            return retVal;
        }

        /// <summary>
        /// Only a null Id is rejected here; an Id that matches no row is left to the adapter.
        /// </summary>
        public int Update(ApprovalEntity ent)
        {
            // Conditions for Placing Update Operation 
            if (ent.Id == null)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            var adapter = new ApprovalAdapter(DbPointer);
            int retVal = adapter.Update(ent);
            return retVal;
        }

        public int Delete(ApprovalEntity ent)
        {
            var adapter = new ApprovalAdapter(DbPointer);
            int retVal = adapter.Delete(ent);
            return retVal;
        }

        public int ChangeTransApprovalFlow(string fromSupNo, string toSupNo, string flow, string category,
                                           string tableName,
                                           string mainTableName, string mainTableNameId, string queryCode, bool allRecords
                                           , List<string> roles = null, bool isRawChangeFlow = false, string filterColumn = null
                                           , string filterValue = null, string specificEmpNo = "")
        {
            // These checks run in this order and stop at the first blank value, so ErrMsg names
            // only that one; category, mainTableNameId and the optional arguments are not checked.
            if (string.IsNullOrEmpty(fromSupNo))
            {
                ErrMsg = "From supervisor number is missing.";
                return -1;
            }
            if (string.IsNullOrEmpty(toSupNo))
            {
                ErrMsg = "To supervisor number is missing.";
                return -1;
            }
            if (string.IsNullOrEmpty(flow))
            {
                ErrMsg = "Flow is missing.";
                return -1;
            }
            if (string.IsNullOrEmpty(mainTableName))
            {
                ErrMsg = "Transaction table name is missing.";
                return -1;
            }
            if (string.IsNullOrEmpty(tableName))
            {
                ErrMsg = "Transaction approval table name is missing.";
                return -1;
            }

            // criteria
            var qs = "";
            // An empty queryCode leaves qs blank. Otherwise the expression comes from
            // ReportDetailHandler when the token's DbType is exactly "SQL", and from QueryHandler
            // for any other value; both are called with "E".
            if (!string.IsNullOrEmpty(queryCode))
            {
                string exp = CredentialToken.DbType == "SQL"
                                 ? new ReportDetailHandler(CredentialToken).GetExpression(queryCode, "E")
                                 : new QueryHandler(CredentialToken).GetExpression(queryCode, "E");


                // If no expression comes back, the false condition 1=0 is passed instead of a
                // blank string, so a query code that resolves to nothing is not read as having no
                // criteria.
                qs = !string.IsNullOrEmpty(exp) ? exp : " 1=0 ";
            }

            // Every argument, including the built criteria, goes to the adapter as given, and its
            // return value is the method's result.
            var adapter = new ApprovalAdapter(DbPointer);
            return adapter.ChangeTransApprovalFlow(fromSupNo, toSupNo, flow, category, tableName, mainTableName, mainTableNameId,
                                                qs, allRecords, roles, isRawChangeFlow, filterColumn, filterValue, specificEmpNo);
        }

        #endregion
    }
}
