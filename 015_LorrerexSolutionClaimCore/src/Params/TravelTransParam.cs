using System;
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    /// <summary>
    /// Selects travel requests. Most fields come as an equal, In and not-equal set; an empty string
    /// or a null list leaves that filter unset.
    /// </summary>
    public class TravelTransParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            /// <summary>
            /// Basic Info
            /// </summary>
            Basic = 1,
            RecordId = 2,
            Level = 3,
            /// <summary>
            /// CurrentSupervisor returns the supervisor now handling the request.
            /// </summary>
            CurrentSupervisor = 4,
            Status = 5,
            Mail = 6,
            Trans = 7,
            /// <summary>
            /// Count Distinct Trans No
            /// </summary>
            CountDistinctTransNo = 8,
            All = 9,
            AllWithoutEmp = 10,
            ClaimApproved = 11,
            AllForTravelRpt = 12,
            CountTransNo = 13,
            MasterTable = 14,
            IdStatus = 15,
            Id = 16,
            StatusMAX = 17,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
            RecordId = 2,
            /// <summary>
            /// DescTransNo sorts by transaction number, highest first.
            /// </summary>
            DescTransNo = 3,
            TransNoDesc = 4,
            IdAsc = 5,
            Date = 6,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Year matches one year exactly, while StartYear is a separate filter; each is left
            /// unset when null.
            /// </summary>
            public int? Year = null;
            public int? StartYear = null;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string RecordId = string.Empty;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InRecordId = null;
            /// <summary>
            /// Default Query : <>
            /// </summary>
            public string NotRecordId = string.Empty;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string EmpNo = string.Empty;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InEmpNo = null;
            /// <summary>
            /// Default Query : <>
            /// </summary>
            public string NotEmpNo = string.Empty;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string TransNo = string.Empty;
            /// <summary>
            /// Default Query : Like
            /// </summary>
            public string LikeTransNo = string.Empty;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InTransNo = null;
            /// <summary>
            /// Default Query : <>
            /// </summary>
            public string NotTransNo = string.Empty;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InDeparture = null;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InDestination = null;
            public string CurrentSupervisor = string.Empty;
            /// <summary>
            /// CurrentSupervisor OR StandInSupervisor
            /// </summary>
            public string CurrentSupervisorOrStandIn = string.Empty;
            /// <summary>
            /// Level is held as a string, not a number.
            /// </summary>
            public string Level = string.Empty;
            /// <summary>
            /// The two apply date bounds include both ends; set both to get a closed date range,
            /// for example the first to the last day of one month.
            /// </summary>
            public DateTime? GreaterEqualApplyDate = null;
            public DateTime? LessEqualApplyDate = null;
            /// <summary>
            /// Lesser TM_START_DATE
            /// </summary>
            public DateTime? LesserStartDate = null;
            /// <summary>
            /// Greater TM_END_DATE
            /// </summary>
            public DateTime? GreaterEndDate = null;
            /// <summary>
            /// TM_APPROVED is Null
            /// </summary>
            public bool IsNullStatus = false;
            /// <summary>
            /// Is Null TM_CLAIM_APPROVED
            /// </summary>
            public bool IsNullClaimApproved = false;
            /// <summary>
            /// Pending Or Claim Approved (TM_CLAIM_APPROVED is not true)
            /// </summary>
            public bool PendingOrApprovedClaim = false;
            /// <summary>
            /// TM_APPROVED > 0
            /// </summary>
            public bool StatusGreaterZero = false;
            /// <summary>
            /// When true, only requests that have not been submitted are returned; false leaves the
            /// filter unset.
            /// </summary>
            public bool IsNullSubmitted = false;
            /// <summary>
            /// Three states: null leaves the filter unset, true returns only approved claims and
            /// false only claims that are not approved.
            /// </summary>
            public bool? ClaimApproved = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
