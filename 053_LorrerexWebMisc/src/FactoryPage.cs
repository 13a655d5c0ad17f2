/*
 * Finds and creates a page object by name. FactoryPage scans a named assembly for types that
 * implement an interface called IPage. It returns a new instance of the first such type whose
 * AttributePage value equals the requested name. PageProvider wraps that lookup in a static call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Lorrerex.Web.Misc
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AttributePage : Attribute
    {
        public string Attri
        {
            get;
            set;
        }
        public AttributePage(string vAttri)
        {
            this.Attri = vAttri;
        }
    }
    public class FactoryPage
    {
        /// <summary>
        /// 获取页面接口
        /// </summary>
        /// <param name="vNamespace">程序集名称</param>
        /// <param name="vName">属性的名称</param>
        /// <returns>IPage 类型的页面接口</returns>
        public IPage Generic(string vNamespace, string vName)
        {

            Assembly result = Assembly.Load(vNamespace);
            Type[] controls = result.GetTypes();
            // Returns null when no type matches. A type without the attribute has a null value, so
            // it matches only a null vName. The instance is created with the parameterless
            // constructor, and only for the first match.
            return (from type in controls
                    where type.GetInterface("IPage") != null
                    select new { type = type, attri = (AttributePage)Attribute.GetCustomAttribute(type, typeof(AttributePage)) } into c
                    select new { r = c, att = c.attri == null ? null : c.attri.Attri } into c
                    where c.att == vName
                    select (IPage)Activator.CreateInstance(c.r.type)).FirstOrDefault();
        }
    }
    public static class PageProvider
    {
        public static IPage Provide(string vNamespace, string vName)
        {
            FactoryPage f = new FactoryPage();
            return f.Generic(vNamespace, vName);
        }
       
    }
}
