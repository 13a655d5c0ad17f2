/*
 * Copies the eLeave settings kept as rows of E_SETUP0 into the string properties of an
 * ELeaveToken. InitializeELeaveToken runs one query through the caller's DbConnect and walks the
 * reader row by row. It routes each row by its trimmed PARAM through a single if/else chain that
 * copies VALUE, MEMO, DESCR or SUB_CATEGORY into one or more properties, and rows whose PARAM
 * matches no branch are skipped. Two keys are built from the employee number passed in, so the
 * result depends on that argument as well as on the table. ELeaveSession hands out these same
 * strings, such as ChkMaxDay and DecYtd, from the token it finds in session.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.eLeave
{
    public partial class ELeaveToken
    {
        public void InitializeELeaveToken(ref Lorrerex.DbUtil.DbConnect dbConn, string sEmpNo)
        {
            // The column order here fixes every GetValue index below: 0 PARAM, 1 VALUE, 2 MEMO, 3
            // DESCR, 4 SUB_CATEGORY. Adding or reordering columns shifts all of them. There is no
            // ORDER BY, so the order in which rows arrive is left to the database.
            string xSQLUtil = "select PARAM,VALUE,MEMO,DESCR,SUB_CATEGORY from E_SETUP0 where CATEGORY = ";
            // The category is a fixed literal, so no caller input reaches this SQL text.
            xSQLUtil = xSQLUtil + "'eLeave'";
            // Starts as null and is handed to FillReader by ref so that FillReader can supply the
            // open reader. Everything after the failure check relies on FillReader having set it
            // whenever it returns true. Read, every GetValue and the final Close are all called on
            // this variable.
            IDataReader iDataReader = null;
            // When FillReader reports failure, the method returns without touching any property.
            // The object keeps whatever values it held before the call.
            bool iReturn = dbConn.FillReader(xSQLUtil, false, ref iDataReader);
            // Success is decided by the returned flag alone, and the reader's state is not looked
            // at. If the query succeeds but returns no rows, the loop below never runs. The reader
            // is then closed and every property keeps the value it held before the call.
            if (!iReturn)
            {
                // The connection is closed only on this failure path. On success it stays open for
                // the caller.
                dbConn.CloseConnection();
                // Leaving here skips both the loop and the Close at the end, so nothing at all is
                // done with iDataReader on this path. The token is not reset. A token used for an
                // earlier load keeps that load's values, and a fresh one keeps whatever its
                // properties held before the call.
                return;
            }
            // Each row is matched by its trimmed PARAM, case-sensitively, through one if/else
            // chain. Only the first matching branch runs for a row. If the same key appears in
            // several rows, the row read last wins.
            while (iDataReader.Read())
            {
                // ToString on a database NULL gives an empty string, so a NULL VALUE or MEMO
                // becomes "" rather than null.
                if (iDataReader.GetValue(0).ToString().Trim() == "hr_email")
                    this.HREmail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_alink")
                {
                    // For this key the link text comes from VALUE and the link target from MEMO.
                    this.MailALinkText = iDataReader.GetValue(1).ToString().Trim();
                    // Text and target are both written on every mail_alink row. A later duplicate
                    // row with an empty MEMO therefore blanks a target that an earlier row had
                    // set. The two halves are never checked against each other, so a row with text
                    // but no target leaves MailALinkText set and MailALink empty.
                    this.MailALink = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_alink2")
                {
                    // Same layout as mail_alink: text from VALUE, target from MEMO.
                    this.MailALinkText2 = iDataReader.GetValue(1).ToString().Trim();
                    // This pair is filled separately from mail_alink. A table with only
                    // mail_alink2 leaves MailALinkText and MailALink untouched, and the reverse
                    // holds too. Example: VALUE 'Text B' with a NULL MEMO sets MailALinkText2 to
                    // 'Text B' and MailALink2 to '', because a NULL and a blank MEMO both come out
                    // as an empty string.
                    this.MailALink2 = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "link_pgrp_sft")
                    this.LinkPGrpSft = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_21_days")
                    this.Chk21Days = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "append_cannu")
                    this.AppendCAnnu = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_float")
                    this.ChkFloat = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_m_pate")
                    this.ChkMPate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_f_emate")
                    this.ChkFEMate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_m_child")
                    this.ChkMChild = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_marriage")
                    this.ChkMarriage = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_marriage2")
                    this.ChkMarriage2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_sick")
                    this.ChkSick = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "dec_ytd")
                    this.DecYtd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hosp_sick")
                    this.HospSick = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_hour")
                    this.HidHour = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_subgrid")
                    this.HidSubGrid = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_comp")
                    this.ChkComp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_max_day")
                    this.ChkMaxDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_ytd_bal")
                    this.ChkYtdBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "isdmy")
                    this.IsDMY = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ampm")
                    this.HidAmPm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ecal_show_all")
                    this.ECalShowAll = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_qlink")
                    this.MailQLink = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_qlink2")
                    this.MailQLink2 = iDataReader.GetValue(1).ToString().Trim();
                    else if (iDataReader.GetValue(0).ToString().Trim() == "mail_blink")
                    this.MailBLink = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_editmain")
                    this.HidEditMain = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_editdtl")
                    this.HidEditDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_editmainsup")
                    this.HidEditMainSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_editdtlsup")
                    this.HidEditDtlSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_min_mth")
                {
                    // Both the minimum-month and within-month properties take this row's VALUE.
                    // emate_wthin_mth writes the same pair, so whichever of the two rows is read
                    // later sets both.
                    this.EMateMinMth = iDataReader.GetValue(1).ToString().Trim();
                    // This line copies VALUE, not MEMO, so the two properties hold equal strings
                    // after any emate_min_mth or emate_wthin_mth row. Example: emate_min_mth with
                    // VALUE '3' read first and emate_wthin_mth with VALUE '6' read second leave
                    // both EMateMinMth and EMateWthinMth at '6'. In the opposite order both end at
                    // '3'.
                    this.EMateWthinMth = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate2_min_mth")
                {
                    // Same pairing as above for the second set. emate2_min_mth and
                    // emate2_wthin_mth each write both properties from VALUE.
                    this.EMate2MinMth = iDataReader.GetValue(1).ToString().Trim();
                    // The second set is kept apart from the first. emate2 rows never touch
                    // EMateMinMth or EMateWthinMth, and emate rows never touch the EMate2 pair. As
                    // with the first set, one emate2_min_mth row is enough to fill both EMate2
                    // properties, so a table without emate2_wthin_mth still ends with
                    // EMate2WthinMth set.
                    this.EMate2WthinMth = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_wthin_mth")
                {
                    // This branch overwrites the pair also set by emate_min_mth. With no row
                    // ordering, the final value depends on which row the database returns last.
                    this.EMateMinMth = iDataReader.GetValue(1).ToString().Trim();
                    // A lone emate_wthin_mth row, with no emate_min_mth row in the table, still
                    // fills EMateMinMth as well. Example: VALUE ' 12 ' trims to '12', and after
                    // the loop both EMateMinMth and EMateWthinMth read '12'.
                    this.EMateWthinMth = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate2_wthin_mth")
                {
                    // This branch overwrites the pair also set by emate2_min_mth. The same
                    // ordering dependence applies.
                    this.EMate2MinMth = iDataReader.GetValue(1).ToString().Trim();
                    // Example for the second set: emate2_wthin_mth with VALUE '4', arriving after
                    // emate2_min_mth with VALUE '2', leaves EMate2MinMth and EMate2WthinMth both
                    // at '4'. Neither branch has priority in the chain. Only the order in which
                    // the reader delivers the two rows decides the outcome.
                    this.EMate2WthinMth = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "self_def_sup")
                {
                    // The flag comes from VALUE and the by-code setting from MEMO.
                    this.SelfDefSup = iDataReader.GetValue(1).ToString().Trim();
                    // Both properties are written on every self_def_sup row, including one with an
                    // empty MEMO, so SelfDefSupByCode can end up '' while SelfDefSup is set.
                    // DefSupStr is filled by the separate def_sup_str row, and neither branch
                    // touches the other's property.
                    this.SelfDefSupByCode = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "def_sup_str")
                    this.DefSupStr = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl1stsup_text")
                    this.LBL1stSupText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl2ndsup_text")
                    this.LBL2ndSupText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl3rdsup_text")
                    this.LBL3rdSupText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl4thsup_text")
                    this.LBL4thSupText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl5thsup_text")
                    this.LBL5thSupText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "all_is_entry")
                    this.AllIsEntry = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_dtl_grid")
                    this.HidDtlGrid = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "one_lvl_cal")
                    this.OneLvlCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_auth")
                    this.SMTPAuth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_auth_id")
                    this.SMTPAuthID = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_auth_name")
                    this.SMTPAuthName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_auth_pwd")
                    this.SMTPAuthPwd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_app_behalf")
                    this.SupAppBehalf = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_emp_cc")
                    this.HidEmpCc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_indirect")
                    this.CalIndirect = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "send_sms")
                    this.SendSMS = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sms_method")
                    this.SMSMethod = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "gsm_dev_name")
                    this.GSMDevName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "gsm_dev_speed")
                    this.GSMDevSpeed = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_report")
                    this.HidReport = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_standin_sup")
                    this.HidStandInSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "disable_email")
                    this.DisableEmail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_reset_pwd")
                    this.HidResetPwd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_main")
                    this.EditMain = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_main_sup")
                    this.EditMainSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_dtl")
                    this.EditDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_dtl_sup")
                    this.EditDtlSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_dtl")
                    this.ViewDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_dtl_tip")
                    this.ViewDtlTip = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "dtl_cancel")
                    this.DtlCancel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mate_max_no")
                    this.MateMaxNo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "one_lvl_status")
                    this.OneLvlStatus = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "am_ph_eve")
                    this.AmPHEve = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "am_ph_eve_lv")
                    this.AmPHEveLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_ent_info")
                    this.LblEntInfo = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "policy_cgi_sav")
                    this.PolicyCGISav = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_max_no")
                    this.ChildMaxNo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_max_no_p")
                    this.ChildMaxNoP = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_dob_mth")
                    this.EMateDOBMth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate2_dob_mth")
                    this.EMate2DOBMth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hosp_limit")
                    this.HospLimit = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "replace_url1")
                    this.ReplaceURL1 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "replace_url2")
                    this.ReplaceURL2 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_attachment")
                    this.MailAttachment = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hr_day_conflict")
                    this.HrDayConflict = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adm_app_behalf")
                    this.AdmAppBehalf = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "select_shift")
                    this.SelectShift = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_key_field")
                    this.ChildKeyField = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_year")
                    this.ChildYear = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_age_meth")
                    this.ChildAgeMeth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cbochild")
                    this.HidCboChild = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "zero_day_in_dtl")
                    this.ZeroDayInDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "alert_pend_day")
                    this.AlertPendDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cd_officer")
                    this.CDOfficer = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cd_officer_text")
                    this.CDOfficerText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_maxday_lv")
                    this.ChildMaxDayLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "all_is_cdo")
                    this.AllIsCDO = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "npl_prompt")
                    this.NPLPrompt = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_lv_msg")
                    this.ApplyLvMsg = iDataReader.GetValue(2).ToString().Trim().Replace("''", "'");
                else if (iDataReader.GetValue(0).ToString().Trim() == "def_chk_ccemp")
                    this.DefChkCcEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_empno_ccemp")
                    this.HidEmpNoCCEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_col_ccemp")
                    this.HidColCCEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_resign_ccemp")
                    this.HidResignCCEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ccemp_def_val")
                    this.CCEmpDefVal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_year2")
                    this.ChildYear2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_emp_no")
                    this.HidEmpNo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "crystal_rpt")
                    this.CrystalRpt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ro_lv_code")
                    this.ROLvCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ro_day_expire")
                    this.RODayExpire = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_lv_code")
                    this.OILLvCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_off")
                    this.CalShowOff = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "easy_appr_setup")
                    this.EasyApprSetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "last_appr_field")
                    this.LastApprField = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "last_appr_value")
                    this.LastApprValue = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "off_day_str")
                    this.OffDayStr = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ph_work_day_str")
                    this.PHWorkDayStr = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_emp_cal")
                    this.HidEmpCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "exclude_email")
                    this.ExcludeEmail = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "non_standin")
                    this.NonStandIn = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cross_com")
                    this.HidCrossCom = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_lv_mail_ent")
                    this.HidLvMailEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_lv_mail_bal")
                    this.HidLvMailBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_approver")
                    this.HidApprover = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_stin_msg")
                    this.HidStinMsg = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "term_block")
                    this.TermBlock = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_apy_email")
                    this.CcApyEmail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cal_count")
                    this.HidCalCount = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "attach_mand")
                    this.AttachMand = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddl_hr_min")
                    this.DDLHrMin = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddl_hr_max")
                    this.DDLHrMax = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddl_hr_inc")
                    this.DDLHrInc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "alias_surname")
                    this.AliasSurname = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_pre_appr")
                    this.CancelPreAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_refno_text")
                    this.LBLRefNoText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_reason_text")
                    this.LblReasonText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cancel")
                    this.HidCancel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sent_by_entry")
                    this.SentByEntry = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "self_entry")
                    this.SelfEntry = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_1st_lvl")
                    this.Cancel1stLvl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_view")
                    this.RptView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_entry_view")
                    this.RptEntryView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_sa_view")
                    this.RptSaView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_emp_view")
                    this.RptEmpView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_hr_view")
                    this.RptHrView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cross_com_cdo")
                    this.CrossComCDO = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_prompt")
                    this.OILPrompt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_sender")
                    this.ApplySender = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "approve_sender")
                    this.ApproveSender = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_rmd")
                    this.LvRmd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_rmd_msg")
                    this.LvRmdMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "link_eroster")
                    this.LinkERoster = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "clear_lv_meth")
                    this.ClearLvMeth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "comp_category")
                    this.CompCategory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_log_mth")
                    this.ApplyLogMth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "none_sender")
                    this.NoneSender = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_reason")
                    this.CalShowReason = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_ref")
                    this.CalShowRef = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "attach_pos")
                    this.AttachPos = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "travel_pos")
                    this.TravelPos = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "access_view")
                    this.AccessView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_subj")
                    this.ApplySubj = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "appr_subj")
                    this.ApprSubj = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_appr_sub")
                    this.CancelApprSubj = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_subj")
                    this.CancelSubj = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "withdraw_subj")
                    this.WithdrawSubj = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "process_by_text")
                    this.ProcessByText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_sup_on_appr")
                    this.CcSupOnAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_cc_prompt")
                {
                    // The prompt flag is in VALUE. MEMO holds SQL text, stored as read after
                    // trimming.
                    this.NoCcPrompt = iDataReader.GetValue(1).ToString().Trim();
                    // MEMO is only trimmed here. Doubled single quotes are left as stored, whereas
                    // apply_lv_msg turns each pair of single quotes into one. A NULL MEMO gives ''
                    // rather than null, so code using NoCcPromptSQL has to check for empty text
                    // before it uses it. A blank MEMO also clears SQL text left on a reused token.
                    this.NoCcPromptSQL = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "annu_prior_npl")
                    this.ANNUPriorNPL = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "annu_prior_bal")
                    this.ANNUPriorBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_lv_by_sup")
                    this.ChkLvBySup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cat_map_field")
                {
                    // The field name comes from VALUE and its description from MEMO.
                    this.CatMapField = iDataReader.GetValue(1).ToString().Trim();
                    // Both halves come from the same row and are written together, so CatMapField
                    // and CatMapDesc always describe one pairing. Example: VALUE 'F1' with a NULL
                    // MEMO gives CatMapField 'F1' and CatMapDesc ''. With duplicate cat_map_field
                    // rows, the last row read replaces both halves at once.
                    this.CatMapDesc = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "exc_day_bal_msg")
                    this.ExcDayBalMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "exc_hr_bal_msg")
                    this.ExcHrBalMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ecal_dept_field")
                    this.ECalDeptField = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ecal_lv")
                    this.HidECalLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "undel_auto_lv")
                    this.UndelAutoLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ddlsup2")
                    this.HidDDLSup2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ddlsup3")
                    this.HidDDLSup3 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_self_stin")
                    this.NoSelfStin = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "get_checked_sup")
                    this.GetCheckedSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsup1")
                    this.HidColSup1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsup2")
                    this.HidColSup2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsup3")
                    this.HidColSup3 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsup4")
                    this.HidColSup4 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsup5")
                    this.HidColSup5 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colremark")
                    this.HidColRemark = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colremark2")
                    this.HidColRemark2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colday")
                    this.HidColDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colampm")
                    this.HidColAmPm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colattch")
                    this.HidColAttch = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colstrdate")
                    this.HidColStrDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colenddate")
                    this.HidColEndDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colappdate")
                    this.HidColAppDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colapprdate")
                    this.HidColApprDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colref")
                    this.HidColRef = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_colsel")
                    this.HidColSel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colremarks_text")
                    this.ColRemarksText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colsup1_text")
                    this.ColSup1Text = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colsup2_text")
                    this.ColSup2Text = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colsup3_text")
                    this.ColSup3Text = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colsup4_text")
                    this.ColSup4Text = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colsup5_text")
                    this.ColSup5Text = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "colauth_text")
                    this.ColAuthText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddlcdo_by_name")
                    this.DDLCDOByName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddlsup_by_name")
                    this.DDLSupByName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_pend_color")
                    this.CalPendColor = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "travel_count")
                    this.TravelCount = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "travel_subsql")
                    this.TravelSubSql = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "travel_form")
                    this.TravelForm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "travel_lv_code")
                    this.TravelLvCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_standin")
                    this.CalStandIn = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "max_hr_per_day")
                    this.MaxHrPerDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_empty_ent")
                    this.ChkEmptyEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_reason")
                    this.CancelReason = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_upd_sup")
                    this.CancelUpdSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_standin_sup")
                    this.NoStandinSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_name")
                    this.CalShowName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddlhr_list")
                    this.DDLHrList = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_sup_cc")
                    this.ShowSupCc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_change_pwd")
                    this.HidChangePwd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "code_col_hide")
                    this.CodeColHide = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate2_dob_chk")
                    this.EMate2DOBChk = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "nsat_is_full")
                    this.NSatIsFull = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "clear_npl_ent")
                    this.ClearNPLEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "user_adm_right")
                    this.UserAdmRight = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_legend")
                    this.CalShowLegend = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "batch_alert")
                    this.BatchAlert = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_cdo_avail")
                    this.ChkCDOAvail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "appr_lieu_prior")
                    this.ApprLieuPrior = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "withdraw_reason")
                    this.WithdrawReason = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_bal_text1")
                    this.MailBalText1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_bal_text2")
                    this.MailBalText2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_ybal_text1")
                    this.MailYBalText1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_ybal_text2")
                    this.MailYBalText2 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cross_com_cc")
                    this.CrossComCc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "advance_edit")
                    this.AdvanceEdit = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_chk_comp_rel")
                    this.NoChkCompRel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "reply_to_entry")
                    this.ReplyToEntry = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "pending_text")
                    this.PendingText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "recommend_text")
                    this.RecommendText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "verify_text")
                    this.VerifyText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "accept_text")
                    this.AcceptText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_by_name")
                    this.ViewLvByName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_by_name")
                    this.MailByName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hr_emp_no")
                    this.HREmpNo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hr_emp_no_stin")
                    this.HREmpNoStin = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_lv_mail_com")
                    this.HidLvMailCom = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "period_in_text")
                    this.PeriodInText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_font_size")
                    this.MailFontSize = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_message")
                    this.MailMessage = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_tbl_size")
                    this.MailTblSize = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "co_grouping")
                    this.COGrouping = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_port")
                    this.SMTPPort = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_ssl")
                    this.SMTPSSL = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "smtp_type")
                    this.SMTPType = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_app_from")
                    this.CcAppFrom = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_app_to")
                    this.CcAppTo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_unsend_msg")
                    this.HidUnsendMsg = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_date_ent")
                    this.ApplyDateEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_year_lv")
                    this.CalYearLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_reference")
                    this.HidReference = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adm_appr_email")
                    this.AdmApprEMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adm_email")
                    this.AdmEMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "stin_by")
                    this.StinBy = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adv_map_field")
                {
                    // The field comes from VALUE and the matching value from MEMO.
                    this.AdvMapField = iDataReader.GetValue(1).ToString().Trim();
                    // Field and value are taken from one row and written together. If there are
                    // duplicate adv_map_field rows, the last one read replaces both halves at
                    // once, so AdvMapField is never paired with an AdvMapValue from a different
                    // row. Example: VALUE 'F' with an empty MEMO gives AdvMapField 'F' and
                    // AdvMapValue ''.
                    this.AdvMapValue = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "ph_inc_blank")
                    this.PHIncBlank = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "store_email")
                    this.StoreEmail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_entry_rpt")
                    this.HidEntryRpt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "co_cal_dept")
                    this.COCalDept = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cdo_wrt_sup1")
                    this.CDOWrtSup1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_sup_view_lv")
                    this.HidSupViewLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_sup_cal")
                    this.HidSupCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_sup_report")
                    this.HidSupReport = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "not_select_self")
                    this.NotSelectSelf = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "withdraw_level")
                    this.WithdrawLevel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_cdo_onlv")
                {
                    // The flag comes from VALUE and the exception list from MEMO.
                    this.ChkCDOOnLv = iDataReader.GetValue(1).ToString().Trim();
                    // ChkCDOOnLvExc is overwritten even when MEMO is blank. AttachURLDesc and two
                    // of the c_l_type_lv_cd values work the other way and keep their old values on
                    // blank input. Reloading a reused token after MEMO has been emptied therefore
                    // clears this exception list.
                    this.ChkCDOOnLvExc = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_stin_am_pm")
                    this.NoStinAmPm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_show_empno")
                {
                    // Show flag from VALUE, sort column from MEMO.
                    this.LvShowEmpNo = iDataReader.GetValue(1).ToString().Trim();
                    // The fallback check runs after Trim, so a MEMO of spaces also becomes
                    // 'EMP_NAME'. Example: VALUE '1' with MEMO '  ' gives LvShowEmpNo '1' and
                    // LvSortEmpNo 'EMP_NAME', while MEMO 'COL_X' is kept as it is. The fallback
                    // happens only inside this branch, not when the row is absent.
                    this.LvSortEmpNo = iDataReader.GetValue(2).ToString().Trim();
                    // An empty MEMO falls back to sorting by EMP_NAME. Without this row at all,
                    // LvSortEmpNo keeps its prior value.
                    if (this.LvSortEmpNo == "") this.LvSortEmpNo = "EMP_NAME";
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup2_prompt")
                    this.Sup2Prompt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "reference_msg")
                    this.ReferenceMsg = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "comp_lv")
                    this.CompLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "user_adm_view")
                    this.UserAdmView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cross_com_sup")
                    this.CrossComSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_start_year")
                    this.OILStartYear = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == sEmpNo + "@dm")
                {
                    // This branch and c_l_type_lv_cd are the only ones that read DESCR, column 3.
                    // It matches only the row keyed to the current employee with the suffix @dm.
                    this.UserACQuery = iDataReader.GetValue(3).ToString().Trim();
                    // UserACQuery and DefineQuery are always overwritten from this row, even with
                    // blank text, and only AccessCompany is guarded. Example, with sEmpNo 'E1':
                    // PARAM 'E1@dm', VALUE '', MEMO 'Q', DESCR '' gives DefineQuery 'Q' and
                    // UserACQuery '', and leaves AccessCompany as it was. The match is exact and
                    // case-sensitive, so 'e1@dm' would not match.
                    this.DefineQuery = iDataReader.GetValue(2).ToString().Trim();
                    // An empty VALUE leaves AccessCompany at its previous value instead of
                    // clearing it.
                    if (!String.IsNullOrEmpty(iDataReader.GetValue(1).ToString().Trim()))
                        this.AccessCompany = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "supp_doc")
                    this.SuppDoc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_filter")
                    this.ViewLvFilter = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ecal_def_filter")
                    this.EcalDefFilter = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ecal_filter")
                    this.EcalFilter = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "entry_text")
                    this.EntryText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_entry_app")
                    this.HidEntryApp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_frz_col")
                    this.ViewLvFrzCol = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_carry_fw")
                    this.LvCarryFw = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_lv_info")
                    this.sShowLvInfo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "user_adm_setup")
                    this.UserAdmSetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "authorise_lv")
                    this.AuthoriseLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lblauth_text")
                    this.LBLAuthText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_next_ent")
                    this.ChkNextEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_pre_ent")
                    this.ChkPreEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sft_worker_cal")
                {
                    // The flag comes from VALUE and the shift-worker code from MEMO.
                    this.SftWorkerCal = iDataReader.GetValue(1).ToString().Trim();
                    // Both values are written on every sft_worker_cal row. A blank MEMO therefore
                    // clears any shift-worker code loaded earlier into the same token, while
                    // SftWorkerCal takes the row's VALUE. The property name begins with a
                    // lower-case s, like sShowLvInfo, and code reading it must use that exact
                    // spelling.
                    this.sSftWorkerCode = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "prob_sick_hosp")
                    this.ProbSickHosp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_last_appr")
                    this.CcLastAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_note")
                    this.CcNote = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "my_cal")
                    this.MyCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "authr_ejob")
                    this.AuthrEJob = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cross_yy_alert")
                {
                    // The flag comes from VALUE and the leave list from MEMO.
                    this.CrossYYAlert = iDataReader.GetValue(1).ToString().Trim();
                    // The alert flag and its leave list are both set only in this branch. A table
                    // without a cross_yy_alert row leaves both at whatever the token held before.
                    // Through ELeaveSession the two read as '' only when no token is in session,
                    // not when this row is missing.
                    this.CrossYYAlertLv = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "user_adm_query")
                    this.UserAdmQuery = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_ddlemp")
                    this.CalShowDDLEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_ddldep")
                    this.CalShowDDLDep = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "def_lv_code")
                    this.DefLvCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_chk_past_yy")
                    this.NoChkPastYY = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_by_dept")
                    this.ViewLvByDept = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_cc_code")
                    this.RptCcCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_jury_duty")
                    this.RptJuryDuty = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_lady_code")
                    this.RptLadyCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_relation")
                    this.ShowRelation = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_rpt_hr")
                    this.ShowRptHr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "min_sick_supdoc")
                    this.MinSickSupDoc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "entry_div_ddl")
                    this.EntryDivDdl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ent_info_annu")
                    this.EntInfoAnnu = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_rpt_emp")
                    this.StdRptEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_rpt_sa")
                    this.StdRptSa = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_rpt_sup")
                    this.StdRptSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_rpt_entry")
                    this.StdRptEntry = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_rpt_hr")
                    this.StdRptHr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_bal_annu")
                    this.ShowBalAnnu = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "real_back_day")
                    this.RealBackDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hr_ccl_bckend_lv")
                    this.HrCclBckendLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_apprs_appr")
                    this.CCApprsAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ejob_sync")
                    this.EJobSync = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "neg_entt")
                    this.NegEntt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_by_adm")
                    this.MailByAdm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_by_adm")
                    this.EditByAdm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "blank_lv_code")
                    this.BlankLvCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "clear_oil_ent")
                    this.ClearOILEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_child_msg")
                    this.NoChildMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "direct_appr")
                    this.DirectAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_expire_msg")
                    this.OILExpireMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "popup_appr")
                    this.PopupAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "popup_btn_text")
                {
                    // The button text comes from VALUE and the header from MEMO.
                    this.PopupBtnText = iDataReader.GetValue(1).ToString().Trim();
                    // Both texts are written on every popup_btn_text row, and the header has no
                    // key of its own. A table that needs only a header still needs this row, with
                    // VALUE left blank, which leaves PopupBtnText as ''.
                    this.PopupHeader = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "reason_pos")
                    this.ReasonPos = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_col_chk_lv")
                    this.HidColChkLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_effective")
                    this.OILEffective = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "export_cc_setup")
                    this.ExportCcSetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "feedback_form")
                    this.FeedbackForm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "stin_lvl_cal")
                    this.StinLvlCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_non_ph")
                    this.BlockLvNonPH = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddl_emp_info")
                    this.DDLEmpInfo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chck_decl_lvadd")
                    this.ChckDeclLvAdd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_lvview_head")
                    this.LblLvViewHead = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adv_check_appr")
                    this.AdvCheckAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "algn_colday")
                    this.AlgnColDay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "algn_colampm")
                    this.AlgnColAmpm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "algn_colappdate")
                    this.AlgnColAppDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "algn_colapprdate")
                    this.AlgnColApprDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_switch_on")
                    this.SupSwitchOn = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "aplymail_format")
                    this.AplyMailFormat = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_lvtakerpt")
                    this.LblLvTakeRpt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adv_lvcd_setup")
                    this.AdvLvCdSetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "pay_grp_app_lv")
                    this.PayGrpAppLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edt_det_less_1")
                    this.EdtDetLess1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_viewlv_acc")
                    this.SupViewLvAcc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ap_bhlf_cc_sup1")
                    this.ApBhlfCcSup1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_dept_text")
                    this.LblDeptText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sect_app_lv_fld")
                {
                    // The field is taken from MEMO and the category from VALUE, the reverse of
                    // most paired rows.
                    this.SectAppLvFld = iDataReader.GetValue(2).ToString().Trim();
                    // When editing this branch, keep the column indexes as they are. Swapping them
                    // would put the category into the field property. Example: VALUE 'C1' with
                    // MEMO 'F1' gives SectAppLvFld 'F1' and SectAppLvCat 'C1'.
                    this.SectAppLvCat = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "chck_lvcd_appc")
                    this.ChckLvCdAppc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "advchecksupcncl")
                    this.AdvCheckSupCncl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_on_lv_cncl")
                    this.MailOnLvCncl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lbl_lv_policy")
                    this.LblLvPolicy = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chck_cancel_lv")
                    this.ChckCancelLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "union_emp_cal")
                    this.UnionEmpCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "union_sup_cal")
                    this.UnionSupCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "use_eff_annu")
                    this.UseEffAnnu = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_cat_attdrpt")
                    this.EmpCatAttdRpt = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cut_off_cncl_lv")
                    this.CutOffCnclLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_end_date")
                    this.HidEndDate = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "tp8_setup")
                    this.Tp8Setup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_format")
                    this.RptFormat = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_form")
                    this.ViewForm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_form_pos")
                    this.ViewFormPos = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "action_mail_emp")
                    this.ActionMailEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ent_rpt_date_rg")
                    this.EntRptDateRg = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_code_cc")
                    this.LvCodeCc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_attn2_txt")
                    this.RptAttn2Txt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sft_map_day")
                {
                    // The method comes from SUB_CATEGORY, column 4.
                    this.SftMapField = iDataReader.GetValue(1).ToString().Trim();
                    // MEMO supplies the day setting and VALUE the field. All three sft_map_day
                    // values are written on each matching row, blanks included, so a duplicate row
                    // read later replaces the whole set.
                    this.SftMapDay = iDataReader.GetValue(2).ToString().Trim();
                    // Index 4 is SUB_CATEGORY, the last column in the select list, so reordering
                    // that list would move this read onto another column. Example: VALUE 'F', MEMO
                    // 'D', SUB_CATEGORY 'M' gives SftMapField 'F', SftMapDay 'D' and SftMapMethod
                    // 'M'.
                    this.SftMapMethod = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cgi_emp_no")
                    this.CgiEmpNo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_dept")
                {
                    // RptDept becomes "1" whenever this row exists, whatever its VALUE holds.
                    // Field, key and description come from VALUE, MEMO and SUB_CATEGORY.
                    this.RptDept = "1";
                    // Because the flag is fixed, a caller testing RptDept against '1' finds it set
                    // even when VALUE, MEMO and SUB_CATEGORY are all blank, and RptDeptField is
                    // then ''. Without the row this method leaves RptDept as it was, which on a
                    // reused token can still be '1' from an earlier load.
                    this.RptDeptField = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO, column 2. rpt_chk_lv_dept, rpt_chk_lv_cat,
                    // lv_grp_app, lv_grp_app2 and rpt_sec use the same layout: field in VALUE, key
                    // in MEMO, description in SUB_CATEGORY.
                    this.RptDeptKey = iDataReader.GetValue(2).ToString().Trim();
                    // SUB_CATEGORY is read by index 4. Example: VALUE 'F', MEMO 'K', SUB_CATEGORY
                    // 'D' gives RptDept '1', RptDeptField 'F', RptDeptKey 'K' and RptDeptDesc 'D'.
                    this.RptDeptDesc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_chk_lv_dept")
                {
                    // The same presence rule as rpt_dept: the flag is "1" once the row exists.
                    this.RptChkLvDept = "1";
                    // As with RptDept, a blank VALUE still leaves RptChkLvDept at '1' with
                    // RptChkLvDeptField set to ''. Code that builds anything from the field
                    // therefore has to test the field itself for empty text and cannot rely on the
                    // flag alone.
                    this.RptChkLvDeptField = iDataReader.GetValue(1).ToString().Trim();
                    // MEMO gives the key. This group and the rpt_dept group come from separate
                    // rows and fill separate properties, so setting up one report filter never
                    // changes the other.
                    this.RptChkLvDeptKey = iDataReader.GetValue(2).ToString().Trim();
                    // Example: rpt_chk_lv_dept with VALUE 'F2', MEMO 'K2' and a blank SUB_CATEGORY
                    // gives RptChkLvDeptField 'F2', RptChkLvDeptKey 'K2', RptChkLvDeptDesc '' and
                    // the flag '1'.
                    this.RptChkLvDeptDesc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_cncl_lv")
                    this.CcCnclLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_wthdrw")
                    this.HidWthdrw = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_chk_lv")
                {
                    // The general rpt_chk_lv row and the employee-keyed row write the same three
                    // properties. Whichever row arrives later decides the result, so the employee
                    // row does not reliably take priority.
                    this.RptChkLv = iDataReader.GetValue(1).ToString().Trim();
                    // The query text comes from MEMO and is only trimmed. The general and
                    // per-employee branches write the same three targets as a set. RptChkLvQry
                    // therefore always comes from the same row as RptChkLv and RptChkLvRole, and
                    // the three are never mixed across the two rows.
                    this.RptChkLvQry = iDataReader.GetValue(2).ToString().Trim();
                    // Example with sEmpNo 'E1': there is a 'rpt_chk_lv' row with SUB_CATEGORY 'R1'
                    // and an 'E1-rpt_chk_lv' row with SUB_CATEGORY 'R2'. If the general row is
                    // read last, RptChkLvRole ends as 'R1', even though a row for this employee
                    // exists.
                    this.RptChkLvRole = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == sEmpNo + "-rpt_chk_lv")
                {
                    // Per-employee form of rpt_chk_lv, with the same columns: VALUE, MEMO,
                    // SUB_CATEGORY.
                    this.RptChkLv = iDataReader.GetValue(1).ToString().Trim();
                    // A row for another employee, such as 'E2-rpt_chk_lv' when sEmpNo is 'E1',
                    // matches no branch and is skipped. Each token therefore takes only its own
                    // employee's per-employee settings.
                    this.RptChkLvQry = iDataReader.GetValue(2).ToString().Trim();
                    // With an empty or null sEmpNo the key becomes '-rpt_chk_lv', so only a row
                    // stored with exactly that PARAM would reach this branch. The general
                    // 'rpt_chk_lv' row is still caught by the branch above.
                    this.RptChkLvRole = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_appr")
                {
                    // The flag comes from VALUE, the reason from MEMO and the method from
                    // SUB_CATEGORY.
                    this.MailAppr = iDataReader.GetValue(1).ToString().Trim();
                    // The reason setting comes from MEMO. Like the other two values, it is
                    // overwritten with '' when its column is blank or NULL, so the row must carry
                    // all three values it needs.
                    this.MailApprRsn = iDataReader.GetValue(2).ToString().Trim();
                    // SUB_CATEGORY supplies the method. mail_appr and mail_rjct fill separate
                    // properties, so changing the approval mail settings leaves the rejection
                    // settings as they were.
                    this.MailApprMth = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_rjct")
                {
                    // Same column layout as mail_appr.
                    this.MailRjct = iDataReader.GetValue(1).ToString().Trim();
                    // MEMO again supplies the reason, mirroring mail_appr, so both mail kinds read
                    // VALUE, MEMO and SUB_CATEGORY in the same order.
                    this.MailRjctRsn = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE '1', MEMO '0', SUB_CATEGORY 'M' gives MailRjct '1',
                    // MailRjctRsn '0' and MailRjctMth 'M'.
                    this.MailRjctMth = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "bf_taken_lvcd")
                    this.BfTakenLvCd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_suplist_btn")
                    this.RptSupListBtn = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "withdraw_appr")
                    this.WithdrawAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_clear_ent")
                    this.RptClearEnt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apply_log_year")
                    this.ApplyLogYear = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "c_l_type_lv_cd")
                {
                    // The leave code is always taken from MEMO. The pay group (VALUE) and the type
                    // (DESCR) are overwritten only when non-empty, so blanks keep their prior
                    // values.
                    this.CLTypeLvCd = iDataReader.GetValue(2).ToString().Trim();
                    // The blank test uses the trimmed text, so a VALUE of spaces counts as blank
                    // and the old pay group is kept. Example: a load with VALUE 'P1' followed by a
                    // reload of the same token with VALUE '' leaves CLTypePGrp at 'P1', while
                    // CLTypeLvCd still changes to the new MEMO.
                    if (iDataReader.GetValue(1).ToString().Trim() != "") this.CLTypePGrp = iDataReader.GetValue(1).ToString().Trim();
                    // DESCR, column 3, is read only here and in the '@dm' branch. Example: VALUE
                    // '', MEMO 'C9', DESCR 'T' gives CLTypeLvCd 'C9', leaves CLTypePGrp unchanged
                    // and sets CLType to 'T'. ELeaveSession exposes all three as separate strings.
                    if (iDataReader.GetValue(3).ToString().Trim() != "") this.CLType = iDataReader.GetValue(3).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "leave_method")
                    this.LeaveMethod = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_oil_mailbal")
                    this.ShowOilMailBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_oil_mailba")
                    this.ShowOilMailBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_adv_check")
                    this.OILAdvCheck = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_stin_subord")
                    this.RptStinSubOrd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "acc_stp_copysup")
                    this.AccStpCopySup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_remarks")
                    this.HidRemarks = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_chk_lv_cat")
                {
                    // The presence of this row sets RptChkLvCat to "1". The other three values
                    // come from VALUE, MEMO and SUB_CATEGORY.
                    this.RptChkLvCat = "1";
                    // The flag is fixed at '1', so any rpt_chk_lv_cat row, even one with VALUE
                    // '0', makes RptChkLvCat read '1' for a caller that compares it with '1'.
                    this.RptChkLvCatField = iDataReader.GetValue(1).ToString().Trim();
                    // MEMO supplies the key, as in the rpt_dept and rpt_chk_lv_dept groups, so all
                    // three report filters share one column layout and one editing rule.
                    this.RptChkLvCatKey = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'CF', MEMO 'CK', SUB_CATEGORY 'CD' gives RptChkLvCatField
                    // 'CF', RptChkLvCatKey 'CK', RptChkLvCatDesc 'CD' and the flag '1'.
                    this.RptChkLvCatDesc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cdo_none")
                    this.CDONone = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adv_ent_lv")
                    this.AdvEntLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_chk_child_age")
                    this.NoChkChildAge = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_chk_child_ag")
                    this.NoChkChildAge = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_chk_confirm")
                {
                    // The field comes from VALUE and its value from MEMO.
                    this.NoChkConfirmField = iDataReader.GetValue(1).ToString().Trim();
                    // Field and value come from the same row, so a reload replaces both together.
                    // A row with a field name but a blank MEMO leaves NoChkConfirmValue as '', and
                    // a caller comparing data against it would then match only empty text.
                    this.NoChkConfirmValue = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "excel_rpt")
                    this.ExcelRpt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "auto_appr_email")
                {
                    // The email address comes from VALUE and the display name from MEMO.
                    this.AutoApprEmail = iDataReader.GetValue(1).ToString().Trim();
                    // The name is taken even when VALUE is blank, so AutoApprName can be set while
                    // AutoApprEmail is ''. Example: VALUE '' with MEMO 'N' gives AutoApprEmail ''
                    // and AutoApprName 'N'.
                    this.AutoApprName = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ddlsup4")
                    this.HidDDLSup4 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_ddlsup5")
                    this.HidDDLSup5 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cc_reason")
                    this.HidCcReason = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "swap_emp_cal")
                    this.SwapEmpCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_dtl")
                    this.MailDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "chk_grp_lv")
                {
                    // This branch reads only MEMO and SUB_CATEGORY. VALUE is ignored.
                    this.ChkGrpLv = iDataReader.GetValue(2).ToString().Trim();
                    // SUB_CATEGORY holds the message. This branch never reads VALUE and sets no
                    // separate flag, so a caller can only tell that the check is set up by
                    // ChkGrpLv being non-empty.
                    this.ChkGrpMsg = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_dept_name")
                    this.ShowDeptName = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sep_appr_ccmail")
                    this.SepApprCcMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "stin_note")
                    this.StinNote = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_lvcd_desc")
                    this.RptLvCdDesc = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hrmail_ccsup1")
                    this.HrMailCcSup1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sick_hired_date")
                    this.SickHiredDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "terminate_lvset")
                    this.TerminateLvSet = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_occu_mail")
                    this.ShowOccuMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "set_entp_lvl")
                    this.SetEntpLvl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ajax_refresh")
                    this.AjaxRefresh = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sms_reply")
                    this.SMSReply = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_grp_app")
                {
                    // The presence of this row sets LvGrpApp to "1", regardless of VALUE.
                    this.LvGrpApp = "1";
                    // The field comes from VALUE and is written on each lv_grp_app row along with
                    // the fixed flag. LvGrpApp therefore reads '1' even when LvGrpAppField is ''.
                    this.LvGrpAppField = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO, as in the other field, key and description groups.
                    // lv_grp_app and lv_grp_app2 write separate properties. The lv_grp_app_all row
                    // sets LvGrpAppAll in its own branch and never touches these.
                    this.LvGrpAppKey = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'G', MEMO 'K', SUB_CATEGORY 'D' gives LvGrpApp '1',
                    // LvGrpAppField 'G', LvGrpAppKey 'K' and LvGrpAppDesc 'D'.
                    this.LvGrpAppDesc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "period_method")
                    this.PeriodMethod = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_urgent")
                    this.ShowUrgent = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_email_err")
                    this.HidEmailErr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_div_style")
                    this.CalDivStyle = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup1_mandatory")
                    this.Sup1Mandatory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup2_mandatory")
                    this.Sup2Mandatory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup3_mandatory")
                    this.Sup3Mandatory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup4_mandatory")
                    this.Sup4Mandatory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup5_mandatory")
                    this.Sup5Mandatory = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_web_output")
                {
                    // The output flag comes from VALUE and the access list from MEMO.
                    this.RptWebOutput = iDataReader.GetValue(1).ToString().Trim();
                    // Both settings come from one row, so a blank MEMO clears RptWebOutputAccess
                    // while RptWebOutput still takes the row's VALUE.
                    this.RptWebOutputAccess = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cross_com_view")
                    this.CrossComView = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cancel_lv_dtl")
                    this.CancelLvDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "email_retry")
                {
                    // The retry flag comes from VALUE and the seconds from MEMO. Both stay strings
                    // here; no number is parsed.
                    this.EmailRetry = iDataReader.GetValue(1).ToString().Trim();
                    // The seconds value is not checked as a number here. Example: MEMO ' 30 '
                    // becomes '30', MEMO 'abc' is stored unchanged and only fails where a caller
                    // parses it, and a NULL MEMO gives ''.
                    this.EmailRetrySec = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "store_lvtrx_bak")
                    this.StoreLvTrxBak = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "period_ent")
                {
                    // The entitlement comes from MEMO and the scheme from VALUE.
                    this.PeriodEnt = iDataReader.GetValue(2).ToString().Trim();
                    // Here the scheme is VALUE and the entitlement is MEMO. Example: VALUE 'S1'
                    // with MEMO 'X' gives PeriodEntScheme 'S1' and PeriodEnt 'X'. Both are written
                    // on every period_ent row, blanks included.
                    this.PeriodEntScheme = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_grp_app2")
                {
                    // Same presence rule as lv_grp_app, for the second group.
                    this.LvGrpApp2 = "1";
                    // The field for the second group comes from VALUE. As with lv_grp_app,
                    // LvGrpApp2 reads '1' whenever this row exists, even if this field is blank.
                    this.LvGrpApp2Field = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO. The two groups are filled from different rows, so a
                    // table can set up the second group without the first, and the other way
                    // round.
                    this.LvGrpApp2Key = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'G2', MEMO 'K2', SUB_CATEGORY 'D2' gives LvGrpApp2 '1',
                    // LvGrpApp2Field 'G2', LvGrpApp2Key 'K2' and LvGrpApp2Desc 'D2'.
                    this.LvGrpApp2Desc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "grp_app_setup")
                    this.GrpAppSetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "grp_app_updtemp")
                    this.GrpAppUpdtEmp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "set_emp_cc_dept")
                    this.SetEmpCCDept = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "entp_grp1")
                {
                    // Entitlement group 1 has no flag property; only field, key and description
                    // are set.
                    this.EntpGrp1Field = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO. With no flag set in this branch, code that checks
                    // whether group 1 is configured can only look at these strings, for example
                    // whether EntpGrp1Field is non-empty.
                    this.EntpGrp1Key = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'F', MEMO 'K', SUB_CATEGORY 'D' gives EntpGrp1Field 'F',
                    // EntpGrp1Key 'K' and EntpGrp1Desc 'D'.
                    this.EntpGrp1Desc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "entp_grp2")
                {
                    // Group 2 uses the same layout as group 1 and likewise sets no flag. The field
                    // comes from VALUE.
                    this.EntpGrp2Field = iDataReader.GetValue(1).ToString().Trim();
                    // The key for group 2 comes from MEMO. The entp_grp1 and entp_grp2 rows fill
                    // separate properties, so either can be present without the other.
                    this.EntpGrp2Key = iDataReader.GetValue(2).ToString().Trim();
                    // The description comes from SUB_CATEGORY. A blank SUB_CATEGORY stores '',
                    // overwriting any description from an earlier load of the same token.
                    this.EntpGrp2Desc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_global_set")
                    this.HidGlobalSet = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_type")
                    this.BlockLvType = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "email_err_msg")
                {
                    // The type comes from VALUE and the message from MEMO.
                    this.EmailErrType = iDataReader.GetValue(1).ToString().Trim();
                    // The type comes from VALUE and the message from MEMO of the same row, so a
                    // blank MEMO leaves EmailErrMsg as '' while EmailErrType is set.
                    this.EmailErrMsg = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_ddlsec")
                    this.CalShowDDLSec = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_sec")
                {
                    // The presence of this row sets RptSec to "1".
                    this.RptSec = "1";
                    // The flag is fixed at '1' once an rpt_sec row exists. The field comes from
                    // VALUE and may be blank while the flag is set.
                    this.RptSecField = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO, following the same field, key and description
                    // layout as the other report groups.
                    this.RptSecKey = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'SF', MEMO 'SK', SUB_CATEGORY 'SD' gives RptSec '1',
                    // RptSecField 'SF', RptSecKey 'SK' and RptSecDesc 'SD'.
                    this.RptSecDesc = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "exc_ent_to_npl")
                {
                    // The flag comes from VALUE and the question text from MEMO.
                    this.ExcEntToNpl = iDataReader.GetValue(1).ToString().Trim();
                    // Both values come from one row and are always written together. Example:
                    // VALUE '1' with a NULL MEMO gives ExcEntToNpl '1' and ExcEntQuest ''.
                    this.ExcEntQuest = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_inc")
                    this.BlockLvInc = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hosp_lv")
                    this.HospLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sick_lv")
                    this.SickLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "user_adm_access")
                    this.UserAdmAccess = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sa_app_behalf")
                    this.SaAppBehalf = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "leave_log")
                    this.LeaveLog = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ddl_pro_ent_lst")
                    this.DDLProEntLst = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "promote_meth")
                    this.PromoteMeth = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "attach_mand_usr")
                    this.AttachMandUsr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cert_appr")
                    this.CertAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "attach_url")
                {
                    // An empty MEMO leaves AttachURLDesc at its previous value.
                    this.AttachURL = iDataReader.GetValue(1).ToString().Trim();
                    // The test uses the trimmed MEMO, so a MEMO of spaces counts as blank.
                    // Example: a first load with MEMO 'D1', then a reload with MEMO '' leaves
                    // AttachURLDesc at 'D1', while AttachURL still takes the new VALUE.
                    if (iDataReader.GetValue(2).ToString().Trim() != "")
                        this.AttachURLDesc = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "mate_lv_cd")
                    this.MateLvCd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_inc_ph")
                    this.EMateIncPH = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_ph_block")
                    this.EMatePhBlock = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cc_sup_is_on_lv")
                    this.CcSupIsOnLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_skip_val")
                    this.RptSkipVal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "def_ddl_val")
                    this.DefDdlVal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_search")
                    this.EmpSearch = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data")
                    this.EmpData = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_view")
                {
                    // The flag comes from VALUE and the value from MEMO.
                    this.EmpDataView = iDataReader.GetValue(1).ToString().Trim();
                    // Flag and value are written together from one row. A blank MEMO stores '' in
                    // EmpDataViewValue, replacing any value from an earlier load.
                    this.EmpDataViewValue = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query1")
                    this.EmpDataQuery1 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query2")
                    this.EmpDataQuery2 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query3")
                    this.EmpDataQuery3 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query4")
                    this.EmpDataQuery4 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query5")
                    this.EmpDataQuery5 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query6")
                    this.EmpDataQuery6 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_data_query7")
                    this.EmpDataQuery7 = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "final_text")
                    this.FinalText = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cdo_by_code")
                    this.CDOByCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "modify_upd_sup")
                    this.ModifyUpdSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_show_code")
                    this.LvShowCode = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_grp_app_all")
                    this.LvGrpAppAll = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_appr")
                {
                    // The flag comes from VALUE and the leave codes from MEMO.
                    this.LvAppr = iDataReader.GetValue(1).ToString().Trim();
                    // The codes come from MEMO and are written even when blank. Example: VALUE '1'
                    // with MEMO '' gives LvAppr '1' and LvCodeAppr ''.
                    this.LvCodeAppr = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "policy_preview")
                    this.PolicyPreview = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "appr_lv_dtl")
                    this.ApprLvDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emate_mthd")
                    this.EMateMthd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_paging")
                    this.ViewLvPaging = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_lv_legend")
                    this.ViewLvLegend = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "attach_info")
                {
                    // The info text comes from MEMO and the size from VALUE.
                    this.AttachInfo = iDataReader.GetValue(2).ToString().Trim();
                    // The size comes from VALUE, while the text comes from MEMO. Example: VALUE
                    // '2' with MEMO 'Info' gives AttachSize '2' and AttachInfo 'Info'. The size
                    // stays a string, and no number is parsed here.
                    this.AttachSize = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "oil_max_bf")
                    this.OILMaxBF = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "reject_1by1")
                    this.Reject1By1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "zero_hr_in_dtl")
                    this.ZeroHrInDtl = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "query_setup")
                    this.QuerySetup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_hr_ampm")
                    this.ShowHrAmPm = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "child_lv_cd_set")
                    this.ChildLvCdSet = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "mail_template")
                    this.MailTemplate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sa_reset_pwd")
                    this.SaResetPwd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_reset_pwd")
                    this.EmpResetPwd = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "new_report")
                    this.NewReport = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "new_calendar")
                    this.NewCalendar = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "emp_sup_cal")
                    this.EmpSupCal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_appr_lv")
                    this.ViewApprLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_level")
                    this.SupLevel = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_oil_in_rpt")
                    this.HidOilInRpt = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_mod_appr")
                    this.SupModAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_filter1")
                {
                    // The filter comes from VALUE, the key from MEMO and the description from
                    // SUB_CATEGORY.
                    this.RptFilter1 = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO. The filter, key and description all come from one
                    // row, so they always describe the same filter.
                    this.RptFilter1Key = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'F1', MEMO 'K1', SUB_CATEGORY 'D1' gives RptFilter1 'F1',
                    // RptFilter1Key 'K1' and RptFilter1Des 'D1'.
                    this.RptFilter1Des = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_filter2")
                {
                    // The second filter uses the same layout as the first: VALUE for the filter,
                    // MEMO for the key and SUB_CATEGORY for the description. The two rows never
                    // touch each other's properties.
                    this.RptFilter2 = iDataReader.GetValue(1).ToString().Trim();
                    // The key comes from MEMO. A blank MEMO stores '', replacing any key left on a
                    // reused token.
                    this.RptFilter2Key = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'F2', MEMO 'K2' and a blank SUB_CATEGORY give RptFilter2
                    // 'F2', RptFilter2Key 'K2' and RptFilter2Des ''.
                    this.RptFilter2Des = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_excluded")
                    this.RptExcluded = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_exempted")
                    this.RptExempted = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_grp_app2_all")
                    this.LvGrpApp2All = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_dtl_pay")
                    this.EditDtlPay = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_dept_appr")
                    this.ShowDeptAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cal_popup")
                    this.HidCalPopUp = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sa_auto_appr")
                    this.SaAutoAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "entry_chk_appr")
                    this.EntryChkAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "edit_by_sa")
                    this.EditBySa = iDataReader.GetValue(1).ToString().Trim();	
                else if (iDataReader.GetValue(0).ToString().Trim() == "dec_ytd_mail")
                    this.DecYtdMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_emp_info")
                    this.ShowEmpInfo = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cycle_setting")
                    this.CycleSetting = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_sec_mail")
                    this.ShowSecMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_grp_sup")
                    this.LvGrpSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "self_save_sup")
                    this.SelfSaveSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "select_time")
                {
                    // The time setting comes from VALUE and the AM/PM setting from MEMO.
                    this.SelectTime = iDataReader.GetValue(1).ToString().Trim();
                    // The AM/PM setting comes from MEMO of the same row. Example: VALUE '1' with
                    // MEMO '' gives SelectTime '1' and SelectTimeAmPm ''.
                    this.SelectTimeAmPm = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_show_time")
                    this.CalShowTime = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "pate_wthin_days")
                    this.PateWthinDays = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_status")
                    this.BlockLvStatus = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "am_pm_text")
                {
                    // AmText is read from MEMO and PmText from VALUE. Swapping the indexes would
                    // swap the labels shown.
                    this.AmText = iDataReader.GetValue(2).ToString().Trim();
                    // Example: VALUE 'P' with MEMO 'A' gives AmText 'A' and PmText 'P'. Both are
                    // written on every am_pm_text row, so a blank column clears its label on a
                    // reused token.
                    this.PmText = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "show_real_appr")
                    this.ShowRealAppr = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_attach")
                    this.ViewAttach = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_self_process")
                    this.NoSelfProcess = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_if_no_sup")
                    this.BlockIfNoSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ph_include")
                {
                    // The list comes from MEMO and the method from VALUE.
                    this.PHInclude = iDataReader.GetValue(2).ToString().Trim();
                    // The method comes from VALUE, the list from MEMO. Example: VALUE 'M' with
                    // MEMO 'L' gives PhIncludeMth 'M' and PHInclude 'L'.
                    this.PhIncludeMth = iDataReader.GetValue(1).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "dev_test")
                    this.WilliamTest = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "all_is_sup")
                    this.AllIsSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_to_clear")
                    this.RptToClear = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "diff_year_msg")
                    this.DiffYearMsg = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "actual_bal")
                    this.ActualBal = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "confirm_rule")
                    this.ConfirmRule = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "audit_trail")
                    this.AuditTrail = iDataReader.GetValue(1).ToString().Trim();	
                else if (iDataReader.GetValue(0).ToString().Trim() == "adv_view_lv")
                    this.AdvViewLv = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "remark_option")
                {
                    // The option comes from MEMO, the leave codes from VALUE and the method from
                    // SUB_CATEGORY.
                    this.RemarkOption = iDataReader.GetValue(2).ToString().Trim();
                    // The leave codes come from VALUE, the reverse of where most lists in this
                    // chain are stored. Example: VALUE 'C1', MEMO 'O', SUB_CATEGORY 'M' gives
                    // RemarkOptLvCd 'C1', RemarkOption 'O' and RemarkOptMth 'M'.
                    this.RemarkOptLvCd = iDataReader.GetValue(1).ToString().Trim();
                    // The method comes from SUB_CATEGORY, index 4. All three remark values are
                    // written on each remark_option row, blanks included.
                    this.RemarkOptMth = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "sup_adjust")
                    this.SupAdjust = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "period_max_ent")
                {
                    // The maximum comes from VALUE and the message from MEMO.
                    this.PeriodMaxEnt = iDataReader.GetValue(1).ToString().Trim();
                    // The maximum and its message come from the same row. The maximum stays a
                    // string, and any numeric check is left to the caller. Example: VALUE '5' with
                    // MEMO 'Msg' gives PeriodMaxEnt '5' and PeriodMaxEntMsg 'Msg'.
                    this.PeriodMaxEntMsg = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "adjust_mail")
                    this.AdjustMail = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "ph_full_half")
                    this.PHFullHalf=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "lv_code_filter")
                    this.LvCodeFilter=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "group_code")
                    this.GroupCode=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "code_factor")
                    this.CodeFactor=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_exc_lv_cd")
                    this.CalExcLvCd=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_excel")
                    this.CalExcel=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_decimal")
                    this.NoDecimal=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_def_month")
                    this.CalDefMonth=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_def_year")
                    this.CalDefYear=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "reject_reason")
                    this.RejectReason=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "grp_adv_lv")
                    this.GrpAdvLv=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_filter")
                    this.BlockLvFilter=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "block_lv_ent_field")
                    this.BlockLvEntField=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "def_sup_inbox")
                    this.DefSupInbox=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "adjust_lv_code")
                    this.AdjustLvCode=iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "birth_day_leave")
                {
                    // The flag comes from VALUE and the message from MEMO.
                    this.BirthDayLeave=iDataReader.GetValue(1).ToString().Trim();
                    // The message comes from MEMO of the same row. Example: VALUE '1' with a NULL
                    // MEMO gives BirthDayLeave '1' and BirthDayMsg ''.
                    this.BirthDayMsg=iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_cal_month")
                    this.ViewCalMonth=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_cal_year")
                    this.ViewCalYear=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_term_cc")
                    this.HidTermCc=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "pr_2nd_gen")
                    this.Pr2ndGen=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "disable_promote")
                    this.DisablePromote=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "tp8_new")
                    this.Tp8New=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "sep_mail_cc")
                    this.SepMailCc=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "keep_details")
                    this.KeepDetails=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "std_chk_child")
                    this.StdChkChild=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "admin_menu")
                    this.AdminMenu=iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "limit_half_day")
                {
                    // The flag comes from VALUE, the message from MEMO and the leave codes from
                    // SUB_CATEGORY.
                    this.LimitHalfDay= iDataReader.GetValue(1).ToString().Trim();
                    // The message comes from MEMO. All three half-day values are set together on
                    // each limit_half_day row.
                    this.LimitHalfDayMsg = iDataReader.GetValue(2).ToString().Trim();
                    // The leave codes come from SUB_CATEGORY, index 4. Example: VALUE '1', MEMO
                    // 'Msg', SUB_CATEGORY 'C1' gives LimitHalfDay '1', LimitHalfDayMsg 'Msg' and
                    // LimitHalfDayCd 'C1'.
                    this.LimitHalfDayCd = iDataReader.GetValue(4).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "cons_ent_mth")
                    this.ConsEntMth = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "hid_cal_year")
                    this.HidCalYear = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "no_adv_leave")
                    this.NoAdvLeave = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "apr_rpt_nextsup")
                    this.AprRptNextSup = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "view_dtl_col")
                    this.ViewDtlCol = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "forbid_msg")
                {
                    // The first message comes from VALUE and the second from MEMO.
                    this.ForbidMsg1 = iDataReader.GetValue(1).ToString().Trim();
                    // The second message comes from MEMO. Example: VALUE 'A' with MEMO 'B' gives
                    // ForbidMsg1 'A' and ForbidMsg2 'B'. A blank column stores '' for its message.
                    this.ForbidMsg2 = iDataReader.GetValue(2).ToString().Trim();
                }
                else if (iDataReader.GetValue(0).ToString().Trim() == "rpt_adju_date")
                    this.RptAdjuDate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "one_app_per_day")
                    this.OneAppPerDay = iDataReader.GetValue(2).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "am_pm_less_1")
                    this.AmPmLess1 = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "cal_all_default")
                    this.CalAllDefault = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "migrate")
                    this.Migrate = iDataReader.GetValue(1).ToString().Trim();
                else if (iDataReader.GetValue(0).ToString().Trim() == "fix_linkage")
                    this.FixLinkage = iDataReader.GetValue(1).ToString().Trim();
            }
            // The reader is closed only here, after all rows have been read. The connection itself
            // is left open for the caller.
            iDataReader.Close();
        }
    }
}
