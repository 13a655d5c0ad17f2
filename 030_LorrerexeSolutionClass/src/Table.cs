/*
 * Attribute that stores a table name for a class. The constructor's argument becomes name, and
 * only classes can carry the attribute.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 自定義註解標籤Table
    /// </summary>
     [AttributeUsage(AttributeTargets.Class)]
    public class Table : Attribute 
    { 
        /// <summary>
        /// 表格列舉值
        /// </summary>
        public string name { get; set; } 

        public Table(string vAttri) 
        { 
            name = vAttri; 
        } 
    } 
}
