/*
 * Works out, for each claim code open to an employee, how much may be claimed, over which period,
 * and how much has already been used, pending or used this month, and returns the results as
 * EntitlementItem lists or flattened DataTables. GetEnts loads the shared inputs once per
 * employee: claim codes, the employee record, the max-claim table, adjustments and transactions.
 * It then calls GetEnt once per claim code. GetEnt combines range bands, proration or yearly
 * limits, adjustments and GetDateRange, then sums transactions through GetClaimAmount and
 * GetTrans. The public report methods fill an EntitlementQueryItem from ClaimToken switches and
 * resolve the benefit scheme before calling GetEnts. Transaction filtering happens in memory
 * through DataTable.Select expressions built as strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers {
    /// <summary>
    /// Keeps no fields of its own. Every method builds the handlers and managers it needs from
    /// CredentialToken and reads its feature switches from ClaimToken, so the result depends on
    /// those settings at call time.
    /// </summary>
    public class EntitlementManager : BaseManager {
        #region Constructor

        public EntitlementManager(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region Properties

        /// <summary>
        /// Threshold at which a maximum claim counts as unlimited. In GetEnt, a value at or above
        /// it becomes "No Limit" with a balance of 0.
        /// </summary>
        private long MaxLimit {
            get { return AppUtil.ReturnMaxLimit(ClaimToken.MaxLimitDigit); }
        }

        #endregion

        #region Function(s)

        /// <summary>
        /// Loads the scheme limit rows for a benefit scheme, optionally narrowed to one claim code.
        /// The field set is chosen by switch: range columns when range entitlement is on, otherwise
        /// limit columns when yearly entitlement is on, otherwise the full set. GetEnt and
        /// GetCurrentRangeEntitlement later read CLAIM_CODE, MAX_CLAIM, RANGE_TYPE, FROM and TO
        /// from these rows.
        /// </summary>
        public DataTable Get(string benefitScheme, string claimCode = null) {
            var prm = new MedSchParam {
                Field = ClaimToken.EnableRangeEntitlement ? MedSchParam.Fields.RangeType : (ClaimToken.EnableYearlyEntitlement ? MedSchParam.Fields.Limit : MedSchParam.Fields.Full),
                Query = {
                    ClaimCode = claimCode,
                    SchemeCode = benefitScheme,
                    GreaterEqualMaxClaim = 0
                },
                Child = new ChildItem()
            };
            return new MedSchHandler(CredentialToken).Get(prm);
        }

        /// <summary>
        /// Builds one combined entitlement table for several employees. The same prm object is
        /// reused, and EmpNo and BenefitScheme are overwritten on each pass, so afterwards prm
        /// holds the last employee's values. When ShowTrans is set, the transactions of every
        /// entitlement are merged and handed back through prm.Trans as a second output. If no
        /// entitlement carried transactions, prm.Trans ends up null.
        /// </summary>
        public DataTable GetEntitlement(EntitlementQueryItem prm, List<string> empNos) {
            var managerTemplate = new TemplateManager(CredentialToken);
            var dt = managerTemplate.GetTemplateEntitlement(true, false);
            DataTable dtAllTrans = null;
            foreach (var empNo in empNos) {
                prm.EmpNo = empNo;
                // The benefit scheme is looked up per employee and per prm.Date, because GetEnts
                // filters claim codes and scheme limits by it.
                prm.BenefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(prm.EmpNo, prm.Date);
                List<EntitlementItem> ents = GetEnts(prm);
                DataTable dtByEmp = GetEntitlement(prm, ents);
                // Per-employee tables that are null, because GetEnts returned null, or empty are
                // skipped, so employees without claim codes or limits add no rows.
                if (dtByEmp != null && dtByEmp.Rows.Count > 0) DataUtil.CopyData(dt, dtByEmp);
                if (prm.ShowTrans && ents != null) foreach (EntitlementItem entitlementItem in ents) {
                    // The merged transaction table takes its schema from the first entitlement's
                    // Trans. Every later set is imported row by row into that schema.
                    if (dtAllTrans == null) dtAllTrans = entitlementItem.Trans.Clone();
                    foreach (DataRow dr in entitlementItem.Trans.Rows) dtAllTrans.ImportRow(dr);
                }
            }
            // After all employees are copied, the table is reshaped against the second template
            // variant, with true as both arguments, so the returned columns follow that template
            // and not the one used while collecting.
            var dtTemplate = managerTemplate.GetTemplateEntitlement(true, true);
            DataUtil.ReGenerateTable(ref dt, dtTemplate);
            prm.Trans = prm.ShowTrans ? dtAllTrans : prm.Trans;
            return dt;
        }

        /// <summary>
        /// Flattens entitlements into the template's display columns, one row per item. A null list
        /// gives null, and an empty list gives the empty template. The template is created with
        /// prm.IsAppendEmpCol, so the employee columns written below exist only when that same flag
        /// is set.
        /// </summary>
        public DataTable GetEntitlement(EntitlementQueryItem prm, List<EntitlementItem> ents) {
            if (ents == null) return null;
            var managerTemplate = new TemplateManager(CredentialToken, ClaimToken);
            var dt = managerTemplate.GetTemplateEntitlement(prm.IsAppendEmpCol, false);
            foreach (EntitlementItem ent in ents) {
                DataRow dr = dt.NewRow();
                dr["Claim Code"] = ent.ClaimCode.ClaimCode;
                dr["Claim Description"] = ent.ClaimCode.TemplateDescription;
                dr["Benefit Scheme"] = ent.BenefitScheme;
                dr["Entitlement"] = ent.Entitlement;
                dr["YTD Used"] = ent.Taken;
                dr["Current Month Used"] = ent.MonthlyTaken;
                dr["Balance"] = ent.Balance;
                dr["Pending"] = ent.Pending;
                dr["Bring Forward"] = ent.BringForward;
                dr["Bonus"] = ent.Bonus;
                if (prm.IsEnableRangeEntitlement) {
                    // Range and dependant codes are translated to display text through the
                    // Resource lists. SingleOrDefault leaves the cell null when a code has no
                    // entry.
                    dr["Range Type"] = Resource.GetRangeEntType.Where(o => o.Key == ent.RangeType).Select(o => o.Value).SingleOrDefault();
                    dr["Block Year"] = ent.BlockYearNo;
                    dr["Start Date"] = ent.StartDate.ToString("dd/MM/yyyy");
                    dr["End Date"] = ent.EndDate.ToString("dd/MM/yyyy");
                    dr["Dependant Type"] = Resource.GetDependantType.Where(o => o.Key == ent.DependantType).Select(o => o.Value).SingleOrDefault();
                    // Only dependant-split entries carry a Dependant, so group rows leave the
                    // three dependant columns empty.
                    if (ent.Dependant != null) {
                        dr["Dependant Name"] = ent.Dependant.Name;
                        dr["Dependant Nric"] = ent.Dependant.IcNo;
                        dr["Dependant Relationship"] = ent.Dependant.Relationship;
                    }
                }
                if (prm.IsAppendEmpCol) {
                    dr["EMP_NO"] = ent.Employee.EmpNo;
                    dr["EMP_NAME"] = ent.Employee.EmpName;
                    dr["DEPARTMENT_CODE"] = ent.Employee.DepartmentCode;
                    dr["DEPARTMENT_DESC"] = ent.Employee.DepartmentName;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Flattens sub-claim entitlements into the sub-claim template, one row per item. A null
        /// list gives null.
        /// </summary>
        public DataTable GetSubClaimEntitlement(EntitlementQueryItem prm, List<SubEntitlementItem> subs) {
            if (subs == null) return null;
            var managerTemplate = new TemplateManager(CredentialToken, ClaimToken);
            DataTable dt = managerTemplate.GetTemplateSubClaimEntitlement();
            foreach (SubEntitlementItem subClaim in subs) {
                DataRow dr = dt.NewRow();
                dr["Claim Code"] = subClaim.SubClaim.ClaimCode;
                dr["Sub Claim Code"] = subClaim.SubClaim.Code;
                dr["Sub Claim Description"] = subClaim.SubClaim.Desc;
                dr["Method"] = subClaim.Method;
                dr["Entitlement"] = subClaim.Entitlement;
                dr["Used"] = subClaim.Taken;
                dr["Balance"] = subClaim.Balance;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Reads adjustment rows for one employee and claim code for both the given year and the
        /// previous year. The previous year is needed because GetEnt looks up the prior year's
        /// adjustment for financial-year claim codes early in the year. When id is given, it is
        /// passed as NotId so that record is left out of the result.
        /// </summary>
        public DataTable GetAdjustEntitlement(int year, string empNo, string claimCode, int? id = null) {
            var prm = new EmpClaimParam {
                Field = EmpClaimParam.Fields.Full,
                Query = {
                    NotId = id,
                    InYear = new List<int?> { year, year - 1 },
                    EmpNo = empNo,
                    ClaimCode = claimCode
                }
            };
            return Get<EmpClaimEntity>(prm, "AdjustEntitlementData");
        }

        /// <summary>
        /// Multi-employee variant for a single year. It adds the role-based sub-query resolved from
        /// the role query code for "claim", so only rows allowed by the caller's role expression
        /// come back.
        /// </summary>
        public DataTable GetAdjustEntitlement(int year, List<string> empNos, List<string> claimCodes) {
            string roleCode = ClaimToken.Role.GetRoleQueryCode(CredentialToken.Role, "claim");
            string roleQuery = new QueryManager(CredentialToken).GetExpression(roleCode);
            var prm = new EmpClaimParam {
                Field = EmpClaimParam.Fields.Full,
                Base = { SubQuery = roleQuery },
                Query = {
                    Year = year,
                    InEmpNo = empNos,
                    InClaimCode = claimCodes
                },
                Emp = new EmpItem()
            };
            return new EmpClaimHandler(CredentialToken).Get(prm, "AdjustEntitlementData");
        }

        /// <summary>
        /// Yearly entitlement rows for one employee and year, limited to rows with a null sub
        /// claim. GetEnts uses this table in place of the scheme limits when yearly entitlement is
        /// on. GetEnt then also reads its BONUSAMT and BF columns.
        /// </summary>
        public DataTable GetYearlyEntitlement(int year, string empNo) {
            var prm = new MedEntParam {
                Field = MedEntParam.Fields.Full,
                Query = {
                    Year = year,
                    EmpNo = empNo,
                    IsNullSubClaim = true
                }
            };
            return Get<MedEntEntity>(prm, "EmpMaxClaimData");
        }

        /// <summary>
        /// Returns a flat table for one employee. period is expected as "yyyyMM": the first four
        /// characters give the year and the next two the month, with day 1. A null or empty period
        /// means today. Any other value must have at least six characters, or Substring throws.
        /// Bonus and bring-forward are switched off here, so GetEnt does not fill them.
        /// </summary>
        public DataTable GetClaimsEntitlement(string company, string empNo, string period) {
            var prm = new EntitlementQueryItem {
                EmpNo = empNo,
                CompanyName = company,
                LoginDate = string.IsNullOrEmpty(period) ? DateTime.Now.Date : new DateTime(period.Substring(0, 4).ToInt(), period.Substring(4, 2).ToInt(), 1),
                ShowBonus = false,
                ShowBringForward = false,
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = ClaimToken.ShowCurrentMonthTaken,
                ShowTaken = true
            };
            prm.BenefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(prm.EmpNo, prm.Date);
            List<EntitlementItem> ents = GetEnts(prm);
            DataTable dt = CreateTable();
            // A null or empty entitlement list still returns the empty column layout from
            // CreateTable, never null.
            if (ents != null && ents.Count > 0) {
                foreach (EntitlementItem ent in ents) {
                    DataRow dr = dt.NewRow();
                    dr = GetEntDataRow(ent, dr);
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// Loads every shared input once and builds the entitlement list. It returns null, not an
        /// empty list, when the employee has no claim codes or the max-claim table has no rows.
        /// Callers must test for null. The family manager is loaded through LoadDll and cast to
        /// IFamilyManager. Family rows are read only in range mode, where dependant splits need
        /// them.
        /// </summary>
        public List<EntitlementItem> GetEnts(EntitlementQueryItem prm) {
            List<ClaimCodeItem> claimCodes = new CodeHandler(CredentialToken).GetClaimCode(prm.EmpNo, prm.BenefitScheme, prm.ClaimCode, prm.IgnorePrefixCode).ToCollection<ClaimCodeItem>().ToList();
            if (!claimCodes.Any()) return null;
            EmployeeEntity emp = new EmployeeHandler(CredentialToken).Get(prm.EmpNo).ToClass<EmployeeEntity>();
            IFamilyManager familyManager = (IFamilyManager)new FamilyManager(CredentialToken, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
            List<FamilyEntity> fams = prm.IsEnableRangeEntitlement ? familyManager.Get(prm.EmpNo).ToCollection<FamilyEntity>().ToList() : null;
            // In yearly mode the limits come from the employee's yearly rows for prm.Date.Year.
            // Otherwise they come from the scheme rows. Either way GetEnt filters this table per
            // claim code.
            DataTable dtMaxClaim = prm.IsEnableYearlyEntitlement ? GetYearlyEntitlement(prm.Date.Year, prm.EmpNo) : Get(prm.BenefitScheme, prm.ClaimCode);
            if (dtMaxClaim.Rows.Count == 0) return null;
            DataTable dtAdjust = prm.IsEnableAdjustEntitlement ? GetAdjustEntitlement(prm.Date.Year, prm.EmpNo, prm.ClaimCode) : null;
            // One transaction table for the employee and the query's claim code is shared by every
            // GetEnt call. Amounts are then filtered in memory per code, dependant and period.
            DataTable dtTrans = new MedicalHandler(CredentialToken).Get(new MedicalParam { Field = MedicalParam.Fields.EmpClaimCode, Query = { EmpNo = prm.EmpNo, ClaimCode = prm.ClaimCode } });
            var ents = new List<EntitlementItem>();
            foreach (ClaimCodeItem claimCode in claimCodes) {
                // In range mode the group entitlement is added first. Extra entries follow by
                // dependant type: "S" adds none, "PF" adds a self entry and a dependants entry,
                // and "PI" adds one entry per family member registered for the claim code.
                if (prm.IsEnableRangeEntitlement) {
                    EntitlementItem entGrp = GetEnt(prm, claimCode, emp, dtMaxClaim, dtAdjust, dtTrans);
                    if (entGrp == null) continue;
                    ents.Add(entGrp);
                    switch (entGrp.DependantType) {
                        case "S":
                            break;
                        case "PF":
                            ents.Add(GetEnt(prm, claimCode, emp, dtMaxClaim, dtAdjust, dtTrans, "S"));
                            ents.Add(GetEnt(prm, claimCode, emp, dtMaxClaim, dtAdjust, dtTrans, "D"));
                            break;
                        case "PI":
                            // This continue sits inside the switch, so it skips to the next claim
                            // code. A "PI" group entry is still kept when the employee has no
                            // family rows.
                            if (fams == null || !fams.Any()) continue;
                            var famCs = familyManager.Get(prm.EmpNo, claimCode.ClaimCode).ToCollection<FamilyEntity>().ToList();
                            if (famCs.Count > 0) ents.AddRange(famCs.Select(dependant => GetEnt(prm, claimCode, emp, dtMaxClaim, dtAdjust, dtTrans, "D", dependant)));
                            break;
                    }
                } else {
                    ents.Add(GetEnt(prm, claimCode, emp, dtMaxClaim, dtAdjust, dtTrans));
                }
            }
            return ents;
        }

        /// <summary>
        /// Builds one entitlement for a claim code. A null dependancy means the main or group
        /// entry, "S" means the self part and "D" means the dependants part. family picks one
        /// person for "PI". The defaults below (block 1, "SERVICE_YEAR", "S", "SD") apply when
        /// range entitlement is off. It returns null when the max-claim table has no row for the
        /// code.
        /// </summary>
        public EntitlementItem GetEnt(EntitlementQueryItem prm, ClaimCodeItem claimCode, EmployeeEntity emp, DataTable dtMaxClaim, DataTable dtAdjust, DataTable dtTrans,
            string dependancy = null, FamilyEntity family = null) {
            var block = 1;
            string rangeType = "SERVICE_YEAR", dependantType = "S", dependancyType = "SD";
            var startDate = DateTime.MinValue;
            var endDate = DateTime.MinValue;
            var row = dtMaxClaim.AsDataView();
            // Rows for the claim code are sorted by MAX_CLAIM descending, so row[0] is the highest
            // limit when several rows match. Bonus and bring-forward are read from that same top
            // row.
            row.RowFilter = "CLAIM_CODE='" + claimCode.ClaimCode + "'";
            row.Sort = "MAX_CLAIM DESC";
            if (row.Count == 0) return null;
            var maxClaim = row[0]["MAX_CLAIM"].ToDouble();
            if (prm.IsEnableRangeEntitlement) {
                // The range band is picked from only this code's rows. It supplies the range type,
                // dependant type and block length, and its split replaces the MAX_CLAIM read
                // above.
                MedSchEntity range = GetCurrentRangeEntitlement(prm.Date, row.ToTable(), prm.EmpNo);
                rangeType = range.RangeType;
                dependantType = range.DependantType;
                block = range.BlockYear.ToInt();
                maxClaim = GetRangeMaxClaim(range, dependancy);
                dependancyType = GetRangeDependancyType(range);
            }
            // When yearly entitlement is off, or yearly proration is on, the limit goes through
            // GetProrate. Otherwise it is replaced by the employee's yearly MAX_CLAIM for
            // prm.Date.Year, which also overrides any range-derived value.
            if (!prm.IsEnableYearlyEntitlement || prm.IsEnableYearlyEntitlementProrate)
                maxClaim = GetProrate(claimCode.ProrateMethod, prm.EmpNo, claimCode.ClaimCode, prm.BenefitScheme, prm.CompanyName, maxClaim, prm.Date, prm.FinancialYearStartMonth.ToInt());
            else maxClaim = GetYearlyMaxClaim(prm.EmpNo, claimCode.ClaimCode, prm.Date.Year);
            // Rounds to whole units, half away from zero: 250.5 becomes 251, and 250.49 becomes
            // 250. Adjustments applied next are not rounded.
            if (ClaimToken.EnableProrateRoundUp) maxClaim = Math.Round(maxClaim, 0, MidpointRounding.AwayFromZero);
            // Manual adjustments apply only to the main entry, never to the self or dependant
            // parts.
            if (prm.IsEnableAdjustEntitlement && dependancy == null) {
                int adjustEntitlementYear = prm.Date.Year;
                // For financial-year codes the adjustment year is the year the financial year
                // started. With start month 4, a prm.Date in month 2 uses the previous year, and
                // month 7 uses the current year.
                if (claimCode.ProrateMethod == "F") {
                    adjustEntitlementYear = prm.Date.Month >= ClaimToken.FinancialYearStartMonth ? prm.Date.Year : prm.Date.Year - 1;
                }
                DataRow[] drs = dtAdjust.Select("EMPCODE='" + prm.EmpNo + "' and MEDICAL_CODE='" + claimCode.ClaimCode + "' and [YEAR]=" + adjustEntitlementYear);
                // Only a single matching adjustment row replaces the limit with its ENTITLE value.
                // No match, or several matches, leaves the computed limit in place.
                if (drs.Length == 1) maxClaim = drs[0]["ENTITLE"].ToDouble();
            }
            // The period computed here bounds the taken and pending sums and is shown as Start
            // Date and End Date.
            GetDateRange(ref startDate, ref endDate, prm.Date, prm.EmpNo, prm.BenefitScheme, claimCode.ClaimCode, claimCode.ProrateMethod, block);
            var ent = new EntitlementItem {
                Employee = emp,
                ClaimCode = claimCode,
                BenefitScheme = prm.BenefitScheme,
                RangeType = rangeType,
                DependantType = dependantType,
                Dependancy = dependancy,
                BlockYearNo = block,
                StartDate = startDate,
                EndDate = endDate,
                MaxClaim = maxClaim,
                Entitlement = maxClaim >= MaxLimit ? "No Limit" : maxClaim.ToString("#,##0.00"),
            };
            // Sets DependancyQuery, the extra filter GetTrans and GetSubClaimAmount use to pick
            // transactions by the EE_DEP column. Self entries match the employee's NewIc or a
            // blank or null EE_DEP. Dependant entries match every other non-blank value. A main
            // "S" or "PF" entry gets no filter, so it counts all transactions.
            switch (dependantType) {
                case "S":
                case "PF":
                    if (string.IsNullOrEmpty(dependancy)) ent.DependancyType = dependancyType;
                    else {
                        if (dependancy == "S") {
                            ent.Dependant = new FamilyEntity {
                                Name = emp.EmpName,
                                IcNo = emp.NewIc,
                                Relationship = "SELF"
                            };
                            ent.DependancyQuery = "EE_DEP='" + emp.NewIc + "' or EE_DEP='' or EE_DEP is null";
                        }
                        else {
                            ent.Dependant = new FamilyEntity {
                                Relationship = "DEPENDANTS"
                            };
                            ent.DependancyQuery = "EE_DEP<>'" + emp.NewIc + "' and EE_DEP<>'' and EE_DEP is not null";
                        }
                    }
                    break;
                case "PI":
                    // A "PI" split entry with a family member filters to that member's IcNo.
                    // Without a family member, it gets neither a Dependant nor a filter.
                    if (!string.IsNullOrEmpty(dependancy)) {
                        if (family != null) {
                            ent.Dependant = family;
                            ent.DependancyQuery = "EE_DEP='" + family.IcNo + "'";
                        }
                        break;
                    }
                    // The main "PI" entry counts only the employee's own claims, because each
                    // family member gets a separate entry.
                    ent.Dependant = new FamilyEntity {
                        Name = emp.EmpName,
                        IcNo = emp.NewIc,
                        Relationship = "SELF"
                    };
                    ent.DependancyQuery = "EE_DEP='" + emp.NewIc + "' or EE_DEP='' or EE_DEP is null";
                    break;
            }
            // Sums run only when ShowTaken is set and transactions exist. Pending means not yet
            // approved with STATUS above 0, inside the period. Taken means approved inside the
            // period. Monthly means approved within the calendar month of LoginDate.
            if (prm.ShowTaken && dtTrans != null && dtTrans.Rows.Count > 0) {
                ent.Pending = GetClaimAmount(dtTrans, prm.EmpNo, claimCode.ClaimCode, ent.DependancyQuery, prm.LoginDate.ToDateTime(), startDate, endDate, false, true);
                ent.Taken = GetClaimAmount(dtTrans, prm.EmpNo, claimCode.ClaimCode, ent.DependancyQuery, prm.LoginDate.ToDateTime(), startDate, endDate, false, false);
                ent.MonthlyTaken = GetClaimAmount(dtTrans, prm.EmpNo, claimCode.ClaimCode, ent.DependancyQuery, prm.LoginDate.ToDateTime(), startDate, endDate, true, false);
            }
            // The balance deducts approved amounts only, not pending ones, and can go negative.
            // Unlimited entitlements report 0.
            ent.Balance = maxClaim >= MaxLimit ? 0 : ent.MaxClaim - ent.Taken;
            if (prm.ShowTrans) {
                // GetTrans also rewrites the DEPENDANT column of the matched rows inside the
                // shared dtTrans. When nothing matches, Trans becomes an empty table with
                // dtTrans's schema, so callers can always read it.
                DataRow[] drs = GetTrans(dtTrans, prm.EmpNo, claimCode.ClaimCode, ent.DependancyQuery, prm.LoginDate.ToDateTime(), startDate, endDate, false, false);
                ent.Trans = GetTrans(drs, ent);
                if (ent.Trans == null) ent.Trans = dtTrans.Clone();
            }
            // Sub-claim figures are built only for the main entry and may change its period, as
            // GetSubEnts explains.
            if (prm.ShowSubClaim && string.IsNullOrEmpty(dependancy)) ent.SubClaims = GetSubEnts(prm, ent, dtTrans);
            if (prm.IsEnableYearlyEntitlement && prm.ShowBonus && row.Count > 0) ent.Bonus = row[0]["BONUSAMT"].ToDouble();
            if (prm.IsEnableYearlyEntitlement && prm.ShowBringForward && row.Count > 0) ent.BringForward = row[0]["BF"].ToDouble();
            return ent;
        }

        /// <summary>
        /// Computes the single main entitlement for an employee and claim code as of
        /// CredentialToken.TerminatedDate. Single requires exactly one entry with a null
        /// Dependancy. It throws if there is none or more than one, and also if GetEnts returned
        /// null.
        /// </summary>
        public EntitlementItem GetEnt(string empNo, string claimCode) {
            var prm = new EntitlementQueryItem {
                EmpNo = empNo,
                ClaimCode = claimCode,
                CompanyName = CredentialToken.Company,
                LoginDate = CredentialToken.TerminatedDate,
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = ClaimToken.ShowCurrentMonthTaken,
                ShowBonus = ClaimToken.ShowEntitlementBonus,
                ShowBringForward = ClaimToken.ShowEntitlementBringForward,
                ShowSubClaim = false,
                ShowTaken = true
            };
            prm.BenefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(prm.EmpNo, prm.Date);
            List<EntitlementItem> ents = GetEnts(prm);
            return ents.Single(o => o.Dependancy == null);
        }

        /// <summary>
        /// Builds sub-claim entitlements for prm.ClaimCode and returns null when there are none.
        /// Sub claims that FilterSubClaim does not resolve for the scheme are skipped.
        /// </summary>
        public List<SubEntitlementItem> GetSubEnts(EntitlementQueryItem prm, EntitlementItem ent, DataTable dtTrans) {
            var managerCode = new CodeManager(CredentialToken);
            DataTable dt = managerCode.GetSubClaim(prm.ClaimCode);
            if (dt == null || dt.Rows.Count <= 0) return null;
            var subs = new List<SubEntitlementItem>();
            foreach (DataRow dr in dt.Rows) {
                var subClaim = dr["CODE"].ToTrim();
                SubClaimItem sub = managerCode.FilterSubClaim(dt, prm.BenefitScheme, prm.ClaimCode, subClaim);
                if (sub == null) continue;
                var x = new SubEntitlementItem {
                    SubClaim = sub,
                    Method = Resource.GetSubClaimMethod.Where(o => o.Key == sub.SubClaimMethod).Select(o => o.Value).SingleOrDefault()
                };
                // A sub claim with a block of more than one year recomputes the period and writes
                // it back into the parent entitlement. The parent's BlockYearNo and dates change,
                // and sub claims processed later use the new period.
                if (sub.BlockYear.ToInt() > 1) {
                    DateTime startDateSub = DateTime.MinValue;
                    DateTime endDateSub = DateTime.MinValue;
                    GetDateRange(ref startDateSub, ref endDateSub, prm.Date.ToDateTime(), prm.EmpNo, prm.BenefitScheme, prm.ClaimCode, ent.ClaimCode.ProrateMethod, sub.BlockYear.ToInt());
                    ent.BlockYearNo = sub.BlockYear.ToInt();
                    ent.StartDate = startDateSub;
                    ent.EndDate = endDateSub;
                }
                if (prm.ShowTaken) {
                    // A MaxLimit of 0 or less means unlimited: "No Limit" is shown, with a balance
                    // of 0.
                    x.Entitlement = sub.MaxLimit > 0 ? FormatUtil.GetDoubleFormat(sub.MaxLimit.ToTrim(), "") : "No Limit";
                    x.MaxLimit = sub.MaxLimit.ToDouble();
                    x.Taken = GetSubClaimAmount(dtTrans, prm.EmpNo, prm.ClaimCode, sub.Code, sub.SubClaimMethod, ent.DependancyQuery, prm.Date, ent.StartDate, ent.EndDate, false);
                    // The pending-inclusive sum counts every row with STATUS above 0 that was not
                    // rejected, so it also includes approved rows whose STATUS is positive.
                    x.TakenIncludePending = GetSubClaimAmount(dtTrans, prm.EmpNo, prm.ClaimCode, sub.Code, sub.SubClaimMethod, ent.DependancyQuery, prm.Date, ent.StartDate, ent.EndDate, true);
                    x.Balance = sub.MaxLimit > 0 ? x.MaxLimit - x.Taken : 0;
                    x.BalanceIncludePending = sub.MaxLimit > 0 ? x.MaxLimit - x.TakenIncludePending : 0;
                }
                subs.Add(x);
            }
            return subs;
        }

        /// <summary>
        /// Convenience overload that first resolves the employee's benefit scheme for the date.
        /// </summary>
        public MedSchEntity GetCurrentRangeEntitlement(DateTime date, string empNo, string claimCode) {
            string benefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(empNo, date);
            return GetCurrentRangeEntitlement(date, empNo, claimCode, benefitScheme);
        }

        /// <summary>
        /// Returns null when the scheme has no limit rows for the code. Otherwise it delegates to
        /// the band selection below.
        /// </summary>
        public MedSchEntity GetCurrentRangeEntitlement(DateTime date, string empNo, string claimCode, string benefitScheme) {
            DataTable dt = Get(benefitScheme, claimCode);
            if (dt == null || dt.Rows.Count == 0) return null;
            return GetCurrentRangeEntitlement(date, dt, empNo);
        }

        /// <summary>
        /// Measures the employee in the unit of the first row's RANGE_TYPE. AGE uses age at date.
        /// ANNIVERSARY uses anniversaries since hire. CONTRACT uses months since the placement
        /// start. Any other type uses the difference in calendar years from hire, so someone hired
        /// in year N has 3 in year N+3 whatever the month. It then picks the band whose FROM and TO
        /// bounds, both inclusive, contain that value.
        /// </summary>
        public MedSchEntity GetCurrentRangeEntitlement(DateTime date, DataTable dt, string empNo) {
            var year = -1;
            var empManager = new EmpManager(CredentialToken);
            EmployeeEntity emp = empManager.GetEmp(empNo, "COMPANY_CODE,DOB,HIRED_DATE");
            var rangeType = dt.Rows[0]["RANGE_TYPE"].ToTrim();
            switch (rangeType) {
                case "AGE":
                    year = AppUtil.ReturnAge(emp.Dob.ToDateTime(), date);
                    break;
                case "ANNIVERSARY":
                    year = AppUtil.ReturnAnniversary(emp.HiredDate.ToDateTime(), date);
                    break;
                case "CONTRACT":
                    DateTime dateFrom = DateTime.MinValue, dateTo = DateTime.MinValue;
                    empManager.GetEmpPlacementPeriod(empNo, date, ref dateFrom, ref dateTo);
                    // When no placement period is found, the value stays -1, which normally
                    // matches no band.
                    if (dateFrom != DateTime.MinValue && dateTo != DateTime.MinValue) year = AppUtil.ReturnContractMonth(dateFrom, date);
                    break;
                default:
                    year = date.Year - emp.HiredDate.ToDateTime().Year;
                    break;
            }
            DataRow[] drs = dt.Select(year + ">=FROM and " + year + "<=TO");
            // Only a single matching band counts. Its blank fields take the same defaults GetEnt
            // uses. No match, or overlapping bands, returns an empty MedSchEntity, not null.
            if (drs.Length == 1) {
                var medSch = drs.CopyToDataTable().ToClass<MedSchEntity>();
                medSch.BlockYear = medSch.BlockYear == null || medSch.BlockYear == 0 ? 1 : medSch.BlockYear;
                medSch.RangeType = string.IsNullOrEmpty(medSch.RangeType) ? "SERVICE_YEAR" : medSch.RangeType;
                medSch.DependantType = string.IsNullOrEmpty(medSch.DependantType) ? "S" : medSch.DependantType;
                return medSch;
            }
            return new MedSchEntity();
        }

        /// <summary>
        /// Produces a one-line summary. An entitlement of "1,000.00" with 250 taken gives "Ent.:
        /// 1,000.00 - Ytd.: 250.00 - Bal.: 750.00". For "No Limit" the balance is shown as "---".
        /// </summary>
        public string GetEntitlement(string empNo, string claimCode) {
            EntitlementItem ent = GetEnt(empNo, claimCode);
            return string.Format("Ent.: {0} - Ytd.: {1} - Bal.: {2}", ent.Entitlement, ent.Taken.ToString("#,##0.00"), ent.Entitlement.EqualsIngoreCase("NO LIMIT") ? "---" : ent.Balance.ToString("#,##0.00"));
        }

        /// <summary>
        /// A DependantClaim of 0 or less gives "SD". Otherwise the larger limit decides: MaxClaim
        /// 1000 with DependantClaim 400 gives "D", and MaxClaim 300 with DependantClaim 500 gives
        /// "S".
        /// </summary>
        public string GetRangeDependancyType(MedSchEntity scheme) {
            return (scheme.DependantClaim <= 0) ? "SD" : (scheme.MaxClaim > scheme.DependantClaim) ? "D" : "S";
        }

        /// <summary>
        /// Stamps DEPENDANT on the matched rows and copies them into a new table. The stamping
        /// writes to the rows of the source table itself. An empty array returns null. Dependant
        /// types other than "S" and "PF" are copied unchanged.
        /// </summary>
        public DataTable GetTrans(DataRow[] drs, EntitlementItem ent) {
            if (!drs.Any()) return null;
            switch (ent.DependantType) {
                case "S":
                    foreach (DataRow dr in drs) dr["DEPENDANT"] = null;
                    break;
                case "PF":
                    switch (ent.Dependancy) {
                        case "S":
                            foreach (DataRow dr in drs) dr["DEPENDANT"] = ent.Dependant.IcNo;
                            break;
                        case "D":
                            // The chained assignment sets the entitlement's Dependant.IcNo to
                            // "ALL" as well as every row's DEPENDANT.
                            foreach (DataRow dr in drs) dr["DEPENDANT"] = ent.Dependant.IcNo = "ALL";
                            break;
                        default:
                            foreach (DataRow dr in drs) dr["DEPENDANT"] = null;
                            break;
                    }
                    break;
            }
            return drs.CopyToDataTable();
        }

        /// <summary>
        /// Builds the DataTable filter for an employee, a claim code, an optional dependant
        /// sub-query in parentheses, and approval state. Dates are written as #M/d/yyyy# literals,
        /// the form DataTable expressions read as dates. Both bounds are inclusive.
        /// </summary>
        public DataRow[] GetTrans(DataTable dt, string empNo, string claimCode, string subQuery, DateTime loginDate, DateTime startDate, DateTime endDate,
            bool isMonthly, bool isPending) {
            string strQuery = "EMPCODE='" + empNo + "' and MEDICAL_CODE='" + claimCode + "' ";
            if (!string.IsNullOrEmpty(subQuery)) strQuery += "and (" + subQuery + ") ";
            strQuery += isPending ? "and CLAIM_APPROVED is null and STATUS>0 " : "and CLAIM_APPROVED=1 ";
            if (isMonthly) {
                // Monthly mode ignores startDate and endDate and spans the first to the last day
                // of loginDate's month. DaysInMonth handles 28-, 29-, 30- and 31-day months.
                strQuery += "and MEDICAL_DATE>=#" + new DateTime(loginDate.Year, loginDate.Month, 1).ToString("M/d/yyyy") + "# ";
                strQuery += "and MEDICAL_DATE<=#" + new DateTime(loginDate.Year, loginDate.Month, DateTime.DaysInMonth(loginDate.Year, loginDate.Month)).ToString("M/d/yyyy") + "# ";
            } else {
                strQuery += "and MEDICAL_DATE>=#" + startDate.ToString("M/d/yyyy") + "# ";
                strQuery += "and MEDICAL_DATE<=#" + endDate.ToString("M/d/yyyy") + "# ";
            }
            return dt.Select(strQuery);
        }

        /// <summary>
        /// Splits a band's limits for range entitlement. "S" and "PI" give DependantClaim to split
        /// entries and MaxClaim otherwise. For "PF" the main entry gets the larger limit and the
        /// parts share it: with Max 1000 and Dep 400, self gets 600 and dependants 400. With Max
        /// 300 and Dep 500, self gets 300 and dependants 200. Other types give 0.
        /// </summary>
        public double GetRangeMaxClaim(MedSchEntity scheme, string dependancy) {
            double maxClaim = 0;
            switch (scheme.DependantType) {
                case "S":
                case "PI":
                    if (!string.IsNullOrEmpty(dependancy)) maxClaim = scheme.DependantClaim.ToDouble();
                    else maxClaim = scheme.MaxClaim.ToDouble();
                    break;
                case "PF":
                    if (scheme.MaxClaim.ToDouble() > scheme.DependantClaim.ToDouble()) {
                        switch (dependancy) {
                            case "S":
                                maxClaim = scheme.MaxClaim.ToDouble() - scheme.DependantClaim.ToDouble();
                                break;
                            case "D":
                                maxClaim = scheme.DependantClaim.ToDouble();
                                break;
                            default:
                                maxClaim = scheme.MaxClaim.ToDouble();
                                break;
                        }
                    } else {
                        switch (dependancy) {
                            case "S":
                                maxClaim = scheme.MaxClaim.ToDouble();
                                break;
                            case "D":
                                maxClaim = scheme.DependantClaim.ToDouble() - scheme.MaxClaim.ToDouble();
                                break;
                            default:
                                maxClaim = scheme.DependantClaim.ToDouble();
                                break;
                        }
                    }
                    break;
            }
            return maxClaim;
        }

        /// <summary>
        /// Reads the first yearly limit row for the employee, code and year, or 0 when there is
        /// none.
        /// </summary>
        public double GetYearlyMaxClaim(string empNo, string claimCode, int year) {
            var prm = new MedEntParam {
                Field = MedEntParam.Fields.Limit,
                Query = {
                    Year = year,
                    EmpNo = empNo,
                    ClaimCode = claimCode
                }
            };
            var dt = Get<MedEntEntity>(prm, "YearlyEntitlementData");
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0]["MAX_CLAIM"].ToDouble() : 0;
        }

        /// <summary>
        /// Returns the prorated limit, rounded to two decimals, for example 333.3333 becomes
        /// 333.33. A termination date counts only when it falls in the receipt year, which selects
        /// the "_resigned" variant over "_prorated". When the scheme setting allows proration,
        /// reflection finds exactly one method on a type named Proration whose EntitlementKey
        /// attribute matches the variant name. That method is invoked on a new instance built with
        /// CredentialToken.
        /// </summary>
        public double GetProrate(string prorateMethod, string empNo, string claimCode, string benefitScheme, string companyName, double maxClaim, DateTime receiptDate, int financialYearStartMonth) {
            DateTime resignDate = new EmployeeHandler(CredentialToken).GetDate(empNo, "TERMINATION_DATE");
            if (resignDate.Year != receiptDate.Year) resignDate = DateTime.MinValue;
            string proRateType = resignDate != DateTime.MinValue ? "_resigned" : "_prorated";
            string attributeName = GetCompany(companyName, proRateType);
            if (IsProrate(benefitScheme, claimCode)) {
                var ass = Assembly.Load("Lorrerex.Solution.Claim.Business");
                Type type = ass.GetType("Lorrerex.Solution.Claim.Business.Validate.Proration");
                // Single throws unless exactly one tagged method matches the attribute name. The
                // arguments below must match that method's parameter order and types.
                MethodInfo method = ass.GetTypes().Where(t => t.Name.ToUpper().Trim() == "PRORATION")
                    .SelectMany(t => t.GetMethods(), (t, methodInfo) => new { @type = t, @methodInfo = methodInfo })
                    .Where(a => a.methodInfo.Name != "").Select(a => new { a, @customAttri = a.methodInfo.GetCustomAttributes(typeof(EntitlementKey), false) })
                    .Where(a => a.customAttri.Length > 0 && ((EntitlementKey)a.customAttri[0]).Name == attributeName).Select(a => a.a.methodInfo)
                    .Single();
                if (method != null)
                {
                    object[] p = { prorateMethod, empNo, maxClaim, receiptDate.Year, receiptDate, financialYearStartMonth };
                    maxClaim = method.Invoke(Activator.CreateInstance(type, new object[] { CredentialToken }), p).ToDouble();
                }
            }
            return Math.Round(maxClaim, 2);
        }

        /// <summary>
        /// Totals EMPLOYER_AMOUNT over the rows GetTrans selects, or 0 when none match.
        /// </summary>
        public double GetClaimAmount(DataTable dt, string empNo, string claimCode, string subQuery, DateTime loginDate, DateTime startDate, DateTime endDate, bool isMonthly, bool isPending) {
            DataRow[] drs = GetTrans(dt, empNo, claimCode, subQuery, loginDate, startDate, endDate, isMonthly, isPending);
            return drs.Length > 0 ? drs.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble()) : 0;
        }

        /// <summary>
        /// Totals EMPLOYER_AMOUNT for one sub claim, bounding the dates by the sub-claim method.
        /// "D" covers the login day. "M" and "PM" cover the login month. "Y", "O" and "BY" use the
        /// given period. Any other method applies no date bound. The dates are written as quoted
        /// dd/MM/yyyy text rather than the # literals used by GetTrans.
        /// </summary>
        public double GetSubClaimAmount(DataTable dt, string empNo, string claimCode, string subClaim, string subClaimMethod, string subQuery, DateTime loginDate, DateTime startDate, DateTime endDate, bool isPending) {
            string strQuery = "EMPCODE='" + empNo + "' and MEDICAL_CODE='" + claimCode + "' and SUBCODE='" + subClaim + "' ";
            if (!string.IsNullOrEmpty(subQuery)) strQuery += "and (" + subQuery + ") ";
            strQuery += isPending ? " and STATUS>0 AND REJECTED_LEVEL IS NULL " : "and CLAIM_APPROVED=1 ";
            switch (subClaimMethod) {
                case "D":
                    strQuery += "and MEDICAL_DATE='" + loginDate.ToString("dd/MM/yyyy") + "' ";
                    break;
                case "M":
                case "PM":
                    strQuery += "and MEDICAL_DATE>='01/" + loginDate.ToString("MM") + "/" + loginDate.ToString("yyyy") + "' ";
                    strQuery += "and MEDICAL_DATE<='" + DateTime.DaysInMonth(loginDate.Year, loginDate.Month) + "/" + loginDate.ToString("MM") + "/" + loginDate.ToString("yyyy") + "' ";
                    break;
                case "Y":
                case "O":
                case "BY":
                    strQuery += "and MEDICAL_DATE>='" + startDate.ToString("dd/MM/yyyy") + "' ";
                    strQuery += "and MEDICAL_DATE<='" + endDate.ToString("dd/MM/yyyy") + "' ";
                    break;
            }
            DataRow[] drs = dt.Select(strQuery);
            return drs.Length > 0 ? drs.Sum(o => o["EMPLOYER_AMOUNT"].ToDouble()) : 0;
        }

        /// <summary>
        /// Sets the entitlement period. "F" gives the financial year containing the receipt month,
        /// "C" gives the calendar year, and other methods keep the values passed in. Range
        /// entitlement can then replace these with an anniversary block or the placement period.
        /// Otherwise, blocks longer than one year go through GetDefaultDates. block is raised to at
        /// least 1.
        /// </summary>
        public void GetDateRange(ref DateTime startDate, ref DateTime endDate, DateTime receiptDate, string empNo, string benefitScheme, string claimCode, string prorateMethod, int block) {
            block = block < 1 ? 1 : block;
            int year = receiptDate.Year;
            string period = receiptDate.ToString("yyyyMM");
            switch (prorateMethod) {
                case "F":
                    startDate = AppUtil.ReturnFinancialYearFrom(period, ClaimToken.FinancialYearStartMonth);
                    endDate = AppUtil.ReturnFinancialYearTo(startDate);
                    break;
                case "C":
                    startDate = new DateTime(year, 1, 1);
                    endDate = new DateTime(year, 12, 31);
                    break;
            }
            if (ClaimToken.EnableRangeEntitlement) {
                // The range band is looked up again here from the database rather than taken from
                // GetEnt. It costs another scheme and employee read per call.
                MedSchEntity range = GetCurrentRangeEntitlement(receiptDate, empNo, claimCode, benefitScheme);
                switch (range.RangeType) {
                    case "ANNIVERSARY":
                        var datetype = ClaimToken.BlockYearDateType.Split('.');
                        // The block-year date type has the form "SOURCE.FIELD". A "MEDICAL" source
                        // hands anniversary periods to GetDefaultDates.
                        if (datetype[0] == "MEDICAL") {
                            GetDefaultDates(empNo, claimCode, block, receiptDate, ref startDate, ref endDate); 
                            return;
                        }
                        var sdate = new EmployeeHandler(CredentialToken).GetDate(empNo, "HIRED_DATE");
                        startDate = sdate;
                        endDate = sdate.AddYears(block).AddDays(-1);
                        // Steps forward from the hire date in block-year steps while the step date
                        // has not passed the receipt. With block 2 and a receipt five years after
                        // hire, the period starts at hire plus 4 years and ends a day before hire
                        // plus 6. A receipt before hire keeps the first block.
                        while (sdate <= receiptDate) {
                            sdate = sdate.AddYears(block);
                            if (sdate <= receiptDate) {
                                startDate = sdate;
                                endDate = sdate.AddYears(block).AddDays(-1);
                            }
                        }
                        return;
                    case "CONTRACT":
                        new EmpManager(CredentialToken).GetEmpPlacementPeriod(empNo, receiptDate, ref startDate, ref endDate);
                        return;
                }
          }
            
            // For one-year blocks the "F" or "C" dates set above are final.
            if (block == 1) return; 
            GetDefaultDates(empNo, claimCode, block, receiptDate, ref startDate, ref endDate);    
        }

        /// <summary>
        /// Computes a block period anchored on a date field named by BlockYearDateType, which needs
        /// a "." and a field name after it. Sources other than "EMPLOYEE" and "MEDICAL" leave the
        /// dates unchanged.
        /// </summary>
        private void  GetDefaultDates(string empNo, string claimCode, int block, DateTime receiptDate, ref DateTime startDate, ref DateTime endDate) {
            var datetype = ClaimToken.BlockYearDateType.Split('.');
            string sdate;
            switch (datetype[0])
            {
                case "EMPLOYEE":
                    startDate = new EmployeeHandler(CredentialToken).GetDate(empNo, datetype[1]);
                    // When block years run by calendar year, the anchor is moved to 1 January of
                    // its year.
                    startDate = ClaimToken.EnableBlockYearByYear ? new DateTime(startDate.Year, 1, 1) : startDate;
                    endDate = startDate.AddYears(block).AddDays(-1);
                    // Advances whole blocks until the receipt falls on or before the end date.
                    // With block 3 anchored at the start of year N, a receipt in year N+4 gives
                    // years N+3 to N+5. It never moves back for receipts before the anchor.
                    while (receiptDate.Date > endDate.Date)
                    {
                        startDate = startDate.AddYears(block);
                        endDate = startDate.AddYears(block).AddDays(-1);
                    }
                    break;
                case "MEDICAL":
                    // The medical source is snapped to 1 January, and a blank value falls back to
                    // the current date. Only one block is produced, without advancing toward the
                    // receipt date.
                    sdate = new MedicalHandler(CredentialToken).GetEmpMedicalField(empNo, claimCode, datetype[1]);
                    startDate = string.IsNullOrEmpty(sdate) ? DateTime.Now : sdate.ToDateTime();
                    startDate = new DateTime(startDate.Year, 1, 1);
                    endDate = startDate.AddYears(block).AddDays(-1);
                    break;
            }
        }
        /// <summary>
        /// Alternative period calculation. With range entitlement, "ANNIVERSARY" and "CONTRACT"
        /// work as in GetDateRange, and other types extend the "F" or "C" year by block minus one
        /// years. Without it, the number of completed blocks since the anchor date sets the start.
        /// The end here is exactly block years later, without subtracting a day.
        /// </summary>
        public void GetDateRangeOld(ref DateTime startDate, ref DateTime endDate, DateTime receiptDate, string empNo, string benefitScheme, string claimCode, string prorateMethod, int block) {
            if (ClaimToken.EnableRangeEntitlement) {
                int year = receiptDate.Year;
                string period = receiptDate.ToString("yyyyMM");
                MedSchEntity range = GetCurrentRangeEntitlement(receiptDate, empNo, claimCode, benefitScheme);
                switch (range.RangeType) {
                    case "ANNIVERSARY":
                        DateTime sDate = new EmployeeHandler(CredentialToken).GetDate(empNo, "HIRED_DATE");
                        startDate = sDate;
                        endDate = sDate.AddYears(block).AddDays(-1);
                        while (sDate <= receiptDate) {
                            sDate = sDate.AddYears(block);
                            if (sDate <= receiptDate) {
                                startDate = sDate;
                                endDate = sDate.AddYears(block).AddDays(-1);
                            }
                        }
                        break;
                    case "CONTRACT":
                        new EmpManager(CredentialToken).GetEmpPlacementPeriod(empNo, receiptDate, ref startDate, ref endDate);
                        break;
                    default:
                        if (prorateMethod.Equals("F")) {
                            startDate = AppUtil.ReturnFinancialYearFrom(period, ClaimToken.FinancialYearStartMonth);
                            endDate = AppUtil.ReturnFinancialYearTo(startDate);
                        }
                        else {
                            startDate = new DateTime(year, 1, 1);
                            endDate = new DateTime(year, 12, 31);
                        }
                        if (block > 1) endDate = endDate.AddYears(block - 1);
                        break;
                }
            } else {
                DateTime empDateType = DateTime.MinValue;
                string[] sDate = ClaimToken.BlockYearDateType.Split('.');
                if (sDate[0].Equals("EMPLOYEE")) {
                    empDateType = new EmployeeHandler(CredentialToken).GetDate(empNo, sDate[1]);
                }
                else if (sDate[0].Equals("MEDICAL")) {
                    string medDateType = new MedicalHandler(CredentialToken).GetEmpMedicalField(empNo, claimCode, sDate[1]);
                    empDateType = string.IsNullOrEmpty(medDateType) ? DateTime.Now : medDateType.ToDateTime();
                }
                // The year difference is taken between 1 January dates when block years run by
                // calendar year, and between the exact dates otherwise. Integer division then
                // gives the number of completed blocks.
                long diffDate = ClaimToken.EnableBlockYearByYear ? DateUtil.DateDiff(DateInterval.Year, new DateTime(empDateType.Year, 1, 1), new DateTime(receiptDate.Year, 1, 1)) : DateUtil.DateDiff(DateInterval.Year, empDateType.Date, receiptDate.Date);
                long diff = diffDate / block;
                var i = (int)diff;
                startDate = empDateType;
                if (i < 1) endDate = startDate.AddYears(block);
                else {
                    startDate = startDate.AddYears(i * block);
                    endDate = startDate.AddYears(block);
                }
            }
        }

        /// <summary>
        /// Builds the attribute name used by GetProrate. The company name is compared
        /// case-insensitively to one fixed name, which gives its own prefix. Any other company
        /// gives "standard", so for example "standard_prorated".
        /// </summary>
        public string GetCompany(string company, string text) {
            var entItem = company.ToUpper().Equals("TELRATRA") ? "telratra" : "standard";
            entItem = entItem + text;
            return entItem;
        }

        /// <summary>
        /// Reads the scheme and claim-code business setting with key 5 as a boolean. No settings,
        /// or no row for that key, means no proration.
        /// </summary>
        public bool IsProrate(string benefitScheme, string claimCode) {
            var managerLogic = new BusinessLogicManager(CredentialToken);
            DataTable dt = managerLogic.GetAllSettingKey(benefitScheme, claimCode);
            if (dt != null && dt.Rows.Count > 0) {
                DataRow[] drs = dt.Select("SETTINGKEY=5");
                if (drs.Length != 0) return drs[0]["SETTINGVALUE"].ToBoolean();
            }
            return false;
        }

        /// <summary>
        /// Flat layout for GetClaimsEntitlement. Columns added by name only are string columns, so
        /// numbers and dates are stored as text.
        /// </summary>
        private DataTable CreateTable() {
            var dt = new DataTable();
            dt.Columns.Add("EMP_NO");
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("BENEFIT_SCHEME");
            dt.Columns.Add("DEPARTMENT_CODE");
            dt.Columns.Add("DEPARTMENT_DESC");
            dt.Columns.Add("CLAIM_CODE");
            dt.Columns.Add("CLAIM_DESC");
            dt.Columns.Add("ENTITLEMENT");
            dt.Columns.Add("MAX_CLAIM");
            dt.Columns.Add("PENDING");
            dt.Columns.Add("TAKEN");
            dt.Columns.Add("MONTHLY_TAKEN");
            dt.Columns.Add("BALANCE");
            dt.Columns.Add("BRING_FORWARD");
            dt.Columns.Add("BONUS");
            dt.Columns.Add("RANGE_TYPE");
            dt.Columns.Add("BLOCK_YEAR");
            dt.Columns.Add("START_DATE");
            dt.Columns.Add("END_DATE");
            dt.Columns.Add("DEPENDANT_TYPE");
            return dt;
        }

        /// <summary>
        /// Copies one entitlement into a CreateTable row. Unlike the template table, the range type
        /// stays a raw code, while the dependant type is translated through Resource. ent.Employee
        /// must be set.
        /// </summary>
        private DataRow GetEntDataRow(EntitlementItem ent, DataRow dr) {
            dr["EMP_NO"] = ent.Employee.EmpNo;
            dr["EMP_NAME"] = ent.Employee.EmpName;
            dr["BENEFIT_SCHEME"] = ent.BenefitScheme;
            dr["DEPARTMENT_CODE"] = ent.Employee.DepartmentCode;
            dr["DEPARTMENT_DESC"] = ent.Employee.DepartmentName;
            dr["CLAIM_CODE"] = ent.ClaimCode.ClaimCode;
            dr["CLAIM_DESC"] = ent.ClaimCode.TemplateDescription;
            dr["ENTITLEMENT"] = ent.Entitlement;
            dr["MAX_CLAIM"] = ent.MaxClaim;
            dr["PENDING"] = ent.Pending;
            dr["TAKEN"] = ent.Taken;
            dr["MONTHLY_TAKEN"] = ent.MonthlyTaken;
            dr["BALANCE"] = ent.Balance;
            dr["BRING_FORWARD"] = ent.BringForward;
            dr["BONUS"] = ent.Bonus;
            dr["RANGE_TYPE"] = ent.RangeType;
            dr["BLOCK_YEAR"] = ent.BlockYearNo;
            dr["START_DATE"] = ent.StartDate.ToString("dd/MM/yyyy");
            dr["END_DATE"] = ent.EndDate.ToString("dd/MM/yyyy");
            dr["DEPENDANT_TYPE"] =  Resource.GetDependantType.Where(o => o.Key == ent.DependantType).Select(o => o.Value).SingleOrDefault();
            return dr;
        }

        #endregion
    }
}
