/*
 * Builds a notification from a PublishItem for the Publish.aspx template. The subject, sender and
 * recipients are taken directly from the item's MailSetup. The view bag from the base class is
 * extended with the publish record's date, status, item and description. Every override casts the
 * incoming IItem to PublishItem, so passing any other item type throws an InvalidCastException.
 */
using System.Web;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Notify
{
    public class Publish : Notify
    {
        public Publish(CredentialToken credential) : base(credential) { }
        public Publish(CredentialToken credential, BaseToken token) : base(credential, token) { }

        public override string TemplateName { get { return "Publish.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            var item = (PublishItem)iitem;

            return item.MailSetup.Subject;
        }

        public override string GetFrom(IItem iitem)
        {
            var item = (PublishItem)iitem;

            return item.MailSetup.From;
        }

        public override string GetTo(IItem iitem)
        {
            var item = (PublishItem)iitem;

            return item.MailSetup.To;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (PublishItem)iitem;
            var viewBag = base.GetViewBag(iitem);

            // ToShortDateString uses the current thread culture's short date pattern, so the
            // rendered date format depends on the server's culture settings.
            viewBag.Date = item.Publish.Date.ToDateTime().ToShortDateString();
            viewBag.Status = item.Publish.Status;
            viewBag.Item = item.Publish.Item;
            viewBag.Description = item.Publish.Description;

            return viewBag;
        }
    }
}
