/*
 * Serves an admin page that lists employee login and payslip passwords, with search, paging, bulk
 * upload, re-encryption and mail sending. Page_Load checks the sign-in token and uses its flags to
 * decide which controls show. BindData loads the password records, filters and sorts them in a
 * DataView and binds the grid, and GridViewP_RowDataBound then turns each stored value into
 * display text according to the encryption mode. The query, upload, send, encrypt and paging
 * handlers change records or grid state and then call BindData so the grid shows the change.
 * Stored values are told apart by length and a trailing "=", and short values are treated as plain
 * text.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Besides the Role attribute, Page_Load hides the whole page for any token that is not an
    /// admin.
    /// </summary>
    [Role("ADMIN")]
    public class BasePView : Core.BasePage
    {
        protected TextBox txtQuery;
        protected Button btnQuery;
        protected Button btnEncrypt;
        protected Button btnEncryptPayslip;
        /// <summary>
        /// The handlers index the grid by cell: column 0 holds the select checkbox, 1 the employee
        /// number, 4 the password and 5 the payslip password.
        /// </summary>
        protected GridView GridViewP;
        protected BaseCustomPager pager;
        protected FileUpload fuFile;
        protected HyperLink valAttachment1;
        protected Button btnUpload;
        protected CheckBox chkAll;
        protected Button btnSendEmailPwd;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (SignInToken.IsAdmin)
            {
                SignInToken.Role = "admin";
            }
            else
            {
                // A non-admin gets an empty page and an alert, and returning here skips all setup,
                // so nothing is bound.
                Page.Visible = false;
                MsgBox.Prompt(this, "Access Denied.", PromptTypes.Alert);
                return;
            }

            // Visibility is set only on the first load, and on postback the controls keep this
            // state through view state.
            if (!IsPostBack)
            {
                fuFile.Visible = false;
                btnUpload.Visible = false;
                chkAll.Visible = false;
                btnSendEmailPwd.Visible = false;

                //non payslipRead user can not read view employee payslippwd
                GridViewP.Columns[5].Visible = SignInToken.ViewEPwd == "1";

                //non admin have not right to upload pwd 
                if (SignInToken.UploadPwd == "1")
                {
                    fuFile.Visible = true;
                    btnUpload.Visible = true;
                }

                // SendPwd "1" shows the select-all checkbox and the send button, and RowDataBound
                // and BindData use the same flag for the row checkboxes and column 0.
                if (SignInToken.SendPwd == "1")
                {
                    chkAll.Visible = true;
                    btnSendEmailPwd.Visible = true;
                }

                // Records load only when ViewPwd is "1" or "2"; otherwise the grid stays empty
                // until a button handler binds it.
                if (SignInToken.ViewPwd == "1" || SignInToken.ViewPwd == "2")
                {
                    BindData();
                }
            }
        }
        /// <summary>
        /// Cell indexes of the password and payslip password columns, which GridViewP_RowDataBound
        /// reads and rewrites.
        /// </summary>
        private const int ColPassword = 4;
        private const int ColPaySlipPassword = 5;

        //Upload attachment from gridview
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            if (fuFile.HasFile)
            {
                // Every upload is saved under its own temporary file, so two uploads running at
                // once do not write to the same file.
                var filename = "p.txt";
                // valAttachment1 shows the fixed name p.txt, not the name of the uploaded file.
                valAttachment1.Text = filename;

                //path of import file            
                string PathText = System.IO.Path.GetTempFileName();

                //save the uploaded file with given path
                fuFile.SaveAs(PathText);

                //get full path of the file
                string ImportPath = System.IO.Path.GetFullPath(PathText);

                //to read from the upload file
                System.IO.StreamReader sr = new System.IO.StreamReader(ImportPath);

                // The finally block closes the reader and deletes the temporary file even when
                // saving a line throws.
                try
                {
                //to read line by line 
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] csv = line.Split(',');

                    // Splitting on every comma and joining the pieces after the first back into
                    // csv[1] keeps commas inside the password; for "E01,ab,c" csv is
                    // ["E01","ab","c"], the loop runs once with i=1, and csv[1] becomes "ab,c".
                    if (csv.GetUpperBound(0) > 1)
                    {

                        for (int l = csv.GetUpperBound(0), i = 1; i < l; i++)
                        {
                            csv[1] += "," + csv[i + 1];
                        }

                    }

                    // A blank line or a line with no comma has no password part and is skipped.
                    if (csv.Length < 2) continue;
                    // Single quotes are kept as they are, so a password containing a quote is
                    // stored as uploaded.
                    // Only the first comma separates the employee number from the password.
                    InsertUpdateTableP(csv[0].Trim()
                            , csv[1].Trim()
                            );
                }
                }
                finally
                {
                sr.Close();
                if (System.IO.File.Exists(PathText)) System.IO.File.Delete(PathText);
                }

                // InsertUpdateTableP also rebinds for every line that reaches it, so a file of n
                // such lines binds the grid n+1 times.
                BindData(); 

            }
        }

        /// <summary>
        /// Sends a password mail for each checked row, and first stores a new random password when
        /// RandSendPwd is "1".
        /// </summary>
        protected void btnSendEmailPwd_Click(object sender, EventArgs e)
        {
            // isSelected records whether any row was checked and isSent whether at least one mail
            // went out, and the two prompts after the loop read them.
            var isSelected = false;
            var isSent = false;
            foreach (GridViewRow gvr in GridViewP.Rows)
            {
                var chkSelect = gvr.Cells[0].FindControl("chkSelect") as CheckBox;
                if (chkSelect != null && chkSelect.Checked)
                {
                    isSelected = true;
                    // The text of cell 1 is used as the employee number for the new password and
                    // for the validation lookup.
                    var empNo = gvr.Cells[1].Text.ToTrim();

                    if (SignInToken.RandSendPwd == "1")
                    {
                        var randomBytes = new byte[4];
                        using (var rng = new RNGCryptoServiceProvider()) rng.GetBytes(randomBytes);
                        // Four random bytes give a UInt32 whose value modulo 100000000 is padded
                        // to eight digits, so 123 yields "00000123" and every result lies between
                        // 00000000 and 99999999.
                        var pwd = (BitConverter.ToUInt32(randomBytes, 0) % 100000000).ToString("D8");
                        // The new password is stored with Rijndael for PwdEncrypt "1", with AES
                        // for "2", and as the plain digits for any other value.
                        switch (SignInToken.PwdEncrypt)
                        {
                            case "1":
                                pwd = new RijndaelEncrypt().Encrypting(pwd);
                                break;
                            case "2":
                                pwd = EncryptUtil.AesEncrypt(pwd);
                                break;
                        }

                        IntPassEntity intPass = new IntPassEntity()
                        {
                            EmpNo = empNo
                            ,
                            Company = SignInToken.Company
                            ,
                            Password = pwd
                            ,
                            ChangeDate = DateTime.Now
                        };

                        new IntPassHandler(this.Credential).Save(intPass);
                    }

                    var passwordHandler = new PasswordHandler(Credential);
                    // The login id column defaults to EMP_NO when the LoginIdField setting is
                    // empty.
                    passwordHandler.Param.LoginIdField = string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? "EMP_NO" : ConfigUtil.Key("LoginIdField");
                    passwordHandler.Param.UserId = empNo;
                    passwordHandler.Param.Company = this.Credential.Company;
                    passwordHandler.Param.LoginGraceDate = DateTime.Now.Date;
                    // Mail is sent only when TryValidate succeeds, and Notify receives
                    // passwordHandler.Param and takes the employee number and password from it.
                    var result = passwordHandler.TryValidate("");

                    if (result.Ok)
                    {
                        if (Notify(passwordHandler.Param).Success) isSent = true;
                    }
                }

            }
            // The two prompts never show together, because with no row selected no mail is sent.
            if (!isSelected) MsgBox.Prompt(this, Alert.SelectAtLeastOne, PromptTypes.Alert);
            if (isSent) MsgBox.Prompt(this, "Mail has been sent.", PromptTypes.Alert);
            BindData();
        }

        /// <summary>
        /// A query only rebinds, because BindData reads the search text from txtQuery itself.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnEncrypt_OnClick(object sender, EventArgs e)
        {
            // An empty type re-encrypts the login passwords, and "PAYSLIP" in the next handler
            // does the payslip passwords.
            Encrypt("");
            BindData();
            MsgBox.Prompt(this.Page, "Record has been updated.", PromptTypes.Alert);
        }

        protected void btnEncryptPayslip_OnClick(object sender, EventArgs e)
        {
            Encrypt("PAYSLIP");
            BindData();
            MsgBox.Prompt(this.Page, "Record has been updated.", PromptTypes.Alert);
        }

        protected void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the header checkbox state to each row checkbox currently in GridViewP.Rows,
            // and no rebind follows, so the state stays as set.
            foreach (GridViewRow gvr in GridViewP.Rows)
            {
                var chkSelect = gvr.Cells[0].FindControl("chkSelect") as CheckBox;
                if (chkSelect != null) chkSelect.Checked = chkAll.Checked;
            }
        }

        protected void GridViewP_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The select checkbox is looked up in cell 0 of every row type and is shown only to
            // users allowed to send passwords.
            var chkSelect = e.Row.Cells[0].FindControl("chkSelect") as CheckBox;
            if (chkSelect != null) chkSelect.Visible = SignInToken.SendPwd == "1";

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // For PwdEncrypt "1", values of 20 or more characters are tried as Rijndael text;
                // if decryption yields an empty string the stored value is shown HTML-encoded,
                // otherwise the decrypted text is shown.
                if (SignInToken.PwdEncrypt == "1")
                {
                    var rijndaelEncrypt = new RijndaelEncrypt();
                    var password =  e.Row.Cells[ColPassword].Text.Trim();
                    var decrypt = "";

                    if (password.Length >= 20) decrypt = rijndaelEncrypt.Decrypting(password);                   
                    e.Row.Cells[ColPassword].Text = (decrypt == "") ? EncodeCellText(password) : HttpUtility.HtmlEncode(decrypt);

                    password = e.Row.Cells[ColPaySlipPassword].Text.Trim();
                    decrypt = "";

                    if (password.Length >= 20) decrypt = rijndaelEncrypt.Decrypting(password);
                    e.Row.Cells[ColPaySlipPassword].Text = (decrypt == "") ? EncodeCellText(password) : HttpUtility.HtmlEncode(decrypt);
                }
                else if (SignInToken.PwdEncrypt == "2")
                {
                    // For PwdEncrypt "2", SetPassword decides each cell, and an exception is
                    // swallowed so that a value that can't be read leaves whatever text
                    // SetPassword had written and the row still binds.
                    try
                    {
                        SetPassword(e.Row.Cells[ColPassword], e.Row.Cells[ColPassword].Text.Trim());
                    }
                    catch (Exception) { }

                    try
                    {
                        SetPassword(e.Row.Cells[ColPaySlipPassword], e.Row.Cells[ColPaySlipPassword].Text.Trim());
                    }
                    catch (Exception) { }

                }

               
            }
        }


        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            GridViewP.PageSize = e.CurrentPageSize;
            GridViewP.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and PageIndex counts from 0, so page 3 becomes index 2
            // and any page number below 1 becomes 0.
            GridViewP.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }


        private void BindData()
        {

            // The TerminationDate passed to the query is the token's ActiveDate, or now plus
            // LoginGraceDay days when that is set, so "30" gives a date 30 days ahead.
            var terminationDate = this.SignInToken.ActiveDate;
            if (!string.IsNullOrEmpty(this.SignInToken.LoginGraceDay))
                terminationDate = DateTime.Now.AddDays(this.SignInToken.LoginGraceDay.ToInt());

            var passParam = new IntPassParam
            {
                Field = IntPassParam.Fields.All
                ,
                OrderBy = IntPassParam.OrderBys.EmpNo
                ,
                Emp = new EmpItem
                {
                    TerminationDate = terminationDate
                }
                ,
                JoinType = Lorrerex.Solution.Shared.Params.BaseParam.JoinTypes.Left
            };

            DataTable dtp = new IntPassHandler(base.Credential).Get(passParam);
            // With case sensitivity off, the LIKE filter matches regardless of letter case.
            dtp.CaseSensitive = false;
            DataView dv = dtp.AsDataView();
            // The search text is escaped before it goes inside the quoted LIKE patterns, so
            // characters with special meaning in RowFilter syntax match literally.
            var query = EscapeLikeValue(txtQuery.Text.ToTrim());
            dv.RowFilter = "EMP_NO LIKE '%" + query + "%' or EMP_NAME LIKE '%" + query + "%'";
            dv.Sort = "EMP_NAME";
            // ToTable copies the filtered, name-sorted rows into a new table, and that table is
            // what the pager and grid receive.
            dtp = dv.ToTable();

            pager.SetPager(dtp, null, GridViewP);
            GridViewP.DataSource = dtp;
            GridViewP.DataBind();

            // The token's LoginIdField takes precedence over the config setting, and when both are
            // empty the cell 1 replacement below is skipped.
            var loginIdField = !string.IsNullOrEmpty(this.SignInToken.LoginIdField) ? this.SignInToken.LoginIdField : ConfigUtil.Key("LoginIdField");
            foreach (GridViewRow gvr in GridViewP.Rows)
            {
                var lblDefaultPass = (Label)gvr.FindControl("lblDefaultPass");
                var hidNewIc = (HiddenField)gvr.FindControl("hidNewIc");
                var hidPassportNo = (HiddenField)gvr.FindControl("hidPassportNo");
                var hidDob = (HiddenField)gvr.FindControl("hidDob");

                // The default password label follows DefaultPwd: "dob" shows a birth date of 1 May
                // 1990 as 19900501, "passport_no" shows the encoded passport number, and any other
                // value leaves the label as bound.
                if (SignInToken.DefaultPwd == "dob")
                {
                    if (!string.IsNullOrEmpty(hidDob.Value.Trim())) lblDefaultPass.Text = hidDob.Value.ToDateTime().ToString("yyyyMMdd");
                }
                else if (SignInToken.DefaultPwd == "passport_no")
                {
                    if (!string.IsNullOrEmpty(hidPassportNo.Value.Trim())) lblDefaultPass.Text = HttpUtility.HtmlEncode(hidPassportNo.Value.Trim());
                }

                //employeeselfservice
                if (!string.IsNullOrEmpty(loginIdField))
                {
                    // The employee number in cell 1 is matched against EMP_NO in the table and
                    // replaced by that row's value in the login id column, so that column must
                    // exist in the query result.
                    var empNo = gvr.Cells[1].Text.ToTrim();
                    foreach (DataRow dr in dtp.Rows)
                    {
                        if (empNo == dr["EMP_NO"].ToTrim())
                        {
                            gvr.Cells[1].Text = HttpUtility.HtmlEncode(dr[loginIdField].ToTrim());
                            break;
                        }
                    }
                }				
            }
            // Column 0 and the two encrypt buttons are set from the token flags on every bind.
            GridViewP.Columns[0].Visible = SignInToken.SendPwd == "1";
            btnEncrypt.Visible = SignInToken.PwdEncrypt == "2";
            btnEncryptPayslip.Visible = SignInToken.ViewEPwd == "1";
        }

        private static string EncodeCellText(string text)
        {
            // Decoding first and then encoding again stops text that is already encoded, such as
            // "&amp;", from being encoded twice.
            return HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(text));
        }

        /// <summary>
        /// Escapes a value for a DataView LIKE pattern: '[', ']', '*' and '%' are wrapped in
        /// brackets and a single quote is doubled, so "50%" becomes "50[%]" and "O'Neil" becomes
        /// "O''Neil"; null gives an empty string.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var sb = new StringBuilder();
            foreach (var ch in value ?? "")
            {
                if (ch == '[' || ch == ']' || ch == '*' || ch == '%') sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'') sb.Append("''");
                else sb.Append(ch);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Writes one uploaded password: a record found by employee number is updated under an
        /// EmpNo condition, and otherwise a new record is inserted, with the password stored
        /// exactly as passed.
        /// </summary>
        private void InsertUpdateTableP(string empNo, string pwd)
        {
            if (!string.IsNullOrEmpty(empNo))
            {
                IntPassEntity intPass = BaseHandler.GetEntity<IntPassEntity>(new IntPassParam()
                {
                    Query =
                    {
                        EmpNo = empNo.ToTrim()
                    }
                });
                IntPassEntity entity = new IntPassEntity()
                {
                    EmpNo = empNo
                    ,
                    Password = pwd
                };

                if (intPass != null)
                {
                    // The condition uses the employee number as stored in the found record.
                    entity.EmpNo = intPass.EmpNo;
                    entity.Conditions = new[]
                                            {
                                                new ConditionItem {Name="EmpNo",Value= entity.EmpNo}
                                            };
                }

                if (intPass != null) BaseHandler.Update<IntPassEntity>(entity);
                else BaseHandler.Insert<IntPassEntity>(entity);
            }
            // The rebind and the prompt run on every call, including one with an empty employee
            // number, which writes nothing.
            BindData();

            MsgBox.Prompt(this, "Passowrd is updated.", PromptTypes.Alert, null, default(PromptActions), "Information");
        }

      

        /// <summary>
        /// Builds a mail item from the "Password" template with the employee number and password
        /// from param, and returns SendP's result unchanged.
        /// </summary>
        public ResultItem Notify(PasswordEntity.Param param)
        {
            SendP sendP = new SendP(base.Credential);
            PItem temp = new PItem
            {
                TemplateId = "Password"
                ,
                EmpNo = param.EmpNo
                ,
                Password = param.Pwd
            };

            var result = sendP.Notify(temp);
            return result;

        }

        /// <summary>
        /// Loads every password record with an empty EmpItem, so no termination date is passed, and
        /// re-encrypts each row's PASSWORD, or E_PASS when type is "PAYSLIP"; a null or empty table
        /// changes nothing.
        /// </summary>
        private void Encrypt(string type)
        {
            var passParam = new IntPassParam
            {
                Field = IntPassParam.Fields.All
                ,
                OrderBy = IntPassParam.OrderBys.EmpNo
                ,
                Emp = new EmpItem()
                ,
                JoinType = Lorrerex.Solution.Shared.Params.BaseParam.JoinTypes.Left
            };

            DataTable dtp = new IntPassHandler(base.Credential).Get(passParam);
            if (dtp != null && dtp.Rows.Count > 0 )
            {
                foreach (DataRow dr in dtp.Rows)
                {
                    var empNo = dr["EMP_NO"].ToTrim();

                    switch (type)
                    {
                        case "PAYSLIP":
                            EncryptPassword(type, dr["E_PASS"].ToTrim(), empNo);
                            break;
                        default:
                            EncryptPassword(type, dr["PASSWORD"].ToTrim(), empNo);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts one stored value to AES by its form. A value longer than 20 that ends with "="
        /// is decrypted with Rijndael and the result re-encrypted, or, when decryption gives
        /// nothing, each "/" becomes %2f and each "=" becomes %3d, so a trailing "==" turns into
        /// "%3d%3d". A value of 20 characters or fewer is encrypted as plain text, and a longer
        /// value without a trailing "=" is left as it is.
        /// </summary>
        public void EncryptPassword(string type, string password, string empNo)
        {
            if (password.Length > 20 && password.EndsWith("="))
            {
                var decrypt = new RijndaelEncrypt().Decrypting(password);
                if (!string.IsNullOrEmpty(decrypt))
                {
                    // Have to re-encrypt using Aes encryption
                    var aesPwd = EncryptUtil.AesEncrypt(decrypt);
                    UpdatePassword(type, decrypt, aesPwd, empNo);
                }
                else
                {
                    // This is Aes first encryption issue. It cause = converted to %3d and become ==%3d
                    // Wrong new encryption
                    var aesPwd = password.Replace("/", "%2f").Replace("=", "%3d");
                    UpdatePassword(type, password, aesPwd, empNo);
                }
            }
            if (password.Length <= 20)
            {
                var aesPwd = EncryptUtil.AesEncrypt(password);
                UpdatePassword(type, password, aesPwd, empNo);
            }

        }

        /// <summary>
        /// Writes the new value only when EncryptUtil.Verify accepts the password passed in.
        /// "PAYSLIP" updates EPass on the employee record, and any other type updates Password and
        /// ChangeDate on the password record, both keyed by EmpNo.
        /// </summary>
        public void UpdatePassword(string type, string password, string encrypt, string empNo)
        {
            if (EncryptUtil.Verify(password))
            {
                switch (type)
                {
                    case "PAYSLIP":
                        var empEntity = new EmpEntity()
                                            {
                                                EPass = encrypt
                                                ,
                                                Conditions = new[]
                                                {
                                                    new ConditionItem {Name="EmpNo",Value= empNo}
                                                }
                                            };
                        BaseHandler.Update<EmpEntity>(empEntity);
                        break;
                    default:
                        IntPassEntity intPassEntity = new IntPassEntity()
                                                          {
                                                              Password = encrypt,
                                                              ChangeDate = DateTime.Now
                                                              ,
                                                              Conditions = new[]
                                                                               {
                                                                                   new ConditionItem {Name="EmpNo",Value= empNo}
                                                                               }
                                                          };
                        BaseHandler.Update<IntPassEntity>(intPassEntity);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the password and highlight in red
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="password"></param>
        public void SetPassword(TableCell tc, string password)
        {
            // The stored text in red is the default, and it stays in the cell whenever no branch
            // below replaces it, as for any value of 20 characters or fewer.
            tc.Text = HighlightPassword(EncodeCellText(password));
            // A value longer than 20 ending with "=" that Rijndael can decrypt keeps the red
            // stored text; if Rijndael gives nothing, it is tried as AES and shown through
            // GetPassword.
            if (password.Length > 20 && password.EndsWith("="))
            {
                var decrypt = new RijndaelEncrypt().Decrypting(password);
                if (!string.IsNullOrEmpty(decrypt))
                {
                    tc.Text = HighlightPassword(EncodeCellText(password));
                }
                else
                {
                    decrypt = EncryptUtil.AesDecrypt(password);
                    tc.Text = GetPassword(password, decrypt);
                }
            }
            // A value longer than 20 without a trailing "=" is shown decrypted and not red when
            // Verify accepts the AES result, and otherwise keeps the red stored text.
            if (password.Length > 20 && !password.EndsWith("="))
            {
                var decrypt = EncryptUtil.AesDecrypt(password);
                if (EncryptUtil.Verify(decrypt))
                {
                    tc.Text = GetPassword(password, decrypt);
                }
            }
        }

        public string GetPassword(string password, string decrypt)
        {
            // An empty decryption result shows the stored text in red, except for two fixed stored
            // values; for those and for any non-empty result the decrypted text is shown, in red
            // when the stored value ends with "=".
            if (decrypt == "" && password != "hJ+7kgmyRV1nB50MJIDCYY==" && password != "hJ+8nasdEK4mY80JGPNDKA%3d%3d") return HighlightPassword(EncodeCellText(password));
            return password.EndsWith("=") ? HighlightPassword(HttpUtility.HtmlEncode(decrypt)) : HttpUtility.HtmlEncode(decrypt);
        }

        /// <summary>
        /// Callers pass text that is already HTML-encoded, because the result goes into the cell's
        /// Text as markup.
        /// </summary>
        public string HighlightPassword(string password)
        {
            return "<span style='color:red;'>" + password + "</span>";
        }


    }
}
