/*
 * Exports a DataTable to a single-sheet xlsx file with a header row of column names, one row per
 * record and a row of SUM formulas under the double columns. CreateXls runs Heading, Details and
 * GrantTotal in that order because they share the Row and Column cursor. Heading leaves Row at 2,
 * Details moves it past the last record and stores that record's row in EndRow, and GrantTotal
 * writes on the next row. SheetName and dataTable must be set before CreateXls is called.
 */
using System;
using System.Drawing;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace Lorrerex.Excel
{
	public class ExcelReport
	{
		public string SheetName { get; set; }
		public System.Data.DataTable dataTable { get; set; }

		protected XlsFile xls { get; set; }

		/// <summary>
		/// Row and Column are the 1-based cursor shared by the writer methods; Column restarts at 1
		/// for each sheet row.
		/// </summary>
		protected int Column { get; set; }

		protected int Row { get; set; }

		protected string BeginColumn { get; set; }

		protected string EndColumn { get; set; }

		protected string BeginRow { get; set; }

		protected string EndRow { get; set; }

		/// <summary>
		/// The last record Details wrote; GrantTotal reads it to decide which columns get a total.
		/// </summary>
		protected System.Data.DataRow DataRow { get; set; }

		public void CreateXls(string Filename)
		{
			if (File.Exists(Filename))
			{
				File.Delete(Filename);
			}

			this.xls = new XlsFile();
			xls.NewFile(1, TExcelFileFormat.v2007);

			xls.SheetName = SheetName;

			// Formats are registered before any cell is written, since the writers pick them by
			// the number passed to SetCellValue.
			this.SetUpBackgroundColours(xls);

			this.Heading();

			this.Details();

			this.GrantTotal();

			xls.Save(Filename);
		}

		protected void Heading()
		{
			this.BeginColumn = "A";
			this.BeginRow = "2";

			var columns = this.dataTable.Columns;
			this.Column = 1;
			this.Row = 1;

			foreach (System.Data.DataColumn item in columns)
			{
				xls.SetCellValue(this.Row, this.Column,item.ColumnName, 2);
				this.Column++;
			}

			this.Row++;
		}

		protected void Details()
		{
			// Starts as a fresh empty row, so for a table with no records GrantTotal sees DBNull
			// in every column and falls back to each column's type.
			this.DataRow = this.dataTable.NewRow();
			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				DataRow = row;
				this.Column = 1;
				foreach (System.Data.DataColumn col in dataTable.Columns)
				{
					// The branch depends on the value's runtime type; DBNull, bool and any other
					// type match no branch, so the cell stays blank while Column still advances.
					var dataType = row[col.ColumnName].GetType();

					if (dataType.Equals(typeof(DateTime)))
					{
						var _Date = (DateTime)row[col.ColumnName];
						xls.SetCellValue(this.Row, this.Column, _Date, 6);
					}

					else if (dataType.Equals(typeof(double)))
					{
						var _Decimal = (double)row[col.ColumnName];
						xls.SetCellValue(this.Row, this.Column, _Decimal, 5);
					}

					else if (dataType.Equals(typeof(decimal)))
					{
						var _Decimal = (decimal)row[col.ColumnName];
						xls.SetCellValue(this.Row, this.Column, _Decimal);
					}

					else if (dataType.Equals(typeof(string)))
					{
						xls.SetCellValue(this.Row, this.Column, (string)row[col.ColumnName]);
					}

					else if (dataType.Equals(typeof(int)))
					{
						xls.SetCellValue(this.Row, this.Column, (int)row[col.ColumnName]);
					}

					this.Column++;
				}

				// Holds the sheet row of the last record, e.g. 3 records fill rows 2 to 4 and
				// EndRow becomes "4".
				EndRow = this.Row.ToString();
				this.Row++;
			}
		}

		/// <summary>
		/// Writes a SUM formula under each column whose value in the last record is a double,
		/// or is null in a column of type double.
		/// Decimal and int columns get no total.
		/// </summary>
		protected void GrantTotal()
		{
			var columns = this.dataTable.Columns;

			this.BeginColumn = "A";
			this.BeginRow = "2";

			var prefix = 0;
			var ppColumn = "";

			this.Column = 1;
			foreach (System.Data.DataColumn col in columns)
			{

				// Turns the 1-based Column into a column name: 1 gives A and 26 gives Z. At 27 the
				// remainder is 0, so prefix becomes 1 and both letters are A, giving AA. At 28 n
				// is 1 and p is 65, giving B after the kept prefix A, so AB.
				var n = this.Column - (prefix * 27);
				var no = 0;
				int divisor = Math.DivRem(n, 27, out no);
				if (no == 0)
				{
					prefix++;
					n = 64 + prefix;
					var x = (char)n;
					BeginColumn = x.ToString();
				}

				else
				{
					var p = prefix > 0 ? 65 : 64;
					n = p + no;
					var x = (char)n;
					this.BeginColumn = x.ToString();
				}

				if (divisor > 0) {
					n = 64 + prefix;
					var x = (char)n;
					ppColumn = x.ToString();
				}

				this.BeginColumn = ppColumn + this.BeginColumn;

				var startcell = this.BeginColumn + this.BeginRow;
				var endcell = this.BeginColumn + this.EndRow;
				var cellValue = this.DataRow[col.ColumnName];
				var dataType = cellValue is DBNull ? col.DataType : cellValue.GetType();
				if (dataType.Equals(typeof(double)))
				{
					// With records in rows 2 to 4, the total lands in row 5 as =SUM(A2:A4) in
					// format 7.
					this.xls.SetCellValue(Row, Column, new TFormula("=SUM(" + startcell + ":" + endcell + ")"), 7);
				}
				this.Column++;
			}
			this.Row++;
		}


		/// <summary>
		/// Adds eight formats, each starting from the file's default format: solid yellow, light
		/// blue, light gray and white fills, a right-aligned #,##0.00 number, a dd/mmm/yyyy date,
		/// another light gray fill, and a light blue number with double borders. It returns the
		/// same file it was given.
		/// </summary>
		private XlsFile SetUpBackgroundColours(XlsFile excelFile)
		{
			var pattern = TFlxPatternStyle.Solid;

			TFlxFormat tFlxFormat = excelFile.GetDefaultFormat;

			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.Yellow };
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;

			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.LightBlue };
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;

			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.LightGray };
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;

			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.White };
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;
			tFlxFormat.Format = "#,##0.00";
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.right;

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;
			tFlxFormat.Format = "dd/mmm/yyyy";

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.left;
			tFlxFormat.Format = "";
			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.LightGray };

			excelFile.AddFormat(tFlxFormat);

			tFlxFormat = excelFile.GetDefaultFormat;

			tFlxFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = Color.LightBlue };
			tFlxFormat.Format = "#,##0.00";
			tFlxFormat.VAlignment = TVFlxAlignment.top;
			tFlxFormat.HAlignment = THFlxAlignment.right;
			tFlxFormat.Borders.SetAllBorders(TFlxBorderStyle.Double, TExcelColor.Automatic);

			excelFile.AddFormat(tFlxFormat);

			return excelFile;
		}

	}
}
