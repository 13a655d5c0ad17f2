/*
 * Declares transfer calculation: a DataTable from a Parameter, the list of TransferItem queries,
 * and allowances and formulas from a TransferEntity layout applied onto a history table passed by
 * ref.
 */
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using Lorrerex.Data;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Managers;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface ITransferManager
    {
        DataTable Calculate(Parameter p);
        List<TransferItem> GetTransferQuerys();
        void SetAllowance(Parameter p, IEnumerable<TransferEntity> layout, ref DataTable dtHist);
        void SetFormula(IEnumerable<TransferEntity> layout, ref DataTable dtHist);
    }
}
