/*
 * Supplies a grid column template with one check box, whose ID is the column name. During binding
 * it is ticked when the row's value reads as TRUE or YES. When its checked state changes, its
 * caption is set to true or false to match.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate
{
    public class ClmEditCheckBoxTemplate : ITemplate
    {
        private readonly string _colName;


        public ClmEditCheckBoxTemplate(string prmColName)
        {
            _colName = prmColName;
        }

        public void InstantiateIn(Control container)
        {
            CheckBox cb = new CheckBox
            {
             
                ID = _colName
            };
            cb.DataBinding += new EventHandler(OnDataBinding);
            cb.CheckedChanged += new EventHandler(OnCheckedChanged);

            container.Controls.Add(cb);
        }

        public void OnCheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = (CheckBox)sender;
            // This runs on a later postback, since AutoPostBack is not set here; the caption then
            // mirrors the new state.
            c.Text = c.Checked ? "true" : "false";
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;
            DataGridItem gridItem = (DataGridItem)chkBox.NamingContainer;
            try
            {
                // Any value other than TRUE or YES after ToTrimUp leaves the box unticked. A
                // missing column throws, the exception is swallowed, and the box keeps its initial
                // state.
                var value = Lorrerex.Solution.Claim.Core.Extensions.ToTrimUp(((DataRowView)gridItem.DataItem)[_colName]);
                chkBox.Checked = (value == "TRUE" || value == "YES");
            }
            catch
            {
                //[DO NOTHING]
            }
        }
    }
}
