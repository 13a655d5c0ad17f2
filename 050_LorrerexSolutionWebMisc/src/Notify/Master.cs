/*
 * Base page types that expose per-request model data and a ViewBag, both kept in
 * HttpContext.Items, to page markup.
 */
using System.Collections.Generic;
using System.Web;

namespace Lorrerex.Solution.Web.Misc.Notify
{
    /// <summary>
    /// 视图基类
    /// </summary>
    public abstract class Master : System.Web.UI.Page
    {
    }

    public class ViewPage<T> : Master where T : class
    {
        /// <summary>
        /// 模型（FORM提交时）
        /// </summary>
        public T M;

        /// <summary>
        /// 模型（列表时）
        /// </summary>
        public List<T> Model;

        /// <summary>
        /// 扩展数据
        /// </summary>
        public object ViewBag
        {
            // ViewBag is read from the request's Items on every access, so a value stored after
            // the page is created is still seen.
            get { return HttpContext.Current.Items["ViewBag"]; }
        }
    }

    /// <summary>
    /// 请求页面（使用泛型的新版）
    /// </summary>
    public class ViewPage : Master
    {
        /// <summary>
        /// 扩展数据
        /// </summary>
        public object ViewBag
        {
            get { return HttpContext.Current.Items["ViewBag"]; }
        }

        /// <summary>
        /// 模型（FORM提交时）
        /// </summary>
        public object M = HttpContext.Current.Items["Model"];

        /// <summary>
        /// 模型（列表时）
        /// </summary>
        public object Model = HttpContext.Current.Items["Model"];
    }
}
