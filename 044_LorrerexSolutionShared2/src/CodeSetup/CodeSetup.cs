/*
 * Provides overridable code-table operations over BaseHandler for one credential. They list a
 * module's code categories as text and value items, insert, update and delete code rows, and
 * describe the default grid columns for editing them. Insert and update find the handler's generic
 * method by reflection at run time, so any entity can be passed as an object together with its
 * Type. ColumnItem holds the layout of each grid column.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Params;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared2.CodeSetup
{
    public class BaseCodeSetup
    {
        /// <summary>
        /// Reads code rows of category "Categories" whose type is the module, sorts them by NAME,
        /// and maps LONG_NAME to Text and NAME to Value. An empty module is passed on as the type
        /// unchanged.
        /// </summary>
        public virtual List<LstItem> GetCategories(CredentialToken credential, string module = "")
        {
            var param = new CodeParam
            {
                Query =
                { 
                    Type = module,
                    Category = "Categories"
                },
            };
            DataTable dt = new BaseHandler(credential).Get<CodeEntity>(param);
            // DataRow column lookup falls back to a case-insensitive match, so "Name" here reaches
            // the NAME column.
            var values = dt.AsEnumerable().OrderBy(m => m["Name"].ToTrim())
                .Select(m => new LstItem()
                {
                    Text = m["LONG_NAME"].ToTrim(),
                    Value = m["NAME"].ToTrim()
                }).ToList();
            return values;
        }

        public virtual int InsertCode(CredentialToken credential, object obj, Type t)
        {
            // Convert.ChangeType throws InvalidCastException unless obj implements IConvertible or
            // already has type t.
            object dom = Convert.ChangeType(obj, t);
            BaseHandler hdr = new BaseHandler(credential);
            // Lookup by name alone throws AmbiguousMatchException if Insert is overloaded. The
            // generic is then closed over the runtime type of dom.
            MethodInfo method = hdr.GetType().GetMethod("Insert");
            MethodInfo generic = method.MakeGenericMethod(dom.GetType());
            // A static method receives only the entity, and an instance method receives the
            // entity, a null transaction and true. The result must be a boxed int for the cast
            // below.
            object recs = generic.IsStatic ? generic.Invoke(null, new object[] { dom }) : generic.Invoke(hdr, new object[] { dom, null, true });
            return (int)recs;
        }

        public virtual int UpdateCode(CredentialToken credential, object obj, Type t)
        {
            object dom = Convert.ChangeType(obj, t);
            BaseHandler hdr = new BaseHandler(credential);
            // Update is picked by its exact BaseEntity, IDbTransaction and bool signature.
            MethodInfo method = hdr.GetType().GetMethod("Update", new Type[] { typeof(BaseEntity), typeof(System.Data.IDbTransaction), typeof(bool) });
            MethodInfo generic = method.MakeGenericMethod(dom.GetType());
            object recs = generic.IsStatic ? generic.Invoke(null, new object[] { dom }) : generic.Invoke(hdr, new object[] { dom, null, true });
            return (int)recs;
        }

        public virtual int DeleteCode(CredentialToken credential, CodeEntity obj)
        {
            // Runs with no transaction and returns the handler's result as is.
            int num = new BaseHandler(credential).Delete<CodeEntity>((BaseEntity)obj, null, true);
            return num;
        }

        /// <summary>
        /// Returns a single column set keyed DEFAULT for any value. NAME allows 12 characters and
        /// LONG_NAME 100, and both are validated text boxes.
        /// </summary>
        public virtual Dictionary<string, List<ColumnItem>> ReturnGridViewTemplate(CredentialToken credential, string value = "")
        {
            Dictionary<string, List<ColumnItem>> sqlColumn = new Dictionary<string, List<ColumnItem>>();

            List<ColumnItem> columnItems = new List<ColumnItem>()
            {
                new ColumnItem() { HeaderText = "Name", FieldName = "NAME", ControlType = "TextBox", NeedValidation = true, Width = 100, Length = 12 },
                new ColumnItem() { HeaderText = "Long Name", FieldName = "LONG_NAME", ControlType = "TextBox", NeedValidation = true, Width = 200, Length = 100 },
            };
            sqlColumn.Add("DEFAULT", columnItems);

            return sqlColumn;
        }
    }

    /// <summary>
    /// Holds one grid column: the data field, header, control kind, optional width and length, a
    /// dropdown method name, and flags for validation and overrides.
    /// </summary>
    public class ColumnItem
    {
        public string FieldName = string.Empty;
        public string HeaderText = string.Empty;
        public string ControlType = string.Empty;
        public int? Width;
        public int? Length;
        public string DropDownItemMethodName = string.Empty;
        public bool NeedValidation = false;
        public bool OverrideCode = false;
        public bool OverrideDesc = false;
        public string Identifier = string.Empty;
    }
}
