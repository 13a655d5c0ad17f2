/*
 * Holds filter values for a code lookup, with exact, In, NotIn, Not and Like forms of the code,
 * description and category fields.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params.Querys
{
    public class CodeQuerys
    {
        public int? Id = null;
        public string Code = string.Empty;
        public List<string> InCode = null;
        public List<string> NotInCode = null;
        /// <summary>
        /// NotId has no initializer, but as a nullable int it still starts null.
        /// </summary>
        public int? NotId;
        public string LikeCode = string.Empty;
        public string NotCode = string.Empty;
        public string Description = string.Empty;
        public string LikeDescription = string.Empty;
        public string Category = string.Empty;
        public List<string> InCategory = null;
        public string CategoryCode = string.Empty;
        public List<string> InCategoryCode = null;
        public string CompanyCode = string.Empty;
        public bool IsActive = false;
        /// <summary>
        /// IsActive and IsActiveNull are two separate flags, and both start false.
        /// </summary>
        public bool IsActiveNull = false;
    }
}
