/*
 * Plain data holders for chart-style input: SeriesItem pairs a list of series labels with an array
 * of SeriesSourceItem, each carrying a label, an optional color and a list of values, while
 * DataSource holds one labelled value with a hex color string. The constructors start the lists
 * empty, but SeriesSourceItems stays null until assigned.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;

namespace Lorrerex.Web.Controls
{
    public class SeriesItem
    {
        public SeriesItem()
        {
            SeriesLabels = new List<string>();
        }
        public List<string> SeriesLabels { get; set; }
        public SeriesSourceItem[] SeriesSourceItems { get; set; }
    }

    public class SeriesSourceItem
    {
        public SeriesSourceItem()
        {
            Values = new List<double>();
        }
        public string Label { get; set; }
        public System.Drawing.Color? Color { get; set; }
        public List<double> Values { get; set; }
    }

    public class DataSource
    {
        public string Label { get; set; }
        public double Value { get; set; }
        public string HexColor { get; set; }
    }
}
