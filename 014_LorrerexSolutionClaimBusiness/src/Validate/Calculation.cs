/*
 * Computes totals over stored claim data for an employee or a transaction: amounts and mileage
 * already claimed, amounts approved on a transaction, and claim counts. Most methods build a
 * MedicalParam whose Field picks the aggregate and whose Query holds the filters. They pass it to
 * the inherited Get<MedicalEntity> and read TOTAL_EMPLOYER_AMOUNT, TOTAL_MILEAGE or COUNT_STATUS
 * from the first row, returning 0 (or false) when no row comes back. The record's SubClaimMethod
 * picks the period filter: one receipt date, a month with start/end bounds, a start/end range, or
 * a block-year range. Several methods read ClaimCardProcessor.Actor, so that property must be set
 * before they are called. The claim-count methods hand off to a TransManager built from the same
 * tokens.
 */
using System;
using System.Data;

using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Interfaces;
using BaseParam = Lorrerex.Solution.Claim.Core.Params.BaseParam;

namespace Lorrerex.Solution.Claim.Business.Validate
{
    /// <summary>
    /// Inherits the credential and claim tokens and the Get&lt;T&gt; query helper from BaseHandler.
    /// Use the two-argument constructor when calling GetTotalClaimAmount(record, ...), which reads
    /// ClaimToken.BlockYearDateType, or the count methods, which pass ClaimToken to TransManager.
    /// </summary>
    public class Calculation : BaseHandler
    {
        public Calculation(CredentialToken credentialToken)
            : base(credentialToken) { }
        public Calculation(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken) { }

        /// <summary>
        /// Supplies Actor.DoSubmit and Actor.IsRejected. It must be assigned before
        /// GetMilegeAmountClaimed or GetMilegeConsumed run with SubClaimMethod D, M, PM, Y, O, E or
        /// BY, and before the date-range GetTotalClaimAmount overload, because those dereference
        /// it.
        /// </summary>
        public IClaimCardProcess ClaimCardProcessor { get; set; }
        public string TransNo { get; set; }
        public string RecordId { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// Builds a fresh TransManager from both tokens on every call and returns its count
        /// unchanged; nothing is cached between calls.
        /// </summary>
        public double GetMonthlyClaimCount(string empNo, string recordId,
            string claimCode, string subClaim, DateTime receiptDate)
        {
            TransManager transManager = new TransManager(CredentialToken, ClaimToken);
            return transManager.GetMonthlyClaimCount(empNo, recordId,
                claimCode, subClaim, receiptDate);
        }

        /// <summary>
        /// Same delegation as GetMonthlyClaimCount, passing the start and end dates through to
        /// TransManager's batch count.
        /// </summary>
        public double ClaimBatchCountExceptCurrentClaim(string empNo, string recordId,
            string claimCode, string subClaim, DateTime startDate, DateTime endDate)
        {
            TransManager transManager = new TransManager(CredentialToken, ClaimToken);
            return transManager.GetClaimBatchCountExceptCurrentClaim(empNo, recordId,
                claimCode, subClaim, startDate, endDate);
        }

        /// <summary>
        /// Sums the processed employer amount for the employee, claim code and sub claim over the
        /// period chosen by SubClaimMethod, returning 0 when the query yields no row. An unlisted
        /// SubClaimMethod matches no case, so only the employee, claim and sub-claim filters apply.
        /// </summary>
        public double GetMilegeAmountClaimed(ClaimRecordItem record)
        {
            // Only the BY case uses this manager, to compute the block-year range.
            EntitlementManager entManager = new EntitlementManager(CredentialToken);

            #region Medical Data : Milege Amount Claimed

            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    EmpNo = record.EmpNo,
                    ClaimCode = record.ClaimCode,
                    SubClaim = record.SubClaim
                }
            };

            // In every case except T, the rejected-resubmission branch (DoSubmit && IsRejected)
            // differs from the other branch only by leaving out NotTransNo. A rejected claim being
            // resubmitted therefore counts its own transaction's rows, while any other call
            // excludes record.TransNo.
            switch (record.SubClaimMethod)
            {
                // T does not read ClaimCardProcessor. It filters on the literal transaction number
                // "NA" instead of excluding the current one, and adds no status or date filter.
                case "T": medicalParam.Query.TransNo = "NA";
                    break;

                // Daily method: matches exactly the record's receipt date and keeps pending or
                // approved claims with a status above zero.
                case "D": 
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.ReceiptDate = record.ReceiptDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        // Excluding record.TransNo keeps the claim being edited from adding to its
                        // own total.
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.ReceiptDate = record.ReceiptDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;

                // Monthly methods combine ReceiptMonth with the record's inclusive
                // StartDate..EndDate bounds.
                case "M":
                case "PM":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.ReceiptMonth = record.Month;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.ReceiptMonth = record.Month;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;

                // Y, O and E share a plain inclusive StartDate..EndDate range taken from the
                // record.
                case "Y":
                case "O":
                case "E":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;

                // BY recomputes the range rather than trusting the record's dates. GetDateRange
                // writes both dates through ref, so the MinValue initial values are only
                // placeholders.
                case "BY":
                    DateTime startDate = DateTime.MinValue;
                    DateTime endDate = DateTime.MinValue;

                    // ReceiptDate and BlockYearNo are converted with ToDateTime and ToInt before
                    // the call, alongside the employee, scheme, claim code and prorate method.
                    entManager.GetDateRange(ref startDate, ref endDate, record.ReceiptDate.ToDateTime(), 
                        record.EmpNo, record.BenefitScheme, record.ClaimCode, record.ProrateMethod, record.BlockYearNo.ToInt());

                     if (ClaimCardProcessor.Actor.DoSubmit
                         && ClaimCardProcessor.Actor.IsRejected)
                     {
                         medicalParam.Query.GreaterEqualReceiptDate = startDate;
                         medicalParam.Query.LessEqualReceiptDate = endDate;
                         medicalParam.Query.PendingOrApprovedClaim = true;
                         medicalParam.Query.StatusGreaterZero = true;
                     }
                     else
                     {
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.GreaterEqualReceiptDate = startDate;
                        medicalParam.Query.LessEqualReceiptDate = endDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                     }
                    break;
            }

            // The transport-mode filter is added only when the record has a transport mode and the
            // configured TransportMode.Field, trimmed and upper-cased, is not SUBCODE. For
            // example, " subcode " becomes SUBCODE and is skipped. The field name is stored
            // upper-cased.
            if (!string.IsNullOrEmpty(record.TransportMode)
                && !TransportMode.Field.Trim().ToUpper().Equals("SUBCODE"))
            {
                medicalParam.Query.CustomField = TransportMode.Field.Trim().ToUpper();
                medicalParam.Query.CustomValue = record.TransportMode;
            }

            // The second argument is null, as in the other scalar queries. The aggregate is read
            // from row 0, and any further rows are ignored.
            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            #endregion

            return 0;
        }

        /// <summary>
        /// Sums TOTAL_MILEAGE for the employee and claim code, filtered by transport mode, over the
        /// SubClaimMethod period, returning 0 when no row comes back. Unlike
        /// GetMilegeAmountClaimed, the transport-mode pair is always set, and BY takes the record's
        /// StartDate/EndDate instead of recomputing a block-year range.
        /// </summary>
        public double GetMilegeConsumed(ClaimRecordItem record)
        {
            // This manager is not used by any branch of this method.
            EntitlementManager entManager = new EntitlementManager(CredentialToken);

            #region Medical Data : Milege Consumed

            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.Mileage,
                Query =
                {
                    EmpNo = record.EmpNo,
                    ClaimCode = record.ClaimCode,
                    CustomField = TransportMode.Field,
                    CustomValue = record.TransportMode
                },
            };

            // SubClaim is added only when the transport-mode field, trimmed and upper-cased, is
            // not SUBCODE. With SUBCODE, the query relies on the CustomField/CustomValue pair
            // alone.
            if (!TransportMode.Field.Trim().ToUpper().Equals("SUBCODE"))
                medicalParam.Query.SubClaim = record.SubClaim;

            switch (record.SubClaimMethod)
            {
                // T excludes the current transaction but adds no date or status filter, so the
                // total spans all other matching rows.
                case "T": medicalParam.Query.NotTransNo = record.TransNo;
                    break;

                case "D":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.ReceiptDate = record.ReceiptDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        // Outside a rejected resubmission, D, M/PM and Y/O/E also pass
                        // record.Level as GreaterStatus. T and BY do not.
                        medicalParam.Query.GreaterStatus = record.Level;
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.ReceiptDate = record.ReceiptDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;

                case "M":
                case "PM":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.ReceiptMonth = record.Month;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        medicalParam.Query.GreaterStatus = record.Level;
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.ReceiptMonth = record.Month;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;

                case "Y":
                case "O":
                case "E":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;

                    }
                    else
                    {
                        medicalParam.Query.GreaterStatus = record.Level;
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;

                    }
                    break;

                // BY takes StartDate and EndDate straight from the record. The rejected branch
                // again differs only by dropping NotTransNo.
                case "BY":
                    if (ClaimCardProcessor.Actor.DoSubmit
                        && ClaimCardProcessor.Actor.IsRejected)
                    {
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    else
                    {
                        medicalParam.Query.NotTransNo = record.TransNo;
                        medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                        medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                        medicalParam.Query.PendingOrApprovedClaim = true;
                        medicalParam.Query.StatusGreaterZero = true;
                    }
                    break;
            }

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_MILEAGE"].ToDouble();

            #endregion

            return 0;
        }

        /// <summary>
        /// Returns the raw table for one transaction, filtered by GreaterStatus = status with no
        /// aggregate Field set, and passes "ClaimData" to Get. The caller reads the rows and
        /// columns itself.
        /// </summary>
        public DataTable GetTransPendingAmount(string transNo, string status)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Query =
                {
                    TransNo = transNo,
                    GreaterStatus = status
                }
            };

            return base.Get<MedicalEntity>(medicalParam, "ClaimData");
        }

        /// <summary>
        /// Sums mileage of approved rows on one transaction, with no employee or period filter;
        /// returns 0 when no row comes back.
        /// </summary>
        public double GetClaimApprovedMileage(string transNo)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.Mileage,
                Query =
                {
                    TransNo = transNo,
                    Approved = true,
                }
            };

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_MILEAGE"].ToDouble();

            return 0;
        }

        /// <summary>
        /// Works like GetTransApprovedAmount but narrows the approved rows to one sub claim,
        /// summing TOTAL_EMPLOYER_AMOUNT.
        /// </summary>
        public double GetClaimApprovedMileageAmount(string transNo, string subClaim)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    TransNo = transNo,
                    SubClaim = subClaim,
                    Approved = true,
                }
            };

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            return 0;
        }

        /// <summary>
        /// Totals the approved employer amount for a whole transaction across all its sub claims;
        /// returns 0 when no row comes back.
        /// </summary>
        public double GetTransApprovedAmount(string transNo)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    TransNo = transNo,
                    Approved = true,
                }
            };

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            return 0;
        }

        /// <summary>
        /// Sums pending or approved employer amounts for the employee and claim code between
        /// startDate and endDate inclusive, on a date column chosen by block, with subQuery
        /// attached. It always excludes record.TransNo and never reads ClaimCardProcessor, so it
        /// works without an actor.
        /// </summary>
        public double GetTotalClaimAmount(ClaimRecordItem record,
            DateTime startDate, DateTime endDate, string subQuery, int block)
        {
            // MEDICAL_DATE is the default date column. Only when block > 1 can
            // ClaimToken.BlockYearDateType override it.
            string blockYearField = "MEDICAL_DATE";
            if (block > 1)
            {
                if (!string.IsNullOrEmpty(ClaimToken.BlockYearDateType))
                {
                    // The setting is read in the form "MEDICAL.<column>". When the text before the
                    // first dot is exactly MEDICAL (case-sensitive), the text after it becomes the
                    // column: "MEDICAL.X" gives X. Any other prefix keeps MEDICAL_DATE.
                    if (ClaimToken.BlockYearDateType.Split('.')[0].Equals("MEDICAL"))
                    {
                        blockYearField = ClaimToken.BlockYearDateType.Split('.')[1];
                    }
                }
            }

            #region Medical Data : Total Claim Amount

            // CustomField names the date column that GreaterEqualCustomDate and
            // LessEqualCustomDate bound. There is no SubClaim filter, so all sub claims of the
            // claim code are summed.
            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    EmpNo = record.EmpNo,
                    ClaimCode = record.ClaimCode,
                    PendingOrApprovedClaim = true,
                    StatusGreaterZero = true,
                    NotTransNo = record.TransNo,
                    CustomField = blockYearField,
                    GreaterEqualCustomDate = startDate,
                    LessEqualCustomDate = endDate,
                }
            };
            ((BaseParam)medicalParam).Base.SubQuery = subQuery;

            // The subQuery, set through the BaseParam cast after the initializer, goes with
            // medicalParam into Get.
            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            #endregion

            return 0;
        }

        /// <summary>
        /// Sums pending or approved employer amounts for the employee, claim code and sub claim
        /// over the SubClaimMethod period. Every listed case excludes record.TransNo, and
        /// ClaimCardProcessor is never read. An unlisted method keeps only the base filters, with
        /// no status filter; no row returns 0.
        /// </summary>
        public double GetAmountConsumed(ClaimRecordItem record)
        {
            // This manager is not used by any case of this method.
            EntitlementManager entManager = new EntitlementManager(CredentialToken);

            #region Medical Data : Amount Consumed

            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    EmpNo = record.EmpNo,
                    ClaimCode = record.ClaimCode,
                    SubClaim = record.SubClaim
                }
            };

            switch (record.SubClaimMethod)
            {
                // T excludes the current transaction with no date filter, so every other pending
                // or approved claim for the sub claim counts.
                case "T": medicalParam.Query.NotTransNo = record.TransNo;
                    medicalParam.Query.PendingOrApprovedClaim = true;
                    medicalParam.Query.StatusGreaterZero = true;
                    break;

                // D matches the single receipt date of the record.
                case "D": medicalParam.Query.ReceiptDate = record.ReceiptDate;
                    medicalParam.Query.NotTransNo = record.TransNo;
                    medicalParam.Query.PendingOrApprovedClaim = true;
                    medicalParam.Query.StatusGreaterZero = true;
                    break;

                case "M":
                // M and PM apply both the month and the inclusive start/end bounds, so a row must
                // satisfy both.
                case "PM": medicalParam.Query.ReceiptMonth = record.Month;
                    medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                    medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                    medicalParam.Query.NotTransNo = record.TransNo;
                    medicalParam.Query.PendingOrApprovedClaim = true;
                    medicalParam.Query.StatusGreaterZero = true;
                    break;

                case "Y":
                case "O":
                case "E": medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                    medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                    medicalParam.Query.NotTransNo = record.TransNo;
                    medicalParam.Query.PendingOrApprovedClaim = true;
                    medicalParam.Query.StatusGreaterZero = true;
                    break;

                // BY uses the record's stored StartDate/EndDate, unlike GetMilegeAmountClaimed,
                // which recomputes the block-year range.
                case "BY": medicalParam.Query.GreaterEqualReceiptDate = record.StartDate;
                    medicalParam.Query.LessEqualReceiptDate = record.EndDate;
                    medicalParam.Query.NotTransNo = record.TransNo;
                    medicalParam.Query.PendingOrApprovedClaim = true;
                    medicalParam.Query.StatusGreaterZero = true;
                    break;

            }

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            #endregion

            return 0;
        }

        /// <summary>
        /// Returns the raw table of the transaction's draft rows and passes "DraftClaimData" to
        /// Get. No aggregate field is set.
        /// </summary>
        public DataTable GetTransDraftAmount(string transNo)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Query =
                {
                    TransNo = transNo,
                    DraftClaim = true,
                }
            };

            return base.Get<MedicalEntity>(medicalParam, "DraftClaimData");
        }

        /// <summary>
        /// Works from raw values rather than a record. It first gets the block's start and end from
        /// EntitlementManager.GetDateRange for the given block number. It then sums pending or
        /// approved employer amounts for the employee and claim code with a receipt date in that
        /// inclusive range, across all sub claims, with subQuery attached.
        /// </summary>
        public double GetTotalClaimAmount(DateTime receiptDate, string prorateMethod,
            string empNo, string claimCode, string transNo, string benefitScheme, string subQuery, int block)
        {
            EntitlementManager entManager = new EntitlementManager(CredentialToken);

            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MinValue;

            entManager.GetDateRange(ref startDate, ref endDate,
                receiptDate, empNo, benefitScheme, claimCode, prorateMethod, block);

            #region Medical Data : Total Claim Amount

            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.ProcessedAmount,
                Query =
                {
                    EmpNo = empNo,
                    ClaimCode = claimCode,
                    GreaterEqualReceiptDate = startDate,
                    LessEqualReceiptDate = endDate,

                }
            };
            ((BaseParam)medicalParam).Base.SubQuery = subQuery;

            // Both branches set the same status filters and differ only in NotTransNo. A rejected
            // claim being resubmitted includes its own transaction's rows, while any other call
            // excludes transNo.
            if (ClaimCardProcessor.Actor.DoSubmit
                && ClaimCardProcessor.Actor.IsRejected)
            {
                medicalParam.Query.PendingOrApprovedClaim = true;
                medicalParam.Query.StatusGreaterZero = true;
            }
            else
            {
                medicalParam.Query.PendingOrApprovedClaim = true;
                medicalParam.Query.StatusGreaterZero = true;
                medicalParam.Query.NotTransNo = transNo;
            }

            // A null or empty result falls through to 0, so a period with no claims yet reads as
            // nothing consumed.
            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["TOTAL_EMPLOYER_AMOUNT"].ToDouble();

            #endregion

            return 0;
        }


        /// <summary>
        /// Requests COUNT_STATUS for the transaction and treats a count of 0 or 1 as one shared
        /// status. For example, 1 gives true and 2 gives false. If no row comes back, the result is
        /// false.
        /// </summary>
        public bool IsSameStatus(string transNo)
        {
            MedicalParam medicalParam = new MedicalParam()
            {
                Field = MedicalParam.Fields.StatusCount,
                Query =
                {
                    TransNo = transNo
                }
            };

            DataTable consumedData = Get<MedicalEntity>(medicalParam, null);

            if (consumedData != null && consumedData.Rows.Count > 0)
                return consumedData.Rows[0]["COUNT_STATUS"].ToInt() <= 1;

            return false;
        }

    }
}
