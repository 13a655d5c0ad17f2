/*
 * Builds the timesheet rejection mail from a TimeSheetItem. The first timesheet entry sets the
 * recipient and the CC, and GetData turns every entry into a sorted DataTable for the template.
 * Every override casts its item to TimeSheetItem and throws if it is some other type.
 */
using System.Data;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    public class Reject : Notify
    {
        #region ctor
        public Reject(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }
        #endregion

        #region Abstract
        public override string TemplateName
        {
            get { return "Reject.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "TimeSheet Has Been Rejected.";
        }

        public override string GetFrom(IItem iitem)
        {
            // Falls back to the acting user's address when no ApproveSender is configured.
            string from = TimeSheetToken.ApproveSender;
            if (string.IsNullOrEmpty(from))
            {
                from = this.EmpEmail[this.CredentialToken.EmpNo];
            }
            return from;
        }

        public override string GetTo(IItem iitem)
        {
            TimeSheetItem timeSheetItem = (TimeSheetItem)iitem;

            // Only the first entry's employee is mailed, so TimeSheets must hold at least one
            // entry or indexing fails.
            return this.EmpEmail[timeSheetItem.TimeSheets[0].EmpNo];
        }

        public override string GetCc(IItem iitem)
        {
            TimeSheetItem timeSheetItem = (TimeSheetItem)iitem;

            string cc = string.Empty;

            // When SubmittedBy is null or empty, the CC stays an empty string and no lookup is
            // made.
            if (!string.IsNullOrEmpty(timeSheetItem.TimeSheets[0].SubmittedBy))
            {
                cc = this.EmpEmail[timeSheetItem.TimeSheets[0].SubmittedBy];
            }
            return cc;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            TimeSheetItem timeSheetItem = (TimeSheetItem)iitem;

            dynamic viewBag = base.GetViewBag(timeSheetItem);
            // EmpName is used as it is, with none of the NONE/UserId fallback that the approval
            // mail applies.
            viewBag.ApprovedByName = this.CredentialToken.EmpName;
            viewBag.Data = this.GetData(timeSheetItem);

            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            ((BaseDataItem)iitem).Url = null;
        }
        #endregion

        /// <summary>
        /// Returns one string row per timesheet entry, in the column names the template reads.
        /// </summary>
        public DataTable GetData(IItem iitem)
        {
            TimeSheetItem timeSheetItem = (TimeSheetItem)iitem;

            DataTable data = new DataTable();
            data.Columns.Add("EmpNo");
            data.Columns.Add("EmpName");
            data.Columns.Add("Date");
            data.Columns.Add("WorkGroup");
            data.Columns.Add("Shift");
            data.Columns.Add("TimeIn");
            data.Columns.Add("TimeOut");
            data.Columns.Add("SupRemark");

            // Sorting by EmpNo and then Date groups each employee's days together. For example,
            // entries (E2, 1st), (E1, 3rd), (E1, 2nd) come out as E1 2nd, E1 3rd, E2 1st.
            foreach (TimeSheetEntity entity in timeSheetItem.TimeSheets.OrderBy(o => o.EmpNo).ThenBy(o => o.Date).ToList())
            {
                DataRow row = data.NewRow();
                row["EmpNo"] = entity.EmpNo;
                row["EmpName"] = entity.EmpName;
                // Date.Value throws if an entry has no date. Dates are rendered day-first, for
                // example 05/03/2024.
                row["Date"] = entity.Date.Value.ToString("dd/MM/yyyy");
                row["WorkGroup"] = entity.WorkGroup;

                // The actual shift, when recorded, takes precedence over the planned Shift.
                if (string.IsNullOrEmpty(entity.ActualShift))
                {
                    row["Shift"] = entity.Shift;
                }
                else
                {
                    row["Shift"] = entity.ActualShift;
                }


                // Missing times become empty strings, so the cell is never left unset.
                row["TimeIn"] = entity.TimeIn.HasValue ? entity.TimeIn.Value.ToString(@"hh\:mm") : "";
                row["TimeOut"] = entity.TimeOut.HasValue ? entity.TimeOut.Value.ToString(@"hh\:mm") : "";
                row["SupRemark"] = entity.SupRemark;

                data.Rows.Add(row);
            }

            return data;
        }

    }
}
