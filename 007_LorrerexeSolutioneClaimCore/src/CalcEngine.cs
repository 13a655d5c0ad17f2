using System;
using System.Data;
using System.Globalization;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Evaluates the arithmetic of a claim formula (numbers, + - * /, parentheses) as a double, through DataTable.Compute.
    /// </summary>
    public class CalcEngine
    {
        public object Evaluate(string expression)
        {
            return Convert.ToDouble(new DataTable().Compute(expression, null), CultureInfo.InvariantCulture);
        }
    }
}
