/*
 * Defines two event values, Approve as 1 and Reject as 2, with no member for zero.
 */
namespace Lorrerex.eSolution.eClaim.Business
{
    public enum EmailSendEvent
    {
        Approve = 1,
        Reject = 2
    }
}
