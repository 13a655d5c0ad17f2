/*
 * Reads pages and saves each one along with an optional language row, using PageAdapter for pages
 * and PageLangAdapter for language rows. A language row is tied to its page by the page's Key and
 * Page values. Save copies those values down to the language row, and Delete uses them to remove
 * the language rows first.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PageHandler : BaseHandler
    {
        public PageHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PageParam param) => new PageAdapter(DbPointer).Open(param);
 
        public int Save(string language, List<PageEntity> entities)
        {
            var pageAdapter = new PageAdapter(DbPointer);
            var plAdapter = new PageLangAdapter(DbPointer);
            foreach (var po in entities)
            {
                int rst;
                // An Id that is zero, negative or null marks a new page, which is inserted and its
                // new id returned; any other Id updates the existing page.
                var id = po.Id > 0 ? pageAdapter.Update(po) : rst = pageAdapter.InsertReturnId(po);
                var pl = po.Id > 0 ? po.Id.Value : id;
                if (po.PageLangEntity != null)
                {
                    //Set missig keys and page codes
                    var plo = po.PageLangEntity;
                    // Key and Page are copied from the page so the language row matches its page
                    // even if the caller left them unset.
                    plo.Key = po.Key;
                    plo.Page = po.Page;

                    // An existing language row (nonzero Id) with empty Text is left as it is
                    // instead of being updated.
                    if(string.IsNullOrEmpty(plo.Text) && plo.Id!=0)
                        continue;

                    var plrst = plo.Id > 0 ? plAdapter.Update(plo) : rst = plAdapter.Insert(plo);
                 
                }
            }
            // The method always returns 1 and does not check the adapter results.
            return 1;
        }

        public int Delete(int id)
        {
            var rst = 0;
            var adapter = new PageAdapter(DbPointer);
            var param = new PageParam { Query = { Id = id } };
            var dt = adapter.Open(param);
            // An unknown id deletes nothing and returns 0.
            if (dt.Rows.Count == 0) return 0;

            var key = dt.Rows[0]["KEY"].ToTrim();
            var page = dt.Rows[0]["PAGE"].ToTrim();
            var conditions = new Dictionary<string, object>() { { "KEY", key }, { "PAGE", page } };
            // Language rows matching the page's KEY and PAGE are deleted before the page row, and
            // the return value is only the page delete count.
            rst = new PageLangAdapter(DbPointer).Delete(conditions);
            conditions = new Dictionary<string, object>() { { "ID", id } };
            rst = adapter.Delete(conditions);
            return rst;
        }
    }
}
