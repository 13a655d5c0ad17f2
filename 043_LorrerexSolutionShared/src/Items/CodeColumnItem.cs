/*
 * Pairs a category with a list of column names. Columns is null until assigned.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class CodeColumnItem
    {
        public string Category;
        public List<string> Columns;
    }
}
