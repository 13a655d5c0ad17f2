/*
 * Carries the criteria, field set and ordering for a calendar-sync lookup. Its criteria hold a
 * date floor, three pending flags and free-text filters, all off or empty by default.
 */
#region Using

using System;

#endregion

namespace Lorrerex.Solution.Shared.Params
{
    public class SyncCalendarParam : BaseParam
    {
        public Fields Field;
        public Querys Query = new Querys();
        public GroupBys GroupBy;
        public OrderBys OrderBy;

        #region Parameter Define
        public class Querys
        {
            public int? Id = null;
            public DateTime? GreaterEqualDate = null;
            /// <summary>
            /// The three pending flags are independent booleans, so nothing here stops a caller
            /// from setting more than one.
            /// </summary>
            public bool GetAllPending = false; // 取得 所有 Pending Google & Outlook
            public bool GetGooglePending = false; // 取得 Google Pending
            public bool GetOutlookPending = false; // 取得 Outlook Pending
            public string Module = string.Empty;
            public string Flow = string.Empty;
            public string GoogleCustomQuery = "";
            public string Query = "";
        }

        public enum Fields { Default, SyncGoogleInfo }
        public enum OrderBys { Default }
        #endregion
    }
}
