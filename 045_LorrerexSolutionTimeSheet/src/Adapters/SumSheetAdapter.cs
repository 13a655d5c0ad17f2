/*
 * Reads and writes summary rows in BRIRENEX_TRANS_SUM. GetField, GetQuery and GetOrderBy turn a
 * SumSheetParam into a column list, indexed WHERE fragments and a sort order. UpdateStatus and
 * UpdateStatusToBlank reuse that GetQuery output inside a correlated update against
 * BRIRENEX_TRANS. Insert and Update hide the base versions: they add per-code hour and amount
 * columns from the entity's collections to the dictionaries from GetInsert and GetUpdate, then
 * call the base dictionary overloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Entities;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class SumSheetAdapter : BaseAdapter
    {
        /// <summary>
        /// Writable through TableName. UpdateStatus and UpdateStatusToBlank read it both as the
        /// update target and as the subquery table aliased S.
        /// </summary>
        private string _tableName = "BRIRENEX_TRANS_SUM";

        public SumSheetAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            var prm = (SumSheetParam)iparam;
            var fields = "*";

            if (prm.Field == SumSheetParam.Fields.SumSheet)
            {
                // A configured list of exactly one column throws. Lists of any other size are
                // joined with commas into the select list.
                if (prm.CustomField.SumSheet.Count == 1)
                {
                    throw new Exception("SumSheet columns is not setup.");
                }

                fields = string.Join(",", prm.CustomField.SumSheet.ToArray());
            }

            return fields;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (SumSheetParam)iparam;

            if (prm.Query.Id.HasValue)
            {
                conditions.Add("ID", prm.Query.Id);
                queries.Add("ID = {0}ID \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.EmpNo))
            {
                conditions.Add("EMP_NO", prm.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }

            if (prm.Query.InEmpNo != null && prm.Query.InEmpNo.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < prm.Query.InEmpNo.Count; i++)
                {
                    var key = "IN_EMP_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    names.Add("{0}" + key);
                    conditions.Add(key, prm.Query.InEmpNo[i]);
                }

                queries.Add("EMP_NO  in (" + string.Join(", ", names.ToArray()) + ") \n");
            }

            if (prm.Query.Date.HasValue)
            {
                conditions.Add("DATE", prm.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }

            // Inclusive date range. START_DATE and END_DATE are separate keys from DATE, so all
            // three filters can be set together.
            if (prm.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("START_DATE", prm.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }

            if (prm.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", prm.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }

            // Each list filter has its own key prefix and index. For pay periods A and B the
            // clause is PAY_PERIOD in ({0}IN_PAY_PERIOD_0, {0}IN_PAY_PERIOD_1), and its keys never
            // clash with the employee or pay cycle keys.
            if (prm.Query.InPayPeriod != null && prm.Query.InPayPeriod.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < prm.Query.InPayPeriod.Count; i++)
                {
                    var key = "IN_PAY_PERIOD_" + i.ToString(CultureInfo.InvariantCulture);
                    names.Add("{0}" + key);
                    conditions.Add(key, prm.Query.InPayPeriod[i]);
                }

                queries.Add("PAY_PERIOD  in (" + string.Join(", ", names.ToArray()) + ") \n");
            }

            if (prm.Query.InPayCycle != null && prm.Query.InPayCycle.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < prm.Query.InPayCycle.Count; i++)
                {
                    var key = "IN_PAY_CYCLE_" + i.ToString(CultureInfo.InvariantCulture);
                    names.Add("{0}" + key);
                    conditions.Add(key, prm.Query.InPayCycle[i]);
                }

                queries.Add("PAY_CYCLE  in (" + string.Join(", ", names.ToArray()) + ") \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Period))
            {
                conditions.Add("PERIOD", prm.Query.Period);
                queries.Add("PERIOD = {0}PERIOD \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var prm = (SumSheetParam)iparam;
            var orderBy = string.Empty;

            // Unhandled order values return an empty string.
            switch (prm.OrderBy)
            {
                case SumSheetParam.OrderBys.EmpNo_Date:
                    orderBy = "EMP_NO, DATE";
                    break;
                case SumSheetParam.OrderBys.Date_EmpNo:
                    orderBy = "DATE, EMP_NO";
                    break;
                case SumSheetParam.OrderBys.Date:
                    orderBy = "DATE";
                    break;
            }

            return orderBy;
        }

        public new int Insert(SumSheetEntity ent)
        {
            var rowAffected = 0;

            // Columns come from GetInsert first, so Dictionary.Add throws ArgumentException if an
            // overtime code repeats a column already present.
            var dicIns = GetInsert(ent);

            foreach (var ot in ent.Overtime.Items)
            {
                var code = ot.Key;
                // Only the hour is inserted for each overtime code, with no amount column.
                var value = ot.Value.Hour;
                dicIns.Add(code, value);
            }

            rowAffected = Insert(dicIns);

            return rowAffected;
        }

        public new int Update(SumSheetEntity ent)
        {
            var rowAffected = 0;

            // Item1 holds the SET columns and Item2 holds the WHERE columns.
            var dic = GetUpdate(ent);
            var dicSet = dic.Item1;
            var dicWhere = dic.Item2;
            foreach (var ot in ent.Overtime.Items)
            {
                var code = ot.Key;
                var value = ot.Value.Hour;
                dicSet.Add(code, value);

                // The amount column name removes every "_OT" from the key and adds the prefix
                // "_AMT", so key "NIGHT_OT" becomes "_AMTNIGHT". The indexer is used here, so an
                // amount column already in the set is overwritten rather than throwing.
                if (ot.Value.HasAmountField)
                {
                    code = string.Format("_AMT{0}", ot.Key.Replace("_OT", ""));
                    value = ot.Value.Amount;
                    dicSet[code] = value;
                }
            }

            foreach (var dy in ent.DayRate.Items)
            {
                var code = dy.Key;
                var value = dy.Value.Hour;
                dicSet.Add(code, value);
            }

            // Public holiday hours sit under DayRate but are added as their own columns. A code
            // equal to a day rate code would throw on Add.
            foreach (var ph in ent.DayRate.PublicHoliday.Items)
            {
                var code = ph.Key;
                var value = ph.Value.Hour;
                dicSet.Add(code, value);
            }

            foreach (var al in ent.Allowance.Items)
            {
                var code = al.Key;
                // Allowances store the amount, not the hours.
                var value = al.Value.Amount;
                dicSet.Add(code, value);
            }

            foreach (var val in ent.Value.Items)
            {
                var code = val.Key;
                var value = val.Value.Hour;
                dicSet.Add(code, value);
            }

            // Resolves to the base dictionary overload, not to this method.
            rowAffected = Update(dicSet, dicWhere);

            return rowAffected;
        }

        /// <summary>
        /// Marks summaries as Approved when any matching daily record (BRIRENEX_TRANS) on the same
        /// employee and date is approved, and skips rows that are already approved.
        /// </summary>
        public int UpdateStatus(SumSheetParam prm)
        {
            var conditions = new Dictionary<string, object>();
            var queries = new List<string>();
            GetQuery(prm, ref queries, ref conditions);
            // The filters built by GetQuery are passed to JoinQuery with the alias T. The
            // resulting text is placed in the subquery's ON clause, right after the employee and
            // date match and before the status test.
            string joinWhere = JoinQuery(queries, "T");

            // The outer test leaves rows already starting with Approved untouched, so a repeat run
            // does not count them again. NULL is included explicitly because NOT LIKE never
            // matches NULL.
            string sqlStr = "update {0} set STATUS = 'Approved' where ID in ( select distinct S.ID from {0} S inner join BRIRENEX_TRANS T on S.EMP_NO = T.EMP_NO and S.DATE = T.DATE {1} and T.STATUS like 'Approved%') and (STATUS not like 'Approved%' or STATUS is null)";
            sqlStr = string.Format(sqlStr, TableName, joinWhere);

            Dictionary<string, object> dic = new Dictionary<string, object>();
            var rowAffected = DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sqlStr, GetDictionary(dic, conditions));

            return rowAffected;
        }

        public int UpdateStatusToBlank(SumSheetParam prm)
        {
            var conditions = new Dictionary<string, object>();
            var queries = new List<string>();
            GetQuery(prm, ref queries, ref conditions);
            string joinWhere = JoinQuery(queries, "T");

            // A summary is blanked when a matching daily row has an empty status. Summaries that
            // are already empty or NULL are skipped, and a NULL status on the daily row does not
            // count as empty.
            string sqlStr = "update {0} set STATUS = '' where ID in ( select distinct S.ID from {0} S inner join BRIRENEX_TRANS T on S.EMP_NO = T.EMP_NO and S.DATE = T.DATE {1} and T.STATUS = '') and (STATUS <> '' and STATUS is not null)";
            sqlStr = string.Format(sqlStr, TableName, joinWhere);

            Dictionary<string, object> dic = new Dictionary<string, object>();
            var rowAffected = DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sqlStr, GetDictionary(dic, conditions));

            return rowAffected;
        }
        
        /// <summary>
        /// Builds the EMP_NO and DATE key pair and passes it to the base Delete overload.
        /// </summary>
        public new int Delete(string empNo, DateTime date)
        {
            var dic = new Dictionary<string, object>
                                         {
                                             { "EMP_NO", empNo },
                                             { "DATE", date },
                                         };
            return Delete(dic);
        }

    }
}
