/*
 * An admin-only page for editing SMTP settings and for writing and sending a test mail. The
 * settings are stored as parameter rows in the "System" module. On first load, BindData copies
 * each known row into its control and keeps the row id in a hidden field. Saving walks Params, and
 * InsertUpdate inserts a row when the id is blank or updates it otherwise, adding each returned
 * count to Result. The test mail's fields are sent through MailManager, or saved to an XML file
 * that LoadXml reads back into the same text boxes on the next first load.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using ScriptManager = System.Web.UI.ScriptManager;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseSmtpSetup : BasePage
    {
        #region void Page_Load(object sender, EventArgs e)
        protected ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlContainerControl smtpSetup;
        protected HiddenField hidIdIPAddress;
        protected Label lblIPAddress;
        protected TextBox txtIPAddress;
        protected HiddenField hidIdPort;
        protected Label lblPort;
        protected TextBox txtPort;
        protected HiddenField hidIdSSL;
        protected Label lblSSL;
        protected CheckBox chkSSL;
        protected HiddenField hidAuthentication;
        protected Label lblAuthentication;
        protected CheckBox chkAuthentication;
        protected HiddenField hidAuthID;
        protected Label lblAuthID;
        protected TextBox txtAuthID;
        protected HiddenField hidAuthPs;
        protected Label lblAuthPs;
        protected TextBox txtAuthPs;
        protected Label lblMethod;
        protected HiddenField hidMethod;
        protected DropDownList ddlMethod;
        protected Button btnSave;
        protected Label lblSender;
        protected TextBox txtSender;
        protected Label lblReceiver;
        protected TextBox txtReceiver;
        protected Label lblCc;
        protected TextBox txtCc;
        protected Label lblSubject;
        protected TextBox txtSubject;
        protected Label lblBody;
        protected TextBox txtBody;
        protected Button btnSaveXml;
        protected Button btnSend;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvMsg;
        private const string FilePath = "~";
        private const string FileName = "TestMail.xml";
        private const string FileFolder = @"\Template\Mail\";
        /// <summary>
        /// Maps each stored parameter code to an index. The same index selects the control in both
        /// btnSave_Click and LoadControls, so the two switches must keep the same numbering. Codes
        /// missing here are ignored by BindData.
        /// </summary>
        internal Dictionary<string, int> Params = new Dictionary<string, int> { { "smtp_add", 0 }, { "smtp_port", 1 }, { "smtp_ssl", 2 }, { "smtp_auth", 3 }, { "smtp_auth_id", 4 }, { "smtp_auth_pwd", 5 }, { "smtp_type", 6 } };
        /// <summary>
        /// Sums the counts returned by every Insert and Update during one save. btnSave_Click uses
        /// it to decide whether to show the success prompt.
        /// </summary>
        internal int Result = 0;

        public Action<object> Func { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Handlers run after Page_Load and add to this message (btnSend_Click uses +=), so
            // clearing it here starts each request with no message.
            dvMsg.InnerHtml = "";
            if (!Page.IsPostBack)
            {
                // The items must exist before InitControls. LoadControls sets
                // ddlMethod.SelectedValue from the stored row, and a value that is not in the list
                // is not accepted.
                ddlMethod.Items.Add("DotNet");
                ddlMethod.Items.Add("Mail");
                ddlMethod.SelectedValue = "DotNet";
                InitControls();
                LoadXml();
            }
        }
        #endregion

        #region void btnSave_Click(object sender, EventArgs e)

        protected void btnSave_Click(object sender, EventArgs e)
        {
            var ent = new ParamEntity();
            // One entity is reused for every parameter, and each case overwrites Value1 and Code
            // before saving. The switch works from the index, not the position, so the
            // dictionary's enumeration order does not matter.
            foreach (var param in Params)
            {
                string id;
                switch (param.Value)
                {
                    case 0:
                        id = hidIdIPAddress.Value.Trim();
                        ent.Value1 = txtIPAddress.Text.Trim();
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;
                    case 1:
                        id = hidIdPort.Value.Trim();
                        ent.Value1 = txtPort.Text.Trim();
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;
                    case 2:
                        id = hidIdSSL.Value.Trim();
                        // CheckBoxIsTrue returns chk.Checked when there is no row and true when
                        // there is one, so the expression reduces to chkSSL.Checked. For example,
                        // an unchecked box with id "7" gives null and updates row 7 to null. With
                        // no id, null makes InsertUpdate skip the insert.
                        ent.Value1 = CheckBoxIsTrue(chkSSL, id) && chkSSL.Checked ? "1" : null;
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;
                    case 3:
                        id = hidAuthentication.Value.Trim();
                        ent.Value1 = CheckBoxIsTrue(chkAuthentication, id) && chkAuthentication.Checked ? "1" : null;
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;
                    case 4:
                        id = hidAuthID.Value.Trim();
                        ent.Value1 = txtAuthID.Text.Trim();
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;
                    case 5:
                        id = hidAuthPs.Value.Trim();
                        ent.Value1 = txtAuthPs.Text.Trim();
                        ent.Code = param.Key;
                        // A blank password box keeps the stored password (the page never sends it).
                        if (ent.Value1 != "") InsertUpdate(ent, id);
                        break;
                    case 6:
                        id = hidMethod.Value.Trim();
                        ent.Value1 = ddlMethod.SelectedValue.Trim();
                        ent.Code = param.Key;
                        InsertUpdate(ent, id);
                        break;

                }
            }

            // Rebinding fills the hidden ids of rows inserted just now, so a second save updates
            // those rows instead of inserting duplicates.
            BindData();
            // If every value was blank and no row existed, Result stays 0 and no prompt is shown.
            if (Result > 0)
                MsgBox.Prompt(this, @"Record has been saved.", PromptTypes.Success);
        }
        #endregion

        #region void btnSend_Click(object sender, EventArgs e)

        protected void btnSend_Click(object sender, EventArgs e)
        {
            // SendByUtil reports success as a bool. When it fails, the manager's Message text is
            // shown in place of "Success".
            var mailManager = new MailManager(Credential);
            var mailItem = new MailItem
                               {
                                   From = txtSender.Text.Trim(),
                                   To = txtReceiver.Text.Trim(),
                                   Subject = txtSubject.Text.Trim(),
                                   Body = txtBody.Text.Trim(),
                                   Cc = txtCc.Text.Trim()
                               };
            var issend = mailManager.SendByUtil(mailItem);
            if (issend)
                dvMsg.InnerHtml += "Success";
            else
                dvMsg.InnerHtml += mailManager.Message;
        }
        #endregion

        #region void btnSaveXml_Click(object sender, EventArgs e)

        protected void btnSaveXml_Click(object sender, EventArgs e)
        {
            // This path is the site root followed by \Template\Mail\, so it already ends with a
            // separator before FileName is appended.
            string folder = Server.MapPath(FilePath) + FileFolder;
            string file = folder + FileName;
            var context = new System.Text.StringBuilder();

            context.Append(@"<?xml version=""1.0"" standalone=""yes""?>" + "\r\n");
            context.Append(@"<TempMailSetting>" + "\r\n");
            // SecurityElement.Escape turns <, >, &, " and ' into entities so that any typed text
            // stays valid element content. The XmlReader in LoadXml decodes them back.
            context.Append(@"     <From>" + System.Security.SecurityElement.Escape(txtSender.Text.Trim()) + @"</From>" + "\r\n");
            context.Append(@"     <To>" + System.Security.SecurityElement.Escape(txtReceiver.Text.Trim()) + @"</To>" + "\r\n");
            context.Append(@"     <Cc>" + System.Security.SecurityElement.Escape(txtCc.Text.Trim()) + @"</Cc>" + "\r\n");
            context.Append(@"     <Subject>" + System.Security.SecurityElement.Escape(txtSubject.Text.Trim()) + @"</Subject>" + "\r\n");
            context.Append(@"     <Body>" + System.Security.SecurityElement.Escape(txtBody.Text.Trim()) + @"</Body>" + "\r\n");
            context.Append(@"</TempMailSetting>");

            try
            {
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }

                // Create truncates or creates the file and Close releases its handle. WriteAllText
                // can then open the file and replace its contents.
                System.IO.File.Create(file).Close();
                System.IO.File.WriteAllText(file, context.ToString().Trim());
            }
            catch (Exception ex)
            {
                // Any I/O failure, such as a missing folder permission, is shown as the full
                // exception text in place of a message.
                dvMsg.InnerHtml = ex.ToString().Trim();
            }
        }
        #endregion

        #region void InitControls()
        /// <summary>
        /// Initialize controls.
        /// </summary>
        protected void InitControls()
        {
            // A password box renders no value: the stored password is not sent to the browser, and
            // saving with the box left blank keeps it.
            txtAuthPs.TextMode = TextBoxMode.Password;
            // Fills the setting controls and their hidden row ids from the stored parameters.
            BindData();
        }
        #endregion

        #region void LoadControls(ParamEntity ent, int index)
        /// <summary>
        /// The index comes from Params. Case 5 stores only the row id, so the password never
        /// reaches the page.
        /// </summary>
        private void LoadControls(ParamEntity ent, int index)
        {
            switch (index)
            {
                case 0:
                    txtIPAddress.Text = ent.Value1;
                    hidIdIPAddress.Value = ent.Id.ToString();
                    break;
                case 1:
                    txtPort.Text = ent.Value1;
                    hidIdPort.Value = ent.Id.ToString();
                    break;
                case 2:
                    // The string comparison is case-sensitive, so only "1" or "TRUE" checks the
                    // box. For example, "true" or null leaves it unchecked.
                    chkSSL.Checked = "1".Equals(ent.Value1) || "TRUE".Equals(ent.Value1);
                    hidIdSSL.Value = ent.Id.ToString();
                    break;
                case 3:
                    chkAuthentication.Checked = "1".Equals(ent.Value1) || "TRUE".Equals(ent.Value1);
                    hidAuthentication.Value = ent.Id.ToString();
                    break;
                case 4:
                    txtAuthID.Text = ent.Value1;
                    hidAuthID.Value = ent.Id.ToString();
                    break;
                case 5:
                    hidAuthPs.Value = ent.Id.ToString();
                    break;
                case 6:
                    ddlMethod.SelectedValue = ent.Value1;
                    hidMethod.Value = ent.Id.ToString();
                    break;


            }
        }
        #endregion

        #region void BindData()
        private void BindData()
        {
            var handler = new ParamHandler(Credential);
            var param = new ParamParam { Query = { Module = "System" } };
            // Reads every parameter row in the "System" module. If two rows share a code, the
            // later one overwrites the controls filled by the earlier one.
            var values = handler.GetEntities<ParamEntity>(param);
            foreach (var value in values)
            {
                if (Params.ContainsKey(value.Code))
                {
                    LoadControls(value, Params[value.Code]);
                }
            }
        }
        #endregion

        #region void InsertUpdate(ParamEntity ent, string id)

        private void InsertUpdate(ParamEntity ent, string id)
        {
            var handler = new ParamHandler(Credential, Func);
            // A blank id means the row has not been stored yet. It is inserted only when both the
            // value and the code are non-empty, so an empty field never creates a row.
            if (string.IsNullOrEmpty(id))
            {
                if (string.IsNullOrEmpty(ent.Value1) || string.IsNullOrEmpty(ent.Code)) return;
                // Setting Module to "System" lets BindData find the new row on its next query.
                ent.Module = "System";
                Result += handler.Insert(ent, true);
            }
            else
            {
                // The id comes from a hidden field that LoadControls filled with
                // ent.Id.ToString(). A value that is not an integer makes int.Parse throw.
                ent.Id = int.Parse(id);
                Result += handler.Update(ent);

            }
        }

        #endregion

        #region bool CheckBoxIsTrue(CheckBox chk, string id)

        private bool CheckBoxIsTrue(CheckBox chk, string id)
        {
            bool isTrue;
            // Checks the cases in order. With no stored row it returns whether the box is checked,
            // and with a stored row it always returns true.
            if (string.IsNullOrEmpty(id) && chk.Checked) isTrue = true;
            else if (string.IsNullOrEmpty(id) && !chk.Checked) isTrue = false;
            else if (!string.IsNullOrEmpty(id)) isTrue = true;
            else isTrue = false;
            return isTrue;
        }
        #endregion

        #region void LoadXml()

        private void LoadXml()
        {
            string folder = Server.MapPath(FilePath) + FileFolder;
            // FileName is added after an extra backslash, while btnSaveXml_Click joins the folder
            // and FileName directly. When the file does not exist yet, LoadXml leaves the mail
            // fields empty.
            string file = folder + @"\" + FileName;

            if (!System.IO.File.Exists(file))
                return;

            var reader = System.Xml.XmlReader.Create(file);

            try
            {
              
                // Only element names are matched, and case is ignored. The root TempMailSetting
                // and any unknown element fall through without action.
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (reader.Name.ToUpper())
                        {
                            case "FROM":
                                // Moves from the start tag to the node that follows it, normally
                                // the text node, whose Value is the decoded content. For an empty
                                // element such as <Cc></Cc>, the next node is the end tag and its
                                // Value is "", which clears the box.
                                reader.Read();
                                txtSender.Text = reader.Value.Trim();
                                break;
                            case "TO":
                                reader.Read();
                                txtReceiver.Text = reader.Value.Trim();
                                break;
                            case "CC":
                                reader.Read();
                                txtCc.Text = reader.Value.Trim();
                                break;
                            case "SUBJECT":
                                reader.Read();
                                txtSubject.Text = reader.Value.Trim();
                                break;
                            case "BODY":
                                reader.Read();
                                txtBody.Text = reader.Value.Trim();
                                break;

                        }
                    }
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                // A malformed file stops the read. Boxes filled before the error keep their
                // values, and the exception text is shown.
                dvMsg.InnerHtml = ex.ToString();
            }
            finally
            {
                // Closing here also releases the file when parsing throws.
                reader.Close();
            }
        }

        #endregion
    }
}
