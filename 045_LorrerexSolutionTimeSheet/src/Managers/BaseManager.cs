/*
 * Declares the shared base for time-sheet managers, exposing the two `BaseHandler` constructors:
 * credentials alone, or credentials plus a time-sheet token.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers
{
	public class BaseManager : BaseHandler
	{
        public BaseManager(CredentialToken credentialToken) : base(credentialToken) { }

        public BaseManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken,timeSheetToken) { }
	}
}
