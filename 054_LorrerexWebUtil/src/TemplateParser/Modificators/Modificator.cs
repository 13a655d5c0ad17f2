/*
 * Defines string transformations that each rewrite a value in place through a ref parameter, so
 * one value can pass through several in turn, each receiving the previous result. The subclasses
 * turn newlines into <br>, escape HTML-special characters, change case, trim whitespace or supply
 * a fallback. All except DEFAULT dereference Value directly and throw on null.
 */
using System.Collections;

namespace Lorrerex.WebUtil.TemplateParser.Modificators
{
    public abstract class Modificator
    {
        /// <summary>
        /// Created empty for each instance. The read-only property below exposes this same
        /// Hashtable, so callers can change its entries but cannot replace it.
        /// </summary>
        protected Hashtable _parameters = new Hashtable();

        public Hashtable Parameters
        {
            get { return _parameters; }
        }

        public abstract void Apply(ref string Value, params string[] Parameters);
    }

    class NL2BR : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.Replace("\n", "<br>");
        }
    }

    class HTMLENCODE : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            // Ampersands are escaped first so that the entities added by the later steps are not
            // escaped again: "<" becomes "&lt;", not "&amp;lt;".
            Value = Value.Replace("&", "&amp;");
            Value = Value.Replace("<", "&lt;");
            Value = Value.Replace(">", "&gt;");
            Value = Value.Replace("\"", "&quot;");
            Value = Value.Replace("'", "&#39;");
        }
    }

    class UPPER : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.ToUpper();
        }
    }

    class LOWER : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.ToLower();
        }
    }

    class TRIM : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.Trim();
        }
    }

    class TRIMEND : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.TrimEnd();
        }
    }

    class TRIMSTART : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            Value = Value.TrimStart();
        }
    }

    class DEFAULT : Modificator
    {
        public override void Apply(ref string Value, params string[] Parameters)
        {
            // Whitespace-only input counts as empty. In that case Parameters must hold at least
            // one element, and its first entry replaces Value.
            if (Value == null || Value.Trim() == string.Empty)
                Value = Parameters[0];
        }
    }
}
