/*
 * Statement text plus named parameter values, added to BaseDataItem. The parameters dictionary is
 * null until assigned.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class OperationItem : BaseDataItem
    {
        public string Statement;
        public Dictionary<string, object> parameters;
    }
}
