using Lorrerex.Data;
using Lorrerex.Data.Helpers;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.Language;


namespace Lorrerex.Solution.Shared.Adapters
{
  public partial class AdvanceReportAdapter : BaseAdapter
  {

  }
}
