/*
 * Works out an incentive amount for one employee over a period. Incentive rows whose CODE starts
 * with the given code are read: a row without a FILTER sets the base amount, and rows with a
 * FILTER are deductions. Deductions restricted by EMP_FIELD apply only when the employee's record
 * matches, and if any of them match they replace the unrestricted ones. Each deduction's FILTER is
 * counted against the approved timesheet rows, that count times its AMT is subtracted, and the
 * result is floored at zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers.Transfer
{
    public class IncentiveHandler : BaseHandler
    {
        public IncentiveHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public double Calc(string code, string empNo, DateTime startDate, DateTime endDate)
        {
            // A null or empty code yields 0 before any lookup is made.
            if (String.IsNullOrEmpty(code))
                return 0;
            empNo = empNo.Trim();

            var empHnd = new EmpHandler(CredentialToken);
            DataTable employee = empHnd.Get(new EmpParam() { 
                Field = EmpParam.Fields.EmpInfo,
                Query = { EmpNo = empNo }
            });

            var prm = new IncentiveParam()
            {
                Query = { Code = code }
            };
            // This is the incentive-definition handler in the parent Handlers namespace, not this
            // class.
            var incHnd = new Handlers.IncentiveHandler(CredentialToken);
            var incType = incHnd.Get(prm);
            double amt = 0;
            var goodAttIncentive = new List<Tuple<string, double, string>>();
            foreach (DataRow dr in incType.Rows)
            {
                string oCode = dr["CODE"].ToTrim();
                String filter = dr["FILTER"].ToTrim();
                double oAmt;
                oAmt = dr["AMT"].ToDouble();
                // For example, EMP_FIELD "GRADE" with EMP_VALUE "A" becomes the row filter
                // GRADE='A'; a blank EMP_FIELD means the deduction applies to everyone.
                string empFilter = string.IsNullOrEmpty(dr["EMP_FIELD"].ToTrim()) ? string.Empty : string.Format("{0}='{1}'", dr["EMP_FIELD"].ToTrim(), dr["EMP_VALUE"].ToTrim());
                // StartsWith also matches longer codes, so "GA" picks up "GA1". If several
                // unfiltered rows match, the last one read sets amt.
                if (oCode.StartsWith(code))
                {
                    if (!String.IsNullOrEmpty(filter))
                        goodAttIncentive.Add(Tuple.Create(filter, oAmt, empFilter));
                    else
                        amt = oAmt;
                }
            }

            var generalIncentiveCode = new List<Tuple<string, double, string>>();
            var extraIncentiveCode = new List<Tuple<string, double, string>>();
            foreach (var tuple in goodAttIncentive)
            {
                if (string.IsNullOrEmpty(tuple.Item3))
                    generalIncentiveCode.Add(tuple);
                else
                {
                    var dv = new DataView(employee) { RowFilter = tuple.Item3 };
                    if (dv.Count != 0)
                        extraIncentiveCode.Add(tuple);
                }
            }

            // Employee-specific deductions take precedence: if even one matches, the general
            // deductions are ignored entirely.
            goodAttIncentive = extraIncentiveCode.Any() ? extraIncentiveCode : generalIncentiveCode;

            var tsMng = new TimeSheetManager(CredentialToken);
            var tables = tsMng.Get(startDate, endDate, empNo, "Approved", "");

            foreach (var tuple in goodAttIncentive)
            {
                var dv = new DataView(tables) { RowFilter = tuple.Item1 };
                if (dv.Count != 0)
                    amt -= dv.Count * tuple.Item2;
            }

            return amt < 0 ? 0 : amt;
        }
    }
}
