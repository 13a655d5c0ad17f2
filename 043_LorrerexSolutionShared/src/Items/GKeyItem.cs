/*
 * Extends BaseDataItem with three public string fields: a key, an account and QR image HTML.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Shared.Items
{
    public class GKeyItem : BaseDataItem
    {
        public string Key;
        public string Account;
        public string QrImageHtml;
    }
}
