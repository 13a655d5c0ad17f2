/*
 * Builds the lookup lists that claim screens bind to, mostly as two-column CODE/DESC tables. The
 * category-driven Get composes a SQL string for each category and appends the filters shared by
 * every SQL path: ignored and hidden prefixes, inactive codes and hidden entitlements. It then
 * orders by DESC, runs the query through Open, and passes the table to Manipulate, which may add
 * or replace rows with a self entry for family categories. Other categories go through
 * GetCategory, which puts similar filters into a CodeParam for CodeHandler. GetEmployee and
 * GetSelfSelectApprovers build employee and approver lists limited by role, query-code expressions
 * and approval groups, reading their switches from ClaimToken and CredentialToken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.WebUtil;
using Lorrerex.Data;
using CodeEntity = Lorrerex.Solution.Claim.Core.Entities.CodeEntity;
using CodeParam = Lorrerex.Solution.Claim.Core.Params.CodeParam;
using CodeHandler = Lorrerex.Solution.Claim.Business.Handlers.CodeHandler;
using ApprovalHandler = Lorrerex.Solution.Shared.Handlers.ApprovalHandler;
using ApprovalParam = Lorrerex.Solution.Shared.Params.ApprovalParam;
namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Only the second constructor passes a ClaimToken to the base, and Get, GetCategory,
    /// GetSelfSelectApprovers and Manipulate read many of their switches from ClaimToken.
    /// </summary>
    [Handler("DropDownListManager")]
    public class DropDownListManager : BaseManager, IDropDownListManager
    {
        /// <summary>
        /// The placeholders are the column list, the table and the where clause. For example,
        /// "CODE,[DESC]", "CLM_CURRENCY" and "CODE is not null" give "select CODE,[DESC] from
        /// CLM_CURRENCY where CODE is not null ". The trailing space lets later fragments starting
        /// with "and" or "order by" be appended directly. A where clause may itself carry a "{0}"
        /// that a second Format fills.
        /// </summary>
        private const string SelectFormat = "select {0} from {1} where {2} ";

        public DropDownListManager(CredentialToken credentialToken) : base(credentialToken) { }
        
        public DropDownListManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken) { }

        /// <summary>
        /// Returns CODE/DESC rows for one category. claimCode may be a single code or a
        /// comma-separated list. parameters is read for the keys "EmpNo" and "SubClaim".
        /// CUSTOM_FAMILY without EmpNo returns null, and a failing query is rethrown as a
        /// CustomException.
        /// </summary>
        public DataView Get(string category, string claimCode = default(string), Dictionary<string, object> parameters = null)
        { 
            string sql;
            var empNo = "";
            var filterField = "[DESC]";
            var isCodeTable = false;
            // The normalised value is the one matched against the case labels, formatted into SQL
            // and later passed to Manipulate.
            category = category.ToTrimUp();
            switch (category)
            {
                case "BEN":
                    // This uses two formatting passes. The first leaves "CATEGORY='{0}'" in place,
                    // and the second fills it, giving "select ID as CODE,CODE as [DESC] from CODE
                    // where CATEGORY='BEN' ". filterField names the real column [CODE] because the
                    // prefix filters appended below cannot use the select aliases.
                    sql = string.Format(SelectFormat, "ID as CODE,CODE as [DESC]", "CODE", "CATEGORY='{0}'");
                    sql = string.Format(sql, category);
                    filterField = "[CODE]";
                    isCodeTable = true;
                    break;
                case "ORI_BEN":
                    // This reads the same BEN rows as above, but it returns the real CODE and DESC
                    // columns instead of the row ID as CODE.
                    sql = string.Format(SelectFormat, "CODE, [DESC]", "CODE", "CATEGORY='{0}'");
                    sql = string.Format(sql, "BEN");
                    filterField = "[CODE]";
                    isCodeTable = true;
                    break;
                case "CODECATEGORY":
                    // Lists each distinct category whose CATEGORY_CODE is 'Claim', with LONG_DESC
                    // as its description.
                    sql = string.Format(SelectFormat, "distinct CATEGORY as CODE,LONG_DESC as [DESC]", "CODE", "CATEGORY_CODE='{0}'");
                    sql = string.Format(sql, "Claim");
                    filterField = "[LONG_DESC]";
                    isCodeTable = true;
                    break;
                case "CURRENCY":
                    sql = string.Format(SelectFormat, "CODE,[DESC]", "CLM_CURRENCY", "CODE is not null");
                    filterField = "[DESC]";
                    break;
                case "MAILCC":
                    sql = string.Format(SelectFormat, "ID as CODE,NAME as [DESC]", "CLM_MAIL_CC", "1=1");
                    filterField = "[EVENT]";
                    break;
                case "MAILHEADER":
                    sql = string.Format(SelectFormat, "ID as CODE,NAME as [DESC]", "CLM_MAIL_HEADER", "1=1");
                    filterField = "[NAME]";
                    break;
                case "MAILTEMPLATE":
                    sql = string.Format(SelectFormat, "ID as CODE,NAME as [DESC]", "CLM_MAIL_TEMPLATE", "1=1");
                    filterField = "[NAME]";
                    break;
                case "FAM":
                    // The where clause opens a parenthesis that is left unclosed here. The
                    // relationship clause appended for sons and daughters below closes it, so the
                    // EmpNo condition that follows applies to every relationship in the group.
                    sql = string.Format(SelectFormat, "IC_PASSPORT_NUM as CODE,ltrim(rtrim(NAME)) + ' [' + ltrim(rtrim(RELATIONSHIP)) + ']' as [DESC]", "FAMILY", "(RELATIONSHIP='SPOUSE' or RELATIONSHIP='WIFE' or RELATIONSHIP ='HUSBAND' ");
                    filterField = "[NAME]";
                    if (ClaimToken.EnableFilterChildrenAge)
                    {
                        // ChildrenAgeFilter goes through ToInt before being concatenated, so only
                        // numeric text reaches the SQL. With a filter of 18, the SQL Server branch
                        // appends "datediff(YY, birth_date, GETDATE()) <= 18". DATEDIFF with YY
                        // counts calendar-year boundaries crossed, not completed years. The
                        // Advantage branch uses TIMESTAMPDIFF and CURDATE for the same test. When
                        // the age filter is off, sons and daughters of any age are added instead.
                        var childrenAge = ClaimToken.ChildrenAgeFilter.ToInt().ToString();
                        if (DbConnToken.DbSource == (int)Core.Enums.DbSources.Mssql)
                            sql = sql + "or ((RELATIONSHIP = 'SON' and datediff(YY, birth_date, GETDATE()) <= " + childrenAge +
                                  ") or(RELATIONSHIP = 'DAUGHTER' and datediff(YY, birth_date, getdate()) <= " + childrenAge + ")))";
                        else if (DbConnToken.DbSource == (int)Core.Enums.DbSources.Advantage)
                            sql = sql + "or ((RELATIONSHIP='SON' and TIMESTAMPDIFF(SQL_TSI_YEAR,birth_date,CURDATE()) <= " + childrenAge +
                                  ") or (RELATIONSHIP = 'DAUGHTER' and TIMESTAMPDIFF(SQL_TSI_YEAR, birth_date, CURDATE()) <= " + childrenAge + ")))";
                    }
                    else sql += "or RELATIONSHIP='SON' or RELATIONSHIP='DAUGHTER')";
                    // By this point the FAM SQL holds no other placeholder, so this Format only
                    // fills the employee number, with its quotes doubled by EscapeSql. empNo is
                    // also kept so that Manipulate can add self rows.
                    if (parameters != null && parameters.ContainsKey("EmpNo"))
                    {
                        sql += "and (EMP_CODE='{0}') ";
                        sql = string.Format(sql, EscapeSql(parameters["EmpNo"]));
                        empNo = parameters["EmpNo"].ToTrim();
                    }
                    break;
                case "FAMILY":
                    // Unlike FAM, every relationship is listed here. The optional age limit only
                    // narrows sons and daughters and leaves other relatives in.
                    sql = string.Format(SelectFormat, "IC_PASSPORT_NUM as CODE,ltrim(rtrim(NAME)) + ' [' + ltrim(rtrim(RELATIONSHIP)) + ']' as [DESC]", "FAMILY", "1=1");
                    filterField = "[NAME]";
                    if (parameters != null && parameters.ContainsKey("EmpNo"))
                    {
                        sql += "and (EMP_CODE='{0}') ";
                        sql = string.Format(sql, EscapeSql(parameters["EmpNo"]));
                        empNo = parameters["EmpNo"].ToTrim();
                    }
                    if (ClaimToken.EnableFilterChildrenAge)
                    {
                        if (DbConnToken.DbSource == (int)Core.Enums.DbSources.Mssql)
                            sql = sql + "and ((relationship not in ('SON', 'DAUGHTER')) or (relationship in ('SON', 'DAUGHTER') and datediff(YY,birth_date,getdate()) <= " +
                                  ClaimToken.ChildrenAgeFilter.ToInt() + ") ) ";
                        else if (DbConnToken.DbSource == (int)Core.Enums.DbSources.Advantage)
                            sql = sql + "and ((relationship not in ('SON', 'DAUGHTER')) or (relationship in ('SON', 'DAUGHTER') and TIMESTAMPDIFF(SQL_TSI_YEAR,birth_date,CURDATE()) <= " +
                                  ClaimToken.ChildrenAgeFilter.ToInt() + " )) ";
                    }
                    break;
                case "GLACC":
                    // Lists each distinct GL account code, with the code also used as the
                    // description.
                    sql = string.Format(SelectFormat, "distinct ACCOUNT_CODE as CODE,ACCOUNT_CODE as [DESC]", "CLM_GL_MAPPING", "1=1");
                    filterField = "[ACCOUNT_CODE]";
                    break;
                case "GLCSTCTR":
                    // Reads the MAPCODE of CST codes whose CODE is neither null nor empty.
                    sql = string.Format(SelectFormat, "MAPCODE as CODE,MAPCODE as [DESC]", "CODE", "CATEGORY ='{0}' and (CODE is not null and CODE <>'')");
                    sql = string.Format(sql, "CST");
                    filterField = "[MAPCODE]";
                    isCodeTable = true;
                    break;
                case "SUB":
                    var benefitScheme = string.Empty;
                    if (parameters != null && parameters.ContainsKey("EmpNo"))
                    {
                        // Period is read as four year digits followed by two month digits, giving
                        // the first day of that month. A value shorter than six characters makes
                        // Substring throw.
                        var appPeriod = CredentialToken.Period;
                        var period = new DateTime(appPeriod.Substring(0, 4).ToInt(), appPeriod.Substring(4, 2).ToInt(), 1);
                        // The employee's benefit scheme for that month is only used further down
                        // if the sub claim is marked as benefit-scheme dependent.
                        benefitScheme = new EmpManager(CredentialToken).GetEmpBenefitScheme(parameters["EmpNo"].ToTrim(), period);
                        empNo = parameters["EmpNo"].ToTrim();
                    }
                    var subClaim = parameters != null && parameters.ContainsKey("SubClaim") ? parameters["SubClaim"].ToTrim() : "";
                    var codeManager = new CodeManager(CredentialToken);
                    var withBenefitScheme = codeManager.IsSubClaimWithBenefitScheme(category, claimCode, subClaim);
                    // This SQL is built without SelectFormat. {0} takes the category and {1} takes
                    // the quoted claim codes.
                    sql = "select CODE,[DESC] from CODE where CATEGORY = '{0}' ";
                    if (!string.IsNullOrEmpty(claimCode))
                    {
                        sql += "and MAPCLAIM in ('{1}') ";
                        // For claimCode "A,B" the clause becomes "MAPCLAIM in ('A','B')", and for
                        // "A" it becomes "MAPCLAIM in ('A')". Each code has its quotes doubled
                        // before joining.
                        var claimCodes = claimCode.Split(',');
                        if (claimCodes.Length > 1)
                            sql = string.Format(sql, category, string.Join("','", claimCodes.Select(code => EscapeSql(code))));
                        else
                            sql = string.Format(sql, category, EscapeSql(claimCode));
                    }
                    else sql = string.Format(sql, category);
                    if (withBenefitScheme && !string.IsNullOrEmpty(benefitScheme))
                    {
                        // An underscore is a single-character wildcard in LIKE, so it is prefixed
                        // with the declared escape character '!'. Wrapping the column and the
                        // pattern in commas matches only whole list entries. For example,
                        // BENEFIT_SCHEME "A1,B_2" becomes ",A1,B_2," and matches "%,B!_2,%" but
                        // not a scheme of "B". A null BENEFIT_SCHEME becomes "," and matches
                        // nothing.
                        var scheme = benefitScheme.Replace("_", "!_");
                        sql += string.Format("and ',' + isnull(rtrim(ltrim(BENEFIT_SCHEME)) + ',', '') like '%,{0},%'  escape '!' ", EscapeSql(scheme));
                    }
                    isCodeTable = true;
                    break;
                case "CUSTOM_FAMILY":
                    if (parameters != null && parameters.ContainsKey("EmpNo"))
                    {
                        empNo = parameters["EmpNo"].ToTrim();
                        // Family rows come from the IFamilyManager returned by LoadDll and are
                        // reshaped into CODE and "NAME [RELATIONSHIP]" like the SQL family lists.
                        // This path returns straight after Manipulate, so the shared token filters
                        // and the DESC ordering are not applied.
                        var familyManager = (IFamilyManager)new FamilyManager(CredentialToken, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
                        var dtFamily = familyManager.Get(empNo, claimCode);
                        var dtList = new DataTable("DropDownListData");
                        dtList.Columns.Add(new DataColumn("CODE", typeof(string)));
                        dtList.Columns.Add(new DataColumn("DESC", typeof(string)));
                        if (dtFamily != null)
                        {
                            foreach (DataRow dr in dtFamily.Rows)
                            {
                                var row = dtList.NewRow();
                                row["CODE"] = dr["IC_PASSPORT_NUM"].ToTrim();
                                row["DESC"] = dr["NAME"].ToTrim() + " [" + dr["RELATIONSHIP"].ToTrim() + "]";
                                dtList.Rows.Add(row);
                            }
                        }
                        return Manipulate(dtList, category, claimCode, empNo);
                    }
                    return null;
                case "CUSTOM_CATEGORY":
                    // The result of GetCustomCategory on the LoadDll instance is returned as is,
                    // skipping the shared filters and Manipulate.
                    var customManager = (IDropDownListManager)new DropDownListManager(CredentialToken, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
                    return customManager.GetCustomCategory(claimCode, parameters).DefaultView;
                default:
                    // The Companies table is used for COM only on SQL Server. On other sources COM
                    // falls into the code-table branch below.
                    if (DbConnToken.DbSource == (int)Core.Enums.DbSources.Mssql && category == "COM")
                    {
                        sql = string.Format(SelectFormat, "ltrim(rtrim(CompanyCode)) AS CODE,ltrim(rtrim(CompanyName)) AS [DESC]", "Companies", "1=1");
                        filterField = "[CompanyName]";
                    }
                    else
                    {
                        // The codes are loaded without a claim filter, and claimCode is then
                        // applied in memory. With "A,B" the filter is "MAPCLAIM IN ('A','B') OR
                        // MAPCLAIM = '' OR MAPCLAIM IS NULL", which keeps codes mapped to those
                        // claims or to none. If nothing matches, the unfiltered view is returned.
                        // GetCategory applies its own token filters, so returning here skips the
                        // ones below.
                        var dtCategory = GetCategory(category, null, null, false);
                        var view = new DataView(dtCategory);
                        if (!string.IsNullOrEmpty(claimCode))
                            view.RowFilter = "MAPCLAIM IN ('" + string.Join("','", claimCode.Split(',').Select(code => EscapeSql(code))) + "') OR MAPCLAIM = '' OR MAPCLAIM IS NULL";
                        if (view.Count > 0) return view;
                        return dtCategory.DefaultView;
                    }
                    break;
            }

            // Only the SQL-built categories reach this point. Each clause is appended with "and"
            // against filterField, not the alias. An IgnorePrefixCode of "X" appends "and [DESC]
            // not like '%X%' ", which removes rows containing X anywhere, not only at the start.
            if (!string.IsNullOrEmpty(ClaimToken.IgnorePrefixCode))
                sql = sql + "and " + filterField + " not like '%" + EscapeSql(ClaimToken.IgnorePrefixCode) + "%' ";

            // The MED category is exempt from the hidden-prefix filter.
            if (!string.IsNullOrEmpty(ClaimToken.HideClaimCodePrefix) && !category.Equals("MED"))
                sql = sql + "and " + filterField + " not like '%" + EscapeSql(ClaimToken.HideClaimCodePrefix) + "%' ";

            // The inactive and entitlement filters are only added for categories flagged
            // isCodeTable.
            if (ClaimToken.EnableInActiveCode && isCodeTable)
                sql += "and (ISACTIVE is null or ISACTIVE=1) ";

            // For roles not in HiddenClaimVisibleRole, rows whose ISENTITLED is '1' are removed,
            // while null or other values stay.
            if (ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(CredentialToken.Role) && isCodeTable)
                sql += "and (ISENTITLED is null or ISENTITLED<>'1') ";

            // Every SQL branch names its description column [DESC], so this ordering fits all of
            // them.
            sql += "order by [DESC] ";
            try
            {
                // empNo and claimCode are passed on so that Manipulate can add self rows for
                // family categories. A failure is stored in the CustomException property with type
                // DropDownList before being thrown.
                return Manipulate(Open(sql, "DropDownListData", null), category, claimCode, empNo);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.DropDownList };
                throw CustomException;
            }
        }
         /// <summary>
         /// Returns the distinct values of one employee field visible to the current role, with
         /// that field used for select, group by and order by. The company restriction applies only
         /// when CoVersion is "1" and key is not "COM".
         /// </summary>
         public DataTable Get(string key, string field, string flowType, string company = null)
        {
            var roleQueryCode = ClaimToken.Role.GetRoleQueryCode(CredentialToken.Role, flowType);
            var handler = new Lorrerex.Solution.Shared.Managers.EmpManager(CredentialToken, ClaimToken);
            var param = new BaseQueryItem
            {
                FlowType = flowType,
                Emp = new EmpItem
                {
                    CustomField = field,
                    CustomGroupBy = field,
                    CustomOrderBy = field,
                    TerminationDate = CredentialToken.TerminatedDate
                },
                QueryCode = roleQueryCode
            };
            if (ClaimToken.CoVersion == "1") if (key != "COM") param.Emp.Company = company;
            return handler.GetGrouping(param, key, field);
        }

        /// <summary>
        /// Builds a CodeParam for the category with the Code query set to "_NotBlank". Several
        /// comma-separated claim codes go to InClaimCode, while one goes to ClaimCode. The extra
        /// filters are joined with " and " into SubQuery. For example, IgnorePrefixCode "X" with
        /// inactive codes enabled gives "[DESC] not like '%X%' and (ISACTIVE=1 or ISACTIVE is
        /// null)". The query argument is added unchanged.
        /// </summary>
        public DataTable GetCategory(string category, string claimCode = default(string), string query = default(string), bool excludeTravel = false)
        {
            var filters = new List<string>();
            CodeParam param = new CodeParam
            {
                Field = CodeParam.Fields.CodeOnLookUp,
                Query = { Category = category, Code = "_NotBlank" },
                OrderBy = CodeParam.OrderBys.DescAndCode
            };
            if (!string.IsNullOrEmpty(claimCode))
            {
                var claimCodeList = claimCode.Split(',').ToList();
                if (claimCodeList.Count > 1)
                {
                    param.Query.InClaimCode = claimCodeList;
                }
                else
                {
                    param.Query.ClaimCode = claimCode;
                }

            }
                
            if (!string.IsNullOrEmpty(query))
                filters.Add(query);

            if (!string.IsNullOrEmpty(ClaimToken.IgnorePrefixCode))
                filters.Add("[DESC] not like '%" + EscapeSql(ClaimToken.IgnorePrefixCode) + "%'");
                
            if (!string.IsNullOrEmpty(ClaimToken.HideClaimCodePrefix) && !category.Equals("MED"))
                filters.Add("[DESC] not like '%" + EscapeSql(ClaimToken.HideClaimCodePrefix) + "%'");

            if (ClaimToken.EnableInActiveCode)
                filters.Add("(ISACTIVE=1 or ISACTIVE is null)");
				
            // excludeTravel drops codes flagged as request forms or as request expense forms. A
            // null flag counts as not flagged.
            if (excludeTravel)
                filters.Add("(IS_REQUEST_FORM is null or IS_REQUEST_FORM=0) and (IS_REQUEST_EXP_FORM is null or IS_REQUEST_EXP_FORM=0)");
            
            if (filters.Any()) param.Base.SubQuery = string.Join(" and ", filters);
                            
            var handler = new CodeHandler(CredentialToken);
            return handler.Get(param);
        }

        /// <summary>
        /// Looks up employees hired on or before hiredYear. cutOffDateField decides whether
        /// loginDate is compared with the termination date or the last payment date, and any other
        /// value applies neither.
        /// </summary>
        public DataTable GetEmployee(string roleQueryCode, DateTime? loginDate, DateTime? hiredYear = default(DateTime?),
            string company = default(string),
            string department = default(string), string costcentre = default(string), string section = default(string),
            string empNo = default(string), string cutOffDateField = "TERMINATION_DATE", bool isTravelRequest = false, string division = null)
        {
            var param = new EmployeeParam
            {
                Field = EmployeeParam.Fields.LookUp,
                Query =
                {
                    LessEqualHiredDate = hiredYear
                },
                OrderBy = EmployeeParam.OrderBys.NameAndEmpNo
            };
            
            // Any cutOffDateField other than these two values leaves loginDate unused.
            switch (cutOffDateField)
            {
                case "TERMINATION_DATE":
                    param.Query.TerminationDate = loginDate;
                    break;
                case "LAST_PAYMENT_DATE":
                    param.Query.LastPaymentDate = loginDate;
                    break;
            }
              
            // A comma turns a filter into an In list. For example, company "C1,C2" sets InCompany
            // to ["C1","C2"], while "C1" sets Company.
            if (!string.IsNullOrEmpty(empNo)) if(empNo.Contains(",")) param.Query.InEmpNo = empNo.Split(',').ToList(); else param.Query.EmpNo = empNo;
            if (!string.IsNullOrEmpty(company)) if(company.Contains(",")) param.Query.InCompany = company.Split(',').ToList(); else param.Query.Company = company;
            if (!string.IsNullOrEmpty(department)) if(department.Contains(",")) param.Query.InDepartment = department.Split(',').ToList(); else param.Query.Department = department;
            if (!string.IsNullOrEmpty(costcentre)) if(costcentre.Contains(",")) param.Query.InCostCentre = costcentre.Split(',').ToList(); else param.Query.CostCentre = costcentre;
            if (!string.IsNullOrEmpty(section)) if(section.Contains(",")) param.Query.InSection = section.Split(',').ToList(); else param.Query.Section = section;
			if (!string.IsNullOrEmpty(division.ToTrim())) if(division.Contains(",")) param.Query.InDivision=division.Split(',').ToList(); else param.Query.Division = division;
            
            // Nothing is returned unless the current role is a given role for the flow, which is
            // "travelrequest" when isTravelRequest is set. "emp" is limited to empNo and "sup" to
            // employees under the logged-in supervisor. admin, hr and entry continue to the
            // query-code restriction below, and any other role gets null.
            if (!string.IsNullOrEmpty(CredentialToken.Role) && ClaimToken.Role.IsGivenRole(CredentialToken.Role, isTravelRequest ? "travelrequest" : ""))
            {
                switch (CredentialToken.Role)
                { 
                    case "emp": 
                        param.Query.EmpNo = empNo;
                        return Get<EmployeeEntity, EmployeeParam>(param, null);
                        
                    
                    case "admin":
                    case "hr":
                    case "entry":
                        break;
                    case "sup":
                        param.Route = new RouteItem();
                        param.Query.SupNo = CredentialToken.UserId.ToReplace();
                        param.Query.IsTravelRequest = isTravelRequest;
                        var handler = new EmployeeHandler(CredentialToken);
                        return handler.Get(param);
                    default:
                        return null;
                }

                // The expression is fetched even for an empty roleQueryCode, but it is only
                // applied when a code is present.
                var dt = new QueryManager(CredentialToken).GetExpression(roleQueryCode, null);
                if (!string.IsNullOrEmpty(roleQueryCode))
                {
                    param.Base.SubQuery = dt;    
                }
                
                // A "$M." marker in the query code adds a master expression read with "C". It is
                // ANDed with the base expression, so base "A" and master "B" give "A and B", and a
                // blank master leaves the base unchanged.
                if (!string.IsNullOrEmpty(roleQueryCode) && roleQueryCode.Contains("$M."))
                {
                    var master = new QueryManager(CredentialToken).GetExpression2(roleQueryCode, "C");
                    param.Child = new ChildItem();
                    if(!string.IsNullOrEmpty(master))
                    param.Base.SubQuery = string.IsNullOrEmpty(dt) ? master : dt + " and " + master;
                }

                return new EmployeeHandler(CredentialToken).Get(param);
            }

            return null;
        }

        /// <summary>
        /// Returns one DataSelectItem per approver level. With SelfSelectApprover and approval
        /// profile "1", each level lists the members of the employee's approval group. Otherwise
        /// every level shares one employee list limited by query codes.
        /// </summary>
        public List<DataSelectItem> GetSelfSelectApprovers(string claimCode, string empNo = "")
        {
            if (ClaimToken.SelfSelectApprover && ClaimToken.ApprovalProfile.Equals("1"))
            {
                var selectList = new List<DataSelectItem>();
                // Without an employee number there is no group to look up, so an empty list is
                // returned.
                if (string.IsNullOrEmpty(empNo)) return selectList;
                var handler2 = new ApprovalHandler(CredentialToken);
                var param2 = new ApprovalParam();
                param2.Query.Module = "Claim";
                param2.Query.Flow = "Claim".ToLower();
                param2.Query.EmpNo = empNo;
                var dt2 = handler2.Get(param2);
                var code = "";
                if (dt2 != null)
                    if (dt2.Rows.Count > 0)
                    {
                        // The first row with a non-blank CODE gives the approval group. If none is
                        // found, the list stays empty.
                        foreach (DataRow dr in dt2.Rows)
                        {
                            var grpCode = dr["CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(grpCode))
                            {
                                code = grpCode;
                                break;
                            }

                        }
                    }

                if (string.IsNullOrEmpty(code)) return selectList;

                var gHandler = new ApprovalGroupHandler(CredentialToken);
                var param = new ApprovalGroupParam();

                param.Query.Module = "Claim";
                param.Query.Flow = "Claim".ToLower();
                param.Query.Code = code;
                var dt = gHandler.Get(param);

                if (dt != null)
                    if (dt.Rows.Count > 0)
                    {
                        // All employee numbers and names are read once into a dictionary keyed by
                        // the trimmed upper-case number, and the first name wins on duplicates. An
                        // approver missing from it is shown by SUP_NO.
                        var empHandler = new EmpHandler(CredentialToken);
                        var param1 = new EmpParam { Field = EmpParam.Fields.CodeList };
                        param1.Column.CustomField = "EMP_NO, EMP_NAME";
                        var dtEmp = empHandler.Get(param1);
                        var empList = new Dictionary<string, string>();
                        if (dtEmp != null && dtEmp.Rows.Count > 0)
                            foreach (DataRow dr in dtEmp.Rows)
                            {
                                var key = dr["EMP_NO"].ToTrim().ToUpper();
                                var val = dr["EMP_NAME"].ToTrim();
                                if (!empList.ContainsKey(key)) empList.Add(key, val);
                            }

                        // The highest LEVEL sets how many dropdowns are built. Group rows at
                        // levels (1, 1, 2) give "Approver 1" with two entries and "Approver 2"
                        // with one, and a level with no rows gets an empty list.
                        var max = (int)dt.Compute("Max(LEVEL)", string.Empty);

                        for (var intCnt = 1; intCnt <= max; intCnt++)
                        {
                            var valueText = new List<ValueTextItem>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                var supNo = dr["SUP_NO"].ToTrim().ToUpper();
                                var Level = dr["LEVEL"].ToInt();
                                var supName = supNo;
                                if (Level != intCnt)
                                    continue;
                                if (empList.ContainsKey(supNo)) supName = empList[supNo];

                                valueText.Add(new ValueTextItem
                                {
                                    Value = supNo,
                                    Text = supName
                                });
                            }
                            var itemSelect = new DataSelectItem
                            {
                                Description = "Approver " + intCnt,
                                Index = intCnt,
                                Data = valueText
                            };
                            selectList.Add(itemSelect);
                        }

                    }

                return selectList;
            }
            else
            {
                // Every level in this branch offers the same list of current employees.
                var param = new EmployeeParam
                {
                    Field = EmployeeParam.Fields.LookUp,
                    Query =
                    {
                        TerminationDate = CredentialToken.TerminatedDate
                    },
                    OrderBy = EmployeeParam.OrderBys.NameAndEmpNo
                };
                // A positive SelfSelectApprovalLevel limits the list by its query code's
                // expression.
                if (ClaimToken.SelfSelectApprovalLevel > 0)
                {
                    var dtQuery = new QueryManager(CredentialToken).GetExpression(ClaimToken.SelfSelectApprovalQueryCode, null);
                    if (!string.IsNullOrEmpty(ClaimToken.SelfSelectApprovalQueryCode))
                        param.Base.SubQuery = dtQuery;
                }

                // The QUERY of the MED code for claimCode supplies the expression, which replaces
                // any subquery set above. Rows[0] requires that code to exist.
                if (ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval)
                {
                    var initParam = new CodeParam
                    {
                        Field = CodeParam.Fields.LookUp,
                        Query = { Category = "MED", Code = claimCode }
                    };
                    var dtInit = new CodeHandler(CredentialToken).Get(initParam);
                    var queryCode = dtInit.Rows[0]["QUERY"].ToTrim();
                    var subQuery = new QueryManager(CredentialToken).GetExpression(queryCode, null);
                    param.Base.SubQuery = subQuery;
                }

                var dtbl = new EmployeeHandler(CredentialToken).Get(param);
                var valueTexts =
                    dtbl.Rows.Cast<DataRow>()
                        .Select(dr => new ValueTextItem
                        {
                            Value = dr["EMP_NO"].ToTrim(),
                            Text = dr["EMP_NAME"].ToTrim()
                        }).ToList();

                var selectList = new List<DataSelectItem>();
                // Self-select or range approval gives a single dropdown, and otherwise
                // SelfSelectApprovalLevel sets the count. A level of 3 gives "Approver 1" to
                // "Approver 3", all sharing valueTexts, while 0 or less gives an empty list.
                var maxLevel = (ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval) ? 1 : ClaimToken.SelfSelectApprovalLevel;
                for (var intCnt = 1; intCnt <= maxLevel; intCnt++)
                {
                    var itemSelect = new DataSelectItem
                    {
                        Description = "Approver " + intCnt,
                        Index = intCnt,
                        Data = valueTexts
                    };
                    selectList.Add(itemSelect);
                }

                return selectList;
            }

        }

        public DataTable GetParentChildCode(string category, string value = default(string), string empNo = default(string), bool isParent = false)
        {
            return new DataTable();
        }

        /// <summary>
        /// Lists the XML files in the template folder whose names start with the user's company.
        /// Both CODE and DESC hold the name with ".xml" removed, so "C1Claim.xml" gives "C1Claim".
        /// Without a CredentialToken, the table is returned with its two columns and no rows.
        /// </summary>
        public DataTable GetTemplate()
        {
            var dtTemplate = new DataTable { TableName = "Template" };
            dtTemplate.Columns.Add("CODE", typeof(string));
            dtTemplate.Columns.Add("DESC", typeof(string));
            var dir = new DirectoryInfo(AppPathUtil.TemplateXmlPath);
            if (CredentialToken != null)
            {
                var file = dir.GetFiles(CredentialToken.Company + "*.xml");
                foreach (var dr in file)
                {
                    var row = dtTemplate.NewRow();
                    var name = dr.Name;
                    row["CODE"] = name.Replace(".xml", "").Trim();
                    row["DESC"] = name.Replace(".xml", "").Trim();
                    dtTemplate.Rows.Add(row);
                }
            }

            return dtTemplate;
        }

        public DataTable GetCustomCategory(string claimCode = default(string), Dictionary<string, object> parameters = default(Dictionary<string, object>))
        {
            return new DataTable();
        }

        /// <summary>
        /// Only family categories with both claimCode and empNo are changed, and other tables pass
        /// through as views. EnableSelfDependant takes precedence over EnableRangeEntitlement.
        /// Added rows go at the end, after the SQL ordering, and a null table gives null.
        /// </summary>
        public DataView Manipulate(DataTable dt, string category, string claimCode, string empNo)
        {
            if (dt != null)
            {
                if ((category == "FAM" || category == "FAMILY" || category == "CUSTOM_FAMILY") && !string.IsNullOrEmpty(claimCode) &&
                    !string.IsNullOrEmpty(empNo))
                {
                    if (ClaimToken.EnableSelfDependant)
                    {
                        var initParam = new CodeParam
                        {
                            Field = CodeParam.Fields.LookUp,
                            Query = { Category = "MED" }
                        };
                        var param1 = initParam;
                        if(!string.IsNullOrEmpty(claimCode)) param1.Query.Code = claimCode;
                                                

                        CodeEntity entity = GetEntity<CodeEntity>(param1);
                        if(entity!=null)
                        if (!string.IsNullOrEmpty(entity.MapSubClaim))
                        {
                            // MapSubClaim "S" replaces the list with the configured self entry,
                            // "D" keeps the dependants only, and "SD" appends the self entry to
                            // them.
                            switch (entity.MapSubClaim)
                            {
                                case "S":
                                    dt.Rows.Clear();
                                    var row1 = dt.NewRow();
                                    row1["CODE"] = ClaimToken.SelfDependantCode;
                                    row1["DESC"] = ClaimToken.SelfDependantDesc;
                                    dt.Rows.Add(row1);
                                    break;
                                case "D":
                                    break;
                                case "SD":
                                    var row2 = dt.NewRow();
                                    row2["CODE"] = ClaimToken.SelfDependantCode;
                                    row2["DESC"] = ClaimToken.SelfDependantDesc;
                                    dt.Rows.Add(row2);
                                    break;
  
                            }
                        }
                     }
                    else if (ClaimToken.EnableRangeEntitlement)
                    {
                        // The period is parsed as in the SUB case, as the first day of the
                        // six-digit period's month.
                        var appPeriod = CredentialToken.Period;
                        var period = new DateTime(appPeriod.Substring(0, 4).ToInt(), appPeriod.Substring(4, 2).ToInt(), 1);

                        var entity = new EntitlementManager(CredentialToken).GetCurrentRangeEntitlement(period, empNo, claimCode);
                        // A non-null TrnNo means a current range entitlement exists. The
                        // employee's NEW_IC becomes the code and "name [SELF]" the description.
                        // DependantType "S" clears the dependants first, so only the self row
                        // remains.
                        if ((object)entity.TrnNo != null)
                        {
                            var  employeeHandler = new EmpManager(CredentialToken);
                            var empEntity = employeeHandler.GetEmp(empNo, "EMP_NO,EMP_NAME,NEW_IC");
                            var row = dt.NewRow(); 
                            row["CODE"] = empEntity.NewIc;
                            row["DESC"] = empEntity.EmpName + " [SELF]";
                            if(entity.DependantType == "S")
                            {
                                dt.Rows.Clear();
                            }
                            dt.Rows.Add(row); 
                        }

                    }
                    
                }
                
                return dt.DefaultView;
            }

            return null;
        }

        /// <summary>
        /// Converts the value to a string and doubles each single quote so it can sit inside a
        /// quoted SQL literal. For example, O'Neil becomes O''Neil, and null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
