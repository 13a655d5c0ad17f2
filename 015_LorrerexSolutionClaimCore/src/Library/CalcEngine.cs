using System;
using System.Data;
using System.Globalization;

namespace Lorrerex.Solution.Claim.Library
{
    /// <summary>
    /// Evaluates the arithmetic of a template formula (numbers, + - * /, parentheses) as a double,
    /// through DataTable.Compute.
    /// </summary>
    public class CalcEngine
    {
        public object Evaluate(string expression)
        {
            return Convert.ToDouble(new DataTable().Compute(expression, null), CultureInfo.InvariantCulture);
        }
    }
}
