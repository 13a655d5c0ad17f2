/*
 * Reads and writes shift pattern records through a ShiftPatternAdapter created per call on this
 * handler's DbPointer. Reads differ only in how a ShiftPatternParam is filled: distinct codes for
 * a work group, the rows of one pattern ordered by sort number, or distinct codes matching a
 * partial value. Insert, Update and Delete each pass the entity through PrepareRecordAudit before
 * the adapter call, so whatever that sets on the entity is part of the write.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    #region Using Directives

    using System.Data;
    using Shared.Tokens;
    using Shared.Handlers;

    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.TimeSheet.Adapters;
    using Lorrerex.Solution.TimeSheet.Entities;

    #endregion Using Directives

    public class ShiftPatternHandler : BaseHandler
    {
        #region Constructors

        public ShiftPatternHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #endregion Constructors

        #region Public Methods

        public DataTable Get(ShiftPatternParam prm)
        {
            DataTable dt;
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);

            dt = adapter.Open(prm);

            return dt;
        }

        public DataTable Get(string sWorkGroup)
        {
            DataTable dt;
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);
            ShiftPatternParam prm = new ShiftPatternParam();
            // Only the work group filter is set; the field name is spelled as the param class
            // defines it.
            prm.Field = ShiftPatternParam.Fields.DisctinctCode;
            prm.Query.WorkGroup = sWorkGroup;

            dt = adapter.Open(prm);

            return dt;
        }

        /// <summary>
        /// isEmptyTable is passed as the IsNullId query flag; with the default false, the call
        /// filters by work group and code and orders rows by SortNo.
        /// </summary>
        public DataTable Get(string sWorkGroup, string sPatternCode, bool isEmptyTable = false)
        {
            DataTable dt;
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);
            ShiftPatternParam prm = new ShiftPatternParam();
            prm.Query.Code = sPatternCode;
            prm.Query.IsNullId = isEmptyTable;
            prm.Query.WorkGroup = sWorkGroup;
            prm.OrderBy = ShiftPatternParam.OrderBys.SortNo;
            



            dt = adapter.Open(prm);

            return dt;
        }


        

        public int Insert(ShiftPatternEntity shiftPattern)
        {
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);

            // Must run before adapter.Insert so the audit values are on the entity when it is
            // written.
            this.PrepareRecordAudit(shiftPattern);
            int iRowAffected = adapter.Insert(shiftPattern, true);

            return (iRowAffected);
        }

        public int Update(ShiftPatternEntity shiftPattern)
        {
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);

            this.PrepareRecordAudit(shiftPattern);
            int iRowAffected = adapter.Update(shiftPattern, true);

            return (iRowAffected);
        }

        /// <summary>
        /// Passes work group, pattern and id to the adapter unchanged and returns its integer
        /// result.
        /// </summary>
        public int UpdateStartWeek(string workGroup, string pattern, int id)
        {
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);

            int iRowAffected = adapter.UpdateStartWeek(workGroup, pattern, id);

            return (iRowAffected);
        }

        public int Delete(int id)
        {
            // Only Id is set; every other property keeps its default, so the delete relies on the
            // adapter using Id.
            ShiftPatternEntity shiftPattern = new ShiftPatternEntity();
            shiftPattern.Id = id;

            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);

            this.PrepareRecordAudit(shiftPattern);
            int iRowAffected = adapter.Delete(shiftPattern, true);

            return (iRowAffected);
        }

        public DataTable Search(string workGroup, string shift)
        {
            DataTable dt;
            ShiftPatternAdapter adapter = new ShiftPatternAdapter(this.DbPointer);
            ShiftPatternParam prm = new ShiftPatternParam();
            // The shift argument fills the LikeCode filter, not an exact code, so the result is
            // the distinct pattern codes for the work group that the adapter's partial match
            // selects, ordered by code.
            prm.Query.LikeCode = shift;
            prm.Query.WorkGroup = workGroup;
            prm.Field = ShiftPatternParam.Fields.DisctinctCode;
            prm.OrderBy = ShiftPatternParam.OrderBys.Code;

            dt = adapter.Open(prm);

            return dt;
        }



        #endregion Public Methods
    }
}
