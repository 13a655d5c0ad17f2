/*
 * Binds a ClaimDataGrid to the current claim and checks the row being edited. InitialDataGrid
 * copies tokens, a row filter, the table name, the template path and the two delegates onto the
 * grid. It then calls Initialize with DropDownListManager.Get and the three index-changed handlers
 * below, so the properties must be set before that call. CheckRequiredField combines the
 * template's Required flags with the sub-claim group-field rules and reports the first failure
 * through errorMessage. SetControlStatus enables only the controls grouped under the selected
 * sub-claim, and the dropdown handlers rebind lists, adding a blank entry and caching the source
 * in session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    /// <summary>
    /// Inherits Credential, ClaimToken and SignInToken from ControlBagePage; every manager created
    /// here is built from them.
    /// </summary>
    public class ClaimDataGridHelper : ControlBagePage
    {
        #region Properties

        /// <summary>
        /// Its Get method is handed to the grid in InitialDataGrid, so it must be assigned before
        /// that call or a NullReferenceException follows.
        /// </summary>
        public DropDownListManager DropDownListManager { get; set; }
        /// <summary>
        /// Passed as is to the grid's ToSetControlStatus in InitialDataGrid.
        /// </summary>
        public ClaimDataGrid.SetControlStatusDelegate DelegateControlStatus { get; set; }
        /// <summary>
        /// Passed as is to the grid's ToCheckRequiredField in InitialDataGrid.
        /// </summary>
        public ClaimDataGrid.CheckRequiredFieldDelegate DelegateCheckRequiredField { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// Adds a STATUS filter built from the transaction's current approver level, which is
        /// looked up by transNo. A level of 2 adds " and STATUS='2'", while a level of 0 or below
        /// matches rows whose status is null or empty.
        /// </summary>
        public void ManageReSubmitEvent(bool isAdmin, string empNo, string transNo, string supNo, ref string append)
        {
            TransManager transManager = new TransManager(Credential, ClaimToken);
            int level = transManager.GetCurrentApproverLevel("", transNo, false);
            
            append += level < 1 ? " and (STATUS is null or STATUS='')"
                                : " and STATUS='" + level.ToString() + "'";           
        }

        /// <summary>
        /// Replaces append rather than adding to it, and only when append is not null. "A" gives
        /// CLAIM_APPROVED=1, "R" gives 0, and any other code, null included, gives "is null".
        /// </summary>
        public void GetStatus(ref string append, string status)
        {
            if (append != null)
            {
                switch (status)
                {
                    case "A": append = " and CLAIM_APPROVED=1"; break;
                    case "R": append = " and CLAIM_APPROVED=0 "; break;
                    default: append = " and CLAIM_APPROVED is null "; break;
                }
            }
        }

        /// <summary>
        /// Every property must be set before Initialize runs, because Initialize receives the
        /// handlers and relies on the template path, condition and tokens already being set on the
        /// grid.
        /// </summary>
        public bool InitialDataGrid(DbToken dbToken, ClaimProvider provider, ClaimDataGrid dataGrid, 
                                    Actor actor, string claimCode, string empNo, string append, bool isTravelRequest, 
                                    bool isTravelRequestDetail, bool isReloadReSubmit = false, string subClaim = null)
        {
            string transNo = provider.ClaimCard.TransNo;
            bool hasDataGridRow = true;

            dataGrid.Actor = actor;
            dataGrid.DbToken = dbToken;
            dataGrid.ClaimToken = ClaimToken;
            dataGrid.Credential = Credential;
            dataGrid.SignInToken = SignInToken;

            dataGrid.IsTravelRequest = isTravelRequest;
            dataGrid.EmpNo = empNo;
            dataGrid.TransNo = transNo;
            dataGrid.ClaimCode = claimCode;
            // The transaction number is quoted with EscapeLiteral, so "T'1" becomes
            // TRANS_NO='T''1'. The append text is joined as is and must already be a valid
            // fragment that starts with " and".
            dataGrid.Condition = " TRANS_NO='" + EscapeLiteral(transNo) + "' " + append;
            // The table is chosen by isTravelRequestDetail, not by isTravelRequest.
            dataGrid.TableName = isTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";

            // The template file name from the claim code detail is joined to the template folder
            // and given an .xml extension before it is mapped to a server path.
            dataGrid.TemplateName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + provider.ClaimCard.ClaimCodeDetail.TemplateFileName + ".xml");
            dataGrid.ToSetControlStatus = DelegateControlStatus;
            dataGrid.ToCheckRequiredField = DelegateCheckRequiredField;
            dataGrid.UpdateResubmit = provider.UpdateResubmitRecord;

            dataGrid.Initialize(DropDownListManager.Get, provider.DataGrid_BeforeUpdate, OnSubClaimIndexChanged,
                                OnParentIndexChanged, OnDropDownIndexChanged, subClaim);

            return hasDataGridRow;
        }

        /// <summary>
        /// Returns true when the grid has no items or its data has no rows. Otherwise it checks the
        /// row at EditItemIndex and returns false with errorMessage set at the first failed field.
        /// </summary>
        public bool CheckRequiredField(ClaimDataGrid grid, ref string errorMessage, bool isTravelRequest)
        {
            bool hasSubClaimAndItem = false;
            string claimCode = string.Empty;
            Control contain = grid.NamingContainer;
            if (grid.Items.Count > 0)
            {
                #region "dtXmlTemplate: Get Template form XML Template and RowFilter"
                DataTable dtXmlTemplate = grid.Template_Load(contain.Page, grid.TemplateName);
                DataView dvGrid = grid.DataAdapter.DS.Tables[0].DefaultView;
                DataView dvXmlTemplate = dtXmlTemplate.DefaultView;
                // Case-insensitive comparison lets the 'true' filter below match values such as
                // "True" in the template XML.
                dtXmlTemplate.CaseSensitive = false;
                dvXmlTemplate.RowFilter = " ViewFolder='true' and EditForm='true' ";

                DataView dvValidate = null;
                DataView dvNotValidate = null;
                DataTable dtGroupField = null;

                if (dvGrid.Count > 0)// Datagrid
                {
                    if (!isTravelRequest)
                    {
                        // For Claim
                        HiddenField hidClaimCode = (HiddenField)contain.FindControl("hidClaimCode");
                        // A hidden value such as "X[Y]" gives "Y": the part after '[' is kept and
                        // the closing ']' is removed.
                        claimCode = hidClaimCode.Value;
                        if (claimCode.Contains("["))
                            claimCode = claimCode.Split('[')[1].Replace("]", "");

                        // With no SUBCODE column, or an empty value, no group-field rules are used
                        // and only the template's Required flags apply.
                        string subClaim = dvGrid.Table.Columns.Contains("SUBCODE") ? (dvGrid[grid.EditItemIndex]["SUBCODE"].ToTrim()) : "";
                        if (!string.IsNullOrEmpty(subClaim))
                        {
                            hasSubClaimAndItem = true;
                            var g = new GroupFieldManager(Credential);
                            dtGroupField = g.GetGroupField(claimCode);
                            // Group fields that belong to other sub-claims are skipped during
                            // validation.
                            dvNotValidate = new DataView(dtGroupField) { RowFilter = " SUB_CLAIM<>'" + EscapeLiteral(subClaim) + "' " }; // Not for validation
                            // Group fields of this sub-claim that are marked required must be
                            // checked even when the template does not mark them Required.
                            dvValidate = new DataView(dtGroupField) { RowFilter = " SUB_CLAIM='" + EscapeLiteral(subClaim) + "' and IS_REQUIRED=true " }; // For validation            
                        }
                    }

                    bool dtRow = true;
                    // For travel requests claimCode stays empty here, so both lookups run with an
                    // empty code.
                    bool transportClaim = new CodeManager(Credential).IsTransportClaim(claimCode);

                    TemplateManager manager = new TemplateManager(Credential, ClaimToken);
                    DataSet ds = manager.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), claimCode);

                    DataTable dtt = ds.Tables["TemplateInfo"];
                    if (dtt != null && dtt.Rows.Count > 0)
                    {
                        if (dtt.Columns.Contains("Validate"))
                        {
                            // The receipt check defaults to on and is turned off only by a false
                            // Validate flag in the first TemplateInfo row.
                            dtRow = dtt.Rows[0]["Validate"].ToBoolean();
                        }
                    }

                    if (!transportClaim)
                    {
                        if (dtRow)
                        {
                            // A zero or missing receipt amount fails at once. The message uses the
                            // template's header for RECEIPT_AMOUNT, or "Receipt Amount" when the
                            // template has no such row.
                            if (dvGrid[grid.EditItemIndex]["RECEIPT_AMOUNT"].ToDouble() == 0)
                            {
                                DataView dv = new DataView(dtXmlTemplate) { RowFilter = " UseField='RECEIPT_AMOUNT' " };
                                string requiredField = "Receipt Amount";
                                if (dv.Count > 0)
                                    requiredField = dv[0].Row["HeaderText"].ToTrim();

                                errorMessage = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, requiredField);
                                return false;
                            }
                        }
                    }
                    string requiredHeader = string.Empty;
                    // The filtered rows are copied to a new table so that index i lines up with
                    // the HeaderText row ValidateField reads.
                    dtXmlTemplate = dvXmlTemplate.ToTable();
                        //Check Required field at Main Claim Template
                        for (int i = 0; i < dtXmlTemplate.Rows.Count; i++)
                        {
                            string useField = dtXmlTemplate.Rows[i]["UseField"].ToTrimUp();
                            // A field is checked when the template marks it Required or when it is
                            // a required group field of the current sub-claim.
                            if (dtXmlTemplate.Rows[i]["Required"].ToBoolean() || DataUtil.GetFieldNameExisted(useField, dvValidate))
                            {
                                if (hasSubClaimAndItem)
                                {
                                    if (DataUtil.GetFieldNameExisted(useField, dvValidate))
                                    {
                                        // A required field of this sub-claim is validated here. It
                                        // is then found in the full group list below and skipped,
                                        // so it is not checked twice.
                                        if (!ValidateField(useField, ref dvGrid, grid, i, ref errorMessage, dtXmlTemplate, requiredHeader))
                                            return false;
                                    }
                                    else if (DataUtil.GetFieldNameExisted(useField, dvNotValidate))
                                        continue;
                                }
                                if (!string.IsNullOrEmpty(useField))
                                {
                                    if (hasSubClaimAndItem)
                                    {
                                        // The filter on the shared DefaultView stays in place, so
                                        // it is cleared to search all group fields; any field in
                                        // some group is left to the sub-claim rules above.
                                        dtGroupField.DefaultView.RowFilter = string.Empty;
                                        if (DataUtil.GetFieldNameExisted(useField, dtGroupField.DefaultView))
                                            continue;
                                    }
                                }
                                if (!ValidateField(useField, ref dvGrid, grid, i, ref errorMessage, dtXmlTemplate, requiredHeader))
                                    return false;
                            }
                        }
                    }
            }
            #endregion

            Panel pnlHeader = (Panel)contain.FindControl("pnlHeaderUserControl");
            if (pnlHeader != null && pnlHeader.HasControls())
            {
            }

            return true;
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted filter literals, so "a'b" becomes "a''b";
        /// null is returned as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Two checks run in turn, and when both fail the empty-value message replaces the
        /// positive-value message. The row is read from the table at EditItemIndex rather than
        /// through the view.
        /// </summary>
        private bool ValidateField(string field, ref DataView dv, ClaimDataGrid grid, int i, ref string errorMessage, DataTable dtTemplate, string requiredField)
        {
            bool validated = true;

            // Names containing GST_AMOUNT, EXCHANGE_RATE or FOREIGN_CURRENCY, or starting with
            // CURRENCY (except CURRENCY_CODE), must be greater than zero, so CURRENCY_RATE = 0
            // fails.
            if ((field.Contains("GST_AMOUNT") || field.Contains("EXCHANGE_RATE") || field.Contains("FOREIGN_CURRENCY")) //FREETEXT
                || (field.StartsWith("CURRENCY") && !field.Equals("CURRENCY_CODE"))) //DROPDOWNLIST
            {
                if (dv.Table.Rows[grid.EditItemIndex][field].ToDouble() <= 0.0)
                {
                    errorMessage = string.Format("{0} must be greater than {1}.", dtTemplate.Rows[i]["HeaderText"].ToTrim(), "zero");
                    validated = false;
                }
            }

            // The literal "  :  " is treated as empty, just like a blank value.
            if (string.IsNullOrEmpty(dv.Table.Rows[grid.EditItemIndex][field].ToTrim()) || dv.Table.Rows[grid.EditItemIndex][field].Equals("  :  ")) //FREETEXT
            {
                requiredField = dtTemplate.Rows[i]["HeaderText"].ToTrim();
                errorMessage = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, requiredField);
                validated = false;
            }

            return validated;
        }

        /// <summary>
        /// Other sub-claims' fields are disabled first and this sub-claim's fields are enabled
        /// second, so a field listed under both ends up enabled.
        /// </summary>
        public void SetControlStatus(string claimCode, string subClaim, DataGridItem e)
        {
            DataTable dtXmlTemplate = new GroupFieldManager(Credential).GetGroupField(claimCode);
            SetStatus(dtXmlTemplate, e, subClaim, "<>", false);
            SetStatus(dtXmlTemplate, e, subClaim, "=", true);
        }

        private void SetStatus(DataTable dtColumn, DataGridItem e, string subClaim, string sOperator, bool enable)
        {
            DataView dvColumn = dtColumn.DefaultView;
            // The filter is set on the table's shared DefaultView and stays in place after this
            // call.
            dvColumn.RowFilter = " SUB_CLAIM " + sOperator + " '" + EscapeLiteral(subClaim) + "'";
            if (dvColumn.Count > 0)
            {
                for (int i = 0; i < dvColumn.Count; i++)
                {
                    string field = dvColumn[i].Row["FIELD"].ToTrim();

                    if (field.ToUpper().Contains("FILE"))
                    {
                        // The found control is cast to WebControl, so a control with this ID that
                        // is not a WebControl throws InvalidCastException.
                        WebControl webControl = (WebControl)e.FindControl(field);
                        if (webControl != null)
                            webControl.Enabled = enable;
                    }
                    else
                    {
                        WebControl webControl = (WebControl)e.FindControl(field);
                        if (webControl != null)
                            webControl.Enabled = enable;
                    }
                }
            }
        }

        public void OnSubClaimIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, ref DropDownList ddl)
        {
            // Nothing is rebound when the token has no SubCategory or no category is given.
            if (string.IsNullOrEmpty(this.ClaimToken.SubCategory) || string.IsNullOrEmpty(category))
                return;

            var dropDownListManager = new DropDownListManager(Credential, this.ClaimToken);
            DataView dataView = dropDownListManager.Get(category, claimCode, prm);
            // A blank CODE/DESC row is added to the view's table. Sorting by DESC puts it first,
            // so the list can show no choice.
            DataRowView newRow = dataView.AddNew();
            newRow["CODE"] = "";
            newRow["DESC"] = "";
            newRow.EndEdit();
            dataView.Sort = "DESC";
            ddl.DataSource = dataView;
            ddl.DataTextField = "DESC";
            ddl.DataValueField = "CODE";
            ddl.DataBind();
            // Setting a value that is not among the bound items makes the DropDownList throw
            // ArgumentOutOfRangeException.
            ddl.SelectedValue = selected;

            // The bound view is kept in session under "ddlt" for later requests.
            HttpContext.Current.Session["ddlt"] = ddl.DataSource;
        }

        /// <summary>
        /// Only the entries at index child in category, selected and ddl are used; parent and txt
        /// are not read.
        /// </summary>
        public void OnParentIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, List<string> category, List<string> selected, int parent, int child, ref List<DropDownList> ddl, List<TextBox> txt = null)
        {
            if (string.IsNullOrEmpty(this.ClaimToken.ParentChildCode) || string.IsNullOrEmpty(category[child]))
                return;

            var dropDownListManager = new DropDownListManager(Credential, this.ClaimToken);
            DataView dataView = dropDownListManager.Get(category[child], claimCode, prm);
            DataRowView newRow = dataView.AddNew();
            newRow["CODE"] = "";
            newRow["DESC"] = "";
            newRow.EndEdit();
            dataView.Sort = "DESC";
            ddl[child].DataSource = dataView;
            ddl[child].DataTextField = "DESC";
            ddl[child].DataValueField = "CODE";
            ddl[child].DataBind();
            ddl[child].SelectedValue = selected[child];

            // Each child list gets its own session key, so child 2 is stored under "ddlt2".
            HttpContext.Current.Session["ddlt" + child.ToString()] = ddl[child].DataSource;
        }

        public void OnDropDownIndexChanged(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, TextBox txt)
        {
            // Runs only when the token enables dropdown-to-text updates and a value is selected.
            if (!this.ClaimToken.EnableDropDownChangeText || string.IsNullOrEmpty(selected))
                return;

            var dropDownListManager = new DropDownListManager(Credential, this.ClaimToken);
            DataTable dt = dropDownListManager.Get(category, claimCode, prm).ToTable();
            // The text box gets the DESC of the row whose CODE equals the selected value, or null
            // when no row matches.
            txt.Text = dt.AsEnumerable().Where(dr => dr.Field<string>("CODE").Equals(selected)).Select(dr => dr.Field<string>("DESC")).FirstOrDefault();
        }

        #endregion
    }
}
