/*
 * Holds calendar content as an optional master table and a detail table and packs them into a
 * DataSet on request. When both tables are present, the copies are linked by module and code, so
 * each master row can reach its detail rows. The two table classes fix the column layout of their
 * rows.
 */
using System;
using System.Data;

namespace Lorrerex.Solution.Shared.Calendar
{
    public class CalendarItem
    {
        public DataSource DataSource = new DataSource();
        public bool HasNumbering = false;

        public DataSet DataSet {
            get {
                var dataSet = new DataSet();
                // The relation needs both tables. With only the detail table, the set holds that
                // one table; with no detail table, an empty set is returned even when Master is
                // set.
                if (DataSource.Master != null && DataSource.Data != null)
                {
                    // Copies are added because a DataTable can belong to only one DataSet, and
                    // every read of this property builds a fresh set.
                    dataSet.Tables.Add(DataSource.Master.Copy());
                    dataSet.Tables.Add(DataSource.Data.Copy());

                    // Master must be table 0 and detail table 1, matching the parent and child
                    // column arrays. Passing false creates no constraints, so duplicate master
                    // keys or detail rows without a master do not throw.
                    var rel = new System.Data.DataRelation("Relationship",
                        new[] { dataSet.Tables[0].Columns["Module"], dataSet.Tables[0].Columns["Code"] },
                        new[] { dataSet.Tables[1].Columns["Module"], dataSet.Tables[1].Columns["Code"] }, false);

                    dataSet.Relations.Add(rel);
                }
                else if (DataSource.Data != null)
                {
                    dataSet.Tables.Add(DataSource.Data.Copy());
                }

                return dataSet;
            }
        }
    }

    public class DataSource
    {
        public MasterTable Master { get; set; }
        public DataTable Data { get; set; }
    }

    public class DataTable : System.Data.DataTable
    {
        public DataTable()
        {
            Columns.Add("DATE", typeof(DateTime));
            Columns.Add("ITEM");
            Columns.Add("URL");
            Columns.Add("CODE");
            Columns.Add("COLOR");
            Columns.Add("BGCOLOR");
            Columns.Add("CLASS");
            Columns.Add("MODULE");
            Columns.Add("MAPFIELD");
        }
    }

    public class MasterTable : System.Data.DataTable
    {
        public MasterTable()
        {
            Columns.Add("DATE", typeof(DateTime));
            Columns.Add("CATEGORY");
            Columns.Add("CODE");
            Columns.Add("DESC");
            Columns.Add("TEXT");
            Columns.Add("POSITION");
            Columns.Add("LINK");
            Columns.Add("MODULE");
        }
    }
}
