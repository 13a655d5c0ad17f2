/*
 * Builds a grid template cell holding one checkbox whose checked state comes from the bound row's
 * column when the grid data-binds. The constructor copies the column name, control ID and
 * expression from a TemplateItem. InstantiateIn then creates the checkbox for each row and hooks
 * OnCheckBoxDataBinding, which reads the row's DataRowView by that column name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public class gvCheckboxTemplate : Lorrerex.Web.Controls.GridViewTemplate.GvEditTemplate
    {
        private string _colName;
        private string _expression;
        private string _id;

        public gvCheckboxTemplate(TemplateItem itmProperties)
            : base(itmProperties.ColName, false)
        {
            _colName = itmProperties.ColName;
            _expression = itmProperties.Expression;
            _id = itmProperties.Id;
        }

        public override void InstantiateIn(System.Web.UI.Control container)
        {

            CheckBox cb = new CheckBox
            {
                ID = _id
            };

            // The CATEGORY and CATEGORY_CODE columns render disabled, so their value shows but
            // can't be changed.
            if ((_colName.Equals("CATEGORY")) || (_colName.Equals("CATEGORY_CODE")))
                cb.Enabled = false;

            cb.DataBinding += new EventHandler(this.OnCheckBoxDataBinding);
            container.Controls.Add(cb);

           

            // A non-empty Expression only adds an empty span after the checkbox; nothing here
            // fills it.
            if (!string.IsNullOrEmpty(_expression)) {
                HtmlGenericControl span = new HtmlGenericControl("span");
                container.Controls.Add(span);
            }
        }

        public void OnCheckBoxDataBinding(object sender, EventArgs e)
        {
            CheckBox tb = (CheckBox)sender;
           
            // The checkbox sits in a row cell, so its naming container is the GridViewRow whose
            // DataItem holds the data.
            GridViewRow row = (GridViewRow)tb.NamingContainer;
            // Any failure, such as a missing column or a DataItem that isn't a DataRowView, is
            // swallowed and leaves the checkbox as created.
            try
            {

                string ss = ((DataRowView)(row.DataItem))[_colName].ToTrim();
                string dd = (((DataRowView)(row.DataItem)).DataView.Table.Columns[_colName].DataType).ToTrim();                
                        
                
                if (!string.IsNullOrEmpty(ss) && ss.GetType() == typeof(Int32))
                {
                    tb.Checked = (ss == "1") ? true : false;
                }
                else
                    tb.Checked = ss.ToBoolean();

            }
            catch { }
        }



    }
}
