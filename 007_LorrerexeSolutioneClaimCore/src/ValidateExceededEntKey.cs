/*
 * Method or property marker that keeps the constructor argument in a settable name property.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ValidateExceededEntKey : Attribute
    {
        public string name { get; set; }

        public ValidateExceededEntKey(string vAttri)
        {
            name = vAttri;
        }
    }
}
