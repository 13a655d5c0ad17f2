/*
 * Renders a list of labelled drop-downs from DataSelectItem objects kept in view state, and reads
 * the chosen values back keyed by each item's Index. BindData turns the items into a DataTable for
 * dlDataSelect and binds it. It then fills each row's drop-down from that item's Data list, picks
 * a default and applies the enabled flag. SelectedValues walks the rows BindData produced, and
 * Index is the key that ties a row to its options and to its result.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Shared;
using System.Linq;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseDataSelect : BaseControl
    {
        protected DataList dlDataSelect;
        protected HtmlGenericControl dvError;

       /// <summary>
       /// Stored in view state so the item list survives postbacks; an unset entry reads as null,
       /// which makes BindData skip binding.
       /// </summary>
       public List<DataSelectItem> DataSource
       {
           get
           {
               if (ViewState["DataSelectDataSource"] == null)
               {
                   return null;
               }

               return (List<DataSelectItem>)ViewState["DataSelectDataSource"];
           }
           set
           {
               ViewState["DataSelectDataSource"] = value;
           }
       }

        protected void Page_Load(object sender, EventArgs e)
        {
                
        }

        public void BindData()
        {
            // With no items the list gets no source and DataBind is not called.
            if(DataSource == null)
            {
                dlDataSelect.DataSource = null;
                return;
            }

            var dt = new DataTable();
            dt.Columns.Add("DESCRIPTION");
            dt.Columns.Add("INDEX");
            dt.Columns.Add("SELECTED_VALUE");
            dt.Columns.Add("ENABLED");
                
            // Rows are built in ascending Index order; for example, items with Index 3, 1, 2
            // render as 1, 2, 3.
            var orderedDataSource = DataSource.OrderBy(o => o.Index).ToList();
            var dataDictionary = new Dictionary<int, List<ValueTextItem>>();

            foreach (var item in orderedDataSource)
            {
                var dr = dt.NewRow();
                dr["DESCRIPTION"] = item.Description;
                dr["INDEX"] = item.Index;
                dr["SELECTED_VALUE"] = item.SelectedValue;
                dr["ENABLED"] = item.Enabled ? 1 : 0;
                dt.Rows.Add(dr);

                // Dictionary.Add throws on a repeated Index, so two items sharing an Index stop
                // the binding and show the error block instead of rows.
                try
                {
                    dataDictionary.Add(item.Index, item.Data);
                }
                catch
                {
                    dlDataSelect.DataSource = null;
                    dvError.Visible = true;
                    dvError.InnerHtml = @"Invalid data index.";
                    return;
                }
            }

            dlDataSelect.DataSource = dt;
            dlDataSelect.DataBind();

            if(dlDataSelect != null && dlDataSelect.Items.Count > 0)
            {
                foreach (DataListItem item in dlDataSelect.Items)
                {
                    var lblDesc = (Label)item.FindControl("lblDesc");
                    var hidIndex = (HiddenField)item.FindControl("hidIndex");
                    var hidSelectedValue = (HiddenField)item.FindControl("hidSelectedValue");
                    var ddl = (DropDownList)item.FindControl("ddl");
                    var hidEnabled = (HiddenField)item.FindControl("hidEnabled");

                    // Each drop-down starts with one blank entry, so a selection that matches
                    // nothing shows as empty and SelectedValues returns an empty string for that
                    // row.
                    ddl.Items.Clear();
                    ddl.Items.Add("");

                    // The hidden INDEX value links the rendered row back to the option list
                    // collected in dataDictionary above.
                    int index = int.Parse(hidIndex.Value);
                    var data = dataDictionary[index];

                    if (data != null && data.Count > 0)
                    {
                        string selectedValue = "";

                        foreach (var itemData in data)
                        {
                            string strDataText = string.IsNullOrEmpty(itemData.Text) ? "" : itemData.Text.Trim();
                            string strDataValue = string.IsNullOrEmpty(itemData.Value) ? "" : itemData.Value.Trim();

                            // Options whose trimmed value is empty are left out. A DefaultValue
                            // flag on such an option still sets selectedValue to empty, which then
                            // falls back to the row's SELECTED_VALUE. When several options are
                            // marked default, the last one wins.
                            if (!string.IsNullOrEmpty(strDataValue))
                            {
                                ddl.Items.Add(new ListItem(strDataText, strDataValue));
                            }

                            if (itemData.DefaultValue == true)
                            {
                                selectedValue = strDataValue;
                            }
                        }

                        if (string.IsNullOrEmpty(selectedValue))
                        {
                            selectedValue = hidSelectedValue.Value.Trim();
                        }

                        // FindByValue returns null when nothing matches, and IndexOf(null) gives
                        // -1, so no option is explicitly selected. Example: values ' 10 ' and '20'
                        // with the second marked default give the entries '', '10', '20' and
                        // select '20'.
                        ddl.SelectedIndex = ddl.Items.IndexOf(ddl.Items.FindByValue(selectedValue));
                    }

                    // Only the value "1", written from a true Enabled, keeps the drop-down usable.
                    if (!hidEnabled.Value.Trim().Equals("1"))
                    {
                        ddl.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns Index mapped to the trimmed selected value for every rendered row; with no rows
        /// the dictionary is empty.
        /// </summary>
        public Dictionary<int, string> SelectedValues()
        {
            var selectedItems = new Dictionary<int, string>();

            if (dlDataSelect != null && dlDataSelect.Items.Count > 0)
            {
                foreach (DataListItem item in dlDataSelect.Items)
                {
                    var ddl = (DropDownList)item.FindControl("ddl");
                    var hidIndex = (HiddenField)item.FindControl("hidIndex");

                    int index = int.Parse(hidIndex.Value);
                    selectedItems.Add(index, ddl.SelectedValue.Trim());
                }
            }

            return selectedItems;
        }

    }
}
