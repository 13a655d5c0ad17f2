/*
 * Builds a grid template cell holding a drop-down list filled from the TemplateItem's Items, then
 * selects the bound row's column value during data binding. InstantiateIn adds the options and any
 * default choice for each row. OnDataBinding runs later and replaces that default when the row's
 * value matches an option's value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    public class GvDropDownTemplate : Lorrerex.Web.Controls.GridViewTemplate.GvEditTemplate
    {
        protected List<LstItem> Items;

        private string _colName;
        private string _id;

        public GvDropDownTemplate(TemplateItem itmProperties)
            : base(itmProperties.ColName, false)
        {
            _colName = itmProperties.ColName;         
            _id = itmProperties.Id;

            Items = itmProperties.Items;

        }

        public override void InstantiateIn(System.Web.UI.Control container)
        {

            DropDownList cbo = new DropDownList
            {
                ID = _id,
                AutoPostBack = false
            };

            if (Items != null)
            {

                foreach (var item in Items)
                {
                    cbo.Items.Add(new ListItem
                    {
                        Text = item.Text.ToTrim(),
                        Value = item.Value.ToTrim()
                    });
                    // A new list selects its first item implicitly (index 0), so a DefaultValue
                    // item can still take over until one at index 1 or later is chosen. With
                    // options A, B (default) and C, B is selected at index 1, and C is no longer
                    // checked.
                    if(cbo.SelectedIndex<1)
                        if (item.DefaultValue)
                        {                            
                            // Clearing first avoids two items marked Selected, which a
                            // DropDownList rejects at render time.
                            cbo.SelectedIndex = -1;
                            // FindByValue returns the first option with this value, so with
                            // duplicate values the earliest one is selected.
                            cbo.Items.FindByValue(item.Value.ToTrim()).Selected = true;
                        }
                }

            }

            cbo.DataBinding += new EventHandler(this.OnDataBinding);
            container.Controls.Add(cbo);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {

            DropDownList cbo = (DropDownList)sender;

            GridViewRow row = (GridViewRow)cbo.NamingContainer;
            try
            {
                string ss = ((DataRowView)(row.DataItem))[_colName].ToTrim();
                string dd = (((DataRowView)(row.DataItem)).DataView.Table.Columns[_colName].DataType).ToTrim();
           
                // When no option has the row's value, the default chosen in InstantiateIn stays;
                // any exception is swallowed by the catch below.
                if (cbo.Items.FindByValue(((DataRowView)(row.DataItem))[_colName].ToTrim()) != null) {
                    cbo.SelectedIndex = -1;
                    cbo.Items.FindByValue(((DataRowView)(row.DataItem))[_colName].ToTrim()).Selected = true;
                }


            }
            catch { }
        }



    }
}
