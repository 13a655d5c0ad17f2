/*
 * One row of a query definition file. The Column names NAME, VALUE and COMMENT tie each property
 * to the matching column, and GetProperty resolves property names through them.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 建立此資料模型以作為讀取存放於查詢字串檔案(Query WebConfig)的來源之一
    /// </summary>
    public class QueryItem
    {
        [Column("NAME")]
        public string Name
        {
            get;
            set;
        }

        [Column("VALUE")]
        public string Value
        {
            get;
            set;
        }

        [Column("COMMENT")]
        public string Comment
        {
            get;
            set;
        }
    }
}
