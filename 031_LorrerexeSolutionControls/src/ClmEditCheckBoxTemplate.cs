/*
 * Builds a DataGrid column template with one check box per cell. The box is ticked when the row's
 * column value reads TRUE or YES, ignoring case and surrounding spaces. When the box changes on
 * postback, its label is set to "true" or "false".
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditCheckBoxTemplate : ITemplate
    {
        string colName;

        public ClmEditCheckBoxTemplate(string prmColName)
        {
            colName = prmColName;
        }


        public void InstantiateIn(System.Web.UI.Control container)
        {
            CheckBox chkS = new CheckBox();
            chkS.CssClass = "SegoeUiLabel";
            // Binding sets the initial state from the data, and CheckedChanged reacts to later
            // user changes.
            chkS.DataBinding += new EventHandler(this.OnDataBinding);
            chkS.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            // add contol to container
            container.Controls.Add(chkS);
        }

        public void OnCheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox chkF = (CheckBox)sender;

            DataGridItem T = (DataGridItem)chkF.NamingContainer;
            // Writes the new state into the visible label, so it shows as the text "true" or
            // "false".
            chkF.Text = chkF.Checked ? "true" : "false";

        }

        public void OnDataBinding(object sender, System.EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            DataGridItem T = (DataGridItem)chk.NamingContainer;
            // Any failure reading the value is swallowed, which leaves the box at its default
            // unchecked state. The NamingContainer cast above is outside this guard.
            try
            {
                string strValue = ((DataRowView)T.DataItem)[colName].ToString().ToUpper().Trim();
                // Only the strings TRUE and YES tick the box. For example, "1", "Y" or an empty
                // value leave it unticked.
                chk.Checked = (strValue == "TRUE" || strValue == "YES");
            }
            catch
            {
            }
        }
    }
}
