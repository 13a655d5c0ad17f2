// The organisation chart: the people table of a chart and a System.Drawing renderer that draws one box per
// person (name, title, job summary) under their boss, lines from boss to staff, and returns the picture as a stream.
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace OrgChartGenerator.OrgData
{
    /// <summary>
    /// One row per person; BossEmployeeId links a row to its boss (blank for the top).
    /// </summary>
    public class OrgDetailsDataTable : DataTable
    {
        public OrgDetailsDataTable() : base("OrgDetails")
        {
            foreach (var c in new[] { "EmployeeId", "EmployeeName", "BossEmployeeId", "Title", "ImagePath", "Department", "Email", "JobSummary" })
                Columns.Add(c, typeof(string));
        }

        public DataRow AddOrgDetailsRow(string employeeId, string employeeName, string bossEmployeeId, string title,
            string imagePath, string department, string email, string jobSummary)
        {
            return Rows.Add(employeeId, employeeName, bossEmployeeId, title, imagePath, department, email, jobSummary);
        }
    }
}

namespace OrgChartGenerator
{
    public class OrgChart
    {
        private readonly OrgData.OrgDetailsDataTable _table;

        public OrgChart(OrgData.OrgDetailsDataTable table)
        {
            _table = table;
        }

        public string DefaultImagePath { get; set; }
        public bool ShowJobSummary { get; set; }
        public Color BGColor { get; set; } = Color.White;
        public Color FontColor { get; set; } = Color.Black;
        public int BoxWidth { get; set; } = 120;
        public int BoxHeight { get; set; } = 60;
        public int HorizontalSpace { get; set; } = 20;
        public int Margin { get; set; } = 10;

        /// <summary>
        /// Draws the tree below rootId; height -1 (or less than needed) fits the tree, verticalSpace
        /// blank keeps 40 pixels between levels.
        /// </summary>
        public Stream GenerateOrgChart(int width, int height, string rootId, ImageFormat format, string verticalSpace)
        {
            int vSpace = string.IsNullOrEmpty(verticalSpace) ? 40 : Convert.ToInt32(verticalSpace);
            int depth = Depth(rootId, 0);
            int needed = Margin * 2 + depth * (BoxHeight + vSpace);
            using (var bmp = new Bitmap(Math.Max(width, Margin * 2 + BoxWidth), Math.Max(height, needed)))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            using (var pen = new Pen(FontColor))
            using (var brush = new SolidBrush(FontColor))
            {
                g.Clear(BGColor);
                Draw(g, font, pen, brush, rootId, Margin, Margin, vSpace);
                var ms = new MemoryStream();
                bmp.Save(ms, format);
                ms.Position = 0;
                return ms;
            }
        }

        private DataRow[] Staff(string bossId)
        {
            return _table.Rows.Cast<DataRow>().Where(r => (r["BossEmployeeId"] as string ?? "") == bossId && (r["EmployeeId"] as string) != bossId).ToArray();
        }

        private int Depth(string id, int level)
        {
            return level > _table.Rows.Count ? level : 1 + Staff(id).Select(r => Depth((string)r["EmployeeId"], level + 1)).DefaultIfEmpty(0).Max();
        }

        private int Leaves(string id)
        {
            return Math.Max(1, Staff(id).Sum(r => Leaves((string)r["EmployeeId"])));
        }

        /// <summary>
        /// Draws the box of id centred over the columns of its leaves, then its staff below it.
        /// </summary>
        private void Draw(Graphics g, Font font, Pen pen, Brush brush, string id, int left, int top, int vSpace)
        {
            int column = BoxWidth + HorizontalSpace;
            int x = left + (Leaves(id) * column - HorizontalSpace - BoxWidth) / 2;
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["EmployeeId"] == id);
            g.DrawRectangle(pen, x, top, BoxWidth, BoxHeight);
            var text = row == null ? id : row["EmployeeName"] + "\n" + row["Title"] + (ShowJobSummary ? "\n" + row["JobSummary"] : "");
            g.DrawString(text, font, brush, new RectangleF(x + 2, top + 2, BoxWidth - 4, BoxHeight - 4));
            int childLeft = left;
            foreach (var staff in Staff(id))
            {
                string staffId = (string)staff["EmployeeId"];
                int childX = childLeft + (Leaves(staffId) * column - HorizontalSpace) / 2;
                g.DrawLine(pen, x + BoxWidth / 2, top + BoxHeight, childX, top + BoxHeight + vSpace);
                Draw(g, font, pen, brush, staffId, childLeft, top + BoxHeight + vSpace, vSpace);
                childLeft += Leaves(staffId) * column;
            }
        }
    }
}
