/*
 * Builds the data behind a leave calendar. GetCalendarLeaveItemList reads leave transaction rows,
 * keeps those with a positive day or hour amount, adds details from each row's employee-leave
 * record, and appends them to a CalendarLeaveItemList. GetCalendarCustomList walks every date from
 * the misc item's start date to its end date. For each date it combines such a leave list with the
 * off-day and public-holiday lists into HTML text, which it adds to a CalendarCustomDayList. When
 * the session access is "emp", both methods first read the employee's LEAVE_HID_CAL setup value;
 * that value and the token flags decide which leave codes, reasons and pop-up tables appear.
 * Adapter failures set ErrMsg with a numeric suffix and return false.
 */
namespace Lorrerex.Engine.Leave
{
    using Lorrerex.Engine.Leave.Adapter;
    using Lorrerex.Engine.Leave.Class;
    using Lorrerex.eSolution.Class;
    using Lorrerex.WebUtil;
    using System;
    using System.Data;
    using System.Web;
    using Lorrerex.DataUtil;

    public partial class Leave_Handler : EngineLeavePage
    {
        /// <summary>
        /// Appends one item to itmCalLeaveList for each qualifying transaction row and never clears
        /// the list first, so a reused list keeps its earlier items. Returns false with ErrMsg set
        /// as soon as any adapter read fails; items added before the failure stay in the list.
        /// </summary>
        public bool GetCalendarLeaveItemList(TokenItem itmToken, LeaveTrxAdapter.Parameter prmLeavTrx, ref CalendarLeaveItemList itmCalLeaveList)
        {
            // hidCal stays empty unless the session access is "emp" and a setup row exists, so for
            // other access modes none of the "L", "P" or "D" checks below can match.
            string hidCal = string.Empty;
            DataTable table;
            if (LoginSession.ELeaveAccess == "emp")
            {
                SetupAdapter.Parameter parameter = new SetupAdapter.Parameter();
                parameter.Query.EmpNo = LoginSession.EmpNo;
                DataTable dat = new DataTable();
                // Only the first returned setup row is used; an empty result leaves hidCal empty.
                if (!this.adpSetup.Open(ref dat, parameter))
                {
                    this.ErrMsg = this.adpSetup.ErrMsg + "-07187";
                    return false;
                }
                if (dat.Rows.Count > 0)
                {
                    hidCal = dat.Rows[0]["LEAVE_HID_CAL"].ToString().Trim();
                }
                parameter = null;
                dat.Clear();
                dat.Dispose();
            }
            table = new DataTable();
            // prmLeavTrx is passed through unchanged, so the caller's parameter alone decides
            // which transaction rows are read.
            if (!this.adpLeaveTrx.Open(ref table, prmLeavTrx))
            {
                this.ErrMsg = this.adpLeaveTrx.ErrMsg + "-06747";
                return false;
            }
            foreach (DataRow row in table.Rows)
            {
                string id = string.Empty;
                string empNo = string.Empty;
                string name = string.Empty;
                string empName = string.Empty;
                string dept = string.Empty;
                string leaveCode = string.Empty;
                string am_pm = string.Empty;
                string approved = string.Empty;
                string reason = string.Empty;
                string reference = string.Empty;
                string timeIn = string.Empty;
                string timeOut = string.Empty;
                string hrRcm = string.Empty;
                string cancelFlag = string.Empty;
                double dDay = 0.0;
                double dHour = 0.0;
                // Fallback value used only when the DATE column is null.
                DateTime date = new DateTime(2000, 1, 1);
                // The display name starts as the employee code. It becomes the alias when the
                // alias is non-blank, and the surname is appended when the token's AliasSurname is
                // "1". For example, alias "Ann" and surname "Lee" give "Ann Lee"; a blank alias
                // keeps the code.
                if (!row.IsNull("EMPCODE"))
                {
                    empNo = row["EMPCODE"].ToString().Trim();
                    name = row["EMPCODE"].ToString().Trim();
                    if (!row.IsNull("EMP_ALIAS") && !string.IsNullOrEmpty(row["EMP_ALIAS"].ToString().Trim()))
                    {
                        name = row["EMP_ALIAS"].ToString().Trim();
                        if (itmToken.AliasSurname == "1")
                        {
                            name = name + " " + row["SURNAME"].ToString().Trim();
                        }
                    }
                    empName = row["EMP_NAME"].ToString().Trim();
                }
                if (!row.IsNull("DATE"))
                {
                    // .Date drops any time-of-day part, so the value holds a whole calendar day.
                    date = Convert.ToDateTime(row["DATE"]).Date;
                }
                // When hidCal is "L", the leave code is left empty for every row.
                if (!row.IsNull("LEAVE_CODE") && (hidCal != "L"))
                {
                    leaveCode = row["LEAVE_CODE"].ToString().Trim();
                }
                if (!row.IsNull("DAY"))
                {
                    dDay = Convert.ToDouble(row["DAY"]);
                }
                if (!row.IsNull("HOUR"))
                {
                    dHour = Convert.ToDouble(row["HOUR"]);
                }
                if (!row.IsNull("AM_PM"))
                {
                    am_pm = row["AM_PM"].ToString().Trim();
                }
                if (!row.IsNull("APPROVED"))
                {
                    approved = row["APPROVED"].ToString().Trim();
                }
                if (!row.IsNull("ID"))
                {
                    id = row["ID"].ToString().Trim();
                }
                if (!row.IsNull("DEPARTMENT_CODE"))
                {
                    dept = row["DEPARTMENT_CODE"].ToString().Trim();
                }
                // Only rows with a positive day or hour amount become calendar items. A row where
                // both values are zero or null is skipped and costs no extra query. Each kept row
                // triggers one employee-leave read, so the number of queries grows with the number
                // of rows.
                if ((dDay > 0.0) || (dHour > 0.0))
                {
                    EmpleaveAdapter.Parameter parameter2 = new EmpleaveAdapter.Parameter();
                    parameter2.Field = EmpleaveAdapter.Field.CalLeaveItem;
                    parameter2.Query.Id = eSolution.Class.Extensions.ToInt(id);
                    DataTable dtb2 = new DataTable();
                    // A failed read aborts the whole list build. Items appended for earlier rows
                    // remain in itmCalLeaveList.
                    if (!this.adpEmpleave.Open(ref dtb2, parameter2))
                    {
                        this.ErrMsg = this.adpEmpleave.ErrMsg + "-06821";
                        return false;
                    }
                    // If no employee-leave record matches, the item is still added below, with HR
                    // recommendation, reason, reference, cancel flag and times left empty.
                    if (dtb2.Rows.Count > 0)
                    {
                        DataRow leaveRow = dtb2.Rows[0];
                        if (!leaveRow.IsNull("HR_RECOMMEND"))
                        {
                            hrRcm = leaveRow["HR_RECOMMEND"].ToString().Trim();
                        }
                        // Reason and reference are only loaded when the token does not hide the
                        // pop-up and hidCal is neither "P" nor "D". The pop-up table in
                        // GetCalendarCustomList is guarded by the same condition.
                        if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                        {
                            if (!leaveRow.IsNull("REMARKS"))
                            {
                                // Double quotes become single quotes before HTML encoding. Line
                                // breaks are turned into <br/> after encoding, so the tags
                                // themselves are not escaped. Only Environment.NewLine sequences
                                // are converted.
                                reason = HttpUtility.HtmlEncode(leaveRow["REMARKS"].ToString().Trim().Replace("\"", "'")).Replace(Environment.NewLine, "<br/>");
                            }
                            if (!leaveRow.IsNull("REFERENCE"))
                            {
                                reference = HttpUtility.HtmlEncode(leaveRow["REFERENCE"].ToString().Trim().Replace("\"", "'")).Replace(Environment.NewLine, "<br/>");
                            }
                        }
                        if (!leaveRow.IsNull("CANCEL_FLAG"))
                        {
                            cancelFlag = leaveRow["CANCEL_FLAG"].ToString().Trim();
                        }
                        if (!leaveRow.IsNull("TIMEIN"))
                        {
                            timeIn = leaveRow["TIMEIN"].ToString().Trim();
                        }
                        if (!leaveRow.IsNull("TIMEOUT"))
                        {
                            timeOut = leaveRow["TIMEOUT"].ToString().Trim();
                        }
                    }
                    dtb2.Clear();
                    dtb2.Dispose();
                    // Every kept row produces exactly one item, including rows whose
                    // employee-leave lookup found nothing.
                    itmCalLeaveList.AddItem(id, empNo, name, empName, dept, date, leaveCode, dDay, dHour, am_pm, approved, reason, reference, timeIn, timeOut, hrRcm, cancelFlag);
                }
            }
            // The transaction table is only released after all rows have been processed, because
            // the loop reads from it.
            table.Clear();
            table.Dispose();
            return true;
        }

        /// <summary>
        /// Replaces days with a new list holding one entry per date, from itmMisc.StartDate to
        /// itmMisc.EndDate inclusive. If the start date is after the end date, days is left exactly
        /// as passed in and the method still returns true. Only a failed setup read returns false.
        /// </summary>
        public bool GetCalendarCustomList(TokenItem itmToken, MiscItem itmMisc, EmpCldList objOffDay, PublicItemList objPublicHoliday, CalendarLeaveItemList itmCalLeaveList, ref CalendarCustomDayList days)
        {
            DateTime dtTmpDate = itmMisc.StartDate;
            string hidCal = string.Empty;
            if (LoginSession.ELeaveAccess == "emp")
            {
                SetupAdapter.Parameter parameter = new SetupAdapter.Parameter();
                parameter.Query.EmpNo = LoginSession.EmpNo;
                DataTable dat = new DataTable();
                if (!this.adpSetup.Open(ref dat, parameter))
                {
                    this.ErrMsg = this.adpSetup.ErrMsg + "-07187";
                    return false;
                }
                if (dat.Rows.Count > 0)
                {
                    hidCal = dat.Rows[0]["LEAVE_HID_CAL"].ToString().Trim();
                }
                parameter = null;
                dat.Clear();
                dat.Dispose();
            }
            // The new day list is only created when the range is non-empty.
            if (dtTmpDate <= itmMisc.EndDate)
            {
                days = new CalendarCustomDayList();
                while (dtTmpDate <= itmMisc.EndDate)
                {
                    string leaveText = string.Empty;
                    string dayText = string.Empty;
                    string dayColor = string.Empty;
                    string toorltip = string.Empty;
                    string holidayDesc = string.Empty;
                    string bgColor = string.Empty;
                    string rowColor = string.Empty;
                    string strTmpEmp = string.Empty;
                    string popupTable = string.Empty;
                    int emplCount = 0;
                    // Off days are only coloured when the token's CalShowOff is "1". The loop
                    // stops at the first entry after the current date, so it relies on objOffDay
                    // being in ascending date order. If several entries share the date, the last
                    // one decides the colour: "Yellow" for work code "O", blank otherwise.
                    if (itmToken.CalShowOff == "1")
                    {
                        foreach (EmpCldItem itmEmpCldTmp in objOffDay)
                        {
                            if (itmEmpCldTmp.Date == dtTmpDate)
                            {
                                if (itmEmpCldTmp.WorkCode == "O")
                                {
                                    dayColor = "Yellow";
                                }
                                else
                                {
                                    dayColor = "";
                                }
                            }
                            else if (itmEmpCldTmp.Date > dtTmpDate)
                            {
                                break;
                            }
                        }
                    }
                    // Holidays are matched the same way, with the same early stop that assumes
                    // date order. When several entries share a date, the last description wins.
                    foreach (PublicItem itmPublicTmp in objPublicHoliday)
                    {
                        if (itmPublicTmp.Date == dtTmpDate)
                        {
                            holidayDesc = itmPublicTmp.Desc;
                        }
                        else if (itmPublicTmp.Date > dtTmpDate)
                        {
                            break;
                        }
                    }
                    // Builds the header of the day's pop-up table. The Reference column is added
                    // unless CalShowRef is "-1", and the Time Range column when CalShowTime is
                    // "1". The per-row cells added later use the same flags, so header and rows
                    // keep the same column count.
                    if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                    {
                        // Starting at "E9E6F2" makes the first data row flip to "FFFFFF", and the
                        // colour alternates from there.
                        rowColor = "E9E6F2";
                        popupTable =  "<table width='600' cellSpacing='1' cellPadding='3' border='1'>";
                        popupTable = popupTable + "<tr><td class='SmallFontBold' style='width:110;text-align:center;background-color:LIGHTGREY;'>Name</td>";
                        popupTable = popupTable + "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Leave</td>";
                        popupTable = popupTable + "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Day/Hour</td>";
                        popupTable = popupTable + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reason</td>";
                        if (itmToken.CalShowRef != "-1")
                        {
                            popupTable = popupTable + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reference</td>";
                        }
                        if (itmToken.CalShowTime == "1")
                        {
                            popupTable = popupTable + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Time Range</td>";
                        }
                        popupTable = popupTable + "</tr>";
                    }
                    // The whole leave list is scanned for every day, so the work grows with days
                    // times items. Only items whose Date equals the current day are used.
                    foreach (CalendarLeaveItem itmTmp in itmCalLeaveList)
                    {
                        if (itmTmp.Date == dtTmpDate)
                        {
                            // empCode holds the item's leave code. It is blanked for token access
                            // "emp" when HidECalLv is "1" or hidCal is "L".
                            string empCode = itmTmp.LeaveCode;
                            if ((itmToken.ELeaveAccess == "emp") && ((itmToken.HidECalLv == "1") || (hidCal == "L")))
                            {
                                empCode = "";
                            }
                            // The alias is shown unless it equals the employee number, in which
                            // case the full name is used. CalShowName "1" always forces the full
                            // name. Name and code are HTML-encoded here before going into the
                            // markup.
                            string displayName = itmTmp.EmpAlias;
                            if (displayName == itmTmp.EmpNo)
                            {
                                displayName = itmTmp.EmpName;
                            }
                            if (itmToken.CalShowName == "1")
                            {
                                displayName = itmTmp.EmpName;
                            }
                            displayName = HttpUtility.HtmlEncode(displayName);
                            empCode = HttpUtility.HtmlEncode(empCode);
                            string amPm = "";
                            if (itmTmp.AMPM != "")
                            {
                                amPm = " (" + itmTmp.AMPM + ")";
                            }
                            string reason = "";
                            // The reason and reference are wrapped in brackets only when they are
                            // non-empty and hidCal is not "D"; otherwise they add nothing.
                            if ((itmTmp.Reason != "") && (hidCal != "D"))
                            {
                                reason = " [" + itmTmp.Reason + "]";
                            }
                            string reference = "";
                            if ((itmTmp.Reference != "") && (hidCal != "D"))
                            {
                                reference = " [" + itmTmp.Reference + "]";
                            }
                            // The pending background depends on the approval status. If
                            // CalPendColor is set, status "c" with HR recommendation "0" uses that
                            // colour, and any other "c" or empty status uses pink. Without
                            // CalPendColor, "c" or empty is pink. For example, status "c",
                            // recommendation "1" and CalPendColor "orange" give pink. Other
                            // statuses get no background.
                            bgColor = "";
                            if (itmToken.CalPendColor != "")
                            {
                                if ((itmTmp.Approved == "c") && (itmTmp.HRRecommend == "0"))
                                {
                                    bgColor = " bgcolor='" + itmToken.CalPendColor + "'";
                                }
                                else if ((itmTmp.Approved == "c") || string.IsNullOrEmpty(itmTmp.Approved))
                                {
                                    bgColor = " bgcolor='pink'";
                                }
                            }
                            else if ((itmTmp.Approved == "c") || string.IsNullOrEmpty(itmTmp.Approved))
                            {
                                bgColor = " bgcolor='pink'";
                            }
                            // An empty itmMisc.Department shows every item; otherwise only items
                            // whose department code matches exactly are shown and counted.
                            bool flag = false;
                            if (itmMisc.Department != "")
                            {
                                if (itmTmp.Dept == itmMisc.Department)
                                {
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                                {
                                    // Alternates the pop-up row colour for each item that passes
                                    // the department filter.
                                    if (rowColor == "FFFFFF")
                                    {
                                        rowColor = "E9E6F2";
                                    }
                                    else
                                    {
                                        rowColor = "FFFFFF";
                                    }
                                    popupTable = popupTable + "<tr><td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + displayName + "</td>";
                                    popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + empCode + "</td>";
                                }
                                // Day amounts take precedence over hours, so an item with both
                                // shows only its days. For example, name "Ann", 0.5 days, code
                                // "AL" and AM/PM "AM" give "Ann - 0.5 Day AL (AM)".
                                if (itmTmp.Day > 0.0)
                                {
                                    leaveText = leaveText + "<tr><td" + bgColor + " class='SmallFont' style='color:#524A4A;'>" + displayName + " - " + itmTmp.Day.ToString() + " Day " + empCode + amPm + "<br><br>";
                                    if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                                    {
                                        popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + itmTmp.Day.ToString() + " Day " + amPm + "</td>";
                                    }
                                }
                                else if (itmTmp.Hour > 0.0)
                                {
                                    leaveText = leaveText + "<tr><td" + bgColor + " class='SmallFont' style='color:#524A4A;'>" + displayName + " - " + itmTmp.Hour.ToString() + " Hour " + empCode + amPm + "<br><br>";
                                    if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                                    {
                                        popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + itmTmp.Hour.ToString() + " Hour " + amPm + "</td>";
                                    }
                                }
                                // Adds the remaining pop-up cells under the same Reference and
                                // Time Range flags as the header.
                                if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                                {
                                    popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + reason + "</td>";
                                    if (itmToken.CalShowRef != "-1")
                                    {
                                        popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + reference + "</td>";
                                    }
                                    if (itmToken.CalShowTime == "1")
                                    {
                                        popupTable = popupTable + "<td class='SmallFont' style='text-align:left;background-color=" + rowColor + ";'>&nbsp;" + itmTmp.TimeIn + " - " + itmTmp.TimeOut + "</td>";
                                    }
                                    popupTable = popupTable + "</tr>";
                                }
                                // emplCount only rises when the employee number differs from the
                                // previous counted item. Consecutive items for the same employee
                                // therefore count once, but the order A, B, A counts three.
                                if (strTmpEmp != itmTmp.EmpNo)
                                {
                                    emplCount++;
                                    strTmpEmp = itmTmp.EmpNo;
                                }
                            }
                        }
                    }
                    // Closes the pop-up table that was opened under the same condition before the
                    // item loop.
                    if ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D")))
                    {
                        popupTable = popupTable + "</table>";
                    }
                    // The cell text starts with the short date, then the holiday description when
                    // there is one, then an inner table that receives the leave rows. An empty
                    // leaveText appends nothing, so the last two branches only differ in that
                    // concatenation.
                    if (holidayDesc != "")
                    {
                        dayText = dtTmpDate.ToShortDateString() + "<br><font color='black'>" + holidayDesc + "</font><br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + leaveText;
                    }
                    else if (leaveText != "")
                    {
                        dayText = dtTmpDate.ToShortDateString() + "<br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + leaveText;
                    }
                    else
                    {
                        dayText = dtTmpDate.ToShortDateString() + "<br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>";
                    }
                    // Unless HidCalCount is "1", the cell shows "employees/total", where the total
                    // comes from itmMisc.Count. When at least one employee was counted and the
                    // pop-up is allowed, the count becomes a thickbox link to a hidden div. The
                    // div id ends with the day of the month; for the 7th it is
                    // "hiddenModalContent7".
                    if (itmToken.HidCalCount != "1")
                    {
                        if ((emplCount > 0) && ((itmToken.HidCalPopUp != "1") && ((hidCal != "P") && (hidCal != "D"))))
                        {
                            string dayNo = dtTmpDate.Day.ToString();
                            dayText = dayText + "<tr><td><br>";
                            dayText = dayText + "<a href='#TB_inline?height=300&width=650&inlineId=hiddenModalContent" + dayNo + "' title='" + dtTmpDate.ToString("dd MMM yyyy") + " leave' class='thickbox' ><span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + emplCount.ToString() + "/" + itmMisc.Count.ToString() + "</span></a>";
                            dayText = dayText + "<div id='hiddenModalContent" + dayNo + "'  style='display:none;height:300px;overflow:auto;'><p>";
                            dayText = dayText + popupTable;
                            dayText = dayText + "</p></div>";
                            dayText = dayText + "</td></tr>";
                        }
                        else
                        {
                            dayText = dayText + "<tr><td><br><span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + emplCount.ToString() + "/" + itmMisc.Count.ToString() + "</span></td></tr>";
                        }
                    }
                    // Only today's date gets the image path in toorltip.
                    if (dtTmpDate == DateTime.Now.Date)
                    {
                        toorltip = "/" + PathUtil.GetSolutionName() + "/Image/default.gif";
                    }
                    // Adds the day entry, then advances by one day until the end date has been
                    // added.
                    days.AddDay(dtTmpDate, dayColor, toorltip, dayText);
                    dtTmpDate = dtTmpDate.AddDays(1.0);
                }
            }
            return true;
        }
    }
}
