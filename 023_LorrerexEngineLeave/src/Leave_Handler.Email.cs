/*
 * Sends leave workflow notification emails for one leave record. It first returns early when mail
 * is disabled or when today's mail log already has a successful send for the same page, record,
 * action and cancel flag. It then loads the record with its employee, department, leave code and
 * section joins. Next it picks To recipients from the 20 supervisor slots or the record's
 * employee, gathers CC addresses, and reads an HTML template chosen by action, cancel and withdraw
 * flags. Balance figures and placeholders are filled in. Supervisors each get their own mail with
 * personal links, other actions send one mail to the To list, and a separate mail goes to the CC
 * list.
 */
using System;
using System.Linq;

using System.Data;
using System.IO;

using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Lorrerex.Engine.Leave.Data;

namespace Lorrerex.Engine.Leave
{
    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Returns true when mail is disabled, when a matching successful send is already logged,
        /// or when every send succeeds. Any data lookup failure returns false before anything is
        /// sent. A send failure sets ErrMsg and the result to false, but the remaining sends are
        /// still attempted.
        /// </summary>
        public bool SendEmail(TokenItem itmToken, ConfigItem itmConfig, MiscItem itmMisc)
        {
            // Callers get success without any database read when DisableEmail is "1".
            if (itmToken.DisableEmail == "1") return true;
            // Repeat-send guard, applied only when Action is non-empty. A logged "Success" row for
            // the same page, ID, action, cancel flag and today's date stops the method with true.
            if (!string.IsNullOrEmpty(itmMisc.Action))
            {
                LvMailLogAdapter.Parameter prmMaillog = new LvMailLogAdapter.Parameter();
                prmMaillog.Field = LvMailLogAdapter.Field.EmpNo;
                prmMaillog.Query.TheAction = itmMisc.Page;
                prmMaillog.Query.CType = "Success";
                prmMaillog.Query.Id = itmMisc.ID;
                prmMaillog.Query.Trans = itmMisc.Action;
                prmMaillog.Query.Cancel = itmMisc.Cancel.ToString();
                prmMaillog.Query.TheDate = DateTime.Now.ToString("yyyy-MM-dd");
                DataTable tbMaillog = new DataTable();
                if (!adpMaillog.Open(ref tbMaillog, prmMaillog))
                {
                    ErrMsg = adpMaillog.ErrMsg + "-07104"; return false;
                }
                // Returns before the log table is cleared, because a matching log row means no
                // mail is sent.
                if (tbMaillog.Rows.Count > 0) return true;
                prmMaillog = null;
                tbMaillog.Clear(); tbMaillog.Dispose();
            }
            //---------------------------------------------------
            string EmpNo = "";
            string EmpName = "";
            string EmpAlias = "";
            string DeptCode = "";
            string DeptDesc = "";
            string SectCode = "";
            string SectDesc = "";
            string Applier = "";
            string LvCode = "";
            string LvDesc = "";
            string Method = "";
            string Date = "";
            string Date2 = "";
            string SendDate = "";
            string Day = "";
            string Hour = "";
            string AmPm = "";
            string Ref = "";
            string Remarks = "";
            string Remarks2 = "";
            string CdOn = "";
            string CurrentBal = "";
            // Year, Month, Date1, Date4 and Period start from the session. The record's PERIOD and
            // MONTH, GetYearMonth, GetEntMonth and DecYtdMail may later overwrite them. Date1 and
            // Date4 are "<Year>-01-01" and "<Year>-12-31".
            string Year = LoginSession.Year;
            string Month = LoginSession.Month;
            string Date1 = LoginSession.Year + "-01-01";
            string Date4 = LoginSession.Year + "-12-31";
            string Period = LoginSession.Period;
            // EmailList and CCList hold employee codes. FromList and CCList_ hold email addresses
            // and become the To and CC lists of the outgoing mails.
            string EmailList = "";
            string CCList = "";
            string CCList_ = "";
            string FromList = "";
            string EmpNoApp = "";
            string EmailFrom = "";
            string CCEmp = "";
            string CCEmp2 = "";
            string CCEmail = "";
            string CCEmail2 = "";
            string HrAlert = "";
            string EmailCC = "";
            string EmailCC2 = "";

            string Mail_Subject = "";
            string Mail_Body = "";
            string Mail_Detail1 = "";
            string Mail_Detail2 = "";
            string Mail_Footer = "";
            string Mail_SupLink = "";
            string Mail_OnLeaveNote = "";
            // Four tiers of five slots: indices 0–4 hold SUPERVISOR_CODE to SUPERVISOR_CODE5, 5–9
            // hold STIN to STIN5, 10–14 hold STIN_2 to STIN5_2, and 15–19 hold STIN_3 to STIN5_3.
            // For level i, the later tiers sit at i+5, i+10 and i+15.
            string[] strSup = new string[20];

            bool isSendToEmp = false;
            // oMisc is recreated for every lookup, so earlier query values never leak into later
            // ones.
            MiscItem oMisc;

            //---------------------Get Record ----------------
            EmpleaveAdapter.Parameter prmEmpleave = new EmpleaveAdapter.Parameter();
            // Reads the record for itmMisc.ID, inner-joined to the employee and to three code
            // lookups: department "DEP", leave "LEA" and section "SEC". The joins match on the
            // named leave columns, and the "NULL" strings are passed as given to the adapter.
            prmEmpleave.Field = EmpleaveAdapter.Field.CustomViewLeave;
            prmEmpleave.Query.Id = itmMisc.ID;
            prmEmpleave.InnerJoin.Employee.Table = EmpleaveAdapter.Table.Selected;
            prmEmpleave.InnerJoin.Code.Table = EmpleaveAdapter.Table.Selected;
            prmEmpleave.InnerJoin.Code2.Table = EmpleaveAdapter.Table.Selected;
            prmEmpleave.InnerJoin.Code3.Table = EmpleaveAdapter.Table.Selected;
            prmEmpleave.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
            prmEmpleave.InnerJoin.Code.Query.Code = "EMPDEPT";
            prmEmpleave.InnerJoin.Code.Query.Category = "DEP";
            prmEmpleave.InnerJoin.Code.Query.CompanyCode = "NULL";
            prmEmpleave.InnerJoin.Code.Query.LeaveScheme = "NULL";
            prmEmpleave.InnerJoin.Code2.Query.Code = "EMPLEAVECODE";
            prmEmpleave.InnerJoin.Code2.Query.Category = "LEA";
            prmEmpleave.InnerJoin.Code2.Query.CompanyCode = "NULL";
            prmEmpleave.InnerJoin.Code2.Query.LeaveScheme = "NULL";
            prmEmpleave.InnerJoin.Code3.Query.Code = "EMPSECT";
            prmEmpleave.InnerJoin.Code3.Query.Category = "SEC";
            prmEmpleave.InnerJoin.Code3.Query.CompanyCode = "NULL";
            prmEmpleave.InnerJoin.Code3.Query.LeaveScheme = "NULL";
            DataTable tbEmpleave = new DataTable();
            if (!adpEmpleave.Open(ref tbEmpleave, prmEmpleave)) { ErrMsg = adpEmpleave.ErrMsg + "-07205"; return false; }
            // Only the first row is used. No row at all fails with the fixed message below.
            if (tbEmpleave.Rows.Count > 0)
            {
                DataRow DR; DR = tbEmpleave.Rows[0];
                EmpNo = hdlrControl.GetStrFromDb(DR["EMPCODE"]);
                EmpAlias = hdlrControl.GetStrFromDb(DR["EMP_ALIAS"]);
                EmpName = hdlrControl.GetStrFromDb(DR["EMP_NAME"]);
                DeptCode = hdlrControl.GetStrFromDb(DR["DEPARTMENT_CODE"]);
                DeptDesc = hdlrControl.GetStrFromDb(DR["DEPT_DESC"]);
                SectCode = hdlrControl.GetStrFromDb(DR["SECTION_CODE"]);
                SectDesc = hdlrControl.GetStrFromDb(DR["SECT_DESC"]);
                CCEmail = hdlrControl.GetStrFromDb(DR["EMAIL_CC2"]);
                CCEmail2 = hdlrControl.GetStrFromDb(DR["EMAIL_CC"]);
                Applier = hdlrControl.GetStrFromDb(DR["APPLIER"]);
                LvCode = hdlrControl.GetStrFromDb(DR["LEAVE_CODE"]);
                LvDesc = hdlrControl.GetStrFromDb(DR["LEAVE_DESC"]);
                Method = hdlrControl.GetStrFromDb(DR["METHOD"]);
                Date = DateUtil.GetDateStr(DR["START_DATE"].ToString());
                Date2 = DateUtil.GetDateStr(DR["END_DATE"].ToString());
                SendDate = DateUtil.GetDateStr(DR["SEND_DATE"].ToString());
                Hour = hdlrControl.GetStrFromDb(DR["HOUR"]);
                Day = hdlrControl.GetStrFromDb(DR["DAY"]);
                AmPm = hdlrControl.GetStrFromDb(DR["AMPM"]);
                Ref = hdlrControl.GetStrFromDb(DR["REFERENCE"]);
                Remarks = hdlrControl.GetStrFromDb(DR["REMARKS"]);
                Remarks2 = hdlrControl.GetStrFromDb(DR["REMARKS2"]);
                CdOn = hdlrControl.GetStrFromDb(DR["CDOON"]);
                HrAlert = hdlrControl.GetStrFromDb(DR["HR_ALERT"]);
                CCEmp = hdlrControl.GetStrFromDb(DR["CCEMP"]);
                CCEmp2 = hdlrControl.GetStrFromDb(DR["CCEMP2"]);
                // EmailCC is later added to the CC list for Approved, AutoApproved and Rejected;
                // EmailCC2 is added only for Pending.
                EmailCC = hdlrControl.GetStrFromDb(DR["EMAIL_CC"]);
                EmailCC2 = hdlrControl.GetStrFromDb(DR["EMAIL_CC2"]);

                // The period is recomputed from the record only when both PERIOD and MONTH are
                // non-blank. Otherwise the session period stays, and it is later placed into the
                // supervisor link parameters.
                if (DR["PERIOD"].ToString().Trim() != "" && DR["MONTH"].ToString().Trim() != "")
                    Period = DateUtil.GetPeriod(DR["PERIOD"].ToString().Trim(), DR["MONTH"].ToString().Trim());
                strSup[0] = hdlrControl.GetStrFromDb(DR["SUPERVISOR_CODE"]);
                strSup[1] = hdlrControl.GetStrFromDb(DR["SUPERVISOR_CODE2"]);
                strSup[2] = hdlrControl.GetStrFromDb(DR["SUPERVISOR_CODE3"]);
                strSup[3] = hdlrControl.GetStrFromDb(DR["SUPERVISOR_CODE4"]);
                strSup[4] = hdlrControl.GetStrFromDb(DR["SUPERVISOR_CODE5"]);
                strSup[5] = hdlrControl.GetStrFromDb(DR["STIN"]);
                strSup[6] = hdlrControl.GetStrFromDb(DR["STIN2"]);
                strSup[7] = hdlrControl.GetStrFromDb(DR["STIN3"]);
                strSup[8] = hdlrControl.GetStrFromDb(DR["STIN4"]);
                strSup[9] = hdlrControl.GetStrFromDb(DR["STIN5"]);
                strSup[10] = hdlrControl.GetStrFromDb(DR["STIN_2"]);
                strSup[11] = hdlrControl.GetStrFromDb(DR["STIN2_2"]);
                strSup[12] = hdlrControl.GetStrFromDb(DR["STIN3_2"]);
                strSup[13] = hdlrControl.GetStrFromDb(DR["STIN4_2"]);
                strSup[14] = hdlrControl.GetStrFromDb(DR["STIN5_2"]);
                strSup[15] = hdlrControl.GetStrFromDb(DR["STIN_3"]);
                strSup[16] = hdlrControl.GetStrFromDb(DR["STIN2_3"]);
                strSup[17] = hdlrControl.GetStrFromDb(DR["STIN3_3"]);
                strSup[18] = hdlrControl.GetStrFromDb(DR["STIN4_3"]);
                strSup[19] = hdlrControl.GetStrFromDb(DR["STIN5_3"]);
            }
            else
            {
                ErrMsg = "Sending email failed. Unable to retrieve the EmpLeave record.\\n #LeaveHdlr07270";
                return false;
            }
            prmEmpleave = null; tbEmpleave.Clear(); tbEmpleave.Dispose();

            EmployeeItem srcEmp = new EmployeeItem();
            oMisc = new MiscItem();
            oMisc.EmpNo = EmpNo;
            // The employee and leave code details read here feed the balance period and OIL
            // balance calculations further down.
            if (!adpEmployee.GetEmployeeData(oMisc, itmToken, ref srcEmp))
            {
                ErrMsg = adpEmployee.ErrMsg + "-07286"; return false;
            }

            LvCodeItem srcLvCode = new LvCodeItem();
            oMisc = new MiscItem();
            oMisc.LeaveCode = LvCode;
            DataTable tbLvCode = new DataTable();
            if (!adpCode.GetEntpQuery(oMisc, itmToken, srcEmp, ref tbLvCode))
            {
                ErrMsg = adpCode.ErrMsg + "-07297";
                return false;
            }
            // When no leave code row is found, srcLvCode stays a fresh, empty LvCodeItem.
            if (tbLvCode.Rows.Count > 0)      srcLvCode = TableConverter.ToClass<LvCodeItem>(tbLvCode);
            tbLvCode.Clear(); tbLvCode.Dispose();
            //-------------------Get Record------------------------
            EmpNoApp = LoginSession.EmpNo;
            // Maps the workflow action to a supervisor level: Pending 0, Recommended 1, Verified
            // 2, Endorsed 3, Finalized 4. Any other action keeps -1 and falls through to the
            // applicant branches below.
            int indexbeforeLvGrpSup = -1;
            if (itmMisc.Action == "Pending") indexbeforeLvGrpSup = 0;
            else if (itmMisc.Action == "Recommended") indexbeforeLvGrpSup = 1;
            else if (itmMisc.Action == "Verified") indexbeforeLvGrpSup = 2;
            else if (itmMisc.Action == "Endorsed") indexbeforeLvGrpSup = 3;
            else if (itmMisc.Action == "Finalized") indexbeforeLvGrpSup = 4;

            // Empty until GetAndSetEmpOnLeaveToArray fills them. Later, a recipient's position in
            // empOnLeaveArray selects its flag in empOnLeaveNoteArray.
            string[] empOnLeaveArray = new string[] { };
            bool[] empOnLeaveNoteArray = new bool[] { };

            if (indexbeforeLvGrpSup >= 0 && indexbeforeLvGrpSup <= 4)
            {
                // A blank supervisor code at this level leaves EmailList empty, so no supervisor
                // mail is built.
                if (strSup[indexbeforeLvGrpSup] != "")
                {
                    //-----SupInbox-----
                    EmailList = "";
                    // With LvGrpSup "1", the slot holds a group code. Every SUP1 value of category
                    // "GSD" rows with that code is added, and no alternates are tried.
                    if (itmToken.LvGrpSup == "1")
                    {
                        LvCodeAdapter.Parameter prmLvCode = new LvCodeAdapter.Parameter();
                        prmLvCode.Query.Category = "GSD";
                        prmLvCode.Query.Code = strSup[indexbeforeLvGrpSup];
                        prmLvCode.Field = LvCodeAdapter.Field.Sup1;
                        tbLvCode = new DataTable();
                        if (!adpCode.Open(ref tbLvCode, prmLvCode))
                        {
                            ErrMsg = adpCode.ErrMsg + "-07347"; return false;
                        }
                        foreach (DataRow DR in tbLvCode.Rows)
                            hdlrControl.AddText(ref EmailList, DR["SUP1"].ToString().Trim(), ";");
                        prmLvCode = null;
                        tbLvCode.Clear(); tbLvCode.Dispose();
                    }
                    else
                    {
                        // The level's supervisor is always added. Each time
                        // GetAndSetEmpOnLeaveToArray returns true for the current code, the same
                        // level in the next tier is added, stopping at the first false or blank
                        // slot. For example, Recommended tries strSup[1], then 6, 11 and 16.
                        hdlrControl.AddText(ref EmailList, strSup[indexbeforeLvGrpSup], ";");//Pending Record tio Supervisor
                        //------------------OnLeave CheckingAlternate----------------
                        if (GetAndSetEmpOnLeaveToArray(ref empOnLeaveArray, ref empOnLeaveNoteArray, strSup[indexbeforeLvGrpSup], itmToken))
                        {
                            if (strSup[indexbeforeLvGrpSup + 5] != "")
                            {
                                hdlrControl.AddText(ref EmailList, strSup[indexbeforeLvGrpSup + 5], ";");//Pending Record tio Supervisor2
                                if (GetAndSetEmpOnLeaveToArray(ref empOnLeaveArray, ref empOnLeaveNoteArray, strSup[indexbeforeLvGrpSup + 5], itmToken))
                                {
                                    if (strSup[indexbeforeLvGrpSup + 10] != "")
                                    {
                                        hdlrControl.AddText(ref EmailList, strSup[indexbeforeLvGrpSup + 10], ";");//Pending Record tio Supervisor3
                                        if (GetAndSetEmpOnLeaveToArray(ref empOnLeaveArray, ref empOnLeaveNoteArray, strSup[indexbeforeLvGrpSup + 10], itmToken))
                                        {
                                            if (strSup[indexbeforeLvGrpSup + 15] != "")
                                            {
                                                hdlrControl.AddText(ref EmailList, strSup[indexbeforeLvGrpSup + 15], ";");//Pending Record tio Supervisor4
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //----------------------------------Default----------------------
                    }
                }
            }
            else if (itmMisc.Action == "Approved") EmailList = EmpNo;//Approved Record tio Applier
            else if (itmMisc.Action == "Rejected") EmailList = EmpNo;//Rejected Record tio Applier
            else if (itmMisc.Action == "AutoApproved") EmailList = EmpNo;
            //----------------Cc Last Approver if AutoApproved--------------------
            {
                // AutoApproved copies every filled level 0–4 supervisor in order, stopping at the
                // first blank level. The logged-in token employee is skipped so the actor is not
                // copied on their own action.
                if (itmMisc.Action == "AutoApproved")
                {
                    if (strSup[0] != "")
                    {
                        if (itmToken.EmpNo != strSup[0]) hdlrControl.AddText(ref CCList, strSup[0], ";");
                        if (strSup[1] != "")
                        {
                            if (itmToken.EmpNo != strSup[1]) hdlrControl.AddText(ref CCList, strSup[1], ";");
                            if (strSup[2] != "")
                            {
                                if (itmToken.EmpNo != strSup[2]) hdlrControl.AddText(ref CCList, strSup[2], ";");
                                if (strSup[3] != "")
                                {
                                    if (itmToken.EmpNo != strSup[3]) hdlrControl.AddText(ref CCList, strSup[3], ";");
                                    if (strSup[4] != "")
                                    {
                                        if (itmToken.EmpNo != strSup[4]) hdlrControl.AddText(ref CCList, strSup[4], ";");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //----------Cc to Last Approver------
            if (itmToken.CcLastAppr == "1")
            {
                // When CcLastAppr is "1" and the token employee sits at level n (1–4), the level
                // n-1 supervisor is copied. A level-0 actor adds nothing.
                if (itmToken.EmpNo == strSup[1])
                    hdlrControl.AddText(ref CCList, strSup[0], ";");
                else if (itmToken.EmpNo == strSup[2])
                    hdlrControl.AddText(ref CCList, strSup[1], ";");
                else if (itmToken.EmpNo == strSup[3])
                    hdlrControl.AddText(ref CCList, strSup[2], ";");
                else if (itmToken.EmpNo == strSup[4])
                    hdlrControl.AddText(ref CCList, strSup[3], ";");
            }
            //----------Cc to Applier------
            if (itmToken.ReplyToEntry == "1" || itmToken.ReplyToEntry == "2")
            {
                // With ReplyToEntry "1" or "2", approvals and rejections copy the applier, unless
                // the applier is blank or is the token employee.
                if (itmMisc.Action == "Approved" || itmMisc.Action == "Rejected")
                {
                    if (itmToken.EmpNo != Applier && Applier != "")
                        hdlrControl.AddText(ref CCList, Applier, ";");
                }
            }
            //-----------------------HR-----------------
            if (itmMisc.Action == "Approved" || itmMisc.Action == "AutoApproved" || itmMisc.Action == "Rejected")
            {
                // Final actions add the record's EMAIL_CC addresses, with commas changed to
                // semicolons to match the list separator.
                hdlrControl.AddText(ref CCList_, EmailCC.Replace(',', ';'), ";");

                //CheckHrAlert
                if (HrAlert == "1")
                {
                    // The HR address defaults to the token's HREmail. The eLeave setup parameter
                    // "<DeptCode>_hr_email" replaces it when present; department "FIN" looks up
                    // "FIN_hr_email".
                    string HrEmail4NotifHREmail = itmToken.HREmail;
                    ESetup0Adapter.Parameter prmEsetup4NotifHREmail = new ESetup0Adapter.Parameter();
                    prmEsetup4NotifHREmail.Field = ESetup0Adapter.Field.ParamValueMemo;
                    prmEsetup4NotifHREmail.Query.Category = "eLeave";
                    prmEsetup4NotifHREmail.Query.Param = DeptCode + "_hr_email";
                    DataTable tbSetup4NotifHREmail = new DataTable();
                    if (!adpESetup0.Open(ref tbSetup4NotifHREmail, prmEsetup4NotifHREmail))
                    {
                        ErrMsg = adpESetup0.ErrMsg + "-07467"; return false;
                    }
                    if (tbSetup4NotifHREmail.Rows.Count > 0)
                        HrEmail4NotifHREmail = tbSetup4NotifHREmail.Rows[0]["VALUE"].ToString().Trim();
                    prmEsetup4NotifHREmail = null;
                    tbSetup4NotifHREmail.Clear(); tbSetup4NotifHREmail.Dispose();

                    hdlrControl.AddText(ref CCList_, HrEmail4NotifHREmail, ";");
                }

                //-------------------NoteAlert-------------
                if (!string.IsNullOrEmpty(CCEmp) || !string.IsNullOrEmpty(CCEmp2))
                {
                    // Both CC employee lists are merged into one comma list and reshaped for the
                    // IN query. For example, "E1;E2" and "E3" become "E1,E2,E3", then
                    // "E1','E2','E3". Each returned email address is added to the CC list.
                    CCEmp2 = CCEmp2.Replace(";", ",");
                    CCEmp = CCEmp.Replace(";", ",");
                    CCEmp = CCEmp + "," + CCEmp2;

                    EmployeeAdapter.Parameter PRMEmp5 = new EmployeeAdapter.Parameter();
                    PRMEmp5.Field = EmployeeAdapter.Field.NO_NAME_EMAIL;
                    PRMEmp5.Query.inEmpNo = CCEmp.Replace(",", "','");
                    DataTable DTBEmp5 = new DataTable();
                    if (!adpEmployee.Open(ref DTBEmp5, PRMEmp5))
                    {
                        ErrMsg = adpEmployee.ErrMsg + "-07494"; return false;
                    }
                    foreach (DataRow TRW in DTBEmp5.Rows)
                        hdlrControl.AddText(ref CCList_, TRW["EMAIL_AC_NO"].ToString().Trim(), ";");

                    PRMEmp5 = null;
                    DTBEmp5.Clear(); DTBEmp5.Dispose();
                }
            }
            else if (itmMisc.Action == "Pending")
                hdlrControl.AddText(ref CCList_, EmailCC2.Replace(',', ';'), ";");
            //---------------Read HTML attributes---------------
            string htmlFile = "LeaveMail.html";
            // stringMode picks the template variant. Cancel overrides the base code, and Withdraw
            // is checked after it, so it wins when both flags are set. Pending gives "1", Pending
            // with Cancel gives "12", and Pending with Withdraw gives "9". An unknown action keeps
            // "" and uses the default template.
            string stringMode = "";

            if (itmMisc.Action == "Pending")
            {
                // isSendToEmp marks the five supervisor levels: each recipient gets a separate
                // mail with personal links. Final actions leave it false and send a single mail to
                // the whole To list.
                isSendToEmp = true;
                stringMode = "1";
                if (itmMisc.Cancel) stringMode = "12";
                if (itmMisc.Withdraw) stringMode = "9";
            }
            else if (itmMisc.Action == "Recommended")
            {
                isSendToEmp = true;
                stringMode = "2";
                if (itmMisc.Cancel) stringMode = "13";
            }
            else if (itmMisc.Action == "Verified")
            {
                isSendToEmp = true;
                stringMode = "3";
                if (itmMisc.Cancel) stringMode = "14";
            }
            else if (itmMisc.Action == "Endorsed")
            {
                isSendToEmp = true;
                stringMode = "4";
                if (itmMisc.Cancel) stringMode = "15";
            }
            else if (itmMisc.Action == "Finalized")
            {
                isSendToEmp = true;
                stringMode = "5";
                if (itmMisc.Cancel) stringMode = "16";
            }
            else if (itmMisc.Action == "Approved")
            {
                stringMode = "6";
                if (itmMisc.Cancel) stringMode = "17";
                if (itmMisc.Withdraw) stringMode = "10";
            }
            else if (itmMisc.Action == "Rejected")
            {
                stringMode = "7";
                if (itmMisc.Cancel) stringMode = "18";
                if (itmMisc.Withdraw) stringMode = "11";
            }
            else if (itmMisc.Action == "AutoApproved")
            {
                stringMode = "8";
                if (itmMisc.Cancel) stringMode = "19";
            }

            // Looks for the mode-specific template under the application's physical path. When
            // that file does not exist, the name GetFileMailTemplate returns for an empty mode is
            // used instead.
            string path = itmMisc.ApplPhysicalPath + "eLeave\\Template\\Email\\";
            htmlFile = GetFileMailTemplate("LeaveMail", stringMode);
            if (!File.Exists(path + htmlFile)) htmlFile = GetFileMailTemplate("LeaveMail", "");

            StreamReader htmlStream = System.IO.File.OpenText(path + htmlFile);
            string htmlTxt = "";
            int count = 0;
            //read file line by line.
            while ((htmlTxt = htmlStream.ReadLine()) != null)
            {
                // SUBJECT: is only recognised on the first line and CC: only on the second;
                // anywhere else they fall through to the untagged branch. Tagged lines feed the
                // separate sections. Each section tag puts a marker into the main or CC body only
                // once, at the spot where its first line appeared, and the marker is replaced
                // later.
                if (count == 0 && htmlTxt.Trim().ToUpper().StartsWith("SUBJECT:"))
                {
                    Mail_Subject = htmlTxt.Replace("SUBJECT:", "").Trim();
                }
                else if (count == 1 && htmlTxt.Trim().ToUpper().StartsWith("CC:"))
                {
                    if (htmlTxt.Replace("CC:", "").Trim() != "")
                        hdlrControl.AddText(ref CCList_, htmlTxt.Replace("CC:", "").Trim(), ";");
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<LEAVEDETAIL>"))
                {
                    // <LEAVEDETAIL> lines feed both detail templates and mark both bodies.
                    // <LEAVEDETAILMAIN> and <LEAVEDETAILFORCC> each feed only one.
                    Mail_Detail2 += htmlTxt.Replace("<LEAVEDETAIL>", "").Trim();
                    Mail_Detail1 += htmlTxt.Replace("<LEAVEDETAIL>", "").Trim();
                    if (!Mail_Body.Contains("<LEAVEDETAILMAIN>")) Mail_Body += "<LEAVEDETAILMAIN>";
                    if (!Mail_OnLeaveNote.Contains("<LEAVEDETAILFORCC>")) Mail_OnLeaveNote += "<LEAVEDETAILFORCC>";
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<LEAVEDETAILMAIN>"))
                {
                    Mail_Detail2 += htmlTxt.Replace("<LEAVEDETAILMAIN>", "").Trim();
                    if (!Mail_Body.Contains("<LEAVEDETAILMAIN>")) Mail_Body += "<LEAVEDETAILMAIN>";
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<LEAVEDETAILFORCC>"))
                {
                    Mail_Detail1 += htmlTxt.Replace("<LEAVEDETAILFORCC>", "").Trim();
                    if (!Mail_OnLeaveNote.Contains("<LEAVEDETAILFORCC>")) Mail_OnLeaveNote += "<LEAVEDETAILFORCC>";
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<MAIN>"))
                {
                    // <MAIN> text goes only into the recipient body and <FORCC> text only into the
                    // CC body.
                    Mail_Body += htmlTxt.Replace("<MAIN>", "").Trim();
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<FORCC>"))
                {
                    Mail_OnLeaveNote += htmlTxt.Replace("<FORCC>", "").Trim();
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<SUPLINK>"))
                {
                    // <SUPLINK> lines form the link block that is filled per supervisor.
                    // <ONLEAVENOTE> lines form the footer that is only shown to flagged
                    // recipients.
                    Mail_SupLink += htmlTxt.Replace("<SUPLINK>", "").Trim();
                    if (!Mail_Body.Contains("<SUPLINK>")) Mail_Body += "<SUPLINK>";
                }
                else if (htmlTxt.Trim().ToUpper().StartsWith("<ONLEAVENOTE>"))
                {
                    Mail_Footer += htmlTxt.Replace("<ONLEAVENOTE>", "").Trim();
                    if (!Mail_Body.Contains("<ONLEAVENOTE>")) Mail_Body += "<ONLEAVENOTE>";
                }
                else
                {
                    // Untagged lines go into both the main and the CC bodies.
                    Mail_OnLeaveNote += htmlTxt.Trim();
                    Mail_Body += htmlTxt.Trim();
                }
                count++;
            }
            htmlStream.Close();
            htmlStream.Dispose();
            //---------------

            string empOnLeaveEmailList = "";
            // Administrator accounts send from the token's admin address: EmpNo "ADMIN" in any
            // case, exactly "ADMINISTRATOR", or IsProfileAdmin "1". Everyone else sends from their
            // own employee email address.
            if (itmToken.EmpNo.ToUpper() == "ADMIN" || itmToken.EmpNo == "ADMINISTRATOR" || itmToken.IsProfileAdmin == "1")
                EmailFrom = itmToken.AdmEMail;
            else
            {
                EmployeeItem supEmp = new EmployeeItem();
                oMisc = new MiscItem();
                oMisc.EmpNo = EmpNoApp;
                if (!adpEmployee.GetEmployeeData(oMisc, itmToken, ref supEmp))
                {
                    ErrMsg = adpEmployee.ErrMsg + "-07668"; return false;

                }
                if (supEmp != null)
                    EmailFrom = supEmp.EmailAcNo;
                oMisc = null; supEmp = null;
            }

            // Resolves each To employee code to an email address. The acting employee is skipped
            // unless the action is AutoApproved, and blanks and entries rejected by
            // CheckNoDuplicateString are skipped too. For supervisor actions, the code and address
            // are also stored by row for the per-recipient mails.
            int indEmpOnLeaveArrayCount = 0;
            string[] empOnLeaveArraySort = EmailList.Split(';');
            // One row per split entry, so unused rows keep a null code and are skipped later by
            // the IsNullOrEmpty checks.
            string[,] empOnLeaveArrayLogIn = new string[empOnLeaveArraySort.Length, 3];
            for (int i = 0; i < empOnLeaveArraySort.Length; i++)
            {
                if ((EmpNoApp != empOnLeaveArraySort[i] || itmMisc.Action == "AutoApproved") && empOnLeaveArraySort[i] != "")
                {
                    if (hdlrControl.CheckNoDuplicateString(empOnLeaveArraySort, empOnLeaveArraySort[i], i))
                    {
                        //get email
                        empOnLeaveEmailList = "";
                        EmployeeItem srcEmp4email = new EmployeeItem();
                        oMisc = new MiscItem();
                        oMisc.EmpNo = empOnLeaveArraySort[i];
                        if (!adpEmployee.GetEmployeeData(oMisc, itmToken, ref srcEmp4email))
                        {
                            ErrMsg = adpEmployee.ErrMsg + "-07698"; return false;
                        }
                        if (srcEmp4email != null)
                            empOnLeaveEmailList = srcEmp4email.EmailAcNo;
                        oMisc = null; srcEmp4email = null;

                        //---------------------Store To Array-------------
                        if (isSendToEmp)
                        {
                            empOnLeaveArrayLogIn[indEmpOnLeaveArrayCount, 0] = empOnLeaveArraySort[i];
                            empOnLeaveArrayLogIn[indEmpOnLeaveArrayCount, 1] = empOnLeaveEmailList;
                            indEmpOnLeaveArrayCount++;
                        }
                        hdlrControl.AddText(ref FromList, empOnLeaveEmailList, ";");// add emp in to email sent list               
                    }
                }
            }
            // CC employee codes, except the acting employee, are resolved to addresses and
            // appended to the CC address list.
            if (CCList != "")
            {
                string[] CCEmpOnLeaveArraySort = CCList.Split(';');
                for (int i = 0; i < CCEmpOnLeaveArraySort.Length; i++)
                {
                    if (EmpNoApp != CCEmpOnLeaveArraySort[i] && CCEmpOnLeaveArraySort[i] != "")
                    {
                        empOnLeaveEmailList = "";
                        EmployeeItem srcCCEmp4email = new EmployeeItem();
                        oMisc = new MiscItem();
                        oMisc.EmpNo = CCEmpOnLeaveArraySort[i];
                        if (!adpEmployee.GetEmployeeData(oMisc, itmToken, ref srcCCEmp4email))
                        {
                            ErrMsg = adpEmployee.ErrMsg + "-07738"; return false;
                        }
                        if (srcCCEmp4email != null)
                            empOnLeaveEmailList = srcCCEmp4email.EmailAcNo;
                        oMisc = null; srcCCEmp4email = null;

                        hdlrControl.AddText(ref CCList_, empOnLeaveEmailList, ";");// add emp in to email sent list     
                    }
                }
            }
            //remove dupicate, either SENDER emails or CC email

            empOnLeaveArraySort = FromList.Split(';');
            // Rebuilds the To list without blanks and repeats. The sender's own address is dropped
            // unless the action is AutoApproved.
            FromList = "";
            for (int i = 0; i < empOnLeaveArraySort.Length; i++)
            {
                if ((EmailFrom != empOnLeaveArraySort[i] || itmMisc.Action == "AutoApproved") && empOnLeaveArraySort[i] != "")
                {
                    if (hdlrControl.CheckNoDuplicateString(empOnLeaveArraySort, empOnLeaveArraySort[i], i))
                        hdlrControl.AddText(ref FromList, empOnLeaveArraySort[i], ";");
                }
            }
            // Rebuilds the CC list without the sender's address, blanks and repeats. Addresses
            // already found among the To entries are also dropped, so nobody receives both the
            // main mail and the CC mail.
            if (CCList_ != "")
            {
                string[] CCList_Array = CCList_.Split(';');
                CCList_ = "";
                for (int i = 0; i < CCList_Array.Length; i++)
                {
                    if (EmailFrom != CCList_Array[i] && CCList_Array[i] != "")
                    {
                        if (hdlrControl.CheckNoDuplicateString(CCList_Array, CCList_Array[i], i) &&
                            hdlrControl.CheckNoDuplicateString(empOnLeaveArraySort, CCList_Array[i], empOnLeaveArraySort.Length))
                            hdlrControl.AddText(ref CCList_, CCList_Array[i], ";");
                    }
                }
            }
            //------------------------------------
            if (EmailFrom == "")
            {
                // Fails before anything is sent when there is no sender address, or when both the
                // To and the CC lists ended up empty.
                ErrMsg = "Mail FROM can't be empty.";
                return false;
            }
            else if (FromList == "" && CCList_ == "")
            {
                ErrMsg = "Mail TO can't be empty.";
                return false;
            }
            //-------------(Update Link)---------
            if (isSendToEmp)
            {
                // Builds the per-supervisor query string used in the mail links. "&" in the
                // company name becomes "-n-" so it cannot split the query; "A&B" becomes "A-n-B".
                // OldLogin "1" adds the "&link=1" prefix.
                string GroupParamsToken = "";
                string GroupParams = "";
                string empPassword = "";
                string company = LoginSession.Company;
                if (company.Contains("&")) company = company.Replace("&", "-n-");
                if (LoginSession.OldLogin == "1") GroupParamsToken = "&link=1";
                for (int i = 0; i < empOnLeaveArrayLogIn.GetLength(0); i++)
                {
                    if (!string.IsNullOrEmpty(empOnLeaveArrayLogIn[i, 0]))
                    {
                        // GetEmpPwd sets its own ErrMsg, so only a code suffix is appended here.
                        if (!GetEmpPwd(itmToken, empOnLeaveArrayLogIn[i, 0], out empPassword))
                        {
                            ErrMsg += "-07821";
                            return false;
                        }
                        GroupParams = GroupParamsToken + "&emp=" + empOnLeaveArrayLogIn[i, 0] + "&company=" + company;
                        GroupParams += "&logcompany=" + company + "&logperiod=" + Period + "&logcycle=" + LoginSession.Cycle + "&p=" + empPassword;
                        // The stored string has the form
                        // "&emp=S01&company=C1&logcompany=C1&logperiod=<Period>&logcycle=<Cycle>&p=<empPassword>"
                        // and is appended to every link for that recipient.
                        empOnLeaveArrayLogIn[i, 2] = GroupParams;
                    }
                }
            }
            //----------Balance----------
            oMisc = new MiscItem();
            oMisc.Date = Date;
            // The balance year and month come from the leave start date through GetYearMonth and
            // then GetEntMonth. DecYtdMail "1" then forces month "12".
            if (!GetYearMonth(ref Year, ref Month, ref Date1, ref Date4, oMisc, itmToken, srcLvCode, srcEmp))
            {
                ErrMsg += "-07841";
                return false;
            }
            if (!GetEntMonth(ref Month, oMisc, itmToken, srcLvCode, srcEmp))
            {
                ErrMsg += "-07847";
                return false;
            }
            if (itmToken.DecYtdMail == "1") Month = "12";

            string BeforeBal = "";
            EmpLvtxAdapter.Parameter prmEmpLvtx = new EmpLvtxAdapter.Parameter();
            prmEmpLvtx.Field = EmpLvtxAdapter.Field.EntitleBal;
            prmEmpLvtx.Query.EmpNo = EmpNo;
            prmEmpLvtx.Query.LeaveCode = LvCode;
            prmEmpLvtx.Query.Year = Year;
            prmEmpLvtx.Query.Month = Month;
            DataTable tbEmpLvtx = new DataTable();
            if (!adpEmpLvtx.Open(ref tbEmpLvtx, prmEmpLvtx))
            {
                ErrMsg = adpEmpLvtx.ErrMsg + "-07868"; return false;
            }
            // TXBALANCE from the entitlement row is the stored balance. Without such a row, OIL
            // codes fall back to CalculateOIL and GetOilBalance from Date1, but only when
            // ShowOilMailBal is "1" and LvCode is in the comma list OILLvCode. Otherwise both
            // balances stay empty.
            if (tbEmpLvtx.Rows.Count > 0)
            {
                BeforeBal = tbEmpLvtx.Rows[0]["TXBALANCE"].ToString().Trim();
                CurrentBal = tbEmpLvtx.Rows[0]["TXBALANCE"].ToString().Trim();
            }
            else if (itmToken.ShowOilMailBal == "1" && itmToken.OILLvCode != "" && Str.Contains(itmToken.OILLvCode, LvCode, ','))
            {
                if (!CalculateOIL(itmToken, srcLvCode, srcEmp, Year))
                {
                    ErrMsg += "-07887";
                    return false;
                }
                oMisc = new MiscItem();
                oMisc.EmpNo = srcEmp.EmpNo;
                oMisc.LeaveCode = srcLvCode.Code;
                oMisc.Date = Date1;
                double oilBalance = 0d;
                if (!GetOilBalance(itmToken, oMisc, out oilBalance))
                {
                    ErrMsg += "-07898";
                    return false;
                }
                BeforeBal = oilBalance.ToString();
                CurrentBal = oilBalance.ToString();
            }
            tbEmpLvtx.Clear(); tbEmpLvtx.Dispose();

            string CurrentBal4WebLink = "";
            // Works out the balance before and after from the stored balance. Day and Hour must
            // parse as decimals. With stored 8, Day 2 and Hour 0, AutoApproved or Approved give
            // before 10 and after 8. A Finalized or other supervisor action gives after 6.
            // Approved with Cancel sets before to 6, then the Cancel line gives after 8. Withdraw
            // and Rejected keep the stored value as after.
            if (BeforeBal != "")
            {
                if (itmMisc.Action == "AutoApproved")
                {
                    CurrentBal4WebLink = BeforeBal;
                    BeforeBal = Convert.ToString(Convert.ToDecimal(BeforeBal) + Convert.ToDecimal(Day) + Convert.ToDecimal(Hour));
                }
                else if (itmMisc.Withdraw)
                    CurrentBal4WebLink = BeforeBal;
                else if (itmMisc.Action == "Approved" || itmMisc.Action == "Rejected")
                {
                    CurrentBal4WebLink = BeforeBal;
                    if (itmMisc.Cancel)
                    {
                        if (itmMisc.Action == "Approved")
                            BeforeBal = Convert.ToString(Convert.ToDecimal(BeforeBal) - Convert.ToDecimal(Hour) - Convert.ToDecimal(Day));
                    }
                    else
                    {
                        if (itmMisc.Action == "Approved")
                            BeforeBal = Convert.ToString(Convert.ToDecimal(BeforeBal) + Convert.ToDecimal(Hour) + Convert.ToDecimal(Day));
                    }
                }
                else
                    CurrentBal4WebLink = Convert.ToString(Convert.ToDecimal(BeforeBal) - Convert.ToDecimal(Hour) - Convert.ToDecimal(Day));
                // Cancel always recomputes the after value from the before value plus Day and
                // Hour, overriding the branch above.
                if (itmMisc.Cancel)
                    CurrentBal4WebLink = Convert.ToString(Convert.ToDecimal(BeforeBal) + Convert.ToDecimal(Day) + Convert.ToDecimal(Hour));
            }

            string action = "";
            // Final actions read like "Leave Application has been Approved"; supervisor steps read
            // like "Pending for Leave Application". Cancel and Withdraw swap in "Cancelation" and
            // "Withdrawal".
            if (itmMisc.Action == "AutoApproved" || itmMisc.Action == "Approved" || itmMisc.Action == "Rejected")
            {
                if (itmMisc.Cancel) action = "Leave Cancelation has been " + itmMisc.Action;
                else if (itmMisc.Withdraw) action = "Leave Withdrawal has been " + itmMisc.Action;
                else action = "Leave Application has been " + itmMisc.Action;
            }
            else
            {
                if (itmMisc.Cancel) action = itmMisc.Action + " for Leave Cancelation";
                else if (itmMisc.Withdraw) action = itmMisc.Action + " for Leave Withdrawal";
                else action = itmMisc.Action + " for Leave Application";
            }

            //----------Leave Detail----------
            LeaveTrxAdapter.Parameter prmLeaveTrx = new LeaveTrxAdapter.Parameter();
            // One detail copy per transaction row of the record, in date order. Each pass appends
            // a fresh copy of the template and then replaces the placeholders in the whole string.
            // Earlier copies are already filled, so only the new copy changes. No rows leave both
            // detail sections empty.
            prmLeaveTrx.Query.Id = itmMisc.ID;
            prmLeaveTrx.OrderBy = LeaveTrxAdapter.OrderBy.Date;
            DataTable tbLeaveTrx = new DataTable();
            if (!adpLeaveTrx.Open(ref tbLeaveTrx, prmLeaveTrx))
            {
                ErrMsg = adpLeaveTrx.ErrMsg + "-07981"; return false;
            }
            string Mail_Detail2Tpl = Mail_Detail2;
            string Mail_Detail1Tpl = Mail_Detail1;
            Mail_Detail2 = "";
            Mail_Detail1 = "";
            foreach (DataRow DRTrx in tbLeaveTrx.Rows)
            {
                Mail_Detail2 += Mail_Detail2Tpl;
                Mail_Detail1 += Mail_Detail1Tpl;
                Mail_Detail2 = Mail_Detail2.Replace("<#DETAIL_LEAVE_CODE>", DRTrx["LEAVE_CODE"].ToString().Trim());
                Mail_Detail2 = Mail_Detail2.Replace("<#DETAIL_DATE>", DateUtil.GetDateStr(DRTrx["DATE"].ToString().Trim()));
                Mail_Detail2 = Mail_Detail2.Replace("<#DETAIL_HOUR>", DRTrx["HOUR"].ToString().Trim());
                Mail_Detail2 = Mail_Detail2.Replace("<#DETAIL_DAY>", DRTrx["DAY"].ToString().Trim());
                Mail_Detail2 = Mail_Detail2.Replace("<#DETAIL_AMPM>", DRTrx["AM_PM"].ToString().Trim());
                Mail_Detail1 = Mail_Detail1.Replace("<#DETAIL_LEAVE_CODE>", DRTrx["LEAVE_CODE"].ToString().Trim());
                Mail_Detail1 = Mail_Detail1.Replace("<#DETAIL_DATE>", DateUtil.GetDateStr(DRTrx["DATE"].ToString().Trim()));
                Mail_Detail1 = Mail_Detail1.Replace("<#DETAIL_HOUR>", DRTrx["HOUR"].ToString().Trim());
                Mail_Detail1 = Mail_Detail1.Replace("<#DETAIL_DAY>", DRTrx["DAY"].ToString().Trim());
                Mail_Detail1 = Mail_Detail1.Replace("<#DETAIL_AMPM>", DRTrx["AM_PM"].ToString().Trim());
            }
            prmLeaveTrx = null;
            tbLeaveTrx.Clear(); tbLeaveTrx.Dispose();

            //----------Sent Email----------
            bool flag = true;
            // The subject only supports the action, employee, department, section and leave
            // placeholders; balance, dates and remarks are not filled there.
            Mail_Subject = Mail_Subject.Replace("<#ACTION>", action);
            Mail_Subject = Mail_Subject.Replace("<#EMP_NO>", EmpNo);
            Mail_Subject = Mail_Subject.Replace("<#EMP_NAME>", EmpName);
            Mail_Subject = Mail_Subject.Replace("<#EMP_ALIAS>", EmpAlias);
            Mail_Subject = Mail_Subject.Replace("<#DEPARTMENT_CODE>", DeptCode);
            Mail_Subject = Mail_Subject.Replace("<#DEPARTMENT_DESC>", DeptDesc);
            Mail_Subject = Mail_Subject.Replace("<#SECTION_CODE>", SectCode);
            Mail_Subject = Mail_Subject.Replace("<#SECTION_DESC>", SectDesc);
            Mail_Subject = Mail_Subject.Replace("<#LEAVE_CODE>", LvCode);
            Mail_Subject = Mail_Subject.Replace("<#LEAVE_DESC>", LvDesc);

            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#ACTION>", action);
            // The detail rows are inserted before the field placeholders are replaced, so
            // placeholders such as <#EMP_NO> inside detail lines are filled as well.
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<LEAVEDETAILFORCC>", Mail_Detail1);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#EMP_NO>", EmpNo);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#EMP_NAME>", EmpName);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#EMP_ALIAS>", EmpAlias);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#DEPARTMENT_CODE>", DeptCode);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#DEPARTMENT_DESC>", DeptDesc);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#SECTION_CODE>", SectCode);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#SECTION_DESC>", SectDesc);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#LEAVE_CODE>", LvCode);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#LEAVE_DESC>", LvDesc);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#COMPANY_CODE>", LoginSession.Company);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#PERIOD>", LoginSession.Period);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#DATEAPPLIED>", SendDate);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#SENTTIME>", DateTime.Now.ToShortTimeString().Trim());
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#START_DATE>", Date);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#END_DATE>", Date2);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#DAY>", Day);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#HOUR>", Hour);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#AMPM>", AmPm);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#BALANCE_AFTER>", CurrentBal4WebLink);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#BALANCE_BEFORE>", BeforeBal);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#CURRENT_BALANCE>", CurrentBal);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#REMARKS>", Remarks);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#REMARKSFROMSUP>", Remarks2);
            Mail_OnLeaveNote = Mail_OnLeaveNote.Replace("<#REFERENCE>", Ref);

            // The main body gets the same replacements as the CC body. The <SUPLINK> and
            // <ONLEAVENOTE> markers are left for the send step.
            Mail_Body = Mail_Body.Replace("<#ACTION>", action);
            Mail_Body = Mail_Body.Replace("<LEAVEDETAILMAIN>", Mail_Detail2);
            Mail_Body = Mail_Body.Replace("<#EMP_NO>", EmpNo);
            Mail_Body = Mail_Body.Replace("<#EMP_NAME>", EmpName);
            Mail_Body = Mail_Body.Replace("<#EMP_ALIAS>", EmpAlias);
            Mail_Body = Mail_Body.Replace("<#DEPARTMENT_CODE>", DeptCode);
            Mail_Body = Mail_Body.Replace("<#DEPARTMENT_DESC>", DeptDesc);
            Mail_Body = Mail_Body.Replace("<#SECTION_CODE>", SectCode);
            Mail_Body = Mail_Body.Replace("<#SECTION_DESC>", SectDesc);
            Mail_Body = Mail_Body.Replace("<#LEAVE_CODE>", LvCode);
            Mail_Body = Mail_Body.Replace("<#LEAVE_DESC>", LvDesc);
            Mail_Body = Mail_Body.Replace("<#COMPANY_CODE>", LoginSession.Company);
            Mail_Body = Mail_Body.Replace("<#PERIOD>", LoginSession.Period);
            Mail_Body = Mail_Body.Replace("<#DATEAPPLIED>", SendDate);
            Mail_Body = Mail_Body.Replace("<#SENTTIME>", DateTime.Now.ToShortTimeString().Trim());
            Mail_Body = Mail_Body.Replace("<#START_DATE>", Date);
            Mail_Body = Mail_Body.Replace("<#END_DATE>", Date2);
            Mail_Body = Mail_Body.Replace("<#DAY>", Day);
            Mail_Body = Mail_Body.Replace("<#HOUR>", Hour);
            Mail_Body = Mail_Body.Replace("<#AMPM>", AmPm);
            Mail_Body = Mail_Body.Replace("<#BALANCE_AFTER>", CurrentBal4WebLink);
            Mail_Body = Mail_Body.Replace("<#BALANCE_BEFORE>", BeforeBal);
            Mail_Body = Mail_Body.Replace("<#CURRENT_BALANCE>", CurrentBal);
            Mail_Body = Mail_Body.Replace("<#REMARKS>", Remarks);
            Mail_Body = Mail_Body.Replace("<#REMARKSFROMSUP>", Remarks2);
            Mail_Body = Mail_Body.Replace("<#REFERENCE>", Ref);

            // One parameter object is reused for every send; only To and Body change between
            // mails. The log marks the action with "-C" for Cancel and "-W" for Withdraw. Server,
            // port, SSL and login settings come from GetMailConfigItem.
            Email.Parameter prmEmail = new Email.Parameter();
            prmEmail.DbConn = DbConn;
            prmEmail.IsSaveLog = true;
            prmEmail.Log.Action = itmMisc.Page;
            prmEmail.Log.Trans = itmMisc.Action;
            if (itmMisc.Cancel) prmEmail.Log.Trans += "-C";
            if (itmMisc.Withdraw) prmEmail.Log.Trans += "-W";
            prmEmail.Log.Category = "eLeave";
            prmEmail.Log.EmpNo = EmpNo;
            prmEmail.Log.LeaveCode = LvCode;
            prmEmail.Log.StartDate = Lorrerex.eSolution.Class.Extensions.ToDateTime(Date).ToString("yyyy-MM-dd");
            prmEmail.Log.IP = itmMisc.IpAddress;
            Email oEmail = new Email(prmEmail);
            Email.EmailConfigItem src_Mail = oEmail.GetMailConfigItem();
            prmEmail.MailServerIP = src_Mail.MailServerIP;
            prmEmail.MailServerPort = src_Mail.MailServerPort;
            prmEmail.EnableSSL = src_Mail.EnableSSL;
            prmEmail.EnableAuthentication = src_Mail.Authetication;
            prmEmail.LoginId = src_Mail.LoginId;
            prmEmail.LoginName = src_Mail.LoginName;
            prmEmail.LoginPwd = src_Mail.Password;
            prmEmail.From = EmailFrom;
            prmEmail.Subject = Mail_Subject;

            if (isSendToEmp)
            {
                string strDomain = "";
                string strDomain2 = "";
                string Domain2 = "";
                string company = LoginSession.Company;
                if (company.Contains("&")) company = company.Replace("&", "-n-");
                // GetMailServerDomain fills the two base domains. The plain link placeholders use
                // strDomain and the "2" variants use strDomain2.
                GetMailServerDomain(itmToken, itmConfig, ref Domain2, ref strDomain, ref strDomain2);
                for (int j = 0; j < empOnLeaveArrayLogIn.GetLength(0); j++)
                {
                    if (!string.IsNullOrEmpty(empOnLeaveArrayLogIn[j, 0]))
                    {
                        // With ADSignOn "1", the link goes to the AD login page for the company.
                        // Otherwise Login.aspx gets "?empid=" followed by the stored parameters.
                        // Since those parameters begin with "&", empid itself is empty and emp,
                        // company and the rest arrive as separate query values.
                        string MyUrl = "/" + PathUtil.GetSolutionName() + "/Login.aspx";
                        if (!string.IsNullOrEmpty(itmConfig.ADSignOn) && itmConfig.ADSignOn == "1")
                            MyUrl = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + company + "&eapplication=eLeave&goto=SupInbox";
                        else
                            MyUrl = MyUrl + "?empid=" + empOnLeaveArrayLogIn[j, 2] + "&goto=Lv-CheckLeave";

                        string emailContent = Mail_SupLink.Replace("<#QLINK>", strDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1&access=Supervisor" + empOnLeaveArrayLogIn[j, 2]);
                        emailContent = emailContent.Replace("<#ALINK>", strDomain + MyUrl);
                        emailContent = emailContent.Replace("<#APPROVELINK>", strDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve&access=sup" + empOnLeaveArrayLogIn[j, 2]);
                        emailContent = emailContent.Replace("<#REJECTLINK>", strDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject&access=sup" + empOnLeaveArrayLogIn[j, 2]);

                        emailContent = emailContent.Replace("<#QLINK2>", strDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1&access=Supervisor" + empOnLeaveArrayLogIn[j, 2]);
                        emailContent = emailContent.Replace("<#ALINK2>", strDomain2 + MyUrl);
                        emailContent = emailContent.Replace("<#APPROVELINK2>", strDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve&access=sup" + empOnLeaveArrayLogIn[j, 2]);
                        emailContent = emailContent.Replace("<#REJECTLINK2>", strDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject&access=sup" + empOnLeaveArrayLogIn[j, 2]);

                        string bodyContent = Mail_Body.Replace("<SUPLINK>", emailContent);
                        // The on-leave footer is only inserted for recipients found in
                        // empOnLeaveArray whose note flag is true. For everyone else the marker is
                        // removed.
                        int checkEmpNoOnLeave = Array.IndexOf(empOnLeaveArray, empOnLeaveArrayLogIn[j, 0]);
                        if (checkEmpNoOnLeave != -1)
                        {
                            if (empOnLeaveNoteArray[checkEmpNoOnLeave])
                                bodyContent = bodyContent.Replace("<ONLEAVENOTE>", Mail_Footer);
                            else bodyContent = bodyContent.Replace("<ONLEAVENOTE>", "");
                        }
                        else bodyContent = bodyContent.Replace("<ONLEAVENOTE>", "");

                        prmEmail.Body = bodyContent;
                        prmEmail.To = empOnLeaveArrayLogIn[j, 1];
                        // A failed send keeps the loop going. ErrMsg holds the last failure and
                        // the method's result becomes false.
                        if (!oEmail.Send(prmEmail))
                        {
                            ErrMsg = oEmail.ErrMsg + "-08173";
                            flag = false;
                        }
                    }
                }
            }
            else
            {
                // Final actions send one mail to the whole To list, with no links and no on-leave
                // footer.
                Mail_Body = Mail_Body.Replace("<SUPLINK>", "");
                Mail_Body = Mail_Body.Replace("<ONLEAVENOTE>", "");
                prmEmail.Body = Mail_Body;
                prmEmail.To = FromList;
                if (!oEmail.Send(prmEmail))
                {
                    ErrMsg = oEmail.ErrMsg + "-08191";
                    flag = false;
                }
            }
            // The CC mail uses the CC body without links. "-cc" is appended to the log transaction
            // and ForCc is set; this happens after the main sends, so they are logged without it.
            if (CCList_ != "")
            {
                prmEmail.To = CCList_;
                prmEmail.Body = Mail_OnLeaveNote;
                prmEmail.Log.Trans += "-cc";
                prmEmail.Log.ForCc = true;
                if (!oEmail.Send(prmEmail))
                {
                    ErrMsg = oEmail.ErrMsg + "-08204";
                    flag = false;
                }
            }
            // True only when every attempted send succeeded.
            return flag;
        }
    }
}
