/*
 * Runs a Web Forms duty-roster page. It resolves a date range, either from two date pickers or
 * from a named week period, loads calendar rows for the employees in scope and pivots them into
 * one grid row per employee with up to 31 day columns. BindData is the hub that most handlers
 * re-run: it fills the grid, per-day hours, leave notes and the shift drop-downs used while
 * editing, then binds a legend of the shifts it saw. RowUpdating writes changed shifts back, the
 * approve and reject buttons stamp a status on checked employees, and export pushes the same data
 * through a FlexCel Excel template.
 */
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using CodeHandler = Lorrerex.Solution.Shared.Handlers.CodeHandler;
using Resources = Lorrerex.Shared.Resource.Messages;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
  #region Class

  /// <summary>
  /// Base page for duty-roster screens. The grid keeps eight fixed columns, then one column per
  /// day, then a total column. BindData decides which day columns are visible, OnPreRender freezes
  /// the visible fixed columns, and RowUpdating reads the same cells back by index.
  /// </summary>
  public class BaseDutyRoster : BasePage
  {
    #region Class Member

    /// <summary>
    /// Date-range pickers. InitControls writes them as dd/MM/yyyy, and GetDateRange reads them back
    /// unless week mode is on.
    /// </summary>
    protected BaseUiDatePicker dpStartDate;
    protected BaseUiDatePicker dpEndDate;
    protected BaseCustomGridView gvDutyRoster;
    protected Button btnApprove;
    protected Button btnReject;
    protected Button btnExport;
    /// <summary>
    /// Week periods for the sign-in year, filled by FillddlWeek. Its selected value is the key used
    /// for the period lookups in UpdateStatus and GetDateRange.
    /// </summary>
    protected DropDownList ddlWeek;
    protected GridView gvLocation;
    protected GridView gvShift;
    /// <summary>
    /// Only one of these two rows is meant to show. trWeek.Visible is the week-mode flag read by
    /// FillddlWeek, ValidateDate and GetDateRange, and only InitControls sets it.
    /// </summary>
    protected HtmlContainerControl trDateRange;
    protected HtmlContainerControl trWeek;
    protected HtmlContainerControl tdLocations;
    /// <summary>
    /// Typed as UserControl but cast to BaseCustomPager wherever page size or paging is set.
    /// </summary>
    protected UserControl custPager;

    /// <summary>
    /// Fixed column indexes. Day i sits at EmpNameCol + i, so day 1 is column 8 and day 31 is
    /// column 38, which is why TotalHoursCol is 31 + 8 = 39, directly after the last day column.
    /// </summary>
    private const int CheckBoxCol = 0;
    private const int EditCol = 1;
    private const int StatusCol = 2;
    private const int MapField1Col = 3;
    private const int MapField2Col = 4;
    private const int OcuCol = 5;
    private const int EmpNoCol = 6;
    private const int EmpNameCol = 7;
    private const int StatisColIndex = 7;
    /// <summary>
    /// Caps both the longest accepted range (ValidateDate) and the number of DAYn columns and day
    /// grid columns that exist.
    /// </summary>
    private const int MaxDays = 31;
    private const int TotalHoursCol = MaxDays + 8;

    /// <summary>
    /// Summed in OnPreRender from the visible fixed columns. ASP.NET builds a new page instance per
    /// request, so the count starts from zero each time.
    /// </summary>
    private int _freezeColCount = 0;

    /// <summary>
    /// Sign-in year as an invariant string, used as the Year filter of every period query.
    /// </summary>
    private string Year
    {
      get
      {
        string res;
        try
        {
          // The parse-and-format round trip normalises the text, so "007" becomes "7". A null or
          // non-numeric value lands in the catch and the current year is used instead.
          res = int.Parse( SignInToken.Year ).ToString( System.Globalization.CultureInfo.InvariantCulture );
        }
        catch
        {
          res = DateTime.Now.Year.ToString( System.Globalization.CultureInfo.InvariantCulture );
        }

        return res;
      }
    }

    #endregion

    #region OverRides Methods

    /// <summary>
    /// Meant for data-binding expressions. Empty values, including DBNull whose string form is
    /// empty, give "". Anything else must be a boxed DateTime or the cast throws, and a null
    /// argument throws before the check.
    /// </summary>
    public string FormatDate( object s )
    {
      if ( !string.IsNullOrEmpty( s.ToString() ) )
        return ( (DateTime)s ).ToString( "dd/MM/yyyy" );

      return "";
    }
    /// <summary>
    /// Lazily yields every calendar date from from to thru inclusive, with time parts dropped. If
    /// from is later than thru, nothing is yielded.
    /// </summary>
    private IEnumerable<DateTime> EachDay( DateTime from, DateTime thru )
    {
      for ( var day = from.Date; day.Date <= thru.Date; day = day.AddDays( 1 ) )
        yield return day;
    }

    /// <summary>
    /// Binds the location legend grid to all LOC codes, but only when the CalShowLoc flag is "1".
    /// Otherwise gvLocation stays unbound, and InitControls hides its container.
    /// </summary>
    private void FillDdlLocations()
    {
      if ( TimeSheetToken.CalShowLoc == "1" )
      {
        var param1 = new CodeParam
        {
          Query =
            {
              Category = "LOC"
            }
        };

        DataTable dt = new CodeHandler(Credential).Get(param1);
        gvLocation.DataSource = dt;
        gvLocation.DataBind();
      }
    }

    /// <summary>
    /// Fills the gv shift.
    /// </summary>
    /// <param name="workgroups">The workgroups.</param>
    /// <param name="shifts">The shifts.</param>
    private void FillGvShift( List<string> workgroups, List<string> shifts )
    {
      // Restricts the legend to the work groups and shifts that BindData actually rendered,
      // grouped by shift, so each shift appears once.
      ShiftParam param = new ShiftParam()
      {
        Query =
        {
          InWorkGroup = workgroups,
          InShift = shifts
        },
        Field = ShiftParam.Fields.Shift,
        GroupBy = ShiftParam.GroupBys.Shift,

      };

      DataTable dt = Handler.Get<ShiftEntity>( param );
      gvShift.DataSource = dt;
      gvShift.DataBind();
    }

    /// <summary>
    /// Generates the js array.
    /// </summary>
    /// <param name="lstArr">The LST arr.</param>
    /// <param name="arrayName">Name of the array.</param>
    /// <returns></returns>
    public static string GenerateJsArray( ListItem[] lstArr, string arrayName )
    {
      // Values and labels are JavaScript-string-encoded between double quotes.
      if ( string.IsNullOrEmpty( arrayName.Trim() ) ) return "";

      // A blank or whitespace name returns "", while a null name or array throws. For name
      // "shifts" and items D/Day and N/Night the output reads var shifts = [ { value : "D" ,
      // label: "Day" } , { value : "N" , label: "Night" } ] ; with extra spaces and line breaks.
      // An empty array yields an empty JavaScript array.
      var jsArr = " var " + arrayName.Trim() + " = [ \n";
      for ( var i = 0; i < lstArr.Length; i++ )
      {
        jsArr = jsArr + " { value : \"" + System.Web.HttpUtility.JavaScriptStringEncode( lstArr[i].Value.Trim() ) + "\""
          + " , label: \"" + System.Web.HttpUtility.JavaScriptStringEncode( lstArr[i].Text.Trim() ) + "\" } ";
        // The comma goes between elements only, never after the last one.
        if ( i != lstArr.Length - 1 ) jsArr += " , ";
      }
      jsArr += " ] ;   \n ";

      return jsArr;
    }

    /// <summary>
    /// Updates the status.
    /// </summary>
    /// <param name="errorMsg">The error MSG.</param>
    /// <param name="status">The status.</param>
    protected bool UpdateStatus( ref string errorMsg, string status )
    {
      // Validates the chosen week, turns it into a start and end date from the period table, then
      // stamps status on every checked employee for that range. It returns false with errorMsg set
      // at the first failing step. With no rows checked it returns true and changes nothing.
      var result = true;
      var fromDate = DateTime.Now;
      var toDate = DateTime.Now;

      // Without a selected week there is no period to look up, so every later step is skipped
      // through the result flag.
      if ( string.IsNullOrEmpty( ddlWeek.SelectedValue ) )
      {
        errorMsg = "Please select period.";
        result = false;
      }

      if ( result )
      {
        var param = new PeriodParam
        {
          Query =
          {
            Category = "DutyRoster",
            Year = Year,
            Period = ddlWeek.SelectedValue
          },
          OrderBy = PeriodParam.OrderBys.Year
        };

        // Only the first matching period row is used. If the lookup finds no rows, the method
        // fails with a message rather than guessing a range.
        DataTable dt = new PeriodHandler(Credential).Get(param);
        if ( dt == null || dt.Rows.Count <= 0 )
        {
          errorMsg = "Could not find date-range for selected period.";
          result = false;
        }

        if ( result )
        {
          // A START_DATE or END_DATE that DateTime.Parse cannot read is turned into its own error
          // message instead of an exception.
          try
          {
            fromDate = DateTime.Parse( dt.Rows[0]["START_DATE"].ToTrim() );
          }
          catch
          {
            errorMsg = "Selected period has invalid start date.";
            result = false;
          }
        }

        if ( result )
        {
          try
          {
            toDate = DateTime.Parse( dt.Rows[0]["END_DATE"].ToTrim() );
          }
          catch
          {
            errorMsg = "Selected period has invalid end date.";
            result = false;
          }
        }
      }

      if ( result )
      {
        var manager = new CalendarHandler(Credential);

        // gvDutyRoster.Rows holds only the rows of the current page, so employees checked on other
        // pages are not touched.
        foreach ( GridViewRow row in gvDutyRoster.Rows )
        {
          var checkbox = (CheckBox)row.Cells[CheckBoxCol].FindControl( "chkSelect" );
          var lblEmpNo = (Label)row.Cells[EmpNoCol].FindControl( "lblEmpNo" );

          // Only rows whose chkSelect box is ticked are updated.
          if ( !checkbox.Checked ) continue;

          // A negative return from the handler stops the loop and surfaces its ErrMsg. Employees
          // already updated earlier in the loop keep their new status, because nothing here
          // reverses them.
          if ( manager.UpdateStatus( lblEmpNo.Text.Trim(), fromDate, toDate, status ) < 0 )
          {
            errorMsg = manager.ErrMsg.Trim();
            result = false;
            break;
          }
        }
      }

      return result;
    }

    #endregion

    #region ~ Init

    /// <summary>
    /// Configures the grouping control during Init, before Page_Load asks it whether the postback
    /// came from a grouping or employee-lookup change.
    /// </summary>
    protected void Page_Init( object sender, EventArgs e )
    {
      ddlGrouping.ModuleToken = TimeSheetToken;
      ddlGrouping.FlowType = "timesheet";
      ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping( "dutyRoster", "" );
      ddlGrouping.EmpCodeCategory = "WGP";
      GetEmpSearch( ddlGrouping, "dutyRoster" );
    }

    /// <summary>
    /// Counts dates inclusively by stepping one day at a time: the 1st to the 3rd of a month gives
    /// 3, a single day gives 1, and a start after the end gives 0.
    /// </summary>
    private int GetDays( DateTime fromDate, DateTime toDate )
    {
      var f = fromDate;
      var t = toDate;
      var days = 0;

      while ( f <= t )
      {
        f = f.AddDays( 1 );
        days++;
      }

      return days;
    }

    /// <summary>
    /// Turns a sequence of objects into a DataTable through reflection. The first object fixes the
    /// columns, one per public property with its type, and each object then becomes a row filled by
    /// property name. An empty sequence yields a table with no columns and no rows.
    /// </summary>
    private DataTable ConvertDataTableFromIEnumerable( IEnumerable enu )
    {
      var tbl = new DataTable();
      foreach ( object obj in enu )
      {
        var properties = obj.GetType().GetProperties();
        // Columns are added only once, so every later object is expected to expose the same
        // property names as the first.
        if ( tbl.Columns.Count == 0 )
        {
          foreach ( var property in properties )
          {
            tbl.Columns.Add( property.Name, property.PropertyType );
          }
        }

        var dr = tbl.NewRow();
        foreach ( var property in properties )
        {
          var val = property.GetValue( obj, null );
          dr[property.Name] = val;
        }
        tbl.Rows.Add( dr );
      }

      return tbl;
    }

    #endregion

    #region ~ Page Event

    /// <summary>
    /// On a postback the grid is rebuilt only when the grouping or the employee lookup caused it.
    /// Other postbacks rely on their own event handlers, which call BindData themselves.
    /// </summary>
    protected void Page_Load( object sender, EventArgs e )
    {
      if ( IsPostBack )
      {
        // A grouping change first refreshes the employee lookup, so the rebuilt grid reflects the
        // new grouping.
        if ( ddlGrouping.IsPostBackGrouping() )
          ddlGrouping.BindEmpLookUp();

        if ( ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp() )
          BindData();
      }
      else
      {
        // Order matters on first load. InitControls sets the week-mode rows that FillddlWeek
        // reads, FillDdlGrouping preselects the first grouping before binding the lookup, and
        // GetFlows fills ViewState["Flows"] before BindData reads it.
        InitControls();
        FillDdlGrouping();
        FillddlWeek();
        FillDdlLocations();
        GetFlows();
        BindData();
      }
    }

    /// <summary>
    /// Counts which of the eight fixed columns are visible so the grid freezes exactly those. For
    /// example, with the checkbox and status columns hidden and the other six shown, FreezeColumns
    /// becomes 6.
    /// </summary>
    protected override void OnPreRender( EventArgs e )
    {
      if ( gvDutyRoster.Columns[CheckBoxCol].Visible )
        _freezeColCount = _freezeColCount + 1;
      if ( gvDutyRoster.Columns[EditCol].Visible )
        _freezeColCount = _freezeColCount + 1;
      if ( gvDutyRoster.Columns[StatusCol].Visible )
        _freezeColCount = _freezeColCount + 1;

      if ( gvDutyRoster.Columns[MapField1Col].Visible )
        _freezeColCount = _freezeColCount + 1;
      if ( gvDutyRoster.Columns[OcuCol].Visible )
        _freezeColCount = _freezeColCount + 1;

      if ( gvDutyRoster.Columns[MapField2Col].Visible )
        _freezeColCount = _freezeColCount + 1;

      if ( gvDutyRoster.Columns[EmpNoCol].Visible )
        _freezeColCount = _freezeColCount + 1;
      if ( gvDutyRoster.Columns[EmpNameCol].Visible )
        _freezeColCount = _freezeColCount + 1;

      // Runs after all event handlers have changed column visibility, so the count matches what is
      // actually rendered.
      gvDutyRoster.FreezeColumns = _freezeColCount;
      base.OnPreRender( e );
    }
    #endregion

    #region ~ Events

    /// <summary>
    /// Handles the Click event of the btnSearch control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void btnSearch_Click( object sender, EventArgs e )
    {
      // Rebuilds the grid from the current pickers, week selection and grouping.
      BindData();
    }

    /// <summary>
    /// Handles the Click event of the btnReBind control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void btnReBind_Click( object sender, EventArgs e )
    {
      BindData();
    }

    /// <summary>
    /// Handles the Click event of the btnApprove control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void btnApprove_Click( object sender, EventArgs e )
    {
      // The status text "Approved" is passed unchanged to CalendarHandler.UpdateStatus for every
      // checked employee. The grid is rebound only on success.
      string errorMsg = "";

      if ( UpdateStatus( ref errorMsg, "Approved" ) )
      {
        MsgBox.Prompt( this, "Record has been approved." );
        BindData();
      }
      else
        MsgBox.Prompt( this, errorMsg );
    }

    /// <summary>
    /// Handles the Click event of the btnReject control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void btnReject_Click( object sender, EventArgs e )
    {
      // Same flow as approval, but with the status text "Rejected".
      string errorMsg = "";

      if ( UpdateStatus( ref errorMsg, "Rejected" ) )
      {
        MsgBox.Prompt( this, "Record has been rejected." );
        BindData();
      }
      else
        MsgBox.Prompt( this, errorMsg );
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of the ddlWeek control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void ddlWeek_SelectedIndexChanged( object sender, EventArgs e )
    {
      // A different week means a different date range, so the whole grid is rebuilt.
      BindData();
    }

    /// <summary>
    /// Handles the RowEditing event of the gvDutyRoster control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewEditEventArgs"/> instance containing the event data.</param>
    protected void gvDutyRoster_RowEditing( object sender, GridViewEditEventArgs e )
    {
      // Setting EditIndex alone is not enough, because BindData is what fills the edit row's shift
      // and location drop-downs.
      gvDutyRoster.EditIndex = e.NewEditIndex;
      BindData();
    }

    /// <summary>
    /// Handles the RowUpdating event of the gvDutyRoster control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewUpdateEventArgs"/> instance containing the event data.</param>
    protected void gvDutyRoster_RowUpdating( object sender, GridViewUpdateEventArgs e )
    {
      // Writes back each day of the edited row whose shift, location or (with CalSync) derived
      // work code differs from the original values that BindData stored in hidden labels. It then
      // optionally removes overtime requests and re-imports timesheets for that day, and finally
      // leaves edit mode and rebinds.
      var sftParam = new ShiftParam
      {
        Field = ShiftParam.Fields.WorkCode,
        OrderBy = ShiftParam.OrderBys.WorkGroup_Shift_WorkCode
      };
      DataTable shfTbl = Handler.Get<ShiftEntity>( sftParam );

      // The employee's work group, used when a day's own work-group label is empty.
      var hidWorkGroup = (HiddenField)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol].FindControl( "hidWorkGroup" );

      // Day columns are visible only for days inside the current range, so hidden cells are
      // skipped.
      for ( var i = 1; i <= MaxDays; i++ )
      {
        if ( !gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].Visible )
          continue;

        var lblEmpNo = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNoCol].FindControl( "lblEmpNo" );
        var lblDate = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "lblDay" + i );
        var lblId = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "lblId" + i );

        // An empty record id means there is no calendar row for that day, so there is nothing to
        // update.
        if ( string.IsNullOrEmpty( lblId.Text.Trim() ) )
          continue;

        var lblWorkGroup = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "valWorkGroup" + i );
        var lblShift = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "valShift" + i );
        var ddlShift = (DropDownList)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "ddlShift" + i );

        var lblLoc = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "valLocation" + i );
        var ddlLoc = (DropDownList)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "ddlLocation" + i );

        // A location change counts only while the location drop-down is shown, that is, when
        // CalShowLoc is "1".
        var isUpdate = !ddlShift.SelectedValue.Trim().Equals( lblShift.Text.Trim() ) || (!ddlLoc.Text.Trim().Equals( lblLoc.Text.Trim() ) && ddlLoc.Visible);
        var workCode = string.Empty;

        // With CalSync on, the work code is derived from the work group, the chosen shift and the
        // weekday, and a change in work code alone also triggers an update.
        if ( TimeSheetToken.CalSync == "1" )
        {
          var lblWorkCode = (Label)gvDutyRoster.Rows[e.RowIndex].Cells[EmpNameCol + i].FindControl( "valWorkCode" + i );
          // The weekday key is the first three letters of the English day name, so a Monday
          // becomes "Mon".
          var sftFilterDdlTbl = shfTbl.Select( string.Format( "WORKGROUP='{0}' AND SHIFT='{1}' AND WDAY='{2}'", lblWorkGroup.Text, ddlShift.SelectedValue.Trim(), DateTime.ParseExact( lblDate.Text, "dd/MM/yyyy", null ).DayOfWeek.ToString().Substring( 0, 3 ) ).ToString() );
          if ( sftFilterDdlTbl.Any() )
            workCode = sftFilterDdlTbl[0]["WORK_CODE"].ToTrim();
          else
          {
            // If no weekday-specific row matches, any row for the same work group and shift
            // supplies the code. If none matches either, the work code stays empty.
            var sftFilterTbl = shfTbl.Select( string.Format( "WORKGROUP='{0}' AND SHIFT='{1}'", lblWorkGroup.Text, ddlShift.SelectedValue.Trim() ).ToString() );
            workCode = sftFilterTbl.Any() ? sftFilterTbl[0]["WORK_CODE"].ToTrim() : string.Empty;
          }
          isUpdate = !ddlShift.SelectedValue.Trim().Equals( lblShift.Text.Trim() ) || (!ddlLoc.Text.Trim().Equals( lblLoc.Text.Trim() ) && ddlLoc.Visible) || !workCode.Trim().Equals( lblWorkCode.Text.Trim() );
        }
        // A disabled shift drop-down means BindData locked the day because of back-dating,
        // overtime or an approved timesheet, so it is never written even if its value changed.
        if ( !ddlShift.Enabled || !isUpdate )
          continue;

        var wrkGrp = !string.IsNullOrEmpty( lblWorkGroup.Text ) ? lblWorkGroup.Text : hidWorkGroup.Value;
        var shift = ddlShift.SelectedValue.Trim();
        var param = new CalendarEntity
        {
          Id = lblId.Text.ToIntNull(),
          EmpNo = lblEmpNo.Text,
          WorkGroup = wrkGrp,
          Shift = shift
        };

        // An empty derived work code is not sent, so the update carries no new work code.
        if ( TimeSheetToken.CalSync == "1" && !string.IsNullOrEmpty( workCode ) )
          param.WorkCode = workCode;

        var loc = ddlLoc.SelectedValue.Trim();

        // Location goes into the update only when it actually changed.
        if ( !ddlLoc.Text.Trim().Equals( lblLoc.Text.Trim() ) && ddlLoc.Visible )
          param.Location = loc;

        // When overtime requests are enabled and the shift itself changed, the employee's overtime
        // request for that date is deleted before the calendar update.
        if ( !string.IsNullOrEmpty( TimeSheetToken.OtReq ) && !shift.Equals( lblShift.Text.Trim() ) )
        {
          var date = DateTime.ParseExact( lblDate.Text, "dd/MM/yyyy", null );
          new OtReqHandler( Credential ).Delete( lblEmpNo.Text.Trim(), date, Request );
        }

        // - Update -
        new CalendarManager( Credential ).Update( param );

        // With both flags on, the day's timesheet is deleted and re-imported for that one employee
        // and date, so it follows the new shift.
        if ( TimeSheetToken.DutyReImport == "1" && TimeSheetToken.CalEditBackDate == "1" )
        {
          var date = DateTime.ParseExact( lblDate.Text, "dd/MM/yyyy", null );
          new TimeSheetManager( Credential ).Delete( lblEmpNo.Text.Trim(), date );
          new ImportManager( Credential, null ).Import( new[] { lblEmpNo.Text.Trim() }, date, date );
        }
      }

      // Leaving edit mode before rebinding makes the row render as labels again.
      gvDutyRoster.EditIndex = -1;
      BindData();
    }

    /// <summary>
    /// Handles the RowCancelingEdit event of the gvDutyRoster control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewCancelEditEventArgs"/> instance containing the event data.</param>
    protected void gvDutyRoster_RowCancelingEdit( object sender, GridViewCancelEditEventArgs e )
    {
      gvDutyRoster.EditIndex = -1;
      BindData();
    }

    /// <summary>
    /// Handles the PageChanged event of the custPager control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="Lorrerex.Web.Controls.CustomPageChangeArgs"/> instance containing the event data.</param>
    protected void custPager_PageChanged( object sender, CustomPageChangeArgs e )
    {
      // Both the grid and the pager take the new size so they stay in step.
      gvDutyRoster.PageSize = e.CurrentPageSize;
      ( (BaseCustomPager)custPager ).PageSize = e.CurrentPageSize;
      // The pager counts pages from 1 and the grid from 0, so page 3 becomes index 2. Values below
      // 1 fall back to the first page.
      gvDutyRoster.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
      BindData();
    }

    /// <summary>
    /// Handles the Click event of the btnExport control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void btnExport_Click( object sender, EventArgs e )
    {
      // Uses the same range resolution and validation as BindData, so the export covers exactly
      // what the grid would show.
      var errMsg = "";
      var dtRange = GetDateRange( ref errMsg );

      if ( !string.IsNullOrEmpty( errMsg ) )
      {
        MsgBox.Prompt( this, errMsg );
        return;
      }

      if ( dtRange.Item1 == null || dtRange.Item2 == null )
      {
        MsgBox.Prompt( this, "Invalid date range." );
        return;
      }

      var fromDate = dtRange.Item1.Value;
      var toDate = dtRange.Item2.Value;
      var errorMsg = "";

      if ( !ValidateDate( fromDate, toDate, ref errorMsg ) )
      {
        MsgBox.Prompt( this, errorMsg );
        return;
      }

      // Builds the three named tables the template iterates over: DATES (one row per day), RAWDATA
      // (calendar rows) and EMPLOYEE (distinct employees).
      var ds = new DataSet();

      // - Date -
      var dateCol = new DataColumn();
      dateCol.ColumnName = "SHOW_DATE_STR";
      var dateTbl = new DataTable();
      dateTbl.Columns.Add( dateCol );

      // Dates are written as yyyy-MM-dd, the same format GetShiftInfo uses when it filters
      // RAWDATA.
      foreach ( var day in EachDay( fromDate, toDate ) )
      {
        var row = dateTbl.NewRow();
        row["SHOW_DATE_STR"] = day.ToString( "yyyy-MM-dd" );
        dateTbl.Rows.Add( row );
      }

      // - Raw Data -
      var dataTbl = GetData( fromDate, toDate );

      if ( dataTbl == null )
      {
        MsgBox.Prompt( this, "Could not get data." );
        return;
      }

      // Distinct on the anonymous type compares all three fields, so an employee whose name or
      // occupation differs between rows appears more than once. The result is sorted by name.
      var emps = (from row in dataTbl.AsEnumerable()
                  select new { Emp_No = row.Field<string>( "EMP_NO" ), Emp_Name = row.Field<string>( "EMP_NAME" ), Occ = row.Field<string>( "OCCUPATION_CODE" ) }).Distinct().OrderBy( emp => emp.Emp_Name );
      var empTbl = ConvertDataTableFromIEnumerable( emps );

      // - Add name to tables -
      dataTbl.TableName = "RAWDATA";
      empTbl.TableName = "EMPLOYEE";
      dateTbl.TableName = "DATES";

      // - Add data to dataset -
      ds.Tables.Add( dataTbl.Copy() );
      ds.Tables.Add( empTbl.Copy() );
      ds.Tables.Add( dateTbl.Copy() );

      ExcelFile xls;
      try
      {
        // An empty DutyUploadFile setting selects the .xls template. Otherwise the .xlsx template
        // is used, and the same choice sets the download extension below.
        var source = string.IsNullOrEmpty( TimeSheetToken.DutyUploadFile ) ? "DutyRosterTemplate.xls" : "DutyRosterTemplate.xlsx";
        var xlsFile = new XlsFile( true );
        xlsFile.Open( MapPath( "~/TimeSheet/Template/Import/xls/" + source ) );
        using ( var reportFile = new FlexCelReport() )
        {
          // The template can call GetShiftInfo(empNo, date) to pull a shift out of RAWDATA for
          // each cell, alongside the DataSet tables and a ReportTitle value.
          reportFile.SetUserFunction( "GetShiftInfo", new GetShiftInfo( dataTbl ) );
          reportFile.AddTable( ds );
          reportFile.SetValue( "ReportTitle", "Report Title" );
          reportFile.Run( xlsFile );
          xls = xlsFile;
        }
      }
      catch ( Exception ex )
      {
        // Memory exhaustion is detected only through the message text. It triggers a garbage
        // collection and a prompt to shorten the range. Any other failure shows its message, and
        // no file is sent in either case.
        if ( ex.Message.IndexOf( "OutOfMemoryException" ) >= 0 )
        {
          GC.Collect();
          MsgBox.Prompt( this, "The Data Size is too large, please shorten the date range!", PromptTypes.Warning );
        }
        else
        {
          MsgBox.Prompt( this, ex.Message, PromptTypes.Warning );
        }

        return;
      }

      if ( xls != null )
      {
        using ( var ms = new System.IO.MemoryStream() )
        {
          const string destination = "DutyRosterTemplate";
          var fileExtension = string.IsNullOrEmpty( TimeSheetToken.DutyUploadFile ) ? ".xls" : ".xlsx";
          // Row heights are autofitted across the whole workbook before saving.
          xls.AutofitRowsOnWorkbook( true, true, float.Parse( "1" ) );
          xls.Save( ms );
          ms.Position = 0;

          // The buffered response is replaced by the workbook, sent as an attachment named
          // DutyRosterTemplate with the chosen extension.
          Response.Clear();
          Response.AddHeader( "Content-Disposition", "attachment; filename=" + destination + fileExtension );
          Response.AddHeader( "Content-Length", ms.Length.ToString() );
          Response.ContentType = "application/excel";
          Response.BinaryWrite( ms.ToArray() );
          // Response.End ends the request here, so nothing after this point in the page lifecycle
          // runs.
          Response.End();
        }
      }
    }

    /// <summary>
    /// FlexCel user function backed by the RAWDATA table. It returns the shift of the first
    /// calendar row matching an employee number and a date.
    /// </summary>
    private class GetShiftInfo : TFlexCelUserFunction
    {
      private DataTable _dt;

      public GetShiftInfo( DataTable calendar )
      {
        _dt = calendar;
      }

      public override object Evaluate( object[] parameters )
      {
        // Exactly two arguments are required, the employee number and the date. Any other count
        // raises an error that FlexCel reports for the template cell.
        if ( parameters == null || parameters.Length != 2 )
          throw new ArgumentException( "Bad parameter count in call to GetShiftInfo() user-defined function" );

        var empNo = parameters[0].ToString().Trim();
        var date = DateTime.Parse( parameters[1].ToString().Trim() );

        // The date argument is normalised to yyyy-MM-dd so it matches the DATE values the way
        // BindData queries them.
        var expression = "EMP_NO = '" + empNo + "' AND DATE = '" + date.ToString( "yyyy-MM-dd" ) + "'";
        var rows = _dt.Select( expression );

        var shift = "";

        if ( rows.Any() )
          shift = rows[0]["SHIFT"].ToString().Trim();

        // No matching row gives an empty string, so the cell stays blank.
        return shift;
      }
    }
    #endregion

    #region ~ Pagination
    #endregion

    #region Private Methods

    /// <summary>
    /// Fills the DDL grouping.
    /// </summary>
    private void FillDdlGrouping()
    {
      // Preselects the first entry of the first map-field list, if it has any, so the employee
      // lookup starts with a grouping chosen.
      var lbxfirst = ddlGrouping.GetMapFieldMultiSelect( 0 );
      if ( lbxfirst != null && lbxfirst.Items.Count > 0 )
        lbxfirst.SelectedIndex = 0;

      ddlGrouping.BindEmpLookUp();
    }

    /// <summary>
    /// Initializes the controls.
    /// </summary>
    protected void InitControls()
    {
      // Sets the default range, the selection mode, which columns and buttons are visible, and the
      // map-field headers from configuration and the sign-in role. It runs only on first load, and
      // the settings carry over through view state.
      var yearToken = SignInToken.Year.ToInt();
      var monthToken = SignInToken.Month.ToInt();

      var defaultTime = new DateTime( yearToken, monthToken, 1 );
      var startDate = RequestKeys["StartDate"];
      var endDate = RequestKeys["EndDate"];
      string period = RequestKeys["Period"];

      // Precedence is query-string dates first, then the base DateFrom/DateTo, then the whole
      // sign-in month.
      var dateFrom = string.IsNullOrEmpty( startDate ) ? ( DateFrom ?? defaultTime ) : startDate.ToDateTime();
      var dateTo = string.IsNullOrEmpty( endDate ) ? ( DateTo ?? DateUtil.GetMonthLastDate( defaultTime ) ) : endDate.ToDateTime();

      // A Period key overrides everything. Its first four characters are read as the year and the
      // next two as the month, and the range becomes that entire month.
      if ( !string.IsNullOrEmpty( period ) )
      {
        yearToken = Convert.ToInt32( period.Substring( 0, 4 ) );
        monthToken = Convert.ToInt32( period.Substring( 4, 2 ) );
        defaultTime = new DateTime( yearToken, monthToken, 1 );
        dateFrom = defaultTime;
        dateTo = DateUtil.GetMonthLastDate( defaultTime );
      }
      dpStartDate.Text = dateFrom.ToString( "dd/MM/yyyy" );
      dpEndDate.Text = dateTo.ToString( "dd/MM/yyyy" );

      // Week mode hides the pickers and shows the week list. It is never switched back off here.
      if ( TimeSheetToken.CalSelectWeek == "1" )
      {
        trDateRange.Visible = false;
        trWeek.Visible = true;
      }

      // Approval needs week mode, submit-for-approval and a supervisor role all together, because
      // UpdateStatus works on a selected week.
      if ( TimeSheetToken.CalSelectWeek == "1" && TimeSheetToken.CalSubmitAppr == "1" && SignInToken.Role.ToLower() == "sup" )
      {
        gvDutyRoster.Columns[CheckBoxCol].Visible = true;
        btnApprove.Visible = true;
        btnReject.Visible = true;
      }

      btnExport.Visible = TimeSheetToken.DutyUploadExport == "1";

      tdLocations.Visible = TimeSheetToken.CalShowLoc == "1";

      // Employees and viewers never get the edit column, and neither do roles listed in
      // DutyRosterReadOnly.
      if ( SignInToken.Role == "emp" || SignInToken.Role == "viewer" )
      {
        gvDutyRoster.Columns[EditCol].Visible = false;
      }
      else if ( !string.IsNullOrEmpty( TimeSheetToken.DutyRosterReadOnly ) && TimeSheetToken.DutyRosterReadOnly.Contains( SignInToken.Role ) )
      {
        gvDutyRoster.Columns[EditCol].Visible = false;
      }

      // Headers follow the first two configured map fields. BindData reads the same two fields for
      // the data.
      if ( TimeSheetToken.MapFieldGrouping.Count > 0 )
        gvDutyRoster.Columns[MapField1Col].HeaderText = TimeSheetToken.MapFieldGrouping[0].Description;

      if ( TimeSheetToken.MapFieldGrouping.Count > 1 )
        gvDutyRoster.Columns[MapField2Col].HeaderText = TimeSheetToken.MapFieldGrouping[1].Description;

      // A DutyTotal of "2" adds a footer for per-day hour totals. BindData shows the total-hours
      // column for both "1" and "2".
      if ( TimeSheetToken.DutyTotal == "2" )
      {
        gvDutyRoster.ShowFooter = true;
      }
    }

    /// <summary>
    /// Fills the DDL week.
    /// </summary>
    private void FillddlWeek()
    {
      // Always clears the list first. Periods are loaded only in week mode, and each PERIOD value
      // serves as both text and value.
      ddlWeek.Items.Clear();

      if ( trWeek.Visible )
      {
        var param = new PeriodParam
        {
          Query =
            {
              Category = "DutyRoster",
              Year = Year
            },
          OrderBy = PeriodParam.OrderBys.Year
        };

        DataTable dt = new PeriodHandler(Credential).Get(param);

        foreach ( DataRow row in dt.Rows )
        {
          ddlWeek.Items.Add( row["PERIOD"].ToTrim() );
        }
      }
    }

    /// <summary>
    /// Gets the duty roster data of the employees for the date range.
    /// </summary>
    /// <param name="fromDate">From date.</param>
    /// <param name="toDate">To date.</param>
    /// <returns></returns>
    private DataTable GetData( DateTime fromDate, DateTime toDate )
    {
      // Fetches calendar rows for the range, restricted to the Employees list and ordered by
      // employee number. Callers treat a null result as failure.
      var param = new CalendarParam
      {
        Emp = new EmpItem(),
        Base =
        {
          Module = "TimeSheet",
          EmpNo = SignInToken.EmpNo
        },
        Query =
        {
          GreaterEqualDate = fromDate,
          LesserEqualDate = toDate,
          InEmpNo = Employees
        },
        OrderBy = CalendarParam.OrderBys.EmpNo
      };

      return new CalendarHandler( Credential, TimeSheetToken ).Get( param );
    }

    /// <summary>
    /// Binds the data.
    /// </summary>
    private void BindData()
    {
      // The grid is hidden first, so every early return below leaves it hidden instead of showing
      // stale rows.
      gvDutyRoster.Visible = false;

      var errMsg = "";
      var dtRange = GetDateRange( ref errMsg );

      if ( !string.IsNullOrEmpty( errMsg ) )
      {
        MsgBox.Prompt( this, errMsg );
        return;
      }

      if ( dtRange.Item1 == null || dtRange.Item2 == null )
      {
        MsgBox.Prompt( this, "Invalid date range." );
        return;
      }

      var fromDate = dtRange.Item1.Value;
      var toDate = dtRange.Item2.Value;

      var errorMsg = "";
      if ( !ValidateDate( fromDate, toDate, ref errorMsg ) )
      {
        MsgBox.Prompt( this, errorMsg );
        return;
      }

      // At most 31, because ValidateDate has already rejected longer ranges.
      var days = GetDays( fromDate, toDate );

      // - Button -
      gvDutyRoster.Columns[StatusCol].Visible = TimeSheetToken.CalSubmitAppr == "1";

      // - Show Date & Map Work Time Hours Columns -
      for ( var i = 1; i <= MaxDays; i++ )
        gvDutyRoster.Columns[EmpNameCol + i].Visible = false;

      var currDate = fromDate;
      // Per-date hour totals for the footer, keyed by the dd/MM/yyyy header text. Each shown day
      // adds its own key, so a 7-day range shows columns 8 to 14 and keeps 15 to 38 hidden.
      var hash = new Dictionary<string, double>();

      // Set Duty Roster column name - Date
      for ( var i = 1; i <= days; i++ )
      {
        // The header text doubles as the key for later lookups: the row loop converts it back to a
        // date, and the footer matches it against the hash.
        gvDutyRoster.Columns[EmpNameCol + i].HeaderText = currDate.ToString( "dd/MM/yyyy" );
        gvDutyRoster.Columns[EmpNameCol + i].Visible = true;
        currDate = currDate.AddDays( 1 );
        hash.Add( gvDutyRoster.Columns[EmpNameCol + i].HeaderText, 0 );
      }

      // The total-hours column shows for DutyTotal "1" or "2".
      gvDutyRoster.Columns[TotalHoursCol].Visible = TimeSheetToken.DutyTotal == "1" || TimeSheetToken.DutyTotal == "2";

      // - Show Tooltip with "Leave Info"
      var leaveTbl = new DataTable();
      // Leave rows are fetched only when CalShowLv is "1". Otherwise an empty table stands in, and
      // no leave lookups happen.
      if ( TimeSheetToken.CalShowLv == "1" )
      {
        // With no status list configured, the query asks for Approved = "Y". With a list, the
        // Approved filter is sent as an empty string.
        var strStatus = string.IsNullOrEmpty( TimeSheetToken.CalShowLvStatus ) ? "Y" : string.Empty;

        var param1 = new LeaveParam
        {
          Field = LeaveParam.Fields.Id,
          Query =
            {
              GreaterEqualDate = fromDate,
              LesserEqualDate = toDate,
              Approved = strStatus
            },
          OrderBy = LeaveParam.OrderBys.Id
        };

        leaveTbl = new LeaveHandler( Credential ).Get( param1 );
      }

      // Query approver's employee
      var queryItem = new QueryItem
      {
        FlowType = "timesheet",
        MapFieldGrouping = Handler.GetGrouping( "dutyRoster", "" )
      };
      // Employees visible to the signed-in approver. An empty result leaves the grid hidden and
      // binds nothing.
      DataTable empTbl = new EmpManager( Credential ).GetByRole( queryItem );

      if ( empTbl.Rows.Count == 0 ) return;

      // -- Code Descriptions --
      var codeParam = new CodeParam
      {
        Query =
          {
            InCategory = new List<string> { "DEP", "SEC", "CST", "DIV", "COM", "CAT", "JOB", "OCU" }
          },
        Field = CodeParam.Fields.Code
      };
      // One table of descriptions for every code category the row loop looks up.
      DataTable codeTbl = new CodeHandler( Credential ).Get( codeParam );

      // -- WorkGroup & Work Schedule --
      var hourByshift = new Dictionary<string, double>();
      // Builds a lookup of shift hours keyed by upper-case work group, shift and weekday
      // concatenated.
      if ( TimeSheetToken.DutyTotal == "1" || TimeSheetToken.DutyTotal == "2" )
      {
        // Get Hours By shift
        var hourByShiftTbl = new ShiftHandler( Credential ).Get( new ShiftParam()
        {
          Field = ShiftParam.Fields.HASH
        } );

        foreach ( DataRow row in hourByShiftTbl.Rows )
        {
          var hrsWorkgroup = row["WORKGROUP"].ToTrim();
          var hrsShift = row["SHIFT"].ToTrim();
          var hrsWday = row["WDAY"].ToTrim();
          var hrsValue = row["SHIFT_HRS"].ToTrim();
          // For example, work group "A", shift "D" and WDAY "Mon" give key "ADMON". A row with an
          // empty WDAY gives "AD", the fallback key the row loop tries second.
          var hrsKey = hrsWorkgroup.ToUpper() + hrsShift.ToUpper() + hrsWday.ToUpper();
          var hour = 0.0;
          try
          {
            // Hours that cannot be parsed count as 0.
            hour = double.Parse( hrsValue );
          }
          catch
          {

          }

          // If several rows produce the same key, the first one wins.
          if ( !hourByshift.ContainsKey( hrsKey ) )
          {
            hourByshift.Add( hrsKey, hour );
          }
        }

        if ( hourByShiftTbl != null )
          hourByShiftTbl.Dispose();
      }

      // -- Query Work Schedule --
      // - Query -
      var dataTbl = GetData( fromDate, toDate );

      if ( dataTbl == null )
        return;

      // Department and section are the defaults, replaced by the first and second configured map
      // fields when they exist.
      var mapField1 = new MapFieldItem()
      {
        Field = "DEPARTMENT_CODE",
        Key = "DEP"
      };

      var mapField2 = new MapFieldItem()
      {
        Field = "SECTION_CODE",
        Key = "SEC"
      };

      if ( TimeSheetToken.MapFieldGrouping.Count > 0 )
      {
        mapField1 = TimeSheetToken.MapFieldGrouping[0];
      }

      if ( TimeSheetToken.MapFieldGrouping.Count > 1 )
      {
        mapField2 = TimeSheetToken.MapFieldGrouping[1];
      }

      // One row per distinct combination of map fields, occupation, name and number, sorted by
      // name.
      var emps = (from row in dataTbl.AsEnumerable()
                  select new
                  {
                    MapField1 = row.Field<string>( mapField1.Field ),
                    MapField2 = row.Field<string>( mapField2.Field ),
                    Occupation_Code = row.Field<string>( "OCCUPATION_CODE" ),
                    Emp_Name = row.Field<string>( "EMP_NAME" ),
                    Emp_No = row.Field<string>( "EMP_NO" )
                  }).Distinct().OrderBy( e => e.Emp_Name );

      // Becomes the grid's data source, so its column names must match the grid's bindings.
      var rosterTbl = ConvertDataTableFromIEnumerable( emps );

      // - Add Column -
      for ( var i = 1; i <= MaxDays; i++ )
      {
        // DAY1 to DAY31 hold the date of each day that has a calendar row. Days without one stay
        // null, and the row loop later skips them because their label is empty.
        var dtCol = new DataColumn();
        dtCol.ColumnName = "DAY" + i.ToString( CultureInfo.InvariantCulture );
        dtCol.DataType = typeof( DateTime );
        dtCol.AllowDBNull = true;

        rosterTbl.Columns.Add( dtCol );
      }

      // The default values ensure a lookup miss shows an empty description rather than DBNull.
      rosterTbl.Columns.Add( "MAPFIELD1_DESC", typeof( string ) ).DefaultValue = string.Empty;
      rosterTbl.Columns.Add( "MAPFIELD2_DESC", typeof( string ) ).DefaultValue = string.Empty;
      rosterTbl.Columns.Add( "OCCUPATION_DESC", typeof( string ) ).DefaultValue = string.Empty;
      rosterTbl.Columns.Add( "WORKGROUP", typeof( string ) ).DefaultValue = string.Empty;

      rosterTbl.Columns.Add( "STATUS", typeof( string ) ).DefaultValue = string.Empty;

      // - Fill Data -
      foreach ( DataRow empRow in rosterTbl.Rows )
      {
        // The work group comes from the approver's employee list, matched by employee number.
        var empNames = empTbl.Select( "EMP_NO = '" + empRow["EMP_NO"].ToTrim() + "' " );

        if ( empNames.Length != 0 )
          empRow["WORKGROUP"] = empNames[0]["WorkGroup"].ToTrim();

        // Descriptions are matched by code and category, with OCU for occupation and each map
        // field's Key for the grouping columns.
        var ocuExpr = " [CODE] = '" + empRow["OCCUPATION_CODE"].ToTrim() + "'  AND [CATEGORY] = 'OCU' ";
        var ocuNames = codeTbl.Select( ocuExpr );

        if ( ocuNames.Length != 0 )
          empRow["OCCUPATION_DESC"] = ocuNames[0]["DESC"].ToTrim();

        var map1Expr = " [CODE] = '" + empRow["MAPFIELD1"].ToTrim() + "'  AND [CATEGORY] = '" + mapField1.Key + "' ";
        var map1Names = codeTbl.Select( map1Expr );

        if ( map1Names.Length != 0 )
          empRow["MAPFIELD1_DESC"] = map1Names[0]["DESC"].ToTrim();

        var map2Expr = " [CODE] = '" + empRow["MAPFIELD2"].ToTrim() + "'  AND [CATEGORY] = '" + mapField2.Key + "' ";
        var map2Names = codeTbl.Select( map2Expr );

        if ( map2Names.Length != 0 )
          empRow["MAPFIELD2_DESC"] = map2Names[0]["DESC"].ToTrim();

        // - Submit/Approved satus -
        if ( TimeSheetToken.CalSubmitAppr == "1" )
        {
          // The initial status comes from the employee's earliest-dated row.
          var expr = " EMP_NO = '" + empRow["EMP_NO"].ToTrim() + "' ";
          var rows = dataTbl.Select( expr, " [DATE] " );

          if ( rows.Length != 0 )
          {
            empRow["STATUS"] = rows[0]["STATUS"].ToTrim();
          }
        }

        // - Fill Date Detail Data -
        for ( var i = 1; i <= days; i++ )
        {
          // Converts the dd/MM/yyyy header back to yyyy-MM-dd to match the DATE values in the
          // calendar rows.
          string selectExpr = " EMP_NO='" + empRow["EMP_NO"].ToTrim() + "' and [DATE] = '" + DateTime.ParseExact( gvDutyRoster.Columns[EmpNameCol + i].HeaderText.Trim(), "dd/MM/yyyy", null ).ToString( "yyyy-MM-dd" ) + "' ";
          DataRow[] wsRows = dataTbl.Select( selectExpr );

          if ( wsRows.Length == 0 )
          {
            continue;
          }
          else
          {
            // Each day that has a row overwrites STATUS, so the final value comes from the latest
            // day in the range that has a calendar row.
            empRow["DAY" + i.ToString( CultureInfo.InvariantCulture )] = wsRows[0]["DATE"].ToTrim();
            empRow["STATUS"] = wsRows[0]["STATUS"].ToTrim();
          }
        }
      }

      ( (BaseCustomPager)custPager ).SetPager( rosterTbl, null, gvDutyRoster );
      // SetPager runs before DataBind so that paging is configured on the grid first.
      gvDutyRoster.DataSource = rosterTbl;
      gvDutyRoster.DataBind();
      gvDutyRoster.Visible = true;
      // when you have datasource and binding; this visible need to set to true

      var shiftManager = (IShiftManager)new ShiftManager( Credential ).LoadDll( null );
      // Active shifts with descriptions, used for the edit drop-downs and the description labels.
      var shfTbl = shiftManager.GetShifts( new ShiftParam { Field = ShiftParam.Fields.ShiftDesc, Query = { IsActive = true } } );

      var otTbl = new DataTable();
      if ( !string.IsNullOrEmpty( TimeSheetToken.OtReq.Trim() ) )
      {
        // Only employees on the current page are queried, because Rows holds only the displayed
        // page.
        var empNoList = gvDutyRoster.Rows.Cast<GridViewRow>().Select( item => (Label)item.Cells[EmpNoCol].FindControl( "lblEmpNo" ) ).Select( lblEmpNo => lblEmpNo.Text.Trim() ).ToList();

        if ( empNoList.Count > 0 )
        {
          var otParam = new OtReqParam()
          {
            Query =
            {
              InEmpNo = empNoList,
              GreaterEqualDate = fromDate,
              LesserEqualDate = toDate
            }
          };

          otTbl = new OtReqHandler( Credential ).Get( otParam );
        }
      }

      var calTbl = new DataTable();
      // Timesheet statuses are needed only for the approval-based locks applied in edit mode under
      // re-import.
      if ( TimeSheetToken.DutyReImport == "1" && TimeSheetToken.CalEditBackDate == "1" )
      {
        var empNoList = gvDutyRoster.Rows.Cast<GridViewRow>().Select( item => (Label)item.Cells[EmpNoCol].FindControl( "lblEmpNo" ) ).Select( lblEmpNo => lblEmpNo.Text.Trim() ).ToList();

        if ( empNoList.Count > 0 )
        {
          var otParam = new TimeSheetParam()
          {
            Query =
            {
              InEmpNo = empNoList,
              GreaterEqualDate = fromDate,
              LesserEqualDate = toDate
            }
          };

          calTbl = new TimeSheetManager( Credential ).Get( otParam );
        }
      }

      // Distinct work groups and shifts that appear on the page, passed to FillGvShift at the end.
      var lstWorkGroup = new List<string>();
      var lstShift = new List<string>();

      foreach ( GridViewRow row in gvDutyRoster.Rows )
      {
        // The fixed columns get the label style first. Day cells get theirs further down.
        for ( int i = 0; i <= EmpNameCol; i++ )
        {
          row.Cells[i].CssClass = "dutyRosterLblCell";
        }

        if ( row.RowType != DataControlRowType.DataRow )
          continue;

        var empNo = ( (Label)row.Cells[EmpNoCol].FindControl( "lblEmpNo" ) ).Text.Trim();
        var lblTotalHour = (Label)row.FindControl( "lblTotalHours" );
        var ttlHours = 0.0;

        // Flow type per employee, stored by GetFlows. It is empty when the flows are absent or the
        // employee is missing, which changes the entry-role lock rules below.
        var flows = (Dictionary<string, string>)ViewState["Flows"];
        var flowType = string.Empty;
        if ( flows != null && flows.Keys.Contains( empNo ) )
        {
          flowType = flows[empNo].ToTrim();
        }

        for ( var i = 1; i <= days; i++ )
        {
          var lblDate = (Label)row.Cells[EmpNameCol + i].FindControl( "lblDay" + i );
          var hidHour = (HiddenField)row.FindControl( "hidHour" + i );
          // An empty day label means there is no calendar row for that date, so there is nothing
          // to show, total or lock.
          if ( string.IsNullOrEmpty( lblDate.Text.Trim() ) )
          {
            continue;
          }

          var date = DateTime.ParseExact( lblDate.Text, "dd/MM/yyyy", null );
          var selectExpr = "EMP_NO = '" + empNo + "' and [DATE] = '" + date.ToString( "yyyy-MM-dd" ) + "' ";
          // The first calendar row for this employee and date drives everything shown for the
          // cell.
          var workGrp = dataTbl.Select( selectExpr );
          var row1 = new
          {
            Id = workGrp[0]["ID"].ToTrim(),
            WorkGroup = workGrp[0]["GROUP_CODE"].ToTrim(),
            Shift = workGrp[0]["SHIFT"].ToTrim(),
            Location = workGrp[0]["LOCATION"].ToTrim(),
            WorkCode = workGrp[0]["WORKCODE"].ToTrim()
          };

          // Collected for the legend, each value once.
          if ( !lstWorkGroup.Contains( workGrp[0]["GROUP_CODE"].ToTrim() ) )
            lstWorkGroup.Add( workGrp[0]["GROUP_CODE"].ToTrim() );
          if ( !lstShift.Contains( workGrp[0]["SHIFT"].ToTrim() ) )
            lstShift.Add( workGrp[0]["SHIFT"].ToTrim() );

          var showLeave = new
          {
            Date = default( DateTime ),
            Code = string.Empty,
            Leaves = new List<string>()
          };

          // Leave text is built per day only when CalShowLv is on.
          if ( TimeSheetToken.CalShowLv == "1" )
          {
            DataRow[] leaveRows = leaveTbl.Select( "EMPCODE = '" + empNo + "' and [DATE] = '" + date.ToString( "yyyy-MM-dd" ) + "' " );

            DateTime lveDate = default( DateTime );
            string lveCode = string.Empty;
            if ( string.IsNullOrEmpty( TimeSheetToken.CalShowLvStatus ) )
            {
              // One leave gives its code plus an AM/PM suffix, so "AL" with "AM" becomes "AL-AM".
              // Several leaves are joined as "AL + SL" without suffixes.
              if ( leaveRows.Length == 1 )
              {
                var leaveFlag = !string.IsNullOrEmpty( leaveRows[0]["AM_PM"].ToTrim() ) ? "-" + leaveRows[0]["AM_PM"].ToTrim() : string.Empty;
                lveDate = leaveRows[0]["DATE"].ToDateTime();
                lveCode = leaveRows[0]["LEAVE_CODE"].ToTrim() + leaveFlag;
              }
              else if ( leaveRows.Length > 1 )
              {
                lveDate = leaveRows[0]["DATE"].ToDateTime();
                lveCode = leaveRows.Aggregate( string.Empty, ( current, dr ) => current + ( string.IsNullOrEmpty( current ) ? "" : " + " ) + dr["LEAVE_CODE"].ToTrim() );
              }

              showLeave = new
              {
                Date = lveDate,
                Code = lveCode,
                Leaves = new List<string>()
              };
            }
            else if ( leaveRows.Length != 0 )
            {
              // With a status list, Leaves gets one string per configured status in list order,
              // each joining that status's codes with their AM/PM suffixes.
              var statusList = TimeSheetToken.CalShowLvStatus.Split( ',' ).ToList();
              var leaveCodeList = new List<string>();

              lveDate = leaveRows[0]["DATE"].ToDateTime();
              lveCode = leaveRows.Aggregate( string.Empty, ( current, dr ) => current + ( string.IsNullOrEmpty( current ) ? "" : " + " ) + dr["LEAVE_CODE"].ToTrim() );

              foreach ( var sts in statusList )
              {
                var tmpCode = string.Empty;
                leaveRows = leaveTbl.Select( "EMPCODE = '" + empNo + "' and [DATE] = '" + date.ToString( "yyyy-MM-dd" ) + "' and STATUS = '" + sts + "'" );
                foreach ( var dr in leaveRows )
                {
                  var leaveFlag = !string.IsNullOrEmpty( dr["AM_PM"].ToTrim() ) ? "-" + dr["AM_PM"].ToTrim() : string.Empty;
                  if ( string.IsNullOrEmpty( tmpCode ) )
                    tmpCode = dr["LEAVE_CODE"].ToTrim() + leaveFlag;
                  else
                    tmpCode = tmpCode + " + " + dr["LEAVE_CODE"].ToTrim() + leaveFlag;
                }

                // Empty strings are added too, so each entry keeps the same index as its status
                // and its colour.
                leaveCodeList.Add( tmpCode );
              }

              showLeave = new
              {
                Date = lveDate,
                Code = lveCode,
                Leaves = leaveCodeList
              };
            }
          }

          // The day-specific key is tried first, then the work-group-plus-shift fallback. A match
          // adds the hours to the cell's hidden field, the row total and that date's footer total.
          if ( hourByshift != null && hourByshift.Count > 0 )
          {
            var wgs = row1.WorkGroup.ToUpper() + row1.Shift.ToUpper();
            // For example, work group "A" with shift "D" on a Monday looks up "ADMON" first and
            // "AD" second.
            var wds = wgs + date.DayOfWeek.ToString().Substring( 0, 3 ).ToUpper();

            if ( hourByshift.ContainsKey( wds ) )
            {
              if ( hash.ContainsKey( lblDate.Text.Trim() ) )
              {
                hash[lblDate.Text.Trim()] = hash[lblDate.Text.Trim()] + hourByshift[wds];
              }
              hidHour.Value = hourByshift[wds].ToString();
              ttlHours = ttlHours + hourByshift[wds];
            }
            else if ( hourByshift.ContainsKey( wgs ) )
            {
              if ( hash.ContainsKey( lblDate.Text.Trim() ) )
              {
                hash[lblDate.Text.Trim()] = hash[lblDate.Text.Trim()] + hourByshift[wgs];
              }
              hidHour.Value = hourByshift[wgs].ToString();
              ttlHours = ttlHours + hourByshift[wgs];
            }
          }

          // Unless back-dated editing is allowed, a day locks as soon as it is no longer in the
          // future. The date has no time part, so today locks as well.
          var autoLock = TimeSheetToken.CalEditBackDate != "1" && DateTime.Now >= date;

          // RowState is a flag set, and alternate rows carry Alternate and Edit together, so the
          // test uses a bitwise check instead of equality.
          if ( ( row.RowState & DataControlRowState.Edit ) > 0 )
          {
            // - Dropdown list       
            var lblShift1 = (Label)row.Cells[EmpNameCol + i].FindControl( "valShift" + i );
            var lblGroup1 = (Label)row.Cells[EmpNameCol + i].FindControl( "valWorkGroup" + i );
            var lblCode = (Label)row.Cells[EmpNameCol + i].FindControl( "valWorkCode" + i );
            var lblId1 = (Label)row.Cells[EmpNameCol + i].FindControl( "lblId" + i );
            var ddlShift = (DropDownList)row.Cells[EmpNameCol + i].FindControl( "ddlShift" + i );
            var ddlLoc = (DropDownList)row.Cells[EmpNameCol + i].FindControl( "ddlLocation" + i );
            var lblLoc1 = (Label)row.Cells[EmpNameCol + i].FindControl( "valLocation" + i );
            var hidGr = (HiddenField)row.Cells[EmpNameCol].FindControl( "hidWorkGroup" );
            var hidOt = (HiddenField)row.Cells[EmpNameCol + i].FindControl( "hidOtDay" + i );

            // Both lists start disabled and are enabled below only when the day is not
            // auto-locked.
            ddlShift.Enabled = false;
            ddlLoc.Enabled = false;
            ddlLoc.Visible = TimeSheetToken.CalShowLoc == "1";

            // The original values are kept in the val labels and lblId, which RowUpdating compares
            // against the new selections.
            if ( workGrp.Length != 0 )
            {
              ddlShift.Text = row1.Shift;
              lblShift1.Text = row1.Shift;
              lblGroup1.Text = row1.WorkGroup;
              lblCode.Text = row1.WorkCode;
              lblId1.Text = row1.Id;
              ddlLoc.Text = row1.Location;
              lblLoc1.Text = row1.Location;
            }

            // - Automatically lock to shift if current date is greater than date of records.
            if ( autoLock )
            {
              ddlShift.Enabled = false;
              ddlLoc.Enabled = false;
              ddlShift.BackColor = Color.LightGray;
              ddlLoc.BackColor = Color.LightGray;
            }
            else
            {
              ddlShift.Enabled = true;
              ddlLoc.Enabled = true;
            }

            // An empty day work group falls back to the employee's hidden work group. FilterShifts
            // narrows the active shifts to those allowed for this employee and group.
            var workGroup = !string.IsNullOrEmpty( lblGroup1.Text ) ? lblGroup1.Text : hidGr.Value;
            var shfFilterTbl = shiftManager.FilterShifts( shfTbl, empNo, workGroup, hidGr.Value );

            if ( shfFilterTbl.Rows.Count > 0 )
            {
              shfFilterTbl.DefaultView.Sort = "SHIFT";
              var sfrDataTbl = shfFilterTbl.DefaultView.ToTable();
              // The blank first entry lets the day start without a shift, and an empty original
              // shift selects it.
              ddlShift.Items.Add( "" );

              //Add original shift to list
              if ( sfrDataTbl.Select( "SHIFT = '" + row1.Shift + "'" ).Length == 0 && !string.IsNullOrEmpty( row1.Shift ) )
              {
                ddlShift.Items.Add( row1.Shift );
              }

              foreach ( DataRow ddlSft in sfrDataTbl.Rows )
              {
                var sftDesc = ddlSft["SHIFT_DESC"].ToTrim();
                var sft = ddlSft["SHIFT"].ToTrim();
                if ( string.IsNullOrEmpty( sftDesc ) || TimeSheetToken.CalShiftDesc != "1" )
                  sftDesc = sft;

                // Items are added once per shift value. The text is the description only when
                // CalShiftDesc is "1" and a description exists; otherwise it is the code.
                if ( ddlShift.Items.FindByValue( sft ) == null )
                  ddlShift.Items.Add( new ListItem( sftDesc, sft ) );
              }
              // The original shift is always in the list at this point, either from the filtered
              // shifts or added above, so it can be selected.
              ddlShift.Items.FindByValue( row1.Shift ).Selected = true;
            }
            else if ( !string.IsNullOrEmpty( row1.Shift ) )
            {
              ddlShift.Items.Add( row1.Shift );
            }

            // For supervisors and entry users, an existing overtime request whose status does not
            // start with "R" locks the shift. The request id is kept in hidOtDay for the page.
            if ( otTbl.Rows.Count > 0 && !string.IsNullOrEmpty( TimeSheetToken.OtReq.Trim() ) )
            {
              var ots = otTbl.Select( "[DATE] = '" + date.ToString( "yyyy-MM-dd" ) + "' AND EMP_NO = '" + empNo + "' " );
              if ( ots.Any() )
              {
                hidOt.Value = ots[0]["ID"].ToString().Trim();
                var otSts = ots[0]["STATUS"].ToString().Trim();
                if ( SignInToken.Role == "sup" || SignInToken.Role == "entry" )
                {
                  if ( !otSts.StartsWith( "R" ) )
                  {
                    ddlShift.Enabled = false;
                  }
                }
              }
            }

            // Timesheet-based locks are checked only when the shift is still editable and
            // re-import with back-dating is on.
            if ( TimeSheetToken.DutyReImport == "1" && TimeSheetToken.CalEditBackDate == "1" && calTbl.Rows.Count > 0 && ddlShift.Enabled )
            {
              var ots = calTbl.Select( "[DATE] = '" + date.ToString( "yyyy-MM-dd" ) + "' AND EMP_NO = '" + empNo + "' " );
              if ( ots.Any() )
              {
                var otSts = ots[0]["STATUS"].ToString().Trim();
                if ( SignInToken.Role == "sup" )
                {
                  // Supervisors are locked by an approved status marked "(A)", or by a level
                  // marker at or above their flow's threshold: flow 1 locks at (2) to (4), flow 2
                  // at (3) or (4), flow 3 at (4).
                  if ( otSts.Contains( "Approved" ) )
                  {
                    if ( otSts.Contains( "(A)" ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "1" && ( otSts.Contains( "(2)" ) || otSts.Contains( "(3)" ) || otSts.Contains( "(4)" ) ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "2" && ( otSts.Contains( "(3)" ) || otSts.Contains( "(4)" ) ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "3" && otSts.Contains( "(4)" ) )
                    {
                      ddlShift.Enabled = false;
                    }
                  }
                }
                else if ( SignInToken.Role == "entry" )
                {
                  if ( otSts.Contains( "Approved" ) )
                  {
                    // Entry users follow the same thresholds but match the "(A" text, and with no
                    // flow type any approved status locks them.
                    if ( otSts.Contains( "(A" ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "1" && ( otSts.Contains( "(2)" ) || otSts.Contains( "(3)" ) || otSts.Contains( "(4)" ) ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "2" && ( otSts.Contains( "(3)" ) || otSts.Contains( "(4)" ) ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "3" && otSts.Contains( "(4)" ) )
                    {
                      ddlShift.Enabled = false;
                    }
                    else if ( flowType == "" && otSts.Contains( "Approved" ) )
                    {
                      ddlShift.Enabled = false;
                    }
                  }
                }
                else if ( SignInToken.Role == "emp" )
                {
                  // Employees are locked by any approved timesheet status.
                  if ( otSts.Contains( "Approved" ) )
                  {
                    ddlShift.Enabled = false;
                  }
                }
              }
            }
            // Every disabled shift list ends up Gainsboro, which replaces the LightGray set for
            // auto-locked days. The location list keeps LightGray.
            if ( !ddlShift.Enabled )
              ddlShift.BackColor = Color.Gainsboro;
          }
          else
          {
            // - Label -
            var lblShift = (Label)row.Cells[EmpNameCol + i].FindControl( "lblShift" + i );
            // Outside edit mode the day shows labels. The location label is visible only when
            // CalShowLoc is "1".
            var lblLoc = (Label)row.Cells[EmpNameCol + i].FindControl( "lblLocation" + i );
            var hidGr = (HiddenField)row.Cells[EmpNameCol].FindControl( "hidWorkGroup" );

            lblLoc.Visible = TimeSheetToken.CalShowLoc == "1";
            lblShift.Text = row1.Shift;
            lblLoc.Text = row1.Location;

            // With CalShiftDesc on, the label shows the shift description for the work group and
            // shift, falling back to the code when the description is missing or blank.
            if ( TimeSheetToken.CalShiftDesc == "1" && shfTbl != null && shfTbl.Rows.Count > 0 )
            {
              var workGroup = !string.IsNullOrEmpty( row1.WorkGroup ) ? row1.WorkGroup : hidGr.Value;
              var sftRows = shfTbl.Select( "WORKGROUP = '" + workGroup + "' AND SHIFT = '" + row1.Shift + "' " );

              if ( sftRows.Length == 0 )
              {
                lblShift.Text = row1.Shift;
              }
              else
              {
                var sftDesc = sftRows[0]["SHIFT_DESC"].ToTrim();
                var sft = row1.Shift;

                if ( string.IsNullOrEmpty( sftDesc ) )
                  sftDesc = sft;

                lblShift.Text = sftDesc;
              }
            }

            // -- Change Color and Leave Code --
            if ( TimeSheetToken.CalShowLv == "1" && !string.IsNullOrEmpty( showLeave.Code ) )
            {
              // With no status list, the leave text is appended in brackets, so shift "D" with
              // leave "AL-AM" shows "D (AL-AM)".
              if ( string.IsNullOrEmpty( TimeSheetToken.CalShowLvStatus ) )
              {
                lblShift.Text = lblShift.Text + " (" + showLeave.Code + ")";
              }
              else
              {
                // With a status list, each non-empty status entry becomes its own label, coloured
                // by the colour name at the same index in CalShowLvColor when one is given.
                var inx = 0;
                var colorList = TimeSheetToken.CalShowLvColor.Split( ',' ).ToArray();

                foreach ( var lve in showLeave.Leaves )
                {
                  if ( !string.IsNullOrEmpty( lve ) )
                  {
                    var lveLabel = new Label();
                    lveLabel.Text = "(" + lve.ToTrim() + ") ";
                    if ( colorList.Length > inx && !string.IsNullOrEmpty( colorList[inx].ToTrim() ) )
                      lveLabel.BackColor = Color.FromName( colorList[inx].ToTrim() );
                    row.Cells[EmpNameCol + i].Controls.Add( lveLabel );
                  }
                  // The index advances for empty entries too, so the colours stay paired with the
                  // statuses.
                  inx++;
                }
              }
            }

            row.Cells[EmpNameCol + i].CssClass = "dutyRosterLblCell";
          }

          // - Change background color if date/day is weekend -
          if ( DateUtil.IsSunday( date ) || DateUtil.IsSaturday( date ) )
          {
            // The weekend class is appended to any existing class instead of replacing it.
            row.Cells[EmpNameCol + i].CssClass = !string.IsNullOrEmpty( row.Cells[EmpNameCol + i].CssClass ) ? row.Cells[EmpNameCol + i].CssClass + " weekends_color" : "weekends_color";
          }
        }

        if ( lblTotalHour != null )
        {
          // The row total sums the matched hours of every shown day of this employee.
          lblTotalHour.Text = ttlHours.ToString();
        }
      }

      // Footer cells show the per-date totals accumulated over the page's rows, matched to each
      // column by its header text.
      if ( gvDutyRoster.ShowFooter && gvDutyRoster.FooterRow != null )
      {
        for ( var i = 1; i <= days; i++ )
        {
          var lblFtrHours = (Label)gvDutyRoster.FooterRow.FindControl( "lblTotalHours" + i );
          var columnDate = gvDutyRoster.Columns[EmpNameCol + i].HeaderText.Trim();

          if ( hash.ContainsKey( columnDate ) )
          {
            lblFtrHours.Text = hash[columnDate].ToString();
          }
        }
      }

      // Runs last because it needs the work groups and shifts gathered from every rendered row.
      FillGvShift( lstWorkGroup, lstShift );
    }

    /// <summary>
    /// Stores per-employee flow types in ViewState only when re-import and back-dating are both on.
    /// BindData reads them to apply the approval-level locks.
    /// </summary>
    private void GetFlows()
    {
      if ( TimeSheetToken.DutyReImport == "1" && TimeSheetToken.CalEditBackDate == "1" )
      {
        var dic = new TimeSheetManager( Credential ).GetFlows();
        if ( this.ViewState["Flows"] == null )
          this.ViewState.Add( "Flows", dic );
        else
          this.ViewState["Flows"] = dic;
      }
    }

    /// <summary>
    /// Validates the date.
    /// </summary>
    /// <param name="fromDate"></param>
    /// <param name="toDate"></param>
    /// <param name="errorMsg"></param>
    /// <returns></returns>
    private bool ValidateDate( DateTime fromDate, DateTime toDate, ref string errorMsg )
    {
      // Checks in order: start not after end, range length, then a week chosen in week mode. The
      // first failure sets errorMsg and returns false.
      if ( fromDate > toDate )
      {
        errorMsg = "Invalid date range.";
        return false;
      }

      // GetDays counts inclusively, so 31 days pass and 32 fail.
      if ( GetDays( fromDate, toDate ) > MaxDays )
      {
        errorMsg = "The selected date range cannot exceed 31 days.";
        return false;
      }

      // In week mode a range can still come from the pickers, so a missing week is rejected here
      // explicitly.
      if ( trWeek.Visible && string.IsNullOrEmpty( ddlWeek.SelectedValue ) )
      {
        errorMsg = string.Format( Resources.Alert.RequireSelect, "Week" );
        return false;
      }

      return true;
    }

    /// <summary>
    /// Get date range for both date-range and weekly
    /// </summary>
    /// <param name="errorMsg"></param>
    /// <returns></returns>
    private Tuple<DateTime?, DateTime?> GetDateRange( ref string errorMsg )
    {
      // The picker dates are the default. In week mode they are replaced by the period's bounds.
      var fromDate = dpStartDate.Text.ToDateTime();
      var toDate = dpEndDate.Text.ToDateTime();

      // - Get by Week -
      if ( trWeek.Visible )
      {
        // - Find Date -
        var param = new PeriodParam
        {
          Query =
          {
            Category = "DutyRoster",
            Year = Year,
            Period = ddlWeek.SelectedValue
          },
          OrderBy = PeriodParam.OrderBys.Year
        };

        DataTable dt = new PeriodHandler(Credential).Get(param);
        // An unknown week returns nulls together with a message. Callers check the message first
        // and the nulls second.
        if ( dt == null || dt.Rows.Count <= 0 )
        {
          errorMsg = "The week is not defined.";
          return new Tuple<DateTime?, DateTime?>( null, null );
        }

        // Only the first matching period row is used.
        fromDate = dt.Rows[0]["START_DATE"].ToDateTime();
        toDate = dt.Rows[0]["END_DATE"].ToDateTime();
      }

      return new Tuple<DateTime?, DateTime?>( fromDate, toDate );
    }

    #endregion
  }

  #endregion
}
