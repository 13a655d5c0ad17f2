/*
 * Base for entities whose constructor reads FieldAttribute and GroupAttribute from the subclass's
 * properties and builds lookup tables from them. DisplayFields maps a property name or dotted path
 * to a field name, ReadOnlyFields maps a field name back to that path, and Fields holds a
 * FieldItem for each writable field name. GroupAttribute properties are entered recursively
 * through GetChildField, which reads the nested object from the current instance. The Set
 * overloads later flag entries in Fields as changed, and turning Cache on copies Fields into
 * OldFields.
 */
using System.Collections.Generic;
using System.Reflection;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Items;

namespace Lorrerex.Shared.Entities
{
    public abstract class BaseEntity
    {
        public Dictionary<string, string> DisplayFields = new Dictionary<string, string>();
        public Dictionary<string, string> ReadOnlyFields = new Dictionary<string, string>();
        public Dictionary<string, FieldItem> Fields = new Dictionary<string, FieldItem>();
        public Dictionary<string, FieldItem> OldFields = null;
        public RecordItem Audit = new RecordItem();
        private bool _cache = false;
        private bool _trackChange = true;

        protected BaseEntity()
        {

        }

        /// <summary>
        /// Reflection runs over the runtime type, so properties declared on the concrete subclass
        /// are included.
        /// </summary>
        protected BaseEntity(string table,string key)
        {
            Table = table;
            Key = key;
            var pel = GetType();
            var p1 = pel.GetProperties();
            foreach (var pi in p1)
            {
                var attrs = pi.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute field in attrs)
                {
                    var f = new FieldItem
                    {
                        Description = field.Description,
                        TrackChanges = field.Audit,
                        Key = field.Key,
                        CodeCategory = field.CodeCategory
                    };
                    // PropertyInfo.ToString yields "Type Name". For example, "System.String Title"
                    // splits into two parts and gives "Title". A type text containing a space
                    // gives more parts, and that property gets no display or read-only mapping.
                    var x = pi.ToString().Split(' ');
                    if (x.Length == 2)
                    {
                        f.DisplayField = x[1];

                        // If two properties name the same field, DisplayFields keeps an entry for
                        // each property name, while ReadOnlyFields keeps the last property seen.
                        if (DisplayFields.ContainsKey(x[1]))
                            DisplayFields[x[1]] = field.Name;
                        else
                            DisplayFields.Add(x[1], field.Name);
                        if (field.ReadOnly)
                        {
                            if (ReadOnlyFields.ContainsKey(field.Name))
                                ReadOnlyFields[field.Name] = x[1];
                            else
                                ReadOnlyFields.Add(field.Name, x[1]);
                        }


                    }
                    // Read-only fields never enter Fields, so none of the Set overloads can flag
                    // them.
                    if (field.ReadOnly)
                        continue;
                    // For duplicate field names, the first FieldItem added is kept, unlike the
                    // overwriting maps above.
                    if (!Fields.ContainsKey(field.Name))
                        Fields.Add(field.Name, f);
                }

                attrs = pi.GetCustomAttributes(typeof(GroupAttribute), false);
                foreach (GroupAttribute field in attrs)
                {
                    // The path prefix is the property name without its first character when the
                    // split gives two parts; otherwise it is empty.
                    var x = pi.ToString().Split(' ');
                    if (x.Length == 2)
                        GetChildField(this, field,pi, x[1].Substring(1));
                    else
                        GetChildField(this,field,pi);
                }
            }
        }

        /// <summary>
        /// Recurses through group properties and fills the same three maps as the constructor. The
        /// group property must hold a non-null object, because GetType is called on the value it
        /// reads.
        /// </summary>
        private void GetChildField(object item,GroupAttribute field,PropertyInfo info,string parentName="")
        {
            
            object container = info.GetValue(item, null);
            var pel = container.GetType();
            var p1 = pel.GetProperties();
            foreach (var pi in p1)
            {
                var attrs = pi.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute fieldx in attrs)
                {
                    // Nested FieldItems copy only Description and Audit; Key and CodeCategory stay
                    // unset.
                    var f = new FieldItem()
                    {
                        Description = fieldx.Description,
                        TrackChanges = fieldx.Audit
                    };
                    var x = pi.ToString().Split(' ');
                    if (x.Length == 2)
                    {
                        // An empty parentName gives a path that starts with a dot, such as
                        // ".City".
                        var displayField = $"{parentName}.{x[1]}";
                        f.DisplayField = displayField;
                        if (DisplayFields.ContainsKey(displayField))
                            DisplayFields[displayField] = fieldx.Name;
                        else
                            DisplayFields.Add(displayField, fieldx.Name);
                        if (fieldx.ReadOnly)
                        {
                            if (ReadOnlyFields.ContainsKey(fieldx.Name))
                                ReadOnlyFields[fieldx.Name] = displayField;
                            else
                                ReadOnlyFields.Add(fieldx.Name, displayField);
                        }


                    }
                    if (fieldx.ReadOnly)
                        continue;
                    if (!Fields.ContainsKey(fieldx.Name))
                        Fields.Add(fieldx.Name, f);
                }

                attrs = pi.GetCustomAttributes(typeof(GroupAttribute), false);
                foreach (GroupAttribute fieldx in attrs)
                {
                    var x = pi.ToString().Split(' ');
                    // Deeper levels extend the prefix with a dot and the nested property name
                    // minus its first character. The container, not the entity, is passed as the
                    // object to read from.
                    if (x.Length == 2)
                        GetChildField(container,fieldx, pi, $"{parentName}.{x[1].Substring(1)}");
                    else
                        GetChildField(container, fieldx, pi);
                }
            }
        }

        public string Table { get; set; }
        public string Key { get; set; }
        public ConditionItem[] Conditions { get; set; }

        public bool Cache
        {
            get => _cache;
            set
            {
                _cache = value;
                // Turning Cache on copies the current Fields entries into a new OldFields
                // dictionary; turning it off sets OldFields to null.
                OldFields = _cache ? new Dictionary<string, FieldItem>(Fields) : null;
            }
        }

        /// <summary>
        /// Indicates the data item has changed.
        /// </summary>
        public bool HasChange { get; set; }

        /// <summary>
        /// Turn the tracking of changes on/off.
        /// </summary>
        public bool TrackChange
        {
            get
            {
                return _trackChange;
            }
            set
            {
                _trackChange = value;
            }
        }

        public string PageTag { get; set; }
        public bool IgnoreTruncate { get; set; }

        /// <summary>
        /// Does nothing when tracking is off or the field name is not in Fields, so read-only and
        /// unknown fields are ignored.
        /// </summary>
        public void Set(string field)
        {
            if (!TrackChange)
                return;
            if (Fields.ContainsKey(field))
                Fields[field].HasChanges = true;
        }

        /// <summary>
        /// Like Set(field), but also stores the value on the FieldItem.
        /// </summary>
        public void Set(string field, object value)
        {
            if (!TrackChange)
                return;
            if (!Fields.ContainsKey(field))
                return;
            Fields[field].HasChanges = true;
            Fields[field].Value = value;
        }

        /// <summary>
        /// The check uses this entity's TrackChange, but the flag is set on baseEnt's field; a null
        /// baseEnt is ignored.
        /// </summary>
        public void Set(BaseEntity baseEnt, string field)
        {
            if (!TrackChange)
                return;
            if (baseEnt == null)
                return;
            if (baseEnt.Fields.ContainsKey(field))
                baseEnt.Fields[field].HasChanges = true;
        }

        /// <summary>
        /// Always returns an empty string, whatever field is passed.
        /// </summary>
        public string MapField(string field)
        {
            return string.Empty;
        }
    }
}
