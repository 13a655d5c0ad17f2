namespace Lorrerex.Shared.Items
{
    /// <summary>One mapped column of a BaseEntity, with its audit settings and its changed value.</summary>
    public class FieldItem
    {
        public string Description { get; set; }
        public bool TrackChanges { get; set; }
        public int Key { get; set; }
        public string CodeCategory { get; set; }
        public string DisplayField { get; set; }
        public bool HasChanges { get; set; }
        public object Value { get; set; }
        public bool ReadOnly { get; set; }
    }
}
