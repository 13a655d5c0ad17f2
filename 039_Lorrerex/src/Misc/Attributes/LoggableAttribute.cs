/*
 * Marks a property as loggable or not, with shared Yes and No instances and a Default equal to
 * Yes. Equality compares only the flag, so IsDefaultAttribute is true for any instance built with
 * true.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Property, AllowMultiple = false)]
    public class LoggableAttribute : System.Attribute
    {
        private readonly bool _loggable;
        public static readonly LoggableAttribute Default;
        public static readonly LoggableAttribute No;
        public static readonly LoggableAttribute Yes;
        public bool Loggable
        {
            get
            {
                return _loggable;
            }
        }
        /// <summary>
        /// Yes is built before Default is assigned, so Default refers to the same instance as Yes.
        /// </summary>
        static LoggableAttribute()
        {
            Yes = new LoggableAttribute(browsable: true);
            No = new LoggableAttribute(browsable: false);
            Default = Yes;
        }
        public LoggableAttribute(bool browsable)
        {
            _loggable = true;
            _loggable = browsable;
        }
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // Anything that is not a LoggableAttribute, including null, is treated as unequal.
            if (!(obj is LoggableAttribute value))
            {
                return false;
            }
            return value.Loggable == _loggable;
        }
        public override bool IsDefaultAttribute()
        {
            return Equals(Default);
        }
    }
}
