/*
 * Pairs an identifier string with a sequence of code entities.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class CodeAllowanceItem
    {
        public string Identifier;
        public IEnumerable<CodeEntity> Codes;
    }
}
