/*
 * Loads and binds the employee approval grid of the access setup page. It builds SQL text from the
 * page's filters and session settings, runs it through DbConn, and binds the rows to DataGrid1.
 * BindData chooses the path. Modules with their own approval setup go through BindApprovalData,
 * which overlays supervisor values from a per-module code table onto EMPLOYEE rows. All other
 * modules query EMPLOYEE directly. DbConn is shared by every method and is opened and closed
 * around each query, and ToggleSupButtons shows the batch buttons for whichever supervisor columns
 * are visible.
 */
using System;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {
        /// <summary>
        /// Returns the distinct approval categories flagged SHOW_IN_SETUP='Y', ordered by
        /// APPR_CODE.
        /// </summary>
        private System.Data.DataTable GetApprCategoryTable()
        {
            string sCmd = "select distinct DESCR, APPR_CODE from TRN_EMAIL_SETUP where SHOW_IN_SETUP='Y' order by APPR_CODE asc";
            string sTableName = "dtApprCategory";

            OpenDB();
            bool bFound = DbConn.OpenTable(sCmd, sTableName);
            CloseDB();

            // The table is read from DbConn.dbDataSet under sTableName after CloseDB. A failed
            // OpenTable gives null rather than an empty table.
            if (!bFound)
                return null;
            else
                return DbConn.dbDataSet.Tables[sTableName];
        }

        private void ToggleSupButtons()
        {
            // Each of the eleven supervisor, STIN and S_SUP columns shows its batch button when
            // its grid column is visible, and the batch-update label shows if any column is
            // visible. Buttons of hidden columns are never set to false here, so they keep
            // whatever visibility they already had.
            bool bToggle = false;
            if (DataGrid1.Columns[_iSup].Visible)
            {
                bToggle = true;
                btnSup.Visible = true;
            }
            if (DataGrid1.Columns[_iSup2].Visible)
            {
                bToggle = true;
                btnSup2.Visible = true;
            }
            if (DataGrid1.Columns[_iSup3].Visible)
            {
                bToggle = true;
                btnSup3.Visible = true;
            }
            if (DataGrid1.Columns[_iSup4].Visible)
            {
                bToggle = true;
                btnSup4.Visible = true;
            }
            if (DataGrid1.Columns[_iSup5].Visible)
            {
                bToggle = true;
                btnSup5.Visible = true;
            }
            if (DataGrid1.Columns[_iSup6].Visible)
            {
                bToggle = true;
                btnSup6.Visible = true;
            }
            if (DataGrid1.Columns[_iStin].Visible)
            {
                bToggle = true;
                btnStin.Visible = true;
            }
            if (DataGrid1.Columns[_iStin2].Visible)
            {
                bToggle = true;
                btnStin2.Visible = true;
            }
            if (DataGrid1.Columns[_iStin3].Visible)
            {
                bToggle = true;
                btnStin3.Visible = true;
            }
            if (DataGrid1.Columns[_iS_Sup1].Visible)
            {
                bToggle = true;
                btnSSup1.Visible = true;
            }
            if (DataGrid1.Columns[_iS_Sup2].Visible)
            {
                bToggle = true;
                btnSSup2.Visible = true;
            }
            lblBatchUpdate.Visible = bToggle;
        }

        /// <summary>
        /// Returns the leave codes (CATEGORY 'LEA') for the selected leave scheme and company,
        /// falling back one step whenever a query returns no rows. The order is scheme and company,
        /// then blank scheme with the company, then the scheme with blank company, then both blank.
        /// For example, if scheme S and company C are chosen but only scheme-less codes exist for
        /// C, the second query returns them. A blank dropdown value already means a blank scheme or
        /// company, so some fallbacks repeat an earlier query.
        /// </summary>
        private System.Data.DataTable GetLeaveCodeDataTable()
        {

            System.Data.DataTable dt = new System.Data.DataTable();

            string columns = " CODE,[DESC],ELVFLAG,VAR_BUDGET,METHOD ";

            // These defaults match rows whose column is empty or NULL. A selected dropdown value
            // replaces them with an exact match.
            string Company = " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
            string Schemes = " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            if (ddlLvSchm.SelectedValue != "") Schemes = " LEAVE_SCHEME='" + ddlLvSchm.SelectedValue + "' ";
            if (ddlCompany.SelectedValue != "") Company = " COMPANY_CODE='" + ddlCompany.SelectedValue + "' ";

            string SQL = "SELECT " + columns + " FROM CODE where CATEGORY = 'LEA' AND " + Schemes + " AND " + Company + " order by [DESC]";
            // FillTable reports failure by returning false. At this step and at every fallback,
            // the error text is copied to ErrMsg and null is returned.
            bool bFound = DbConn.FillTable(SQL, false, ref dt);
            if (!bFound)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
            {
                if (dt.Rows.Count <= 0)
                {
                    dt.Clear();
                    SQL = "SELECT " + columns + " FROM CODE where CATEGORY = 'LEA' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND " + Company + " order by [DESC]";
                    bFound = DbConn.FillTable(SQL, false, ref dt);
                    if (!bFound)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return null;
                    }
                    else
                    {
                        if (dt.Rows.Count <= 0)
                        {
                            dt.Clear();
                            SQL = "SELECT " + columns + " FROM CODE where CATEGORY = 'LEA'  AND " + Schemes + " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";
                            bFound = DbConn.FillTable(SQL, false, ref dt);
                            if (!bFound)
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return null;
                            }
                            else
                            {
                                // If even the query with blank scheme and blank company finds
                                // nothing, the empty table is returned, not null.
                                if (dt.Rows.Count <= 0)
                                {
                                    dt.Clear();
                                    SQL = "SELECT " + columns + " FROM CODE where CATEGORY = 'LEA'  AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) order by [DESC]";
                                    bFound = DbConn.FillTable(SQL, false, ref dt);
                                    if (!bFound)
                                    {
                                        ErrMsg = DbConn.ErrMsg;
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }

                return dt;
            }
        }

        private System.Data.DataTable GetDepartmentTable()
        {
            // The department table is cached in ViewState across postbacks. When CoVersion is "1"
            // the cache is bypassed and the table is rebuilt for the current company selection.
            if (LoginSession.CoVersion != "1" && this.ViewState[sViewStateDepartmentTable] != null)
            {
                return this.ViewState[sViewStateDepartmentTable] as System.Data.DataTable;
            }


            // AccSetActDep "1" selects the active-code variant of the lookup. Both variants fill
            // "dtCode" in DbConn's dataset, filtered for the selected company.
            if (LoginSession.AccSetActDep == "1")
                adpCode.GetActiveCodeLinkByEmployee(ref DbConn, "dtCode", sDepartmentKey, GetQueryFilterForDeptDdl(ddlCompany.SelectedValue), sDepartmentField);
            else
                adpCode.GetCodeLinkByEmployee(ref DbConn, "dtCode", sDepartmentKey, GetQueryFilterForDeptDdl(ddlCompany.SelectedValue), sDepartmentField);

            System.Data.DataTable dtDept = DbConn.dbDataSet.Tables["dtCode"];
            // The fresh table overwrites the cache, so the next call made with a CoVersion other
            // than "1" returns this table.
            this.ViewState[sViewStateDepartmentTable] = dtDept;
            return dtDept;


        }

        /// <summary>
        /// Loads the module's code table of per-employee approval settings. BindApprovalData
        /// matches its rows to employees through the DESC column, which holds EMP_NO.
        /// </summary>
        private System.Data.DataTable GetEmployeeCodeTable()
        {
            String appcatcode = string.Empty, tkAppFlow = string.Empty, tkTrnAppFlow = string.Empty;

            // For the training module, and for eAppraisal below, the apply-to type comes from
            // ddlApplyToType when its row is visible; otherwise TrainingApplyToALLCode is used.
            if (sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
            {
                tkAppFlow = eTrainingUtil.GetTokenValue("LNA_Appr_Flow");
                tkTrnAppFlow = eTrainingUtil.GetTokenValue("Trn_Appr_Flow");
                appcatcode = trApplyToType.Visible ? ddlApplyToType.SelectedValue : TrainingApplyToALLCode;
            }

            if (sCategory.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                appcatcode = trApplyToType.Visible ? ddlApplyToType.SelectedValue : TrainingApplyToALLCode;


            string sTableName = "CodeTable";

            OpenDB();

            string orgtoken =""; 
            // The AppAdminQuery token text is handed to OpenTableCode only for eAppraisal users
            // with admin or hr access. Everyone else gets an empty string.
            if (LoginSession.EApplication == "eAppraisal")
            {
                if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("AppAdminQuery")) &&
                    (LoginSession.EAppraisalAccess == "admin" || LoginSession.EAppraisalAccess == "hr"))
                {
                    orgtoken = eAppraisalUtil.GetTokenValue("AppAdminQuery");
                }
            }
           
            bool bFound = adpCode.OpenTableCode(ref DbConn, false, sTableName, SolutionCategoryCode, SolutionCode, appcatcode, "", sCategory, "", orgtoken, true);

            System.Data.DataSet dsCode = DbConn.dbDataSet;

            // On failure a prompt is shown and null is returned. The connection is closed before
            // returning on both paths.
            if (!bFound)
            {
                MsgBox.MsgPrompt(Page, "Failed to load code table.");
                CloseDB();
                return null;
            }
            else
            {
                CloseDB();
                return dsCode.Tables[sTableName];
            }
        }

        private System.Data.DataTable GetEmployeeTable(bool bOnAppFlowCheck)
        {
            base.OpenDB();

            String sCmd = String.Empty, WhereClause = String.Empty;

            // DATATYPE, SUPERVISOR_CODE6, PH, CH, ADV_ON, S_SUP1 and S_SUP2 are selected as
            // constants, so the DataTable has columns that BindApprovalData can later fill with
            // code-table values.
            sCmd = "select " + sDepartmentField + " as DEPT,EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5,APPLYSTP,QUERYRP,QUERYRP2,";
            sCmd += "STIN_2,STIN2_2,STIN3_2,STIN4_2,STIN5_2,STIN_3,STIN2_3,STIN3_3,STIN4_3,STIN5_3,CHILD_MAX_DAY,MOBILE_PHONE,WIN_ID,STIN_BY,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3,SUPERVISOR_LIST4,SUPERVISOR_LIST5,QUERY_EJOB,";
            sCmd += "E_JOB,E_RECR,CHKLVREP,SVISOR,COMPANY_CODE,SECTION_CODE,EXCLUDE_RP,'' as DATATYPE,'' as SUPERVISOR_CODE6,0 as PH,0 as CH,0 as ADV_ON, '' as S_SUP1, '' as S_SUP2, CCAPPRSAPPR,ENT_METHOD,E_APPR from EMPLOYEE";
            // Every filter below ends in ' and ', and the termination-date condition is always
            // appended last, so the WHERE clause stays well formed whichever filters apply.
            sCmd += "  where ";


            // With bOnAppFlowCheck under eAppraisal and OnAdminByFormType "1", employees are
            // limited to those that have an 'ESO' code row for the chosen apply-to type.
            // BindApprovalData retries with false when this leaves no rows.
            if (eAppraisalUtil.GetTokenValue("OnAdminByFormType") == "1" && LoginSession.EApplication == "eAppraisal")
            {
                if (bOnAppFlowCheck)
                {
                    if (!string.IsNullOrEmpty(ddlApplyToType.SelectedValue.Trim()))
                    {
                        WhereClause += " EMP_NO IN  ( SELECT RTRIM(LTRIM([EMP_NO])) FROM CODE RIGHT JOIN EMPLOYEE ON CODE.[DESC] = EMPLOYEE.EMP_NO AND CODE.CATEGORY ='ESO' AND CODE.CATEGORY_CODE = 'eAppraisal' AND CODE.MAPCODE = '" + ddlApplyToType.SelectedValue.Trim() + "' )  and ";
                    }
                }
            }
            // AdmDeptView "2" filters on DEPARTMENT_CODE; otherwise the filter uses
            // sDepartmentField, replaced by DeptMapField when that is set. sDepartmentField is a
            // page member, so the replacement also changes the default ORDER BY below and any
            // later query that uses the field.
            if (!ddlDept.SelectedValue.Equals("ALL", StringComparison.CurrentCultureIgnoreCase))
            {
                if (LoginSession.AdmDeptView == "2")
                {
                    WhereClause += "DEPARTMENT_CODE = '" + ddlDept.SelectedValue.Trim() + "' and ";
                }
                else
                {
                    if (!string.IsNullOrEmpty(LoginSession.DeptMapField))
                        sDepartmentField = LoginSession.DeptMapField;

                    WhereClause += sDepartmentField + " = '" + ddlDept.SelectedValue.Trim() + "' and ";
                }
            }

            if (trSection.Visible)
            {
                if (ddlSect.SelectedValue.Trim() != "ALL")
                {
                    WhereClause += LoginSession.SectMapField + " = '" + ddlSect.SelectedValue.Trim() + "' and ";
                }
            }

            sCmd += WhereClause;

            if (!string.IsNullOrEmpty(txtEmployeeNo.Text))
            {
                // Quotes in the search text are doubled before the text goes into the LIKE
                // pattern. Both sides are upper-cased, so the match ignores case.
                sCmd = sCmd + " UPPER(EMP_NO) like '%" + txtEmployeeNo.Text.ToUpper().Replace("'", "''") + "%' and ";
            }
            if (!string.IsNullOrEmpty(txtEmployeeName.Text))
            {
                // Under eAppraisal with EmpAliasUsed "1", a name search also matches EMP_ALIAS.
                if (LoginSession.EApplication == "eAppraisal" &&
                    eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                {
                    sCmd = sCmd + "  ( (UPPER(EMP_NAME) like '%" + txtEmployeeName.Text.ToUpper().Replace("'", "''") + "%' ) OR (UPPER(EMP_ALIAS) like '%" + txtEmployeeName.Text.ToUpper().Replace("'", "''") + "%' ) ) and ";
                }
                else
                {
                    sCmd = sCmd + " UPPER(EMP_NAME) like '%" + txtEmployeeName.Text.ToUpper().Replace("'", "''") + "%' and ";
                }
            }

            // The first four characters of Period are read as the year and the next two as the
            // month, so employees terminated before the first of that month are excluded. Period
            // needs at least six characters, or Substring throws.
            sCmd = sCmd + "(TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01')";


            if (LoginSession.EApplication == "eAppraisal")
            {
                if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("AppAdminQuery")) &&
                    (LoginSession.EAppraisalAccess == "admin" || LoginSession.EAppraisalAccess == "hr"))
                {
                    sCmd = sCmd + " and " + eAppraisalUtil.GetTokenValue("AppAdminQuery");
                }
            }



            // When the order-by dropdown is shown, it sets the sort. Otherwise rows sort by the
            // department field and then EMP_NO, and the comma is left out when the field is empty.
            if (ddlOrderBy.Visible)
            {
                sCmd = sCmd + "  order by " + ddlOrderBy.SelectedValue;
            }
            else
                sCmd = sCmd + "  order by " + sDepartmentField + (!string.IsNullOrEmpty(sDepartmentField) ? "," : "") + "EMP_NO";

            System.Data.DataTable dtEmp = new System.Data.DataTable();

            bool bFound = DbConn.FillTable(sCmd, false, ref dtEmp);

            // On failure the database error is prompted and null is returned, which
            // BindApprovalData treats as nothing to bind.
            if (!bFound)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return null;
            }
            else
            {
                base.CloseDB();
                return dtEmp;
            }


        }

        /// <summary>
        /// Fills the grid for modules that keep their own approval setup. EMPLOYEE rows are loaded
        /// first, and then each row's supervisors, PH, CH, ADV_ON and E_APPR are replaced from its
        /// matching code-table row.
        /// </summary>
        private void BindApprovalData()
        {
            System.Data.DataTable dt = GetEmployeeTable(true);
            int icount = 0;
            int icountappflow = 0;
            // If the apply-to filter leaves no employees, or the query fails, the query is run
            // again without that filter.
            if (dt == null || dt.Rows.Count == 0)
            {
                 dt = GetEmployeeTable(false);
            }

            if (dt != null)
            {
                System.Data.DataTable dtCodeTable = GetEmployeeCodeTable();

                // If the code table fails to load, the employees are still bound with their
                // EMPLOYEE values unchanged.
                if (dtCodeTable != null)
                {
                    icount = dt.Rows.Count;
                    icountappflow = dtCodeTable.Rows.Count;


                    // This applies under eAppraisal own approval by form type. A code table with
                    // no rows means the default EMPLOYEE flow is shown. Fewer code rows than
                    // employees means some employees, such as newcomers, have no saved flow yet.
                    if (LoginSession.EApplication == "eAppraisal" &&
                        eAppraisalUtil.GetTokenValue("OwnApproval") == "1" &&
                        (eAppraisalUtil.GetTokenValue("OnAdminByFormType") == "1"
                        || eAppraisalUtil.GetTokenValue("OnApprovalFlowByFormtype") == "1")
                        )
                    {
                        if (icountappflow == 0)
                        {
                            MsgBox.MsgPrompt(this, "These is no initial approval flow for '" + ddlApplyToType.SelectedItem.Text.Trim() + "' , currently approvalflow display by default approval flow by EMPLOYEE table .");
                        }
                        else if (icountappflow < icount)
                            MsgBox.MsgPrompt(this, "Please click save for the new comer employee." );
                    }


                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        // Code rows are matched by DESC holding the employee number, and only the
                        // first match is used.
                        System.Data.DataRow[] rows = dtCodeTable.Select("[DESC]='" + dr["EMP_NO"] + "'");

                        if (rows.Length > 0)
                        {
                            dr["SUPERVISOR_CODE"] = rows[0]["SUP1"].ToString().Trim();
                            dr["SUPERVISOR_CODE2"] = rows[0]["SUP2"].ToString().Trim();
                            dr["SUPERVISOR_CODE3"] = rows[0]["SUP3"].ToString().Trim();
                            dr["SUPERVISOR_CODE4"] = rows[0]["SUP4"].ToString().Trim();
                            dr["SUPERVISOR_CODE5"] = rows[0]["SUP5"].ToString().Trim();
                            dr["SUPERVISOR_CODE6"] = rows[0]["SUP6"].ToString().Trim();
                            // A DBNull in PH, CH or ADV_ON becomes "0", the same default the query
                            // selected as a constant.
                            dr["PH"] = rows[0]["PH"] != DBNull.Value ? rows[0]["PH"].ToString() : "0";
                            dr["CH"] = rows[0]["CH"] != DBNull.Value ? rows[0]["CH"].ToString() : "0";
                            dr["ADV_ON"] = rows[0]["ADV_ON"] != DBNull.Value ? rows[0]["ADV_ON"].ToString() : "0";
                            dr["S_SUP1"] = rows[0]["S_SUP1"].ToString().Trim();
                            dr["S_SUP2"] = rows[0]["S_SUP2"].ToString().Trim();
                            dr["E_APPR"] = rows[0]["E_APPR"].ToString().Trim();
                            // DATATYPE "1" marks a row whose values came from the code table. The
                            // DATATYPE column itself is hidden at the end of BindData.
                            dr["DATATYPE"] = "1";

                        }
                        else
                        {
                            // Outside eAppraisal, employees without a code row show blank
                            // supervisors instead of their EMPLOYEE values. eAppraisal keeps the
                            // EMPLOYEE values.
                            if (LoginSession.EApplication != "eAppraisal")
                            {
                                dr["SUPERVISOR_CODE"] = "";
                                dr["SUPERVISOR_CODE2"] = "";
                                dr["SUPERVISOR_CODE3"] = "";
                                dr["SUPERVISOR_CODE4"] = "";
                                dr["SUPERVISOR_CODE5"] = "";
                                dr["SUPERVISOR_CODE6"] = "";
                                dr["S_SUP1"] = "";
                                dr["S_SUP2"] = "";
                            }

                            // Under eAppraisal own approval with a specific apply-to type, E_APPR
                            // is blanked for employees without a code row. With 'all' selected,
                            // the EMPLOYEE value stays.
                            if (LoginSession.EApplication == "eAppraisal" &&
                                eAppraisalUtil.GetTokenValue("OwnApproval") == "1" &&
                                (ddlApplyToType != null && !ddlApplyToType.SelectedValue.ToLower().Equals("all")))
                            {
                                dr["E_APPR"] = "";
                            }
                        }
                    }
                }

                DataGrid1.DataSource = dt;
                DataGrid1.DataBind();
            }
        }
        private void BindData()
        {


            // Training and eJob with SupSetup "1", and eAppraisal and eRecruit with OwnApproval
            // "1", go through GetEmpList and BindApprovalData. Every other category builds its
            // EMPLOYEE query here.
            if (!string.IsNullOrEmpty(sCategory) && sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
            {
                if (eTrainingUtil.GetTokenValue("SupSetup") == "1")
                {
                    GetEmpList();
                    BindApprovalData();
                }
            }
            else if (sCategory == "eAppraisal" && eAppraisalUtil.GetTokenValue("OwnApproval") == "1")
            {
                GetEmpList();
                BindApprovalData();
            }
            else if (sCategory == "eRecruit" && eRecruitUtil.GetTokenValue("OwnApproval") == "1")
            {
                GetEmpList();
                BindApprovalData();
            }
            else if (sCategory.Equals("eJob", StringComparison.CurrentCultureIgnoreCase) && eJobUtil.GetTokenValue("SupSetup") == "1")
            {
                GetEmpList();
                BindApprovalData();
            }
            else
            {
                // With AdmDeptView "2" the department field stays as it is; otherwise DeptMapField
                // replaces it when set.
                if (LoginSession.AdmDeptView == "2")
                {
                }
                else
                {
                    if (LoginSession.DeptMapField != "")
                        sDepartmentField = LoginSession.DeptMapField;
                }

                String sCmd = String.Empty, WhereClause = String.Empty, sDept = string.Empty;

                string subquery = ActualSubQuery;
                bool bFound = false;

                // ADMIN and ADMINISTRATOR see every department. Under AdmDeptView "2", other users
                // are limited to their own department, which is read from EMPLOYEE first.
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                {
                }
                else
                {
                    if (LoginSession.AdmDeptView == "2")
                    {
                        sCmd = "select " + sDepartmentField + " from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "'";
                        System.Data.DataTable dtEmp = new System.Data.DataTable();
                        bFound = DbConn.OpenTable(sCmd, ref dtEmp);
                        if (!bFound)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            base.CloseDB();
                            return;
                        }
                        else
                        {
                            // If the user's row is missing, sDept stays empty, and the filter then
                            // matches only a blank department value.
                            if (dtEmp.Rows.Count > 0)
                                sDept = dtEmp.Rows[0][0].ToString().Trim();
                            dtEmp.Dispose();
                            WhereClause = sDepartmentField + " = '" + sDept + "' and ";
                        }
                    }

                }


                // The department, section and company dropdowns add conditions to WhereClause, but
                // WhereClause is used only when ActualSubQuery is empty.
                if (ddlDept.Visible)
                {
                    if (ddlDept.SelectedValue.Trim() != "ALL")
                    {
                        if (LoginSession.AdmDeptView == "2")
                            WhereClause += "DEPARTMENT_CODE = '" + ddlDept.SelectedValue.Trim() + "' and ";
                        else
                            WhereClause += sDepartmentField + " = '" + ddlDept.SelectedValue.Trim() + "' and ";
                    }
                }

                if (trSection.Visible)
                {
                    if (ddlSect.SelectedValue.Trim() != "ALL")
                    {
                        WhereClause += LoginSession.SectMapField + " = '" + ddlSect.SelectedValue.Trim() + "' and ";
                    }
                }
                if (trCompany.Visible)
                {
                    if (ddlCompany.SelectedValue != "")
                    {
                        WhereClause += "COMPANY_CODE = '" + ddlCompany.SelectedValue.Trim() + "' and ";
                    }
                }

                // When Dept2MapField is set, it replaces the department field for the DEPT column
                // of the select. Because the field is a page member, the change carries over to
                // later calls.
                if (LoginSession.Dept2MapField != "") 
                    sDepartmentField = LoginSession.Dept2MapField;
                sCmd = "select " + sDepartmentField + " as DEPT,EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5,APPLYSTP,QUERYRP,QUERYRP2,STIN_2,STIN2_2,STIN3_2,STIN4_2,STIN5_2,STIN_3,STIN2_3,STIN3_3,STIN4_3,STIN5_3,CHILD_MAX_DAY,MOBILE_PHONE,WIN_ID,STIN_BY,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3,SUPERVISOR_LIST4,SUPERVISOR_LIST5,E_JOB,E_RECR,QUERY_EJOB,CHKLVREP,SVISOR,COMPANY_CODE,SECTION_CODE,EXCLUDE_RP,'' as DATATYPE,'' as SUPERVISOR_CODE6,0 as PH,0 as CH,0 as ADV_ON, '' as S_SUP1, '' as S_SUP2, CCAPPRSAPPR,ENT_METHOD,E_APPR from EMPLOYEE where ";
                // With no ActualSubQuery, the WhereClause built above is used. Otherwise the
                // subquery text takes its place, so the own-department condition is not included.
                // The department, section and company filters are added again after the subquery,
                // and the department test there always uses DEPARTMENT_CODE.
                if (string.IsNullOrEmpty(subquery))
                    sCmd = sCmd + WhereClause;
                else
                {
                    sCmd += subquery;
                    // A ' and ' after the subquery joins it to the next condition. When the
                    // department is 'ALL', a bare ' and ' is appended instead.
                    if (ddlDept.SelectedValue.Trim() != "ALL")
                        sCmd = sCmd + " and DEPARTMENT_CODE = '" + ddlDept.SelectedValue.Trim() + "' and ";
                    else
                        sCmd += " and ";

                    if (trSection.Visible)
                    {
                        if (ddlSect.SelectedValue.Trim() != "ALL")
                        {
                            sCmd = sCmd + LoginSession.SectMapField + " = '" + ddlSect.SelectedValue.Trim() + "' and ";
                        }
                    }
                    if (trCompany.Visible)
                    {
                        if (ddlCompany.SelectedValue != "")
                        {
                            sCmd = sCmd + "COMPANY_CODE = '" + ddlCompany.SelectedValue.Trim() + "' and ";
                        }
                    }
                }
                if (txtEmployeeNo.Text.Trim() != "")
                {
                    string sEmpNo = txtEmployeeNo.Text.Trim().Replace("'", "''");
                    // SearchLike is a template in which <#FIELD> becomes the column and each value
                    // placeholder becomes a quoted pattern with % at the start, the end or both.
                    // For example, the template '<#FIELD> like <#VALUE%>' with input AB gives
                    // EMP_NO like 'AB%'. Without a template, the search is a case-insensitive
                    // contains match.
                    if (LoginSession.SearchLike != "")
                    {
                        String reqLike = LoginSession.SearchLike;
                        reqLike = reqLike.Replace("<#FIELD>", "EMP_NO");
                        reqLike = reqLike.Replace("<#%VALUE>", "'%" + sEmpNo + "'");
                        reqLike = reqLike.Replace("<#VALUE%>", "'" + sEmpNo + "%'");
                        reqLike = reqLike.Replace("<#%VALUE%>", "'%" + sEmpNo + "%'");
                        sCmd = sCmd + " " + reqLike + " and ";
                    }
                    else
                        sCmd = sCmd + " UPPER(EMP_NO) like '%" + sEmpNo.ToUpper() + "%' and ";
                }
                if (txtEmployeeName.Text.Trim() != "")
                {
                    string sEmpName = txtEmployeeName.Text.Trim().Replace("'", "''");
                    if (LoginSession.SearchLike != "")
                    {
                        String reqLike = LoginSession.SearchLike;
                        reqLike = reqLike.Replace("<#FIELD>", "EMP_NAME");
                        reqLike = reqLike.Replace("<#%VALUE>", "'%" + sEmpName + "'");
                        reqLike = reqLike.Replace("<#VALUE%>", "'" + sEmpName + "%'");
                        reqLike = reqLike.Replace("<#%VALUE%>", "'%" + sEmpName + "%'");
                        sCmd = sCmd + " " + reqLike + " and ";
                    }
                    else
                        sCmd = sCmd + " UPPER(EMP_NAME) like '%" + sEmpName.ToUpper() + "%' and ";
                }

                // For user administrators, UserAdmAccess "1" limits rows to the user's own
                // department. UserAdmAccess "2" limits APPLYSTP to the IsEntry list, so IsEntry
                // "A,B" gives APPLYSTP in ('A','B').
                if (LoginSession.IsUserAdmin == "1")
                {
                    if (eLeaveUtil.GetTokenValue("UserAdmAccess") == "1")
                        sCmd = sCmd + " DEPARTMENT_CODE = '" + LoginSession.EmpDepartment + "' and ";
                    else if (eLeaveUtil.GetTokenValue("UserAdmAccess") == "2")
                        sCmd = sCmd + " APPLYSTP in ('" + LoginSession.IsEntry.Replace(",", "','") + "') and ";
                }

                // This is the same period cut-off as in GetEmployeeTable, but on this path the
                // sort always comes from ddlOrderBy.
                sCmd = sCmd + "(TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                    LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01')";
                sCmd = sCmd + "  order by " + ddlOrderBy.SelectedValue;

                System.Data.DataTable dt = new System.Data.DataTable();

                // On failure the error is prompted and the method returns before the DATATYPE
                // column is hidden and the freeze columns are registered.
                bFound = DbConn.OpenTable(sCmd, ref dt);
                if (!bFound)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
                // GetEmpList runs only after the query succeeds and before the grid is bound.
                GetEmpList();
                DataGrid1.DataSource = dt;
                DataGrid1.DataBind();
            }

            // DATATYPE only carries the code-table marker, so its grid column is hidden on every
            // path that reaches this line.
            DataGrid1.Columns[_iDataType].Visible = false;
            RegisterFreezeCols();
        }
    }
}
