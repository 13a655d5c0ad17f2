using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Web;
using System.Web.Compilation;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Web.Misc.Notify
{
    /// <summary>
    /// Runs a compiled mail template (a page that inherits ViewPage) in the current request and
    /// returns its HTML; the page reads ViewBag and Model from HttpContext.Items.
    /// </summary>
    public class Render
    {
        public dynamic ViewBag { get; set; } = new ExpandoObject();

        public IEnumerable<BaseEntity> Model { get; set; }

        public string DoRender(Type page)
        {
            HttpContext.Current.Items["ViewBag"] = ViewBag;
            HttpContext.Current.Items["Model"] = Model;
            using (var writer = new StringWriter())
            {
                HttpContext.Current.Server.Execute((IHttpHandler)Activator.CreateInstance(page), writer, false);
                return writer.ToString();
            }
        }
    }

    public static class Helper
    {
        /// <summary>
        /// Compiles a template page, given by its virtual path or by its file path under the
        /// application folder.
        /// </summary>
        public static Type Precompile(string template)
        {
            var path = template.Replace('\\', '/');
            if (!path.StartsWith("~"))
                path = "~/" + path.Substring(HttpRuntime.AppDomainAppPath.Replace('\\', '/').TrimEnd('/').Length).TrimStart('/');
            return BuildManager.GetCompiledType(path);
        }
    }
}
