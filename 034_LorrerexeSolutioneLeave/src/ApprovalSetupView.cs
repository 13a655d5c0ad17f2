/*
 * Reads and writes each employee's approval chain of up to five supervisor levels plus related
 * setup fields. ReturnView selects employees from EMPLOYEE joined to SETUP, filtered by the header
 * values in the "sHeaderControl" context entry. When a leave code is chosen, it replaces the
 * supervisor columns with the values from that code's LVS rows in CODE. SaveData follows the same
 * split. With a leave code it writes supervisors to LVS rows, inserting any that are missing;
 * without one it writes them to EMPLOYEE. In both cases it then updates more EMPLOYEE fields and a
 * SETUP row, creating the row if absent. GetLeaveCodeDataTable lists leave codes, falling back
 * through progressively generic scheme and company filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eLeave

{
    public class ApprovalSetupView : ApprovalSetupViewBasePage
    {
        /// <summary>
        /// Header filter values, read again from the context at the start of each method that uses
        /// them.
        /// </summary>
        HeaderControlValue hcv;
        /// <summary>
        /// Set by ReturnView and GetLeaveCodeDataTable when a query fails; SaveData reports its
        /// errors through the context key "ErrorMsg" instead.
        /// </summary>
        public string ErrMsg;
        /// <summary>
        /// Returns null without touching the database when no template items are given.
        /// </summary>
        public DataView ReturnView(ITemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                hcv = (HeaderControlValue)ApprovalSetupContext.Current["sHeaderControl"];
                // The select list comes from the template items. For example, columns EMP_NO,
                // EMP_NAME and STIN become "select EMP_NO,EMP_NAME,STIN".
                string strSQLTemp = string.Join(",", base.GetColumnName(itmProperties).ToArray());   

                string sql = "select " + strSQLTemp;
                sql += " from EMPLOYEE left join SETUP on SETUP.EMPID = EMPLOYEE.EMP_NO ";

                OpenDB();

                Dictionary<string, object> Params = new Dictionary<string, object>();
                hcv = (HeaderControlValue)ApprovalSetupContext.Current["sHeaderControl"];

                // Dropping null and empty employee numbers matters later, because EMP_NO becomes
                // the table's primary key.
                sql += " where (EMP_NO is not null and EMP_NO <>'') ";

                if (!string.IsNullOrEmpty(hcv.DeptCode))
                {
                    Params.Add("DEPARTMENT_CODE", hcv.DeptCode);
                    sql = sql + " and EMPLOYEE.DEPARTMENT_CODE = " + DbConn.ParamSyntax + "DEPARTMENT_CODE";
                }
                // Period is read as year then month in its first six characters, so a period
                // "YYYYMM" keeps employees with no termination date or one on or after
                // 'YYYY-MM-01'. A period shorter than six characters makes Substring throw.
                sql = sql + " and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') ";

                // The chosen column is bracket-quoted with any "]" doubled, so "A]B" becomes
                // "[A]]B]" and stays a single identifier.
                if (!string.IsNullOrEmpty(hcv.OrderBy))
                    sql = sql + " order by EMPLOYEE.[" + hcv.OrderBy.Replace("]", "]]") + "]";
                else
                    sql = sql + " order by EMPLOYEE.EMP_NAME";

                // The parameterised overload is used only when a department parameter was added.
                bool bRet = Params.Count > 0 ? DbConn.OpenTable(sql, false, "dtData", Params) : DbConn.OpenTable(sql, "dtData");
                DataTable dtData = DbConn.dbDataSet.Tables["dtData"];

                // In leave-code mode, every supervisor and STIN column is blanked first, so
                // employees without an LVS row show empty levels instead of their EMPLOYEE values.
                // Each column is checked because the template decides which ones were selected.
                if(!string.IsNullOrEmpty(hcv.LeaveCode))
                {
                    foreach(DataRow drData in dtData.Rows)
                    {
                        if (dtData.Columns.Contains("SUPERVISOR_CODE"))
                            drData["SUPERVISOR_CODE"] = "";
                        if (dtData.Columns.Contains("STIN"))
                            drData["STIN"] = "";
                        for (int i = 2; i <= 5; i++)
                        {
                            if (dtData.Columns.Contains("SUPERVISOR_CODE"+i.ToString()))
                                drData["SUPERVISOR_CODE" + i.ToString()] = "";
                            if (dtData.Columns.Contains("STIN" + i.ToString()))
                                drData["STIN" + i.ToString()] = "";
                        }
                    }

                    // Each LVS row for a leave code stores an employee number in DESC, aliased
                    // here as EMP_NO, with SUP1–SUP5 and S_SUP1–S_SUP5 holding the five levels.
                    sql = "select [DESC] as EMP_NO,SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5 from CODE where CATEGORY = 'LVS' and CODE = '" + hcv.LeaveCode.Replace("'", "''") + "' order by EMP_NO";
                    DataTable dtLvAppr = new DataTable();
                    bRet = DbConn.FillTable(sql, false, ref dtLvAppr);
                    if (!bRet )
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return null;
                    }

                    // The primary key lets Rows.Find match LVS rows to employees. Setting it
                    // throws if the join returns the same EMP_NO twice.
                    DataColumn DbjectIdColumn = dtData.Columns["EMP_NO"];
                    dtData.PrimaryKey = new DataColumn[] { DbjectIdColumn };

                    foreach(DataRow drLvAppr in dtLvAppr.Rows)
                    {
                        string key = drLvAppr["EMP_NO"].ToString().Trim();
                        DataRow ddv = dtData.Rows.Find(key);
                        if (ddv != null)
                        {
                            if (dtData.Columns.Contains("SUPERVISOR_CODE"))
                                ddv["SUPERVISOR_CODE"] = drLvAppr["SUP1"].ToString().Trim();
                            if (dtData.Columns.Contains("STIN"))
                                ddv["STIN"] = drLvAppr["S_SUP1"].ToString().Trim();
                            // Level 1 uses unsuffixed names (SUPERVISOR_CODE from SUP1, STIN from
                            // S_SUP1), while levels 2 to 5 carry the number, e.g. SUPERVISOR_CODE3
                            // from SUP3.
                            for (int i = 2; i <= 5; i++)
                            {
                                if (dtData.Columns.Contains("SUPERVISOR_CODE" + i.ToString()))
                                    ddv["SUPERVISOR_CODE" + i.ToString()] = drLvAppr["SUP" + i.ToString()].ToString().Trim();
                                if (dtData.Columns.Contains("STIN" + i.ToString()))
                                    ddv["STIN" + i.ToString()] = drLvAppr["S_SUP" + i.ToString()].ToString().Trim();
                            }
                        }
                    }
                    
                }

                CloseDB();
              
                // In leave-code mode, bRet holds the LVS query's result, which failed earlier with
                // a return; otherwise it holds the employee query's result.
                if (bRet)
                {
                    return new DataView(dtData);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Runs on the caller's connection and tries up to four LEA queries until one returns rows.
        /// The order is: the header scheme with the header company; generic scheme with the header
        /// company; the header scheme with generic company; and both generic. For example, scheme
        /// S1 and company C1 with no S1 rows but generic-scheme rows for C1 stop at the second
        /// query. Returns null and sets ErrMsg if any query fails.
        /// </summary>
        public DataTable GetLeaveCodeDataTable( ref DbConnect DbConn)
        {
            hcv = (HeaderControlValue)ApprovalSetupContext.Current["sHeaderControl"];

            DataTable dtSchCode = new DataTable();
            string sField = " CODE,[DESC],ELVFLAG,VAR_BUDGET,METHOD ";

            // The defaults match rows whose column is empty or null. A header value replaces the
            // default with a quoted literal, with quotes doubled.
            string sLvCompany = " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
            string sLvScheme = " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            if (!string.IsNullOrEmpty(hcv.LeaveSchemeCode))
                sLvScheme = " LEAVE_SCHEME='" + hcv.LeaveSchemeCode.Replace("'", "''") + "' ";
            if (!string.IsNullOrEmpty(hcv.CompanyCode))
                sLvCompany = " COMPANY_CODE='" + hcv.CompanyCode.Replace("'", "''") + "' ";

            string sql = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' AND " + sLvScheme + " AND " + sLvCompany + " order by [DESC]";
            bool bRet = DbConn.FillTable(sql, false, ref dtSchCode);

            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            if (dtSchCode.Rows.Count <= 0)
            {
                dtSchCode.Clear();
                sql = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND " + sLvCompany + " order by [DESC]";
                bRet = DbConn.FillTable(sql, false, ref dtSchCode);
                if (!bRet)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return null;
                }
                if (dtSchCode.Rows.Count <= 0)
                {
                    dtSchCode.Clear();
                    sql = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA'  AND " + sLvScheme + " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";
                    bRet = DbConn.FillTable(sql, false, ref dtSchCode);
                    if (!bRet)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return null;
                    }
                    if (dtSchCode.Rows.Count <= 0)
                    {
                        dtSchCode.Clear();
                        sql = "SELECT " + sField + " FROM CODE where CATEGORY = 'LEA'  AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";
                        bRet = DbConn.FillTable(sql, false, ref dtSchCode);
                        if (!bRet)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return null;
                        }
                    }
                }
            }

            return dtSchCode;
        }
        /// <summary>
        /// CALVIEW comes from the base class. Any other category lists its CODE rows as ID and
        /// NAME, loaded into a table named "dt" plus the category (e.g. "DEPT" gives "dtDEPT") in
        /// the connection's data set.
        /// </summary>
        public DataView GetDropDownData(ref DbConnect DbConn, string sCategory)
        {
            string sql = "";
            Dictionary<string, object> Params = new Dictionary<string, object>();

            switch (sCategory)
            {
                case "CALVIEW":
                    return base.GetCalendarView();

                default:
                    sql = @"SELECT CODE AS ID, [DESC] AS NAME FROM CODE 
                             WHERE CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
                    Params.Add("CATEGORY", sCategory);
                    break;
            }

            if (string.IsNullOrEmpty(sql))
                return null;

            string sTableName = "dt" + sCategory;

            bool bRet = Params.Count > 0 ? DbConn.OpenTable(sql, sTableName, Params) : DbConn.OpenTable(sql, sTableName);

            if (bRet)
            {
                return new DataView(DbConn.dbDataSet.Tables[sTableName]);
            }

            return null;
        }

        /// <summary>
        /// Processes the rows in order and stops at the first failed statement. On failure it puts
        /// DbConn.ErrMsg in the context's "ErrorMsg", closes the connection and returns false. This
        /// method does not undo writes already made for earlier rows.
        /// </summary>
        public bool SaveData(DataView dv)
        {
            hcv = (HeaderControlValue)ApprovalSetupContext.Current["sHeaderControl"];

            string sql = string.Empty;
            bool bRet = false;
            bool isnew = false;
            // These EMPLOYEE columns are copied for every row in both modes, but only those
            // present in the view.
            string[] FieldsRemove = new string[] { "STIN_2", "STIN2_2", "STIN3_2", "STIN4_2", "STIN5_2", "STIN_3", "STIN2_3", "STIN3_3", "STIN4_3", "STIN5_3", "STIN_BY", "STIN2_BY", "STIN3_BY", "SUPERVISOR_LIST", "SUPERVISOR_LIST2", "SUPERVISOR_LIST3", "SUPERVISOR_LIST4", "SUPERVISOR_LIST5", "CCAPPRSAPPR", "ENT_METHOD", "CHILD_MAX_DAY", "APPLYSTP", "QUERYRP", "QUERYRP2", "WIN_ID", "MOBILE_PHONE", "SECTION_CODE", "COMPANY_CODE","CHKLVREP" };
            // These columns are written to EMPLOYEE only when no leave code is selected.
            string[] FieldsEmployee = new string[] {"SUPERVISOR_CODE", "SUPERVISOR_CODE2", "SUPERVISOR_CODE3", "SUPERVISOR_CODE4", "SUPERVISOR_CODE5", "STIN", "STIN2", "STIN3", "STIN4", "STIN5" };
            // Maps view columns to the LVS columns of CODE used in leave-code mode, the reverse of
            // ReturnView's mapping.
            Dictionary<string, string> FieldsDic = new Dictionary<string, string>()
            {
                {"SUPERVISOR_CODE","SUP1"},
                {"SUPERVISOR_CODE2","SUP2"},
                {"SUPERVISOR_CODE3","SUP3"},
                {"SUPERVISOR_CODE4","SUP4"},
                {"SUPERVISOR_CODE5","SUP5"},
                {"STIN","S_SUP1"},
                {"STIN2","S_SUP2"},
                {"STIN3","S_SUP3"},
                {"STIN4","S_SUP4"},
                {"STIN5","S_SUP5"}

            };
            // These columns are written to the employee's SETUP row, keyed by EMPID.
            string[] FieldsSetup = new string[] { "ENTRY_GROUP", "SUPREL", "ENTRY_QUERY","CAT","SUBCODE"};

            DataWriterAdapter dalw = new DataWriterAdapter();

            Dictionary<string, object> parameterValueList = new Dictionary<string, object>();
            Dictionary<string, object> parameterConditionList = new Dictionary<string, object>();
            DataTable dtLvAppr = new DataTable();
            DataTable dtSetupAppr = new DataTable();

            DataTable dtData = dv.ToTable();

            OpenDB();

            // Existing LVS employee numbers are loaded once, so each row can be checked for insert
            // versus update without another query.
            if (!string.IsNullOrEmpty(hcv.LeaveCode))
            {
                sql = "select [DESC] as EMP_NO from CODE where CATEGORY = 'LVS' and CODE = '" + hcv.LeaveCode.Replace("'", "''") + "' order by EMP_NO";
                bRet = DbConn.OpenTable(sql, ref dtLvAppr);
                if (!bRet )
                {
                    ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }
            }

            sql = "select EMPID from SETUP order by EMPID";
            bRet = DbConn.OpenTable(sql, ref dtSetupAppr);

            if (!bRet)
            {
                ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                CloseDB();
                return false;
            }

            foreach(DataRow drData in dtData.Rows)
            {
                string key = drData["EMP_NO"].ToString().Trim();
                // The view must contain EMP_NO and EMAIL_AC_NO; a missing column makes the indexer
                // throw.
                string email = drData["EMAIL_AC_NO"].ToString().Trim();

                if (!string.IsNullOrEmpty(hcv.LeaveCode))
                {
                    // A missing LVS row is first inserted with only its key fields and
                    // CATEGORY_CODE "eLeave". New and existing rows then go through the same
                    // update below.
                    isnew = true;
                    foreach (DataRow drLvAppr in dtLvAppr.Rows)
                    {
                        if (drLvAppr["EMP_NO"].ToString().Trim() == key)
                        {
                            isnew = false;
                            break;
                        }
                    }

                    if (isnew)
                    {
                        parameterValueList.Clear();
                        parameterConditionList.Clear();
                        parameterValueList.Add("DESC", key);
                        parameterValueList.Add("CATEGORY", "LVS");
                        parameterValueList.Add("CODE", hcv.LeaveCode);
                        parameterValueList.Add("CATEGORY_CODE", "eLeave"); 

                        // The INSERT text is built from the dictionary's keys, and the dictionary
                        // returned by GetParamDictionary is what gets executed.
                        sql = DbConn.PrepareInsertStatement("CODE", parameterValueList);
                        parameterValueList = DbConn.GetParamDictionary(parameterValueList);

                        bRet = DbConn.ExecuteNonQuery(sql, false, parameterValueList);

                        if (!bRet)
                        {
                            ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                            CloseDB();
                            return false;
                        }
                    }

                    parameterValueList.Clear();
                    parameterConditionList.Clear();

                    // Only mapped columns found in the view are written. For example, a view
                    // holding SUPERVISOR_CODE and STIN updates just SUP1 and S_SUP1.
                    foreach(KeyValuePair<string,string> kvp in FieldsDic)
                    {
                        if(dtData.Columns.Contains(kvp.Key))
                            parameterValueList.Add(kvp.Value, drData[kvp.Key].ToString().Trim());
                    }

                    parameterConditionList.Add("DESC", key);
                    parameterConditionList.Add("CATEGORY", "LVS");
                    parameterConditionList.Add("CODE", hcv.LeaveCode);

                    // The update targets the single LVS row matching employee, category and leave
                    // code.
                    bRet = dalw.DoUpdate(ref DbConn, false, "CODE", parameterValueList, parameterConditionList);

                    if (!bRet)
                    {
                        ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }

                }
                else
                {
                    parameterValueList.Clear();
                    parameterConditionList.Clear();

                    foreach (string field in FieldsEmployee)
                    {
                        if (dtData.Columns.Contains(field))
                            parameterValueList.Add(field, drData[field].ToString().Trim());
                    }

                    parameterConditionList.Add("EMP_NO", key);

                    bRet = dalw.DoUpdate(ref DbConn, false, "EMPLOYEE", parameterValueList, parameterConditionList);
                    if (!bRet)
                    {
                        ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }
                }

                parameterValueList.Clear();
                parameterConditionList.Clear();

                // Runs in both modes, after the supervisor write for the row.
                foreach (string field in FieldsRemove)
                {
                    if (dtData.Columns.Contains(field))
                        parameterValueList.Add(field, drData[field].ToString().Trim());
                }

                parameterConditionList.Add("EMP_NO", key);

                bRet = dalw.DoUpdate(ref DbConn, false, "EMPLOYEE", parameterValueList, parameterConditionList);
                if (!bRet)
                {
                    ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                // Decides whether the employee already has a SETUP row, using the EMPID list
                // loaded before the loop.
                isnew = true;
                foreach (DataRow drSetupAppr in dtSetupAppr.Rows)
                {
                    if (drSetupAppr["EMPID"].ToString().Trim() == key)
                    {
                        isnew = false;
                        break;
                    }
                }

                if (dtSetupAppr.Rows.Count == 0)
                    isnew = true;
                dtSetupAppr.Dispose();

                // A new SETUP row gets only EMPID and the login company; the update that follows
                // fills in the FieldsSetup columns.
                if (isnew)
                {
                    parameterValueList.Clear();
                    parameterConditionList.Clear();
                    parameterValueList.Add("EMPID", key);
                    parameterValueList.Add("EMPCOM", LoginSession.Company);

                    sql = DbConn.PrepareInsertStatement("SETUP", parameterValueList);
                    parameterValueList = DbConn.GetParamDictionary(parameterValueList);

                    bRet = DbConn.ExecuteNonQuery(sql, false, parameterValueList);

                    if (!bRet)
                    {
                        ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                        CloseDB();
                        return false;
                    }
                }

                parameterValueList.Clear();
                parameterConditionList.Clear();

                foreach (string field in FieldsSetup)
                {
                    if (dtData.Columns.Contains(field))
                        parameterValueList.Add(field, drData[field].ToString().Trim());
                }

                parameterConditionList.Add("EMPID", key);

                bRet = dalw.DoUpdate(ref DbConn, false, "SETUP", parameterValueList, parameterConditionList);

                if (!bRet)
                {
                    ApprovalSetupContext.Current["ErrorMsg"] = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }
            }

            CloseDB();
            return true;
        }
    }
}
