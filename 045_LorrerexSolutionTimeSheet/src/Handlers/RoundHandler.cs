/*
 * Passes round-rule reads and sort-number updates straight to a RoundAdapter built on this
 * handler's DbPointer. A new adapter is created on every call, and the handler keeps no state of
 * its own between calls.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    #region Using Directives

    using System.Data;
    using Shared.Tokens;
    using Shared.Handlers;

    using Params;
    using Adapters;

    #endregion Using Directives

    public class RoundHandler : BaseHandler
    {
        #region Constructors

        public RoundHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #endregion Constructors

        #region Public Methods

        public DataTable Get()
        {

            RoundParam prm = new RoundParam();
            // Default order for the full read; Get(RoundParam) lets the caller pick a filter and
            // ordering.
            prm.OrderBy = RoundParam.OrderBys.Workgroup_Shift_Weekday_Category_SortNo_TimeIn_From;

            RoundAdapter adapter = new RoundAdapter(this.DbPointer);

          

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        public DataTable Get(RoundParam prm)
        {
            RoundAdapter adapter = new RoundAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        /// <summary>
        /// Returns the adapter's integer result unchanged; the handler adds no checks on profile or
        /// sortNo.
        /// </summary>
        public int UpdateSortNo(string profile, int sortNo)
        {
            RoundAdapter adapter = new RoundAdapter(this.DbPointer);

            return adapter.UpdateSortNo(profile, sortNo);

        }

        /// <summary>
        /// Unlike UpdateSortNo, also passes a row id; how the sort numbers move is decided entirely
        /// by the adapter.
        /// </summary>
        public int UpdateSortNo_Up(string profile, int sortNo, int id)
        {
            RoundAdapter adapter = new RoundAdapter(this.DbPointer);

            return adapter.UpdateSortNo_Up(profile, sortNo, id);
        }

        /// <summary>
        /// Counterpart of UpdateSortNo_Up, with the same arguments; the result is the adapter's
        /// result, passed through.
        /// </summary>
        public int UpdateSortNo_Down(string profile, int sortNo, int id)
        {
            RoundAdapter adapter = new RoundAdapter(this.DbPointer);

            return adapter.UpdateSortNo_Down(profile, sortNo, id);

        }

        #endregion Public Methods
    }
}
