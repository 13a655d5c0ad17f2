/*
 * Gives casual labour entities a local base type that passes table and key names to the shared
 * scanner entity.
 */
using Lorrerex.Solution.Shared.Scanner.Entities;

namespace Lorrerex.Solution.CasualLabour.Entities {
    public class BaseEntity : Shared.Scanner.Entities.BaseEntity {
        public BaseEntity(string table, string key) : base(table, key) {
        }

        public BaseEntity() {
        }
    }
}
