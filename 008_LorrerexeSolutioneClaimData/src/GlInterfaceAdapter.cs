/*
 * Selects approved MEDICAL claim rows together with each employee's name, company code and mapped
 * cost-centre code. The rows can be narrowed by company, employee, transfer period and cycle. The
 * company filter comes either from an explicit company or, for a FIN role, from a comma-separated
 * company list turned into one parameter per entry. GetDistinctCode finds, for one claim code, the
 * other sub codes that already have GL_MAPPING rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class GLInterfaceAdapter : BaseAdapter
    {
        #region Data Structure --

        public class Query
        {
            public string PeriodToTransfer;
            public string Cycle;
            public DateTime dtDataFrom;
            public DateTime dtDateTo;
            public string Company;
            public string EmpNo;
            public string FinanceUserCompanyList;
            public object objRole;
        }

        public class Parameter
        {
            public Field Field;                       // A comma separated list of fields you wish returned, defaults to all fields in table 
            public GroupBy GroupBy;                   // A comma separated list of fields on which to group the results, defaults to the primary key 
            public OrderBy OrderBy;                   // A comma separated tlist of fields you wish to sort on 
            new public Query Query = new Query();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the table dtGl, or null with ErrMsg copied from the connection. Because the
        /// joins are inner joins, a claim is left out when its employee is missing, or when the
        /// employee's company or cost centre has no CODE row of category COM or CST.
        /// COST_CENTRE_CODE in the result is the CST row's MAPCODE, not the employee's own
        /// cost-centre code.
        /// </summary>
        public DataTable GetGLData(ref DbConnect dbConn, Parameter prmGl)
        {
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();

            string StrSql = @"SELECT MED.*,CCOM.CODE AS COMPANY,CCST.MAPCODE AS COST_CENTRE_CODE,EMP.EMP_NAME
                                 FROM MEDICAL MED 
                                 INNER JOIN EMPLOYEE EMP ON (MED.EMPCODE = EMP.EMP_NO)
                                 INNER JOIN CODE CCOM ON (EMP.COMPANY_CODE = CCOM.CODE) AND (CCOM.CATEGORY = 'COM')
                                 INNER JOIN CODE CCST ON (EMP.COST_CENTRE_CODE = CCST.CODE) AND (CCST.CATEGORY = 'CST') 
                                 WHERE CLAIM_APPROVED = 1 ";

            // An explicit Company takes precedence. The role-based list is consulted only when
            // Company is null or empty.
            if (!string.IsNullOrEmpty(prmGl.Query.Company))
            {
                parameters.Add("COMPANY_CODE", prmGl.Query.Company);
                StrSql = StrSql + "AND EMP.COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE ";
            }
            else
            {
                // By Role
                if (prmGl.Query.objRole != null)
                {
                    // The role is matched after trimming and upper-casing, so " fin " also counts.
                    // A null role or any other role adds no company filter.
                    if (prmGl.Query.objRole.ToString().Trim().ToUpper().Equals("FIN"))
                    {
                        // Splitting a non-empty string always yields at least one element. Writing
                        // ParamSyntax as P, the list "A, B" adds COMPANY0 = "A" and COMPANY1 = "B"
                        // and builds "PCOMPANY0,PCOMPANY1,". The Substring then removes the
                        // trailing comma.
                        String[] arrComp = !string.IsNullOrEmpty(prmGl.Query.FinanceUserCompanyList) ? prmGl.Query.FinanceUserCompanyList.Split(',') : null;
                        if (arrComp != null && arrComp.Length > 0)
                        {
                            for (int i = 0; i < arrComp.Length; i++)
                            {
                                parameters.Add("COMPANY" + i, arrComp[i].Trim());
                                // The placeholder list is built inside prmGl.Query.Company, so
                                // after the call the caller's Parameter object holds this text in
                                // Company.
                                prmGl.Query.Company = prmGl.Query.Company + dbConn.ParamSyntax + "COMPANY" + i + ",";
                            }
                            if (prmGl.Query.Company != null)
                                prmGl.Query.Company = prmGl.Query.Company.Substring(0, prmGl.Query.Company.Length - 1);
                        }

                        if (!string.IsNullOrEmpty(prmGl.Query.Company))
                            StrSql = StrSql + " AND (EMP.COMPANY_CODE IN (" + prmGl.Query.Company + ")) ";
                    }
                }
            }

            if (!string.IsNullOrEmpty(prmGl.Query.EmpNo))
            {
                parameters.Add("EMPCODE", prmGl.Query.EmpNo);
                StrSql = StrSql + "AND EMPCODE = " + dbConn.ParamSyntax + "EMPCODE ";
            }

            // PeriodToTransfer and Cycle are compared exactly as given, without trimming.
            if (!string.IsNullOrEmpty(prmGl.Query.PeriodToTransfer))
            {
                parameters.Add("PERIOD_TO_TRANSFER", prmGl.Query.PeriodToTransfer);
                StrSql = StrSql + " AND (med.PERIOD_TO_TRANSFER = " + dbConn.ParamSyntax + "PERIOD_TO_TRANSFER)  ";
            }

            if (!string.IsNullOrEmpty(prmGl.Query.Cycle))
            {
                parameters.Add("CYCLE", prmGl.Query.Cycle);
                StrSql = StrSql + " AND (med.CYCLE = " + dbConn.ParamSyntax + "CYCLE) ";
            }

            if (!dbConn.OpenTable(StrSql, false, "dtGl",parameters) )
            {
                base.ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtGl"];
        }

        /// <summary>
        /// Returns the trimmed CODE values of SUB codes that meet three conditions: their MAPCLAIM
        /// is sClaimCode, they also appear as a SUBCODE in GL_MAPPING for that claim, and they are
        /// not sSubCode itself. For example, claim A with mapped subs A1 and A2 and sSubCode "A1"
        /// gives ["A2"]. It returns null on query failure, with ErrMsg set, and also when nothing
        /// matches. Neither argument may be null, since both are trimmed.
        /// </summary>
        public List<String> GetDistinctCode(ref DbConnect dbConn, string sClaimCode, string sSubCode)
        {
            Dictionary<String, Object> parameters = new Dictionary<String, Object>{ 
                { "CLAIMCODE", sClaimCode.Trim() },
                { "SUBCODE", sSubCode.Trim() }
            };

            // CLAIMCODE appears twice in this SQL but needs only one dictionary entry, because
            // both placeholders share the same name.
            string StrSql = @"SELECT CODE FROM CODE 
                WHERE CODE IN(SELECT SUBCODE FROM GL_MAPPING WHERE MEDICAL_CODE =" + dbConn.ParamSyntax + @"CLAIMCODE)
                AND CATEGORY ='SUB' AND MAPCLAIM = " + dbConn.ParamSyntax + "CLAIMCODE AND CODE<> " + dbConn.ParamSyntax + "SUBCODE";

            if (!dbConn.OpenTable(StrSql, false, "dtGLData",parameters))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return null;
            }


            DataTable dtSubCode = dbConn.dbDataSet.Tables["dtGLData"];
            List<string> lstSubCode = null;
            if (dtSubCode != null && dtSubCode.Rows.Count > 0)
            {
                lstSubCode = dtSubCode.Rows.Cast<DataRow>().Select(dr => dr["CODE"].ToString().Trim()).ToList();
            }

            return lstSubCode;
        }


        #endregion



    }
}
