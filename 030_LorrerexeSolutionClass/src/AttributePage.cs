/*
 * Marks a class with a name string (Attri). FactoryPage.Generic reads it back and creates the
 * first IPage type whose Attri equals the requested name, so if two types share a name only the
 * first one scanned can be reached.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 頁面屬性類別
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AttributePage : Attribute
    {
        private string _attri;

        /// <summary>
        /// 屬性特徵
        /// </summary>
        public String Attri
        {
            get { return _attri; }
            set { _attri = value; }
        }
        /// <summary>
        /// 頁面屬性類別
        /// </summary>
        public AttributePage(String vAttri)
        {
            _attri = vAttri;
        }
        
    }

}
