/*
 * Grid column template for a drop-down filled from a DataView and set to the row's value during
 * data binding. The constructor stores the list source, the postback and read-only flags, a
 * default value, and an optional pair of extra arguments that point to a fallback column in a
 * DataTable. InstantiateIn picks the value and label columns from the view's schema, sorts by
 * label and adds the items after an empty first entry. OnDataBinding selects the row value, or the
 * default if that is empty, or the fallback table's value if both are empty.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditDropDownTemplate : ITemplate
    {
        public string colName;
        private DataView dvCatCode;
        private bool autoPostBack;
        private bool WithDefaultValue;
        private bool readOnly;
        private string sDefaultValue;

        private string sExpression;
        private DataTable dtExpression;

        public ClmEditDropDownTemplate(string prmColName, DataView prmCatCode, bool prmAutoPostBack, bool prmReadOnly, string prmDefaultValue, params object[] objParam)
        {
            this.colName = prmColName;
            this.dvCatCode = prmCatCode;
            this.autoPostBack = prmAutoPostBack;
            this.readOnly = prmReadOnly;
            // A default is kept for every column except "SUBCODE" (exact case), whose empty values
            // stay empty.
            if (!string.IsNullOrEmpty(prmDefaultValue) && !this.colName.Equals("SUBCODE"))
            {
                this.WithDefaultValue = true;
                this.sDefaultValue = prmDefaultValue;
            }

            // objParam[0] is an expression whose part after the first dot names a column, and
            // objParam[1] must be a DataTable. A non-empty expression with no second argument
            // throws IndexOutOfRangeException here.
            if (objParam != null && objParam.Length > 0)
            {
                if (!String.IsNullOrEmpty(objParam[0].ToString().Trim()))
                {
                    this.sExpression = objParam[0].ToString().Trim();
                    this.dtExpression = (DataTable)objParam[1];
                }
            }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            ListItem li;
            DropDownList ddl = new DropDownList();
            ddl.CssClass = "SegoeUiLabel";
            li = new ListItem("", "");
            ddl.Items.Add(li);

            // Column pairs are tried in this order: sField/sHeading, then sEmpID/sEmpName, and
            // otherwise ID/NAME.
            string valueField = "ID", labelField = "NAME";
            if (dvCatCode != null && dvCatCode.Count > 0)
            {
                if (dvCatCode.Table.Columns.IndexOf("sField") != -1)
                {
                    valueField = "sField";
                    labelField = "sHeading";
                }
                else if (dvCatCode.Table.Columns.IndexOf("sEmpID") != -1)
                {
                    valueField = "sEmpID";
                    labelField = "sEmpName";
                }
                // Sort is set on the DataView passed to the constructor, not on a copy, so the
                // caller's view is reordered too.
                dvCatCode.Sort = labelField;
                for (int i = 0; i < dvCatCode.Count; i++)
                {
                    li = new ListItem(dvCatCode[i].Row[labelField].ToString().Trim(), dvCatCode[i].Row[valueField].ToString().Trim());
                    ddl.Items.Add(li);
                }

            }

            ddl.DataBinding += new EventHandler(this.OnDataBinding);

            if (autoPostBack)
                ddl.AutoPostBack = true;

            if (readOnly)
            {
                // A disabled select is not submitted by the browser, so a read-only column posts
                // no value back.
                ddl.Attributes["disabled"] = "disabled";
                ddl.BackColor = Color.LightGray;
            }

            ddl.ID = colName;
            container.Controls.Add(ddl);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            DropDownList ddl = (DropDownList)sender;
            DataGridItem container = (DataGridItem)ddl.NamingContainer;

            // Items with no data item keep the list exactly as it was built.
            if (container.DataItem == null)
                return;
            string calcValue = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim();
            try
            {
                if(String.IsNullOrEmpty(calcValue) && WithDefaultValue)
                    calcValue = this.sDefaultValue.Trim();

                // Used only when neither the row nor the default gave a value. For example, with
                // expression "T.CODE" the CODE column of the table's first row is used. An
                // expression with no dot throws, and the catch leaves nothing selected.
                if (!String.IsNullOrEmpty(sExpression) && dtExpression != null && String.IsNullOrEmpty(calcValue))
                {
                    if (dtExpression.Rows.Count > 0)
                        calcValue = dtExpression.Rows[0][sExpression.Split('.')[1].Trim()].ToString().Trim();
                }
                // Any exception in this block is swallowed, leaving the list as it was built.
                ControlUtil.SelectByValue(ddl,calcValue);
            }
            catch (Exception)
            {
            }
            
        }
    }
}
