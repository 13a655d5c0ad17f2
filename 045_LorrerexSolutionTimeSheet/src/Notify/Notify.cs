using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    /// <summary>
    /// Time-sheet notification that adds the related TimeSheetToken to the credential kept by
    /// BaseNotify.
    /// </summary>
    public class Notify : BaseNotify
    {
        #region [ Constructor ]
        /// <summary>UsrCredentialへの参照を初期化する</summary>
        /// <param name="credential">UsrCredential</param>
        public Notify(CredentialToken credential) : base(credential) { }

        /// <summary>UsrCredentialへの参照を初期化する</summary>
        /// <param name="credential">UsrCredential</param>
        /// <param name="token">TimeSheetToken</param>
        public Notify(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {
            // The token is kept as passed (also as the base's Token, which the notifiers read), and null is accepted.
            TimeSheetToken = token;
        }
        #endregion

        #region [ Property ]
        public TimeSheetToken TimeSheetToken { get; set; }
        #endregion
    }
}
