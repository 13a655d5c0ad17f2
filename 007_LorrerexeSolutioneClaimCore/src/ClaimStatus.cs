namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Claim status codes as plain ints, so they can be compared with stored values.
    /// </summary>
    public class ClaimStatus
    {
        public const int Draft = 0;

        //Pending
        public const int Pending = 1;

        //Approved and updated into DB
        public const int Approved = 2;

        /// <summary>
        /// Draft is zero, so an unset int field reads as Draft.
        /// </summary>
        public const int Disapproved = 3;
    }
}
