/*
 * Grid column template that pairs a text box holding the row's value with a magnifier image that
 * opens selectForm.aspx in a popup window. OnDataBinding fills the text box and builds the image's
 * click script from the category and the text box's client ID. The two controls are linked only
 * through the img field set in InstantiateIn.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditSelectFormTemplate : ITemplate
    {
        private string colName;
        private string selectCat;
        /// <summary>
        /// Shared between InstantiateIn and OnDataBinding. The click script is added to whichever
        /// image was created most recently.
        /// </summary>
        HtmlImage img;

        private int colWidth;

        public ClmEditSelectFormTemplate(string prmColName, string prmSelectCat, int prmColWidth)
        {
            this.colName = prmColName;
            this.colWidth = prmColWidth;
            this.selectCat = prmSelectCat;

        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            TextBox txt = new TextBox();
            txt.CssClass = "SegoeUiLabel";
            // Integer division, so a column width of 101 gives a 50-pixel text box.
            txt.Width = colWidth / 2;
            txt.Columns = 8;
            txt.AutoPostBack = false;
            txt.BorderWidth = 1;
            txt.DataBinding += new EventHandler(this.OnDataBinding);
            container.Controls.Add(txt);
            txt.Attributes.Add("onchange", "textBoxChanged(this)");
            txt.Attributes.Add("onkeydown", "performKeyCode(event)");

            img = new HtmlImage();            
            img.Src = "../img/magnify.gif";
            img.Style.Add("cursor", "hand");
            container.Controls.Add(img);
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            TextBox txt = (TextBox) sender;
            DataGridItem container = (DataGridItem)txt.NamingContainer;
            try
            {
                // If reading the row fails, the text box stays empty, but the click script is
                // still added below.
                txt.Text = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString();
            } catch {}

            // Double underscores in the client ID become ":_" before it goes into the query
            // string, so "grd__ctl3_x" is passed as "grd:_ctl3_x".
            img.Attributes.Add("onclick", "javascript: window.open('selectForm.aspx?qrySelectCat=" + this.selectCat +
                                          "&clientId=" + txt.ClientID.Replace("__", ":_") +
                                          "','selectForm','height=450,width=600,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');");

        }
    }
}
