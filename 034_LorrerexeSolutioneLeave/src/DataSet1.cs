using System.Data;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// The data set the eLeave screens bind their grids to: one table for each name the screens
    /// fill (the columns come from the query that fills it).
    /// </summary>
    public class DataSet1 : DataSet
    {
        public DataSet1()
        {
            foreach (string name in new[] { "code", "employee", "employee2", "empccgrp", "empleave", "leav_trx", "leav_trx2" })
                Tables.Add(name);
            // The leave days under each application (the grids' second band).
            Relations.Add("empleaveleav_trx", empleave.Columns.Add("AUTOINC", typeof(int)), leav_trx.Columns.Add("ID", typeof(int)), false);
        }

        public DataTable code { get { return Tables["code"]; } }
        public DataTable employee { get { return Tables["employee"]; } }
        public DataTable employee2 { get { return Tables["employee2"]; } }
        public DataTable empccgrp { get { return Tables["empccgrp"]; } }
        public DataTable empleave { get { return Tables["empleave"]; } }
        public DataTable leav_trx { get { return Tables["leav_trx"]; } }
        public DataTable leav_trx2 { get { return Tables["leav_trx2"]; } }
    }
}
