using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Xsl;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        //check on Private Holiday Eve (Am)
        public bool CheckOnPHEveOnAm(string sDate, string sCboLeaveCode)
        {
            // blnCheckPHEve is the result and stays false unless a date matches. blnApply decides
            // whether the date list is read at all.
            bool blnCheckPHEve = false;
            bool blnApply = true;

            // A non-empty AmPHEveLv limits the check to the listed leave codes. An empty list
            // applies it to every code. List entries are compared untrimmed against the trimmed
            // code.
            if (ELeaveSession.AmPHEveLv != "")
            {
                // Once a leave-code list is configured, the code must appear in it. Otherwise the
                // date list is never read and the method returns false.
                blnApply = false;

                string[] strValue = ELeaveSession.AmPHEveLv.Split(',');

                for (int i = 0; i < strValue.Length; i++)
                {
                    // Blank entries, such as those left by doubled or trailing commas, are skipped
                    // so they never match an empty code.
                    if (strValue[i].Trim() != "")
                    {
                        if (strValue[i] == sCboLeaveCode.Trim())
                        {
                            blnApply = true;
                            break;
                        }
                    }
                }

            }

            // AmPHEve is a comma list of dates. An empty list gives false whatever the leave code.
            if (blnApply && ELeaveSession.AmPHEve != "")
            {
                string[] strValue = ELeaveSession.AmPHEve.Split(',');

                // The loop does not stop at the first match, but one match is enough because later
                // entries never set the result back to false.
                for (int i = 0; i < strValue.Length; i++)
                {
                    if (strValue[i].Trim() != "")
                    {
                        // An entry containing "*" matches on its first five characters only.
                        // Example: entry "ABCDE*" matches any date starting with "ABCDE". Both
                        // strings must be longer than five characters.
                        if (strValue[i].Contains("*"))
                        {
                            if (strValue[i].Length > 5 && sDate.Length > 5 && strValue[i].Substring(0, 5) == sDate.Substring(0, 5))
                                blnCheckPHEve = true;
                        }
                        else if (strValue[i] == sDate)
                            blnCheckPHEve = true;
                    }
                }

            }

            // True only when the code passes the leave-code filter and the date matches one entry,
            // exactly or by the five-character prefix rule.
            return blnCheckPHEve;
        }


        /// <summary>
        /// Returns the period code through sPeriod. Matching leave codes take it from the first
        /// pay-group transaction row for the date, and all others use the two-digit year and month
        /// of sDate.
        /// </summary>
        public bool GetPeriod(ref DbConnect DbConn, string sLeaveCode, string sDate, string sYear, string sMonth, out string sPeriod)
        {
            // The default period is the two-digit year followed by the month. Example: yy "24" and
            // mm "03" give "2403". It is kept if the period-group lookup finds no row.
            sPeriod = DateUtil.GetDayMonthYear(sDate, "yy") + DateUtil.GetDayMonthYear(sDate, "mm");

            // CLTypeLvCd may be "*" for every code, a "#code#" list or a comma list. Only matching
            // codes take the period from the pay-group transaction.
            if (ELeaveSession.CLTypeLvCd == "*" || ELeaveSession.CLTypeLvCd.Contains("#" + sLeaveCode + "#") || Str.Contains(ELeaveSession.CLTypeLvCd, sLeaveCode, ','))
            {
                // dtPGTrx is created by OpenTablePgrpTrx. The date is passed in the form
                // DateUtil.GetAdsDate gives, together with the pay group from CLTypePGrp.
                DataTable dtPGTrx = null;

                // False is returned only when the lookup fails. sPeriod then still holds the
                // calendar default.
                if (!OpenTablePgrpTrx(ref DbConn, DateUtil.GetAdsDate(sDate), ELeaveSession.CLTypePGrp, ref dtPGTrx, 1))
                    return false;

                // An empty result leaves the calendar default in sPeriod, and the method still
                // returns true.
                if (dtPGTrx.Rows.Count > 0)
                {
                    DataRow objRow = dtPGTrx.Rows[0];
                    // Only the first row's PERIOD is read, trimmed. Further rows are ignored.
                    sPeriod = objRow["PERIOD"].ToString().Trim();
                }

            }

            // This check runs after the lookup, so these settings always force the calendar
            // period, even when a pay-group period was found.
            if (ELeaveSession.LeaveMethod == "ByHiredDate" || ELeaveSession.PeriodMethod == "1")
            {
                // This uses the same formula as the default at the top, so with these settings the
                // result never depends on the pay-group lookup.
                sPeriod = DateUtil.GetDayMonthYear(sDate, "yy") + DateUtil.GetDayMonthYear(sDate, "mm");
            }

            return true;

        }


        /// <summary>
        /// Returns a 25-element array. Slots 0 to 4 are approvers 1 to 5, 5 to 9 their sStin
        /// levels, 10 to 14 their sStinBy levels, 15 to 19 their sTmpSup levels, and 20 to 24 the
        /// raw dropdown picks. On any failed lookup it returns false and saReturn holds a fresh
        /// array whose elements are all null.
        /// </summary>
        public bool GetSupervisor(ref DbConnect DbConn, string sEmpNo, string sEntpSubSql
                                , LeaveClass objLeaveClass, out string[] saReturn)
        {
            // The array is built only at the end. Early returns hand it back with every element
            // still null.
            string[] strReturn = new string[25];

            // Slot k of the chain is sSupk, with sStink, sStinByk and sTmpSupk as its three levels
            // in that order and sSelSupk as the raw pick for dropdown k.
            string sSup1, sSup2, sSup3, sSup4, sSup5;
            string sStin1, sStin2, sStin3, sStin4, sStin5;
            string sStinBy1, sStinBy2, sStinBy3, sStinBy4, sStinBy5;

            string sTmpSup1, sTmpSup2, sTmpSup3, sTmpSup4, sTmpSup5;

            string sSelSup1, sSelSup2, sSelSup3, sSelSup4, sSelSup5;

            bool blnReturn = true;

            // Every slot starts as "", so branches that find nothing return empty strings rather
            // than nulls.
            sSup1 = "";
            sSup2 = "";
            sSup3 = "";
            sSup4 = "";
            sSup5 = "";

            sStin1 = "";
            sStin2 = "";
            sStin3 = "";
            sStin4 = "";
            sStin5 = "";

            sStinBy1 = "";
            sStinBy2 = "";
            sStinBy3 = "";
            sStinBy4 = "";
            sStinBy5 = "";

            sTmpSup1 = "";
            sTmpSup2 = "";
            sTmpSup3 = "";
            sTmpSup4 = "";
            sTmpSup5 = "";

            sSelSup1 = "";
            sSelSup2 = "";
            sSelSup3 = "";
            sSelSup4 = "";
            sSelSup5 = "";

            // On the LeaveAdd page with trSup1 set, the chain comes from the applicant's dropdown
            // picks instead of the employee record or setup tables.
            if (objLeaveClass.trSup1 && objLeaveClass.Page == "LeaveAdd")
            {
                // Indexes 0 to 4 hold the raw picks and 5 to 9 receive the packed chain, so one
                // array serves as both input and output.
                string[] strSuptmp = new string[10];

                strSuptmp[0] = objLeaveClass.ddlSup1.Trim();
                strSuptmp[1] = objLeaveClass.ddlSup2.Trim();
                strSuptmp[2] = objLeaveClass.ddlSup3.Trim();
                strSuptmp[3] = objLeaveClass.ddlSup4.Trim();
                strSuptmp[4] = objLeaveClass.ddlSup5.Trim();

                strSuptmp[5] = "";
                strSuptmp[6] = "";
                strSuptmp[7] = "";
                strSuptmp[8] = "";
                strSuptmp[9] = "";

                // n is the next write position in the output half, and nsup is the number of
                // dropdowns read.
                int n = 5;
                int nsup = 5;

                //20210520_Actual Approver
                if (ELeaveSession.CDOfficer == "1" || objLeaveClass.lblCDOOn.Trim() == "1")
                {
                    if (objLeaveClass.ddlCDOfficer.Trim() != "")
                    {
                        // Only a non-empty officer code is placed. A blank one leaves all five
                        // output positions to the dropdowns.
                        strSuptmp[n] = objLeaveClass.ddlCDOfficer.Trim();
                        n++;
                    }
                
                }

                // The entries kept from the five dropdowns are packed after the CDO entry,
                // skipping blanks and "NONE". The loop stops once n reaches nsup + 5, so it fills
                // at most slots 5 to 9. Example: dropdowns A,
                // NONE, "", B, C with CDO X give slots 5..9 = X, A, B, C, "".
                for (int i = 0; i < nsup; i++)
                {
                    // "NONE" is matched case-insensitively. Blank picks are skipped without using
                    // an output position.
                    if (strSuptmp[i] != "" && strSuptmp[i].ToUpper() != "NONE")
                    {
                        // With a CDO entry present only four picks fit. Example: CDO X and picks
                        // A, B, C, D, E give X, A, B, C, D, and E is dropped.
                        if (n == (nsup + 5))
                        {
                            break;
                        }
                        else
                        {
                            // Picks keep their dropdown order in the packed result.
                            strSuptmp[n] = strSuptmp[i];
                            n++;
                        }
                    }

                }

                // Output positions that were never written still hold the "" set above, so the
                // unused tail of the chain is empty.
                sSup1 = strSuptmp[5];
                sSup2 = strSuptmp[6];
                sSup3 = strSuptmp[7];
                sSup4 = strSuptmp[8];
                sSup5 = strSuptmp[9];

                // Only duplicates of the first approver are removed here, by shifting the later
                // slots left. Duplicates among slots 2 to 5 stay.
                if (sSup1 == sSup2)
                {
                    sSup2 = sSup3;
                    sSup3 = sSup4;
                    sSup4 = sSup5;
                    sSup5 = "";
                }

                if (sSup1 == sSup3)
                {
                    sSup3 = sSup4;
                    sSup4 = sSup5;
                    sSup5 = "";
                }
                if (sSup1 == sSup4)
                {
                    sSup4 = sSup5;
                    sSup5 = "";
                }

                if (sSup1 == sSup5)
                    sSup5 = "";

                // The raw dropdown picks are returned unchanged in slots 20 to 24, whatever was
                // packed or de-duplicated above.
                sSelSup1 = objLeaveClass.ddlSup1.Trim();
                sSelSup2 = objLeaveClass.ddlSup2.Trim();
                sSelSup3 = objLeaveClass.ddlSup3.Trim();
                sSelSup4 = objLeaveClass.ddlSup4.Trim();
                sSelSup5 = objLeaveClass.ddlSup5.Trim();

                // With StinBy set to "1", each non-empty approver's three levels are read from
                // that approver's own record. Otherwise the levels stay empty on this path.
                if (ELeaveSession.StinBy == "1")
                {
                    if (sSup1 != "")
                    {
                        // GetStinBy leaves the three refs as passed when the approver has no row,
                        // so they then stay "".
                        blnReturn = GetStinBy(ref DbConn, sSup1, ref sStin1, ref sStinBy1, ref sTmpSup1);
                        if (!blnReturn)
                        {
                            // A failed lookup ends the method at once. Levels already read for
                            // earlier slots are not returned.
                            saReturn = strReturn;

                            return blnReturn;
                        }
                    }

                    if (sSup2 != "")
                    {
                        blnReturn = GetStinBy(ref DbConn, sSup2, ref sStin2, ref sStinBy2, ref sTmpSup2);
                        if (!blnReturn)
                        {
                            saReturn = strReturn;
                            return blnReturn;
                        }
                    }

                    if (sSup3 != "")
                    {
                        blnReturn = GetStinBy(ref DbConn, sSup3, ref sStin3, ref sStinBy3, ref sTmpSup3);
                        if (!blnReturn)
                        {
                            saReturn = strReturn;
                            return blnReturn;
                        }
                    }

                    if (sSup4 != "")
                    {
                        blnReturn = GetStinBy(ref DbConn, sSup4, ref sStin4, ref sStinBy4, ref sTmpSup4);
                        if (!blnReturn)
                        {
                            saReturn = strReturn;
                            return blnReturn;
                        }
                    }

                    if (sSup5 != "")
                    {
                        blnReturn = GetStinBy(ref DbConn, sSup5, ref sStin5, ref sStinBy5, ref sTmpSup5);
                        if (!blnReturn)
                        {
                            saReturn = strReturn;
                            return blnReturn;
                        }
                    }

                    // The applicant must not stand in for their own approver. Each slot has three
                    // levels, sStin then sStinBy then sTmpSup. Any level holding the applicant is
                    // removed and the levels below move up one. The lowest level is cleared first
                    // so a promoted value is never the applicant.
                    if (ELeaveSession.NoSelfStin == "1")
                    {
                        // Example for slot 1 with applicant E: levels E, X, Y become X, Y, "".
                        // Levels X, E, Y also become X, Y, "", because the sStinBy1 step moves Y
                        // up and clears sTmpSup1. Slots 2 to 5 repeat these steps on their own
                        // levels.
                        if (sTmpSup1 == sEmpNo.Trim())
                            sTmpSup1 = "";

                        if (sStinBy1 == sEmpNo.Trim())
                        {
                            sStinBy1 = sTmpSup1;
                            sTmpSup1 = "";
                        }
                        if (sStin1 == sEmpNo.Trim())
                        {
                            sStin1 = sStinBy1;
                            sStinBy1 = sTmpSup1;
                            sTmpSup1 = "";
                        }

                        if (sTmpSup2 == sEmpNo.Trim())
                            sTmpSup2 = "";

                        if (sStinBy2 == sEmpNo.Trim())
                        {
                            sStinBy2 = sTmpSup2;
                            sTmpSup2 = "";
                        }
                        if (sStin2 == sEmpNo.Trim())
                        {
                            sStin2 = sStinBy2;
                            sStinBy2 = sTmpSup2;
                            sTmpSup2 = "";
                        }

                        if (sTmpSup3 == sEmpNo.Trim())
                            sTmpSup3 = "";

                        if (sStinBy3 == sEmpNo.Trim())
                        {
                            sStinBy3 = sTmpSup3;
                            sTmpSup3 = "";
                        }
                        if (sStin3 == sEmpNo.Trim())
                        {
                            sStin3 = sStinBy3;
                            sStinBy3 = sTmpSup3;
                            sTmpSup3 = "";
                        }

                        if (sTmpSup4 == sEmpNo.Trim())
                            sTmpSup4 = "";

                        if (sStinBy4 == sEmpNo.Trim())
                        {
                            sStinBy4 = sTmpSup4;
                            sTmpSup4 = "";
                        }
                        if (sStin4 == sEmpNo.Trim())
                        {
                            sStin4 = sStinBy4;
                            sStinBy4 = sTmpSup4;
                            sTmpSup4 = "";
                        }

                        if (sTmpSup5 == sEmpNo.Trim())
                            sTmpSup5 = "";

                        if (sStinBy5 == sEmpNo.Trim())
                        {
                            sStinBy5 = sTmpSup5;
                            sTmpSup5 = "";
                        }
                        if (sStin5 == sEmpNo.Trim())
                        {
                            sStin5 = sStinBy5;
                            sStinBy5 = sTmpSup5;
                            sTmpSup5 = "";
                        }

                    }

                }

            }
            else
            {
                // An auto-approved new leave gets no approver here, though HR and leave-code
                // approvers below can still fill slots.
                if (objLeaveClass.lblAutoApproved == "1" && objLeaveClass.Page == "LeaveAdd")
                {
                    //No Supervisor (Auto-Approved)
                }
                else if (ELeaveSession.EasyApprSetup == "1")
                {
                    // Chosen when EasyApprSetup is "1". The chain is built by following
                    // SUPERVISOR_CODE links from the applicant upward rather than by reading
                    // stored slots.
                    DataTable dtTmp = new DataTable();

                    // LastApprValue is read once as a comma list of employment values that mark
                    // where the walk should stop.
                    string sLvApprValue = ELeaveSession.LastApprValue.ToString();

                    // The supervisor chain is walked one level per pass, up to five levels. Each
                    // pass looks up the supervisor of the approver found in the previous pass. The
                    // walk stops early once an approver's employment value appears in
                    // LastApprValue.
                    for (int n = 1; n <= 5; n++)
                    {
                        //Get Supervisor

                        if (n == 1)
                            blnReturn = OpenTableEmployee(ref DbConn, sEmpNo.Trim(), "", ref dtTmp, 8);
                        else if (n == 2)
                            blnReturn = OpenTableEmployee(ref DbConn, sSup1, "", ref dtTmp, 8);
                        else if (n == 3)
                            blnReturn = OpenTableEmployee(ref DbConn, sSup2, "", ref dtTmp, 8);
                        else if (n == 4)
                            blnReturn = OpenTableEmployee(ref DbConn, sSup3, "", ref dtTmp, 8);
                        else if (n == 5)
                            blnReturn = OpenTableEmployee(ref DbConn, sSup4, "", ref dtTmp, 8);

                        // A failed read at any level ends the method. The levels found so far are
                        // discarded with it.
                        if (!blnReturn)
                        {
                            saReturn = strReturn;
                            return blnReturn;
                        }

                        // With no row or an empty SUPERVISOR_CODE this level stays blank, and the
                        // next pass then looks up the employee with an empty code.
                        string sGetSupervisor = "";

                        if (dtTmp.Rows.Count > 0)
                        {
                            DataRow row = dtTmp.Rows[0];
                            sGetSupervisor = row["SUPERVISOR_CODE"].ToString().Trim();
                        }

                        //Get Standby
                        string sStrTmpEmployment = "";
                        string sStrTmpStin = "";

                        // blnApprover is set only when a supervisor was found, so a blank level
                        // never stops the walk.
                        bool blnApprover = false;

                        if (sGetSupervisor != "")
                        {
                            //Employment
                            dtTmp.Clear();

                            blnReturn = OpenTableEmployee(ref DbConn, sGetSupervisor, "", ref dtTmp, 8);

                            if (!blnReturn)
                            {
                                saReturn = strReturn;
                                return blnReturn;
                            }

                            if (dtTmp.Rows.Count > 0)
                            {
                                DataRow row = dtTmp.Rows[0];
                                sStrTmpStin = row["SUPERVISOR_CODE"].ToString().Trim();
                            }

                            //Stin

                            DataTable dtTmp1 = new DataTable();

                            // This ESetup0 row is keyed by the supervisor's code, so a configured
                            // value takes precedence over the hierarchy default read just above.
                            blnReturn = OpenTableESetup0(ref DbConn, sGetSupervisor, ref dtTmp1, 1);

                            if (!blnReturn)
                            {
                                saReturn = strReturn;
                                return blnReturn;
                            }

                            if (dtTmp1.Rows.Count > 0)
                            {
                                DataRow row = dtTmp1.Rows[0];
                                sStrTmpStin = row["VALUE"].ToString().Trim();
                            }

                            if (!String.IsNullOrEmpty(ELeaveSession.NonStandIn))
                            {
                                string[] sTmpNonStin = ELeaveSession.NonStandIn.Split(',');

                                for (int i = 0; i < sTmpNonStin.Length; i++)
                                {
                                    if (sStrTmpStin == sTmpNonStin[i])
                                    {
                                        sStrTmpStin = "";
                                    }
                                }
                            }

                            DataTable dtEmpTmp = new DataTable();

                            // Only the first column of the first row is read. It is the employment
                            // value compared against LastApprValue below.
                            blnReturn = OpenTableEmploymt(ref DbConn, sGetSupervisor, ref dtEmpTmp, 2);

                            if (!blnReturn)
                            {
                                saReturn = strReturn;
                                return blnReturn;
                            }

                            if (dtEmpTmp.Rows.Count > 0)
                            {
                                DataRow row = dtEmpTmp.Rows[0];
                                sStrTmpEmployment = row[0].ToString().Trim();
                            }


                            //Check Approver
                            string[] sArrApprV = sLvApprValue.Split(',');

                            for (int i = 0; i < sArrApprV.Length; i++)
                            {
                                if (sArrApprV[i] == sStrTmpEmployment)
                                {
                                    blnApprover = true;
                                    break;
                                }
                            }
                        }

                        //Assign
                        if (n == 1)
                        {
                            sSup1 = sGetSupervisor;
                            sStin1 = sStrTmpStin;
                        }
                        else if (n == 2)
                        {
                            sSup2 = sGetSupervisor;
                            sStin2 = sStrTmpStin;
                        }
                        else if (n == 3)
                        {
                            sSup3 = sGetSupervisor;
                            sStin3 = sStrTmpStin;
                        }
                        else if (n == 4)
                        {
                            sSup4 = sGetSupervisor;
                            sStin4 = sStrTmpStin;
                        }
                        else if (n == 5)
                        {
                            sSup5 = sGetSupervisor;
                            sStin5 = sStrTmpStin;
                        }

                        // The approver whose employment value matches is kept before the break, so
                        // the chain ends with that approver included.
                        if (blnApprover)
                        {
                            break;
                        }
                    }

                    // After the walk, the applicant's record is read again (mode 9) to see whether
                    // it lists its own approvers.
                    dtTmp.Clear();

                    blnReturn = OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtTmp, 9);

                    if (!blnReturn)
                    {
                        saReturn = strReturn;
                        return blnReturn;
                    }

                    if (dtTmp.Rows.Count > 0)
                    {
                        DataRow row = dtTmp.Rows[0];

                        // A non-empty SUPERVISOR_CODE2 means the record holds its own chain. That
                        // chain replaces the walked one in all five slots, empty ones included. On
                        // this path sStinBy and sTmpSup stay empty.
                        if (row["SUPERVISOR_CODE2"].ToString().Trim() != "")
                        {
                            sSup1 = row["SUPERVISOR_CODE"].ToString().Trim();
                            sSup2 = row["SUPERVISOR_CODE2"].ToString().Trim();
                            sSup3 = row["SUPERVISOR_CODE3"].ToString().Trim();
                            sSup4 = row["SUPERVISOR_CODE4"].ToString().Trim();
                            sSup5 = row["SUPERVISOR_CODE5"].ToString().Trim();
                            sStin1 = row["STIN"].ToString().Trim();
                            sStin2 = row["STIN2"].ToString().Trim();
                            sStin3 = row["STIN3"].ToString().Trim();
                            sStin4 = row["STIN4"].ToString().Trim();
                            sStin5 = row["STIN5"].ToString().Trim();
                        }

                    }


                }
                else
                {
                    // Default path: the applicant's record supplies all five slots with their
                    // three levels, and the setup rows read below can override it.
                    DataTable dtTmp = new DataTable();

                    blnReturn = OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtTmp, 9);

                    if (!blnReturn)
                    {
                        saReturn = strReturn;
                        return blnReturn;
                    }


                    if (dtTmp.Rows.Count > 0)
                    {
                        DataRow row = dtTmp.Rows[0];

                        // A missing employee row leaves every slot empty, which lets the group
                        // fallback below run.
                        sSup1 = row["SUPERVISOR_CODE"].ToString().Trim();
                        sSup2 = row["SUPERVISOR_CODE2"].ToString().Trim();
                        sSup3 = row["SUPERVISOR_CODE3"].ToString().Trim();
                        sSup4 = row["SUPERVISOR_CODE4"].ToString().Trim();
                        sSup5 = row["SUPERVISOR_CODE5"].ToString().Trim();

                        sStin1 = row["STIN"].ToString().Trim();
                        sStin2 = row["STIN2"].ToString().Trim();
                        sStin3 = row["STIN3"].ToString().Trim();
                        sStin4 = row["STIN4"].ToString().Trim();
                        sStin5 = row["STIN5"].ToString().Trim();
                        sStinBy1 = row["STIN_2"].ToString().Trim();
                        sStinBy2 = row["STIN2_2"].ToString().Trim();
                        sStinBy3 = row["STIN3_2"].ToString().Trim();
                        sStinBy4 = row["STIN4_2"].ToString().Trim();
                        sStinBy5 = row["STIN5_2"].ToString().Trim();
                        sTmpSup1 = row["STIN_3"].ToString().Trim();
                        sTmpSup2 = row["STIN2_3"].ToString().Trim();
                        sTmpSup3 = row["STIN3_3"].ToString().Trim();
                        sTmpSup4 = row["STIN4_3"].ToString().Trim();
                        sTmpSup5 = row["STIN5_3"].ToString().Trim();
                    }

                    DataTable dtValTmp = new DataTable();

                    // A leave-code setup row for this employee and leave code, when found,
                    // replaces the whole chain. It carries only the first level, so sStinBy and
                    // sTmpSup are cleared.
                    blnReturn = OpenTableCode(ref DbConn, "", objLeaveClass.LeaveCode, sEmpNo, "", "", ref dtValTmp, 8);

                    if (!blnReturn)
                    {
                        saReturn = strReturn;
                        return blnReturn;
                    }


                    if (dtValTmp.Rows.Count > 0)
                    {
                        DataRow row = dtValTmp.Rows[0];

                        sSup1 = row["SUP1"].ToString().Trim();
                        sSup2 = row["SUP2"].ToString().Trim();
                        sSup3 = row["SUP3"].ToString().Trim();
                        sSup4 = row["SUP4"].ToString().Trim();
                        sSup5 = row["SUP5"].ToString().Trim();

                        sStin1 = row["S_SUP1"].ToString().Trim();
                        sStin2 = row["S_SUP2"].ToString().Trim();
                        sStin3 = row["S_SUP3"].ToString().Trim();
                        sStin4 = row["S_SUP4"].ToString().Trim();
                        sStin5 = row["S_SUP5"].ToString().Trim();
                        sStinBy1 = "";
                        sStinBy2 = "";
                        sStinBy3 = "";
                        sStinBy4 = "";
                        sStinBy5 = "";
                        sTmpSup1 = "";
                        sTmpSup2 = "";
                        sTmpSup3 = "";
                        sTmpSup4 = "";
                        sTmpSup5 = "";
                    }

                    // The group fallback is used only when no first approver is found or it is
                    // "NONE". Both LvGrpAppField and LvGrpAppKey must be set to replace the
                    // SECTION_CODE/SEC default; one alone is ignored.
                    if ((sSup1 == "" || sSup1.ToUpper() == "NONE")
                        && ELeaveSession.LvGrpApp == "1") //Group By Section
                    {
                        // By default the group key is the employee's SECTION_CODE, looked up under
                        // the SEC group type.
                        string codeField = "SECTION_CODE";
                        string grpField = "SEC";

                        if (ELeaveSession.LvGrpAppField != "" && ELeaveSession.LvGrpAppKey != "")
                        {
                            codeField = ELeaveSession.LvGrpAppField;
                            grpField = ELeaveSession.LvGrpAppKey;
                        }

                        // The employee's own value of codeField becomes the code of the group
                        // whose approver row is read.
                        string sCode = EmpAdapter.GetEmpField(ref DbConn, false, sEmpNo, codeField, sEmpNo);

                        dtValTmp.Clear();

                        // Unlike the reads above, this lookup has no row check before failing.
                        // Only a failed call returns false, with the all-null array.
                        if (!OpenTableCode(ref DbConn, grpField, sCode, "", "", "", ref dtValTmp, 41))
                        {
                            saReturn = strReturn;
                            return false;
                        }

                        // With no group row, slot 1 keeps its "" or "NONE" value.
                        if (dtValTmp.Rows.Count > 0)
                        {
                            DataRow row = dtValTmp.Rows[0];

                            sSup1 = row["SUP1"].ToString().Trim();
                            sSup2 = row["SUP2"].ToString().Trim();
                            sSup3 = row["SUP3"].ToString().Trim();
                            sSup4 = row["SUP4"].ToString().Trim();
                            sSup5 = row["SUP5"].ToString().Trim();

                            sStin1 = row["S_SUP1"].ToString().Trim();
                            sStin2 = row["S_SUP2"].ToString().Trim();
                            sStin3 = row["S_SUP3"].ToString().Trim();
                            sStin4 = row["S_SUP4"].ToString().Trim();
                            sStin5 = row["S_SUP5"].ToString().Trim();
                            sStinBy1 = "";
                            sStinBy2 = "";
                            sStinBy3 = "";
                            sStinBy4 = "";
                            sStinBy5 = "";
                            sTmpSup1 = "";
                            sTmpSup2 = "";
                            sTmpSup3 = "";
                            sTmpSup4 = "";
                            sTmpSup5 = "";
                        }

                    }

                    // The CDO officer is added here only on LeaveAdd when lblCDOOn is exactly "1"
                    // and an officer is chosen.
                    if (objLeaveClass.Page == "LeaveAdd")
                    {
                        if (objLeaveClass.lblCDOOn == "1")
                        {
                            if (objLeaveClass.ddlCDOfficer.Trim() != "")
                            {
                                if (ELeaveSession.CDOWrtSup1 == "1")
                                {
                                    //Replace 1st Approver
                                    sSup1 = objLeaveClass.ddlCDOfficer.Trim();
                                    // Overwriting slot 1 clears only its first level. Its sStinBy
                                    // and sTmpSup levels stay as read.
                                    sStin1 = "";
                                }
                                else
                                {
                                    // Inserting moves every slot and its levels down by one and
                                    // drops the old slot 5. Example: A, B, C, D, E become X, A, B,
                                    // C, D, and X has no levels.
                                    sSup5 = sSup4;
                                    sSup4 = sSup3;
                                    sSup3 = sSup2;
                                    sSup2 = sSup1;
                                    sSup1 = objLeaveClass.ddlCDOfficer.Trim();

                                    sTmpSup5 = sTmpSup4;
                                    sTmpSup4 = sTmpSup3;
                                    sTmpSup3 = sTmpSup2;
                                    sTmpSup2 = sTmpSup1;
                                    sTmpSup1 = "";

                                    sStinBy5 = sStinBy4;
                                    sStinBy4 = sStinBy3;
                                    sStinBy3 = sStinBy2;
                                    sStinBy2 = sStinBy1;
                                    sStinBy1 = "";


                                    sStin5 = sStin4;
                                    sStin4 = sStin3;
                                    sStin3 = sStin2;
                                    sStin2 = sStin1;
                                    sStin1 = "";
                                }
                            }


                        }

                    }
                }
            }

            // On LeaveAdd with lblHRAppr set, the HR approver goes into the first empty slot. This
            // runs before the repeat check below, so an HR approver equal to slot 1 is removed
            // again.
            if (objLeaveClass.lblHRAppr.Trim() == "1" && objLeaveClass.Page == "LeaveAdd")
            {
                string strHRReq = string.Empty;

                // The page label is preferred over the session setting. If both are empty,
                // strHRReq stays "" and the chosen slot remains empty.
                if (objLeaveClass.lblHrEmpNo.Trim() != "")
                    strHRReq = objLeaveClass.lblHrEmpNo.Trim();
                else if (ELeaveSession.HREmpNo != "")
                    strHRReq = ELeaveSession.HREmpNo;

                // With all five slots filled, the HR approver is not added.
                if (sSup1 == "")
                {
                    sSup1 = strHRReq;

                    // HREmpNoStin, when set, replaces that slot's first level. Otherwise the slot
                    // keeps whatever level it already had.
                    sStin1 = (!String.IsNullOrEmpty(ELeaveSession.HREmpNoStin) ? ELeaveSession.HREmpNoStin : sStin1);
                }
                else if (sSup2 == "")
                {
                    sSup2 = strHRReq;

                    sStin2 = (!String.IsNullOrEmpty(ELeaveSession.HREmpNoStin) ? ELeaveSession.HREmpNoStin : sStin2);
                }
                else if (sSup3 == "")
                {
                    sSup3 = strHRReq;

                    sStin3 = (!String.IsNullOrEmpty(ELeaveSession.HREmpNoStin) ? ELeaveSession.HREmpNoStin : sStin3);
                }
                else if (sSup4 == "")
                {
                    sSup4 = strHRReq;

                    sStin4 = (!String.IsNullOrEmpty(ELeaveSession.HREmpNoStin) ? ELeaveSession.HREmpNoStin : sStin4);
                }
                else if (sSup5 == "")
                {
                    sSup5 = strHRReq;

                    sStin5 = (!String.IsNullOrEmpty(ELeaveSession.HREmpNoStin) ? ELeaveSession.HREmpNoStin : sStin5);
                }

            }

            // Repeats of slot 1 are removed from slot 5 down to slot 2, each time moving later
            // slots and their levels up. Example: A, A, B, A, C becomes A, B, C, "", "". When slot
            // 1 is empty, empty slots also count as repeats, so filled ones move up toward slot 2.
            if (sSup1 == sSup5)
            {
                sSup5 = "";
                sStin5 = "";
                sStinBy5 = "";
                sTmpSup5 = "";
            }

            if (sSup1 == sSup4)
            {
                sSup4 = sSup5;
                sStin4 = sStin5;
                sStinBy4 = sStinBy5;
                sTmpSup4 = sTmpSup5;
                sSup5 = "";
                sStin5 = "";
                sStinBy5 = "";
                sTmpSup5 = "";
            }
            if (sSup1 == sSup3)
            {
                sSup3 = sSup4;
                sStin3 = sStin4;
                sStinBy3 = sStinBy4;
                sTmpSup3 = sTmpSup4;
                sSup4 = sSup5;
                sStin4 = sStin5;
                sStinBy4 = sStinBy5;
                sTmpSup4 = sTmpSup5;
                sSup5 = "";
                sStin5 = "";
                sStinBy5 = "";
                sTmpSup5 = "";
            }

            if (sSup1 == sSup2)
            {
                sSup2 = sSup3;
                sStin2 = sStin3;
                sStinBy2 = sStinBy3;
                sTmpSup2 = sTmpSup3;
                sSup3 = sSup4;
                sStin3 = sStin4;
                sStinBy3 = sStinBy4;
                sTmpSup3 = sTmpSup4;
                sSup4 = sSup5;
                sStin4 = sStin5;
                sStinBy4 = sStinBy5;
                sTmpSup4 = sTmpSup5;
                sSup5 = "";
                sStin5 = "";
                sStinBy5 = "";
                sTmpSup5 = "";
            }

            //Get Leave Approver By Leave Code
            if (ELeaveSession.LvAppr != "")
            {
                // Leave-code approvers fill the remaining empty slots in list order, and any
                // beyond five are dropped. They are added after the de-duplication, so they are
                // not compared with approvers already in the chain.
                if (Str.Contains(ELeaveSession.LvCodeAppr, objLeaveClass.ddlLeaveCode, ',') || ELeaveSession.LvCodeAppr =="*")
                {
                    // Entries are used untrimmed. Blank entries are skipped without taking a slot.
                    string[] strLvAppr = ELeaveSession.LvAppr.Split(',');

                    for (int i = 0; i < strLvAppr.Length; i++)
                    {
                        if (strLvAppr[i] != "")
                        {
                            if (sSup1 == "")
                                sSup1 = strLvAppr[i];
                            else if (sSup2 == "")
                                sSup2 = strLvAppr[i];
                            else if (sSup3 == "")
                                sSup3 = strLvAppr[i];
                            else if (sSup4 == "")
                                sSup4 = strLvAppr[i];
                            else if (sSup5 == "")
                                sSup5 = strLvAppr[i];
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }


            //Variable Budget, No Standby
            if (objLeaveClass.lblVarBudget.Trim() == "1" && objLeaveClass.Page == "LeaveAdd")
            {
                sStin1 = "";
                sStin2 = "";
                sStin3 = "";
                sStin4 = "";
                sStin5 = "";

                sStinBy1 = "";
                sStinBy2 = "";
                sStinBy3 = "";
                sStinBy4 = "";
                sStinBy5 = "";

                sTmpSup1 = "";
                sTmpSup2 = "";
                sTmpSup3 = "";
                sTmpSup4 = "";
                sTmpSup5 = "";
            }

            // The slot layout here must match the order callers read, since positions alone tell
            // the fields apart.
            strReturn[0] = sSup1;
            strReturn[1] = sSup2;
            strReturn[2] = sSup3;
            strReturn[3] = sSup4;
            strReturn[4] = sSup5;
            strReturn[5] = sStin1;
            strReturn[6] = sStin2;
            strReturn[7] = sStin3;
            strReturn[8] = sStin4;
            strReturn[9] = sStin5;
            strReturn[10] = sStinBy1;
            strReturn[11] = sStinBy2;
            strReturn[12] = sStinBy3;
            strReturn[13] = sStinBy4;
            strReturn[14] = sStinBy5;
            strReturn[15] = sTmpSup1;
            strReturn[16] = sTmpSup2;
            strReturn[17] = sTmpSup3;
            strReturn[18] = sTmpSup4;
            strReturn[19] = sTmpSup5;
            strReturn[20] = sSelSup1;
            strReturn[21] = sSelSup2;
            strReturn[22] = sSelSup3;
            strReturn[23] = sSelSup4;
            strReturn[24] = sSelSup5;

            // The raw picks in 20 to 24 are empty on every path except the dropdown one.
            saReturn = strReturn;

            return true;
        }


        /// <summary>
        /// When the employee has no row, the three ref values are left as passed in.
        /// </summary>
        public bool GetStinBy(ref DbConnect DbConn, string sEmpNo,
                             ref string sStandIn, ref string sStandIn2, ref string sStandIn3)
        {
            // Fills the three levels for one approver from that approver's employee row (mode 41).
            DataTable dtTmp = new DataTable();

            // A failed read returns false with the refs unchanged.
            if (!OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtTmp, 41))
                return false;

            if (dtTmp.Rows.Count > 0)
            {
                DataRow row = dtTmp.Rows[0];
                // STIN_BY, STIN2_BY and STIN3_BY fill the first, second and third levels in that
                // order.
                sStandIn = row["STIN_BY"].ToString().Trim();
                sStandIn2 = row["STIN2_BY"].ToString().Trim();
                sStandIn3 = row["STIN3_BY"].ToString().Trim();
            }

            return true;
        }

        /// <summary>
        /// Returns true when any item with this leave code has NoStinIn set to "1". With no
        /// matching item it returns false.
        /// </summary>
        public bool GetNoStinInRequired(LeaveItemList objLeave, string sLeaveCode)
        {
            bool bResult = false;

            // Codes are compared exactly, with case and spaces counting. The first matching item
            // with NoStinIn "1" ends the scan.
            foreach (LeaveItem oLeave in objLeave)
            {
                if (oLeave.Code == sLeaveCode && oLeave.NoStinIn == "1")
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Mails the HR address that a supporting document was sent for the applicant's leave. It
        /// reads the mail settings, the applicant's alias, department and e-mail, and the HR
        /// address, fills SupportDocument.html and sends it. Any failed step returns false, with
        /// ErrMsg set for the parameter and send failures.
        /// </summary>
        public bool SendMailSupportingDocument(ref DbConnect DbConn, bool bWithTrans, string sPath, string sEmpNo, string sLeaveCode, string sStartDate, string sEndDate)
        {
            // The mail server, authentication and login values passed to Email below are not set
            // in this method. The config read runs first, and its failure ends the method.
            bool bSuccess = GetMailConfig(ref DbConn, bWithTrans);
            if (!bSuccess) return bSuccess;

            DataTable dtTemp = new DataTable();
            // If the applicant has no row, the alias, department and sender stay "" and the mail
            // is still sent.
            if (!GetEmpData(ref DbConn, ref CrossDbConn, sEmpNo, "EMP_ALIAS,DEPARTMENT_CODE,EMAIL_AC_NO", out dtTemp)) return false;

            string sEmpAliasSender = "";
            string sDeptCodeSender = "";
            string sEmailSender = "";

            if (dtTemp.Rows.Count > 0)
            {
                DataRow row = dtTemp.Rows[0];
                sEmpAliasSender = row["EMP_ALIAS"].ToString().Trim();
                sDeptCodeSender = row["DEPARTMENT_CODE"].ToString().Trim();
                sEmailSender = row["EMAIL_AC_NO"].ToString().Trim();
            }

            dtTemp.Dispose();

            #region Receiver
            string sEmailReceiver = string.Empty;
            // The hr_email value in the eLeave setup becomes the whole To list. Without it, To is
            // empty.
            bSuccess = adpParameter.OpenTableParameter(ref DbConn, bWithTrans, "drESetup0", "eLeave", "Param='hr_email'");
            if (!bSuccess)
            {
                ErrMsg = ((BaseAdapter)adpParameter).ErrMsg;
                return false;
            }
            if (DbConn.dbDataSet.Tables["drESetup0"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["drESetup0"].Rows[0];
                sEmailReceiver = row["value"].ToString().Trim();
            }
            // The table is disposed only after its single value has been copied out.
            DbConn.dbDataSet.Tables["drESetup0"].Dispose();
            #endregion

            #region Email Message
            // sPath is joined directly with the file name, so it must end with a path separator.
            StreamReader stmReader = File.OpenText(sPath + "SupportDocument.html");
            string sTmpLine = string.Empty;
            string sEmailSubject = string.Empty;
            string sEmailContent = string.Empty;
            string sEmailToList = string.Empty;
            string sCCList = string.Empty;
            int iLineCounter = 0;

            // Line 1 of the template is the subject and line 2 the CC list, but only when they
            // start with "SUBJECT:" and "CC:". Any other line goes into the body. Lines are
            // trimmed and joined with no separator, so the template must carry its own HTML
            // breaks.
            while ((sTmpLine = stmReader.ReadLine()) != null)
            {
                // The subject and CC text are uppercased before placeholders are filled. The
                // tokens are uppercase, so they still match, and the values put in keep their own
                // case.
                if (iLineCounter == 0 && sTmpLine.Trim().ToUpper().StartsWith("SUBJECT:"))
                    sEmailSubject = sTmpLine.Trim().ToUpper().Replace("SUBJECT:", "").Trim();
                else if (iLineCounter == 1 && sTmpLine.Trim().ToUpper().StartsWith("CC:"))
                    sCCList = sTmpLine.Trim().ToUpper().Replace("CC:", "").Trim();
                else
                    sEmailContent += sTmpLine.Trim();

                iLineCounter++;
            }
            stmReader.Close();
            // Replace value
            sEmailSubject = sEmailSubject.Replace("<#EMP_NO>", sEmpNo);
            sEmailSubject = sEmailSubject.Replace("<#EMP_ALIAS>", sEmpAliasSender);
            sEmailSubject = sEmailSubject.Replace("<#EMP_DEPT>", sDeptCodeSender);

            sEmailContent = sEmailContent.Replace("<#EMP_NO>", sEmpNo);
            sEmailContent = sEmailContent.Replace("<#EMP_ALIAS>", sEmpAliasSender);
            sEmailContent = sEmailContent.Replace("<#EMP_DEPT>", sDeptCodeSender);
            sEmailContent = sEmailContent.Replace("<#LEAVE_CODE>", sLeaveCode);
            sEmailContent = sEmailContent.Replace("<#START_DATE>", sStartDate);
            sEmailContent = sEmailContent.Replace("<#END_DATE>", sEndDate);

            //Send to list
            if (sEmailReceiver != "")
                sEmailToList = sEmailReceiver;

            // Only one trailing ";" is removed from each list.
            if (sEmailToList.EndsWith(";")) sEmailToList = sEmailToList.Substring(0, sEmailToList.Length - 1);
            if (sEmailSender.EndsWith(";")) sEmailSender = sEmailSender.Substring(0, sEmailSender.Length - 1);
            if (sCCList.EndsWith(";")) sCCList = sCCList.Substring(0, sCCList.Length - 1);

            // The applicant's own address is passed as the sender.
            Email oMailSender = new Email(sMailServerIP, "", sEmailToList, sEmailSender, sCCList, sEmailSubject, sEmailContent, bAuthetication, sLoginId, sPassword);

            // Send's result decides the return value, and a failure passes on the mail object's
            // ErrMsg.
            bSuccess = oMailSender.Send();
            #endregion

            if (!bSuccess)
            {
                ErrMsg = oMailSender.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the HR address the notice that a supporting document was received. It follows the
        /// same steps as SendMailSupportingDocument but uses SupportDocumentReceived.html and reads
        /// the applicant's fields one at a time.
        /// </summary>
        public bool SendMailApproveSupportDocument(ref DbConnect DbConn, bool bWithTrans, string sPath, string sEmpNo, string sLeaveCode, string sStartDate, string sEndDate, string sReceiveDate, string sSuppDocId)
        {
            bool bSuccess = GetMailConfig(ref DbConn, bWithTrans);
            // As in SendMailSupportingDocument, the mail settings must be loaded before Email is
            // built below.
            if (!bSuccess) return bSuccess;

            // The department and e-mail values are looked up by the applicant's number through the
            // last argument.
            string sEmpAliasEmp = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, sEmpNo, "EMP_ALIAS", sEmpNo);
            string sEmpAliasDept = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, "", "DEPARTMENT_CODE", sEmpNo);
            string sEmpAliasMail = EmpAdapter.GetEmpField(ref DbConn, bWithTrans, "", "EMAIL_AC_NO", sEmpNo);

            #region Receiver
            string sEmailReceiver = string.Empty;
            // The HR address is read from the same hr_email parameter as in
            // SendMailSupportingDocument.
            bSuccess = adpParameter.OpenTableParameter(ref DbConn, bWithTrans, "drESetup0", "eLeave", "Param ='hr_email'");
            if (!bSuccess)
            {
                ErrMsg = ((BaseAdapter)adpParameter).ErrMsg;
                return false;
            }
            if (DbConn.dbDataSet.Tables["drESetup0"].Rows.Count > 0)
            {
                DataRow row = DbConn.dbDataSet.Tables["drESetup0"].Rows[0];
                sEmailReceiver = row["value"].ToString().Trim();
            }
            DbConn.dbDataSet.Tables["drESetup0"].Dispose();
            #endregion

            #region Email Message
            // The template layout rules are the same as in SendMailSupportingDocument. This body
            // also fills in the received date and the document id.
            StreamReader stmReader = File.OpenText(sPath + "SupportDocumentReceived.html");
            string sTmpLine = string.Empty;
            string sEmailSubject = string.Empty;
            string sEmailContent = string.Empty;
            string sEmailToList = string.Empty;
            string sCCList = string.Empty;
            int iLineCounter = 0;

            while ((sTmpLine = stmReader.ReadLine()) != null)
            {
                if (iLineCounter == 0 && sTmpLine.Trim().ToUpper().StartsWith("SUBJECT:"))
                    sEmailSubject = sTmpLine.Trim().ToUpper().Replace("SUBJECT:", "").Trim();
                else if (iLineCounter == 1 && sTmpLine.Trim().ToUpper().StartsWith("CC:"))
                    sCCList = sTmpLine.Trim().ToUpper().Replace("CC:", "").Trim();
                else
                    sEmailContent += sTmpLine.Trim();

                iLineCounter++;
            }
            stmReader.Close();
            // Replace value
            sEmailSubject = sEmailSubject.Replace("<#EMP_NO>", sEmpNo);
            sEmailSubject = sEmailSubject.Replace("<#EMP_ALIAS>", sEmpAliasEmp);
            sEmailSubject = sEmailSubject.Replace("<#EMP_DEPT>", sEmpAliasDept);

            sEmailContent = sEmailContent.Replace("<#EMP_NO>", sEmpNo);
            sEmailContent = sEmailContent.Replace("<#EMP_ALIAS>", sEmpAliasEmp);
            sEmailContent = sEmailContent.Replace("<#EMP_DEPT>", sEmpAliasDept);
            sEmailContent = sEmailContent.Replace("<#LEAVE_CODE>", sLeaveCode);
            sEmailContent = sEmailContent.Replace("<#START_DATE>", sStartDate);
            sEmailContent = sEmailContent.Replace("<#END_DATE>", sEndDate);
            // Two extra tokens carry the received date and the document id. They are filled into
            // the body only.
            sEmailContent = sEmailContent.Replace("<#SUPPDOCRECEIVED>", sReceiveDate);
            sEmailContent = sEmailContent.Replace("<#SUPPDOCID>", sSuppDocId);

            //Send to list
            if (sEmailReceiver != "")
                sEmailToList = sEmailReceiver;

            if (sEmailToList.EndsWith(";")) sEmailToList = sEmailToList.Substring(0, sEmailToList.Length - 1);
            // The applicant's e-mail address is used as the sender, with one trailing ";" removed.
            if (sEmpAliasMail.EndsWith(";")) sEmpAliasMail = sEmpAliasMail.Substring(0, sEmpAliasMail.Length - 1);
            if (sCCList.EndsWith(";")) sCCList = sCCList.Substring(0, sCCList.Length - 1);

            // If the applicant has no e-mail value, the sender passed to Email is "".
            Email oMailSender = new Email(sMailServerIP, "", sEmailToList, sEmpAliasMail, sCCList, sEmailSubject, sEmailContent, bAuthetication, sLoginId, sPassword);

            bSuccess = oMailSender.Send();
            #endregion

            // Only a send failure sets ErrMsg here. The field lookups above do not stop the
            // method.
            if (!bSuccess)
            {
                ErrMsg = oMailSender.ErrMsg;
                return false;
            }

            return true;
        }

    }


}
