using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Treats rows as equal when their ID values match after trimming; case matters.
    /// </summary>
    public class MedicalDataRowComparer : IEqualityComparer<DataRow>
    {
        #region IEqualityComparer<DataRow> Members

        public bool Equals(DataRow x, DataRow y)
        {
            // return true if the fields match:
            return x.Field<string>("ID").Trim() == y.Field<string>("ID").Trim();
        }

        public int GetHashCode(DataRow obj)
        {
            // all rows have same hashcode, so that only records with same codes get compared
            return obj.ToString().GetHashCode();
        }

        #endregion
    }
}
