/*
 * Holds one grid column's settings for the approval templates: which data column and table it
 * reads, how it is shown, and which template type and extra data it uses. TemplateHelper chooses
 * the template class by FieldType and passes this item to its constructor. ApprovalViewBasePage
 * builds its SELECT from TableName and ColName, and TemplateControlType lists the FieldType names.
 */
using System.Collections.Generic;

using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// 設定範本的欄位屬性(配合gvTextBoxTemplate、gvCheckBoxTemplate、gvLabelTemplate、gvDropDownListTemplate範本)
    /// </summary>
    public class TemplateControlItem
    {

        private IEnumerable<TemplateControlItem> _TemplateControlItem;

        #region 欄位屬性.
        /// <summary>
        /// 欄位序號集.
        /// </summary>        
        [Field("ColNum", true)]
        public int ColNum { get; set; }

        /// <summary>
        /// HeaderText.
        /// </summary>        
        [Field("HeaderText", true)]
        public string HeaderText { get; set; }

        /// <summary>
        /// FieldName
        /// </summary>        
        [Field("ColName", true)]
        public string ColName { get; set; }

        /// <summary>
        /// visible
        /// </summary>        
        [Field("Visible", true)]
        public bool Visible { get; set; }

        /// <summary>
        /// 是否可編輯
        /// </summary>        
        [Field("Editable", true)]
        public bool Editable { get; set; }

        /// <summary>
        /// DefaultValue.
        /// </summary>        
        [Field("DefaultValue", true)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// FieldType
        /// </summary>        
        [Field("FieldType", true)]
        public string FieldType { get; set; }

        /// <summary>
        /// required.
        /// </summary>        
        [Field("Required", true)]
        public bool Required { get; set; }

        /// <summary>
        /// RequiredByColNum.
        /// </summary>        
        [Field("RequiredByColNum", true)]
        public string RequiredByColNum { get; set; }

        /// <summary>
        /// CodeCategory
        /// </summary>        
        [Field("CodeCategory", true)]
        public string CodeCategory { get; set; }

        /// <summary>
        /// width
        /// </summary>        
        [Field("Width", true)]
        public int Width { get; set; }

        /// <summary>
        /// length
        /// </summary>        
        [Field("Length", true)]
        public int Length { get; set; }

        /// <summary>
        /// Alignment
        /// </summary>        
        [Field("Alignment", true)]
        public string Alignment { get; set; }

        /// <summary>
        /// Expression
        /// </summary>        
        [Field("Expression", true)]
        public string Expression { get; set; }

        /// <summary>
        /// TableName
        /// </summary>        
        [Field("TableName", true)]
        public string TableName { get; set; }

        /// <summary>
        /// TableID
        /// </summary>        
        [Field("TableID", true)]
        public string TableId { get; set; }

        /// <summary>
        /// 角色
        /// </summary>        
        [Field("Roles", true)]
        public string Roles { get; set; }

        /// <summary>
        /// PopUp
        /// </summary>        
        [Field("PopUp", true)]
        public string PopUp { get; set; }

        /// <summary>
        /// Number of text boxes the TextBox template creates for this column, suffixed _1, _2 and
        /// so on; 0 gives one box without a suffix. The bound value is then split on commas, one
        /// part per box.
        /// </summary>
        [Field("ControlCount", true)]
        public int ControlCount { get; set; }


        #endregion

    }

    /// <summary>
    /// Names matched case-insensitively against FieldType. TextBox, Label, DropDownList and
    /// CheckBox each have a template class marked with the same name, and DropDownList also makes
    /// TemplateHelper load list data.
    /// </summary>
    public enum TemplateControlType
    {
        /// <summary>
        /// Editable text box, with an optional expression span after each box.
        /// </summary>
        TextBox,
        /// <summary>
        /// Read-only text of the bound value.
        /// </summary>
        Label,
        /// <summary>
        /// Lists rows from Expression or CodeCategory data, after a blank first entry.
        /// </summary>
        DropDownList,
        /// <summary>
        /// Checked for true-like values such as True, Yes, 1, Y or T.
        /// </summary>
        CheckBox,
        /// <summary>
        /// 查詢語法
        /// </summary>
        QueryList,
        /// <summary>
        /// 多選
        /// </summary>
        UiMultiSelect,
    }
}
