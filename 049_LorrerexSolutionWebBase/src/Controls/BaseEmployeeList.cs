/*
 * Provides an employee picker made of an employee number box and a name box, with its settings
 * kept in hidden fields and view state. On each load that has a sign-in token, Page_Load runs
 * three steps in order. SetEmpName resolves the name for the entered number or numbers through
 * EmpHandler. LoadControl lays out single or multi-select mode, and RegisterUiDialog, when
 * searching is enabled, registers a script that opens the search page in uiDialog with its options
 * sent as one AES-encrypted query string. In PreRender a per-instance setEmpInfo script is
 * registered that writes a picked code and name back into the two boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseEmployeeList : BaseControl
    {
        protected TextBox txtCode;
        protected TextBox txtValue;

        protected HtmlContainerControl tdMultiSelect1;
        protected HtmlGenericControl dvMultiSelectDesc;
        protected HtmlGenericControl dvMultiSelectValues;
        protected HtmlContainerControl tdMultiSelect2;
        protected HtmlContainerControl tdClearBtn;
        protected LinkButton ibtnInfo;
        protected LinkButton ibtnDelete;
        protected LinkButton ibtnEmpSearch;

        protected BaseUiDialog uiDialog;

        protected Label lblParamStr;
        protected HiddenField hidAutoRenderPopUp;
        protected HiddenField hidMultiSelect;
        protected HiddenField hidModule;
        protected HiddenField hidRefMethod;
        protected HiddenField hidAllowBostBack;
        protected HiddenField hidEmpAlias;

        /// <summary>
        /// Backs a Visible property that hides the inherited one. Setting it through this type
        /// toggles only the two text boxes.
        /// </summary>
        private bool _visible = true;
        /// <summary>
        /// A plain field, not view state, so EnabledEmpNo resets to false on every request unless
        /// it is set again.
        /// </summary>
        private bool _enabledEmpNo = false;
        protected DataTable dbSoruce = new DataTable();

        public bool Visible
        {
            set
            {
                _visible = value;

                txtCode.Visible = _visible;
                txtValue.Visible = _visible;
            }

            get
            {
                return _visible;
            }
        }

        /// <summary>
        /// Defaults to true when never set; GetEmployeeScript turns it into mode=role, or mode=all
        /// when false.
        /// </summary>
        public bool IsEmpBindByRole
        {
            get
            {
                if (ViewState["IsEmpBindByRole"] == null)
                    return true;
                else
                    return Convert.ToBoolean(ViewState["IsEmpBindByRole"]);
            }
            set
            {
                ViewState["IsEmpBindByRole"] = value;
            }
        }

        /// <summary>
        /// Round-trips through bool.ToString, so the hidden field holds "True" or "False";
        /// GetJavaScript reads it to decide whether the bindDataEmpInfo_ call is emitted.
        /// </summary>
        public bool AllowPostBack
        {
            get
            {
                return Convert.ToBoolean(hidAllowBostBack.Value);
            }
            set
            {
                hidAllowBostBack.Value = value.ToString();
            }
        }

        /// <summary>
        /// Stored as "1" or "0"; RegisterUiDialog uses it to register the dialog script and show
        /// the search button even when Enabled is false.
        /// </summary>
        public bool AutoRenderPopUp
        {
            set { hidAutoRenderPopUp.Value = value ? "1" : "0"; }
            get { return hidAutoRenderPopUp.Value.Trim().Equals("1"); }
        }

        /// <summary>
        /// An empty hidden field falls back to the credential's module.
        /// </summary>
        public string Module
        {
            get
            {
                if (string.IsNullOrEmpty(hidModule.Value))
                    return Credential.Module;
                else
                    return hidModule.Value.Trim();
            }
            set
            {
                hidModule.Value = value;
            }
        }

        public string Role
        {
            get { return ViewState["Role"] != null ? ViewState["Role"].ToString() : Credential.Role; }
            set { ViewState["Role"] = value; }
        }

        public bool IsStandInMode
        {
            get { return ViewState["IsStandInMode"] != null ? ViewState["IsStandInMode"].ToBoolean() : false; }
            set { ViewState["IsStandInMode"] = value; }
        }

        /// <summary>
        /// Without a stored value it falls back to the credential's module in lower case, and it is
        /// sent as ApprovalFlow in the search URL.
        /// </summary>
        public string FlowType
        {
            get { return ViewState["FlowType"] != null ? ViewState["FlowType"].ToString() : Credential.Module.ToLower(); }
            set { ViewState["FlowType"] = value; }
        }

        public string Method
        {
            get
            {
                return hidRefMethod.Value.Trim();
            }
            set
            {
                hidRefMethod.Value = value;
            }
        }

        /// <summary>
        /// The setter and the EnabledEmpNo setter each check the other flag, so the number box is
        /// forced visible whichever of the two is set last.
        /// </summary>
        public bool MultiSelect
        {
            set
            {
                hidMultiSelect.Value = value ? "1" : "0";
                
                // IE不相容, 改為多重時要打開工號
                if (this.EnabledEmpNo && this.MultiSelect)
                {
                    txtCode.Visible = true;
                    txtCode.Style.Add("display", "");
                }
            }
            get
            {
                return hidMultiSelect.Value.Trim().Equals("1");
            }
        }

        public bool ShowClearControl
        {
            get { return tdClearBtn.Visible; }
            set { tdClearBtn.Visible = value; }
        }

        /// <summary>
        /// Tied to the search button's visibility, which RegisterUiDialog reads and then rewrites
        /// during Page_Load.
        /// </summary>
        public bool Enabled
        {
            get { return ibtnEmpSearch.Visible; }
            set { ibtnEmpSearch.Visible = value; }
        }

        /// <summary>
        /// When false the number box gets the read-only style and an onFocus that calls blur(),
        /// which keeps the caret out of it; when true both are cleared.
        /// </summary>
        public bool EnabledEmpNo
        {
            get
            {
                return this._enabledEmpNo;
            }
            set
            {
                this._enabledEmpNo = value;
                if(_enabledEmpNo)
                {
                    txtCode.CssClass = "";
                    txtCode.Attributes.Add("onFocus", "");

                    // IE不相容, 改為多重時要打開工號
                    if (MultiSelect)
                    {
                        txtCode.Visible = true;
                        txtCode.Style.Add("display", "");
                    }

                }
                else
                {
                    txtCode.CssClass = "txt-read-only";
                    txtCode.Attributes.Add("onFocus", "blur();");
                }
            }
        }

        public int EmpNoSize
        {
            get
            {
                return txtCode.Columns;
            }
            set
            {
                txtCode.Columns = value;
            }
        }

        public int EmpNameSize
        {
            get
            {
                return txtValue.Columns;
            }
            set
            {
                txtValue.Columns = value;
            }
        }

        /// <summary>
        /// In multi mode the setter cleans a comma list into a semicolon list, for example " A1,
        /// ,B2" becomes "A1;B2"; SetEmpName splits on either separator.
        /// </summary>
        public string EmpNo
        {
            get { return txtCode.Text.Trim(); }
            set
            {
                // The raw value is written first, so the EmpNo getter reads it back trimmed for
                // splitting below.
                txtCode.Text = value;

                if (MultiSelect && !string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(EmpNo.Trim()))
                    {
                        string[] codes = EmpNo.Split(',');
                        string strCodes = "";

                        if (codes.Any())
                        {
                            for (int i = 0; i < codes.Count(); i++)
                            {
                                if (!string.IsNullOrEmpty(codes[i].Trim()))
                                {
                                    strCodes += codes[i].Trim() + ";";
                                }
                            }

                            // Drops the trailing ';' appended after the last code.
                            txtCode.Text = strCodes.Substring(0, strCodes.Length - 1);
                        }
                    }
                }
                // Resolves names immediately, so EmpName and the multi-select display match the
                // new code or codes in the same request.
                SetEmpName();
            }
        }

        public string EmpName
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public string EmpAlias
        {
            get { return hidEmpAlias.Value; }
            set { hidEmpAlias.Value = value; }
        }

        public string CallControlName
        {
            get
            {
                return ViewState["CallControlName"] == null ? "" : ViewState["CallControlName"].ToString();
            }
            set
            {
                ViewState["CallControlName"] = value;
            }
        }

        public DataTable DbSource
        {
            get
            {
                return dbSoruce;
            }
            set
            {
                dbSoruce = value;
            }
        }

        /// <summary>
        /// Builds setEmpInfo followed by ClientID, which takes a code and a description and writes
        /// them into this instance's two boxes. When AllowPostBack is true it also calls
        /// bindDataEmpInfo_ followed by ClientID. That call sits inside a try whose catch is empty,
        /// so any error it raises is ignored.
        /// </summary>
        public string GetJavaScript()
        {
            string js =
                @"<script type=""text/javascript"">
function setEmpInfo" + this.ClientID + @"(code, desc){ 
document.getElementById('" + this.txtCode.ClientID + @"').value = code;
document.getElementById('" + this.txtValue.ClientID + @"').value = desc;
try {" + (AllowPostBack ? "bindDataEmpInfo_" + this.ClientID + "(code, desc);" : "") + @"
} catch(o) { } 
}
</script>";
            return js;
        }

        /// <summary>
        /// Defaults to false; when true, SetEmpName retries an unmatched single number across
        /// companies and the search URL gets CrossDb=true.
        /// </summary>
        public bool CrossDb
        {
            get
            {
                return ViewState["CrossDB"] == null ? false : ViewState["CrossDB"].ToBoolean();
            }
            set
            {
                ViewState["CrossDB"] = value;
            }
        }

        /// <summary>
        /// The key includes ClientID, so several pickers on one page each register their own
        /// setEmpInfo function.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SetEmpInfo" + this.ClientID, this.GetJavaScript());
        }

        public void EmpNoCss(string css)
        {
            txtCode.CssClass = css;
        }

        public void EmpNameCss(string css)
        {
            txtValue.CssClass = css;
        }

        public void EmpNoAddAttribute(string key, string value)
        {
            txtCode.Attributes.Add(key, value);
        }

        public void EmpNameAddAttribute(string key, string value)
        {
            txtValue.Attributes.Add(key, value);
        }

        public void EmpNoRemoveAttribute(string key)
        {
            txtCode.Attributes.Remove(key);
        }

        public void EmpNameRemoveAttribute(string key)
        {
            txtValue.Attributes.Remove(key);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a sign-in token nothing runs: no name lookup, no layout and no search
            // dialog.
            if (SignInToken == null)
                return;

            if (!IsPostBack)
            {
                // The parameter label is filled only on the first request.
                lblParamStr.Text = "id=" + this.Server.UrlEncode(this.ClientID);

                if(!string.IsNullOrEmpty(this.CallControlName))
                {
                    lblParamStr.Text = lblParamStr.Text + "&call_control_name=" + this.CallControlName;
                }
            }

            // The name is resolved before layout and dialog registration, and this runs on
            // postbacks too, so a number changed on the client gets its name refreshed.
            SetEmpName();
            LoadControl();
            RegisterUiDialog();
        }

        private void SetEmpName()
        {
            // Single mode takes the first matching row. If nothing matches, EmpName and EmpAlias
            // keep whatever they held before.
            if (!MultiSelect && !string.IsNullOrEmpty(EmpNo))
            {
                EmpHandler handler = new EmpHandler(this.Credential);
                EmpParam param = new EmpParam()
                {
                    Field = EmpParam.Fields.All,
                    Query = { EmpNo = EmpNo }
                };

                var dt = handler.Get(param);

                if (dt != null && dt.Rows.Count < 1 && CrossDb)
                {
                    dt = new EmpManager(Credential).GetCrossCompanyEmployee("", "", true, "", EmpNo);
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    EmpName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                    EmpAlias = dt.Rows[0]["EMP_ALIAS"].ToString().Trim();
                }
            }
            else if (MultiSelect && !string.IsNullOrEmpty(EmpNo))   // multiselect mode
            {
                // Splits on commas and on the semicolons made by the EmpNo setter.
                string[] strCodes = EmpNo.Split(new[] { ',', ';' });
                // Blank pieces are dropped, so "A1;;B2" queries only A1 and B2.
                var codes = strCodes.Where(e => !string.IsNullOrEmpty(e.Trim())).ToList();

                EmpHandler handler = new EmpHandler(this.Credential);

                EmpParam param = new EmpParam()
                {
                    Field = EmpParam.Fields.All,
                    Query = { InEmpNo = codes }
                };

                var dt = handler.Get(param);

                if (dt != null)
                {
                    EmpName = "";
                    // Each name is URL-encoded with the system default encoding and joined with
                    // commas, in the order the rows come back.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (i == dt.Rows.Count - 1)
                            EmpName += HttpUtility.UrlEncode(dt.Rows[i]["EMP_NAME"].ToString().Trim(), Encoding.Default);
                        else
                            EmpName += HttpUtility.UrlEncode(dt.Rows[i]["EMP_NAME"].ToString().Trim(), Encoding.Default) + ",";
                    }
                    var ids = EmpNo;
                    var names = EmpName;
                    var displayEmp = "";
                    var displayText = "";
                    if ((names == "") || (ids == ""))
                    {
                    }
                    else
                    {
                        // Each comma-separated piece is URL-encoded a second time, then '+'
                        // becomes %20 and backslashes are removed. displayEmp numbers every name,
                        // one per line. displayText lists names until the third one, where it
                        // becomes a count: names A, B, C give "A, ", then "A, B, ", then "3
                        // selected"; two names give "A, B ".
                        string[] name = names.Split(',');
                        for (var j = 0; j < name.Count(); j++)
                        {
                            var name1 = HttpUtility.UrlEncode(name[j], Encoding.Default);
                            if (name1 != null)
                            {
                                var name2 = name1.Replace("+", "%20").Replace("\\", "");
                                var n = j + 1;
                                displayEmp += n + ". " + name2 + "<br />";
                                if (n < 3)
                                {
                                    displayText += name2 + ((name.Count()) == j + 1 ? " " : ", ");
                                }
                                else
                                {
                                    displayText = n + " selected";
                                }
                            }
                        }
                    }
                    // A non-empty numbered list is wrapped in a fixed-size scrolling box.
                    if (displayEmp.Trim() == "")
                    {
                    }
                    else
                        displayEmp = "<div style='height:120px; white-space: nowrap; width:250px; overflow:auto;'>" + displayEmp + "</div>";

                    // When the lookup returns null, both display blocks keep their previous
                    // content.
                    dvMultiSelectDesc.InnerHtml = displayText;
                    dvMultiSelectValues.InnerHtml = displayEmp;
                }
            }
        }
        
        private void LoadControl()
        {
            if(MultiSelect)
            {
                // Hiding by CSS instead of Visible keeps the boxes in the page, so their values
                // still post back.
                if (!EnabledEmpNo)
                {
                    // IE不相容, 多重工號不顯示
                    txtCode.Style.Add("display", "none");
                    txtCode.Style.Add("width", "0");
                }
                
                // IE不相容, 多重姓名不顯示
                txtValue.Style.Add("display", "none");
                txtValue.Style.Add("width", "0");
                
                // IE相容, 多重部位
                tdMultiSelect1.Visible = true;
                tdMultiSelect2.Visible = true;
                // The info button calls this instance's showSelectedList function, reports any
                // error with alert, and returns false so the link causes no postback.
                ibtnInfo.Attributes.Add("onclick", @"javascript: try { showSelectedList" + this.ClientID + "() } catch(e) { alert(e); } return false;");
            }

            // The clear button is wired only when its cell is visible, which ShowClearControl
            // sets.
            if(tdClearBtn.Visible)
            {
                ibtnDelete.Attributes.Add("onclick", @"javascript: try { clearEmployeeInfo" + this.ClientID + "() } catch(e) { alert(e); } return false;");
            }
        }

        /// <summary>
        /// Resets the two boxes and the alias but not the multi-select display blocks.
        /// </summary>
        public void Clear()
        {
            txtCode.Text = string.Empty;
            txtValue.Text = string.Empty;
            hidEmpAlias.Value = string.Empty;
        }

        /// <summary>
        /// Ends in '?' because GetEmployeeScript appends the encrypted query string directly after
        /// it.
        /// </summary>
        public virtual string GetEmpSearchUrl()
        {
            return "~/Tools/EmployeeDetailSearch.aspx?";
        }

        public virtual string GetEmployeeScript()
        {
            string mode= this.IsEmpBindByRole ? "role" : "all";
            // Module already falls back to the credential, so the sign-in token's module is used
            // only when that is empty too.
            string module = string.IsNullOrEmpty(this.Module) ? this.SignInToken.Module : this.Module;

            var strParam = "method=" + this.Method.Trim();
            var CombinWebUrl = "mode=" + mode + "&module=" + module + "&ApprovalFlow=" + this.FlowType +"&role="+this.Role + "&" + strParam;
            // The close function's call text, parentheses included, is passed URL-encoded in the
            // query.
            CombinWebUrl += "&call_control_name=" + this.Server.UrlEncode(this.ClientID) + "&closedialog=" + this.Server.UrlEncode(this.closeFunctionName);

            if (this.CrossDb) CombinWebUrl += "&CrossDb=true";

            if (this.MultiSelect)
            {
                CombinWebUrl += "&multiselect=True";
            }


            string addMultipleValuesScript =
                "$(document).ready(function() {displayMultiEmps" + this.ClientID + "(); });";

            var sb = new StringBuilder();
            // The whole query string is AES-encrypted into one value. openFunctionName and
            // closeFunctionName already end in "()", so they work here as function declarations.
            sb.Append(@"<script type='text/javascript'>
                             function " + this.openFunctionName + @" {
                             var path = '" + ResolveUrl(GetEmpSearchUrl()) + @"'; 
                             var query = '" + EncryptUtil.AesEncrypt(CombinWebUrl) + @"'; 
                             var fullUrl = path + query;
                             $OpenDialog('" + this.uiDialog.ClientID + @"', { url: fullUrl }); }

                             function " + this.closeFunctionName + @" { 
                             $FindDialog('" + this.uiDialog.ClientID + @"').dialog('close'); } ");

            // Multi mode also calls this instance's displayMultiEmps function on document ready.
            if (this.MultiSelect)
                sb.Append(addMultipleValuesScript);

            sb.Append(@"</script>");

            return sb.ToString();
        }

        public string openFunctionName
        {
            get
            {
                return "OpenDialog" + this.ClientID + "()";
            }
        }

        public string closeFunctionName
        {
            get
            {
                return "CloseDialog" + this.ClientID + "()";
            }
        }

        public virtual void RegisterMainScript()
        {
            string mainScript = this.GetEmployeeScript();
            // Registered under "ui" plus ClientID, separate from the setEmpInfo block registered
            // in OnPreRender.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "ui" + this.ClientID, mainScript.ToString());
        }

        protected void RegisterUiDialog()
        {
            // Enabled reads the button's visibility, so it is captured before the button is
            // hidden.
            bool enabled = this.Enabled;
            ibtnEmpSearch.Visible = false;
            // 顯示小按鈕
            if (enabled || this.AutoRenderPopUp)
            {
                this.RegisterMainScript();
                ibtnEmpSearch.Visible = true;
                ibtnEmpSearch.Attributes.Add("onclick", @"javascript: try { " + openFunctionName + " } catch(e) { alert(e); } return false;");
            }

        }


    }
}
