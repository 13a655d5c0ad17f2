/*
 * Three attributes each carry one string, stored in a settable Name from the single constructor
 * argument; the first two can mark classes or properties, the last methods or properties.
 */
using System;

namespace Lorrerex.Solution.Web.Base.Approval
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class TemplateAttribute : Attribute
    {
        public string Name { get; set; }

        public TemplateAttribute(string attri)
        {
            Name = attri;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class AccessAttribute : Attribute
    {
        public string Name { get; set; }

        public AccessAttribute(string attri)
        {
            Name = attri;
        }
    }

    /// <summary>
    /// Unlike the two above, this attribute cannot be placed on a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ExpressionHandlerAttribute : Attribute
    {
        public string Name { get; set; }

        /// <summary>
        /// The argument is stored as given, so null or empty stays as is.
        /// </summary>
        public ExpressionHandlerAttribute(string attri)
        {
            Name = attri;
        }
    }

}
