/*
 * Grid column template that puts an Infragistics WebDateChooser in each cell and fills it from the
 * bound row. InstantiateIn configures the chooser and hooks OnDataBinding, which runs later when
 * the grid binds. OnDataBinding reads the column named in the constructor from the row's
 * DataRowView and writes the date as dd/MM/yyyy text. Empty cells get today plus a day offset,
 * unless the offset is -1.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;

namespace Lorrerex.eSolution.Controls
{
    public class ClmEditDateTemplate : ITemplate
    {
        private string colName;
        /// <summary>
        /// Offset in days from today for empty cells, where -1 leaves the chooser blank. For
        /// example, 3 gives the date three days ahead and -2 gives two days ago.
        /// </summary>
        private int defaultDate;
        private bool autoPost;
        private bool disabledFutureDate;

        public ClmEditDateTemplate(string prmColName, int prmDefaultDate, bool bAutoPost, bool bDisabledFutureDate = false)
        {
            this.colName = prmColName;
            this.defaultDate = prmDefaultDate;
            this.autoPost = bAutoPost;
            this.disabledFutureDate = bDisabledFutureDate;
        }



        public void InstantiateIn(System.Web.UI.Control container)
        {
            WebDateChooser txt = new WebDateChooser();
            txt.ID = colName;
            txt.SkinID = "sknWebDateChooser";
            txt.AutoPostBack.CalendarMonthChanged = false;
            txt.AutoPostBack.ValueChanged = this.autoPost;
            txt.ClientSideEvents.ValueChanged = "datevaluechange";
            txt.ClientSideEvents.InitializeDateChooser = "initDateChooser";
            txt.DataBinding += new EventHandler(this.OnDataBinding);
            // When future dates are disabled, the latest selectable date is the day the template
            // is instantiated.
            if (disabledFutureDate)
                txt.MaxDate = DateTime.Today;

            container.Controls.Add(txt);

        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            WebDateChooser txt = (WebDateChooser)sender;
            DataGridItem container = (DataGridItem)txt.NamingContainer;

            // Requires the item's DataItem to be a DataRowView that has colName. A database null
            // arrives here as an empty string.
            string calcValue = ((System.Data.DataRowView)(container.DataItem))[this.colName].ToString();

            DateTime dt = DateTime.MinValue;

            if (String.IsNullOrEmpty(calcValue))
            {
                if (defaultDate != -1)
                {
                    dt = DateTime.Now.Date;
                    dt = dt.AddDays(defaultDate);
                    txt.Value = dt.ToString("dd/MM/yyyy");
                }
            }
            else
            {
                // Reached only for a non-empty value. A whitespace-only value skips parsing, so dt
                // stays MinValue and the chooser shows 01/01/0001.
                if ((!String.IsNullOrEmpty(calcValue.Trim())))
                {
                    // Convert.ToDateTime parses with the current culture, so the stored text must
                    // be readable in that culture.
                    dt = Convert.ToDateTime(calcValue.Trim());
                }

                txt.Value = dt.ToString("dd/MM/yyyy");
            }
                
            
        }
    }
}
