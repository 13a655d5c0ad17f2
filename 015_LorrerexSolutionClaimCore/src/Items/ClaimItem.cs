/*
 * Carries the state of one claim workflow action: which module it belongs to, which event is being
 * raised, the people and transaction involved, and the mail templates and data tables used with
 * it. Module name and page come from the two travel flags, and the three Is...ing flags come from
 * EventId.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ClaimItem : BaseDataItem
    {
        /// <summary>
        /// IsTravelRequest is tested before IsTravelExpense, so if both are set the travel request
        /// module wins. If neither is set, the result is Claim.
        /// </summary>
        public string ModuleName
        {
            get => IsTravelRequest ? "Travel Request" : IsTravelExpense ? "Travel Expense" : "Claim";
        }

        public string ModulePage
        {
            get => IsTravelRequest ? "ApproveTravelRequest" : IsTravelExpense ? "ApproveTravelExpense" : "ClaimApprove";
        }

        public bool IsAdmin { get; set; }
        public bool IsResubmit { get; set; }
        public bool IsApproved { get; set; }
        /// <summary>
        /// EventId "1" means approving, "2" means rejecting and "0" means submitting. Any other
        /// value leaves all three false, and a null EventId throws on read.
        /// </summary>
        public bool IsApproving
        {
            get => EventId.Equals("1");
        }
        public bool IsRejecting
        {
            get => EventId.Equals("2");
        }
        public bool IsSubmitting
        {
            get => EventId.Equals("0");
        }
        public bool IsTravelRequest { get; set; }
        public bool IsTravelExpense { get; set; }
        public string Role { get; set; }
        public string Cycle { get; set; }
        public string EventId { get; set; }
        public string TransNo { get; set; }
        public string Domain { get; set; }
        public string Domain2 { get; set; }
        public string AttachmentPass { get; set; }
        public List<string> RecordIds { get; set; }
        public int Id { get; set; }
        public int Status { get; set; }
        public int CurrentLevel { get; set; }
        public string ClaimCode { get; set; }
        public string RequestId { get; set; }
        public string RecipientEmpNo { get; set; }
        public bool IsEmp { get; set; }
        public List<MailHeaderEntity> MailHeader { get; set; }
        public List<MailTemplateEntity> MailTemplate { get; set; }
        public DataTable EmpData { get; set; }
        public DataTable TransData { get; set; }
        public DataTable TemplateData { get; set; }
        public string CrossCompanyCode { get; set; }
    }
}
