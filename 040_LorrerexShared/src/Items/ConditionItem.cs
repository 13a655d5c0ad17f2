namespace Lorrerex.Shared.Items
{
    /// <summary>A column and the value a record must have in it.</summary>
    public class ConditionItem
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
