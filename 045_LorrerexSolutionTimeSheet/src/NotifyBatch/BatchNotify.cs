/*
 * Builds a batch notification for a supervisor. The recipient's e-mail comes from the EmpEmail
 * lookup by employee number. The view bag carries the result of GetData. SetUrl fills the link
 * with the supervisor role, the TimeSheet module and the recipient's login values.
 */
#region

using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;
using NotifyItem = Lorrerex.Solution.TimeSheet.Items.NotifyItem;

#endregion

namespace Lorrerex.Solution.TimeSheet.NotifyBatch
{
    public class BatchNotify : BaseNotify
    {
        #region Instance Variables

        /// <summary>
        /// Created on the first read of CodeManager and reused for the rest of this instance's
        /// life.
        /// </summary>
        private CodeManager _codeManager;

        #endregion

        #region Protected And Private Properties

        protected CodeManager CodeManager
        {
            get
            {
                // Builds the manager only when the field is still null, using the credential token
                // from the base class.
                return _codeManager ??
                       (_codeManager = new CodeManager(CredentialToken));
            }
        }

        #endregion

        #region Public Properties

        public TimeSheetToken TimeSheetToken { get; set; }

        #endregion

        #region Constructors and Destructors

        public BatchNotify(CredentialToken credential, TimeSheetToken timesheetToken)
            : base(credential, timesheetToken)
        {
            TimeSheetToken = timesheetToken;
        }

        #endregion

        #region Public Methods

        public override string GetTo(IItem iitem)
        {
            // This is a direct cast, so an item of any other type throws InvalidCastException
            // instead of yielding null.
            var item = (NotifyItem)iitem;
            return EmpEmail[item.Recipient.EmpNo];
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.Data = GetData(CredentialToken, item);
            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            // Runs before the assignments below, so the role, module, ids and password set here
            // are the last values written to Url.
            base.SetUrl(iitem);
            var urlItem = ((BaseDataItem)iitem).Url;
            urlItem.Role = "sup";
            urlItem.Module = "TimeSheet";
            urlItem.UserId = item.Recipient.EmpNo;
            urlItem.LoginId = item.Recipient.EmpNo;
            // Pwd is fetched through a new EmpManager for the recipient's employee number, with
            // the base Token cast to TimeSheetToken.
            urlItem.Pwd = new EmpManager(this.CredentialToken, (TimeSheetToken) Token).GetEncrytedPassword(item.Recipient.EmpNo);
        }

        #endregion
    }
}
