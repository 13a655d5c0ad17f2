/*
 * Pairs a string Value with a list of string Items, which starts empty.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class AdjustEntity
    {
        public string Value { set; get; }
        public List<string> Items = new List<string>();
    }
}
