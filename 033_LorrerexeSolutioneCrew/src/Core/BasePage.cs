/*
 * Base class for the crew pages. It holds string constants for page titles, template folders,
 * messages, one-letter work codes and word-form detail status codes, and turns those codes into
 * display text and HTML colours. It also fills date-chooser ranges, does week and weekday
 * arithmetic, and reads shift-pattern data through CrewShiftPatternAdapter into named tables of
 * the caller's DbConnect dataset. GetStatusTable combines the code, description and colour helpers
 * into one legend table, using the ECrewSession values DetailsStatusList and CompensateAtlText.
 * ExportExcel fills a FlexCel template and streams it as an .xls download; on failure it sets
 * ErrMsg instead.
 */
using System;
using System.Web.UI;
using System.Globalization;
using FlexCel.Report;
using FlexCel.Core;
using Lorrerex.eSolution.Controls; 
using System.Data;
using System.IO;
using System.Drawing;
using Lorrerex.eSolution.eCrew.Adapter;

namespace Lorrerex.eSolution.eCrew.Core
{
  /// <summary>
  /// ErrMsg, MapPath and Response are used below but not declared here, so they reach this class
  /// through Lorrerex.eSolution.Class.BasePage.
  /// </summary>
  public class BasePage : Lorrerex.eSolution.Class.BasePage
  {
    #region Class Constant
    public static class PageName
    {
      public static string EntryCrewList = "Crew List";
      public static string EntryCrewAdjustment = "Crew Adjustment";
      public static string EntryScheduleComp = "Schedules Comparison";
      public static string EntrySignInOut  = "Sign In/Sign Out";
      public static string EntryApproveCrewList = "Approve Crew List";
      public static string MgtReport = "Report";
      public static string MgtChangePwd = "Change Password";
      public static string SetupShiftPattern = "Shift Pattern";
      public static string SetupShiftLinkage = "Shift Linkage";
      public static string SetupAccessPermission = "Access Permission";     
      public static string SetupCodeSetup = "Code Setup";        
    }

    /// <summary>
    /// The ~ prefix makes these paths relative to the application root, so they must be resolved
    /// (ExportExcel uses MapPath) before any file access.
    /// </summary>
    public static class PageLocation
    {
      public static string EmailTemplateRootPath = "~/eCrew/Template/Email/";
      public static string ReportTemplateRootPath = "~/eCrew/Template/Report/";
    }
    
    public static class PageGroupName
    {
      public static string Entry = "Crew Entry";
      public static string Management = "Crew Management";
      public static string Setup = "Setup";
    }

    public static class MessagePrompt
    {
      public static string ConfirmToSave = "Are you sure you want to save?";
      public static string ConfirmToDelete = "Are you sure you want to delete?";
      public static string ConfirmToCancel = "Are you sure you want to cancel?";
      public static string NoSchedule = "There is no work schedule on selected cell.";
    }

    public static class MessageError
    {
      /// <summary>
      /// {0} is a placeholder for String.Format, meant to receive the name of the blank field.
      /// </summary>
      public static string NotAllowInputNull = "Not allow to input blank value on {0}.";
    }

    public static class DBErrorMsg
    {
      public static string QueryTblFull = "Query table full";
      public static string MaxNoOfWorkExceeded = "Maximum number of work areas exceeded.";
    }
    #endregion
    #region Class member
    /// <summary>
    /// Cell codes are compared by exact, case-sensitive string equality. WorkCodeDesc and
    /// DetailStatusDesc repeat these letters as case literals, because switch labels need constants
    /// and these fields are not const. Changing a letter here means changing it there too.
    /// </summary>
    public static class WorkCode
    {
      // Blank: Not schedule yet.
      public static string OffBoard = "F";
      public static string OnBoard = "O";
      public static string Sick = "S";
      public static string Medical = "L";
      public static string Training = "T";
      public static string Other = "R";
      public static string OverTime = "V";
      public static string UnderTime = "U";
      public static string Transfer = "N";
      public static string MultiStatus = "M";
      public static string CrossShift = "X";
      public static string CrewChange = "C";
      public static string TerminateResign = "Q";
      public static string Compensate = "P";
    }


    /// <summary>
    /// GetStatusTable pairs each word code with a letter in its CODE2 column, for example SICK with
    /// S and MEDICAL with L. Colour lookups always go through that letter.
    /// </summary>
    public static class DetailStatusCode
    {
      public static string Sick = "SICK";
      public static string Medical = "MEDICAL";
      public static string Training = "TRAINING";
      public static string Other = "OTHER";
      public static string OverTime = "OVERTIME";
      public static string Transfer = "TRANSFER";
      public static string UnderTime = "UNDERTIME";
      public static string Compensate = "COMPENSATE";
    }
    public static class ApprovalType
    {
      public static string Flat = "FLAT";
      public static string Hierarchy = "HIERARCHY";
    }
    #endregion
    /// <summary>
    /// Returns "" for any code not listed, including null, since a switch on a null string falls to
    /// default. Both word codes and the letters C, M, X and Q are accepted.
    /// </summary>
    public static string DetailStatusDesc(string sDetailStatusCode)
    {
      string sDesc = "";
      switch (sDetailStatusCode)
      {
        case "SICK":
          sDesc = "Sick";
          break;
        case "MEDICAL":
          sDesc = "Medical";
          break;
        case "TRAINING":
          sDesc = "Training";
          break;
        case "OTHER":
          sDesc = "Other";
          break;
        case "OVERTIME":
          sDesc = "Overtime";
          break;
        case "TRANSFER":
          sDesc = "Transfer";
          break;
        //-----------Work Plan ---
        case "C":
          sDesc = "Crew Change";
          break;
        case "M":
          sDesc = "Multi Status";
          break;
        case "X":
          sDesc = "Discrepancy";
          break;
        case "Q":
          sDesc = "Terminated/ Resigned";
          break;
        case "UNDERTIME":
          sDesc = "Undertime";
          break;
        case "COMPENSATE":
          sDesc = "Compensate";
          break;
        default:
          break;
      }

      return sDesc;
    }

    /// <summary>
    /// Only F, O, M, X, Q and P have text here; S, L, T, R, V, U, N and C return "". This is why
    /// GetStatusTable takes the C label from DetailStatusDesc.
    /// </summary>
    public static string WorkCodeDesc(string sWorkCode)
    {
      string sWorkCodeDesc = "";
      switch (sWorkCode)
      {
        //-----------Work Code ---
        case "F":
          sWorkCodeDesc = "Off Board";
          break;
        case "O":
          sWorkCodeDesc = "On Board";
          break;
        case "M":
          sWorkCodeDesc = "Multi Status";
          break;
        case "X":
          sWorkCodeDesc = "Discrepancy";
          break;
        case "Q":
          sWorkCodeDesc = "Terminated/ Resigned";
          break;
        case "P":
          sWorkCodeDesc = "Compensate";
          break;
        default:
          break;
      }

      return sWorkCodeDesc;
    }

    /// <summary>
    /// Set default select date, start is from first day, end last day of current month
    /// </summary>
    public void SetDefaultStartEndDateByMonth(WebDateChooser wdcStart, WebDateChooser wdcEnd)
    {
      try
      {
        // SystemDate is parsed with the current culture. If parsing fails, the empty catch
        // swallows the error and both choosers keep their previous values.
        string sYaer = DateTime.Parse(ECrewSession.SystemDate).Year.ToString();
        int iMonth = DateTime.Parse(ECrewSession.SystemDate).Month;
        //set the month(firstdate~lastdate)
        wdcStart.Value = DateTime.Parse(sYaer + "-" + iMonth + "-01");
        // The end date is the 1st plus one month minus one day. For a February in a leap year this
        // gives the 29th.
        wdcEnd.Value =DateTime.Parse(sYaer + "-" + iMonth + "-01").AddMonths(1).AddDays(-1);
      }
      catch
      { }
    }

    /// <summary>
    /// Set default select date, start is from first day, end last day of current year
    /// </summary>
    public void SetDefaultStartEndDateByYear(WebDateChooser wdcStart, WebDateChooser wdcEnd)
    {            
      // Takes the year from the server clock (DateTime.Now), not from ECrewSession.SystemDate as
      // the monthly variant does.
      this.SetDefaultStartEndDateByYear(wdcStart, wdcEnd, int.Parse(System.DateTime.Now.ToString("yyyy")));
    }

    /// <summary>
    /// Set default select date, start is 01-01-year, end 31-12-year 
    /// </summary>
    public void SetDefaultStartEndDateByYear(WebDateChooser wdcStart, WebDateChooser wdcEnd, int iYear)
    {
      int iNextYear = iYear + 1;
      //set the fromdate to 01-01-year
      wdcStart.Value = "01/01/" + iYear.ToString();
      //set the todate to 31-12-year
      wdcEnd.Value = DateTime.Parse(iNextYear + "-01-01").AddDays(-1).ToString("dd/MM/yyyy");
    }

    /// <summary>
    /// Set select date with one extra month on each side of the year
    /// </summary>
    public void SetFromToDateWithExtraTwoMthsByYear(WebDateChooser wdcStart, WebDateChooser wdcEnd, int iYear)
    {
      int iNextYear = iYear + 1;
      // The start becomes 1 December of the previous year. The end is 31 December plus one month,
      // which is 31 January of the following year, so the range covers 14 months.
      wdcStart.Value = DateTime.Parse("01/01/" + iYear.ToString()).AddMonths(-1);
      wdcEnd.Value = DateTime.Parse(iNextYear + "-01-01").AddDays(-1).AddMonths(1);
    }

    /// <summary>
    /// Set Crew Popup Style
    /// </summary>
    /// <param name="elCrew">user control crew</param>
    public void SetCrewPopupStyle(eCrew.UserControl.CrewList elCrew)
    {
      // The employee name box is widened to 30. Calling blur() on focus drops focus at once, so
      // the number and name boxes cannot be typed into. Both are then cleared, and default
      // employee assignment is turned off.
      elCrew.empNameSize = 30;
      elCrew.empNoAddAttribute("onFocus", "blur();"); 
      elCrew.empNameAddAttribute("onFocus", "blur();");
      elCrew.empNoCSS("ctl_read_only");
      elCrew.empNameCSS("ctl_read_only");
      elCrew.empNo = "";
      elCrew.empName = "";
      elCrew.NeedDefaultAssignEmp = false;
    }

    // retrieve the week number of the year for the given date
    public int GetWeekNumber(DateTime dtPassed, string sDayOfWeek)
    {
      // The day name sets the first day of the week. Under FirstFourDayWeek, week 1 is the first
      // week with at least four days in the new year, so early January dates can return the
      // previous year's last week number (52 or 53).
      System.DayOfWeek week = GetDayOfWeek(sDayOfWeek);

      System.Globalization.CultureInfo myCI = System.Globalization.CultureInfo.CurrentCulture;
      int weekOfYear = myCI.Calendar.GetWeekOfYear(dtPassed, System.Globalization.CalendarWeekRule.FirstFourDayWeek, week);

      return weekOfYear;
    }
    // convert the day name to day of week
    public DayOfWeek GetDayOfWeek(string sDayOfWeek)
    {
      // Matching ignores case via ToUpper. Unknown names fall back to Sunday, and a null name
      // throws NullReferenceException.
      DayOfWeek week = DayOfWeek.Sunday;

      if (sDayOfWeek.ToUpper() == "SUNDAY") week = DayOfWeek.Sunday;
      else if (sDayOfWeek.ToUpper() == "MONDAY") week = DayOfWeek.Monday;
      else if (sDayOfWeek.ToUpper() == "TUESDAY") week = DayOfWeek.Tuesday;
      else if (sDayOfWeek.ToUpper() == "WEDNESDAY") week = DayOfWeek.Wednesday;
      else if (sDayOfWeek.ToUpper() == "THURSDAY") week = DayOfWeek.Thursday;
      else if (sDayOfWeek.ToUpper() == "FRIDAY") week = DayOfWeek.Friday;
      else if (sDayOfWeek.ToUpper() == "SATURDAY") week = DayOfWeek.Saturday;

      return week;
    }
    //Retrieve no of the specific days this month, giving the month i.e. number of Thursdays at the particular month
    public int NoOfSpecificDaysThisMonth(DateTime dGivenDate, string sDayOfWeek)
    {
      // Every weekday occurs at least four times in the first 28 days. Only the first DaysInMonth
      // % 7 weekdays, counted from the weekday of the 1st, get a fifth. lastDayOfMonth holds the
      // 1st of the month.
      int iNoOfDays = 4;
      DayOfWeek week = GetDayOfWeek(sDayOfWeek);
      DateTime lastDayOfMonth = new DateTime(dGivenDate.Year, dGivenDate.Month, 1);
      int iRemainder = DateTime.DaysInMonth(dGivenDate.Year, dGivenDate.Month) % 7;

      // Trace for a 31-day month starting on Wednesday (remainder 3): Friday is 2 days after, and
      // 2 < 3, so the result is 5. Saturday is 3 after, not below 3, so 4. Monday wraps to 7+1-3 =
      // 5, so 4. A 28-day February has remainder 0 and always gives 4.
      if (week >= lastDayOfMonth.DayOfWeek && (week - lastDayOfMonth.DayOfWeek) < iRemainder)
      {
        iNoOfDays += 1;
      }
      else if (week < lastDayOfMonth.DayOfWeek && ((7 + week - lastDayOfMonth.DayOfWeek) < iRemainder))
      {
        iNoOfDays += 1;
      }

      return iNoOfDays;
    }

    //Get all the matching shifts for the given day of week and year
    public string[] GetShiftByDayOfWeek(ref DbUtil.DbConnect DbConn, string sDayOfWeek, string sYear)
    {
      // Results are loaded into table dtTempShiftMaster of DbConn's dataset, which stays there
      // after the call.
      CrewShiftPatternAdapter clsShiftPatternAdapter = new CrewShiftPatternAdapter();

      bool bIsDataFound = false;
      bIsDataFound = clsShiftPatternAdapter.GetShiftByWeekOfDay(ref DbConn, "dtTempShiftMaster", sYear, sDayOfWeek);
      if (!bIsDataFound || DbConn.dbDataSet.Tables["dtTempShiftMaster"] == null ||
          DbConn.dbDataSet.Tables["dtTempShiftMaster"].Rows.Count < 1) return new string[1];
      string[] sTempShift = new string[DbConn.dbDataSet.Tables["dtTempShiftMaster"].Rows.Count];
      int index = 0;
      foreach (DataRow row in DbConn.dbDataSet.Tables["dtTempShiftMaster"].Rows)
      {
        // Codes are trimmed and kept in the row order the adapter returned.
        sTempShift[index] = row["SHIFT_CODE"].ToString().Trim();
        index++;
      }
      return sTempShift;
    }

    //Get day of week - Just for shift char
    public string GetDayOfWeekByShift(ref DbUtil.DbConnect DbConn, string sShiftCode, string sYear)
    {
      CrewShiftPatternAdapter clsShiftPatternAdapter = new CrewShiftPatternAdapter();
      string sWeekOfDay = "";

      //Get day of week by combination of shift and year.
      CrewShiftPatternAdapter.Parameter _ShiftDetailPatternAdapter_param = new CrewShiftPatternAdapter.Parameter();
      _ShiftDetailPatternAdapter_param.Query.ShiftCode = sShiftCode;
      _ShiftDetailPatternAdapter_param.Query.Year = sYear;
      // Filters by shift code and year through the adapter's Parameter.Query and fills table
      // dtDayOfWeekByShift of DbConn's dataset.
      bool bIsDataFound = clsShiftPatternAdapter.Open(ref DbConn, "dtDayOfWeekByShift", _ShiftDetailPatternAdapter_param);

      // The empty branch leaves the result as "" when nothing is found. Otherwise only the first
      // row's DAY_OF_WEEK is used, trimmed.
      if (!bIsDataFound || DbConn.dbDataSet.Tables["dtDayOfWeekByShift"] == null ||
          DbConn.dbDataSet.Tables["dtDayOfWeekByShift"].Rows.Count < 1) { }
      else
      {
        sWeekOfDay = DbConn.dbDataSet.Tables["dtDayOfWeekByShift"].Rows[0]["DAY_OF_WEEK"].ToString().Trim();
      }
      return sWeekOfDay;
    }


    ///Retrieve the week number of the month by giving date (weekends are not excluded)
    public static int GetWeekOfMonth(DateTime date)
    {
      DateTime beginningOfMonth = new DateTime(date.Year, date.Month, 1);
      // Moves the date forward to the last day of its week, the day before the culture's
      // FirstDayOfWeek. Whole 7-day spans are then counted from the 1st.
      while (date.Date.AddDays(1).DayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
        date = date.AddDays(1);
      // With Sunday as first day and the 1st on a Wednesday, the 10th (Friday) moves to Saturday
      // the 11th. That gives 10 days / 7, truncated to 1, plus 1, so week 2. The first partial
      // week counts as week 1.
      return (int)Math.Truncate(date.Subtract(beginningOfMonth).TotalDays / 7f) + 1;
    }

		public Color GetColorCode(string sWorkCode)
		{
			// Converts the hex string from GetHtmlColorCode into a System.Drawing.Color, so
			// unknown codes become white.
			string sColorCode = GetHtmlColorCode(sWorkCode);
			return ColorTranslator.FromHtml(sColorCode);
		}
		
		static public string GetHtmlColorCode(string sWorkCode)
		{
			// White is the fallback for blank, null or unlisted codes. U (UnderTime) has no
			// branch, so it is white as well.
			string sColorCode = "#FFFFFF";
			if (WorkCode.OffBoard == sWorkCode)
			{
				sColorCode = "#ffffff";
			}
			else if (WorkCode.OnBoard == sWorkCode)
			{
				sColorCode = "#f7f19f";
			}
			else if (WorkCode.Sick == sWorkCode)
			{
				sColorCode = "#b2a1c7";
			}
			else if (WorkCode.Medical == sWorkCode)
			{
				sColorCode = "#17365d";
			}
			else if (WorkCode.Training == sWorkCode)
			{
				sColorCode = "#ffc000";
			}
			else if (WorkCode.Other == sWorkCode)
			{
				sColorCode = "#1029dd";
			}
			else if (WorkCode.MultiStatus == sWorkCode)
			{
				sColorCode = "#57c541";
			}
			else if (WorkCode.CrossShift== sWorkCode)
			{
				sColorCode = "#FC4747";
			}
			else if (WorkCode.CrewChange == sWorkCode)
			{
				sColorCode = "#00b0f0";
			}
			else if (WorkCode.Transfer== sWorkCode)
			{
				sColorCode = "#974706";
			}
			else if (WorkCode.OverTime == sWorkCode)
			{
				sColorCode = "#fbd4b4";
			}
      else if (WorkCode.TerminateResign == sWorkCode)
      {
        sColorCode = "#ff0000";
      }
      else if (WorkCode.Compensate == sWorkCode)
      {
        sColorCode = "#F864F3";
      }

			return sColorCode;
		}

    /// <summary>
    /// Set status table
    /// </summary>
    public static DataTable GetStatusTable()
    {
      // CODE holds the stored code (the word form for detail statuses, the letter otherwise).
      // CODE2 always holds the one-letter WorkCode, and COLOR is derived from it. Row order is F,
      // O, then the detail statuses, and always X, M, Q last.
      DataTable dtlStatus = new DataTable("dtlDetailsStatus");
      dtlStatus.Columns.Add(new DataColumn("CODE"));
      dtlStatus.Columns.Add(new DataColumn("DESC"));
      dtlStatus.Columns.Add(new DataColumn("CODE2"));
      dtlStatus.Columns.Add(new DataColumn("COLOR"));

      DataRow drNew = dtlStatus.NewRow();
      drNew["CODE"] = WorkCode.OffBoard;
      drNew["DESC"] = WorkCodeDesc(WorkCode.OffBoard);
      drNew["CODE2"] = WorkCode.OffBoard;
      drNew["COLOR"] = GetHtmlColorCode(WorkCode.OffBoard);
      dtlStatus.Rows.Add(drNew);

      drNew = dtlStatus.NewRow();
      drNew["CODE"] = WorkCode.OnBoard;
      drNew["DESC"] = WorkCodeDesc(WorkCode.OnBoard);
      drNew["CODE2"] = WorkCode.OnBoard;
      drNew["COLOR"] = GetHtmlColorCode(WorkCode.OnBoard);
      dtlStatus.Rows.Add(drNew);

      //Get the overwrite values for status desc
      if (String.IsNullOrEmpty(ECrewSession.DetailsStatusList))
      {
        drNew = dtlStatus.NewRow();
        drNew["CODE"] = WorkCode.CrewChange;
        drNew["DESC"] = DetailStatusDesc(WorkCode.CrewChange);
        drNew["CODE2"] = WorkCode.CrewChange;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.CrewChange);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Sick;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Sick);
        drNew["CODE2"] = WorkCode.Sick;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Sick);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Medical;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Medical);
        drNew["CODE2"] = WorkCode.Medical;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Medical);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Training;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Training);
        drNew["CODE2"] = WorkCode.Training;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Training);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.OverTime;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.OverTime);
        drNew["CODE2"] = WorkCode.OverTime;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.OverTime);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Transfer;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Transfer);
        drNew["CODE2"] = WorkCode.Transfer;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Transfer);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Other;
        drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Other);
        drNew["CODE2"] = WorkCode.Other;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Other);
        dtlStatus.Rows.Add(drNew);

        drNew = dtlStatus.NewRow();
        drNew["CODE"] = DetailStatusCode.Compensate;
        // A non-empty ECrewSession.CompensateAtlText replaces the Compensate label. The
        // session-list branch below does the same.
        if (String.IsNullOrEmpty(ECrewSession.CompensateAtlText))
          drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Compensate);
        else
          drNew["DESC"] = ECrewSession.CompensateAtlText;
        drNew["CODE2"] = WorkCode.Compensate;
        drNew["COLOR"] = GetHtmlColorCode(WorkCode.Compensate);
        dtlStatus.Rows.Add(drNew);
      }
      else
      {
        // One row is added per ';'-separated entry, in the given order, so duplicates repeat.
        // Matching is exact and case-sensitive with no trimming: "SICK; C" yields " C", which
        // matches nothing.
        string[] dtlStatusList = ECrewSession.DetailsStatusList.Split(';');
        for (int iRow = 0; iRow < dtlStatusList.Length; iRow++)
        {
          drNew = dtlStatus.NewRow();
          if (dtlStatusList[iRow] == WorkCode.CrewChange)
          {
            drNew["CODE"] = WorkCode.CrewChange;
            drNew["DESC"] = DetailStatusDesc(WorkCode.CrewChange);
            drNew["CODE2"] = WorkCode.CrewChange;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Sick)
          {
            drNew["CODE"] = DetailStatusCode.Sick;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Sick);
            drNew["CODE2"] = WorkCode.Sick;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Medical)
          {
            drNew["CODE"] = DetailStatusCode.Medical;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Medical);
            drNew["CODE2"] = WorkCode.Medical;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Training)
          {
            drNew["CODE"] = DetailStatusCode.Training;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Training);
            drNew["CODE2"] = WorkCode.Training;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.OverTime)
          {
            drNew["CODE"] = DetailStatusCode.OverTime;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.OverTime);
            drNew["CODE2"] = WorkCode.OverTime;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Transfer)
          {
            drNew["CODE"] = DetailStatusCode.Transfer;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Transfer);
            drNew["CODE2"] = WorkCode.Transfer;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Other)
          {
            drNew["CODE"] = DetailStatusCode.Other;
            drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Other);
            drNew["CODE2"] = WorkCode.Other;
          }
          else if (dtlStatusList[iRow] == DetailStatusCode.Compensate)
          {
            drNew["CODE"] = DetailStatusCode.Compensate;
            if (String.IsNullOrEmpty(ECrewSession.CompensateAtlText))
              drNew["DESC"] = DetailStatusDesc(DetailStatusCode.Compensate);
            else
              drNew["DESC"] = ECrewSession.CompensateAtlText;
            drNew["CODE2"] = WorkCode.Compensate;
          }
          // COLOR receives the HTML colour of the one-letter code, as in the
          // default branch.
          drNew["COLOR"] = GetHtmlColorCode(drNew["CODE2"].ToString());
          dtlStatus.Rows.Add(drNew);
        }
      }

      // These three rows are appended after either branch, with labels from WorkCodeDesc.
      drNew = dtlStatus.NewRow();
      drNew["CODE"] = WorkCode.CrossShift;
      drNew["DESC"] = WorkCodeDesc(WorkCode.CrossShift);
      drNew["CODE2"] = WorkCode.CrossShift;
      drNew["COLOR"] = GetHtmlColorCode(WorkCode.CrossShift);
      dtlStatus.Rows.Add(drNew);

      drNew = dtlStatus.NewRow();
      drNew["CODE"] = WorkCode.MultiStatus;
      drNew["DESC"] = WorkCodeDesc(WorkCode.MultiStatus);
      drNew["CODE2"] = WorkCode.MultiStatus;
      drNew["COLOR"] = GetHtmlColorCode(WorkCode.MultiStatus);
      dtlStatus.Rows.Add(drNew);

      drNew = dtlStatus.NewRow();
      drNew["CODE"] = WorkCode.TerminateResign;
      drNew["DESC"] = WorkCodeDesc(WorkCode.TerminateResign);
      drNew["CODE2"] = WorkCode.TerminateResign;
      drNew["COLOR"] = GetHtmlColorCode(WorkCode.TerminateResign);
      dtlStatus.Rows.Add(drNew);

      return dtlStatus;
    }

    /// <summary>
    /// Get Code Description retrieve from datatable
    /// </summary>
    /// <param name="sCode">status code</param>
    /// <param name="sCategory">cathegory</param>
    public string GetCodeDescription(DataTable dtParam, string sCode, string sCategory)
    {
      // If the table is null, has no rows or has no match, sCode itself is returned (null stays
      // null). The table needs CODE, CATEGORY and DESC columns, or Select throws.
      string sCodeDesc = sCode;

      if (dtParam != null && dtParam.Rows.Count > 0)
      {
        // Single quotes are doubled for the DataTable filter syntax, so code A'B becomes
        // CODE='A''B'. Null code or category is treated as "".
        string sExpression = "CODE='" + (sCode ?? "").Replace("'", "''") + "' and CATEGORY='" + (sCategory ?? "").Replace("'", "''") + "'";
        DataRow[] resultRows = dtParam.Select(sExpression);

        // If several rows match, the first one Select returns is used.
        if (resultRows.Length > 0)
          sCodeDesc = resultRows[0]["DESC"].ToString().Trim();
      }
      return sCodeDesc;
    }

    /// <summary>
    /// Export data to an excel file
    /// </summary>
    public void ExportExcel(string sRptName, string sRptPath, string sRptTitle, DataSet dtRptSource)
    {
      // The template at sRptPath is resolved with MapPath and opened in memory. Every table of
      // dtRptSource and the ReportTitle value are merged into it, and the result is sent as the
      // response. Any exception sets ErrMsg and returns before the response is touched.
      FlexCel.Core.ExcelFile xls=null;
      try
      {
        xls = new FlexCel.XlsAdapter.XlsFile(true);
        xls.Open(MapPath(sRptPath));

        using (FlexCelReport fr = new FlexCelReport())
        {
          #region add the source to flexcel table
          if (dtRptSource != null)
          {
            fr.AddTable(dtRptSource);
          }
          #endregion
          #region add function to call
          // The Weekly_Calendar template calls the two functions below. Both are built from
          // dtRptSource.Tables["dtEmpList"], so this report needs a non-null dataset that contains
          // that table.
          if (sRptName == "Weekly_Calendar")
          {
            fr.SetUserFunction("GetWeekWorkPatternColour", new GetWeekWorkPatternColour(dtRptSource.Tables["dtEmpList"]));
            fr.SetUserFunction("GetWeekWorkPatternText", new GetWeekWorkPatternText(dtRptSource.Tables["dtEmpList"]));
          }
          #endregion
          fr.SetValue("ReportTitle", sRptTitle);
          // Run writes into the in-memory workbook; the template file is only read, and the result
          // goes to a stream.
          fr.Run(xls);
        }
      }
      catch (Exception ex)
      {
        // Out-of-memory failures are detected by the type name in the exception message. A forced
        // collection follows, and the user is asked to shorten the date range.
        if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
        {
          System.GC.Collect();
          ErrMsg = "The Data Size is too large, please shorten the date range!";
          return;
        }
        else
        {
          ErrMsg = ex.Message;
          return; 
        }
      }
      if (xls != null)
      {
        using (MemoryStream outputStream = new MemoryStream())
        {
          // The name is the report name, "_", and the current time in the culture's format with
          // spaces removed. Other separators from that format stay in the name.
          string sFileName = (sRptName + "_" + System.DateTime.Now).Replace(" ", "");

          // float.Parse("1") is 1 in every culture, since the text has no decimal separator.
          xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
          xls.Save(outputStream);
          outputStream.Position = 0;

          Response.Clear();
          Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".xls");
          Response.AddHeader("Content-Length", outputStream.Length.ToString());
          Response.ContentType = "application/excel";
          Response.BinaryWrite(outputStream.ToArray());
          // Response.End stops the request in ASP.NET by raising ThreadAbortException, so on
          // success nothing after a call to ExportExcel runs.
          Response.End();
        }
      }
    }
    #region flexcel function
    /// <summary>
    /// Template function taking five arguments: EMP_NO, RIG_CODE, SHIFT_CODE, CREW_GROUP and the
    /// name of the column to read. It returns the first character of that cell in the first
    /// matching row, or "" when no row matches. For example, cell "O*" gives "O".
    /// </summary>
    private class GetWeekWorkPatternColour : FlexCel.Report.TFlexCelUserFunction
    {
      System.Data.DataTable dtWorkPattern;
      public GetWeekWorkPatternColour(DataTable dtEmpCalendar)
      {
        dtWorkPattern = dtEmpCalendar;
      }
      public override object Evaluate(object[] parameters)
      {
        if (parameters == null || parameters.Length != 5)
          throw new ArgumentException("Bad parameter count in call to GetWeekWorkPatternColour() user-defined function");

        string sExpression = " EMP_NO='" + parameters[0].ToString().Trim().Replace("'", "''") + "' and RIG_CODE='" + parameters[1].ToString().Trim().Replace("'", "''")
                           + "' and SHIFT_CODE='" + parameters[2].ToString().Trim().Replace("'", "''") + "' and CREW_GROUP='" + parameters[3].ToString().Trim().Replace("'", "''") + "'";
        // The sort columns are the same four the filter fixes, so all matches tie on them. The
        // fifth argument must name an existing column, or the row indexer throws
        // ArgumentException.
        DataRow[] drSelected = dtWorkPattern.Select(sExpression, "EMP_NO,RIG_CODE,SHIFT_CODE,CREW_GROUP");
        DataTable dtExpectation = drSelected.Length > 0 ? drSelected.CopyToDataTable() : null;
        string sCode = "";
        if (dtExpectation != null && dtExpectation.Rows.Count > 0)
        {
          sCode = dtExpectation.Rows[0][parameters[4].ToString().Trim()].ToString().Trim();
          if (sCode.Length > 1)
          {
            sCode = sCode.Substring(0, 1);
          }
        }
        return sCode;
      }
    }
    /// <summary>
    /// Uses the same five arguments and lookup as GetWeekWorkPatternColour. It returns the cell
    /// text without its leading character, with any '*' moved to the end.
    /// </summary>
    private class GetWeekWorkPatternText : FlexCel.Report.TFlexCelUserFunction
    {
      System.Data.DataTable dtWorkPattern;
      public GetWeekWorkPatternText(DataTable dtEmpCalendar)
      {
        dtWorkPattern = dtEmpCalendar;
      }
      public override object Evaluate(object[] parameters)
      {
        if (parameters == null || parameters.Length != 5)
          throw new ArgumentException("Bad parameter count in call to GetWeekWorkPatternText() user-defined function");

        string sExpression = " EMP_NO='" + parameters[0].ToString().Trim().Replace("'", "''") + "' and RIG_CODE='" + parameters[1].ToString().Trim().Replace("'", "''")
                           + "' and SHIFT_CODE='" + parameters[2].ToString().Trim().Replace("'", "''") + "' and CREW_GROUP='" + parameters[3].ToString().Trim().Replace("'", "''") + "'";
        DataRow[] drSelected = dtWorkPattern.Select(sExpression, "EMP_NO,RIG_CODE,SHIFT_CODE,CREW_GROUP");
        DataTable dtExpectation = drSelected.Length > 0 ? drSelected.CopyToDataTable() : null;
        string sCode = "";
        if (dtExpectation != null && dtExpectation.Rows.Count > 0)
        {
          sCode = dtExpectation.Rows[0][parameters[4].ToString().Trim()].ToString().Trim();
          // Two-character values containing '*' skip stripping, so "O*" stays "O*". "OD" becomes
          // "D", "O*D" becomes "*D", and a single character is returned unchanged.
          if (sCode.Length > 1 && !sCode.Contains("*"))
          {
            sCode = sCode.Substring(1, sCode.Length - 1);
          }
          else if (sCode.Length > 2)
          {
            sCode = sCode.Substring(1, sCode.Length - 1);
          }
        }
        // All stars are removed and one is appended, so "*D" becomes "D*" and several stars
        // collapse into one.
        if (sCode.Contains("*")) sCode = sCode.Replace("*", "") + "*";
        return sCode;
      }
    }
    #endregion
  }
}
