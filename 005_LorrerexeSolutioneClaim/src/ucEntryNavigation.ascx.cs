/*
 * Builds a step indicator for claim entry: a two-row table whose first row labels each entry in
 * arrayHeader, with arrow cells between them. The entry at position Step, counted from 1, is
 * highlighted. On each load the markup literal liTmp is removed, and the table is wrapped in two
 * panels and added to the control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class ucEntryNavigation : UserControlBasePage
    {
        protected Literal liTmp;

        private Table StepTable = new Table();
        private Panel panel = new Panel();
        private Panel subPanel = new Panel();

        /// <summary>
        /// Must be set before Page_Load. 1 highlights the first header, while 0 (the default) or a
        /// value past the last header highlights none.
        /// </summary>
        public int Step
        {
            get;
            set;
        }

        //Array of Your Declarations
        public string[] arrayHeader = new string[] { "Select Claim", "Your Entries", "Submit Claim" };

        public string Skin
        {
            set { StepTable.SkinID = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Controls.Remove(liTmp);
            CreateTableStructure();
            FillTableContent(Step);

            panel.ID = "EntryNavigation";
            panel.Style["title"] = "EntryNavigation";
            panel.CssClass = "minimize";
            subPanel.CssClass = "entry_navigation";

            subPanel.Controls.Add(StepTable);
            panel.Controls.Add(subPanel);
            Controls.Add(panel);
        }

        private void CreateTableStructure()
        {
            int x;
            // Each row gets one label cell plus 2n-1 cells for n headers. With the three default
            // headers that is 1 + 5 = 6 cells per row.
            int TotalCol = arrayHeader.Length;
            StepTable.Rows.Add(new TableRow());
            StepTable.Rows.Add(new TableRow());

            TableCell cell = new TableCell();
            cell.Text = "Entries Status: ";
            StepTable.Rows[0].Cells.Add(cell);
            cell = null;

            cell = new TableCell();
            cell.Text = "";
            StepTable.Rows[1].Cells.Add(cell);
            cell = null;

            //Columns For Row 1 & 2
            for (x = 0; x < TotalCol + (TotalCol - 1); x++)
            {
                cell = new TableCell();
                StepTable.Rows[0].Cells.Add(cell);

                cell.HorizontalAlign = HorizontalAlign.Center;
                cell = null;
            }

            // The second row holds only empty cells, matching the first row's count.
            for (x = 0; x < TotalCol + (TotalCol - 1); x++)
            {
                cell = new TableCell();
                StepTable.Rows[1].Cells.Add(cell);
                cell = null;
            }
        }

        private void FillTableContent(int Step)
        {
            string ImageNextArrow = "<div class='img_next'></div>";
            int HeaderCount = 0;
            for (int x = 1; x < StepTable.Rows[0].Cells.Count; x++)
            {
                // Cell 1 and every second cell after it hold headers, and the cells in between
                // hold arrows. With three headers, cells 1, 3 and 5 get headers 0, 1 and 2, and
                // cells 2 and 4 get arrows.
                if ((x - 1) % 2 > 0)
                {
                    StepTable.Rows[0].Cells[x].Text = ImageNextArrow;
                }
                else
                {
                    // HeaderCount counts headers from 0, so Step 2 matches the header in cell 3.
                    if (HeaderCount == Step - 1)
                    {
                        StepTable.Rows[0].Cells[x].CssClass = "tc-selected";
                        StepTable.Rows[0].Cells[x].Text = "<span class='font_bold_normal_selected'><b> " + arrayHeader[HeaderCount] + " </b></span>";
                    }
                    else
                    {
                        StepTable.Rows[0].Cells[x].Text = "<span class='font_bold_normal'>" + arrayHeader[HeaderCount] + "</span>";
                    }
                    HeaderCount++;
                }
            }
        }
    }
}
