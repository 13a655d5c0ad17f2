namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// List item usage the combo box to add XML value
    /// </summary>
    public class LstItem
    {
        /// <summary>
        /// Value and Text are separate so the shown label can differ from the stored value.
        /// </summary>
        public string Value { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Marks the entry to preselect in the combo box.
        /// </summary>
        public bool DefaultValue { get; set; }
    }
}
