/*
 * Registers the standard claim report with claim, sub-claim, range, date, payroll period and
 * status filters. It loads claim rows with their time columns rewritten as text and can add
 * travel-request rows. Rounding runs across the whole DataSet as the last step.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [Report("Standard")]
    public class Standard : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var control = (ReportControl)base.GetControls<T>();
            control.ClaimCode = true;
            control.SubClaim = true;
            control.Range = true;
            control.DateRange = true;
            control.PayrollPeriod = true;
            control.Status = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;

            var result = new DataSet();
            var dt = new DataTable();

            var rManager = new ReportContentManager(CredentialToken, (ClaimToken)Token);
            // Claim data is loaded only when ReportValue equals "Standard" exactly; the Equals
            // comparison is case-sensitive.
            if (param.ReportValue.Equals("Standard"))
            {
                var data = rManager.GetClaimReport(param);
                dt = FormatData(data.Copy());
                result.Tables.Add(dt);
            }

            // The travel-request query changes TableName and IsQueryTravelRequestReport on the
            // caller's param object, so both changes remain after this method returns.
            if (((ClaimToken)Token).EnableTravelRequest)
            {
                param.TableName = "TRV_TRANS";
                param.IsQueryTravelRequestReport = true;

                var trvTrans = rManager.GetClaimReport(param);
                trvTrans.TableName = param.TableName;
                // Runs the travel-request query and copies its rows into the claim table.
                CopyData(trvTrans, dt);

                // Adding a copy puts a separate table in the DataSet rather than the trvTrans
                // instance itself.
                result.Tables.Add(trvTrans.Copy());

            }

            // Rounding runs after every table has been added, so it covers both the claim data and
            // the travel-request data.
            RoundValue(ref result);

            return result;
        }

        public DataTable FormatData(DataTable dt)
        {
            if (dt == null) return null;
            // A column that holds data cannot change its type. Each time column is therefore
            // renamed with an _OLD suffix, and a new string column takes the original name. All
            // five columns must exist, or the rename throws.
            dt.Columns["TIMESTAMP1"].ColumnName = "TIMESTAMP1_OLD";
            dt.Columns["TIMESTAMP2"].ColumnName = "TIMESTAMP2_OLD";
            dt.Columns["TIMESTAMP3"].ColumnName = "TIMESTAMP3_OLD";
            dt.Columns["START_TIME"].ColumnName = "START_TIME_OLD";
            dt.Columns["END_TIME"].ColumnName = "END_TIME_OLD";

            dt.Columns.Add("TIMESTAMP1", typeof(string));
            dt.Columns.Add("TIMESTAMP2", typeof(string));
            dt.Columns.Add("TIMESTAMP3", typeof(string));
            dt.Columns.Add("START_TIME", typeof(string));
            dt.Columns.Add("END_TIME", typeof(string));

            foreach (DataRow dr in dt.Rows)
            {
                // A null or empty source value leaves the new column DBNull. Any other value is
                // parsed as a date and written with the pattern HH:mm, so a 14:30 time gives
                // "14:30".
                if (!string.IsNullOrEmpty(dr["TIMESTAMP1_OLD"].ToString()))
                    dr["TIMESTAMP1"] = dr["TIMESTAMP1_OLD"].ToDateTime().GetTimeFormat("HH:mm");

                if (!string.IsNullOrEmpty(dr["TIMESTAMP2_OLD"].ToString()))
                    dr["TIMESTAMP2"] = dr["TIMESTAMP2_OLD"].ToDateTime().GetTimeFormat("HH:mm");

                if (!string.IsNullOrEmpty(dr["TIMESTAMP3_OLD"].ToString()))
                    dr["TIMESTAMP3"] = dr["TIMESTAMP3_OLD"].ToDateTime().GetTimeFormat("HH:mm");

                if (!string.IsNullOrEmpty(dr["START_TIME_OLD"].ToString()))
                    dr["START_TIME"] = dr["START_TIME_OLD"].ToDateTime().GetTimeFormat("HH:mm");

                if (!string.IsNullOrEmpty(dr["END_TIME_OLD"].ToString()))
                    dr["END_TIME"] = dr["END_TIME_OLD"].ToDateTime().GetTimeFormat("HH:mm");
            }
            return dt;
        }
    }
}
