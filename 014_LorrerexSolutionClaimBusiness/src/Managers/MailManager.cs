/*
 * Runs the business side of claim notification mail. It counts supervisor approval levels from an
 * XML setup file and fetches mail header, template and route setup. It inserts templates with
 * their ordered detail rows and deletes header/detail pairs in a fixed order. Existence checks
 * back the setup screens. SendMail sends to each recipient on its own, picks a footer by position
 * and writes one mail record per non-empty recipient. The Notify mail service and LogManager
 * handle delivery and error logging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Notify;
using XmlUtil = Lorrerex.Solution.Claim.Core.Utils.XmlUtil;

namespace Lorrerex.Solution.Claim.Business.Managers {
    public class MailManager : BaseManager {
        public MailManager(CredentialToken credentialToken)
            : base(credentialToken) {
        }

        /// <summary>
        /// Tries the company's own approval file first and falls back to the shared one when it
        /// cannot be loaded. The result is the number of rows in the first table whose ColName
        /// starts with SUPERVISOR_CODE; the trailing * in the RowFilter LIKE is a wildcard. For
        /// example, rows SUPERVISOR_CODE1 to SUPERVISOR_CODE3 give a maximum level of 3.
        /// </summary>
        public int GetMaxApprovalLevel() {
            // The company code is appended straight to ApprovalPath, so the company folder is
            // taken to sit directly under that path.
            System.Data.DataSet dataSet = XmlUtil.GetXml(AppPathUtil.ApprovalPath + base.CredentialToken.Company + "/Claim_Approval.xml");

            if (dataSet == null) dataSet = XmlUtil.GetXml(AppPathUtil.ApprovalPath + "Claim_Approval.xml");

            DataView dataView = new DataView(dataSet.Tables[0]) { RowFilter = "ColName like 'SUPERVISOR_CODE*'" };

            return dataView.Count;
        }

        /// <summary>
        /// The password comes from IntPassHandler for the given employee number and is returned as
        /// that handler gives it.
        /// </summary>
        public string GetUserPassword(string empNo) {
            IntPassHandler pipHandler = new IntPassHandler(base.CredentialToken);

            string password = pipHandler.GetEmpPassword(empNo);
            string originalCompany = string.Empty;

            if (IsCrossCompanyApprover(empNo, base.CredentialToken.Company, out originalCompany)) {
 
            }

            return password;
        }

        /// <summary>
        /// Reads the employee's NEW_IC field through EmployeeHandler and returns that value.
        /// </summary>
        public string GetUserNewIc(string empNo) {
            EmployeeHandler handler = new EmployeeHandler(base.CredentialToken);
            string newIc = handler.GetField(empNo, "NEW_IC");
            string originalCompany = string.Empty;

            if (IsCrossCompanyApprover(empNo, base.CredentialToken.Company, out originalCompany)) {

            }

            return newIc;
        }

        #region Fetch Method

        /// <summary>
        /// Returns the header rows whose Id matches.
        /// </summary>
        public List<MailHeaderEntity> GetMailHeader(int id) {
            MailHeaderParam param = new MailHeaderParam() { Query = { Id = id } };

            return base.GetEntities<MailHeaderEntity>(param).ToList();
        }

        /// <summary>
        /// Detail rows belong to a header through LinkId; only the name, code and description field
        /// set is requested.
        /// </summary>
        public List<MailHeaderDetailEntity> GetMailHeaderColumn(int id) {
            MailHeaderDetailParam param = new MailHeaderDetailParam() { Field = MailHeaderDetailParam.Fields.NameCodeDesc, Query = { LinkId = id } };

            return base.GetEntities<MailHeaderDetailEntity>(param).ToList();
        }

        /// <summary>
        /// Returns the templates set up for one claim code, with code and description fields.
        /// </summary>
        public List<MailTemplateEntity> GetMailTemplate(string claimCode) {
            MailTemplateParam param = new MailTemplateParam() { Field = MailTemplateParam.Fields.CodeDesc, Query = { ClaimCode = claimCode } };

            return base.GetEntities<MailTemplateEntity>(param).ToList();
        }

        /// <summary>
        /// Ordered by ascending sort number, which is the 1-based SortNo that InsertTemplate
        /// assigns from column order.
        /// </summary>
        public List<MailTemplateDetailEntity> GetMailTemplateColumn(int id) {
            MailTemplateDetailParam param = new MailTemplateDetailParam() { Field = MailTemplateDetailParam.Fields.NameCodeDesc, Query = { LinkId = id }, OrderBy = MailTemplateDetailParam.OrderBys.sortno_asc };

            return base.GetEntities<MailTemplateDetailEntity>(param).ToList();
        }

        /// <summary>
        /// The event id string is converted with ToInt before it is used as a filter. Routes come
        /// back by ascending level, so approval level 1 is first.
        /// </summary>
        public List<MailRouteEntity> GetMailRoutes(string claimCode, string eventId) {
            MailRouteParam param = new MailRouteParam() { Field = MailRouteParam.Fields.NameCodeDesc, Query = { ExistClaimCode = claimCode, Event = eventId.ToInt() }, OrderBy = MailRouteParam.OrderBys.level_asc };

            return base.GetEntities<MailRouteEntity>(param).ToList();
        }

        #endregion

        #region Modify Method

        /// <summary>
        /// Inserts the template first and needs its new id for every detail row. A negative id
        /// stops the method with false. If no DataSet is given, or it has no tables, only the
        /// template row is written and the result is true.
        /// </summary>
        public bool InsertTemplate(MailTemplateEntity ent, DataSet ds) {
            int id = base.InsertReturnId<MailTemplateEntity>(ent, null, true);

            if (id < 0) return false;

            if (ds != null && ds.Tables.Count > 0) {
                DataTable dt = ds.Tables["Template"];

                // Only visible controls become detail rows, and they are ordered by ColumnNo. For
                // example, visible columns 4, 2 and 7 get SortNo 1 for column 2, 2 for column 4
                // and 3 for column 7.
                List<ControlPropertiesItem> controls = dt.ToCollection<ControlPropertiesItem>().Where(o => o.Visible == true).OrderBy(o => o.ColumnNo).ToList();
                if (controls.Any()) {
                    // All stops at the first detail insert that returns a negative value and gives
                    // false; later rows are not attempted. An empty visible list skips this and
                    // returns true.
                    return controls.Select((item, i) => new MailTemplateDetailEntity() {
                        SortNo = i + 1,
                        Field = item.FieldName,
                        Description = item.HeaderText,
                        Visible = true,
                        LinkId = id
                    }).All(e => base.Insert<MailTemplateDetailEntity>(e, null, true) >= 0);
                }
            }
            
            return true;
        }

        /// <summary>
        /// The header is deleted before its detail rows. Any result above -1, including 0, counts
        /// as success and lets the detail delete run.
        /// </summary>
        public bool DeleteHeader(int id) {
            if (DeleteMailHeader(id) > -1)
                return DeleteMailHeaderColumn(id) > -1;

            return false;
        }

        /// <summary>
        /// Same order and success rule as DeleteHeader, applied to a template and its detail
        /// columns.
        /// </summary>
        public bool DeleteTemplate(int id) {
            if (DeleteMailTemplate(id) > -1)
                return DeleteMailTemplateColumn(id) > -1;

            return false;
        }

        /// <summary>
        /// The group row is matched on Id and its members on GroupId. Because &amp;&amp;
        /// short-circuits, the member rows are only deleted when the group delete returns more than
        /// -1.
        /// </summary>
        public bool DeleteCc(string groupId) {
            MailCcEntity mccEnt = new MailCcEntity() { Conditions = new[] { new ConditionItem() { Name = MailCcEntity.FieldName.Id.ToString(), Value = groupId } } };
            MailCcDetailEntity mccdEnt = new MailCcDetailEntity() { Conditions = new[] { new ConditionItem() { Name = MailCcDetailEntity.FieldName.GroupId.ToString(), Value = groupId } } };

            return this.Delete<MailCcEntity>(mccEnt, null, true) > -1 && this.Delete<MailCcDetailEntity>(mccdEnt, null, true) > -1;
        }

        /// <summary>
        /// The header is matched by its Id set on the entity. The raw result of base.Delete is
        /// returned so callers can compare it against -1.
        /// </summary>
        public int DeleteMailHeader(int id) {
            MailHeaderEntity ent = new MailHeaderEntity() { Id = id };

            return base.Delete<MailHeaderEntity>(ent, null, true);
        }

        /// <summary>
        /// Matches by condition on LinkId rather than by key, so every detail row of the header is
        /// removed in one call.
        /// </summary>
        public int DeleteMailHeaderColumn(int id) {
            MailHeaderDetailEntity ent = new MailHeaderDetailEntity() { Conditions = new[] { new ConditionItem() { Name = MailHeaderDetailEntity.FieldName.LinkId.ToString(), Value = id } } };

            return base.Delete<MailHeaderDetailEntity>(ent, null, true);
        }

        public int DeleteMailTemplate(int id) {
            MailTemplateEntity ent = new MailTemplateEntity() { Id = id };

            return base.Delete<MailTemplateEntity>(ent, null, true);
        }

        /// <summary>
        /// Removes every detail column linked to the template through LinkId.
        /// </summary>
        public int DeleteMailTemplateColumn(int id) {
            MailTemplateDetailEntity ent = new MailTemplateDetailEntity() { Conditions = new[] { new ConditionItem() { Name = MailTemplateDetailEntity.FieldName.LinkId.ToString(), Value = id } } };

            return base.Delete<MailTemplateDetailEntity>(ent, null, true);
        }

        #endregion

        #region Check Method

        /// <summary>
        /// True when any header has this name. notId is passed as a filter so one record can be
        /// left out of the match.
        /// </summary>
        public bool IsHeaderNameExist(string headerName, int? notId = null) {
            MailHeaderParam param = new MailHeaderParam() { Query = { Name = headerName, NotId = notId } };
            DataTable dtResult = base.Get<MailHeaderEntity>(param);

            return (dtResult != null && dtResult.Rows.Count > 0);
        }

        /// <summary>
        /// True when a template already exists for the claim code, with notId passed as an
        /// exclusion filter.
        /// </summary>
        public bool IsTemplateExist(string claimCode, int? notId = null) {
            MailTemplateParam param = new MailTemplateParam() { Query = { ClaimCode = claimCode, NotId = notId } };
            DataTable dtResult = base.Get<MailTemplateEntity>(param);

            return (dtResult != null && dtResult.Rows.Count > 0);
        }

        public bool IsGroupNameExist(string code, int? notId = null) {
            MailCcParam param = new MailCcParam() { Query = { Name = code, NotId = notId } };
            DataTable dtResult = base.Get<MailCcEntity>(param);

            return (dtResult != null && dtResult.Rows.Count > 0);
        }

        /// <summary>
        /// Only level-1 routes are looked at, so the result says whether the event and claim code
        /// already have a route starting at the first level.
        /// </summary>
        public bool IsRouteExist(string eventId, string claimCode) {
            MailRouteParam param = new MailRouteParam() { Query = { Level = 1, Event = eventId.ToInt(), ClaimCode = claimCode } };
            DataTable dtResult = base.Get<MailRouteEntity>(param);

            return (dtResult != null && dtResult.Rows.Count > 0);
        }

        /// <summary>
        /// Reads the first setup row for the employee and its trimmed EMPCOM. The result is true
        /// only when that value is non-empty and not equal, per EqualsIngoreCase, to
        /// currentCompany. For example, EMPCOM B against current A gives true with originalCompany
        /// B. No row or an empty EMPCOM gives false with originalCompany left empty.
        /// </summary>
        public bool IsCrossCompanyApprover(string empNo, string currentCompany, out string originalCompany) {
            originalCompany = string.Empty;

            SetupParam param = new SetupParam() { Query = { EmpNo = empNo } };
            DataTable dtResult = base.Get<SetupEntity>(param);

            if (dtResult != null && dtResult.Rows.Count > 0) {
                string empCom = dtResult.Rows[0]["EMPCOM"].ToTrim();

                if (!string.IsNullOrEmpty(empCom) && !empCom.EqualsIngoreCase(currentCompany)) {
                    originalCompany = empCom;
                    return true;
                }
            }

            return false;
        }

        #endregion

        public bool SendMail(MailQuery item) {
            int i = 0;
            bool sendCompleted = true;
            // Split keeps empty entries and surrounding spaces. An empty entry sends nothing and
            // writes no record, but it still advances the position counter.
            var recipients = item.MailRecipient.Split(',');

            foreach (string emailTo in recipients) {
                bool isSent = false;
                MailItem mailItem = new MailItem();

                try {
                    // The footer with the link goes only to position 0 of the split list, not to
                    // the first non-empty entry. For example, with "x,y" only x gets it; with ",x"
                    // no one does.
                    if (i == 0)
                        item.ViewBag.Footer = item.MailContentWithLink;
                    else
                        item.ViewBag.Footer = item.MailContentWithoutLink;

                    // A rejected claim always gets the footer without the link, whatever its
                    // position.
                    if (item.IsRejectedClaim) {
                        item.ViewBag.Footer = item.MailContentWithoutLink;
                    }

                    if (!string.IsNullOrEmpty(emailTo)) {
                        mailItem.From = item.MailSender;
                        mailItem.To = emailTo;
                        mailItem.Subject = item.MailSubject;
                        mailItem.ViewBag = item.ViewBag;
                        mailItem.Template = AppPathUtil.TemplateMailPath + "Claim.aspx";

                        // The CC entries are joined with semicolons, a trailing semicolon is
                        // added, then doubled separators are collapsed. For example, a and b;
                        // become a;b;; and then a;b;.
                        if (item.EnableMailCc && item.MailCcList != null && item.MailCcList.Count > 0) {
                            mailItem.Cc = string.Join(";", item.MailCcList.ToArray());
                            mailItem.Cc = mailItem.Cc + ";";
                            mailItem.Cc = mailItem.Cc.Replace(";;", ";");
                        }

                        // This is the shared Notify MailManager, a different class from this one,
                        // built with the same credential token.
                        var managerInstance = new Lorrerex.Solution.Shared.Notify.MailManager(this.CredentialToken);

                        if (managerInstance.Send(mailItem)) {
                            isSent = true;
                        } else {
                            // A failed send is logged to the Mail log and marks the whole call as
                            // failed, but the loop goes on to the next recipient.
                            LogManager.Log("Error found in process: ", LogType.Mail);
                            sendCompleted = false;
                        }
                    }

                    i++;
                } catch (Exception ex) {
                    // The exception text goes to the Mail log. The counter still advances so later
                    // recipients keep the footer rule.
                    LogManager.Log("Exception caught in process: {0}".With(ex), LogType.Mail);
                    sendCompleted = false;
                    i++;
                }

                // A record is written for each non-empty recipient whether or not the send worked.
                // SendDate stays null when it did not, and MailId is a millisecond timestamp. CC
                // is recorded only when CC is enabled.
                if (!string.IsNullOrEmpty(emailTo)) {
                    MailEntity ent = new MailEntity() {
                        Category = "CLM",
                        MailId = DateTime.Now.ToString("yyMMddHHmmssfff"),
                        MailFrom = mailItem.From,
                        MailTo = emailTo,
                        MailCc = item.EnableMailCc ? mailItem.Cc : null,
                        MailSubject = mailItem.Subject,
                        MailBody = mailItem.Body,
                        IsBodyHtml = "Y",
                        TransNo = item.TransNo,
                        QueueDate = DateTime.Now.ToDateTimeNull(),
                        SendDate = isSent ? DateTime.Now.ToDateTimeNull() : null,
                    };

                    base.Insert<MailEntity>(ent, null, true);
                }
            }

            // True only when every non-empty recipient was sent without a failure or an exception.
            return sendCompleted;
        }
    }
}
