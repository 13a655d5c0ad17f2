/*
 * Builds a nested child grid inside a table row each time the template is instantiated into a
 * container. The constructor passes the field name and key fields to the base template.
 * InstantiateIn then creates a grid named by FieldName, puts it in a cell with a blank cell before
 * it, and adds that row to the container.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls.GridViewTemplate
{
    /// <summary>
    /// Child table template class heritates base Gridview template.
    /// </summary>
    public class GvChildTableTemplate : GvBaseTemplate, ITemplate
    {
        #region Constructor
        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="fieldName">Field Name for Gridview Column</param>
        /// <param name="dataKeys">Primary key fields</param>
        public GvChildTableTemplate(string fieldName, string dataKeys)
            : base(fieldName, dataKeys) { }
        #endregion

        #region Instantiate I/P in literal container for child-table-template
        /// <summary>
        /// Instantiate container.
        /// </summary>
        /// <param name="container">Parent container.</param>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            // With AutoGenerateColumns off, this grid shows only columns added to it later; its ID
            // is FieldName itself.
            CustomGridView ccGvChildGrid = new CustomGridView
            {
                ID = FieldName,
                DataKeyNames = DataKeyNames,
                CellPadding = 0,
                CellSpacing = 0,
                AllowPaging = false,
                AddEmptyHeaders = false,
                AutoGenerateColumns = false,
                SkinID = "CustomGridViewDefault",
                EmptyDataText = "No Record Found."
            };
            // Prefixing keeps the row and cell IDs distinct from the grid's, e.g. FieldName
            // "Orders" gives "trOrders" and "tdOrders".
            TableRow trGvRow = new TableRow
            {
                ID = "tr" + FieldName
            };
            TableCell tcChildTableCell = new TableCell
            {
                ID = "td" + FieldName
            };
            tcChildTableCell.Controls.Add(ccGvChildGrid);
            // The blank cell is added first, so the grid lands in the row's second column.
            trGvRow.Cells.Add(new TableCell());
            trGvRow.Cells.Add(tcChildTableCell);
            // Every call builds new controls, so each container gets its own row and grid.
            container.Controls.Add(trGvRow);
        }
        #endregion
    }
}
