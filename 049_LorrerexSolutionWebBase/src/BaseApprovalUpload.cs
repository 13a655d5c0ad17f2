/*
 * Imports approval flows from an Excel sheet into an ASP.NET page, either per employee or, when
 * the query key group is 1, per approval group code. Page_Load picks the template file to offer
 * for download and fills the flow type, category and range lists by calling a controller type in
 * the module's web assembly through reflection. btnUpload_Click saves the upload to a temp folder,
 * reads Sheet1 into a DataSet and deletes the file. It then loads the valid employees or codes and
 * checks each row's approver columns before replacing that row's stored flow. Row errors go to a
 * grid while valid rows are still saved, so success is shown only when nothing failed.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;

#endregion

namespace Lorrerex.Solution.Web.Base
{
	public class BaseApprovalUpload : Approval.ApprovalBasePage
	{
        /// <summary>
        /// Page controls, matched by name to the server controls in the page markup; the category
        /// and range rows are shown or hidden as a whole through trCategory and trRange.
        /// </summary>
        protected Label lblStep1;
        protected Label lblStep2;
        protected Label lblStep3;
        protected Button btnDownTemplate;
        protected FileUpload fuUploads;
        protected Label lblFlow;
        protected DropDownList ddlFlowType;
        protected HtmlContainerControl trCategory;
        protected Label lblCategory;
        protected DropDownList ddlCategory;
        protected HtmlContainerControl trRange;
        protected Label lblRange;
        protected DropDownList ddlRange;
        protected Button btnUpload;
        protected GridView gvError;
        protected HtmlGenericControl dvError;

        /// <summary>
        /// Uploaded workbooks are saved here under a timestamped name and deleted again once Sheet1
        /// has been read.
        /// </summary>
        private const string UploadTempPath = "~/Upload/Temp/";
        /// <summary>
        /// Joined after the module folder to find module and company specific templates;
        /// MainTemplatePath is the fallback when neither exists.
        /// </summary>
        private const string TemplatePath = "/Template/Upload/xls/";
        private const string MainTemplatePath = "~/Template/Upload/xls/";

        /// <summary>
        /// Appended to AssemblyName to form the full type name of the controller whose FillDdl
        /// methods populate the drop-down lists.
        /// </summary>
        private const string ApprovalSetupControllerPartialName = ".Approval.ApprovalController";

        /// <summary>
        /// Names the assembly used for reflection calls, taken from ModuleEntity.WebBaseName for
        /// the credential's module; with no module it is empty, so the reflection calls get an
        /// empty assembly and type prefix.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Credential.Module))
                {
                    ModuleEntity module = new ModuleEntity()
                    {
                        Value = this.Credential.Module,
                    };

                    string name = module.WebBaseName;

                    return name;
                }

                return "";
            }
        }

        /// <summary>
        /// True only when the request carries group=1; this single flag switches template names,
        /// lookup source, key column, error texts and the manager that stores the flow.
        /// </summary>
        public bool IsApprovalGroup
        {
            get
            {              
                return this.RequestKeys["group"] == "1";
            }
        }

		protected void Page_Load(object sender, EventArgs e)
		{
            // The same location text is written to both the sign-in token and the credential, so
            // both report the upload screen under the same name.
            this.SignInToken.Location = (IsApprovalGroup ? "Upload Group Flow" : "Upload Flow");
            this.Credential.Location = (IsApprovalGroup ? "Upload Group Flow" : "Upload Flow");

            // Cleared on every request so a message from an earlier upload does not linger after a
            // later postback.
            dvError.InnerHtml = "";

            Control siteMapBar = FindSiteMapBar();

            if (siteMapBar != null)
            {
                siteMapBar.Visible = false;
            }

            // Template and lists are set up only on the first request; on postbacks the lists keep
            // their items and selections so btnUpload_Click can read them.
            if (!IsPostBack)
            {
                // A file name stored on the sign-in token takes precedence; ApprovalGroup.xls or
                // Approval.xls is used only when that token value is empty.
                string fileName = IsApprovalGroup ? (string.IsNullOrEmpty(this.SignInToken.UploadGroupFileName) ? "ApprovalGroup.xls" : this.SignInToken.UploadGroupFileName)
                                                  : (string.IsNullOrEmpty(this.SignInToken.UploadFileName) ? "Approval.xls" : this.SignInToken.UploadFileName);

                string templateUrl = ""; 

                // Lookup order is company folder first, then the module folder, then the shared
                // main template folder, which is used even if the file is not there.
                if (File.Exists(Server.MapPath(this.TemplateCompanyFolder(fileName))))
                {
                    templateUrl = this.TemplateCompanyFolder(fileName);
                }
                else if (File.Exists(Server.MapPath(this.TemplateModuleFolder(fileName))))
                {
                    templateUrl = this.TemplateModuleFolder(fileName);
                }
                else 
                {
                    templateUrl = MainTemplatePath + "/" + fileName;
                }

                // The button only opens the template in a new window on the client; returning
                // false cancels the postback, and any script error is swallowed.
                this.btnDownTemplate.OnClientClick = "try { window.open('" + this.ResolveClientUrl(templateUrl) + "','_blank'); } catch(e){ } return false; ";

                // Category and range visibility is decided inside their fill methods, so later
                // code can rely on trCategory and trRange being hidden when their lists are empty.
                this.FillDdlFlowType();
                this.FillDdlCategory();
                this.FillDdlRange();
            }

            // Set on every request because the first error grid column shows either a group code
            // or an employee number, depending on the mode.
            this.gvError.Columns[0].HeaderText = IsApprovalGroup ? "Code" : "Employee No";
		}

        /// <summary>
        /// Runs three stages that share isSuccess and dvError; each stage is skipped once an
        /// earlier one fails. A later message overwrites an earlier one, so the div shows the last
        /// failure found.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            bool isSuccess = true;

            DataSet ds = new DataSet();
            // Error styling is set up front and only swapped for the success class at the very
            // end.
            dvError.Attributes.Add("class", "err-message");

            string excelExtension = "";

            // Clears any error grid left from an earlier upload before validation starts.
            this.BindEmptyError();

            #region - Step 1 :: Get Excel File -

            if (!this.fuUploads.HasFile)
            {
                isSuccess = false;
                dvError.InnerHtml = "Please select a excel file.";
            }

            if (isSuccess)
            {
                
                //Check format
                excelExtension = Path.GetExtension(this.fuUploads.FileName);
                // The check compares in upper case, so .xls, .XLS and .Xlsx are all accepted.
                if (excelExtension != null)
                {
                    excelExtension = excelExtension.ToUpper();

                    if (excelExtension != ".XLS" && excelExtension != ".XLSX")
                    {
                        isSuccess = false;
                        dvError.InnerHtml = "Invalid File Format. Only .xls && .xlsx are allowed.";
                    }
                }
            }

            string folderPath = UploadTempPath.Replace("/Upload/xls/", "");
            string uploadPath = UploadTempPath.Replace("/xls/", "");
            // Name is the uploaded base name, an underscore, the local time as year-month-day
            // hours-minutes-seconds with month and day unpadded, then the upper-cased extension;
            // the timestamp keeps files saved in different seconds from overwriting each other.
            string fileName = Path.GetFileNameWithoutExtension(this.fuUploads.FileName) + "_" + DateTime.Now.ToString("yyyy-M-d HH-mm-ss") + excelExtension;
            // Built even when validation already failed, because the cleanup delete below uses it
            // regardless.
            string savePath = Server.MapPath(UploadTempPath) + fileName;
             
            if (isSuccess)
            {
                try
                {
                    // Each folder is created only if it is missing; any exception from the file
                    // system turns into a single failure message.
                    if (!Directory.Exists(Server.MapPath(folderPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(folderPath));
                    }

                    if (!Directory.Exists(Server.MapPath(uploadPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(uploadPath));
                    }

                    if (!Directory.Exists(Server.MapPath(UploadTempPath)))
                    {
                        Directory.CreateDirectory(Server.MapPath(UploadTempPath));
                    }

                }
                catch
                {
                    isSuccess = false;
                    dvError.InnerHtml = "Failed to create temporary file path.";
                }
            }

            if (isSuccess)
            {
                try
                {
                    //Save filestream to file path
                    this.fuUploads.SaveAs(savePath);
                }
                catch
                {
                    //Unable to save file
                    isSuccess = false;
                    dvError.InnerHtml = "File could not be saved.";
                }
            }

            if (isSuccess)
            {
                try
                {
                    // Only the sheet named Sheet1 is read; any other sheet name fails the load. The workbook is read
                    // through NPOI (ExcelReader): mono has no OLE DB Excel provider.
                    ds.Tables.Add(ExcelReader.GetSheet(savePath, "Sheet1$"));
                }
                catch
                {
                    isSuccess = false;
                    dvError.InnerHtml = "Could not load data from excel.";
                }
            }

            //Delete temp file
            try
            {
                // Runs whether or not the earlier steps worked; the sheet is already in the
                // DataSet by now, and errors are swallowed so cleanup never changes the result.
                File.Delete(savePath);
            }
            catch { }

            #endregion - Step 1 :: Get Excel File -

            #region - Step 2 :: Check if user code has data -

            DataTable dtEmps = new DataTable();
            // GetToken resolves a module-specific token by reflection; it runs before the success
            // check, so it is called even for uploads that already failed.
            BaseToken token = (BaseToken)this.GetToken();

            // Built in both modes because the group branch below and the group save in step 3 both
            // use it.
            ApprovalGroupManager manager = new ApprovalGroupManager(this.Credential, token, token.ApprovalGroup);

            if (isSuccess)
            {
                if (this.IsApprovalGroup)
                {
                    ApprovalGroupHandler groupHandler = new ApprovalGroupHandler(this.Credential);

                    // The group lookup is scoped by flow type, the token's approval group and a
                    // query code derived from the user's role and that flow type.
                    ApprovalItem item = new ApprovalItem()
                    {
                        FlowType = this.ddlFlowType.SelectedValue.Trim(),
                        Category = token.ApprovalGroup,
                        Query = new Role().GetRoleQueryCode(this.Credential.Role, this.ddlFlowType.SelectedValue.Trim())
                    };

                    // The returned table is searched later by its CODE column to accept or reject
                    // each sheet row.
                    dtEmps = manager.GetSetup(item);
                }
                else
                {
                    EmpHandler empHandler = new EmpHandler(this.Credential);
                    // Employees are looked up with the current time passed as the termination date
                    // query together with the role query.
                    EmpParam param = new EmpParam()
                    {
                        Field = EmpParam.Fields.EMP_NAME_TERMINATION_DATE_TERTIARY,
                        Query =
                        {
                            TerminationDate = DateTime.Now
                        }
                    };

                    RoleHandler roleHandler = new RoleHandler(this.Credential);
                    // The role record is looked up by flow, module, login id and role; its QUERY
                    // column limits which employees this user may set up.
                    RoleParam roleParam = new RoleParam()
                    {
                        Query =
                        {
                            Flow = this.ddlFlowType.SelectedValue.Trim(),
                            Module = this.Credential.Module.Trim(),
                            EmpNo = this.SignInToken.LoginId,
                            Role = this.Credential.Role
                        }
                    };

                    // The selected category, including the _Blank marker value, is passed to the
                    // role lookup only when the category row is shown and a value is selected.
                    if (this.trCategory.Visible && !string.IsNullOrEmpty(this.ddlCategory.SelectedValue.Trim()))
                    {
                        if (this.ddlCategory.SelectedValue.Trim() != "_Blank")
                        {
                            roleParam.Query.Category = this.ddlCategory.SelectedValue.Trim();
                        }

                        else
                        {
                            roleParam.Query.Category = "_Blank";
                        }
                    }

                    DataTable dtRole = roleHandler.Get(roleParam);
                    string query = "";

                    // Only the first matching role row is used; with no match the query stays
                    // empty and GetByRole receives an empty string.
                    if (dtRole != null && dtRole.Rows.Count > 0)
                    {
                        query = dtRole.Rows[0]["QUERY"].ToString().Trim();
                    }

                    // The result is searched later by its EMP_NO column to accept or reject each
                    // sheet row.
                    dtEmps = empHandler.GetByRole(this.Credential.Role, query, param);
                }
            }
            else
            {
                dtEmps = null;                
            }

            // An empty or missing lookup stops the upload, since no sheet row could match.
            if (isSuccess && (dtEmps == null || dtEmps.Rows.Count <= 0))
            {
                isSuccess = false;
                dvError.InnerHtml = IsApprovalGroup ? "Could not find valid codes." : "Could not find valid employees."; ;
            }

            #endregion - Step 2 :: Check if user code has data -

            #region - Step 3 :: Insert or Update -

            ActionManager actionManager = new ActionManager(this.Credential);

            if (isSuccess)
            {
                // The sheet is the only table added in step 1, so index 0 is Sheet1.
                DataTable dt = ds.Tables[0];
                DataTable dtError = new DataTable();

                // The error grid always uses EMP_NO for the key column, even in group mode, where
                // it holds the code.
                dtError.Columns.Add("EMP_NO");
                dtError.Columns.Add("ERROR_MSG");

                if (dt != null)
                {
                    bool isExistSupervisor = false;
                    bool isIncludeProfile = false;

                    //Check excel columns validation
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Column names are upper-cased in place so the later Contains and lookup
                        // checks match regardless of how the headers were typed.
                        string columnName = dt.Columns[i].ColumnName.ToUpper();
                        dt.Columns[i].ColumnName = columnName;

                        if (columnName.Contains("SUP"))
                        {
                            if (columnName.Split('_').Length == 2)
                            {
                                isExistSupervisor = true;
                            }
                        }

                        if (columnName.Contains("STAN"))
                        {
                            if (columnName.Split('_').Length == 3)
                            {
                                isExistSupervisor = true;
                            }
                        }

                        // When any column contains PROFILE, the flag is passed to the
                        // employee-mode DeleteFlow and written to the audit log.
                        if (columnName.Contains("PROFILE")) isIncludeProfile = true;
                    }

                    // Group mode needs a CODE column and employee mode an EMP column; each is
                    // checked by exact name after upper-casing.
                    if (this.IsApprovalGroup && !dt.Columns.Contains("CODE"))
                    {
                        isSuccess = false;
                        dvError.InnerHtml = "Code column is missing.";
                    }
                    else if (!this.IsApprovalGroup && !dt.Columns.Contains("EMP"))
                    {
                        isSuccess = false;
                        dvError.InnerHtml = "Employee no column is missing.";
                    }

                    if (!isExistSupervisor)
                    {
                        isSuccess = false;
                        dvError.InnerHtml = "There is no supervisor columns.";
                    }

                    if (isSuccess)
                    {
                        ApprovalManager managerApp = new ApprovalManager(this.Credential, null);

                        // Flow type defaults to null when the token's DefaultFlow is 1, otherwise
                        // to the lower-cased module name; a non-empty list selection overrides
                        // either default.
                        string flowType = token.DefaultFlow == "1" ? null : this.Credential.Module.ToLower();
                        string category = "";
                        string range = "";

                        if (!String.IsNullOrEmpty(this.ddlFlowType.SelectedValue))
                        {
                            flowType = this.ddlFlowType.SelectedValue.Trim();
                        }

                        // Category and range are read only from rows that are visible, so a hidden
                        // list always gives an empty string.
                        if (this.trCategory.Visible && !string.IsNullOrEmpty(this.ddlCategory.SelectedValue.Trim()))
                        {
                            category = this.ddlCategory.SelectedValue.Trim();
                        }

                        if (this.trRange.Visible && !string.IsNullOrEmpty(this.ddlRange.SelectedValue.Trim()))
                        {
                            range = this.ddlRange.SelectedValue.Trim();
                        }

                        //Insert by employee
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            //Skip Header
                            if (i == 0) continue;

                            // The key comes from CODE in group mode and EMP in employee mode, the
                            // same columns checked for above.
                            string empNo = this.IsApprovalGroup ? dt.Rows[i]["CODE"].ToTrim() : dt.Rows[i]["EMP"].ToTrim();
                            // Doubling single quotes escapes the value inside the DataTable.Select
                            // expression; for example, a key O'N becomes the filter EMP_NO =
                            // 'O''N'.
                            string filterValue = empNo.Replace("'", "''");
                            DataRow[] rows = this.IsApprovalGroup ? dtEmps.Select("CODE = '" + filterValue + "'") : dtEmps.Select("EMP_NO = '" + filterValue + "'");

                            // A blank key skips the row silently; a non-blank key not found in the
                            // lookup table is reported as invalid.
                            if (empNo == "" || rows == null || !rows.Any()) 
                            {
                                if (empNo != "")
                                {
                                    var newRow = dtError.NewRow();
                                    newRow["EMP_NO"] = empNo;
                                    newRow["ERROR_MSG"] = this.IsApprovalGroup ? "Invalid Code" : "Invalid Employee No";

                                    dtError.Rows.Add(newRow);

                                    isSuccess = false;
                                }

                                continue; 
                            }

                            List<Approver> supList = new List<Approver>();

                            //Add sup list for insert
                            for (int j = 0; j < dt.Columns.Count; j++)
                            {
                                string columnName = dt.Columns[j].ColumnName;

                                // A SUP cell may list several approvers separated by commas. Each
                                // gets the level from the column suffix and a SortNo counting up
                                // from 1; for SUP_2 holding E01, E07 that gives E01 at level 2
                                // sort 1 and E07 at level 2 sort 2.
                                if (columnName.Contains("SUP") && !string.IsNullOrEmpty(dt.Rows[i][columnName].ToTrim()))
                                {
                                    string[] columnSplitData = columnName.Split('_');

                                    if (columnSplitData.Length == 2)
                                    {
                                        try
                                        {
                                            // A non-numeric suffix throws here and the empty catch
                                            // drops the whole column for this row without an
                                            // error.
                                            int level = int.Parse(columnSplitData[1]);

                                            string[] supNos = dt.Rows[i][columnName].ToTrim().Split(',');
                                            int sort = 1;

                                            foreach (string supNo in supNos)
                                            {
                                                Approver approver = new Approver()
                                                {
                                                    Level = level,
                                                    EmpNo = supNo.ToTrim(),
                                                    SortNo = sort
                                                };

                                                supList.Add(approver);

                                                sort++;
                                            }
                                        }
                                        catch { }                                        
                                    }
                                }
                                else if (columnName.Contains("STAN") && !String.IsNullOrEmpty(dt.Rows[i][columnName].ToTrim()))
                                {
                                    string[] columnSplitData = columnName.Split('_');

                                    if (columnSplitData.Length == 3)
                                    {
                                        try
                                        {
                                            int fromLevel = int.Parse(columnSplitData[1]);
                                            int toLevel = int.Parse(columnSplitData[2]);

                                            string[] supNos = dt.Rows[i][columnName].ToTrim().Split(',');
                                            int sort = 1;

                                            foreach (string supNo in supNos)
                                            {
                                                Approver approver = new Approver()
                                                {
                                                    Level = fromLevel,
                                                    EmpNo = supNo.ToTrim(),
                                                    StandInLevel = toLevel,
                                                    SortNo = sort
                                                };

                                                supList.Add(approver);

                                                sort++;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                else if (columnName.Contains("PROFILE") && !String.IsNullOrEmpty(dt.Rows[i][columnName].ToString().Trim()))
                                {
                                    // A profile approver carries only a Code taken from the cell,
                                    // with no level or employee number.
                                    Approver approver = new Approver()
                                    {
                                        Code = dt.Rows[i][columnName].ToTrim()
                                    };

                                    supList.Add(approver);
                                }
                            }

                            // In employee mode a row is rejected when the employee appears among
                            // their own approvers, compared ignoring case; nothing is saved for
                            // that row.
                            if (!this.IsApprovalGroup)
                            {
                                if (supList.Count > 0)
                                {
                                    bool isError = false;

                                    foreach (Approver sup in supList)
                                    {
                                        if (sup.EmpNo.ToTrim().ToUpper().Equals(empNo.ToUpper()))
                                        {
                                            isError = true;
                                        }
                                    }

                                    if (isError)
                                    {
                                        var newRow = dtError.NewRow();
                                        newRow["EMP_NO"] = empNo;
                                        newRow["ERROR_MSG"] = "Employee is not allowed to be approver.";

                                        dtError.Rows.Add(newRow);

                                        isSuccess = false;
                                        continue;
                                    }
                                }
                            }


                            // A row whose approver cells are all blank or unparsable is reported,
                            // and the checks and save below are skipped because the list is empty.
                            if (supList.Count == 0)
                            {
                                var newRow = dtError.NewRow();
                                newRow["EMP_NO"] = empNo;
                                newRow["ERROR_MSG"] = "There is no approvers.";

                                dtError.Rows.Add(newRow);

                                isSuccess = false;
                            }

                            //Validate approval either hierarchy correct or not
                            if (supList.Count > 0)
                            {
                                bool isSuccessHierarchy = true;

                                int tmpMaximumLevel = supList.Max(a => a.Level);

                                var dicApprovalLevel = new Dictionary<string, string>();
                                var dicApprovalLevelEmpNo = new Dictionary<int, string>();

                                foreach (Approver obj in supList)
                                {
                                    // Approvers without an employee number, such as profile
                                    // entries, take no part in the level checks.
                                    if (String.IsNullOrEmpty(obj.EmpNo.ToTrim())) continue;

                                    if (!obj.StandInLevel.HasValue)
                                    {
                                        var approvalLevel = obj.Level.ToString();

                                        if (!dicApprovalLevel.ContainsKey(approvalLevel))
                                            dicApprovalLevel.Add(approvalLevel, approvalLevel);

                                        if (!dicApprovalLevelEmpNo.ContainsKey(obj.Level))
                                            dicApprovalLevelEmpNo.Add(obj.Level, obj.EmpNo);
                                    }
                                    else
                                    {
                                        var approvalLevel = obj.Level.ToString() + "-" + obj.StandInLevel.ToString();

                                        if (!dicApprovalLevel.ContainsKey(approvalLevel))
                                            dicApprovalLevel.Add(approvalLevel, approvalLevel);
                                    }
                                }

                                if (isSuccessHierarchy)
                                {

                                    // Compares only the first approver of each level with the
                                    // first approver of the next level; for example, SUP_1 = E01
                                    // and SUP_2 = E01, E03 fail, while SUP_2 = E03, E01 passes.
                                    foreach (var dic in dicApprovalLevelEmpNo)
                                    {
                                        int level = dic.Key;
                                        string empName = dic.Value.Trim();
                                        int nextLevel = level + 1;

                                        if (dicApprovalLevelEmpNo.ContainsKey(nextLevel))
                                        {
                                            string nextEmpName = dicApprovalLevelEmpNo[nextLevel].Trim();

                                            if (nextEmpName == empName)
                                            {
                                                isSuccessHierarchy = false;

                                                var newRow = dtError.NewRow();
                                                newRow["EMP_NO"] = empNo;
                                                newRow["ERROR_MSG"] = "Please do not set the same supervisor consecutively.[" + empName + "]";

                                                dtError.Rows.Add(newRow);

                                                isSuccess = false;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (isSuccessHierarchy)
                                {
                                    // Every plain level above 1 needs the level below it, so plain
                                    // levels must run 1, 2, 3 without gaps; levels 1 and 3 alone
                                    // fail because key 3 has no 2.
                                    foreach (KeyValuePair<string, string> kvp in dicApprovalLevel)
                                    {
                                        string key = kvp.Key;

                                        if (key.Contains("-"))
                                        {
                                            string[] splitLevel = key.Split('-');
                                            int fromLevel = int.Parse(splitLevel[0].Trim());
                                            int toLevel = int.Parse(splitLevel[1].Trim());

                                            if (toLevel.ToString().Trim().Equals("1"))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                string nextKey = fromLevel.ToString() + "-" + (toLevel - 1).ToString();

                                                if (!dicApprovalLevel.ContainsKey(nextKey))
                                                {
                                                    isSuccessHierarchy = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (key.Trim().Equals("1"))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                var nextKey = (int.Parse(key) - 1).ToString();

                                                if (!dicApprovalLevel.ContainsKey(nextKey))
                                                {
                                                    isSuccessHierarchy = false;
                                                }
                                            }
                                        }
                                    }

                                    // Reported once per row, however many keys broke the chain.
                                    if (!isSuccessHierarchy)
                                    {
                                        var newRow = dtError.NewRow();
                                        newRow["EMP_NO"] = empNo;
                                        newRow["ERROR_MSG"] = "Approvers are not continuous.";

                                        dtError.Rows.Add(newRow);

                                        isSuccess = false;
                                    }
                                }                          

                                if (isSuccessHierarchy)
                                {
                                    // The audit record starts with the flow type and category in
                                    // both modes; each mode then adds its own key fields.
                                    Dictionary<string, object> audLogParam = new Dictionary<string, object>()
                                    {
                                        { "Flow Type", flowType },
                                        { "Category", category }
                                    };

                                    if (this.IsApprovalGroup)
                                    {
                                        audLogParam.Add("Code", empNo);

                                        // The row's existing flow is deleted first and the new
                                        // approvers are inserted only when the delete does not
                                        // return -1. The delete receives the category as selected,
                                        // while the insert turns _Blank into an empty string.
                                        if (manager.DeleteFlow(empNo, this.Credential.Module, flowType, category) != -1)
                                        {
                                            //Insert
                                            foreach (Approver approver in supList)
                                            {
                                                // Entries with neither an employee number nor a code
                                                // are not stored.
                                                if (string.IsNullOrEmpty(approver.EmpNo.ToTrim()) && string.IsNullOrEmpty(approver.Code.ToTrim()))
                                                    continue;

                                                manager.InsertByApprover(empNo, approver, this.Credential.Module, flowType, category == "_Blank" ? "" : category);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        audLogParam.Add("Emp No", empNo);
                                        audLogParam.Add("Include Profile", isIncludeProfile);
                                        audLogParam.Add("Range", range);

                                        // Employee mode also passes the profile flag and range to
                                        // the delete, and the range to each insert.
                                        if (managerApp.DeleteFlow(empNo, this.Credential.Module, flowType, category, isIncludeProfile, range) != -1)
                                        {
                                            //Insert
                                            foreach (Approver approver in supList)
                                            {
                                                if (string.IsNullOrEmpty(approver.EmpNo.ToTrim()) && string.IsNullOrEmpty(approver.Code.ToTrim()))
                                                    continue;

                                                managerApp.InsertByApprover(empNo, approver, this.Credential.Module, flowType, category == "_Blank" ? "" : category, range);
                                            }
                                        }
                                    }

                                    //Add audit log
                                    actionManager.Insert("Upload Flow", audLogParam);
                                }
                            }
                        }
                    }
                }


                // Bound even when empty, so a fully valid upload shows an empty grid.
                this.BindError(dtError);
            }

            #endregion - Step 3 :: Insert or Update -

            // Success is shown only when no stage and no row set isSuccess false; otherwise the
            // last failure message stays in the div.
            if (isSuccess)
            {
                dvError.Attributes.Add("class", "success-msg");
                dvError.InnerHtml = "Successfully uploaded.";
            }
        }

        /// <summary>
        /// Company template path: the module folder, the template folder, the company name, then
        /// the file name.
        /// </summary>
        private string TemplateCompanyFolder(string fileName)
        {
            return "~/" + Credential.Module.Trim() + TemplatePath + "/" + Credential.Company + "/" + fileName;
        }

        /// <summary>
        /// Module-level template path, checked when no company-specific template exists.
        /// </summary>
        private string TemplateModuleFolder(string fileName)
        {
            return "~/" + Credential.Module.Trim() + TemplatePath + "/" + fileName;
        }

        private void BindError(DataTable dt)
        {
            gvError.DataSource = dt;
            gvError.DataBind();
        }

        private void BindEmptyError()
        {
            gvError.DataSource = null;
            gvError.DataBind();
        }

        #region FillDdlFlowType

        /// <summary>
        /// The list is cleared and then filled by the controller's FillDdlFlowType method in the
        /// module assembly.
        /// </summary>
        private void FillDdlFlowType()
        {
            this.ddlFlowType.Items.Clear();
            this.InvokeFillDropDown(this.ddlFlowType, "FillDdlFlowType");
        }

        #endregion

        #region FillDdlCategory

        /// <summary>
        /// Shows the category row only when the controller added at least one item; btnUpload_Click
        /// reads the category only while this row is visible.
        /// </summary>
        private void FillDdlCategory()
        {
            this.ddlCategory.Items.Clear();
            this.InvokeFillDropDown(this.ddlCategory, "FillDdlCategory");

            if (this.ddlCategory.Items.Count > 0)
            {
                this.trCategory.Visible = true;
            }
            else
            {
                this.trCategory.Visible = false;
            }
        }

        #endregion FillDdlCategory

        #region FillDdlRange

        /// <summary>
        /// Same visibility rule as the category list, applied to the range row.
        /// </summary>
        private void FillDdlRange()
        {
            this.ddlRange.Items.Clear();
            this.InvokeFillDropDown(this.ddlRange, "FillDdlRange");

            this.trRange.Visible = this.ddlRange.Items.Count > 0;
        }

        #endregion 

        #region InvokeFillDropDown

        /// <summary>
        /// Calls the named controller method with the credential and the list; a null or false
        /// result clears the list, so any items it added before failing are dropped.
        /// </summary>
        private void InvokeFillDropDown(DropDownList ddl, string method)
        {
            object objResult = this.InvokeToMethod(new object[] { Credential, ddl }, ApprovalSetupControllerPartialName, method);

            if (objResult == null || !(bool)objResult)
            {
                ddl.Items.Clear();
            }
        }

        #endregion

        #region InvokeToMethod

        /// <summary>
        /// The assembly name is used both as the assembly to load from and as the type name prefix,
        /// so the controller must live in a namespace that starts with the assembly name.
        /// </summary>
        private object InvokeToMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        #endregion

        #region GetType

        /// <summary>
        /// Tries Type.GetType first, then each assembly loaded in the current AppDomain in turn,
        /// and returns the first match or null when none has the type.
        /// </summary>
        public static Type GetType(string typeName)
        {
            var type = Type.GetType(typeName);

            if (type != null) return type;

            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(typeName);

                if (type != null)
                    return type;
            }

            return null;
        }

        #endregion

        #region GetToken
        /// <summary>
        /// Builds the module's BaseHandler with the credential and returns its token property.
        /// ePayroll and Claim handlers sit in a .Business namespace, so Claim resolves to
        /// Lorrerex.Solution.Claim.Business.Handlers.BaseHandler. The property name uses the module
        /// without the suffix, such as ClaimToken, and btnUpload_Click casts the result to
        /// BaseToken.
        /// </summary>
        public object GetToken()
        {
            string module = this.SignInToken.Module;

            if (this.SignInToken.Module == "ePayroll" || this.SignInToken.Module == "Claim")
                module += ".Business";

            Type sType = GetType(String.Format("Lorrerex.Solution.{0}.Handlers.BaseHandler", module));

            object objClassInstance = Activator.CreateInstance(sType, new Shared.Tokens.CredentialToken[] { this.Credential });
            PropertyInfo pInfo = objClassInstance.GetType().GetProperty(this.SignInToken.Module + "Token");

            Object objPropertyValue = pInfo.GetValue(objClassInstance, null);

            return objPropertyValue;
        }
        #endregion
    }
}
