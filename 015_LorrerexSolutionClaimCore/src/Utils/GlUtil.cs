using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    /// <summary>
    /// Builds general-ledger export rows from the Gl.xml template in the ledger template folder.
    /// </summary>
    public class GlUtil
    {
        /// <summary>
        /// Check if GL.xml exist in the template path
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static bool IsGlFileExist(string xml = null)
        {
            return File.Exists(AppPathUtil.TemplateLedgerPath + (xml ?? "Gl.xml"));
        }


        /// <summary>
        /// Compute the running number if there a formula
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="currentRecordNum"></param>
        /// <returns></returns>
        public static int ComputeRunningNumber(string formula, int currentRecordNum)
        {
            // The formula looks like {RN:1}; the part after the colon, stripped of special
            // characters, is the start value, so {RN:100} with record 5 gives 105.
            var firstValue = formula.Split(':')[1].RemoveAllSpecialCharacters().ToInt();
            firstValue += currentRecordNum;

            return firstValue;
        }


        /// <summary>
        /// Get sorting fields based on the GL.xml
        /// </summary>
        /// <returns></returns>
        public static string GetSortingFields()
        {
            //We need to check if the GL.xml exist, then we need to find the sorting fields
            var glDataSet = new DataSet();
            // ReadXml throws when the file is missing; check IsGlFileExist first.
            glDataSet.ReadXml(AppPathUtil.TemplateLedgerPath + "Gl.xml");
            if(glDataSet.Tables.Count > 0)
            {
                // Only the first Settings row's Sorting value is used.
                DataTable dtSetting = glDataSet.Tables["Settings"];
                if (dtSetting != null && dtSetting.Rows.Count > 0)
                    return dtSetting.Rows[0]["Sorting"].ToTrim();
            }
          
            return string.Empty;
        }


        /// <summary>
        /// Return the table scheme if found
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string GetTableScheme(string tableName)
        {
            // Prefixes match the EMP and MED aliases that the column names are qualified with.
            switch (tableName.ToTrimUp())
            {
                case "EMPLOYEE":
                    return "EMP.";
                case "MEDICAL":
                    return "MED.";
            }

            return "";
        }


        /// <summary>
        /// Return the filter string based on the medical code and the sub code
        /// </summary>
        /// <param name="drData"></param>
        /// <param name="dtAccount"></param>
        /// <returns></returns>
        public static string GetFilterString(DataRow drData, DataTable dtAccount)
        {
            string claimCode = drData["MEDICAL_CODE"].ToTrim();
            string subCode = drData["SUBCODE"].ToTrim();

            // The claim filter is returned even when the claim code is empty, giving
            // CLAIM_CODE=''.
            string rowFilter = "CLAIM_CODE='" + claimCode + "'";
            if (!string.IsNullOrEmpty(claimCode))
            {
                if (!string.IsNullOrEmpty(subCode))
                {
                    var dvSubCode = new DataView(dtAccount);
                    string filterAgain = "CLAIM_CODE='" + claimCode + "' AND SUB_CLAIM='" + subCode + "'";
                    dvSubCode.RowFilter = filterAgain;
                    // SUB_CLAIM is added only when a row with that sub-claim exists and its value
                    // is not blank, so unknown sub-codes fall back to the claim-code rule.
                    if (dvSubCode.Count > 0)
                        if (!string.IsNullOrEmpty(dvSubCode[0]["SUB_CLAIM"].ToTrim()))
                            rowFilter += " AND SUB_CLAIM='" + subCode + "'";
                }

                var dv = new DataView(dtAccount) {RowFilter = rowFilter};
                if (dv.Count > 0)
                {
                    // FIELD is taken from the first matching account row, and the filter then
                    // narrows to that row's field.
                    string field = dv[0]["FIELD"].ToTrim();
                    if (!string.IsNullOrEmpty(field)) 
                        rowFilter += " AND FIELD ='" + dv[0]["FIELD"].ToTrim() + "'"; //Adding additional filters
                }
            }
            return rowFilter;
        }


        /// <summary>
        /// Get column name from GL.xml based on the table name
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static List<string> GetGlColumns(string tableName, string xml = null)
        {
            var glDataSet = new DataSet();
            var columns = new List<string>();
            glDataSet.ReadXml(AppPathUtil.TemplateLedgerPath + (xml ?? "Gl.xml"));
            if(glDataSet.Tables.Count > 0)
            {
                DataView dvTemplate = new DataView(glDataSet.Tables["Template"])
                    {RowFilter = "TableName='" + tableName + "'"};

                if (dvTemplate.Count > 0)
                {
                    for (int i = 0; i < dvTemplate.Count; i++)
                    {
                        // Template names come back with the table prefix, for example EMP.NAME.
                        columns.Add(GetTableScheme(tableName) + dvTemplate[i].Row["ColName"].ToTrim());
                    }
                }
            }

            if(columns.Count > 0)
            {
                // The switch matches the raw tableName, but GetTableScheme trims and upper-cases
                // it, so "employee" gets the prefix but keeps its _DESC columns.
                switch (tableName)
                {
                    case "EMPLOYEE":
                        columns.RemoveAll(d => d.Contains("_DESC"));
                        break;
                }
            }

            return columns;
        }


        /// <summary>
        /// Process and append column name to the datatable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="template"></param>
        /// <param name="tableName"></param>
        public static void AppendColName(ref DataTable dt, DataTable template, string tableName)
        {
            if (dt != null && template != null && template.Rows.Count > 0)
            {
                // Adds one CODE/DESC row for each template column of the table; dt must already
                // have both columns.
                var dvTemplate = new DataView(template) { RowFilter = "TableName = '" + tableName + "'" };
                if (dvTemplate.Count > 0)
                {
                    for (int i = 0; i < dvTemplate.Count; i++)
                    {
                        DataRow drDesc = dt.NewRow();
                        drDesc["CODE"] = dvTemplate[i].Row["ColName"].ToTrim();
                        drDesc["DESC"] = dvTemplate[i].Row["ColHeaderText"].ToTrim();
                        dt.Rows.Add(drDesc);
                    }
                }
            }
        }


        /// <summary>
        /// Return GL account description based on the account code if any
        /// </summary>
        /// <param name="dtAccount"></param>
        /// <param name="drData"></param>
        /// <param name="field"></param>
        /// <param name="drNewData"></param>
        /// <param name="accountCode"></param>
        public static void GetGlAccountDesc(DataTable dtAccount, DataRow drData, string field, DataRow drNewData, string accountCode)
        {
            var dvAccount = new DataView(dtAccount);
            if (string.IsNullOrEmpty(accountCode)) dvAccount.RowFilter = GetFilterString(drData, dtAccount);
            else dvAccount.RowFilter = "ACCOUNT_CODE='" + accountCode + "'";

            // With no match the target field is left unchanged.
            if (dvAccount.Count > 0) drNewData[field] = dvAccount[0][field].ToTrim();
        }


        /// <summary>
        /// Bind GL account value and process any remaining logic based on the label header text
        /// </summary>
        /// <param name="field"></param>
        /// <param name="drData"></param>
        /// <param name="drNewData"></param>
        /// <param name="dtAccount"></param>
        /// <param name="dtVendorCode"></param>
        /// <param name="dtApproval"></param>
        /// <param name="accountCode"></param>
        /// <param name="fieldName"></param>
        public static void BindGlAccount(string field, DataRow drData, ref DataRow drNewData, DataTable dtAccount, DataTable dtVendorCode,
            DataTable dtApproval, string accountCode, string fieldName)
        {
            // Fills one export cell from account, vendor, approval or date data according to the
            // template field.
            if (field.EqualsIngoreCase("ACCOUNT_CODE") || field.EqualsIngoreCase("ACCOUNT_CODE_DESC"))
            {
                if (string.IsNullOrEmpty(accountCode))
                {
                    //Check if its account desc
                    GetGlAccountDesc(dtAccount, drData, field, drNewData, "");
                    // This repeats the lookup GetGlAccountDesc just made with the same filter and
                    // writes the same value.
                    var dvAccount = new DataView(dtAccount) { RowFilter = GetFilterString(drData, dtAccount) };
                    if (dvAccount.Count > 0) drNewData[field] = dvAccount[0][field].ToTrim();
                }
                else
                {
                    if (field.EqualsIngoreCase("ACCOUNT_CODE_DESC")) GetGlAccountDesc(dtAccount, drData, field, drNewData, accountCode);
                    else drNewData[field] = accountCode;
                }
            }
            else
            {
                //Get Debit and Credit field
                if (field.EqualsIngoreCase("DEBIT") || field.EqualsIngoreCase("CREDIT"))
                {
                    string column;
                    var dvAccount = new DataView(dtAccount);

                    if (string.IsNullOrEmpty(accountCode))
                    {
                        //Loop from med table the amount fields
                        string claimCode = drData["MEDICAL_CODE"].ToTrim();
                        string subCode = drData["SUBCODE"].ToTrim();

                        //Get the exact dr_cr side
                        string rowFilter = "CLAIM_CODE='" + claimCode + "'";
                        if (!string.IsNullOrEmpty(subCode))
                        {
                            var dvSubCode = new DataView(dtAccount);
                            string filterAgain = "CLAIM_CODE='" + claimCode + "' AND SUB_CLAIM='" + subCode + "'";
                            dvSubCode.RowFilter = filterAgain;
                            if (dvSubCode.Count > 0)
                                if (!string.IsNullOrEmpty(dvSubCode[0]["SUB_CLAIM"].ToTrim()))
                                    rowFilter += " AND SUB_CLAIM='" + subCode + "'";
                        }

                        dvAccount.RowFilter = rowFilter;
                        if (dvAccount.Count > 0)
                        {
                            // The account's DR_CR decides the column; anything but DR, including
                            // blank, goes to CREDIT.
                            column = dvAccount[0]["DR_CR"].ToTrim().EqualsIngoreCase("DR") ? "DEBIT" : "CREDIT";
                            string fields = dvAccount[0]["FIELD"].ToTrim();
                            // FIELD lists comma-separated source columns that are summed, for
                            // example "AMT1,AMT2"; it is used only when a sub-code exists,
                            // otherwise EMPLOYER_AMOUNT is used.
                            if (!string.IsNullOrEmpty(fields) && !string.IsNullOrEmpty(subCode))
                            {
                                var allFields = fields.Split(',');
                                double val = allFields.Sum(str => drData[str].ToDouble());
                                drNewData[column] = string.Format("{0:#,0.00}", val);
                            }
                            else
                            {
                                drNewData[column] =
                                    string.Format("{0:#,0.00}", drData["EMPLOYER_AMOUNT"].ToDouble());
                            }
                        }
                    }
                    else
                    {
                        dvAccount.RowFilter = "ACCOUNT_CODE='" + accountCode + "'";

                        //Get the exact dr_cr side
                        if (dvAccount.Count > 0)
                        {
                            column = dvAccount[0]["DR_CR"].ToTrim().EqualsIngoreCase("DR") ? "DEBIT" : "CREDIT";
                            // This path stores the raw double while the claim-code path stores
                            // formatted text.
                            drNewData[column] = drData[fieldName].ToDouble();
                        }
                    }

                }


                //Get Vendor Code based on employee's code
                if (field.EqualsIngoreCase("VENDOR_CODE"))
                {
                    string employeeCode = drData["EMPCODE"].ToTrim();
                    if (!string.IsNullOrEmpty(employeeCode))
                    {
                        var dvVendorCode = new DataView(dtVendorCode) {RowFilter = "EMP_NO='" + employeeCode + "'"};
                        if (dvVendorCode.Count > 0) drNewData[field] = dvVendorCode[0].Row["VENDOR_CODE"].ToTrim();
                    }
                }


                //Get current date
                if (field.EqualsIngoreCase("CURRENT_DATE")) drNewData[field] = DateTime.Now;

                //Get Approval employee based on the level
                if (field.Contains("SUP_")) //_NAME _NO _DATE
                {
                    // Fields are SUP_<level>_<part>, for example SUP_2_NAME reads approver level
                    // 2; the level goes unquoted into the filter, so it must be numeric.
                    string level = field.Split('_')[1];
                    string linkId = drData["DATE_SERIALNUM"].ToTrim();

                    var dvApproval = new DataView(dtApproval) { RowFilter = "LINK_ID='" + linkId + "' AND LEVEL=" + level };
                    if (dvApproval.Count > 0)
                    {
                        switch (field.Split('_')[2])
                        {
                            case "DATE":
                                drNewData[field] = dvApproval[0]["DATE"].ToTrim();
                                break;
                            case "NAME":
                                drNewData[field] = dvApproval[0]["EMP_NAME"].ToTrim();
                                break;
                            case "NO":
                                drNewData[field] = dvApproval[0]["EMP_NO"].ToTrim();
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Process any function related to the record row
        /// </summary>
        /// <param name="drs"></param>
        /// <param name="field"></param>
        /// <param name="headerText"></param>
        /// <param name="format"></param>
        /// <param name="currentRecordNum"></param>
        public static void ProcessFormatFunctions(DataRow drs, string field, string headerText, string format, int currentRecordNum)
        {
            // Header text is used as the column when the template field is empty.
            string currentColumn = !string.IsNullOrEmpty(field) ? field : headerText;

            if (format.Contains("{") && format.Contains("}"))
            {
                //In format, we can expect something like this /{RN:1} + "abc"/, we expect two values
                string[] values = format.Split('+');
                string newValue = string.Empty;
                foreach (string value in values)
                {
                    //Check for runnning number
                    if (value.IndexOf("{RN:", StringComparison.Ordinal) > -1)
                        newValue += ComputeRunningNumber(value, currentRecordNum).ToString();
                    else
                        newValue += value.TrimStart().Replace("\"", "").Replace("{", "").Replace("}", "");
                }

                drs[currentColumn] = newValue;
            }
        }


        /// <summary>
        /// Process grouping column
        /// </summary>
        /// <param name="dvGroupFilter"></param>
        /// <param name="drs"></param>
        /// <param name="dtFinalData"></param>
        /// <param name="drData"></param>
        /// <param name="dtTemplate"></param>
        /// <param name="dtAccount"></param>
        /// <param name="dtVendorCode"></param>
        /// <param name="dtApproval"></param>
        /// <param name="currentRecordNum"></param>
        public static void ProcessGroupingColumn(DataView dvGroupFilter, ref DataRow[] drs, DataTable dtFinalData,
            DataRow drData, DataTable dtTemplate, DataTable dtAccount, 
            DataTable dtVendorCode, DataTable dtApproval, ref int currentRecordNum)
        {
            if (dvGroupFilter.Count > 0)
            {
                //We will duplicate entry here with agreggate group code
                drs = new DataRow[dvGroupFilter.Count];
                DataTable dtGroupFilter = dvGroupFilter.ToTable();
                if (dtGroupFilter.Rows.Count > 0)
                {
                    for (int s = 0; s < dtGroupFilter.Rows.Count; s++)
                    {
                        drs[s] = dtFinalData.NewRow();
                        // dtFinalData needs EMP_NO plus every template field and header column.
                        drs[s]["EMP_NO"] = drData["EMPCODE"];
                        for (int i = 0; i < dtTemplate.Rows.Count; i++)
                        {
                            string field = dtTemplate.Rows[i]["FIELD"].ToTrim();
                            string format = dtTemplate.Rows[i]["FORMAT"].ToTrim();
                            string tableName = dtTemplate.Rows[i]["TABLE"].ToTrim();
                            string headerText = dtTemplate.Rows[i]["HEADER"].ToTrim();
                            string tableAccountCode = dtGroupFilter.Rows[s]["ACCOUNT_CODE"].ToTrim();
                            string tableAccountField = dtGroupFilter.Rows[s]["FIELD"].ToTrim();

                            //Process GL related of the table selected
                            if (tableName.Trim().Equals("OTHER", StringComparison.CurrentCultureIgnoreCase))
                            {
                                BindGlAccount(field, drData, ref drs[s], dtAccount, dtVendorCode, dtApproval,
                                    tableAccountCode, tableAccountField);
                            }
                            else
                            {
                                //Just need to display the exact header text for gl
                                if (!string.IsNullOrEmpty(field)) //EMPLOYEE | MEDICAL
                                {
                                    drs[s][field] = drData[field].ToTrim();
                                }
                                else
                                {
                                    //Found formula with RN - running number
                                    ProcessFormatFunctions(drs[s], field, headerText, format, currentRecordNum + 1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
