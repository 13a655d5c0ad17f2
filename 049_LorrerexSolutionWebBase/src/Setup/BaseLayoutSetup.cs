/*
 * Lets an administrator maintain the layout rows of one module, meaning each column's table,
 * field, display name, width, visibility, category, identifier, editable and mandatory values,
 * filtered by type, role and employee value. The four filter dropdowns feed BindData, which loads
 * the rows through GetData, binds gvLayout and then prepares each row. For each row it fills the
 * table-name list by reflection over the module's resource assembly, wires column-name
 * autocomplete and normalises the visible flag. The grid's edit, update and delete handlers write
 * through LayoutHandler, then reset EditIndex to -1 and rebind. Client-side drag and drop posts
 * new sort numbers to the static GridViewReorders web method, which gets its credential from the
 * session through LayoutSetupHandler. The module list must be filled before the type and
 * employee-value lists, because both read ddlModule.SelectedValue.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;
using Extensions = Lorrerex.Misc.Extensions;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [Role("admin")]
    public class BaseLayoutSetup : BasePage
    {
        #region "Controls"
        protected HtmlTableRow trModule;
        protected Label lblModule;
        protected DropDownList ddlModule;
        protected Label lblType;
        protected DropDownList ddlType;
        protected Label lblRole;
        protected DropDownList ddlRole;
        protected Label lblEmpValue;
        protected DropDownList ddlEmpValue;
        protected Button btnRefresh;
        protected GridView gvLayout;
        #endregion

        #region "Declaration & Constant"
        /// <summary>
        /// Suffix used to build a nested resource type name: assembly name "X" and class "DataType"
        /// give "X.Core.Resource+DataType", where "+" is how reflection names a nested type.
        /// </summary>
        private const string ResourcePartialName = ".Core.Resource";

        /// <summary>
        /// The value that gvLayout_RowCommand compares against e.CommandName to start adding a new
        /// row.
        /// </summary>
        public struct Command
        {
            public const string Add = "Add";
        }
        #endregion

        #region "Page Load & Event"
        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists are filled and bound only on the first request; on postbacks they keep
            // their selections from view state, and each event handler rebinds itself.
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
        }

        /// <summary>
        /// The type and role lists depend on the module, so they are rebuilt before binding, and
        /// EditIndex is cleared so a row index from the old data does not open an unrelated row for
        /// editing.
        /// </summary>
        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlType();
            FillDdlRole();
            gvLayout.EditIndex = -1;
            BindData();
        }

        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }

        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }

        protected void ddlEmpValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }

        #endregion

        #region "Layout Setting"
        /// <summary>
        /// Raised by the table-name dropdown inside a grid row, whose NamingContainer is that
        /// GridViewRow. This lets the handler find the same row's field-name textbox, clear the
        /// name left over from the previous table and re-register autocomplete with the new table's
        /// columns.
        /// </summary>
        protected void ddlTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            var ddl = (DropDownList)sender;
            var gvr = (GridViewRow)ddl.NamingContainer;
            var mTxt = (TextBox)gvr.FindControl("txtFieldName");
            var mHid = (HiddenField)gvr.FindControl("hidFieldName");
            // hidFieldName is checked only to confirm that the row is in its edit template; its
            // value is not read here.
            if (mHid != null && mTxt != null)
            {
                mTxt.Text = "";
                RegisterAutoComplete(mTxt, ddl.SelectedValue.Trim());
            }
        }

        protected void gvLayout_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //e.CommandName         Command Name
            //e.CommandArgument     Command Argument

            //CommandArgument ==> Id
            int id = Extensions.ToInt(Extensions.ToTrim(e.CommandArgument));

            // Add is the only command handled here; edit, update, cancel and delete reach the
            // grid's dedicated events instead.
            switch (e.CommandName)
            {
                case Command.Add:
                    {
                        // While a row is being edited a second Add is ignored, so at most one
                        // unsaved new row exists at a time; BindData(true) appends a blank row and
                        // opens it for editing.
                        if (gvLayout.EditIndex > -1) return;
                        BindData(true);
                    }
                    break;
            }
        }

        protected void gvLayout_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

        protected void gvLayout_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Binding again with the new EditIndex makes the grid render the edit template, and
            // BindData then fills that row's table dropdown and autocomplete.
            gvLayout.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvLayout_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Reads the edited row's controls, checks table, field and display name in that order and
        /// prompts for the first one that is missing, leaving the row in edit mode. Otherwise it
        /// saves the row as an insert or an update, depending on whether hidUniqueId is empty.
        /// </summary>
        protected void gvLayout_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Get hidden 
            var uid = (HtmlInputHidden)gvLayout.Rows[e.RowIndex].FindControl("hidUniqueId");
            //Get text box value
            var mddlT = (DropDownList)gvLayout.Rows[e.RowIndex].FindControl("ddlTableName");
            var mtxtF = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtFieldName");
            var mtxtD = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtDisplayName");
            var mtxtW = (CustomTextBox)gvLayout.Rows[e.RowIndex].FindControl("txtWidth");
            var mtxtC = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtCategory");
            var mtxtI = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtIdentifier");
            var mtxtE = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtEditable");
            var mtxtM = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtMandatory");
            var mchkV = (CheckBox)gvLayout.Rows[e.RowIndex].FindControl("chkVisible");

            if (string.IsNullOrEmpty(mddlT.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select table name.");
            }
            else if (string.IsNullOrEmpty(mtxtF.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "field name"));
            }
            else if (string.IsNullOrEmpty(mtxtD.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "display name"));
            }
            else
            {
                var entity = new LayoutEntity();
                var iHandler = new LayoutHandler(Credential);

                entity.TableName = mddlT.SelectedValue.Trim();
                entity.FieldName = mtxtF.Text.Trim();
                entity.DisplayName = mtxtD.Text.Trim();
                // Visible is stored as "1" or "0"; BindData reads it back through hidVisible and
                // treats "1" or "TRUE" as checked.
                entity.Visible = mchkV.Checked ? "1" : "0";
                entity.Category = mtxtC.Text.Trim();
                entity.Identifier = mtxtI.Text.Trim();
                entity.Editable = mtxtE.Text.Trim();
                entity.Mandatory = mtxtM.Text.Trim();

                try
                {
                    // A width that is empty or not an integer does not block the save; Width is
                    // then left as it was when new LayoutEntity() created it.
                    entity.Width = int.Parse(mtxtW.Text);
                }
                catch { }

                //Insert
                if (string.IsNullOrEmpty(uid.Value.Trim()))
                {
                    // Only a new row gets Module, Type and Role, and these come from the page
                    // filters rather than the row. Its SortNo comes from GetLastSortNo for that
                    // same module, type and role.
                    entity.Role = ddlRole.SelectedValue.Trim();
                    entity.Type = ddlType.SelectedValue.Trim();
                    entity.Module = ddlModule.SelectedValue.Trim();
                    //Add SortNo
                    entity.SortNo = iHandler.GetLastSortNo(ddlModule.SelectedValue.Trim(), ddlType.SelectedValue.Trim(),
                        ddlRole.SelectedValue.Trim());

                    iHandler.Insert(entity);
                }
                //Update
                else
                {
                    //ID
                    entity.Id = int.Parse(uid.Value);
                    // An existing row is identified by the integer id kept in hidUniqueId.
                    iHandler.Update(entity);
                }

                // Leaving edit mode and rebinding shows the stored values instead of the edit
                // template.
                gvLayout.EditIndex = -1;
                BindData();
            }
        }

        /// <summary>
        /// Only a row with a stored id is deleted. The unsaved blank row added by Add lives only in
        /// that request's DataTable, so the rebind removes it.
        /// </summary>
        protected void gvLayout_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get hidden 
            var uid = (HtmlInputHidden)gvLayout.Rows[e.RowIndex].FindControl("hidUniqueId");

            if (!string.IsNullOrEmpty(uid.Value.Trim()))
            {
                var iHandler = new LayoutHandler(Credential);
                //Not compulsory current login user is owner
                iHandler.Delete(int.Parse(uid.Value));
            }

            gvLayout.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Rebinds with the current filters and leaves any row that is being edited.
        /// </summary>
        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }
        #endregion

        #region "Drag & Drop(Web Method)"
        //Web Method
        [WebMethod]
        public static void GridViewReorders(string ids)
        {
            // ids is a JSON array such as [{"Id":5,"SortNo":1},{"Id":9,"SortNo":2}]. Each element
            // becomes a LayoutEntity carrying only Id and SortNo and is passed to Update. The
            // method is static and has no page instance, so its credential comes from the session.
            var js = new JavaScriptSerializer();
            var lstIds = (List<ids>)js.Deserialize(ids, typeof(List<ids>));

            var mSignInToken = new LayoutSetupHandler().WebMethodCredential;

            // When the session holds no SignInToken, the request ends without updating any row.
            if (mSignInToken == null) return;

            var iLayout = new LayoutHandler(mSignInToken);

            foreach (var id in lstIds)
            {
                var entity = new LayoutEntity();

                entity.Id = id.Id;
                entity.SortNo = id.SortNo;

                iLayout.Update<LayoutEntity>(entity, null, false);
            }
        }
        #endregion

        #region "Helper Function"
        /// <summary>
        /// Target type for the JSON sent to GridViewReorders; its property names are what the
        /// serializer maps the incoming keys onto.
        /// </summary>
        public class ids
        {
            public int Id { get; set; }
            public int SortNo { get; set; }
        }

        /// <summary>
        /// Builds a JavaScript declaration of an array of { value, label } objects, passing each
        /// value and text through HttpUtility.JavaScriptStringEncode so quotes and line breaks stay
        /// inside the string literals. A blank arrayName returns an empty string. An empty list
        /// still declares the array, with one blank entry.
        /// </summary>
        private static string PrepareJsArray(ListItem[] lstArr, string arrayName)
        {
            if (string.IsNullOrEmpty(arrayName.Trim()))
            {
                return "";
            }

            if (lstArr.Length == 0)
            {
                return " var " + arrayName.Trim() + " = [ { value : \"\" , label: \"\" } ];  \n ";
            }

            var mArray = " var " + arrayName.Trim() + " = [ ";
            for (int j = 0; j < lstArr.Length; j++)
            {
                mArray = mArray + " { value : \"" + HttpUtility.JavaScriptStringEncode(lstArr[j].Value.Trim()) + "\" , label: \"" + HttpUtility.JavaScriptStringEncode(lstArr[j].Text.Trim()) + "\" } ";
                // A comma goes between items but not after the last one; two items give [ {…} ,
                // {…} ].
                if (j == lstArr.Length - 1) { } else { mArray += " , "; }
                //Insert Line Between Item
                mArray += "  \n ";
            }

            mArray += " ] ;   \n ";

            return mArray;
        }

        /// <summary>
        /// The order matters: FillDdlType and FillDdlEmpValue read the module selection, and
        /// FillDdlEmpValue also reads the type selection.
        /// </summary>
        private void InitControls()
        {
            FillDdlModule();
            FillDdlType();
            FillDdlRole();
            FillDdlEmpValue();
        }

        /// <summary>
        /// Lists only rows whose VALUE1 is "T", shown by DESCRIPTION, with a fallback to CODE when
        /// DESCRIPTION is blank.
        /// </summary>
        private void FillDdlModule()
        {
            ddlModule.Items.Clear();
            var iHandler = new ModuleHandler(Credential, false);
            var dt = iHandler.GetModules(false, "", false);

            if (dt == null || dt.Rows.Count <= 0) { return; }
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["VALUE1"].ToString().Trim().Equals("T"))
                {
                    var txt = Extensions.ToTrim(dr["DESCRIPTION"]);
                    var val = dr["CODE"].ToString().Trim();
                    if (string.IsNullOrEmpty(txt))
                    {
                        txt = val;
                    }
                    ddlModule.Items.Add(new ListItem(txt, val));
                }

            }
            //Check For Specific Module
            if (RequestKeys.ContainsKey("module") && !string.IsNullOrEmpty(RequestKeys["module"].Trim()))
            {
                var mModule = RequestKeys["module"].Trim();
                var item = ddlModule.Items.FindByValue(mModule);
                if (item == null)
                {
                    ddlModule.Items.Add(new ListItem(mModule, mModule));
                }
                ddlModule.SelectedValue = mModule;
            }
        }

        private void FillDdlType()
        {
            ddlType.Items.Clear();
            // With no module selected the type list stays empty, and BindData then binds nothing.
            if (string.IsNullOrEmpty(ddlModule.SelectedValue.Trim())) return;

            InvokeFillDropDown(ddlType, ddlModule.SelectedValue.Trim(), "DataType");
        }

        /// <summary>
        /// Loads the assembly named by ModuleEntity.FullName for the module and lists the fields of
        /// the nested type ".Core.Resource+className", using each field's constant value as both
        /// text and value. The list is cleared first, so any exception caught below leaves it empty
        /// or holding only the items added before the failure.
        /// </summary>
        private void InvokeFillDropDown(DropDownList ddl, string module, string className)
        {
            try
            {
                ddl.Items.Clear();

                var entity = new ModuleEntity { Value = module };
                var assemblyName = entity.FullName;
                var assembly = Assembly.Load(assemblyName);
                var resFullName = assemblyName + ResourcePartialName + "+" + className;

                if (assembly != null)
                {
                    // Assembly.GetType returns null for an unknown name, so a missing resource
                    // class fails at GetFields and ends in the catch.
                    var fields = assembly.GetType(resFullName).GetFields();
                    if (fields != null)
                    {
                        foreach (var field in fields)
                        {
                            //Use GetRawConstantValue 
                            var value = field.GetRawConstantValue().ToString().Trim();
                            ddl.Items.Add(new ListItem(value, value));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var mError = e.ToString();
            }
        }

        private void FillDdlRole()
        {
            ddlRole.Items.Clear();
            // The blank first item stands for no role, which GetData sends as "_Blank".
            ddlRole.Items.Add(new ListItem("", ""));

            foreach (var kvp in Shared.Resource.Roles)
            {
                ddlRole.Items.Add(new ListItem(kvp.Value.Trim(), kvp.Key.Trim()));
            }
        }

        /// <summary>
        /// Fills the list with the distinct EMP_VALUE entries stored for the current module and
        /// type. Items are appended without clearing the list, and this method is called only from
        /// InitControls.
        /// </summary>
        private void FillDdlEmpValue()
        {
            var iHandler = new LayoutHandler(Credential);
            var iParam = new LayoutParam();

            var module = ddlModule.SelectedValue.Trim();
            var type = ddlType.SelectedValue.Trim();
            iParam.Query.Module = module;
            iParam.Query.Type = type;

            var dt = iHandler.Get(iParam);

            //Remove reduplicated
            var oView = dt.AsDataView();
            // ToTable(true, …) keeps one row per distinct EMP_VALUE.
            dt = oView.ToTable(true, new string[] { "EMP_VALUE" });

            foreach (DataRow dr in dt.Rows)
            {
                ddlEmpValue.Items.Add(new ListItem(dr["EMP_VALUE"].ToTrim(), dr["EMP_VALUE"].ToTrim()));
            }
        }

        /// <summary>
        /// Queries layout rows ordered by TypeRoleSort. An empty role or employee value is sent as
        /// the literal "_Blank" rather than being left out of the filter.
        /// </summary>
        private DataTable GetData(string module, string type, string role, string empValue)
        {
            //Get Data From Table Layout
            var iHandler = new LayoutHandler(Credential);
            var iParam = new LayoutParam();

            iParam.Query.Module = module;
            iParam.Query.Type = type;

            iParam.Query.EmpValue = string.IsNullOrEmpty(empValue) ? "_Blank" : empValue;
            if (!string.IsNullOrEmpty(role))
            {
                iParam.Query.Role = role;
            }
            else
            {
                iParam.Query.Role = "_Blank";
            }
            iParam.OrderBy = LayoutParam.OrderBys.TypeRoleSort;

            return iHandler.Get(iParam);
        }

        /// <summary>
        /// Binds nothing unless both module and type are selected. With isNew, an empty row is
        /// appended and made the edit row; for example, three loaded rows put the new row at
        /// EditIndex 3. After binding, each row's controls are prepared.
        /// </summary>
        private void BindData(bool isNew = false)
        {
            var mModule = ddlModule.SelectedValue.Trim();
            var mType = ddlType.SelectedValue.Trim();
            var mRole = ddlRole.SelectedValue.Trim();
            var mEmpValue = ddlEmpValue.SelectedValue.Trim();

            if (string.IsNullOrEmpty(mModule) || string.IsNullOrEmpty(mType))
            {
                gvLayout.DataSource = null;
                gvLayout.DataBind();
                return;
            }

            var dt = GetData(mModule, mType, mRole, mEmpValue);

            if (isNew)
            {
                var dr = dt.NewRow();
                dt.Rows.Add(dr);

                gvLayout.EditIndex = dt.Rows.Count - 1;
            }

            gvLayout.DataSource = dt;
            gvLayout.DataBind();

            if (gvLayout != null)
            {
                foreach (GridViewRow gvr in gvLayout.Rows)
                {
                    //Get Control
                    var hidT = (HiddenField)gvr.FindControl("hidTableName");
                    var ddlT = (DropDownList)gvr.FindControl("ddlTableName");
                    var hidF = (HiddenField)gvr.FindControl("hidFieldName");
                    var txtF = (TextBox)gvr.FindControl("txtFieldName");
                    var hidV = (HiddenField)gvr.FindControl("hidVisible");
                    var chkV = (CheckBox)gvr.FindControl("chkVisible");
                    var uid = (HtmlInputHidden)gvr.FindControl("hidUniqueId");
                    var ibtnUp = (ImageButton)gvr.FindControl("ibtnUp");
                    var ibtnDown = (ImageButton)gvr.FindControl("ibtnDown");
                    var lblV = (Label)gvr.FindControl("lblVisible");

                    var ibtnD = (ImageButton)gvr.FindControl("ibtnDelete");
                    //Delete Confirm
                    if (ibtnD != null)
                    {
                        var msg = string.Format("Proceed to delete record(s)?", "column");
                        // The confirm runs before the postback; returning false from OnClientClick
                        // cancels the delete.
                        ibtnD.OnClientClick = "return confirm('" + msg + "?')";
                    }

                    //DropDown Table Name
                    if (hidT != null && ddlT != null)
                    {
                        // Every row's table list is refilled from the module's TableName
                        // constants. A stored table name that is not among them is added, so
                        // setting SelectedValue does not fail.
                        InvokeFillDropDown(ddlT, mModule, "TableName");

                        var item = ddlT.Items.FindByValue(hidT.Value.Trim());
                        if (item == null)
                        {
                            ddlT.Items.Add(new ListItem(hidT.Value.Trim(), hidT.Value.Trim()));
                        }

                        ddlT.SelectedValue = hidT.Value.Trim();
                    }

                    //Register AutoComplete For Column Name
                    if (hidF != null && txtF != null)
                    {
                        // The column suggestions come from the row's stored table;
                        // ddlTableName_SelectedIndexChanged replaces them after the user picks
                        // another table.
                        RegisterAutoComplete(txtF, hidT.Value.Trim());
                    }

                    //CheckBox Visible
                    if (hidV != null && chkV != null)
                    {
                        var mVisible = hidV.Value.ToUpper().Trim();

                        // The comparison ignores case, so "true", "True" and "1" all check the
                        // box.
                        chkV.Checked = mVisible.Equals("TRUE") || mVisible.Equals("1");
                    }

                    //Label Visible
                    if (lblV != null)
                    {
                        // Values of "1" or "true" display as "True" and any other non-empty value
                        // as "False". An empty value, such as in a newly added blank row, stays
                        // empty.
                        var mVisible = lblV.Text.Trim().ToUpper().Trim();

                        if (mVisible.Equals("TRUE") || mVisible.Equals("1"))
                        {
                            lblV.Text = "True";
                        }
                        else if (!string.IsNullOrEmpty(mVisible))
                        {
                            lblV.Text = "False";
                        }
                    }
                }
            }
        }

        private DataTable GetColumns(string tableName)
        {
            var iHandler = new LayoutHandler(Credential);
            var dt = iHandler.GetTableColumns(tableName);

            return dt;
        }

        /// <summary>
        /// Reads the NAME column of the table's columns and emits them as the global script array
        /// arrTables. The textbox's click and keypress events call AutoComplete with its client id
        /// and that array. If the table has no columns, nothing is registered.
        /// </summary>
        private void RegisterAutoComplete(TextBox txt, string tableName)
        {
            var dt = GetColumns(tableName);
            if (dt == null || dt.Rows.Count <= 0) { return; }

            var sb = new StringBuilder();
            var lstT = new ListItem[dt.Rows.Count];

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                lstT[i] = new ListItem
                {
                    Value = dt.Rows[i]["NAME"].ToString().Trim(),
                    Text = dt.Rows[i]["NAME"].ToString().Trim()
                };
            }
            //AutoComplete for column name
            sb.Append(PrepareJsArray(lstT, "arrTables"));

            var scriptAutoComplete = "AutoComplete('" + txt.ClientID + "', arrTables);";
            txt.Attributes.Add("onclick", scriptAutoComplete);
            txt.Attributes.Add("onkeypress", scriptAutoComplete);

            Page.RegisterClientScriptBlock("AutoCompleteScript", "<script type='text/javascript'> \n " + sb + " </script>");
        }
        #endregion
    }
    /// <summary>
    /// Gives the static web method a credential, because it has no page instance and so no
    /// Credential property.
    /// </summary>
    public class LayoutSetupHandler
    {
        protected SignInToken SignInToken
        {
            // Reads the session on every access; the as cast yields null when the key is missing
            // or holds another type.
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
        }

        public CredentialToken WebMethodCredential
        {
            get
            {
                // Returns null when nobody is signed in; otherwise it copies the token's company,
                // module, period, login, employee and role into a new CredentialToken.
                if (SignInToken == null) return null;
                //Build CredentialToken
                var iCredential = new CredentialToken()
                {
                    Company = SignInToken.Company,
                    Module = SignInToken.Module,
                    Period = SignInToken.Period,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role
                };

                return iCredential;
            }
        }
    }
}
