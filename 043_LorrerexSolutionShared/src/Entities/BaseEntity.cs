namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// Base of the Solution tables' entities: one table and its key column.
    /// </summary>
    public class BaseEntity : Lorrerex.Shared.Entities.BaseEntity
    {
        public BaseEntity(string table, string key) : base(table, key) { }

        public BaseEntity() { }
    }
}
