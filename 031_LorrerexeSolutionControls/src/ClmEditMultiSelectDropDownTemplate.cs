/*
 * Grid column template that loads the MultiSelectDropDownList user control into each cell, fills
 * its options from a DataView's table, and then sets its text and value from the bound row.
 * LoadControl is called on this template instance, which derives from UserControl. The same
 * DataView feeds the options of every cell.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditMultiSelectDropDownTemplate : System.Web.UI.UserControl, ITemplate
    {
        private string sValueField;
        private string sTextField;
        private string sColName;
        private int iRepeatColumn;
        private bool bIsSearch;
        private DataView dv;

        public ClmEditMultiSelectDropDownTemplate(string ColName, string ValueField, string TextField, DataView dvData)
        {
            this.sValueField = ValueField;
            this.sTextField = TextField;
            this.sColName = ColName;
            this.dv = dvData;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            // The cast requires the .ascx at this path to inherit MultiSelectDropDownList.
            MultiSelectDropDownList tmlist = (MultiSelectDropDownList)LoadControl("~/UserControl/MultiSelectDropDownList.ascx");
            tmlist.ValueFieldName = sValueField;
            tmlist.TextFieldName = sTextField;
            tmlist.RepeatColumns = 1;
            tmlist.IsSearch = true;
            // Options come from dv.Table, the whole underlying table, so any row filter or sort
            // set on the view is not applied.
            tmlist.DataBind(dv.Table);
            tmlist.DataBinding += new EventHandler(this.OnDataBinding);
            container.Controls.Add(tmlist);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            MultiSelectDropDownList tmlist = (MultiSelectDropDownList)sender;
            DataGridItem container = (DataGridItem)tmlist.NamingContainer;
            // The row's value, trimmed, is written to both Text and Value.
            string calcValue = ((System.Data.DataRowView)(container.DataItem))[this.sColName].ToString().Trim();
            tmlist.Text = calcValue;
            tmlist.Value = calcValue;
        }
    }
}
