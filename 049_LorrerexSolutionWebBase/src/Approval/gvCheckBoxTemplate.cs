/*
 * Check-box template for approval grid columns, chosen when FieldType is "CheckBox". Each row gets
 * one CheckBox named "chk" plus the column name. OnDataBinding sets it from the row's value, and
 * OnCheckedChanged resets it from the data item when one is present.
 */
using System;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// 沒東西 目前為CheckBox
    /// </summary>
    [Template("CheckBox")]
    public class gvCheckBoxTemplate : System.Web.UI.ITemplate
    {
        /// <summary>
        /// Column name from the TemplateControlItem, used both in the control ID and as the data
        /// field read from each row.
        /// </summary>
        string _colName;
        public gvCheckBoxTemplate(TemplateControlItem properties)
        {
            this._colName = properties.ColName;
        }
        void System.Web.UI.ITemplate.InstantiateIn(System.Web.UI.Control container)
        {
            var chkItem = new CheckBox();
            chkItem.ID = "chk" + _colName;
            chkItem.DataBinding += new EventHandler(OnDataBinding);
            chkItem.CheckedChanged += new EventHandler(OnCheckedChanged);
            container.Controls.Add(chkItem);
        }
        /// <summary>
        /// 資料屬性配置給ＵＩ時改變.
        /// </summary>
        public void OnDataBinding(object sender, EventArgs e)
        {
            var chkItem = (CheckBox)sender;
            // The check box's naming container is taken to be the GridViewRow the template was
            // instantiated in.
            var row = (GridViewRow)chkItem.NamingContainer;

            try
            {
                // Any failure while reading or converting the value is swallowed and leaves the
                // box unchecked.
                var value = System.Web.UI.DataBinder.Eval(row.DataItem, _colName);
                if (value != DBNull.Value)
                {
                    // Only "True" and "Yes" ignore letter case; "1", "Y" and "T" must match
                    // exactly after trimming, so "y" stays unchecked.
                    chkItem.Checked = (value.ToString().Trim().Equals("True", StringComparison.CurrentCultureIgnoreCase)
                                       || value.ToString().Trim().Equals("Yes", StringComparison.CurrentCultureIgnoreCase)
                                       || value.ToString().Trim().Equals("1")
                                       || value.ToString().Trim().Equals("Y")
                                       || value.ToString().Trim().Equals("T"));
                }
            }
            catch { }
        }

        /// <summary>
        /// 勾選選項改變觸發.
        /// </summary>
        public void OnCheckedChanged(object sender, EventArgs e)
        {
            var chkItem = (CheckBox)sender;
            var row = (GridViewRow)chkItem.NamingContainer;

            // When the row has no data item, the handler leaves the box as it is.
            if (row.DataItem == null)
                return;

            var value = System.Web.UI.DataBinder.Eval(row.DataItem, _colName);
            var param = value != null ? value.ToString() : string.Empty;
            // Only these true/false spellings, ignoring letter case and surrounding spaces, reset
            // the box; any other value keeps its current state.
            if (TemplateHelper.EqualsIgnoreCase(param, "Yes") || TemplateHelper.EqualsIgnoreCase(param, "No")
                || TemplateHelper.EqualsIgnoreCase(param, "True") || TemplateHelper.EqualsIgnoreCase(param, "False")
                || TemplateHelper.EqualsIgnoreCase(param, "Y") || TemplateHelper.EqualsIgnoreCase(param, "N")
                || TemplateHelper.EqualsIgnoreCase(param, "T") || TemplateHelper.EqualsIgnoreCase(param, "F")
                || TemplateHelper.EqualsIgnoreCase(param, "1") || TemplateHelper.EqualsIgnoreCase(param, "0"))
            {

                chkItem.Checked = (TemplateHelper.EqualsIgnoreCase(param, "Yes") || TemplateHelper.EqualsIgnoreCase(param, "True") || TemplateHelper.EqualsIgnoreCase(param, "1") || TemplateHelper.EqualsIgnoreCase(param, "Y")
                                                || TemplateHelper.EqualsIgnoreCase(param, "T"));

            }
        }


    }
}
