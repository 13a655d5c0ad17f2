/*
 * Builds a GridView cell with a link button and, if hidden is set, a hidden field filled at
 * binding time. InstantiateIn adds the controls; the hidden field's DataBinding handler then reads
 * the column named FieldName from the row's DataRowView and writes date columns as dd/MM/yyyy.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Web.Controls.GridViewTemplate
{

    public class GvLinkButtonTemplate : GvBaseTemplate, ITemplate
    {
        readonly bool _isHidden;

        string _text { get; set; }

        public GvLinkButtonTemplate(string fieldName, string text = "", bool isHidden = false)
            : base(fieldName)
        {
            _isHidden = isHidden;
            _text = text;
        }

        public void InstantiateIn(Control container)
        {
            var linkButton = new LinkButton { ID = FieldName };
            // Null or empty text falls back to the field name, so the default "" argument shows
            // FieldName.
            linkButton.Text = string.IsNullOrEmpty(_text) ? FieldName : _text;
            container.Controls.Add(linkButton);

            if(_isHidden)
            {
                var rbvalue = new HiddenField { ID = "hid" + FieldName };
                rbvalue.DataBinding += OnHiddenFieldDataBinding;
                container.Controls.Add(rbvalue);
            }
        }

        public void OnHiddenFieldDataBinding(object sender, EventArgs e)
        {
            var hiddenField = (HiddenField)sender;
            // Expects a GridViewRow bound to a DataRowView; anything else throws, the outer catch
            // swallows it, and the value stays unset.
            var row = (GridViewRow)hiddenField.NamingContainer;

            try
            {
                string value = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                string dataType = ((DataRowView)row.DataItem).DataView.Table.Columns[FieldName].DataType.ToTrim();
                if (dataType == "System.DateTime" && !string.IsNullOrEmpty(value))
                {
                    DateTime dtvalue;
                    try
                    {
                        dtvalue = ((DataRowView)row.DataItem)[FieldName].ToDateTime();
                        // DateTime.MinValue becomes an empty string rather than 01/01/0001.
                        hiddenField.Value = dtvalue != DateTime.MinValue ? dtvalue.ToString("dd/MM/yyyy") : string.Empty;
                    }
                    catch
                    {
                        //Can't cast to date
                    }
                }
                else
                {
                    hiddenField.Value = ((DataRowView)row.DataItem)[FieldName].ToTrim();
                }
            }
            catch { }
        }
    }
}
