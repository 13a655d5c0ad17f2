/*
 * Holds a leave scheme, a DateTime that defaults to DateTime.MinValue, and a cut-off kept as a
 * string.
 */
using System;
using System.Web;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.Item
{
    public class PromoteEntity
    {
        public string LeaveScheme { get; set; }
        public DateTime Date { get; set; }
        public string CutOff { get; set; }
    }
}
