/*
 * Feedback mail content added to BaseDataItem: subject, body, reference number and a list of
 * tuples, each pairing a byte array with a string.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class FeedbackMailItem : BaseDataItem
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string RefNo { get; set; }
        public List<System.Tuple<byte[], string>> File { get; set; }
    }
}
