using System;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 數據表名或視圖名
    /// <para>Db.From</para> 方法的輔助方法
    /// <para>值示例：HUMAN,EMPLOYEE2</para>
    /// <para>表名也可以是子查詢語句</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        /// <summary>
        /// May hold a subquery instead of a table name.
        /// </summary>
        public string Name { get; set; }

        public TableAttribute(string name)
        {
            this.Name = name;
        }

        public TableAttribute() { }
    }

    /// <summary>
    /// 表的字段名
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public string Name { get; set; }

        /// <summary>
        /// Stays 0 when the one-argument constructor is used.
        /// </summary>
        public int Index { get; set; }

        public FieldAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Marks the identity column.
        /// </summary>
        public bool IsIdentity { get; set; }

        /// <summary>
        /// "FieldGroup" marks a property holding a nested item; "DisplayField" one that is shown only.
        /// </summary>
        public string Category { get; set; }

        public FieldAttribute(string name, bool isIdentity)
        {
            this.Name = name;
            this.IsIdentity = isIdentity;
        }

        public FieldAttribute(string name,int index)
        {
            this.Name = name;
            this.Index = index;
        }

        public FieldAttribute() { }
    }

    /// <summary>
    /// Another column-name attribute; ToList, ToClass and ToCollection accept either this or
    /// FieldAttribute, but GetItemValue only reads this one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Column : Attribute
    {
        public string name { get; set; }

        public Column(string vAttri)
        {
            name = vAttri;
        }
    }
}
