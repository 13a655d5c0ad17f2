/*
 * Get is declared as Save, so both share value 0 and compare equal.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public enum VStyleEventType
    {
        Save = 0,
        Set = 1,
        Get = Save
    }
}
