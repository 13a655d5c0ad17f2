/*
 * Builds a leave request's approval chain, resolves who actually approves, writes leave log rows
 * and checks for clashes with covered duties. GetSupervisor fills a 5 by 5 string grid. Row 0
 * holds up to five approver codes and rows 1 to 3 hold their stins. The codes come from a session
 * list, a walk up the employee hierarchy, leave-code setup or employee columns, depending on
 * flags. HR and LvAppr approvers are then added and repeats removed. GetActualApprover takes that
 * grid and picks one approver per level. SaveLeaveLog and CheckCDOAvailable work from a request's
 * transaction rows by ID, and every method reports failure by setting ErrMsg with a numeric suffix
 * and returning false.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        #region GetSupervisor

        /// <summary>
        /// Returns true with saReturn filled, or false with saReturn set to null and ErrMsg set
        /// when any adapter Open fails. The source branch is chosen in this order: the session list
        /// when bTemp1 is set on the add page; nothing when auto-approved on the add page; the
        /// EasyApprSetup path; otherwise leave-code setup, with the applicant's employee columns as
        /// fallback. Every successful branch then goes through the HR, duplicate-removal, LvAppr
        /// and VarBudget steps, in that order.
        /// </summary>
        public bool GetSupervisor(TokenItem itmToken, MiscItem itmMisc,
            out string[,] saReturn)
        {
            //
            // 1st dimention in array :
            //      - 0: employee's supervisor.
            //      - 1: employee's supervisor's stin.
            //      - 2: employee's supervisor's stin 2.
            //      - 3: employee's supervisor's stin 3.
            //      - 4: employee's supervisor(for display).
            // 2nd dimention in array :
            //      - sup level, begin at index 0.
            //

            int iSupLvl = 5;
            // The 5 by 5 size matches iSupLvl, and the loops below index with both, so the two
            // must change together. Every slot starts as null, so a branch that writes nothing
            // leaves nulls, not empty strings.
            saReturn = new string[5, 5];

            // Both conditions are needed: bTemp1 set on any other page falls through to the else
            // branch and its lookups.
            if (itmMisc.bTemp1 && itmMisc.Page == "LeaveAdd")
            {
                // #1.
                // Thur, 13 Sep 2007.
                // add to set supervisor array from array in session.
                // this session created when page load in leave form
                // and set to false when leave button action is 
                // chk_sup.

                // again i get errer in this method.. u have misunderstood
                // my concept.

                // array in session contain leave sup information from
                // getting info in leave code directly. so there is no 
                // need to get sup from employee, don't need to consider
                // sup type, charlie..... araaa araaa onnnn...
                // 

                string[] saTemp = new string[2 * iSupLvl];
                // Slots 0..4 hold the session supervisor list as read. Slots 5..9 collect the
                // compacted chain that is returned as row 0.
                saTemp[0] = itmMisc.SupList[0, 0];
                saTemp[1] = itmMisc.SupList[0, 1];
                saTemp[2] = itmMisc.SupList[0, 2];
                saTemp[3] = itmMisc.SupList[0, 3];
                saTemp[4] = itmMisc.SupList[0, 4];
                // Slots 5..9 start as "" so that a compacted list shorter than five entries leaves
                // "" rather than null in row 0, which the later HR and LvAppr steps treat as a
                // free level.
                saTemp[5] = "";
                saTemp[6] = "";
                saTemp[7] = "";
                saTemp[8] = "";
                saTemp[9] = "";

                // iLevel is the write cursor into slots 5..9. It starts at 5 and moves on by one
                // for each entry written, whether the CDO officer or a supervisor.
                int iLevel = iSupLvl;

                // The CDO officer is placed ahead of every supervisor, in slot 5, so it becomes
                // level 0 of the result.
                if (itmToken.CDOfficer == "1" || itmMisc.Cdoon == "1")
                {
                    // An empty CdoOfficer adds nothing even when a CDO flag is on, so the
                    // supervisors then start at level 0.
                    if (itmMisc.CdoOfficer != "")
                    {
                        saTemp[iLevel] = itmMisc.CdoOfficer;
                        iLevel++;
                    }
                }

                // Example with CDO officer X and session list {"A","B","C","D","E"}: X goes to
                // slot 5, A to D fill slots 6 to 9, and the break drops E, giving row 0
                // {"X","A","B","C","D"}.
                for (int i = 0; i < iSupLvl; i++)
                {
                    // Empty entries and "NONE" (in any case) are skipped, so gaps in the session
                    // list close up. For example {"A","","NONE","B",""} with no CDO officer gives
                    // {"A","B","","",""}. A null entry here would throw on ToUpper.
                    if (saTemp[i] != "" && saTemp[i].ToUpper() != "NONE")
                    {
                        // Appends stop when iLevel reaches 10, so index 9 is the last slot filled
                        // from this loop. With a CDO officer taking slot 5, at most four
                        // supervisors are copied, into slots 6..9.
                        if (iLevel == 2 * iSupLvl) break;
                        saTemp[iLevel] = saTemp[i];
                        iLevel++;
                    }
                }

                // Row 0 takes the compacted slots. Rows 1 to 3 stay null here unless the StinBy
                // lookup below fills them.
                saReturn[0, 0] = saTemp[5];
                saReturn[0, 1] = saTemp[6];
                saReturn[0, 2] = saTemp[7];
                saReturn[0, 3] = saTemp[8];
                saReturn[0, 4] = saTemp[9];

                // Row 4 keeps the session list as it was, with no compaction and no CDO insert,
                // for display.
                saReturn[4, 0] = itmMisc.SupList[0, 0];
                saReturn[4, 1] = itmMisc.SupList[0, 1];
                saReturn[4, 2] = itmMisc.SupList[0, 2];
                saReturn[4, 3] = itmMisc.SupList[0, 3];
                saReturn[4, 4] = itmMisc.SupList[0, 4];

                //
                // If StinBy enabled, get employee's sup admin identity
                // from employee table.
                //

                if (itmToken.StinBy == "1")
                {
                    // #1.2
                    // Sun, 16 Sep 2007.
                    // we have our own charlie and araaa araaa on.
                    // it is in #1.1.test/

                    EmployeeAdapter.Parameter paEmployee =
                        new EmployeeAdapter.Parameter();
                    // One parameter object serves every level. Only EmpNo is reset before each
                    // Open, so the field choice holds for all five lookups.
                    paEmployee.Field = EmployeeAdapter.Field.StinBy;
                    for (int i = 0; i < iSupLvl; i++)
                    {
                        // Levels with a null or empty code are skipped, so their stin slots stay
                        // null.
                        if (!string.IsNullOrEmpty(saReturn[0, i]))
                        {
                            paEmployee.Query.EmpNo = saReturn[0, i];
                            DataTable tbl = new DataTable();
                            // Any lookup failure sets saReturn to null and returns false. Callers
                            // must not read saReturn after a false return.
                            if (!adpEmployee.Open(ref tbl, paEmployee))
                            {
                                // Each failure point adds its own numeric code to the adapter
                                // message, so the lookup that failed can be told apart.
                                ErrMsg = adpEmployee.ErrMsg + "-10443";
                                saReturn = null;
                                return false;
                            }
                            // When no employee row matches the code, that level keeps null stins
                            // rather than "".
                            if (tbl.Rows.Count > 0)
                            {
                                // The three stin values go to rows 1 to 3 at the same index i,
                                // which keeps each stin aligned with its supervisor's level.
                                saReturn[1, i] = tbl.Rows[0]["STIN_BY"].ToString().Trim();
                                saReturn[2, i] = tbl.Rows[0]["STIN2_BY"].ToString().Trim();
                                saReturn[3, i] = tbl.Rows[0]["STIN3_BY"].ToString().Trim();
                            }
                            tbl.Clear();
                            tbl.Dispose();
                        }
                    }
                    paEmployee = null;

                    //
                    // Mon, 24 May 2010.
                    // Add feature set on EmpConfig will stop 
                    // employee from becoming as stin/stin-by.
                    //

                    if (itmToken.NoSelfStin == "1")
                    {
                        // Removes the applicant from the three stin slots of each level and moves
                        // later stins up. Example: stins {"E","F","G"} with EmpNo "E" become
                        // {"F","G",""}, and with EmpNo "F" become {"E","G",""}. Slot 3 is checked
                        // first, so a match there is cleared before slot 2 could copy it upward.
                        for (int i = 0; i < iSupLvl; i++)
                        {
                            if ((saReturn[3, i] == itmMisc.EmpNo)) saReturn[3, i] = "";
                            if ((saReturn[2, i] == itmMisc.EmpNo))
                            {
                                saReturn[2, i] = saReturn[3, i];
                                saReturn[3, i] = "";
                            }
                            // If the applicant held both slots 1 and 2, slot 2 has already been
                            // replaced by slot 3, so this shift does not bring the applicant back.
                            // Example: {"E","E","G"} with EmpNo "E" ends as {"G","",""}.
                            if ((saReturn[1, i] == itmMisc.EmpNo))
                            {
                                saReturn[1, i] = saReturn[2, i];
                                saReturn[2, i] = saReturn[3, i];
                                saReturn[3, i] = "";
                            }
                        }
                    }
                }
            }
            else
            {
                // With auto-approval on the add page, row 0 stays null. The HR, LvAppr and dedup
                // steps below then compare nulls to "".
                if (itmMisc.AutoApproved == "1" && itmMisc.Page == "LeaveAdd")
                {
                    // no sup value i saReturn array.
                }
                else
                {
                    // #7.0
                    // Wed, 12 Sep 2007.
                    //
                    // Type 3(set mode on leave sup setup) :
                    //
                    // Add feature setup :
                    //     EasyApprSetup   = 1
                    //     EasyApprLevel   = '1'   // leave app level 
                    //     LastApprField   = 'job'
                    //     LastApprValue   = '1,2,3'
                    //     NonStandin      = 'hrd,mip,finance'

                    if (itmToken.EasyApprSetup == "1")
                    {
                        // bApply records whether the applicant's own record supplied a multi-level
                        // chain. While it stays false, the chain is built by the level-by-level
                        // walk below.
                        bool bApply = false;

                        EmployeeAdapter.Parameter paEmployee =
                            new EmployeeAdapter.Parameter();
                        // The applicant's record is read once. If it has no row, bApply stays
                        // false and the walk runs.
                        paEmployee.Field = EmployeeAdapter.Field.EMPSUP;
                        paEmployee.Query.EmpNo = itmMisc.EmpNo;
                        DataTable tblEmp = new DataTable();
                        if (!adpEmployee.Open(ref tblEmp, paEmployee))
                        {
                            ErrMsg = adpEmployee.ErrMsg + "-10504";
                            saReturn = null;
                            return false;
                        }
                        if (tblEmp.Rows.Count > 0)
                        {
                            DataRow rowEmp = tblEmp.Rows[0];
                            // The record counts as a multi-level setup only when a second
                            // supervisor code is present. Otherwise the level-by-level walk below
                            // is used.
                            if (!string.IsNullOrEmpty(rowEmp["SUPERVISOR_CODE2"].ToString()))
                            {
                                bApply = true;

                                // This path fills rows 0 and 1 only, and rows 2 and 3 stay null.
                                saReturn[0, 0] = rowEmp["SUPERVISOR_CODE"].ToString().Trim();
                                saReturn[0, 1] = rowEmp["SUPERVISOR_CODE2"].ToString().Trim();
                                saReturn[0, 2] = rowEmp["SUPERVISOR_CODE3"].ToString().Trim();
                                saReturn[0, 3] = rowEmp["SUPERVISOR_CODE4"].ToString().Trim();
                                saReturn[0, 4] = rowEmp["SUPERVISOR_CODE5"].ToString().Trim();
                                saReturn[1, 0] = rowEmp["STIN"].ToString().Trim();
                                saReturn[1, 1] = rowEmp["STIN2"].ToString().Trim();
                                saReturn[1, 2] = rowEmp["STIN3"].ToString().Trim();
                                saReturn[1, 3] = rowEmp["STIN4"].ToString().Trim();
                                saReturn[1, 4] = rowEmp["STIN5"].ToString().Trim();
                            }
                        }
                        tblEmp.Clear();
                        tblEmp.Dispose();

                        //
                        // Possibility if applicant has not manager / sup, 
                        // maybe he/she is a HOD(Head of Department). so,
                        // must run sup finding process.
                        // same level see module for Leave under restructure.
                        //

                        if (!bApply)
                        {
                            // Example: applicant P has supervisor S1, and S1 has supervisor S2,
                            // whose LastApprField value is in LastApprValue. Level 0 becomes S1,
                            // level 1 becomes S2, the loop then breaks, and levels 2 to 4 stay
                            // null.
                            for (int i = 0; i < iSupLvl; i++)
                            {
                                // Both strings are declared inside the loop, so a lookup that
                                // finds no row cannot carry the previous level's values into this
                                // one.
                                string strSupCode = "";
                                string strStin = "";

                                // Level 0 starts from the applicant. Each later level starts from
                                // the supervisor found at the level before, so the chain climbs
                                // the hierarchy one step per iteration.
                                if (i == 0)
                                    paEmployee.Query.EmpNo = itmMisc.EmpNo;
                                else
                                    paEmployee.Query.EmpNo = saReturn[0, i - 1];

                                tblEmp = new DataTable();
                                if (!adpEmployee.Open(ref tblEmp, paEmployee))
                                {
                                    ErrMsg = adpEmployee.ErrMsg + "-10548";
                                    saReturn = null;
                                    return false;
                                }
                                if (tblEmp.Rows.Count > 0)
                                    strSupCode = tblEmp.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                                tblEmp.Clear();
                                tblEmp.Dispose();

                                // When a level has no supervisor code, that level's slot is left
                                // untouched. The loop still goes on, looking up a null/old EmpNo
                                // next time round.
                                if (!string.IsNullOrEmpty(strSupCode))
                                {
                                    // bIn marks this supervisor as the last approver. strSecGrp
                                    // holds the value read back for LastApprField.
                                    string strSecGrp = "";
                                    bool bIn = false;

                                    // The supervisor's own SUPERVISOR_CODE is read as the default
                                    // stin, so by default the next person up stands in. The eLeave
                                    // setup read next replaces it when a matching entry exists.
                                    paEmployee.Query.EmpNo = strSupCode;
                                    tblEmp = new DataTable();
                                    if (!adpEmployee.Open(ref tblEmp, paEmployee))
                                    {
                                        ErrMsg = adpEmployee.ErrMsg + "-10570";
                                        saReturn = null;
                                        return false;
                                    }
                                    if (tblEmp.Rows.Count > 0)
                                        strStin = tblEmp.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                                    tblEmp.Clear();
                                    tblEmp.Dispose();

                                    // #6.1
                                    // Proses nak cari attribute sup dr portal_inv;
                                    //

                                    ESetup0Adapter.Parameter paSetup0 = new ESetup0Adapter.Parameter();
                                    paSetup0.Field = ESetup0Adapter.Field.ParamValueMemo;
                                    // 
                                    // apa kategori paramater eak..
                                    // cna nak ambe datanya.. aa keh dlm adapter 
                                    // cate 'eLeave';
                                    // 
                                    paSetup0.Query.Category = "eLeave";
                                    // The parameter name is "stin_" followed by the supervisor
                                    // code, for example "stin_S1" for supervisor S1. Its VALUE
                                    // replaces the default stin only when a row is found.
                                    paSetup0.Query.Param = "stin_" + strSupCode;
                                    DataTable tblSetup0 = new DataTable();
                                    if (!adpESetup0.Open(ref tblSetup0, paSetup0))
                                    {
                                        ErrMsg = adpESetup0.ErrMsg + "-10589";
                                        saReturn = null;
                                        return false;
                                    }
                                    if (tblSetup0.Rows.Count > 0)
                                        strStin = tblSetup0.Rows[0]["VALUE"].ToString().Trim();
                                    paSetup0 = null;
                                    tblSetup0.Clear();
                                    tblSetup0.Dispose();

                                    //
                                    // untuk emp yg pakai designation tertentu
                                    // takdak stin.
                                    //

                                    if (!string.IsNullOrEmpty(itmToken.NonStandIn))
                                    {
                                        // When Str.Contains finds strStin in the comma-separated
                                        // NonStandIn list, the level gets an empty stin. With
                                        // NonStandIn empty, no check is made.
                                        if (Str.Contains(itmToken.NonStandIn, strStin, ','))
                                            strStin = "";
                                    }


                                    EmploymtAdapter.Parameter paEmploymt =
                                        new EmploymtAdapter.Parameter();
                                    // LastApprField names which employment field of the supervisor
                                    // is read back as Field1. Its trimmed value is then matched
                                    // against LastApprValue.
                                    paEmploymt.Field = EmploymtAdapter.Field.LastApprField;
                                    paEmploymt.Query.LastApprField = itmToken.LastApprField;
                                    paEmploymt.Query.EmpNo = strSupCode;
                                    DataTable tblEmpLvl = new DataTable();
                                    if (!adpEmploymt.Open(ref tblEmpLvl, paEmploymt))
                                    {
                                        ErrMsg = adpEmploymt.ErrMsg + "-10615";
                                        saReturn = null;
                                        return false;
                                    }
                                    if (tblEmpLvl.Rows.Count > 0)
                                        strSecGrp = tblEmpLvl.Rows[0]["Field1"].ToString().Trim();
                                    paEmploymt = null;
                                    tblEmpLvl.Clear();
                                    tblEmpLvl.Dispose();

                                    if (strSecGrp != "")
                                    {
                                        // The climb stops after the level where the supervisor's
                                        // LastApprField value is in LastApprValue. That level then
                                        // becomes the last approver.
                                        if (Str.Contains(itmToken.LastApprValue, strSecGrp, ','))
                                            bIn = true;
                                    }

                                    // Code and stin are written before the break check, so the
                                    // last approver's own level stays in the result.
                                    saReturn[0, i] = strSupCode;
                                    saReturn[1, i] = strStin;

                                    //
                                    // kswadahnya kat sini.. kisen kta..
                                    // xkdewekan....
                                    //

                                    if (bIn)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        paEmployee = null;
                    }

                    // 
                    // If EasyApprSetup = 1, skip this section until..
                    //
                    // #3.2
                    // Sun, 16 Sep 2007.
                    // value of STIN get from supervisor code selected 
                    // in parameter maintenance in menu.
                    //

                    else
                    {
                        // Leave-code setup is searched first under category LVS, with the leave
                        // code as Code, the applicant's EmpNo as Desc and Sup1 given as "NOTNULL".
                        // Only the first matching row is used.
                        LvCodeAdapter.Parameter paCode = new LvCodeAdapter.Parameter();
                        paCode.Field = LvCodeAdapter.Field.SupStin;
                        paCode.Query.Category = "LVS";
                        paCode.Query.Code = itmMisc.LeaveCode;
                        paCode.Query.Desc = itmMisc.EmpNo;
                        paCode.Query.Sup1 = "NOTNULL";

                        DataTable tblCode = new DataTable();
                        if (!adpCode.Open(ref tblCode, paCode))
                        {
                            ErrMsg = adpCode.ErrMsg + "-10659";
                            saReturn = null;
                            return false;
                        }
                        if (tblCode.Rows.Count > 0)
                        {
                            //
                            // #12.3
                            // Tue, 28 Aug 2007.
                            // kalu takdak overide, cari dr sini plak...
                            //

                            DataRow rowCode = tblCode.Rows[0];
                            // SUP1 to SUP5 go to levels 0 to 4 of row 0, and S_SUP1 to S_SUP5 to
                            // the same levels of row 1.
                            saReturn[0, 0] = rowCode["SUP1"].ToString().Trim();
                            saReturn[0, 1] = rowCode["SUP2"].ToString().Trim();
                            saReturn[0, 2] = rowCode["SUP3"].ToString().Trim();
                            saReturn[0, 3] = rowCode["SUP4"].ToString().Trim();
                            saReturn[0, 4] = rowCode["SUP5"].ToString().Trim();
                            saReturn[1, 0] = rowCode["S_SUP1"].ToString().Trim();
                            saReturn[1, 1] = rowCode["S_SUP2"].ToString().Trim();
                            saReturn[1, 2] = rowCode["S_SUP3"].ToString().Trim();
                            saReturn[1, 3] = rowCode["S_SUP4"].ToString().Trim();
                            saReturn[1, 4] = rowCode["S_SUP5"].ToString().Trim();
                            // Rows 2 and 3 are set to "" rather than left null, so the later steps
                            // treat these levels as having no further stins.
                            saReturn[2, 0] = "";
                            saReturn[2, 1] = "";
                            saReturn[2, 2] = "";
                            saReturn[2, 3] = "";
                            saReturn[2, 4] = "";
                            saReturn[3, 0] = "";
                            saReturn[3, 1] = "";
                            saReturn[3, 2] = "";
                            saReturn[3, 3] = "";
                            saReturn[3, 4] = "";
                        }
                        else
                        {
                            // With no LVS row, the applicant's employee record supplies all four
                            // rows: five supervisor codes, then three stin columns for each level.
                            EmployeeAdapter.Parameter paEmployee =
                                new EmployeeAdapter.Parameter();
                            paEmployee.Field = EmployeeAdapter.Field.EmpSupStin;
                            paEmployee.Query.EmpNo = itmMisc.EmpNo;
                            DataTable tblEmp = new DataTable();
                            if (!adpEmployee.Open(ref tblEmp, paEmployee))
                            {
                                ErrMsg = adpEmployee.ErrMsg + "-10697";
                                saReturn = null;
                                return false;
                            }
                            // If the applicant has no record either, the grid stays all null and
                            // nothing below fills row 0 from here.
                            if (tblEmp.Rows.Count > 0)
                            {
                                DataRow rowEmp = tblEmp.Rows[0];
                                saReturn[0, 0] = rowEmp["SUPERVISOR_CODE"].ToString().Trim();
                                saReturn[0, 1] = rowEmp["SUPERVISOR_CODE2"].ToString().Trim();
                                saReturn[0, 2] = rowEmp["SUPERVISOR_CODE3"].ToString().Trim();
                                saReturn[0, 3] = rowEmp["SUPERVISOR_CODE4"].ToString().Trim();
                                saReturn[0, 4] = rowEmp["SUPERVISOR_CODE5"].ToString().Trim();

                                saReturn[1, 0] = rowEmp["STIN"].ToString().Trim();
                                saReturn[1, 1] = rowEmp["STIN2"].ToString().Trim();
                                saReturn[1, 2] = rowEmp["STIN3"].ToString().Trim();
                                saReturn[1, 3] = rowEmp["STIN4"].ToString().Trim();
                                saReturn[1, 4] = rowEmp["STIN5"].ToString().Trim();

                                saReturn[2, 0] = rowEmp["STIN_2"].ToString().Trim();
                                saReturn[2, 1] = rowEmp["STIN2_2"].ToString().Trim();
                                saReturn[2, 2] = rowEmp["STIN3_2"].ToString().Trim();
                                saReturn[2, 3] = rowEmp["STIN4_2"].ToString().Trim();
                                saReturn[2, 4] = rowEmp["STIN5_2"].ToString().Trim();

                                saReturn[3, 0] = rowEmp["STIN_3"].ToString().Trim();
                                saReturn[3, 1] = rowEmp["STIN2_3"].ToString().Trim();
                                saReturn[3, 2] = rowEmp["STIN3_3"].ToString().Trim();
                                saReturn[3, 3] = rowEmp["STIN4_3"].ToString().Trim();
                                saReturn[3, 4] = rowEmp["STIN5_3"].ToString().Trim();
                            }
                            paEmployee = null;
                            tblEmp.Clear();
                            tblEmp.Dispose();
                        }
                        paCode = null;
                        tblCode.Clear();
                        tblCode.Dispose();

                        //
                        // #6.6
                        // Wed, 08 Aug 2007.
                        // if 1st sup admin is empty, cari secgrp.
                        //

                        if ((saReturn[0, 0] == "" || saReturn[0, 0].ToUpper() == "NONE") && itmToken.LvGrpApp == "1")
                        {
                            // Group approval reads one employee field, SECTION_CODE by default, or
                            // LvGrpAppField when both it and LvGrpAppKey are set. It then looks up
                            // leave-code setup under category SEC, or LvGrpAppKey, with that
                            // field's value as the code.
                            string strField = "SECTION_CODE";
                            string strCategory = "SEC";
                            if (itmToken.LvGrpAppField != "" && itmToken.LvGrpAppKey != "")
                            {
                                strField = itmToken.LvGrpAppField;
                                strCategory = itmToken.LvGrpAppKey;
                            }

                            EmployeeAdapter.Parameter paEmployee =
                                new EmployeeAdapter.Parameter();
                            paEmployee.Field = EmployeeAdapter.Field.CustomField;
                            paEmployee.Query.Field = strField;
                            paEmployee.Query.EmpNo = itmMisc.EmpNo;
                            DataTable tblEmp = new DataTable();
                            if (!adpEmployee.Open(ref tblEmp, paEmployee))
                            {
                                ErrMsg = adpEmployee.ErrMsg + "-10754";
                                saReturn = null;
                                return false;
                            }
                            string strSeg = string.Empty;
                            if (tblEmp.Rows.Count > 0)
                                strSeg = tblEmp.Rows[0][strField].ToString().Trim();
                            paEmployee = null;
                            tblEmp.Clear();
                            tblEmp.Dispose();

                            paCode = new LvCodeAdapter.Parameter();
                            paCode.Field = LvCodeAdapter.Field.SupStin;
                            paCode.Query.Category = strCategory;
                            paCode.Query.Code = strSeg;
                            tblCode = new DataTable();
                            if (!adpCode.Open(ref tblCode, paCode))
                            {
                                ErrMsg = adpCode.ErrMsg + "-10777";
                                saReturn = null;
                                return false;
                            }
                            // A group match replaces rows 0 to 3 entirely. Without a match, the
                            // empty or NONE first level is kept as it is.
                            if (tblCode.Rows.Count > 0)
                            {
                                DataRow rowCode = tblCode.Rows[0];
                                saReturn[0, 0] = rowCode["SUP1"].ToString().Trim();
                                saReturn[0, 1] = rowCode["SUP2"].ToString().Trim();
                                saReturn[0, 2] = rowCode["SUP3"].ToString().Trim();
                                saReturn[0, 3] = rowCode["SUP4"].ToString().Trim();
                                saReturn[0, 4] = rowCode["SUP5"].ToString().Trim();
                                saReturn[1, 0] = rowCode["S_SUP1"].ToString().Trim();
                                saReturn[1, 1] = rowCode["S_SUP2"].ToString().Trim();
                                saReturn[1, 2] = rowCode["S_SUP3"].ToString().Trim();
                                saReturn[1, 3] = rowCode["S_SUP4"].ToString().Trim();
                                saReturn[1, 4] = rowCode["S_SUP5"].ToString().Trim();
                                saReturn[2, 0] = "";
                                saReturn[2, 1] = "";
                                saReturn[2, 2] = "";
                                saReturn[2, 3] = "";
                                saReturn[2, 4] = "";
                                saReturn[3, 0] = "";
                                saReturn[3, 1] = "";
                                saReturn[3, 2] = "";
                                saReturn[3, 3] = "";
                                saReturn[3, 4] = "";
                            }
                            paCode = null;
                            tblCode.Clear();
                            tblCode.Dispose();
                        }

                        //
                        // #12.4
                        // Fri, 24 Aug 2007.
                        //
                        // Kalu ada feature CDO Wrk On, dan dia ambik cuti
                        // berkaitan dgn dia ambik CDO tu, entri supervisor
                        // dr CDO senyap-senyap, katoknya dlm supervisor1
                        // ataupon digeser ke bawah. mar...
                        //

                        // 
                        // Tested ak ni.
                        // Wed, 09 May 2007 3.00 pm
                        // 

                        if (itmMisc.Page == "LeaveAdd")
                        {
                            // On the add page, with Cdoon set and an officer given, the CDO
                            // officer becomes level 0, either by overwriting it when CDOWrtSup1 is
                            // "1" or by pushing every level down one.
                            if (itmMisc.Cdoon == "1")
                            {
                                if (itmMisc.CdoOfficer != "")
                                {
                                    if (itmToken.CDOWrtSup1 == "1")
                                    {
                                        // #7.3
                                        // Mon, 03 Sep 2007.
                                        // cdo kuar sup1..hanaphing..nak selang 
                                        // dari cuti biase.. mar..
                                        saReturn[0, 0] = itmMisc.CdoOfficer.Trim();
                                        // Overwriting clears only the row 1 stin, so rows 2 and 3
                                        // of level 0 keep the replaced supervisor's values.
                                        saReturn[1, 0] = "";
                                    }
                                    else
                                    {
                                        // The shift runs from the bottom so that nothing is
                                        // overwritten before it is copied, and level 4 is dropped.
                                        // Example for officer X: {"A","B","C","D","E"} becomes
                                        // {"X","A","B","C","D"}, and all of X's stin slots are
                                        // then cleared.
                                        for (int i = iSupLvl - 1; i > 0; i--)
                                        {
                                            saReturn[0, i] = saReturn[0, i - 1];
                                            saReturn[1, i] = saReturn[1, i - 1];
                                            saReturn[2, i] = saReturn[2, i - 1];
                                            saReturn[3, i] = saReturn[3, i - 1];
                                        }
                                        saReturn[0, 0] = itmMisc.CdoOfficer;
                                        saReturn[1, 0] = "";
                                        saReturn[2, 0] = "";
                                        saReturn[3, 0] = "";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //
            // #2.
            // Thur, 13 Sep 2007.
            // Emp type is Group General, differentiate.
            //

            if (itmMisc.HrApproved == "1" && itmMisc.Page == "LeaveAdd")
            {
                string strHrEmpNo = string.Empty;
                // The HR approver comes from the request first, then from the token. It fills only
                // the first empty level. If all five are filled, nothing is added.
                if (itmMisc.HrEmpNo != "")
                    strHrEmpNo = itmMisc.HrEmpNo;
                else if (itmToken.HREmpNo != "")
                    strHrEmpNo = itmToken.HREmpNo;

                for (int i = 0; i < iSupLvl; i++)
                {
                    // Only "" counts as empty here. A null slot is skipped, not filled.
                    if (saReturn[0, i] == "")
                    {
                        // If neither the request nor the token gives an HR employee, "" is
                        // written, so the level stays free for the LvAppr step.
                        saReturn[0, i] = strHrEmpNo;
                        break;
                    }
                }
            }

            //
            // #4.0
            // Mon, 13 Aug 2007.
            // Kalu sup 1 = sup2, sup 1 lemparkan..
            //
            
            for (int i = 0; i < iSupLvl; i++)
            {
                // Each level i is compared with every later level j, with j counting down from the
                // bottom. Entries shifted down by a removal have therefore already been compared.
                // Example: {"A","B","A","C","A"} loses both later "A" entries and becomes
                // {"A","B","C","",""}. Null slots are not matched, but "" slots can match each
                // other.
                for (int j = iSupLvl - 1; j > i; j--)
                {
                    if (saReturn[0, i] != null && saReturn[0, i] == saReturn[0, j])
                    {
                        // Compaction step: slot j is removed and each slot above it moves down one
                        // level, from the bottom up. The last slot is then cleared.
                        for (int k = j; k < iSupLvl - 1; k++)
                        {
                            saReturn[0, k] = saReturn[0, k + 1];
                            saReturn[1, k] = saReturn[1, k + 1];
                            saReturn[2, k] = saReturn[2, k + 1];
                            saReturn[3, k] = saReturn[3, k + 1];
                        }
                        // The freed last level is set to "" in all four rows, so the HR and LvAppr
                        // filling can use it.
                        saReturn[0, iSupLvl - 1] = "";
                        saReturn[1, iSupLvl - 1] = "";
                        saReturn[2, iSupLvl - 1] = "";
                        saReturn[3, iSupLvl - 1] = "";
                    }
                }
            }

            // #9.0
            // tambah, utk overide code yg ditetapkan utk g
            // direct ke superior.
            if (itmToken.LvAppr != "")
            {
                // LvAppr approvers apply when the leave code is in LvCodeAppr or LvCodeAppr is
                // "*". Each non-empty entry fills the next "" level, and the run stops once level
                // 4 is filled.
                if (Str.Contains(itmToken.LvCodeAppr, itmMisc.LeaveCode, ',')
                    || itmToken.LvCodeAppr == "*")
                {
                    // Example: row 0 {"A","","","",""} with LvAppr "X,,Y" becomes
                    // {"A","X","Y","",""}, and the empty middle entry is skipped. When row 0 is
                    // null, as in the auto-approved case, no level equals "" and nothing is added.
                    string[] strLvAppr = itmToken.LvAppr.Split(new char[] { ',' });
                    for (int i = 0; i < strLvAppr.Length; i++)
                    {
                        if (strLvAppr[i] != "")
                        {
                            for (int j = 0; j < iSupLvl; j++)
                            {
                                if (saReturn[0, j] == "")
                                {
                                    saReturn[0, j] = strLvAppr[i];
                                    break;
                                }
                            }
                            // Only level 4 is tested. While it is still "", the remaining entries
                            // keep filling any lower free levels.
                            if (saReturn[0, iSupLvl - 1] != "") break;
                        }
                    }
                }
            }

            //
            // Thur, 29 Jul 2010.
            // added EC mode, VarBudget, start submit, dlu mne tak 
            // com,plex sgt tak, skng kdang double check upon sup 
            // listing...
            // 
            if (itmMisc.VarBudget == "1" && itmMisc.Page == "LeaveAdd")
            {
                // For VarBudget requests on the add page, rows 1 to 4 are all set to "", so only
                // row 0 survives. This runs last, so it also clears any stins set by the earlier
                // steps.
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++) saReturn[i, j] = "";
                }
            }

            // Empty levels in the result may be null or "", depending on the branch taken.
            return true;
        }

        #endregion GetSupervisor

        #region GetActualApprover

        /// <summary>
        /// Maps each level of the grid to one approver. That is the supervisor, unless the
        /// supervisor's GetAndSetEmpOnLeaveToArray check returns true, in which case it is the
        /// first stin in order whose own check returns false. A null grid gives five null entries
        /// and true. Any exception sets ErrMsg and returns false.
        /// </summary>
        public bool GetActualApprover(TokenItem itmToken,
            string[,] saSupervisor, out string[] saActualApprover)
        {
            // Levels whose supervisor is "" stay null in the result.
            saActualApprover = new string[5];

            try
            {
                if (saSupervisor != null)
                {
                    //
                    // #7.13
                    // Fri, 24 Aug 2007.
                    //

                    if (itmToken.LvGrpSup == "1")
                    {
                        // In group-supervisor mode no leave check is made and the supervisors are
                        // taken as they are.
                        if (saSupervisor[0, 0] != "") saActualApprover[0] = saSupervisor[0, 0];
                        if (saSupervisor[0, 1] != "") saActualApprover[1] = saSupervisor[0, 1];
                        if (saSupervisor[0, 2] != "") saActualApprover[2] = saSupervisor[0, 2];
                        if (saSupervisor[0, 3] != "") saActualApprover[3] = saSupervisor[0, 3];
                        if (saSupervisor[0, 4] != "") saActualApprover[4] = saSupervisor[0, 4];
                    }
                    else
                    {
                        // Both arrays are passed by ref to every check in this call, so whatever
                        // one check stores there is visible to the later checks, across levels.
                        string[] strEmpOnLeave = new string[5];
                        bool[] bOnLeave = new bool[5];
                        for (int i = 0; i < 5; i++)
                        {
                            // An empty stin ends the search at that level, even if a later stin is
                            // set, and the level keeps its supervisor.
                            if (saSupervisor[0, i] != "")
                            {
                                saActualApprover[i] = saSupervisor[0, i];
                                // Example: supervisor S returns true, stin T1 returns true and
                                // stin T2 returns false. The level's approver becomes T2 and T3 is
                                // not checked. If all four checks return true, S stays the
                                // approver.
                                if (GetAndSetEmpOnLeaveToArray(ref strEmpOnLeave, ref bOnLeave,
                                            saSupervisor[0, i], itmToken))
                                {
                                    if (saSupervisor[1, i] != "")
                                    {
                                        if (GetAndSetEmpOnLeaveToArray(ref strEmpOnLeave, ref bOnLeave,
                                            saSupervisor[1, i], itmToken))
                                        {
                                            if (saSupervisor[2, i] != "")
                                            {
                                                if (GetAndSetEmpOnLeaveToArray(ref strEmpOnLeave, ref bOnLeave,
                                                    saSupervisor[2, i], itmToken))
                                                {
                                                    if (saSupervisor[3, i] != "")
                                                    {
                                                        if (GetAndSetEmpOnLeaveToArray(ref strEmpOnLeave, ref bOnLeave,
                                                            saSupervisor[3, i], itmToken))
                                                        {
                                                        }
                                                        else saActualApprover[i] = saSupervisor[3, i];
                                                    }
                                                }
                                                else saActualApprover[i] = saSupervisor[2, i];
                                            }
                                        }
                                        else saActualApprover[i] = saSupervisor[1, i];
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The escaped backslash means the message holds the two characters backslash and
                // n, not a line break.
                ErrMsg = "error: get actual approver failed.\\n" + ex.Message + ".#LeaveHdlr11007.";
                return false;
            }
        }

        #endregion GetActualApprover

        #region SaveLeaveLog

        /// <summary>
        /// Writes one log row per leave-transaction date when the log setting for this status,
        /// action and approver level gives a non-zero multiplier.
        /// </summary>
        public bool SaveLeaveLog(TokenItem itmToken, MiscItem itmMisc)
        {
            // The request is read by ID. When it has no row, nothing is logged and the method
            // still returns true.
            EmpleaveAdapter.Parameter paEmpleave =
                new EmpleaveAdapter.Parameter();
            paEmpleave.Query.Id = itmMisc.ID;
            DataTable tblEmpleave = new DataTable();
            if (!adpEmpleave.Open(ref tblEmpleave, paEmpleave))
            {
                ErrMsg = adpEmpleave.ErrMsg + "-11029";
                return false;
            }
            else
            {
                if (tblEmpleave.Rows.Count > 0)
                {
                    string strResult = "";
                    string strApprLevel = "";

                    DataRow rowEmpleave = tblEmpleave.Rows[0];
                    // The approver level is the count of leading non-empty supervisor codes, so a
                    // gap stops the count. For example codes "A","B","","D" give level "2".
                    if (!string.IsNullOrEmpty(rowEmpleave["SUPERVISOR_CODE"].ToString().Trim()))
                    {
                        strApprLevel = "1";
                        if (!string.IsNullOrEmpty(rowEmpleave["SUPERVISOR_CODE2"].ToString().Trim()))
                        {
                            strApprLevel = "2";
                            if (!string.IsNullOrEmpty(rowEmpleave["SUPERVISOR_CODE3"].ToString().Trim()))
                            {
                                strApprLevel = "3";
                                if (!string.IsNullOrEmpty(rowEmpleave["SUPERVISOR_CODE4"].ToString().Trim()))
                                {
                                    strApprLevel = "4";
                                    if (!string.IsNullOrEmpty(rowEmpleave["SUPERVISOR_CODE5"].ToString().Trim()))
                                        strApprLevel = "5";
                                }
                            }
                        }
                    }

                    // The column name is spelled APRROVED here and again in the cancel check, so
                    // both reads must match the table. An empty value leaves the status starting
                    // with "-".
                    if (!string.IsNullOrEmpty(rowEmpleave["APRROVED"].ToString().Trim()))
                        strResult = rowEmpleave["APRROVED"].ToString().Trim();
                    // The status is "<approved>-<hr recommend>". For example "Y" and "" give "Y-".
                    strResult += "-";
                    if (!string.IsNullOrEmpty(rowEmpleave["HR_RECOMMEND"].ToString().Trim()))
                        strResult += rowEmpleave["HR_RECOMMEND"].ToString().Trim();

                    //
                    // set log's status = Y-* if apply is canceling.
                    // when itmMisc.Action is 3, there is cancel action.
                    // it means if the the is approved(approved = y and cancel_flag = ''),
                    // log's status is Y-*; else it still Y-Y if hr is yes etc..
                    //

                    if (itmMisc.Action == "3")
                    {
                        // Cancelling a request that is approved and not yet cancelled logs as
                        // "Y-*-", whatever the HR value is.
                        if (!string.IsNullOrEmpty(rowEmpleave["APRROVED"].ToString().Trim())
                            && rowEmpleave["APRROVED"].ToString().Trim() == "Y"
                                && string.IsNullOrEmpty(rowEmpleave["CANCEL_FLAG"].ToString().Trim()))
                        {
                            strResult = "Y-*-";
                        }
                    }

                    // The setting is matched on status, action and approver level together. When
                    // no row matches, nothing is logged and the method returns true.
                    LeaveLogSettingAdapter.Parameter paLogSetting =
                        new LeaveLogSettingAdapter.Parameter();
                    paLogSetting.Field = LeaveLogSettingAdapter.Field.Log;
                    paLogSetting.Query.Status = strResult;
                    paLogSetting.Query.Action = itmMisc.Action;
                    // strApprLevel is "" when the first supervisor code is empty, so such requests
                    // match only settings stored with an empty level.
                    paLogSetting.Query.mApproverLevel = strApprLevel;
                    DataTable tblLogSetting = new DataTable();
                    if (!adpLeaveLogSetting.Open(ref tblLogSetting, paLogSetting))
                    {
                        ErrMsg = adpLeaveLogSetting.ErrMsg + "-11089";
                        return false;
                    }
                    if (tblLogSetting.Rows.Count > 0)
                    {
                        // LOG acts as a signed multiplier on the duration. For example LOG -1 with
                        // DAY 0.5 logs -0.5. A value that is not numeric throws.
                        int iLog = Convert.ToInt32(tblLogSetting.Rows[0]["LOG"].ToString().Trim());
                        // A LOG of 0 turns logging off for this combination, and the transaction
                        // rows are not read.
                        if (iLog != 0)
                        {
                            LeaveTrxAdapter.Parameter paLeaveTrx =
                                new LeaveTrxAdapter.Parameter();
                            paLeaveTrx.Query.Id = itmMisc.ID;
                            paLeaveTrx.OrderBy = LeaveTrxAdapter.OrderBy.Date;
                            DataTable tblLeaveTrx = new DataTable();
                            // Transactions are read in date order, so the log rows are inserted
                            // date by date.
                            if (!adpLeaveTrx.Open(ref tblLeaveTrx, paLeaveTrx))
                            {
                                ErrMsg = adpLeaveTrx.ErrMsg + "-11106";
                                return false;
                            }
                            foreach (DataRow rowLeaveTrx in tblLeaveTrx.Rows)
                            {
                                double iDuration = iLog * (rowLeaveTrx["DAY"].ToString().Trim() == "" ? 0 : Convert.ToDouble(rowLeaveTrx["DAY"].ToString().Trim()));
                                string strLeaveUnit = "D";

                                // The code starts as the transaction's own LEAVE_CODE, and the
                                // mapping below may replace it for this log row only.
                                string strLeaveCode = rowLeaveTrx["LEAVE_CODE"].ToString().Trim();
                                // Any exception during code mapping is swallowed and the unmapped
                                // leave code is kept. A failed Open still returns false from
                                // inside the try.
                                try
                                {
                                    //
                                    // 090707/28.0.1/lmpk nak mapping code
                                    //

                                    MapLeaveCodeAdapter.Parameter paMapping =
                                        new MapLeaveCodeAdapter.Parameter();
                                    paMapping.Query.LeaveCode = strLeaveCode;
                                    DataTable tblMapping = new DataTable();
                                    if (!adpMapLeaveCode.Open(ref tblMapping, paMapping))
                                    {
                                        ErrMsg = adpMapLeaveCode.ErrMsg + "-11124";
                                        return false;
                                    }
                                    if (tblMapping.Rows.Count > 0)
                                    {
                                        // Only the first mapping row is used, and only the local
                                        // strLeaveCode changes.
                                        strLeaveCode = tblMapping.Rows[0]["MAP_CODE"].ToString().Trim();
                                    }
                                    paMapping = null;
                                    tblMapping.Clear();
                                    tblMapping.Dispose();
                                }
                                catch
                                {
                                    // no sweat
                                }

                                //
                                //L oga baru mlm punya hour ( vvip)
                                //
                                if ((string.IsNullOrEmpty(rowLeaveTrx["DAY"].ToString())
                                    || rowLeaveTrx["DAY"].ToString().Trim() == "0")
                                    && (Misc.IsInteger(rowLeaveTrx["HOUR"].ToString().Trim())
                                    && rowLeaveTrx["HOUR"].ToString().Trim() != "0"))
                                {
                                    // Hours replace days only when DAY is empty or exactly "0" and
                                    // HOUR is an integer string other than "0". Example: iLog -1,
                                    // DAY "0" and HOUR "3" log -3 in unit H.
                                    iDuration = iLog * Convert.ToDouble(rowLeaveTrx["HOUR"].ToString().Trim());
                                    strLeaveUnit = "H";
                                }

                                LeaveLogAdapter.Parameter paLeaveLog;
                                paLeaveLog = new LeaveLogAdapter.Parameter();
                                // The employee comes from each transaction row, while LoginId
                                // records the logged-in user from the token.
                                paLeaveLog.Query.EmpNo = rowLeaveTrx["EMPCODE"].ToString().Trim();
                                paLeaveLog.Query.LeaveCode = strLeaveCode;
                                // The DATE text goes through DateUtil.GetAdsDate before being
                                // stored.
                                paLeaveLog.Query.LeaveDate = DateUtil.GetAdsDate(rowLeaveTrx["DATE"].ToString().Trim());
                                paLeaveLog.Query.Duration = iDuration;
                                paLeaveLog.Query.LeaveUnit = strLeaveUnit;
                                paLeaveLog.Query.AmPm = rowLeaveTrx["AM_PM"].ToString().Trim();
                                // CreatedDate uses the server's local clock, formatted as
                                // MM/dd/yyyy HH:mm:ss.
                                paLeaveLog.Query.CreatedDate = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                                paLeaveLog.Query.TransId = itmMisc.ID;
                                paLeaveLog.Query.LoginId = itmToken.EmpNo;
                                paLeaveLog.Query.IpAdd = itmMisc.IpAddress;
                                paLeaveLog.Query.Page = itmMisc.Page;
                                paLeaveLog.Query.ButtonClick = itmMisc.Button;
                                paLeaveLog.Query.Status = strResult;
                                // An insert failure ends the method at once, so later dates of the
                                // request are not logged.
                                if (!adpLeaveLog.Insert(paLeaveLog))
                                {
                                    ErrMsg = adpLeaveLog.ErrMsg + "-11165";
                                    return false;
                                }
                            }
                            paLeaveTrx = null;
                            tblLeaveTrx.Clear();
                            tblLeaveTrx.Dispose();
                        }
                    }
                    paLogSetting = null;
                    tblLogSetting.Clear();
                    tblLogSetting.Dispose();
                }
                paEmpleave = null;
                tblEmpleave.Clear();
                tblEmpleave.Dispose();
                return true;
            }
        }

        #endregion SaveLeaveLog

        #region CheckCDOAvailable

        /// <summary>
        /// Fails when any date of this request clashes with a request the logged-in employee is
        /// already covering (Approved "Covered", supervisor is the current employee).
        /// </summary>
        public bool CheckCDOAvailable(MiscItem itmMisc, TokenItem itmToken)
        {
            // For each date of this request, reads the transaction rows on the same date that join
            // to requests marked Covered with the logged-in employee as supervisor. It fails on
            // the first overlap. A request with no transaction rows passes.
            LeaveTrxAdapter.Parameter paLeaveTrx =
                new LeaveTrxAdapter.Parameter();
            paLeaveTrx.Field = LeaveTrxAdapter.Field.DateDayHourAmpm;
            paLeaveTrx.Query.Id = itmMisc.ID;
            // Date order means the earliest clashing date is the one reported.
            paLeaveTrx.OrderBy = LeaveTrxAdapter.OrderBy.Date;
            DataTable tblLeaveTrx = new DataTable();
            if (!adpLeaveTrx.Open(ref tblLeaveTrx, paLeaveTrx))
            {
                ErrMsg = adpLeaveTrx.ErrMsg + "-11198";
                return false;
            }
            else
            {
                foreach (DataRow rowLeaveTrx in tblLeaveTrx.Rows)
                {
                    double iDay = Convert.ToDouble(rowLeaveTrx["DAY"].ToString().Trim());
                    double iHour = Convert.ToDouble(rowLeaveTrx["HOUR"].ToString().Trim());
                    string strAmPm = rowLeaveTrx["AM_PM"].ToString().Trim();
                    string strDate = rowLeaveTrx["DATE"].ToString().Trim();

                    LeaveTrxAdapter.Parameter paTrx =
                        new LeaveTrxAdapter.Parameter();
                    paTrx.Field = LeaveTrxAdapter.Field.DayHourAmpmLvCode;
                    paTrx.Query.Date = strDate;
                    paTrx.InnerJoin.Empleave.Table = LeaveTrxAdapter.Table.Selected;
                    paTrx.InnerJoin.Empleave.Query.ID = "ID";
                    paTrx.InnerJoin.Empleave.Query.Approved = "Covered";
                    // SupervisorCode takes the token's EmpNo, the logged-in user, not the
                    // request's applicant, so the check is about duties this user already covers.
                    paTrx.InnerJoin.Empleave.Query.SupervisorCode = itmToken.EmpNo;
                    DataTable tblTrx = new DataTable();
                    if (!adpLeaveTrx.Open(ref tblTrx, paTrx))
                    {
                        ErrMsg = adpLeaveTrx.ErrMsg + "-11220";
                        return false;
                    }
                    foreach (DataRow rowTrx in tblTrx.Rows)
                    {
                        // Overlap rule: a full day on either side clashes, and two half days clash
                        // only when their AM_PM values match. Any other mix passes. Example: this
                        // date DAY 0.5 AM against a covered DAY 0.5 PM passes, while 0.5 AM
                        // against 0.5 AM fails.
                        bool bOverlap = false;
                        double iOtherDay = Convert.ToDouble(rowTrx["DAY"].ToString().Trim());
                        double iOtherHour = Convert.ToDouble(rowTrx["HOUR"].ToString().Trim());
                        string strOtherAmPm = rowTrx["AM_PM"].ToString().Trim();
                        // The date is formatted with DateUtil.GetDateStr only for the message
                        // text.
                        string strDateStr = DateUtil.GetDateStr(rowLeaveTrx["DATE"].ToString().Trim());

                        // #1
                        if (iOtherDay == 1 || iDay == 1) bOverlap = true;

                        // #2
                        else if (iDay == .5 && iOtherDay == .5)
                        {
                            if (strAmPm == strOtherAmPm) bOverlap = true;
                        }

                        // message 
                        if (bOverlap)
                        {
                            // The first clash ends the check, and later dates are not examined.
                            ErrMsg = "You already cover the duty of other staff on date " + strDateStr + ".#LeaveHdlr11242";
                            return false;
                        }
                    }
                    paTrx = null;
                    tblTrx.Clear();
                    tblTrx.Dispose();
                }
                paLeaveTrx = null;
                tblLeaveTrx.Clear();
                tblLeaveTrx.Dispose();
                // True means no date of the request overlapped a covered duty of the logged-in
                // employee.
                return true;
            }
        }

        #endregion CheckCDOAvailable
    }
}
