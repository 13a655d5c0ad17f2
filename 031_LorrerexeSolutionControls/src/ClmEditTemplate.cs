/*
 * Grid column template for a general edit box: a plain TextBox, or an Infragistics WebNumericEdit
 * when the optional numeric flag is true. InstantiateIn sets the width, ID, length limit,
 * read-only look and optional client handlers, then hooks OnDataBinding. OnDataBinding chooses its
 * path from the bound column's data type. Non-empty numeric values, and the exchange-rate column,
 * are formatted with two decimals. Other values, including empty numeric ones, are written into a
 * Value attribute. A default replaces zero or negative numbers and empty text.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditTemplate : ITemplate
    {
        private string colName;
        private int colWidth;
        private int colLength;
        private bool readOnly;
        private bool javascriptEnable;
        private bool WithDefaultValue;
        private string sDefaultValue;
        private bool IsNumeric = false;

        /// <summary>
        /// Only the first element of prmIsNumeric is read. Leaving it out gives a TextBox.
        /// </summary>
        public ClmEditTemplate(string prmColName, int prmColWidth, int prmColLength, bool prmReadOnly, string prmDefaultValue, bool prmJavascriptEnable, params bool[] prmIsNumeric)
        {
            this.colName = prmColName;
            this.colWidth = prmColWidth;
            this.colLength = prmColLength;
            this.readOnly = prmReadOnly;
            this.javascriptEnable = prmJavascriptEnable;
            if (prmIsNumeric.Length > 0) IsNumeric = prmIsNumeric[0];
            if (!string.IsNullOrEmpty(prmDefaultValue))
            {
                WithDefaultValue = true;
                sDefaultValue = prmDefaultValue;
            }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            WebControl txt;
            if (!IsNumeric)
                txt = new TextBox();
            else
                txt = new WebNumericEdit();

            txt.CssClass = "SegoeUiLabel";
            txt.Width = (Unit)colWidth;
            // Written as a rendered HTML attribute, not through an AutoPostBack property.
            txt.Attributes["AutoPostBack"] = "false";
            txt.ID = colName;

            // Length limits apply only to the TextBox variant, as a rendered MaxLength attribute
            // plus a tooltip. For example, 20 shows "Max. Length: 20".
            if (colLength > 0)
            {
                if (txt.GetType() == typeof(TextBox))
                {
                    txt.Attributes["MaxLength"] = colLength.ToString();
                    txt.ToolTip = "Max. Length: " + colLength.ToString();
                }
            }

            if (readOnly)
            {
                // A readonly field is still submitted by the browser, unlike a disabled one.
                txt.Attributes["readonly"] = "readonly";
                txt.BackColor = Color.LightGray;
            }

            txt.BorderWidth = (Unit)1;
            txt.DataBinding += new EventHandler(this.OnDataBinding);

            if (javascriptEnable)
            {
                txt.Attributes.Add("onblur", "textBoxChanged(this)");
                txt.Attributes.Add("onkeydown", "performKeyCode(event)");
            }
            container.Controls.Add(txt);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            // Both branches cast to WebControl.
            WebControl txt = (IsNumeric ? (WebControl)sender : (TextBox)sender);
            DataGridItem container = (DataGridItem)txt.NamingContainer;
            // Any error in this block, such as a missing column or an unparsable number, leaves
            // the box as it was instantiated.
            try
            {
                // The column type is matched by its full type name, so types such as Int64 or
                // Decimal take the text path unless the column is EXG_RATE.
                string dataType = ((System.Data.DataRowView)(container.DataItem)).DataView.Table.Columns[this.colName].DataType.ToString().Trim();
                // EXG_RATE (any case) is formatted as a number whatever its column type.
                if ((dataType == "System.Double" || dataType == "System.Int" || dataType == "System.Int32" || colName.ToUpper().Trim() == "EXG_RATE")
                    && ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim() != "")
                {

                    double value = Convert.ToDouble(((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim());
                    // Always two decimals: 3.456 shows "3.46" and 0.5 shows "0.50".
                    string shown = value.ToString("#0.00");
                    // A default replaces zero and negative amounts only. Positive values always
                    // show their formatted number.
                    if (value <= 0 && WithDefaultValue)
                        shown = sDefaultValue;
                    if (sender is WebNumericEdit)
                        ((WebNumericEdit)sender).Text = shown;
                    else
                        ((TextBox)sender).Text = shown;
                }
                else
                {
                    // A column named "string10" (any case) ignores the row and shows today's
                    // weekday name cut to three letters, such as "Mon".
                    if (colName.Equals("string10", System.StringComparison.CurrentCultureIgnoreCase))
                        txt.Attributes.Add("Value", DateTime.Today.DayOfWeek.ToString().Substring(0, 3));
                    else
                        txt.Attributes.Add("Value", ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim());
                    // The default fills only an empty Value. Text read from the row is otherwise
                    // kept.
                    if (WithDefaultValue && string.IsNullOrEmpty(txt.Attributes["Value"]))
                        txt.Attributes["Value"] = sDefaultValue;
                        
                }
                
                
            }
            catch (Exception)
            {
            }
            
        }
    }
}
