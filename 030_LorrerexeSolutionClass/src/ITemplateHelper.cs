/*
 * Builds grid template columns from a control description. InitialTemplate styles a TemplateField
 * and asks GetITemplate for its item template. GetITemplate finds a matching template class by its
 * attribute in the Lorrerex.eSolution.Controls assembly and, for drop-down lists, first fetches
 * the rows through GetDropDownData. That method first lets the current application's
 * ApprovalSetupView supply the data by reflection, and only then falls back to the CODE table.
 */
namespace Lorrerex.eSolution.Class
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.DbUtil;
    using Lorrerex.WebUtil;

    public static class ITemplateHelper
    {
        /// <summary>
        /// Trims both strings and compares them ignoring case under the current culture, so " Edit
        /// " equals "EDIT"; neither argument may be null.
        /// </summary>
        public static bool EqualsIgnoreCase(string sValue, string sCompareValue)
        {
            if (sValue.Trim().Equals(sCompareValue.Trim(), StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A non-null result from the application's own GetDropDownData wins outright; only a null
        /// falls through to the built-in queries.
        /// </summary>
        public static DataView GetDropDownData(ref DbConnect DbConn, ITemplateControlItem itmProperties)
        {
            string sType = itmProperties.CodeCategory;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            string sSql = string.Empty;
            object oReturn = InvokeMethod(new object[] { DbConn, sType }, ".ApprovalSetupView", "GetDropDownData");
            if (oReturn != null)
            {
                return (DataView)oReturn;
            }
            // CALVIEW builds no query, so sSql stays empty and, with no parameters added, the
            // two-argument OpenTable call is taken.
            switch (sType)
            {
                case "CALVIEW":
                    break;
                default:
                    // Any other category reads the CODE rows whose CATEGORY equals CodeCategory,
                    // bound as a parameter with the connection's own prefix and returned as ID and
                    // NAME.
                    sSql = "SELECT CODE AS ID,[DESC] AS NAME FROM CODE WHERE CATEGORY = " + DbConn.ParamSyntax + "CATEGORY";
                    dParams.Add("CATEGORY", itmProperties.CodeCategory);
                    break;
            }
            string sTab = "dtData";
            bool blnSucc = dParams.Count > 0 ? DbConn.OpenTable(sSql, sTab, dParams) : DbConn.OpenTable(sSql, sTab);
            if (blnSucc)
            {
                // The view wraps the dtData table in the connection's shared data set; null comes
                // back when OpenTable reports failure.
                return new DataView(DbConn.dbDataSet.Tables[sTab]);
            }
            return null;
        }

        public static object InvokeMethod(object[] objParam, string sCallFullName, string sMethodName)
        {
            // The assembly and the full type name both come from the current application, for
            // example "Lorrerex.eSolution.HR" plus ".ApprovalSetupView".
            string sAssemblyName = "Lorrerex.eSolution." + LoginSession.EApplication;
            return ReflectionUtilSingleton.Instance.InvokeMethod(sAssemblyName, sAssemblyName + sCallFullName, sMethodName, objParam);
        }

        public static void InitialTemplate(ref DbConnect DbConn, TemplateField tf, ITemplateControlItem itmProperties)
        {
            tf.Visible = itmProperties.Visible;
            tf.HeaderText = itmProperties.HeaderText;
            // Alignment is parsed ignoring case, so "center" works; a name that is not a
            // HorizontalAlign member throws.
            tf.ItemStyle.HorizontalAlign = (HorizontalAlign)Enum.Parse(typeof(HorizontalAlign), itmProperties.Alignment, true);
            tf.ItemStyle.Width = Unit.Pixel(itmProperties.Width);
            tf.ItemStyle.VerticalAlign = VerticalAlign.Top;
            tf.ItemTemplate = GetITemplate(ref DbConn, itmProperties);
        }

        private static ITemplate GetITemplate(ref DbConnect DbConn, ITemplateControlItem itmProperties)
        {
            string aSource = "Lorrerex.eSolution.Controls";
            Assembly assem = Assembly.Load(aSource);
            ITemplateAttribute attrib;
            Type[] types = assem.GetTypes();
            // GetInterface matches by simple name, so any type with an interface called ITemplate
            // qualifies. Types without ITemplateAttribute are skipped, and the first whose name
            // equals FieldType, ignoring case, is used.
            foreach (Type type in types.Where<Type>((Type t) => (t.GetInterface(typeof(ITemplate).Name) != null)))
            {
                attrib = (ITemplateAttribute)Attribute.GetCustomAttribute(type, typeof(ITemplateAttribute));
                if (attrib == null)
                {
                    continue;
                }
                string aControlName = attrib.name;
                if (aControlName.Equals(itmProperties.FieldType, StringComparison.CurrentCultureIgnoreCase))
                {
                    object[] args = new object[] { itmProperties };
                    // Drop-down templates are built from the description and the data view, all
                    // others from the description alone, so each template class needs the matching
                    // constructor. Null is returned when no type matches.
                    if (((ITemplateControlType)Enum.Parse(typeof(ITemplateControlType), itmProperties.FieldType, true)) == ITemplateControlType.DropDownList)
                    {
                        DataView dvData = GetDropDownData(ref DbConn, itmProperties);
                        args = new object[] { itmProperties, dvData };
                    }
                    return (ITemplate)Activator.CreateInstance(type, args);
                }
            }
            return null;
        }
    }
}
