/*
 * Log report data adding a nullable Id, a sender defaulting to empty, and an optional attachment
 * held as a string and byte array pair.
 */
using System;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared2.Items
{
    public class LogReportItem : BaseDataItem
    {
        public int? Id;
        public string Sender = "";
        public Tuple<string, byte[]> Attachment = null;
    }
}
