/*
 * Sets up medical claim transaction queries. Field chooses a projection, including count,
 * distinct-count, total and max choices. OrderBy chooses the sort. Query carries filters on
 * transaction, record, employee, travel expense, claim code, supervisor, level, receipt, status
 * flags, date ranges and a custom field. Many Fields members are aliases that share another
 * member's value. The explicit numbering skips 30, 31 and 38, so a new member's value has to be
 * chosen with care to avoid colliding with an existing one.
 */
using System;
using Lorrerex.Misc;
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MedicalParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            CountTransNo = 2,
            CountDistinctTransNo = 3,
            CountDistinctStatus = 4,
            TotalClaimAmount = 5,
            TotalMileage = 6,
            RecordId = 7,
            Level = 8,
            CurrentSupervisor = 9,
            Status = 10,
            Mail = 11,
            OtHours = 12,
            DistinctTransNo = 13,
            TravelRequestTransNo = 14,
            ImportTransLog = 15,
            Trans = 16,
            ReceiptNo = 17,
            Max = 18,
            /// <summary>
            /// Count (19) and CountStatus (20) are separate values from CountTransNo (2),
            /// CountDistinctTransNo (3) and CountDistinctStatus (4).
            /// </summary>
            Count = 19,
            CountStatus = 20,
            TotalEmployerAmount = 21,
            Id = 22,
            CheckAmend = 23,
            TransNoLatest = 24,
            /// <summary>
            /// Othours aliases OtHours (12) and differs only in casing.
            /// </summary>
            Othours = OtHours,
            TravelRequestId = 25,
            Dependant = 26,
            /// <summary>
            /// LOG_DETAIL aliases Dependant (26).
            /// </summary>
            LOG_DETAIL = Dependant,
            Medical = 27,
            DistinctReceiptNo = 28,
            MasterTable = 29,
            /// <summary>
            /// MonthlyTaken, ExistsUpdate and ProcessedAmount all equal TotalEmployerAmount (21),
            /// and CountClaim equals Count (19). A switch on Field lands on the same case for every
            /// name in each group.
            /// </summary>
            MonthlyTaken = TotalEmployerAmount,
            CountClaim = Count,
            /// <summary>
            /// Numbering jumps from MasterTable (29) to 32; no member has the value 30 or 31.
            /// </summary>
            CountClaimMonthly = 32,
            EmpClaimCode = 33,
            TtrIdStatus = 34,
            IdsStatusTtrTransNo = 35,
            TtrTransNo = 36,
            ClaimCode = 37,
            ExistsUpdate = TotalEmployerAmount,
            /// <summary>
            /// Currency2 is 39, and no member has 38.
            /// </summary>
            Currency2 = 39,
            StatusMAX = 40,
            /// <summary>
            /// Mileage equals TotalMileage (6), and StatusCount on the next line equals CountStatus
            /// (20).
            /// </summary>
            Mileage = TotalMileage,
            ProcessedAmount = TotalEmployerAmount,
            StatusCount = CountStatus,
            /// <summary>
            /// These five names all equal Default (0), so choosing any of them leaves the default
            /// projection in place.
            /// </summary>
            ClaimCodeDetail = Default, SystemDefault = Default,
            General = Default, AllFields = Default, ProcessState = Default,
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
            SortNo_SubClaim_RecordId = 3,
            ClaimSub = 4,
            IdAsc = 5,
            SubCodeAsc = 6,
            CreatedDatetimeDesc = 7,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// ReceiptYear and ReceiptMonth are separate nullable ints that start null, so either
            /// can be set alone.
            /// </summary>
            public int? ReceiptYear = null;
            public int? ReceiptMonth = null;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string TransNo = string.Empty;
            /// <summary>
            /// Default Query : In
            /// </summary>
            public List<string> InTransNo = null;
            /// <summary>
            /// Default Query : <>
            /// </summary>
            public string NotTransNo = string.Empty;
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
            /// These string filters start as empty strings, not null.
            /// </summary>
            public string EmpNo = string.Empty;
            public string TravelExpenseId = string.Empty;
            public string ClaimCode = string.Empty;
            public string SubClaim = string.Empty;
            public string CurrentSupervisor = string.Empty;
            public string Level = string.Empty;
            public string ReceiptNo = string.Empty;
            /// <summary>
            /// Draft Claim (Status = 0)
            /// </summary>
            public bool DraftClaim = false;
            /// <summary>
            /// Not Approve
            /// </summary>
            public bool PendingClaim = false;
            /// <summary>
            /// Pending Or Approved (Approved < 3)
            /// </summary>
            public bool PendingOrApprovedClaim = false;
            /// <summary>
            /// Approved > 0
            /// </summary>
            public bool StatusGreaterZero = false;
            /// <summary>
            /// Greater Receipt Date
            /// </summary>
            public DateTime? GreaterReceiptDate = null;
            /// <summary>
            /// Greater Equal Receipt Date
            /// </summary>
            public DateTime? GreaterEqualReceiptDate = null;
            /// <summary>
            /// Less Equal Receipt Date
            /// </summary>
            public DateTime? LessEqualReceiptDate = null;
            /// <summary>
            /// Greater Equal Apply Date
            /// </summary>
            public DateTime? GreaterEqualApplyDate = null;
            /// <summary>
            /// Less Equal Apply Date
            /// </summary>
            public DateTime? LessEqualApplyDate = null;
            /// <summary>
            /// Greater Equal Custom Date
            /// </summary>
            public DateTime? GreaterEqualCustomDate = null;
            /// <summary>
            /// Less Equal Custom Date
            /// </summary>
            public DateTime? LessEqualCustomDate = null;
            /// <summary>
            /// Receipt Date
            /// </summary>
            public DateTime? ReceiptDate = null;
            /// <summary>
            /// ProcessState and GreaterStatus are both strings that start empty.
            /// </summary>
            public string ProcessState = string.Empty;
            public string GreaterStatus = string.Empty;
            /// <summary>
            /// IsEqualServerDate and IsNullSubmitted are plain bools that start false. Unlike
            /// Approved and Copied, they have no unset state.
            /// </summary>
            public bool IsEqualServerDate = false;
            public bool IsNullSubmitted = false;
            /// <summary>
            /// Approved and Copied are bool?, so each has three states: null, true and false.
            /// </summary>
            public bool? Approved = null;
            public bool? Copied = null;
            /// <summary>
            /// Check Custom Field
            /// </summary>
            public string CustomField = string.Empty;
            /// <summary>
            /// CustomValue starts empty, like CustomField above it.
            /// </summary>
            public string CustomValue = string.Empty;            
        }
        public Querys Query = new Querys();
        #endregion
    }
}
