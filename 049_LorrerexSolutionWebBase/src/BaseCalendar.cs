/*
 * Shows a month calendar page whose filters, date range and day contents come from a
 * module-specific type called through reflection. Each of these calls goes through InvokeMethod,
 * which resolves a type named AssemblyName plus ".Calendar.Calendar" and passes it the credential
 * and page controls. On first load the page selects month and year, fills the filters and calls
 * BindData; later, filter changes, month navigation and grouping postbacks call BindData again.
 * BindData fixes the date range, fetches a CalendarItem through "ReturnView", keeps it in itm and
 * binds dcCalendar, whose nested GridView2 and rptCalendar row events read itm while each day
 * renders.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Shared.Calendar;
using Lorrerex.Solution.Web.Base.Controls.Calendar;
using DataTable = System.Data.DataTable;

namespace Lorrerex.Solution.Web.Base
{

    public class BaseCalendar : BasePage
    {
        /// <summary>
        /// Protected fields are wired by name to server controls declared in the page markup, so a
        /// derived page's markup must use these IDs.
        /// </summary>
        protected HiddenField hidCollapse;
        protected Literal litFilters;
        protected HtmlGenericControl divDataFilter;
        protected Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        protected HtmlGenericControl ulPanel;
        protected Label lblPeriod;
        protected DropDownList ddlMonth;
        protected DropDownList ddlYear;
        protected CheckBox chkStandIn;
        protected HtmlGenericControl trField1;
        protected Label lblField1;
        protected DropDownList ddlField1;
        protected HtmlGenericControl trField2;
        protected Label lblField2;
        protected DropDownList ddlField2;
        protected HtmlGenericControl trField3;
        protected Label lblField3;
        protected DropDownList ddlField3;
        protected HtmlGenericControl trField4;
        protected Label lblField4;
        protected DropDownList ddlField4;
        protected Literal litLabel;
        protected Button btnExport;
        protected WebControl imgBtnLeft;
        protected Label lblMonthAndYear;
        protected WebControl imgBtnRight;
        protected CustomCalendar dcCalendar;
        protected GridView GridView2;
        protected HiddenField hidDate;
        protected HiddenField hidSelectedEmpNo;
        protected BaseUiDialog uiCalendar;

        /// <summary>
        /// Resolved again on every reflection call: normally the WebBaseName of the signed-in
        /// token's module, but a "module" request key of "System" redirects lookups to this base
        /// assembly.
        /// </summary>
        internal string AssemblyName
        {
            get
            { 
               ModuleEntity itm = new ModuleEntity { Value = SignInToken.Module };
                var asseName = itm.WebBaseName;
                if (RequestKeys["module"]=="System")
                asseName = "Lorrerex.Solution.Web.Base";
                return asseName;
            }
        }

        public delegate DataTable GetDropDownData(CredentialToken credential, string Category);
        /// <summary>
        /// Holds the result of the page's last "ReturnView" call, which row binding reads.
        /// </summary>
        private CalendarItem itm = new CalendarItem();
       
        /// <summary>
        /// Appended to AssemblyName to build the full type name that every reflected call targets.
        /// </summary>
        private const string CalendarPartialName = ".Calendar.Calendar";
       
        #region Event Handlers

        /// <summary>
        /// Runs before Page_Load, so divDataFilter visibility is settled before grouping postbacks
        /// are checked and before BindData decides whether to pass ddlGrouping.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            //Grouping
            InitDataFilter();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // Set on every request, postbacks included, so the shared token always records the
            // calendar as the current location.
            SignInToken.Location = "Calendar";
            if (!IsPostBack)
            {
                // The token's month is preselected only when the list already holds that value;
                // otherwise the list keeps its default selection.
                if (ddlMonth.Items.FindByValue((SignInToken.Month.ToInt()).ToString().ToTrim()) != null)
                    ddlMonth.Items.FindByValue((SignInToken.Month.ToInt()).ToString().ToTrim()).Selected = true;
                FillDdlYear();
                FillDropDown();
                BindData();
            }
            else
            {
                  // Other postbacks rebind through their own event handlers; only grouping or
                  // employee lookup postbacks need a rebind here.
                  if (ddlGrouping.IsPostBackGrouping()||ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }

        protected void ddlField1_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void ddlField2_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void ddlField3_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void ddlField4_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        protected void chkStandIn_Changed(object sender, EventArgs e) { BindData(); }

        /// <summary>
        /// Binds the rows of the GridView2 nested inside each calendar day; it only acts on data
        /// rows whose grid sits directly in a CustomCalendarItem, and it reads itm, which BindData
        /// sets before dcCalendar.DataBind runs.
        /// </summary>
        protected void GridView2_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                List<string> ModuleList = new List<string>() { "Leave", "Booking", "Training", "Casual Labour" };
                GridView gridView = sender as GridView;
                if (gridView != null)
                {
                    CustomCalendarItem calendarItem = gridView.NamingContainer as CustomCalendarItem;
                    if (calendarItem != null)
                    {
                        HtmlImage imgMH = e.Row.FindControl("imgMinus") as HtmlImage;
                        Label lblD = e.Row.FindControl("lblDesc") as Label;
                        Repeater rptC = e.Row.FindControl("rptCalendar") as Repeater;
                        // With a single table, dcCalendar was bound to distinct dates, so every
                        // row of that table matching this day is listed in one repeater with no
                        // group heading.
                        if (itm.DataSet.Tables.Count == 1)
                        {                            
                            imgMH.Visible = false;
                            lblD.Visible = false;
                            DataView dv = itm.DataSet.Tables[0].AsDataView();
                            // For a day whose Date is D, the filter reads Date='D', so the
                            // repeater shows only that day's rows.
                            dv.RowFilter = String.Format("{0}='{1}'", "Date", calendarItem.Date);
                            rptC.DataSource = dv;
                        }
                        else
                        {
                            // With several tables, each row is a group: its Desc becomes a
                            // heading, with image and label hidden when empty, and its
                            // "Relationship" value supplies the repeater items.
                            string desc = DataBinder.Eval(e.Row.DataItem, "Desc").ToTrim();
                            imgMH.Visible = !string.IsNullOrEmpty(desc);
                            lblD.Visible = !string.IsNullOrEmpty(desc);
                            lblD.Text = desc;
                            // Only the four names in ModuleList get the "module" class; any other
                            // description keeps the label's default styling.
                            if (ModuleList.Contains(desc)) lblD.Attributes.Add("class", "module");
                            rptC.DataSource = DataBinder.Eval(e.Row.DataItem, "Relationship");
                            rptC.DataBind();
                        }
                        rptC.DataBind();
                        DateTime s = calendarItem.Date.ToDateTime(); 
                    }
                }
            }
        }

        /// <summary>
        /// Styles each calendar entry from its data item: Color and BgColor are added to the span's
        /// inline style, and Class replaces the class attribute only when non-empty.
        /// </summary>
        protected void rptCalendar_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            HtmlGenericControl span = e.Item.FindControl("spanItem") as HtmlGenericControl;
            string style = span.Attributes["style"];
            // Appending keeps any style already set in the markup; because the new declarations
            // come later, their colors take precedence.
            style +=string.Format("color:{0};background-color:{1};", DataBinder.Eval(e.Item.DataItem, "Color"), DataBinder.Eval(e.Item.DataItem, "BgColor"));
            span.Attributes.Add("style", style);
            if (!string.IsNullOrEmpty(DataBinder.Eval(e.Item.DataItem, "Class").ToTrim()))
                span.Attributes.Add("class", DataBinder.Eval(e.Item.DataItem, "Class").ToTrim());
            if (span != null)
            {
                Label lbl = span.FindControl("lblNumber") as Label;
                // itm is the CalendarItem from the last ReturnView call, so its HasNumbering flag
                // sets number visibility for every entry alike.
                lbl.Visible=itm.HasNumbering;
            }
        }

        /// <summary>
        /// Adds extra hyperlinks to each day cell from the first row of that day's DataSet: TEXT,
        /// LINK and POSITION hold '|'-separated lists matched by position.
        /// </summary>
        protected void dcCalendar_ItemDataBound(object sender, GridViewRowEventArgs e)
        {
            WebControl dc = sender as WebControl;
            int count=dc.Controls.Count;
            if (dc != null && count>0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (dc.Controls[i] is CustomCalendarItem)
                    {
                        CustomCalendarItem itm = dc.Controls[i] as CustomCalendarItem;
                        if (itm != null)
                        {
                            CustomCalendarItem hl = itm;
                            DataSet ds = itm.DataItem;
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Columns.Contains("TEXT"))
                            {
                                string txt = ds.Tables[0].Rows[0]["TEXT"].ToTrim();
                                if (!string.IsNullOrEmpty(txt))
                                {
                                    // For example, TEXT "A|B" with LINK "u1" and no POSITION
                                    // column gives link A to u1 and link B with no URL, both in
                                    // the footer.
                                    string[] txts = txt.Split('|');//allow multiple links
                                    string[] positions = null, links = null;
                                    if (ds.Tables[0].Columns.Contains("POSITION"))
                                    {
                                        string pos = ds.Tables[0].Rows[0]["POSITION"].ToTrim();
                                        positions = pos.Split('|');
                                    }
                                    if (ds.Tables[0].Columns.Contains("LINK"))
                                    {
                                        string lk = ds.Tables[0].Rows[0]["LINK"].ToTrim();
                                        links = lk.Split('|');
                                    }

                                    for (int j = 0; j < txts.Length; j++)
                                    {
                                        string link = links != null && links.Length > j ? links[j] : string.Empty;
                                        HyperLink hlink = new HyperLink();
                                        // A link is enabled only when the LINK list has a
                                        // non-empty entry at the same position; text without a URL
                                        // still shows as disabled.
                                        hlink.Enabled = links != null && links.Length > j && !string.IsNullOrEmpty(links[j]);
                                        hlink.CssClass = "addi";
                                        hlink.Text = txts[j];
                                        hlink.NavigateUrl = link;
                                        string position = "Footer";
                                        if (positions != null && positions.Length > j) position = positions[j];
                                        // Any position containing "Dialog" also copies the URL
                                        // into the rel attribute.
                                        if (position.Contains("Dialog")) hlink.Attributes["rel"] = link;
                                        int index = 0;
                                        GridView gv = hl.FindControl("GridView2") as GridView;
                                        if (gv != null)
                                        {
                                            // The index is looked up again for every link because
                                            // earlier insertions move GridView2; when the grid is
                                            // missing, index stays 0.
                                            index = hl.Controls.IndexOf(gv);
                                        }
                                        // Footer links go straight after GridView2, so each later
                                        // footer link lands before earlier ones and "A|B" shows B
                                        // above A; other positions insert one slot before the
                                        // grid, or at 0.
                                        if (position.StartsWith("Footer", StringComparison.CurrentCultureIgnoreCase))
                                            hl.Controls.AddAt(index + 1, hlink);
                                        else hl.Controls.AddAt(index > 0 ? index - 1 : 0, hlink);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves to the previous period and rebinds; nothing happens unless both month and year
        /// have a selected value.
        /// </summary>
        protected void imgBtnLeft_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlMonth.SelectedValue.Trim()) && !string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
            {
            }
            else return;
            // A non-null range from "GetDates" means the module defines its own periods, so only
            // the month list index steps back, wrapping from the first item to the last without
            // touching the year.
            var dt = InvokeGetDates(ddlMonth, ddlYear);//custom calendar
            if (dt != null)
            {
                int index = ddlMonth.SelectedIndex;
                if (index > 0) index--;
                else
                {
                    index = ddlMonth.Items.Count - 1;
                }
                ddlMonth.SelectedIndex = index;
            }
            else
            {
                int month = int.Parse(ddlMonth.SelectedValue.Trim());
                int year = int.Parse(ddlYear.SelectedValue.Trim());
                // For example, month 1 of year Y becomes month 12 of Y-1; any other month just
                // decreases by one.
                if (month == 1)
                {
                    month = 12;
                    year--;
                }
                else
                {
                    month--;
                }
                // FindByValue returns null for a value not in the list, so IndexOf then gives -1,
                // for example when Y-1 falls before the four listed years.
                ddlMonth.SelectedIndex = ddlMonth.Items.IndexOf(ddlMonth.Items.FindByValue(month.ToString()));
                ddlYear.SelectedIndex = ddlYear.Items.IndexOf(ddlYear.Items.FindByValue(year.ToString()));
            }
            BindData();
        }

        /// <summary>
        /// Mirror of imgBtnLeft_Click: moves to the next period, wrapping custom periods from the
        /// last item back to the first.
        /// </summary>
        protected void imgBtnRight_Click(object sender, EventArgs e)
        {

            if (!string.IsNullOrEmpty(ddlMonth.SelectedValue.Trim()) && !string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
            {
            }
            else return;
            var dt = InvokeGetDates(ddlMonth, ddlYear);//custom calendar
            if (dt != null)
            {
                int index = ddlMonth.SelectedIndex;
                if (index < ddlMonth.Items.Count - 1) index++;
                else
                {
                    index = 0;
                }
                ddlMonth.SelectedIndex = index;
            }
            else
            {
                int month = int.Parse(ddlMonth.SelectedValue.Trim());
                int year = int.Parse(ddlYear.SelectedValue.Trim());
                // Month 12 of year Y becomes month 1 of Y+1, which is outside FillDdlYear's list
                // when Y is the sign-in year.
                if (month == 12)
                {
                    month = 1;
                    year++;
                }
                else
                {
                    month++;
                }
                ddlMonth.SelectedIndex = ddlMonth.Items.IndexOf(ddlMonth.Items.FindByValue(month.ToString()));
                ddlYear.SelectedIndex = ddlYear.Items.IndexOf(ddlYear.Items.FindByValue(year.ToString()));
            }
            BindData();

        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
        }

        #endregion
        #region Method
        private void FillDdlYear()
        {
            // Lists four years, from the sign-in year minus 3 up to the sign-in year; for year Y
            // that is Y-3, Y-2, Y-1 and Y.
            for (int i = SignInToken.Year.ToInt() - 3; i <= SignInToken.Year.ToInt(); i++)
            {
                ddlYear.Items.Add(i.ToString());
            }
            if (ddlYear.Items.FindByValue(SignInToken.Year) != null)
            ddlYear.Items.FindByValue(SignInToken.Year).Selected = true;
        }

        #endregion

        #region Entities

        public virtual void FillDropDown()
        {
            InvokeBindLabel(litLabel, "BindlitLabel");
            InvokeFillDropDown(lblPeriod, ddlMonth, ddlYear, "FillDdlMonth");
            trField1.Visible =(InvokeFillDropDown(lblField1, ddlField1, "FillDdlField1")).ToBoolean();
            trField2.Visible = (InvokeFillDropDown(lblField2, ddlField2, "FillDdlField2")).ToBoolean();
            trField3.Visible = (InvokeFillDropDown(lblField3, ddlField3, "FillDdlField3")).ToBoolean();
            trField4.Visible = (InvokeFillDropDown(lblField4, ddlField4, "FillDdlField4")).ToBoolean();
            chkStandIn.Visible = (InvokeBindCheckBox(chkStandIn, "BindChkField1")).ToBoolean();
        }

        #region PartialMethod


        /// <summary>
        /// Fills the month list together with the period label and year list; the reflected
        /// method's return value is not used.
        /// </summary>
        private void InvokeFillDropDown(Label lbl, DropDownList ddlMonth, DropDownList ddlYear, string method)
        {
            object obj = InvokeMethod(new object[] { Credential, lbl, ddlMonth, ddlYear }, CalendarPartialName, method);
        }

        private object InvokeFillDropDown(Label lbl, DropDownList ddl, string method)
        {
            var args = new object[] { Credential, lbl, ddl };
            var result = InvokeMethod(args, CalendarPartialName, method);
            return result;
        }
        private object InvokeBindCheckBox(CheckBox chk, string method)
        {
            var args = new object[] { Credential, chk };
            var result = InvokeMethod(args, CalendarPartialName, method);
            return result;
        }

        private object InvokeBindLabel(Literal lit, string method)
        {
            var args = new object[] { Credential, lit };
            var result = InvokeMethod(args, CalendarPartialName, method);
            return result;
        }

        private CalendarItem InvokeGetCalendarItem(CustomCalendar cc, DateTime startDate, DateTime endDate, string field1, string field2, string field3, string field4, bool standIn)
        {
            // The data filter is passed only when InitDataFilter made it visible; otherwise the
            // module receives null and applies no grouping.
            var args = new object[] { Credential, 
                new CalendarParamItem{CustomCalendar=cc, StartDate=startDate,EndDate=endDate,
                    Field1=field1,Field2=field2,Field3=field3,Field4=field4,LitLegend=litLabel,
                StandIn=standIn,DataFilter= divDataFilter.Visible ? ddlGrouping : null}
            };
            var result = InvokeMethod(args, CalendarPartialName, "ReturnView");
            // A null result shows an error prompt and leaves itm unchanged, so BindData then binds
            // dcCalendar without a new data source.
            if (result == null)
            {
                MsgBox.Prompt(Page, "Unable to retrieve data information.", PromptTypes.Wrong);
                return null;
            }
            // itm is stored before returning so the row events raised during dcCalendar.DataBind
            // can read this result.
            itm = result as CalendarItem;
            return itm;
        }
       
        /// <summary>
        /// Returns null when the module supplies no custom range or returns anything other than a
        /// date tuple; callers then fall back to whole calendar months.
        /// </summary>
        private Tuple<DateTime, DateTime> InvokeGetDates(DropDownList ddlMonth, DropDownList ddlYear)
        {
            var args = new object[] { Credential, ddlMonth, ddlYear };
            var result = InvokeMethod(args, CalendarPartialName, "GetDates") as Tuple<DateTime, DateTime>;
            return result;
        }
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            // Loads the type AssemblyName + CalendarPartialName from the assembly named
            // AssemblyName and calls methodName with objParam as its arguments.
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }
        #endregion

        #region Calendar Matrix
        /// <summary>
        /// Rebuilds the calendar for the selected period: it fixes the date range, fetches the
        /// module's data and binds dcCalendar, which raises the row events above.
        /// </summary>
        public void BindData()
        {

            int year = ddlYear.SelectedValue.ToInt();
            int month = ddlMonth.SelectedValue.ToInt();

            // A month value that DateUtil cannot describe, such as one from an empty selection,
            // leaves the heading blank instead of failing the request.
            try
            {
                lblMonthAndYear.Text = DateUtil.GetMonthDescription(month) + " " + year.ToString();
            }
            catch
            {
                lblMonthAndYear.Text = "";
            }

            DateTime date;
            DateTime endDate;
            // A custom range replaces the calendar month and blanks the heading, because the
            // period may not match a single month.
            var dt = InvokeGetDates(ddlMonth, ddlYear);//custom calendar
            if (dt != null)
            {
                date = dt.Item1;
                endDate = dt.Item2;
                lblMonthAndYear.Text = "";
            }
            else
            {
                // For month 2 the range runs from day 1 to one month later minus one day, the last
                // day of February in that year.
                date = new DateTime(year, month, 1);
                endDate = date.AddMonths(1).AddDays(-1);

            }
            //set range year
            dcCalendar.RangeStartDate = date;
            dcCalendar.RangeEndDate = endDate;
            //set selected-Day
            dcCalendar.TodaysDate = dcCalendar.RangeStartDate;

            CalendarItem result = InvokeGetCalendarItem(dcCalendar, date, endDate, ddlField1.SelectedValue.ToTrim(), ddlField2.SelectedValue.ToTrim(), ddlField3.SelectedValue.ToTrim(), ddlField4.SelectedValue.ToTrim(),chkStandIn.Checked);
            if (result != null)
            {
                //Bind data
                if (result.DataSet.Tables.Count == 1)
                {
                    // With one table, binding distinct Date values gives each day one data item;
                    // GridView2_RowDataBound later filters the full table by that date.
                    DataTable dtBind = result.DataSet.Tables[0].AsDataView().ToTable(true, "Date");
                    dcCalendar.DataSource = dtBind;
                }
                else dcCalendar.DataSource = result.DataSet;
            }
            // Runs even when no result was returned, so the calendar still renders its range.
            dcCalendar.DataBind();
        }
        #endregion

        #endregion

        #region FilterRange
        /// <summary>
        /// Asks the module whether it supports a grouping filter; the filter is shown only when the
        /// result is non-null and true, and otherwise its visibility is left unchanged.
        /// </summary>
        private void InitDataFilter()
        {
            // The second argument is passed as null; the module receives the credential and the
            // ddlGrouping control.
            var result = InvokeMethod(new object[] { Credential, null,ddlGrouping }, CalendarPartialName, "FillDdlDataFilter");
            if (result != null && (bool)result)
            {
                divDataFilter.Visible = true;
                ddlGrouping.Visible = true;
            }
        }
        #endregion

        
    }
}
