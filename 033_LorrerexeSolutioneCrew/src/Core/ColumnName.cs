using System;

namespace Lorrerex.eSolution.eCrew.Core
{
    /// <summary>
    /// Attribute holding the column name of a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnName : Attribute
    {
        private string _name;

        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }


        public ColumnName(String vAttri)
        {
            name = vAttri;
        }
    }

}
