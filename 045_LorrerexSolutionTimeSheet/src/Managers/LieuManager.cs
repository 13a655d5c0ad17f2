/*
 * Keeps lieu leave records in step with their timesheets. `UpdateChanges` and `Approve` load the
 * timesheet through `TimeSheetManager`. They then insert, update or delete the linked lieu record,
 * found by `LinkId` = timesheet id, depending on the lieu flag and an "Approved..." status.
 * `UpdateChanges` also copies overtime hours into the timesheet, then re-runs `ProcessManager` and
 * saves. `Verify` blocks an action once the lieu record carries a reference.
 */
using System;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;

using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Tokens;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using LieuHandler = Lorrerex.Solution.TimeSheet.Handlers.LieuHandler;
using LieuEntity = Lorrerex.Solution.Shared.Entities.LieuEntity;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    [Handler("LieuManager")]
	public class LieuManager : BaseManager, ILieuManager
	{
        public LieuManager(CredentialToken credentialToken) : base(credentialToken) { }

        public LieuManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken) : base(credentialToken,timeSheetToken) { }
        
        /// <summary>
        /// Counts expiry from the leave date. With `No` "14" and unit " d ", the result is 14 days
        /// later; any other unit is treated as months. With no `No` configured, the default is one
        /// month.
        /// </summary>
        private DateTime GetExpiredDate(DateTime date)
        {
            if (!string.IsNullOrEmpty(TimeSheetToken.LieuExpiredDate_No))
            {
                int no = TimeSheetToken.LieuExpiredDate_No.ToInt();
                if (TimeSheetToken.LieuExpiredDate_Unit.ToUpper().Trim() == "D")
                    return date.AddDays(no);
                else
                    return date.AddMonths(no);
            }
            else
                return date.AddMonths(1);
        }

        /// <summary>
        /// Creates an already-approved lieu record from the timesheet's lieu day and hours;
        /// `timesheet.Date` must be set because `.Value` is read.
        /// </summary>
        private int Insert(TimeSheetEntity timesheet)
        {
            var lieu = new LieuEntity();
            lieu.LinkId = timesheet.Id;
            lieu.EmpNo = timesheet.EmpNo;
            lieu.LeaveCode = TimeSheetToken.LieuCode;
            lieu.LeaveDate = timesheet.Date;
            lieu.LvDay = timesheet.Lieu.Day;
            lieu.LvHour = timesheet.Lieu.Hours;
            lieu.ExpiredDate = GetExpiredDate(timesheet.Date.Value);
            lieu.Approval = "Y";
            lieu.AdjuType = "1";
            
            return (new LieuHandler(this.CredentialToken)).Insert(lieu);
        }

        public virtual int UpdateChanges(int id, string status, LieuItem item, object obj = null)
        {
            var mgr = new TimeSheetManager(this.CredentialToken);
            var timesheet = mgr.GetEntity(id);

            // The lieu flag is set to "Y" or blank after `PendingBlank` and before any lieu record
            // is touched.
            mgr.PendingBlank(timesheet, status);
            timesheet.Lieu.IsLieu = item.isLieu ? "Y" : "";

            var handler = new LieuHandler(this.CredentialToken);
            var param = new LieuParam() { Query = { LinkId = timesheet.Id } };
            var lieu = handler.GetEntity(param);
            if (item.isLieu)
            {
                foreach (var ot in item.Ot)
                {
                    // The key "PH_HRS", in any case, goes to public-holiday hours; every other key
                    // must already exist in `Overtime.Items`.
                    if (ot.Key.ToUpper() == "PH_HRS")
                    {
                        timesheet.PublicHoliday.Hours = ot.Value;
                    }
                    else
                    {
                        timesheet.Overtime.Items[ot.Key].Hour = ot.Value;
                    }
                }
                timesheet.Lieu.Hours = item.LieuHours;
                // A lieu record exists only for approved timesheets: it is inserted or refreshed
                // here, and deleted when the status is anything else or the lieu flag is off.
                if (timesheet.Status.StartsWith("Approved"))
                {
                    if (!lieu.Id.HasValue)
                        Insert(timesheet);
                    else
                        Update(lieu, timesheet);
                }
                else
                {
                    handler.Delete(timesheet.Id.Value);
                }
            }
            else
            {
                handler.Delete(timesheet.Id.Value);
            }

            // Re-runs processing on the edited timesheet so the saved entity reflects the new
            // hours; `mgr.Update` gives the method's result.
            var ent = new ProcessManager(this.CredentialToken, this.TimeSheetToken).Process(timesheet);
            return mgr.Update(ent, obj);
        }

        /// <summary>
        /// Only the day and hour amounts are refreshed; the other fields of the existing lieu
        /// record are kept.
        /// </summary>
        private int Update(LieuEntity lieu, TimeSheetEntity timesheet)
        {
            lieu.LvDay = timesheet.Lieu.Day;
            lieu.LvHour = timesheet.Lieu.Hours;
            return (new LieuHandler(this.CredentialToken)).Update(lieu);
        }

		public virtual int Approve(int? id)
		{
			int ret = 0;

			var mgr = new TimeSheetManager(this.CredentialToken);
			var timesheet = mgr.GetEntity(id);

			// A lieu timesheet that is not yet approved changes nothing and returns 0. A non-lieu
			// timesheet has its lieu record removed, but 0 is still returned.
			if (timesheet.Lieu.IsLieu == "Y")
			{
				var param = new LieuParam() { Query = { LinkId = id } };
				var handler = new LieuHandler(this.CredentialToken);
				var lieu = handler.GetEntity(param);
				if (timesheet.Status.StartsWith("Approved"))
				{
					if (!lieu.Id.HasValue)
						ret = Insert(timesheet);
					else
						ret = Update(lieu, timesheet);
				}
			}
			else
			{
				this.Reject(id);
			}
			return ret;
		}

        public virtual int Reject(int? id)
        {
            var handler = new LieuHandler(this.CredentialToken);
            return handler.Delete(id.Value);
        }

		public int Verify(int? id)
		{
			var handler = new LieuHandler(this.CredentialToken);
			var param = new LieuParam() { Query = { LinkId = id } };   
			var lieu = handler.GetEntity(param);
			return this.Verify(lieu);
		}

        /// <summary>
        /// Returns -1 with an error message when the lieu record has a non-blank `Reference`,
        /// meaning the leave has been used; otherwise returns 0.
        /// </summary>
        private int Verify(LieuEntity lieu)
        {
            if (lieu != null && !string.IsNullOrEmpty(lieu.Reference.Trim()))
            {
				this.ErrMsg = "Not allowed to perform this action. OIL Leave has been utilized.";
                return -1;
            }
			return 0;
        }
	}
}
