/*
 * Prepares and checks one row of a claim card's data view before it is saved, and passes submit,
 * approve and reject requests on to ClmDataProvider. PreSave fills defaults and copies values from
 * the first row, then runs sub-code cleaning and validation, an optional formula, a per-diem sum
 * over the trip days, template checks and setting-key rules found by reflection. It caps amounts
 * against the yearly entitlement through ReProcessClaim and asks SapBapiProvider to accept the
 * converted employer amount against the budget. The setting-key and sub-claim tables are put in
 * eClaimContext so later steps can read them, and the setting-key table must be loaded before
 * anything reads it. The fields _claimMethod, _bAddFlow and _bFormulaApplied carry state from
 * PreSave into ReProcessClaim and into later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim.Business
{
    [AttributeEx("sap_bapi")]
    public class SapBapiClaimCardProcess : ClaimCardProcess
    {
        /// <summary>
        /// Claim method taken from the claim code on each PreSave call, then passed to sub-code
        /// validation, the entitlement query and ReProcessClaim; "C" holds only until the first
        /// call.
        /// </summary>
        private string _claimMethod = "C";
        /// <summary>
        /// Set when an approver adds a row to a card that already has rows. Later in PreSave it
        /// decides whether the first row's approval flow is copied to the new row. Nothing shown
        /// resets it, so once true it stays true on this instance.
        /// </summary>
        private bool _bAddFlow = false;
        /// <summary>
        /// Set when a formula setting exists. ReProcessClaim reads it to choose EMPLOYER_AMOUNT
        /// (formula result) or CURRENCY1 (keyed-in amount) as the row's own amount. Nothing shown
        /// resets it to false.
        /// </summary>
        private bool _bFormulaApplied = false;

        /// <summary>
        /// Returns true when the row at index may be saved and false when a step rejects it, often
        /// with ErrorMessage set. It writes into several rows of dv, not only the current one, and
        /// may delete rows that have no medical date.
        /// </summary>
        public override bool PreSave(ref DbConnect dbConn, DataView dv, int index, ClaimCardItem claimCard)
        {
            _claimMethod = claimCard.ClaimCodeInfo.Method;

            #region Store claim settings keys table to Session

            DataTable dtSettingKey = null;

            // The table is also returned through the ref argument, so dtSettingKey is filled here
            // for the Validation object, the formula lookup, IS_ALLOWANCE and the setting-key
            // rules further down. It is loaded with claimCard.Emp_No as it stands now, before the
            // row's EMPCODE can replace it.
            this.StoreTableToContext(          // NOTE! : Retrieving Setting Keys table first, because the subsequence process need to use it
                ref dbConn, ref dtSettingKey, claimCard, dv[index]["MEDICAL_DATE"].ToDateTime(),
                "VsClaimSettingKeysTable", this.GetSettingKeysTable);

            if (!claimCard.ClaimCodeInfo.Is_Travel_Exp)
            {
                // ProcessDv deletes rows with an empty MEDICAL_DATE, so the positions in the view
                // shift. The current row is kept by reference and found again. Example: with rows
                // A, B(empty date), C and index 2 pointing at C, B is removed and index becomes 1.
                DataRow drCurrent = dv[index].Row;
                this.ProcessDv(ref dv);
                for (int iRow = 0; iRow < dv.Count; iRow++)
                {
                    if (dv[iRow].Row == drCurrent)
                    {
                        index = iRow;
                    }
                }
            }

            #endregion

            Boolean bIsSubCode = false;

            Validation val = new Validation { ClaimCardProcessor = this, DtSettingKey = dtSettingKey };

            #region Bind necessary required values

            // Travel-expense cards get the claim code and employee number written into every row,
            // not only the current one.
            if (claimCard.ClaimCodeInfo.Is_Travel_Exp)
            {
                BindValue(ref dv, "MEDICAL_CODE", claimCard.Claim_Code);
                BindValue(ref dv, "EMPCODE", claimCard.Emp_No);
            }

            dv[index]["TRANS_NO"] = claimCard.Trans_No;
            dv[index]["MEDICAL_CODE"] = claimCard.Claim_Code;
            dv[index]["AMENDED_BY"] = claimCard.Amended_By;

            // An EMPCODE already on the row wins and replaces the card's Emp_No (trimmed). From
            // here on claimCard.Emp_No follows the row, for example in the company lookup before
            // the budget check.
            if (string.IsNullOrEmpty(dv[index]["EMPCODE"].ToString()))
            {
                dv[index]["EMPCODE"] = claimCard.Emp_No;
            }
            else
            {
                claimCard.Emp_No = dv[index]["EMPCODE"].ToString().Trim();
            }

            if (string.IsNullOrEmpty(dv[index]["REC_ID"].ToString()))
            {
                dv[index]["REC_ID"] = claimCard.Rec_ID;
            }

            // A new row on a card with several rows takes the first row's apply date. A lone row
            // takes today. Both use dd/MM/yyyy, for example 5 March 2024 becomes "05/03/2024".
            if (string.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToString()) && dv.Count > 1)
            {
                dv[index]["APPLY_DATE"] = dv[0]["APPLY_DATE"].ToDateTime().ToString("dd/MM/yyyy");
            }
            else if (string.IsNullOrEmpty(dv[index]["APPLY_DATE"].ToString()))
            {
                dv[index]["APPLY_DATE"] = DateTime.Now.ToString("dd/MM/yyyy");
            }

            // An approver adding a row to an existing card, outside a system insertion, gives the
            // new row the first row's supervisor and status. It also gets the approval mark and
            // date when the first row has been approved.
            if (string.IsNullOrEmpty(dv[index]["STATUS"].ToString()) && dv.Count > 1 && IsApproverEdit && eClaimContext.Current["VsSkipValidation"] == null)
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

            if (string.IsNullOrEmpty(dv[index]["ENTERED_BY"].ToString()))
            {
                dv[index]["ENTERED_BY"] = EmpNo;
            }

            // MEDICAL_DATE falls back to APPLY_DATE, so CYEAR below always comes from one of the
            // two. Example: apply date "05/03/2024" with no medical date gives CYEAR 2024.
            if (string.IsNullOrEmpty(dv[index]["MEDICAL_DATE"].ToString()))
            {
                dv[index]["MEDICAL_DATE"] = dv[index]["APPLY_DATE"];
            }

            dv[index]["CYEAR"] = dv[index]["MEDICAL_DATE"].ToDateTime().Year;

            dv[index]["ALLW_DED_CODE"] = claimCard.ClaimCodeInfo.Allowance_Code;

            #endregion

            // Check if the data in the row is inserted by the system. Therefore to skip all the validation and leave it as it is.
            if ((eClaimContext.Current["VsSkipValidation"] != null)
                && ((List<String>)eClaimContext.Current["VsSkipValidation"]).Contains(dv[index].Row["REC_ID"].ToString().Trim()))
            {
                // Rows the system inserted return here after the bindings above but before
                // validation, entitlement, budget check and rounding.
                return true;
            }

            #region Validation

            // The hire-date check gets the whole view, not only the current row.
            if (!new BasicValidation { ClmCardProcessor = this }.ValidateEmpHiredDate(ref dbConn, dv))
            {
                return false;
            }

            // The sub-code path runs only when the SUBCODE column exists and the row has a value.
            // If the column exists but is empty, neither this branch nor the else below copies
            // CURRENCY1 into the amounts.
            if (Helper.GetColumnNameExisted("SUBCODE", dv))
            {
                String strSubCode = dv[index]["SUBCODE"].ToString();
                if (!string.IsNullOrEmpty(strSubCode))
                {
                    DataTable dtSubClaimTable = null;

                    // The sub-claim table is loaded into eClaimContext under "VsSubClaimTable" as
                    // well as being used here.
                    StoreTableToContext(
                        ref dbConn, ref dtSubClaimTable, claimCard, dv[index]["MEDICAL_DATE"].ToDateTime(), "VsSubClaimTable", this.GetSubClaimTable);

                    String strAllowanceCode =
                        GetSubClaimAllowanceCode(dtSubClaimTable, claimCard.Claim_Code.Trim(), strSubCode.Trim());

                    // The allowance code from the sub-claim replaces the claim code's allowance
                    // code only when one is found. An empty result keeps the value set earlier.
                    if (!string.IsNullOrEmpty(strAllowanceCode.Trim()))
                    {
                        dv[index]["ALLW_DED_CODE"] = strAllowanceCode;
                    }

                    // handle for subcode claim form.
                    CleanSubCodeNotRelatedAmt(ref dbConn, dv[index].Row);

                    // Sub-code rows skip the entitlement block below (bIsSubCode), so their limits
                    // depend on this validation.
                    if (!val.ValidateSubCode(ref dbConn, claimCard, _claimMethod, dv[index].Row, dv))
                        return false;

                    bIsSubCode = true;
                }
            }
            else
            {
                // Without sub-codes, a fresh entry takes CURRENCY1 as both claim and employer
                // amount. During approval or record edit the stored amounts are left alone.
                if (!IsApprovingClaim && !IsEditRecordEvent)
                {
                    dv[index]["CLAIM_AMOUNT"] = dv[index]["CURRENCY1"];
                    dv[index]["EMPLOYER_AMOUNT"] = dv[index]["CURRENCY1"];
                }
            }

            // Will only evaluate the formula for non-transport claim.
            if (!claimCard.ClaimCodeInfo.Is_Transport_Claim)
            {
                #region Apply Formula
                // Filter the claim row from sub claim setting table
                String strFormula = dtSettingKey.ToCollection<AddSettingItem>().ToArray()
                                        .Where(itmSelect => itmSelect.sSettingKey == "27")
                                         .Select(itmSelect => itmSelect.sSettingValue).FirstOrDefault();

                // The value of the setting with key "27" is evaluated as a formula against the
                // row. The evaluation is expected to write its result into EMPLOYER_AMOUNT, which
                // the branches below compare with CURRENCY1.
                if (!string.IsNullOrEmpty(strFormula))
                {
                    _bFormulaApplied = !string.IsNullOrEmpty(strFormula);
                    val.EvalFormula(ref dbConn, dv[index].Row, strFormula);

                    // If CURRENCY1 is empty, the amount from the formula is taken as the claim amount
                    if (dv[index].Row["CURRENCY1"].ToDouble() == 0)
                    {
                        dv[index].Row["CURRENCY1"] = dv[index].Row["EMPLOYER_AMOUNT"];
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                    }
                    else if (!_bFormulaApplied)
                    {
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                    }
                    else if (dv[index].Row["EMPLOYER_AMOUNT"].ToDouble() > dv[index].Row["CURRENCY1"].ToDouble())
                    {
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["EMPLOYER_AMOUNT"];
                    }
                    else
                    {
                        dv[index].Row["CLAIM_AMOUNT"] = dv[index].Row["CURRENCY1"];
                    }
                }
                #endregion
            }

            // IS_ALLOWANCE is false when the setting-key table has no row with key "1".
            dv[index].Row["IS_ALLOWANCE"] = IsProcessPayroll(dtSettingKey);

            #region MILEAGE FORMULA
            // Per-diem runs only when PerDiemCode splits into exactly three comma-separated parts
            // and the first part is this claim code. The second and third parts name the columns
            // that hold the depart and return times.
            if (EClaimSession.EnablePerDiem == true)
            {
                String[] mileage = EClaimSession.PerDiemCode.Split(',');

                if (mileage.Length.Equals(3) && mileage[0].Equals(claimCard.Claim_Code) && dv.Count > 0)
                {
                    String strDepartTime = mileage[1];
                    String strReturnTime = mileage[2];

                    // Every row in the view is recomputed here, not only the current one. A date
                    // or time error on any row rejects the whole save.
                    for (int index2 = 0; index2 < dv.Count; index2++)
                    {
                        var strMedicalDate = dv[index2].Row["MEDICAL_DATE"].ToDateTime();
                        var strToDate = dv[index2].Row["TO_DATE"].ToDateTime();
                        var dtDepartTime = dv[index2].Row[strDepartTime].ToDateTime();
                        var dtReturnTime = dv[index2].Row[strReturnTime].ToDateTime();

                        if (strMedicalDate > strToDate)
                        {
                            ErrorMessage = "Return Date MUST greater than Departure Date.";
                            return false;
                        }

                        if ((strMedicalDate.Date.Equals(strToDate.Date)) && (dtDepartTime > dtReturnTime))
                        {
                            ErrorMessage = "Return Time MUST greater than Departure Time.";
                            return false;
                        }

                        var CountryCode = dv[index2]["COUNTRY_CODE"].ToString();

                        // Rows without a country code keep their amounts. With one, the per-diem
                        // rates for that country are loaded once and then used for every day of
                        // the trip.
                        if (!String.IsNullOrEmpty(CountryCode))
                        {
                            var perDiemAdapter = new ClmPerDiemAdapter();
                            var perDiemAdapterParameter = new ClmPerDiemAdapter.Parameter { Query = { CountryCode = CountryCode } };
                            var perDiemItem = perDiemAdapter.GetPerDiem(ref dbConn, perDiemAdapterParameter).ToList();

                            var mileageAmount = 0d;

                            // Each day from departure to return, both dates included, is typed by
                            // priority: public holiday first, then Saturday or Sunday as weekend,
                            // otherwise weekday.
                            for (var date = strMedicalDate.Date; date <= strToDate.Date; date = date.AddDays(1))
                            {
                                var strDay = string.Empty;

                                var paPublicAdapter = new PublicAdapter();
                                var paPublicAdapterParameter = new PublicAdapter.Parameter { Query = { Date = date } };
                                var paPublicHoliday = paPublicAdapter.GetPublicHoliday(ref dbConn, paPublicAdapterParameter);

                                if (paPublicHoliday != null)
                                {
                                    strDay = "PUBLICHOLIDAY";
                                }
                                else if (date.DayOfWeek.Equals(DayOfWeek.Saturday) || date.DayOfWeek.Equals(DayOfWeek.Sunday))
                                {
                                    strDay = "WEEKEND";
                                }
                                else
                                {
                                    strDay = "WEEKDAY";
                                }

                                // The departure day takes the first rate of its day type whose
                                // depart-time window holds the depart time. The return day uses
                                // the return-time window. Days in between take a rate with no time
                                // windows at all. A one-day trip matches only the departure
                                // branch. When no rate matches, FirstOrDefault adds zero. Example:
                                // Mon–Wed adds Monday's depart rate, Tuesday's plain rate and
                                // Wednesday's return rate.
                                if (date.Equals(strMedicalDate.Date))
                                {
                                    mileageAmount += perDiemItem.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value))
                                                                            .Where(item =>
                                                                            {
                                                                                var checkDayType = item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value);
                                                                                var checkDayTypeDepartTime = checkDayType && dtDepartTime >= item.dtDepartTimeFrom && dtDepartTime <= item.dtDepartTimeTo;

                                                                                if (checkDayTypeDepartTime)
                                                                                {
                                                                                    return true;
                                                                                }

                                                                                return false;
                                                                            })
                                                                            .Select(item => item.dAmount).FirstOrDefault();
                                }
                                else if (date.Equals(strToDate.Date))
                                {
                                    mileageAmount += perDiemItem.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value))
                                     .Where(item =>
                                     {
                                         var checkDayType = item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value);
                                         var checkDayTypeReturnTime = checkDayType && dtReturnTime >= item.dtReturnTimeFrom && dtReturnTime <= item.dtReturnTimeTo;

                                         if (checkDayTypeReturnTime)
                                         {
                                             return true;
                                         }
                                         return false;
                                     })
                                     .Select(item => item.dAmount).FirstOrDefault();
                                }
                                else
                                {
                                    mileageAmount += perDiemItem.Where(item => item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value))
                                     .Where(item =>
                                     {
                                         var checkDayType = item.sDay.Equals(eClaimResources.GetDayType.FirstOrDefault(x => x.Value == strDay).Value);
                                         var checkDayTypeExeptionTime = checkDayType && item.dtDepartTimeFrom == null && item.dtDepartTimeTo == null && item.dtReturnTimeFrom == null && item.dtReturnTimeTo == null;

                                         if (checkDayTypeExeptionTime)
                                         {
                                             return true;
                                         }
                                         return false;
                                     })
                                     .Select(item => item.dAmount).FirstOrDefault();
                                }
                            }

                            // The per-diem total overwrites all three amount columns, replacing
                            // any formula or keyed-in value on that row.
                            dv[index2].Row["CURRENCY1"] = mileageAmount;
                            dv[index2].Row["CLAIM_AMOUNT"] = mileageAmount;
                            dv[index2].Row["EMPLOYER_AMOUNT"] = mileageAmount;
                        }
                    }
                }
            }
            #endregion

            // Template checks run only when the claim code's template file exists on disk.
            var fiForm = new FileInfo(claimCard.ClaimCodeInfo.Template_FilePath);

            if (fiForm.Exists)
            {
                // Checking form with actual path
                IEnumerable<MethodInfo> methodInfos = typeof(CheckingData).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                                                                    .Where((method) => method.GetCustomAttributes(typeof(CheckingKeys), false).Length > 0
                                                                          && ((CheckingKeys)(method.GetCustomAttributes(typeof(CheckingKeys), true))[0]).name == claimCard.ClaimCodeInfo.Template_UniqueKey);

                Object[] parameters = new Object[] { dbConn, dv, index };

                foreach (MethodInfo cmi in methodInfos)  // Because maybe got other version of Overloaded method [ Overload ]
                {
                    try
                    {
                        var checkingData = new CheckingData { ClmCardProcessor = this };
                        if (!(Boolean)cmi.Invoke(checkingData, parameters))
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from an invoked check stores the inner exception's message
                        // and the loop goes on; it does not return false by itself.
                        ErrorMessage = ex.InnerException.Message;
                    }
                }
            }

            #region Entitlement
            Double dAccumPrev = 0.0;

            // Entitlement is checked only for claims without a sub-code. The employee, claim code
            // and medical date for the limit come from the first row of the view, not the current
            // one.
            if (!bIsSubCode)
            {
                double dMaxClaimLimit = 0.0;

                string sEmpNo = dv[0].Row["EMPCODE"].ToString().Trim(), sClaimCode = dv[0].Row["MEDICAL_CODE"].ToString().Trim();
                DateTime dtMedicalDate = dv[0].Row["MEDICAL_DATE"].ToDateTime();

                var adapter = new YtdEntitlementAdapter();
                var parameterYTD = new YtdEntitlementAdapter.Parameter
                {
                    Query =
                    {
                        IsEnableEntitlementAdjustment = EnableEntitlementAdjustment,
                        IsEnabledEmpYearlyEntitlement = EmpYearlyEntitlement,
                        EmpNo = sEmpNo,
                        ClaimCode = sClaimCode,
                        ClaimMethod = _claimMethod,
                        CompanyName = LoginCompany,
                        MedicalDate = dtMedicalDate,
                        EnableProrateYearlyEnt = ProratedYearlyEnt,
                        LoginDate = LoginDate,
                        FinancialYearStartMonth = FinancialYearStartMonth
                    }
                };

                // Fills dMaxClaimLimit with the limit the adapter works out from the settings
                // passed in the query.
                adapter.ManipulateEntitlement(ref dbConn, ref dMaxClaimLimit, parameterYTD);

                // Rows are processed in view order and dAccumPrev collects the employer amounts of
                // the rows before the current one. Example: rows of 100 and 50 give dAccumPrev 100
                // when the second row is checked. ReProcessClaim may lower a row's EMPLOYER_AMOUNT
                // before it is added.
                for (Int32 index2 = 0; index2 < dv.Count; index2++)
                {
                    if (!ReProcessClaim(ref dbConn, claimCard.ClaimCodeInfo, dv[index2].Row, dAccumPrev, index, index2, dMaxClaimLimit))
                    {
                        return false;
                    }

                    dAccumPrev += dv[index2].Row["EMPLOYER_AMOUNT"].ToDouble();
                }

                // A current row capped to zero employer amount rejects the save.
                if (dv[index]["EMPLOYER_AMOUNT"].ToDouble() == 0)
                {
                    ErrorMessage = "Entitlement Exceeded. Please check YTD Entitlement.";
                    return false;
                }
            }
            #endregion

            // Processing the Employee Amount
            double dClaimAmount = dv[index]["CLAIM_AMOUNT"].ToDouble();
            double dEmployerAmount = dv[index]["EMPLOYER_AMOUNT"].ToDouble();
            // The part of the claim above the employer amount is put in EMPLOYEE_AMOUNT when that
            // column exists. Example: claim 300 and employer 200 give 100.
            if (dClaimAmount > dEmployerAmount)
            {
                if (dv.Table.Columns.Contains("EMPLOYEE_AMOUNT"))
                {
                    dv[index]["EMPLOYEE_AMOUNT"] = dClaimAmount - dEmployerAmount;
                }
                if (claimCard.ClaimCodeInfo.Template_UniqueKey.Equals("GARVOVAN_MILEAGE"))
                {
                    ReturnInfo = "Claim amount exceeded.";
                }
            }

            #endregion

            #region System Handle Validation

            // For each setting row, every public instance method of BusinessLogics whose
            // SettingKeys attribute name matches the setting key, ignoring case, is invoked with
            // (dbConn, claim code info, dv, setting table, current row). The first false return
            // copies that instance's ErrorMessage and stops the save.
            if (dtSettingKey.Rows.Count > 0)
            {
                // Check with the unique key.
                MethodInfo[] methodInfos =
                    typeof(BusinessLogics).GetMethods(BindingFlags.Public | BindingFlags.Instance);

                object[] parameters = { dbConn, claimCard.ClaimCodeInfo, dv, dtSettingKey, dv[index].Row };

                foreach (AddSettingItem item in dtSettingKey.ToCollection<AddSettingItem>().ToArray())
                {
                    foreach (MethodInfo cmi in  // Because maybe got other version of Overloaded method [ Overload ]
                        methodInfos)
                    {
                        var mySettingKeys = Attribute.GetCustomAttribute(cmi, typeof(SettingKeys), false) as SettingKeys;

                        // A new BusinessLogics is made for each method checked, so no state
                        // carries from one rule to the next.
                        var businessLogics = new BusinessLogics
                        {
                            BllIsSubmitDraftRecord = IsSubmitDraftRecord,
                            BllIsApprovingClaim = IsApprovingClaim
                        };

                        if (mySettingKeys != null && mySettingKeys.name.EqualsIgnoreCase(item.sSettingKey))
                        {
                            if (!(Boolean)cmi.Invoke(businessLogics, parameters))
                            {
                                ErrorMessage = businessLogics.ErrorMessage;
                                return false;
                            }
                        }
                    }
                }
            }

            #endregion

            #region Manipulate SAP BAPI Flow

            // For approval level system insertion (Supervisor System Level) : START
            var isAmended = !string.IsNullOrEmpty(dv[index]["REASON_AMENDMENT"].ToString());

            // Only when an approver added this row and the row carries an amendment reason: the
            // approval flow of the first row's record is copied onto the new REC_ID. It takes the
            // flow group of the first row's claim card.
            if (this._bAddFlow & isAmended)
            {
                var iData = new ClaimDataProvider();
                var claimFlow = iData.GetClaimFlowInfo(ref dbConn, dv[0]["REC_ID"].ToString());
                var claimCardItem = iData.GetClaimCard(ref dbConn, dv[0]["REC_ID"].ToString(), this.IsTravelRequest);

                var claimFlowItems = claimFlow as ClaimFlowItem[] ?? claimFlow.ToArray();

                if (claimFlowItems.Any())
                {
                    foreach (var cf in claimFlowItems)
                    {
                        cf.Rec_ID = dv[index]["REC_ID"].ToString();
                        cf.Flow_Group = claimCardItem.ClaimCodeInfo.Flow_Group;

                        // Use proc insert_flow to the cf [ Claim Flow ]
                        iData.InsertExistingApprovalFlow(ref dbConn, cf);
                    }
                }
            }

            var adapter2 = new ClmEmployeeAdapter();
            // STRING1 gets the employee's company. Companies in DdwExcludeBudgetCheckCompany skip
            // the budget check.
            dv[index]["STRING1"] = adapter2.GetEmpCompany(ref dbConn, claimCard.Emp_No);
            if (!EClaimSession.DdwExcludeBudgetCheckCompany.Contains(dv[index]["STRING1"].ToString()))
            {
                // SAPBAPI Manipulation here :
                var currencyAdapter = new CurrencyAdapter();
                var sapBapiProvider = new Customization.SapBapiProvider();
                var sErrorMsg = string.Empty;
                // The company in STRING2 gives the currency, and the rate for that currency is
                // taken on the medical date.
                var rCompanyCurrency = currencyAdapter.GetCompanyCurrencyCode(ref dbConn, dv[index]["STRING2"].ToString());
                var rCurrencyRate = currencyAdapter.GetCurrencyRate(ref dbConn, rCompanyCurrency, dv[index]["MEDICAL_DATE"].ToDateTime());

                // Example: employer amount 100 at a rate of 3.2 sends 320 to the budget check for
                // the row's REF_NO.
                var dConvertedAmount = dv[index]["EMPLOYER_AMOUNT"].ToDouble() * rCurrencyRate.ToDouble();

                var bBudget = sapBapiProvider.CheckBudget(dv[index]["REF_NO"].ToString(), dConvertedAmount, ref sErrorMsg);

                // The budget check's message is stored on the row whether or not the check passes.
                dv[index]["MESSAGE"] = sErrorMsg;

                if (!bBudget)
                {
                    ErrorMessage = sErrorMsg;
                    return false;
                }
            }

            #endregion

            // Rounding runs only on the successful path, after every amount column has been set.
            RoundValue(ref dv);

            return true;
        }

        /// <summary>
        /// Resets the row's fields that belong only to other sub-codes of the same claim code, so
        /// values keyed under another sub-code are not saved. Fields shared with the current
        /// sub-code are kept. Example: sub-code A uses CURRENCY2, B uses CURRENCY2, CURRENCY3 and
        /// DATE1; saving as A zeroes CURRENCY3, nulls DATE1 and keeps CURRENCY2.
        /// </summary>
        private void CleanSubCodeNotRelatedAmt(ref DbConnect dbConn, DataRow dr)
        {
            // Check with the same subcode claim amount value.
            var list = new List<String>();
            var dtGrpFld = new GroupFieldAdapter().GetGroupField(ref dbConn, dr["MEDICAL_CODE"].ToString().Trim());
            // DefaultView returns the same view each time, so the second RowFilter below replaces
            // this one, and the loop reading dtGrpFld.DefaultView sees the second filter.
            var dv = dtGrpFld.DefaultView;
            dv.RowFilter = "SUBCODE = '" + dr["SUBCODE"].ToString().Trim() + "'";
            if (dv.Count > 0)
            {
                for (var index = 0; index < dv.Count; index++)
                {
                    list.Add(dv[index].Row["COLUMN_NAME"].ToString().Trim());
                }
            }

            dv = dtGrpFld.DefaultView;
            dv.RowFilter = "SUBCODE <> '" + dr["SUBCODE"].ToString().Trim() + "'";
            if (dv.Count > 0)
            {
                for (var index = 0; index < dv.Count; index++)
                {
                    var field = dtGrpFld.DefaultView[index].Row["COLUMN_NAME"].ToString().Trim();

                    if (!list.Contains(field))
                    {
                        // Amount-like columns (CURRENCY columns other than CURRENCY_CODE, exchange
                        // rate, GST and employer amount) become "0.00". Columns containing DATE
                        // become DBNull, and any other column becomes an empty string.
                        if ((field.StartsWith("CURRENCY") && field != "CURRENCY_CODE")
                        || (field.Contains("EXG_RATE") || field.Contains("GST_AMOUNT") || field.Contains("EMPLOYER_AMOUNT")))
                        {
                            dr[field] = "0.00";
                        }
                        else if (field.Contains("DATE"))
                        {
                            dr[field] = System.DBNull.Value;
                        }
                        else
                        {
                            dr[field] = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caps the row's EMPLOYER_AMOUNT, or records EXCEEDED_AMOUNT, against dMaxClaimLimit.
        /// iIndex is the row being saved and iLoopIndex the row being processed. It returns true on
        /// every path shown.
        /// </summary>
        private Boolean ReProcessClaim(ref DbConnect dbConn, ClaimCodeItem itemClaimCode, DataRow dr,
            Double dAccumPrev, int iIndex, int iLoopIndex, double dMaxClaimLimit)
        {
            var claimCalculation = new ClaimCalculation { ClmCardProcessor = this };
            var claimCode = dr["MEDICAL_CODE"].ToString().Trim();
            var empCode = dr["EMPCODE"].ToString().Trim();
            var transNo = dr["TRANS_NO"].ToString().Trim();
            var medicalDate = dr["MEDICAL_DATE"].ToDateTime();
            // dAccumClaim starts as the amount already claimed for this claim code, employee and
            // date range, with the transaction number passed so the adapter can tell the current
            // transaction apart.
            double dAccumClaim = claimCalculation.GetAmountClaimForReprocess(ref dbConn, medicalDate, itemClaimCode.Method, empCode, claimCode, transNo);

            // During approval or record edit (but not resubmit), other rows of the same
            // transaction are added. With pending rows, it adds those with another REC_ID and
            // draft rows with a lower REC_ID. With none, it adds the transaction's approved amount
            // plus dAccumPrev. In every other case only the earlier rows in the view, dAccumPrev,
            // are added.
            if (IsApprovingClaim || IsEditRecordEvent)
            {
                if (!IsReSubmitEvent)
                {
                    var dPrevAmount = 0d;
                    //Only check the same status and different REC_ID
                    var sStatus = dr["STATUS"].ToString().Trim();
                    var sRecId = dr["REC_ID"].ToString().Trim();

                    // A blank status is treated as "0" for the same-transaction lookups.
                    if (string.IsNullOrEmpty(sStatus))
                    {
                        sStatus = "0";
                    }

                    if (!string.IsNullOrEmpty(sStatus))
                    {
                        // Other Pending Approval Claim Amount
                        var dtAppTransNo = claimCalculation.GetClaimAmountSameTrans(ref dbConn, transNo, sStatus);
                        if (dtAppTransNo != null && dtAppTransNo.Rows.Count > 0)
                        {
                            // For Pending Claim
                            if (dtAppTransNo.Select("REC_ID <> " + sRecId + " ").Length != 0)
                            {
                                dPrevAmount += dtAppTransNo.Select("REC_ID <> " + sRecId + " ")
                                    .Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                            }

                            // Other Draft Claim Amount
                            var dtDraftTransNo = claimCalculation.GetDraftAmountSameTrans(ref dbConn, transNo, sStatus);
                            if (dtDraftTransNo.Select("REC_ID < " + sRecId + " ").Length != 0)
                            {
                                dPrevAmount += dtDraftTransNo.Select("REC_ID < " + sRecId + " ")
                                    .Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                            }
                        }
                        else
                        {
                            dPrevAmount += claimCalculation.GetClaimApprovedAmount(ref dbConn, transNo) + dAccumPrev;
                        }
                    }

                    //Special case : Rejected and amend claim card (user might amend claim reject)
                    if (!claimCalculation.IsSameStatus(ref dbConn, transNo) && IsRejectedClaim)
                    {
                        dAccumClaim += dPrevAmount + dAccumPrev;
                    }
                    else
                    {
                        dAccumClaim += dPrevAmount;
                    }
                }
                else
                {
                    dAccumClaim += dAccumPrev;
                }
            }
            else
            {
                dAccumClaim += dAccumPrev;
            }

            // When earlier claims alone reach the limit, the row gets nothing unless the claim
            // code allows exceeding. In that case the excess is recorded. Example: accumulated
            // 500, limit 500, CURRENCY1 40 gives EXCEEDED_AMOUNT 40.
            if (dAccumClaim >= dMaxClaimLimit) // "Entitlement Exceeded"
            {
                if (!itemClaimCode.Proceed_Exceeded)
                {
                    dr["EMPLOYER_AMOUNT"] = 0;
                }
                else
                {
                    dr["EXCEEDED_AMOUNT"] = Math.Abs(dAccumClaim + dr["CURRENCY1"].ToDouble()) - dMaxClaimLimit;
                }
            }
            else
            {
                // The row's own amount is the formula result when a formula was applied, otherwise
                // the keyed-in CURRENCY1.
                Double dPrevious = _bFormulaApplied ? dr["EMPLOYER_AMOUNT"].ToDouble() : dr["CURRENCY1"].ToDouble();

                // Example: limit 500, accumulated 300, amount 250. Without permission to exceed,
                // EMPLOYER_AMOUNT becomes 200. With it, EXCEEDED_AMOUNT becomes 50.
                if ((dPrevious + dAccumClaim >= dMaxClaimLimit)) // "Entitlement Exceeded"
                {
                    if (!itemClaimCode.Proceed_Exceeded)
                    {
                        dr["EMPLOYER_AMOUNT"] = dMaxClaimLimit - dAccumClaim;
                    }
                    else
                    {
                        dr["EXCEEDED_AMOUNT"] = Math.Abs(dPrevious + dAccumClaim - dMaxClaimLimit);
                    }
                }
                else
                {
                    // Under the limit without a formula, both amounts follow CURRENCY1. With a
                    // formula, the formula result is kept unless CURRENCY1 is larger, and then the
                    // branch below decides.
                    if (!_bFormulaApplied)  //Normal case
                    {
                        dr["EMPLOYER_AMOUNT"] = dr["CURRENCY1"];
                        dr["CLAIM_AMOUNT"] = dr["CURRENCY1"];
                    }
                    else                                                                            //Formula Applied
                    {
                        if (dr["CURRENCY1"].ToDouble() > dr["EMPLOYER_AMOUNT"].ToDouble())
                        {
                            // A limit above 0 and below 999999 counts as a real limit. Anything
                            // else is treated as no limit and the formula result is kept.
                            if (dMaxClaimLimit > 0 && dMaxClaimLimit < 999999) // Is it have max claim limit
                            {
                                if ((dPrevious + dAccumClaim <= dMaxClaimLimit))
                                {
                                    dr["EMPLOYER_AMOUNT"] = dPrevious;
                                }
                                else if (!itemClaimCode.Proceed_Exceeded)
                                {
                                    dr["EMPLOYER_AMOUNT"] = "0";
                                }
                                else
                                {
                                    dr["EXCEEDED_AMOUNT"] = Math.Abs(dAccumClaim - dMaxClaimLimit);
                                }
                            }
                            else
                            {
                                dr["EMPLOYER_AMOUNT"] = dPrevious;
                            }
                        }
                    }
                }
            }

            // There is no max claim limit
            // Formula Not Applied (User Key-in amount)
            // Without Formula
            if (dr["EMPLOYER_AMOUNT"].ToDouble() <= 0 && iIndex == iLoopIndex
                && !IsReSubmitEvent // Re-Submit : All the amounts are needed in transaction no
                )
            {
                // If Approval, System allow 0 and negative amount
                if (IsApprovingClaim || IsEditRecordEvent || IsSubmitDraftRecord)
                {
                    if (dr["EMPLOYER_AMOUNT"].ToDouble() < 0)
                    {
                        dr["EMPLOYER_AMOUNT"] = dr["EMPLOYER_AMOUNT"].ToDouble();
                    }
                    else
                    {
                        dr["EMPLOYER_AMOUNT"] = "0";
                    }
                }
            }
            return true;
        }

        public override bool Reject(ref DbConnect dbConn, string sTransNo, string sSupCode, string sReason)
        {
            // Each of these overrides sets this processor on ClmDataProvider before delegating to
            // it, so the provider works with this instance.
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCardBatch(ref dbConn, sTransNo, sSupCode, sReason, false);
        }

        public override bool Submit(ref DbConnect dbConn, string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCardBatch(ref dbConn, sTransNo);
        }

        public override bool Submit(ref DbConnect dbConn, string[] sRecId, ref string sTransNo)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.SubmitClaimCard(ref dbConn, sRecId, ref sTransNo);
        }

        public override bool ProcessAndApprove(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        public override bool ProcessAndApproveClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.ProcessAndApproveClaimCard(ref dbConn, sTransNo, sRecId, sSupCode);
        }

        public override bool RejectClaimCard(ref DbConnect dbConn, string sTransNo, string[] sRecId, string sSupCode, string sReason)
        {
            ClmDataProvider.ClmCardProcessor = this;
            return ClmDataProvider.RejectClaimCard(ref dbConn, sTransNo, sRecId, sSupCode, sReason);
        }

        #region Function: Release

        /// <summary>
        /// Example: 12.3456 rounds to 12.346 and is stored as the text "12.35". Every column whose
        /// name contains CURRENCY (except CURRENCY_CODE) or AMOUNT is rewritten as text, in every
        /// row.
        /// </summary>
        public void RoundValue(ref DataView dv)
        {
            if (dv != null)
            {
                for (int index = 0; index < dv.Count; index++)
                {
                    foreach (DataColumn datacolumn in dv.Table.Columns)
                    {
                        var field = datacolumn.ColumnName.Trim().ToUpper();
                        if ((field.Contains("CURRENCY") && field != "CURRENCY_CODE") || field.Contains("AMOUNT"))
                        {
                            dv[index][field] = Math.Round(dv[index][field].ToDouble(), 3).ToString("#0.00");
                        }
                    }
                }
            }
        }

        public void ProcessDv(ref DataView dv)
        {
            if (dv != null)
            {
                // The loop stops at the first MEDICAL_DATE column that is blank, and that row is
                // removed.
                for (int iRow = dv.Count - 1; iRow >= 0; iRow--)
                {
                    foreach (DataColumn datacolumn in dv.Table.Columns)
                    {
                        var field = datacolumn.ColumnName.Trim().ToUpper();
                        if (field.Contains("MEDICAL_DATE") && String.IsNullOrEmpty(dv[iRow][field].ToString().Trim()))
                        {
                            // Rows are only marked deleted here. A deleted row leaves this view at
                            // once, so the rows are walked from the end.
                            dv[iRow].Delete();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same value into the named column of every row in the view.
        /// </summary>
        public void BindValue(ref DataView dv, string sFieldName, string sClaimCode)
        {
            if (dv != null)
            {
                for (int iRow = 0; iRow < dv.Count; iRow++)
                {
                    dv[iRow][sFieldName] = sClaimCode;
                }
            }
        }

        // Store the table with associated resources key name in Session. sResourceName for the key of resource This could be any value or whatsoever.
        public void StoreTableToContext(ref DbConnect dbConn, ref DataTable dtData, ClaimCardItem itmClaimCard, DateTime dtMedicalDate, String sResourceName, Func<DbConnect, ClaimCardItem, DateTime, DataTable> myMethodName)
        {
            // The loader runs first and its table is both returned through dtData and stored under
            // sResourceName, replacing any earlier table under that key.
            dtData = myMethodName(dbConn, itmClaimCard, dtMedicalDate);
            eClaimContext.Current[sResourceName] = dtData;
        }

        /// <summary>
        /// Get Sub Claim Table.
        /// </summary>
        public DataTable GetSubClaimTable(DbConnect dbConn, ClaimCardItem itmClaimCard, DateTime dtMedicalDate)
        {
            // The card and date are not used; the sub-claim table is fetched with both filters
            // null.
            var adapter = new SubClaimAdapter();
            return adapter.GetSubClaim(ref dbConn, null, null);
        }

        /// <summary>
        /// Get Setting Keys table.
        /// </summary>
        public DataTable GetSettingKeysTable(DbConnect dbConn, ClaimCardItem itmClaimCard, DateTime dtMedicalDate)
        {
            // The settings are fetched for the card's employee and claim code as of the medical
            // date.
            return new BusinessLogicsAdapter().GetAllAddSetting(ref dbConn, itmClaimCard.Emp_No, itmClaimCard.Claim_Code, dtMedicalDate);
        }

        /// <summary>
        /// Get the Allowance Code according to subclaim.
        /// </summary>
        /// <param name="dtSubClaim">The sub claim table</param>
        /// <param name="sClaimCode">The claim code</param>
        /// <param name="sSubCode">The sub code</param>
        /// <returns>The relevant sub claim allowance code</returns>
        public String GetSubClaimAllowanceCode(DataTable dtSubClaim, String sClaimCode, String sSubCode)
        {
            if ( dtSubClaim != null && dtSubClaim.Rows.Count > 0)
            {
                // The first sub-claim mapped to this claim code with this sub-code gives the
                // allowance code, trimmed. No match or an empty table returns an empty string.
                var myResults = dtSubClaim.ToCollection<SubClaimItem>().ToArray()
                                            .Where(itm => itm.sMapClaim == sClaimCode && itm.sCode == sSubCode)
                                                .Select(itm => itm.sAllowanceCode);

                if (myResults.Any())
                {
                    return myResults.First().Trim();
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Check whether Flag allowance is checked
        /// </summary>
        /// <param name="dtSettingKeys">The setting keys table from Session</param>
        /// <returns>Returns True if the Flag allowance is checked</returns>
        public Boolean IsProcessPayroll(DataTable dtSettingKeys)
        {
            AddSettingItem[] collection = dtSettingKeys.ToCollection<AddSettingItem>().ToArray();

            if (collection.Any())
            {
                // Only the row with setting key "1" is read, and its value is converted to a
                // boolean. With no such row, or an empty table, the result is false.
                var myResult = collection.Where(itmAddSet => itmAddSet.sSettingKey == "1").FirstOrDefault();

                if (myResult != null)
                {
                    return myResult.sSettingValue.ToDbBoolean().Value;
                }

                return false;
            }

            return false;
        }
        #endregion
    }
}
