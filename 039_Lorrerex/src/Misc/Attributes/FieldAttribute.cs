/*
 * Marks a property with a display name plus optional settings: audit flag, description, key,
 * read-only flag, code category, language suffix and form layout. The three constructors each fill
 * a different subset and leave the other properties at their defaults.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Property, AllowMultiple = false)]
    public class FieldAttribute : System.Attribute
    {
        public string Name
        {
            get;
            set;
        }
        public bool Audit
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Set from the constructor's auditKey argument, and 0 when that argument is omitted.
        /// </summary>
        public int Key
        {
            get;
            set;
        }
        public bool ReadOnly
        {
            get;
            set;
        }
        public string CodeCategory
        {
            get;
            set;
        }
        public bool LanguageSuffix
        {
            get;
            set;
        }
        /// <summary>
        /// The form property a column is shown in, and its place on the form.
        /// </summary>
        public string FormProperty { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Audit defaults to true here, so [Field("x")] is audited. ReadOnly stays false and
        /// CodeCategory stays null.
        /// </summary>
        public FieldAttribute(string name, bool audit = true, string description = "", int auditKey = 0)
        {
            Name = name;
            Audit = audit;
            Description = description;
            Key = auditKey;
        }
        public FieldAttribute(string name, bool audit, string description, int auditKey, bool readOnly)
        {
            Name = name;
            Audit = audit;
            Description = description;
            Key = auditKey;
            ReadOnly = readOnly;
        }
        /// <summary>
        /// This constructor leaves Audit false, whereas omitting it in the first constructor gives
        /// true.
        /// </summary>
        public FieldAttribute(string name, string codeCategory)
        {
            Name = name;
            CodeCategory = codeCategory;
        }
    }
}
