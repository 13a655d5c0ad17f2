/*
 * Lets markup use <%$ RS: id %> to fill a property with a text from the shared resource.
 * GetCodeExpression looks the ID up when the page is compiled and embeds the result in the
 * generated code as a string literal. The text therefore comes from the language of the request
 * that triggered compilation.
 */
using System;
using System.Web;
using System.Web.Compilation;
using System.CodeDom;


using Lorrerex.Solution.Language.Utils;
using System.Resources;

namespace Lorrerex.Solution.Language.Utils
{
	/// <summary>
	/// The RSResourceExpressionBuilder is responsible for handling expressions of the
	/// form <% $ RS: Value %>.
	/// </summary>
	[ExpressionPrefix("RS")]
	public class RSExpressionBuilder:ExpressionBuilder
	{
        public override System.CodeDom.CodeExpression GetCodeExpression(System.Web.UI.BoundPropertyEntry entry, object parsedData, ExpressionBuilderContext context)
        {
            // entry.Expression is the text after the "RS:" prefix, and an unknown ID compiles to
            // an empty string.
            return new CodePrimitiveExpression(string.Format("{0}", new LanguageFactory().Manager.Language.Eval(((string)(entry.Expression)))));
            
        }

        public override bool SupportsEvaluate
		{
			get 
			{ 
				return true;
			}
		}


        public static object GetEvalData(string expression,System.Type target, string entry)
        {

                return "";

        }

        public override object EvaluateExpression(object target, System.Web.UI.BoundPropertyEntry entry, object parsedData, ExpressionBuilderContext context)
        {
                return  true;
        }

    }
}
