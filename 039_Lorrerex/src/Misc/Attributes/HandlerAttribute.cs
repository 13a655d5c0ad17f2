/*
 * Tags a class, at most once, with one string value that is given at construction and exposed
 * through Value.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false)]
    public class HandlerAttribute : System.Attribute
    {
        public string Value
        {
            get;
            set;
        }
        public HandlerAttribute(string value)
        {
            Value = value;
        }
    }
}
