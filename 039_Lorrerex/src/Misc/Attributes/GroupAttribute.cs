/*
 * Tags a property, at most once, with a group name that is passed to the constructor and read
 * through Name.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Property, AllowMultiple = false)]
    public class GroupAttribute : System.Attribute
    {
        public string Name
        {
            get;
            set;
        }
        public GroupAttribute(string name)
        {
            Name = name;
        }
    }
}
