/*
 * Builds the notice sent to a time sheet's approver. The address comes from the approver's
 * employee record, and the template data adds the sheet's period and a table of the listed
 * employees. GetData builds that table from the sheet's comma-separated employee numbers.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.NotifyBatch.Entry
{
    public class Entry : Notify
    {
        #region Constructor
        public Entry(CredentialToken credential, TimeSheetToken token) : base(credential, token) { }
        #endregion

        public override string GetTo(IItem iitem)
        {
            // The cast assumes every item passed in is a TimeSheetItem; any other IItem throws
            // InvalidCastException.
            var item = (TimeSheetItem)iitem;
            return this.Emp[item.Approver.EmpNo].EmailAddress;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (TimeSheetItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);

            // Dates are written day first as dd/MM/yyyy, with two-digit day and month and a
            // four-digit year.
            viewBag.Date = System.DateTime.Now.ToString("dd/MM/yyyy");
            viewBag.StartDate = item.StartDate.ToDateTime().ToString("dd/MM/yyyy");
            viewBag.EndDate = item.EndDate.ToDateTime().ToString("dd/MM/yyyy");
            viewBag.Entry = this.GetData(item);

            return viewBag;
        }

        public DataTable GetData(IItem iitem)
        {
            var item = (TimeSheetItem)iitem;
            DataTable table = new DataTable();
            table.Columns.Add("EmpNo");
            table.Columns.Add("EmpName");

            // Split does not trim, so "E1, E2" gives a second row keyed by " E2" with its leading
            // space.
            var emps = item.Employees.Split(',');

            foreach (var emp in emps)
            {
                var row = table.NewRow();
                row["EmpNo"] = emp;
                row["EmpName"] = this.Emp[emp].EmpName;
                table.Rows.Add(row);
            }

            return table;
        }

    }
}
