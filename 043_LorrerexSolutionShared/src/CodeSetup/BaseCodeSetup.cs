/*
 * Provides default behaviour for maintaining code tables: it lists categories, inserts, updates
 * and deletes code entities through BaseHandler, and describes the grid columns used to edit them.
 * Insert and update take an untyped object plus a target type and call the handler's generic
 * methods by reflection, so one code path serves every entity type.
 */
using Lorrerex.Misc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.CodeSetup
{
    public class BaseCodeSetup
    {
        public virtual List<LstItem> GetCategories(CredentialToken credential, string module = "")
        {
            // Categories are code rows whose category is CTG and whose category code is the
            // module. Each becomes a list item sorted by trimmed description, and no matching rows
            // gives an empty list.
            var handler = new CodeHandler(credential);
            var dt = handler.Get(new CodeParam { Query = { CategoryCode = module, Category = "CTG" } });
            var lst =
                dt.AsEnumerable()
                    .OrderBy(m => m["DESC"].ToTrim())
                    .Select(m => new LstItem { Text = m["DESC"].ToTrim(), Value = m["CODE"].ToTrim() })
                    .ToList();

            return lst;
        }

        public virtual string GetSortColumns(CredentialToken credential, string module = "")
        {
            return "CODE";
        }

        public virtual int InsertCode(CredentialToken credential, object obj, Type t)
        {
            // The converted object's runtime type becomes the generic argument, so obj must
            // already be, or convert to, an entity of type t.
            var o = Convert.ChangeType(obj, t);
            var handler = new BaseHandler(credential);

            var methodInfo = handler.GetType().GetMethod("Insert");
            var method = methodInfo.MakeGenericMethod(o.GetType());
            // A static Insert gets only the entity, while an instance Insert gets the entity, null
            // and true. The returned object must be an int, or the cast throws.
            var result = method.IsStatic
                ? method.Invoke(null, new object[] { o })
                : method.Invoke(handler, new object[] { o, null, true });

            return (int)result;
        }

        public virtual int UpdateCode(CredentialToken credential, object obj, Type t)
        {
            var o = Convert.ChangeType(obj, t);
            var handler = new BaseHandler(credential);

            // Update is chosen by its BaseEntity, IDbTransaction and bool signature, then called
            // like Insert with the entity, a null transaction and true.
            var methodInfo = handler.GetType().GetMethod("Update", new[] { typeof(Entities.BaseEntity), typeof(IDbTransaction), typeof(bool) });
            var method = methodInfo.MakeGenericMethod(o.GetType());
            var result = method.IsStatic
                ? method.Invoke(null, new[] { o })
                : method.Invoke(handler, new[] { o, null, true });

            return (int)result;
        }

        public virtual int DeleteCode(CredentialToken credential, CodeEntity obj)
        {
            var handler = new BaseHandler(credential);

            var result = handler.Delete<CodeEntity>(obj);

            return result;
        }

        public virtual Dictionary<string, List<ColumnItem>> ReturnGridViewTemplate(CredentialToken credential, string value = "")
        {
            Dictionary<string, List<ColumnItem>> res = new Dictionary<string, List<ColumnItem>>();
            var param = new ParamHandler(credential);

            var param2 = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query = {
                    Module = "System"
                }
            };

            var result2 = param.Get(param2);
            var systemToken = result2.ToToken<Tokens.BaseToken>();
            
            // The description length defaults to 60 and is replaced by the System module's
            // CodeDescMaxLength when that parses as an int. So a value of 120 gives 120, while
            // text that does not parse keeps 60.
            int length = 60;
            if (!string.IsNullOrEmpty(systemToken.CodeDescMaxLength.Trim()))
            {
                try
                {
                    length = int.Parse(systemToken.CodeDescMaxLength);
                }
                catch { }
            }

            var columnsListDefault = new List<ColumnItem>
            {
                new ColumnItem
                {
                       HeaderText = "Code",
                       FieldName = "CODE",
                       ControlType = "TextBox",
                       NeedValidation = true,
                       Width = 100, 
                       Length = 8
                },
                new ColumnItem
                {
                     HeaderText = "Description",
                     FieldName = "DESC",
                     ControlType = "TextBox",
                     NeedValidation = true, 
                     Width = 300,
                     Length = length
                }
            };

            // Only the DEFAULT key is filled: an 8-character code column and a description column
            // limited by the length above.
            res.Add("DEFAULT", columnsListDefault);

            return res;
        }
    }
    /// <summary>
    /// Describes one editable grid column; Width and Length stay null unless they are set.
    /// </summary>
    public class ColumnItem
    {
        public String FieldName = String.Empty;
        public String HeaderText = String.Empty;
        public String ControlType = String.Empty;
        public String DropDownItemMethodName = String.Empty;
        public Boolean NeedValidation = false;
        public int? Width;
        public int? Length;
        public Boolean OverrideCode = false;
        public Boolean OverrideDesc = false;
        public String Identifier = String.Empty;
    }
}
