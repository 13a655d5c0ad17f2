/*
 * Runs a query through DbConn.FillReader, always passing false for its transaction flag, and
 * returns the reader, which is null unless FillReader sets it.
 */
using System;
using System.Data;

namespace Lorrerex.eSolution.Adapter
{
    public class DirectoryTemplateAdapter : BaseAdapter
    {
        public IDataReader OpenTable(ref Lorrerex.DbUtil.DbConnect DbConn, Boolean bWithTrans, String SQL)
        {
            IDataReader rdr = null;
            bool check = false;

            check = DbConn.FillReader(SQL, false, ref rdr);

            return rdr;
        }
    }
}
