/*
 * Treats two data rows as equal when their UseField values match after upper-casing and trimming,
 * so "Amount " and "AMOUNT" count as one row.
 */
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.Solution.Claim.Core.Control
{
    public class TemplateDataRowComparer : IEqualityComparer<DataRow>
    {
        #region Override.
        public bool Equals(DataRow x, DataRow y)
        {
            // ToUpper runs before Trim; a DBNull UseField comes back as null, so this line throws
            // for it.
            return x.Field<string>("UseField").ToUpper().Trim() == y.Field<string>("UseField").ToUpper().Trim();
        }
        public int GetHashCode(DataRow obj)
        {
            return obj.ToString().GetHashCode();
        }
        #endregion
    }
}
