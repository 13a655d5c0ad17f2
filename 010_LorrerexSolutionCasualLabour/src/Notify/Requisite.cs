/*
 * Builds the requisition mail sent to the employee named in the item's Requestion. The view bag
 * carries the date, the start and end times, and the employee number and name for the template.
 * The sender is RequisitionSender when set, or else the signed-in user. SetUrl is overridden with
 * an empty body, so this mail gets no link setup at all. SetQrCode lets the base set up the QR
 * code first and then sets its content to a fixed sign-in address and its size.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    /// <summary>
    /// CasualLabour Requisition
    /// </summary>
    public class Requisite : Notify
    {
        /// <summary>
        /// Initializes a new instance of the Requisite class.
        /// </summary>
        public Requisite(CredentialToken credential, CasualLabourToken token) : base(credential, token){}

        /// <summary>
        /// Template Name
        /// </summary>
        public override string TemplateName { get { return "Requisite.aspx"; } }
        /// <summary>
        /// Subject
        /// </summary>
        public override string GetSubject(IItem iitem)
        {
            // The subject is fixed and ignores the item.
            return "Online CasualLabour Requisition.";
        }

        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            string s = CasualLabourToken.RequisitionSender;
            // An empty RequisitionSender falls back to the address of the employee in
            // CredentialToken.
            if (String.IsNullOrEmpty(s)) s = EmpEmail[CredentialToken.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // The requisition goes to the employee on the Requestion, not to an approver.
            string s = EmpEmail[item.Requestion.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            dynamic viewbag = base.GetViewBag(iitem);
            // Date.Value throws InvalidOperationException when Date has no value. The format gives
            // two-digit day and month with a four-digit year, separated by slashes.
            viewbag.Date = item.Requestion.Date.Value.ToString("dd/MM/yyyy");
            viewbag.StartTime = item.Requestion.StartTime;
            viewbag.EndTime = item.Requestion.EndTime;
            viewbag.EmpNo = item.Requestion.EmpNo;
            // The employee name comes from the Emp table, so Requestion.EmpNo must exist there.
            viewbag.EmpName = Emp[item.Requestion.EmpNo].EmpName;
            return viewbag;
        }

        /// <summary>
        /// Sets the URL.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
        }
        /// <summary>
        /// Sets the QR code.
        /// </summary>
        public override void SetQrCode(IItem iitem)
        {
            // The cast throws InvalidCastException unless the item is a CasualLabourItem.
            CasualLabourItem item = (CasualLabourItem)iitem;
            // Base setup runs first, so the values below replace anything it assigns.
            base.SetQrCode(iitem);
            // The QR code encodes a fixed sign-in page address.
            item.QrCode.Content = "http://203.0.113.2/SolutionTS/signin.aspx";
            // The image is set to 100 by 100 with a scale of 10.
            item.QrCode.ImageHeight = 100;
            item.QrCode.ImageWidth = 100;
            item.QrCode.Scale = 10;
        }
    }
}
