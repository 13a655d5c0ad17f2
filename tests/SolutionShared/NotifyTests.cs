/*
 * Checks two ends of a notification on the shipped company database: the preview that gathers
 * mails without an error, and the mail log row kept for a sent mail. The preview runs in a second
 * application domain whose base folder is the test assembly's, through a MarshalByRefObject, so
 * all of its setup and the notifier call happen inside that domain and only a string comes back.
 * Both tests sit in the shared-database collection, so they never run alongside other tests that
 * change the process-wide settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// The notification preview (049 Notification.aspx) through 043's BaseNotify on the shipped schema: TimeSheet has
    /// no NotifyBatch.Reminder, so the notifier falls back to Notify.Reminder, and the data comes from CFG_NOTIFY.
    /// It runs where the program's folder holds Menu/module.xml (ModuleHandler reads it there): the tests' folder.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class NotifyTests
    {
        /// <summary>
        /// Being a MarshalByRefObject, a Preview made in another domain is reached through a proxy,
        /// so Run executes in that domain.
        /// </summary>
        public class Preview : MarshalByRefObject
        {
            public string Run()
            {
                using (var db = SolutionSharedDb.Shipped())
                {
                    // SQL_DATA gives the rows to mail and SQL_VARIABLE gives the HEADER and FOOTER
                    // values; the active CFG_MAIL row with the same module and value is the
                    // template.
                    db.Run("INSERT INTO CFG_NOTIFY (MODULE, [VALUE], [ROLE], MAIL_VALUE, SQL_DATA, SQL_VARIABLE) VALUES ('TimeSheet', 'Reminder', 'hr', 'Reminder', 'select ID, EMP_NO, EMP_NAME from EMPLOYEE', 'select ''Dear'' as HEADER, ''Regards'' as FOOTER')",
                        "INSERT INTO CFG_MAIL (MODULE, [VALUE], ACTIVE, [FROM], SUBJECT, TEMPLATE) VALUES ('TimeSheet', 'Reminder', '1', 'hr@example.com', 'Reminder', 'Hello')");
                    // Role "hr" matches the ROLE of the CFG_NOTIFY row added above.
                    var credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", EmpNo = "ADMIN", LoginId = "ADMIN", Role = "hr", Language = "En" };
                    var notify = new BaseNotify(credential);
                    var mails = new List<MailItem>();
                    // The mails list is passed in empty and read afterwards, so the notifier adds
                    // one item for each mail it prepares.
                    notify.NotifyBatch(credential, new NotifyItem(), "hr", "Reminder", new string[0], "http://localhost/Solution/Notification.aspx", true, mails);
                    // Joins the error text and each collected To as "error|to1,to2", so with no
                    // error the result starts with the bar.
                    return notify.ErrMsg + "|" + string.Join(",", mails.ConvertAll(m => m.To));
                }
            }
        }

        [Fact]
        public void ThePreviewListsAMailPerEmployeeWithNoError()
        {
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Preview).Assembly.Location) + "/" };
            var domain = AppDomain.CreateDomain("preview", null, setup);
            // The domain is unloaded in finally, so a failed assertion does not leave it loaded.
            try
            {
                var preview = (Preview)domain.CreateInstanceAndUnwrap(typeof(Preview).Assembly.FullName, typeof(Preview).FullName);
                Assert.Equal("|e001@example.com,e002@example.com", preview.Run());
            }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void TheMailLogTakesASentMailWithItsKeys()
        {
            // The row 043's MailManager writes for each mail (KEY1-3: a notification's company, module and mail value).
            using (var db = SolutionSharedDb.Shipped())
            {
                var credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", EmpNo = "ADMIN", LoginId = "ADMIN" };
                var log = new MailLogEntity { Status = "Success", To = "e001@example.com", Subject = "Reminder", Body = "<p>Dear</p>", Key1 = "DEMO", Key2 = "TimeSheet", Key3 = "Reminder" };
                // Insert gives the count of rows written, which is one for one entry.
                Assert.Equal(1, new MailLogHandler(credential).Insert(log));
                Assert.Equal("Reminder", db.Scalar("SELECT KEY3 FROM LOG_MAIL WHERE [TO] = 'e001@example.com'"));
            }
        }
    }
}
