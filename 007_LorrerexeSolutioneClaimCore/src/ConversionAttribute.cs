/*
 * Property-only attribute holding three boolean flags, each false unless set where the attribute
 * is applied; no logic here reads them.
 */
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ConversionAttribute : Attribute
    {
        #region Constructor

        public ConversionAttribute()
        {
        }

        #endregion Constructor

        public bool DataTableConversion { get; set; }

        public bool AllowDbNull { get; set; }

        public bool KeyField { get; set; }
    }
}
