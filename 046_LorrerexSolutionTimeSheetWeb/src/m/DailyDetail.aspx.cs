/*
 * Mobile detail page for one employee's time sheet on a single day, rendered without a master page
 * or theme. BindData queries that day, optionally stepping one day forward or back, and binds
 * lvTimesheet. For each record, the item handler fetches column values from the service, fills a
 * nested detail list, and shows edit, scan-detail and map buttons. ReInitControls decides from the
 * role and the time sheet token's self-edit settings whether records may be edited or added, and
 * publishes the result in hidden fields for the client. Because the first bind runs before that
 * decision, lvTimesheet_PreRender binds again so item buttons see the final editable flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Tokens = Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DailyDetail : MobileBasePage
    {
        /// <summary>
        /// Set only by ReInitControls, which runs on the first request. On postbacks it stays
        /// false, so edit buttons bound then remain hidden.
        /// </summary>
        private bool editable = false;
        private DateTime? _date;
        private string _referer;
        private string _employeeNo;

        protected DateTime? Date
        {
            get
            {
                // Without an explicit value, the "date" key is read as day/month/year, with
                // encoded "%2f" turned into "/". For example, "05/03/yyyy" gives day 5 and month
                // 3.
                if (!_date.HasValue)
                {
                    var date = RequestKeys["date"].ToTrim().Replace("%2f", "/").Split(new char[] { '/' });
                    return new DateTime(date[2].ToInt(), date[1].ToInt(), date[0].ToInt());
                }
                else
                {
                    return _date;
                }
            }

            set
            {
                _date = value;
            }
        }

        protected string Referer
        {
            get
            {
                return _referer;
            }

            set
            {
                _referer = value;
            }
        }

        protected string EmployeeNo
        {
            get
            {
                // When no value was set and the "emp" key is empty, the placeholder "NAN" is
                // returned as the employee number.
                if (string.IsNullOrEmpty(_employeeNo))
                {
                    var emp = RequestKeys["emp"].ToTrim();
                    if (string.IsNullOrEmpty(emp))
                        return "NAN";
                    return emp;
                }
                else
                {
                    return _employeeNo;
                }
            }

            set
            {
                _employeeNo = value;
            }
        }

        protected string PostBackAction
        {
            get
            {
                return RequestKeys["postBackAction"];
            }
        }

        protected string ButtonEventId
        {
            get
            {
                return RequestKeys["buttonEventId"];
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Referer is read before BindData so that BindData can shift the date; BindData
                // then clears Referer.
                Referer = RequestKeys["referer"];

                BindData();

                // For edit and add actions the header and body are hidden, although binding and
                // the permission fields still run.
                if (PostBackAction == "edit" || PostBackAction == "add")
                {
                    divHeader.Visible = false;
                    divBody.Visible = false;
                }

                ReInitControls();
            }
        }

        /// <summary>
        /// MasterPageFile may only be changed at or before PreInit in ASP.NET, so both the master
        /// and the theme are cleared here.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            this.Page.MasterPageFile = "";
            this.Theme = "";
        }

        private void ReInitControls()
        {
            // For the hr, sup and entry roles, the matching self-edit code works like this: "1"
            // allows editing only the user's own records (EmployeeNo equals UserId), "2" allows
            // none, "3" allows only other people's records, and any other value leaves editing
            // allowed. Every other role can edit unless SelfEdit is "2".
            bool ShowBtnAdd = false;

            if (SignInToken.Role == "hr")
            {
                editable = true;

                if (TimeSheetToken.HrSelfEdit == "1")
                {
                    if (EmployeeNo != SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.HrSelfEdit == "2")
                {
                    editable = false;
                }
                else if (TimeSheetToken.HrSelfEdit == "3")
                {
                    if (EmployeeNo == SignInToken.UserId)
                        editable = false;
                }
            }
            else if (SignInToken.Role == "sup")
            {
                editable = true;

                if (TimeSheetToken.SupSelfEdit == "1")
                {
                    if (EmployeeNo != SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.SupSelfEdit == "2")
                {
                    editable = false;
                }
                else if (TimeSheetToken.SupSelfEdit == "3")
                {
                    if (EmployeeNo == SignInToken.UserId)
                        editable = false;
                }
            }
            else if (SignInToken.Role == "entry")
            {
                editable = true;

                if (TimeSheetToken.EntrySelfEdit == "1")
                {
                    if (EmployeeNo != SignInToken.UserId)
                        editable = false;
                }
                else if (TimeSheetToken.EntrySelfEdit == "2")
                {
                    editable = false;
                }
                else if (TimeSheetToken.EntrySelfEdit == "3")
                {
                    if (EmployeeNo == SignInToken.UserId)
                        editable = false;
                }
            }
            else
            {
                editable = true;

                if (TimeSheetToken.SelfEdit == "2")
                    editable = false;
            }

            // hidDate is filled by BindData, so BindData must run before this call. The lock-date
            // check can then override the role decision.
            editable = Handler.CheckLockDate(hidDate.Value, editable);

            if (editable)
            {
                // An add button is offered when ShowBtnAdd is "1" or "2" and the viewed date is
                // not in the future. It is never offered when editing is disallowed.
                if(TimeSheetToken.ShowBtnAdd == "1" || TimeSheetToken.ShowBtnAdd == "2")
                    ShowBtnAdd = true;

                if (ShowBtnAdd == true)
                {
                    if (Date > DateTime.Now)
                    {
                        ShowBtnAdd = false;
                    }
                }

                if(ShowBtnAdd)
                    editable = true;
            }

            // The hidden fields carry "1" or "0" to the client. BindData may later set
            // hidEnableAdd back to "0" during PreRender when the day has no rows.
            hidEditable.Value = editable ? "1" : "0";
            hidEnableAdd.Value = ShowBtnAdd ? "1" : "0";
        }

        private void BindData()
        {
            var manager = new TimeSheetManager(Credential);

            // "right" moves the date one day forward and "left" one day back. Clearing Referer
            // afterwards stops the PreRender rebind from shifting the date a second time.
            if ("right".Equals(Referer))
            {
                Date = Date.Value.AddDays(1);
            }
            else if ("left".Equals(Referer))
            {
                Date = Date.Value.AddDays(-1);
            }
            Referer = string.Empty;

            // The start and end of the query are both Date, so only that single day's records come
            // back for EmployeeNo.
            var source = manager.Get(Date.ToDateTime(), Date.ToDateTime(), EmployeeNo, "", "", false);

            if (source.Rows.Count == 0)
            {
                hidEnableAdd.Value = "0";
            }

            var daySource = source.AsDataView();
            // Rows are bound with the latest DATE first.
            daySource.Sort = "DATE desc";

            lvTimesheet.DataSource = daySource;
            lvTimesheet.DataBind();

            hidDate.Value = Date.ToShortDateString();
        }

        /// <summary>
        /// Rebinds on every render, including postbacks. This is the bind whose item handler sees
        /// the editable flag computed in ReInitControls.
        /// </summary>
        public void lvTimesheet_PreRender(object sender, EventArgs e)
        {
            BindData();
        }

        protected void lvTimesheet_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var btnEdit = e.Item.FindControl("btnEdit") as HtmlButton;
                var btnDetail = e.Item.FindControl("btnDetail") as HtmlButton;
                var hdId = e.Item.FindControl("hdId") as HtmlInputHidden;
                var hdShift = e.Item.FindControl("hdShift") as HtmlInputHidden;
                var lvTimesheetDetails = e.Item.FindControl("lvTimesheetDetails") as ListView;
                if (hdId != null)
                {
                    var id = hdId.Value.ToInt();
                    // Column/text/value entries for this record id are fetched in DAY mode. The
                    // role is passed as empty when there is no sign-in token.
                    var timesheetresults = Service.GetTimeSheetJson(AuthToken, id, null != SignInToken ? SignInToken.Role : string.Empty, "DAY");
                    var showTimesheetresults = new List<ColumnItem>();
                    if (timesheetresults.Any())
                    {
                        // SHOWDATE and $TIMING are control entries and are kept out of the
                        // displayed detail list.
                        showTimesheetresults.AddRange(timesheetresults.Where(result => result.Column != "SHOWDATE" && result.Column != "$TIMING").Select(result => new ColumnItem() { Column = result.Column, Text = result.Text, Value = result.Value }));
                        foreach (var result in timesheetresults)
                        {
                            // SHOWDATE replaces the page date for everything that follows,
                            // including later $TIMING links, hidDate, journals and map links. An
                            // entry seen later in the loop therefore uses whatever Date holds at
                            // that point.
                            if (result.Column == "SHOWDATE")
                                Date = result.Text.ToDateTime();
                            // The edit button starts hidden and is shown only when editing is
                            // allowed. hr users can always edit; other roles only when the status
                            // text does not contain "Approved".
                            if (result.Column == "STATUS")
                            {
                                btnEdit.Visible = false;
                                if (editable)
                                {
                                    if (SignInToken.Role == "hr")
                                    {
                                        btnEdit.Visible = true;
                                    }
                                    else
                                    {
                                        btnEdit.Visible = !result.Value.Contains("Approved");
                                    }
                                }
                            }
                            else if (result.Column == "$TIMING")
                            {
                                // The $TIMING entry turns on the detail button. Its text becomes
                                // the button label, and its click opens ScanEdit with an encrypted
                                // view query for this date, employee and role.
                                var scanQuery = EncryptUtil.AesEncrypt("trans=view&page=day&date=" + Date.Value.ToString("yyyy-MM-dd") + "&empno=" + EmployeeNo + "&role=" + Credential.Role);
                                btnDetail.Visible = true;
                                btnDetail.InnerHtml = "<span class='icon icon-globe bigger-110'></span>&nbsp;&nbsp;<span>" + result.Text.Trim() + "</span>";
                                btnDetail.Attributes.Add("onclick", "window.location.href = 'ScanEdit.aspx?" + scanQuery + "'; try { ShowBlockUI(); } catch(h) { } return false;");
                            }
                        }
                    }

                    // hidHasRecord tells the client whether this record produced any visible
                    // detail rows. An empty result unbinds the nested list.
                    if (showTimesheetresults.Any())
                    {
                        hidDate.Value = Date.ToShortDateString();
                        hidHasRecord.Value = "1";
                        lvTimesheetDetails.DataSource = showTimesheetresults;
                        lvTimesheetDetails.DataBind();
                    }
                    else
                    {
                        hidHasRecord.Value = "0";
                        lvTimesheetDetails.DataSource = null;
                        lvTimesheetDetails.DataBind();
                    }

                    var inLatitude = "";
                    var inLongitude = "";
                    var outLongitude = "";
                    var outLatitude = "";

                    if (showTimesheetresults.Any())
                    {
                        // The employee's name is looked up only to be passed on in map links; it
                        // stays empty if no employee row is found.
                        var empHandler = new EmpHandler(Credential);
                        var empParam = new EmpParam() { Query = { EmpNo = EmployeeNo } };
                        var dtEmp = empHandler.Get(empParam);
                        var empName = "";
                        if (dtEmp != null && dtEmp.Rows.Count > 0)
                        {
                            empName = dtEmp.Rows[0]["EMP_NAME"].ToString().Trim();
                        }

                        if (!string.IsNullOrEmpty(EmployeeNo))
                        {
                            var dtJournals = Service.GetJournals(AuthToken, EmployeeNo, Date);
                            if (dtJournals != null && dtJournals.Rows.Count > 0)
                            {
                                // Journal rows are scanned in order. The last IN row and the last
                                // OUT row supply the coordinates used for clock-in and clock-out.
                                foreach (DataRow journal in dtJournals.Rows)
                                {
                                    var inOut = journal["IN_OUT"].ToString().Trim().ToUpper();
                                    var latitude = journal["LATITUDE"].ToString().Trim().ToUpper();
                                    var longitude = journal["LONGITUDE"].ToString().Trim().ToUpper();

                                    if (inOut.Equals("IN"))
                                    {
                                        inLatitude = latitude;
                                        inLongitude = longitude;
                                    }
                                    else if (inOut.Equals("OUT"))
                                    {
                                        outLatitude = latitude;
                                        outLongitude = longitude;
                                    }
                                }
                            }
                        }

                        // This loop runs after the nested DataBind, so the detail items and their
                        // labels already exist. Column labels are matched after trimming and
                        // upper-casing.
                        foreach (ListViewDataItem detailItem in lvTimesheetDetails.Items)
                        {
                            var lblColumn = (HtmlGenericControl)detailItem.FindControl("lblColumn");
                            var btnViewMap = (HtmlAnchor)detailItem.FindControl("btnViewMap");
                            var lblValue = (HtmlGenericControl)detailItem.FindControl("lblValue");

                            if (lblColumn != null)
                            {
                                if (lblColumn.InnerText.Trim().ToUpper().Equals("TIMEIN"))
                                {
                                    if (!string.IsNullOrEmpty(inLatitude) && !string.IsNullOrEmpty(inLongitude))
                                    {
                                        // The map query carries the coordinates, date, employee,
                                        // name, displayed time and role, and is encrypted before
                                        // being attached to ViewMap.aspx. The button shows only
                                        // when both coordinates are present.
                                        var mapQuery = "lat=" + inLatitude + "&long=" + inLongitude + "&date=" + Date.Value.ToString("yyyy-MM-dd") + "&empno=" + EmployeeNo + "&empname=" + empName + "&time=" + lblValue.InnerHtml.Trim() + "&page=day&role=" + (SignInToken == null ? "" : SignInToken.Role);
                                        btnViewMap.Attributes.Add("onClick", "window.location = 'ViewMap.aspx?" + EncryptUtil.AesEncrypt(mapQuery) + "'; return false;");
                                        btnViewMap.Visible = true;
                                    }
                                }
                                else if (lblColumn.InnerText.Trim().ToUpper().Equals("TIMEOUT") && !string.IsNullOrEmpty(outLatitude) && !string.IsNullOrEmpty(outLongitude))
                                {
                                    var mapQuery = "lat=" + outLatitude + "&long=" + outLongitude + "&date=" + Date.Value.ToString("yyyy-MM-dd") + "&empno=" + EmployeeNo + "&empname=" + empName + "&time=" + lblValue.InnerHtml.Trim() + "&page=day&role=" + (SignInToken == null ? "" : SignInToken.Role);
                                    btnViewMap.Attributes.Add("onClick", "window.location = 'ViewMap.aspx?" + EncryptUtil.AesEncrypt(mapQuery) + "'; return false;");
                                    btnViewMap.Visible = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void lvTimesheetDetails_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var lblColumn = e.Item.FindControl("lblColumn");
                // A label matches when it contains "ID" after upper-casing and removing spaces.
                // Matching is by substring, so every label containing those letters is hidden, not
                // just an exact "ID" label.
                if (lblColumn != null && ((HtmlGenericControl)lblColumn).InnerText.ToUpper().Replace(" ", "").Contains("ID"))
                {
                    // Only the first matching value is kept, since hidId is written only while it
                    // is empty.
                    if (string.IsNullOrEmpty(hidId.Value))
                        hidId.Value = ((HtmlGenericControl)e.Item.FindControl("lblValue")).InnerText;
                    e.Item.FindControl("trItem").Visible = false;
                }
            }
        }
    }
}
