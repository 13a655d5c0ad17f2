/*
 * Generic contract that turns a List of T into a DataTable.
 */
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    public interface IDataTableConverter<T>
    {
        DataTable ToDataTable(List<T> items);
    }
}
