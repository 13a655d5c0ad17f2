namespace Lorrerex.eSolution.Class
{
    ///<summary>
    /// 排序类型
    ///<para>你也可以使用SQL排序属键词</para>
    ///</summary>
    public class OrderType
    {
        /// <summary>
        /// " ASC"
        /// </summary>
        public const string Asc = " ASC";

        /// <summary>
        /// " DESC"
        /// </summary>
        public const string Desc = " DESC";
    }
}
