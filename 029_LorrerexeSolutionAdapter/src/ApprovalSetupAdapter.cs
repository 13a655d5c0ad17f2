/*
 * Supplies lookup tables and the approver candidate list for an approval-setup page, reading
 * through the DbConnect passed in by reference. Each method takes a Parameter whose Query carries
 * the filters. GetDepartmentTable caches its result in the page ViewState, while
 * GetLeaveSchemeTable and GetEmpList query the database on every call. GetEmpList fills the
 * caller's EmpItemList from the current company's EMPLOYEE table and, for eLeave and eTraining,
 * from every other company listed in SETUP through the cross-company connection; it then appends
 * group codes. Errors are reported through ApprovalSetupContext.Current["ErrorMsg"] rather than
 * through a return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using System.Web.UI;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Adapter
{
    public class ApprovalSetupAdapter:BasePage
    {
        /// <summary>
        /// Filter values read by the methods below. Every string starts empty, so an unset filter
        /// passes the IsNullOrEmpty checks without any null handling. GetEmpList reads Application,
        /// LoginPeriod, CompanyCode, sLeaveLvGrpSup, eAppraisalAppAdminQuery and EAppraisalAccess.
        /// GetLeaveSchemeTable reads CompanyCode and eLeaveEntpGrp2Key, and GetDepartmentTable
        /// reads DepartmentCategoryCode.
        /// </summary>
        public class Query
        {
            public string Application = string.Empty;
            public string DepartmentCategoryCode = string.Empty;
            public string CompanyCode = string.Empty;
            /// <summary>
            /// Must hold at least six characters, year then month, because GetEmpList slices it
            /// with Substring(0, 4) and Substring(4, 2); a shorter value throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public string LoginPeriod = string.Empty;
            public string SectMapKey = string.Empty;
            public string SectMapField = string.Empty;
            public string sDepartmentField = string.Empty;
            public string sDepartmentValue = string.Empty;
            public string eLeaveEntpGrp2Key = string.Empty;
            public string eLeaveDefDdlVal = string.Empty;
            public string sLeaveSchemeCodeValue = string.Empty;
            public string sLeaveLvGrpSup = string.Empty;
            public string eAppraisalAppAdminQuery = string.Empty;
            public string EAppraisalAccess = string.Empty; 

        }

        public enum Field { Default }
        public enum GroupBy { Default }
        public enum OrderBy { Default }

        /// <summary>
        /// Bundles the enum selectors with a Query instance created up front, so callers can set
        /// Query fields directly after construction.
        /// </summary>
        public class Parameter
        {
            public ApprovalSetupAdapter.Field Field;
            public ApprovalSetupAdapter.GroupBy GroupBy;
            public ApprovalSetupAdapter.OrderBy OrderBy;
            public ApprovalSetupAdapter.Query Query = new ApprovalSetupAdapter.Query();
            public Parameter() { }
        }

        /// <summary>
        /// Returns code rows for DepartmentCategoryCode, which CodeAdapter orders descending. Once
        /// the table is stored in ViewState, later calls on the same page return it without
        /// touching the database, so a changed DepartmentCategoryCode has no effect until that
        /// ViewState entry is cleared.
        /// </summary>
        public DataTable GetDepartmentTable(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs)
        {
            CodeAdapter adpCodeL = new CodeAdapter();
            if (ViewState["viewStateDepartmentTable"] != null)
            {
                return ViewState["viewStateDepartmentTable"] as DataTable;
            }

            CodeAdapter.Parameter prmCode = new CodeAdapter.Parameter();

            prmCode.Query.Category = prmAs.Query.DepartmentCategoryCode;
            prmCode.OrderBy = CodeAdapter.OrderBy.Desc;

            bool ret = adpCodeL.Open(ref DbConn, "DepartmentTable", prmCode);
            DataSet dsTmp = DbConn.dbDataSet;
            ViewState["viewStateDepartmentTable"] = dsTmp.Tables["DepartmentTable"];
            return dsTmp.Tables["DepartmentTable"];
        }

        /// <summary>
        /// Returns CODE and DESC of the CODE rows whose CATEGORY equals eLeaveEntpGrp2Key, sorted
        /// by DESC, or null if the query fails.
        /// </summary>
        public DataTable GetLeaveSchemeTable(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs)
        {
            string sTable = "dtLeaveScheme";
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // With no company code, only rows without a company match. With a company code, only
            // that company's rows match and rows without a company are excluded. For example,
            // CompanyCode "A1" yields "COMPANY_CODE = :COMPANY_CODE" when ParamSyntax is ":".
            string sWhereClause = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
            if (!string.IsNullOrEmpty(prmAs.Query.CompanyCode))
            {
                dicParam.Add("COMPANY_CODE", prmAs.Query.CompanyCode);
                sWhereClause = "COMPANY_CODE = " + DbConn.ParamSyntax + "COMPANY_CODE";
            }
            dicParam.Add("CATEGORY", prmAs.Query.eLeaveEntpGrp2Key);

            string sSQL = @"select [CODE], [DESC] from CODE 
                            where CATEGORY = " + DbConn.ParamSyntax + @"CATEGORY 
                            AND {0} order by [DESC]";
            // The chosen company clause fills the {0} slot. Only fixed clause text is formatted
            // into the statement; the values stay as parameters.
            sSQL = string.Format(sSQL, sWhereClause);

            bool ret = DbConn.OpenTable(sSQL, false, sTable, dicParam);
            if (ret)
            {
                return DbConn.dbDataSet.Tables[sTable];
            }
            return null;
        }

        public DataTable GetSectionTable(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs)
        {
            return null;
        }
        public DataTable GetApplyToTypeTable(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs)
        {
            return null;
        }
        public DataTable GetLeaveCodeTable(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs)
        {
            return null;
        }

        /// <summary>
        /// Appends one item per employee still employed at the start of the login month and returns
        /// nothing. On a failed main query it stops early, and items already added stay in
        /// objEmployee.
        /// </summary>
        public void GetEmpList(ref DbConnect DbConn, ApprovalSetupAdapter.Parameter prmAs, ref EmpItemList objEmployee)
        {
            string sAppAdminQuery = string.Empty;
            // The admin filter text is appended verbatim after " and ", and only for eAppraisal
            // callers whose access is "admin" or "hr"; for everyone else sAppAdminQuery stays
            // empty.
            if (prmAs.Query.Application == "eAppraisal")
            {
                if (!string.IsNullOrEmpty(prmAs.Query.eAppraisalAppAdminQuery) && (prmAs.Query.EAppraisalAccess == "admin" || prmAs.Query.EAppraisalAccess == "hr"))
                {
                    sAppAdminQuery += " and " + prmAs.Query.eAppraisalAppAdminQuery;
                }
            }
            // Builds the first day of the login month; for example, LoginPeriod "202403" gives
            // "2024-03-01". Employees with no termination date, or with one on or after that day,
            // are kept.
            string sTermDate = prmAs.Query.LoginPeriod.Substring(0, 4) + "-" + prmAs.Query.LoginPeriod.Substring(4, 2) + "-01";
            Dictionary<string, object> dicEmp = new Dictionary<string, object>();
            dicEmp.Add("TERMINATION_DATE", sTermDate);
            string strSql = @"select EMP_NO,EMP_NAME,EMP_ALIAS 
                           from EMPLOYEE 
                           where (TERMINATION_DATE IS NULL or TERMINATION_DATE >= " + DbConn.ParamSyntax + "TERMINATION_DATE) " + sAppAdminQuery + " order by EMP_NO";

            DataTable dtEmp = new DataTable();
            bool bRet = DbConn.OpenTable(strSql, false, "dtAsEmp", dicEmp);
            // A failure records DbConn.ErrMsg in the shared context and closes the main connection
            // before returning.
            if (!bRet)
            {
                ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                CloseDB();
                return;
            }
            dtEmp = DbConn.dbDataSet.Tables["dtAsEmp"];
            foreach (DataRow drEmp in dtEmp.Rows)
            {
                objEmployee.AddItem(drEmp["EMP_NO"].ToString().Trim(), drEmp["EMP_NAME"].ToString().Trim(), drEmp["EMP_ALIAS"].ToString().Trim());
            }
            dtEmp.Dispose();

            //CrossDB
            if (prmAs.Query.Application == "eLeave" || prmAs.Query.Application == "eTraining")
            {
                // For eLeave and eTraining, every other company code in SETUP is visited. The
                // parameter excludes the caller's own company, and a null CompanyCode is sent as
                // an empty string.
                DataTable dtSetup = new DataTable();
                Dictionary<string, object> dicSetup = new Dictionary<string, object>();
                dicSetup.Add("EMPCOM", prmAs.Query.CompanyCode ?? string.Empty);
                strSql = "select distinct( EMPCOM ) from SETUP where EMPCOM <> " + DbConn.ParamSyntax + "EMPCOM order by EMPCOM";
                bRet = DbConn.OpenTable(strSql, false, "dtSetup", dicSetup);
                if (!bRet)
                {
                    ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                    CloseDB();
                    return;
                }
                dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                foreach (DataRow drSetup in dtSetup.Rows)
                {
                    string sOtherCompanyCode = drSetup["EMPCOM"].ToString().Trim();

                    // Blank company codes are skipped, so no cross connection is opened for them.
                    if (sOtherCompanyCode != "")
                    {
                        // OpenCrossDB runs before CrossDbConn is used and CloseCrossDB runs after,
                        // once per company. The same date and admin filter as the main query are
                        // applied there.
                        OpenCrossDB(sOtherCompanyCode);

                        Dictionary<string, object> dicCrossEmp = new Dictionary<string, object>();
                        dicCrossEmp.Add("TERMINATION_DATE", sTermDate);
                        strSql = @"select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE 
                                where (TERMINATION_DATE IS NULL or TERMINATION_DATE >= " + CrossDbConn.ParamSyntax + "TERMINATION_DATE) " + sAppAdminQuery + " order by EMP_NO";
                        dtEmp = new DataTable();
                        bRet = CrossDbConn.OpenTable(strSql, false, "dtAsCrossEmp", dicCrossEmp);
                        // A failed cross-company query is skipped without recording an error,
                        // unlike the main queries, so one company's failure does not end the list.
                        if (bRet)
                        {
                            dtEmp = CrossDbConn.dbDataSet.Tables["dtAsCrossEmp"];
                            foreach (DataRow drEmp in dtEmp.Rows)
                            {
                                objEmployee.AddItem(drEmp["EMP_NO"].ToString().Trim(), drEmp["EMP_NAME"].ToString().Trim(), drEmp["EMP_ALIAS"].ToString().Trim());
                            }
                        }
                        dtEmp.Dispose();

                        CloseCrossDB();
                    }
                }
                dtSetup.Dispose();

                // When sLeaveLvGrpSup is set, every CODE in category GSH is appended after all
                // real employees as an entry whose name and alias are both "(Group)".
                if (!string.IsNullOrEmpty(prmAs.Query.sLeaveLvGrpSup))
                {
                    DataTable dtAs = new DataTable();
                    strSql = "select [CODE] from CODE where CATEGORY='GSH' order by [CODE]";
                    bRet = DbConn.OpenTable(strSql, ref dtAs);
                    if (!bRet)
                    {
                        ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    foreach (DataRow drAs in dtAs.Rows)
                    {
                        objEmployee.AddItem(drAs["CODE"].ToString().Trim(), "(Group)", "(Group)");
                    }
                    dtAs.Dispose();
                }
            }
        }
    }
   
}
