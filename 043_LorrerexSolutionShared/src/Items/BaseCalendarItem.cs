/*
 * Base for WeeklyCalendarItem and YearlyCalendarItem, giving them a credential, a Mode string, a
 * DataTable named Ph and a nested set of CSS class name constants. Mode starts empty, while
 * Credential and Ph start null.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Items
{
    public class BaseCalendarItem
    {
        /// <summary>
        /// Null until the caller assigns a token.
        /// </summary>
        public CredentialToken Credential = null;

        /// <summary>
        /// These are const strings, so their values are compiled into every assembly that uses
        /// them. Changing one needs those assemblies rebuilt, and the markup or styles referring to
        /// the class names must use the same literal text.
        /// </summary>
        public static class CssClassName
        {
            public const string GvHeaderRow = "grid-view-default-header";
            public const string gvCalendarTotal = "total";
            public const string TextBoxLabel = "txt-to-lbl";
            public const string TotalTextBoxLabel = "total-txt-to-lbl";
            public const string NoWrappingLabel = "no-wrap-lbl";

            public const string SelectableCol = "date-cols";
            public const string OverlineSolid = "overline-solid";
            public const string UnderlineSolid = "underline-solid";
            public const string OverAndUnderline = "over-and-underline";
            public const string OverlineDot = "overline-dot";
            public const string UnderlineDot = "underline-dot";
            public const string FullDay = "full-day";
            public const string LightGreen = "lightgreen";
            public const string Approved = "approved";
            public const string Pending = "pending";
            public const string Canceled = "canceled";
            public const string Weekends = "weekends";
            public const string PublicHolidays = "publicholidays";
            public const string InvalidDate = "invaliddates";
            public const string DoubleClickEdit = "dclick-edit";
            public const string DoubleClickPending = "dclick-pending";
            public const string DoubleClickApproved = "dclick-approved";
        }

        /// <summary>
        /// Starts as an empty string, not null, so it can be compared without a null check.
        /// </summary>
        public string Mode = string.Empty;
        /// <summary>
        /// Null until a caller supplies a table.
        /// </summary>
        public DataTable Ph = null;
    }
}
