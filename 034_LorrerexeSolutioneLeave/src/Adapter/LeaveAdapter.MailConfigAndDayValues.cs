/*
 * Sends the leave carry-forward notification email and computes the per-day values that leave
 * rules need. The email path runs GetMailConfig first, which fills the shared fields
 * sMailServerIP, sDomain, bAuthetication, sLoginId and sPassword that the Email object later
 * reads. It then fills an HTML template and inserts the list built by GetEmpCarryForwardList.
 * CheckSatPayGrp, IncPh, EmateIncPH and CheckSftMapDay return false only when a table read fails,
 * and report their day value through an out or ref double. ReSetAdjuEmpEnt totals approved
 * adjustments by type and writes them into the yearly entitlement row, updating it if it exists
 * and inserting it otherwise.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        #region Email sending for leave carry forward
        /// <summary>
        /// Returns false at the first failing step. ErrMsg is set here from the parameter or mail
        /// object, or by the called helper. sPath is joined directly to the template file name, so
        /// it must already end with a path separator.
        /// </summary>
        public bool SendMailLeaveCarryForward(ref DbConnect DbConn, bool bWithTrans, string sPath, string sEmpNo, LoginToken tokenLogin)
        {
            #region Retrieve Domain / SMTP Server
            // This must run before the Email object is built, because it fills the SMTP server and
            // authentication fields that the constructor reads.
            bool bResult = GetMailConfig(ref DbConn, bWithTrans);
            if (!bResult)
                return false;
            #endregion

            #region Get data
            string sEmpAlias = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, sEmpNo, "EMP_ALIAS", sEmpNo);
            string sEmpDept = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, "", "DEPARTMENT_CODE", sEmpNo);
            string sEmpEmailAddr = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, "", "EMAIL_AC_NO", sEmpNo);
            string ccAddr = string.Empty;
            // The hr_email parameter becomes the To address. If no such row exists, ccAddr stays
            // empty, so the mail is built with an empty recipient.
            bResult = adpParameter.OpenTableParameter(ref DbConn, bWithTrans, "drESetup0", "eLeave", "Param ='hr_email'");
            if (!bResult)
            {
                ErrMsg = adpParameter.ErrMsg;
                return false;
            }

            if (DbConn.dbDataSet.Tables["drESetup0"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["drESetup0"].Rows[0];
                ccAddr = dr["value"].ToString().Trim();
            }
            DbConn.dbDataSet.Tables["drESetup0"].Dispose();
            #endregion

            #region Logic
            // The template is read line by line. A first line starting with "SUBJECT:" gives the
            // subject, and a second line starting with "CC:" gives the CC list. Every other line
            // goes into the body.
            System.IO.StreamReader sr = System.IO.File.OpenText(sPath + "LeaveCarryForward.html");
            string sLine = string.Empty;
            string sMessage = string.Empty;
            string sSubject = string.Empty;
            string toAddr = string.Empty;
            string fromAddr = string.Empty;
            string ccAddr2 = string.Empty;
            int i = 0;
            while ((sLine = sr.ReadLine()) != null)
            {
                if (i == 0 && sLine.Trim().ToUpper().StartsWith("SUBJECT:"))
                    sSubject = sLine.Trim().ToUpper().Replace("SUBJECT:", "").Trim(); //file first line is the subject
                else if (i == 1 && sLine.Trim().ToUpper().StartsWith("CC:"))
                    ccAddr2 = sLine.Trim().ToUpper().Replace("CC:", "").Trim();
                else
                    sMessage = sMessage + sLine.Trim();
                i++;
            }
            sr.Close();
            // Only the subject gets the department placeholder. The body gets the employee list
            // through <#LIST>.
            sSubject = sSubject.Replace("<#EMP_NO>", sEmpNo);
            sSubject = sSubject.Replace("<#EMP_ALIAS>", sEmpAlias);
            sSubject = sSubject.Replace("<#EMP_DEPT>", sEmpDept);
            #endregion

            #region Get Employees Leave Carry Forward
            string sList = "";
            // The list is built after the template is read. If it fails, no mail is sent.
            bResult = GetEmpCarryForwardList(ref DbConn, sEmpNo, tokenLogin, out sList);
            if (!bResult)
                return false;

            sMessage = sMessage.Replace("<#EMP_NO>", sEmpNo);
            sMessage = sMessage.Replace("<#EMP_ALIAS>", sEmpAlias);
            sMessage = sMessage.Replace("<#LIST>", sList);
            #endregion

            #region From/To email address
            // The HR address is the recipient and the employee's own address is the sender.
            if (ccAddr != "")
                toAddr = ccAddr;

            fromAddr = sEmpEmailAddr;

            if (toAddr.EndsWith(";")) toAddr = toAddr.Substring(0, toAddr.Length - 1);
            if (fromAddr.EndsWith(";")) fromAddr = fromAddr.Substring(0, fromAddr.Length - 1);
            if (ccAddr2.EndsWith(";")) ccAddr2 = ccAddr2.Substring(0, ccAddr2.Length - 1);
            #endregion

            #region Send Email
            // Server and authentication values come from the fields that GetMailConfig filled
            // earlier in this call.
            Email mMail = new Email(sMailServerIP, "", toAddr, fromAddr, ccAddr2, sSubject, sMessage, bAuthetication, sLoginId, sPassword);
            bResult = mMail.Send();
            if (!bResult)
            {
                ErrMsg = mMail.ErrMsg;
                return false;
            }
            #endregion

            return true;
        }

        #region Message
        /// <summary>
        /// Splits the rows from OpenTableEmployeeEmpLvtx into two HTML sections at a balance of 7
        /// days. Aliases are HTML-encoded and balances are written as read. sList is always
        /// assigned, even on failure, because it is an out parameter.
        /// </summary>
        public bool GetEmpCarryForwardList(ref DbConnect DbConn, string sEmpNo, LoginToken tokenLogin, out string sList)
        {
            sList = "";
            string sList1 = "<br><u>Less than or equal to 7 days :</u><br>";
            string sList2 = "<br><u>More than 7 days :</u><br>";

            #region Retrieve employees under same HOD
            DataTable tblSource = new DataTable();

            bool bResult = OpenTableEmployeeEmpLvtx(ref DbConn, sEmpNo, tokenLogin, ref tblSource, 1);
            if (!bResult)
                return false;

            foreach (DataRow dr in tblSource.Rows)
            {
                if (Convert.ToDouble(dr["TxBalance"].ToString().Trim()) <= 7)
                    sList1 += System.Web.HttpUtility.HtmlEncode(dr["Emp_Alias"].ToString().Trim()) + " - " + dr["TxBalance"].ToString().Trim() + " days <br>";
                else
                    sList2 += System.Web.HttpUtility.HtmlEncode(dr["Emp_Alias"].ToString().Trim()) + " - " + dr["TxBalance"].ToString().Trim() + " days <br>";
            }

            // A section still equal to its header string had no rows and is dropped. If both are
            // empty, sList is "", so <#LIST> is replaced by nothing.
            if (sList1 == "<br><u>Less than or equal to 7 days :</u><br>" && sList2 == "<br><u>More than 7 days :</u><br>")
                sList = "";
            else if (sList1 == "<br><u>Less than or equal to 7 days :</u><br>") //checking some members exists in the range
                sList = sList2;
            else if (sList2 == "<br><u>More than 7 days :</u><br>")
                sList = sList1;
            else
                sList = (sList1 + sList2);
            #endregion
            return true;
        }
        #endregion

        #region Email Configuration
        /// <summary>
        /// Server and domain come from LoginSession when both are set. Otherwise they come from the
        /// first ESetup2 row, and with no row they keep whatever values they held before.
        /// Authentication values come from the ESetup0 parameter rows.
        /// </summary>
        public bool GetMailConfig(ref DbConnect DbConn, bool bWithTrans)
        {
            bool bResult = false;

            #region Retrieve Domain / SMTP Server
            if (String.IsNullOrEmpty(LoginSession.SMTPServer) || String.IsNullOrEmpty(LoginSession.Domain))
            {
                DataTable tbESetup2 = new DataTable();
                bResult = OpenTableESetup2(ref DbConn, ref tbESetup2, 1);
                if (!bResult) return false;

                if (tbESetup2.Rows.Count > 0)
                {
                    DataRow dr = tbESetup2.Rows[0];
                    sMailServerIP = dr["SMTP_ADD"].ToString().Trim();
                    sDomain = dr["DOMAIN"].ToString().Trim();
                }
                tbESetup2.Dispose();
            }
            else
            {
                sMailServerIP = LoginSession.SMTPServer;
                sDomain = LoginSession.Domain;
            }
            #endregion

            #region Email Configuration


            DataTable tbESetup0 = new DataTable();
            bResult = OpenTableESetup0(ref DbConn, ref tbESetup0, 1);
            if (!bResult)
                return false;

            // Every parameter row is scanned, so a later duplicate smtp_auth_id or smtp_auth_pwd
            // overwrites an earlier one. bAuthetication is only ever set to true here, never back
            // to false.
            for (int i = 0; i < tbESetup0.Rows.Count; i++)
            {
                DataRow dr = tbESetup0.Rows[i];
                if (dr["PARAM"].ToString().Trim() == "smtp_auth" && dr["VALUE"].ToString().Trim() == "1")
                    bAuthetication = true;
                if (dr["PARAM"].ToString().Trim() == "smtp_auth_id")
                    sLoginId = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "smtp_auth_pwd")
                    sPassword = dr["VALUE"].ToString().Trim();
            }
            tbESetup0.Dispose();

            #endregion
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// The out value is -1 when no Saturday rule applies, 1 for a full day and 0.5 for a half
        /// day. Leave with method "C" returns at once with -1.
        /// </summary>
        public bool CheckSatPayGrp(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, string sEntpSubSql, DateTime dtDate, LeaveClass objLeaveClass, out double dSatChekPayGrp)
        {
            dSatChekPayGrp = -1;

            if (objLeaveClass.lblMethod == "C")
            {
                return true;
            }

            // Applies only when PayGrpAppLv is 1, 2 or 3 and the date is a Saturday.
            // DayOfWeek.ToString gives the English enum name whatever the culture.
            if ((ELeaveSession.PayGrpAppLv == "1" || ELeaveSession.PayGrpAppLv == "2" || ELeaveSession.PayGrpAppLv == "3") && dtDate.DayOfWeek.ToString() == "Saturday")
            {
                //check whether employee is on 5.5 days paygrp
                string sPayGrp = "";
                bool bResult = OpenTableEmployee(ref DbConn, sEmpNo, ref sPayGrp, 1);
                if (!bResult)
                    return false;

                // Mode "3" applies the rule to every employee. Modes "1" and "2" apply it only to
                // the 5.5DAYS pay group.
                if (sPayGrp.Trim() == "5.5DAYS" || ELeaveSession.PayGrpAppLv == "3")
                {
                    //check whether emp workcode = 'H'
                    DataTable tblEmpCld = new DataTable();
                    bResult = OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(dtDate.ToString().Trim()), ref tblEmpCld, 1);
                    if (!bResult)
                        return false;

                    if (tblEmpCld.Rows.Count > 0)
                    {
                        DataRow drEmpCld = tblEmpCld.Rows[0];
                        // The value changes only when the employee calendar marks this Saturday
                        // with work code H. Otherwise it stays -1.
                        if (drEmpCld["WORKCODE"].ToString().Trim() == "H")
                        {
                            //get Alt Sat off day
                            DataTable tblLeaveSet = new DataTable();
                            bResult = OpenTableLeaveSet(ref DbConn, DateUtil.GetAdsDate(dtDate.ToString().Trim()), ref tblLeaveSet, 2);
                            if (!bResult)
                                return false;

                            if (tblLeaveSet.Rows.Count > 0)
                            {
                                DataRow drLeaveSet = tblLeaveSet.Rows[0];
                                // An alternate Saturday off counts as 1. Otherwise the leave
                                // code's SELECTED flag decides: "Y" gives 1 and anything else
                                // gives 0.5. If no code row is found, the value stays -1.
                                if (drLeaveSet["ALTERNATE"].ToString().Trim() == "Y")
                                {
                                    dSatChekPayGrp = 1;
                                }
                                else
                                {
                                    DataTable tblCode = new DataTable();
                                    bResult = OpenTableCode(ref DbConn, "", sLeaveCode, "", "", sEntpSubSql, ref tblCode, 25);
                                    if (!bResult)
                                        return false;

                                    if (tblCode.Rows.Count > 0)
                                    {
                                        DataRow drLeaveCode = tblCode.Rows[0];
                                        if (drLeaveCode["SELECTED"].ToString().Trim() == "Y")
                                            dSatChekPayGrp = 1;
                                        else
                                            dSatChekPayGrp = 0.5;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The conditions group as (EMATE with EMateIncPH 1–3) or (leave code in the comma list
        /// PHInclude), because &amp;&amp; binds tighter than ||. workDay stays 0 when neither holds
        /// or the date is not a public holiday.
        /// </summary>
        public bool IncPh(ref DbConnect dbConn, string empNo, string leaveCode, DateTime date, ref double workDay)
        {
            workDay = 0;
            if ((ELeaveSession.EMateIncPH == "1" || ELeaveSession.EMateIncPH == "2" || ELeaveSession.EMateIncPH == "3") && leaveCode == "EMATE"
                || ELeaveSession.PHInclude != "" && Str.Contains(ELeaveSession.PHInclude, leaveCode, ','))
            {
                DataTable tblPublic = new DataTable();
                string sEntpSubSql = string.Empty;
                string sDate = date.ToShortDateString();
                // A row in the public holiday table for this date means the holiday counts toward
                // the leave.
                if (!OpenTablePublic(ref dbConn, DateUtil.GetAdsDate(sDate), sEntpSubSql.Replace("'", "''"), ref tblPublic, 1))
                    return false;

                if (tblPublic.Rows.Count > 0)
                {
                    // With EMATE mode 2 or 3, or PhIncludeMth 2 or 3 for listed codes, the day
                    // takes its value from the employee calendar work code. Without a calendar row
                    // it falls back to 1, as do all other modes. Example: EMateIncPH "1" on a
                    // public holiday gives 1.
                    if ((ELeaveSession.EMateIncPH == "2" || ELeaveSession.EMateIncPH == "3") && leaveCode == "EMATE" ||
                      (ELeaveSession.PHInclude != "" && Str.Contains(ELeaveSession.PHInclude, leaveCode, ',') && (ELeaveSession.PhIncludeMth == "2" || ELeaveSession.PhIncludeMth == "3")))
                    {
                        DataTable tblEmpCld = new DataTable();
                        if (!OpenTableEmpCld(ref dbConn, empNo, DateUtil.GetAdsDate(sDate), ref tblEmpCld, 1))
                            return false;

                        if (tblEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = tblEmpCld.Rows[0];
                            // Returns immediately with the work code's value, which can be any
                            // value GetWorkCodeValue yields, not only 0 or 1.
                            workDay = GetWorkCodeValue(dr["WORKCODE"].ToString().Trim());
                            return true;
                        }
                        tblEmpCld.Clear();
                        tblEmpCld.Dispose();
                    }

                    workDay = 1;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles EMATE only. The result is -1 when the rule does not apply or the date is not a
        /// public holiday. It is 0 when mode 2 or 3 and the calendar work code value is 0, and 1 in
        /// all other holiday cases. Unlike IncPh, it never passes through other work code values.
        /// </summary>
        public bool EmateIncPH(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, DateTime dDate, ref double dWorkDay)
        {
            dWorkDay = -1;

            if ((ELeaveSession.EMateIncPH == "1" || ELeaveSession.EMateIncPH == "2" || ELeaveSession.EMateIncPH == "3") && sLeaveCode == "EMATE")
            {
                DataTable tblPublic = new DataTable();
                string sEntpSubSql = string.Empty;
                string sDate = dDate.ToShortDateString();
                bool bResult = OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sEntpSubSql.Replace("'", "''"), ref tblPublic, 1);
                if (!bResult)
                    return false;

                if (tblPublic.Rows.Count > 0)
                {
                    if (ELeaveSession.EMateIncPH == "2" || ELeaveSession.EMateIncPH == "3")
                    {
                        DataTable tblEmpCld = new DataTable();
                        if (!OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(sDate), ref tblEmpCld, 1))
                            return false;

                        if (tblEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = tblEmpCld.Rows[0];
                            if (GetWorkCodeValue(dr["WORKCODE"].ToString().Trim()) == 0)
                            {
                                dWorkDay = 0;
                                return true;
                            }
                        }
                        tblEmpCld.Clear();
                        tblEmpCld.Dispose();
                    }
                    dWorkDay = 1;
                }
            }

            return true;
        }

        /// <summary>
        /// SftMapDay is a comma list of "leave:shift:value" entries. The shift key is read from
        /// STD_HRS unless SftMapField names another column. Leave with method "C" returns at once
        /// with -1.
        /// </summary>
        public bool CheckSftMapDay(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, DateTime dtDate, LeaveClass objLeaveClass, out double dSftMapDay)
        {
            dSftMapDay = -1;

            if (objLeaveClass.lblMethod == "C")
            {
                return true;
            }

            if (ELeaveSession.SftMapDay != "")
            {
                string sShiftCode = string.Empty;
                string field = "STD_HRS";
                if (ELeaveSession.SftMapField != "")
                    field = ELeaveSession.SftMapField;

                //get shiftcode
                DataTable tblEmployment = new DataTable();
                bool bResult = OpenTableEmploymt(ref DbConn, sEmpNo, ref tblEmployment, 1);
                if (!bResult)
                    return false;

                if (tblEmployment.Rows.Count > 0)
                {
                    DataRow drEmployment = tblEmployment.Rows[0];

                    // Only shift workers marked "T" are looked up in the shift calendar. A rest
                    // shift "R" or off shift "O" gives 0 and returns.
                    if (drEmployment["SHIFT_WORKER"].ToString().Trim() == "T")
                    {
                        DataTable tblEmpCldOtShift = new DataTable();
                        bResult = OpenTableEmpCldOtShift(ref DbConn, DateUtil.GetAdsDate(dtDate.ToString().Trim()), sEmpNo, ref tblEmpCldOtShift, 1);
                        if (!bResult)
                            return false;

                        if (tblEmpCldOtShift.Rows.Count > 0)
                        {
                            DataRow drEmpCldOtShift = tblEmpCldOtShift.Rows[0];
                            if (drEmpCldOtShift["SHIFT"].ToString().Trim() == "R" || drEmpCldOtShift["SHIFT"].ToString().Trim() == "O")
                            {
                                dSftMapDay = 0;
                                return true;
                            }
                            else
                            {
                                // A working shift first gets 1, which remains the result if no
                                // mapping entry matches below.
                                dSftMapDay = 1;
                                sShiftCode = drEmpCldOtShift[field].ToString().Trim();
                            }
                        }
                    }
                }

                bool bShiftError = false;
                string[] list = ELeaveSession.SftMapDay.Split(',');

                // This first pass only decides whether to scan at all: some entry must contain
                // this leave code followed by ":" or the wildcard "*:".
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].Contains(sLeaveCode + ":") || list[i].Contains("*:"))
                    {
                        bShiftError = true;
                        break;
                    }
                }

                if (bShiftError)
                {
                    try
                    {
                        // Only an entry whose first part equals the leave code and whose second
                        // part equals the shift key matches. Example: with "AL:8:1,AL:4:0.5",
                        // leave AL and shift key "4", the result is 0.5. For non-shift workers the
                        // key is empty, so only an entry like "AL::1" can match.
                        for (int i = 0; i < list.Length; i++)
                        {
                            string[] items = list[i].Split(':');
                            // An entry with fewer than three parts, or with a non-numeric value,
                            // throws. The catch then returns true with dSftMapDay unchanged, and
                            // later entries are not checked.
                            try
                            {
                                if (sLeaveCode.Trim() == items[0].Trim() && sShiftCode == items[1].ToString().Trim())
                                {
                                    dSftMapDay = Convert.ToDouble(items[2]);
                                    return true;
                                }
                            }
                            catch { return true; }
                        }
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Totals approved EMPLIEU adjustments for ADJU_TYPE 1 to 4. Only dates inside
        /// startDate–endDate and on or after hiredDate count. Hours are summed instead of days when
        /// sMethod is "H". Each failure sets ErrMsg and calls CloseDB before returning false.
        /// </summary>
        public bool ReSetAdjuEmpEnt(ref DbConnect DbConn, string sEmpNo, DateTime hiredDate, DateTime startDate, DateTime endDate, string sLeaveCode, string sYear, string sMethod)
        {

            string sSumLeaveField = "LVDAY";                      //this records total annual leave adjust day
            string sAvail = "0";                                  //this records total ann leave adjust day + bf+ current+ forfeit init
            string sBF = "0";                                     //this records total annual leave BF day
            string sCurrent = "0";                                //this records total ann leave current day
            string sForfeitInit = "0";                            //this records total ann leave forfeit init day
            string sSql = "";

            if (sMethod == "H")
                sSumLeaveField = "LVHOUR";

            for (int i = 1; i <= 4; i++)
            {
                // String values have their single quotes doubled and dates are written as
                // yyyy-MM-dd. The loop index maps to the fields in order: 1 to avail, 2 to BF, 3
                // to current and 4 to forfeit init.
                sSql = "SELECT SUM(" + sSumLeaveField + ") AS ADJUST FROM EMPLIEU" +
                        " WHERE EMP_NO='" + (sEmpNo ?? "").Replace("'", "''") + "'" +
                        " AND LEAVE_CODE='" + (sLeaveCode ?? "").Replace("'", "''") + "' " +
                        " AND LEAVE_DATE>='" + startDate.ToString("yyyy-MM-dd") + "' " +
                        " AND LEAVE_DATE<='" + endDate.ToString("yyyy-MM-dd") + "' " +
                        " AND LEAVE_DATE >= '" + hiredDate.ToString("yyyy-MM-dd") + "' " +
                        " AND APPROVAL='Y' AND ADJU_TYPE='" + i + "'";

                DataTable tbl = new DataTable();
                bool bResult = DbConn.OpenTable(sSql, ref tbl);
                if (bResult)
                {
                    if (tbl.Rows.Count > 0)
                    {
                        if (i == 1)
                            sAvail = tbl.Rows[0]["ADJUST"].ToString().Trim();
                        else if (i == 2)
                            sBF = tbl.Rows[0]["ADJUST"].ToString().Trim();
                        else if (i == 3)
                            sCurrent = tbl.Rows[0]["ADJUST"].ToString().Trim();
                        else if (i == 4)
                            sForfeitInit = tbl.Rows[0]["ADJUST"].ToString().Trim();
                    }
                }
                else
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                tbl.Dispose();
            }

            // A SUM over no rows yields NULL, which ToString turns into an empty string. Any value
            // that IsDouble rejects is stored as "0". Other values are rounded to two decimals, so
            // 3.456 becomes "3.46".
            if (!Lorrerex.DataUtil.Misc.IsDouble(sAvail))
                sAvail = "0";
            else
                sAvail = Math.Round(Convert.ToDouble(sAvail), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sBF))
                sBF = "0";
            else
                sBF = Math.Round(Convert.ToDouble(sBF), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sCurrent))
                sCurrent = "0";
            else
                sCurrent = Math.Round(Convert.ToDouble(sCurrent), 2).ToString();

            if (!Lorrerex.DataUtil.Misc.IsDouble(sForfeitInit))
                sForfeitInit = "0";
            else
                sForfeitInit = Math.Round(Convert.ToDouble(sForfeitInit), 2).ToString();

            #region Find Out Whether Record Exist

            YearlyEntitleAdapter adpYearlyEntitle = new YearlyEntitleAdapter();
            YearlyEntitleItem itmYearlyEntitle = new YearlyEntitleItem();
            DataTable tblYearlyEntitle = new DataTable();
            itmYearlyEntitle.EmpNo = sEmpNo;
            itmYearlyEntitle.Year = sYear;
            itmYearlyEntitle.LeaveCode = sLeaveCode;
            if (!adpYearlyEntitle.Open(ref DbConn, itmYearlyEntitle, ref tblYearlyEntitle))
            {
                ErrMsg = adpYearlyEntitle.ErrMsg;
                CloseDB();
                return false;
            }

            #endregion

            // An existing row is updated by its ID through a fresh item carrying only the ID and
            // the four totals. A missing row is inserted using the item already keyed by employee,
            // year and leave code.
            if (tblYearlyEntitle.Rows.Count > 0)
            {
                string sID = tblYearlyEntitle.Rows[0]["ID"].ToString().Trim();

                itmYearlyEntitle = new YearlyEntitleItem();
                itmYearlyEntitle.Avail = sAvail;
                itmYearlyEntitle.BF = sBF;
                itmYearlyEntitle.Current = sCurrent;
                itmYearlyEntitle.ForfeitInit = sForfeitInit;
                itmYearlyEntitle.ID = sID;

                if (!adpYearlyEntitle.Update(ref DbConn, itmYearlyEntitle))
                {
                    ErrMsg = adpYearlyEntitle.ErrMsg;
                    CloseDB();
                    return false;
                }
            }
            else
            {
                //for those who don't have any entitlement, insert new lvEntitle record
                itmYearlyEntitle.Avail = sAvail;
                itmYearlyEntitle.BF = sBF;
                itmYearlyEntitle.Current = sCurrent;
                itmYearlyEntitle.ForfeitInit = sForfeitInit;

                if (!adpYearlyEntitle.Insert(ref DbConn, itmYearlyEntitle))
                {
                    ErrMsg = adpYearlyEntitle.ErrMsg;
                    CloseDB();
                    return false;
                }
            }

            tblYearlyEntitle.Dispose();

            return true;
        }
    }
}
