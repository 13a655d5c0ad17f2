/*
 * Extends the shared handler for the TimeSheet module, keeping a data table with a current-row
 * index and a time-sheet token that is either passed to the constructor or loaded on first read.
 */
using System.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Shared.Handlers.BaseHandler
    {
        public DataTable Table;
        public int CurrentRowIndex;

        private dynamic _token;

        public BaseHandler(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public BaseHandler(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken)
        {
            _token = timeSheetToken;
        }

        public TimeSheetToken TimeSheetToken
        {
            get
            {
                // If initialization yields null, the getter returns null and tries again on the
                // next read.
                if (_token == null)
                {
                    InitializeToken();
                }
                return _token;
            }
        }

        public DataRow CurrentRow
        {
            // Throws unless Table is set and CurrentRowIndex is within its rows.
            get { return Table.Rows[CurrentRowIndex]; }
        }

        protected override string Module()
        {
            return "TimeSheet";
        }

        public bool InitializeToken()
        {
            _token = Initialize<TimeSheetToken>();
            return (_token != null);
        }
    }
}
