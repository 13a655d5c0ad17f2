/*
 * Tags a class, at most once, with a page identifier that the constructor stores in PageId.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false)]
    public class PageAttribute : System.Attribute
    {
        public string PageId { get; set; }

        public PageAttribute(string pageId)
        {
            PageId = pageId;
        }
    }
}
