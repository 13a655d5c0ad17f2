/*
 * Tags a property with a column name and an identity flag; TableConverter finds properties by
 * exact match on Name.
 */
using System;

namespace Lorrerex.Engine.Leave.Data
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public string Name { get; set; }
        public bool IsIdentity { get; set; }

        public FieldAttribute(string vAttri, bool isIdentity)
        {
            Name = vAttri;
            IsIdentity = isIdentity;
        }
    }
}
