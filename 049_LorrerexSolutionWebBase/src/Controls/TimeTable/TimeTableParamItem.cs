/*
 * Serializable settings passed to a timetable: a data filter, the Gantt grid, an optional date and
 * one text field.
 */
namespace Lorrerex.Solution.Web.Base.Controls.TimeTable
{
    using System;

    using Lorrerex.Misc;
    using Lorrerex.Web.Controls;

    [Serializable]
    public class TimeTableParamItem
    {
        public BaseDataFilter DataFilter { get; set; }

        public GanttGridView GanttGridView { get; set; }

        public DateTime? Date { get; set; }

        public String Field1 { get; set; }
    }
}
