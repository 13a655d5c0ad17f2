/*
 * Prepares claim card rows for saving and passes submit, approve and reject requests to the claim
 * data provider. PreSave fills in missing dates, codes and ownership fields on the row at index
 * and loads the setting keys, which it also stores in the shared eClaimContext. It then runs the
 * hired-date, receipt, sub-code, formula, per-diem, template, entitlement and setting-key steps in
 * that order, and returns false with ErrorMessage set at the first check that fails. The
 * entitlement cap is applied row by row through ReProcessClaim, which reads the formula flag that
 * PreSave stores in a field, so PreSave must run first. Amount and currency columns are rounded as
 * the last step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Claim method and flow flags are kept in instance fields: PreSave sets them, and
    /// ReProcessClaim and the end of PreSave read them during the same save.
    /// </summary>
    [AttributeEx("default")]
    public class StandardClaimCardProcess : ClaimCardProcess
    {
        private String _claimMethod = "C";    // Claim or Provision
        /// <summary>
        /// Set by PreSave when an approver adds a new row to a multi-row claim. Read at the end of
        /// PreSave to decide whether the approval flow of the first row's record is copied to the
        /// new record.
        /// </summary>
        private Boolean _bAddFlow;
    /// <summary>
    /// Set when setting key "27" gives a formula type. ReProcessClaim then takes the amount from
    /// EMPLOYER_AMOUNT, the formula result, instead of CURRENCY1.
    /// </summary>
    private Boolean _bFormulaApplied;    
        
        public StandardClaimCardProcess()
        {
        }

        #region Overrides of ClaimCardProcess

        public override Boolean PreSave(ref DbConnect dbConn, DataView dv, Int32 index, ClaimCardItem claimCard)
        {
            // Cached here because the entitlement query and the sub-code validation below both
            // need the claim code's method.
            _claimMethod = claimCard.ClaimCodeInfo.Method;

            // Start: Validation "Apply Date" and "Medical Date"


            if (String.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToString()))
            {
// ReSharper disable SuggestUseVarKeywordEvident
                if (dv.Count > 1 && dv.Table.Select("APPLY_DATE is not null").Length > 0)
                    dv[index]["APPLY_DATE"] = dv.Table.Select("APPLY_DATE is not null")[0]["APPLY_DATE"].ToDateTime().ToString("dd/MM/yyyy");

                else
                    dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
// ReSharper restore SuggestUseVarKeywordEvident
            }
            // MEDICAL_DATE defaults to APPLY_DATE, which was just filled in if it was blank. The
            // rest of the method depends on it: setting keys, CYEAR, the per-diem range and the
            // entitlement query are all based on this date.
            if (String.IsNullOrEmpty(dv[index]["MEDICAL_DATE"].ToString()))
            {
                dv[index]["MEDICAL_DATE"] = dv[index]["APPLY_DATE"];
            }

            DataTable dtSettingKeys = null;
            // Loads the setting keys for this employee, claim code and medical date, and also
            // publishes them in eClaimContext under "VsClaimSettingKeysTable" so other code can
            // read the same table.
            StoreTableToContext(ref dbConn, ref dtSettingKeys, claimCard, dv[index]["MEDICAL_DATE"].ToDateTime(),
            "VsClaimSettingKeysTable", GetSettingKeysTable);

            if (!claimCard.ClaimCodeInfo.Is_Travel_Exp)
            {
                // ProcessDv deletes rows that have a blank medical date, which shifts positions in
                // the view. The current row is therefore found again by DataRow reference so that
                // index still points at it.
                DataRow drCurrent = dv[index].Row;
                ProcessDv(ref dv);
                for (int i = 0; i < dv.Count; i++)
                {
                    if (dv[i].Row == drCurrent)
                    {
                        index = i;
                    }
                }
            }

            var bSubCode = false;
            var validation = new Validation() { ClaimCardProcessor = this, DtSettingKey = dtSettingKeys};

            if (claimCard.ClaimCodeInfo.Is_Travel_Exp)
            {
                // For travel expense claims every row in the view, not only the current one, gets
                // the card's claim code and employee number.
                BindValue(ref dv, "MEDICAL_CODE", claimCard.Claim_Code);
                BindValue(ref dv, "EMPCODE", claimCard.Emp_No);
            }

            if (String.IsNullOrEmpty(claimCard.Trans_No))
            {
                ErrorMessage = "Trans No is blank. Please try to submit again.";
                return false;
            }
            
            dv[index]["TRANS_NO"] = claimCard.Trans_No;
            
            dv[index]["MEDICAL_CODE"] = claimCard.Claim_Code;
            dv[index]["AMENDED_BY"] = claimCard.Amended_By;

            // A non-blank EMPCODE on the row takes priority and overwrites the card's Emp_No,
            // trimmed. A blank one is filled from the card.
            if (string.IsNullOrEmpty(dv[index]["EMPCODE"].ToString()))
                dv[index]["EMPCODE"] = claimCard.Emp_No;
            else
                claimCard.Emp_No = dv[index]["EMPCODE"].ToString().Trim();

            if (string.IsNullOrEmpty(dv[index]["REC_ID"].ToString()))
                dv[index]["REC_ID"] = claimCard.Rec_ID;

            // This case is a new row with no status, added by an approver to a multi-row claim
            // outside a batch reprocess. The row inherits supervisor, status and any approval from
            // the first row, so it joins the claim at the same stage.
            if (String.IsNullOrEmpty(dv[index]["STATUS"].ToString()) && dv.Count > 1 && IsApproverEdit && eClaimContext.Current["VsSkipValidation"] == null)
            {
                _bAddFlow = true;
                dv[index]["CURR_SUPERVISOR_CODE"] = dv[0]["CURR_SUPERVISOR_CODE"].ToString();
                dv[index]["STATUS"] = dv[0]["STATUS"].ToString();

                if (!string.IsNullOrEmpty(dv[0]["CLAIM_APPROVED"].ToString()))
                {
                    dv[index]["CLAIM_APPROVED"] = dv[0]["CLAIM_APPROVED"];
                    dv[index]["APPROVED_DATE"] = dv[0]["APPROVED_DATE"];
                }
            }

            if (String.IsNullOrEmpty(dv[index]["ENTERED_BY"].ToString()))
            {
                dv[index]["ENTERED_BY"] = EmpNo;
            }
            // CYEAR comes from the medical date, not the apply date. For example, a medical date
            // of 30/12 with an apply date in January counts toward the earlier year.
            dv[index]["CYEAR"] = dv[index]["MEDICAL_DATE"].ToDateTime().Year;
            dv[index]["ALLW_DED_CODE"] = claimCard.ClaimCodeInfo.Allowance_Code;
            dv[index]["IS_ALLOWANCE"] = IsProcessPayroll(dtSettingKeys);

            // return true if reprocess entitlement with batch
            if (eClaimContext.Current["VsSkipValidation"] != null && ((List<String>)eClaimContext.Current["VsSkipValidation"]).Contains(dv[index]["REC_ID"].ToString().Trim()))
                return true;

            var basicValidation = new BasicValidation() { ClmCardProcessor = this };

            if (!basicValidation.ValidateEmpHiredDate(ref dbConn, dv))
            {
                return false;
            }

            // The receipt number check runs only when a repeat-year setting is configured in the
            // session.
            if (!String.IsNullOrEmpty(EClaimSession.ReceiptNoRepeatYear) &&
                !basicValidation.ValidateReceiptNo(ref dbConn, dv, index))
            {
                return false;
            }

            // With a SUBCODE column and a value in it, the sub-code path runs and also skips the
            // entitlement reprocessing further down through bSubCode. If the SUBCODE column exists
            // but is blank, neither branch sets the amounts.
            if (Lorrerex.eSolution.eClaim.Core.Helper.GetColumnNameExisted("SUBCODE", dv))
            {
                var sSubCode = dv[index]["SUBCODE"].ToString();
                if (!String.IsNullOrEmpty(sSubCode))
                {
                    DataTable dtSubClaim = null;
                    StoreTableToContext(ref dbConn, ref dtSubClaim, claimCard, dv[index]["MEDICAL_DATE"].ToDateTime(), "VsSubClaimTable", GetSubClaimTable);

                    var sSubClaimAllowanceCode = GetSubClaimAllowanceCode(dtSubClaim, claimCard.Claim_Code.Trim(), sSubCode.Trim());

                    // The sub-claim's own allowance code replaces the claim code's only when it is
                    // non-blank.
                    if (!String.IsNullOrEmpty(sSubClaimAllowanceCode.Trim()))
                        dv[index]["ALLW_DED_CODE"] = sSubClaimAllowanceCode;

                    /* this is to clean up empty value (NA) */

                    CleanSubCodeNotRelatedAmt(ref dbConn, dv[index].Row);

                    // CleanSubCodeNotRelatedAmt runs before validation so that values left in
                    // fields of other sub-codes do not take part in the check.
                    if (!validation.ValidateSubCode(ref dbConn, claimCard, _claimMethod, dv[index].Row, dv)) return false;

                    bSubCode = true;
                }
            }
            else
            {
                // Without sub-codes, the entered CURRENCY1 becomes both the claim and employer
                // amount, but only on first entry. Approving or editing keeps the stored amounts.
                if (!IsApprovingClaim && !IsEditRecordEvent)
                {
                    dv[index]["CLAIM_AMOUNT"] = dv[index]["CURRENCY1"];
                    dv[index]["EMPLOYER_AMOUNT"] = dv[index]["CURRENCY1"];
                }
            }

            if(!claimCard.ClaimCodeInfo.Is_Transport_Claim)
            {
                // The value of setting key "27" names the formula type. Transport claims never
                // evaluate it.
                var sFormulaType = dtSettingKeys.ToCollection<AddSettingItem>().ToArray().Where(itmSelect => itmSelect.sSettingKey == "27").Select(itmSelect => itmSelect.sSettingValue).FirstOrDefault();
                if (!string.IsNullOrEmpty(sFormulaType))
                {
                    _bFormulaApplied = (!String.IsNullOrEmpty(sFormulaType));
                    validation.EvalFormula(ref dbConn, dv[index].Row, sFormulaType, true);
                    if (!_bFormulaApplied)
                    {
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                    }
                    else
                    {
                        // After the formula, CLAIM_AMOUNT takes the larger of the formula result
                        // and the entered amount. For example, EMPLOYER_AMOUNT 80 and CURRENCY1
                        // 100 give CLAIM_AMOUNT 100, while 120 and 100 give 120.
                        if (dv[index].Row["EMPLOYER_AMOUNT"].ToDouble() > dv[index].Row["CURRENCY1"].ToDouble())
                        {
                            dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["EMPLOYER_AMOUNT"];
                        }
                        else
                        {
                            dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                        }
                    }
                }
            }

            if (EClaimSession.EnablePerDiem)
            {
                // PerDiemCode is expected to hold three comma-separated parts. The first is the
                // claim or sub code to match, and the second and third are the column names
                // holding departure and return times. Any other count skips the per-diem step.
                String[] arrPerDiemCode = EClaimSession.PerDiemCode.Split(',');
                int iCodeCount = arrPerDiemCode.Length;
                if (iCodeCount.Equals(3) && dv.Count > 0)
                {
                    // Every matching row in the view is recalculated, not only the row being
                    // saved.
                    for (int i = 0; i < dv.Count; i++)
                    {
                        if (arrPerDiemCode[0].Equals(dv[i].Row["MEDICAL_CODE"].ToString().Trim()) ||
                        (dv.Table.Columns.Contains("SUBCODE") && arrPerDiemCode[0].Equals(dv[i].Row["SUBCODE"].ToString().Trim())))
                        {
                            var dtDepartDate = dv[i].Row["MEDICAL_DATE"].ToDateTime();
                            var dtReturnDate = dv[i].Row["TO_DATE"].ToDateTime();
                            var dtDepartTime = dv[i].Row[arrPerDiemCode[1]].ToDateTime();
                            var dtReturnTime = dv[i].Row[arrPerDiemCode[2]].ToDateTime();

                            if (dtDepartDate > dtReturnDate)
                            {
                                ErrorMessage = "Return Date MUST greater than Departure Date.";
                                return false;
                            }
                            else
                            {
                                // Times are compared only when departure and return fall on the
                                // same date. A later return date with an earlier clock time is
                                // accepted.
                                if (dtDepartDate.Date.Equals(dtReturnDate.Date) && (dtDepartTime > dtReturnTime))
                                {
                                    ErrorMessage = "Return Time MUST greater than Departure Time.";
                                    return false;
                                }
                            }
                            String sCountryCode = dv[i]["COUNTRY_CODE"].ToString();
                            if (!string.IsNullOrEmpty(sCountryCode))
                            {
                                var objClmPerDiemAdapter = new ClmPerDiemAdapter();
                                var objClmPerDiemAdapterParameter = new ClmPerDiemAdapter.Parameter
                                {
                                    Query =
                                    {
                                        CountryCode = sCountryCode
                                    }
                                };
                                var iClmPerDiemItems = objClmPerDiemAdapter.GetPerDiem(ref dbConn, objClmPerDiemAdapterParameter).ToList();
                                double dNewAmount = 0;
                                // Each date from departure to return, inclusive, adds one rate. A
                                // public holiday takes precedence over a weekend, and Friday
                                // counts as a weekend day only when EnableWeekendFriday is set.
                                for (DateTime dt = dtDepartDate.Date; dt <= dtReturnDate.Date; dt = dt.AddDays(1))
                                {
                                    string sDay;
                                    var objPublicHolidayAdapter = new PublicAdapter();
                                    var objPublicHolidayAdapterParameter = new PublicAdapter.Parameter { Query = { Date = dt } };
                                    var iPublicHoliday = objPublicHolidayAdapter.GetPublicHoliday(ref dbConn, objPublicHolidayAdapterParameter);
                                    if (iPublicHoliday != null)
                                    {
                                        sDay = "PUBLICHOLIDAY";
                                    }
                                    else if (dt.DayOfWeek.Equals(DayOfWeek.Saturday) || dt.DayOfWeek.Equals(DayOfWeek.Sunday) || (EClaimSession.EnableWeekendFriday && dt.DayOfWeek.Equals(DayOfWeek.Friday)))
                                    {
                                        sDay = "WEEKEND";
                                    }
                                    else
                                    {
                                        sDay = "WEEKDAY";
                                    }

                                    // The first day uses rates whose departure-time window
                                    // contains the departure time, and the last day uses the
                                    // return-time window. Days in between use only rates with no
                                    // time windows. A same-day trip matches this first branch
                                    // only. For example, Monday 08:00 to Wednesday 18:00 adds
                                    // three rates: Monday's departure rate, Tuesday's plain rate
                                    // and Wednesday's return rate.
                                    if (dt.Equals(dtDepartDate.Date))
                                    {
                                        // When no rate matches, FirstOrDefault yields 0, so that
                                        // day adds nothing instead of failing.
                                        dNewAmount += iClmPerDiemItems.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x=>x.Value==sDay).Value)
                                            && dtDepartTime >= item.dtDepartTimeFrom
                                            && dtDepartTime <= item.dtDepartTimeTo
                                            && dt >= item.dtStartDate
                                            && dt <= item.dtEndDate).Select(item => item.dAmount).FirstOrDefault();

                                    }
                                        
                                    else if (dt.Equals(dtReturnDate.Date))
                                    {
                                        dNewAmount += iClmPerDiemItems.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == sDay).Value)
                                            && dtReturnTime >= item.dtReturnTimeFrom
                                            && dtReturnTime <= item.dtReturnTimeTo
                                            && dt >= item.dtStartDate
                                            && dt <= item.dtEndDate).Select(item => item.dAmount).FirstOrDefault();
                                    }
                                    else
                                    {
                                        dNewAmount += iClmPerDiemItems.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == sDay).Value)
                                            && item.dtDepartTimeFrom == null
                                            && item.dtDepartTimeTo == null
                                            && item.dtReturnTimeFrom == null
                                            && item.dtReturnTimeTo == null
                                            && dt >= item.dtStartDate
                                            && dt <= item.dtEndDate).Select(item => item.dAmount).FirstOrDefault();
                                    }
                                }
                                // The computed total replaces whatever was entered in all three
                                // amount fields.
                                dv[i].Row["CURRENCY1"] = dNewAmount;
                                dv[i].Row["CLAIM_AMOUNT"] = dNewAmount;
                                dv[i].Row["EMPLOYER_AMOUNT"] = dNewAmount;
                            }
                        }
                    }
                }
            }            

            //Execute user defined formula if exists
            if (new FileInfo(claimCard.ClaimCodeInfo.Template_FilePath).Exists)
            {
                var matchedMethodInfo = typeof(CheckingData)
                .GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(method =>
                {
                    // Check each method if it has CheckingKeys attribute. If yes, check whether name value in attribute same as template name.
                    return method.GetCustomAttributes(typeof(CheckingKeys), false).Length > 0 &&
                           ((CheckingKeys)method.GetCustomAttributes(typeof(CheckingKeys), true)[0]).name == claimCard.ClaimCodeInfo.Template_UniqueKey;
                });

                // Every matching method receives the same argument array of connection, view and
                // current index.
                var methodParams = new object[] { dbConn, dv, index };
                // Invoke the method found
                foreach (var methodInfo in matchedMethodInfo)
                {

// ReSharper disable PossibleNullReferenceException
// ReSharper disable EmptyGeneralCatchClause
                    try
                    {
                        var checkingData = new CheckingData {ClmCardProcessor = this};
                        // A method returning false stops the save. If it throws, ErrorMessage
                        // takes the inner exception's message and the loop goes on to the next
                        // method.
                        if (!(Boolean) methodInfo.Invoke(checkingData, methodParams))
                        {
                                return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.InnerException.Message;
                    }
// ReSharper restore EmptyGeneralCatchClause
// ReSharper restore PossibleNullReferenceException

                }
            }
            // Entitlement is reprocessed only for claims without a sub-code. The employee, claim
            // code and medical date are taken from the first row in the view and apply to all
            // rows.
            if (!bSubCode)
            {
                double dAccumPrev = 0;
                var sEmpCode = dv[0].Row["EMPCODE"].ToString().Trim();
                var sClaimCode = dv[0].Row["MEDICAL_CODE"].ToString().Trim();
                var dtMedicalDate = dv[0].Row["MEDICAL_DATE"].ToDateTime();

                var ytdAdapter = new YtdEntitlementAdapter();
                var parameter = new YtdEntitlementAdapter.Parameter
                {
                    Query =
                    {
                        IsEnableEntitlementAdjustment = EnableEntitlementAdjustment,
                        IsEnabledEmpYearlyEntitlement = EmpYearlyEntitlement,
                        EmpNo = sEmpCode,
                        ClaimCode = sClaimCode,
                        ClaimMethod = _claimMethod,
                        CompanyName = LoginCompany,
                        MedicalDate = dtMedicalDate,
                        EnableProrateYearlyEnt = ProratedYearlyEnt,
                        LoginDate = LoginDate,
                        FinancialYearStartMonth = FinancialYearStartMonth
                    }
                };

                double dMaxClaimLimit = 0;

                // ManipulateEntitlement returns the maximum claimable amount through
                // dMaxClaimLimit, which starts at 0.
                ytdAdapter.ManipulateEntitlement(ref dbConn, ref dMaxClaimLimit, parameter);

                // dAccumPrev carries the employer amounts of the rows already processed, so each
                // row is capped against what the rows before it took. For example, with a limit of
                // 300 and rows of 200 and 150, the second row sees 200 already used.
                for (int i = 0; i < dv.Count; i++)
                {
                    if (!ReProcessClaim(ref dbConn, claimCard.ClaimCodeInfo, dv[i].Row, dAccumPrev, index, i, dMaxClaimLimit))
                        return false;
                    dAccumPrev += dv[i].Row["EMPLOYER_AMOUNT"].ToDouble();
                }

                // Only the current row is checked here. A zero employer share after capping means
                // nothing is left to claim.
                if (dv[index]["EMPLOYER_AMOUNT"].ToDouble() == 0)
                {
                    ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                    return false;
                }
            }

            var dClaimAmt = dv[index]["CLAIM_AMOUNT"].ToDouble();
            var dEmpAmt = dv[index]["EMPLOYER_AMOUNT"].ToDouble();

            // The employee pays the difference. For example, a claim of 120 against an employer
            // amount of 100 gives EMPLOYEE_AMOUNT 20, if that column exists.
            if (dClaimAmt > dEmpAmt)
            {
                if (dv.Table.Columns.Contains("EMPLOYEE_AMOUNT"))
                    dv[index]["EMPLOYEE_AMOUNT"] = dClaimAmt - dEmpAmt;

                // For this template key the overage produces an informational ReturnInfo, and the
                // save still succeeds.
                if (claimCard.ClaimCodeInfo.Template_UniqueKey.Equals("GARVOVAN_MILEAGE"))
                {
                    ReturnInfo = "Claim amount exceeded.";
                }
            }

            //Query setting keys and do something.
            if (dtSettingKeys.Rows.Count > 0)
            {
                // Each setting row is matched against BusinessLogics public instance methods whose
                // SettingKeys attribute name equals the key, ignoring case. Each match is invoked
                // on a fresh instance, and the first false return stops the save with that
                // instance's ErrorMessage.
                var arrMethodInfo = typeof(BusinessLogics).GetMethods(BindingFlags.Instance | BindingFlags.Public);                

                Object[] arrParameter = new Object[] { dbConn, claimCard.ClaimCodeInfo, dv, dtSettingKeys, dv[index].Row };

                var itmSettingInfo = dtSettingKeys.ToCollection<AddSettingItem>().ToArray();

                //add process to call method when amend approved claim
                foreach (AddSettingItem c in itmSettingInfo)
                {
                    foreach (MethodInfo methodInfo in arrMethodInfo)
                    {
                        var settingKeys =
                        Attribute.GetCustomAttribute(methodInfo, typeof(SettingKeys), false) as SettingKeys;

                        var bllInstance = new BusinessLogics { BllIsSubmitDraftRecord = IsSubmitDraftRecord, BllIsApprovingClaim = IsApprovingClaim };

                        if (settingKeys != null && settingKeys.name.EqualsIgnoreCase(c.sSettingKey))
                        {
// ReSharper disable PossibleNullReferenceException
                            if (!(Boolean)methodInfo.Invoke(bllInstance, arrParameter))
                            {
                                ErrorMessage = bllInstance.ErrorMessage;
                                return false;
                            }
// ReSharper restore PossibleNullReferenceException
                        }
                    }
                }
            }

            // A copied approval flow is added only for a row created in the add flow above that
            // also has an amendment reason.
            bool bIsReasonUpdated = !string.IsNullOrEmpty(dv[index]["REASON_AMENDMENT"].ToString());

            //copy level  : AddFlow = True
            if (_bAddFlow & bIsReasonUpdated)
            {
                var ds = new ClaimDataProvider();
                // The approval flow and claim card are read from the first row's record. Each flow
                // entry is then re-pointed to the new record and the card's flow group before it
                // is inserted.
                var itmClaimFlow = ds.GetClaimFlowInfo(ref dbConn, dv[0]["REC_ID"].ToString());
                var itmClaimCard = ds.GetClaimCard(ref dbConn, dv[0]["REC_ID"].ToString(), IsTravelRequest);
                var itmClaimFlows = itmClaimFlow as ClaimFlowItem[] ?? itmClaimFlow.ToArray();
                if (itmClaimFlows.Any())
                foreach (var x in itmClaimFlows)
                {
                    x.Rec_ID = dv[index]["REC_ID"].ToString();
                    x.Flow_Group = itmClaimCard.ClaimCodeInfo.Flow_Group;
                    ds.InsertExistingApprovalFlow(ref dbConn, x);
                }
            }
            // Rounding comes after every calculation so that checks and caps use the unrounded
            // values.
            RoundValue(ref dv);
            return true;
        }

        /// <summary>
        /// Resets the fields that belong to other sub-codes of the same claim code, so only the
        /// selected sub-code's fields keep values. A field shared with the selected sub-code is
        /// kept.
        /// </summary>
        private void CleanSubCodeNotRelatedAmt(ref  DbConnect dbConn, DataRow dr)
        {
            var lstIgnoreResetField = new List<string>();
            // The group-field table lists, for each sub-code, the row columns that belong to it.
            var dtGroupField = new GroupFieldAdapter().GetGroupField(ref dbConn, dr["MEDICAL_CODE"].ToString().Trim());
            var dataView = dtGroupField.DefaultView;
            // Quotes are doubled so that a sub-code containing an apostrophe still forms a valid
            // RowFilter.
            dataView.RowFilter = "SUBCODE = '" + dr["SUBCODE"].ToString().Trim().Replace("'", "''") + "'";
            if (dataView.Count > 0)
            {
                for (int j = 0; j < dataView.Count; j++)
                {
                    lstIgnoreResetField.Add(dataView[j].Row["COLUMN_NAME"].ToString().Trim());
                }
            }

            // This is the same DefaultView object as dataView, so the new filter replaces the
            // previous one. That is why the kept columns were collected into the list first.
            var dataView2 = dtGroupField.DefaultView;
            dataView2.RowFilter = "SUBCODE <> '" + dr["SUBCODE"].ToString().Trim().Replace("'", "''") + "'";
            if (dataView2.Count > 0)
            {
                for (int j = 0; j < dataView2.Count; j++)
                {
                    string sColumnName = dtGroupField.DefaultView[j].Row["COLUMN_NAME"].ToString().Trim();
                    if (!lstIgnoreResetField.Contains(sColumnName))
                    {
                        // Numeric columns become "0.00", columns whose name contains DATE become
                        // DBNull, and anything else becomes an empty string.
                        if (dr.Table.Columns[sColumnName].DataType == typeof(double) ||
                            dr.Table.Columns[sColumnName].DataType == typeof(decimal))
                        {
                            dr[sColumnName] = "0.00";
                        }
                        else if (sColumnName.Contains("DATE"))
                        {
                            dr[sColumnName] = DBNull.Value;
                        }
                        else
                        {
                            dr[sColumnName] = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caps one row's employer amount against dMaxClaimLimit. It counts what has already been
        /// claimed plus dAccumPrev from earlier rows, and either trims the amount or records the
        /// excess in EXCEEDED_AMOUNT, depending on Proceed_Exceeded.
        /// </summary>
        private Boolean ReProcessClaim(ref DbConnect dbConn, ClaimCodeItem itemClaimCode,
        DataRow dr, double dAccumPrev, Int32 iIndex, Int32 iLoopIndex, double dMaxClaimLimit)
        {
            var claimCalculation = new ClaimCalculation { ClmCardProcessor = this };
            var sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            var sEmpCode = dr["EMPCODE"].ToString().Trim();
            var sTransNo = dr["TRANS_NO"].ToString().Trim();
            var dtMedicalDate = dr["MEDICAL_DATE"].ToDateTime();
            // The starting figure is the amount already claimed that the calculation service
            // reports for this employee, claim code, method, date and transaction.
            var dAmountClaimReprocess = claimCalculation.GetAmountClaimForReprocess(ref dbConn, dtMedicalDate, itemClaimCode.Method, sEmpCode, sClaimCode, sTransNo);

            // When approving or editing, other records of the same transaction are added in. On
            // first entry or resubmission only the earlier rows in the view (dAccumPrev) are
            // added.
            if (IsApprovingClaim || IsEditRecordEvent)
            {
                if (!IsReSubmitEvent)
                {
                    var dOtherAmount = 0.0;
                    var dTransStatus = dr["STATUS"].ToString().Trim();
                    var sRecID = dr["REC_ID"].ToString().Trim();

                    // A blank status is looked up as "0".
                    if (String.IsNullOrEmpty(dTransStatus)) dTransStatus = "0";
// ReSharper disable ConvertIfStatementToConditionalTernaryExpression
                    if (!String.IsNullOrEmpty(dTransStatus))
// ReSharper restore ConvertIfStatementToConditionalTernaryExpression
                    {
                        var dtTrans = claimCalculation.GetClaimAmountSameTrans(ref dbConn, sTransNo, dTransStatus);
                        if (dtTrans != null && dtTrans.Rows.Count > 0)
                        {
                            // Other records of the transaction are those whose REC_ID differs from
                            // this one. Draft records count only when their REC_ID is lower.
                            // REC_ID is put into the filter unquoted, so it is compared as a
                            // number.
                            var drCurrTrans = dtTrans.Select("REC_ID <> " + sRecID + " ");
                            if ((drCurrTrans).Length > 0)
                                dOtherAmount += drCurrTrans.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());

                            var dtDraftTrans = claimCalculation.GetDraftAmountSameTrans(ref dbConn, sTransNo, dTransStatus);
                            var drOldTrans = dtDraftTrans.Select("REC_ID < " + sRecID + " ");
                            if ((drOldTrans).Length > 0)
                                dOtherAmount += drOldTrans.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());

                        }
                        else
                        {
                            // When the transaction has no rows at that status, the approved amount
                            // plus dAccumPrev is used instead.
                            dOtherAmount += claimCalculation.GetClaimApprovedAmount(ref dbConn, sTransNo) + dAccumPrev;
                        }
                    }

                    // dAccumPrev is added on top of the other records only when the transaction's
                    // statuses differ and the claim is a rejected one.
                    if (!claimCalculation.IsSameStatus(ref dbConn, sTransNo) && IsRejectedClaim)
                    {
                        dAmountClaimReprocess += dOtherAmount + dAccumPrev;
                    }
                    else
                    {
                        dAmountClaimReprocess += dOtherAmount;
                    }
                }
                else
                {
                    dAmountClaimReprocess += dAccumPrev;
                }
            }
            else
            {
                dAmountClaimReprocess += dAccumPrev;
            }

            // The limit is already used up before this row. For example, with 520 used, a limit of
            // 500 and CURRENCY1 of 30, the employer share drops to 0, or with Proceed_Exceeded
            // EXCEEDED_AMOUNT becomes 50.
            if (dAmountClaimReprocess >= dMaxClaimLimit)
            {
                if (!itemClaimCode.Proceed_Exceeded)
                    dr["EMPLOYER_AMOUNT"] = 0;
                else
                    dr["EXCEEDED_AMOUNT"] = Math.Abs(dAmountClaimReprocess + dr["CURRENCY1"].ToDouble()) - dMaxClaimLimit;
            }
            else
            {                
                // With a formula the formula result is capped, otherwise the entered amount is.
                var dAmount = _bFormulaApplied ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["CURRENCY1"].ToDouble();                
                // This row crosses the limit. For example, with 400 used, a limit of 500 and an
                // amount of 150, the employer and claim amounts become 100, or with
                // Proceed_Exceeded EXCEEDED_AMOUNT becomes 50.
                if ((dAmount + dAmountClaimReprocess) >= dMaxClaimLimit)
                {
                    if (!itemClaimCode.Proceed_Exceeded)
                    {
                        dr["EMPLOYER_AMOUNT"] = (dMaxClaimLimit - dAmountClaimReprocess);
                        dr["CLAIM_AMOUNT"] = (dMaxClaimLimit - dAmountClaimReprocess);
                    }
                    else
                    {
                        dr["EXCEEDED_AMOUNT"] = Math.Abs((dAmount + dAmountClaimReprocess) - dMaxClaimLimit);
                    }
                }
                else
                {
                    // Under the limit and without a formula, the entered amount passes through
                    // unchanged.
                    if (!_bFormulaApplied)
                    {
                        dr["EMPLOYER_AMOUNT"] = dr["CURRENCY1"];
                        dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                    }
                    else
                    {
                        if (dr["CURRENCY1"].ToDouble() > dr["EMPLOYER_AMOUNT"].ToDouble())
                        {                            
                            // With a formula, the formula result is compared with the limit again
                            // only when the limit lies strictly between 0 and 999999. Otherwise
                            // the result is kept as is.
                            if ((dMaxClaimLimit > 0) && (dMaxClaimLimit < 999999))
                            {
                                if ((dAmount + dAmountClaimReprocess) <= dMaxClaimLimit)
                                {
                                    dr["EMPLOYER_AMOUNT"] = dAmount;
                                }
                                else
                                {
                                    if (!itemClaimCode.Proceed_Exceeded)
                                    {
                                        dr["EMPLOYER_AMOUNT"] = "0";
                                    }
                                    else
                                    {
                                        dr["EXCEEDED_AMOUNT"] =
                                        Math.Abs(dAmountClaimReprocess -
                                        dMaxClaimLimit);
                                    }

                                }
                            }
                            else
                            {
                                dr["EMPLOYER_AMOUNT"] = dAmount;
                            }
                        }
                    }
                }
            }

            // This adjustment applies only to the row being saved, and not on resubmission.
            if ((dr["EMPLOYER_AMOUNT"]).ToDouble() <= 0 && iIndex == iLoopIndex && !IsReSubmitEvent)
            {
                if (IsApprovingClaim || IsEditRecordEvent || IsSubmitDraftRecord)
                {
                    if (Convert.ToDouble(dr["EMPLOYER_AMOUNT"]) < 0)
                    {
                        dr["EMPLOYER_AMOUNT"] = Convert.ToDouble(dr["EMPLOYER_AMOUNT"]);
                    }
                    else
                    {
                        dr["EMPLOYER_AMOUNT"] = "0";
                    }
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// This method and the ones below each set ClmCardProcessor to this instance before
        /// delegating, so the data provider works with this processor's state.
        /// </summary>
        public override Boolean Reject(ref DbConnect dbConn, String sTransNo, String sSupCode, String sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCardBatch(ref dbConn, sTransNo, sSupCode, sReason, false);
        }

        public override Boolean Submit(ref DbConnect dbConn, String sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCardBatch(ref dbConn, sTransNo);
        }

        public override Boolean Submit(ref DbConnect dbConn, String[] sRecId, ref String sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCard(ref dbConn, sRecId, ref sTransNo); 
        }

        public override Boolean ProcessAndApprove(ref DbConnect dbConn, String sTransNo, String[] sRecId,
            String sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        public override Boolean ProcessAndApproveClaimCard(ref DbConnect dbConn, String sTransNo, String[] sRecId,
            String sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        public override Boolean RejectClaimCard(ref DbConnect dbConn, String sTransNo, String[] sRecId, String sSupCode,
            String sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCard(ref dbConn, sTransNo, sRecId, sSupCode, sReason);
        }

        #endregion

        /// <summary>
        /// Rounds each CURRENCY or AMOUNT column, except CURRENCY_CODE, to three places and then
        /// formats it with two. For example, 12.3456 becomes 12.346 and is then written as "12.35".
        /// </summary>
        public void RoundValue(ref DataView dv)
        {
            if (dv != null)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    foreach (DataColumn dc in dv.Table.Columns)
                    {
                        var sColumn = dc.ColumnName.Trim().ToUpper();
                        if (((sColumn.Contains("CURRENCY") && sColumn != "CURRENCY_CODE") || sColumn.Contains("AMOUNT")))
                        {
                            dv[i][sColumn] = Math.Round(dv[i][sColumn].ToDouble(), 3).ToString("#0.00");
                        }
                    }
                }
            }
        }

        public void ProcessDv(ref DataView dv)
        {
            if (dv != null)
            {
                // The break after a delete keeps a row from being deleted twice when several
                // column names contain MEDICAL_DATE.
                for (int i = dv.Count - 1; i >= 0; i--)
                {
                    foreach (DataColumn dc in dv.Table.Columns)
                    {
                        string sColumn = dc.ColumnName.Trim().ToUpper();
                        if (sColumn.Contains("MEDICAL_DATE") && string.IsNullOrEmpty(dv[i][sColumn].ToString().Trim()))
                        {
                            // Deleting a row removes it from the view at once, so the rows are
                            // walked from the end.
                            dv[i].Delete();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same value into the named field of every row in the view.
        /// </summary>
        public void BindValue(ref DataView dv, string sFieldName, string sClaimCode)
        {
            if (dv != null)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    dv[i][sFieldName] = sClaimCode;
                }
            }
        }

        public void StoreTableToContext(ref DbConnect dbConn, ref DataTable dtData, ClaimCardItem itmClaimCard,
        DateTime dtMedicalDate, string sResourceName, Func<DbConnect, ClaimCardItem, DateTime, DataTable> myMethodName)
        {
            // The supplied loader produces the table, which is returned through dtData and also
            // stored in eClaimContext under sResourceName, replacing any earlier value.
            dtData = myMethodName(dbConn, itmClaimCard, dtMedicalDate);
            eClaimContext.Current[sResourceName] = dtData;
        }

        public DataTable GetSubClaimTable(DbConnect dbConn, ClaimCardItem itmClaimCard, DateTime dtMedicalDate)
        {
            var subClaimAdapter = new SubClaimAdapter();
            // Loads the sub-claim table with both filter arguments null. Matching by claim and sub
            // code happens in GetSubClaimAllowanceCode.
            return subClaimAdapter.GetSubClaim(ref dbConn, null, null);
        }

        public DataTable GetSettingKeysTable(DbConnect dbConn, ClaimCardItem itmClaimCard, DateTime dtMedicalDate)
        {
            var adapter = new BusinessLogicsAdapter();
            return adapter.GetAllAddSetting(ref dbConn, itmClaimCard.Emp_No, itmClaimCard.Claim_Code, dtMedicalDate);
        }

        public string GetSubClaimAllowanceCode(DataTable dtSubClaim, string sClaimCode, string sSubCode)
        {
            if (dtSubClaim != null && dtSubClaim.Rows.Count > 0)
            {
                // Matches on the mapped claim code and sub code, then takes the first match's
                // allowance code, trimmed. The result is an empty string when the table is null or
                // empty or nothing matches.
                var itmSubClaim = dtSubClaim.ToCollection<SubClaimItem>().ToArray()
                    .Where(itm => itm.sMapClaim == sClaimCode && itm.sCode == sSubCode)
                    .Select(itm => itm.sAllowanceCode);

                if (itmSubClaim.Any())

                    return itmSubClaim.First().Trim();
            }
            return String.Empty;
        }

        #region Settings

        /// <summary>
        /// Determines whether the specified dt setting keys is process payroll.
        /// </summary>
        /// <param name="dtSettingKeys">The dt setting keys.</param>
        /// <returns>
        ///   <c>true</c> if the specified dt setting keys is process payroll; otherwise, <c>false</c>.
        /// </returns>
        public Boolean IsProcessPayroll(DataTable dtSettingKeys)
        {            
            var itmAddSetting = dtSettingKeys.ToCollection<AddSettingItem>().ToArray();
            if (itmAddSetting.Any())
            {
                // Reads setting key "1" and converts its value with ToDbBoolean. It returns false
                // when the table has no rows or the key is not present.
                var iItm = itmAddSetting.Where(itmAddSet => itmAddSet.sSettingKey == "1").FirstOrDefault();
                if (iItm != null)
                {
                    return iItm.sSettingValue.ToDbBoolean().Value;
                }
            }
            return false;
        }

        #endregion
    }

}
