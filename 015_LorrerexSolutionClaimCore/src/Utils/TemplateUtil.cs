/*
 * Reads claim screen templates stored as XML and derives column lists, header metadata and
 * field-type checks from them. A template file loads into a DataSet whose Template table holds one
 * row per column, with fields such as UseField, HeaderText, Align, ViewFolder, SumTotal and
 * ColNum, and whose TemplateInfo table holds a UniqueKey. Lookups map a bare name to a file under
 * AppPathUtil.TemplateXmlPath and load it through XmlUtil.GetXml, which yields null for a missing
 * file. ProcessTemplateXml edits a template file in place, while the Is...Field methods classify a
 * column purely by its name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public static class TemplateUtil
    {
        /// <summary>
        /// This function will return TemplateInfo Xml Value
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static TemplateInfo GetTemplateInfo(string fileName)
        {
            var templateInfo = new TemplateInfo();
            var dt = GetTemplateTable(fileName);

            if (dt != null)
            {
                // Only rows with ViewFolder true contribute, so Header, Column and Alignment stay
                // parallel by index; FooterCal only gets the UseField of SumTotal rows and is not
                // parallel to them.
                foreach (var dr in dt.Rows.Cast<DataRow>().Where(row => row["ViewFolder"].ToBoolean()))
                {
                    templateInfo.Header.Add(dr["HeaderText"].ToString().Trim());
                    templateInfo.Column.Add(dr["UseField"].ToString().Trim());
                    templateInfo.Alignment.Add(dr["Align"].ToString().Trim());
                    if (dr["SumTotal"].ToBoolean()) templateInfo.FooterCal.Add(dr["UseField"].ToString().Trim());
                }
            }
            return templateInfo;
        }


        public static DataSet GetXmlTemplateSet(string filePath)
        {
            // filePath is a bare template name; ".xml" is appended and the folder prefixed.
            var fileName = AppPathUtil.TemplateXmlPath + filePath + ".xml";
            return XmlUtil.GetXml(fileName);
        }


        public static DataTable GetXmlTemplateTable(this string filePath)
        {
            var ds = GetXmlTemplateSet(filePath);
            // Null when the file is missing; a set without a Template table also yields null
            // through the name indexer.
            return ds != null && ds.Tables.Count > 0 ? ds.Tables["Template"] : null;
        }


        public static DataView GetXmlTemplateView(string filePath)
        {
            var dt = GetXmlTemplateTable(filePath);
            return dt != null ? new DataView(dt) : null;
        }


        public static DataSet GetReportTemplateSet(string filePath)
        {
            // The report template path ends in ".xls" but is still loaded as an XML DataSet.
            var fileName = AppPathUtil.TemplateReportPath + filePath + ".xls";
            return XmlUtil.GetXml(fileName);
        }


        public static DataTable GetTemplateTable(string fileName)
        {
            var dt = GetXmlTemplateTable(fileName);
            // Rows come back ordered by the numeric ColNumInt column that TemplateDv adds, so the
            // template file must exist for the view to be non-null.
            return DataUtil.TemplateDv(dt, "ColNumInt").ToTable();
        }




        public static DataTable GetReportTemplateTable(string filePath)
        {
            // Takes the first table of the report set, whatever its name.
            return GetReportTemplateSet(filePath).Tables[0];
        }


        public static DataView GetReportTemplateView(string filePath)
        {
            return new DataView(GetReportTemplateTable(filePath));
        }


        public static List<string> GetSystemColumns()
        {
            // Reads DefaultTemplate.xml directly and returns every row's UseField untrimmed,
            // including blank ones.
            var fileName = AppPathUtil.TemplateXmlPath + "DefaultTemplate.xml";
            var ds = new DataSet();
            ds.ReadXml(fileName);
            var templateDt = ds.Tables["Template"];
            var columnList = new List<string>();
            if (templateDt != null && templateDt.Rows.Count > 0)
            {
                columnList.AddRange(templateDt.Rows.Cast<DataRow>().Select(dr => dr["UseField"].ToString()));
            }
            return columnList;
        }


        public static List<string> GetTableColumns(DataTable dt)
        {
            var columnList = new List<string>();
            // A table with columns but no rows returns null, not its column names.
            if (dt != null && dt.Rows.Count > 0)
            {
                columnList.AddRange(from DataColumn dc in dt.Columns select dc.ColumnName);
                return columnList;
            }
            return null;
        }


        public static List<string> GetColumns(string filePath, bool isTravelRequest)
        {
            var columnList = new List<string>();
            var dt = GetXmlTemplateTable(filePath);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Blank UseField entries are skipped, and the others are trimmed and upper-cased
                // before ListUtil.GetClaimColumns adjusts the list for the travel-request flag.
                columnList.AddRange(from DataRow dr in dt.Rows where !string.IsNullOrEmpty(dr["UseField"].ToTrim()) select dr["UseField"].ToTrimUp());
            }

            columnList = ListUtil.GetClaimColumns(columnList, isTravelRequest);

            return columnList;
        }


        public static List<string> GetColumnsTravelExpense(string filePath, bool isTravelRequest)
        {
            var columnList = new List<string>();
            var dt = GetXmlTemplateTable(filePath);
            if (dt != null && dt.Rows.Count > 0)
            {
                columnList.AddRange(from DataRow dr in dt.Rows where !string.IsNullOrEmpty(dr["UseField"].ToTrim()) select dr["UseField"].ToTrimUp());
            }

            // SUBCODE is always present before the claim columns are applied; the check is exact
            // but runs on upper-cased names.
            if (!columnList.Contains("SUBCODE")) columnList.Add("SUBCODE");
            columnList = ListUtil.GetClaimColumns(columnList, isTravelRequest);

            return columnList;
        }


        /// <summary>
        /// this function is to get the unique key by filepath provided
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetUniqueKey(string filePath)
        {
            // Returns the trimmed UniqueKey of the first TemplateInfo row, or an empty string when
            // the file is missing or has no such row.
            var ds = GetXmlTemplateSet(filePath);
            if (ds != null && ds.Tables.Count > 0)
            {
                var dt = ds.Tables["TemplateInfo"];
                if (dt.Rows.Count > 0) return dt.Rows[0]["UniqueKey"].ToTrim();
            }
            return string.Empty;
        }



        /// <summary>
        /// This function will process template file and save it to new value
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="companyCode"></param>
        /// <param name="claimCode"></param>
        /// <param name="withGst"></param>
        /// <param name="withSubClaim"></param>
        public static void ProcessTemplateXml(string filePath, string companyCode, string claimCode, bool withGst, bool withSubClaim)
        {
            // Stamps the TemplateInfo node's first child with "<company>_<claim>", e.g. "C1_MED".
            // It then deletes the GST_AMOUNT node when withGst is false and the SUBCODE node when
            // withSubClaim is false. It saves after each change, and after each removal it
            // recurses on the saved file with that flag now false. The file must exist and have a
            // Templates root.
            var doc = XmlUtil.GetXmlDoc(filePath);

            var nodes = doc.SelectSingleNode("Templates").ChildNodes;

            if (nodes.Count > 0)
            {
                foreach (var node in nodes.Cast<XmlNode>().Where(node => node != null))
                {
                    switch (node.Name)
                    {
                        case "TemplateInfo":
                            var xn = node.ChildNodes.Item(0);
                            if (xn != null) xn.InnerText = companyCode + "_" + claimCode;
                            doc.Save(filePath);
                            break;
                        default:
                            // Comment nodes are skipped before reading UseField, and every other
                            // child must contain a UseField element.
                            if (node.NodeType == XmlNodeType.Comment) break;
                            var field = node["UseField"].InnerText.Trim();
                            if (!withGst && field == "GST_AMOUNT")
                            {
                                // Removal goes through doc.ChildNodes[1], so Templates must be the
                                // document's second top-level node, as when an XML declaration
                                // precedes it.
                                doc.ChildNodes[1].RemoveChild(node);
                                doc.Save(filePath);
                                ProcessTemplateXml(filePath, companyCode, claimCode, false, withSubClaim);
                            }

                            if (!withSubClaim && field == "SUBCODE")
                            {
                                doc.ChildNodes[1].RemoveChild(node);
                                doc.Save(filePath);
                                ProcessTemplateXml(filePath, companyCode, claimCode, withGst, false);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This function will reset the Id in xml file template
        /// </summary>
        /// <param name="nodes"></param>
        public static void ReIndexId(XmlNodeList nodes)
        {
            // Sets an Id attribute counting from 1 in document order on every node except
            // TemplateInfo, matched case-insensitively, and comments, matched exactly. For
            // TemplateInfo, a comment, A and B, node A gets Id 1 and B gets Id 2; appending an
            // attribute with an existing name replaces it.
            if (nodes.Count > 0)
            {
                var indx = 1;
                foreach (XmlNode node in nodes)
                {
                    if (node.LocalName.Trim().ToUpper() != "TEMPLATEINFO" && node.LocalName != "#comment")
                    {
                        var attr = node.OwnerDocument.CreateAttribute("Id");
                        attr.Value = indx.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        node.Attributes.Append(attr);
                        indx++;
                    }
                }
            }
        }


        /// <summary>
        /// A method to determine whether is Number field or Currency field in template field
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool IsNumberField(string field)
        {
            // The listed names match ignoring case, but the final substring checks are
            // case-sensitive. So "TOTAL_AMOUNT" and "CURRENCY_RATE" are numeric, "CURRENCY_CODE"
            // is not, and a lower-case "amount" matches no substring check.
            var isNumber = field.Equals("CLAIM_APPROVED", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("CO_PAYMENT", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("TRANSFER_TO_PAYROLL", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("IS_ALLOWANCE", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("IS_COPIED", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("BOOLEAN1", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("BOOLEAN2", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("BOOLEAN3", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("EMPLOYER_PERCENT", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("EMPLOYEE_PERCENT", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("BNO", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("SORT_NO", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C1", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C2", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C3", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C4", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C5", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("C6", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("DAYFREQ", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("OTTYPE", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("OTHOUR", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("HRFREQ", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("OTTYPE1", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("HRFREQ1", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("DEDUCTMSA", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("MC_DAYS", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("CASH_ADVANCE", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("DIEM", StringComparison.CurrentCultureIgnoreCase) ||
                                 field.Equals("RECEIPT_AMOUNT", StringComparison.CurrentCultureIgnoreCase) ||
                                 (field.Contains("CURRENCY") && !field.Equals("CURRENCY_CODE", StringComparison.CurrentCultureIgnoreCase)) || field.Contains("AMOUNT") || field.Contains("AMT");

            return isNumber;
        }


        public static bool IsDateField(string field)
        {
            // Case-sensitive substring test, so any name containing "DATE" or "DOB" counts.
            var isDate = field.Contains("DATE") || field.Contains("DOB");
            return isDate;
        }


        public static bool IsTimeField(string field)
        {
            var isTime = field.Contains("TIME");
            return isTime;
        }


        public static bool IsCurrencyField(string field)
        {
            // Equivalent to: contains DEBIT, CREDIT or AMOUNT; or contains CURRENCY and is not
            // exactly CURRENCY_CODE; or equals CASH_ADVANCE. So "CREDIT_LIMIT" is true and
            // "CURRENCY_CODE" is false.
            var isCurrency = !(!field.Contains("DEBIT") && !field.Contains("CREDIT") && !field.Contains("AMOUNT") &&
                                (!field.Contains("CURRENCY") || field.Equals("CURRENCY_CODE"))) || field.Equals("CASH_ADVANCE");

            return isCurrency;
        }


        public static bool IsFileUploadField(string field)
        {
            var isFileUpload = field.Contains("FILE");
            return isFileUpload;
        }


        public static bool IsExchangeRateField(string field)
        {
            // Exact, case-sensitive match; "exchange_rate" returns false here, though
            // IsNumberField accepts it.
            var isExchangeRate = field.Equals("EXCHANGE_RATE");
            return isExchangeRate;
        }


        public static bool IsSubClaimField(string field)
        {
            var isSubClaim = field.Equals("SUBCODE");
            return isSubClaim;
        }

    }

    /// <summary>
    /// Column metadata collected by GetTemplateInfo; the constructor starts every list empty so
    /// entries can be added without null checks.
    /// </summary>
    public class TemplateInfo
    {
        public List<string> Header { get; set; }

        public List<string> Column { get; set; }

        public List<string> Alignment { get; set; }

        public List<string> FooterCal { get; set; }

        public TemplateInfo()
        {
            Header = new List<string>();
            Column = new List<string>();
            Alignment = new List<string>();
            FooterCal = new List<string>();
        }
    }
}
