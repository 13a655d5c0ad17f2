/*
 * Extension helpers that move values between entities and other objects by reflection. They cover
 * a property snapshot into a CustomExpando, copying changed fields into a new typed object or into
 * any object, looking up a field's previous value, querying through a BaseAdapter, and masking the
 * leading characters of a string. The two changed-field copiers share one rule: a value moves only
 * when its FieldItem reports HasChanges, and the property is found through that item's
 * DisplayField.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Dynamic;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc.FastReflectionLib;
using Lorrerex.Misc;
using System.Reflection;
using System.Collections;
using System.ServiceModel;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.Shared
{
    public static class Extensions
    {
        /// <summary>
        /// Passes straight through to the Misc library helper, so both namespaces trim values the
        /// same way.
        /// </summary>
        public static string ToTrim(object value)
        {
            return Misc.Extensions.ToTrim(value);
        }

        public static bool Contain(string text, string value)
        {
            return Misc.Extensions.Contain(text, value);
        }

        public static CustomExpando ToCustomExpando(this BaseEntity entity)
        {
            var eo = new CustomExpando();
            var d = (IDictionary<string, object>)eo.Dictionary;
            //Iterate over properties of this object
            var properties = entity.GetType().GetProperties();
            foreach (var prop in properties)
            {
                // GetProperties can return two properties with one name when one hides another;
                // this check keeps the first one's value, where Add alone would throw on the
                // duplicate key.
                if (!d.ContainsKey(prop.Name))
                    d.Add(prop.Name, prop.GetValue(entity, null));
            }
            return eo;
        }

        //動態Type 轉換類別(有效避免使用RunTime Type)
        public static IEnumerable<T> toList<T>(this IQueryable queryable, DbPointer dbPointer)
        {
            var adapter = new BaseAdapter(dbPointer);
            // The queryable must also implement IParam, otherwise the cast throws
            // InvalidCastException before any query runs.
            return adapter.Open<T>((Lorrerex.Shared.Interfaces.IParam)queryable).ToCollection<T>(false, true, false);
        }

        public static T ToChildClass<T>(this Lorrerex.Solution.Shared.Entities.BaseEntity child)
        {
            // T needs a public parameterless constructor, and every property not copied below
            // keeps its default value.
            var translateTarget = Activator.CreateInstance<T>();
            var parentType = child.GetType();
            var childType = translateTarget.GetType();
            var o_status = child.Fields;
            List<string> fieldList = new List<string>();
            if (o_status != null && o_status.Values.Count > 0)
            {
                foreach (FieldItem value in o_status.Values)
                {
                    if (value.HasChanges)
                    {
                        // DisplayField is trimmed so padded names still match property names, e.g.
                        // a changed field shown as "Name " copies the Name property.
                        fieldList.Add(value.DisplayField.Trim());
                    }
                }
            }
            var childProperties = childType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in childProperties)
            {
                if (fieldList.Contains(property.Name))
                {
                    // Properties that exist on T but not on the source type are skipped rather
                    // than failing.
                    var parentProperty = parentType.GetProperty(property.Name);
                    if (parentProperty != null)
                    {
                        var value = parentProperty.FastGetValue(child);
                        property.FastSetValue(translateTarget, value);
                    }
                }
            }
            return translateTarget;
        }

        public static void CopyValue(this object obj, BaseEntity ent, List<string> skip = null /*去除的欄位*/)
        {
            var dic = new Dictionary<string, object>();
            if (ent != null)
            {
                foreach (var key in ent.Fields)
                {
                    // skip is matched against the Fields key, not the DisplayField, and a null
                    // list skips nothing.
                    if (skip != null && skip.Contains(key.Key))
                    {
                        continue;
                    }
                    if (key.Value.HasChanges)
                    {
                        var name = key.Value.DisplayField;
                        var property = ent.GetType().GetProperty(name);
                        if (property != null)
                        {
                            var value = property.FastGetValue(ent);
                            // The dictionary is keyed by the Fields key while the value comes from
                            // the property named by DisplayField, so the two names can differ.
                            dic.Add(key.Key, value);
                        }
                    }
                }
            }
            // SetValue is called only when at least one changed field was collected.
            if (dic.Count > 0)
                obj.SetValue(dic);
        }

        #region 取得OldValue
        //取得物件指定欄位異動的舊值
        public static object GetOldValue(this BaseEntity ent, string attributeName)
        {
            // Stays null when the entity is null, Cache is off, the property has no
            // FieldAttribute, or OldFields has no entry for that field name.
            object content = null;

            //取得cache中的value
            if (ent != null && ent.Cache)
            {
                var properties = ent.GetType().GetProperties();
                List<string> keys = new List<string>(new string[] { attributeName });

                string fieldName = "";
                properties
                .Where
                (
                 property => keys.Contains(property.Name)
                )
                .ToList()
                .ForEach
                (property =>
                {
                    var attributes = property.GetCustomAttributes(typeof(FieldAttribute), false);
                    foreach (FieldAttribute attribute in attributes)
                    {
                        // If the property carries several FieldAttributes, the last one enumerated
                        // wins.
                        fieldName = attribute.Name;
                    }
                }
                );

                if (!string.IsNullOrEmpty(fieldName))
                {
                    foreach (var key in ent.OldFields)
                    {
                        // The loop does not stop at a match, so the last matching entry supplies
                        // the result.
                        if (key.Key == fieldName)
                        {
                            content = key.Value.Value;
                        }
                    }
                }
            }

            return content;
        }
        #endregion

        /// <summary>
        /// The text with its first count characters (at most all of them) shown as '*', e.g. an NRIC.
        /// </summary>
        public static string Mask(this string text, int count)
        {
            // Clamping lets count exceed the length: "abcdef" with 3 gives "***def", and with 10
            // gives "******"; a negative count still throws from the string constructor.
            count = Math.Min(count, text.Length);
            return new string('*', count) + text.Substring(count);
        }
    }
}
