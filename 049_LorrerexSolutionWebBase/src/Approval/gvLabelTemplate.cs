/*
 * Label template for FieldType "Label". Each row gets one read-only Label named "lbl" plus the
 * column name, sized to the configured width and filled with the trimmed column value at data
 * binding.
 */
using System;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.Base.Approval
{
    /// <summary>
    /// Label範本
    /// </summary>
    [Template("Label")]
    public class gvLabelTemplate : System.Web.UI.ITemplate
    {
        #region Private

        /// <summary>
        /// FiledName
        /// </summary>
        private string _colName;
        /// <summary>
        /// Width from the item, assigned to the Label as a pixel Unit through the implicit int
        /// conversion.
        /// </summary>
        private int _colWidth;


        #endregion


        #region 建構式
        /// <summary>
        /// initialize the object
        /// </summary>
        /// <param name="properties">attributes of a tempplate control item</param>
        public gvLabelTemplate(TemplateControlItem properties)
        {
            this._colName = properties.ColName;
            this._colWidth = properties.Width;
        }

        #endregion
        #region static field
        /// <summary>
        /// InstantiateIn
        /// </summary>
        /// <param name="container">取得container</param>
        void System.Web.UI.ITemplate.InstantiateIn(System.Web.UI.Control container)
        {
            var lblItem = new Label();
            lblItem.ID = "lbl" + _colName;
            lblItem.Width = _colWidth;

            lblItem.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(lblItem);
        }
        /// <summary>
        /// Datas the binding.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void OnDataBinding(object sender, EventArgs e)
        {
            var lblItem = (Label)sender;
            // The Label's naming container is the GridViewRow whose DataItem holds the column.
            var row = (GridViewRow)lblItem.NamingContainer;
            var value = System.Web.UI.DataBinder.Eval(row.DataItem, _colName);
            // A database null leaves the Label text empty; other values are shown trimmed.
            if (value != DBNull.Value)
            {
                lblItem.Text = value.ToString().Trim();
            }
            
        }

        #endregion


    }
}
