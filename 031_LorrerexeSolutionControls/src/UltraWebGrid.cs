/*
 * Re-declares the grid control and its band, column, row, cell, group-by row, templated column and
 * value list types under this namespace. Each class adds only a parameterless constructor, so all
 * behaviour, properties and rendering come from the Infragistics grid types they derive from.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
namespace Lorrerex.eSolution.Controls
{
    public class UltraWebGrid :  Infragistics.WebUI.UltraWebGrid.UltraWebGrid
    {
        public UltraWebGrid() { }
    }
    public class UltraGridBand : Infragistics.WebUI.UltraWebGrid.UltraGridBand
    {
        public UltraGridBand() { }
    }
    public class UltraGridColumn : Infragistics.WebUI.UltraWebGrid.UltraGridColumn
    {
        public UltraGridColumn() { }
    }
    public class GroupByRow : Infragistics.WebUI.UltraWebGrid.GroupByRow
    {
        public GroupByRow() { }
    }
    public class UltraGridRow : Infragistics.WebUI.UltraWebGrid.UltraGridRow
    {
        public UltraGridRow() { }
    }
    public class UltraGridCell : Infragistics.WebUI.UltraWebGrid.UltraGridCell
    {
        public UltraGridCell() { }
    }
    public class TemplatedColumn : Infragistics.WebUI.UltraWebGrid.TemplatedColumn
    {
        public TemplatedColumn() { }
    }
    public class ValueList : Infragistics.WebUI.UltraWebGrid.ValueList
    {
        public ValueList() { }
    }
}
