using System.Data;

namespace Lorrerex.eSolution.eLeave.Report
{
    /// <summary>
    /// Builds report tables in a data set: SelectJoinInto copies the chosen columns of a table's rows
    /// into a new table, where "RELATION.COLUMN" takes the column from the row's parent through that
    /// relation.
    /// </summary>
    public class DataSetHelper
    {
        private readonly DataSet ds;

        public DataSetHelper(ref DataSet dataSet)
        {
            ds = dataSet;
        }

        public DataTable SelectJoinInto(string sTableName, DataTable sourceTable, string sFieldList, string sRowFilter, string sSort)
        {
            string[] fields = sFieldList.Split(',');
            DataTable table = new DataTable(sTableName);
            foreach (string field in fields)
            {
                string[] part = field.Trim().Split('.');
                DataTable from = part.Length == 1 ? sourceTable : ds.Relations[part[0]].ParentTable;
                table.Columns.Add(part[part.Length - 1], from.Columns[part[part.Length - 1]].DataType);
            }
            foreach (DataRow row in sourceTable.Select(sRowFilter, sSort))
            {
                DataRow newRow = table.NewRow();
                for (int i = 0; i < fields.Length; i++)
                {
                    string[] part = fields[i].Trim().Split('.');
                    DataRow from = part.Length == 1 ? row : row.GetParentRow(part[0]);
                    if (from != null) newRow[i] = from[part[part.Length - 1]];
                }
                table.Rows.Add(newRow);
            }
            ds.Tables.Add(table);
            return table;
        }
    }
}
