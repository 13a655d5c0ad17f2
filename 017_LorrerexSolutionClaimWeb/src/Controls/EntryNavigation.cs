/*
 * Renders a one-row step indicator for the three claim entry steps and highlights the step given
 * by Step. On every Page_Load it builds a table with one cell per header, fills each cell with its
 * number and title, and adds the table to the control's children.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    public class EntryNavigation : ControlBagePage
    {
        #region Data Member
        readonly Table _table = new Table();
        readonly string[] _header = { "Select Claim", "Insert Claim", "Submit Claim" };
        #endregion

        #region Public Properties
        /// <summary>
        /// One-based number of the current step; 1 to 3 highlights a cell, and any other value
        /// highlights none.
        /// </summary>
        public int Step { get; set; }
        /// <summary>
        /// Write-only; passes the skin ID straight to the generated table.
        /// </summary>
        public string SkinId { set { _table.SkinID = value; } }
        #endregion

        #region Event Handler
        protected void Page_Load(object sender, EventArgs e)
        {
            CreateTableStructure();
            FillTableContent();
            Controls.Add(_table);
        }
        #endregion

        #region Private Methods
        private void CreateTableStructure()
        {
            _table.CssClass = "steptable";
            _table.Rows.Add(new TableRow());
            for (int i = 0; i < _header.Length; i++)
            {
                _table.Rows[0].Cells.Add(new TableCell());
            } 
        }

        private void FillTableContent()
        {            
            for (int i = 0; i < _table.Rows[0].Cells.Count; i++)
            {
                // Step is one-based and i is zero-based, so Step 2 highlights the second cell,
                // "Insert Claim".
                if (i == Step - 1) 
                {
                    _table.Rows[0].Cells[i].CssClass = "stepbox-selected";
                    _table.Rows[0].Cells[i].Text = "<label class='stepbox-number-selected'>" + (i + 1) + "</label><label class='stepbox-desc-selected'>" + _header[i] + "</label>";
                }
                else
                {
                    _table.Rows[0].Cells[i].CssClass = "stepbox";
                    _table.Rows[0].Cells[i].Text = "<label class='stepbox-number'>" + (i + 1) + "</label><label class='stepbox-desc'>" + _header[i] + "</label>";
                }
            }
        }
        #endregion
    }
}
