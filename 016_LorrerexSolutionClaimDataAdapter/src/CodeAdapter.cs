/*
 * Builds SQL for reading the CODE table of claim codes and sub-claims. The overrides take a
 * CodeParam and turn it into a select list, WHERE fragments with a matching dictionary of named
 * values, and an ORDER BY string. Each WHERE fragment names its value as {0} followed by the
 * dictionary key, so a fragment and its key must always be added together. The public methods
 * write whole statements themselves, joining CODE with EMPLOYEE, MEDSCH and, for range
 * entitlement, MEDTBL. They run these through DbHelperFactory for the adapter's connection token.
 * Every override casts its IParam to CodeParam, so any other parameter type throws
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class CodeAdapter : Shared.Adapters.CodeAdapter
    {
        #region Public Properties
        /// <summary>
        /// Defaults to CODE and can be changed, but the statements in the public methods name CODE
        /// directly and never read this property.
        /// </summary>
        public override string TableName { get; set; } = "CODE";
        #endregion
        #region Constructor
        public CodeAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Override Methods

        /// <summary>
        /// Returns "*" when param.Field matches no case. CustomField returns
        /// param.Column.CustomField exactly as given, with no checking. Each fixed list ends in a
        /// newline, like the WHERE and ORDER BY fragments.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (CodeParam)iparam;
            var strField = "*";
            switch (param.Field)
            {
                case CodeParam.Fields.Id: strField = "ID \n"; break;
                case CodeParam.Fields.Code: strField = "CODE \n"; break;
                case CodeParam.Fields.IdCodeDesc: strField = "ID,CODE,[DESC] \n"; break;
                case CodeParam.Fields.IdCodeDescMapcliam: strField = "ID,CODE,[DESC],MAPCLAIM,CATEGORY,CATEGORY_CODE,LONG_DESC \n"; break;
                case CodeParam.Fields.IdCodeDescMapcliamRel: strField = "ID,CODE,[DESC],MAPCLAIM,CATEGORY,CATEGORY_CODE,LONG_DESC,PERCENTS,MAP_REF,MAP_REL \n"; break;
                case CodeParam.Fields.IdCodeDescTemplateFile1: strField = "ID,CODE,[DESC],TEMPLATE_FILE,CATEGORY,FLOW_GROUP,ALLOW_CODE,N2CLAIM,N3CLAIM,CCEMP,APYMSG,METHOD,PROCESS_METHOD,IS_REQUEST_EXP_FORM,IS_REQUEST_FORM \n"; break;
                case CodeParam.Fields.IdCodeDescTemplateFile2: strField = "ID,CODE,[DESC],TEMPLATE_FILE,CATEGORY,FLOW_GROUP,METHOD,IS_REQUEST_FORM,IS_REQUEST_EXP_FORM \n"; break;
                // [DESC] is selected twice, the second time as TEMPLATE_DESC, so results carry the
                // description under both names.
                case CodeParam.Fields.IdCodeDescTemplateFile3: strField = "ID,CODE,[DESC],TEMPLATE_FILE,[DESC] AS TEMPLATE_DESC,MAPFIELD,CATEGORY,FLOW_GROUP,PROCESS_METHOD,METHOD,IS_TRANSPORT_CLAIM,INCLUDE_PENDING,PROCEED_EXCEEDED,MCODE,MAP_REF,IS_REQUEST_EXP_FORM,IS_REQUEST_FORM,ISENTITLED,CALCMETH,QUERY,N1CLAIM \n"; break;
                case CodeParam.Fields.IdCodeDescCompany: strField = "ID,CODE,COMPANY_CODE \n"; break;
                case CodeParam.Fields.IdCodeDescMapCode: strField = "ID,CODE,[DESC],MAPCODE,CATEGORY,N1CLAIM \n"; break;
                // SUBCLAIM is computed in SQL by trimming MAPCLAIM and CODE on both sides and
                // joining them with " - ". For example, MAPCLAIM "OPD " and CODE " 01" give "OPD -
                // 01".
                case CodeParam.Fields.IdCodeBenefitScheme: strField = "ID,BENEFIT_SCHEME,MAPCLAIM,CODE,[DESC],MAXBF,MAPFIELD,FORMULA,METHOD,DAY,ISENTITLED,PCARD,ltrim(rtrim(MAPCLAIM)) + ' - ' + ltrim(rtrim(CODE)) as SUBCLAIM,CATEGORY,PERCENTS,CALCMETH \n"; break;
                // This list has no ID column, whatever the enum name suggests.
                case CodeParam.Fields.IdCodeDescCategory: strField = "CODE,[DESC],CATEGORY \n"; break;
                case CodeParam.Fields.IdCodeDescTemplateFile4: strField = "CODE,TEMPLATE_FILE \n"; break;
                case CodeParam.Fields.IdCodeDescTemplateFile5: strField = "CODE,[DESC],TEMPLATE_FILE,FLOW_GROUP,MAPFIELD,METHOD,PROCESS_METHOD,APPROVAL_FLOW_METHOD,IS_TRANSPORT_CLAIM,IS_REQUEST_EXP_FORM,IS_REQUEST_FORM,PROCEED_EXCEEDED,CALCMETH \n"; break;
                case CodeParam.Fields.OnlyTransportClaim: strField = "IS_TRANSPORT_CLAIM \n"; break;
                case CodeParam.Fields.IncludePending: strField = "INCLUDE_PENDING \n"; break;
                case CodeParam.Fields.Method: strField = "METHOD \n"; break;
                case CodeParam.Fields.MapRel: strField = "MAP_REL \n"; break;
                case CodeParam.Fields.FlowGroup: strField = "FLOW_GROUP \n"; break;
                case CodeParam.Fields.Percents: strField = "PERCENTS \n"; break;
                case CodeParam.Fields.CodeDescTemplateFile: strField = "CODE,[DESC],TEMPLATE_FILE \n"; break;
                case CodeParam.Fields.CustomField: strField = param.Column.CustomField; break;
            }
            return strField;
        }

        /// <summary>
        /// Adds CODE-specific filters after the base filters. Each active filter appends one
        /// fragment to queries and, if it carries a value, one entry to conditions under the same
        /// key. Null, empty or false settings add nothing.
        /// </summary>
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // Runs first, so the base entries are already in the shared dictionary. Dictionary.Add
            // throws on a repeated key, so every key added below must differ from the keys the
            // base uses.
            base.GetQuery<T>(iparam, queries, conditions);

            var param = (CodeParam)iparam;

            if (param.Query.NotId != null)
            {
                conditions.Add("NOT_ID", param.Query.NotId);
                queries.Add("ID<>{0}NOT_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CategoryCodeAll))
            {
                conditions.Add("CATEGORY_CODE_ALL", param.Query.CategoryCodeAll);
                // Matches rows whose CATEGORY_CODE equals the value and also rows with no category
                // code (empty or null). Blank rows therefore count for every category.
                queries.Add("(CATEGORY_CODE={0}CATEGORY_CODE_ALL or CATEGORY_CODE='' or CATEGORY_CODE is null) \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CategoryCodeDescription))
            {
                // The key is LONG_DESC, and the value is compared with the LONG_DESC column.
                conditions.Add("LONG_DESC", param.Query.CategoryCodeDescription);
                queries.Add("LONG_DESC={0}LONG_DESC \n");
            }

            if (!string.IsNullOrEmpty(param.Query.FlowGroup))
            {
                conditions.Add("FLOW_GROUP", param.Query.FlowGroup);
                queries.Add("FLOW_GROUP={0}FLOW_GROUP \n");
            }

            if (!string.IsNullOrEmpty(param.Query.TemplateFile))
            {
                conditions.Add("TEMPLATE_FILE", param.Query.TemplateFile);
                queries.Add("TEMPLATE_FILE={0}TEMPLATE_FILE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.TransNoCode))
            {
                conditions.Add("TRANS_NO", param.Query.TransNoCode);
                // Limits results to the one code stored in MEDICAL.MEDICAL_CODE for the given
                // transaction number. The subquery must return a single value.
                queries.Add("CODE=(select MEDICAL_CODE from MEDICAL where TRANS_NO={0}TRANS_NO) \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("MAPCLAIM", param.Query.ClaimCode);
                queries.Add("MAPCLAIM={0}MAPCLAIM \n");
            }

            // Builds one numbered parameter per item. For InClaimCode ["A ", "B"] the text becomes
            // MAPCLAIM in (ParamSyntax+MAPCLAIM_0, ParamSyntax+MAPCLAIM_1), with MAPCLAIM_0="A"
            // and MAPCLAIM_1="B". This fragment writes DbConnToken.ParamSyntax directly instead of
            // {0}.
            if (param.Query.InClaimCode != null &&
                param.Query.InClaimCode.Count > 0)
            {
                var claimParam = "";
                for (var i = 0; i < param.Query.InClaimCode.Count; i++)
                {
                    if (claimParam == "")
                        claimParam = DbConnToken.ParamSyntax + "MAPCLAIM_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        claimParam = claimParam + "," + DbConnToken.ParamSyntax + "MAPCLAIM_" + i.ToString(CultureInfo.InvariantCulture);

                    // Each item is trimmed before binding, so surrounding spaces never reach the
                    // query. Numbering uses the invariant culture, so keys are always plain
                    // digits.
                    conditions.Add("MAPCLAIM_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InClaimCode[i].Trim());
                }

                queries.Add("MAPCLAIM in (" + claimParam + ")  \n");
            }

            if (!string.IsNullOrEmpty(param.Query.NotCategory))
            {
                conditions.Add("NOT_CATEGORY", param.Query.NotCategory);
                queries.Add("CATEGORY<>{0}NOT_CATEGORY \n");
            }

            // The two description exclusions are independent and can both apply. Each wraps its
            // text in %, so any description containing that text is dropped.
            if (!string.IsNullOrEmpty(param.Query.NotLikeDescription1))
            {
                conditions.Add("NOT_LIKE_DESC_1", "%" + param.Query.NotLikeDescription1 + "%");
                queries.Add("[DESC] not like {0}NOT_LIKE_DESC_1 \n");
            }

            if (!string.IsNullOrEmpty(param.Query.NotLikeDescription2))
            {
                conditions.Add("NOT_LIKE_DESC_2", "%" + param.Query.NotLikeDescription2 + "%");
                queries.Add("[DESC] not like {0}NOT_LIKE_DESC_2 \n");
            }

            if (!string.IsNullOrEmpty(param.Query.LikeMCode))
            {
                conditions.Add("LIKE_MCODE", "%" + param.Query.LikeMCode + "%");
                // MCODE is matched as a substring, so "C01" matches "C01,C02".
                queries.Add("[MCODE] like {0}LIKE_MCODE \n");
            }

            // Each pattern gets its own parameter, and the parts are OR-ed inside one pair of
            // parentheses. ["X","Y"] gives (FORMULA like {0}LIKE_FORMULA_0 or FORMULA like
            // {0}LIKE_FORMULA_1), so a row passes if its FORMULA contains either value.
            if (param.Query.LikeFormulas != null && param.Query.LikeFormulas.Count > 0)
            {
                var formulaQueries = new List<string>();
                for (var i = 0; i < param.Query.LikeFormulas.Count; i++)
                {
                    conditions.Add("LIKE_FORMULA_" + i.ToString(CultureInfo.InvariantCulture), "%" + param.Query.LikeFormulas[i] + "%");
                    formulaQueries.Add("FORMULA like {0}LIKE_FORMULA_" + i.ToString(CultureInfo.InvariantCulture));
                }

                queries.Add("(" + String.Join(" or ", formulaQueries) + ") \n");
            }

            // These three flags bind no parameters and treat an empty string the same as null.
            if (param.Query.IsNotNullCode)
            {
                queries.Add("(CODE is not null and CODE <>'') \n");
            }

            if (param.Query.IsNotNullMapCode)
            {
                queries.Add("(MAPCODE is not null and MAPCODE <>'') \n");
            }

            if (param.Query.IsNotNullBenefitScheme)
            {
                queries.Add("(BENEFIT_SCHEME is not null and BENEFIT_SCHEME<>'') \n");
            }

            // If both flags are set, a row passes when either column matches. If only
            // IsRequestExpForm is set, just that column is tested. If only IsRequestForm is set,
            // neither branch runs and no form filter is added. The else means the
            // IS_REQUEST_EXP_FORM key is never added twice.
            if (param.Query.IsRequestForm != null && param.Query.IsRequestExpForm != null)
            {
                conditions.Add("IS_REQUEST_FORM", param.Query.IsRequestForm);
                conditions.Add("IS_REQUEST_EXP_FORM", param.Query.IsRequestExpForm);
                queries.Add("(IS_REQUEST_FORM={0}IS_REQUEST_FORM or IS_REQUEST_EXP_FORM={0}IS_REQUEST_EXP_FORM) \n");
            }
            else if (param.Query.IsRequestExpForm != null)
            {
                conditions.Add("IS_REQUEST_EXP_FORM", param.Query.IsRequestExpForm);
                queries.Add("IS_REQUEST_EXP_FORM={0}IS_REQUEST_EXP_FORM \n");
            }

            if (param.Query.IsNotTravelRequestExpense)
            {
                // These are two separate fragments, so a code passes only when both form flags are
                // null or 0.
                queries.Add("(IS_REQUEST_FORM is null or IS_REQUEST_FORM=0) \n");
                queries.Add("(IS_REQUEST_EXP_FORM is null or IS_REQUEST_EXP_FORM=0) \n");
            }

            if (param.Query.IsActiveClaim)
            {
                // A null ISACTIVE counts as active.
                queries.Add("(ISACTIVE=1 or ISACTIVE is null) \n");
            }

            if (param.Query.ShowHidden)
            {
                // Keeps rows whose ISENTITLED is null or anything other than '1', so only rows
                // marked '1' are removed.
                queries.Add("(ISENTITLED is null or ISENTITLED<>'1') \n");
            }

            if (!string.IsNullOrEmpty(param.Base.SubQuery))
            {
                // SubQuery text is inserted as given inside parentheses, and no parameters are
                // added for it.
                queries.Add(" (" + param.Base.SubQuery + ") \n ");
            }
        }

        /// <summary>
        /// Returns an empty string when OrderBy matches no case. MapClaimCode and Company use CODE
        /// as the second sort key.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (CodeParam)iparam;
            var order = string.Empty;

            switch (param.OrderBy)
            {
                case CodeParam.OrderBys.Id: order = "ID \n"; break;
                case CodeParam.OrderBys.Code: order = "CODE \n"; break;
                case CodeParam.OrderBys.Desc: order = "[DESC] \n"; break;
                case CodeParam.OrderBys.MapClaimCode: order = "MAPCLAIM,CODE \n"; break;
                case CodeParam.OrderBys.Company: order = "COMPANY_CODE,CODE \n"; break;
                // This order sorts by CODE first, then description, and then FLOW_GROUP.
                case CodeParam.OrderBys.FlowGroup: order = "CODE,[DESC],FLOW_GROUP \n"; break;
            }

            return order;
        }

        /// <summary>
        /// Adds filters only when the child table is MEDSCH; any other child leaves both lists
        /// unchanged. The range fragment reads C.RANGE_TYPE and C.TRNNO, so the joined statement
        /// must expose those columns under alias C.
        /// </summary>
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CodeParam)iparam;

            //Join Query ของ MEDSCH
            if (param.Child.TableName == "MEDSCH")
            {
                // A null SchemeCode adds no scheme filter.
                if (param.Scheme.Query.SchemeCode != null)
                {
                    conditions.Add("SCHEME_CODE", param.Scheme.Query.SchemeCode);
                    queries.Add("SCHEME_CODE={0}SCHEME_CODE \n");
                }

                // Needs all four of Age, Year, Anniversary and ContractMonth, or no range filter
                // is added. RANGE_TYPE chooses which value is looked up in MEDTBL between [FROM]
                // and [TO] for the row's TRNNO, and the row passes when that MAX_CLAIM is above 0.
                // An unknown type yields 1 and passes; no matching MEDTBL row yields null and
                // fails. Example: type AGE, Age 35, and a MEDTBL row from 30 to 40 with MAX_CLAIM
                // 5000 passes. The four numbers are written into the text, not bound.
                if (param.Scheme.Query.Age != null && param.Scheme.Query.Year != null && param.Scheme.Query.Anniversary != null && param.Scheme.Query.ContractMonth != null)
                {
                    queries.Add($"0 < case C.RANGE_TYPE when 'AGE' then (select MAX_CLAIM from MEDTBL where TRNNO=C.TRNNO and {param.Scheme.Query.Age} between [FROM] and [TO]) when 'SERVICE_YEAR' then (select MAX_CLAIM from MEDTBL where TRNNO=C.TRNNO and {param.Scheme.Query.Year} between [FROM] and [TO]) when 'ANNIVERSARY' then (select MAX_CLAIM from MEDTBL where TRNNO=C.TRNNO and {param.Scheme.Query.Anniversary} between [FROM] and [TO]) when 'CONTRACT' then (select MAX_CLAIM from MEDTBL where TRNNO=C.TRNNO and {param.Scheme.Query.ContractMonth} between [FROM] and [TO]) else 1 end \n");
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Lists every MED code paired with each SUB code whose MAPCLAIM points to it. It also
        /// lists each MED code with no SUB codes, with SUBCLAIM set to ''. UNION removes duplicate
        /// rows, and both halves reuse the same two parameter keys.
        /// </summary>
        public DataTable GetAllClaimCodeAndSubClaim()
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>()
            {
                {"SUBCATEGORY", "SUB"},{"MEDCATEGORY", "MED"}
            };

            var command = "select MED.CODE,SUB.CODE as SUBCLAIM from CODE MED inner join CODE SUB on MED.CODE=SUB.MAPCLAIM and SUB.CATEGORY=" + DbConnToken.ParamSyntax + "SUBCATEGORY and MED.CATEGORY=" + DbConnToken.ParamSyntax + "MEDCATEGORY union select CODE,'' as SUBCLAIM from CODE where CATEGORY=" + DbConnToken.ParamSyntax + "MEDCATEGORY and CODE not in (select MAPCLAIM from CODE where CATEGORY=" + DbConnToken.ParamSyntax + "SUBCATEGORY)";
            return DbHelperFactory.Instance(DbConnToken).OpenTable(command, "ClaimCodeData", conditions);
        }

        /// <summary>
        /// Returns MED codes that MEDSCH allows for the benefit scheme, checked against one
        /// employee number. EMPLOYEE is linked only through E.EMP_NO, so an unknown employee yields
        /// no rows. DISTINCT removes rows repeated by the comma join.
        /// </summary>
        public DataTable GetClaimCodeTable(string empNo, string benefitScheme, string claimCode = null, string ignorePrefixText = null)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>()
            {
                {"EMP_NO", empNo},{"CATEGORY", "MED"}, {"SCHEME_CODE", benefitScheme}
            };
            List<string> where = new List<string>() {
                "M.SCHEME_CODE={0}SCHEME_CODE \n",
                "M.CLAIM_CODE=C.CODE \n",
                "C.CATEGORY={0}CATEGORY \n",
                "E.EMP_NO={0}EMP_NO \n"
            };

            if (!string.IsNullOrEmpty(claimCode))
            {
                // Narrows the result to one claim code.
                conditions.Add("CLAIM_CODE", claimCode);
                where.Add("M.CLAIM_CODE={0}CLAIM_CODE");
            }

            if (!string.IsNullOrEmpty(ignorePrefixText))
            {
                // This is a prefix match only: "Dental" becomes "Dental%" and drops descriptions
                // that start with it.
                conditions.Add("IGNORE_PREFIX", ignorePrefixText + "%");
                where.Add("C.[DESC] not like {0}IGNORE_PREFIX \n");
            }

            var command = "select distinct C.CODE,C.[DESC] as TEMPLATE_DESC,C.METHOD,C.TEMPLATE_FILE \n " +
            "from CODE C,EMPLOYEE E,MEDSCH M \n " + JoinQuery(where);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(command, "ClaimCodeData", conditions);
        }

        /// <summary>
        /// Uses the same base as GetClaimCodeTable, but always drops request-form and
        /// request-expense codes and sorts by description. Each optional filter needs its switch
        /// and its inputs. Company needs a non-empty name. Range entitlement needs all four of age,
        /// serviceYear, anniversary and contractMonth; otherwise it is skipped without error.
        /// </summary>
        public DataTable GetClaimCodeSupport(string empNo, string benefitScheme, string ignorePrefixText = null, string hideClaimCodePrefix = null,
            bool isEnableInActiveCode = false, bool isEnableClaimCodeByCompany = false, string company = "",
            bool isEnableRangeEntitlement = false, bool showHidden = false, int? age = null, int? serviceYear = null, int? anniversary = null, int? contractMonth = null)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>()
            {
                {"EMP_NO", empNo},{"CATEGORY", "MED"}, {"SCHEME_CODE", benefitScheme}
            };
            var where = new List<string>() {
                        "M.SCHEME_CODE={0}SCHEME_CODE \n",
                        "M.CLAIM_CODE=C.CODE \n",
                        "C.CATEGORY={0}CATEGORY \n",
                        "E.EMP_NO={0}EMP_NO \n",
                        "(C.IS_REQUEST_FORM is null or C.IS_REQUEST_FORM=0) \n",
                        "(C.IS_REQUEST_EXP_FORM is null or C.IS_REQUEST_EXP_FORM=0) \n"
                    };

            if (!string.IsNullOrEmpty(ignorePrefixText))
            {
                conditions.Add("IGNORE_PREFIX", ignorePrefixText + "%");
                where.Add("C.[DESC] not like {0}IGNORE_PREFIX \n");
            }

            // Builds the same kind of prefix exclusion as ignorePrefixText under its own key, so
            // both can be given at once.
            if (!string.IsNullOrEmpty(hideClaimCodePrefix))
            {
                conditions.Add("HIDE_PREFIX", hideClaimCodePrefix + "%");
                where.Add("C.[DESC] not like {0}HIDE_PREFIX \n");
            }

            if (isEnableInActiveCode)
            {
                where.Add("(C.ISACTIVE=1 or C.ISACTIVE is null) \n");
            }

            if (isEnableClaimCodeByCompany && !string.IsNullOrEmpty(company))
            {
                // The company name can appear anywhere inside MCODE.
                conditions.Add("MCODE", "%" + company + "%");
                where.Add("C.[MCODE] like {0}MCODE \n");
            }

            // This is the same MEDTBL range test as in JoinQueryWithChild, but it reads RANGE_TYPE
            // and TRNNO from MEDSCH (alias M) instead of CODE. The numbers go into the text, not
            // the dictionary.
            if (isEnableRangeEntitlement && age != null && serviceYear != null && anniversary != null && contractMonth != null)
            {
                where.Add("0 < case M.RANGE_TYPE when 'AGE' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and " + age + " between [FROM] and [TO]) when 'SERVICE_YEAR' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and " + serviceYear + " between [FROM] and [TO]) when 'ANNIVERSARY' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and " + anniversary + " between [FROM] and [TO]) when 'CONTRACT' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and " + contractMonth + " between [FROM] and [TO]) else 1 end \n");
            }

            if (showHidden)
            {
                where.Add("(C.ISENTITLED IS NULL OR C.ISENTITLED<>'1') \n");
            }

            // TEMPLATE_DESC and [DESC] hold the same value.
            var command = "select distinct C.CODE,C.TEMPLATE_FILE,C.[DESC] as TEMPLATE_DESC,C.[DESC],C.PROCESS_METHOD,C.APPROVAL_FLOW_METHOD \n " +
            "from CODE C,EMPLOYEE E,MEDSCH M \n " + JoinQuery(where) +
            " order by C.[DESC] \n";
            return DbHelperFactory.Instance(DbConnToken).OpenTable(command, "ClaimCodeData", conditions);
        }
        /// <summary>
        /// Returns SUB codes whose MAPCLAIM is among the MED codes allowed under the same filters
        /// as GetClaimCodeSupport. The IN subquery opens in the first append and closes only in the
        /// final one, so every optional filter must be appended before that point to land inside
        /// it.
        /// </summary>
        public DataTable GetSubClaimSupport(string empNo, string benefitScheme, string ignorePrefixText = null, string hideClaimCodePrefix = null,
            bool isEnableInActiveCode = false, bool isEnableClaimCodeByCompany = false, string company = "",
            bool isEnableRangeEntitlement = false, bool showHidden = false, int? age = null, int? serviceYear = null, int? anniversary = null, int? contractMonth = null)
        {
            // A null scheme or employee becomes an empty string. A null benefitScheme makes the
            // BENEFIT_SCHEME pattern "%%", which matches any non-null value.
            Dictionary<string, object> conditions = new Dictionary<string, object>()
            {
                {"SCHEME_CODE", benefitScheme ?? string.Empty}, {"EMP_NO", empNo ?? string.Empty}, {"BENEFIT_SCHEME", "%" + benefitScheme + "%"}
            };

            var command = $"select CODE,[DESC] from CODE where CATEGORY = 'SUB'";
            command += $" and MAPCLAIM IN (select C.CODE from CODE C, EMPLOYEE E, MEDSCH M WHERE M.SCHEME_CODE ={DbConnToken.ParamSyntax}SCHEME_CODE";
            command += $" and M.CLAIM_CODE = C.CODE and C.CATEGORY='MED' and E.EMP_NO ={DbConnToken.ParamSyntax}EMP_NO";
            command += $" and (C.IS_REQUEST_FORM is null or C.IS_REQUEST_FORM = 0) and (C.IS_REQUEST_EXP_FORM is null or C.IS_REQUEST_EXP_FORM=0) ";
            if (!string.IsNullOrEmpty(ignorePrefixText))
            {
                conditions.Add("IGNORE_PREFIX", ignorePrefixText + "%");
                command += $" and C.[DESC] not like {DbConnToken.ParamSyntax}IGNORE_PREFIX \n";
            }
            if (!string.IsNullOrEmpty(hideClaimCodePrefix))
            {
                conditions.Add("HIDE_PREFIX", hideClaimCodePrefix + "%");
                command += $" and C.[DESC] not like {DbConnToken.ParamSyntax}HIDE_PREFIX \n";
            }
            if (isEnableInActiveCode)
                command += $" and (C.ISACTIVE=1 or C.ISACTIVE is null) \n";
            if (isEnableClaimCodeByCompany && !string.IsNullOrEmpty(company))
            {
                conditions.Add("MCODE", "%" + company + "%");
                command += $" and C.[MCODE] like {DbConnToken.ParamSyntax}MCODE \n";
            }
            if (isEnableRangeEntitlement && age != null && serviceYear != null && anniversary != null && contractMonth != null)
                command += $" and 0 < case M.RANGE_TYPE when 'AGE' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and {age} between [FROM] and [TO]) when 'SERVICE_YEAR' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and {serviceYear} between [FROM] and [TO]) when 'ANNIVERSARY' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and {anniversary} between [FROM] and [TO]) when 'CONTRACT' then (select MAX_CLAIM from MEDTBL where TRNNO=M.TRNNO and {contractMonth} between [FROM] and [TO]) else 1 end \n";
            if (showHidden)
                command += $" and (C.ISENTITLED IS NULL OR C.ISENTITLED<>'1') \n";

            // A sub-claim with an empty or null BENEFIT_SCHEME applies to every scheme. Otherwise
            // the scheme code must appear somewhere inside it, so "S1" matches "S1,S2" and also
            // "S10".
            command += ") and (BENEFIT_SCHEME IS NULL OR BENEFIT_SCHEME = '' OR BENEFIT_SCHEME LIKE " + DbConnToken.ParamSyntax + "BENEFIT_SCHEME)";

            return DbHelperFactory.Instance(DbConnToken).OpenTable(command, "SubClaimData", conditions);
        }

        /// <summary>
        /// Finds the template file of the MED code used by a transaction. isTravelRequest selects
        /// TRV_TRANS, otherwise MEDICAL, as the table holding MEDICAL_CODE for TRANS_NO.
        /// </summary>
        public string GetTemplateByTransNo(string transNo, bool isTravelRequest)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>()
            {
                {"TRANS_NO", transNo}
            };

            var tbl = isTravelRequest ? "TRV_TRANS" : "MEDICAL";
            var command = @"select TEMPLATE_FILE from CODE where CATEGORY = 'MED'
                        and CODE = (select MEDICAL_CODE from {0} where TRANS_NO=" + DbConnToken.ParamSyntax + "TRANS_NO)";
            // string.Format inserts the table name after ParamSyntax has been concatenated,
            // filling the single {0} in the text.
            command = string.Format(command, tbl);
            var value = DbHelperFactory.Instance(DbConnToken).ExecuteScalar(command, conditions);
            // The scalar result is passed through ToTrim before it is returned.
            return value.ToTrim();
        }

        #endregion


    }
}
