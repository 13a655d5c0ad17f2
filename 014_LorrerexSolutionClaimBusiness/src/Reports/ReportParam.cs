/*
 * Carries the filters and settings for claim reports; ReportProvider builds it from XML. TableName
 * starts as "MEDICAL". The Standard and TravelRequest reports overwrite TableName and
 * IsQueryTravelRequestReport on the same instance before they query.
 */
using System;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    public class ReportParam : BaseReportParam
    {
        public ReportParam()
        {
            TableName = "MEDICAL";
        }

        public string ReportTitle { get; set; }
        public string TableName { get; set; }

        public Actor Actor { get; set; }
        public string UserCostCentre { get; set; }
        public DateTime? LoginDate { get; set; }
        public DateTime? GiroDate { get; set; }

        public string ClaimCodes { get; set; }
        public string SubClaims { get; set; }
        public string DateType { get; set; }
        public int EntitlementYear { get; set; }
        public int EntitlementMonth { get; set; }
        public string CutOffDateField { get; set; }
        public string TravelType { get; set; }

        public string Destination { get; set; }

        public string RoleQueryCode { get; set; }

        /// <summary>
        /// Standard and TravelRequest set this to true right before their TRV_TRANS query and do
        /// not reset it afterwards.
        /// </summary>
        public bool IsQueryTravelRequestReport { get; set; } 
        public bool IsDashboardChart { get; set; }
    }
}
