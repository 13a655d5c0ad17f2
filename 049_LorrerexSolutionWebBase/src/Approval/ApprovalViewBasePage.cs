/*
 * Base page for approval-setup screens. It builds a SELECT text from the template column settings,
 * and it loads and saves approval-group setup rows. Both group methods read the header selection
 * (flow type and category), which must already be stored in ApprovalContext under
 * "sHeaderControl". They get the module token through GetToken and pass it, with the credential,
 * to ApprovalGroupManager. GetToken finds the module's BaseHandler by name through the static
 * GetType, which searches every loaded assembly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Web.Base.Approval
{
    public class ApprovalViewBasePage : BasePage
    {
        public string ErrMsg { get; set; }
        /// <summary>
        /// Header selection copied from ApprovalContext; ReturnGroupView and SaveGroupData both
        /// overwrite it on every call.
        /// </summary>
        protected HeaderControlValue _hcv;

        /// <summary>
        /// Returns "Table.Col" for each item that has a ColName, in item order, and null rather
        /// than an empty list when items is null or empty.
        /// </summary>
        public List<string> GetColumnName(TemplateControlItem[] items)
        {
            if (items != null && items.Any())
            {
                var list = items.Where(item => !string.IsNullOrEmpty(item.ColName)).Select(item => item.TableName + "." + item.ColName);
                return list.ToList();
            }
            return null;
        }

        public List<string> GetTableName(TemplateControlItem[] items)
        {
            if (items != null && items.Any())
            {
                // Distinct keeps first-occurrence order, so items from tables A, B, A give "A",
                // "B".
                var list = items.Where(item => !string.IsNullOrEmpty(item.TableName)).Select(item => item.TableName).Distinct();
                return list.ToList();
            }
            return null;
        }

        /// <summary>
        /// Joins both lists with commas, e.g. items A.X and B.Y give "SELECT A.X,B.Y FROM A,B"; no
        /// WHERE or join clause is added. Both helpers must return non-null, so items needs at
        /// least one entry.
        /// </summary>
        public string GetSelectStatement(TemplateControlItem[] items)
        {
            string columnName = string.Join(",", GetColumnName(items).ToArray());
            string tableName = string.Join(",", GetTableName(items).ToArray());
            string sel = "SELECT " + columnName + " ";
            sel += "FROM " + tableName;
            return sel;
        }

        public virtual DataView ReturnGroupView(CredentialToken credential, TemplateControlItem[] items)
        {
            if (items != null && items.Any())
            {
                // Unboxing to the struct needs a HeaderControlValue already stored under this key.
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
                var token = GetToken();
                // The role query code comes from the page's own Credential, while the manager
                // below receives the credential argument.
                var item = new Shared.Items.ApprovalItem()
                {
                    FlowType = _hcv.FlowType,
                    Category = _hcv.Category,
                    Query = new Shared.Items.Role().GetRoleQueryCode(Credential.Role, _hcv.FlowType)
                };
                // The token must derive from BaseToken; its ApprovalGroup selects the group the
                // manager works on.
                var mgr = new ApprovalGroupManager(credential, (BaseToken)token, ((BaseToken)token).ApprovalGroup);
                var dt = mgr.GetSetup(item);
                DataView dv = new DataView(dt);
                // Rows are ordered by the CODE column, which the setup table must contain.
                dv.Sort = "CODE";
                return dv;
            }
            return null;
        }

        public virtual bool SaveGroupData(CredentialToken credential, DataView dv)
        {
            var token = GetToken();
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
            // Unlike ReturnGroupView, no role Query is set when saving.
            var item = new Shared.Items.ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category,
            };
            var mgr = new ApprovalGroupManager(credential, (BaseToken)token, ((BaseToken)token).ApprovalGroup);
            // ToTable copies the rows the view currently exposes, in its sort order.
            mgr.Save(dv.ToTable(),item);
            // Returns true whenever Save returns; an exception from Save propagates instead.
            return true;
        }
        /// <summary>
        /// 取得 Type
        /// </summary>
        /// <param name="typeName">Type名稱</param>
        /// <returns>Type</returns>
        public static Type GetType(string typeName)
        {
            // get a reference to the newly loaded type              
            Type t = Type.GetType(typeName);
            // Without an assembly-qualified name, Type.GetType only searches the calling assembly
            // and mscorlib, so the loop falls back to every assembly loaded in the AppDomain; the
            // result is null when none has the type.
            if (t != null) return t;

            foreach (System.Reflection.Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {

                t = currentAssembly.GetType(typeName);

                if (t != null) return t;
            }
            return null;
        }

        public object GetToken()
        {
            // For module M this builds "Lorrerex.Solution.M.Handlers.BaseHandler" with Credential
            // as the constructor argument, then reads its "MToken" property by reflection.
            object handler = Activator.CreateInstance(
                GetType(string.Format("Lorrerex.Solution.{0}.Handlers.BaseHandler", SignInToken.Module)),
                Credential);
            var token = handler.GetType().GetProperty(SignInToken.Module + "Token");
            return token.GetValue(handler, null);
        }

        /// <summary>
        /// Header selections shared through ApprovalContext; only FlowType and Category are read
        /// here.
        /// </summary>
        public struct HeaderControlValue
        {
            public string FlowType { get; set; }
            public string ApplyToTypeCode { get; set; }
            public string Category { get; set; }
            public string EmpSearch { get; set; }
            public string SupSearch { get; set; }
            public Shared.Items.DataFilterItem FilterItem { get; set; }

            public string Request { get; set; }
            public string Range { get; set; }
            public string ToFlowType { get; set; }
            public string ToCategories { get; set; }

        }
    }
}
