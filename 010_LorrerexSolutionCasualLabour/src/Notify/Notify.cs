/*
 * Supplies the casual-labour details for a shared notification base class. Its overrides read the
 * record id, add casual-labour, employee, event and shift fields to the template view bag, and
 * build the approval link for an approver. Every override casts the incoming IItem to
 * CasualLabourItem or BaseDataItem, so any other item type throws InvalidCastException.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    public class Notify : Lorrerex.Solution.Shared.Notify.BaseNotify
    {
        /// <summary>
        /// The token is kept again under its concrete type so the overrides can read casual-labour
        /// settings such as UrlText.
        /// </summary>
        public Notify(CredentialToken credential, CasualLabourToken casualLabourToken) : base(credential, casualLabourToken) 
        {
            CasualLabourToken = casualLabourToken;
        }

        public CasualLabourToken CasualLabourToken { get; set; }

        public override string GetRecordId(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            return item.RecordId; 
        }

        /// <summary>
        /// Adds fields on top of the base view bag. Employee, Event and Shift must be non-null or
        /// this throws NullReferenceException.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;

            dynamic viewbag = base.GetViewBag(iitem);

            viewbag.EmpNo = item.CasualLabour.EmpNo;
            viewbag.EmpName = item.Employee.EmpName;
            viewbag.EmpType = item.CasualLabour.EmpType;
            // A null Date stays null, while null shift times become empty strings; a shift
            // starting at 7.5 hours renders as "07:30:00".
            viewbag.Date = item.CasualLabour.Date?.ToString("dd/MM/yyyy");
            viewbag.EventCode = item.Event.EventCode;
            viewbag.ShiftStartTime = item.Shift.StartTime?.ToString(@"hh\:mm\:ss") ?? "";
            viewbag.ShiftEndTime = item.Shift.EndTime?.ToString(@"hh\:mm\:ss") ?? "";
            viewbag.CostCentreCode = item.CasualLabour.CostCentreCode;
            viewbag.LocationCode = item.CasualLabour.LocationCode;
            viewbag.PaidTimeIn = item.CasualLabour.TimeIn;
            viewbag.PaidTimeOut = item.CasualLabour.TimeOut;

            return viewbag;
        }

        /// <summary>
        /// The base fills the URL first and these assignments then override it. The text changes
        /// only when UrlText is non-empty. Role "sup" and location "ApproveCasualLabour" point the
        /// link at the approval page, with credentials taken from the item's primary approver.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
            base.SetUrl(iitem);

            UrlItem url = ((BaseDataItem)iitem).Url;
            if(!string.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
            url.Module = CredentialToken.Module;
            url.Role = "sup";
            url.Location = "ApproveCasualLabour";

            url.UserId = ((BaseDataItem)iitem).Approver.EmpNo;
            url.LoginId = ((BaseDataItem)iitem).Approver.LoginId;
            url.Pwd = new Shared.Managers.EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(((BaseDataItem)iitem).Approver.EmpNo);
        }

        /// <summary>
        /// Same link for one member of an approver group: UserId, LoginId and Pwd come from the
        /// given approver rather than from the item's Approver.
        /// </summary>
        public override void SetUrl(IItem iitem, Shared.Managers.Approval.Approver approver)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;

            base.SetUrl(iitem);

            UrlItem url = ((BaseDataItem)iitem).Url;
            if (!string.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
            url.Role = "sup";
            url.Location = "ApproveCasualLabour";
            url.UserId = approver.EmpNo;
            url.LoginId = approver.LoginId;
            url.Pwd = new Shared.Managers.EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(approver.EmpNo);
        }
    }
}
