/*
 * Implements the ASP.NET "RS" expression prefix, so markup such as <%$ RS: key %> is replaced at
 * page compile time by the string the current language resource returns for that key.
 */
using System;
using System.CodeDom;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;

namespace Lorrerex.eSolution.Language
{
    [ExpressionPrefix("RS")]
    public class RSExpressionBuilder : ExpressionBuilder
    {
        public override CodeExpression GetCodeExpression(BoundPropertyEntry entry,
        object parsedData, ExpressionBuilderContext context)
        {
            // The lookup runs while the page is compiled, so the baked-in text comes from the
            // language of the request that triggered compilation.
            return new CodePrimitiveExpression(
                    string.Format("{0}",
                            new LanguageFactory().Manager.LanguageResource.Eval(entry.Expression)
                            ));
        }

        public override bool SupportsEvaluate
        {
            get
            {
                return true;
            }
        }

        public static object GetEvalData(string expression, Type target,
        string entry)
        {
            return "";
        }

        public override object EvaluateExpression(object target,
        BoundPropertyEntry entry,
        object parsedData,
        ExpressionBuilderContext context)
        {
            return true;
        }
    }
}
