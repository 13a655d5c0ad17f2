/*
 * Reads access-profile data into named tables on the caller's DbConnect: which pages a profile
 * reaches in a module, which applications an employee holds profiles for, and which profiles are
 * assigned to an employee. Each method builds one SELECT and binds string inputs under ParamSyntax
 * keys. Integer profile ids are written straight into the SQL text. On failure a method copies
 * DbConn.ErrMsg into ErrMsg and returns false.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class ProfileModuleAdapter : BaseAdapter
    {
        #region Open Table By Filter
        /// <summary>
        /// Open ACS_VIEW_PROF joined with ACS_VIEW, ordered by MODULE_ID and then SORTNUM (or DESCR)
        /// Select ACS_VIEW_PROF.*, ACS_VIEW.DESCR
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="transaction"></param>
        /// <param name="sTableName"></param>
        /// <param name="module"></param>
        /// <param name="profile"></param>
        /// <param name="inModule"> This option is False if sorting by separately </param>
        public bool OpenTableAcsViewProfile(ref DbConnect DbConn, bool transaction, string sTableName, string module, int profile, bool inModule)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "MODULE_ID", module ?? string.Empty);
            string sqlQuery = "select pro.*, mod.DESCR from ACS_VIEW_PROF pro inner join ACS_VIEW mod on pro.CODE = mod.CODE";
            // A profile of 0 means no profile filter. In that case sqlJoin makes the module test
            // open the WHERE clause instead of extending it.
            if (profile != 0)
                sqlQuery += " where pro.PROF_ID=" + profile.ToString();
            string sqlJoin = profile != 0 ? " and" : " where";

            // For profile 5, module "M1" and inModule true, the query ends " where pro.PROF_ID=5
            // and mod.MODULE_ID = pMODULE_ID order by pro.MODULE_ID, mod.SORTNUM". With inModule
            // false the test becomes <>, and rows of every other module are sorted by DESCR.
            if (inModule)
            {
                sqlQuery += sqlJoin + " mod.MODULE_ID = " + DbConn.ParamSyntax + "MODULE_ID order by pro.MODULE_ID, mod.SORTNUM";
            }
            else
            {
                sqlQuery += sqlJoin + " mod.MODULE_ID <> " + DbConn.ParamSyntax + "MODULE_ID order by pro.MODULE_ID, mod.DESCR";
            }

            if (!DbConn.OpenTable(sqlQuery, transaction, sTableName, dictParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        #endregion OPEN

        public bool OpenEmployeeMenuProfile(ref DbConnect DbConn, bool transaction, string sTableName, string groupId, string empNo)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "EMP_NO", empNo ?? string.Empty);
            dictParam.Add(DbConn.ParamSyntax + "GROUP_ID", groupId ?? string.Empty);
            // Subquery a has one row for each E_SETUP0 row with CATEGORY 'System' and VALUE 'T',
            // each paired with the employee. Subquery b lists the profiles in the group per PARAM,
            // and the join on EMP_NO narrows them to this employee. The left join keeps every
            // application from a, so an application with no matching profile comes back with null
            // PROF_ID and PROF_NAME.
            string sqlQuery = "select a.EMP_NO, a.EAPPLICATION, b.PROF_ID, b.PROF_NAME from "
                + "(select e.EMP_NO, se.PARAM as EAPPLICATION"
                + "	from EMPLOYEE e, E_SETUP0 se"
                + "	where e.EMP_NO=" + DbConn.ParamSyntax + "EMP_NO   and se.CATEGORY='System'"//要關聯E_SETUP0
                + "	and se.VALUE='T' ) as a " //要關聯E_SETUP0
                + "left join 	(select se.PARAM as EAPPLICATION, p.PROF_ID, p.PROF_NAME, ep.EMP_NO "
                + "	from E_SETUP0 se "
                + "	inner join [ACS_PROF] p"
                + "	on se.PARAM = p.EAPPLICATION"
                + "	inner join EMP_ACS_PROF ep"
                + "	on p.PROF_ID = ep.PROF_ID"
                + "	where ep.GROUP_ID=" + DbConn.ParamSyntax + "GROUP_ID ) as b "
                + "on a.EAPPLICATION = b.EAPPLICATION and a.EMP_NO = b.EMP_NO";

            if (!DbConn.OpenTable(sqlQuery, transaction, sTableName, dictParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }



        public bool OpenEmployeeProfile(ref DbConnect DbConn, bool transaction, string empNo)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            string sqlQuery = "SELECT EMP.EMP_NO,ACS.PROF_ID,ACS.PROF_NAME FROM EMP_ACS_PROF EMP LEFT JOIN ACS_PROF ACS ON EMP.PROF_ID=ACS.PROF_ID ";

            // Comparing with ToUpper sends "admin" and "Administrator" to the second branch, and
            // the two conditions exclude each other. An empty empNo adds no WHERE and returns
            // every employee-profile pair.
            if (!string.IsNullOrEmpty(empNo) && empNo.ToUpper() != "ADMIN" && empNo.ToUpper() != "ADMINISTRATOR")
            {
                dictParam.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
                sqlQuery += " WHERE EMP.EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            }
            if (!string.IsNullOrEmpty(empNo) && (empNo.ToUpper() == "ADMIN" || empNo.ToUpper() == "ADMINISTRATOR"))
            {
                // For the admin names the employee is ignored, and every assignment of a profile
                // named ADMIN or ADMINISTRATOR is returned, with no bound parameters.
                sqlQuery += " WHERE UPPER(PROF_NAME)='ADMIN' OR UPPER(PROF_NAME)='ADMINISTRATOR'";
            }

            // Rows always land in the table named "EmployeeProfile", because this method takes no
            // table name.
            bool blnRetVal = DbConn.OpenTable(sqlQuery, transaction, "EmployeeProfile", dictParam);
            if (!blnRetVal)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnRetVal;
            }
            return blnRetVal;
        }



        public bool OpenTablePageModule(ref DbConnect DbConn, bool bWithTrans, string sTableName, string module, int prof_id)
        {
            string sQuery = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "MODULE_ID", module ?? string.Empty);

            sQuery = @" SELECT VP.CODE,V.DESCR,VP.MODULE_ID,VP.ACCESS,VP.UPDATE_MTD FROM ACS_VIEW_PROF VP
                        LEFT JOIN ACS_VIEW V ON VP.CODE=V.CODE
                        WHERE VP.MODULE_ID={0} AND VP.PROF_ID={1}
                        ORDER BY V.SORTNUM ASC,V.DESCR ASC";
            // {0} receives the MODULE_ID placeholder and {1} receives prof_id as integer text. The
            // LEFT JOIN keeps view-profile rows that have no ACS_VIEW entry, and their DESCR is
            // then null.
            sQuery = string.Format(sQuery, DbConn.ParamSyntax + "MODULE_ID", prof_id);
            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal)
                ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }


        // 弃用
        #region To Be Discard

        /// <summary>
        ///  守则需求内容等
        /// </summary>
        /// <returns>Return the Boolean</returns>
        [Obsolete("The recommended alternative is Open(ref DbConnect DbConn, string sTableName, Parameter prmMiscSetting) in ParameterAdapter class.")]
        public bool OpenTableESetup0(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sSystem, string module_id)
        {
            string sQuery;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(DbConn.ParamSyntax + "SUB_CATEGORY", sSystem ?? string.Empty);
            dictParam.Add(DbConn.ParamSyntax + "VALUE", module_id ?? string.Empty);

            // CATEGORY is fixed to 'eHR' and sSystem is matched against SUB_CATEGORY, unlike
            // ParameterAdapter.OpenTableESetup0, which takes the category from its caller.
            sQuery = "SELECT * FROM E_SETUP0 WHERE CATEGORY='eHR' AND SUB_CATEGORY=" + DbConn.ParamSyntax + "SUB_CATEGORY AND VALUE=" + DbConn.ParamSyntax + "VALUE";
            bool bRetVal = DbConn.OpenTable(sQuery, bWithTrans, sTableName, dictParam);
            if (!bRetVal) ErrMsg = DbConn.ErrMsg;
            return bRetVal;
        }

        #endregion
    }
}
