/*
 * Builds a MailMessage from an Item and sends it with SmtpClient in a single call. Failures while
 * building or sending are caught and recorded in Message: it is empty on success and holds the
 * exception text otherwise. Send then optionally logs the outcome and returns whether Message is
 * empty. The mail, its attachments and the client are all disposed before Send returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Sends one mail through the SMTP server its item names; Message keeps the last error.
    /// </summary>
    public class MailUtil
    {
        /// <summary>
        /// A mail and the server settings to send it with. To, Cc and Bcc take several addresses
        /// separated by ',' or ';'.
        /// </summary>
        public class Item
        {
            public string ServerIp { get; set; }
            public string ServerPort { get; set; }
            public bool EnableSsl { get; set; }
            public bool EnableAuthenticate { get; set; }
            public string AuthId { get; set; }
            public string AuthName { get; set; }
            public string AuthPassword { get; set; }
            public string Method { get; set; }
            public string ReturnPath { get; set; }
            public string ClientId { get; set; }
            public string TenantId { get; set; }
            public string ClientSecret { get; set; }

            public string From { get; set; }
            public string To { get; set; }
            public string Cc { get; set; }
            public string Bcc { get; set; }
            public string Reply { get; set; }
            public string Subject { get; set; }
            public string Body { get; set; }
            /// <summary>
            /// Attachments: each file's content and name.
            /// </summary>
            public List<Tuple<byte[], string>> File { get; set; }
            /// <summary>
            /// An image (base64) the body shows through "cid:" + ImageContentId.
            /// </summary>
            public string ImageContent { get; set; }
            public string ImageContentId { get; set; }
            /// <summary>
            /// Writes the outcome of each send to the log.
            /// </summary>
            public bool EnableLogging { get; set; }
        }

        /// <summary>
        /// This is null until the first Send; after each Send it is either empty or the text of the
        /// last error.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// True when the server took the mail; otherwise false with the error in Message.
        /// </summary>
        public bool Send(Item item)
        {
            try
            {
                using (var mail = new MailMessage())
                {
                    // The display name is AuthName when it is set, and otherwise the From address
                    // itself.
                    mail.From = new MailAddress(item.From, string.IsNullOrEmpty(item.AuthName) ? item.From : item.AuthName);
                    AddAddresses(mail.To, item.To);
                    AddAddresses(mail.CC, item.Cc);
                    AddAddresses(mail.Bcc, item.Bcc);
                    if (!string.IsNullOrEmpty(item.ReturnPath))
                        mail.Headers.Add("Return-Path", item.ReturnPath);
                    AddAddresses(mail.ReplyToList, item.Reply);
                    mail.Subject = item.Subject;
                    mail.Body = item.Body;
                    mail.IsBodyHtml = true;
                    if (item.File != null)
                        foreach (var file in item.File)
                            mail.Attachments.Add(new Attachment(new MemoryStream(file.Item1), file.Item2));
                    if (!string.IsNullOrEmpty(item.ImageContent) && !string.IsNullOrEmpty(item.ImageContentId))
                    {
                        // The alternate view repeats the whole body as HTML with the picture
                        // linked to it. The picture is always labelled image/png, whatever its
                        // bytes are. ImageContent that is not valid base64 ends the send with a
                        // FormatException recorded in Message.
                        var view = AlternateView.CreateAlternateViewFromString(item.Body, null, "text/html");
                        view.LinkedResources.Add(new LinkedResource(new MemoryStream(Convert.FromBase64String(item.ImageContent)), "image/png") { ContentId = item.ImageContentId });
                        mail.AlternateViews.Add(view);
                    }

                    int port;
                    // A missing or non-numeric ServerPort falls back to 25: for example, "587"
                    // gives 587, while "" or null gives 25.
                    using (var client = new SmtpClient(item.ServerIp, int.TryParse(item.ServerPort, out port) ? port : 25))
                    {
                        client.EnableSsl = item.EnableSsl;
                        if (item.EnableAuthenticate)
                            client.Credentials = new NetworkCredential(string.IsNullOrEmpty(item.AuthId) ? item.From : item.AuthId, item.AuthPassword);
                        client.Send(mail);
                    }
                }
                // Message is cleared only after both the client and the mail have been disposed,
                // so an error while disposing still counts as a failure.
                Message = string.Empty;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
            if (item.EnableLogging)
                LogUtil.WriteLog($"Mail \"{item.Subject}\" to {item.To}: " + (Message.Length == 0 ? "sent" : Message));
            return Message.Length == 0;
        }

        /// <summary>
        /// Splits on ',' and ';', drops empty pieces and trims each one, so "p; q," adds p and q.
        /// Null or empty input adds nothing.
        /// </summary>
        private static void AddAddresses(MailAddressCollection list, string addresses)
        {
            if (string.IsNullOrEmpty(addresses)) return;
            foreach (var address in addresses.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                list.Add(address.Trim());
        }
    }
}
