/*
 * Records manual adjustments to crew members' daily calendar rows on a crew adjustment page. Save
 * validates one crew day and writes the adjusted actual status. When a replacement crew member is
 * named, Save also marks that person's own day as an off-board transfer and inserts a reference
 * row for them that carries the main crew's rig, shift and crew group. SaveTransferredInfo clears
 * a crew member's non-original rows for a date and inserts one new row built from the target
 * shift's daily pattern. Both methods share the page's DbConn and run their steps in order, each
 * gated by bRes, and report failures through MsgBox.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Xsl;
using System.Xml.XPath;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Class;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;

using Infragistics.WebUI.UltraWebGrid;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;



namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : BasePage
    {
        #region :. variables .:

        #region :. fixed variables .:

        /// <summary>
        /// Fixed grid column indexes, numbered 0 to 16 in order; moving one column means
        /// renumbering the others so that no two indexes collide.
        /// </summary>
        private int _iChkCol = 0;
        private int _iSaveBtnCol = 1;
        private int _iIndex = 2;
        private int _iEmpNo = 3;
        private int _iEmpName = 4;
        private int _iOcuDesc = 5;
        private int _iDate = 6;
        private int _iPlanStatus = 7;

        private int _iAcutalStatus = 8;
        private int _iDetailStatus = 9;
        private int _iIsOtUt = 10;
        private int _iReplaceEmp = 11;
        private int _iRemark = 12;

        private int _iRig = 13;
        private int _iShift = 14;
        private int _iCrewGroup = 15;

        private int _iApproveStatus = 16;

        #endregion

        /// <summary>
        /// Adapters created once per page instance; every call in this class passes them the same
        /// DbConn, so their reads land in the shared DbConn.dbDataSet tables.
        /// </summary>
        private CrewEmpCalendarAdapter adpCrewEmpCld = new CrewEmpCalendarAdapter();
        private EmpAdapter adpEmp = new EmpAdapter();
        private CodeAdapter adpCode = new CodeAdapter();
        private CrewShiftLinkageAdapter adpCrewShfLinkage = new CrewShiftLinkageAdapter();
        private CrewShiftPatternAdapter adpShiftMaster = new CrewShiftPatternAdapter();
        private CrewShiftPatternDailyAdapter adpCrewShfDaily = new CrewShiftPatternDailyAdapter();

        /// <summary>
        /// Fixed names paired with the list strings below; the lists start empty and are only
        /// declared here.
        /// </summary>
        private string sArrNameForActualStatus = "arrActualStatus";
        private string sArrNameForDetailStatus = "arrDetailStatus";
        private string sArrNameForIsOTUT = "arrIsOTUT";
        private string sArrNameForRig = "arrRig";
        private string sArrNameForShift = "arrShift";
        private string sArrNameForCrewGroup = "arrCrewGroup";

        private string sActualStatusList = "";
        private string sDetailStatusList = "";
        private string sIsOTUTList = "";
        private string sRigList = "";
        private string sShiftList = "";
        private string sCrewGroupList = "";

        /// <summary>
        /// Adjustment-type choices: the value "1" is the internal adjustment and "0" is the
        /// external one.
        /// </summary>
        private ListItem liNormalCrewAdj = new ListItem("Internal Adjustment", "1");
        private ListItem liRigShftCrwGroupAdj = new ListItem("External Adjustment", "0");

        #endregion



        #region :. Methods .:

        #region Save .: Save :.
        /// <summary>
        /// Returns true only when every step succeeds. After the first failed step, the remaining
        /// steps are skipped and the error is shown on the page. The steps run in this order: clear
        /// the old replacement's data, update the main crew's row, mark the replacement's row as
        /// transferred, then insert the replacement's reference row.
        /// </summary>
        private bool Save(
                        string sCrewNo,
                        string sCrewName,
                        string sDate,
                        string sCrewShift,
                        string sCrewRig,
                        string sCrewCrewGroup,
                        string sActualStatusCode,
                        string sDetailStatusCode,
                        string sIsOTUT,
                        string sReplacedCrewNo,
                        string sOriginalReplacedCrewNo,
                        string sRemark,
                        string sPlanStatus,
                        string sAction,
                        string sSup1,
                        string sSup2,
                        string sSup3,
                        int iYear,
                        string sStartDate,
                        string sEndDate,
                        string sRepForCrewNo,
                        bool bTrfExist,
                        string sWeekStartDate,
                        string sWeekEndDate,
                        string sDayOfWeek
                        )
        {
            // bRes gates every later step; bIsApprove becomes true only for the "Submit" action
            // and drives the approval fields below.
            bool bRes = true;
            bool bIsApprove = false;


            // A crew planned off board replaces nobody, so any replacement passed in is dropped
            // before the rest of the logic uses it.
            if (sPlanStatus.Trim().Equals(WorkCode.OffBoard))
            {
                sReplacedCrewNo = "";
            }

            // When the actual status matches the plan, nobody is being covered, so the replacement
            // is dropped. For example, plan "X" and actual "X" clear the replacement even if one
            // was chosen in the grid.
            if (sPlanStatus.Trim().Equals(sActualStatusCode.Trim()))
            {
                sReplacedCrewNo = "";
            }


            /*###################################
             * 
             * Validation
             * 
             * ###################################*/
            #region ::. Validation .::

            #region crew No
            if (bRes)
            {
                // Validation stops at the first failed check, so the user sees one prompt at a
                // time.
                if (string.IsNullOrEmpty(sCrewNo))
                {
                    bRes = false;
                    MsgBox.MsgPrompt(this, "Crew No is missing");
                }
            }
            #endregion

            #region Date
            if (bRes)
            {
                if (string.IsNullOrEmpty(sDate))
                {
                    bRes = false;
                    MsgBox.MsgPrompt(this, "Date to be updated is missing.");
                }
            }
            #endregion

            #region actual status code
            if (bRes)
            {
                if (string.IsNullOrEmpty(sActualStatusCode))
                {
                    bRes = false;
                    MsgBox.MsgPrompt(this, "Actual status is missing.");
                }
            } 
            #endregion
            
            #region detail status
            // Overtime as the detail status overrides the OT/UT value with the detail code itself.
            if (bRes && sDetailStatusCode.Trim().Equals(DetailStatusCode.OverTime))
            {
                sIsOTUT = sDetailStatusCode;
            }
            #endregion

            #region Submit setting
            // The match is on the trimmed text and is case-sensitive, so only the exact string
            // "Submit" turns on approval.
            if (sAction.Trim().Equals("Submit"))
            {
                bIsApprove = true;
            }
            #endregion

            #endregion


            #region :. Delete Crew Calendar Ref Data .:

            if (bRes)
            {
                // This runs when the replacement has changed and an old replacement existed. For
                // example, if "E100" is changed to "E200", the actual status of E100 for that date
                // is rolled back and E100's reference row is deleted before E200 is handled.
                if (!sReplacedCrewNo.Trim().Equals(sOriginalReplacedCrewNo.Trim())
                    && !string.IsNullOrEmpty(sOriginalReplacedCrewNo.Trim()))
                {
                    CrewEmpCalendarItem cldItem = new CrewEmpCalendarItem();

                    cldItem.EmpNo = sOriginalReplacedCrewNo;
                    cldItem.Date = sDate;

                    bRes = adpCrewEmpCld.RollBackActualStatusByEmpNoAndDate(ref DbConn, false, cldItem);

                    if (!bRes)
                    {
                        MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                    }


                    #region :. delete ref replacedforemp crew data .:

                    if (bRes)
                    {
                        // Removes the old replacement's reference row, which the insert at the end
                        // of a previous save created.
                        bRes = adpCrewEmpCld.DeleteIsRefRecord(ref DbConn, false, sOriginalReplacedCrewNo, DateTime.Parse(sDate));

                        if (!bRes)
                        {
                            MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                        }
                    } 
                    #endregion
                }


                if (bRes && !string.IsNullOrEmpty(sReplacedCrewNo.Trim()))
                {
                    // The current replacement's reference row is deleted even if the replacement
                    // is unchanged, so the insert at the end recreates it once instead of adding a
                    // duplicate.
                    bRes = adpCrewEmpCld.DeleteIsRefRecord(ref DbConn, false, sReplacedCrewNo, DateTime.Parse(sDate));

                    if (!bRes)
                    {
                        MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                    }
                }
            } 
            #endregion





            #region :. set Actual Status .:

            if (bRes)
            {
                #region set Actual Status for Main Crew

                CrewEmpCalendarItem cldItem = new CrewEmpCalendarItem();
                cldItem.EmpNo = sCrewNo;
                cldItem.Date = sDate;
                cldItem.ShiftCode = sCrewShift;
                cldItem.RigCode = sCrewRig;
                cldItem.CrewGroup = sCrewCrewGroup;
                cldItem.ActualStatus = sActualStatusCode;
                cldItem.DetailStatus = sDetailStatusCode;
                cldItem.Remark = sRemark;
                cldItem.RefEmpNo = sReplacedCrewNo;
                cldItem.IsOTUT = sIsOTUT;


                // Approval levels are cleared on every save; a submit then re-marks only level 1.
                cldItem.ApproveByLvl1 = "";
                cldItem.ApproveByLvl2 = "";
                cldItem.ApproveByLvl3 = "";

                if (bIsApprove)
                {
                    cldItem.ApproveByLvl1 = "1";
                }



                // IsApproved is 0 only when the row is identical to the plan and nothing extra was
                // recorded: no remark, detail, OT/UT, replacement, submit, replaced-for crew or
                // transfer. For example, adding only a remark to an unchanged day gives 2.
                if (sActualStatusCode.Trim().Equals(sPlanStatus.Trim())
                    && string.IsNullOrEmpty(sRemark.Trim())
                    && string.IsNullOrEmpty(sDetailStatusCode.Trim())
                    && string.IsNullOrEmpty(sIsOTUT.Trim())
                    && string.IsNullOrEmpty(sReplacedCrewNo.Trim())
                    && !bIsApprove
                    && string.IsNullOrEmpty(sRepForCrewNo.Trim())
                    && !bTrfExist
                    )
                {
                    cldItem.IsApproved = 0;
                }
                else
                {
                    cldItem.IsApproved = 2;
                }

                bRes = adpCrewEmpCld.UpdateForCrewAdjustment(ref DbConn, false, cldItem);

                if (!bRes)
                {
                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
                #endregion
            }

            #endregion

            // Holds the "from Rig/Shift/Crew Group" suffix, which is reused both in the transfer
            // remark and in the reference row's remark.
            string sTransferRemark = "";
            if (bRes)
            {
                //To set actual status of the replaced crew
                if (!string.IsNullOrEmpty(sReplacedCrewNo.Trim()))
                {
                    #region Update Transfer Record
                    string sRigInfo = "";
                    string sShiftInfo = "";
                    string sCrewGroupInfo = "";


                    // Reads the main crew's row for the date after the update above, so the rig,
                    // shift and crew group come from the stored row rather than from the
                    // parameters.
                    if (adpCrewEmpCld.OpenEmpCalendarByEmpAndDate(ref DbConn, "dtRefCrewInfo", sCrewNo, sDate))
                    {
                        if (DbConn.dbDataSet.Tables["dtRefCrewInfo"] != null
                            && DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows.Count > 0)
                        {
                            // Each code is shown as its dropdown text when the dropdown contains
                            // that value; otherwise the raw code is used.
                            sRigInfo = ddlAllRigs.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["RIG_CODE"].ToString().Trim())
                                        == null ? DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["RIG_CODE"].ToString().Trim()
                                        : ddlAllRigs.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["RIG_CODE"].ToString().Trim()).Text.Trim();
                            
                            sShiftInfo = ddlAllShift.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["SHIFT_CODE"].ToString().Trim())
                                        == null ? DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["SHIFT_CODE"].ToString().Trim()
                                        : ddlAllShift.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["SHIFT_CODE"].ToString().Trim()).Text.Trim();

                            sCrewGroupInfo = ddlAllCrewGroup.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["CREW_GROUP"].ToString().Trim())
                                        == null ? DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["CREW_GROUP"].ToString().Trim()
                                        : ddlAllCrewGroup.Items.FindByValue(DbConn.dbDataSet.Tables["dtRefCrewInfo"].Rows[0]["CREW_GROUP"].ToString().Trim()).Text.Trim();
                        }
                    }


                    sTransferRemark = "";

                    // The suffix is added only if at least one of the three values is non-empty;
                    // otherwise the remark is just the "Replace for crew" part.
                    if (!string.IsNullOrEmpty(sRigInfo)
                        || !string.IsNullOrEmpty(sShiftInfo)
                        || !string.IsNullOrEmpty(sCrewGroupInfo)
                        )
                    {
                        sTransferRemark = " from Rig : " + sRigInfo
                                            + " ; Shift : " + sShiftInfo
                                            + " ; Crew Group : " + sCrewGroupInfo;
                    }



                    // The replacement's own day is marked off board, with Transfer as the detail
                    // status and the main crew as the person they replace for. It is always saved
                    // as approval state 2.
                    CrewEmpCalendarItem cldItemTransfer = new CrewEmpCalendarItem();
                    cldItemTransfer.EmpNo = sReplacedCrewNo;
                    cldItemTransfer.Date = sDate;
                    cldItemTransfer.PlanStatus = WorkCode.OffBoard;
                    cldItemTransfer.ReplacedForEmpNo = sCrewNo.Trim();

                    cldItemTransfer.ApproveByLvl1 = "";
                    cldItemTransfer.ApproveByLvl2 = "";
                    cldItemTransfer.ApproveByLvl3 = "";

                    cldItemTransfer.IsApproved = 2;

                    cldItemTransfer.DetailStatus = DetailStatusCode.Transfer;
                    // Example result: "Replace for crew : Name [ C01 ] from Rig : R1 ; Shift : S1
                    // ; Crew Group : G1".
                    sTransferRemark = "Replace for crew : " + sCrewName + " [ " + sCrewNo + " ]" + sTransferRemark;
                    cldItemTransfer.Remark = sTransferRemark;

                    bRes = adpCrewEmpCld.UpdateForReplacedCrewAdjustment(ref DbConn, false, cldItemTransfer);

                    if (!bRes)
                    {
                        MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                    }
                    #endregion

                }
            }


            if (bRes)
            {
                if (!string.IsNullOrEmpty(sReplacedCrewNo.Trim()))
                {

                    // Inserts the replacement's reference row at the main crew's position. Both
                    // the plan and actual status are set to the main crew's plan status, and IsRef
                    // is 1 so that the DeleteIsRefRecord calls above can remove it on a later
                    // save.
                    CrewEmpCalendarItem empCld = new CrewEmpCalendarItem();

                    empCld.EmpNo = sReplacedCrewNo.Trim();
                    empCld.RigCode = sCrewRig.Trim();
                    empCld.ShiftCode = sCrewShift.Trim();
                    empCld.CrewGroup = sCrewCrewGroup.Trim();
                    empCld.Date = sDate;
                    empCld.IsOriginalInfo = 1;

                    // This is the same as "sSup1 is non-empty and the action is Submit"; in any
                    // other case ApproveByLvl1 is left untouched on the new item.
                    if (!(string.IsNullOrEmpty(sSup1.Trim())
                        || !bIsApprove))
                    {
                        empCld.ApproveByLvl1 = "1";
                    }

                    empCld.Approver1 = sSup1;
                    empCld.Approver2 = sSup2;
                    empCld.Approver3 = sSup3;
                    empCld.Year = iYear.ToString();
                    empCld.IsRef = 1;
                    empCld.StartDate = sStartDate;
                    empCld.EndDate = sEndDate;
                    empCld.PlanStatus = sPlanStatus;
                    empCld.ActualStatus = sPlanStatus;
                    empCld.IsApproved = 2;
                    empCld.Remark = sTransferRemark;
                    empCld.WeekStartDate = sWeekStartDate;
                    empCld.WeekEndDate = sWeekEndDate;
                    empCld.DayOfWeek = sDayOfWeek;

                    // Unlike the update and delete calls, this insert takes only the connection
                    // and the item.
                    bRes = adpCrewEmpCld.InsertEmpCalendar(ref DbConn, empCld);

                    if (!bRes)
                    {
                        MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                    }

                }
            }

            return bRes;
        }
        #endregion


        #region :. SaveTransferredInfo .:
        /// <summary>
        /// Replaces a crew member's transferred data for one date. It deletes the existing
        /// non-original rows, looks up the target shift's work code, week range and day of week,
        /// then inserts one non-original row. It returns false at the first failure after showing
        /// the error.
        /// </summary>
        private bool SaveTransferredInfo(
            string sCrewNo,
            string sDate,
            string sYear,
            string sTransferRigCode,
            string sTransferShiftCode,
            string sTransferCrewGroupCode,
            string sTrfActualStatus,
            string sTrfDetailStatus,
            string sTrfIsOTUT,
            string sTrfRemark,
            string sSup1Code,
            string sSup2Code,
            string sSup3Code
            )
        {
            bool bRes = true;




            #region :. before we replace others, we remove all of the transferred records first .:

            // The delete runs before any lookup, so if a later step fails the method returns false
            // with the old transferred rows already removed.
            bRes = adpCrewEmpCld.DeleteNotOriginalRecord(ref DbConn, false, sCrewNo, DateTime.Parse(sDate));

            if (!bRes)
            {
                MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                return false;
            }

            #endregion


            // The query filters on the date and the transfer shift, so the row returned describes
            // what that shift works on that day.
            CrewShiftPatternDailyAdapter.Parameter param = new CrewShiftPatternDailyAdapter.Parameter();

            string sTrfWorkCode = WorkCode.OnBoard;
            string sDayOfWeek = "";
            string sWeekStartDate = "";
            string sWeekEndDate = "";


            #region :. get plan status and week day .:

            // The date is parsed and rewritten as yyyy-MM-dd for the query; an unparsable sDate
            // throws here rather than returning false.
            param.Query.Date = DateTime.Parse(sDate).ToString("yyyy-MM-dd");
            param.Query.ShiftCode = sTransferShiftCode;

            bRes = adpCrewShfDaily.Open(ref DbConn, "dtCrewShfDaily", param);

            if (!bRes)
            {
                MsgBox.ErrPrompt(this, adpCrewShfDaily.ErrMsg);
                return false;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtCrewShfDaily"] != null
                    && DbConn.dbDataSet.Tables["dtCrewShfDaily"].Rows.Count > 0)
                {
                    // Only the first matching row is used; its work code becomes the plan status
                    // of the transferred row.
                    sTrfWorkCode = DbConn.dbDataSet.Tables["dtCrewShfDaily"].Rows[0]["WORK_CODE"].ToString().Trim();
                    sWeekStartDate = DbConn.dbDataSet.Tables["dtCrewShfDaily"].Rows[0]["WEEK_START_DATE"].ToString().Trim();
                    sWeekEndDate = DbConn.dbDataSet.Tables["dtCrewShfDaily"].Rows[0]["WEEK_END_DATE"].ToString().Trim();
                }
                else
                {
                    // When the shift has no pattern row for the date, nothing is inserted and the
                    // user is told which shift code failed.
                    MsgBox.MsgPrompt(this, "Could not find the plan status for '" + sTransferShiftCode + "'");
                    return false;
                }
            }

            // sDayOfWeek is filled by reference from the shift master for the given year and
            // transfer shift.
            bRes = adpShiftMaster.GetDayOfWeekByYearAndShift(ref DbConn, ref sDayOfWeek, sYear, sTransferShiftCode);

            if (!bRes)
            {
                MsgBox.ErrPrompt(this, adpShiftMaster.ErrMsg);
                return false;
            }

            #endregion


            #region :. insert new crew info .:

            CrewEmpCalendarItem empCalendar = new CrewEmpCalendarItem();

            empCalendar.EmpNo = sCrewNo;
            empCalendar.RigCode = sTransferRigCode;
            empCalendar.ShiftCode = sTransferShiftCode;
            empCalendar.CrewGroup = sTransferCrewGroupCode;
            empCalendar.Date = sDate;
            empCalendar.PlanStatus = sTrfWorkCode;
            // An empty actual status falls back to the shift's plan work code. For example, ""
            // with work code "ON" stores "ON" as both plan and actual status.
            empCalendar.ActualStatus = string.IsNullOrEmpty(sTrfActualStatus.Trim()) ? sTrfWorkCode : sTrfActualStatus;
            empCalendar.DetailStatus = sTrfDetailStatus;
            empCalendar.IsOTUT = sTrfIsOTUT;
            empCalendar.Remark = sTrfRemark;
            empCalendar.Approver1 = sSup1Code;
            empCalendar.Approver2 = sSup2Code;
            empCalendar.Approver3 = sSup3Code;
            // IsOriginalInfo 0 marks this as a non-original row, which is exactly what
            // DeleteNotOriginalRecord removes on the next call for the same crew and date.
            empCalendar.IsOriginalInfo = 0;
            // The period bounds come from the page's hidden fields rather than from parameters, so
            // the page must have set them before this runs.
            empCalendar.StartDate = hidOriStartDate.Value;
            empCalendar.EndDate = hidOriEndDate.Value;
            empCalendar.Year = sYear;
            // Transferred rows are always saved with approval state 2, matching the replacement
            // rows written by Save.
            empCalendar.IsApproved = 2;
            empCalendar.WeekStartDate = sWeekStartDate;
            empCalendar.WeekEndDate = sWeekEndDate;
            empCalendar.DayOfWeek = sDayOfWeek;


            bRes = adpCrewEmpCld.InsertEmpCalendar(ref DbConn, empCalendar);

            if (!bRes)
            {
                MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                return false;
            }

            #endregion


            return bRes;
        }
        #endregion

        #endregion



    }
}
