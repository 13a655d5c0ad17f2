/*
 * Runs the claim workflow for the signed-in user. It lists claims filtered by role, picks the
 * claim codes an employee's benefit scheme allows, imports claim rows, submits them, and moves
 * them through approval, rejection, withdrawal and deletion. Queries go out as parameter objects
 * passed to handlers, while workflow steps go through a ClaimProvider built with an Actor for the
 * role and action. Approve, Reject and Withdraw first resubmit any edited but unsubmitted records
 * on the transaction, then look up record IDs at the current approver level before acting.
 * Failures surface as ErrMsg for methods returning bool or DataTable, and as a ResultItem with
 * Status -1 and a message elsewhere, while the Allow methods map role and status letter (D, P, A,
 * R) to permitted actions.
 */
using System; 
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Notify;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using CodeEntity = Lorrerex.Solution.Claim.Core.Entities.CodeEntity;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Each instance works for the one user and role held in CredentialToken and reads feature
    /// switches from ClaimToken. Several methods leave their error text in the inherited ErrMsg.
    /// </summary>
    public class ClaimManager : BaseManager
    {
        /// <summary>
        /// Builds a manager from the credential token alone; no ClaimToken is passed in by this
        /// constructor.
        /// </summary>
        public ClaimManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public ClaimManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        public string CreateTransNo()
        {
            // Both branches give 14 characters. The timestamp form is two-digit year, month, day,
            // hour, minute, second and hundredths of a second. The other form, chosen when
            // PostGenerateTransNo is on, is the first 14 characters of a new GUID in its default
            // hyphenated layout: eight hex digits, a hyphen, four hex digits and a hyphen. Two
            // timestamp calls in the same hundredth of a second return the same value.
            return ClaimToken.PostGenerateTransNo ? Guid.NewGuid().ToString().Substring(0, 14) : DateTime.Now.ToString("yyMMddHHmmssff");
        }

        public string CreateRecordId()
        {
            // Fifteen characters ending in milliseconds rather than hundredths. Calls within the
            // same millisecond return the same ID, and values compare in time order as strings.
            return DateTime.Now.ToString("yyMMddHHmmssfff");
        }

        /// <summary>
        /// Returns the medical-category claim codes tied to the employee's benefit scheme. It
        /// returns null with ErrMsg set when the query raises a CustomException.
        /// </summary>
        public DataTable GetClaimCodeApplicable(string empNo)
        {
            var empManager = new EmpManager(CredentialToken);
            // Only company code, date of birth and hire date are requested, because those are the
            // fields the filters below read.
            var employeeEntity = empManager.GetEmp(empNo, "COMPANY_CODE,DOB,HIRED_DATE");
            // The scheme is taken as of CredentialToken.TerminatedDate, which is also the
            // reference date for age, service years and contract month below.
            var benefitScheme = empManager.GetEmpBenefitScheme(empNo, CredentialToken.TerminatedDate);
            // Links codes to MEDSCH rows by CODE and CLAIM_CODE and filters those rows by the
            // scheme. The Query block excludes travel request expenses and descriptions matching
            // IgnorePrefixCode or HideClaimCodePrefix. LikeMCode is the company code only when
            // company filtering is on, and an empty string otherwise. ShowHidden is true only when
            // hidden claims are enabled and the role is not found in HiddenClaimVisibleRole.
            var param = new CodeParam
                {
                    Child =
                        new ChildItem
                            {
                                TableName = "MEDSCH",
                                ParentField = "CODE",
                                ChildField = "CLAIM_CODE"
                            },
                    Scheme = new MedSchParam()
                        {
                            Query = {SchemeCode = benefitScheme}
                        },
                    Field = CodeParam.Fields.Code | CodeParam.Fields.Description | CodeParam.Fields.Detail,
                    Query = { Category = "MED", IsNotTravelRequestExpense = true, NotLikeDescription1 = ClaimToken.IgnorePrefixCode, NotLikeDescription2 = ClaimToken.HideClaimCodePrefix, IsActiveClaim = ClaimToken.EnableInActiveCode,
                        LikeMCode = ClaimToken.EnableClaimCodeByCompany ? employeeEntity.CompanyCode : "", ShowHidden = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(CredentialToken.Role) },
                    OrderBy = CodeParam.OrderBys.CodeAsc
                };

            // Range entitlement narrows the scheme rows by the employee's age, service years,
            // anniversary and contract month, all taken as of the reference date.
            if (ClaimToken.EnableRangeEntitlement)
            {
                param.Scheme.Query.Age = AppUtil.ReturnAge(employeeEntity.Dob.ToDateTime(), CredentialToken.TerminatedDate);
                // Service years are a plain difference of calendar years. A hire in March against
                // a January reference five years later gives 5, not 4.
                param.Scheme.Query.Year = CredentialToken.TerminatedDate.Year - employeeEntity.HiredDate.ToDateTime().Year;
                param.Scheme.Query.Anniversary = AppUtil.ReturnAnniversary(employeeEntity.HiredDate.ToDateTime(), CredentialToken.TerminatedDate);
                // Stays -1 unless the placement lookup replaces both DateTime.MinValue defaults.
                int monthContract = -1;
                DateTime employmentStart = DateTime.MinValue;
                DateTime employmentEnd = DateTime.MinValue;
                // Both dates are filled through ref. Only the start date feeds the month count;
                // the end date just has to be set for the count to run.
                empManager.GetEmpPlacementPeriod(empNo, CredentialToken.TerminatedDate, ref employmentStart, ref employmentEnd);
                if (employmentStart != DateTime.MinValue && employmentEnd != DateTime.MinValue)
                    monthContract = AppUtil.ReturnContractMonth(employmentStart, CredentialToken.TerminatedDate);
                param.Scheme.Query.ContractMonth = monthContract;
            }

            try
            {
                // Only CustomException is caught, so any other exception type reaches the caller.
                return new CodeHandler(CredentialToken).Get(param);
            }
            catch (CustomException ex)
            {
                // A sub-query returning several rows is reported as a duplicate entitlement in the
                // named scheme. Every other error keeps its own database message.
                if (ex.Exception.Message.Contains("SELECT sub-query returned more than one row"))
                {
                    ErrMsg = "Benefit Scheme of " + benefitScheme + " has duplicate entitlement. Please contact Administrator for further assistance.";
                }
                else
                {
                    ErrMsg = ex.Exception.Message;
                }
            }

            // Reached only after a caught error, so callers must check for null and read ErrMsg.
            return null;
        }

        /// <summary>
        /// for list claim for all role
        ///client filter = emp | entry | approver(current user subordinate)
        ///client view = admin > all user; hr,sup = all subordinates.
        /// </summary>
        /// <param name="role"></param>
        /// <param name="trans"></param>
        /// <param name="itm"></param>
        /// <returns></returns>
        public DataTable Get(string role, string trans, QueryItem itm)
        {
            // Produces one row per transaction number, newest first, with claim balance columns.
            // The query values come straight from the item, and Year is converted with ToIntNull.
            var param = new ClaimParam
            {
                Emp = {TerminationDate = CredentialToken.TerminatedDate},
                Code = new CodeItem(),
                //summary
                Field = ClaimParam.Fields.ClaimBalance,
                Query =
                {
                    Stage = itm.Stage,
                    Status = itm.Status,
                    StatusCode = itm.StatusCode,
                    LikeTransNo = itm.TransNo,
                    ReceiptYear = itm.Year.ToIntNull()
                },
                Filter =
                {
                    Top = itm.Top,
                    StartAt = itm.StartAt
                },
                GroupBy = ClaimParam.GroupBys.TransNo,
                OrderBy = ClaimParam.OrderBys.DateTimeDesc
            };

            // build tree sql expression
            switch (role)
            {
                case CredentialToken.Hr:
                case CredentialToken.Entry:
                    // Hr and Entry are limited by the role's configured query expression with
                    // alias E, and an empty expression adds no sub-query. Emp sees only its own
                    // number. Any other role, Sup and Admin included, gets no filter from this
                    // switch.
                    var roleQuery = ClaimToken.Role.GetRoleQueryCode(role, "claim");
                    if (!string.IsNullOrEmpty(roleQuery))
                    {
                        param.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(roleQuery, "E");
                    }
                    break;
                case CredentialToken.Emp:
                    param.Query.EmpNo = CredentialToken.EmpNo;
                    break;
                default:
                    break;
            }

            // This runs after the role switch. A single employee number replaces EmpNo except for
            // the Emp role, which keeps its own number. A comma list fills InEmpNo and leaves that EmpNo in place.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                // Split keeps each entry as written, so spaces after commas stay part of the
                // number. Any comma, even a trailing one, switches to the list filter: "E1,E2"
                // gives two entries, and "E1," gives "E1" plus an empty entry.
                if (itm.Employees.Contains(','))
                    param.Query.InEmpNo = itm.Employees.Split(',').ToList();
                else if (role != CredentialToken.Emp)
                    param.Query.EmpNo = itm.Employees;
            }

            // Claim codes follow the same single-or-list rule, with no role exception.
            if (!string.IsNullOrEmpty(itm.ClaimCodes))
            {
                if (itm.ClaimCodes.Contains(','))
                    param.Query.InClaimCode = itm.ClaimCodes.Split(',').ToList();
                else
                    param.Query.ClaimCode = itm.ClaimCodes;
            }

            if (trans == "Approve")
            {
                // Approval listing replaces any requested status with pending.
                param.Query.Status = "P";
                switch (role)
                {
                    case "sup":
                        if (ClaimToken.EnableStandIn)
                        {
                            switch (itm.ApproverRole)
                            {
                                case "sup":
                                    param.Query.SupNo = CredentialToken.EmpNo;
                                    break;
                                case "stin":
                                    param.Query.StandIn = CredentialToken.EmpNo;
                                    break;
                                default:
                                    // either one
                                    param.Query.SupNoOrStandIn = CredentialToken.EmpNo;
                                    break;
                            }
                        }
                        else
                        {
                            param.Query.SupNo = CredentialToken.EmpNo;
                        }
                        break;
                }
            }

            var results = new ClaimHandler(CredentialToken).Get(param);
            return results;
        }

        /// <summary>
        /// Lists medical-category codes in code order, passing the optional code through
        /// Query.Code.
        /// </summary>
        public IEnumerable<CodeEntity> GetClaimCodes(string code = null)
        {
            var param = new CodeParam
                {
                    Field = CodeParam.Fields.Code | CodeParam.Fields.Description | CodeParam.Fields.Detail,
                    Query = {Code = code, Category = "MED"},
                    OrderBy = CodeParam.OrderBys.CodeAsc
                };
            return new CodeHandler(CredentialToken).GetEntities(param);
        }

        /// <summary>
        /// Fetches dropdown entries for each comma-separated category and tags every entry with its
        /// category, so the combined list can be split back by Category.
        /// </summary>
        public IEnumerable<CodeEntity> GetCodes(string category, string claimCode, string empNo)
        {
            var list = new List<CodeEntity>();
            // A null category throws here, and categories are used untrimmed. For example, "A,B"
            // yields A's rows followed by B's.
            var categoryArr = category.Split(',');
            // The same EmpNo parameter dictionary is passed to every category lookup.
            var parameters = new Dictionary<string, object>() { { "EmpNo", empNo } };
            foreach (var cat in categoryArr)
            {
                var dataView = new DropDownListManager(CredentialToken, ClaimToken).Get(cat, claimCode, parameters);
                var results = dataView.ToTable().ToCollection<CodeEntity>(false, true, false).ToList();
                results.ForEach(o => o.Category = cat);
                list.AddRange(results);
            }
            return list;
        }

        /// <summary>
        /// Imports a batch of claim rows and returns false, with ErrMsg set, at the first row that
        /// fails.
        /// </summary>
        public bool Save(DataTable dt)
        {
            var medicalHandler = new MedicalHandler(CredentialToken);
            // The import runs as a Submit by the current role and is marked as not a travel
            // request.
            var actor = new Core.Actor(CredentialToken.Role, "Submit", "");
            var claimProvider = new ClaimProvider(CredentialToken, ClaimToken)
                {
                    Actor = actor,
                    IsTravelRequest = false
                };

            // TRANS_NO, EMPCODE and MEDICAL_CODE are read from row 0 only, so an empty table
            // throws here. Every row becomes a card in the batch.
            var claimCardBatch = new ClaimCardBatchItem
                               {
                                   TransNo = dt.Rows[0]["TRANS_NO"].ToTrim(),
                                   EmpNo = dt.Rows[0]["EMPCODE"].ToTrim(),
                                   ClaimCode = dt.Rows[0]["MEDICAL_CODE"].ToTrim(),
                                   ClaimCards = dt.ToCollection<ClaimCardItem>(false, true, false)
                               };

            // All cards are set on the provider before the first ProcessImportClaim call.
            foreach (var claimCard in claimCardBatch.ClaimCards)
            {
                claimProvider.SetClaimCard(claimCard);
            }

            // Rows are processed in table order, and row i is checked against the whole batch and
            // the table's default view.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (claimProvider.ProcessImportClaim(claimCardBatch, dt.DefaultView, i))
                {
                    // A row without DATE_SERIALNUM goes through Import; a row that has one goes
                    // through Save.
                    if (string.IsNullOrEmpty(dt.Rows[i]["DATE_SERIALNUM"].ToTrim()))
                        medicalHandler.Import(dt, i);
                    else
                        medicalHandler.Save(dt, i);
                }
                else
                {
                    // The message prefers Variable.ErrorMessage. The failing row's TRANS_NO is
                    // then deleted through the handler, and later rows are never processed.
                    ErrMsg = !string.IsNullOrEmpty(Variable.ErrorMessage) ? Variable.ErrorMessage : "Fail to insert record.";

                    medicalHandler.Delete(new List<string> { dt.Rows[i]["TRANS_NO"].ToTrim() });
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Submits a transaction by the resubmit, edit or plain path, chosen by the Actor built
        /// from action, status and approved. It returns false, with ErrMsg copied from the
        /// provider, when submission fails.
        /// </summary>
        public bool Submit(string transNo, string action, string status, bool? approved, bool isTravelRequest)
        {
            var isResubmit = false;
            var transManager = new TransManager(CredentialToken, ClaimToken);
            var actor = new Core.Actor(CredentialToken.Role, action, status, approved);
            // The provider gets its own Actor built from the same arguments, so both agree on role
            // and flags.
            var claimProvider = new ClaimProvider(CredentialToken, ClaimToken)
                {
                    Actor = new Core.Actor(CredentialToken.Role, action, status, approved),
                    IsTravelRequest = isTravelRequest
                };

            // Notification payload, which is completed and sent only on the resubmit and edit
            // paths.
            var claim = new ClaimItem
            {
                EmpNo = CredentialToken.EmpNo,
                LoginId = CredentialToken.LoginId,
                Role = CredentialToken.Role,
                IsAdmin = actor.IsAdmin,
                Cycle = CredentialToken.Cycle,
                IsTravelRequest = isTravelRequest,
                IsTravelExpense = false
            };

            // Stays null on every path, so SubmitClaim is always called without chosen approvers.
            List<Approver> selectedApprovers = null;
            // Doing edit claim
            if (actor.DoResubmit)
            {
                // DoResubmit is checked first, so when both DoResubmit and DoEdit are set only
                // this path runs. Both paths set isResubmit, which skips the plain submit below.
                isResubmit = true;
                // Re-submit direct claim
                var unsubmittedParam = new TransQueryItem { TransNo = transNo, IsTravelRequest = isTravelRequest };
                // Works on the transaction's resubmittable record IDs. SubmitClaim may replace
                // transNo through ref.
                var recordIds = transManager.GetResubmitClaimRecordId(unsubmittedParam);
                if (!claimProvider.SubmitClaim(ref transNo, recordIds.ToArray(), selectedApprovers))
                {
                    ErrMsg = claimProvider.ErrMsg;
                    return false;
                }

                // update final state
                var transResult = transManager.GetClaimData(new TransQueryItem {TransNo = transNo, IsTravelRequest = false});
                // The final STATUS and CLAIM_APPROVED are read back after submitting. approved
                // feeds the notice's IsApproved through ToBoolean.
                if (transResult != null && transResult.Rows.Count > 0)
                {
                    status = transResult.Rows[0]["STATUS"].ToTrim();
                    approved = transResult.Rows[0]["CLAIM_APPROVED"].ToBooleanNull();
                }

                // Non-admin submissions always notify; admin ones notify only when EnableAdminMail
                // is on.
                if (!actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    claim.TransNo = transNo;
                    claim.RecordIds = recordIds;
                    claim.EventId = "0";
                    claim.IsResubmit = true;
                    claim.IsApproved = approved.ToBoolean();
                    new NotifyManager(CredentialToken, ClaimToken).Notify(claim);
                }
            }

            else if (actor.DoEdit)
            {
                isResubmit = true;

                // Re-submit direct claim
                var unsubmittedParam = new TransQueryItem { TransNo = transNo, Status = "", IsTravelRequest = isTravelRequest };
                // Works on draft record IDs queried with an empty Status. Its notice differs from
                // the resubmit notice only in IsResubmit being false.
                var recordIds = transManager.GetDraftClaimRecordId(unsubmittedParam);
                if (!claimProvider.SubmitClaim(ref transNo, recordIds.ToArray(), selectedApprovers))
                {
                    ErrMsg = claimProvider.ErrMsg;
                    return false;
                }

                // update final state
                var transResult = transManager.GetClaimData(new TransQueryItem { TransNo = transNo, IsTravelRequest = false});
                if (transResult != null && transResult.Rows.Count > 0)
                {
                    status = transResult.Rows[0]["STATUS"].ToTrim();
                    approved = transResult.Rows[0]["CLAIM_APPROVED"].ToBooleanNull();
                }

                if (!actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    claim.TransNo = transNo;
                    claim.RecordIds = recordIds;
                    claim.EventId = "0";
                    claim.IsResubmit = false;
                    claim.IsApproved = approved.ToBoolean();
                    new NotifyManager(CredentialToken, ClaimToken).Notify(claim);
                }
            }

            if (!isResubmit)
            {
                // The plain submit passes no record IDs, so the provider works from the
                // transaction number alone.
                if (!claimProvider.SubmitClaim(transNo, selectedApprovers))
                {
                    ErrMsg = claimProvider.ErrMsg;
                    return false;
                }
                // The read-back uses IsTravelRequest = false on all three paths, whatever the
                // argument.
                var transResult = transManager.GetClaimData(new TransQueryItem {TransNo = transNo, IsTravelRequest = false});
                if (transResult != null && transResult.Rows.Count > 0)
                {
                    status = transResult.Rows[0]["STATUS"].ToTrim();
                    approved = transResult.Rows[0]["CLAIM_APPROVED"].ToBooleanNull();
                }
            }

            //reflect new trans_no
            var postTransNo = claimProvider.ClaimCardProcessor.PostTransNo;
            // The processor may have issued a new transaction number while submitting. It replaces
            // transNo so the travel reset below targets the current number.
            transNo = !string.IsNullOrEmpty(postTransNo) ? postTransNo : transNo;

            // Reset travel detail to level 1
            if (isTravelRequest)
            {
                // For travel requests, detail rows matching the TransNo condition are set back to
                // level 1 through the base Update.
                var param = new TravelTransDetailEntity
                    {
                        Level = "1",
                        Conditions = new ConditionItem[]
                            {
                                new ConditionItem {Name = "TransNo", Value = transNo}
                            }
                    };
                Update<TravelTransDetailEntity>(param);
            }
            return true;
        }

        /// <summary>
        /// Returns the medical rows of one transaction in record-ID order.
        /// </summary>
        public DataTable Get(string transNo)
        {
            var param = new MedicalParam
                {
                    Query = {TransNo = transNo},
                    OrderBy = MedicalParam.OrderBys.RecordId
                };
            return new MedicalHandler(CredentialToken).Get(param);
        }

        /// <summary>
        /// Approves a transaction's records at the caller's approval level. It returns Status 1 on
        /// success and -1 with a message otherwise.
        /// </summary>
        public ResultItem Approve(string transNo)
        {
            // pre validation
            if (HasDraft(new List<string> { transNo }))
                return new ResultItem { Status = -1, Message = string.Format("{0} is not {1}.", "Certain claim", "submitted by employee") };

            // After the draft check, which answers "Certain claim is not submitted by employee.",
            // the provider is built with CredentialToken only and acts as Approve.
            ClaimProvider provider;
            var actor = new Core.Actor(CredentialToken.Role, "Approve");
            provider = new ClaimProvider(CredentialToken) { Actor = actor };
            var transManager = new TransManager(CredentialToken, ClaimToken);

            // Edited claim resubmit code | START

            // Check is there any unsubmitted record, resubmit it first
            var unsubmittedClaims = HasUnsubmitted(new List<string>() { transNo });

            // Edited records still waiting are resubmitted before approving. The approver list is
            // worked out once from the first waiting claim's Id, EmpNo and ClaimCode and reused
            // for all of them.
            if (unsubmittedClaims != null && unsubmittedClaims.Count > 0)
            {
                var claimCardItem = new ClaimCardItem
                {
                    Id = unsubmittedClaims.First().Id,
                    EmpNo = unsubmittedClaims.First().EmpNo,
                    ClaimCode = unsubmittedClaims.First().ClaimCode
                };
                var selectedApprovers = transManager.GetApprovers(actor.Role, claimCardItem, false, null);

                // Claims with no record IDs are skipped. Any stops at the first failed resubmit,
                // leaving later claims untouched and returning -1.
                if (unsubmittedClaims.Where(claim => claim.RecordIds.Any()).Any(claim => !provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                {
                    // Failed to resubmit the editted claim 
                    return new ResultItem { Status = -1, Message = "An unexpected error was caught when resubmit claim record." };
                }
                // After all editted claim resubmited, carry on following process
            }
            // Edited claim resubmit code | END


            var transQueryItem = new TransQueryItem { SupNo = CredentialToken.EmpNo, TransNo = transNo, IsEnableStandIn = ClaimToken.EnableStandIn };
            var level = transManager.GetCurrentApproverLevel("", transNo);
            List<string> recordIds;
            // Admin and Hr query without a level. Other roles query at the current approver level,
            // written with the invariant culture.
            if (CredentialToken.Role == CredentialToken.Admin || CredentialToken.Role == CredentialToken.Hr)     // approvers have special status which might disturb the below process
                recordIds = transManager.GetClaimRecordId(transQueryItem); // default to use only status = P
            else
            {
                transQueryItem.Level = level.ToString(CultureInfo.InvariantCulture); // must give stage/ level if it is not admin/hr
                recordIds = transManager.GetClaimRecordId(transQueryItem);
            }
            // When nothing matches, the level is read again and the query repeated with it. For
            // Admin and Hr this is the first time a level filter applies.
            if (recordIds.Count < 1)
            {
                level = transManager.GetCurrentApproverLevel("", transNo);
                transQueryItem.Level = level.ToString(CultureInfo.InvariantCulture);
                recordIds = transManager.GetClaimRecordId(transQueryItem);
            }

            // An empty result after the retry ends with "No records found." instead of an approval
            // attempt.
            if (recordIds.Count > 0)
            {
                provider.ClaimCardProcessor = null; // reset postTransNo
                // Approval is recorded under UserId. On failure, Variable.ErrorMessage is
                // preferred over the generic text.
                if (!provider.ProcessAndApproveClaimCard(transNo, recordIds.ToArray(), CredentialToken.UserId))
                {
                    return new ResultItem { Status = -1, Message = !string.IsNullOrEmpty(Variable.ErrorMessage) ? Variable.ErrorMessage : "An unexpected error was caught when approving claim record." };
                }
            }
            else
            {
                return new ResultItem { Status = -1, Message = "No records found." };
            }
            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// Rejects a transaction's records and requires a reason. The draft check and edited-record
        /// resubmission match Approve and run before the reason is checked, so a missing reason
        /// still leaves edited records resubmitted.
        /// </summary>
        public ResultItem Reject(string transNo, string reason)
        {
            ClaimProvider provider;

            // pre validation
            if (HasDraft(new List<string> { transNo }))
                return new ResultItem { Status = -1, Message = string.Format("{0} is not {1}.", "Certain claim", "submitted by employee") };

            // Edited claim resubmit | START

            // Check is there any unsubmitted record, resubmit it first
            var actor = new Core.Actor(CredentialToken.Role, "Approve");
            // Resubmission acts as Approve; the rejection itself uses a separate provider acting
            // as Reject.
            provider = new ClaimProvider(CredentialToken) { Actor = actor };

            var unsubmittedClaims = HasUnsubmitted(new List<string>() { transNo });

            if (unsubmittedClaims != null && unsubmittedClaims.Count > 0)
            {
                var claimCardItem = new ClaimCardItem
                {
                    Id = unsubmittedClaims.First().Id,
                    EmpNo = unsubmittedClaims.First().EmpNo,
                    ClaimCode = unsubmittedClaims.First().ClaimCode
                };
                // Approvers come from the first waiting claim and are shared by all of them. Any
                // stops at the first failed resubmit.
                var selectedApprovers = new TransManager(CredentialToken, ClaimToken).GetApprovers(actor.Role, claimCardItem, false, null);

                if (unsubmittedClaims.Where(claim => claim.RecordIds.Any()).Any(claim => !provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                {
                    // Failed to resubmit the editted claim 
                    return new ResultItem { Status = -1, Message = "An unexpected error was caught when resubmit claim record." };
                }
                // After all editted claim resubmited, carry on following process
            }
            // Edited claim resubmit | END

            if (!string.IsNullOrEmpty(reason))
            {
                // Here SupNo is the caller's UserId, and there is no retry when no record IDs are
                // found. An empty list still goes to RejectClaimCard.
                var actor2 = new Core.Actor(CredentialToken.Role, "Reject");
                var claimProvider = new ClaimProvider(CredentialToken) { Actor = actor2 };
                var transManager = new TransManager(CredentialToken, ClaimToken);
                var param = new TransQueryItem { SupNo = CredentialToken.UserId, TransNo = transNo, IsEnableStandIn = ClaimToken.EnableStandIn };
                var level = transManager.GetCurrentApproverLevel("", transNo);
                List<string> recordIds;
                // Admin and Hr query without a level; other roles are limited to the current
                // approver level.
                if (CredentialToken.Role == CredentialToken.Admin || CredentialToken.Role == CredentialToken.Hr)     // approvers have special status which might disturb the below process
                    recordIds = transManager.GetClaimRecordId(param); // default to use only status = P
                else
                {
                    param.Level = level.ToString(CultureInfo.InvariantCulture); // must give stage/ level if it is not admin/hr
                    recordIds = transManager.GetClaimRecordId(param);
                }
                // Failure text comes from the provider's ClaimCardProcessor, not from
                // Variable.ErrorMessage.
                if (!claimProvider.RejectClaimCard(transNo, recordIds.ToArray(), CredentialToken.UserId, reason))
                {
                    return new ResultItem { Status = -1, Message = claimProvider.ClaimCardProcessor.ErrorMessage };
                }
                else
                {
                    return new ResultItem { Status = 1, Message = "Record has been rejected." };
                }
            }
            else
            {
                // Only a null or empty reason gets this answer; a reason made of spaces counts as
                // given.
                return new ResultItem { Status = -1, Message = "Please input reason for reject claim." };
            }
        }

        /// <summary>
        /// Withdraws a transaction's records and requires a reason. It follows Reject step for
        /// step: draft check, edited-record resubmission acting as Approve, then a record-ID lookup
        /// by level and a call made under UserId.
        /// </summary>
        public ResultItem Withdraw(string transNo, string reason)
        {
            ClaimProvider provider;

            // pre validation
            if (HasDraft(new List<string> { transNo }))
                return new ResultItem { Status = -1, Message = string.Format("{0} is not {1}.", "Certain claim", "submitted by employee") };

            // Edited claim resubmit | START

            // Check is there any unsubmitted record, resubmit it first
            var actor = new Core.Actor(CredentialToken.Role, "Approve");
            provider = new ClaimProvider(CredentialToken) { Actor = actor };

            var unsubmittedClaims = HasUnsubmitted(new List<string>() { transNo });

            if (unsubmittedClaims != null && unsubmittedClaims.Count > 0)
            {
                var claimCardItem = new ClaimCardItem
                {
                    Id = unsubmittedClaims.First().Id,
                    EmpNo = unsubmittedClaims.First().EmpNo,
                    ClaimCode = unsubmittedClaims.First().ClaimCode
                };
                var selectedApprovers = new TransManager(CredentialToken, ClaimToken).GetApprovers(actor.Role, claimCardItem, false, null);

                // Any stops at the first failed resubmit, and the whole withdrawal returns -1.
                if (unsubmittedClaims.Where(claim => claim.RecordIds.Any()).Any(claim => !provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                {
                    // Failed to resubmit the editted claim 
                    return new ResultItem { Status = -1, Message = "An unexpected error was caught when resubmit claim record." };
                }
                // After all editted claim resubmited, carry on following process
            }
            // Edited claim resubmit | END

            if (!string.IsNullOrEmpty(reason))
            {
                // The withdrawal runs with its own Withdraw actor, with the caller's UserId as
                // SupNo.
                var actor2 = new Core.Actor(CredentialToken.Role, "Withdraw");
                var claimProvider = new ClaimProvider(CredentialToken) { Actor = actor2 };
                var transManager = new TransManager(CredentialToken, ClaimToken);
                var param = new TransQueryItem { SupNo = CredentialToken.UserId, TransNo = transNo, IsEnableStandIn = ClaimToken.EnableStandIn };
                var level = transManager.GetCurrentApproverLevel("", transNo);
                List<string> recordIds;
                // Admin and Hr skip the level filter; other roles use the current approver level.
                if (CredentialToken.Role == CredentialToken.Admin || CredentialToken.Role == CredentialToken.Hr)     // approvers have special status which might disturb the below process
                    recordIds = transManager.GetClaimRecordId(param); // default to use only status = P
                else
                {
                    param.Level = level.ToString(CultureInfo.InvariantCulture); // must give stage/ level if it is not admin/hr
                    recordIds = transManager.GetClaimRecordId(param);
                }
                // Errors come from ClaimCardProcessor.ErrorMessage, as in Reject.
                if (!claimProvider.WithdrawClaim(transNo, recordIds.ToArray(), CredentialToken.UserId, reason))
                {
                    return new ResultItem { Status = -1, Message = claimProvider.ClaimCardProcessor.ErrorMessage };
                }
                else
                {
                    return new ResultItem { Status = 1, Message = "Record has been withdrawn." };
                }
            }
            else
            {
                return new ResultItem { Status = -1, Message = "Please input reason for withdraw claim." };
            }
        }

        /// <summary>
        /// Removes a whole transaction through a provider acting as Delete. This method makes no
        /// status or role check of its own.
        /// </summary>
        public ResultItem Delete(string transNo)
        {
            var actor = new Core.Actor(CredentialToken.Role, "Delete");
            var claimProvider = new ClaimProvider(CredentialToken) { Actor = actor };
            if (!claimProvider.RemoveClaim(transNo))
            {
                return new ResultItem { Status = -1, Message = claimProvider.ClaimCardProcessor.ErrorMessage };
            }
            else
                return new ResultItem { Status = 1, Message = "Record has been deleted." };
        }

        /// <summary>
        /// Derives a status letter from approval level and outcome. W wins when the code trims to
        /// W; with neither value the result is D, and a level without an outcome gives P. A level
        /// with true gives A, and with false gives R: level 2 with null gives P, and level 1 with
        /// false gives R. An outcome without a level gives an empty string.
        /// </summary>
        public string GetStatus(int? level, bool? approved, string statusCode = null)
        {
            if (!string.IsNullOrEmpty(statusCode) && statusCode.Trim().Equals("W")) return "W";
            if (!level.HasValue && !approved.HasValue) return "D";
            if (level.HasValue && !approved.HasValue) return "P";
            if (level.HasValue && approved.ToBoolean()) return "A";
            if (level.HasValue && !approved.ToBoolean()) return "R";

            return "";
        }

        /// <summary>
        /// Edit permission by role and status letter. Any other role or status falls through to
        /// false.
        /// </summary>
        public bool AllowEdit(string claimCode, string status, int? stage)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    switch (status)
                    {
                        case "D":
                            return true;
                        case "P":
                            // Claimants may edit pending records only while at stage 1 with
                            // employee editing on. A null stage fails the comparison.
                            return ClaimToken.EnableEmployeeEditClaim && stage == 1;
                        case "A":
                            return false;
                        case "R":
                            // Rejected records stay editable unless resubmission of rejected
                            // records is disabled.
                            return !ClaimToken.DisableResubmitRejectedRecord;
                    }
                    break;
                case CredentialToken.Sup:
                    switch (status)
                    {
                        case "D":
                            return false;
                        case "P":
                            // Supervisor editing of pending records is decided per stage and claim
                            // code by SupervisorAccessManager.
                            return new SupervisorAccessManager(CredentialToken, ClaimToken).IsEditable(stage, claimCode);
                        case "A":
                            return false;
                        case "R":
                            // For supervisors the same flag works the other way: rejected records
                            // are editable only when DisableResubmitRejectedRecord is on.
                            return ClaimToken.DisableResubmitRejectedRecord;
                    }
                    break;
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    switch (status)
                    {
                        // Hr and Admin always edit drafts and rejected records, but pending and
                        // approved ones only with EnableEditDeleteClaim.
                        case "D":
                        case "R":
                            return true;
                        case "P":
                        case "A":
                            return ClaimToken.EnableEditDeleteClaim;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Delete permission by role and status. Sup never deletes, and unknown roles or statuses
        /// give false.
        /// </summary>
        public bool AllowDelete(string status)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    switch (status)
                    {
                        case "D":
                            return true;
                        case "P":
                            // Claimants delete pending and rejected records only when the matching
                            // flags are on, and approved records never.
                            return ClaimToken.EnableDeletePendingRecord;
                        case "A":
                            return false;
                        case "R":
                            return ClaimToken.EnableDeleteRejectedRecord;
                    }
                    break;
                case CredentialToken.Sup:
                    return false;
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    switch (status)
                    {
                        // Hr and Admin delete drafts freely, and any other listed status only with
                        // EnableEditDeleteClaim.
                        case "D":
                            return true;
                        case "P":
                        case "A":
                        case "R":
                            // Statue Reject should also be delete by admin
                            return ClaimToken.EnableEditDeleteClaim;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only Sup, Hr and Admin may approve, and only pending records. This method does not check
        /// whether the user is the record's approver.
        /// </summary>
        public bool AllowApprove(string status)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    return false;
                case CredentialToken.Sup:
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    switch (status)
                    {
                        case "P":
                            return true;
                        case "D":
                        case "A":
                        case "R":
                            return false;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Sup may reject only pending records. Hr and Admin may also reject approved ones when
        /// EnableRejectApprovedClaim is on.
        /// </summary>
        public bool AllowReject(string status)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    return false;
                case CredentialToken.Sup:
                    switch (status)
                    {
                        case "D":
                        case "A":
                        case "R":
                            return false;
                        case "P":
                            return true;
                    }
                    break;
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    switch (status)
                    {
                        case "D":
                        case "R":
                            return false;
                        case "P":
                            return true;
                        case "A":
                            return ClaimToken.EnableRejectApprovedClaim;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Submit permission by role and status. Stage defaults to 0, so pending records are
        /// submittable only when the caller passes stage 1.
        /// </summary>
        public bool AllowSubmit(string status, int? stage = 0)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    switch (status)
                    {
                        case "D":
                            return true;
                        case "R":
                            return true;
                        case "P":
                            return ClaimToken.EnableEmployeeEditClaim && stage == 1;
                        case "A":
                            return false;
                    }
                    break;
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    switch (status)
                    {
                        case "D":
                        case "R":
                            return true;
                        case "P":
                            // Hr and Admin are held to the same employee-edit flag and stage-1
                            // rule for pending records as claimants.
                            return ClaimToken.EnableEmployeeEditClaim && stage == 1;
                        case "A":
                            return false;
                    }
                    break;
                case CredentialToken.Sup:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Only Emp and Entry may withdraw, and only pending records.
        /// </summary>
        public bool AllowWithdraw(string status)
        {
            switch (CredentialToken.Role)
            {
                case CredentialToken.Emp:
                case CredentialToken.Entry:
                    switch (status)
                    {
                        case "P":
                            return true;
                        case "D":
                        case "A":
                        case "R":
                            return false;
                    }
                    break;
                case CredentialToken.Sup:
                case CredentialToken.Hr:
                case CredentialToken.Admin:
                    return false;
            }
            return false;
        }
    }
}
