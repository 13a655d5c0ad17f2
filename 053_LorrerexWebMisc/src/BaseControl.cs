/*
 * Base user control that localizes its own child controls from a per-language XML file. Language
 * and MainControlType, both kept in ViewState, pick the file under the application's Language
 * folder, and GetLangaugeDataTable loads that file's first table into the public LanguageDataTable
 * field. On every load, SetLanguageByKey walks that table. For each KEY row it finds the matching
 * child through GetControl and writes the row's TEXT value into it. GetLanguageText uses the same
 * table for lookups from code by Value or CodeCategory.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Web.Misc
{
    /// <summary>
    /// LanguageDataTable 会按 Language 和 MainControlType 加载对应的语言文件，通过设置Language="zh-CN" Language="en"来改变语言。
    /// 手动改语言是请在SetLanguageByKey()方法执行前赋值
    /// </summary>
    public class BaseControl : System.Web.UI.UserControl
    {
        #region 属性
        public string Language
        {
            get
            {
                // Because the value is kept in ViewState, a language set on the first request
                // carries over to postbacks. When it is unset the result is an empty string, which
                // makes the language lookups return null and skip localization.
                if (ViewState["Language"] == null)
                    return "";
                else
                    return ViewState["Language"].ToString();
            }
            set
            {
                ViewState["Language"] = value;
            }
        }
        public string MainControlType
        {
            get
            {
                if (ViewState["MainControlType"] == null)
                {
                    // While ID is null nothing is cached, so a read after the ID is assigned still
                    // computes the default.
                    if (this.ID == null)
                        return "";
                    // The default is the name of the immediate base type of the runtime type, not
                    // the name of the runtime type itself.
                    ViewState["MainControlType"] = this.GetType().BaseType.Name;
                }
                return ViewState["MainControlType"].ToString();
            }
            set
            {
                ViewState["MainControlType"] = value;
            }
        }
        public string MainControlID
        {
            get
            {
                if (ViewState["MainControlID"] == null)
                {
                    // Same lazy default as MainControlType: nothing is cached until the control
                    // has an ID, and then the value is fixed to that ID.
                    if (this.ID == null)
                        return "";
                    ViewState["MainControlID"] = this.ID;
                }
                return ViewState["MainControlID"].ToString();
            }
            set
            {
                ViewState["MainControlID"] = value;
            }
        }
        #endregion

        #region 页面事件处理
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base load so that the ViewState-backed properties are available.
            // Anything that changes the language must do so before this point.
            SetLanguageByKey();
        }
        #endregion
        #region 语言文本读取操作
        /// <summary>
        /// Public and shared by all lookup methods. SetLanguageByKey does not reload it once it is
        /// filled, so after a Language change GetLangaugeDataTable has to be called again.
        /// </summary>
        public DataTable LanguageDataTable;
        /// <summary>
        /// Composite format where {0} is the language and {1} the control type; for example, en and
        /// LoginBox give the base directory followed by Language\en\Controls\LoginBox.xml.
        /// </summary>
        readonly string langRoot = AppDomain.CurrentDomain.BaseDirectory + @"Language\{0}\Controls\{1}.xml";

        /// <summary>
        /// 获取语言路径
        /// </summary>
        /// <returns></returns>
        public string GetLangPath(string language = null, string controlType = null)
        {
            var lang = language == null ? Language : language;
            var _mainControlType = controlType == null ? MainControlType : controlType;
            // Null means no language or type is known. The empty string returned below means they
            // are known but no such file exists.
            if (string.IsNullOrEmpty(lang) || string.IsNullOrEmpty(_mainControlType)) return null;
            var localPath = string.Format(langRoot, lang, _mainControlType);
            if (System.IO.File.Exists(localPath))
                return localPath;
            else
                return "";
        }

        /// <summary>
        /// 获取语言DataTable
        /// </summary>
        /// <returns></returns>
        public DataTable GetLangaugeDataTable(string language = null, string controlType = null)
        {
            var lang = language == null ? Language : language;
            var _mainControlType = controlType == null ? MainControlType : controlType;
            if (string.IsNullOrEmpty(lang) || string.IsNullOrEmpty(_mainControlType)) return null;
            // GetLangPath receives the values already resolved here, so it does not fall back to
            // the properties a second time.
            var xmlMenu = new XmlMenu(GetLangPath(lang, _mainControlType)).LoadXml();
            // When nothing loads, the field keeps what it already held, so the previous table, or
            // null, is returned.
            if (xmlMenu != null && xmlMenu.Tables.Count > 0)
                LanguageDataTable = xmlMenu.Tables[0];
            return LanguageDataTable;
        }

        /// <summary>
        /// 获取相应语言的内容
        /// </summary>
        /// <param name="value"></param>
        /// <param name="codeCategory"></param>
        /// <returns></returns>
        public string GetLanguageText(string value, string codeCategory)
        {
            string text = value;
            if (LanguageDataTable != null)
            {
                // Single quotes are doubled for the DataView filter syntax, so O'Neil becomes
                // Value='O''Neil'. A null argument is matched as an empty string.
                var dv = (new DataView(LanguageDataTable, "Value='" + (value ?? "").Replace("'", "''") + "'", "", DataViewRowState.CurrentRows)).ToTable();
                // Falls back to the CodeCategory column only when no row has the given Value.
                if (dv.Rows.Count < 1)
                    dv = (new DataView(LanguageDataTable, "CodeCategory='" + (codeCategory ?? "").Replace("'", "''") + "'", "", DataViewRowState.CurrentRows)).ToTable();

                if (dv.Rows.Count > 0)
                    text = dv.Rows[0]["Text"].ToString().Trim();
            }

            // Without a table or a matching row, the input value comes back unchanged, including
            // null.
            return text;
        }

        /// <summary>
        /// 根据控件ID获取控件
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="controlId"></param>
        /// <returns></returns>
        protected Control GetControl(Control ctrl, string controlId)
        {
            // First finds the control with MainControlID directly on the page, then searches
            // inside it for the requested ID.
            Control mainParentControl = this.Page.FindControl(MainControlID);
            Control findChildControl = null;
            if (mainParentControl != null)
                findChildControl = mainParentControl.FindControl(controlId);
            // On content pages the main control sits inside the master page's ContentPlaceHolder
            // with ID body, so the search repeats from there.
            if (findChildControl == null && Page.Master != null)
            {
                mainParentControl = Page.Master.FindControl("body") as ContentPlaceHolder;
                if (mainParentControl != null)
                    findChildControl = mainParentControl.FindControl(MainControlID);
                if (findChildControl != null)
                    findChildControl = findChildControl.FindControl(controlId);
            }

            return findChildControl;
        }

        /// <summary>
        /// 验证某一控件是否含有Text属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool HasTextProperty(Type type)
        {
            // Compares exact types, so subclasses of these controls return false and are skipped
            // by the first branch of SetLanguageByKey.
            if (type == typeof(System.Web.UI.WebControls.Label) ||
                type == typeof(System.Web.UI.WebControls.Literal) ||
                type == typeof(Button) || type == typeof(LinkButton) ||
                type == typeof(TextBox) || type == typeof(HtmlInputButton) ||
                type == typeof(System.Web.UI.WebControls.CheckBox))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 根据KEY值给控件设置文本值
        /// </summary>
        public void SetLanguageByKey()
        {
            if (LanguageDataTable == null)
                GetLangaugeDataTable();
            if (LanguageDataTable == null)
                return;
            // A table without a KEY column is used only through GetLanguageText.
            if (!LanguageDataTable.Columns.Contains("KEY")) return;
            foreach (DataRow dr in LanguageDataTable.Rows)
            {
                string key = dr["KEY"].ToString().Trim();
                if (string.IsNullOrEmpty(key)) continue;
                // Each KEY is treated as a control ID to look for inside the main control.
                var ctrl = GetControl(Page, key);
                // DataTable column lookup ignores case when no two column names differ only by
                // case, so TEXT also finds a column named Text.
                var text = dr["TEXT"].ToString().Trim();
                if (ctrl != null && !string.IsNullOrEmpty(text) && HasTextProperty(ctrl.GetType()))
                {
                    // HtmlInputButton has no Text property, so its Value is set instead.
                    if (ctrl is Label)
                        (ctrl as Label).Text = text;
                    else if (ctrl is Literal)
                        (ctrl as Literal).Text = text;
                    else if (ctrl is Button)
                        (ctrl as Button).Text = text;
                    else if (ctrl is LinkButton)
                        (ctrl as LinkButton).Text = text;
                    else if (ctrl is TextBox)
                        (ctrl as TextBox).Text = text;
                    else if (ctrl is CheckBox)
                        (ctrl as CheckBox).Text = text;
                    else if (ctrl is HtmlInputButton)
                        (ctrl as HtmlInputButton).Value = text;
                }
                else if (ctrl != null && ctrl.GetType().Name == "HtmlGenericControl")
                {
                    (ctrl as HtmlGenericControl).InnerHtml = text;
                }
            }
        }
        #endregion
    }
}
