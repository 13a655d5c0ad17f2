/*
 * Grid column template for HH:mm times that uses an Infragistics WebMaskEdit with a "##:##" mask
 * and posts its display text. The constructor stores the column and read-only flag, and takes any
 * first extra argument as the default time text. OnDataBinding converts the row value through the
 * ToTime extension and writes it back as two-digit hours and minutes. Blank or placeholder values
 * get the default instead.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditTimeTemplate : ITemplate
    {
        private string colName;
        private int colWidth;
        private bool readOnly;
        private bool WithDefaultValue;
        private string sDefaultValue;

        public ClmEditTimeTemplate(string prmColName, int prmColWidth, bool prmReadOnly, params object[] objParam)
        {
            this.colName = prmColName;
            this.colWidth = prmColWidth;
            this.readOnly = prmReadOnly;
            // Any non-empty objParam turns the default on, even when the first element is an empty
            // string. A null first element throws on ToString.
            if (objParam != null && objParam.Length > 0)
            {
                this.WithDefaultValue = true;
                this.sDefaultValue = objParam[0].ToString();
            }
        }



        public void InstantiateIn(System.Web.UI.Control container)
        {
            WebMaskEdit txt = new WebMaskEdit();
            // Five characters fit "HH:mm" exactly.
            txt.MaxLength = 5;
            txt.InputMask = "##:##";
            txt.DisplayMode = MaskDisplayMode.Hybrid;
            txt.DataMode = MaskDataMode.DisplayText;
            txt.ToolTip = "e.g 13:59";
            txt.CssClass = "SegoeUiLabel";
            txt.Width = 50;
            txt.AutoPostBack = false;

            txt.ID = colName;

            if (readOnly)
            {
                txt.ReadOnly = readOnly;
                txt.BackColor =Color.LightGray;
            }

            txt.BorderWidth = 1;
            txt.DataBinding += new EventHandler(this.OnDataBinding);

            txt.ClientSideEvents.ValueChange = "textBoxChanged";

            container.Controls.Add(txt);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            WebMaskEdit txt = (WebMaskEdit)sender;
            DataGridItem container = (DataGridItem)txt.NamingContainer;
            String calcValueTemp = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString().Trim();

            // These values all count as no time: empty, a bare colon, the raw mask and "00:00".
            // Midnight stored as "00:00" therefore shows the default, or stays blank when no
            // default was given.
            if (calcValueTemp == "" || calcValueTemp == ":" || calcValueTemp == "##:##" || calcValueTemp == "00:00")
            {
                txt.Value = WithDefaultValue ? sDefaultValue : "";
            }
            else
            {                
                TimeSpan ts = calcValueTemp.ToTime();                
                // "hh\\:mm" is a TimeSpan format that pads to two digits, so 9:05 becomes "09:05".
                // It shows only the hours part without whole days, so 25 hours shows "01:00".
                txt.Value = ts.ToString("hh\\:mm");                
            }

        }
    }
}
