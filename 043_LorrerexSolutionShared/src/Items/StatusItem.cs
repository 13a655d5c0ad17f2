/*
 * Submit type and status strings with an optional Stage number that is null when absent.
 */
using System;
using System.Web;

namespace Lorrerex.Solution.Shared.Items
{
    public class StatusItem
    {
        public string SubmitType { get; set; }
        public string Status { get; set; }
        public Nullable<int> Stage { get; set; }
    }
}
