// Stand-in for FlexCel.Core (FlexCel is not served by any registry): the workbook the callers read and
// write, with only the members they use. Cells, formats and saving hand on to NPOI. Rows, columns and
// sheets are 1-based, as the callers count them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace FlexCel.Core
{
    public enum TExcelFileFormat { v2003, v2007 }
    public enum TFileFormats { Xls, Xlsx }
    public enum TPaperSize { Undefined, A4, A4Rotated, A4_Rotated = A4Rotated, A4_rotated = A4Rotated }
    public enum THFlxAlignment { general, left, center, right }
    public enum TVFlxAlignment { bottom, center, top }
    public enum TFlxPatternStyle { None, Solid }
    public enum TFlxBorderStyle { None, Thin, Double }

    public class TPaperDimensions
    {
        public TPaperSize PaperSize;
        public TPaperDimensions(TPaperSize paperSize) { PaperSize = paperSize; }
    }

    public class TExcelColor
    {
        public static readonly TExcelColor Automatic = new TExcelColor();
    }

    public class TFlxFillPattern
    {
        public TFlxPatternStyle Pattern { get; set; }
        public Color FgColor { get; set; }
    }

    public class TFlxBorders
    {
        public TFlxBorderStyle Style;
        /// <summary>
        /// The color argument is ignored in this stub, while FlexCel applies it to every border
        /// along with the style.
        /// </summary>
        public void SetAllBorders(TFlxBorderStyle style, TExcelColor color) { Style = style; }
    }

    public class TFlxFormat
    {
        public string Format { get; set; } = "";
        public THFlxAlignment HAlignment { get; set; }
        public TVFlxAlignment VAlignment { get; set; }
        public TFlxFillPattern FillPattern { get; set; } = new TFlxFillPattern();
        public TFlxBorders Borders { get; } = new TFlxBorders();
    }

    /// <summary>A formula cell value; Text may start with "=".</summary>
    public class TFormula
    {
        public string Text { get; set; }
        public TFormula(string text) { Text = text; }
        public override string ToString() { return Text; }
    }

    public abstract class ExcelFile
    {
        internal IWorkbook Book;
        private readonly bool overwrite;
        private readonly List<TFlxFormat> formats = new List<TFlxFormat> { new TFlxFormat() };
        private readonly Dictionary<int, ICellStyle> styles = new Dictionary<int, ICellStyle>();

        protected ExcelFile(bool allowOverwritingFiles) { overwrite = allowOverwritingFiles; }

        internal ISheet Sheet { get { return Book.GetSheetAt(ActiveSheet - 1); } }

        public int ActiveSheet { get; set; } = 1;
        public string ActiveSheetByName { get { return SheetName; } set { ActiveSheet = Book.GetSheetIndex(value) + 1; } }
        public int SheetCount { get { return Book.NumberOfSheets; } }
        public string SheetName { get { return Sheet.SheetName; } set { Book.SetSheetName(ActiveSheet - 1, value); } }
        public int RowCount { get { return Sheet.PhysicalNumberOfRows == 0 ? 0 : Sheet.LastRowNum + 1; } }
        public bool PrintToFit { get { return Sheet.FitToPage; } set { Sheet.FitToPage = value; } }
        /// <summary>
        /// This stub returns a new blank format on every call, while FlexCel returns the workbook's
        /// own default format.
        /// </summary>
        public TFlxFormat GetDefaultFormat { get { return new TFlxFormat(); } }

        public void NewFile(int sheetCount, TExcelFileFormat fileFormat)
        {
            Book = fileFormat == TExcelFileFormat.v2007 ? (IWorkbook)new XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            for (int i = 1; i <= sheetCount; i++) Book.CreateSheet("Sheet" + i);
            ActiveSheet = 1;
        }

        public void Open(string fileName)
        {
            using (var stream = File.OpenRead(fileName)) Book = WorkbookFactory.Create(stream);
            ActiveSheet = Book.ActiveSheetIndex + 1;
        }

        public void Save(string fileName)
        {
            if (!overwrite && File.Exists(fileName)) throw new IOException("File " + fileName + " already exists.");
            using (var stream = File.Create(fileName)) Save(stream);
        }

        public void Save(Stream stream) { Book.Write(stream, true); }

        /// <summary>The workbook keeps the format it was opened or made in.</summary>
        public void Save(Stream stream, TFileFormats fileFormat) { Save(stream); }

        public int ColCountInRow(int row)
        {
            var r = Sheet.GetRow(row - 1);
            return r == null ? 0 : Math.Max(0, (int)r.LastCellNum);
        }

        public object GetCellValue(int row, int col)
        {
            var c = Sheet.GetRow(row - 1)?.GetCell(col - 1);
            if (c == null) return null;
            switch (c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType)
            {
                case CellType.Numeric: return c.NumericCellValue;
                case CellType.String: return c.StringCellValue;
                case CellType.Boolean: return c.BooleanCellValue;
                default: return null;
            }
        }

        public void SetCellValue(int row, int col, object value) { SetCellValue(row, col, value, -1); }

        /// <summary>xf is a number AddFormat gave; -1 keeps the cell's format.</summary>
        public void SetCellValue(int row, int col, object value, int xf)
        {
            var r = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            var c = r.GetCell(col - 1) ?? r.CreateCell(col - 1);
            Put(c, value);
            if (xf >= 0) c.CellStyle = Style(xf);
        }

        internal static void Put(ICell c, object value)
        {
            if (value == null || value is DBNull) c.SetBlank();
            else if (value is string s) c.SetCellValue(s);
            else if (value is DateTime d) c.SetCellValue(d);
            else if (value is bool b) c.SetCellValue(b);
            else if (value is TFormula f) c.SetCellFormula(f.Text.TrimStart('='));
            else c.SetCellValue(Convert.ToDouble(value));
        }

        /// <summary>Adds a format and returns its number; number 0 is the default format.</summary>
        public int AddFormat(TFlxFormat format)
        {
            formats.Add(format);
            return formats.Count - 1;
        }

        private ICellStyle Style(int xf)
        {
            if (styles.TryGetValue(xf, out var s)) return s;
            var f = formats[xf];
            s = Book.CreateCellStyle();
            if (!string.IsNullOrEmpty(f.Format)) s.DataFormat = Book.CreateDataFormat().GetFormat(f.Format);
            s.Alignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), f.HAlignment.ToString(), true);
            s.VerticalAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), f.VAlignment.ToString(), true);
            if (f.FillPattern.Pattern == TFlxPatternStyle.Solid)
            {
                var rgb = new[] { f.FillPattern.FgColor.R, f.FillPattern.FgColor.G, f.FillPattern.FgColor.B };
                s.FillPattern = FillPattern.SolidForeground;
                if (s is XSSFCellStyle xs) xs.SetFillForegroundColor(new XSSFColor(rgb));
                else s.FillForegroundColor = ((NPOI.HSSF.UserModel.HSSFWorkbook)Book).GetCustomPalette().FindSimilarColor(rgb[0], rgb[1], rgb[2]).Indexed;
            }
            if (f.Borders.Style != TFlxBorderStyle.None)
                s.BorderTop = s.BorderBottom = s.BorderLeft = s.BorderRight = (BorderStyle)Enum.Parse(typeof(BorderStyle), f.Borders.Style.ToString());
            return styles[xf] = s;
        }

        /// <summary>Sizes columns col1..col2 of the active sheet to their contents, times adjustment.</summary>
        public void AutofitCol(int col1, int col2, bool keepSizesOfMergedCells, float adjustment)
        {
            // keepSizesOfMergedCells is ignored in this stub, while FlexCel takes it into account
            // when sizing merged cells.
            for (int c = col1 - 1; c < col2; c++)
            {
                Sheet.AutoSizeColumn(c);
                Sheet.SetColumnWidth(c, Math.Min(255 * 256, (int)(Sheet.GetColumnWidth(c) * adjustment)));
            }
        }

        /// <summary>Lets every row of every sheet take the height of its contents.</summary>
        public void AutofitRowsOnWorkbook(bool keepHeightOfHiddenRows, bool keepSizesOfMergedCells, float adjustment)
        {
            // adjustment and keepSizesOfMergedCells are ignored here, and each row is reset to the
            // sheet's default height (NPOI's -1) rather than measured from its text as FlexCel
            // does.
            for (int i = 0; i < Book.NumberOfSheets; i++)
                foreach (IRow r in Book.GetSheetAt(i)) if (!r.ZeroHeight || !keepHeightOfHiddenRows) r.Height = -1;
        }

        /// <summary>
        /// scrollWindow is ignored in this stub; in FlexCel, true also scrolls the window to show
        /// the cell.
        /// </summary>
        public void SelectCell(int row, int col, bool scrollWindow)
        {
            Sheet.ActiveCell = new CellAddress(row - 1, col - 1);
        }
    }
}
