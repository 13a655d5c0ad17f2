/*
 * Builds SQL for department codes, employee lists and AGROUP group membership, then runs it
 * through the DbConnect passed by ref. Query results are stored in DbConn under the caller's table
 * name, and CheckEmpGroupCode reads such a table back from DbConn.dbDataSet. Values are sent as
 * named parameters, each prefixed with DbConn.ParamSyntax. Every method returns the database
 * call's bool result and copies DbConn.ErrMsg into ErrMsg when that result is false.
 * UpdateTableEmpGroupProfile depends on running the remove before the insert.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Resources;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    /// <summary>
    /// ErrMsg is not declared here, so it comes from BaseAdapter; it is only written on failure and
    /// is never cleared on success.
    /// </summary>
    public class EmpGroupAdapter : BaseAdapter
    {
        #region OpenTable

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmCode) from CodeAdapter class.")]
        public bool OpenTableDepartmentProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            
            // DESC is double-quoted because it is a reserved SQL word, so it can be used as a
            // column name.
            string sQuery = @"select CODE,""DESC"" from CODE where CATEGORY ='DEP' order by CODE,""DESC""";
            

            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmEmp) from EmpAdapter class.")]
        /// <summary>With sLoginDate, employees who leave on or after that date are listed too.</summary>
        public bool OpenTableDepartmentProfileDetail(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sDepartmentCode, string sCompanyQuery, string sAdminSubQuery, string sUserProfQuery, string sLoginDate = null)
        {
            var parameters = new Dictionary<string, object>();

            // By default only employees with no termination date are kept; the next block replaces
            // the whole base query when a login date is given.
            string sQuery = "select EMP_NO,EMP_NAME,OCCUPATION_CODE,DEPARTMENT_CODE from EMPLOYEE where TERMINATION_DATE is null ";
            if (!string.IsNullOrEmpty(sLoginDate))
            {
                // The login date is bound as a string, so comparing it with TERMINATION_DATE
                // relies on the database converting that string to a date.
                sQuery = "select EMP_NO,EMP_NAME,OCCUPATION_CODE,DEPARTMENT_CODE from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= " + DbConn.ParamSyntax + "LOGINDATE) ";
                parameters.Add(DbConn.ParamSyntax + "LOGINDATE", sLoginDate);
            }


            if (!string.IsNullOrEmpty(sDepartmentCode))
            {
                sQuery = sQuery + " and DEPARTMENT_CODE = " + DbConn.ParamSyntax + "DEPARTMENTCODE";
                parameters.Add(DbConn.ParamSyntax + "DEPARTMENTCODE", sDepartmentCode);
            }
            
            // The three filters are exclusive: a company list wins, then sAdminSubQuery, then
            // sUserProfQuery. The last two are complete SQL conditions appended after " and " with
            // no parameters.
            if (!string.IsNullOrEmpty(sCompanyQuery))
            {
                // For example, "A01,B02" yields COMPANYCODE0 and COMPANYCODE1 and the clause
                // "COMPANY_CODE in (p0,p1)". Split does not trim, so with "A01, B02" the second
                // code is " B02", spaces included.
                string[] arrCompany = sCompanyQuery.Split(',');
                var companyParams = new List<string>();
                for (int i = 0; i < arrCompany.Length; i++)
                {
                    string sParamName = DbConn.ParamSyntax + "COMPANYCODE" + i;
                    companyParams.Add(sParamName);
                    parameters.Add(sParamName, arrCompany[i]);
                }
                sQuery = sQuery + " and COMPANY_CODE in (" + string.Join(",", companyParams) + ")";
                
            }
            else if (!string.IsNullOrEmpty(sAdminSubQuery))
            {
                sQuery = sQuery + " and " + sAdminSubQuery;

            } else if(!string.IsNullOrEmpty(sUserProfQuery))
            {
                sQuery = sQuery + " and " + sUserProfQuery;
            }

            // Ordering is appended last, after every filter has been added.
            sQuery +=" order by EMP_NAME,EMP_NO";


            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, sTableName,parameters);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;



        }

        
        /// <summary>
        /// Returns only active employees in the named group. SYSTEM is matched case-insensitively
        /// by uppercasing both the column and sSystem, so a null sSystem throws at ToUpper. The
        /// group name is matched exactly.
        /// </summary>
        public bool OpenTableEmpGrouptProfileDetail(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sGroupName, string sSystem)
        {
            var parameters = new Dictionary<string, object>();

            parameters.Add(DbConn.ParamSyntax + "GROUPNAME", sGroupName);
            parameters.Add(DbConn.ParamSyntax + "SYSTEM", sSystem.ToUpper());

            string sQuery = "select E.EMP_NO,EMP_NAME,OCCUPATION_CODE,DEPARTMENT_CODE " +
                               "from   EMPLOYEE AS E inner join AGROUP as G on E.EMP_NO = G.EMP_NO" +
                               " where  GROUPNAME = "+ DbConn.ParamSyntax + "GROUPNAME and E.TERMINATION_DATE is null and upper(G.SYSTEM) = "+ DbConn.ParamSyntax + "SYSTEM ";

            sQuery += "order by E.EMP_NAME,E.EMP_NO";

            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, sTableName,parameters);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        public bool OpenTableEmpGroupProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSystem, string sEmpNo)
        {
            var parameters = new Dictionary<string, object>();

            string sQuery = "select GROUPNAME from AGROUP";

             // Each filter that is present adds its condition with a trailing " and ", and the
             // extra one is trimmed afterwards.
             string sWhereClause = "";

             if (!string.IsNullOrEmpty(sSystem))
             {
                sWhereClause = " upper(SYSTEM)=" +DbConn.ParamSyntax+"SYSTEM and ";
                parameters.Add(DbConn.ParamSyntax + "SYSTEM", sSystem.ToUpper());
             }
             if (!string.IsNullOrEmpty(sEmpNo))
             {
                sWhereClause = sWhereClause + " upper(EMP_NO)=" + DbConn.ParamSyntax + "EMP_NO and ";
                parameters.Add(DbConn.ParamSyntax + "EMP_NO", sEmpNo.ToUpper());
                
             }

             if(sWhereClause!="")
             {
                // Dropping the last four characters removes "and " and leaves a trailing space.
                // For example, with both filters: " upper(SYSTEM)=pSYSTEM and
                // upper(EMP_NO)=pEMP_NO and " becomes "... upper(EMP_NO)=pEMP_NO ".
                sWhereClause = sWhereClause.Substring(0, sWhereClause.Length - 4);
                sWhereClause = " where "+sWhereClause;
                sQuery =sQuery +sWhereClause;
             }

             // Grouping by GROUPNAME returns each group name once, even when it has many member
             // rows.
             sQuery += " group by GROUPNAME order by GROUPNAME";

            
            bool bResult = DbConn.OpenTable(sQuery, bWithTrans, sTableName,parameters);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        #endregion

        #region Insert, Remove, Update, Others
        /// <summary>
        /// Builds one batch of semicolon-separated inserts and sends it in a single ExecuteNonQuery
        /// call. The index suffix keeps the parameter names unique for each item.
        /// </summary>
        public bool InsertTableEmpGroupProfile(ref DbConnect DbConn, bool bWithTrans, EmpGroupProfileItem[] itmEmpGroupProfile)
        {
            
            var parameters = new Dictionary<string, object>();
            string sQuery = null;

            for (int i = 0; i < itmEmpGroupProfile.Length; i++)
            {
                parameters.Add(DbConn.ParamSyntax + "EMPGROUP" + i, itmEmpGroupProfile[i].GroupName);
                parameters.Add(DbConn.ParamSyntax + "EMPNO" + i, itmEmpGroupProfile[i].EmpNo);
                parameters.Add(DbConn.ParamSyntax + "SYSTEM" + i, itmEmpGroupProfile[i].System);

                // sQuery starts as null, and concatenating onto null yields just the appended
                // text. With an empty array the query stays null and no parameters are added.
                sQuery += @"insert into AGROUP (GROUPNAME,EMP_NO,SYSTEM) values ( "
                        + DbConn.ParamSyntax + "EMPGROUP" + i + ","
                        + DbConn.ParamSyntax + "EMPNO" + i + ","
                        + DbConn.ParamSyntax + "SYSTEM" + i + ");";
            }

            
            bool bResult = DbConn.ExecuteNonQuery(sQuery, bWithTrans, parameters);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return true;
        }

        /// <summary>
        /// Deletes every member of the group for one system. SYSTEM is compared in upper case, and
        /// a null sSystem throws at ToUpper.
        /// </summary>
        public bool RemoveTableEmpGroupProfile(ref DbConnect DbConn, bool bWithTrans, string sEmpGroup, string sSystem )
        {
            string sQuery=@"delete from AGROUP 
                                    where GROUPNAME = " + DbConn.ParamSyntax + "EMPGROUP"
                                    +" and upper(SYSTEM) = " + DbConn.ParamSyntax + "SYSTEM;";

            var parameters = new Dictionary<string, object>();
            parameters.Add(DbConn.ParamSyntax + "EMPGROUP", sEmpGroup);
            parameters.Add(DbConn.ParamSyntax + "SYSTEM", sSystem.ToUpper());

            bool bResult = DbConn.ExecuteNonQuery(sQuery, bWithTrans, parameters);

            if(!bResult)

                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Deletes a single employee from a group. EMP_NO is matched exactly here, whereas
        /// OpenTableEmpGroupProfile uppercases both sides of that comparison.
        /// </summary>
        public bool RemoveTableEmpGroupProfile(ref DbConnect DbConn, bool bWithTrans, string sEmpGroup,string sEmpNo, string sSystem)
        {
            string sQuery = @"delete from AGROUP 
                                    where GROUPNAME = " + DbConn.ParamSyntax + "EMPGROUP"
                                    + " and EMP_NO = " + DbConn.ParamSyntax + "EMPNO"
                                    + " and upper(SYSTEM) = " + DbConn.ParamSyntax + "SYSTEM;";

            var parameters = new Dictionary<string, object>();
            parameters.Add(DbConn.ParamSyntax + "EMPGROUP", sEmpGroup);
            parameters.Add(DbConn.ParamSyntax + "EMPNO", sEmpNo);
            parameters.Add(DbConn.ParamSyntax + "SYSTEM", sSystem.ToUpper());

            bool bResult = DbConn.ExecuteNonQuery(sQuery, bWithTrans, parameters);

            if (!bResult)
                
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Both inner calls pass true for bWithTrans, whatever the caller passed. Rows in later
        /// items are all inserted under their own GroupName and System, even though only the first
        /// item's group is removed.
        /// </summary>
        public bool UpdateTableEmpGroupProfile(ref DbConnect DbConn, bool bWithTrans, EmpGroupProfileItem[] itmEmpGroupProfile)
        {
            // Removes every member of the group named by the first item for that item's system,
            // then inserts all items, so the array is taken as the full new membership of one
            // group. An empty array throws on the first index. Returns false as soon as either
            // call fails.
            if (!RemoveTableEmpGroupProfile(ref DbConn, true, itmEmpGroupProfile[0].GroupName, itmEmpGroupProfile[0].System))
                return false;
            if (!InsertTableEmpGroupProfile(ref DbConn, true, itmEmpGroupProfile))
                return false;

            return true;
        }
        /// <summary>
        /// Returns true when the group has no active members for the system, and false when it
        /// does. The return value of the open call is not checked; the method reads whatever the
        /// "dtAplEmpGroup" table in DbConn.dbDataSet holds afterwards.
        /// </summary>
        public bool CheckEmpGroupCode(ref DbConnect DbConn,string sGroup, string sSystem)
        {
            OpenTableEmpGrouptProfileDetail(ref DbConn, false, "dtAplEmpGroup", sGroup, sSystem);// bWithTrans should be False
           
            if (DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows.Count > 0)
                return false;
            else
                return true;

        }
        
        #endregion
    }
}
