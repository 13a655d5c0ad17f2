/*
 * Looks up and maintains claim code records through the base manager's Get, Update and Delete
 * methods. Each lookup builds a CodeParam: Field selects the result columns and Query holds the
 * filters. It then calls Get and either returns the table or reads one trimmed column from the
 * first row. GlobalUpdateCode and GlobalDeleteCode carry a claim code rename or removal across
 * many related entity types, one call after another, with the same audit flag. Any failure is
 * wrapped in a CustomException stored on the manager. FilterSubClaim narrows an already-loaded
 * sub-claim table, using IsSubClaimWithBenefitScheme to decide whether the benefit scheme must
 * also match.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Entities;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Tokens;
using CodeEntity = Lorrerex.Solution.Claim.Core.Entities.CodeEntity;


namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Claim-module manager built on BaseManager; the credential token given to the constructor is
    /// passed to the base and reused when a BenefitSchemeManager is created during deletes.
    /// </summary>
    public class CodeManager : BaseManager
    {
        #region CONSTRUCTOR / DESTRUCTOR


        #region [CodeManager]
        /// <summary>
        /// CodeManager constructor.
        /// </summary>
        public CodeManager(CredentialToken credentialToken)
            : base(credentialToken)
        {



        }
        #endregion
        #endregion CONSTRUCTOR / DESTRUCTOR


        #region PUBLIC METHODS


        #region [GetAllCode]
        /// <summary>
        /// Get all code data.
        /// </summary>
        /// <returns>A DataTable containing the list of code entities.</returns>
        /// <remarks>
        /// 
        /// [Code][Category]
        /// 
        /// </remarks>
        public DataTable GetAllCode()
        {

            // The only query here that filters through CategoryCodeAll; no MED or SUB Category is
            // fixed, and Field CodeCategory picks the column set.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.CodeCategory,
                Query =
                {
                    CategoryCodeAll = "Claim"
                }
            };

            // The table is returned unchanged, so callers may receive null or an empty table and
            // must check for both.
            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            return result;
        }
        #endregion


        #region [GetClaimCode]
        /// <summary>
        /// Get claim code data.
        /// </summary>
        /// <returns>A DataTable containing the list of code entities.</returns>
        /// <remarks>
        /// 
        /// [Code][Desc]
        /// 
        /// </remarks>
        public DataTable GetClaimCode()
        {

            // Only MED category rows, sorted by code; no Field is set, so the column set is
            // whatever CodeParam uses by default.
            CodeParam param = new CodeParam
            {
                Query =
                {
                    Category = "MED"
                },
                OrderBy = CodeParam.OrderBys.Code
            };


            // Passes the name ClaimCodeData as a second argument to Get; GetSubClaim does the same
            // with its own name, while the other lookups call Get with the parameter alone.
            DataTable result = this.Get<CodeEntity, CodeParam>(param, "ClaimCodeData");

            return result;
        }
        #endregion


        #region [GetSubClaim]
        /// <summary>
        /// Get sub claim data.
        /// </summary>
        /// <returns>A DataTable containing the list of code entities.</returns>
        /// <remarks>
        /// 
        /// [mCode][MapClaimCode][MapBenefitScheme][EmployeeCategory][IncurredDateTo][IncurredDateFrom]
        /// 
        /// </remarks>
        public DataTable GetSubClaim(string claimCode = null)
        {

            // claimCode defaults to null and goes into Query.ClaimCode as given, next to the fixed
            // SUB category and code ordering.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.SubClaim,
                Query =
                {
                    Category = "SUB",
                    ClaimCode = claimCode
                },
                OrderBy = CodeParam.OrderBys.Code
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param,"SubClaimData");

            return result;
        }
        #endregion


        #region [GetTravelExpenseSetting]
        /// <summary>
        /// Get travel expense settings.
        /// </summary>
        /// <returns>A DataTable containing the list of code entities.</returns>
        public DataTable GetTravelExpenseSetting()
        {
            // Both request-form flags are set to true together with the MED category, so only rows
            // matching all three filters come back.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.TravelExpenseSetting,
                Query =
                {
                    Category = "MED",
                    IsRequestForm = true,
                    IsRequestExpForm = true
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // Unlike GetAllCode, an empty table is turned into null here, so callers only need a
            // null check.
            if (result != null && result.Rows.Count > 0)
			    return result;
			else
				return null;
        }
        #endregion

        #region [GetClaimCodeByTemplate]
        /// <summary>
        /// Get claim code by template.
        /// </summary>
        /// <returns>A string object containing the claim code.</returns>
        public string GetClaimCodeByTemplate(string templateName)
        {
            // Finds the MED code tied to a template file name; Field Code limits the result to the
            // code column.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query =
                {
                    Category = "MED",
                    TemplateFile = templateName
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // If several rows match the template, only the first row's CODE is used; no match
            // gives an empty string, not null.
            if (result != null && result.Rows.Count > 0)
				return result.Rows[0]["CODE"].ToTrim();
			else
				return string.Empty;
        }
        #endregion

        #region [GetCodeDesc]
        /// <summary>
        /// Get code desc.
        /// </summary>
        /// <returns>A string object containing the code description.</returns>
        public string GetCodeDesc(string code)
        {
            // Looks up a description by the record's own Code within MED; GetClaimCodeDesc uses
            // the ClaimCode filter instead.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Desc,
                Query =
                {
                    Category = "MED",
                    Code = code
                }
            };


            // Uses the single-type-argument Get overload, as does GetClaimCodeDesc, while every
            // other query here passes both CodeEntity and CodeParam.
            DataTable result = this.Get<CodeEntity>(param);

            // Returns the first row's DESC trimmed, or an empty string when nothing matches.
            if (result != null && result.Rows.Count > 0)
				return result.Rows[0]["DESC"].ToTrim();
			else
				return string.Empty;
        }
        #endregion


        #region [GetClaimCodeDesc]
        /// <summary>
        /// Get claim code desc.
        /// </summary>
        /// <returns>A string object containing the claim code description.</returns>
        public string GetClaimCodeDesc(string claimCode)
        {
            // Filters on ClaimCode rather than Code, so a different filter column is matched than
            // in GetCodeDesc even for the same input string.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Desc,
                Query =
                {
                    Category = "MED",
                    ClaimCode = claimCode
                }
            };


            DataTable result = this.Get<CodeEntity>(param);

            if (result != null && result.Rows.Count > 0)
				return result.Rows[0]["DESC"].ToTrim();
			else
				return string.Empty;
        }
        #endregion


        #region [GetChildCode]
        /// <summary>
        /// Get child code value.
        /// </summary>
        /// <returns>A string object containing child code.</returns>
        public string GetChildCode(string category, string code)
        {
            // Category comes from the caller rather than being fixed, so this works for any code
            // category; Field mMapRel selects the MAP_REL column.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.mMapRel,
                Query =
                {
                    Code = code,
                    Category = category
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // Returns null, not an empty string, when no row is found, unlike the other
            // single-value lookups in this class.
            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["MAP_REL"].ToTrim();
            else
                return null;
        }
        #endregion


        #region [GetClaimFlowGroup]
        /// <summary>
        /// Get claim flow group.
        /// </summary>
        /// <returns>A string object containing claim flow group.</returns>
        public string GetClaimFlowGroup(string claimCode)
        {
            // Flow group is read for a MED record matched by ClaimCode.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.FlowGroup,
                Query =
                {
                    Category = "MED",
                    ClaimCode = claimCode
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // The first row's FLOW_GROUP is returned trimmed; no match gives an empty string.
            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["FLOW_GROUP"].ToTrim();
            else
                return string.Empty;
        }
        #endregion

        #region [GetClaimFlowGroupByTransNo]
        /// <summary>
        /// Get claim flow group By TransNo.
        /// </summary>
        /// <returns>A string object containing claim flow group.</returns>
        public string GetClaimFlowGroupByTransNo(string transNo)
        {
            // Same flow group column as GetClaimFlowGroup, but the record is found through the
            // TransNoCode filter.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.FlowGroup,
                Query =
                {
                    Category = "MED",
                    TransNoCode = transNo
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["FLOW_GROUP"].ToTrim();
            else
                return string.Empty;
        }
        #endregion


        #region [GetClaimCodeProrateMethod]
        /// <summary>
        /// Get claim code prorate method.
        /// </summary>
        /// <returns>A string object containing prorate method.</returns>
        public string GetClaimCodeProrateMethod(string claimCode)
        {
            // Field Method selects the METHOD column for the MED record matched by ClaimCode.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Method,
                Query =
                {
                    Category = "MED",
                    ClaimCode = claimCode
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // Returns the first matching METHOD value trimmed, or an empty string.
            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["METHOD"].ToTrim();
            else
                return string.Empty;
        }
        #endregion


        #region [GetSubClaimDefaultValue]
        /// <summary>
        /// Get sub claim default value.
        /// </summary>
        /// <returns>A string object containing sub claim default value.</returns>
        public string GetSubClaimDefaultValue(string subCode, string claimCode)
        {
            // Needs both codes: the sub-claim Code and its ClaimCode within the SUB category, with
            // Field Percent selecting PERCENTS.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Percent,
                Query =
                {
                    Category = "SUB",
                    ClaimCode = claimCode,
                    Code = subCode
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // The percentage comes back as trimmed text, not a number; an empty string means no
            // row matched.
            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["PERCENTS"].ToTrim();
            else
                return string.Empty;
        }
        #endregion


        #region [GetSubCodeDefaultValue]
        /// <summary>
        /// Get sub code default value.
        /// </summary>
        /// <returns>A string object containing sub claim default value.</returns>
        public string GetSubCodeDefaultValue(string subCode, string claimCode = null)
        {
            // Filters through CategoryCode "Claim" instead of Category SUB, and claimCode is
            // optional, so a null claimCode is passed into the filter as is.
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.Percent,
                Query =
                {
                    CategoryCode = "Claim",
                    ClaimCode = claimCode,
                    Code = subCode
                }
            };


            // Reads the same PERCENTS column as GetSubClaimDefaultValue, differing only in the
            // filters above.
            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["PERCENTS"].ToTrim();
            else
                return string.Empty;
        }
        #endregion


        #region [GlobalUpdateCode]
        /// <summary>
        /// Renames a claim code everywhere it is stored; in each entity the property set to newCode
        /// is the new value and the Conditions select rows still holding oldCode. The audit flag is
        /// forwarded to every Update call.
        /// </summary>
        public bool GlobalUpdateCode(string oldCode, string newCode, bool audit = false, string currentLocation = null)
        {
            // If either code is null or empty no update runs, yet the method still returns true.
            if (!string.IsNullOrEmpty(oldCode) && !string.IsNullOrEmpty(newCode))
            {
                // Updates run in the order written; an exception from any of them stops the
                // remaining ones.
                try
                {
                    // Example: oldCode "A1", newCode "B2" sets ClaimCode to B2 on every MedEnt row
                    // whose ClaimCode is A1.
                    MedEntEntity medEntity = new MedEntEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    // The second argument is null in every Update call here, and the audit flag is
                    // passed through.
                    this.Update<MedEntEntity>(medEntity, null, audit);


                    MedSchEntity medSchEntity = new MedSchEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<MedSchEntity>(medSchEntity, null, audit);


                    EmpClaimEntity empClaimEntity = new EmpClaimEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<EmpClaimEntity>(empClaimEntity, null, audit);


                    // The shared approval entity stores the claim code in Category, so it is
                    // matched by Category, and Module "Claim" keeps rows of other modules with the
                    // same category value untouched.
                    Lorrerex.Solution.Shared.Entities.ApprovalEntity approvalEntity = new Lorrerex.Solution.Shared.Entities.ApprovalEntity
                    {
                        Category = newCode,
                        Conditions = new[] { new ConditionItem { Name = "Module", Value = "Claim" }, new ConditionItem { Name = "Category", Value = oldCode } }
                    };
                    this.Update<Lorrerex.Solution.Shared.Entities.ApprovalEntity>(approvalEntity, null, audit);

                    // The claim module's own ApprovalEntity, from a different namespace than the
                    // one above, holds the code in ClaimCode.
                    Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity claimApprovalEntity = new Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity>(claimApprovalEntity, null, audit);


                    // Only SUB category code rows whose MapClaimCode is the old code are moved to
                    // the new one; the claim's own code row is not changed by this method.
                    CodeEntity subClaimCodeEntity = new CodeEntity
                    {
                        MapClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "MapClaimCode", Value = oldCode }, new ConditionItem { Name = "Category", Value = "SUB" } }
                    };
                    this.Update<CodeEntity>(subClaimCodeEntity, null, audit);

 

                    // The remaining updates all use the same pattern: set ClaimCode to newCode
                    // where ClaimCode equals oldCode.
                    GlMappingEntity glMappingEntity = new GlMappingEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<GlMappingEntity>(glMappingEntity, null, audit);


                    GroupFieldEntity groupFieldEntity = new GroupFieldEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<GroupFieldEntity>(groupFieldEntity, null, audit);


                    // Mail CC routes, mail routes and mail templates are each renamed separately
                    // because each is its own entity type.
                    MailCcRouteEntity mailCcRouteEntity = new MailCcRouteEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<MailCcRouteEntity>(mailCcRouteEntity, null, audit);


                    MailRouteEntity mailRouteEntity = new MailRouteEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<MailRouteEntity>(mailRouteEntity, null, audit);


                    MailTemplateEntity mailTemplateEntity = new MailTemplateEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<MailTemplateEntity>(mailTemplateEntity, null, audit);


                    SupAccessEntity supAccessEntity = new SupAccessEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<SupAccessEntity>(supAccessEntity, null, audit);


                    // Settings and travel settings come last, so any earlier failure leaves them
                    // with the old code.
                    SettingEntity settingEntity = new SettingEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<SettingEntity>(settingEntity, null, audit);



                    TravelSettingEntity travelSettingEntity = new TravelSettingEntity
                    {
                        ClaimCode = newCode,
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = oldCode } }
                    };
                    this.Update<TravelSettingEntity>(travelSettingEntity, null, audit);
                }
                catch (Exception exception)
                {
                    // Any exception is wrapped with ExceptionType UpdateException and kept in
                    // this.CustomException before it is thrown, so the manager holds the last
                    // failure.
                    this.CustomException = new Lorrerex.Shared.Items.CustomException
                    {
                        Exception = exception,
                        ExceptionType = Lorrerex.Shared.Items.ExceptionType.UpdateException,
                    };

                    throw this.CustomException;
                }
            }

            // Reached only when nothing was thrown, whether or not any updates ran.
            return true;
        }
        #endregion


        #region [GlobalDeleteCode]
        /// <summary>
        /// Removes every record tied to a claim code across the same entity types as
        /// GlobalUpdateCode, plus benefit schemes through BenefitSchemeManager. An empty claimCode
        /// deletes nothing and still returns true.
        /// </summary>
        public bool GlobalDeleteCode(string claimCode, bool audit = false, string currentLocation = null)
        {
            if (!string.IsNullOrEmpty(claimCode))
            {
                try
                {
                    // An entity holding only Conditions deletes every row whose ClaimCode matches;
                    // no other fields are used.
                    MedEntEntity medEntity = new MedEntEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    // Deletes run one after another in this order, and each gets the caller's
                    // audit flag.
                    this.Delete<MedEntEntity >(medEntity, null, audit);


                    MedSchEntity medSchEntity = new MedSchEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<MedSchEntity>(medSchEntity, null, audit);


                    EmpClaimEntity empClaimEntity = new EmpClaimEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<EmpClaimEntity>(empClaimEntity, null, audit);


                    // As in the update, shared approvals are matched on Category plus Module
                    // "Claim", so other modules' rows survive.
                    Lorrerex.Solution.Shared.Entities.ApprovalEntity approvalEntity = new Lorrerex.Solution.Shared.Entities.ApprovalEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "Module", Value = "Claim" },new ConditionItem { Name = "Category", Value = claimCode } }
                    };
                    this.Delete<Lorrerex.Solution.Shared.Entities.ApprovalEntity>(approvalEntity, null, audit);

                    // Claim-specific approvals are deleted separately, matched by ClaimCode.
                    Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity claimApprovalEntity = new Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity()
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<Lorrerex.Solution.Claim.Core.Entities.ApprovalEntity>(claimApprovalEntity, null, audit);


                    // Deletes only the SUB code rows mapped to this claim; the claim's own code
                    // row is not removed here.
                    CodeEntity subClaimCodeEntity = new CodeEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "MapClaimCode", Value = claimCode }, new ConditionItem { Name = "Category", Value = "SUB" } }
                    };
                    this.Delete<CodeEntity>(subClaimCodeEntity, null, audit);


                    // A separate manager is created with the same credential token so the benefit
                    // scheme delete runs under the same credentials.
                    BenefitSchemeManager benefitSchemeManager = new BenefitSchemeManager(this.CredentialToken);
                    // This call always passes true as its second argument instead of the audit
                    // flag, and forwards currentLocation. Any exception it raises is caught and
                    // wrapped below like the rest.
                    benefitSchemeManager.DeleteByClaimCode(claimCode, true, currentLocation);



                    // The deletes that follow use the same ClaimCode condition, one entity type at
                    // a time.
                    GlMappingEntity glMappingEntity = new GlMappingEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<GlMappingEntity>(glMappingEntity, null, audit);


                    GroupFieldEntity groupFieldEntity = new GroupFieldEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<GroupFieldEntity>(groupFieldEntity, null, audit);


                    MailCcRouteEntity mailCcRouteEntity = new MailCcRouteEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<MailCcRouteEntity>(mailCcRouteEntity, null, audit);


                    MailRouteEntity mailRouteEntity = new MailRouteEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<MailRouteEntity>(mailRouteEntity, null, audit);


                    MailTemplateEntity mailTemplateEntity = new MailTemplateEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<MailTemplateEntity>(mailTemplateEntity, null, audit);


                    SupAccessEntity supAccessEntity = new SupAccessEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<SupAccessEntity>(supAccessEntity, null, audit);


                    // Settings and travel settings are deleted last, so a failure earlier leaves
                    // them in place.
                    SettingEntity settingEntity = new SettingEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<SettingEntity>(settingEntity, null, audit);


                    TravelSettingEntity travelSettingEntity = new TravelSettingEntity
                    {
                        Conditions = new[] { new ConditionItem { Name = "ClaimCode", Value = claimCode } }
                    };
                    this.Delete<TravelSettingEntity>(travelSettingEntity, null, audit);
                }
                catch (Exception exception)
                {
                    // Delete failures are also tagged UpdateException, so callers cannot tell an
                    // update failure from a delete failure by this type.
                    this.CustomException = new Lorrerex.Shared.Items.CustomException
                    {
                        Exception = exception,
                        ExceptionType = Lorrerex.Shared.Items.ExceptionType.UpdateException,
                    };

                    throw this.CustomException;
                }
            }

            // Returns true in every path that does not throw.
            return true;
        }
        #endregion


        #region [FilterSubClaim]
        /// <summary>
        /// Filter sub claim by benefit scheme.
        /// </summary>
        /// <param name="subClaimData">Sub claim data</param>
        /// <param name="benefitScheme">Benefit scheme</param>
        /// <param name="claimCode">Claim code</param>
        /// <param name="subClaim">Selected sub claim</param>
        /// <returns>A SubClaimItem object containing the sub claim information.</returns>
        public SubClaimItem FilterSubClaim(DataTable subClaimData, string benefitScheme, string claimCode, string subClaim)
        {
            // A null or empty table returns null before any database query is made.
            if (subClaimData != null && subClaimData.Rows.Count > 0)
            {
                // Maps each row onto a SubClaimItem; the table's columns must match that type's
                // properties.
                var subClaimList = subClaimData.ToCollection<SubClaimItem>().ToList();
                
                // Always checks the SUB category. This is a separate query, so the decision comes
                // from stored code records, not from the rows passed in.
                if (this.IsSubClaimWithBenefitScheme("SUB", claimCode, subClaim))
                {

                    // BenefitScheme is split on commas and compared exactly. Example: "S1,S2"
                    // matches benefitScheme "S2", but "S1, S2" yields " S2" and does not match.
                    // The first row meeting all three conditions is returned, or null.
                    SubClaimItem subClaimItem = subClaimList.Where(item => item.ClaimCode == claimCode && item.Code == subClaim)
                                                            .Select(item => new { item, schemes = item.BenefitScheme.Split(',') })
                                                            .Where(item => item.schemes.Contains(benefitScheme))
                                                            .Select(item => item.item)
                                                            .FirstOrDefault();
                    return subClaimItem;
                }
                else
                {
                    // With no scheme set on the sub-claim, the first row matching claim code and
                    // sub code is returned, whatever its schemes.
                    SubClaimItem subClaimItem = subClaimList.FirstOrDefault(item => item.ClaimCode == claimCode && item.Code == subClaim);
                
                    return subClaimItem;
                }
            }
            
            return null;
        }
        #endregion


        #region [IsCategoryExist]
        /// <summary>
        /// Verify that the category exist.
        /// </summary>
        /// <param name="category">Category</param>
        /// <param name="notCategory">Not category</param>
        /// <returns>A boolean determining whether the category is exist or not.</returns>
        public bool IsCategoryExist(string category, string notCategory = null)
        {
            // No Field is set because only the row count is used; category and notCategory go into
            // the filter exactly as given.
            CodeParam param = new CodeParam
            {

                Query =
                {
                    Category = category,
                    NotCategory = notCategory
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // True only when at least one row comes back.
            return result != null && result.Rows.Count > 0;
        }
        #endregion


        #region [IsCodeExist]
        /// <summary>
        /// Verify that the code exist.
        /// </summary>
        /// <param name="code">Code</param>
        /// <param name="notCode">Not code</param>
        /// <param name="notId">Not id</param>
        /// <param name="category">Category</param>
        /// <param name="categoryCode">Category code</param>
        /// <returns>A boolean determining whether the code is exist or not.</returns>
        public bool IsCodeExist(string code, string notCode = null, int? notId = null, string category = null, string categoryCode = null)
        {
            // All five arguments go into the filter as given, with null defaults for the optional
            // ones; the result depends only on whether any row is found.
            CodeParam param = new CodeParam
            {

                Query =
                {
                    Code = code,
                    NotId = notId,
                    NotCode = notCode,
                    Category =  category,
                    CategoryCode = categoryCode,
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            return result != null && result.Rows.Count > 0;
        }
        #endregion


        #region [IsCodeChanged]
        /// <summary>
        /// Verify the code whether it is being changed.
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="claimCode">Claim/Sub claim code</param>
        /// <param name="category">Category</param>
        /// <returns>A boolean determining whether the code is changed or not.</returns>
        public bool IsCodeChanged(int? id, string claimCode, string category)
        {
            // The nullable id is converted with ToInt before filtering together with code and
            // category.
            CodeParam param = new CodeParam
            {

                Query =
                {
                    Id = id.ToInt(),
                    Code = claimCode,
                    Category = category,
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // Returns true when a row with this id, code and category exists, and false when none
            // does.
            return result != null && result.Rows.Count > 0;
        }
        #endregion


        #region [IsIncludePending]
        /// <summary>
        /// Verify an exist if the claim code info is setting to include pending.
        /// </summary>
        /// <param name="claimCode">Claim code</param>
        /// <returns>A boolean determining whether the claim code is included in the pending or not.</returns>
        public bool IsIncludePending(string claimCode)
        {
            // Reads the INCLUDE_PENDING column of the MED record whose Code is the claim code.
            CodeParam param = new CodeParam()
            {
                Field = CodeParam.Fields.IncludePending,
                Query=
                {
                    Category = "MED",
                    Code = claimCode
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            if (result != null && result.Rows.Count > 0)
            {
                var IsIncludePending = result.Rows[0]["INCLUDE_PENDING"].ToTrim();

                // An empty value counts as false; otherwise the trimmed text is converted with
                // ToBoolean.
                return !string.IsNullOrEmpty(IsIncludePending) && IsIncludePending.ToBoolean();
            }
            else
                return false;
        }
        #endregion


        #region [IsSubClaimWithBenefitScheme]
        /// <summary>
        /// Verify if the sub claim code is set with benefit scheme.
        /// </summary>
        /// <param name="category">Category</param>
        /// <param name="claimCode">Claim code</param>
        /// <param name="subCode">Sub claim code</param>
        /// <returns>A boolean determining whether the sub claim code is set with benefit scheme or not.</returns>
        public bool IsSubClaimWithBenefitScheme(string category, string claimCode, string subCode)
        {
            // IsNotNullBenefitScheme limits the match to sub-claims that have a benefit scheme
            // set; FilterSubClaim relies on this to choose its branch.
            CodeParam param = new CodeParam
            {

                Query =
                {
                    Code = subCode,
                    Category = category,
                    ClaimCode = claimCode,
                    IsNotNullBenefitScheme = true
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            return result != null && result.Rows.Count > 0;
        }
        #endregion


        #region [IsTransportClaim]
        /// <summary>
        /// Verify if the claim code is set as transport claim.
        /// </summary>
        /// <param name="claimCode">Claim code</param>
        /// <returns>A boolean determining whether the claim code is set as transport claim or not.</returns>
        public bool IsTransportClaim(string claimCode)
        {
            // Field IsTransportClaim selects the IS_TRANSPORT_CLAIM column for the MED record
            // whose Code is the claim code.
            CodeParam param = new CodeParam()
            {
                Field = CodeParam.Fields.IsTransportClaim,
                Query =
                {
                    Category = "MED",
                    Code = claimCode
                }
            };


            DataTable result = this.Get<CodeEntity, CodeParam>(param);

            // The first row's value goes straight to ToBoolean without trimming or an empty check;
            // no row gives false.
            if (result != null && result.Rows.Count > 0)
                return result.Rows[0]["IS_TRANSPORT_CLAIM"].ToBoolean();
            else
                return false;
        }
        #endregion

        #endregion
    }
}
