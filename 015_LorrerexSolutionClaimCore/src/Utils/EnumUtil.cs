/*
 * Returns an enum value's EnumDescAttribute description, or its name when no attribute is present.
 */
using System;
using System.Reflection;
using static Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public class EnumUtil
    {
        /// <summary>
        /// Get the desc of enumeration
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetEnumDesc(Enum value)
        {
            string description = value.ToString();
            // A value with no matching named field, such as combined flags, makes GetField return
            // null, and the next line then throws.
            FieldInfo fieldInfo = value.GetType().GetField(description);

            var attributes = (EnumDescAttribute[]) fieldInfo.GetCustomAttributes(typeof (EnumDescAttribute), false);
            if (attributes.Length > 0) description = attributes[0].Description;

            return description;
        }
    }
}
