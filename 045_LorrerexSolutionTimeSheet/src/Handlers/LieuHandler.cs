/*
 * Reads and writes lieu records through a lieu adapter and converts adapter tables into lieu
 * entities. Load fills the shared Table for a date range and some employees, then SetKey adds a
 * string KEY column built from LINK_ID and makes it the primary key; Find relies on that key.
 * CalcRate sets a timesheet's lieu day from the shift's overtime ratio table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using LieuEntity = Lorrerex.Solution.Shared.Entities.LieuEntity;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class LieuHandler : BaseHandler
    {
        public LieuHandler(CredentialToken credentialToken) : base(credentialToken) { }
        public LieuEntity GetEntity(LieuParam param)
        {
            return this.Get(param).ToClass<LieuEntity>();
        }
        public DataTable Get(LieuParam param)
        {
            return new LieuAdapter(DbPointer).Open(param);
        }
        public int Insert(LieuEntity lieu)
        {
            return new LieuAdapter(DbPointer).Insert(lieu);
        }
        public int Update(LieuEntity lieu, object obj = null)
        {
            return new LieuAdapter(DbPointer).Update(lieu);
        }
        public int Delete(LieuEntity lieu)
        {
            return new LieuAdapter(DbPointer).Delete(lieu);
        }
        public int Delete(int id)
        {
            return new LieuAdapter(DbPointer).Delete(id);
        }
        /// <summary>
        /// Looks up a record by LINK_ID through the KEY primary key and records its row position in
        /// CurrentRowIndex, or -1 when absent. Rows.Find throws if no primary key is set, so a Load
        /// must come first.
        /// </summary>
        public bool Find(int id)
        {
            CurrentRowIndex = -1;
            string key = $"{id}";
            DataRow row = Table.Rows.Find(key);
            if (row != null)
            {
                CurrentRowIndex = Table.Rows.IndexOf(row);
            }
            return CurrentRowIndex > -1;
        }
        public void Load(DateTime startDate, DateTime endDate, string fromEmpNo, string toEmpNo)
        {
            LieuParam param = new LieuParam()
            {
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate,
                    FromEmpNo = fromEmpNo,
                    ToEmpNo = toEmpNo
                }
            };
            Table = this.Get(param);
            SetKey(Table);
        }
        /// <summary>
        /// Employee selection works as in the leave loader: empty means all, a comma-separated
        /// value becomes an IN list, and anything else is an exact match.
        /// </summary>
        public void Load(DateTime startDate, DateTime endDate, string empNos = "")
        {
            LieuParam param = new LieuParam()
            {
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate
                }
            };
            if (!string.IsNullOrEmpty(empNos))
            {
                if (empNos.Contains(",")) param.Query.InEmpNo = empNos.Split(',').ToList();
                else param.Query.EmpNo = empNos;
            }
            Table = this.Get(param);
            SetKey(Table);
        }
        /// <summary>
        /// Adding the KEY column a second time to the same table throws a duplicate-name error.
        /// Setting the primary key also throws if two rows share a trimmed LINK_ID.
        /// </summary>
        public void SetKey(DataTable table)
        {
            if (table != null)
            {
                DataColumn colKey = new DataColumn("KEY", typeof(String))
                {
                    DefaultValue = ""
                };
                table.Columns.Add(colKey);

                foreach (DataRow row in table.Rows)
                {
                    row["KEY"] = $"{row["LINK_ID"].ToTrim()}";
                }
                // Accepting changes keeps the filled KEY values from showing as pending row
                // modifications.
                table.AcceptChanges();
                table.PrimaryKey = new DataColumn[] { Table.Columns["KEY"] };
            }
        }
        /// <summary>
        /// Leaves the timesheet untouched when the shift has no ratios or there is no overtime.
        /// Ratios are checked in order, and the first whose Ceiling is at least the overtime sets
        /// the lieu rate. For example, ceilings 4 and 8 with rates 0.5 and 1 and 6 overtime hours
        /// give a lieu day of 1.
        /// </summary>
        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (shift.Lieu.Ratios == null) return;
            if (!shift.Lieu.Ratios.Any()) return;
            if (timesheet.Overtime.Hours == 0) return;

            double otHour = timesheet.Overtime.Hours;
            foreach (RatioEntity ratio in shift.Lieu.Ratios)
            {
                // A ratio with a null Field or Ceiling ends the whole search, so later ratios are
                // not checked.
                if (ratio.Field == null) return;
                if (ratio.Ceiling == null) return;
                if (otHour <= ratio.Ceiling)
                {
                    timesheet.Lieu.IsLieu = "Y";
                    timesheet.Lieu.Day = (Double)ratio.Rate;
                    return;
                }
            }
        }
        public LieuEntity ToEntity(DataTable lieu)
        {
            // Takes the first converted row; an empty table makes ElementAt throw.
            return ToEntities(lieu).ElementAt(0);
        }
        public IEnumerable<LieuEntity> ToEntities(DataTable lieu)
        {
            List<LieuEntity> lieus = new List<LieuEntity>();

            DataTable table = lieu.Clone();
            foreach (DataRow row in lieu.Rows)
            {
                // Each row is imported alone into the cleared schema copy, so ToClass always sees
                // a one-row table and each row becomes its own entity.
                table.Clear();
                table.ImportRow(row);
                LieuEntity entity = table.ToClass<LieuEntity>();
                lieus.Add(entity);
            }
            return lieus.AsEnumerable();
        }
    }
}
