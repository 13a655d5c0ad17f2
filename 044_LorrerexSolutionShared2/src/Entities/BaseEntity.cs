/*
 * Passes the table and key straight to the Shared BaseEntity and adds nothing of its own.
 */
namespace Lorrerex.Solution.Shared2.Entities
{
    public class BaseEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public BaseEntity(string table, string key) : base(table, key) { }
    }
}
