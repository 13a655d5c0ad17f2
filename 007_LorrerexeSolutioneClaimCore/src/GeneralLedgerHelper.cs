/*
 * Static helpers that build general ledger rows from claim data using a GL template XML file, an
 * account-code table, a vendor table and an approval table. ProcessGroupingColumn creates one
 * output row per account-grouping row and fills each template column in one of three ways:
 * BindGlAccount for "OTHER" columns, a direct copy from the claim row, or a formatted value from
 * ProcessFormatFunctions. Account rows are found with DataView filters, either by ACCOUNT_CODE or
 * by the MEDICAL_CODE/SUBCODE/FIELD filter that GetFilterString builds. The template path comes
 * from PathHelper.AssembleTemplatePath("GL"). Document-type lookups depend on the shared
 * EClaimSession.GlCompanyCode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class GeneralLedgerHelper
    {
        /// <summary>
        /// Adds iCurrentRecNum to the number read from the text after the first colon. That text
        /// passes through RemoveAllSpecialCharacters and ToInt first. If the piece reads as 1000
        /// and iCurrentRecNum is 3, the result is 1003. A formula with no colon makes Split return
        /// one element, so the index [1] throws IndexOutOfRangeException.
        /// </summary>
        public static int ComputeRunningNumber(string sFormula, int iCurrentRecNum)
        {
            int formulaNum = sFormula.Split(':')[1].RemoveAllSpecialCharacters().ToInt();
            return formulaNum + iCurrentRecNum;
        }

        /// <summary>
        /// Builds a RowFilter expression that narrows dtAcctCode from MEDICAL_CODE, to the SUBCODE
        /// when the account table has that pair with a non-empty SUBCODE, and then to the first
        /// match's FIELD. For example, code "A1", subcode "S2" and a matching row whose FIELD is
        /// "AMT" give "MEDICAL_CODE = 'A1' AND SUBCODE = 'S2' AND FIELD ='AMT'". An empty medical
        /// code returns "MEDICAL_CODE = ''" with no lookups.
        /// </summary>
        public static string GetFilterString(DataRow drData, DataTable dtAcctCode)
        {
            var sCode = drData["MEDICAL_CODE"].ToString().Trim();
            var sSubCode = drData["SUBCODE"].ToString().Trim();
            string sFilter = "MEDICAL_CODE = '" + sCode + "'";
            if (!string.IsNullOrEmpty(sCode))
            {
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    DataView dvSubcode = new DataView(dtAcctCode);
                    string sSubCodeFilter = "MEDICAL_CODE = '" + sCode + "' AND SUBCODE = '" + sSubCode + "'";
                    dvSubcode.RowFilter = sSubCodeFilter;
                    if (dvSubcode.Count > 0 && !string.IsNullOrEmpty(dvSubcode[0]["SUBCODE"].ToString().Trim()))
                    {
                        sFilter += " AND SUBCODE = '" + sSubCode + "'";
                    }
                }

                // The FIELD clause is taken from the first row that matches the filter built so
                // far, so it can only narrow the set down to that row's FIELD group.
                DataView dvFilter = new DataView(dtAcctCode) { RowFilter = sFilter };
                if (dvFilter.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dvFilter[0]["FIELD"].ToString().Trim()))
                    {
                        sFilter += " AND FIELD ='" + dvFilter[0]["FIELD"].ToString().Trim() + "'";
                    }
                }
            }
            return sFilter;
        }

        /// <summary>
        /// Reads the Sorting value from the first row of the Settings table in the GL template. It
        /// returns an empty string when the file has no tables or no Settings rows. ReadXml throws
        /// if the file is absent, which IsGlFileExists can check beforehand.
        /// </summary>
        public static string GetSortingFields()
        {
            var gl = new DataSet();
            gl.ReadXml(PathHelper.AssembleTemplatePath("GL"));
            if (gl.Tables.Count > 0)
            {
                DataTable settingDT = gl.Tables["Settings"];
                if (settingDT != null && settingDT.Rows.Count > 0)
                {
                    return settingDT.Rows[0]["Sorting"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs only when sFormat contains both braces; otherwise the row is left untouched. The
        /// format is split on '+' and the pieces are joined. Pieces containing "{RN:" become
        /// ComputeRunningNumber results. Other pieces have their leading spaces, quotes and braces
        /// removed, but trailing spaces stay. So "\"JV\"+{RN:1000}" with record 3 gives "JV1003" if
        /// the RN piece reads as 1000. The result is written to sField, or to sHeaderText when
        /// sField is empty.
        /// </summary>
        public static void ProcessFormatFunctions(DataRow drs, string sField, string sHeaderText, string sFormat, int iCurrentRecordNum)
        {
            string sColName = !string.IsNullOrEmpty(sField) ? sField : sHeaderText;
            if (sFormat.Contains("{") && sFormat.Contains("}"))
            {
                string[] arrayFunctions = sFormat.Split('+');
                string sValue = string.Empty;
                foreach (string function in arrayFunctions)
                {
                    if (function.IndexOf("{RN:", StringComparison.Ordinal) > -1)
                    {
                        sValue += ComputeRunningNumber(function, iCurrentRecordNum);
                    }
                    else
                    {
                        sValue += function.TrimStart().Replace("\"", "").Replace("{", "").Replace("}", "");
                    }
                }
                drs[sColName] = sValue;
            }
        }

        /// <summary>
        /// Copies the sField column of the first matching account row into drNewData[sField]. It
        /// matches by ACCOUNT_CODE when sAccountCode is given, or by GetFilterString otherwise.
        /// With no match, drNewData is left unchanged.
        /// </summary>
        public static void GetGlAccountDesc(DataTable dtAcctCode, DataRow drData, string sField, DataRow drNewData, string sAccountCode)
        {
            var dvNewFilter = new DataView(dtAcctCode);
            if (string.IsNullOrEmpty(sAccountCode))
            {
                dvNewFilter.RowFilter = GetFilterString(drData, dtAcctCode);
            }
            else
            {
                dvNewFilter.RowFilter = "ACCOUNT_CODE = '" + sAccountCode + "'";
            }

            if (dvNewFilter.Count > 0)
            {
                drNewData[sField] = dvNewFilter[0][sField].ToString().Trim();
            }
        }

        /// <summary>
        /// Replaces drs with one new row per row of dvGroupFilter, but only when the view is
        /// non-empty; otherwise the caller's array is kept. The rows come from dtFinalData.NewRow
        /// and are not added to the table, so the caller must add them. Each row gets EMP_NO from
        /// EMPCODE and then one value per template row.
        /// </summary>
        public static void ProcessGroupingColumn(DataView dvGroupFilter, ref DataRow[] drs, DataTable dtFinalData, DataRow drData, DataTable dtTemplate, DataTable dtAcctCode, DataTable dtVendorCode, DataTable dtApproval, ref int iCurrentRecordNum)
        {
            if (dvGroupFilter.Count > 0)
            {
                drs = new DataRow[dvGroupFilter.Count];

                // ToTable copies the filtered rows, so the ACCOUNT_CODE and FIELD of grouping row
                // i are read by index.
                var dt = dvGroupFilter.ToTable();
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        drs[i] = dtFinalData.NewRow();
                        drs[i]["EMP_NO"] = drData["EMPCODE"];
                        for (int j = 0; j < dtTemplate.Rows.Count; j++)
                        {
                            string sNewField = dtTemplate.Rows[j]["FIELD"].ToString().Trim();
                            string sNewHeaderText = dtTemplate.Rows[j]["HEADER_TEXT"].ToString().Trim();
                            string sNewFormat = dtTemplate.Rows[j]["FORMAT"].ToString().Trim();
                            string sNewAccCode = dt.Rows[i]["ACCOUNT_CODE"].ToString().Trim();
                            string sNewGetFieldName = dt.Rows[i]["FIELD"].ToString().Trim();
                            string sCurrentTableName = dtTemplate.Rows[j]["TABLENAME"].ToString().Trim();

                            // "OTHER" template columns are computed by BindGlAccount from this
                            // grouping row's account code and FIELD. Every other column is copied
                            // by the same name from the claim row.
                            if (sCurrentTableName.Trim().Equals("OTHER", StringComparison.CurrentCultureIgnoreCase))
                            {
                                BindGlAccount(sNewField, drData, ref drs[i], dtAcctCode, dtVendorCode, dtApproval, sNewAccCode, sNewGetFieldName);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(sNewField))
                                {
                                    drs[i][sNewField] = drData[sNewField].ToString().Trim();
                                }
                                else
                                {
                                    // This branch is reached only with an empty FIELD, so the
                                    // formatted value lands in the HEADER_TEXT column. The running
                                    // number uses iCurrentRecordNum + 1; the counter itself is not
                                    // changed here.
                                    ProcessFormatFunctions(drs[i], sNewField, sNewHeaderText, sNewFormat, (iCurrentRecordNum + 1));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills drNewData according to the name in sField. The separate if blocks are tested in
        /// turn and only the matching ones write. Only ACCOUNT_CODE, ACCOUNT_CODE_DESC, DEBIT,
        /// CREDIT, VENDOR_CODE, CURRENT_DATE and names containing "SUP_" do anything. For any other
        /// name, drNewData is left as it is.
        /// </summary>
        public static void BindGlAccount(string sField, DataRow drData, ref DataRow drNewData, DataTable dtAcctCode, DataTable dtVendorCode, DataTable dtApproval, string sAccountCode, string sGetFieldName)
        {
            if (sField.EqualsIgnoreCase("ACCOUNT_CODE") || sField.EqualsIgnoreCase("ACCOUNT_CODE_DESC"))
            {
                if (string.IsNullOrEmpty(sAccountCode))
                {
                    GetGlAccountDesc(dtAcctCode, drData, sField, drNewData, "");
                    var dvAccCodeFilter = new DataView(dtAcctCode) { RowFilter = GetFilterString(drData, dtAcctCode) };

                    if (dvAccCodeFilter.Count > 0)
                    {
                        drNewData[sField] = dvAccCodeFilter[0][sField].ToString().Trim();
                    }
                }
                else
                {
                    // With an explicit account code, the description is looked up by that code,
                    // while ACCOUNT_CODE itself is written straight from sAccountCode.
                    if (sField.EqualsIgnoreCase("ACCOUNT_CODE_DESC"))
                    {
                        GetGlAccountDesc(dtAcctCode, drData, sField, drNewData, sAccountCode);
                    }
                    else
                    {
                        drNewData[sField] = sAccountCode;
                    }
                }
            }

            // For DEBIT and CREDIT, the column written comes from the matched row's DR_CR and not
            // from sField: "DR" in any case means DEBIT, and anything else means CREDIT. So a
            // DEBIT template column can fill CREDIT.
            if (sField.EqualsIgnoreCase("DEBIT") || sField.EqualsIgnoreCase("CREDIT"))
            {
                var dvNewFilter = new DataView(dtAcctCode);
                if (string.IsNullOrEmpty(sAccountCode))
                {
                    var sCode = drData["MEDICAL_CODE"].ToString().Trim();
                    var sSubCode = drData["SUBCODE"].ToString().Trim();
                    string sFilter = "MEDICAL_CODE = '" + sCode + "'";
                    if (!string.IsNullOrEmpty(sSubCode))
                    {
                        DataView dvSubcode = new DataView(dtAcctCode);
                        string sSubCodeFilter = "MEDICAL_CODE = '" + sCode + "' AND SUBCODE = '" + sSubCode + "'";
                        dvSubcode.RowFilter = sSubCodeFilter;
                        if (dvSubcode.Count > 0 && !string.IsNullOrEmpty(dvSubcode[0]["SUBCODE"].ToString().Trim()))
                        {
                            sFilter += " AND SUBCODE = '" + sSubCode + "'";
                        }
                    }

                    dvNewFilter.RowFilter = sFilter;
                    if (dvNewFilter.Count > 0)
                    {
                        string sCol = dvNewFilter[0]["DR_CR"].ToString().EqualsIgnoreCase("DR") ? "DEBIT" : "CREDIT";

                        var sFields = dvNewFilter[0]["FIELD"].ToString().Trim();
                        // The amounts in the drData columns named in FIELD are summed only when
                        // both FIELD and the subcode are non-empty. The names are split on commas
                        // without trimming, so they must match column names exactly. For example,
                        // "AMT1,AMT2" with 100 and 23.456 gives "123.46" after "#,0.00".
                        if (!string.IsNullOrEmpty(sFields) && !string.IsNullOrEmpty(sSubCode))
                        {
                            var arrFields = sFields.Split(',');
                            double total = 0;
                            foreach (var s in arrFields)
                            {
                                total += drData[s].ToDouble();
                            }
                            drNewData[sCol] = string.Format("{0:#,0.00}", total);
                        }
                        else
                        {
                            drNewData[sCol] = string.Format("{0:#,0.00}", drData["EMPLOYER_AMOUNT"].ToDouble());
                        }
                    }
                }
                else
                {
                    dvNewFilter.RowFilter = "ACCOUNT_CODE = '" + sAccountCode + "'";

                    if (dvNewFilter.Count > 0)
                    {
                        var sCol = dvNewFilter[0]["DR_CR"].ToString().EqualsIgnoreCase("DR") ? "DEBIT" : "CREDIT";
                        // This value is stored as an unformatted double, unlike the formatted
                        // strings in the branch above.
                        drNewData[sCol] = drData[sGetFieldName].ToDouble();
                    }
                }
            }

            // The vendor code is found by matching the claim's EMPCODE against EMP_NO in
            // dtVendorCode; an empty EMPCODE skips the lookup.
            if (sField.EqualsIgnoreCase("VENDOR_CODE"))
            {
                string sCode = drData["EMPCODE"].ToString().Trim();
                if (!string.IsNullOrEmpty(sCode))
                {
                    var dvNewFilter = new DataView(dtVendorCode) { RowFilter = "EMP_NO = '" + sCode + "'" };
                    if (dvNewFilter.Count > 0)
                    {
                        drNewData[sField] = dvNewFilter[0].Row["VENDOR_CODE"].ToString().Trim();
                    }
                }
            }
            if (sField.EqualsIgnoreCase("CURRENT_DATE"))
            {
                drNewData[sField] = DateTime.Now;
            }

            // The field name is read as SUP_<level>_<kind>; for example, "SUP_2_NAME" filters
            // approvals on REC_ID and LEVEL=2 and writes APPROVER_NAME. The level is inserted
            // unquoted, so it must be numeric text. Names with fewer than three underscore parts
            // make the Split index throw. Kinds other than DATE or NAME write nothing.
            if (sField.Contains("SUP_"))
            {
                string sLevel = sField.Split('_')[1];
                string sRecId = drData["REC_ID"].ToString().Trim();
                var dvNewFilter = new DataView(dtApproval) { RowFilter = ("REC_ID='" + sRecId + "' AND LEVEL=" + sLevel) };
                if (dvNewFilter.Count > 0)
                {
                    switch (sField.Split('_')[2])
                    {
                        case "DATE":
                            drNewData[sField] = dvNewFilter[0]["APPROVED_DATE"].ToString().Trim();
                            break;
                        case "NAME":
                            drNewData[sField] = dvNewFilter[0]["APPROVER_NAME"].ToString().Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one row to dtData for each template row whose TableName matches, setting ID to
        /// ColName and NAME to ColHeaderText. Nothing is added when dtData or dtTemplate is null or
        /// empty, so dtData must already hold rows.
        /// </summary>
        public static void AppendColName(ref DataTable dtData, DataTable dtTemplate, string sTableName)
        {
            if (dtData != null && dtData.Rows.Count > 0 && dtTemplate != null && dtTemplate.Rows.Count > 0)
            {
                DataView dvAccount = new DataView(dtTemplate) { RowFilter = "TableName = '" + sTableName + "'" };
                if (dvAccount.Count > 0)
                {
                    for (int i = 0; i < dvAccount.Count; i++)
                    {
                        DataRow dr = dtData.NewRow();
                        dr["ID"] = dvAccount[i].Row["ColName"].ToString().Trim();
                        dr["NAME"] = dvAccount[i].Row["ColHeaderText"].ToString().Trim();
                        dtData.Rows.Add(dr);
                    }
                }
            }
        }

        public static bool IsGlFileExists()
        {
            return File.Exists(PathHelper.AssembleTemplatePath("GL"));
        }

        /// <summary>
        /// Returns every template ColName, grouped by distinct TableName and prefixed by
        /// GetTableScheme. For example, ColName DEPT under EMPLOYEE becomes "EMP.DEPT". Table names
        /// without a scheme get no prefix.
        /// </summary>
        public static List<string> GetAllGlAppendCol()
        {
            var lstAppendColInfo = new List<string>();
            var gl = new DataSet();
            gl.ReadXml(PathHelper.AssembleTemplatePath("GL"));
            if (gl.Tables.Count > 0)
            {
                DataTable tblTableNames = new DataView(gl.Tables["Template"]).ToTable(true, "TableName");
                if (tblTableNames.Rows.Count > 0)
                {
                    foreach (DataRow drTable in tblTableNames.Rows)
                    {
                        var dvAccount = new DataView(gl.Tables["Template"]);
                        string sTableName = drTable["TableName"].ToString().Trim();
                        dvAccount.RowFilter = "TableName = '" + sTableName + "'";
                        if (dvAccount.Count > 0)
                        {
                            for (int i = 0; i < dvAccount.Count; i++)
                            {
                                lstAppendColInfo.Add(GetTableScheme(sTableName) + dvAccount[i].Row["ColName"].ToString().Trim());
                            }
                        }
                    }
                }
            }
            return lstAppendColInfo;
        }

        /// <summary>
        /// The name is upper-cased and trimmed, so " employee" also maps to "EMP.". Unknown names
        /// return an empty string.
        /// </summary>
        public static string GetTableScheme(string sTableName)
        {
            switch (sTableName.ToUpper().Trim())
            {
                case "EMPLOYEE":
                    return "EMP.";
                case "MEDICAL":
                    return "MED.";
            }
            return "";
        }

        /// <summary>
        /// Looks up sCompareValue in comma-separated lists in the first row of dt. For one specific
        /// GlCompanyCode the E1 and E2 columns are used; for all others, EE and EP. The first list
        /// is tested first, so a value in both gets the first label. List entries are not trimmed,
        /// so "A, B" does not match "B". An empty table or no match returns an empty string.
        /// </summary>
        public static string GetDocumentType(DataTable dt, string sCompareValue)
        {
            if (dt.Rows.Count > 0)
            {
                if (EClaimSession.GlCompanyCode.Equals("LANDAVO"))
                {
                    var e1 = dt.Rows[0]["E1"].ToString().Split(',');
                    var e2 = dt.Rows[0]["E2"].ToString().Split(',');

                    if (e1.Contains(sCompareValue.Trim()))
                        return "E1";
                    if (e2.Contains(sCompareValue.Trim()))
                        return "E2";
                }
                else
                {
                    var ee = dt.Rows[0]["EE"].ToString().Split(',');
                    var ep = dt.Rows[0]["EP"].ToString().Split(',');

                    if (ee.Contains(sCompareValue.Trim()))
                        return "EE";
                    if (ep.Contains(sCompareValue.Trim()))
                        return "EP";
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// For the two company codes tested, the method returns the sType column of the first row,
        /// trimmed. Every other company code and an empty table return an empty string.
        /// </summary>
        public static string GetDocumentValue(DataTable dt, string sType)
        {
            if (dt.Rows.Count > 0)
            {
                if (EClaimSession.GlCompanyCode.Equals("LANDAVO"))
                {
                    return dt.Rows[0][sType].ToString().Trim();
                }
                if (EClaimSession.GlCompanyCode.Equals("RENNEFEN"))
                {
                    return dt.Rows[0][sType].ToString().Trim();
                }
            }

            return string.Empty;
        }
    }
}
