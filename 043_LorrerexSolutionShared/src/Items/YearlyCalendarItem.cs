/*
 * Yearly calendar settings for one employee and one year, built on BaseCalendarItem, with a
 * factory for the empty row table.
 */
using System;
using System.Data;

namespace Lorrerex.Solution.Shared.Items
{
    public class YearlyCalendarItem : BaseCalendarItem
    {
        public string EmpNo = string.Empty;
        /// <summary>
        /// Taken from the local clock's year when the object is created, not when the field is
        /// read.
        /// </summary>
        public int Year = DateTime.Now.Year;

        /// <summary>
        /// Returns a new empty table with typed DATE and IS_SELECTABLE columns and six string
        /// columns. These are the same columns as the weekly table without EMP_NAME and EMP_NO.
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

            return dataSource;
        }
    }
}
