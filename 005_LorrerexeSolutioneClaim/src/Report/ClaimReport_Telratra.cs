/*
 * Builds an alternate claim layout through FlexCel. The constructor picks a department or employee
 * template, and LoadData fetches the claim data. CreateReport opens the template directly, trims
 * the tables and runs the report with ReportName and DepartmentTitle as its only set values.
 * Unlike the standard report, this one has no company-specific template, travel merge or rounding
 * step, and exceptions are not caught here. The static helpers and the two user-function classes
 * follow the same patterns as the standard report, with narrower filters and output.
 */
namespace Lorrerex.eSolution.eClaim.Report
{
    using System;
    using System.Data;
    using FlexCel.Core;
    using FlexCel.Report;
    using FlexCel.XlsAdapter;
    using System.IO;
    using System.Web;
    using DbUtil;
    using Lorrerex.eSolution.eClaim.Core;

    /// <summary>
    /// The attribute name is what ReportProvider matches against the client name, so it must stay
    /// exactly "telratra" for this layout to be picked.
    /// </summary>
    [ClaimReportAttr("telratra")]
    public class ClaimReport_Telratra : ReportBase
    {
        /// <summary>
        /// Any non-empty report type other than Dep, compared case-insensitively, selects the
        /// employee template. A null or empty type leaves TemplateFileName unset, so CreateReport
        /// sets ErrorMsg and returns null.
        /// </summary>
        public ClaimReport_Telratra(string sReportType, string sReportCat)
        {
            
            if (!string.IsNullOrEmpty(sReportType))
            {
                if (sReportType.EqualsIgnoreCase("Dep"))
                {
                    TemplateFileName = "./Template/ClaimReport_Dep_Telratra.template.xls";
                }
                else
                {
                    TemplateFileName = "./Template/ClaimReport_Emp_Telratra.template.xls";
                }
            }
        }

        /// <summary>
        /// ²Ó¼Ò¸¹
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        protected override DataSet LoadData(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // Returns the adapter's data set unchanged, except that for individual reports
            // REPORTCLAIM is moved to the end of the Tables collection by removing and re-adding
            // it.
            DataSet ds = new DataSet();
            ClaimReportAdapter crAdapter = new ClaimReportAdapter();
            ds = crAdapter.GetClaimReport(ref dbConn, rpt);
            if (this.ReportType == ReportType.IndividualReport)
            {
                DataTable dt = ds.Tables["REPORTCLAIM"];
                ds.Tables.Remove("REPORTCLAIM");
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>
        /// create report
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="rpt"></param>
        /// <returns></returns>
        protected override ExcelFile CreateReport(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // The template path is used exactly as the constructor set it, with no placeholder. An
            // error while opening it propagates to the caller, because nothing here catches it.
            XlsFile xls = new XlsFile(true);
            string templateFile = TemplateFileName;
            if (!string.IsNullOrEmpty(templateFile))
            {
                xls.Open(HttpContext.Current.Server.MapPath(templateFile));
                #region FlexCell×î¼Ñ×öf·¨
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet dataSet = new DataSet();
                    dataSet = LoadData(ref dbConn, rpt);

                    if (dataSet != null)
                    {
                        TrimDt(ref dataSet);
                        fr.AddTable(dataSet);
                    }

                    fr.SetValue("ReportName", ReportName);

                    // Department reports get a label for DepartmentTitle and individual reports
                    // get empty text. Other report types leave it unset.
                    if (this.ReportType == ReportType.DepartmentReport)
                    {
                        fr.SetValue("DepartmentTitle", "Department :");
                    }
                    else if (ReportType == ReportType.IndividualReport)
                    {
                        fr.SetValue("DepartmentTitle", "");
                    }

                    fr.Run(xls);
                }
                #endregion
                return xls;
            }
            else
            {
                ErrorMsg = "Invalid file path for template!";
                return null;
            }

        }


        /// <summary>
        /// Í¨ÓÃ»¯º¯Êý (trim ¿Õ¸ñ)
        /// </summary>
        /// <param name="ds"></param>
        public static void TrimDt(ref DataSet ds)
        {
            // Does the same trimming as the standard report: every string cell in every table
            // loses trailing whitespace, and DBNull cells become empty strings.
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
        /// Lists, per claim type code, the template fields that are both editable and visible,
        /// without headers or an EMPCODE row. The dbConn argument is replaced by a new connection
        /// opened from the session DbToken. Because the parameter is not passed by ref, the
        /// caller's connection is left as it was.
        /// </summary>
        public static void AddTableColumn(DbConnect dbConn, ref DataSet ds)
        {

            dbConn = new DbConnect();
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

                        // No Sort is set, so the fields keep the row order of the XML file.
                        DataView dv = dsTemplate.Tables[0].DefaultView;
                        dv.RowFilter = "EditForm = 'true' and ViewFolder ='true' ";
                        if (dv.Count > 0)
                        {
                            for (int k = 0; k < dv.Count; k++)
                            {
                                DataRow dr = dtColumn.NewRow();
                                dr["ColumnName"] = dv[k].Row["UseField"].ToString().Trim();
                                dr["ClaimType"] = dataTable.Rows[i]["CODE"].ToString().Trim();
                                dtColumn.Rows.Add(dr);
                            }
                        }

                    }

                }

                ds.Tables.Add(dtColumn);
            }
        }

        /// <summary>
        /// Returns an empty TableColumn table with the string columns ColumnName and ClaimType.
        /// </summary>
        public static DataTable GetTableColumn()
        {
            DataTable dataTable = new DataTable();
            DataColumn dataColumn = new DataColumn("ColumnName", typeof(System.String));
            DataColumn dataColumn1 = new DataColumn("ClaimType", typeof(System.String));

            dataTable.Columns.Add(dataColumn);
            dataTable.Columns.Add(dataColumn1);
            dataTable.TableName = "TableColumn";
            return dataTable;
        }


        /// <summary>
        /// Template function that returns a REPORTCLAIM field, named as written in the first
        /// argument, from the first row whose MEDICAL_CODE matches the second. With no match it
        /// returns an empty string rather than null.
        /// </summary>
        class GetDataImp : FlexCel.Report.TFlexCelUserFunction
        {

            private readonly DataSet ds = null;

            public GetDataImp(DataSet dsParam)
            {
                ds = dsParam;
            }

            public override object Evaluate(object[] parameters)
            {
                string FieldName = parameters[0].ToString().Trim();
                string MedicalCode = parameters[1].ToString().Trim();

                string val = "";
                string sSql = "MEDICAL_CODE ='" + MedicalCode + "' ";
                DataRow[] rows = ds.Tables["REPORTCLAIM"].Select(sSql);

                if (rows.Length > 0)
                {
                    val = rows[0][FieldName].ToString().Trim();
                }

                return val;
            }
        }


        /// <summary>
        /// Applies the same rules as the standard FormatImp. A null or empty value gives null.
        /// Amount, GST and currency fields other than CURRENCY_CODE become doubles rounded to two
        /// places, EXG_RATE fields become seven-decimal text, and everything else is trimmed text.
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


    }




}
