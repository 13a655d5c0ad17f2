/*
 * Card-list data: a list with a code and name holding cards, each with an image URL, a code and
 * its own list of fields carrying a name, field, value and category.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared2.Items
{
    public class CardList
    {
        public string Code;
        public string Name;

        public List<CardItem> Items;

        public class FieldItem
        {
            public string Name { get; set; }
            public string Field { get; set; }
            public string Value { get; set; }
            public string Category { get; set; }
        }

        public class CardItem
        {
            public string ImageUrl;
            public string Code;
            public List<FieldItem> Items;
        }
    }
}
