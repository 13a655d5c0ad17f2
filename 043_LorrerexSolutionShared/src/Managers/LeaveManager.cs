/*
 * Reads and writes leave records made of one header (LeaveEntity) and its detail rows
 * (LeaveDetailsEntity), where each detail points to its header through LinkId. GetEntities loads
 * the headers, fetches all their details in one query and attaches them to each header. Sync
 * routes a changed or missing leave to Delete, Update or Insert. Update replaces details by
 * deleting and reinserting them, and Insert writes the header first so its new Id can be stamped
 * on the details. Write methods report through ResultItem, with Status 1 for success and -1 for a
 * caught exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared.Managers
{
    public class LeaveManager : BaseHandler
    {
        public LeaveManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public IEnumerable<LeaveItem> GetEntities(LeaveParam prm)
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);
            IEnumerable<LeaveEntity> leaves = handler.GetEntities(prm);

            // Returns null rather than an empty list when no header matches, so callers must check
            // for null.
            if (!leaves.Any()) return null;

            // Collecting every header Id lets one detail query serve all headers instead of one
            // query per leave.
            List<int?> prms = leaves.Select(leave => leave.Id).ToList();

            LeaveDetailsParam prm2 = new LeaveDetailsParam();
            prm2.Query.InLinkId = prms;
            // Details come back ordered by employee number and date, and the per-header filter
            // below keeps that order.
            prm2.OrderBy = LeaveDetailsParam.OrderBys.EmpNoDate;

            LeaveDetailsHandler handler2 = new LeaveDetailsHandler(CredentialToken);
            IEnumerable<LeaveDetailsEntity> details = handler2.GetEntities<LeaveDetailsEntity>(prm2);

            List<LeaveItem> items = new List<LeaveItem>();
            foreach (LeaveEntity leave in leaves)
            {
                LeaveItem item = new LeaveItem();
                item.Leave = leave;
                item.LeaveDetails = new List<LeaveDetailsEntity>();

                // Matches on LinkId. A detail whose LinkId matches no loaded header is dropped,
                // and a header without details gets an empty list, not null.
                IEnumerable<LeaveDetailsEntity> list = details.Where(e => leave.Id == e.LinkId);
                foreach (LeaveDetailsEntity detailEntity in list)
                    item.LeaveDetails.Add(detailEntity);

                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Checks for an existing detail row for the employee on that date and AM/PM half whose
        /// status is in the listed set, optionally narrowed by leave code. When module and id
        /// identify the record being edited, a hit on that same record is not counted as a clash.
        /// </summary>
        public bool Exist(string empNo, DateTime date, string amPm, string module, int? id, string leaveCode = "")
        {
            LeaveDetailsHandler handler = new LeaveDetailsHandler(CredentialToken);

            LeaveDetailsParam prm = new LeaveDetailsParam();
            prm.Query.EmpNo = empNo;
            prm.Query.Date = date;
            prm.Query.AmPm = amPm;

            // Only rows with one of these two statuses count as a clash.
            prm.Query.InStatus = new List<string>() { "P", "A" };

            if (!string.IsNullOrEmpty(leaveCode))
            {
                prm.Query.LeaveCode = leaveCode;
            }

            System.Data.DataTable dt = handler.Get(prm);

            if (dt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(module) && id.HasValue)
                {
                    // Only the first returned row is compared. For example, module "X" and id 5
                    // against a first row with ETC_LINK "X" and TRN_ID 5 gives false, and any
                    // other first row gives true.
                    if (dt.Rows[0]["ETC_LINK"].ToTrim() == module && dt.Rows[0]["TRN_ID"].ToIntNull() == id)
                        return false;
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks for an existing leave header. The employee number is always applied, and each
        /// other argument adds a filter only when supplied, so calling with just empNo tells
        /// whether that employee has any leave header at all.
        /// </summary>
        public bool Exist2(string empNo, int? id = null, string etcLink = "", DateTime? startDate = null, DateTime? endDate = null, string status = "", string leaveCode = "")
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);

            LeaveParam prm = new LeaveParam();
            prm.Query.EmpNo = empNo;
            if (id.HasValue)
                prm.Query.TrnId = id;
            if (!string.IsNullOrEmpty(etcLink))
                prm.Query.EtcLink = etcLink;
            if (startDate.HasValue)
                prm.Query.StartDate = startDate;
            if (endDate.HasValue)
                prm.Query.EndDate = endDate;
            if (!string.IsNullOrEmpty(status))
                prm.Query.Status = status;
            if (!string.IsNullOrEmpty(leaveCode))
                prm.Query.Leave = leaveCode;

            System.Data.DataTable dt = handler.Get(prm);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Loads the stored header by TrnId and copies leave onto it. A null leave deletes the
        /// stored record; otherwise the copied header is updated when it has an Id or inserted when
        /// it has none.
        /// </summary>
        public ResultItem Sync(int id, LeaveEntity leave = null, List<LeaveDetailsEntity> details = null)
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);

            LeaveParam prm = new LeaveParam();
            prm.Query.TrnId = id;
            LeaveEntity original = handler.GetEntity(prm);

            List<string> prms = new List<string>() { "ID" };
            // The copy targets original, so the steps below act on the loaded entity carrying the
            // new values.
            original.CopyValue(leave, prms);

            if (leave == null)
                return Delete(original);

            if(details == null)
            {
                // With no details given, one full-day detail is built on the start date. Period
                // uses yyyyMM, so a start date in March yields the four-digit year followed by 03.
                DateTime? date = original.StartDate;
                details = new List<LeaveDetailsEntity>() {
                    new LeaveDetailsEntity()
                    {
                        LinkId = original.Id,
                        TrnId = original.TrnId,
                        EtcLink = original.EtcLink,
                        Status = original.Status,
                        EmpNo = original.EmpNo, 
                        LeaveCode = original.LeaveCode,
                        Date = date,
                        Day = 1, 
                        Hour = 0, 
                        AmPm = original.AmPm,
                        Year = date.Value.Year,
                        Month = date.Value.Month,
                        Period = date.Value.ToString("yyyyMM")
                    }
                };
            }

            if (original.Id.HasValue)
                return Update(original, details);
            else
                return Insert(original, details);
        }

        public ResultItem Insert(LeaveEntity leave, IEnumerable<LeaveDetailsEntity> details, bool audit = false)
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);
            try
            {
                // The header is written first because its generated Id is the LinkId every detail
                // needs.
                int id = handler.InsertReturnId(leave, audit);

                handler.Sync(id);

                leave.Id = id;

                // A detail failure is returned to the caller instead of reporting the header as
                // inserted.
                ResultItem detailResult = this.InsertDetails(details, leave.Id, audit);
                if (detailResult.Status != 1)
                    return detailResult;

                return new ResultItem { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Sets LinkId on each detail only when id has a value, so a null id keeps whatever LinkId
        /// the entities already carry. Rows are inserted one at a time, and an exception ends the
        /// loop and returns Status -1.
        /// </summary>
        public ResultItem InsertDetails(IEnumerable<LeaveDetailsEntity> details, int? id, bool audit = false)
        {
            LeaveDetailsHandler handler = new LeaveDetailsHandler(CredentialToken);
            try
            {
                foreach (LeaveDetailsEntity ent in details)
                {
                    if (id.HasValue)
                        ent.LinkId = id;
                    handler.Insert(ent, audit);
                }

                return new ResultItem { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        public ResultItem Update(LeaveEntity ent, IEnumerable<LeaveDetailsEntity> details, bool audit = false)
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);
            try
            {
                // Details are replaced, not merged. All rows linked to the header are removed
                // before the header update, and the new set is inserted after it. ent.Id must have
                // a value, which Sync checks before calling.
                ResultItem deleteResult = this.DeleteDetails(ent.Id.Value, audit);
                if (deleteResult.Status != 1)
                    return deleteResult;

                handler.Update(ent, audit);

                ResultItem insertResult = this.InsertDetails(details, ent.Id, audit);
                if (insertResult.Status != 1)
                    return insertResult;

                return new ResultItem { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        public ResultItem Delete(LeaveEntity ent, bool audit = false)
        {
            LeaveHandler handler = new LeaveHandler(CredentialToken);
            try
            {
                
                    // Removes the header first and then every detail linked to its Id, which must
                    // have a value.
                    handler.Delete(ent, audit);

                    this.DeleteDetails(ent.Id.Value, audit);

                    return new ResultItem { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        public ResultItem DeleteDetails(int id, bool audit = false)
        {
            LeaveDetailsHandler handler = new LeaveDetailsHandler(CredentialToken);
            try
            {
                // Deletes every detail whose LinkId equals id.
                handler.DeleteByLinkId(id, false);

                return new ResultItem { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }
    }
}
