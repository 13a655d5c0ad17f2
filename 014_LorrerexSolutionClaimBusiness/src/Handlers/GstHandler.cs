/*
 * Manages GST records and tests whether a date range clashes with any stored one. Each method
 * creates its own GstAdapter on DbPointer. Read and insert failures are wrapped in a
 * CustomException tagged with the operation type, stored on the handler and thrown. Update and
 * delete failures are stored the same way but reported by returning -1. Insert, Update and Delete
 * call PrepareRecordAudit on the entity before the adapter writes it.
 */
#region

using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class GstHandler : BaseHandler
    {
        public GstHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Loads every GST row through an empty param and compares dates only, with the time of day
        /// dropped from both inputs. Two ranges overlap when each starts on or before the day the
        /// other ends, so end days are inclusive: a stored range of day 10 to day 20 and a new one
        /// of day 20 to day 25 overlap. Passing the id of the record being edited skips its own
        /// row.
        /// </summary>
        public bool IsDateOverlapped(int id, DateTime startDate, DateTime endDate)
        {
            bool overlapped = false;
            var dt = Get(new GstParam());
            startDate = startDate.Date;
            endDate = endDate.Date;

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    int prevId = dr["ID"].ToInt();
                    DateTime? prevStartDate = dr["START_DATE"].ToDate();
                    DateTime? prevEndDate = dr["END_DATE"].ToDate();

                    if (id == prevId)
                    {
                        // this is the same record. we don't need to test.
                        continue;
                    }
                    // With a null START_DATE or END_DATE the lifted comparison is false, so such a
                    // row never counts as overlapping.
                    if (prevStartDate <= endDate && prevEndDate >= startDate)
                    {
                        // if prev start date less that or equal to next end date
                        // and 
                        // prev end date greater than or equal next start date

                        // it is case of overlapping
                        overlapped = true;
                        break; // we don't need any more search.
                    }
                }
            }
            return overlapped;
        }

        public DataTable Get(GstParam param)
        {
            var adapter = new GstAdapter(DbPointer);
            // Any adapter exception is rethrown as the stored CustomException, so callers see the
            // SelectSql tag instead of the raw error.
            try
            {
                return adapter.Open(param);
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.SelectSql};
                throw CustomException;
            }
        }

        public int Insert(GstEntity ent)
        {
            var adapter = new GstAdapter(DbPointer);
            try
            {
                PrepareRecordAudit(ent);
                return adapter.Insert(ent, true);
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.InsertSql};
                throw CustomException;
            }
        }

        public int Update(GstEntity ent)
        {
            var adapter = new GstAdapter(DbPointer);

            // Conditions for Placing Update Operation
            if (ent.Id == null)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            try
            {
                PrepareRecordAudit(ent);
                return adapter.Update(ent, true);
            }
            catch (Exception exp)
            {
                // Unlike in Insert, the error is kept in CustomException and -1 is returned
                // instead of throwing.
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.UpdateSql};
                return -1;
            }
        }

        public int Delete(GstEntity ent)
        {
            var adapter = new GstAdapter(DbPointer);
            try
            {
                PrepareRecordAudit(ent);
                return adapter.Delete(ent, true);
            }
            catch (Exception exp)
            {
                CustomException = new CustomException {Exception = exp, ExceptionType = ExceptionType.DeleteSql};
                return -1;
            }
        }
    }
}
