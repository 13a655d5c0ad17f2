/*
 * Time-sheet notification that reuses the shared notify logic, then points the generated link at
 * the timesheet flow of the credential's module.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.NotifyBatch.Entry
{
    public class Notify : BaseNotify
    {
        public Notify(CredentialToken credential, TimeSheetToken timesheetToken) : base(credential)
        {
            TimeSheetToken = timesheetToken;
        }

        public TimeSheetToken TimeSheetToken { get; set; }

        public override object GetViewBag(IItem iitem)
        {
            // The cast makes any item that is not a TimeSheetItem throw InvalidCastException
            // before the base view bag is built.
            var itm = (TimeSheetItem) iitem;
            return base.GetViewBag(iitem);
        }

        public override void SetUrl(IItem iitem)
        {
            var itm = (TimeSheetItem) iitem;
            base.SetUrl(iitem);
            var url = ((BaseDataItem) iitem).Url;
            // The base link text is kept when the token's UrlText is null or empty; module and
            // flow are always overwritten.
            if (!string.IsNullOrEmpty(TimeSheetToken.UrlText))
            {
                url.Text = TimeSheetToken.UrlText;
            }
            url.Module = CredentialToken.Module;
            url.Flow = "timesheet";
        }
    }
}
