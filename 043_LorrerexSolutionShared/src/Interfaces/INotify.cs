/*
 * Declares how an item is notified: getters build the subject, sender, recipients, view data and
 * URLs from an IItem, and Notify sends it and returns a ResultItem.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Interfaces
{
    public interface INotify
    {
        string GetSubject(IItem iitem);
        string GetFrom(IItem iitem);
        string GetTo(IItem iitem);
        string GetCc(IItem iitem);
        object GetViewBag(IItem iitem);
        string GetUrl(IItem iitem);
        /// <summary>
        /// กรณี iitem marked as deleted
        /// </summary>
        string GetUrl2(IItem iitem);
        void SetUrl(IItem iitem);
        ResultItem Notify(IItem iitem);
    }
}
