/*
 * Builds a general ledger export workbook from approved claim records for one user and date range.
 * LoadData copies account codes, vendor codes, employees and GL rows into _ds. It stops with a
 * message and returns null when account codes or GL rows are missing or a query fails. CreateGl
 * opens the xls template and runs LoadData and then ManageData. ManageData groups GL rows by
 * employee and adds one header row (the employer total) and one detail row per claim, each field
 * shaped by the "start,length,value" spec in the template tables. FlexCel then fills the workbook,
 * and ExportGl streams it as a file download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("RALVIRIX")]
    public class RalvirixGeneralLedger : GlBasePage
    {
        /// <summary>
        /// Holds the lookup tables and GL rows. GetAccountCode, GetEmployee and GetVendorCode
        /// filter these tables, so LoadData must run before ManageData.
        /// </summary>
        private DataSet _ds;
        /// <summary>
        /// Its Header and Detail tables give the output columns, and their first row holds one
        /// comma-separated spec per column.
        /// </summary>
        private DataSet _dsTemplate;

        /// <summary>
        /// These names are used both for the tables the adapters fill in dbConn.dbDataSet and as
        /// keys into _ds.
        /// </summary>
        private const string GlTableName = "dtFinalData";
        private const string VendorTableName = "dtGlVendor";
        private const string EmployeeTableName = "dtEmployee";
        private const string AccCodeTableName = "dtAccountCode";

        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            TemplateHelper templateHelper = new TemplateHelper();
            _dsTemplate = templateHelper.GetReportTemplate("Ralvirix_GL");

            //get account code data
            GLAcctCodeAdapter acctCodeAdapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter param = new GLAcctCodeAdapter.Parameter();
            DataTable dt = acctCodeAdapter.GetGlAccCode(ref dbConn, param);
            dt.TableName = AccCodeTableName;
            // Without account codes the load stops; the null return makes CreateGl return null and
            // ExportGl return false.
            if (dt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            // A copy is added because a DataTable that already belongs to one DataSet cannot be
            // added to another.
            _ds.Tables.Add(dt.Copy());

            //get GL Vendor Data
            ClmGlEmpVendorAdapter vendorAdapter = new ClmGlEmpVendorAdapter();
            ClmGlEmpVendorAdapter.Parameter vendorParam = new ClmGlEmpVendorAdapter.Parameter();
            if (!vendorAdapter.Open(ref dbConn, VendorTableName, vendorParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dtVendor = dbConn.dbDataSet.Tables[VendorTableName];
            _ds.Tables.Add(dtVendor.Copy());

            //get employee data
            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
            // The employee table is not checked for rows; if it is empty, the alias and cost
            // centre lookups yield empty strings.
            DataTable dtEmp = empAdapter.GetEmployeeData(ref dbConn, "", "");
            dtEmp.TableName = EmployeeTableName;
            _ds.Tables.Add(dtEmp.Copy());

            //get GL DATA
            ClmStdGlAdapter adapter = new ClmStdGlAdapter();
            ClmStdGlAdapter.Parameter param2 = new ClmStdGlAdapter.Parameter();
            // GL rows are limited to the logged-in user and the approved-date range from the page.
            param2.Query.LoginUser = LoginUser;
            param2.Query.ApprovedDateFrom = StartDate;
            param2.Query.ApprovedDateTo = EndDate;
            if (!adapter.RetrieveGlData(ref dbConn, GlTableName, param2))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dtGl = dbConn.dbDataSet.Tables[GlTableName];
            // A missing or empty GL table ends the load, so ManageData never runs on empty data.
            if (dtGl == null || dtGl.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "No record found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(dtGl.Copy());

            return _ds;
        }

        public override bool ExportGl(ref DbConnect dbConn)
        {
            // Only the Excel format fills memStream; for any other format the response is sent
            // with an empty body and a length of 0.
            string contentType = this.FileFormat == FileFormat.Excel ? "application/excel" : "application/octet-stream";
            // The file name uses "hh", a 12-hour clock.
            string fileName = "PY_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("hhmmss");

            MemoryStream memStream = new MemoryStream();

            ExcelFile xls = null;
            if (this.FileFormat == FileFormat.Excel)
            {
                xls = CreateGl(ref dbConn);
                if (xls != null)
                {
                    memStream = new MemoryStream();
                    memStream.Position = 0;
                    xls.AutofitCol(1, 27, false, Single.Parse("1.3"));
                    xls.Save(memStream);
                }
                else
                    return false;
            }

            HttpContext.Current.Response.Clear();
            // The cookie returns TokenValue together with the file.
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + FileExtension);
            HttpContext.Current.Response.AddHeader("Content-Length", memStream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = contentType;
            HttpContext.Current.Response.BinaryWrite(memStream.ToArray());
            HttpContext.Current.Response.End();
            memStream.Close();

            return true;
        }

        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile resultFile = new XlsFile(true);
            string templateFile = PathHelper.eClaimReportTemplatePath + "Ralvirix_GLReport.xls";
            if (!string.IsNullOrEmpty(templateFile))
            {
                resultFile.Open(HttpContext.Current.Server.MapPath(templateFile));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    // ManageData adds dtHeader and dtDetail to this same DataSet, so the report
                    // sees both the raw tables and the formatted ones.
                    DataSet ds = this.LoadData(ref dbConn);
                    this.ManageData(ref dbConn, ref ds);
                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        // Makes the TrimEnd function available to expressions in the template.
                        fr.SetUserFunction("TrimEnd", new TrimEndImp());
                        fr.Run(resultFile);

                        return resultFile;
                    }
                }
            }

            return null;
        }

        #region Manage Data
        public void ManageData(ref DbConnect dbConn, ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtGlRawData = ds.Tables[GlTableName];
                if (dtGlRawData != null && dtGlRawData.Rows.Count > 0)
                {
                    // Clone copies only the schema, so the template's spec row is not carried into
                    // the output tables.
                    DataTable dtHeader = FormtData(_dsTemplate.Tables["Header"].Clone());
                    DataTable dtDetail = FormtData(_dsTemplate.Tables["Detail"].Clone());

                    dtHeader.TableName = "dtHeader";
                    dtDetail.TableName = "dtDetail";

                    DataView dataView = new DataView(dtGlRawData);

                    // The sort sets the order in which employees are numbered, because ToTable
                    // keeps the view order when it picks distinct EMPCODE values.
                    dataView.Sort = (!string.IsNullOrEmpty(SortBy) ? SortBy : "EMPCODE");
                    DataTable distinctValues = dataView.ToTable(true, "EMPCODE");
                    if (distinctValues.Rows.Count > 0)
                    {
                        // The 1-based employee counter becomes the running part of the document
                        // number, e.g. the third employee gets "0003".
                        int index = 1;
                        IEnumerable<string> query = from DataRow dr in distinctValues.Rows
                                                    select dr["EMPCODE"].ToString().Trim();

                        foreach (string str in query)
                        {
                            this.PopulateData(ref dtHeader, dtGlRawData, _dsTemplate.Tables["Header"], str.Trim(), "", index);
                            // The detail pass takes the document number from the header row just
                            // added. PopulateData only tests it for emptiness, and a non-empty
                            // value switches it to one row per claim.
                            this.PopulateData(ref dtDetail, dtGlRawData, _dsTemplate.Tables["Detail"], str.Trim(), dtHeader.Rows[dtHeader.Rows.Count - 1]["IDINVCMTCH"].ToString().Trim(), index);
                            index++;
                        }
                    }

                    ds.Tables.Add(dtHeader);
                    ds.Tables.Add(dtDetail);
                }
            }
        }

        /// <summary>
        /// Returns an empty copy of the template schema with the line and count columns set to
        /// Int32 and the amount columns set to Double. The data type can be changed here only
        /// because the clone has no rows. Assigned strings such as "150.50" are converted to the
        /// column type when they are stored. A null input returns null.
        /// </summary>
        public DataTable FormtData(DataTable dt)
        {
            if (dt != null)
            {
                DataTable dtTemp = dt.Clone();
                foreach (DataColumn dc in dtTemp.Columns)
                {
                    switch (dc.ColumnName.ToUpper().Trim())
                    {
                        case "RECTYPE":
                        case "CNTLINE":
                            dc.DataType = typeof(Int32);
                            break;
                        case "AMTRMIT":
                        case "AMTDISTTC":
                        case "TXAMT1TC":
                            dc.DataType = typeof(Double);
                            break;
                        case "DATERMIT":
                        case "DATEBUS":
                            continue;
                    }
                }

                return dtTemp;
            }

            return null;
        }

        /// <summary>
        /// In header mode (sDocNo empty), this sums EMPLOYER_AMOUNT over all of the employee's rows
        /// and builds one row from the first of them. For example, 100 and 50.5 give a total of
        /// 150.5. In detail mode it builds one row per claim with a 0-based line number. An empty
        /// employee code or no matching rows adds nothing.
        /// </summary>
        protected void PopulateData(ref DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate, string sEmpNo, string sDocNo, int index)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dataView = new DataView(dtGlData);
                dataView.RowFilter = "EMPCODE = '" + sEmpNo + "'";
                if (dataView.Count > 0)
                {
                    if (string.IsNullOrEmpty(sDocNo))
                    {
                        double dTotal = 0;
                        for (int i = 0; i < dataView.Count; i++)
                        {
                            dTotal += dataView[i]["EMPLOYER_AMOUNT"].ToDouble();
                        }
                        GlHandler(ref dtAllGl, dtTemplate, dataView[0], sEmpNo, index, null, dTotal);
                    }
                    else
                    {
                        // Detail lines are numbered in claim-code order and then by record id.
                        dataView.Sort = "MEDICAL_CODE,REC_ID";
                        for (int i = 0; i < dataView.Count; i++)
                        {
                            GlHandler(ref dtAllGl, dtTemplate, dataView[i], sEmpNo, index, i, null);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fills one output row column by column from the template spec "start,length,value".
        /// Header rows get a total and detail rows get a line number; the other argument stays
        /// null. Columns with no case below, including TXTRMITREF and IDRMIT, are left unset.
        /// </summary>
        private void GlHandler(ref DataTable dtAllGl, DataTable dtTemplate, DataRowView drv, string sEmpNo, int index, int? line = null, double? total = null)
        {
            DataRow dr = dtAllGl.NewRow();
            foreach (DataColumn dc in dtTemplate.Columns)
            {
                // Every template cell needs at least two comma-separated parts, and the columns
                // that read myAry[2] need three.
                string[] myAry = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(new char[] { ',' });
                int sIndex = myAry[0].ToInt32();
                int len = myAry[1].ToInt32();
                // Period must begin with a four-digit year and a two-digit month; the first day of
                // that month drives the month and year text below.
                int intYear = Period.Substring(0, 4).ToInt();
                int intMonth = Period.Substring(4, 2).ToInt();
                DateTime dPeriod = new DateTime(intYear, intMonth, 1);

                switch (dc.ColumnName.ToUpper().Trim())
                {
                    case "RECTYPE":
                    case "IDBANK":
                    case "PAYMCODE":
                        // These columns take the fixed value from the template spec, cut to
                        // length.
                        dr[dc.ColumnName] = ValidateDataLength(myAry[2].Trim(), sIndex, len);
                        break;
                    case "IDVEND":
                        dr[dc.ColumnName] = ValidateDataLength(GetVendorCode(sEmpNo), sIndex, len);
                        break;
                    case "TEXTRMIT":
                        // The result is the employee alias, the template text, a month
                        // abbreviation such as "Mar", a space and the two-digit year.
                        string sRemitAdv = GetEmployee(sEmpNo, "EMP_ALIAS") + myAry[2] + dPeriod.ToString("MMM") + " " + dPeriod.ToString("yy");
                        dr[dc.ColumnName] = ValidateDataLength(sRemitAdv, sIndex, len);
                        break;
                    case "TXTRMITREF":
                        continue;
                    case "IDRMIT":
                        continue;
                    case "DATERMIT":                        
                        dr[dc.ColumnName] = ValidateDataLength(DocumentDate.ToString("yyyyMMdd"), sIndex, len);
                        break;
                    case "DATEBUS":
                        dr[dc.ColumnName] = ValidateDataLength(PostingDate.ToString("yyyyMMdd"), sIndex, len);
                        break;
                    case "IDINVCMTCH":
                        // The result is the template prefix, the two-digit year, the two-digit
                        // month and the employee counter padded to four digits, e.g. prefix + yy +
                        // MM + "0007".
                        string sDocNo = myAry[2] + dPeriod.ToString("yy") + dPeriod.ToString("MM") + GenerateZero(4, index.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        dr[dc.ColumnName] = ValidateDataLength(sDocNo, sIndex, len);
                        break;
                    case "AMTRMIT":
                        dr[dc.ColumnName] = ValidateDataLength(string.Format("{0:0.00}", total), sIndex, len);
                        break;
                    case "CNTLINE":
                        // For header rows the line is null.
                        dr[dc.ColumnName] = ValidateDataLength(line.ToInt().ToString(System.Globalization.CultureInfo.InvariantCulture), sIndex, len);
                        break;
                    case "IDACCT":
                        // The account code from the claim code and subcode is joined with a hyphen
                        // to the employee's cost centre.
                        string sAccCode = GetAccountCode(drv["MEDICAL_CODE"].ToString().Trim(), drv["SUBCODE"].ToString().Trim(), "ACCOUNT_CODE")
                            + "-" + GetEmployee(sEmpNo, "COST_CENTRE_CODE");
                        dr[dc.ColumnName] = ValidateDataLength(sAccCode, sIndex, len);
                        break;
                    case "GLDESC":
                        dr[dc.ColumnName] = ValidateDataLength(GetGlDesc(sEmpNo, drv), sIndex, len);
                        break;
                    case "AMTDISTTC":
                        // The distributed amount excludes GST, e.g. an employer amount of 107.00
                        // and GST of 7.00 give "100.00".
                        double dAmt = drv["EMPLOYER_AMOUNT"].ToDouble() - drv["GST_AMOUNT"].ToDouble();
                        dr[dc.ColumnName] = ValidateDataLength(string.Format("{0:0.00}", dAmt), sIndex, len);
                        break;
                    case "TXAMT1TC":
                        double gstAmt = drv["GST_AMOUNT"].ToDouble();
                        dr[dc.ColumnName] = ValidateDataLength(string.Format("{0:0.00}", gstAmt), sIndex, len);
                        break;
                }
            }

            dtAllGl.Rows.Add(dr);
        }
        #endregion

        #region Tools
        /// <summary>
        /// Cuts text to iLength only when both numbers are positive, the length is not 999 and the
        /// text is longer. For example, "ABCDEFG" with start 1 and length 4 gives "ABCD", while a
        /// length of 999 or a start of 0 leaves it whole. The start index only acts as a switch and
        /// is never used as an offset.
        /// </summary>
        private string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0 && iLength != 999 && sData.Length > iLength)
            {
                return sData.Substring(0, iLength);
            }
            else
            {
                return sData;
            }
        }

        private string GetAccountCode(string sClaimCode, string sSubCode, string field)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                string filter = "MEDICAL_CODE = '" + sClaimCode + "'";
                // With no subcode, any subcode matches and the first account row found is used.
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    filter = filter + " AND SUBCODE = '" + sSubCode + "'";
                }
                DataView dv = new DataView(_ds.Tables[AccCodeTableName]);
                dv.RowFilter = filter;
                if (dv.Count > 0)
                {
                    // Only the first matching row is used; an empty claim code or no match yields
                    // an empty string.
                    return dv[0].Row[field].ToString().Trim();
                }
            }

            return string.Empty;
        }

        private string GetEmployee(string sEmpNo, string field)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(_ds.Tables[EmployeeTableName]);
                dv.RowFilter = "EMP_NO = '" + sEmpNo.Trim() + "'";
                if (dv.Count > 0)
                {
                    // Returns the named field of the first employee with that number, or an empty
                    // string.
                    return dv[0].Row[field].ToString().Trim();
                }
            }

            return string.Empty;
        }

        private string GetVendorCode(string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(_ds.Tables[VendorTableName]);
                dv.RowFilter = "EMP_NO='" + sEmpNo.Trim() + "'";
                if (dv.Count > 0)
                {
                    // Returns the first vendor code mapped to the employee, or an empty string
                    // when none is mapped.
                    return dv[0].Row["VENDOR_CODE"].ToString().Trim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the line description from the claim code. For example, BTRA gives account
        /// description, claim date "-" travel date, place and alias. Codes not listed give an empty
        /// string, and ValidateDataLength cuts the result again to the template length.
        /// </summary>
        private string GetGlDesc(string sEmpNo, DataRowView drv)
        {
            string desc = string.Empty;

            string remark = drv["REMARK"].ToString().Trim();
            string sSubCode = drv["SUBCODE"].ToString().Trim();
            string sClaimCode = drv["MEDICAL_CODE"].ToString().Trim();
            string sAccDesc = GetAccountCode(sClaimCode, sSubCode, "ACCOUNT_DESC");
            string sEmpAlias = GetEmployee(sEmpNo, "EMP_ALIAS");
            string sMedicalDate = drv["MEDICAL_DATE"].ToDateTime().ToString("dd/MM/yy");
            switch (sClaimCode)
            {
                case "BTRA":
                    string sPlace = drv["STRING4"].ToString().Trim();
                    string sTravelDate = drv["DATE2"].ToDateTime().ToString("dd/MM/yy");
                    desc = sAccDesc + " " + sMedicalDate + "-" + sTravelDate + " " + sPlace + " " + sEmpAlias;
                    break;
                case "MED":
                case "MISC":
                case "WELF":
                case "ENT":
                    desc = sAccDesc + " " + sMedicalDate + " " + sEmpAlias;
                    break;
                case "MEAL":
                    desc = remark;
                    break;
                case "GEN":
                    // Here the remark is kept to 50 characters and the alias to 10.
                    desc = (remark.Length > 50 ? remark.Substring(0, 50) : remark) + " "
                        + (sEmpAlias.Length > 10 ? sEmpAlias.Substring(0, 10) : sEmpAlias);
                    break;
                case "TRAI":
                    string sFrom = drv["STRING3"].ToString().Trim();
                    desc = (sFrom.Length > 50 ? sFrom.Substring(0, 50) : sFrom) + " "
                        + (sEmpAlias.Length > 10 ? sEmpAlias.Substring(0, 10) : sEmpAlias);
                    break;
            }

            return desc;
        }

        /// <summary>
        /// Left-pads sText with zeros up to iNo characters, e.g. (4, "7") gives "0007". Text that
        /// is already iNo long or longer is returned unchanged, because the loop then runs zero
        /// times.
        /// </summary>
        private string GenerateZero(int iNo, string sText)
        {
            string res = string.Empty;

            int iTemp = sText.Length;
            iTemp = iNo - iTemp;
            for (int i = 0; i < iTemp; i++)
            {
                res += "0";
            }

            return res + sText;
        }
        #endregion
    }
}
