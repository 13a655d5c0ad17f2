/*
 * One raw record holding employee and card numbers, a timestamp with an optional second one, an in
 * or out marker, job, activity, task, line, code, key, shift and an optional temperature.
 */
using System;

namespace Lorrerex.Solution.Shared.Items
{
    public class RawItem
    {
        public string EmpNo { get; set; }
        public string CardNo { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue. DateTime2 and Temperature are
        /// nullable instead.
        /// </summary>
        public DateTime DateTime { get; set; }
        public Nullable<DateTime> DateTime2 { get; set; }
        public string InOut { get; set; }
        public string JobNo { get; set; }
        public string ActivityNo { get; set; }
        public string TaskNo { get; set; }
        public string Line { get; set; }
        public string Code { get; set; }
        public string Key { get; set; }
        public string Shift { get; set; }
        public Nullable<Double> Temperature { get; set; }
    }
}
