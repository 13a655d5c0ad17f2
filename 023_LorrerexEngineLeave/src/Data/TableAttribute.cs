using System;

namespace Lorrerex.Engine.Leave.Data
{
    /// <summary>
    /// Names the table a record class maps to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }

        public TableAttribute(string name)
        {
            Name = name;
        }
    }
}
