// Stand-in for FlexCel.XlsAdapter (FlexCel is not served by any registry): the workbook class the
// callers create. All its work is done by ExcelFile, which hands on to NPOI.
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    public class XlsFile : ExcelFile
    {
        public XlsFile() : this(false) { }

        /// <summary>allowOverwritingFiles: Save may replace an existing file.</summary>
        public XlsFile(bool allowOverwritingFiles) : base(allowOverwritingFiles) { }
    }
}
