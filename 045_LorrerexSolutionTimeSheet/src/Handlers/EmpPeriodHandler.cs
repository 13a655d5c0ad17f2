/*
 * Reads and writes employee period records through EmpPeriodAdapter. It keeps a loaded set of
 * duty-roster rows in the inherited Table for lookup. Load fills Table for a date range and
 * optional employees. Find then scans Table for the row covering one employee on one date and
 * leaves its index in CurrentRowIndex, so Load must run before Find. Insert, Update and
 * DeleteByEmpAndPeriod pass through to the adapter and return its count.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Misc;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class EmpPeriodHandler : BaseHandler
    {
        public EmpPeriodHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(EmpPeriodParam param)
        {
            return new EmpPeriodAdapter(DbPointer).Open(param);
        }

        public DataTable GetWeeklyRoster(string startPeriod, string endPeriod, string empNos)
        {
            return new EmpPeriodAdapter(DbPointer).GetWeeklyRoster(startPeriod, endPeriod, empNos);
        }

        public int Insert(List<EmpPeriodEntity> ents)
        {
            return new EmpPeriodAdapter(DbPointer).Insert(ents);
        }

        public int Update(List<EmpPeriodEntity> ents)
        {
            return new EmpPeriodAdapter(DbPointer).Update(ents);
        }

        /// <summary>
        /// Both lists are required. An empty list sets ErrMsg and returns -1 before any query, and
        /// a null list throws on Count. The delete is limited to the DutyRoster category.
        /// </summary>
        public int DeleteByEmpAndPeriod(List<string> lstEmp, List<string> lstPeriod)
        {
            if (lstEmp.Count <= 0) { ErrMsg = "Please select the employee."; return -1; }
            if (lstPeriod.Count <= 0) { ErrMsg = "Please select the period."; return -1; }

            var param = new EmpPeriodParam
            {
                Query =
                {
                    InEmpNo = lstEmp,
                    InPeriod = lstPeriod,
                    Category = "DutyRoster"
                }
            };

            return new EmpPeriodAdapter(DbPointer).Delete(param);
        }

        /// <summary>
        /// Returns the first row in Table order whose EMP_NO matches and whose START_DATE to
        /// END_DATE range includes date, with both ends inclusive. CurrentRowIndex is reset to -1
        /// first, so it stays -1 on a miss. A null start or end date makes the lifted comparison
        /// false, so such rows never match.
        /// </summary>
        public bool Find(string empNo, DateTime date)
        {
            CurrentRowIndex = -1;

            for (var i = 0; i < Table.Rows.Count; i++)
            {
                DateTime? startDate = Table.Rows[i]["START_DATE"].ToDate();
                DateTime? endDate = Table.Rows[i]["END_DATE"].ToDate();

                if (empNo == Table.Rows[i]["EMP_NO"].ToTrim())
                {
                    if (date >= startDate)
                    {
                        if (date <= endDate)
                        {
                            CurrentRowIndex = i;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void Load(DateTime startDate, DateTime endDate, string fromEmpNo, string toEmpNo)
        {
            var param = new EmpPeriodParam
            {
                Query = { FromEmpNo = fromEmpNo, ToEmpNo = toEmpNo, Category = "DutyRoster" }
            };

            // Rows are ordered by employee, year, period and start date, so when periods overlap,
            // Find returns the first one in that order.
            param.OrderBy = EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate;

            // A single-day range asks for periods spanning that day. A longer range widens the
            // year filter by one year on each side. For example, 2024-03-01 to 2024-05-31 queries
            // years 2023 through 2025, which also pulls in periods filed under the neighbouring
            // years.
            if (startDate == endDate)
            {
                param.Query.BetweenStartEndDate = startDate;
            }
            else
            {
                param.Query.GreaterEqualYear = startDate.AddYears(-1).Year.ToString();
                param.Query.LesserEqualYear = endDate.AddYears(1).Year.ToString();
            }

            Table = Get(param);
        }

        public void Load(DateTime startDate, DateTime endDate, string empNos = "")
        {
            var param = new EmpPeriodParam
            {
                Query = { Category = "DutyRoster" }
            };

            param.OrderBy = EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate;

            if (startDate == endDate)
            {
                param.Query.BetweenStartEndDate = startDate;
            }
            else
            {
                param.Query.GreaterEqualYear = startDate.AddYears(-1).Year.ToString();
                param.Query.LesserEqualYear = endDate.AddYears(1).Year.ToString();
            }

            // A value containing a comma is split into InEmpNo, so "E01,E02" gives two numbers. A
            // single number goes to EmpNo. An empty string leaves employees unfiltered.
            if (!string.IsNullOrEmpty(empNos))
            {
                if (empNos.Contains(","))
                {
                    param.Query.InEmpNo = empNos.Split(',').ToList();
                }
                else
                {
                    param.Query.EmpNo = empNos;
                }
            }

            Table = Get(param);
        }
    }
}
