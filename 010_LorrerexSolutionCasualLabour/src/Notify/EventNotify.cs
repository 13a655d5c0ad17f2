/*
 * Builds the content of an event approval notice. GetViewBag casts the item to EventItem, adds
 * event fields to the base view bag and attaches the table from GetShifts. The SetUrl overloads
 * point the item's link at the supervisor ApproveEvent screen, for the item's own approver or for
 * a given one. Each method casts its IItem, so only EventItem instances can be passed.
 */
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    public class EventNotify : BaseNotify
    {
        public EventNotify(CredentialToken credential, CasualLabourToken casualLabourToken)
            : base(credential, casualLabourToken)
        {
            CasualLabourToken = casualLabourToken;
        }

        public CasualLabourToken CasualLabourToken { get; set; }

        public override string GetRecordId(IItem iitem)
        {
            var i = (EventItem)iitem;
            return i.RecordId;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var i = (EventItem)iitem;

            var vb = base.GetViewBag(iitem);
            vb.EventTitle = i.Event.EventCode;
            // StartDate and EndDate are read through .Value, so an event missing either date
            // throws here; dates are written as day/month/four-digit year.
            vb.EventStartDate = i.Event.StartDate.Value.ToString("dd/MM/yyyy");
            vb.EventEndDate = i.Event.EndDate.Value.ToString("dd/MM/yyyy");
            vb.EventCostCentre = i.Event.CostCentreCode;
            vb.EventLocation = i.Event.LocationCode;
            vb.EventPax = i.Event.Pax;
            vb.EventDescription = i.Event.Description;

            vb.Shifts = GetShifts(iitem);

            return vb;
        }

        public override void SetUrl(IItem iitem)
        {
            base.SetUrl(iitem);
            var item = (BaseDataItem)iitem;
            var url = item.Url;
            // UrlText replaces the link text only when it is non-empty; otherwise the text left by
            // base.SetUrl stays.
            if (!string.IsNullOrEmpty(CasualLabourToken.UrlText))
                url.Text = CasualLabourToken.UrlText;
            url.Module = CredentialToken.Module;
            url.Role = "sup";
            url.Location = "ApproveEvent";
            url.UserId = item.Approver.EmpNo;
            url.LoginId = item.Approver.LoginId;
            // The password comes from a new EmpManager built from the same credential and token,
            // keyed by the approver's employee number.
            url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);
        }

        /// <summary>
        /// Takes the identity from the given approver instead of item.Approver, and does not assign
        /// url.Module.
        /// </summary>
        public override void SetUrl(IItem iitem, Shared.Managers.Approval.Approver approver)
        {
            base.SetUrl(iitem);
            var url = ((BaseDataItem)iitem).Url;
            if (!string.IsNullOrEmpty(CasualLabourToken.UrlText))
                url.Text = CasualLabourToken.UrlText;
            url.Role = "sup";
            url.Location = "ApproveEvent";
            url.UserId = approver.EmpNo;
            url.LoginId = approver.LoginId;
            url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(approver.EmpNo);
        }

        /// <summary>
        /// Columns added by name alone are string-typed. There is one row per shift, in the item's
        /// order; with no shifts the table is empty but keeps its five columns.
        /// </summary>
        public DataTable GetShifts(IItem iitem)
        {
            var i = (EventItem)iitem;
            var dt = new DataTable();
            dt.Columns.Add("StartTime");
            dt.Columns.Add("EndTime");
            dt.Columns.Add("Hour");
            dt.Columns.Add("Pax");
            dt.Columns.Add("Total");

            foreach (var shift in i.Shifts)
            {
                var dr = dt.NewRow();
                dr["StartTime"] = shift.StartTime.ToString();
                dr["EndTime"] = shift.EndTime.ToString();
                dr["Hour"] = shift.Hour;
                dr["Pax"] = shift.Pax;
                // Hours times head count, e.g. Hour 8 and Pax 3 give 24, stored as text like the
                // other columns.
                dr["Total"] = shift.Hour * shift.Pax;
                dt.Rows.Add(dr);
            }

            return dt;
        }
    }
}
