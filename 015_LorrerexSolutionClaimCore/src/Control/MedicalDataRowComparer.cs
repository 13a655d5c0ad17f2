/*
 * Treats two data rows as equal when their trimmed CODE values match, so " A01" and "A01 " count
 * as one row; a DBNull CODE comes back as null and Trim then throws.
 */
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.Solution.Claim.Core.Control
{
    public class MedicalDataRowComparer : IEqualityComparer<DataRow>
    {
        #region Override.
        public bool Equals(DataRow x, DataRow y)
        {
            return x.Field<string>("CODE").Trim() == y.Field<string>("CODE").Trim();
        }
        public int GetHashCode(DataRow obj)
        {
            return obj.ToString().GetHashCode();
        }
        #endregion
    }
}
