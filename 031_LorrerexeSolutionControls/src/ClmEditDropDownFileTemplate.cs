/*
 * Grid column template whose drop-down lists the .xml files of a directory under an empty first
 * entry. During data binding it selects the row's value. The directory is read from disk every
 * time InstantiateIn runs, and the list can be narrowed to names that contain a filter.
 * Client-side change and key-down handlers are attached by function name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditDropDownFileTemplate : ITemplate
    {
        protected string colName;
        private string sListDir;
        private string sFilter;

        public ClmEditDropDownFileTemplate(string prmColName, string prmListDir, string prmFilter,bool prmAutoPostBak)
        {
            this.colName = prmColName;
            this.sListDir = prmListDir;
            this.sFilter = prmFilter;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            ListItem li;

            DropDownList ddl = new DropDownList();
            ddl.CssClass = "SegoeUiLabel";
            li = new ListItem("", "");
            ddl.Items.Add(li);
            DirectoryInfo subDirectory = new DirectoryInfo(sListDir);
            // GetFiles throws DirectoryNotFoundException when sListDir does not exist.
            FileInfo[] Files = subDirectory.GetFiles("*.xml");

            foreach(FileInfo finfo in Files)
            {
                string fileName = finfo.Name;
                // With a filter set, names that don't contain it (case-sensitive) are skipped.
                // When the filter is "_DF.XML" in any letter case, it is also removed from the
                // shown text and value, so "Rpt_DF.XML" becomes "Rpt".
                if (sFilter != "")
                {
                    if (fileName.IndexOf(sFilter) > -1)
                    {
                        if (sFilter.ToUpper() == "_DF.XML")
                        {
                            fileName = fileName.Replace(sFilter, "");
                        }
                    }
                    else
                    {
                        continue;       
                    }
                }
                li = new ListItem(fileName, fileName);
                ddl.Items.Add(li);
            }
            ddl.DataBinding += new EventHandler(this.OnDataBinding);
            ddl.Attributes.Add("onchange", "dropDownChanged(this)");
             ddl.Attributes.Add("onkeydown", "performKeyCode(event)");
            container.Controls.Add(ddl);
           
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            DropDownList ddl = (DropDownList)sender;
            DataGridItem container = (DataGridItem)ddl.NamingContainer;
            // DataItem must be a DataRowView that has colName.
            string calcValue = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim();
            try
            {
                // The marker "@NEW" leaves the empty first entry selected. A value that isn't in
                // the list can throw when assigned, and the empty catch drops that error, so the
                // list keeps its default selection.
                if (calcValue.Trim() != "@NEW")
                    ddl.SelectedValue = calcValue;
            }
            catch (Exception)
            {
            }

        }
    }
}
