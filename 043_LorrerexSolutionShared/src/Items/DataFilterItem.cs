/*
 * Serializable filter holding map field groupings plus lists of selected employee values, their
 * texts, and unselected values.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    [Serializable]
    public class DataFilterItem
    {
        public List<MapFieldItem> MapFieldGrouping { get; set; }
        public List<string> EmpSelectedValues { get; set; }
        public List<string> EmpSelectedTexts { get; set; }
        public List<string> EmpUnSelectedValues { get; set; }
    }
}
