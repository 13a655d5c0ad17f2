/*
 * Holds three boolean flags for leave, off and odd, each false until set.
 */
namespace Lorrerex.Solution.TimeSheet.Items
{
    public class ConditionItem
    {
        public bool IsLeave = false;
        public bool IsOff = false;
        public bool IsOdd = false;
    }

}
