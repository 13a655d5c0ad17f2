/*
 * Attribute for methods and properties that stores one string in name, set by the constructor and
 * changeable later.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class TravelRequestCustomUiAttribute : Attribute
    {
        public string name { get; set; }

        public TravelRequestCustomUiAttribute(string vAttri)
        {
            name = vAttri;
        }
    }
}
