/*
 * Edits the rows of one claim table in a ListView whose columns, field kinds and input controls
 * come from a template table. A host sets the tokens, table, template and filter properties,
 * assigns the delegate fields, and then calls Initialize on every request. Initialize opens a
 * connection, builds the adapter's select command from the template fields, adds the pending new
 * row again if one exists, installs the item templates and binds. The edit, update, delete and
 * cancel handlers change flags kept in ViewState and copy control values back into the DataTable.
 * They run the audit and the host's validation, write through the adapter and rebind. Attachment
 * names are carried between postbacks in Session under the field name plus the item index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Controls.ClaimList;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using LogUtil = Lorrerex.Misc.Utils.LogUtil;
using EncryptUtil = Lorrerex.Misc.Utils.EncryptUtil;
using WebUtil = Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebUtil;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>
    /// A ListView that loads, edits, saves and deletes claim rows through an IAdapter. TableSource
    /// reads the adapter's first table, so none of the handlers can run until Initialize has
    /// assigned DataAdapter.
    /// </summary>
    public class BaseClaimListView : ListView
    {
        #region Controls

        /// <summary>
        /// Receives the formatted footer total that ListView_ItemDataBound computes when it binds
        /// the first data item.
        /// </summary>
        public Label Sum { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Supplies the role flags read during save, update and resubmit: IsSup, IsSupEdit,
        /// IsAdminEdit, DoSubmit, IsRejected and Role.
        /// </summary>
        public Actor Actor { get; set; }

        public DbToken DbToken { get; set; }
        public DbConnect DbConnect { get; set; }
        public ClaimToken ClaimToken { get; set; }
        public SignInToken SignInToken { get; set; }
        public CredentialToken Credential { get; set; }

        public string EmpNo { get; set; }
        public string TransNo { get; set; }
        /// <summary>
        /// EmpNo, ClaimCode and TransNo are copied into both item templates; Condition and SubClaim
        /// go into the select command built in DataAdapter_Initialize.
        /// </summary>
        public string ClaimCode { get; set; }
        public string SubClaim { get; set; }
        public string Condition { get; set; }
        public string TableName { get; set; }
        public string TemplateName { get; set; }
        public bool IsTravelRequest { get; set; }

        private bool ReadOnly { get; set; }
        /// <summary>
        /// Passed to DataUtil.GetSelectCommand together with Condition and SubClaim.
        /// </summary>
        private bool ApproveCheckBox { get; set; }

        /// <summary>
        /// Kept in ViewState so it survives postbacks. While it is set, Initialize appends a row
        /// again on each request, so the unsaved row added by ListView_NewRow is back at the same
        /// index before events run.
        /// </summary>
        private bool IsNew
        {
            get { return ViewState["ISNEW"].ToBoolean(); }
            set { ViewState["ISNEW"] = value; }
        }

        private bool IsEdit
        {
            get { return ViewState["ISEDIT"].ToBoolean(); }
            set { ViewState["ISEDIT"] = value; }
        }

        /// <summary>
        /// Set by ListView_NewRow. The first data item bound with a non-empty sub claim value
        /// stores that value in SelectedSubClaim and clears this flag.
        /// </summary>
        private bool IsFirst
        {
            get { return ViewState["ISFIRST"].ToBoolean(); }
            set { ViewState["ISFIRST"] = value; }
        }

        private bool IsFirstEdit
        {
            get { return ViewState["ISFIRSTEDIT"].ToBoolean(); }
            set { ViewState["ISFIRSTEDIT"] = value; }
        }

        /// <summary>
        /// Set when a supervisor saves with an empty reason field, in which case the audit call is
        /// skipped. New, edit and cancel paths reset it.
        /// </summary>
        private bool IsAmend
        {
            get { return ViewState["ISAMEND"].ToBoolean(); }
            set { ViewState["ISAMEND"] = value; }
        }

        private string SelectedSubClaim
        {
            get { return ViewState["SelectedSubClaim"] != null ? (string)ViewState["SelectedSubClaim"] : string.Empty; }
            set { ViewState["SelectedSubClaim"] = value; }
        }

        private List<string> SelectedCodes
        {
            // When the key is absent, the getter returns a new empty list that is not stored in
            // ViewState. Changes made to that list, such as Clear, are therefore not kept.
            get { return ViewState["SelectedCodes"] != null ? (List<string>)ViewState["SelectedCodes"] : new List<string>(); }
            set { ViewState["SelectedCodes"] = value; }
        }

        private List<string> SelectedIndexes
        {
            get { return ViewState["SelectedIndexes"] != null ? (List<string>)ViewState["SelectedIndexes"] : new List<string>(); }
            set { ViewState["SelectedIndexes"] = value; }
        }

        #endregion

        #region Data

        /// <summary>
        /// Assigned by reference through BaseHandler.SwitchDbType in DataAdapter_Initialize.
        /// Several handlers dispose it after binding, so it is rebuilt on each request.
        /// </summary>
        public IAdapter DataAdapter;

        public DataTable TableSource
        {
            get
            {
                return DataAdapter.DS.Tables[0];
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Callbacks supplied by the host. BeforeUpdate is checked for null before use.
        /// UpdateResubmit, ToCheckRequiredField and ToSetControlStatus are called with no null
        /// check, so they must be assigned before an update or a sub-claim bind.
        /// </summary>
        public BeforeUpdateHandler BeforeUpdate;
        public UpdateResubmitHandler UpdateResubmit;
        public SubClaimIndexChangedHandler SubClaimIndexChanged;
        public ParentIndexChangedHandler ParentIndexChanged;
        public DropDownIndexChangedHandler DropDownIndexChanged;

        public GetListDelegate ToGetList;
        public CheckRequiredFieldDelegate ToCheckRequiredField;
        public SetControlStatusDelegate ToSetControlStatus;

        /// <summary>
        /// Raised only after a successful write in ListView_Update, with the original update
        /// arguments.
        /// </summary>
        private event EventHandler AfterUpdate;

        #endregion

        /// <summary>
        /// The naming container is where the hidden fields hidReason, hidSubClaim and
        /// hidSubCategoryCode, the txtReason box and pnlHeaderUserControl are looked up.
        /// </summary>
        private Control Container
        {
            get { return NamingContainer; }
        }

        /// <summary>
        /// The handlers are wired in the constructor, so every instance handles its own edit,
        /// update, delete, cancel and data-bound events without any setup from the host.
        /// </summary>
        public BaseClaimListView()
        {
            ItemEditing += ListView_Edit;
                //Call this  method  for  handling  the  ItemEdit  event  of  the  ListView  control
            ItemUpdating += ListView_Update;
                //Call this  method for handling  the  ItemUpdating  event  of  the  ListView  control
            ItemDeleting += ListView_Delete;
                //Call this  method  for  handling  the  ItemDeleting  event  of  the  ListView  control
            ItemCanceling += ListView_Cancel;
                //Call this  method for  handling the ItemCanceling  event  of the  ListView  control
            ItemDataBound += ListView_ItemDataBound;
        }

        /// <summary>
        /// Makes sure a connection exists. It lets BaseHandler pick the adapter for the DbToken and
        /// then points the adapter at a select over the template columns, keyed by the primary
        /// columns TransManager reports for TableName.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
                OpenConn();

            if (DbConnect != null) new BaseHandler(Credential).SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);
            var transManager = new TransManager(Credential, ClaimToken);
            var tableInfo = new TableInfo()
            {
                TableName = TableName,
                Columns = GetListViewFields(this).ToArray(),
                PrimaryColumns = transManager.GetPrimaryColumns(TableName).ToArray(),
            };
            // The select command combines the filtered template column list with Condition,
            // ApproveCheckBox and SubClaim. The TableInfo carries the same columns and the primary
            // keys.
            DataAdapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, TableName, Condition, null, ApproveCheckBox, SubClaim), tableInfo);
        }

        /// <summary>
        /// Appends the row that new-row editing works on. With EnableCopyClaimRow set and at least
        /// one row present, it copies the last row and blanks its identity, status, amounts and
        /// audit columns, so the copy counts as a fresh unsaved line. For example, with three rows
        /// the new row sits at index 3 and holds row 2's values except those twelve columns.
        /// </summary>
        private void ListView_AddRow()
        {
            DataTable dataTable = TableSource;
            if (dataTable.Rows.Count > 0 && ClaimToken.EnableCopyClaimRow)
            {
                DataRow oldRow = dataTable.Rows[dataTable.Rows.Count - 1];
                DataRow newRow = dataTable.NewRow();
                // ToArray gives the new row its own value array instead of sharing the old row's
                // array.
                newRow.ItemArray = oldRow.ItemArray.ToArray();

                // Clearing TRANS_NO is also what lets ListView_Cancel recognise the copy as
                // unsaved and remove it. All twelve columns must exist in the table, or the
                // DataRow indexer throws.
                newRow["TRANS_NO"] = DBNull.Value;
                newRow["REC_ID"] = DBNull.Value;
                newRow["STATUS"] = DBNull.Value;
                newRow["CLAIM_AMOUNT"] = DBNull.Value;
                newRow["EMPLOYER_AMOUNT"] = DBNull.Value;
                newRow["APPLY_DATE"] = DBNull.Value;
                newRow["ENTERED_BY"] = DBNull.Value;
                newRow["AMENDED_BY"] = DBNull.Value;
                newRow["SUBMITTED_DATETIME"] = DBNull.Value;
                newRow["SUBMITTED_BY"] = DBNull.Value;
                newRow["MODIFIED_DATETIME"] = DBNull.Value;
                newRow["MODIFIED_BY"] = DBNull.Value;

                dataTable.Rows.Add(newRow);
            }
            else
            {
                DataRow newRow = dataTable.NewRow();
                dataTable.Rows.Add(newRow);
            }
        }

        #region ListView

        //
        //  The  following method  is  used  to  bind  the  row at  the  particular  index for  the edit
        //  operation on a  record 
        //
        public void ListView_NewRow()
        {
            ListView_AddRow();
            // The added row is the last one in Rows, so this index puts it into edit mode.
            EditIndex = TableSource.Rows.Count - 1;
            // Removes any attachment name left in Session by an earlier row at this index, so
            // ListView_Save does not attach it to the new row.
            ClearAttachmentSession(EditIndex);
            IsNew = true;
            IsEdit = false;
            IsFirst = true;
            IsAmend = false;
            SelectedSubClaim = string.Empty;
            SelectedCodes.Clear();
            SelectedIndexes.Clear();
            BindData();
            // The adapter is disposed once the bind is done; the next request builds it again
            // through Initialize.
            DataAdapter.Dispose();
        }

        /// <summary>
        /// Installs the layout, item, edit and empty templates. Both item templates get the same
        /// tokens, the live TableSource, a freshly loaded template table and the host's list
        /// callback used to fill choice lists.
        /// </summary>
        private void ListView_Load(ListView list, GetListDelegate getList)
        {
            // Load Layout
            list.LayoutTemplate = new ClmLayoutTemplate();
            // Load ItemTemplate
            list.ItemTemplate = new ClmItemTemplate()
            {
                EmpNo = EmpNo,
                ClaimCode = ClaimCode,
                TransNo = TransNo,
                ClaimToken = ClaimToken,
                Credential = Credential,
                SignInToken = SignInToken,
                TableSource = TableSource,
                TemplateTable = Template_Load(Container.Page, TemplateName),
                ToGetList = getList,
            };
            // Load EditItemTemplate
            list.EditItemTemplate = new ClmEditItemTemplate()
            {
                EmpNo = EmpNo,
                ClaimCode = ClaimCode,
                TransNo = TransNo,
                ClaimToken = ClaimToken,
                Credential = Credential,
                SignInToken = SignInToken,
                TableSource = TableSource,
                TemplateTable = Template_Load(Container.Page, TemplateName),
                ToGetList = getList,
            };
            // Loade EmptyDataTemplate
            list.EmptyDataTemplate = new ClmEmptyDataTemplate();
        }

        /// <summary>
        /// Copies the edited controls of one item into the matching DefaultView row. The same
        /// e.ItemIndex addresses the rendered item and dv, and this matches because BindData binds
        /// the DataTable, whose list view is DefaultView.
        /// </summary>
        public void ListView_Save(BaseClaimListView list, ListViewUpdateEventArgs e)
        {
            // Counts the child panels inside ClaimListViewForm. Each template row with EditForm or
            // ViewFolder set takes one slot in template order, and its input control is that
            // slot's child at position 2.
            int panelControlIndex = 0;
            DataView dv = list.TableSource.DefaultView;
            DataTable tb = Template_Load(Container.Page, list.TemplateName);
            Panel pnlClaimListViewForm = Items[e.ItemIndex].FindControl("ClaimListViewForm") as Panel;

            // If the edit form panel is not found, nothing is copied and no audit runs.
            if (pnlClaimListViewForm == null) return;
            
            foreach (DataRow row in tb.Rows)
            {
                string useField = row["UseField"].ToTrim();
                if (!row["EditForm"].ToBoolean() && !row["ViewFolder"].ToBoolean())
                    continue;
                Control ctrl = pnlClaimListViewForm.Controls[panelControlIndex].Controls[2];
                // The counter moves on before the FieldType switch, so a ReadOnly field still uses
                // up its slot. For example, with template rows A (EditForm), B (neither), C
                // (ViewFolder, ReadOnly) and D (EditForm), A reads slot 0, B takes none, C takes
                // slot 1 but is skipped, and D reads slot 2.
                panelControlIndex++;

                object value;
                switch (row["FieldType"].ToString())
                {
                        // Read Only
                    case "ReadOnly":
                        continue;
                        // Date
                    case "Date":
                        value = ((UiDatePicker)ctrl).Text;
                        // A date text that converts to DateTime.MinValue becomes null, and the
                        // final assignment stores it as DBNull.
                        value = ((value.ToDateTime() != DateTime.MinValue) ? value : null);
                        break;
                        // Drop down list
                    case "DropDown":
                        value = ((DropDownList)ctrl).SelectedItem.Value;
                        break;
                        // Check box
                    case "CheckBox":
                        value = ((CheckBox)ctrl).Checked;
                        break;
                        // Amount 
                    case "Dollar":
                        value = ((CustomTextBox)ctrl).Text;
                        // A client-side "NaN" is stored as 0. Other amounts are rounded to two
                        // places, so 10.456 is stored as 10.46, while EXCHANGE_RATE keeps its text
                        // unrounded.
                        if (value.ToString().EqualsIngoreCase("NaN")) value = 0;
                        if (!useField.EqualsIngoreCase("EXCHANGE_RATE")) value = System.Math.Round(value.ToDouble(), 2);
                        break;
                        // Numeric
                    case "Numeric":
                        value = ((CustomTextBox)ctrl).Text;
                        value = value.ToDouble();
                        break;
                        // Time 
                    case "Time":
                        string timeValue = ((CustomTextBox)ctrl).Text;
                        // A lone colon means both time parts were left empty, so the field is
                        // stored as DBNull.
                        value = timeValue.Trim().Equals(":") ? string.Empty : timeValue;
                        break;
                        // Attachment file 
                    case "SelectAttachFileForm":
                        // Picks the attachment value in this order: a newly uploaded file, then a
                        // name kept in Session for this field and item, then the value already in
                        // the row, then DBNull. The link and remove box sit at positions 3 and 4
                        // beside the upload control.
                        FileUpload idFileAttachment = (FileUpload)ctrl;
                        HyperLink hyperLink = (HyperLink)idFileAttachment.Parent.Controls[3];
                        CheckBox checkBoxRemove = (CheckBox)idFileAttachment.Parent.Controls[4];

                        if (!string.IsNullOrEmpty(idFileAttachment.PostedFile != null ? idFileAttachment.PostedFile.FileName : null))
                        {
                            LogUtil.WriteLog("Claim Mobile In Attachment");
                            ResultItem result = WebUtil.SaveFile(idFileAttachment, SignInToken, ClaimToken,
                                                                 EmpNo, ClaimCode);
                            // When saving the upload fails, the message is shown and continue
                            // skips both the remove check and the row assignment, so the row keeps
                            // its previous value for this field.
                            if (result.Status == -1)
                            {
                                MsgBox.Prompt(Page, result.Message, PromptTypes.OK);
                                continue;
                            }
                            else
                            {
                                value = result.Message;
                                LogUtil.WriteLog("Claim Mobile out Attachement");
                                hyperLink.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + value.ToTrim());
                                hyperLink.Target = "_blank";
                                hyperLink.Text = value.ToTrim();
                                checkBoxRemove.CssClass = "middle nowrap";

                                // Keeping the saved name under UseField plus item index, such as
                                // DOC2 for field DOC on item 2, lets a later save of the same
                                // item, for instance after a failed required-field check, reuse
                                // the file without another upload.
                                HttpContext.Current.Session[row["UseField"].ToTrim() + e.ItemIndex] = hyperLink.Text;
                                LogUtil.WriteLog("Claim Attachment text 1" + hyperLink.Text);
                            }
                        }
                        else
                        {
                            if (HttpContext.Current.Session[row["UseField"].ToTrim() + e.ItemIndex] != null)
                            {
                                value = HttpContext.Current.Session[row["UseField"].ToTrim() + e.ItemIndex];
                                if (!string.IsNullOrEmpty(value.ToTrim()))
                                {
                                    hyperLink.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + value.ToTrim());
                                    hyperLink.Target = "_blank";
                                    hyperLink.Text = value.ToTrim();
                                    checkBoxRemove.CssClass = "middle nowrap";

                                    LogUtil.WriteLog("Claim Attachment text 2" + hyperLink.Text);
                                }
                            }
                            else if (!string.IsNullOrEmpty(row["UseField"].ToTrim()))
                            {
                                // Without a Session entry, the value already in the row is kept
                                // and shown as a link. The DBNull branch below is reached only
                                // when UseField is empty.
                                value = dv[e.ItemIndex].Row[row["UseField"].ToTrim()].ToTrim();
                                
                                if (!string.IsNullOrEmpty(value.ToTrim()))
                                {
                                    hyperLink.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + value.ToTrim());
                                    hyperLink.Target = "_blank";
                                    hyperLink.Text = value.ToTrim();
                                    checkBoxRemove.CssClass = "middle nowrap";
                                }
                                LogUtil.WriteLog("Claim Attachment text 3" + hyperLink.Text);
                            }
                            else {
                                value = DBNull.Value;

                                LogUtil.WriteLog("Claim Attachment text 4 " + (value != null ? value.ToString() : null));
                            }
                        }
                        // A checked remove box overrides every source above: it drops the Session
                        // entry and stores DBNull.
                        if (checkBoxRemove.Checked)
                        {
                            LogUtil.WriteLog("Claim Attachement Remove In");
                            if (HttpContext.Current.Session[row["UseField"].ToTrim() + e.ItemIndex] != null)
                                HttpContext.Current.Session.Remove(row["UseField"].ToTrim() +
                                                                   e.ItemIndex);
                            value = DBNull.Value;
                            LogUtil.WriteLog("Claim Attachment Remove Out" + (value != null ? value.ToString() : null));
                        }
                        break;
                    case "AutoComplete":
                        value = ((TextBox)ctrl).Text.Trim();
                        break;
                    case "AutoRunningNumber":
                        value = ((Label)ctrl).Text.Trim();
                        break;
                    case "SmartSearch":
                        value = ((TextBox)ctrl).Text.Trim();
                        break;
                        // ParentChild Combine List
                    case "ParentChild":
                        value = ((DropDownList)ctrl).SelectedItem.Value;
                        break;
                        // 文本输入
                    default:
                        value = ((TextBox)ctrl).Text.Trim();
                        break;
                }
                // Null and empty-string values are stored as DBNull. A false checkbox is not
                // empty, so it is stored as false.
                dv[e.ItemIndex].Row[useField] = (value != null && !string.IsNullOrEmpty(value.ToString())) ? value : DBNull.Value;
            }

            // A supervisor whose reason field exists but is blank is flagged as amending and not
            // audited here. Every other case, including a missing reason field, audits the edited
            // row. The audit runs after the new values have been written into TableSource.
            if (Actor.IsSup)
            {
                HiddenField hidReason = (HiddenField)Container.FindControl("hidReason");
                if (hidReason != null && string.IsNullOrEmpty(hidReason.Value.Trim()))
                {
                    IsAmend = true;
                }
                else
                {
                    DataTable templateTable = Template_Load(Container.Page, TemplateName);
                    new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, templateTable, Actor.Role, TableName, e.ItemIndex);
                }
            }
            else
            {
                DataTable templateTable = Template_Load(Container.Page, TemplateName);
                new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, templateTable, Actor.Role, TableName, e.ItemIndex);
            }

            if (Container != null)
            {
                Panel pnlHeaderUserControl = (Panel)Container.FindControl("pnlHeaderUserControl");
                if (pnlHeaderUserControl != null && pnlHeaderUserControl.HasControls())
                {
                }
            }
        }
        //
        //  The  following method is for handling the edit operation  on the ListView  control.
        //
        private void ListView_Edit(object sender, ListViewEditEventArgs e)
        {
            // The flags are reset before binding so the edit template renders for the chosen item
            // with no leftover amendment state.
            IsEdit = true;
            IsFirstEdit = true;
            IsAmend = false;

            EditIndex = e.NewEditIndex;
            ClearAttachmentSession(EditIndex);
            BindData();
        }

        private void ListView_Delete(object sender, ListViewDeleteEventArgs e)
        {
            // The audit runs before the delete because dv.Delete removes the row from the
            // DefaultView at this index.
            DataTable templateTable = Template_Load(Container.Page, TemplateName);
            new BaseHandler(Credential).AuditForDelete(SignInToken, TableSource, templateTable, Actor.Role, TableName, e.ItemIndex, true);
            DataView dv = TableSource.DefaultView;
            dv.Delete(e.ItemIndex);

            #region AutoRunningNumber.
            // Fields of kind AutoRunningNumber are renumbered 1..n over the remaining view rows.
            // For example, lines numbered 1, 2, 3 and 4 with the second deleted become 1, 2 and 3.
            // The adapter update then writes both the delete and the new numbers.
            List<string> autoNumFields =
                templateTable.Rows.Cast<DataRow>()
                    .Where(row => row["FieldType"].ToString().EqualsIngoreCase("AutoRunningNumber"))
                    .Select(row => row["UseField"].ToString())
                    .ToList();
            if (autoNumFields.Count > 0)
            {
                foreach (string fieldName in autoNumFields)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        dv[i][fieldName] = (i + 1);
                    }
                }
            }
            #endregion

            DataAdapter.Update(DataAdapter.DS);
            EditIndex = -1;
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }

        /// <summary>
        /// Saves the edited item in stages: copy the controls into the row, check required fields,
        /// run the host's BeforeUpdate with the amendment reason, write through the adapter, handle
        /// resubmission, and rebind out of edit mode. Every early return leaves EditIndex
        /// unchanged, so the item stays in edit mode with the values typed in.
        /// </summary>
        private void ListView_Update(object sender, ListViewUpdateEventArgs e)
        {
            ListView_Save(this, e);

            string check = string.Empty;
            string message = string.Empty;
            if (!CheckRequiredField(ref check))
            {
                Prompt(check);
                // After a failed check, the sub-claim-dependent control states are applied to the
                // item again using the sub claim kept in hidSubClaim.
                HiddenField subClaimCategory = (HiddenField)Container.FindControl("hidSubClaim");
                if (subClaimCategory != null)
                {
                    if (!string.IsNullOrEmpty(subClaimCategory.Value))
                        SetControlStatus(ClaimCode, subClaimCategory.Value, Items[e.ItemIndex]);
                }
                return;
            }
            if (BeforeUpdate != null)
            {
                HiddenField hidReason = (HiddenField)Container.FindControl("hidReason");
                if (hidReason != null && !string.IsNullOrEmpty(hidReason.Value))
                    TableSource.DefaultView[e.ItemIndex].Row["REASON_AMENDMENT"] = hidReason.Value.Trim();
                bool isValid = BeforeUpdate(TableSource.DefaultView, e.ItemIndex, ref message, DataAdapter);
                // BeforeUpdate has already run at this point. An editing supervisor or admin with
                // an empty reason gets the client prompt asking for one and no write. Once a
                // reason is present it is cleared, so the next edit has to supply a new one.
                if ((Actor.IsSupEdit || Actor.IsAdminEdit) && hidReason != null)
                {
                    if (string.IsNullOrEmpty(hidReason.Value))
                    {
                        TextBox txtReason = (TextBox)Container.FindControl("txtReason");
                        if (txtReason != null && !string.IsNullOrEmpty(txtReason.Text)) txtReason.Text = "";
                        Container.Page.ClientScript.RegisterStartupScript(typeof(Page), "PromptReason", "<script>PromptReasonForAmendment();</script>");
                        return;
                    }
                    hidReason.Value = "";
                }

                if (!isValid)
                {
                    if (!string.IsNullOrEmpty(message)) Prompt(message);
                    return;
                }
            }
            // Reached only when required fields pass and BeforeUpdate, if assigned, accepted the
            // row.
            DataAdapter.Update(DataAdapter.DS);
            EditIndex = -1;
            UpdateResubmitRecord();
            if (AfterUpdate != null)
                AfterUpdate(this, e);

            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            if (DbConnect.dbConn != null) DbConnect.Dispose();
            // A message returned by BeforeUpdate is still shown after a successful save.
            if (!string.IsNullOrEmpty(message)) Prompt(message);
            DataAdapter.Dispose(); 
            HiddenField CategoryCode = (HiddenField)Container.FindControl("hidSubCategoryCode");
            CategoryCode.Value = "";
        }

        /// <summary>
        /// Rows with an empty TRANS_NO have never been saved, as with new or copied rows, so
        /// cancelling removes them. Saved rows are only taken out of edit mode.
        /// </summary>
        private void ListView_Cancel(object sender, ListViewCancelEventArgs e)
        {

            if (TableSource != null)
            {
                if (TableSource.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(TableSource.Rows[e.ItemIndex]["TRANS_NO"].ToString()))
                        TableSource.Rows.RemoveAt(e.ItemIndex);
                }
            }


            HiddenField hidReason = (HiddenField)Container.FindControl("hidReason");
            if (hidReason != null && !string.IsNullOrEmpty(hidReason.Value)) hidReason.Value = "";

            EditIndex = -1;
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }

        private void ListView_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                // Each data item gets the delete confirmation, client change handlers on the sub
                // claim, currency, receipt amount and medical date controls, and the control
                // states for its sub claim.
                if (e.Item == null) return;
                PromptDeleteButton(e);

                try
                {
                    string subClaim = "";

                    DropDownList SubDDL = (DropDownList)e.Item.FindControl("SUBCODE");
                    if (SubDDL != null)
                    {
                        subClaim = SubDDL.SelectedValue;
                        SubDDL.Attributes.Add("onchange", "OnChangeValue(" + SubDDL.ClientID + ")");
                        // IsFirst is set only by ListView_NewRow, so only the first sub claim
                        // bound after a new row is stored.
                        if (!string.IsNullOrEmpty(SubDDL.SelectedValue) && IsFirst)
                        {
                            SelectedSubClaim = SubDDL.SelectedValue;
                            IsFirst = false;
                        }
                    }

                    DropDownList CurrencyDDL = (DropDownList)e.Item.FindControl("CURRENCY_CODE");
                    if (CurrencyDDL != null)
                    {
                        CurrencyDDL.Attributes.Add("onchange", "OnCurrencyChange(" + CurrencyDDL.ClientID + ")");
                    }

                    CustomTextBox GSTAMOUNT = (CustomTextBox)e.Item.FindControl("GST_AMOUNT");
                    CustomTextBox RECEIPTAMOUNT = (CustomTextBox)e.Item.FindControl("RECEIPT_AMOUNT");
                    // The receipt amount blur handler is added only when a GST formula is
                    // configured and both amount boxes are present.
                    if (!string.IsNullOrEmpty(ClaimToken.GstFormula))
                    {
                        if (GSTAMOUNT != null && RECEIPTAMOUNT != null)
                        {
                            RECEIPTAMOUNT.Attributes.Add("onblur", "OnFocusChanged(this)");
                        }
                    }

                    UiDatePicker MEDICALDATE = (UiDatePicker)e.Item.FindControl("MEDICAL_DATE");
                    if (MEDICALDATE != null)
                    {
                        MEDICALDATE.Attributes.Add("onclick", "SetMedicalDateEvent(" + MEDICALDATE.ClientID + ")");
                    }

                    HiddenField hdSelSubCategoryCode = (HiddenField)Container.FindControl("hidSubClaim");
                    if (!string.IsNullOrEmpty(subClaim)) hdSelSubCategoryCode.Value = subClaim;

                    if (!string.IsNullOrEmpty(subClaim))
                        SetControlStatus(ClaimCode, subClaim, e.Item);
                }
                catch
                {
                    //ignore exception
                }

                // The footer total is worked out only while binding the first data item, once per
                // bind, so with no rows it is never computed.
                if (e.Item.DataItemIndex != 0) return;

                // Sum footer
                DataTable tmpTable = Template_Load(Container.Page, TemplateName);
                DataView dv = new DataView(TableSource);
                if (tmpTable == null) return;
                // Turning off case sensitivity lets the 'true' in the filter match stored values
                // in any letter case.
                tmpTable.CaseSensitive = false;
                // DataUtil.TemplateDv receives the sort column ColNumInt and a filter that keeps
                // viewable EMPLOYER_AMOUNT template rows. Each row left after filtering overwrites
                // Sum.Text, so the last one decides the label.
                DataView dataView = DataUtil.TemplateDv(tmpTable, "ColNumInt", "ViewFolder='true' and UseField='EMPLOYER_AMOUNT'");
                for (int i = 0; i < dataView.Count; i++)
                {
                    double d = -1;
                    string useField = dataView[i].Row["UseField"].ToTrimUp();
                    bool sumTotal = dataView[i].Row["SumTotal"].ToBoolean();
                    
                    if (useField.Trim().Contains("NUMERIC")) d = 0;
                    if (sumTotal)
                    {
                        // A SumTotal field adds each non-empty value rounded to two places and
                        // skips CURRENCY_CODE. Values 10.456, empty and 5 give 15.46; fields
                        // without SumTotal blank the label.
                        d = 0;
                        if (dv.Count > 0)
                        {
                            for (int j = 0; j < dv.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(dv.Table.Rows[j][useField].ToString()))
                                {

                                    if (useField != "CURRENCY_CODE")
                                        d += System.Math.Round(Convert.ToDouble(dv.Table.Rows[j][useField].ToString()), 2);
                                }
                            }
                        }
                    }
                    // The total is turned into text with the invariant culture, so the decimal
                    // point is always a dot before FormatUtil formats it.
                    Sum.Text = sumTotal ? FormatUtil.GetDoubleFormat(d.ToString(System.Globalization.CultureInfo.InvariantCulture), "", 0, null) : string.Empty;
                }
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Closes and disposes the connection when the control unloads at the end of each request.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            Dispose(true);
        }

        /// <summary>
        /// Creates and opens a new DbConnect when none exists, or when the existing one has no
        /// connection, replacing the instance the host passed in.
        /// </summary>
        private void OpenConn()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                DbConnect = new DbConnect();
                DbConnect.OpenConnection(DbToken);
            }
        }

        private void Dispose(bool disposing)
        {
            if (disposing && DbConnect != null)
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }

        /// <summary>
        /// Drops any attachment name kept in Session for the given item index, so a new edit
        /// starts from the stored row value.
        /// </summary>
        private void ClearAttachmentSession(int itemIndex)
        {
            DataTable tb = Template_Load(Container.Page, TemplateName);
            if (tb == null) return;
            foreach (DataRow row in tb.Rows)
                if (row["FieldType"].ToString() == "SelectAttachFileForm")
                    HttpContext.Current.Session.Remove(row["UseField"].ToTrim() + itemIndex);
        }

        /// <summary>
        /// Lets the host release the connection before unload. It reads DbConnect.dbConn directly,
        /// so DbConnect must already be set.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null) DbConnect.Dispose();
        }

        /// <summary>
        /// The host's entry point for each request. The adapter is built and the list bound before
        /// these handlers are stored. ToCheckRequiredField, ToSetControlStatus and UpdateResubmit
        /// are not set here and must be assigned directly.
        /// </summary>
        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate, SubClaimIndexChangedHandler onSubClaimIndexChanged, ParentIndexChangedHandler onParentIndexChanged, DropDownIndexChangedHandler onDropDownIndexChanged)
        {
            Initialize(getList);
            BeforeUpdate = onBeforeUpdate;
            ParentIndexChanged = onParentIndexChanged;
            SubClaimIndexChanged = onSubClaimIndexChanged;
            DropDownIndexChanged = onDropDownIndexChanged;
        }

        private void Initialize(GetListDelegate getList)
        {
            DataAdapter_Initialize();
            // Adds back the pending new row after the adapter supplies the table, so EditIndex
            // still points to it.
            if (IsNew) ListView_AddRow();
            ListView_Load(this, getList);
            BindData();
        }

        private void BindData()
        {
            // Binding the DataTable makes ListView read its DefaultView, which is why the handlers
            // index DefaultView with e.ItemIndex.
            DataSource = TableSource;
            DataBind();
            SetUserControlStatus();
        }


        /// <summary>
        /// The page argument is not read, and the GetCol helpers pass null. Each call creates a
        /// TemplateManager and asks for the named template sorted by ColNumInt.
        /// </summary>
        public DataTable Template_Load(Page page, string fileName)
        {
            TemplateManager templateManager = new TemplateManager(Credential, ClaimToken);
            return templateManager.GetTemplate(fileName, "ColNumInt", "");
        }

        /// <summary>
        /// Returns the HeaderText of the first template row whose UseField matches columnName in
        /// any letter case. Returns an empty string when there is no match or no template.
        /// </summary>
        private string GetColHeaderText(string templateName, string columnName)
        {
            DataTable dataTable = Template_Load(null, templateName);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                    if (dataTable.Rows[i]["UseField"].ToTrim().EqualsIngoreCase(columnName))
                        return dataTable.Rows[i]["HeaderText"].ToTrim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Does the same lookup as GetColHeaderText but returns the SelectCat value.
        /// </summary>
        private string GetColCategory(string templateName, string columnName)
        {
            DataTable dataTable = Template_Load(null, templateName);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                    if (dataTable.Rows[i]["UseField"].ToTrim().EqualsIngoreCase(columnName))
                        return dataTable.Rows[i]["SelectCat"].ToTrim();
            }
            return string.Empty;
        }

        #endregion

        #region Check Method

        /// <summary>
        /// Collects every template UseField through ToTrimUp. In the Claim module, the list is also
        /// passed through ListUtil.GetClaimColumns before it becomes the select column list.
        /// </summary>
        private List<string> GetListViewFields(BaseClaimListView list)
        {
            var columnNames = new List<string>();
            DataTable templateTable = Template_Load(Container.Page, list.TemplateName);
            if (templateTable != null)
            {
                columnNames.AddRange(templateTable.Rows.Cast<DataRow>().Select(row => row["UseField"].ToTrimUp()));
            }
            if (Credential.Module.EqualsIngoreCase("Claim")) columnNames = ListUtil.GetClaimColumns(columnNames, false);
            return columnNames;
        }

        private bool CheckRequiredField(ref string errorMessage)
        {
            // True means every required field is filled. Otherwise errorMessage carries the text
            // that ListView_Update prompts.
            return ToCheckRequiredField(this, ref errorMessage, IsTravelRequest);
        }

        /// <summary>
        /// Builds a quoted, comma-separated REC_ID list from all rows, so ids 7 and 8 give '7','8'.
        /// The status and apply date come from the first row. The resubmit callback runs only for
        /// an actor who is submitting a rejected claim.
        /// </summary>
        private void UpdateResubmitRecord()
        {
            if (TableSource != null && TableSource.Rows.Count > 0)
            {
                string recordIds = string.Empty;

                for (int i = 0; i < TableSource.Rows.Count; i++)
                    recordIds += "'" + TableSource.Rows[i]["REC_ID"].ToTrim() + "',";

                // Drops the trailing comma. The surrounding row-count check keeps the string from
                // ever being empty here.
                recordIds = recordIds.Substring(0, recordIds.Length - 1);
                string status = TableSource.Rows[0]["STATUS"].ToTrim();
                DateTime date = TableSource.Rows[0]["APPLY_DATE"].ToDateTime();

                if (Actor.DoSubmit && Actor.IsRejected)
                {
                    UpdateResubmit(IsTravelRequest, recordIds, "false", status, date);
                }
            }
        }

        private void SetUserControlStatus()
        {
            if (Container != null)
            {
                Panel pnlHeaderUserControl = (Panel)Container.FindControl("pnlHeaderUserControl");
                if (pnlHeaderUserControl != null && pnlHeaderUserControl.HasControls())
                {
                }
            }
        }
        private void SetControlStatus(string claimCode, string subClaim, ListViewItem e)
        {
            ToSetControlStatus(claimCode, subClaim, e);
        }

        private void PromptDeleteButton(ListViewItemEventArgs e)
        {
            // The client confirm returns false when the user cancels, which stops the delete
            // postback.
            LinkButton linkButton = e.Item.FindControl("btnDelete") as LinkButton;
            if (linkButton != null)
            {
                linkButton.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
            }
        }

        public void Prompt(string message, string url = null)
        {
            // Backslashes are escaped first so the backslashes added by later replacements are not
            // doubled. CRLF becomes LF before newlines are escaped. Quotes are escaped so the text
            // fits inside a single-quoted script string; for example, It's becomes It\'s.
            message = message.Replace(@"\", "\\\\").Replace("\r\n", "\n").Replace("\n", "\\n").Replace("\t", "\\t").Replace("\"", "\\\"").Replace("'", "\\'");
            // Each call uses the same key, so only the first prompt registered in a request is
            // emitted. A null url is joined as an empty string.
            Page.ClientScript.RegisterStartupScript(typeof(Page), "PromptMessage", "<script>PromptMessage('" + message + "','" + url + "');</script>");
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Returning false stops the write. Text placed in info is shown to the user whether the
        /// write goes ahead or not.
        /// </summary>
        public delegate bool BeforeUpdateHandler(DataView dv, int index, ref string info, IAdapter adp);
        /// <summary>
        /// Called with the quoted REC_ID list and "false". The int result is not read.
        /// </summary>
        public delegate int UpdateResubmitHandler(bool isTravelRequest, string recordId, string approved, string status,
            DateTime creationDate);
        public delegate void DropDownIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, TextBox txt);
        public delegate void SubClaimIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, ref DropDownList ddl);
        public delegate void ParentIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, List<string> category, List<string> selected, int iParent, int iChild, ref List<DropDownList> ddl, List<TextBox> txt = null);
        /// <summary>
        /// Passed to both item templates to supply the rows of category lists for a claim code.
        /// </summary>
        public delegate System.Data.DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);
        public delegate bool CheckRequiredFieldDelegate(BaseClaimListView list, ref string errorMessage, bool isTravelRequest);
        public delegate void SetControlStatusDelegate(string claimCode, string subClaim, ListViewItem e);
        #endregion
    }
}
