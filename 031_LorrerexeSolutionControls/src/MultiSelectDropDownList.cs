/*
 * Renders a drop-down style multi-select: a text box shows the chosen item texts, a hidden field
 * holds their values as a comma-separated list, and a data list of check boxes lets the user pick
 * them. DataBind fills the check box list from a DataTable. On every render, OnPreRender re-checks
 * the boxes whose values appear in the hidden field and rebuilds the display text from them.
 * ClickOnCheckAll sets every box at once and writes both lists directly. An empty hidden value, or
 * "All" in any case, means nothing is selected, and the text box then shows "All".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using System.Configuration;

namespace Lorrerex.eSolution.Controls
{
    [Serializable()]
    public class MultiSelectDropDownList : UserControl
    {
        protected HtmlGenericControl divMain;
        protected HtmlGenericControl dvDisplay;
        protected TextBox txtText;
        protected HiddenField txtValue;
        protected ImageButton btnShow;
        protected HtmlGenericControl Container;
        protected HtmlGenericControl dvBtnHeader;
        protected HtmlInputCheckBox chkbSelectAll;
        protected Label lblSellectAll;
        protected ImageButton lnkbtnSelect;
        protected HtmlInputText TxTSearch;
        protected HtmlGenericControl divList;
        protected DataList dltControl;

        /// <summary>
        /// Raised only from lnkbtnSelect_Click; the bool a handler returns is discarded.
        /// </summary>
        public event SelectEventHandle ClickDone;
        public delegate bool SelectEventHandle();

        private string sJsPath = string.Empty;

        private string sErrorMsg = string.Empty;

        private string sTextFieldName = string.Empty;

        private string sValueFieldName = string.Empty;

        private int sRepeatColumns = 4;

        private bool bIsSearch = false;

        /// <summary>
        /// The text box, hidden field and search input are created here so properties such as Text
        /// and Value work before markup children exist; sJsPath needs a live HttpContext, so the
        /// control can only be built during a request.
        /// </summary>
        public MultiSelectDropDownList()
        {
            txtText = new TextBox();
            txtValue = new HiddenField();
            TxTSearch = new HtmlInputText();
            sJsPath = GetJsPath();
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks; any stored value that Convert.ToBoolean
        /// rejects reads as false. While false, dltControl_ItemDataBound makes the select button
        /// hide the list in the browser instead of posting back.
        /// </summary>
        public bool DoCloseButtonPostBack
        {
            get
            {
                try
                {
                    return Convert.ToBoolean(ViewState["DoCloseButtonPostBack"]);
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                ViewState["DoCloseButtonPostBack"] = value;
            }
        }

        /// <summary>
        /// Reads true until explicitly set; Page_Load copies it onto the text box and the show
        /// button on every request.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (ViewState["Enabled"] == null)
                    return true;

                return Convert.ToBoolean(ViewState["Enabled"]);
            }
            set
            {
                ViewState["Enabled"] = value;
            }
        }

        /// <summary>
        /// Usedcodes to set Control Width
        /// </summary>
        public string ControlWidth
        {
            get
            {
                return txtText.Width.ToString();
            }
            // Accepts a number with an optional "px", e.g. "300px" gives a 274px text box (26px is
            // left for the show button) and a 300px header; the list and its container are only
            // widened, never narrowed; any parse failure is swallowed and leaves the widths
            // unchanged.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int newWidth = value.Replace("px", "").ToInt();
                        txtText.Width = Unit.Pixel(newWidth - 26);

                        dvBtnHeader.Style.Remove("width");
                        dvBtnHeader.Style.Add("width", Unit.Pixel(newWidth).ToString());

                        // Only grows the list, so a wider DisplayWidth set earlier is kept.
                        if (dltControl.Width.Value.ToInt() < newWidth)
                        {
                            dltControl.Width = Unit.Pixel(newWidth);
                            Container.Style.Remove("width");
                            Container.Style.Add("width", Unit.Pixel(newWidth).ToString());
                        }
                    }
                    catch { }
                }
            }
        }

        public string DisplayWidth
        {
            get
            {
                return txtText.Width.ToString();
            }
            // Unlike ControlWidth, this always overwrites the list and container width, so it can
            // also make them narrower.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int newWidth = value.Replace("px", "").ToInt();
                        dltControl.Width = Unit.Pixel(newWidth);
                        Container.Style.Remove("width");
                        Container.Style.Add("width", Unit.Pixel(newWidth).ToString());
                    }
                    catch { }
                }
            }
        }

        public string height
        {
            get
            {
                return Container.Style["height"];
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int newheight = value.Replace("px", "").ToInt();

                        dltControl.ToolTip = newheight.ToString();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Usedcodes to set ListDisplay Columns Count.Default value is 4
        /// </summary>
        public int RepeatColumns
        {
            get { return sRepeatColumns; }
            set
            {
                // Any value below 2, including zero and negatives, is stored as 1.
                if (value > 1)
                    sRepeatColumns = value;
                else
                {
                    sRepeatColumns = 1;
                }
            }
        }

        /// <summary>
        /// Usedcodes to set Value Field name
        /// </summary>
        public string ValueFieldName
        {
            get { return sValueFieldName; }
            set
            {
                sValueFieldName = value;
            }
        }

        /// <summary>
        /// Usedcodes to set Text Field name
        /// </summary>
        public string TextFieldName
        {
            get { return sTextFieldName; }
            set
            {
                sTextFieldName = value;
            }
        }

        /// <summary>
        /// Error msg
        /// </summary>
        public string ErrorMsg
        {
            get { return sErrorMsg; }
            set
            {
                sErrorMsg = value;
            }
        }

        /// <summary>
        /// Select status
        /// </summary>
        public string Value
        {
            // "ALL" in any case reads as an empty string, so callers see "all" and "nothing
            // chosen" as the same thing.
            get {
                if (txtValue.Value.Trim().ToUpper() == "ALL")
                {
                    return string.Empty;
                }
                return txtValue.Value; 
            }
            set { 
                txtValue.Value = value; 
            }
        }

        public string JsPath
        {
            get
            {
                return sJsPath;
            }
            set
            {
                sJsPath = value;
            }
        }

        /// <summary>
        /// IsSearch
        /// </summary>
        public bool IsSearch
        {
            get { return bIsSearch; }
            set { bIsSearch = value; }
        }

        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        /// <summary>
        /// Both blocks are keyed on the page type, so several instances on one page register each
        /// script once; in the browser each one adds a script tag under /&lt;solution name&gt;/js/
        /// only when the library is not already defined.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string sJQueryScript = "function LoadJQuery() {\r\nif(typeof ($) == \"undefined\"){var jscript = document.createElement(\"script\");jscript.setAttribute(\"language\", \"javascript\");jscript.setAttribute(\"type\", \"text/javascript\");jscript.setAttribute(\"src\", \"/"
                + PathUtil.GetSolutionName()
                + "/js/jquery.min.js\");document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\nLoadJQuery();";
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "JQueryScript", "<script>" + sJQueryScript + "</script>");

            string sScrollToScript = "function LoadScrollTo() {\r\nif(typeof ($scrollTo) == \"undefined\"){var jscript = document.createElement(\"script\");jscript.setAttribute(\"language\", \"javascript\");jscript.setAttribute(\"type\", \"text/javascript\");jscript.setAttribute(\"src\", \"/"
                + PathUtil.GetSolutionName()
                + "/js/jquery.scrollTo.js\");document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\nLoadScrollTo();";
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "ScrollToScript", "<script>" + sScrollToScript + "</script>");
        }

        /// <summary>
        /// Runs before postback events and OnPreRender, which may later replace this default text
        /// with the real selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtValue.Value.Trim()) || txtValue.Value.Trim().ToUpper() == "ALL")
                txtText.Text = "All";

            TxTSearch.Visible = IsSearch;

            txtText.Enabled = Enabled;
            btnShow.Enabled = Enabled;
        }

        protected void Page_UnLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// bind Data
        /// </summary>
        public bool DataBind(DataTable dtDataSource)
        {

            // Both field names must be set before binding; every failure is reported through
            // ErrorMsg and a false return instead of an exception.
            if (string.IsNullOrEmpty(sTextFieldName) || string.IsNullOrEmpty(sValueFieldName))
            {
                ErrorMsg = "Please set the field name first";

                return false;
            }

            if (dtDataSource == null)
            {
                ErrorMsg = "The data source is null";

                return false;
            }

            dltControl.DataSource = dtDataSource;
            dltControl.DataBind();

            // Cleared because the rows are new; OnPreRender checks it again if every bound item
            // ends up selected.
            chkbSelectAll.Checked = false;

            return true;
        }

        protected void lnkbtnSelect_Click(object sender, EventArgs e)
        {
            if (ClickDone != null)
                ClickDone();
        }

        /// <summary>
        /// Builds a relative prefix from the request URL to the solution root, e.g.
        /// "/eSolution/HR/Page.aspx": the name ends at index 10, the substring from 11 is
        /// "HR/Page.aspx", and its one '/' gives "../".
        /// </summary>
        private string GetJsPath()
        {
            string sReturnVal = string.Empty;
            string sServerURL = HttpContext.Current.Request.ServerVariables["URL"];

            // Falls back to "eSolution" when the SolutionName app setting is missing or empty.
            string sSolutionName = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["SolutionName"])
                ? ConfigurationManager.AppSettings["SolutionName"] : "eSolution";

            int index = sServerURL.IndexOf(sSolutionName) + sSolutionName.Length;
            sServerURL = sServerURL.Substring(index + 1);

            foreach (char ch in sServerURL.ToCharArray())
            {
                if (ch == '/')
                    sReturnVal += "../";
            }

            return sReturnVal;
        }

        /// <summary>
        /// Runs after postback events, so it sees the hidden value as changed by ClickOnCheckAll or
        /// the client; e.g. value "2, 5" with items valued 1, 2 and 5 checks the last two and joins
        /// their texts in list order; boxes are only ever checked here, never unchecked.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            string[] sArray = txtValue.Value.Split(',');
            string sText = string.Empty;
            bool isAllChecked = true;

            foreach (DataListItem oDltItem in dltControl.Items)
            {
                HiddenField hidField = (HiddenField)oDltItem.FindControl("ValueItem");
                CheckBox chkCheckBox = (CheckBox)oDltItem.FindControl("chkbItem");

                if (hidField != null && chkCheckBox != null)
                {
                    foreach (string item in sArray)
                    {
                        // Both sides are trimmed, so spaces after the commas still match.
                        if (item.Trim() == hidField.Value.Trim())
                        {
                            sText += !string.IsNullOrEmpty(sText) ? "," + chkCheckBox.Text.Trim() : chkCheckBox.Text.Trim();
                            chkCheckBox.Checked = true;

                            break;
                        }
                    }
                }

                if (!chkCheckBox.Checked)
                    isAllChecked = false;
            }

            // Select-all is only ever set here, never cleared; DataBind and ClickOnCheckAll are
            // what clear it.
            if (isAllChecked)
                chkbSelectAll.Checked = true;

            // Goes through the Text property, so the text box shows the joined texts, or "All"
            // when nothing matched.
            Text = !string.IsNullOrEmpty(sText) ? sText : "All";
        }

        /// <summary>
        /// Adds the same client-side hide handler on every bound item, so with postback off the
        /// button never posts back.
        /// </summary>
        protected void dltControl_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            if (!DoCloseButtonPostBack)
                lnkbtnSelect.Attributes.Add("OnClick", "javascript:HideSelectList(this);return false;");
        }

        /// <summary>
        /// Sets every item's box to bCheck and builds both lists in item order, e.g. items A/1 and
        /// B/2 give text "A,B" and value "1,2".
        /// </summary>
        public void ClickOnCheckAll(bool bCheck)
        {
            chkbSelectAll.Checked = bCheck;
            string sValueTextList = string.Empty;
            string sValueIDList = string.Empty;
            foreach (DataListItem oDltItem in dltControl.Items)
            {
                CheckBox chkCheckBox = (CheckBox)oDltItem.FindControl("chkbItem");
                HiddenField hidField = (HiddenField)oDltItem.FindControl("ValueItem");
                chkCheckBox.Checked = bCheck;

                if (chkCheckBox != null && chkCheckBox.Checked && hidField != null)
                {
                    if (string.IsNullOrEmpty(sValueTextList) && string.IsNullOrEmpty(sValueIDList))
                    {
                        sValueTextList = chkCheckBox.Text.Trim();
                        sValueIDList = hidField.Value.Trim();
                    }
                    else
                    {
                        sValueTextList = sValueTextList + "," + chkCheckBox.Text.Trim();
                        sValueIDList = sValueIDList + "," + hidField.Value.Trim();
                    }
                }
            }

            // Unchecking writes "All" to both fields, which the Value getter then reports as
            // empty.
            if (bCheck)
            {
                txtText.Text = sValueTextList;
                txtValue.Value = sValueIDList;
            }
            else
            {
                txtText.Text = "All";
                txtValue.Value = "All";
            }
        }
    }
}
