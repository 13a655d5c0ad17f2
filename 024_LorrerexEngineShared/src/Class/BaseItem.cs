/*
 * Builds a per-item register of database field names by reading FieldAttribute markers on the
 * runtime type's public properties. Nested FieldGroup properties are walked recursively. AddField
 * later flags registered names as set, so callers can tell which fields were assigned.
 */
using System.Collections.Generic;
using System.Reflection;
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Shared.Class
{
    public class BaseItem
    {
        /// <summary>
        /// When false, both AddField overloads do nothing and no field gets flagged.
        /// </summary>
        public bool TrackField = true;

        /// <summary>
        /// Maps each registered attribute name to whether AddField has flagged it; every entry
        /// starts false.
        /// </summary>
        public Dictionary<string, bool> Fields = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a property path, such as "Name" or a dotted path for nested groups, to the
        /// attribute name registered for it.
        /// </summary>
        public Dictionary<string, string> DisplayFields = new Dictionary<string, string>();

        public BaseItem()
        {

        }

        /// <summary>
        /// GetType returns the derived type, so derived properties are scanned; derived constructor
        /// bodies run after this, so group values must come from initializers.
        /// </summary>
        public BaseItem(string sTable, string sKey)
        {
            Table = sTable;
            Key = sKey;

            var thisType = GetType();
            var fields = thisType.GetProperties();
            foreach (var field in fields)
            {
                var attrs = field.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute fieldAttribute in attrs)
                {
                    if (fieldAttribute.Category == "FieldGroup")
                    {
                        // PropertyInfo.ToString gives "Type Name"; with exactly two parts the
                        // second is the property name.
                        var xx = field.ToString().Split(new char[] { ' ' });
                        if (xx.Length==2)
                            GetChildField(this, fieldAttribute,field,xx[1].Substring(1));
                        else
                            GetChildField(this, fieldAttribute, field);
                    }
                    else
                    {
                        if (fieldAttribute.Category == "DisplayField") continue;
                        // Dictionary.Add throws if two properties, even in different groups, use
                        // the same attribute name.
                        Fields.Add(fieldAttribute.Name, false);
                        var xx =  field.ToString().Split(new char[]{' '});
                        // Example: property Name marked "CUST_NAME" gives
                        // Fields["CUST_NAME"]=false and DisplayFields["Name"]="CUST_NAME".
                        if (xx.Length == 2)
                            DisplayFields.Add(xx[1], fieldAttribute.Name);
                    }
                }
            }
        }

        private void GetChildField(object item, FieldAttribute field, PropertyInfo info, string parentName = "")
        {
            // The group property must hold an instance, or GetType on the null value throws.
            var temp = info.GetValue(item, null);
            var thisType = temp.GetType();
            var fields = thisType.GetProperties();
            foreach (var field1 in fields)
            {
                var attrs = field1.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute fieldAttribute in attrs)
                {
                    if (fieldAttribute.Category == "FieldGroup")
                    {
                        var xx = field1.ToString().Split(new char[] { ' ' });
                        if (xx.Length == 2)
                            GetChildField(temp, fieldAttribute, field1, string.Format("{0}.{1}",parentName, xx[1].Substring(1)));
                        else
                            GetChildField(temp, fieldAttribute, field1);
                    }
                    else
                    {
                        if (fieldAttribute.Category == "DisplayField") continue; 
                        // Nested fields register in the root item's Fields, not the child's.
                        Fields.Add(fieldAttribute.Name, false);
                        var xx = field1.ToString().Split(new char[] { ' ' });
                        if (xx.Length == 2)
                            DisplayFields.Add(string.Format("{0}.{1}", parentName, xx[1]), fieldAttribute.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Names not registered by the constructor are ignored rather than added.
        /// </summary>
        public void AddField(string field)
        {
            if (!TrackField) return;
            if (Fields.ContainsKey(field))
                Fields[field] = true;
        }

        /// <summary>
        /// Flags the field on another item's register; a null item or unknown name is ignored.
        /// </summary>
        public void AddField(BaseItem baseItem, string field)
        {
            if (!TrackField) return;
            if (baseItem != null)
            {
                if (baseItem.Fields.ContainsKey(field))
                    baseItem.Fields[field] = true;
            }
        }

        public string MapField(string field)
        {
            return string.Empty;
        }

        public string Table { get; set; }

        public string Key { get; set; }
    }
}
