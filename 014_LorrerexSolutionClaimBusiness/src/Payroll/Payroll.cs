/*
 * Moves approved allowance claims into payroll. TransferPayroll collects claims that have not yet
 * been transferred, stamps each with the target period and cycle, saves it, and returns totals per
 * employee and allowance code. CreatePayrollToken creates a payroll token object by reflection,
 * stores it with SetSessionInstance under PayrollToken, and returns the module's redirect query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Misc = Lorrerex.Misc;
using WebUtil = Lorrerex.WebUtil;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Business.Payroll
{
  public class Payroll
  {
    /// <summary>
    /// Merges two queries. The first finds claims approved between startDate and endDate whose
    /// Period is queried as "_Blank". The second finds claims already set to the given period. Both
    /// are limited to approved, untransferred allowance claims that have an allowance code. Returns
    /// null, not an empty list, when neither query finds anything.
    /// </summary>
    public List<PayCacheItem> TransferPayroll(CredentialToken credential, string period, string cycle, DateTime startDate, DateTime endDate)
    {
      var handler = new ClaimHandler(credential);
      var payCacheParam = new ClaimParam();
      payCacheParam.Query.GreaterEqualApprovedDate = startDate;
      payCacheParam.Query.LesserEqualApprovedDate = endDate;
      payCacheParam.Query.Period = "_Blank";
      payCacheParam.Query.NotIsTransferred = true;
      payCacheParam.Query.HasAllowanceCode = true;
      payCacheParam.Query.IsAllowance = true;
      payCacheParam.Query.IsApproved = true;
      var lsSourceEnt = new ClaimHandler(credential).GetEntities(payCacheParam).ToList();

      payCacheParam = new ClaimParam();
      payCacheParam.Query.Period = period;
      payCacheParam.Query.NotIsTransferred = true;
      payCacheParam.Query.HasAllowanceCode = true;
      payCacheParam.Query.IsAllowance = true;
      payCacheParam.Query.IsApproved = true;
      var lsTransferEnt = new ClaimHandler(credential).GetEntities(payCacheParam).ToList();

      var lsEnt = lsSourceEnt.Concat(lsTransferEnt).ToList();
      if (lsEnt.Count == 0)
        return null;

      foreach (var claimEntity in lsEnt)
      {
        claimEntity.Period = period;
        claimEntity.Cycle = cycle;
        claimEntity.IsTransferred = true;
        handler.Update<ClaimEntity>(claimEntity, null, false);
      }

      // Produces one PayCacheItem per employee and allowance code. Unit is the claim count and
      // Amount is the sum of EmployerAmount, so two claims for the same employee and code at 50
      // and 30 give Unit 2 and Amount 80. ToList forces the grouping to run before the method
      // returns.
      var result = lsEnt.GroupBy(ent => new { EmpId = ent.EmpNo, Code = ent.AllowanceCode }).Select(grp => new PayCacheItem
      {
        Module = "Claim",
        Category = "Allowance",
        ComId = credential.Company,
        Period = period,
        Cycle = cycle,
        EmpId = grp.Key.EmpId,
        Code = grp.Key.Code,
        Unit = grp.Count(),
        Amount = grp.Sum(e => e.EmployerAmount.ToDouble())
      });
      return result.ToList();
    }
    public static string CreatePayrollToken(CredentialToken credential, Lorrerex.DbUtil.DbConnect DbConn)
    {
      // The payroll token is created from an assembly and type name, with DbConn and the
      // credential as arguments. A null or empty redirect query comes back as an empty string.
      object result = WebUtil.ReflectionUtilSingleton.Instance.CreateInstance("eSolution.ePayroll.Adapters", "eSolution.ePayroll.Adapters.PayrollToken", DbConn, credential);
      WebUtil.ReflectionUtilSingleton.Instance.SetSessionInstance("PayrollToken", result);
      var query = WebUtil.ModuleUtil.ProcessRedirectWithQuery("eSolution.ePayroll.Adapters", DbConn);
      if (!string.IsNullOrEmpty(query))
        return query;
      return string.Empty;
    }
  }
}
