/*
 * Imports attendance timing for a date range and a chosen set of employees. It works in one of two
 * ways. In the first, an uploaded raw file is parsed by a RawManager that is loaded by reflection
 * and configured from a template's parameter rows. In the second, an import, generate or reprocess
 * job runs one employee per postback. btnImport_Click saves the employee list in
 * ViewState["Employee"] and resets the hidden fields, and each later btnRun postback uses hidIndex
 * as a cursor into that list. hidRun and hidUpload record whether a run is in progress and whether
 * an upload has finished, and are kept on the page between requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Controllers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    /// <summary>
    /// Page base class whose protected control fields are bound to the markup by name; ddlGrouping,
    /// Handler, TimeSheetToken, Credential and IsWeb2 come from BasePage.
    /// </summary>
    public class BaseImportTiming : BasePage
    {
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected Button btnImport, btnUpload, btnRun;
        protected DropDownList ddlActionType, ddlTemplate;
        protected HiddenField hidIndex, hidUpload, hidRun;
        protected HtmlContainerControl trUpload, trTemplate;
        protected HtmlGenericControl divProgressBar;
        protected HtmlInputFile customFile;
        protected Label lblStatus;

        /// <summary>
        /// Uses the selected employees, falling back to the unselected list only when the selected
        /// list is null; an empty selected list is returned as it is.
        /// </summary>
        protected List<string> Employees
        {
            get
            {
                return ddlGrouping.FilterItem.EmpSelectedValues ?? ddlGrouping.FilterItem.EmpUnSelectedValues;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Postbacks raised by btnImport or btnRun skip the base OnInit, so these progress
            // requests bypass whatever it does, while the grouping setup below still runs on every
            // request.
            if (Request.Params["__EVENTTARGET"] != btnImport.ClientID && Request.Params["__EVENTTARGET"] != btnRun.ClientID)
                base.OnInit(e);

            // The grouping control is configured on every request, before Page_Load calls
            // IsPostBackGrouping and BindEmpLookUp on it.
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("importTiming", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            this.GetEmpSearch(ddlGrouping, "importTiming");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                FillDdlActionType();
                FillDdlTemplate();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                    ddlGrouping.BindEmpLookUp();

                // Import and run postbacks are routed here by __EVENTTARGET, and the handlers are
                // called directly; btnImport_Click receives btnRun as sender but never reads it.
                if (Request.Params["__EVENTTARGET"] == btnImport.ClientID)
                    btnImport_Click(btnRun, e);
                else if (Request.Params["__EVENTTARGET"] == btnRun.ClientID)
                    btnRun_Click(btnRun, e);
            }
        }

        protected void ddlActionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enum.Parse throws if the selected value is not a name or number of ImportTypeValue.
            var importType = (ImportManager.ImportTypeValue) Enum.Parse(typeof (ImportManager.ImportTypeValue), ddlActionType.SelectedValue);

            // Resets to the default layout with the upload and template rows hidden and the import
            // button shown; only Raw swaps in the upload button and rows.
            lblStatus.Text = "";
            trUpload.Visible = false;
            trTemplate.Visible = false;
            btnUpload.Style["display"] = "none";
            btnImport.Style["display"] = "";

            switch (importType)
            {
                case ImportManager.ImportTypeValue.Raw:
                    btnImport.Style["display"] = "none";
                    btnUpload.Style["display"] = "";

                    trUpload.Visible = true;
                    trTemplate.Visible = true;
                    break;
                case ImportManager.ImportTypeValue.Face2Face:
                    btnImport.Text = "Import";
                    break;
                case ImportManager.ImportTypeValue.Timesheet:
                    btnImport.Text = "Generate";
                    break;
                case ImportManager.ImportTypeValue.DailySummary:
                case ImportManager.ImportTypeValue.Release:
                    btnImport.Text = "ReProcess";
                    break;
                default:
                    btnImport.Text = "Misconfigure";
                    break;
            }
        }

        protected void btnHidden_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The relative upload folders are resolved against the application with Server.MapPath
        /// before any file is saved.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            const string rawDir = "upload/raw";
            const string targetDir = "upload/target";
            const string logDir = "upload/log";

            // A template must be chosen, because its name selects the parameter rows that
            // configure the raw parser.
            if (string.IsNullOrEmpty(ddlTemplate.SelectedValue.ToTrim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Template"));
                return;
            }

            if (customFile.PostedFile != null && customFile.PostedFile.ContentLength > 0)
            {
                var extension = string.Empty;
                var dir = Server.MapPath(rawDir);
                var targetPath = Server.MapPath(targetDir);
                var logPath = Server.MapPath(logDir);
                // The saved file gets a random 32-hex-digit name ("N" format) with no extension
                // until the configured one is appended below.
                var fileName = Path.Combine(dir, Guid.NewGuid().ToString("N"));
                // BATCH_NO is the default field for matching raw records to employees; a
                // raw_map_field row replaces it.
                var updateField = "BATCH_NO";
                var configure = new Solution.Shared.Managers.RawManager.Configure()
                {
                    RawMapField = updateField
                };
                var templateName = string.IsNullOrEmpty(ddlTemplate.SelectedValue.Trim()) ? "_Blank" : ddlTemplate.SelectedValue.Trim();
                var source = "TimeSheet";

                // Reads the raw parameter rows for this template and copies VALUE1 of each known
                // CODE into the configuration; unknown codes are ignored, and if a code appears
                // twice the later row wins.
                foreach (DataRow dr in BaseHandler.Get<Solution.Shared.Entities.ParamEntity>(new ParamParam
                {
                    Query = { Module = "TimeSheet", Value2 = templateName, Category = "raw" }
                }).Rows)
                {
                    switch (dr["CODE"].ToTrim())
                    {
                        case "raw_extension":
                            extension = dr["VALUE1"].ToTrim();
                            // VALUE3 picks the assembly suffix; for example, VALUE3 "Abc" gives
                            // source "TimeSheet.Abc" and type
                            // "Lorrerex.Solution.TimeSheet.Abc.Managers.RawManager".
                            if (!string.IsNullOrEmpty(dr["VALUE3"].ToTrim()))
                                source = string.Format("TimeSheet.{0}", dr["VALUE3"].ToTrim());
                            break;
                        case "skip_first_line":
                            configure.SkipFirstLine = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_format":
                            configure.RawFormat = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_separator":
                            configure.RawSeparator = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_date_format":
                            configure.RawDateFormat = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_time_format":
                            configure.RawTimeFormat = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_map_field":
                            configure.RawMapField = dr["VALUE1"].ToTrim();
                            break;
                        case "raw_key":
                            configure.RawKey = dr["VALUE1"].ToTrim();
                            break;
                    }
                }

                // The manager is created by reflection with Credential as its only constructor
                // argument. It is held as dynamic so that ImportFile and UpdateEmptyEmployee bind
                // at run time. The assignment to the typed ip fails at run time if the loaded type
                // cannot be converted to RawManager.
                dynamic ipObject = Misc.Utils.ReflectionUtilSingleton.Instance.CreateInstance(string.Format("Lorrerex.Solution.{0}", source),
                    string.Format("Lorrerex.Solution.{0}.Managers.RawManager", source), new object[] { Credential });
                Solution.TimeSheet.Managers.RawManager ip = ipObject;

                ip.Config = configure;
                // Leading dots are trimmed, so an extension of ".csv" or "csv" both give
                // "<guid>.csv".
                if (!string.IsNullOrEmpty(extension))
                    fileName += "." + extension.TrimStart('.');
                customFile.PostedFile.SaveAs(fileName);

                // The map field is added after EMP_NAME unless it is EMP_NO, which the list
                // already has; for example, BATCH_NO gives
                // "ID,EMP_NO,EMP_NAME,BATCH_NO,HIRED_DATE,...".
                var empField = configure.RawMapField + ",";
                if (configure.RawMapField == "EMP_NO")
                    empField = string.Empty;

                var customField = "ID,EMP_NO,EMP_NAME," + empField + "HIRED_DATE,TERMINATION_DATE,EMAIL_AC_NO,PAY_TYPE,WORKGROUP,PATTERN_CODE, \n";
                customField += "COMPANY_CODE,DEPARTMENT_CODE,SECTION_CODE,DIVISION_CODE,BRANCH_CODE,COST_CENTRE_CODE,CLASSIFICATION_CODE,JOB_GRADE_CODE,CATEGORY_CODE,OCCUPATION_CODE,LOCATION_CODE \n";
                // The employee lookup passes the end date as its TerminationDate query, and the
                // column list built above is sent as its custom field list.
                var ep = new EmpParam { Field = EmpParam.Fields.Simple, Query = { TerminationDate = Lorrerex.Misc.Extensions.ToDateTime(dpEndDate.Text) } };
                ep.Column.CustomField = customField;
                var ed = new BaseHandler(Credential).Get<Solution.Shared.Entities.EmpEntity>(ep);

                // The comparison is exact and case-sensitive against the configured extension; a
                // match converts the DBF into a text file under the target folder, and that file
                // path replaces fileName.
                if (extension == "dbf")
                    fileName = Solution.Shared.Managers.RawManager.ConvertDbfToText(fileName, targetPath);

                // The file is parsed with the page's start and end dates, the signed-in company
                // and the employee table built above.
                ipObject.ImportFile("", fileName, targetPath, logPath, SignInToken.Company, "1",
                    Misc.Extensions.ToDateTime(dpStartDate.Text), Misc.Extensions.ToDateTime(dpEndDate.Text), ed);

                // Runs after the file import, over the same date range and map field.
                ipObject.UpdateEmptyEmployee(Lorrerex.Misc.Extensions.ToDateTime(dpStartDate.Text), Lorrerex.Misc.Extensions.ToDateTime(dpEndDate.Text), configure.RawMapField);
                // Flags on the page that the upload has finished.
                hidUpload.Value = "1";
            }
            else
            {
                lblStatus.Text = "Please select the raw file.";
            }
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            // Stops before anything is stored when the grouping yields no employees, and dismisses
            // the client wait overlay so the page becomes usable again.
            if (Employees == null || Employees.Count == 0)
            {
                lblStatus.Text = "No employee to be processed.";

                // IsWeb2 selects which overlay script is sent: the blockUI version or the modal
                // version.
                if (!IsWeb2)
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), "HideBlockUI",
                        " try{ $.unblockUI(); } catch(e) { alert(e); } ", true);
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, GetType(), "HideWaitBlock",
                    " try{ $('#divBlockUi').modal('hide'); } catch(e) { alert(e); } ", true);
                }
                return;
            }

            // The list is kept in ViewState because every later btnRun postback reads it from
            // there and not from the grouping control.
            this.ViewState["Employee"] = Employees;

            // Unless blank batch numbers are allowed, only employees found by the "_NotBlank"
            // batch query are kept, and the list is replaced by their trimmed EMP_NO values.
            if (TimeSheetToken.ImportBlankBatchNo != "1")
            {
                var code = new QueryItem
                {
                    FlowType = "timesheet",
                    Employees = string.Join(",", Employees),
                    BatchNo = "_NotBlank",
                };
                var dt = new EmpManager(Credential).Get(code);

                if (dt.Rows.Count == 0)
                {
                    lblStatus.Text = "No employee (with Card No) to be processed.";

                    if (!IsWeb2)
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideBlockUI",
                            " try{ $.unblockUI(); } catch(e) { alert(e); } ", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideWaitBlock",
                        " try{ $('#divBlockUi').modal('hide'); } catch(e) { alert(e); } ", true);
                    }
                    return;
                }
                
                this.ViewState["Employee"] = dt.AsEnumerable().Select(row => row.Field<string>("EMP_NO").ToTrim()).ToList();
            }

            // A cursor of -1 makes the first btnRun call only set up the progress display, without
            // importing anyone.
            hidUpload.Value = "0";
            hidRun.Value = "1";
            hidIndex.Value = "-1";

            // Called directly with null arguments, which btnRun_Click never reads.
            btnRun_Click(null, null);
        }

        protected void btnRun_Click(object sender, EventArgs e)
        {
            // Relies on btnImport_Click having stored the list earlier in this page's ViewState.
            var employees = (List<string>)this.ViewState["Employee"];
            // The configuration is rebuilt from the date pickers and token flags on every step, so
            // each employee is imported with the same settings.
            var configuration = new ImportManager.Configure
            {
                DateFrom = Misc.Extensions.ToDateTime(dpStartDate.Text),
                DateTo = Misc.Extensions.ToDateTime(dpEndDate.Text),
                ImportType = (ImportManager.ImportTypeValue)Enum.Parse(typeof(ImportManager.ImportTypeValue), ddlActionType.SelectedValue),
                ImportJob = TimeSheetToken.ImportJob == "1",
                ImportBreak = !string.IsNullOrEmpty(TimeSheetToken.ImportMeal),

                ReadShift = TimeSheetToken.ReadShift == "1",
                ReadInOutIndicator = TimeSheetToken.ReadInOutIndicator == "1",
                InIndicator = TimeSheetToken.InIndicator,
                OutIndicator = TimeSheetToken.OutIndicator,
                BreakInIndicator = TimeSheetToken.BreakInIndicator,
                BreakOutIndicator = TimeSheetToken.BreakOutIndicator,
                TimePair = TimeSheetToken.RawTimePair == "1"
            };
            // LoadDll returns the manager that is actually used, cast to IImportManager.
            var management = (IImportManager)new ImportManager(Credential, configuration).LoadDll(Credential, configuration);
            var employeeCount = Convert.ToInt16(hidIndex.Value);
            var totalEmployee = employees.Count;
            var pc = 0;

            // Each call moves one step. Index -1 moves to 0 with no import. An index in range
            // imports that employee and advances. Reaching the total finishes the run. With 3
            // employees: call 1 shows "1/3" with pc 0; call 2 imports employee 0 and shows "2/3"
            // with pc 50 (1/2*100); call 3 imports employee 1 with pc 100; call 4 imports employee
            // 2 and completes.
            if (employeeCount == -1)
            {
                divProgressBar.Style["background-image"] = "../Images/pbar.gif";

                employeeCount++;

                hidIndex.Value = employeeCount.ToString(CultureInfo.InvariantCulture);
                // Shows the next employee to be processed, counted from 1.
                lblStatus.Text = string.Format("Processing Employee {0}/{1} ({2})", employeeCount + 1, totalEmployee, employees.ElementAt(employeeCount));
                pc = (int)Math.Round((double)employeeCount / (totalEmployee - 1) * 100, 2);
            }
            else if (employeeCount < totalEmployee)
            {
                try
                {
                    management.Import(employees.ElementAt(employeeCount));
                }
                catch (Exception ex)
                {
                    var ce = ex as CustomException;
                    var message = ce != null ? ce.Message : ex.Message;

                    divProgressBar.Style["background-image"] = "";
                    lblStatus.Text = string.Format("Error at employee {0}/{1} ({2}). {3}", employeeCount + 1, totalEmployee, employees.ElementAt(employeeCount), message);
                    // hidIndex is not advanced on failure, so a later btnRun postback retries the
                    // same employee.
                    hidRun.Value = "0";

                    if (!IsWeb2)
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideBlockUI",
                            " try{ $.unblockUI(); } catch(e) { alert(e); } ", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideWaitBlock",
                        " try{ $('#divBlockUi').modal('hide'); } catch(e) { alert(e); } ", true);
                    }
                    return;
                }

                employeeCount++;

                hidIndex.Value = employeeCount.ToString(CultureInfo.InvariantCulture);

                // Finishes the run once every employee is imported: terminated records in the
                // range are deleted, auditing is switched off, and one action entry is logged with
                // the employee list and dates.
                if (employeeCount == totalEmployee)
                {
                    management.DeleteTerminated(Lorrerex.Misc.Extensions.ToDateTime(dpStartDate.Text), Lorrerex.Misc.Extensions.ToDateTime(dpEndDate.Text), true);

                    // Set before the ActionManager insert, so it is already in effect for that
                    // insert.
                    Credential.AuditOff = true;

                    var additionalDetails = new Dictionary<string, object>
                    {
                        {"Employee", string.Join(", ", employees.ToArray())},
                        {"From Date", Lorrerex.Misc.Extensions.ToDateTime(dpStartDate.Text)},
                        {"To Date", Lorrerex.Misc.Extensions.ToDateTime(dpEndDate.Text)}
                    };
                    var action = new ActionManager(Credential);
                    action.Insert(ddlActionType.SelectedValue, additionalDetails);

                    divProgressBar.Style["background-image"] = "";
                    lblStatus.Text = "Process Completed.";
                    hidRun.Value = "0";
                    pc = 100;

                    if (!IsWeb2)
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideBlockUI",
                            " try{ $.unblockUI(); } catch(e) { alert(e); } ", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "HideWaitBlock",
                        " try{ $('#divBlockUi').modal('hide'); } catch(e) { alert(e); } ", true);
                    }
                }
                else
                {
                    // Percentage divides by totalEmployee - 1, so the bar reaches 100% when the
                    // last employee is shown, before that employee's import has run.
                    lblStatus.Text = string.Format("Processing Employee {0}/{1} ({2})", employeeCount + 1, totalEmployee, employees.ElementAt(employeeCount));
                    pc = (int)Math.Round((double)employeeCount / (totalEmployee - 1) * 100, 2);
                }
            }
            // Applied on every path; if the cursor is already at or past the total on entry,
            // neither branch runs and the bar is reset to 0%.
            divProgressBar.Style["width"] = pc.ToString(CultureInfo.InvariantCulture) + "%";
        }

        protected void InitControls()
        {
            // Defaults to the signed-in year and month, from its first to its last day, unless
            // DateFrom or DateTo are set.
            var cDateYear = Misc.Extensions.ToInt(SignInToken.Year);       
            var cDateMonth = Misc.Extensions.ToInt(SignInToken.Month);
            var cDate = new DateTime(cDateYear, cDateMonth, 1);
            var startDate = DateFrom ?? cDate;
            var endDate = DateTo ?? Misc.Utils.DateUtil.GetMonthLastDate(cDate);

            // Query values take priority over the defaults, and Period takes priority over
            // StartDate and EndDate.
            var qsStartDate = RequestKeys["StartDate"];
            var qsEndDate = RequestKeys["EndDate"];
            var qsPeriod = RequestKeys["Period"];

            if (qsStartDate != null && !string.IsNullOrEmpty(qsStartDate))
                startDate = Misc.Extensions.ToDateTime(qsStartDate);
            if (qsEndDate != null && !string.IsNullOrEmpty(qsEndDate))
                endDate = Misc.Extensions.ToDateTime(qsEndDate);

            if (qsPeriod != null && !string.IsNullOrEmpty(qsPeriod))
            {
                // Period is read as four year digits followed by two month digits; a shorter or
                // non-numeric value throws.
                cDateYear = Convert.ToInt32(qsPeriod.Substring(0, 4));
                cDateMonth = Convert.ToInt32(qsPeriod.Substring(4, 2));

                cDate = new DateTime(cDateYear, cDateMonth, 1);
                startDate = cDate;
                endDate = Misc.Utils.DateUtil.GetMonthLastDate(cDate);
            }

            // Written as dd/MM/yyyy; the handlers read these texts back through ToDateTime.
            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        private void FillDdlActionType()
        {
            // At most one action is offered, taken from the token, with the description preferred
            // over the code; if ImportType is empty, the list stays empty.
            if (!string.IsNullOrEmpty(TimeSheetToken.ImportType))
            {
                var li = new ListItem(!string.IsNullOrEmpty(TimeSheetToken.ImportTypeDesc) ? TimeSheetToken.ImportTypeDesc : TimeSheetToken.ImportType, TimeSheetToken.ImportType);
                ddlActionType.Items.Add(li);
            }
        }

        private void FillDdlTemplate()
        {
            var param = new ParamParam
            {
                Query =
                {
                    Module = "TimeSheet",
                    Category = "raw"
                }
            };
            // The current selection is captured before the list is cleared so it can be restored
            // afterwards; ListItem equality compares text and value.
            var selected = ddlTemplate.SelectedItem;
            // The templates are the distinct Value2 values of the raw parameter rows, in sorted
            // order; null values are skipped and the rest are trimmed.
            var items = new ParamHandler(Credential).GetEntities<Solution.Shared.Entities.ParamEntity>(param).OrderBy(value => value.Value2)
                         .Select(value => value.Value2).Distinct();

            ddlTemplate.Items.Clear();

            foreach (var item in items)
            {
                if (item == null) continue;

                var res = item.Trim();
                ddlTemplate.Items.Add(new ListItem(res, res));
            }

            // With no templates the list stays empty and nothing is selected.
            if (ddlTemplate.Items.Count <= 0) return;

            if (ddlTemplate.Items.Contains(selected))
                ddlTemplate.SelectedValue = selected.Value;
            else
                ddlTemplate.SelectedIndex = 0;
        }
    }
}
