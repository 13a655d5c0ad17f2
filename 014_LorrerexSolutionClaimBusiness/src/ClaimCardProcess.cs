/*
 * Validates and prices per diem allowances on claim card rows, and passes claim card workflow
 * actions to a ClaimDataProvider. Each delegating workflow method first registers this instance as
 * the provider's ClaimCardProcessor and then calls the provider with Actor.Role, so Actor must be
 * set before any of them runs. ProcessPerDiem reads the per diem code and time columns from
 * ClaimToken.PerDiemCode. It then sends the row to either a strict path, which reports failures
 * through ErrorMessage, or a lenient path, which never fails. Both paths call GetPerDiemAllowance,
 * which adds up a rate for each day of the trip from a per-country rate list kept in PerDiemCache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business
{
    public class ClaimCardProcess : IClaimCardProcess
    {
        /// <summary>
        /// Backing field for Handler; it stays null until the first time Handler is read.
        /// </summary>
        private BaseHandler _handler;

        protected BaseHandler Handler
        {
            // The handler is built once from the tokens held at first access, so changing
            // Credential or ClaimToken afterwards does not affect it.
            get { return _handler ?? (_handler = new BaseHandler(Credential, ClaimToken)); }
        }

        public Actor Actor { get; set; }
        public ClaimToken ClaimToken { get; set; }
        public CredentialToken Credential { get; set; }
        /// <summary>
        /// Set by ProcessClaimPerDiem to a readable reason whenever it returns false.
        /// </summary>
        public string ErrorMessage { get; set; }
        public string Cycle { get; set; }
        public string Domain { get; set; }
        public string Domain2 { get; set; }
        public string PostTransNo { get; set; }
        public string RgsMainTransNo { get; set; }
        public bool IsTravelRequest { get; set; }
        public bool IsTravelRequestDetail { get; set; }
        public bool IsTravelExpense { get; set; }
        public bool CancelSubmitEventNotification { get; set; }
        public DataTable SelfSelectApprovers { get; set; }
        public bool? RgsPromptBeforeSubmit { get; set; }
        public string RgsPromptBeforeSubmitUrl { get; set; }

        /// <summary>
        /// Built in the constructor from the same tokens as this instance; each delegating method
        /// sets its ClaimCardProcessor back to this before using it.
        /// </summary>
        public ClaimDataProvider ClaimDataProvider;

        /// <summary>
        /// Keyed by country code and filled by GetPerDiemAllowance; entries stay for the life of
        /// this instance and are reused on every later lookup for that country.
        /// </summary>
        public Dictionary<string, List<PerDiemEntity>> PerDiemCache;

        public ClaimCardProcess(CredentialToken credentialToken, ClaimToken claimToken)
        {
            Credential = credentialToken;
            ClaimToken = claimToken;
            ClaimDataProvider = new ClaimDataProvider(credentialToken, claimToken);
            PerDiemCache = new Dictionary<string, List<PerDiemEntity>>();
        }

        /// <summary>
        /// Overridable hook whose default allows every save by returning true.
        /// </summary>
        public virtual bool PreSave(DataView dv, int index, ClaimCardItem card, string action = null)
        {
            return true;
        }

        public virtual void PostSave(DataView dv, int index, ClaimCardItem card)
        {
        }

        public virtual bool Submit(string transNo, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.SubmitClaimCardBatch(transNo, Actor.Role, approvers);
            return result;
        }

        /// <summary>
        /// transNo is passed by ref, so a value the provider assigns to it is visible to the
        /// caller.
        /// </summary>
        public virtual bool Submit(ref string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.SubmitClaimCard(ref transNo, recordIds, Actor.Role, approvers);
            return result;
        }

        public virtual bool SubmitEdit(string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.SubmitClaimCardEdit(transNo, recordIds, Actor.Role, approvers);
            return result;
        }

        public virtual bool ProcessAndApprove(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
            return result;
        }

        public virtual bool Remove(string transNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.RemoveClaimCardBatch(transNo, Actor.Role);
            return result;
        }

        public virtual bool Approve(string transNo, string supNo, int level)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ApproveClaimCardBatch(transNo, supNo, Actor.Role, level);
            return result;
        }

        public virtual bool Approve(string[] recordId, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ApproveClaimCard(recordId, supNo, Actor.Role);
            return result;
        }

        public virtual bool Reject(string transNo, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            return true;
        }

        public virtual bool Withdraw(string transNo, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return true;
        }

        public virtual bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return true;
        }

        /// <summary>
        /// Makes the same provider call as ProcessAndApprove.
        /// </summary>
        public virtual bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
            return result;
        }

        public virtual bool ProcessSubmitDraftClaim(ClaimCardItem card, string recordId)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ProcessSubmitDraftClaim(card, recordId);
            return result;
        }

        public virtual bool ProcessSubmitDraftTransportClaim(ClaimCardItem card, string recordId)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ProcessSubmitDraftTransportClaim(card, recordId);
            return result;
        }

        public virtual bool ProcessImportClaim(ClaimCardBatchItem cardBatch, DataView dv, int index)
        {
            ClaimDataProvider.ClaimCardProcessor = this;

            var result = ClaimDataProvider.ProcessImportClaim(cardBatch, dv, index);
            return result;
        }

        /// <summary>
        /// Claim codes marked as travel requests, and new cards, take the lenient travel path;
        /// every other card takes the strict path, which can reject the row.
        /// </summary>
        protected bool ProcessPerDiem(DataView dv, ClaimCardItem card, int index, bool isNew = false)
        {
            return card.ClaimCodeDetail.IsTravelRequest || isNew ? ProcessTravelPerDiem(dv, card, index) : ProcessClaimPerDiem(dv, card, index);
        }

        protected bool ProcessClaimPerDiem(DataView dv, ClaimCardItem card, int index)
        {
            // PerDiemCode is a comma-separated code, start-time column and end-time column; for
            // example "PD,DEP_T,RET_T" gives code PD, while "PD" alone falls back to START_TIME
            // and END_TIME. An empty first part turns per diem handling off.
            string[] arrPerDiemCode = ClaimToken.PerDiemCode.Split(',');

            string perDiemCode = (arrPerDiemCode.Length > 0 && !string.IsNullOrEmpty(arrPerDiemCode[0])) ? arrPerDiemCode[0] : "";
            string perDiemStartField = (arrPerDiemCode.Length > 1 && !string.IsNullOrEmpty(arrPerDiemCode[1])) ? arrPerDiemCode[1] : "START_TIME";
            string perDiemEndField = (arrPerDiemCode.Length > 2 && !string.IsNullOrEmpty(arrPerDiemCode[2])) ? arrPerDiemCode[2] : "END_TIME";

            string currentCode = card.ClaimCode;
            // SUBCODE is optional; when that column is missing, only the card's claim code can
            // match the per diem code.
            string currentSubCode = dv.Table.Columns.Contains("SUBCODE") ? dv[index].Row["SUBCODE"].ToTrim() : "";

            if (!string.IsNullOrEmpty(perDiemCode) && (perDiemCode.Equals(currentCode) || perDiemCode.Equals(currentSubCode)))
            {
                // MEDICAL_DATE holds the departure date and END_DATE holds the return date, as the
                // error messages below show.
                DateTime startDate = dv[index].Row["MEDICAL_DATE"].ToDateTime();
                DateTime endDate = dv[index].Row["END_DATE"].ToDateTime();
                TimeSpan departTime = dv[index].Row[perDiemStartField].ToTime();
                TimeSpan returnTime = dv[index].Row[perDiemEndField].ToTime();

                // This compares the full DateTime values; the next branch applies only when both
                // dates fall on the same day. For example, leaving at 09:00 and returning at 08:00
                // on the same date fails with the Return Time message.
                if (startDate > endDate)
                {
                    ErrorMessage = string.Format("{0} must be greater than {1}.", "Return Date", "Departure Date");
                    return false;
                }
                else if (startDate.Date.Equals(endDate.Date) && departTime > returnTime)
                {
                    ErrorMessage = string.Format("{0} must be greater than {1}.", "Return Time", "Departure Time");
                    return false;
                }

                var countryCode = dv[index]["COUNTRY_CODE"].ToTrim();
                if (string.IsNullOrEmpty(countryCode))
                {
                    ErrorMessage = string.Format(Messages.Alert.RequireSelect, "Country Code");
                    return false;
                }
                var amount = GetPerDiemAllowance(countryCode, startDate, endDate, departTime, returnTime);
                // A total of zero means no rate matched on any day of the trip, and it is treated
                // as an error instead of saving a zero claim.
                if (amount == 0)
                {
                    ErrorMessage = string.Format("No {0} for {1}.", "allowance made", "selected date and time");
                    return false;
                }

                // The same allowance goes into the receipt, claim and employer amounts, so these
                // three columns always agree after this step.
                dv[index].Row["RECEIPT_AMOUNT"] = amount;
                dv[index].Row["CLAIM_AMOUNT"] = amount;
                dv[index].Row["EMPLOYER_AMOUNT"] = amount;
            }

            return true;
        }

        protected bool ProcessTravelPerDiem(DataView dv, ClaimCardItem card, int index)
        {
            string[] arrPerDiemCode = ClaimToken.PerDiemCode.Split(',');
            string perDiemCode = (arrPerDiemCode.Length > 0 && !string.IsNullOrEmpty(arrPerDiemCode[0])) ? arrPerDiemCode[0] : "";
            string perDiemStartField = (arrPerDiemCode.Length > 1 && !string.IsNullOrEmpty(arrPerDiemCode[1])) ? arrPerDiemCode[1] : "START_TIME";
            string perDiemEndField = (arrPerDiemCode.Length > 2 && !string.IsNullOrEmpty(arrPerDiemCode[2])) ? arrPerDiemCode[2] : "END_TIME";

            string currentCode = card.ClaimCode;
            string currentSubCode = dv.Table.Columns.Contains("SUBCODE") ? dv[index].Row["SUBCODE"].ToTrim() : "";

            if (!string.IsNullOrEmpty(perDiemCode) && (perDiemCode.Equals(currentCode) || perDiemCode.Equals(currentSubCode)))
            {
                DateTime startDate = dv[index].Row["MEDICAL_DATE"].ToDateTime();
                DateTime endDate = dv[index].Row["END_DATE"].ToDateTime();
                TimeSpan departTime = dv[index].Row[perDiemStartField].ToTime();
                TimeSpan returnTime = dv[index].Row[perDiemEndField].ToTime();

                var countryCode = dv[index]["COUNTRY_CODE"].ToTrim();

                // Unlike the claim path, a missing country or a reversed date range is skipped
                // without an error, and the row's amounts are left as they were.
                if (!string.IsNullOrEmpty(countryCode) && startDate <= endDate)
                {
                    // Same-day trips with the return time before the departure time are also left
                    // unpriced but still report success.
                    if (startDate.Date.Equals(endDate.Date) && departTime > returnTime) return true;

                    var amount = GetPerDiemAllowance(countryCode, startDate, endDate, departTime, returnTime);
                    dv[index].Row["RECEIPT_AMOUNT"] = amount;
                    dv[index].Row["CLAIM_AMOUNT"] = amount;
                    dv[index].Row["EMPLOYER_AMOUNT"] = amount;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks every calendar day from the start date to the end date, inclusive. The first day
        /// is priced from Before rates whose time window contains departTime, and the last day from
        /// After rates whose window contains returnTime. Days in between use Between rates, matched
        /// only on day type and date range. For example, a Monday to Wednesday trip adds a Before,
        /// a Between and an After rate. A one-day trip only reaches the first-day branch, so
        /// returnTime plays no part.
        /// </summary>
        private double GetPerDiemAllowance(string countryCode, DateTime startDate, DateTime endDate, TimeSpan departTime, TimeSpan returnTime)
        {
            var perDiemParam = new PerDiemParam
            {
                Field = PerDiemParam.Fields.Search,
                Query =
                {
                    CountryCode = countryCode
                }
            };

            // The per-country rate list is loaded once per country and then filtered in memory for
            // each day.
            if (!PerDiemCache.ContainsKey(countryCode)) PerDiemCache.Add(countryCode, Handler.GetEntities<PerDiemEntity>(perDiemParam).ToList());

            var countryCache = PerDiemCache[countryCode];
            var totalAmount = 0.0;

            for (var date = startDate.Date; date <= endDate.Date; date = date.AddDays(1))
            {
                var publicParam = new PublicParam
                {
                        Query =
                        {
                            Date = date
                        }
                };

                // Unlike the rates, the public holiday lookup queries the handler once for every
                // day of the trip.
                var publicRow = Handler.Get<PublicEntity>(publicParam);

                var isPublicHoliday = publicRow != null && publicRow.Rows.Count > 0;
                string dayType;
                // A public holiday takes precedence over a weekend. Friday counts as a weekend day
                // only when ClaimToken.EnableWeekendFriday is set.
                if (isPublicHoliday) dayType = "PUBLICHOLIDAY";
                else if (date.DayOfWeek.Equals(DayOfWeek.Sunday) || date.DayOfWeek.Equals(DayOfWeek.Saturday) || (ClaimToken.EnableWeekendFriday && date.DayOfWeek.Equals(DayOfWeek.Friday))) dayType = "WEEKEND";
                else dayType = "WEEKDAY";

                if (date.Equals(startDate.Date)) //First day of the travel date
                {
                    // The GetDayType lookup returns dayType itself when that key exists, so a
                    // rate's Day must equal the day type string. The time and date bounds are
                    // inclusive, and only the first matching rate is counted, so when rates
                    // overlap the list order decides which one applies.
                    totalAmount += countryCache.Where(e => e.Event.Equals((int)PerDiem.Event.Before) && e.Day.Equals(Core.Resource.GetDayType.FirstOrDefault(o => o.Key == dayType).Key) && departTime >= e.StartTime.ToTime() && departTime <= e.EndTime.ToTime() && date >= e.StartDate && date <= e.EndDate).Select(e => e.Amount).FirstOrDefault().ToDouble();
                }
                else if (date.Equals(endDate.Date)) // Last day of the travel date
                {
                    totalAmount += countryCache.Where(e => e.Event.Equals((int)PerDiem.Event.After) && e.Day.Equals(Core.Resource.GetDayType.FirstOrDefault(o => o.Key == dayType).Key) && returnTime >= e.StartTime.ToTime() && returnTime <= e.EndTime.ToTime() && date >= e.StartDate && date <= e.EndDate).Select(e => e.Amount).FirstOrDefault().ToDouble();
                }
                else // In-between days of the travel date
                {
                    totalAmount += countryCache.Where(e => e.Event.Equals((int)PerDiem.Event.Between) && e.Day.Equals(Core.Resource.GetDayType.FirstOrDefault(o => o.Key == dayType).Key) && date >= e.StartDate && date <= e.EndDate).Select(e => e.Amount).FirstOrDefault().ToDouble();
                }
            }

            return totalAmount;
        }
    }
}
