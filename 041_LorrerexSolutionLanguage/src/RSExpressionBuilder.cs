/*
 * Lets page markup use RS expressions whose text comes from the current language's resources.
 */
using System;
using System.Web.UI;
using System.Web.Compilation;

namespace Lorrerex.Solution.Language
{
    /// <summary>
    /// 在页面中进行分的表达定义调用的表达式
    /// </summary>
    [ExpressionPrefix("RS")]
    public class RSExpressionBuilder : ExpressionBuilder
    {        
        #region ExpressionBuilder Members
        public override System.CodeDom.CodeExpression GetCodeExpression(System.Web.UI.BoundPropertyEntry entry, object parsedData, System.Web.Compilation.ExpressionBuilderContext context)
        {
            var factory = new LanguageFactory();
            // The lookup runs when the page is compiled, under that request's cookie language, and
            // the result is embedded as a string constant. string.Format turns a null result into
            // "".
            return new System.CodeDom.CodePrimitiveExpression(string.Format("{0}", factory.Manager.LanguageResource.Eval(entry.Expression)));
        }

        public override bool SupportsEvaluate
        {
            get
            {
                return true;
            }
        }

        public static object GetEvalData(string expression, Type target, string entry)
        {
            return "";
        }

        public override object EvaluateExpression(object target, BoundPropertyEntry entry, object parsedData, ExpressionBuilderContext context)
        {
            return true;
        }
        #endregion
    }
}
