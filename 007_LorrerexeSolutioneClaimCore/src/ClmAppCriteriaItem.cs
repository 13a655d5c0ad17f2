/*
 * Groups lists of department, section and cost-centre codes, with no table or column attributes.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppCriteriaItem
    public class ClmAppCriteriaItem
    {
        #region Public Properties

        /// <summary>
        /// The class does not create these lists, so each stays null until it is assigned.
        /// </summary>
        public List<string> DepartmentCode { get; set; }
        public List<string> SectionCode { get; set; }
        public List<string> CostCenterCode { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppCriteriaItem> itemClmAppCriteria;
        #endregion

    }
    #endregion

}
