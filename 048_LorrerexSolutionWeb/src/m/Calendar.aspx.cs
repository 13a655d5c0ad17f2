/*
 * Drives a mobile month-view calendar whose data comes from a module-specific assembly loaded by
 * reflection. The signed-in module's WebName serves as both the assembly name and the type prefix,
 * and ".Calendar.Calendar" is appended to it; the dropdowns and the month's data are then filled
 * by invoking named methods on that type. On the first request the month and year come from the
 * sign-in token, the two filter lists are filled, and BindData runs. Every filter change or
 * prev/next click re-runs BindData for the currently selected year and month.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls.Calendar;

using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared.Calendar;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Base;
using DataTable = System.Data.DataTable;

namespace Lorrerex.Solution.Web.m
{
    public partial class Calendar : MobileBasePage
    {
        #region Constants

        public delegate DataTable GetDropDownData(CredentialToken credential, string Category);

        /// <summary>
        /// Static, so it cannot use the page's AssemblyName; it resolves the module from the
        /// session through InvokeStaticMethod and calls CalendarItemUrl on the module's calendar
        /// type with no arguments.
        /// </summary>
        public static string CalendarItemUrl()
        {
            var result = InvokeStaticMethod(new object[] { }, CalendarPartialName, "CalendarItemUrl");
            // A null result becomes an empty string, so GetCalendarParams then returns a link that
            // begins with '?'.
            var ret = result != null ? result.ToString() : string.Empty;
            return ret;
        }

        /// <summary>
        /// Page method callable from client script; the true argument enables session state, which
        /// InvokeStaticMethod needs to read the sign-in token. Input "d%A%B" becomes the item URL
        /// plus '?' plus the AES-encrypted text "date=d&amp;field1=A&amp;field2=B".
        /// </summary>
        [System.Web.Services.WebMethod(true)]
        public static string GetCalendarParams(string rawParams)
        {
            string[] paramItems = rawParams.Split('%');
            // Any other part count, including a value that itself contains '%', returns an empty
            // string instead of a URL.
            if (paramItems.Length != 3)
            {
                return "";
            }

            string encryptedParams = EncryptUtil.AesEncrypt("date=" + paramItems[0] + "&field1=" + paramItems[1] + "&field2=" + paramItems[2]);
            string calendarItemUrl = CalendarItemUrl() + "?" + encryptedParams;

            return calendarItemUrl;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Suffix appended to the module's web name to form the full type name, e.g. WebName X
        /// gives type X.Calendar.Calendar inside assembly X.
        /// </summary>
        const string CalendarPartialName = ".Calendar.Calendar";

        /// <summary>
        /// Recomputed on every access from the signed-in module; InvokeMethod uses this one value
        /// as both the assembly name and the type prefix.
        /// </summary>
        internal String AssemblyName
        {
            get
            {
                ModuleEntity module = new ModuleEntity()
                {
                    Value = SignInToken.Module
                };

                string assemblyName = module.WebName;

                return assemblyName;
            }
        }

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            SignInToken.Location = "Calendar";
            // Dropdown items and selections persist in view state, so they are built only once;
            // the month and year must be selected before BindData, because it reads both
            // SelectedValues.
            if (!IsPostBack)
            {
                this.InitControls();
                FillDdl();
                FillDdlYear();
                this.BindData();
            }
        }

        /// <summary>
        /// Each filter change rebinds the whole month from the current selections; no other state
        /// is kept between postbacks.
        /// </summary>
        protected void ddlField1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void ddlField2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void GridView2_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                GridView gridView = sender as GridView;
                if (gridView != null)
                {
                    CustomCalendarItem cci = gridView.NamingContainer as CustomCalendarItem;
                    if (cci != null)
                    {
                        HiddenField hidCode = e.Row.FindControl("hidCode") as HiddenField;

                        DateTime date = cci.Date.ToDateTime();
                    }
                }
            }
        }

        #endregion

        #region Methods's

        /// <summary>
        /// Asks the module's calendar type to fill each filter list and its label; the bool it
        /// returns decides whether the list's parent is shown.
        /// </summary>
        public void FillDdl()
        {
            this.InvokeFillDropDown(lblField1, this.ddlField1, "FillDdlField1Mobile", "");
            this.InvokeFillDropDown(lblField2, this.ddlField2, "FillDdlField2Mobile", "");
        }

        #endregion

        #region Init method

        private void InitControls()
        {
            // Preselects the token's month only when ddlMonth has an item with exactly that value;
            // otherwise the markup's default selection stays.
            if (this.ddlMonth.Items.FindByValue(SignInToken.Month) != null) this.ddlMonth.Items.FindByValue(SignInToken.Month).Selected = true;
        }

        private void FillDdlYear()
        {

            // fill year 3 years prior to 1 year forward
            for (int i = DateTime.Now.Year - 3; i <= DateTime.Now.Year + 1; i++)
            {
                // Each item uses the year as both text and value, so in year Y the list holds Y-3
                // to Y+1, five entries in all.
                this.ddlYear.Items.Add(i.ToString());
            }
            // A token year outside that window selects nothing, so the first item (Y-3) acts as
            // the selected value.
            if (this.ddlYear.Items.FindByValue(SignInToken.Year) != null) this.ddlYear.Items.FindByValue(SignInToken.Year).Selected = true;

            // set value base on current period
            var currentCategory = SignInToken.Month;

            if (this.ddlMonth.Items.FindByValue(currentCategory) != null) this.ddlMonth.Items.FindByValue(currentCategory).Selected = true;
        }

        private void InvokeFillDropDown(Label lbl, DropDownList ddl, string method, string category)
        {
            string Proc = string.Empty;
            string tableName = string.Empty;

            //method
            object oRet = InvokeMethod(new object[] { Credential, lbl, ddl }, CalendarPartialName, method);
            // A null result shows an error prompt and leaves the parent's visibility unchanged.
            if (oRet == null)
            {
                MsgBox.Prompt(this.Page,
                              "Unable to populate dropdown information.",
                              PromptTypes.Error,
                              null,
                              PromptActions.None,
                              "Error");
                return;
            }

            // The module method must return a bool; any other non-null type throws
            // InvalidCastException here.
            ddl.Parent.Visible = (bool)oRet;
        }

        /// <summary>
        /// Packs the calendar control, the date range and both filter values into one
        /// CalendarParamItem and calls ReturnViewMobile. It returns null both after a null result
        /// (with a prompt) and when the result is not a CalendarItem, so BindData's null check
        /// covers both cases.
        /// </summary>
        private CalendarItem InvokeGetCalendarItem(CustomCalendar cc, DateTime startDate, DateTime endDate, string field1, string field2)
        {
            CalendarParamItem paramItem = new CalendarParamItem
            {
                CustomCalendar = cc,
                StartDate = startDate,
                EndDate = endDate,
                Field1 = field1,
                Field2 = field2
            };


            //method
            object oRet = InvokeMethod(new object[] { Credential, paramItem }, CalendarPartialName, "ReturnViewMobile");
            if (oRet == null)
            {
                MsgBox.Prompt(this.Page,
                              "Unable to retrieve data information.",
                              PromptTypes.Error,
                              null,
                              PromptActions.None,
                              "Error");
                return null;
            }

            return oRet as CalendarItem;
        }

        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        private static object InvokeStaticMethod(object[] objParam, string callFullName, string methodName)
        {
            // Reads the token straight from session because a static method has no page; if the
            // session holds no token, signInToken is null and the next line throws.
            var signInToken = HttpContext.Current.Session["SignInToken"] as SignInToken;
            ModuleEntity module = new ModuleEntity()
            {
                Value = signInToken.Module
            };
            string assemblyName = module.WebName;
            return ReflectionUtilSingleton.Instance.InvokeMethod(assemblyName, assemblyName + callFullName, methodName, objParam);
        }

        #endregion

        public void BindData()
        {
            // new DateTime below throws if the parsed month falls outside 1-12.
            int year = ddlYear.SelectedValue.ToInt();
            int month = ddlMonth.SelectedValue.ToInt();

            DateTime startDate = new DateTime(year, month, 1);
            // Last day of the month: for month 2 of a leap year, the 1st plus one month is 1
            // March, and minus one day gives the 29th.
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);

            dcCalendar.RangeStartDate = startDate;
            dcCalendar.RangeEndDate = endDate;

            // Moves the control's display to the bound month, so what it shows follows the
            // dropdowns.
            dcCalendar.VisibleDate = dcCalendar.RangeStartDate;

            CalendarItem calItem = this.InvokeGetCalendarItem(dcCalendar, startDate, endDate, ddlField1.SelectedValue.ToTrim(), ddlField2.SelectedValue.ToTrim());
            // On failure the calendar keeps its previous data source, although the range and
            // visible date above have already changed.
            if (calItem == null) return;
            dcCalendar.DataSource = calItem.DataSet;
            dcCalendar.DataBind();
        }

        /// <summary>
        /// Steps back one month, so month 1 of year Y becomes month 12 of Y-1 through AddMonths.
        /// Months are matched by the two-digit value from ToString("MM"), so ddlMonth values must
        /// be zero-padded; an unmatched month or year keeps its old selection, and BindData still
        /// runs.
        /// </summary>
        protected void btnPrevMonth_Click(object sender, EventArgs e)
        {
            int year = ddlYear.SelectedValue.ToInt();
            int month = ddlMonth.SelectedValue.ToInt();

            DateTime newStartDate = new DateTime(year, month, 1);
            DateTime prevDate = newStartDate.AddMonths(-1);

            if (this.ddlMonth.Items.FindByValue(prevDate.ToString("MM")) != null)
            {
                this.ddlMonth.ClearSelection();
                this.ddlMonth.Items.FindByValue(prevDate.ToString("MM")).Selected = true;
            }
            if (this.ddlYear.Items.FindByValue(prevDate.Year.ToString()) != null)
            {
                this.ddlYear.ClearSelection();
                this.ddlYear.Items.FindByValue(prevDate.Year.ToString()).Selected = true;
            }

            this.BindData();

        }

        /// <summary>
        /// Mirror of the previous-month handler: month 12 of Y becomes month 1 of Y+1, and when Y+1
        /// is not in the year list only the month changes, so month 1 of Y is bound.
        /// </summary>
        protected void btnNextMonth_Click(object sender, EventArgs e)
        {
            int year = ddlYear.SelectedValue.ToInt();
            int month = ddlMonth.SelectedValue.ToInt();

            DateTime newStartDate = new DateTime(year, month, 1);
            DateTime nextDate = newStartDate.AddMonths(1);

            if (this.ddlMonth.Items.FindByValue(nextDate.ToString("MM")) != null)
            {
                this.ddlMonth.ClearSelection();
                this.ddlMonth.Items.FindByValue(nextDate.ToString("MM")).Selected = true;
            }
            if (this.ddlYear.Items.FindByValue(nextDate.Year.ToString()) != null)
            {
                this.ddlYear.ClearSelection();
                this.ddlYear.Items.FindByValue(nextDate.Year.ToString()).Selected = true;
            }

            this.BindData();
        }
    }
}
