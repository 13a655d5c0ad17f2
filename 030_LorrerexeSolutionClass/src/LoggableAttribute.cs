/*
 * Marks a property as loggable or not, with shared Yes, No and Default instances built in the
 * static constructor; Default is the same object as Yes.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    [AttributeUsage(AttributeTargets.Property)]
    public class LoggableAttribute : Attribute
    {
        public static readonly LoggableAttribute Yes;
        public static readonly LoggableAttribute No;
        public static readonly LoggableAttribute Default;


        public bool Loggable
        {
            get { return bLoggable; }
        }

        /// <summary>
        /// Equal when the flags match, so IsDefaultAttribute is true exactly when the flag is true,
        /// and any new LoggableAttribute(true) equals Yes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            LoggableAttribute other = obj as LoggableAttribute;
            return other != null && other.Loggable == bLoggable;
        }

        public override bool IsDefaultAttribute()
        {
            return Equals(Default);
        }

        private bool bLoggable = true;

        static LoggableAttribute()
        {
            Yes = new LoggableAttribute(true);
            No = new LoggableAttribute(false);
            Default = Yes;
        }

        #region Public Constructors

        public LoggableAttribute(bool browsable)
            : base()
        {
            bLoggable = true;
            bLoggable = browsable;
        }

        #endregion
    }
}
