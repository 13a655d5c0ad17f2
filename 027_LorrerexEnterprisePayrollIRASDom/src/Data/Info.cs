/*
 * Message details: Info carries a code, a text and two lists. Warning and FieldInfo declare the
 * same four text fields: section, field, message and record id.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Data
{
    using System.Collections.Generic;
    public class Info
    {
        public string MessageCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both stay null until assigned, and callers must
        /// check before iterating.
        /// </summary>
        public List<Warning> Warnings { get; set; }
        public List<FieldInfo> FieldInfoList { get; set; }
    }
    public class Warning
    {
        public string Section { get; set; }
        public string Field { get; set; }
        public string Message { get; set; }
        public string RecordId { get; set; }
    }
    public class FieldInfo
    {
        public string Section { get; set; }
        public string Field { get; set; }
        public string Message { get; set; }
        public string RecordId { get; set; }
    }
}
