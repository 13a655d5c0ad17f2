/*
 * Shows a time-sheet entry's clock-in journal over two consecutive days, in two grids, and serves
 * the journal photos on demand. On the first GET, Page_Load copies the sign-in credentials into
 * session and, when an "id" key is present, BindData runs. BindData loads one day of journal rows
 * per grid through GetData, then builds columns from the cached Layout table in InitGrid. Each
 * grid's RowDataBound handler fills the cells, and image cells call a client showImage function.
 * The static GetImage web method uses the session token to load the image bytes, write them to
 * disk as a JPEG if no file exists yet, and return a relative path.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseTiming : BasePage
    {
        protected GridView gvFirstDayHistory;
        protected GridView gvSecondDayHistory;
        /// <summary>
        /// Kept in session rather than on the instance so the static GetImage web method can reach
        /// the credentials. It is set only on the first GET, so GetImage fails unless this page was
        /// loaded earlier in the same session.
        /// </summary>
        private static CredentialToken _token
        {
            get { return (CredentialToken)HttpContext.Current.Session["BaseTimingToken"]; }
            set { HttpContext.Current.Session["BaseTimingToken"] = value; }
        }
        #region Properties

        private DataTable _layout;
        /// <summary>
        /// Loaded once per page instance and cached in _layout. When the sign-in language is set
        /// and is not "En", only rows whose LANGUAGE matches it are kept. An empty language or "En"
        /// keeps every row.
        /// </summary>
        private DataTable Layout
        {
            get
            {
                if (_layout != null) return _layout;

                var param = new LayoutParam();
                param.Query.Module = "TimeSheet";
                param.Query.Type = "journal";
                _layout = new LayoutHandler(Credential).Get(param);

                if (!string.IsNullOrEmpty(SignInToken.Language) && SignInToken.Language != "En")
                {
                    // The language value is placed directly inside the quoted RowFilter
                    // expression.
                    _layout = new DataView(_layout) { RowFilter = "LANGUAGE='" + SignInToken.Language + "'" }.ToTable();
                }

                return _layout;
            }
        }

        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so postbacks keep the session token and the grids
            // rebuilt by ASP.NET.
            if (!IsPostBack)
            {
                _token = new CredentialToken
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    DbType = SignInToken.DbType,
                    Ip = SignInToken.Ip,
                    Location = SignInToken.Location
                };

                // Without an "id" key, both grids stay unbound and empty.
                if (RequestKeys["id"] != null)
                {
                    BindData();
                }
            }
        }

        protected void gvFirstDayHistory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are left unchanged, and only data rows are filled.
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // Each column's field name comes from its GvBaseTemplate; columns without one keep an
            // empty name and fall to the default branch. In every branch, continue moves on to the
            // next column when the row has no control with that name.
            foreach (var col in gvFirstDayHistory.Columns)
            {
                var fieldName = String.Empty;
                var template = col as TemplateField;
                if (template != null)
                {
                    var item = template.ItemTemplate as GvBaseTemplate;
                    if (item != null) fieldName = item.FieldName;
                }
                var column = col as DataColumn;
                if (column != null)
                    fieldName = column.ColumnName;

                switch (fieldName)
                {
                    case "IMAGEBTN":
                        // This is only a styled info icon, and returning false stops the click
                        // from posting back.
                        var imagebtn = (LinkButton)e.Row.FindControl("IMAGEBTN");
                        if (imagebtn == null) continue;
                        imagebtn.CssClass = "btn-icon";
                        imagebtn.Text = "<i class='fa fa-info-circle'></i>";
                        imagebtn.OnClientClick = "return false;";
                        break;
                    case "IMAGE_ID":
                        var ph = (PlaceHolder)e.Row.FindControl(fieldName);
                        var id = ((DataRowView)e.Row.DataItem).Row["IMAGE_ID"].ToTrim();
                        if (ph == null) continue;
                        // Rows with a blank IMAGE_ID get no magnifier link.
                        if (string.IsNullOrEmpty(id)) continue;

                        // The id is written unquoted into the showImage call, so the client
                        // receives it as a number. IsWeb2 chooses between a font icon and the
                        // older magnify.gif image.
                        var linkButton = new LinkButton
                        {
                            OnClientClick = "showImage(" + id + ");return false;",
                            CssClass = "btn-icon",
                            Text = IsWeb2 ? "<i class='fa fa-search'></i>" : "<img src='../Images/magnify.gif' />"
                        };

                        ph.Controls.Add(linkButton);
                        break;

                    case "DATE":
                        var lblDate = (Label)e.Row.FindControl(fieldName);
                        if (lblDate == null) continue;
                        // DATE and TIME are both taken from the single DATE_TIME column. For
                        // example, a value of 14:05:09 on the 3rd of a month shows as "03/MM/yyyy"
                        // in the DATE cell and "14:05:09" in the TIME cell.
                        lblDate.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("dd/MM/yyyy");
                        break;

                    case "TIME":
                        var lblTime = (Label)e.Row.FindControl(fieldName);
                        if (lblTime == null) continue;
                        lblTime.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("HH:mm:ss");
                        break;

                    case "DATE_TIME":
                    case "DATE_TIME2":
                        var lblDateTime = (Label)e.Row.FindControl(fieldName);
                        if (lblDateTime == null) continue;
                        lblDateTime.Text = ((DataRowView)e.Row.DataItem).Row[fieldName].ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");
                        break;
                    default:
                        // Any other field is written as text by GetText, and DateTime values show
                        // only the date part.
                        var label = (Label)e.Row.FindControl(fieldName);
                        if (label == null) continue;
                        label.Text = GetText(e, fieldName);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Works exactly like the first-day handler, but walks gvSecondDayHistory's columns.
        /// </summary>
        protected void gvSecondDayHistory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            foreach (var col in gvSecondDayHistory.Columns)
            {
                var fieldName = String.Empty;
                var template = col as TemplateField;
                if (template != null)
                {
                    var item = template.ItemTemplate as GvBaseTemplate;
                    if (item != null) fieldName = item.FieldName;
                }
                var column = col as DataColumn;
                if (column != null)
                    fieldName = column.ColumnName;

                switch (fieldName)
                {
                    case "IMAGEBTN":
                        var imagebtn = (LinkButton)e.Row.FindControl("IMAGEBTN");
                        if (imagebtn == null) continue;
                        imagebtn.CssClass = "btn-icon";
                        imagebtn.Text = "<i class='fa fa-info-circle'></i>";
                        imagebtn.OnClientClick = "return false;";
                        break;
                    case "IMAGE_ID":
                        var ph = (PlaceHolder)e.Row.FindControl(fieldName);
                        var id = ((DataRowView)e.Row.DataItem).Row["IMAGE_ID"].ToTrim();
                        if (ph == null) continue;
                        if (string.IsNullOrEmpty(id)) continue;

                        var linkButton = new LinkButton
                        {
                            OnClientClick = "showImage(" + id + ");return false;",
                            CssClass = "btn-icon",
                            Text = IsWeb2 ? "<i class='fa fa-search'></i>" : "<img src='../Images/magnify.gif' />"
                        };

                        ph.Controls.Add(linkButton);
                        break;

                    case "DATE":
                        var lblDate = (Label)e.Row.FindControl(fieldName);
                        if (lblDate == null) continue;
                        lblDate.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("dd/MM/yyyy");
                        break;

                    case "TIME":
                        var lblTime = (Label)e.Row.FindControl(fieldName);
                        if (lblTime == null) continue;
                        lblTime.Text = ((DataRowView)e.Row.DataItem).Row["DATE_TIME"].ToDateTime().ToString("HH:mm:ss");
                        break;

                    case "DATE_TIME":
                    case "DATE_TIME2":
                        var lblDateTime = (Label)e.Row.FindControl(fieldName);
                        if (lblDateTime == null) continue;
                        lblDateTime.Text = ((DataRowView)e.Row.DataItem).Row[fieldName].ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");
                        break;
                    default:
                        var label = (Label)e.Row.FindControl(fieldName);
                        if (label == null) continue;
                        label.Text = GetText(e, fieldName);
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The same id is queried twice, once for each day. A grid is configured and bound only
        /// when GetData returns a table, which means the time-sheet row exists. Both grids use the
        /// "BRIRENEX_JOURNAL" layout.
        /// </summary>
        private void BindData()
        {
            var firstData = GetData(RequestKeys["id"].ToIntNull(), "first");
            var secondData = GetData(RequestKeys["id"].ToIntNull(), "second");
            if (firstData != null)
            {
                InitGrid(gvFirstDayHistory, "BRIRENEX_JOURNAL");
                gvFirstDayHistory.DataSource = firstData;
                gvFirstDayHistory.DataBind();
            }
            if (secondData != null)
            {
                InitGrid(gvSecondDayHistory, "BRIRENEX_JOURNAL");
                gvSecondDayHistory.DataSource = secondData;
                gvSecondDayHistory.DataBind();
            }
        }
        /// <summary>
        /// Returns null when no time-sheet row matches the id. Otherwise it takes DATE and EMP_NO
        /// from the first row and queries the journal for one full day, with the newest entries
        /// first.
        /// </summary>
        private DataTable GetData(int? id, string day)
        {
            var param = new TimeSheetParam();
            param.Query.Id = id;
            var dt = new TimeSheetHandler(Credential).Get(param);
            if (dt != null && dt.Rows.Count > 0)
            {
                var date = Convert.ToDateTime(dt.Rows[0]["DATE"]);
                var emp_no = dt.Rows[0]["EMP_NO"].ToString().Trim();

                var param2 = new JournalParam();
                param2.OrderBy = JournalParam.OrderBys.TransDateTimeDesc;
                // Window example: if DATE is midnight of day D, "first" covers D 00:00:00 to D
                // 23:59:59. Any other value of day covers D+1 00:00:00 to D+1 23:59:59, because
                // one second is subtracted from the next midnight.
                param2.Query.GreaterEqualDateTime = day == "first" ? date : date.AddDays(1);
                param2.Query.LesserEqualDateTime = day == "first" ? date.AddDays(1).AddSeconds(-1) : date.AddDays(2).AddSeconds(-1);

                // When ReadCardNo is "1", journal rows are matched by card number, taken from the
                // employee's BATCH_NO. If no employee row is found, CardNo is left unassigned.
                // Otherwise rows are matched by employee number, with an EmpItem attached.
                if (TimeSheetToken.ReadCardNo == "1")
                {
                    var param3 = new Lorrerex.Solution.TimeSheet.Params.EmpParam { Field = Lorrerex.Solution.TimeSheet.Params.EmpParam.Fields.BatchNo };
                    param3.Query.EmpNo = emp_no;
                    var dtMasEmp = new Lorrerex.Solution.TimeSheet.Handlers.EmpHandler(Credential).Get(param3);
                    if (dtMasEmp.Rows.Count > 0)
                        param2.Query.CardNo = dtMasEmp.Rows[0]["BATCH_NO"].ToTrim();
                }
                else
                {
                    param2.Emp = new EmpItem();
                    param2.Query.EmpNo = emp_no;
                }

                return new Lorrerex.Solution.TimeSheet.Handlers.Import.JournalHandler(Credential).Get(param2);
            }

            return null;
        }
        private void InitGrid(GridView gv,string tableName)
        {
            // Clearing first stops columns from being added twice if the grid is rebuilt on the
            // same instance.
            gv.Columns.Clear();
            var dv = new DataView(Layout)
            {
                Sort = "SORT_NO"
            };
            // Keeps only this table's layout rows, in SORT_NO order. The table name is placed
            // directly into the filter string.
            dv.RowFilter = "TABLE_NAME='" + tableName + "'";

            foreach (DataRowView row in dv)
            {
                // The employee number and name are left out, since every row belongs to the same
                // employee.
                if (row["FIELD_NAME"].ToTrim() == "EMP_NO" || row["FIELD_NAME"].ToTrim() == "EMP_NAME") continue;

                var visible = row["VISIBLE"].ToTrim();
                var width = row["WIDTH"].ToInt();
                var header = row["DISPLAY_NAME"].ToTrim();
                // "$" characters are removed, so a layout field name such as "$DATE" becomes
                // "DATE". The RowDataBound handlers later find controls by these cleaned names.
                var fieldName = row["FIELD_NAME"].ToTrim().Replace("$", "");
                // Only rows whose VISIBLE is exactly "1" produce a column.
                if (visible == "1")
                {
                    var field = new TemplateField();

                    switch (fieldName)
                    {
                        case "IMAGE":
                            // This continue goes on with the foreach loop, so an IMAGE layout row
                            // never adds a column.
                            continue;
                        case "IMAGEBTN":
                            // The info-button column has no header text and is centred.
                            field.ItemTemplate = new GvLinkButtonTemplate(fieldName, "", false);
                            field.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            field.ControlStyle.Width = width;
                            break;
                        case "IMAGE_ID":
                            field.HeaderText = header;
                            field.ControlStyle.Width = width;
                            // Uses a placeholder instead of a label, so RowDataBound can add the
                            // showImage link button at run time.
                            field.ItemTemplate = new GvPlaceHolderTemplate(fieldName);

                            break;
                        default:
                            field.HeaderText = header;
                            field.HeaderStyle.CssClass = "gvHeader";
                            field.ControlStyle.Width = width;
                            field.ItemTemplate = new GvItemTemplate(fieldName);

                            break;
                    }

                    gv.Columns.Add(field);
                }
            }
        }
        /// <summary>
        /// Gives an empty string for a null cell, "dd/MM/yyyy" for DateTime values, and trimmed
        /// text for anything else.
        /// </summary>
        private static string GetText(GridViewRowEventArgs e, string field)
        {
            if (((DataRowView)e.Row.DataItem).Row[field] == null)
                return string.Empty;
            if (((DataRowView)e.Row.DataItem).Row[field] is DateTime)
                return ((DataRowView)e.Row.DataItem).Row[field].ToDateTime().ToString("dd/MM/yyyy");
            return ((DataRowView)e.Row.DataItem).Row[field].ToTrim();
        }

        #endregion

        #region WebMethod

        /// <summary>
        /// Called from the client with an IMAGE_ID. It returns an empty string when no image row
        /// matches. Otherwise GetPhotoPath makes sure a file exists on disk, and the
        /// backslash-separated path under Images\Journal\&lt;company&gt;\ is returned.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetImage(string id)
        {
            var handler = new JournalImageHandler(_token);
            var param = new JournalImageParam();
            param.Query.Id = id.ToIntNull();
            var dt = handler.Get(param);
            if (dt.Rows.Count > 0)
            {
                var ent = new JournalImageEntity
                {
                    Image = dt.Rows[0]["IMAGE"] as byte[],
                    FileName = dt.Rows[0]["FILE_NAME"].ToTrim()
                };

                var photoPath = GetPhotoPath(ent);
                if (!string.IsNullOrEmpty(photoPath))
                {
                    // The path from GetPhotoPath is used only as a non-empty check. The returned
                    // value is always rebuilt from the company and file name.
                    photoPath = GetVirtualPath(_token.Company, ent.FileName);
                }
                return photoPath;
            }

            return "";
        }

        /// <summary>
        /// If the file is already on disk, its full physical path is returned unchanged. If not,
        /// the bytes are written out first and the web-relative path is returned, which points to
        /// no_image.jpg if the write produced no file.
        /// </summary>
        public static string GetPhotoPath(JournalImageEntity ent)
        {
            var photoPath = GetPhotoPath(_token.Company, ent.FileName);

            if (File.Exists(photoPath))
            {
                return photoPath;
            }

            // This is always true at this point, because an existing file has already returned
            // above.
            if (!File.Exists(photoPath))
                CreateTransPhoto(ent);

            return GetPhotoWeb(_token.Company, ent.FileName);
        }

        public static string GetVirtualPath(string company, string photoName)
        {
            // This path is relative, uses backslashes, and has no "TimeSheet" prefix. For example,
            // company "C1" and "a.jpg" give "Images\Journal\C1\a.jpg".
            return "Images\\Journal\\" + company + "\\" + photoName;
        }

        public static string GetPhotoPath(string company, string photoName)
        {
            // The physical location under the application base directory, in a separate folder for
            // each company.
            return AppDomain.CurrentDomain.BaseDirectory + "TimeSheet\\Images\\Journal\\" + company + "\\" + photoName;
        }

        /// <summary>
        /// Writes the stored image bytes to the company folder as a JPEG, creating the folder if
        /// needed. Nothing is written when the file name is empty or the bytes are null.
        /// </summary>
        public static void CreateTransPhoto(JournalImageEntity ent)
        {
            if (string.IsNullOrEmpty(ent.FileName)) return;

            byte[] photo = null;
            var sourcePath = AppDomain.CurrentDomain.BaseDirectory + "\\TimeSheet\\Images\\Journal\\" + _token.Company + "\\";
            var photoPath = sourcePath + ent.FileName;

            object image = ent.Image;

            if (!Directory.Exists(sourcePath))
                Directory.CreateDirectory(sourcePath);

            if (image != DBNull.Value)
            {
                photo = (byte[])image;
                var dir = new DirectoryInfo(sourcePath);

                if (photo != null)
                {
                    var ms = new MemoryStream();
                    ms.Write(photo, 0, photo.Length);
                    // The stream is decoded without color management, and image data is validated
                    // on load.
                    var bitmap = System.Drawing.Image.FromStream(ms, false, true);
                    var jpgEncoder = ImageCodecInfo.GetImageDecoders().First(t => t.FormatID == ImageFormat.Jpeg.Guid);
                    var myEncoderParameters = new EncoderParameters(1);
                    // The re-encoded JPEG uses quality 30 on the 0 to 100 scale, which gives a
                    // smaller file at lower fidelity.
                    var myEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 30L); // set your quality here
                    myEncoderParameters.Param[0] = myEncoderParameter;
                    bitmap.Save(photoPath, jpgEncoder, myEncoderParameters);


                }
            }
        }

        /// <summary>
        /// Builds a URL-style path with forward slashes. It falls back to
        /// Images/Journal/no_image.jpg when the physical file is missing.
        /// </summary>
        public static string GetPhotoWeb(string company, string photoName)
        {
            var defPath = "Images/Journal/";
            if (!File.Exists(GetPhotoServer(company, photoName)))
                return defPath + "no_image.jpg";
            return defPath + company + "/" + photoName;
        }

        /// <summary>
        /// Gives the physical file location, the same as GetPhotoPath(company, photoName).
        /// </summary>
        public static string GetPhotoServer(string company, string photoName)
        {
            return GetPhotoPath(company, photoName);
        }

        #endregion
    }
}
