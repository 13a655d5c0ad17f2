/*
 * Extends the shared code filters with claim code, category, flow, template, transaction number
 * code, and formula and description matches. It also adds flags for non-null codes, request forms,
 * hidden, travel and active codes.
 */
using Lorrerex.Solution.Shared.Params.Querys;
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Params.Querys {
    public class CodeQuerys : Lorrerex.Solution.Shared.Params.Querys.CodeQuerys {
        /// <summary>
        /// Strings start as empty strings, while InClaimCode and LikeFormulas start as null, so an
        /// unset string and an unset list need different checks. The nullable bools start with no
        /// value.
        /// </summary>
        public int? NotId = new int?();
        public string CategoryCodeAll = string.Empty;
        public string CategoryCodeDescription = string.Empty;
        public string FlowGroup = string.Empty;
        public string TemplateFile = string.Empty;
        public string TransNoCode = string.Empty;
        public string ClaimCode = string.Empty;
        public List<string> InClaimCode = null;
        public string NotCategory = string.Empty;
        public List<string> LikeFormulas = null;
        public bool IsNotNullCode = false;
        public bool IsNotNullMapCode = false;
        public bool IsNotNullBenefitScheme = false;
        public bool? IsRequestForm = new bool?();
        public bool? IsRequestExpForm = new bool?();
        public string LikeMCode = string.Empty;
        public string NotLikeDescription1 = string.Empty;
        public string NotLikeDescription2 = string.Empty;
        public bool ShowHidden = false;
        public bool IsNotTravelRequestExpense = false;
        public bool IsActiveClaim = false;
    }
}
