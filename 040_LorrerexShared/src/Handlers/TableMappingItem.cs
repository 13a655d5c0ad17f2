/*
 * Value type that names a table together with, as strings, an adapter type, a parameter type and
 * the assembly of each.
 */
namespace Lorrerex.Shared.Handlers
{
    public struct TableMappingItem
    {
        public string Table { get; set; }
        public string AdapterAssembly { get; set; }
        public string Adapter { get; set; }
        public string ParamAssembly { get; set; }
        public string Param { get; set; }
    }
}
