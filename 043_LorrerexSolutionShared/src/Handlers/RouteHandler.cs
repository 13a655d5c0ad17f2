/*
 * Accesses an approval route table whose name is stored in ApprovalTableName and handed to every
 * RouteAdapter it creates. Writes take column-to-value dictionaries, and Update takes the new
 * values first and the row condition second.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class RouteHandler : BaseHandler
    {
        /// <summary>
        /// The field is public and assignable, so changing it after construction sends all later
        /// calls to a different table.
        /// </summary>
        public string ApprovalTableName = "";
        public RouteHandler(CredentialToken credentialToken,string approvalTableName) : base(credentialToken)
        {
            ApprovalTableName = approvalTableName;
        }

        public DataTable Get(RouteParam param)
        {
            
            // A set Emp on the param selects OpenWithEmp. Otherwise the plain Open query runs.
            var dt = param.Emp != null ? new RouteAdapter(DbPointer, ApprovalTableName).OpenWithEmp(param) : new RouteAdapter(DbPointer, ApprovalTableName).Open(param);
            return dt;
        }


        public int Insert(Dictionary<string, object> data)
        {
            var result = new RouteAdapter(DbPointer, ApprovalTableName).Insert(data);
            return result;
        }

        public int Update(Dictionary<string, object> value, Dictionary<string, object> condition)
        {
            var result = new RouteAdapter(DbPointer, ApprovalTableName).Update(value, condition);
            return result;
        }

        public int Delete(Dictionary<string, object> condition)
        {

            var result = new RouteAdapter(DbPointer, ApprovalTableName).Delete(condition);
            return result;

        }
    }
}
