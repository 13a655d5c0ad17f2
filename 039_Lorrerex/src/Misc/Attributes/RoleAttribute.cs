/*
 * Tags a class, at most once, with a roles string that is stored unchanged in Roles.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false)]
    public class RoleAttribute : System.Attribute
    {
        public string Roles { get; set; }

        public RoleAttribute(string roles)
        {
            Roles = roles;
        }
    }
}
