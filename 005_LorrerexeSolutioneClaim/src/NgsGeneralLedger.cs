/*
 * Builds an NGS general-ledger export of approved claims from a FlexCel template and sends it as
 * an Excel download or a PDF report. CreateGl picks the template by ReportType and calls LoadData.
 * LoadData fills the shared _ds with account-code, vendor, employee and filtered GL tables, and
 * loads the column-spec template into _dsTemplate. ManageData then appends DTHEADER and DTITEM
 * tables, which the report run binds to the template. It writes one header row per distinct
 * transaction number and one item row per GL row of that transaction, and GlHandler fills every
 * column from the template specs. LoadData must run before ManageData, because GlHandler and its
 * lookups read both _ds and _dsTemplate.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
	[GlAttr("NGS")]
	public class NgsGeneralLedger : GlBasePage
	{
		/// <summary>
		/// Holds every table LoadData builds; GetAccountCode and GetVendorCode query it while
		/// GlHandler runs.
		/// </summary>
		private DataSet _ds;
		/// <summary>
		/// Template tables "HeaderLine" and "LineItems" whose first row gives each output column a
		/// comma-separated spec: start, length and, for fixed columns, a literal value.
		/// </summary>
		private DataSet _dsTemplate;
		private const string GlTableName = "dtFinalData";
		private const string VendorTableName = "dtGlVendor";
		private const string EmployeeTableName = "dtEmployee";
		private const string AccCodeTableName = "dtAccountCode";

		/// <summary>
		/// Returns null after prompting the user and closing the database when the account-code
		/// table is empty or the vendor or GL retrieval fails; CreateGl treats null as nothing to
		/// render. Every table goes into _ds as a copy, so _ds does not share DataTable instances
		/// with dbConn.dbDataSet.
		/// </summary>
		protected override DataSet LoadData(ref DbConnect dbConn)
		{
			_ds = new DataSet();

			var templateHelper = new TemplateHelper();
			_dsTemplate = templateHelper.GetReportTemplate("Ngs_GL");

			var acctCodeAdapter = new GLAcctCodeAdapter();
			var acctPara = new GLAcctCodeAdapter.Parameter();
			DataTable dtAcctCode = acctCodeAdapter.GetGlAccCode(ref dbConn, acctPara);
			dtAcctCode.TableName = AccCodeTableName;
			// An empty account-code table stops the load here, before vendor, employee or GL data
			// are read.
			if (dtAcctCode.Rows.Count < 1)
			{
				Lorrerex.WebUtil.MsgBox.MsgPrompt(this.CurrentPage, "Account code table not found.");
				CloseDb();
				return null;
			}
			_ds.Tables.Add(dtAcctCode.Copy());

			var vendorAdapter = new ClmGlEmpVendorAdapter();
			var vendorPara = new ClmGlEmpVendorAdapter.Parameter();
			if (!vendorAdapter.Open(ref dbConn, VendorTableName, vendorPara))
			{
				Lorrerex.WebUtil.MsgBox.MsgPrompt(this.CurrentPage, dbConn.ErrMsg);
				CloseDb();
				return null;
			}
			DataTable dtVendor = dbConn.dbDataSet.Tables[VendorTableName];
			_ds.Tables.Add(dtVendor.Copy());

			var empAdapter = new ClmEmployeeAdapter();
			DataTable dtEmp = empAdapter.GetEmployeeData(ref dbConn, "", "");
			dtEmp.TableName = EmployeeTableName;
			_ds.Tables.Add(dtEmp.Copy());

			var adapter = new ClmStdGlAdapter();
			var para = new ClmStdGlAdapter.Parameter();
			// The GL query is limited to the login user and the approval date range held by the
			// base page.
			para.Query.LoginUser = this.LoginUser;
			para.Query.ApprovedDateFrom = this.StartDate;
			para.Query.ApprovedDateTo = this.EndDate;
			if (!adapter.RetrieveGlData(ref dbConn, GlTableName, para))
			{
				Lorrerex.WebUtil.MsgBox.MsgPrompt(this.CurrentPage, dbConn.ErrMsg);
				CloseDb();
				return null;
			}
			DataTable dt = dbConn.dbDataSet.Tables[GlTableName];
			var dv = new DataView(dt);
			// Drops rows whose MEDICAL_CODE is MEDICAL or MEDNEW before the batch split.
			dv.RowFilter = "MEDICAL_CODE <> 'MEDICAL' AND MEDICAL_CODE <> 'MEDNEW'";
			dt = dv.ToTable();
			// REPORT mode keeps only rows that already carry a batch; any other mode keeps only
			// rows whose batch is null or empty.
			DataView dv2 = ReportType == "REPORT"
							   ? new DataView(dt) { RowFilter = "BATCH IS NOT NULL AND BATCH <> ''" }
							   : new DataView(dt) { RowFilter = "BATCH IS NULL OR BATCH = ''" };
			dt = dv2.ToTable();
			_ds.Tables.Add(dt.Copy());

			return _ds;
		}

		/// <summary>
		/// Streams the generated workbook as an attachment named GLReport_ plus the day,
		/// abbreviated month and four-digit year. The response carries the fileDownloadToken cookie
		/// with TokenValue. Returns false only when CreateGl yields null.
		/// </summary>
		public override bool ExportGl(ref DbConnect dbConn)
		{
			string sContentType = "application/excel";
			string fileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

			var memoryStream = new System.IO.MemoryStream();
			if (FileFormat == FileFormat.Excel)
			{
				ExcelFile excelFile = CreateGl(ref dbConn);
				if (excelFile != null)
				{
					memoryStream = new System.IO.MemoryStream();
					memoryStream.Position = 0;

					// Autofits columns 1 to 27 from the filled report before saving, so the widths
					// match the actual data.
					excelFile.AutofitCol(1, 27, false, float.Parse("1.3"));
					
					excelFile.Save(memoryStream);
				}
				else
					return false;
			}

			HttpContext.Current.Response.Clear();
			HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
			HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + FileExtension);
			HttpContext.Current.Response.AddHeader("Content-Length", memoryStream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
			HttpContext.Current.Response.ContentType = sContentType;
			HttpContext.Current.Response.BinaryWrite(memoryStream.ToArray());
			memoryStream.Close();

			return true;
		}

		/// <summary>
		/// Renders every visible sheet of the generated workbook into one A4 landscape PDF and
		/// streams it as an attachment with the same download-token cookie. PrintToFit scales each
		/// sheet to its page.
		/// </summary>
		public override bool ExportReport(ref DbConnect dbConn)
		{
			string fileName = "Report_" + DateTime.Now.ToString("ddMMMyyyy");

			ExcelFile excelFile = CreateGl(ref dbConn);
			if (excelFile != null)
			{
				using (var ms = new System.IO.MemoryStream())
				{
					excelFile.PrintToFit = true;

					using (var pdf = new FlexCelPdfExport())
					{
						pdf.PageSize = new TPaperDimensions(TPaperSize.A4_rotated);
						pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
						pdf.Workbook = excelFile;
						pdf.BeginExport(ms);
						pdf.ExportAllVisibleSheets(false, "CLAIM");
						pdf.EndExport();

						ms.Position = 0;
						HttpContext.Current.Response.Clear();
						HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
						HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + FileExtension);
						HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
						HttpContext.Current.Response.ContentType = "application/pdf";
						HttpContext.Current.Response.BinaryWrite(ms.ToArray());
						
					}
					ms.Close();
				}
			}

			return true;
		}

		/// <summary>
		/// Uses Ngs_GLReport.xls by default and Ngs_Report.xls in REPORT mode, resolved through
		/// Server.MapPath. Returns the filled file, or null when LoadData returns null. The TrimEnd
		/// user function is registered so that template expressions can call it.
		/// </summary>
		protected override ExcelFile CreateGl(ref DbConnect dbConn)
		{
			var file = new XlsFile(true);
			string templatePath = PathHelper.eClaimReportTemplatePath + "Ngs_GLReport.xls";
			if (ReportType == "REPORT")
			{
				templatePath = PathHelper.eClaimReportTemplatePath + "Ngs_Report.xls";
			}
			if (!string.IsNullOrEmpty(templatePath))
			{
				file.Open(HttpContext.Current.Server.MapPath(templatePath));
				using (var flexCelReport = new FlexCelReport())
				{
					DataSet ds = LoadData(ref dbConn);
					if (ds != null)
					{
						this.ManageData(ref dbConn, ref ds);

						flexCelReport.AddTable(ds);
						flexCelReport.SetUserFunction("TrimEnd", new TrimEndImp());
						flexCelReport.Run(file);
						return file;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Adds DTHEADER and DTITEM, built from the template schemas, to ds. Distinct TRANS_NO
		/// values are taken from a view sorted by SortBy, or by EMPCODE when SortBy is empty, so
		/// transactions are numbered in that order.
		/// </summary>
		public void ManageData(ref DbConnect dbConn, ref DataSet ds)
		{
			if (ds != null && ds.Tables.Count > 0)
			{
				DataTable dtGlData = ds.Tables[GlTableName];

				if (dtGlData != null)
				{
					// Clone copies only the template schema; FormtData then retypes some of its
					// columns.
					DataTable dtHeader = FormtData(_dsTemplate.Tables["HeaderLine"].Clone());
					DataTable dtItem = FormtData(_dsTemplate.Tables["LineItems"].Clone());
					dtHeader.TableName = "DTHEADER";
					dtItem.TableName = "DTITEM";

					DataView dv = new DataView(dtGlData);
					dv.Sort = !string.IsNullOrEmpty(SortBy) ? SortBy : "EMPCODE";
					DataTable dtTransNo = dv.ToTable(true, "TRANS_NO");

					if (dtTransNo.Rows.Count > 0)
					{
						// A 1-based counter that becomes the IDENTIFIER of a transaction's header
						// and of all its items, which links them; three transactions get 1, 2 and
						// 3.
						int count = 1;
						
						foreach (string sTransNo in dtTransNo.Rows.Cast<DataRow>().Select(dr => dr["TRANS_NO"].ToString().Trim()))
						{
							PopulateData(ref dtHeader, dtGlData, _dsTemplate.Tables["HeaderLine"], sTransNo, true, count);
							PopulateData(ref dtItem, dtGlData, _dsTemplate.Tables["LineItems"], sTransNo, false, count);

							count++;
						}
					}
					
					ds.Tables.Add(dtHeader);
					ds.Tables.Add(dtItem);
				}
			}
		}

		/// <summary>
		/// Returns an empty clone of dt in which IDENTIFIER, LINEITEMNO and PAYMENTMETHOD are int
		/// and the two amount columns are double; the date columns keep their template type. The
		/// retyping is allowed only because the clone has no rows yet. Null input returns null.
		/// </summary>
		public DataTable FormtData(DataTable dt)
		{
			if (dt != null)
			{
				var dtCpy = dt.Clone();
				foreach (DataColumn dc in dtCpy.Columns)
				{
					switch (dc.ColumnName.ToUpper().Trim())
					{
						case "DOCDATE":
						case "POSTINGDATE":
							break;
						case "IDENTIFIER":
						case "LINEITEMNO":
						case "PAYMENTMETHOD":
							dc.DataType = typeof(int);
							break;
						case "AMTINDOCCURR":
						case "AMTINDOCCURRITEM":
							dc.DataType = typeof(double);
							break;

					}
				}

				return dtCpy;
			}
			return null;
		}


		/// <summary>
		/// A blank transaction number adds nothing. Header mode adds one row, with EMPLOYER_AMOUNT
		/// summed over the transaction and every other field taken from its first row. Item mode
		/// adds one row per GL row, sorted by EMPCODE then REC_ID. Example: a transaction with
		/// amounts 10.50 and 4.25 yields one header with total 14.75 and items numbered 1 and 2.
		/// </summary>
		protected void PopulateData(ref DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate, string sTransNo, bool bIsHeader, int index)
		{
			if (!string.IsNullOrEmpty(sTransNo))
			{
				var dv = new DataView(dtGlData);
				dv.RowFilter = ("TRANS_NO = '" + sTransNo + "'");
				if (dv.Count > 0)
				{
					if (bIsHeader)
					{
						double total = 0;
						for (int i = 0; i < dv.Count; i++)
						{
							total += dv[i]["EMPLOYER_AMOUNT"].ToDouble();
						}

						GlHandler(ref dtAllGl, dtTemplate, dv[0], sTransNo, index, total: total);
					}
					else
					{
						dv.Sort = "EMPCODE,REC_ID";
						for (int i = 0; i < dv.Count; i++) // one transno might have many line item
						{
							GlHandler(ref dtAllGl, dtTemplate, dv[i], sTransNo, index, line: i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one output row from drv. Each template column's spec comes from template row 0:
		/// arrVal[0] is the start, arrVal[1] the length and arrVal[2] a fixed value. Columns in the
		/// blank group, and names that match no case, are left unset. The row is added to dtAllGl
		/// only after every column has been handled.
		/// </summary>
		private void GlHandler(ref DataTable dtAllGl, DataTable dtTemplate, DataRowView drv, string sTransNo, int index, int? line = null, double? total = null)
		{
			DataRow dr = dtAllGl.NewRow();

			foreach (DataColumn dc in dtTemplate.Columns)
			{
				// Every template cell must have at least two comma-separated parts, and the
				// fixed-value columns need a third.
				string[] arrVal = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');

				int startIndex = arrVal[0].ToInt32();
				int length = arrVal[1].ToInt32();

				switch (dc.ColumnName.ToUpper().Trim())
				{
					// blank
					case "FISCALPERIOD":
					case "INVOICEDOCNO":
					case "ACCOUNTID":
					case "PAYMENTTERMS":
					case "ASSIGNMENTNO":
					case "AGENCYRECEIVEDDATE":
					case "REQUESTERRECEIVEDDATE":
					case "REQUESTERPROCESSEDDATE":
					case "FINANCERECEIVEDDATE":
					case "GROFFICERPROCESSEDDATE":
					case "COMPLETEDOCDATE":
					case "PARTNERBANKTYPE":
					case "WBSELEMENT":
					case "PROFITCENTER":
					case "FUNDCENTER":
					case "OVERRIDE":
					case "COMMITMENTITEM":
					case "REFERENCE1":
					case "REFERENCE2":
					case "REFERENCE3":
						break;
					case "COMPANYCODE":
					case "DOCTYPE":
					case "CURRKEYINDOC":
					case "PAYMENTMETHOD":
					case "HOUSEBANK":
					case "TOPOSTORTOPARK":
					case "DEBITCREDIT":
						// These columns take the literal third part of the template spec.
						dr[dc.ColumnName] = ValidateDataLength(arrVal[2].Trim(), startIndex, length);
						break;
					case "DOCDATE":
						// DOCDATE is the generation date and POSTINGDATE is the page's
						// PostingDate, both as dd.MM.yyyy.
						dr[dc.ColumnName] = ValidateDataLength(DateTime.Now.ToString("dd.MM.yyyy"), startIndex, length);
						break;
					case "POSTINGDATE":
						dr[dc.ColumnName] = ValidateDataLength(PostingDate.ToString("dd.MM.yyyy"), startIndex, length);
						break;
					case "REFERENCEDOCNO":
						dr[dc.ColumnName] = ValidateDataLength(sTransNo, startIndex, length);
						break;
					case "IDENTIFIER":
						dr[dc.ColumnName] = ValidateDataLength(index.ToString(System.Globalization.CultureInfo.InvariantCulture), startIndex, length);
						break;
					case "VENDORACCOUNT":
						dr[dc.ColumnName] = ValidateDataLength(GetVendorCode(drv["EMPCODE"].ToString().Trim()), startIndex, length);
						break;
					case "AMTINDOCCURR":
						// total is passed only for header rows; a null total formats to an empty
						// string.
						dr[dc.ColumnName] = ValidateDataLength(String.Format("{0:0.00}", total), startIndex, length);
						break;
					case "LINEITEMNO":
						// line counts from 0, so the first item of a transaction is numbered 1.
						dr[dc.ColumnName] = ValidateDataLength((line.ToInt() + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), startIndex, length);
						break;
					case "GLACCOUNT":
						{
							// Looks up the GL account by claim code, plus subcode when present; it
							// is blank when nothing matches.
							string accCode = GetAccountCode(drv["MEDICAL_CODE"].ToString().Trim(), drv["SUBCODE"].ToString().Trim(), "ACCOUNT_CODE");
							dr[dc.ColumnName] = ValidateDataLength(accCode, startIndex, length);
							break;
						}
					case "AMTINDOCCURRITEM":
						{
							// Net of GST: an employer amount of 107.00 with 7.00 GST gives 100.00.
							double amt = drv["EMPLOYER_AMOUNT"].ToDouble() - drv["GST_AMOUNT"].ToDouble();
							dr[dc.ColumnName] = ValidateDataLength(String.Format("{0:0.00}", amt), startIndex, length);
							break;
						}
					case "TAXCODE":
						{
							// Any positive GST gives P7; zero or a negative amount gives P0.
							string taxCode = drv["GST_AMOUNT"].ToDouble() > 0.00 ? "P7" : "P0";
							dr[dc.ColumnName] = ValidateDataLength(taxCode, startIndex, length);
							break;
						}
                    case "ITEMTEXT":
						dr[dc.ColumnName] = ValidateDataLength(GetItemText(drv), startIndex, length);
						break;
                    case "TEXT":
                    case "HEADERTEXT":
						dr[dc.ColumnName] = ValidateDataLength(GetHeaderText(drv), startIndex, length);
						break;
					case "COSTCENTER":
						dr[dc.ColumnName] = ValidateDataLength(drv["COST_CENTRE"].ToString().Trim(), startIndex, length);
						break;
					case "INTERNALORDER":
						{
							string intOrder = "";
							// Claim codes other than these four leave the internal order blank.
							switch (drv["MEDICAL_CODE"].ToString().Trim().ToUpper())
							{
								case "ENTTN":
									intOrder = drv["STRING3"].ToString().Trim();
									break;
								case "TRPT":
								case "OVERSEAS":
									intOrder = drv["STRING5"].ToString().Trim();
									break;
								case "MISC":
									intOrder = drv["STRING3"].ToString().Trim();
									break;
							}
							dr[dc.ColumnName] = ValidateDataLength(intOrder, startIndex, length);
							break;
						}
					case "FUND":
						dr[dc.ColumnName] = ValidateDataLength(drv["STRING1"].ToString().Trim(), startIndex, length);
						break;

				}

			}

			dtAllGl.Rows.Add(dr);
		}

		/// <summary>
		/// Cuts sData to iLength only when both start and length are positive and length is not
		/// 999, so 999 means no limit. Example: "ABCDEFG" with start 1 and length 5 gives "ABCDE";
		/// with start 0 it comes back unchanged.
		/// </summary>
		private string ValidateDataLength(string sData, int iStartIndex, int iLength)
		{
			if (iStartIndex > 0
			   && iLength > 0
			   && iLength != 999
			   && sData.Length > iLength)
			{
				sData = sData.Substring(0, iLength);
			}
			return sData;
		}

		/// <summary>
		/// Returns the requested field of the first account-code row matching the claim code, and
		/// the subcode when one is given. Returns an empty string when the claim code is empty or
		/// no row matches.
		/// </summary>
		private string GetAccountCode(string sClaimCode, string sSubCode, string field)
		{
			if (!string.IsNullOrEmpty(sClaimCode))
			{
				string filter = "MEDICAL_CODE = '" + sClaimCode + "'";
				if (!string.IsNullOrEmpty(sSubCode))
				{
					filter += " AND SUBCODE = '" + sSubCode + "'";
				}

				var dv = new DataView(_ds.Tables[AccCodeTableName]);
				dv.RowFilter = (filter);
				if (dv.Count > 0)
				{
					return dv[0].Row[field].ToString().Trim();
				}

			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the VENDOR_CODE of the first vendor row for the employee number, or an empty
		/// string when there is none.
		/// </summary>
		private string GetVendorCode(string sEmpNo)
		{
			if (!string.IsNullOrEmpty(sEmpNo))
			{
				var dv = new DataView(_ds.Tables[VendorTableName]);
				dv.RowFilter = ("EMP_NO='" + sEmpNo.Trim() + "'");
				if (dv.Count > 0)
				{
					return dv[0].Row["VENDOR_CODE"].ToString().Trim();
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Builds item text by claim code from the code, the upper-cased name or note, and the
		/// MEDICAL_DATE as an upper-cased month abbreviation with a two-digit year. Claim codes
		/// outside the four cases give an empty string.
		/// </summary>
		private string GetItemText(DataRowView drv)
		{
			string medical_date = drv["MEDICAL_DATE"].ToDateTime().ToString("MMMyy").ToUpper();
			string med_Code = drv["MEDICAL_CODE"].ToString().Trim().ToUpper();
			string emp_name = drv["EMP_NAME"].ToString().Trim().ToUpper();
			string note = drv["NOTE"].ToString().Trim().ToUpper();
			switch (med_Code)
			{
				case "ENTTN":
					return ValidateDataLength(med_Code, 0, 5)
							+ " - "
							+ ValidateDataLength(note, 0, 42);
				case "TRPT":
					return ValidateDataLength(med_Code, 0, 5)
							+ " - "
							+ ValidateDataLength(emp_name, 0, 14)
							+ " - "
							+ medical_date;
				case "OVERSEAS":
					return ValidateDataLength(med_Code, 0, 5)
							+ " - "
							+ ValidateDataLength(emp_name, 0, 14)
							+ " - "
							+ ValidateDataLength(drv["NOTE"].ToString().Trim().ToUpper(), 0, 13)
							+ drv["MEDICAL_DATE"].ToDateTime().ToString("dd") + "-"
							+ drv["MEDICAL_DATE"].ToDateTime().ToString("dd")
							+ medical_date;
				case "MISC":
					return ValidateDataLength(note, 0, 50);
			}
			return string.Empty;
		}


		/// <summary>
		/// Every header reads code - employee name - month and year, whatever the claim code.
		/// </summary>
		private string GetHeaderText(DataRowView drv)
		{
			string medical_date = drv["MEDICAL_DATE"].ToDateTime().ToString("MMMyy").ToUpper();
			string med_Code = drv["MEDICAL_CODE"].ToString().Trim().ToUpper();
			string emp_name = drv["EMP_NAME"].ToString().Trim().ToUpper();
			return ValidateDataLength(med_Code, 0, 5)
					+ " - "
					+ ValidateDataLength(emp_name, 0, 14)
					+ " - "
					+ medical_date;
		}

	}
}
