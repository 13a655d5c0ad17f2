/*
 * Builds the ID/NAME option lists that drop-down controls bind to. Each method composes SQL text,
 * runs it through the caller's DbConnect, and wraps the named DataTable it leaves in
 * dbConn.dbDataSet in a DataView, returning null when OpenTable reports failure. GetDropdownList
 * is the central dispatcher: a category code picks a base query, then EClaimSession settings
 * append exclusion, active-flag and ordering clauses, and for family categories a self row may be
 * added after the query runs. The employee and report methods build WHERE filters from
 * comma-separated codes, mixing literal IN lists with named parameters collected in a dictionary
 * whose keys must match the ParamSyntax placeholders. Several paths read HttpContext.Current
 * session state, so they must run inside a web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls; all state comes from the
    /// passed connection, the HTTP session and EClaimSession.
    /// </summary>
    public class DropDownListDataManager
    {
        /// <summary>
        /// 根据报销类型大类获取报销类型小类
        /// </summary>
        /// <returns></returns>
        public DataView GetDropDownListCat(ref DbConnect dbConn, string sCategory, string sMapClaim = null)
        {
            // Passes null for sParameters, so this overload only suits categories that don't index
            // it; FAM, FAMILY and LEAVE with parameters need GetDropdownList directly.
            return GetDropdownList(ref dbConn, sCategory, null, sMapClaim);
        }

        /// <summary>
        /// 获取报销类型小类
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sCategory"></param>        
        /// <param name="sMapClaim"></param>
        /// <param name="sParameters"></param>
        /// <returns></returns>
        public DataView GetDropdownList(ref DbConnect dbConn, string sCategory, string[] sParameters, String sMapClaim)
        {
            String strSQL = string.Empty;
            // strSort names the column that the IgnorePrefixCode and HideClaimCodePrefix NOT LIKE
            // filters test, not the sort order; branches whose table has other display columns
            // replace the [DESC] default.
            String strSort = "[DESC]";
            // Set only by branches that should get the ISACTIVE filter appended after the switch
            // when EnabledInActiveCode is on.
            bool isCheckActive = false;


            // The switch sees the trimmed, upper-cased category, so "fam " and "FAM" choose the
            // same branch; the later FAM/FAMILY check compares case-sensitively, while the MED
            // check ignores case.
            switch (sCategory.Trim().ToUpper())
            {
                case "OP":
                    // Lists each distinct code once, as both ID and NAME; the upper-cased category
                    // goes through ToReplace before being formatted into {0}.
                    strSQL += @"SELECT DISTINCT RTRIM(LTRIM(CODE)) AS ID,RTRIM(LTRIM(CODE)) AS NAME
                              FROM CODE WHERE CATEGORY = '{0}' AND (CODE IS NOT NULL OR CODE <> '')";
                    strSQL = string.Format(strSQL, sCategory.ToUpper().ToReplace());
                    isCheckActive = true;
                    break;
                case "APPFLOW":
                    // Same table as FLOW_GROUP below, but here the ID is trimmed and strSort has
                    // no brackets.
                    strSQL = "SELECT LTRIM(RTRIM(FLOW_GROUP)) AS [ID], FLOW_GROUP_DESC AS [NAME] FROM APPROVAL_FLOW_GROUP WHERE FLOW_GROUP IS NOT NULL ";
                    strSort = "FLOW_GROUP_DESC";
                    break;
                case "TEM":
                    strSQL = "SELECT TEMPLATE_ID AS ID,TEMPLATE_NAME AS NAME FROM CLAIM_TEMPLATE_MASTER WHERE TEMPLATE_ID > 0 ";
                    strSort = "TEMPLATE_NAME";
                    break;
                case "FAM":
                    // Shows each family member as "name [relationship]", keyed by IC_PASSPORT_NUM,
                    // limited to spouse and children of the employee in sParameters[0];
                    // sParameters must be non-null with at least one element.
                    strSQL += @"SELECT LTRIM(RTRIM(NAME)) + ' [' + LTRIM(RTRIM(RELATIONSHIP)) + ']' AS NAME,IC_PASSPORT_NUM AS ID ";
                    strSQL += @"FROM FAMILY WHERE (EMP_CODE='{0}') AND ((RELATIONSHIP='SPOUSE') OR (RELATIONSHIP='SON') OR (RELATIONSHIP='DAUGHTER')) ";
                    strSQL = String.Format(strSQL, sParameters[0].ToReplace());
                    strSort = "NAME";
                    break;
                case "FAMILY":
                    // Same display as FAM but lists every family row of the employee, with no
                    // relationship filter.
                    strSQL += @"SELECT LTRIM(RTRIM(NAME)) + ' [' + LTRIM(RTRIM(RELATIONSHIP)) + ']' AS NAME,IC_PASSPORT_NUM AS ID ";
                    strSQL += @"FROM FAMILY WHERE (EMP_CODE='{0}') ";
                    strSQL = String.Format(strSQL, sParameters[0].ToReplace());
                    strSort = "NAME";
                    break;
                case "SUB":
                    SubClaimAdapter sa = new SubClaimAdapter();
                    ClmEmployeeAdapter clmEmployeeAdapter = new ClmEmployeeAdapter();
                    // The benefit scheme is looked up for employee sParameters[0] as of the login
                    // date's day; with no parameters it stays empty, which later skips the scheme
                    // filter.
                    String empBenefitScheme = sParameters != null ? clmEmployeeAdapter.GetEmpBenefitScheme(ref dbConn, sParameters[0], LoginSession.LoginDate.ToDateTime().Date) : "";

                    strSQL += @"SELECT CODE AS ID,[DESC] AS NAME FROM CODE WHERE CATEGORY = '{0}' ";
                    String filter = string.IsNullOrEmpty(sMapClaim) ? "" : sMapClaim.Trim();

                    // The employee position is taken from the third element only when at least
                    // three are passed; otherwise an empty position is checked.
                    var strEmployeePosition = (sParameters != null && sParameters.Length > 2) ? sParameters[2] : "";
                    // Only when sub-claims for this position, category and map-claim filter are
                    // tied to benefit schemes is the scheme condition below added.
                    bool isFoundTheBSForEmpPos = sa.IsSubClaimWithBenefitScheme(ref dbConn,
                                                                                strEmployeePosition,
                                                                                sCategory,
                                                                                filter);

                    // The {1} placeholder is appended before the single String.Format so both
                    // values are filled in one pass; appending it after formatting would leave a
                    // literal {1} in the SQL.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        strSQL += " AND MAPCLAIM = '{1}' ";
                        strSQL = String.Format(strSQL, sCategory.ToUpper().ToReplace(), filter.ToReplace());
                    }
                    else
                    {
                        strSQL = String.Format(strSQL, sCategory.ToUpper().ToReplace());
                    }

                    if (isFoundTheBSForEmpPos && !string.IsNullOrEmpty(empBenefitScheme))
                    {
                        // Surrounding both the column and the scheme with commas makes LIKE match
                        // whole list entries: BENEFIT_SCHEME "A1,B2" becomes ",A1,B2," and matches
                        // "%,B2,%" but not "%,B,%"; a null column yields just "," and matches
                        // nothing.
                        String strCondition1 = " AND ',' + COALESCE(RTRIM(LTRIM(BENEFIT_SCHEME)) + ',', '') like '%,{0},%' ";
                        // Formatted on its own because strSQL has already been formatted; the
                        // clause is appended complete.
                        strCondition1 = String.Format(strCondition1, empBenefitScheme.Trim().ToReplace());

                        strSQL += strCondition1;
                    }

                    isCheckActive = true;

                    break;
                case "CODECATEGORY":
                    // Lists the code categories whose CATEGORY_CODE carries the fixed value, using
                    // LONG_DESC as the display text.
                    strSQL = "SELECT DISTINCT CATEGORY AS ID,[LONG_DESC] AS NAME FROM CODE WHERE CATEGORY_CODE = 'eClaim' ";
                    strSort = "[LONG_DESC]";
                    isCheckActive = true;
                    
                    break;
                case "EMAILHEADER":
                    strSQL = "SELECT EMAIL_HEADER_ID AS ID, EMAIL_HEADER_NAME AS NAME FROM EMAILHEADER WHERE EMAIL_HEADER_ID > 0 ";
                    strSort = "[EMAIL_HEADER_NAME]";
                    break;
                case "EMAILTEMPLATE":
                    strSQL = "SELECT EMAIL_TEMPLATE_ID AS ID, EMAIL_TEMPLATE_NAME AS NAME FROM EMAILTEMPLATE WHERE EMAIL_TEMPLATE_ID > 0 ";
                    strSort = "[EMAIL_TEMPLATE_NAME]";
                    break;
                case "EMAILSTYLE":
                    strSQL = "SELECT EMAIL_STYLE_ID AS ID, EMAIL_STYLE_NAME AS NAME FROM EMAILSTYLE WHERE EMAIL_STYLE_ID > 0 ";
                    strSort = "[EMAIL_STYLE_NAME]";
                    break;
                case "EMAILEVENT":
                    strSQL = "SELECT EVENT_ID AS ID, EVENT_NAME AS NAME FROM EMAILEVENTALERT WHERE EVENT_ID > 0  ";
                    strSort = "[EVENT_NAME]";
                    break;
                case "BEN2":
                    // BEN2 uses the code itself as ID, while BEN below keys each row by the
                    // table's ID column; both show the code as NAME.
                    strSQL = "SELECT CODE AS ID, CODE AS NAME FROM CODE WHERE CATEGORY ='BEN' ";
                    strSort = "[CODE]";
                    isCheckActive = true;
                    break;
                case "BEN":
                    strSQL = "SELECT ID, CODE AS NAME FROM CODE WHERE CATEGORY ='BEN' ";
                    strSort = "[CODE]";
                    isCheckActive = true;
                    break;
                case "CURRENCY":
                    strSQL = "SELECT COUNTRY_CODE AS ID, COUNTRY_DESC AS NAME FROM CLMCURHD WHERE COUNTRY_CODE IS NOT NULL ";
                    strSort = "[COUNTRY_DESC]";
                    break;
                case "FLOW_GROUP":
                    strSQL = "SELECT FLOW_GROUP AS ID, FLOW_GROUP_DESC AS NAME FROM APPROVAL_FLOW_GROUP WHERE FLOW_GROUP IS NOT NULL ";
                    strSort = "[FLOW_GROUP_DESC]";
                    break;
                case "QUERY":
                    strSQL = "SELECT QUERY_CODE AS ID, QUERY_DESC AS NAME FROM FLOW_QUERY WHERE QUERY_CODE IS NOT NULL ";
                    strSort = "[QUERY_DESC]";
                    break;
                case "EMAIL_CC":
                    strSQL = "SELECT CC_EMAIL_GROUP_ID AS ID, CC_EMAIL_GROUP_NAME AS NAME FROM CLM_EMAIL_CC_GROUP WHERE ID >0 ";
                    strSort = "[CC_EMAIL_GROUP_NAME]";
                    break;
                case "LEAVE":
                    // Without parameters every approved leave date of every employee is listed,
                    // with DATE left in its native type.
                    if (sParameters == null)
                    {
                        strSQL = "select DATE AS ID,DATE AS NAME from leav_trx WHERE approved = 'Y'";
                    }
                    else
                    {
                        // With parameters, DATE is cast to the text type Helper.SqlCast gives for
                        // this source. The NOT IN subquery drops leave dates already used by the
                        // same employee's medical claims that are approved or pending
                        // (claim_approved 1 or null), except transaction {1}, so a claim being
                        // edited still offers its own dates. {0} is the logged-in employee, {1}
                        // sParameters[1], {2} the session leave code.
                        strSQL = "select cast(DATE as " + Helper.SqlCast("SQL_VARCHAR", dbConn.DbSource) + ") AS ID,cast(DATE as " + Helper.SqlCast("SQL_VARCHAR", dbConn.DbSource) + @") AS NAME from leav_trx WHERE approved = 'Y' AND leave_code = '{2}' and empcode = '{0}'
                         and date not in
                         (
                            select date from leav_trx where id in (
                                select id from leav_trx where empcode = '{0}' and approved = 'Y' and date in (
                                    select date9 from medical where (claim_approved = 1 or claim_approved is null) and empcode = '{0}' and trans_no <> '{1}' and date9 is not null
                                    )
                                )
                        )";

                        HttpContext context = HttpContext.Current;
                        LoginToken loginToken = context.Session["LoginToken"] as LoginToken;
                        // sParameters must hold at least two elements here, since index 1 supplies
                        // the transaction number to exclude.
                        if (loginToken != null)
                            strSQL = String.Format(strSQL, loginToken.EmpNo.ToReplace(), sParameters[1].ToReplace(), EClaimSession.Claim_using_leave_code);
                    }
                    break;
                case "GLACC":
                    // "WHERE 1=1" lets the optional AND clauses added after the switch attach
                    // without checking whether a condition already exists.
                    strSQL = "SELECT DISTINCT ACCOUNT_CODE AS ID, ACCOUNT_CODE AS NAME FROM GL_MAPPING WHERE 1=1 ";
                    strSort = "ACCOUNT_CODE";
                    break;
                case "GLCSTCTR":
                    strSQL = "SELECT MAPCODE AS ID, MAPCODE AS NAME FROM CODE WHERE CATEGORY ='CST' AND (CODE IS NOT NULL AND CODE <>'') ";
                    strSort = "MAPCODE";
                    break;
                default:
                    // Only category COM on a SQL data source reads the Companies table; COM on
                    // other sources, and any unlisted category, read the CODE table for that
                    // category.
                    if (sCategory.Trim().ToUpper() == "COM" && dbConn.DbSource.Equals(DataSourceType.SQL))
                    {
                        strSQL += @"SELECT RTRIM(LTRIM(CompanyCode)) AS ID,RTRIM(LTRIM(CompanyCode)) + ' - ' + RTRIM(LTRIM([CompanyName])) AS NAME FROM Companies WHERE 1=1";
                        strSort = "[CompanyName]";
                    }
                    else
                    {
                        // Displays "CODE - DESC", e.g. code "A1" with description "Travel" shows
                        // "A1 - Travel".
                        strSQL += @"SELECT RTRIM(LTRIM(CODE)) AS ID,RTRIM(LTRIM(CODE)) + ' - ' + RTRIM(LTRIM([DESC])) AS NAME
                              FROM CODE
                              WHERE CATEGORY = '{0}' AND (CODE IS NOT NULL OR CODE <> '')";
                        strSQL = String.Format(strSQL, sCategory.ToUpper().ToReplace());
                    }

                    // The MAP_REF filter applies only when the session SubCategory equals
                    // sMapClaim and a third parameter exists; that parameter is upper-cased before
                    // formatting.
                    if (!string.IsNullOrEmpty(EClaimSession.SubCategory)
                        && EClaimSession.SubCategory.Equals(sMapClaim) && (sParameters != null && sParameters.Length > 2))
                    {
                        strSQL += " AND MAP_REF = '{0}'";
                        strSQL = String.Format(strSQL, sParameters[2].ToUpper().ToReplace());
                    }

                    isCheckActive = true;
                    break;
            }

            // Implement name dont want to show
            if (!string.IsNullOrEmpty(EClaimSession.IgnorePrefixCode))
                strSQL += " AND " + strSort + " NOT LIKE '%" + EClaimSession.IgnorePrefixCode + "%'";

            // Same substring exclusion with the second setting, skipped when the category is MED
            // in any letter case.
            if (!string.IsNullOrEmpty(EClaimSession.HideClaimCodePrefix) && sCategory.EqualsIgnoreCase("MED") == false)
            {
                strSQL += " AND " + strSort + " NOT LIKE '%" + EClaimSession.HideClaimCodePrefix + "%'";
            }

            // A null ISACTIVE counts as active, so rows that never had the flag set stay listed.
            if (EClaimSession.EnabledInActiveCode && isCheckActive)
            {
                strSQL += "  AND (ISACTIVE = 1 OR ISACTIVE IS NULL) ";
            }

            // Every category is ordered by its NAME alias regardless of strSort.
            strSQL += " ORDER BY NAME ";

            // [Check open table is successful or not..]
            if (!dbConn.OpenTable(strSQL, false, "dtDropDown"))
            {
                // On failure the self-dependant step is skipped too; callers must handle a null
                // view.
                return null;
            }

            DataTable dtReturn = dbConn.dbDataSet.Tables["dtDropDown"];


            // After the query runs, FAM and FAMILY lists can be reshaped by the claim template's
            // dependency option, fetched with sMapClaim as the key.
            if (EClaimSession.EnableSelfDependant)
            {
                if (sCategory.Trim().Equals("FAM") || sCategory.Trim().Equals("FAMILY"))
                {
                    ClaimTemplateAdapter claimTemplateAdapter = new ClaimTemplateAdapter();
                    string depencyOption = claimTemplateAdapter.GetDependency(ref dbConn, sMapClaim);
                    if (!string.IsNullOrEmpty(depencyOption.Trim()))
                    {
                        // Trimmed "S" reduces the list to the single self row; "SD" keeps the
                        // family rows and adds self on top; any other value leaves the query
                        // result as is.
                        switch (depencyOption.Trim())
                        {
                            case "S":
                                // Clearing rows rather than building a new table keeps the ID/NAME
                                // columns, so NewRow below matches the schema.
                                dtReturn.Rows.Clear();
                                DataRow drS = dtReturn.NewRow();
                                drS["ID"] = EClaimSession.SelfDependantCode;
                                drS["NAME"] = EClaimSession.SelfDependantDesc;
                                dtReturn.Rows.Add(drS);
                                return new DataView(dtReturn);
                            case "SD":
                                DataRow dr = dtReturn.NewRow();
                                dr["ID"] = EClaimSession.SelfDependantCode;
                                dr["NAME"] = EClaimSession.SelfDependantDesc;
                                // Inserting at index 0 puts self ahead of the family rows even
                                // though the query sorted by NAME.
                                dtReturn.Rows.InsertAt(dr, 0);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return new DataView(dtReturn);
        }

        /// <summary>
        /// Returns a dataview containing Template list available
        /// </summary>
        /// <returns></returns>
        public DataView GetDropdownListTemplate(ref DbConnect dbConn)
        {
            // Without a LoginToken in the session the loop is skipped and an empty view with NAME
            // and ID columns is returned.
            HttpContext context = HttpContext.Current;
            LoginToken loginToken = context.Session["LoginToken"] as LoginToken;

            DataView dvXml = new DataView();
            DataTable dtXml = new DataTable() { TableName = "Template" };
            // The view is bound before the columns exist; it reads the table live, so the columns
            // added next are still visible through it.
            dvXml.Table = dtXml;
            dtXml.Columns.Add("NAME", typeof(string));
            dtXml.Columns.Add("ID", typeof(string));



            // Templates are XML files in an XML folder one level above the mapped server path,
            // filtered by the login company as a file-name prefix.
            string folder = PathHelper.eClaimServerMapPath + "/../XML";
            DirectoryInfo directoryInfo = new DirectoryInfo(folder);
            if (loginToken != null)
            {
                foreach (FileInfo FileInfo in directoryInfo.GetFiles(loginToken.Company + "*.xml"))
                {
                    string fileName = FileInfo.Name;
                    DataRow drXml = dtXml.NewRow();
                    // ID and NAME are both the file name without ".xml", e.g. "C01Claim.xml" gives
                    // "C01Claim".
                    drXml["ID"] = fileName.Replace(".xml", "").Trim();
                    drXml["NAME"] = fileName.Replace(".xml", "").Trim();
                    dtXml.Rows.Add(drXml);
                }
            }
            return dvXml;

        }

        /// <summary>
        /// Get Department
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sSupCode"></param>
        /// <returns></returns>
        public DataView GetEmpDepForReport(ref DbConnect dbConn, string sSupCode)
        {
            // Lists the distinct departments of employees whose approval flow names this
            // supervisor; the LEFT JOIN keeps a department with no DEP code row, with a null NAME.
            Dictionary<string, object> htDepReport = new Dictionary<string, object>();
            // The supervisor code is trimmed and passed as a named parameter; a null code throws
            // here.
            htDepReport.Add("SUPERVISOR_CODE", sSupCode.Trim());

            String strQuery = @"SELECT DISTINCT EMP.DEPARTMENT_CODE AS ID,C.[DESC] AS NAME
                            FROM EMPLOYEE EMP LEFT JOIN CODE C ON (EMP.DEPARTMENT_CODE = C.CODE AND C.CATEGORY = 'DEP')
                            WHERE EMP_NO IN(SELECT DISTINCT EMP_NO FROM EMP_APPROVAL_FLOW WHERE SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"SUPERVISOR_CODE)
                            ORDER BY NAME";


            if (!dbConn.OpenTable(strQuery,
                    false, "dtEmpForReport", htDepReport))
            {
                return null;
            }

            return new DataView(dbConn.dbDataSet.Tables["dtEmpForReport"]);
        }

        /// <summary>
        /// Get Employee
        /// </summary>
        /// <param name="dbConn">DbConnect</param>
        /// <param name="dtLogin">datetime</param>
        /// <param name="sSupCode">Supervisor Code</param>
        /// <param name="sDepCode">Department Code</param>
        /// <param name="sCompanyCode">Company Code</param>
        /// <returns></returns>
        public DataView GetEmployeeForReport(ref DbConnect dbConn, DateTime dtLogin, string sSupCode, string sDepCode, string sCompanyCode, String sCostCentreCost = "", int entYear = 0, string dtCutOffField = "TERMINATION_DATE")
        {
            string condition = string.Empty;

            // Dictionary Values
            Dictionary<string, object> htEmployeeReport = new Dictionary<string, object>();

            // A blank value or "All" skips the filter; otherwise the comma list becomes a literal
            // IN list, e.g. "D1,D2" gives IN('D1','D2'). Elements are not trimmed, so "D1, D2"
            // yields ' D2'.
            if (!string.IsNullOrEmpty(sDepCode.Trim())
                && !sDepCode.EqualsIgnoreCase("All"))
            {
                condition += " AND "
                + "DEPARTMENT_CODE"
                + " IN('" + string.Join("','", sDepCode.ToReplace().Split(new char[] { ',' })) + "') ";
            }

            if (!string.IsNullOrEmpty(sCompanyCode.Trim())
                && !sCompanyCode.EqualsIgnoreCase("All"))
            {
                condition += " AND "
                + "COMPANY_CODE"
                + " IN('" + string.Join("','", sCompanyCode.ToReplace().Split(new char[] { ',' })) + "') ";
            }

            if (!string.IsNullOrEmpty(sCostCentreCost.Trim())
                && !sCostCentreCost.EqualsIgnoreCase("All"))
            {
                condition += " AND "
                + "COST_CENTRE_CODE"
                + " IN('" + string.Join("','", sCostCentreCost.ToReplace().Split(new char[] { ',' })) + "') ";
            }

            // dtCutOffField is placed into the SQL as a column name; employees with no cut-off
            // date, or one on or after the login date, are kept.
            String fromMonthYear = @"SELECT EMP_NO FROM EMPLOYEE
                               WHERE ((" + dtCutOffField + @" IS NULL) OR (" + dtCutOffField + @">='" + dtLogin.ToString("yyyy-MM-dd") + @"'))";
            fromMonthYear += condition;

            // Keeps only employees hired in or before entYear; zero or a negative value skips the
            // filter.
            if (entYear > 0)
            {
                htEmployeeReport.Add("ENTYEAR", entYear);
                fromMonthYear += "AND YEAR(HIRED_DATE)<=" + dbConn.ParamSyntax + "ENTYEAR ";
            }

            htEmployeeReport.Add("SUPERVISOR_CODE", sSupCode.Trim());
            // NAME comes from a correlated subquery, and the {0} left inside the supervisor
            // condition is filled by the formatting steps below.
            String query = @"SELECT DISTINCT EMP_NO AS ID , (SELECT LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) +'] '
                            FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO=EMP_APPROVAL_FLOW.EMP_NO) AS NAME
                            FROM EMP_APPROVAL_FLOW
                            WHERE (SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"SUPERVISOR_CODE {0})
                            AND EMP_NO IN (" + fromMonthYear + @")";


            query += @" ORDER BY NAME";

            if (EClaimSession.EnabledStandIn)
            {
                query = String.Format(query, " OR STANDIN = " + dbConn.ParamSyntax + "SUPERVISOR_CODE {0}");
            }

            if (!EClaimSession.SupervisorRptExclude)
            {
                // Unless the setting excludes them, the supervisor appears in their own list,
                // matched by EMP_NO against the same trimmed code.
                htEmployeeReport.Add("EMP_NO", sSupCode.Trim());
                query = String.Format(query, " OR EMP_NO = " + dbConn.ParamSyntax + "EMP_NO");
            }
            else
            {
                query = String.Format(query, "");
            }

            if (!dbConn.OpenTable(query,
                    false, "dtEmployeeForReport", htEmployeeReport))
            {
                return null;
            }

            // Returns null both when the query fails and when no table of that name is in the data
            // set.
            DataTable dtReturn = dbConn.dbDataSet.Tables["dtEmployeeForReport"];
            if (dtReturn != null)
            {
                return new DataView(dtReturn);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Populate Employee Data Based On Login
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dtLogin"></param>
        /// <param name="sRole"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sDept"></param>
        /// <param name="sCompany"></param>
        /// <param name="sLoginUser"></param>
        /// <returns></returns>
        public DataView GetDdlEmployee(ref DbConnect dbConn, DateTime dtLogin, string sRole,
            string sEmpNo, string sDept, string sCompany, string sEmpCostCentreCode, string sLoginUser = "", int entYear = 0)
        {
            Dictionary<string, object> htDdlEmployee = new Dictionary<string, object>();

            string query = "SELECT LTRIM(RTRIM(EMP_NO)) AS ID, LTRIM(RTRIM(EMP_NAME)) + ' [' + LTRIM(RTRIM(EMP_NO)) +'] '  AS NAME FROM EMPLOYEE ";

            // Only employees not terminated before the login date are listed.
            query += " WHERE ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + @"')) ";


            // A single department uses a named parameter; a comma list is split into a literal IN
            // list. The cost-centre and employee-number filters below follow the same pattern.
            if (!string.IsNullOrEmpty(sDept.Trim()))
            {
                if (sDept.Contains(","))
                {
                    var deptCodes = sDept.ToReplace().Split(new char[] { ',' });
                    query += " AND DEPARTMENT_CODE IN('" + string.Join("','", deptCodes) + "') ";
                }
                else
                {
                    htDdlEmployee.Add("DEPARTMENT_CODE", sDept);
                    query += " AND DEPARTMENT_CODE = " + dbConn.ParamSyntax + "DEPARTMENT_CODE ";
                }
            }
            if (!string.IsNullOrEmpty(sEmpCostCentreCode.Trim()))
            {
                if (sEmpCostCentreCode.Contains(","))
                {
                    var empCostCentreCodes = sEmpCostCentreCode.ToReplace().Split(new char[] { ',' });
                    query += " AND COST_CENTRE_CODE IN('" + string.Join("','", empCostCentreCodes) + "') ";
                }
                else
                {
                    htDdlEmployee.Add("COST_CENTRE_CODE", sEmpCostCentreCode);
                    query += " AND COST_CENTRE_CODE = " + dbConn.ParamSyntax + "COST_CENTRE_CODE ";
                }
            }
            if (!string.IsNullOrEmpty(sEmpNo.Trim()))
            {
                if (sEmpNo.Contains(","))
                {
                    var empNumbers = sEmpNo.ToReplace().Split(new char[] { ',' });
                    query += " AND EMP_NO IN('" + string.Join("','", empNumbers) + "') ";
                }
                else
                {
                    htDdlEmployee.Add("EMP_NO", sEmpNo);
                    query += " AND EMP_NO = " + dbConn.ParamSyntax + "EMP_NO ";
                }
            }
            if (!string.IsNullOrEmpty(sCompany.Trim()) && !sCompany.EqualsIgnoreCase("All"))
            {
                // Admins get the same single-parameter or literal-list handling as the filters
                // above.
                if (sRole.Trim().Equals("Admin", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (sCompany.Contains(","))
                    {
                        var companyCodes = sCompany.ToReplace().Split(new char[] { ',' });
                        query += " AND COMPANY_CODE IN('" + string.Join("','", companyCodes) + "') ";
                    }
                    else
                    {
                        htDdlEmployee.Add("COMPANY_CODE", sCompany.Trim());
                        query += " AND COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE ";
                    }
                }
                else
                {
                    // Other roles get one parameter per company: "'C1','C2'" splits into "'C1'"
                    // and "'C2'", each trimmed of spaces and outer quotes with doubled quotes
                    // collapsed, stored as COMPANY_CODE0 and COMPANY_CODE1 and referenced in the
                    // IN list.
                    var companyCodes = sCompany.Split(new char[] { ',' });
                    var companyParams = new List<string>();
                    for (int i = 0; i < companyCodes.Length; i++)
                    {
                        string companyKey = "COMPANY_CODE" + i;
                        htDdlEmployee.Add(companyKey, companyCodes[i].Trim().Trim('\'').Replace("''", "'"));
                        companyParams.Add(dbConn.ParamSyntax + companyKey);
                    }
                    query += " AND COMPANY_CODE IN (" + string.Join(",", companyParams) + ") ";
                }
            }

            // Added on 02/05/2012: For Data Filtering on Admin Role Level
            if (sRole.Trim().Equals("Admin", StringComparison.CurrentCultureIgnoreCase))
            {
                // GetAdminQuery receives the same parameter dictionary by ref, so any parameters
                // it adds travel with the query; a non-empty result is ANDed in.
                string filterQuery = Helper.GetAdminQuery(ref dbConn, ref htDdlEmployee, sLoginUser);
                query += (!string.IsNullOrEmpty(filterQuery)) ? " AND " + filterQuery : filterQuery;
            }

            if (entYear > 0)
            {
                htDdlEmployee.Add("ENTYEAR", entYear);
                query += "AND YEAR(HIRED_DATE)<=" + dbConn.ParamSyntax + "ENTYEAR ";
            }

            query += " ORDER BY NAME";

            // The dictionary must hold exactly the parameters the SQL text refers to, which is why
            // each filter adds its key only on the branch that emits its placeholder.
            if (!dbConn.OpenTable(query, false, "dtDdlEmployee", htDdlEmployee))
            {
                return null;
            }

            DataTable dtReturn = dbConn.dbDataSet.Tables["dtDdlEmployee"];
            if (dtReturn != null)
            {
                return new DataView(dtReturn);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get Sub-ordinates for Approval Limit Report
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sSupCode"></param>
        /// <param name="entYear"></param>
        /// <returns></returns>
        public DataView GetEmpForReportLimitApproval(ref DbConnect dbConn, string sSupCode, int entYear = 0)
        {
            // Lists employees whose approval path has this supervisor at any of levels 1–10, each
            // level's approver code resolved to one EMP_NO via TOP 1; the supervisor is excluded,
            // and one SUP_CODE parameter serves every comparison.
            Dictionary<string, object> htEmployeeReport = new Dictionary<string, object>();
            htEmployeeReport.Add("SUP_CODE", sSupCode.Trim());
            // DISTINCT collapses employees reached through several child paths or several matching
            // levels into one row.
            String query = @"SELECT DISTINCT MASTER.EMP_NO AS ID , LTRIM(RTRIM(EMP.EMP_NAME)) + ' [ ' + LTRIM(RTRIM(EMP.EMP_NO)) +' ] ' AS NAME
                            FROM CLM_APP_FLOW_MASTER MASTER
                            INNER JOIN CLM_APP_FLOW_CHILD CHILD ON MASTER.ID = CHILD.MASTER_ID
                            INNER JOIN EMPLOYEE EMP ON EMP.EMP_NO = MASTER.EMP_NO
                            INNER JOIN (
                            SELECT APP_PATH_CODE,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL1) AS LEVEL1,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL2) AS LEVEL2,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL3) AS LEVEL3,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL4) AS LEVEL4,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL5) AS LEVEL5,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL6) AS LEVEL6,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL7) AS LEVEL7,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL8) AS LEVEL8,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL9) AS LEVEL9,
                            (SELECT TOP 1 EMP_NO FROM CLM_APP_APPROVER APR WHERE APR.APPROVER_CODE = CLM.LEVEL10) AS LEVEL10

                            FROM CLM_APP_PATH CLM ) AS T ON T.APP_PATH_CODE = CHILD.APP_PATH_CODE
                            WHERE (T.LEVEL1 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL2 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL3 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL4 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL5 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL6 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL7 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL8 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL9 = " + dbConn.ParamSyntax + @"SUP_CODE
                                OR T.LEVEL10 = " + dbConn.ParamSyntax + @"SUP_CODE)
                            AND MASTER.EMP_NO <> " + dbConn.ParamSyntax + @"SUP_CODE
                            ";

            if (entYear>0)
            {
                htEmployeeReport.Add("ENTYEAR", entYear);
                query += "AND YEAR(EMP.HIRED_DATE)<=" + dbConn.ParamSyntax + "ENTYEAR ";
            }

            // Sorted by employee number rather than by the displayed name.
            query += @" ORDER BY MASTER.EMP_NO";

            if (!dbConn.OpenTable(query, false, "dtEmpForReportNewApproval", htEmployeeReport))
            {
                return null;
            }

            DataTable dtReturn = dbConn.dbDataSet.Tables["dtEmpForReportNewApproval"];
            if (dtReturn != null)
            {
                return new DataView(dtReturn);
            }
            else
            {
                return null;
            }


        }

        /// <summary>
        /// Get Employee For Entry Officer
        /// </summary>
        /// <param name="dbConn">DbConnect</param>
        /// <param name="dtLogin">datetime</param>
        /// <param name="sLoginEmpNo">Login Employee Number</param>
        /// <param name="sSupCode">Supervisor Code</param>
        /// <param name="sDepCode">Department Code</param>
        /// <param name="sCompanyCode">Company Code</param>
        /// <returns></returns>
        public DataView GetEntryOfficerEmpForReport(ref DbConnect dbConn, DateTime dtLogin, string sLoginEmpNo, string sSupCode, string sDepCode, string sCompanyCode)
        {
            // Build the criteria first
            string condition = string.Empty;

            // Dictionary Values
            Dictionary<string, object> htHrReport = new Dictionary<string, object>();

            // Unlike the other report methods, department and company are each taken as one value
            // bound to a named parameter, with no comma splitting.
            if (!string.IsNullOrEmpty(sDepCode.Trim()) && !sDepCode.EqualsIgnoreCase("All"))
            {
                htHrReport.Add("DEPARTMENT_CODE", sDepCode.Trim());
                condition += " AND EMP.DEPARTMENT_CODE = " + dbConn.ParamSyntax + "DEPARTMENT_CODE";
            }

            if (!string.IsNullOrEmpty(sCompanyCode.Trim()) && !sCompanyCode.EqualsIgnoreCase("All"))
            {
                htHrReport.Add("COMPANY_CODE", sCompanyCode.Trim());
                condition += " AND EMP.COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE";
            }

            // Get the builder of query
            string builderSql = string.Empty;

            // MSSQL || MSACCESS
            builderSql = (dbConn.DbSource.Equals(DataSourceType.SQL))
                         ? @"SELECT Q.LeftFlag,Q.OperateFlag,Q.FieldValue,Q.ColumnName,Q.RightFlag,Q.RelType
                                FROM ReportDetail Q,E_SETUP0 E
                                WHERE E.PARAM ='" + sSupCode.ToReplace() + @"@ntry' AND CAST(E.MEMO AS CHAR) = Q.ReportId
                                ORDER BY Q.ID"
                         : @"SELECT Q.STATUS,Q.OP,Q.VALUE,Q.FIELD,Q.STATUS2,Q.RELATION
                                FROM QUERY Q,E_SETUP0 E
                                WHERE E.PARAM ='" + sSupCode.ToReplace() + @"@ntry' AND E.MEMO = Q.CODE
                                ORDER BY Q.ID";

            if (!dbConn.OpenTable(builderSql, false, "dtBuilder"))
            {
                return null;
            }

            // Case where Removed Dataset
            DataTable dtBuilder = dbConn.dbDataSet.Tables["dtBuilder"];

            // Helper.GetSqlQuery turns those criteria rows into WHERE text and may add parameters
            // to htHrReport, which is then used for the main query.
            string filterCondition = Helper.GetSqlQuery(ref dbConn, dtBuilder, ref htHrReport);


            // The criteria text opens the WHERE clause, so the department and company conditions,
            // each starting with AND, must follow it.
            string queryEntryOfficer = @"SELECT LTRIM(RTRIM(EMP_NO)) AS ID,'[' + LTRIM(RTRIM(EMP_NO)) +'] ' + EMP_NAME AS NAME
                                FROM EMPLOYEE EMP
                                WHERE " + filterCondition + condition;


            queryEntryOfficer += " AND ((EMP.TERMINATION_DATE IS NULL) OR (EMP.TERMINATION_DATE>='" + dtLogin.ToString("yyyy-MM-dd") + "')) ";
            // The logged-in officer is left out of their own list.
            queryEntryOfficer += " AND EMP.EMP_NO <> '" + sLoginEmpNo.ToReplace() + "' "; ;

            if (string.IsNullOrEmpty(filterCondition.Trim()))
            {
                // With no criteria the query is replaced by one row with empty NAME and ID,
                // returned when any employee meets the department and company conditions; the date
                // and self-exclusion clauses are dropped.
                queryEntryOfficer = "SELECT TOP 1 '' AS NAME, '' AS ID FROM EMPLOYEE EMP WHERE EMP_NO IS NOT NULL " + condition;
            }


            if (!dbConn.OpenTable(queryEntryOfficer,
                false, "dtEntryOfficerEmpForReport", htHrReport))
            {
                return null;
            }

            // Returns null when the result table is missing, matching the failure return above.
            DataTable dtReturn = dbConn.dbDataSet.Tables["dtEntryOfficerEmpForReport"];
            if (dtReturn != null)
            {
                return new DataView(dtReturn);
            }
            else
            {
                return null;
            }
        }
    }
}
