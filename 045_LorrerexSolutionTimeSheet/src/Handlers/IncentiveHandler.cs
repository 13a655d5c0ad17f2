/*
 * Exposes incentive records through IncentiveAdapter: one query by IncentiveParam and three
 * sort-number updates. Each call creates a fresh adapter on the handler's DbPointer and returns
 * the adapter's result unchanged.
 */
using System.Data;


using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Entities;

using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class IncentiveHandler : BaseHandler
    {
        public IncentiveHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(IncentiveParam param)
        {
            return new IncentiveAdapter(DbPointer).Open(param);
        }
        public int UpdateSortNo(string code, int sortNo) {
          return  new IncentiveAdapter(DbPointer).UpdateSortNo(code, sortNo);
        }
        /// <summary>
        /// The up and down variants take a record id as well as the code and sort number. How
        /// neighbouring records are reordered is decided in the adapter.
        /// </summary>
        public int UpdateSortNo_Up(string code, int sortNo,int id) {
            return new IncentiveAdapter(DbPointer).UpdateSortNo_Up(code, sortNo,id);
        }
        public int UpdateSortNo_Down(string code, int sortNo, int id)
        {
            return new IncentiveAdapter(DbPointer).UpdateSortNo_Down(code, sortNo, id);
        }
    }
}
