/*
 * Renders one DataGrid column cell as a CSS-styled Label and fills it during data binding from the
 * row's DataRowView. InstantiateIn attaches OnDataBinding, which picks a display format from the
 * column name, the column's DataType, the upper-cased field type and the alignment, tried in a
 * fixed order. An optional lookup DataView resolves IDs to names, and a reflected property from a
 * separately loaded assembly sets the exchange-rate decimal places. Conversion failures are
 * swallowed, leaving whatever text was set before them.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;


namespace Lorrerex.eSolution.Controls
{
    public class ClmItemTemplate : ITemplate
    {
        /// <summary>
        /// Column read from each row's DataRowView, and used as-is in column-name checks such as
        /// EXG_RATE and LEVEL.
        /// </summary>
        string colName;
        /// <summary>
        /// Upper-cased and trimmed in place on every binding, so the comparisons below are
        /// case-insensitive.
        /// </summary>
        string fieldType;
        string sAlignment;
        /// <summary>
        /// Lookup table with ID and Name columns, used only by the DROPDOWN and AUTOCOMPLETE
        /// branches. It stays null when no extra argument is passed, so those branches then throw
        /// inside their try.
        /// </summary>
        DataView dvData;


        /// <summary>
        /// Only the first extra argument is used, and it must be a DataView or the cast throws.
        /// </summary>
        public ClmItemTemplate(string prmColName,string prmFieldType,string prmAlign,params object[] dv)
        {
            colName = prmColName;
            fieldType = prmFieldType;
            sAlignment = prmAlign;
            if(dv.Length > 0)
                dvData=(DataView)dv[0];
            
        }

        public void InstantiateIn(System.Web.UI.Control container) 
        {
            Label lbl = new Label();

            lbl.CssClass="SegoeUiLabel";
            // Binding is deferred to OnDataBinding, which locates its row through the label's
            // NamingContainer.
            lbl.DataBinding +=new EventHandler(OnDataBinding);
            container.Controls.Add(lbl);
        }
        
        
        public void OnDataBinding(object sender, EventArgs e) 
        {            
            
            Label l = (Label)sender;
            // The container must be a DataGridItem bound to a DataRowView, or the casts throw
            // before the outer try is entered.
            DataGridItem container = (DataGridItem) l.NamingContainer;
            
            try
            {
                string generalType = ((DataRowView)container.DataItem).DataView.Table.Columns[colName].DataType.ToString().Trim();
                string sActType = ((DataRowView)container.DataItem)[colName].ToString().Trim();
                                

                fieldType = fieldType.ToUpper().Trim();

                // The name check takes precedence over every type-based branch. Example: with 7
                // decimal places the format is "#0.0000000", so 1.5 renders as "1.5000000".
                if (colName.ToUpper().Contains("EXG_RATE"))
                {

                    double dExgRate = Convert.ToDouble(((DataRowView)container.DataItem)[colName].ToString().Trim());
                    // here reflection function
                    l.Text = dExgRate.ToString("#" + GenerateNullText(GetDecimalPoint()));


                }
                else if (generalType == "System.DateTime" && !(string.IsNullOrEmpty(sActType)))                
                {
                    try
                    {
                        DateTime dComp = (Convert.ToDateTime(((DataRowView)container.DataItem)[colName].ToString().Trim()));
                        // DateTime.MinValue is shown blank. If the conversion fails, the label
                        // stays empty, since Text was not set earlier on this path.
                        l.Text = (dComp == DateTime.MinValue ? string.Empty : dComp.ToString("dd/MM/yyyy"));
                    }
                    catch { }
                }
                else
                {
                    // Every typed branch below overwrites this encoded raw text only on success,
                    // so a failed conversion falls back to it. Blank values skip all formatting.
                    l.Text = HttpUtility.HtmlEncode(((DataRowView)container.DataItem)[colName].ToString());

                    if (!string.IsNullOrEmpty(l.Text.Trim()))
                    {
                        if (fieldType.Equals("DATE"))
                        {
                            try
                            {
                                DateTime dtTime = (Convert.ToDateTime(((DataRowView)container.DataItem)[colName].ToString().Trim()));
                                l.Text = (dtTime == DateTime.MinValue ? string.Empty : dtTime.ToString("dd/MM/yyyy"));
                            }
                            catch { }
                        }
                        else if (fieldType.Equals("NUMERIC"))
                        {
                            try
                            {
                                double dValue = Convert.ToDouble(((DataRowView)container.DataItem)[colName].ToString().Trim());
                                // Truncates the value to a whole number by rounding. Values
                                // outside the Int16 range throw and keep the raw text.
                                l.Text = (Convert.ToInt16(dValue)).ToString(); 
                            }
                            catch { }
                        }
                        else if (fieldType.Equals("DROPDOWN") || fieldType.Equals("AUTOCOMPLETE"))
                        {
                            try
                            {

                                DataView dvTemp = dvData;
                                // Single quotes are doubled so the value stays a single string
                                // literal in the filter expression. With no matching row, the raw
                                // ID remains.
                                dvTemp.RowFilter = "ID ='" + ((DataRowView)container.DataItem)[colName].ToString().Trim().Replace("'", "''") + "'";
                                if (dvTemp.Count > 0)
                                    l.Text = HttpUtility.HtmlEncode(dvTemp[0].Row["Name"].ToString().Trim());
                            }
                            catch { }
                        }
                        else if (fieldType.Equals("DOLLAR"))
                        {

                            try
                            {
                                double dValue = Convert.ToDouble(((DataRowView)container.DataItem)[colName].ToString().Trim());
                                // Example: 1234.567 renders as "1,234.57".
                                l.Text = string.Format("{0:#,0.00}", Math.Round(dValue, 2));
                            }
                            catch { }
                        }
                        else if ((fieldType == "READONLY" || fieldType == "CALCULATE") && sAlignment.ToUpper() == "RIGHT")
                        {
                            try
                            {
                                double dValue = Convert.ToDouble(((DataRowView)container.DataItem)[colName].ToString().Trim());
                                l.Text = string.Format("{0:#,0.00}", Math.Round(dValue, 2));
                            }
                            catch { }
                        }
                        else if (generalType == "System.Double"  && !(string.IsNullOrEmpty(sActType)))
                        {
                            try
                            {
                            //code to restrict round off here either Round(value,2) or value only
                                string [] sRoundOffExcep = {"LEVEL","TO","FROM"};
                                double dValue = Convert.ToDouble(((DataRowView)container.DataItem)[colName].ToString().Trim());
                                bool isRoundOff =false;
                                foreach(string sExec in sRoundOffExcep)
                                {
                                    // A Contains match means any name containing TO, FROM or LEVEL
                                    // (for example TOTAL) skips Math.Round. The 0.00 format still
                                    // shows two decimals.
                                    if(colName.ToUpper().Contains(sExec))
                                        isRoundOff = true;
                                }
                                l.Text = string.Format("{0:0.00}", (isRoundOff)?dValue:Math.Round(dValue,2));
                            }
                            catch { }
                        }
                        else if (fieldType.Equals("CHECKBOX"))
                        {
                            try
                            {
                                // Convert.ToBoolean accepts only True/False text,
                                // case-insensitively. Values such as "1" throw and keep the raw
                                // text.
                                bool dValue = Convert.ToBoolean(((DataRowView)container.DataItem)[colName].ToString().Trim());
                                l.Text = (dValue ? "Yes" : "No");
                            }
                            catch { }

                        }
                      
                    }

                }
            }
            catch { }
          
        }

        /// <summary>
        /// Builds a custom numeric format tail. Example: 3 yields "0.000" and 0 yields "0.".
        /// </summary>
        public string GenerateNullText(int iNoOfDecimalPoint)
        {
            string sValue = "0.";
            for (int i = 0; i < iNoOfDecimalPoint; i++)
                sValue = sValue + "0";

            return sValue;
        }

        /// <summary>
        /// Returns the first found iExgRateDecimalPoint property value of a type named
        /// EXGRATEDECIMALPOINT (any case), or 7 when none exists. A failed assembly load propagates
        /// to the caller's catch.
        /// </summary>
        public int GetDecimalPoint()
        {
            Assembly Assebblies = Assembly.Load("Lorrerex.eSolution.eClaim.Core");
            Type[] aryTypes = Assebblies.GetTypes();
            bool isFind = false;
            int iDecimalPoint = 7;

            foreach (Type Objecttype in aryTypes)
            {
                if (isFind) break;

                if (Objecttype.Name.ToUpper() == "EXGRATEDECIMALPOINT")
                {
                    PropertyInfo[] Properties = Objecttype.GetProperties();
                    foreach (PropertyInfo propertyType in Properties)
                    {
                        if (propertyType.Name == "iExgRateDecimalPoint")
                        {
                            iDecimalPoint = (int)propertyType.GetValue(Objecttype, null);
                            isFind = true;
                            break;

                        }
                    }
                }
            }

            return iDecimalPoint;

        }

    }
}
