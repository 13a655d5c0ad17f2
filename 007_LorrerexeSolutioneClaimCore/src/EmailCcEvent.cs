/*
 * Names two approval outcomes, numbered from 1, under the Email Notification region.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    #region Email Notification
    public enum EmailCcEvent
    {
        OnApproved = 1,
        OnRejected = 2
    }
    #endregion 
}
