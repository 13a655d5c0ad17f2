/*
 * Concrete notification base that forwards both constructor forms to BaseNotify; Feedback and
 * FeedbackReplied derive from it.
 */
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Notify
{
    public class Notify : BaseNotify
    {
        public Notify(CredentialToken credential) : base(credential) { }
        public Notify(CredentialToken credential, BaseToken token) : base(credential, token) { }
    }
}
