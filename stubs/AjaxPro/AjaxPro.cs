// Stand-in for AjaxPro (not served by any registry): keeps the page methods marked [AjaxMethod] callable
// from the browser. RegisterTypeForAjax writes a script object named after the type, with one function
// per marked method; each posts its arguments as a JSON array to ~/ajaxpro.ashx (AjaxPro.AjaxHandler,
// registered in web.config), which calls the method on a new instance, in the request's session (the methods open the
// database from it), and answers with its result as JSON.
// Only the members the project calls.
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute { }

    public static class Utility
    {
        /// <summary>Client call: Type.Method(arg1, ..., [callback(result)]); without a callback the call waits and returns the result.</summary>
        public static void RegisterTypeForAjax(Type t)
        {
            Page page = (Page)HttpContext.Current.Handler;
            string url = VirtualPathUtility.ToAbsolute("~/ajaxpro.ashx") + "?type=" + HttpUtility.UrlEncode(t.AssemblyQualifiedName);
            string js = "var " + t.Name + "={" + string.Join(",", Methods(t).Select(m => m.Name + ":function(){return AjaxProCall('" + url + "&method=" + m.Name + "',arguments);}")) + "};";
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), "call", "function AjaxProCall(u,a){a=[].slice.call(a);var cb=typeof a[a.length-1]=='function'?a.pop():null,x=new XMLHttpRequest();"
                + "x.open('POST',u,cb!=null);x.setRequestHeader('Content-Type','application/json');var done=function(){return JSON.parse(x.responseText);};"
                + "if(cb)x.onload=function(){cb(done());};x.send(JSON.stringify(a));return cb?null:done();}", true);
            page.ClientScript.RegisterClientScriptBlock(t, "type", js, true);
        }

        internal static MethodInfo[] Methods(Type t) => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.IsDefined(typeof(AjaxMethodAttribute), true)).ToArray();
    }

    public class AjaxHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            Type t = Type.GetType(context.Request["type"], true);
            MethodInfo m = Utility.Methods(t).First(x => x.Name == context.Request["method"]);
            JArray args = JArray.Parse(new System.IO.StreamReader(context.Request.InputStream).ReadToEnd());
            object[] values = m.GetParameters().Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : null).ToArray();
            object result = m.Invoke(m.IsStatic ? null : Activator.CreateInstance(t), values);
            context.Response.ContentType = "application/json";
            context.Response.Write(JsonConvert.SerializeObject(result));
        }
    }
}
