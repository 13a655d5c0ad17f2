/*
 * Reads and writes SumSheet records through SumSheetAdapter and converts result tables into
 * SumSheetEntity objects. A read with an Emp filter goes through the role-based query, and any
 * other read uses a plain Open. ToEntities maps each row on its own, filling the fixed members
 * with ToClass and the variable component lists from columns chosen by name prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class SumSheetHandler : BaseHandler
    {
        public SumSheetHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        #region Handler

        public DataTable Get(SumSheetParam param)
        {
            // Setting Emp sends the read through GetByRole, so the caller's role decides which
            // rows come back, and a role that none of its checks accepts yields null.
            if (param.Emp != null)
            {
                return GetByRole(param);
            }
            return new SumSheetAdapter(DbPointer).Open(param);
        }

        public DataTable GetByRole(SumSheetParam param)
        {
            var adp = new SumSheetAdapter(DbPointer);
            DataTable result = null;

            // The IsValidRole test runs first and takes precedence over the "sup" and "emp"
            // checks; any other role leaves result null.
            if (TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
            {
                result = adp.OpenByRole(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                result = adp.OpenBySup(param);
            }
            else if (CredentialToken.Role == "emp")
            {
                result = adp.OpenByEmp(param);
            }

            return result;
        }

        public int Insert(SumSheetEntity sumsheet)
        {
            return new SumSheetAdapter(DbPointer)
                .Insert(sumsheet);
        }

        public int Update(SumSheetEntity ent)
        {
            return new SumSheetAdapter(DbPointer)
                .Update(ent);
        }


        public int UpdateStatus(SumSheetParam prm)
        {
            return new SumSheetAdapter(DbPointer)
                .UpdateStatus(prm);
        }

        public int UpdateStatusToBlank(SumSheetParam prm)
        {
            return new SumSheetAdapter(DbPointer)
                .UpdateStatusToBlank(prm);
        }

        public int Delete(SumSheetEntity sumsheet)
        {
            return new SumSheetAdapter(DbPointer)
                .Delete(sumsheet);
        }

        public int Delete(string empNo, DateTime date)
        {
            return new SumSheetAdapter(DbPointer).Delete(empNo, date);
        }
        #endregion

        public SumSheetEntity ToEntity(SumSheetParam param)
        {
            var res = Get(param);

            // An empty result gives null; otherwise only the first row is mapped.
            return res.Rows.Count <= 0 ? null : ToEntities(res).ElementAt(0);
        }

        public SumSheetEntity ToEntity(DataTable sumsheet)
        {
            // Takes the first mapped row; an empty table makes ElementAt throw
            // ArgumentOutOfRangeException.
            return ToEntities(sumsheet).ElementAt(0);
        }

        public IEnumerable<SumSheetEntity> ToEntities(DataTable sumsheet)
        {
            var result = new List<SumSheetEntity>();

            foreach (DataRow dr in sumsheet.Rows)
            {
                // Each row is copied into an empty clone of the schema, so ToClass, which reads a
                // whole table, maps exactly this one row; the nested LT, UT, WK and PH parts are
                // mapped from the same one-row table.
                var ss = sumsheet.Clone();
                ss.ImportRow(dr);

                var entity = ss.ToClass<SumSheetEntity>();
                entity.Late = ss.ToClass<SumSheetEntity.LT>();
                entity.Undertime = ss.ToClass<SumSheetEntity.UT>();
                entity.Week = ss.ToClass<SumSheetEntity.WK>();
                entity.PublicHoliday = ss.ToClass<SumSheetEntity.PH>();
                foreach (DataColumn col in ss.Columns)
                {
                    // Column names become the item keys. An _OT column stores its hours and, when
                    // a matching amount column exists, that amount too: for "_OT15" the code
                    // removes "_OT" to get "15" and looks up "_AMT15".
                    if (col.ColumnName.StartsWith("_OT"))
                    {
                        entity.Overtime.Items.Add(col.ColumnName, new ComponentEntity { Hour = dr[col.ColumnName].ToDouble() });

                        if (ss.Columns.Contains(String.Format("_AMT{0}", col.ColumnName.Replace("_OT", ""))))
                        {
                            entity.Overtime.Items[col.ColumnName].HasAmountField = true;
                            entity.Overtime.Items[col.ColumnName].Amount = dr[String.Format("_AMT{0}", col.ColumnName.Replace("_OT", ""))].ToDouble();
                        }
                    }
                    else if (col.ColumnName.StartsWith("_DR"))
                        entity.DayRate.Items.Add(col.ColumnName, new ComponentEntity { Hour = dr[col.ColumnName].ToDouble() });
                    else if (col.ColumnName.StartsWith("_PR"))
                        entity.DayRate.PublicHoliday.Items.Add(col.ColumnName, new ComponentEntity { Hour = dr[col.ColumnName].ToDouble() });
                    else if (col.ColumnName.StartsWith("_ALW"))
                        entity.Allowance.Items.Add(col.ColumnName, new ComponentEntity { Amount = dr[col.ColumnName].ToDouble() });
                    else if (col.ColumnName.StartsWith("_VAL"))
                        entity.Value.Items.Add(col.ColumnName, new ComponentEntity { Hour = dr[col.ColumnName].ToDouble() });
                }

                result.Add(entity);
            }

            return result.AsEnumerable();
        }
    }
}
