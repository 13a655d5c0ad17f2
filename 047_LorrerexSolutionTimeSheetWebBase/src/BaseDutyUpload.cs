/*
 * Imports a duty roster from an uploaded Excel sheet into the timesheet calendar and shows
 * per-employee results in two grids. The upload handler runs a chain of steps gated by one success
 * flag. It checks the extension, saves a temporary copy to read and a timestamped copy kept under
 * a per-company folder, reads the sheet, logs the import, and loads the employee and active-shift
 * tables. It then walks every employee row and date column, updating one calendar entry per cell.
 * Failures before that loop stop the run with a message box, while failures inside it are
 * collected as error rows. The error grid can then be exported to Excel, which relies on the empty
 * rendering-check override.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using CalendarHandler = Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler;
using EmpManager = Lorrerex.Solution.TimeSheet.Managers.EmpManager;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;

namespace Lorrerex.Solution.TimeSheet.Web.Base {
  public class BaseDutyUpload : BasePage {
    protected Button btnDownTemplate;
    protected Button btnExportErr;
    protected HtmlInputFile customFile;
    protected GridView gvSuccess;
    protected GridView gvError;
    protected HyperLink lnkReport;
    protected void Page_Load(object sender, EventArgs e) {
      if(!IsPostBack) {
        InitControls();
      }
      // Hidden on every load, postbacks included, so the export button appears only in a response
      // where BindError found at least one error row.
      this.btnExportErr.Visible = false;
    }
    protected void btnUpload_Click(object sender, EventArgs e) {
      // Each later step runs only while succ is still true, so the first failure's message is the
      // one shown and the remaining steps are skipped.
      bool succ = true;
      string format = "";
      string extension = Path.GetExtension(this.customFile.PostedFile.FileName);
      if(extension != null) {
        format = extension.ToUpper();
        // Upper-casing makes the check case-insensitive: "Roster.Xlsx" passes, while a name with
        // no extension gives "" and is rejected.
        if(!(format == ".XLS") && !(format == ".XLSX")) {
          succ = false;
          MsgBox.Prompt(this, string.Format("{0} {1}", "Invalid file format.", "Only .xls && .xlsx are allowed."));
        }
      }
      string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.customFile.PostedFile.FileName);
      // The stamp uses unpadded month and day and the upper-cased extension is kept, so the stored
      // name is the original base name, an underscore, the stamp and, for example, ".XLSX".
      string fileLogName = fileNameWithoutExtension + "_" + DateTime.Now.ToString("yyyyMd_HHmmss") + format;
      string path = Path.Combine(this.Server.MapPath("~/TimeSheet/Upload/Temp/"), fileLogName);
      DataSet ds = new DataSet();
      // Both grids are cleared first so a failed upload does not leave the previous run's results
      // on screen.
      this.BindEmptyError();
      this.BindEmptySuccess();
      if((this.customFile.PostedFile == null || this.customFile.PostedFile.ContentLength == 0)) {
        succ = false;
		MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Excel File"));
      }
      if(succ) {
        try  {
          // This temporary copy is only for reading and is deleted right after the sheet is
          // loaded.
          this.customFile.PostedFile.SaveAs(path);
        }
        catch {
          succ = false;
          MsgBox.Prompt(this, "Fail to save file.");
        }
      }
      // Strips characters not allowed in Windows file names so the company name can serve as a
      // folder name; for example "A/B:Co" becomes "ABCo".
      string timeStampedFilename = BaseDutyUpload.ReplaceIllegalChars(this.SignInToken.Company);
      string filePath = string.Concat(new string[]{
        this.Credential.Module.Trim(),
        "/Template/Import/File/",
        timeStampedFilename,
        "/"
      });
      // fileUrl is the app-relative link written to the action log, while saveFile is the physical
      // path of the same kept copy.
      string fileUrl = filePath + fileLogName;
      string directoryPath = this.Server.MapPath("~/" + filePath);
      string saveFile = Path.Combine(directoryPath, fileLogName);
      if(succ) {
        try  {
          if(!Directory.Exists(directoryPath)) {
            Directory.CreateDirectory(directoryPath);
          }
          this.customFile.PostedFile.SaveAs(saveFile);
        }
        catch {
          succ = false;
          MsgBox.Prompt(this, "Failed to clone the uploaded file to log.");
        }
      }
      if(succ) {
        try  {
          // Row 1 of the sheet is the column names, and the cells come as text, so dates and codes are
          // not turned into nulls. Read through NPOI (ExcelReader): mono has no OLE DB Excel provider.
          ds.Tables.Add(ExcelReader.GetSheet(path, "Sheet1$"));
        }
        catch {
          succ = false;
          MsgBox.Prompt(this, "Fail to load data from excel.");
        }
      }
      try  {
        // Deletion errors are ignored so a locked or missing temporary file does not stop the
        // import.
        File.Delete(path);
      }
      catch {
      }
      if(succ) {
        // Row index 0 of the table holds the date for each column, so at least two rows are needed
        // before there is any employee data.
        if(ds.Tables[0] == null || ds.Tables[0].Rows.Count <= 1) {
          succ = false;
          MsgBox.Prompt(this, "There is no data to import.");
        }
      }
      if((succ && !ds.Tables[0].Columns.Contains("EMP_NO"))) {
        succ = false;
        MsgBox.Prompt(this, "Invalid template.");
      }
      if(!succ) {
        try  {
          // The kept copy is removed when the run stops here, so only files that passed these
          // checks stay in the company folder and get logged.
          File.Delete(saveFile);
        }
        catch {
        }
      }
      if(succ) {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(fileLogName, "<a href='" + fileUrl + "' target='_blank'>Download</a>");
        // The log entry maps the stored file name to an HTML link that opens the kept copy.
        new ActionManager(this.Credential).Insert("Import Duty", dict);
      }
      // Once loaded, the table is made case-sensitive, so the EMP_NO lookup below matches exactly:
      // "e001" does not find "E001".
      DataTable empMst = null;
      if(succ) {
        QueryItem qItem = new QueryItem();
        qItem.Emp = new EmpItem();
        qItem.FlowType = "timesheet";
        empMst = new EmpManager(this.Credential).GetByRole(qItem);
        if((empMst == null || empMst.Rows.Count <= 0)) {
          succ = false;
          MsgBox.Prompt(this, "No match employees are found.");
        }
        else {
          // This runs only when empMst holds rows.
          empMst.CaseSensitive = true;
        }
      }
      DataTable shiftMst = null;
      if(succ) {
        ShiftParam param = new ShiftParam();
        param.Query.IsActive = true;
        // Only active shifts are loaded. A cell's code is accepted only if a row with the
        // employee's WORKGROUP and that SHIFT exists, compared case-sensitively.
        shiftMst = Handler.Get<ShiftEntity>(param);
        if((shiftMst == null || shiftMst.Rows.Count <= 0)) {
          succ = false;
          MsgBox.Prompt(this, "No shifts information is found.");
        }
        else {
          // Same ordering as above: this runs only when shiftMst holds rows.
          shiftMst.CaseSensitive = true;
        }
      }
      if(succ) {
        DataTable excelDt = ds.Tables[0];
        // validDt gathers one error row per unknown employee or failed cell and feeds the error
        // grid; importDt lists employees whose cells all passed and feeds the success grid.
        DataTable validDt = new DataTable();
        validDt.Columns.Add("EMP_NO");
        validDt.Columns.Add("EMP_NAME");
        validDt.Columns.Add("ERROR_MSG");
        validDt.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
        DataTable importDt = new DataTable();
        importDt.Columns.Add("EMP_NO");
        importDt.Columns.Add("EMP_NAME");
        importDt.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
        DataTable modeDt = new DataTable();
        modeDt.Columns.Add("EMP_NO");
        modeDt.Columns.Add("EMP_NAME");
        modeDt.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
        CalendarHandler handler = new CalendarHandler(this.Credential);
        for(int gi = 0; (gi < excelDt.Rows.Count); gi++) {
          // Index 0 is the date row, so employee rows start at 1; rows with a blank EMP_NO are
          // skipped without any error.
          if(gi != 0) {
            string empNo = excelDt.Rows[gi]["EMP_NO"].ToString().Trim();
            if(!string.IsNullOrEmpty(empNo)) {
              // Single quotes are doubled for the Select filter syntax, so "O'B" is searched as
              // 'O''B'.
              DataRow[] drEmps = empMst.Select(("EMP_NO = '" + empNo.Replace("'", "''") + "'"));
              string workGroup;
              string empName;
              if((drEmps.Length != 0)) {
                workGroup = drEmps[0]["WORKGROUP"].ToString().Trim();
                empName = drEmps[0]["EMP_NAME"].ToString().Trim();
              }
              else {
                DataRow row = validDt.NewRow();
                row["EMP_NO"] = empNo;
                row["ERROR_MSG"] = (empNo + " could not be found.");
                validDt.Rows.Add(row);
                // An unknown employee gets one error row, and none of its cells are processed or
                // counted as success.
                continue;
              }
              bool succRow = true;
              // Column 0 is never read as a date column. Other columns are skipped when their date
              // cell is blank, when the upper-cased name satisfies Contain("EXCLUDE_"), or when
              // the name is EMP_NO.
              for(int gj = 1; (gj < excelDt.Columns.Count); gj++) {
                string rawDate = excelDt.Rows[0][gj].ToString().Trim();
                if((!string.IsNullOrEmpty(rawDate) && !excelDt.Columns[gj].ColumnName.ToUpper().Trim().Contain("EXCLUDE_") && !excelDt.Columns[gj].ColumnName.ToUpper().Trim().Equals("EMP_NO"))) {
                  DateTime forDate;
                  try  {
                    forDate = DateTime.Parse(rawDate);
                    // Unless CalEditBackDate is "1", a date not after the current moment is
                    // refused, and continue moves to the next column. A date-only value parses to
                    // midnight, so today's date is refused too.
                    if(TimeSheetToken.CalEditBackDate != "1" && DateTime.Now >= forDate) {
                      DataRow row1 = validDt.NewRow();
                      row1["EMP_NO"] = empNo;
                      row1["EMP_NAME"] = empName;
                      row1["DATE"] = forDate;
                      row1["ERROR_MSG"] = "Not allow to upload duty roster on today's date or earlier.";
                      validDt.Rows.Add(row1);
                      continue;
                    }
                  }
                  catch {
                    succRow = false;
                    DataRow row1 = validDt.NewRow();
                    row1["EMP_NO"] = empNo;
                    row1["EMP_NAME"] = empName;
                    // DateTime.Parse reads the text with the server's current culture, so the same
                    // cell can parse differently on another locale.
                    row1["ERROR_MSG"] = ("'" + rawDate + "' is invalid date.");
                    validDt.Rows.Add(row1);
                    continue;
                  }
                  Dictionary<string, object> dFields = new Dictionary<string, object>();
                  Dictionary<string, object> dCriteria = new Dictionary<string, object>{
                    {
                      "EMP_NO",
                      empNo
                    },
                    {
                      "DATE",
                      forDate
                    }
                  };
                  string shift = excelDt.Rows[gi][gj].ToString().Trim();
                  DataRow[] drShifts = shiftMst.Select(("WORKGROUP = '" + workGroup.Replace("'", "''") + "' AND SHIFT = '" + shift.Replace("'", "''") + "' "));
                  if((drShifts.Length != 0)) {
                    dFields.Add("GROUP_CODE", workGroup);
                    dFields.Add("SHIFT", shift);
                    // When CalSync is "1", the first matching shift's WORK_CODE is also written,
                    // but only if it is not blank.
                    if(TimeSheetToken.CalSync == "1") {
                      string workCode = drShifts[0]["WORK_CODE"].ToTrim();
                      if(!string.IsNullOrEmpty(workCode)) {
                        dFields.Add("WORKCODE", workCode);
                      }
                    }
                  }
                  else {
                    succRow = false;
                    DataRow row = validDt.NewRow();
                    row["EMP_NO"] = empNo;
                    row["EMP_NAME"] = empName;
                    row["DATE"] = forDate;
                    row["ERROR_MSG"] = ("'" + shift + "' is invalid shift code for employee no [" + empNo + "]");
                    validDt.Rows.Add(row);
                    continue;
                  }
                  // Update changes the calendar entry matching both EMP_NO and DATE. A negative
                  // count reports handler.ErrMsg, and zero means no entry exists for that day,
                  // reported as "No Record." rather than inserted.
                  int affectedRows = handler.Update(dFields, dCriteria);
                  if((affectedRows < 0)) {
                    DataRow row1 = validDt.NewRow();
                    row1["EMP_NO"] = empNo;
                    row1["EMP_NAME"] = empName;
                    row1["DATE"] = forDate;
                    row1["ERROR_MSG"] = handler.ErrMsg;
                    validDt.Rows.Add(row1);
                    succRow = false;
                  }
                  else if((affectedRows == 0)) {
                    DataRow row1 = validDt.NewRow();
                    row1["EMP_NO"] = empNo;
                    row1["EMP_NAME"] = empName;
                    row1["DATE"] = forDate;
                    row1["ERROR_MSG"] = "No Record.";
                    validDt.Rows.Add(row1);
                    succRow = false;
                  }
                  else {
                    DataRow row = modeDt.NewRow();
                    row["EMP_NO"] = empNo;
                    row["DATE"] = forDate;
                    modeDt.Rows.Add(row);
                  }
                }
              }
              // An employee reaches the success grid only when none of its cells failed a date
              // parse, shift lookup or update.
              if(succRow) {
                DataRow row = importDt.NewRow();
                row["EMP_NO"] = empNo;
                row["EMP_NAME"] = empName;
                importDt.Rows.Add(row);
              }
            }
          }
        }
        this.BindError(validDt);
        this.BindSuccess(importDt);
      }
    }
    protected void btnExportErr_Click(object sender, EventArgs e) {
      string company = this.Credential.Company;
      // The company printed on the export comes from the current year's PayPara1 table when it has
      // a COMPANY column and at least one row; otherwise it comes from the credential.
      DataTable dt = new PayPara1Handler(this.Credential).Get(DateTime.Now.Year.ToString());
      if((dt != null && dt.Columns.Contains("COMPANY") && dt.Rows.Count > 0)) {
        company = dt.Rows[0]["COMPANY"].ToTrim();
      }
      PageUtil.ExportGridViewToExcel("UploadErrors.xls", gvError, null, null, company, "Duty Upload Error");
    }
    /// <summary>
    /// Left empty so that rendering the error GridView for the Excel export does not throw for
    /// being outside a server form.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control) {
    }
    public void InitControls() {
      // The template is served straight from the xls folder, and TimeSheetToken.DutyUploadFile
      // overrides the default name when set.
      string fileName = (string.IsNullOrEmpty(TimeSheetToken.DutyUploadFile) ? "DutyRosterTemplate_Empty.xls" : TimeSheetToken.DutyUploadFile);
      // Returning false stops the button from posting back, and any window.open error is
      // swallowed.
      btnDownTemplate.OnClientClick = ("try { window.open('" + this.ResolveClientUrl("~/TimeSheet/Template/Import/xls/" + fileName) + "','_blank'); } catch(e){ } return false; ");
      ReportParam param = new ReportParam();
      param.Query.Module = "TimeSheet";
      param.Query.Value = "DutyRoster2";
      // The report link stays hidden unless a TimeSheet report with value DutyRoster2 is found.
      if(new Lorrerex.Solution.TimeSheet.Handlers.ReportHandler(this.Credential).Get(param).Rows.Count > 0) {
        string preUrl = "~/" + this.Credential.Module + "/Report.aspx";
        string referrer = "DutyUpload.aspx";
        string relUrl = string.Concat(new string[]{
          "role=",
          this.Credential.Role,
          "&v=DutyRoster2&referrer=",
          referrer
        });
        // The whole query string, role included, is AES-encrypted, so Report.aspx receives one
        // token in place of plain parameters.
        relUrl = EncryptUtil.AesEncrypt(relUrl);
        lnkReport.NavigateUrl = preUrl + "?" + relUrl;
        lnkReport.Visible = true;
      }
    }
    private static string ReplaceIllegalChars(string s) {
      return s.Replace("\"", "").Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "");
    }
    private void BindEmptyError() {
      this.gvError.DataSource = null;
      this.gvError.DataBind();
    }
    private void BindEmptySuccess() {
      this.gvSuccess.DataSource = null;
      this.gvSuccess.DataBind();
    }
    /// <summary>
    /// The export button is shown only for a non-empty error table; Page_Load hides it again on the
    /// next request.
    /// </summary>
    private void BindError(DataTable dt) {
      this.gvError.DataSource = dt;
      this.gvError.DataBind();
      if((dt != null && dt.Rows.Count > 0)) {
        this.btnExportErr.Visible = true;
      }
    }
    private void BindSuccess(DataTable dt) {
      this.gvSuccess.DataSource = dt;
      this.gvSuccess.DataBind();
    }
  }
}
