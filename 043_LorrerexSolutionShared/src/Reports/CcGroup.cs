/*
 * Loads data for the CcGroup report: CC group rows for the current module joined on EMP_NO, plus
 * the full employee table. Rows whose CC employee terminated before the requested date are
 * dropped. The two tables are returned as DATA and EMPLOYEE.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Notify;

namespace Lorrerex.Solution.Shared.Reports
{
    [Report("CcGroup")]
    public class CcGroup : BaseReportItem
    {
        public override DataSet LoadData(IParam iparam)
        {
            DataSet result = new DataSet();
            BaseReportParam param = iparam as BaseReportParam;
            var dt = GetCcGroup(param);

            var handler = new EmpHandler(CredentialToken);
            var dt2 = handler.Get(new EmpParam());
            dt2.TableName = "EMPLOYEE";
            // EMP_NO values are trimmed before becoming the primary key, so Find with a trimmed CC
            // value matches padded codes. Codes that are duplicates after trimming make setting
            // the key throw.
            foreach (DataRow row in dt2.Rows) row["EMP_NO"] = row["EMP_NO"].ToTrim();
            dt2.PrimaryKey = new[] { dt2.Columns["EMP_NO"] };


            dt.Columns.Add("ACTIVE");
            // Every row starts active, and a CC with no employee record or no termination date
            // stays active. With TerminatedDate left at DateTime.MinValue no date is earlier, so
            // nothing is dropped.
            foreach (DataRow row in dt.Rows)
            {
                row["ACTIVE"] = "1";
                var empNo = row["CC"].ToTrim();
                var row2 = dt2.Rows.Find(empNo);
                if (row2 == null) continue;

                if (!string.IsNullOrEmpty(row2["TERMINATION_DATE"].ToTrim()))
                {
                    // The employee's termination date is copied onto the DATA row, which must
                    // already have a TERMINATION_DATE column.
                    row["TERMINATION_DATE"] = row2["TERMINATION_DATE"].ToDateTime();
                    if (row2["TERMINATION_DATE"].ToDateTime() < param.TerminatedDate)
                    {
                        row["ACTIVE"] = "0";
                    }
                    

                }
            }




            var dataView = dt.AsDataView();
            dataView.RowFilter = "ACTIVE='1'";
                result.Tables.Add(dataView.ToTable());

            result.Tables.Add(dt2.Copy());
            return result;
        }

        public DataTable GetCcGroup(IParam iparam)
        {
            BaseReportParam param = iparam as BaseReportParam;
            var handler = new CcGroupHandler(CredentialToken);
            var p = new CcGroupParam
            {
                Emp = new EmpItem(),
                Column =
                {
                    JoinField = "EMP_NO"
                },
                Query =
                {
                    Module = CredentialToken.Module
                }
            };

            // DateTime.MinValue means no termination filter is passed to the query.
            if (param.TerminatedDate != DateTime.MinValue) p.Emp.TerminationDate = param.TerminatedDate;

            var dt = handler.Get(p);
            dt.TableName = "DATA";
            return dt;
        }
    }
}
