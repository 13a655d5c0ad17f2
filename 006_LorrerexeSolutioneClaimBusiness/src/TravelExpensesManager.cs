/*
 * Copies travel-request expense rows into the MEDICAL table as new expense records. Source columns
 * are reduced to the non-system ones, and a row is copied only when one of these holds a value.
 * Each copied row is stamped with the new transaction, the request link, a fresh REC_ID and an
 * ordering. Per SUBCODE, a leading zero-amount row is then dropped in favour of a paid one before
 * a single adapter update.
 */
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Controls;
using System;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class TravelExpensesManager
    {
        /// <summary>
        /// For Conver travel request to medical expenses.
        /// </summary>
        public void CopyDataToExpenses(ref DbConnect dbConn, DataTable dtTrvReqExp, DataTable dtTravelExpSetting, string sTravelExpCode, string[] sPrimaryColumns ,string[] sCol, string sTransNo, string sReqTransNo, string sCondition,string sServerMapPath="" )
        {
                IAdapter adapter = null;
                AdapterHelper.SwitchDbType(ref dbConn, ref adapter,dbConn.DbSource);
                var tableInfo = new TableInfo {TableName = "MEDICAL", PrimaryColumns = sPrimaryColumns, Columns = sCol.ToArray()};
                // The column list is extended with IS_COPIED and ORDERING so that both are part of
                // the select command and the adapter's table.
                Array.Resize(ref tableInfo.Columns, tableInfo.Columns.Length + 1);
                tableInfo.Columns[tableInfo.Columns.Length - 1] = "IS_COPIED";

                Array.Resize(ref tableInfo.Columns, tableInfo.Columns.Length + 1);
                tableInfo.Columns[tableInfo.Columns.Length - 1] = "ORDERING";

                var gridHelper = new GridHelper();
                string sCommand = gridHelper.AssembleSelectCommand(tableInfo.Columns, "MEDICAL", sCondition, false, null);
                adapter.SetAdapter(sCommand, tableInfo);

                List<string> systemColumns = Helper.GetSystemColumns();
                List<string> columnsFromTable = Helper.GetColumnsFromTable(dtTrvReqExp);
                List<string> comparedColumn = GetComparedColumn(columnsFromTable, systemColumns);
                int iCount = 0;

                foreach (DataRow drTrvReqExp in dtTrvReqExp.Rows)
                {
                    if ( ToCopy(comparedColumn, drTrvReqExp) )
                    {
                        // Ids step by ten from a freshly created base: with base 1000, the first
                        // three copied rows get 1000, 1010 and 1020.
                        var id = Helper.CreateNewRecId().ToInt64() + (iCount*10) ;
                        DataRow drNew = adapter.DS.Tables[0].NewRow();
                        // Values are copied by position, so the source table's column order must
                        // match the adapter table's.
                        drNew.ItemArray = drTrvReqExp.ItemArray;
                        AssignValue(drNew, sTransNo, sReqTransNo, sTravelExpCode, id, dtTravelExpSetting);
                        adapter.DS.Tables[0].Rows.Add(drNew);
                        iCount ++;
                    }
                }

                // Distinct SUBCODE values present in the adapter's table.
                DataTable dtUnique = new DataView(adapter.DS.Tables[0]).ToTable(true, "SUBCODE");
                if (dtUnique.Rows.Count > 0)
                {
                    for (int iLoop = 0; iLoop < dtUnique.Rows.Count; iLoop++)
                    {
                        var dVw = new DataView(adapter.DS.Tables[0]){RowFilter = "SUBCODE = '" + dtUnique.Rows[iLoop]["SUBCODE"].ToString().Trim() + "'", Sort = "ORDERING,SUBCODE,REC_ID"};
                        if (dVw.Count > 1)
                        {
                            // After sorting by ORDERING, SUBCODE and REC_ID, only the first two
                            // rows are compared; the first is deleted when its employer amount is
                            // zero or less and the second's is above zero.
                            if (dVw[0].Row["EMPLOYER_AMOUNT"].ToDouble() <= 0 && dVw[1].Row["EMPLOYER_AMOUNT"].ToDouble() > 0)
                            {
                                dVw[0].Delete();
                            }
                        }
                    }
                }

                
                //** Updaate It
                adapter.Update(adapter.DS);
        }

        private void AssignValue(DataRow drNew, string sTransNo, string sReqTransNo, string sTravelExpCode, long id, DataTable dtTravelExpSetting)
        {
            drNew["MEDICAL_CODE"] = sTravelExpCode;
            drNew["TRANS_NO"] = sTransNo;
            drNew["TRAVEL_REQ_TRANS_NO"] = sReqTransNo;
            drNew["APPLY_DATE"] = DateTime.Now;
            drNew["IS_COPIED"] = 1;
            drNew["STATUS"] = string.Empty;
            // The ordering id is looked up from the row's SUBCODE in the expense settings, so
            // SUBCODE must already be set by the copied values.
            drNew["ORDERING"] = Lorrerex.eSolution.eClaim.Core.UserControlsHelper.GetRecordOrderingId(drNew["SUBCODE"].ToString().Trim(), dtTravelExpSetting); 
            drNew["REC_ID"] = id; 
        }

        /// <summary>
        /// List Of Colum which can Exist in another table which in Object 2.
        /// </summary>
        private List<string> GetComparedColumn(IEnumerable<string> lst1, IEnumerable<string> lst2)
        {
            // Keeps the table's columns that are not system columns, then removes the listed
            // fields so they do not count toward deciding whether a row is copied.
            List<string> lst = lst1.Except(lst2).ToList();
            lst.Remove("CYEAR");
            lst.Remove("EXCEEDED_AMOUNT");
            lst.Remove("ALLW_DED_CODE");
            lst.Remove("IS_ALLOWANCE");
            lst.Remove("TRAVEL_REQ_TRANS_NO");
            lst.Remove("ORDERING");
            return lst;
        }

        /// <summary>
        /// Do a validation whether current row contain value, for amount field must be greater than 0.
        /// </summary>
        private bool ToCopy(IEnumerable<string> lstColumn, DataRow dr)
        {
            foreach (string item in lstColumn)
            {
                // Returns true at the first column with a value. A name containing both AMOUNT and
                // DATE is tested as an amount, and an empty column list gives false.
                if (item.Equals("SUBCODE")) continue;
                if (item.Contains("CURRENCY") || item.Contains("AMOUNT") || item.Contains("EXG_RATE"))
                {
                    if (dr[item].ToDouble() > 0)
                        return true;
                }
                else if (item.Contains("DATE"))
                {
                    if (dr[item].ToDateTime() != DateTime.MinValue)
                        return true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr[item].ToString()))
                        return true;
                }
            }
            return false;
        }
    }
}
