// Stand-in for FlexCel.Render, FlexCel.Pdf and FlexCel.AspNet (FlexCel is not served by any registry):
// a plain renderer that lets the code run. The PDF export writes each visible sheet's cell texts, as their
// formats show them, as lines (through iTextSharp.LGPLv2.Core); the web viewer writes the active sheet as an
// HTML table.
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.Pdf;
using NPOI.SS.UserModel;

namespace FlexCel.Pdf
{
    public enum TFontMapping { ReplaceAllFonts, ReplaceStandardFonts, DontReplaceFonts }
}

namespace FlexCel.Render
{
    public enum THtmlSheetExport { SingleSheet, AllVisibleSheets }

    public class FlexCelPdfExport : IDisposable
    {
        private iTextSharp.text.Document document;

        public ExcelFile Workbook { get; set; }
        public TPaperDimensions PageSize { get; set; }
        public TFontMapping FontMapping { get; set; }
        public int PrintRangeLeft { get; set; }
        public int PrintRangeRight { get; set; }

        public void BeginExport(Stream stream)
        {
            var size = iTextSharp.text.PageSize.A4;
            document = new iTextSharp.text.Document(PageSize?.PaperSize == TPaperSize.A4Rotated ? size.Rotate() : size);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream).CloseStream = false;
            document.Open();
        }

        public void ExportAllVisibleSheets(bool resetPageNumber, string pdfTitle)
        {
            document.AddTitle(pdfTitle);
            for (int s = 0; s < Workbook.Book.NumberOfSheets; s++)
            {
                if (Workbook.Book.IsSheetHidden(s)) continue;
                document.NewPage();
                document.Add(new iTextSharp.text.Paragraph(" "));
                foreach (IRow row in Workbook.Book.GetSheetAt(s))
                    document.Add(new iTextSharp.text.Paragraph(string.Join("  ", row.Cells.Select(c => new DataFormatter().FormatCellValue(c)))));
            }
        }

        public void EndExport() { document.Close(); }

        public void Dispose() { }
    }

    public class FlexCelHtmlExport
    {
        public ExcelFile Workbook { get; set; }
        public bool AllowOverwritingFiles { get; set; }
    }
}

namespace FlexCel.AspNet
{
    public enum TImageExportMode { TemporaryFiles, CustomStorage }

    /// <summary>Shows HtmlExport.Workbook's active sheet as a plain HTML table.</summary>
    public class FlexCelAspViewer : Control
    {
        public FlexCel.Render.FlexCelHtmlExport HtmlExport { get; } = new FlexCel.Render.FlexCelHtmlExport();
        public FlexCel.Render.THtmlSheetExport SheetExport { get; set; }
        public TImageExportMode ImageExportMode { get; set; }
        public string RelativeImagePath { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (HtmlExport.Workbook == null) return;
            writer.Write("<table>");
            foreach (IRow row in HtmlExport.Workbook.Sheet)
                writer.Write("<tr>" + string.Concat(row.Cells.Select(c => "<td>" + HttpUtility.HtmlEncode(new DataFormatter().FormatCellValue(c)) + "</td>")) + "</tr>");
            writer.Write("</table>");
        }
    }
}
