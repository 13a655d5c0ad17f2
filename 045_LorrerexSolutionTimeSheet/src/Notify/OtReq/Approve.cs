/*
 * Builds the notification sent when an OtReq2Item is approved, by overriding the Notify members
 * for the template path, subject, sender, recipients, view data and link. The item passed to each
 * override must be an OtReq2Item, or the cast throws. The requester receives the mail, and the
 * person who submitted it is copied.
 */
using System;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Notify.OtReq
{
    public class Approve : Notify
    {

        #region ctor
        public Approve(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {
        }
        #endregion

        #region Abstract
        public override string TemplateName
        {
            get { return "OtReq\\Approve.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "OT Request Has Been Approved";
        }

        public override string GetFrom(IItem iitem)
        {
            // An empty or null ApproveSender falls back to the acting user's own address, looked
            // up by their EmpNo.
            string from = TimeSheetToken.ApproveSender;
            if (string.IsNullOrEmpty(from))
            {
                from = this.EmpEmail[this.CredentialToken.EmpNo];
            }
            return from;
        }

        public override string GetTo(IItem iitem)
        {
            OtReq2Item timeSheetItem = (OtReq2Item)iitem;

            return this.EmpEmail[timeSheetItem.OtReq.EmpNo];
        }

        public override string GetCc(IItem iitem)
        {
            OtReq2Item timeSheetItem = (OtReq2Item)iitem;

            return this.EmpEmail[timeSheetItem.OtReq.SubmittedBy];
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            OtReq2Item timeSheetItem = (OtReq2Item)iitem;

            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.Data = this.GetData(iitem);

            // A name of "NONE", in any letter case, means the user ID is shown. Otherwise the
            // first non-null of EmpName, EmpNo and UserId is used.
            if (this.CredentialToken.EmpName != null && this.CredentialToken.EmpName.ToUpper() == "NONE")
            {
                viewBag.ApprovedByName = this.CredentialToken.UserId;
            }
            else
            {
                viewBag.ApprovedByName = this.CredentialToken.EmpName ?? this.CredentialToken.EmpNo ?? this.CredentialToken.UserId;
            }

            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            ((BaseDataItem)iitem).Url = null;
        }
        #endregion
    }
}
