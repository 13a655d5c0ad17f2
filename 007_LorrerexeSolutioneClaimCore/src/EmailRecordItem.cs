/*
 * Holds one EMAIL table row: category, sender, recipients, subject, body, an HTML flag, CC, queue
 * and send DateTimes, and an ESCALATOR_SUPERVISOR_CODE string, each tied to its column by
 * attributes. MAIL_ID is the int key whose Field attribute carries true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// IS_BODY_HTML is held as a string, not a bool. It is marked Loggable(false) and has no
    /// Description or Field attribute, unlike the other columns. dtQueueOn and dtSendOn are
    /// non-nullable DateTime values, so a record cannot hold an empty SEND_ON here; it reads the
    /// default DateTime until assigned. The ESCALATOR_SUPERVISOR_CODE column is held in sTransNo,
    /// with the Description "Trans No.".
    /// </summary>
    [Table("EMAIL")]
    [Description("EMAIL Table")]
    public class EmailRecordItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable< Core.EmailRecordItem> itmEmailRecord;
        #endregion
       
        #region -Properties-

        //id
        [Column("MAIL_ID")]
        [Description("MAIL_ID")]
        [Field("MAIL_ID", true)]
        public int iMailID { get; set; }

        //Category
        [Column("CATEGORY")]
        [Description("Category")]
        [Field("CATEGORY")]
        public string sCat { get; set; }

        //From
        [Column("MAIL_FROM")]
        [Description("Mail From")]
        [Field("MAIL_FROM")]
        public string sMailFrom { get; set; }

        //To
        [Column("MAIL_TO")]
        [Description("Email To")]
        [Field("MAIL_TO")]
        public string sMailTo { get; set; }

        //Subject
        [Column("MAIL_SUBJECT")]
        [Description("Email Subject")]
        [Field("MAIL_SUBJECT")]
        public string sMailSubject { get; set; }

        //Body
        [Column("MAIL_BODY")]
        [Description("Email Body")]
        [Field("MAIL_BODY")]
        public string sMailBody { get; set; }

        //Email Body is Html Format
        [Column("IS_BODY_HTML")]
        [Loggable(false)]
        public string sIsBodyHTML { get; set; }

        //Cc
        [Column("MAIL_CC")]
        [Description("Email Cc")]
        [Field("MAIL_CC")]
        public string sMailCc { get; set; }

        //QueueOn
        [Column("QUEUE_ON")]
        [Description("Email Queue Date")]
        [Field("QUEUE_ON")]
        public DateTime dtQueueOn { get; set; }

        //SendOn
        [Column("SEND_ON")]
        [Description("Email Sent Date")]
        [Field("SEND_ON")]
        public DateTime dtSendOn { get; set; }

        //TransNo
        [Column("ESCALATOR_SUPERVISOR_CODE")]
        [Description("Trans No.")]
        [Field("ESCALATOR_SUPERVISOR_CODE")]
        public string sTransNo { get; set; }

        #endregion
    }
}
