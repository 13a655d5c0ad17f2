using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Items
{
    /// <summary>
    /// Класс - описание модели 
    /// </summary>
    public class TimeSheetItem : BaseDataItem
    {
        /// <summary>
        /// Карточка графика рабочего времени
        /// </summary>
        public TimeSheetEntity TimeSheet { get; set; }

        /// <summary>
        /// Holds several timesheet cards, separate from the single TimeSheet property above; it is
        /// a public field, so it starts null until assigned.
        /// </summary>
        public List<TimeSheetEntity> TimeSheets;

        public string Employees;

        /// <summary>
        /// Null leaves the start of the date range open; the same applies to EndDate.
        /// </summary>
        public DateTime? StartDate;

        public DateTime? EndDate;

        /// <summary>
        /// Constructor
        /// </summary>
        public TimeSheetItem() { }
    }
}
