/*
 * Serializable map field record whose properties carry Field attribute values such as CATEGORY,
 * GENRE and SORT_NO. Field maps to VALUE1, Key to VALUE2 and Description to VALUE3. Values has no
 * attribute.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Items
{
    [Serializable]
    public class MapFieldItem
    {
        [Field(@"CATEGORY")]
        public string Category { get; set; }

        [Field(@"GENRE")]
        public string Genre { get; set; }

        [Field(@"VALUE1")]
        public string Field { get; set; }

        [Field(@"VALUE2")]
        public string Key { get; set; }

        [Field(@"VALUE3")]
        public string Description { get; set; }

        public List<string> Values { get; set; }

        [Field("ROLE")]
        public string Role { get; set; }

        [Field("SORT_NO")]
        public string SortNo { get; set; }
    }
}
