/*
 * Notification input added to BaseDataItem. It carries sender and recipient employees, transaction
 * ids, SQL text and variables, row and route filters, mail and layout values, mode, role and
 * flags.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Items
{
    public class NotifyItem : BaseDataItem
    {
        public EmpEntity Sender { get; set; }
        public EmpEntity Recipient { get; set; }
        /// <summary>
        /// A single id is nullable here. TransIds holds several ids and is null until assigned.
        /// </summary>
        public int? TransId;
        public List<string> TransIds;
        public string SqlData;
        public string SqlVariable;
        public string RowFilter;
        public string RouteTable;
        public string Value;
        /// <summary>
        /// Null unless a caller sets an argument array.
        /// </summary>
        public string[] Arguments;
        public string Flow;
        public string MailValue;
        public string MailValue2;
        public string LayoutValue;
        public string Mode;
        public string Role;
        public string CustomKey;
        public string MailSkip;
        public string NameSpace;
        public bool ExportFile { get; set; }
    }
}
