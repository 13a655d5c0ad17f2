/*
 * Copies the rows of a travel request expense table into the MEDICAL table as draft expense lines
 * of a claim transaction. CopyDataToExpense loads the matching target rows through an adapter and
 * keeps only request rows that ToCopy finds to hold content in the columns GetComparedColumn
 * leaves. It fills in claim fields with AssignValue, drops a leading zero-amount row per
 * subcategory, then saves. The adapter's dataset is the state shared by these steps, and the
 * update runs only after every row is added and filtered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Managers;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    /// <summary>
    /// Travel Expense Manager
    /// </summary>
    public class TravelExpenseManager : BaseManager
    {           
        public TravelExpenseManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public TravelExpenseManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken)
        {
        }

        /// <summary>
        /// Copy to Expense Line
        /// </summary>
        /// <param name="dtTravelRequestExpense">Travel Request Expense</param>
        /// <param name="dtTravelExpenseSetting">Travel Expense Setting</param>
        /// <param name="transNo">Expense Transaction No.</param>
        /// <param name="requestTransNo">Request Transaction No.</param>
        public void CopyDataToExpense(ref DbConnect dbConn, DataTable dtTravelRequestExpense, DataTable dtTravelExpenseSetting, string[] primaryColumns, string[] columns, string transNo, string requestTransNo, string conditions, string serverMapPath = "")
        {
            IAdapter adp = null;
            // The adapter is picked to match the connection's database source; every later read
            // and write goes through adp.DS.
            SwitchDbType(ref dbConn, ref adp, dbConn.DbSource);
                     
			TableInfo table = new TableInfo();
            table.TableName = "MEDICAL";
			table.PrimaryColumns = primaryColumns;
			table.Columns = columns.ToArray();

            // IS_COPIED and SORT_NO are appended so the select loads them and AssignValue can
            // write them; the caller's array is untouched because ToArray made a copy.
            Array.Resize(ref table.Columns, table.Columns.Length + 1);
            table.Columns[table.Columns.Length - 1] = "IS_COPIED";

            Array.Resize(ref table.Columns, table.Columns.Length + 1);
            table.Columns[table.Columns.Length - 1] = "SORT_NO";

            string sqlcmd = DataUtil.GetSelectCommand(table.Columns, "MEDICAL", conditions);
            // Existing rows matching the conditions are loaded into adp.DS.Tables[0], the table
            // the new rows are added to.
            adp.SetAdapter(sqlcmd, table);

            List<string> lstSystemColumns = TemplateUtil.GetSystemColumns();
            // Claim Request Table Columns
            List<string> reqTableColumns = TemplateUtil.GetTableColumns(dtTravelRequestExpense);
            // Only request columns that are neither system columns nor in GetComparedColumn's
            // excluded list decide whether a row has content.
            List<string> lstComparedColumns = GetComparedColumn(reqTableColumns, lstSystemColumns);

            int i = 0;

            // Request Expense
            foreach (DataRow dr in dtTravelRequestExpense.Rows)
            {
                bool isToCopy = ToCopy(lstComparedColumns, dr);
                if (isToCopy)
                {
                    //Get Expense Recod Id As Primary Key
                    ClaimManager claimManager = new ClaimManager(CredentialToken, this.ClaimToken);
                    // Each copied row gets a fresh record id plus ten times the number of rows
                    // copied before it; for example, the third copied row (i=2) with a base of
                    // 5000 gets 5020.
                    long expenseRecId = (claimManager.CreateRecordId()).ToInt64() + (i * 10);

                    //Convert Request To Claim
                    DataRow drNew = adp.DS.Tables[0].NewRow();
                    // Values are copied by position, so the request table's column order must line
                    // up with the selected columns.
                    drNew.ItemArray = dr.ItemArray;

                    // Assign Claim Data
                    AssignValue(drNew, transNo, requestTransNo, ClaimToken.TravelExpenseCode, expenseRecId, dtTravelExpenseSetting);

                    adp.DS.Tables[0].Rows.Add(drNew);

                    i += 1;
                }
            }

            // Distinct SUBCODE values are taken over every row, loaded ones included; the filter
            // below narrows each check to added rows.
            DataTable dtcheck = new DataView(adp.DS.Tables[0]).ToTable(true, "SUBCODE");
            if (dtcheck.Rows.Count > 0)
            {
                for (int check = 0; check < dtcheck.Rows.Count; check++)
                {
                    DataView dvSubcategory = new DataView(adp.DS.Tables[0]);
                    // Single quotes are doubled so the subcode cannot break the filter expression.
                    dvSubcategory.RowFilter = "SUBCODE='" + dtcheck.Rows[check]["SUBCODE"].ToTrim().Replace("'", "''") + "'";
                    dvSubcategory.RowStateFilter = DataViewRowState.Added;
                    // Sorting by SORT_NO puts rows in setting order, and only the first two rows
                    // are compared.
                    dvSubcategory.Sort = "SORT_NO,SUBCODE,REC_ID";
                    if (dvSubcategory.Count > 1)
                    {
                        // For one subcode with employer amounts 0 then 40, the 0 row is dropped;
                        // with 40 then 0, both stay. At most one row is dropped per subcode.
                        if (dvSubcategory[0].Row["EMPLOYER_AMOUNT"].ToDouble() <= 0 &&  dvSubcategory[1].Row["EMPLOYER_AMOUNT"].ToDouble() > 0)
                        {
                            // Deleting a row still in the Added state removes it from the table,
                            // so it is never inserted.
                            dvSubcategory[0].Delete();
                        }
                    }
                }
            }

            // One update sends all surviving added rows to the database.
            adp.Update(adp.DS);
        }

        /// <summary>
        /// Assign Travel Expense Value
        /// </summary>
        /// <param name="dtTravelExpenseSetting">Travel Expense Setting</param>
        private void AssignValue(DataRow drNew, string transNo, string requestTransNo, string travelExpenseCode, long id, DataTable dtTravelExpenseSetting)
        {
            drNew["MEDICAL_CODE"] = travelExpenseCode;
            drNew["TRANS_NO"] = transNo;
            drNew["TRAVEL_REQ_TRANS_NO"] = requestTransNo;
            drNew["APPLY_DATE"] = DateTime.Now;

            // Set Copied
            drNew["IS_COPIED"] = 1;

            // Set Revert To Draft
            drNew["STATUS"] = DBNull.Value;
            // When the settings give no order for the subcode, SORT_NO is stored as null.
            drNew["SORT_NO"] = (object)DataUtil.GetRecordIdOrder(drNew["SUBCODE"].ToTrim(), dtTravelExpenseSetting) ?? DBNull.Value;

            drNew["REC_ID"] = id;
            // Audit fields are cleared so the copied line carries no entry or submission history
            // from the request.
            drNew["ENTERED_BY"] = DBNull.Value;
            drNew["SUBMITTED_DATETIME"] = DBNull.Value;
            drNew["SUBMITTED_BY"] = DBNull.Value;
            drNew["MODIFIED_DATETIME"] = DBNull.Value;
            drNew["MODIFIED_BY"] = DBNull.Value;

        }

        private List<string> GetComparedColumn(IEnumerable<string> columns1, IEnumerable<string> columns2)
        {
            // Except also collapses duplicate column names.
            List<string> result = columns1.AsEnumerable().Except(columns2.AsEnumerable()).ToList();
            // These columns are removed so they never decide whether a row is copied.
            result.Remove("CYEAR");
            result.Remove("EXCEEDED_AMOUNT");
            result.Remove("ALLW_DED_CODE");
            result.Remove("IS_ALLOWANCE");
            result.Remove("TRAVEL_REQ_TRANS_NO");
            result.Remove("SORT_NO");
            return result;
        }

        private bool ToCopy(IEnumerable<string> columns, DataRow dr)
        {
            foreach (string column in columns)
            {
                // Sub-claim fields are ignored, and the first column found with content ends the
                // search.
                if (TemplateUtil.IsSubClaimField(column))
                    continue;

                if (TemplateUtil.IsCurrencyField(column))
                {
                    // Zero or negative amounts count as empty.
                    if (dr[column].ToDouble() > 0)
                    {
                        return true;
                    }
                }
                else if (TemplateUtil.IsDateField(column))
                {
                    if (dr[column].ToDateTime() != DateTime.MinValue)
                    {
                        return true;
                    }
                }
                else
                {
                    // DBNull converts to an empty string, so null values count as empty.
                    if (!string.IsNullOrEmpty(dr[column].ToString()))
                        return true;
                }
            }
            // Also false when no columns are left to check.
            return false;
        }
    }
}
