/*
 * Drop-down template for FieldType "DropDownList". InstantiateIn fills a list from the DataView
 * supplied by TemplateHelper.GetDropDownData, and OnDataBinding selects the entry matching the
 * row's column value.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// DropDownList範本
    /// </summary>
    [Template("DropDownList")]
    public class gvDropDownListTemplate : System.Web.UI.ITemplate
    {
        #region Private

        /// <summary>
        /// FiledName
        /// </summary>
        private string _colName;
        /// <summary>
        /// Rows must have a NAME column and either CODE or ID; the view may be null, which leaves
        /// only the blank entry.
        /// </summary>
        private DataView _dvData;

        #endregion


        #region 建構式
        /// <summary>
        /// initialize the object
        /// </summary>
        /// <param name="properties">attributes of a tempplate control item</param>
        /// <param name="dv">drop down list data</param>
        public gvDropDownListTemplate(TemplateControlItem properties, DataView dv)
        {
            this._colName = properties.ColName;
            this._dvData = dv;
        }

        #endregion
        #region static field
        /// <summary>
        /// InstantiateIn
        /// </summary>
        /// <param name="container">取得container</param>
        void System.Web.UI.ITemplate.InstantiateIn(System.Web.UI.Control container)
        {
            var ddl = new DropDownList();
            ddl.ID = "ddl" + _colName;
            // The blank first entry gives rows without a matching value an empty choice.
            var item = new ListItem("", "");
            ddl.Items.Add(item);
            if (_dvData != null && _dvData.Count > 0)
            {
                for (int i = 0; i < _dvData.Count; i++)
                {
                    // CODE is preferred as the item value and ID is used without it, e.g. a row
                    // with NAME "Sales" and CODE "S1" gives text "Sales", value "S1".
                    if (_dvData.ToTable().Columns.Contains("CODE"))
                        item = new ListItem(_dvData[i].Row["NAME"].ToString().Trim(), _dvData[i].Row["CODE"].ToString().Trim());
                    else
                        item = new ListItem(_dvData[i].Row["NAME"].ToString().Trim(), _dvData[i].Row["ID"].ToString().Trim());
                    ddl.Items.Add(item);
                }
            }
            ddl.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(ddl);
        }
        /// <summary>
        /// Datas the binding.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void OnDataBinding(object sender, EventArgs e)
        {
            var ddl = (DropDownList)sender;
            var row = (GridViewRow)ddl.NamingContainer;
            var value = System.Web.UI.DataBinder.Eval(row.DataItem, _colName);

            // An empty or blank value leaves the default, blank first entry selected.
            if (!string.IsNullOrEmpty(value.ToString().Trim()))
            {
                // Values are matched after trimming; when no entry has the value, FindByValue
                // gives null and IndexOf returns -1.
                ddl.SelectedIndex = ddl.Items.IndexOf(ddl.Items.FindByValue(value.ToString().Trim()));
            }
        }

        #endregion


    }
}
