/*
 * Builds an HTML fragment of the sub-medical rows tied to a transaction number. Rows that
 * SubMedicalAdapter loads into the connection's dataset are copied into the offset table from
 * eClaimResources. That table is then put in reverse order and rendered by
 * Helper.ConvertToHtmlFile.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class ReceiptManager
    {
        public string GetRgsExtraContent(ref DbConnect dbConn, string sTransNo)
        {
            string sData = string.Empty;

            SubMedicalAdapter adapter = new SubMedicalAdapter();
            SubMedicalAdapter.Parameter param = new SubMedicalAdapter.Parameter();
            param.Query.TransNoFk = sTransNo;

            // A failed load returns null, which callers can tell apart from an empty result.
            if (!adapter.GetClaimData(ref dbConn, "dtSubMed", param))
            {
                return null;
            }

            var dtSubMedical = dbConn.dbDataSet.Tables["dtSubMed"];
            if (dtSubMedical != null && dtSubMedical.Rows.Count > 0)
            {
                var rgsOffsetTable = eClaimResources.GetRgsOffsetDataTable;
                for (int i = 0; i < dtSubMedical.Rows.Count; i++)
                {
                    var row = rgsOffsetTable.NewRow();
                    row["TRANS_NO"] = dtSubMedical.Rows[i]["TRANS_NO"];
                    row["MEDICAL_DESC"] = dtSubMedical.Rows[i]["MEDICAL_DESC"];
                    row["RECEIPT_AMOUNT"] = dtSubMedical.Rows[i]["RECEIPT_AMOUNT"];
                    row["EMPLOYER_AMOUNT"] = dtSubMedical.Rows[i]["EMPLOYER_AMOUNT"];
                    rgsOffsetTable.Rows.Add(row);
                }
                // MEDICAL_CODE is not filled above and is removed before rendering, so it does not
                // appear in the HTML.
                rgsOffsetTable.Columns.Remove("MEDICAL_CODE");
                rgsOffsetTable = rgsOffsetTable.ReverseOrder();
                sData = Helper.ConvertToHtmlFile(rgsOffsetTable, true, false);
            }
            // With no rows the result is only <br/>; otherwise the line break comes before the
            // rendered table.
            sData = "<br/>" + sData;

            return sData;
        }
    }
}
