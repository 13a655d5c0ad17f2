/*
 * Fails a casual labour item whose RateDetails is null, setting Validate to status -1 with the
 * employee's name in the message. ValidateManager.ValidateSave returns that result.
 */
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    public class Rate : BaseValidate
    {
        #region CONSTRUCTOR

        public Rate(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region PUBLIC METHODS

        public bool Check(CasualLabourItem itm)
        {
            if ((itm.RateDetails == null))
                {
                    Validate.Status = -1;
                    Validate.Message = "Rate is not setup. (" + itm.Employee.EmpName + ")";

                    return false;
                }
                else
                    return true;
        }

        #endregion
    }
}
