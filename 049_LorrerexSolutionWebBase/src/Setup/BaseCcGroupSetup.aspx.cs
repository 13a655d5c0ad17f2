/*
 * Runs a setup page for the CC lists attached to a selected employee: which addresses or
 * colleagues get copied, under which code, and with which Apply and Approve flags. The grouping
 * filter in Page_Init and Page_Load supplies the employee selection, and BindData turns it into
 * grid rows through GetData and the employee name lookup. GridViewRowBound fills each bound row,
 * including the editable row's dropdowns. The hidMode and hidTemp* hidden fields carry the add,
 * edit or idle state and the edit row's pending choices across postbacks. The row events validate
 * input and call CcGroupHandler to insert, update or delete records, then rebind.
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
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base.Setup
{
    public partial class BaseCcGroupSetup : BasePage
    {
        /// <summary>
        /// Zero-based positions of the Company and Apply columns in gvccGroup, used to show or hide
        /// them; they must match the column order in the page markup.
        /// </summary>
        private struct ColumnIndex
        {
            public static int Company = 3;
            public static int Apply = 6;
        }

        /// <summary>
        /// Builds the assembly name used by InvokeFillDropDown for reflection: the FullName of a
        /// ModuleEntity built from the sign-in module, with ".Business" appended for two specific
        /// module values, or an empty string when no module is signed in.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!String.IsNullOrEmpty(SignInToken.Module))
                {
                    var m = new ModuleEntity { Value = SignInToken.Module };
                    string assembly = m.FullName;

                    if (SignInToken.Module == "ePayroll" || SignInToken.Module == "Claim")
                        assembly += ".Business";

                    return assembly;
                }

                return "";
            }
        }

        /// <summary>
        /// Configures the grouping filter during Init, so its settings are in place before postback
        /// data and the Load handlers use it.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e){
            string module = RequestKeys["module"];
            // The flow type is the "flow" request key when given; otherwise it is the lower-cased
            // module key.
            string flowType = !String.IsNullOrEmpty(RequestKeys["flow"]) ? RequestKeys["flow"] : module.ToLower();

            if (!String.IsNullOrEmpty(module))
            {
                ddlGrouping.ModuleToken = ModuleToken;
                ddlGrouping.FlowType = flowType;
                // Grouping settings are fetched for the "CcGroupSetup" screen of the requested
                // module.
                ddlGrouping.MapFieldGroupingSetting = new BaseHandler(Credential).GetGrouping(ModuleToken, module, "CcGroupSetup", true);

                // When employee numbers are hidden, the lookup shows the value alone ("{0}") and
                // sorting is turned off.
                if (ModuleToken.HidEmpNo == "1")
                {
                    ddlGrouping.EmpLookUpTextFormat = "{0}";
                    ddlGrouping.EmpLookUpEnableSorting = false;
                }
            }
        }

        /// <summary>
        /// The first request loads the report definition and binds the grid. On postbacks the grid
        /// is rebound only when the grouping filter, the employee lookup, or a control whose event
        /// source id contains ddlCompany or ddlEmployee raised the postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                CreateReport();
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    // A grouping change must refresh the employee lookup before BindData, because
                    // the grid reads the lookup's selection.
                    ddlGrouping.BindEmpLookUp();
                    BindData();
                }
                else if (ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
                if (Request.Params[postEventSourceID].Contain("ddlCompany") || Request.Params[postEventSourceID].Contain("ddlEmployee"))
                {
                    BindData();
                }
            }

            // This runs after any rebind above, so rows bound during this load still see the
            // values the client script saved; the reset only affects binds later in the request,
            // which then start with the sign-in company and empty CC and code.
            if (hidMode.Value == "ADD")
            {
                hidTempCompany.Value = Credential.Company;
                hidTempCcTo.Value = "";
                hidTempCcOther.Value = "";
                hidTempCode.Value = "";
            }
        }

        /// <summary>
        /// Joins the filter's selected employee values with commas, for example {"E01","E02"} gives
        /// "E01,E02". A null selection gives "NAN", so only an empty selection produces the empty
        /// string that BindData and RowUpdating test for.
        /// </summary>
        protected string SelectedEmployees
        {
            get
            {
                var selectedEmps = ddlGrouping.FilterItem.EmpSelectedValues;
                return selectedEmps == null ? "NAN" : string.Join(",", selectedEmps);
            }
        }

        #region Methods

        private void InitControls()
        {
            
        }
        
        /// <summary>
        /// Fills the company list using a root credential and the configured include, exclude and
        /// database keys. Only the first code that matches the sign-in company (trimmed,
        /// case-insensitive) is preselected. If no companies come back, the sign-in company is
        /// added as the only item.
        /// </summary>
        protected void FillDdlCompany(ref DropDownList ddlCompany)
        {
            ddlCompany.Items.Clear();
            var _comService = new CompanyHandler(new CredentialToken { IsRoot = true });
            CompanyEntity.Param cp = new CompanyEntity.Param
            {
                ShowName = "1",
                IncludeCompany = ConfigUtil.Key("IncludeCompany"),
                ExcludeCompany = ConfigUtil.Key("ExcludeCompany"),
                ConnectionType = ConfigUtil.Key("ConnectionType"),
                AdvDatabase = ConfigUtil.Key("AdvDatabase"),
                SqlDatabase = ConfigUtil.Key("SqlDatabase")
            };
            CompanyEntity.Result companyResult = _comService.Get(cp);

            var required = false;
            if (companyResult.Companies != null && companyResult.Companies.Any())
            {
                foreach (var item in companyResult.Companies)
                {
                    ListItem li = new ListItem(item.Code.Trim(), item.Code.Trim());
                    if (SignInToken.Company.ToUpper() == item.Code.Trim().ToUpper())
                    {
                        if (!required)
                        {
                            li.Selected = true;
                            required = true;
                        }
                    }
                    ddlCompany.Items.Add(li);
                }
            }
            else
                ddlCompany.Items.Add(new ListItem(SignInToken.Company, SignInToken.Company));

        }

        /// <summary>
        /// Leaves a blank first entry followed by the codes returned for the selected employees,
        /// and selects the blank entry. If the reflective call fails, only the blank entry remains.
        /// </summary>
        protected void FillDdlCode(ref DropDownList ddlCode)
        {
            ddlCode.Items.Clear();
            ddlCode.Items.Add("");
            InvokeFillDropDown(ddlCode, "GetCodeEntities");
            ddlCode.SelectedIndex = 0;
        }

        /// <summary>
        /// Creates the module's Managers.CcGroupManager by reflection from AssemblyName, passing
        /// the page credential. It then invokes the named method with the SelectedEmployees string.
        /// </summary>
        private void InvokeFillDropDown(DropDownList ddl, string methodName)
        {
            object objInstance;
            object objResult, objParam;

            objInstance = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + ".Managers.CcGroupManager", Credential);

            objParam = SelectedEmployees;

            // Any exception from the invoked method is swallowed and treated as no result, so the
            // dropdown keeps its current items.
            try
            {
                objResult = ReflectionUtilSingleton.Instance.InvokeMethod(objInstance, methodName, objParam);
            }
            catch
            {
                objResult = null;
            }

            if (objResult != null)
            {
                ddl.Items.Clear();
                ddl.Items.Add("");

                // The result is assumed to be a sequence of CodeEntity; each item becomes an entry
                // whose text is the trimmed description and whose value is the trimmed code.
                var objCodes = (IEnumerable<CodeEntity>)objResult;

                foreach (var item in objCodes)
                {
                    ddl.Items.Add(new ListItem(item.Description.Trim(), item.Code.Trim()));
                }
            }
        }

        /// <summary>
        /// Lists employees of the given company by name, ordered by employee number, with the
        /// current time passed as TerminationDate. The Other entry is appended last. An empty
        /// company leaves the list completely empty, without the Other entry.
        /// </summary>
        protected void FillDdlEmployee(string company, ref DropDownList ddlEmployee)
        {
            ddlEmployee.Items.Clear();
            if (String.IsNullOrEmpty(company)) return;

            EmpParam param = new EmpParam
            {
                Field = EmpParam.Fields.Name,
                Query = { TerminationDate = DateTime.Now },
                OrderBy = EmpParam.OrderBys.EmpNo
            };

            // The lookup runs under a credential that carries only the target company, so
            // employees of a company other than the sign-in one can be chosen.
            var test = new CredentialToken {Company = company};
            DataTable dt = new EmpHandler(test).Get(param);

            foreach (DataRow row in dt.Rows)
                ddlEmployee.Items.Add(new ListItem(row["EMP_NAME"].ToTrim(), row["EMP_NO"].ToTrim()));

            ddlEmployee.Items.Add(new ListItem("Other", Other));
            ddlEmployee.SelectedIndex = 0;

        }

        /// <summary>
        /// Rebinds gvccGroup for the current selection and mode. An empty selection clears the
        /// grid. Otherwise the type radio list controls whether the Apply column shows ("sup" hides
        /// it), and HidCrossCom "1" hides the Company column.
        /// </summary>
        private void BindData()
        {
            if (String.IsNullOrEmpty(SelectedEmployees))
            {
                gvccGroup.DataSource = null;
                gvccGroup.DataBind();
            }
            else
            {
                var isSup = rbtnlType.SelectedValue.Trim().Equals("sup");

                if (isSup)
                    gvccGroup.Columns[ColumnIndex.Apply].Visible = false;
                else
                    gvccGroup.Columns[ColumnIndex.Apply].Visible = true;

                if (SignInToken.HidCrossCom == "1")
                    gvccGroup.Columns[ColumnIndex.Company].Visible = false;
                else
                    gvccGroup.Columns[ColumnIndex.Company].Visible = true;

                var data = GetData(SelectedEmployees, isSup);

                // ddlCodeByEmp must be refilled before DataBind, because GridViewRowBound looks up
                // each row's code description in it.
                FillDdlCode(ref ddlCodeByEmp);

                if (!data.Columns.Contains("EMP_NAME"))
                    data.Columns.Add("EMP_NAME");

                // Every row gets the same EMP_NAME: the first name found for the selection string,
                // or the raw selection string itself (for example "E01,E02") when the lookup finds
                // nothing.
                var param = new EmpParam
                                {
                                    Field = EmpParam.Fields.Name,
                                    Query = { EmpNo = SelectedEmployees }
                                };
                DataTable dt = new EmpHandler(Credential).Get(param);
                string empname = SelectedEmployees;
                string name = empname;
                if (dt.Rows.Count > 0)
                    name = dt.Rows[0]["EMP_NAME"].ToTrim();
                foreach (DataRow row in data.Rows)
                    row["EMP_NAME"] = name;

                // In ADD mode a blank row is appended and made the edit row. EDIT mode keeps the
                // EditIndex set by RowEditing, and an empty mode clears editing with -1.
                if (hidMode.Value == "ADD")
                {
                    DataRow newRow = data.NewRow();
                    data.Rows.Add(newRow);
                }

                if (hidMode.Value == "ADD")
                    gvccGroup.EditIndex = data.Rows.Count - 1;
                else if (hidMode.Value == "")
                    gvccGroup.EditIndex = -1;

                gvccGroup.DataSource = data;
                gvccGroup.DataBind();
            }
        }

        /// <summary>
        /// Queries CC group records for the given employee string and the credential's module,
        /// joined on CC and ordered by line number. When the termination filter is "hide", an
        /// EmpItem with the current time as TerminationDate is passed; the role is "sup" or the
        /// literal "_Blank".
        /// </summary>
        private DataTable GetData(string empNo, bool isSup)
        {
            var param = new CcGroupParam
            {
                Query = { 
                    EmpNo = empNo, 
                    Module = Credential.Module
                },
                Column = new CcGroupParam.Columns { JoinField = "CC" },
                Emp = new EmpItem(),
                OrderBy = CcGroupParam.OrderBys.LineNo
            };

            if (rbtnTermination.SelectedValue.Trim().Equals("hide"))
            {
                param.Emp = new EmpItem
                                {
                                    TerminationDate = DateTime.Now
                                };
            }

            param.Query.Role = isSup ? "sup" : "_Blank";

            DataTable dt = new CcGroupHandler(Credential).Get(param);

            return dt;
        }

        /// <summary>
        /// The free-text CC box and its label are shown only while the employee dropdown holds the
        /// Other entry.
        /// </summary>
        protected void ShowHideOtherCc(TextBox txtCcEmployee, DropDownList ddlCcEmployee, Label lblCcEmployee)
        {
            txtCcEmployee.Visible = ddlCcEmployee.SelectedValue.Trim().Equals(Other);
            lblCcEmployee.Visible = txtCcEmployee.Visible;
        }

        /// <summary>
        /// Produces the CcGroup report as Excel from the CcGroup.xls template under
        /// ~/Template/Report/. The termination filter "hide" adds the sign-in active date as
        /// TerminatedDate.
        /// </summary>
        private void GenerateReport(int id)
        {
            var param = new BaseReportParam
            {
                ReportId = id,
                ReportName = "CcGroup",
                ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Excel,
                Template = "CcGroup.xls"
            };

            if (rbtnTermination.SelectedValue.Trim().Equals("hide"))
                param.TerminatedDate = SignInToken.ActiveDate;

            var document = new BaseWebReportProvider
            {
                Credential = Credential,
                Token = ModuleToken,
                Path = HttpContext.Current.Request.MapPath("~/Template/Report/")
            };

            document.Generate(param);
        }

        /// <summary>
        /// Loads the "CcGroup" report definition for the credential's module; it is called once, on
        /// the first request.
        /// </summary>
        private void CreateReport()
        {
            var hr = new ReportHandler(Credential);
            hr.LoadReport("CcGroup", Credential.Module);
        }

        #endregion

        #region Const

        /// <summary>
        /// Value of the employee dropdown entry that means "type addresses in the text box" instead
        /// of picking an employee.
        /// </summary>
        protected const string Other = "!OTHER!";

        #endregion

        #region Event

        protected void rbtnlType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void rbtnTermination_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// GridView raises RowCommand before the specific Edit, Update, Delete or Cancel events.
        /// Clearing the mode here for every other command therefore happens first, and RowEditing
        /// can set EDIT afterwards.
        /// </summary>
        protected void gvccGroup_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Add":
                    hidMode.Value = "ADD";
                    BindData();
                    break;
                default:
                    hidMode.Value = "";
                    break;
            }
        }

        /// <summary>
        /// Empty override that turns off the server-form check, so controls can be rendered outside
        /// the page's form.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control) { }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Validates the edit row and saves it, checking in order: an employee selected in the
        /// filter, text entered when Other is chosen, then a company and an employee when it is
        /// not. Each failure shows a prompt and stops without saving.
        /// </summary>
        protected void gvccGroup_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var ddlCompany = (DropDownList)gvccGroup.Rows[e.RowIndex].FindControl("ddlCompany");
            var ddlEmployee = (DropDownList)gvccGroup.Rows[e.RowIndex].FindControl("ddlEmployee");
            var txtEmployee = (TextBox)gvccGroup.Rows[e.RowIndex].FindControl("txtEmployee");
            var ddlNewCode = (DropDownList)gvccGroup.Rows[e.RowIndex].FindControl("ddlNewCode");
            var chkApply = (CheckBox)gvccGroup.Rows[e.RowIndex].FindControl("chkApply");
            var chkApprove = (CheckBox)gvccGroup.Rows[e.RowIndex].FindControl("chkApprove");
            var hidId = (HiddenField)gvccGroup.Rows[e.RowIndex].FindControl("hidId");

            if (String.IsNullOrEmpty(SelectedEmployees))
            {
                MsgBox.Prompt(this, "Please select employee.", PromptTypes.OK);
                return;
            }

            if (ddlEmployee.SelectedValue == Other && String.IsNullOrEmpty(txtEmployee.Text.Trim()))
            {
                MsgBox.Prompt(this, "Please input cc list.", PromptTypes.OK);
                return;
            }

            if (ddlEmployee.SelectedValue != Other && String.IsNullOrEmpty(ddlCompany.SelectedValue))
            {
                MsgBox.Prompt(this, "Please select company.", PromptTypes.OK);
                return;
            }

            if (ddlEmployee.SelectedValue != Other && String.IsNullOrEmpty(ddlEmployee.SelectedValue))
            {
                MsgBox.Prompt(this, "Please select employee.", PromptTypes.OK);
                return;
            }

            var cc = ddlEmployee.SelectedValue == Other ? txtEmployee.Text.Trim() :
                ddlEmployee.SelectedValue;

            var isSup = rbtnlType.SelectedValue.Trim().Equals("sup");

            // Free-text CCs are stored with an empty company. With HidCrossCom "1" the credential
            // company is always used instead.
            var company = ddlEmployee.SelectedValue == Other ? "" : ddlCompany.SelectedValue;

            if (SignInToken.HidCrossCom == "1")
                company = Credential.Company;

            if (ddlEmployee.SelectedValue.Equals(Other))
            {
                string[] arrayemail = cc.Split(';');

                bool valid = true;

                if (arrayemail.Any())
                {
                    if (arrayemail.Any(email => !String.IsNullOrEmpty(email) && !StrUtil.IsEmailValid(email)))
                    {
                        valid = false;
                    }

                    if (!valid)
                    {
                        MsgBox.Prompt(this, "Invalid email address.", PromptTypes.OK);
                        return;
                    }
                }
            }

            // The duplicate check applies only to new rows (no id). It looks for an existing
            // record with the same CC, company and code, and doubles single quotes for the
            // RowFilter expression, so O'Neil becomes O''Neil.
            if (String.IsNullOrEmpty(hidId.Value))
            {
                DataTable data = GetData(SelectedEmployees, isSup);
                if (data.Rows.Count > 0)
                {
                    var dataview = data.AsDataView();
                    dataview.RowFilter = "CC='" + cc.Replace("'", "''") + "' and COMPANY='" + company.Replace("'", "''") + "' and CODE='" + ddlNewCode.SelectedValue.Trim().Replace("'", "''") + "'";
                    if (dataview.Count > 0)
                    {
                        MsgBox.Prompt(this, "Same record exists.", PromptTypes.OK);
                        return;
                    }
                }
            }

            // Apply and Approve are stored as "T" or "F". Role is set only for the "sup" type and
            // is otherwise left unset.
            var entity = new CcGroupEntity
            {
                EmpNo = SelectedEmployees,
                Cc = cc,
                Company = company,
                Code = ddlNewCode.SelectedValue.Trim(),
                Apply = chkApply.Checked ? "T" : "F",
                Approve = chkApprove.Checked ? "T" : "F",
                Module = Credential.Module
            };

            if (isSup)
                entity.Role = "sup";

            var handler = new CcGroupHandler(Credential);

            // A row with an id updates that record; a row without one inserts a new record.
            // Afterwards the mode is cleared and the grid rebound.
            if (!String.IsNullOrEmpty(hidId.Value))
            {
                entity.Id=hidId.Value.ToInt();
                handler.Update(entity, updateData: true);
                
                MsgBox.Prompt(this, "Record has been updated.", PromptTypes.OK);
            }
            else
            {
                handler.Insert(entity, updateData: true);

                MsgBox.Prompt(this, "Record has been inserted.", PromptTypes.OK);
            }

            hidMode.Value = "";
            BindData();
        }

        /// <summary>
        /// Only rows with an id are deleted; the blank row added in ADD mode has none, so deleting
        /// it does nothing.
        /// </summary>
        protected void gvccGroup_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var hidId = (HiddenField)gvccGroup.Rows[e.RowIndex].FindControl("hidId");

            if (!String.IsNullOrEmpty(hidId.Value))
            {
                var entity = new CcGroupEntity
                {
                    Id = int.Parse(hidId.Value),
                };

                var handler = new CcGroupHandler(Credential);
                handler.Delete(entity, updateData: true);

                MsgBox.Prompt(this, "Record has been deleted.", PromptTypes.OK);

                hidMode.Value = "";
                BindData();
            }
        }

        protected void gvccGroup_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            hidMode.Value = "";
            BindData();
        }

        protected void gvccGroup_RowEditing(object sender, GridViewEditEventArgs e)
        {
            hidMode.Value = "EDIT";
            gvccGroup.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Finds the id of the report whose VALUE is "CcGroup". If no row matches, 0 is passed to
        /// GenerateReport; if the report table is null, nothing is generated.
        /// </summary>
        protected void btnExportAll_Click(object sender, EventArgs e)
        {
            var handler = new BaseReportManager(Credential);
            DataTable dtReports = handler.GetReports(filterModules: null);
           
             int repID = 0;

            if (dtReports == null) return;

            foreach (DataRow r in dtReports.Rows)
            {
                if (r["VALUE"].ToTrim() == "CcGroup")
                {
                    repID = r["ID"].ToInt();
                    break;
                }
            }
            GenerateReport(repID);
        }

        /// <summary>
        /// Saves only the Apply and Approve check boxes of every row that has an id, one update per
        /// row. The prompt and rebind happen only if at least one row was saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            hidMode.Value = "";

            var save = false;

            for (var i = 0; i < gvccGroup.Rows.Count; i++)
            {
                var hidId = (HiddenField)gvccGroup.Rows[i].FindControl("hidId");

                if (String.IsNullOrEmpty(hidId?.Value))
                    continue;

                var chkApply = (CheckBox)gvccGroup.Rows[i].FindControl("chkApply");
                var chkApprove = (CheckBox)gvccGroup.Rows[i].FindControl("chkApprove");

                var entity = new CcGroupEntity();
                var handler = new CcGroupHandler(Credential);
                entity.Id = Int32.Parse(hidId.Value);
                entity.Apply = chkApply.Checked ? "T" : "F";
                entity.Approve = chkApprove.Checked ? "T" : "F";
                handler.Update(entity, updateData: true);

                save = true;
            }
            
            if (save)
            {
                MsgBox.Prompt(this, "Record has been saved.", PromptTypes.OK);
                BindData();
            }
        }

        protected void gvccGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
           GridViewRowBound(sender, e);
        }

        /// <summary>
        /// Virtual so a derived page can change how rows are filled; it acts only on data rows and
        /// tolerates missing controls, because display and edit templates contain different
        /// controls.
        /// </summary>
        protected virtual void GridViewRowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var hidLinkNo = (HiddenField)e.Row.FindControl("hidLinkNo");
                var lblCcList = (Label)e.Row.FindControl("lblCcList");
                var lblLinkCompany = (Label)e.Row.FindControl("lblLinkCompany");
                var hidLinkCode = (HiddenField)e.Row.FindControl("hidLinkCode");
                var lblLinkDesc = (Label)e.Row.FindControl("lblLinkDesc");
                var lblTermination = (Label)e.Row.FindControl("lblTermination");
                var hidId = (HiddenField)e.Row.FindControl("hidId");
                var ibtnDelete = (LinkButton)e.Row.FindControl("ibtnDelete");
                var ibtnEdit = (LinkButton)e.Row.FindControl("ibtnEdit");

                // A row without an id is the new blank row, so it gets no delete link.
                if (string.IsNullOrEmpty(hidId.Value.Trim()))
                {
                    if (ibtnDelete != null)
                        ibtnDelete.Visible = false;
                    if (ibtnEdit != null)
                        ibtnEdit.Visible = true;
                }

                if (ibtnEdit != null)
                {
                    // The edit link passes the row's company, link number (twice) and code to the
                    // page script SaveTempValue1.
                    string strjs = "javascript: SaveTempValue1('" +
                        lblLinkCompany.Text.ToTrim() + "', '" +
                            hidLinkNo.Value.ToTrim() + "', '" +
                                hidLinkNo.Value.ToTrim() + "', '" +
                                    hidLinkCode.Value.ToTrim() + "')";
                    ibtnEdit.Attributes.Add("onclick", strjs);
                }

                var ddlCompany = (DropDownList)e.Row.FindControl("ddlCompany");
                var ddlNewCode = (DropDownList)e.Row.FindControl("ddlNewCode");
                var ddlEmployee = (DropDownList)e.Row.FindControl("ddlEmployee");
                var txtEmployee = (TextBox)e.Row.FindControl("txtEmployee");
                var lblNewCcEmployee = (Label)e.Row.FindControl("lblNewCcEmployee");

                // These controls exist only in the edit row, which is filled here. Each dropdown's
                // saved temporary selection is restored after filling, and the employee list
                // depends on the company chosen just before it.
                if (ddlCompany != null && ddlNewCode != null && ddlEmployee != null && txtEmployee != null && lblNewCcEmployee != null)
                {
                    string strjs = "javascript: SaveTempValue('" + ddlCompany.ClientID + "', '" + ddlEmployee.ClientID + "', '" + txtEmployee.ClientID + "', '" + ddlNewCode.ClientID + "')";
                    ddlCompany.Attributes.Add("onchange", strjs);
                    ddlEmployee.Attributes.Add("onchange", strjs);
                    FillDdlCompany(ref ddlCompany);
                    if (!String.IsNullOrEmpty(hidTempCompany.Value.Trim()))
                    {
                        ddlCompany.SelectedIndex = ddlCompany.Items.IndexOf(ddlCompany.Items.FindByValue(hidTempCompany.Value.Trim()));
                    }
                    FillDdlCode(ref ddlNewCode);
                    if (!String.IsNullOrEmpty(hidTempCode.Value.Trim()))
                    {
                        ddlNewCode.SelectedIndex = ddlNewCode.Items.IndexOf(ddlNewCode.Items.FindByValue(hidTempCode.Value.Trim()));
                    }
                    var company = SignInToken.HidCrossCom == "1" ? Credential.Company : ddlCompany.SelectedValue;
                    FillDdlEmployee(company, ref ddlEmployee);
                    if (!String.IsNullOrEmpty(hidTempCcTo.Value.Trim()))
                    {
                        string[] arrayemail = hidTempCcTo.Value.Trim().Split(';');

                        bool valid = true;

                        if (arrayemail.Any())
                        {
                            if (arrayemail.Any(email => !String.IsNullOrEmpty(email) && !StrUtil.IsEmailValid(email)))
                            {
                                valid = false;
                            }
                        }

                        ddlEmployee.SelectedIndex = ddlEmployee.Items.IndexOf(valid ? ddlEmployee.Items.FindByValue(Other) : ddlEmployee.Items.FindByValue(hidTempCcTo.Value.Trim()));
                    }
                    if (!String.IsNullOrEmpty(hidTempCcOther.Value.Trim()))
                    {
                        txtEmployee.Text = hidTempCcOther.Value.Trim();
                    }
                    ShowHideOtherCc(txtEmployee, ddlEmployee, lblNewCcEmployee);
                }
                // The CC employee's name is looked up in the row's own company. The number is
                // appended in brackets, for example "Tan Ah Kow  [E001]", only when HidEmpNo is
                // empty.
                if (lblLinkCompany != null && !String.IsNullOrEmpty(lblLinkCompany.Text.Trim()))
                {
                    var cred = new CredentialToken {Company = lblLinkCompany.Text.Trim()};
                    var handler = new EmpHandler(cred);
                    var param = new EmpParam
                    {
                        Field = EmpParam.Fields.Name,
                        Query = {EmpNo = hidLinkNo.Value.Trim()}
                    };
                    var dt = handler.Get(param);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        lblCcList.Text = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                        if (String.IsNullOrEmpty(ModuleToken.HidEmpNo))
                            lblCcList.Text = lblCcList.Text + "  [" + hidLinkNo.Value.Trim() + "]";
                    }
                }

                if (hidLinkCode != null && lblLinkDesc != null)
                {
                    // The code description comes from ddlCodeByEmp, which BindData fills before
                    // binding; if the code is not listed, the label keeps its bound text.
                    ListItem li = ddlCodeByEmp.Items.FindByValue(hidLinkCode.Value.Trim());
                    if (li != null)
                    {
                        lblLinkDesc.Text = li.Text.Trim();
                    }
                }

                // A row whose termination text parses as a date is shown as "dd MMM yyyy", for
                // example "05 Mar 2021", and loses its edit link.
                if (lblTermination != null && lblTermination.Text.IsDateTime())
                {
                    lblTermination.Text = lblTermination.Text.ToDateTime().ToString("dd MMM yyyy");
                    if (ibtnEdit != null)
                    {
                        ibtnEdit.Visible = false;
                    }
                }
                var lblApply = (Label)e.Row.FindControl("lblApply");
                var hidApply = (HiddenField)e.Row.FindControl("hidApply");
                var chkApply = (CheckBox)e.Row.FindControl("chkApply");

                // Check boxes follow the hidden "T"/"F" values; labels show "Yes" for "T" and are
                // blank for anything else.
                if (chkApply != null)
                    chkApply.Checked = hidApply.Value.Trim().Equals("T");
                if (lblApply != null)
                    lblApply.Text = lblApply.Text.ToTrim() == "T" ? "Yes" : "";

                var lblApprove = (Label)e.Row.FindControl("lblApprove");
                var hidApprove = (HiddenField)e.Row.FindControl("hidApprove");
                var chkApprove = (CheckBox)e.Row.FindControl("chkApprove");

                if (chkApprove != null)
                    chkApprove.Checked = hidApprove.Value.Trim().Equals("T");
                if (lblApprove != null)
                    lblApprove.Text = lblApprove.Text.ToTrim() == "T" ? "Yes" : "";

            }
        }

        #endregion
    }
}
