/*
 * Holds a page title together with a ResultItem and a list of LstItem entries. The two fields
 * start null since nothing here creates them, and the class has no behavior.
 */
using System.Collections.Generic;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Misc;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.Shared.Core.Items.n
{
    public class AccountItem
    {
        public string PageTitle { get; set; }
        public ResultItem Result;
        public List<LstItem> Item;
    }
}
