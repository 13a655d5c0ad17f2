/*
 * Holds the constant codes, table names, validation messages and status lists used by the job
 * sheet code. The nested structs are declared with new, so they hide same-named members of the
 * base Resource. FlowTypeText maps each flow type code to its display label, and GetStatus and
 * GetSAPStatus build value and text pairs.
 */
using System.Collections.Generic;

using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.JobSheet.AlviVio.Core
{
    public class Resource : Base.Core.Resource
    {
        /// <summary>
        /// Keyed by the FlowType constants below: jobsheet shows as Project and jobsheet2 as Work
        /// Order.
        /// </summary>
        public static Dictionary<string, string> FlowTypeText = new Dictionary<string, string>()
        {
            { FlowType.JobSheet, "Project" },
            { FlowType.JobSheet2, "Work Order" },
        };

        public new struct FlowType
        {
            public const string JobSheet = "jobsheet";
            public const string JobSheet2 = "jobsheet2";
        }

        /// <summary>
        /// These match the table names used by JobSheetAdapter, JobSheetApprovalAdapter and
        /// JobSheetEntity.
        /// </summary>
        public new struct TableName
        {
            public const string JobSheet = "BRIRENEX_TRANS_DDW";
            public const string Approval = "BRIRENEX_APPROVAL";
        }

        public new struct ValidateMessage
        {
            public const string TimeInNull = "Please input timein.";
            public const string TimeInOverlapped = "Overlapped Timing.";
            public const string TimeInOutOfRange = "Input timing out of range.";
            public const string HourIsZero = "Normal Hour and Overtime Hour cannot be 0.";
            public const string HourNotMatch = "Normal Hour or Overtime Hour is not tally.";
            /// <summary>
            /// Takes two format arguments for string.Format, the project number first and then the
            /// WBS number.
            /// </summary>
            public const string InvalidProject = "Invalid Project and WBS No. {0} - {1}";
        }

        /// <summary>
        /// A new list is built on each call, so inserting the ALL entry never changes a list that
        /// another caller holds. With withAll the ALL entry comes first, and its empty value is
        /// what the adapters' IsNullOrEmpty checks treat as no filter.
        /// </summary>
        public static IEnumerable<LstItem> GetStatus(bool withAll = false)
        {
            var items = new List<LstItem>()
            {
                new LstItem() { Value = "P0", Text = "Pending" } ,
                new LstItem() { Value = "P1", Text = "Recommended" } ,
                new LstItem() { Value = "A", Text = "Approved" } ,
                new LstItem() { Value = "R", Text = "Rejected" }
            };

            if (withAll)
            {
                var item = new LstItem() { Value = "", Text = "- ALL -" };
                items.Insert(0, item);
            }

            return items;
        }

        public static IEnumerable<LstItem> GetSAPStatus(bool withAll = false)
        {
            var items = new List<LstItem>()
            {
                new LstItem() { Value = "E", Text = "Error" } ,
                new LstItem() { Value = "S", Text = "Success" }
            };

            if (withAll)
            {
                var item = new LstItem() { Value = "", Text = "- ALL -" };
                items.Insert(0, item);
            }

            return items;
        }
    }
}
