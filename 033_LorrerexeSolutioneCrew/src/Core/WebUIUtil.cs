using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.Controls;
using UltraWebGrid = Lorrerex.eSolution.Controls.UltraWebGrid;
using UltraGridColumn = Lorrerex.eSolution.Controls.UltraGridColumn;
using WebControl = Lorrerex.WebUtil.WebControl;
using ValueList = Lorrerex.eSolution.Controls.ValueList;

namespace Lorrerex.eSolution.eCrew.Core
{

    /// <summary>
    /// These are static helpers for grid columns and drop-downs. Each one changes the control it is
    /// given in place.
    /// </summary>
    public class WebUIUtil
    {
        /// <summary>
        /// This is one pay-group calendar day. Serializable lets it be kept in view state or
        /// session. It is dated today with an empty work code until it is set.
        /// </summary>
        [Serializable()]
        public class PayGroupCalendar
        {
            public DateTime dPatStartDate;
            public DateTime dPatEndDate;
            public DateTime dWeekStartDate;
            public DateTime dWeekEndDate;
            public DateTime dCalendarDate = DateTime.Today;
            public string sWorkCode = "";
            public int iWeek;

            public PayGroupCalendar()
            {
            }
        }

        /// <summary>
        /// This is a typed list of PayGroupCalendar entries. Entries are not checked for
        /// duplicates, and the order they are added in is the order they are indexed in.
        /// </summary>
        [Serializable()]
        public class PayGroupCalendarLst : CollectionBase
        {
            public void Add(PayGroupCalendar itm)
            {
                List.Add(itm);
            }
            /// <summary>
            /// The pattern and week dates keep DateTime.MinValue and iWeek stays 0.
            /// </summary>
            public void Add(DateTime dDate, string sWorkCode)
            {
                PayGroupCalendar objPayGroupCalendar = new PayGroupCalendar();
                objPayGroupCalendar.dCalendarDate = dDate;
                objPayGroupCalendar.sWorkCode = sWorkCode;

                List.Add(objPayGroupCalendar);
            }

            public void Add(DateTime dDate, string sWorkCode, DateTime dDateStart, DateTime dDateEnd, DateTime dWeekDateStart, DateTime dWeekDateEnd, int iWeek)
            {
                PayGroupCalendar objPayGroupCalendar = new PayGroupCalendar();
                objPayGroupCalendar.dCalendarDate = dDate;
                objPayGroupCalendar.sWorkCode = sWorkCode;
                objPayGroupCalendar.dPatStartDate = dDateStart;
                objPayGroupCalendar.dPatEndDate = dDateEnd;
                objPayGroupCalendar.dWeekStartDate = dWeekDateStart;
                objPayGroupCalendar.dWeekEndDate = dWeekDateEnd;
                objPayGroupCalendar.iWeek = iWeek;

                List.Add(objPayGroupCalendar);
            }

            /// <summary>
            /// This throws ArgumentOutOfRangeException when the index is outside 0 to Count - 1.
            /// </summary>
            public PayGroupCalendar Item(int index)
            {
                return (PayGroupCalendar)List[index];
            }
        }

        public static void SetDropDownItem(HtmlSelect sel, CodeArrayList codes)
        {
            // Existing items are cleared first, so refilling does not pile up duplicates. An empty
            // codes list leaves the select empty.
            sel.Items.Clear();
            ListItem li;
            foreach (Code c in codes)
            {
                // Desc is the shown text and Key is the submitted value.
                li = new ListItem(c.Desc, c.Key);
                sel.Items.Add(li);
            }
        }

        /// <summary>
        /// Set the ValueList of an UltraGrid
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="codes">a CodeArrayList</param>
        public static void SetValueList(ref UltraWebGrid uGrid, string colKey, CodeArrayList codes)
        {
            ValueList o = new ValueList();
            // Key is stored as the data value and Desc as the shown text, so the cell saves the
            // code and DataValueAndText shows both.
            foreach (Code c in codes) o.ValueListItems.Add(c.Key, c.Desc);

            o.DisplayStyle = ValueListDisplayStyle.DataValueAndText;
            // FromKey needs colKey to exist in band 0. The value list is set before the column
            // type so the drop-down already has its items once it becomes a DropDownList.
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).ValueList = o;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Type = ColumnType.DropDownList;
        }

        /// <summary>
        /// Set the ValueList of an UltraGrid
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="iBand">index of layout bands</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="codes">a CodeArrayList</param>
        public static void SetValueList(ref UltraWebGrid uGrid, int iBand, string colKey, CodeArrayList codes)
        {
            ValueList o = new ValueList();
            foreach (Code c in codes) o.ValueListItems.Add(c.Key, c.Desc);
            o.DisplayStyle = ValueListDisplayStyle.DataValueAndText;
            // Only this band-aware overload fixes the drop-down height at 18 pixels.
            o.Style.Height = Unit.Pixel(18);

            // iBand must be a valid band index and colKey must be a column in that band.
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).ValueList = o;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Type = ColumnType.DropDownList;
        }

        /// <summary>
        /// Set the column's caption and width
        /// </summary>
        /// <param name="uCol">UltraGridColumn</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        public static void SetUCol(UltraGridColumn uCol, string colName, int iWidth)
        {
            // Setting Hidden to false shows columns that a layout hid by default, so every SetUCol
            // overload also makes the column visible.
            uCol.Hidden = false;
            uCol.Header.Caption = colName;
            uCol.Width = iWidth;
        }

        /// <summary>
        /// Set the column's caption and width
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth)
        {
            // FromKey is looked up again for each property, so colKey must name a column in band
            // 0.
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
        }

        /// <summary>
        /// Set the column's caption and width
        /// </summary>
        /// <param name="e">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        public static void SetUCol(LayoutEventArgs e, string colKey, string colName, int iWidth)
        {
            // This is meant for the grid's layout event, where band 0 already holds its bound
            // columns.
            e.Layout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            e.Layout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            e.Layout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
        }

        /// <summary>
        /// Set the column's caption, width & alignment
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="align">text alignment</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, HorizontalAlign align)
        {
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
        }

        /// <summary>
        /// Set the column's caption, width & alignment
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="align">text alignment</param>
        /// <param name="format">number format</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, HorizontalAlign align, string format)
        {
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
            // format is a .NET format string applied when the cell is displayed, such as "N2" for
            // 1234.5 shown as "1,234.50".
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Format = format;
        }

        /// <summary>
        /// Set the column's caption, width & alignment
        /// </summary>
        /// <param name="e">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="align">text alignment</param>
        /// <param name="format">number format</param>
        public static void SetUCol(LayoutEventArgs e, string colKey, string colName, int iWidth, HorizontalAlign align, string format)
        {
            e.Layout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            e.Layout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            e.Layout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            e.Layout.Bands[0].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
            e.Layout.Bands[0].Columns.FromKey(colKey).Format = format;
        }

        /// <summary>
        /// Set the column's caption & width
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="iBand">index of layout band</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, int iBand)
        {
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Width = iWidth;
        }

        /// <summary>
        /// Set the column's caption, width & alignment
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="align">text alignment</param>
        /// <param name="iBand">index of layout band</param>
        /// <param name="sFormat">number format</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, int iBand, HorizontalAlign align, string sFormat)
        {
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Format = sFormat;
        }

        /// <summary>
        /// Set the column's caption, width & ColumnType
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="iBand">index of layout band</param>
        /// <param name="colType">ColumnType</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, int iBand, ColumnType colType)
        {
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Type = colType;
        }

        /// <summary>
        /// Set the column's caption, width, ColumnType & alignment
        /// </summary>
        /// <param name="e">UltraWebGrid</param>
        /// <param name="iBand">index of layout band</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param> 
        /// <param name="colType">ColumnType</param> 
        /// <param name="align">text alignment</param>
        /// <param name="sFormat">number format</param>
        public static void SetUCol(LayoutEventArgs e, int iBand, string colKey, string colName, int iWidth, ColumnType colType, HorizontalAlign align, string sFormat)
        {
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            // This overload reads iWidth as a percentage of the grid width, so 25 gives 25%. The
            // pixel overloads pass the int straight to Width, where 25 gives 25px.
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Width = Unit.Percentage(iWidth);
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Type = colType;
            e.Layout.Bands[iBand].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
            // An empty sFormat keeps the column's current format instead of clearing it.
            if (sFormat != "")
                e.Layout.Bands[iBand].Columns.FromKey(colKey).Format = sFormat;
        }

        /// <summary>
        /// Set the column's caption, width & alignment
        /// </summary>
        /// <param name="e">UltraWebGrid</param>
        /// <param name="iBand">index of layout band</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param>
        /// <param name="align">text alignment</param>
        /// <param name="sFormat">number format</param>
        public static void SetUCol(LayoutEventArgs e, int iBand, string colKey, string colName, int iWidth, HorizontalAlign align, string sFormat)
        {
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            // iWidth is a percentage here as well, unlike the LayoutEventArgs overloads for band
            // 0.
            e.Layout.Bands[iBand].Columns.FromKey(colKey).Width = Unit.Percentage(iWidth);
            e.Layout.Bands[iBand].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
            // Empty means keep the existing format.
            if (sFormat != "")
                e.Layout.Bands[iBand].Columns.FromKey(colKey).Format = sFormat;
        }

        /// <summary>
        /// Set the column's caption, width, ColumnType & alignment
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param> 
        /// <param name="iBand">index of layout band</param>
        /// <param name="colType">ColumnType</param> 
        /// <param name="align">text alignment</param>
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, int iBand, ColumnType colType, HorizontalAlign align)
        {
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Header.Caption = colName;
            // This is a percentage width, although the other uGrid overloads use pixels.
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Width = Unit.Percentage(iWidth);
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).Type = colType;
            uGrid.DisplayLayout.Bands[iBand].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
        }

        /// <summary>
        /// Set the column's caption, width & ColumnType
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param> 
        /// <param name="colType">ColumnType</param> 
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, ColumnType colType)
        {
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Type = colType;
        }

        /// <summary>
        /// Set the column's caption, width & ColumnType
        /// </summary>
        /// <param name="e">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param> 
        /// <param name="colType">ColumnType</param> 
        public static void SetUCol(LayoutEventArgs e, string colKey, string colName, int iWidth, ColumnType colType)
        {
            e.Layout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            e.Layout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            e.Layout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            e.Layout.Bands[0].Columns.FromKey(colKey).Type = colType;
        }

        /// <summary>
        /// Set the column's caption, width, ColumnType & alignment
        /// </summary>
        /// <param name="uGrid">UltraWebGrid</param>
        /// <param name="colKey">Column Key</param>
        /// <param name="colName">Caption</param>
        /// <param name="iWidth">column width</param> 
        /// <param name="colType">ColumnType</param> 
        /// <param name="align">text alignment</param> 
        public static void SetUCol(ref UltraWebGrid uGrid, string colKey, string colName, int iWidth, ColumnType colType, HorizontalAlign align)
        {
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Hidden = false;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Header.Caption = colName;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Width = iWidth;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).Type = colType;
            uGrid.DisplayLayout.Bands[0].Columns.FromKey(colKey).CellStyle.HorizontalAlign = align;
        }

        /// <summary>
        /// Fill the RIG number of DropDownList
        /// </summary>
        public static bool FillRigDDL(ref DbConnect DbConn, ref DropDownList ddlRig, ref string sErrorMgs)
        {
            // Empty start and end dates are passed through unchanged; what they mean for the role
            // filter is up to RigsByRole.
            return FillRigDDL(ref DbConn, ref ddlRig, ref  sErrorMgs, "", "");
        }

        public static bool FillRigDDL(ref DbConnect DbConn, ref DropDownList ddlRig, ref string sErrorMgs, string sStartDate, string sEndDate)
        {
            bool blnResult = true;
            System.Data.DataTable dttemp = new DataTable();

            CrewShiftLinkageAdapter objRigAdp = new CrewShiftLinkageAdapter();
            ddlRig.Items.Clear();

            // Users whose access is "hr" get every code in category RIG; everyone else gets only
            // the rigs their role allows, limited to the date range. The list is cleared first so
            // neither source adds to items left from an earlier fill.
            if (LoginSession.ECrewAccess.Trim() == "hr")
            {
                // This fills ddlRig directly and leaves dttemp empty, so the loop below adds
                // nothing more for "hr" users and blnResult stays true.
                WebControl.FillDropDownList(DbConn, ddlRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
            }
            else
            {
                // On failure sErrorMgs holds the message and the list stays empty, because the
                // loop below runs only when blnResult is true.
                blnResult = ECrewUtil.RigsByRole(ref DbConn, ref dttemp, ref sErrorMgs, sStartDate, sEndDate);
            }

            if (blnResult)
            {
                // Each row needs DESC and CODE columns. Both are trimmed, so padded database
                // values still match the item values used elsewhere.
                foreach (DataRow row in dttemp.Rows)
                {
                    ddlRig.Items.Add(new ListItem(row["DESC"].ToString().Trim(), row["CODE"].ToString().Trim()));
                }
            }

            return blnResult;
        }

        /// <summary>
        /// Fill DropDownList for Day Of Week
        /// </summary>
        /// <param name="DbConn">dbconnection</param>
        /// <param name="ddlDayOfWeek">dropdownlist to populate</param>
        /// <param name="sYear">the year for current selected crew roster year</param>
        /// <param name="sErrMsg">error message</param>
        /// <returns>true on successfully populate otherwise false</returns>
        public static bool FillDDLDayOfWeek(ref DbConnect DbConn, DropDownList ddlDayOfWeek, string sYear, ref string sErrMsg)
        {
            CrewShiftPatternAdapter objadp = new CrewShiftPatternAdapter();
            CrewShiftPatternAdapter.Parameter objpara = new CrewShiftPatternAdapter.Parameter();

            objpara.Field = CrewShiftPatternAdapter.Field.Distinct_Year_DayOfWeek;
            objpara.Query.Year = sYear;

            // The query fills table dtDayOfWeek in DbConn's data set, and the loop below reads
            // that table by the same name.
            bool blnResult = objadp.Open(ref DbConn, "dtDayOfWeek", objpara);
            if (blnResult)
            {
                ddlDayOfWeek.Items.Clear();
                ddlDayOfWeek.Items.Add(new ListItem("Sunday", "Sunday"));
                ddlDayOfWeek.Items.Add(new ListItem("Monday", "Monday"));
                ddlDayOfWeek.Items.Add(new ListItem("Tuesday", "Tuesday"));
                ddlDayOfWeek.Items.Add(new ListItem("Wednesday", "Wednesday"));
                ddlDayOfWeek.Items.Add(new ListItem("Thursday", "Thursday"));
                ddlDayOfWeek.Items.Add(new ListItem("Friday", "Friday"));
                ddlDayOfWeek.Items.Add(new ListItem("Saturday", "Saturday"));


                // The list is built with all seven days in Sunday-first order. Days that do not
                // appear in the year's patterns are then removed, so the days that remain keep
                // calendar order whatever order the query returns rows in.
                bool m_blnSunday = false;
                bool m_blnMonday = false;
                bool m_blnTuesday = false;
                bool m_blnWednesday = false;
                bool m_blnThursday = false;
                bool m_blnFriday = false;
                bool m_blnSaturday = false;
                foreach (DataRow row in DbConn.dbDataSet.Tables["dtDayOfWeek"].Rows)
                {
                    // Values are trimmed and compared case-sensitively against full English day
                    // names. Any other spelling or language sets no flag, so that day is dropped
                    // from the list.
                    switch (row["DAY_OF_WEEK"].ToString().Trim())
                    {
                        case "Sunday":
                            m_blnSunday = true;
                            break;

                        case "Monday":
                            m_blnMonday = true;
                            break;

                        case "Tuesday":
                            m_blnTuesday = true;
                            break;

                        case "Wednesday":
                            m_blnWednesday = true;
                            break;

                        case "Thursday":
                            m_blnThursday = true;
                            break;

                        case "Friday":
                            m_blnFriday = true;
                            break;

                        case "Saturday":
                            m_blnSaturday = true;
                            break;
                    }
                }

                if (!m_blnSunday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Sunday"));
                if (!m_blnMonday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Monday"));
                if (!m_blnTuesday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Tuesday"));
                if (!m_blnWednesday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Wednesday"));
                if (!m_blnThursday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Thursday"));
                if (!m_blnFriday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Friday"));
                if (!m_blnSaturday)
                    ddlDayOfWeek.Items.Remove(ddlDayOfWeek.Items.FindByValue("Saturday"));

                // When the year has no pattern rows, a single blank item is added so the control
                // still has an item and no selection index fails on an empty list.
                if (ddlDayOfWeek.Items.Count < 1)
                    ddlDayOfWeek.Items.Add(new ListItem("", ""));
            }
            else
            {
                // The list is left untouched on failure, so a failed query keeps whatever days
                // were shown before.
                sErrMsg = objadp.ErrMsg;
            }
            return blnResult;
        }

        /// <summary>
        /// Populate the DDLCourseTitle dropdownlist either from CferHeader or ECGFunCode
        /// </summary>
        /// <param name="DbConn">DbConnection object</param>
        /// <param name="sErrMessage">the populated error message</param>
        /// <param name="ddlCourseTitle">DropDownList Control to be populated</param>
        /// <returns>true or false</returns>
        public static bool FillDDLCourseTitle(ref DbConnect DbConn, ref string sErrMessage, DropDownList ddlCourseTitle)
        {
            ddlCourseTitle.Items.Clear();
            // The blank first item lets the user choose no course. It is added before either
            // source fills the list, so it always stays at index 0.
            ddlCourseTitle.Items.Add(new ListItem("", ""));

            // The session flag "1" means training is tracked by certificate, so titles come from
            // the certificate query keyed by CERT_CODE. Any other value uses code category CER.
            if (ECrewSession.TrainingInfoByCert.Trim().Equals("1"))
            {
                string TableName = "dtCourseTitle";
                if (!ECrewUtil.GetCourseTitles(ref DbConn, ref sErrMessage, TableName))
                {
                    return false;
                }
                else
                {
                    // A missing result table leaves only the blank item and still returns true;
                    // only a failed query returns false.
                    if (DbConn.dbDataSet.Tables[TableName] != null)
                    {
                        foreach (DataRow row in DbConn.dbDataSet.Tables[TableName].Rows)
                        {
                            ddlCourseTitle.Items.Add(new ListItem(row["DESCR"].ToString().Trim(), row["CERT_CODE"].ToString().Trim()));
                        }
                    }
                }
            }
            else
            {
                WebControl.FillDropDownList(DbConn, ddlCourseTitle, "CODE", "CODE", "DESC", "CATEGORY", "CER", false);
            }

            return true;

        }

        /// <summary>
        /// Populate the Course Provider Dropdownlist
        /// </summary>
        /// <param name="DbConn">DbConnection object</param>
        /// <param name="sErrMessage">the populated error message</param>
        /// <param name="ddlCourseProvider">DropDownList Control to be populated</param>
        /// <returns>true or false</returns>
        public static bool FillDDLCourseProvider(ref DbConnect DbConn, ref string sErrMessage, DropDownList ddlCourseProvider)
        {
            ddlCourseProvider.Items.Clear();
            // The blank first item lets the user choose no provider and stays at index 0 in both
            // branches.
            ddlCourseProvider.Items.Add(new ListItem("", ""));

            // This uses the same certificate flag as FillDDLCourseTitle, so titles and providers
            // always come from the same kind of source.
            if (ECrewSession.TrainingInfoByCert.Trim().Equals("1"))
            {
                string TableName = "dtCourseProvider";
                if (!ECrewUtil.GetCourseProviders(ref DbConn, ref sErrMessage, TableName))
                {
                    return false;
                }
                else
                {
                    if (DbConn.dbDataSet.Tables[TableName] != null)
                    {
                        foreach (DataRow row in DbConn.dbDataSet.Tables[TableName].Rows)
                        {
                            // The provider name serves as both text and value, so a saved
                            // selection must match the trimmed name exactly.
                            ddlCourseProvider.Items.Add(new ListItem(row["TRAINING_PROVIDER"].ToString().Trim(), row["TRAINING_PROVIDER"].ToString().Trim()));
                        }
                    }
                }
            }
            else
            {
                // Without certificate tracking, providers come from code category PDR.
                WebControl.FillDropDownList(DbConn, ddlCourseProvider, "CODE", "CODE", "DESC", "CATEGORY", "PDR", false);
            }

            return true;
        }
    }
}
