/*
 * Weekly calendar settings built on BaseCalendarItem, holding an employee list, an optional date
 * range and a code. It also provides a factory for the empty table that calendar rows are put
 * into.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.Solution.Shared.Items
{
    public class WeeklyCalendarItem : BaseCalendarItem
    {
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// MapFieldGrouping, by contrast, starts null.
        /// </summary>
        public List<string> InEmpNos = new List<string>();
        public Nullable<DateTime> StartDate = null;
        public Nullable<DateTime> EndDate = null;
        public string Code = "";
        public List<MapFieldItem> MapFieldGrouping = null;

        /// <summary>
        /// Each call returns a new empty table with typed DATE (DateTime) and IS_SELECTABLE (bool)
        /// columns, then eight string columns, since Columns.Add with only a name makes a string
        /// column. Code filling or reading rows must use these exact names. The two extra columns,
        /// EMP_NAME and EMP_NO, are what set this table apart from the yearly one.
        /// </summary>
        public DataTable CreateDatasource()
        {
            DataTable dataSource = new DataTable();
            DataColumn dateTime = new DataColumn();
            dateTime.ColumnName = "DATE";
            dateTime.DataType = typeof(DateTime);
            dataSource.Columns.Add(dateTime);

            DataColumn isSelectable = new DataColumn();
            isSelectable.ColumnName = "IS_SELECTABLE";
            isSelectable.DataType = typeof(bool);
            dataSource.Columns.Add(isSelectable);

            dataSource.Columns.Add("TEXT");
            dataSource.Columns.Add("REMARK");
            dataSource.Columns.Add("VALUE");
            dataSource.Columns.Add("HIDDEN_VALUE");
            dataSource.Columns.Add("TD_CLASS");
            dataSource.Columns.Add("LBL_CLASS");
            dataSource.Columns.Add("EMP_NAME");
            dataSource.Columns.Add("EMP_NO");

            return dataSource;
        }
    }
}
