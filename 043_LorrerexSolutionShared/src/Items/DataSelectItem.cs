/*
 * Serializable description of one selectable list, holding its options, current selection and an
 * enabled flag.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    [System.Serializable()]
    public class DataSelectItem
    {
        public int Index { get; set; }
        public string Description { get; set; }
        public List<ValueTextItem> Data { get; set; }
        public string SelectedValue { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Enabled starts true instead of the bool default of false. Data is left null.
        /// </summary>
        public DataSelectItem()
        {
            this.Enabled = true;
        }
    }
}
