using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Treats rows as equal when their UseField values match, ignoring case and spaces at the ends.
    /// </summary>
    public class TemplateDataRowComparer : IEqualityComparer<DataRow>
    {
        #region IEqualityComparer<DataRow> Members

        public bool Equals(DataRow x, DataRow y)
        {
            // return true if the fields match:
            return x.Field<string>("UseField").ToUpper().Trim() == y.Field<string>("UseField").ToUpper().Trim();
        }

        public int GetHashCode(DataRow obj)
        {
            // all rows have same hashcode, so that only records with same codes get compared
            return obj.ToString().GetHashCode();
        }

        #endregion
    }
}
