/*
 * Supplies the Push base with the overtime-requisition rejection notice: its template name, a
 * fixed subject line, and its recipient, which is the employee number stored on the requisition
 * itself.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Push.OtReq
{
    public class Reject : Push
    {
        public Reject(CredentialToken credential, TimeSheetToken token) : base(credential, token) { }
        #region template
        public override string TemplateName
        {
            get
            {
                return "RejectOtReq.aspx";
            }
        }
        #endregion
        #region get subject
        public override string GetSubject(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            return "Overtime Requisition Has Been Rejected";
        }
        #endregion
        #region get to
        public override string GetTo(IItem iitem)
        {
            // The cast throws InvalidCastException for any item that is not an OtReq2Item. The
            // rejection goes back to the requisition's EmpNo.
            OtReq2Item item = (OtReq2Item)iitem;
            return item.OtReq.EmpNo;
        }
        #endregion
    }
}
