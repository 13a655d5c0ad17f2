/*
 * Adds supervisor number and email, employee list text and optional start and end dates to the
 * shared data item.
 */
using Lorrerex.Solution.Shared.Items;
using System;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class DataItem : BaseDataItem
    {
        public string SupNo;
        public string SupEmail;
        public string EmpList;
        public DateTime? StartDate;
        public DateTime? EndDate;
    }
}
