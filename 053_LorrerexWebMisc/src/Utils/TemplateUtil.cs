/*
 * Builds GridView column templates in code, each GridViewTemplate made for one row kind. A header
 * cell gets the column name in a Label and the data field name in a HiddenField; an item cell gets
 * a Label filled at binding time plus a HiddenField with the column name; a footer cell gets a
 * CheckBox.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Misc.Utils
{
    public class TemplateUtil
    {
        public class GridViewTemplate : ITemplate
        {
            ListItemType _templateType;
            string _columnName;
            string _dataColName;
            string _format;

            public GridViewTemplate(ListItemType type, string colname, string dataColName, string format = "")
            {
                _templateType = type;
                _columnName = colname;
                _dataColName = dataColName;
                _format = format;
            }

            /// <summary>
            /// EditItem and any other row kind add no controls.
            /// </summary>
            void ITemplate.InstantiateIn(Control container)
            {
                switch (_templateType)
                {                   
                    case ListItemType.Header:
                        Label lbl = new Label();
                        lbl.Text = _columnName;
                        container.Controls.Add(lbl);
                        HiddenField hdf = new HiddenField();
                        hdf.Value = this._dataColName;
                        container.Controls.Add(hdf);
                        break;
                    case ListItemType.Item:
                        HiddenField hdfHeaderName = new HiddenField();
                        hdfHeaderName.Value = _columnName;
                        Label lblValue = new Label();
                        // The value is read in the DataBinding handler because the row's data item
                        // is set only during binding.
                        lblValue.DataBinding += new EventHandler(lblValue_DataBinding);
                        container.Controls.Add(lblValue);
                        container.Controls.Add(hdfHeaderName);
                        break;
                    case ListItemType.EditItem:
                        break;
                    case ListItemType.Footer:
                        CheckBox chkColumn = new CheckBox();
                        // The ID is "Chk" plus the column name, e.g. column "Price" gives
                        // ChkPrice.
                        chkColumn.ID = "Chk" + _columnName;
                        container.Controls.Add(chkColumn);
                        break;
                } 
            }

            void lblValue_DataBinding(object sender, EventArgs e)
            {
                Label l = (Label)sender;
                // The naming container is cast to GridViewRow, so outside a GridView row this
                // throws InvalidCastException.
                GridViewRow row = (GridViewRow)l.NamingContainer;
                // The field is evaluated with the format string, e.g. "{0:000}" turns 7 into 007;
                // a null result leaves the label text unchanged.
                object value = DataBinder.Eval(row.DataItem, this._dataColName, this._format);
                if (value != null)
                {
                    l.Text = value.ToString();
                }
            }
        }       
    }
}
