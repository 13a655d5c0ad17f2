/*
 * Reads claim transactions and writes GL posting documents through the DbConnect that each method
 * receives by reference. GetTrans returns the MEDICAL rows of one transaction number together with
 * employee names. Update changes a document header's posting date and message. The four Insert
 * overloads each write one row into its own posting table: a header, a GL line, a currency amount
 * or a tax line. Each overload passes the new identity back through the ref id argument.
 */
namespace Lorrerex.eSolution.eClaim.Data.Adapter
{

    using System;
    using System.Data;
    using System.Collections.Generic;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.eClaim.Core;
    using Lorrerex.eSolution.eClaim.Core.DataObject;

    public class GlPostingAdapter : BaseAdapter
    {
        /*************************************************************************/
        public class Query
        {
            public String Id;
        }

        public class Parameter
        {
            public Field Field;

            public GroupBy GroupBy;

            public OrderBy OrderBy;

            public Query Query = new Query();
        }

        public DataTable GetTrans(ref DbConnect dbConn, string transNo)
        {
            // The LEFT JOIN keeps transaction rows whose EMPCODE matches no employee, giving them
            // a null EMP_NAME. Rows sort by MEDICAL_DATE, then by EMPCODE. A failed query and an
            // empty result both return null.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("TRANS_NO", transNo);

            var q = "SELECT M.MEDICAL_CODE,M.MEDICAL_DATE,M.TRANS_NO,M.REF_NO,M.STRING5,M.STRING6,\r\n                            " +
                        "M.STRING1,M.STRING2,M.EMPCODE,E.EMP_NAME,M.COST_CENTRE,\r\n                            " +
                        "M.EMPLOYER_AMOUNT,M.GST_AMOUNT,M.CURRENCY_CODE\r\n" +
                    "                         FROM MEDICAL M\r\n" +
                    "                         LEFT JOIN EMPLOYEE E ON E.EMP_NO=M.EMPCODE";
            q += " WHERE M.TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";

            q += " ORDER BY M.MEDICAL_DATE,M.EMPCODE";
            if (!dbConn.OpenTable(q, false, "dtTrans", prms))
                return null;

            DataTable dt = dbConn.dbDataSet.Tables["dtTrans"];

            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }

            return null;
        }
        public bool Update(ref DbConnect dbConn, DocumentHeader itm)
        {
            // Only PSTNG_DATE and MESSAGE change, on the header row with itm.Id. The item itself
            // goes into the audit array.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ID", itm.Id);
            prms.Add("PSTNG_DATE", itm.PostingDate);
            prms.Add("MESSAGE", itm.Message);

            String q = "update SAP_HEADER set [PSTNG_DATE] = " + dbConn.ParamSyntax + "PSTNG_DATE" +
                       ", [MESSAGE] = " + dbConn.ParamSyntax + "MESSAGE" +
            " where ID = " + dbConn.ParamSyntax + "ID";

            Object[] audit = new Object[] { true, itm, "Update GL Posting Date" };
            if (!dbConn.ExecuteNonQuery(q, false, prms, audit))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
        public bool Insert(ref DbConnect dbConn, DocumentHeader itm, ref int id)
        {
            // Each dictionary key is a column name. GetCombinedSqlString is called twice on the
            // same dictionary, once with Operation.None for the column list and once with
            // Operation.Value for the value list.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("COMP", itm.Comp);
            prms.Add("DOC_DATE", itm.DocDate);
            prms.Add("DO_TYPE", itm.DoType);
            prms.Add("REF_DOC_NO", itm.RefDocNo);
            prms.Add("HEADER_TXT", itm.HeaderTxt);
            prms.Add("USERNAME", itm.Username);
            prms.Add("BUS_ACT", itm.BusAct);
            prms.Add("CATEGORY", itm.Category);

            String field = GetCombinedSqlString(dbConn, Operation.None, prms);
            String paramList = GetCombinedSqlString(dbConn, Operation.Value, prms);

            // The batch's second statement selects SCOPE_IDENTITY(), the identity value generated
            // by the insert in this scope, and ExecuteScalar writes that value into id.
            var q = "insert into {0}({1}) values({2});" +
                    "SELECT SCOPE_IDENTITY() as ID;";
            q = string.Format(q, "SAP_HEADER", field, paramList);
            bool success = dbConn.ExecuteScalar(q, false, ref id, prms);

            // On failure the connection's error text is copied to ErrMsg, and the boolean result
            // is returned either way.
            if (!success)
            {
                this.ErrMsg = dbConn.ErrMsg;
            }

            return success;
        }

        public bool Insert(ref DbConnect dbConn, AccountGl itm, ref int id)
        {
            // GL line insert following the header's pattern. LINK_ID and CATEGORY are bound
            // exactly as the item holds them, and the new row's identity comes back in id.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ITEMNO_ACC", itm.ItmNoAcc);
            prms.Add("GL_ACCOUNT", itm.GlAcc);
            prms.Add("ITEM_TEXT", itm.ItmTxt);
            prms.Add("COSTCENTER", itm.CsrCtr);
            prms.Add("PROFIT_CTR", itm.ProfitCtr);
            prms.Add("WBS_ELEMENT", itm.WbsElement);
            prms.Add("TRADE_ID", itm.TradeId);
            prms.Add("ALLOC_NMBR", itm.AllocNo);
            prms.Add("TAX_CODE", itm.TaxCode);
            prms.Add("LINK_ID", itm.LinkId);
            prms.Add("CATEGORY", itm.Category);

            String field = GetCombinedSqlString(dbConn, Operation.None, prms);
            String paramList = GetCombinedSqlString(dbConn, Operation.Value, prms);

            var q = "insert into {0}({1}) values({2});" +
                    "SELECT SCOPE_IDENTITY() as ID;";
            q = string.Format(q, "SAP_GL", field, paramList);
            bool success = dbConn.ExecuteScalar(q, false, ref id, prms);

            if (!success)
            {
                this.ErrMsg = dbConn.ErrMsg;
            }

            return success;
        }

        public bool Insert(ref DbConnect dbConn, CurrencyAmount itm, ref int id)
        {
            // Amount row insert with the same insert-then-select-identity batch. AMT_DOCCUR and
            // AMT_BASE are bound as the item holds them, with no rounding or conversion here.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ITEMNO_ACC", itm.ItmNoAcc);
            prms.Add("CURR_TYPE", itm.CurrType);
            prms.Add("CURRENCY", itm.Currency);
            prms.Add("AMT_DOCCUR", itm.AmtDoccur);
            prms.Add("AMT_BASE", itm.AmtBase);
            prms.Add("LINK_ID", itm.LinkId);
            prms.Add("CATEGORY", itm.Category);

            String field = GetCombinedSqlString(dbConn, Operation.None, prms);
            String paramList = GetCombinedSqlString(dbConn, Operation.Value, prms);

            var q = "insert into {0}({1}) values({2});" +
                    "SELECT SCOPE_IDENTITY() as ID;";
            q = string.Format(q, "SAP_AMT", field, paramList);
            bool success = dbConn.ExecuteScalar(q, false, ref id, prms);

            if (!success)
            {
                this.ErrMsg = dbConn.ErrMsg;
            }

            return success;
        }

        public bool Insert(ref DbConnect dbConn, AccountTax itm, ref int id)
        {
            // Tax line insert with four columns from the item plus CATEGORY, built and executed
            // the same way as the other overloads.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ITEMNO_ACC", itm.ItmNoAcc);
            prms.Add("GL_ACCOUNT", itm.GlAcc);
            prms.Add("TAX_CODE", itm.TaxCode);
            prms.Add("LINK_ID", itm.LinkId);
            prms.Add("CATEGORY", itm.Category);
            String field = GetCombinedSqlString(dbConn, Operation.None, prms);
            String paramList = GetCombinedSqlString(dbConn, Operation.Value, prms);

            var q = "insert into {0}({1}) values({2});" +
                    "SELECT SCOPE_IDENTITY() as ID;";
            q = string.Format(q, "SAP_TAX", field, paramList);
            bool success = dbConn.ExecuteScalar(q, false, ref id, prms);

            if (!success)
            {
                this.ErrMsg = dbConn.ErrMsg;
            }

            return success;
        }
        public bool Delete(ref DbConnect dbConn, int id)
        {
            return (true);
        }

    }
}
