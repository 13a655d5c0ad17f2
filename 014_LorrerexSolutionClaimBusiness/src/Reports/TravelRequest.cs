/*
 * Registers the travel-request report. It loads detail rows from TRV_TRANS_DTL as the "DATA" table
 * and request rows from TRV_TRANS as "REQUEST". It then passes both to CopyData with the detail
 * table as target and rounds all values last.
 */
using System;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [Report("TravelRequest")]
    public class TravelRequest : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var control = (ReportControl)base.GetControls<T>();
            control.ClaimCode = true;
            control.SubClaim = true;
            control.Range = true;
            control.DateRange = true;
            control.PayrollPeriod = true;
            control.Destination = true;
            control.TravelType = true;
            control.Status = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;

            var result = new DataSet();
            var rManager = new ReportContentManager(CredentialToken, (ClaimToken)Token);

            param.TableName = "TRV_TRANS_DTL";

            var trvDetail = rManager.GetTravelRequest(param, "DATA");

            var dt = trvDetail.Copy();
             
            // dt is added before CopyData runs. Because the result holds this same object,
            // anything later written into it still appears in the result.
            result.Tables.Add(dt);


            // These settings overwrite the caller's param and stay set after the method returns.
            param.TableName = "TRV_TRANS";
            param.IsQueryTravelRequestReport = true;

            var trvTrans = rManager.GetTravelRequest(param, "REQUEST");
            CopyData(trvTrans, dt);

            result.Tables.Add(trvTrans.Copy());

            RoundValue(ref result);
            return result;
        }
    }
}
