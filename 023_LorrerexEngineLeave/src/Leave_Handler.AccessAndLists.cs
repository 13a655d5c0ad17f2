/*
 * Decides whether a supervisor's list should include an employee, builds the query parameters for
 * the approve/reject list and for an employee's own leave list, deletes leave and entitlement
 * rows, caches employee lookups in growable arrays, converts work-day codes and picks mail server
 * settings. The list builders only fill EmpleaveAdapter and LeaveTrxAdapter parameter objects
 * passed by ref, and the caller runs the queries. Every on-leave check follows one order: read the
 * person's company from the setup table, call OpenCrossDB for that company or the token's company,
 * call CheckOnLeaveToday on CrossDbConn, then call CloseCrossDB on both the success and the
 * failure path. Failures set ErrMsg with a numeric suffix and return false.
 */
using System;
using System.Data;

using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;

using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        #region CheckAccess
        /// <summary>
        /// Clears bAppend when the login (itmToken.EmpNo) appears in one of the STIN columns of
        /// this employee but the people ranked above them are not on leave today. It never sets
        /// bAppend to true, so the caller's starting value survives when no rule applies. Returns
        /// false only when a setup read or an on-leave check fails, with ErrMsg set.
        /// </summary>
        public bool CheckEmployeeAccessForSup(DataRow drEmployee, TokenItem itmToken, ref bool bAppend)
        {
            // OnLeave covers only positions 0-9, the five supervisor codes and STIN to STIN5. The
            // alternate columns at 10-14 are compared with the login but never checked for leave.
            bool[] OnLeave = new bool[10];
            string[] SupCompany = new string[15];
            
            #region set OnLeave values, put sup into array
            // The layout used below: level n (0-4) has its supervisor at n, its STIN column at 5+n
            // and its alternate STIN column at 10+n.
            SupCompany[0] = drEmployee["SUPERVISOR_CODE"].ToString().Trim();
            SupCompany[1] = drEmployee["SUPERVISOR_CODE2"].ToString().Trim();
            SupCompany[2] = drEmployee["SUPERVISOR_CODE3"].ToString().Trim();
            SupCompany[3] = drEmployee["SUPERVISOR_CODE4"].ToString().Trim();
            SupCompany[4] = drEmployee["SUPERVISOR_CODE5"].ToString().Trim();
            SupCompany[5] = drEmployee["STIN"].ToString().Trim();
            SupCompany[6] = drEmployee["STIN2"].ToString().Trim();
            SupCompany[7] = drEmployee["STIN3"].ToString().Trim();
            SupCompany[8] = drEmployee["STIN4"].ToString().Trim();
            SupCompany[9] = drEmployee["STIN5"].ToString().Trim();
            SupCompany[10] = drEmployee["STIN_2"].ToString().Trim(); //ST_IN 1 alt
            SupCompany[11] = drEmployee["STIN2_2"].ToString().Trim(); //ST_IN 2 alt
            SupCompany[12] = drEmployee["STIN3_2"].ToString().Trim(); //ST_IN 3 alt
            SupCompany[13] = drEmployee["STIN4_2"].ToString().Trim(); //ST_IN 4 alt
            SupCompany[14] = drEmployee["STIN5_2"].ToString().Trim(); //ST_IN 5 alt
            #endregion
            // Each distinct code is checked once, and a repeat reuses the result of its first
            // occurrence. For example, if SUPERVISOR_CODE and STIN both hold S1, position 5 copies
            // OnLeave[0] without opening another database. Blank codes are deduplicated the same
            // way, so an empty value is looked up at most once.
            for (int i = 0; i < 10; i++)
            {
                bool setonleave = true;
                if (i > 0)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (SupCompany[j] == SupCompany[i])
                        {
                            setonleave = false;
                            OnLeave[i] = OnLeave[j];
                            break;
                        }
                    }
                }
                if (setonleave)
                {
                    #region do onleave
                    string ToDb = "";

                    OnLeave[i] = true;
                    bool bSubOnLeave;
                    #region OpenDb
                    // The person's company comes from EMPCOM in the setup table. When there is no
                    // row or the value is blank, the token's own company database is used instead.
                    var param = new SetupAdapter.Parameter();
                    param.Field = SetupAdapter.Field.EMPCOM;
                    param.Query.EmpNo = SupCompany[i];
                    DataTable dtblSup = new DataTable();
                    if (!adpSetup.Open(ref dtblSup, param))
                    {
                        this.ErrMsg = this.adpSetup.ErrMsg + "-04981";
                        return false;
                    }
                    if (dtblSup.Rows.Count > 0)
                    {
                        if (dtblSup.Rows[0]["EMPCOM"] != null) if (dtblSup.Rows[0]["EMPCOM"].ToString().Trim() != "") ToDb = dtblSup.Rows[0]["EMPCOM"].ToString().Trim();
                    }
                    param = null;
                    dtblSup.Clear();
                    dtblSup.Dispose();

                    if (ToDb != "") this.OpenCrossDB(ToDb); else this.OpenCrossDB(itmToken.Company);

                    #endregion
                    // CrossDbConn is closed on this failure path as well, because the method
                    // returns before the normal close.
                    if (!CheckOnLeaveToday(ref CrossDbConn, SupCompany[i],itmToken,out bSubOnLeave))
                    {
                        this.ErrMsg += "-05003";
                        this.CloseCrossDB();
                        return false;
                    }
                    // Replaces the provisional true set above, so only the CheckOnLeaveToday
                    // result is kept.
                    OnLeave[i] = bSubOnLeave;
                    this.CloseCrossDB();
                    #endregion
                }
            }
            // In this second pass, for each level, the code checks whether the login sits in that
            // level's STIN or alternate STIN column and, if so, requires the people above to be on
            // leave.
            for (int k = 0; k < 10; k++)
            {
                // Values of k from 5 to 9 read the alternate columns 10-14. The login stays
                // allowed only when both that level's supervisor (k-5) and its STIN (k) are on
                // leave. For example, a login found in STIN2_2 (k=6) needs OnLeave[1] and
                // OnLeave[6] both true.
                if (k > 4)
                {
                    //alt
                    if (SupCompany[5 + k] == itmToken.EmpNo)
                    {
                        if (!OnLeave[k - 5]) bAppend = false;
                        if (bAppend) if (!OnLeave[k]) bAppend = false;
                    }

                }
                else
                {
                    // Values of k from 0 to 4 compare the STIN columns 5-9 with the supervisor at
                    // the same level k.
                    if (SupCompany[5 + k] == itmToken.EmpNo)
                    {
                        // When the login is both supervisor and STIN at the same level and
                        // OneLvlCal is not "1", bAppend is left untouched. Otherwise the login
                        // keeps access only while that level's supervisor is on leave.
                        if (SupCompany[k] == itmToken.EmpNo && itmToken.OneLvlCal!="1") { } else if (!OnLeave[k]) bAppend = false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region GetData
        /// <summary>
        /// Fills both parameter objects for the approve/reject list and always returns true. The
        /// LeaveTrx parameters repeat each Empleave filter through their Empleave inner join, so
        /// both result sets describe the same applications.
        /// </summary>
        public bool GetApproveRejectLeave(TokenItem itmToken, MiscItem itmMisc, ref EmpleaveAdapter.Parameter prmEmpleave, ref LeaveTrxAdapter.Parameter prmLeavTrx)
        {
            prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.dStartLvCode;
            prmLeavTrx.OrderBy = LeaveTrxAdapter.OrderBy.dDate;
            // Leave transactions are always joined to their application on ID.
            prmLeavTrx.InnerJoin.Empleave.Table = LeaveTrxAdapter.Table.Selected;
            prmLeavTrx.InnerJoin.Empleave.Query.ID = "ID";

            #region for Sorting
            // A department filter needs the employee table. Empleave joins it on EMPCODE, and
            // LeaveTrx joins employees while its application join also matches on EMPLOYEE.
            if (itmMisc.Department != "")
            {
                prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                prmLeavTrx.InnerJoin.Employee.Table = LeaveTrxAdapter.Table.Selected;
                prmLeavTrx.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                prmLeavTrx.InnerJoin.Empleave.Query.EmpNo = "EMPLOYEE";
            }
            // The sort choice changes only joins and OrderBy. ViewLvByName "1" orders by employee
            // name and any other value orders by alias. An unknown SortBy keeps the default order
            // by start date and leave code set above.
            if (itmMisc.SortBy == "LeaveCode")
            {
                prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                if (itmToken.ViewLvByName == "1") prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.LvCodeEmpNamedStart;
                else prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.LvCodeEmpAliasdStart;
            }
            else if (itmMisc.SortBy == "EmpName")
            {
                prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                if (itmToken.ViewLvByName == "1") prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.EmpNamedStartLvCode;
                else prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.EmpAliasdStartLvCode;
            }
            else if (itmMisc.SortBy == "EmpCode")
            {
                prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.EmpNodStartLvCode;
            }
            else if (itmMisc.SortBy == "Department")
            {
                // Department sort joins the code table on EMPLOYEE, using the token's DeptMapField
                // and DeptMapKey when they are given and DEPARTMENT_CODE and DEP otherwise.
                prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";

                prmEmpleave.InnerJoin.Code.Table = EmpleaveAdapter.Table.Selected;
                prmEmpleave.InnerJoin.Code.Query.Code = "EMPLOYEE";

                if (!string.IsNullOrEmpty(itmToken.DeptMapField)) prmEmpleave.InnerJoin.Code.Query.CatMapField = itmToken.DeptMapField;
                else prmEmpleave.InnerJoin.Code.Query.CatMapField = "DEPARTMENT_CODE";

                if (!string.IsNullOrEmpty(itmToken.DeptMapKey)) prmEmpleave.InnerJoin.Code.Query.Category = itmToken.DeptMapKey;
                else prmEmpleave.InnerJoin.Code.Query.Category = "DEP";

                if (itmToken.ViewLvByName == "1") prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.DescEmpNamedStartLvCode;
                else prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.DescEmpAliasdStartLvCode;
            }

            #endregion
            // The authoriser list shows applications assigned to the login that have HrRecommend
            // "0" and are not yet authorised or approved. The LeaveTrx employee join is switched
            // off here, and no department value, status or supervisor filter from the branch below
            // applies. Any QRtrans other than these three values leaves only the sort settings in
            // place.
            if (itmMisc.QRtrans == "Authorise")
            {
                prmEmpleave.Query.Authoriser = itmToken.EmpNo;
                prmEmpleave.Query.HrRecommend = "0";
                prmEmpleave.Query.Authorised = "NULL";
                prmEmpleave.Query.Approved = "NotApproved";

                prmLeavTrx.InnerJoin.Employee.Table = LeaveTrxAdapter.Table.unSelected;
                prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "0";
                prmLeavTrx.InnerJoin.Empleave.Query.Authorised = "NULL";
                prmLeavTrx.InnerJoin.Empleave.Query.Approved = "NotApproved";
                prmLeavTrx.InnerJoin.Empleave.Query.Authoriser = itmToken.EmpNo;
            }
            else if (itmMisc.QRtrans == "Approve" || itmMisc.QRtrans == "Reject")
            {
                if (itmMisc.Department != "")
                {
                    prmEmpleave.InnerJoin.Employee.Query.DepartmentCode = itmMisc.Department;
                    prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = itmMisc.Department;
                }

                #region Status Filter
                // Each plain status maps to one HrRecommend level with Approved "Null": Pending 0,
                // Recommended 1, Verified 2, Endorsed 3, Finalized 4. The Cancel variants below
                // use the same levels but require CancelFlag "NotNULL" and Approved "Y".
                if (itmMisc.Status == "Pending")
                {
                    prmEmpleave.Query.HrRecommend = "0";
                    prmEmpleave.Query.Approved = "Null";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "0";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Null";
                }
                else if (itmMisc.Status == "Recommended")
                {
                    prmEmpleave.Query.HrRecommend = "1";
                    prmEmpleave.Query.Approved = "Null";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "1";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Null";
                }
                else if (itmMisc.Status == "Verified")
                {
                    prmEmpleave.Query.HrRecommend = "2";
                    prmEmpleave.Query.Approved = "Null";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "2";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Null";
                }
                else if (itmMisc.Status == "Endorsed")
                {
                    prmEmpleave.Query.HrRecommend = "3";
                    prmEmpleave.Query.Approved = "Null";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "3";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Null";
                }
                else if (itmMisc.Status == "Finalized")
                {
                    prmEmpleave.Query.HrRecommend = "4";
                    prmEmpleave.Query.Approved = "Null";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "4";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Null";
                }
                else if (itmMisc.Status == "PendingCancel")
                {
                    prmEmpleave.Query.HrRecommend = "0";
                    prmEmpleave.Query.CancelFlag = "NotNULL";
                    prmEmpleave.Query.Approved = "Y";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "0";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "NotNULL";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Y";
                }
                else if (itmMisc.Status == "RecommendedCancel")
                {
                    prmEmpleave.Query.HrRecommend = "1";
                    prmEmpleave.Query.CancelFlag = "NotNULL";
                    prmEmpleave.Query.Approved = "Y";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "1";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "NotNULL";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Y";
                }
                else if (itmMisc.Status == "VerifiedCancel")
                {
                    prmEmpleave.Query.HrRecommend = "2";
                    prmEmpleave.Query.CancelFlag = "NotNULL";
                    prmEmpleave.Query.Approved = "Y";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "2";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "NotNULL";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Y";
                }
                else if (itmMisc.Status == "EndorsedCancel")
                {
                    prmEmpleave.Query.HrRecommend = "3";
                    prmEmpleave.Query.CancelFlag = "NotNULL";
                    prmEmpleave.Query.Approved = "Y";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "3";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "NotNULL";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Y";
                }
                else if (itmMisc.Status == "FinalizedCancel")
                {
                    prmEmpleave.Query.HrRecommend = "4";
                    prmEmpleave.Query.CancelFlag = "NotNULL";
                    prmEmpleave.Query.Approved = "Y";
                    prmLeavTrx.InnerJoin.Empleave.Query.HrRecommend = "4";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "NotNULL";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "Y";
                }
                else if (itmMisc.Status == "PendingWithdraw")
                {
                    // PendingWithdraw sets no HrRecommend level and matches Approved "X" with
                    // CancelFlag "0".
                    prmEmpleave.Query.Approved = "X";
                    prmEmpleave.Query.CancelFlag = "0";
                    prmLeavTrx.InnerJoin.Empleave.Query.CancelFlag = "0";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "X";
                }
                else
                {
                    // Any other status, including an empty one, falls back to Approved
                    // "NotApproved" with no level filter.
                    prmEmpleave.Query.Approved = "NotApproved";
                    prmLeavTrx.InnerJoin.Empleave.Query.Approved = "NotApproved";
                }
                #endregion
                //Super Admin sees the full list, others are filtered
                if (!(itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo.ToUpper() == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1" || itmToken.ELeaveAccess == "sa"))
                {
                    //Apply Level filtering if specified
                    if (!string.IsNullOrEmpty(itmMisc.QRlvid) && Lorrerex.DataUtil.Misc.IsInteger(itmMisc.QRlvid))
                    {
                        // A numeric QRlvid narrows the list to that one application, and the
                        // status and department filters set above are cleared so they cannot hide
                        // it. Only non-admin users reach this step, so admin users keep the status
                        // filters and QRlvid is ignored for them.
                        prmEmpleave.Query.HrRecommend = "";
                        prmEmpleave.Query.CancelFlag = "";
                        prmEmpleave.Query.Approved = "";
                        prmEmpleave.InnerJoin.Employee.Query.DepartmentCode = "";
                        prmEmpleave.Query.Id = itmMisc.QRlvid.ToInt();
                        prmLeavTrx.InnerJoin.Employee.Query.DepartmentCode = "";
                        prmLeavTrx.Query.Id = itmMisc.QRlvid.ToInt();
                    }
                    else //Filter list For only subodinates
                    {
                        // MULTI is used when the login has assigned supervisors, or when group
                        // supervision is on and a group is set. Otherwise SINGLE matches only the
                        // login.
                        if (itmToken.IsAssignSup != "" || (itmToken.LvGrpSup == "1" && itmToken.EmpSupGrp != "")) 
                        {
                            string empsup = string.Empty;

                            empsup = itmToken.EmpNo;
                            if (itmToken.IsAssignSup != "") empsup += "," + itmToken.IsAssignSup;
                            if (itmToken.EmpSupGrp != "") empsup += "," + itmToken.EmpSupGrp;
                            // Builds the value for inSup. For example, EmpNo E1, IsAssignSup
                            // "E2,E3" and EmpSupGrp "G1" give "E1,E2,E3,G1" and then
                            // "E1','E2','E3','G1". EmpSupGrp is appended whenever it is non-empty,
                            // even when LvGrpSup is not "1" and MULTI was chosen through
                            // IsAssignSup.
                            empsup = empsup.Replace(",", "','");

                            prmEmpleave.Query.CheckSup = "MULTI";
                            prmEmpleave.Query.inSup = empsup;
                            prmEmpleave.Query.LoginEmpNo = itmToken.EmpNo;
                            prmLeavTrx.InnerJoin.Empleave.Query.CheckSup = "MULTI";
                            prmLeavTrx.InnerJoin.Empleave.Query.inSup = empsup;
                            prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo = itmToken.EmpNo;
                        }
                        else
                        {
                            prmEmpleave.Query.CheckSup = "SINGLE";
                            prmEmpleave.Query.LoginEmpNo = itmToken.EmpNo;
                            prmLeavTrx.InnerJoin.Empleave.Query.CheckSup = "SINGLE";
                            prmLeavTrx.InnerJoin.Empleave.Query.LoginEmpNo = itmToken.EmpNo;
                        
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Fills the parameters for one employee's own leave list from FirstDateOfYear onward and
        /// always returns true. Status is compared with the token's display texts first and then
        /// with fixed words. A status that matches none of them adds no status filter.
        /// </summary>
        public bool GetViewLeave(TokenItem itmToken, EmployeeItem itmEmployee, MiscItem itmMisc, ref EmpleaveAdapter.Parameter prmEmpleave, ref LeaveTrxAdapter.Parameter prmLeavTrx)
        {
            prmEmpleave.Field = EmpleaveAdapter.Field.All;
            prmEmpleave.Query.geDate = itmMisc.FirstDateOfYear;
            prmEmpleave.Query.EmpNo = itmEmployee.EmpNo;
            prmEmpleave.OrderBy = EmpleaveAdapter.OrderBy.dStartLvCode;

            prmLeavTrx.Field = LeaveTrxAdapter.Field.All;
            prmLeavTrx.OrderBy = LeaveTrxAdapter.OrderBy.Date;
            prmLeavTrx.Query.geDate = itmMisc.FirstDateOfYear;
            prmLeavTrx.Query.EmpNo = itmEmployee.EmpNo;
            // LeaveTrx rows are joined to their application on ID and EMPCODE, and the application
            // must also start on or after FirstDateOfYear.
            prmLeavTrx.InnerJoin.Empleave.Table = LeaveTrxAdapter.Table.Selected;
            prmLeavTrx.InnerJoin.Empleave.Query.ID = "ID";
            prmLeavTrx.InnerJoin.Empleave.Query.EmpNo = "EMPCODE";
            prmLeavTrx.InnerJoin.Empleave.Query.geDate = itmMisc.FirstDateOfYear;
            // The pending-type statuses pair Empleave Approved "Null" with LeaveTrx Approved "c",
            // and they take HrRecommend levels 0-4 in the order Pending, Recommend, Verify,
            // Accept, Final. Because the token texts are checked first, a token text equal to
            // "Approved" or "Rejected" would be matched here instead.
            if (itmMisc.Status == itmToken.PendingText)
            {
                prmEmpleave.Query.Approved = "Null";
                prmEmpleave.Query.HrRecommend = "0";
                prmLeavTrx.Query.Approved = "c";
                prmLeavTrx.Query.HrRecommend = "0";
            } 
            else if (itmMisc.Status == itmToken.RecommendText)
            {
                prmEmpleave.Query.Approved = "Null";
                prmEmpleave.Query.HrRecommend = "1";
                prmLeavTrx.Query.Approved = "c";
                prmLeavTrx.Query.HrRecommend = "1";
            }
            else if (itmMisc.Status == itmToken.VerifyText)
            {
                prmEmpleave.Query.Approved = "Null";
                prmEmpleave.Query.HrRecommend = "2";
                prmLeavTrx.Query.Approved = "c";
                prmLeavTrx.Query.HrRecommend = "2";
            }
            else if (itmMisc.Status == itmToken.AcceptText)
            {
                prmEmpleave.Query.Approved = "Null";
                prmEmpleave.Query.HrRecommend = "3";
                prmLeavTrx.Query.Approved = "c";
                prmLeavTrx.Query.HrRecommend = "3";
            }
            else if (itmMisc.Status == itmToken.FinalText)
            {
                prmEmpleave.Query.Approved = "Null";
                prmEmpleave.Query.HrRecommend = "4";
                prmLeavTrx.Query.Approved = "c";
                prmLeavTrx.Query.HrRecommend = "4";
            }
            else if (itmMisc.Status == "Approved") 
            {
                prmEmpleave.Query.Approved = "Y";
                prmLeavTrx.Query.Approved = "Y";
            }
            else if (itmMisc.Status == "Rejected")
            {
                prmEmpleave.Query.Approved = "N";
                prmLeavTrx.Query.Approved = "N";
            }
            else if (itmMisc.Status == "Cancelled")
            {
                prmEmpleave.Query.Approved = "Z";
                prmLeavTrx.Query.Approved = "Z";
            }
            else if (itmMisc.Status == "SupInbox")
            {
                // SupInbox uses the same unapproved pairing but sets no HrRecommend filter.
                prmEmpleave.Query.Approved = "Null";
                prmLeavTrx.Query.Approved = "c";
            }
            // "ALL" leaves the leave code unfiltered. Any other value, including an empty one, is
            // passed to both queries as the leave code.
            if (itmMisc.LeaveCode == "ALL")
            {
                //no Code
            }
            else
            {
                prmEmpleave.Query.LeaveCode = itmMisc.LeaveCode;
                prmLeavTrx.Query.LeaveCode = itmMisc.LeaveCode;
            }

            return true;
        }
        #region UpdateDb
        /// <summary>
        /// Removes the employee's rows with Approved "F" for sYear, first from Empleave and then
        /// from LeaveTrx. The second delete runs only if the first succeeded, and a failed second
        /// delete leaves the first one done. Empleave takes the year as text while LeaveTrx takes
        /// sYear.ToInt().
        /// </summary>
        public bool DeleteDirtyRecord(EmployeeItem itmEmployee, string sYear)
        {
            var prmEmpleave = new EmpleaveAdapter.Parameter();
            var prmLeavTrx = new LeaveTrxAdapter.Parameter();
            prmEmpleave.Query.Approved = "F";
            prmEmpleave.Query.EmpNo = itmEmployee.EmpNo;
            prmEmpleave.Query.Year = sYear;

            if (!adpEmpleave.Delete(prmEmpleave))
            {
                this.ErrMsg = this.adpEmpleave.ErrMsg + "-05411";
                return false;
            }

            prmLeavTrx.Query.Approved = "F";
            prmLeavTrx.Query.EmpNo = itmEmployee.EmpNo;
            prmLeavTrx.Query.Year = sYear.ToInt();

            if (!adpLeaveTrx.Delete(prmLeavTrx))
            {
                this.ErrMsg = this.adpLeaveTrx.ErrMsg + "-05421";
                return false;
            }
            prmEmpleave = null;
            prmLeavTrx = null;
            return true;
        }
        #endregion

        #region Others
        /// <summary>
        /// Clears the entitlement for a leave code only when ClearOILEnt is "1" and the code is one
        /// of the comma-separated codes in OILLvCode. In every other case it does nothing and
        /// returns true.
        /// </summary>
        public bool DeleteOilEnt(TokenItem itmToken, EmployeeItem itmEmployee, LvCodeItem itmCode, string Year)
        {
            if (itmToken.ClearOILEnt == "1" && itmToken.OILLvCode != "")
            {
                if (Str.Contains(itmToken.OILLvCode, itmCode.Code, ','))
                {
                    if (!DeleteEnt(itmEmployee, itmCode, Year))
                    {
                        ErrMsg += "-05439";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the employee's entitlement for one leave code and period, first from EmpEnt and
        /// then from EmpLvtx. If the first delete fails the second is skipped, and a failure of the
        /// second leaves the first in place.
        /// </summary>
        public bool DeleteEnt(EmployeeItem itmEmployee, LvCodeItem itmCode, string Year)
        {
            var prmEntitle = new EmpEntAdapter.Parameter();
            prmEntitle.Query.EmpNo = itmEmployee.EmpNo;
            prmEntitle.Query.LeaveCode = itmCode.Code;
            prmEntitle.Query.FinPeriod = Year;

            if (!adpEmpEnt.Delete(prmEntitle))
            {
                this.ErrMsg = this.adpEmpEnt.ErrMsg + "-05457";
                return false;
            }
            
            var prmEntitleLastYear = new EmpLvtxAdapter.Parameter();
            prmEntitleLastYear.Query.EmpNo = itmEmployee.EmpNo;
            prmEntitleLastYear.Query.LeaveCode = itmCode.Code;
            prmEntitleLastYear.Query.FinPeriod = Year;

            if (!adpEmpLvtx.Delete(prmEntitleLastYear))
            {
                this.ErrMsg = this.adpEmpLvtx.ErrMsg + "-05468";
                return false;
            }
            prmEntitleLastYear = null;

            prmEntitle = null;
            return true;
        }

        /// <summary>
        /// Picks the label shown for an employee: the name only when ViewLvByName is "1" and a name
        /// exists, then the alias, then EmpNo. For example, ViewLvByName "0" with a blank alias
        /// gives EmpNo.
        /// </summary>
        public string ShowEmpName(TokenItem itmToken, EmployeeItem itmEmployee)
        {
            if (itmEmployee.EmpName != "" && itmToken.ViewLvByName == "1") return itmEmployee.EmpName;
            else if (itmEmployee.EmpAlias != "") return itmEmployee.EmpAlias;
            else return itmEmployee.EmpNo;
        }
        #region array
        /// <summary>
        /// Scans column 0 in order and returns the first matching row or -1, so a duplicate key
        /// after the first is never found.
        /// </summary>
        public int GetIndexOf2DArray(string[,] MyArray , string Search)
        {
            for (int i = 0; i < MyArray.GetLength(0); i++)
            {
                if (MyArray[i, 0] == Search) return i;
            }
            return -1;
        }
        /// <summary>returns TRUE if emp is on leave in EmpNo arrayIndex specified</summary>
        public bool GetAndSetEmpOnLeaveToArray(ref string[] EmpNo, ref bool[] OnLeave, string EmpSearch, TokenItem itmToken)
        {
            // EmpNo and OnLeave work as a parallel cache in which OnLeave[n] holds the result for
            // EmpNo[n], so both arrays must always have the same length.
            int iIndex = Array.IndexOf(EmpNo, EmpSearch);
            if (iIndex == -1)
            {
                #region set EmpOnLeave and Company
                var prmSetup = new SetupAdapter.Parameter();
                prmSetup.Field = SetupAdapter.Field.EMPCOM;
                prmSetup.Query.EmpNo = EmpSearch;
                DataTable dtblSup = new DataTable();
                if (!this.adpSetup.Open(ref dtblSup, prmSetup))
                {
                    this.ErrMsg = this.adpSetup.ErrMsg + "-05512";
                    return false;
                }
                string ToDb = string.Empty;
                if (dtblSup.Rows.Count > 0) ToDb = dtblSup.Rows[0]["EMPCOM"].ToString().Trim();
                prmSetup = null;
                dtblSup.Clear();
                dtblSup.Dispose();

                if (ToDb != "") this.OpenCrossDB(ToDb); else this.OpenCrossDB(itmToken.Company);

                bool bOnLeave = false;
                // A failed check returns false, the same value as "not on leave", with ErrMsg set
                // and nothing cached. Callers can tell the two cases apart only through ErrMsg.
                if (!CheckOnLeaveToday(ref this.CrossDbConn, EmpSearch,itmToken, out bOnLeave))
                {
                    this.ErrMsg += "-05534";
                    this.CloseCrossDB();
                    return false;
                }

                this.CloseCrossDB();
                #endregion

                // Array.Resize allocates a new array, which is why both arrays are passed by ref.
                // The caller's variables then point at the grown copies.
                Array.Resize(ref EmpNo, EmpNo.Length + 1);
                Array.Resize(ref OnLeave, OnLeave.Length + 1);

                EmpNo[EmpNo.Length - 1] = EmpSearch;
                OnLeave[OnLeave.Length - 1] = bOnLeave;
                iIndex = OnLeave.Length - 1;
                

        }
            return OnLeave[iIndex];

    }

        /// <summary>
        /// Returns the display label for EmpNo from a cache of [EmpNo, label] rows and loads and
        /// adds the employee on a miss. When the employee cannot be loaded, the raw EmpNo is
        /// returned and nothing is cached, so the next call tries again.
        /// </summary>
        public string GetAndSetEmpDataTo2DArray(ref string[,] MyArray, string EmpNo, TokenItem itmToken)
        {
            int iIndex = GetIndexOf2DArray(MyArray, EmpNo);
                if (iIndex == -1)
                {
                    var itmEmp = new EmployeeItem();
                    var itmMisc = new MiscItem();
                    itmMisc.EmpNo = EmpNo;

                    if (!this.adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmp)) return EmpNo;
                itmMisc = null;
                    AddEmployeeTo2Array(ref MyArray, itmEmp, itmToken);
                // The new row is the last one, which AddEmployeeTo2Array appended.
                iIndex = MyArray.GetLength(0) - 1;
                    itmEmp = null;
                }
            return MyArray[iIndex,1];
    }

        /// <summary>
        /// Appends one row to the cache. After ResizeArray, the row at GetLength(0) - 1 gets the
        /// loaded item's EmpNo as its key in column 0 and the ShowEmpName label in column 1.
        /// </summary>
        public void AddEmployeeTo2Array(ref string[,] MyArray, EmployeeItem itmEmp, TokenItem itmToken)
        {
            ResizeArray(ref MyArray, 2, MyArray.GetLength(0) + 1);
            MyArray[MyArray.GetLength(0) - 1, 0] = itmEmp.EmpNo;
            MyArray[MyArray.GetLength(0) - 1, 1] = ShowEmpName(itmToken, itmEmp);
        }
        #endregion
        #region Workcode
        /// <summary>
        /// Accepts both letter codes and numeric day strings. An unknown code is echoed with " day"
        /// appended, so "X" gives "X day".
        /// </summary>
        public string GetWorkCodeCldDesc(string sWorkCode)
        {
            if (sWorkCode == "F" || sWorkCode == "1") return "Full day";
            else if (sWorkCode == "O" || sWorkCode == "0") return "Off day";
            else if (sWorkCode == "H" || sWorkCode == "0.5") return "Half day";
            else if (sWorkCode == "P") return "Public Holiday";
            else return sWorkCode + " day";
        }

        /// <summary>
        /// Only full and half days count; "O", "P" and anything else give 0.
        /// </summary>
        public double GetWorkCodeValue(string sWorkCode)
        {
            if (sWorkCode == "F" || sWorkCode == "1") return 1;
            else if (sWorkCode == "H" || sWorkCode == "0.5") return 0.5;
            else return 0;
        }

        /// <summary>
        /// Reverses the mapping with exact double comparison. -1 maps to "P", but
        /// GetWorkCodeValue("P") is 0, so "P" converted to a value and back becomes "O". Any value
        /// other than 1, 0.5 or -1 also gives "O".
        /// </summary>
        public string GetWorkCodeFromValue(double dDay)
        {
            if (dDay == 1) return "F";
            else if (dDay == 0.5) return "H";
            else if (dDay == -1) return "P";
            else return "O";
        }
        #endregion
            #endregion

        #region Forms
        /// <summary>
        /// Fills the SMTP server and the two domains, and returns false only when the setup read
        /// fails.
        /// </summary>
        public bool GetMailServerDomain(TokenItem itmToken, ConfigItem itmConfig, ref string sMailServer, ref string sDomain, ref string sDomain2)
        {
            // When a SettingCompany is configured, the token values are used as they are, even
            // when blank.
            if (!string.IsNullOrEmpty(itmConfig.SettingCompany))
            {
                //use Session if use settings comp
                sMailServer = itmToken.SmtpServer;
                sDomain = itmToken.Domain;
                sDomain2 = itmToken.Domain2;
            }
            else
            {
                //use Session only if not able to get from db
                if (string.IsNullOrEmpty(itmToken.SmtpServer) || string.IsNullOrEmpty(itmToken.Domain))
                {
                    // This read is reached only when the token lacks the SMTP server or the
                    // domain. The first ESetup2 row overrides all three outputs, and with no rows
                    // the outputs keep the caller's values. A blank Domain2 on its own does not
                    // trigger the read.
                    var param = new ESetup2Adapter.Parameter();
                    param.Field = ESetup2Adapter.Field.DomainSmtp;

                    DataTable dtblSetup = new DataTable();
                    if (!this.adpESetup2.Open(ref dtblSetup, param))
                    {
                        this.ErrMsg = this.adpESetup2.ErrMsg + "-05641";
                        return false;
                    }
                    if (dtblSetup.Rows.Count > 0)
                    {
                        sMailServer = dtblSetup.Rows[0]["SMTP_ADD"].ToString().Trim();
                        sDomain = dtblSetup.Rows[0]["DOMAIN"].ToString().Trim();
                        sDomain2 = dtblSetup.Rows[0]["DOMAIN2"].ToString().Trim();
                    }
                    param = null;
                    dtblSetup.Clear();
                    dtblSetup.Dispose();
                }
                else
                {
                    sMailServer = itmToken.SmtpServer;
                    sDomain = itmToken.Domain;
                    sDomain2 = itmToken.Domain2;
                }
            }

            return true;
        }
        #endregion
    }
}
