/*
 * Reads weekly sheets, saves them and turns their rows into entities. Reads with an employee are
 * routed by credential role, the same way as overtime requests. Insert and Update pass an optional
 * table along to the adapter, and Delete records audit fields before deleting. ToEntities maps
 * each row's fixed fields, then sorts its prefixed columns into overtime, day rate, public
 * holiday, allowance, value and prorated groups. Each group holds either hours or amounts.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class WeeklySheetHandler : BaseHandler
    {
        public WeeklySheetHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region Read
        /// <summary>
        /// Queries naming an employee use the role-based read, and the rest read directly.
        /// </summary>
        public DataTable Get(WeeklySheetParam param)
        {
            if (param.Emp != null)
            {
                return GetByRole(param);
            }

            return new Adapters.WeeklySheetAdapter(base.DbPointer).Open(param);
        }
        /// <summary>
        /// An admin-type role reads by role, "sup" as a supervisor and "emp" as an employee. Any
        /// other role returns null.
        /// </summary>
        public DataTable GetByRole(WeeklySheetParam param)
        {
            var adpt = new Adapters.WeeklySheetAdapter(base.DbPointer);
            DataTable otReq = null;

            if (TimeSheetToken.Role.IsValidRole(base.CredentialToken.Role))
            {
                otReq = adpt.OpenByRole(param);
            }
            else if (base.CredentialToken.Role == "sup")
            {
                otReq = adpt.OpenBySup(param);
            }
            else if (base.CredentialToken.Role == "emp")
            {
                otReq = adpt.OpenByEmp(param);
            }

            return otReq;
        }
        #endregion
        #region Create
        public int Insert(WeeklySheetEntity ent, DataTable dt = null)
        {
            return new Adapters.WeeklySheetAdapter(base.DbPointer).Insert(ent, dt);
        }
        #endregion
        #region Update
        public int Update(WeeklySheetEntity ent, DataTable dt = null)
        {
            return new Adapters.WeeklySheetAdapter(base.DbPointer).Update(ent, dt);
        }
        /// <summary>
        /// UpdateStatus and UpdateStatusToBlank pass the query parameters straight to the adapter.
        /// </summary>
        public int UpdateStatus(WeeklySheetParam prm)
        {
            return new Adapters.WeeklySheetAdapter(base.DbPointer).UpdateStatus(prm);
        }
        public int UpdateStatusToBlank(WeeklySheetParam prm)
        {
            return new Adapters.WeeklySheetAdapter(base.DbPointer).UpdateStatusToBlank(prm);
        }
        #endregion
        #region Delete
        /// <summary>
        /// Audit fields are set on the entity before the adapter deletes it.
        /// </summary>
        public int Delete(WeeklySheetEntity ent, object obj = null)
        {
            base.PrepareRecordAudit(ent);
            return new Adapters.WeeklySheetAdapter(base.DbPointer).Delete(ent, true);
        }
        #endregion

        #region Convert To Entity
        /// <summary>
        /// Returns the first entity, or null when the query finds no rows.
        /// </summary>
        public WeeklySheetEntity ToEntity(WeeklySheetParam param)
        {
            var dt = Get(param);
            return (dt.Rows.Count > 0) ? this.ToEntities(dt).ElementAt(0) : null;
        }
        /// <summary>
        /// No empty check here: an empty table makes ElementAt(0) throw.
        /// </summary>
        public WeeklySheetEntity ToEntity(DataTable weeklysheet)
        {
            return this.ToEntities(weeklysheet).ElementAt(0);
        }
        public IEnumerable<WeeklySheetEntity> ToEntities(DataTable weeklysheet)
        {
            List<WeeklySheetEntity> entities = new List<WeeklySheetEntity>();

            foreach (DataRow row in weeklysheet.Rows)
            {
                // The row goes into an empty copy of the schema so that the table-to-class mappers
                // see exactly one row.
                DataTable dt = weeklysheet.Clone();
                dt.ImportRow(row);
                

                // The main entity and its late, undertime and public holiday parts are each mapped
                // from the same single row.
                WeeklySheetEntity ent = dt.ToClass<WeeklySheetEntity>();
                ent.Late = dt.ToClass<WeeklySheetEntity.LT>();
                ent.Undertime = dt.ToClass<WeeklySheetEntity.UT>();
                ent.PublicHoliday = dt.ToClass<WeeklySheetEntity.PH>();

                

                // Columns are grouped by prefix and keyed by their full column name, which is
                // unique within a table. The _OT, _DR, _PR, _POT, _PDR and _PPR columns hold
                // hours, while _ALW, _VAL and _PALW hold amounts.
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName.StartsWith("_OT"))
                    {
                        ent.Overtime.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                        // An overtime column can have an amount column to go with it. Example:
                        // _OT150 pairs with _AMT150, and that item is then flagged HasAmountField
                        // with its amount set.
                        if (dt.Columns.Contains(string.Format("_AMT{0}", dc.ColumnName.Replace("_OT", ""))))
                        {
                            ent.Overtime.Items[dc.ColumnName].HasAmountField = true;
                            ent.Overtime.Items[dc.ColumnName].Amount = row[string.Format("_AMT{0}", dc.ColumnName.Replace("_OT", ""))].ToDouble();
                        }
                    }
                    else if (dc.ColumnName.StartsWith("_DR"))
                    {
                        ent.DayRate.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_PR"))
                    {
                        ent.DayRate.PublicHoliday.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_ALW"))
                    {
                        ent.Allowance.Items.Add(dc.ColumnName, new ComponentEntity() { Amount = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_VAL"))
                    {
                        ent.Value.Items.Add(dc.ColumnName, new ComponentEntity() { Amount = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_POT"))
                    {
                        ent.ProrateOvertime.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_PDR"))
                    {
                        ent.ProrateDayRate.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_PPR"))
                    {
                        ent.ProrateDayRate.PublicHoliday.Items.Add(dc.ColumnName, new ComponentEntity() { Hour = row[dc.ColumnName].ToDouble() });
                    }
                    else if (dc.ColumnName.StartsWith("_PALW"))
                    {
                        ent.ProrateAllowance.Items.Add(dc.ColumnName, new ComponentEntity() { Amount = row[dc.ColumnName].ToDouble() });
                    }
                }

                entities.Add(ent);
            }

            return entities.AsEnumerable();
        }
        #endregion
    }
}
