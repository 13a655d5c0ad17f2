/*
 * Builds notification content for overtime requests by casting each incoming item to OtReq2Item.
 * SetUrl adjusts the item's link, and GetData flattens the item's overtime requests into a
 * DataTable of display strings and numbers. Each row combines a request with its shift start and
 * end times, found in the item's shift list, and an approver name taken from the current
 * credential or the item's approver list. The timesheet token passed to the constructor supplies
 * optional link text.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Notify.OtReq
{
    public class Notify : BaseNotify
    {
        public Notify(CredentialToken credential, TimeSheetToken timesheetToken)
            : base(credential)
        {
            this.TimeSheetToken = timesheetToken;
        }

        public TimeSheetToken TimeSheetToken { set; get; }

        /// <summary>
        /// Any item that is not an OtReq2Item makes the cast throw InvalidCastException before the
        /// base view bag is built.
        /// </summary>
        public override Object GetViewBag(IItem iitem)
        {
            var item = (OtReq2Item)iitem;

            return base.GetViewBag(iitem);
        }

        public override void SetUrl(IItem iitem)
        {
            var item = (OtReq2Item)iitem;

            // The base call runs first, so the Text, Module and Flow assigned below overwrite
            // whatever values it leaves on item.Url.
            base.SetUrl(iitem);

            var url = item.Url;

            // An empty or null UrlText leaves the existing link text unchanged.
            if (!String.IsNullOrEmpty(this.TimeSheetToken.UrlText))
            {
                url.Text = this.TimeSheetToken.UrlText;
            }

            url.Module = this.CredentialToken.Module;
            url.Flow = "otreq";
        }

        /// <summary>
        /// Every column is added without a type, so each holds strings, and the ReqHrs to
        /// BreakTiHrs values are stored in their string form.
        /// </summary>
        public DataTable GetData(IItem iitem)
        {
            var item = (OtReq2Item)iitem;
            var table = new DataTable();

            table.Columns.Add("Status");
            table.Columns.Add("EmpNo");
            table.Columns.Add("EmpName");
            table.Columns.Add("Date");
            table.Columns.Add("WorkGroup");
            table.Columns.Add("Shift");
            table.Columns.Add("ShiftIn");
            table.Columns.Add("ShiftOut");
            table.Columns.Add("TimeIn");
            table.Columns.Add("TimeOut");
            table.Columns.Add("ReqHrs");
            table.Columns.Add("ReqTiHrs");
            table.Columns.Add("DeductedHrs");
            table.Columns.Add("BreakHrs");
            table.Columns.Add("BreakTiHrs");
            table.Columns.Add("Remark");
            table.Columns.Add("SupRemark");
            table.Columns.Add("SubmittedDate");
            table.Columns.Add("SubmittedBy");
            table.Columns.Add("ApprovedDate");
            table.Columns.Add("ApprovedBy");
            table.Columns.Add("ApprovedByName");

            // Rows come out grouped by employee number and, within each employee, in date order.
            foreach (var otReq in item.OtReqs.OrderBy(o => o.EmpNo).ThenBy(o => o.Date).ToList())
            {
                var status = otReq.Status;
                var shiftIn = String.Empty;
                var shiftOut = String.Empty;
                var approvedDate = String.Empty;

                // Status codes with no entry in ApprovalStatusText are shown as the raw code.
                if (Resource.ApprovalStatusText.ContainsKey(status))
                {
                    status = Resource.ApprovalStatusText[status];
                }

                // Unapproved requests show a one-based stage after the status, so stage 1 gives
                // "text (2)".
                if (!otReq.IsApproved)
                {
                    status = status + " (" + (otReq.Stage.ToInt() + 1).ToString() + ")";
                }

                if (item.Shifts != null)
                {
                    // A shift matches on both work group and shift code, compared after trimming.
                    // Find returns the first match, and with no match both shift times stay empty.
                    var shfitItem = item.Shifts.Find(s => s.WorkGroup.ToTrim() == otReq.WorkGroup.ToTrim() && s.Shift.ToTrim() == otReq.ShiftCode.ToTrim());

                    if (shfitItem != null)
                    {
                        if (shfitItem.TimeIn.HasValue)
                        {
                            shiftIn = shfitItem.TimeIn.Value.ToString(@"hh\:mm");
                        }

                        if (shfitItem.TimeOut.HasValue)
                        {
                            shiftOut = shfitItem.TimeOut.Value.ToString(@"hh\:mm");
                        }
                    }
                }

                // A null ApprovedDate leaves the column as an empty string instead of a date.
                if (otReq.ApprovedDate.HasValue)
                {
                    approvedDate = otReq.ApprovedDate.Value.ToString(@"dd/MM/yyyy");
                }

                var row = table.NewRow();

                row["Status"] = status;
                row["EmpNo"] = otReq.EmpNo;
                row["EmpName"] = otReq.EmpName;
                // Date and SubmittedDate are read with .Value, so a request missing either one
                // throws InvalidOperationException.
                row["Date"] = otReq.Date.Value.ToString(@"dd/MM/yyyy");
                row["WorkGroup"] = otReq.WorkGroup;
                row["Shift"] = otReq.ShiftCode;
                row["ShiftIn"] = shiftIn;
                row["ShiftOut"] = shiftOut;

                // With no TimeIn or TimeOut value the cell is left unset, so the row holds DBNull
                // there rather than an empty string.
                if (otReq.TimeIn.HasValue)
                {
                    row["TimeIn"] = otReq.TimeIn.Value.ToString(@"hh\:mm");
                }

                if (otReq.TimeOut.HasValue)
                {
                    row["TimeOut"] = otReq.TimeOut.Value.ToString(@"hh\:mm");
                }

                row["ReqHrs"] = otReq.ReqHrs.ToDouble();
                row["ReqTiHrs"] = otReq.ReqTiHrs.ToDouble();
                row["DeductedHrs"] = otReq.DeductedHrs.ToDouble();
                row["BreakHrs"] = otReq.BreakHrs.ToDouble();
                row["BreakTiHrs"] = otReq.BreakTiHrs.ToDouble();
                row["Remark"] = otReq.Remark;
                row["SupRemark"] = otReq.SupRemark;
                row["SubmittedDate"] = otReq.SubmittedDate.Value.ToString(@"dd/MM/yyyy");
                row["SubmittedBy"] = otReq.SubmittedBy;
                row["ApprovedDate"] = approvedDate;
                row["ApprovedBy"] = otReq.ApprovedBy;
                // The raw approver number is the fallback name when neither lookup below finds a
                // name.
                row["ApprovedByName"] = otReq.ApprovedBy;

                // When the current user approved the request, their name comes from the credential
                // without searching the approver list.
                if (!String.IsNullOrEmpty(otReq.ApprovedBy) && otReq.ApprovedBy == this.CredentialToken.EmpNo)
                {
                    row["ApprovedByName"] = this.CredentialToken.EmpName;
                }
                else if (item.Approvers != null)
                {
                    // Find returns the first approver whose EmpNo equals ApprovedBy exactly, with
                    // no trimming.
                    var approver = item.Approvers.Find(a => a.EmpNo == otReq.ApprovedBy);

                    if (approver != null)
                    {
                        row["ApprovedByName"] = approver.EmpName;
                    }
                }

                table.Rows.Add(row);
            }

            return table;
        }
    }
}
