/*
 * Attribute for methods and properties that only records the string passed to its constructor.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class CheckingKeys : Attribute
    {
        public string name { get; set; }

        public CheckingKeys(string vAttri)
        {
            name = vAttri;
        }
    }
}
