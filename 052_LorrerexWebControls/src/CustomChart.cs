/*
 * Renders a chart as a canvas, an inline script for the Chart.js client library and an optional
 * HTML legend beside it. OnInit registers the library's script include once per page; OnPreRender
 * validates ChartItem for the chosen Type, builds the markup in a child div and adds that div to
 * the control. Line, Radar and Bar read labeled series from SeriesDataSource, while Doughnut,
 * PolarArea and Pie read the flat DataSource array. Unset colors are chosen at random and written
 * back into the items, and the chart is built inside jQuery's document-ready callback, so jQuery
 * must be on the page.
 */
using System;
using System.Linq;
using System.Text;

using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls
{
    [ToolboxData("<{0}:CustomChart runat=server></{0}:CustomChart>")]
    [DefaultProperty("Type")]
    public class CustomChart : System.Web.UI.WebControls.WebControl, INamingContainer
    {
        /// <summary>
        /// One generator shared by all instances and requests, so each use takes a lock on it.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// DefaultValue attributes only guide the designer; the auto-properties start at their type
        /// defaults, which makes Type Line and EnableDetailLabel True as the first members of their
        /// enums.
        /// </summary>
        [Category("Behavior"), Description("")]
        [Browsable(true), DefaultValue(CustomChart.Types.Line)]
        public CustomChart.Types Type { get; set; }

        [Category("Behavior"), Description("")]
        [Browsable(true), DefaultValue(CustomChart.EnableDetailLabels.True)]
        public CustomChart.EnableDetailLabels EnableDetailLabel { get; set; }

        [Category("Data"), Browsable(true)]
        [DefaultValue(null)]
        public CustomChartItem ChartItem { get; set; }

        [Category("Data"), Browsable(true), DefaultValue("")]
        public string CssClass { get; set; }

        /// <summary>
        /// Width and Height go into the canvas attributes exactly as given; they start null despite
        /// the designer default.
        /// </summary>
        [Category("Data"), Browsable(true), DefaultValue("100%")]
        public string Width { get; set; }

        [Category("Data"), Browsable(true)]
        [DefaultValue("100%")]
        public string Height { get; set; }

        /// <summary>
        /// Nothing is added to the control when ChartItem is null or fails validation.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            bool isValidInput = true;
            if (ChartItem == null)
                return;

            // Series charts need labels and source items, and each series must hold one value per
            // label: three labels with a series of two values fails, and no chart is rendered.
            if (Type == Types.Radar || Type == Types.Bar || Type == Types.Line)
            {
                if (ChartItem.SeriesDataSource != null && ChartItem.SeriesDataSource.SeriesItem != null
                    && ChartItem.SeriesDataSource.SeriesItem.SeriesLabels != null
                    && ChartItem.SeriesDataSource.SeriesItem.SeriesSourceItems != null)
                {
                    int labelCount = ChartItem.SeriesDataSource.SeriesItem.SeriesLabels.Count;

                    if (ChartItem.SeriesDataSource.SeriesItem.SeriesSourceItems.Any(sourceItm => sourceItm.Values.Count != labelCount))
                    {
                        isValidInput = false;
                    }
                }
                else
                {
                    isValidInput = false;
                }
            }
            else
            {
                // Slice charts need at least one DataSource entry.
                if (ChartItem.DataSource == null || !ChartItem.DataSource.Any())
                {
                    isValidInput = false;
                }
            }



            if (isValidInput)
            {
                var dv = new HtmlGenericControl { ID = "dv" + ClientID };
                dv.Attributes.Add("class", CssClass);
                StringBuilder sb = new StringBuilder();

                // {0} marks the spot where the legend table is inserted after all items are
                // processed.
                sb.Append("<div><table><tr><td><canvas id='canvas" + ClientID + "' height='" + Height + "' width='" + Width + "'></canvas> </td><td valign='top'> <br /><br /> {0} </td></tr></table></div>\n");

                var legendString = new StringBuilder();
                legendString.Append("<table>");

                bool isFirstOne = true;

                switch (Type)
                {
                    case Types.Line:
                    case Types.Radar:
                    case Types.Bar:
                        {
                            for (int iCount = 0; iCount < ChartItem.SeriesDataSource.SeriesItem.SeriesLabels.Count; iCount++)
                            {
                                // Labels are rewritten in place as quoted, JavaScript-encoded
                                // literals, so the item's SeriesLabels hold the quoted form after
                                // rendering.
                                ChartItem.SeriesDataSource.SeriesItem.SeriesLabels[iCount] = "'" + HttpUtility.JavaScriptStringEncode(ChartItem.SeriesDataSource.SeriesItem.SeriesLabels[iCount]) + "'";
                            }

                            sb.Append(" <script type='text/javascript'> \n \n");
                            sb.Append(" try { \n \n");
                            sb.Append(" var chartData = { \n");
                            sb.Append("         labels : [" + string.Join(",", ChartItem.SeriesDataSource.SeriesItem.SeriesLabels) + "],  \n");
                            sb.Append("         datasets : [ \n");
                            foreach (var seriesSource in ChartItem.SeriesDataSource.SeriesItem.SeriesSourceItems)
                            {
                                var sourceValue = seriesSource.Values.ToList();

                                // isFirstOne keeps the leading comma off the first object in the
                                // array.
                                sb.Append(isFirstOne ? "             { \n" : "             ,{ \n");
                                // Bar datasets carry only highlight colors; line and radar series
                                // also get a label and point colors.
                                if (Type == Types.Bar)
                                {
                                    sb.Append("                 highlightFill : 'rgba(151,187,205,1)', \n ");
                                    sb.Append("                 highlightStroke : 'rgba(151,187,205,1)',\n ");
                                }
                                else
                                {
                                    sb.Append("                 label: '" + HttpUtility.JavaScriptStringEncode(seriesSource.Label) + "', \n ");
                                    sb.Append("                 pointColor : 'rgba(220,220,220,1)', \n");
                                    sb.Append("                 pointStrokeColor : '#fff', \n");
                                    sb.Append("                 pointHighlightFill : '#fff', \n");
                                    sb.Append("                 pointHighlightStroke : 'rgba(220,220,220,1)', \n");
                                }

                                string fillColor;
                                // A missing color is replaced by a random known color that is
                                // stored back into the series, which the legend below reads
                                // through Color.Value; the fill alpha is always 1.
                                if (!seriesSource.Color.HasValue)
                                {
                                    var sColor = RandomColor();
                                    seriesSource.Color = sColor;
                                    fillColor = "rgba(" + sColor.R + "," + sColor.G + "," + sColor.B + "," + 1 + ")";
                                }
                                else
                                {
                                    var sColor = seriesSource.Color.Value;
                                    fillColor = "rgba(" + sColor.R + "," + sColor.G + "," + sColor.B + "," + 1 + ")";
                                }

                                // Legend rows appear only for labeled series while
                                // EnableDetailLabel is True; labels are HTML-encoded for the
                                // legend and JavaScript-encoded for the script.
                                if (!string.IsNullOrEmpty(seriesSource.Label) && EnableDetailLabel == EnableDetailLabels.True)
                                {
                                    string hexColor = ColorToHex(seriesSource.Color.Value);
                                    legendString.Append("<tr>");
                                    legendString.Append("<td><div style='width:20px; height:20px; background-color: " + hexColor + ";'></div></td>");
                                    legendString.Append("<td>" + HttpUtility.HtmlEncode(seriesSource.Label) + "</td>");
                                    legendString.Append("</tr>");
                                }

                                sb.Append("                 strokeColor : 'rgba(220,220,220,1)', \n");

                                sb.Append("                 fillColor : '" + fillColor + "', \n");

                                sb.Append("                 data : [" + string.Join(",", sourceValue) + "] \n");
                                sb.Append("             } \n");
                                if (isFirstOne)
                                {
                                    isFirstOne = false;
                                }
                            }
                            sb.Append("         ] \n");
                            sb.Append("     } \n");
                            // Chart construction waits for jQuery's document ready so the canvas
                            // element exists; a script error inside the try block is shown in an
                            // alert.
                            sb.Append("   $(document).ready(function () { \n");
                            if (Type == Types.Line)
                            {
                                sb.Append("    var ctx = document.getElementById('canvas" + ClientID + "').getContext('2d'); \n");
                                sb.Append("    window.myLine = new Chart(ctx).Line(chartData, { \n");
                                sb.Append("        responsive: true \n");
                                sb.Append("    }); \n");
                            }
                            else if (Type == Types.Radar)
                            {
                                sb.Append("    window.myRadar = new Chart(document.getElementById('canvas" + ClientID + "').getContext('2d')).Radar(chartData, { \n");
                                sb.Append("          responsive: true \n");
                                sb.Append("    }); \n");
                            }
                            else if (Type == Types.Bar)
                            {
                                sb.Append("    var ctx = document.getElementById('canvas" + ClientID + "').getContext('2d'); \n");
                                sb.Append("    window.myBar = new Chart(ctx).Bar(chartData, { responsive : true }); \n");
                            }
                            sb.Append("    }); \n");
                            sb.Append(" } catch(abc) { alert(abc); } \n");
                            sb.Append(" </script> \n");
                            break;
                        }
                    case Types.Doughnut:
                    case Types.PolarArea:
                    case Types.Pie:
                        {
                            sb.Append(" <script type='text/javascript'> \n \n");
                            sb.Append(" try { \n \n");
                            sb.Append(" var sourceData = [ \n");
                            foreach (var dataSource in ChartItem.DataSource)
                            {
                                // An empty HexColor gets a random one, stored back on the entry so
                                // the script and the legend use the same color.
                                var hexColor = string.IsNullOrEmpty(dataSource.HexColor) ? GetHexColor() : dataSource.HexColor;
                                dataSource.HexColor = hexColor;

                                sb.Append(isFirstOne ? "             { \n" : "             ,{ \n");
                                // The value is written into the script unquoted, through its own
                                // string conversion.
                                sb.Append("             value: " + dataSource.Value + ", \n");
                                sb.Append("             color:'" + HttpUtility.JavaScriptStringEncode(hexColor) + "', \n");
                                sb.Append("             highlight: '#FF5A5E', \n");
                                sb.Append("             label: '" + HttpUtility.JavaScriptStringEncode(dataSource.Label) + "' \n");
                                sb.Append("             } \n");

                                if (!string.IsNullOrEmpty(dataSource.Label) && EnableDetailLabel == EnableDetailLabels.True)
                                {
                                    legendString.Append("<tr>");
                                    legendString.Append("<td><div style='width:20px; height:20px; background-color: " + HttpUtility.HtmlEncode(hexColor) + ";'></div></td>");
                                    legendString.Append("<td>" + HttpUtility.HtmlEncode(dataSource.Label) + "</td>");
                                    legendString.Append("</tr>");
                                }

                                if (isFirstOne)
                                {
                                    isFirstOne = false;
                                }
                            }

                            sb.Append(" ]; \n");

                            sb.Append("   $(document).ready(function () { \n");
                            if (Type == Types.Doughnut)
                            {
                                sb.Append("    var ctx = document.getElementById('canvas" + ClientID + "').getContext('2d'); \n");
                                sb.Append("    window.myDoughnut = new Chart(ctx).Doughnut(sourceData, {responsive : true}); \n");
                            }
                            else if (Type == Types.PolarArea)
                            {
                                sb.Append("    var ctx = document.getElementById('canvas" + ClientID + "').getContext('2d'); \n");
                                sb.Append("    window.myPolarArea = new Chart(ctx).PolarArea(sourceData, { responsive:true }); \n");
                            }
                            else if (Type == Types.Pie)
                            {
                                sb.Append("    var ctx = document.getElementById('canvas" + ClientID + "').getContext('2d'); \n");
                                sb.Append("    window.myPie = new Chart(ctx).Pie(sourceData); \n");
                            }
                            sb.Append("    }); \n");
                            sb.Append(" } catch(abc) { alert(abc); } \n");
                            sb.Append(" </script> \n");
                            break;
                        }
                }
                legendString.Append("</table>");
                // Every {0} in the built markup is replaced by the legend table.
                dv.InnerHtml = sb.ToString().Replace("{0}", legendString.ToString());
                Controls.Add(dv);
            }
            base.OnPreRender(e);
        }
        private string GetHexColor()
        {
            int value;
            lock (_random)
            {
                value = _random.Next(0x1000000);
            }

            // Next(0x1000000) yields 0 to 16777215, formatted as six uppercase hex digits, so a
            // value of 255 becomes #0000FF.
            string hex = string.Format("#{0:X6}", value); // = "#A197B9"
            return hex;
        }

        private string ColorToHex(System.Drawing.Color color)
        {
            // Two hex digits per channel with alpha dropped: R 255, G 128, B 0 gives #FF8000.
            return ("#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2"));
        }

        private System.Drawing.Color RandomColor()
        {
            // Picks from every KnownColor member, system UI colors included, under the shared
            // lock.
            KnownColor[] names = (KnownColor[])Enum.GetValues(typeof(KnownColor));
            KnownColor randomColorName;
            lock (_random)
            {
                randomColorName = names[_random.Next(names.Length)];
            }
            Color randomColor = Color.FromKnownColor(randomColorName);
            return randomColor;
        }
        protected override void OnInit(EventArgs e)
        {
            // Because the block is keyed by type and name, the include is emitted once per page
            // however many charts the page holds; the path is resolved from the application root.
            Page.ClientScript.RegisterClientScriptBlock(typeof(CustomChart), "Chart.js",
            "\n<script src='" + ResolveClientUrl("~/js/chart/Chart.min.js") + "'></script>");
            base.OnInit(e);
        }

        public enum Types
        {
            Line,
            Radar,
            Bar,
            Doughnut,
            Pie,
            PolarArea
        }

        public enum EnableDetailLabels
        {
            True,
            False
        }
    }

    /// <summary>
    /// Class for CustomChartItem
    /// </summary>
    public class CustomChartItem
    {
        /// <summary>
        /// Creates the series source up front; DataSource stays null until it is set.
        /// </summary>
        public CustomChartItem()
        {
            SeriesDataSource = new SeriesDataSource();
        }

        /// <summary>
        /// SeriesDataSource property
        /// </summary>
        public SeriesDataSource SeriesDataSource { get; set; }

        /// <summary>
        /// DataSource property
        /// </summary>
        public DataSource[] DataSource { get; set; }
    }

    /// <summary>
    /// Class for SeriesDataSource
    /// </summary>
    public class SeriesDataSource
    {
        /// <summary>
        /// Creates the SeriesItem up front so the series path from a new ChartItem is non-null by
        /// default.
        /// </summary>
        public SeriesDataSource()
        {
            SeriesItem = new SeriesItem();
        }
        /// <summary>
        /// SeriesItem class property
        /// </summary>
        public SeriesItem SeriesItem { get; set; }
    }
}
