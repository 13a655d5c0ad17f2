/*
 * Binds a grid of claim rows chosen by request parameters. Without dedcode, it shows the
 * sub-medical rows for trans_no, or hides the main and header sections when there is no such
 * number or no rows. With dedcode, it builds one offset row per semicolon-separated code, with
 * employer amounts from matching "_amt" parameters and descriptions from the MED claim codes.
 * Claim codes are cached in ViewState after the first lookup.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class ucRgsCpstSummary : UserControlBasePage
    {
        private const string VsCode = "VsCode";

        protected HtmlGenericControl divMain;
        protected HtmlGenericControl divHeader;
        protected Label lbl;
        protected GridView gvClaim;

        protected void Page_Load(object sender, EventArgs e)
        {
            string sDedCode = Request.Params["dedcode"] ?? string.Empty;

            OpenDB();

            // Offset
            if (string.IsNullOrEmpty(sDedCode))
            {
                if (Request.Params["trans_no"] != null)
                {
                    DataTable dt = new SubMedicalManager().GetSubMedicalData(ref DbConn, Request.Params["trans_no"] ?? "");

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        BindData(dt);
                        CloseDB();
                        return;
                    }
                }

                divMain.Visible = false;
                divHeader.Visible = false;
                CloseDB();
            }
            else
            {
                DataTable dt = eClaimResources.GetRgsOffsetDataTable;
                DataTable dtCode = GetClaimCode();

            CloseDB();

                // Each code takes the remaining receipt balance and then reduces it. With Total
                // 100 and codes A;B whose amounts are 30 and 50, row A shows receipt 100 and
                // employer 30, and row B shows receipt 70 and employer 50.
                string[] arrDedCode = sDedCode.Split(';');
                ClaimCardDataManager tmDataMgr = new ClaimCardDataManager();
                double dReceiptAmt = Request.Params["Total"].ToDouble();

            foreach (string x in arrDedCode)
            {
                    double dEmployerAmt = GetAmount(x);

                DataRow dr = dt.NewRow();
                    dr["TRANS_NO"] = tmDataMgr.GenerateTempTransNo();
                dr["MEDICAL_CODE"] = x;
                dr["MEDICAL_DESC"] = x + " - " + GetDesc(dtCode, x);
                    dr["RECEIPT_AMOUNT"] = dReceiptAmt;
                    dr["EMPLOYER_AMOUNT"] = dEmployerAmt;
                dt.Rows.Add(dr);

                    dReceiptAmt = dReceiptAmt - dEmployerAmt;
            }

            BindData(dt);
        }

        }

        public DataTable GetClaimCode()
        {
            // Returns the ViewState copy when present, so the query runs only while nothing is
            // cached. A failed open returns null without caching; GetDesc then gives an empty
            // description and rows read "code - ".
            if ( ViewState[VsCode] != null )
            {
                return (DataTable)ViewState[VsCode];
            }

            ClaimTemplateAdapter _adpt = new ClaimTemplateAdapter();
            ClaimTemplateAdapter.Parameter _param = new ClaimTemplateAdapter.Parameter();
            _param.Query.Category = "MED";
            if ( !_adpt.Open(ref DbConn, "dtMed", _param) )
            {
                return null;
            }

            DataTable dt = DbConn.dbDataSet.Tables["dtMed"];
            ViewState.Add( VsCode, dt );

            return dt;
        }

        public double GetAmount( string sCode )
        {
            string strParam = string.Empty;

            // Only the three EClaimSession deduction codes get an amount. The LDS code matches any
            // code that starts with it, while the two flexi codes must match exactly, ignoring
            // case. A later match overrides an earlier one, and a code with no match converts an
            // empty string.
            if ( Request.Params[EClaimSession.RgsLdsDeductionCode + "_amt" ] != null && sCode.StartsWith(EClaimSession.RgsLdsDeductionCode) )
            {
                strParam = Request.Params[EClaimSession.RgsLdsDeductionCode + "_amt"];
            }

            if ( Request.Params[EClaimSession.RgsFlexiDeductionCode + "_amt"] != null && sCode.EqualsIgnoreCase( EClaimSession.RgsFlexiDeductionCode ) )
            {
                strParam = Request.Params[EClaimSession.RgsFlexiDeductionCode + "_amt"];
            }

            if ( Request.Params[EClaimSession.RgsFlexiSpecialDeductionCode + "_amt"] != null && sCode.EqualsIgnoreCase( EClaimSession.RgsFlexiSpecialDeductionCode ) )
            {
                strParam = Request.Params[EClaimSession.RgsFlexiSpecialDeductionCode + "_amt"];
            }

            return strParam.ToDouble();
        }
        public void BindData( DataTable dt )
        {
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
        }

        public string GetDesc( DataTable dtCode, string sCode )
        {
            if ( dtCode != null && dtCode.Rows.Count > 0 )
            {
                // Single quotes are doubled so the code stays one string literal in the RowFilter
                // expression; a null code filters on an empty string.
                DataView dv = new DataView( dtCode, "CODE = '" + (sCode ?? string.Empty).Replace("'", "''") + "'", null, DataViewRowState.CurrentRows );

                if ( dv.Count > 0 )
                {
                    return dv[0].Row["DESC"].ToString().Trim();
                }
            }

            return string.Empty;
        }
    }
}
