/*
 * Defines two serializable data holders: a date entry with optional id, date, start and end time
 * and hours, which carries a list of named field values.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Web.Controls.DateSelect
{
    [Serializable]
    public class DateSelectFieldItem
    {
        public string FieldName { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
        public bool DefaultValue { get; set; }
    }

    [Serializable]
    public class DateSelectItem
    {
        public int? Id { get; set; }
        public DateTime? Date { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public double? Hour { get; set; }
        /// <summary>
        /// This list is not initialized here, so it stays null until a caller assigns one.
        /// </summary>
        public List<DateSelectFieldItem> FieldItem { get; set; }
    }
}
