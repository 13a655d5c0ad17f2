/*
 * Declares two ways to read pay transactions with one PayTransactionParam filter: as a DataTable
 * or as PayTransactionEntity objects.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface IPayTransactionHandler
    {
        DataTable Get(PayTransactionParam param);
        IEnumerable<PayTransactionEntity> GetEntities(PayTransactionParam param);
    }
}
