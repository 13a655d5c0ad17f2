/*
 * Extends the shared notification base with employee lookups that are created lazily. Each
 * constructor only forwards its credential, token and template id to the base. Each of the four
 * protected properties builds its helper from the base CredentialToken the first time it is read,
 * then returns that same instance on later reads from this object.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Notify;
using static Lorrerex.Solution.Shared2.Handlers.BaseHandler;

namespace Lorrerex.Solution.Shared2.Notify
{
    public class BaseNotify : Lorrerex.Solution.Shared.Notify.BaseNotify
    {
        /// <summary>
        /// These cache fields stay null until their property is first read, and nothing else in
        /// this class assigns them.
        /// </summary>
        private Employees _emps;
        private EmployeesAliasName _empsNameAlias;
        private EmployeesDepartment _empsDepartment;
        private EmployeesEmail _empsEmail;

        public BaseNotify(CredentialToken credential) : base(credential)
        {
        }

        public BaseNotify(CredentialToken credential, BaseToken token) : base(credential, token)
        {
        }

        public BaseNotify(CredentialToken credential, BaseToken token , string templateId) : base(credential,token, templateId)
        {
        }


        protected Employees Emps
        {
            // The null check means at most one Employees is created per notify object, unless the
            // field is cleared elsewhere.
            get { if(_emps == null) _emps = new Employees(base.CredentialToken); return _emps; }
        }

        protected EmployeesAliasName EmpsAliasName
        {
            get { if(_empsNameAlias == null) _empsNameAlias = new EmployeesAliasName(base.CredentialToken); return _empsNameAlias; }
        }

        protected EmployeesDepartment EmpsDepartment
        {
            get { if(_empsDepartment == null) _empsDepartment = new EmployeesDepartment(base.CredentialToken); return _empsDepartment; }
        }

        protected EmployeesEmail EmpsEmail
        {
            get { if(_empsEmail == null) _empsEmail = new EmployeesEmail(base.CredentialToken); return _empsEmail; }
        }
    }
}
