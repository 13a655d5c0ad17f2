/*
 * Method or property attribute whose sole data is the constructor's string, kept in name.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class EntKey : Attribute
    {
        public string name { get; set; }

        public EntKey(string vAttri)
        {
            name = vAttri;
        }
    }
}
