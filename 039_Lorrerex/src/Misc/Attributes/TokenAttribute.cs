/*
 * Tags a property, at most once, with a token name and an index that defaults to 1. The
 * constructor does not set Category, so it stays null unless assigned by name.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Property, AllowMultiple = false)]
    public class TokenAttribute : System.Attribute
    {
        public string Name
        {
            get;
            set;
        }
        public int Index
        {
            get;
            set;
        }
        public string Category
        {
            get;
            set;
        }
        public TokenAttribute(string name, int index = 1)
        {
            Name = name;
            Index = index;
        }
    }
}
