/*
 * A recursive tree of organisation chart nodes. Each OrgChatItem has an id, a name, a data record
 * and a list of child nodes, so the tree can be any depth.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class OrgChatItem
    {
        public string id { get; set; }
        public string name { get; set; }

        public OrgChatDataItem data { get; set; }

        /// <summary>
        /// Holds further nodes of the same type; at a leaf it is null or empty.
        /// </summary>
        public List<OrgChatItem> children { get; set; }

    }

    public class OrgChatDataItem
    {
        public string level { get; set; }
        public string sup_no { get; set; }
        public string sup_name { get; set; }
        public string occupation { get; set; }
        public string email { get; set; }
        public string contact_no { get; set; }
        public string photo { get; set; }

        /// <summary>
        /// Extra field, key and description mappings, null until assigned.
        /// </summary>
        public List<OrgChartMapField> MapFields { get; set; }



    }

    public class OrgChartMapField
    {
        public string Field { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
    }
}
