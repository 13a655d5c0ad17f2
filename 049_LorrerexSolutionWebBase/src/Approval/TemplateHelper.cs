/*
 * Turns a TemplateControlItem into a configured GridView TemplateField. InitialTemplate applies
 * visibility, the role filter, the header and layout, then GetITemplate uses reflection to find
 * and construct the ITemplate class whose TemplateAttribute name equals the item's FieldType.
 * Drop-down columns also get list data from GetDropDownData, which either calls a module's
 * ApprovalView method through InvokeMethod or queries codes by category. EqualsIgnoreCase is the
 * trimmed comparison the templates share.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base.Approval
{
    public static class TemplateHelper
    {
        #region general
        /// <summary>
        /// 初始化登入範本
        /// </summary>
        /// <param name="credential">安全鍵</param>
        /// <param name="tf">TemplateField。</param>
        /// <param name="properties">【TemplateControlItem】範本資訊</param>
        public static void InitialTemplate(SignInToken signInToken, CredentialToken credential, TemplateField tf, TemplateControlItem properties)
        {
            tf.Visible = properties.Visible;
            // A non-empty Roles list hides the column for any role not in it, whatever Visible
            // says; entries are compared exactly, e.g. "ADM,USR" keeps the column for "USR" only
            // when Visible is true.
            if (!string.IsNullOrEmpty(properties.Roles))
                if (!properties.Roles.Split(',').ToList().Contains(credential.Role)) tf.Visible = false;
            tf.HeaderText = properties.HeaderText;
            // Alignment must name a HorizontalAlign member in any letter case, e.g. "center";
            // anything else makes Enum.Parse throw.
            tf.ItemStyle.HorizontalAlign = (HorizontalAlign)Enum.Parse(typeof(HorizontalAlign), properties.Alignment, true);
            // Width is taken as pixels.
            tf.ItemStyle.Width = Unit.Pixel(properties.Width);
            tf.ItemStyle.VerticalAlign = VerticalAlign.Top;


            // May be null when no template class matches FieldType.
            tf.ItemTemplate = GetITemplate(signInToken, credential, properties);
        }


        /// <summary>
        /// 取得ITemplate.
        /// </summary>
        /// <param name="credential">credential.</param>
        /// <param name="properties">性質設定.</param>
        /// <returns>template.</returns>
        private static ITemplate GetITemplate(SignInToken signInToken, CredentialToken credential, TemplateControlItem properties)
        {

            // Only types in this assembly are searched, so a template class must live here and
            // carry a TemplateAttribute.
            System.Reflection.Assembly ass = System.Reflection.Assembly.Load("Lorrerex.Solution.Web.Base");
            Type[] types = ass.GetTypes();
            foreach (Type type in types)
            {
                // The interface is matched by its simple name "ITemplate"; the first type in
                // GetTypes order whose attribute name matches wins.
                if (type.GetInterface(typeof(ITemplate).Name) != null)
                {
                    TemplateAttribute ita = (TemplateAttribute) Attribute.GetCustomAttribute(type, typeof(TemplateAttribute));
                    if (ita == null) continue;
                    string v = ita.Name;

                    if (v.Equals(properties.FieldType, StringComparison.CurrentCultureIgnoreCase))
                    {
                        object[] objParam = {properties};

                        //取下拉選單所需資料仍於此執行存入物件，提供下拉物件繁結使用
                        if ((TemplateControlType)Enum.Parse(typeof(TemplateControlType), properties.FieldType, true) == TemplateControlType.DropDownList)
                        {
                            var dvData = GetDropDownData(signInToken, credential, properties);
                            // The two-element array makes Activator pick the (TemplateControlItem,
                            // DataView) constructor of the drop-down template; other templates get
                            // a single-argument constructor.
                            objParam = new object[] { properties, dvData };
                        }

                        //create a new instance of the object through reflection
                        return (ITemplate)Activator.CreateInstance(type, objParam);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 取得需顯示ITemplate下拉選單的相關資料
        /// </summary>
        /// <param name="credential">credential.</param>
        /// <param name="properties">範本欄位屬性</param>
        /// <returns>dv資料</returns>
        public static DataView GetDropDownData(SignInToken signInToken, CredentialToken credential, TemplateControlItem properties)
        {

            //1.共用主檔
            //2.定義語法

            //1.共用主檔
            if (!string.IsNullOrEmpty(properties.Expression))
            {
                // With module M and Expression "GetX", this calls GetX with no arguments on
                // "Lorrerex.Solution.M.Web.Base.Approval.ApprovalView" in assembly
                // "Lorrerex.Solution.M.Web.Base"; a result that is not a DataView makes the cast
                // throw.
                object dv = InvokeMethod(new object[] { }, ".Approval.ApprovalView", properties.Expression, signInToken.Module);
                // A null result leads to a null return; CodeCategory is not tried once Expression
                // is set.
                if (dv != null)
                {
                    return (DataView)dv;
                }
            }
            else if (!string.IsNullOrEmpty(properties.CodeCategory))
            {
                var isPaging = true;
                var handler = new CodeHandler(credential);
                var pm = new CodeParam();
                switch (properties.CodeCategory)
                {
                    // The "CALVIEW" category loads nothing, so the method returns null for it.
                    case "CALVIEW":
                        isPaging = false;
                        break;
                    default:
                        // Other categories ask the code handler for the descriptions in that
                        // category, ordered by code.
                        pm.Field = CodeParam.Fields.Description;
                        pm.Query.Category = properties.CodeCategory;
                        pm.OrderBy = CodeParam.OrderBys.ByCode;
                        break;
                }

                if (isPaging)
                {
                    var dt = handler.Get(pm);


                    // A null table from the handler also gives null, which the drop-down template
                    // shows as the blank entry only.
                    if (dt != null)
                    {
                        return new DataView(dt);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 動態取得Expression結果.
        /// </summary>
        /// <param name="objParam">方法參數(忽略請傳入null).</param>
        /// <param name="callFullName">方法所屬class名稱.</param>
        /// <param name="methodName">方法名稱.</param>
        /// <param name="module">模組代稱.</param>
        /// <returns>Expression結果值.</returns>
        public static object InvokeMethod(object[] objParam, string callFullName, string methodName, string module)
        {
            // Module "M" gives assembly "Lorrerex.Solution.M.Web.Base", and callFullName is
            // appended to that name to form the class name.
            var asmName = "Lorrerex.Solution." + module + ".Web.Base";
            var result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(asmName, asmName + callFullName, methodName, objParam);
            return result;
        }
        #endregion

        #region 內部方法
        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="compareValue">比較值</param>
        /// <returns></returns>
        public static bool EqualsIgnoreCase(string value, string compareValue)
        {
            // Both sides are trimmed before the culture-aware comparison, so " yes " equals "YES".
            if (value.Trim().Equals(compareValue.Trim(), StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }

        #endregion





    }
}
