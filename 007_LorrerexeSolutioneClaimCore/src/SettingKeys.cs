/*
 * Attribute placed on methods or properties to carry a setting key; the constructor argument is
 * stored in name.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class SettingKeys : Attribute
    {
        public String name { get; set; }

        public SettingKeys(String vAttri)
        {
            this.name = vAttri;
        }
    }
}
