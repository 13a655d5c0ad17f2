/*
 * Reads ratio rows through a RatioAdapter built on this handler's DbPointer, either with a
 * parameter the caller supplies or with a fixed ordering. The parameterless read also fills each
 * row's FIELD column from the "timesheet" layout rows that a LayoutHandler returns, using this
 * handler's credential token.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    #region Using Directives

    using System.Data;
    using Shared.Tokens;
    using Shared.Handlers;

    using Params;
    using Adapters;
    using Misc;

    #endregion Using Directives

    public class RatioHandler : BaseHandler
    {
        #region Constructors

        public RatioHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #endregion Constructors

        #region Public Methods

        public DataTable Get(RatioParam prm)
        {
            RatioAdapter adapter = new RatioAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        public DataTable Get()
        {
            RatioParam prm = new RatioParam();
            // Default ordering for the full read; callers needing another order or a filter use
            // Get(RatioParam).
            prm.OrderBy = RatioParam.OrderBys.WorkGroup_Shift_Weekday_Category_Genre_Ceiling;

            RatioAdapter adapter = new RatioAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            LayoutHandler layoutHandler = new LayoutHandler(this.CredentialToken);

            // Only the fourth argument is set; the other filters are passed as empty strings.
            DataTable layoutTable = layoutHandler.Get("", "", "", "timesheet", "");

            foreach (DataRow row in dt.Rows)
            {
                foreach (DataRow rowLayout in layoutTable.Rows)
                {
                    // A ratio row matches a layout row when CATEGORY equals CATEGORY and RATE
                    // equals IDENTIFIER, both sides compared after ToTrim; the break keeps the
                    // first matching layout row, and a ratio row with no match keeps the FIELD
                    // value the adapter returned.
                    if (row["CATEGORY"].ToTrim() == rowLayout["CATEGORY"].ToTrim() && row["RATE"].ToTrim() == rowLayout["IDENTIFIER"].ToTrim())
                    {
                        row["FIELD"] = rowLayout["FIELD_NAME"];
                        break;
                    }
                }

            }

            // Commits the FIELD assignments, so the returned rows report no pending modifications.
            dt.AcceptChanges();

            return dt;
        }
        #endregion Public Methods
    }
}
