/*
 * Sets a claim row's EMPLOYER_AMOUNT to 0 when the employee still has a positive year-to-date
 * balance under either of two deduction claim codes. RgsLdsIfExcess takes its settings from an
 * IClaimCardProcess passed as objParam[0]. It builds a YtdEntitlementAdapter query from those
 * settings and from the row's EMPCODE, then searches the returned entitlement table by claim code.
 * It returns true only when it has changed the row. A missing or wrong-typed first parameter gives
 * false, and an empty objParam throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{    
    public class ExceeededEntitlementHandler
    {
        [ValidateExceededEntKey("RGS_LDS")]
        public bool RgsLdsIfExcess(ref DbConnect dbConn, DataRow dr, params object[] objParam)
        {
            IClaimCardProcess objClaimCardProcess = (objParam[0] as IClaimCardProcess);
            if (objClaimCardProcess != null)
            {
                YtdEntitlementAdapter objYtd = new YtdEntitlementAdapter();
                YtdEntitlementAdapter.Parameter objYtdParam = new YtdEntitlementAdapter.Parameter();

                objYtdParam.Query.EmpNo = dr["EMPCODE"].ToString();
                objYtdParam.Query.LoginDate = objClaimCardProcess.LoginDate;
                objYtdParam.Query.IsEnabledEmpYearlyEntitlement = objClaimCardProcess.EmpYearlyEntitlement;
                objYtdParam.Query.IsEnableEntitlementAdjustment = objClaimCardProcess.EnableEntitlementAdjustment;
                objYtdParam.Query.IsShowCurrentMonthTaken = objClaimCardProcess.IsShowCurrentMonthTaken;
                objYtdParam.Query.CompanyName = objClaimCardProcess.LoginCompany;
                objYtdParam.Query.EnableProrateYearlyEnt = objClaimCardProcess.ProratedYearlyEnt;
                objYtdParam.Query.FinancialYearStartMonth = objClaimCardProcess.FinancialYearStartMonth;
                // Pending claim amounts count toward the balance unless an approver is editing.
                objYtdParam.Query.IncludePendingClaimAmount = !objClaimCardProcess.IsApproverEdit;
                DataTable dt = objYtd.GetEntitlement(ref dbConn, objYtdParam);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<string> lstClaimCode = new List<string>();
                    lstClaimCode.Add(objClaimCardProcess.RgsFlexiDeductionCode);
                    lstClaimCode.Add(objClaimCardProcess.RgsLdsDeductionCode);
                    // The flexi code is checked before the LDS code. The first one with a positive
                    // balance wins and ends the method, and empty codes are skipped.
                    foreach (string sClaimCode in lstClaimCode)
                    {

                        if (!string.IsNullOrEmpty(sClaimCode))
                        {
                            DataView dv = new DataView(dt);
                            // Single quotes are doubled so that a code holding an apostrophe stays
                            // one string literal in the RowFilter expression.
                            dv.RowFilter = "[Claim Code] ='" + sClaimCode.Replace("'", "''") + "'";
                            // Only the first row matching the code is checked. A balance of
                            // exactly 0 does not count.
                            if (dv.Count > 0 && dv[0].Row["Balance"].ToDouble() > 0)
                            {
                                dr["EMPLOYER_AMOUNT"] = 0;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
