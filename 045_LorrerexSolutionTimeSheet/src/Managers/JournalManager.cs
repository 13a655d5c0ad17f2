using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// The punches (journal) of the time sheet: read for an employee and recorded one scan at a time.
    /// </summary>
    public class JournalManager : BaseManager
    {
        public JournalManager(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(DateTime startDate, DateTime endDate, string empNo)
        {
            return new JournalHandler(CredentialToken).Get(startDate, endDate, empNo);
        }

        /// <summary>
        /// Records the scan as a journal row; the status is the new row's id.
        /// </summary>
        public ResultItem Scan(ScanItem itm)
        {
            var ent = new JournalEntity
            {
                EmpNo = itm.EmpNo,
                DateTime = (itm.Date + " " + itm.Time).ToDateTimeNull() ?? DateTime.Now,
                InOut = itm.InOut,
                JobNo = itm.JobNo,
                ActivityNo = itm.ActivityNo,
                TaskNo = itm.TaskNo,
                Location = itm.Location,
                Latitude = itm.Latitude,
                Longitude = itm.Longitude
            };
            return new ResultItem { Status = new JournalHandler(CredentialToken).Insert(ent) };
        }
    }
}
