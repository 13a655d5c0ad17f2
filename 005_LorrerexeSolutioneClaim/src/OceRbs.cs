/*
 * Produces a bank payment text file: one REC line per row of the GetMedical table, each followed
 * by INV lines for that employee's claims. LoadData queries the GetMedical, GetBankUser and
 * GetClaim tables and keeps all three in _ds. When the first two have rows, it turns each
 * GetMedical row into a row of the bank file template table. GenerateTextFileFormat calls LoadData
 * itself, writes each template row as one padded line, then reads _ds for the matching claims.
 * ExportBankFile streams the result as a text download.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using System.Web;
using System.Data.OleDb;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using FlexCel.Core;
using FlexCel.Render;
using System.Globalization;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    [BfAttr("OCE_RBS")]
    public class OceRbs : BankFileBasePage
    {
        /// <summary>
        /// Holds all three query tables after LoadData; GenerateTextFileFormat reads its Claim and
        /// Medical tables by name.
        /// </summary>
        private DataSet _ds;

        public override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();
            // ds takes only the first two tables, which the record build needs. It is the return
            // value, and building records replaces its contents with the filled template.
            var ds = new DataSet();
            var bankAdapter = new BankFileAdapter();

            DataTable dtMedicalRelation = bankAdapter.GetMedical(ref dbConn, StartDate, EndDate, PaymentType, CurrencyCode, CompanyCode);

            if (dtMedicalRelation != null)
            {
                ds.Tables.Add(dtMedicalRelation.Copy());
                _ds.Tables.Add(dtMedicalRelation.Copy());
            }

            DataTable dtMedical = bankAdapter.GetBankUser(ref dbConn, StartDate, EndDate, TransDate, PaymentType, Year, CurrencyCode, CompanyCode);

            if (dtMedical != null)
            {
                ds.Tables.Add(dtMedical.Copy());
                _ds.Tables.Add(dtMedical.Copy());
            }

            DataTable dtClaim = bankAdapter.GetClaim(ref dbConn, StartDate, EndDate, PaymentType, CurrencyCode, CompanyCode);

            if (dtClaim != null)
            {
                _ds.Tables.Add(dtClaim.Copy());
            }

            // Records are built only when the GetMedical and GetBankUser tables both have rows.
            // Otherwise the raw query tables are returned; they lack a REC column, so
            // GenerateTextFileFormat writes nothing.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0)
            {
                DataTable dtMedicalIbg = _ds.Tables[0];
                DataTable dtMedicalIbg1 = _ds.Tables[1];
                DataTable dtBankFileTemplate = bankAdapter.GetBankFileTemplate();
                if (dtBankFileTemplate != null)
                {
                    for (int q = 0; q < dtMedicalIbg.Rows.Count; q++)
                    {
                        // dv here and dvNew below are the same DefaultView of the GetBankUser
                        // table, so this employee filter must be copied out with ToTable before
                        // the currency filter replaces it. The filter must match at least one row,
                        // because Rows[0] of the result supplies the payee details.
                        DataView dv = dtMedicalIbg1.DefaultView;
                        dv.RowFilter = "EMP_NO='" + dtMedicalIbg.Rows[q]["EMPCODE"].ToString().Trim() + "' ";
                        DataTable dtMedicalIbg1New = dv.ToTable();

                        // Transfers are FT unless PaymentType is GIRO, which gives GI.
                        string sPayMethod = "FT";
                        switch (PaymentType)
                        {
                            case "GIRO":
                                sPayMethod = "GI";
                                break;
                        }

                        DataRow dr = dtBankFileTemplate.NewRow();
                        string debit_acc_no = string.Empty;
                        DataView dvNew = dtMedicalIbg1.DefaultView;
                        // The debit account is taken from the first GetBankUser row whose CUR_TYPE
                        // equals this row's transfer currency; when none matches it stays empty.
                        dvNew.RowFilter = "CUR_TYPE='" + dtMedicalIbg.Rows[q]["TRANSFER_CURRENCY"] + "'";
                        DataTable dtNew = dvNew.ToTable();
                        if (dtNew.Rows.Count > 0)
                        {
                            debit_acc_no = dtNew.Rows[0]["DEBIT_ACC_NO"].ToString().Trim();
                        }

                        string batch_type = "S";

                        string currency1 = dtMedicalIbg.Rows[q]["TRANSFER_CURRENCY"].ToString();
                        // A transfer currency containing SGD or INR gets batch type B; all others
                        // get S.
                        if (currency1.Contains("SGD") || currency1.Contains("INR"))
                        {
                            batch_type = "B";
                        }

                        // Every template column is set, most to empty strings, because each column
                        // is later written in order at its MaxLength width. An empty value becomes
                        // a run of spaces of that length.
                        dr["REC"] = "REC-";
                        dr["DEBIT_ACC_NO"] = debit_acc_no;
                        dr["DEBIT_ACC_CURRENCY"] = dtMedicalIbg.Rows[q]["TRANSFER_CURRENCY"].ToString().Trim();
                        // The value date is TransDate formatted as yyyyMMdd.
                        dr["DATE"] = TransDate.ToString("yyyyMMdd");
                        dr["BLANK1"] = "";
                        dr["TRANSFER_CURRENCY"] = dtMedicalIbg.Rows[q]["TRANSFER_CURRENCY"].ToString().Trim();
                        dr["TRANSFER_AMOUNT"] = dtMedicalIbg.Rows[q]["TOTAL"].ToString().Trim();
                        dr["TAX_AMOUNT_N"] = "";
                        dr["VAT_AMOUNT_N"] = "";
                        dr["BEN_NAME"] = dtMedicalIbg1New.Rows[0]["EMP_NAME"].ToString().Trim();
                        dr["BEN_STREET"] = dtMedicalIbg1New.Rows[0]["ADDR1"].ToString().Trim();
                        dr["BEN_CITY"] = dtMedicalIbg1New.Rows[0]["ADDR2"].ToString().Trim();
                        dr["BEN_COUNTRY"] = dtMedicalIbg1New.Rows[0]["ADDR3"].ToString().Trim();
                        dr["BEN_ZIP"] = dtMedicalIbg1New.Rows[0]["POSTAL_CODE"].ToString().Trim();
                        dr["TRANS_REF"] = "";
                        dr["ORDERING_COUNTRY_N"] = "";
                        dr["BEN_COUNTRY_N"] = "";
                        dr["BLANK2"] = "";
                        dr["BEN_EMAIL"] = dtMedicalIbg1New.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                        dr["PAYMENT_DETAIL1"] = "";
                        dr["PAYMENT_DETAIL2"] = "";
                        dr["PAYMENT_DETAIL3"] = "";
                        dr["PAYMENT_DETAIL4"] = "";
                        dr["CHEQUE_DELIVERY_MODE"] = "";
                        dr["GIRO_TRANS_CODE_N"] = "";
                        dr["TRANS_TYPE"] = sPayMethod;
                        dr["SENDER_TAX_ID_N"] = "";
                        dr["CHARGING_DETAIL"] = "SHA";
                        dr["PAY_TYPE"] = "DE";
                        dr["CLIENT_REF"] = dtMedicalIbg1New.Rows[0]["CLIENT_REF"].ToString().Trim();
                        dr["BEN_SWIFT_ID"] = dtMedicalIbg1New.Rows[0]["BANK_BRANCH_CODE"].ToString().Trim();
                        dr["BANK_NAME"] = dtMedicalIbg1New.Rows[0]["BANK_NAME"].ToString().Trim();
                        dr["BEN_BANK_BRANCH_N"] = "";
                        dr["BEN_BANK_STREET"] = dtMedicalIbg1New.Rows[0]["BEN_BANK_STREET"].ToString().Trim();
                        dr["BEN_BANK_CITY"] = dtMedicalIbg1New.Rows[0]["BEN_BANK_CITY"].ToString().Trim();
                        dr["BEN_BANK_COUNTRY"] = dtMedicalIbg1New.Rows[0]["BEN_BANK_COUNTRY"].ToString().Trim();
                        dr["PAYMENT_LOCATION"] = "";
                        dr["BEN_ACC_NO"] = dtMedicalIbg1New.Rows[0]["BANK_AC_NO"].ToString().Trim();
                        dr["FX_CONTRACT_NO"] = "";
                        dr["BATCH_TYPE"] = batch_type;
                        dr["TRANS_CATEGORY_N"] = "";
                        dr["DDA_REF"] = "";
                        dr["CHEQUE_NO"] = "";
                        dr["CHEQUE_PRINTING_BRANCH"] = "";
                        dr["CHEQUE_RECEIVER_NAME"] = "";
                        dr["CHEQUE_RECEIVER_STREET"] = "";
                        dr["CHEQUE_RECEIVER_CITY"] = "";
                        dr["CHEQUE_RECEIVER_COUNTRY"] = "";
                        dr["CHEQUE_RECEIVER_ZIP"] = "";
                        dr["ORDERING_CUST_CODE"] = "";
                        dr["ADDTIONAL_CHEQUE_DETAIL1"] = "";
                        dr["ADDTIONAL_CHEQUE_DETAIL2"] = "";
                        dr["ADDTIONAL_CHEQUE_DETAIL3"] = "";
                        dr["ADDTIONAL_CHEQUE_DETAIL4"] = "";
                        dr["BEN_EMAIL2_N"] = "";
                        dr["FX_CONTRACT_DATE_N"] = "";
                        dr["FX_RATE"] = "";
                        dr["INTERMEDIARY_BANK_SWIFT_ID"] = "";
                        dr["INTERMEDIARY_BANK_NAME"] = "";
                        dr["INTERMEDIARY_BANK_STREET"] = "";
                        dr["INTERMEDIARY_BANK_CITY"] = "";
                        dr["INTERMEDIARY_BANK_COUNTRY"] = "";
                        dr["TRANSACTION_CODE"] = "";
                        dr["NATURE_OF_REMITTANCE"] = "";
                        dr["BEN_TYPE"] = "";
                        dr["WHERE_ABOUT"] = "";
                        dr["PAYMENT_TYPE"] = "";

                        dtBankFileTemplate.Rows.Add(dr);
                    }
                    // The returned DataSet then holds only the filled template copy, which
                    // GenerateTextFileFormat reads as table 0.
                    ds.Tables.Clear();
                    ds.Tables.Add(dtBankFileTemplate.Copy());
                }
            }

            return ds;
        }

        public override bool ExportBankFile(ref DbConnect dbConn)
        {
            // The download name is BankFile_ followed by the current day, abbreviated month and
            // year, with a .txt extension. Response.End finishes the request after the bytes are
            // written.
            string fName = "BankFile_" + DateTime.Now.ToString("ddMMMyyyy");
            StringBuilder sb = new StringBuilder();
            GenerateTextFileFormat(ref dbConn, ref sb);

            MemoryStream memoryStream = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fName + ".txt");
            HttpContext.Current.Response.AddHeader("Content-Length", memoryStream.Length.ToString(CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.BinaryWrite(memoryStream.ToArray());
            HttpContext.Current.Response.End();
            memoryStream.Close();

            return true;
        }

        #region text file routines

        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            // This call also refills _ds, which the claim lookups below depend on.
            DataSet ds = LoadData(ref dbConn);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains("REC"))
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string strTextLine = "";
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        string strText = ds.Tables[0].Rows[i][j].ToString().Trim();

                        // Each column is padded to its MaxLength: an empty value becomes MaxLength
                        // spaces, and other text gets trailing spaces up to MaxLength, uncut when
                        // longer. For MaxLength 10, AB becomes AB plus eight spaces. A column with
                        // no MaxLength reports -1 and adds no padding.
                        strTextLine = (strText == "") ?
                            strTextLine + GenerateSpace(ds.Tables[0].Columns[j].MaxLength.ToString(CultureInfo.InvariantCulture)) :
                                strTextLine + GenerateRestSpace(ds.Tables[0].Columns[j].MaxLength, strText);
                    }
                    sb.Append(strTextLine);

                    // Index i also reads the Medical table, pairing with LoadData's one template
                    // row per Medical row, appended in the same order.
                    DataView view = _ds.Tables["Claim"].DefaultView;
                    view.RowFilter = "EMPCODE = '" + _ds.Tables["Medical"].Rows[i]["EMPCODE"].ToString().Trim() + "'";
                    DataTable claim = view.ToTable();

                    sb.Append("\r\n");
                    for (int j = 0; j < claim.Rows.Count; j++)
                    {
                        // A claim line is INV- with the employee code, then the medical code,
                        // medical date as ddMMyyyy, transaction number and employer amount, each
                        // followed by two spaces, and a closing CRLF.
                        sb.Append("INV-" + claim.Rows[j]["EMPCODE"].ToString().Trim() + "  ");
                        sb.Append(claim.Rows[j]["MEDICAL_CODE"].ToString().Trim() + "  ");
                        sb.Append(ConvertUtil.ConvertObjToDateTime(claim.Rows[j]["MEDICAL_DATE"].ToString().Trim()).ToString("ddMMyyyy") + "  ");
                        sb.Append(claim.Rows[j]["TRANS_NO"].ToString().Trim() + "  ");
                        sb.Append(claim.Rows[j]["EMPLOYER_AMOUNT"].ToString().Trim() + "  ");
                        sb.Append("\r\n");
                    }
                }
            }
        }

        #endregion

        #region private routines

        /// <summary>
        /// Returns as many spaces as ConvertUtil.ConvertObjToInt yields for iNo; zero or less gives
        /// an empty string.
        /// </summary>
        private string GenerateSpace(string iNo)
        {
            string sVal = string.Empty;
            int iNoOfSpace = ConvertUtil.ConvertObjToInt(iNo);
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += " ";
            }

            return sVal;
        }

        /// <summary>
        /// Right-pads sText with spaces to iNo characters; longer text is returned unchanged.
        /// </summary>
        private string GenerateRestSpace(int iNo, string sText)
        {
            string sVal = string.Empty;
            int iLength = sText.Length;
            int iNoOfSpace = iNo - iLength;
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += " ";
            }

            return sText + sVal;
        }

        #endregion
    }
}
