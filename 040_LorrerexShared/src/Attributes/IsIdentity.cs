/*
 * Marker attribute, allowed only on properties, that carries no data.
 */
using System;

namespace Lorrerex.Shared.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IsIdentity : Attribute
    {
        public IsIdentity()
        {
            
        }
    }
}
