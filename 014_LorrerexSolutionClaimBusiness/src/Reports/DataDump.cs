/*
 * Builds the "DataDump" report, which enables the claim, sub-claim, range, date, payroll-period
 * and status filters. It loads one table of dumped claim data and adds travel-request trip data to
 * it when the claim token enables travel requests. It then rounds the values across the whole set.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Data;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [ReportAttribute("DataDump")]
    public class DataDump : ReportItem
    {
        public override Lorrerex.Shared.Interfaces.IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();

            control.ClaimCode = true;
            control.SubClaim = true;
            control.Range = true;
            control.DateRange = true;
            control.PayrollPeriod = true;
            control.Status = true;

            return control;
        }

        public override System.Data.DataSet LoadData(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            ReportParam param = (ReportParam)iparam;

            DataSet ds = new DataSet();

            ReportContentManager manager = new ReportContentManager(this.CredentialToken, (ClaimToken)this.Token);

            DataTable dt = manager.GetDataDump(param);

            DataTable first = dt.Copy();
            ds.Tables.Add(first);

            // This branch overwrites TableName and IsQueryTravelRequestReport on the caller's
            // param object, so the param stays changed after the call.
            if (((ClaimToken)this.Token).EnableTravelRequest)
            {
                param.TableName = "TRV_TRANS";
                param.IsQueryTravelRequestReport = true;

                DataTable tripReceipt = manager.GetClaimReport(param);

                // first is already in ds, so whatever CopyData puts into it shows up in the
                // returned set.
                CopyData(tripReceipt, first);
            }

            RoundValue(ref ds);

            return ds;
        }
    }
}
