/*
 * Holds claim validation rules, each tagged with a SettingKey number and sharing one signature:
 * the claim code item, a view of the claim rows being checked, the setting table and the current
 * row. A rule returns false and sets ErrMsg when it rejects the claim. Most rules read their limit
 * from the first dtSettingKeys row whose SETTINGKEY equals their own number, and they pass when
 * that row is missing or its value is zero or false. DoApprove and DoSubmitDraft must be set
 * before a rule runs, because they switch the rules between submission, draft and approval
 * behaviour. CheckMonthlyCapping also rewrites amounts in the rows it checks.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Claim.Business.Validate
{
    public class BusinessLogic : Lorrerex.Solution.Claim.Business.Handlers.BaseHandler
    {
        public BusinessLogic(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public BusinessLogic(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Set true during approval. Several rules then skip their check or build their totals
        /// differently.
        /// </summary>
        public bool DoApprove { get; set; }

        /// <summary>
        /// Set true when saving a draft. CheckMonthlyCapping then trims or marks rows over the cap
        /// without rejecting them.
        /// </summary>
        public bool DoSubmitDraft { get; set; }

        #region Setting Keys

        [SettingKey("1")]
        // This is to check claim is applicable to staff.
        public bool IsClaimApplicable(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            // Accepts every claim without reading any setting.
            return true;
        }

        [SettingKey("4")]
        // This is to check claim is only for confirmed staff.
        public bool IsConfirmedStaff(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {

            DataView dvFilter = new DataView(dtSettingKeys)
                                    {
                                        RowFilter = "SETTINGKEY = 4"
                                    };

            if (dvFilter.Count > 0)
            {
                // A true SETTINGVALUE switches the rule on; false lets every claim pass.
                bool isLock = dvFilter[0].Row["SETTINGVALUE"].ToBoolean();

                if (isLock)
                {
                    if (dvData.Count > 0)
                    {
                        // Only the first row's employee and claim date are checked.
                        DataRow drHeader = dvData[0].Row;

                        Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler emp = new Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler(base.CredentialToken);
                        var confirm = emp.GetDate(drHeader["EMPCODE"].ToTrim(), "CONFIRM_ON_DATE");

                        // A confirmation date equal to DateTime.MinValue rejects the claim, and so
                        // does one later than the claim date. Confirmation on the claim date
                        // itself passes.
                        if (confirm != DateTime.MinValue)
                        {
                            if (confirm > drHeader["MEDICAL_DATE"].ToDateTime())
                            {
                                base.ErrMsg = "This claim is for confirmed staff only. Please select other claim code to continue your transaction.";
                                return false;
                            }
                        }
                        else
                        {
                            base.ErrMsg = "This claim is for confirmed staff only. Please select other claim code to continue your transaction.";
                            return false;
                        }
                    }

                }
            }

            return true;
        }

        [SettingKey("10")]
        public bool CheckNoOfClaimPerYear(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            DataView dvFilter = new DataView(dtSettingKeys)
                                    {
                                        RowFilter = "SETTINGKEY = 10"
                                    };

            if (dvFilter.Count > 0)
            {
                double checkPerYear = dvFilter[0].Row["SETTINGVALUE"].ToDouble();

                // Each row is checked against the count returned for its employee, claim code,
                // record id and claim year. The test is count >= limit, so with a limit of 2 a
                // count of 2 already rejects. The first failing row ends the loop.
                if (checkPerYear > 0)
                {
                    for (int i = 0; i < dvData.Count; i++)
                    {
                        DataRow drHeader = dvData[i].Row;

                        string empCode = drHeader["EMPCODE"].ToTrim();
                        string recID = drHeader["REC_ID"].ToTrim();
                        string claimCode = drHeader["MEDICAL_CODE"].ToTrim();
                        int year = drHeader["MEDICAL_DATE"].ToDateTime().Year;

                        BusinessLogicManager blManager = new BusinessLogicManager(this.CredentialToken);
                        DataTable countTransaction = blManager.GetNoOfClaimPerYear(empCode, claimCode, recID, year);
                        if (countTransaction != null && countTransaction.Rows.Count > 0)
                        {
                            double count = countTransaction.Rows[0]["COUNT_TRANS_NO"].ToDouble();
                           
                            if (count >= checkPerYear)
                            {
                                base.ErrMsg = String.Format("This claim only can claim {0} time(s) per year.", checkPerYear);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        [SettingKey("11")]
        public bool CheckMonthlyCapping(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            DataView dvFilter = new DataView(dtSettingKeys)
            {
                RowFilter = "SETTINGKEY = 11"
            };

            if (dvFilter.Count > 0)
            {
                // The cap is an amount per month; a value of zero or less turns the rule off.
                double monthlyCapping = dvFilter[0].Row["SETTINGVALUE"].ToDouble();

                if (monthlyCapping > 0)
                {
                    BusinessLogicManager blManager = new BusinessLogicManager(this.CredentialToken);
                    // On approval the starting total is 0, because earlier records are summed per
                    // row further down. Otherwise it comes from GetMonthlyTaken for the current
                    // row.
                    double monthTaken = DoApprove ? 0 : blManager.GetMonthlyTaken(drCurrent);

                    double total = monthTaken;

                    string empCode = drCurrent["EMPCODE"].ToTrim();
                    string claimCode = drCurrent["MEDICAL_CODE"].ToTrim();
                    DateTime currentDate = drCurrent["MEDICAL_DATE"].ToDateTime();

                    // Distinct year/month pairs are taken from the whole underlying table, not
                    // only from the rows the view exposes. Each month is then processed on its
                    // own.
                    var groupInfos = dvData.Table.AsEnumerable().
                        GroupBy(o => new { Year = o["MEDICAL_DATE"].ToDateTime().Year, Month = o["MEDICAL_DATE"].ToDateTime().Month }).
                        Select(o => o.Key).ToList();
             
                    foreach (var groupInfo in groupInfos)
                    {
                        foreach (DataRowView drvCurrent in dvData)
                        {
                            if (drvCurrent["MEDICAL_DATE"].ToDateTime().Year != groupInfo.Year ||
                                drvCurrent["MEDICAL_DATE"].ToDateTime().Month != groupInfo.Month) continue;

                            // The lookup uses the current row's employee, claim code and date for
                            // every row, not those of the row being examined.
                            DataTable dtMonthlyRecords = blManager.GetMonthlyRecord(empCode, claimCode, currentDate);
                            if (dtMonthlyRecords != null && dtMonthlyRecords.Rows.Count > 0)
                            {
                                if (DoApprove)
                                {
                                    // On approval, total becomes the sum of EMPLOYER_AMOUNT over
                                    // records with a lower REC_ID in the same month and year,
                                    // matched through the month and year columns the filter relies
                                    // on.
                                    dtMonthlyRecords = dtMonthlyRecords.AddFilterColumn();

                                    DateTime date = drvCurrent["MEDICAL_DATE"].ToDateTime();
                                    string filter = "REC_ID<" + drvCurrent["REC_ID"] + " AND month='" + date.Month + "' AND year='" + date.Year + "'";
                                    DataRow[] drsExisting = dtMonthlyRecords.Select(filter);
                                    if (drsExisting.Length > 0) total += drsExisting.Sum(drloop => drloop["EMPLOYER_AMOUNT"].ToDouble());
                                }
                            }

                            // A running total already at or above the cap means the whole row is
                            // over. Without ProceedExceeded its amount is set to 0; with it, the
                            // whole amount is recorded as EXCEEDED_AMOUNT. Only a plain submission
                            // (neither draft nor approval) rejects, and only when ProceedExceeded
                            // is false.
                            if (total >= monthlyCapping)
                            {
                                if (DoSubmitDraft)
                                {
                                    if (!itemClaimCode.ProceedExceeded) drvCurrent["EMPLOYER_AMOUNT"] = 0;
                                    else drvCurrent["EXCEEDED_AMOUNT"] = drvCurrent["EMPLOYER_AMOUNT"].ToDouble();
                                }
                                else
                                {
                                    if (!itemClaimCode.ProceedExceeded)
                                    {
                                        drvCurrent["EMPLOYER_AMOUNT"] = 0;
                                        if (!DoApprove)
                                        {
                                            base.ErrMsg = "This claim(s) is exceeded monthly capping.";
                                            return false;
                                        }
                                    }
                                    else drvCurrent["EXCEEDED_AMOUNT"] = drvCurrent["EMPLOYER_AMOUNT"].ToDouble();
                                }
                            }
                            else
                            {
                                // A row that crosses the cap is split. With a cap of 100, a total
                                // of 70 and an amount of 50, the amount is trimmed to 30, or under
                                // ProceedExceeded it is kept at 50 with 20 recorded as exceeded.
                                if (drvCurrent["EMPLOYER_AMOUNT"].ToDouble() + total >= monthlyCapping)
                                { 
                                    if (!itemClaimCode.ProceedExceeded) drvCurrent["EMPLOYER_AMOUNT"] = monthlyCapping - total;
                                    else drvCurrent["EXCEEDED_AMOUNT"] = drvCurrent["EMPLOYER_AMOUNT"].ToDouble() + total - monthlyCapping;
                                }
                                // Outside approval the running total grows by the possibly trimmed
                                // amount, so later rows in the month see it. On approval each row
                                // starts again from 0 below.
                                if (!DoApprove) total += drvCurrent["EMPLOYER_AMOUNT"].ToDouble();
                            }

                            // Commits the edits made through the view to the underlying row.
                            drvCurrent.EndEdit();
                            if (DoApprove) total = 0;
                        }

                        // Every month restarts from the same monthTaken value, which was read once
                        // for the current row.
                        total = monthTaken;
                    }
                }
            }

            // Rows may have been trimmed or set to 0 even when the rule returns true.
            return true;
        }

        [SettingKey("12")]
        // This is to check only one record are claimed.
        public bool CheckOneRecordOnly(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            if (DoApprove) return true; //do not check on approval, this is for sumission

            DataView dvFilter = new DataView(dtSettingKeys)
            {
                RowFilter = "SETTINGKEY = 12"
            };

            if (dvFilter.Count > 0)
            {
                // A true value limits the claim to one record per year.
                bool isAllowed = dvFilter[0].Row["SETTINGVALUE"].ToBoolean();

                if (isAllowed)
                {
                    for (int i = 0; i < dvData.Count; i++)
                    {
                        DataRow drHeader = dvData[i].Row;

                        // Unlike the other rules, employee and claim code are passed untrimmed,
                        // through ToString.
                        string empCode = drHeader["EMPCODE"].ToString();
                        string claimCode = drHeader["MEDICAL_CODE"].ToString();
                        int year = drHeader["MEDICAL_DATE"].ToDateTime().Year;

                        BusinessLogicManager blManager = new BusinessLogicManager(this.CredentialToken);
                        DataTable countTransaction = blManager.GetOneRecordClaimOnly(empCode, claimCode, year);
                        if (countTransaction != null && countTransaction.Rows.Count > 0)
                        {
                            double count = countTransaction.Rows[0]["COUNT_TRANS_NO"].ToDouble();

                            // Rejects when more than one matching transaction exists or when more
                            // than one row is being submitted. The row-count test is reached only
                            // when the query returns a row.
                            if (count > 1 || dvData.Count > 1)
                            {
                                base.ErrMsg = String.Format("This claim only can claim {0} time(s) per year.", 1);
                                return false;
                            }

                        }
                    }

                }
            }

            return true;
        }

        [SettingKey("13")]
        // This is to check current date.
        public bool BackDateChecking(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            bool success = true;

            if (!DoApprove)
            {
                DataView dvFilter = new DataView(dtSettingKeys)
                {
                    RowFilter = "SETTINGKEY = 13"
                };

                if (dvFilter.Count > 0)
                {
                    double days = dvFilter[0].Row["SETTINGVALUE"].ToDouble();

                    if (days > 0)
                    {
                        for (int i = 0; i < dvData.Count; i++)
                        {
                            // Counts whole days between today's date and the claim date. With a
                            // limit of 30, a claim 31 days old fails and one exactly 30 days old
                            // passes.
                            TimeSpan difference = DateTime.Now.Date - dvData[i].Row["MEDICAL_DATE"].ToDateTime();

                            if (difference.Days > days && days > 0)
                            {
                                string receiptDate = "Receipt date";
                                // The message names the field by the template's HeaderText for
                                // MEDICAL_DATE. It falls back to "Receipt date" when the template
                                // has no such entry.
                                DataTable dtMenu = XmlUtil.GetXmlMenuTable(itemClaimCode.TemplateFilePath);

                                dtMenu = new DataView(dtMenu) { RowFilter = "UseField='MEDICAL_DATE'" }.ToTable();

                                if (dtMenu.Rows.Count > 0)
                                {
                                    receiptDate = dtMenu.Rows[0]["HeaderText"].ToTrim();
                                }

                                base.ErrMsg = String.Format("{0} must not be older than {1} days.", receiptDate, days);
                                // The loop does not stop at the first failure. Each old row
                                // rewrites the same message, and the result stays false.
                                success = false;
                            }
                        }
                    }
                }

                return success;
            }

            return true;
        }

        [SettingKey("20")]
        public bool CheckServiceMonths(ClaimCodeItem itemClaimCode, DataView dvData, DataTable dtSettingKeys, DataRow drCurrent)
        {
            if (DoApprove) return true; //do not check on approval, this is for sumission

            DataView dvFilter = new DataView(dtSettingKeys)
            {
                RowFilter = "SETTINGKEY = 20"
            };

            if (dvFilter.Count > 0)
            {
                // SETTINGVALUE is the required number of months of service; a value of zero or
                // less turns the rule off.
                int months = dvFilter[0].Row["SETTINGVALUE"].ToInt();

                if (months > 0)
                {
                    Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler emp = new Lorrerex.Solution.Claim.Business.Handlers.EmployeeHandler(base.CredentialToken);

                    // The hire date is read for the current row's employee only, not for each row
                    // in dvData.
                    var hiredDate = emp.GetDate(drCurrent["EMPCODE"].ToTrim(), "HIRED_DATE");

                    // With pre-employment claims off, a known hire date plus the required months
                    // must not fall after the claim date. For example, 6 months and a hire on the
                    // 15th of January reject a claim in June and accept one from the 15th of July.
                    if (!ClaimToken.EnablePreEmploymentClaim && hiredDate != DateTime.MinValue)
                    {
                        if (hiredDate.AddMonths(months) > drCurrent["MEDICAL_DATE"].ToDateTime())
                        {
                            base.ErrMsg = string.Format("You must have {0} months of services to apply this claim. Please select other claim code to continue your transaction.", months);
                            return false;
                        }
                    }

                    // With pre-employment claims on, only codes absent from the comma list face
                    // the same service check, here without the DateTime.MinValue guard. Codes are
                    // matched exactly against MEDICAL_CODE, and against SUBCODE when that column
                    // exists. An empty list means no check runs at all.
                    if (ClaimToken.EnablePreEmploymentClaim && !string.IsNullOrEmpty(ClaimToken.PreEmploymentClaim))
                    {
                        var preClaims = ClaimToken.PreEmploymentClaim.Split(',') ;
                        if (!preClaims.Contains(drCurrent["MEDICAL_CODE"].ToTrim()))
                        {
                            if (!preClaims.Contains(drCurrent.Table.Columns.Contains("SUBCODE") ? drCurrent["SUBCODE"].ToTrim() : "")) if (hiredDate.AddMonths(months) > drCurrent["MEDICAL_DATE"].ToDateTime())
                            {
                                base.ErrMsg = string.Format("You must have {0} months of services to apply this claim. Please select other claim code to continue your transaction.", months);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        #endregion

    }
}
