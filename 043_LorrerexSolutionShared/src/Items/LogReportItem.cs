
/*
 * Log report data added to BaseDataItem: a sender that starts empty, an optional Id, and one
 * attachment held as a string and byte array pair.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class LogReportItem : BaseDataItem
    {
        public string Sender = "";
        public int? Id;
        public System.Tuple<string, byte[]> Attachment;
    }
}
