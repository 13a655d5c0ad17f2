/*
 * Grid column template for money amounts that uses an Infragistics WebCurrencyEdit with no
 * currency symbol, "." as the decimal mark and "," for grouping. The constructor fixes the column,
 * width, read-only flag and decimal count, and takes an optional default text from the first extra
 * argument. InstantiateIn builds the editor and hooks OnDataBinding, which fills it from the bound
 * row. GenerateNullText builds the zero placeholder that both steps use.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditDollarTemplate : ITemplate
    {
        private string colName;
        private int colWidth;
        private bool readOnly;
        private int NoOfDecimal;
        private bool WithDefaultValue;
        private string sDefaultValue;

        /// <summary>
        /// Only objParam[0] is read. A blank first argument leaves no default, and a null one
        /// throws on ToString.
        /// </summary>
        public ClmEditDollarTemplate(string prmColName, int prmColWidth, bool prmReadOnly, int prmNoOfDecimal, params object[] objParam)
        {
            this.colName = prmColName;
            this.colWidth = prmColWidth;
            this.readOnly = prmReadOnly;
            this.NoOfDecimal = prmNoOfDecimal;
            if (objParam != null && objParam.Length > 0)
            {
                if (!string.IsNullOrEmpty(objParam[0].ToString().Trim()))
                {
                    WithDefaultValue = true;
                    sDefaultValue = objParam[0].ToString().Trim();
                }
            }
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            WebCurrencyEdit txt = new WebCurrencyEdit();
            txt.MaxLength = 13;
            txt.NumberFormat.CurrencyDecimalSeparator = ".";
            txt.NumberFormat.CurrencyGroupSeparator = ",";
            txt.NumberFormat.CurrencySymbol = "";
            txt.Width = (Unit)colWidth;
            // The decimal count is turned into MinDecimalPlaces by parsing its digits as the
            // enum's numeric value.
            txt.MinDecimalPlaces = (MinDecimalPlaces)Enum.Parse(typeof(MinDecimalPlaces), this.NoOfDecimal.ToString(), true);
            txt.NullText = GenerateNullText(this.NoOfDecimal);
            txt.CssClass = "SegoeUiLabel";
            txt.AutoPostBack = false;

            txt.ID = colName;

            if (readOnly)
            {
                txt.ReadOnly = readOnly;
                txt.BackColor = Color.LightGray;
            }

            txt.BorderWidth = 1;
            txt.DataBinding += new EventHandler(OnDataBinding);
            container.Controls.Add(txt);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            WebCurrencyEdit txt = (WebCurrencyEdit)sender;
            DataGridItem container = (DataGridItem)txt.NamingContainer;

            // The amount is parsed once here and reused by the empty-cell format and by the
            // default check below.
            double iAmt = ConvertUtil.ConvertObjToDouble(((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim());
            // For an empty cell the text comes from a format string. With 2 decimals the null text
            // is "0.00", so the format is "#0.00" and the parsed amount is shown with two
            // decimals.
            if (((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim() == "")
            {
                txt.NumberFormat.NumberDecimalDigits = this.NoOfDecimal;
                txt.NullText = GenerateNullText(this.NoOfDecimal);
                txt.Text = iAmt.ToString("#" + txt.NullText);
            }
            else
            {
                txt.Text = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString();
                txt.Value = txt.Text;
            }

            // Runs after either branch. When a default was supplied, any zero or negative amount
            // is replaced by the default text.
            if (iAmt <= 0 && WithDefaultValue)
            {
                txt.Text = sDefaultValue;
            }
            
        }

        /// <summary>
        /// Builds "0." followed by one zero per decimal place. For example, 3 gives "0.000", while
        /// 0 or any negative count gives just "0.".
        /// </summary>
        public string GenerateNullText(int iNoOfDecimalPoint)
        {
            string result = "0.";
            for (int i = 0; i < iNoOfDecimalPoint;i++ )
            {
           		result = result  + "0";
            }
            
            return result;
        }
    }
}
