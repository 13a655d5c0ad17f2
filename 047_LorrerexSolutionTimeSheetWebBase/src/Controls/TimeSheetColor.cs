/*
 * Holds thirteen timesheet highlight colours, each a string that defaults to #ffffff. The
 * constructor applies the defaults, then overrides each colour from the Color attribute of the
 * same-named child of the TimesheetColor root in an XML file under the web root. Save writes the
 * current values back, either updating that file in place or creating it. Both paths map the file
 * through HttpContext.Current, so the class works only during a request.
 */
using System.IO;
using System.Web;
using System.Xml;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls
{
    #region Color Set

    public class TimeSheetColor
    {

        #region Constructors

        /// <summary>
        /// Defaults are applied first, so a colour missing from the file stays #ffffff. All colours
        /// stay #ffffff when the file or its TimesheetColor root is absent.
        /// </summary>
        public TimeSheetColor()
        {
            GetDefault();

            if (File.Exists(HttpContext.Current.Server.MapPath(XmlPath)))
            {
                // Load the XML Document
                XmlDocument doc = new XmlDocument();
                // With no resolver set, external references in the file are not fetched while it
                // loads.
                doc.XmlResolver = null;
                doc.Load(HttpContext.Current.Server.MapPath(XmlPath));
                if (doc.SelectSingleNode("TimesheetColor") != null)
                {
                    // Get the root node
                    XmlNode node = doc.SelectSingleNode("TimesheetColor");
                    Off = GetColor(node, "Off");
                    Odd = GetColor(node, "Odd");
                    Leave = GetColor(node, "Leave");
                    BreakLate = GetColor(node, "BreakLate");
                    Late = GetColor(node, "Late");
                    Undertime = GetColor(node, "Undertime");
                    Overtime = GetColor(node, "Overtime");
                    Allowance = GetColor(node, "Allowance");
                    DayRate = GetColor(node, "DayRate");
                    Job = GetColor(node, "Job");
                    Fri = GetColor(node, "Fri");
                    Sat = GetColor(node, "Sat");
                    Sun = GetColor(node, "Sun");
                }
            }
        }
        private const string XmlPath = "~/TimeSheet/Template/XML/TimeSheetColor.xml";

        #endregion

        #region Public Properties
        /// <summary>
        /// Instance field initializers run before the constructor body, so this value is already
        /// set when GetDefault copies it.
        /// </summary>
        public readonly string DefaultColor = "#ffffff";

        public string Off { get; set; }
        public string Odd { get; set; }
        public string Overtime { get; set; }
        public string Undertime { get; set; }
        public string Late { get; set; }
        public string BreakLate { get; set; }
        public string Allowance { get; set; }
        public string DayRate { get; set; }
        public string Leave { get; set; }
        public string Job { get; set; }
        public string Fri { get; set; }
        public string Sat { get; set; }
        public string Sun { get; set; }
        #endregion
        #region Public Methods

        private void GetDefault()
        {
            this.Off = DefaultColor;
            this.Odd = DefaultColor;
            this.Leave = DefaultColor;
            this.BreakLate = DefaultColor;
            this.Late = DefaultColor;
            this.Undertime = DefaultColor;
            this.Overtime = DefaultColor;
            this.Allowance = DefaultColor;
            this.DayRate = DefaultColor;
            this.Job = DefaultColor;
            this.Fri = DefaultColor;
            this.Sat = DefaultColor;
            this.Sun = DefaultColor;
        }

        /// <summary>
        /// Returns DefaultColor when the node is null, the named child is missing, or that child
        /// has no Color attribute. Otherwise it returns the attribute text as written, without
        /// checking it.
        /// </summary>
        public string GetColor(XmlNode node, string nodeName)
        {
            if (node == null || node.SelectSingleNode(nodeName) == null || node.SelectSingleNode(nodeName).Attributes["Color"] == null)
            {
                return DefaultColor;
            }
            else
            {
                return node.SelectSingleNode(nodeName).Attributes["Color"].Value;
            }
        }

        /// <summary>
        /// Overwrites the Color attribute on the first child with this name. When no such child
        /// exists, it first appends a new empty element.
        /// </summary>
        private static void SetColor(XmlElement root, string nodeName, string value)
        {
            XmlNode child = root.SelectSingleNode(nodeName);
            if (child == null)
            {
                child = root.AppendChild(root.OwnerDocument.CreateElement(nodeName));
            }
            ((XmlElement)child).SetAttribute("Color", value);
        }

        /// <summary>
        /// When the file exists, it is loaded and only the colour elements are changed, so any
        /// other content is kept. The elements are set under the document root whatever that root
        /// is named.
        /// </summary>
        public void Save()
        {
            if (File.Exists(HttpContext.Current.Server.MapPath(XmlPath)))
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.XmlResolver = null;
                XmlDoc.Load(HttpContext.Current.Server.MapPath(XmlPath));
                XmlElement root = XmlDoc.DocumentElement;
                if (root != null)
                {
                    // A named element or its Color attribute that is missing is added to the file.
                    SetColor(root, "Off", Off);
                    SetColor(root, "Odd", Odd);
                    SetColor(root, "Leave", Leave);
                    SetColor(root, "BreakLate", BreakLate);
                    SetColor(root, "Late", Late);
                    SetColor(root, "Undertime", Undertime);
                    SetColor(root, "Overtime", Overtime);
                    SetColor(root, "Allowance", Allowance);
                    SetColor(root, "DayRate", DayRate);
                    SetColor(root, "Job", Job);
                    SetColor(root, "Fri", Fri);
                    SetColor(root, "Sat", Sat);
                    SetColor(root, "Sun", Sun);
                }
                XmlDoc.Save(HttpContext.Current.Server.MapPath(XmlPath));
            }
            else
            {
                // A new file gets a TimesheetColor root with one element per colour in a fixed
                // order. The target folder must already exist, or XmlWriter.Create throws.
                using (XmlWriter writer = XmlWriter.Create(HttpContext.Current.Server.MapPath(XmlPath)))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("TimesheetColor");
                    writer.WriteStartElement("Off");
                    writer.WriteAttributeString("Color", Off);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Odd");
                    writer.WriteAttributeString("Color", Odd);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Leave");
                    writer.WriteAttributeString("Color", Leave);
                    writer.WriteEndElement();
                    writer.WriteStartElement("BreakLate");
                    writer.WriteAttributeString("Color", BreakLate);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Late");
                    writer.WriteAttributeString("Color", Late);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Undertime");
                    writer.WriteAttributeString("Color", Undertime);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Overtime");
                    writer.WriteAttributeString("Color", Overtime);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Allowance");
                    writer.WriteAttributeString("Color", Allowance);
                    writer.WriteEndElement();
                    writer.WriteStartElement("DayRate");
                    writer.WriteAttributeString("Color", DayRate);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Job");
                    writer.WriteAttributeString("Color", Job);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Fri");
                    writer.WriteAttributeString("Color", Fri);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Sat");
                    writer.WriteAttributeString("Color", Sat);
                    writer.WriteEndElement();
                    writer.WriteStartElement("Sun");
                    writer.WriteAttributeString("Color", Sun);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }

        }
        #endregion
    }

    #endregion

}
