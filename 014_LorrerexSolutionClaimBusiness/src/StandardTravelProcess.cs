/*
 * Travel claim processor marked with the ClaimProcess name default_travel. PreSave prepares and
 * validates one grid row before it is saved. It fills identity and audit columns from the card and
 * the credential, then runs the pre-process hooks, date and overlap checks, per diem and sub-claim
 * amount rules in a fixed order. It stops at the first failure with ErrorMessage set. The action
 * overrides first point the data provider at this processor, then hand submit, reject and approve
 * work to it.
 */
namespace Lorrerex.Solution.Claim.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DbUtil;
    using Misc;
    using Core;
    using Shared.Items;
    using Shared.Managers.Approval;
    using Core.Attribute;
    

    [ClaimProcess("default_travel")]
    public class StandardTravelProcess : ClaimCardProcess
    {
        #region ClaimCardProcess Members

        public StandardTravelProcess(Shared.Tokens.CredentialToken token, Core.Tokens.ClaimToken claimToken)
            : base(token, claimToken)
        {
            // Each instance gets its own data provider built from the same tokens.
            ClaimDataProvider = new ClaimDataProvider(token, claimToken);
        }

        public override bool PreSave(DataView dv, int index, Core.Items.ClaimCardItem card, string action = null)
        {
            // LoadDll on a PreProcess instance yields the hook object. The cast throws if what it
            // returns does not implement IPreProcess.
            var preProcessor = (Core.Interfaces.IPreProcess)new PreProcess(Credential, ClaimToken)
                .LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
            // Transaction, claim code and amender always come from the card and overwrite any row
            // values.
            dv[index]["TRANS_NO"] = card.TransNo;
            dv[index]["MEDICAL_CODE"] = card.ClaimCode;
            dv[index]["AMENDED_BY"] = card.AmendedBy;
            // A non-empty EMPCODE on the row wins and is copied back to the card, so the overlap
            // check below uses the row's employee.
            if (string.IsNullOrEmpty(dv[index]["EMPCODE"].ToTrim())) dv[index]["EMPCODE"] = card.EmpNo;
            else card.EmpNo = dv[index]["EMPCODE"].ToTrim();
            // Record id, apply date (as a dd/MM/yyyy string) and entered-by are filled only when
            // empty, so an edited row keeps its original values.
            if (string.IsNullOrEmpty(dv[index]["REC_ID"].ToTrim())) dv[index]["REC_ID"] = card.RecordId;
            if (string.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToTrim())) dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
            if (string.IsNullOrEmpty(dv[index]["ENTERED_BY"].ToTrim())) dv[index]["ENTERED_BY"] = Credential.UserId;
            // Submission is stamped only for a plain submit. A submit made while approving or
            // rejecting leaves the submitted fields as they were.
            if (Actor.OnSubmit && !Actor.DoApprove && !Actor.DoReject)
            {
                dv[index]["SUBMITTED_DATETIME"] = DateTime.Now;
                dv[index]["SUBMITTED_BY"] = Credential.UserId;
            }
            if (Actor.DoEdit)
            {
                dv[index]["MODIFIED_DATETIME"] = DateTime.Now;
                dv[index]["MODIFIED_BY"] = Credential.UserId;
            }
            // GroupField runs after the stamps, so the hook sees the filled columns. A false
            // result ends PreSave with ErrorMessage left as it already is.
            bool isValid = preProcessor.GroupField(this, card, dv, index, action);
            if (isValid == false)
            {
                ErrorMessage = ErrorMessage;
                return false;
            }
            // Date checks apply only to tables that have both columns and rows that hold both
            // values. Tables without the columns get a claim year instead.
            if (dv.Table.Columns.Contains("START_DATE") && dv.Table.Columns.Contains("END_DATE"))
            {
                if (!string.IsNullOrEmpty(dv[index].Row["START_DATE"].ToTrim()) && !string.IsNullOrEmpty(dv[index].Row["END_DATE"].ToTrim()))
                {
                    var startDate = dv[index].Row["START_DATE"].ToDateTime();
                    var endDate = dv[index].Row["END_DATE"].ToDateTime();
                    var recId = dv[index].Row["REC_ID"].ToTrim();
                    // Only the date parts are compared. A trip that starts and ends on the same
                    // day passes, while one ending a day before it starts fails.
                    if (startDate.Date > endDate.Date)
                    {
                        ErrorMessage = string.Format("{0} must be greater than {1}.", "End Date", "Start Date");
                        return false;
                    }
                    var travelTransHandler = new Handlers.TravelTransHandler(Credential);
                    // Overlap is checked against the employee's travel records, given the record
                    // id of this row.
                    if (travelTransHandler.IsDateOverlapped(startDate, endDate, card.EmpNo, recId))
                    {
                        ErrorMessage = string.Format("{0} is overlapped.", "Travel Date"); 
                        return false;
                    }
                }
            }
            else
            {
                // CYEAR is filled from the year of MEDICAL_DATE only when it is empty.
                if (string.IsNullOrEmpty(dv[index]["CYEAR"].ToTrim())) dv[index]["CYEAR"] = dv[index]["MEDICAL_DATE"].ToDateTime().Year;
            }
            // Per diem runs only when the claim token enables it, and a false result stops the
            // save.
            if (ClaimToken.EnablePerDiem)
            {
                if (!ProcessPerDiem(dv, card, index)) return false;
            }
            // A non-empty message from SubClaim becomes the error and fails the save.
            string msg = preProcessor.SubClaim(this, card, dv, index);
            if (!string.IsNullOrEmpty(msg))
            {
                ErrorMessage = msg;
                return false;
            }
            
            // For a row with a sub-code, this looks up sub-claim rows mapped to the travel expense
            // code with that code. Single quotes in the sub-code are doubled so it stays inside
            // the filter literal. Without a match, the row is left as it is.
            if (Core.Utils.DataUtil.GetColumnNameExisted("SUBCODE", dv))
            {
                string subCode = dv[index]["SUBCODE"].ToTrim();
                if (!string.IsNullOrEmpty(subCode))
                {
                    var codeManager = new Managers.CodeManager(Credential);
                    DataTable subClaimDatatable = codeManager.GetSubClaim();
                    DataView fdv = new DataView(subClaimDatatable);
                    fdv.RowFilter = "MAPCLAIM ='" + ClaimToken.TravelExpenseCode + "' and CODE = '" + subCode.Replace("'", "''") + "'";
                    if (fdv.Count > 0)
                    {
                        // The first matching row decides. An empty MAPFIELD leaves ALLW_DED_CODE
                        // untouched.
                        string mapField = fdv[0].Row["MAPFIELD"].ToTrim();
                        if (!string.IsNullOrEmpty(mapField))
                            dv[index]["ALLW_DED_CODE"] = mapField;
                        double subClaimAmt = 0;
                        var formula = fdv[0]["FORMULA"].ToTrim();
                        // With a formula, the amount is read from EMPLOYER_AMOUNT after the
                        // formula is evaluated on the row. Without one, it is the sum of the
                        // currency fields among the group fields for the claim code and sub-code;
                        // for example, fields holding 30 and 12.5 give 42.5. If no group fields
                        // exist, RECEIPT_AMOUNT is used.
                        if (!string.IsNullOrEmpty(formula))
                        {
                            var validator = new Validate.Validation(Credential, ClaimToken)
                            {
                                ClaimCardProcessor = this
                            };
                            validator.EvalFormula(dv[index].Row, formula, false, true);
                            subClaimAmt = dv[index].Row["EMPLOYER_AMOUNT"].ToDouble();
                        }
                        else
                        {
                            var groupFieldHandler = new Handlers.GroupFieldHandler(Credential);
                            var groupFieldParam = new Core.Params.GroupFieldParam
                            {
                                Field = Core.Params.GroupFieldParam.Fields.CLAIMCODE_SUBCODE,
                                Query = { ClaimCode = card.ClaimCode, SubClaim = subCode },
                                Child = new ChildItem(),
                                OrderBy = Core.Params.GroupFieldParam.OrderBys.Sequence
                            };
                            DataTable groupField = groupFieldHandler.Get<Core.Entities.GroupFieldEntity>(groupFieldParam);
                            if (groupField != null && groupField.Rows.Count > 0)
                            {
                                for (int j = 0; j < groupField.Rows.Count; j++)
                                {
                                    string fieldName = groupField.Rows[j]["FIELD"].ToTrimUp();
                                    if (Core.Utils.TemplateUtil.IsCurrencyField(fieldName))
                                    {
                                        subClaimAmt = subClaimAmt + dv[index].Row[fieldName].ToDouble();
                                    }
                                }
                            }
                            else subClaimAmt = dv[index].Row["RECEIPT_AMOUNT"].ToDouble();
                        }
                        // The chosen amount is written to receipt, claim and employer amount
                        // alike, so all three agree after a sub-claim save.
                        dv[index].Row["RECEIPT_AMOUNT"] = subClaimAmt;
                        dv[index].Row["CLAIM_AMOUNT"] = subClaimAmt;
                        dv[index].Row["EMPLOYER_AMOUNT"] = subClaimAmt;
                    }
                }
            } 
            // BusinessLogic runs last, after every column has been filled. A non-empty message
            // fails the save.
            string message = preProcessor.BusinessLogic(this, card, dv, index);
            if (!string.IsNullOrEmpty(message))
            {
                ErrorMessage = message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every action override first points the data provider at this processor, so the provider
        /// works with this instance's state. Here it also passes this processor's IsTravelRequest
        /// flag.
        /// </summary>
        public override bool Reject(string transNo, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.RejectClaimCardBatch(transNo, supNo, reason, Actor.Role,ClaimDataProvider.ClaimCardProcessor.IsTravelRequest);
        }

        /// <summary>
        /// Batch submit for the whole transaction under the actor's role. approvers may be null
        /// when called through the ClaimProvider overload that omits them.
        /// </summary>
        public override bool Submit(string transNo, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCardBatch(transNo, Actor.Role, approvers);
        }

        /// <summary>
        /// transNo is passed by reference to the data provider, so any change it makes reaches the
        /// caller.
        /// </summary>
        public override bool Submit(ref string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCard(ref transNo, recordIds, Actor.Role, approvers);
        }

        public override bool SubmitEdit(string transNo, string[] recordIds, List<Approver> approvers)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.SubmitClaimCardEdit(transNo, recordIds, Actor.Role, approvers);
        }

        /// <summary>
        /// Makes the same data provider call as ProcessAndApproveClaimCard.
        /// </summary>
        public override bool ProcessAndApprove(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
        }

        public override bool ProcessAndApproveClaimCard(string transNo, string[] recordIds, string supNo)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.ProcessAndApproveClaimCard(transNo, recordIds, supNo, Actor.Role);
        }

        public override bool RejectClaimCard(string transNo, string[] recordIds, string supNo, string reason)
        {
            ClaimDataProvider.ClaimCardProcessor = this;
            return ClaimDataProvider.RejectClaimCard(transNo, recordIds, supNo, reason, Actor.Role);
        } 

        #endregion
    }
}
