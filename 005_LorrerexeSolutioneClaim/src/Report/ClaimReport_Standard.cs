/*
 * Fills a FlexCel template with claim data to produce the standard claim workbook. The constructor
 * picks a department or employee template, in detail or summary form. CreateReport opens that
 * template, calls LoadData, appends the ClaimType and TableColumn tables, trims the strings, sets
 * the header values and registers the GetDataImp, FormatImp and TrimEnd functions that the
 * template calls. LoadData, RoundValue, CopyData and GetDataImp all work on the REPORTCLAIM table,
 * so it must be present. ReportBase.ExportReport calls CreateReport and streams the result.
 */
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.eClaim.Report
{
    using System;
    using System.Data;
    using Lorrerex.eSolution.eClaim.Data;
    using FlexCel.Core;
    using FlexCel.Report;
    using Lorrerex.eSolution.eClaim.Core;
    using FlexCel.XlsAdapter;
    using System.Web;
    using Lorrerex.eSolution.Adapter;
    using DbUtil;
    using System.IO;
    using Lorrerex.eSolution.eClaim.Business;

    /// <summary>
    /// ReportProvider picks this class when the client name is exactly "standard".
    /// </summary>
    [ClaimReportAttr("standard")]
    public class ClaimReport_Standard : ReportBase
    {
        /// <summary>
        /// Type "Dep" with category "Detail" gives ./Template/{0}ClaimReport_Dep_detail.xls, and
        /// any other category gives the Summary file; CreateReport fills in {0}. A null or empty
        /// type, or any type other than Dep or Emp, leaves TemplateFileName unset, so CreateReport
        /// sets ErrorMsg.
        /// </summary>
        public ClaimReport_Standard(string sReportType, string sReportCat)
        {
            if (!string.IsNullOrEmpty(sReportType))
            {
                // sReportCat must not be null once a type is given, because it is trimmed before
                // the check.
                if (!string.IsNullOrEmpty(sReportCat.Trim()))
                {
                    switch (sReportType.Trim())
                    {
                        case "Dep":
                            {
                                // The Detail match is case-sensitive, so "detail" selects the
                                // summary template.
                                TemplateFileName = sReportCat.Trim() == "Detail" ? "./Template/{0}ClaimReport_Dep_detail.xls" : "./Template/{0}ClaimReport_Dep_Summary.xls";
                                break;
                            }
                        case "Emp":
                            {
                                TemplateFileName = sReportCat.Trim() == "Detail" ? "./Template/{0}ClaimReport_Emp_detail.xls" : "./Template/{0}ClaimReport_Emp_Summary.xls";
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Whatever GetFamily returns is rounded and returned, so it must hold REPORTCLAIM when it
        /// is not null.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect DbConn, IClaimRpt rpt)
        {
            DataSet ds = new DataSet();
            ClaimReportAdapter crAdapter = new ClaimReportAdapter();
            ds = crAdapter.GetClaimReport(ref DbConn, rpt);
            // Removing and re-adding REPORTCLAIM moves it to the end of the Tables collection,
            // keeping its name and rows.
            if (this.ReportType == ReportType.IndividualReport) //ÅÐ¶ÏÊÇ·ñÆ½°ëµ¥¶À±¨±í
            {
                DataTable dt = ds.Tables["REPORTCLAIM"];
                ds.Tables.Remove("REPORTCLAIM");
                ds.Tables.Add(dt);
            }

            // With travel requests enabled, the adapter queries the travel transaction table with
            // IsQueryTravelRequestReport set. CopyData then appends any DTREPORTCLAIM rows found
            // in ds to REPORTCLAIM.
            if (rpt.IsEnabledTravelRequest)
            {
                rpt.IsQueryTravelRequestReport = true;
                crAdapter.TableName = "CLM_TRAVEL_TRX";
                crAdapter.GetClaimReport(ref DbConn, rpt);
                CopyData(ds);
            }
            crAdapter.GetCodeDesc(ref DbConn, rpt);

            ds = crAdapter.GetFamily(ref DbConn, rpt);
            RoundValue(ref ds);

            return ds;
        }

        protected override ExcelFile CreateReport(ref DbConnect DbConn, IClaimRpt rpt)
        {
            XlsFile Xls = new XlsFile(true);
            if (!string.IsNullOrEmpty(TemplateFileName))
            {
                try
                {
                    // With LoginCompanyCode ABC this opens
                    // ./Template/ABC_ClaimReport_Emp_Summary.xls. If that throws for any reason,
                    // the catch opens the unprefixed name, and a failure there is not caught here.
                    string templateFile = string.Format(TemplateFileName, LoginCompanyCode + "_");
                    Xls.Open(HttpContext.Current.Server.MapPath(templateFile));
                }
                catch
                {
                    string templateFile = string.Format(TemplateFileName, "");
                    Xls.Open(HttpContext.Current.Server.MapPath(templateFile));
                }


                #region FlexCell×î¼Ñ×öf·¨
                try
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet dataSet = new DataSet();
                        // LoadData runs first, then the two helpers append ClaimType and
                        // TableColumn to the same set, so a single AddTable call hands every table
                        // to FlexCel. dataSet must not be null when the helpers run.
                        dataSet = LoadData(ref DbConn, rpt);
                        GetClaimTypeTable(ref DbConn, ref dataSet, rpt);
                        AddTableColumn(DbConn, ref dataSet);

                        if (dataSet != null)
                        {
                            TrimDt(ref dataSet);
                            fr.AddTable(dataSet);
                        }

                        string CompanyName = GetCompany(ref DbConn);

                        fr.SetValue("CompanyName", CompanyName);
                        fr.SetValue("ReportName", ReportName);
                        fr.SetValue("DateNow", DateTime.Now.ToString("dd-MMM-yyyy"));

                        // QueryDate is both dates as dd-MMM-yyyy joined by " To ". When a period
                        // other than All is set, it is instead the login year followed directly by
                        // the period text.
                        string time = DateFrom.ToString("dd-MMM-yyyy") + " To " + DateTo.ToString("dd-MMM-yyyy");
                        if (!string.IsNullOrEmpty(PeriodToTransfer) && PeriodToTransfer != "All")
                        {
                            time = rpt.dtLogin.Year + PeriodToTransfer;
                        }

                        fr.SetValue("QueryDate", time);
                        // GetDataImp holds the same data set, so its lookups see REPORTCLAIM
                        // already rounded and trimmed.
                        fr.SetUserFunction("GetDataImp", new GetDataImp(ref DbConn, dataSet));
                        fr.SetUserFunction("FormatImp", new FormatImp());
                        fr.SetUserFunction("TrimEnd", new TrimEndImp());
                        fr.SetValue("DepartmentTitle", GetReportTitle());

                        fr.SetValue("SortBy", SortBy);

                        fr.Run(Xls);

                        DbConn.Dispose();
                        return Xls;
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged here, and the null result makes ExportReport return
                    // false. DbConn is disposed only on the success path above.
                    Helper.Log(e.Message + " " + e.InnerException);
                    return null;
                }
                #endregion
            }
            else
            {
                ErrorMsg = "Invalid file path for template!";
                return null;
            }


        }


        /// <summary>
        /// ²»ÏÔÊ¾Ã»ÓÐÏêÏ¸µÄÀà±ð
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="dataSet"></param>
        public void GetClaimTypeTable(ref DbConnect DbConn, ref DataSet dataSet, IClaimRpt rpt)
        {
            // Builds the ClaimType table from the MED drop-down category. Its first column is
            // renamed MEDICAL_CODE to match the REPORTCLAIM key that GetDataImp filters on.
            DropDownListDataManager DdlDataMgr = new DropDownListDataManager();
            DataView dv = DdlDataMgr.GetDropDownListCat(ref DbConn, "MED", string.Empty);

            // ClaimCode must not be null. An empty value, or ALL in any case, keeps every
            // category; a list of A and B gives the filter ID in ('A','B').
            if (!string.IsNullOrEmpty(rpt.ClaimCode.Trim()) && !rpt.ClaimCode.EqualsIgnoreCase("ALL"))
            {
                dv.RowFilter = "ID in ('" + string.Join("','", rpt.ClaimCode.ToReplace().Split(',')) + "')\n";
            }

            DataTable dtClaimType = dv.ToTable();
            dtClaimType.TableName = "ClaimType";
            dtClaimType.Columns[0].ColumnName = "MEDICAL_CODE";

            dataSet.Tables.Add(dtClaimType);
        }


        /// <summary>
        /// Í¨ÓÃ»¯º¯Êý (trim ¿Õ¸ñ)
        /// </summary>
        /// <param name="ds"></param>
        public static void TrimDt(ref DataSet ds)
        {
            // Only string-typed columns are changed. Trailing whitespace is removed, and DBNull
            // cells become empty strings because their ToString is empty.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                DataTable dt = ds.Tables[i];
                if (dt != null)
                {
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        for (int t = 0; t < dt.Columns.Count; t++)
                        {
                            if (dt.Columns[t].DataType == Type.GetType("System.String"))
                            {
                                dt.Rows[k][t] = dt.Rows[k][t].ToString().TrimEnd();
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Builds TableColumn. For each template code it adds an EMPCODE row headed Employee, then
        /// one row per visible field of that code's XML definition, with its header, in column
        /// order. Codes whose XML file is missing or has no visible field add nothing. The table
        /// reaches ds only if GetAllTemplateCode returns a table. A null connection handle is
        /// opened from the session DbToken, so an HTTP context is needed.
        /// </summary>
        public static void AddTableColumn(DbConnect dbConn, ref DataSet ds)
        {
            if (dbConn.dbConn == null)
                dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            DataTable dtColumn = GetTableColumn();
            DataTable dataTable = new TemplateHelper().GetAllTemplateCode(ref dbConn);
            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataSet dsTemplate = null;
                    string filePath = PathHelper.eClaimServerMapPath + "/../XML/" + dataTable.Rows[i]["TEMPLATE_FILE"].ToString().Trim() + ".xml";
                    if ((new System.IO.FileInfo(filePath)).Exists == true)
                    {
                        dsTemplate = new DataSet();
                        dsTemplate.ReadXml(filePath);
                    }

                    if (dsTemplate != null)
                    {
                        #region Good Ok
                        DataTable dt = dsTemplate.Tables[0];
                        // ColNum is copied into an integer key so that fields sort numerically,
                        // and an empty ColNum becomes 99. For example, ColNum values 2, empty and
                        // 1 sort as 1, 2, then the empty one.
                        dt.Columns.Add("Int_ColNum", typeof(System.Int32));
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr["Int_ColNum"] = (!string.IsNullOrEmpty(dr["ColNum"].ToString()) ? dr["ColNum"].ToInt() : 99);
                        }
                        DataView dv = new DataView(dt) { RowFilter = "ViewFolder ='true' ", Sort = "Int_ColNum" };

                        if (dv.Count > 0)
                        {
                            #region ¹Ì¶¨Ç°Á½¸öÓòÎª¹Ì¶¨µÄÔ±¹¤ÐÕÃû(¹¤ºÅ)                                  
                            DataRow dr = dtColumn.NewRow();
                            dr["ColumnName"] = "EMPCODE";
                            dr["HeaderText"] = "Employee";
                            dr["ClaimType"] = dataTable.Rows[i]["CODE"].ToString().Trim();
                            dtColumn.Rows.Add(dr);
                            #endregion


                            for (int k = 0; k < dv.Count; k++)
                            {
                                DataRow dr1 = dtColumn.NewRow();
                                dr1["ColumnName"] = dv[k].Row["UseField"].ToString().Trim();
                                dr1["HeaderText"] = dv[k].Row["HeaderText"].ToString().Trim();
                                dr1["ClaimType"] = dataTable.Rows[i]["CODE"].ToString().Trim();
                                dtColumn.Rows.Add(dr1);
                            }
                        }
                        #endregion
                    }

                }

                ds.Tables.Add(dtColumn);
            }
        }

        /// <summary>
        /// Returns an empty TableColumn schema of three string columns, which AddTableColumn fills.
        /// </summary>
        public static DataTable GetTableColumn()
        {
            DataTable dataTable = new DataTable();
            DataColumn dataColumn = new DataColumn("ColumnName", typeof(System.String));
            DataColumn dataColumn2 = new DataColumn("HeaderText", typeof(System.String));
            DataColumn dataColumn1 = new DataColumn("ClaimType", typeof(System.String));

            dataTable.Columns.Add(dataColumn);
            dataTable.Columns.Add(dataColumn2);
            dataTable.Columns.Add(dataColumn1);
            dataTable.TableName = "TableColumn";
            return dataTable;
        }

        /// <summary>
        /// »ùÓÚÒ»Î»Ð¡Êý×öËÄÉáÎåÈë
        /// </summary>
        /// <param name="ds"></param>
        public static void RoundValue(ref DataSet ds)
        {
            // A non-null ds without REPORTCLAIM fails here. Math.Round rounds halves to even, so
            // 2.125 becomes 2.12 and 2.375 becomes 2.38.
            if (ds != null)
            {
                foreach (DataRow item in ds.Tables["REPORTCLAIM"].Rows)
                {
                    item["EMPLOYER_AMOUNT"] = Math.Round(item["EMPLOYER_AMOUNT"].ToDouble(), 2);
                }
            }
        }


        /// <summary>
        /// Template function that returns one REPORTCLAIM field, found by medical code and record
        /// id and formatted by field name. The constructor loads the trimmed sub-claim list once
        /// for SUBCODE lookups.
        /// </summary>
        class GetDataImp : FlexCel.Report.TFlexCelUserFunction
        {

            private DataSet ds = null;
            private DataTable dtSubClaim;
            public GetDataImp(ref DbConnect dbConn, DataSet dsParam)
            {
                ds = dsParam;
                SubClaimAdapter subclmadap = new SubClaimAdapter();
                dtSubClaim = subclmadap.GetSubClaim(ref dbConn, null, null);
                Helper.TrimDt(dtSubClaim);
            }

            public override object Evaluate(object[] parameters)
            {
                // The arguments are field name, medical code, record id and an optional sub-claim
                // code. Fewer than three arguments throws, and the field name is upper-cased.
                string FieldName = parameters[0].ToString().ToUpper().Trim();
                string MedicalCode = parameters[1].ToString().Trim();
                string RecID = parameters[2].ToString().Trim();
                string SubClaimCode = parameters.Length > 3 ? parameters[3].ToString().Trim() : string.Empty;

                object val = null;

                string sSql = "MEDICAL_CODE ='" + MedicalCode.Trim() + "' AND REC_ID = '" + RecID.Trim() + "' ";

                // Only the first matching row is used; with no match the result is null.
                DataRow[] rows = ds.Tables["REPORTCLAIM"].Select(sSql);

                if (rows.Length > 0)
                {
                    // Branches test substrings in order. Any name containing EMPCODE yields the
                    // row's EMP_NAME [EMPCODE], and a name such as AMOUNT_DATE is formatted as a
                    // date.
                    if (FieldName.Contains("EMPCODE"))
                    {
                        val = rows[0]["EMP_NAME"].ToString().Trim() + " [" + rows[0]["EMPCODE"].ToString().Trim() + "]";
                    }
                    else if (FieldName.Contains("DATE"))
                    {
                        val = rows[0][FieldName].ToDateTime().ToString("dd-MMM-yyyy");
                    }
                    else if ((FieldName.Contains("CURRENCY") && FieldName != "CURRENCY_CODE") || FieldName.Contains("AMOUNT") || FieldName.Contains("GST"))
                    {
                        // CURRENCY_CODE falls through to plain text, while other currency, amount
                        // and GST fields return doubles rounded to two places.
                        val = Math.Round(rows[0][FieldName].ToDouble(), 2);
                    }
                    else if (FieldName.Contains("EXG_RATE"))
                    {
                        val = rows[0][FieldName].ToString().Trim();
                    }
                    else if (FieldName == "SUBCODE")
                    {
                        // Ê×ÏÈ²éÑ¯±¨±íÁÙÊ±±í¸´ÖÆÏÂÀ´µÄÁÙÊ±Êý¾Ý
                        // ¹ÊµÄÔ­Òò£ºÒ²ÐíÊý¾Ý¿âÔ­Ê¼Êý¾Ýonhold£¬²é²»µ½¸Ã¼ÇÂ¼
                        DataRow[] resultRows = dtSubClaim.Select("CODE = '" + SubClaimCode + "'");
                        // The code comes from the fourth argument, not from the row, and an
                        // unknown code leaves null.
                        if (resultRows.Length > 0)
                        {
                            val = resultRows[0]["DESC"].ToString().Trim();
                        }
                    }
                    else
                    {
                        val = rows[0][FieldName].ToString().Trim();
                    }
                }


                return val;
            }


        }


        /// <summary>
        /// Formats the value in the first argument according to the field name in the second. A
        /// null argument or an empty value gives null. Amount-like names give doubles rounded to
        /// two places, and EXG_RATE names give text with seven decimals, so 1.5 becomes 1.5000000
        /// in a culture with a decimal point. Anything else comes back as trimmed text.
        /// </summary>
        protected class FormatImp : FlexCel.Report.TFlexCelUserFunction
        {
            public FormatImp()
            {
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && parameters[1] != null)
                {
                    if (!string.IsNullOrEmpty(parameters[0].ToString()))
                    {
                        string sTemp = parameters[1].ToString().ToUpper().Trim();

                        if ((sTemp.Contains("CURRENCY") && sTemp != "CURRENCY_CODE") || sTemp.Contains("AMOUNT") || sTemp.Contains("GST") || sTemp.Equals("EMPLOYER_AMOUNT"))
                        {
                            return Math.Round(parameters[0].ToDouble(), 2);
                        }
                        else if (sTemp.ToUpperInvariant().Contains("EXG_RATE"))
                        {
                            return parameters[0].ToDouble().ToString("#0.0000000");
                        }
                        else
                        {
                            return parameters[0].ToString().Trim();
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Copies each DTREPORTCLAIM row into a new REPORTCLAIM row, taking every shared column
        /// except ID. AddTravelColumn runs first so the travel fields exist. REPORTCLAIM must be
        /// present whenever ds has tables.
        /// </summary>
        protected void CopyData(DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                AddTravelColumn(ref ds);
                DataTable dtTravel = ds.Tables["DTREPORTCLAIM"];
                DataTable dtReportClaim = ds.Tables["REPORTCLAIM"];
                if (dtTravel != null && dtTravel.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtTravel.Rows)
                    {
                        DataRow drData = dtReportClaim.NewRow();
                        foreach (DataColumn dc in dtTravel.Columns)
                        {
                            if (!dc.ColumnName.Equals("ID") && dtReportClaim.Columns.Contains(dc.ColumnName))
                                drData[dc.ColumnName] = dr[dc.ColumnName];
                        }
                        ds.Tables["REPORTCLAIM"].Rows.Add(drData);
                    }
                }
            }
        }
        /// <summary>
        /// Travel field keys missing from REPORTCLAIM are added as string columns, which is the
        /// type Columns.Add gives a bare name. AcceptChanges then commits pending row changes in
        /// that table.
        /// </summary>
        public void AddTravelColumn(ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtReportClaim = ds.Tables["REPORTCLAIM"];
                foreach (var item in eClaimResources.GetTravelRequestField)
                {
                    if (!dtReportClaim.Columns.Contains(item.Key))
                        dtReportClaim.Columns.Add(item.Key);
                }
                dtReportClaim.AcceptChanges();
            }
        }
    }
}
