using System.Collections.Generic;
using System.Dynamic;

namespace Lorrerex.Shared.Dynamic
{
    /// <summary>
    /// A dynamic object whose members live in Dictionary (member name → value).
    /// </summary>
    public class CustomExpando : DynamicObject
    {
        public IDictionary<string, object> Dictionary { get; } = new Dictionary<string, object>();

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return Dictionary.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Dictionary[binder.Name] = value;
            return true;
        }
    }
}
