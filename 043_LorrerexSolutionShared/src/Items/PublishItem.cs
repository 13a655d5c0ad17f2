/*
 * Pairs a publish entity with its mail configuration entity, on top of BaseDataItem.
 */
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Items
{
    public class PublishItem : BaseDataItem
    {
        public PublishEntity Publish;
        public MailConfigEntity MailSetup;
    }
}
