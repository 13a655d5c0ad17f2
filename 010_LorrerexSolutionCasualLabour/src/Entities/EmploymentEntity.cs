/*
 * Maps the EMPLOYMT table, keyed by ID, to an employee number with tenure and job level. The
 * constructor passes the table and key names to the base entity. Each of the three string
 * properties calls Set with its column before it stores the value.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class EmploymentEntity : BaseEntity
    {
        #region Declarations
        /// <summary>
        /// Passed to the base constructor together with _key.
        /// </summary>
        const string _table = "EMPLOYMT";
        const string _key = "ID";

        string _empNo;
        string _empType;
        string _jobLevel;
        #endregion

        #region Constructor

        public EmploymentEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// Id is an auto-property, so assigning it does not call Set as the other setters do.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("EMP_NO", true)]
        public string EmpNo
        {
            get
            {
                return _empNo;
            }
            set
            {
                Set("EMP_NO");
                _empNo = value;
            }
        }

        [Field("TENURE_SERV", true)]
        public string EmpType
        {
            get
            {
                return _empType;
            }
            set
            {
                Set("TENURE_SERV");
                _empType = value;
            }
        }

        [Field("JOBLEVEL", true)]
        public string JobLevel
        {
            get
            {
                return _jobLevel;
            }
            set
            {
                Set("JOBLEVEL");
                _jobLevel = value;
            }
        }
        #endregion
    }
}
