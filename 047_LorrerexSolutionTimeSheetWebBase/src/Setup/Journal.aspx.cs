/*
 * Serves a paged grid of time-clock journal records for a date range and chosen employees, with
 * Excel export, bulk delete and on-demand photo viewing. Column layout comes from a lazily loaded,
 * language-filtered layout table. InitGrid turns its visible rows into template columns, GetData
 * builds the journal query from the date pickers, the employee selector and token flags, and
 * BindData rebuilds the columns and binds on every request. RowDataBound then fills each cell's
 * control by field name. The photo methods are static so the page method GetImage can run without
 * a page instance; they read a session copy of the credential saved on first load and write stored
 * image bytes to disk as a JPEG before returning a path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    /*Displays a list of journal.Retrieved from the 'BRIRENEX_JOURNAL' table.
- It also allows you to view and delete journal.*/
    public class BaseJournal : Core.BasePage
    {
        protected BaseCustomGridView gvJournal;
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected Button btnDelete;
        protected System.Web.UI.UserControl custPager;

        private DataTable _layout;
        /// <summary>
        /// Cached only for the life of this page instance, so the layout is fetched at most once
        /// per request. Rows are filtered to the signed-in language unless that language is empty
        /// or "En", in which case every returned row is kept.
        /// </summary>
        private DataTable Layout
        {
            get
            {
                if (_layout != null)
                    return _layout;

                LayoutParam param = new LayoutParam
                {
                    Query = { Module = "TimeSheet", Type = "journal" }
                };

                _layout = new LayoutHandler(Credential).Get(param);

                if (!string.IsNullOrEmpty(SignInToken.Language) && SignInToken.Language != "En")
                {
                    _layout = new DataView(_layout) { RowFilter = "LANGUAGE='" + SignInToken.Language + "'" }.ToTable();
                }
                return _layout;
            }
        }
        
        /// <summary>
        /// Returns the client ID of the first grouping selector row whose ID contains
        /// "tblMapGroup_0", or null when none matches; the next two properties do the same for
        /// indexes 1 and 2.
        /// </summary>
        protected string ddlGrouping1
        {
            get
            {
                string[] AllRowsClientIDs = ddlGrouping.AllRowsClientID.ToArray();
                foreach (string item in AllRowsClientIDs)
                {
                    if (item.Contains("tblMapGroup_0"))
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        protected string ddlGrouping2
        {
            get
            {
                string[] AllRowsClientIDs = ddlGrouping.AllRowsClientID.ToArray();
                foreach (string item in AllRowsClientIDs)
                {
                    if (item.Contains("tblMapGroup_1"))
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        protected string ddlGrouping3
        {
            get
            {
                string[] AllRowsClientIDs = ddlGrouping.AllRowsClientID.ToArray();
                foreach (string item in AllRowsClientIDs)
                {
                    if (item.Contains("tblMapGroup_2"))
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Kept in session rather than in a static field, so each user has their own copy across
        /// postbacks and the static page method GetImage can reach it. It stays null until the
        /// first non-postback load of this page in the session.
        /// </summary>
        private static CredentialToken _token
        {
            get { return HttpContext.Current.Session["BaseJournal.Token"] as CredentialToken; }
            set { HttpContext.Current.Session["BaseJournal.Token"] = value; }
        }

        /// <summary>
        /// Configures the employee grouping selector during Init, so its navigator event handler
        /// and saved search are in place before Page_Load and any postback events run.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("journal");
            ddlGrouping.EmpCodeCategory="WGP";
            ddlGrouping.EmpNavigatorClick += EmpNavigatorClick;
            GetEmpSearch(ddlGrouping, "journal", true);

        }

        /// <summary>
        /// On first load, copies the sign-in identity into the session token and sets the default
        /// dates. On a postback, rebinds the employee lookup only when the grouping selector raised
        /// it. The grid is rebuilt and bound on every request; click handlers run after this and
        /// bind again with their own changes applied.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The static photo methods read only this session copy.
                _token = new CredentialToken
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role,
                    DbType = SignInToken.DbType,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    Ip = SignInToken.Ip,
                    Location = SignInToken.Location
                };

                InitControls();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
            }

            BindData();
        }

        protected void gvJournal_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Works through gvJournal.Columns in order. Each column's field name, taken from its
        /// GvBaseTemplate, selects how the matching control in the row is filled. DATE and TIME
        /// both read DATE_TIME and show its date part and its time part.
        /// </summary>
        protected void gvJournal_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                foreach (object field in gvJournal.Columns)
                {
                    string fieldName = string.Empty;
                    if (field is TemplateField)
                    {
                        // A column whose item template is not a GvBaseTemplate keeps an empty
                        // field name and falls to the default branch.
                        if (((TemplateField)field).ItemTemplate is GvBaseTemplate)
                        {
                            fieldName = ((GvBaseTemplate)((TemplateField)field).ItemTemplate).FieldName;
                        }
                    }
                    else if (field is DataColumn)
                    {
                        fieldName = ((DataColumn)field).ColumnName;
                    }

                    switch (fieldName)
                    {
                        case "IMAGEBTN":
                            LinkButton linkBtnImg = (LinkButton)e.Row.FindControl("IMAGEBTN");
                            if (linkBtnImg == null)
                                break;
                            linkBtnImg.CssClass = "btn-icon";
                            linkBtnImg.Text = "<i class='fa fa-info-circle'></i>";
                            // Icon only: returning false in the client handler prevents a
                            // postback.
                            linkBtnImg.OnClientClick = "return false;";
                            break;
                        case "IMAGE_ID":
                            PlaceHolder ph = (PlaceHolder)e.Row.FindControl(fieldName);
                            string photoId = ((DataRowView)e.Row.DataItem).Row["IMAGE_ID"].ToTrim();

                            if (ph == null)
                                break;
                            if (string.IsNullOrEmpty(photoId))
                                break;

                            // The image id goes straight into the client call, so id 42 renders
                            // showImage(42);return false; and opens the photo without posting
                            // back. IsWeb2 chooses between an icon-font glyph and an image file.
                            LinkButton linkBtn = new LinkButton
                            {
                                OnClientClick = "showImage(" + photoId + ");return false;",
                                CssClass = "btn-icon",
                                Text = IsWeb2 ? "<i class='fa fa-search'></i>" : "<img src='../../Images/magnify.gif' />"
                            };

                            ph.Controls.Add(linkBtn);
                            break;
                        case "DATE":
                            System.Web.UI.WebControls.Label lbDate = (System.Web.UI.WebControls.Label)e.Row.FindControl(fieldName);
                            // A missing label returns from the whole handler, not just this case,
                            // so any later columns of this row stay unfilled.
                            if (lbDate == null)
                                return;
                            // For a DATE_TIME with time 14:05:09, this column shows only the
                            // dd/MM/yyyy part and the TIME column shows only 14:05:09.
                            lbDate.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("dd/MM/yyyy");
                            break;
                        case "TIME":
                            System.Web.UI.WebControls.Label lbTime = (System.Web.UI.WebControls.Label)e.Row.FindControl(fieldName);
                            if (lbTime == null)
                                return;
                            lbTime.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("HH:mm:ss");
                            break;
                        case "DATE_TIME":
                        case "DATE_TIME2":
                        case "IMPORTED_DATETIME":
                            System.Web.UI.WebControls.Label lbDt = (System.Web.UI.WebControls.Label)e.Row.FindControl(fieldName);
                            if (lbDt == null)
                                return;
                            lbDt.Text = ((DataRowView)e.Row.DataItem).Row[fieldName].ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");
                            break;
                        // The checkbox template renders itself, so there is nothing to fill.
                        case "CHK_ALL":
                            break;
                        default:
                            System.Web.UI.WebControls.Label lb = (System.Web.UI.WebControls.Label)e.Row.FindControl(fieldName);
                            if (lb == null)
                                return;
                            lb.Text = GetText(e, fieldName);
                            break;
                    }
                }
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Exports through a separate DataGrid of plain BoundColumns with format strings. It uses
        /// only the layout rows of the main journal table in SORT_NO order, so columns from the
        /// image table are not exported.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            DataGrid dgAttendance = new DataGrid();
            dgAttendance.AutoGenerateColumns = false;

            DataView dv = new DataView(Layout);
            dv.Sort = "SORT_NO";
            dv.RowFilter = "TABLE_NAME='BRIRENEX_JOURNAL'";

            foreach (DataRowView dr in dv)
            {
                if (dr["VISIBLE"].ToTrim() == "1")
                {
                    BoundColumn column = new BoundColumn();

                    // Here field names keep their "$" prefix. "$DATE" and "$TIME" are virtual
                    // columns, both drawn from DATE_TIME with different formats, matching what
                    // RowDataBound shows for DATE and TIME.
                    switch (dr["FIELD_NAME"].ToTrim().ToUpper())
                    {
                        case "$DATE":
                            column.DataField = "DATE_TIME";
                            column.DataFormatString = "{0:dd/MM/yyyy}";
                            break;
                        case "$TIME":
                            column.DataField = "DATE_TIME";
                            column.DataFormatString = "{0:HH:mm:ss}";
                            break;
                        case "DATE_TIME":
                        case "DATE_TIME2":
                        case "IMPORTED_DATETIME":
                            column.DataField = dr["FIELD_NAME"].ToTrim();
                            column.DataFormatString = "{0:dd/MM/yyyy HH:mm:ss}";
                            break;
                        default:
                            column.DataField = dr["FIELD_NAME"].ToTrim();
                            break;
                    }

                    column.HeaderText = dr["DISPLAY_NAME"].ToTrim();
                    column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                    dgAttendance.Columns.Add(column);
                }
            }

            // Passing true keeps the extra IMAGE column off the exported table.
            DataTable dt = GetData(true);

            dgAttendance.DataSource = dt;

            dgAttendance.DataBind();

            string company = Credential.Company;
            // The report heading uses the company from the current year's pay parameters when that
            // table has a COMPANY column and at least one row. Otherwise it uses the credential's
            // company.
            DataTable dtPay = new PayPara1Handler(Credential).Get(DateTime.Now.Year.ToString());
            if (dtPay != null && dtPay.Columns.Contains("COMPANY") && dtPay.Rows.Count > 0)
            {
                company = dtPay.Rows[0]["COMPANY"].ToTrim();
            }
            PageUtil.ExportDataGridToExcel("TimeLog.xls", dgAttendance, company, "Time Log Report");
        }

        /// <summary>
        /// Reads the hidden ID label and the CHK_ALL checkbox, which InitGrid adds only when
        /// JournalDelete is "1"; without them no row qualifies and nothing is deleted. Blank ids
        /// are skipped, each remaining id is deleted by its own call, and the prompt appears only
        /// if at least one delete was issued.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            bool delete = false;
            List<string> uiDjlIds = new List<string>();
            foreach (GridViewRow row in gvJournal.Rows)
            {
                Control ctlId = row.FindControl("ID");
                Control ctlChkAll = row.FindControl("CHK_ALL");

                if (ctlChkAll != null && ctlId != null && ((CheckBox)ctlChkAll).Checked)
                {
                    string strId = ((System.Web.UI.WebControls.Label)ctlId).Text.Trim();
                    if (!string.IsNullOrEmpty(strId))
                    {
                        uiDjlIds.Add(strId);
                    }
                }
            }
            if (uiDjlIds.Count > 0)
            {
                foreach (string id in uiDjlIds)
                {
                    JournalEntity entity = new JournalEntity
                    {
                        Id = id.ToIntNull()
                    };
                    Handler.Delete(entity);
                    delete = true;
                }
            }

            if (delete)
            {
                MsgBox.Prompt(this, "Record has been deleted.");
            }

            BindData();
        }

        /// <summary>
        /// Pager numbers start at 1 and the grid index at 0, so page 3 maps to index 2, and 0 or a
        /// negative number becomes index 0. Both the grid and the pager take the new page size
        /// before rebinding.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvJournal.PageSize = e.CurrentPageSize;
            ((BaseCustomPager)custPager).PageSize = e.CurrentPageSize;

            gvJournal.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            BindData();
        }

        protected void EmpNavigatorClick(object sender, EventArgs e)
        {
            BindData();
        }


        #region Privates
        /// <summary>
        /// Clears and recreates every column on each bind, from the layout rows of the journal and
        /// journal image tables in SORT_NO order.
        /// </summary>
        private void InitGrid(GridView gv)
        {
            gv.Columns.Clear();

            List<string> tables = new List<string>
            {
                "BRIRENEX_JOURNAL",
                "BRIRENEX_JOURNAL_IMAGE"
            };

            DataView dv = new DataView(Layout);
            dv.Sort = "SORT_NO";
            dv.RowFilter = string.Format("TABLE_NAME IN ('{0}')", string.Join("','", tables));

            // The selection column and the hidden ID column come first and exist only with delete
            // rights; btnDelete_Click finds each row's id through them.
            if (TimeSheetToken.JournalDelete == "1")
            {
                TemplateField chkField = new TemplateField();
                chkField.ItemTemplate = new GvCheckBoxTemplate("CHK_ALL");
                chkField.ItemStyle.Width = 20;
                chkField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                chkField.HeaderTemplate = new GvCheckBoxHeader();
                gv.Columns.Add(chkField);

                TemplateField idField = new TemplateField();
                idField.HeaderText = "Id";
                idField.ControlStyle.Width = 20;
                idField.ItemTemplate = new GvItemTemplate("ID");
                idField.Visible = false;
                gv.Columns.Add(idField);
            }

            foreach (DataRowView drv in dv)
            {
                string visible = drv["VISIBLE"].ToTrim();
                int width = drv["WIDTH"].ToInt();
                string name = drv["DISPLAY_NAME"].ToTrim();
                // Stripping "$" turns virtual names such as "$DATE" into "DATE", the names
                // RowDataBound switches on.
                string field = drv["FIELD_NAME"].ToTrim().Replace("$", "");

                if (visible == "1")
                {
                    TemplateField column = new TemplateField();

                    switch (field)
                    {
                        case "IMAGE":
                            // continue skips Columns.Add, so IMAGE never gets a grid column, even
                            // when it is marked visible.
                            continue;
                        case "IMAGEBTN":
                            column.ItemTemplate = new GvLinkButtonTemplate(field, "", false);
                            column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            column.ControlStyle.Width = width;
                            break;
                        case "IMAGE_ID":
                            column.HeaderTemplate = new GvHeaderTemplate(field, name, drv["RESPONSIVE"].ToTrim());
                            column.ControlStyle.Width = width;
                            column.ItemTemplate = new GvPlaceHolderTemplate(field);
                            break;
                        // FILE_NAME still gets a column, but one with no header or item template.
                        case "FILE_NAME":
                            break;
                        default:
                            column.HeaderTemplate = new GvHeaderTemplate(field, name, drv["RESPONSIVE"].ToTrim());
                            column.ControlStyle.Width = width;
                            column.ItemTemplate = new GvItemTemplate(field);
                            break;
                    }

                    gv.Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// InitGrid must run before DataBind because columns are recreated on every request. The
        /// pager receives the full table so it can size its pages. Nothing is rebuilt when GetData
        /// returns null.
        /// </summary>
        private void BindData()
        {
            DataTable dt = GetData();
            if (dt != null)
            {
                InitGrid(gvJournal);
                ((BaseCustomPager)custPager).SetPager(dt, null, gvJournal);

                gvJournal.DataSource = dt;
                gvJournal.DataBind();

                if (gvJournal.HeaderRow != null)
                {
                    // SelectAll is the header checkbox from GvCheckBoxHeader. It exists only when
                    // the delete columns were added, and its client handler receives its own
                    // client ID.
                    System.Web.UI.Control txtChkAll = gvJournal.HeaderRow.FindControl("SelectAll");
                    if (txtChkAll != null)
                    {
                        CheckBox txtChk = (CheckBox)txtChkAll;
                        txtChk.Attributes.Add("onclick", "SelectAllChild('" + txtChk.ClientID + "');");
                    }

                    //Hide Columns according to the screen width
                    ResponsiveGridView(gvJournal);
                }
            }
        }

        /// <summary>
        /// Builds the journal query from the pickers, the employee selector and two token flags,
        /// then returns the handler's table. isExport only controls whether an empty IMAGE column
        /// is appended.
        /// </summary>
        private DataTable GetData(bool isExport = false)
        {
            JournalParam param = new JournalParam
            {
                OrderBy = JournalParam.OrderBys.Date,
                Query =
                {
                    GreaterEqualDateTime = dpStartDate.CalendarDate
                }
            };

            // Makes the end date inclusive: an end picker value at midnight becomes 23:59:59 on
            // that same day.
            param.Query.LesserEqualDateTime = dpEndDate.CalendarDate.AddDays(1).AddSeconds(-1);

            // An empty ReadCardNo sets a blank Emp item on the query; any other value leaves Emp
            // unset.
            if (string.IsNullOrEmpty(TimeSheetToken.ReadCardNo))
            {
                param.Emp = new EmpItem();
            }

            if (!string.IsNullOrEmpty(SelectedEmployees))
            {
                // With ReadCardNo "1", journal rows are matched by card number instead of employee
                // number. The selected employees are looked up, and their distinct, trimmed
                // BATCH_NO values become the card filter. If the lookup returns no rows, no card
                // filter is set.
                if (TimeSheetToken.ReadCardNo == "1")
                {
                    TimeSheet.Params.EmpParam param2 = new TimeSheet.Params.EmpParam
                    {
                        Field = TimeSheet.Params.EmpParam.Fields.MachineNo
                    };

                    // A comma means several codes, so "A1,A2" becomes the list [A1, A2]; a single
                    // code is matched directly.
                    if (SelectedEmployees.Contains(","))
                    {
                        param2.Query.InEmpNo = SelectedEmployees.Split(',').ToList();
                    }
                    else
                    {
                        param2.Query.EmpNo = SelectedEmployees;
                    }

                    DataTable dt = new Handlers.EmpHandler(Credential).Get(param2);

                    if (dt.Rows.Count > 0)
                    {
                        param.Query.InCardNo =
                            dt.AsEnumerable().Select(e => e.Field<string>("BATCH_NO").ToTrim()).Distinct().ToList();
                    }
                }
                else
                {
                    // Same split as above, but filtering journal rows by employee number.
                    if (SelectedEmployees.Contains(","))
                    {
                        param.Query.InEmpNo = SelectedEmployees.Split(',').ToList();
                    }
                    else
                    {
                        param.Query.EmpNo = SelectedEmployees;
                    }
                }
            }


            DataTable dtResult = new TimeSheet.Handlers.Import.JournalHandler(Credential).Get(param);

            // Searches the whole layout, not only the rows of the journal table.
            var imgFields = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Contains("IMAGE")).ToList();

            // The empty IMAGE column is added only for the on-screen grid, when InOutCamera is set
            // and the layout names an image field.
            if (!isExport && !string.IsNullOrEmpty(TimeSheetToken.InOutCamera))
            {
                if (imgFields.Any())
                {
                    dtResult.Columns.Add("IMAGE");
                }
            }

            return dtResult;
        }

        /// <summary>
        /// Null gives an empty string, and DateTime values show the date only, as dd/MM/yyyy.
        /// Everything else is returned as trimmed text.
        /// </summary>
        private static string GetText(GridViewRowEventArgs e, string field)
        {
            if (((DataRowView)e.Row.DataItem).Row[field] == null)
            {
                return string.Empty;
            }
            if (((DataRowView)e.Row.DataItem).Row[field] is DateTime)
            {
                return ((DataRowView)e.Row.DataItem).Row[field].ToDateTime().ToString("dd/MM/yyyy");
            }

            return ((DataRowView)e.Row.DataItem).Row[field].ToTrim();
        }

        /// <summary>
        /// Dates default to today. The StartDate and EndDate request keys override them, and a
        /// Period key overrides both again. Period is read as six characters, yyyyMM, so a shorter
        /// value fails in Substring.
        /// </summary>
        private void InitControls()
        {
            //Set default value forthe start date and end date
            DateTime curDate = DateTime.Now;

            var startDate = curDate;
            var endDate = curDate;

            var reqStartDate = RequestKeys["StartDate"];
            var reqEndDate = RequestKeys["EndDate"];
            var reqPeriod = RequestKeys["Period"];

            if (!string.IsNullOrEmpty(reqStartDate)) startDate = reqStartDate.ToDateTime();
            if (!string.IsNullOrEmpty(reqEndDate)) endDate = reqEndDate.ToDateTime();
            if (!string.IsNullOrEmpty(reqPeriod))
            {
                int year = reqPeriod.Substring(0, 4).ToInt();
                int month = reqPeriod.Substring(4, 2).ToInt();

                // DateFrom and DateTo win when set. Otherwise the range runs from the month's
                // first day to the date GetMonthLastDate returns for that month.
                startDate = DateFrom ?? new DateTime(year, month, 1);
                endDate = DateTo ?? DateUtil.GetMonthLastDate(new DateTime(year, month, 1));
            }

            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");

            if (TimeSheetToken.JournalDelete == "1")
            {
                btnDelete.Visible = true;
            }
        }

        #endregion

        #region To Get Photo For Grid View

        /// <summary>
        /// Page method called from the client with an image id. EnableSession is needed because the
        /// credential it uses lives in session. Returns a relative URL under the journal images
        /// folder when a row is found, and an empty string otherwise.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetImage(string id)
        {
            DataTable dtPhoto = new TimeSheet.Handlers.JournalImageHandler(_token).Get(new JournalImageParam
            {
                Query = { Id = id.ToIntNull() }
            });

            if (dtPhoto.Rows.Count > 0)
            {
                JournalImageEntity ent = new JournalImageEntity
                {
                    Image = dtPhoto.Rows[0]["IMAGE"] as byte[],
                    FileName = dtPhoto.Rows[0]["FILE_NAME"].ToTrim()
                };

                // GetPhotoPath writes the file if it is missing and never returns an empty string,
                // so a found row always ends with the relative path built from the company and the
                // file name.
                string photoPath = GetPhotoPath(ent);
                if (!string.IsNullOrEmpty(photoPath))
                {
                    photoPath = GetVirtualPath(_token.Company, ent.FileName);
                }

                return photoPath;
            }

            return "";
        }

        /// <summary>
        /// Returns the physical path when the file is already on disk. Otherwise it writes the file
        /// from the stored bytes and returns the web path, which falls back to no_image.jpg if the
        /// file still does not exist.
        /// </summary>
        public static string GetPhotoPath(JournalImageEntity ent)
        {
            string serverPath = GetPhotoPath(_token.Company, ent.FileName);
            if (System.IO.File.Exists(serverPath))
            {
                return serverPath;
            }
            if (!System.IO.File.Exists(serverPath))
            {
                CreateTransPhoto(ent);
            }

            return GetPhotoWeb(_token.Company, ent.FileName);
        }

        /// <summary>
        /// Backslash-separated path, relative to the page's folder.
        /// </summary>
        public static string GetVirtualPath(string company, string photoName)
        {
            return @"..\Images\Journal\" + company + @"\" + photoName;
        }

        public static string GetPhotoPath(string company, string photoName)
        {
            return AppDomain.CurrentDomain.BaseDirectory + @"\TimeSheet\Images\Journal\" + company + @"\" + photoName;
        }

        /// <summary>
        /// Writes the image bytes as a JPEG at quality 30 into a per-company folder, creating the
        /// folder first if needed. A missing file name returns before anything is written, and null
        /// bytes (a database null read through "as byte[]") write nothing.
        /// </summary>
        public static void CreateTransPhoto(JournalImageEntity ent)
        {
            if (string.IsNullOrEmpty(ent.FileName))
                return;
            byte[] bytImage = null;
            string physicalPath = AppDomain.CurrentDomain.BaseDirectory + @"\TimeSheet\Images\Journal\" + _token.Company + @"\";
            string filePath = physicalPath + ent.FileName;

            object objImage = ent.Image;

            if (!System.IO.Directory.Exists(physicalPath))
                System.IO.Directory.CreateDirectory(physicalPath);

            if (objImage != DBNull.Value)
            {
                bytImage = (byte[])objImage;

                if (bytImage != null)
                {
                    System.IO.MemoryStream mem = new System.IO.MemoryStream();
                    mem.Write(bytImage, 0, bytImage.Length);
                    System.Drawing.Image bmp = System.Drawing.Image.FromStream(mem, false, true);
                    System.Drawing.Imaging.ImageCodecInfo imgCodecInfo =
                        System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders()
                            .First(t => t.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);

                    System.Drawing.Imaging.EncoderParameters encParams = new System.Drawing.Imaging.EncoderParameters(1);
                    encParams.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 30L);

                    bmp.Save(filePath, imgCodecInfo, encParams);
                }
            }
        }

        /// <summary>
        /// Checks for the physical copy, then maps it to a URL from the app root: company C and
        /// file a.jpg give ~/Images/Journal/C/a.jpg.
        /// </summary>
        public static string GetPhotoWeb(string company, string photoName)
        {
            string virtualPathPhoto = "~/Images/Journal/";
            if (!System.IO.File.Exists(GetPhotoServer(company, photoName)))
            {
                return virtualPathPhoto + "no_image.jpg";
            }

            return virtualPathPhoto + company + @"/" + photoName;
        }

        public static string GetPhotoServer(string company, string photoName)
        {
            return GetPhotoPath(company, photoName);
        }

        #endregion
    }
}
