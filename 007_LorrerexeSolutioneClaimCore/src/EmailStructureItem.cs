using System.Text;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Carries the pieces of one notification email: its content, style, header and HTML body with
    /// and without a link. It also holds the applicant and the recipient.
    /// </summary>
    public class EmailStructureItem
    {
        public string EmailContent { get; set; }
        public string EmailStyle { get; set; }
        public string Header { get; set; }
        public StringBuilder SbHtmlWithLink { get; set; }
        public string HtmlWithoutLink { get; set; }
        public string EmpNo { get; set; }
        public string RecipientEmpNo { get; set; }
        public string RecipientCompany { get; set; }

        //Reject Content (if reason for rejection is written in the email notification)
        public string RejectContent { get; set; }
    }
}
